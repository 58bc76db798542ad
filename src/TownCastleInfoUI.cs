/*
 * Drives the castle's detail panel in the town screen, which is a single scene instance that hides
 * itself on load and shows when Show is given a TownObjectInfo. Show fills the top bar, then the
 * placed-hero slots, then UpdateUI. That order matters because UpdatePlaceHero totals the fight
 * points that UpdateUI passes on to CalculateCurrentObjectInfo. The upgrade, instant-finish and
 * cancel buttons each open a confirmation box that calls back a private sender method by name, and
 * that method sends a packet about the current object's uid. Guardian slots, defense, HP, the
 * production text and a 3D model of the object are refreshed from the shared singletons each time
 * UpdateUI runs.
 */
using UnityEngine;

public class TownCastleInfoUI : MonoBehaviour 
{
    /// <summary>
    /// Set by the first instance to wake up. Later instances leave it unchanged.
    /// </summary>
    public static TownCastleInfoUI Instance = null;

    /// <summary>
    /// The object being shown. Show and UpdateInfo replace it, and most methods read it without a
    /// null check, so they assume Show has already run.
    /// </summary>
    public TownObjectInfo _info = null;
    
    /// <summary>
    /// The scene copy of the object's model under _townObjectModelDummy. UpdateUI destroys it and
    /// replaces it whenever the table ID changes.
    /// </summary>
    GameObject _townObjectModel = null;

    public UILabel _label_TownObjectName = null;
    public UILabel _staticLabel_MakeTime = null;
    public UILabel _staticLabel_SaveItem = null;
    public UILabel _label_MakeTime = null;
    public UILabel _label_SaveCount = null;
    public UILabel _label_Defence = null;
    public UILabel _label_HP = null;
    
    public GameObject _townObjectModelDummy = null;
    
    public UISprite _objectIcon = null;

    public UIButton _immediateButton = null;
    public UIButton _upgradeButton = null;
    public UIButton _upgradeCancelButton = null;

    public UILabel _staticLabel_Upgrading = null;
    public UILabel _label_UpgradingTime = null;
    public UILabel _label_MakeListTitle = null;

    public UILabel _label_Tooltip = null;
    /// <summary>
    /// Three tip labels, filled by index 0 to 2 in Localization, so the array needs at least three
    /// entries.
    /// </summary>
    public UILabel[] _staticLabel_CastleObjectInfo_Tip = null;

    public GuardianSlotUI[] _guardianSlots = null;

    public UISprite[] _spritePlaceHeros;
    /// <summary>
    /// One sprite per grade mark for the first hero slot. UpdatePlaceHero shows the sprites whose
    /// index is below the hero's Grade, so a grade 3 hero lights indices 0, 1 and 2.
    /// </summary>
    public UISprite[] _spritePlaceHeroSlot1Grades;
    public UISprite[] _spritePlaceHeroSlot2Grades;
    public UISprite[] _spritePlaceHeroSlot3Grades;

    /// <summary>
    /// Marked for repositioning after the grade sprites of slot 1 are toggled, so the visible marks
    /// are laid out again.
    /// </summary>
    public UITable _tableHeroSlot1Grade;
    public UITable _tableHeroSlot2Grade;
    public UITable _tableHeroSlot3Grade;

    public UILabel _txtPlaceHero;
    public UILabel _txtHeroManage;
    public UILabel _txtHeroManageUpgrade;
    public UILabel _txtObjDefense;
    public UILabel _txtObjHP;          

    /// <summary>
    /// Sum of the hero fight ratios for the up to three slots filled in UpdatePlaceHero. It is
    /// reset to 0 there and read by CalculateCurrentObjectInfo.
    /// </summary>
    private int m_CurrentObjectFightPoint = 0;

    /// <summary>
    /// Table ID of the model now shown. It starts at 0, so the first UpdateUI with a real table
    /// entry always loads a model.
    /// </summary>
    private int _lastUpdateTableID = 0;
	/// <summary>
    /// 총 사용 전투력 UI
    /// </summary>
    public UILabel FightPointLabel;
    public UILabel PlusPercentageLabel;
    public UILabel StaticFightPointLabel;
    public UISprite PercentageItemSprite;
	private void Awake()
	{
		// The first instance keeps the static reference, so a second copy in the scene would not
		// replace it.
		if( Instance == null )
			Instance = this;

		// The panel starts hidden. Because of this, Unity runs Start, and so Localization, only
		// the first time Show activates the object.
		gameObject.SetActive(false);
	}
	// Use this for initialization
	void Start () 
	{
		// The upgrade button stays hidden until UpdateUI decides from the build state whether to
		// show it.
		_upgradeButton.gameObject.SetActive(false);

        Localization();
	}

    public int CurHeroIndex = 0;
    

    void Localization()
    {
        string message = "";
        message = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_CastleObjectInfo_Tip.1");
        // Each label is set only when the lookup returns text, so an empty lookup leaves the text
        // authored in the scene in place.
        if(_staticLabel_CastleObjectInfo_Tip[0] != null && false == string.IsNullOrEmpty(message))
        {
            _staticLabel_CastleObjectInfo_Tip[0].text = message;
        }

        message = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_CastleObjectInfo_Tip.2");
        if(_staticLabel_CastleObjectInfo_Tip[1] != null && false == string.IsNullOrEmpty(message))
        {
            _staticLabel_CastleObjectInfo_Tip[1].text = message;
        }

        message = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_CastleObjectInfo_Tip.3");
        if(_staticLabel_CastleObjectInfo_Tip[2] != null && false == string.IsNullOrEmpty(message))
        {
            _staticLabel_CastleObjectInfo_Tip[2].text = message;
        }

		message = InGameMessageTable.GetPropertyFromLanguage("ItemType_Gold");
		if(_txtPlaceHero != null && false == string.IsNullOrEmpty(message))
			_txtPlaceHero.text = message;

		message = InGameMessageTable.GetPropertyFromLanguage("_txtTownObjInfoHeroManage");
		if(_txtHeroManage != null && false == string.IsNullOrEmpty(message))
			_txtHeroManage.text = message;

		message = InGameMessageTable.GetPropertyFromLanguage("Text_Button_HeroUI_Info_Level");
		if(_txtHeroManageUpgrade != null && false == string.IsNullOrEmpty(message))
			_txtHeroManageUpgrade.text = message;

		message = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Before_Defence");
		if(_txtObjDefense != null && false == string.IsNullOrEmpty(message))
			_txtObjDefense.text = message;

		message = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Before_HP");
		if(_txtObjHP != null && false == string.IsNullOrEmpty(message))
			_txtObjHP.text = message;

		message = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Immediate");
		if(false == string.IsNullOrEmpty(message))
		{
			// The button labels are found by child object name, so renaming those children in the
			// prefab makes Find return null here.
			UILabel messageLabel = _immediateButton.transform.Find("StaticLabel_developing_UpgradeImmediate").GetComponent<UILabel>();
								   messageLabel.text = message;
		}

		message = InGameMessageTable.GetPropertyFromLanguage("Cancel");
		if(false == string.IsNullOrEmpty(message))
		{
			UILabel messageLabel = _upgradeCancelButton.transform.Find("StaticLabel_developing_UpgradeCancel").GetComponent<UILabel>();
								   messageLabel.text = message;
		}

        // This label is assigned without the empty check used above, so an empty lookup blanks it.
        StaticFightPointLabel.text = InGameMessageTable.GetPropertyFromLanguage("FightRatio");
    }

	// Update is called once per frame
	void Update ()
    {
	}

	private void OnEnable()
	{
		// During a tutorial, the tutorial UI is told this panel opened and is handed its
		// GameObject.
		if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kTownCastleInfoUI, gameObject);
			return;
		}
	}

	public void Hide()
	{       
        gameObject.SetActive(false);
	}

    public void Show(TownObjectInfo info)
    {
        // The other town info panels and the lobby objects are hidden first, so only this panel
        // shows.
        TownObjectInfoUI.Instance.gameObject.SetActive(false);
        TownGateInfoUI.Instance.gameObject.SetActive(false);

        TownLobbyUI.Instance.TownLobbyUIObjectHide();

        gameObject.SetActive(true);

        // Only when no object was shown before, every guardian slot gets a placeholder entry. Slot
        // i gets table_id 1000*(i+1)+1, so slots 0, 1 and 2 get 1001, 2001 and 3001. UpdateUI
        // below then overwrites these with real data.
        if(_info == null)
        {
            GuardianInfo[] tempInfo = new GuardianInfo[_guardianSlots.Length];
            for (int i = 0; i < tempInfo.Length; ++i )
            {
                GuardianInfo guardianInfo = new GuardianInfo();
                guardianInfo.table_id = (1000 * (i + 1)) + 1;
                tempInfo[i] = guardianInfo;
                _guardianSlots[i].SetInfo(tempInfo[i]); 
            }            
        }


        _info = info;

        // Order matters: UpdatePlaceHero sets m_CurrentObjectFightPoint, which UpdateUI reads
        // through CalculateCurrentObjectInfo.
        UpdateTopInfo();
        UpdatePlaceHero();
        UpdateUI();
    }
    
    public void UpdateTopInfo()
    {
        // Puts the top bar into its town-object state. UpdateUI checks for that state before it
        // renames the title.
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownObjectInfo);
        TopInfoUI.Instance.SetTitleLabel(_info.tableData.name);
    }
	
	/// <summary>
	/// Swaps in new data and redraws without hiding other panels or recounting placed heroes, so
	/// the fight point total from the last Show is kept.
	/// </summary>
	public void UpdateInfo(TownObjectInfo info)
    {
        _info = info;

        UpdateUI();
    }

    public void UpdateUpgradeTime()
    {
        int vip = UserInfo.Instance.GetVipGrade();
        // At VIP grade 1 or above, and also whenever build time remains, the label shows the
        // remaining build_end_time_seconds. Only a non-VIP player with no time left falls through
        // to the lobby's ShowUpSlider.
        if (UserInfo.Instance.GetVipGrade() >= 1)
        {
            int time = (_info.build_end_time_seconds - Table<VipTableData>.GetProperty(vip).TownUpCutDown) * _info.build_end_time_seconds;
            
            _label_UpgradingTime.text = GameUtil.GetTimeString(_info.build_end_time_seconds);
        }
        else if (_info.build_end_time_seconds > 0)
        {
            _label_UpgradingTime.text = GameUtil.GetTimeString(_info.build_end_time_seconds);
        }
        else
        {
            TownLobbyUI.Instance.ShowUpSlider();
        }
    
        // The label is shown only while time remains. This applies in every branch above, so a VIP
        // player with 0 seconds ends up with the text set but the label hidden.
        _label_UpgradingTime.gameObject.SetActive(_info.build_end_time_seconds > 0);

    }
    public void UpdateUI()
    {
        // Without a table entry nothing on the panel is touched, so every label keeps its previous
        // content.
        if (null != _info && null != _info.tableData)
        {
            // Server guardian entries fill slots in order, and entries beyond the number of slots
            // are ignored.
            for (int i = 0; i < TownInfo.Instance.GuardianList.guardian_list.Length; ++i )
            {
                if(i < _guardianSlots.Length)
                {
                    _guardianSlots[i].SetInfo(TownInfo.Instance.GuardianList.guardian_list[i]);                     
                }
            }

            // Slots with no server entry get the same placeholder IDs as in Show, at level 1. For
            // example, two server guardians and three slots leave slot 2 with table_id 3001.
            for (int i = TownInfo.Instance.GuardianList.guardian_list.Length; i < _guardianSlots.Length;++i)
            {
                GuardianInfo guardianInfo = new GuardianInfo();
                guardianInfo.table_id = (1000 * (i + 1)) + 1;
                guardianInfo.level = 1;
                _guardianSlots[i].SetInfo(guardianInfo); 
            }

            // The title is renamed only while the top bar is in the town-object state, so another
            // screen's title is not overwritten.
            if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownObjectInfo)
            {
                TopInfoUI.Instance.SetTitleLabel(_info.tableData.name);
            }
            // 건설중 일때
            if(_info.build_end_time_seconds > 0)
            {
                _staticLabel_Upgrading.gameObject.SetActive(true);
                _staticLabel_Upgrading.text = InGameMessageTable.GetPropertyFromLanguage("Guardian_Upgrade");
                _label_UpgradingTime.gameObject.SetActive(true);
                _immediateButton.gameObject.SetActive(true);
                _upgradeButton.gameObject.SetActive(false);
                _upgradeCancelButton.gameObject.SetActive(true);
            }
            else
            {
                _staticLabel_Upgrading.gameObject.SetActive(false);
                _label_UpgradingTime.gameObject.SetActive(false);
                _immediateButton.gameObject.SetActive(false);
                
                _upgradeButton.gameObject.SetActive(true);
                
                _upgradeCancelButton.gameObject.SetActive(false);
            }
            
            // The stored amount shown is the user's gold, formatted with thousands separators, so
            // 1234567 shows as 1,234,567.
            _label_SaveCount.text = UserInfo.Instance.UserInfoData.gold.ToString("#,##0");

            int[] placeHeroIdx = HeroInven.Instance.GetPlaceHerosFromTownObjectType(TownObjectTypeEnum.kCastle);    


            // Defense and HP shown are the sum of two parts: the castle heroes' share and the
            // share of heroes placed on this object's own type. For example, castle 120 plus
            // object 30 displays 150.
            int castleHero = TownBattleManager.Instance.GetCastelHeroAtt(placeHeroIdx, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "defense");
            int castleHeroHP = TownBattleManager.Instance.GetCastelHeroAtt(placeHeroIdx, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "hp");

			int[] placeHeroIdx2 = HeroInven.Instance.GetPlaceHerosFromTownObjectType(_info.tableData.TownObjectType); 
            int objHero = TownBattleManager.Instance.GetTownObjHeroAtt(placeHeroIdx2, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "defense");
            int objHeroHP = TownBattleManager.Instance.GetTownObjHeroAtt(placeHeroIdx2, _info.tableData, UserInfo.Instance.UserInfoData.accountInfo.level, "hp");



            _label_Defence.text = string.Format("{0}", castleHero + objHero);
            _label_HP.text = string.Format("{0}", castleHeroHP + objHeroHP); ;
            _objectIcon.spriteName = _info.tableData.IconID;
			_objectIcon.gameObject.SetActive(false);
            _label_Tooltip.text = _info.tableData.Tooltip;
            
            // The name label shows the grade as a level, so Grade 4 shows "LV.4".
            _label_TownObjectName.text = string.Format("LV.{0}", _info.tableData.Grade);
            // Both format strings receive the type name from GetTownObjectTypeString. That method
            // returns an empty string for any type it does not list.
            _staticLabel_MakeTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_MakeTime"), GetTownObjectTypeString(_info.tableData.TownObjectType));
            _staticLabel_SaveItem.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_SaveItem"), GetTownObjectTypeString(_info.tableData.TownObjectType));

            _label_MakeListTitle.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Casthle_Guardian"));


            // Must run after the fight point total is set, because it reads
            // m_CurrentObjectFightPoint. Show runs UpdatePlaceHero before UpdateUI for that.
            CalculateCurrentObjectInfo();

            // The model is rebuilt only when the shown table row changes. Refreshing the same
            // object keeps the existing model and its animation.
            if(_lastUpdateTableID != _info.tableData.ID)
            {
                string resPath = string.Format("{0}{1}", "Resources/Arts/Town/Objects/", _info.tableData.DataCode);
                
                if(null != _townObjectModel)
                {
                    // The old copy is destroyed first, so switching objects leaves only one model
                    // under the dummy.
                    GameObject.Destroy(_townObjectModel);
                }
                
                _townObjectModel = ResourceManager.Instance.RetrieveObject<GameObject>(resPath);
                // NGUITools.AddChild instantiates the loaded prefab under the dummy, so from here
                // on the field holds the scene copy and not the resource.
                _townObjectModel = NGUITools.AddChild(_townObjectModelDummy, _townObjectModel);
                _townObjectModel.transform.localScale = new Vector3(_info.tableData.UIScale, _info.tableData.UIScale, _info.tableData.UIScale);

                UICharacter _uiCharacter = _townObjectModel.AddComponent<UICharacter>();
                // The model and all of its children are moved to the NGUI layer so the UI camera
                // renders them. SetParticleScale gets the same UIScale as the transform.
                _uiCharacter.gameObject.layer = LayerMask.NameToLayer("NGUI");
                NGUITools.SetChildLayer(_uiCharacter.transform, LayerMask.NameToLayer("NGUI"));
                _uiCharacter.SetParticleScale(_info.tableData.UIScale);

                _uiCharacter.animation.Play("idle");

                _lastUpdateTableID = _info.tableData.ID;
            }

            // Runs last, so the time label's visibility set inside overrides the visibility set in
            // the build-state branch above.
            UpdateUpgradeTime();
        }
    }
    
    public void SavePoint()
    {
        // Sends only when there are accumulated make points, so a press with nothing stored does
        // nothing.
        if(_info.current_make_point > 0)
        {
            CPacket packet = new CPacket();
            C2S_Town_Object_SavePoint body = new C2S_Town_Object_SavePoint();
            body.uid = _info.uid;
            packet.AddBsonPacket(body, PacketType.Town_Object_SavePoint);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
    }

    public void Protuction()
    {
    }

    public void Upgrade()
    {
        // The confirmation shows the upgrade time and cost. SendUpgrade is passed as a string, so
        // renaming that method is not caught by the compiler. UpTime is divided by 100 before
        // formatting, the same scaling UpgradeImmediateClick uses.
        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UpgradeTownObjectQuestion"), GameUtil.GetTimeString(_info.tableData.UpTime / 100), _info.tableData.UpMoneyCount.ToString("#,##0")), gameObject, "SendUpgrade", InGameMessageTable.GetPropertyFromLanguage("TownObjectUpgrade"));

    }

    void SendUpgrade()
    {        
        // The false argument is the same flag TownInfo takes for every upgrade request.
        TownInfo.Instance.Send_C2S_UpgradeTownObject(_info.uid, false);
    }

    public void UpgradeImmediateClick()
    {
        int jewel = 0;
        // The jewel cost scales with the share of build time left, rounded up. For example,
        // UpJewelCount 50, 700 remaining and UpTime 360000 (3600 after /100) gives 50 × 700/3600 ≈
        // 9.72, which costs 10. Using 100.0d forces floating division, so the ratio is not cut to
        // 0.
        jewel = (int)System.Math.Ceiling(_info.tableData.UpJewelCount * (_info.build_end_time_seconds / (_info.tableData.UpTime / 100.0d)));
        
        
        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownObjectImmediateInfo"), jewel), gameObject, "SendUpgradeImmediate", InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Immediate"));
    }

    /// <summary>
    /// Reached by name from the confirmation box opened in UpgradeImmediateClick.
    /// </summary>
    void SendUpgradeImmediate()
    {
        CPacket packet = new CPacket();
        C2S_ImmediateUpgradeTownObject body = new C2S_ImmediateUpgradeTownObject();
        body.uid = _info.uid;
        packet.AddBsonPacket(body, PacketType.Town_Object_Upgrade_Cash);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void UpgradeCancelClick()
    {
        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownObjectUpgradeCancelInfo")), gameObject, "SendUpgradeCancel", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
    }
	
	void SendUpgradeCancel()
	{
        CPacket packet = new CPacket();
        C2S_TownObjectUpgradeCancel body = new C2S_TownObjectUpgradeCancel();
        body.uid = _info.uid;
        packet.AddBsonPacket(body, PacketType.Town_Object_Upgrade_Cancel);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
        // The connecting UI is shown after the cancel request is sent.
        ConnectUI.Instance.Show();
		
	}

    public void OnClickPetPlace()
    {
        if (HeroUIManager.Instance != null && HeroTeamUI.Instance != null && HeroInven.Instance != null)
        {
			if(_info != null)
			{
				// Only the castle placement opens hero management. This panel and the lobby are
				// hidden first. Any other placement just logs and leaves the panel open.
				HeroInven.PlacementEnum placement = HeroInven.Instance.GetTypeFromBuildingUid(_info.uid);
                switch ( placement )
                {
                case HeroInven.PlacementEnum.kCastle:
                    gameObject.SetActive(false);
                    TownLobbyUI.Instance.Hide();
                    HeroUIManager.Instance.Show(HeroUIConst.ContentType.kPlaceHeroCastle);
                    break;
                default:
                    Debug.Log(string.Format("There is no place type : [{0}]", placement));
                    break;
                }
            }
        }
    }

    public void OnClickHeroCavalryUpgrade()
    {
        // Opens the upgrade panel for the same object without hiding this one.
        TownObjectUpgradeUI.Instance.Show(_info);
    }

    private void UpdatePlaceHero()
    {
        // Fills up to three hero slots from the selected party and recounts
        // m_CurrentObjectFightPoint from zero.
        if(null != HeroInven.Instance && null != _spritePlaceHeros)
        {
            int portIdx = HeroInven.Instance.HeroInvenData.selectPartyNumber;
            int[] placeHeroIdx = HeroInven.Instance.HeroInvenData.party[portIdx];
            
            // If the selected party's first entry is 0, the method falls back to party 0.
            if (placeHeroIdx[0] == 0)
                placeHeroIdx = HeroInven.Instance.HeroInvenData.party[0];

            HeroInfo heroInfo = null;
            int gardianNo = 0;
            m_CurrentObjectFightPoint = 0;

            // Heroes are packed by gardianNo, not by party index. For example, party [0, 12, 34]
            // puts hero 12 in slot 0 and hero 34 in slot 1, and the trailing loop then clears slot
            // 2. An entry of 0 takes no slot.
            for (int i = 0; i < placeHeroIdx.Length; ++i) 
            {
				if(i < _spritePlaceHeros.Length)     
				{
					if (_spritePlaceHeros[i] != null && 0 < placeHeroIdx[i])
					{
						heroInfo = HeroInven.Instance.GetHeroInfo(placeHeroIdx[i]);
						if (null != heroInfo)
						{
							// Grade sprites are toggled and fight points counted only for slots 0
							// to 2, and only when that slot's grade array is non-empty. A fourth
							// hero would get an icon but add nothing to the total.
							_spritePlaceHeros[gardianNo].spriteName = heroInfo.tableData.IconID;
                                
							if (gardianNo == 0 && 0 < _spritePlaceHeroSlot1Grades.Length)
							{
								for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot1Grades.Length; ++gradeIdx)
								{
									if(_spritePlaceHeroSlot1Grades[gradeIdx] != null)
									{
										if(gradeIdx < heroInfo.tableData.Grade)
										{
											_spritePlaceHeroSlot1Grades[gradeIdx].gameObject.SetActive(true);
										}
										else{
											_spritePlaceHeroSlot1Grades[gradeIdx].gameObject.SetActive(false);
										}
									}
								}
                                m_CurrentObjectFightPoint += HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);

								if(_tableHeroSlot1Grade != null)
									_tableHeroSlot1Grade.repositionNow = true;
							}
							else if (gardianNo == 1 && 0 < _spritePlaceHeroSlot2Grades.Length)
							{
								for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot2Grades.Length; ++gradeIdx)
								{
									if(_spritePlaceHeroSlot2Grades[gradeIdx] != null)
									{
										if(gradeIdx < heroInfo.tableData.Grade)
										{
											_spritePlaceHeroSlot2Grades[gradeIdx].gameObject.SetActive(true);
										}
										else{
											_spritePlaceHeroSlot2Grades[gradeIdx].gameObject.SetActive(false);
										}
									}
								}
                                m_CurrentObjectFightPoint += HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);
								
								if(_tableHeroSlot2Grade != null)
									_tableHeroSlot2Grade.repositionNow = true;
							}
							else if (gardianNo == 2 && 0 < _spritePlaceHeroSlot3Grades.Length)
							{
								for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot3Grades.Length; ++gradeIdx)
								{
									if(_spritePlaceHeroSlot3Grades[gradeIdx] != null)
									{
										if(gradeIdx < heroInfo.tableData.Grade)
										{
											_spritePlaceHeroSlot3Grades[gradeIdx].gameObject.SetActive(true);
										}
										else{
											_spritePlaceHeroSlot3Grades[gradeIdx].gameObject.SetActive(false);
										}
									}
								}

                                m_CurrentObjectFightPoint += HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);
								
								if(_tableHeroSlot3Grade != null)
									_tableHeroSlot3Grade.repositionNow = true;
							}
                            
							++gardianNo;
						}
						else
						{
							// An ID with no hero info still takes a slot: its grade marks are
							// hidden, and gardianNo advances so later heroes shift past it.
							_spritePlaceHeros[i].spriteName = string.Empty;
                                
							if (gardianNo == 0 && 0 < _spritePlaceHeroSlot1Grades.Length)
							{
								for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot1Grades.Length; ++gradeIdx)
								{
									if(_spritePlaceHeroSlot1Grades[gradeIdx] != null)
									{
										_spritePlaceHeroSlot1Grades[gradeIdx].gameObject.SetActive(false);
									}
								}
								
								if(_tableHeroSlot1Grade != null)
									_tableHeroSlot1Grade.repositionNow = true;
							}
							else if (gardianNo == 1 && 0 < _spritePlaceHeroSlot2Grades.Length)
							{
								for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot2Grades.Length; ++gradeIdx)
								{
									if(_spritePlaceHeroSlot2Grades[gradeIdx] != null)
									{
										_spritePlaceHeroSlot2Grades[gradeIdx].gameObject.SetActive(false);
									}
								}
								
								if(_tableHeroSlot2Grade != null)
									_tableHeroSlot2Grade.repositionNow = true;
							}
							else if (gardianNo == 2 && 0 < _spritePlaceHeroSlot3Grades.Length)
							{
								for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot3Grades.Length; ++gradeIdx)
								{
									if(_spritePlaceHeroSlot3Grades[gradeIdx] != null)
									{
										_spritePlaceHeroSlot3Grades[gradeIdx].gameObject.SetActive(false);
									}
								}
								
								if(_tableHeroSlot3Grade != null)
									_tableHeroSlot3Grade.repositionNow = true;
							}
                            
							++gardianNo;
						}
					}
				}
            }
            
            // Every slot from the next free one up to the party size gets a blank icon and hidden
            // grade marks, so heroes from an earlier Show do not stay on screen.
            if(gardianNo < placeHeroIdx.Length)
            {
                for ( ; gardianNo < placeHeroIdx.Length; ++gardianNo ) 
                {
                    _spritePlaceHeros[gardianNo].spriteName = string.Empty;

                    if (gardianNo == 0 && 0 < _spritePlaceHeroSlot1Grades.Length)
                    {
                        for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot1Grades.Length; ++gradeIdx)
                        {
                            if (_spritePlaceHeroSlot1Grades[gradeIdx] != null)
                            {
                                _spritePlaceHeroSlot1Grades[gradeIdx].gameObject.SetActive(false);
                            }
                        }

                        if (_tableHeroSlot1Grade != null)
                            _tableHeroSlot1Grade.repositionNow = true;
                    }
                    else if (gardianNo == 1 && 0 < _spritePlaceHeroSlot2Grades.Length)
                    {
                        for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot2Grades.Length; ++gradeIdx)
                        {
                            if (_spritePlaceHeroSlot2Grades[gradeIdx] != null)
                            {
                                _spritePlaceHeroSlot2Grades[gradeIdx].gameObject.SetActive(false);
                            }
                        }

                        if (_tableHeroSlot2Grade != null)
                            _tableHeroSlot2Grade.repositionNow = true;
                    }
                    else if (gardianNo == 2 && 0 < _spritePlaceHeroSlot3Grades.Length)
                    {
                        for (int gradeIdx = 0; gradeIdx < _spritePlaceHeroSlot3Grades.Length; ++gradeIdx)
                        {
                            if (_spritePlaceHeroSlot3Grades[gradeIdx] != null)
                            {
                                _spritePlaceHeroSlot3Grades[gradeIdx].gameObject.SetActive(false);
                            }
                        }

                        if (_tableHeroSlot3Grade != null)
                            _tableHeroSlot3Grade.repositionNow = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps a make type to its localized name. Types not listed, including the default case, return
    /// an empty string.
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
    /// Maps a town object type to its localized name. Types not listed return an empty string.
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
    
    /// <summary>
    /// Toggles only the dummy parent, so the model stays loaded and _lastUpdateTableID is
    /// unchanged.
    /// </summary>
    public void ShowUICharacter()
    {
        if(null != _townObjectModelDummy)
        {
            _townObjectModelDummy.SetActive(true);
        }
    }
    
    public void HideUICharacter()
    {
        if(null != _townObjectModelDummy)
        {
            _townObjectModelDummy.SetActive(false);
        }
    }


    /// <summary>
    /// Unity calls this on both pause and resume, and pauseStatus is not checked, so the guardian
    /// list is requested each time while the socket is in game.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if ( ClientSocket.Instance && ClientSocket.Instance._loginResult != null && 
                ClientSocket.Instance.IsClientSocketStateInGame() && TownInfo.Instance != null )
        {
            TownInfo.Instance.Send_C2S_Guardian_List(ClientSocket.Instance._loginResult.userID);
        }
    }

    public void CalculateCurrentObjectInfo()
    {
        // Reads the total left by UpdatePlaceHero. If called before any Show, that total is still
        // 0.
        int CurrentObjectPlusFightPoint = HeroUIDataManager.Instance.GetHeroFightRatioPlus(m_CurrentObjectFightPoint);
        PlusPercentageLabel.text = CurrentObjectPlusFightPoint.ToString() + "%";

        // The third format value is the bonus count, floored: a 25% bonus with MakeCount 10 gives
        // floor(0.25 × 10) = 2. MakeCycle is divided by 100 and then by 60 before it is shown.
        _label_MakeTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TownUpUpCount"), _info.tableData.MakeCount, _info.tableData.MakeCycle / 100.0f / 60.0f, Mathf.FloorToInt((CurrentObjectPlusFightPoint * 0.01f) * _info.tableData.MakeCount));
        FightPointLabel.text = m_CurrentObjectFightPoint.ToString();
    }
}
