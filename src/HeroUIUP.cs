/*
 * Drives the hero upgrade panel, which has three flows that share one hero,
 * HeroInven.Instance.ActiveHero. The enchant flow has SetupStageNew read the ExpUpGrade row for
 * the current enchant level, fill the labels and set the gold and material flags;
 * OnClickEnchantBtn checks those flags and sends through _state. The level-up flow has
 * SetupHeroUpgrade compute the exp-book count and level caps into fields; OnClickUpLevel and
 * OnClickUpLevelOnekey check them and send, and Recv_S2C_HeroLevelup redraws with the levels
 * gained. The reset flow lists the returned items in a confirmation box and then sends Hero_Reset.
 * The older card-material methods pick hero cards into slots and keep i_LevelPlus, the cost
 * counters and the full-rate flag in step through RefreshUpInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LitJson;

/// <summary>
/// Description: 
/// This script serves for HeroUIUp.prefab communicating to UI and other ui.
/// </summary>
public class HeroUIUP : MonoBehaviour
{
    /// <summary>
    /// Request body for the enchant reset; StartResertHero fills uidBase with the active hero's uid
    /// and packs it as BSON under PacketType.Hero_Reset.
    /// </summary>
    public class C2S_Hero_Resert 
    {
        public int uidBase;
    }
    /// <summary>
    /// Reset reply read in Recv_S2C_Hero_Resert, where a result of 0 means success and any other
    /// value shows the failure message.
    /// </summary>
    public class S2C_Hero_Resert
    {
        public int result;
    }
    /// <summary>
    /// Sizes both _heroObjModels and the lazily built _heroSlotTitles, and bounds the member index
    /// in UpdateHeroSlotTitle.
    /// </summary>
    const int MaxHeroSlot = 2;
    /// <summary>
    /// Set in Awake to the first instance; OnOneKeyHeroUP reads IsFullSuccessRate through it.
    /// </summary>
    public static HeroUIUP Instance;
    /// <summary>
    /// Deactivated by OnClickStarUp when the panel hands over to the evolution state.
    /// </summary>
    public GameObject fromui;
    #region Localization
    /// <summary>
    /// Localization pairs each label with the key at the same index in its key list, so this array
    /// can hold at most the 19 keys listed there; a null entry is logged and skipped.
    /// </summary>
    public UILabel[] _staticLabels;
    #endregion
	
    #region UI
    /// <summary>
    /// Switches the enchant stages and sends the enchant packet; OnClickHeroUPBegin does nothing
    /// unless it is set.
    /// </summary>
    public HeroUIStateUP _state = null;
    /// <summary>
    /// Model slots indexed by HeroUIConst.HeroModel; OnTweenFinishedHandler2 destroys the
    /// right-hand model and clears its slot.
    /// </summary>
    GameObject[] _heroObjModels = new GameObject[MaxHeroSlot];
	
    /// <summary>
    /// Gold cost of the selected material cards, rebuilt by RefreshUpInfo and compared with the
    /// user's gold in OnClickHeroUPBegin.
    /// </summary>
    public int _priceNum = 0;
    private int _stageNum = 0;
    /// <summary>
    /// Enchant or level gain used by the previews. The setup methods set it to 1 to get the "after"
    /// stats and reset it to 0 once the gaps are built. CalculateLevelPlus and
    /// GetCurHeroEnchantLevel overwrite it, and RefreshExpInfo reads it, so the call order in
    /// RefreshUpInfo matters.
    /// </summary>
    private int i_LevelPlus;
    //極端表單介面更新
    public UILabel _successRate;
    public UILabel _price;
    public UILabel ConsumeGemLabel;
    public UILabel GemConfirmBtnLabel;
    public UILabel ConfirmBtnLabel;
    public UILabel maxinfo;
    /// <summary>
    /// Slot 0 holds the hero being upgraded and slots 1 and up hold material cards; a slot in state
    /// kNoTeamCard counts as empty.
    /// </summary>
    public HeroUISlotHero[] _heroCardObjs;
    /// <summary>
    /// Last card put into a slot; OnClickHeroUPBegin needs it set and with a uid different from the
    /// active hero's.
    /// </summary>
    private HeroUISlotHero _materialCard = null;
    public UIButton _buttonHeroUP;
    // Secen 3 Hero Enchant UP 2
    public UIButton _buttonHeroUP2;
    public UISprite _successExpSprite;
    public UILabel _successRate2;
    public UILabel _price2;
    public UISprite _successExpSprite2;
    /// <summary>
    /// 提示要放幾個消耗品上去的黑色框，使用腳本 HeroBG_Slot
    /// </summary>
    public GameObject _heroSlotTitlePrefab;
    /// <summary>
    /// Parents for the slot-title prefab; UpdateHeroSlotTitle reads one position per slot up to
    /// MaxHeroSlot.
    /// </summary>
    public GameObject[] _heroSlotTitlePositions;
    /// <summary>
    /// Built on first use by UpdateHeroSlotTitle and stays null until a call with a positive id and
    /// level finds the prefab and positions set.
    /// </summary>
    private HeroBG_Slot[] _heroSlotTitles = null;
    public UILabel SecondConsumeGemLabel;
    public UILabel SecondGemConfirmBtnLabel;
    public UILabel SecondConfirmBtnLabel;
    // Secen 3 Hero Enchant UP 2 Befor/After Title
    //珠寶消費,按何者消費說明字眼,強化點數獲得字眼
    public UILabel _enchantPointGet;
    //強化前主要buff數值,強化偷急隊友暫時buff數值,強化後buff數值
    public UILabel[] _statusBefore, _statusCurrent, _statusGap;
    /// <summary>
    /// SetupStageNew also uses it as the key for the ExpUpGrade row and as the "x" in the "x/max"
    /// enchant text.
    /// </summary>
    private int _beforeEnchant;//強化前強化,規定要轉換數值
    private UITweener _eventDelegate;
    public UILabel maxEnchantLevel;
    public GameObject enchantAfter;
    public GameObject btnBreak;
    // event enchant up
    public UISprite _spriteEventEnchantUp;
    public UILabel _lblEventEnchantUp;
    // Auto data
    public UILabel Label_auto;

    #region NEW
    public UILabel LabelGoldCount;
    public UILabel LabelEnchantMaterialCount;
    public UILabel LabelEnchantTitle;
    public UILabel LabelCheckBut;
    
    public UISprite SpriteMaterial;
    public UISprite SpriteMaterialInner;
    #endregion
    /// <summary>
    /// Called once from Start to fill the auto-upgrade tip label.
    /// </summary>
    public void SetLabel_AutoMessage()
    {
        Label_auto.text = InGameMessageTable.GetPropertyFromLanguage("HeroIntensifyTip");
    }
   
    private float _eventEnchantUpRate = 0.0f;
    /// <summary>
    /// Written by CalculateLevelPlus (true when the total enchant level is a multiple of 10) and
    /// then by RefreshExpInfo (true only at the enchant cap); RefreshUpInfo calls them in that
    /// order, so RefreshExpInfo's value is the one that stays.
    /// </summary>
    bool b_isFullSuccessRate = false;
    /// <summary>
    /// Gems needed for the selected materials: one NeedJewel from the main hero's enchant row per
    /// selected slot.
    /// </summary>
    private int m_EnchantUseGemCount;
    /// <summary>
    /// Material gems plus the gems that cover a gold shortfall; SwitchStageOnItemUp checks the
    /// user's gems against this total.
    /// </summary>
    private int m_AllUseGemCount;
    private bool b_IsUseGem;
    /// <summary>
    /// Set by SetupStageNew and read by OnClickEnchantBtn, so it reflects the gold held when the
    /// screen was last built.
    /// </summary>
    private bool b_IsLackGold;
    /// <summary>
    /// True only when no enchant material is held, because a press spends one item.
    /// </summary>
    private bool b_IsLackMaterial;
    #endregion
    public bool IsFullSuccessRate
    {
        get
        {
            return b_isFullSuccessRate;
        }
    }

	#region ItemUpTAB
	/// <summary>
	/// Source panel opened and closed by CheckUpItems through IsShowcompoundItemUpPanel.
	/// </summary>
	public GameObject compoundItemUp;
	/// <summary>
	/// CheckUpItems looks up a camera by name and assigns it here only when none is set yet.
	/// </summary>
	public UIViewport checkCamerSource;
	public UILabel checkTitleLabel;
	/// <summary>
	/// Quest-source slots; the hero overload of InitcompoundUpSlot fills all slots but the last
	/// one, which it hides.
	/// </summary>
	public PictureBoolUISlotCompond[] SlotsCompondUp;

	public UILabel StaticLbl_BeforeTitle;
	public UILabel StaticLbl_AfterTitle;
	public UILabel StaticLbl_ResourceTitle;
	public UISprite Sprite_Material;

	/// <summary>
	/// Resource panel toggled by OnClickShowSource.
	/// </summary>
	public GameObject Obj_Resource;
	/// <summary>
	/// Filled by InitSlot, which always hides the last slot.
	/// </summary>
	public PictureBoolUISlotCompond[] Slot_Resource;
	#endregion

	#region levelupTab
	[Header("Upgrade")]
	public UILabel[] StaticLbl_Upgrade;
	public UILabel[] StaticLbl_BeforeUpgrade;
	public UILabel[] StaticLbl_AfterUpgrade;
	/// <summary>
	/// Indices 0 to 3 hold current level "x/cap", attack, defense and HP.
	/// </summary>
	public UILabel[] Lbl_BeforeUpgrade;
	/// <summary>
	/// Receives the four gains in the order level, attack, defense, HP.
	/// </summary>
	public UILabel[] Lbl_AfterUpgrade;
	
	public UILabel StaticLbl_Info;
	public UILabel StaticLbl_MaterialTitle;
	public UILabel StaticLbl_Material;
	public UILabel StaticLbl_Gold;

	public UILabel Lbl_MaterialCount;
	public UILabel Lbl_GoldCount;

	public UILabel BtnLbl_Buy;
	public UILabel BtnLbl_Upgrade;
	public UILabel BtnLbl_UpgradeOnekey;
	public UILabel BtnLbl_Reset;
	public UILabel BtnLbl_Upcheck;

	public UILabel Lbl_ToolTip;

	/// <summary>
	/// Hero-level cap from the account level, set by SetupHeroUpgrade and compared with Lv by both
	/// level-up buttons.
	/// </summary>
	int Max;
	/// <summary>
	/// Hero level shown on screen, including any levels just gained that HeroInven may not hold
	/// yet.
	/// </summary>
	int Lv;
	/// <summary>
	/// The hero's own level cap, table MaxLevel plus the enchant bonus; the one-key button stops
	/// when Lv reaches it.
	/// </summary>
	int MaxLv;
	/// <summary>
	/// Exp-book item id taken from the "HeroLevel_ExpBook" global note; both the count check and
	/// the label use it.
	/// </summary>
	private int _materialID;
	private AccountLevelTableData _acountLevelData;
	private LevelTableData _levelData;
	/// <summary>
	/// Books needed for the next level, at least 1; it keeps its previous value when either level
	/// row is missing.
	/// </summary>
	private int expCount;
	#endregion

    #region enchant
    /// <summary>
    /// Return amounts for the reset box, kept in step by index with arrayItemList.
    /// </summary>
    private List<int> arrayCountItemList = new List<int>();
    /// <summary>
    /// Item rows for the reset box, one per amount kept in arrayCountItemList.
    /// </summary>
    private List<ItemTableData> arrayItemList = new List<ItemTableData>();
    /// <summary>
    /// Toggled by both CheckUpItems and OnClickShowSource, which open their panels on opposite
    /// values of it. Hide sets it to false and then calls CheckUpItems, which closes the panel and
    /// flips it, so after Hide it is true.
    /// </summary>
    public bool checkState = false;
    /// <summary>
    /// Set by ChangeContinueUp so OnOneKeyHeroUP skips its overflow warning; cleared when the
    /// one-key pass ends.
    /// </summary>
    private bool b_IsContinueUp;
    /// <summary>
    /// ExpUpGrade row for the hero's current enchant level, read when the reset confirmation is
    /// built.
    /// </summary>
    private ExpUpGradeTableData expUpGradeTableUp;
    private string expUpGradeTableUpText;
    private float resertRate;
    /// <summary>
    /// Last level-up reply, kept after Recv_S2C_HeroLevelup reads its error code, uid and level.
    /// </summary>
    private S2C_Hero_Levelup _s2cHeroLevelup;
    #endregion
    #region Private Func
    #region NEW
    /// <summary>
    /// Fill is the hero's enchantPoint divided by the row's NeedItemNum.
    /// </summary>
    public UISprite _curProgress;
    public UILabel _curItemNumLabel;
    public UISprite _spriteHeroFrame;			//英雄頭像的UIsprite
    /// <summary>
    /// Item row shared by both tabs: SetupStageNew stores the enchant material and SetupHeroUpgrade
    /// stores the exp book, and the source panels show whichever was set last.
    /// </summary>
    private ItemTableData itemdata;
    /// <summary>
    /// Set when a level-up request is sent and blocks both level-up buttons; this class clears it
    /// only for reply codes 1 and 2.
    /// </summary>
    public bool _isLevelupUpdata;
    /// <summary>
    /// Shown only when the level preview has a next level to display.
    /// </summary>
    public GameObject afterup;
    #endregion
    private Dictionary<int, HeroUISlotHero> materialCardsmap = new Dictionary<int, HeroUISlotHero>();

    /// <summary>
    /// Keeps the first instance; a later copy destroys its own GameObject and returns before it can
    /// replace Instance.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }
    #endregion
    /// <summary>
    /// Localizes the labels and registers the reset and level-up reply handlers, so replies reach
    /// Recv_S2C_Hero_Resert and Recv_S2C_HeroLevelup.
    /// </summary>
    void Start()
    {
        Localization();
        _spriteEventEnchantUp.gameObject.SetActive(false);
        SetLabel_AutoMessage();

        PacketManager.Instance.AddPacket(PacketType.Hero_Reset, new EventHandler(Recv_S2C_Hero_Resert));
        LabelCheckBut.text = InGameMessageTable.GetPropertyFromLanguage("Hero_Up_GainDes");

        PacketManager.Instance.AddPacket(PacketType.Hero_Levelup, Recv_S2C_HeroLevelup);
    }
    /// <summary>
    /// Escape closes the current upgrade stage, when a HeroUIStateUP exists, and then hides this
    /// panel.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (HeroUIStateUP.Instance != null)
            {
                HeroUIStateUP.Instance.CloseStage();
            }

            Hide();
        }
    }

    /// <summary>
    /// Fills the static labels from the key list by index, logging any index whose label is null.
    /// </summary>
    private void Localization()
    {
        string[] lables =
        {
            "Text_HeroUI_UP4_Success",
            "IntensityType",
            "EnchantTip",
            "Hero_Text_Breach",
            "Enchant",
			"Text_HeroUI_UP4_BackTitleBeforeUP",
			"Text_HeroUI_UP4_BackTitleAfterUP",
            "Attack",
            "Defense",
            "Enchant",
            "HP",
            "Attack",
            "Defense",
            "Enchant",
            "HP",
            "Text_PetUI_UP2_Price",
			"StrengthenReset",
            //Lv等級 num數量
            "HeroAwaken_LvNow",
            "HeroAwaken_Num",
        };

        for (int i = 0; i < _staticLabels.Length; i++)
        {
            if (_staticLabels[i] != null && lables[i] != null)
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(lables[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        // Only the gem-button labels are null-checked; the text is copied from the plain confirm
        // labels, which must be assigned.
        if (SecondGemConfirmBtnLabel != null)
        {
            SecondGemConfirmBtnLabel.text = SecondConfirmBtnLabel.text;
        }
        if (GemConfirmBtnLabel != null)
        {
            GemConfirmBtnLabel.text = ConfirmBtnLabel.text;
        }
    }

    /// <summary>
    /// Rebuilds the enchant screen from the active hero. It sets the material icon, count and gold
    /// label, the lack flags, the before and after stats with the per-stat gains, and the
    /// enchant-point progress bar. It is also called after the reset succeeds and when returning
    /// from the store.
    /// </summary>
    public void SetupStageNew()
    {
        _beforeEnchant = HeroInven.Instance.ActiveHero.enchant;
        i_LevelPlus = 1;
        HeroSkillUpgradeUI.Instance.Hide();
        #region NEW
        // The row for the current enchant level gives the material item, the gold per item and the
        // number of items per level.
        ExpUpGradeTableData expUpGrade = ExpUpGradeTable.GetPropertyFromLevel(_beforeEnchant);
        if (expUpGrade != null)
        {
            int NeedItemID = expUpGrade.NeedItemID;
            itemdata = ItemTable.GetProperty(NeedItemID);
            int EnchantItemCount = ItemInven.Instance.GetItemCountByTableID(NeedItemID);
            if (itemdata != null)
            {
                LabelEnchantTitle.text = itemdata.name;
                // Atlas 0 and 1 select the two item atlases; any other value leaves the sprites on
                // their previous atlas.
                if (itemdata.Atlas == 0) 
                {
                    SpriteMaterial.atlas = LinkObjects.Instance.ItemAtlas;
                    _spriteHeroFrame.atlas = LinkObjects.Instance.ItemAtlas;
                }
                else if (itemdata.Atlas == 1) 
                {
                    SpriteMaterial.atlas = LinkObjects.Instance.ItemAtlasPlus;
                    _spriteHeroFrame.atlas = LinkObjects.Instance.ItemAtlasPlus;
                }
                SpriteMaterial.spriteName = itemdata.IconID;
                _spriteHeroFrame.spriteName = itemdata.IconID;	//圖鑑內頭像icon
            }

            // Gold needed is NeedGold times NeedItemNum; for example 200 × 10 = 2000, so holding
            // 1500 sets the flag.
            b_IsLackGold = UserInfo.Instance.UserInfoData.gold < expUpGrade.NeedGold * expUpGrade.NeedItemNum;
            // One material per press is enough, so this is true only at zero held.
            b_IsLackMaterial = EnchantItemCount < 1;
            LabelEnchantMaterialCount.text = string.Format("{0}", EnchantItemCount);

            // Argument {2} is the colour tag, so when gold is short only the gold held, after the
            // "/", is tinted red. For example, gold 800 of 2000 shows "2000/[FF0000]800".
            LabelGoldCount.text = string.Format("{1}/{2}{0}"
                    ,UserInfo.Instance.UserInfoData.gold
                    ,expUpGrade.NeedGold * expUpGrade.NeedItemNum
                    ,b_IsLackGold? "[FF0000]" : string.Empty);
        }
        #endregion
        #region status
        // The after stats are computed for one enchant level up, because i_LevelPlus was just set
        // to 1.
        HeroUIConst.HeroStatus status_before = HeroUIDataManager.Instance.HeroStatus(HeroInven.Instance.ActiveHero);
        HeroUIConst.HeroStatus status_after = HeroUIDataManager.Instance.HeroStatusAfterEnchant(HeroInven.Instance.ActiveHero, i_LevelPlus);
        HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);
        HeroBreakData heroBreakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(HeroInven.Instance.ActiveHero.breakLevel);

        // Without a break row for the hero's break level, the enchant cap shown and checked here
        // falls back to 5.
        int MaxBreak = 5;
        if (heroBreakData != null)
            MaxBreak = heroBreakData.BreakMaxUpgrade;
        // If any label array or either stat set is missing, the whole status area is left as it
        // was.
        if (_statusCurrent != null && _statusBefore != null && _statusGap != null && status_before != null && status_after != null)
        {
            //原本顯示強化後數值,改為正常數值
            _statusBefore[0].text = string.Empty + _beforeEnchant + "/" + MaxBreak;
            _statusBefore[1].text = ((int)status_before.attack).ToString();
            _statusBefore[2].text = ((int)status_before.defense).ToString();
            _statusBefore[3].text = ((int)status_before.hp).ToString();
            // At or above the break cap, the "after" column is swapped for the limit text.
            if (_beforeEnchant >= MaxBreak)
            {
                maxEnchantLevel.text = InGameMessageTable.GetPropertyFromLanguage("limitEnchant");
                enchantAfter.SetActive(false);
                maxEnchantLevel.gameObject.SetActive(true);
            }
            else
            {
                enchantAfter.SetActive(true);
                maxEnchantLevel.gameObject.SetActive(false);
                _statusCurrent[0].text = string.Empty + (_beforeEnchant + i_LevelPlus) + "/" + MaxBreak;
                _statusCurrent[1].text = ((int)status_after.attack).ToString();
                _statusCurrent[2].text = ((int)status_after.defense).ToString();
                _statusCurrent[3].text = ((int)status_after.hp).ToString();
            }
            // Gains in the order enchant, attack, defense, HP; i_LevelPlus goes back to 0 once
            // copied, so later readers see no pending gain.
            int[] gaps = new int[] { i_LevelPlus, (int)(status_after.attack - status_before.attack), (int)(status_after.defense - status_before.defense), (int)(status_after.hp - status_before.hp) };
            i_LevelPlus = 0;
            // The largest gain picks the padding width so the gains line up. For example, gains
            // {1, 45, 30, 320} have a max of 320 and use width 3, giving "(+  1)", "(+ 45)", "(+
            // 30)" and "(+320)". N0 also adds digit grouping, so 1500 shows as 1,500 in an English
            // culture. A max of zero or less, or 10000 and up, falls to the last branch with width
            // 4.
            int gapmax = gaps.Max();
            if (0 < gapmax && gapmax < 10)
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    _statusGap[i].text = string.Format("(+{0})", gaps[i]);
                }
            }
            else if (10 <= gapmax && gapmax < 100)
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    _statusGap[i].text = string.Format("(+{0,2:N0})", gaps[i]);
                }
            }
            else if (100 <= gapmax && gapmax < 1000)
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    _statusGap[i].text = string.Format("(+{0,3:N0})", gaps[i]);
                }
            }
            else if (1000 <= gapmax && gapmax < 10000)
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    _statusGap[i].text = string.Format("(+{0,4:N0})", gaps[i]);
                }
            }
            else
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    _statusGap[i].text = string.Format("(+{0,4:N0})", gaps[i]);
                }
            }
        }
        #endregion
        //強化進度設定
        int PointNow = HeroInven.Instance.ActiveHero.enchantPoint;
        // The progress is set only when the level has an ExpUpGrade row. If NeedItemNum is 0, the
        // float division gives Infinity or NaN as the fill.
        if (expUpGrade != null)
        {
            // For example, 3 points toward a NeedItemNum of 10 fill 0.3 and show "3/10".
            _curProgress.fillAmount = (PointNow / (float)expUpGrade.NeedItemNum);
            _curItemNumLabel.text = string.Format("{0}/{1}", PointNow, expUpGrade.NeedItemNum);
        }
    }

    #region levelup 
    /// <summary>
    /// Builds the level-up tab for the active hero, optionally shifted by levelsGained so a reply
    /// can be shown before inventory refreshes. It computes the exp books needed, the two level
    /// caps (stored in Max, Lv and MaxLv for the buttons) and the before, after and gain labels,
    /// then replays the tutorial step if a tutorial is running.
    /// </summary>
    public void SetupHeroUpgrade(int levelsGained = 0)
    {
        _stageNum = levelsGained;

        gameObject.SetActive(true);
        HeroSkillUpgradeUI.Instance.Hide();
        // Stage index 5 of the shared stage list is the one this tab lives on.
        HeroUIStateUP.Instance._stages[5].SetActive(true);
        string[] labelkeys = 
        {
            "Level",
            "Attack",
            "Defense",
            "HP",
            "Level",
            "Attack",
            "Defense",
            "HP",
        };
        // Indexes the eight-key list by label index, so StaticLbl_Upgrade must not be longer than
        // eight.
        for (int i = 0; i < StaticLbl_Upgrade.Length; i++)
        {
            StaticLbl_Upgrade[i].text = InGameMessageTable.GetPropertyFromLanguage(labelkeys[i]);
        }
        StaticLbl_Info.text = InGameMessageTable.GetPropertyFromLanguage("LevelUpTitle");
        StaticLbl_Gold.text = InGameMessageTable.GetPropertyFromLanguage("ItemType_Gold");

        BtnLbl_Buy.text = InGameMessageTable.GetPropertyFromLanguage("Buy");
        BtnLbl_Upgrade.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Upgrade");
        BtnLbl_UpgradeOnekey.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Upgrade_Onekey");
        BtnLbl_Upcheck.text = InGameMessageTable.GetPropertyFromLanguage("Hero_Up_GainDes");
        Lbl_ToolTip.text = InGameMessageTable.GetPropertyFromLanguage("HeroLevelUpTip");

        StaticLbl_BeforeTitle.text = InGameMessageTable.GetPropertyFromLanguage("BeforeLevelupTitle");
        StaticLbl_AfterTitle.text = InGameMessageTable.GetPropertyFromLanguage("AfterLevelupTitle");
        StaticLbl_MaterialTitle.text = InGameMessageTable.GetPropertyFromLanguage("LevelUpMaterial");


        _beforeEnchant = HeroInven.Instance.ActiveHero.enchant;
        // levelsGained is passed in from Recv_S2C_HeroLevelup. It lets
        // the screen show the new level before HeroInven holds the refreshed hero.
        int heroLevel = HeroInven.Instance.ActiveHero.level +levelsGained;
        i_LevelPlus = 1;
        LevelTableData levelData = LevelTable.GetPropertyFromLevel(heroLevel);
        //exppotion   itemtableID 站存
        _materialID = GlobalTable.GetNote("HeroLevel_ExpBook");
        // Replaces itemdata with the exp book, so the source panels opened after this describe the
        // book.
        itemdata= ItemTable.GetProperty(_materialID);
        _levelData = LevelTable.GetPropertyFromLevel(heroLevel);

        // itemdata is used here before any null check, so the exp-book row must exist.
        if(itemdata.Atlas == 0)
            Sprite_Material.atlas = LinkObjects.Instance.ItemAtlas;
        else if(itemdata.Atlas == 1)
            Sprite_Material.atlas = LinkObjects.Instance.ItemAtlasPlus;

        Sprite_Material.spriteName = itemdata.IconID;
        //item exppotion

        LevelTableData nextLevelData = LevelTable.GetPropertyFromLevel(heroLevel + 1);
        // Books needed = ceil((next level's LevelUpEXP_1 − current exp) / exp per book,
        // OptionPoint[0]). For example (1200 − 500) / 300 = 2.33, which gives 3. Exp already at or
        // past the threshold gives 0 or less, which is raised to 1.
        if (levelData != null && nextLevelData != null)
        {
            //需要幾個exp道具才能升級
            expCount = Mathf.CeilToInt((nextLevelData.LevelUpEXP_1 - HeroInven.Instance.ActiveHero.exp) / (float)(itemdata.OptionPoint[0]));
            expCount = expCount > 0 ? expCount : 1;
            if (itemdata != null)
            {
                StaticLbl_Material.text = itemdata.name;
                // When fewer books are held than needed, the count is wrapped in a red NGUI colour
                // tag closed by [-], as in "[FF0000]2/3[-]".
                Lbl_MaterialCount.text = (ItemInven.Instance.GetItemCountByTableID(_materialID) >= expCount )  ? string.Format("{0}/{1}", ItemInven.Instance.GetItemCountByTableID(_materialID), expCount) : string.Format("[FF0000]{0}/{1}[-]", ItemInven.Instance.GetItemCountByTableID(_materialID), expCount);
            }
        }
        #region status
        HeroUIConst.HeroStatus status_before = HeroUIDataManager.Instance.HeroStatus(HeroInven.Instance.ActiveHero);
        HeroUIConst.HeroStatus status_after = HeroUIDataManager.Instance.HeroStatusAfterLv(HeroInven.Instance.ActiveHero);
        HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);
        if (_statusCurrent != null && _statusBefore != null && _statusGap != null && status_before != null && status_after != null)
        {
			HeroInfo hero = HeroInven.Instance.ActiveHero;
			int MaxLevel=0;
			int heroMaxLevel=0;
			// The hero cap adds enchant × ratio / 100 in integer maths; for example MaxLevel 60,
			// enchant 5 and ratio 200 give 60 + 10 = 70.
			MaxLevel= AccountLevelTable.GetMaxHeroLevelFromLevel(UserInfo.Instance.UserInfoData.accountInfo.level);
			heroMaxLevel=hero.tableData.MaxLevel+(hero.enchant * GlobalTable.GetNote ("HeroLevel_IntensifyRatio") / 100);
			Max=MaxLevel;
			Lv=HeroInven.Instance.ActiveHero.level + levelsGained;
			MaxLv=heroMaxLevel;
		    // The denominator is the smaller of the account cap and the hero cap.
		    if(MaxLevel>=heroMaxLevel){
				Lbl_BeforeUpgrade[0].text = Lv + "/" + heroMaxLevel;
		    }else{
				Lbl_BeforeUpgrade[0].text = Lv + "/" + MaxLevel;
			}
			Lbl_BeforeUpgrade[1].text = ((int)status_before.attack).ToString();
			Lbl_BeforeUpgrade[2].text = ((int)status_before.defense).ToString();
			Lbl_BeforeUpgrade[3].text = ((int)status_before.hp).ToString();
			// Both cap checks run in turn; if Lv equals both caps, the account-cap message from
			// the second check is the one left showing.
			if(Lv==heroMaxLevel){
				maxinfo.text=InGameMessageTable.GetPropertyFromLanguage("limitLevel");
				afterup.SetActive(false);
				maxinfo.gameObject.SetActive(true);
		    }
			
			if(Lv==MaxLevel){
				maxinfo.text=InGameMessageTable.GetPropertyFromLanguage("limitLevel2");
				afterup.SetActive(false);
				maxinfo.gameObject.SetActive(true);
			}
			
			// The next level is previewed only when Lv is at neither cap, again over the smaller
			// cap; for example Lv 20 shows "21/70".
			if(Lv!=MaxLevel&&Lv!=heroMaxLevel&&MaxLevel>=heroMaxLevel){
				afterup.SetActive(true);
				maxinfo.gameObject.SetActive(false);
				StaticLbl_AfterUpgrade[0].text = Lv+1 + "/" + heroMaxLevel;
				StaticLbl_AfterUpgrade[1].text = ((int)status_after.attack).ToString();
				StaticLbl_AfterUpgrade[2].text = ((int)status_after.defense).ToString();
				StaticLbl_AfterUpgrade[3].text = ((int)status_after.hp).ToString();
			}
			else if(Lv!=MaxLevel&&Lv!=heroMaxLevel){
				afterup.SetActive(true);
				maxinfo.gameObject.SetActive(false);
				StaticLbl_AfterUpgrade[0].text = Lv+1 + "/" + MaxLevel;
				StaticLbl_AfterUpgrade[1].text = ((int)status_after.attack).ToString();
				StaticLbl_AfterUpgrade[2].text = ((int)status_after.defense).ToString();
				StaticLbl_AfterUpgrade[3].text = ((int)status_after.hp).ToString();
			}
			
            // Same gain layout as the enchant screen: gaps[0] is the one-level gain, and the
            // widest gain picks the padding width.
            int[] gaps = new int[] { i_LevelPlus, (int)(status_after.attack - status_before.attack), (int)(status_after.defense - status_before.defense), (int)(status_after.hp - status_before.hp) };
            i_LevelPlus = 0;
            int gapmax = gaps.Max();
            if (0 < gapmax && gapmax < 10)
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    Lbl_AfterUpgrade[i].text = string.Format("(+{0})", gaps[i]);
                }
            }
            else if (10 <= gapmax && gapmax < 100)
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    Lbl_AfterUpgrade[i].text = string.Format("(+{0,2:N0})", gaps[i]);
                }
            }
            else if (100 <= gapmax && gapmax < 1000)
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    Lbl_AfterUpgrade[i].text = string.Format("(+{0,3:N0})", gaps[i]);
                }
            }
            else if (1000 <= gapmax && gapmax < 10000)
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    Lbl_AfterUpgrade[i].text = string.Format("(+{0,4:N0})", gaps[i]);
                }
            }
            else
            {
                for (int i = 0; i < gaps.Length; i++)
                {
                    Lbl_AfterUpgrade[i].text = string.Format("(+{0,4:N0})", gaps[i]);
                }
            }
        }
        #endregion
        // During the tutorial, the next tutorial step is played on this panel after every rebuild.
        if (TutorialUI.Instance && TutorialUI.Instance.IsTutorial())
        {
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kStateInfo, gameObject);
        }
    }
    #endregion
    #region enchant
    /// <summary>
    /// checkState is forced false before CheckUpItems so that call takes its closing branch, then
    /// the panel is deactivated.
    /// </summary>
    public void Hide()
    {
        checkState = false;
        CheckUpItems();
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Stores the stage number and rebuilds the enchant screen through SetupStageNew.
    /// </summary>
    public void SetupStage(short stageNum)
    {
        _stageNum = stageNum;

        SetupStageNew();
        Debug.LogError("stage num " + stageNum);
    }

    /// <summary>
    /// A positive id and level fill the title at index member, building all titles from the prefab
    /// on first use; anything else empties that title. If the prefab or positions are unset on
    /// first use, it returns without building.
    /// </summary>
    private void UpdateHeroSlotTitle(int id, int level, int member)
    {
        if (0 < id && 0 < level)
        {
            if (_heroSlotTitles == null)
            {
                if (_heroSlotTitlePrefab != null && _heroSlotTitlePositions != null)
                {
                    GameObject titleObject = null;
                    _heroSlotTitles = new HeroBG_Slot[MaxHeroSlot];
                    for (int i = 0; i < MaxHeroSlot; i++)
                    {
                        if (_heroSlotTitlePositions[i] != null)
                        {
                            titleObject = NGUITools.AddChild(_heroSlotTitlePositions[i], _heroSlotTitlePrefab);
                            if (titleObject != null)
                            {
                                _heroSlotTitles[i] = titleObject.GetComponent<HeroBG_Slot>();
                            }
                        }
                    }

                }
                else
                {
                    return;
                }
            }
            if (_heroSlotTitles[member] != null && 0 <= member && member < MaxHeroSlot)
            {
                _heroSlotTitles[member].SetHeroSlot(id, level);
            }
        }
        else
        {
            if (_heroSlotTitles[member] != null && 0 <= member && member < MaxHeroSlot)
            {
                _heroSlotTitles[member].EmptyHeroSlot();
            }
        }
    }

    /// <summary>
    /// Hero card position/攻防 event
    /// </summary>
    /// <param name="selectCard"></param>
    public void OnClickSlot(HeroUISlotHero selectCard)
    {
        if (_heroCardObjs != null && selectCard != null)
        {
            if (selectCard.CardState != HeroUIConst.StateTypeCard.kSelectClickEnable)
            {
                bool setupresult = true;

                // The callback captures this loop's single i; because the loop breaks right after,
                // i still holds this slot's index when the callback runs later.
                for (int i = 1; i < _heroCardObjs.Length; i++)
                {
                    if (_heroCardObjs[i].CardState == HeroUIConst.StateTypeCard.kNoTeamCard)
                    {
                        _heroCardObjs[i].Setup(selectCard._heroData);
                        _heroCardObjs[i].ChangeState(HeroUIConst.StateTypeCard.kNormal);
                        _heroCardObjs[i].CancelCardCallBack = delegate()
                        {
                            _heroCardObjs[i].ChangeState(HeroUIConst.StateTypeCard.kNoTeamCard);
                            selectCard.ChangeState(HeroUIConst.StateTypeCard.kNormal);
                            RefreshUpInfo();
                        };
                        setupresult = false;
                        break;
                    }
                }

                // No empty material slot was found, so the card is left unselected.
                if (setupresult)
                {
                    return;
                }
            }
            else// remove
            {
                for (int i = 1; i < _heroCardObjs.Length; i++)
                {
                    if (_heroCardObjs[i]._heroData.uid == selectCard._heroData.uid)
                    {
                        _heroCardObjs[i].ChangeState(HeroUIConst.StateTypeCard.kNoTeamCard);
                        selectCard.ChangeState(HeroUIConst.StateTypeCard.kNormal);
                        RefreshUpInfo();
                        return;
                    }
                }
            }
            // Reached only after a card was placed; it is marked selected and remembered for
            // OnClickHeroUPBegin.
            selectCard.ChangeState(HeroUIConst.StateTypeCard.kSelectClickEnable);

            _materialCard = selectCard;

            RefreshUpInfo();
        }
    }
    /// <summary>
    /// expsprite,vip等級顯示限制,增加強化倍率
    /// </summary>
    private void RefreshUpInfo()
    {
        _buttonHeroUP.isEnabled = false;
        _priceNum = 0;
        m_EnchantUseGemCount = 0;
        m_AllUseGemCount = 0;
        int expAdd = 0;
        int desExpNeedGold = 0;
        //取得材料可使用強化數值,負面buff影響
        if (0 < _heroCardObjs[0]._heroData.tableData.Grade && _heroCardObjs[0]._heroData.tableData.Grade <= Table<GlobalTableData>.GetProperty("MaxGrade").Note)
        {
            for (int i = 1; i < _heroCardObjs.Length; i++)
            {
                if (_heroCardObjs[i].CardState == HeroUIConst.StateTypeCard.kSelectClickType)
                {
                    // Each selected material gives its table HeroUpExp plus the ProvideExp of the
                    // row for its own enchant level; only HeroUpExp counts toward gold.
                    expAdd += (_heroCardObjs[i]._heroData.tableData.HeroUpExp) + Table<ExpUpGradeTableData>.DataList[_heroCardObjs[i]._heroData.enchant].ProvideExp;
                    desExpNeedGold += _heroCardObjs[i]._heroData.tableData.HeroUpExp;
                    _buttonHeroUP.isEnabled = true;

                    // The gem cost per material comes from the main hero's enchant row, not the
                    // material's.
                    m_EnchantUseGemCount += Table<ExpUpGradeTableData>.DataList[_heroCardObjs[0]._heroData.enchant].NeedJewel;
                }
            }

            // Gold = ceil(HeroUpExp total × UpGradeExpGold note / 10000); for example 3000 × 500 /
            // 10000 = 150.
            _priceNum = Mathf.CeilToInt(desExpNeedGold * (float)Table<GlobalTableData>.GetProperty("UpGradeExpGold").Note / 10000f);
            // CalculateLevelPlus sets i_LevelPlus and returns the exp left over after whole
            // levels; RefreshExpInfo shows that remainder as progress toward the next level.
            int HeroUpgradeLv = CalculateLevelPlus(HeroInven.Instance.ActiveHero.enchantExp + expAdd);
            RefreshExpInfo(HeroInven.Instance.ActiveHero.enchantExp + expAdd, HeroUpgradeLv);
            if (_priceNum <= UserInfo.Instance.UserInfoData.gold)
            {
                _price.text = _priceNum.ToString(); _price2.text = _priceNum.ToString();
            }
            else
            {
                // A price above the gold held is shown with a red colour tag on both price labels.
                _price.text = string.Format("[f00000]" + _priceNum); _price2.text = string.Format("[f00000]" + _priceNum);
            }

            ConsumeGemLabel.text = m_EnchantUseGemCount.ToString();
            SecondConsumeGemLabel.text = ConsumeGemLabel.text;
        }

        m_AllUseGemCount = m_EnchantUseGemCount;
    }
	//主強化材料不夠按強化會觸發令下
    public void OnClickHeroUPBegin()
    {
        // Proceeds only with a state object, an active hero and a material card that is not the
        // hero itself.
        if (_state != null && HeroInven.Instance.ActiveHero != null && _materialCard != null && _materialCard._heroData != null &&
            HeroInven.Instance.ActiveHero.uid != _materialCard._heroData.uid)
        {
            #region vip限制
            // Reaching the table's MaxUpgrade blocks the upgrade with the limit message.
            if (HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).MaxUpgrade <= HeroInven.Instance.ActiveHero.enchant)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("limitEnchant"));
            }
            #endregion
            else if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gold < _priceNum)
            {
                // Missing gold is converted to gems as ceil((price − gold) ×
                // GoldDiamond_Proportion / 10000); for example (1500 − 1000) × 200 / 10000 = 10
                // gems.
                int JewelConsume = Mathf.CeilToInt((_priceNum - UserInfo.Instance.UserInfoData.gold) * Table<GlobalTableData>.GetProperty("GoldDiamond_Proportion").Note / 10000f);
                m_AllUseGemCount = m_EnchantUseGemCount + JewelConsume;

                SecondConsumeGemLabel.text = (m_AllUseGemCount).ToString();
                _price2.text = string.Format("[FF0000]{0}", UserInfo.Instance.UserInfoData.gold);

                // Confirming the box calls SwitchStageOnItemUp by name, which re-checks the total
                // gem cost.
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GoldNotEnough_JewelConsumeTip"), JewelConsume)
                    , gameObject
                    , "SwitchStageOnItemUp");
                b_IsUseGem = true; // for buy gem check state.
            }
            else
            {
				#region 强化替换宝石消费
                // With enough gold, only the material gems must be covered; a shortfall offers the
                // gem shop instead of switching stage.
                if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gem < m_EnchantUseGemCount)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"),
                                                         gameObject, "BuyGem");
                    return;
                }
				#endregion
                b_IsUseGem = false;

                _state.SwitchStage(1);
            }
        }
        else
        {
            Debug.Log("Can't begin to upgrade the hero.");
        }
    }//強化替換宝石消費

    /// <summary>
    /// Callback from the gold-shortfall box; it moves to stage 1 only when gems cover
    /// m_AllUseGemCount.
    /// </summary>
    public void SwitchStageOnItemUp()
    {
        if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gem < m_AllUseGemCount)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), m_AllUseGemCount),
                                                        gameObject, "BuyGem");
            return;
        }
        _state.SwitchStage(1);
    }
    
    public void BuyGold()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopGoldButton();
        }
    }

    public void BuyGem()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }

    public void OnClickHeroUPDoing()
    {

    }

    /// <summary>
    /// Hides the hero model and returns to the enchant state.
    /// </summary>
    public void OnClickHeroCancle()
    {
        HeroUIModelManager.Instance.Hide();
        HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateUP);
    }
    /// <summary>
    /// enchant button event
    /// </summary>
    public void OnClickOK()
    {
        HeroUIModelManager.Instance.SwitchBackEffect(false);
        if (HeroInven.Instance != null && HeroInven.Instance.ActiveHero != null &&
            HeroInven.Instance.ActiveHero.enchant < HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).MaxUpgrade)
        {
            OnClickHeroCancle();
        }
        else
        {
            HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateInfo);
        }
    }

    /// <summary>
    /// First step of the finish chain: starts model animation 0, whose end calls
    /// OnTweenFinishedHandler2 by name.
    /// </summary>
    public void OnTweenFinishedHandler()
    {
        if (_eventDelegate != null)
        {
            Destroy(_eventDelegate);
        }
        EventDelegate localEventDelegate = new EventDelegate(this, "OnTweenFinishedHandler2");
        HeroUIModelManager.Instance.PlayModelAnimation(0, localEventDelegate);
    }

    /// <summary>
    /// Removes the right-hand model and its effect, then moves to stage 3 and refreshes the fight
    /// ratio on errorCode 0. Otherwise it shows an error box whose callback is looked up on
    /// _state's GameObject.
    /// </summary>
    public void OnTweenFinishedHandler2()
    {
        if (_eventDelegate != null)
        {
            Destroy(_eventDelegate);
        }
        HeroUIModelManager.Instance.DestroyModel(_heroObjModels[(int)HeroUIConst.HeroModel.kHeroModelRight]);
        HeroUIModelManager.Instance.TurnOffEffect();
        _heroObjModels[(int)HeroUIConst.HeroModel.kHeroModelRight] = null;
        if (_state.packetResult.errorCode == 0)
        {
            _state.SwitchStage(3);
            FightRatioUI.Instance.SetHeroEnchantFightRatio(HeroInven.Instance.ActiveHero);
        }
        else // error
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Text_HeroUI_UP5_BackTitle"),
            _state.gameObject, "StageBack");
        }
    }

    /// <summary>
    /// Returns the state machine to stage 0.
    /// </summary>
    private void StageBack()
    {
        _state.SwitchStage(0);
    }

    /// <summary>
    /// Hides the top info bar and rebuilds the enchant screen so counts bought in the store are
    /// shown.
    /// </summary>
    public void RecoveryFromStore()
    {
        TopInfoUI.Instance.Hide();
        SetupStageNew();
    }

    /// <summary>
    /// Empties every material slot from index 1, rebuilds the shared card list if one exists, and
    /// resets to stage 0.
    /// </summary>
    public void CancelAllSelect()
    {
        for (int i = 1; i < _heroCardObjs.Length; i++)
        {
            if (_heroCardObjs[i] != null)
            {
                _heroCardObjs[i].ChangeState(HeroUIConst.StateTypeCard.kNoTeamCard);
            }
        }

        if (HeroUIShare.Instance != null)
        {
            HeroUIShare.Instance.Setup();
        }

        SetupStage(0);
    }

    /// <summary>
    ///         count for each card exp info
    /// </summary>
    /// <param name="exp"></param>
    /// <param name="expEx"></param>
    private void RefreshExpInfo(int exp, int expEx)
    {
        if (_heroCardObjs[0] == null) return;
        bool isMax = false;
        _heroCardObjs[0]._heroEnchant.text = _heroCardObjs[0]._heroData.enchant + i_LevelPlus + string.Empty;
        int enchantNextLevel = _heroCardObjs[0]._heroData.enchant + i_LevelPlus + 1;

        // The level after the previewed one going past MaxUpgrade means the preview is at the cap;
        // for example enchant 8 plus 1 gives 10 > 9, which shows "MAX".
        if (enchantNextLevel > HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).MaxUpgrade)
        {
            isMax = true;
        }

        // Clamps the row index to the last ExpUpGrade row so the lookup stays in range.
        if (enchantNextLevel >= Table<ExpUpGradeTableData>.DataList.Length)
        {
            enchantNextLevel = Table<ExpUpGradeTableData>.DataList.Length - 1;
        }

        int LevelNeedtExp = Table<ExpUpGradeTableData>.DataList[enchantNextLevel].NeedExp;

        // For example an expEx of 450 against a NeedExp of 600 fills 0.75; values at or above 1
        // fill the bar completely.
        float enchantPercentage = expEx / (float)(LevelNeedtExp);

        _heroCardObjs[0]._heroEnchant.text = "+" + (_heroCardObjs[0]._heroData.enchant + i_LevelPlus);

        _successExpSprite.fillAmount = enchantPercentage >= 1.0f ? 1.0f : enchantPercentage;

        if (isMax)
        {
            _successExpSprite.fillAmount = 1.0f; // full stone
            _successRate.text = "MAX";
            b_isFullSuccessRate = true;
        }
        else
        {
            _successExpSprite.fillAmount = enchantPercentage >= 1.0f ? 1.0f : enchantPercentage;

            _successRate.text = expEx.ToString() + "/" + LevelNeedtExp.ToString();
            b_isFullSuccessRate = false;
        }
        // The second stage's rate and fill mirror the first.
        _successRate2.text = _successRate.text;
        _successExpSprite2.fillAmount = _successExpSprite.fillAmount;
    }

    /// <summary>
    /// Adds the selected materials' exp to the hero's enchantExp, then walks the rows from enchant
    /// + 1 while below MaxUpgrade. Each row whose NeedExp still fits is counted and subtracted. A
    /// row that does not fit is skipped, and later rows are still tested. For example, 1000 exp
    /// against rows of 400, 500 and 700 counts two levels, leaving 100. The result is the hero's
    /// enchant plus the counted levels.
    /// </summary>
    public int GetCurHeroEnchantLevel()
    {
        int expEx = HeroInven.Instance.ActiveHero.enchantExp;

        for (int i = 1; i < _heroCardObjs.Length; i++)
        {
            if (_heroCardObjs[i].CardState == HeroUIConst.StateTypeCard.kSelectClickType)
            {
                expEx += (_heroCardObjs[i]._heroData.tableData.HeroUpExp) + Table<ExpUpGradeTableData>.DataList[_heroCardObjs[i]._heroData.enchant].ProvideExp;
            }
        }

        i_LevelPlus = 0;
        // use the minimum enchant to calculate exp number
        ExpUpGradeTableData[] expUpGradeTable = Table<ExpUpGradeTableData>.DataList;

        for (int i = _heroCardObjs[0]._heroData.enchant + 1; i < HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).MaxUpgrade; i++)
        {
            if (i < expUpGradeTable.Length && expEx >= Table<ExpUpGradeTableData>.DataList[i].NeedExp)
            {
                i_LevelPlus++;
                expEx -= Table<ExpUpGradeTableData>.DataList[i].NeedExp;
            }
        }

        return i_LevelPlus + HeroInven.Instance.ActiveHero.enchant;
    }
    //顯示強化數值是否滿格
    private int CalculateLevelPlus(int exp)
    {
        i_LevelPlus = 0;
        // use the minimum enchant to calculate exp number
        ExpUpGradeTableData[] expUpGradeTable = Table<ExpUpGradeTableData>.DataList;

        for (int i = _heroCardObjs[0]._heroData.enchant + 1; i < HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).MaxUpgrade; i++)
        {
            if (i < expUpGradeTable.Length && exp >= Table<ExpUpGradeTableData>.DataList[i].NeedExp)
            {
                i_LevelPlus++;
                exp -= Table<ExpUpGradeTableData>.DataList[i].NeedExp;
            }
        }

        if ((i_LevelPlus + HeroInven.Instance.ActiveHero.enchant) % 10 == 0)
        {
            b_isFullSuccessRate = true;
        }
        else
        {
            b_isFullSuccessRate = false;
        }

        if ((i_LevelPlus + HeroInven.Instance.ActiveHero.enchant) >= HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).MaxUpgrade)
        {
            i_LevelPlus = HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).MaxUpgrade - HeroInven.Instance.ActiveHero.enchant;
        }

        return exp;
    }
    // 判斷如果是強化表單我們是已經滿等級但是還能繼續強化的情況下，自動跳轉至一鍵強化，讓使用者有舒服的體驗
    public void ChangeContinueUp()
    {
        b_IsContinueUp = true;
        this.OnOneKeyHeroUP();
    }
    /// <summary>
    ///         將英雄表單最上層強化延伸影響
    /// </summary>
    public void OnOneKeyHeroUP()
    {
        #region All up
        List<HeroUISlotHero> BackupsList = HeroUIShare.Instance.HeroUICardLists.FindAll(delegate(HeroUISlotHero reh)
                                                                                        {
                                                                                            return reh._heroData != null && (HeroInven.Instance.ActiveHero.enchant / 10 + 1) == reh._heroData.tableData.Grade &&
                                                                                            reh.CardState != HeroUIConst.StateTypeCard.kSelectClickEnable &&
                                                                                            (reh._heroData.tableData.MinMaxEvolution % 10 < 5 || reh._heroData.tableData.HeroType == 4)
                                                                                            && reh._heroData.tableData.HeroType != 3;
                                                                                        });

        BackupsList.Sort(delegate(HeroUISlotHero x, HeroUISlotHero y)
                        {
                            return x._heroData.tableData.Grade - y._heroData.tableData.Grade;
                        });

        for (int i = 0; i < BackupsList.Count; i++)
        {
            if (_heroCardObjs != null && BackupsList[i] != null && BackupsList[i].CardState != HeroUIConst.StateTypeCard.kSelectClickEnable)
            {
                // 如果判斷出來說當前的材料已經幫助英雄強化滿能量了，那就需要警告強化的玩家
                if (Instance.IsFullSuccessRate && !b_IsContinueUp)
                {
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("HeroAndEquip_EnchantExpOverflow"),
                        gameObject,
                        "ChangeContinueUp",
                        InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Ok")
                        );
                    return;
                }

                bool setupresult = true;
                HeroUISlotHero temp = BackupsList[i];
                for (int j = 1; j < _heroCardObjs.Length; j++)
                {
                    if (_heroCardObjs[j].CardState == HeroUIConst.StateTypeCard.kNoTeamCard)
                    {
                        _heroCardObjs[j].Setup(BackupsList[i]._heroData);
                        _heroCardObjs[j].ChangeState(HeroUIConst.StateTypeCard.kNormal);
                        // j is declared per pass of the outer loop and temp holds that pass's
                        // card, so each callback empties its own slot and resets its own card.
                        _heroCardObjs[j].CancelCardCallBack = delegate()
                        {
                            _heroCardObjs[j].ChangeState(HeroUIConst.StateTypeCard.kNoTeamCard);
                            temp.ChangeState(HeroUIConst.StateTypeCard.kNormal);
                            RefreshUpInfo();
                        };
                        setupresult = false;
                        break;
                    }
                }

                // With no empty slot left, the pass ends after a final refresh and clears the
                // continue flag.
                if (setupresult)
                {
                    b_IsContinueUp = false;
                    RefreshUpInfo();
                    return;
                }

                if (i == _heroCardObjs.Length)
                {
                    return;
                }
            }

            BackupsList[i].ChangeState(HeroUIConst.StateTypeCard.kSelectClickEnable);

            _materialCard = BackupsList[i];

            RefreshUpInfo();
        }
        #endregion
        b_IsContinueUp = false;
    }
    /// <summary>
    /// 強化送出封包
    /// </summary>
    public void OnClickEnchantBtn()
    {
        if (b_IsLackGold){
			//檢查下金幣,目前在front端只做檢查
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_NeedGold"), gameObject, "BuyGold");
            return;
        }
        if (b_IsLackMaterial){
			//沒有材料說明語言 強化不足...
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EnchantNotEnough"));
            return;
        }
        //是否有到強化最大值
        HeroBreakData heroBreakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(HeroInven.Instance.ActiveHero.breakLevel);
        if (heroBreakData != null)
        {
            if (HeroInven.Instance.ActiveHero.enchant >= heroBreakData.BreakMaxUpgrade)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("limitEnchant"));

                return;
            }
        }

        _state.Send_C2S_Hero_Enchant(HeroInven.Instance.ActiveHero.uid);
		NativeDebug.LogError("click enchant btn");
    }

    /// <summary>
    /// Opens the shop through its top draw button.
    /// </summary>
    public void OnClickBuy()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopDrawButton();
        }
    }

    /// <summary>
    /// Refuses when evolution data is missing or the hero is at its maximum break level; otherwise
    /// hides the skill and stage UIs and switches to the evolution state.
    /// </summary>
    public void OnClickStarUp()
    {
        if (Table<HeroEvolutionTableData>.DataList == null)
        {
            return;
        }

        if (HeroInven.Instance.ActiveHero.IsMaxBreakLevel())
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroBreak_Error_MaxBreakLimit"));
            return;
        }

        HeroSkillUpgradeUI.Instance.Hide();
        _state.Hide();
        HeroListUI.Instance._isRecovery = false;
        HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateEvolution);
        fromui.SetActive(false);
    }
    //英雄強化歸零
    public void OnClickResertHeroBut()
    {
        arrayCountItemList = new List<int>();
        arrayItemList = new List<ItemTableData>();
        resertRate = (GlobalTable.GetNote("ResetProportion") / 100);
        // A missing row is logged here and stops the reset before anything below reads it.
        expUpGradeTableUp = ExpUpGradeTable.GetPropertyFromLevel(HeroInven.Instance.ActiveHero.enchant);
        if (expUpGradeTableUp == null)
        {
            NativeDebug.LogError("expUpGradeTableUp is null");
            return;
        }
        HeroTableData heroTable = HeroInven.Instance.ActiveHero.tableData;
        // Amounts in the order ReturnNum then TotalGold; the loop stops at the first zero, so a
        // zero ReturnNum shows no items at all.
        int[] ReturnItemNum = { expUpGradeTableUp.ReturnNum, expUpGradeTableUp.TotalGold };
        for (int i = 0; i < ReturnItemNum.Length; i++)
        {
            if (ReturnItemNum[i] == 0) break;
            arrayCountItemList.Add(ReturnItemNum[i]);
        }
        // Item ids pair with the kept amounts by index, and only as many ids are read as amounts
        // were kept.
        int[] Return={ expUpGradeTableUp.ReturnItem,3001};
        string StaticLbl_OkStr = InGameSystemMessage.GetPropertyFromLanguage("Ok");

		#region 强化归零物品显示修改
		int CountItem = arrayCountItemList.Count;
		for (int i = 0; i < CountItem; i++)
		{
			ItemTableData itemTable = ItemTable.GetProperty(Return[i]);
			arrayItemList.Add(itemTable);
		}
		#endregion
		#region 強化遲難檢查
		// When the socket reports IsSEA and a ResetEnhance row exists, its note value is put into
		// the message text.
		if (ClientSocket.Instance.IsSEA&&Table<GlobalTableData>.GetProperty("ResetEnhance") != null)
		{
			expUpGradeTableUpText = string.Format(InGameMessageTable.GetPropertyFromLanguage("StrengthenReset_Content1")
				, Table<GlobalTableData>.GetProperty("ResetEnhance").Note);
		}
		else
		{
			expUpGradeTableUpText = InGameMessageTable.GetPropertyFromLanguage("StrengthenReset_Content1");
		}
		if(expUpGradeTableUp!=null)
		{
			MessageBoxUI.Instance.PushMessageBoxDisplayItems(expUpGradeTableUpText,
			   base.gameObject,
			   "StartResertHero",
			   StaticLbl_OkStr,
			   arrayItemList,
			   arrayCountItemList);
		}
		else
		{
			NativeDebug.LogError("expUpGradeTableUp is null");
		}
		#endregion

    }
    //開始執行歸零封包
    public void StartResertHero()
    {
        NativeDebug.LogError("send StartResertHero message");
        CPacket packet = new CPacket();
        var recv = new C2S_Hero_Resert();
        recv.uidBase = HeroInven.Instance.ActiveHero.uid;
        packet.AddBsonPacket(recv, PacketType.Hero_Reset);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    /// <summary>
    /// On success it requests fresh hero, item and user data and shows a box whose dismissal calls
    /// SetupStageNew; on failure it only shows the failure message.
    /// </summary>
    private void Recv_S2C_Hero_Resert(CPacket packet)
    {
        if (packet != null)
        {
            var recv = packet.GetBsonPacket<S2C_Hero_Resert>();
            int Result = recv.result;
            if (Result != 0)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StrengthenReset_Faild"));
            }
            else
            {
                HeroInven.Instance.Send_C2S_Hero_Inven();
                ItemInven.Instance.Send_C2S_Item_Inven();
                UserInfo.Instance.SendUserInfo();
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StrengthenReset_Success"), gameObject, "SetupStageNew");

            }
        }
    }
    #endregion
    #region ItemUpTAB
    /// <summary>
    /// With checkState true it fills the source panel from itemdata and the hero's drop list and
    /// opens it; otherwise it closes it. Either way it flips checkState.
    /// </summary>
    public void CheckUpItems()
    {
        if (checkState)
        {
            NativeDebug.LogError("CheckUpItems");
            if(checkCamerSource.sourceCamera == null)
            {
                checkCamerSource.sourceCamera = GameObject.Find ("UI Camera1").GetComponent<Camera>();
            }
            checkTitleLabel.text = SetcompoundUpTitle(itemdata);
            InitcompoundUpSlot(HeroInven.Instance.ActiveHero.tableData);
            LabelCheckBut.text = InGameMessageTable.GetPropertyFromLanguage("WantBack");
            IsShowcompoundItemUpPanel(true);
        }
        else
        {
            LabelCheckBut.text = InGameMessageTable.GetPropertyFromLanguage("Hero_Up_GainDes");
            IsShowcompoundItemUpPanel(false);
        }
        checkState = !checkState;
    }
    /// <summary>
    /// Slot i shows the quest named by DropOutId[i] for every slot but the last; a zero id or
    /// missing quest hides the slot, and the last slot is always hidden.
    /// </summary>
    private void InitcompoundUpSlot(HeroTableData itemCompoundId)
    {
		#region 英雄覺醒模式英雄覺醒峰登陸
        for (int i = 0; i < SlotsCompondUp.Length - 1; i++)
        {
            if (itemCompoundId.DropOutId[i] != 0)
            {
                SlotsCompondUp[i].IsMatrialMode = true;
                SlotsCompondUp[i].IsMatrialModeEnum = PictureBoolUISlotCompond.MatrialMode.heroUp;
				QuestTableData tempQT = Table<QuestTableData>.GetProperty(itemCompoundId.DropOutId[i]);
				if (tempQT != null)
				{
					SlotsCompondUp[i].Show(tempQT.ID, tempQT.Name, tempQT.QuestIcon);
					SlotsCompondUp[i].gameObject.SetActive(true);
				}
				else
				{
					SlotsCompondUp[i].Hide();
				}
                
            }
            else
            {
                SlotsCompondUp[i].Hide();
            }
        }
        SlotsCompondUp[(SlotsCompondUp.Length - 1)].gameObject.SetActive(false);
		#endregion
	}
    /// <summary>
    /// Reads OptionPoint from index 1 up into the slot of the same index; slot 0 is left as it is.
    /// </summary>
    private void InitcompoundUpSlot(ItemTableData itemCompoundId)
    {
        for (int i = 1; i < SlotsCompondUp.Length; i++)
        {
            if (itemCompoundId.OptionPoint[i] != 0)
            {
                SlotsCompondUp[i].IsMatrialMode = true;
                SlotsCompondUp[i].IsMatrialModeEnum = PictureBoolUISlotCompond.MatrialMode.heroUp;
                QuestTableData qt = Table<QuestTableData>.GetProperty(itemCompoundId.OptionPoint[i]);
                if (qt != null)
                {
                    SlotsCompondUp[i].Show(qt.ID, qt.Name, qt.QuestIcon);
                    SlotsCompondUp[i].gameObject.SetActive(true);
                }
                else
                {
                    SlotsCompondUp[i].Hide();
                }
            }
            else
            {
                SlotsCompondUp[i].Hide();
            }
        }
    }
    /// <summary>
    /// Puts the item's name into the localized "MaterialGetWay" text.
    /// </summary>
    private string SetcompoundUpTitle(ItemTableData tempCompound)
    {
        string tempStr = string.Empty;
        tempStr = string.Format(InGameMessageTable.GetPropertyFromLanguage("MaterialGetWay"), tempCompound.name);
        return tempStr;
    }
	public void IsShowcompoundItemUpPanel(bool isShowCompound)
		{
			compoundItemUp.SetActive (isShowCompound);
		}
    /// <summary>
    /// Opens the resource panel when checkState is false and closes it when true, the opposite test
    /// from CheckUpItems on the same flag.
    /// </summary>
    public void OnClickShowSource()
    {
        if (!checkState)
        {
            NativeDebug.LogError("CheckUpItems");
            StaticLbl_ResourceTitle.text = SetcompoundUpTitle(itemdata);
            InitSlot(itemdata);
            BtnLbl_Upcheck.text = InGameMessageTable.GetPropertyFromLanguage("WantBack");
            Obj_Resource.SetActive(true);

        }
        else
        {
            BtnLbl_Upcheck.text = InGameMessageTable.GetPropertyFromLanguage("Hero_Up_GainDes");
            Obj_Resource.SetActive(false);
        }

        checkState = !checkState;
    }
    /// <summary>
    /// Slot i reads OptionPoint[i + 1], leaving OptionPoint[0] to SetupHeroUpgrade, which uses it
    /// as the exp per book; the last slot is always hidden.
    /// </summary>
    private void InitSlot(ItemTableData itemCompoundId)
    {
        for (int i = 0; i < Slot_Resource.Length - 1; i++)
        {
            if (itemCompoundId.OptionPoint[i + 1] != 0)
            {
                Slot_Resource[i].IsMatrialMode = true;
                Slot_Resource[i].IsMatrialModeEnum = PictureBoolUISlotCompond.MatrialMode.heroUp;
                QuestTableData qt = Table<QuestTableData>.GetProperty(itemCompoundId.OptionPoint[i + 1]);
                Slot_Resource[i].Show(qt.ID, qt.Name, qt.QuestIcon);
                Slot_Resource[i].gameObject.SetActive(true);
            }
            else
            {
                Slot_Resource[i].Hide();
            }
        }
        Slot_Resource[(Slot_Resource.Length - 1)].gameObject.SetActive(false);
    }
    #endregion
    #region LevelupTAB
    /// <summary>
    /// Checks run in order: pending reply, account cap, hero cap, books held, then gold; the first
    /// one that fails shows its message and nothing is sent.
    /// </summary>
    public void OnClickUpLevel()
    {
        HeroInfo hero = HeroInven.Instance.ActiveHero;


        if (_isLevelupUpdata) { return; }
                
        if (Max == Lv){
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("limitLevel2"));
            return;
        }
        
		if (IsMaxLevel()){
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroMaxLevel"));
			return;
		}
		if (!IsMaterialEnough()){
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughMateriels"));
			return;
		}
		if (!IsGoldEnough()){
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_NeedGold"), gameObject, "BuyGold");
			return;
		}
		Send_C2S_HeroLevelup();
	}

    /// <summary>
    /// Uses the same checks as OnClickUpLevel but tests the hero cap through MaxLv and asks for
    /// confirmation before sending the one-key request.
    /// </summary>
    public void OnClickUpLevelOnekey()
    {
        if (_isLevelupUpdata) { return; }

        if (Lv == MaxLv)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("limitLevel"));
            return;
        }

        if (Max == Lv)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("limitLevel2"));
            return;
        }
        
        if (!IsMaterialEnough())
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughMateriels"));
            return;
        }
        if (!IsGoldEnough())
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_NeedGold"), gameObject, "BuyGold");
            return;
        }

        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Upgrade_OnekeySure"),
                                            gameObject,
                                            "SendOnekeyLevelUp");
    }

    private void SendOnekeyLevelUp()
    {
        Send_C2S_HeroLevelup(true);
    }

    /// <summary>
    /// Recomputes the hero cap with the same formula as SetupHeroUpgrade and reports true at or
    /// above it.
    /// </summary>
    private bool IsMaxLevel()
    {
        int MaxValue = 0;
        HeroInfo hero = HeroInven.Instance.ActiveHero;
		MaxValue = hero.tableData.MaxLevel + (hero.enchant * GlobalTable.GetNote ("HeroLevel_IntensifyRatio") / 100);

		if (hero.level < MaxValue)
			return false;

		return true;
    }
    /// <summary>
    /// Compares the books held with expCount from the last SetupHeroUpgrade.
    /// </summary>
    private bool IsMaterialEnough()
    {
        if (ItemInven.Instance.GetItemCountByTableID(_materialID) >= expCount)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Always returns true, so the gold branch in both level-up buttons never blocks.
    /// </summary>
    private bool IsGoldEnough()
    {
        return true;
    }
    /// <summary>
    /// Stores the hero's current fight ratio in FightRatioUI, sends the request and marks a reply
    /// as pending.
    /// </summary>
    public void Send_C2S_HeroLevelup(bool isOnekey = false)
    {
        FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.GetHeroInfo(HeroInven.Instance.ActiveHero.uid));
        CPacket packet = new CPacket();
        var Send = new C2S_Hero_Levelup();
        Send.hero_uid = HeroInven.Instance.ActiveHero.uid;
        Send.isOnekey = isOnekey;
        packet.AddBsonPacket(Send, PacketType.Hero_Levelup);
        ClientSocket.Instance.SendPacket(packet);
        _isLevelupUpdata = true;
    }
    /// <summary>
    /// On code 0, the levels gained are the reply level minus the cached hero level; for example 23
    /// − 20 = 3 redraws the tab at level 23. Codes 1 and 2 show their messages and release the
    /// pending flag.
    /// </summary>
    public void Recv_S2C_HeroLevelup(CPacket packet)
    {
        if (packet != null)
        {
            _s2cHeroLevelup = packet.GetBsonPacket<S2C_Hero_Levelup>();
            switch (_s2cHeroLevelup.errorCode)
            {
                case 0:
                    ItemInfo item = ItemInven.Instance.GetItem(_materialID);

                    HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(_s2cHeroLevelup.hero_uid);
                    SetupHeroUpgrade(_s2cHeroLevelup.level - heroInfo.level);
                    FightRatioUI.Instance.SetHeroEnchantFightRatio(heroInfo);
                    HeroUIInfo.Instance.SetupFightRatio(heroInfo);

                    if (TutorialUI.Instance && TutorialUI.Instance.IsTutorial())
                    {
                        TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kStateInfo, gameObject);
                    }
                    break;
                case 1:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroMaxLevel"));
                    _isLevelupUpdata = false;
                    break;
                case 2:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughMateriels"));
                    _isLevelupUpdata = false;
                    break;
                default:
                    break;
            }
        }
    }
    #endregion
}
