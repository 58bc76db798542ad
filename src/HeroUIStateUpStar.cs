/*
 * Drives the hero star-up (evolution) panel: a main materials page plus item-detail,
 * hero-material-selection and result stages, switched by SwitchStage. The main page fills item
 * slots from the evolution table. Clicking an item opens a breadcrumb of item ids that either
 * lists quests that drop it or offers a compound request. The hero stage builds a candidate list
 * of same-category heroes, lets the user sort and select them, and keeps the selection for the
 * evolution request. Server replies for compose and evolution arrive through handlers registered
 * in Start, and a successful evolution opens the result stage and reloads the inventories.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroUIStateUpStar : HeroUIStateBase
{
	/// <summary>
	/// Single live instance, assigned in Awake; other scripts reach this panel through it.
	/// </summary>
	public static HeroUIStateUpStar Instance;

	[SerializeField]
	private GameObject[] stages;
	[SerializeField]
	private HeroUIManager _manager = null;
	[SerializeField]
	private GameObject _ui = null;
	[SerializeField]
	private HeroUIStateUpStarMaterial[] materials = null;
	[SerializeField]
	private HeroUIStateUpStarMaterial heroMaterial = null;
	[SerializeField]
	private UILabel labelTitle = null;
	[SerializeField]
	private UILabel labelTip = null;
	[SerializeField]
	private UILabel labelUpstar = null;
	[SerializeField]
	private UILabel labelOneKeyOn = null;
	[SerializeField]
	private UILabel labelReset = null;

	#region HeroStage
	[SerializeField]
	private UILabel heroStage_TitleLabel = null;
	[SerializeField]
	private UILabel heroStage_LevelSortLabel = null;
	[SerializeField]
	private UILabel heroStage_StarSortLabel = null;
	[SerializeField]
	private UILabel heroStage_EnsureLabel = null;
	[SerializeField]
	private UILabel heroStage_BackLabel = null;
	[SerializeField]
	private UILabel heroStage_ChooseStaticLabel = null;
	[SerializeField]
	private UILabel heroStage_ChooseLabel = null;
	[SerializeField]
	private UIViewport heroStage_viewport = null;
	[SerializeField]
	private UITable heroCardRoot = null;
	[SerializeField]
	private GameObject heroCardPrefeb = null;
	[SerializeField]
	private UIButton heroStage_OkButton = null;
	[SerializeField]
	private GameObject heroStage_LevelSortObj = null;
	[SerializeField]
	private GameObject heroStage_StarSortObj = null;
	/// <summary>
	/// Heroes currently picked as evolution material. Send_HeroEvolution sends their uids, and Hide
	/// and OnClickHeroBackBtn clear it.
	/// </summary>
	private List<HeroInfo> heroSelected = new List<HeroInfo>();
	/// <summary>
	/// Pool of card objects reused across refreshes. Cards beyond the current candidate count are
	/// hidden, not destroyed.
	/// </summary>
	private List<HeroCard> heroCards = new List<HeroCard>();
	/// <summary>
	/// Candidate heroes for the selection stage. It is rebuilt only when isFromMaterialClick is
	/// set, so sorting and reselecting keep the same list between visits.
	/// </summary>
	private List<HeroInfo> heroDataList = new List<HeroInfo>();
	/// <summary>
	/// Sort direction flags, flipped on every click of their sort button. false means the next
	/// click sorts ascending.
	/// </summary>
	private bool _sortUp_Grade = false;
	private bool _sortUp_Level = false;

	/// <summary>
	/// When true, the next SetHeroDataList rebuilds the candidate list and resets the sort visuals,
	/// then clears this flag.
	/// </summary>
	public bool isFromMaterialClick = false;
	#endregion HeroStage

	#region ItemStage
	[SerializeField]
	private UILabel itemStage_TitleLabel = null;
	[SerializeField]
	private UILabel itemStage_ItemName = null;
	[SerializeField]
	private UISprite itemStage_ItemSprite = null;
	[SerializeField]
	private UILabel itemStage_ItemTip = null;
	[SerializeField]
	private UILabel itemStage_CountTip1 = null;
	[SerializeField]
	private UILabel itemStage_CountTip2 = null;
	[SerializeField]
	private UILabel itemStage_CountTipNum = null;
	[SerializeField]
	private UILabel itemStage_NeedLevel = null;
	[SerializeField]
	private UITable itemStage_ToggleRoot = null;
	[SerializeField]
	private GameObject itemStage_TogglePrefeb = null;
	[SerializeField]
	private UILabel itemStage_okLabel = null;
	[SerializeField]
	private UILabel itemStage_compoundLabel = null;
	[SerializeField]
	private UIButton itemStage_compoundButton = null;
	[SerializeField]
	private GameObject itemStage_compoundObj = null;
	[SerializeField]
	private GameObject itemStage_GetObj = null;
	[SerializeField]
	private UILabel itemStage_compoundTitleLabel = null;
	[SerializeField]
	private UILabel itemStage_GetTitleLabel = null;
	[SerializeField]
	private HeroUIStateUpStarItemCompound itemStage_PrincipalCompoundItem = null;
	[SerializeField]
	private HeroUIStateUpStarItemCompound[] itemStage_CompoundItems = null;
	[SerializeField]
	private UIViewport itemStage_viewport = null;
	[SerializeField]
	private UITable itemStage_QuestRoot = null;
	[SerializeField]
	private GameObject itemStage_QuestPrefeb = null;

	/// <summary>
	/// Last evolution reply from the server. SetupStage4 reads its table_id, and OnClickOK reads
	/// its uid to select the evolved hero.
	/// </summary>
	private S2C_Hero_Evolution s2c_hero_evolution = null;

	/// <summary>
	/// Pool of breadcrumb toggle objects, reused by position.
	/// </summary>
	private List<HeroUIStateUpStarItemToggle> itemStage_toggles = new List<HeroUIStateUpStarItemToggle>();
	/// <summary>
	/// Breadcrumb of item ids opened in the detail stage. The last entry is the item currently
	/// shown, and the entry used for compose requests.
	/// </summary>
	private List<int> itemStage_toggleIds = new List<int>();

	/// <summary>
	/// Pool of quest source slots, indexed by position in the item's OptionPoint array.
	/// </summary>
	private List<PictureBoolUISlotCompond> questSlots = new List<PictureBoolUISlotCompond>();
	#endregion ItemStage

	public HeroUIStateUpStarMaterial[] _materials { get { return materials; } }
	public int heroSelectedCount { get { return heroSelected.Count; } }
	public List<HeroInfo> _heroSelected { get { return heroSelected; } }

	public bool isShow { get { return _ui.activeInHierarchy; } }

	/// <summary>
	/// True while fewer heroes are selected than needed. With 3 needed and 2 selected, 3 - 2 = 1
	/// &gt; 0 gives true; with 3 selected the result is false.
	/// </summary>
	public bool canSelectMore { get { return heroMaterial._itemNeedCount - heroSelectedCount > 0; } }

	/// <summary>
	/// Keeps the first instance and destroys the whole GameObject of any later copy, so Instance
	/// never points at a duplicate.
	/// </summary>
	void Awake()
	{
		if (null != Instance)
		{
			GameObject.Destroy(this.gameObject);
			return;
		}

		Instance = this;
	}

	void Start()
	{
		Localization();

		// Both scroll viewports render through the lobby UI camera, so QuestLobbyUI.Instance must
		// exist before this Start runs.
		heroStage_viewport.sourceCamera = (QuestLobbyUI.Instance.GetComponent<UIStretch>()).uiCamera;
		itemStage_viewport.sourceCamera = (QuestLobbyUI.Instance.GetComponent<UIStretch>()).uiCamera;

		// Registers the reply handlers once per instance. The evolution reply handler also stores
		// the response that the result stage and OnClickOK depend on.
		PacketManager.Instance.AddPacket(PacketType.Item_Compose, new EventHandler(Recv_S2C_Item_Compose));
		PacketManager.Instance.AddPacket(PacketType.Hero_Evolution, new EventHandler(Recv_S2C_Hero_Evolution));
	}

	/// <summary>
	/// Fills every static label from the language table. It runs once in Start, so switching
	/// language afterwards does not update these texts.
	/// </summary>
	private void Localization()
	{
		#region MainPage
		labelTitle.text = InGameMessageTable.GetPropertyFromLanguage("MaterialType");
		labelUpstar.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIEvolution_Topinfo");
		labelOneKeyOn.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_OneKeyOn");
		labelReset.text = InGameMessageTable.GetPropertyFromLanguage("Reset");
		labelTip.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_Tip");
		#endregion MainPage

		#region HeroStage
		heroStage_TitleLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_TitleHeroMaterial");
		heroStage_LevelSortLabel.text = InGameMessageTable.GetPropertyFromLanguage("OrderByLevel");
		heroStage_StarSortLabel.text = InGameMessageTable.GetPropertyFromLanguage("OrderByGrade");
		heroStage_EnsureLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_Ensure");
		heroStage_BackLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_Cancel");
		heroStage_ChooseStaticLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_MaterialChoose");
		#endregion HeroStage

		#region ItemStage
		itemStage_TitleLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIEvolution_Topinfo");
		itemStage_CountTip1.text = InGameMessageTable.GetPropertyFromLanguage("HeroUp_ItemOwn1");
		itemStage_CountTip2.text = InGameMessageTable.GetPropertyFromLanguage("HeroUp_ItemOwn2");
		itemStage_okLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_Ensure");
		itemStage_compoundLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_Item_compound");		
		#endregion ItemStage
	}

	/// <summary>
	/// Escape is checked on every frame this component is enabled, not only while the panel is
	/// visible.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Hide();
		}
	}

	/// <summary>
	/// Does nothing unless both _manager and _ui are assigned. Each successful Show starts on the
	/// materials page.
	/// </summary>
	public void Show()
	{
		if (null != _manager && null != _ui)
		{
			HeroUIInfo.Instance.ChangeToggleState(HeroUIConst.StateType.kStateUpStar);

			base.Show();
			_ui.SetActive(true);

			SwitchStage(0);
		}
	}

	/// <summary>
	/// Clears the hero selection but keeps heroDataList. The candidate list is rebuilt on the next
	/// visit only if isFromMaterialClick is set.
	/// </summary>
	public void Hide()
	{
		if (null != _manager && null != _ui)
		{
			base.Hide();
			_ui.SetActive(false);

			heroSelected.Clear();
		}
	}

	#region ItemStage

	/// <summary>
	/// Drops the hero selection without touching the cards' visual state.
	/// </summary>
	public void ClearSelectList()
	{
		heroSelected.Clear();
	}

	/// <summary>
	/// Empties the breadcrumb. Call it before the first AddItemToggleList when a new item is opened
	/// from the main page.
	/// </summary>
	public void ClearItemToggleList()
	{
		itemStage_toggleIds.Clear();
	}

	/// <summary>
	/// Appends the item to the breadcrumb and immediately shows the detail stage for it, so the new
	/// id becomes the current item.
	/// </summary>
	public void AddItemToggleList(int itemId)
	{
		itemStage_toggleIds.Add(itemId);
		SwitchStage(1, itemId);
	}

	/// <summary>
	/// Truncates the breadcrumb so the entry at itemIndex becomes the last one, then shows it. With
	/// ids [A, B, C] and index 0, C and then B are removed and A is shown. Clicking the entry that
	/// is already last does nothing.
	/// </summary>
	public void RemoveItemToggleList(int itemIndex)
	{
		if (itemIndex == itemStage_toggleIds.Count - 1)
		{
			return;
		}
		else
		{
			for (int i = itemStage_toggleIds.Count - 1; i > itemIndex; i--)
			{
				itemStage_toggleIds.Remove(itemStage_toggleIds[i]);			
			}

			SwitchStage(1, itemStage_toggleIds[itemIndex]);
		}
	}

	/// <summary>
	/// Activates the stage root matching stageNum (index 0 is always kept active), makes sure the
	/// panel is visible, then runs that stage's setup. id is only used by stage 1. A stageNum
	/// outside 0 to 3 hides every extra stage and runs no setup.
	/// </summary>
	public void SwitchStage(int stageNum, int id = 0)
	{
		stages[0].SetActive(true);//材料界面保持默认状态（激活）

		for (int i = 1; i < stages.Length; i++)
		{
			stages[i].SetActive(i == stageNum);
		}

		if (!_ui.activeInHierarchy)
		{
			_ui.SetActive(true);
		}

		switch (stageNum)
		{
			case 0:     //材料界面
				SetupStage1();
				break;
			case 1:     //材料详细界面
				SetupStage2(id);
				break;
			case 2:     //英雄材料选择界面
				SetupStage3();
				break;
			case 3:     //英雄进阶结果界面
				SetupStage4();
				break;
		}
	}

	/// <summary>
	/// 进阶材料界面
	/// </summary>
	private void SetupStage1()
	{
		SetupMaterial();
	}

	/// <summary>
	/// 道具详细界面
	/// </summary>
	private void SetupStage2(int id)
	{
		// An id of 0 means no item to show. OnClickItemBackBtn passes 0 along with stage 0, so the
		// detail setup is skipped there.
		if (id == 0) { return; }

		SetupItemInfo(id);
		SetupItemToggle();
		SetupItemGetWay();
	}

	/// <summary>
	/// 进阶英雄选择界面
	/// </summary>
	private void SetupStage3()
	{
		SetHeroDataList(); //英雄列表
		SetupSlots();
	}

	/// <summary>
	/// Shows the before-and-after model screen for the evolution just completed. The evolved side
	/// always uses the current active hero. The earlier side uses the reply's table_id when it
	/// names a known hero, and falls back to the active hero for both sides otherwise. OnClickOK is
	/// passed to CommonUI by name as a string, so renaming that method requires changing these
	/// strings too.
	/// </summary>
	private void SetupStage4()
	{
		if (null != CommonUI.Instance && null != HeroInven.Instance && null != HeroUIModelManager.Instance)
		{
			// All three instance checks must pass before the list is hidden. HeroListUI,
			// FightRatioUI and HeroUIDataManager are used without checks.
			HeroListUI.Instance.Hide();

			HeroTableData afterHero = HeroInven.Instance.ActiveHero.tableData;
			FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.ActiveHero);
			if (null != s2c_hero_evolution && 0 < s2c_hero_evolution.table_id)
			{
				HeroTableData preHero = HeroTable.GetProperty(s2c_hero_evolution.table_id);
				if (null != preHero)
				{
					CommonUI.Instance.DisplayUpstarCharacterModel(afterHero.DataCode, preHero.DataCode,
						preHero.Title, preHero.Name, preHero.Grade,
						this, "OnClickOK", HeroInven.Instance.ActiveHero.breakLevel);
				}
				else
				{
					CommonUI.Instance.DisplayUpstarCharacterModel(afterHero.DataCode, afterHero.DataCode,
						afterHero.Title, afterHero.Name, afterHero.Grade,
						this, "OnClickOK", HeroInven.Instance.ActiveHero.breakLevel);
				}
			}
			else
			{
				CommonUI.Instance.DisplayUpstarCharacterModel(afterHero.DataCode, afterHero.DataCode,
						afterHero.Title, afterHero.Name, afterHero.Grade,
						this, "OnClickOK", HeroInven.Instance.ActiveHero.breakLevel);
			}
		}
	}

	/// <summary>
	/// Closes the result screen. It makes the hero with the reply's uid the active one, returns the
	/// hero UI to the info state and tab, hides this panel and CommonUI, and restores the top bar
	/// state. It relies on s2c_hero_evolution being set, which only happens after an evolution
	/// reply.
	/// </summary>
	public void OnClickOK()
	{
        HeroInven.Instance.ActiveHero = HeroInven.Instance.GetHeroInfo(s2c_hero_evolution.uid);
		GameObject aftergo = null;
		aftergo = HeroUIModelManager.Instance.GetHeros(HeroUIConst.ModelType.Hero, HeroInven.Instance.ActiveHero.tableData.DataCode);

		HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateInfo);
		HeroUIManager.Instance._contentType = HeroUIConst.ContentType.kHero;
		HeroUIStateUpStar.Instance.Hide();
		HeroUIInfo.Instance.Show();
		TopInfoUI.Instance._state = TopInfoUI.TopInfoUIState.kHeroUITeam;
		CommonUI.Instance.Hide();
	}
	// 初始化道具
	private void SetupMaterial()
	{
		HeroEvolutionTableData evoTable = Table<HeroEvolutionTableData>.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id);
		if (null != evoTable)
		{
			for (int i = 0; i < evoTable.EvolutionItems.Length; i++)
			{
				materials[i].SetupItem(evoTable.EvolutionItems[i], evoTable.EvolutionItemNums[i]);
			}
			heroMaterial.gameObject.SetActive(evoTable.HeroFragmentCount > 0);
			heroMaterial.SetupHero(evoTable.HeroFragmentID, evoTable.HeroFragmentCount);
		}
	}

	// 退出道具详细界面
	public void OnClickItemBackBtn()
	{
		SwitchStage(0, 0);
	}

	/// <summary>
	/// Shows the item's name, icon, tooltip and owned count. The level line wraps the
	/// required-level text in the success format when the active hero's level is at least UseLevel,
	/// and in the fail format otherwise. For example, UseLevel 30 with hero level 30 uses the
	/// success format.
	/// </summary>
	private void SetupItemInfo(int id)
	{
		ItemTableData itemTable = ItemTable.GetProperty(id);

		itemStage_ItemName.text = itemTable.Name;
		itemStage_ItemSprite.atlas = itemTable.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		itemStage_ItemSprite.spriteName = itemTable.IconID;
		itemStage_ItemTip.text = itemTable.ToolTip;
		// The owned count comes from the current item inventory, so it changes after a compose
		// once the inventory reloads.
		int count = ItemInven.Instance.GetItemCountByTableID(id);
		itemStage_CountTipNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUp_ItemOwnColor"), count);
		string needLevel = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_Item_Need_Level"), itemTable.UseLevel);

		if (HeroInven.Instance.ActiveHero.level >= itemTable.UseLevel)
		{
			itemStage_NeedLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUpSuccess"), needLevel);
		}
		else
		{
			itemStage_NeedLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUpFail"), needLevel);
		}
	}

	/// <summary>
	/// Rebuilds the breadcrumb toggles from itemStage_toggleIds. Pooled toggles past the id count
	/// are hidden, existing ones are reused by position, and new ones are created when the pool is
	/// short. The last toggle gets true as its second Setup argument, and every toggle receives its
	/// position for RemoveItemToggleList.
	/// </summary>
	private void SetupItemToggle()
	{
		if (itemStage_toggleIds.Count == 0)
		{
			return;
		}

		if (itemStage_toggles.Count > itemStage_toggleIds.Count)
		{
			for (int i = itemStage_toggleIds.Count; i < itemStage_toggles.Count; i++)
			{
				itemStage_toggles[i].gameObject.SetActive(false);
			}
		}

		for (int i = 0; i < itemStage_toggleIds.Count; i++)
		{
			if (i >= itemStage_toggles.Count)
			{
				HeroUIStateUpStarItemToggle toggle = NGUITools.AddChild(itemStage_ToggleRoot.gameObject, itemStage_TogglePrefeb).GetComponent<HeroUIStateUpStarItemToggle>();
				toggle.gameObject.name = "UpStarToggle" + i;
				toggle.Setup(itemStage_toggleIds[i], i == itemStage_toggleIds.Count - 1, i);

				itemStage_toggles.Add(toggle);
			}
			else
			{
				itemStage_toggles[i].gameObject.SetActive(true);
				itemStage_toggles[i].Setup(itemStage_toggleIds[i], i == itemStage_toggleIds.Count - 1, i);
			}
		}

		// Asks the table to lay out again on its next update, because toggles were shown, hidden
		// or added.
		itemStage_ToggleRoot.repositionNow = true;
	}

	/// <summary>
	/// Works on the last breadcrumb entry. OptionNO 0 shows quest sources where the item can be
	/// obtained; any other value shows the compound recipe.
	/// </summary>
	private void SetupItemGetWay()
	{
		ItemTableData finalItem = ItemTable.GetProperty(itemStage_toggleIds[itemStage_toggleIds.Count - 1]);

		if (finalItem.OptionNO == 0)
		{
			SetupGetObj(finalItem);
		}
		else
		{
			SetupCompoundObj(finalItem);
		}
	}

	/// <summary>
	/// Counts the non-zero OptionType entries and uses that number as how many leading recipe
	/// entries to show. SetupCompoundItems reads indexes 0 up to count - 1, so the table is
	/// expected to list its non-zero options first.
	/// </summary>
	private void SetupCompoundObj(ItemTableData data)
	{
		itemStage_compoundObj.SetActive(true);
		itemStage_GetObj.SetActive(false);

		itemStage_compoundTitleLabel.text = data.Name;
		// The principal slot shows the target item itself.
		itemStage_PrincipalCompoundItem.Setup(data.ID, 0, true);

		int optionCount = 0;
		for (int i = 0; i < data.OptionType.Length; i++)
		{
			if (data.OptionType[i] != 0)
			{
				optionCount++;
			}
		}

		SetupCompoundItems(optionCount, data);
	}

	/// <summary>
	/// Hides every pooled quest slot first, then shows one slot for each non-zero OptionPoint whose
	/// quest id exists in the quest table. A slot keeps its position in OptionPoint, so a zero or
	/// an unknown id leaves that position's slot hidden.
	/// </summary>
	private void SetupGetObj(ItemTableData data)
	{
		itemStage_compoundObj.SetActive(false);
		itemStage_GetObj.SetActive(true);

		itemStage_GetTitleLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_Item_GetwayTitle"), data.Name);
		if (questSlots.Count != 0)
		{
			for (int i = 0; i < questSlots.Count; i++)
			{
				questSlots[i].Hide();
			}
		}

		QuestTableData questData = null;
		int index = 0;
		for (int i = 0; i < data.OptionPoint.Length; i++)
		{
			if (data.OptionPoint[i] != 0)
			{
				// Linear search over the whole quest table for each source entry.
				questData = Array.Find<QuestTableData>(Table<QuestTableData>.DataList, rhs => rhs.id == data.OptionPoint[i]);
				if (null != questData)
				{
					if (i >= questSlots.Count)
					{
						PictureBoolUISlotCompond slot = NGUITools.AddChild(itemStage_QuestRoot.gameObject, itemStage_QuestPrefeb).GetComponent<PictureBoolUISlotCompond>();
						slot.gameObject.name = "PictureBoolUISlotCompond" + i;
						// Newly created slots get their mode set after Show. Reused slots keep the
						// mode they were given when they were created.
						slot.Show(data.OptionPoint[i], questData.Name, questData.QuestIcon);
						slot.IsMatrialModeEnum = PictureBoolUISlotCompond.MatrialMode.itemUp;
						questSlots.Add(slot);
					}
					else
					{
						questSlots[i].gameObject.SetActive(true);
						questSlots[i].Show(data.OptionPoint[i], questData.Name, questData.QuestIcon);
					}
				}
			}
		}

		itemStage_QuestRoot.repositionNow = true;
		this.itemStage_viewport.transform.localPosition = new Vector3(934.8783f, 361.708f, -200f);
	}

	/// <summary>
	/// Hides every recipe slot, then places count ingredients in a layout chosen by count: 1 uses
	/// slot 0; 2 uses slots 1 and 2; 3 uses 0 to 2; 4 uses 1 to 4; 5 uses 0 to 4. The array
	/// therefore needs at least five slots.
	/// </summary>
	private void SetupCompoundItems(int count, ItemTableData data)
	{
		for (int i = 0; i < itemStage_CompoundItems.Length; i++)
		{
			itemStage_CompoundItems[i].gameObject.SetActive(false);
		}

		// Starts as true, so a recipe with 0 or more than 5 ingredients leaves the compound button
		// enabled with no ingredients shown.
		bool allowed = true;

		switch (count)
		{
			case 0:
				break;
			case 1:
				itemStage_CompoundItems[0].Setup((int)data.OptionType[0], data.OptionPoint[0], false);
				itemStage_CompoundItems[0].gameObject.SetActive(true);
				allowed = itemStage_CompoundItems[0].isEnough;
				break;
			case 2:
				itemStage_CompoundItems[1].Setup((int)data.OptionType[0], data.OptionPoint[0], false);
				itemStage_CompoundItems[1].gameObject.SetActive(true);
				itemStage_CompoundItems[2].Setup((int)data.OptionType[1], data.OptionPoint[1], false);
				itemStage_CompoundItems[2].gameObject.SetActive(true);
				allowed = itemStage_CompoundItems[1].isEnough && itemStage_CompoundItems[2].isEnough;
				break;
			case 3:
				itemStage_CompoundItems[0].Setup((int)data.OptionType[0], data.OptionPoint[0], false);
				itemStage_CompoundItems[0].gameObject.SetActive(true);
				itemStage_CompoundItems[1].Setup((int)data.OptionType[1], data.OptionPoint[1], false);
				itemStage_CompoundItems[1].gameObject.SetActive(true);
				itemStage_CompoundItems[2].Setup((int)data.OptionType[2], data.OptionPoint[2], false);
				itemStage_CompoundItems[2].gameObject.SetActive(true);
				allowed = itemStage_CompoundItems[0].isEnough && itemStage_CompoundItems[1].isEnough
					&& itemStage_CompoundItems[2].isEnough;
				break;
			case 4:
				itemStage_CompoundItems[1].Setup((int)data.OptionType[0], data.OptionPoint[0], false);
				itemStage_CompoundItems[1].gameObject.SetActive(true);
				itemStage_CompoundItems[2].Setup((int)data.OptionType[1], data.OptionPoint[1], false);
				itemStage_CompoundItems[2].gameObject.SetActive(true);
				itemStage_CompoundItems[3].Setup((int)data.OptionType[2], data.OptionPoint[2], false);
				itemStage_CompoundItems[3].gameObject.SetActive(true);
				itemStage_CompoundItems[4].Setup((int)data.OptionType[3], data.OptionPoint[3], false);
				itemStage_CompoundItems[4].gameObject.SetActive(true);
				allowed = itemStage_CompoundItems[1].isEnough && itemStage_CompoundItems[2].isEnough
					&& itemStage_CompoundItems[3].isEnough && itemStage_CompoundItems[4].isEnough;

				break;
			case 5:
				itemStage_CompoundItems[0].Setup((int)data.OptionType[0], data.OptionPoint[0], false);
				itemStage_CompoundItems[0].gameObject.SetActive(true);
				itemStage_CompoundItems[1].Setup((int)data.OptionType[1], data.OptionPoint[1], false);
				itemStage_CompoundItems[1].gameObject.SetActive(true);
				itemStage_CompoundItems[2].Setup((int)data.OptionType[2], data.OptionPoint[2], false);
				itemStage_CompoundItems[2].gameObject.SetActive(true);
				itemStage_CompoundItems[3].Setup((int)data.OptionType[3], data.OptionPoint[3], false);
				itemStage_CompoundItems[3].gameObject.SetActive(true);
				itemStage_CompoundItems[4].Setup((int)data.OptionType[4], data.OptionPoint[4], false);
				itemStage_CompoundItems[4].gameObject.SetActive(true);
				allowed = itemStage_CompoundItems[0].isEnough
					&& itemStage_CompoundItems[1].isEnough && itemStage_CompoundItems[2].isEnough
					&& itemStage_CompoundItems[3].isEnough && itemStage_CompoundItems[4].isEnough;
				break;
			default:
				break;
		}
		// The button is enabled only when every shown ingredient reports isEnough.
		itemStage_compoundButton.isEnabled = allowed;
	}

	#endregion ItemStage

	#region HeroStage

	/// <summary>
	/// Cancels the selection stage. It clears card highlights, the candidate list and the
	/// selection, then returns to the materials page.
	/// </summary>
	public void OnClickHeroBackBtn()
	{
		ResetHeroCardState();
		heroDataList.Clear();
		heroSelected.Clear();
		SwitchStage(0);
	}

	/// <summary>
	/// Does nothing with an empty selection. If any selected hero has a table grade above 2, a
	/// confirmation box is shown, and it calls EnsureHero by name on this GameObject. Otherwise
	/// EnsureHero runs directly.
	/// </summary>
	public void OnClickHeroEnsureBtn()
	{
		if (heroSelectedCount == 0)
		{
			return;
		}

		for (int i = 0; i < heroSelectedCount; i++)
		{
			if (HeroTable.GetProperty(_heroSelected[i].hero_table_id).Grade > 2)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_HighGradeTip"), gameObject, "EnsureHero");
				return;
			}
		}

		EnsureHero();
	}

	/// <summary>
	/// Confirms the selection. Card highlights are cleared but heroSelected is kept, because the
	/// evolution request sends it.
	/// </summary>
	public void EnsureHero()
	{
		ResetHeroCardState();
		SwitchStage(0);
	}

	private void ResetHeroCardState()
	{
		if (heroCards.Count == 0)
		{
			return;
		}

		for (int i = 0; i < heroCards.Count; i++)
		{
			heroCards[i].ResetSelect();
		}
	}

	/// <summary>
	/// Rebuilding happens only after a material click. It resets both sort arrows and label
	/// colours, then collects every inventory hero other than the active one whose table Category
	/// matches the active hero's. The chosen-count label uses the success format once the selection
	/// reaches the need count. The OK button is enabled only at exact equality, for example 2 of 2
	/// but not 1 of 2.
	/// </summary>
	private void SetHeroDataList()
	{
		if (isFromMaterialClick)
		{
			isFromMaterialClick = false;
			heroDataList.Clear();
			heroStage_StarSortLabel.color = new Color32(255, 255, 255, 255);
			heroStage_LevelSortLabel.color = new Color32(255, 255, 255, 255);
			Vector3 rotAngle = new Vector3(0f, 0f, -90f);
			heroStage_LevelSortObj.transform.rotation = Quaternion.Euler(rotAngle);
			heroStage_StarSortObj.transform.rotation = Quaternion.Euler(rotAngle);

			int heroCategory = HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).Category;
			// The list is built in inventory order. Sorting only happens when a sort button is
			// clicked.
			for (int i = 0; i < HeroInven.Instance.HeroInvenData.hero.Count; i++)
			{
				if (HeroInven.Instance.HeroInvenData.hero[i].uid == HeroInven.Instance.ActiveHero.uid)
				{
					continue;
				}

				if (HeroTable.GetProperty(HeroInven.Instance.HeroInvenData.hero[i].hero_table_id).Category == heroCategory)
				{
					heroDataList.Add(HeroInven.Instance.HeroInvenData.hero[i]);
				}
			}
		}

		string numStr = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUp_Num"), heroSelectedCount, heroMaterial._itemNeedCount);

		if (heroSelectedCount >= heroMaterial._itemNeedCount)
		{
			heroStage_ChooseLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUpSuccess"), numStr);
		}
		else
		{
			heroStage_ChooseLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUpFail"), numStr);
		}

		heroStage_OkButton.isEnabled = heroSelectedCount == heroMaterial._itemNeedCount;
	}

	/// <summary>
	/// Syncs pooled cards with heroDataList by position. Extra cards are hidden, and missing ones
	/// are created from the prefab. A null entry hides the card at its position when one exists.
	/// </summary>
	private void SetupSlots()
	{
		if (heroCards.Count > heroDataList.Count)
		{
			for (int i = heroDataList.Count; i < heroCards.Count; i++)
			{
				heroCards[i].gameObject.SetActive(false);
			}
		}

		if (heroDataList.Count == 0)
		{
			return;
		}

		for (int i = 0; i < heroDataList.Count; i++)
		{
			if (null != heroDataList[i])
			{
				if (heroCards.Count <= i)
				{
					HeroCard card = NGUITools.AddChild(heroCardRoot.gameObject, heroCardPrefeb).GetComponent<HeroCard>();
					card.gameObject.name = "HeroCard" + i;
					card.UpdateCard(heroDataList[i]);
					heroCards.Add(card);
				}
				else
				{
					heroCards[i].gameObject.SetActive(true);
					heroCards[i].UpdateCard(heroDataList[i]);
				}
			}
			else if (heroCards.Count > i)
			{
				heroCards[i].gameObject.SetActive(false);
			}
		}

		// Lays out the table right away, not on the next update, so cards are placed as soon as
		// this returns.
		heroCardRoot.Reposition();
	}

	/// <summary>
	/// Ignores the add once the selection already holds the needed number of heroes. Duplicates are
	/// not checked here.
	/// </summary>
	public void AddSelectedHero(HeroInfo info)
	{
		if (heroSelectedCount == heroMaterial._itemNeedCount)
		{
			return;
		}

		heroSelected.Add(info);
	}

	/// <summary>
	/// Removes the first entry equal to info. It returns early on an empty selection.
	/// </summary>
	public void RemoveSelectedHero(HeroInfo info)
	{
		if (heroSelectedCount == 0)
		{
			return;
		}

		heroSelected.Remove(info);
	}

	/// <summary>
	/// Alternates the level sort on each click. The first click (flag false) uses SortLevelDown,
	/// which puts lower levels first, and points the arrow to -90. The next click uses SortLevelUp,
	/// which puts higher levels first, and points it to 90.
	/// </summary>
	public void OnClickSortLevel()
	{
		if (_sortUp_Level)
		{
			heroDataList.Sort((x, y) => { return SortLevelUp(x, y); });
			Vector3 rotAngle = new Vector3(0f, 0f, 90f);
			heroStage_LevelSortObj.transform.rotation = Quaternion.Euler(rotAngle);
		}
		else
		{
			heroDataList.Sort((x, y) => { return SortLevelDown(x, y); });
			Vector3 rotAngle = new Vector3(0f, 0f, -90f);
			heroStage_LevelSortObj.transform.rotation = Quaternion.Euler(rotAngle);
		}
		heroStage_StarSortLabel.color = new Color32(255, 214, 115, 255);
		heroStage_LevelSortLabel.color = new Color32(255, 255, 255, 255);
		_sortUp_Level = !_sortUp_Level;
		SetupSlots();
	}

	/// <summary>
	/// Same alternation for the grade sort: SortGradeDown (lowest grade first) on the first click,
	/// SortGradeUp (highest first) on the next, each followed by a card refresh.
	/// </summary>
	public void OnClickSortStar()
	{
		if (_sortUp_Grade)
		{
			heroDataList.Sort((x, y) => { return SortGradeUp(x, y); });
			Vector3 rotAngle = new Vector3(0f, 0f, 90f);
			heroStage_StarSortObj.transform.rotation = Quaternion.Euler(rotAngle);
		}
		else
		{
			heroDataList.Sort((x, y) => { return SortGradeDown(x, y); });
			Vector3 rotAngle = new Vector3(0f, 0f, -90f);
			heroStage_StarSortObj.transform.rotation = Quaternion.Euler(rotAngle);
		}
		heroStage_StarSortLabel.color = new Color32(255, 255, 255, 255);
		heroStage_LevelSortLabel.color = new Color32(255, 214, 115, 255);

		_sortUp_Grade = !_sortUp_Grade;
		SetupSlots();
	}

	/// <summary>
	/// Comparer that puts higher values first, checking level, then enchant, then table grade, then
	/// hero_table_id. It returns 0 only when all four match. For levels 10 and 20, src 10 falls
	/// through to 1, so the level 20 hero sorts ahead. Any null hero or null tableData returns 1.
	/// </summary>
	private int SortLevelUp(HeroInfo src, HeroInfo dest)
	{
		if (null == src || null == src.tableData || null == dest || null == dest.tableData)
		{
			return 1;
		}

		if (src.level > dest.level)
		{
			return -1;
		}
		else if (src.level == dest.level)
		{
			if (src.enchant > dest.enchant)
			{
				return -1;
			}
			else if (src.enchant == dest.enchant)
			{
				if (src.tableData.Grade > dest.tableData.Grade)
				{
					return -1;
				}
				else if (src.tableData.Grade == dest.tableData.Grade)
				{
					if (src.hero_table_id > dest.hero_table_id)
					{
						return -1;
					}
					else if (src.hero_table_id == dest.hero_table_id)
					{
						return 0;
					}
				}
			}
		}

		return 1;
	}

	/// <summary>
	/// Comparer that puts higher values first, checking table grade, then enchant, then level, then
	/// hero_table_id. Any null hero or null tableData returns 1.
	/// </summary>
	private int SortGradeUp(HeroInfo src, HeroInfo dest)
	{
		if (null == src || null == src.tableData || null == dest || null == dest.tableData)
		{
			return 1;
		}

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
				if (src.level > dest.level)
				{
					return -1;
				}
				else if (src.level == dest.level)
				{
					if (src.hero_table_id > dest.hero_table_id)
					{
						return -1;
					}
					else if (src.hero_table_id == dest.hero_table_id)
					{
						return 0;
					}
				}
			}
		}
		return 1;
	}

	/// <summary>
	/// Comparer that puts lower values first, checking grade, then enchant, then level, then
	/// hero_table_id, by returning 1 when src is greater. Any null hero or null tableData returns
	/// -1.
	/// </summary>
	private int SortGradeDown(HeroInfo src, HeroInfo dest)
	{
		if (null == src || null == src.tableData || null == dest || null == dest.tableData)
		{
			return -1;
		}

		if (src.tableData.Grade > dest.tableData.Grade)
		{
			return 1;
		}
		else if (src.tableData.Grade == dest.tableData.Grade)
		{
			if (src.enchant > dest.enchant)
			{
				return 1;
			}
			else if (src.enchant == dest.enchant)
			{
				if (src.level > dest.level)
				{
					return 1;
				}
				else if (src.level == dest.level)
				{
					if (src.hero_table_id > dest.hero_table_id)
					{
						return 1;
					}
					else if (src.hero_table_id == dest.hero_table_id)
					{
						return 0;
					}
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Comparer that puts lower values first, checking level, then enchant, then grade, then
	/// hero_table_id. For levels 20 and 10, src 20 returns 1, so the level 10 hero sorts ahead.
	/// </summary>
	private int SortLevelDown(HeroInfo src, HeroInfo dest)
	{
		if (null == src || null == src.tableData || null == dest || null == dest.tableData)
		{
			return -1;
		}

		if (src.level > dest.level)
		{
			return 1;
		}
		else if (src.level == dest.level)
		{
			if (src.enchant > dest.enchant)
			{
				return 1;
			}
			else if (src.enchant == dest.enchant)
			{
				if (src.tableData.Grade > dest.tableData.Grade)
				{
					return 1;
				}
				else if (src.tableData.Grade == dest.tableData.Grade)
				{
					if (src.hero_table_id > dest.hero_table_id)
					{
						return 1;
					}
					else if (src.hero_table_id == dest.hero_table_id)
					{
						return 0;
					}
				}
			}
		}

		return -1;
	}
	#endregion HeroStage

	#region ButtonClick

	/// <summary>
	/// Checks run in a fixed order and stop at the first message shown: the candidate count against
	/// the hero need count, then each item slot's needLevel against the active hero's level, then
	/// whether every item slot is enough, then gold against the evolution cost. Only when all pass
	/// is the request sent.
	/// </summary>
	public void OnClickUpstar()
	{
		#region Check Data
		if (heroDataList.Count < heroMaterial._itemNeedCount)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_HeroMaterialNotEnough"));
			return;
		}

		bool itemAllowed = true;
		for (int i = 0; i < materials.Length; i++)
		{
			// The level check returns inside the loop. The item shortage message only appears when
			// no slot needs a higher level.
			if (materials[i].needLevel > HeroInven.Instance.ActiveHero.level)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_HeroLevelNotEnough"));
				return;
			}

			if (materials[i].isEnough == false)
			{
				itemAllowed = false;
			}
		}

		if (itemAllowed == false)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_ItemMaterialNotEnough"));
			return;
		}

		// The evolution row is looked up again here without a null check, unlike SetupMaterial.
		if (UserInfo.Instance.UserInfoData.gold < Table<HeroEvolutionTableData>.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).EvolutionMoneyCount)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeResult.kNotEnoughGold"));
			return;
		}
		#endregion Check Data

		Send_HeroEvolution();
	}

	/// <summary>
	/// Sends the selected heroes' uids as materials along with the active hero's uid. The reply
	/// arrives in Recv_S2C_Hero_Evolution. Every caller shown uses the default, so IsUseGem is
	/// false.
	/// </summary>
	private void Send_HeroEvolution(bool usegem = false)
	{
		int[] uids = new int[heroSelected.Count];
		for (int i = 0; i < heroSelected.Count; i++)
		{
			uids[i] = heroSelected[i].uid;
		}

		CPacket packet = new CPacket();
		C2S_Hero_Evolution msg = new C2S_Hero_Evolution();
		msg.material_ids = uids;
		msg.awakeHeroUid = HeroInven.Instance.ActiveHero.uid;
		msg.IsUseGem = usegem;
		packet.AddBsonPacket(msg, PacketType.Hero_Evolution);
		// SendPacketWaitRequest is used for both requests here, and the result is handled only by
		// the registered reply handlers.
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	public void OnClickCompound()
	{
		Send_ItemCompose();
	}

	/// <summary>
	/// Requests compose of the current breadcrumb item, so itemStage_toggleIds must not be empty
	/// when the compound button is clicked.
	/// </summary>
	private void Send_ItemCompose()
	{
		CPacket packet = new CPacket();
		C2S_Item_Compose msg = new C2S_Item_Compose();
		msg.itemid = itemStage_toggleIds[itemStage_toggleIds.Count - 1];
		packet.AddBsonPacket(msg, PacketType.Item_Compose);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	#endregion ButtonClick

	#region Recv
	/// <summary>
	/// On result 0, it refreshes the detail stage for the same last breadcrumb item and shows the
	/// item name with "+1" through FightRatioUI. Any other result is ignored without a message.
	/// </summary>
	private void Recv_S2C_Item_Compose(CPacket packet)
	{
		if (packet != null)
		{
			S2C_Item_Compose recv = packet.GetBsonPacket<S2C_Item_Compose>();
			if (recv.result == 0)
			{
				SwitchStage(1, itemStage_toggleIds[itemStage_toggleIds.Count - 1]);
				ItemTableData itemTable=ItemTable.GetProperty(itemStage_toggleIds[itemStage_toggleIds.Count - 1]);
				FightRatioUI.Instance.SetItemInfo(string.Format("{0} +{1}", itemTable.name, 1));
			}
		}
	}

	/// <summary>
	/// Keeps the reply in s2c_hero_evolution before checking it. Non-zero results show a message
	/// chosen by code: 2 and 3 share one message, and any unlisted code gets the generic server
	/// error. It then returns without changing stage.
	/// </summary>
	private void Recv_S2C_Hero_Evolution(CPacket packet)
	{
		if (packet != null)
		{
			s2c_hero_evolution = packet.GetBsonPacket<S2C_Hero_Evolution>();

			if (s2c_hero_evolution.result != 0)
			{
				switch (s2c_hero_evolution.result)
				{
					case 1:
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Hero_Nor_Exit"));
						break;
					case 2:
					case 3:
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionMaterialNotenough"));
						break;
					case 4:
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeResult.kNotEnoughGold"));
						break;
					case 5:
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShardWarring03"));
						break;
					case 6:
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Hero_EnchantLevel_Limit"));
						break;
					default:
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_txtHeroEvolutionServerError"));
						break;
				}
				return;
			}

			// Success also requires a positive table_id and uid. SwitchStage(3) runs SetupStage4
			// before the user, hero and item inventory reloads are requested, so the result screen
			// reads the active hero as it stands at that moment.
			if (null != s2c_hero_evolution && 0 < s2c_hero_evolution.table_id && 0 < s2c_hero_evolution.uid)
			{
				SwitchStage(3);

				UserInfo.Instance.SendUserInfo(false);
				HeroInven.Instance.Send_C2S_Hero_Inven(true);
				ItemInven.Instance.Send_C2S_Item_Inven(true);

				SoundManager.Instance.PlayHeroSound(HeroInven.Instance.ActiveHero.tableData.DataCode);
			}
		}
	}
	#endregion Recv

	/// <summary>
	/// Reports whether the active hero could evolve from inventory alone. Every evolution item must
	/// be owned in at least its required count, and the number of other heroes sharing the active
	/// hero's Category must reach HeroFragmentCount. For example, 2 required and 1 matching hero
	/// returns false. It returns false when the hero has no evolution row. Gold and level are not
	/// checked here.
	/// </summary>
	public bool CheckUpstarEnable()
	{
		HeroEvolutionTableData evoTable = Table<HeroEvolutionTableData>.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id);
		if (null != evoTable)
		{
			for (int i = 0; i < evoTable.EvolutionItems.Length; i++)
			{
				if (ItemInven.Instance.GetItemCountByTableID(evoTable.EvolutionItems[i]) < evoTable.EvolutionItemNums[i])
				{
					return false;
				}
			}

			int heroCategory = HeroTable.GetProperty(HeroInven.Instance.ActiveHero.hero_table_id).Category;

			int sameCategoryCount = 0;
			for (int i = 0; i < HeroInven.Instance.HeroInvenData.hero.Count; i++)
			{
				if (HeroInven.Instance.HeroInvenData.hero[i].uid == HeroInven.Instance.ActiveHero.uid)
				{
					continue;
				}

				if (HeroTable.GetProperty(HeroInven.Instance.HeroInvenData.hero[i].hero_table_id).Category == heroCategory)
				{
					sameCategoryCount++;
				}
			}
			if (sameCategoryCount < evoTable.HeroFragmentCount)
			{
				return false;
			}

			return true;
		}
		else
		{
			return false;
		}
	}
}
