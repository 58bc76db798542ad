/*
 * Drives the guild quest preparation screen. Show loads the current boss from GuildQuestBattleInfo
 * and fills its level and exp labels. Setup then builds potion cards from the player's inventory
 * and the boss drop cards, writes the remaining attack, help and reset counts, and loads the boss
 * model. Clicks toggle potion selection, open the quest room after the guild, team, arena-room and
 * attack-count checks, or ask to reset counts. Other screens read the chosen potions through
 * GetSelectPortion, GetPortionIcons and GetPotionToolTip, all indexed in the slot order that
 * SetupPotions fixes.
 */
using UnityEngine;
using System.Collections;

public class HeroUIStateGuildQuest : HeroUIStateBase
{
    private const int POTION_ATTACK = 8011;
    private const int POTION_DEFENSE = 8021;
    private const int POTION_MOVE_SPEED = 8031;
    private const int POTION_ATTACK_SPEED = 8041;
    private const int PORTION_EXTRA_GOLD = 8051;
    private const int PORTION_EXTRA_EXP = 8061;
    private const int POTION_PLAY_SPEED = 8501;
    /// <summary>
    /// POTION_MAX sizes the potion arrays and bounds the potion loops; the six ids slotted by
    /// SetupPotions fill it exactly.
    /// </summary>
    private const int POTION_MAX = 6;

    /// <summary>
    /// Indices into _lblVipAutoSkills: label 0 shows when auto skill is not free and label 1 when
    /// it is, and VIP_MAX is the array length the toggling requires.
    /// </summary>
    private const int VIP_NONE = 0;
    private const int VIP_AUTOSKILL = 1;
    private const int VIP_MAX = 2;

    /// <summary>
    /// Count of boss drop reward slots.
    /// </summary>
    private const int PORTION_MAX = 5;

    /// <summary>
    /// Holds the first live instance; Awake destroys any later copy.
    /// </summary>
    public static HeroUIStateGuildQuest Instance;

    public UILabel[] _staticLabels;
    public UILabel _txtTownBattleStart;
    public HeroUIStateTeam _uiStateTeam;
    public GameObject _uiTownBattle;

    public UISprite[] _selectArrows;
    public UILabel _selectExplain;
    public UILabel LabelGuildPveQuestTimes, LabelGuildPveAssistTimes, LabelGuildResetTimes;
    public UIButton _resetTimesBtn;
    public GameObject _portionPrefab;
    public GameObject[] _portionPositions;
    public GameObject[] _potionToolTipPositions;
    public GameObject[] _dropPortionPositions;


    public bool[] _selectPortions = new bool[POTION_MAX];
    /// <summary>
    /// Item table id for each potion slot index, filled by SetupPotions in Awake before any Setup
    /// reads it.
    /// </summary>
    private int[] _aviablePotions = new int[POTION_MAX];

    private int _priceAutoSkill;
    private bool _isAutoSkill;

    /// <summary>
    /// Per-slot potion state (card, inventory info, selection flag, arrow), created by the first
    /// Setup and refreshed by later calls.
    /// </summary>
    private HeroUIStateAdv.Portion[] _portions;
    /// <summary>
    /// Boss drop cards, which are destroyed and rebuilt on every Setup that finds boss data.
    /// </summary>
    private HeroUIStateAdv.Portion[] _dropPotions;

    private Camera _mainCamera;

    /// <summary>
    /// Exp multiplier taken from the selected exp-rate potion, recomputed by each GetSelectPortion
    /// call; it is 1 when none applies.
    /// </summary>
    private SecureFloat _expPotionRate = new SecureFloat();
    public UILabel[] _lblVipAutoSkills;

    //** Guild Boss Info
    //** Show boss info
    public GuildBossFeedUI FeedBossUI;
    public GuildQuestRoomUI QuestRoomUI;

    //** Show rank
    public GameObject GuildBossRankUI;

    //** Show help for boss fight
    public GameObject ObjHelpTip;
    //** Info in small ui
    public GameObject[] SelectArrows;
    public UILabel BossLevelLabel;
    public UILabel BossExpLabel;
    public UILabel LabelFigthNum;

    /// <summary>
    /// Cleared at the start of every OnClickStart attempt.
    /// </summary>
    public System.Collections.Generic.List<string> InviteHeroIds = new System.Collections.Generic.List<string>();

    public UILabel TipConfirmLabel;

    public bool IsAutoSkill {
        get { return _isAutoSkill; }
    }

    public SecureFloat ExpPotionRate {
        get { return _expPotionRate; }
    }


    //** Get GameObject do put hero in it rotate hero.
    GameObject _hero;

    /// <summary>
    /// Keeps one instance and fills the potion id table so it is ready before Show calls Setup.
    /// </summary>
    void Awake() {
        if (Instance) {
            GameObject.Destroy(this.gameObject);
            return;
        }

        Instance = this;

        SetupPotions();
    }

    protected override void Start() {
        Localization();
    }

    public void Localization() {
        // Keys pair with _staticLabels by index, so the labels must be assigned in this order; a
        // null label is logged and skipped.
        string[] _staticValues = {
			"GuildTranscriptTip1",
			"GuildTranscriptTip2",
			"GuildTranscriptTip3",
			"GuildTranscriptTip4",
			"GuildTranscriptPrepare",
			"Ranking_TitleText",
			"Text_HeroUI_PvpArena_BuyItem",
			"GuildTranscriptPotionTip",
			"Text_HeroUI_Adv_MonsterInfo",
			"Drop_Item",
			"GuildTranscriptLoopTip",
	        "Reset",
			"GuildTranscriptJoin",
			"GuildTranscriptFeed",
		};

        for (int i = 0; i < _staticLabels.Length; i++) {
            if (_staticLabels[i] != null && _staticValues[i] != null) {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(_staticValues[i]);
            } else {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        TipConfirmLabel.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label");
    }

    public void SetupPotions() {
        _aviablePotions[0] = POTION_ATTACK;
        _aviablePotions[1] = POTION_DEFENSE;
        _aviablePotions[2] = POTION_MOVE_SPEED;
        _aviablePotions[3] = POTION_ATTACK_SPEED;
        _aviablePotions[4] = PORTION_EXTRA_GOLD;
        _aviablePotions[5] = PORTION_EXTRA_EXP;
    }

    public override void Show() {
        base.Show();

        // The boss row is found through the boss id held in GuildQuestBattleInfo, and
        // UpdateBossInfo writes that same id and exp back before filling its labels.
        TranScriptTableData data = TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID);
        UpdateBossInfo(data.ID, GuildQuestBattleInfo.Instance.GetCurBossInfo.Exp);
        // OnTownBattleReadyClick also calls Setup, which builds the potion cards, the drop cards
        // and the boss model.
        OnTownBattleReadyClick();

        updateChallengeTime();
    }
    /// <summary>
    /// Closes this state together with the team panel and the whole hero UI manager.
    /// </summary>
    public void HideAfterPacket()
    {
        Hide();
        HeroUIStateTeam.Instance.Hide();
        HeroUIManager.Instance.Hide();
    }
    public override void Hide() {
        base.Hide();
        _uiTownBattle.SetActive(false);

        // Destroys the boss model that CreateModel loaded, so the next Show loads it again.
        if (_hero != null) {
            HeroUIModelManager.Instance.DestroyModel(_hero);
        }

        // Switches the model manager back to the hero model type before hiding it.
        HeroUIModelManager.Instance.Show(HeroUIConst.ModelType.Hero);
        HeroUIModelManager.Instance.Hide();

        
        
        ObjHelpTip.SetActive(false);
    }

    public void OnTownBattleReadyClick() {
        if (TownBattleLobbyUI.Instance != null) {
            TownBattleLobbyUI.Instance.gameObject.SetActive(false);
        }

        _uiTownBattle.SetActive(true);

        if (TopInfoUI.Instance != null) {
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildQuestReady);
        }

        TownLobbyUI.Instance.Hide();

        Setup();
    }

    public void Setup() {
        int tableId = 0;
        ItemInfo itemInfo = null;

        // Potion cards are created only on the first Setup; later calls only refresh their info
        // and counts.
        if (_portions == null) {
            GameObject portion = null;
            _portions = new HeroUIStateAdv.Portion[POTION_MAX];
            
            for (int i = 0; i < POTION_MAX; i++) {
                // Each card is parented to the matching position object, so _portionPositions and
                // _selectArrows need at least POTION_MAX entries.
                portion = NGUITools.AddChild(_portionPositions[i], _portionPrefab);
                if (portion != null) {
                    tableId = _aviablePotions[i];
                    _portions[i].Card = portion.GetComponentInChildren<HeroPortionCard>();
                    _portions[i].Card.UpdateCard(tableId, i, 0);
                    _portions[i].SelectImg = _selectArrows[i];
                } else {
                    Debug.Log("Can not create object of portion card!!!");
                }
            }
        }

        for (int i = 0; i < POTION_MAX; i++) {
            tableId = _aviablePotions[i];
            // Looks up the player's stack of this potion by table id; Find returns the first
            // match, or null when the player has none.
            itemInfo = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == tableId);
            // The selection flag is cleared on every refresh.
            _portions[i].IsSelect = false;
            if (itemInfo != null) {
                if(!_portions[i].Card.gameObject.activeSelf)
                    _portions[i].Card.gameObject.SetActive(true);

                _portions[i].Info = itemInfo;
                // Plunder-speed items show their remaining time from expire_time instead of a
                // stack count.
                if (itemInfo.tableData.ItemType != ItemTypeEnum.kPlunderSpeed) {
                    _portions[i].Card.SetCount(itemInfo.stack_count);
                }
                else {
                    _portions[i].Card.SetTime(itemInfo.expire_time);
                }
            } else {
                // Without stock, a placeholder info object holding only the table id keeps the
                // slot filled for the icon and tooltip getters and shows a count of 0; a
                // plunder-speed placeholder hides its card instead.
                ItemInfo tempInfo = new ItemInfo();
                tempInfo.item_table_id = tableId;
                _portions[i].Info = tempInfo;
                _portions[i].Card.SetCount(0);
                if (tempInfo.tableData != null && tempInfo.tableData.ItemType == ItemTypeEnum.kPlunderSpeed) {
                    _portions[i].Card.gameObject.SetActive(false);
                }
            }
        }


        //** set drop item
        GameObject dropObject = null;
        // Without boss data the method stops here, leaving the drop cards, count labels and model
        // from the previous call.
        TranScriptTableData curBossInfo = TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID);
        if (curBossInfo == null)
        {
            return;
        }
        // Old drop cards are destroyed before new ones are made, so repeated Setup calls do not
        // stack cards.
        if (_dropPotions != null)
        {
            for (int i = 0; i < PORTION_MAX; i++)
            {
                Destroy(_dropPotions[i].Card.gameObject);
            }
        }
        _dropPotions = new HeroUIStateAdv.Portion[PORTION_MAX];
        for (int i = 0; i < PORTION_MAX; i++)
        {

            dropObject = NGUITools.AddChild(_dropPortionPositions[i], _portionPrefab);
            if (dropObject != null)
            {
                // RewardItems needs at least PORTION_MAX ids, and slot i shows the i-th id.
                tableId = curBossInfo.RewardItems[i];
                _dropPotions[i].Card = dropObject.GetComponentInChildren<HeroPortionCard>();
                _dropPotions[i].Card.UpdateCard(tableId, i, 0);

                // Restyles the shared potion prefab into the smaller drop-card look.
                _dropPotions[i].Card._spriteCount.depth = 0;
                _dropPotions[i].Card._imagePrepareItem.gameObject.transform.localPosition = new Vector3(-5,-2,0);
                _dropPotions[i].Card._spritePrepareItemBack.gameObject.transform.localPosition = new Vector3(-5,-2,0);

                _dropPotions[i].Card._spritePrepareItemBack.spriteName = "button_summon";
                _dropPotions[i].Card._spritePrepareItemBack.height = 90;
                _dropPotions[i].Card._spritePrepareItemBack.width = 90;

                _dropPotions[i].Card._imagePrepareItem.height = 72;
                _dropPotions[i].Card._imagePrepareItem.width = 72;

                _dropPotions[i].Card._heroBackground.height =72;
                _dropPotions[i].Card._heroBackground.width = 72;
                dropObject.name = string.Format("HeroPotionCardNormal{0}", (i + 1));

                // Drop cards are display only: the collider is disabled so they take no clicks,
                // and the first label found in the card is hidden.
                dropObject.gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
                dropObject.gameObject.GetComponentInChildren<UILabel>().enabled = false;
            }
            else
            {
                Debug.Log("Can not create object of portion card!!!");
            }
        }

        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("Label_HeroChallenge_ItemExplain");
        // Remaining helps are the GuildTranscriptHelpTime limit minus AssistCount, shown against
        // the limit; for example, a limit of 3 with 1 assist passes 2 and 3 to the format.
        LabelGuildPveAssistTimes.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptHelpTime"),
                                                    ( Table<GlobalTableData>.GetProperty("GuildTranscriptHelpTime").Note - GuildQuestBattleInfo.Instance.Guild_Quest_Info.AssistCount),
		                                            Table<GlobalTableData>.GetProperty("GuildTranscriptHelpTime").Note );
        // Remaining attacks are the GuildTranscriptTime limit minus the current boss's
        // AttackCount; for example, a limit of 5 with 2 attacks passes 3 and 5.
        LabelGuildPveQuestTimes.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptTime"),
        (Table<GlobalTableData>.GetProperty("GuildTranscriptTime").Note - GuildQuestBattleInfo.Instance.GetCurBossInfo.AttackCount),
         Table<GlobalTableData>.GetProperty("GuildTranscriptTime").Note);
        // Shows ResetCount against the reset allowance for the player's VIP grade.
        LabelGuildResetTimes.text = string.Format("{0}/{1}", GuildQuestBattleInfo.Instance.Guild_Quest_Info.ResetCount, VipTable.GetPropertyFromGrade(UserInfo.Instance.UserInfoData.vip).GuildTranscriptBuyCount);
        // The boss row's DateCode is used as the model key for CreateModel.
        CreateModel(TranScriptTable.GetPropertyFromBossID( GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID).DateCode);
        GuildQuestBattleInfo.Instance.ClearInvitePlayer();

    }

    /// <summary>
    /// Runs its checks in order (guild membership, team validation, arena-room conflict, attack
    /// count), and each failure shows a message and stops; only when all pass does the quest room
    /// open.
    /// </summary>
    public void OnClickStart() {
        InviteHeroIds.Clear();
        if (!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }
        if (!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kGuildQuest)) {
            
            
            
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroGuildTranscript_CheckMember"));
            return;
        }

        // Creates the quest UI and calls its AddPacket if no instance exists yet, before any later
        // check can return.
        if (AdvQuestUI.Instance == null) {
            GameObject questUiObj = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);

            AdvQuestUI ui = questUiObj.GetComponent<AdvQuestUI>();
            ui.AddPacket();
        }
        // While an arena room check is running, the message box is given SendQuestRoomInfo on this
        // object as its target; that method cancels the arena wait and opens the room.
        if (ArenaSocket.Instance.IsConnect() && PvpArenaManager.Instance != null && PvpArenaManager.Instance.PvpCheckRoomState == PvpCheckInfoState.CheckingRoom) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpRankConflict"), this.gameObject, "SendQuestRoomInfo", null);
            return;
        }
        // Blocks once AttackCount has reached the GuildTranscriptTime limit; for example, a limit
        // of 5 with 5 attacks.
        if (GuildQuestBattleInfo.Instance.GetCurBossInfo.AttackCount >= Table<GlobalTableData>.GetProperty("GuildTranscriptTime").Note)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughChallengeTime"));
            return;
        }
        Instance.QuestRoomUI.Show();
    }
    public void SendQuestRoomInfo()
    {
        PvpArenaManager.Instance.CancelAutoWait();
        Instance.QuestRoomUI.Show();
    }

    public void OnClickResetTimesBtn()
    {
        // A reset is offered only while ResetCount is 0; the diamond cost comes from
        // ChallengeDataInfo, and SendResetChallengeTime is given as the confirm target.
        if (GuildQuestBattleInfo.Instance.Guild_Quest_Info.ResetCount == 0 )
        {
            int spendDia = ChallengeDataInfo.Instance.getResetChallengeSpend();
            string str1 = spendDia.ToString() + InGameMessageTable.GetPropertyFromLanguage("SpendDiamondForResetChallengeAsk");
            MessageBoxUI.Instance.PushMessageBox(str1, this.gameObject, "SendResetChallengeTime", string.Empty);
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ChallengeTimeIsNotOver"));
        }
    }
    
    public void BuyGold() {
        if (ShopUI.Instance != null) {
            ShopUI.Instance.Show();
            ShopUI.Instance.FillBackgroundAlpha();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITownBattleToShop);
            // Stops any pending run so that only one coroutine switches the shop tab.
            StopCoroutine("WaitUntilViewUpdate");
            StartCoroutine("WaitUntilViewUpdate");
        }
    }

    /// <summary>
    /// Waits until the end of the frame in which the shop was shown, then selects the shop's second
    /// tab and hides the hero UI.
    /// </summary>
    IEnumerator WaitUntilViewUpdate() {
        yield return new WaitForEndOfFrame();
        ShopUI.Instance._toggles[1].value = true;
        HeroUIManager.Instance.gameObject.SetActive(false);
    }


    /// <summary>
    /// Toggles the clicked slot and then shows one arrow: on the clicked slot if it became
    /// selected, otherwise on the lowest-index slot still selected. For example, with slots 1 and 3
    /// selected, clicking 3 moves the arrow to 1. The explain label shows that slot's name and
    /// tooltip, or the default hint when no slot is selected; several slots can stay selected.
    /// </summary>
    public void SelectPortionText(int tableId, int position) {
        if (0 < tableId && position < _portions.Length) {
            string name = string.Empty;
            string tooltip = string.Empty;

            _portions[position].IsSelect = !_portions[position].IsSelect;

            // All select arrow hid.
            for (int i = 0; i < POTION_MAX; i++) {
                _selectArrows[i].gameObject.SetActive(false);
            }

            if (_portions[position].IsSelect) {
                _selectArrows[position].gameObject.SetActive(true);
            }
            else {
                position = -1;

                for (int i = 0; i < POTION_MAX; i++) {
                    if (_portions[i].IsSelect) {
                        position = i;
                        _selectArrows[i].gameObject.SetActive(true);
                        break;
                    }
                }
            }

            if (0 <= position && position < _portions.Length) {
                name = _portions[position].Info.tableData.Name;
                tooltip = _portions[position].Info.tableData.ToolTip;
            } else {
                name = InGameMessageTable.GetPropertyFromLanguage("Label_HeroChallenge_ItemExplain");
                tooltip = string.Empty;
            }
            _selectExplain.text = string.Format("{0}            {1}", name, tooltip);
        }
    }
    
    /// <summary>
    /// Returns the inventory uid for each selected slot and 0 for the others. The exp rate is reset
    /// to 1, and a selected exp-rate potion with a positive uid sets it to OptionPoint[0] / 10000
    /// (15000 gives 1.5). A result of 0 or less, or above 3, falls back to 1, and a later slot
    /// overrides an earlier one.
    /// </summary>
    public int[] GetSelectPortion() {
        int[] selectPortions = new int[POTION_MAX];
        _expPotionRate.Set(1f);

        // Returns all zeros if Setup has not built the slots yet.
        if (_portions != null && _portions.Length == POTION_MAX) {
            for (int i = 0; i < POTION_MAX; i++) {
                if (_portions[i].Info != null) {
                    selectPortions[i] = _portions[i].IsSelect ? _portions[i].Info.uid : 0;
                    if (0 < selectPortions[i] && _portions[i].Info.tableData.OptionType[0] == OptionTypeEnum.kEXP_RATE) {
                        _expPotionRate.Set((float)((1d * _portions[i].Info.tableData.OptionPoint[0]) / 10000d));
                        if (_expPotionRate.Get() <= 0 || 3.0f < _expPotionRate.Get())
                            _expPotionRate.Set(1);
                    }
                } else {
                    selectPortions[i] = 0;
                }
            }
        }

        return selectPortions;
    }

    /// <summary>
    /// Icon ids follow the SetupPotions slot order and stay null for slots without info, including
    /// every slot before the first Setup.
    /// </summary>
    public string[] GetPortionIcons() {
        string[] icons = new string[POTION_MAX];
        if (_portions != null && _portions.Length == POTION_MAX) {
            for (int i = 0; i < POTION_MAX; i++) {
                if (_portions[i].Info != null) {
                    icons[i] = _portions[i].Info.tableData.IconID;
                }
            }
        }
        return icons;
    }

    /// <summary>
    /// Tooltips follow the same slot order and null rules as GetPortionIcons.
    /// </summary>
    public string[] GetPotionToolTip() {
        string[] tips = new string[POTION_MAX];
        if (_portions != null && _portions.Length == POTION_MAX) {
            for (int i = 0; i < tips.Length; i++) {
                if (_portions[i].Info != null) {
                    tips[i] = _portions[i].Info.tableData.ToolTip;
                }
            }
        }
        return tips;
    }

    /// <summary>
    /// Shows the item's name and tooltip at the screen point of the matching tooltip position
    /// object, projected through the camera named "UI Camera1"; only positions 0 to 5 are accepted.
    /// </summary>
    public void ClickCardToolTip(ItemTableData itemData, int position) {
        if (itemData != null && 0 <= position && position < 6) {
            if (_mainCamera == null) {
                // The camera is searched by name once and cached; if none is found, the search
                // repeats on the next click and no tooltip shows.
                _mainCamera = System.Array.Find(Camera.allCameras, (Camera cam) => cam.name == "UI Camera1");
            }

            if (_mainCamera != null) {
                if (CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null) {
                    CommonUI.Instance.ToolTip(itemData.Name, itemData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
                } else {
                    Debug.Log(string.Format("Not support name : [{0}]", itemData.name));
                }
            }
        } else {
            Debug.Log("OnClick value is null or Object name is empty");
        }
    }

    /// <summary>
    /// Behaves the same as the item overload, using hero table data.
    /// </summary>
    public void ClickCardToolTip(HeroTableData itemData, int position)
    {
        if (itemData != null && 0 <= position && position < 6)
        {
            if (_mainCamera == null)
            {
                _mainCamera = System.Array.Find(Camera.allCameras, (Camera cam) => cam.name == "UI Camera1");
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

    /// <summary>
    /// Reads the card in slot 5, which SetupPotions fills with PORTION_EXTRA_EXP; Setup must have
    /// run first, because _portions is null before it.
    /// </summary>
    public bool IsActivePlaySpeed() {
        return (_portions[5].Card != null && _portions[5].Card.IsActivePlaySpeed);
    }

    /// <summary>
    /// On the first call with no price yet, loads the auto-skill price from the
    /// QuestAutoSkillGoldCount global and sets the VIP label text. It then shows the VIP label when
    /// UserInfo reports auto skill as free, and the normal label otherwise.
    /// </summary>
    public void CheckVipAutoSkill() {
        if (_priceAutoSkill <= 0) {
            GlobalTableData globalData = Table<GlobalTableData>.GetProperty("QuestAutoSkillGoldCount");
            if (globalData != null && 0 < globalData.Note) {
                _priceAutoSkill = globalData.Note;
            } else {
                _priceAutoSkill = 500; // Failed safty value.
            }

            string tempText = string.Empty;
            
            tempText = InGameMessageTable.GetPropertyFromLanguage("HeroAdv_VIP_AutoSkill");
            if (!string.IsNullOrEmpty(tempText)) {
                _lblVipAutoSkills[VIP_AUTOSKILL].text = tempText;
            } else {
                _lblVipAutoSkills[VIP_AUTOSKILL].text = "VIP Free";
            }
        }

        // Visibility changes only when there are exactly VIP_MAX labels and both are set;
        // otherwise it is left as it is.
        if (_lblVipAutoSkills.Length == VIP_MAX && _lblVipAutoSkills[VIP_NONE] != null && _lblVipAutoSkills[VIP_AUTOSKILL] != null) {
            if (UserInfo.Instance.IsAutoSkillFree()) {
                _lblVipAutoSkills[VIP_NONE].gameObject.SetActive(false);
                _lblVipAutoSkills[VIP_AUTOSKILL].gameObject.SetActive(true);
            } else {
                _lblVipAutoSkills[VIP_NONE].gameObject.SetActive(true);
                _lblVipAutoSkills[VIP_AUTOSKILL].gameObject.SetActive(false);
            }
        }
    }

    public void updateChallengeTime()
    {
        if (ChallengeDataInfo.Instance.ChallengeDataInfoInServer != null)
        {
            ActiveBtn(_resetTimesBtn.gameObject, GuildQuestBattleInfo.Instance.Guild_Quest_Info.ResetCount == 0 ? false : true);
        }
        else
        {
            // Without server challenge data the reset button stays disabled and an error is
            // logged.
            ActiveBtn(_resetTimesBtn.gameObject, false);
            NativeDebug.LogError("not get ChallengeDataInfoInServer data!");
        }
    }

    /// <summary>
    /// Switches a button's look and clickability together: UIButton state (when present),
    /// BoxCollider and sprite name. The object must carry a BoxCollider and a UISprite.
    /// </summary>
    void ActiveBtn(GameObject btn, bool state)
    {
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

    //** Get Hero model data and load model
    void CreateModel(string hero)
    {
        // With an empty key no model is loaded.
        if (!string.IsNullOrEmpty(hero))
        {
			//** change hero model in there.
            HeroUIModelManager.Instance.Show(HeroUIConst.ModelType.Hero);
            HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);
            // The returned model is kept in _hero so that Hide can destroy it.
            _hero = HeroUIModelManager.Instance.GetHeros(HeroUIConst.ModelType.Hero, hero);
            if (_hero != null)
            {
                // Position, scale and rotation are set on the model's parent transform, not on the
                // model itself.
                _hero.transform.parent.localPosition = new Vector3(-400,-198,-400);
                _hero.transform.parent.localScale = new Vector3(200,200,200);
                _hero.transform.parent.eulerAngles = new Vector3(0,180,0);
                
            }
            else
            {
                NativeDebug.LogError(string.Format("Loading Hero model Error : {0}", hero));
            }
        }
    }

    //** Show boss info button
    public void OnShowFeedBossBtnClick()
    {
        NativeDebug.LogError("Show boss Info");
        FeedBossUI.Show();
    }
    public void OnShowRankBtnClick()
    {
        NativeDebug.LogError("show rank btn click");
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

    /// <summary>
    /// Looks up the TranScript row by table id and writes the exp and the row's boss id back into
    /// the current boss info. It then fills the level, fight number and exp labels. Level 30 shows
    /// MAX; otherwise the label shows exp against LevelUpEXP, for example 340/1000.
    /// </summary>
    void UpdateBossInfo(int tableid, int exp)
    {
        TranScriptTableData data = Table<TranScriptTableData>.GetProperty(tableid);
        GuildQuestBattleInfo.Instance.GetCurBossInfo.Exp = exp;
        GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID = data.BossID;
        BossLevelLabel.text = string.Format("Lv.{0}", data.Level);
        LabelFigthNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightNumber"), data.FightNumber);
        if(data.Level == 30){
            BossExpLabel.text = string.Format("MAX");
        }else{
            BossExpLabel.text = string.Format("{0}/{1}", exp, data.LevelUpEXP);
        }
        
    }
}
