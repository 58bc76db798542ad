/*
 * Shows the enemy town the player is about to raid in a town battle, and sends the start and
 * enemy-change requests to the server. Show fills the panel from
 * TownBattleManager.Instance._townBattleStart: owner and nickname, one row per resource building
 * with the amount that can be plundered, the reroll price, the defence record and the score. It
 * then restarts the StartCountDown coroutine. The battle starts from the start button or when the
 * countdown reaches zero, and both paths go through SendTownBattleStart. The gem reroll path reads
 * m_ConsumeGem, which only Show computes, so Show must run before any reroll.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class TownBattleEnemmyInfoUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at whichever instance woke last.
    /// </summary>
    public static TownBattleEnemmyInfoUI Instance;
	public UILabel _label_EnemmyNickname;
	public UILabel Label_OccupationPeople;
	/// <summary>
	/// Show fills this array and the icon, name, materiel icon and count arrays in parallel, using
	/// one running index. Each array needs at least as many entries as the enemy has buildings of
	/// the six listed types.
	/// </summary>
	public UILabel[] _label_Level;
	
	public UISprite[] _sprite_TownObjIcon;
	public UILabel[] _lable_TownObjName;

	public UISprite[] _sprite_TownObjMaterielIcon;
	public UILabel[] _lable_TownObjMaterielCount;
	
	public UILabel _label_ChangeGold;
	public UIButton _button_ChangeEnemmy;
	
	public GameObject _leftObj;
	public GameObject _rightObj;

	public UILabel _label_Defence_History;
	public UILabel _staticLabel_Defence_History;

	public UILabel _txtEnemyInfo;
	public UILabel _txtEnemyResource;
	public UILabel _txtCastleInfo;	
	public UILabel _txtCastleExplain1;
	public UILabel _txtCastelExplain2;
	public UILabel _txtBtnEnemyChange;
	public UILabel _txtBtnTownBattleCancle;
	public UILabel _txtBtnTownBattleStart;

	/// <summary>
	/// Set only when a gold reroll is sent. The next Show then leaves the owner and nickname labels
	/// as they are and clears the flag.
	/// </summary>
	public bool ShuaXin = false;

    public UILabel _label_BattleStartCoundDown;
	public UILabel _staticLabel_GetSoulStone;
	public UILabel _label_GetSoulStone;

	public UILabel _staticLabel_score;
	public UILabel _lbl_score;

    /// <summary>
    /// Gem price of an enemy change, computed in Show from the gold price. It is shown in the
    /// gold-shortage prompt and checked against the gem balance in EnemmyChangeWithGem.
    /// </summary>
    private int m_ConsumeGem;
    /// <summary>
    /// Copied into the isGem field of every enemy-change packet. It is reset to false at each click
    /// and set to true only on the gem path.
    /// </summary>
    private bool b_IsUseGem;

    void Awake()
    {
        Instance = this;
        // Starts hidden, with no countdown running, until Show is called.
        Hide();
    }
	void Start()
    {
        _staticLabel_Defence_History.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Defence_History");

        Localization();
	}

    /// <summary>
    /// A label is overwritten only when it is assigned and its lookup returns a non-empty string.
    /// Otherwise the text already on the prefab stays.
    /// </summary>
    private void Localization()
    {
        string str = InGameMessageTable.GetPropertyFromLanguage("_lblTopInfoTownBattleEnemyInfo");
        if (_txtEnemyInfo != null && !string.IsNullOrEmpty(str))
        {
            _txtEnemyInfo.text = str;
        }
        str = InGameMessageTable.GetPropertyFromLanguage("TownBattleEnemmyInfo_txtEnemyResource");
        if (_txtEnemyResource != null && !string.IsNullOrEmpty(str))
        {
            _txtEnemyResource.text = str;
        }
        str = InGameMessageTable.GetPropertyFromLanguage("TownBattleEnemmyInfo_txtCastleInfo");
        if (_txtCastleInfo != null && !string.IsNullOrEmpty(str))
        {
            _txtCastleInfo.text = str;
        }
        // The localized text is a format string whose {0} is filled with the PlunderNeedKeyNum
        // global value.
        str = string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattleEnemmyInfo_txtCastleExplain1"), Table<GlobalTableData>.GetProperty("PlunderNeedKeyNum").Note);
        if (_txtCastleExplain1 != null && !string.IsNullOrEmpty(str))
        {
            _txtCastleExplain1.text = str;
        }
        str = InGameMessageTable.GetPropertyFromLanguage("TownBattleEnemmyInfo_txtCastleExplain2");
        if (_txtCastelExplain2 != null && !string.IsNullOrEmpty(str))
        {
            _txtCastelExplain2.text = str;
        }
        str = InGameMessageTable.GetPropertyFromLanguage("TownBattleEnemmyInfo_txtBtnEnemyChange");
        if (_txtBtnEnemyChange != null && !string.IsNullOrEmpty(str))
        {
            _txtBtnEnemyChange.text = str;
        }
        str = InGameMessageTable.GetPropertyFromLanguage("TownBattleEnemmyInfo_txtBtnTownBattleCancle");
        if (_txtBtnTownBattleCancle != null && !string.IsNullOrEmpty(str))
        {
            _txtBtnTownBattleCancle.text = str;
        }
        str = InGameMessageTable.GetPropertyFromLanguage("TownBattleEnemmyInfo_txtBtnTownBattleStart");
        if (_txtBtnTownBattleStart != null && !string.IsNullOrEmpty(str))
        {
            _txtBtnTownBattleStart.text = str;
        }
        str = InGameMessageTable.GetPropertyFromLanguage("Ranking_TownBattlePoint");
        if (_staticLabel_score != null && !string.IsNullOrEmpty(str))
        {
            _staticLabel_score.text = str;
        }
    }

    /// <summary>
    /// If protection time remains and the daily list has not set _isStartHide, a confirm box asks
    /// first. Its OK button calls SendTownBattleStart by name on this object; otherwise the start
    /// is sent at once.
    /// </summary>
    public void OnTownBattleStartClick()
    {
        if (TownInfo.Instance.TownInfoData.protective_time_seconds > 0 && !TownBattleDailyListUI.Instance._isStartHide)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_ProtectShild_Question"),
                                         this.gameObject, "SendTownBattleStart", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
        }
        else
        {
            // Stops the countdown so it cannot send a second start after this one.
            StopCoroutine("StartCountDown");
            SendTownBattleStart();
            AccountUI.Instance.SetAdvBeforeLevel();
        }
    }

    private void SendTownBattleStart()
    {
        // Protection is cleared locally, because starting a raid gives it up.
        TownInfo.Instance.TownInfoData.protective_time_seconds = 0;
        StopCoroutine("StartCountDown");

        // Stays null when HeroUIStateTownBattle is missing, and is then sent as null.
        int[] portion_uids = null;
        if (HeroUIStateTownBattle.Instance != null)
        {
            // VIP grades whose PlunderSpeed is 1 read the no-speed selection. Zero entries are
            // empty slots and are dropped, so {12, 0, 7} becomes {12, 7}.
            if (VipTable.GetPropertyFromGrade(UserInfo.Instance.GetVipGrade()).PlunderSpeed == 1)
            {
                portion_uids = Array.FindAll(HeroUIStateTownBattle.Instance.GetSelectPortionNoSpeed(),
                                                    (int portion) => { return portion != 0; });    
            }
            else
            {
                portion_uids = Array.FindAll(HeroUIStateTownBattle.Instance.GetSelectPortion(),
                                                    (int portion) => { return portion != 0; });    
            }
        }

        // An empty daily target uid means a normal raid, which carries the lobby's history entry
        // uid when one exists. Otherwise the daily-battle start packet is sent, and it has no
        // history field.
        if (string.IsNullOrEmpty(TownBattleLobbyUI.Instance._town_battle_daily_target_uid))
        {
            CPacket packet = new CPacket();
            C2S_Town_Battle_PlayStart PlayStart = new C2S_Town_Battle_PlayStart();

            if (TownBattleLobbyUI.Instance._historyInfo != null)
            {
                PlayStart.history_uid = TownBattleLobbyUI.Instance._historyInfo.history_uid;
            }

            PlayStart.portion_uids = portion_uids;
            PlayStart.is_auto_skill = HeroUIStateTownBattle.Instance.IsAutoSkill;
            packet.AddBsonPacket(PlayStart, PacketType.Town_Battle_PlayStart);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
        else
        {
            CPacket packet = new CPacket();

            C2S_Town_Daily_Battle_PlayStart start = new C2S_Town_Daily_Battle_PlayStart();
            start.portion_uids = portion_uids;
            start.is_auto_skill = HeroUIStateTownBattle.Instance.IsAutoSkill;
            packet.AddBsonPacket(start, PacketType.Town_Daily_Battle_PlayStart);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }

        // The top bar is hidden and ConnectUI shown while the request waits for the server's
        // reply.
        if (TopInfoUI.Instance != null)
        {
            TopInfoUI.Instance.Hide();
        }
        ConnectUI.Instance.Show();
    }

    public void OnTownBattleCancelClick()
    {
        TownBattleUI.Instance.GoBack();
    }
	
	public void OnTownBattleChangeEnemmyClick()
	{
        // Gold is tried first; only when gold is below the table change cost does the gem path get offered, with the
        // gem price computed in Show.
        b_IsUseGem = false;

        // The gold price comes from the PlunderList row for the player's current grade_table_id.
        if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gold >= Table<PlunderListTableData>.GetProperty(TownInfo.Instance.TownBattleInfoData.grade_table_id).ChangeGold)
        {
            CPacket packet = new CPacket();
            C2S_Town_Battle_EnemmyChange change = new C2S_Town_Battle_EnemmyChange();
            change.isGem = b_IsUseGem;
            change.last_uid = TownBattleManager.Instance._townBattleStart.uid;
            packet.AddBsonPacket(change, PacketType.Town_Battle_EnemmyChange);
            ShuaXin = true;
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
        else
        {
            // OK on this prompt calls EnemmyChangeWithGem by name. The gem amount shown is the one
            // computed by the last Show.
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GoldNotEnough_JewelConsumeTip"), m_ConsumeGem),
                                                 this.gameObject, "EnemmyChangeWithGem");
        }
	}

    /// <summary>
    /// Unlike the gold path, this does not set ShuaXin, so the next Show rewrites the name labels.
    /// When gems are short, the prompt's OK opens the shop through BuyGem and nothing is sent.
    /// </summary>
    private void EnemmyChangeWithGem()
    {
        b_IsUseGem = true;
        if(m_ConsumeGem > UserInfo.Instance.UserInfoData.gem)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), this.gameObject,"BuyGem");
            return;
        }
        CPacket packet = new CPacket();
        C2S_Town_Battle_EnemmyChange change = new C2S_Town_Battle_EnemmyChange();
        change.isGem = b_IsUseGem;
        change.last_uid = TownBattleManager.Instance._townBattleStart.uid;
        packet.AddBsonPacket(change, PacketType.Town_Battle_EnemmyChange);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    public void BuyGem()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }

	public void Show()
	{
		gameObject.SetActive(true);

        if (!ShuaXin)
        {
            // For a bSlave target the occupation label shows its owner; otherwise it shows the
            // localized "nothing" text.
            if (TownBattleManager.Instance._townBattleStart.bSlave)
            {
                Label_OccupationPeople.text = TownBattleManager.Instance._townBattleStart.owner;
                _label_EnemmyNickname.text = TownBattleManager.Instance._townBattleStart.nickname;
            }
            else
            {
                Label_OccupationPeople.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");
                _label_EnemmyNickname.text = TownBattleManager.Instance._townBattleStart.nickname;
            }
        }
        ShuaXin = false;

        // Global percentages are divided by 10000, so a stored 2500 gives 0.25.
        float PlunderMakePercent = Table<GlobalTableData>.GetProperty("PlunderMakePercent").Note / 10000.0f;
        float PlunderKeepPercent = Table<GlobalTableData>.GetProperty("PlunderKeepPercent").Note / 10000.0f;


        // Counts only buildings of the six listed types. Other town objects are skipped and take
        // no UI slot.
        int objCnt = 0;
		for(int i=0; i<TownBattleManager.Instance._townBattleStart.town_objects.Length; i++)
		{
			if(TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.TownObjectType == TownObjectTypeEnum.kTree ||
			   TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.TownObjectType == TownObjectTypeEnum.kSkin ||
			   TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.TownObjectType == TownObjectTypeEnum.kMine ||
			   TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.TownObjectType == TownObjectTypeEnum.kMagic||
			   TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.TownObjectType == TownObjectTypeEnum.kCastle||
			   TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.TownObjectType == TownObjectTypeEnum.kForge )
			{
				_label_Level[objCnt].text = string.Format("Lv{0}", TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.Grade);
				_sprite_TownObjIcon[objCnt].spriteName = TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.IconSmallID;
				_lable_TownObjName[objCnt].text = TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.Name;
				
				
				_sprite_TownObjMaterielIcon[objCnt].spriteName = TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.MaterielIconID;

                int value = 0;
                // A castle shows only its share of current_make_point. Other buildings add a share
                // of the stored save_point: make 1000 at 0.1 plus save 4000 at 0.05 gives 100 +
                // 200 = 300, truncated to int.
                if (TownBattleManager.Instance._townBattleStart.town_objects[i].tableData.TownObjectType == TownObjectTypeEnum.kCastle)
                {
                    value = (int)((TownBattleManager.Instance._townBattleStart.town_objects[i].current_make_point) * PlunderMakePercent);
                }
                else
                {
                    value = (int)(TownBattleManager.Instance._townBattleStart.town_objects[i].current_make_point * PlunderMakePercent + TownBattleManager.Instance._townBattleStart.town_objects[i].save_point * PlunderKeepPercent);
                }
                // Groups thousands, so 1234567 shows as "1,234,567".
                _lable_TownObjMaterielCount[objCnt].text = value.ToString("#,##0");
                objCnt++;			
			}
        }
        PlunderListTableData tableData = Table<PlunderListTableData>.GetProperty(TownInfo.Instance.TownBattleInfoData.grade_table_id);

        // The gem price is rounded up. A ChangeGold of 5000 with a proportion of 20 gives exactly
        // 10 gems; 5001 gives 10.002, which becomes 11.
        m_ConsumeGem = Mathf.CeilToInt(tableData.ChangeGold * Table<GlobalTableData>.GetProperty("GoldDiamond_Proportion").Note / 10000.0f);
		_label_ChangeGold.text = tableData.ChangeGold.ToString("#,##0");

        // Rerolling is offered only for a plain raid, with no history entry and no daily target.
        if (TownBattleLobbyUI.Instance._historyInfo == null && string.IsNullOrEmpty(TownBattleLobbyUI.Instance._town_battle_daily_target_uid))
        {
            _button_ChangeEnemmy.gameObject.SetActive(true);
        }
        else
        {
            _button_ChangeEnemmy.gameObject.SetActive(false);
        }
		
		TownBattleUI.Instance.HideTownBattleUI();
		TownBattleUI.Instance.PlayCloudAni("idle");

        // With no defence battles the division gives NaN, so the rate is forced to 0. For 3 wins
        // and 1 loss it is 75, and 66.67 is shown as "66" after the int cast.
        int total_defence_battle = TownBattleManager.Instance._townBattleStart.defence_win_count + TownBattleManager.Instance._townBattleStart.defence_lose_count;
        float win_rate = (TownBattleManager.Instance._townBattleStart.defence_win_count / (float)total_defence_battle) * 100.0f;
        if(total_defence_battle == 0)
        {
            win_rate = 0;
        }
        _label_Defence_History.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattle_WinRate"), ((int)win_rate).ToString(), TownBattleManager.Instance._townBattleStart.defence_win_count, TownBattleManager.Instance._townBattleStart.defence_lose_count);
        _lbl_score.text = string.Format("{0}", TownBattleManager.Instance._townBattleStart.target_score);

        // The top bar's state is changed only when it differs; if it is already in the enemy-info
        // state, the bar is just shown again.
        if (TopInfoUI.Instance != null)
        {
            if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroUITownBattleEnemyInfo)
            {
                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITownBattleEnemyInfo);
            }
            else
            {
                TopInfoUI.Instance.Show();
            }
        }



        // Stopping first means a repeated Show restarts the countdown from its full length.
        StopCoroutine("StartCountDown");
        StartCoroutine("StartCountDown");
	}

    void OnEnable()
    {

    }

	public void Hide()
	{
        StopCoroutine("StartCountDown");
		gameObject.SetActive(false);
	}

    /// <summary>
    /// The wait is PlunderWaitingTime / 100 seconds, so 3000 gives 30. The loop wakes every second
    /// but ticks down only while no tutorial is playing and the shop is closed.
    /// </summary>
    IEnumerator StartCountDown()
    {
        SecureInt startCount = new SecureInt();
        startCount = Table<GlobalTableData>.GetProperty("PlunderWaitingTime").Note / 100;
        _label_BattleStartCoundDown.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_BattleStartCoundDown"), startCount.Get().ToString());

        while (startCount > 0)
        {
            if(TutorialUI.Instance == null || (TutorialUI.Instance && TutorialUI.Instance.IsPlaying == false))
            {
                if (ShopUI.Instance.gameObject.activeInHierarchy == false)  //상점이 열려잇으면 멈추자.
                {
                    startCount -= 1;
                    _label_BattleStartCoundDown.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_BattleStartCoundDown"), startCount.Get().ToString());
                }
            }
            yield return new WaitForSeconds(1);
        }
        // Protection is checked again at zero. If it is still active, the raid is abandoned with a
        // message instead of dropping the protection automatically.
        if (TownInfo.Instance.TownInfoData.protective_time_seconds > 0 && !TownBattleDailyListUI.Instance._isStartHide)
        {
            TownBattleUI.Instance.GoBack();
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleAutoStartCancelProtective"));
        }
        else
        {
            SendTownBattleStart();
        }
    }
}
