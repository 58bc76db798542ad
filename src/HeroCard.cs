using UnityEngine;

/// <summary>
/// One hero card of the hero list, the sell and dismantle picker, the evolution and star-up screens
/// and the shop results: portrait, name, level, enchant, attribute, grade stars, awakening, and a
/// selection mark. A click selects it for sale, as an evolution or star-up material, or opens the
/// hero's details, depending on the screen that is open.
/// </summary>
public class HeroCard : MonoBehaviour
{
	private HeroInfo _info = null;
	public HeroInfo Info { get { return _info; } }

	public UISprite _backgroundImg;
	public UISprite _charImage;
	public UILabel _nameLabel;
	public UILabel _levelLabel = null;
	public UISprite _levelSprite = null;
	public UILabel _enchantLabel = null;
	public UISprite _enchantSprite = null;
	public UISprite _spriteAttribute;
	public UISprite _spriteBackMaster;
	public UISprite _spriteBackEvolution = null;
	public UISprite _spriteBackEvolution2 = null;
	public UISprite _spriteSelect;
	public UISprite _backPartyImg;

	public UITable _gradeTable;
	public UISprite[] _gradeStars;

	public GameObject ObjAwakeLevel = null;
	public UILabel LabelAwakeLevel;
	public UISprite SpriteAwakeLevelBack;

	private bool _isSelected = false;
	public bool IsSelected { get { return _isSelected; } }

	public void Show()
	{
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Draws the hero. A null info or a hero id with no table row leaves the card as it was. The
	/// selection mark is not changed; callers set it after the update.
	/// </summary>
	public void UpdateCard(HeroInfo info)
	{
		if (info == null)
		{
			return;
		}

		HeroTableData table = HeroTable.GetProperty(info.hero_table_id);
		if (table == null)
		{
			return;
		}

		_info = info;

		if (!gameObject.activeSelf)
		{
			Show();
		}

		SetHeroSprite(table.IconID);
		_nameLabel.text = table.Name;
		_levelLabel.text = string.Format("LV {0}", info.level);
		_levelSprite.gameObject.SetActive(true);
		SetEvolutionlevel(info.enchant);
		SetAttribute(table);

		_spriteBackMaster.gameObject.SetActive(HeroInven.Instance != null && HeroInven.Instance.IsMasterHero(info.hero_table_id));
		_spriteBackEvolution.gameObject.SetActive(false);
		_spriteBackEvolution2.gameObject.SetActive(false);

		// The sell mark follows the hero, so a card reused while scrolling shows the right state.
		if (TopInfoUI.Instance != null && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroSellAllReady)
		{
			SetSelect(info.isSellState);
		}

		SetHeroAwake(info.AwakeLevel);
		SetGradeStar(table.Grade - 1);
	}

	/// <summary>
	/// Draws the card again from the inventory's current record of the hero, since changes from the
	/// server replace the HeroInfo objects.
	/// </summary>
	public void RefreshCard()
	{
		if (_info != null && HeroInven.Instance != null)
		{
			HeroInfo current = HeroInven.Instance.GetHeroInfo(_info.uid);
			UpdateCard(current != null ? current : _info);
		}
	}

	/// <summary>
	/// A hero from the table alone (a shop result): level 1, no enchant, no awakening.
	/// </summary>
	public void SetShopUiData(HeroTableData data)
	{
		if (data == null)
		{
			return;
		}

		_info = null;
		if (!gameObject.activeSelf)
		{
			Show();
		}

		SetHeroSprite(data.IconID);
		_nameLabel.text = data.Name;
		_levelLabel.text = "LV 1";
		SetEvolutionlevel(0);
		SetAttribute(data);
		_spriteBackMaster.gameObject.SetActive(false);
		_spriteBackEvolution.gameObject.SetActive(false);
		_spriteBackEvolution2.gameObject.SetActive(false);
		SetHeroAwake(0);
		SetGradeStar(data.Grade - 1);
	}

	/// <summary>
	/// Empty evolution slot showing the hero it asks for (tableID). Type 1 uses the first evolution
	/// backdrop, any other type the second.
	/// </summary>
	public void SetEvolution(int type, int tableID)
	{
		HeroTableData data = HeroTable.GetProperty(tableID);
		if (data == null)
		{
			return;
		}

		_info = null;
		SetHeroSprite(data.IconID);
		_nameLabel.text = data.Name;
		_levelLabel.text = string.Empty;
		_levelSprite.gameObject.SetActive(false);
		SetEvolutionlevel(0);
		_spriteAttribute.gameObject.SetActive(false);
		_spriteBackMaster.gameObject.SetActive(false);
		_spriteBackEvolution.gameObject.SetActive(type == 1);
		_spriteBackEvolution2.gameObject.SetActive(type != 1);
		SetHeroAwake(0);
		SetGradeStar(data.Grade - 1);
	}

	public void SetHeroSprite(string spriteName)
	{
		_charImage.atlas = LinkObjects.Instance.HeroAtlas;
		_charImage.spriteName = spriteName;
	}

	/// <summary>
	/// The +N enchant badge, shown only above 0.
	/// </summary>
	public void SetEvolutionlevel(int level)
	{
		if (0 < level)
		{
			_enchantSprite.gameObject.SetActive(true);
			_enchantLabel.text = string.Format("+{0}", level);
		}
		else
		{
			_enchantSprite.gameObject.SetActive(false);
			_enchantLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Star index: gradeIndex + 1 stars are shown, so a grade 3 hero passes 2.
	/// </summary>
	public void SetGradeStar(int gradeIndex)
	{
		for (int i = 0; i < _gradeStars.Length; i++)
		{
			_gradeStars[i].gameObject.SetActive(i <= gradeIndex);
		}

		if (_gradeTable != null)
		{
			_gradeTable.repositionNow = true;
		}
	}

	/// <summary>
	/// The awakening badge with its frame for levels above 0; hidden at 0.
	/// </summary>
	public void SetHeroAwake(int level)
	{
		if (ObjAwakeLevel == null)
		{
			return;
		}

		HeroAwakenTableData awaken = (0 < level) ? HeroAwakenTable.GetPropertyFromAwakeLevel(level) : null;
		if (awaken != null)
		{
			ObjAwakeLevel.SetActive(true);
			SpriteAwakeLevelBack.spriteName = awaken.GradeFrameID;
			LabelAwakeLevel.text = level.ToString();
		}
		else
		{
			ObjAwakeLevel.SetActive(false);
		}
	}

	/// <summary>
	/// Marks a hero of the team shown on the team screen, or of the selected party otherwise.
	/// </summary>
	public void SetTeamMember()
	{
		bool isMember = false;
		if (_info != null && HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null)
		{
			int party = (HeroTeamUI.Instance != null && HeroTeamUI.Instance.gameObject.activeSelf)
				? HeroTeamUI.Instance.GetSelectTeam() - 1
				: HeroInven.Instance.HeroInvenData.selectPartyNumber;
			isMember = _info.IsPartyMember(party);
		}

		if (_backPartyImg != null)
		{
			_backPartyImg.gameObject.SetActive(isMember);
		}
	}

	public void SelectedCard()
	{
		SetSelect(true);
	}

	public void UnSelectedCard()
	{
		SetSelect(false);
	}

	/// <summary>
	/// Clears the mark only; the screen's own selection list is left to the caller.
	/// </summary>
	public void ResetSelect()
	{
		SetSelect(false);
	}

	/// <summary>
	/// Clears the sell mark on the card and the hero, so a redraw does not bring it back. The sell
	/// list itself is left to the caller.
	/// </summary>
	public void CancelSellSelect()
	{
		if (_info != null)
		{
			_info.isSellState = false;
		}
		SetSelect(false);
	}

	public void OnClickCard()
	{
		if (_info == null)
		{
			return;
		}

		// Selling or dismantling: the card toggles the hero in the inventory's sell list.
		if (TopInfoUI.Instance != null && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroSellAllReady)
		{
			ToggleSell();
			return;
		}

		if (HeroUIStateEvolution.Instance != null && HeroUIStateEvolution.Instance._ui != null && HeroUIStateEvolution.Instance._ui.activeSelf)
		{
			HeroUIStateEvolution.Instance.NewOnClickCard(this);
			return;
		}

		if (HeroUIStateUpStar.Instance != null && HeroUIStateUpStar.Instance.isShow)
		{
			if (_isSelected)
			{
				HeroUIStateUpStar.Instance.RemoveSelectedHero(_info);
				UnSelectedCard();
			}
			else if (HeroUIStateUpStar.Instance.canSelectMore)
			{
				HeroUIStateUpStar.Instance.AddSelectedHero(_info);
				SelectedCard();
			}
			return;
		}

		// Otherwise the card opens the hero's details.
		if (HeroInven.Instance != null && HeroUIManager.Instance != null)
		{
			HeroInven.Instance.ActiveHero = _info;
			HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateInfo);
		}
	}

	private void ToggleSell()
	{
		System.Collections.Generic.Dictionary<int, Sell_Hero_Info> sellList = HeroInven.Instance.SellHeroUidList;
		if (_info.isSellState)
		{
			sellList.Remove(_info.uid);
			CancelSellSelect();
		}
		else
		{
			Sell_Hero_Info sell = new Sell_Hero_Info();
			sell.sell_uid = _info.uid;
			sellList[_info.uid] = sell;
			_info.isSellState = true;
			SetSelect(true);
		}

		if (HeroSellUI.Instance != null && HeroSellUI.Instance.gameObject.activeSelf)
		{
			HeroSellUI.Instance.UpdateChooseCount();
		}
	}

	private void SetSelect(bool select)
	{
		_isSelected = select;
		if (_spriteSelect != null)
		{
			_spriteSelect.gameObject.SetActive(select);
		}
	}

	/// <summary>
	/// The hero's attribute icon, from the item row of its attribute type; hidden when there is none.
	/// </summary>
	private void SetAttribute(HeroTableData table)
	{
		ItemTableData attribute = ItemTable.GetProperty(table.AttributeType);
		if (attribute != null)
		{
			_spriteAttribute.gameObject.SetActive(true);
			_spriteAttribute.atlas = attribute.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
			_spriteAttribute.spriteName = attribute.IconID;
		}
		else
		{
			_spriteAttribute.gameObject.SetActive(false);
		}
	}
}
