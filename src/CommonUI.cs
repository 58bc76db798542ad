/*
 * Runs one shared popup layer that shows results and info panels. These cover drawn heroes with a
 * 3D model, single and batched item or hero results, before and after views for hero evolution and
 * star-up, a box popup and tooltips. Each Display or ToolTip method fills the widgets of one child
 * stage and wires close buttons to a caller's method by name through NGUI event delegates. It then
 * calls SwitchState, which activates this object and that stage, spawns an effect and hides the
 * top info bar. Hide goes back through SwitchState with kCloseAll and restores whichever top info
 * bar was hidden. The spawned model, effect, pending effect kind and purchase caller persist in
 * fields between calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Single scene instance reached through Instance. Most inspector references are used by fixed
/// index or found by child name, so changing their order or names in the prefab changes what these
/// methods touch.
/// </summary>
public class CommonUI : MonoBehaviour
{
    /// <summary>
    /// Each value except kUnknown and kCloseAll selects a stage in SwitchState. kCharacterModel and
    /// kDrawCard share _stages[0]; then kToolTip uses 1, kDrawItem 2, kToolTipItem 3, kShopGold 4,
    /// kDrawHeroArray 5, kDrawItemArray 6, kHeroEvolution 7 and kHeroUpstar 8. kUnknown makes
    /// SwitchState do nothing, and kCloseAll deactivates every stage.
    /// </summary>
    public enum LocalState
    {
        kUnknown = 0,
        kCharacterModel = 1,
        kToolTip = 2,
        kDrawCard = 3,
        kDrawItem = 4,
        kToolTipItem = 5,
        kShopGold = 6,
        kDrawHeroArray = 7,
        kDrawItemArray = 8,
        kHeroEvolution = 9,
        kHeroUpstar = 10,

        kCloseAll = 11,
    }

    /// <summary>
    /// Values 1 to 5 name the effect TurnOnEffect spawns. The code also subtracts one from them to
    /// index arrays: kResultNomalEffect maps to slot 0, kResultDrawEffect to slot 1 and
    /// kResultItemEffect to slot 2 of _closeButtons, and the first two map to slots 0 and 1 of
    /// _effectPrefabs. kUnknown marks that no effect kind is pending.
    /// </summary>
    public enum LocalEnum
    {
        kPurchaseAgain = -1,
        kUnknown = 0,
        kResultNomalEffect = 1,
        kResultDrawEffect = 2,
        kResultItemEffect = 3,
        kResultHeroArrayEffect = 4,
        kResultItemArrayEffect = 5,
    }

    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject, so static callers reach
    /// this one component.
    /// </summary>
    public static CommonUI Instance = null;
    /// <summary>
    /// Last state SwitchState accepted. It is written only after a successful switch, so kUnknown
    /// and unsupported values leave it unchanged, and after Hide it holds kCloseAll.
    /// </summary>
    public CommonUI.LocalState _state = CommonUI.LocalState.kUnknown;
    /// <summary>
    /// Child panels indexed as listed on LocalState. SwitchState reads up to index 8 and Update
    /// reads index 6, so the array needs at least nine non-null entries in this order.
    /// </summary>
    public GameObject[] _stages = null;
    /// <summary>
    /// Turned on by every accepted SwitchState, kCloseAll included; here only TurnOffLight switches
    /// it off.
    /// </summary>
    public GameObject _lightObj = null;
    /// <summary>
    /// True only while TopInfoUI was hidden by TurnOffTopInfo and still has to be shown again by
    /// TurnOnTopInfo.
    /// </summary>
    bool _isTopInfo = false;

    /// <summary>
    /// These button and title labels are filled once from the message table in Start, and each one
    /// must be assigned in the scene.
    /// </summary>
    public UILabel _okButtonText = null;
    public UILabel _backTitleText = null;
    public UILabel _againButtonText = null;

    public UILabel _okButtonText2 = null;
    public UILabel _backTitleText2 = null;
    public UILabel _againButtonText2 = null;

    public UILabel _againButtonText3 = null;

    public UILabel _againButtonText4 = null;

    public UILabel _againButtonText5 = null;

    public UILabel _okButtonText3 = null;
    public UILabel _okButtonText4 = null;
    public UILabel _okButtonText5 = null;
    public UILabel _okButtonText6 = null;
    public UILabel _okButtonText7 = null;
    public UILabel _okButtonText8 = null;
    public UILabel _okButtonText9 = null;

    //state 1 ui
        private UITable _repositionTitleRoot = null;
        /// <summary>
        /// Parent for the character model that DisplayCharacterModel and DisplayHeroShopUI
        /// instantiate.
        /// </summary>
        public GameObject _modelPosition = null;
        public UITable _gradePostion = null;
        /// <summary>
        /// Star objects for the model view. The first grade entries are shown and the rest hidden,
        /// so grade 3 with five stars shows indexes 0 to 2.
        /// </summary>
        public GameObject[] _gradeObjs = null;
        public UILabel _modelName = null;
        public UILabel _modelTitle = null;
        public UITable _modelTitleRoot = null;
        /// <summary>
        /// Indexed with LocalEnum minus one, so at least three entries are needed. Each button's
        /// onClick list must already hold one delegate, because the code rewrites onClick[0]
        /// instead of adding one.
        /// </summary>
        public UIButton[] _closeButtons = null;
        /// <summary>
        /// Shown only for a ShopUI caller whose product direction is neither hero nor item.
        /// </summary>
        public UIButton _purchaseAgain = null;
        /// <summary>
        /// Slot 0 is the normal model effect; slot 1 serves the draw, single item, hero batch and
        /// item batch effects.
        /// </summary>
        public GameObject[] _effectPrefabs = null;
        public GameObject _s1EffectPosition = null;
        /// <summary>
        /// The one tracked effect instance. Display methods destroy it before building a new view
        /// and TurnOnEffect overwrites it, so only the latest effect is held here.
        /// </summary>
        private GameObject _effect = null;
        /// <summary>
        /// One-shot choice between kCharacterModel and kDrawCard. DisplayDrawCard sets it, and the
        /// next character display reads it and resets it to kUnknown.
        /// </summary>
        private LocalEnum _effectType = LocalEnum.kUnknown;
        /// <summary>
        /// Current model under _modelPosition. It is replaced only when a new prefab loads, so a
        /// failed load keeps the previous model on screen. TurnOnEffect searches it for its Bip001
        /// bone.
        /// </summary>
        private GameObject _modelObject = null;

        /// <summary>
        /// Instantiated as a child of each new effect, so the sound object is destroyed together
        /// with its effect.
        /// </summary>
        public GameObject _soundPrefabs = null;

        /// <summary>
        /// Caller remembered for OnClickPurchaseAgainButton, which casts it to ShopUI or DrawUI
        /// depending on DrawUI.Instance.isShow at click time.
        /// </summary>
        private MonoBehaviour _purchaseUI = null;

        public UISprite _s1PurchaseItemImage = null;
        public UILabel _s1PurchaseItemCount = null;

        /// <summary>
        /// Shown for grades above 4, so grade 5 and up get the extra particle; the item and stage 8
        /// and 9 particles follow the same rule.
        /// </summary>
        public GameObject _heroCardHighLvParticle = null;

    //state 2 ui
        public UISprite _toolTipBackSprite = null;
        /// <summary>
        /// Its x scale times the back sprite width gives the tooltip width used by ToolTip's right
        /// edge clamp.
        /// </summary>
        public GameObject _toolTipScaleObj = null;
        /// <summary>
        /// Index 0 holds the title and index 1 the explanation. ToolTip, OnClickToolTip and Hide
        /// act on them only when exactly two are assigned.
        /// </summary>
        public UILabel[] _toolTipLabels = null;
        /// <summary>
        /// Camera cached by ToolTip; it is searched again whenever it is null or the requested
        /// camera name differs.
        /// </summary>
        private Camera _mainCamera = null;

    //state 4 ui
        public UISprite _itemImage = null;
        /// <summary>
        /// Overlay sprite for fragment items: it gets the IconID of the hero row named by the
        /// item's OptionPoint[0], or an empty sprite name.
        /// </summary>
        public UISprite _itemImage2 = null;
        public UILabel _itemName = null;
        public UITable _gradePostion2 = null;
        public GameObject[] _gradeObjs2 = null;
        public GameObject _effectPosition = null;
        public UIButton _closeButtonItem = null;
        public UIButton _closeButtonItemCenter = null;
        public UIButton _purchaseAgainItem = null;
        public UISprite _s3PurchaseItemImage = null;
        public UILabel _s3PurchaseItemCount = null;
        /// <summary>
        /// Grade row for gear. The item display methods toggle its first six children by grade, so
        /// it needs at least six children.
        /// </summary>
        public UITable _grade3 = null;
        public GameObject _itemGrade3 = null;
        /// <summary>
        /// Moved to y -97 when a gear grade row is shown; SwitchState to kDrawItem hides it.
        /// </summary>
        public UILabel _materialItemCount = null;
        public GameObject _itemCardHighLvParticle = null;
        /// <summary>
        /// UICharacter added to the last model from DisplayCharacterModel or DisplayHeroShopUI, and
        /// TurnOnEffect plays its animations. The evolution and star-up methods use a local of the
        /// same name and leave this field alone.
        /// </summary>
        private UICharacter uiChr = null;
    //state 6 ui
        public UILabel _goldItemName = null;
        /// <summary>
        /// Receives the caller's handler in DisplayBox.
        /// </summary>
        public UIButton _boxCloseButton = null;
        public HeroUIEquipListPopup _s4ItemInfoPopup = null;

    //state 7 ui
        public UIButton _heroArrayCloseButton = null;
        /// <summary>
        /// One card per product in DisplayPackageHero, filled by index, so it must be at least as
        /// long as the product list.
        /// </summary>
        public HeroCard[] _heroCards = null;
        public UILabel _heroArrayLabelTitle = null;
        public UISprite _s6PurchaseItemImage = null;
        public UILabel _s6PurchaseItemCount = null;
        public GameObject _s6EffectPosition = null;

    //state 8 ui
        public UIButton _itemArrayCloseButton = null;
        public UILabel _itemArrayLabelTitle = null;
        public UISprite _s7PurchaseItemImage = null;
        public UILabel _s7PurchaseItemCount = null;
        public GameObject _s7EffectPosition = null;
        /// <summary>
        /// Batch item cards. Each needs a UISprite, a UILabel in its children, and children named
        /// ItemGrade and Grade; Grade carries a UITable that Update repositions every frame while
        /// stage 6 is active.
        /// </summary>
        public GameObject[] _itemCards = null;
        /// <summary>
        /// Per-card particle, used only for indexes inside this array.
        /// </summary>
        public GameObject[] _itemCardHighLvParticles = null;

    //state 9 ui
        public UIButton _s8CloseButton = null;
        public UILabel _s8ModelTitle = null;
        public UILabel _s8ModelName = null;
        public UITable _s8RepositionTitleRoot = null;
        public UISprite[] _s8GradeSprites = null;
        public UITable _s8GradeRepositionRoot = null;
        /// <summary>
        /// Shown instead of the grade row when the evolution view is for an awakened hero.
        /// </summary>
        public UITable _s8AwakeLevelRepositionRoot = null;
        private GameObject _s8BeforeModelObject = null;
        public GameObject _s8BeforeModelPosition = null;
        private GameObject _s8AfterModelObject = null;
        public GameObject _s8AfterModelPosition = null;
        public GameObject _s8HeroCardHighLvParticle = null;
        /// <summary>
        /// Must be exactly as long as the cardInfos passed to DisplayEvolutionCharacterModel, which
        /// otherwise does nothing.
        /// </summary>
        public HeroCard[] _s8HeroCards = null;
        public UISprite[] _s8AwakeHeroSprites = null;

    //state 10 ui
        public UIButton _s9CloseButton = null;
        public UILabel _s9ModelTitle = null;
        public UILabel _s9ModelName = null;
        public UITable _s9RepositionTitleRoot = null;
        public UISprite[] _s9GradeSprites = null;
        public UITable _s9GradeRepositionRoot = null;
        private GameObject _s9BeforeModelObject = null;
        public GameObject _s9BeforeModelPosition = null;
        private GameObject _s9AfterModelObject = null;
        public GameObject _s9AfterModelPosition = null;
        public GameObject _s9HeroCardHighLvParticle = null;
        /// <summary>
        /// Each card's parent object acts as a slot that is shown or hidden per selected hero in
        /// HeroUIStateUpStar.
        /// </summary>
        public HeroCard[] _s9HeroCards = null;
        /// <summary>
        /// One icon per HeroUIStateUpStar material, so it must be at least as long as that
        /// materials array.
        /// </summary>
        public UISprite[] _s9ItemIcons = null;
    
    public GameObject UseItemEffect = null;

    public UISprite HeroSpriteInSuipian = null;

    /// <summary>
    /// When true, OnClickCloseButton skips showing TopInfoUI. It is reset to false at the end of
    /// each OnClickCloseButton, so it covers one close only.
    /// </summary>
    public bool CloseCommonuiWithTopInfoui { get; set; }

    /// <summary>
    /// A duplicate component destroys its whole GameObject and returns before touching Instance, so
    /// the first instance stays registered.
    /// </summary>
    void Awake()
    {
        if (null != Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Unity calls Start once, before the first Update, so the labels are localized one time only.
    /// </summary>
    void Start()
    {
        Localization();
    }

    /// <summary>
    /// Fills nine OK labels, five again labels and two back titles, several of them sharing one
    /// key. An unassigned label throws a NullReferenceException here.
    /// </summary>
    void Localization()
    {
        _okButtonText.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _backTitleText.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_BackTitle_Text");
        _againButtonText.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_Again_Button");

        _okButtonText2.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_OK_Button2");
        _backTitleText2.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_BackTitle_Text2");
        _againButtonText2.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_Again_Button");

        _againButtonText3.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_Again_Button");

        _againButtonText4.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_Again_Button");
        
        _againButtonText5.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_Again_Button");

        _okButtonText3.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _okButtonText4.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _okButtonText5.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _okButtonText6.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _okButtonText7.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _okButtonText8.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _okButtonText9.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
    }

    /// <summary>
    /// Unity runs this only while the GameObject is active. While the item batch stage is shown,
    /// every card's Grade table is laid out again each frame, so star toggles made in
    /// DisplayPackageItem are applied within a frame.
    /// </summary>
    void Update()
    {
        if(_stages[6].gameObject.activeSelf == true)
        {
            for(int i = 0; i < _itemCards.Length; ++i)
            {
                _itemCards[i].transform.Find("Grade").GetComponent<UITable>().Reposition();
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the tooltip labels first. SwitchState(kCloseAll) then deactivates all stages and, if
    /// the shop is open, turns off its top info. After that the object is deactivated, and
    /// TurnOnTopInfo turns the shop bar or TopInfoUI back on.
    /// </summary>
    public void Hide()
    {
        if(_toolTipLabels.Length == 2)
        {
            if(_toolTipLabels[0] != null)
            {
                _toolTipLabels[0].text = string.Empty;
            }

            if(_toolTipLabels[1] != null)
            {
                _toolTipLabels[1].text = string.Empty;
            }
        }

        // kCloseAll still runs TurnOnLight and ShopTopInfoOff inside SwitchState; the
        // ShopTopInfoOff is undone by TurnOnTopInfo two lines below.
        SwitchState(CommonUI.LocalState.kCloseAll);
        this.gameObject.SetActive(false);
        TurnOnTopInfo();
    }

    /// <summary>
    /// Opening a state does not deactivate a stage that is already open: stages stay on together
    /// until kCloseAll. For kUnknown or a null _stages it returns without any change. Every
    /// accepted state turns the light on and the shop top info off before its own case runs.
    /// </summary>
    public void SwitchState(CommonUI.LocalState state)
    {
        if(CommonUI.LocalState.kUnknown != state)
        {
            if (null != _stages)
            {
                TurnOnLight();
                if(ShopUI.Instance != null && ShopUI.Instance.gameObject.activeSelf)
                {
                    ShopUI.Instance.ShopTopInfoOff();
                }

                switch (state)
                {

                    // kCharacterModel and kDrawCard use the same stage and differ only in the
                    // effect spawned. Both need _modelObject set, because TurnOnEffect searches it
                    // for the bone that places the effect.
                    case CommonUI.LocalState.kCharacterModel:
                        Show();
                        _stages[0].SetActive(true);
                        TurnOnEffect(LocalEnum.kResultNomalEffect);
                        WaitReposition();
                        TurnOffTopInfo();
                        break;
                    case CommonUI.LocalState.kToolTip:
                        Show();
                        _stages[1].SetActive(true);
                        break;
                    case CommonUI.LocalState.kDrawCard:
                        Show();
                        _stages[0].SetActive(true);
                        TurnOnEffect(LocalEnum.kResultDrawEffect);
                        WaitReposition();
                        TurnOffTopInfo();
                        break;
                    case CommonUI.LocalState.kDrawItem:
                        Show();
                        // The material count label is hidden each time the single item view opens,
                        // after displayItemSpecific may have moved it.
                        _materialItemCount.gameObject.SetActive(false);
                        _stages[2].SetActive(true);
                        TurnOnEffect(LocalEnum.kResultItemEffect);
                        WaitReposition2();
                        TurnOffTopInfo();
                        break;
                    case CommonUI.LocalState.kToolTipItem:
                        Show();
                        _stages[3].SetActive(true);
                        break;
                    case CommonUI.LocalState.kShopGold:
                        Show();
                        _stages[4].SetActive(true);
                        TurnOffTopInfo();
                        break;
                    case CommonUI.LocalState.kDrawHeroArray:
                        Show();
                        _stages[5].SetActive(true);
                        TurnOnEffect(LocalEnum.kResultHeroArrayEffect);
                        WaitReposition2();
                        TurnOffTopInfo();
                        break;
                    case CommonUI.LocalState.kDrawItemArray:
                        Show();
                        _stages[6].SetActive(true);
                        TurnOnEffect(LocalEnum.kResultItemArrayEffect);
                        WaitReposition2();
                        TurnOffTopInfo();
                        break;
                    case CommonUI.LocalState.kHeroEvolution:
                        Show();
                        _stages[7].SetActive(true);
                        TurnOffTopInfo();
                        // PlayAnimDelay receives the length in seconds of the stage's
                        // HeroEvolution_Appear clip, so the stage needs an Animation holding that
                        // clip.
                        FightRatioUI.Instance.PlayAnimDelay(_stages[7].GetComponent<Animation>().GetClip("HeroEvolution_Appear").length);
                        break;
                    case CommonUI.LocalState.kHeroUpstar:
                        Show();
                        _stages[8].SetActive(true);
                        TurnOffTopInfo();
                        FightRatioUI.Instance.PlayAnimDelay(_stages[8].GetComponent<Animation>().GetClip("HeroUpstar_Appear").length);
                        break;

                    default:
                        // Every other named state has its own case and kUnknown is filtered above,
                        // so only kCloseAll and values cast from outside the enum land here. The
                        // latter are logged and return before _state is written.
                        if(CommonUI.LocalState.kCloseAll == state)
                        {
                            if (null != _stages && 0 < _stages.Length)
                            {
                                for (int i = 0; i < _stages.Length; i++)
                                {
                                    // Entries must be non-null, and each active stage is switched
                                    // off.
                                    if (_stages[i].activeSelf)
                                    {
                                        _stages[i].SetActive(false);
                                    }
                                }
                            }
                        }
                        else
                        {
                            Debug.Log(string.Format("Not support type : [{0}]", state.ToString()));
                            return;
                        }
                        break;
                }

                _state = state;
            }
        }
    }

    /// <summary>
    /// Flags the title table and the grade star table for NGUI's next layout pass instead of laying
    /// them out now. The title root stays null until DisplayCharacterModel or DisplayHeroShopUI
    /// first assigns it, and until then only the star table is flagged.
    /// </summary>
    void WaitReposition()
    {
        if(_repositionTitleRoot != null)
        {
            _repositionTitleRoot.repositionNow = true;
        }

        _gradePostion.repositionNow = true;
    }

    /// <summary>
    /// Empty dataCode or name, or a grade of zero or less, makes the call do nothing. Otherwise it
    /// fills the title, the name and the stars, swaps in the model and opens the stage. Its close
    /// buttons call OnClickCloseButton on this component unless the overload below rewires them.
    /// </summary>
    public void DisplayCharacterModel(string dataCode, string title, string name, int grade)
    {
        if (false == string.IsNullOrEmpty(dataCode) && false == string.IsNullOrEmpty(name) && 0 < grade)
        {
            for (int index = 0; index < _closeButtons.Length; index++)
            {
                _closeButtons[index].gameObject.SetActive(true);
                // Rewrites the existing first delegate rather than adding one, so repeated calls
                // do not stack handlers.
                _closeButtons[index].onClick[0].target = this;
                _closeButtons[index].onClick[0].methodName = "OnClickCloseButton";
            }
            _modelTitle.text = title;
            // NGUI colour markup: the tag from HeroGradeColor opens the colour and [-] closes it
            // after the name.
            _modelName.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(grade), name);
            _repositionTitleRoot = _modelTitleRoot;

            int cnt = 0;
            for (int i = 0; i < _gradeObjs.Length; i++)
            {
                if (i < grade)
                {
                    _gradeObjs[i].SetActive(true);
                    ++cnt;
                }
                else
                {
                    _gradeObjs[i].SetActive(false);
                }
            }

            _purchaseAgain.gameObject.SetActive(false);
            // LocalEnum minus one gives close button slots 0, 1 and 2. Only slot 2 stays visible,
            // overriding the loop above that showed all of them.
            _closeButtons[(int)CommonUI.LocalEnum.kResultNomalEffect - 1].gameObject.SetActive(false);
            _closeButtons[(int)CommonUI.LocalEnum.kResultDrawEffect - 1].gameObject.SetActive(false);
            _closeButtons[(int)CommonUI.LocalEnum.kResultItemEffect - 1].gameObject.SetActive(true);

            // The prefab path is ResourceManager.CharacterPath() followed by dataCode. When
            // nothing loads, the old model, effect and uiChr remain.
            string fullPath = ResourceManager.CharacterPath() + dataCode;
            GameObject modelPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
            if (null != modelPrefab)
            {
                if (null != _modelObject)
                {
                    // DestroyImmediate removes the old model and effect before the new child is
                    // added in the same frame.
                    DestroyImmediate(_modelObject);
                }

                if (null != _effect)
                {
                    DestroyImmediate(_effect);
                }

                _modelObject = NGUITools.AddChild(_modelPosition.gameObject, modelPrefab);
                uiChr = _modelObject.AddComponent<UICharacter>();
                uiChr.SetParticleScale(200);
            }

            if(_heroCardHighLvParticle != null)
            {
                if(4 < grade)
                {
                    _heroCardHighLvParticle.SetActive(true);
                }
                else
                {
                    _heroCardHighLvParticle.SetActive(false);
                }
            }

            // kUnknown or a normal kind opens kCharacterModel with the normal effect, and a draw
            // kind set by DisplayDrawCard opens kDrawCard. Resetting afterwards means only the
            // display right after DisplayDrawCard is a draw.
            if (LocalEnum.kUnknown == _effectType || LocalEnum.kResultNomalEffect == _effectType)
            {
                SwitchState(CommonUI.LocalState.kCharacterModel);
            } 
            else
            {
                SwitchState(CommonUI.LocalState.kDrawCard);
            }
            _effectType = LocalEnum.kUnknown;
        }
    }

    /// <summary>
    /// Adds checks on the caller, then runs the basic display, which already opens the stage.
    /// Afterwards it points every close button's first delegate at function on ui, replacing
    /// OnClickCloseButton, and sets button visibility from who the caller is.
    /// </summary>
    public void DisplayCharacterModel(string dataCode, string title, string name, int grade, MonoBehaviour ui, string function)
    {
        if (false == string.IsNullOrEmpty(dataCode) && false == string.IsNullOrEmpty(name) && 0 < grade
            && null != ui && false == string.IsNullOrEmpty(function) && null != _closeButtons)
        {
            DisplayCharacterModel(dataCode, title, name, grade);
            for (int index = 0; index < _closeButtons.Length; index++)
            {
                _closeButtons[index].gameObject.SetActive(true);
                _closeButtons[index].onClick[0].target = ui;
                _closeButtons[index].onClick[0].methodName = function;
            }

            if (null != _purchaseAgain && null != _closeButtons[(int)CommonUI.LocalEnum.kResultNomalEffect - 1])
            {
                // Compares the caller GameObject's name. A caller named ShopUI is later cast to
                // ShopUI, so it must be that component type.
                if (ui.name == "ShopUI")
                {
                    // Hero and item direction products keep only close slot 2 and no
                    // purchase-again. Any other shop product shows slot 0 and the purchase-again
                    // button.
                    if (null != ShopUI.Instance && ShopUI.Instance._activeProductData.DirectionType == (int)ProductType.HERO)
                    {
                        _closeButtons[(int)CommonUI.LocalEnum.kResultNomalEffect - 1].gameObject.SetActive(false);
                        _closeButtons[(int)CommonUI.LocalEnum.kResultDrawEffect - 1].gameObject.SetActive(false);
                        _closeButtons[(int)CommonUI.LocalEnum.kResultItemEffect - 1].gameObject.SetActive(true);
                        _purchaseAgain.gameObject.SetActive(false);
                    }
									else if (null != ShopUI.Instance && ShopUI.Instance._activeProductData.DirectionType == (int)ProductType.ITEM)
                    {
                        _closeButtons[(int)CommonUI.LocalEnum.kResultNomalEffect - 1].gameObject.SetActive(false);
                        _closeButtons[(int)CommonUI.LocalEnum.kResultDrawEffect - 1].gameObject.SetActive(false);
                        _closeButtons[(int)CommonUI.LocalEnum.kResultItemEffect - 1].gameObject.SetActive(true);
                        _purchaseAgain.gameObject.SetActive(false);
                    }
                    else
                    {
                        _closeButtons[(int)CommonUI.LocalEnum.kResultNomalEffect - 1].gameObject.SetActive(true);
                        _closeButtons[(int)CommonUI.LocalEnum.kResultDrawEffect - 1].gameObject.SetActive(false);
                        _closeButtons[(int)CommonUI.LocalEnum.kResultItemEffect - 1].gameObject.SetActive(false);
                        _purchaseAgain.gameObject.SetActive(true);
                    }

                    StoreTableData productData = ((ShopUI)ui).GetActiveProduct();
                    if (null != productData && null != _s1PurchaseItemCount && null != _s1PurchaseItemImage)
                    {
                        _s1PurchaseItemImage.spriteName = productData.PriceItemIcon;
                        // The loop writes ContinuePluckCount on each miss. On the first event
                        // whose id matches the active product, it writes that event's
                        // continue_sale_count and stops. For example, with events A and B and
                        // active ID B, the text ends as B's count. With no events or no match, the
                        // text is ContinuePluckCount with format N0, which adds group separators
                        // for the current culture, such as 1,500.
                        if (ShopUI.Instance._prShopUI.normal_event.Length > 0)
                        {
                            for (int i = 0; i < ShopUI.Instance._prShopUI.normal_event.Length; i++)
                            {
                                if (ShopUI.Instance.GetActiveProduct().ID == ShopUI.Instance._prShopUI.normal_event[i].id)
                                {
                                    _s1PurchaseItemCount.text = ShopUI.Instance._prShopUI.normal_event[i].continue_sale_count.ToString();
                                    break;
                                }
                                else
                                {
                                    _s1PurchaseItemCount.text = productData.ContinuePluckCount.ToString("N0");
                                }
                            }
                        }
                        else
                        {
                            _s1PurchaseItemCount.text = productData.ContinuePluckCount.ToString("N0"); 
                        }
                    }

                    // Only the first ShopUI caller is remembered; later calls keep the earlier
                    // reference.
                    if(null == _purchaseUI)
                    {
                        _purchaseUI = ui;
                    }
                }
                else
                {
                    // Any caller not named ShopUI gets close slot 2 only and no purchase-again
                    // button.
                    _purchaseAgain.gameObject.SetActive(false);
                    _closeButtons[(int)CommonUI.LocalEnum.kResultNomalEffect - 1].gameObject.SetActive(false);
                    _closeButtons[(int)CommonUI.LocalEnum.kResultDrawEffect - 1].gameObject.SetActive(false);
                    _closeButtons[(int)CommonUI.LocalEnum.kResultItemEffect - 1].gameObject.SetActive(true);
                }
            }
        }
    }

    // effectType : kResultDrawEffect or kResultNomalEffect.
    public void DisplayDrawCard(string dataCode, string title, string name, int grade, MonoBehaviour ui, string function, CommonUI.LocalEnum effectType)
    {
        // _effectType is set only when these checks pass, and it is consumed by the basic
        // DisplayCharacterModel inside the overload. If the overload's own checks reject the call,
        // for example because _closeButtons is null, the kind stays pending until the next
        // character display.
        if (false == string.IsNullOrEmpty(dataCode) && false == string.IsNullOrEmpty(name) && 0 < grade
            && null != ui && false == string.IsNullOrEmpty(function) && CommonUI.LocalEnum.kUnknown != effectType)
        {
            _effectType = effectType;
            DisplayCharacterModel(dataCode, title, name, grade, ui, function);
        }
    }

    /// <summary>
    /// Hide has already run TurnOnTopInfo, which may have restored TopInfoUI. TopInfoUI is shown
    /// here only if it is still inactive, the one-close flag is false and the star-up screen is not
    /// showing. After DestroyImmediate the effect field compares equal to null through Unity's
    /// overloaded equality.
    /// </summary>
    public void OnClickCloseButton()
    {
        Hide();
        if (null != _effect)
        {
            DestroyImmediate(_effect);
        }
        if (!TopInfoUI.Instance.gameObject.activeSelf && !CloseCommonuiWithTopInfoui && !HeroUIStateUpStar.Instance.isShow)
        {
            TopInfoUI.Instance.Show();
        }

        // An equipment info panel that is open is closed through its OK handler as part of the
        // same close.
        if(null != HeroUIEquipInfo.Instance && HeroUIEquipInfo.Instance.gameObject.activeInHierarchy)
        {
            HeroUIEquipInfo.Instance.OnClickOkBtn();
        }

        CloseCommonuiWithTopInfoui = false;
    }

    /// <summary>
    /// Same as OnClickCloseButton but without showing TopInfoUI, notifying HeroUIEquipInfo or
    /// clearing the flag; Hide's own TurnOnTopInfo still runs. DisplayItemWithoutTopinfoui refers
    /// to it by name through a delegate.
    /// </summary>
    private void CloseButtonNoTopInfoui()
    {
        Hide();
        if (null != _effect)
        {
            DestroyImmediate(_effect);
        }
    }

    /// <summary>
    /// Runs the purchase again on the remembered caller with -1. The cast is chosen from
    /// DrawUI.Instance.isShow at click time, so _purchaseUI must be a DrawUI while DrawUI shows and
    /// a ShopUI otherwise, or the cast throws InvalidCastException.
    /// </summary>
    public void OnClickPurchaseAgainButton()
    {
        if (null != _purchaseUI)
        {
            if (false == DrawUI.Instance.isShow)
            {
                ((ShopUI)_purchaseUI).OnClickProduct(-1);
            }
            else
            {
                ((DrawUI)_purchaseUI).OnClickProduct(-1);
            }
        }
    }

    /// <summary>
    /// A call whose title or explanation matches the open tooltip closes it, so a second tap
    /// toggles it off. Otherwise it finds the named camera, opens the tooltip stage, fills the
    /// labels and places the stage under the given screen point. Without exactly two assigned
    /// labels the whole layer is hidden instead.
    /// </summary>
    public void ToolTip(string title, string explain, string cameraName, Vector3 position)
    {
        if(0 < _toolTipLabels.Length && _toolTipLabels.Length == 2 && 
            _toolTipLabels[0] != null && _toolTipLabels[1] != null)
        {
            // Either label matching is enough: the same title with a different explanation still
            // closes the tooltip.
            if((_toolTipLabels[0].text.Equals(title) || _toolTipLabels[1].text.Equals(explain)) 
                && this.gameObject.activeSelf)
            {
                OnClickToolTip();
            }
            else
            {
                // Array.Find returns null when no camera has that name, and then nothing is shown.
                if (null == _mainCamera || _mainCamera.name != cameraName)
                {
                    _mainCamera = Array.Find(Camera.allCameras, (cam) => { return cam.name == cameraName; });
                }

                if (null != _stages[1] && null != _mainCamera)
                {
                    // The stage is switched on before the text check, so an empty title or
                    // explanation still opens the tooltip with whatever the labels hold, and a log
                    // line is written.
                    SwitchState(CommonUI.LocalState.kToolTip);

                    if (false == string.IsNullOrEmpty(title) && false == string.IsNullOrEmpty(explain) && null != _toolTipLabels)
                    {
                        _toolTipLabels[0].text = title;
                        _toolTipLabels[1].text = explain;

                        int statesCnt = 1;
                        // The stage is first moved to the camera and its local position recorded,
                        // then moved to the world point under the screen position. The x
                        // difference between the two local positions is the tooltip centre's
                        // offset used below. The z of position is the distance from the camera
                        // that ScreenToWorldPoint uses.
                        _stages[statesCnt].transform.position = _mainCamera.transform.position;
                        Vector3 pos = _stages[statesCnt].transform.localPosition;
                        _stages[statesCnt].transform.position = _mainCamera.ScreenToWorldPoint(position);


                        if (null != _toolTipBackSprite && null != _toolTipScaleObj)
                        {
                            // lt is the tooltip's right edge in local units: half the back sprite
                            // width times the scale object's x scale, plus the centre offset, each
                            // truncated to int. Past 640 the excess is moved left. For example,
                            // width 400 at scale 1 gives 200, and an offset of 500 makes 700, so
                            // the stage shifts 60 left and its edge lands at 640.
                            int lt = (int)(_toolTipBackSprite.localSize.x * 0.5f * _toolTipScaleObj.transform.localScale.x) + (int)(_stages[statesCnt].transform.localPosition.x - pos.x);
                            if (640 < lt)
                            {
                                lt -= 640;
                                _stages[statesCnt].transform.localPosition = 
                                    new Vector3(_stages[statesCnt].transform.localPosition.x - lt, _stages[statesCnt].transform.localPosition.y, _stages[statesCnt].transform.localPosition.z);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log(string.Format("Empty String : title [{0}], explain [{1}]", title, explain));
                    }
                }
            }
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Clears the labels and then calls Hide, which clears them again and closes every stage, not
    /// just the tooltip.
    /// </summary>
    public void OnClickToolTip()
    {
        if(_toolTipLabels.Length == 2)
        {
            if(_toolTipLabels[0] != null)
            {
                _toolTipLabels[0].text = string.Empty;
            }

            if(_toolTipLabels[1] != null)
            {
                _toolTipLabels[1].text = string.Empty;
            }
        }
        
        Hide();
    }
    
    /// <summary>
    /// Called only from SwitchState. For model effects it finds the Bip001 bone under _modelObject
    /// and moves _s1EffectPosition to the bone's world x and y at z 0, or to (0, 0.2, 0) without a
    /// bone. The other kinds spawn slot 1 under their own anchor and are not repositioned.
    /// </summary>
    private void TurnOnEffect(LocalEnum effectType)
    {
        if(LocalEnum.kResultNomalEffect == effectType || LocalEnum.kResultDrawEffect == effectType)
        {
            Vector3 position;
            GameObject bipObject = SystemUtil.FindChild(_modelObject.transform, "Bip001");
            if (null != bipObject)
            {
                position = new Vector3(bipObject.transform.position.x, bipObject.transform.position.y, 0.0f);
            }
            else
            {
                position = new Vector3(0.0f, 0.2f, 0.0f);
            }
            if (LocalEnum.kResultNomalEffect == effectType)
            {
                if (null != _s1EffectPosition)
                {
                    // While ShopUI is open the normal effect is not spawned and _effect becomes
                    // null, so the positioning step below logs instead of moving the anchor.
                    if (null == ShopUI.Instance || false == ShopUI.Instance.gameObject.activeSelf)
                    {
                        _effect = NGUITools.AddChild(_s1EffectPosition, _effectPrefabs[(int)LocalEnum.kResultNomalEffect - 1]);
                    }
                    else
                    {
                        _effect = null;
                    }
                    
                    if (null != _soundPrefabs)
                    {
                        NGUITools.AddChild(_effect, _soundPrefabs);
                    }

                    if(null != uiChr)
                    {
                        // When PlayAnimation reports false for stand1, touch is played instead.
                        if(false == uiChr.PlayAnimation("stand1"))
                        {
                            uiChr.PlayAnimation("touch");
                        }
                    }
                }
            }
            else if (LocalEnum.kResultDrawEffect == effectType)
            {
                if(null != _s1EffectPosition)
                {
                    _effect = NGUITools.AddChild(_s1EffectPosition, _effectPrefabs[(int)LocalEnum.kResultDrawEffect - 1]);
                    if (null != _soundPrefabs)
                    {
                        NGUITools.AddChild(_effect, _soundPrefabs);
                    }

                    uiChr.PlayAnimation("stand1");
                }
            }
            else
            {
                Debug.Log(string.Format("Not support effect type : [{0}]", effectType.ToString()));
            }

            if (null != _effect)
            {
                _s1EffectPosition.transform.position = position;
            }
            else
            {
                Debug.Log("Not found character model's effect");
            }
        }
        else if (LocalEnum.kResultItemEffect == effectType)
        {
            // Item, hero batch and item batch effects all reuse slot 1 of _effectPrefabs at their
            // own stage's anchor.
            _effect = NGUITools.AddChild(_effectPosition, _effectPrefabs[(int)LocalEnum.kResultDrawEffect - 1]);

            if (null != _soundPrefabs)
            {
                NGUITools.AddChild(_effect, _soundPrefabs);
            }
        }
        else if (LocalEnum.kResultHeroArrayEffect == effectType)
        {
            _effect = NGUITools.AddChild(_s6EffectPosition, _effectPrefabs[(int)LocalEnum.kResultDrawEffect - 1]);

            if (null != _soundPrefabs)
            {
                NGUITools.AddChild(_effect, _soundPrefabs);
            }
        }
        else if (LocalEnum.kResultItemArrayEffect == effectType)
        {
            _effect = NGUITools.AddChild(_s7EffectPosition, _effectPrefabs[(int)LocalEnum.kResultDrawEffect - 1]);

            if (null != _soundPrefabs)
            {
                NGUITools.AddChild(_effect, _soundPrefabs);
            }
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, unlike the DestroyImmediate calls elsewhere.
    /// The field keeps its reference and reads as null only once the destroy has happened.
    /// </summary>
    public void TurnOffEffect()
    {
        if(null != _effect)
        {
            Destroy(_effect);
        }
    }

    /// <summary>
    /// Shows one item through displayItemSpecific, then appends an OnClickCloseButton delegate to
    /// _closeButtonItemCenter. The append happens even when displayItemSpecific returned early on
    /// empty input.
    /// </summary>
    public void DisplayItem(bool atlasType, string dataCode, string name, int grade, int quality = 0, int tableId = 0)
    {
        displayItemSpecific(atlasType, dataCode, name, grade, quality, tableId);

        EventDelegate onClick = new EventDelegate();
        onClick.target = this;
        onClick.methodName = "OnClickCloseButton";
        _closeButtonItemCenter.onClick.Add(onClick);
    }

    /// <summary>
    /// Same single item view with quality and table id left at 0, so no fragment overlay, and with
    /// a CloseButtonNoTopInfoui delegate appended to _closeButtonItemCenter.
    /// </summary>
    public void DisplayItemWithoutTopinfoui(string dataCode, string name, int grade)
    {
        displayItemSpecific(false, dataCode, name, grade);

        EventDelegate onClick = new EventDelegate();
        onClick.target = this;
        onClick.methodName = "CloseButtonNoTopInfoui";
        _closeButtonItemCenter.onClick.Add(onClick);
    }

    /// <summary>
    /// Needs a non-empty dataCode and name. The grade may be zero or less, in which case all stars
    /// are hidden. It fills the card, sets the buttons to the _closeButtonItemCenter layout, works
    /// out the gear grade row, appends OnClickCloseButton and finally opens kDrawItem, which spawns
    /// the item effect.
    /// </summary>
    private void displayItemSpecific(bool atlasType, string dataCode, string name, int grade, int quality = 0, int tableId = 0)
    {
        if (false == string.IsNullOrEmpty(dataCode) && false == string.IsNullOrEmpty(name))
        {
            if (null != _effect)
            {
                DestroyImmediate(_effect);
            }

            _itemName.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(grade), name);

            int cnt = 0;
            if (0 < grade)
            {
                for (int i = 0; i < _gradeObjs2.Length; i++)
                {
                    if (i < grade)
                    {
                        _gradeObjs2[i].SetActive(true);
                        ++cnt;
                    }
                    else
                    {
                        _gradeObjs2[i].SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _gradeObjs2.Length; i++)
                {
                    _gradeObjs2[i].SetActive(false);
                }
            }

            if(_itemCardHighLvParticle != null)
            {
                if(4 < grade)
                {
                    _itemCardHighLvParticle.SetActive(true);
                }
                else
                {
                    _itemCardHighLvParticle.SetActive(false);
                }
            }

            // A tableId of 0 reads no table row and clears the overlay. For fragment or hero
            // fragment items the overlay shows the icon of the hero row at OptionPoint[0].
            if (0 != tableId)
            {
                ItemTableData data = ItemTable.GetProperty(tableId);
                if (data.ItemType == ItemTypeEnum.kFragment || data.ItemType == ItemTypeEnum.kHeroFragment)
                {
                    HeroTableData Herodata = HeroTable.GetProperty(data.OptionPoint[0]);
                    _itemImage2.spriteName = Herodata.IconID;
                }
                else
                {
                    _itemImage2.spriteName = string.Empty;
                }
            }
            else
            {
                _itemImage2.spriteName = string.Empty;
            }

            // atlasType picks ItemAtlasPlus when true and ItemAtlas otherwise, and dataCode is the
            // sprite name inside that atlas.
            _itemImage.atlas = atlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
            _itemImage.spriteName = dataCode;
            _purchaseAgainItem.gameObject.SetActive(false);
            _closeButtonItem.gameObject.SetActive(false);
            _closeButtonItemCenter.gameObject.SetActive(true);
            // The ItemInfo is built only to read its table row and grade text. Gear (accessory,
            // weapon, armor) with a non-zero quality shows the grade row and its text; anything
            // else hides both.
            ItemInfo itemInfo = new ItemInfo();
            itemInfo.item_table_id = tableId;
            itemInfo.quality = quality;
            if(itemInfo.tableData.ItemType == ItemTypeEnum.kAccessory || 
               itemInfo.tableData.ItemType == ItemTypeEnum.kWeapon ||
               itemInfo.tableData.ItemType == ItemTypeEnum.kArmor)
            {
                if(0 != quality)
                {
                    _grade3.gameObject.SetActive(true);
                    _itemGrade3.SetActive(true);
                    _materialItemCount.transform.localPosition = new Vector3(0.0f, -97.0f, 0.0f);
                    _itemGrade3.GetComponent<UILabel>().text = itemInfo.GetItemGradeToString();
                }
                else
                {
                    _grade3.gameObject.SetActive(false);
                    _itemGrade3.SetActive(false);
                }
            }
            else
            {
                _grade3.gameObject.SetActive(false);
                _itemGrade3.SetActive(false);
            }

            // The first six children of _grade3 follow grade even when the row itself was hidden
            // above; grade 4 shows children 0 to 3. Reposition lays them out at once.
            for(int i = 0; i < 6; ++i)
            {
                _grade3.transform.GetChild(i).gameObject.SetActive((i < grade));
            }

            _grade3.Reposition();

            EventDelegate onClick = new EventDelegate();
            onClick.target = this;
            onClick.methodName = "OnClickCloseButton";
            _closeButtonItemCenter.onClick.Add(onClick);
            // SwitchState comes last, so the stage opens with every widget already filled. It also
            // hides _materialItemCount and spawns the slot 1 effect at _effectPosition.
            SwitchState(CommonUI.LocalState.kDrawItem);
        }
    }

    /// <summary>
    /// Shows the item, then adjusts the buttons for a ShopUI caller. Hero direction products keep
    /// only _closeButtonItemCenter; others show purchase-again and _closeButtonItem. Unlike the
    /// character path, _purchaseUI is replaced on every ShopUI call. Callers not named ShopUI keep
    /// the layout from DisplayItem and get no extra handler.
    /// </summary>
    public void DisplayItem(string dataCode, string name, int grade, MonoBehaviour ui, string function)
    {
        DisplayItem(false, dataCode, name, grade);

        if (null != _purchaseAgainItem && null != _closeButtonItem && null != ui)
        {
            if (ui.name == "ShopUI")
            {
                if (null != ShopUI.Instance && ShopUI.Instance._activeProductData.DirectionType == (int)ProductType.HERO)
                {
                    _purchaseAgainItem.gameObject.SetActive(false);

                    _closeButtonItem.gameObject.SetActive(false);
                    _closeButtonItemCenter.gameObject.SetActive(true);
                }
                else
                {
                    _purchaseAgainItem.gameObject.SetActive(true);

                    _closeButtonItem.gameObject.SetActive(true);
                    _closeButtonItemCenter.gameObject.SetActive(false);
                }
                _purchaseUI = ui;

                StoreTableData productData = ((ShopUI)ui).GetActiveProduct();

                if (null != productData && null != _s3PurchaseItemCount && null != _s3PurchaseItemImage)
                {

                    _s3PurchaseItemImage.spriteName = productData.PriceItemIcon;
                    if (ShopUI.Instance._prShopUI.normal_event.Length > 0)
                    {
                        for (int i = 0; i < ShopUI.Instance._prShopUI.normal_event.Length; i++)
                        {
                            if (ShopUI.Instance.GetActiveProduct().ID == ShopUI.Instance._prShopUI.normal_event[i].id)
                            {
                                _s3PurchaseItemCount.text = ShopUI.Instance._prShopUI.normal_event[i].continue_sale_count.ToString();
                                break;
                            }
                            else
                            {
                                _s3PurchaseItemCount.text = productData.ContinuePluckCount.ToString("N0");
                            }
                        }
                    }
                    else
                    {
                        _s3PurchaseItemCount.text = productData.ContinuePluckCount.ToString("N0");
                    }
                }

                // The caller's handler goes to whichever of the two close buttons ended up active,
                // checked in this order.
                EventDelegate onClick = new EventDelegate();
                onClick.target = ui;
                onClick.methodName = function;

                if (_closeButtonItem.gameObject.activeSelf)
                {
                    _closeButtonItem.onClick.Add(onClick);
                }
                else if (_closeButtonItemCenter.gameObject.activeSelf)
                {
                    _closeButtonItemCenter.onClick.Add(onClick);
                }
            }
        }
    }

    /// <summary>
    /// Single item variant where the caller passes the item type and quality directly. Stars in
    /// _gradeObjs2 are all hidden, and gear types get the grade row whatever the quality. The
    /// fragment overlay is found by looking the item up by its display name. Only the caller's
    /// handler is appended to _closeButtonItemCenter here.
    /// </summary>
    public void DisPlayForSerineBox(bool atlasType, string dataCode, string name, int grade, int quality, ItemTypeEnum type, MonoBehaviour ui, string function)
    {
        if (false == string.IsNullOrEmpty(dataCode) && false == string.IsNullOrEmpty(name))
        {
            if (null != _effect)
            {
                DestroyImmediate(_effect);
            }

            _itemName.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(grade), name);
            
            for (int i = 0; i < _gradeObjs2.Length; i++)
            {
                _gradeObjs2[i].SetActive(false);
            }

            if(_itemCardHighLvParticle != null)
            {
                if(4 < grade)
                {
                    _itemCardHighLvParticle.SetActive(true);
                }
                else
                {
                    _itemCardHighLvParticle.SetActive(false);
                }
            }

            ItemInfo itemInfo = new ItemInfo();
            itemInfo.quality = quality;
            if (ItemTypeEnum.kAccessory == type ||
                ItemTypeEnum.kWeapon == type ||
                ItemTypeEnum.kArmor == type)
            {
                _grade3.gameObject.SetActive(true);
                _itemGrade3.SetActive(true);
                _materialItemCount.transform.localPosition = new Vector3(0.0f, -97.0f, 0.0f);
                // itemInfo has only quality set, so the grade text depends on quality alone.
                _itemGrade3.GetComponent<UILabel>().text = itemInfo.GetItemGradeToString();
            }
            else
            {
                _grade3.gameObject.SetActive(false);
                _itemGrade3.SetActive(false);
            }

            // The _grade3 children still follow grade, even though every _gradeObjs2 star was
            // hidden above.
            for (int i = 0; i < 6; ++i)
            {
                _grade3.transform.GetChild(i).gameObject.SetActive((i < grade));
            }

            _grade3.Reposition();
            // The item row is looked up by name twice. OptionType[0] equal to kHERO_FRAGMENT turns
            // the overlay on with that hero's icon; otherwise the overlay object is deactivated.
            // This is the only path here that changes the overlay object's active state.
            if(ItemTable.GetPropertyFromName(name).OptionType[0] == OptionTypeEnum.kHERO_FRAGMENT)
            {
                _itemImage2.gameObject.SetActive(true);
                _itemImage2.spriteName = HeroTable.GetProperty(ItemTable.GetPropertyFromName(name).OptionPoint[0]).IconID;
            }
            else
            {
                _itemImage2.gameObject.SetActive(false);
            }

            _itemImage.atlas = atlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
            _itemImage.spriteName = dataCode;
            _purchaseAgainItem.gameObject.SetActive(false);
            _closeButtonItem.gameObject.SetActive(false);
            _closeButtonItemCenter.gameObject.SetActive(true);

            EventDelegate onClick = new EventDelegate();
            onClick.target = ui;
            onClick.methodName = function;
            _closeButtonItemCenter.onClick.Add(onClick);
            SwitchState(CommonUI.LocalState.kDrawItem);
        }
    }

    /// <summary>
    /// Flags the item star table for NGUI's next layout pass; the item, hero batch and item batch
    /// states call it.
    /// </summary>
    private void WaitReposition2()
    {
        _gradePostion2.repositionNow = true;
    }

    // 보관함 팝업용 UI
    public void DisplayBox(MonoBehaviour ui, string title, string function)
    {
        // A null ui leaves everything unchanged. Otherwise stage 4 opens before the title is set,
        // the single item stage's buttons are set to the _closeButtonItemCenter layout, and the
        // caller's handler is appended to _boxCloseButton.
        if(null != ui)
        {
            if (null != _effect)
            {
                DestroyImmediate(_effect);
            }

            SwitchState(CommonUI.LocalState.kShopGold);

            if (null != _goldItemName)
            {
                _goldItemName.text = title;
            }
            
            _purchaseAgainItem.gameObject.SetActive(false);
            _closeButtonItem.gameObject.SetActive(false);
            _closeButtonItemCenter.gameObject.SetActive(true);

            EventDelegate onClick = new EventDelegate();
            onClick.target = ui;
            onClick.methodName = function;
            _boxCloseButton.onClick.Add(onClick);
        }
    }

    /// <summary>
    /// Same model display as the basic DisplayCharacterModel, except that every close button and
    /// purchase-again are hidden and the high grade particle is left as it was. It also consumes a
    /// pending _effectType in the same way.
    /// </summary>
    public void DisplayHeroShopUI(string dataCode, string title, string name, int grade)
    {
        if (false == string.IsNullOrEmpty(dataCode) && false == string.IsNullOrEmpty(name) && 0 < grade)
        {
            for (int index = 0; index < _closeButtons.Length; index++)
            {
                _closeButtons[index].gameObject.SetActive(false);
            }

            _purchaseAgain.gameObject.SetActive(false);

            _modelTitle.text = title;
            _modelName.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(grade), name);
            _repositionTitleRoot = _modelTitleRoot;

            int cnt = 0;
            for (int i = 0; i < _gradeObjs.Length; i++)
            {
                if (i < grade)
                {
                    _gradeObjs[i].SetActive(true);
                    ++cnt;
                }
                else
                {
                    _gradeObjs[i].SetActive(false);
                }
            }

            string fullPath = ResourceManager.CharacterPath() + dataCode;
            GameObject modelPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
            if (null != modelPrefab)
            {
                if (null != _modelObject)
                {
                    DestroyImmediate(_modelObject);
                }

                if (null != _effect)
                {
                    DestroyImmediate(_effect);
                }

                _modelObject = NGUITools.AddChild(_modelPosition.gameObject, modelPrefab);
                uiChr = _modelObject.AddComponent<UICharacter>();
                uiChr.SetParticleScale(200);
            }
        
            if (LocalEnum.kUnknown == _effectType || LocalEnum.kResultNomalEffect == _effectType)
            {
                SwitchState(CommonUI.LocalState.kCharacterModel);
            } 
            else
            {
                SwitchState(CommonUI.LocalState.kDrawCard);
            }
            _effectType = LocalEnum.kUnknown;
        }
    }
    
    /// <summary>
    /// Shows heroes on the hero batch stage. If that stage is already active it is turned off and
    /// on, so its children get their Unity disable and enable callbacks again. items must not be
    /// longer than _heroCards. The price product comes from DrawUI while it shows and from ShopUI
    /// otherwise.
    /// </summary>
    public void DisplayPackageHero(MonoBehaviour ui, ShopProduct[] items, string function)
    {
        // On the single live instance, Instance._stages is the same array as _stages.
        if(Instance._stages[5].gameObject.activeSelf == true)
        {
            _stages[5].gameObject.SetActive(false);
            _stages[5].gameObject.SetActive(true);
        }
        else
        {
            _stages[5].gameObject.SetActive(true);
        }

        if (null != _effect)
        {
            DestroyImmediate(_effect);
        }

        _purchaseUI = ui;

        if (null != _heroArrayLabelTitle)
        {
            _heroArrayLabelTitle.text = InGameMessageTable.GetPropertyFromLanguage("ShopUIDrawArrayTitleHero");
        }

        // SwitchState also spawns the batch effect at _s6EffectPosition.
        SwitchState(CommonUI.LocalState.kDrawHeroArray);

        for(int i = 0; i < items.Length; ++i)
        {
            HeroTableData data = HeroTable.GetProperty(items[i].table_id);

            // Card i gets the hero row for items[i].table_id; cards past items.Length keep what
            // they showed before.
            _heroCards[i].SetShopUiData(data);
        }


        StoreTableData productData = null;
        if (DrawUI.Instance.isShow)
        {
            productData = ((DrawUI)ui).GetActiveProduct();
        }
        else
        {
            productData = ((ShopUI)ui).GetActiveProduct();
        }

        // Same event lookup as in DisplayCharacterModel. It always reads ShopUI.Instance's active
        // product and events, even when the product came from DrawUI.
        if (null != productData && null != _s6PurchaseItemCount && null != _s6PurchaseItemImage)
        {
            _s6PurchaseItemImage.spriteName = productData.PriceItemIcon;
            if (ShopUI.Instance._prShopUI.normal_event.Length > 0)
            {
                for (int i = 0; i < ShopUI.Instance._prShopUI.normal_event.Length; i++)
                {
                    if (ShopUI.Instance.GetActiveProduct().ID == ShopUI.Instance._prShopUI.normal_event[i].id)
                    {
                        _s6PurchaseItemCount.text = ShopUI.Instance._prShopUI.normal_event[i].continue_sale_count.ToString();
                        break;
                    }
                    else
                    {
                        _s6PurchaseItemCount.text = productData.ContinuePluckCount.ToString("N0");
                    }
                }
            }
            else
            {
                _s6PurchaseItemCount.text = productData.ContinuePluckCount.ToString("N0");  
            }
        }

        EventDelegate onClick = new EventDelegate();
        onClick.target = ui;
        onClick.methodName = function;
        _heroArrayCloseButton.onClick.Add(onClick);
    }

    /// <summary>
    /// A grade of zero is accepted. dataCode is both the sprite name and, through int.Parse, the
    /// item table id, so a non-numeric code throws FormatException. The atlas is not set, so
    /// _itemImage keeps the atlas of the previous display. Purchase-again and _closeButtonItem are
    /// hidden, OnClickCloseButton is appended to _closeButtonItem, and _closeButtonItemCenter is
    /// left as earlier calls set it.
    /// </summary>
    public void DisplayItemShopUI(string dataCode, string name, int grade)
    {
        if (false == string.IsNullOrEmpty(dataCode) && false == string.IsNullOrEmpty(name) && 0 <= grade)
        {
            if (null != _effect)
            {
                DestroyImmediate(_effect);
            }

            _itemName.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(grade), name);

            for (int i = 0; i < _gradeObjs2.Length; i++)
            {
                if (i < grade)
                {
                    _gradeObjs2[i].SetActive(true);
                }
                else
                {
                    _gradeObjs2[i].SetActive(false);
                }
            }

            if(_itemCardHighLvParticle != null)
            {
                if(4 < grade)
                {
                    _itemCardHighLvParticle.SetActive(true);
                }
                else
                {
                    _itemCardHighLvParticle.SetActive(false);
                }
            }

            ItemTableData ItemImage = ItemTable.GetProperty(int.Parse(dataCode));
            if (ItemImage.ItemType == ItemTypeEnum.kFragment || ItemImage.ItemType == ItemTypeEnum.kHeroFragment)
            {
                HeroTableData Herodata = HeroTable.GetProperty(ItemImage.OptionPoint[0]);
                _itemImage2.spriteName = Herodata.IconID;
            }
            else
            {
                _itemImage2.spriteName = string.Empty;
            }

            _itemImage.spriteName = dataCode;
            _purchaseAgainItem.gameObject.SetActive(false);
            _closeButtonItem.gameObject.SetActive(false);

            EventDelegate onClick = new EventDelegate();
            onClick.target = this;
            onClick.methodName = "OnClickCloseButton";
            _closeButtonItem.onClick.Add(onClick);
            SwitchState(CommonUI.LocalState.kDrawItem);
        }
    }
    
    /// <summary>
    /// Fills one item card per product with its sprite, coloured name, gear grade text, stars and
    /// high grade particle. It then sets the price row from the ShopUI caller and appends the
    /// caller's close handler. items must not be longer than _itemCards, and the stage restart
    /// works as in DisplayPackageHero.
    /// </summary>
    public void DisplayPackageItem(MonoBehaviour ui, ShopProduct[] items, string function)
    {
        if(Instance._stages[6].gameObject.activeSelf == true)
        {
            _stages[6].gameObject.SetActive(false);
            _stages[6].gameObject.SetActive(true);
        }
        else
        {
            _stages[6].gameObject.SetActive(true);
        }
        if (null != _effect)
        {
            DestroyImmediate(_effect);
        }

        if (null != _itemArrayLabelTitle)
        {
            _itemArrayLabelTitle.text = InGameMessageTable.GetPropertyFromLanguage("ShopUIDrawArrayTitleItem");
        }

        _purchaseUI = ui;

        SwitchState(CommonUI.LocalState.kDrawItemArray);
        List<Transform> tmpList = new List<Transform>();

        for(int i = 0; i < items.Length; ++i)
        {
            tmpList.Clear();
            ItemTableData data = ItemTable.GetProperty(items[i].table_id);

            _itemCards[i].GetComponent<UISprite>().atlas = data.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
            _itemCards[i].GetComponent<UISprite>().spriteName = data.IconID;
            _itemCards[i].GetComponentInChildren<UILabel>().text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(data.Grade), data.name);

            ItemInfo itemInfo = new ItemInfo();
            itemInfo.item_table_id = items[i].table_id;
            itemInfo.quality = items[i].quality;
            // For gear this toggles the single item stage's _grade3 and _itemGrade3 as well as
            // writing the card's own ItemGrade label. The last item in the loop decides the final
            // state of those two.
            if(ItemTypeEnum.kAccessory == itemInfo.tableData.ItemType ||
               ItemTypeEnum.kWeapon == itemInfo.tableData.ItemType ||
               ItemTypeEnum.kArmor == itemInfo.tableData.ItemType)
            {
                _grade3.gameObject.SetActive(true);
                _itemGrade3.SetActive(true);
                _materialItemCount.transform.localPosition = new Vector3(0.0f, -97.0f, 0.0f);
                _itemCards[i].transform.Find("ItemGrade").GetComponent<UILabel>().text = itemInfo.GetItemGradeToString();
            }
            else
            {
                _grade3.gameObject.SetActive(false);
                _itemGrade3.SetActive(false);
            }

            Transform itemGrade = _itemCards[i].transform.Find("Grade");

            // GetComponentsInChildren with true includes inactive objects and Grade itself. Every
            // one is activated, and those named Star are collected in hierarchy order. The first
            // data.Grade stars then stay on: grade 2 with five stars keeps Star 0 and 1 and hides
            // 2 to 4.
            for(int j = 0; j < itemGrade.GetComponentsInChildren<Transform>(true).Length; ++j)
            {
                if(false == itemGrade.GetComponentsInChildren<Transform>(true)[j].gameObject.activeSelf)
                {
                    itemGrade.GetComponentsInChildren<Transform>(true)[j].gameObject.SetActive(true);
                }

                if(itemGrade.GetComponentsInChildren<Transform>(true)[j].name == "Star")
                {
                    tmpList.Add(itemGrade.GetComponentsInChildren<Transform>(true)[j]);
                }
            }

            for (int j = 0; j < tmpList.Count; ++j)
            {
                if(j < data.Grade)
                {
                    tmpList[j].gameObject.SetActive(true);
                }
                else
                {
                    tmpList[j].gameObject.SetActive(false);
                }
            }

            itemGrade.GetComponent<UITable>().Reposition();
            // A particle is touched only for indexes inside _itemCardHighLvParticles, and it turns
            // on for grade 5 and up.
            if (i < _itemCardHighLvParticles.Length && data != null)
            {
                if(_itemCardHighLvParticles[i] != null && 4 < data.Grade)
                {
                    _itemCardHighLvParticles[i].SetActive(true);
                }
                else
                {
                    _itemCardHighLvParticles[i].SetActive(false);
                }
            }
        }

        // Unlike DisplayPackageHero, the price product here is always read from ui cast to ShopUI.
        StoreTableData productData = ((ShopUI)ui).GetActiveProduct();
        if (null != productData && null != _s7PurchaseItemCount && null != _s7PurchaseItemImage)
        {
            _s7PurchaseItemImage.spriteName = productData.PriceItemIcon;
            if (ShopUI.Instance._prShopUI.normal_event.Length > 0)
            {
                for (int i = 0; i < ShopUI.Instance._prShopUI.normal_event.Length; i++)
                {
                    if (ShopUI.Instance.GetActiveProduct().ID == ShopUI.Instance._prShopUI.normal_event[i].id)
                    {
                        _s7PurchaseItemCount.text = ShopUI.Instance._prShopUI.normal_event[i].continue_sale_count.ToString();
                        break;
                    }
                    else
                    {
                        _s7PurchaseItemCount.text = productData.ContinuePluckCount.ToString("N0");
                    }
                }
            }
            else
            {
                _s7PurchaseItemCount.text = productData.ContinuePluckCount.ToString("N0");
            }
        }

        EventDelegate onClick = new EventDelegate();
        onClick.target = ui;
        onClick.methodName = function;
        _itemArrayCloseButton.onClick.Add(onClick);
    }

    /// <summary>
    /// Builds the evolution before and after view on stage 7. Every string must be non-empty, grade
    /// positive, ui and _closeButtons non-null, and cardInfos exactly as long as _s8HeroCards, or
    /// nothing happens. The name colour comes from the active hero's Colour in HeroInven, not from
    /// grade.
    /// </summary>
    public void DisplayEvolutionCharacterModel(string beforeDataCode, string afterDataCode, string title, string name, int grade, 
        MonoBehaviour ui, string function, HeroInfo[] cardInfos, int breakLevel = -1, int awakelevel = 0)
    {
        if (false == string.IsNullOrEmpty(beforeDataCode) && false == string.IsNullOrEmpty(afterDataCode) 
            && false == string.IsNullOrEmpty(name) && 0 < grade
            && null != ui && false == string.IsNullOrEmpty(function) && null != _closeButtons 
            && null != cardInfos && null != _s8HeroCards && cardInfos.Length == _s8HeroCards.Length)
        {
            _s8ModelTitle.text = title;
            // A breakLevel of -1 means no break prefix. Otherwise the name becomes the colour tag,
            // BreakName, a dot, the name, then [-].
            if(-1 != breakLevel)
            {
                HeroBreakData tmpData = HeroBreakTable.GetHeroBreakDataByBreakLevel(breakLevel);

                _s8ModelName.text = string.Format("{0}{1}.{2}[-]", HeroGradeColor.GetHeroGradeColor(HeroInven.Instance.ActiveHero.tableData.Colour), tmpData.BreakName, name);
            }
            else
            {
                _s8ModelName.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(HeroInven.Instance.ActiveHero.tableData.Colour), name);
            }

            // The stage opens before the stars and models are set, and SwitchState also starts
            // FightRatioUI's delayed animation.
            SwitchState(CommonUI.LocalState.kHeroEvolution);

            // Awakened heroes show awakelevel awake sprites and hide the grade row; others show
            // grade stars and hide the awake row. For example, awakelevel 2 shows sprites 0 and 1.
            if(HeroUIStateEvolution.Instance.IsHeroAwake)
            {
                _s8AwakeLevelRepositionRoot.gameObject.SetActive(true);
                for(int i = 0; i < _s8AwakeHeroSprites.Length; ++i)
                {
                    if(i < awakelevel)
                    {
                        _s8AwakeHeroSprites[i].gameObject.SetActive(true); 
                    }
                    else
                    {
                        _s8AwakeHeroSprites[i].gameObject.SetActive(false);
                    }
                }
                _s8GradeRepositionRoot.gameObject.SetActive(false);
            }
            else
            {
                _s8GradeRepositionRoot.gameObject.SetActive(true);
                for(int i = 0; i < _s8GradeSprites.Length; ++i)
                {
                    if(i < grade)
                    {
                        _s8GradeSprites[i].gameObject.SetActive(true);
                    }
                    else
                    {
                        _s8GradeSprites[i].gameObject.SetActive(false);
                    }
                }
                _s8AwakeLevelRepositionRoot.gameObject.SetActive(false);
            }

            // Reposition lays the title out now, and repositionNow asks NGUI for one more pass on
            // its next update.
            _s8RepositionTitleRoot.Reposition(); 
            _s8RepositionTitleRoot.repositionNow = true;

            string fullPath = ResourceManager.CharacterPath() + beforeDataCode;
            GameObject modelPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
            // Local variable; the uiChr field keeps pointing at the last character display's
            // model.
            UICharacter uiChr = null;
            if (null != modelPrefab)
            {
                if (null != _s8BeforeModelObject)
                {
                    DestroyImmediate(_s8BeforeModelObject);
                }

                _s8BeforeModelObject = NGUITools.AddChild(_s8BeforeModelPosition, modelPrefab);
                uiChr = _s8BeforeModelObject.AddComponent<UICharacter>();
                uiChr.SetParticleScale(200);
            }

            fullPath = ResourceManager.CharacterPath() + afterDataCode;
            modelPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
            if (null != modelPrefab)
            {
                if (null != _s8AfterModelObject)
                {
                    DestroyImmediate(_s8AfterModelObject);
                }

                _s8AfterModelObject = NGUITools.AddChild(_s8AfterModelPosition, modelPrefab);
                uiChr = _s8AfterModelObject.AddComponent<UICharacter>();
                uiChr.SetParticleScale(200);
            }

            if(_s8HeroCardHighLvParticle != null)
            {
                if(4 < grade)
                {
                    _s8HeroCardHighLvParticle.SetActive(true);
                }
                else
                {
                    _s8HeroCardHighLvParticle.SetActive(false);
                }
            }

            // Cards are filled only when HeroInven exists. Each card gets its info and Grade minus
            // one stars, and the caller's cardInfos entry is then set to null, so this call
            // empties the array the caller passed in.
            if(HeroInven.Instance != null)
            {
                for(int i = 0; i < _s8HeroCards.Length; ++i)
                {
                    if(_s8HeroCards[i] != null && cardInfos[i] != null)
                    {
                        _s8HeroCards[i].UpdateCard(cardInfos[i]);
                        _s8HeroCards[i].SetGradeStar(cardInfos[i].tableData.Grade - 1);
                        if(false == _s8HeroCards[i].gameObject.activeSelf)
                        {
                            _s8HeroCards[i].gameObject.SetActive(true);
                        }
                        cardInfos[i] = null;
                    }
                }
            }
            else
            {
                for(int i = 0; i < _s8HeroCards.Length; ++i)
                {
                    if(_s8HeroCards[i] != null)
                    {
                        _s8HeroCards[i].gameObject.SetActive(false);
                    }
                }
            }

            // The close button needs two existing delegates. Slot 0 closes CommonUI and slot 1
            // calls the caller's function, and NGUI runs them in that order.
            _s8CloseButton.gameObject.SetActive(true);
            _s8CloseButton.onClick[0].target = this;
            _s8CloseButton.onClick[0].methodName = "OnClickCloseButton";
            _s8CloseButton.onClick[1].target = ui;
            _s8CloseButton.onClick[1].methodName = function;
        }
    }

    /// <summary>
    /// Star-up counterpart on stage 8 with the same string, grade and break rules. Hero cards and
    /// material icons come from HeroUIStateUpStar.Instance rather than from parameters. The first
    /// heroSelectedCount slots show the selected heroes and the remaining slots have their parent
    /// hidden.
    /// </summary>
    public void DisplayUpstarCharacterModel(string beforeDataCode, string afterDataCode, string title, string name, int grade, 
        MonoBehaviour ui, string function, int breakLevel = -1)
    {
        if(false == string.IsNullOrEmpty(beforeDataCode) && false == string.IsNullOrEmpty(afterDataCode) &&
           false == string.IsNullOrEmpty(name) && 0 < grade && 
           null != ui && false == string.IsNullOrEmpty(function) && null != _closeButtons &&
           null != _s8HeroCards)
        {
            _s9ModelTitle.text = title;
            if(-1 != breakLevel)
            {
                HeroBreakData tmpData = HeroBreakTable.GetHeroBreakDataByBreakLevel(breakLevel);

                _s9ModelName.text = string.Format("{0}{1}.{2}[-]", HeroGradeColor.GetHeroGradeColor(HeroInven.Instance.ActiveHero.tableData.Colour), tmpData.BreakName, name);
            }
            else
            {
                _s9ModelName.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(HeroInven.Instance.ActiveHero.tableData.Colour), name);
            }

            SwitchState(CommonUI.LocalState.kHeroUpstar);

            _s9GradeRepositionRoot.gameObject.SetActive(true);
            for(int i = 0; i < _s9GradeSprites.Length; ++i)
            {
                if(i < grade)
                {
                    _s9GradeSprites[i].gameObject.SetActive(true);
                }
                else
                {
                    _s9GradeSprites[i].gameObject.SetActive(false);
                }
            }

            _s9RepositionTitleRoot.Reposition(); 
            _s9RepositionTitleRoot.repositionNow = true;

            string fullPath = ResourceManager.CharacterPath() + beforeDataCode;
            GameObject modelPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
            UICharacter uiChr = null;
            if (null != modelPrefab)
            {
                if (null != _s9BeforeModelObject)
                {
                    DestroyImmediate(_s9BeforeModelObject);
                }

                _s9BeforeModelObject = NGUITools.AddChild(_s9BeforeModelPosition, modelPrefab);
                uiChr = _s9BeforeModelObject.AddComponent<UICharacter>();
                uiChr.SetParticleScale(200);
            }

            fullPath = ResourceManager.CharacterPath() + afterDataCode;
            modelPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(fullPath);
            if (null != modelPrefab)
            {
                if (null != _s9AfterModelObject)
                {
                    DestroyImmediate(_s9AfterModelObject);
                }

                _s9AfterModelObject = NGUITools.AddChild(_s9AfterModelPosition, modelPrefab);
                uiChr = _s9AfterModelObject.AddComponent<UICharacter>();
                uiChr.SetParticleScale(200);
            }

            if(_s9HeroCardHighLvParticle != null)
            {
                if(4 < grade)
                {
                    _s9HeroCardHighLvParticle.SetActive(true);
                }
                else
                {
                    _s9HeroCardHighLvParticle.SetActive(false);
                }
            }

            if(HeroInven.Instance != null)
            {
                for(int i = 0; i < _s9HeroCards.Length; ++i)
                {
                    // A slot inside the selected count stays as it was if its card or selected
                    // hero is null.
                    if(i < HeroUIStateUpStar.Instance.heroSelectedCount)
                    {
                        if(_s9HeroCards[i] != null && HeroUIStateUpStar.Instance._heroSelected[i] != null)
                        {
                            _s9HeroCards[i].UpdateCard(HeroUIStateUpStar.Instance._heroSelected[i]);
                            _s9HeroCards[i].SetGradeStar(HeroUIStateUpStar.Instance._heroSelected[i].tableData.Grade - 1);
                            if(false == _s9HeroCards[i].gameObject.activeSelf)
                            {
                                _s9HeroCards[i].gameObject.SetActive(true);
                            }
                            _s9HeroCards[i].transform.parent.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        _s9HeroCards[i].transform.parent.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                for(int i = 0; i < _s9HeroCards.Length; ++i)
                {
                    if(_s9HeroCards[i] != null)
                    {
                        _s9HeroCards[i].transform.parent.gameObject.SetActive(false);
                    }
                }
            }

            // One icon per material, with the atlas chosen by that item's AtlasType.
            for(int i = 0; i < HeroUIStateUpStar.Instance._materials.Length; ++i)
            {
                ItemTableData itemData = ItemTable.GetProperty(HeroUIStateUpStar.Instance._materials[i]._itemId);
                _s9ItemIcons[i].atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _s9ItemIcons[i].spriteName = itemData.IconID;
            }

            // Same two-delegate close wiring as the evolution view.
            _s9CloseButton.gameObject.SetActive(true);
            _s9CloseButton.onClick[0].target = this;
            _s9CloseButton.onClick[0].methodName = "OnClickCloseButton";
            _s9CloseButton.onClick[1].target = ui;
            _s9CloseButton.onClick[1].methodName = function;
        }
    }

    public void TurnOnLight()
    {
        if(null != _lightObj)
        {
            _lightObj.gameObject.SetActive(true);
        }
    }

    public void TurnOffLight()
    {
        if(null != _lightObj)
        {
            _lightObj.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Opens stage 3 and shows the equipment popup for the item's uid; the variant below passes the
    /// whole ItemInfo instead.
    /// </summary>
    public void ToolTipItem(ItemInfo item)
    {
        SwitchState(CommonUI.LocalState.kToolTipItem);
        _s4ItemInfoPopup.Show(item.uid);
    }

    public void ToolTipSomeoneHeroItem(ItemInfo itemInfo)
    {
        SwitchState(CommonUI.LocalState.kToolTipItem);
        _s4ItemInfoPopup.ShowSomeoneHeroItem(itemInfo);
    }



    /// <summary>
    /// An active ShopUI takes precedence and gets its own bar turned off. TopInfoUI is hidden only
    /// when the shop is not active and TopInfoUI is on, and only then does _isTopInfo become true.
    /// Because the flag is cleared first, a second call while TopInfoUI is already hidden leaves it
    /// false, and Hide will not restore TopInfoUI.
    /// </summary>
    private void TurnOffTopInfo()
    {
        _isTopInfo = false;
        if(ShopUI.Instance != null && ShopUI.Instance.gameObject.activeSelf)
        {
            ShopUI.Instance.ShopTopInfoOff();
        }
        else if(TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf)
        {
            _isTopInfo = true;
            TopInfoUI.Instance.Hide();
        }
    }

    /// <summary>
    /// Mirror of TurnOffTopInfo. An active shop gets its bar back; otherwise TopInfoUI is shown
    /// only if this component hid it and it is still off. The flag is cleared in every case.
    /// </summary>
    private void TurnOnTopInfo()
    {
        if(ShopUI.Instance != null && ShopUI.Instance.gameObject.activeSelf)
        {
            ShopUI.Instance.ShopTopInfoOn();
        }
        else if(_isTopInfo && TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf == false)
        {
            TopInfoUI.Instance.Show();
        }
        _isTopInfo = false;
    }

}
