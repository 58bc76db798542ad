/*
 * A selectable country or language entry for the options screen, with every instance registered in
 * the static SlotList so that only one is selected at a time. Setup shows the slot with its icon
 * and either the country name or its language when the ID is positive and found in the country
 * table, and hides it otherwise. OnClick makes this slot the only selected one, GetSelectSlot
 * returns the selected ID or 0, and ClearSlot destroys all registered slots and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameOptionSlotRegion : MonoBehaviour 
{
	public UISprite _spriteSelect;

	public UISprite _imgRegion;

	public UILabel _lblRegion;
    public UIDragCamera _dragCamera;

	private bool _isSelect;
	private int _countryID;

	/// <summary>
	/// Shared by all instances; entries are added in Awake and removed only through ClearSlot.
	/// </summary>
	public static List<GameOptionSlotRegion> SlotList = new List<GameOptionSlotRegion>();

	void Awake()
	{
		SlotList.Add(this);
	}

    void Start()
    {
        // Binds dragging on this slot to the options screen's country camera when both exist, so
        // dragging a slot scrolls that list.
        if (_dragCamera != null && GameOptionsUI.Instance != null && GameOptionsUI.Instance._cameraMsgCountry)
        {
            _dragCamera.draggableCamera = GameOptionsUI.Instance._cameraMsgCountry;
        }
    }

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	public void Setup(bool isCountry, int countryID)
	{
        // IDs of 0 or below, or IDs missing from the table, leave the slot hidden.
        if (0 < countryID)
        {
            Show();

            _countryID = countryID;

            CountryTableData CountryData = Table<CountryTableData>.GetProperty(countryID);
            if (CountryData != null)
            {
                _imgRegion.spriteName = CountryData.CountryIcon;
                // Setup resets selection, so a reused slot starts unselected.
                _spriteSelect.gameObject.SetActive(false);
                _isSelect = false;

                if (isCountry)
                {
                    _lblRegion.text = CountryData.name;
                }
                else
                    _lblRegion.text = CountryData.Language;
            }
            else
                Hide();
        }
        else
            Hide();
	}
	
	public void OnClick()
	{
		for (int i = 0; i < SlotList.Count; i++)
		{
			if (SlotList[i] == this)
			{
				_isSelect = true;
				SlotList[i]._spriteSelect.gameObject.SetActive(true);
			}
			else
			{
				if (SlotList[i]._spriteSelect.gameObject.activeSelf == true)
					SlotList[i]._spriteSelect.gameObject.SetActive(false);

				SlotList[i]._isSelect = false;
			}
		}
	}

	public static int GetSelectSlot()
	{
		if (0 < SlotList.Count)
		{
			for (int i = 0; i < SlotList.Count; i++)
			{
				if (SlotList[i]._isSelect)
					return SlotList[i]._countryID;
			}
		}

		// 0 means nothing is selected or the list is empty.
		return 0;
	}

	public static void ClearSlot()
	{
		if (0 < SlotList.Count)
		{
			for (int i = 0; i < SlotList.Count; i++)
			{
				if (SlotList[i] != null)
					GameObject.Destroy(SlotList[i].gameObject);
			}

			SlotList.Clear();
		}
	}
}
