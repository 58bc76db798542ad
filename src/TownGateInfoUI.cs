/*
 * Displays the detail panel for a gate-type town object. Show hides the other info panels and the
 * lobby, stores the TownObjectInfo and enables the upgrade button according to account level.
 * UpdateUI then fills the labels, the button states and a 3D model from the object's table row.
 * UpdateInfo re-renders after the info changes, while UpdateUpgradeTime refreshes only the
 * countdown. The immediate-upgrade and cancel buttons first push a confirmation box naming
 * SendUpgradeImmediate or SendUpgradeCancel, which send a packet with the object's uid and show
 * the connecting overlay.
 */
using UnityEngine;

public class TownGateInfoUI : MonoBehaviour
{
	public static TownGateInfoUI Instance;

	public TownObjectInfo _info;

	private GameObject _townObjectModel;

	public UILabel _label_TownObjectName;
	public UILabel _label_Defence;
	public UILabel _label_HP;
	public GameObject _townObjectModelDummy;
	public UISprite _objectIcon;

	public UIButton _immediateButton;
	public UIButton _upgradeButton;
	public UIButton _upgradeCancelButton;
	public UILabel _staticLabel_Upgrading;
	public UILabel _label_UpgradingTime;

	public UILabel _label_GateName;
	public UILabel _label_Tooltip;

	public UILabel _lblGateInfo;
	public UILabel _txtDefense;
	public UILabel _txtHP;
	public UILabel _txtUpgrading;
	public UILabel _txtBtnUpgrad;
	public UILabel _txtBtnUpgradeImmediate;
	public UILabel _txtBtnUpgradeCancle;

	public UIButton _button_UpGrade;

	/// <summary>
	/// Only the first instance becomes Instance, and the panel starts inactive so that it appears
	/// only through Show.
	/// </summary>
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		gameObject.SetActive(false);
	}

	// Use this for initialization
	void Start ()
	{
		Localization();
	}

	/// <summary>
	/// A label keeps its scene text when it is unassigned or its lookup returns null or empty; the
	/// upgrading label gets "..." appended, so a lookup of "Upgrading" becomes "Upgrading...".
	/// </summary>
	void Localization()
	{
		string str = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Before_Defence");
		if (_txtDefense != null && !string.IsNullOrEmpty(str))
		{
			_txtDefense.text = str;
		}

		str = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Before_HP");
		if (_txtHP != null && !string.IsNullOrEmpty(str))
		{
			_txtHP.text = str;
		}

		str = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoUpgrading");
		if (_txtUpgrading != null && !string.IsNullOrEmpty(str))
		{
			_txtUpgrading.text = string.Format("{0}...", str);
		}

		str = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Upgrade");
		if (_txtBtnUpgrad != null && !string.IsNullOrEmpty(str))
		{
			_txtBtnUpgrad.text = str;
		}

		str = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoUpgradeImmediate");
		if (_txtBtnUpgradeImmediate != null && !string.IsNullOrEmpty(str))
		{
			_txtBtnUpgradeImmediate.text = str;
		}

		str = InGameMessageTable.GetPropertyFromLanguage("Cancel");
		if (_txtBtnUpgradeCancle != null && !string.IsNullOrEmpty(str))
		{
			_txtBtnUpgradeCancle.text = str;
		}
	}

	void OnEnable()
	{
		// Starts this panel's tutorial only when tutorial mode is on and no tutorial is already
		// playing.
		if( TutorialUI.Instance != null &&
			TutorialUI.Instance.IsTutorial() == true &&
			TutorialUI.Instance.IsPlaying == false )
		{
			TutorialUI.Instance.Play( TutorialUI.StartUIEnum.kTownGateInfoUI, gameObject );
		}
	}

	/// <summary>
	/// Unlike HideTownGateInfoUI, this also restores the top bar to its town-info state and
	/// destroys the spawned model, so the next UpdateUI builds a fresh one.
	/// </summary>
	public void Hide()
	{
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownInfoUI);
		if (_townObjectModel != null)
		{
			Destroy(_townObjectModel);
		}
		gameObject.SetActive(false);
	}

	public void HideTownGateInfoUI()
	{
		gameObject.SetActive(false);
	}

	public void Show(TownObjectInfo info)
	{
		TownObjectInfoUI.Instance.gameObject.SetActive(false);
		TownCastleInfoUI.Instance.gameObject.SetActive(false);
		
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownObjectInfo);
		TownLobbyUI.Instance.TownLobbyUIObjectHide();
		gameObject.SetActive(true);
		_info = info;
        
        // A required level above the player's disables upgrading; for example, a required level of
        // 10 with player level 9 disables it, while an equal level enables it.
        if( _info.tableData.AccountLevel > UserInfo.Instance.UserInfoData.accountInfo.level )
        {
        	_button_UpGrade.isEnabled = false;
        }
        else
        {
			_button_UpGrade.isEnabled = true;
        }
        
		UpdateUI();

		// The one-time tutorial uses table row 400301, and its PlayerPrefs flag has the same key.
		// The flag is set only after the row loads and plays, so a null lookup is retried on the
		// next Show.
		if( TutorialUI.Instance != null && 
			TutorialUI.Instance.IsTutorial() == true && 
			PlayerPrefs.GetInt( "400301", 0 ) == 0 )
		{
			TutorialUI.Instance.ChaoticTutorialData = Table<TutorialTableData>.GetProperty( 400301 );
			if( TutorialUI.Instance.ChaoticTutorialData != null )
			{
				TutorialUI.Instance.IsChaoticTutorial = true;
				TutorialUI.Instance.Play( TutorialUI.StartUIEnum.kTownGateInfoUI, gameObject );
				PlayerPrefs.SetInt( "400301", 1 );
			}
		}
	}

	public void UpdateInfo(TownObjectInfo info)
	{
		_info = info;
		UpdateUI();
	}

	/// <summary>
	/// Reads the current remaining time without changing it, so callers must call this repeatedly
	/// to animate the countdown; at zero or below the label is hidden and its old text is left in
	/// place.
	/// </summary>
	public void UpdateUpgradeTime()
	{
		if (_info.build_end_time_seconds > 0)
		{
			_label_UpgradingTime.text = GameUtil.GetTimeString(_info.build_end_time_seconds);
		}
		_label_UpgradingTime.gameObject.SetActive((_info.build_end_time_seconds > 0));
	}

	/// <summary>
	/// Table ID of the model currently spawned, which lets UpdateUI skip reloading the model when
	/// the same row is shown again.
	/// </summary>
	int _lastUpdateTableID;

	/// <summary>
	/// Does nothing when _info or its tableData is null.
	/// </summary>
	public void UpdateUI()
	{
		if (_info != null && _info.tableData != null)
		{
			TopInfoUI.Instance.SetTitleLabel(_info.tableData.name);

			// While a build is running, the in-progress label, timer, immediate and cancel buttons
			// are shown and the upgrade button is hidden; otherwise the upgrade button appears
			// only when the row has a nonzero GradeUpID.
			if (_info.build_end_time_seconds > 0)
			{
				_staticLabel_Upgrading.gameObject.SetActive(true);
				_label_UpgradingTime.gameObject.SetActive(true);
				_immediateButton.gameObject.SetActive(true);
				_upgradeCancelButton.gameObject.SetActive(true);
				_upgradeButton.gameObject.SetActive(false);
			}
			else
			{
				_staticLabel_Upgrading.gameObject.SetActive(false);
				_label_UpgradingTime.gameObject.SetActive(false);
				_immediateButton.gameObject.SetActive(false);
				_upgradeCancelButton.gameObject.SetActive(false);

				if (_info.tableData.GradeUpID != 0)
				{
					_upgradeButton.gameObject.SetActive(true);
				}
				else
				{
					_upgradeButton.gameObject.SetActive(false);
				}
			}

			_label_GateName.text = _info.tableData.Name;

			// Both stats come from the heroes placed in the castle rather than the gate, combined
			// with this gate's row and the account level.
			int[] heros = HeroInven.Instance.GetPlaceHerosFromTownObjectType(TownObjectTypeEnum.kCastle);
			int baseDef = TownBattleManager.Instance.GetCastelHeroAtt(heros, 
			                                                          _info.tableData, 
			                                                          UserInfo.Instance.UserInfoData.accountInfo.level, 
			                                                          "defense");
			int baseHP = TownBattleManager.Instance.GetCastelHeroAtt(heros, 
			                                                         _info.tableData, 
			                                                         UserInfo.Instance.UserInfoData.accountInfo.level, 
			                                                         "hp");

			// DoorHP's Note is a percentage scale on HP: with a Note of 150 the multiplier is 1.5,
			// so a baseHP of 2000 shows "3000", and 1001 would show "1501.5" because the product
			// is a float.
			float mul = Table<GlobalTableData>.GetProperty("DoorHP").Note / 100f;

			_label_Defence.text = string.Format("{0}", baseDef);
			_label_HP.text = string.Format("{0}", baseHP * mul);

			// The icon sprite is assigned but the icon is kept hidden.
			_objectIcon.spriteName = _info.tableData.IconID;
			_objectIcon.gameObject.SetActive( false );

			_label_TownObjectName.text = string.Format("LV.{0}", _info.tableData.Grade);

			// The model is rebuilt when none exists or the table row changed, for example after a
			// grade change. The old one is destroyed first so that the dummy holds a single model.
			if (_townObjectModel == null || _lastUpdateTableID != _info.tableData.ID)
			{
				string subDataCode = string.Format("{0}{1}", "Resources/Arts/Town/Objects/", _info.tableData.SubDataCode);
				
				if (_townObjectModel != null)
				{
					Destroy(_townObjectModel);
				}
				
				// The retrieved object serves as a template; AddChild instantiates it under the
				// dummy, and the copy is what gets scaled and animated.
				_townObjectModel = ResourceManager.Instance.RetrieveObject<GameObject>(subDataCode);
				_townObjectModel = NGUITools.AddChild(_townObjectModelDummy, _townObjectModel);
				_townObjectModel.transform.localScale = new Vector3(_info.tableData.UIScale, _info.tableData.UIScale, _info.tableData.UIScale);
				
				UICharacter chr = _townObjectModel.AddComponent<UICharacter>();
				chr.SetParticleScale(_info.tableData.UIScale);
				chr.PlayAnimation("idle");
				
				_lastUpdateTableID = _info.tableData.ID;
			}

			_label_Tooltip.text = _info.tableData.Tooltip;
			
			// kGate1 uses the castle message, kGate2 to kGate4 use the gate message, and other
			// types or empty lookups leave the text unchanged.
			if (_lblGateInfo != null)
			{
				var townObjectType = _info.tableData.TownObjectType;
				
				if (townObjectType == TownObjectTypeEnum.kGate1)
				{
					string str = InGameMessageTable.GetPropertyFromLanguage("_lblTownGateInfoCastle");
					if (!string.IsNullOrEmpty(str))
					{
						_lblGateInfo.text = str;
					}
				}
				else if (townObjectType == TownObjectTypeEnum.kGate2 || 
				         townObjectType == TownObjectTypeEnum.kGate3 || 
				         townObjectType == TownObjectTypeEnum.kGate4)
				{
					string str = InGameMessageTable.GetPropertyFromLanguage("_lblTownGateInfoGate");
					if (!string.IsNullOrEmpty(str))
					{
						_lblGateInfo.text = str;
					}
				}
			}
			
			UpdateUpgradeTime();
		}
	}

	public void Upgrade()
	{
		TownObjectUpgradeUI.Instance.Show(_info);
	}

	/// <summary>
	/// The jewel cost scales with the remaining time and is rounded up. With UpJewelCount 5, UpTime
	/// 600 and 90 seconds left, 600/100 is 6, 90/6 is 15 and 5*15 gives 75.
	/// </summary>
	public void UpgradeImmediateClick()
	{
		int amount = 0;
		amount = ( int ) System.Math.Ceiling( _info.tableData.UpJewelCount * ( _info.build_end_time_seconds / ( _info.tableData.UpTime / 100d ) ) );
		// The confirm box is given this gameObject and the method name, so the string must match
		// the private method below.
		MessageBoxUI.Instance.PushMessageBox( string.Format( InGameMessageTable.GetPropertyFromLanguage("TownObjectImmediateInfo"), amount ), 
											  gameObject, "SendUpgradeImmediate", InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Immediate"));
	}

	/// <summary>
	/// Only the object's uid goes into the request; the connecting overlay is shown after sending.
	/// </summary>
	void SendUpgradeImmediate()
	{
		CPacket pk = new CPacket();
		C2S_ImmediateUpgradeTownObject req = new C2S_ImmediateUpgradeTownObject();
		req.uid = _info.uid;

		pk.AddBsonPacket(req, PacketType.Town_Object_Upgrade_Cash);
		ClientSocket.Instance.SendPacketWaitRequest(pk);
		
		ConnectUI.Instance.Show();
	}

	public void UpgradeCancelClick()
	{
		// Like the immediate button, the confirm names SendUpgradeCancel as a string, so that name
		// must match the method.
		MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownObjectUpgradeCancelInfo")), 
											 gameObject, "SendUpgradeCancel", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
	}

	void SendUpgradeCancel()
	{
		CPacket pk = new CPacket();
		C2S_TownObjectUpgradeCancel req = new C2S_TownObjectUpgradeCancel();
		req.uid = _info.uid;

		pk.AddBsonPacket(req, PacketType.Town_Object_Upgrade_Cancel);
		ClientSocket.Instance.SendPacketWaitRequest(pk);
		
		ConnectUI.Instance.Show();
	}

	/// <summary>
	/// Any make type outside the five listed returns an empty string.
	/// </summary>
	public static string GetMakeTypeString(MakeItemTypeEnum makeType)
	{
		switch (makeType)
		{
		case MakeItemTypeEnum.kAccessory:
			return InGameMessageTable.GetPropertyFromLanguage("MakeType_kAccessory");
		case MakeItemTypeEnum.kArmor:
			return InGameMessageTable.GetPropertyFromLanguage("MakeType_kArmor");
		case MakeItemTypeEnum.kAttribute:
			return InGameMessageTable.GetPropertyFromLanguage("MakeType_kAttribute");
		case MakeItemTypeEnum.kBuff:
			return InGameMessageTable.GetPropertyFromLanguage("MakeType_kBuff");
		case MakeItemTypeEnum.kWeapon:
			return InGameMessageTable.GetPropertyFromLanguage("MakeType_kWeapon");
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Only the five resource types are mapped; gates, the castle and any other value return an
	/// empty string.
	/// </summary>
	public static string GetTownObjectTypeString(TownObjectTypeEnum objType)
	{
		switch (objType)
		{
		case TownObjectTypeEnum.kTree:
			return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kTree");
		case TownObjectTypeEnum.kSkin:
			return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kSkin");
		case TownObjectTypeEnum.kMine:
			return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kMine");
		case TownObjectTypeEnum.kMagic:
			return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kMagic");
		case TownObjectTypeEnum.kForge:
			return InGameMessageTable.GetPropertyFromLanguage("TownObjectType_kForge");
		default:
			return string.Empty;
		}
	}

	public void OnBackButtonClick()
	{
	}
	
	/// <summary>
	/// Hides the model dummy whenever the shop panel is active in the hierarchy and restores it
	/// otherwise; checking activeSelf first avoids calling SetActive on every physics step.
	/// </summary>
	void FixedUpdate()
	{
		
		if (ShopUI.Instance && ShopUI.Instance.gameObject.activeInHierarchy)
		{
			if( _townObjectModelDummy.activeSelf ) _townObjectModelDummy.SetActive(false);
		}
		else
		{
			if( !_townObjectModelDummy.activeSelf ) _townObjectModelDummy.SetActive(true);
		}
	}
}
