/*
 * Drives the hero equipment inventory panel, a tabbed two-column grid of item cards. The grid
 * shows unequipped bag items, filtered by tab and by the active equip mode (upgrade, inlay or
 * mix). A tab click sets _equipListState, resets the scroll and rebuilds _itemList through
 * UpdateItemList or RefreshCard, or through RefreshCardGem for stones; each of these sorts the
 * list and fills the pooled HeroItemCard slots starting at _curLastSlot. Update then recycles
 * whole rows of cards as the drag camera crosses row boundaries, keeping _curStartSlot and
 * _curLastSlot as the window into the list. A per-uid seen flag in PlayerPrefs drives the tab
 * badges, and the panel also runs sell-all selection, inventory extension and grade-sort toggling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HeroUIEquipList : HeroUIEquipBase
{
    #region Constans
    /// <summary>
    /// Cap on pooled cards: 12 cards make 6 rows of two, and Update's scroll-up path trims back to
    /// this count whenever inserting a card pushes the pool past it.
    /// </summary>
    private const int MaxSlot = 12;
    private const int MaxViewSlot = 4;
    /// <summary>
    /// Columns per grid row: slot i sits in row i / 2 and column i % 2, and scrolling recycles this
    /// many cards at a time.
    /// </summary>
    private const int MaxSlotLength = 2;
    /// <summary>
    /// The tab constants double as indices into _toggles and _spriteTabNewSings, and they are the
    /// values held in _equipListState.
    /// </summary>
    public const int ConsumeList = 0;
    public const int WeaponList = 1;
    public const int ArmorList = 2;
    public const int AccessoryList = 3;
    public const int ElementalList = 4;
    public const int FragmentList = 5;
    public const int JewelList = 6;
    public const int EvolutionList = 7;
    #endregion

    private const string KEY_ITEM_UPDATE = "_ItemListUpdateTime";

    public static HeroUIEquipList Instance;
    #region Variable and Getter/Setter
    /// <summary>
    /// Pooled cards currently in the grid, in display order; index 0 shows the item at
    /// _curStartSlot.
    /// </summary>
    private List<HeroItemCard> _slotList = new List<HeroItemCard>();
    /// <summary>
    /// Items of the current tab in display order; the scroll window reads from it by index.
    /// </summary>
    private List<ItemInfo> _itemList = new List<ItemInfo>();
    /// <summary>
    /// Unequipped bag items that pass townItemInvenInSixType, whatever the tab; ShowTagNewSigns
    /// scans this list to light tab badges.
    /// </summary>
    private List<ItemInfo> _itemAllList = new List<ItemInfo>();
    /// <summary>
    /// Unseen items, gathered apart from seen ones and then inserted at the front of _itemList.
    /// </summary>
    private List<ItemInfo> _itemLocalList = new List<ItemInfo>();
    /// <summary>
    /// Forwards to ItemInven's stone list; the jewel tab reads and sorts this list instead of
    /// _itemList.
    /// </summary>
    private List<StoneInfo> _itemStoneList { get { return ItemInven.Instance.StoneList; } set { ItemInven.Instance.StoneList = value; } }
    /// <summary>
    /// Stays -1 until a list has been built; Show uses the negative value to take its first-time
    /// path.
    /// </summary>
    public int _equipListState = -1;
    /// <summary>
    /// Only the weapon, armor and accessory handlers set this; BackToOriginTab reselects it.
    /// </summary>
    public int _equipListLastState = -1;

    public UILabel[] _staticLabels;
    public UILabel _itemInvenCount;
    public UIDraggableCamera _scrollCamera1;
    public UILabel[] _toggleLabels;
    public UIDraggableCamera _scrollCamera;
    public UIDragCamera _dragCamera;
    public SpringPosition _springPosition;
    public UIButton _itemMixButton;
    public UILabel _lblInvenCount;

    public GameObject _slotRoot;
    public GameObject _slotPrefab;
    /// <summary>
    /// Cell pitch, set once in CreateBasicSlot; the grid layout and the one-row camera shifts in
    /// Update both use it.
    /// </summary>
    private float _prefabHeight;
    private float _prefabWidth;
    /// <summary>
    /// Index in the current list of the item shown by the first card.
    /// </summary>
    private int _curStartSlot;
    /// <summary>
    /// One past the index of the last item placed on a card; the filling loops read the list at
    /// this index and then advance it.
    /// </summary>
    private int _curLastSlot;
    /// <summary>
    /// Inventory dictionary keyed by uid, captured in Show from ItemInven.Instance.InfoLilsts.
    /// </summary>
    private Dictionary<int, ItemInfo> _itemInven;
    public HeroUIEquipListPopup _itemPopup;
    /// <summary>
    /// Set by OnPopup; 0 means nothing is selected.
    /// </summary>
    private int _selectItemUid;

    public UIToggle[] _toggles;
    /// <summary>
    /// Tab index whose toggle Show switches on after building the list; each tab handler updates
    /// it.
    /// </summary>
    public int _equipListNextState;
    /// <summary>
    /// Per-type timestamps that both CheckNewSign overloads compare against item create_time,
    /// indexed like the tab badges.
    /// </summary>
    private long[] _updateTimeNewSigns;
    /// <summary>
    /// Gates CheckNewSign(ItemInfo); CheckNewSign sets it when it lights a badge, and ClearNewSign
    /// clears it.
    /// </summary>
    private bool _isNewSign;
    public UISprite[] _spriteTabNewSings;

    /// <summary>
    /// False sorts grade from high to low and true from low to high; the sort buttons flip it.
    /// </summary>
    private bool isSortByGradeDecrease = false;

    public int getSelectItemUid { get { return _selectItemUid; } set { _selectItemUid = value; } }
    public int GetEquipListState { get { return _equipListState; } }
    public int GetEquipListLastState { get { return _equipListLastState; } }
    public List<HeroItemCard> SlotList { get { return _slotList; } }
    public bool IsNewSign { get { return _isNewSign; } }
    public List<bool> _isNewSignHero = new List<bool>();

    /// <summary>
    /// Written by UpdateItemInvenCount: true only when the counted items are fewer than the
    /// account's ItemInvenCount.
    /// </summary>
    private bool _isEnoughSpace = false;
    public bool IsEnoughSpace { get { return _isEnoughSpace; } }

    public GameObject HeroEquipSellObj;
    public UILabel[] _materialCount;
    public UITable _materialTable;
    public UILabel _materialInfoTxt;
    public UIButton _btnSortGrade;
    public UIButton _btnSellAll;
    public UIButton _btnUseExpAll;
    public UISprite _spriteSortGradeArrow;
    public UILabel ensureBtnLabel;
    public UILabel notsureBtnLabel;
    /// <summary>
    /// Cleared when sell-all mode starts and passed whole to HeroUIEquipInfo.OnEquipSellAll on
    /// confirm.
    /// </summary>
    public List<int> EquipSellList = new List<int>();
    private StoreTableData _extendInvenStoreData;
    public UISprite _btnExtendInven;
    #endregion
    #region Unity Methods

    /// <summary>
    /// Lets OnEnable localize only once, while Start localizes unconditionally.
    /// </summary>
    private bool isLocalization = false;

    public GameObject ExpUseEffect;
    public GameObject ExpHeroEffect;
    public UISprite EquipSellAllMaskBg;

    public UIButton AttributeExplainButton;

    /// <summary>
    /// Keeps a single instance: any later copy destroys its own GameObject before registering. Hide
    /// runs at once but only acts when IsActive is true.
    /// </summary>
    private void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        Hide();
    }
    /// <summary>
    /// Each enable refreshes the extend-inventory button, which is shown while the inventory is not
    /// yet extended and hidden afterwards. WaitPurchaseExtendInventory calls this method directly
    /// after a purchase for that reason.
    /// </summary>
    private void OnEnable()
    {
        if (isLocalization == false)
            Localization();

        if (_btnExtendInven != null)
        {
            if (ItemInven.Instance.IsExtendInventory == false)
            {
                if (_btnExtendInven.gameObject.activeSelf == false)
                    _btnExtendInven.gameObject.SetActive(true);
            }
            else
            {
                if (_btnExtendInven.gameObject.activeSelf == true)
                    _btnExtendInven.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Also caches the item popup taken from CommonUI stage 3, which OnPopup and OnPopupTable use.
    /// </summary>
    private void Start()
    {
        Localization();
        _itemPopup = CommonUI.Instance._stages[3].GetComponent<HeroUIEquipListPopup>();
    }
    /// <summary>
    /// Label i receives key i, so _staticLabels must be ordered to match the keys and must hold no
    /// more than the 13 keys, or keys[i] runs past the array. A null label is logged and skipped.
    /// </summary>
    public void Localization()
    {
        string[] keys = new string[]
            { "Text_HeroUI_EquipList_ItemInven", "Text_Button_HeroUI_EquipList_ItemMix", "All", "Weapon", "Armor", "Accessory", "ItemType_Attribute", "ItemType_Fragment", "OrderByattribute", "SellAllStar", "Diamond", "attribute_State", "Bag_HeroUpGrade"};

        for (int i = 0; i < _staticLabels.Length; i++)
        {
            if (_staticLabels[i] != null &&
                keys[i] != null)
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(keys[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        ensureBtnLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        notsureBtnLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");

        isLocalization = true;
    }
    #endregion
    #region Base Methods
    /// <summary>
    /// Does nothing unless the HeroUIManager, HeroUIEquip and ItemInven instances exist.
    /// </summary>
    public override void Show()
    {
        if (HeroUIManager.Instance != null
            && HeroUIEquip.Instance != null
            && ItemInven.Instance != null)
        {
            base.Show();

            HeroUIInfo.Instance.OnClickChangetype();

            SwitchStage(1);

            // Cards are created once and then reused across shows.
            if (_slotList.Count == 0)
            {
                CreateBasicSlot();
            }
            
            if (ItemInven.Instance != null &&
                ItemInven.Instance.InfoLilsts != null)
            {
                _itemInven = ItemInven.Instance.InfoLilsts;
            }

            // On the first show, toggle 0 is only switched on if it is off; if it is already on,
            // the scroll is reset and the consume list is built here. Later shows call
            // RefreshCard, which keeps the current scroll window.
            if (_equipListState < 0)
            {
                if (!_toggles[0].value)
                {
                    _toggles[0].value = true;
                }
                else
                {
                    _curStartSlot = 0;
                    _curLastSlot = 0;
                    if (_scrollCamera != null)
                    {
                        SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                        if (sp != null)
                        {
                            // Removing the spring stops any camera motion still in progress, so
                            // the zero position set next holds.
                            DestroyImmediate(sp);
                        }
                        _scrollCamera.transform.localPosition = Vector3.zero;
                    }

                    UpdateItemList();

                    if (_btnSellAll != null && _btnSellAll.gameObject.activeSelf)
                        _btnSellAll.gameObject.SetActive(false);
                }
            }
            else
            {
                RefreshCard();
            }
            
            if (CommonUI.Instance != null)
                CommonUI.Instance.SwitchState(CommonUI.LocalState.kCloseAll);

            // Reselects the last tab that a handler recorded.
            if (!_toggles[_equipListNextState].value)
            {
                _toggles[_equipListNextState].value = true;
            }
        }
    }
    /// <summary>
    /// Selects the consume toggle before hiding, then marks the items of the list on screen as
    /// seen.
    /// </summary>
    public override void Hide()
    {
        if (this.IsActive)
        {
            if (!_toggles[0].value)
            {
                _toggles[0].value = true;
            }
            base.Hide();

            RemoveLastItemListNewTag();
        }
    }
    #endregion
    #region Extension Methods
    #region Item List Slot
    // Init
    private void CreateBasicSlot()
    {
        // Cards start hidden, and the list builders activate only as many as there are items.
        for (int i = 0; i < MaxSlot; i++)
        {
            var slot = NGUITools.AddChild(_slotRoot, _slotPrefab);
            slot.name = string.Format("{0}HeroItemCard", i);
            var card = slot.GetComponent<HeroItemCard>();
            _slotList.Add(card);
            card.gameObject.SetActive(false);
        }

        // Pitch is the background size plus a 4-unit gap; for example, a 120 by 150 background
        // gives 124 by 154.
        _prefabHeight = _slotList[0]._backgroundImg.localSize.y + 4;
        _prefabWidth = _slotList[0]._backgroundImg.localSize.x + 4;
    }
    #endregion

    #region Show
    // Show List
    public void UpdateItemList()
    {
        // Builds the consume tab from scratch and sets _equipListState to ConsumeList. Callers
        // zero _curStartSlot and _curLastSlot first, as Show and OnClickConsumeList do, because
        // the cards are filled from _itemList starting at _curLastSlot.
        _itemAllList.Clear();
        _itemList.Clear();
        _itemLocalList.Clear();
        _equipListState = ConsumeList;

        ItemInfo itemInfo;
        int itemCount = 0;
        for (int i = 0; i < _itemInven.Count; i++)
        {
            itemInfo = _itemInven.ElementAt(i).Value;

            // Items outside the bag, and items equipped on a character (equipCharacter above 0),
            // are skipped.
            if (itemInfo.tableData.CheckInBag() == false)
                continue;

            if (0 < itemInfo.equipCharacter)
                continue;

            // The capacity count covers every unequipped bag item except kPlunderSpeed, whatever
            // its tab, because it is taken before the UseItem test.
            if (itemInfo.tableData.ItemType != ItemTypeEnum.kPlunderSpeed)
                itemCount++;

            if (ItemInven.Instance.townItemInvenInSixType(itemInfo))
            {
                _itemAllList.Add(itemInfo);
            }

            // A nonzero PlayerPrefs int under the key built from the uid and KEY_ITEM_UPDATE_TIME
            // marks the item as seen; a missing key reads as 0, so the item counts as new.
            var isOldDesign = Convert.ToBoolean(PlayerPrefs.GetInt((itemInfo.uid + TownLobbyUI.Instance.KEY_ITEM_UPDATE_TIME).ToString()));
            itemInfo.isOldDesign = isOldDesign;
            // Only UseItem 4 items belong to the consume tab; seen ones go to _itemList and unseen
            // ones to _itemLocalList.
            if (itemInfo.tableData.UseItem == 4)
            {

                if (isOldDesign)
                {
                    _itemList.Add(itemInfo);
                }
                else
                {
                    _itemLocalList.Add(itemInfo);
                }
            }
        }

        // Moves the first kInventory item found to the end of the list, ahead of the sort below.
        if (_itemList.Exists(aItem => aItem.tableData.ItemType == ItemTypeEnum.kInventory))
        {
            var itemId = _itemList.FindIndex(aItem => aItem.tableData.ItemType == ItemTypeEnum.kInventory);
            var extendInvenItem = _itemList[itemId];
            _itemList.RemoveAt(itemId);
            _itemList.Add(extendInvenItem);
        }

        // Only the seen items are sorted here; unseen items are inserted afterwards at the front
        // in inventory order. For example, seen A (grade 3) and B (grade 5) plus a new C give [C,
        // B, A].
        if (isSortByGradeDecrease == false)
            _itemList.Sort((x, y) => sortByGrade(x, y));
        else
            _itemList.Sort((x, y) => sortByGradeDecrease(x, y));

        _itemList.InsertRange(0, _itemLocalList);

        // Badges come from _itemAllList, so any tab with an unseen item lights up, not just the
        // consume tab.
        ShowTagNewSigns();

        int slotCount = _slotList.Count;
        // Lays each card onto the two-column grid and hides it: slot 5 goes to row 2, right
        // column, at (_prefabWidth, -2 * _prefabHeight).
        for (int i = 0; i < slotCount; i++)
        {
            if (i % MaxSlotLength == 0)
            {
                _slotList[i].transform.localPosition = new Vector3(0, (i / MaxSlotLength) * -_prefabHeight, 0);
            }
            else
            {
                _slotList[i].transform.localPosition = new Vector3(_prefabWidth, (i / MaxSlotLength) * -_prefabHeight, 0);
            }
            _slotList[i].gameObject.SetActive(false);
        }

        slotCount = 0;

        // Shows min(items, cards) cards; for example, 7 items fill cards 0 to 6 and leave
        // _curLastSlot at 7.
        if (_itemList.Count < _slotList.Count)
        {
            slotCount = _itemList.Count;
        }
        else
        {
            slotCount = _slotList.Count;
        }

        for (int i = 0; i < slotCount; i++)
        {
            if (!_slotList[i].gameObject.activeSelf)
            {
                _slotList[i].gameObject.SetActive(true);
            }
            // The list is read at _curLastSlot rather than at i, so the window offset carries into
            // the fill.
            _slotList[i].UpdateCard(_itemList[_curLastSlot]);
            _curLastSlot++;
        }

        // Vertical drag is enabled only when more than four items exist, that is, more than two
        // full rows; a scale of 0 cancels drag movement on that axis.
        if (4 < _itemList.Count)
        {
            _scrollCamera.scale.y = 1f;
        }
        else
        {
            _scrollCamera.scale.y = 0f;
        }

        // The capacity label uses the count gathered above, not _itemList.Count.
        UpdateItemInvenCount(itemCount);
    }
    /// <summary>
    /// Rebuilds _itemList for the tab in _equipListState and refills the cards from _curStartSlot,
    /// so the scroll window stays where it was; handlers that want the top zero both indices first.
    /// Filtering also depends on HeroUIEquip's active state, so this reruns after a mode change.
    /// The arrow, kInventory placement and card filling run even without HeroUIEquip, over whatever
    /// _itemList holds.
    /// </summary>
    public void RefreshCard()
    {
        if (HeroUIEquip.Instance != null)
        {
            // Rewinding _curLastSlot to _curStartSlot makes the fill below start again at the
            // first visible item.
            _curLastSlot = _curStartSlot;
            _itemList.Clear();
            _itemLocalList.Clear();
            _itemAllList.Clear();
            UpdateTimeNewSign();
            ItemInfo itemInfo;
            int itemCount = 0;
            for (int i = 0; i < _itemInven.Count; i++)
            {
                itemInfo = _itemInven.ElementAt(i).Value;

                if (itemInfo.tableData.CheckInBag() == false)
                    continue;

                // Here the capacity count includes each unequipped bag item, kPlunderSpeed
                // included, and is taken before the tab filter.
                if (itemInfo.equipCharacter <= 0 && itemInfo.tableData.CheckInBag() == true)
                    itemCount++;

                if (0 < itemInfo.equipCharacter)
                    continue;

                if (ItemInven.Instance.townItemInvenInSixType(itemInfo))
                {
                    _itemAllList.Add(itemInfo);
                }

                // Tab filter: the consume and fragment tabs test UseItem (4 and 5), and the other
                // tabs test ItemType. A state value matching no branch passes every item through.
                if (_equipListState == ConsumeList)
                {
                    if (itemInfo.tableData.UseItem != 4)
                        continue;
                }
                else if (_equipListState == WeaponList)
                {
                    if (itemInfo.tableData.ItemType != ItemTypeEnum.kWeapon)
                        continue;
                }
                else if (_equipListState == ArmorList)
                {
                    if (itemInfo.tableData.ItemType != ItemTypeEnum.kArmor)
                        continue;
                }
                else if (_equipListState == AccessoryList)
                {
                    if (itemInfo.tableData.ItemType != ItemTypeEnum.kAccessory)
                        continue;
                }
                else if (_equipListState == ElementalList)
                {
                    if (itemInfo.tableData.ItemType != ItemTypeEnum.kAttribute)
                        continue;
                }
                else if (_equipListState == JewelList)
                {
                    if (itemInfo.tableData.ItemType != ItemTypeEnum.kDiamond)
                        continue;
                }
                else if (_equipListState == FragmentList)
                {
                    if (itemInfo.tableData.UseItem != 5)
                        continue;
                }
                else if (_equipListState == EvolutionList)
                {
                    if (itemInfo.tableData.ItemType != ItemTypeEnum.kEvolutionItem)
                        continue;
                }

                // In upgrade mode, the base item being upgraded, attribute items and the listed
                // special types (VIP, plunder speed, inventory, gather coin, year and week jewels)
                // are left out of the list.
                if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateUp)
                {
                    if (HeroUIEquipUp.Instance != null && itemInfo.uid == HeroUIEquipUp.Instance.GetBaseItemUid())
                    {
                        continue;
                    }
                    else if (itemInfo.tableData.ItemType == ItemTypeEnum.kAttribute)
                    {
                        continue;
                    }
                    else if (itemInfo.tableData.ItemType == ItemTypeEnum.kVip
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kPlunderSpeed
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kInventory
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kGatherCoin
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kYearJewel
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kWeekJewel)
                    {
                        continue;
                    }
                }

                // In inlay mode, every item that shares the base item's table id is left out, not
                // only the base item itself, along with attribute items and the same special
                // types. Mix mode drops only the attribute items and the special types.
                if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateInlay)
                {
                    if (HeroUIEquipInlay.Instance != null && itemInfo.item_table_id == HeroUIEquipInlay.Instance.GetBaseItemTableid())
                    {
                        continue;
                    }
                    else if (itemInfo.tableData.ItemType == ItemTypeEnum.kAttribute)
                    {
                        continue;
                    }
                    else if (itemInfo.tableData.ItemType == ItemTypeEnum.kVip
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kPlunderSpeed
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kYearJewel
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kInventory
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kGatherCoin
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kWeekJewel)
                    {
                        continue;
                    }
                }
                else if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateMix)
                {
                    if (itemInfo.tableData.ItemType == ItemTypeEnum.kAttribute)
                    {
                        continue;
                    }
                    else if (itemInfo.tableData.ItemType == ItemTypeEnum.kVip
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kPlunderSpeed
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kInventory
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kGatherCoin
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kYearJewel
                        || itemInfo.tableData.ItemType == ItemTypeEnum.kWeekJewel)
                    {
                        continue;
                    }
                }

                // Same seen flag as UpdateItemList, but here every tab splits seen from unseen,
                // and the sort runs after the merge, so unseen items are sorted in with the rest.
                var isOldDesign = Convert.ToBoolean(PlayerPrefs.GetInt((itemInfo.uid + TownLobbyUI.Instance.KEY_ITEM_UPDATE_TIME).ToString()));
                itemInfo.isOldDesign = isOldDesign;
                if (isOldDesign)
                {
                    _itemList.Add(itemInfo);
                }
                else
                {
                    _itemLocalList.Add(itemInfo);
                }
            }

            _itemList.InsertRange(0, _itemLocalList);
            if (isSortByGradeDecrease == false)
                _itemList.Sort((x, y) => sortByGrade(x, y));
            else
                _itemList.Sort((x, y) => sortByGradeDecrease(x, y));
            UpdateItemInvenCount(itemCount);
        }
        if (isSortByGradeDecrease == false)
        {
            // 등급 내림차순으로 토글
            if (_spriteSortGradeArrow != null)
                _spriteSortGradeArrow.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            // 등급 오름차순으로 토글
            if (_spriteSortGradeArrow != null)
            {
                // A 180-degree turn about Y mirrors the arrow sprite for the low-to-high order.
                Vector3 rotVec = new Vector3(0, 180, 0);
                _spriteSortGradeArrow.transform.rotation = Quaternion.Euler(rotVec);
            }
        }

        // This runs after the sort, so the first kInventory item found ends up in the last
        // position shown.
        if (_itemList.Exists(aItem => aItem.tableData.ItemType == ItemTypeEnum.kInventory))
        {
            var itemId = _itemList.FindIndex(aItem => aItem.tableData.ItemType == ItemTypeEnum.kInventory);
            var extendInvenItem = _itemList[itemId];
            _itemList.RemoveAt(itemId);
            _itemList.Add(extendInvenItem);
        }

        // Walks the cards: while items remain from _curLastSlot it fills and shows each card,
        // otherwise it hides it. For example, _curStartSlot 4 with 9 items fills cards 0 to 4 with
        // items 4 to 8 and hides cards 5 onward.
        for (int i = 0; i < _slotList.Count; i++)
        {
            if (_curLastSlot < _itemList.Count)
            {
                if (!_slotList[i].gameObject.activeSelf)
                {
                    _slotList[i].gameObject.SetActive(true);
                }
                _slotList[i].UpdateCard(_itemList[_curLastSlot]);
                _curLastSlot++;
            }
            else
            {
                if (_slotList[i].gameObject.activeSelf)
                {
                    _slotList[i].gameObject.SetActive(false);
                }
            }
        }
        // Hidden cards that still hold an item are reset so they keep no stale data; the loop
        // starts at the card index equal to _curLastSlot.
        if (_curLastSlot >= _itemList.Count)
        {
            for (int i = _curLastSlot; i < _slotList.Count; i++)
            {
                if (!_slotList[i].gameObject.activeSelf && _slotList[i].ItemInfo != null)
                {
                    _slotList[i].ResetCard();
                }
            }
        }

        // Same four-item drag rule as in UpdateItemList.
        if (4 < _itemList.Count)
        {
            _scrollCamera.scale.y = 1f;
        }
        else
        {
            _scrollCamera.scale.y = 0f;
        }
    }

    // 전체목록에 대해서 새로운 장비, 강화석인 것은 tag를 붙인다.
    public void ShowTagNewSigns()
    {
        // The checks run in order, so an item with UseItem 4 lights tab 0 even if it is also a
        // weapon. Badges are only switched on here; checkNewSignIsOver and
        // RemoveItemDisableNewsign switch them off.
        int index = -1;
        foreach (ItemInfo item in _itemAllList)
        {
            if (item.isOldDesign == false)
            {
                if (item.tableData.UseItem == 4)
                {
                    index = 0;
                }
                else if (item.tableData.ItemType == ItemTypeEnum.kWeapon)
                {
                    index = 1;
                }
                else if (item.tableData.ItemType == ItemTypeEnum.kArmor)
                {
                    index = 2;
                }
                else if (item.tableData.ItemType == ItemTypeEnum.kAccessory)
                {
                    index = 3;
                }
                else if (item.tableData.ItemType == ItemTypeEnum.kAttribute)
                {
                    index = 4;
                }
                else if (item.tableData.UseItem == FragmentList)
                {
                    index = 5;
                }
                else if (item.tableData.ItemType == ItemTypeEnum.kDiamond)
                {
                    index = 6;
                }

                if (index != -1)
                {
                    if (_spriteTabNewSings[index] != null && _spriteTabNewSings[index].gameObject.activeSelf == false)
                        _spriteTabNewSings[index].gameObject.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Adds the item to _itemAllList under the same six-type test that the list builders use.
    /// </summary>
    private void saveAllItemInSixType(ItemInfo item)
    {
        if (ItemInven.Instance.townItemInvenInSixType(item))
        {
            _itemAllList.Add(item);
        }
    }
    /// <summary>
    /// Comparison for List.Sort that puts high grades first. On the fragment tab, OptionPoint[0] is
    /// looked up as a hero id and the heroes' Colour is compared; otherwise the table Grade is
    /// compared. Ties fall through to sortByGradeDetail.
    /// </summary>
    private int sortByGrade(ItemInfo info1, ItemInfo info2)
    {
        if (_equipListState == FragmentList)
        {
            HeroTableData heroInfo1 = HeroTable.GetProperty(info1.tableData.OptionPoint[0]);
            HeroTableData heroInfo2 = HeroTable.GetProperty(info2.tableData.OptionPoint[0]);
            var gradeOrder = sortByHeroGrade(heroInfo1, heroInfo2);
            return sortByGradeDetail(gradeOrder, info1, info2, false);
        }
        else
        {
            var gradeOrder = sortByGrade(info1.tableData, info2.tableData);
            return sortByGradeDetail(gradeOrder, info1, info2, false);
        }
    }
    /// <summary>
    /// Puts low grades first. On the fragment tab isDesc is false; on other tabs it is true, which
    /// also reverses the stat tiebreak, so equal grades show the weaker stat first.
    /// </summary>
    private int sortByGradeDecrease(ItemInfo info1, ItemInfo info2)
    {
        if (_equipListState == FragmentList)
        {
            HeroTableData heroInfo1 = HeroTable.GetProperty(info1.tableData.OptionPoint[0]);
            HeroTableData heroInfo2 = HeroTable.GetProperty(info2.tableData.OptionPoint[0]);
            var gradeOrder = sortByHeroGradeDecrease(heroInfo1, heroInfo2);
            return sortByGradeDetail(gradeOrder, info1, info2, false);
        }
        else
        {
            var gradeOrder = sortByGradeDecrease(info1.tableData, info2.tableData);
            return sortByGradeDetail(gradeOrder, info1, info2, true);
        }
    }
    /// <summary>
    /// Stone comparisons look only at the stones' table grades, with no tiebreak.
    /// </summary>
    private int sortByGrade(StoneInfo info1, StoneInfo info2)
    {
        return sortByGrade(info1.tableData, info2.tableData);
    }
    private int sortByGradeDecrease(StoneInfo info1, StoneInfo info2)
    {
        return sortByGradeDecrease(info1.tableData, info2.tableData);
    }

    // 아이템을 받아옴. 인덱스를 둬서 몇 번째 타입인지 검사하고 강화도 검사해서 강화도를 리턴 - 포인팅X, 이를 SortByGrade 함수의 인자로
    private int itemGetOptionPointWithType(ItemInfo info, int typeIndex)
    {
        // Passes the option type, its raw value and the item's enchant level at that index to the
        // table data, which returns the point compared in sortByGradeDetail.
        return info.tableData.GetOptionPointWithType((OptionTypeEnum)info.optiontype[typeIndex], info.optionvalue[typeIndex], info.enchant);
    }

    /// <summary>
    /// Runs only when the grades tie. The key stat's slot index comes from info1 and is then read
    /// on info2 as well, so info2 needs at least that many options; on other tabs order stays 0.
    /// For example, points of 120 against 90 give -1, putting info1 first, and with isDesc the
    /// result becomes 1.
    /// </summary>
    private int sortByGradeDetail(int order, ItemInfo info1, ItemInfo info2, bool isDesc)
    {
        if (order != 0)
            return order;

        int getOptionPoint1 = -1;
        int getOptionPoint2 = -1;

        int targetTypeIndex = -1;
        for (int i = 0; i < info1.optiontype.Length; i++)
        {
            if (_equipListState == WeaponList && info1.optiontype[i] == 1 // 무기 탭 - 공격력
                || _equipListState == ArmorList && info1.optiontype[i] == 3 // 갑옷 탭 - 방어력
                || _equipListState == AccessoryList && info1.optiontype[i] == 9) // 악세서리 탭 - 치명공격
            {
                targetTypeIndex = i;
                break;
            }
        }

        if (targetTypeIndex > -1)
        {
            getOptionPoint1 = itemGetOptionPointWithType(info1, targetTypeIndex);
            getOptionPoint2 = itemGetOptionPointWithType(info2, targetTypeIndex);

            if (getOptionPoint1 > getOptionPoint2)
            {
                order = -1;
            }
            else if (getOptionPoint1 == getOptionPoint2)
            {
                order = 0;
            }
            else
            {
                order = 1;
            }
        }

        // Negating the result of the first compare is not needed here, because a nonzero order
        // already returned above.
        if (isDesc)
            order = -order;
        return order;
    }

    /// <summary>
    /// A return of -1 puts info1 first, so the higher Grade sorts ahead: Grade 5 against 3 returns
    /// -1.
    /// </summary>
    private int sortByGrade(ItemTableData info1, ItemTableData info2)
    {
        if (info1.Grade > info2.Grade)
        {
            return -1;
        }
        else if (info1.Grade == info2.Grade)
        {
            return 0;
        }
        return 1;
    }
    /// <summary>
    /// Mirror of the ItemTableData sortByGrade: Grade 5 against 3 returns 1, putting the lower
    /// grade first.
    /// </summary>
    private int sortByGradeDecrease(ItemTableData info1, ItemTableData info2)
    {
        if (info1.Grade > info2.Grade)
        {
            return 1;
        }
        else if (info1.Grade == info2.Grade)
        {
            return 0;
        }
        return -1;
    }
    /// <summary>
    /// A hero id with no table entry sorts after found heroes, and higher Colour comes first.
    /// </summary>
    private int sortByHeroGrade(HeroTableData info1, HeroTableData info2)
    {
        if (info1 == null)
            return 1;
        if (info2 == null)
            return -1;

        if (info1.Colour > info2.Colour)
        {
            return -1;
        }
        else if (info1.Colour == info2.Colour)
        {
            return 0;
        }
        return 1;
    }
    /// <summary>
    /// Missing heroes sort first here, and lower Colour comes before higher.
    /// </summary>
    private int sortByHeroGradeDecrease(HeroTableData info1, HeroTableData info2)
    {
        if (info1 == null)
            return -1;
        if (info2 == null)
            return 1;

        if (info1.Colour > info2.Colour)
        {
            return 1;
        }
        else if (info1.Colour == info2.Colour)
        {
            return 0;
        }
        return -1;
    }


    #endregion
    /// <summary>
    /// Recycles card rows as the player drags, counting two cards per row. For example, with
    /// _curLastSlot at 12 and 15 items, colNow is 6 and colAll is 8, so rows remain below the
    /// window.
    /// </summary>
    public void Update()
    {
        #region Scroll Update
        var colNow = (int)Math.Ceiling((_curLastSlot)/ 2.0);

        int colAll;
        // The jewel tab windows over the stone list instead of _itemList.
        if (_equipListState == JewelList)
        {
            colAll = (int)Math.Ceiling(_itemStoneList.Count / 2.0);
        }
        else
        { 
            colAll = (int)Math.Ceiling(_itemList.Count / 2.0);
        }

        if (colNow < colAll)
        {
            // Once the camera has moved down two rows, it is lifted one row and the top row's
            // cards are destroyed. Each freed place gets a new card for the next item if one
            // exists, so the view looks unchanged. For example, with a pitch of 154, a camera at y
            // -308 moves to -154.
            if (_scrollCamera.transform.localPosition.y <= -_prefabHeight * MaxSlotLength)
            {
                _scrollCamera.transform.localPosition = new Vector3(0, _scrollCamera.transform.localPosition.y + _prefabHeight, 0);
                for (int i = 0; i < MaxSlotLength; i++)
                {
                    Destroy(_slotList[0].gameObject);
                    _slotList.RemoveAt(0);
                    _curStartSlot++;
                    
                    if (_equipListState == JewelList)
                    {
                        if (_curLastSlot < _itemStoneList.Count)
                        {
                            // New cards are not positioned here; the layout loop that follows
                            // places them.
                            var slot = NGUITools.AddChild(_slotRoot, _slotPrefab);
                            var card = slot.GetComponent<HeroItemCard>();
                            card.gameObject.SetActive(true);
                            card.UpdateCard(_itemStoneList[_curLastSlot]);
                            _slotList.Add(card);
                            _curLastSlot++;
                        }
                    }
                    else
                    {
                        if (_curLastSlot < _itemList.Count)
                        {
                            var slot = NGUITools.AddChild(_slotRoot, _slotPrefab);
                            var card = slot.GetComponent<HeroItemCard>();
                            card.gameObject.SetActive(true);
                            card.UpdateCard(_itemList[_curLastSlot]);
                            _slotList.Add(card);
                            _curLastSlot++;
                        }
                    }

                    
                }
                // Repositions each card by its new list index, so the grid shifts up one row to
                // match the camera move.
                for (int i = 0; i < _slotList.Count; i++)
                {
                    if (i % MaxSlotLength == 0)
                    {
                        _slotList[i].transform.localPosition = new Vector3(0, (i / MaxSlotLength) * -_prefabHeight, 0);
                    }
                    else
                    {
                        _slotList[i].transform.localPosition = new Vector3(_prefabWidth, (i / MaxSlotLength) * -_prefabHeight, 0);
                    }
                }
            }
        }

        // Reverse direction: while items sit above the first card and the camera is within one row
        // of the top, the camera is lowered one row and cards for the previous items are inserted
        // at the front.
        var startRow = (int)Math.Ceiling((_curStartSlot) / 2.0);
        if(0 < startRow)
        {
            if(_scrollCamera.transform.localPosition.y >= -_prefabHeight)
            {
                _scrollCamera.transform.localPosition = new Vector3(0, _scrollCamera.transform.localPosition.y - _prefabHeight, 0);
                for(int i=0;i<MaxSlotLength; i++)
                {
                    if (0 < _curStartSlot)
                    {
                        _curStartSlot--;
                        var slot = NGUITools.AddChild(_slotRoot, _slotPrefab);
                        var card = slot.GetComponent<HeroItemCard>();
                        card.gameObject.SetActive(true);
                        if (_equipListState == JewelList)
                        {
                            card.UpdateCard(_itemStoneList[_curStartSlot]);
                        }
                        else
                        {
                            card.UpdateCard(_itemList[_curStartSlot]);
                        }
                        _slotList.Insert(0, card);

                        // Keeps the pool at MaxSlot by destroying the bottom card and stepping
                        // _curLastSlot back to match.
                        if (_slotList.Count > MaxSlot)
                        {
                            Destroy(_slotList[_slotList.Count - 1].gameObject);
                            _slotList.RemoveAt(_slotList.Count - 1);
                            _curLastSlot--;
                        }
                    }
                }
                // Lays the cards out again so the inserted ones take row 0.
                for(int i=0;i<_slotList.Count;i++)
                {
                    if(i%MaxSlotLength == 0)
                    {
                        _slotList[i].transform.localPosition = new Vector3(0, (i / MaxSlotLength) * -_prefabHeight, 0);
                    }
                    else
                    {
                        _slotList[i].transform.localPosition = new Vector3(_prefabWidth, (i / MaxSlotLength) * -_prefabHeight, 0);
                    }
                }
            }
        }
        #endregion
    }
    #endregion
    /// <summary>
    /// Clears the selection first, so a uid of 0 or less leaves nothing selected and opens no
    /// popup.
    /// </summary>
    public void OnPopup(int uid, int buttonType)
    {
        _selectItemUid = 0;
        if (0 < uid)
        {
            _selectItemUid = uid;

            if(CommonUI.Instance != null)
            {
                _itemPopup.Show(uid, buttonType);
            }
        }
    }
    /// <summary>
    /// Shows the popup by table id instead of by inventory uid; non-positive ids are ignored.
    /// </summary>
    public void OnPopupTable(int tableid, int buttonType)
    {
        if (0 < tableid)
        {
            if (CommonUI.Instance != null)
            {
                _itemPopup.ShowItemTable(tableid, buttonType);
            }
        }
    }

    #region On Click
    /// <summary>
    /// The tab handlers share one pattern. Each is ignored in sell-all mode and redirected to the
    /// jewel toggle (index 6) in inlay mode. Otherwise it acts only when its toggle is on and the
    /// tab actually changes.
    /// </summary>
    public void OnClickConsumeList()
    {
        if (isEquipSellReadyState())
            return;

        if (isEquipInlayReadyState())
        {
            _toggles[6].value = true;
            return;
        }

        if (_toggles[ConsumeList] != null && _toggles[ConsumeList].value
            && _equipListState != ConsumeList)
        {
            // RemoveLastItemListNewTag must run before the list is rebuilt, because it marks the
            // outgoing _itemList as seen.
            RemoveLastItemListNewTag();
            _curStartSlot = 0;
            _curLastSlot = 0;
            UpdateTimeNewSign();
            if (_scrollCamera != null)
            {
                SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    DestroyImmediate(sp);
                }
                _scrollCamera.transform.localPosition = Vector3.zero;
            }
            // Before any list has been built, the full UpdateItemList path runs; afterwards,
            // RefreshCard filters by the new state.
            if (_equipListState < 0)
            {
                _equipListState = ConsumeList;
                _equipListNextState = ConsumeList;
                UpdateItemList();
            }
            else
            {
                _equipListState = ConsumeList;
                _equipListNextState = ConsumeList;
                RefreshCard();
            }
            if (HeroUIEquipInfo.Instance != null)
                HeroUIEquipInfo.Instance.HeroEquipCardCheckMark(ConsumeList);

            judgeCardIsNewSign();
            // The consume tab hides the sort and sell-all buttons.
            SortRankTurnOff();
        }
        Debug.Log(_itemList.Count);
    }
    /// <summary>
    /// Also records this tab in _equipListLastState for BackToOriginTab, and calls
    /// ItemInven.SetUpdateTimeNewSign with the weapon type after refreshing.
    /// </summary>
    public void OnClickWeaponList()
    {
        if (isEquipSellReadyState())
            return;

        if (isEquipInlayReadyState())
        {
            _toggles[6].value = true;
            return;
        }

        if (_toggles[WeaponList] != null && _toggles[WeaponList].value &&
            _equipListState != WeaponList)
        {
            RemoveLastItemListNewTag();
            _equipListState = WeaponList;
            _equipListLastState = WeaponList;
            _equipListNextState = WeaponList;
            _curStartSlot = 0;
            _curLastSlot = 0;
            if (_scrollCamera != null)
            {
                SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    DestroyImmediate(sp);
                }
                _scrollCamera.transform.localPosition = Vector3.zero;
            }
            UpdateTimeNewSign();
            RefreshCard();
            ItemInven.Instance.SetUpdateTimeNewSign(ItemTypeEnum.kWeapon);
            if (HeroUIEquipInfo.Instance != null)
                HeroUIEquipInfo.Instance.HeroEquipCardCheckMark(WeaponList);

            SortRankTurnOn();
        }
        // Runs even when the click did not change the tab.
        judgeCardIsNewSign();
    }
    /// <summary>
    /// Same flow as the weapon tab, for armor, including the _equipListLastState record.
    /// </summary>
    public void OnClickArmorList()
    {
        if (isEquipSellReadyState())
            return;

        if (isEquipInlayReadyState())
        {
            _toggles[6].value = true;
            return;
        }

        if (_toggles[ArmorList] != null && _toggles[ArmorList].value &&
            _equipListState != ArmorList)
        {
            RemoveLastItemListNewTag();
            _equipListState = ArmorList;
            _equipListLastState = ArmorList;
            _equipListNextState = ArmorList;
            _curStartSlot = 0;
            _curLastSlot = 0;
            UpdateTimeNewSign();
            if (_scrollCamera != null)
            {
                SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    DestroyImmediate(sp);
                }
                _scrollCamera.transform.localPosition = Vector3.zero;
            }
            RefreshCard();
            ItemInven.Instance.SetUpdateTimeNewSign(ItemTypeEnum.kArmor);
            if (HeroUIEquipInfo.Instance != null)
                HeroUIEquipInfo.Instance.HeroEquipCardCheckMark(ArmorList);

            judgeCardIsNewSign();
            SortRankTurnOn();
        }
    }
    /// <summary>
    /// Same flow for accessories; the stat tiebreak in sortByGradeDetail applies on this tab too.
    /// </summary>
    public void OnClickAccessoryList()
    {
        if (isEquipSellReadyState())
            return;

        if (isEquipInlayReadyState())
        {
            _toggles[6].value = true;
            return;
        }

        if (_toggles[AccessoryList] != null && _toggles[AccessoryList].value &&
            _equipListState != AccessoryList)
        {
            RemoveLastItemListNewTag();
            _equipListState = AccessoryList;
            _equipListLastState = AccessoryList;
            _equipListNextState = AccessoryList;
            _curStartSlot = 0;
            _curLastSlot = 0;
            UpdateTimeNewSign();
            if (_scrollCamera != null)
            {
                SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    DestroyImmediate(sp);
                }
                _scrollCamera.transform.localPosition = Vector3.zero;
            }
            RefreshCard();
            ItemInven.Instance.SetUpdateTimeNewSign(ItemTypeEnum.kAccessory);
            if (HeroUIEquipInfo.Instance != null)
                HeroUIEquipInfo.Instance.HeroEquipCardCheckMark(AccessoryList);

            judgeCardIsNewSign();
            SortRankTurnOn();
        }
    }
    /// <summary>
    /// The elemental tab is not recorded in _equipListLastState.
    /// </summary>
    public void OnClickElementalList()
    {
        if (isEquipSellReadyState())
            return;

        if (isEquipInlayReadyState())
        {
            _toggles[6].value = true;
            return;
        }

        if (_toggles[ElementalList] != null && _toggles[ElementalList].value &&
            _equipListState != ElementalList)
        {
            RemoveLastItemListNewTag();
            _equipListState = ElementalList;
            _equipListNextState = ElementalList;
            _curStartSlot = 0;
            _curLastSlot = 0;
            UpdateTimeNewSign();
            if (_scrollCamera != null)
            {
                SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    DestroyImmediate(sp);
                }
                _scrollCamera.transform.localPosition = Vector3.zero;
            }
            RefreshCard();
            ItemInven.Instance.SetUpdateTimeNewSign(ItemTypeEnum.kAttribute);
            if (HeroUIEquipInfo.Instance != null)
                HeroUIEquipInfo.Instance.HeroEquipCardCheckMark(ElementalList);

            judgeCardIsNewSign();
            SortRankTurnOn();
            // Must follow SortRankTurnOn, which hides this button.
            AttributeExplainButton.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// RefreshCard filters fragments by UseItem 5, and the new-sign time is recorded under kBuff,
    /// the type that CheckNewSign maps to badge 5.
    /// </summary>
    public void OnClickFragmentList()
    {
        if (isEquipSellReadyState())
            return;

        if (isEquipInlayReadyState())
        {
            _toggles[6].value = true;
            return;
        }

        if (_toggles[FragmentList] != null && _toggles[FragmentList].value &&
            _equipListState != FragmentList)
        {
            RemoveLastItemListNewTag();
            _equipListState = FragmentList;
            _equipListNextState = FragmentList;
            _curStartSlot = 0;
            _curLastSlot = 0;
            UpdateTimeNewSign();
            if (_scrollCamera != null)
            {
                SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    DestroyImmediate(sp);
                }
                _scrollCamera.transform.localPosition = Vector3.zero;
            }
            RefreshCard();
            ItemInven.Instance.SetUpdateTimeNewSign(ItemTypeEnum.kBuff);
            if (HeroUIEquipInfo.Instance != null)
                HeroUIEquipInfo.Instance.HeroEquipCardCheckMark(FragmentList);

            judgeCardIsNewSign();
            SortRankTurnOn();
        }
    }
    /// <summary>
    /// The jewel tab has no inlay redirect and does not call RefreshCard. Instead it requests the
    /// stone inventory from ItemInven, and RefreshCardGem fills the cards from that list.
    /// </summary>
    public void OnClickJewelList()
    {
        if (isEquipSellReadyState())
            return;

        if (_toggles[JewelList] != null && _toggles[JewelList].value &&
            _equipListState != JewelList)
        {
            _toggles[JewelList].value = true;
            RemoveLastItemListNewTag();
            _equipListState = JewelList;
            _equipListNextState = JewelList;
            _curStartSlot = 0;
            _curLastSlot = 0;

            UpdateTimeNewSign();
            if (_scrollCamera != null)
            {
                SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    DestroyImmediate(sp);
                }
                _scrollCamera.transform.localPosition = Vector3.zero;
            }
            ItemInven.Instance.Send_C2S_Item_Stone_Inven();
            ItemInven.Instance.SetUpdateTimeNewSign(ItemTypeEnum.kDiamond);

            judgeCardIsNewSign();

            SortRankTurnOn();
        }
    }
    /// <summary>
    /// No inlay redirect and no check-mark call; otherwise the common flow.
    /// </summary>
    public void OnClickEvolutionList()
    {
        if (isEquipSellReadyState())
            return;

        if (_toggles[EvolutionList] != null && _toggles[EvolutionList].value &&
            _equipListState != EvolutionList)
        {
            _toggles[EvolutionList].value = true;
            RemoveLastItemListNewTag();
            _equipListState = EvolutionList;
            _equipListNextState = EvolutionList;
            _curStartSlot = 0;
            _curLastSlot = 0;
            UpdateTimeNewSign();
            if (_scrollCamera != null)
            {
                SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
                if (sp != null)
                {
                    DestroyImmediate(sp);
                }
                _scrollCamera.transform.localPosition = Vector3.zero;
            }
            RefreshCard();
            ItemInven.Instance.SetUpdateTimeNewSign(ItemTypeEnum.kEvolutionItem);
            judgeCardIsNewSign();
            SortRankTurnOn();
        }
    }

    /// <summary>
    /// Resets the scroll to the top and refreshes the current tab, whose contents also depend on
    /// the active equip mode.
    /// </summary>
    public void OnEnchant()
    {
        _curStartSlot = 0;
        _curLastSlot = 0;
        if (_scrollCamera != null)
        {
            SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
            if (sp != null)
            {
                DestroyImmediate(sp);
            }
            _scrollCamera.transform.localPosition = Vector3.zero;
        }
        RefreshCard();
    }
    /// <summary>
    /// Same reset and refresh, used after a mix.
    /// </summary>
    public void OnMix()
    {
        _curStartSlot = 0;
        _curLastSlot = 0;
        if (_scrollCamera != null)
        {
            SpringPosition sp = _scrollCamera.GetComponent<SpringPosition>();
            if (sp != null)
            {
                DestroyImmediate(sp);
            }
            _scrollCamera.transform.localPosition = Vector3.zero;
        }
        RefreshCard();
    }
    #endregion

    #region Item Mix, Item Enchant
    /* 아이템 조합 기능 */
    public void OnClickItemMix()
    {
        // Switching to mix mode changes what RefreshCard leaves out.
        HeroUIEquip.Instance.SwitchState(HeroUIConst.EquipStateType.kStateMix);
    }
    #endregion


    #region Sort Rank
    /// <summary>
    /// Acts only when the order actually changes, then replays the current tab's click to rebuild
    /// the list.
    /// </summary>
    public void OnClickItemByGradeUp()
    {
        if (isSortByGradeDecrease == false)
        {
            isSortByGradeDecrease = true;

            selectTypeClick();
        }
    }

    public void OnClickItemByGradeDecrease()
    {
        if (isSortByGradeDecrease == true)
        {
            isSortByGradeDecrease = false;

            selectTypeClick();
        }
    }

    /// <summary>
    /// Each case first sets _equipListState to a value other than the tab's own, so the handler's
    /// "state differs" guard passes and the tab rebuilds. Consume uses 1 and the others use 10;
    /// both are non-negative, so OnClickConsumeList takes its RefreshCard branch. Unknown states
    /// fall back to the consume tab.
    /// </summary>
    private void selectTypeClick()
    {
        switch (_equipListState)
        {
            case ConsumeList:
                _equipListState = 1;
                OnClickConsumeList();
                break;
            case WeaponList:
                _equipListState = 10;
                OnClickWeaponList();
                break;
            case ArmorList:
                _equipListState = 10;
                OnClickArmorList();
                break;
            case AccessoryList:
                _equipListState = 10;
                OnClickAccessoryList();
                break;
            case ElementalList:
                _equipListState = 10;
                OnClickElementalList();
                break;
            case FragmentList:
                _equipListState = 10;
                OnClickFragmentList();
                break;
            case JewelList:
                _equipListState = 10;
                OnClickJewelList();
                break;
            // The evolution tab has its own case here, so its sort click rebuilds that tab.
            case EvolutionList:
                _equipListState = 10;
                OnClickEvolutionList();
                break;
            default:
                _equipListState = 1;
                OnClickConsumeList();
                break;
        }
    }
    #endregion

    /* 인벤토리 인터페이스 기능 */
    public HeroItemCard GetSlotCard(int uid)
    {
        // Returns null when no card in the pool shows that uid, for example when the item is
        // outside the scroll window.
        return _slotList.Find(card => card.Uid == uid);
    }

    #region New Sign
    private void UpdateTimeNewSign()
    {
    }
    // 새로운 sign 표시, 상단 actvie new sign 표시
    private void CheckNewSign()
    {
        // An unequipped item counts as new when its create_time is later than its type's
        // timestamp. The first new item of each type lights that badge, and isNewItems skips the
        // rest. For example, a weapon timestamp of 1000 and a create_time of 1200 light badge 1;
        // kBuff and DragonRefresh share badge 5.
        long createTime = 0;
        ItemTypeEnum itemType = ItemTypeEnum.kNone;
        ClearNewSign();
        if (_updateTimeNewSigns == null)
        {
            UpdateTimeNewSign();
        }
        var isNewItems = new bool[_spriteTabNewSings.Length];
        ItemInfo item = null;
        List<ItemInfo> items;
        // Scans the current tab's list, or the whole inventory when that list is empty.
        if (0 < _itemList.Count)
        {
            items = _itemList;
        }
        else
        {
            items = _itemInven.Values.ToList<ItemInfo>();
        }
        for (int i = 0; i < items.Count; i++)
        {
            item = items[i];
            if (0 < item.equipCharacter)
                continue;

            itemType = item.tableData.ItemType;
            createTime = item.create_time;

            if (itemType == ItemTypeEnum.kConsume)
            {
                if (!isNewItems[0] && _updateTimeNewSigns[0] < createTime)
                {
                    _spriteTabNewSings[0].gameObject.SetActive(true);
                    isNewItems[0] = true;
                    _isNewSign = true;
                }
            }
            else if (itemType == ItemTypeEnum.kWeapon)
            {
                if (!isNewItems[1] && _updateTimeNewSigns[1] < createTime)
                {
                    _spriteTabNewSings[1].gameObject.SetActive(true);
                    
                    isNewItems[1] = true;
                    _isNewSign = true;
                }
            }
            else if (itemType == ItemTypeEnum.kArmor)
            {
                if (!isNewItems[2] && _updateTimeNewSigns[2] < createTime)
                {
                    _spriteTabNewSings[2].gameObject.SetActive(true);
                    
                    isNewItems[2] = true;
                    _isNewSign = true;
                }
            }
            else if (itemType == ItemTypeEnum.kAccessory)
            {
                if (!isNewItems[3] && _updateTimeNewSigns[3] < createTime)
                {
                    _spriteTabNewSings[3].gameObject.SetActive(true);
                    isNewItems[3] = true;
                    _isNewSign = true;
                }
            }
            else if (itemType == ItemTypeEnum.kAttribute)
            {
                if (!isNewItems[4] && _updateTimeNewSigns[4] < createTime)
                {
                    _spriteTabNewSings[4].gameObject.SetActive(true);
                    isNewItems[4] = true;
                    _isNewSign = true;
                }
            }
            else if (itemType == ItemTypeEnum.kBuff) // Fragment
            {
                if (!isNewItems[5] && _updateTimeNewSigns[5] < createTime)
                {
                    _spriteTabNewSings[5].gameObject.SetActive(true);
                    
                    isNewItems[5] = true;
                    _isNewSign = true;
                }
            }
            else if (itemType == ItemTypeEnum.kDiamond)
            {
                if (!isNewItems[6] && _updateTimeNewSigns[6] < createTime)
                {
                    _spriteTabNewSings[6].gameObject.SetActive(true);
                    isNewItems[6] = true;
                    _isNewSign = true;
                }
            }
            else if(itemType == ItemTypeEnum.DragonRefresh)
            {
                if (!isNewItems[5] && _updateTimeNewSigns[5] < createTime)
                {
                    _spriteTabNewSings[5].gameObject.SetActive(true);
                    isNewItems[5] = true;
                    _isNewSign = true;
                }
            }
        }
    }
    /// <summary>
    /// Returns true only when _isNewSign is set, the item exists, and its create_time is positive
    /// and later than its type's timestamp. It uses the same type-to-index map as CheckNewSign, and
    /// types outside the map never count as new. Timestamps load from ItemInven on first use.
    /// </summary>
    public bool CheckNewSign(ItemInfo aItem)
    {
        bool checkValue = false;
        if (_isNewSign && aItem != null)
        {
            if (_updateTimeNewSigns == null && ItemInven.Instance != null)
            {
                _updateTimeNewSigns = ItemInven.Instance.GetUpdateTimeNewSign();
            }
            var createTime = aItem.create_time;
            var itemType = aItem.tableData.ItemType;
            if (0 < createTime)
            {
                if (itemType == ItemTypeEnum.kConsume)
                {
                    if (_updateTimeNewSigns[0] < createTime)
                    {
                        checkValue = true;
                    }
                }
                else if (itemType == ItemTypeEnum.kWeapon)
                {
                    if (_updateTimeNewSigns[1] < createTime)
                    {
                        checkValue = true;
                    }
                }
                else if (itemType == ItemTypeEnum.kArmor)
                {
                    if (_updateTimeNewSigns[2] < createTime)
                    {
                        checkValue = true;
                    }
                }
                else if (itemType == ItemTypeEnum.kAccessory)
                {
                    if (_updateTimeNewSigns[3] < createTime)
                    {
                        checkValue = true;
                    }
                }
                else if (itemType == ItemTypeEnum.kAttribute)
                {
                    if (_updateTimeNewSigns[4] < createTime)
                    {
                        checkValue = true;
                    }
                }
                else if (itemType == ItemTypeEnum.kBuff) // Fragment
                {
                    if (_updateTimeNewSigns[5] < createTime)
                    {
                        checkValue = true;
                    }
                }
                else if(itemType == ItemTypeEnum.kDiamond)
                {
                    if(_updateTimeNewSigns[6] < createTime)
                    {
                        checkValue = true;
                    }
                }
                else if (itemType == ItemTypeEnum.DragonRefresh)
                {
                    if (_updateTimeNewSigns[5] < createTime)
                    {
                        checkValue = true;
                    }
                }
            }
        }
        return checkValue;
    }
    /// <summary>
    /// Lights the current tab's badge when any item in _itemList is unseen. _equipListState serves
    /// as the badge index, so the bounds check skips states such as -1 and tabs without a badge.
    /// </summary>
    private void judgeCardIsNewSign()
    {
        var isNewItem = false;
        foreach (ItemInfo item in _itemList)
        {
            if (item.isOldDesign == false)
            {
                isNewItem = true;
                break;
            }
        }

        if (isNewItem && _equipListState >= 0 && _equipListState < _spriteTabNewSings.Length && _spriteTabNewSings[_equipListState] != null && _spriteTabNewSings[_equipListState].gameObject.activeSelf == false)
            _spriteTabNewSings[_equipListState].gameObject.SetActive(true);
    }

    /// <summary>
    /// Counterpart of judgeCardIsNewSign: isNoneNew turns true when an unseen item exists. The
    /// current badge is hidden, and the bag badge rechecked, only when no unseen items remain.
    /// </summary>
    public void checkNewSignIsOver()
    {
        var isNoneNew = false;
        foreach (ItemInfo item in _itemList)
        {
            if (item.isOldDesign == false)
            {
                isNoneNew = true;
                break;
            }
        }

        if (isNoneNew == false && _equipListState >= 0 && _equipListState < _spriteTabNewSings.Length && _spriteTabNewSings[_equipListState] != null && _spriteTabNewSings[_equipListState].gameObject.activeSelf == true)
        {
            _spriteTabNewSings[_equipListState].gameObject.SetActive(false);
            clearBagNewsign();
        }
    }

    /// <summary>
    /// Hides the current badge once the list is empty, except on the consume tab (state 0), and
    /// deletes the item's seen flag.
    /// </summary>
    public void RemoveItemDisableNewsign(int id)
    {
        if (_itemList.Count == 0
         && _equipListState > 0
         && _equipListState < _spriteTabNewSings.Length)
        {
            _spriteTabNewSings[_equipListState].gameObject.SetActive(false);
        }

        // After deletion, GetInt reads 0 for this key, so the uid counts as unseen if it appears
        // again.
        PlayerPrefs.DeleteKey(id.ToString() + TownLobbyUI.Instance.KEY_ITEM_UPDATE_TIME);

        clearBagNewsign();
    }
    /// <summary>
    /// Hides the bag badge in the town lobby only when no tab badge is active. Each entry of
    /// _spriteTabNewSings must be set, because the loop reads each one without a null check.
    /// </summary>
    private void clearBagNewsign()
    {
        var checkIsNewSignOn = false;
        foreach (UISprite sign in _spriteTabNewSings)
        {
            if (sign.gameObject.activeSelf == true)
            {
                checkIsNewSignOn = true;
                break;
            }
        }

        if (checkIsNewSignOn == false)
        {
            TownLobbyUI.Instance.DisableBagNewsign();
        }
    }

    /// <summary>
    /// Only resets _isNewSign, which keeps CheckNewSign(ItemInfo) false until CheckNewSign lights a
    /// badge again.
    /// </summary>
    private void ClearNewSign()
    {
        if (_isNewSign)
        {
            for (int i = 0; i < _spriteTabNewSings.Length; i++)
            {
                if (_spriteTabNewSings[i] != null && _spriteTabNewSings[i].gameObject.activeSelf)
                {
                }
            }
            _isNewSign = false;
        }
    }
    #endregion

    /// <summary>
    /// Removes the uid from the dictionary captured in Show; a missing uid or an empty dictionary
    /// leaves it unchanged.
    /// </summary>
    public void RemoveItem(int uid)
    {
        if (_itemInven != null && 0 < _itemInven.Count && _itemInven.ContainsKey(uid))
        {
            _itemInven.Remove(uid);
        }
    }
    /// <summary>
    /// Formats the localized capacity label with both numbers in N0 form, so 1234 becomes 1,234.
    /// With 80 items and a capacity of 100, _isEnoughSpace is true; at 100 of 100 it is false.
    /// Without user data, the label is left as is and the flag stays false.
    /// </summary>
    private void UpdateItemInvenCount(int _counts)
    {
        _isEnoughSpace = false;
        if (UserInfo.Instance.UserInfoData != null)
        {
            _lblInvenCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUIEquip_ItemInvenCnt_Label"), _counts.ToString("N0"), UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount.ToString("N0"));
            if (_counts < UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount)
            {
                _isEnoughSpace = true;
            }
        }
        else
        {
            Debug.Log("UserInfoData Null!!");
        }
    }

    /// <summary>
    /// On the consume tab the list is first reset to the top; then the consume toggle is selected
    /// whatever the current tab is.
    /// </summary>
    public void ResetItemList()
    {
        if (_equipListState == ConsumeList) // 강화아이템 = 0
        {
            OnEnchant();
        }

        _toggles[0].value = true;
    }


    // 장비 판매 기능
    public void OnClickSellEnsure()
    {
        // Sells through HeroUIEquipInfo, then closes the single-item sale dialog.
        HeroUIEquipInfo.Instance.OnClickItemEquipSell();
        HeroEquipSellObj.SetActive(false);
    }

    public void OnClickSellNotsure()
    {
        HeroEquipSellObj.SetActive(false);
    }

    private bool isEquipSellReadyState()
    {
        return TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kEquipSellAllReady;
    }

    /// <summary>
    /// True while the top bar is in inlay mode; the tab handlers then force the jewel tab.
    /// </summary>
    private bool isEquipInlayReadyState()
    {
        return TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIEquipInlay;
    }

    /// <summary>
    /// Two-step sell-all. The first press clears the picks, shows the mask, switches the top bar to
    /// sell-ready mode and relabels the button; the second press asks for confirmation. Nothing
    /// happens when the list is empty.
    /// </summary>
    public void OnClickSellAll()
    {
        if (HeroUIEquipInfo.Instance != null)
        {
            if (0 >= _itemList.Count)
            {
                return;
            }

            if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kEquipSellAllReady)
            {
                EquipSellList.Clear();
                EquipSellAllMaskBg.gameObject.SetActive(true);
                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kEquipSellAllReady);
                _btnSellAll.transform.Find("label").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("SkillResetOk");
            }
            else
            {
                ChooseEquipSell();
            }
        }
    }

    private void ChooseEquipSell()
    {
        if (EquipSellList.Count >= 1)
        {
            // The message box receives this object and the name EnsureEquipSellAll as its confirm
            // target; with no picks, no box appears.
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SellAllEquip"), this.gameObject, "EnsureEquipSellAll", InGameMessageTable.GetPropertyFromLanguage("SkillResetOk")); // Sell All
        }
    }
    private void EnsureEquipSellAll()
    {
        // Sells only in states 1 to 4, the weapon, armor, accessory and elemental tabs.
        if (_equipListState > 0 && _equipListState < 5)
        {
            HeroUIEquipInfo.Instance.OnEquipSellAll(EquipSellList);
        }
    }
    /// <summary>
    /// Leaves sell-all mode: restores the button label and the top bar state, and unpicks each card
    /// marked isSellEnsure. Destroyed cards fail Unity's component truth test and are skipped.
    /// </summary>
    public void CancelEquipSellAll()
    {
        EquipSellAllMaskBg.gameObject.SetActive(false);
        _btnSellAll.transform.Find("label").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("SellAllStar");
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEquip);
        for (int i = 0; i < _slotList.Count; i++)
        {
            if (_slotList[i])
            {
                if (_slotList[i].isSellEnsure)
                {
                    _slotList[i].CancelChooseSellSelf();
                }
            }
        }
    }
    // 장비 판매 기능
    public void HeroEquipSell(MakeItemTableData data)
    {
        // Previews the materials returned for selling an item. The EquipmentSell Note divided by
        // 100 fills the info text, and the Note times 0.0001 scales each count. For example, a
        // Note of 5000 shows 50 and turns a TreeCount of 7 into (int)3.5 = 3.
        HeroEquipSellObj.SetActive(true);
        var int5PersentType = Table<GlobalTableData>.GetProperty("EquipmentSell").Note;
        var materialPersent = (int5PersentType) / 100;
        _materialInfoTxt.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Equipment_Sell"), materialPersent.ToString("N0"));
        var convertValue = Table<GlobalTableData>.GetProperty("EquipmentSell").Note * 0.0001f;
        _materialCount[0].text = "x " + (int)(data.TreeCount * convertValue);
        var labelOrder = 0;
        // Each of the five labels is shown only when its base count is above zero; Reposition then
        // re-lays out the table.
        if (0 < data.TreeCount)
        {
            _materialCount[labelOrder].gameObject.SetActive(true);
        }
        else
        {
            _materialCount[labelOrder].gameObject.SetActive(false);
        }

        _materialCount[1].text = "x " + (int)(data.MineralCount * convertValue);
        labelOrder = 1;
        if (0 < data.MineralCount)
        {
            _materialCount[labelOrder].gameObject.SetActive(true);
        }
        else
        {
            _materialCount[labelOrder].gameObject.SetActive(false);
        }

        _materialCount[2].text = "x " + (int)(data.SkinCount * convertValue);
        labelOrder = 2;
        if (0 < data.SkinCount)
        {
            _materialCount[labelOrder].gameObject.SetActive(true);
        }
        else
        {
            _materialCount[labelOrder].gameObject.SetActive(false);
        }
        _materialCount[3].text = "x " + (int)(data.MagicCount * convertValue);
        labelOrder = 3;
        if (0 < data.MagicCount)
        {
            _materialCount[labelOrder].gameObject.SetActive(true);
        }
        else
        {
            _materialCount[labelOrder].gameObject.SetActive(false);
        }

        _materialCount[4].text = "x " + (int)(data.PieceCount * convertValue);
        labelOrder = 4;
        if (0 < data.PieceCount)
        {
            _materialCount[labelOrder].gameObject.SetActive(true);
        }
        else
        {
            _materialCount[labelOrder].gameObject.SetActive(false);
        }

        _materialTable.Reposition();
    }

    /// <summary>
    /// Flips the order and rebuilds the current list; the jewel tab sorts the stone list through
    /// RefreshCardGem.
    /// </summary>
    public void OnClickSortRank()
    {
        isSortByGradeDecrease = !isSortByGradeDecrease;
        if (_equipListState == JewelList)
        {
            RefreshCardGem();
        }
        else
        {
            RefreshCard();
        }
    }

    /// <summary>
    /// Shows the sort button, shows sell-all only on the weapon, armor and accessory tabs, shows
    /// use-all-exp only on the consume tab, and hides the attribute help button, which the
    /// elemental handler shows again afterwards.
    /// </summary>
    private void SortRankTurnOn()
    {
        if (_btnSortGrade != null && _btnSortGrade.gameObject.activeSelf == false)
            _btnSortGrade.gameObject.SetActive(true);
        if (_btnSellAll != null)
            _btnSellAll.gameObject.SetActive(_equipListState == WeaponList || _equipListState == ArmorList || _equipListState == AccessoryList);

        if (_btnUseExpAll != null)
        {
            _btnUseExpAll.gameObject.SetActive(_equipListState == ConsumeList);
        }

        if(AttributeExplainButton != null && AttributeExplainButton.gameObject.activeSelf == true)
        {
            AttributeExplainButton.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Called by the consume tab: hides the sort and sell-all buttons and sets use-all-exp from the
    /// consume state.
    /// </summary>
    private void SortRankTurnOff()
    {
        if (_btnSortGrade != null && _btnSortGrade.gameObject.activeSelf == true)
            _btnSortGrade.gameObject.SetActive(false);
        if (_btnSellAll != null && _btnSellAll.gameObject.activeSelf)
            _btnSellAll.gameObject.SetActive(false);

        if (_btnUseExpAll != null)
        {
            _btnUseExpAll.gameObject.SetActive(_equipListState == ConsumeList);
        }

        if (AttributeExplainButton != null && AttributeExplainButton.gameObject.activeSelf == true)
        {
            AttributeExplainButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Ordering: higher Grade first, then higher enchant, then lower ItemGrade, then higher table
    /// id. A null argument returns 1, as does any case where src neither comes first nor ties
    /// fully.
    /// </summary>
    private int HeroSortGrade(ItemInfo src, ItemInfo dest)
    {
        if (src != null && src.tableData != null &&
            dest != null && dest.tableData != null)
        {
            if (src.tableData.Grade > dest.tableData.Grade)
            {
                return -1;
            }
            else if (src.tableData.Grade == dest.tableData.Grade)
            {
                if (src.enchant > dest.enchant)
                {
                    return -1;
                }
                else if (src.enchant == dest.enchant)
                {
                    if (src.tableData.ItemGrade < dest.tableData.ItemGrade)
                    {
                        return -1;
                    }
                    else if (src.tableData.ItemGrade == dest.tableData.ItemGrade)
                    {
                        if (src.item_table_id > dest.item_table_id)
                        {
                            return -1;
                        }
                        else if (src.item_table_id == dest.item_table_id)
                        {
                            return 0;
                        }
                    }
                }
            }
        }

        return 1;
    }
    /// <summary>
    /// Like HeroSortGrade without enchant: higher Grade first, then lower ItemGrade, then higher
    /// ID. Full ties give 0, and other cases give 1.
    /// </summary>
    private int StoneSortGrade(ItemTableData src, ItemTableData dest)
    {
        if (src != null && src != null &&
            dest != null && dest != null)
        {
            if (src.Grade > dest.Grade)
            {
                return -1;
            }
            else if (src.Grade == dest.Grade)
            {
               if (src.ItemGrade < dest.ItemGrade)
                {
                    return -1;
                }
                else if (src.ItemGrade == dest.ItemGrade)
                {
                    if (src.ID > dest.ID)
                    {
                        return -1;
                    }
                    else if (src.ID == dest.ID)
                    {
                        return 0;
                    }
                }
            }
        }

        return 1;
    }

    /// <summary>
    /// Ignored in sell-all mode; otherwise shows the extend prompt with the gem cost and slot count
    /// from HeroUIManager.
    /// </summary>
    public void OnClickExtendInven()
    {
        if (isEquipSellReadyState())
            return;

        if (MessageBoxUI.Instance != null && ItemInven.Instance != null && HeroUIManager.Instance != null)
        {
            MessageBoxUI.Instance.PushMessageBoxForExtendInven(HeroUIManager.Instance.GetCurExtendGem(), HeroUIManager.Instance.GetCurExtendCount());
        }
    }

    /// <summary>
    /// Confirm path for extending. With too few gems, it offers to buy gems instead of sending the
    /// request. If a message box is still open, the offer is deferred to WaitOnExtendInventory,
    /// which is restarted by name so only one instance runs.
    /// </summary>
    public void OnExtendInventory()
    {
        if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData != null && ShopUI.Instance != null)
        {
            if (UserInfo.Instance.UserInfoData.gem < HeroUIManager.Instance.GetCurExtendGem())
            {
                if (MessageBoxUI.Instance != null)
                {
                    if (MessageBoxUI.Instance.gameObject.activeSelf == true)
                    {
                        StopCoroutine("WaitOnExtendInventory");
                        StartCoroutine("WaitOnExtendInventory");
                    }
                    else
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), this.gameObject, "BuyGem", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_Buy"));
                    }
                }
            }
            else
            {
                ShopUI.Instance.Send_C2S_Inventory_Extend();
            }
        }
    }

    /// <summary>
    /// Waits one frame, then polls the box every half second. count++ compares the old value, so
    /// values 0 to 3 wait and the fifth check gives up: at most four waits, about two seconds,
    /// after which no offer is shown.
    /// </summary>
    private IEnumerator WaitOnExtendInventory()
    {
        yield return new WaitForEndOfFrame();

        var count = 0;

        while(MessageBoxUI.Instance.gameObject.activeSelf == true)
        {
            if(count++ > 3)
            {
                yield break;
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }

        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), this.gameObject, "BuyGem", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_Buy"));
    }
    /// <summary>
    /// Requests fresh user and item data, then waits for the item data before updating the screen.
    /// </summary>
    public void OnPurchaseExtendInventory()
    {
        UserInfo.Instance.SendUserInfo(false);

        ItemInven.Instance.Send_C2S_Item_Inven(true);

        StopCoroutine("WaitPurchaseExtendInventory");
        StartCoroutine("WaitPurchaseExtendInventory");
    }

    /// <summary>
    /// Polls ItemInven.IsUpdate every half second. OnEnable then reruns to hide the extend button,
    /// and the capacity label and cards are refreshed; here capacity counts _itemList, which holds
    /// the current tab only.
    /// </summary>
    private IEnumerator WaitPurchaseExtendInventory()
    {
        while (ItemInven.Instance.IsUpdate == false)
        {
            yield return new WaitForSeconds(0.5f);
        }

        OnEnable();

        if (MessageBoxUI.Instance != null)
        {
            string getStr = InGameMessageTable.GetPropertyFromLanguage("HeroListUI_PurchaseExtendInven");
            if (!string.IsNullOrEmpty(getStr))
            {
                MessageBoxUI.Instance.PushMessageBox(getStr);
            }
        }
        
        if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData != null && UserInfo.Instance.UserInfoData.accountInfo != null)
        {
            UserInfo.Instance.UserInfoData.accountInfo.UpdateInvenCountBefore();
            UpdateItemInvenCount(_itemList.Count);
        }

        RefreshCard();
    }
    /// <summary>
    /// Confirm target named in the need-gem message boxes; it calls ShopUI.OnClickTopJewelButton
    /// when the shop exists.
    /// </summary>
    public void BuyGem()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }
    // show exp etc.
    public void ShowExpUseEffect()
    {
        // disableExpEffect switches both effects off two seconds later through Invoke.
        ExpUseEffect.SetActive(true);
        ExpHeroEffect.SetActive(true);
        Invoke("disableExpEffect", 2.0f);
    }

    // 밥 주고 간 직후 혹시 x 뜨는 쓰레기가 남아 있으면 지우기
    private void disableExpEffect()
    {
        ExpUseEffect.SetActive(false);
        ExpHeroEffect.SetActive(false);
    }

    /// <summary>
    /// Marks each item of the current list as seen, in memory and in PlayerPrefs, then lets
    /// checkNewSignIsOver hide the badge. It is called before a list is replaced and on Hide.
    /// </summary>
    private void RemoveLastItemListNewTag()
    {
        foreach (ItemInfo card in _itemList)
        {
            card.isOldDesign = true;
            PlayerPrefs.SetInt((card.uid + TownLobbyUI.Instance.KEY_ITEM_UPDATE_TIME).ToString(), 1);
        }

        Instance.checkNewSignIsOver();
    }

    public void OnClickAttributeExplain()
    {
        ElementExplainUI.Instance.Show();
    }

    public void OnSelectItemInlayDefault(int[] selectTableid)
    {
        //mat_slot_item_table_id1 ~ 5
        for (int i = 0; i < _slotList.Count; i++)
        {
            // Marks a card as material when its item's Slot[j] equals the positive
            // selectTableid[j] at the same position, so each card's Slot needs at least as many
            // entries as selectTableid.
            for (int j = 0; j < selectTableid.Length; j++)
            {
                if (j < selectTableid.Length && selectTableid[j] > 0
                    && _slotList[i] && _slotList[i].ItemInfo != null
                    && _slotList[i].ItemInfo.Slot[j] == selectTableid[j])
                    _slotList[i].IsMaterial(true);
            }
        }
    }

    public void OnSelectItemSingle(int uid, bool state)
    {
        // The argument is compared with item_table_id, so every shown card of that table id
        // changes state.
        for (int i = 0; i < _slotList.Count; i++)
        {
            if (_slotList[i] && _slotList[i].ItemInfo != null
                && _slotList[i].ItemInfo.item_table_id == uid)
                _slotList[i].IsMaterial(state);
        }
    }

    /// <summary>
    /// Jewel-tab counterpart of RefreshCard. It clears the item lists, sorts the stone list in the
    /// chosen order, then fills the cards from _curLastSlot. Sorting happens only while HeroUIEquip
    /// exists.
    /// </summary>
    public void RefreshCardGem()
    {
        if (HeroUIEquip.Instance != null)
        {
            _curLastSlot = _curStartSlot;
            _itemList.Clear();
            _itemLocalList.Clear();
            _itemAllList.Clear();
            UpdateTimeNewSign();
            if (isSortByGradeDecrease == false)
                _itemStoneList.Sort((x, y) => sortByGrade(x, y));
            else
                _itemStoneList.Sort((x, y) => sortByGradeDecrease(x, y));

        }
        if (isSortByGradeDecrease == false)
        {
            // 등급 내림차순으로 토글
            if (_spriteSortGradeArrow != null)
                _spriteSortGradeArrow.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        else
        {
            // 등급 오름차순으로 토글
            if (_spriteSortGradeArrow != null)
            {
                Vector3 rotVec = new Vector3(0, 180, 0);
                _spriteSortGradeArrow.transform.rotation = Quaternion.Euler(rotVec);
            }
        }

        for (int i = 0; i < _slotList.Count; i++)
        {
            if (_curLastSlot < _itemStoneList.Count)
            {
                if (!_slotList[i].gameObject.activeSelf)
                {
                    _slotList[i].gameObject.SetActive(true);
                }
                _slotList[i].UpdateCard(_itemStoneList[_curLastSlot]);
                _curLastSlot++;
            }
            else
            {
                if (_slotList[i].gameObject.activeSelf)
                {
                    _slotList[i].gameObject.SetActive(false);
                }
            }
        }
        // Same stale-card reset as in RefreshCard, measured against the stone count.
        if (_curLastSlot >= _itemStoneList.Count)
        {
            for (int i = _curLastSlot; i < _slotList.Count; i++)
            {
                if (!_slotList[i].gameObject.activeSelf && _slotList[i].ItemInfo != null)
                {
                    _slotList[i].ResetCard();
                }
            }
        }

        // Drag is enabled only with more than four stones.
        if (4 < _itemStoneList.Count)
        {
            _scrollCamera.scale.y = 1f;
        }
        else
        {
            _scrollCamera.scale.y = 0f;
        }
    }
    /// <summary>
    /// Requests the stone inventory, checks IsUpdateStone once per frame until it is set, then
    /// rebuilds the stone cards.
    /// </summary>
    private IEnumerator sendItemStone()
    {
        ItemInven.Instance.Send_C2S_Item_Stone_Inven();
        while (!ItemInven.Instance.IsUpdateStone)
        {
            yield return new WaitForEndOfFrame();
        }
        RefreshCardGem();
    }

    /// <summary>
    /// Reselects the weapon, armor or accessory tab last recorded; -1 means none has been visited.
    /// </summary>
    public void BackToOriginTab()
    {
        if (GetEquipListLastState == -1)
            return;

        _toggles[GetEquipListLastState].value = true;
    }
}
