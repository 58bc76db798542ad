/*
 * Drives the town battle preparation screen: it picks the start button text and layout for the
 * current content type, builds five potion cards from inventory, tracks which ones the player
 * selects, and checks and sends the battle start. Show sets the mode-specific label and then calls
 * OnTownBattleReadyClick. That call opens the panel, switches the top info bar, shows the team
 * state and runs Setup, then SetUpSpeedPlunder, then clears the auto-skill toggle. Slots 0–3 hold
 * fixed potion ids, and slot 4 holds a play-speed item chosen from several alternative ids. The
 * selection getters read _portions, so they return empty results before Setup has run.
 */
using UnityEngine;

using System.Collections;

using System.Collections.Generic;

using System;



public class HeroUIStateTownBattle : HeroUIStateBase

{

    #region Const potions

    /// <summary>
    /// Item table ids for card slots 0–3, in slot order; POTION_PLAY_SPEED is the first id tried
    /// for slot 4.
    /// </summary>
    const int POTION_ATTACK = 8011;

    const int POTION_DEFENSE = 8021;

    const int POTION_MOVE_SPEED = 8031;

    const int POTION_ATTACK_SPEED = 8041;

    const int POTION_PLAY_SPEED = 8501;

    /// <summary>
    /// Number of card slots; slot POTION_MAX - 1 is the play-speed slot.
    /// </summary>
    const int POTION_MAX = 5;



    /// <summary>
    /// Fallback ids for slot 4, searched in this order when the player holds no POTION_PLAY_SPEED
    /// item.
    /// </summary>
    const int POTION_PLAY_SPEED_WEEK = 8502;

    const int POTION_PLAY_SPEED_MONTH = 8503;

    const int POTION_PLAY_SPEED_FOREVER = 8503;

    const int POTION_PLAY_SPEED_MAX = 3;



    /// <summary>
    /// Indexes into _lblVipAutoSkills: 0 is the paid label and 1 the free label. CheckVipAutoSkill
    /// acts only when there are exactly VIP_MAX labels.
    /// </summary>
    const int VIP_NONE = 0;

    const int VIP_AUTOSKILL = 1;

    const int VIP_MAX = 2;

    #endregion

    #region Instance

    public static HeroUIStateTownBattle Instance;

    #endregion

    #region Items

    /// <summary>
    /// Matched by index to the keys in Localization; Setup and PveLocalization later overwrite
    /// entries 0 and 2.
    /// </summary>
    [SerializeField]

    public UILabel[] _staticLabels;



    [SerializeField]

    public UILabel _txtTownBattleStart;



    [SerializeField]

    public UILabel _txtTownBattleStartKey;



    [SerializeField]

    public HeroUIStateTeam _uiStateTeam;



    [SerializeField]

    public GameObject _uiTownBattle;

    #endregion



    #region Select Portion

    /// <summary>
    /// One arrow per slot; SelectPortionText shows at most one of them, next to the card whose text
    /// is in _selectExplain.
    /// </summary>
    [SerializeField]

    public UISprite[] _selectArrows;

    [SerializeField]

    public UILabel _selectExplain;



    public bool[] _selectPortions = new bool[5];



    [SerializeField]

    public UIToggle _checkAutoSkill;



    /// <summary>
    /// Gold cost of auto skill; it stays 0 until CheckVipAutoSkill loads it, which is why callers
    /// test for &lt;= 0 before using it.
    /// </summary>
    private int _priceAutoSkill;

    private bool _isAutoSkill;


    public bool IsAutoSkill
    {
        get { return _isAutoSkill; }
    }

    /// <summary>
    /// Per-slot card state, created on the first Setup call and reused after that.
    /// </summary>
    private HeroUIStateAdv.Portion[] _portions;



    /// <summary>
    /// Original local position of the start label, captured the first time Show runs. Vector3.zero
    /// means not yet captured, because Show itself moves the label to zero in PvE and daily modes.
    /// </summary>
    private Vector3 _posTownBattleStart = Vector3.zero;

    #endregion

    #region GameObjects

    [SerializeField]

    public GameObject _portionPrefab;



    [SerializeField]

    public GameObject[] _portionPositions;



    [SerializeField]

    public GameObject[] _potionToolTipPositions;



    /// <summary>
    /// Found lazily in ClickCardToolTip by looking up the camera named "UI Camera1".
    /// </summary>
    private Camera _mainCamera;



    [SerializeField]

    public UILabel[] _lblVipAutoSkills;

    #endregion



    /// <summary>
    /// Filled once by SetupPotions; a nonzero first entry marks the table as already filled.
    /// </summary>
    private int[] _aviablePotions = new int[5];

    private int[] _playSpeed = new int[3];



    /// <summary>
    /// Copied from HeroUIManager on each Show and exposed read-only.
    /// </summary>
    private HeroUIConst.ContentType _townBattleType;

    public HeroUIConst.ContentType TownBattleType
    {
        get { return _townBattleType; }
    }

    public UISprite BtnTicketSprite;


    void Awake()

    {

        // Keep the first instance; a duplicate destroys its own GameObject and leaves Instance
        // unchanged.
        if (Instance)

        {

            Destroy(gameObject);

            return;
        }

        Instance = this;
    }



    protected override void Start()

    {

        Localization();
    }



    public void Localization()

    {

        // Keys pair with _staticLabels by index; a missing label or key is logged with its index
        // and that label is skipped.
        string[] locKey = {



        "Text_HeroUI_TownBattle_Title", "Text_HeroUI_TownBattle_BuyItem", "Text_HeroTownBattle_BackSub",

        "_txt_HeroPvp_ManageTeam", "HeroUIAdvItemAutoSkill"

        };



        for (int i = 0; i < _staticLabels.Length; ++i)

        {

            if (_staticLabels[i] != null && locKey[i] != null)

            {

                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(locKey[i]);
            }

            else

            {

                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }



        // The ticket key label is fixed at "1", and the ticket button shows the icon of item table
        // id 3006.
        _txtTownBattleStartKey.text = "1";

        BtnTicketSprite.spriteName = ItemTable.GetProperty(3006).IconID;
    }



    public void SetupPotions()

    {

        // Guard so repeated Setup calls don't rewrite the id tables.
        if (_aviablePotions[0] != 0)

        {

            return;
        }



        _aviablePotions[0] = POTION_ATTACK;

        _aviablePotions[1] = POTION_DEFENSE;

        _aviablePotions[2] = POTION_MOVE_SPEED;

        _aviablePotions[3] = POTION_ATTACK_SPEED;

        _aviablePotions[4] = POTION_PLAY_SPEED;



        _playSpeed[0] = POTION_PLAY_SPEED_WEEK;

        _playSpeed[1] = POTION_PLAY_SPEED_MONTH;

        _playSpeed[2] = POTION_PLAY_SPEED_FOREVER;

    }



    public override void Show()

    {

        base.Show();



        string newLable = string.Empty;

        _townBattleType = HeroUIManager.Instance._contentType;

        // Daily and revenge battles use their own start text. Every other type uses the generic
        // text and also restores the label position and the key counter.
        if (_townBattleType == HeroUIConst.ContentType.kTownBattleDaily || _townBattleType == HeroUIConst.ContentType.kTownBattleRevenge)

        {

            if (_txtTownBattleStart != null)

            {

                // Capture the original position only once, before later calls move the label.
                if (_posTownBattleStart == Vector3.zero)

                {

                    _posTownBattleStart = _txtTownBattleStart.transform.localPosition;
                }

                if (_townBattleType == HeroUIConst.ContentType.kTownBattleDaily)

                {

                    newLable = InGameMessageTable.GetPropertyFromLanguage("HeroUITownBattle_Start");
                }

                else

                {

                    newLable = InGameMessageTable.GetPropertyFromLanguage("HeroUITownBattle_Start.Revenge");
                }



                // A missing localization leaves the label empty instead of keeping text from an
                // earlier mode.
                if (!string.IsNullOrEmpty(newLable))

                {

                    _txtTownBattleStart.text = newLable;
                }

                else

                {

                    _txtTownBattleStart.text = string.Empty;
                }
            }
        }

        else

        {

            if (_txtTownBattleStart != null)

            {

                if (_posTownBattleStart == Vector3.zero)

                {

                    _posTownBattleStart = _txtTownBattleStart.transform.localPosition;
                }

                newLable = InGameMessageTable.GetPropertyFromLanguage("Text_Button_HeroUI_TownBattle_Start");

                if (!string.IsNullOrEmpty(newLable))

                {

                    _txtTownBattleStart.text = newLable;
                }

                else

                {

                    _txtTownBattleStart.text = string.Empty;
                }



                //행복의 나무 의 경우 다른 위치에서 재배치 되기 때문에 2가지 작업을 모두 해준 이유

                if (_txtTownBattleStart.transform.localPosition.x == 0)

                {

                    // An x of 0 means an earlier PvE or daily Show centred the label; move it back
                    // to the captured position.
                    _txtTownBattleStart.transform.localPosition = _posTownBattleStart;
                }
            }



            if (_txtTownBattleStartKey != null)

            {

                if (!_txtTownBattleStartKey.gameObject.activeSelf)

                {

                    _txtTownBattleStartKey.gameObject.SetActive(true);
                }
            }
        }

        // Setup inside this call may replace the start text with PvE wording, so it runs after the
        // text chosen above. The position is then set below.
        OnTownBattleReadyClick();

        // PvE and daily battles show no ticket: the icon and key count are hidden and the label is
        // centred. Otherwise the label shifts left by 48 to make room for the icon.
        if (TownBattleModeUI.Instance.IsPve || _townBattleType == HeroUIConst.ContentType.kTownBattleDaily)

        {

            BtnTicketSprite.gameObject.SetActive(false);

            _txtTownBattleStart.transform.localPosition = Vector3.zero;

            _txtTownBattleStartKey.gameObject.SetActive(false);
        }

        else

        {

            BtnTicketSprite.gameObject.SetActive(true);

            _txtTownBattleStart.transform.localPosition = new Vector3(-48, 0, 0);
        }        
    }



    /// <summary>
    /// Closes this state, the team state and the hero UI manager, in that order.
    /// </summary>
    public void HideAfterPacket()

    {

        Hide();

        HeroUIStateTeam.Instance.Hide();

        HeroUIManager.Instance.Hide();
    }



    public override void Hide()

    {

        base.Hide();

        // _uiTownBattle is the panel root that OnTownBattleReadyClick activates.
        _uiTownBattle.SetActive(false);
    }



    public void OnTownBattleReadyClick()

    {

        if (TownBattleLobbyUI.Instance != null)

        {

            TownBattleLobbyUI.Instance.gameObject.SetActive(false);
        }



        _uiTownBattle.SetActive(true);



        if (TopInfoUI.Instance != null)

        {

            // PvE always gets its info state. Coming from either lobby, or from the team screen
            // when that was not entered from the PvP map, gets the town battle state. Anything
            // else returns to the PvP map state.
            if (TownBattleModeUI.Instance.IsPve)

            {

                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownBattlePveInfo);
            }

            else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownBattleLobby ||

                TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby ||

                (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUITownBattleTeam &&

                TopInfoUI.Instance._preState != TopInfoUI.TopInfoUIState.kTownBattlePvpMap))

            {

                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITownBattle);
            }

            else

            {

                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownBattlePvpMap);
            }
        }



        TownLobbyUI.Instance.Hide();



        _uiStateTeam.Show();



        // SetUpSpeedPlunder must follow Setup, because it overrides slot 4 after Setup has filled
        // it from inventory.
        Setup();

        SetUpSpeedPlunder();



        // Each opening starts with the auto-skill toggle cleared.
        _checkAutoSkill.value = false;
    }



    /// <summary>
    /// Polls every 0.1 seconds until the inventory reports an update, then repeats the opening
    /// steps of OnTownBattleReadyClick.
    /// </summary>
    IEnumerator WaitUntilRecvData()

    {

        while (!ItemInven.Instance.IsUpdate)

        {

            yield return new WaitForSeconds(0.1f);
        }



        if (TownBattleLobbyUI.Instance != null)

        {

            TownBattleLobbyUI.Instance.gameObject.SetActive(false);
        }



        _uiTownBattle.SetActive(true);



        if (TopInfoUI.Instance != null)

        {

            if (TownBattleModeUI.Instance.IsPve)

            {

                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownBattlePveInfo);
            }

            else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownBattleLobby ||

                TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby ||

                (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUITownBattleTeam &&

                TopInfoUI.Instance._preState != TopInfoUI.TopInfoUIState.kTownBattlePvpMap))

            {

                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITownBattle);
            }

            else

            {

                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownBattlePvpMap);
            }
        }



        TownLobbyUI.Instance.Hide();



        _uiStateTeam.Show();



        Setup();

        SetUpSpeedPlunder();



        _checkAutoSkill.value = false;
    }



    private void SetUpSpeedPlunder()

    {

        // The VIP grade's table row decides whether plunder speed is granted permanently.
        int vipLevel = UserInfo.Instance.GetVipGrade();

        VipTableData vTable = VipTable.GetPropertyFromGrade(vipLevel);



        // When PlunderSpeed is 1, slot 4 becomes a fixed, selected card for item id 8504. Its
        // button is disabled, its tooltip collider stays on and its count label shows the
        // permanent text.
        if (vTable.PlunderSpeed == 1)

        {

            _portions[4].Card.UpdateCard(8504, 4);

            _portions[4].Card.gameObject.SetActive(true);

            _portions[4].IsSelect = true;
            

            _portions[4].Card._buttonPortion.isEnabled = false;

            _portions[4].Card._buttonPortion.enabled = false;

            _portions[4].Card._colliderTooltip.enabled = true;

            _portions[4].Card.SelectCard(true);

            _portions[4].Card._labelCount.text = InGameMessageTable.GetPropertyFromLanguage("permanant");
        }
    }



    public void Setup()

    {

        SetupPotions();



        int tableId = 0;

        ItemInfo item = null;



        // Cards are instantiated only on the first call; later calls reuse them and refresh only
        // their data.
        if (_portions == null)

        {

            GameObject instanceObject = null;

            _portions = new HeroUIStateAdv.Portion[5];



            for (int i = 0; i < POTION_MAX; i++)

            {

                // Each card prefab is added under its slot anchor, so _portionPositions and
                // _selectArrows need at least POTION_MAX entries.
                instanceObject = NGUITools.AddChild(_portionPositions[i], _portionPrefab);

                if (instanceObject != null)

                {

                    tableId = _aviablePotions[i];



                    _portions[i].Card = instanceObject.GetComponentInChildren<HeroPortionCard>();

                    _portions[i].Card.UpdateCard(tableId, i);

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

            tableId = _aviablePotions[i];

            // Find the first inventory entry with this slot's table id; every refresh also clears
            // the slot's selection.
            item = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == tableId);

            _portions[i].IsSelect = false;

            if (item != null)

            {

                if (!_portions[i].Card.gameObject.activeSelf)

                {

                    _portions[i].Card.gameObject.SetActive(true);
                }

                _portions[i].Info = item;

                // Plunder-speed items show their expiry time; all others show their stack count.
                if (item.tableData.ItemType != ItemTypeEnum.kPlunderSpeed)

                {

                    _portions[i].Card.SetCount(item.stack_count);
                }

                else

                {

                    _portions[i].Card.SetTime(item.expire_time);
                }
            }



            else if (i != 4)

            {

                // Slots 0–3 without stock get a placeholder ItemInfo carrying only the table id,
                // and show a count of 0.
                ItemInfo emptyInfo = new ItemInfo();
                emptyInfo.item_table_id = tableId;
                _portions[i].Info = emptyInfo;

                _portions[i].Card.SetCount(0);
            }



            else

            {

                // Slot 4 uses the first of the three play-speed ids found in inventory; if none is
                // held, the card is hidden.
                item = null;

                for (int j = 0; j < 3; j++)

                {

                    int speedId = _playSpeed[j];

                    item = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == speedId);



                    if (item != null)

                    {

                        if (!_portions[i].Card.gameObject.activeSelf)

                        {

                            _portions[i].Card.gameObject.SetActive(true);
                        }



                        _portions[i].Info = item;

                        _portions[i].Card.SetTime(item.expire_time);

                        break;
                    }
                }

                if (item == null)

                {

                    _portions[i].Card.gameObject.SetActive(false);
                }
            }
        }



        // localization

        _staticLabels[0].text = InGameMessageTable.GetPropertyFromLanguage("Text_HeroUI_TownBattle_Title");

        _staticLabels[2].text = InGameMessageTable.GetPropertyFromLanguage("Text_HeroTownBattle_BackSub");

        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("Label_HeroPvpTeam_ItemExplain");



        // Labels 0 and 2 are reset to PvP text on every Setup and then replaced here in PvE mode,
        // so switching modes leaves no stale text.
        if (TownBattleModeUI.Instance.IsPve)

        {

            PveLocalization();
        }



        // Loads the auto-skill price on first use and shows the paid or free label.
        CheckVipAutoSkill();
    }



    public void OnClickStart()

    {

        // Nothing happens unless both the battle manager and validation instances exist.
        if (TownBattleManager.Instance != null && HeroUIValidation.Instance != null)

        {

            Debug.Log(HeroUIManager.Instance._contentType);

            bool bStartTownBattle = false;

            // Daily and revenge pass the cost check outright, and kTownBattle asks
            // HeroUIValidation about payment. Any other content type stays false, which blocks a
            // PvP start below.
            if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kTownBattleDaily ||

                       HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kTownBattleRevenge)

            {

                bStartTownBattle = true;
            }

            else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kTownBattle)

            {

                bStartTownBattle = HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.kStartTownBattle);
            }



            // PvE skips the payment check; a PvP start without payment opens the BuyKey message
            // box instead.
            if (TownBattleModeUI.Instance.IsPve == false && bStartTownBattle == false)

            {

                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"),

                UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));

                return;
            }



            if (HeroUIValidation.Instance.CheckTeamMemeber() == false)

            {

                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroTownBattle_CheckMember"));

                return;
            }



            // PvP and PvE start through different manager requests.
            if (TownBattleModeUI.Instance.IsPve == false)

            {

                TownBattleManager.Instance.Send_C2S_Town_Battle_Start();
            }

            else

            {

                TownBattleManager.Instance.SendTownBattleQuestStart();
            }



            // Record where the top bar should return: the map enemy info state when starting from
            // the PvP map, otherwise the town lobby.
            if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownBattlePvpMap)

            {

                TopInfoUI.Instance._preState = TopInfoUI.TopInfoUIState.kHeroUITownBattleMapEnemyInfo;
            }

            else

            {

                TopInfoUI.Instance._preState = TopInfoUI.TopInfoUIState.kTownLobby;
            }
        }

    }



    public void OnClickTeamManage()

    {

        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kTownBattleTeam);

        TownBattleModeUI.Instance.Hide();

        TownLobbyUI.Instance.Hide();
    }



    public void OnClickShop()

    {

        // The shop stays locked until the quest named by the MallButton_Disable global entry
        // appears in the user's quest info. If that quest exists in the quest table, the unlock
        // message names it and the method stops; if the quest row is missing, the shop opens
        // anyway.
        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);

        if (questInfo == null)

        {

            QuestTableData questTableData = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);



            if (questTableData != null)

            {

                MessageBoxUI.Instance.PushMessageBox(
                    string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTableData.name));

                return;
            }
        }



        if (ShopUI.Instance != null)

        {

            ShopUI.Instance.Show();

            ShopUI.Instance.FillBackgroundAlpha();

            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITownBattleToShop);



            // The hero UI is deactivated while the shop is open.
            HeroUIManager.Instance.gameObject.SetActive(false);
        }
    }



    /// <summary>
    /// Toggles the clicked card and shows one arrow: on that card if it became selected, otherwise
    /// on the lowest-index card still selected, or on none. Several cards can be selected at once,
    /// but the arrow and text follow only one. Example: with cards 1 and 3 selected, turning card 3
    /// off moves the arrow and text to card 1.
    /// </summary>
    public void SelectPortionText(int tableId, int position)

    {

        // A tableId of 0 or less, or a position past the array, is ignored.
        if (0 < tableId && position < _portions.Length)

        {

            string name = string.Empty;

            string toolTip = string.Empty;



            _portions[position].IsSelect = !_portions[position].IsSelect;



            for (int i = 0; i < 5; i++)

            {

                _selectArrows[i].gameObject.SetActive(false);
            }



            if (_portions[position].IsSelect)

            {

                _selectArrows[position].gameObject.SetActive(true);
            }

            else

            {

                position = -1;

                for (int i = 0; i < 5; i++)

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

                // A card without Info falls back to the generic explain text.
                if (_portions[position].Info != null)

                {

                    name = _portions[position].Info.tableData.Name;

                    toolTip = _portions[position].Info.tableData.ToolTip;
                }

                else

                {

                    name = InGameMessageTable.GetPropertyFromLanguage("Label_HeroPvpTeam_ItemExplain");

                    toolTip = string.Empty;
                }
            }

            else

            {

                name = InGameMessageTable.GetPropertyFromLanguage("Label_HeroPvpTeam_ItemExplain");

                toolTip = string.Empty;
            }


            _selectExplain.text = string.Format("{0}            {1}", name, toolTip);
        }
    }



    /// <summary>
    /// Returns the inventory uid of each selected card by slot, with 0 for unselected or empty
    /// slots. All entries are zero before Setup has built the cards.
    /// </summary>
    public int[] GetSelectPortion()

    {

        int[] retval = new int[5];



        if (_portions != null && _portions.Length == 5)

        {

            for (int i = 0; i < 5; i++)

            {

                if (_portions[i].Info != null)

                {

                    retval[i] = _portions[i].IsSelect ? _portions[i].Info.uid : 0;
                }

                else

                {

                    retval[i] = 0;
                }
            }
        }



        return retval;
    }



    /// <summary>
    /// Same as GetSelectPortion, but play-speed slot 4 is always 0; the array still has length 5.
    /// </summary>
    public int[] GetSelectPortionNoSpeed()

    {

        int[] retval = new int[5];



        if (_portions != null && _portions.Length == 5)

        {

            for (int i = 0; i < POTION_MAX - 1; i++)

            {

                if (_portions[i].Info != null)

                {

                    retval[i] = _portions[i].IsSelect ? _portions[i].Info.uid : 0;
                }

                else

                {

                    retval[i] = 0;
                }
            }
        }



        return retval;
    }



    /// <summary>
    /// Icon id per slot; null where a card has no Info, and all null before Setup.
    /// </summary>
    public string[] GetPortionIcons()

    {

        string[] retVal = new string[5];



        if (_portions != null && _portions.Length == 5)

        {

            for (int i = 0; i < 5; i++)

            {

                if (_portions[i].Info != null)

                {

                    retVal[i] = _portions[i].Info.tableData.IconID;
                }
            }
        }



        return retVal;
    }



    /// <summary>
    /// Tooltip text per slot; null where a card has no Info, and all null before Setup.
    /// </summary>
    public string[] GetPotionToolTip()

    {

        string[] retVal = new string[5];



        if (_portions != null && _portions.Length == 5)

        {

            for (int i = 0; i < retVal.Length; i++)

            {

                if (_portions[i].Info != null)

                {

                    retVal[i] = _portions[i].Info.tableData.ToolTip;
                }
            }
        }



        return retVal;
    }



    /// <summary>
    /// Shows the item's tooltip at the screen point of the slot's anchor, as projected by the UI
    /// camera. A null item or a slot outside 0–4 only logs, and nothing is shown if the camera
    /// isn't found.
    /// </summary>
    public void ClickCardToolTip(ItemTableData itemData, int position)

    {

        if (itemData != null && 0 <= position && position < 5)

        {

            if (_mainCamera == null)

            {

                _mainCamera = Array.Find<Camera>(Camera.allCameras, (cam) => cam.name == "UI Camera1");
            }



            if (_mainCamera != null)

            {

                if (CommonUI.Instance != null && position < _potionToolTipPositions.Length &&

                       _potionToolTipPositions[position] != null)

                {

                    CommonUI.Instance.ToolTip(itemData.Name, itemData.ToolTip, _mainCamera.name,
                             _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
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
    /// When checked, the price is loaded if needed. If gold is below the price and auto skill isn't
    /// free for this user, the buy-gold prompt opens, the toggle is cleared and _isAutoSkill keeps
    /// its old value. Example: with a price of 500, 300 gold and no free skill, the prompt opens
    /// and the toggle turns off.
    /// </summary>
    public void OnClickAutoSkill()

    {

        if (_checkAutoSkill.value)

        {

            if (_priceAutoSkill <= 0)

            {

                CheckVipAutoSkill();
            }



            if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gold < _priceAutoSkill &&

            UserInfo.Instance.IsAutoSkillFree() == false)

            {

                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroTownBattlePriceAutoSkill"),

                    this.gameObject, "BuyGold", InGameMessageTable.GetPropertyFromLanguage("_valueHeroTownBattleBuyGold"));

                _checkAutoSkill.value = false;

                return;
            }



            _isAutoSkill = true;
        }

        else

        {

            _isAutoSkill = false;
        }
    }



    /// <summary>
    /// True only when slot 4's card exists and reports active play speed; _portions must already
    /// have been built by Setup.
    /// </summary>
    public bool IsActivePlaySpeed()

    {

        return _portions[POTION_MAX - 1].Card != null && _portions[POTION_MAX - 1].Card.IsActivePlaySpeed;
    }



    public void CheckVipAutoSkill() // 무료여부 체크 == 일정금액만큼 소모후 스타트

    {

        // The price comes from the QuestAutoSkillGoldCount global entry when that value is
        // positive, otherwise it is 500. This loading step runs only while the price is unset, and
        // it also sets the free label text, falling back to "VIP Free".
        if (_priceAutoSkill <= 0)

        {
            //비프리시  

            GlobalTableData globalData = Table<GlobalTableData>.GetProperty("QuestAutoSkillGoldCount");



            if (globalData != null && 0 < globalData.Note)

            {

                _priceAutoSkill = globalData.Note;
            }

            else

            {

                _priceAutoSkill = 500;
            }
            //프리시

            string lable = string.Empty;

            lable = InGameMessageTable.GetPropertyFromLanguage("HeroAdv_VIP_AutoSkill");

            if (!string.IsNullOrEmpty(lable))

            {

                _lblVipAutoSkills[VIP_AUTOSKILL].text = lable;
            }

            else

            {

                _lblVipAutoSkills[VIP_AUTOSKILL].text = "VIP Free";
            }
        }



        // The labels are switched only when there are exactly two non-null labels: free users see
        // label 1 and everyone else sees label 0.
        if (_lblVipAutoSkills.Length == VIP_MAX && _lblVipAutoSkills[0] != null && _lblVipAutoSkills[1] != null &&

                UserInfo.Instance != null)

        {

            if (UserInfo.Instance.IsAutoSkillFree())
            {                

                _lblVipAutoSkills[0].gameObject.SetActive(false);

                _lblVipAutoSkills[1].gameObject.SetActive(true);

            }

            else

            {

                _lblVipAutoSkills[0].gameObject.SetActive(true);

                _lblVipAutoSkills[1].gameObject.SetActive(false);

            }
        }
    }



    /// <summary>
    /// Replaces the title, tip, start and explain texts with PvE wording; Setup calls it after
    /// writing the PvP text, so the PvE text takes effect.
    /// </summary>
    private void PveLocalization()

    {

        _staticLabels[0].text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderReady_ItemTitle");

        _staticLabels[2].text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderReady_Tip");

        _txtTownBattleStart.text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderReady_Admission");



        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderReady_ItemTip");
    }



    // start Button ClickEvent

    public void TownBattleStartClick()

    {

        // With protection time left and the daily list not hiding its start, ask for confirmation
        // first. The message box's OK calls SendTownBattleStart by name on this object.
        if (TownInfo.Instance.TownInfoData.protective_time_seconds > 0 && TownBattleDailyListUI.Instance._isStartHide == false)
        {

            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_ProtectShild_Question"),
                        this.gameObject, "SendTownBattleStart", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));

            return;

        }



        // Stops any coroutine started under the name "StartCountDown" before sending.
        StopCoroutine("StartCountDown");
        SendTownBattleStart();
        AccountUI.Instance.SetAdvBeforeLevel();
    }



    // Start 신호 보내기
    private void SendTownBattleStart()
    {
        // A packet is sent only when no daily target uid is set; the top bar is hidden and the
        // connect overlay shown in either case.
        if (string.IsNullOrEmpty(TownBattleLobbyUI.Instance._town_battle_daily_target_uid))
        {
            CPacket packet = new CPacket();
            ClientSocket.Instance.SendPacketWaitRequest(packet);    // wait request
        }

        
        if (TopInfoUI.Instance != null)
            TopInfoUI.Instance.Hide();

        ConnectUI.Instance.Show();
    }
}
