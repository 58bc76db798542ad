/*
 * Lists inventory items that can serve as materials for the item whose id is passed to Show. An
 * item qualifies if it has the same ItemType and Grade as that item's table row, quality 2 or
 * lower, and no equipped character. The items appear in a pool of at most 12 HeroItemCard slots
 * laid out in two columns. Update recycles whole rows as the scroll camera moves, while
 * _curStartSlot and _curLastSlot track which slice of the sorted list the cards hold. Show must
 * run first, because it loads the filter row and the inventory dictionary that the list builders
 * read.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MakeGodItemSelectUI : MonoBehaviour
{
    public const int ConsumeList = 0;
    public const int WeaponList = 1;
    public const int ArmorList = 2;
    public const int AccessoryList = 3;
    public const int ElementalList = 4;
    public const int FragmentList = 5;
    public const int JewelList = 6;

    /// <summary>
    /// 12 cards make 6 rows of 2. Above 4 items, vertical scrolling is enabled. MaxSlotLength is
    /// the column count used for row math.
    /// </summary>
    const int MaxSlot = 12;
    const int MaxViewSlot = 4;
    const int MaxSlotLength = 2;

    public UILabel[] StaticLabels;

    public UIDraggableCamera _scrollCamera;
    public UIDragCamera _dragCamera;

    public GameObject _slotRoot;
    public GameObject _slotPrefab;
    public UILabel _noItemNotice;
    
    private List<HeroItemCard> _slotList = new List<HeroItemCard>();
    private List<ItemInfo> _itemList = new List<ItemInfo>();

    /// <summary>
    /// One row's height and one column's width, each taken from the card background size plus 4 of
    /// spacing in CreateBasicSlot.
    /// </summary>
    float _prefabHeight;
    float _prefabWidth;

    /// <summary>
    /// _curStartSlot is the _itemList index shown in _slotList[0]. _curLastSlot is one past the
    /// index in the last filled card.
    /// </summary>
    int _curStartSlot;
    int _curLastSlot;

    /// <summary>
    /// Points at ItemInven's dictionary once Show finds it. UpdateItemList and RefreshCard iterate
    /// it.
    /// </summary>
    private Dictionary<int, ItemInfo> _itemInven = null;

    /// <summary>
    /// Table row of the target item. Its ItemType and Grade are the filter for candidate materials.
    /// </summary>
    private ItemTableData m_GodItemData;
    
    void Start()
    {
        // StaticLabels needs at least as many entries as these two keys.
        string[] label = { "Text_HeroUI_EquipList_ItemInven", "Wear" };

        for (int i = 0; i < label.Length; ++i)
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(label[i]);
        _noItemNotice.text = InGameMessageTable.GetPropertyFromLanguage("NoSuitableEquip");
    }

    public void Show(int itemid)
    {
        _noItemNotice.gameObject.SetActive(false);

        m_GodItemData = ItemTable.GetProperty(itemid);
        // Without a table row the panel stays in its current state and nothing else in Show runs.
        if(m_GodItemData == null)
        {
            NativeDebug.LogError("get god item data error");
            return;
        }

        gameObject.SetActive(true);
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMakeGodItemSelect);

        // 슬롯 생성
        if (_slotList.Count == 0)
            CreateBasicSlot();

        if (ItemInven.Instance != null && ItemInven.Instance.InfoLilsts != null)
            _itemInven = ItemInven.Instance.InfoLilsts;

        // UpdateItemList fills cards starting from _curLastSlot, so the window has to be rewound
        // before it runs.
        _curStartSlot = 0;
        _curLastSlot = 0;

        if (_scrollCamera != null)
        {
            // The SpringPosition component is removed before the camera returns to the origin,
            // which stops any running spring from moving the camera afterward.
            SpringPosition springPosition = _scrollCamera.GetComponent<SpringPosition>();
            if (springPosition != null)
                DestroyImmediate(springPosition);
            _scrollCamera.transform.localPosition = Vector3.zero;
        }

        UpdateItemList();

        if (CommonUI.Instance != null)
            CommonUI.Instance.SwitchState(CommonUI.LocalState.kCloseAll);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        CancelAllSelect();
    }

    /// <summary>
    /// Clears the material flag on every listed item and cancels the selection on each card still
    /// marked as selected.
    /// </summary>
    public void CancelAllSelect()
    {
        for(int i = 0; i < _itemList.Count; i++)
        {
            _itemList[i].IsGodItemMaterial = false;
        }

        for (int i = 0; i < _slotList.Count; ++i)
        {
            if (_slotList[i].IsGodItemSelect)
            {
                _slotList[i].CancelGodItemMaterial();
            }
        }
    }

    void CreateBasicSlot()
    {
        for (int j = 0; j < MaxSlot; ++j)
        {
            // Each card drags the shared scroll camera and starts hidden until UpdateItemList
            // gives it an item.
            GameObject cardObj = NGUITools.AddChild(_slotRoot, _slotPrefab);
            NGUITools.SetChildLayer(cardObj.transform, gameObject.layer);

            cardObj.name = string.Format("{0}HeroItemCard", j);

            HeroItemCard card = cardObj.GetComponent<HeroItemCard>();

            card._dragCamera.draggableCamera = _scrollCamera;

            _slotList.Add(card);
            card.gameObject.SetActive(false);
        }

        // Needs at least one card, which MaxSlot guarantees.
        _prefabHeight = _slotList[0]._backgroundImg.localSize.y + 4f;
        _prefabWidth = (_slotList[0]._backgroundImg.localSize.x + 4f);
    }

    public void UpdateItemList()
    {
        _itemList.Clear();

        for (int k = 0; k < _itemInven.Count; k++)
        {
            ItemInfo item = _itemInven.ElementAt(k).Value;
           
            // For example, with a target that is a grade 3 weapon, an unequipped grade 3 weapon of
            // quality 2 is kept. A quality 3 copy, or one equipped by a character, is skipped.
            if ((item.tableData.ItemType != m_GodItemData.ItemType) || (item.tableData.Grade != m_GodItemData.Grade) || item.quality > 2)
                continue;

            if(0 < item.equipCharacter)
                continue;
            
            _itemList.Add(item);
        }
        // Sorted with HeroSortGrade: higher quality first, then lower enchant, then higher table
        // id.
        _itemList.Sort((x, y) => sortByGradeDecrease(x, y));

        int SlotCount = _slotList.Count;

        for (int i = 0; i < SlotCount; ++i)
        {
            if (i % 2 == 0)
            {
                // Even indices go in the left column and odd ones at x = _prefabWidth, with row i
                // / 2. For example, index 5 lands at (_prefabWidth, -2 * _prefabHeight).
                _slotList[i].transform.localPosition = new Vector3(0, (i / MaxSlotLength) * -_prefabHeight);
            }
            else
            {
                _slotList[i].transform.localPosition = new Vector3(_prefabWidth, (i / MaxSlotLength) * -_prefabHeight);
            }

            _slotList[i].gameObject.SetActive(false);
        }

        SlotCount = 0;

        // Fills min(item count, card count) cards with items _curLastSlot onward. With 15 items
        // and 12 cards, items 0 to 11 are shown and _curLastSlot ends at 12.
        if (_itemList.Count < _slotList.Count)
        {
            SlotCount = _itemList.Count;
        }
        else
        {
            SlotCount = _slotList.Count;
        }

        for (int i = 0; i < SlotCount; ++i)
        {
            if (!_slotList[i].gameObject.activeSelf)
            {
                _slotList[i].gameObject.SetActive(true);
            }

            _slotList[i].UpdateCard(_itemList[_curLastSlot]);
            ++_curLastSlot;
        }

        // A scale.y of 0 blocks vertical dragging of the NGUI draggable camera, so the list only
        // scrolls when more than 4 items exist.
        if (MaxViewSlot < _itemList.Count)
            _scrollCamera.scale.y = 1;
        else
            _scrollCamera.scale.y = 0;

        if (_itemList.Count == 0)
        {
            _noItemNotice.gameObject.SetActive(true);
        }
    }

    public void RefreshCard()
    {
        if(HeroUIEquip.Instance != null)
        {
            // The fill restarts from the current window start, so the visible scroll position
            // survives the refresh.
            _curLastSlot = _curStartSlot;

            _itemList.Clear();

            for (int i = 0; i < _itemInven.Count; i++)
            {
                ItemInfo item = _itemInven.ElementAt(i).Value;

                if ((item.tableData.ItemType != m_GodItemData.ItemType) || (item.tableData.Grade != m_GodItemData.Grade) || item.quality > 2)
                    continue;

                if (0 < item.equipCharacter)
                    continue;

                _itemList.Add(item);
            }
            _itemList.Sort((x, y) => sortByGradeDecrease(x, y));
        }

        for (int i = 0; i < _slotList.Count; i++)
        {
            // Cards past the end of the list are hidden instead of destroyed.
            if (_curLastSlot < _itemList.Count)
            {
                if (!_slotList[i].gameObject.activeSelf)
                {
                    _slotList[i].gameObject.SetActive(true);
                }

                _slotList[i].UpdateCard(_itemList[_curLastSlot]);
                ++_curLastSlot;
            }
            else
            {
                if (_slotList[i].gameObject.activeSelf)
                {
                    _slotList[i].gameObject.SetActive(false);
                }
            }
        }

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

        if (MaxViewSlot < _itemList.Count)
            _scrollCamera.scale.y = 1;
        else
            _scrollCamera.scale.y = 0;
    }

    public void Update()
    {
        // Compares the rows loaded so far with the total row count. With 15 items and _curLastSlot
        // 12, that is 6 < 8, so more rows wait below.
        int LastRow = (int)System.Math.Ceiling(((double)_curLastSlot / 2));
        int CurrentRow = (int)System.Math.Ceiling(((double)_itemList.Count / 2));

        if (LastRow < CurrentRow)
        {
            // Once the camera is two rows down, it moves up one row. The top two cards are
            // destroyed and up to two new cards for the next items go to the end, which keeps the
            // view steady while the window slides down one row.
            if (_scrollCamera.transform.localPosition.y <= -(_prefabHeight * 2))
            {
                _scrollCamera.transform.localPosition = new Vector3(0, _scrollCamera.transform.localPosition.y + _prefabHeight);

                for (int j = 0; j < MaxSlotLength; j++)
                {
                    Destroy(_slotList[0].gameObject);
                    _slotList.RemoveAt(0);
                    ++_curStartSlot;
                    
                    if (_curLastSlot < _itemList.Count)
                    {
                        GameObject cardObj = NGUITools.AddChild(_slotRoot, _slotPrefab);
                        HeroItemCard card = cardObj.GetComponent<HeroItemCard>();
                        card._dragCamera.draggableCamera = _scrollCamera;
                        card.gameObject.SetActive(true);

                        card.UpdateCard(_itemList[_curLastSlot]);
                        _slotList.Add(card);
                        ++_curLastSlot;
                    }
                }

                for (int i = 0; i < _slotList.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        _slotList[i].transform.localPosition = new Vector3(0, (i / MaxSlotLength) * -_prefabHeight);
                    }
                    else
                    {
                        _slotList[i].transform.localPosition = new Vector3(_prefabWidth, (i / MaxSlotLength) * -_prefabHeight);
                    }
                }
            }
        }

        // A value above 0 means items exist before the window, so scrolling back up is possible.
        int RightCurStart = (int)System.Math.Ceiling(((double)_curStartSlot / MaxSlotLength));

        if (RightCurStart > 0)
        {
            // Near the top, the camera moves down one row and cards for the two previous items are
            // inserted at the front. Anything beyond MaxSlot is trimmed from the end, with
            // _curLastSlot reduced for each card removed.
            if (_scrollCamera.transform.localPosition.y >= -(_prefabHeight))
            {
                _scrollCamera.transform.localPosition = new Vector3(0, _scrollCamera.transform.localPosition.y - _prefabHeight);

                for (int j = 0; j < MaxSlotLength; j++)
                {
                    if (0 < _curStartSlot)
                    {
                        --_curStartSlot;
                        GameObject cardObj = NGUITools.AddChild(_slotRoot, _slotPrefab);

                        HeroItemCard card = cardObj.GetComponent<HeroItemCard>();
                        card._dragCamera.draggableCamera = _scrollCamera;
                        card.gameObject.SetActive(true);

                        card.UpdateCard(_itemList[_curStartSlot]);
                        _slotList.Insert(0, card);

                        if (_slotList.Count > MaxSlot)
                        {
                            Destroy(_slotList[_slotList.Count - 1].gameObject);
                            _slotList.RemoveAt(_slotList.Count - 1);
                            --_curLastSlot;
                        }
                    }
                }

                for (int i = 0; i < _slotList.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        _slotList[i].transform.localPosition = new Vector3(0, (i / MaxSlotLength) * -_prefabHeight);
                    }
                    else
                    {
                        _slotList[i].transform.localPosition = new Vector3(_prefabWidth, (i / MaxSlotLength) * -_prefabHeight);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Orders by higher quality, then lower enchant, then higher item_table_id. It returns 0 only
    /// when all three match, and 1 when either side or its tableData is null.
    /// </summary>
    int HeroSortGrade(ItemInfo src, ItemInfo dest)
    {
        if (null != src && null != src.tableData && null != dest && null != dest.tableData)
        {
            if (src.quality > dest.quality)
            {
                return -1;
            }
            else if (src.quality == dest.quality)
            {
                if (src.enchant < dest.enchant)
                {
                    return -1;
                }
                else if (src.enchant == dest.enchant)
                {
                    if (src.item_table_id > dest.item_table_id)
                    {
                        return -1;
                    }
                    else if(src.item_table_id == dest.item_table_id)
                    {
                        return 0;
                    }
                }
            }
        }

        return 1;
    }

    int sortByGradeDecrease(ItemInfo info1, ItemInfo info2)
    {
        return HeroSortGrade(info1, info2);
    }

    int sortByGradeDecrease(ItemTableData info1, ItemTableData info2)
    {
        if (info1.Grade > info2.Grade)
        {
            return 1;
        }
        else if (info1.Grade == info2.Grade)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }
}
