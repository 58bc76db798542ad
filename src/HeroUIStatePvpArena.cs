/*
 * Runs the PvP arena panel of the hero UI. Showing it reveals the arena root and the team panel.
 * It builds four potion cards once, then refreshes their counts from the inventory on every Setup.
 * The start and cancel buttons are driven by PvpArenaManager's room state. Potion clicks toggle
 * per-slot selection, which GetSelectPortion, GetPortionIcons and GetPotionToolTip read back from
 * the same _portions array. A one-second repeating countdown, started by AcceptTimeBegin, asks the
 * manager to cancel the challenge when it reaches zero.
 */
using System;
using UnityEngine;

public class HeroUIStatePvpArena : HeroUIStateBase
{
    /// <summary>
    /// Slot indices into _portions, _selectArrows, _portionPositions and _potionToolTipPositions;
    /// SelectPortionText switches on them to tell a real slot from -1.
    /// </summary>
    private const int PORTION_ATTACK = 0;
    private const int PORTION_DEFENSE = 1;
    private const int PORTION_MOVE_SPEED = 2;
    private const int PORTION_ATTACK_SPEED = 3;
    /// <summary>
    /// Slot count; every per-slot array is expected to hold at least this many entries.
    /// </summary>
    private const int PORTION_MAX = 4;
    /// <summary>
    /// Base item table id; slot i uses PORTION_TABLE_ID + i * 10, so slot 0 is 8011, slot 2 is 8031
    /// and slot 3 is 8041.
    /// </summary>
    private const int PORTION_TABLE_ID = 8011;

    public bool[] _selectPortions = new bool[4];

    public static HeroUIStatePvpArena Instance;

    /// <summary>
    /// Label i receives stringKeys[i] in Localization. Entry 3 labels the start button and entry 5
    /// the cancel-match button, and other methods reach those buttons through each label's parent
    /// UIButton, so the array order must match the key list.
    /// </summary>
    public UILabel[] _staticLabels;

    public HeroUIStateTeam _uiStateTeam;

    public GameObject _uiPvpArena;

    public UISprite[] _selectArrows;

    public UILabel _selectExplain;

    /// <summary>
    /// Null until the first Setup call, which allocates it with PORTION_MAX slots.
    /// </summary>
    public HeroUIStateAdv.Portion[] _portions;

    public GameObject _portionPrefab;

    public GameObject[] _portionPositions;

    /// <summary>
    /// Per-slot anchors whose world positions are projected to screen space to place tooltips.
    /// </summary>
    public GameObject[] _potionToolTipPositions;

    /// <summary>
    /// Cached on first successful lookup in ClickCardToolTip; stays null until a camera with the
    /// expected name exists.
    /// </summary>
    private Camera _mainCamera;

    public UILabel _label_pvpTeam_manager;
    public UILabel _label_accept_left_time;
    /// <summary>
    /// Seconds left to accept, seeded by AcceptTimeBegin and decremented by countDown.
    /// </summary>
    private int acceptLeftTime;

    public UILabel _PvpArena_KeyMinus;
    public UISprite _Sprite_icon;

    /// <summary>
    /// The first instance wins; any later copy destroys its own GameObject and returns before it
    /// can overwrite Instance.
    /// </summary>
    void Awake()
    {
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

    /// <summary>
    /// Each label i gets the localized text of stringKeys[i]; a missing label is logged with its
    /// index and skipped.
    /// </summary>
    public void Localization()
    {
        string[] stringKeys = new string[]
        {
            "Text_HeroUI_PvpArena_Title",
            "Text_HeroUI_PvpArena_BuyItem",
            "Text_Button_HeroUI_PvpArena_Shop",
            "Text_Button_HeroUI_PvpArena_Start",
            "Text_HeroUI_PvpArena_BackSub",
            "Scuffle_CancelMatch",
			"Use_ItemText" 
        };

        for (int i = 0; i < _staticLabels.Length; i++)
        {
            if (_staticLabels[i] && stringKeys[i] != null)
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(stringKeys[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

		// Shows the key cost as "-1".
		this._PvpArena_KeyMinus.text = string.Format ("-{0}",1);
		// The icon sprite is taken from item table row 3007's IconID.
		this._Sprite_icon.spriteName = ItemTable.GetProperty (3007).IconID;
    }

    /// <summary>
    /// Showing the state takes the same path as clicking the arena start entry.
    /// </summary>
    public override void Show()
    {
        base.Show();
        OnPvpArenaStartClick();
    }

    public override void Hide()
    {
        base.Hide();
        _uiPvpArena.SetActive(false);
    }

    /// <summary>
    /// Closes this panel, the team panel and the whole hero UI manager, in that order.
    /// </summary>
    public void HideAfterPacket()
    {
        Hide();
        HeroUIStateTeam.Instance.Hide();
        HeroUIManager.Instance.Hide();
    }

    /// <summary>
    /// Hides the separate arena UI, switches the top bar, then opens this root and the team panel
    /// before Setup refreshes potions.
    /// </summary>
    public void OnPvpArenaStartClick()
    {
        PvpArenaUI.Instance.Hide();

        if (TopInfoUI.Instance != null)
        {
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIPvpArena);
        }

        _uiPvpArena.SetActive(true);
        _uiStateTeam.Show();
        Setup();

        Debug.Log("UIState : " + PvpArenaManager.Instance.PvpCheckRoomState);
        // The cancel-match button is disabled while waiting for an acceptance; other states keep
        // its current state until ChangePvpArenaState runs.
        if (PvpArenaManager.Instance.PvpCheckRoomState == PvpCheckInfoState.WaitAccept)
        {
            _staticLabels[5].transform.parent.GetComponent<UIButton>().isEnabled = false;
        }
    }

    /// <summary>
    /// After this runs, each slot has a non-null Info, a count and IsSelect false. The explanation
    /// text is also reset to the empty-selection message.
    /// </summary>
    public void Setup()
    {
        int tableId = 0;
        ItemInfo foundItemInfo = null;

        // Cards are instantiated only once; later calls reuse them and only refresh data.
        if (_portions == null)
        {
            GameObject instancedPortion = null;
            _portions = new HeroUIStateAdv.Portion[PORTION_MAX];

            for (int i = 0; i < PORTION_MAX; i++)
            {
                instancedPortion = NGUITools.AddChild(_portionPositions[i], _portionPrefab);

                if (instancedPortion != null)
                {
                    tableId = PORTION_TABLE_ID + i * 10;

                    _portions[i].Card = instancedPortion.GetComponentInChildren<HeroPortionCard>();
                    _portions[i].Card.UpdateCard(tableId, i, 0);
                    _portions[i].SelectImg = _selectArrows[i];
                }
                else
                {
                    // A failed instantiation only logs; that slot gets no Card.
                    Debug.Log("Can not create object of portion card!!!");
                }
            }
        }

        for (int i = 0; i < PORTION_MAX; i++)
        {
            tableId = PORTION_TABLE_ID + i * 10;
            // List.Find returns the first stack with this table id, or null when the player owns
            // none.
            foundItemInfo = ItemInven.Instance.ItemInvenData.item.Find(aInfo => { return aInfo.item_table_id == tableId; });

            if (foundItemInfo != null)
            {
                _portions[i].Info = foundItemInfo;
                _portions[i].Card.SetCount(foundItemInfo.stack_count);
            }
            else
            {
                // A placeholder ItemInfo carrying only the table id keeps Info non-null, so the
                // card shows zero.
                ItemInfo emptyItem = new ItemInfo();
                emptyItem.item_table_id = tableId;
                _portions[i].Info = emptyItem;
                _portions[i].Card.SetCount(0);
            }

            _portions[i].IsSelect = false;
        }

        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIPvpArenaItemEmpty");
    }

    /// <summary>
    /// Sets the start button (label 3) text and enabled state from the room state. The cancel
    /// button (label 5) is enabled only in CheckingRoom; any state not listed leaves both buttons
    /// unchanged.
    /// </summary>
    public void ChangePvpArenaState()
    {
        switch (PvpArenaManager.Instance.PvpCheckRoomState)
        {
            case PvpCheckInfoState.WaitAccept:
            case PvpCheckInfoState.AccepteInvite:
                _staticLabels[3].text = InGameMessageTable.GetPropertyFromLanguage("PvpArena_PrepareButtonText2");
                _staticLabels[3].transform.parent.GetComponent<UIButton>().isEnabled = false;

                _staticLabels[5].transform.parent.GetComponent<UIButton>().isEnabled = false;
                break;
            case PvpCheckInfoState.Ready:
                _staticLabels[3].text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_HeroUI_PvpArena_Start");
                _staticLabels[3].transform.parent.GetComponent<UIButton>().isEnabled = true;

                _staticLabels[5].transform.parent.GetComponent<UIButton>().isEnabled = false;
                break;
            case PvpCheckInfoState.AskerConnect:
            case PvpCheckInfoState.FriendConnect:
                _staticLabels[3].text = InGameMessageTable.GetPropertyFromLanguage("PvpArena_PrepareButtonText1");
                _staticLabels[3].transform.parent.GetComponent<UIButton>().isEnabled = true;

                _staticLabels[5].transform.parent.GetComponent<UIButton>().isEnabled = false;
                break;
            case PvpCheckInfoState.Waitting:
                _staticLabels[3].text = InGameMessageTable.GetPropertyFromLanguage("PvpArena_PrepareButtonText2");
                _staticLabels[3].transform.parent.GetComponent<UIButton>().isEnabled = false;

                _staticLabels[5].transform.parent.GetComponent<UIButton>().isEnabled = false;
                break;
            case PvpCheckInfoState.CheckingRoom:
                _staticLabels[3].text = InGameMessageTable.GetPropertyFromLanguage("PvpArena_PrepareButtonText2");
                _staticLabels[3].transform.parent.GetComponent<UIButton>().isEnabled = false;

                _staticLabels[5].text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_CancelMatch");
                _staticLabels[5].transform.parent.GetComponent<UIButton>().isEnabled = true;
                break;
            case PvpCheckInfoState.EnterRoom:
                _staticLabels[3].text = InGameMessageTable.GetPropertyFromLanguage("PvpArena_PrepareButtonText1");
                _staticLabels[3].transform.parent.GetComponent<UIButton>().isEnabled = true;

                _staticLabels[5].transform.parent.GetComponent<UIButton>().isEnabled = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Nothing happens unless both PvpTeamManager and HeroUIValidation instances exist. The key
    /// payment check runs before the team check, and a failure shows a message box and stops.
    /// </summary>
    public void OnClickStart()
    {
        if (PvpTeamManager.Instance != null && HeroUIValidation.Instance != null)
        {
            #region 아레나 열쇠 없이 입장하는 경우
            if (!HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.kStartPvpArena))
            {
                // The box offers a buy button that calls "BuyKey" on the UserInfo object.
                MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("_valuePvpArenaNeedKey"),
                    UserInfo.Instance.gameObject,
                    "BuyKey",
                    InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy")
                );

                return;
            }
            #endregion
            #region 팀편성에서 자신의 영웅이 없는 경우
            if (!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpArena))
            {
                MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("_valueHeroPvpArena_CheckMember")
                );

                return;
            }
            #endregion

            // Dispatches by room state. Ready closes the arena socket before sending the join
            // request, CheckingRoom ignores the click, EnterRoom starts robot mode or sends ready,
            // and either connect state sends the use request.
            switch (PvpArenaManager.Instance.PvpCheckRoomState)
            {
                case PvpCheckInfoState.Ready:
                    ArenaSocket.Instance.CloseSocket();
                    PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_Join();

                    break;
                case PvpCheckInfoState.CheckingRoom:
                    break;
                case PvpCheckInfoState.EnterRoom:
                    if (PvpArenaManager.Instance.IsRobotMode)
                    {
                        PvpArenaManager.Instance.StartRobotState();
                    }
                    else
                    {
                        PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_Ready();
                    }

                    break;
                case PvpCheckInfoState.AskerConnect:
                case PvpCheckInfoState.FriendConnect:
                    PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_Use();
                    break;
                default:
                    break;
            }
        }
    }

    public void OnClickTeamManage()
    {
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kPvpArenaTeam);
        TownLobbyUI.Instance.Hide();
    }

    public void OnClickCancelPvpAuto()
    {
        PvpArenaManager.Instance.CancelAutoWait();
    }

    /// <summary>
    /// The shop stays locked only when the user has no record of the quest named in the global
    /// "MallButton_Disable" row and that quest exists in the quest table. The message names the
    /// quest; otherwise the shop opens and the hero UI manager object is deactivated.
    /// </summary>
    public void OnClickShop()
    {
        QuestInfo _pvpArenaLockQuest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
        if (_pvpArenaLockQuest == null)
        {
            QuestTableData data = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
            if (data != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), data.name));
                return;
            }
        }

        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.Show();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIPvpArenaToShop);
            HeroUIManager.Instance.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles one slot's selection; tableId must be positive and position below _portions.Length.
    /// Several slots can be selected, but only one arrow and one explanation are shown.
    /// </summary>
    public void SelectPortionText(int tableId, int position)
    {
        if (0 < tableId && position < _portions.Length)
        {
            string itemName = string.Empty;
            string itemScript = string.Empty;

            // The flip happens before the arrows are cleared, so the branch below sees the new
            // state.
            _portions[position].IsSelect = !_portions[position].IsSelect;

            for (int i = 0; i < PORTION_MAX; i++)
            {
                _selectArrows[i].gameObject.SetActive(false);
            }

            if (_portions[position].IsSelect)
            {
                _selectArrows[position].gameObject.SetActive(true);
            }
            else
            {
                // Deselecting moves the arrow and text to the lowest still-selected slot. Example:
                // with slots 0 and 2 selected, clicking slot 0 leaves the arrow on slot 2 with
                // slot 2's name; if none remain, position stays -1.
                position = -1;

                for (int i = 0; i < PORTION_MAX; i++)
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
                case PORTION_DEFENSE:
                case PORTION_MOVE_SPEED:
                case PORTION_ATTACK_SPEED:
                    itemName = _portions[position].Info.tableData.Name;
                    itemScript = _portions[position].Info.tableData.ToolTip;
                    break;
                default:
                    // Position -1 lands here and shows the empty-selection message with no
                    // tooltip.
                    itemName = InGameMessageTable.GetPropertyFromLanguage("HeroUIPvpArenaItemEmpty");
                    itemScript = string.Empty;
                    break;
            }

            _selectExplain.text = string.Format("{0}            {1}", itemName, itemScript);
        }
    }

    /// <summary>
    /// Returns PORTION_MAX uids, using 0 for unselected slots or slots without Info; if Setup never
    /// ran, all four are 0.
    /// </summary>
    public int[] GetSelectPortion()
    {
        int[] uids = new int[PORTION_MAX];

        if (_portions != null && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; i++)
            {
                if (_portions[i].Info != null)
                {
                    uids[i] = _portions[i].IsSelect ? _portions[i].Info.uid : 0;
                }
                else
                {
                    uids[i] = 0;
                }
            }
        }

        return uids;
    }

    /// <summary>
    /// Returns one icon id per slot; entries stay null when Setup never ran.
    /// </summary>
    public string[] GetPortionIcons()
    {
        string[] icons = new string[PORTION_MAX];

        if (_portions != null && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; i++)
            {
                if (_portions[i].Info != null)
                {
                    icons[i] = _portions[i].Info.tableData.IconID;
                }
            }
        }

        return icons;
    }

    /// <summary>
    /// Same traversal as GetPortionIcons, but returns each slot's tooltip text.
    /// </summary>
    public string[] GetPotionToolTip()
    {
        string[] names = new string[PORTION_MAX];

        if (_portions != null && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < names.Length; i++)
            {
                if (_portions[i].Info != null)
                {
                    names[i] = _portions[i].Info.tableData.ToolTip;
                }
            }
        }

        return names;
    }

    /// <summary>
    /// Shows an item tooltip anchored at the slot's anchor projected to screen space. If the named
    /// camera cannot be found, nothing is shown and nothing is logged.
    /// </summary>
    public void ClickCardToolTip(ItemTableData itemData, int position)
    {
        if ((itemData != null) &&
            (0 <= position && position < PORTION_MAX))
        {
            if (_mainCamera == null)
            {
                // Array.Find returns null when no camera has this exact name, so the lookup
                // repeats on the next click.
                _mainCamera = Array.Find<Camera>(Camera.allCameras, delegate(Camera cam) { return cam.name == "UI Camera1"; });
            }

            if (_mainCamera != null)
            {
                if (CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null)
                { 
                    CommonUI.Instance.ToolTip(
                        itemData.Name,
                        itemData.ToolTip,
                        _mainCamera.name,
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
    /// Same flow as the item overload, but the tooltip title is the hero's Title followed by Name.
    /// </summary>
    public void ClickCardToolTip(HeroTableData heroData, int position)
    {
        if ((heroData != null) && 
            (0 <= position && position < 4))
        {
            if (_mainCamera == null)
            {
                _mainCamera = Array.Find<Camera>(Camera.allCameras, delegate(Camera cam) { return cam.name == "UI Camera1"; });
            }

            if (_mainCamera != null)
            {
                if (CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null)
                {
                    CommonUI.Instance.ToolTip(
                        heroData.Title + heroData.Name,
                        heroData.ToolTip,
                        _mainCamera.name,
                        _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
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
    /// Cancelling first keeps repeated calls from stacking several countdowns. With a zero first
    /// delay, the first tick runs at once: a manager value of 10 shows 9 immediately and reaches 0
    /// about nine seconds later.
    /// </summary>
    public void AcceptTimeBegin()
    {
        CancelInvoke("countDown");
        acceptLeftTime = PvpArenaManager.Instance.GetAcceptPlayerLeftTime;
        InvokeRepeating("countDown", 0.0f, 1f);
        ChangePvpArenaState();
    }

    /// <summary>
    /// At zero or below, the value is clamped to 0, the repetition stops and the manager cancels
    /// the challenge; the label is written on every tick, including the last.
    /// </summary>
    private void countDown()
    {
        acceptLeftTime--;

        if (acceptLeftTime <= 0)
        {
            acceptLeftTime = 0;
            CancelInvoke("countDown");
            PvpArenaManager.Instance.CancelChallengeSomeone();
        }

        _label_accept_left_time.text = acceptLeftTime.ToString();
    }

    /// <summary>
    /// Stops the countdown without telling the manager and shows "0"; acceptLeftTime keeps its last
    /// value until the next AcceptTimeBegin.
    /// </summary>
    public void CancelCountDown()
    {
        CancelInvoke("countDown");
        _label_accept_left_time.text = "0";
    }
}
