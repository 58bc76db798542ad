/*
 * Builds and fills one area of the picture book: a titled group of hero slots with a
 * collected-count label. CreateSlotObject must run before Setup so that the slot list holds at
 * least the area's MaxCount entries, because Setup indexes it directly. Setup then binds each slot
 * to a character ID from the collection data. ShowGetHistory later lifts the veil on slots whose
 * hero ID is in a received list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PictureBookUISlotArea : MonoBehaviour 
{
	public UILabel		_areaNameLabel;
	public UILabel		_areaCollectLabel;

	public UIDragCamera _dragCamera;
	public UITable		_slotTable;

	public GameObject	_slotPrefab;

	public bool			_isMaked;

	public int			_areaID;
	private List<PictureBookUISlotCharacter> _slotObjects = new List<PictureBookUISlotCharacter>();
	public int _slotDataCount;

	void Awake () 
	{
		_isMaked = false;
	}

	public void Setup(HeroCollectionTableData heroCollectionData, UIDraggableCamera scrollCamera)
	{
		_slotDataCount = heroCollectionData.MaxCount;
		SetCollectionCount(string.Format(InGameMessageTable.GetPropertyFromLanguage("SlotArea_CollectCount_Label"), 0, _slotDataCount));

		_dragCamera.draggableCamera = scrollCamera;
		_areaID = heroCollectionData.ID;
		SetTitleName(heroCollectionData.Name);

		// Each slot is cleared before it is rebound, so a slot whose Setup rejects its ID keeps no
		// hero data and cannot be matched by ShowGetHistory.
		for(int i=0; i<_slotDataCount; ++i)
		{
			GameObject slotObj = _slotObjects[i].gameObject;

			_slotObjects[i].ClearCharacterData();
			if(i < _slotDataCount)
			{
				if( slotObj.activeSelf == false )
					slotObj.SetActive(true);
				_slotObjects[i].Setup(heroCollectionData, heroCollectionData._CharacterID[i], scrollCamera);
			}
			else
			{
				slotObj.SetActive(false);
			}
		}

		_isMaked = true;
	}

	private void SetTitleName(string name)
	{
		_areaNameLabel.text = name;
	}

	private void SetCollectionCount(string count)
	{
		_areaCollectLabel.text = count;
	}
	

	public void CreateSlotObject(int requireSlotCount)
	{
		// Adds requireSlotCount new slots only when the table has fewer children than that number;
		// otherwise nothing is added.
		if(_slotTable.GetChildList().Count < requireSlotCount)
		{
			for(Int32 i=0; i<requireSlotCount; ++i)
			{
				_slotObjects.Add(NGUITools.AddChild(this._slotTable.gameObject, this._slotPrefab).GetComponent<PictureBookUISlotCharacter>());
			}
		}
	}

	public void ShowGetHistory (PictureBookUI.PictureBookTabState state, int[] ids)
	{
		Debug.Log ("showgethisrtory!!");
		Int32 nCount = ids.Length;
		// The first entry of ids is skipped: with ids {a, 5, 9} the label shows 2 collected, and
		// only the slots holding hero IDs 5 and 9 lose their veil.
		if (0 < nCount) {
			SetCollectionCount (string.Format (InGameMessageTable.GetPropertyFromLanguage ("SlotArea_CollectCount_Label"), nCount - 1, this._slotDataCount));
			for (Int32 i = 1; i < nCount; ++i) 
			{
				PictureBookUISlotCharacter slot = _slotObjects.Find(aChar => {
					if (aChar._heroData != null) {
						return (aChar._heroData.ID == ids[i]);
					}
					return false;
				}
				);

				if( slot != null )
				{
					slot._veil.enabled = false;
				}
			}
		}
	}
}
