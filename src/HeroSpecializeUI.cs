/*
 * Runs the hero specialization screen. It has a main view listing three attribute slots and a
 * detail view for upgrading one attribute with material and optional potion cards. Show fills the
 * header and calls UpdateUI. ShowSpecializeDetail stores the chosen table row and type, builds or
 * refreshes the potion cards in setUp and fills the labels. Card taps go through
 * SelectPortionText, which toggles selection and recomputes the bonus in addRate;
 * Send_C2S_Specialize_Upgrade sends the selected item uids, and the registered packet handlers
 * write the server's new level into the hero and request fresh inventories.
 */
using UnityEngine;

public class HeroSpecializeUI : MonoBehaviour
{
	/// <summary>
	/// Only this many entries of _skillSlotUI are filled and shown; UpdateUI hides any further
	/// slots.
	/// </summary>
	private const int ATTRIBUTE_MAX = 3;

	/// <summary>
	/// Item table id of the special potion, which always sits in the last Portion slot, index
	/// PORTION_MAX.
	/// </summary>
	private const int PORTION_SPECIAL_ID = 3071;

	public static HeroSpecializeUI Instance;

	/// <summary>
	/// Main shows obj[0] and Detail shows obj[1]; Hide reads this to decide between closing the
	/// screen and going back to Main.
	/// </summary>
	public HeroSpecializeUI.SpecializeState state = HeroSpecializeUI.SpecializeState.Main;

	/// <summary>
	/// The attribute the detail view edits. Its int value indexes _heroInfo.specializeLevel and is
	/// sent as the packet type, while value plus one is the type passed to SpecializationTable
	/// lookups.
	/// </summary>
	private HeroSpecializeUI.SpecializeType stype;

	private HeroInfo _heroInfo;

	private SpecializationTableData curSpecializeTable;

	private SpecializationTableData nextSpecializeTable;

	/// <summary>
	/// Bonus percentage shown in _label_add; set by SelectPortionText and zeroed on every
	/// switchState.
	/// </summary>
	private int addRate;

	/// <summary>
	/// obj[0] is the main panel and obj[1] the detail panel.
	/// </summary>
	public GameObject[] obj;

	public UILabel _label_NameTitle;

	public UILabel _label_Name;

	public UILabel _label_Desc;

	public UILabel _staticLabel_Tip1;

	public UILabel _staticLabel_Tip2;

	public UILabel _staticLabel_Tip3;

	public UILabel _label_cost;

	public UILabel _label_left;

	public UILabel _label_rate;

	public UILabel _label_add;

	public UILabel _label_level;

	public UILabel _label_cur_desc;

	public UILabel _label_next_desc;

	public UILabel _label_cur_value;

	public UILabel _label_next_value;

	public HeroSpecializeSlotUI[] _skillSlotUI;

	public GameObject SkillUpgradeEffect;

	/// <summary>
	/// Number of normal potion cards, read in Start from the Note of the SpecializationTips global
	/// row.
	/// </summary>
	private int PORTION_MAX;

	/// <summary>
	/// Null until the first setUp, then length PORTION_MAX + 1: normal cards at 0 to PORTION_MAX -
	/// 1 and the special card at PORTION_MAX.
	/// </summary>
	private HeroSpecializeUI.Portion[] _portions;

	public GameObject _portionPrefab;

	public GameObject[] _portionPositions;

	public GameObject[] _potionToolTipPositions;

	public UIButton _btnUpgrade;

	public UIButton _btnReset;

	private Camera _mainCamera;

	public SpecializeFail speFail;

	public UILabel[] _userSpecialCard;

	public HeroPortionCard SpecialCard;

	public UILabel[] itemNameLbl;

	/// <summary>
	/// descLbl1 to descLbl3 hold uncoloured label texts captured in Start, so colour prefixes can
	/// be reapplied without piling up.
	/// </summary>
	private string descLbl1;

	private string descLbl2;

	private string descLbl3;

	public UILabel lab_1;

	public UILabel lab_2;

	public UILabel lab_3;

	public UILabel lab_4;

	public UILabel lab_5;

	public UILabel lab_6;

	public UILabel okbutton;

	/// <summary>
	/// Builds a new array on every read, one longer than Note, from the pipe-separated StringNote.
	/// Only the first Note pieces are parsed, so the last entry and any empty pieces stay 0; for
	/// example Note 3 and "101|102|103" give {101, 102, 103, 0}.
	/// </summary>
	public int[] SpeciaAttrs
	{
		get
		{
			int[] retArray = new int[Table<GlobalTableData>.GetProperty("SpecializationTips").Note + 1];
			string[] strArray = Table<GlobalTableData>.GetProperty("SpecializationTips").StringNote.Split(new char[] { '|' });
			for (int i = 0; i < retArray.Length - 1; i++)
			{
				if (!string.IsNullOrEmpty(strArray[i]))
				{
					retArray[i] = int.Parse(strArray[i]);
				}
			}
			return retArray;
		}
	}

	private void Awake()
	{
		// Instance is set before the object is deactivated, so other code can reach the screen
		// while it is hidden.
		Instance = this;
		gameObject.SetActive(false);
	}

	private void Start()
	{
		okbutton.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label");
		lab_1.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips5");
		lab_2.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips6");
		lab_3.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips13");
		lab_4.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips3");
		lab_5.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips4");
		lab_6.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips10");
		_staticLabel_Tip1.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_Tips1");
		_staticLabel_Tip2.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips2");
		_staticLabel_Tip3.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips7");
		_label_Desc.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips10");
		// Awake deactivates the object, so Start and these handler registrations happen only after
		// the screen is first activated.
		PacketManager.Instance.AddPacket(PacketType.Hero_Specialize, new EventHandler(Recv_S2C_Hero_Skill_Specialize));
		PacketManager.Instance.AddPacket(PacketType.Hero_SpecializeReset, new EventHandler(Recv_S2C_Hero_SpecializeReset));
		PORTION_MAX = Table<GlobalTableData>.GetProperty("SpecializationTips").Note;
		// Captured before setUp or SelectPortionText prepend colour codes; descLbl3 takes the text
		// just assigned above.
		descLbl1 = _userSpecialCard[0].text;
		descLbl2 = _userSpecialCard[1].text;
		descLbl3 = _label_Desc.text;
	}

	/// <summary>
	/// Switches the surrounding hero UI to the specialize state, stores the hero and sets the title
	/// and coloured name. The break name comes from HeroInven's active hero's break level, not from
	/// heroInfo.
	/// </summary>
	public void Show(HeroInfo heroInfo)
	{
		HeroUIInfo.Instance.ChangeToggleState(HeroUIConst.StateType.kStateHeroSpecialize);
		TopInfoUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kSpecialize);
		HeroUIStateInfo.Instance.Hide();
		_heroInfo = heroInfo;
		gameObject.SetActive(true);
		_label_NameTitle.text = heroInfo.tableData.Title;
		HeroBreakData heroBreakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(HeroInven.Instance.ActiveHero.breakLevel);
		_label_Name.text = string.Format("{0}{1}.{2}[-]", HeroGradeColor.GetHeroGradeColor(heroInfo.tableData.Colour), heroBreakData.BreakName, heroInfo.tableData.name);
		UpdateUI();
	}

	/// <summary>
	/// On the first call, creates PORTION_MAX normal cards under _portionPositions and binds
	/// SpecialCard as the last slot. On every call, it matches each slot to the inventory item with
	/// its table id, sets the shown count and clears selection, then colours the tip labels.
	/// </summary>
	private void setUp()
	{
		int tableId = 0;
		ItemInfo itemInfo = null;
		if (_portions == null)
		{
			GameObject cardObject = null;
			_portions = new HeroSpecializeUI.Portion[PORTION_MAX + 1];
			for (int i = 0; i < PORTION_MAX; i++)
			{
				cardObject = NGUITools.AddChild(_portionPositions[i], _portionPrefab);
				cardObject.transform.localScale = new Vector3(1f, 1f, 1f);
				if (cardObject != null)
				{
					tableId = SpeciaAttrs[i];
					_portions[i].Card = cardObject.GetComponentInChildren<HeroPortionCard>();
					_portions[i].Card.UpdateCard(tableId, i, 0);
					_portions[i].SelectImg = _portions[i].Card._spriteSelected;
					cardObject.name = string.Format("HeroPotionCardNormal{0}", i + 1);
				}
			}
			// The special potion's id is fixed in code and not read from the table.
			tableId = PORTION_SPECIAL_ID;
			_portions[PORTION_MAX].Card = SpecialCard;
			_portions[PORTION_MAX].Card.UpdateCard(tableId, PORTION_MAX, 0);
			_portions[PORTION_MAX].SelectImg = _portions[PORTION_MAX].Card._spriteSelected;
		}
		for (int j = 0; j <= PORTION_MAX; j++)
		{
			tableId = SpeciaAttrs[j];
			if (j == PORTION_MAX)
			{
				tableId = PORTION_SPECIAL_ID;
			}
			itemInfo = ItemInven.Instance.ItemInvenData.item.Find((ItemInfo aInfo) => aInfo.item_table_id == tableId);
			if (itemInfo != null)
			{
				// Slots at indices up to BuffItemSlotCount show the real stack; for example a
				// count of 2 gives real counts in slots 0, 1 and 2. Later slots keep the item but
				// show 0.
				if (j <= UserInfo.Instance.UserInfoData.accountInfo.BuffItemSlotCount)
				{
					_portions[j].Info = itemInfo;
					_portions[j].Card.SetCount(itemInfo.stack_count);
				}
				else
				{
					_portions[j].Info = itemInfo;
					_portions[j].Card.SetCount(0);
				}
			}
			else
			{
				// With no matching item, the slot gets a fresh ItemInfo carrying only the table
				// id.
				ItemInfo info = new ItemInfo();
				info.item_table_id = tableId;
				_portions[j].Info = info;
				_portions[j].Card.SetCount(0);
			}
			_portions[j].IsSelect = false;
		}
		// A ConstantRate of 0 marks the fail case: the first tip line is shown in red. Otherwise
		// the second line is shown in green. The bracketed hex prefixes are NGUI colour codes.
		bool isFail = curSpecializeTable.ConstantRate == 0;
		_userSpecialCard[0].gameObject.SetActive(isFail);
		_userSpecialCard[1].gameObject.SetActive(!isFail);
		_userSpecialCard[0].text = colorControl(isFail, true);
		_userSpecialCard[1].text = colorControl(isFail, false);
		if (isFail)
		{
			_label_Desc.text = string.Format("[FF0000]" + descLbl3);
		}
		else
		{
			_label_Desc.text = string.Format("[33FF00]" + descLbl3);
		}
	}

	/// <summary>
	/// Picks descLbl1 when isFirst, else descLbl2, and prefixes red when isFail and green
	/// otherwise.
	/// </summary>
	private string colorControl(bool isFail, bool isFirst)
	{
		if (isFirst)
		{
			return isFail ? ("[FF0000]" + descLbl1) : ("[33FF00]" + descLbl1);
		}
		return isFail ? ("[FF0000]" + descLbl2) : ("[33FF00]" + descLbl2);
	}

	/// <summary>
	/// Ignores a tableId of 0 or less and an out-of-range position. A normal card deselects the
	/// other normal cards, so at most one normal card is selected, while the special card toggles
	/// on its own.
	/// </summary>
	public void SelectPortionText(int tableId, int position)
	{
		if (0 < tableId && position < _portions.Length)
		{
			ItemTableData ipData = ItemTable.GetProperty(tableId);
			_portions[position].IsSelect = !_portions[position].IsSelect;
			for (int i = 0; i < PORTION_MAX; i++)
			{
				if (position != PORTION_MAX && i != position && _portions[i].IsSelect)
				{
					_portions[i].IsSelect = false;
				}
			}
			if (position != PORTION_MAX)
			{
				// A normal potion sets addRate to its own bonus plus the special potion bonus when
				// that card is also selected.
				addRate = (_portions[position].IsSelect ? ipData.OptionPoint[0] : 0) + (_portions[PORTION_MAX].IsSelect ? ItemTable.GetProperty(PORTION_SPECIAL_ID).OptionPoint[0] : 0);
			}
			// The special card changes addRate step by step. For example, a normal card worth 10
			// gives 10; selecting a special card worth 5 makes 15, and deselecting it returns to
			// 10.
			if (position == PORTION_MAX)
			{
				if (_portions[position].IsSelect)
				{
					addRate += ipData.OptionPoint[0];
				}
				else
				{
					addRate -= ipData.OptionPoint[0];
				}
			}
			// Clamped at 0, so the label never shows a negative bonus.
			addRate = ((addRate < 0) ? 0 : addRate);
			_label_add.text = addRate + "%";
			// Only in the fail case does the special card swap the tips: selected shows the second
			// line in green, unselected shows the first line in red.
			bool isFail = curSpecializeTable.ConstantRate == 0;
			if (isFail)
			{
				_userSpecialCard[0].gameObject.SetActive(!_portions[PORTION_MAX].IsSelect);
				_userSpecialCard[1].gameObject.SetActive(_portions[PORTION_MAX].IsSelect);
				_userSpecialCard[0].text = colorControl(!_portions[PORTION_MAX].IsSelect, true);
				_userSpecialCard[1].text = colorControl(!_portions[PORTION_MAX].IsSelect, false);
				if (!_portions[PORTION_MAX].IsSelect)
				{
					_label_Desc.text = string.Format("[FF0000]" + descLbl3);
				}
				else
				{
					_label_Desc.text = string.Format("[33FF00]" + descLbl3);
				}
			}
		}
	}

	/// <summary>
	/// Returns one entry per slot: the item uid when the slot is selected, otherwise 0. All entries
	/// are 0 when the cards are not built.
	/// </summary>
	public int[] GetSelectPortion()
	{
		int[] selectedUids = new int[PORTION_MAX + 1];
		if (_portions != null && PORTION_MAX == _portions.Length - 1)
		{
			for (int i = 0; i <= PORTION_MAX; i++)
			{
				if (_portions[i].Info != null)
				{
					selectedUids[i] = (_portions[i].IsSelect ? _portions[i].Info.uid : 0);
				}
				else
				{
					selectedUids[i] = 0;
				}
			}
		}
		return selectedUids;
	}

	/// <summary>
	/// Returns to Main, which also zeroes addRate, and fills each shown slot from the hero's level
	/// for attribute i, looked up with type i + 1.
	/// </summary>
	public void UpdateUI()
	{
		switchState(HeroSpecializeUI.SpecializeState.Main);
		for (int i = 0; i < _skillSlotUI.Length; i++)
		{
			if (i < ATTRIBUTE_MAX)
			{
				SpecializationTableData curSpecial = _heroInfo.GetSpecializeFromLevel(_heroInfo.specializeLevel[i], i + 1);
				_skillSlotUI[i].gameObject.SetActive(true);
				_skillSlotUI[i].SetData(i, curSpecial);
			}
			else
			{
				_skillSlotUI[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Does nothing while the failure popup is visible. From Detail, it goes back to the refreshed
	/// main view instead of closing.
	/// </summary>
	public void Hide()
	{
		if (speFail.gameObject.activeSelf)
		{
			return;
		}
		if (state == HeroSpecializeUI.SpecializeState.Main)
		{
			TopInfoUI.Instance.Hide();
			gameObject.SetActive(false);
			HeroUIStateInfo.Instance.Show();
		}
		else
		{
			UpdateUI();
		}
	}

	public void OnClockButtonClick()
	{
		Hide();
	}

	/// <summary>
	/// Reruns the detail view with the stored type and table; this clears card selection and
	/// addRate.
	/// </summary>
	public void RefreshDetail()
	{
		ShowSpecializeDetail((int)stype, curSpecializeTable);
	}

	public void ShowSpecializeDetail(int type, SpecializationTableData table)
	{
		// Table and type are stored before setUp and ShowDetail, which read curSpecializeTable.
		curSpecializeTable = table;
		stype = (HeroSpecializeUI.SpecializeType)type;
		switchState(HeroSpecializeUI.SpecializeState.Detail);
		setUp();
		ShowDetail();
	}

	public void ShowDetail()
	{
		int materialCount = 0;
		// Material stock is the stack count of the inventory item with table id 3061, or 0 if
		// absent. Upgrade is enabled only when the stock covers UseItemN.
		ItemInfo itemInfo = ItemInven.Instance.ItemInvenData.item.Find((ItemInfo aInfo) => aInfo.item_table_id == 3061);
		materialCount = ((itemInfo != null) ? itemInfo.stack_count : 0);
		_btnUpgrade.isEnabled = materialCount >= curSpecializeTable.UseItemN;
		addRate = ((addRate <= 0) ? 0 : addRate);
		_label_cost.text = curSpecializeTable.UseItemN.ToString();
		_label_left.text = materialCount.ToString();
		// SuccessRate is divided by 100 for display, so 5000 shows as 50%.
		_label_rate.text = (curSpecializeTable.SuccessRate / 100).ToString() + "%";
		_label_add.text = addRate + "%";
		_label_level.text = curSpecializeTable.SpeGrade.ToString();
		// Reset is only offered above grade 0.
		_btnReset.isEnabled = curSpecializeTable.SpeGrade != 0;
		ShowHeroStatus();
	}

	public void ShowHeroStatus()
	{
		// The next row is taken as ID + 1. Past the last row it falls back to the current row, so
		// both values then match.
		SpecializationTableData specializationTableData = Table<SpecializationTableData>.GetProperty(curSpecializeTable.ID + 1);
		if (specializationTableData == null)
		{
			specializationTableData = curSpecializeTable;
		}
		switch (stype)
		{
		case HeroSpecializeUI.SpecializeType.Attack:
			_label_cur_desc.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_NowAttack");
			_label_next_desc.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_NextAttack");
			_label_cur_value.text = curSpecializeTable.AttAmount1.ToString();
			_label_next_value.text = specializationTableData.AttAmount1.ToString();
			break;
		case HeroSpecializeUI.SpecializeType.Defense:
			_label_cur_desc.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_NowDefense");
			_label_next_desc.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_NextDefense");
			_label_cur_value.text = curSpecializeTable.AttAmount1.ToString();
			_label_next_value.text = specializationTableData.AttAmount1.ToString();
			break;
		case HeroSpecializeUI.SpecializeType.Hp:
			_label_cur_desc.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_NowLifeValue");
			_label_next_desc.text = InGameMessageTable.GetPropertyFromLanguage("Specialization_NextLifeValue");
			_label_cur_value.text = curSpecializeTable.AttAmount1.ToString();
			_label_next_value.text = specializationTableData.AttAmount1.ToString();
			break;
		}
	}

	/// <summary>
	/// Refuses locally when the sum of all specialize levels reaches the hero level. For example,
	/// levels 3, 2 and 5 with hero level 10 show the max-level message.
	/// </summary>
	public void Send_C2S_Specialize_Upgrade()
	{
		int totalGrade = 0;
		int[] specializeLevel = _heroInfo.specializeLevel;
		foreach (int val in specializeLevel)
		{
			totalGrade += val;
		}
		Debug.Log(totalGrade);
		if (totalGrade >= _heroInfo.level)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SpecializationLevelMax"));
			return;
		}
		if (FightRatioUI.Instance != null)
		{
			FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.ActiveHero);
		}
		// Zero entries are dropped, so portionId lists only the uids of selected potions.
		int[] selectedUids = System.Array.FindAll(GetSelectPortion(), (int portion) => !(portion == 0));
		CPacket cPacket = new CPacket();
		C2S_Hero_Specialize c2s_Hero_Specialize = new C2S_Hero_Specialize();
		c2s_Hero_Specialize.hero_uid = _heroInfo.uid;
		c2s_Hero_Specialize.type = (int)stype;
		c2s_Hero_Specialize.portionId = selectedUids;
		cPacket.AddBsonPacket(c2s_Hero_Specialize, PacketType.Hero_Specialize);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	/// <summary>
	/// Clears all card selections first and writes the returned level into the hero whatever the
	/// result. Labels are not refreshed here.
	/// </summary>
	private void Recv_S2C_Hero_Skill_Specialize(CPacket packet)
	{
		S2C_Hero_Specialize bsonPacket = packet.GetBsonPacket<S2C_Hero_Specialize>();
		for (int i = 0; i < _portions.Length; i++)
		{
			_portions[i].IsSelect = false;
		}
		if (bsonPacket != null)
		{
			_heroInfo.specializeLevel[(int)stype] = bsonPacket.specialize_level;
			switch ((HeroSpecializeResult)bsonPacket.result)
			{
			case HeroSpecializeResult.kSuccess:
				ShowSkillUpgradeEffect();
				// stype + 1 matches the type numbering used by UpdateUI.
				SpecializationTableData newSpecializeTable = SpecializationTable.GetPropertyFromLevel(bsonPacket.specialize_level, (int)(stype + 1));
				if (newSpecializeTable != null)
				{
					curSpecializeTable = newSpecializeTable;
					ItemInven.Instance.Send_C2S_Item_Inven(true);
					HeroInven.Instance.Send_C2S_Hero_Inven(true);
				}
				else
				{
					ItemInven.Instance.Send_C2S_Item_Inven(true);
					HeroInven.Instance.Send_C2S_Hero_Inven(true);
					// With no table row for the new level, upgrading is disabled.
					_btnUpgrade.isEnabled = false;
				}
				break;
			case HeroSpecializeResult.kMaxGrade:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Specialization_Error1"));
				break;
			case HeroSpecializeResult.kNotEnoughHeart:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughMateriels"));
				break;
			case HeroSpecializeResult.kFailRate:
			{
				SpecializationTableData afterFailSpecializeTable = SpecializationTable.GetPropertyFromLevel(bsonPacket.specialize_level, (int)(stype + 1));
				if (afterFailSpecializeTable != null)
				{
					curSpecializeTable = afterFailSpecializeTable;
					ItemInven.Instance.Send_C2S_Item_Inven(true);
					HeroInven.Instance.Send_C2S_Hero_Inven(true);
				}
				else
				{
					ItemInven.Instance.Send_C2S_Item_Inven(true);
					HeroInven.Instance.Send_C2S_Hero_Inven(true);
					_btnUpgrade.isEnabled = false;
				}
				// The failure popup opens after the level and table are updated.
				speFail.Show();
				break;
			}
			default:
				MessageBoxUI.Instance.PushMessageBox(string.Format("Error. Code{0}", bsonPacket.result.ToString()));
				break;
			}
		}
	}

	/// <summary>
	/// Shows a confirmation with the GiveBackScroll count, passing this gameObject and the name
	/// Send_Hero_SpecializeReset; that private method is referenced only through this string.
	/// </summary>
	public void Reset()
	{
		MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("Specialization_ Tips9"), curSpecializeTable.GiveBackScroll), gameObject, "Send_Hero_SpecializeReset", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
	}

	private void Send_Hero_SpecializeReset()
	{
		CPacket cPacket = new CPacket();
		C2S_Hero_SpecializeReset c2s_Hero_SpecializeReset = new C2S_Hero_SpecializeReset();
		c2s_Hero_SpecializeReset.hero_uid = _heroInfo.uid;
		c2s_Hero_SpecializeReset.type = (int)stype;
		cPacket.AddBsonPacket(c2s_Hero_SpecializeReset, PacketType.Hero_SpecializeReset);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	/// <summary>
	/// Clears selections and stores the returned level. Only a success result updates the table,
	/// requests inventory refreshes and disables the reset button.
	/// </summary>
	private void Recv_S2C_Hero_SpecializeReset(CPacket packet)
	{
		S2C_Hero_SpecializeReset bsonPacket = packet.GetBsonPacket<S2C_Hero_SpecializeReset>();
		for (int i = 0; i < _portions.Length; i++)
		{
			_portions[i].IsSelect = false;
		}
		if (bsonPacket != null)
		{
			_heroInfo.specializeLevel[(int)stype] = bsonPacket.specialize_level;
			HeroSpecializeResult heroSpecializeResult = (HeroSpecializeResult)bsonPacket.result;
			if (heroSpecializeResult == HeroSpecializeResult.kSuccess)
			{
				SpecializationTableData newSpecializeTable = SpecializationTable.GetPropertyFromLevel(bsonPacket.specialize_level, (int)(stype + 1));
				if (newSpecializeTable != null)
				{
					curSpecializeTable = newSpecializeTable;
					ItemInven.Instance.Send_C2S_Item_Inven(true);
					HeroInven.Instance.Send_C2S_Hero_Inven(true);
				}
				else
				{
					ItemInven.Instance.Send_C2S_Item_Inven(true);
					HeroInven.Instance.Send_C2S_Hero_Inven(true);
					_btnUpgrade.isEnabled = false;
				}
				_btnReset.isEnabled = false;
			}
		}
	}

	private void cancelUpgrade()
	{
		switchState(HeroSpecializeUI.SpecializeState.Main);
	}

	private void switchState(HeroSpecializeUI.SpecializeState state)
	{
		// Zeroing addRate here means a bonus never carries over between views or detail
		// reopenings.
		this.state = state;
		obj[0].SetActive(state == HeroSpecializeUI.SpecializeState.Main);
		obj[1].SetActive(state == HeroSpecializeUI.SpecializeState.Detail);
		addRate = 0;
	}

	private void ShowSkillUpgradeEffect()
	{
		SkillUpgradeEffect.SetActive(true);
		// The effect stays visible for 1.5 seconds before disableEffect hides it.
		Invoke("disableEffect", 1.5f);
	}

	private void disableEffect()
	{
		SkillUpgradeEffect.SetActive(false);
	}

	public void ClickCardToolTip(ItemTableData itemData, int position)
	{
		if (itemData != null && 0 <= position && position <= PORTION_MAX)
		{
			if (_mainCamera == null)
			{
				// The camera is looked up by name once and cached in _mainCamera.
				_mainCamera = System.Array.Find(Camera.allCameras, (Camera cam) => cam.name == "UI Camera1");
			}
			if (_mainCamera != null)
			{
				if (CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null)
				{
					CommonUI.Instance.ToolTip(itemData.Name, itemData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_potionToolTipPositions[2].transform.position));
				}
				else
				{
					Debug.Log(string.Format("Not support name : [{0}]", itemData.name));
				}
			}
		}
		else
		{
			Debug.Log("OnClick value is null or Object name is empty");
		}
	}

	/// <summary>
	/// Portion is a struct, so its setters work only when called through the _portions array
	/// element in place; a copied Portion would not update the array.
	/// </summary>
	public struct Portion
	{
		private bool _isSelect;

		private ItemInfo _info;

		private HeroPortionCard _card;

		private UISprite _selectImg;

		public bool IsSpecialCard;

		public bool IsSelect
		{
			get
			{
				return _isSelect;
			}
			// Mirrors selection onto the card and its selected sprite when present.
			set
			{
				_isSelect = value;
				if (_card != null)
				{
					_card.SelectCard(value);
				}
				if (_selectImg != null)
				{
					_selectImg.gameObject.SetActive(value);
				}
			}
		}

		public ItemInfo Info
		{
			get
			{
				return _info;
			}
			set
			{
				_info = value;
			}
		}

		public HeroPortionCard Card
		{
			get
			{
				return _card;
			}
			set
			{
				_card = value;
			}
		}

		public UISprite SelectImg
		{
			get
			{
				return _selectImg;
			}
			set
			{
				_selectImg = value;
			}
		}
	}

	public enum SpecializeState
	{
		Main = 0,
		Detail = 1
	}

	private enum SpecializeType
	{
		Attack = 0,
		Defense = 1,
		Hp = 2
	}
}
