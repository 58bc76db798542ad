/*
 * Drives one equipment slot widget in a hero inventory screen. Setup fills the icon, name, enchant
 * text and grade stars from an ItemInfo. SwitchState changes which buttons, labels and marks show
 * in normal, empty-slot, enchant ("ItemUp") and mix modes. Two static fields are shared by every
 * slot: ItemUpSelected holds at most one slot picked for enchanting, and ItemMixSelected holds up
 * to four slots picked for mixing. Setup must run before any state that reads _itemInfo, such as
 * the select, success or fail cases.
 */
using System;
using UnityEngine;

public class HeroUIEquipSlot : MonoBehaviour
{
  public UISprite _itemImg;
  public UISprite _backgroundImg;
  public UILabel _itemName;
  public UILabel _itemOptionName1;
  public UILabel _itemOptionName2;
  public UILabel _itemOptionValue1;
  public UILabel _itemOptionValue2;
  public UILabel _itemEnchant;
  /// <summary>
  /// Matched by index to the five message keys in Localization, so it should hold no more than five
  /// entries; null entries are skipped.
  /// </summary>
  public UILabel[] _staticLabels = new UILabel[5];
  public UISprite _itemCheckMark;
  public BoxCollider _itemSelectCollider;
  public GameObject[] _buttons;
  public UIDragCamera _dragCamera;
  /// <summary>
  /// Shared by all slot instances: up to four slots picked for mixing, with null marking a free
  /// place; filled and cleared by SwitchState(kEquipItemMixSelect).
  /// </summary>
  public static HeroUIEquipSlot[] ItemMixSelected = new HeroUIEquipSlot[4];
  /// <summary>
  /// Shared by all slot instances: the one slot currently picked for enchanting, or null; set and
  /// cleared by SwitchState(kEquipItemUpSelect).
  /// </summary>
  public static HeroUIEquipSlot ItemUpSelected = null;
  private ItemInfo _itemInfo;
  /// <summary>
  /// Last value passed to SwitchState, or standby when another slot takes over a selection; the
  /// enum default means no state has been set yet.
  /// </summary>
  private HeroUIConst.EquipSlotStateEnum _state;
  public GameObject _effectPos;
  public GameObject _objectPos;
  public UISprite _skillImage;
  public UISprite[] _gradeStars;
  public UITable _gradeTable;
  public UISprite _spriteEnchantGrade;

  private void Awake()
  {
  }

  private void Start()
  {
    // Labels are translated on Start, so they follow the language in effect when the slot first
    // becomes active.
    this.Localization();
  }

  public void Localization()
  {
    // Keys are looked up by index, so _staticLabels[0] gets "Sell" and _staticLabels[4] gets
    // "Register".
    string[] strArray = new string[5]{ "Sell", "Enchant", "Wear", "Release", "Register" };
    for (int index = 0; index < this._staticLabels.Length; ++index)
    {
      if (this._staticLabels[index] != null && strArray[index] != null)
        this._staticLabels[index].text = InGameMessageTable.GetPropertyFromLanguage(strArray[index]);
    }
  }

  public void Show()
  {
    this.gameObject.SetActive(true);
  }

  public void Hide()
  {
    this.gameObject.SetActive(false);
  }

  public void Setup(ItemInfo itemInfo)
  {
    // A missing item or missing table data leaves the slot unchanged.
    if (itemInfo == null || itemInfo.tableData == null)
      return;
    ItemTypeEnum itemType = itemInfo.tableData.ItemType;
    // Only weapon, armor, accessory and attribute items are shown; any other type is logged and
    // the slot keeps its previous item.
    if (itemType != ItemTypeEnum.kWeapon && itemType != ItemTypeEnum.kArmor && (itemType != ItemTypeEnum.kAccessory && itemType != ItemTypeEnum.kAttribute))
    {
      Debug.Log(string.Format("Item Type is not vaild [{0}]", itemType.ToString()));
    }
    else
    {
      this._itemInfo = itemInfo;
      ItemTableData tableData = this._itemInfo.tableData;
      if (_backgroundImg != null)
        this._backgroundImg.enabled = true;
      if (_itemImg != null)
      {
        this._itemImg.enabled = true;
        // AtlasType true selects the extended atlas and false the base one, so the icon name must
        // exist in the chosen atlas.
        this._itemImg.atlas = !tableData.AtlasType ? LinkObjects.Instance.ItemAtlas : LinkObjects.Instance.ItemAtlasPlus;
        this._itemImg.spriteName = tableData.IconID;
        // The selection collider is turned on only when the icon widget exists.
        if (_itemSelectCollider != null)
          this._itemSelectCollider.enabled = true;
      }
      if (_itemName != null)
        this._itemName.text = tableData.name;
      if (_itemEnchant != null)
      {
        // Example: enchant 3 shows "+3"; enchant 0 or below blanks the text but leaves the label
        // enabled.
        if (0 < this._itemInfo.enchant)
        {
          this._itemEnchant.enabled = true;
          this._itemEnchant.text = string.Format("+{0}", this._itemInfo.enchant.ToString());
        }
        else
          this._itemEnchant.text = string.Empty;
        // Attribute items always get the default enchant grade sprite. Other types use their own
        // sprite and fall back to the default when GetEnchantGradeSpriteName returns null.
        if (itemType != ItemTypeEnum.kAttribute)
        {
          if (_spriteEnchantGrade != null)
          {
            string enchantSprite = itemInfo.GetEnchantGradeSpriteName();
            if (enchantSprite != null)
              this._spriteEnchantGrade.spriteName = enchantSprite;
            else
              this._spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
          }
        }
        else if (_spriteEnchantGrade != null)
          this._spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
      }
      if (_itemCheckMark != null)
      {
        // The mark shows whether this slot is the shared enchant pick, so calling Setup again
        // keeps the mark in step.
        if (ItemUpSelected != null && HeroUIEquipSlot.ItemUpSelected.Equals(this))
          this._itemCheckMark.enabled = true;
        else
          this._itemCheckMark.enabled = false;
      }
      // All buttons are hidden first; the normal-state switch below turns the first three back on.
      if (this._buttons != null)
      {
        for (int index = 0; index < this._buttons.Length; ++index)
        {
          if (this._buttons[index].activeSelf)
            this._buttons[index].SetActive(false);
        }
      }
      if (_skillImage != null)
      {
        GameObject gameObject = this._skillImage.gameObject;
        gameObject.SetActive(false);
      }
      // Only an unset or normal state restores the button layout; a slot in enchant or mix mode
      // keeps its buttons hidden after Setup.
      if (this._state == default(HeroUIConst.EquipSlotStateEnum) || this._state == HeroUIConst.EquipSlotStateEnum.kNormal)
      {
        if (3 <= this._buttons.Length)
          this.SwitchState(HeroUIConst.EquipSlotStateEnum.kNormal);
      }
      this.SetGradeStar(tableData.Grade);
    }
  }

  public void Setup(ItemInfo itemInfo, UIDraggableCamera camera)
  {
    // The camera is wired before Setup so that dragging on this slot scrolls it; a null item or
    // null camera does nothing.
    if (itemInfo == null || !(camera != null))
      return;
    this._dragCamera.draggableCamera = camera;
    this.Setup(itemInfo);
  }

  private void SetGradeStar(int grade)
  {
    // The grade must be between 1 and the number of stars, otherwise the stars are left as they
    // are. Example: grade 2 with five stars shows stars 0 and 1 and hides stars 2 to 4.
    if (0 >= grade || grade > this._gradeStars.Length || _gradeTable == null)
      return;
    for (int index = 0; index < this._gradeStars.Length; ++index)
    {
      if (index < grade)
        this._gradeStars[index].gameObject.SetActive(true);
      else
        this._gradeStars[index].gameObject.SetActive(false);
    }
    if (!(_gradeTable != null))
      return;
    // Makes the table lay out its children again after their visibility changed.
    this._gradeTable.repositionNow = true;
  }

  public void SwitchState(HeroUIConst.EquipSlotStateEnum newSlotState)
  {
    // The default value is logged and ignored. Any other value, even one with no case, is stored
    // in _state after the switch.
    if (newSlotState != default(HeroUIConst.EquipSlotStateEnum))
    {
      switch (newSlotState)
      {
        case HeroUIConst.EquipSlotStateEnum.kNormal:
          // Normal mode needs at least three buttons; it shows them and clears any check mark.
          this._buttons[0].SetActive(true);
          this._buttons[1].SetActive(true);
          this._buttons[2].SetActive(true);
          if (_itemCheckMark != null && this._itemCheckMark.enabled)
          {
            this._itemCheckMark.enabled = false;
            break;
          }
          break;
        // The blank-slot states swap the icon to a placeholder sprite, then SetupEmptyEquipSlot
        // clears the texts and stars and hides the first button.
        case HeroUIConst.EquipSlotStateEnum.kEquipItemBlankSlotWeapon:
          this._itemImg.spriteName = "window_slot_weapon";
          this.SetupEmptyEquipSlot();
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemBlankSlotArmor:
          this._itemImg.spriteName = "window_slot_armor";
          this.SetupEmptyEquipSlot();
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemBlankSlotAccessory:
          this._itemImg.spriteName = "window_slot_acce";
          GameObject skillImageObj = this._skillImage.gameObject;
          skillImageObj.SetActive(false);
          this.SetupEmptyEquipSlot();
          break;
        // An equipped item shows only the first button and a blank name.
        case HeroUIConst.EquipSlotStateEnum.kEquipItem:
          this._buttons[0].SetActive(true);
          if (_itemName != null)
          {
            this._itemName.text = string.Empty;
            break;
          }
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemUp:
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemUpStanby:
          // Enchant standby hides the three buttons and the mark while waiting for a pick.
          this._buttons[0].SetActive(false);
          this._buttons[1].SetActive(false);
          this._buttons[2].SetActive(false);
          if (_itemCheckMark != null && this._itemCheckMark.enabled)
          {
            this._itemCheckMark.enabled = false;
            break;
          }
          break;
        // Toggles the single shared enchant pick. With no pick, this slot takes it. Picking the
        // same uid while marked releases it. Picking another slot unmarks the previous one and
        // sets its _state to standby directly, without touching its buttons.
        case HeroUIConst.EquipSlotStateEnum.kEquipItemUpSelect:
          if (ItemUpSelected == null)
          {
            HeroUIEquipSlot.ItemUpSelected = this;
            this._itemCheckMark.enabled = true;
            break;
          }
          // Uids are compared rather than slot objects, so the same item counts as the same pick.
          if (HeroUIEquipSlot.ItemUpSelected._itemInfo.uid == this._itemInfo.uid)
          {
            if (this._itemCheckMark.enabled)
            {
              HeroUIEquipSlot.ItemUpSelected._state = HeroUIConst.EquipSlotStateEnum.kEquipItemUpStanby;
              HeroUIEquipSlot.ItemUpSelected = null;
              this._itemCheckMark.enabled = false;
              break;
            }
            HeroUIEquipSlot.ItemUpSelected = this;
            this._itemCheckMark.enabled = true;
            break;
          }
          HeroUIEquipSlot.ItemUpSelected._itemCheckMark.enabled = false;
          HeroUIEquipSlot.ItemUpSelected._state = HeroUIConst.EquipSlotStateEnum.kEquipItemUpStanby;
          HeroUIEquipSlot.ItemUpSelected = this;
          this._itemCheckMark.enabled = true;
          break;
        // Begin clears the four option labels. Progress also blanks the name.
        case HeroUIConst.EquipSlotStateEnum.kEquipItemUpBegin:
          this._itemOptionName1.text = string.Empty;
          this._itemOptionName2.text = string.Empty;
          this._itemOptionValue1.text = string.Empty;
          this._itemOptionValue2.text = string.Empty;
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemUpProgress:
          this._itemName.text = string.Empty;
          this._itemOptionName1.text = string.Empty;
          this._itemOptionName2.text = string.Empty;
          this._itemOptionValue1.text = string.Empty;
          this._itemOptionValue2.text = string.Empty;
          this._state = HeroUIConst.EquipSlotStateEnum.kEquipItemUpProgress;
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemUpSuccess:
          // Rebuilds the name and "+N" text from _itemInfo, so the new enchant level must already
          // be stored there. The grade sprite follows the same rules as in Setup.
          this._itemName.text = this._itemInfo.tableData.Name;
          this._itemEnchant.text = string.Format("+{0}", _itemInfo.enchant);
          if (this._itemInfo.tableData.ItemType != ItemTypeEnum.kAttribute)
          {
            if (_spriteEnchantGrade != null)
            {
              string enchantSprite = this._itemInfo.GetEnchantGradeSpriteName();
              if (enchantSprite != null)
                this._spriteEnchantGrade.spriteName = enchantSprite;
              else
                this._spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
            }
          }
          else if (_spriteEnchantGrade != null)
            this._spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemUpFail:
          // A failed enchant restores only the name.
          this._itemName.text = this._itemInfo.tableData.Name;
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemMixActiveStanby:
          // The mix placeholder hides the icon, shows the background and clears the stars and
          // enchant text.
          this._itemImg.enabled = false;
          this._backgroundImg.enabled = true;
          for (int index = 0; index < this._gradeStars.Length; ++index)
            this._gradeStars[index].gameObject.SetActive(false);
          this._itemEnchant.text = string.Empty;
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemMixActiveSelect:
          // Redraws everything from the stored item and then hides the background. Setup still
          // sees the old _state here, because _state is assigned only after the switch.
          this.Setup(this._itemInfo);
          this._backgroundImg.enabled = false;
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemMixStanby:
          this._buttons[0].SetActive(false);
          this._buttons[1].SetActive(false);
          this._buttons[2].SetActive(false);
          if (_itemCheckMark != null && this._itemCheckMark.enabled)
          {
            this._itemCheckMark.enabled = false;
            break;
          }
          break;
        case HeroUIConst.EquipSlotStateEnum.kEquipItemMixSelect:
          if (HeroUIEquipSlot.ItemMixSelected == null)
          {
            HeroUIEquipSlot.ItemMixSelected[0] = this;
            this._itemCheckMark.enabled = true;
            break;
          }
          // If a slot with this uid is already picked, the first matching place is cleared, that
          // slot returns to standby and the mark is removed.
          if (Array.Exists<HeroUIEquipSlot>(HeroUIEquipSlot.ItemMixSelected, aItem =>
          {
              if (aItem != null)
                  return aItem._itemInfo.uid == this._itemInfo.uid;
              return false;
          }))
          {
            for (int index = 0; index < 4; ++index)
            {
              if (HeroUIEquipSlot.ItemMixSelected[index] != null && 0 < HeroUIEquipSlot.ItemMixSelected[index]._itemInfo.uid && HeroUIEquipSlot.ItemMixSelected[index]._itemInfo.uid == this._itemInfo.uid)
              {
                HeroUIEquipSlot.ItemMixSelected[index]._state = HeroUIConst.EquipSlotStateEnum.kEquipItemMixStanby;
                HeroUIEquipSlot.ItemMixSelected[index] = null;
                this._itemCheckMark.enabled = false;
                break;
              }
            }
            break;
          }
          // Otherwise this slot takes the first free place. Example: places [A, null, B, null] put
          // it at index 1.
          if (Array.Exists<HeroUIEquipSlot>(HeroUIEquipSlot.ItemMixSelected, aItem => aItem == null))
          {
            for (int index = 0; index < 4; ++index)
            {
              if (HeroUIEquipSlot.ItemMixSelected[index] == null)
              {
                HeroUIEquipSlot.ItemMixSelected[index] = this;
                this._itemCheckMark.enabled = true;
                break;
              }
            }
            break;
          }
          // With all four places taken, a localized message box is shown and nothing is picked,
          // yet _state still becomes kEquipItemMixSelect.
          MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUIEquip_Mix"));
          break;
      }
      this._state = newSlotState;
    }
    else
      Debug.Log("Unknown State of EquipSlot");
  }

  public int GetUid()
  {
    // Returns 0 when no item is set, which callers can read as an empty slot.
    if (this._itemInfo != null)
      return this._itemInfo.uid;
    return 0;
  }

  public void ClearItemInfo()
  {
    // Clears only the data and not the visuals; GetUid and GetMixPoint then return 0.
    this._itemInfo = null;
  }

  public int GetMixPoint()
  {
    // Reads the mix point from the item's table data, or returns 0 without an item.
    if (this._itemInfo != null)
      return this._itemInfo.tableData.MixPoint;
    return 0;
  }

  private void SetupEmptyEquipSlot()
  {
    // Requires the option labels, stars, enchant and name labels and at least one button to be
    // assigned. The name shows the localized empty-slot text.
    this._itemOptionName1.text = this._itemOptionName2.text = string.Empty;
    this._itemOptionValue1.text = this._itemOptionValue2.text = string.Empty;
    for (int index = 0; index < this._gradeStars.Length; ++index)
    {
      if (this._gradeStars[index].gameObject.activeSelf)
        this._gradeStars[index].gameObject.SetActive(false);
    }
    this._itemEnchant.text = string.Empty;
    this._itemName.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIEquipEmpty");
    this._buttons[0].SetActive(false);
  }
}
