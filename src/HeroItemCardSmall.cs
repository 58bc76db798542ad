/*
 * Drives a small item slot that shows either an owned inventory item or a bare item-table row, and
 * routes clicks to whichever equipment screen is open. UpdateCard looks an item up by uid in
 * ItemInven and fills the icon, grade stars, grade and enchant labels, the enchant-grade sprite
 * and an optional equip effect. UpdateCardTable fills the same slot from ItemTable data alone,
 * hides the star table and grade background, and sets _itemTableInlay instead of _item. Both fall
 * back to ClearCard when the id is not positive, the inventory singleton is absent or the lookup
 * yields nothing. OnClickCard checks _item first, then _itemTableInlay, to pick the screen to
 * notify.
 */
using UnityEngine;

public class HeroItemCardSmall : MonoBehaviour
{
    //---Member
    ItemInfo _item;
    /// <summary>
    /// Row stored by UpdateCardTable before its null check, so a failed lookup stores null here.
    /// ClearCard does not reset it, and OnClickCard reads it only when _item is null.
    /// </summary>
    ItemTableData _itemTableInlay;

    //--UI
    public UISprite _imageItem;
    public UISprite _imageItemBlank;
    public UITable _tableGrade;
    /// <summary>
    /// One star per grade step. Index i is shown while i is below the item's Grade, so Grade 3
    /// lights stars 0 to 2 and hides the rest. Null entries are skipped.
    /// </summary>
    public UISprite[] _spriteGradeStars;
	public UILabel _labelItemGrade;
    public UILabel _labelEnchant;
    public UIButton _buttonSelf;
    public GameObject _fxItemEquip;
    /// <summary>
    /// Spawned instance of the _fxItemEquip prefab. It is kept so it can be destroyed before a new
    /// copy is added and when the card is cleared.
    /// </summary>
    GameObject _fxItemEquipObj;

    public UISprite _spriteEnchantGrade;
    public GameObject _itemGradeBg;

    /// <summary>
    /// 0 stands for an empty card, matching the accessors further down.
    /// </summary>
    public int Uid
    {
        get { return _item != null ? _item.uid : 0; }
    }

    void Start()
    {
    }
    
    /// <summary>
    /// Fills every widget and returns early only if uid is positive, ItemInven.Instance exists, and
    /// the entry and its tableData are non-null. Every other path ends in ClearCard. isEffect
    /// decides whether the equip effect is respawned or removed.
    /// </summary>
    public void UpdateCard(int uid, bool isEffect)
    {
        if ((0 < uid) && (null != ItemInven.Instance))
        {
            ItemInfo tempInfo = ItemInven.Instance.InfoLilsts[uid];
            if ((null != tempInfo) && (null != tempInfo.tableData))
            {
                _item = tempInfo;

                _imageItem.gameObject.SetActive(true);
                _imageItemBlank.gameObject.SetActive(false);

                // ---Item Icon
                _buttonSelf.GetComponent<UISprite>().atlas = tempInfo.tableData.AtlasType == false ? LinkObjects.Instance.ItemAtlas : LinkObjects.Instance.ItemAtlasPlus;
                // The atlas set just above comes from AtlasType: false gives ItemAtlas and true
                // gives ItemAtlasPlus. IconID becomes the button's normal sprite, so the icon is
                // drawn through the button's own UISprite.
                _buttonSelf.normalSprite = tempInfo.tableData.IconID;

                for(int i=0; i<_spriteGradeStars.Length; ++i)
                {
                    if(null != _spriteGradeStars[i])
                    {
                        if(i < tempInfo.tableData.Grade)
                        {
                            _spriteGradeStars[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            _spriteGradeStars[i].gameObject.SetActive(false);
                        }
                    }
                }

                // Turns the button back on if an earlier IsEnable(false) switched it off, so a
                // refilled card is clickable again.
                if((null != _buttonSelf) && (false == _buttonSelf.enabled))
                {
                    IsEnable(true);
                }

                _labelItemGrade.text = tempInfo.GetItemGradeToString();

                // Enchant is shown with a leading plus, e.g. enchant 5 gives "+5".
                _labelEnchant.text = string.Format("+{0}", tempInfo.enchant);

                // Both are turned back on here because UpdateCardTable hides them on the same
                // card.
                _itemGradeBg.SetActive(true);
                _tableGrade.gameObject.SetActive(true);

                // Only weapons, armor and accessories get an item-specific enchant-grade sprite,
                // falling back to the default when GetEnchantGradeSpriteName returns null. Every
                // other item type gets the default sprite.
                if(true == (_item.tableData.ItemType == ItemTypeEnum.kWeapon
                    ||_item.tableData.ItemType == ItemTypeEnum.kArmor
                    ||_item.tableData.ItemType == ItemTypeEnum.kAccessory))
                {
                    if(null != _spriteEnchantGrade)
                    {
                        string spName = _item.GetEnchantGradeSpriteName();
                        if(null != spName)
                        {
                            _spriteEnchantGrade.spriteName = spName;
                        }
                        else
                        {
                            _spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
                        }
                    }
                }
                else
                {
                    if (null != _spriteEnchantGrade)
                    {
                        _spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
                    }
                }

                // table reset
                _tableGrade.Reposition();

                //---Equip Item Effect
                if (null != _fxItemEquip && isEffect)
                {
                    // The existing effect is removed before a new child is added, so repeated
                    // updates do not stack copies. DestroyImmediate removes it within the same
                    // frame.
                    if (_fxItemEquipObj != null)
                    {
                        DestroyImmediate(_fxItemEquipObj);
                    }
                    _fxItemEquipObj = NGUITools.AddChild(this.gameObject, _fxItemEquip);
                }
                else if (_fxItemEquipObj != null)
                {
                    // With isEffect false or no prefab assigned, any leftover effect is removed.
                    // The field is not nulled, but Unity's overloaded null check treats a
                    // destroyed object as null on the next call.
                    DestroyImmediate(_fxItemEquipObj);
                }

                // This return skips the ClearCard fallback below.
                return;
            }
        }

        // Reached when uid is 0 or negative, ItemInven.Instance is null, or the entry or its
        // tableData is null.
        ClearCard();
    }
    
    /// <summary>
    /// Fills the card from ItemTable row tableid without an inventory item. Unlike UpdateCard, it
    /// leaves _item as it was, always uses the default enchant-grade sprite, clears the enchant
    /// label, blanks the card's frame sprite, and hides the star table and grade background. It
    /// still returns to ClearCard when ItemInven.Instance is null, even though the lookup goes to
    /// ItemTable.
    /// </summary>
    public void UpdateCardTable(int tableid, bool isEffect, bool isBase = false)
    {
        if ((0 < tableid) && (null != ItemInven.Instance))
        {
            ItemTableData tableData = ItemTable.GetProperty(tableid);
            _itemTableInlay = tableData;
            if ((null != tableData) && (null != tableData))
            {
                _imageItem.gameObject.SetActive(true);
                _imageItemBlank.gameObject.SetActive(false);

                // ---Item Icon
                _buttonSelf.GetComponent<UISprite>().atlas = tableData.AtlasType == false ? LinkObjects.Instance.ItemAtlas : LinkObjects.Instance.ItemAtlasPlus;
                _buttonSelf.normalSprite = tableData.IconID;

                for (int i = 0; i < _spriteGradeStars.Length; ++i)
                {
                    if (null != _spriteGradeStars[i])
                    {
                        if (i < tableData.Grade)
                        {
                            _spriteGradeStars[i].gameObject.SetActive(true);
                        }
                        else
                        {
                            _spriteGradeStars[i].gameObject.SetActive(false);
                        }
                    }
                }

                if ((null != _buttonSelf) && (false == _buttonSelf.enabled))
                {
                    IsEnable(true);
                }

                if (null != _spriteEnchantGrade)
                {
                    _spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
                }

                // table reset
                _tableGrade.Reposition();

                //---Equip Item Effect
                if (null != _fxItemEquip && isEffect)
                {
                    if (_fxItemEquipObj != null)
                    {
                        DestroyImmediate(_fxItemEquipObj);
                    }
                    _fxItemEquipObj = NGUITools.AddChild(this.gameObject, _fxItemEquip);
                }
				else
                {
                    if (_fxItemEquipObj != null)
                    {
                        DestroyImmediate(_fxItemEquipObj);
                    }
                }

                // Level
                _labelEnchant.text = string.Empty;
                // With isBase set, the grade text comes from the item currently active in
                // HeroUIEquip rather than from tableData, so HeroUIEquip.Instance and its
                // ActiveItem must be set.
                if (isBase)
                {
                    _labelItemGrade.text = HeroUIEquip.Instance.ActiveItem.GetItemGradeToString();
                }
                else
                {
                    _labelItemGrade.text = string.Empty;
                }

                // An empty sprite name blanks the card frame. ClearCard restores the guard frame
                // unless it is called for the inlay view.
                this.gameObject.GetComponent<UISprite>().spriteName = string.Empty;

                _itemGradeBg.SetActive(false);
                _tableGrade.gameObject.SetActive(false);

                return;
            }
        }

        ClearCard();
    }

    /// <summary>
    /// Shows the blank image and removes any effect. isInlayView chooses between the guard frame
    /// sprite and an empty frame. Because only _item is reset, OnClickCard can still act on the
    /// last inlay row after a clear.
    /// </summary>
    public void ClearCard(bool isInlayView = false)
    {
        _item = null;

        _imageItem.gameObject.SetActive(false);
        _imageItemBlank.gameObject.SetActive(true);

        if (_fxItemEquipObj != null)
        {
            DestroyImmediate(_fxItemEquipObj);
        }

        if (false == isInlayView)
        {
            this.gameObject.GetComponent<UISprite>().spriteName = "window_icon_guard_big";
        }
        else
        {
            this.gameObject.GetComponent<UISprite>().spriteName = string.Empty;
        }

        if (null != _spriteEnchantGrade)
        {
            _spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
        }
    }

    /// <summary>
    /// Toggles only the button component and leaves every visual as it is.
    /// </summary>
    public void IsEnable(bool state)
    {
        if (null != _buttonSelf)
        {
            _buttonSelf.enabled = state;
        }
    }

    /// <summary>
    /// For an owned item, the uid is unselected as material in HeroUIEquipUp if its object is
    /// active, otherwise in HeroUIEquipMix if that one is active. A table-only card is handled only
    /// while HeroUIEquipInlay is active.
    /// </summary>
    public void OnClickCard()
    {
        if(_item != null)
        {
            if(null != HeroUIEquipUp.Instance && HeroUIEquipUp.Instance.gameObject.activeSelf == true)
            {
                HeroUIEquipUp.Instance.OnUnSelectMaterial(_item.uid);
            }
            else if(null != HeroUIEquipMix.Instance && HeroUIEquipMix.Instance.gameObject.activeSelf == true)
            {
                HeroUIEquipMix.Instance.OnUnSelectMaterial(_item.uid);
            }
        }
        else if(_itemTableInlay != null)
        {
            if(null != HeroUIEquipInlay.Instance && HeroUIEquipInlay.Instance.gameObject.activeSelf == true)
            {
                //인벤에서 인레이 카운트 체크. 보석 개수가 증가 할 경우엔 배경 팝업.
                for(int i=0; i<ItemInven.Instance.GetItemInfo(HeroUIEquip.Instance.ActiveItem.uid).Slot.Length; ++i)
                {
                    // Each slot of the active item's inventory entry is compared with this row's
                    // ID. A match while the equip screen is in kStateInlay opens the list popup,
                    // with 4 as the second argument, and returns before the steps below.
                    if(_itemTableInlay.ID == ItemInven.Instance.GetItemInfo(HeroUIEquip.Instance.ActiveItem.uid).Slot[i])
                    {
                        if(HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateInlay && null != HeroUIEquipInlay.Instance)
                        {
                            HeroUIEquipList.Instance.OnPopupTable(_itemTableInlay.ID,4);
                            return;
                        }
                    }
                }
                // When no slot matched, the row is deselected in the list and removed from the
                // inlay materials. Only then is the list's default selection rebuilt from the
                // active item's slots.
                HeroUIEquipList.Instance.OnSelectItemSingle(_itemTableInlay.ID, false);
                HeroUIEquipInlay.Instance.OnUnSelectMaterial(_itemTableInlay.ID);
                HeroUIEquipList.Instance.OnSelectItemInlayDefault(ItemInven.Instance.GetItemInfo(HeroUIEquip.Instance.ActiveItem.uid).Slot);
            }
        }
    }

    /// <summary>
    /// Grade, enchant, table id and enchant point come only from _item, so an empty card and a
    /// table-only card both report 0.
    /// </summary>
    public int GetGrade()
    {
        if (null != this._item)
        {
            return this._item.tableData.Grade;
        }
        return 0;
    }

    public int GetEnchant()
    {
        if (null != this._item)
        {
            return this._item.enchant;
        }
        return 0;
    }

    public int GetTableId()
    {
        if (null != this._item)
        {
            return this._item.item_table_id;
        }
        return 0;
    }

    public int GetEnchantPoint()
    {
        if (null != this._item)
        {
            return this._item.enchantPoint;
        }
        return 0;
    }

    /// <summary>
    /// Null on an empty card or on one filled only by UpdateCardTable.
    /// </summary>
    public ItemInfo GetItemInfo()
    {
        return _item;
    }

    /// <summary>
    /// Returns the last row stored by UpdateCardTable, possibly null.
    /// </summary>
    public ItemTableData GetItemTable()
    {
        return _itemTableInlay;
    }
}
