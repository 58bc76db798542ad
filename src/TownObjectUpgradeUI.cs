using UnityEngine;

/// <summary>
/// Upgrade confirmation for a town building: the upgrade time, the gold and the three materials the
/// next grade needs, next to what the player holds. Upgrading spends them, or gems in their place.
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
}
