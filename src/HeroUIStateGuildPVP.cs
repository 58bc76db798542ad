/*
 * Runs the guild PVP preparation screen, where the player picks potions before entering a guild
 * battle. Awake keeps a single instance and fills in the potion table ids. Show goes through
 * OnTownBattleReadyClick to Setup, which creates the six potion cards once and then refreshes
 * their counts from ItemInven on every call. Card clicks toggle selection through
 * SelectPortionText. OnClickStart sends Guild_PVP_Start with the uids of the selected potions from
 * GetSelectPortion and the boss type chosen in GuildPVPSelectUI. The screen also sends and handles
 * challenge reset packets and opens the shop for buying gold.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;

public class HeroUIStateGuildPVP : HeroUIStateBase
{
    #region CONST
    /// <summary>
    /// Item table ids of the potion cards; SetupPotions copies the first six into _aviablePotions
    /// in this order.
    /// </summary>
    private const int POTION_ATTACK = 8011;
    private const int POTION_DEFENSE = 8021;
    private const int POTION_MOVE_SPEED = 8031;
    private const int POTION_ATTACK_SPEED = 8041;
    private const int PORTION_EXTRA_GOLD = 8051;
    private const int PORTION_EXTRA_EXP = 8061;
    private const int POTION_PLAY_SPEED = 8501;
    /// <summary>
    /// Number of potion slots; _portions, _aviablePotions and the selection arrows are all indexed
    /// from 0 to 5.
    /// </summary>
    private const int POTION_MAX = 6;
    #endregion

    #region instance
    public static HeroUIStateGuildPVP Instance;
    #endregion

    #region Members
    // Topzone
    public UILabel[] _staticLabels;

    // center
    public HeroUIStateTeam _uiStateTeam;
    public GameObject _uiTownBattle;

    // bottom
    public UISprite[] _selectArrows;
    public UILabel _selectExplain;

    public bool[] _selectPortions = new bool[POTION_MAX];
    // 자동 스킬 
    bool _isAutoSkill = false;

    int[] _aviablePotions = new int[POTION_MAX];
    /// <summary>
    /// Created by the first Setup call and null until then, which is why the getters below check
    /// it.
    /// </summary>
    HeroUIStateAdv.Portion[] _portions = null;
    public GameObject _portionPrefab;
    public GameObject[] _portionPositions;
    public GameObject[] _potionToolTipPositions;
    /// <summary>
    /// Cached by ClickCardToolTip after the first successful lookup.
    /// </summary>
    Camera _mainCamera = null;

    public bool IsAutoSkill { get { return _isAutoSkill; } }
    #endregion

    #region unity method
    void Awake()
    {
        // A second copy destroys its own GameObject, so Instance stays the first one.
        if (Instance)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        Instance = this;

        SetupPotions();
    }

    protected override void Start()
    {
        Localization();
    }
    #endregion

    #region Utility
    /// <summary>
    /// 초기화.
    /// </summary>
    public void Localization()
    {
        // Keys are paired with _staticLabels by index, and a null label is logged instead of
        // filled.
        string[] message_id = new string[]
        {
            "Text_HeroUI_Challenge_Title",
            "Text_HeroUI_TownBattle_BuyItem",
            "Use_ItemText",
            "GuildBattleTips_Begin11", // 입장권 X1，MAX임을 알려줌
			"GuildBattle_BeginTips", // 길드 레이드 시작갯수를 알려주는것.
		};
        for (int i = 0; i < _staticLabels.Length; i++) 
        {
            if (_staticLabels[i] != null && message_id[i] != null) 
            {
                // UI의 다국어 키를 받아 다국어 지원해줌. "message.bin 참조"
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(message_id[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        // Setup later overwrites this explanation with its own default text.
        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Begin10");
    }

    /// <summary>
    /// 포션을 몇개나 사용할 수 있는 것인가?
    /// </summary>
    public void SetupPotions() 
    {
        _aviablePotions[0] = POTION_ATTACK;
        _aviablePotions[1] = POTION_DEFENSE;
        _aviablePotions[2] = POTION_MOVE_SPEED;
        _aviablePotions[3] = POTION_ATTACK_SPEED;
        _aviablePotions[4] = PORTION_EXTRA_GOLD;
        _aviablePotions[5] = PORTION_EXTRA_EXP;
    }
    #endregion

    #region NGUI callback
    /// <summary>
    /// UI Show.
    /// </summary>
    public override void Show()
    {
        base.Show();
        // Every Show goes through the ready handler, so each opening rebuilds the potion state.
        OnTownBattleReadyClick();
    }

    public void HideAfterPacket()
    {
        // Hides this state, the team state and the hero UI manager together.
        Hide();
        HeroUIStateTeam.Instance.Hide();
        HeroUIManager.Instance.Hide();
    }

    /// <summary>
    /// UI HIDE.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        _uiTownBattle.SetActive(false);
        HeroUIStateTeam.Instance.Hide();
    }

    /// <summary>
    /// 준비 상태시데 호출.
    /// </summary>
    public void OnTownBattleReadyClick()
    {
        // 메인 UI 비활성화.
        if (TownBattleLobbyUI.Instance != null)
            TownBattleLobbyUI.Instance.gameObject.SetActive(false);

        _uiTownBattle.SetActive(true);

        // 타이틀 UI 변경 처리.
        if (TopInfoUI.Instance != null)
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildPVPReady);

        TownLobbyUI.Instance.Hide();
        _uiStateTeam.Show();

        Setup();
    }

    /// <summary>
    /// Polls every 0.1 seconds until ItemInven reports its data as updated, then performs the same
    /// steps as OnTownBattleReadyClick.
    /// </summary>
    IEnumerator WaitUntilRecvData()
    {
        while (ItemInven.Instance.IsUpdate == false)
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        // 메인 UI 비활성화.
        if (TownBattleLobbyUI.Instance != null)
            TownBattleLobbyUI.Instance.gameObject.SetActive(false);

        _uiTownBattle.SetActive(true);
        
        // 타이틀 UI 변경 처리.
        if (TopInfoUI.Instance != null)
        	TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildPVPReady);

        TownLobbyUI.Instance.Hide();
        _uiStateTeam.Show();

        Setup();
    }

	/// <summary>
	/// 기본 셋팅.
	/// </summary>
	public void Setup()
    {
        int ITEM_TABLE_ID = 0;
        ItemInfo ITEM_INFO = null;

        // Cards are created under their position objects only on the first call; later calls only
        // refresh them.
        if (_portions == null) 
        {
            GameObject go = null;

            // 포션 생성.
            _portions = new HeroUIStateAdv.Portion[POTION_MAX];
            for (int i = 0; i < POTION_MAX; i++) 
            {
                go = NGUITools.AddChild(_portionPositions[i], _portionPrefab);
                
                if (go != null) 
                {
                    ITEM_TABLE_ID = _aviablePotions[i];

                    // The card component is looked up among the children of the new prefab and is
                    // given its table id and slot index.
                    _portions[i].Card = go.GetComponentInChildren<HeroPortionCard>();
                    _portions[i].Card.UpdateCard(ITEM_TABLE_ID, i);
                    _portions[i].SelectImg = _selectArrows[i];
                }
                else
                {
                    Debug.Log("Can not create object of portion card!!!");
                }
            }
        }

        for (int i = 0; i < POTION_MAX; i++) 
        {
            ITEM_TABLE_ID = _aviablePotions[i];
            // The lambda reads the local ITEM_TABLE_ID while Find runs, which happens immediately,
            // so each iteration matches its own id.
            ITEM_INFO = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == ITEM_TABLE_ID);
            
            // Every refresh clears all selections and hides every arrow, so choices from an
            // earlier visit do not carry over.
            _portions[i].IsSelect = false;
            _selectArrows[i].gameObject.SetActive(false);

            if (ITEM_INFO != null)
            {
                if (_portions[i].Card.gameObject.activeSelf == false)
                    _portions[i].Card.gameObject.SetActive(true);

                _portions[i].Info = ITEM_INFO;
                // kPlunderSpeed items show their expiry time, and all other items show a stack
                // count.
                if (ITEM_INFO.tableData.ItemType != ItemTypeEnum.kPlunderSpeed)
                {
                    _portions[i].Card.SetCount(ITEM_INFO.stack_count);
                }
                else
                {
                    _portions[i].Card.SetTime(ITEM_INFO.expire_time);
                }
            }
            else
            {
                // A missing potion still gets an Info holding only its table id and shows a count
                // of 0; a missing kPlunderSpeed item has its card hidden entirely.
                ItemInfo ii = new ItemInfo();
                ii.item_table_id = ITEM_TABLE_ID;
                _portions[i].Info = ii;

                _portions[i].Card.SetCount(0);
                if (ii.tableData != null && ii.tableData.ItemType == ItemTypeEnum.kPlunderSpeed)
                {
                    _portions[i].Card.gameObject.SetActive(false);
                }
            }
        }

        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("Label_HeroChallenge_ItemExplain");

        // 시작 메세지.
        if (TranScriptTable.GetProperty(GuildPVPSelectUI.Instance.SelectDefendInfo.QuestID) != null)
        {
            // The start message includes the defended quest's level; when no transcript row
            // exists, the no-boss message is shown instead.
            _staticLabels[0].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBattleTips_Begin1"),
                                                    TranScriptTable.GetProperty(GuildPVPSelectUI.Instance.SelectDefendInfo.QuestID).Level);
        }
        else
        {
            // @@ GuildBossLevel가 0이면 seletBoss defendInfo에는 레벨 0 이 온다.
            _staticLabels[0].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBattle_NoBoss"));
        }
    }

    /// <summary>
    /// 입장하기 버튼을 누른다.
    /// </summary>
    public void OnClickStart()
    {
        // Guild membership is checked first; then, if no AdvQuestUI exists, one is created and
        // AddPacket is called on it, and only after that is the start request sent.
        if (SociatyInfo.Instance.IsInGuild == false)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }

        if (AdvQuestUI.Instance == null)
        {
            GameObject battleUIObject = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
            battleUIObject.GetComponent<AdvQuestUI>().AddPacket();
        }

        this.Send_Guild_PVP_Start();
    }

    /// <summary>
    /// 도전 횟수 초기화 
    /// </summary>
    public void S2C_ResetChallengeTime_Recv(CPacket packet)
    {
        // On success the reply's gem total and challenge counters are copied locally and user info
        // is sent again; the two failure codes show a message, and any other code is logged.
        S2C_ResetChallengeTime resetChallengeTime = packet.GetBsonPacket<S2C_ResetChallengeTime>();
        switch ((ResetChallengeTimes)resetChallengeTime.ResultChallengeReset)
        {
            case ResetChallengeTimes.KResetChallengeSuccess:
                UserInfo.Instance.UserInfoData.gem = resetChallengeTime.gem;
                ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes = resetChallengeTime.ChallengeTimes;
                ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeResetTime = resetChallengeTime.ChallengeResetTime;

                if (UserInfo.Instance != null)
                {
                    UserInfo.Instance.SendUserInfo(false);
                }
                break;
            case ResetChallengeTimes.KNotEnoughDiamond:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughDiamondForReset"));
                break;
            case ResetChallengeTimes.KNotEnoughResetTime:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughResetTimeForChallenge"));
                break;
            default:
                Debug.LogError("unknown error code!");
                break;
        }
    }

    /// <summary>
    /// 다이어몬드를 이용해서 도전 횟수 초기화 
    /// </summary>
    public void SendResetChallengeTime()
    {
        CPacket packet = new CPacket();
        C2S_ResetChallengeTime payload = new C2S_ResetChallengeTime();
        // The reset request carries an empty payload.
        packet.AddBsonPacket(payload, PacketType.Challenge_Reset);

        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// 금화구매 버튼 클릭
    /// </summary>
    public void BuyGold()
    {
        if (ShopUI.Instance != null)
		{
			ShopUI.Instance.Show();
			ShopUI.Instance.FillBackgroundAlpha();

			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITownBattleToShop);

			// Stopping the coroutine by name first means repeated presses leave only one copy
			// pending.
			StopCoroutine("WaitUntilViewUpdate");
			StartCoroutine("WaitUntilViewUpdate");
		}
    }
    IEnumerator WaitUntilViewUpdate()
    {
        // Waits for the end of the frame so the shop has finished showing before its second tab is
        // switched on and the hero UI manager is hidden.
        yield return new WaitForEndOfFrame();
        ShopUI.Instance._toggles[1].value = true;
        HeroUIManager.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// 언더창을 Update.
    /// </summary>
    /// <param name="tableId"></param>
    /// <param name="position"></param>
    public void SelectPortionText(int tableId, int position)
    {
        // Does nothing unless tableId is positive and position is below the slot count.
        if (0 < tableId && position < _portions.Length)
        {
            string strSelectName = string.Empty;
            string strSelectExplain = string.Empty;

            // Several potions can be selected at once, but only one arrow is shown at a time.
            _portions[position].IsSelect = !_portions[position].IsSelect;
            for (int i = 0; i < POTION_MAX; i++)
            {
                _selectArrows[i].gameObject.SetActive(false);
            }

            if (_portions[position].IsSelect)
            {
                _selectArrows[position].gameObject.SetActive(true);
            }
            else
            {
                // On deselect, the arrow and the text move to the lowest selected slot: with slots
                // 1 and 4 selected, deselecting 4 marks slot 1. If nothing is left selected,
                // position stays -1 and the default explanation is shown.
                position = -1;
                for (int i = 0; i < POTION_MAX; i++)
                {
                    if (_portions[i].IsSelect)
                    {
                        position = i;
                        _selectArrows[i].gameObject.SetActive(true);
                        break;
                    }
                }
            }

            if (0 <= position && position < _portions.Length) 
            {
                strSelectName = _portions[position].Info.tableData.Name;
                strSelectExplain = _portions[position].Info.tableData.ToolTip;
            }
            else
            {
                strSelectName = InGameMessageTable.GetPropertyFromLanguage("Label_HeroChallenge_ItemExplain");
                strSelectExplain = string.Empty;
            }

            _selectExplain.text = string.Format("{0}            {1}",
                strSelectName,
                strSelectExplain
            );
        }
    }

    /// <summary>
    /// 고른 포션 uid 정보.
    /// </summary>
    /// <returns></returns>
    public int[] GetSelectPortion()
    {
        // Always returns six entries, holding the uid of each selected potion and 0 for every
        // other slot, and all zeros before Setup has created the cards. For example, selecting
        // only slots 1 and 4 gives {0, uid1, 0, 0, uid4, 0}.
        int[] resultValue = new int[6];

        if (_portions != null && _portions.Length == 6)
        {
            for (int i = 0; i < 6; i++)
            {
                if (_portions[i].Info != null)
                {
                    resultValue[i] = _portions[i].IsSelect ? _portions[i].Info.uid : 0;
                }
                else
                {
                    resultValue[i] = 0;
                }
            }
        }

        return resultValue;
    }
	 

    /// <summary>
    /// 포션들의 아이콘 이미지.
    /// </summary>
    /// <returns></returns>
    public string[] GetPortionIcons()
    {
        // Entries stay null for slots that have no Info, and all entries stay null before Setup
        // has run.
        string[] resultValue = new string[6];

        if (_portions != null && _portions.Length == 6)
        {
            for (int i = 0; i < 6; i++)
            {
                if (_portions[i].Info != null)
                {
                    resultValue[i] = _portions[i].Info.tableData.IconID;
                }
            }
        }

        return resultValue;
    }

    /// <summary>
    /// 포션 툴팁 정보
    /// </summary>
    /// <returns></returns>
    public string[] GetPotionToolTip()
    {
        // Same layout as GetPortionIcons, with each slot's tooltip text in place of its icon name.
        string[] result = new string[6];

        if (_portions != null && _portions.Length == POTION_MAX)
        {
            for (int i = 0; i < result.Length; i++)
            {
                if (_portions[i].Info != null)
                {
                    result[i] = _portions[i].Info.tableData.ToolTip;
                }
            }
        }

        return result;
    }

    public void ClickCardToolTip(ItemTableData itemData, int position)
    {
        if (itemData != null && 0 <= position && position < POTION_MAX)
        {
            // The UI camera is found by name once and then reused; if it is never found, nothing
            // is shown and nothing is logged.
            if (_mainCamera == null)
                _mainCamera = Array.Find(Camera.allCameras, cam => cam.name == "UI Camera1");

            if (_mainCamera != null) 
            {
                if (CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null)
                {
                    // The tooltip is placed at the screen position of the slot's tooltip anchor
                    // object.
                    CommonUI.Instance.ToolTip(itemData.Name,
                                                itemData.ToolTip,
                                                _mainCamera.name,
                                                _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position)
                    );
                }
                else
                {
                    Debug.Log(string.Format("Not support name : [{0}]", itemData.name));
                }
            }
        }
        else
        {
            Debug.Log("OnClick value is null or Object name is empty");
        }
    }

    public bool IsActivePlaySpeed()
    {
        // Only the sixth card is checked, and a missing card counts as inactive.
        if (_portions[5].Card != null)
        {
            return _portions[5].Card.IsActivePlaySpeed;
        }
        return false;
    }

	/// <summary>
	/// An enabled button gets the normal state, an active collider and the popup_bt_br sprite; a
	/// disabled button gets the disabled state, a switched-off collider and the popup_bt_off
	/// sprite.
	/// </summary>
	private void ActiveBtn(GameObject btn, bool state)
	{
		if (state == true) {
			if (btn.GetComponent<UIButton> () != null) {
				btn.GetComponent<UIButton> ().SetState (UIButtonColor.State.Normal, true);
			}

			btn.GetComponent<BoxCollider> ().enabled = true;
			btn.transform.GetComponent<UISprite> ().spriteName = "popup_bt_br";
		}
		else {
			if ( btn.GetComponent<UIButton>() != null ) {
				btn.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			}

			btn.GetComponent<BoxCollider>().enabled = false;
			btn.transform.GetComponent<UISprite>().spriteName = "popup_bt_off";
		}
	}
    #region packet

    /// <summary>
    /// 길드 트랜스크립트를 시작하고자 하는 요청(이미 진행중인것이 있으면 그것으로 복구)
    /// </summary>
    void Send_Guild_PVP_Start()
    {
        // Only the selected potion uids and the boss type are filled into the start request before
        // it is sent.
        CPacket packet = new CPacket();
        C2S_Guild_PVP_Start payload = new C2S_Guild_PVP_Start();

        int[] portions = null;
        if (Instance != null)
        {
            // The zero entries are removed, so only the uids of selected potions are sent.
            // Example: {0, 12, 0, 0, 7, 0} is sent as {12, 7}. If this screen has no
            // instance, portion_uids is left null.
            portions = Instance.GetSelectPortion().Where(portion => portion != 0).ToArray();
        }
        payload.portion_uids = portions;
		// The boss type is whatever the selection screen currently holds.
		payload.BossType = GuildPVPSelectUI.Instance.CurSelectBossType;
        packet.AddBsonPacket(payload, PacketType.Guild_PVP_Start);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    #endregion
    #endregion
}       
