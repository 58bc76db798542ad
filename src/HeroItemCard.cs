/*
 * Shows one item or stone on an NGUI card in the hero equipment screens and reacts to clicks on
 * it. UpdateCard takes either an ItemInfo or a StoneInfo and fills the portrait, name, grade stars
 * and stack or expiry text. For equipment it also works out two option totals, including socketed
 * gems, and shows how they differ from a comparison item picked by the active HeroUIEquip state.
 * The last item drawn is kept in _itemInfo, which UpdateCard compares with the incoming item to
 * decide between a full redraw and a partial one. The ExpireTime coroutine is started and stopped
 * by its string name and shares _expireTime, _updateTime and _expireTimeUid across restarts.
 * OnClickItem checks the TopInfoUI state first and the equip state second, and it writes the
 * PlayerPrefs "seen" flag that CheckNewSign reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Card component on a list entry prefab. Its state is the cached _itemInfo plus the two selection
/// flags isSellEnsure and IsGodItemSelect, and it has no other model of its own.
/// </summary>
public class HeroItemCard : MonoBehaviour
{
    /// <summary>
    /// Frame sprite for stackable items. ITEM_GUARD2 is the frame for equipment, and UpdateCard
    /// sets one of the two on every full redraw.
    /// </summary>
    private const string ITEM_GUARD1 = "window_icon_guard";
    private const string ITEM_GUARD2 = "window_icon_guard_big";

    /// <summary>
    /// Hides the stack explanation label when ClientSocket reports IsSEA, binds the drag camera,
    /// and then writes the default option captions.
    /// </summary>
    void Start()
    {
        if (ClientSocket.Instance.IsSEA)
            _labelStackExplain.gameObject.SetActive(false);

        // UpdateDragCamera runs only here, so a card only picks up the scroll camera of windows
        // that are already active when it starts.
        UpdateDragCamera();
        // Localization writes attack into option 1 and defense into option 2. showLabelName
        // rewrites both labels per item type, so whichever of the two runs last sets the captions.
        Localization();
    }

    /// <summary>
    /// Returns 0 when no item is cached, which is the case before the first UpdateCard and after
    /// ResetCard.
    /// </summary>
    public int Uid
    {
        get
        {
            if (_itemInfo != null)
                return _itemInfo.uid;

            return 0;
        }
    }

    /// <summary>
    /// Returns the cached reference itself, which is null until UpdateCard has stored an item.
    /// </summary>
    public ItemInfo ItemInfo
    {
        get
        {
            return _itemInfo;
        }
    }

    /// <summary>
    /// Visibility is the active state of the whole card GameObject.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivating the GameObject also stops coroutines running on this MonoBehaviour, so hiding
    /// the card ends any ExpireTime countdown.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The item currently on the card. UpdateCard(ItemInfo) compares against it to pick full or
    /// partial redraws, and UpdateCard(StoneInfo) replaces it with a new wrapper on every call.
    /// </summary>
    ItemInfo _itemInfo;

    /// <summary>
    /// Drag forwarder whose target camera is chosen in UpdateDragCamera.
    /// </summary>
    public UIDragCamera _dragCamera;
    public UISprite _imagePortrait;
    public UISprite _imagePortraitGuard;
    public UISprite _imagePortraitElement;
    public UILabel _labelItemGrade;
    public UILabel _labelEnchant;
    public UITable _gradeTable;
    /// <summary>
    /// One sprite per grade star. UpdateCard turns on as many as the table grade asks for.
    /// </summary>
    public UISprite[] _spriteStars;
    public UILabel _labelName;
    public UILabel _labelOption1;
    public UILabel _labelOption1Value;
    /// <summary>
    /// Shows the absolute difference from the comparison item. The two sprites in the array below
    /// are paired with it: index 0 marks a gain and index 1 a loss.
    /// </summary>
    public UILabel _labelOption1ValueGap;
    public UISprite[] _spriteOption1ValueGaps;
    public UILabel _labelOption2;
    public UILabel _labelOption2Value;
    public UILabel _labelOption2ValueGap;
    public UISprite[] _spriteOption2ValueGaps;
    /// <summary>
    /// Shared by three displays: the stack count, hero fragment progress, and the expiry countdown
    /// or expired text.
    /// </summary>
    public UILabel _labelStackCount;
    /// <summary>
    /// Holds the table tooltip for stackable items and is cleared for equipment.
    /// </summary>
    public UILabel _labelStackExplain;

    public UISprite _backgroundImg;
    /// <summary>
    /// Marks the card as a chosen material. OnClickItem also reads its active state in the mix
    /// screen to decide between deselecting and opening a popup.
    /// </summary>
    public UISprite _spriteMaterial;
    public UISprite _spriteNewSign;

    /// <summary>
    /// _updateTime is the UTC moment when _expireTime was recorded, and _expireTimeUid is the item
    /// it belongs to. Together they let a restarted countdown subtract the time already elapsed.
    /// </summary>
    private DateTime _updateTime;
    private Int64 _expireTime;
    private int _expireTimeUid;

    public UISprite _spriteEnchantGrade;

    public UISprite _spriteHeroIcon;
    /// <summary>
    /// One check mark used by both the sell-all selection and the god item material selection.
    /// </summary>
    public UISprite _spriteSellEnsure;

    /// <summary>
    /// Mirrors _itemInfo.isSellState while the sell-all state is active.
    /// </summary>
    public bool isSellEnsure;
    /// <summary>
    /// Mirrors _itemInfo.IsGodItemMaterial during god item material selection.
    /// </summary>
    public bool IsGodItemSelect;

    /// <summary>
    /// _itemType shows the attack distance text. _itemtypeset is its container, which is shown only
    /// for weapons, armor and accessories.
    /// </summary>
    public UILabel _itemType;
    public GameObject _itemtypeset;
    /// <summary>
    /// Shown only for hero fragments whose stack has reached the hero's soulnum2 threshold.
    /// </summary>
    public GameObject sprite_hecheng;

    /// <summary>
    /// The equip list camera is assigned first and the make item dialog camera second, so when both
    /// windows are active the dialog's camera wins. When neither is active, the prefab's camera is
    /// kept.
    /// </summary>
    private void UpdateDragCamera()
    {
        if(HeroUIEquipList.Instance != null && HeroUIEquipList.Instance.gameObject.activeSelf)
        {
            _dragCamera.draggableCamera = HeroUIEquipList.Instance._scrollCamera1;
        }
        if (MakeItemDlgUI.Instance != null && MakeItemDlgUI.Instance.gameObject.activeSelf && MakeItemDlgUI.Instance._scrollCamera != null)
        {
            _dragCamera.draggableCamera = MakeItemDlgUI.Instance._scrollCamera;
            // After switching to the dialog camera, its y scale is reset to 1.
            _dragCamera.draggableCamera.scale.y = 1f;
        }
    }
    /// <summary>
    /// Default captions written at Start, before any item is known.
    /// </summary>
    private void Localization()
    {
        _labelOption1.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemAttack");
        _labelOption2.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemDefense");
    }

    /// <summary>
    /// Sets the caption order by item type: weapons show attack then defense, armor shows defense
    /// then attack, and accessories show HP then attack. Buffs and every other type keep whatever
    /// text the labels already had.
    /// </summary>
    public void showLabelName(ItemTableData item)
    {
        switch (item.ItemType)
        {
            case ItemTypeEnum.kWeapon:
                _labelOption1.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemAttack");
                _labelOption2.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemDefense");
                break;
            case ItemTypeEnum.kArmor:
                _labelOption1.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemDefense");
                _labelOption2.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemAttack");
                break;
            case ItemTypeEnum.kAccessory:
                _labelOption1.text = InGameMessageTable.GetPropertyFromLanguage("Text_PetUI_Info1_HP");
                _labelOption2.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemAttack");
                break;
            case ItemTypeEnum.kBuff:
                break;
        }

        // EquipType 0 and 1 have their own attack distance texts, and any other value, for example
        // 5, falls back to AttackDistance_2.
        if (item.EquipType == 0)
        {
            _itemType.text = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_0");
        }
        else if (item.EquipType == 1)
        {
            _itemType.text = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_1");
        }
        else
        {
            _itemType.text = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_2");
        }

        // The type row is visible only for the three wearable equipment types.
        if (
            item.ItemType == ItemTypeEnum.kWeapon || item.ItemType == ItemTypeEnum.kArmor || item.ItemType == ItemTypeEnum.kAccessory)
        {
            _itemtypeset.SetActive(true);
        }
        else
        {
            _itemtypeset.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing the cache makes the next UpdateCard take its full redraw path. Widgets and a
    /// running countdown are left as they are.
    /// </summary>
    public void ResetCard()
    {
        _itemInfo = null;
    }

    /// <summary>
    /// A null info, or any missing widget reference, hides the card. Otherwise the card branches on
    /// tableData.Stack: a positive Stack means a stackable item, and zero or less means equipment.
    /// Both paths end by refreshing the hero icon and the two selection marks.
    /// </summary>
    public void UpdateCard(ItemInfo info)
    {
        if (info != null && ValidateObjectLink())
        {
            var tableData = info.tableData;

            // The countdown is started with the string overload, so only the string overload can
            // stop it. Stopping it here keeps an old item's timer from writing over the new item's
            // label.
            StopCoroutine("ExpireTime");
            showLabelName(tableData);
            // Reset on every update. It is turned back on only in the hero fragment branch below.
            sprite_hecheng.SetActive(false);
            if (0 < tableData.Stack) // 소모되는 아이템.
            {
                if (_itemInfo == null // 신규 생성.
                    || _itemInfo.uid != info.uid // uid가 다르다. 즉 uid가 없는 기본 아이템.
                    || _itemInfo.uid == info.uid // uid가 같은 아이템.
                    || _itemInfo.item_table_id != info.item_table_id // table id가 다른것.
                    || _itemInfo.tableData.ItemType == ItemTypeEnum.kInventory // 인벤토리 처리.
                    )
                {
                    // Full redraw for a stackable item. Equipment-only widgets are hidden first so
                    // that a recycled equipment card shows none of its old grade, enchant or
                    // option rows.
                    _itemInfo = info;

                    _labelItemGrade.transform.parent.gameObject.SetActive(false);
                    _labelEnchant.gameObject.SetActive(false);
                    _gradeTable.gameObject.SetActive(false);
                    _labelOption1.gameObject.SetActive(false);
                    _labelOption2.gameObject.SetActive(false);
                    _spriteMaterial.gameObject.SetActive(false);

                    _imagePortraitGuard.spriteName = ITEM_GUARD1;
                    // A positive expire_time means the countdown fills the stack count label.
                    // Without it, the label shows the count with group separators, for example
                    // 12345 becomes 12,345 under an English culture.
                    if (0 < _itemInfo.expire_time)
                    {
                        _imagePortrait.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                        _imagePortrait.spriteName = tableData.IconID;
                        _imagePortraitElement.gameObject.SetActive(false);
                        // For non-attribute icons the portrait takes the size of the element
                        // sprite, so the icon fills the same frame.
                        _imagePortrait.width = _imagePortraitElement.width;
                        _imagePortrait.height = _imagePortraitElement.height;

                        _labelName.text = tableData.Name;
                        _labelStackExplain.text = tableData.ToolTip;

                        // Started only after the name and tooltip are set. The coroutine writes
                        // into _labelStackCount once per second until the time runs out.
                        StartCoroutine("ExpireTime");
                    }
                    else
                    {
                        _imagePortrait.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                        _imagePortrait.spriteName = tableData.IconID;
                        _imagePortraitElement.gameObject.SetActive(false);
                        _imagePortrait.width = _imagePortraitElement.width;
                        _imagePortrait.height = _imagePortraitElement.height;

                        _labelName.text = tableData.Name;
                        _labelStackExplain.text = tableData.ToolTip;
                        _labelStackCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroItemCard_StackCount"), _itemInfo.stack_count.ToString("N0"));
                    }
                }
                else if (0 < info.expire_time)  // 기간제 아이템
                {
                    // Partial path: the visuals stay as they were and only the cache and the
                    // countdown are refreshed.
                    _itemInfo = info;
                    StartCoroutine("ExpireTime");
                }
                else
                {
                    // Partial path for a timeless stack: only the count text changes, for example
                    // after the quantity changed.
                    _itemInfo = info;

                    _labelStackCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroItemCard_StackCount"), _itemInfo.stack_count.ToString("N0"));
                }

                if (_spriteEnchantGrade != null)
                {
                    _spriteEnchantGrade.spriteName = ItemInfo.GetEnchantGradeSpriteName();
                }

                // 조각 아이템 처리.
                if (tableData.ItemType == ItemTypeEnum.kHeroFragment)
                {
                    // For hero fragments, OptionPoint[0] is used as the hero table ID. The grade
                    // sprite then comes from that hero rather than from the item.
                    HeroTableData heroTableInfo = HeroTable.GetProperty(tableData.OptionPoint[0]);
                    _spriteEnchantGrade.spriteName = heroTableInfo.GetGradeSpriteName();


                    // Table ID 81991 is excluded from the progress text, so its label keeps the
                    // stack text set earlier.
                    if (tableData.ID != 81991)
                    {
                        // Compares the owned count with soulnum2. For example, 30 of 50 uses the
                        // "_plus" format and keeps the marker hidden, while 60 of 50 uses the
                        // "_reduce" format and shows sprite_hecheng.
                        if (_itemInfo.stack_count < heroTableInfo.soulnum2)
                        {
                            _labelStackCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_heroFragmentCard_StackCount_plus"), info.stack_count.ToString("N0"), heroTableInfo.soulnum2);
                            sprite_hecheng.SetActive(false);
                        }
                        else
                        {
                            _labelStackCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_heroFragmentCard_StackCount_reduce"), info.stack_count.ToString("N0"), heroTableInfo.soulnum2);
                            sprite_hecheng.SetActive(true);
                        }
                    }
                }
                
                CheckNewSign();
            }
            else // 장착하는 아이템.
            {
                // For equipment, a full redraw happens only for a new uid or a new table ID. The
                // same item shown again skips straight to recomputing the options and the gaps.
                if (_itemInfo == null || _itemInfo.uid != info.uid || _itemInfo.item_table_id != info.item_table_id)
                {
                    _itemInfo = info;

                    _labelItemGrade.transform.parent.gameObject.SetActive(true);
                    _labelEnchant.gameObject.SetActive(true);
                    _gradeTable.gameObject.SetActive(true);
                    _labelOption1.gameObject.SetActive(true);
                    _labelOption2.gameObject.SetActive(true);

                    // The equipment frame is set and the stack texts are cleared, because
                    // equipment never shows a count or tooltip here.
                    _imagePortraitGuard.spriteName = ITEM_GUARD2;
                    _labelStackCount.text = string.Empty;
                    _labelStackExplain.text = string.Empty;
                    _imagePortrait.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _imagePortrait.spriteName = tableData.IconID;
                    // Attribute items show their element background and use a fixed 75 by 75
                    // portrait. Other items hide it and copy its size.
                    if (tableData.ItemType == ItemTypeEnum.kAttribute)
                    {
                        _imagePortraitElement.gameObject.SetActive(true);
                        _imagePortraitElement.spriteName = tableData.IconBackID;
                        _imagePortrait.width = 75;
                        _imagePortrait.height = 75;
                    }
                    else
                    {
                        _imagePortraitElement.gameObject.SetActive(false);
                        _imagePortrait.width = _imagePortraitElement.width;
                        _imagePortrait.height = _imagePortraitElement.height;
                    }

                    int grade = tableData.Grade;
                    int count = _spriteStars.Length;
                    // When the grade fits the array, the first grade stars are turned on and the
                    // rest off. For example, grade 3 with 5 stars turns on indexes 0 to 2 and
                    // turns off 3 and 4. A grade above the array length turns every star on and
                    // turns none off.
                    if (grade <= count)
                    {
                        for (int i = 0; i < count; ++i)
                        {
                            if (_spriteStars[i] != null)
                            {
                                if (i < grade)
                                {
                                    _spriteStars[i].gameObject.SetActive(true);
                                }
                                else
                                {
                                    _spriteStars[i].gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; ++i)
                        {
                            if (_spriteStars[i] != null)
                            {
                                if (i < grade)
                                {
                                    _spriteStars[i].gameObject.SetActive(true);
                                }
                            }
                        }
                    }

                    // The enchant text is "+N" only for non-attribute items with a positive
                    // enchant. For example, enchant 7 shows "+7", and 0 shows nothing.
                    _labelItemGrade.text = info.GetItemGradeToString();
                    if (info.tableData.ItemType != ItemTypeEnum.kAttribute)
                    {
                        if (0 < info.enchant)
                            _labelEnchant.text = string.Format("+{0}", info.enchant);
                        else
                            _labelEnchant.text = string.Empty;
                    }
                    else
                    {
                        _labelEnchant.text = string.Empty;
                    }
                    _labelName.text = tableData.Name;

                    // For the three equipment types the card prefers the item's own enchant grade
                    // sprite and falls back to the default name when that is null.
                    if (info.tableData.ItemType == ItemTypeEnum.kWeapon
                      || info.tableData.ItemType == ItemTypeEnum.kArmor
                      || info.tableData.ItemType == ItemTypeEnum.kAccessory)
                    {
                        if (_spriteEnchantGrade != null)
                        {
                            string szSpriteName = info.GetEnchantGradeSpriteName();
                            if(szSpriteName != null)
                            {
                                _spriteEnchantGrade.spriteName = szSpriteName;
                            }
                            else
                            {
                                _spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
                            }
                        }
                    }
                    else
                    {
                        // 여기서 보석 강화단계를 표시한다.
                        if (_spriteEnchantGrade != null)
                        {
                            // Every other type, gems included, takes
                            // ItemInfo.GetEnchantGradeSpriteName() with no null fallback.
                            _spriteEnchantGrade.spriteName = ItemInfo.GetEnchantGradeSpriteName();
                        }
                    }
                }

                // 옵션 표시
                int totalOption1 = 0;
                // Option 1 and option 2 follow the caption order from showLabelName, so the slot a
                // stat lands in depends on the item type.
                int totalOption2 = 0;
                OptionTypeEnum option;

                if (_labelOption1Value != null && _labelOption2Value != null)
                {
                    // Reads the first OptionNO entries of optiontype and optionvalue, so both
                    // arrays need at least that many elements. Type 0 marks an empty slot.
                    for (int i = 0; i < tableData.OptionNO; ++i)
                    {
                        option = (OptionTypeEnum)info.optiontype[i];
                        if (option == 0)
                            continue;

                        // Item options assign rather than add, so a later slot of the same type
                        // replaces an earlier one. Attack goes to option 1 on weapons and to
                        // option 2 on armor and accessories.
                        if (option == OptionTypeEnum.kATTACK_PLUS)
                        {
                            switch (tableData.ItemType)
                            {
                                case ItemTypeEnum.kWeapon:
                                    totalOption1 = tableData.GetOptionPointWithType(option, info.optionvalue[i], info.enchant);
                                    break;
                                case ItemTypeEnum.kArmor:
                                case ItemTypeEnum.kAccessory:
                                    totalOption2 = tableData.GetOptionPointWithType(option, info.optionvalue[i], info.enchant);
                                    break;
                            }
                        }
                        else if (option == OptionTypeEnum.kDEFENCE_PLUS)
                        {
                            // Defense goes to option 2 on weapons and to option 1 on armor.
                            // Accessories ignore it.
                            switch (tableData.ItemType)
                            {
                                case ItemTypeEnum.kWeapon:
                                    totalOption2 = tableData.GetOptionPointWithType(option, info.optionvalue[i], info.enchant);
                                    break;
                                case ItemTypeEnum.kArmor:
                                    totalOption1 = tableData.GetOptionPointWithType(option, info.optionvalue[i], info.enchant);
                                    break;
                            }
                        }
                        else if (option == OptionTypeEnum.kMAX_HP_PLUS)
                        {
                            // HP always lands in option 1, whatever the item type.
                            totalOption1 = tableData.GetOptionPointWithType(option, info.optionvalue[i], info.enchant);
                        }
                        else
                        {
                            int value = tableData.GetOptionPointWithType(option, info.optionvalue[i], info.enchant);
                            if (0 < value)
                            {
                                OptionTableData optionTableData = OptionTable.GetPropertyFromOptionType((OptionTypeEnum)info.optiontype[i]);
                                if (optionTableData != null)
                                {
                                    value = value / optionTableData.Divide_1;
                                }
                            }
                        }
                    }

                    // Gem sockets are added on top of the item's own options. A slot value of 0 or
                    // less is empty, and an ID with no table entry is skipped.
                    for (int i = 0; i < info.Slot.Length; ++i)
                    {
                        if (info.Slot[i] <= 0)
                            continue;

                        ItemTableData pGemItemTableData = ItemTable.GetProperty(info.Slot[i]);
                        if (pGemItemTableData == null)
                            continue;

                        for (int j = 0; j < pGemItemTableData.OptionType.Length; ++j)
                        {
                            option = pGemItemTableData.OptionType[j];
                            if (option == 0)
                                continue;

                            // Gem points are computed with enchant 0, so the host item's enchant
                            // never scales gem stats.
                            int value = pGemItemTableData.GetOptionPointWithType(option, pGemItemTableData.OptionPoint[j], 0);

                            // Gem stats add to the totals. For example, a weapon with 100 attack
                            // plus a gem with 20 attack shows 120 in option 1.
                            if (option == OptionTypeEnum.kATTACK_PLUS)
                            {
                                switch (tableData.ItemType)
                                {
                                    case ItemTypeEnum.kWeapon:
                                        totalOption1 += value;
                                        break;
                                    case ItemTypeEnum.kArmor:
                                        totalOption2 += value;
                                        break;
                                    case ItemTypeEnum.kAccessory:
                                        totalOption2 += value;
                                        break;
                                }
                            }
                            else if (option == OptionTypeEnum.kDEFENCE_PLUS)
                            {
                                switch (tableData.ItemType)
                                {
                                    case ItemTypeEnum.kWeapon:
                                        totalOption2 += value;
                                        break;
                                    case ItemTypeEnum.kArmor:
                                        totalOption1 += value;
                                        break;
                                }
                            }
                            else if (option == OptionTypeEnum.kMAX_HP_PLUS)
                            {
                                switch (tableData.ItemType)
                                {
                                    case ItemTypeEnum.kArmor:
                                        totalOption1 += value;
                                        break;
                                    case ItemTypeEnum.kAccessory:
                                        totalOption1 += value;
                                        break;
                                }
                            }
                        }
                    }
                    // Totals are shown with group separators and include gem stats.
                    _labelOption1Value.text = totalOption1.ToString("N0");
                    _labelOption2Value.text = totalOption2.ToString("N0");
                }

                // cardTotal1 and cardTotal2 keep the card's totals. gap1 and gap2 become the difference from
                // the comparison item. With no comparison item the gap equals the full total, so
                // it shows as a gain.
                int cardTotal1 = totalOption1;
                int cardTotal2 = totalOption2;
                int gap1 = 0;
                int gap2 = 0;
                // 정보창, 강화창, 보석창, 융합창. 에 따라서 비교 아이템을 가질 수 있다.
                if (HeroUIEquipInfo.Instance != null && HeroInven.Instance != null)
                {
                    HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(HeroUIEquipInfo.Instance.SelectHeroCard);
                    if (heroInfo != null && HeroUIEquip.Instance != null)
                    {
                        ItemInfo baseItemInfo = null;
                        int equipInstanceUid = 0;
                        HeroUIConst.EquipStateType equipStateType = HeroUIEquip.Instance.ActiveStateType;

                        // The material mark is cleared before the state checks, so it ends up on
                        // only when the current screen lists this item as a selected material.
                        IsMaterial(false);

                        switch (tableData.ItemType)
                        {
                            case ItemTypeEnum.kWeapon:
                                {
                                    // Each equipment case starts with gaps equal to the full
                                    // totals and narrows them only when a base item is found.
                                    gap1 = cardTotal1;
                                    gap2 = cardTotal2;

                                    // In the info screen, the base item is the weapon the hero is
                                    // wearing. In the enhance screen, it is the enhancement base
                                    // item, and the card is also marked if it is a chosen
                                    // material.
                                    if (equipStateType == HeroUIConst.EquipStateType.kStateInfo && 0 < heroInfo.weapon_id)
                                    {
                                        baseItemInfo = ItemInven.Instance.GetItemInfo(heroInfo.weapon_id);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateUp && HeroUIEquipUp.Instance != null)
                                    {
                                        equipInstanceUid = HeroUIEquipUp.Instance.GetBaseItemUid();
                                        baseItemInfo = ItemInven.Instance.GetItemInfo(equipInstanceUid);
                                        if (HeroUIEquipUp.Instance.IsMaterialItem(_itemInfo.uid))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateInlay && HeroUIEquipInlay.Instance != null)
                                    {
                                        // The inlay screen checks materials by table ID rather
                                        // than uid and sets no base item, so the gaps stay at the
                                        // full totals.
                                        if (HeroUIEquipInlay.Instance.IsMaterialItem(_itemInfo.item_table_id))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateMix && HeroUIEquipMix.Instance != null)
                                    {
                                        // The mix screen never compares. It only marks the card
                                        // when its uid appears in the mix selection.
                                        baseItemInfo = null;

                                        int[] selectItemUids = HeroUIEquipMix.Instance.GetSelectItemUids();
                                        if (selectItemUids != null)
                                        {
                                            for (int i = 0; i < selectItemUids.Length; ++i)
                                            {
                                                if (selectItemUids[i] == _itemInfo.uid)
                                                {
                                                    IsMaterial(true);
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (baseItemInfo != null)
                                    {
                                        // The base item's own option values are subtracted,
                                        // without its gems. Raw code 1 is paired with the attack
                                        // lookup for gap1 and code 3 with the defense lookup for
                                        // gap2. For example, a card total of 120 against 100 on
                                        // the worn weapon gives gap1 = 20.
                                        for (int i = 0; i < baseItemInfo.optiontype.Length; ++i)
                                        {
                                            if (baseItemInfo.optiontype[i] == 1)
                                            {
                                                gap1 = cardTotal1 - baseItemInfo.tableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, baseItemInfo.optionvalue[i], baseItemInfo.enchant);
                                            }
                                            else if (baseItemInfo.optiontype[i] == 3)
                                            {
                                                gap2 = cardTotal2 - baseItemInfo.tableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, baseItemInfo.optionvalue[i], baseItemInfo.enchant);
                                            }
                                        }
                                    }
                                }
                                break;
                            case ItemTypeEnum.kArmor:
                                {
                                    gap1 = cardTotal1;
                                    gap2 = cardTotal2;

                                    // The armor slot comes from the item's equip position. An
                                    // unmatched position leaves itemUid at 0, so the info screen
                                    // finds no base item.
                                    int itemUid = 0;

                                    if (_itemInfo.tableData.eEquipPos == EquipPosEnum.KAramor)
                                        itemUid = heroInfo.armor_id;
                                    else if (_itemInfo.tableData.eEquipPos == EquipPosEnum.kShield)
                                        itemUid = heroInfo.shield_id;
                                    else if (_itemInfo.tableData.eEquipPos == EquipPosEnum.KHelmet)
                                        itemUid = heroInfo.helmet_id;
                                    else if (_itemInfo.tableData.eEquipPos == EquipPosEnum.KShoes)
                                        itemUid = heroInfo.shoes_id;

                                    if (equipStateType == HeroUIConst.EquipStateType.kStateInfo && 0 < itemUid)
                                    {
                                        IsMaterial(false);
                                        baseItemInfo = ItemInven.Instance.GetItemInfo(itemUid);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateUp && HeroUIEquipUp.Instance != null)
                                    {
                                        equipInstanceUid = HeroUIEquipUp.Instance.GetBaseItemUid();
                                        baseItemInfo = ItemInven.Instance.GetItemInfo(equipInstanceUid);
                                        if (HeroUIEquipUp.Instance.IsMaterialItem(_itemInfo.uid))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateInlay && HeroUIEquipInlay.Instance != null)
                                    {
                                        if (HeroUIEquipInlay.Instance.IsMaterialItem(_itemInfo.item_table_id))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateMix && HeroUIEquipMix.Instance != null)
                                    {
                                        baseItemInfo = null;

                                        int[] selectItemUids = HeroUIEquipMix.Instance.GetSelectItemUids();
                                        if (selectItemUids != null)
                                        {
                                            for (int i = 0; i < selectItemUids.Length; ++i)
                                            {
                                                if (selectItemUids[i] == _itemInfo.uid)
                                                {
                                                    IsMaterial(true);
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (baseItemInfo != null)
                                    {
                                        // Armor pairs raw code 3 with the defense lookup for gap1
                                        // and code 1 with the attack lookup for gap2, which
                                        // matches the armor caption order.
                                        for (int i = 0; i < baseItemInfo.optiontype.Length; ++i)
                                        {
                                            if (baseItemInfo.optiontype[i] == 3)
                                            {
                                                gap1 = cardTotal1 - baseItemInfo.tableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, baseItemInfo.optionvalue[i], baseItemInfo.enchant);
                                            }
                                            else if (baseItemInfo.optiontype[i] == 1)
                                            {
                                                gap2 = cardTotal2 - baseItemInfo.tableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, baseItemInfo.optionvalue[i], baseItemInfo.enchant);
                                            }
                                        }
                                    }
                                }
                                break;
                            case ItemTypeEnum.kAccessory:
                                {
                                    gap1 = cardTotal1;
                                    gap2 = cardTotal2;

                                    int itemUid = 0;

                                    // Accessories choose among the accessory, necklace, ring and
                                    // bracelet slots in the same way.
                                    if (_itemInfo.tableData.eEquipPos == EquipPosEnum.KAccessory)
                                        itemUid = heroInfo.accessory_id;
                                    else if (_itemInfo.tableData.eEquipPos == EquipPosEnum.KNecklace)
                                        itemUid = heroInfo.necklace_id;
                                    else if (_itemInfo.tableData.eEquipPos == EquipPosEnum.KRing)
                                        itemUid = heroInfo.ring_id;
                                    else if (_itemInfo.tableData.eEquipPos == EquipPosEnum.KBracelet)
                                        itemUid = heroInfo.bracelet_id;

                                    if (equipStateType == HeroUIConst.EquipStateType.kStateInfo && 0 < itemUid)
                                    {
                                        IsMaterial(false);
                                        baseItemInfo = ItemInven.Instance.GetItemInfo(itemUid);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateUp && HeroUIEquipUp.Instance != null)
                                    {
                                        equipInstanceUid = HeroUIEquipUp.Instance.GetBaseItemUid();
                                        baseItemInfo = ItemInven.Instance.GetItemInfo(equipInstanceUid);
                                        if (HeroUIEquipUp.Instance.IsMaterialItem(_itemInfo.uid))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateInlay && HeroUIEquipInlay.Instance != null)
                                    {
                                        if (HeroUIEquipInlay.Instance.IsMaterialItem(_itemInfo.item_table_id))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateMix && HeroUIEquipMix.Instance != null)
                                    {
                                        baseItemInfo = null;

                                        int[] selectItemUids = HeroUIEquipMix.Instance.GetSelectItemUids();
                                        if (selectItemUids != null)
                                        {
                                            for (int i = 0; i < selectItemUids.Length; ++i)
                                            {
                                                if (selectItemUids[i] == _itemInfo.uid)
                                                {
                                                    IsMaterial(true);
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (baseItemInfo != null)
                                    {
                                        for (int i = 0; i < baseItemInfo.optiontype.Length; ++i)
                                        {
                                            // Accessories pair raw code 9 with the HP lookup for
                                            // gap1 and code 1 with the attack lookup for gap2.
                                            if (baseItemInfo.optiontype[i] == 9)
                                            {
                                                gap1 = cardTotal1 - baseItemInfo.tableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_PLUS, baseItemInfo.optionvalue[i], baseItemInfo.enchant);
                                            }
                                            else if (baseItemInfo.optiontype[i] == 1)
                                            {
                                                gap2 = cardTotal2 - baseItemInfo.tableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, baseItemInfo.optionvalue[i], baseItemInfo.enchant);
                                            }
                                        }
                                    }
                                }
                                break;
                            case ItemTypeEnum.kDiamond:
                                {
                                    // For gems, the state checks only set the material mark. No
                                    // subtraction follows, so the gaps stay at the totals.
                                    gap1 = cardTotal1;
                                    gap2 = cardTotal2;

                                    if (equipStateType == HeroUIConst.EquipStateType.kStateInfo && 0 < heroInfo.jewel_id)
                                    {
                                        IsMaterial(false);
                                        baseItemInfo = ItemInven.Instance.GetItemInfo(heroInfo.jewel_id);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateUp && HeroUIEquipUp.Instance != null)
                                    {
                                        equipInstanceUid = HeroUIEquipUp.Instance.GetBaseItemUid();
                                        baseItemInfo = ItemInven.Instance.GetItemInfo(equipInstanceUid);
                                        if (HeroUIEquipUp.Instance.IsMaterialItem(_itemInfo.uid))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateInlay && HeroUIEquipInlay.Instance != null)
                                    {
                                        if (HeroUIEquipInlay.Instance.IsMaterialItem(_itemInfo.item_table_id))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateMix && HeroUIEquipMix.Instance != null)
                                    {
                                        baseItemInfo = null;

                                        int[] selectItemUids = HeroUIEquipMix.Instance.GetSelectItemUids();
                                        if (selectItemUids != null)
                                        {
                                            for (int i = 0; i < selectItemUids.Length; ++i)
                                            {
                                                if (selectItemUids[i] == _itemInfo.uid)
                                                {
                                                    IsMaterial(true);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }

                // A zero gap hides the label. A positive gap shows sprite 0 with the value in the
                // gain color tag. A negative gap shows sprite 1 with the absolute value, so gap1 =
                // -30 shows "30" in the loss color tag.
                if (gap1 != 0)
                {
                    _labelOption1ValueGap.gameObject.SetActive(true);
                    if (0 < gap1)
                    {
                        _spriteOption1ValueGaps[0].gameObject.SetActive(true);
                        _spriteOption1ValueGaps[1].gameObject.SetActive(false);
                        _labelOption1ValueGap.text = string.Format("[37ACFD]{0}[-]", gap1);
                    }
                    else
                    {
                        _spriteOption1ValueGaps[0].gameObject.SetActive(false);
                        _spriteOption1ValueGaps[1].gameObject.SetActive(true);
                        _labelOption1ValueGap.text = string.Format("[EF5152]{0}[-]", gap1 * -1);
                    }
                }
                else
                {
                    _labelOption1ValueGap.gameObject.SetActive(false);
                }

                if (gap2 != 0)
                {
                    _labelOption2ValueGap.gameObject.SetActive(true);
                    if (0 < gap2)
                    {
                        _spriteOption2ValueGaps[0].gameObject.SetActive(true);
                        _spriteOption2ValueGaps[1].gameObject.SetActive(false);
                        _labelOption2ValueGap.text = string.Format("[37ACFD]{0}[-]", gap2);
                    }
                    else
                    {
                        _spriteOption2ValueGaps[0].gameObject.SetActive(false);
                        _spriteOption2ValueGaps[1].gameObject.SetActive(true);
                        _labelOption2ValueGap.text = string.Format("[EF5152]{0}[-]", gap2 * -1);
                    }
                }
                else
                {
                    _labelOption2ValueGap.gameObject.SetActive(false);
                }

                CheckNewSign();
                // The grade table is repositioned after the stars were toggled above.
                WaitReposition();
            }


            // Fragments show the icon of the hero whose table ID is in OptionPoint[0]. Every other
            // item clears the hero icon.
            if(info.tableData.ItemType == ItemTypeEnum.kFragment ||
                info.tableData.ItemType == ItemTypeEnum.kHeroFragment)
            {
                HeroTableData heroTableInfo = HeroTable.GetProperty(info.tableData.OptionPoint[0]);
                _spriteHeroIcon.spriteName = heroTableInfo.IconID;
            }
            else
            {
                _spriteHeroIcon.spriteName = string.Empty;
            }


            // Order matters here: inSellAllState sets the shared check mark first, then
            // ChooseGodItemMaterial may turn it back on, so a god material flag wins.
            inSellAllState();
            ChooseGodItemMaterial();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// The check mark shows only while TopInfoUI is in the sell-all-ready state and the cached item
    /// is flagged for sale. isSellEnsure is kept equal to it, so the next click toggles from the
    /// visible state.
    /// </summary>
    private void inSellAllState()
    {
        bool visiable = TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kEquipSellAllReady && this._itemInfo.isSellState;
        _spriteSellEnsure.gameObject.SetActive(visiable);
        this.isSellEnsure = visiable;
    } 

    /// <summary>
    /// repositionNow asks the NGUI UITable to lay out its children again on its next update, after
    /// the star visibility changes.
    /// </summary>
    private void WaitReposition()
    {
        if(_gradeTable != null)
            _gradeTable.repositionNow = true;
    }

    /// <summary>
    /// Passed by name, together with this gameObject, to MessageBoxUI.PushMessageBox in
    /// OnClickItem. It runs the enhance material selection that the confirmation message asked
    /// about.
    /// </summary>
    private void OnSelectMaterial()
    {
        HeroUIEquipUp.Instance.OnSelectMaterial(_itemInfo.uid);
    }

    /// <summary>
    /// Passed by name to the inlay confirmation box. It selects this gem's table ID as an inlay
    /// material.
    /// </summary>
    private void OnSelectMaterialInlay()
    {
        HeroUIEquipInlay.Instance.OnSelectMaterial(_itemInfo.item_table_id);
    }

    /// <summary>
    /// Clears both sell flags and the mark. The uid is not removed from
    /// HeroUIEquipList.EquipSellList here.
    /// </summary>
    public void CancelChooseSellSelf() 
    {
        isSellEnsure = false;
        if(_itemInfo!= null)
            _itemInfo.isSellState = false;

        _spriteSellEnsure.gameObject.SetActive(false);
    }
    /// <summary>
    /// Click handling checks in priority order: sell-all selection, then god material selection,
    /// then the HeroUIEquip state. The first two return early, so they never mark the item as seen.
    /// </summary>
    public void OnClickItem()
    {
        if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kEquipSellAllReady)
        {
            // The toggled flag is copied into the item and the mark. The uid is added to the list
            // on select and removed only if present on deselect.
            isSellEnsure = !isSellEnsure;
            _itemInfo.isSellState = isSellEnsure;
            _spriteSellEnsure.gameObject.SetActive(isSellEnsure);
            if(isSellEnsure)
            {
                HeroUIEquipList.Instance.EquipSellList.Add(_itemInfo.uid);
            }
            else
            {
                if(HeroUIEquipList.Instance.EquipSellList.Contains(this._itemInfo.uid)) HeroUIEquipList.Instance.EquipSellList.Remove(this._itemInfo.uid);
            }
            return;
        }

        if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kMakeGodItemSelect)
        {
            NativeDebug.LogError("click item ");
            // The flag is toggled first and then undone if it would become a fourth selection. For
            // example, with 3 already chosen, clicking a new item flips it to true, the check sees
            // 3, and it resets to false without notifying the dialog.
            IsGodItemSelect = !IsGodItemSelect;

            if(MakeItemDlgUI.Instance.GetGodSelectItemCount >= 3&&IsGodItemSelect) { IsGodItemSelect = false; return; }

            // A deselect, or a select under the limit, updates the item flag, the mark and the
            // dialog's selection together.
            _itemInfo.IsGodItemMaterial  = IsGodItemSelect ;
            _spriteSellEnsure.gameObject.SetActive(IsGodItemSelect);
            MakeItemDlgUI.Instance.SelectGodMaterialItem(_itemInfo,IsGodItemSelect);
            return;
        }

        if (HeroUIEquipList.Instance != null && HeroUIEquip.Instance != null)
        {
            // The info screen opens a popup in mode 1. Gems, and a card with no item, open it by
            // table ID, and other items open it by uid.
            if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateInfo)
            {
                // 정보 팝업창.
                if (_itemInfo != null && _itemInfo.tableData.ItemType != ItemTypeEnum.kDiamond)
                {
                    HeroUIEquipList.Instance.OnPopup(_itemInfo.uid, 1);
                }
                else
                {
                    HeroUIEquipList.Instance.OnPopupTable(_itemInfo.item_table_id, 1);
                }
            }
            else if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateUp && HeroUIEquipUp.Instance != null)
            {
                // In the enhance screen, a click first tries to deselect. If that succeeds, the
                // click ends there.
                if (HeroUIEquipUp.Instance.OnUnSelectMaterial(_itemInfo.uid))
                {
                    return;
                }

                if (HeroUIEquip.Instance != null)
                {
                    if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateUp && HeroUIEquipUp.Instance != null)
                    {
                        // At full success rate the selection needs confirmation, which calls back
                        // into OnSelectMaterial. Otherwise only weapons, armor and accessories are
                        // selected directly.
                        if (HeroUIEquipUp.Instance.IsFullSuccessRate)
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroAndEquip_EnchantExpOverflow"), gameObject, "OnSelectMaterial", InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Ok"));
                        }
                        else if (_itemInfo.tableData.ItemType == ItemTypeEnum.kArmor || _itemInfo.tableData.ItemType == ItemTypeEnum.kAccessory || _itemInfo.tableData.ItemType == ItemTypeEnum.kWeapon)
                        {
                            // 강화.
                            HeroUIEquipUp.Instance.OnSelectMaterial(_itemInfo.uid);
                        }
                    }
                    else if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateMix && HeroUIEquipMix.Instance != null)
                    {
                        // 융합.
                        HeroUIEquipMix.Instance.OnSelectMaterial(_itemInfo.uid);
                    }
                }
            }
            else if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateMix && HeroUIEquipMix.Instance != null)
            {
                // In the mix screen, a marked card is deselected. An unmarked card opens a popup
                // in mode 3.
                if (_spriteMaterial.gameObject.activeSelf)
                {
                    HeroUIEquipMix.Instance.OnUnSelectMaterial(_itemInfo.uid);
                }
                else
                {
                    // 장착된 융합 아이템.
                    HeroUIEquipList.Instance.OnPopup(_itemInfo.uid, 3);
                }
            }
            else if (HeroUIEquip.Instance.ActiveStateType == HeroUIConst.EquipStateType.kStateInlay && HeroUIEquipInlay.Instance != null)
            {
                // UnSelect.
                if (HeroUIEquipInlay.Instance.OnUnSelectMaterialReturn(_itemInfo.item_table_id))
                {
                    // When OnUnSelectMaterialReturn reports true, the card shows DiamondInlayTip2
                    // and stops, before any other inlay step.
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("DiamondInlayTip2"));
                    return;
                }

                if (HeroUIEquipInlay.Instance.OnUnSelectMaterial(_itemInfo.item_table_id))
                {
                    // After a deselect, the mark is refreshed from the inlay window rather than
                    // simply cleared, because materials are matched by table ID and other copies
                    // may still be selected.
                    IsMaterial(HeroUIEquipInlay.Instance.IsMaterialItem(_itemInfo.item_table_id));
                    return;
                }

                if (HeroUIEquipInlay.Instance.IsFullSuccessRate)
                {
                    // At full success rate the inlay selection needs confirmation through
                    // OnSelectMaterialInlay.
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroAndEquip_EnchantExpOverflow"), gameObject, "OnSelectMaterialInlay", InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Ok"));
                }
                else
                {
                    if (_itemInfo.tableData.ItemType == ItemTypeEnum.kDiamond)
                    {
                        // 보석이 꽉찼는지..
                        if (HeroUIEquipInlay.Instance.SelectGemFull(HeroUIEquip.Instance.ActiveItem.uid))
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("DiamondInlayTip1"));
                            return;
                        }

                        // 장착.
                        HeroUIEquipInlay.Instance.OnSelectMaterial(_itemInfo.item_table_id);
                        // After selecting, the list refreshes its inlay defaults from the active
                        // item's current Slot array, and this card's mark is refreshed.
                        HeroUIEquipList.Instance.OnSelectItemInlayDefault(ItemInven.Instance.GetItemInfo(HeroUIEquip.Instance.ActiveItem.uid).Slot);
                        IsMaterial(HeroUIEquipInlay.Instance.IsMaterialItem(_itemInfo.item_table_id));
                    }
                }
            }
            

            // Every equip state that gets this far marks the item as seen. The PlayerPrefs key is
            // the uid followed by KEY_ITEM_UPDATE_TIME, which is the same key CheckNewSign reads,
            // so the new sign disappears on the CheckNewSign call that follows.
            _itemInfo.isOldDesign = true;
            PlayerPrefs.SetInt(_itemInfo.uid+TownLobbyUI.Instance.KEY_ITEM_UPDATE_TIME.ToString(), 1);
            CheckNewSign();

            // The list then rechecks whether any new signs remain after this one cleared.
            HeroUIEquipList.Instance.checkNewSignIsOver();
        }
    }

    /// <summary>
    /// Checks the portrait, enchant label, grade table, stars, name and both option label groups.
    /// If any is null it logs and returns false, and UpdateCard then hides the card.
    /// </summary>
    public bool ValidateObjectLink()
    {
        if (_imagePortrait != null && _labelEnchant != null && _gradeTable != null && _spriteStars != null &&
            _labelName != null && _labelOption1 != null && _labelOption1Value != null && _labelOption1ValueGap != null && _spriteOption1ValueGaps != null &&
            _labelOption2 != null && _labelOption2Value != null && _labelOption2ValueGap != null && _spriteOption2ValueGaps != null
            )
        {
            return true;
        }

        Debug.Log("Object link missing");
        return false;
    }

    /// <summary>
    /// Affects stackable items only. A count above 1 is decremented in the shared ItemInfo and
    /// shown again, for example 2 becomes 1. At 1 or less, the item is removed from ItemInven and
    /// the card is hidden.
    /// </summary>
    public void SubtractStack()
    {
        if (0 < _itemInfo.tableData.Stack)
        {
            if (1 < _itemInfo.stack_count)
            {
                _labelStackCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroItemCard_StackCount"), (--_itemInfo.stack_count).ToString("N0"));
            }
            else
            {
                ItemInven.Instance.RemoveItem(_itemInfo.uid);
                Hide();
            }
        }
    }

    /// <summary>
    /// Does nothing when the material sprite is not assigned, and calls SetActive only when the
    /// state actually changes. The local variable hides the component's own gameObject property
    /// inside this method.
    /// </summary>
    public void IsMaterial(bool state)
    {
        if(_spriteMaterial != null)
        {
            GameObject gameObject = _spriteMaterial.gameObject;
            if(state)
            {
                if(!gameObject.activeSelf)
                    gameObject.SetActive(true);
            }
            else
            {
                if(gameObject.activeSelf)
                    gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A PlayerPrefs value of 0, which is also what a missing key returns, shows the new sign. Any
    /// nonzero value hides it. With no cached item or no equip list instance, the sign is hidden.
    /// </summary>
    private void CheckNewSign()
    {
        if(_spriteNewSign != null )
        {
            
            if( _itemInfo != null && HeroUIEquipList.Instance != null)
            {
                bool update = Convert.ToBoolean(PlayerPrefs.GetInt((_itemInfo.uid + TownLobbyUI.Instance.KEY_ITEM_UPDATE_TIME)));
                if(!update)
                {
                    if(!_spriteNewSign.gameObject.activeSelf)
                        _spriteNewSign.gameObject.SetActive(true);
                }
                else
                {
                    if(_spriteNewSign.gameObject.activeSelf)
                        _spriteNewSign.gameObject.SetActive(false);
                }
            }
            else
            {
                if(_spriteNewSign.gameObject.activeSelf)
                    _spriteNewSign.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counts down whole seconds for items with a positive expire_time. It resumes from stored
    /// state when the same item and the same expire_time come back, and it needs _itemInfo to be
    /// non-null when it starts.
    /// </summary>
    IEnumerator ExpireTime()
    {
        if (_itemInfo != null && 0 < _itemInfo.expire_time)
        {
            long expireSeconds = 0;

            // A fresh start, another uid, or a changed expire_time records the value and counts
            // its full length. A restart otherwise subtracts the whole seconds elapsed, so 3600
            // recorded and a restart 125.7 s later gives 3475.
            if (_expireTime == 0 || _expireTimeUid != _itemInfo.uid || _itemInfo.expire_time != _expireTime)
            {
                _expireTime = _itemInfo.expire_time;
                _updateTime = DateTime.UtcNow;
                expireSeconds = (int)_expireTime;
                _expireTimeUid = _itemInfo.uid;
            }
            else
            {
                TimeSpan diff = DateTime.UtcNow - _updateTime;
                expireSeconds = _expireTime - (long)Math.Floor(diff.TotalSeconds);
            }

            while (0 < expireSeconds)
            {
                _labelStackCount.text = string.Format(GameUtil.GetTimeString((int)expireSeconds));

                // WaitForSeconds uses scaled time, so the countdown follows Time.timeScale. One
                // second is subtracted per tick.
                yield return new WaitForSeconds(1.0f);
                expireSeconds--;
            }
        }

        // Reached when the count hits zero, or right away when there is no expiry. A coroutine
        // stopped early by StopCoroutine or Hide never gets here.
        _labelStackCount.text = InGameMessageTable.GetPropertyFromLanguage("expire");

        if (HeroUIEquipList.Instance != null)
        {
            // The expired item is removed through the equip list when it exists.
            HeroUIEquipList.Instance.RemoveItem(_itemInfo.uid);
        }
    }

    /// <summary>
    /// Each call wraps the stone in a new ItemInfo, so there is no cached comparison and every call
    /// is a full redraw. The wrapper carries the stone and uses stone_id as its table ID.
    /// </summary>
    public void UpdateCard(StoneInfo stoneInfo)
    {
        if(stoneInfo != null && ValidateObjectLink())
        {
            _itemInfo = new ItemInfo();
           _itemInfo.StoneGemInfo = stoneInfo;
            _itemInfo.item_table_id = stoneInfo.stone_id;
            var tableData = stoneInfo.tableData;
            sprite_hecheng.SetActive(false);
            // Set before the type branches, and left as it is for both stackable and equipment
            // stones.
            _spriteEnchantGrade.spriteName = ItemInfo.GetEnchantGradeSpriteName();
            showLabelName(tableData);
            if (0 < tableData.Stack) // 소모되는 아이템.
            {

                _labelItemGrade.transform.parent.gameObject.SetActive(false);
                _labelEnchant.gameObject.SetActive(false);
                _gradeTable.gameObject.SetActive(false);
                _labelOption1.gameObject.SetActive(false);
                _labelOption2.gameObject.SetActive(false);
                _spriteMaterial.gameObject.SetActive(false);

                _imagePortraitGuard.spriteName = ITEM_GUARD1;
                _imagePortrait.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _imagePortrait.spriteName = tableData.IconID;
                _imagePortraitElement.gameObject.SetActive(false);
                _imagePortrait.width = _imagePortraitElement.width;
                _imagePortrait.height = _imagePortraitElement.height;

                _labelName.text = tableData.Name;
                _labelStackExplain.text = tableData.ToolTip;
                // The stone count is passed as is, so it is shown without the group separators
                // that the ItemInfo path adds.
                _labelStackCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroItemCard_StackCount"), stoneInfo.count);
                CheckNewSign();

            }
            else // 장착하는 아이템.
            {
                // Equipment stones get the same frame, portrait and star logic as items, but the
                // enchant text is always empty and no option totals or gaps are updated.
                if (tableData != null)
                {
                    _labelItemGrade.transform.parent.gameObject.SetActive(true);
                    _labelEnchant.gameObject.SetActive(true);
                    _gradeTable.gameObject.SetActive(true);
                    _labelOption1.gameObject.SetActive(true);
                    _labelOption2.gameObject.SetActive(true);

                    _imagePortraitGuard.spriteName = ITEM_GUARD2;
                    _labelStackCount.text = string.Empty;
                    _labelStackExplain.text = string.Empty;
                    _imagePortrait.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _imagePortrait.spriteName = tableData.IconID;
                    if (tableData.ItemType == ItemTypeEnum.kAttribute)
                    {
                        _imagePortraitElement.gameObject.SetActive(true);
                        _imagePortraitElement.spriteName = tableData.IconBackID;
                        _imagePortrait.width = 75;
                        _imagePortrait.height = 75;
                    }
                    else
                    {
                        _imagePortraitElement.gameObject.SetActive(false);
                        _imagePortrait.width = _imagePortraitElement.width;
                        _imagePortrait.height = _imagePortraitElement.height;
                    }

                    int grade = tableData.Grade;
                    int count = _spriteStars.Length;
                    if (grade <= count)
                    {
                        for (int i = 0; i < count; ++i)
                        {
                            if (_spriteStars[i] != null)
                            {
                                if (i < grade)
                                {
                                    _spriteStars[i].gameObject.SetActive(true);
                                }
                                else
                                {
                                    _spriteStars[i].gameObject.SetActive(false);
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < count; ++i)
                        {
                            if (_spriteStars[i] != null)
                            {
                                if (i < grade)
                                {
                                    _spriteStars[i].gameObject.SetActive(true);
                                }
                            }
                        }
                    }
                    _labelEnchant.text = string.Empty;
                    _labelName.text = tableData.Name;

                }


                // 정보창, 강화창, 보석창, 융합창. 에 따라서 비교 아이템을 가질 수 있다.
                if (HeroUIEquipInfo.Instance != null && HeroInven.Instance != null)
                {
                    HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(HeroUIEquipInfo.Instance.SelectHeroCard);
                    if (heroInfo != null && HeroUIEquip.Instance != null)
                    {
                        HeroUIConst.EquipStateType equipStateType = HeroUIEquip.Instance.ActiveStateType;

                        IsMaterial(false);

                        // Stones only update the material mark, and only for gems. Every other
                        // type keeps the mark cleared by the call above.
                        switch (tableData.ItemType)
                        {
                            case ItemTypeEnum.kDiamond:
                                {
                                    if (equipStateType == HeroUIConst.EquipStateType.kStateInfo && 0 < heroInfo.jewel_id)
                                    {
                                        IsMaterial(false);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateUp && HeroUIEquipUp.Instance != null)
                                    {
                                        if (HeroUIEquipUp.Instance.IsMaterialItem(_itemInfo.uid))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateInlay && HeroUIEquipInlay.Instance != null)
                                    {
                                        if (HeroUIEquipInlay.Instance.IsMaterialItem(_itemInfo.item_table_id))
                                            IsMaterial(true);
                                    }
                                    else if (equipStateType == HeroUIConst.EquipStateType.kStateMix && HeroUIEquipMix.Instance != null)
                                    {
                                        int[] selectItemUids = HeroUIEquipMix.Instance.GetSelectItemUids();
                                        if (selectItemUids != null)
                                        {
                                            for (int i = 0; i < selectItemUids.Length; ++i)
                                            {
                                                if (selectItemUids[i] == _itemInfo.uid)
                                                {
                                                    IsMaterial(true);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }

                CheckNewSign();
                WaitReposition();
            }

            // Stones never show a hero icon.
            _spriteHeroIcon.spriteName = string.Empty;

            inSellAllState();
            ChooseGodItemMaterial();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Only turns the mark on. When the item is not a god material, the mark keeps whatever
    /// inSellAllState set and IsGodItemSelect is left unchanged.
    /// </summary>
    private void ChooseGodItemMaterial()
    {
        if(_itemInfo.IsGodItemMaterial)
        {
             IsGodItemSelect = _itemInfo.IsGodItemMaterial ;
            _spriteSellEnsure.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the item flag, the card flag and the mark together. It needs a cached item.
    /// </summary>
    public void CancelGodItemMaterial()
    {
        _itemInfo.IsGodItemMaterial = false;
        IsGodItemSelect = _itemInfo.IsGodItemMaterial ;
        _spriteSellEnsure.gameObject.SetActive(false);
    }
}
