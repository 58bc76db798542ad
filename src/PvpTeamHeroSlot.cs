/*
 * Fills one team-slot widget with a hero's or monster's portrait, level, enchant, grade, attribute
 * badge, skill icons and equipment icons, then keeps its HP bar and death cover in step with that
 * character every frame. Each setup method stores the character in _hero or _mon, clears the death
 * latch and redraws the widgets; Update then polls the stored character's hp until it reports
 * death, shows the block sprite and stops polling. The hero setups differ mainly in how they seed
 * hp (left as is, derived from a percentage, or set to full) and in how many widgets they touch.
 * The default attribute background name lives in a field that persists across calls on the same
 * slot. SetAwakeLevel runs last in the setups and shifts the grade label to make room for the
 * awake marker.
 */
using UnityEngine;
using System;

/// <summary>
/// The setup methods use the portrait, level and enchant labels, block sprite, skill slots and
/// equipment slots without null checks, so those must be assigned. The grade label and the two
/// attribute sprites are null-checked during setup, and the HP slider is null-checked in Update.
/// </summary>
public class PvpTeamHeroSlot : MonoBehaviour
{
    public UIButton _heroSlotButton = null;

    public UISprite _heroIcon = null;

    public UISprite _heroAttributeIcon = null;

    public UISprite _heroAttributeBack = null;

    /// <summary>
    /// Starts empty and persists between setup calls on this slot. The first setup finds it empty
    /// and stores the built-in fallback name. Later setups find it non-empty and replace it with
    /// the global table's "AttributeDefaultBackImg" entry when that row exists.
    /// </summary>
    string _strAttributeDefaultBackImg = string.Empty;

    public UILabel _label_Level = null;
    public UILabel _label_Enchant = null;
    
    /// <summary>
    /// Written only by Update, as the stored character's hp divided by its max hp.
    /// </summary>
    public UISlider _hpSlider = null;

    /// <summary>
    /// Covers the slot once the tracked character is dead. Every setup hides it, and Update shows
    /// it again when it sees death.
    /// </summary>
    public UISprite _sprite_block = null;

    public UILabel _label_Grade = null;

    /// <summary>
    /// The array length caps how many skills can be shown. Slots past the character's cooldown
    /// count are hidden, not cleared.
    /// </summary>
    public PvpTeamHeroSkillSlot[] _heroSkillSlot = null;

    /// <summary>
    /// Hidden by every full setup path. The non-main early return of SetHeroDuelHeroSlot leaves it
    /// as it was.
    /// </summary>
    public PvpTeamHeroSkillSlot _heroAccSkillSlot = null;

    public PvpTeamHeroEquipSlot _heroEquipWeaponSlot = null;
    public PvpTeamHeroEquipSlot _heroEquipArmorSlot = null;
    public PvpTeamHeroEquipSlot _heroEquipAccessorySlot = null;

    /// <summary>
    /// Update prefers this over _mon, so the monster setup must null it for the monster to drive
    /// the HP bar.
    /// </summary>
    public HeroCharacter _hero = null;

    /// <summary>
    /// Read by Update only while _hero is null. The ghost-train hero setup clears it so that one
    /// character is referenced at a time.
    /// </summary>
    public MonsterCharacter _mon = null;

    /// <summary>
    /// Latch set by Update on the first frame the character reports death; while set, Update stops
    /// touching the slider and the block sprite. Each setup method clears it.
    /// </summary>
    bool _isHeroDead = false;

    /// <summary>
    /// Optional; when it is unassigned, SetAwakeLevel returns at once and the grade label is never
    /// moved.
    /// </summary>
    public GameObject ObjAwakeLevel;
    public UILabel LabelAwakeLevel;

    /// <summary>
    /// Recorded by SetHeroDuelHeroSlot on every call, including its early-return path for non-main
    /// slots.
    /// </summary>
    public int heroDuelIndex = 0;
    public int heroDuelPower = 0;

    /// <summary>
    /// Redraws the whole slot from the given hero and leaves the hero's hp unchanged, so the HP bar
    /// shows whatever hp the hero already holds.
    /// </summary>
    public void SetWarHeroSlot(HeroCharacter heroCharacter)
    {
        _hero = heroCharacter;

        _heroIcon.spriteName = heroCharacter.Data.IconID;
        _label_Level.text = string.Format("Lv {0}", _hero._level);
        _label_Enchant.text = string.Format("+{0}", _hero._enchant);

        // Clearing the latch lets Update resume tracking. If the hero is already dead, the block
        // hidden here is shown again on the next frame.
        _isHeroDead = false;
        if (_sprite_block.gameObject.activeSelf)
            _sprite_block.gameObject.SetActive(false);

        // grade
        if (_label_Grade != null)
        {
            // Produces text such as "x5" for a grade of 5.
            _label_Grade.text = string.Format("x{0}", heroCharacter.Data.Grade);
        }

        // AttributeBack
        if (_heroAttributeBack != null && _heroAttributeIcon !=null)
        {
            // On a slot's first setup the field is empty, so the else branch stores
            // "attribute_grade01". On later setups the table row, if found, overwrites it. If that
            // row's StringNote is empty, the following call falls back to the literal again.
            if (!string.IsNullOrEmpty(_strAttributeDefaultBackImg) && Table<GlobalTableData>.TableList != null)
            {
                GlobalTableData dataTable = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");

                if (dataTable != null)
                    _strAttributeDefaultBackImg = dataTable.StringNote;
            }
            else
                _strAttributeDefaultBackImg = "attribute_grade01";

            // Three cases are chosen in order. A hero with server info and a positive attribute id
            // uses the item table. A hero with no server info but attribute table data uses its
            // AttributeInfo. Anything else, including server info with an attribute id of 0 or
            // below, hides the badge.
            if (heroCharacter._heroInfo != null && heroCharacter._heroInfo.attribute_id > 0)
            {
                // The attribute id is looked up as an item id. A missing row falls to the else
                // branch below.
                ItemTableData tableData = ItemTable.GetProperty(heroCharacter._heroInfo.attribute_id);

                if (tableData!=null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);

                    // AtlasType selects which of the two item atlases holds IconID. The icon
                    // sprite must get its atlas before its sprite name, or the name would be
                    // resolved against the wrong atlas.
                    _heroAttributeIcon.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = tableData.IconID;
                    _heroAttributeBack.spriteName = tableData.IconBackID;
                }
                else
                {
                    // Only the icon is hidden here. The back keeps its previous active state and
                    // just switches to the default sprite name.
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else if (heroCharacter._heroInfo == null && heroCharacter._attributeTableData != null)
            {
                // Both AttributeInfo and its tableData are dereferenced. The _attributeTableData
                // check above does not by itself guarantee AttributeInfo is set, hence this second
                // test.
                if (heroCharacter.AttributeInfo != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);

                    _heroAttributeIcon.atlas = heroCharacter.AttributeInfo.tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = heroCharacter.AttributeInfo.tableData.IconID;
                    _heroAttributeBack.spriteName = heroCharacter.AttributeInfo.tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else
            {
                // Hides both sprites and still resets the back's sprite name, so a later setup
                // that only reactivates the back shows the default image.
                _heroAttributeIcon.gameObject.SetActive(false);
                _heroAttributeBack.gameObject.SetActive(false);
                _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
            }
        }

        // Shows one skill slot per cooldown entry, up to the array length. For example, 4 slots
        // and 2 cooldowns show slots 0 and 1 and hide 2 and 3; 5 cooldowns fill all 4 slots and
        // the fifth skill is not shown.
        for (int i = 0; i < _heroSkillSlot.Length; i++)
        {
            if (i < _hero._skillCoolTime.Count)
            {
                // Reads _skillProperty at the same index as _skillCoolTime, so the two lists are
                // expected to be parallel, with at least as many properties as cooldowns.
                _heroSkillSlot[i].SetSkillSlot(_hero._skillCoolTime[i], _hero._skillProperty[i].IconNO);
                _heroSkillSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _heroSkillSlot[i].gameObject.SetActive(false);
            }
        }

        _heroAccSkillSlot.gameObject.SetActive(false);

        // The three equipment slots start empty each time. Any type missing from the list
        // therefore shows nothing rather than the previous hero's item.
        if (_hero._itemList.Count > 0)
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);

            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                // Each item fills the slot matching its type. Two items of the same type leave the
                // later one shown, and items of other types are ignored.
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID); 
                        }
                        break;
                    default:
                        break;
                }
            }
        }else
        {
            // With no items, the enchant overlays are also cleared here, because the enchant pass
            // below has nothing to loop over.
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);
            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(null);
        }

        // A second pass, after the icons, lays enchant overlays onto the slots. The same rule
        // applies: the last item of a type wins.
        if (_hero != null && _hero._itemList != null)
        {
            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // The awake marker is only updated when server info exists. Otherwise the marker and grade
        // label position stay as a previous setup left them.
        if (_hero._heroInfo != null)
        {
            SetAwakeLevel(_hero._heroInfo.AwakeLevel);
        }
    }

    /// <summary>
    /// Like SetWarHeroSlot, but first overwrites the hero's hp from a percentage argument. Update
    /// then draws the bar from that new hp.
    /// </summary>
    public void SetKnightHeroSlot(HeroCharacter heroCharacter, int hp)
    {
        _hero = heroCharacter;

        // The argument is taken as the percentage already lost. For example, 30 becomes 70, and
        // with a max hp of 2000 the hero's hp becomes 70 × 2000 / 100 = 1400, so the bar shows
        // 0.7.
        hp = 100 - hp;
        // Multiplying before dividing by 100 keeps precision under integer division. An argument
        // of 0 restores full hp, and 100 sets hp to 0.
        _hero._hp = hp * _hero._maxHp / 100;

        _heroIcon.spriteName = heroCharacter.Data.IconID;
        _label_Level.text = string.Format("Lv {0}", _hero._level);
        _label_Enchant.text = string.Format("+{0}", _hero._enchant);

        // As in the other setups, the latch is cleared after hp is set. A hero seeded at 0 hp is
        // still judged by its own IsDead on the next frame.
        _isHeroDead = false;
        if (_sprite_block.gameObject.activeSelf)
            _sprite_block.gameObject.SetActive(false);

        // grade
        if (_label_Grade != null)
        {
            _label_Grade.text = string.Format("x{0}", heroCharacter.Data.Grade);
        }

        // AttributeBack
        if (_heroAttributeBack != null && _heroAttributeIcon != null)
        {
            // Same lazy resolution of the default back image as in SetWarHeroSlot, shared through
            // the same field.
            if (!string.IsNullOrEmpty(_strAttributeDefaultBackImg) && Table<GlobalTableData>.TableList != null)
            {
                GlobalTableData dataTable = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");

                if (dataTable != null)
                    _strAttributeDefaultBackImg = dataTable.StringNote;
            }
            else
                _strAttributeDefaultBackImg = "attribute_grade01";

            // Same three-way choice of attribute badge source as in SetWarHeroSlot.
            if (heroCharacter._heroInfo != null && heroCharacter._heroInfo.attribute_id > 0)
            {
                ItemTableData tableData = ItemTable.GetProperty(heroCharacter._heroInfo.attribute_id);

                if (tableData != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);

                    _heroAttributeIcon.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = tableData.IconID;
                    _heroAttributeBack.spriteName = tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else if (heroCharacter._heroInfo == null && heroCharacter._attributeTableData != null)
            {
                if (heroCharacter.AttributeInfo != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);
                    _heroAttributeIcon.atlas = heroCharacter.AttributeInfo.tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = heroCharacter.AttributeInfo.tableData.IconID;
                    _heroAttributeBack.spriteName = heroCharacter.AttributeInfo.tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else
            {
                _heroAttributeIcon.gameObject.SetActive(false);
                _heroAttributeBack.gameObject.SetActive(false);
                _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
            }
        }

        // Same skill-slot fill: cooldown count decides how many slots are shown.
        for (int i = 0; i < _heroSkillSlot.Length; i++)
        {
            if (i < _hero._skillCoolTime.Count)
            {
                _heroSkillSlot[i].SetSkillSlot(_hero._skillCoolTime[i], _hero._skillProperty[i].IconNO);
                _heroSkillSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _heroSkillSlot[i].gameObject.SetActive(false);
            }
        }

        _heroAccSkillSlot.gameObject.SetActive(false);

        // Same equipment reset and per-type fill, followed by the enchant pass below.
        if (_hero._itemList.Count > 0)
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);

            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);
            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(null);
        }

        if (_hero != null && _hero._itemList != null)
        {
            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // The awake marker is touched only when server info exists.
        if (_hero._heroInfo != null)
        {
            SetAwakeLevel(_hero._heroInfo.AwakeLevel);
        }
    }

    /// <summary>
    /// Performs the same full redraw as SetWarHeroSlot without touching hp.
    /// </summary>
    public void SetHeroSlot(HeroCharacter heroCharacter)
    {
        _hero = heroCharacter;

        _heroIcon.spriteName = heroCharacter.Data.IconID;
        _label_Level.text = string.Format("Lv {0}", _hero._level);
        _label_Enchant.text = string.Format("+{0}", _hero._enchant);

        _isHeroDead = false;
        if (_sprite_block.gameObject.activeSelf)
            _sprite_block.gameObject.SetActive(false);

        // grade
        if (_label_Grade != null)
        {
            _label_Grade.text = string.Format("x{0}", heroCharacter.Data.Grade);
        }

        // AttributeBack
        if (_heroAttributeBack != null && _heroAttributeIcon != null)
        {
            // Default back image resolution, identical to the other hero setups.
            if (!string.IsNullOrEmpty(_strAttributeDefaultBackImg) && Table<GlobalTableData>.TableList != null)
            {
                GlobalTableData dataTable = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");

                if (dataTable != null)
                    _strAttributeDefaultBackImg = dataTable.StringNote;
            }
            else
                _strAttributeDefaultBackImg = "attribute_grade01";

            // Attribute badge chosen from server info first, then from attribute table data, else
            // hidden.
            if (heroCharacter._heroInfo != null && heroCharacter._heroInfo.attribute_id > 0)
            {
                ItemTableData tableData = ItemTable.GetProperty(heroCharacter._heroInfo.attribute_id);

                if (tableData != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);

                    _heroAttributeIcon.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = tableData.IconID;
                    _heroAttributeBack.spriteName = tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else if (heroCharacter._heroInfo == null && heroCharacter._attributeTableData != null)
            {
                if (heroCharacter.AttributeInfo != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);
                    _heroAttributeIcon.atlas = heroCharacter.AttributeInfo.tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = heroCharacter.AttributeInfo.tableData.IconID;
                    _heroAttributeBack.spriteName = heroCharacter.AttributeInfo.tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else
            {
                _heroAttributeIcon.gameObject.SetActive(false);
                _heroAttributeBack.gameObject.SetActive(false);
                _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
            }
        }

        // Skill slots shown up to the cooldown count, the rest hidden.
        for (int i = 0; i < _heroSkillSlot.Length; i++)
        {
            if (i < _hero._skillCoolTime.Count)
            {
                _heroSkillSlot[i].SetSkillSlot(_hero._skillCoolTime[i], _hero._skillProperty[i].IconNO);
                _heroSkillSlot[i].gameObject.SetActive(true);
            }
            else {
                _heroSkillSlot[i].gameObject.SetActive(false);
                        }
                    }

        _heroAccSkillSlot.gameObject.SetActive(false);

        // Equipment icons reset, then filled by item type, with the later item of a type
        // overwriting an earlier one.
        if (_hero._itemList.Count > 0)
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);

            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    default:
                        break;
                }
                    }
                }
        else
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);
            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(null);
                }

        // Enchant overlays applied after the icons, one per matching item type.
        if (_hero != null && _hero._itemList != null)
        {
            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                                }
                        break;
                    case ItemTypeEnum.kArmor:
                            {
                            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                            }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                                break;
                            default:
                                break;
                        }
                    }
                }

        // Skipped when the hero has no server info, leaving the previous awake state.
        if (_hero._heroInfo !=null)
        {
            SetAwakeLevel(_hero._heroInfo.AwakeLevel);
        }
    }

    /// <summary>
    /// Always records the duel index and power. A main slot then gets a full redraw with hp seeded
    /// from a percentage, while any other slot only updates the portrait and death tracking.
    /// </summary>
    public void SetHeroDuelHeroSlot(HeroCharacter heroCharacter, bool isMain, int HeroInfoIndex, int power, int hp = 0)
    {
        heroDuelIndex = HeroInfoIndex;
        heroDuelPower = power;

        // Non-main path: only the hero reference, portrait, latch and block are refreshed. Labels,
        // attribute badge, skills and equipment keep their previous contents, and hp is not
        // overwritten.
        if (!isMain)
        {
            _hero = heroCharacter;

            _heroIcon.spriteName = heroCharacter.Data.IconID;

            _isHeroDead = false;
        if (_sprite_block.gameObject.activeSelf)
                _sprite_block.gameObject.SetActive(false);

            // Returning here skips hiding _heroAccSkillSlot and skips SetAwakeLevel.
            return;
        }

        _hero = heroCharacter;

        // Same percentage-lost conversion as SetKnightHeroSlot. With the default argument of 0 the
        // hero is set to full hp; for example, a max of 1500 gives 100 × 1500 / 100 = 1500.
        hp = 100 - hp;
        _hero._hp = hp * _hero._maxHp / 100;

        _heroIcon.spriteName = heroCharacter.Data.IconID;
        _label_Level.text = string.Format("Lv {0}", _hero._level);
        _label_Enchant.text = string.Format("+{0}", _hero._enchant);

        _isHeroDead = false;
        if (_sprite_block.gameObject.activeSelf)
            _sprite_block.gameObject.SetActive(false);

        // grade
        if (_label_Grade != null)
            {
            _label_Grade.text = string.Format("x{0}", heroCharacter.Data.Grade);
            }

        // AttributeBack
        if (_heroAttributeBack != null && _heroAttributeIcon != null)
        {
            // Default back image resolution shared with the other setups.
            if (!string.IsNullOrEmpty(_strAttributeDefaultBackImg) && Table<GlobalTableData>.TableList != null)
            {
                GlobalTableData dataTable = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");

                if (dataTable != null)
                    _strAttributeDefaultBackImg = dataTable.StringNote;
            }
            else
                _strAttributeDefaultBackImg = "attribute_grade01";

            // Attribute badge from server info, from attribute table data, or hidden, in that
            // order.
            if (heroCharacter._heroInfo != null && heroCharacter._heroInfo.attribute_id > 0)
            {
                ItemTableData tableData = ItemTable.GetProperty(heroCharacter._heroInfo.attribute_id);

                if (tableData != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);

                    _heroAttributeIcon.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = tableData.IconID;
                    _heroAttributeBack.spriteName = tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else if (heroCharacter._heroInfo == null && heroCharacter._attributeTableData != null)
            {
                if (heroCharacter.AttributeInfo != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);
                    _heroAttributeIcon.atlas = heroCharacter.AttributeInfo.tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = heroCharacter.AttributeInfo.tableData.IconID;
                    _heroAttributeBack.spriteName = heroCharacter.AttributeInfo.tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else
            {
                _heroAttributeIcon.gameObject.SetActive(false);
                _heroAttributeBack.gameObject.SetActive(false);
                _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
            }
        }

        // Skill slots shown per cooldown entry and hidden beyond it.
        for (int i = 0; i < _heroSkillSlot.Length; i++)
        {
            if (i < _hero._skillCoolTime.Count)
            {
                _heroSkillSlot[i].SetSkillSlot(_hero._skillCoolTime[i], _hero._skillProperty[i].IconNO);
                _heroSkillSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _heroSkillSlot[i].gameObject.SetActive(false);
            }
                    }

        _heroAccSkillSlot.gameObject.SetActive(false);

        // Equipment slots cleared and refilled from the item list by type.
        if (_hero._itemList.Count > 0)
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);

            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                } 
                        break;
                    case ItemTypeEnum.kAccessory:
                            {
                            _heroEquipAccessorySlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    default:
                        break;
                    }
                }
            }
        else
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);
            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(null);
            }

        // Enchant overlays applied per item type after the icons are set.
        if (_hero != null && _hero._itemList != null)
            {
            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // Only updates the awake marker when server info is present.
        if (_hero._heroInfo != null)
        {
            SetAwakeLevel(_hero._heroInfo.AwakeLevel);
        }
    }

    /// <summary>
    /// Hero overload for the ghost-train mode: clears any monster reference, restores the hero to
    /// full hp and hides the enchant label when there is no enchant. The rest of the redraw matches
    /// the other hero setups.
    /// </summary>
    public void SetGhostTrainHeroSlot(HeroCharacter heroCharacter)
    {
        _hero = heroCharacter;
        // Keeps only one character referenced. Update would prefer _hero anyway, but the monster
        // overload relies on the opposite reference being cleared.
        _mon = null;

        // Always yields the hero's max hp; for example, 100 × 800 / 100 = 800, so the bar starts
        // full.
        _hero._hp = 100 * _hero._maxHp / 100;

        _heroIcon.spriteName = heroCharacter.Data.IconID;
        _label_Level.text = string.Format("Lv {0}", _hero._level);
        // The label is hidden for an enchant of 0 or below, though its text is still written so it
        // reads correctly if shown later.
        _label_Enchant.gameObject.SetActive((int)_hero._enchant > 0);
        _label_Enchant.text = string.Format("+{0}", _hero._enchant);

        _isHeroDead = false;
        if (_sprite_block.gameObject.activeSelf)
            _sprite_block.gameObject.SetActive(false);

        // grade
        if (_label_Grade != null)
        {
            _label_Grade.text = string.Format("x{0}", heroCharacter.Data.Grade);
        }

        // AttributeBack
        if (_heroAttributeBack != null && _heroAttributeIcon != null)
        {
            // Default back image resolution, shared through the same field as the other overloads.
            if (!string.IsNullOrEmpty(_strAttributeDefaultBackImg) && Table<GlobalTableData>.TableList != null)
            {
                GlobalTableData dataTable = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");

                if (dataTable != null)
                    _strAttributeDefaultBackImg = dataTable.StringNote;
            }
            else
                _strAttributeDefaultBackImg = "attribute_grade01";

            // Attribute badge source chosen as in the other hero setups.
            if (heroCharacter._heroInfo != null && heroCharacter._heroInfo.attribute_id > 0)
            {
                ItemTableData tableData = ItemTable.GetProperty(heroCharacter._heroInfo.attribute_id);

                if (tableData != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);

                    _heroAttributeIcon.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = tableData.IconID;
                    _heroAttributeBack.spriteName = tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else if (heroCharacter._heroInfo == null && heroCharacter._attributeTableData != null)
            {
                if (heroCharacter.AttributeInfo != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);
                    _heroAttributeIcon.atlas = heroCharacter.AttributeInfo.tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = heroCharacter.AttributeInfo.tableData.IconID;
                    _heroAttributeBack.spriteName = heroCharacter.AttributeInfo.tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else
            {
                _heroAttributeIcon.gameObject.SetActive(false);
                _heroAttributeBack.gameObject.SetActive(false);
                _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
            }
        }

        // Skill slots filled from the hero's cooldowns and skill properties.
        for (int i = 0; i < _heroSkillSlot.Length; i++)
        {
            if (i < _hero._skillCoolTime.Count)
            {
                _heroSkillSlot[i].SetSkillSlot(_hero._skillCoolTime[i], _hero._skillProperty[i].IconNO);
                _heroSkillSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _heroSkillSlot[i].gameObject.SetActive(false);
            }
        }

        _heroAccSkillSlot.gameObject.SetActive(false);

        // Equipment cleared and refilled by type, with the later item of a type taking the slot.
        if (_hero._itemList.Count > 0)
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);

            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEquipSlot(_hero._itemList[i].tableData.AtlasType, _hero._itemList[i].tableData.IconID);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            _heroEquipWeaponSlot.SetEquipSlot(false, null);
            _heroEquipArmorSlot.SetEquipSlot(false, null);
            _heroEquipAccessorySlot.SetEquipSlot(false, null);
            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(null);
            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(null);
        }

        // Enchant overlays laid on after the icons.
        if (_hero != null && _hero._itemList != null)
        {
            for (int i = 0; i < _hero._itemList.Count; i++)
            {
                switch (_hero._itemList[i].tableData.ItemType)
                {
                    case ItemTypeEnum.kWeapon:
                        {
                            _heroEquipWeaponSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    case ItemTypeEnum.kArmor:
                        {
                            _heroEquipArmorSlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    case ItemTypeEnum.kAccessory:
                        {
                            _heroEquipAccessorySlot.SetEnchantSpriteByEnchant(_hero._itemList[i]);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        // The awake marker is updated only when server info exists.
        if (_hero._heroInfo != null)
        {
            SetAwakeLevel(_hero._heroInfo.AwakeLevel);
        }
    }

    /// <summary>
    /// Monster overload: draws a monster in the hero layout. It restores the monster to full hp,
    /// shows a fixed grade of 0, takes the attribute from the monster table, fills skills, and
    /// hides the awake marker. Equipment slots are not touched, so they keep whatever a previous
    /// setup showed.
    /// </summary>
    public void SetGhostTrainHeroSlot(MonsterCharacter monCharacter)
    {
        _mon = monCharacter;
        // Needed because Update checks _hero first; a stale hero left here would keep driving the
        // HP bar and death cover instead of this monster.
        _hero = null;

        // Sets hp to the monster's max; for example, a max of 3000 gives 100 × 3000 / 100 = 3000.
        _mon._hp = 100 * _mon._maxHp / 100;

        _heroIcon.spriteName = monCharacter.Data.IconID;
        _label_Level.text = string.Format("Lv {0}", _mon._level);
        _label_Enchant.gameObject.SetActive((int)_mon._enchant > 0);
        _label_Enchant.text = string.Format("+{0}", _mon._enchant);

        _isHeroDead = false;
        if (_sprite_block.gameObject.activeSelf)
            _sprite_block.gameObject.SetActive(false);

        // grade
        if (_label_Grade != null)
        {
            // Monsters show a fixed grade of "x0".
            _label_Grade.text = string.Format("x{0}", 0);
        }

        // AttributeBack
        MonsterTableData _monTableData = MonsterTable.GetProperty(monCharacter._monsterTableID);

        if (_heroAttributeBack != null && _heroAttributeIcon != null)
        {
            if (!string.IsNullOrEmpty(_strAttributeDefaultBackImg) && Table<GlobalTableData>.TableList != null)
            {
                GlobalTableData dataTable = Table<GlobalTableData>.TableList.Find(data => data.Name == "AttributeDefaultBackImg");

                if (dataTable != null)
                    _strAttributeDefaultBackImg = dataTable.StringNote;
            }
            else
                _strAttributeDefaultBackImg = "attribute_grade01";
            
            // A monster table row with a positive AttributeID wins. A row whose AttributeID is 0
            // or below hides the badge, even if the monster has attribute data of its own.
            if (_monTableData != null && _monTableData.AttributeID > 0)
            {
                // Looked up by attribute id through GetPropertyFromAttributeID, unlike the hero
                // path, which passes the attribute id straight to GetProperty.
                ItemTableData tableData = ItemTable.GetPropertyFromAttributeID(_monTableData.AttributeID);

                if (tableData != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);

                    _heroAttributeIcon.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = tableData.IconID;
                    _heroAttributeBack.spriteName = tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else if (_monTableData == null && monCharacter._attributeTableData != null)
            {
                // Only reached when the monster table has no row for this monster; the badge then
                // comes from the monster's AttributeInfo.
                if (monCharacter.AttributeInfo != null)
                {
                    _heroAttributeIcon.gameObject.SetActive(true);
                    _heroAttributeBack.gameObject.SetActive(true);

                    _heroAttributeIcon.atlas = monCharacter.AttributeInfo.tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _heroAttributeIcon.spriteName = monCharacter.AttributeInfo.tableData.IconID;
                    _heroAttributeBack.spriteName = monCharacter.AttributeInfo.tableData.IconBackID;
                }
                else
                {
                    _heroAttributeIcon.gameObject.SetActive(false);
                    _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
                }
            }
            else
            {
                // No usable attribute: both sprites are hidden and the back reverts to the default
                // name.
                _heroAttributeIcon.gameObject.SetActive(false);
                _heroAttributeBack.gameObject.SetActive(false);
                _heroAttributeBack.spriteName = _strAttributeDefaultBackImg;
            }
        }

        // Same slot fill as the hero setups, reading the monster's parallel cooldown and skill
        // property lists.
        for (int i = 0; i < _heroSkillSlot.Length; i++)
        {
            if (i < _mon._skillCoolTime.Count)
            {
                _heroSkillSlot[i].SetSkillSlot(_mon._skillCoolTime[i], _mon._skillProperty[i].IconNO);
                _heroSkillSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _heroSkillSlot[i].gameObject.SetActive(false);
            }
        }

        _heroAccSkillSlot.gameObject.SetActive(false);

        // Passing 0 hides the awake marker and puts the grade label back at its default position.
        // Equipment is left alone.
        SetAwakeLevel(0);
    }

    /// <summary>
    /// Shows the awake marker for levels above 0 and moves the grade label's parent so the two do
    /// not overlap. It is a no-op when ObjAwakeLevel is unassigned, and otherwise requires
    /// _label_Grade to be assigned.
    /// </summary>
    public void SetAwakeLevel(int level)
    {
        if (ObjAwakeLevel == null) return;
        if (level > 0)
        {
            ObjAwakeLevel.SetActive(true);
            // The marker shares space with the grade label, so the grade shifts left to x =
            // -25.75; levels of 0 or below put it back at x = 1.
            _label_Grade.transform.parent.localPosition = new Vector3(-25.75f, 0, 0);
        }
        else
        {
            ObjAwakeLevel.SetActive(false);
            _label_Grade.transform.parent.localPosition = new Vector3(1, 0, 0);
        }
    }

    /// <summary>
    /// Polls the tracked character every frame until it dies. A hero takes priority over a monster,
    /// and nothing happens once the latch is set or when neither is assigned.
    /// </summary>
    void Update()
    {
        if (!_isHeroDead && _hero != null)
        {
            // The float casts keep the ratio fractional; for example, 1400 / 2000 gives 0.7
            // instead of an integer 0.
            if (_hpSlider != null)
                _hpSlider.value = (float)_hero._hp / (float)_hero._maxHp;

            // Death sets the latch and shows the cover once; later frames skip this block, so the
            // bar keeps its last value until the next setup call clears the latch.
            if (_hero.IsDead)
            {
                _isHeroDead = true;

                if (!_sprite_block.gameObject.activeSelf)
                    _sprite_block.gameObject.SetActive(true);
            }
            else
            {
                if (!_sprite_block.gameObject.activeSelf)
                    _sprite_block.gameObject.SetActive(false);
            }
        }
        else if (!_isHeroDead && _mon != null)
        {
            // Monster branch, used only while _hero is null; it mirrors the hero branch with the
            // same latch.
            if (_hpSlider != null)
                _hpSlider.value = (float)_mon._hp / (float)_mon._maxHp;

            // As with heroes, the first frame the monster reports death sets the latch and shows
            // the block sprite.
            if (_mon.IsDead)
            {
                _isHeroDead = true;

                if (!_sprite_block.gameObject.activeSelf)
                    _sprite_block.gameObject.SetActive(true);
            }
            else
            {
                if (!_sprite_block.gameObject.activeSelf)
                    _sprite_block.gameObject.SetActive(false);
            }
        }
    }
}
