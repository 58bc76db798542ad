/*
 * Drives the town info panel, which lists stored material counts and one slot per town object.
 * Show clears the in-depth flag, hides the lobby, fills counts and slots, then repositions the
 * table. InDepthHide sets _isInDepth when leaving for a detail panel, whereas Hide and
 * OnPlacementClick clear it.
 */
using UnityEngine;

public class TownInfoUI : MonoBehaviour
{
	public static TownInfoUI Instance;

	public UILabel _staticLabel_Materiels;

	public UILabel[] _materielsCount;

	public TownInfoObjectSlotUI[] _slots;

    UILabel _constrution_setting;

	public UITable _table;

	public bool _isInDepth;

	void Awake()
	{
		Instance = this;
        
		gameObject.SetActive(false);

		_staticLabel_Materiels.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_ReserveMaterial");

		_isInDepth = false;

        // Found by a fixed child path, so moving or renaming those objects in the prefab breaks
        // this lookup.
        _constrution_setting = transform.FindChild("LeftBottom/Button_TownObjecmove/StaticLabel_TownObjecmove").GetComponent<UILabel>();
        _constrution_setting.text = InGameMessageTable.GetPropertyFromLanguage("Construction_setting");
	}

	public void UpdateUI()
	{
		// Covers kTree up to but not including kCastle, with slot index equal to the enum value
		// minus 1; a count of 12345 shows as "12,345".
		for (var i = TownObjectTypeEnum.kTree; i < TownObjectTypeEnum.kCastle; ++i)
		{
			_materielsCount[((int)i) - 1].text = TownInfo.Instance.GetTownObjectFromType(i).save_point.ToString("#,##0");
		}
	}

	public void Show()
	{
		_isInDepth = false;
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownInfoUI);
		TownLobbyUI.Instance.Hide();
		gameObject.SetActive(true);
		UpdateUI();

		for (var i = TownObjectTypeEnum.kTree; i < TownObjectTypeEnum.kCastle; ++i)
		{
			_slots[((int)i) - 1].SetInfo(TownInfo.Instance.GetTownObjectFromType(i));
		}
		
		// Gate slots are indexed by value minus 2, placing them after the resource slots; the
		// castle gets no slot here.
		for (var i = TownObjectTypeEnum.kGate1; i < TownObjectTypeEnum.kCount; ++i)
		{
			_slots[((int)i) - 2].SetInfo(TownInfo.Instance.GetTownObjectFromType(i));
		}
		// Repositioning runs after all slots are filled so the table lays out their updated
		// contents.
		_table.Reposition();
	}

	public void InDepthHide()
	{
		_isInDepth = true;
		gameObject.SetActive(false);
	}

	public void Hide()
	{
		_isInDepth = false;
		gameObject.SetActive(false);
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby);
	}

	public void ShowTownObjectInfo(TownObjectInfo info)
	{
		gameObject.SetActive(false);
		if (TownObjectInfoUI.Instance)
		{
			TownObjectInfoUI.Instance.Show(info);
		}
	}

	public void OnPlacementClick()
	{
		_isInDepth = false;
		gameObject.SetActive(false);
		TownLobbyUI.Instance.OnPlacementButtonClick();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownPlaceUI);
	}
}
