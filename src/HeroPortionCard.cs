/*
 * Drives one reward or potion card. UpdateCard resolves an id to an item or hero table row and
 * sets the icon. SetCount then shows a quantity and switches between the button and the tooltip
 * collider, while SetTime instead runs a per-second countdown coroutine on the same label. The
 * resolved row and the slot index are kept in fields, and OnClickCard and OnPressCardToolTip pass
 * them to the first screen singleton whose root object is active. SetCount and SetTime both stop
 * any running countdown first, so whichever of them is called last decides what the label shows.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HeroPortionCard : MonoBehaviour
{
    public static HeroPortionCard Instance;

    /// <summary>
    /// Item row set by UpdateCard only when idType is 0. It is null for hero cards and empty slots,
    /// and every click, count and tooltip path checks it before use.
    /// </summary>
    private ItemTableData _data;
    /// <summary>
    /// Hero row, set only when idType is 1 and no item row was found. Several tooltip branches fall
    /// back to it when _data is null.
    /// </summary>
    private HeroTableData _heroData;
    /// <summary>
    /// Slot index from UpdateCard. It is passed to the screen handlers and used to index their
    /// tooltip anchor arrays.
    /// </summary>
    private int _position;

    public UISprite _imagePortion;
    public UISprite _spriteSelected;
    public UILabel _labelCount;
    public UIButton _buttonPortion;
    public UISprite _spriteCount;
    public UISprite _imagePrepareItem;
    public UISprite _spritePrepareItemBack;

	public UISprite _heroBackground;
    public UISprite StarSprite;
    /// <summary>
    /// SetCount and SetTime enable this collider whenever they disable the button, and disable it
    /// whenever they enable the button.
    /// </summary>
    public BoxCollider _colliderTooltip;
	
    /// <summary>
    /// Last expiry in seconds stored by SetTime, zero until its first positive call. Together with
    /// _updateTime it lets a repeated call with the same value resume the countdown instead of
    /// restarting it.
    /// </summary>
    private long _expirTime;
	/// <summary>
	/// UTC moment at which _expirTime was last changed.
	/// </summary>
	private DateTime _updateTime;
	/// <summary>
	/// Set true when the ExpireTime coroutine starts. It is cleared when the countdown ends or when
	/// SetCount or SetTime stops it.
	/// </summary>
	private bool _isActivePlaySpeed;

    public UIAtlas HeroAtlas;
    public UIAtlas ItemAtlas;

    /// <summary>
    /// UpdateCard activates this and gives it a grade sprite only for hero-fragment items.
    /// </summary>
    public UISprite HeroEdge;

    public bool IsActivePlaySpeed
    {
        get
        {
            return _isActivePlaySpeed;
        }
    }

    /// <summary>
    /// Last count passed to SetCount. It is stored only when both a label and an item row exist.
    /// </summary>
    private int m_Count;
    public int Count { get { return m_Count; } }

    void Start()
	{
		_isActivePlaySpeed = false;
	}


    /// <summary>
    /// Both rows are cleared first, so a previous id cannot leak into later clicks or tooltips. The
    /// label is reset to "0" for SetCount to overwrite. Example: UpdateCard(12, 3, 1) skips the
    /// item lookup, finds hero 12, shows its icon from the hero atlas and stores slot 3.
    /// </summary>
    public void UpdateCard(int id, int idx, int idType = 0)
    {
        _data = null;
        _heroData = null;

        // An id of zero or below means an empty slot: the icon is hidden and _position keeps its
        // previous value.
        if ( 0 < id )
        {
            if(idType == 0)
                _data = ItemTable.GetProperty(id);

            _position = idx;

            if (_data != null)
            {
                if (_imagePortion != null)
                {
                    // A hero fragment shows the hero's portrait and grade frame instead of an item
                    // icon, using the first OptionPoint entry as the hero id for both lookups.
                    if (_data.ItemType == ItemTypeEnum.kHeroFragment)
                    {
                        _imagePortion.atlas = HeroAtlas;

                        if (_heroBackground != null)
                            _heroBackground.gameObject.SetActive(true);

                        HeroEdge.gameObject.SetActive(true);

                        _imagePortion.spriteName = HeroTable.GetProperty(_data.OptionPoint[0]).IconID;
                   
                        HeroEdge.spriteName = HeroTable.GetProperty(_data.OptionPoint[0]).GetGradeSpriteName();
                    }
                    else
                    {
                        // AtlasType chooses between the two shared item atlases held by
                        // LinkObjects.
                        _imagePortion.atlas = _data.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                        _imagePortion.spriteName = _data.IconID;
                    }                                      
                }
                if (_labelCount != null)
                {
                    _labelCount.text = "0";
                }
            }
            else
            {
                // With idType 0 and a failed item lookup, _heroData stays null and the method
                // returns here, leaving the previous sprite and label in place.
                if(idType == 1)
                    _heroData = HeroTable.GetProperty(id);

                if (_heroData == null)
                    return;

                if (_imagePortion != null)
                {
                    _imagePortion.atlas = HeroAtlas;
                    _imagePortion.spriteName = _heroData.IconID;
                }
                if (_labelCount != null)
                {
                    _labelCount.text = "0";
                }
            }
        }
		else
		{
			_imagePortion.gameObject.SetActive(false);
		}
    } 

    /// <summary>
    /// Any countdown is stopped first so it cannot overwrite the count text. Gold is formatted with
    /// N0 group separators from the current culture. Other items use a localized format string with
    /// the count as its argument. Without an item row or a label, nothing changes, including
    /// m_Count.
    /// </summary>
    public void SetCount(int count)
    {
		StopCoroutine("ExpireTime");
		_isActivePlaySpeed = false;
		
        if (_labelCount != null && _data != null)
        {
            if(_data.ItemType == ItemTypeEnum.kGold)
                _labelCount.text = count.ToString("N0");
            else
                _labelCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderMessage_RewardCount"), count);      
            
            // A count of zero or less disables the button and enables the tooltip collider, so a
            // press shows a tooltip instead of selecting.
            if(0 < count)
            {
                _buttonPortion.isEnabled = true;
                _colliderTooltip.enabled = false;
            }
            else
            {
                _buttonPortion.isEnabled = false;
                _colliderTooltip.enabled = true;
            }

            if(StarSprite != null)
            {
                StarSprite.gameObject.SetActive(false);

                // For graded items the label shows the grade number beside the star in place of
                // the count. m_Count still records the real count.
                if( _data.Grade != 0)
                {
                    StarSprite.gameObject.SetActive(true);
                    _labelCount.text = _data.Grade.ToString();
                }
            }

            m_Count = count;
        }
    }
    
	/// <summary>
	/// Turns the card into a disabled, selected countdown. A new or changed value restarts from
	/// full and stamps _updateTime. The same value passed again subtracts the whole seconds elapsed
	/// since that stamp, so a refresh does not reset the timer. Example: SetTime(300), then
	/// SetTime(300) 42.7 s later, gives 300 - 42 = 258 seconds. A value of zero or less, or one
	/// fully elapsed, hides the whole card.
	/// </summary>
	public void SetTime(long currentExpireTime)
	{
		StopCoroutine("ExpireTime");

		_isActivePlaySpeed = false;
		
		// With isEnabled false, OnPressCardToolTip takes its tooltip path for this card.
		_buttonPortion.isEnabled = false;
        _buttonPortion.enabled = false;
        _colliderTooltip.enabled = true;

		SelectCard(true);


        if ( 0 < currentExpireTime)
        {
            long currentTime = 0;
            // _expirTime of zero means no value has been stored yet, so the first positive call
            // always starts fresh.
            if ( _expirTime == 0 || currentExpireTime != _expirTime)
            {
                _expirTime = currentExpireTime;
                _updateTime = DateTime.UtcNow;
                currentTime = (int)_expirTime;
            }
            else
            {
                // 기준 UTC 타임에서 업데이트 후 시간을 뺀다.
                TimeSpan tempTimeCheck = DateTime.UtcNow - _updateTime;
                currentTime = _expirTime - (long)Math.Floor(tempTimeCheck.TotalSeconds);
            }

            if (0 < currentTime)
            {
                // The coroutine is started by name because StopCoroutine with a string only stops
                // coroutines started that way, which SetCount and SetTime depend on.
                StartCoroutine("ExpireTime", currentTime);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }
        else
        {
            this.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// Rewrites the label with GameUtil.GetTimeString once per WaitForSeconds(1), which counts
    /// scaled game time, while SetTime measures real UTC time. At zero the label shows the
    /// localized expire text. The card stays visible here.
    /// </summary>
    private IEnumerator ExpireTime(long expireSeconds)
    {
		_isActivePlaySpeed = true;
		
        while (0 < expireSeconds)
        {
			_labelCount.text = string.Format(GameUtil.GetTimeString((int)expireSeconds));

			yield return new WaitForSeconds(1);
            expireSeconds--;
        }

		_labelCount.text = InGameMessageTable.GetPropertyFromLanguage("expire");
		
		_isActivePlaySpeed = false;
    }

    /// <summary>
    /// Only one branch runs, so if two screens are active, the earlier one in this chain gets the
    /// item id and slot. Cards without an item row do nothing in every branch.
    /// </summary>
    public void OnClickCard()
    {
        if (HeroUIStateAdv.Instance != null && 
            HeroUIStateAdv.Instance._uiAdv.activeSelf)
        {
            if(_data != null)
                HeroUIStateAdv.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (HeroUIStatePvpTeam.Instance != null &&
                 HeroUIStatePvpTeam.Instance._uiPvpTeam.activeSelf)
        {
            if (_data != null)
                HeroUIStatePvpTeam.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (HeroUIStatePvpArena.Instance != null &&
                 HeroUIStatePvpArena.Instance._uiPvpArena.activeSelf)
        {
            if (_data != null)
                HeroUIStatePvpArena.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (HeroUIStateTownBattle.Instance != null &&
                 HeroUIStateTownBattle.Instance._uiTownBattle.activeSelf)
        {
            if (_data != null)
                HeroUIStateTownBattle.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (HeroUIStateChallenge.Instance != null &&
                 HeroUIStateChallenge.Instance._uiTownBattle.activeSelf)
        {
            if (_data != null)
                HeroUIStateChallenge.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (HeroUIStateMagicTrial.Instance != null &&
                 HeroUIStateMagicTrial.Instance._uiTrial.activeSelf)
        {
            if (_data != null)
                HeroUIStateMagicTrial.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (HeroUIStateGuildQuest.Instance != null &&
                 HeroUIStateGuildQuest.Instance._uiTownBattle.activeSelf)
        {
            if (_data != null)
                HeroUIStateGuildQuest.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (HeroUIStateGuildPVP.Instance != null &&
                 HeroUIStateGuildPVP.Instance._uiTownBattle.activeSelf)
        {
            if (_data != null)
                HeroUIStateGuildPVP.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kSpecialize)
        {
            if (_data != null)
                HeroSpecializeUI.Instance.SelectPortionText(_data.ID, _position);
        }
        else if (HeroUIStateGuildTrial.Instance != null &&
                 HeroUIStateGuildTrial.Instance._uiTownBattle.activeSelf)
        {
            if (_data != null)
                HeroUIStateGuildTrial.Instance.SelectPortionText(_data.ID, _position);
        }
    }

    /// <summary>
    /// On an enabled card a press only hides an open CommonUI popup. On a disabled card, whether
    /// from a zero count or a countdown, it asks the active screen to show a tooltip for the item,
    /// or for the hero on screens that accept one.
    /// </summary>
    public void OnPressCardToolTip()
    {
        if (_buttonPortion.isEnabled)
        {
            if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
                CommonUI.Instance.Hide();
        }
        else
        {
            // While an adventure screen instance exists, an active magic-trial screen is also
            // handled here, through the adventure handler and anchors. The later magic-trial
            // branch is reached only when no adventure instance exists.
            if (HeroUIStateAdv.Instance != null &&
                (HeroUIStateAdv.Instance._uiAdv.activeSelf || HeroUIStateMagicTrial.Instance._uiTrial.activeSelf))
            {
                // Cards under a grandparent named "BuyItems" put the tooltip anchor at local y
                // 182, and others at y -25. _position must be inside the screen's anchor array.
                if (transform.parent.parent.name.Equals("BuyItems"))
                {
                    HeroUIStateAdv.Instance._potionToolTipPositions[_position].transform.localPosition = new Vector3(0, 182, 0);
                }
                else
                {
                    HeroUIStateAdv.Instance._potionToolTipPositions[_position].transform.localPosition = new Vector3(0, -25, 0);
                }
                if (_data != null)
                    HeroUIStateAdv.Instance.ClickCardToolTip(_data, _position);
                else if (_heroData != null)
                    HeroUIStateAdv.Instance.ClickCardToolTip(_heroData, _position);
            }
            else if (HeroUIStatePvpTeam.Instance != null &&
                     HeroUIStatePvpTeam.Instance._uiPvpTeam.activeSelf)
            {
                if (_data != null)
                    HeroUIStatePvpTeam.Instance.ClickCardToolTip(_data, _position);
            }
            else if (HeroUIStatePvpArena.Instance != null &&
                     HeroUIStatePvpArena.Instance._uiPvpArena.activeSelf)
            {
                if (_data != null)
                    HeroUIStatePvpArena.Instance.ClickCardToolTip(_data, _position);
            }
            else if (HeroUIStateTownBattle.Instance != null &&
                     HeroUIStateTownBattle.Instance._uiTownBattle.activeSelf)
            {
                if (_data != null)
                    HeroUIStateTownBattle.Instance.ClickCardToolTip(_data, _position);
            }
            else if (HeroUIStateChallenge.Instance != null &&
                     HeroUIStateChallenge.Instance._uiTownBattle.activeSelf)
            {
                if (_data != null)
                    HeroUIStateChallenge.Instance.ClickCardToolTip(_data, _position);
            }
            else if (HeroUIStateGuildQuest.Instance != null &&
                     HeroUIStateGuildQuest.Instance._uiTownBattle.activeSelf)
            {
                if (transform.parent.parent.name.Equals("BuyItems"))
                {
                    HeroUIStateGuildQuest.Instance._potionToolTipPositions[_position].transform.localPosition = new Vector3(0, 182, 0);
                }
                else
                {
                    HeroUIStateGuildQuest.Instance._potionToolTipPositions[_position].transform.localPosition = new Vector3(0, -25, 0);
                }
                if (_data != null)
                    HeroUIStateGuildQuest.Instance.ClickCardToolTip(_data, _position);
                else if (_heroData != null)
                    HeroUIStateGuildQuest.Instance.ClickCardToolTip(_heroData, _position);
            }
            else if (HeroUIStateMagicTrial.Instance != null &&
                     HeroUIStateMagicTrial.Instance._uiTrial.activeSelf)
            {
                if (_data != null)
                    HeroUIStateMagicTrial.Instance.ClickCardToolTip(_data, _position);
                else if (_heroData != null)
                    HeroUIStateMagicTrial.Instance.ClickCardToolTip(_heroData, _position);
            }
            else if (HeroUIStateGuildTrial.Instance != null &&
                     HeroUIStateGuildTrial.Instance._uiTownBattle.activeSelf)
            {
                if (transform.parent.parent.name.Equals("BuyItems"))
                {
                    HeroUIStateGuildTrial.Instance._potionToolTipPositions[_position].transform.localPosition = new Vector3(0, 182, 0);
                }
                else
                {
                    HeroUIStateGuildTrial.Instance._potionToolTipPositions[_position].transform.localPosition = new Vector3(0, -25, 0);
                }
                if (_data != null)
                    HeroUIStateGuildTrial.Instance.ClickCardToolTip(_data, _position);
                else if (_heroData != null)
                    HeroUIStateGuildTrial.Instance.ClickCardToolTip(_heroData, _position);
            }
            else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kSpecialize && HeroSpecializeUI.Instance != null)
            {
                if (_data != null)
                {
                    HeroSpecializeUI.Instance.ClickCardToolTip(_data, _position);
                }
            }
        }
    }

    /// <summary>
    /// Closes the popup on release only for disabled cards, matching the press path that opened a
    /// tooltip.
    /// </summary>
    public void OnReleaseCardToolTip()
    {
        if (false == _buttonPortion.isEnabled)
        {
            if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
                CommonUI.Instance.Hide();
        }
    }

    /// <summary>
    /// SetTime always calls this with true, so counting-down cards appear selected.
    /// </summary>
    public void SelectCard(bool state)
    {
        if (_spriteSelected != null)
        {
            if (state)
            {
                _spriteSelected.gameObject.SetActive(true);
            }
            else
            {
                _spriteSelected.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Maps a quality to a global-table row named "ItemEnchantLine" plus a code and returns its
    /// StringNote. It returns an empty string when the row or the note is missing. The mapping is
    /// not monotonic: quality 4 gives code 5, and quality 5 and every other unlisted value give
    /// code 3. Example: quality 4 looks up ItemEnchantLine5, and quality 9 looks up
    /// ItemEnchantLine3.
    /// </summary>
    public string GetGradeSpriteName(int _quality)
    {
        string sprite = string.Empty;

        int code = 0;

        switch (_quality)
        {
            case 1: code = 0; break;
            case 2: code = 1; break;
            case 3: code = 2; break;
            case 4: code = 5; break;
            case 5: code = 3; break;
            default: code = 3; break;
        }

        GlobalTableData t = Table<GlobalTableData>.GetProperty("ItemEnchantLine" + code);

        if (t != null && string.IsNullOrEmpty(t.StringNote) == false)
        {
            sprite = t.StringNote;
        }

        return sprite;
    }
}
