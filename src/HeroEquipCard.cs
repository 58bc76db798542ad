/*
 * Draws one hero's card on the equipment screen and sends taps on the card and its slots to the
 * shared equipment list and info panels. The card shows the portrait, coloured name with break
 * title, type, level, grade stars, experience bar, nine equipment slots, elemental attribute and
 * set-item marker. UpdateCard is the entry point: it caches the HeroInfo, looks up each equipped
 * id in ItemInven and fills each slot through SetEquipInfo. Only after that does it record the ids
 * in _equipIds, so the next update can compare them and play an equip effect on slots whose item
 * changed. RefreshCard reruns UpdateCard on the cached hero, and every click and select handler
 * does nothing while TopInfoUI is in the sell-all-ready state.
 */
using System;
using UnityEngine;

/// <summary>
/// MonoBehaviour on each hero card, with its public fields wired in the scene. The slot arrays
/// (_imageEquip, _buttonEquips, _SpriteGrade, _labelGrade, _spriteEnchantGrades, _txtEnchantLable)
/// are all indexed by the equip position value minus one.
/// </summary>
public class HeroEquipCard : MonoBehaviour
{
	private const string BLANK_WEAPON = "window_slot_weapon";
	private const string BLANK_ARMOR = "window_slot_armor";
	private const string BLANK_ACCESSORY = "window_slot_acce";
	
	/// <summary>
	/// Hero last passed to UpdateCard; it stays null until the first update, and RefreshCard,
	/// ExpChange and the click handlers read it.
	/// </summary>
	private HeroInfo _heroInfo;	

    public UISprite _imagePortrait;
    public UILabel _labelLevel;

    public UITable _gradeTable;
    public UISprite[] _spriteStars;

    public UILabel _lblHeroLevelPercent;
    public UISprite _expImage;
    public UILabel _lblHeroLevel;

    public UISprite[] _imageEquip;
    public UISprite[] _SpriteGrade;
    public UILabel[] _labelGrade;

    public UILabel _labelName;
    public UILabel _labelType;
    public UISprite _imageElemental;
    public UISprite _imageBackElemental;

    /// <summary>
    /// Drag forwarders on the card; UpdateDragCamera points any unbound ones at the shared scroll
    /// camera so that dragging over a card scrolls the list.
    /// </summary>
    public UIDragCamera[] _dragCameras;

    public UISprite _backgroundImg;
    public UISprite _backSelectImg;

    public UIButton[] _buttonEquips;

    public GameObject _prefabEquipEffect;
    public GameObject _prefabEquipEffectAttribute;

    /// <summary>
    /// Sprite name put back on the elemental backing when the hero has no attribute or its item
    /// entry is missing.
    /// </summary>
    string _strBackElemental = string.Empty;
    // 갱신시 장비 변화 체킹용 
    int[] _equipIds;

    #region CheckMarkState
    public UISprite[] _spriteEquipCheckMarks;
    public UISprite _spriteSetItem;
    #endregion

    #region Enchant
    public UISprite[] _spriteEnchantGrades;
    public UILabel[] _txtEnchantLable;
    #endregion

	/// <summary>
	/// Blank-slot sprite names by slot index, filled by IconName each time SetEquipInfo draws an
	/// empty slot.
	/// </summary>
	public string[] SlotIcon = new string[9];

    void Start()
    {
        // Runs once, so if HeroUIEquipInfo or its scroll camera is not available yet at this
        // point, the drag cameras stay unbound.
        UpdateDragCamera();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

	public void IconName(){
		SlotIcon[0]=BLANK_WEAPON;
		SlotIcon[1]=BLANK_ARMOR;
		SlotIcon[2]="window_slot_shield";
		SlotIcon[3]="window_slot_helmet";
		SlotIcon[4]="window_slot_shoe";
		SlotIcon[5]="window_slot_headwear";
		SlotIcon[6]="window_slot_necklace";
		SlotIcon[7]="window_slot_ring";
		SlotIcon[8]="window_slot_bracelet";
		
	}
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void UpdateDragCamera()
    {
        if (HeroUIEquipInfo.Instance != null && HeroUIEquipInfo.Instance._scrollCamera != null)
        {
            UIDraggableCamera scrollView = HeroUIEquipInfo.Instance._scrollCamera;
            for (int i = 0; i < _dragCameras.Length; ++i)
            {
                // Only empty bindings are filled, so a camera assigned in the scene is kept.
                if (_dragCameras[i].draggableCamera == null)
                {
                    _dragCameras[i].draggableCamera = scrollView;
                }
            }
        }
    }

    void ExpChange(HeroInfo hero)
    {
        // The argument is replaced by the cached hero, so the bar always reflects _heroInfo.
        hero = _heroInfo;

        int tableLevelupExp = 0;
        int tableHeroGrade = hero.tableData.Grade;

        // At or above the MaxHeroLevel value from the global table, the bar is full and shows
        // (Max), and no next-level row is looked up.
        if (Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note <= hero.level)
        {
            _expImage.fillAmount = 1;
            _lblHeroLevelPercent.text = "(Max)";
            return;
        }

        // Finds the level table row for level + 1; its LevelUpExp array holds the experience
        // needed for each grade.
        LevelTableData levelTable = System.Array.Find(Table<LevelTableData>.DataList, delegate(LevelTableData levelData)
        {
            return levelData.Level == hero.level + 1; // 다음 레벨 정보를 가지고 세팅한다.
        }
        );
        // The row is used only when it exists, the grade is between 1 and MaxGrade, and the grade
        // fits within LevelUpExp; otherwise the bar is empty and shows a dash.
        if (levelTable != null && 0 < tableHeroGrade && tableHeroGrade <= Table<GlobalTableData>.GetProperty("MaxGrade").Note
            && tableHeroGrade <= levelTable.LevelUpExp.Length)
        {
            // Grade g selects LevelUpExp[g-1]; for example, exp 250 against 1000 gives a fill of
            // 0.25 and the label 25%, with the percentage truncated by the int cast.
            tableLevelupExp = levelTable.LevelUpExp[tableHeroGrade - 1];
            float fillRatio = hero.exp / (float)tableLevelupExp;
            _expImage.fillAmount = fillRatio;
            _lblHeroLevelPercent.text = string.Format("{0}%", (int)(fillRatio * 100));
        }
        else
        {
            _expImage.fillAmount = 0;
            _lblHeroLevelPercent.text = "-";
        }
    }

    /// <summary>
    /// Draws one slot, using pos minus one as the index into every slot array. With an item it
    /// shows the icon from the atlas the table data chooses, plus the grade and enchant; with null
    /// it shows the blank slot sprite and hides the grade and enchant text.
    /// </summary>
    void SetEquipInfo(ItemInfo item, EquipPosEnum pos, bool isEffect)
    {
        if (item != null)
        {
            _imageEquip[(int)pos-1].atlas = item.tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
            _buttonEquips[(int)pos-1].normalSprite = item.tableData.IconID;
            _labelGrade[(int)pos-1].text = item.tableData.Grade.ToString();

            // The equip effect spawns only on a later update, once _equipIds exists, when isEffect
            // is set and the slot's item uid differs from the id recorded last time.
            if (_equipIds != null && _equipIds[(int)pos-1] != item.uid && isEffect && _prefabEquipEffect != null)
            {
                NGUITools.AddChild(_imageEquip[(int)pos-1].gameObject, _prefabEquipEffect);
            }

            _SpriteGrade[(int)pos-1].gameObject.SetActive(true);
            // The enchant grade sprite is optional per slot; a null sprite name from the item
            // hides it.
            if (_spriteEnchantGrades[(int)pos-1] != null)
            {
                string strSpriteName = item.GetEnchantGradeSpriteName();
                if (strSpriteName != null)
                {
                    if (_spriteEnchantGrades[(int)pos-1].gameObject.activeSelf == false)
                    {
                        _spriteEnchantGrades[(int)pos-1].gameObject.SetActive(true);
                    }                    
                    _spriteEnchantGrades[(int)pos-1].spriteName = strSpriteName;
                }
                else
                {
                    _spriteEnchantGrades[(int)pos-1].gameObject.SetActive(false);
                }
            }
            // The +N label shows only for a positive enchant; for example, enchant 3 shows +3.
            if (item.enchant > 0)
            {
                _txtEnchantLable[(int)pos-1].gameObject.SetActive(true);
                _txtEnchantLable[(int)pos-1].text = string.Format("+{0}", item.enchant);
            }
            else
            {
                _txtEnchantLable[(int)pos-1].gameObject.SetActive(false);
            }
        }
        else
        {
			IconName();
			// Blank slot sprites come from ItemAtlasPlus.
			_imageEquip[(int)pos-1].atlas = LinkObjects.Instance.ItemAtlasPlus;
			_buttonEquips[(int)pos-1].normalSprite = SlotIcon[(int)pos-1];
		
            _SpriteGrade[(int)pos-1].gameObject.SetActive(false);
            if (_spriteEnchantGrades[(int)pos-1] != null)
            {
                // Empty slots still show the default enchant grade sprite when one exists.
                string strSpriteName = ItemInfo.DefaultEnchantGradeSpriteName();
                if (strSpriteName != null)
                {
                    if (_spriteEnchantGrades[(int)pos-1].gameObject.activeSelf == false)
                    {
                        _spriteEnchantGrades[(int)pos-1].gameObject.SetActive(true);
                    }
                    _spriteEnchantGrades[(int)pos-1].spriteName = strSpriteName;
                }
                else
                {
                    _spriteEnchantGrades[(int)pos-1].gameObject.SetActive(false);
                }

            }
            _txtEnchantLable[(int)pos-1].gameObject.SetActive(false);
        }
    }

    public void UpdateCard(HeroInfo info, bool isEffect)
    {
        // A null hero leaves the card as it was, including the cached hero.
        if (info == null)
            return;

        _heroInfo = info;

        if (_imagePortrait != null)
        {
            _imagePortrait.spriteName = info.tableData.IconID;
        }

        HeroBreakData heroBreakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(info.breakLevel);
        if (_labelName != null)
        {
            // The name is the grade colour markup, then the break name, a dot and the hero name;
            // the trailing [-] closes the NGUI colour.
            _labelName.text = string.Format("{0}{1}.{2}[-]", HeroGradeColor.GetHeroGradeColor(info.tableData.Colour),
                                                            heroBreakData.BreakName, info.tableData.name);
        }

        if (_labelType != null)
        {
            _labelType.text = info.tableData.HeroTypeToString;
        }

        if (_labelLevel != null)
        {
            _labelLevel.text = string.Format("LV.{0}", info.level);
        }

        int tableHeroGrade = info.tableData.Grade;
        int maxStarCount = _spriteStars.Length;
        // Stars are set only when the grade fits the sprite array; grade 3 with 5 stars turns on
        // the first three and hides the rest, while a larger grade leaves the stars untouched.
        if (_gradeTable != null && tableHeroGrade <= maxStarCount)
        {
            for (int i = 0; i < maxStarCount; ++i)
            {
                if (i < tableHeroGrade)
                {
                    _spriteStars[i].gameObject.SetActive(true);
                }
                else
                {
                    _spriteStars[i].gameObject.SetActive(false);
                }
            }
        }
        if (_gradeTable != null)
        {
            // Lays out the table again after the stars change visibility.
            _gradeTable.Reposition();
        }

		ExpChange(_heroInfo);

		ItemInfo tempInfo;
		int tempId=-1;
		
		// When an id is not found, TryGetValue yields null, which draws that slot as a blank slot.
		ItemInven.Instance.InfoLilsts.TryGetValue(info.weapon_id, out tempInfo);
		SetEquipInfo(tempInfo, EquipPosEnum.KWeapon, isEffect);	// EquipPos.WEAPON
		
		ItemInven.Instance.InfoLilsts.TryGetValue(info.armor_id, out tempInfo);
		SetEquipInfo(tempInfo, EquipPosEnum.KAramor, isEffect);		// EquipPos.ARMOR
		
		ItemInven.Instance.InfoLilsts.TryGetValue(info.accessory_id, out tempInfo);
		SetEquipInfo(tempInfo, EquipPosEnum.KAccessory, isEffect);	// EquipPos.ACCESSORY

		ItemInven.Instance.InfoLilsts.TryGetValue(info.bracelet_id, out tempInfo);
            SetEquipInfo(tempInfo, EquipPosEnum.KBracelet, isEffect);	// EquipPos.Bracelet
		
		ItemInven.Instance.InfoLilsts.TryGetValue(info.helmet_id, out tempInfo);
            SetEquipInfo(tempInfo, EquipPosEnum.KHelmet, isEffect);			// EquipPos.Helmet
		
		ItemInven.Instance.InfoLilsts.TryGetValue(info.necklace_id, out tempInfo);
            SetEquipInfo(tempInfo, EquipPosEnum.KNecklace, isEffect);		// EquipPos.Necklace
		
		ItemInven.Instance.InfoLilsts.TryGetValue(info.ring_id, out tempInfo);
            SetEquipInfo(tempInfo, EquipPosEnum.KRing, isEffect);			// EquipPos.Ring
		
		ItemInven.Instance.InfoLilsts.TryGetValue(info.shield_id, out tempInfo);
            SetEquipInfo(tempInfo, EquipPosEnum.kShield, isEffect);			// EquipPos.Shield
		
		ItemInven.Instance.InfoLilsts.TryGetValue(info.shoes_id, out tempInfo);
            SetEquipInfo(tempInfo, EquipPosEnum.KShoes, isEffect);			// EquipPos.Shoes
		
		

        if (_imageElemental != null && _imageBackElemental != null)
        {
            // An attribute id of zero or less means no attribute: the icon is hidden and the
            // backing is reset.
            tempId = info.attribute_id;
            if (0 < tempId)
            {
                ItemTableData itemTableData = ItemTable.GetProperty(tempId);
                if (itemTableData != null)
                {
                    _imageElemental.gameObject.SetActive(true);
                    _imageBackElemental.spriteName = itemTableData.IconBackID;
                    _imageElemental.atlas = (itemTableData.AtlasType) ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _imageElemental.spriteName = itemTableData.IconID;
                }
                else
                {
                    // An attribute id with no item table entry keeps the icon visible on the reset
                    // backing and logs an error.
                    _imageElemental.gameObject.SetActive(true);
                    _imageBackElemental.spriteName = _strBackElemental;
                    if (0 < info.attribute_id)
                    {
                        Debug.LogError(string.Format("[Error/HeroEquipCard] there is no attribute_id : {0}", info.attribute_id ));
                    }
                }
            }
            else
            {
                _imageElemental.gameObject.SetActive(false);
                _imageBackElemental.spriteName = _strBackElemental;
            }
        }

        // The card whose hero is the selected one gets the highlight and check marks for the
        // list's current state, or -1 when the list panel is absent; every other card is
        // unselected.
        if (HeroUIEquipInfo.Instance != null && HeroUIEquipInfo.Instance.SelectHeroCard == info.uid)
        {
            int nState = -1;
            if (HeroUIEquipList.Instance != null)
            {
                nState = HeroUIEquipList.Instance.GetEquipListState;
            }
            OnSelectCard(nState);
        }
        else
        {
            OnUnSelectCard();
        }


        // Ids are recorded only after all slots are drawn, so SetEquipInfo compared against the
        // previous update's values; the array is created once and then reused.
        if (_equipIds == null)
        {
            _equipIds = new int[9];
        }
        _equipIds[0] = info.weapon_id;
        _equipIds[1] = info.armor_id;
        _equipIds[2] = info.shield_id;
        _equipIds[3] = info.helmet_id;
        _equipIds[4] = info.shoes_id;
        _equipIds[5] = info.accessory_id;
        _equipIds[6] = info.necklace_id;
        _equipIds[7] = info.ring_id;
        _equipIds[8] = info.bracelet_id;
        
        // The set marker shows only when SetItemID is positive.
        if (_spriteSetItem != null)
        {
            if (0 < info.SetItemID)
            {
                _spriteSetItem.gameObject.SetActive(true);
            }
            else
            {
                _spriteSetItem.gameObject.SetActive(false);
            }
        }
    }

    public void RefreshCard()
    {
        if (_heroInfo != null)
        {
            // isEffect is true, so slots whose item changed since the last update play the equip
            // effect.
            UpdateCard(_heroInfo, true);
        }
        else
        {
            Debug.Log("[Error/HeroEquipCard] Null Reference");
        }
    }

    /// <summary>
    /// True while the top bar waits for a sell-all confirmation; every interaction handler returns
    /// early in that state.
    /// </summary>
    bool equipSellAllReadyState()
    {
        return TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kEquipSellAllReady;
    }

    public void OnClickCard()
    {       
        if (equipSellAllReadyState())
        {
            return;
        }

        // 장비 착용 후 무한 대기상태에 빠지는 것은 방지한다(Fill리스트상의 타이밍 문제일듯). 
        if (HeroUIEquipInfo.Instance != null && _heroInfo != null)
        {
            // Tapping the card that is already selected opens the hero info sub-state; tapping
            // another card makes it the selection.
            if (HeroUIEquipInfo.Instance.SelectHeroCard == _heroInfo.uid)
            {
                HeroUIEquip.Instance.TurnOnSubState(HeroUIConst.EquipStateSubType.kSubInfoHero);
            }
            else
            {
                HeroUIEquipInfo.Instance.SelectHeroCard = _heroInfo.uid;
            }

            // Moves the shared experience effects onto this card's portrait.
            HeroUIEquipInfo.Instance.ExpUseEffect.transform.position = _imagePortrait.transform.position;
            HeroUIEquipInfo.Instance.ExpHeroEffect.transform.position = _imagePortrait.transform.position;
        }
    }

    public void OnClickWeapon()
    {
        if (equipSellAllReadyState())
        {
            return;
        }

        // Tapping a slot on an unselected card selects the card first.
        if (HeroUIEquipInfo.Instance.SelectHeroCard != _heroInfo.uid)
        {
            OnClickCard();
        }

        if (HeroUIEquipList.Instance != null)
        {
            if (_heroInfo != null && 0 < _heroInfo.weapon_id)
            {
                // Opens the popup for the equipped weapon only when one is equipped; the list
                // toggle at index 1 is switched on either way.
                HeroUIEquipList.Instance.OnPopup(_heroInfo.weapon_id, /* weapon Type */ 2);
            }
            if (HeroUIEquipList.Instance._toggles[1] != null)
            {
                HeroUIEquipList.Instance._toggles[1].value = true;
            }
        }
    }
    
    public void OnClickArmor(GameObject obj)
    {
        if (equipSellAllReadyState())
        {
            return;
        }

        if (HeroUIEquipInfo.Instance.SelectHeroCard != _heroInfo.uid)
        {
            OnClickCard();
        }

        if (HeroUIEquipList.Instance != null)
        {
            int equipId = 0;
            // The tapped object's name picks the slot: Armor, Armor1, Armor2 and Armor3 map to
            // armor, shield, helmet and shoes. Any other name keeps equipId at 0, so no popup
            // opens, but toggle 2 is still set.
            if (obj.name.CompareTo("Armor") == 0)
            {
                equipId = _heroInfo.armor_id;
            }
            else if (obj.name.CompareTo("Armor1") == 0)
            {
                equipId = _heroInfo.shield_id;
            }
            else if (obj.name.CompareTo("Armor2") == 0)
            {
                equipId = _heroInfo.helmet_id;
            }
            else if (obj.name.CompareTo("Armor3") == 0)
            {
                equipId = _heroInfo.shoes_id;
            }

            if (_heroInfo != null && 0 < equipId)
            {
                HeroUIEquipList.Instance.OnPopup(equipId, 2);
            }
            if (HeroUIEquipList.Instance._toggles[2] != null)
            {
                HeroUIEquipList.Instance._toggles[2].value = true;
            }
        }
    }
    
    public void OnClickAccessory(GameObject obj)
    {
        if (equipSellAllReadyState())
        {
            return;
        }

        if (HeroUIEquipInfo.Instance.SelectHeroCard != _heroInfo.uid)
        {
            OnClickCard();
        }

        if (HeroUIEquipList.Instance != null)
        {
            int equipId = 0;
            // Accessory, Accessory1, Accessory2 and Accessory3 map to accessory, necklace, ring
            // and bracelet. An unmatched name opens no popup but still sets the list toggle at
            // index 3.
            if (obj.name.CompareTo("Accessory") == 0)
            {
                equipId = _heroInfo.accessory_id;
            }
            else if (obj.name.CompareTo("Accessory1") == 0)
            {
                equipId = _heroInfo.necklace_id;
            }
            else if (obj.name.CompareTo("Accessory2") == 0)
            {
                equipId = _heroInfo.ring_id;
            }
            else if (obj.name.CompareTo("Accessory3") == 0)
            {
                equipId = _heroInfo.bracelet_id;
            }

            if (_heroInfo != null && 0 < equipId)
            {
                HeroUIEquipList.Instance.OnPopup(equipId, 2);
            }
            if (HeroUIEquipList.Instance._toggles[3] != null)
            {
                HeroUIEquipList.Instance._toggles[3].value = true;
            }
        }
    }

    public void OnSelectCard(int tabState)
    {
        if (equipSellAllReadyState())
        {
            return;
        }

        // Shows the selection backing and moves the experience effects to this portrait, as
        // OnClickCard does.
        _backSelectImg.gameObject.SetActive(true);
        EquipCheckMarkShow(tabState);
        HeroUIEquipInfo.Instance.ExpUseEffect.transform.position = _imagePortrait.transform.position;
        HeroUIEquipInfo.Instance.ExpHeroEffect.transform.position = _imagePortrait.transform.position;
    }

    public void OnUnSelectCard()
    {
        // Returns before hiding anything, so in the sell-all-ready state a highlighted card stays
        // highlighted.
        if (equipSellAllReadyState())
        {
            return;
        }

        _backSelectImg.gameObject.SetActive(false);
        EquipCheckMarkClear();
    }

    /// <summary>
    /// Returns 0 when no hero has been assigned yet.
    /// </summary>
    public int GetHeroUID()
    {
        if (_heroInfo != null)
        {
            return _heroInfo.uid;
        }
        else
        {
            return 0;
        }
    }

    #region CheckMarkState
    public void EquipCheckMarkShow(int slotNum)
    {
    }

    public void EquipCheckMarkClear()
    {
    }
    #endregion
}
