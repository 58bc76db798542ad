using UnityEngine;

/// <summary>
/// Upgrade confirmation for a town building: the upgrade time, the gold and the three materials the
/// next grade needs, next to what the player holds. Upgrading spends them, or gems in their place.
/// A material's button lists the stages that drop it.
/// </summary>
public class TownObjectUpgradeUI : MonoBehaviour
{
	public static TownObjectUpgradeUI Instance;

	public UILabel _label_Name;
	public UILabel _label_UpgradeTime;
	public UILabel _label_Gold;
	public UILabel _label_Gem;
	public UISprite[] _sprite_Materials;
	public UILabel[] _label_MaterialCounts;
	/// <summary>
	/// The stages that drop the chosen material.
	/// </summary>
	public PictureBoolUISlotCompond[] _sourceSlots;

	TownObjectInfo _info;

	void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Show(TownObjectInfo info)
	{
		_info = info;
		gameObject.SetActive(true);
		UpdateUI();
	}

	/// <summary>
	/// Back from the shop, where materials or gold were bought for this upgrade.
	/// </summary>
	public void ShowMaterialGet()
	{
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownObjectInfo);
		Show(_info);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void UpdateUI()
	{
		TownObjectTableData table = _info.tableData;
		_label_Name.text = string.Format("Lv.{0} {1}", table.Grade, table.Name);
		// UpTime is kept in hundredths of a second.
		_label_UpgradeTime.text = GameUtil.GetTimeString(table.UpTime / 100);
		_label_Gold.text = string.Format("{0}/{1}", UserInfo.Instance.UserInfoData.gold.ToString("#,##0"), table.UpMoneyCount.ToString("#,##0"));
		_label_Gem.text = table.UpNeedJewelCount.ToString("#,##0");

		int[] ids = MaterialIDs();
		int[] counts = { table.MaterialCount1, table.MaterialCount2, table.MaterialCount3 };
		for (int i = 0; i < _sprite_Materials.Length && i < ids.Length; ++i)
		{
			ItemTableData item = ItemTable.GetProperty(ids[i]);
			bool used = item != null && counts[i] > 0;
			_sprite_Materials[i].gameObject.SetActive(used);
			_label_MaterialCounts[i].gameObject.SetActive(used);
			if (used)
			{
				_sprite_Materials[i].atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
				_sprite_Materials[i].spriteName = item.IconID;
				_label_MaterialCounts[i].text = string.Format("{0}/{1}", ItemInven.Instance.GetItemCountByTableID(ids[i]), counts[i]);
			}
		}
		for (int i = 0; i < _sourceSlots.Length; ++i)
		{
			_sourceSlots[i].Hide();
		}
	}

	int[] MaterialIDs()
	{
		return new int[] { _info.tableData.Material1, _info.tableData.Material2, _info.tableData.Material3 };
	}

	public void OnClickUpgrade()
	{
		TownInfo.Instance.Send_C2S_UpgradeTownObject(_info.uid, false);
	}

	public void OnClickUpgradeGem()
	{
		TownInfo.Instance.Send_C2S_UpgradeTownObject(_info.uid, true);
	}

	public void OnClickMaterial1()
	{
		ShowMaterialSource(0);
	}

	public void OnClickMaterial2()
	{
		ShowMaterialSource(1);
	}

	public void OnClickMaterial3()
	{
		ShowMaterialSource(2);
	}

	/// <summary>
	/// An item's OptionPoint holds, after its first entry, the stages that drop it.
	/// </summary>
	void ShowMaterialSource(int index)
	{
		ItemTableData item = ItemTable.GetProperty(MaterialIDs()[index]);
		for (int i = 0; i < _sourceSlots.Length; ++i)
		{
			int questId = item != null && i + 1 < item.OptionPoint.Length ? item.OptionPoint[i + 1] : 0;
			QuestTableData quest = questId != 0 ? Table<QuestTableData>.GetProperty(questId) : null;
			if (quest != null)
			{
				_sourceSlots[i].IsMatrialMode = true;
				_sourceSlots[i].IsMatrialModeEnum = PictureBoolUISlotCompond.MatrialMode.townUp;
				_sourceSlots[i].Show(quest.ID, quest.Name, quest.QuestIcon);
				_sourceSlots[i].gameObject.SetActive(true);
			}
			else
			{
				_sourceSlots[i].Hide();
			}
		}
	}
}
