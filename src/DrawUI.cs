/*
 * Runs a shop screen as a single MonoBehaviour. It asks the server for shop info and builds a
 * scrolling list of product slots from the store table, filtered by tab and by the player's quest
 * chapter. It then carries each purchase through price and currency checks, confirmation popups,
 * the purchase packet and the result display. Send_ShopUI takes the packet handlers over from
 * ShopUI and sends the request. Recv_ShopUI stores the reply in _prShopUI and calls Show, which
 * opens the last tab through SwitchState. OnClickProduct prices the clicked product, checks the
 * player's currency and opens a confirm popup or sends the purchase. Recv_ShopUI_Purchase passes
 * the reply to SetDataShopPurchase, which shows the result through CommonUI and is called back
 * through UnDisplayCharacterModel. Several callbacks are handed to other screens as method-name
 * strings, so those public method names are matched by text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DrawUI : MonoBehaviour {
    /// <summary>
    /// Singleton reference set by the first Awake; any later copy destroys its own GameObject, so
    /// other screens and this class itself reach the live instance through this field.
    /// </summary>
    public static DrawUI Instance;

    /// <summary>
    /// Current stage or tab. Show first sets it to kMain through SwitchStage and then overwrites it
    /// with the tab chosen by SwitchState. The purchase code checks it for kDraw and kEvent to pick
    /// the bag check and the event-shop path.
    /// </summary>
    private LocalState _state;
    /// <summary>
    /// Last tab chosen by SwitchState, reused by Show to reopen the same tab. It keeps the enum
    /// default kUnknown until a tab is first chosen, and Show turns that into kDraw.
    /// </summary>
    private LocalState _subState;

    /// <summary>
    /// Stage roots of this screen: SwitchStage(kMain) activates only index 0, while
    /// SwitchStage(kClose) deactivates every entry.
    /// </summary>
    public GameObject[] _stages;

    private bool _isFirstShow = true;
    /// <summary>
    /// Request/response flag: cleared when a shop, purchase, present or friend-search request is
    /// sent and set when its reply is handled. WaitOnClickTab polls it every 0.1 seconds.
    /// </summary>
    private bool _isUpdate;

    public UITable _slotRoot;
    public GameObject _slotPrefab;
    public SpringPosition _springPosition;
    public UIDraggableCamera _draggableCamera;

    /// <summary>
    /// Pool of slot objects under _slotRoot. CreateSlotObject only adds to it and ClearSlotObject
    /// only hides its entries, so it can hold more objects than the current tab has products; entry
    /// i shows _slotDataList[i].
    /// </summary>
    private List<DrawUISlot> _slotObjList = new List<DrawUISlot>();

    /// <summary>
    /// Products of the tab now shown, rebuilt from scratch by every accepted SwitchState call;
    /// OnClickProduct looks up clicked IDs here.
    /// </summary>
    public List<StoreTableData> _slotDataList = new List<StoreTableData>();
    /// <summary>
    /// Store entries whose ChapterCheck equals the chapter derived from the player's quest
    /// progress; SwitchState puts them ahead of the regular draw-tab entries.
    /// </summary>
    private List<StoreTableData> _storeChapterList = new List<StoreTableData>();
    /// <summary>
    /// Store table rows that SwitchState filters; Start sorts this list by Position, so slot order
    /// follows Position.
    /// </summary>
    public List<StoreTableData> _storeTableDatas = Table<StoreTableData>.TableList;
    /// <summary>
    /// Latest shop info reply, null until Recv_ShopUI first stores one. Recv_ShopUI replaces a null
    /// normal_event or cooltime_datas with an empty array, so SetupSlotObject can read Length on
    /// both.
    /// </summary>
    public S2C_ShopUI _prShopUI;
    /// <summary>
    /// Latest purchase reply. Both the normal and the event purchase handlers write it; Show clears
    /// it through PrepareVariable, and UnDisplayCharacterModel reads its cool_time.
    /// </summary>
    public S2C_ShopUI_Purchase _prShopUIPurchase;
    private S2C_ShopUI_Present _prShopUIPresent;
    private S2C_FriendFind _prShopUISearchFriend;
    public UISprite _background;
    /// <summary>
    /// Background alpha captured in Awake, so RestoreBacgroundAlpha can undo FillBackgroundAlpha's
    /// full opacity.
    /// </summary>
    private float _backgroundAlpha;
    
    /// <summary>
    /// Friend picker shown by OnClickProduct for cash products with StateType 1, once the player's
    /// friend list is loaded.
    /// </summary>
    public GameObject _presentFriendList;

    public UILabel _lblGoldCount;
    public UILabel _lblGemCount;
    public UILabel _lblPointCount;
    public UILabel _lblVipCount;

    public UILabel _static_Label_Event_Date;
    public UILabel _label_Event_Date;

    /// <summary>
    /// True only while the slots come from the server's event_store_datas; each slot receives it in
    /// Setup.
    /// </summary>
    private bool _isEventStore;
    public UIButton _btnTopInfo;

    /// <summary>
    /// Set on every Show by CheckMonthPackage: true when the inventory holds the item it looks for,
    /// with that item kept in _tempMonthPackageItem for PrcMonthPackageBuy.
    /// </summary>
    public bool _isBuyMonthPackage;
    public ItemInfo _tempMonthPackageItem;
    public DrawUISlot ActiveShopSlot;

    public int _shopNewSignTimes;
    /// <summary>
    /// True when SwitchState reopens the tab that was already current. SlotReposition then keeps
    /// the scroll position once and clears the flag, so the list does not jump back to its start.
    /// </summary>
    public bool IsPurchaseSameState;

    /// <summary>
    /// Product the player last clicked. It starts as an empty instance rather than null;
    /// OnClickProduct(-1), the purchase senders and the result handlers all read it, so it must
    /// stay set between the click and the server reply.
    /// </summary>
    public StoreTableData _activeProductData = new StoreTableData(); 
    /// <summary>
    /// Product ID to the cool_time of its last purchase reply, written by UnDisplayCharacterModel,
    /// which replaces any earlier value for the same ID.
    /// </summary>
    public Dictionary<int, int> _buyCoolTimeItem = new Dictionary<int, int>();
    /// <summary>
    /// Product ID to remaining cool time, read when a purchase fails with kCoolTime; when the
    /// product has no entry the message box shows the literal text "err" instead of a time.
    /// </summary>
    public Dictionary<int, int> _productRealCoolTime = new Dictionary<int, int>();

    /// <summary>
    /// Read-only view of _state, so other classes can tell the current tab without being able to
    /// switch it.
    /// </summary>
    public LocalState State
    {
        get { return _state; }
    }

    /// <summary>
    /// Keeps only the first instance, records the background alpha and then deactivates the object,
    /// so the screen stays hidden until Show activates it.
    /// </summary>
    private void Awake()
    {
        if (Instance)    // exist?
        {
            // A duplicate removes its whole GameObject and returns before it can overwrite
            // Instance or run the rest of the setup.
            Destroy(this.gameObject);   // remove self
            return;
        }
        Instance = this;    // init instance

        if (_background != null)
        {
            _backgroundAlpha = _background.alpha;
        }

        _isFirstShow = true; 
        _shopNewSignTimes = 0; 

        // The VIP amount row is hidden by deactivating its parent; UpdateVipLabel still writes the
        // label text, which stays out of sight.
        _lblVipCount.transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        IsOpenEventShop();
    }

    /// <summary>
    /// Called with false when the application resumes: a fresh shop info request goes out, and its
    /// reply through Recv_ShopUI can call Show and rebuild the list.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == false)
        {
            Send_ShopUI();
        }
    }

    private void Start()
    {
        // Awake has hidden the screen, so Start runs as the first Show brings it up, which it
        // leaves shown.
        Localization();

        // Orders the table ascending by Position so slots appear in that order; List.Sort is not
        // stable, so rows with equal Position may come out in any order.
        _storeTableDatas.Sort(delegate(StoreTableData x, StoreTableData y)
        {
            return x.Position.CompareTo(y.Position);
        });
    }

    public GameObject _rightArrow;
    public GameObject _leftArrow;

    /// <summary>
    /// Shows the scroll arrows by camera x, using the bounds 106 and 941. Strictly between them
    /// both arrows show; at or below 106 only the right arrow shows, and at or above 941 only the
    /// left one. Example: after SlotReposition puts the camera at x = 82, only the right arrow is
    /// visible.
    /// </summary>
    void Update()
    {
        if (_draggableCamera.transform.localPosition.x > 106 && _draggableCamera.transform.localPosition.x < 941)
        {
            _leftArrow.gameObject.SetActive(true);
            _rightArrow.gameObject.SetActive(true);
        }
        else if (_draggableCamera.transform.localPosition.x <= 106)
        {
            _leftArrow.gameObject.SetActive(false);
            _rightArrow.gameObject.SetActive(true);
        }
        else if (_draggableCamera.transform.localPosition.x >= 941)
        {
            _leftArrow.gameObject.SetActive(true);
            _rightArrow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills the static event-date caption from the language table; it does nothing when that label
    /// is not assigned.
    /// </summary>
    private void Localization()
    {
        if (_static_Label_Event_Date != null)
        {
            _static_Label_Event_Date.text = InGameMessageTable.GetPropertyFromLanguage("_static_Label_Event_Date");
        }
    }

    public void RemovePacket()
    {
        // This screen took the shop's packet types: they are cleared and the shop takes them back.
        ShopUI.Instance.RemovePacket();
        ShopUI.Instance.AddPacket();
    }

    /// <summary>
    /// Takes the shared packet types away from ShopUI before registering this screen's five
    /// handlers. Send_ShopUI calls this before each request, so replies come here until Hide hands
    /// the types back through RemovePacket.
    /// </summary>
    public void AddPacket()
    {
        ShopUI.Instance.RemovePacket();
        PacketManager.Instance.AddPacket(PacketType.Shop_Info, Recv_ShopUI);
        PacketManager.Instance.AddPacket(PacketType.Shop_Purchase, Recv_ShopUI_Purchase);
        PacketManager.Instance.AddPacket(PacketType.Shop_Present, Recv_ShopUI_Present);
        PacketManager.Instance.AddPacket(PacketType.Event_Purchase, Recv_ShopUI_EventPurchase);
        PacketManager.Instance.AddPacket(PacketType.Inventory_Extend, Recv_S2C_Inventory_Extend);
    }

    /// <summary>
    /// Opens the screen in a fixed order. It activates the object, refreshes the currency labels,
    /// drops the old purchase result, reads the event and month-package data, shows stage 0 and
    /// then rebuilds the tab. SwitchStage must run before SwitchState, because SwitchState
    /// overwrites the kMain that SwitchStage stores in _state.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        isShow = true;
        UpdateTopInfo();
        PrepareVariable();
        CheckEventData();
        CheckMonthPackage();        

        // Besides showing stage 0, this hides ShopUI when BuyGem set ShopUI's isDrawSkip flag, and
        // clears the flag.
        SwitchStage(LocalState.kMain);

        // A first open, with no tab chosen yet, starts on the draw tab; later opens return to the
        // last tab.
        if (_subState == LocalState.kUnknown)
        {
            SwitchState(LocalState.kDraw); 
        }
        else
        {
            SwitchState(_subState); 
        }
        if (TutorialUI.Instance != null)
        {
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kDrawUI, gameObject);
        }
    }

    /// <summary>
    /// Closes the screen and hands the packet types back to ShopUI. When the top bar is in
    /// town-lobby state and the VIP screen sent the player here, it asks that screen for fresh
    /// activity info. If the activity screen is open, the top bar is hidden.
    /// </summary>
    public void Hide()
    {
        TownLobbyUI.Instance.Show();
        gameObject.SetActive(false);
        isShow = false;
        RemovePacket();

        if (ShopUIPresentPanel.Instance != null && ShopUIPresentPanel.Instance.gameObject.activeSelf)
        {
            ShopUIPresentPanel.Instance.gameObject.SetActive(false); 
        }

        if (TopInfoUI.Instance
            && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby
            && VipUI.Instance != null && VipUI.Instance._isGotoShop)
        {
            VipUI.Instance.Send_Activity_Info(); 
        }

        if(ActivityUIManager.Instance != null && ActivityUIManager.Instance.gameObject.activeInHierarchy)
        {            
            TopInfoUI.Instance.Hide();
        }

        // All stages are switched off, so the next Show only has to re-enable stage 0.
        SwitchStage(LocalState.kClose);
    }

    /// <summary>
    /// Refreshes the first open screen found beneath the shop, in a fixed order, and then closes
    /// the shop. The first chain runs only when both the hero and the item inventories exist. A
    /// second chain then restores picture book, item making, town upgrade or activity screens.
    /// Purchases made here may have changed what those screens list.
    /// </summary>
    public void HideBeforeCheck()
    {
        if (HeroInven.Instance != null && ItemInven.Instance != null)
        {
            if(HeroTeamUI.Instance != null && HeroTeamUI.Instance.gameObject.activeSelf)
            {
                HeroListUI.Instance.UpdateSlotList(); 
            }
            else if(HeroUIUP.Instance != null && HeroUIUP.Instance.gameObject.activeSelf)
            {
                HeroUIUP.Instance.RecoveryFromStore(); 
            }
            else if (HeroUIStateEvolution.Instance != null &&
                HeroUIStateEvolution.Instance._ui != null && 
                HeroUIStateEvolution.Instance._ui.activeSelf)
            {
                // The evolution screen is reset only at stage 0: its selected cards are cleared
                // and the stage is redrawn.
                int stage = HeroUIStateEvolution.Instance.GetStage();
                if (stage == 0)
                {
                    HeroUIStateEvolution.Instance.ClaerSelectCard();
                    HeroUIStateEvolution.Instance.UpdateStage(0);
                }
            }
            else if(HeroUIEquipList.Instance != null && HeroUIEquipList.Instance.gameObject.activeSelf)
            {
                if(HeroUIEquipInfo.Instance != null && HeroUIEquipInfo.Instance.gameObject.activeSelf)
                {
                    HeroUIEquipInfo.Instance.UpdateItemList();
                }
                else if (HeroUIEquipUp.Instance != null && HeroUIEquipUp.Instance.gameObject.activeSelf)
                {
                }
                HeroUIEquipList.Instance.ResetItemList();
            }
            else if(HeroUIStateAdv.Instance != null && HeroUIStateAdv.Instance.gameObject.activeSelf)
            {

            }
            else if(HeroUIStateTownBattle.Instance != null && HeroUIStateTownBattle.Instance._uiTownBattle.activeSelf
                && ItemInven.Instance != null
                && ItemInven.Instance.ItemInvenData != null
                && 0 < ItemInven.Instance.ItemInvenData.item.Count)
            {
                // The town-battle screen is set up again only when play speed is not active and
                // the inventory now holds a kPlunderSpeed item.
                if( HeroUIStateTownBattle.Instance.IsActivePlaySpeed() == false )
                {
                    if( ItemInven.Instance.ItemInvenData.item.Exists( (ItemInfo item)=>{ return item.tableData.ItemType == ItemTypeEnum.kPlunderSpeed; }) )
                    {
                        HeroUIStateTownBattle.Instance.Setup( );
                    }
                }
            }
            else if(TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf)
            {
                // The daily reward popup opens over the lobby only when there is no tutorial or
                // the tutorial is cleared.
                if(TutorialUI.Instance == null || TutorialUI.Instance.IsClearTutorial())
                {
                    if(DailyRewardUI.Instance != null)
                    {
                        DailyRewardUI.Instance.Show(); 
                    }
                }
            }

            // An open town-object info panel is sent back to its first tab so its contents are
            // rebuilt.
            if (TownObjectInfoUI.Instance.gameObject.activeSelf)
            {
                TownObjectInfoUI.Instance._tabToggle[0].value = true;
                TownObjectInfoUI.Instance.OnSelectTab();
            }
        }

        if (PictureBookUI.Instance != null && PictureBookUI.Instance.gameObject.activeSelf)
        {
            PictureBookUI.Instance.Send_C2S_Book_Hero_Info();

            PictureBookUI.Instance._tabs[0].value = true;
            PictureBookUI.Instance.OnClickTab1();

            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kPictureBookUI);
        }
        else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kMakeItemShop)
        {
            if (MakeItemDlgUI.Instance)
            {
                MakeItemDlgUI.Instance.gameObject.SetActive(true);
            }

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

        // Shows the lobby and its draw new-sign before Hide runs its own closing steps.
        TownLobbyUI.Instance.Show();
        TownLobbyUI.Instance.ShowDrawNewSign();

        Hide();
    }

    /// <summary>
    /// Rewrites the remaining-buys label of the slots for products 6002, 6003 and 6004 as table
    /// BuyCount minus the server's buy_count. Example: BuyCount 5 and buy_count 2 give 3. It runs
    /// only while ShopUI is active and reads the first _prShopUI.count entries of override_datas.
    /// </summary>
    private void UpdateBoxInfo()
    {
        if (_prShopUI == null)
            return;

        if(ShopUI.Instance.gameObject.activeSelf == false)
            return; 
            
        for (int i = 0; i < _prShopUI.count; i++)
        {
            int buyCount = 0;
            if (_prShopUI.override_datas[i].id == 6002 
                || _prShopUI.override_datas[i].id == 6003
                || _prShopUI.override_datas[i].id == 6004)
            {
                buyCount = _prShopUI.override_datas[i].buy_count;

                for (int j= 0; j <  _slotObjList.Count; j++)
                {
                    if (_slotObjList[j]._slotData.ID == _prShopUI.override_datas[i].id)
                    {
                        // The limit comes from the store table row with the same ID, not from the
                        // slot, so it reflects the table's BuyCount even if the slot was set up
                        // from event data.
                        StoreTableData mData = Table<StoreTableData>.TableList.Find(x =>
                        {
                            return x.ID == _prShopUI.override_datas[i].id;
                        });

                        _slotObjList[j]._buyCountLabel.text =
                            string.Format(
                                InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"),
                                (mData.BuyCount - buyCount));
                    }
                }
            }

        }
    }

    /// <summary>
    /// Rewrites the remaining-buys label for products 4002, 4006, 4011 and 4016, with the limit
    /// taken from the player's VIP grade row and chosen by the product's SellType. Example:
    /// SellType 3 uses PlunderBuyCount; with 10 there and buy_count 4 the label shows 6.
    /// </summary>
    private void UpdateSpecificBoxInfo()
    {
        if (_prShopUI == null)
            return;

        if (gameObject.activeSelf == false)
            return;

        for (int i = 0; i < _prShopUI.count; i++)
        {
            int buyCount = 0;
            if (_prShopUI.override_datas[i].id == 4002 
                || _prShopUI.override_datas[i].id == 4006
                || _prShopUI.override_datas[i].id == 4011
                || _prShopUI.override_datas[i].id == 4016)
            {
                buyCount = _prShopUI.override_datas[i].buy_count;

                for (int j = 0; j < _slotObjList.Count; j++)
                {
                    if (_slotObjList[j]._slotData.ID == _prShopUI.override_datas[i].id)
                    {
                        StoreTableData mData = Table<StoreTableData>.TableList.Find(x =>
                        {
                            return x.ID == _prShopUI.override_datas[i].id;
                        });

                        // For a SellType outside 2 to 6 the limit stays 0, so the label shows 0
                        // minus buy_count.
                        int result = 0;

                        if( mData.SellType == 2 
                                      || mData.SellType == 3
                                      || mData.SellType == 4
                                      || mData.SellType == 5
                                      || mData.SellType == 6)
                        {
                            int currGradeVip = UserInfo.Instance.GetVipGrade();
                            VipTableData vipGradeData = VipTable.GetPropertyFromGrade(currGradeVip);

                            switch ((mData.SellType))
                            {
                                case 2:
                                    result = vipGradeData.KeyBuyCount;
                                    break;
                                case 3:
                                    result = vipGradeData.PlunderBuyCount;
                                    break;
                                case 4:
                                    result = vipGradeData.TeamBuyCount;
                                    break;
                                case 5:
                                    result = vipGradeData.ArenaBuyCount;
                                    break;
                                case 6:
                                    result = vipGradeData.FragmentBuyCount;
                                    break;
                            }
                        }  

                        _slotObjList[j]._buyCountLabel.text =
                            string.Format(
                                InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"),
                                (result - buyCount));
                    }
                }
            }

        }
    }
    
    /// <summary>
    /// Drops the previous purchase reply on each Show, so UnDisplayCharacterModel does not act on a
    /// cool_time from an earlier purchase.
    /// </summary>
    private void PrepareVariable()
    {
        if (_prShopUIPurchase != null)
        {
            _prShopUIPurchase = null; 
        }
    }

    public void CheckEventData()
    {
        if (_prShopUI != null && _prShopUI.normal_event != null && 0 < _prShopUI.normal_event.Length)
        {
            for (int i = 0; i < _prShopUI.normal_event.Length; i++)
            {
                if (_prShopUI.normal_event[i] != null &&  0 < _prShopUI.normal_event[i].id)
                {
                    for(int j = 0; j < Table<StoreTableData>.DataList.Length; j++)
                    {
                        if(Table<StoreTableData>.DataList[j].ID == _prShopUI.normal_event[i].id &&
                                        Table<StoreTableData>.DataList[j].Tap == 7)
                        {
                            continue; 
                        }
                    }                   
                }
            }
        }
        else
        {
            for (int i = 0; i < Table<StoreTableData>.DataList.Length; i++)
            {
            }
        }

        if (!UserInfo.Instance.IsActiveEvent(EventID.kItemGachaUp) &&
            !UserInfo.Instance.IsActiveEvent(EventID.kHeroGachaUp) &&
            !UserInfo.Instance.IsActiveEvent(EventID.kMeterielGachaUp))
        {
            if (UserInfo.Instance.IsActiveEvent(EventID.kTargetHeroGachaUp))
            {

            }
        }
    }

    /// <summary>
    /// Switches the screen's stage roots. kMain shows stage 0, records the state and, when ShopUI's
    /// isDrawSkip is set, clears that flag and hides ShopUI. kClose hides every stage and leaves
    /// _state as it was. Any other value is only logged and changes nothing.
    /// </summary>
    public void SwitchStage(LocalState state)
    {
        switch (state)
        {
            case LocalState.kMain:
                _stages[0].SetActive(true);
                _state = state;

                if (ShopUI.Instance.isDrawSkip)
                {
                    ShopUI.Instance.isDrawSkip = false;
                    ShopUI.Instance.Hide();
                }
                break;

            case LocalState.kClose:
                for (int i = 0; i < _stages.Length; i++)
                {
                    _stages[i].SetActive(false);
                }
                break;

            default:
                UnityEngine.Debug.Log(string.Format("Not allow stage : [{0}]", state.ToString()));
                return;
        }
    }

    /// <summary>
    /// Rebuilds the slot list for a tab; only kDraw and kEvent are accepted, and any other value is
    /// logged and ignored. The draw tab lists the current chapter's products first and then the
    /// store rows with Tap 0 and ChapterCheck 0. The event tab lists the server's
    /// event_store_datas.
    /// </summary>
    public void SwitchState(LocalState state)
    {
        if (state == LocalState.kDraw || state == LocalState.kEvent)
        {
            _slotDataList.Clear();
            _isEventStore = false; 

            if(state != LocalState.kEvent)
            {
                if(state == LocalState.kDraw)
                {                                
                    _storeChapterList.Clear();
                    // Chapter from quest progress: (adv_clear_index - 10001) / 10 + 1, with
                    // integer division. Example: 10025 gives 24 / 10 = 2, plus 1 is chapter 3;
                    // 10001 gives chapter 1.
                    int curQuestChapter = (UserInfo.Instance.UserInfoData.adv_clear_index - 10001) / 10 + 1; 
                     _storeChapterList = 
                         _storeTableDatas.FindAll(data=> { return data.ChapterCheck == curQuestChapter; }); 

                    _slotDataList.AddRange(_storeChapterList);
                }
                // Only kDraw reaches this line, so state - 10 is 0 and the rows with Tap 0 and no
                // chapter restriction are appended after the chapter rows.
                _slotDataList.AddRange(_storeTableDatas.FindAll(data => { return data.Tap == (int)(state - 10) && data.ChapterCheck == 0; }));
            }
            else if (_prShopUI != null && _prShopUI.event_store_datas != null && 0 < _prShopUI.event_store_datas.Length)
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

            // Compared before _subState is overwritten, so it is true only when the same tab is
            // rebuilt, as after a purchase refresh.
            IsPurchaseSameState = _subState == state ? true : false; 
            _state = state;
            _subState = state;
            // Every pooled slot is hidden first, so slots beyond the new product count stay hidden
            // after the setup.
            ClearSlotObject();

            int rowCount = _slotDataList.Count;
            if (0 < rowCount)
            {
                CreateSlotObject(rowCount);
                SetupSlotObject();
            }           
        }
        else
        {
            UnityEngine.Debug.Log(string.Format("Not allow state : [{0}]", state.ToString()));
        }
    }

    /// <summary>
    /// Hides pooled slots instead of destroying them, so CreateSlotObject can reuse them for the
    /// next tab.
    /// </summary>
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
    /// Adds only the shortfall of slot objects. Example: 3 pooled slots and 7 products add 4 new
    /// slots named DrawUISlot_0 to DrawUISlot_3. Numbering restarts at 0 on each call, so names can
    /// repeat across calls.
    /// </summary>
    private void CreateSlotObject(int slotDataCnt)
    {
        if (0 < slotDataCnt && _slotObjList != null)
        {
            int slotObjCnt = _slotObjList.Count;
            if (slotObjCnt < slotDataCnt)
            {
                for (int i = 0; i < (slotDataCnt - slotObjCnt); i++)
                {
                    DrawUISlot slotObj = NGUITools.AddChild(_slotRoot.gameObject, _slotPrefab).GetComponent<DrawUISlot>();
                    slotObj.gameObject.name = "DrawUISlot_" + i;
                    _slotObjList.Add(slotObj); 
                }
            }
        }
    }

    /// <summary>
    /// Binds each product to the pooled slot at the same index, then lays normal-event prices and
    /// cool times over the matching slots. It enables dragging only for larger lists and resets the
    /// scroll. It needs at least as many slot objects as products, which CreateSlotObject provides
    /// just before.
    /// </summary>
    private void SetupSlotObject()
    {
        if (_slotDataList != null && _slotObjList != null)
        {
            int slotDataCnt = _slotDataList.Count;
            int slotObjCnt = _slotObjList.Count;

            if (0 < slotDataCnt && 0 < slotObjCnt && slotDataCnt <= slotObjCnt)
            {
                for (int i = 0; i < slotObjCnt; i++)
                {
                    if (i < slotDataCnt)
                    {
                        // Products 3201 and 3202 are hidden when the global "IsAppStore" note
                        // parses as true; bool.Parse accepts only "true" or "false" in any letter
                        // case and throws on anything else. A hidden slot is still given its data.
                        if ((_slotDataList[i].id == 3201 || _slotDataList[i].id == 3202)
                            && bool.Parse(Table<GlobalTableData>.GetProperty("IsAppStore").StringNote))
                        {
                            _slotObjList[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            _slotObjList[i].gameObject.SetActive(true);
                        }

                        // EventType 1 tells the slot it is an event product; _isEventStore tells
                        // it whether its data came from the event list.
                        if (_slotDataList[i].EventType == 1)
                            _slotObjList[i].Setup(_slotDataList[i], _draggableCamera, true, _isEventStore);
                        else
                            _slotObjList[i].Setup(_slotDataList[i], _draggableCamera, false, _isEventStore);
                    }
                }
            }

            // Needs normal_event to be at least an empty array, which Recv_ShopUI ensures whenever
            // it stores a reply.
            if (_prShopUI.normal_event.Length > 0)
            {
                for (int i = 0; i < _prShopUI.normal_event.Length; i++)
                {
                    for (int j = 0; j < slotObjCnt; j++)
                    {
                        if (_slotObjList[j]._slotData.ID == _prShopUI.normal_event[i].id)
                        {
                            // On the event tab, normal-event sale data is not applied to any slot.
                            if(_state == LocalState.kEvent)
                            {
                                continue; 
                            }
                            _slotObjList[j].SetupEventData(_prShopUI.normal_event[i]);
                        }
                    }

                }
            }

            // Every slot whose product ID has a server cool time gets that time passed to
            // SetupCooltimeData.
            if (_prShopUI.cooltime_datas != null && _prShopUI.cooltime_datas.Length > 0)
            {
                for (int i = 0; i < _prShopUI.cooltime_datas.Length; i++)
                {
                    for (int j = 0; j < _slotObjList.Count; j++)
                    {
                        if (_slotObjList[j]._slotData.ID == _prShopUI.cooltime_datas[i].id)
                        {
                            if (_slotObjList[j]._slotData.BuyType == (int) BuyType.kLimit)
                            {
                                _slotObjList[j].SetupCooltimeData(_prShopUI.cooltime_datas[i].cool_time);
                            }
                            else
                            {
                                _slotObjList[j].SetupCooltimeData(_prShopUI.cooltime_datas[i].cool_time);
                            }
                        }
                    }
                }
            }

            // With fewer than 4 products the drag scale on x is 0, which stops horizontal
            // dragging; 4 or more allow it.
            if (slotDataCnt < 4)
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
    /// Asks the UITable to lay out its children again. The scroll position is kept once when the
    /// same tab was rebuilt. Otherwise the spring is stopped, so it cannot move the camera away
    /// afterwards, and the camera is put back at x = 82.
    /// </summary>
    public void SlotReposition()
    {
        _slotRoot.repositionNow = true;
        if (IsPurchaseSameState)
        {
            IsPurchaseSameState = false; 
            return; 
        }

        _springPosition.enabled = false;
        _draggableCamera.transform.localPosition = new Vector3(82f, 0f, 0f);
    }

    /// <summary>
    /// Handles a product click or a repeat purchase. A positive ID looks the product up in the
    /// current tab and makes it active; -1 reuses the active product for a buy-again; 0 and other
    /// negatives are ignored. The price and currency type come first. The player's balance is then
    /// checked, and the branch for that currency opens a confirmation, the event-shop box or the
    /// platform store, or sends the purchase.
    /// </summary>
    public void OnClickProduct(int productID)
    {
        if (0 < productID || productID == -1)
        {
            ItemTypeEnum itemType = ItemTypeEnum.kNull;
            string priceItemIcon = string.Empty;
            string priceItemCount = string.Empty;
            int priceItemData = 0;

            if (productID != -1)
            {
                // When the ID is not in the current tab, Find returns null, the active product
                // becomes null and only "Not found" is logged.
                _activeProductData = _slotDataList.Find(data => { return data.ID == productID; });
            }

            if (_activeProductData != null && ItemTable.Instance.Table != null)
            {
                // A nonzero price item means the product costs an in-game currency, whose type
                // comes from the item table; 0 means a cash product.
                if (_activeProductData.priceItemID != 0)
                {
                    itemType = ItemTable.GetProperty(_activeProductData.priceItemID).ItemType;
                    priceItemIcon = _activeProductData.PriceItemIcon; 
                    // OpenType 1 products need adv_clear_index of at least OpenTypeNote; otherwise
                    // the message names the quest that unlocks them and nothing else happens.
                    if(_activeProductData.OpenType == 1)
                    {
                        if(UserInfo.Instance.UserInfoData.adv_clear_index < _activeProductData.OpenTypeNote)
                        {
                            MessageBoxUI.Instance.PushMessageBox(
                                string.Format(InGameMessageTable.GetPropertyFromLanguage("WarringShopUIOpenTypeNote"),
                                Table<QuestTableData>.GetProperty(_activeProductData.OpenTypeNote).Name)); 
                            return; 
                        }
                    }
                    // A matching normal event sets the sale price and stops the loop; every entry
                    // checked before a match writes the standard price, so the standard price
                    // remains when nothing matches. Standard price = priceItemCount + times bought
                    // × PriceAddCount. Example: 100 + 3 × 20 = 160, shown as "160".
                    if (_prShopUI != null && _prShopUI.normal_event != null && _prShopUI.normal_event.Length > 0)
                    {
                        for (int i = 0; i < _prShopUI.normal_event.Length; i++)
                        {
                            if (_prShopUI.normal_event[i].id == _activeProductData.ID)
                            {
                                priceItemCount = _prShopUI.normal_event[i].sale_count.ToString();
                                priceItemData = _prShopUI.normal_event[i].sale_count;
                                break;
                            }
                            else
                            {
                                priceItemCount =
                                    (_activeProductData.priceItemCount +
                                     (Instance.GetItemBuyTimes(_activeProductData.ID) * _activeProductData.PriceAddCount))
                                    .ToString("N0");
                                priceItemData =
                                    ((_activeProductData.priceItemCount) +
                                     (Instance.GetItemBuyTimes(_activeProductData.ID)*
                                      _activeProductData.PriceAddCount));
                            }
                        }
                    }
                    else
                    {
                        priceItemCount =
                            (_activeProductData.priceItemCount +
                             (Instance.GetItemBuyTimes(_activeProductData.ID) * _activeProductData.PriceAddCount))
                            .ToString("N0");
                        priceItemData =
                            ((_activeProductData.priceItemCount) +
                             (Instance.GetItemBuyTimes(_activeProductData.ID)*_activeProductData.PriceAddCount));
                    }
                }
                else
                {
                    itemType = ItemTypeEnum.kCash;
                    priceItemIcon = _activeProductData.PriceItemIcon;

                    // Cash prices use CashWon when the device language is Korean and CashDollar
                    // otherwise. If CashDollar has a fraction, the int cast drops it for the
                    // compared value while the "N0" text rounds it.
                    if (Application.systemLanguage == SystemLanguage.Korean)
                    {
                        priceItemCount = _activeProductData.CashWon.ToString("N0");
                        priceItemData = _activeProductData.CashWon;
                    }
                    else
                    {
                        priceItemCount = _activeProductData.CashDollar.ToString("N0");
                        priceItemData = (int) _activeProductData.CashDollar;
                    }
                }

                // Only a known currency type goes on to the balance checks; kNull is logged.
                if (itemType != ItemTypeEnum.kNull && UserInfo.Instance != null)
                {
                    int userOptionValue, priceItemValue, priceItemValue2; 
                    string noticeStr = string.Empty;
                    string buyStr = InGameMessageTable.GetPropertyFromLanguage("Buy");
                    switch (itemType)
                    {
                        // A gem purchase is checked against the product price, or against
                        // ContinuePluckCount for a buy-again (-1). A matching normal event
                        // replaces the price with sale_count, and it replaces the buy-again price
                        // with continue_sale_count when that is above 0.
                        case ItemTypeEnum.kJewel:
                            userOptionValue = UserInfo.Instance.UserInfoData.gem;
                            priceItemValue = priceItemData;
                            priceItemValue2 = _activeProductData.ContinuePluckCount; 
                            if(_prShopUI.normal_event != null)
                            {
                                for(int i = 0; i < _prShopUI.normal_event.Length; i++)
                                {
                                    if(_prShopUI.normal_event[i].id == _activeProductData.ID)
                                    {
                                        priceItemValue = _prShopUI.normal_event[i].sale_count;
                                        if(_prShopUI.normal_event[i].continue_sale_count > 0)
                                        {
                                            priceItemValue2 = _prShopUI.normal_event[i].continue_sale_count;
                                        }
                                        break; 
                                    }
                                }
                            }
                            // Too few gems opens a box whose button calls BuyGem on this object,
                            // which leads to the gem tab.
                            if ((0 < productID && userOptionValue < priceItemValue) ||
                                (productID == -1 && userOptionValue < priceItemValue2))
                            {
                                if (MessageBoxUI.Instance != null)
                                {
                                    noticeStr = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem2"), 
                                                  InGameMessageTable.GetPropertyFromLanguage("Gem"));
                                    MessageBoxUI.Instance.PushMessageBox(noticeStr, gameObject, "BuyGem", buyStr);
                                }
                                else
                                {
                                    UnityEngine.Debug.Log("Not found MessageBox");
                                }
                                return;
                            }
                            else
                            {
                                if (0 < productID)
                                {
                                    // The inventory-space check runs only for a first purchase; a
                                    // buy-again of an Itemtype 1 product uses the
                                    // 5-free-hero-slots check below.
                                    if (CheckInventoryOver(productID))
                                    {
                                        return; 
                                    }
                                    
                                    // The event tab opens the event shop's own confirmation with
                                    // the product ID instead of ConfirmPopup.
                                    if (_state == LocalState.kEvent)
                                    {
                                        MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id); 
                                    }
                                    else
                                    {
                                        ConfirmPopup(_activeProductData, priceItemIcon, priceItemCount, buyStr, itemType); 
                                    }
                                }
                                else if (productID == -1)
                                {
                                    // A buy-again of a hero product (Itemtype 1) needs at least 5
                                    // free hero slots. Example: a maximum of 50 and 46 owned leave
                                    // 4, which blocks it.
                                    int heroInvenCount = HeroInven.Instance.InfoLists.Count;
                                    int heroMaxInvenCount = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount;
                                    if (_activeProductData != null && _activeProductData.Itemtype == 1)
                                    {
                                        if (heroMaxInvenCount - heroInvenCount < 5)
                                        {
                                            MessageBoxUI.Instance.PushMessageBox(
                                                InGameMessageTable.GetPropertyFromLanguage("HeroInventory_MaxTip"));
                                            return;
                                        }
                                    }

                                    // A buy-again sends the purchase at once, without a
                                    // confirmation box.
                                    Send_ShopUI_Purchase(true);
                                }
                            }
                            break;

                        // Gold purchases skip the inventory check and only compare gold with the
                        // price; a shortfall offers BuyGold, which opens the gold tab.
                        case ItemTypeEnum.kGold:
                            userOptionValue = UserInfo.Instance.UserInfoData.gold;
                            if (userOptionValue < priceItemData)
                            {
                                if (MessageBoxUI.Instance != null)
                                {
                                    noticeStr = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem"), 
                                                  InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Gold"));
                                    MessageBoxUI.Instance.PushMessageBox(noticeStr, gameObject, "BuyGold", buyStr);
                                }
                                else
                                {
                                    UnityEngine.Debug.Log("Not found MessageBox");
                                }
                                return;
                            }
                            else
                            {
                                if (_state == LocalState.kEvent)
                                {
                                    MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                                }
                                else
                                {
                                    ConfirmPopup(_activeProductData, priceItemIcon, priceItemCount, buyStr, itemType);
                                }
                            }
                            break;

                        // The inventory check comes before the point balance here, and it runs
                        // even for -1, which matches none of the IDs in CheckInventoryOver.
                        case ItemTypeEnum.kHeart:
                            if (CheckInventoryOver(productID))
                            {
                                return; 
                            }

                            userOptionValue = UserInfo.Instance.UserInfoData.friendship_point;
                            if (userOptionValue < priceItemData)
                            {
                                if (MessageBoxUI.Instance != null)
                                {
                                    noticeStr = string.Format(
                                                    InGameMessageTable.GetPropertyFromLanguage(
                                                        "ShopUI_MessageBox_RequireItem"), 
                                                        InGameMessageTable.GetPropertyFromLanguage("Heart")
                                                    );
                                    // A point shortfall shows a plain message with no button to
                                    // buy more.
                                    MessageBoxUI.Instance.PushMessageBox(noticeStr);
                                }
                                else
                                {
                                    UnityEngine.Debug.Log("Not found MessageBox");
                                }
                                return;
                            }
                            else
                            {
                                if (productID > 0)
                                {
                                    if (_state == LocalState.kEvent)
                                    {
                                        MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id); 
                                    }
                                    else
                                    {
                                        ConfirmPopup(_activeProductData, priceItemIcon, priceItemCount, buyStr, itemType); 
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

                        case ItemTypeEnum.kCash:
                            // A cash product is refused when the player already holds its first
                            // sell item.
                            ItemInfo item = ItemInven.Instance.GetItem(_activeProductData.SellItemID_1);
                            if (item != null)
                            {
                                MessageBoxUI.Instance.PushMessageBox(string.Format(
                                    InGameMessageTable.GetPropertyFromLanguage("WeekCard_CoolTimeNotBuy"), new object[0]));
                                return;
                            }
                            else
                            {
                                // StateType 1 cash products are gifts: with a loaded friend list
                                // the friend picker opens; without one, only a friend list request
                                // is sent, and the player has to click again after it arrives.
                                if ( _activeProductData.StateType == 1 && _presentFriendList != null )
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
                                else if (_state == LocalState.kEvent)
                                {
                                    MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                                }
                                else
                                {
                                    // Other cash products go to the platform store with the
                                    // product name, its ID as text, the displayed price text and
                                    // the tooltip.
                                    PlatformContext.Instance.BuyProduct(_activeProductData.name, _activeProductData.id.ToString(), priceItemCount, _activeProductData.ToolTip, string.Empty, 0, true);
                                }
                            }
                            break;

                        case ItemTypeEnum.kDrawBox:
                            // Draw boxes always check OpenTypeNote against quest progress,
                            // whatever their OpenType, and outside the event tab they are bought
                            // without a confirmation box.
                            if (UserInfo.Instance.UserInfoData.adv_clear_index < _activeProductData.OpenTypeNote)
                            {
                                MessageBoxUI.Instance.PushMessageBox(
                                    string.Format(InGameMessageTable.GetPropertyFromLanguage("WarringShopUIOpenTypeNote"),
                                    Table<QuestTableData>.GetProperty(_activeProductData.OpenTypeNote).Name));
                                return;
                            }

                            if (_state == LocalState.kEvent)
                            {
                                MessageBoxUI.Instance.PushMessageBoxForEventShop(_activeProductData.id);
                            }
                            else
                            {
                                Send_ShopUI_Purchase();
                            }
                            break;

                        default:
                            UnityEngine.Debug.Log(string.Format("Not support purchase type : [{0}]", itemType.ToString()));
                            break;
                    }
                }
                else
                {
                    UnityEngine.Debug.Log(string.Format("Not support None type : [{0}]", itemType.ToString()));
                }
            }
            else
            {
                UnityEngine.Debug.Log(string.Format("Not found productID : [{0}]", productID));
            }
        }
    }

    /// <summary>
    /// Returns true after showing a full-inventory message when the product would not fit; products
    /// not listed pass. The hero group is blocked once hero slots are full. Product 1011 needs 5
    /// free hero slots: a maximum of 50 and 47 heroes leave 3, which blocks it. The item group is
    /// blocked when ItemInvenCount &lt;= InvenMaxCount + 1; 100 and 99 block it. Each check is
    /// skipped when its inventory instance is missing.
    /// </summary>
    public bool CheckInventoryOver(int productId)
    {
        if (productId == 1001 || productId == 9001 ||
            productId == 9002 || productId == 9003 ||
            productId == 9004 || productId == 9005 ||
            productId == 9006 || productId == 9007 ||
            productId == 9008 || productId == 9009 ||
            productId == 9010 || productId == 9011 ||
            productId == 9012 || productId == 9013 ||
            productId == 9014 || productId == 6004

            )
        {
            if (HeroInven.Instance != null)
            {
                if (UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount <= HeroInven.Instance.HeroCount())
                {
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("LabelShopHeroInvenOver"));
                    return true;
                }
            }
        }

        if (productId == 1011)
        {
            if (HeroInven.Instance != null)
            {
                int invenCount = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount - HeroInven.Instance.HeroCount(); 
                if (invenCount < 5)
                {
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("LabelShopHeroInvenOver"));
                    return true;
                }
            }
        }

        if (productId == 1002 || productId == 6002 || productId == 6003)
        {
            if (ItemInven.Instance != null)
            {
                if (UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount <= ItemInven.Instance.InvenMaxCount + 1)
                {
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("LabelShopItemInvenOver"));
                    return true;
                }
            }
        }

        if (productId == 1012)
        {
            if (ItemInven.Instance != null)
            {
                // Trace: heroInvenCount 50 and InvenMaxCount 48 give 50 - 48 + 1 = 3, below 5, so
                // product 1012 is blocked.
                int invenCount = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount - ItemInven.Instance.InvenMaxCount + 1;
                if (invenCount < 5)
                {
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("LabelShopItemInvenOver"));
                    return true;
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// Values of StoreTableData.EffectType that ConfirmPopup switches on to pick the confirmation
    /// style.
    /// </summary>
    public enum ConfirmPopupType : int
    {
        kNormal = 0,
        kEffectAdd = 1,
        kMaterial = 2,
        kMaterialBubu = 3,
        kPackage = 4, 
        kFree = 5,
        kMaterialCube = 6,
        kMonth = 7,
        kFirst = 8,
    }

    /// <summary>
    /// Opens the confirmation that matches the product's EffectType. Normal and effect-add products
    /// get a price box that calls Send_InApp_Purchase for cash and Send_ShopUI_Purchase otherwise.
    /// Material types open their selection panels, package and month types use the month-event
    /// popup, and free products are bought at once. Unknown types do nothing.
    /// </summary>
    public void ConfirmPopup(StoreTableData itemData, string priceItemIcon, string priceItemCount, string buyStr, ItemTypeEnum itemType)
    {
        switch (itemData.EffectType)
        {
            case (int)ConfirmPopupType.kNormal:
            case (int)ConfirmPopupType.kEffectAdd:

                if (itemType == ItemTypeEnum.kCash)
                {
                    MessageBoxUI.Instance.PushMessageBox(priceItemIcon, priceItemCount, gameObject, "Send_InApp_Purchase", buyStr);
                }
                else
                {
                    int heroInvenCount = HeroInven.Instance.InfoLists.Count;
                    int heroMaxInvenCount = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount;
                    // A full hero inventory blocks every non-cash currency except gems; hero
                    // products also need 5 free slots. Example: a maximum of 40 and 37 heroes
                    // leave 3, so the box does not open.
                    if (heroInvenCount >= heroMaxInvenCount && itemType != ItemTypeEnum.kJewel)
                    {
                        MessageBoxUI.Instance.PushMessageBox(
                            InGameMessageTable.GetPropertyFromLanguage("HeroInventory_MaxTip"));
                        return;
                    }

                    if (itemData.Itemtype == 1)
                    {
                        if (heroMaxInvenCount - heroInvenCount < 5)
                        {
                            MessageBoxUI.Instance.PushMessageBox(
                                InGameMessageTable.GetPropertyFromLanguage("HeroInventory_MaxTip"));
                            return;
                        }
                    }

                    MessageBoxUI.Instance.PushMessageBox(priceItemIcon, priceItemCount, gameObject, "Send_ShopUI_Purchase", buyStr);
                }

                break;
            case (int)ConfirmPopupType.kMaterial:
                MessageBoxUI.Instance.PushMessageBoxForShopMaterial();
                // The material panel gets the product after the popup is pushed; the Bubu and Cube
                // panels below get it before theirs.
                ShopmaterialSelectUI.Instance.SetData(itemData);
                break;
            case (int)ConfirmPopupType.kMaterialBubu:
                MessageBoxUI.Instance._shopMaterialBubu.GetComponent<ShopUIBubu>().SetData(itemData);
                MessageBoxUI.Instance.PushMessageBoxForShopMaterialBubu();
                break;
            case (int)ConfirmPopupType.kMaterialCube:
                MessageBoxUI.Instance._shopMaterialCube.GetComponent<ShopUICube>().SetData(itemData);
                MessageBoxUI.Instance.PushMessageBoxForShopMaterialCube();
                break;
            case (int)ConfirmPopupType.kPackage:
                // Package products use the month-event popup but confirm through the normal
                // purchase packet, not the verified in-app one.
                MessageBoxUI.Instance.PushMessageBoxForShopUIMonthEvent(gameObject, "Send_ShopUI_Purchase");
                ShopUIMonthEventPopup.Instance.SetData(itemData);
                break;
            case (int)ConfirmPopupType.kMonth:
                // A month product is refused while the player holds a month package with more than
                // 3 whole days left, as judged by PrcMonthPackageBuy.
                if (GetActiveProduct().EventType == (int)PurchaseEventType.kMonth && !PrcMonthPackageBuy())
                {
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Result_Month_Limit"));
                    return;
                }

                MessageBoxUI.Instance.PushMessageBoxForShopUIMonthEvent(gameObject, "Send_InApp_Purchase");
                ShopUIMonthEventPopup.Instance.SetData(itemData);
                break;
            case (int)ConfirmPopupType.kFirst:
                MessageBoxUI.Instance.PushMessageBoxForShopUIMonthEvent(gameObject, "Send_InApp_Purchase");
                ShopUIMonthEventPopup.Instance.SetData(itemData);
                break;
            case (int)ConfirmPopupType.kFree:
                Send_ShopUI_Purchase();
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Requests shop info. The handlers are registered again first, taking the packet types from
    /// ShopUI, so the reply reaches Recv_ShopUI. _isUpdate is cleared so WaitOnClickTab waits for
    /// that reply.
    /// </summary>
    public void Send_ShopUI()
    {
        AddPacket();
        _isUpdate = false;

        CPacket packet = new CPacket();
        C2S_ShopUI bsonPacket = new C2S_ShopUI();
        packet.AddBsonPacket(bsonPacket, PacketType.Shop_Info);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// Stores the shop info reply and opens the screen. When _isBoxQuest is set, this reply is not
    /// read: the box labels are refreshed from the previous _prShopUI and the flag is cleared. When
    /// the top bar's state is kNull or its previous state is not the town lobby, only the lobby's
    /// draw new-sign is refreshed. The previous state is set to the lobby, and the method returns
    /// before _isUpdate is set.
    /// </summary>
    private void Recv_ShopUI(CPacket packet)
    {
        if(_isBoxQuest)
        {   
            UpdateBoxInfo();
            UpdateSpecificBoxInfo();
            _isBoxQuest = false;        
            return;
        }
                
        if (packet != null)
        {
            
            _prShopUI = packet.GetBsonPacket<S2C_ShopUI>();
            
            if( _prShopUI != null )
            {
                if( TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kNull || 
                    TopInfoUI.Instance._preState != TopInfoUI.TopInfoUIState.kTownLobby)
                {
                    if (TownLobbyUI.Instance.SpriteNewDraw != null)
                    {
                        TownLobbyUI.Instance.ShowDrawNewSign();
                    }
                    TopInfoUI.Instance._preState = TopInfoUI.TopInfoUIState.kTownLobby; 
                    return;
                }

                // Null arrays from the server become empty arrays, so later loops can read Length
                // without a null check.
                if (_prShopUI.normal_event == null)
                {
                    _prShopUI.normal_event = new Normal_Event[0]; 
                }

                if (_prShopUI.cooltime_datas == null)
                {
                    _prShopUI.cooltime_datas = new ShopCoolTimeData[0]; 
                }
            }

            // Releases WaitOnClickTab. The screen is shown only while the large event popup is not
            // active in the hierarchy.
            _isUpdate = true;
            if (!BigSizeEventPopupUI.Instance.gameObject.activeInHierarchy)
            {
                Show(); 
            }

            // 이벤트팝업은 상점 UI 열릴때만 요청합니다
            if (!_showEventPopup && gameObject.activeInHierarchy)
            {
                _showEventPopup = true;
                BigSizeEventPopupUI.Instance.Send_C2S_EventPopup(BigSizeEventPopupUI.EventPopupCallPlace.kShop);
            }
            
                  
        }
        else
        {
            UnityEngine.Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// Confirms a cash purchase: isVerify is true and buy_again is false, for the active product's
    /// ID.
    /// </summary>
    public void Send_InApp_Purchase()
    {   
        CPacket packet = new CPacket();
        C2S_ShopUI_Purchase bsonPacket = new C2S_ShopUI_Purchase();
        bsonPacket.buy_again = false;
        bsonPacket.id = _activeProductData.ID;
        bsonPacket.isVerify = true; 
        packet.AddBsonPacket(bsonPacket, PacketType.Shop_Purchase);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void Send_ShopUI_Purchase()
    {
        Send_ShopUI_Purchase(false);
    }

    /// <summary>
    /// Sends the purchase of the active product. Outside the event tab it checks for one free
    /// waiting-bag slot (draw tab only) and sends a Shop_Purchase. On the event tab it sends an
    /// Event_Purchase only if the product's ID is among the server's event entries. Otherwise
    /// nothing is sent and _isUpdate stays false.
    /// </summary>
    public void Send_ShopUI_Purchase(bool buyAgain)
    {
        _isUpdate = false;

        if(_state != LocalState.kEvent)
        {
            if(_state == LocalState.kDraw)
            {
                if (QuestManager.Instance.EnoughItemCntInBag((int)ItemBag.ItemBagType.kWaiting, 1) == false)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InventoryMaxTip_ClearUpBuy"));
                    return;
                }
            }

            CPacket packet = new CPacket();
            C2S_ShopUI_Purchase bsonPacket = new C2S_ShopUI_Purchase();
            bsonPacket.buy_again = buyAgain;
            bsonPacket.id = _activeProductData.ID;
            bsonPacket.isVerify = false; 
            packet.AddBsonPacket(bsonPacket, PacketType.Shop_Purchase);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
        else if (_prShopUI != null && _prShopUI.event_store_datas != null
            && System.Array.Exists(_prShopUI.event_store_datas, data => { return data.id == _activeProductData.ID; }))
        {
            CPacket packet = new CPacket();
            C2S_ShopUI_EventPurchase bsonPacket = new C2S_ShopUI_EventPurchase();
            bsonPacket.buy_again = buyAgain;
            bsonPacket.id = _activeProductData.ID;
            bsonPacket.isVerify = false; 
            packet.AddBsonPacket(bsonPacket, PacketType.Event_Purchase);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
    }

    /// <summary>
    /// Makes the given product active and buys it once; a null product is ignored and leaves the
    /// active product unchanged.
    /// </summary>
    public void Send_ShopUI_Purchase(StoreTableData storeData)
    {
        if (storeData != null)
        {
            _activeProductData = storeData;

            Send_ShopUI_Purchase(false); 
        }
    }

    /// <summary>
    /// Stores the purchase reply and lets SetDataShopPurchase show its result.
    /// </summary>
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

    /// <summary>
    /// The event purchase reply is stored in the same field as a normal one, so one routine handles
    /// both.
    /// </summary>
    private void Recv_ShopUI_EventPurchase(CPacket packet)
    {
        if (packet != null)
        {
            S2C_ShopUI_EventPurchase bsonPacket = packet.GetBsonPacket<S2C_ShopUI_EventPurchase>();
            _prShopUIPurchase = bsonPacket;

            _isUpdate = true;
            SetDataShopPurchase();
        }
        else
        {
            UnityEngine.Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// Result codes of a purchase reply, read by SetDataShopPurchase; kUnique produces no message.
    /// </summary>
    public enum PurchaseType : int
    {
        kSuccess = 0,
        kNotEnoughMoney = 1,
        kEventOverDue = 2,
        kPurchaseFail = 3,
        kBuyCountOver = 4,
        kInvenOver = 5,
        kUnique = 6,
        kCoolTime = 7,
        kHacking = 8,

        kMonthLimitTime = 9,
    }

    /// <summary>
    /// Display styles compared with StoreTableData.DirectionType when a single box-type result is
    /// shown.
    /// </summary>
    public enum PurchaseDirectionType : int
    {
        kBox = 0,
        kHeroNormal = 1,
        kHeroArray = 2,
        kItemNormal = 3,
        kItemArray = 4,
        kSerineBox = 5,
        kBubu = 6,
    }

    /// <summary>
    /// Values of the reply's event_type that SetDataShopPurchase handles with early returns; 4 has
    /// no member.
    /// </summary>
    public enum PurchaseEventType : int
    {
        kNormal = 0,
        kFirst = 1,
        kLoad = 2,
        kMonth = 3,
        KWeek = 5,
    }

    /// <summary>
    /// Turns the purchase reply into feedback. On success it routes inventory extensions to the
    /// open list screen and decrements event-shop stock. Event-type purchases get a done message
    /// and refreshes; otherwise the remaining-buys label is updated and the bought items are shown
    /// through CommonUI. Each failure code shows its message. Result values outside the enum match
    /// no branch and show nothing.
    /// </summary>
    public void SetDataShopPurchase()
    {
        if (_prShopUIPurchase != null)
        {
            UnityEngine.Debug.Log("PurchaseResult : " + _prShopUIPurchase.result);
            PurchaseType purchaseStatus = (PurchaseType)_prShopUIPurchase.result;
            UnityEngine.Debug.Log("PurchaseResult : Result");
            int buyListCount = _prShopUIPurchase.count;
            UnityEngine.Debug.Log("PurchaseResult : Count");
            ShopProduct[] buyItemList = _prShopUIPurchase.buy_items;
            UnityEngine.Debug.Log("PurchaseResult : buyItems");

            if (purchaseStatus == PurchaseType.kSuccess)
            {
                UnityEngine.Debug.Log("PurchaseResult : Success");
                // The display runs only when the reported count is positive and equals the array
                // length; otherwise only the DeleteCheck and user-info refreshes below run.
                if (0 < buyListCount && buyListCount == buyItemList.Length)
                {
                    UnityEngine.Debug.Log("PurchaseResult : 0 < buyItemCount");
                    // An inventory-extension purchase is handed to whichever inventory list is
                    // open, and the method returns before the user-info refresh.
                    if (_activeProductData.BuyType == 1)
                    {
                        ItemTableData itemTable = ItemTable.GetProperty(buyItemList[0].table_id);
                        if (itemTable != null && itemTable.ItemType == ItemTypeEnum.kInventory)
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

                    // event purchase
                    if (_state == LocalState.kEvent && buyItemList[0] != null)
                    {
                        // FindIndex gives -1 when no event entry has the bought item's table ID,
                        // which the range check then skips.
                        int index = System.Array.FindIndex(_prShopUI.event_store_datas, data => { return data.id == buyItemList[0].table_id; });
                        if (0 <= index && index < _prShopUI.event_store_datas.Length && _prShopUI.event_store_datas[index] != null)
                        {
                            _prShopUI.event_store_datas[index].BuyLimitCount--;
                        }
                    }

                    // First-purchase, month, week and loading event products end here with a done
                    // message, a closed event popup and a user-info refresh. Month, week and
                    // loading products also refresh the item inventory, and all but loading
                    // refresh the shop when ShopUI is open.
                    if(_prShopUIPurchase.event_type == (int)PurchaseEventType.kFirst)            // 첫 결제 이벤트
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));
                        if (BigSizeEventPopupUI.Instance.gameObject.activeSelf)
                        {
                            BigSizeEventPopupUI.Instance.OnClickExit();
                        }

                        // self refresh
                        if (ShopUI.Instance.gameObject.activeSelf)
                        {
                            Send_ShopUI();
                        }

                        // user refresh 
                        if (UserInfo.Instance != null)
                        {
                            UserInfo.Instance.SendUserInfo(false); 
                        }
                        return;
                    }
                    else if(_prShopUIPurchase.event_type == (int)PurchaseEventType.kMonth)      // 월별 결제
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));
                        ItemInven.Instance.Send_C2S_Item_Inven(true);
                        if (BigSizeEventPopupUI.Instance.gameObject.activeSelf)
                        {
                            BigSizeEventPopupUI.Instance.OnClickExit();
                        }

                        // self refresh
                        if (ShopUI.Instance.gameObject.activeSelf)
                        {
                            Send_ShopUI();
                        }

                        // user refresh 
                        if (UserInfo.Instance != null)
                        {
                            UserInfo.Instance.SendUserInfo(false); 
                        }
                        return; 
                    }
                    else if(_prShopUIPurchase.event_type == (int)PurchaseEventType.KWeek)      // 주별 결제
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));
                        ItemInven.Instance.Send_C2S_Item_Inven(true);
                        if (BigSizeEventPopupUI.Instance.gameObject.activeSelf)
                        {
                            BigSizeEventPopupUI.Instance.OnClickExit();
                        }

                        // self refresh
                        if (ShopUI.Instance.gameObject.activeSelf)
                        {
                            Send_ShopUI();
                        }

                        // user refresh 
                        if (UserInfo.Instance != null)
                        {
                            UserInfo.Instance.SendUserInfo(false); 
                        }
                        return; 
                    }
                    else if (_prShopUIPurchase.event_type == (int)PurchaseEventType.kLoad) // 로딩 이벤트 상품
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));
                        ItemInven.Instance.Send_C2S_Item_Inven(true);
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

                    // For limited products, the local buy count is raised without waiting for new
                    // shop info, and the label shows what is left. Example: BuyCount 5 and
                    // buy_count 2 become 3, so the label shows 2; a negative remainder leaves the
                    // label unchanged.
                    if (Instance.gameObject.activeSelf)
                    {
                        if(GetActiveProduct().BuyCount > 0)
                        {
                            int buyCount = 0;

                            for (int i = 0; i < _prShopUI.count; i++)
                            {
                                if (GetActiveProduct().ID == _prShopUI.override_datas[i].id)
                                {
                                    _prShopUI.override_datas[i].buy_count++;

                                    buyCount = _prShopUI.override_datas[i].buy_count;
                                }
                                
                            }

                            for (int i = 0; i < _slotObjList.Count; i++)
                            {
                                if (_slotObjList[i]._slotData.ID == GetActiveProduct().ID && (GetActiveProduct().BuyCount - buyCount) >= 0)
                                {
                                    _slotObjList[i]._buyCountLabel.text =
                                        string.Format(
                                            InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"),
                                            (GetActiveProduct().BuyCount - buyCount));
                                }
                            }
                        }
                    }

                    // One bought entry is shown by its table type; a hero gets the model view and
                    // its voice.
                    if (buyListCount == 1)
                    {
                        int tableId = 0;
                        Debug.Log("buyItems Table_ID : " + buyItemList[0].table_id);
                        Debug.Log("buyItems table_Type  : " + buyItemList[0].table_type);
                        switch (buyItemList[0].table_type)
                        {
                            case (int)MailUI.TableType.kHero:
                                tableId = buyItemList[0].table_id;
                                if (0 < tableId)
                                {
                                    HeroTableData heroTableData = HeroTable.GetProperty(tableId);
                                    if (heroTableData != null && UserInfo.Instance != null)
                                    {
                                        // An already visible stage is switched off and on again,
                                        // so its components get OnDisable and OnEnable for the new
                                        // result.
                                        if (CommonUI.Instance._stages[0].gameObject.activeSelf)
                                        {
                                            CommonUI.Instance._stages[0].gameObject.SetActive(false);
                                            CommonUI.Instance._stages[0].gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            CommonUI.Instance._stages[0].gameObject.SetActive(true);
                                        }

                                        DisplayCharacterModel(heroTableData.DataCode, heroTableData.Title,
                                            heroTableData.Name, heroTableData.Grade);
                                        SoundManager.Instance.PlayHeroSound(heroTableData.DataCode);
                                    }
                                }
                                break;

                            case (int)MailUI.TableType.kItem:
                                tableId = buyItemList[0].table_id;
                                if (0 < tableId)
                                {
                                    ItemTableData item_table_data = ItemTable.GetProperty(tableId);
                                    ItemTypeEnum itemType = item_table_data.ItemType;
                                    // The slot list is hidden while the result is shown;
                                    // UnDisplayCharacterModel, passed by name as the close
                                    // callback, shows it again.
                                    _slotRoot.gameObject.SetActive(false); 
                                    // Outside the draw tab an item result is only a success text,
                                    // and the list is restored at once.
                                    if (State != LocalState.kDraw)
                                    {
                                        FightRatioUI.Instance.SetPurchaseSuccess(item_table_data.Name); 
                                        UnDisplayCharacterModel();
                                    }
                                    else
                                    {
                                        if (CommonUI.Instance._stages[2].gameObject.activeSelf)
                                        {
                                            CommonUI.Instance._stages[2].gameObject.SetActive(false);
                                            CommonUI.Instance._stages[2].gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            CommonUI.Instance._stages[2].gameObject.SetActive(true);
                                        }
                                        CommonUI.Instance.DisPlayForSerineBox(item_table_data.AtlasType, item_table_data.IconID, item_table_data.Name,
                                            item_table_data.Grade, buyItemList[0].quality, itemType,
                                            this, "UnDisplayCharacterModel");

                                        if (item_table_data != null)
                                        {
                                            switch (itemType)
                                            {
                                                // Equipment gets the item-shop view with the count
                                                // label hidden; other items get the box view with a
                                                // count label placed at y = -110.
                                                case ItemTypeEnum.kWeapon:
                                                case ItemTypeEnum.kArmor:
                                                case ItemTypeEnum.kAccessory:
                                                    if (CommonUI.Instance._materialItemCount != null && CommonUI.Instance._materialItemCount.gameObject.activeSelf)
                                                        CommonUI.Instance._materialItemCount.gameObject.SetActive(false);

                                                    CommonUI.Instance.DisplayItemShopUI(item_table_data.IconID, item_table_data.Name, item_table_data.Grade);
                                                    UnityEngine.Debug.Log(string.Format("Table ID : [{0}]", tableId));
                                                    break;
                                                default:
                                                    CommonUI.Instance.DisPlayForSerineBox(item_table_data.AtlasType, item_table_data.IconID, item_table_data.Name,
                                                        item_table_data.Grade, buyItemList[0].quality, item_table_data.ItemType,
                                                        this, "UnDisplayCharacterModel");

                                                    // multicount 
                                                    if (CommonUI.Instance._materialItemCount != null)
                                                    {
                                                        if (!CommonUI.Instance._materialItemCount.gameObject.activeSelf)
                                                        {
                                                            CommonUI.Instance._materialItemCount.gameObject.SetActive(true);
                                                        }
                                                        CommonUI.Instance._materialItemCount.transform.localPosition =
                                                            new Vector3(0f, -110f, 0f);
                                                        CommonUI.Instance._materialItemCount.text =
                                                            string.Format(
                                                                InGameMessageTable.GetPropertyFromLanguage(
                                                                    "_txtShopMaterialItemCountUI"), buyItemList[0].count);
                                                        CommonUI.Instance._itemGrade3.SetActive(false);
                                                        CommonUI.Instance._grade3.gameObject.SetActive(false);
                                                    }

                                                    UnityEngine.Debug.Log(string.Format("Table ID : [{0}]", tableId));
                                                    break;
                                            }

                                            if (ItemInven.Instance != null)
                                            {
                                                ItemInven.Instance.Send_C2S_Item_Inven(true);
                                            }
                                        }
                                    }
                                }
                                break;

                            case (int)MailUI.TableType.kBox:
                                // A box result gives a success text built from SellItemCount_1 +
                                // BonusCount, for example 1000 + 200 = 1200 written with group
                                // separators. If the first sell item is gold, the gold text is
                                // used; otherwise the hero level text. It then refreshes PvP,
                                // siege or siege-mode info when the bought item is of that type.
                                if (_activeProductData.DirectionType == (int)PurchaseDirectionType.kBox)
                                {
                                    _slotRoot.gameObject.SetActive(false);
                                    int itemCount = (Instance.GetActiveProduct().SellItemCount_1 + Instance.GetActiveProduct().BonusCount);

                                    string itemBoxName = string.Empty;
                                    if (ItemTable.GetProperty(_activeProductData.SellItemID_1).ItemType == ItemTypeEnum.kGold)
                                    {
                                        itemBoxName = string.Format(itemCount.ToString("N0") + InGameMessageTable.GetPropertyFromLanguage("AdvQuestClear_RandomBox_Gold"));
                                    }
                                    else
                                    {
                                        itemBoxName = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroRandomeLvCount"), itemCount);
                                    }

                                    FightRatioUI.Instance.SetPurchaseSuccess(itemBoxName);

                                    UnDisplayCharacterModel();
                                    tableId = buyItemList[0].table_id;
                                    if (0 < tableId)
                                    {
                                        ItemTableData item_table_data = ItemTable.GetProperty(tableId);
                                        if (item_table_data != null)
                                        {
                                            if (item_table_data.ItemType == ItemTypeEnum.kPvP && PvpTeamManager.Instance != null)
                                            {
                                                PvpTeamManager.Instance.Send_C2S_PvpInfo();
                                            }
                                            else if (item_table_data.ItemType == ItemTypeEnum.kSiege && TownInfo.Instance != null)
                                            {
                                                TownInfo.Instance.Send_C2S_Town_Battle_Info();
                                            }
                                            else if (item_table_data.ItemType == ItemTypeEnum.kSiegeMode && PvpArenaManager.Instance != null)
                                            {
                                                PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();
                                            }
                                        }
                                    }
                                }
                                else if (_activeProductData.DirectionType == (int)PurchaseDirectionType.kItemNormal || _activeProductData.DirectionType == (int)PurchaseDirectionType.kSerineBox)    // ItemNormal, 1 count
                                {
                                    tableId = buyItemList[0].table_id;
                                    if (0 < tableId)
                                    {
                                        ItemTableData item_table_data =
                                            ItemTable.GetProperty(tableId);
                                        _slotRoot.gameObject.SetActive(false); 
                                        if (CommonUI.Instance._stages[2].gameObject.activeSelf)
                                        {
                                            CommonUI.Instance._stages[2].gameObject.SetActive(false);
                                            CommonUI.Instance._stages[2].gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            CommonUI.Instance._stages[2].gameObject.SetActive(true);
                                        }

                                        CommonUI.Instance.DisPlayForSerineBox(item_table_data.AtlasType, item_table_data.IconID,
                                            item_table_data.Name, item_table_data.Grade, buyItemList[0].quality, item_table_data.ItemType,
                                            this, "UnDisplayCharacterModel");
                                        
                                        if (CommonUI.Instance._materialItemCount != null)
                                        {                                            
                                            CommonUI.Instance._materialItemCount.gameObject.SetActive(true);
                                            CommonUI.Instance._materialItemCount.transform.localPosition =
                                                new Vector3(0f, -110f, 0f);
                                            CommonUI.Instance._materialItemCount.text =
                                                string.Format(InGameMessageTable.GetPropertyFromLanguage("_txtShopMaterialItemCountUI"), buyItemList[0].count);
                                        }                           
                                    }
                                }
                                break;

                            default:
                                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Done"));
                                break;
                        }
                    }
                    else if (1 < buyListCount)
                    {
                        switch (buyItemList[0].table_type)  // Multiple
                        {
                            case (int)MailUI.TableType.kHero:
                                DisplayPackageHero(buyItemList);
                                if (HeroInven.Instance != null)
                                {
                                    HeroInven.Instance.Send_C2S_Hero_Inven(true);
                                }
                                break;

                            case (int)MailUI.TableType.kItem:
                                DisplayPackageItem(buyItemList);
                                if (ItemInven.Instance != null)
                                {
                                    ItemInven.Instance.Send_C2S_Item_Inven(true);
                                }
                                break;

                            case (int)MailUI.TableType.kBox:
                                break;

                            default:
                                break;
                        }
                    }
                  
                }

                // Products marked DeleteCheck 1 trigger a shop refresh after success, so the list
                // reflects the change.
                if (GetActiveProduct().DeleteCheck == 1)
                {
                    Send_ShopUI();
                }

                if (UserInfo.Instance != null)
                {
                    UserInfo.Instance.SendUserInfo(false);
                }

                
            }
            else if (purchaseStatus == PurchaseType.kNotEnoughMoney)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_ShopUI_PurchaseFail_kNotEnoughMoney"));
            }
            else if (purchaseStatus == PurchaseType.kEventOverDue)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_ShopUI_PurchaseFail_kEventOverDue"));
            }
            else if (purchaseStatus == PurchaseType.kPurchaseFail)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_ShopUI_PurchaseFail_kPurchaseFail"));
            }
            else if (purchaseStatus == PurchaseType.kBuyCountOver)
            {
                // A purchase limit tied to the VIP grade (SellType at or above kKeyCount) gets the
                // VIP message, others the plain one.
                if (_activeProductData.SellType >= (int)BuyPotionCountType.kKeyCount)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuyCountVipOver"));
                }
                else
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuyCountOver"));
                }
            }
            else if (purchaseStatus == PurchaseType.kInvenOver)
            {
                // Only these product IDs give an inventory-full message; any other kInvenOver
                // result shows nothing.
                if (    _activeProductData.ID == 9003 || 
                        _activeProductData.ID == 9004 ||
                        (1001 <= _activeProductData.ID && _activeProductData.ID <= 1018))
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopHeroInvenOver"));
                } 
                else if (_activeProductData.ID == 1061 || _activeProductData.ID == 1062)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopItemInvenOver"));
                }
            }
            else if (purchaseStatus == PurchaseType.kUnique)
            {
            }
            else if (purchaseStatus == PurchaseType.kCoolTime)
            {
                if (_productRealCoolTime.ContainsKey(GetActiveProduct().ID))
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitCoolTime"),
                                GameUtil.GetTimeString(_productRealCoolTime[GetActiveProduct().ID])));
                }
                else
                {
                    MessageBoxUI.Instance.PushMessageBox("err");
                }
            }
            else if (purchaseStatus == PurchaseType.kHacking)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUIInAppResultkHacking"));
            }
            else if (purchaseStatus == PurchaseType.kMonthLimitTime)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUI_Purchase_Result_Month_Limit"));
            }
        }
        else
        {
            UnityEngine.Debug.Log("Null packet : [ShopUIPurchase]");
        }
    }

    /// <summary>
    /// Hides the slots and lets CommonUI show the hero package, calling UnDisplayCharacterModel
    /// when it closes.
    /// </summary>
    public void DisplayPackageHero(ShopProduct[] buyItems)
    {
        _slotRoot.gameObject.SetActive(false);
        CommonUI.Instance.DisplayPackageHero(this, buyItems, "UnDisplayCharacterModel");
    }

    public void DisplayPackageItem(ShopProduct[] buyItems)
    {
        _slotRoot.gameObject.SetActive(false);
        CommonUI.Instance.DisplayPackageItem(this, buyItems, "UnDisplayCharacterModel");
    }

    /// <summary>
    /// Shows the bought hero's model through CommonUI with the light off; nothing happens when
    /// CommonUI is missing.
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
    /// Close callback of every result view: hides CommonUI, shows the slots again and refreshes the
    /// currency labels. A limited product that reached its BuyCount gets its slot marked full and a
    /// shop refresh, and the method returns. Otherwise a reply with a cool time triggers a refresh
    /// and records the time, and limited-count products also trigger a refresh.
    /// </summary>
    public void UnDisplayCharacterModel()
    {
        CommonUI.Instance.Hide();
        _slotRoot.gameObject.SetActive(true);
        UpdateTopInfo();
        
        if (_activeProductData.BuyType == (int)BuyType.kLimit)
        {
            for (int i = 0; i < Instance._prShopUI.override_datas.Length; i++)
            {
                if (Instance._prShopUI.override_datas[i].id == _activeProductData.ID &&
                    Instance._prShopUI.override_datas[i].buy_count >= _activeProductData.BuyCount)
                {                    
                    for (int j = 0; j < _slotObjList.Count; j++)
                    {
                        if (_slotObjList[j]._slotData.ID == _activeProductData.ID)
                        {
                            // The price icon is hidden and the price label shows the sold-out text
                            // until the refreshed list arrives.
                            _slotObjList[j]._iconPriceType.gameObject.SetActive(false);
                            _slotObjList[j]._label_ShopUI_Price_Before.text =
                                InGameMessageTable.GetPropertyFromLanguage("ShopUI_BuyCount_Full");                            
                            Send_ShopUI();                         
                            return; 
                        }
                    }
                }
            }
        }

        if (_prShopUIPurchase != null && _prShopUIPurchase.cool_time > 0)
        {
            Send_ShopUI();
            // Any old entry is removed first, because Dictionary.Add throws on a key that already
            // exists.
            if (_buyCoolTimeItem.ContainsKey(GetActiveProduct().ID))
            {
                _buyCoolTimeItem.Remove(GetActiveProduct().ID);
                _buyCoolTimeItem.Add(GetActiveProduct().ID, _prShopUIPurchase.cool_time);
            }
            else
            {
                _buyCoolTimeItem.Add(GetActiveProduct().ID, _prShopUIPurchase.cool_time);
            }
        }

        if (_activeProductData.BuyType == (int)BuyType.kLimitCount)
        {
            Send_ShopUI(); 
        }
        
    }

    /// <summary>
    /// Puts the background back to the alpha captured in Awake after FillBackgroundAlpha.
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

    /// <summary>
    /// Makes the background fully opaque; RestoreBacgroundAlpha undoes it.
    /// </summary>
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
    /// Title for the top bar: the active product's name, or the localized shop name when there is
    /// no product or its name is empty, as with the initial empty product.
    /// </summary>
    public string GetActiveTopInfo()
    {
        string strName = InGameMessageTable.GetPropertyFromLanguage("Shop");
        if (_activeProductData != null && !string.IsNullOrEmpty(_activeProductData.Name))
        {
            strName = _activeProductData.Name;
        }
        return strName; 
    }

    /// <summary>
    /// Slides the panel to x = 1000 over 0.5 seconds; BackTweenMove slides it back to the origin.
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
    /// Gold button. The mall is locked while the player has no record of the quest named by the
    /// global "MallButton_Disable" note; if that quest is not in the table, the button works
    /// anyway. The lobby's shop button runs, this screen is activated and WaitOnClickTab starts
    /// again.
    /// </summary>
    public void OnClickTopGoldButton()
    {
        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
        if (questInfo == null)
        {
            QuestTableData questTableData = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
            if (questTableData != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTableData.name));
                return;
            }
        }
        TownLobbyUI.Instance.OnClickShopButton(); 

        if( gameObject.activeSelf == false )
        {
            gameObject.SetActive( true );
        }
        
        // StopCoroutine with a name stops only coroutines started by that name, so starting by
        // name as well keeps at most one waiter running.
        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kGold);
    }

    /// <summary>
    /// Gem button: after the same lock check it opens the shop, shows ShopUI's slot list and closes
    /// an open CommonUI view, without starting a waiter here.
    /// </summary>
    public void OnClickTopJewelButton()
    {
        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
        if (questInfo == null)
        {
            QuestTableData questTableData = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
            if (questTableData != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTableData.name));
                return;
            }
        }
        TownLobbyUI.Instance.OnClickShopButton();
        ShopUI.Instance._slotRoot.gameObject.SetActive(true);

        if (CommonUI.Instance.gameObject.activeSelf)
        {
            CommonUI.Instance.Hide();
        }
    }

    public void OnClickTopKeyButton()
    {
        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
        if (questInfo == null)
        {
            QuestTableData questTableData = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
            if (questTableData != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTableData.name));
                return;
            }
        }
        TownLobbyUI.Instance.OnClickShopButton();

        if( gameObject.activeSelf == false )
        {
            gameObject.SetActive( true );
        }

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kKey);
    }

    public void OnClickTopDrawButton()
    {
        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
        if (questInfo == null)
        {
            QuestTableData questTableData = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
            if (questTableData != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTableData.name));
                return;
            }
        }
        TownLobbyUI.Instance.OnClickShopButton();

        if( gameObject.activeSelf == false )
        {
            gameObject.SetActive( true );
        }

        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kSoulStone);
    }

    public void OnClickTopProtectiveButton()
    {
        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
        if (questInfo == null)
        {
            QuestTableData questTableData = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
            if (questTableData != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTableData.name));
                return;
            }
        }
        TownLobbyUI.Instance.OnClickShopButton();

        if( gameObject.activeSelf == false )
        {
            gameObject.SetActive( true );
        }
        
        StopCoroutine("WaitOnClickTab");
        StartCoroutine("WaitOnClickTab", LocalState.kEtc);
    }
    
    public void BuyGold()
    {
        OnClickTopGoldButton();
    }

    /// <summary>
    /// Message box callback for a gem shortfall: shows the slots and flags ShopUI to be hidden at
    /// this screen's next SwitchStage(kMain), then opens the gem tab through ShopUI.
    /// </summary>
    public void BuyGem()
    {
        if (_slotRoot != null && !_slotRoot.gameObject.activeSelf)
        {
            _slotRoot.gameObject.SetActive(true);
        }

        ShopUI.Instance.isDrawSkip = true;
        ShopUI.Instance.OnClickTopJewelButton();
    }

    public void BuyKey()
    {
        OnClickTopKeyButton();
    }

    public void BuyDraw()
    {
        OnClickTopDrawButton();
    }

    /// <summary>
    /// Forwards to ShopUI, which handles the event shop.
    /// </summary>
    public void BuyEventShop()
    {
        ShopUI.Instance.BuyEventShop();
    }

    /// <summary>
    /// Waits for the shop info reply, checking every 0.1 seconds, then closes an open CommonUI view
    /// and shows the slots. The tab argument is not used. If the reply never sets _isUpdate, the
    /// loop keeps waiting until the coroutine is stopped or the object is deactivated.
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

        _isFirstShow = false;
        yield break;
    }

    /// <summary>
    /// Closes the friend panel and keeps the chosen friend for Send_ShopUI_Present. It then asks
    /// for confirmation with the friend's nickname and the product name; a null friend ends the
    /// flow.
    /// </summary>
    public void OnClickSendPresent(FriendInfo friendInfo)
    {
        ShopUIPresentPanel.Instance.Hide();
        StoreTableData productData = Instance.GetActiveProduct();

        if (friendInfo != null)
        {
            UnityEngine.Debug.Log("friendInfo_userid : " + friendInfo.user_uid);

            _sendFriendInfo = friendInfo;
        }
        else
        {
            UnityEngine.Debug.Log("friendData Null!!");
            return;
        }

        if (productData != null)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISendPresent"),
                friendInfo.nickname, productData.name),
                gameObject, "ShopUI_Present_InApp", InGameMessageTable.GetPropertyFromLanguage("CommonUI_OK_Button2"));
        }
        else
        {
            UnityEngine.Debug.Log("Product Data Null!!");
        }
    }

    public void OnClickSearchFriend()
    {
        Send_ShopUI_FriendFind();
    }

    /// <summary>
    /// Gem amount sent with a present, by product ID. Example: 3009 gives 90, and any ID not listed
    /// gives 0.
    /// </summary>
    public int getJewelCount(int productId)
    {
        switch (productId)
        {
            case 3007:
                return 27;
            case 3008:
                return 45;
            case 3009:
                return 90;
            case 3010:
                return 300;
            case 3011:
                return 520;
            case 3012:
                return 1100;
            default:
                return 0;
        }
    }

    public void ShopUI_Present_InApp()
    {
    }

    /// <summary>
    /// Sends the present to the friend kept by OnClickSendPresent, with the gem amount for the
    /// active product.
    /// </summary>
    public void Send_ShopUI_Present()
    {
        _isUpdate = false;

        if (_sendFriendInfo != null)
        {
            CPacket packet = new CPacket();
            C2S_ShopUI_Present bsonPacket = new C2S_ShopUI_Present();
            bsonPacket.to_user_uid = _sendFriendInfo.user_uid;

            UnityEngine.Debug.Log("to_user_id : " + _sendFriendInfo.user_uid);
            UnityEngine.Debug.Log("jewel count : " + getJewelCount(_activeProductData.ID));
            bsonPacket.jewel_count = getJewelCount(_activeProductData.ID);
            packet.AddBsonPacket(bsonPacket, PacketType.Shop_Present);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
        else
        {
            UnityEngine.Debug.Log("sednFriendInfo Data Null");
        }
    }

    /// <summary>
    /// Shows the present result; results outside the three handled codes show nothing.
    /// </summary>
    public void Recv_ShopUI_Present(CPacket packet)
    {
        if (packet != null)
        {
            _prShopUIPresent = packet.GetBsonPacket<S2C_ShopUI_Present>();

            _isUpdate = true;

            switch ((ShopUI_Present_Result)_prShopUIPresent.result)
            {
                case ShopUI_Present_Result.kSuccess:
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("ShopUI_Present_Result_kSuccess"));
                    break;
                case ShopUI_Present_Result.kNotFoundFriend:
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("ShopUI_Present_Result_kNotFoundFriend"));
                    break;
                case ShopUI_Present_Result.kUnkownErr:
                    MessageBoxUI.Instance.PushMessageBox("Unknown Server Err");
                    break;

                default:
                    break;
            }
        }
        else
        {
            UnityEngine.Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// Searches a friend by the nickname typed in the present panel. Empty input, or input still
    /// equal to the localized placeholder, closes the panel instead of sending.
    /// </summary>
    public void Send_ShopUI_FriendFind()
    {
        if (string.IsNullOrEmpty(
                ShopUIPresentPanel.Instance._inputField.GetComponentInChildren<UILabel>().text) ||
            ShopUIPresentPanel.Instance._inputField.GetComponentInChildren<UILabel>().text ==
            InGameMessageTable.GetPropertyFromLanguage("ShopUiSearchText"))
        {
            ShopUIPresentPanel.Instance.Hide();
            MessageBoxUI.Instance.PushMessageBox("ShopUISearchFail");
            return;
        }

        _isUpdate = false;

        CPacket packet = new CPacket();
        C2S_FriendFind bsonPacket = new C2S_FriendFind();
        bsonPacket.nickname = ShopUIPresentPanel.Instance._inputField.GetComponentInChildren<UILabel>().text;
        packet.AddBsonPacket(bsonPacket, PacketType.Friend_Find);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// A found friend, or one already on the list, continues the present flow through
    /// OnClickSendPresent.
    /// </summary>
    public void Recv_ShopUI_FriendFind(CPacket packet)
    {
        if (packet != null)
        {
            ShopUIPresentPanel.Instance.Hide();

            _prShopUISearchFriend = packet.GetBsonPacket<S2C_FriendFind>();

            _isUpdate = true;

            UnityEngine.Debug.Log("result: " + _prShopUISearchFriend.result);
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
                default:
                    break;
            }
        }
        else
        {
            UnityEngine.Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// Refreshes every currency label from the current user data.
    /// </summary>
    public void UpdateTopInfo()
    {
        UpdateGemLabel();
        UpdateGoldLabel();
        UpdatePointLabel();
        UpdateVipLabel();
    }

    /// <summary>
    /// Gems above 100000 are shown in whole thousands with a K: 123456 gives "123K". Exactly 100000
    /// shows "100,000" in a culture that groups by thousands.
    /// </summary>
    public void UpdateGemLabel()
    {
        if (100000 < UserInfo.Instance.UserInfoData.gem)
        {
            _lblGemCount.text = string.Format("{0}K",
                (UserInfo.Instance.UserInfoData.gem / 1000));
        }
        else
        {
            _lblGemCount.text = UserInfo.Instance.UserInfoData.gem.ToString("N0");
        }
    }

    public void UpdateGoldLabel()
    {
        _lblGoldCount.text = UserInfo.Instance.UserInfoData.gold.ToString("N0");
    }

    public void UpdatePointLabel()
    {
        _lblPointCount.text = string.Format("{0}",
            UserInfo.Instance.UserInfoData.friendship_point.ToString("N0"));
    }

    /// <summary>
    /// The VIP label takes its amount from the login result, not from user info, so it changes only
    /// when that result does.
    /// </summary>
    public void UpdateVipLabel()
    {
        _lblVipCount.text = string.Format("{0}",
            ClientSocket.Instance._loginResult.rmb.ToString("N0"));
    }

    /// <summary>
    /// Finds the first non-null event entry with this ID; false with a null result when there is
    /// none. _prShopUI must already be set.
    /// </summary>
    public bool GetEventShopDataFromID(int id, out EventStoreTableData data)
    {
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
    }

    /// <summary>
    /// Scans the inventory for item table ID 8801 and keeps the first match; with none, both fields
    /// are reset.
    /// </summary>
    public void CheckMonthPackage()
    {
        for(int i = 0; i < ItemInven.Instance.ItemInvenData.item.Count; i++)
        {
            if(ItemInven.Instance.ItemInvenData.item[i].item_table_id == 8801)
            {
                _isBuyMonthPackage = true; 
                _tempMonthPackageItem = ItemInven.Instance.ItemInvenData.item[i]; 
                return; 
            }
        }
        _isBuyMonthPackage = false;
        _tempMonthPackageItem = null; 
        return; 
    }

    /// <summary>
    /// Buying is allowed with no package, or when expire_time, read as seconds, is at most 3 whole
    /// days. TimeSpan.Days truncates: 345599 seconds (3 days 23:59:59) still counts as 3, while
    /// 345600 is 4 and is refused.
    /// </summary>
    public bool PrcMonthPackageBuy()
    {
        // 보유한 월정액 아이템 만료기간 3일 이하일 때 구매 가능
        if(_tempMonthPackageItem != null)
        {
            TimeSpan ts = TimeSpan.FromSeconds((int)_tempMonthPackageItem.expire_time);

            if(ts.Days <= 3)
            {
                // 구매 가능 
                return true; 
            }
        }
        else
        {
            return true; 
        }
        return false; 
    }

    private void SaveProductBuyData()
    {
    }

    /// <summary>
    /// Shows the top-info button and the top bar when they are hidden; ShopTopInfoOff hides both
    /// again.
    /// </summary>
    public void ShopTopInfoOn()
    {
        if (_btnTopInfo != null && _btnTopInfo.gameObject.activeSelf == false)
        {
            _btnTopInfo.gameObject.SetActive(true);
        }

        if (TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf == false)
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
    /// Sets the state to kMain, so the purchase code treats later purchases as neither draw tab nor
    /// event tab.
    /// </summary>
    public void SetExtendInventoryState()
    {
        _state = LocalState.kMain; 
    }

    public void Send_C2S_Inventory_Extend()
    {
        CPacket packet = new CPacket(); 
        C2S_Inventory_Extend bson_packet = new C2S_Inventory_Extend();
        packet.AddBsonPacket(bson_packet, PacketType.Inventory_Extend);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    
    /// <summary>
    /// A successful extension is handed to whichever inventory list is open; with neither open, the
    /// local extension count goes up by one. Results 1 and 2 are only logged.
    /// </summary>
    public void Recv_S2C_Inventory_Extend(CPacket packet)
    {
        S2C_Inventory_Extend extend = packet.GetBsonPacket<S2C_Inventory_Extend>(); 
        if (extend.result == 0)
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
            UserInfo.Instance.UserInfoData.accountInfo.InvenTimes++;            
        }
        else if (extend.result == 1)
        {
            NativeDebug.LogError("buy times is max"); 
        }
        else if (extend.result == 2)
        {
            NativeDebug.LogError("gem isn't enough"); 
        }
    }

    /// <summary>
    /// Times the player has bought a product, taken from the server's override data; 0 when there
    /// is no shop info yet or no entry for the ID.
    /// </summary>
    public int GetItemBuyTimes(int storeid)
    {
        if (_prShopUI != null)
        {
            ShopOverrideData data = System.Array.Find<ShopOverrideData>(_prShopUI.override_datas, rsh => { return rsh.id == storeid; });

            if (data != null)
            {
                return data.buy_count;
            }
        }

        return 0; 
    }

    /// <summary>
    /// Restarts ClickArrow so a new click does not overlap a running one; OnClickRightArrow does
    /// the same in the other direction.
    /// </summary>
    public void OnClickLeftArrow()
    {
        Debug.Log("OnClickLeftArrow");
        StopCoroutine("ClickArrow");
        StartCoroutine("ClickArrow", true);

    }

    public void OnClickRightArrow()
    {
        Debug.Log("OnClickRightArrow");
        StopCoroutine("ClickArrow");
        StartCoroutine("ClickArrow", false);
    }

    /// <summary>
    /// Drags the camera by 200 units in one step with smooth drag start off, then turns it back on.
    /// Left is +200 and right is -200, against the 106 and 941 arrow bounds checked in Update.
    /// </summary>
    private IEnumerator ClickArrow(bool isLeft)
    {
        _draggableCamera.smoothDragStart = false;

        if (isLeft)
        {
            _draggableCamera.Drag(new Vector2(200f, 0f));
            _draggableCamera.smoothDragStart = true;
            yield break;
        }
        else
        {
            _draggableCamera.Drag(new Vector2(-200f, 0f));
            _draggableCamera.smoothDragStart = true;
            yield break;
        }
    }
    
    #region draw ui balance variable
    /// <summary>
    /// Set when the shop's event popup has been requested, so Recv_ShopUI asks for it only once.
    /// </summary>
    private bool _showEventPopup = false;

    /// <summary>
    /// When true, the next Recv_ShopUI only refreshes the box labels and clears this flag.
    /// </summary>
    private bool _isBoxQuest = false;
    #endregion

    #region Enum

    /// <summary>
    /// States shared by SwitchStage (kMain, kClose) and SwitchState (kDraw, kEvent); other values
    /// are logged and ignored by both. Tab values start at 10, so state - 10 gives a store row's
    /// Tap, and kDraw maps to 0.
    /// </summary>
    public enum LocalState : int
    {
        kUnknown = 0,               // Default Setting
        kMain = 1,              // Main Call 
        kClose = 2,             // It's Time Run  Close 

        kDraw = 10,
        kGold = 11,
        kSoulStone = 12,
        kKey = 13,
        kGem = 14,
        kEtc = 15,

        kRMB = 16,
        kEvent = 17,
    }

    #endregion

    #region Send Friend Present

    /// <summary>
    /// Friend chosen for a present, kept between the confirmation box and Send_ShopUI_Present.
    /// </summary>
    private FriendInfo _sendFriendInfo;

    #endregion

    /// <summary>
    /// Set by Show and cleared by Hide.
    /// </summary>
    public bool isShow;
}
