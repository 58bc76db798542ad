/*
 * Drives the adventure stage panel. Awake keeps a single instance. Show or OnClickQuestButton
 * stores the stage index and calls Setup. Setup builds six buff-potion cards from the inventory
 * and rebuilds six reward-drop cards. It also derives the quest id from quest type, stage and
 * index, then loads that quest's name, fight number and monster attribute icon. SelectPortionText
 * toggles potion cards, and GetSelectPortion later turns those selections into item uids and an
 * experience multiplier. SelectPortionText, selectNoCard, GetItemInfoByPos and Show's Attribute
 * branch read arrays and quest data that Setup fills, while the other getters return zero or null
 * entries until then.
 */
using UnityEngine;
using System.Collections;
using System;

public class HeroUIStateAdv : HeroUIStateBase
{
    /// <summary>
    /// Slot indexes into the six-entry potion arrays. Slot i maps to table id PORTION_TABLE_ID +
    /// i*10, so the attack slot is 8011 and the extra exp slot is 8061.
    /// </summary>
    private const int PORTION_ATTACK = 0;
    private const int PORTION_DEFENSE = 1;
    private const int PORTION_MOVE_SPEED = 2;
    private const int PORTION_ATTACK_SPEED = 3;
    private const int PORTION_EXTRA_GOLD = 4;
    private const int PORTION_EXTRA_EXP = 5;
    private const int PORTION_MAX = 6;
    private const int PORTION_TABLE_ID = 8011;

    private const int VIP_NONE = 0;
    private const int VIP_AUTOSKILL = 1;
    private const int VIP_MAX = 2;
    
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static HeroUIStateAdv Instance;
    public UILabel[] _staticLabels;
    public HeroUIStateTeam _uiStateTeam;
    public GameObject _uiAdv;
    public UILabel _stageName;
	/// <summary>
	/// Stage index last passed to Setup, which OnClickStarAdv hands to the friend list.
	/// </summary>
	int _stageID;

    /// <summary>
    /// One arrow per potion slot, indexed like _portions; Setup also stores each arrow as that
    /// slot's SelectImg.
    /// </summary>
    public UISprite[] _selectArrows;
    public UILabel _selectExplain;
    public bool[] _selectPortions = new bool[PORTION_MAX];
    /// <summary>
    /// Created once on the first Setup and then reused; null before that, which the getters check
    /// for.
    /// </summary>
    private Portion[] _portions = null;
    public GameObject _portionPrefab;
    public GameObject[] _portionPositions;
    public GameObject[] _potionToolTipPositions;

    /// <summary>
    /// Reward-preview cards, destroyed and recreated on every Setup so they match the current
    /// quest.
    /// </summary>
    private Portion[] _dropPotions = null;
    public GameObject[] _dropPortionPositions;

    public UILabel _txtFightNumber;
    public UISprite _imgMonsterAttributes;
    public UIButton _btnHeroAdvTeam;
    public UILabel _keyMinusLable;

    public UILabel _advTip;

    /// <summary>
    /// Experience multiplier, set to 1 in Awake and at the start of each GetSelectPortion call,
    /// then taken from a selected exp potion.
    /// </summary>
    private SecureFloat _expPotionRate = new SecureFloat();
    /// <summary>
    /// Quest row found at the end of Setup; Show's Attribute branch and OnClickStarAdv read its ID.
    /// </summary>
    private QuestTableData _questData = null;

    private bool _isAutoSkill = false;
    public bool IsAutoSkill { get { return _isAutoSkill; } }

	public UILabel _Label_Drop_Item;
	public UILabel _Label_Drop_Item_Tip;

    public UISprite Sprite_Key;

    public SecureFloat ExpPotionRate { get { return _expPotionRate; } }

    void Awake()
    {
        if (Instance != null)
        {
            // A second instance destroys its own GameObject and leaves Instance pointing at the
            // first one.
            UnityEngine.Object.Destroy(gameObject);
            return;
        }

        Instance = this;

        _expPotionRate.Set(1f);
    }
    // Use this for initialization
    protected override void Start()
    {
        Localization();
    }

    public void Localization()
    {
        // Keys pair with _staticLabels by index, so the inspector order of the labels must match
        // this array; a null label is logged instead of set.
        string[] staticLables = { "Text_HeroUI_Adv_BuyItem", "Text_HeroUI_Adv_MonsterInfo", 
                                    "Text_Button_HeroUI_Adv_Start", "_txt_HeroPvp_ManageTeam", "HeroUIAdvItemAutoSkill"};
        for (int i = 0; i < _staticLabels.Length; ++i)
        {
            if (_staticLabels[i] != null && staticLables[i] != null)
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(staticLables[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

		_Label_Drop_Item.text = InGameMessageTable.GetPropertyFromLanguage ("Drop_Item");
		_Label_Drop_Item_Tip.text = InGameMessageTable.GetPropertyFromLanguage ("Drop_Item_Tip");
    }

    public override void Show()
    {
        base.Show();
		// Opening from the team-manager content type shows the team panel and rebuilds the stage
		// with the stored index.
		if(HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kAdvTeam)
		{
			_uiStateTeam.Show();
			_uiAdv.SetActive(true);
			Setup(_advIdx);
		}

        // When a stage panel exists, OnClickQuestButton runs Setup again with the same index, so
        // Setup can run twice in one Show.
        if (QuestStagePanel.Instance != null)
        {
            AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();
            OnClickQuestButton(_advIdx);
        }

        // Common and Elite use item 3004's icon and read the key cost from global table notes.
        // Attribute reads item and count from the dungeon row for _questData, so Setup must
        // already have set _questData.
        switch (QuestManager.Instance.questType)
        {
            case QuestType.Common:
                Sprite_Key.spriteName = ItemTable.GetProperty(3004).IconID;
                _keyMinusLable.text = "-" + Table<GlobalTableData>.GetProperty("CommonKey").Note.ToString();
                break;
            case QuestType.Elite:
                Sprite_Key.spriteName = ItemTable.GetProperty(3004).IconID;
                _keyMinusLable.text = "-" + Table<GlobalTableData>.GetProperty("EliteKey").Note.ToString();
                break;
            case QuestType.Attribute:
                Sprite_Key.spriteName = ItemTable.GetProperty(Table<AttributeDungeonTableData>.GetProperty(_questData.ID).NeedItemID).IconID;
                _keyMinusLable.text = "-" + Table<AttributeDungeonTableData>.GetProperty(_questData.ID).NeedItemNum;
                break;
        }
        ShowAdvTip();
    }

    public override void Hide()
    {
        base.Hide();
        _uiAdv.SetActive(false);
    }

    /// <summary>
    /// Closes this panel, the team panel and the whole hero UI manager together.
    /// </summary>
    public void HideAfterPacket()
    {
        Hide();        
        HeroUIStateTeam.Instance.Hide();
        HeroUIManager.Instance.Hide();
    }

    public void ShowAdvTip()
    {       
        string tip;
        // Only Common gets the normal star tip; every other quest type shows the elite text.
        if(QuestManager.Instance.questType == QuestType.Common)
        {
            tip = InGameMessageTable.GetPropertyFromLanguage("AdventureStarTips");
        }
        else
        {
            tip = InGameMessageTable.GetPropertyFromLanguage("AdventureEliteStarTips");
        }


        _advTip.text = tip;
    }

    /// <summary>
    /// Stage index within the current stage group, set by SetAdvIdx and passed to Setup as idx.
    /// </summary>
    private int _advIdx = 0;
    public void OnClickQuestButton(int idx)
    {
        // Nothing happens until the inventory singleton exists, because Setup reads its item list.
        if (ItemInven.Instance != null)
        {
            SetAdvIdx(idx);
            _uiAdv.SetActive(true);
            // The top bar switches to the adventure state unless it is showing one of the three
            // compound screens, which are left untouched.
            if (TopInfoUI.Instance != null && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroPictureCompound && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownUpgradeCompoundUI && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroUpCompound)
            {
                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIAdv);
            }

            _uiStateTeam.Show();

            if (TutorialUI.Instance != null)
            {
                TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kStateAdv, _uiAdv);
            }

            // The quest lobby is hidden before Setup rebuilds the panel.
            QuestLobbyUI.Instance.Hide();
            Setup(_advIdx);
        }
    }

    public void SetAdvIdx(int idx)
    {
        _advIdx = idx;
    }

    /// <summary>
    /// Polls every 0.1 seconds until the inventory reports IsUpdate. It then repeats
    /// OnClickQuestButton's steps with the stored _advIdx, without changing that index.
    /// </summary>
    IEnumerator WaitUntilRecvData()
    {
        while (ItemInven.Instance.IsUpdate == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        _uiAdv.SetActive(true);
        if (TopInfoUI.Instance != null && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroPictureCompound && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownUpgradeCompoundUI && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroUpCompound)
        {
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIAdv);
        }

        _uiStateTeam.Show();

        if (TutorialUI.Instance != null)
        {
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kStateAdv, _uiAdv);
        }

        QuestLobbyUI.Instance.Hide();
        Setup(_advIdx);
    }

    /// <summary>
    /// Potion cards are created once and their counts refreshed on each call. Drop cards are
    /// recreated each time. The quest id, name, fight number and monster attribute follow from idx
    /// and the quest type.
    /// </summary>
    public void Setup(int idx)
    {
        int tableId = 0;
        ItemInfo itemInfo = null;
		int questId = 0;
		int stage = 0;
        _stageID = idx;

        // The six potion cards are instantiated under their anchor objects only on the first call.
        if (_portions == null)
        {
            GameObject go;
            _portions = new Portion[PORTION_MAX];

            for (int i = 0; i < PORTION_MAX; i++)
            {
                go = NGUITools.AddChild(_portionPositions[i], _portionPrefab);
                if (go != null)
                {
                    //Table id
                    tableId = PORTION_TABLE_ID + (i * 10);

                    // Portion is a struct, so these writes go straight into the array element;
                    // copying it to a local first would lose them.
                    _portions[i].Card = go.GetComponentInChildren<HeroPortionCard>();
                    _portions[i].Card.UpdateCard(tableId, i, 0);
                    _portions[i].SelectImg = _selectArrows[i];
                    go.name = string.Format("HeroPotionCardNormal{0}", i + 1);
                }
                else
                {
                    Debug.Log("Can not create object of portion card!!!");
                }
            }
        }

        // Counts refresh on every call, each slot looking up the inventory item with its own table
        // id.
        for (int i = 0; i < PORTION_MAX; i++)
        {
            tableId = PORTION_TABLE_ID + (i * 10);
            itemInfo = ItemInven.Instance.ItemInvenData.item.Find(delegate(ItemInfo aInfo)
            {
                return aInfo.item_table_id == tableId;
            });

            if (itemInfo != null)
            {
                // Slots up to and including BuffItemSlotCount show the owned stack, and higher
                // slots keep the item but show 0. For example, with a count of 2, slots 0 to 2
                // show their stacks and slots 3 to 5 show 0.
                if (i <= UserInfo.Instance.UserInfoData.accountInfo.BuffItemSlotCount)
                {
                    _portions[i].Info = itemInfo;
                    _portions[i].Card.SetCount(itemInfo.stack_count);
                }
                else
                {
                    _portions[i].Info = itemInfo;                    
                    _portions[i].Card.SetCount(0);
                }
            }
            else
            {
                // An unowned potion gets a placeholder ItemInfo holding only the table id, so Info
                // is never null after Setup.
                ItemInfo info = new ItemInfo();
                info.item_table_id = tableId;
                _portions[i].Info = info;
                _portions[i].Card.SetCount(0);
            }
            
            // Every Setup clears selections, and the IsSelect setter also hides each slot's arrow.
            _portions[i].IsSelect = false;
        }

        GameObject go_drop;
        // Reward row for the quest QuestManager currently holds, matched by exact ID. Its
        // RewardIcon and RewardIconType arrays give one entry per drop slot.
        AdventureRewardTableData rewardData = Table<AdventureRewardTableData>.TableList.Find((AdventureRewardTableData data) => { return data.ID == QuestManager.Instance.CurCurQuestID; });
        // Old drop cards are destroyed before new ones are added, so repeated Setup calls do not
        // stack cards at the anchors.
        if (null != _dropPotions)
        {
            for (int i = 0; i < PORTION_MAX; i++)
            {
                Destroy(_dropPotions[i].Card.gameObject);
            }
        }
        _dropPotions = new Portion[PORTION_MAX];
        for (int i = 0; i < PORTION_MAX; i++)
        {
            go_drop = NGUITools.AddChild(_dropPortionPositions[i], _portionPrefab);
            if (go_drop != null)
            {
                //Table id
                tableId = rewardData.RewardIcon[i];
                int type = rewardData.RewardIconType[i];
                _dropPotions[i].Card = go_drop.GetComponentInChildren<HeroPortionCard>();
                _dropPotions[i].Card.UpdateCard(tableId, i, type);
                // Drop cards are restyled as smaller icons: a 90 by 90 background, a 72 by 72
                // image, and an offset of (-5, -2).
                _dropPotions[i].Card._spriteCount.depth = 0;

                _dropPotions[i].Card._imagePrepareItem.gameObject.transform.localPosition = new Vector3(-5.0f, -2.0f, 0.0f);

                _dropPotions[i].Card._spritePrepareItemBack.gameObject.transform.localPosition = new Vector3(-5.0f, -2.0f, 0.0f);
                _dropPotions[i].Card._spritePrepareItemBack.spriteName = "button_summon";

                _dropPotions[i].Card._spritePrepareItemBack.height = 90;
                _dropPotions[i].Card._spritePrepareItemBack.width = 90;

               
                _dropPotions[i].Card._imagePrepareItem.height = 72;
                _dropPotions[i].Card._imagePrepareItem.width = 72;

                _dropPotions[i].Card._heroBackground.height = 72;
                _dropPotions[i].Card._heroBackground.width = 72;

                go_drop.name = string.Format("HeroPotionCardNormal{0}", i + 1);
                // The collider and the first label found are disabled, so the preview cards take
                // no clicks.
                go_drop.gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
                go_drop.gameObject.GetComponentInChildren<UILabel>().enabled = false;
            }
            else
            {
                Debug.Log("Can not create object of portion card!!!");
            }
        }

        // Quest id and name are only derived when a stage panel exists and both quest tables are
        // loaded; otherwise questId stays 0.
        if (QuestStagePanel.Instance != null && 0 < Table<QuestListTableData>.Count && 0 < Table<QuestTableData>.Count)
        {          
            string questName = string.Empty;
            stage = QuestStagePanel.Instance.GetStageIdx();
            
            switch(QuestManager.Instance.questType)
            {
                case QuestType.Common:
                    // Ids follow base + idx + stage*10. For example, Common stage 2 with idx 3
                    // gives 10001 + 3 + 20 = 10024, which the lobby stores as the last index.
                    questId = 10001 + idx + (stage * 10);
                    QuestLobbyUI.Instance.SetLastCommonIndex(questId);
                    break;
                case QuestType.Elite:
                    questId = 20001 + idx + (stage * 10);
                    QuestLobbyUI.Instance.SetLastEliteIndex(questId);
                    break;

                case QuestType.Attribute:
                    // Attribute dungeons ignore the panel's stage and use the day value instead. A
                    // value of 0 becomes -1 and wraps to 6, and a value of 3 gives stage 2, so idx
                    // 1 yields 82001 + 1 + 20 = 82022.
                    stage = (int)GameUtil.GetDayOfWeek() - 1;
                    if (stage == -1)
                    {
                        stage = 6;
                    }
                    questId = 82001 + idx + (10*stage);
                    break;
            }               
            
            // Name and buttons update only when the computed id exists in the quest table.
            if (Table<QuestTableData>.TableList.Exists((QuestTableData quest) => { return quest.ID == questId; }))
            {
                  questName = QuestListTable.GetDataFromIdAndType(stage, (int)QuestManager.Instance.questType).Name;
                  // The label joins the group name with one-based stage and index, so stage 2 with
                  // idx 3 reads as Name 3-4.
                  questName = string.Format("{0} {1}-{2}", questName, stage + 1, idx + 1);

                _stageName.text = questName;
                // The team button is hidden for every type. The ten-run wipe-out button is shown
                // for Common and Attribute but not for Elite.
                if (QuestManager.Instance.questType == QuestType.Common)
                {
                    _btnHeroAdvTeam.gameObject.SetActive(false);
					AdvWipeOut.Instance.wipeOutTen.SetActive(true);
                }
                else if(QuestManager.Instance.questType == QuestType.Elite)
                {
                  _btnHeroAdvTeam.gameObject.SetActive(false);
				  AdvWipeOut.Instance.wipeOutTen.SetActive(false);
                }
                else if(QuestManager.Instance.questType == QuestType.Attribute)
                {
                    _btnHeroAdvTeam.gameObject.SetActive(false);
                    AdvWipeOut.Instance.wipeOutTen.SetActive(true);
                }
                else
                {
                    Debug.Log("Error!Get the wrong type!");
                }
            }            
        }

        // _questData is looked up from questId even when the block above was skipped.
        _questData = Table<QuestTableData>.TableList.Find((QuestTableData data) => { return data.ID == questId; });
        NativeDebug.LogError("quest Id +++++++++++  " + questId);
        int monsterTableId = _questData.DropMonster_1;
        _txtFightNumber.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightNumber"), _questData.FightNumber);

        // Loads the per-quest monster table and takes its last row as the monster whose attribute
        // icon is shown.
        MonsterTable.Instance.ReadFile("MonsterTable_" + questId);
        MonsterTableData monsterData = MonsterTable.Instance.Table[MonsterTable.Instance.Table.Length - 1];
        if(monsterData != null)
        {                
            AttributeTableData attrData = Table<AttributeTableData>.GetProperty(monsterData.AttributeID);
            _imgMonsterAttributes.spriteName = attrData.IconID;
        }
    }

    public void OnClickStarAdv()
    {
        // All four singletons must exist, or the click does nothing.
        if (QuestStagePanel.Instance != null && AdvFriendListUI.Instance!=null && AccountUI.Instance != null && HeroUIValidation.Instance != null)
        {
            switch (QuestManager.Instance.questType)
            {
                case QuestType.Common:
                    // A failed payment check opens a message box offering the BuyKey action on
                    // UserInfo's GameObject, and the start is stopped.
                    if (!HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.kStartAdv))
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                        return;
                    }
                    break;
                case QuestType.Elite:
                    if (!HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.KStartAdvElite))
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                        return;
                    }

                    // Elite also needs wipe-out time left; zero or less blocks the start.
                    if (AdvWipeOut.Instance != null && AdvWipeOut.Instance.CurWipeOutTimeRemain <= 0)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughAdventureTime"));
                        return;
                    }
                    break;
                case QuestType.Attribute:
                    // Attribute compares the required count for _questData's dungeon row with the
                    // user's adv_play_point.
                    int needValue = Table<AttributeDungeonTableData>.GetProperty(_questData.ID).NeedItemNum;
                    if (needValue>UserInfo.Instance.UserInfoData.adv_play_point)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                        return;
                    }
                    break;
            }

            // The team check runs after payment, so a user short on both sees the payment message
            // first.
            if (!HeroUIValidation.Instance.CheckTeamMemeber())
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroAdv_CheckMember"));
                return;
            }

            // Passes the stage index stored by Setup to the friend list.
            AdvFriendListUI.Instance.Show(_stageID);

            // AccountUI's SetAdvBeforeLevel runs only while _isAccountLevelUp is false.
            if (AccountUI.Instance != null && AccountUI.Instance._isAccountLevelUp == false)
            {
                AccountUI.Instance.SetAdvBeforeLevel();
            }
        }
    }

    public void BuyDraw()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopDrawButton();
        }
    }

    public void OnClickTeamManage()
    {
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kAdvTeam);
		TownLobbyUI.Instance.Hide();
    }

    public void OnClickShop()
    {
        // The shop stays closed while the user has no record for the quest id stored in the
        // MallButton_Disable global note.
        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo( Table<GlobalTableData>.GetProperty("MallButton_Disable").Note );

        // With no record, the message names that quest. If the quest row is missing too, the shop
        // opens anyway.
        if (null == questInfo)
        {
            QuestTableData quest = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
            if (null != quest)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), quest.name));
                return;
            }
        }

        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.Show();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIAdvToShop);
            // The whole hero UI is deactivated while the shop is on screen.
            HeroUIManager.Instance.gameObject.SetActive(false);
        }
    }

    public void BuyGold()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopGoldButton();
        }
    }

    /// <summary>
    /// Toggles the slot at position. Other selections stay, so several potions can be selected at
    /// once.
    /// </summary>
    public void SelectPortionText(int tableId, int position)
    {
        if (0 < tableId && position < _portions.Length)
        {
            _portions[position].IsSelect = !_portions[position].IsSelect;

            // The IsSelect setter has just turned this slot's arrow on or off. All arrows are then
            // hidden so at most one is shown.
            for (int i = 0; i < PORTION_MAX; ++i)
            {
                _selectArrows[i].gameObject.SetActive(false);
            }

            if (_portions[position].IsSelect)
            {
                _selectArrows[position].gameObject.SetActive(true);
            }
            else
            {
                // On deselect, the arrow moves to the lowest-index slot still selected; position
                // becomes -1 if none is.
                position = -1;

                for (int i = 0; i < PORTION_MAX; ++i)
                {
                    if (_portions[i].IsSelect)
                    {
                        position = i;
                        _selectArrows[i].gameObject.SetActive(true);
                        break;
                    }
                }
            }

            switch (position)
            {
                case PORTION_ATTACK:
                    break;
                case PORTION_DEFENSE:
                    break;
                case PORTION_MOVE_SPEED:
                    break;
                case PORTION_ATTACK_SPEED:
                    break;
                case PORTION_EXTRA_GOLD:
                    break;
                case PORTION_EXTRA_EXP:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Returns six entries in slot order, each the selected item's uid or 0.
    /// </summary>
    public int[] GetSelectPortion()
    {
        int[] potions = new int[PORTION_MAX];

        // Reset first so that a call with no exp potion selected leaves the rate at 1.
        _expPotionRate.Set(1f);

        if (null != _portions && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; ++i)
            {
                if (null != _portions[i].Info)
                {
                    potions[i] = _portions[i].IsSelect == true ? _portions[i].Info.uid : 0;

                    if (0 < potions[i] && _portions[i].Info.tableData.OptionType[0] == OptionTypeEnum.kEXP_RATE)
                    {
                        // OptionPoint is in ten-thousandths, so 15000 gives 1.5. Values of 0 or
                        // below, or above 3, fall back to 1. If several exp potions are selected,
                        // the highest slot wins.
                        _expPotionRate.Set((float)(_portions[i].Info.tableData.OptionPoint[0] / 10000.0));

                        if (_expPotionRate.Get() <= 0f || 3f < _expPotionRate.Get())
                        {
                            _expPotionRate.Set(1f);
                        }
                    }
                }
                else
                {
                    potions[i] = 0;
                }
            }
        }

        return potions;
    }

    /// <summary>
    /// Entries stay null for slots without Info, or for all slots before Setup creates the array.
    /// </summary>
    public string[] GetPortionIcons()
    {
        string[] icons = new string[PORTION_MAX];

        if (null != _portions && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; ++i)
            {
                if (null != _portions[i].Info)
                {
                    icons[i] = _portions[i].Info.tableData.IconID;
                }
            }
        }

        return icons;
    }

    /// <summary>
    /// Same shape as GetPortionIcons, filled with each potion's tooltip text.
    /// </summary>
    public string[] GetPotionToolTip()
    {
        string[] tips = new string[PORTION_MAX];

        if (_portions != null && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < tips.Length; ++i)
            {
                if (_portions[i].Info != null)
                {
                    tips[i] = _portions[i].Info.tableData.ToolTip;
                }
            }
        }

        return tips;
    }

	public void ClickCardToolTip(ItemTableData itemData, int position)
	{
		// Positions 0 to 5 match the six slots. The tooltip is anchored at the screen point of
		// that slot's tooltip object.
		if(null != itemData && 0 <= position && position < 6)
		{
            // The UI camera is looked up by name once and cached in _mainCamera for both
            // overloads.
            if (_mainCamera == null)
            {
                _mainCamera = Array.Find(Camera.allCameras, (Camera cam) => { return cam.name == "UI Camera1"; });
            }

			if(_mainCamera != null)
			{
				if(null != CommonUI.Instance && position < _potionToolTipPositions.Length && null != _potionToolTipPositions[position])
				{
					CommonUI.Instance.ToolTip(itemData.Name, itemData.ToolTip,
					                          _mainCamera.name, _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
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

    /// <summary>
    /// Same flow for a hero reward, with the title and name joined as the heading.
    /// </summary>
    public void ClickCardToolTip(HeroTableData heroData, int position)
    {
        if (null != heroData && 0 <= position && position < 6)
        {
            if (_mainCamera == null)
            {
                _mainCamera = Array.Find(Camera.allCameras, (Camera cam) => { return cam.name == "UI Camera1"; });
            }

            if (_mainCamera != null)
            {
                if (null != CommonUI.Instance && position < _potionToolTipPositions.Length && null != _potionToolTipPositions[position])
                {
                    CommonUI.Instance.ToolTip(heroData.Title + heroData.Name, heroData.ToolTip,
                                              _mainCamera.name, _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
                }
                else
                {
                    Debug.Log(string.Format("Not support name : [{0}]", heroData.name));
                }
            }
        }
        else
        {
            Debug.Log("OnClick value is null or Object name is empty");
        }
    }

	/// <summary>
	/// Clears every slot's selection and arrow; it needs _portions from Setup.
	/// </summary>
	public void selectNoCard()
	{
		int length =_portions.Length;
		for(int i = 0 ; i < length ; ++i)
		{
			_portions[i].IsSelect = false;
		}
	}

    /// <summary>
    /// Returns the slot's Info from Setup, which for an unowned potion is the placeholder holding
    /// only the table id.
    /// </summary>
    public ItemInfo GetItemInfoByPos(int position)
    {
        return _portions[position].Info;
    }

    public void OnClickHelpButton()
    {
        AdvToolTipUI.Instance.Show();
    }
    public void OnClickClose()
    {
        AdvToolTipUI.Instance.Hide();
    }

    /// <summary>
    /// Value type kept in arrays and updated in place through the index, so the setters keep the
    /// card and arrow in step with the flag.
    /// </summary>
    public struct Portion
    {
        bool _isSelect;
        ItemInfo _info;
        HeroPortionCard _card;
        UISprite _selectImg;

        public bool IsSelect
        {
            get { return _isSelect; }

            set
            {
                // Assigning the flag also updates the card and toggles the arrow, so callers
                // change the visuals just by setting IsSelect.
                _isSelect = value;

                if (_card != null)
                {
                    _card.SelectCard(value);
                }

                if (_selectImg != null)
                {
                    _selectImg.gameObject.SetActive(value);
                }
            }
        }

        public ItemInfo Info
        {
            get { return _info; }

            set
            {
                _info = value;
            }
        }

        public HeroPortionCard Card
        {
            get { return _card; }

            set
            {
                _card = value;
            }
        }

        public UISprite SelectImg
        {
            get { return _selectImg; }
            set { _selectImg = value; }
        }
    }

    /// <summary>
    /// Cached UI camera for ClickCardToolTip, null until the first tooltip click.
    /// </summary>
    UnityEngine.Camera _mainCamera;
}
