using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject, so other screens reach
    /// the shop only through this field.
    /// </summary>
    public static ShopUI Instance;

    /// <summary>
    /// Localization fills label i from languageKey[i]; a null label, an index past the eight keys,
    /// or an empty lookup only logs the index.
    /// </summary>
    public UILabel[] _staticLabels;

    /// <summary>
    /// Values from kDraw upward are tabs and map to StoreTableData.Tap by subtracting 10; kMain and
    /// kClose are only handled by SwitchStage, and SwitchState rejects them.
    /// </summary>
    public enum LocalState
    {
        kUnknown,//None
        kMain,

        /// <summary>
        /// Window close
        /// </summary>
        kClose,

        /// <summary>
        /// From here the numbering is fixed: kDraw 10 → Tap 0, kGold 11 → 1, kSoulStone 12 → 2,
        /// kKey 13 → 3, kGem 14 → 4, kEtc 15 → 5, kRMB 16 → 6, kEvent 17 → 7. Reordering these
        /// members changes which table rows every tab shows.
        /// </summary>
        kDraw = 10,
        kGold,
        kSoulStone,
        kKey,
        kGem,
        kEtc,
        kRMB,
        kEvent,
    }

    public enum ConfirmPopupType
    {
        kNormal,
        kEffectAdd,
        kMaterial,
        kMaterialBubu,
        kPackage,
        kFree,
        kMaterialCube,
        kMonth,
        kFirst,
    }

    /// <summary>
    /// The explicit values leave 4 free here; EventType.MonthPackage25per uses 4.
    /// SetDataShopPurchase compares the server's event_type against the raw numbers 1, 2, 3, 5 and
    /// 6, not against this enum.
    /// </summary>
    public enum PurchaseEventType
    {
        kNormal,
        kFirst,
        kLoad,
        kMonth,
        KWeek = 5,
        Kyear = 6,
    }

    public enum PurchaseDirectionType
    {
        kBox,
        kHeroNormal,
        kHeroArray,
        kItemNormal,
        kItemArray,
        kSerineBox,
        kBubu,
    }

    /// <summary>
    /// SetDataShopPurchase casts the server's result number straight to this enum, so member order
    /// must match the server's numbering (kSuccess 0 through kMonthLimitTime 9).
    /// </summary>
    public enum PurchaseType
    {
        kSuccess,
        kNotEnoughMoney,
        kEventOverDue,
        kPurchaseFail,
        kBuyCountOver,
        kInvenOver,
        kUnique,
        kCoolTime,
        kHacking,
        kMonthLimitTime,
    }

    // StoreTableData values that ShopUISlot reads by name (DrawUISlot compares the same numbers).
    public enum StoreTab { gold = LocalState.kGold - LocalState.kDraw, Vip = LocalState.kGem - LocalState.kDraw, }
    public enum StoreOpenType { Basic = 0, StageClear = 1, }
    /// <summary>
    /// MonthPackage equals PurchaseEventType.kMonth, which is 3; ConfirmPopup's EffectType 7 branch
    /// checks EventType == 3 against the same number.
    /// </summary>
    public enum EventType { MonthPackage = (int)PurchaseEventType.kMonth, MonthPackage25per = 4, }
    public enum FirstTimeType { ConditionalFirstBuy = 1, }
    public enum ShopPeriod { BASIC_TIME = 1, CONDITON_TIME = 99999999, }
    /// <summary>
    /// These values match the raw IDs 6002, 6003 and 6004 that UpdateBoxInfo and SetShopSign
    /// compare.
    /// </summary>
    public enum SpecialShopSlotNum { EventShop = 6002, EnhancementShop = 6003, EvolutionShop = 6004, }
    // Atlas of a product icon: _atlas, _atlas2, _atlas4, hero atlas; other values use the price-type atlas.
    public enum ShopFolderType { ITEM = 1, POSTBOX = 2, ITEM_ICON = 4, CIRCLE_IMAGE, }


    /// <summary>
    /// _state is the tab or stage now shown; _subState keeps the last tab chosen so Show can reopen
    /// it, and SwitchState compares the two to set IsPurchaseSameState.
    /// </summary>
    private ShopUI.LocalState _state = ShopUI.LocalState.kUnknown;
    /// <summary>
    /// Used the backup up of state (for equal case restore)
    /// </summary>
    private ShopUI.LocalState _subState = ShopUI.LocalState.kUnknown;

    /// <summary>
    /// SwitchStage(kMain) turns on only index 0; kClose turns every entry off.
    /// </summary>
    public GameObject[] _stages;
    /// <summary>
    /// Index layout as used by the click handlers and WaitOnClickTab: 0 RMB, 1 Gold, 2 SoulStone, 3
    /// Key, 4 Etc, 5 Gem, 6 Draw, 7 Event. Index 7 is also kEvent − 10, which IsOpenEventShop
    /// relies on.
    /// </summary>
    public UIToggle[] _toggles;
    /// <summary>
    /// TapColorChange recolours these by the same index as _toggles.
    /// </summary>
    public UILabel[] _tabLabels;

    /// <summary>
    /// While true, OnClickTab1 does not rebuild the Draw tab; WaitOnClickTab and the first
    /// OnClickTab1 call both clear it.
    /// </summary>
    private bool _isFirstShow = true;
    /// <summary>
    /// Cleared whenever a request goes out and set when its reply arrives; WaitOnClickTab polls it,
    /// so a tab switch requested before the reply waits for fresh data.
    /// </summary>
    private bool _isUpdate = false;

    /// <summary>
    /// SlotReposition sets repositionNow on this table after the slot list changes.
    /// </summary>
    public UITable _slotRoot;
    public GameObject _slotPrefab;
    public SpringPosition _springPosition;
    /// <summary>
    /// SetupSlotObject sets its horizontal drag scale to 0 or 1 by slot count, and SlotReposition
    /// moves it back to the origin.
    /// </summary>
    public UIDraggableCamera _draggableCamera;

    /// <summary>
    /// Pool of slot objects under _slotRoot. It only grows; unused entries are hidden, not
    /// destroyed, and hidden entries keep their last _slotData.
    /// </summary>
    private List<ShopUISlot> _slotObjList = new List<ShopUISlot>();

    /// <summary>
    /// 정렬된 슬롯 구성데이터 리스트
    /// </summary>
    public List<StoreTableData> _slotDataList = new List<StoreTableData>();
    /// <summary>
    /// Draw-tab rows whose ChapterCheck equals the player's current chapter; rebuilt each time
    /// SwitchState enters kDraw.
    /// </summary>
    private List<StoreTableData> _storeChapterList = new List<StoreTableData>();
    /// <summary>
    /// Start sorts this list by Position, so each tab's FindAll result comes out in Position order.
    /// </summary>
    public List<StoreTableData> _storeTableDatas = Table<StoreTableData>.TableList;

    /// <summary>
    /// The product the current purchase is about. OnClickProduct sets it from a click (or reuses it
    /// for −1), Send_ShopUI_Purchase(StoreTableData) replaces it, and the send methods and result
    /// handling read it.
    /// </summary>
    public StoreTableData _activeProductData = new StoreTableData();

    /// <summary>
    /// Latest shop info reply. Its override_datas hold per-product buy_count, normal_event holds
    /// sale prices, cooltime_datas hold cooldowns and event_store_datas hold event-shop rows; much
    /// of the class reads it without a null check once it has arrived.
    /// </summary>
    public S2C_ShopUI _prShopUI = null;
    /// <summary>
    /// Cleared by PrepareVariable each time Show runs, so UnDisplayCharacterModel never reads the
    /// cool_time of an earlier session's purchase.
    /// </summary>
    public S2C_ShopUI_Purchase _prShopUIPurchase = null;
    private S2C_ShopUI_Present _prShopUIPresent = null;
    private S2C_FriendFind _prShopUISearchFriend = null;

    // 배경 알파값
    public UISprite _background = null;
    /// <summary>
    /// Alpha captured in Awake so RestoreBacgroundAlpha can undo FillBackgroundAlpha.
    /// </summary>
    private float _backgroundAlpha = 0;

    //선물보내기 리스트 창
    public GameObject _presentFriendList;

    //사용자 자원 표시
    public UILabel _lblGoldCount = null;
    public UILabel _lblGemCount = null;
    public UILabel _lblPointCount = null;
    public UILabel _lblVipCount = null;

    // 이벤트상점 이벤트기간
    public UILabel _static_Label_Event_Date = null;
    public UILabel _label_Event_Date = null;

    /// <summary>
    /// Indexed by StoreTableData.Tap, so it needs an entry for every Tap value in the table;
    /// CheckEventData turns these on and off.
    /// </summary>
    public UISprite[] _tab_Event_Sprites;
    /// <summary>
    /// True only while the event tab is built from server event_store_datas; passed to every slot's
    /// Setup.
    /// </summary>
    private bool _isEventStore = false;

    public UIButton _btnTopInfo;

    //월정액상품 구매 체크
    public bool _isBuyMonthPackage = false;

    // 월구매 패키지 데이터
    public ItemInfo _tempMonthPackageItem = null;

    // 구매주기
    public Dictionary<int, int> _buyCoolTimeItem = new Dictionary<int, int>();

    /// <summary>
    /// Read only for the kCoolTime failure message; a missing key makes that message "err".
    /// </summary>
    public Dictionary<int, int> _productRealCoolTime = new Dictionary<int, int>();

    public ShopUISlot ActiveShopSlot;

    /// <summary>
    /// Reset to zero in Awake.
    /// </summary>
    public int _shopNewSignTimes = 0;
    public UISprite _shopNewSign;

    /// <summary>
    /// Set by SwitchState when the same tab is chosen again and cleared by SlotReposition.
    /// </summary>
    public bool IsPurchaseSameState = false;

    /// <summary>
    /// When set, Show, Hide and SwitchStage route back to the draw screen: Hide calls
    /// TownLobbyUI.OnClickDrawButton and leaves this panel active, and SwitchStage(kMain) hides
    /// DrawUI.
    /// </summary>
    public bool isDrawSkip = false;
    public bool isTopSkip = false;

    public ShopVipUI VipPanel;

    //마이카드일때 생기는 패널
    public GameObject MycardPanel;

    /// <summary>
    /// One-shot: the event popup request in Recv_ShopUI is sent only once per lifetime of this
    /// object.
    /// </summary>
    private bool _showEventPopup = false;

    /// <summary>
    /// Friend chosen in OnClickSendPresent; Send_ShopUI_Present consumes it and sets it back to
    /// null.
    /// </summary>
    private FriendInfo sendFriendInfo;

    /// <summary>
    /// Read-only view of _state for other screens.
    /// </summary>
    public ShopUI.LocalState State
    {
        get
        {
            return _state;
        }
    }


    #region Init

    /// <summary>
    /// The duplicate check runs before AddPacket, so a destroyed copy never registers packet
    /// handlers. _shopNewSign and _lblVipCount must be assigned in the inspector or Awake throws.
    /// </summary>
    private void Awake()
    {
        if (Instance)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        Instance = this;

        if (_background != null)
        {
            _backgroundAlpha = _background.alpha;
        }

        _isFirstShow = true;

        _shopNewSignTimes = 0;
        _shopNewSign.gameObject.SetActive(false);
        // Hides the parent object of the VIP counter, not just the label.
        _lblVipCount.transform.parent.gameObject.SetActive(false);
        AddPacket();
    }

    private void OnEnable()
    {
        IsOpenEventShop();
    }

    /// <summary>
    /// On resume (pauseStatus false) shop info is requested again with the waiting send; the reply
    /// goes through Recv_ShopUI, which may call Show.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            Send_ShopUI();
        }
    }

    /// <summary>
    /// Start runs once in this object's lifetime; after localising and sorting it deactivates the
    /// panel, so the shop stays hidden until Show, and later activations do not repeat this work.
    /// </summary>
    void Start()
    {
        Localization();

        // List.Sort is not stable, so rows with equal Position may come out in any order.
        _storeTableDatas.Sort((x, y) =>
        {
            return x.Position.CompareTo(y.Position);
        });

        _shopNewSign.gameObject.SetActive(false);
        this.gameObject.SetActive(false);
    }

    private void Localization()
    {
        string[] languageKey = {
			"Text_tab6_ShopUI_RMB",
			"Text_Tab2_ShopUI_Gold",
			"Text_Tab3_ShopUI_Gem",
			"Text_Tab4_ShopUI_Key",
			"Text_Tab6_ShopUI_Box",
            "HonourShopTap2",
            "Shop",
            "HonourShopTap1"
		};
        string language = string.Empty;

        for (int i = 0; i < _staticLabels.Length; i++)
        {
            // Labels and keys pair by index; a label with no key, a null label or an empty lookup
            // falls through to the log below.
            if (_staticLabels[i] != null && 0 <= i && i < languageKey.Length && !string.IsNullOrEmpty(languageKey[i]))
            {
                language = InGameMessageTable.GetPropertyFromLanguage(languageKey[i]);

                if (!string.IsNullOrEmpty(language))
                {
                    _staticLabels[i].text = language;
                    continue;
                }
            }

            Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
        }

        if (_static_Label_Event_Date != null)
        {
            _static_Label_Event_Date.text = InGameMessageTable.GetPropertyFromLanguage("_static_Label_Event_Date");
        }

        // Every event marker starts hidden; CheckEventData turns on the ones that apply.
        for (int i = 0; i < _tab_Event_Sprites.Length; i++)
        {
            _tab_Event_Sprites[i].gameObject.SetActive(false);
        }
        #region 탭버튼 위치 조정
        // Fixed x positions for the tab toggles; _toggles must not have more than these eight
        // entries.
        float[] posx = new float[] { 186.6f, 311f, 435.4f, 559.8f, 684.2f, 808.6f, 932.4f, 933f };
        for (int i = 0; i < _toggles.Length; i++)
        {
            // Each tab is shifted left by 124.4, e.g. toggle 0 lands at 186.6 − 124.4 = 62.2 and
            // toggle 1 at 311 − 124.4 = 186.6; y is fixed and z is 0.
            _toggles[i].gameObject.transform.localPosition = new Vector3(posx[i] - 124.4f, -51.50755f);
        }
        #endregion
        isDrawSkip = false;
    }

    #endregion

    /// <summary>
    /// Order matters: the panel is activated first so coroutines can start, counters are refreshed,
    /// the last purchase reply is dropped, event markers and month-package state are read from
    /// current data, and the main stage is shown before a tab is picked.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);

        UpdateTopInfo();

        PrepareVariable();

        CheckEventData();

        CheckMonthPackage();

        SwitchStage(LocalState.kMain);

        TopInfoUI.Instance.HideTopInfoItems();

        // With no remembered tab the RMB tab opens; otherwise the remembered tab is rebuilt from
        // the current data.
        if (_subState == LocalState.kUnknown)
        {
            if (isDrawSkip)
            {
                if (!this.gameObject.activeSelf)
                {
                    this.gameObject.SetActive(true);
                }
                // A coroutine started by name can only be stopped by name, so this stops any
                // earlier WaitOnClickTab before a new one starts.
                StopCoroutine("WaitOnClickTab");
                // The coroutine ticks toggle 0 once _isUpdate is true, while SwitchState below
                // builds the RMB list at once from data already held.
                StartCoroutine("WaitOnClickTab", LocalState.kRMB);
                SwitchState(LocalState.kRMB);
            }
            else
            {
                StopCoroutine("WaitOnClickTab");
                StartCoroutine("WaitOnClickTab", LocalState.kRMB);
                SwitchState(LocalState.kRMB);
            }
        }
        else
        {
            // Rebuilds the remembered tab, e.g. kGold after the gold shortcut set _subState.
            SwitchState(_subState);
        }
        VipPanel.Setup();
    }

    /// <summary>
    /// In draw-skip mode control returns to the draw screen and the panel stays active; otherwise
    /// the panel closes, the present panel closes, the lobby reopens when TopInfoUI is in its lobby
    /// state, and SwitchStage(kClose) decides whether TopInfoUI is shown again.
    /// </summary>
    public void Hide()
    {
        TopInfoUI.Instance.ShowTopInfoItems();
        if (isDrawSkip)
        {
            TownLobbyUI.Instance.OnClickDrawButton();
            return;
        }

        gameObject.SetActive(false);

        if (ShopUIPresentPanel.Instance != null && ShopUIPresentPanel.Instance.gameObject.activeSelf)
        {
            ShopUIPresentPanel.Instance.gameObject.SetActive(false);
        }

        if (TopInfoUI.Instance && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby)
        {
            // When VipUI sent the player to the shop, its activity info is requested again on
            // return.
            if (VipUI.Instance != null && VipUI.Instance._isGotoShop)
            {
                VipUI.Instance.Send_Activity_Info();
            }
            TownLobbyUI.Instance.Show();
        }

        // SwitchStage(kClose) below leaves TopInfoUI alone while ActivityUIManager is active, so
        // this hide is not undone.
        if (ActivityUIManager.Instance != null && ActivityUIManager.Instance.gameObject.activeInHierarchy)
        {
            TopInfoUI.Instance.Hide();
        }

        SwitchStage(LocalState.kClose);
    }

    /// <summary>
    /// Close-button path: before hiding, the screen under the shop is refreshed so it reflects
    /// anything bought. In the first chain only the first open screen found is refreshed; the
    /// second chain runs on its own, and Hide comes last.
    /// </summary>
    public void HideBeforeCheck()
    {
        // 인벤토리 체크
        if (HeroInven.Instance != null && ItemInven.Instance != null)
        {
            // 히어로 팀 편성창 열려있는 경우
            if (HeroTeamUI.Instance != null && HeroTeamUI.Instance.gameObject.activeSelf)
            {
                // Team setup is open: its hero list is rebuilt.
                HeroListUI.Instance.UpdateSlotList();
            }
            //히어로 업그레이드창 상태체크 및 이전 UI로 상태 유지
            else if (HeroUIUP.Instance != null && HeroUIUP.Instance.gameObject.activeSelf)
            {
                HeroUIUP.Instance.RecoveryFromStore();
            }
            //히어로 진화창 상태체크 및 이전 UI로 상태 유지
            else if (HeroUIStateEvolution.Instance != null
                && HeroUIStateEvolution.Instance._ui != null
                && HeroUIStateEvolution.Instance._ui.activeSelf)
            {
                // Only an evolution screen at stage 0 is reset; at other stages it is left as is.
                int nStage = HeroUIStateEvolution.Instance.GetStage();
                if (nStage == 0)
                {
                    HeroUIStateEvolution.Instance.ClaerSelectCard();
                    HeroUIStateEvolution.Instance.UpdateStage(0);
                }
            }
            //히어로 장비창 상태체크 및 이전 UI로 상태 유지
            else if (HeroUIEquipList.Instance != null && HeroUIEquipList.Instance.gameObject.activeSelf)
            {
                // Equipment info is refreshed only when open, and the equipment list is reset in
                // every equipment-list case.
                if (HeroUIEquipInfo.Instance != null && HeroUIEquipInfo.Instance.gameObject.activeSelf)
                {
                    HeroUIEquipInfo.Instance.UpdateItemList();
                }
                else if (HeroUIEquipUp.Instance != null && HeroUIEquipUp.Instance.gameObject.activeSelf)
                {
                }
                HeroUIEquipList.Instance.ResetItemList();
            }
            else if (HeroUIStateAdv.Instance != null && HeroUIStateAdv.Instance.gameObject.activeSelf)
            {
                //보물 약탈전 가속창
            }
            //도녹싸움
            else if (HeroUIStateTownBattle.Instance != null
                && HeroUIStateTownBattle.Instance._uiTownBattle.activeSelf
                && ItemInven.Instance != null
                && ItemInven.Instance.ItemInvenData != null
                && 0 < ItemInven.Instance.ItemInvenData.item.Count)
            {
                // 가속중인 경우 체크 제외
                if (!HeroUIStateTownBattle.Instance.IsActivePlaySpeed())
                {
                    // 약탈전 가속 아이템 체크
                    if (ItemInven.Instance.ItemInvenData.item.Exists(item => item.tableData.ItemType == ItemTypeEnum.kPlunderSpeed))
                    {
                        // Town battle is re-set up only when the inventory has items, no speed-up
                        // is running, and at least one kPlunderSpeed item exists.
                        HeroUIStateTownBattle.Instance.Setup();
                    }
                }
            }
            else if (TownLobbyUI.Instance != null
                && TownLobbyUI.Instance.gameObject.activeSelf
                && (TutorialUI.Instance == null || TutorialUI.Instance.IsClearTutorial()))
            {
                //오늘의 보상 확인
                if (DailyRewardUI.Instance != null)
                {
                    // Reached only when the lobby is open and the tutorial is cleared or has no
                    // instance.
                    DailyRewardUI.Instance.Show();
                }
            }

            // Needs TownObjectInfoUI.Instance to exist; when its panel is open it is sent back to
            // tab 0 and reloaded.
            if (TownObjectInfoUI.Instance.gameObject.activeSelf)
            {
                TownObjectInfoUI.Instance._tabToggle[0].value = true;
                TownObjectInfoUI.Instance.OnSelectTab();
            }
        }


        // An open picture book requests hero book data again, returns to its first tab and puts
        // TopInfoUI in the picture-book state.
        if (PictureBookUI.Instance != null && PictureBookUI.Instance.gameObject.activeSelf)
        {
            PictureBookUI.Instance.Send_C2S_Book_Hero_Info();
            PictureBookUI.Instance._tabs[0].value = true;
            PictureBookUI.Instance.OnClickTab1();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kPictureBookUI);
        }
        else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kMakeItemShop)
        {
            // From the make-item shop state, the make-item dialog is reopened and TopInfoUI
            // switched to its state.
            if (MakeItemDlgUI.Instance)
                MakeItemDlgUI.Instance.gameObject.SetActive(true);
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMakeItemDlg);
        }
        else if (TownObjectUpgradeUI.Instance != null && TownObjectUpgradeUI.Instance.gameObject.activeSelf)
        {
            TownObjectUpgradeUI.Instance.ShowMaterialGet();
        }
        else if (ActivityUIManager.Instance != null && ActivityUIManager.Instance.gameObject.activeSelf)
        {
            ActivityUIManager.Instance.Show();
        }

        // The lobby's shop marker is updated on every close.
        TownLobbyUI.Instance.ShowShopNewSign();

        // These two checks read TopInfoUI's state independently of the chains above, so both may
        // show their screen.
        if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kGameOption)
        {
            GameOptionsUI.Instance.Show();
        }
        if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kJapanDraw)
        {
            JapanDrawUI.Instance.Show();
        }
        // Coming from the up-star list, top info stays hidden.
        if (UpStar_FromList.Instance != null && UpStar_FromList.Instance.isFromUpstar)
        {
            TopInfoUI.Instance.Hide();
        }

        // Hide runs last so the screens above have already been refreshed.
        Hide();
    }

    /// <summary>
    /// 메뉴 상태를 강제로 업데이트
    /// </summary>
    private void UpdateBoxInfo()
    {
        // Rewrites remaining-buy labels for products 6002–6004 from the stored server data:
        // remaining = table BuyCount − buy_count, e.g. BuyCount 5 and buy_count 2 → 3. Runs only
        // with shop data and an active shop; slots not in the pool are skipped.
        if (_prShopUI != null && Instance.gameObject.activeSelf)
        {
            for (int i = 0; i < _prShopUI.count; i++)
            {
                int buey_countData = 0;

                if (_prShopUI.override_datas[i].id == 6002 ||
                    _prShopUI.override_datas[i].id == 6003 ||
                    _prShopUI.override_datas[i].id == 6004)
                {
                    buey_countData = _prShopUI.override_datas[i].buy_count;

                    for (int j = 0; j < _slotObjList.Count; j++)
                    {
                        if (_slotObjList[j]._slotData.ID == _prShopUI.override_datas[i].id)
                        {
                            // The table row is looked up again for each matching slot to read its
                            // BuyCount.
                            StoreTableData store_TableData = Table<StoreTableData>.TableList.Find(x => x.ID == _prShopUI.override_datas[i].id);

                            _slotObjList[j]._buyCountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), (store_TableData.BuyCount - buey_countData));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Says whether one more purchase is allowed. The limit comes from SellType: 0 and 2 use the
    /// row's BuyCount, 3 KeyBuyCount, 4 TeamBuyCount, 5 ArenaBuyCount, 6 PlunderBuyCount, 8–20
    /// VipBuyCount[SellType − 8] for the player's VIP grade; any other SellType leaves the limit at
    /// 0. Requires _prShopUI.
    /// </summary>
    public bool CheckBuyCount(StoreTableData storeData)
    {
        var vipGrade = UserInfo.Instance.GetVipGrade();
        var vipData = VipTable.GetPropertyFromGrade(vipGrade);

        int vipLimitCount = 0;
        switch (storeData.SellType)
        {
            case 0:
            case 2:
                {
                    vipLimitCount = storeData.BuyCount;
                    break;
                }
            case 3:
                {
                    vipLimitCount = vipData.KeyBuyCount;
                    break;
                }
            case 4:
                {
                    vipLimitCount = vipData.TeamBuyCount;
                    break;
                }
            case 5:
                {
                    vipLimitCount = vipData.ArenaBuyCount;
                    break;
                }
            case 6:
                {
                    vipLimitCount = vipData.PlunderBuyCount;
                    break;
                }
            case 8:
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
                {
                    // E.g. SellType 10 reads VipBuyCount[2].
                    vipLimitCount = vipData.VipBuyCount[storeData.SellType - 8];
                    break;
                }
        }

        // Only the first override entry with the same ID counts.
        for (int i = 0; i < _prShopUI.count; i++)
        {
            if (storeData.id == _prShopUI.override_datas[i].id)
            {
                // Strictly greater: limit 3 with buy_count 3 returns false, with buy_count 2
                // returns true.
                return vipLimitCount > _prShopUI.override_datas[i].buy_count;
            }
        }

        // Products the server sent no override for are always allowed.
        return true;
    }

    /// <summary>
    /// 강제로 업데이트
    /// 큐브 상자 or 바람
    /// </summary>
    private void UpdateSpecificBoxInfo()
    {
        // Same label refresh as UpdateBoxInfo but for IDs 4002, 4006, 4011 and 4016, whose limit
        // comes from the VIP row: SellType 2 KeyBuyCount, 3 PlunderBuyCount, 4 TeamBuyCount, 5
        // ArenaBuyCount, 6 FragmentBuyCount. Any other SellType leaves the limit at 0, so the
        // label shows 0 − buy_count.
        if (_prShopUI != null && Instance.gameObject.activeSelf)
        {
            for (int i = 0; i < _prShopUI.count; i++)
            {
                int buey_countData = 0;
                // if (속성상자 or 공용 파편 or 팀포인트)
                if (_prShopUI.override_datas[i].id == 4002 ||
                    _prShopUI.override_datas[i].id == 4006 ||
                    _prShopUI.override_datas[i].id == 4011 ||
                    _prShopUI.override_datas[i].id == 4016)
                {
                    buey_countData = _prShopUI.override_datas[i].buy_count;

                    for (int j = 0; j < _slotObjList.Count; j++)
                    {
                        if (_slotObjList[j]._slotData.ID == _prShopUI.override_datas[i].id)
                        {
                            //구매가능 수량
                            StoreTableData storeTableData = Table<StoreTableData>.TableList.Find(x => x.ID == _prShopUI.override_datas[i].id);
                            int valueCount = 0;

                            if (storeTableData.SellType == 2 || storeTableData.SellType == 3 || storeTableData.SellType == 4 || storeTableData.SellType == 5 || storeTableData.SellType == 6)
                            {
                                var vipGrade = UserInfo.Instance.GetVipGrade();
                                var vipData = VipTable.GetPropertyFromGrade(vipGrade);

                                switch (storeTableData.SellType)
                                {
                                    case 2:
                                        valueCount = vipData.KeyBuyCount;
                                        break;
                                    case 3:
                                        valueCount = vipData.PlunderBuyCount;
                                        break;
                                    case 4:
                                        valueCount = vipData.TeamBuyCount;
                                        break;
                                    case 5:
                                        valueCount = vipData.ArenaBuyCount;
                                        break;
                                    case 6:
                                        valueCount = vipData.FragmentBuyCount;
                                        break;
                                }
                            }
                            //처리
                            _slotObjList[j]._buyCountLabel.text = string.Format(
                                InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), (valueCount - buey_countData));
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Drops the previous purchase reply so result handling and UnDisplayCharacterModel cannot act
    /// on an old purchase.
    /// </summary>
    private void PrepareVariable()
    {
        if (_prShopUIPurchase != null)
        {
            _prShopUIPurchase = null;
        }
    }

    /// <summary>
    ///  이벤트상점만 가지고옴
    /// </summary>
    public void CheckEventData()
    {
        // For each server event with a positive ID, the matching table row's Tap marker is turned
        // on, except Tap 7, whose marker is turned off. Markers are never turned off on this path,
        // so a tab lit by one event stays lit. With no events, the marker of every row's Tap is
        // turned off.
        if (_prShopUI != null && _prShopUI.normal_event != null && 0 < _prShopUI.normal_event.Length)
        {
            for (int i = 0; i < _prShopUI.normal_event.Length; i++)
            {
                if (_prShopUI.normal_event[i] != null && 0 < _prShopUI.normal_event[i].id)
                {
                    for (int j = 0; j < Table<StoreTableData>.DataList.Length; j++)
                    {
                        if (Table<StoreTableData>.DataList[j].ID == _prShopUI.normal_event[i].id)
                        {
                            if (Table<StoreTableData>.DataList[j].Tap == 7)
                            {
                                _tab_Event_Sprites[Table<StoreTableData>.DataList[j].Tap].gameObject.SetActive(false);
                            }
                            else
                            {
                                _tab_Event_Sprites[Table<StoreTableData>.DataList[j].Tap].gameObject.SetActive(true);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < Table<StoreTableData>.DataList.Length; i++)
            {
                _tab_Event_Sprites[Table<StoreTableData>.DataList[i].Tap].gameObject.SetActive(false);
            }
        }

        // Any of the four gacha-boost events lights marker 0, the Draw tab's (Tap 0), whatever the
        // loop above did.
        if (UserInfo.Instance.IsActiveEvent(EventID.kItemGachaUp) ||
            UserInfo.Instance.IsActiveEvent(EventID.kHeroGachaUp) ||
            UserInfo.Instance.IsActiveEvent(EventID.kMeterielGachaUp) ||
            UserInfo.Instance.IsActiveEvent(EventID.kTargetHeroGachaUp))
        {
            _tab_Event_Sprites[0].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only kMain and kClose are stages; any other value is logged and ignored.
    /// </summary>
    public void SwitchStage(LocalState state)
    {
        switch (state)
        {
            case LocalState.kMain:
                {
                    _stages[0].SetActive(true);

                    _state = state;

                    // Entering the main stage from the draw screen hides DrawUI.
                    if (isDrawSkip)
                    {
                        DrawUI.Instance.Hide();
                    }
                    break;
                }
            case LocalState.kClose:
                {
                    // Every stage is closed first, whichever exit follows.
                    for (int j = 0; j < _stages.Length; j++)
                    {
                        _stages[j].SetActive(false);
                    }

                    // TopInfoUI is shown again only when none of the four panels checked here is
                    // open; otherwise it is left as those panels set it.
                    if (HeroUIUP.Instance != null && HeroUIUP.Instance.gameObject.activeSelf)
                    {
                        break;
                    }

                    if (DynamicStore.Instance != null && DynamicStore.Instance.gameObject.activeSelf)
                    {
                        break;
                    }

                    if (ActivityUIManager.Instance != null && ActivityUIManager.Instance.gameObject.activeSelf)
                    {
                        break;
                    }

                    if (AdvQuestUI.Instance != null && AdvQuestUI.Instance.gameObject.activeSelf)
                    {
                        break;
                    }
                    TopInfoUI.Instance.Show();
                    break;
                }
            default:
                {
                    Debug.Log(string.Format("Not allow stage : [{0}]", state.ToString()));
                    break;
                }
        }
    }

    /// <summary>
    /// Rebuilds the slot list for a tab. The data comes from the sorted table, except the event
    /// tab, which uses the server's event_store_datas. The pool is then hidden, grown and filled.
    /// Non-tab states are logged and change nothing.
    /// </summary>
    public void SwitchState(LocalState state)
    {
        if (state == LocalState.kDraw
            || state == LocalState.kGold
            || state == LocalState.kGem
            || state == LocalState.kKey
            || state == LocalState.kEtc
            || state == LocalState.kSoulStone
            || state == LocalState.kEvent
            || state == LocalState.kRMB)
        {
            // The event flag resets on every tab switch; only a non-empty event reply sets it
            // back.
            _slotDataList.Clear();
            _isEventStore = false;

            if (state != LocalState.kEvent)
            {
                if (state == LocalState.kDraw)
                {
                    //업데이트될 Tap=0 상점데이터
                    _storeChapterList.Clear();
                    // Current chapter from the cleared-quest index, with integer division: 10025 →
                    // (24 / 10) + 1 = 3, 10001 → 1.
                    int CurQuestChapter = ((UserInfo.Instance.UserInfoData.adv_clear_index - 10001) / 10) + 1;
                    _storeChapterList = _storeTableDatas.FindAll(data => data.ChapterCheck == CurQuestChapter);
                    // Chapter rows come first, then the Draw tab's rows with ChapterCheck 0.
                    _slotDataList.AddRange(_storeChapterList);
                }

                if (state == LocalState.kRMB)
                {
                    // RMB (Tap 6) keeps only rows whose GoogleID equals the platform's
                    // PurchaseType.
                    _slotDataList.AddRange(_storeTableDatas.FindAll(data => data.Tap == (int)state - 10 && data.GoogleID == PlatformContext.Instance.PurchaseType && data.ChapterCheck == 0));
                }
                else
                {
                    // 이벤트상점제외한 나머지 대상 탭 상품 슬롯 데이터
                    _slotDataList.AddRange(_storeTableDatas.FindAll(data => data.Tap == (int)state - 10 && data.ChapterCheck == 0));
                }
            }
            else
            {
                // Without shop data or event rows the list stays empty, every slot stays hidden
                // and _isEventStore stays false.
                if (_prShopUI != null && _prShopUI.event_store_datas != null && 0 < _prShopUI.event_store_datas.Length)
                {
                    for (int i = 0; i < _prShopUI.event_store_datas.Length; i++)
                    {
                        if (_prShopUI.event_store_datas[i] != null)
                        {
                            _slotDataList.Add(_prShopUI.event_store_datas[i]);
                        }
                    }

                    _isEventStore = true;
                }
            }

            // Compared before _subState is overwritten, so it is true only when the same tab is
            // chosen twice in a row.
            IsPurchaseSameState = (_subState == state);

            _state = state;
            _subState = state;

            // Hiding every slot first means pool entries beyond the new list stay hidden after
            // setup.
            ClearSlotObject();

            int _slotDataCnt = _slotDataList.Count;

            // An empty list skips setup, so the previous layout and drag scale stay.
            if (0 < _slotDataCnt)
            {
                CreateSlotObject(_slotDataCnt);
                SetupSlotObject();
            }
        }
        else
        {
            Debug.Log(string.Format("Not allow state : [{0}]", state.ToString()));
        }
    }

    private void ClearSlotObject()
    {
        if (0 < _slotObjList.Count)
        {
            for (int i = 0; i < _slotObjList.Count; i++)
            {
                _slotObjList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Adds only the missing slots: 5 pooled and 8 needed → 3 new. The pool never shrinks.
    /// </summary>
    private void CreateSlotObject(int slotDataCnt)
    {
        if (0 < slotDataCnt && _slotObjList != null)
        {
            int _slotObjCnt = _slotObjList.Count;

            if (_slotObjCnt < slotDataCnt)
            {
                for (int i = 0; i < slotDataCnt - _slotObjCnt; i++)
                {
                    // Each new slot is a prefab copy under _slotRoot, so the prefab must carry a
                    // ShopUISlot component.
                    _slotObjList.Add(NGUITools.AddChild(_slotRoot.gameObject, _slotPrefab).GetComponent<ShopUISlot>());
                }
            }
        }
    }

    /// <summary>
    /// Fills slot i with data i. The event-price and cooldown passes that follow match slots by ID
    /// across the whole pool. Needs _prShopUI with non-null normal_event; Recv_ShopUI puts empty
    /// arrays in place of null ones.
    /// </summary>
    private void SetupSlotObject()
    {
        if (_slotDataList != null && _slotObjList != null)
        {
            int _slotDataCnt = _slotDataList.Count;
            int _slotObjCnt = _slotObjList.Count;

            // Filling runs only when the pool holds at least as many slots as there are rows.
            if (0 < _slotDataCnt && 0 < _slotObjCnt && _slotDataCnt <= _slotObjCnt)
            {
                for (int i = 0; i < _slotObjCnt; i++)
                {
                    if (i < _slotDataCnt)
                    {
                        // Products 3201 and 3202 are hidden when the global "IsAppStore" note
                        // parses as true, but are still set up. bool.Parse throws on any text
                        // other than true or false.
                        if ((_slotDataList[i].id == 3201 || _slotDataList[i].id == 3202) && bool.Parse(Table<GlobalTableData>.GetProperty("IsAppStore").StringNote))
                        {
                            _slotObjList[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            _slotObjList[i].gameObject.SetActive(true);
                        }

                        // EventType 1 passes true as Setup's third argument; every other EventType
                        // passes false.
                        if (_slotDataList[i].EventType == 1)
                        {
                            _slotObjList[i].Setup(_slotDataList[i], _draggableCamera, true, _isEventStore);
                        }
                        else
                        {
                            _slotObjList[i].Setup(_slotDataList[i], _draggableCamera, false, _isEventStore);
                        }
                    }
                }
            }

            // Sale data is applied to each slot whose ID matches an event, except on the event
            // tab.
            if (_prShopUI.normal_event.Length > 0)
            {
                for (int j = 0; j < _prShopUI.normal_event.Length; j++)
                {
                    for (int i = 0; i < _slotObjCnt; i++)
                    {
                        if (_slotObjList[i]._slotData.ID == _prShopUI.normal_event[j].id)
                        {
                            if (_state == LocalState.kEvent)
                            {
                                continue;
                            }
                            //이벤트 아닌경우
                            _slotObjList[i].SetupEventData(_prShopUI.normal_event[j]);
                        }
                    }
                }
            }

            // Each slot whose ID matches a cooldown entry gets that cooldown.
            if (_prShopUI.cooltime_datas != null && _prShopUI.cooltime_datas.Length > 0)
            {
                for (int j = 0; j < _prShopUI.cooltime_datas.Length; j++)
                {
                    for (int i = 0; i < _slotObjList.Count; i++)
                    {
                        if (_slotObjList[i]._slotData.ID == _prShopUI.cooltime_datas[j].id)
                        {
                            if (_slotObjList[i]._slotData.BuyType == 1)
                            {
                                _slotObjList[i].SetupCooltimeData(_prShopUI.cooltime_datas[j].cool_time);
                            }
                            else
                            {
                                _slotObjList[i].SetupCooltimeData(_prShopUI.cooltime_datas[j].cool_time);
                            }

                        }
                    }
                }
            }

            // With fewer than 4 slots horizontal dragging is turned off by zeroing the camera's
            // drag scale; with 4 or more it is restored.
            if (_slotDataCnt < 4)
            {
                _draggableCamera.scale.x = 0f;
            }
            else
            {
                _draggableCamera.scale.x = 1f;
            }

            SlotReposition();
        }
    }

    /// <summary>
    /// Triggers a new table layout, stops any running spring and puts the drag camera back at the
    /// origin, so a rebuilt list is shown from its start.
    /// </summary>
    public void SlotReposition()
    {
        _slotRoot.repositionNow = true;
        _springPosition.enabled = false;
        _draggableCamera.transform.localPosition = Vector3.zero;

        if (IsPurchaseSameState)
        {
            IsPurchaseSameState = false;
            return;
        }
    }

    /// <summary>
    /// Index of the first toggle that is on, or 0 when none is.
    /// </summary>
    private int OnToggleTabIdx()
    {
        for (int i = 0; i < _toggles.Length; i++)
        {
            if (_toggles[i].value)
            {
                return i;
            }
        }

        return 0;
    }


    /// <summary>
    /// Each tab handler acts only when its own toggle is now on. The Draw tab's handler is the only
    /// one that skips SwitchState while _isFirstShow is set.
    /// </summary>
    public void OnClickTab1()
    {
        if (_toggles[6].value)
        {
            TapColorChange(6);

            if (!_isFirstShow)
            {
                SwitchState(LocalState.kDraw);
                VipPanel.Setup();
            }
            MycardPanel.SetActive(false);
            _draggableCamera.gameObject.SetActive(true);
        }

        // Cleared even when the toggle is off, so only the first call can skip.
        _isFirstShow = false;
    }

    public void OnClickTab2()
    {
        Debug.Log("OnClickTab2");

        if (_toggles[1].value)
        {
            TapColorChange(1);
            SwitchState(LocalState.kGold);
            VipPanel.Setup();
            MycardPanel.SetActive(false);
            _draggableCamera.gameObject.SetActive(true);
        }
    }

    public void OnClickTab3()
    {
        Debug.Log("OnClickTab3");
        if (_toggles[2].value)
        {
            TapColorChange(2);
            SwitchState(LocalState.kSoulStone);
            // The flag makes Recv_ShopUI only refresh buy-count labels. SwitchState runs before
            // the request so the slots already exist when that refresh arrives.
            isBoxQuest = true;
            Send_ShopUI();
            VipPanel.Setup();
            MycardPanel.SetActive(false);
            _draggableCamera.gameObject.SetActive(true);
        }
    }

    public void OnClickTab4()
    {
        Debug.Log("OnClickTab4");
        if (_toggles[3].value)
        {
            TapColorChange(3);
            SwitchState(LocalState.kKey);
            VipPanel.Setup();
            MycardPanel.SetActive(false);
            _draggableCamera.gameObject.SetActive(true);
        }
    }


    public void OnClickTab5()
    {
        Debug.Log("OnClickTab5");
        if (_toggles[4].value)
        {
            TapColorChange(4);
            SwitchState(LocalState.kEtc);
            VipPanel.Setup();
            MycardPanel.SetActive(false);
            _draggableCamera.gameObject.SetActive(true);
        }
    }

    public void OnClickTab6()
    {
        Debug.Log("OnClickTab6");
        if (_toggles[5].value)
        {
            TapColorChange(5);
            SwitchState(LocalState.kGem);
            VipPanel.Setup();
            MycardPanel.SetActive(false);
            _draggableCamera.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The event tab opens only while the event-shop event is active; otherwise the shop is closed
    /// through HideBeforeCheck and DrawUI asks for shop info.
    /// </summary>
    public void OnClickTab7()
    {
        Debug.Log("OnClickTab7");
        if (_toggles[7].value)
        {
            if (UserInfo.Instance != null && UserInfo.Instance.IsActiveEvent(EventID.kEventShop))
            {
                TapColorChange(7);
                SwitchState(LocalState.kEvent);
                VipPanel.Setup();
            }
            else
            {
                HideBeforeCheck();
                if (DrawUI.Instance != null)
                {
                    DrawUI.Instance.Send_ShopUI();
                }
            }
            MycardPanel.SetActive(false);
            _draggableCamera.gameObject.SetActive(true);
        }
    }

    public void OnClickTab8()
    {
        Debug.Log("OnClickTab8");
        if (_toggles[0].value)
        {
            TapColorChange(0);
            VipPanel.Setup();
            // For PurchaseType 3 the slot list is hidden and MycardPanel shown instead;
            // SwitchState is not called, so _state keeps the previous tab.
            if (PlatformContext.Instance.PurchaseType == 3)
            {
                _draggableCamera.gameObject.SetActive(false);
                MycardPanel.SetActive(true);
            }
            else
            {
                SwitchState(LocalState.kRMB);
                MycardPanel.SetActive(false);
                _draggableCamera.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The label at the chosen index gets the highlight colour and all others the normal colour;
    /// indices match _toggles.
    /// </summary>
    private void TapColorChange(int team)
    {
        for (int i = 0; i < _tabLabels.Length; i++)
        {
            if (i == team)
            {
                _tabLabels[i].color = new Color(1f, 0.901960784f, 0.784313725f);
            }
            else
            {
                _tabLabels[i].color = new Color(0.862745098f, 0.666666667f, 0.431372549f);
            }
        }
    }

    /// <summary>
    /// Entry point for a product click. A positive ID picks the row from the current tab's list; −1
    /// repeats _activeProductData as a repeat purchase; 0 and values below −1 do nothing. The price
    /// is worked out first, then the currency branch checks balance, lock and inventory before
    /// confirming or buying.
    /// </summary>
    public void OnClickProduct(int productID)
    {
        #region 구매 아이템 가격 체크

        if (0 < productID || productID == -1)
        {
            ItemTypeEnum priceItemType;
            string priceItemIcon = string.Empty;
            string priceItemCount = string.Empty;
            float purchasePrice = 0f;

            if (productID != -1)
            {
                // Find returns null when the ID is not in the current tab, which ends in the "Not
                // found" log below.
                _activeProductData = _slotDataList.Find(data => data.ID == productID);
            }


            if (_activeProductData != null && ItemTable.Instance.Table != null)
            {
                // A non-zero priceItemID means an in-game currency; zero means a real-money
                // product.
                if (_activeProductData.priceItemID != 0)
                {
                    priceItemType = ItemTable.GetProperty(_activeProductData.priceItemID).ItemType;
                    priceItemIcon = _activeProductData.PriceItemIcon;

                    // OpenType 1 products stay locked until adv_clear_index reaches OpenTypeNote;
                    // the message names the quest from the table.
                    if (_activeProductData.OpenType == 1 && UserInfo.Instance.UserInfoData.adv_clear_index < _activeProductData.OpenTypeNote)
                    {
                        MessageBoxUI.Instance.PushMessageBox(string.Format(
                            InGameMessageTable.GetPropertyFromLanguage("WarringShopUIOpenTypeNote")
                            , Table<QuestTableData>.GetProperty(_activeProductData.OpenTypeNote).Name));

                        return;
                    }
                    // Ends with the event's sale_count when an event matches the product;
                    // otherwise with the base price plus one PriceAddCount per earlier purchase.
                    if (_prShopUI != null && _prShopUI.normal_event != null && _prShopUI.normal_event.Length > 0)
                    {
                        for (int i = 0; i < _prShopUI.normal_event.Length; i++)
                        {
                            if (_prShopUI.normal_event[i].id == _activeProductData.ID)
                            {
                                priceItemCount = _prShopUI.normal_event[i].sale_count.ToString();

                                purchasePrice = _prShopUI.normal_event[i].sale_count;
                                break;
                            }
                            // E.g. priceItemCount 100, 3 earlier purchases, PriceAddCount 20 → 100
                            // + 3 × 20 = 160, shown as "160".
                            priceItemCount = (_activeProductData.priceItemCount + ShopUI.Instance.GetItemBuyTimes(_activeProductData.ID) * _activeProductData.PriceAddCount).ToString("N0");
                            purchasePrice = _activeProductData.priceItemCount + ShopUI.Instance.GetItemBuyTimes(_activeProductData.ID) * _activeProductData.PriceAddCount;
                        }
                    }
                    else
                    {
                        priceItemCount = (_activeProductData.priceItemCount + ShopUI.Instance.GetItemBuyTimes(_activeProductData.ID) * _activeProductData.PriceAddCount).ToString("N0");
                        purchasePrice = _activeProductData.priceItemCount + ShopUI.Instance.GetItemBuyTimes(_activeProductData.ID) * _activeProductData.PriceAddCount;
                    }
                }
                else
                {
                    priceItemType = ItemTypeEnum.kCash;
                    priceItemIcon = _activeProductData.PriceItemIcon;

                    // A Korean system language shows and compares the won price; every other
                    // language uses the dollar price.
                    if (Application.systemLanguage == SystemLanguage.Korean)
                    {
                        priceItemCount = _activeProductData.CashWon.ToString("N0");
                        purchasePrice = _activeProductData.CashWon;
                    }
                    else
                    {
                        priceItemCount = _activeProductData.CashDollar.ToString();
                        purchasePrice = _activeProductData.CashDollar;
                    }
                }

                // Skipped, with a log, when the price item type is the enum's zero value.
                if (priceItemType != 0 && UserInfo.Instance != null)
                {
                    int purchaseItemCount = 0;
                    string messageStr = string.Empty;
                    string buyStr = InGameMessageTable.GetPropertyFromLanguage("Buy");

                    switch (priceItemType)
                    {
                        // Gems are compared with the single price for a normal click, or with
                        // ContinuePluckCount for a repeat; an event's sale_count, and its
                        // continue_sale_count when positive, replace them. E.g. 250 gems against a
                        // repeat cost of 300 → blocked.
                        case ItemTypeEnum.kJewel:
                            {
                                purchaseItemCount = UserInfo.Instance.UserInfoData.gem;
                                float ProductCnt = purchasePrice;
                                int _contCnt = _activeProductData.ContinuePluckCount;
                                // Needs _prShopUI; only a null normal_event array is tolerated.
                                if (_prShopUI.normal_event != null)
                                {
                                    for (int i = 0; i < _prShopUI.normal_event.Length; i++)
                                    {
                                        if (_prShopUI.normal_event[i].id == _activeProductData.ID)
                                        {
                                            ProductCnt = _prShopUI.normal_event[i].sale_count;
                                            if (_prShopUI.normal_event[i].continue_sale_count > 0)
                                                _contCnt = _prShopUI.normal_event[i].continue_sale_count;
                                            break;
                                        }
                                    }
                                }
                                if ((0 < productID && purchaseItemCount < ProductCnt) || (productID == -1 && purchaseItemCount < _contCnt))
                                {
                                    if (MessageBoxUI.Instance != null)
                                    {
                                        messageStr = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem2"), InGameMessageTable.GetPropertyFromLanguage("Gem"));

                                        // The message box gets this object and "BuyGem", whose
                                        // target opens the RMB tab through OnClickTopJewelButton.
                                        MessageBoxUI.Instance.PushMessageBox(messageStr, this.gameObject, "BuyGem", buyStr);
                                    }
                                    else
                                    {
                                        Debug.Log("Not found MessageBox");
                                    }
                                    return;
                                }

                                if (0 < productID)
                                {
                                    if (CheckInventoryOver(productID))
                                    {
                                        return;
                                    }

                                    if (_state == LocalState.kEvent)
                                    {
                                        MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                                    }
                                    else
                                    {
                                        ConfirmPopup(_activeProductData, priceItemIcon, priceItemCount, buyStr, priceItemType);
                                    }
                                }
                                else if (productID == -1)
                                {
                                    // A repeat of a hero product (Itemtype 1) needs at least 5
                                    // free hero slots: max 100 with 96 heroes → 4 free → blocked.
                                    // Otherwise the repeat is sent with buy_again true and no
                                    // confirm popup.
                                    var ItemInvenCount = HeroInven.Instance.InfoLists.Count;
                                    var MaxInvenCount = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount;

                                    if (_activeProductData != null && _activeProductData.Itemtype == 1 && MaxInvenCount - ItemInvenCount < 5)
                                    {
                                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroInventory_MaxTip"));
                                        return;
                                    }
                                    else
                                    {
                                        Send_ShopUI_Purchase(true);
                                    }
                                }
                            }
                            break;
                        // Gold uses the same path for single and repeat purchases; there is no
                        // inventory check here.
                        case ItemTypeEnum.kGold:
                            {
                                purchaseItemCount = UserInfo.Instance.UserInfoData.gold;

                                if (purchaseItemCount < purchasePrice)
                                {
                                    if (MessageBoxUI.Instance != null)
                                    {
                                        messageStr = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem"),
                                            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Gold"));

                                        // "BuyGold" leads to OnClickTopGoldButton, which opens the
                                        // gold tab.
                                        MessageBoxUI.Instance.PushMessageBox(messageStr, this.gameObject, "BuyGold", buyStr);
                                    }
                                    else
                                    {
                                        Debug.Log("Not found MessageBox");
                                    }
                                    return;
                                }

                                if (_state == LocalState.kEvent)
                                {
                                    MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                                }
                                else
                                {
                                    ConfirmPopup(_activeProductData, priceItemIcon, priceItemCount, buyStr, priceItemType);
                                }
                            }
                            break;
                        case ItemTypeEnum.kHeart:
                            {
                                // Checked before the balance; with productID −1 none of the ID
                                // lists match, so it passes.
                                if (CheckInventoryOver(productID))
                                {
                                    return;
                                }

                                purchaseItemCount = UserInfo.Instance.UserInfoData.friendship_point;

                                if (purchaseItemCount < purchasePrice)
                                {
                                    if (MessageBoxUI.Instance != null)
                                    {
                                        messageStr = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_RequireItem"),
                                            InGameMessageTable.GetPropertyFromLanguage("Heart"));

                                        MessageBoxUI.Instance.PushMessageBox(messageStr);
                                    }
                                    else
                                    {
                                        Debug.Log("Not found MessageBox");
                                    }
                                    return;
                                }

                                if (productID > 0)
                                {
                                    if (_state == LocalState.kEvent)
                                    {
                                        MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                                    }
                                    else
                                    {
                                        ConfirmPopup(_activeProductData, priceItemIcon, priceItemCount, buyStr, priceItemType);
                                    }
                                }
                                else if (productID == -1)
                                {
                                    if (_state == LocalState.kEvent)
                                    {
                                        MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                                    }
                                    else
                                    {
                                        Send_ShopUI_Purchase(true);
                                    }
                                }
                            }
                            break;
                        // Real-money products skip ConfirmPopup. If the inventory already holds
                        // SellItemID_1, a message whose key ends in that item ID is shown and
                        // nothing is bought.
                        case ItemTypeEnum.kCash:
                            {
                                ItemInfo item;
                                if ((item = ItemInven.Instance.GetItem(_activeProductData.SellItemID_1)) != null)
                                {
                                    string messageid = "WeekCard_CoolTimeNotBuy" + _activeProductData.SellItemID_1;

                                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage(messageid)));
                                }
                                else
                                {
                                    // StateType 1 products are presents: with a loaded friend list
                                    // the friend picker opens; otherwise only the list request is
                                    // sent, and the player must click again once it arrives.
                                    if (_activeProductData.StateType == 1 && _presentFriendList != null)
                                    {
                                        if (UserInfo.Instance.FriendList.friend_list != null)
                                        {
                                            _presentFriendList.gameObject.SetActive(true);
                                            ShopUIPresentPanel.Instance.UpdateFriendList();
                                        }
                                        else
                                        {
                                            UserInfo.Instance.Send_C2S_FriendList();
                                        }
                                    }
                                    else
                                    {
                                        if (_state == LocalState.kEvent)
                                        {
                                            MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                                        }
                                        else
                                        {
                                            var aa = _activeProductData.CashDollar.ToString();
                                            NativeDebug.LogError(aa);

                                            // Hands the purchase to the platform store with the
                                            // product name, ID as text, dollar price as text,
                                            // tooltip and iOS ID.
                                            PlatformContext.Instance.BuyProduct(_activeProductData.name, _activeProductData.id.ToString(), aa, _activeProductData.ToolTip, _activeProductData.IosGoodID, 0, true);
                                        }
                                    }
                                }
                            }
                            break;
                        // These types have no balance check here; they are gated only by
                        // adv_clear_index against OpenTypeNote, whatever the OpenType.
                        case ItemTypeEnum.kDrawBox:
                        case ItemTypeEnum.kUniversalFragment:
                        case ItemTypeEnum.kTeamPoint:
                            {
                                if (UserInfo.Instance.UserInfoData.adv_clear_index < _activeProductData.OpenTypeNote)
                                {
                                    MessageBoxUI.Instance.PushMessageBox(string.Format(
                                        InGameMessageTable.GetPropertyFromLanguage("WarringShopUIOpenTypeNote")
                                        , Table<QuestTableData>.GetProperty(_activeProductData.OpenTypeNote).Name));
                                }
                                else if (_state == LocalState.kEvent)
                                {
                                    MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                                }
                                else
                                {
                                    ConfirmPopup(_activeProductData, priceItemIcon, priceItemCount, buyStr, priceItemType);
                                }
                            }
                            break;
                        default:
                            {
                                Debug.Log(string.Format("Not support purchase type : [{0}]", priceItemType.ToString()));
                            }
                            break;
                    }
                }
                else
                {
                    Debug.Log(string.Format("Not support None type : [{0}]", priceItemType.ToString()));
                }

                // Reached only when no branch returned early; needs _prShopUI and its override
                // data.
                SetShopSign();
            }
            else
            {
                Debug.Log(string.Format("Not found productID : [{0}]", productID));
            }
        }
        #endregion
    }

    /// <summary>
    /// Returns true, after showing a message, when buying would overflow an inventory. The four ID
    /// groups do not overlap, so at most one check applies; any other ID, including −1, returns
    /// false.
    /// </summary>
    public bool CheckInventoryOver(int productId)
    {
        //영웅 중첩 6001, 6003, 6004 이외
        if ((productId == 1001 || productId == 9001 || productId == 9002 || productId == 9003 || productId == 9004 || productId == 9005 || productId == 9006 || productId == 9007 || productId == 9008 || productId == 9009
            || productId == 9010 || productId == 9011 || productId == 9012 || productId == 9013 || productId == 9014 || productId == 6004))
        {
            // Hero products are blocked once the hero count has reached the account's
            // heroInvenCount.
            if (HeroInven.Instance != null && UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount <= HeroInven.Instance.HeroCount())
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopHeroInvenOver"));
                return true;
            }
        }
        //영웅-영웅합성 5개 단위 구매
        if ((productId == 1011))
        {
            if (HeroInven.Instance != null)
            {
                var invenMax = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount;
                var current = HeroInven.Instance.HeroCount();
                // Product 1011 needs 5 free hero slots: 100 − 97 = 3 → blocked.
                var remain = invenMax - current;

                if (remain < 5)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopHeroInvenOver"));
                    return true;
                }
            }
        }
        if ((productId == 1002 || productId == 6002 || productId == 6003))
        {
            if (ItemInven.Instance != null && UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount <= ItemInven.Instance.InvenMaxCount + 1)//인벤토리 갯수는 쿠폰 +1로 설정되어있어서 +1 붙임
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopItemInvenOver"));
                return true;
            }
        }
        //아이템-아이템합성 5개 단위 구매
        if ((productId == 1012))
        {
            if (ItemInven.Instance != null)
            {
                var invenMax = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount;
                var current = ItemInven.Instance.InvenMaxCount;
                // For product 1012, remain = heroInvenCount − InvenMaxCount + 1; below 5 it is
                // blocked.
                var remain = invenMax - current + 1;

                if (remain < 5)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopItemInvenOver"));
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Picks the confirm step from the product's EffectType. The message boxes get this object and
    /// the name of the method to run on confirm: "Send_InApp_Purchase" for real money,
    /// "Send_ShopUI_Purchase" otherwise. Unknown EffectType values do nothing.
    /// </summary>
    public void ConfirmPopup(StoreTableData itemData, string priceItemIcon, string priceItemCount, string buyStr, ItemTypeEnum itemType)
    {
        switch (itemData.EffectType)
        {
            // itemData의 EffectType 기준
            // 0 : 디폴트 타입
            // 1 : Display Effect on & Item EffectType Change 구분자 추가
            // 2 : 재료 상점
            // 3 : 투명 큐브 상점 (BigSize)  ##부부
            // 4 : 정액 상점 (BigSize)
            // 5 : 무료
            // 6 : 재료 상점(Cube)
            // 7 : cash type Monthpackage check
            // 8 : 조각상점(bigsize)
            case 0:
            case 1:
                {
                    if (itemType == ItemTypeEnum.kCash)
                    {
                        MessageBoxUI.Instance.PushMessageBox(priceItemIcon, priceItemCount, this.gameObject, "Send_InApp_Purchase", buyStr);
                    }
                    else
                    {
                        // For in-game currency, a full hero inventory blocks every price type
                        // except jewels; a hero product (Itemtype 1) also needs 5 free slots, e.g.
                        // 98 of 100 → blocked.
                        var ItemInvenCount = HeroInven.Instance.InfoLists.Count;
                        var MaxInvenCount = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount;

                        if (ItemInvenCount >= MaxInvenCount && itemType!=ItemTypeEnum.kJewel)
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroInventory_MaxTip"));
                        }
                        else if (itemData.Itemtype == 1 && MaxInvenCount - ItemInvenCount < 5)
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroInventory_MaxTip"));
                        }
                        else
                        {
                            MessageBoxUI.Instance.PushMessageBox(priceItemIcon, priceItemCount, this.gameObject, "Send_ShopUI_Purchase", buyStr);
                        }
                    }
                }
                break;

            // Material-type products go to their own selection popups with the row. Here the popup
            // is pushed before SetData; the bubu and cube cases below set the data first.
            case 2:
                {
                    MessageBoxUI.Instance.PushMessageBoxForShopMaterial();

                    ShopmaterialSelectUI.Instance.SetData(itemData);
                }
                break;

            case 3:
                {
                    MessageBoxUI.Instance._shopMaterialBubu.GetComponent<ShopUIBubu>().SetData(itemData);
                    MessageBoxUI.Instance.PushMessageBoxForShopMaterialBubu();
                }
                break;

            case 6:
                {
                    MessageBoxUI.Instance._shopMaterialCube.GetComponent<ShopUICube>().SetData(itemData);

                    MessageBoxUI.Instance.PushMessageBoxForShopMaterialCube();
                }
                break;

            // EffectType 4 buys with in-game currency after the month-event popup.
            case 4:
                {
                    MessageBoxUI.Instance.PushMessageBoxForShopUIMonthEvent(this.gameObject, "Send_ShopUI_Purchase");
                    ShopUIMonthEventPopup.Instance.SetData(itemData);
                }
                break;

            case 7:
                {
                    // The active product's EventType 3 is EventType.MonthPackage; it may be bought
                    // again only when PrcMonthPackageBuy allows it, i.e. no package is held or 3
                    // or fewer whole days remain.
                    if (GetActiveProduct().EventType == 3 && !PrcMonthPackageBuy())
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Result_Month_Limit"));
                    }
                    else
                    {
                        MessageBoxUI.Instance.PushMessageBoxForShopUIMonthEvent(this.gameObject, "Send_InApp_Purchase");
                        ShopUIMonthEventPopup.Instance.SetData(itemData);
                    }
                }
                break;

            case 8://조각상점
                {
                    MessageBoxUI.Instance.PushMessageBoxForShopUIMonthEvent(this.gameObject, "Send_InApp_Purchase");
                    ShopUIMonthEventPopup.Instance.SetData(itemData);
                }
                break;
            // Free products are sent at once, without confirmation and with buy_again false.
            case 5://무료
                {
                    Send_ShopUI_Purchase();
                }
                break;
            default:
                break;
        }
    }

    #region Packet

    /// <summary>
    /// Removes the same five handlers AddPacket registers.
    /// </summary>
    public void RemovePacket()
    {
        PacketManager.Instance.RemovePacket(PacketType.Shop_Info);
        PacketManager.Instance.RemovePacket(PacketType.Shop_Purchase);
        PacketManager.Instance.RemovePacket(PacketType.Shop_Present);
        PacketManager.Instance.RemovePacket(PacketType.Event_Purchase);
        PacketManager.Instance.RemovePacket(PacketType.Inventory_Extend);
    }

    public void AddPacket()
    {
        PacketManager.Instance.AddPacket(PacketType.Shop_Info, Recv_ShopUI);
        PacketManager.Instance.AddPacket(PacketType.Shop_Purchase, Recv_ShopUI_Purchase);
        PacketManager.Instance.AddPacket(PacketType.Shop_Present, Recv_ShopUI_Present);        
        PacketManager.Instance.AddPacket(PacketType.Event_Purchase, Recv_ShopUI_EventPurchase);
        // 영웅 인벤토리 확장..
        PacketManager.Instance.AddPacket(PacketType.Inventory_Extend, Recv_S2C_Inventory_Extend);

    }

    /// <summary>
    /// Clearing _isUpdate makes any WaitOnClickTab wait for this reply. bWait picks the waiting
    /// send over the plain one.
    /// </summary>
    public void Send_ShopUI(bool bWait = true)
    {
        _isUpdate = false;

        CPacket packet = new CPacket();
        C2S_ShopUI bsonData = new C2S_ShopUI();

        packet.AddBsonPacket(bsonData, PacketType.Shop_Info);

        if (bWait)
        {
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
        else
        {
            ClientSocket.Instance.SendPacket(packet);
        }
    }

    /// <summary>
    /// One-shot flag set by OnClickTab3. While set, the next Recv_ShopUI only refreshes buy-count
    /// labels from the stored _prShopUI, clears the flag and returns, without setting _isUpdate.
    /// </summary>
    bool isBoxQuest = false;
    private void Recv_ShopUI(CPacket packet)
    {
        // 일상상점일 경우
        if (isBoxQuest)
        {
            UpdateBoxInfo();
            UpdateSpecificBoxInfo();

            isBoxQuest = false;
            return;
        }

        if (packet != null)
        {
            // The new reply replaces the old one before any branch below reads it.
            _prShopUI = packet.GetBsonPacket<S2C_ShopUI>();

            if (_prShopUI != null)
            {
                // In the honour shop state, and while the town lobby shows, the response is
                // stored but this screen is not shown. _isUpdate stays false, so any pending
                // WaitOnClickTab keeps polling.
                if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHonourShopUI)
                {
                    HonorShopUI.Instance.Show();
                    return;
                }
                else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby && TownLobbyUI.Instance.gameObject.activeSelf)
                {
                    if (TownLobbyUI.Instance._spriteNewSignShop != null)
                    {
                        TownLobbyUI.Instance.ShowShopNewSign();
                    }
                    TopInfoUI.Instance._preState = TopInfoUI.TopInfoUIState.kTownLobby;
                    return;
                }
                else
                {
                    // After the shop sign pass, null event and cooldown arrays are replaced with
                    // empty ones so later loops can read .Length.
                    SetShopSign();

                    if (_prShopUI.normal_event == null)
                    {
                        _prShopUI.normal_event = new Normal_Event[0];
                    }

                    if (_prShopUI.cooltime_datas == null)
                    {
                        _prShopUI.cooltime_datas = new ShopCoolTimeData[0];
                    }
                }
            }
            // Set even when the reply held no shop data, which lets a waiting WaitOnClickTab go
            // on.
            _isUpdate = true;

            // Show is skipped while the big event popup is open.
            if (!BigSizeEventPopupUI.Instance.gameObject.activeInHierarchy)
            {
                Show();
            }

            // The first reply that arrives while the shop is active requests the shop event popup;
            // later replies do not.
            if (!this._showEventPopup && this.gameObject.activeInHierarchy)
            {
                _showEventPopup = true;
                BigSizeEventPopupUI.Instance.Send_C2S_EventPopup(BigSizeEventPopupUI.EventPopupCallPlace.kShop);
            }
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// 인앱구매에 사용됨
    /// </summary>
    public void Send_InApp_Purchase()
    {
        // Real-money confirm target: sends the active product with isVerify true and buy_again
        // false. On the RMB tab, a global PayMentMechanism note of 0 shows a not-open message
        // instead.
        NativeDebug.LogError("1_state  = " + _state);
        NativeDebug.LogError("1PayMentMechanism  = " + Table<GlobalTableData>.GetProperty("PayMentMechanism").Note);
        if (_state == LocalState.kRMB && Table<GlobalTableData>.GetProperty("PayMentMechanism").Note == 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Trial_NotOpen"));
            return;
        }

        CPacket packet = new CPacket();
        C2S_ShopUI_Purchase bsonData = new C2S_ShopUI_Purchase();
        bsonData.buy_again = false;
        bsonData.id = (_activeProductData.ID);
        bsonData.isVerify = true;
        packet.AddBsonPacket(bsonData, PacketType.Shop_Purchase);

        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// Parameterless overload for message box callbacks, which are named without arguments; it
    /// sends buy_again false.
    /// </summary>
    public void Send_ShopUI_Purchase()
    {
        Send_ShopUI_Purchase(false);
    }

    /// <summary>
    /// In-game-currency purchase. _isUpdate is cleared before any check, so a blocked send leaves
    /// it false. The event tab sends Event_Purchase only for products in event_store_datas; other
    /// tabs send Shop_Purchase.
    /// </summary>
    public void Send_ShopUI_Purchase(bool buyAgain)
    {
        _isUpdate = false;

        NativeDebug.LogError("2_state  = " + _state);
        NativeDebug.LogError("2PayMentMechanism  = " + Table<GlobalTableData>.GetProperty("PayMentMechanism").Note);

        if (_state == LocalState.kRMB && Table<GlobalTableData>.GetProperty("PayMentMechanism").Note == 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Trial_NotOpen"));
            return;
        }

        if (_state != LocalState.kEvent)
        {
            // 큐브 or 바람
            if (_state == LocalState.kDraw
                || _state == LocalState.kSoulStone
                || _state == LocalState.kGem
                )
            {
                // Draw, SoulStone and Gem purchases need bag room according to
                // QuestManager.EnoughItemCntInBag(1, 1).
                if (QuestManager.Instance.EnoughItemCntInBag(1, 1) == false)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InventoryMaxTip_ClearUpBuy"));
                    return;
                }
            }
            CPacket packet = new CPacket();
            C2S_ShopUI_Purchase bsonData = new C2S_ShopUI_Purchase();
            bsonData.buy_again = (buyAgain);
            bsonData.id = (_activeProductData.ID);
            bsonData.isVerify = (false);
            packet.AddBsonPacket(bsonData, PacketType.Shop_Purchase);

            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
        else
        {
            if (_prShopUI != null && _prShopUI.event_store_datas != null && Array.Exists(_prShopUI.event_store_datas, data => data.id == _activeProductData.ID))
            {
                CPacket packet = new CPacket();
                C2S_ShopUI_EventPurchase bsonData = new C2S_ShopUI_EventPurchase();
                bsonData.buy_again = (buyAgain);
                bsonData.id = (_activeProductData.ID);
                bsonData.isVerify = (false);
                packet.AddBsonPacket(bsonData, PacketType.Event_Purchase);

                ClientSocket.Instance.SendPacketWaitRequest(packet);
            }
        }
    }

    /// <summary>
    /// Lets another screen buy a given row: it becomes the active product first, then is sent with
    /// buy_again false.
    /// </summary>
    public void Send_ShopUI_Purchase(StoreTableData storeData)
    {
        if (storeData != null)
        {
            _activeProductData = storeData;
            Send_ShopUI_Purchase(false);
        }
    }

    public void Recv_ShopUI_Purchase(CPacket packet)
    {
        if (packet != null)
        {
            _prShopUIPurchase = packet.GetBsonPacket<S2C_ShopUI_Purchase>();
            NativeDebug.LogError("Receive Packet Purchase OK.");
            _isUpdate = true;

            SetDataShopPurchase();
        }
        else
        {
            NativeDebug.LogError("Empty Receive Packet");
        }
    }


    private void Recv_ShopUI_EventPurchase(CPacket packet)
    {
        if (packet != null)
        {
            S2C_ShopUI_EventPurchase bson = packet.GetBsonPacket<S2C_ShopUI_EventPurchase>();
            // The event reply goes into the same field as a normal one, so SetDataShopPurchase
            // handles both.
            _prShopUIPurchase = bson;
            _isUpdate = true;

            SetDataShopPurchase();
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    #endregion

    /// <summary>
    /// Acts on the stored purchase reply. On success it may hand off to an inventory screen, adjust
    /// event limits, finish early for some event types, update the local buy count, show what was
    /// bought, then re-request data. On failure it shows a message chosen by the result code.
    /// </summary>
    public void SetDataShopPurchase()
    {
        if (_prShopUIPurchase != null)
        {
            Debug.Log("PurchaseResult : " + _prShopUIPurchase.result);

            // Result numbers with no branch below show nothing.
            PurchaseType result = (PurchaseType)_prShopUIPurchase.result;
            Debug.Log("PurchaseResult : Result");
            int buyItemCount = _prShopUIPurchase.count;
            Debug.Log("PurchaseResult : Count");
            ShopProduct[] buyItems = _prShopUIPurchase.buy_items;
            Debug.Log("PurchaseResult : buyItems");

            if (result == PurchaseType.kSuccess)
            {
                Debug.Log("PurchaseResult : Success");
                // Results are shown only when the item count matches the buy_items array;
                // otherwise only the DeleteCheck refresh and user info request below run.
                if (0 < buyItemCount && buyItemCount == buyItems.Length)
                {
                    Debug.Log("PurchaseResult : 0 < buyItemCount");
                    // A bought inventory extension goes to the open hero list or equipment list,
                    // and nothing else runs.
                    if (_activeProductData.BuyType == 1)
                    {
                        ItemTableData itemTableData = ItemTable.GetProperty(buyItems[0].table_id);

                        if (itemTableData != null && itemTableData.ItemType == ItemTypeEnum.kInventory)
                        {
                            if (HeroListUI.Instance != null && HeroListUI.Instance.gameObject.activeSelf)
                            {
                                HeroListUI.Instance.OnPurchaseExtendInventory();
                                return;
                            }
                            else if (HeroUIEquipList.Instance != null && HeroUIEquipList.Instance.gameObject.activeSelf)
                            {
                                HeroUIEquipList.Instance.OnPurchaseExtendInventory();
                                return;
                            }
                        }
                    }

                    if (LocalState.kEvent.Equals(_state) && buyItems[0] != null)
                    {
                        // FindIndex returns −1 for no match, and the range check skips it; a match
                        // lowers the local event limit by one.
                        int eventStoreIndex = Array.FindIndex(_prShopUI.event_store_datas, data => data.id == buyItems[0].table_id);

                        if (0 <= eventStoreIndex && eventStoreIndex < _prShopUI.event_store_datas.Length && _prShopUI.event_store_datas[eventStoreIndex] != null)
                        {
                            _prShopUI.event_store_datas[eventStoreIndex].BuyLimitCount--;
                        }
                    }

                    // Event type 1 shows the done message, closes the big popup, asks for shop
                    // info if the shop is active, refreshes user info and stops.
                    if (_prShopUIPurchase.event_type == 1)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));

                        if (BigSizeEventPopupUI.Instance.gameObject.activeSelf)
                        {
                            BigSizeEventPopupUI.Instance.OnClickExit();
                        }
                        if (Instance.gameObject.activeSelf)
                        {
                            Send_ShopUI();
                        }

                        if (UserInfo.Instance != null)
                        {
                            UserInfo.Instance.SendUserInfo(false);
                        }
                        return;
                    }
                    else if (_prShopUIPurchase.event_type == 3)
                    {
                        // Type 3 is like type 1 but also asks for the item inventory.
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));

                        ItemInven.Instance.Send_C2S_Item_Inven();

                        if (BigSizeEventPopupUI.Instance.gameObject.activeSelf)
                        {
                            BigSizeEventPopupUI.Instance.OnClickExit();
                        }
                        if (Instance.gameObject.activeSelf)
                        {
                            Send_ShopUI();
                        }
                        if (UserInfo.Instance != null)
                        {
                            UserInfo.Instance.SendUserInfo(false);
                        }
                        return;
                    }
                    else if (_prShopUIPurchase.event_type == 5)
                    {
                        // Types 5 and 6 refresh without a message and go on to the steps below.
                        ItemInven.Instance.Send_C2S_Item_Inven();

                        if (BigSizeEventPopupUI.Instance.gameObject.activeSelf)
                        {
                            BigSizeEventPopupUI.Instance.OnClickExit();
                        }
                        if (Instance.gameObject.activeSelf)
                        {
                            Send_ShopUI();
                        }
                        if (UserInfo.Instance != null)
                        {
                            UserInfo.Instance.SendUserInfo(false);
                        }
                    }
                    else if (_prShopUIPurchase.event_type == 6)
                    {
                        ItemInven.Instance.Send_C2S_Item_Inven();

                        if (BigSizeEventPopupUI.Instance.gameObject.activeSelf)
                        {
                            BigSizeEventPopupUI.Instance.OnClickExit();
                        }
                        if (Instance.gameObject.activeSelf)
                        {
                            Send_ShopUI();
                        }
                        if (UserInfo.Instance != null)
                        {
                            UserInfo.Instance.SendUserInfo(false);
                        }
                    }
                    else
                    if (_prShopUIPurchase.event_type == 2)
                    {
                        // Type 2 refreshes the inventory and user info but not shop info, then
                        // stops.
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));

                        ItemInven.Instance.Send_C2S_Item_Inven();

                        if (BigSizeEventPopupUI.Instance.gameObject.activeSelf)
                        {
                            BigSizeEventPopupUI.Instance.OnClickExit();
                        }
                        if (UserInfo.Instance != null)
                        {
                            UserInfo.Instance.SendUserInfo(false);
                        }
                        return;
                    }

                    // 구매횟수 리턴
                    if (Instance.gameObject.activeSelf && 0 < GetActiveProduct().BuyCount)
                    {
                        // Runs only with the shop active and a positive BuyCount: the stored
                        // buy_count goes up by one and the label shows what remains, e.g. BuyCount
                        // 5 after the third purchase → 2. A negative remainder leaves the label
                        // unchanged; with no override entry buyCount stays 0 and the label shows
                        // the full BuyCount.
                        int buyCount = 0;
                        for (int i = 0; i < _prShopUI.count; i++)
                        {
                            // 상품 데이터 테이블 아이디와 구매후 받은 아이디의 체크
                            if (GetActiveProduct().ID == _prShopUI.override_datas[i].id)
                            {
                                _prShopUI.override_datas[i].buy_count++;
                                buyCount = _prShopUI.override_datas[i].buy_count;
                            }
                        }
                        for (int i = 0; i < _slotObjList.Count; i++)
                        {
                            //구매횟수 클라이언트 확인 처리 잘못되었음에 대한 오류 처리
                            if (_slotObjList[i]._slotData.ID == GetActiveProduct().ID && GetActiveProduct().BuyCount - buyCount >= 0)
                            {
                                _slotObjList[i]._buyCountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), (GetActiveProduct().BuyCount - buyCount));
                            }
                        }

                    }

                    if (buyItemCount == 1)
                    {
                        int test_count = 0;
                        Debug.Log("buyItems Table_ID : " + buyItems[0].table_id);
                        Debug.Log("buyItems table_Type  : " + buyItems[0].table_type);
                        // table_type decides how a single result is shown: 2 hero, 3 item, 1 by
                        // the product's DirectionType; anything else shows the done message.
                        switch (buyItems[0].table_type)
                        {
                            case 2:
                                test_count = buyItems[0].table_id;
                                if (0 < test_count)
                                {
                                    HeroTableData heroTableData = HeroTable.GetProperty(test_count);

                                    FightRatioUI.Instance.SetPurchaseSuccess(heroTableData.Name);
                                    UnDisplayCharacterModel();
                                    if (HeroInven.Instance != null)
                                    {
                                        HeroInven.Instance.Send_C2S_Hero_Inven();
                                    }
                                }
                                break;
                            case 3:
                                test_count = buyItems[0].table_id;
                                if (0 < test_count)
                                {
                                    ItemTableData itemTableData = ItemTable.GetProperty(test_count);
                                    ItemTypeEnum itemType = itemTableData.ItemType;
                                    // The slots are hidden here, and UnDisplayCharacterModel right
                                    // after turns them back on and runs the post-purchase
                                    // refreshes.
                                    _slotRoot.gameObject.SetActive(false);

                                    FightRatioUI.Instance.SetPurchaseSuccess(itemTableData.Name);
                                    UnDisplayCharacterModel();
                                }
                                break;
                            case 1:
                                // DirectionType 0 shows the amount SellItemCount_1 + BonusCount,
                                // e.g. 1000 + 200 = "1,200" followed by the gold text for gold, or
                                // the formatted count text otherwise.
                                if (_activeProductData.DirectionType == 0)
                                {
                                    _slotRoot.gameObject.SetActive(false);
                                    int value = Instance.GetActiveProduct().SellItemCount_1 + Instance.GetActiveProduct().BonusCount;
                                    string str = string.Empty;

                                    if (ItemTable.GetProperty(_activeProductData.SellItemID_1).ItemType == ItemTypeEnum.kGold)
                                    {
                                        str = string.Format(value.ToString("N0") + InGameMessageTable.GetPropertyFromLanguage("AdvQuestClear_RandomBox_Gold"));
                                    }
                                    else
                                    {

                                        str = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroRandomeLvCount"), value);
                                    }

                                    FightRatioUI.Instance.SetPurchaseSuccess(str);
                                    UnDisplayCharacterModel();

                                    test_count = buyItems[0].table_id;

                                    if (0 < test_count)
                                    {
                                        ItemTableData tableDatat = ItemTable.GetProperty(test_count);

                                        if (tableDatat != null)
                                        {
                                            // Buying a PvP, siege or siege-mode item requests that
                                            // mode's info again.
                                            if (tableDatat.ItemType == ItemTypeEnum.kPvP && PvpTeamManager.Instance != null)
                                            {
                                                PvpTeamManager.Instance.Send_C2S_PvpInfo();
                                            }
                                            else if (tableDatat.ItemType == ItemTypeEnum.kSiege && TownInfo.Instance != null)
                                            {
                                                TownInfo.Instance.Send_C2S_Town_Battle_Info();
                                            }
                                            else if (tableDatat.ItemType == ItemTypeEnum.kSiegeMode && PvpArenaManager.Instance != null)
                                            {
                                                PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();
                                            }
                                        }
                                    }
                                }
                                else if (_activeProductData.DirectionType == 3 || _activeProductData.DirectionType == 5)
                                {
                                    // DirectionType 3 and 5 show the item through CommonUI stage 2
                                    // and call UnDisplayCharacterModel back by name when that
                                    // display closes.
                                    test_count = buyItems[0].table_id;
                                    if (0 < test_count)
                                    {
                                        ItemTableData itemData = ItemTable.GetProperty(test_count);

                                        _slotRoot.gameObject.SetActive(false);

                                        // Switching an already active stage off and on again runs
                                        // its OnDisable and OnEnable again.
                                        if (CommonUI.Instance._stages[2].gameObject.activeSelf)
                                        {
                                            CommonUI.Instance._stages[2].gameObject.SetActive(false);
                                            CommonUI.Instance._stages[2].gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            CommonUI.Instance._stages[2].gameObject.SetActive(true);
                                        }

                                        CommonUI.Instance.DisPlayForSerineBox(itemData.AtlasType, itemData.IconID, itemData.Name, itemData.Grade, buyItems[0].quality, itemData.ItemType, this, "UnDisplayCharacterModel");

                                        if (CommonUI.Instance._materialItemCount != null)
                                        {
                                            CommonUI.Instance._materialItemCount.gameObject.SetActive(true);
                                            // The received-count label is placed below the item at
                                            // y −110.
                                            CommonUI.Instance._materialItemCount.transform.localPosition = new Vector3(0f, -110f, 0f);
                                            CommonUI.Instance._materialItemCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_txtShopMaterialItemCountUI"), buyItems[0].count);
                                        }
                                    }
                                }
                                break;
                            default:
                                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));
                                break;
                        }
                    }
                    else if (0 < buyItemCount)
                    {
                        // Several items are shown as a package; heroes and items also refresh
                        // their inventories, while table_type 1 shows nothing.
                        switch (buyItems[0].table_type)
                        {
                            case 2:
                                DisplayPackageHero(buyItems);

                                if (HeroInven.Instance != null)
                                {
                                    HeroInven.Instance.Send_C2S_Hero_Inven();
                                }
                                break;
                            case 3:
                                DisplayPackageItem(buyItems);
                                if (ItemInven.Instance != null)
                                {
                                    ItemInven.Instance.Send_C2S_Item_Inven();
                                }
                                break;
                            case 1:
                                break;
                            default:
                                break;
                        }
                    }
                }

                //3001~~3006, 3201, 3202
                if (GetActiveProduct().DeleteCheck == 1)
                {
                    // DeleteCheck 1 products re-request shop info after any successful purchase,
                    // even when the result was not shown.
                    Send_ShopUI();
                }

                // User info is refreshed so currency counters follow the purchase.
                if (UserInfo.Instance != null)
                {
                    UserInfo.Instance.SendUserInfo(false);
                }
            }
            else
            {
                if (result == PurchaseType.kNotEnoughMoney)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_ShopUI_PurchaseFail_kNotEnoughMoney"));
                }
                else if (result == PurchaseType.kEventOverDue)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_ShopUI_PurchaseFail_kEventOverDue"));
                }
                else if (result == PurchaseType.kPurchaseFail)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_ShopUI_PurchaseFail_kPurchaseFail"));
                }
                else if (result == PurchaseType.kBuyCountOver)
                {
                    // SellType 3 and above are the VIP-limited types in CheckBuyCount, so they get
                    // the VIP message.
                    if (_activeProductData.SellType >= 3)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuyCountVipOver"));
                    }
                    else
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuyCountOver"));
                    }
                }
                else if (result == PurchaseType.kInvenOver)
                {
                    // Hero-inventory message for 9003, 9004 and 1001–1018, item-inventory message
                    // for 1061 and 1062; other IDs show nothing.
                    if (_activeProductData.ID == 9003 || _activeProductData.ID == 9004 || (_activeProductData.ID >= 1001 && _activeProductData.ID <= 1018))
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopHeroInvenOver"));
                    }
                    else if (_activeProductData.ID == 1061 || _activeProductData.ID == 1062)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopItemInvenOver"));
                    }
                }
                else if (result == PurchaseType.kUnique)
                {
                }
                else if (result == PurchaseType.kCoolTime)
                {
                    // The remaining time comes from _productRealCoolTime, formatted by
                    // GameUtil.GetTimeString.
                    if (_productRealCoolTime.ContainsKey(GetActiveProduct().ID))
                    {
                        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitCoolTime"), GameUtil.GetTimeString(_productRealCoolTime[GetActiveProduct().ID])));
                    }
                    else
                    {
                        MessageBoxUI.Instance.PushMessageBox("err");
                    }
                }
                else if (result == PurchaseType.kHacking)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUIInAppResultkHacking"));
                }
                else if (result == PurchaseType.kMonthLimitTime)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Result_Month_Limit"));
                }
            }
        }
        else
        {
            Debug.Log("Null packet : [ShopUIPurchase]");
        }
    }

    /// <summary>
    /// 보하, 보장 DIsplay
    /// </summary>
    public void DisplayPackageHero(ShopProduct[] buyItems)
    {
        // CommonUI shows the heroes and later calls UnDisplayCharacterModel on this object by
        // name.
        _slotRoot.gameObject.SetActive(false);
        CommonUI.Instance.DisplayPackageHero(this, buyItems, "UnDisplayCharacterModel");
    }

    /// <summary>
    /// 아보큐브, 얼라 큐브 Display
    /// </summary>
    public void DisplayPackageItem(ShopProduct[] buyItems)
    {
        _slotRoot.gameObject.SetActive(false);
        CommonUI.Instance.DisplayPackageItem(this, buyItems, "UnDisplayCharacterModel");
    }

    /// <summary>
    /// Shows a hero model through CommonUI with the same close callback; without a CommonUI
    /// instance nothing happens.
    /// </summary>
    public void DisplayCharacterModel(string dataCode, string title, string name, int grade)
    {
        if (CommonUI.Instance != null)
        {
            _slotRoot.gameObject.SetActive(false);
            CommonUI.Instance.DisplayCharacterModel(dataCode, title, name, grade, this, "UnDisplayCharacterModel");
            CommonUI.Instance.TurnOffLight();
        }
    }

    /// <summary>
    /// Close callback of every result display: hides CommonUI, shows the slots again, then
    /// refreshes. A BuyType 1 product that has reached its BuyCount gets its slot marked full and a
    /// shop info request, and returns before the cooldown step.
    /// </summary>
    public void UnDisplayCharacterModel()
    {
        CommonUI.Instance.Hide();
        _slotRoot.gameObject.SetActive(true);

        if (_activeProductData.BuyType == 1)
        {
            // Needs the shop info reply; compares stored buy_count with the table's BuyCount.
            for (int i = 0; i < Instance._prShopUI.override_datas.Length; i++)
            {
                if (Instance._prShopUI.override_datas[i].id == _activeProductData.ID && Instance._prShopUI.override_datas[i].buy_count >= _activeProductData.BuyCount)
                {
                    for (int j = 0; j < _slotObjList.Count; j++)
                    {
                        if (_slotObjList[j]._slotData.ID == _activeProductData.ID)
                        {

                            _slotObjList[j]._iconPriceType.gameObject.SetActive(false);
                            _slotObjList[j]._label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("ShopUI_BuyCount_Full");
                            Send_ShopUI();
                            return;
                        }
                    }
                }
            }
        }

        // A positive cool_time in the reply asks for shop info and records the cooldown under the
        // product ID.
        if (_prShopUIPurchase != null && _prShopUIPurchase.cool_time > 0)
        {
            Send_ShopUI();
            if (_buyCoolTimeItem.ContainsKey(GetActiveProduct().ID))
            {
                // Remove followed by Add replaces an existing entry.
                _buyCoolTimeItem.Remove(GetActiveProduct().ID);
                _buyCoolTimeItem.Add(GetActiveProduct().ID, _prShopUIPurchase.cool_time);
            }
            else
            {
                _buyCoolTimeItem.Add(GetActiveProduct().ID, _prShopUIPurchase.cool_time);
            }
        }

        // BuyType 2 products ask for shop info each time a result display closes.
        if (_activeProductData.BuyType == 2)
        {
            Send_ShopUI();
        }
    }

    /// <summary>
    /// Puts back the alpha saved in Awake; does nothing when no background is set.
    /// </summary>
    private void RestoreBacgroundAlpha()
    {
        if (_background != null)
        {
            if (_background.alpha != _backgroundAlpha)
            {
                _background.alpha = _backgroundAlpha;
            }
        }
    }

    public void FillBackgroundAlpha()
    {
        if (_background != null)
        {
            _background.alpha = 1f;
        }
    }

    public StoreTableData GetActiveProduct()
    {
        return _activeProductData;
    }

    /// <summary>
    /// The localised "Shop" text unless the active product has a name.
    /// </summary>
    public string GetActiveTopInfo()
    {
        string topInfo = InGameMessageTable.GetPropertyFromLanguage("Shop");

        if (_activeProductData != null && !string.IsNullOrEmpty(_activeProductData.Name))
        {
            topInfo = _activeProductData.Name;
        }

        return topInfo;
    }

    /// <summary>
    /// Slides the panel to x 1000 over 0.5 s; BackTweenMove slides it back to the origin.
    /// </summary>
    public void StartTweenMove(GameObject _movePanel)
    {
        if (_movePanel != null)
        {
            TweenPosition.Begin(_movePanel, 0.5f, new Vector3(1000f, 0f, 0f));
        }
    }

    public void BackTweenMove(GameObject _movePanel)
    {
        if (_movePanel != null)
        {
            TweenPosition.Begin(_movePanel, 0.5f, new Vector3(0f, 0f, 0f));
        }
    }

    /// <summary>
    /// 상점버튼 골드아이콘
    /// </summary>
    public void OnClickTopGoldButton()
    {
        // Quest gate used by every shop shortcut: the quest ID is the global "ShopButton_Disable"
        // note. If the player has no info for that quest and the quest exists in the table, an
        // unlock message is shown and the shop stays closed; if the table has no such quest, the
        // shop opens.
        QuestInfo quest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
        if (quest == null)
        {
            QuestTableData questTable = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
            if (questTable != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTable.name));
                return;
            }
        }

        TownLobbyUI.Instance.OnClickShopButton();

        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // _subState makes Show reopen this tab when it next runs, and WaitOnClickTab ticks the
        // gold toggle once shop data arrives.
        _subState = LocalState.kGold;

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kGold);
    }

    /// <summary>
    /// 상점버튼 보석아이콘
    /// </summary>
    public void OnClickGemButton()
    {

        QuestInfo quest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
        if (quest == null)
        {
            QuestTableData questTable = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
            if (questTable != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTable.name));
                return;
            }
        }

        TownLobbyUI.Instance.OnClickShopButton();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        _subState = LocalState.kGem;

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kGem);
    }
    //유료상점 -- 7.0 교체
    public void OnClickUpstarShop7()
    {

        QuestInfo quest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
        if (quest == null)
        {
            QuestTableData questTable = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
            if (questTable != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTable.name));
                return;
            }
        }

        TownLobbyUI.Instance.OnClickShopButton();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        // WaitOnClickTab ticks no toggle for kDraw, so this tab is opened only by Show through
        // _subState.
        _subState = LocalState.kDraw;

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kDraw);
    }

    /// <summary>
    /// 상점버튼 다이아아이콘
    /// </summary>
    public void OnClickTopJewelButton()
    {
        QuestInfo quest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
        if (quest == null)
        {
            QuestTableData questTable = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
            if (questTable != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTable.name));
                return;
            }
        }

        // Unlike the other shortcuts, this one also shows the slot list and closes an open
        // CommonUI, and in draw-skip mode it neither remembers a tab nor starts the coroutine.
        TownLobbyUI.Instance.OnClickShopButton();

        Instance._slotRoot.gameObject.SetActive(true);

        if (CommonUI.Instance.gameObject.activeSelf)
        {
            CommonUI.Instance.Hide();
        }

        if (!isDrawSkip)
        {
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }

            // The gem shortcut opens the RMB tab.
            _subState = LocalState.kRMB;

            StopCoroutine("WaitOnClickTab");
            StartCoroutine("WaitOnClickTab", LocalState.kRMB);
        }
    }

    /// <summary>
    /// 상점버튼 열쇠아이콘
    /// </summary>
    public void OnClickTopKeyButton()
    {
        QuestInfo quest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
        if (quest == null)
        {
            QuestTableData questTable = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
            if (questTable != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTable.name));
                return;
            }
        }

        TownLobbyUI.Instance.OnClickShopButton();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        _subState = LocalState.kKey;

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kKey);
    }

    /// <summary>
    /// 상점버튼 뽑기아이콘
    /// </summary>
    public void OnClickTopDrawButton()
    {
        QuestInfo quest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
        if (quest == null)
        {
            QuestTableData questTable = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
            if (questTable != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTable.name));
                return;
            }
        }

        TownLobbyUI.Instance.OnClickShopButton();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        _subState = LocalState.kSoulStone;

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kSoulStone);
    }

    /// <summary>
    /// 상점버튼 보호창 아이콘
    /// </summary>
    public void OnClickTopProtectiveButton()
    {
        QuestInfo quest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
        if (quest == null)
        {
            QuestTableData questTable = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
            if (questTable != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTable.name));
                return;
            }
        }

        TownLobbyUI.Instance.OnClickShopButton();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        _subState = LocalState.kEtc;

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kEtc);
    }

    /// <summary>
    /// BoxSelfsetting UI에서 호출하여 해당 인벤UI로 이동시키는 메서드이다
    /// </summary>
    public void Get_infoList()
    {
        // Opens the SoulStone tab without the quest gate or the lobby call, so it depends on shop
        // data arriving or having already arrived.
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        _subState = LocalState.kSoulStone;

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kSoulStone);
    }

    //카드구매 실패시 젬구매 화면으로 이동 (탭이동)
    public void BuyGold()
    {
        // Targets of the "BuyGold" and "BuyGem" message box callbacks in OnClickProduct; each
        // forwards to a shortcut, so BuyGem opens the RMB tab.
        OnClickTopGoldButton();
    }
    public void BuyGem()
    {
        OnClickTopJewelButton();
    }
    public void BuyKey()
    {
        OnClickTopKeyButton();
    }
    public void BuyDraw()
    {
        OnClickTopDrawButton();
    }

    //이벤트상점
    public void BuyEventShop()
    {
        // Opens the event tab without the quest gate.
        TownLobbyUI.Instance.OnClickShopButton();
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        _subState = LocalState.kEvent;

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kEvent);
    }

    /// <summary>
    /// Waits for shop data, polling _isUpdate every 0.1 s, then closes CommonUI, shows the slots
    /// and ticks the toggle of the requested tab. Its OnClickTab handler does the switch. Unity
    /// stops the coroutine if the panel is deactivated first.
    /// </summary>
    private IEnumerator WaitOnClickTab(LocalState tabState)
    {
        while (!_isUpdate)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
        {
            CommonUI.Instance.OnClickCloseButton();
        }

        if (_slotRoot != null && !_slotRoot.gameObject.activeSelf)
        {
            _slotRoot.gameObject.SetActive(true);
        }
        // Cleared before the toggle changes so the Draw handler will not skip.
        _isFirstShow = false;

        switch (tabState)
        {
            case LocalState.kGold:
                _toggles[1].value = true;
                break;
            case LocalState.kSoulStone:
                _toggles[2].value = true;
                break;
            case LocalState.kGem:
                _toggles[5].value = true;
                break;
            case LocalState.kKey:
                _toggles[3].value = true;
                break;
            case LocalState.kRMB:
                _toggles[0].value = true;
                break;
            case LocalState.kEvent:
                _toggles[7].value = true;
                break;
            case LocalState.kDraw:
                break;
            case LocalState.kEtc:
                _toggles[4].value = true;
                break;
        }
    }

    /// <summary>
    /// Closes the friend panel, keeps the chosen friend and asks for confirmation; confirming runs
    /// ShopUI_Present_InApp by name. A null friend ends here with a log.
    /// </summary>
    public void OnClickSendPresent(FriendInfo friendInfo)
    {
        ShopUIPresentPanel.Instance.Hide();
        StoreTableData item = GetActiveProduct();
        if (friendInfo != null)
        {
            Debug.Log("friendInfo_userid : " + friendInfo.user_uid);
            sendFriendInfo = friendInfo;
        }
        else
        {
            Debug.Log("friendData Null!!");
            return;
        }

        if (item != null)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISendPresent"), friendInfo.nickname, item.name), this.gameObject, "ShopUI_Present_InApp",
                InGameMessageTable.GetPropertyFromLanguage("CommonUI_OK_Button2"));
        }
        else
        {
            Debug.Log("Product Data Null!!");
        }
    }

    public void OnClickSearchFriend()
    {
        Send_ShopUI_FriendFind();
    }

    /// <summary>
    /// Jewel amount sent with a present for products 3007–3012; every other ID gives 0.
    /// </summary>
    public int getJewelCount(int productId)
    {
        switch (productId)
        {
            case 3007: return 27;
            case 3008: return 45;
            case 3009: return 90;
            case 3010: return 300;
            case 3011: return 520;
            case 3012: return 1100;
            default: return 0;
        }
    }

    public void ShopUI_Present_InApp()
    {
        // A present is a real-money product: the platform store takes the payment, and its paid
        // callback (PlatformAction.BuyProductCB) sends the present.
        PlatformContext.Instance.BuyProduct(_activeProductData.name, _activeProductData.id.ToString(), _activeProductData.CashDollar.ToString(), _activeProductData.ToolTip, _activeProductData.IosGoodID, 0, true);
    }

    public void Send_ShopUI_Present()
    {
        // Without a chosen friend (a purchase for the player), nothing is sent.
        if (sendFriendInfo != null)
        {
            // The friend is cleared after sending, so each confirmation sends at most one present.
            _isUpdate = false;
            CPacket packet = new CPacket();
            C2S_ShopUI_Present bsonData = new C2S_ShopUI_Present();
            bsonData.to_user_uid = (sendFriendInfo.user_uid);
            Debug.Log("to_user_id : " + sendFriendInfo.user_uid);
            Debug.Log("jewel count : " + getJewelCount(_activeProductData.ID));
            bsonData.jewel_count = (getJewelCount(_activeProductData.ID));
            packet.AddBsonPacket(bsonData, PacketType.Shop_Present);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
            sendFriendInfo = null;
        }
        else
        {
            Debug.Log("sednFriendInfo Data Null");
        }
    }

    public void Recv_ShopUI_Present(CPacket packet)
    {
        if (packet != null)
        {
            _prShopUIPresent = packet.GetBsonPacket<S2C_ShopUI_Present>();
            _isUpdate = true;

            // Result values other than these three show nothing.
            switch ((ShopUI_Present_Result)_prShopUIPresent.result)
            {
                case ShopUI_Present_Result.kSuccess:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Present_Result_kSuccess"));
                    break;
                case ShopUI_Present_Result.kNotFoundFriend:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Present_Result_kNotFoundFriend"));
                    break;
                case ShopUI_Present_Result.kUnkownErr:
                    MessageBoxUI.Instance.PushMessageBox("Unknown Server Err");
                    break;
            }
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// An empty search box, or one still showing the placeholder text, closes the panel and shows a
    /// failure message instead of searching.
    /// </summary>
    public void Send_ShopUI_FriendFind()
    {
        if (string.IsNullOrEmpty(ShopUIPresentPanel.Instance._inputField.GetComponentInChildren<UILabel>().text) ||
            ShopUIPresentPanel.Instance._inputField.GetComponentInChildren<UILabel>().text == InGameMessageTable.GetPropertyFromLanguage("ShopUiSearchText"))
        {
            ShopUIPresentPanel.Instance.Hide();
            MessageBoxUI.Instance.PushMessageBox("ShopUISearchFail");
            return;
        }

        _isUpdate = false;
        CPacket packet = new CPacket();
        C2S_FriendFind bsonData = new C2S_FriendFind();
        bsonData.nickname = (ShopUIPresentPanel.Instance._inputField.GetComponentInChildren<UILabel>().text);
        packet.AddBsonPacket(bsonData, PacketType.Friend_Find);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void Recv_ShopUI_FriendFind(CPacket packet)
    {
        if (packet != null)
        {
            ShopUIPresentPanel.Instance.Hide();
            _prShopUISearchFriend = packet.GetBsonPacket<S2C_FriendFind>();
            _isUpdate = true;
            Debug.Log("result: " + _prShopUISearchFriend.result);
            // A found friend, or one already on the list, goes straight to the present
            // confirmation.
            switch ((FriendFindResult)_prShopUISearchFriend.result)
            {
                case FriendFindResult.kSuccess:
                case FriendFindResult.kAlreadyFriend:
                    OnClickSendPresent(_prShopUISearchFriend.friend_data);
                    break;
                case FriendFindResult.kNotFound:
                    MessageBoxUI.Instance.PushMessageBox("ShopUISearchFail");
                    break;
                case FriendFindResult.kUnKnownErr:
                    MessageBoxUI.Instance.PushMessageBox("Unknown Server Err");
                    break;
            }
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// Refreshes all four counters from UserInfo, the item inventory and the login result.
    /// </summary>
    public void UpdateTopInfo()
    {
        UpdateGemLabel();
        UpdateGoldLabel();
        UpdatePointLabel();
        UpdateVipLabel();
    }

    public void UpdateGemLabel()
    {
        // Above 100,000 gems the count is shown in thousands, truncated: 123,456 → "123K"; exactly
        // 100,000 shows "100,000".
        if (UserInfo.Instance.UserInfoData.gem > 100000)
        {
            _lblGemCount.text = string.Format("{0}K", UserInfo.Instance.UserInfoData.gem / 1000);
        }
        else
        {
            _lblGemCount.text = UserInfo.Instance.UserInfoData.gem.ToString("N0");
        }
    }

    /// <summary>
    /// This label shows honor_point.
    /// </summary>
    public void UpdateGoldLabel()
    {
        _lblGoldCount.text = UserInfo.Instance.UserInfoData.honor_point.ToString("N0");
    }

    /// <summary>
    /// Shows how many items with table ID 3201 the inventory holds.
    /// </summary>
    public void UpdatePointLabel()
    {
        var PointID = ItemInven.Instance.GetItemCountByTableID(3201);

        _lblPointCount.text = PointID.ToString();
    }

    public void UpdateVipLabel()
    {
        _lblVipCount.text = string.Format("{0}", ClientSocket.Instance._loginResult.rmb.ToString("N0"));
    }

    /// <summary>
    /// 이벤트상점 ID값을 기준으로 상점정보 뽑아오기
    /// </summary>
    /// <param name="id"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool GetEventShopDataFromID(int id, out EventStoreTableData data)
    {
        // Returns the first non-null event row with this ID; needs _prShopUI, and data is null
        // when there is no match.
        if (_prShopUI.event_store_datas != null && 0 < _prShopUI.event_store_datas.Length)
        {
            for (int i = 0; i < _prShopUI.event_store_datas.Length; i++)
            {
                if (_prShopUI.event_store_datas[i] != null && _prShopUI.event_store_datas[i].id == id)
                {
                    data = _prShopUI.event_store_datas[i];
                    return true;
                }
            }
        }

        data = null;
        return false;
    }

    private void IsOpenEventShop()
    {
        // kEvent − 10 = 7, the event tab's toggle index.
        int eventTab = (int)LocalState.kEvent - 10;

        // The event toggle is shown while the event-shop event is active and hidden otherwise;
        // missing toggles are skipped.
        if (UserInfo.Instance != null && UserInfo.Instance.IsActiveEvent(EventID.kEventShop) && _toggles != null && eventTab < _toggles.Length && _toggles[eventTab] != null)
        {
            if (!_toggles[eventTab].gameObject.activeSelf)
            {
                _toggles[eventTab].gameObject.SetActive(true);
            }
            return;
        }

        if (_toggles != null && eventTab < _toggles.Length && _toggles[eventTab] != null)
        {
            if (_toggles[eventTab].gameObject.activeSelf)
            {
                _toggles[eventTab].gameObject.SetActive(false);
            }
            return;
        }
    }

    /// <summary>
    /// Keeps the first inventory item with table ID 8801 as the held month package, or clears both
    /// fields when there is none.
    /// </summary>
    public void CheckMonthPackage()
    {
        for (int i = 0; i < ItemInven.Instance.ItemInvenData.item.Count; i++)
        {
            if (ItemInven.Instance.ItemInvenData.item[i].item_table_id == 8801)
            {
                _isBuyMonthPackage = true;
                _tempMonthPackageItem = ItemInven.Instance.ItemInvenData.item[i];
                return;
            }
        }

        _isBuyMonthPackage = false;
        _tempMonthPackageItem = null;
    }


    public bool PrcMonthPackageBuy()
    {
        if (_tempMonthPackageItem != null)
        {
            // expire_time is read as seconds, and Days is whole days rounded down: 3 days 23 hours
            // → 3.
            TimeSpan cTimeSpan = TimeSpan.FromSeconds(_tempMonthPackageItem.expire_time);
            int day = cTimeSpan.Days;

            // Repurchase is allowed at 3 or fewer whole days left, or when no package is held.
            if (day <= 3)
                return true;
            else
                return false;
        }
        return true;
    }



    private void SaveProductBuyData()
    {
    }

    /// <summary>
    /// Shows the shop's top-info button and TopInfoUI if hidden; ShopTopInfoOff hides both.
    /// </summary>
    public void ShopTopInfoOn()
    {
        if (_btnTopInfo != null && !_btnTopInfo.gameObject.activeSelf)
        {
            _btnTopInfo.gameObject.SetActive(true);
        }

        if (TopInfoUI.Instance != null && !TopInfoUI.Instance.gameObject.activeSelf)
        {
            TopInfoUI.Instance.gameObject.SetActive(true);
        }
    }

    public void ShopTopInfoOff()
    {
        if (_btnTopInfo != null && _btnTopInfo.gameObject.activeSelf)
        {
            _btnTopInfo.gameObject.SetActive(false);
        }

        if (TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf)
        {
            TopInfoUI.Instance.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Changes only _state; stages, slots and _subState stay as they are.
    /// </summary>
    public void SetExtendInventoryState()
    {
        _state = LocalState.kMain;
    }

    /// <summary>
    /// Counts products 6002–6004 that are unlocked and, for 6002, not sold out. With cooldown data,
    /// each counts once in CashRange and adds nothing to SpriteRange unless its cooldown has ended;
    /// without cooldown data, each adds one to SpriteRange. E.g. 6003 unlocked with cool_time 0 →
    /// CashRange 1, SpriteRange −1 + 1 = 0, total 1.
    /// </summary>
    public void SetShopSign()
    {
        int SpriteRange = 0;
        int CashRange = 0;
        foreach (ShopOverrideData target in Instance._prShopUI.override_datas)
        {
            switch (target.id)
            {
                case 6002:
                    StoreTableData temp = Array.Find<StoreTableData>(Table<StoreTableData>.DataList, rsh => rsh.ID == target.id);

                    // 6002 is skipped when bought up to its BuyCount or still locked by its
                    // OpenTypeNote quest.
                    if (target.buy_count == temp.BuyCount || UserInfo.Instance.UserInfoData.adv_clear_index < temp.OpenTypeNote)
                        break;
                    else
                    {
                        if (Instance._prShopUI.cooltime_datas.Length != 0)
                        {
                            CashRange++;
                            foreach (ShopCoolTimeData target2 in Instance._prShopUI.cooltime_datas)
                            {
                                if (target.id == target2.id)
                                {
                                    SpriteRange--;
                                    if (UserInfo.Instance.UserInfoData.adv_clear_index >= temp.OpenTypeNote && target2.cool_time <= 0)
                                        SpriteRange++;
                                }
                            }
                        }
                        else
                            SpriteRange++;
                    }
                    break;
                case 6003:
                case 6004:
                    StoreTableData temp2 = Array.Find<StoreTableData>(Table<StoreTableData>.DataList, rsh => rsh.ID == target.id);
                    if (UserInfo.Instance.UserInfoData.adv_clear_index < temp2.OpenTypeNote)
                        break;
                    else
                    {
                        if (Instance._prShopUI.cooltime_datas.Length != 0)
                        {
                            CashRange++;
                            foreach (ShopCoolTimeData target2 in Instance._prShopUI.cooltime_datas)
                            {
                                if (target.id == target2.id)
                                {
                                    SpriteRange--;
                                    if (UserInfo.Instance.UserInfoData.adv_clear_index >= temp2.OpenTypeNote && target2.cool_time <= 0)
                                        SpriteRange++;
                                }
                            }
                        }
                        else
                            SpriteRange++;
                    }
                    break;
            }
        }
        SpriteRange += CashRange;
    }

    /// <summary>
    /// Asks the server to extend the inventory; Recv_S2C_Inventory_Extend handles the answer.
    /// </summary>
    public void Send_C2S_Inventory_Extend()
    {
        CPacket packet = new CPacket();
        C2S_Inventory_Extend bsonData = new C2S_Inventory_Extend();

        packet.AddBsonPacket(bsonData, PacketType.Inventory_Extend);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// Result 0 goes to the open hero list or equipment list; if neither is open, the local
    /// InvenTimes goes up by one. Results 1 and 2 are only logged.
    /// </summary>
    public void Recv_S2C_Inventory_Extend(CPacket packet)
    {
        S2C_Inventory_Extend bson = packet.GetBsonPacket<S2C_Inventory_Extend>();
        if (bson.result == 0)
        {
            if (HeroListUI.Instance != null && HeroListUI.Instance.gameObject.activeSelf)
            {
                HeroListUI.Instance.OnPurchaseExtendInventory();
                return;
            }
            else if (HeroUIEquipList.Instance != null && HeroUIEquipList.Instance.gameObject.activeSelf)
            {
                HeroUIEquipList.Instance.OnPurchaseExtendInventory();
                return;
            }
            UserInfo.Instance.UserInfoData.accountInfo.InvenTimes = UserInfo.Instance.UserInfoData.accountInfo.InvenTimes + 1;
        }
        else if (bson.result == 1)
        {
            NativeDebug.LogError("buy times is max");
        }
        else if (bson.result == 2)
        {
            NativeDebug.LogError("gem isn't enough");
        }
    }

    /// <summary>
    /// Times this product has been bought according to the latest shop info; 0 with no shop data or
    /// no override entry. OnClickProduct uses it to raise the price per purchase.
    /// </summary>
    public int GetItemBuyTimes(int storeid)
    {
        if (_prShopUI != null)
        {
            ShopOverrideData data = Array.Find<ShopOverrideData>(_prShopUI.override_datas, rsh => rsh.id == storeid);
            if (data != null)
                return data.buy_count;
        }
        return 0;
    }
}
