/*
 * Drives a single hero slot in the picture book. Setup looks up the hero's table row, sets its
 * icon, frame and star row, and checks the inventory for the hero's two soul items to fill a count
 * label and toggle a fragment effect. _heroData is written by Setup or SetupEvolutionHeroData and
 * cleared by ClearCharacterData; the click handlers read it and hand it to the PictureBookUI
 * singleton. SetupEvolutionHeroData is a lighter path that sets only the data, the frame and the
 * attribute icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class PictureBookUISlotCharacter : MonoBehaviour 
{
	public UIDragCamera 	_dragCamera;
	public UISprite 		_image;
	public UISprite			_veil;
	public GameObject		_gradePosition;
	public GameObject[]		_gradeStars;

	public HeroTableData			_heroData;
	public HeroCollectionTableData 	_heroCollectionData;
	public UIButtonMessage	_button;
	public UIAtlas			_heroAtlas;
	public UIAtlas 			_petAtlas;
	public UISprite			_heroGuideImage;
	public GameObject _getJewelryUi;

	public GameObject _hero_FragmentEffect;
    public UILabel countLable;
    public UISprite attribute;
    private bool isNotFirstLoad;
    public UISprite heroEdge;

    /// <summary>
    /// Every enable turns the reward UI back on, so a hide from PrcGet30LevelBonus lasts only until
    /// the slot is next enabled.
    /// </summary>
    void OnEnable()
	{
		if(this._getJewelryUi != null)
			this._getJewelryUi.gameObject.SetActive(true);


		if (this._heroCollectionData != null && this.isNotFirstLoad) {
		}//if

		this.isNotFirstLoad = true;
	}
	
	/// <summary>
	/// Sums stack_count over every inventory stack of soulid2 for the label, so stacks of 3 and 4
	/// with a soulnum2 of 10 read 7/10. The label is turned on only when some single stack of
	/// soulid1 reaches soulnum1 and some single stack of soulid2 reaches soulnum2. It is turned off
	/// when the hero has no second soul item.
	/// </summary>
	private void SetSpriteCount(HeroTableData herotableDate)																							
	{
        if (herotableDate.soulid2 == 0)
        {
            countLable.gameObject.SetActive(false);
        }

        int totalCount = 0;
		bool hasEnoughSoul1 = false;

        foreach (KeyValuePair<int, ItemInfo> pair in ItemInven.Instance.InfoLilsts)
		{
			ItemInfo itemInfo = pair.Value;
            if (_heroData.soulid1 != 0 && itemInfo.item_table_id == herotableDate.soulid1 && itemInfo.stack_count >= herotableDate.soulnum1)
            {
				hasEnoughSoul1 = true;
				break;
			}
        }

        foreach (KeyValuePair<int, ItemInfo> pair in ItemInven.Instance.InfoLilsts)
		{
			ItemInfo itemInfo = pair.Value;
            if (herotableDate.soulid2 != 0 && itemInfo.item_table_id == herotableDate.soulid2 && itemInfo.stack_count >= herotableDate.soulnum2 && hasEnoughSoul1)
			{
				countLable.gameObject.SetActive(true);
			}
            if (itemInfo.item_table_id == herotableDate.soulid2)
            {
                totalCount += itemInfo.stack_count;
            }
        }
        countLable.text = totalCount + "/" + herotableDate.soulnum2.ToString();
    }

	public void Setup(HeroCollectionTableData heroCollectionData, int tableID, UIDraggableCamera scrollCamera)
	{
	
		// An ID of zero or below, or a missing collection or camera, leaves the slot as it was.
		// _heroData must be set before SetSpriteCount and displayHeroFragmentEffect, because both
		// read it.
		if(heroCollectionData != null && scrollCamera != null && tableID > 0)
		{
			_dragCamera.draggableCamera = scrollCamera;
	
			_heroCollectionData = heroCollectionData;
			_heroData = HeroTable.GetProperty(tableID);
                _image.atlas = _heroAtlas;
                _image.spriteName = _heroData.IconID;
            heroEdge.spriteName = _heroData.GetGradeSpriteName();
            SetGradeStar(_heroData.Grade);

            SetSpriteCount(_heroData);
			displayHeroFragmentEffect ();
		}
	}

	/// <summary>
	/// Without a first soul item the effect stays off; otherwise HideFragmentEffect decides from
	/// the inventory.
	/// </summary>
	private void displayHeroFragmentEffect()
	{
		if (_hero_FragmentEffect == null)
			return;

        if(_heroData.soulid1 == 0)
        {
            _hero_FragmentEffect.GetComponent<UISprite>().enabled = false;
            return;
        }


        int _maxGride = 0;
		int _herograde = _heroData.Grade;

		if (_heroData.HeroType != 3 && _heroData.HeroType != 4) {

			_maxGride = 6;
			HideFragmentEffect(_maxGride, _herograde);
		}
		else {

			_maxGride = 5;
			HideFragmentEffect(_maxGride, _herograde);
		}
	}

	/// <summary>
	/// Turns the effect on only when ItemInven's count for each soul table ID meets soulnum1 and
	/// soulnum2 respectively.
	/// </summary>
	public void HideFragmentEffect(int _maxGride, int _herograde)
	{
		if(ItemInven.Instance.GetItemCountByTableID(_heroData.soulid1) >= _heroData.soulnum1 && ItemInven.Instance.GetItemCountByTableID(_heroData.soulid2) >= _heroData.soulnum2)
		{
			_hero_FragmentEffect.GetComponent<UISprite>().enabled = true;
		}
		else
		{
			_hero_FragmentEffect.GetComponent<UISprite>().enabled = false;
		}
	}

	public void SetupEvolutionHeroData(int tableID, HeroCollectionTableData heroCollectionData, int type)
	{
		if(tableID > 0)
		{
			_heroData = HeroTable.GetProperty(tableID);
			_heroCollectionData = heroCollectionData;

            heroEdge.spriteName = _heroData.GetGradeSpriteName();
		}

		// Types 0 to 4 pick a fire, tree, water, light or dark attribute sprite; any other type
		// sets an empty sprite name.
		if(attribute != null)
		{
			string typeName = string.Empty;

			if(type == 0)
				typeName = "attribute_kFIRE";
			else if(type == 1)
				typeName = "attribute_kTREE";
			else if(type == 2)
				typeName = "attribute_kWATER";
			else if(type == 3)
				typeName = "attribute_kLIGHT";
			else if(type == 4)
				typeName = "attribute_kDARK";

			attribute.spriteName = typeName;
		}
	}
	
	/// <summary>
	/// Shifts the star container left by half a star width per shown star, then shows the first
	/// grade stars and lets the UITable lay them out. With 20-wide stars and grade 3, the container
	/// sits at x = -30.
	/// </summary>
	public void SetGradeStar(int grade)														
	{
		// Grades above the star count, or zero or below, leave the stars unchanged.
		if(0 < grade && grade <= _gradeStars.Length && _gradePosition != null)
		{
			UISprite gradeSprite = _gradeStars[0].GetComponent<UISprite>();
			float posX = gradeSprite.width * grade * 0.5f;

			_gradePosition.transform.localPosition = new Vector3(-posX, _gradePosition.transform.localPosition.y, 0);
			
			for(int i=0; i<_gradeStars.Length; ++i)
			{
				if( i < grade )
					_gradeStars[i].SetActive(true);
				else
					_gradeStars[i].SetActive(false);
			}
			
			_gradePosition.GetComponent<UITable>().Reposition();
		}
	}

	/// <summary>
	/// Same as SetGradeStar but with a 0.35 factor, so 20-wide stars at grade 3 give x = -21.
	/// </summary>
	public void SetEvolutionGradeStar(int grade)														
	{
		if(0 < grade && grade <= _gradeStars.Length && _gradePosition != null)
		{
			UISprite gradeSprite = _gradeStars[0].GetComponent<UISprite>();
			float posX = gradeSprite.width * grade * 0.35f;
			
			_gradePosition.transform.localPosition = new Vector3(-posX, _gradePosition.transform.localPosition.y, 0);
			
			for(int i=0; i<_gradeStars.Length; ++i)
			{
				if( i < grade )
					_gradeStars[i].SetActive(true);
				else
					_gradeStars[i].SetActive(false);
			}
			
			_gradePosition.GetComponent<UITable>().Reposition();
		}
	}
	
	/// <summary>
	/// Needs _heroData from Setup or SetupEvolutionHeroData; a cleared slot only logs.
	/// </summary>
	public void OnClickInfo()																
	{
		if(PictureBookUI.Instance != null)
		{
			if(this._heroData != null)
			{
				PictureBookUI.Instance.ResetHeroType ();
				PictureBookUI.Instance.OnClickInfo(_heroData, this._heroCollectionData);
			}				
			else
				Debug.Log("Not found data of hero or pet");
		}
	}

	/// <summary>
	/// Destroys the model PictureBookUI currently shows, and its sibling named shadow, before
	/// asking for the info view again, without the ResetHeroType call that OnClickInfo makes.
	/// </summary>
	public void OnClickInfoEvolution()																
	{
		if (PictureBookUI.Instance._characterModelObject != null) {
			Transform cSelectChar = PictureBookUI.Instance._characterModelObject.transform.parent.FindChild ("shadow");			
			NGUITools.DestroyImmediate (PictureBookUI.Instance._characterModelObject);

			if (cSelectChar != null)
				Destroy (cSelectChar.gameObject);
		}

		if(PictureBookUI.Instance != null)
		{
			if(this._heroData != null)
				PictureBookUI.Instance.OnClickInfo(_heroData, this._heroCollectionData);
			else
				Debug.Log("herodsatda is null!!");
		}
	}
	
	public void ClearCharacterData()
	{
		_heroData = null;
	}

	/// <summary>
	/// The guide image marks the slot whose collection number equals the selected one. The group
	/// sprite shows once the collected count reaches the area's MaxCount.
	/// </summary>
	public void SetChoiceImage(int selectHeroNum, int collectionHeroNum, int stateNum, HeroCollectionTableData heroCollectionData)
	{
		if(selectHeroNum != collectionHeroNum)
		{
			_heroGuideImage.gameObject.SetActive(false);
		}
		else
		{
			_heroGuideImage.gameObject.SetActive(true);
		}

		if(PictureBookUI.Instance._collectionHeroCount == heroCollectionData.MaxCount)
		{
			PictureBookUI.Instance._getHeroGroupSp.gameObject.SetActive(true);
		}
		else
		{
			PictureBookUI.Instance._getHeroGroupSp.gameObject.SetActive(false);
		}
	}
	
	public void HeroCollectionImgSlot(HeroTableData heroData)
	{
		_veil.enabled = false;
	}

	/// <summary>
	/// Hides the reward UI when collectionHeroNum appears anywhere in _get_bonus_hero_ids.
	/// </summary>
	public void PrcGet30LevelBonus(int[] _get_bonus_hero_ids, int collectionHeroNum)
	{
        for (int i = 0; i < _get_bonus_hero_ids.Length; i++)
        {
            if (_get_bonus_hero_ids[i] == collectionHeroNum)
                _getJewelryUi.gameObject.SetActive(false);
        }		
	}
}
