/*
 * Drives the item-crafting dialog. Show fills it from one MakeItemTableData recipe by comparing
 * the recipe's five material costs with the town's stored points. The make buttons then send
 * single, special or batch make packets to the server. Handlers registered in Start receive the
 * replies and start coroutines that play the make animation and then show the success or fail
 * panel. Shared fields carry state between these steps: makeAllItemLackCnt and
 * makeAllItemDiamondCnt hold the latest shortfall and its gem price, itemCounts holds the batch
 * quantity, and m_GodSelectItem holds the equipment a god-item recipe consumes. Show must run
 * before any make handler, because every path reads _data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MakeItemDlgUI : MonoBehaviour {
    /// <summary>
    /// Set in Awake by the first instance only; other classes reach the dialog through it.
    /// </summary>
    public static MakeItemDlgUI Instance;
    public UIDraggableCamera    _scrollCamera;

    public UILabel  _label_Title;
    public UILabel  _label_lowMakeLevel;
    public UIButton _makeOkButton;
    public UIButton _makeCancelButton;
    public UIButton AttributeExplainButton;

    /// <summary>
    /// Count slots are fixed per material: 0 tree, 1 mine, 2 skin, 3 magic, 4 forge; GodItemSelect
    /// also reuses slots 0 to 2 for the chosen equipment.
    /// </summary>
    public UILabel[]  _materialCount;
    public UISprite[] _materialCountImgs;
    public UITable _materialTable;

    public UISprite _sprite_ItemIcon;
    public UISprite _sprite_ElementBackIcon;
    public UILabel  _label_ItemName;
    public UILabel[] _label_ItemOptionName;
    public UILabel[] _label_ItemOptionValue;

    public UILabel  _label_MakeItemRate;
    public UILabel  _label_MakeItemExp;

    public UISprite _filledSprite_Rate;

    /// <summary>
    /// The recipe last passed to Show; every make, count and tooltip handler reads it, so none of
    /// them may run before Show.
    /// </summary>
    private MakeItemTableData _data;

    public UISprite[] _saveMaterialGuage;
    public UILabel[]  _label_SaveMaterialCount;

    public GameObject _gradeObj;
    public UISprite[] _itemGradeStars;
    public UILabel _label_ItemTooltip;

    public Animation _effectAnimation;
    public GameObject _makeEffectObj;
    public GameObject _dlgObj;

    public UILabel _txtKeepMaterial;
    public UILabel _txtMakeMaterial;
    public UILabel _txtMakeRate;
    public UILabel _txtBtnCancle;
    public UILabel _txtBtnMakeItem;
    public UILabel _texBtnEquipSuit;
    public UILabel _itemTooltip;
    public UILabel _makeItemTooltip;
    public UILabel _staticLabel_basicAbility;
    public UILabel _staticLabel_extraAbility;

    public GameObject _makeEffectMateriel;

    public GameObject _successObj;
    public GameObject _failObj;
    public Animation _successAnimation;
    public GameObject _successOKButton;
    public GameObject _successInventoryButton;
    public UILabel _staticLabel_successOK;   
    public UILabel _staticLabel_successInventory;
    public UILabel _staticLabel_failOK;
    public UISprite _itemIcon;
    public UILabel _itemName;

    public GameObject _eventObj;
    public UILabel _eventRateLabel;

    /// <summary>
    /// Effect slots are filled one after another for the materials a recipe uses, unlike the fixed
    /// count slots.
    /// </summary>
    public GameObject[] _materialEffects;
    public UISprite[] _materialEffectIcons;

    public GameObject _btnSetItem;
    public GameObject _positionSetItem;
    public GameObject _lackGemMakeItemObj;
    public UILabel   _lackGemCount;

    /// <summary>
    /// Total material points missing across all five materials for the quantity last checked; Show
    /// and CalculateItemLackCnt rebuild it and checkMakeItemEnough prices it.
    /// </summary>
    int makeAllItemLackCnt = 0;
    /// <summary>
    /// Gem price of the current shortfall, written only by checkMakeItemEnough and only when the
    /// shortfall is positive.
    /// </summary>
    int makeAllItemDiamondCnt = 0;
    /// <summary>
    /// Latest single-make reply; PlayResult reads its quality and item id directly, so it must be
    /// assigned before that coroutine starts.
    /// </summary>
    S2C_MakeItem  makeItem = null;
    S2C_MakeItemBatch makeItembatch = null;
    public UITable _grade;
    public GameObject[] _starObj;
    public UILabel _labelGrade;
    
    public Animation MakeObjAnimation;
    public UILabel StaticLabel_MakeAgainBtn;
    public UIButton MakeAgainBtn;

    public GameObject _objMakeSpecialItem;
    public UISprite _spriteSpecialItem;
    public UILabel _labelSpecialItemCount;
    public UILabel _labelSpecialMakeTooltip;
    public UILabel _labelSpecialName;

    // 神器相关
    public GameObject ObjGodMake;
    public UILabel[]  StaticGodMakeLabel;
    public UISprite[] SpriteGodMaterial;
    public UILabel LabelGodCurConsumeCount1;
    public UILabel LabelGodLeftCount1;
    public UILabel LabelGodCurConsumeCount2;
    public UILabel LabelGodLeftCount2;

    public UISprite[] SpritesGodEquip;
    public UILabel[]  LabelsGodGrade;
    public UILabel[]  LabelsGodEnchant;
    public GameObject[] ObjGodGrade;

    public GameObject ObjNormalMaterial;
    public GameObject ObjNormalOptionalMaterial;

    public MakeGodItemSelectUI GodMakeSelectUI;

    public UILabel[] LabelMaterialCount;
    /// <summary>
    /// Equipment chosen as god-item material; created in Start, filled by the selector or
    /// AutoSelectGodPut, and read at indexes 0 to 2 when a make is sent.
    /// </summary>
    List<ItemInfo> m_GodSelectItem;
    /// <summary>
    /// True when either god material is missing or below the recipe's required count; set by
    /// SetGodMaterial and checked again before sending.
    /// </summary>
    private bool b_IsGodMaterialLock;

    /// <summary>
    /// Quantity used for the shortfall calculation, the inventory checks and the batch packet;
    /// SetItemLabel usually writes it, while AddCount and SetMaxCount also store the
    /// material-limited upper bound in it.
    /// </summary>
    public int itemCounts = 1;
    /// <summary>
    /// Quantity shown while stepping with the add, subtract and slider controls; SetItemLabel
    /// copies it into itemCounts.
    /// </summary>
    public int itemCounts1 = 1;
    /// <summary>
    /// Chooses what OnClickChosseMakeItem runs: the batch send when true, the single make
    /// otherwise; ShowTenCreatWin sets it and OnMakeItemOKClick clears it.
    /// </summary>
    public bool batch = false;
    public UISprite[] item_icons;
    public UILabel batchTitle;
    public UILabel batchMax;
    public UILabel batchOk;
    public UILabel batchCancel;
    public UILabel batchMin;
    public UILabel batchCountLa;
    public UILabel batchAgain;
    public UILabel batchTipsMax;
    public UILabel _txtMakeItemEten;

    /// <summary>
    /// Set whenever a make packet is built; PlayResult uses it to bind the make-again button to
    /// either the special or the normal handler.
    /// </summary>
    bool isSpecialMake = false;
    bool b_IsAgain = false;

    public GameObject tenCreatWin;
    public UIButton tenBut;
    public UILabel itemCountsLabel;
    public UISlider sliderValue;

    /// <summary>
    /// Only the first instance becomes Instance and is hidden at once, so the dialog starts closed.
    /// Calling Hide here works because Hide checks m_GodSelectItem for null, and Start has not
    /// created that list yet.
    /// </summary>
    private void Awake() { 
		if (Instance == null) { 
			Instance = this;
			Hide(); 
		}
	}

	// Use this for initialization
	void Start () {
        // Replies for single and batch makes arrive on separate packet types, each with its own
        // handler.
        PacketManager.Instance.AddPacket(PacketType.Town_Object_Make, Recv_S2C_MakeItem);
        PacketManager.Instance.AddPacket(PacketType.Town_Object_MakeBatch, Recv_S2C_MakeItemBatch);
        Localization();

        // 神器
        m_GodSelectItem = new List<ItemInfo>();
        InitBatchLabel();
	}
    /// <summary>
    /// Batch quantity bounds: max comes from the global table and min is fixed at 1; the slider
    /// maps a quantity as quantity / max.
    /// </summary>
    int max;
    int min;
    void InitBatchLabel() {
        max = GlobalTable.GetNote("MassProduction_MakeMax");
        min = 1;
        batchTitle.text = InGameMessageTable.GetPropertyFromLanguage("MassProduction_Name");
        batchMax.text = InGameMessageTable.GetPropertyFromLanguage("MassProduction_Max");
        batchMin.text = InGameMessageTable.GetPropertyFromLanguage("MassProduction_Min");
        batchCountLa.text = InGameMessageTable.GetPropertyFromLanguage("MassProduction_Number");
        batchOk.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        batchCancel.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
        // The tips text is a format string whose placeholder receives max.
        batchTipsMax.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("MassProduction_Tips"),max);
    }

    /// <summary>
    /// Fills static labels from the language table. The first few keep their old text when the
    /// label is absent or the lookup is empty; the rest are assigned without checks.
    /// </summary>
    void Localization() {
        string tempString;

        tempString = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_ReserveMaterial");
		if ( _txtKeepMaterial != null && !string.IsNullOrEmpty( tempString ) )
		{
			_txtKeepMaterial.text = tempString;
		}

        tempString = InGameMessageTable.GetPropertyFromLanguage("_txtMakeItemDlgMaterial");
        if (_txtMakeMaterial != null && !string.IsNullOrEmpty(tempString)) {
			_txtMakeMaterial.text = tempString;
		}

		tempString = InGameMessageTable.GetPropertyFromLanguage("_txtMakeItemDlgRate");
		if ( _txtMakeRate != null && !string.IsNullOrEmpty( tempString ) )
		{
			_txtMakeRate.text = tempString;
		}

        tempString = InGameMessageTable.GetPropertyFromLanguage("Cancel");
        if (_txtBtnCancle != null && !string.IsNullOrEmpty(tempString)) {
            _txtBtnCancle.text = tempString;
        }

        tempString = InGameMessageTable.GetPropertyFromLanguage("EquipSuit");
        if (_texBtnEquipSuit != null && !string.IsNullOrEmpty(tempString)) {
            _texBtnEquipSuit.text = tempString;
        }

        tempString = InGameMessageTable.GetPropertyFromLanguage("SpecialMakeItem");
        if (_objMakeSpecialItem != null && !string.IsNullOrEmpty(tempString))
        {
            // The special-make caption sits on a child found by name, so renaming that child
            // breaks this lookup.
            _objMakeSpecialItem.transform.FindChild("StaticLabel_MakeItem").GetComponent<UILabel>().text = tempString; ;
        }

        _staticLabel_basicAbility.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_BasicAbility");
        _staticLabel_extraAbility.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_ExtraAbility");
        _staticLabel_successOK.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _staticLabel_successInventory.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIEquipTopinfo");
        _staticLabel_failOK.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        StaticLabel_MakeAgainBtn.text = InGameMessageTable.GetPropertyFromLanguage("MakeAgain");
        _txtMakeItemEten.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Make_Item_eTen");

        // Keys map by position onto StaticGodMakeLabel, so that array needs at least five entries
        // in this order.
        string[] tips = new string[] { "_txtMakeItemDlgMaterial", "GodForing_Tips1", "GodForing_Tips2", "GodForing_Tips5", "_staticLabel_ReserveMaterial" };
        for (int i = 0; i < tips.Length; i++)
        {
            StaticGodMakeLabel[i].text = InGameMessageTable.GetPropertyFromLanguage(tips[i]);
        }
    }

	/// <summary>
	/// 제작하려는 데이터의 상세 정보를 보여줍니다.
	/// TownObjectInfo의 tableData.MakeItem 데이터가 전해집니다.
	/// 제작 버튼 처리
	/// </summary>
	/// <param name="data"></param>
	public void Show(MakeItemTableData data, bool isMake)
	{
        b_IsAgain = false;

        UpdateUI();
		gameObject.SetActive(true);

        _dlgObj.SetActive(true);
        _makeEffectObj.SetActive(false);
        _successObj.SetActive(false);
        _failObj.SetActive(false);
		_data = data;
        // Zeroed before SetMaterial adds each material's shortfall. A god recipe skips
        // SetMaterial, so its shortfall stays zero and counts as enough.
        makeAllItemLackCnt = 0;
        makeAllItemDiamondCnt = 0;

        // Buttons go back to Normal for every recipe here; SetGodMaterial runs afterwards and
        // disables them again when god materials are short, so this order matters.
        _makeOkButton.SetState(UIButtonColor.State.Normal, true);
        _makeOkButton.collider.enabled = true;
        tenBut.SetState(UIButtonColor.State.Normal, true);
        tenBut.collider.enabled = true;

        // A nonzero GodItemID1 marks a god-item recipe, which replaces the normal material panels
        // with the god material panel.
        if (data.GodItemID1 == 0)
        {
            ObjGodMake.SetActive(false);
            ObjNormalMaterial.SetActive(true);
            ObjNormalOptionalMaterial.SetActive(true);
            SetMaterial();
        }
        else
        {
            SetGodMaterial();
        }

        // Special make needs SpecialItemNum of the special item in the inventory, and a missing
        // stack counts as 0. When short, the button is greyed and disabled and the count is shown
        // in red markup; holding 2 of 5 shows a red 2/5.
        if (data.SpecialID != 0)
        {
            _labelSpecialItemCount.gameObject.SetActive(true);
            ItemInfo tempInfo = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == data.SpecialItemID);
            _labelSpecialName.text = ItemTable.GetProperty(data.SpecialItemID).Name;
            int specialItemCount = tempInfo == null ? 0 : tempInfo.stack_count;
            if (specialItemCount < data.SpecialItemNum)
            {
                _labelSpecialItemCount.text = string.Format("[ff0000]{0}/{1}[-]",specialItemCount, data.SpecialItemNum);
                _objMakeSpecialItem.GetComponent<UIButton>().enabled = false;
                _objMakeSpecialItem.GetComponent<UIButton>().defaultColor = Color.gray;
            }
            else
            {
                _objMakeSpecialItem.GetComponent<UIButton>().enabled = true;
                _objMakeSpecialItem.GetComponent<UIButton>().defaultColor = Color.white;
                _labelSpecialItemCount.text = string.Format("{0}/{1}", specialItemCount, data.SpecialItemNum);
            }
            _spriteSpecialItem.spriteName = ItemTable.GetProperty(_data.SpecialItemID).IconID;
            _labelSpecialMakeTooltip.text = InGameMessageTable.GetPropertyFromLanguage("SpecialMakeTip1");
            _labelSpecialMakeTooltip.gameObject.transform.localPosition = new Vector3(0, -70);
        }
        else
        {
            _objMakeSpecialItem.GetComponent<UIButton>().enabled = false;
            _objMakeSpecialItem.GetComponent<UIButton>().defaultColor = Color.gray;
            _labelSpecialItemCount.gameObject.SetActive(false);
            _labelSpecialMakeTooltip.text = InGameMessageTable.GetPropertyFromLanguage("SpecialMakeTip2");
            _labelSpecialMakeTooltip.gameObject.transform.localPosition = Vector3.zero;
        }
        // checkMakeItemEnough prices the shortfall for one item here. If anything is missing, the
        // caption moves from the make button onto the lack-gem overlay.
        if (checkMakeItemEnough() == false)
        {
            _lackGemMakeItemObj.SetActive(true);

            _lackGemCount.text = string.Format(
                InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Make"));
            _txtBtnMakeItem.text = "";
        }
        else
        {
            _txtBtnMakeItem.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Make");
            _lackGemMakeItemObj.SetActive(false);
        }

        ItemTableData tableData = ItemTable.GetProperty(data.MakeItemID);

		if (tableData != null) {
            // Items flagged with AtlasType draw from the plus atlas and the rest from the main
            // item atlas; the result icons use the same rule.
            _sprite_ItemIcon.atlas = tableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
            _sprite_ItemIcon.spriteName = tableData.IconID;
            // Attribute items get a background sprite and a fixed 70 by 70 icon. Other items take
            // the background's size, and only attribute items show the explain button.
            if (tableData.ItemType == ItemTypeEnum.kAttribute)
            {
                _sprite_ElementBackIcon.gameObject.SetActive(true);
                _sprite_ElementBackIcon.spriteName = tableData.IconBackID;
                _sprite_ItemIcon.width = 70;
                _sprite_ItemIcon.height = 70;
                AttributeExplainButton.gameObject.SetActive(true);
            }
            else
            {
                _sprite_ElementBackIcon.gameObject.SetActive(false);
                _sprite_ItemIcon.width = _sprite_ElementBackIcon.width;
                _sprite_ItemIcon.height = _sprite_ElementBackIcon.height;
                AttributeExplainButton.gameObject.SetActive(false);
            }

            _label_ItemName.text		= tableData.Name;
			// Stars up to the item's grade are shown, so grade 3 lights stars 0 to 2.
			for( int i=0; i<_itemGradeStars.Length; ++i ) {
				if( i < tableData.Grade ){
					_itemGradeStars[i].gameObject.SetActive(true);
				} else {
					_itemGradeStars[i].gameObject.SetActive(false);
				}
			}

            if (data.TownObjectType == TownObjectTypeEnum.kMagic || data.TownObjectType == TownObjectTypeEnum.kTree)
            {
                tenBut.SetState(UIButtonColor.State.Normal, true);
                tenBut.collider.enabled = true;
            }

            // Buff recipes show the item tooltip in place of the grade row.
            if ( !(data.MakeType == MakeItemTypeEnum.kBuff) ) {
				_gradeObj.SetActive(true);
				_label_ItemTooltip.gameObject.SetActive(false);
			} else {
				_gradeObj.SetActive(false);
				_label_ItemTooltip.text = tableData.ToolTip;
				_label_ItemTooltip.gameObject.SetActive(true);
			}

            if (_btnSetItem != null) {
                if (tableData.SetID > 0) {
                    _btnSetItem.SetActive(true);
                } else {
                    _btnSetItem.SetActive(false);
                }
            }
        }
		
        // With isMake false, the level requirement is shown and every make button is hidden.
        if (isMake) {
            _label_lowMakeLevel.gameObject.SetActive(false);
            _makeOkButton.gameObject.SetActive(true);
            tenBut.gameObject.SetActive(true);
            _objMakeSpecialItem.SetActive(true);
            _makeCancelButton.gameObject.SetActive(false);
        } else {
            _label_lowMakeLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_lowMakeLevel"),data.MakeLevel);
            _label_lowMakeLevel.gameObject.SetActive(true);
            _makeOkButton.gameObject.SetActive(false);
            tenBut.gameObject.SetActive(false);
            _objMakeSpecialItem.SetActive(false);
            _makeCancelButton.gameObject.SetActive(false);
            _label_MakeItemRate.text = string.Format("{0}%", data.MakeRate_1/100);
        }
		// The rate tier depends on how far the town object's grade exceeds the recipe's MakeLevel,
		// capped at 3. A gap of zero or less uses BaseMakeRate.
		int different = TownObjectInfoUI.Instance._info.tableData.Grade - data.MakeLevel;
		if (different > 2) 
		{
			different = 3;
		}
		float makeratio = 0;
		if (different == 0)
		{
            makeratio = data.BaseMakeRate / 100.0f;
		}
		else if (different == 1)
		{
            makeratio = data.MakeRate_1 / 100.0f;

        }
		else if (different == 2)
		{
            makeratio = data.MakeRate_2 / 100.0f;

        }
        else if (different > 2)
		{
            makeratio = data.MakeRate_3 / 100.0f;

        }
		else
		{
            makeratio = data.BaseMakeRate / 100.0f;

        }
        // The rate is shown truncated to an int, and the bar is filled with the same value as a 0
        // to 1 fraction. A gap of 1 with MakeRate_1 of 7500 gives 75.0, shown as 75% with a fill
        // of 0.75.
        _label_MakeItemRate.text = string.Format("{0}%", (int)makeratio);

        _filledSprite_Rate.fillAmount = makeratio / 100;

        //이벤트 확률업
        if (UserInfo.Instance.IsActiveEvent(global::EventID.kMakeItemUp))
        {
            _eventObj.SetActive(true);
            if (makeratio >= 100)
            {
                _eventRateLabel.text = string.Format("+0%");
            }
            else if (different > 0)
            {
                if (UserInfo.Instance._eventList.make_item_up_rate[different] != 0)
                {
                    _eventRateLabel.text = string.Format("+{0}%", UserInfo.Instance._eventList.make_item_up_rate[different]);
                }
                else
                {
                    _eventRateLabel.text = string.Format("+0%");
                }
            }
            else
            {
                if (UserInfo.Instance._eventList.make_item_up_rate[0]!= 0)
                {
                    _eventRateLabel.text = string.Format("+{0}%", UserInfo.Instance._eventList.make_item_up_rate[0]);
                }
                else
                {
                    _eventRateLabel.text = string.Format("+0%");
                }
            }
        }
        else
        {
            _eventObj.SetActive(false);
        }

		// The title joins the make-type name with the make caption.
		_label_Title.text = string.Format("{0} {1}", TownObjectInfoUI.GetMakeTypeString(data.MakeType),InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Make"));
        _itemTooltip.text = tableData.ToolTip;
        _makeItemTooltip.text = _data.ToolTip;

		// Switches the top bar to the dialog state; Hide only switches back when this state is
		// still current.
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMakeItemDlg);
	}

    /// <summary>
    /// Fills the five fixed material slots from the recipe's counts, compared against each town
    /// object's save_point. A short material is shown in red and its gap is added to
    /// makeAllItemLackCnt. Count labels keep fixed slots, but effect slots are packed:
    /// curActiveEffect advances only for materials that are used, so a recipe using only mineral
    /// and magic fills effect slots 0 and 1.
    /// </summary>
    void SetMaterial()
    {
        int curActiveEffect = 0;
        int curIconIndex = 0;
        // Effects left on by a previous recipe are turned off first, so only this recipe's
        // materials light up.
        if (_materialEffects != null)
        {
            for (int i = 0; i < _materialEffects.Length; ++i) {
                if (_materialEffects[i] != null && _materialEffects[i].activeSelf)
                    _materialEffects[i].SetActive(false);
            }
        }
        for (int i = 0; i < _materialEffectIcons.Length; ++i) {
            _materialEffectIcons[i].atlas = LinkObjects.Instance.GameUIAtlas;
        }

        // 목재
        if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kTree).save_point < _data.TreeCount ) {
            _materialCount[ 0 ].text = string.Format("x [ff0000]{0}[-]", _data.TreeCount);
            makeAllItemLackCnt += _data.TreeCount - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kTree).save_point;
        }
        else {
            _materialCount[ 0 ].text = string.Format("x {0}", _data.TreeCount);
        }

        curIconIndex = 0;
        // A zero count hides the slot. Otherwise an effect slot is taken only when all three
        // arrays reach that index and none of the entries is null.
        if( 0 < _data.TreeCount ) {
            _materialCount[curIconIndex].gameObject.SetActive(true);
            if (curActiveEffect < _materialEffects.Length && _materialEffects[curActiveEffect] != null
              && curActiveEffect < _materialEffectIcons.Length && _materialEffectIcons[curActiveEffect] != null
              && curIconIndex < _materialCountImgs.Length && _materialCountImgs[curIconIndex] != null) {
                _materialEffects[curActiveEffect].gameObject.SetActive(true);
                _materialEffectIcons[curActiveEffect].spriteName = _materialCountImgs[curIconIndex].spriteName;
                ++curActiveEffect;
            }
        } else {
            _materialCount[ curIconIndex ].gameObject.SetActive( false );
        }
        // 광물
        if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMine).save_point < _data.MineralCount ) {
            _materialCount[ 1 ].text = string.Format("x [ff0000]{0}[-]", _data.MineralCount);
            makeAllItemLackCnt += _data.MineralCount - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMine).save_point;
        }
        else {
            _materialCount[ 1 ].text = string.Format( "x {0}", _data.MineralCount);
        }

        curIconIndex = 1;
        if( 0 < _data.MineralCount ) {
            _materialCount[curIconIndex].gameObject.SetActive(true);
            if (curActiveEffect < _materialEffects.Length && _materialEffects[curActiveEffect] != null
              && curActiveEffect < _materialEffectIcons.Length && _materialEffectIcons[curActiveEffect] != null
              && curIconIndex < _materialCountImgs.Length && _materialCountImgs[curIconIndex] != null) {
                _materialEffects[curActiveEffect].gameObject.SetActive(true);
                _materialEffectIcons[curActiveEffect].spriteName = _materialCountImgs[curIconIndex].spriteName;
                ++curActiveEffect;
            }
        } else {
            _materialCount[curIconIndex].gameObject.SetActive(false);
        }

        // 가죽
        if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kSkin).save_point < _data.SkinCount ) {
            _materialCount[ 2 ].text = string.Format("x [ff0000]{0}[-]", _data.SkinCount);
            makeAllItemLackCnt += _data.SkinCount - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kSkin).save_point;
        }
        else {
            _materialCount[ 2 ].text = string.Format( "x {0}", _data.SkinCount);
        }

        curIconIndex = 2;
        if( 0 < _data.SkinCount ) {
            _materialCount[curIconIndex].gameObject.SetActive(true);
            if (curActiveEffect < _materialEffects.Length && _materialEffects[curActiveEffect] != null
              && curActiveEffect < _materialEffectIcons.Length && _materialEffectIcons[curActiveEffect] != null
              && curIconIndex < _materialCountImgs.Length && _materialCountImgs[curIconIndex] != null) {
                _materialEffects[curActiveEffect].gameObject.SetActive(true);
                _materialEffectIcons[curActiveEffect].spriteName = _materialCountImgs[curIconIndex].spriteName;
                ++curActiveEffect;
            }
        } else {
            _materialCount[curIconIndex].gameObject.SetActive(false);
        }

        // 마석
        if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMagic).save_point < _data.MagicCount ) {
            _materialCount[ 3 ].text = string.Format("x [ff0000]{0}[-]", _data.MagicCount);
            makeAllItemLackCnt += _data.MagicCount - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMagic).save_point;
        }
        else {
            _materialCount[ 3 ].text = string.Format( "x {0}", _data.MagicCount);
        }

        curIconIndex = 3;
        if( 0 < _data.MagicCount ) {
            _materialCount[curIconIndex].gameObject.SetActive(true);
            if (curActiveEffect < _materialEffects.Length && _materialEffects[curActiveEffect] != null
              && curActiveEffect < _materialEffectIcons.Length && _materialEffectIcons[curActiveEffect] != null
              && curIconIndex < _materialCountImgs.Length && _materialCountImgs[curIconIndex] != null) {
                _materialEffects[curActiveEffect].gameObject.SetActive(true);
                _materialEffectIcons[curActiveEffect].spriteName = _materialCountImgs[curIconIndex].spriteName;
                ++curActiveEffect;
            }
        } else {
            _materialCount[curIconIndex].gameObject.SetActive(false);
        }

        // 헤파이토스
        if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kForge).save_point < _data.PieceCount ) {
            _materialCount[ 4 ].text = string.Format("x [ff0000]{0}[-]", _data.PieceCount);
            makeAllItemLackCnt += _data.PieceCount - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kForge).save_point;
        }
        else {
            _materialCount[ 4 ].text = string.Format( "x {0}", _data.PieceCount);
        }

        curIconIndex = 4;
        if( 0 < _data.PieceCount ) {
            _materialCount[curIconIndex].gameObject.SetActive(true);
            if (curActiveEffect < _materialEffects.Length && _materialEffects[curActiveEffect] != null
              && curActiveEffect < _materialEffectIcons.Length && _materialEffectIcons[curActiveEffect] != null
              && curIconIndex < _materialCountImgs.Length && _materialCountImgs[curIconIndex] != null) {
                _materialEffects[curActiveEffect].gameObject.SetActive(true);
                _materialEffectIcons[curActiveEffect].spriteName = _materialCountImgs[curIconIndex].spriteName;
                ++curActiveEffect;
            }
        } else {
            _materialCount[curIconIndex].gameObject.SetActive(false);
        }

        // Re-lays out the table after labels were shown or hidden.
        _materialTable.Reposition();
    }


    /// <summary>
    /// Shows the god panel and reads both god material stacks from the inventory. If either stack
    /// is absent or short of GodItemNum1 or GodItemNum2, the lock is set and both make buttons are
    /// disabled.
    /// </summary>
    void SetGodMaterial()
    {
        ObjGodMake.SetActive(true);
        ObjNormalMaterial.SetActive(false);
        ObjNormalOptionalMaterial.SetActive(false);
        ResetGodItem();
        SpriteGodMaterial[0].spriteName = ItemTable.GetProperty(_data.GodItemID1).IconID;
        SpriteGodMaterial[1].spriteName = ItemTable.GetProperty(_data.GodItemID2).IconID;
        LabelGodCurConsumeCount1.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GodForing_Tips3"),_data.GodItemNum1);
        LabelGodCurConsumeCount2.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GodForing_Tips3"), _data.GodItemNum2);

        ItemInfo tempInfo = null;
        tempInfo = ItemInven.Instance.GetItem(_data.GodItemID1);
        LabelGodLeftCount1.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GodForing_Tips4"), tempInfo == null ? 0 : tempInfo.stack_count);
        b_IsGodMaterialLock = tempInfo == null ? true : tempInfo.stack_count < _data.GodItemNum1;
        tempInfo = ItemInven.Instance.GetItem(_data.GodItemID2);
        LabelGodLeftCount2.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GodForing_Tips4"), tempInfo == null ? 0 : tempInfo.stack_count);
        b_IsGodMaterialLock = b_IsGodMaterialLock || (tempInfo == null ? true : tempInfo.stack_count < _data.GodItemNum2);

        if (b_IsGodMaterialLock)
        {
            _makeOkButton.SetState(UIButtonColor.State.Disabled, true);
            _makeOkButton.collider.enabled = false;
            tenBut.SetState(UIButtonColor.State.Disabled, true);
            tenBut.collider.enabled = false;
        }
    }

    /// <summary>
    /// Clears the three god equipment slots; the three arrays need at least three entries.
    /// </summary>
    void ResetGodItem()
    {
        for (int i = 0; i < 3; i++)
		{
            SpritesGodEquip[i].spriteName = string.Empty;
            LabelsGodGrade[i].text = string.Empty;
            ObjGodGrade[i].SetActive(false);
        }
    }

	/// <summary>
	/// Also closes the batch window and drops any god-material selection, so reopening starts with
	/// nothing chosen.
	/// </summary>
	public void Hide() {
		if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kMakeItemDlg) {
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownObjectInfo);
		}
        gameObject.SetActive(false);
        ClosedWinTenCreate();
        if (m_GodSelectItem != null)
        {
            m_GodSelectItem.Clear();
        }
	}

	public void OnCloseButtonClick() {
		Hide();
	}

    /// <summary>
    /// Returns true when the make must be blocked, after showing the full-inventory message. With a
    /// capacity of 100, 99 used boxes and nAdd 1, 100 &lt;= 100 blocks.
    /// </summary>
    public bool CheckInventoryCount(int nAdd = 1) {
        if (UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount <= ItemInven.Instance.ItemBoxCount + nAdd) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelMakeItemInvenOver"));
            return true;
        }

        return false;
    }
    /// <summary>
    /// Returns true only when nothing is missing. Otherwise it stores a gem price in
    /// makeAllItemDiamondCnt as a side effect and returns false, so callers read that field after
    /// calling it. The price is tiered per missing point, and each tier starts where the previous
    /// one ends. For example, 60 missing costs 60/25 truncated plus 1, which is 3; 300 missing
    /// costs 200/20 plus 5, which is 15; 1000 missing costs 500/15 truncated plus 25, which is 58.
    /// </summary>
    bool checkMakeItemEnough()
    {
        if (makeAllItemLackCnt <= 0)
        {
            return true;
        }
        else
        {
            if (makeAllItemLackCnt <= 100)
            {
                makeAllItemDiamondCnt = (int)(makeAllItemLackCnt / 25f) + 1;
            }
            else if (makeAllItemLackCnt <= 500)
            {
                makeAllItemDiamondCnt = (int)((makeAllItemLackCnt - 100) / 20f) + 5;
            }
            else if (makeAllItemLackCnt <= 2000)
            {
                makeAllItemDiamondCnt = (int)((makeAllItemLackCnt - 500) / 15f) + 25;
            }
            else if (makeAllItemLackCnt <= 5000)
            {
                makeAllItemDiamondCnt = (int)((makeAllItemLackCnt - 2000) / 10f) + 125;
            }
            else
            {
                makeAllItemDiamondCnt = (int)((makeAllItemLackCnt - 5000) / 8f) + 425;
            }
        }
        return false;
    }

    /// <summary>
    /// Waits one frame, then either asks the player to buy gems, passing this object and the name
    /// BuyDiamond to the message box, or sends the make with spendGem true and refreshes user info.
    /// </summary>
    IEnumerator checkMakeItemDiamondEnough()
    {
        yield return 2;
        if (UserInfo.Instance.UserInfoData.gem < makeAllItemDiamondCnt)
        {
            MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"),
                    gameObject, "BuyDiamond");
        }
        else
        {
            sendMakeItem(true);
            UserInfo.Instance.SendUserInfo(false);
        }
    }

    /// <summary>
    /// Moves the top bar to the shop state and opens the jewel tab; the dialog is hidden only when
    /// the shop exists.
    /// </summary>
    void BuyDiamond()
    {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMakeItemShop);
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Single make. It checks inventory room for non-buff items, then prices the shortfall for
    /// exactly one item. A shortfall only shows a message: either the gem request with BuyDiamond,
    /// or the consume tip with the gem count. Nothing is sent with gems from here. God recipes also
    /// need three selected items and no material lock.
    /// </summary>
    public void OnMakeItemOKClick() {
        batch = false;
        if (_data.MakeType != MakeItemTypeEnum.kBuff && CheckInventoryCount(1))
            return;
        // Reset to one so that CalculateItemLackCnt does not reuse a batch quantity.
        itemCounts = min;
        CalculateItemLackCnt();
        if (checkMakeItemEnough() == false)
        {
            if (UserInfo.Instance.UserInfoData.gem < makeAllItemDiamondCnt)
            {
                MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"),
                        gameObject, "BuyDiamond", InGameSystemMessage.GetPropertyFromLanguage("Ok"));
            }
            else 
			{
                MessageBoxUI.Instance.PushMessageBox(
                    string.Format(InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip"), makeAllItemDiamondCnt));
            }
        }
        else
        {
            if (_data.GodItemID1 != 0)
            {
                if( m_GodSelectItem.Count < 3)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GodForing_Error1"));
                    return;
                }
                if (b_IsGodMaterialLock)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip"));
                    return;
                }
            }
            sendMakeItem(false);            
        }
    }

    /// <summary>
    /// Special make relies on the shortfall last computed by Show or CalculateItemLackCnt, since it
    /// does not recompute it. With nothing missing, it asks for confirmation and ConfirmSpecialItem
    /// runs from the box; otherwise ConfirmSpecialItem runs at once to show the shortage message.
    /// </summary>
    public void OnMakeSpecialItemClick()
    {
        if (_data.MakeType != MakeItemTypeEnum.kBuff && CheckInventoryCount(1)) return;
        if (!CheckMakeSpecialItemEnough())
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip"));
            return;
        }

        if (checkMakeItemEnough())
        {
            MessageBoxUI.Instance.PushMessageBox(
                string.Format(
                    InGameMessageTable.GetPropertyFromLanguage("SpecialMake"), 
                    _data.SpecialItemNum),gameObject,"ConfirmSpecialItem");
        }
        else
        {
            ConfirmSpecialItem();
        }
        b_IsAgain = true;
    }

    /// <summary>
    /// Shows the same shortage messages as the single make, or sends the special make when nothing
    /// is missing.
    /// </summary>
    void ConfirmSpecialItem()
    {
        if (checkMakeItemEnough() == false)
        {
            if (UserInfo.Instance.UserInfoData.gem < makeAllItemDiamondCnt)
            {
                MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"),
                        gameObject, "BuyDiamond", InGameSystemMessage.GetPropertyFromLanguage("Ok"));
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(
                    string.Format(InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip"), makeAllItemDiamondCnt));
            }
        }
        else
        {
            SendMakeSpecialItem(false);
        }
    }

    /// <summary>
    /// isSpecial follows the recipe's SpecialID and is mirrored in isSpecialMake for the make-again
    /// binding. The tutorial flag is raised while the tutorial waits for a make action.
    /// </summary>
    public void SendMakeSpecialItem(bool spendGem = false)
    {
        C2S_MakeItem data = new C2S_MakeItem();
        CPacket msg = new CPacket();
        data.immediate_make = spendGem;
        data.make_item_table_id = _data.ID;
        data.isTutorial = false;
        isSpecialMake = data.isSpecial = (_data.SpecialID != 0) ? true : false;
        if (TutorialUI.Instance != null && TutorialUI.Instance.ActionEvent == TutorialUI.TutorialActionEventEnum.kMakeItem) {
            data.isTutorial = true;
        }
        if (TutorialUI.Instance && TutorialUI.Instance.ActionEvent == TutorialUI.TutorialActionEventEnum.kMakeItem) {
            data.isTutorial = true;
        }
        msg.AddBsonPacket(data, PacketType.Town_Object_Make);
        ClientSocket.Instance.SendPacketWaitRequest(msg);
    }

    /// <summary>
    /// A missing stack counts as zero, so any SpecialItemNum above zero fails.
    /// </summary>
    bool CheckMakeSpecialItemEnough()
    {
        ItemInfo tempInfo = ItemInven.Instance.ItemInvenData.item.Find(aInfo => aInfo.item_table_id == _data.SpecialItemID);
        int specialItemCount = tempInfo == null ? 0 : tempInfo.stack_count;
        if (specialItemCount < _data.SpecialItemNum) 
        {
            return false;
        }
        return true;
    }

    IEnumerator checkMakeSpecialItemDiamondEnough()
    {
        yield return 2;
        if (UserInfo.Instance.UserInfoData.gem < makeAllItemDiamondCnt)
        {
            MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"),
                    gameObject, "BuyDiamond");
        }
        else
        {
            SendMakeSpecialItem(true);
            UserInfo.Instance.SendUserInfo(false);
        }
    }

    /// <summary>
    /// Sends a normal make. For god recipes it copies the uids of the first three selected items,
    /// so the selection must hold at least three; OnMakeItemOKClick and SendQuestTen check this
    /// first.
    /// </summary>
    void sendMakeItem(bool spendGem = false)
    {
        C2S_MakeItem data = new C2S_MakeItem();
        CPacket msg = new CPacket();
        data.immediate_make = spendGem;
        data.make_item_table_id = _data.ID;
        data.isTutorial = false;
        isSpecialMake = data.isSpecial = false;
        if (TutorialUI.Instance != null && TutorialUI.Instance.ActionEvent == TutorialUI.TutorialActionEventEnum.kMakeItem) {
            data.isTutorial = true;
        }
        if (TutorialUI.Instance && TutorialUI.Instance.ActionEvent == TutorialUI.TutorialActionEventEnum.kMakeItem) {
            data.isTutorial = true;
        }
        if (_data.GodItemID1 != 0)
        {
            data.Itemuids = new int[3];
            for (int i = 0; i < 3; i++)
            {
                data.Itemuids[i] = m_GodSelectItem[i].uid;
            }
        }
        msg.AddBsonPacket(data, PacketType.Town_Object_Make);
        ClientSocket.Instance.SendPacketWaitRequest(msg);
    }

    /// <summary>
    /// Same as sendMakeItem, but on the batch packet type and with itemCounts as the quantity.
    /// </summary>
    void sendMakeItemBatch(bool spendGem = false)
    {
        C2S_MakeItemBatch data = new C2S_MakeItemBatch();
        CPacket msg = new CPacket();
        data.immediate_make = spendGem;
        data.make_item_table_id = _data.ID;
        data.isTutorial = false;
        data.itemCounts = itemCounts;
        isSpecialMake = data.isSpecial = false;
        if (TutorialUI.Instance != null && TutorialUI.Instance.ActionEvent == TutorialUI.TutorialActionEventEnum.kMakeItem)
        {
            data.isTutorial = true;
        }
        if (TutorialUI.Instance && TutorialUI.Instance.ActionEvent == TutorialUI.TutorialActionEventEnum.kMakeItem)
        {
            data.isTutorial = true;
        }
        if (_data.GodItemID1 != 0)
        {
            data.Itemuids = new int[3];
            for (int i = 0; i < 3; i++)
            {
                data.Itemuids[i] = m_GodSelectItem[i].uid;
            }
        }
        msg.AddBsonPacket(data, PacketType.Town_Object_MakeBatch);
        ClientSocket.Instance.SendPacketWaitRequest(msg);
    }

    /// <summary>
    /// Stores the reply in makeItem before starting PlayResult, which reads it. Success and fail
    /// play the result animation; other results show a message and close the dialog. Whatever the
    /// result, town objects are re-requested and the stored-point labels refreshed.
    /// </summary>
    public void Recv_S2C_MakeItem(CPacket packet)
    {
        ConnectUI.Instance.Hide();
		makeItem = packet.GetBsonPacket<S2C_MakeItem>();

		switch( (MakeItemResult)makeItem.result )
		{
		case MakeItemResult.kSuccess:
			StartCoroutine(PlayResult(true,makeItem.make_item_table_id));
			break;
		case MakeItemResult.kFail:
			StartCoroutine(PlayResult(false,makeItem.make_item_table_id));
			break;
		case MakeItemResult.kNotEnoughGem:
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("kAdvSecondGetItemNotEnoughRuby") );
			Hide();
			break;
		case MakeItemResult.kNotEnoughMaterials:
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip") );
			Hide();
			break;
		case MakeItemResult.kInvenOver:
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("LabelMakeItemInvenOver") );
			Hide();
			break;
		default:
			MessageBoxUI.Instance.PushMessageBox( string.Format("Error Code : {0}", makeItem.result) );
			Hide();
			break;
		}
		TownInfo.Instance.Send_C2S_Town_Object_Update();
        UpdateUI();
	}

    /// <summary>
    /// Same flow as the single reply; a success also requests a fresh item inventory.
    /// </summary>
    public void Recv_S2C_MakeItemBatch(CPacket packet)
    {
        ConnectUI.Instance.Hide();
        makeItembatch = packet.GetBsonPacket<S2C_MakeItemBatch>();
        switch ((MakeItemResult)makeItembatch.result)
        {
            case MakeItemResult.kSuccess:
                StartCoroutine(PlayResultBatch(true, makeItembatch.make_item_table_id,makeItembatch.qualitys));
                if (ItemInven.Instance != null)
                {
                    ItemInven.Instance.Send_C2S_Item_Inven(true);
                }
            break;
            case MakeItemResult.kFail:
                StartCoroutine(PlayResultBatch(false, makeItembatch.make_item_table_id, makeItembatch.qualitys));
            break;
            case MakeItemResult.kNotEnoughGem:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kAdvSecondGetItemNotEnoughRuby"));
                Hide();
            break;
            case MakeItemResult.kNotEnoughMaterials:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip"));
                Hide();
            break;
            case MakeItemResult.kInvenOver:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelMakeItemInvenOver"));
                Hide();
            break;
            default:
                MessageBoxUI.Instance.PushMessageBox(string.Format("Error Code : {0}", makeItembatch.result));
                Hide();
            break;
        }
        TownInfo.Instance.Send_C2S_Town_Object_Update();
        UpdateUI();
    }
    /// <summary>
    /// Hides every batch result icon and the single result icon before a new result is drawn.
    /// </summary>
    public void ResertItemsState()
    {
        for (int i = 0; i < item_icons.Length; i++)
        {
            item_icons[i].gameObject.SetActive(false);
        }
        _itemIcon.gameObject.SetActive(false);
    }
	/// <summary>
	/// Hides the dialog body, plays the make effect and polls it every 0.1 s. On success it fills
	/// the icon, waits for the result animation and only then shows the buttons, so they cannot be
	/// pressed mid-animation. Quality and item id come from the stored makeItem reply.
	/// </summary>
	IEnumerator PlayResult(bool success,int itemTableID)
	{
        ResertItemsState();
        _itemIcon.gameObject.SetActive(true);
        batchAgain.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("MassProduction_Again"), 1);
		_successObj.SetActive(false);
		_failObj.SetActive(false);
		_dlgObj.SetActive(false);
		_makeEffectObj.SetActive( true );
		_makeEffectMateriel.SetActive(true);

		_successOKButton.SetActive(false);
		MakeAgainBtn.gameObject.SetActive(false);
		_successInventoryButton.SetActive(false);
        MakeObjAnimation.Play();
		_effectAnimation.Play("fx_MakeItemDlg_A");
		// The grade row needs at least six children; all are hidden here and lit up to the item's
		// grade on success.
		for(int i=0;i<6;i++)
		{
			_grade.transform.GetChild(i).gameObject.SetActive(false); 
		}
        ItemInfo item = new ItemInfo();
        item.item_table_id = makeItem.make_item_table_id;
        item.quality = makeItem.quality;
        // Only accessories, weapons and armour show a grade label.
        if (item.tableData.ItemType == ItemTypeEnum.kAccessory
            || item.tableData.ItemType == ItemTypeEnum.kWeapon
            || item.tableData.ItemType == ItemTypeEnum.kArmor)
        {
            _labelGrade.gameObject.SetActive(true);
            _labelGrade.text = item.GetItemGradeToString();
        }
        else
        {
            _labelGrade.gameObject.SetActive(false);
        }

		while( _effectAnimation.IsPlaying("fx_MakeItemDlg_A") )
		{
			yield return new WaitForSeconds(0.1f);
		}

		_makeEffectMateriel.SetActive(false);

		if (success)
		{
			ItemTableData itemData = ItemTable.GetProperty(itemTableID);
			if (itemData != null)
			{
                _itemIcon.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _itemIcon.spriteName = itemData.IconID;
                _itemName.text = itemData.Name;
                _itemIcon.transform.FindChild("Card_Grade").GetComponent<UISprite>().spriteName = GetQualityGradeSpriteName(item.quality);
            }
			_successObj.SetActive( true );
			_failObj.SetActive( false );

			_successAnimation.Play("fx_MakeItemDlg_Result_A");
			
			while( _successAnimation.IsPlaying("fx_MakeItemDlg_Result_A") )
			{
				yield return new WaitForSeconds(0.1f);
			}

            // Make-again is offered only for non-god recipes. Its handlers are cleared and
            // rebound, so repeated results do not stack handlers.
            if (_data.GodItemID1 == 0)
            {
                MakeAgainBtn.gameObject.SetActive(true);
                MakeAgainBtn.onClick.Clear();
                if (isSpecialMake)
                {
                    EventDelegate eve = new EventDelegate(OnMakeSpecialItemClick);
                    MakeAgainBtn.onClick.Add(eve);
                }
                else
                {
                    EventDelegate eve = new EventDelegate(OnMakeItemOKClick);
                    MakeAgainBtn.onClick.Add(eve);
                }
            }
			_successOKButton.SetActive(true);
			_successInventoryButton.SetActive(true);
			for(int i=0;i<6;i++)
			{
				_grade.transform.GetChild(i).gameObject.SetActive(i<itemData.Grade); 
			}
			_grade.Reposition();
		}
		else
		{
			_successObj.SetActive( false );
			_failObj.SetActive( true );
		}
        // Runs on both paths, after the panel is shown.
        TownInfo.Instance.Send_C2S_TownInfoRecvCheck();
    }
    /// <summary>
    /// Batch result. A success with an empty quality array is shown as a fail. Each quality fills
    /// item_icons at the same index, so item_icons must be at least as long as qualitys. The icons
    /// are revealed only after the result animation ends.
    /// </summary>
    IEnumerator PlayResultBatch(bool success, int itemTableIDs, int[] qualitys)
    {
        ResertItemsState();
        batchAgain.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("MassProduction_Again"), itemCounts);
        _successObj.SetActive(false);
        _failObj.SetActive(false);
        _dlgObj.SetActive(false);
        _makeEffectObj.SetActive(true);
        _makeEffectMateriel.SetActive(true);

        _successOKButton.SetActive(false);
        MakeAgainBtn.gameObject.SetActive(false);
        _successInventoryButton.SetActive(false);
        MakeObjAnimation.Play();
        _effectAnimation.Play("fx_MakeItemDlg_A");
        while (_effectAnimation.IsPlaying("fx_MakeItemDlg_A"))
        {
            yield return new WaitForSeconds(0.1f);
        }
        _makeEffectMateriel.SetActive(false);

        if (success && qualitys.Length > 0)
        {
            if (_data.GodItemID1 == 0)
            {
                MakeAgainBtn.gameObject.SetActive(true);
                MakeAgainBtn.onClick.Clear();
                if (isSpecialMake)
                {
                    EventDelegate eve = new EventDelegate(OnMakeSpecialItemClick);
                    MakeAgainBtn.onClick.Add(eve);
                }
                else
                {
                    // Batch make-again goes through OnClickChosseMakeItem, which branches on
                    // batch.
                    EventDelegate eve = new EventDelegate(OnClickChosseMakeItem);
                    MakeAgainBtn.onClick.Add(eve);
                }
            }
            for (int i = 0; i < qualitys.Length; i++)
            {
                // Each icon's Grade child needs six star children.
                for (int j = 0; j < 6; j++)
                {
                    item_icons[i].transform.FindChild("Grade").transform.GetChild(j).gameObject.SetActive(false);
                }
                ItemInfo item = new ItemInfo();
                item.item_table_id = itemTableIDs;
                item.quality = qualitys[i];	

                GameObject gradeLabelObj = item_icons[i].transform.FindChild("Label_HeroEquipList_Popup_ItemGrade").gameObject;
                if (item.tableData.ItemType == ItemTypeEnum.kAccessory
                        || item.tableData.ItemType == ItemTypeEnum.kWeapon
                        || item.tableData.ItemType == ItemTypeEnum.kArmor)
                {
                    gradeLabelObj.SetActive(true);
                    gradeLabelObj.GetComponent<UILabel>().text = item.GetItemGradeToString();
                }
                else
                {
                    gradeLabelObj.SetActive(false);
                }

                ItemTableData itemData = ItemTable.GetProperty(itemTableIDs);
                if (itemData != null)
                {
                    item_icons[i].atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    item_icons[i].spriteName = itemData.IconID;
                    item_icons[i].transform.FindChild("Label_ItemName").GetComponent<UILabel>().text = itemData.Name;
                    item_icons[i].transform.FindChild("Card_Grade").GetComponent<UISprite>().spriteName = GetQualityGradeSpriteName(qualitys[i]);
                }
                _successObj.SetActive(true);
                _failObj.SetActive(false);
                _successOKButton.SetActive(true);
                _successInventoryButton.SetActive(true);
                for (int j = 0; j < 6; j++)
                {
                    item_icons[i].transform.FindChild("Grade").transform.GetChild(j).gameObject.SetActive(j < itemData.Grade);
                }
                item_icons[i].transform.FindChild("Grade").GetComponent<UITable>().Reposition();
            }
            // The result animation plays once for the whole batch, after all icons are filled.
            _successAnimation.Play("fx_MakeItemDlg_Result_A");
            while (_successAnimation.IsPlaying("fx_MakeItemDlg_Result_A"))
            {
                yield return new WaitForSeconds(0.1f);
            }
            for (int i = 0; i < qualitys.Length; i++)
            {
                item_icons[i].gameObject.SetActive(true);
            }
        }
        else
        {
            _successObj.SetActive(false);
            _failObj.SetActive(true);
        }
        TownInfo.Instance.Send_C2S_TownInfoRecvCheck();
    }

    /// <summary>
    /// Maps a make quality to an enchant-line index (1 to 3, 2 to 5, 3 to 2, 4 to 1, and 5 or
    /// anything else to 0), then reads the sprite name from the global entry ItemEnchantLine plus
    /// that index. Quality 3 reads ItemEnchantLine2; if that entry's note is null or empty, the
    /// fixed name ItemEnchantLine5 is used.
    /// </summary>
    public string GetQualityGradeSpriteName(int itemMakeQuality)
    {
        string result;
        int grade;
        switch (itemMakeQuality)
        {
            case 1:
                grade = 3;//b
                break;
            case 2:
                grade = 5;//w
                break;
            case 3:
                grade = 2;//g
                break;
            case 4:
                grade = 1;//y
                break;
            case 5:
                grade = 0;//p
                break;
            default:
                grade = 0;
                break;
        }
        GlobalTableData data = Table<GlobalTableData>.GetProperty("ItemEnchantLine"+grade);
        if (!string.IsNullOrEmpty(data.StringNote))
        {
            result = data.StringNote;
        }
        else
        {
            result = "ItemEnchantLine5";
        }
        return result;
    }

	/// <summary>
	/// 인벤토리로 이동 처리.
	/// </summary>
	public void GotoInventory() {
		// Requests a fresh hero inventory and restarts the wait by name. StopCoroutine with a
		// string only stops coroutines started with that string, which is why both calls use the
		// name.
		if (HeroInven.Instance != null && ItemInven.Instance != null) {
			HeroInven.Instance.Send_C2S_Hero_Inven(true);
			StopCoroutine("GotoInventoryAfterUpdate");
			StartCoroutine("GotoInventoryAfterUpdate");
		}
	}

	/// <summary>
	/// Polls every 0.1 s until both the hero and item inventories report IsUpdate. It then closes
	/// the achievement screen, this dialog and the town object info, and opens the town equip hero
	/// screen.
	/// </summary>
	IEnumerator GotoInventoryAfterUpdate() {
		while (true) {
            if (HeroInven.Instance.IsUpdate && ItemInven.Instance.IsUpdate) {
                break;
            }
			yield return new WaitForSeconds(0.1f);
		}
        if (AchievementUI.Instance != null && AchievementUI.Instance.gameObject.activeSelf)
        {
            AchievementUI.Instance.Hide();
        }
		Hide();
		TownObjectInfoUI.Instance.Hide();
		HeroUIManager.Instance.Show( HeroUIConst.ContentType.kTownEquip );
		yield break;
	}

	/// <summary>
	/// Shown while the set button is held, anchored at _positionSetItem; OnReleaseSetItem hides it
	/// again.
	/// </summary>
	public void OnPressSetItem() {
		if (CommonInfoUI.Instance != null && _data != null) {
			ItemTableData setItem = ItemTable.GetProperty(_data.MakeItemID);
			if (setItem != null && setItem.SetID > 0) {
				CommonInfoUI.Instance.Show(CommonInfoUI.StageTypeEnum.kSetItemInfo, setItem.SetID, _positionSetItem.transform.position);
			}
		}
	}

	public void OnReleaseSetItem() {
		if (CommonInfoUI.Instance != null) {
			CommonInfoUI.Instance.Hide();
		}
	}

    public void OnClickAttributeExplainButton()
    {
        ElementExplainUI.Instance.Show();
    }
    /// <summary>
    /// Bound to make-again after a batch result; batch decides whether to repeat the batch or a
    /// single make.
    /// </summary>
    public void OnClickChosseMakeItem()
    {
        if (batch)
            SendQuestTen();
        else
            OnMakeItemOKClick();
    }
    public void OnClickMakeItemAgainBtn()
    {
        OnMakeItemOKClick();
    }
	/// <summary>
	/// Recomputes the shortfall for itemCounts items: each material whose save_point is below its
	/// count times itemCounts adds the gap. Example: TreeCount 20, itemCounts 5 and 70 stored add
	/// 30, which checkMakeItemEnough prices at 2 gems.
	/// </summary>
	void CalculateItemLackCnt()
	{
		makeAllItemLackCnt = 0;
		if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kTree).save_point <  _data.TreeCount * itemCounts)
		{
			makeAllItemLackCnt += _data.TreeCount * itemCounts - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kTree).save_point;
		}
		if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMine).save_point  < _data.MineralCount * itemCounts)
		{
			makeAllItemLackCnt += _data.MineralCount * itemCounts - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMine).save_point;
		}
		if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kSkin).save_point  < _data.SkinCount * itemCounts)
		{
			makeAllItemLackCnt += _data.SkinCount * itemCounts - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kSkin).save_point;
		}
		if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMagic).save_point  < _data.MagicCount * itemCounts)
		{
			makeAllItemLackCnt += _data.MagicCount * itemCounts - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMagic).save_point;
		}
		if( TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kForge).save_point  < _data.PieceCount * itemCounts)
		{
			makeAllItemLackCnt += _data.PieceCount * itemCounts - TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kForge).save_point;
		}
    }
   
    
    #region Make God Item
    /// <summary>
    /// The confirm box appears only when an add makes the count exactly 3; its handler,
    /// ConfirmSelectGodMaterial, reopens the dialog.
    /// </summary>
    public void SelectGodMaterialItem(ItemInfo iteminfo, bool isadd)
    {
        if (isadd)
        {
            m_GodSelectItem.Add(iteminfo);
            if (m_GodSelectItem.Count == 3)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GodForing_Tips6"),gameObject,"ConfirmSelectGodMaterial");
            }
        }
        else
        {
            m_GodSelectItem.Remove(iteminfo);
        }
    }

    /// <summary>
    /// Returns 0 before Start has created the list.
    /// </summary>
    public int GetGodSelectItemCount
    {
        get
        {
            if (m_GodSelectItem != null)
            {
                return m_GodSelectItem.Count;
            }
            return 0;
        }
    }

    /// <summary>
    /// Reopens the dialog body that OnClickGodPutBtn hid, closes the selector and draws the
    /// selection.
    /// </summary>
    void ConfirmSelectGodMaterial()
    {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMakeItemDlg);
        gameObject.SetActive(true);
        _dlgObj.SetActive(true);
        GodMakeSelectUI.Hide();
        GodItemSelect();
    }

    /// <summary>
    /// Draws each selected item into god slot i and mirrors its icon into material count and effect
    /// slot i; slots exist for three items. The equipment sprite uses the main atlas when that
    /// atlas holds the icon and the plus atlas otherwise, while the effect icon always uses the
    /// main atlas.
    /// </summary>
    void GodItemSelect()
    {
        for (int i = 0; i < m_GodSelectItem.Count; i++)
        {
            ObjGodGrade[i].SetActive(true);
            if (LinkObjects.Instance.ItemAtlas.GetSprite(m_GodSelectItem[i].tableData.IconID) == null)
            {
                SpritesGodEquip[i].atlas = LinkObjects.Instance.ItemAtlasPlus;
            }
            else
            {
                SpritesGodEquip[i].atlas = LinkObjects.Instance.ItemAtlas;
            }
            SpritesGodEquip[i].spriteName = m_GodSelectItem[i].tableData.IconID;
            LabelsGodEnchant[i].text = m_GodSelectItem[i].GetItemGradeToString();
            // The enchant level is shown with a plus sign, so enchant 7 shows +7.
            LabelsGodGrade[i].text = string.Format("+{0}", m_GodSelectItem[i].enchant);

            // update main leaft info
            _materialCount[i].gameObject.SetActive(true);
            if (_materialEffects[i] != null && _materialEffectIcons[i] != null)
            {
                _materialEffects[i].gameObject.SetActive(true);
                _materialEffectIcons[i].atlas = LinkObjects.Instance.ItemAtlas;
                _materialEffectIcons[i].spriteName = m_GodSelectItem[i].tableData.IconID;
            }
        }
    }

    /// <summary>
    /// Starts a manual selection from scratch and hides the dialog body while the selector is open.
    /// </summary>
    public void OnClickGodPutBtn()
    {
        m_GodSelectItem.Clear();
        ResetGodItem();
        GodMakeSelectUI.Show(_data.MakeItemID);
        _dlgObj.SetActive(false);
    }

    public void OnClickGodPutAllBtn()
    {
        AutoSelectGodPut();
    }

    /// <summary>
    /// Keeps inventory items of the made item's type and grade with quality 2 or less, skipping
    /// GroupID 2 and equipped items. It sorts them by quality, highest first, and keeps the first
    /// three; for example, qualities 1, 2, 1, 2 keep 2, 2 and one 1. Fewer than three are kept as
    /// they are, and the make handlers then refuse until three are chosen. If none is found, a
    /// message is shown.
    /// </summary>
    void AutoSelectGodPut()
    {
        m_GodSelectItem.Clear();

        ItemInfo item = null;
        int itemCount = ItemInven.Instance.InfoLilsts.Count;
        ItemTableData tableData = ItemTable.GetProperty(_data.MakeItemID);
        for (int i = 0; i < itemCount; i++)
        {
            item = ItemInven.Instance.InfoLilsts.ElementAt(i).Value;
            if (item.tableData.ItemType != tableData.ItemType 
                || item.tableData.Grade != tableData.Grade
                || item.quality > 2)
            {
                continue;
            }
            // 귀속  
            if (item.tableData.GroupID == 2)
            {
                continue;
            }
            // ignore equiped
            if (0 < item.equipCharacter)
            {
                continue;
            }
            m_GodSelectItem.Add(item);
        }
        // List.Sort is not stable, so items of equal quality may come out in any order.
        m_GodSelectItem.Sort(delegate(ItemInfo x, ItemInfo y) { return sortByQuality(x, y); });
        if (m_GodSelectItem.Count > 3)
        {
            m_GodSelectItem.RemoveRange(3, m_GodSelectItem.Count-3);
            NativeDebug.LogError("remove all");
        }

        if (m_GodSelectItem.Count == 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NoSuitableEquip"));
        }
        GodItemSelect();
    }

    /// <summary>
    /// Comparator for descending grade, returning -1 when the first item has the higher grade.
    /// </summary>
    int sortByGrade(ItemInfo info1, ItemInfo info2)
    {
        if (info1.tableData.Grade > info2.tableData.Grade)
        {
            return -1;
        }
        else if (info1.tableData.Grade == info2.tableData.Grade)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Comparator for descending quality, with the same sign convention.
    /// </summary>
    int sortByQuality(ItemInfo info1, ItemInfo info2)
    {
        if (info1.quality > info2.quality)
        {
            return -1;
        }
        else if (info1.quality == info2.quality)
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    #endregion

    /// <summary>
    /// Writes each town object's save_point to LabelMaterialCount at the enum value minus one, for
    /// values from kTree up to 6, grouping thousands so that 12345 shows 12,345.
    /// </summary>
    public void UpdateUI()
    {
        for (TownObjectTypeEnum i = TownObjectTypeEnum.kTree; (int)i < 7; i++)
        {
            LabelMaterialCount[(int)i-1].text = TownInfo.Instance.GetTownObjectFromType(i).save_point.ToString("#,##0");
        }
    }
    /// <summary>
    /// Shows the first god material's tooltip only when the camera named UI Camera1 exists; the
    /// second icon's handler uses a different fixed position.
    /// </summary>
    public void OnClickGodMatrial1Icon()
    {
        ItemTableData iteminfo = ItemTable.GetProperty(_data.GodItemID1);
        if (iteminfo != null)
        {
            Camera cam = System.Array.Find(Camera.allCameras, (c) => c.name == "UI Camera1");
            if (cam != null)
            {
                CommonUI.Instance.ToolTip(iteminfo.Name, iteminfo.ToolTip, cam.name, new Vector3(575, 170, 0));
            }
        }
    }
    public void OnClickGodMatrial2Icon()
    {
        ItemTableData iteminfo = ItemTable.GetProperty(_data.GodItemID2);
        if (iteminfo != null)
        {
            Camera cam = System.Array.Find(Camera.allCameras, (c) => c.name == "UI Camera1");
            if (cam != null)
            {
                CommonUI.Instance.ToolTip(iteminfo.Name, iteminfo.ToolTip, cam.name, new Vector3(700, 170, 0));
            }
        }

    }

    /// <summary>
    /// Batch make. It recomputes the shortfall and inventory room for itemCounts items, then runs
    /// the same message and god checks as the single make before sending the batch packet. Shortage
    /// messages here pass no BuyDiamond handler.
    /// </summary>
    public void SendQuestTen()
    {
        CalculateItemLackCnt();
        if (_data.MakeType != MakeItemTypeEnum.kBuff && CheckInventoryCount( itemCounts))
        {
            return;
        }
        if (checkMakeItemEnough() == false)
        {
            if (UserInfo.Instance.UserInfoData.gem < makeAllItemDiamondCnt)
            {
                MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"));
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip"));
            }
        }
        else
        {
            if (_data.GodItemID1 != 0)
            {
                if (m_GodSelectItem.Count < 3)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GodForing_Error1"));
                    return;
                }
                if (b_IsGodMaterialLock)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip"));
                    return;
                }
            }
            NativeDebug.LogError("发送批量制作请求");
            sendMakeItemBatch(false);
        }
    }

    /// <summary>
    /// Batch counterpart of checkMakeItemDiamondEnough: one frame later it either requests gems or
    /// sends the batch with spendGem true.
    /// </summary>
    IEnumerator checkTenMakeItemDiamondEnough()
    {
        yield return 2;
        if (UserInfo.Instance.UserInfoData.gem < makeAllItemDiamondCnt)
        {
            MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"),
                    gameObject, "BuyDiamond");
        }
        else
        {
            NativeDebug.LogError("发送消耗钻石进行批量制作");
            sendMakeItemBatch(true);
            UserInfo.Instance.SendUserInfo(false);
        }
    }

    /// <summary>
    /// Gates the batch window on the last computed shortfall, normally Show's one-item check, then
    /// opens the window at the minimum quantity. The inventory check afterwards only shows a
    /// message and leaves the window open.
    /// </summary>
    public void ShowTenCreatWin()
    {
        if (checkMakeItemEnough() == false)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EquipMake_JewelConsumeTip"));
        }
        else
        {
            batch = true;
            tenCreatWin.SetActive(true);
            SetMinCount();
            if (CheckInventoryCount(itemCounts))
                return;
        }

    }

    public void ClosedWinTenCreate()
    {
        tenCreatWin.SetActive(false);
    }
    public void SetMinCount()
    {
        // The slider position is quantity over max, so min 1 with max 10 sits at 0.1.
        sliderValue.value = min / (float)max;
        SetItemLabel(min);
    }
    /// <summary>
    /// Derives the largest batch from the first material the recipe uses, checked in the order
    /// tree, magic, skin, mineral, forge, and ignores the others. 250 stored with TreeCount 20
    /// gives 12, which is then capped at max. If the recipe uses no material, itemCounts keeps its
    /// value.
    /// </summary>
    public void SetMaxCount()
    {
        if (_data.TreeCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kTree).save_point / _data.TreeCount);
        }
        else if (_data.MagicCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMagic).save_point / _data.MagicCount);
        }
        else if (_data.SkinCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kSkin).save_point / _data.SkinCount);
        }
        else if (_data.MineralCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMine).save_point / _data.MineralCount);
        }
        else if (_data.PieceCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kForge).save_point / _data.PieceCount);
        }
        if (itemCounts > max)
        {
            itemCounts = max;
        }
        sliderValue.value = itemCounts / (float)max;
        SetItemLabel(itemCounts);
    }
    /// <summary>
    /// Recomputes the same material bound into itemCounts, then steps itemCounts1 up by one while
    /// it is below that bound and below max. SetItemLabel then writes itemCounts1 back into
    /// itemCounts. Example: with a bound of 12 and max 10, itemCounts1 of 3 becomes 4.
    /// </summary>
    public void AddCount()
    {
        if (_data.TreeCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kTree).save_point / _data.TreeCount);
        }
        else if (_data.MagicCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMagic).save_point / _data.MagicCount);
        }
        else if (_data.SkinCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kSkin).save_point / _data.SkinCount);
        }
        else if (_data.MineralCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kMine).save_point / _data.MineralCount);
        }
        else if (_data.PieceCount > 0)
        {
            itemCounts = Mathf.FloorToInt((float)TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kForge).save_point / _data.PieceCount);
        }
        if (itemCounts1 < itemCounts && itemCounts1 < max)
        {
            itemCounts1 ++;
            SetItemLabel(itemCounts1);
            sliderValue.value = itemCounts1 / (float)max;
        }
        else
        {
            SetItemLabel(itemCounts1);
        }
    }
    /// <summary>
    /// Never goes below 1.
    /// </summary>
    public void SubtractCount()
    {
        if (itemCounts1 > 1)
        {
            itemCounts1--;
            sliderValue.value = itemCounts1 / (float)max;
            SetItemLabel(itemCounts1);
        }
    }
    /// <summary>
    /// Converts the slider back to a quantity, rounding up and clamping at min: max 10 at 0.33
    /// gives 4.
    /// </summary>
    public void SlierSetCout()
    {
        itemCounts1 = Mathf.CeilToInt(sliderValue.value * max);
        if (itemCounts1 < min)
        {
            itemCounts1 = min;
        }
        SetItemLabel(itemCounts1);
    }
    /// <summary>
    /// Copies the shown count into itemCounts, which the batch send and the batch checks read.
    /// </summary>
    public void SetItemLabel(int tempcount)
    {
        itemCounts = tempcount;
        itemCountsLabel.text = tempcount.ToString();
    }
}
