/*
 * Shows one guardian's details: name, grade, summon time, level-scaled attack, defence and HP,
 * skill icons, a spawned 3D model and the upgrade buttons. Show stores the guardian in _info,
 * activates the panel and calls UpdateUI. It then lays out the grade slots and arrows, and may
 * start a one-time tutorial. A grade-slot click puts another grade's table id into
 * _otherGradeInfo, and UpdateUI then renders that preview instead of the owned guardian. The
 * upgrade buttons either hide this panel and open another one, or send a packet with
 * _info.table_id.
 */
using UnityEngine;
using LitJson;


public class GuardianInfoUI : MonoBehaviour
{
	private const int kMaxGuardianLevel = 30;
	
	/// <summary>
	/// Assigned in Awake. UpdateUI uses it to re-show this panel once a finished upgrade has been
	/// applied.
	/// </summary>
	public static GuardianInfoUI	Instance;
	
	public UILabel					_label_Name_Title;
	public UILabel					_label_Name;
    public UILabel                  _lblGrade;
	public UILabel					_lable_Type;
	public UILabel					_label_Attack;
	public UILabel					_label_Level;
	public UILabel					_label_Defence;
	public UILabel					_label_SummonTime;
	public UILabel					_label_HP;
	public UILabel					_label_UpgradeTime;
	
	public UISprite[]				_sprite_Skill;
	public GameObject[]				_skillPositions;
	private Camera					_mainCamera;
	
	public UILabel					_staticLable_Type;
	public UILabel					_staticLable_Attack;
	public UILabel					_staticLable_Level;
	public UILabel					_staticLable_Defence;
	public UILabel					_staticLable_SummonTime;
	public UILabel					_staticLable_HP;
	public UILabel					_staticLable_Skill;
	
	public UILabel					_txtGuardianUpgrading;
	public UILabel					_staticLabel_Upgrade;
	public UILabel					_staticLabel_UpgradeLevel;
	public UILabel					_staticLabel_UpgradeCancel;
	public UILabel					_staticLabel_UpgradeImmediate;
	
	public GameObject				_button_Upgrade;
	public GameObject				_button_Upgrade_Level;
	public GameObject				_button_UpgradeCancel;
	public GameObject				_button_UpgradeImmediate;
	/// <summary>
	/// Parent object under which UpdateUI instantiates the guardian model.
	/// </summary>
	public GameObject				_dummyObj;
	
	/// <summary>
	/// Path of the model currently under _dummyObj. UpdateUI compares it with the new path to
	/// decide whether to keep the model or respawn it.
	/// </summary>
	private string _uiCharacterFullPath = string.Empty;
	public GameObject			_uiCharacter;

	public UISprite[] _skillIcons;
	public GuardianInfoGradeSlotUI[] _gradeGuardianSlots;
	public UISprite[] _nextArrows;
	
	/// <summary>
	/// The owned guardian being displayed. Every packet sent from this class uses its table_id.
	/// </summary>
	private GuardianInfo _info;
	/// <summary>
	/// Non-null only while a different grade is being previewed from a grade slot. UpdateUI
	/// branches on it.
	/// </summary>
	private GuardianInfo _otherGradeInfo;

	public GuardianInfo Info
	{
		get { return _info; }
		set { _info = value; }
	}

	/// <summary>
	/// Decides in UpdateUI whether any upgrade buttons are shown. It depends on how the castle's
	/// grade compares with the guardian's LevelCheck.
	/// </summary>
	private bool _bOpen = false;
	
	/// <summary>
	/// The object is deactivated right after registering, so the panel stays hidden until Show.
	/// Start, and with it Localization, only runs once the object is first enabled.
	/// </summary>
	private void Awake()
	{
		Instance = this;

		this.gameObject.SetActive(false);
	}
	
	void Start()
	{
		Localization();
	}
	
	/// <summary>
	/// Each static label is overwritten only when the label is assigned and the lookup returns
	/// non-empty text. Otherwise it keeps the text set in the scene.
	/// </summary>
	void Localization()
	{
		string message;
		message = InGameMessageTable.GetPropertyFromLanguage("Type");
		if(_staticLable_Type != null && string.IsNullOrEmpty(message) == false)
			_staticLable_Type.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("Attack");
		if(_staticLable_Attack != null && string.IsNullOrEmpty(message) == false)
			_staticLable_Attack.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("Level");
		if(_staticLable_Level != null && string.IsNullOrEmpty(message) == false)
			_staticLable_Level.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("Defense");
		if(_staticLable_Defence != null && string.IsNullOrEmpty(message) == false)
			_staticLable_Defence.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_GuardianSummonTime");
		if(_staticLable_SummonTime != null && string.IsNullOrEmpty(message) == false)
			_staticLable_SummonTime.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("HP");
		if(_staticLable_HP != null && string.IsNullOrEmpty(message) == false)
			_staticLable_HP.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_GuardianUpgradeOK");
		if(_staticLabel_Upgrade != null && string.IsNullOrEmpty(message) == false)
			_staticLabel_Upgrade.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("Text_Button_PetUI_Info1_Up");
		if(_staticLabel_UpgradeLevel != null && string.IsNullOrEmpty(message) == false)
			_staticLabel_UpgradeLevel.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("Cancel");
		if(_staticLabel_UpgradeCancel != null && string.IsNullOrEmpty(message) == false)
			_staticLabel_UpgradeCancel.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoUpgradeImmediate");
		if(_staticLabel_UpgradeImmediate != null && string.IsNullOrEmpty(message) == false)
			_staticLabel_UpgradeImmediate.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("Text_HeroUI_Info_Skill");
		if(_staticLable_Skill != null && string.IsNullOrEmpty(message) == false)
			_staticLable_Skill.text = message;
		
		message = InGameMessageTable.GetPropertyFromLanguage("GuardianUpgrade");
		if(_txtGuardianUpgrading != null && string.IsNullOrEmpty(message) == false)
			_txtGuardianUpgrading.text = message;
	}
	
	/// <summary>
	/// UpdateUI runs before the preview is cleared at the end. A grade-slot click or UpdateUI call
	/// made after Show starts from the owned guardian.
	/// </summary>
	public void Show(GuardianInfo info)
	{
		_info = info;

		this.gameObject.SetActive(true);
        
        UpdateUI();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuardianInfo);
		TownCastleInfoUI.Instance.HideUICharacter();

		// Uses a strict comparison. A castle grade of 5 and a LevelCheck of 5 give 0, so _bOpen is
		// false.
		if (TownInfo.Instance.GetCastleTownObjectInfo().tableData.Grade - _info._tableData.LevelCheck > 0)
		{
			_bOpen = true;
		}
		else
		{
			_bOpen = false;
		}

        // Slot ids are 1000 × GuardianType + slot number. For type 3, slots 0..2 get 3001, 3002
        // and 3003. The slot at index Grade-1 is both selected and dark-panelled.
        for (int i = 0; i < _gradeGuardianSlots.Length; ++i)
        {
            _gradeGuardianSlots[i].SetInfo((1000 * info._tableData.GuardianType) + (i + 1));
            _gradeGuardianSlots[i].SetSelected(i == info._tableData.Grade - 1);
            _gradeGuardianSlots[i].SetBlackPanel(i == info._tableData.Grade - 1);
        }

        // Arrows with an index below the current Grade are lit. For Grade 2, arrows 0 and 1 are on
        // and the rest are off.
        for (int i = 0; i < _nextArrows.Length; ++i)
        {
            if (i < _info._tableData.Grade)
            {
                _nextArrows[i].spriteName = "next_on_arrow01";
            }
            else
            {
                _nextArrows[i].spriteName = "next_off_arrow01";
            }
        }

        _otherGradeInfo = null;
        // The PlayerPrefs key doubles as the tutorial table id. It is set to 1 only after the
        // tutorial data was found and played, so later opens skip it.
        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() == true && PlayerPrefs.GetInt("400201", 0) == 0)
        {
            TutorialUI.Instance.ChaoticTutorialData = Table<TutorialTableData>.GetProperty(400201);
            if (TutorialUI.Instance.ChaoticTutorialData != null)
            {
                TutorialUI.Instance.IsChaoticTutorial = true;
                TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kGuardianInfoUI, this.gameObject);
                PlayerPrefs.SetInt("400201", 1);
            }
        }
    }
    /// <summary>
    /// If tableID is the owned guardian's, the preview is dropped and the selection returns to the
    /// owned grade. Otherwise the preview object is reused or created. The selection then moves to
    /// the clicked grade, while the dark panel stays on the owned grade.
    /// </summary>
    public void OnClickGuardianGradeSlot(int tableID)
    {
        if (_info.table_id == tableID)
        {
            _otherGradeInfo = null;
            for (int i = 0; i < _gradeGuardianSlots.Length; ++i)
            {
                _gradeGuardianSlots[i].SetSelected(i == _info._tableData.Grade - 1);
                _gradeGuardianSlots[i].SetBlackPanel(i == _info._tableData.Grade - 1);
            }
        }
        else
        {
            if (_otherGradeInfo == null)
            {
                _otherGradeInfo = new GuardianInfo();
            }

            _otherGradeInfo.table_id = tableID;
            for (int i = 0; i < _gradeGuardianSlots.Length; ++i)
            {
                _gradeGuardianSlots[i].SetSelected(i == _otherGradeInfo._tableData.Grade - 1);
                _gradeGuardianSlots[i].SetBlackPanel(i == _info._tableData.Grade - 1);
            }
        }
        // Redraws with isReCreate false, so the model is only respawned if its path changes.
        UpdateUI(false);
    }
    /// <summary>
    /// The first branch renders the owned guardian; the else branch renders the previewed grade.
    /// isReCreate forces a model respawn, but only in the owned branch.
    /// </summary>
    public void UpdateUI(bool isReCreate = false)
	{
        if (_otherGradeInfo == null || _info.table_id == _otherGradeInfo.table_id)
        {
            // Here the check is inclusive and reads the castle panel's info. _bOpen is false when
            // that panel has no info.
            if (TownCastleInfoUI.Instance._info != null && TownCastleInfoUI.Instance._info.tableData.Grade >= _info._tableData.LevelCheck)
            {
                _bOpen = true;
            }
            else
            {
                _bOpen = false;
            }

            _label_Name_Title.text = string.Empty;
            _label_Name.text = _info._tableData.Name;
            // A grade of zero or less is shown as "0".
            if(_lblGrade != null)
            {
                if(0 < _info._tableData.Grade)
                {
                    _lblGrade.text = _info._tableData.Grade.ToString();
                }
                else
                {
                    _lblGrade.text = "0";
                }
            }
            _lable_Type.text = _info._tableData.Name;
            // The table value is divided by 100 and truncated before formatting. For example, 6050
            // becomes 60.
            _label_SummonTime.text = GameUtil.GetTimeString((int)(_info._tableData.SummonTime / 100.0f));
            _label_Level.text = string.Format("Lv{0}", _info.level);
            // "#,##0" adds thousands separators, so 12345 is shown as 12,345.
            _label_Attack.text = heroAttributeData(_info._tableData.Attack, _info.level).ToString("#,##0");
            _label_Defence.text = heroAttributeData(_info._tableData.Defence, _info.level).ToString("#,##0");
            int attHP = heroAttributeData(_info._tableData.HP, _info.level);
            _label_HP.text = attHP.ToString("#,##0");
            _label_UpgradeTime.gameObject.SetActive(_info.is_upgrade);
            _label_UpgradeTime.text = GameUtil.GetTimeString(_info.upgrade_end_seconds);

            // Runs when an upgrade is marked active but its countdown has reached zero. Each
            // guardian-list entry with the old id is marked finished, its timer is zeroed and its
            // id is replaced by the old grade's UpGradeID. The castle panel and this panel are
            // then refreshed, and the user info is sent.
            if (_label_UpgradeTime.gameObject.activeSelf == true && _info.upgrade_end_seconds <= 0)
            {
                // The id is captured first, so the comparison keeps using the pre-upgrade id while
                // the entries are rewritten.
                int upgradedTableId = _info.table_id;
                for (int i = 0; i < TownInfo.Instance.GuardianList.guardian_list.Length; ++i)
                {
                    if (TownInfo.Instance.GuardianList.guardian_list[i].table_id != upgradedTableId)
                    {
                        continue;
                    }
                    TownInfo.Instance.GuardianList.guardian_list[i].is_upgrade = false;
                    TownInfo.Instance.GuardianList.guardian_list[i].upgrade_end_seconds = 0;
                    TownInfo.Instance.GuardianList.guardian_list[i].table_id = Table<GuardianTableData>.GetProperty(_info.table_id).UpGradeID;
                }
                if (TownCastleInfoUI.Instance && TownCastleInfoUI.Instance.gameObject.activeSelf == true)
                {
                    TownCastleInfoUI.Instance.UpdateUI();
                }
                if (Instance && Instance.gameObject.activeSelf == true && Instance.Info != null)
                {
                    // Re-entering Show redraws this panel, grade slots and arrows with the updated
                    // state.
                    Instance.Show(Instance.Info);
                }
                TownInfo.Instance.UpdateCountDownOut();
                UserInfo.Instance.SendUserInfo(false);
            }

            // Upgrade is offered only while idle. Cancel and immediate are offered only while
            // upgrading, and all four are hidden when _bOpen is false.
            _button_Upgrade.gameObject.SetActive(_info.is_upgrade == false);
            if (_bOpen == true)
            {
                if (_info.is_upgrade == false)
                {
                    _button_Upgrade_Level.gameObject.SetActive(true);
                }
                else
                {
                    _button_Upgrade_Level.gameObject.SetActive(false);
                }
                _button_UpgradeCancel.gameObject.SetActive(_info.is_upgrade);
                _button_UpgradeImmediate.gameObject.SetActive(_info.is_upgrade);
            }
            else
            {
                _button_Upgrade.gameObject.SetActive(false);
                _button_Upgrade_Level.gameObject.SetActive(false);
                _button_UpgradeCancel.gameObject.SetActive(false);
                _button_UpgradeImmediate.gameObject.SetActive(false);
            }

            // SkillID must have at least as many entries as _skillIcons. An id of 0 shows the lock
            // sprite. A nonzero id with no skill row leaves that icon as it was.
            for (int i = 0; i < _skillIcons.Length; i++)
            {
                if (_info._tableData.SkillID[i] != 0)
                {
                    SkillTableData data = SkillTable.GetProperty(_info._tableData.SkillID[i]);
                    if (data != null)
                    {
                        _skillIcons[i].atlas = LinkObjects.Instance.SkillAtlas;
                        _skillIcons[i].spriteName = data.IconNO;
                    }
                }
                else
                {
                    _skillIcons[i].atlas = LinkObjects.Instance.GameUIAtlas;
                    _skillIcons[i].spriteName = "Lock_Skillbutton";
                }
            }

            string url = ResourceManager.CharacterPath() + _info._tableData.DataCode;

            // The existing model is kept only when it came from the same path and no re-creation
            // was requested.
            if (_uiCharacter != null)
            {
                if (_uiCharacterFullPath.Equals(url) == false || isReCreate == true)
                {
                    Destroy(_uiCharacter);
                    _uiCharacter = null;
                }
            }

            if (_uiCharacter == null)
            {
                _uiCharacterFullPath = url;
                // RetrieveObject supplies the prefab, and AddChild places an instance of it under
                // _dummyObj. The instance then replaces the field's value.
                _uiCharacter = ResourceManager.Instance.RetrieveObject<GameObject>(url);
                _uiCharacter = NGUITools.AddChild(_dummyObj, _uiCharacter);
                _uiCharacter.transform.localScale = new Vector3(180f, 180f, 180f);
                _uiCharacter.transform.eulerAngles = new Vector3(0f, 0f, 0f);

                UICharacter uiChar = _uiCharacter.AddComponent<UICharacter>();
                // The layer is set on the root and on every child so the NGUI camera renders the
                // whole model.
                _uiCharacter.layer = LayerMask.NameToLayer("NGUI");
                NGUITools.SetChildLayer(_uiCharacter.transform, LayerMask.NameToLayer("NGUI"));

                uiChar.SetParticleScale(180f);
                // The looping evolve effect marks a guardian whose upgrade is in progress.
                if (_info.is_upgrade == true)
                {
                    uiChar.CharacterAddEffect(EffectID.kGuardian_Evol_Loop, true);
                }
                uiChar.StartTweenRotation();
            }

        }
        else
        {
            // Preview branch. It uses the same strict comparison as Show, against the castle
            // object's grade.
            if (TownInfo.Instance.GetCastleTownObjectInfo().tableData.Grade - _otherGradeInfo._tableData.LevelCheck > 0)
            {
                _bOpen = true;
            }
            else
            {
                _bOpen = false;
            }

            _label_Name_Title.text = string.Empty;
            _label_Name.text = _otherGradeInfo._tableData.Name;
            if (_lblGrade != null)
            {
                if (0 < _otherGradeInfo._tableData.Grade)
                {
                    _lblGrade.text = _otherGradeInfo._tableData.Grade.ToString();
                }
                else
                {
                    _lblGrade.text = "0";
                }
            }
            _lable_Type.text = _otherGradeInfo._tableData.Name;
            _label_SummonTime.text = GameUtil.GetTimeString((int)(_otherGradeInfo._tableData.SummonTime / 100.0f));
            // The preview always labels its level as Lv1. The stats below use
            // _otherGradeInfo.level, which this class never assigns.
            int level = 1;
            _label_Level.text = string.Format("Lv{0}", level);
            _label_Attack.text = heroAttributeData(_otherGradeInfo._tableData.Attack, _otherGradeInfo.level).ToString("#,##0");
            _label_Defence.text = heroAttributeData(_otherGradeInfo._tableData.Defence, _otherGradeInfo.level).ToString("#,##0");
            _label_HP.text = heroAttributeData(_otherGradeInfo._tableData.HP, _otherGradeInfo.level).ToString("#,##0");
            // The timer and all upgrade buttons are hidden, so no action can target a grade that
            // is not owned.
            _label_UpgradeTime.gameObject.SetActive(false);

            _button_Upgrade.gameObject.SetActive(false);
            _button_Upgrade_Level.gameObject.SetActive(false);
            _button_UpgradeCancel.gameObject.SetActive(false);
            _button_UpgradeImmediate.gameObject.SetActive(false);
            
            for (int i = 0; i < _skillIcons.Length; i++)
            {
                if (_otherGradeInfo._tableData.SkillID[i] != 0)
                {
                    SkillTableData data = SkillTable.GetProperty(_otherGradeInfo._tableData.SkillID[i]);
                    if (data != null)
                    {
                        _skillIcons[i].atlas = LinkObjects.Instance.SkillAtlas;
                        _skillIcons[i].spriteName = data.IconNO;
                    }
                }
                else
                {
                    _skillIcons[i].atlas = LinkObjects.Instance.GameUIAtlas;
                    _skillIcons[i].spriteName = "Lock_Skillbutton";
                }
            }

            string url = ResourceManager.CharacterPath() + _otherGradeInfo._tableData.DataCode;

            // Unlike the owned branch, isReCreate is ignored here, and only a path change respawns
            // the model.
            if (_uiCharacter != null)
            {
                if (_uiCharacterFullPath.Equals(url) == false)
                {
                    Destroy(_uiCharacter);
                    _uiCharacter = null;
                }
            }

            if (_uiCharacter == null)
            {
                _uiCharacterFullPath = url;
                _uiCharacter = ResourceManager.Instance.RetrieveObject<GameObject>(url);
                _uiCharacter = NGUITools.AddChild(_dummyObj, _uiCharacter);
                _uiCharacter.transform.localScale = new Vector3(180f, 180f, 180f);
                // The preview model is spawned turned 180 degrees around Y, while the owned model
                // starts at zero rotation.
                _uiCharacter.transform.eulerAngles = new Vector3(0f, 180f, 0f);

                UICharacter uiChar = _uiCharacter.AddComponent<UICharacter>();
                _uiCharacter.layer = LayerMask.NameToLayer("NGUI");
                NGUITools.SetChildLayer(_uiCharacter.transform, LayerMask.NameToLayer("NGUI"));

                uiChar.SetParticleScale(180f);
                uiChar.StartTweenRotation();
            }
        }
	}
	
	/// <summary>
	/// Returns the truncated value of attrValue/100 × (1 + level × coefficient/10000). level ×
	/// coefficient is an integer product. For example, 5000 at level 10 with a coefficient of 500
	/// gives 50 × 1.5 = 75.
	/// </summary>
	private int heroAttributeData(int attrValue, int level)
	{
		int increase = GlobalTable.GetNote("Level_Coefficient");

		return (int)((attrValue / 100.0f) * (1.0f + level * increase / 10000.0f));
	}

	/// <summary>
	/// Restores the castle panel's model, which Show hid. It is called before handing off to an
	/// upgrade panel.
	/// </summary>
	public void Hide()
	{
		this.gameObject.SetActive(false);
		TownCastleInfoUI.Instance.ShowUICharacter();
	}
	
	/// <summary>
	/// Closing returns to the full castle panel by re-showing it with its current info.
	/// </summary>
	public void CloseButtonClick()
	{
		this.gameObject.SetActive(false);
		TownCastleInfoUI.Instance.Show(TownCastleInfoUI.Instance._info);
	}
	
	/// <summary>
	/// An UpGradeID of 0 means no higher grade exists, so a message is shown instead of the upgrade
	/// panel.
	/// </summary>
	public void UpgradeClick()
	{
		if (_info._tableData.UpGradeID == 0)
		{
			string msg = InGameMessageTable.GetPropertyFromLanguage("CantUpgradeGuardian_MaxGrade");
			MessageBoxUI.Instance.PushMessageBox(msg);
		}
		else
		{
			Hide();
			GuardianUpgradeUI.Instance.Show(_info);
		}
	}
	
	/// <summary>
	/// Level-ups are refused once the guardian's level reaches the castle's grade. For example,
	/// grade 5 and level 5 show the tip message.
	/// </summary>
	public void UpgradeLevelClick()
	{
		if (TownCastleInfoUI.Instance._info.tableData.Grade <= _info.level)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_CastleObjectInfo_Tip.2"));
		}
		else
		{
			Hide();
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuardianUpgradeLevel);
			GuardianInfoUpgradeLevelUI.Instance.Show(_info);
		}
	}
	
	/// <summary>
	/// The confirm box is given this object and the method name as a string. Renaming
	/// SendUpgradeCancel would break the OK action.
	/// </summary>
	public void UpgradeCancelClick()
	{
		MessageBoxUI.Instance.PushMessageBox(
			InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeCancelMsg"), 
			this.gameObject, 
			"SendUpgradeCancel", 
			InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
	}
	
	/// <summary>
	/// Sends the cancel request for the displayed guardian and waits for the server's reply.
	/// </summary>
	private void SendUpgradeCancel()
	{
		CPacket send = new CPacket();
		C2S_Guardian_Upgrade_Cancel sendData = new C2S_Guardian_Upgrade_Cancel();
		sendData.table_id = _info.table_id;
		send.AddBsonPacket(sendData, PacketType.Guardian_Upgrade_Cancel);
		ClientSocket.Instance.SendPacketWaitRequest(send);
	}
	
	/// <summary>
	/// Sends the gem-paid immediate-finish request directly, without asking for confirmation.
	/// </summary>
	public void UpgradeImmediateClick()
	{
		CPacket send = new CPacket();
		C2S_Guardian_Upgrade_Immediate_Gem sendData = new C2S_Guardian_Upgrade_Immediate_Gem();
		sendData.table_id = _info.table_id;
		send.AddBsonPacket(sendData, PacketType.Guardian_Upgrade_Immediate_Gem);
		ClientSocket.Instance.SendPacketWaitRequest(send);
		
	}
	/// <summary>
	/// Sends the plain immediate-finish request for the displayed guardian's table_id.
	/// </summary>
	private void SendUpgradeImmediate()
	{
		CPacket send = new CPacket();
		C2S_Guardian_Upgrade_Immediate sendData = new C2S_Guardian_Upgrade_Immediate();
		sendData.table_id = _info.table_id;
		send.AddBsonPacket(sendData, PacketType.Guardian_Upgrade_Immediate);
		ClientSocket.Instance.SendPacketWaitRequest(send);
	}

#region SkillButton

	/// <summary>
	/// Each skill button handles one fixed slot. The UI camera is found by name on first use and
	/// cached. The tooltip is anchored at the slot's screen position. Nothing happens if the slot's
	/// id is 0, the skill row is missing, the camera is not found or the position object is
	/// missing.
	/// </summary>
	void OnSkillButtonClick_1()
	{
		int skillIndex = 0;
		if (_info._tableData.SkillID[skillIndex] != 0)
		{
			if (_mainCamera == null)
			{
				_mainCamera = System.Array.Find<Camera>(Camera.allCameras, (Camera cam) => { return cam.name ==	"UI Camera1"; });
			}
			
			SkillTableData skillData = SkillTable.GetProperty(_info._tableData.SkillID[skillIndex]);
			if (skillData != null)
			{
				if (_mainCamera != null && skillIndex < _skillPositions.Length && _skillPositions[skillIndex] != null)
				{
					CommonUI.Instance.ToolTip(skillData.Name, skillData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skillIndex].transform.position));
				}
			}
		}
	}
	
	/// <summary>
	/// Same as the first button, for skill slot 1.
	/// </summary>
	void OnSkillButtonClick_2()
	{
		int skillIndex = 1;
		if (_info._tableData.SkillID[skillIndex] != 0)
		{
			if (_mainCamera == null)
			{
				_mainCamera = System.Array.Find<Camera>(Camera.allCameras, (Camera cam) => { return cam.name == "UI Camera1"; });
			}
			
			SkillTableData skillData = SkillTable.GetProperty(_info._tableData.SkillID[skillIndex]);
			if (skillData != null)
			{
				if (_mainCamera != null && skillIndex < _skillPositions.Length && _skillPositions[skillIndex] != null)
				{
					CommonUI.Instance.ToolTip(skillData.Name, skillData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skillIndex].transform.position));
				}
			}
		}
	}
	
	/// <summary>
	/// Same as the first button, for skill slot 2.
	/// </summary>
	void OnSkillButtonClick_3()
	{
		int skillIndex = 2;
		if (_info._tableData.SkillID[skillIndex] != 0)
		{
			if (_mainCamera == null)
			{
				_mainCamera = System.Array.Find<Camera>(Camera.allCameras, (Camera cam) => { return cam.name ==	"UI Camera1"; });
			}
			
			SkillTableData skillData = SkillTable.GetProperty(_info._tableData.SkillID[skillIndex]);
			if (skillData != null)
			{
				if (_mainCamera != null && skillIndex < _skillPositions.Length && _skillPositions[skillIndex] != null)
				{
					CommonUI.Instance.ToolTip(skillData.Name, skillData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skillIndex].transform.position));
				}
			}
		}
	}
	
	/// <summary>
	/// Same as the first button, for skill slot 3.
	/// </summary>
	void OnSkillButtonClick_4()
	{
		int skillIndex = 3;
		if (_info._tableData.SkillID[skillIndex] != 0)
		{
			if (_mainCamera == null)
			{
				_mainCamera = System.Array.Find<Camera>(Camera.allCameras, (Camera cam) => { return cam.name ==	"UI Camera1"; });
			}
			
			SkillTableData skillData = SkillTable.GetProperty(_info._tableData.SkillID[skillIndex]);
			if (skillData != null)
			{
				if (_mainCamera != null && skillIndex < _skillPositions.Length && _skillPositions[skillIndex] != null)
				{
					CommonUI.Instance.ToolTip(skillData.Name, skillData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_skillPositions[skillIndex].transform.position));
				}
			}
		}
	}
#endregion
}
