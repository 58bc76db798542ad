/*
 * Runs the preparation screen for a guild trial: potion selection, a preview of drop rewards,
 * remaining tries, and the start and sweep actions. SetTrialID stores the trial id that Setup, the
 * try counter and both actions read, so it has to be set before Show. Show opens the team panel
 * and goes through OnTownBattleReadyClick to Setup. Setup builds the six potion cards once and
 * refreshes them from the inventory on each call; it also rebuilds the five drop cards and loads
 * the trial's quest and monster data. Selections made through SelectPortionText are read back by
 * GetSelectPortion when Send_C2S_Guild_Trial_Start builds the start packet.
 */
using System;
using UnityEngine;

public class HeroUIStateGuildTrial : HeroUIStateBase
{
    #region EnumDefine and Consts

    /// <summary>
    /// Item table ids for the potion slots; SetupPotions copies six of them into _aviablePotions in
    /// slot order.
    /// </summary>
    private const int POTION_ATTACK = 8011;
    private const int POTION_DEFENSE = 8021;
    private const int POTION_MOVE_SPEED = 8031;
    private const int POTION_ATTACK_SPEED = 8041;
    private const int PORTION_EXTRA_GOLD = 8051;
    private const int PORTION_EXTRA_EXP = 8061;
    private const int POTION_PLAY_SPEED = 8501;
    private const int POTION_MAX = 6;

    private const int VIP_NONE = 0;
    private const int VIP_AUTOSKILL = 1;
    private const int VIP_MAX = 2;

    private const int PORTION_MAX = 5;

    #endregion

    /// <summary>
    /// Set by the first instance's Awake; later copies destroy themselves.
    /// </summary>
    public static HeroUIStateGuildTrial Instance;

    public UILabel[] _staticLabels;
    public UILabel _txtTownBattleStart;
    public HeroUIStateTeam _uiStateTeam;

    public GameObject _uiTownBattle;
    public UISprite[] _selectArrows;
    public UILabel _selectExplain;

    public UILabel LabelGuildTrialRemainTimes; 
    public bool[] _selectPortions = new bool[POTION_MAX];

    public GameObject _portionPrefab;
    public GameObject[] _portionPositions;
    public GameObject[] _potionToolTipPositions;
    public GameObject[] _dropPortionPositions;

    /// <summary>
    /// Item table id shown in each of the six potion slots, filled by SetupPotions in Awake.
    /// </summary>
    private int[] _aviablePotions = new int[POTION_MAX] { 0, 0, 0, 0, 0, 0 };
    private int _priceAutoSkill;
    private bool _isAutoSkill;

    public bool IsAutoSkill { get { return _isAutoSkill; } }

    //포션
    private HeroUIStateAdv.Portion[] _portions;
    //드랍포션
    private HeroUIStateAdv.Portion[] _dropPotions;

    /// <summary>
    /// Cached by the first tooltip click that finds a camera named "UI Camera1".
    /// </summary>
    private Camera _mainCamera;
    public UILabel[] _lblVipAutoSkills;
    public GameObject ObjHelpTip;
    public UILabel LabelFigthNum;

    void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        SetupPotions();
    }

    private int m_CurTrialID;
    /// <summary>
    /// Must run before Show, because Setup, RefreshWipeOutTimes and the start and sweep handlers
    /// all read this id.
    /// </summary>
    public void SetTrialID(int id)
    {
        m_CurTrialID = id;
    }

    protected override void Start()
    {
        Localization();
    }

    public void Localization()
    {
        // Each key localizes the label at the same index in _staticLabels; Setup later writes the
        // quest name into _staticLabels[4], so whichever of the two runs last sets that label.
        string[] constText = new string[]
        {            
            "GuildTrainTip1",           
            "GuildTrainTip2",           
            "GuildTrainTip3",           
            "GuildTrainTip4",           

            "Text_HeroUI_Adv_BuyItem",

            "Ranking_TitleText",
            "Text_HeroUI_PvpArena_BuyItem",

            "GuildTranscriptPotionTip",
            "Text_HeroUI_Adv_MonsterInfo",
            "Drop_Item",
            "GuildTranscriptLoopTip",
            "Reset",
            "GuildTranscriptJoin",
            "_staticButtonLabel_Ok",
            "ClearLevel",


        };

        //통합코드작성
        for (int i = 0; i < _staticLabels.Length; ++i)
        {
            if (_staticLabels[i] != null && constText[i] != null)
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(constText[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        _txtTownBattleStart.text = InGameMessageTable.GetPropertyFromLanguage("GuildTrainEnter");
    }

    public void SetupPotions()
    {
        _aviablePotions[0] = POTION_ATTACK;
        _aviablePotions[1] = POTION_DEFENSE;
        _aviablePotions[2] = POTION_MOVE_SPEED;
        _aviablePotions[3] = POTION_ATTACK_SPEED;
        _aviablePotions[4] = PORTION_EXTRA_GOLD;
        _aviablePotions[5] = PORTION_EXTRA_EXP;
    }

    public override void Show()
    {
        base.Show();

        // Opening the team panel comes first, then the ready view, which ends by running Setup.
        HeroUIStateTeam.Instance.Show();
        OnTownBattleReadyClick();
    }
    public void HideAfterPacket()
    {
        // Closes this state first, then the team panel and the hero UI manager.
        Hide();
        HeroUIStateTeam.Instance.Hide();
        HeroUIManager.Instance.Hide();
    }
    public override void Hide()
    {
        base.Hide();

        _uiTownBattle.SetActive(false);
        ObjHelpTip.SetActive(false);
    }


    public void OnTownBattleReadyClick()
    {
        // Hides the town battle lobby and the town lobby so only the trial ready panel stays
        // visible, and switches the top bar to the trial ready state.
        if (TownBattleLobbyUI.Instance != null)
            TownBattleLobbyUI.Instance.gameObject.SetActive(false);

        _uiTownBattle.SetActive(true);

        if (TopInfoUI.Instance != null)
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildTrialReady);

        TownLobbyUI.Instance.Hide();


        Setup();
    }


    public void Setup()
    {
        //포션정보 초기화
        var portionId = 0;
        ItemInfo itemInfo = null;

        // Potion cards are built only on the first Setup; later calls reuse them and only refresh
        // counts and selection.
        if (_portions == null)
        {
            GameObject go = null;
            _portions = new HeroUIStateAdv.Portion[POTION_MAX];

            for (int i = 0; i < POTION_MAX; i++)
            {
                go = NGUITools.AddChild(_portionPositions[i], _portionPrefab);
                if (go != null)
                {
                    portionId = _aviablePotions[i];

                    // Slot i gets card i and arrow i, so _portionPositions and _selectArrows both
                    // need six entries.
                    _portions[i].Card = go.GetComponentInChildren<HeroPortionCard>();
                    _portions[i].Card.UpdateCard(portionId, i, 0);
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
            portionId = _aviablePotions[i];
            // Looks up an owned stack for this slot's table id; the first match is used.
            itemInfo = ItemInven.Instance.ItemInvenData.item.Find(delegate(ItemInfo aInfo)
            {
                return aInfo.item_table_id == portionId;
            });

            // Every refresh clears the selection, so potions chosen earlier have to be picked
            // again.
            _portions[i].IsSelect = false;

            if (itemInfo != null)
            {
                if (!_portions[i].Card.gameObject.activeSelf)
                    _portions[i].Card.gameObject.SetActive(true);

                _portions[i].Info = itemInfo;
                // Items of type kPlunderSpeed show their expiry time; other items show their stack
                // count.
                if (itemInfo.tableData.ItemType != ItemTypeEnum.kPlunderSpeed)
                    _portions[i].Card.SetCount(itemInfo.stack_count);
                else
                    _portions[i].Card.SetTime(itemInfo.expire_time);

            }
            else
            {
                // With none owned, a placeholder ItemInfo carrying only the table id takes the
                // slot with a count of 0; a placeholder of type kPlunderSpeed hides its card.
                ItemInfo dummy = new ItemInfo();
                dummy.item_table_id = portionId;

                _portions[i].Info = dummy;
                _portions[i].Card.SetCount(0);

                if (dummy.tableData != null && dummy.tableData.ItemType == ItemTypeEnum.kPlunderSpeed)
                {
                    _portions[i].Card.gameObject.SetActive(false);
                }
            }
        }

        //표시용 드랍포션

        GameObject go2 = null;

        //AdventureRewardTableData
        AdventureRewardTableData data = Table<AdventureRewardTableData>.GetProperty(m_CurTrialID);
        // Without a reward row for the trial, Setup stops here, leaving the drop cards, try
        // counter, quest name and monster data as they were.
        if (data == null)
        {
            return;
        }

        // Old drop cards are destroyed before five new ones are created, so repeated Setup calls
        // do not stack cards.
        if (_dropPotions != null)
        {
            for (int i = 0; i < 5; i++)
            {
                Destroy(_dropPotions[i].Card.gameObject);
            }
        }
        
        _dropPotions = new HeroUIStateAdv.Portion[5];

        for (int i = 0; i < 5; i++)
        {
            go2 = NGUITools.AddChild(_dropPortionPositions[i], _portionPrefab);
            if (go2 != null)
            {
                portionId = data.RewardIcon[i];

                _dropPotions[i].Card = go2.GetComponentInChildren<HeroPortionCard>();
                var statusType = data.RewardIconType[i];
                // Each drop card takes its icon id and type from the same index of RewardIcon and
                // RewardIconType, so both need five entries.
                _dropPotions[i].Card.UpdateCard(portionId, i, statusType);

                _dropPotions[i].Card._spriteCount.depth = 0;
                _dropPotions[i].Card._imagePrepareItem.gameObject.transform.localPosition = new Vector3(-5, -2);
                _dropPotions[i].Card._spritePrepareItemBack.gameObject.transform.localPosition = new Vector3(-5, -2);
                _dropPotions[i].Card._spritePrepareItemBack.spriteName = "button_summon";
                _dropPotions[i].Card._spritePrepareItemBack.height = 90;
                _dropPotions[i].Card._spritePrepareItemBack.width = 90;
                _dropPotions[i].Card._imagePrepareItem.height = 72;
                _dropPotions[i].Card._imagePrepareItem.width = 72;
                _dropPotions[i].Card._heroBackground.height = 72;
                _dropPotions[i].Card._heroBackground.width = 72;

                go2.name = string.Format("HeroPotionCardNormal{0}",i+1);
                // The collider and label are turned off, leaving drop cards as display-only icons.
                go2.gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
                go2.gameObject.GetComponentInChildren<UILabel>().enabled = false;
            }
            else
            {
                Debug.Log("Can not create object of portion card!!!");
            }
        }
        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("Label_HeroChallenge_ItemExplain");



        RefreshWipeOutTimes();        
 
        var questInfo = Table<QuestTableData>.GetProperty(m_CurTrialID);
        _staticLabels[4].text = questInfo.Name;
        
        LabelFigthNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightNumber"), questInfo.FightNumber);
        // Monster data is loaded from a file named after the trial id, e.g. "MonsterTable_70001".
        MonsterTable.Instance.ReadFile("MonsterTable_" + m_CurTrialID);
    }


    public void RefreshWipeOutTimes()
    {
        var maxTime = Table<GlobalTableData>.GetProperty("GuildTrainTime").Note;
        // Remaining tries are the global GuildTrainTime value minus this trial's count, shown
        // clamped at zero: a limit of 3 with 1 used shows 2/3, and with 5 used shows 0/3.
        var remainTimes = maxTime - GuildTrialInfo.Instance.GetTimesById(m_CurTrialID);

        LabelGuildTrialRemainTimes.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Number_Surplus")+":{0}/{1}", remainTimes < 0 ? 0 : remainTimes, maxTime);
    }

    public void OnClickGuildTrialWipeOutBtn()
    {
        // A sweep needs the VIP grade from the global table, a count from 0 up to the limit minus
        // one, and progress at or past this trial.
        if (UserInfo.Instance.GetVipGrade() < Table<GlobalTableData>.GetProperty("GuildTranscriptVipLevelLimit").Note)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptVipLevelLimit"));
            return;
        }

        if (GuildTrialInfo.Instance.GetTimesById(m_CurTrialID) >= Table<GlobalTableData>.GetProperty("GuildTrainTime").Note ||
            GuildTrialInfo.Instance.GetTimesById(m_CurTrialID) < 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTrainTimeError"));
            return;
        }


        // Sweeping is refused for any trial beyond LastTrialIdx and for 70001 while nothing is
        // recorded, e.g. LastTrialIdx 70003 allows sweeping 70001 to 70003.
        if ((GuildTrialInfo.Instance.LastTrialIdx==0 && m_CurTrialID==70001) || GuildTrialInfo.Instance.LastTrialIdx < m_CurTrialID)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTrainSweepError"));
            return;
        }

        AdvWipeOut.Instance.Send_Guild_TrialWipeOut();
        QuestManager.Instance.IsGuildTrialMode = true;
        QuestManager.Instance.SetCurQuestData(m_CurTrialID);
    }

    public void OnClickStart()
    {
        // Start checks guild membership, then the team, then remaining tries, and stops with a
        // message at the first failure; only after all three pass does the friend list open for
        // this trial.
        if (!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return ;
        } 

        //파티원 체크
        if (!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kGuildTrial))
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroGuildTranscript_CheckMember"));
            return;
        }

        if (GuildTrialInfo.Instance.GetTimesById(m_CurTrialID) >= Table<GlobalTableData>.GetProperty("GuildTrainTime").Note)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTrainNoTime"));
            return;
        }

        AdvFriendListUI.Instance.Show(m_CurTrialID);
    }

    public void OnClickResetTimesBtn()
    {
    }


    public void BuyGold()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.Show();

            ShopUI.Instance.FillBackgroundAlpha();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITownBattleToShop);
            // Stopping the coroutine by name first keeps a single pending WaitUntilViewUpdate even
            // when BuyGold is pressed twice.
            StopCoroutine("WaitUntilViewUpdate");
            StartCoroutine("WaitUntilViewUpdate");
        }
    }

    System.Collections.IEnumerator WaitUntilViewUpdate()
    {
        // Waits until the end of the frame in which the shop was shown before picking shop toggle
        // index 1 and hiding the hero UI manager.
        yield return new WaitForEndOfFrame();

        ShopUI.Instance._toggles[1].value = true;
        HeroUIManager.Instance.gameObject.SetActive(false);
    }


    //강화포션의 선택상태 갱신
    public void SelectPortionText(int tableId, int position)
    {
        // A click toggles the potion at position, so several potions can be selected at once, but
        // only one arrow is shown: the clicked one if it is now selected, else the first one still
        // selected.
        if (0 < tableId && position < _portions.Length)
        {
            string name = string.Empty;
            string toolTip = string.Empty;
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
                // After deselecting, the arrow and text fall to the lowest selected slot, e.g.
                // with slots 1 and 3 selected and 3 clicked off, slot 1 gets them; with none left,
                // the default explain label is shown.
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
                name = _portions[position].Info.tableData.Name;
                toolTip = _portions[position].Info.tableData.ToolTip;
            }
            else
            {
                name = InGameMessageTable.GetPropertyFromLanguage("Label_HeroChallenge_ItemExplain");
                toolTip = string.Empty;
            }

            _selectExplain.text = string.Format("{0}            {1}", name, toolTip);
        }
    }

    //포션선택상태
    public int[] GetSelectPortion()
    {
        // Returns six entries in slot order: the item uid for a selected potion, else 0.
        var p = new int[POTION_MAX];
        if (_portions != null && (_portions.Length == POTION_MAX))
        {
            for (int i = 0; i < POTION_MAX; i++)
            {
                if(_portions[i].Info != null)
                {
                    p[i] = _portions[i].IsSelect ? _portions[i].Info.uid : 0;    
                }
                else
                {
                    p[i] = 0;   
                }
                
            }
        }

        return p;
    }

    public string[] GetPortionIcons()
    {
        // Slots without item info stay null, and all six stay null before Setup has built the
        // cards.
        string[] icons = new string[POTION_MAX];

        if (_portions != null && (_portions.Length == POTION_MAX))
        {
            for (int i = 0; i < POTION_MAX; i++)
            {
                if (_portions[i].Info != null)
                {
                    icons[i] = _portions[i].Info.tableData.IconID;
                }
            }
        }

        return icons;
    }

    public string[] GetPotionToolTip()
    {
        string[] toolTips = new string[POTION_MAX];

        if (_portions != null && (_portions.Length == POTION_MAX))
        {
            for (int i = 0; i < toolTips.Length; ++i)
            {
                if (_portions[i].Info != null)
                {
                    toolTips[i] = _portions[i].Info.tableData.ToolTip;
                }
            }
        }

        return toolTips;
    }

    public void ClickCardToolTip(ItemTableData itemData, int position)
    {
        if (itemData != null && 0 <= position && position < POTION_MAX)
        {
            // The camera is searched for by name once and then cached; if it is missing, nothing
            // is shown and nothing is logged.
            if (_mainCamera == null)
            {
                _mainCamera = Array.Find(Camera.allCameras, delegate(Camera cam)
                {
                    return (cam.name == "UI Camera1");
                });
            }

            if (_mainCamera != null)
            {
                if (CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null)
                {
                    // The tooltip anchors at the screen point of this slot's tooltip position.
                    CommonUI.Instance.ToolTip(itemData.Name, itemData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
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
    /// Same flow as the ItemTableData overload, but for hero table data.
    /// </summary>
    public void ClickCardToolTip(HeroTableData itemData, int position)
    {
        if (itemData != null && 0 <= position && position < POTION_MAX)
        {
            if (_mainCamera == null)
            {
                _mainCamera = Array.Find(Camera.allCameras, delegate(Camera cam)
                {
                    return (cam.name == "UI Camera1");
                });
            }

            if (_mainCamera != null)
            {
                if (CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null)
                {
                    CommonUI.Instance.ToolTip(itemData.Name, itemData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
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
        // Reads the card in slot 5; the array has to exist, so this needs Setup to have run.
        return (_portions[5].Card != null && _portions[5].Card.IsActivePlaySpeed);
    }

    public void CheckVipAutoSkill()
    {
        // The price is read once: the global QuestAutoSkillGoldCount value when positive, else
        // 500; the VIP label gets the localized string, or "VIP Free" when that string is empty.
        if (_priceAutoSkill <= 0)
        {
            GlobalTableData data = Table<GlobalTableData>.GetProperty("QuestAutoSkillGoldCount");
            if (data != null && 0 < data.Note)
            {
                _priceAutoSkill = data.Note;
            }
            else
            {
                _priceAutoSkill = 500;
            }

            string strAutoskill = string.Empty;
            strAutoskill = InGameMessageTable.GetPropertyFromLanguage("HeroAdv_VIP_AutoSkill");
            if (!string.IsNullOrEmpty(strAutoskill))
            {
                _lblVipAutoSkills[VIP_AUTOSKILL].text = strAutoskill;
            }
            else
            {
                _lblVipAutoSkills[VIP_AUTOSKILL].text = "VIP Free";
            }
        }

        // With exactly two labels, a user with free auto skill sees the VIP label and everyone
        // else sees the normal one.
        if (_lblVipAutoSkills.Length == VIP_MAX
            && _lblVipAutoSkills[VIP_NONE] != null
            && _lblVipAutoSkills[VIP_AUTOSKILL] != null)
        {
            if (UserInfo.Instance.IsAutoSkillFree())
            {
                _lblVipAutoSkills[VIP_NONE].gameObject.SetActive(false);
                _lblVipAutoSkills[VIP_AUTOSKILL].gameObject.SetActive(true);
            }
            else
            {
                _lblVipAutoSkills[VIP_NONE].gameObject.SetActive(true);
                _lblVipAutoSkills[VIP_AUTOSKILL].gameObject.SetActive(false);
            }
        }
    }

    void ActiveBtn(GameObject btn, bool state)
    {
        // Enabled buttons get the normal state, an active collider and the "popup_bt_br" sprite;
        // disabled ones get the disabled state, no collider and "popup_bt_off". The GameObject
        // needs a BoxCollider and a UISprite.
        if (state)
        {
            if (btn.GetComponent<UIButton>() != null)
            {
                btn.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
            }
            btn.GetComponent<BoxCollider>().enabled = true;
            btn.transform.GetComponent<UISprite>().spriteName = "popup_bt_br";
        }
        else
        {
            if (btn.GetComponent<UIButton>() != null)
            {
                btn.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
            }
            btn.GetComponent<BoxCollider>().enabled = false;
            btn.transform.GetComponent<UISprite>().spriteName = "popup_bt_off";
        }
    }

    public void Send_C2S_Guild_Trial_Start()
    {
        int[] selectPortions = null;
        if (HeroUIStateAdv.Instance != null)
        {
            // Zero entries for unselected slots are dropped; if HeroUIStateAdv.Instance is null,
            // no potions are gathered and portion_uids is sent as null.
            selectPortions = Array.FindAll<int>(GetSelectPortion(), delegate(int portion)
            {
                return portion != 0;
            });
        }

        var pak = new CPacket();
        var pakContent = new C2S_Guild_Trial_Start();
        pakContent.advIdx = m_CurTrialID;
        pakContent.is_auto_skill = _isAutoSkill;
        pakContent.portion_uids = selectPortions;
        
        pak.AddBsonPacket(pakContent, PacketType.Guild_Trial_Start); 
        // The packet carries the trial id set through SetTrialID and the current auto-skill flag.
        ClientSocket.Instance.SendPacketWaitRequest(pak);
    }


    public void OnClickHelpBtnClick()
    {
        ObjHelpTip.SetActive(true);
        NativeDebug.LogError("log hep btn click");
    }


    public void OnClickCloseHelpBtn()
    {
        NativeDebug.LogError("click close help btn ");
        ObjHelpTip.SetActive(false);
    }

    public void selectNoCard()
    {
        // Clears the flags only; arrows and explain text keep their current state.
        for (int i = 0, _count = _portions.Length; i < _count; i++)
        {
            _portions[i].IsSelect = false;
        }
    }
}
