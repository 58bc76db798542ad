/*
 * Runs the mail inbox screen and its request/response cycle with the server. Show clears the
 * cached responses, sends a Mail_New request and starts a coroutine that polls a flag until the
 * response handler sets it; the coroutine then shows the main stage, sets each tab's badges and
 * selects the first tab. Selecting a tab stores its MailType in _stateSlot and requests that tab's
 * list, whose response fills a pool of MailUISlot objects. A slot's fetch button checks inventory
 * room, records the slot in _activeSlot and sends Mail_Fetch; the fetch response reads _activeSlot
 * to hide that slot and show the reward. Fetch-all sends the current tab's type and hides every
 * slot whose uid comes back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class MailUI : MonoBehaviour
{
    /// <summary>
    /// Loop bound for the four per-tab arrays (_tabs, _tabNewSprites, _tabHaveSprites) and for the
    /// server's mail_state array.
    /// </summary>
    public const int MaxMailTabs = 4;
    public const int MaxMailInven = 50;
    public const int MaxExpireTime = 3;
    /// <summary>
    /// SlotReposition enables vertical dragging only when more than this many slots are active.
    /// </summary>
    public const int MinSlotScroll = 3;

    // Cache
    public static MailUI Instance;

    /// <summary>
    /// Localization assigns properties[i] to element i, so there must be no more than 12 labels;
    /// element 4 is the fetch-all label whose color SlotReposition switches between bright and dim.
    /// </summary>
    public UILabel[] _staticLabels;
    /// <summary>
    /// ChangeStage indexes elements 0 to 2, so at least three stages must be assigned.
    /// </summary>
    public GameObject[] _stages;

    /// <summary>
    /// Last state passed to ChangeStage; Unknown is never stored.
    /// </summary>
    public State _state;
    /// <summary>
    /// Currently selected tab; its enum name, for example "kGift", is sent as mail_type in list and
    /// fetch-all requests, and the fetch-all bag check applies only to kDraw.
    /// </summary>
    public MailType _stateSlot;

    /// <summary>
    /// Cleared before the Mail_New request and set by its response handler; WaitUntilRecvData polls
    /// it.
    /// </summary>
    private bool _isUpdate = false;

    private Dictionary<ItemTypeEnum, string> _itemNameDic;

    /// <summary>
    /// Latest response of each kind; PrepareVariable clears all four on every Show so a new session
    /// does not act on earlier data.
    /// </summary>
    private S2C_Mail_New _prMail;
    private S2C_Mail_List _prGetMail;
    private S2C_Mail_Fetch _prFetchMail;
    private S2C_Mail_FetchAll _prFetchAllMail;

    /// <summary>
    /// Slot whose fetch button was last pressed; the fetch response and StartMailAniReward read its
    /// mail info and item data, so a fetch response is expected only after a click set it.
    /// </summary>
    private MailUISlot _activeSlot;

    /// <summary>
    /// Set on Show and cleared after the first tab selection, so only the first pass through
    /// WaitUntilRecvData calls OnClickTab1 directly.
    /// </summary>
    private bool _isFirstShow = true;

    //--------------------------------------------------------------------
    // Mail Inventory
    //--------------------------------------------------------------------    
    public UIToggle[] _tabs;
    public UISprite[] _tabNewSprites;
    public UISprite[] _tabHaveSprites;
    public UISprite[] _tabIconSprites;
    public UILabel[] _tabLabels;

    /// <summary>
    /// Index of the tab whose list arrived last, or -1 right after Show; the next list response
    /// turns off that tab's "new" badge.
    /// </summary>
    private int _prevTabNum;

    public UIDraggableCamera _draggableCamera;
    public SpringPosition _springPosition;
    public UITable _slotTable;
    public GameObject _slotPrefab;

    /// <summary>
    /// Pool of slot objects; it only grows, and slots are hidden rather than destroyed so SetupList
    /// can reuse them.
    /// </summary>
    private List<MailUISlot> _mailSlots = new List<MailUISlot>();
    /// <summary>
    /// Set when Send_C2S_Mail_New has already hidden the slots, so the next list request skips
    /// clearing once and then resets it.
    /// </summary>
    private bool _slotClearFlag = false;

    public UIButton _fetchAllButton;
    public UILabel _labelEmptyMail;

    public GameObject _modelPosition;
    public GameObject _gradePostion;
    public GameObject[] _gradeObjs;

    // hero info
    public UILabel _modelName;
    /// <summary>
    /// Number of entries in the last list response, counting null or zero-uid entries; the draw-tab
    /// fetch-all bag check uses it.
    /// </summary>
    private int mailCount;


    //--------------------------------------------------------------------
    // Protocol
    //--------------------------------------------------------------------    
    private enum LocalPacketType
    {
        Unknown = 0,

        kMail,
        kGetMail,
        kFetchMail,
        kFetchAllMail
    }

    /// <summary>
    /// Compared with a mail's table_type: 2 is a hero mail and 3 an item mail, matching
    /// TableType.kHero and kItem numerically.
    /// </summary>
    public enum ActionType
    {
        Unknown = 0,
        kHero = 2,
        kAchieve = 3,
    }

    /// <summary>
    /// Chooses which of the three stage objects ChangeStage shows.
    /// </summary>
    public enum State
    {
        Unknown = 0,
        kMain,
        kGetHeroPet,
        kGetItem,
        kCommonHeroPet
    }

    public enum TableType
    {
        Unknown = 0,
        kMoney = 1,
        kHero = 2,
        kItem = 3,
        kPet = 4,
        kBox = kMoney,  // a shop product's table_type 1 is an item box (ShopProduct)
    }

    /// <summary>
    /// Each value minus one is its tab index, so kGift is tab 0 and kDraw tab 3.
    /// </summary>
    public enum MailType
    {
        Unknown = 0,
        kGift = 1,
        kHeart = 2,
        kKey = 3,
        kDraw = 4
    }

    //--------------------------------------------------------------------
    // Mono Functions
    //--------------------------------------------------------------------    
    void Awake()
    {
        // A second MailUI destroys itself, leaving the existing Instance in place.
        if (Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;            
        }
    }

    /// <summary>
    /// Handlers are registered here, so responses are only processed after Start has run.
    /// </summary>
    void Start()
    {
        Localization();

        // Add Packet
        PacketManager.Instance.AddPacket(PacketType.Mail_New, Recv_S2C_Mail_New);
        PacketManager.Instance.AddPacket(PacketType.Mail_List, Recv_S2C_Mail_List);
        PacketManager.Instance.AddPacket(PacketType.Mail_Fetch, Recv_S2C_Mail_Fetch);
        PacketManager.Instance.AddPacket(PacketType.Mail_FetchAll, Recv_S2C_Mail_FetchAll);
    }

    /// <summary>
    /// Must run only once per instance, because Dictionary.Add throws on a key that is already
    /// present.
    /// </summary>
    void Localization()
    {
        string[] properties = new string[]{
            "Text_Tab_MailUI1_1Gift",       // 0
            "Text_Tab_MailUI1_2Key",        // 1
            "Text_Tab_MailUI1_3Etc",        // 2
            "Text_MailUI1_BackExplain",     // 3
            "Text_Button_MailUI1_FetchAll", // 4

            "Text_MailUI2_BackTitle",   // 5
            "Text_Button_MailUI2_OK",   // 6

            "Text_Tab_MailUI1_4Draw",   // 7

            "Text_Tab_MailUI1_1Gift",   // 8
            "Text_Tab_MailUI1_3Etc",    // 9
            "Text_Tab_MailUI1_2Key",    // 10
            "Text_Tab_MailUI1_4Draw",   // 11
        };

        //Tab 갯수가 5개 이상일 시 링크 업데이트가 필요

        for (int i = 0; i < _staticLabels.Length; ++i)
        {
            // A null label is logged and skipped, so the other labels are still filled.
            if (_staticLabels[i] != null && properties[i] != null)
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(properties[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        //Add NameDic
        if (_itemNameDic == null)
        {
            _itemNameDic = new Dictionary<ItemTypeEnum, string>();
        }

        _itemNameDic.Add(ItemTypeEnum.kGold, InGameMessageTable.GetPropertyFromLanguage("ItemType_Gold"));
        _itemNameDic.Add(ItemTypeEnum.kKey, InGameMessageTable.GetPropertyFromLanguage("ItemType_Key"));
        _itemNameDic.Add(ItemTypeEnum.kHeart, InGameMessageTable.GetPropertyFromLanguage("ItemType_Heart"));
        _itemNameDic.Add(ItemTypeEnum.kJewel, InGameMessageTable.GetPropertyFromLanguage("ItemType_Jewel"));
        _itemNameDic.Add(ItemTypeEnum.kBuff, InGameMessageTable.GetPropertyFromLanguage("ItemType_Buff"));
        _itemNameDic.Add(ItemTypeEnum.kPvP, InGameMessageTable.GetPropertyFromLanguage("ItemType_Pvp"));
        _itemNameDic.Add(ItemTypeEnum.kSiege, InGameMessageTable.GetPropertyFromLanguage("ItemType_Siege"));
        _itemNameDic.Add(ItemTypeEnum.kSiegeMode, InGameMessageTable.GetPropertyFromLanguage("ItemType_SiegeMode"));
        _itemNameDic.Add(ItemTypeEnum.kMateriel, InGameMessageTable.GetPropertyFromLanguage("ItemType_Materiel"));
        _itemNameDic.Add(ItemTypeEnum.kAttribute, InGameMessageTable.GetPropertyFromLanguage("ItemType_Attribute"));

        if (_labelEmptyMail != null)
        {
            _labelEmptyMail.text = InGameMessageTable.GetPropertyFromLanguage("_txtMailEmpty");
        }
    }

    /// <summary>
    /// The order matters: stages are hidden and cached responses cleared before the request goes
    /// out, and the first-show flag and previous tab index are reset for the coroutine that the
    /// request starts.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);

        TurnOffStage();

        PrepareVariable();        

        Send_C2S_Mail_New();

        _isFirstShow = true;
        _prevTabNum = -1;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }


    //--------------------------------------------------------------------
    // User Defined Functions
    //--------------------------------------------------------------------    
    void TurnOffStage()
    {
        // Stage elements are not null-checked; only stages that are currently active are turned
        // off.
        if (_stages != null)
        {
            for (int i = 0; i < _stages.Length; ++i)
            {
                if (_stages[i].activeSelf)
                {
                    _stages[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Clears all four cached responses so nothing from a previous session is read before new
    /// replies arrive.
    /// </summary>
    void PrepareVariable()
    {
        if (_prMail != null)
        {
            _prMail = null;
        }

        if (_prGetMail != null)
        {
            _prGetMail = null;
        }

        if (_prFetchMail != null)
        {
            _prFetchMail = null;
        }

        if (_prFetchAllMail != null)
        {
            _prFetchAllMail = null;
        }
    }

    /// <summary>
    /// Hides every pooled slot without destroying it.
    /// </summary>
    void ClearSlot()
    {
        if (_mailSlots != null && 0 < _mailSlots.Count)
        {
            foreach (MailUISlot slot in _mailSlots)
            {
                slot.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The string-named coroutine is stopped before it is restarted, so repeated calls leave a
    /// single poll waiting for this response.
    /// </summary>
    public void Send_C2S_Mail_New()
    {
        _isUpdate = false;

        CPacket packet = new CPacket();
        C2S_Mail_New bson = new C2S_Mail_New();
        packet.AddBsonPacket(bson, PacketType.Mail_New);
        ClientSocket.Instance.SendPacketWaitRequest(packet);

        // Slots are hidden here and the flag is set so that the list request made by the first tab
        // selection does not hide them a second time.
        ClearSlot();
        _slotClearFlag = true;

        StopCoroutine("WaitUntilRecvData");
        StartCoroutine("WaitUntilRecvData");
    }

    /// <summary>
    /// Checks every 0.1 seconds until the Mail_New handler sets _isUpdate, then runs the screen
    /// setup once.
    /// </summary>
    private IEnumerator WaitUntilRecvData()
    {
        while (_isUpdate == false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf)
        {
            TownLobbyUI.Instance.Hide();
        }

        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMailUI);

        ChangeStage(State.kMain);

        SetupTabState();
        // On the first show with tab 1 already on, OnClickTab1 is called directly to request the
        // gift list; otherwise the first toggle is switched on.
        if (_isFirstShow == true && _tabs[0].value == true)
        {
            OnClickTab1();
        }
        else
        {
            _tabs[0].value = true;
        }
        _isFirstShow = false;


        yield break;
    }

    /// <summary>
    /// Only a non-null packet stores the response and releases the waiting coroutine; a null packet
    /// leaves it polling.
    /// </summary>
    void Recv_S2C_Mail_New(CPacket packet)
    {
        if (packet != null)
        {
            _prMail = packet.GetBsonPacket<S2C_Mail_New>();

            _isUpdate = true;
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// The list requested is the one for _stateSlot, so the tab handlers set it before calling
    /// here.
    /// </summary>
    public void Send_C2S_Mail_List()
    {
        CPacket packet = new CPacket();
        C2S_Mail_List bson = new C2S_Mail_List();
        bson.mail_type = _stateSlot.ToString();
        packet.AddBsonPacket(bson, PacketType.Mail_List);
        ClientSocket.Instance.SendPacketWaitRequest(packet);

        // Normally the pooled slots are hidden while the list loads; right after Send_C2S_Mail_New
        // they are already hidden, so only the flag is reset.
        if (_slotClearFlag == false)
        {
            ClearSlot();
        }
        else
        {
            _slotClearFlag = false;
        }
    }

    /// <summary>
    /// The badge update runs before SetupList. Example: tab 0's list arrives after Show (prev -1),
    /// so nothing is cleared and prev becomes 0; when tab 1's list arrives next, tab 0's "new"
    /// badge is turned off and prev becomes 1.
    /// </summary>
    void Recv_S2C_Mail_List(CPacket packet)
    {
        if (packet != null)
        {
            _prGetMail = packet.GetBsonPacket<S2C_Mail_List>();

            // 이전 탭에 대한 처리
            for (int i = 0; i < MaxMailTabs; ++i)
            {
                if (_tabs[i] != null && _tabs[i].value == true)
                {
                    if (0 <= _prevTabNum)
                    {
                        if (_tabNewSprites[_prevTabNum] != null && _tabNewSprites[_prevTabNum].enabled == true)
                        {
                            _tabNewSprites[_prevTabNum].enabled = false;
                        }
                    }

                    _prevTabNum = i;

                    break;                       
                }
            }

            SetupList();
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// Requests the mail with this uid; the result arrives in Recv_S2C_Mail_Fetch, which relies on
    /// _activeSlot being set.
    /// </summary>
    public void Send_C2S_Mail_Fetch(int uid)
    {
        CPacket packet = new CPacket();
        C2S_Mail_Fetch bson = new C2S_Mail_Fetch();
        bson.uid = uid;
        packet.AddBsonPacket(bson, PacketType.Mail_Fetch);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// The reward is shown only when recv_uid, table_id and table_type are all positive and
    /// recv_uid equals the active slot's uid; otherwise the slot stays visible.
    /// </summary>
    void Recv_S2C_Mail_Fetch(CPacket packet)
    {
        if (packet != null)
        {
            _prFetchMail = packet.GetBsonPacket<S2C_Mail_Fetch>();

            int attachCount;

            if (_prFetchMail != null)
            {

                if (_prFetchMail.recv_uid > 0 && _prFetchMail.table_id > 0 && _prFetchMail.table_type > 0)
                {
                    attachCount = _prFetchMail.recv_uid;

                    MailInfo mailInfo = _activeSlot._mailInfo;

                    if (attachCount == mailInfo.uid)
                    {
                        if (TopInfoUI.Instance != null)
                        {
                            //
                            // Draw Mail
                            //
                            _activeSlot.gameObject.SetActive(false);
                            // The fetched slot is hidden before the display branch so the list
                            // compacts and the empty state and fetch-all button are updated.
                            SlotReposition();

                            // For item mail, draw-hero and evolution items show the hero the
                            // server returned as a draw card; any other item either shows the item
                            // popup when it goes into the bag or just refreshes user info.
                            if (mailInfo.table_type == (int)MailUI.ActionType.kAchieve) // kItem
                            {
                                ItemTypeEnum itemType = ((ItemTableData)_activeSlot._itemData).ItemType;

                                switch (itemType)
                                {
                                    case ItemTypeEnum.kDrawHero:
                                    case ItemTypeEnum.kEvolution:

                                        TableType receiveTableType = (TableType)_prFetchMail.table_type;
                                        int receiveTableId = _prFetchMail.table_id;

                                        if (CommonUI.Instance != null && 
                                            receiveTableType != TableType.Unknown && 
                                            0 < receiveTableId)
                                        {
                                            // Only a returned table type of kHero is displayed;
                                            // other types do nothing here.
                                            switch (receiveTableType)
                                            {
                                                case TableType.kHero:
                                                    HeroTableData heroData = HeroTable.GetProperty(receiveTableId);
                                                    if (heroData != null)
                                                    {
                                                        ChangeStage(State.kCommonHeroPet);

                                                        CommonUI.Instance.TurnOffLight();
                                                        // The card's callback is named "OnClickOkBtn" on
                                                        // this object, which hides the card and returns to
                                                        // the main stage.
                                                        CommonUI.Instance.DisplayDrawCard(heroData.DataCode, heroData.Title, heroData.Name, heroData.Grade, this, "OnClickOkBtn", CommonUI.LocalEnum.kResultDrawEffect);
                                                        SoundManager.Instance.PlayHeroSound(heroData.DataCode);
                                                    }
                                                    break;
                                            }
                                        }
                                        
                                        break;

                                    default:
                                        #region InBag의 처리
                                        if (((ItemTableData)_activeSlot._itemData).CheckInBag())
                                        {
                                            ItemTableData itemData = ItemTable.GetProperty(_prFetchMail.table_id);
                                            if (itemData != null)
                                            {
                                                if (CommonUI.Instance._materialItemCount != null && CommonUI.Instance._materialItemCount.gameObject.activeSelf)
                                                {
                                                    CommonUI.Instance._materialItemCount.gameObject.SetActive(false);
                                                }

                                                CommonUI.Instance.DisplayItem(itemData.AtlasType, itemData.IconID, itemData.Name, itemData.Grade, _prFetchMail.quality, itemData.ID);
                                            }
                                        }
                                        else if (UserInfo.Instance != null)
                                        {
                                            UserInfo.Instance.SendUserInfo();
                                        }
                                        #endregion
                                        break;
                                }
                            }
                            else if (mailInfo.table_type == (int)MailUI.ActionType.kHero)
                            {
                                TableType receiveTableType = (TableType)_prFetchMail.table_type;
                                int receiveTableId = _prFetchMail.table_id;

                                if (CommonUI.Instance != null &&
                                    receiveTableType != TableType.Unknown &&
                                    0 < receiveTableId)
                                {
                                    switch (receiveTableType)
                                    {
                                        case TableType.kHero:
                                            HeroTableData heroData = HeroTable.GetProperty(receiveTableId);
                                            if (heroData != null)
                                            {
                                                ChangeStage(State.kCommonHeroPet);

                                                CommonUI.Instance.DisplayDrawCard(heroData.DataCode, heroData.Title, heroData.Name, heroData.Grade, this, "OnClickOkBtn", CommonUI.LocalEnum.kResultDrawEffect);
                                            }
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                Debug.Log(string.Format("Not support type : [{0}]", mailInfo.table_type.ToString()));                               
                            }
                            // Runs for every matched fetch, including unsupported table types.
                            StartMailAniReward();
                        }                        
                    }
                }
                else
                {
                    string message = InGameMessageTable.GetPropertyFromLanguage("LabelMailHeroInvenOver");
                }
            }
            else
            {
                NativeDebug.LogError("Empty Receive Packet inside value");
            }
        }
        else
        {
            NativeDebug.LogError("Empty Receive Packet");
        }
    }

    /// <summary>
    /// Builds one-entry name and count lists and passes them to FightRatioItems. For item mail
    /// (table_type 3) with count 5 the lists are [item name] and [5], using the hero name if
    /// table_id is not an item; for other mail the hero name is paired with count 1, and nothing
    /// plays if that hero is not found.
    /// </summary>
    private void StartMailAniReward()
    {
        List<string> itemNamesAchieve = new List<string>();
        List<int> itemCountsAchieve = new List<int>();

        MailInfo mailInfo = _activeSlot._mailInfo;
        if (mailInfo.table_type == 3)
        {
            ItemTableData itemData = ItemTable.GetProperty(_prFetchMail.table_id);

            if (itemData != null)
            {
                itemNamesAchieve.Add(itemData.name);
                itemCountsAchieve.Add(mailInfo.count);
            }
            else
            {
                HeroTableData heroData = HeroTable.GetProperty(_prFetchMail.table_id);

                itemNamesAchieve.Add(heroData.name);
                itemCountsAchieve.Add(mailInfo.count);
            }
            
        }
        else
        {
            HeroTableData itemData = HeroTable.GetProperty(_prFetchMail.table_id);
            if (itemData == null)
            {
                return;
            }

            itemNamesAchieve.Add(itemData.name);
            itemCountsAchieve.Add(1);
        }
        NativeDebug.LogError("itemNamesAchieve:" + itemNamesAchieve[0]);
        NativeDebug.LogError("itemCountsAchieve:" + itemCountsAchieve[0]);
        FightRatioItems.Instance.StartPlayItemsDes(itemNamesAchieve, itemCountsAchieve);
    }

    /// <summary>
    /// Only the draw tab checks bag room, passing mailCount as both arguments; when there is not
    /// enough room a message is shown and nothing is sent.
    /// </summary>
    public void Send_C2S_Mail_FetchAll()
    {
        if (_stateSlot == MailUI.MailType.kDraw && !QuestManager.Instance.EnoughItemCntInBag(mailCount, mailCount))
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ActivityReward_InventoryMaxTip"));
            return;
        }


        CPacket packet = new CPacket();
        C2S_Mail_FetchAll bson = new C2S_Mail_FetchAll();
        bson.mail_type = _stateSlot.ToString();
        packet.AddBsonPacket(bson, PacketType.Mail_FetchAll);
        ClientSocket.Instance.SendPacketWaitRequest(packet);       
    }

    /// <summary>
    /// Each returned uid hides the first pooled slot whose mail info has that uid; uids with no
    /// slot are logged. User info is refreshed and the list repositioned only when at least one uid
    /// came back.
    /// </summary>
    void Recv_S2C_Mail_FetchAll(CPacket packet)
    {
        if (packet != null)
        {
            _prFetchAllMail = packet.GetBsonPacket<S2C_Mail_FetchAll>();

            // 예외처리                        
            if (_mailSlots != null && 0 < _mailSlots.Count)
            {
                if (_prFetchAllMail != null && _prFetchAllMail.recv_uids != null && 0 < _prFetchAllMail.recv_uids.Length)
                {
                    // 슬롯 비활성화
                    for (int i = 0; i < _prFetchAllMail.recv_uids.Length; ++i)
                    {
                        MailUISlot mailSlot = _mailSlots.Find(slot => slot != null && slot._mailInfo != null && slot._mailInfo.uid == _prFetchAllMail.recv_uids[i]);

                        if (mailSlot != null)
                        {
                            mailSlot.gameObject.SetActive(false);
                        }
                        else
                        {
                            Debug.Log(string.Format("Not found mail slot uid : [{0}]", _prFetchAllMail.recv_uids[i]));
                        }
                    }

                    // 정보 갱신
                    if (UserInfo.Instance != null)
                    {
                        UserInfo.Instance.SendUserInfo();
                    }

                    SlotReposition();

                    if (MessageBoxUI.Instance != null)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueMail_FetchAll"));
                    }
                }
                else
                {
                    Debug.Log("[Error/Mail] There is no fetchall data(Server)");
                }
            }
            else
            {
                Debug.Log("[Error/Mail] There is no mail slot(Client)");
            }
        }
        else
        {
            Debug.Log("[Error/Mail] Empty Receive Packet(Server)");
        }
    }

    /// <summary>
    /// kMain shows stage 0 only; kGetHeroPet and kCommonHeroPet hide all three; kGetItem changes no
    /// stage but is still recorded in _state.
    /// </summary>
    void ChangeStage(State state)
    {
        if (state == State.Unknown)
        {
            return;
        }

        switch (state)
        {
            case State.kMain:
                _stages[0].SetActive(true);
                _stages[1].SetActive(false);
                _stages[2].SetActive(false);
                break;
            case State.kGetHeroPet:
                _stages[0].SetActive(false);
                _stages[1].SetActive(false);
                _stages[2].SetActive(false);
                break;
            case State.kGetItem:
                break;
            case State.kCommonHeroPet:
                _stages[0].SetActive(false);
                _stages[1].SetActive(false);
                _stages[2].SetActive(false);
                break;
        }

        _state = state;
    }

    //--------------------------------------------------------------------
    // Click Event Functions
    //--------------------------------------------------------------------    
    /// <summary>
    /// MailInventory
    /// </summary>
    public void SetupTabState()
    {
        // mail_state holds one value per tab: 0 turns both badges off, 1 turns on only the "have"
        // badge, and above 1 turns on both. Example: {2, 1, 0, 0} gives tab 0 both badges, tab 1
        // only "have", and tabs 2 and 3 none.
        if (_prMail != null && _tabNewSprites != null && _tabHaveSprites != null)
        {
            for (int i = 0; i < MaxMailTabs; ++i)
            {
                if (_tabNewSprites[i] != null && _tabHaveSprites[i] != null)
                {
                    if (0 < _prMail.mail_state[i] && _prMail != null)
                    {
                        if (1 < _prMail.mail_state[i])
                        {
                            // tabnew on + tabactive on
                            _tabNewSprites[i].enabled = true;                            
                            _tabHaveSprites[i].enabled = true;
                        }
                        else
                        {
                            // tabnew off + tabactive on
                            _tabNewSprites[i].enabled = false;                            
                            _tabHaveSprites[i].enabled = true;
                        }
                    }
                    else
                    {
                        // tabnew off + tabactive off
                        _tabNewSprites[i].enabled = false;
                        _tabHaveSprites[i].enabled = false;
                    }
                }
                else
                {
                    Debug.Log(string.Format("Value is NULL of Tab : [{0}]", ((MailType)i).ToString()));
                }
            }        
        }
    }

    /// <summary>
    /// Grows the pool to the response length, then fills slots in order, skipping null entries and
    /// uids of 0 or less, so slots stay contiguous. Example: [A uid 5, null, B uid 9] puts A in
    /// slot 0 and B in slot 1, and slot 2 stays hidden from the earlier clear.
    /// </summary>
    public void SetupList()
    {

        if (_prGetMail != null && _prGetMail.mail_infos != null && _draggableCamera != null)
        {
            mailCount = _prGetMail.mail_infos.Length;

            while (_mailSlots.Count < mailCount)
            {
                _mailSlots.Add(NGUITools.AddChild(_slotTable.gameObject, _slotPrefab).GetComponent<MailUISlot>());
            }

            {
                int slotIdx = 0;

                for (int i = 0; i < mailCount; ++i)
                {
                    if (_prGetMail.mail_infos[i] != null && 0 < _prGetMail.mail_infos[i].uid)
                    {
                        _mailSlots[slotIdx].gameObject.SetActive(true);

                        // A slot whose Setup returns false is hidden but still uses up its index.
                        if (_mailSlots[slotIdx].Setup(_prGetMail.mail_infos[i], _draggableCamera) == false)
                        {
                            _mailSlots[slotIdx].gameObject.SetActive(false);
                        }

                        ++slotIdx;
                    }
                }
            }

            SlotReposition();
        }
    }

    /// <summary>
    /// Asks the table to lay out again, stops the spring and moves the camera back to the origin so
    /// the list starts at the top.
    /// </summary>
    void SlotReposition()
    {
        _slotTable.repositionNow = true;
        _springPosition.enabled = false;
        _draggableCamera.transform.localPosition = Vector3.zero;

        int activeCount = 0;
        for (int i = 0; i < _mailSlots.Count; ++i)
        {
            if (_mailSlots[i].gameObject.activeSelf)
            {
                ++activeCount;
            }
        }

        // Example: with MinSlotScroll 3, four active slots set scale.y to 1 and allow dragging,
        // while three set it to 0.
        if (MailUI.MinSlotScroll < activeCount)
        {
            _draggableCamera.scale.y = 1.0f;
        }
        else
        {
            _draggableCamera.scale.y = 0.0f;
        }
        // Any active slot shows the list and enables fetch-all with a bright label; none shows the
        // empty message, dims and disables fetch-all, and turns off the selected tab's badges.
        if (0 < activeCount)
        {
            _labelEmptyMail.gameObject.SetActive(false);
            _fetchAllButton.isEnabled = true;
            _staticLabels[4].color = new Color32(254, 213, 49, 255);
        }
        else
        {
            _staticLabels[4].color = new Color32(92, 73, 18, 255);
            _fetchAllButton.isEnabled = false;
            _labelEmptyMail.gameObject.SetActive(true);

            for (int i = 0; i < MailUI.MaxMailTabs; ++i)
            {
                if (_tabs[i] != null && _tabs[i].value == true)
                {
                    if (_tabHaveSprites[i] != null && _tabHaveSprites[i].enabled == true)
                    {
                        _tabHaveSprites[i].enabled = false;
                    }

                    if (_tabNewSprites[i] != null && _tabNewSprites[i].enabled == true)
                    {
                        _tabNewSprites[i].enabled = false;
                    }
                    
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Each tab handler reads its toggle at index MailType minus one and requests a list only when
    /// that toggle is on, so a call while it is off sends nothing.
    /// </summary>
    public void OnClickTab1()
    {
        int idx = (int)MailType.kGift - 1;
        if (_tabs[idx] != null && _tabs[idx].value == true)
        {            
            _stateSlot = MailType.kGift;

            Send_C2S_Mail_List();
        }
    }

    public void OnClickTab2()
    {
        int idx = (int)MailType.kHeart - 1;
        if (_tabs[idx] != null && _tabs[idx].value == true)
        {
            _stateSlot = MailType.kHeart;

            Send_C2S_Mail_List();
        }
    }

    public void OnClickTab3()
    {
        int idx = (int)MailType.kKey - 1;
        if (_tabs[idx] != null && _tabs[idx].value == true)
        {
            _stateSlot = MailType.kKey;

            Send_C2S_Mail_List();
        }
    }

    public void OnClickTab4()
    {
        int idx = (int)MailType.kDraw - 1;
        if (_tabs[idx] != null && _tabs[idx].value == true)
        {
            _stateSlot = MailType.kDraw;

            Send_C2S_Mail_List();
        }
    }



    /// <summary>
    /// MailSlot
    /// </summary>

    #region 해당 메일정보에 따른 받았을 때 처리 코드
    /// <summary>
    /// 해당 메일을 받았을 때 메일 정보에 따른 처리
    /// </summary>
    public void OnClickSlotFetchButton(MailUISlot slot)
    {
        // _activeSlot is set before the capacity checks, so it stays set even when a check blocks
        // the request.
        if (slot != null)
        {
            _activeSlot = slot;

            // Item mail holding a draw-hero or evolution item is checked against hero capacity;
            // other items are checked against item capacity only when they go into the bag. Hero
            // mail is checked against hero capacity, and any other type is sent without a check.
            if (_activeSlot._mailInfo.table_type == (int)MailUI.ActionType.kAchieve)
            {
                switch (((ItemTableData)_activeSlot._itemData).ItemType)
                {
                    case ItemTypeEnum.kDrawHero:
                    case ItemTypeEnum.kEvolution:
                        if (CheckHeroInvenOver())
                        {
                            return;
                        }

                        break;
                    default:
                        if (((ItemTableData)_activeSlot._itemData).CheckInBag() && CheckItemInvenOver())
                        {
                            return;
                        }
                        break;
                }                
            }
            else if (_activeSlot._mailInfo.table_type == (int)MailUI.ActionType.kHero)
            {
                if (CheckHeroInvenOver())
                {
                    return;
                }
            }

            Send_C2S_Mail_Fetch(_activeSlot._mailInfo.uid);
        }
        else
        {
            Debug.Log("Not found MailUI slot data");
        }        
    }


    /// <summary>
    /// Callback named in DisplayDrawCard; hides the shared popup if it is showing and restores the
    /// main stage.
    /// </summary>
    public void OnClickOkBtn()
    {
        if (CommonUI.Instance.gameObject.activeSelf)
        {
            CommonUI.Instance.Hide();
        }
        ChangeStage(State.kMain);
    }


    /// <summary>
    /// Returns true and shows a message when the hero count has reached capacity. Example: capacity
    /// 50 with 50 heroes blocks the fetch.
    /// </summary>
    public bool CheckHeroInvenOver()
    {
        if (UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount <= HeroInven.Instance.HeroCount())
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelMailHeroInvenOver"));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true and shows a message when ItemInvenCount is at most InvenMaxCount plus one.
    /// Example: with InvenMaxCount 30, an ItemInvenCount of 31 or less blocks the fetch.
    /// </summary>
    public bool CheckItemInvenOver()
    {
        if (UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount <= ItemInven.Instance.InvenMaxCount + 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelMailItemInvenOver"));
            return true;
        }

        return false;
    }
    #endregion
}
