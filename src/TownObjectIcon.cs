/*
 * Places and drives the floating icon over one town object: its level and name label, the
 * collectible save-point button, the build countdown, and a padlock shown while the town is
 * occupied. SetTownObject positions the icon from a fixed slot table by town_place_index, lines
 * the click target up with the object on screen, and sets _isUpdate so the next UpdateUIInfo pass
 * redraws. Update calls UpdateUIInfo every frame, but it does work only once per SetTownObject.
 * Clicks either open the occupation message box or collect the save points. The static lists
 * gather the padlock and icon objects of every instance so that Unlock can switch them all at
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TownObjectIcon : MonoBehaviour {
    public static TownObjectIcon Instance;

    #region Inspector Setting value
    private Camera _guiCam;
	private TownObject _ownerObject;
	private TownObjectInfo _info;

	// Icon gameObject
	public UISprite _iconSprite;

	// Save Point
	public GameObject _saveIconButton;
	public UISprite _filledSprite_Guage;
    public UISprite _filledSprite_GuageBG;
	public UILabel _savePointLabel;

	// BuildTime
	public GameObject _upgradeObj;
	public UILabel _label_BuildingTime;
	public UISprite _filledSprite_BuildProgress;
	private int _buildEndTimeSeconds;
	private bool _isUpdate;

	public Animation _iconAnimation;
	public UILabel _label_SavePoint;
	public Animation _labelAnimation;
	public GameObject _grapObject;
	public GameObject _clickObject;   // save point collection button of ngui

	// EventIcon
	public GameObject _eventObj;

    public UILabel _townObjName;

    /// <summary>
    /// Screen slots indexed by town_place_index; castles always use row 5.
    /// </summary>
    private float[,] iconPos = new float[ 10,2 ] { { -385.597f, 67.31f }, { -210.786f, 189.7f }, { 168.5f, 195.8f }, { -124.4f, -69f }, {280.6f, -119.4f}, {358.9f, 51.9f}, {-495f, -38.7f}, {-7f, 227.67f}, { 44f, 50f }, {264f, 0f} };
    /// <summary>
    /// Five rows of vertical offsets for the save label and progress bar, indexed by the same
    /// town_place_index as iconPos.
    /// </summary>
    private float[,] saveLabelPos = new float[ 5, 2 ] { {0, -91.5f}, {0, -102.6f}, {0, -123f}, {0, -132.9f}, {0, -108.8f} };
    private float[,] saveProgressBarPos = new float[ 5, 2 ] { { 0, -107.1f }, { 0, -118.7f }, { 0, -139.5f }, {0, -149.3f}, {0, -125.5f} };

    /// <summary>
    /// Shared by every icon: SetTownObject adds each instance's padlock and icon, and Unlock hides
    /// the padlocks and shows the icons across all of them.
    /// </summary>
    public static List<GameObject> m_ListSuo = new List<GameObject>();
    public static List<GameObject> m_ListIcon = new List<GameObject>();
    public GameObject m_Icon;
    public GameObject m_Suo;

    public UILabel TownObjectCount2;

    /// <summary>
    /// Starts with the save button and the collection effect hidden.
    /// </summary>
    void Awake()
    {
        HideSaveIcon();
    }
    #endregion

    #region Update UI
    void Update() 
	{
		UpdateUIInfo();
	}
    public static void Unlock()
    {
        foreach (GameObject go in m_ListIcon)
        {
            if (go != null)
            {
                go.SetActive(true);
            }
        }

        foreach (GameObject go in m_ListSuo)
        {
            if (go != null)
            {
                go.SetActive(false);
            }
        }
    }
	public void SetTownObject(TownObject townObject)
	{
        if (m_Suo != null)
        {
            // The Contains check keeps repeated SetTownObject calls from adding the same object
            // twice.
            if (!m_ListSuo.Contains(m_Suo))
                m_ListSuo.Add(m_Suo);
        }
        if (m_Icon != null)
        {
            if (!m_ListIcon.Contains(m_Icon))
                m_ListIcon.Add(m_Icon);
        }
        // While the town is occupied, the padlock is shown instead of the icon.
        if (true == TownInfo.Instance.TownInfoData.occupy)
        {
            if (m_Suo != null || m_Icon != null)
            {
                m_Suo.SetActive(true);
                m_Icon.SetActive(false);
            }
        }
        else
        {
            if (m_Suo != null || m_Icon != null)
            {
                m_Suo.SetActive(false);
                m_Icon.SetActive(true);
            }
        }

        if (townObject == null || townObject._info == null)
        {
            return;
        }

        // Arms a single UpdateUIInfo pass, set only after the null check so an empty object leaves
        // the icon as it was.
        _isUpdate = true;

		_info = townObject._info;
		_ownerObject = townObject;
		_guiCam = NGUITools.FindCameraForLayer(gameObject.layer);
		// Returning here skips positioning, but _isUpdate stays set, so the next Update still
		// redraws.
		if(_guiCam == null){
			return;
		}

        if(_info.tableData.TownObjectType == TownObjectTypeEnum.kCastle)
        {
            gameObject.transform.localPosition = new Vector3(iconPos[5, 0], iconPos[5, 1], 0);
        }
		else if(_info != null){
            gameObject.transform.localPosition = new Vector3( iconPos[_info.town_place_index , 0], iconPos[ _info.town_place_index, 1], 0 );

            //  UI position on Save Point
            if (_info != null && (_info.tableData.TownObjectType >= TownObjectTypeEnum.kTree && _info.tableData.TownObjectType <= TownObjectTypeEnum.kForge))
            {
                _savePointLabel.gameObject.transform.localPosition = new Vector3(0f, saveLabelPos[_info.town_place_index, 1], 0f);
                if (_filledSprite_Guage != null)
                    _filledSprite_Guage.gameObject.transform.parent.gameObject.transform.localPosition = new Vector3(0f, saveProgressBarPos[_info.town_place_index, 1], 0f);
            }
        }

		// Touch Test

		Camera uiCamera = Camera.main;
		Camera guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		
		if (uiCamera != null && guiCamera != null) // If everything was assigned properly.
		{
			// Projects the object's world position through the main camera into viewport space,
			// then back out through the GUI camera, so the NGUI click target sits over the object
			// on screen; z is flattened to 0.
			Vector3 worldPos = guiCamera.ViewportToWorldPoint(uiCamera.WorldToViewportPoint(townObject.gameObject.transform.position));
			
			if(_clickObject != null)
				_clickObject.transform.position = new Vector3(worldPos.x,worldPos.y,0);
		}

		UpdateUIInfo();
	}


    /// <summary>
    /// Repeats the click-target projection from SetTownObject for the current owner and needs
    /// SetTownObject to have set _ownerObject first.
    /// </summary>
    public void UpdateClickObjectPos()
    {
        // Touch Test

        Camera uiCamera = Camera.main;
        Camera guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

        if (uiCamera != null && guiCamera != null) // If everything was assigned properly.
        {
            Vector3 worldPos = guiCamera.ViewportToWorldPoint(uiCamera.WorldToViewportPoint(_ownerObject.gameObject.transform.position));

            if (_clickObject != null)
                _clickObject.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
        }
    }

	private bool IsSavePointEvent()
	{
		// True only when the event list has a production rate above zero, keyed by this object's
		// type number.
		if(UserInfo.Instance._eventList != null && 
		   UserInfo.Instance._eventList.makeItemsRate != null && 
		   UserInfo.Instance._eventList.makeItemsRate.ContainsKey((int)_info.tableData.TownObjectType) && 
		   UserInfo.Instance._eventList.makeItemsRate[(int)_info.tableData.TownObjectType] > 0)
			return true;

		return false;
	}

	private void UpdateUIInfo()
	{
		// Clearing _isUpdate makes later per-frame calls return at once until SetTownObject arms
		// it again.
		if(_info == null || 
		   gameObject.activeSelf == false || 
		   _isUpdate == false)
			return;
		_isUpdate = false;

		// SavePoint
		if(_info.current_make_point >= _info.tableData.MakeKeep * 0.005f && _info.build_end_time_seconds <= 0){
            // This range runs up to kWeaponShop, wider than the kTree to kForge range used for
            // positioning.
            if (_info != null && (_info.tableData.TownObjectType >= TownObjectTypeEnum.kTree && _info.tableData.TownObjectType <= TownObjectTypeEnum.kWeaponShop))
            {
                ShowSaveIcon();
                _eventObj.SetActive(IsSavePointEvent());
            }
		}else{
			_saveIconButton.SetActive(false);
		}

		// SavePoint
		switch(_info.tableData.TownObjectType){
		case TownObjectTypeEnum.kTree:
			SetSavePointInfoVisible(true);
			_iconSprite.spriteName = "FX_icon_wood";
            _filledSprite_Guage.spriteName = "m_guage_01";
			break;
        case TownObjectTypeEnum.kSkin:
			SetSavePointInfoVisible(true);
			_iconSprite.spriteName = "FX_icon_leather";
            _filledSprite_Guage.spriteName = "m_guage_02";
			break;
		case TownObjectTypeEnum.kMine:
			SetSavePointInfoVisible(true);
			_iconSprite.spriteName = "FX_icon_ore";
            _filledSprite_Guage.spriteName = "m_guage_03";
			break;
		case TownObjectTypeEnum.kMagic:
			SetSavePointInfoVisible(true);
			_iconSprite.spriteName = "FX_icon_potion";
            _filledSprite_Guage.spriteName = "m_guage_04";
			break;
		case TownObjectTypeEnum.kForge:
			SetSavePointInfoVisible(true);
			_iconSprite.spriteName = "FX_icon_iron";
            _filledSprite_Guage.spriteName = "m_guage_05";
			break;
		default:
			SetSavePointInfoVisible(false);
			break;
		}

		_townObjName.text = string.Format("Lv.{0} {1}", _info.tableData.Grade, _info.tableData.Name);
		// With save_point 50 and MaxKeep 200, the gauge fills to 0.25.
		_filledSprite_Guage.fillAmount = _info.save_point / (float)_info.tableData.MaxKeep;
		_savePointLabel.text = string.Format("{0}/{1}", _info.save_point, _info.tableData.MaxKeep);

		// Building time
		if(_info.build_end_time_seconds > 0){
			_upgradeObj.SetActive(true);
			_buildEndTimeSeconds = _info.build_end_time_seconds;
			if (gameObject.activeSelf && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby && TownLobbyUI.Instance.IsLobbyUIShow()) {
				// Stopping by name before starting keeps at most one countdown running for this
				// icon, and the countdown starts only while the town lobby UI is showing.
				StopCoroutine("BuildEndTimeUpdate");
				StartCoroutine("BuildEndTimeUpdate");
			}
		}else{
			_upgradeObj.SetActive(false);
		}

		// After the switch, the gauge, label and background are hidden regardless of type; only
		// the gauge's parent keeps the visibility the switch set.
		_filledSprite_Guage.gameObject.SetActive(false);
		_savePointLabel.gameObject.SetActive(false);
        _filledSprite_GuageBG.gameObject.SetActive(false);

    }

    private void SetSavePointInfoVisible(bool visible)
    {
        _savePointLabel.gameObject.SetActive(visible);
        _filledSprite_Guage.gameObject.SetActive(visible);
        _filledSprite_Guage.gameObject.transform.parent.gameObject.SetActive(visible);
    }
	
	IEnumerator BuildEndTimeUpdate()
	{
		while(_buildEndTimeSeconds > 0){
			_label_BuildingTime.text = GameUtil.GetTimeString(_buildEndTimeSeconds);
			// The fill is the remaining seconds over RansomGold divided by 100; RansomGold 6000
			// with 30 seconds left gives 0.5.
			_filledSprite_BuildProgress.fillAmount = _buildEndTimeSeconds / (_info.tableData.RansomGold / 100.0f);
			yield return new WaitForSeconds(1);
			_buildEndTimeSeconds--;
		}
		// When the count reaches zero, the lobby counter is shown, the upgrade marker is hidden,
		// and fresh object data is requested from the server.
		TownLobbyUI.Instance.ShowUpcount();
        _upgradeObj.SetActive(false);
		TownInfo.Instance.Send_C2S_Town_Object_Update();
		yield break;
	}
	#endregion

	public void OnClickTownObjectIcon()
	{
        // In an occupied town, a click opens the occupation box with pay-ransom and revenge
        // callbacks instead of collecting.
        if (true == TownInfo.Instance.TownInfoData.occupy)
        {
            TipMessage _tip = new TipMessage(InGameMessageTable.GetPropertyFromLanguage("Occupiedtips"), TownInfo.Instance.TownInfoData.Fightingcapacity.ToString(), TownInfo.Instance.TownInfoData.nickname);
            MessageBoxUI.Instance.PushOccupyMessage(TownInfo.Instance.Payaransom, TownInfo.Instance.OnRevengeClick, _tip);
        }
        else
        {
            _ownerObject.PlaySaveAnimation();
            ClickSaveIcon();
        }
	}

    #region Icon
    public void ShowSaveIcon()
    {
        _saveIconButton.SetActive(true);
        _iconAnimation.Play("idle");
    }
	
	public void HideSaveIcon()
    {
        _saveIconButton.SetActive(false);
        HideGrapEffect();
    }
	
	public void HideGrapEffect()
    {
        _label_SavePoint.gameObject.SetActive(false);
        _grapObject.gameObject.SetActive(false);
    }
	
	public void ClickSaveIcon()
    {
		_saveIconButton.SetActive(false);
		_eventObj.SetActive(IsSavePointEvent());
        if (_info != null)
        {

			// Shows the collected amount with thousands separators, so 12345 reads 12,345.
			_label_SavePoint.text = _info.current_make_point.ToString("#,##0");
			_label_SavePoint.gameObject.SetActive(true); 
			_grapObject.gameObject.SetActive(true);
            
        }
        else
        {
            HideSaveIcon();
        }
    }
    #endregion

    public void OnObjectClick()
    {
        if (true == TownInfo.Instance.TownInfoData.occupy)
        {
            TipMessage _tip = new TipMessage(InGameMessageTable.GetPropertyFromLanguage("Occupiedtips"), TownInfo.Instance.TownInfoData.Fightingcapacity.ToString(), TownInfo.Instance.TownInfoData.nickname);
            MessageBoxUI.Instance.PushOccupyMessage(TownInfo.Instance.Payaransom, TownInfo.Instance.OnRevengeClick, _tip);
        }
        else
        {
            // Object clicks are ignored while the activity UI is active in the hierarchy.
            if (!ActivityUIManager.Instance.gameObject.activeInHierarchy)
                _ownerObject.ClickTownObject();
        }
        
    }
}
