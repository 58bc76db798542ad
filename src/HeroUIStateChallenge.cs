/*
 * Runs the challenge-mode preparation screen as a singleton UI state. Awake registers the instance
 * and fills the potion id table, and Start subscribes to the reset-reply packet. Show then calls
 * OnTownBattleReadyClick, which hides the lobby, shows the team panel and runs Setup, so the six
 * potion cards exist before selection, tooltip or query methods read them. A reset request goes
 * out only after a message-box confirmation that calls SendResetChallengeTime by name. The server
 * reply updates gems and challenge counts, then refreshes the labels. Per-slot selection state
 * lives in _portions and is read back by GetSelectPortion, GetPortionIcons and GetPotionToolTip.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class HeroUIStateChallenge : HeroUIStateBase
{
	/// <summary>
	/// Item table ids of the potion slots. SetupPotions copies the first six into _aviablePotions,
	/// and that order fixes which card slot each potion occupies.
	/// </summary>
	const int POTION_ATTACK = 8011;
	const int POTION_DEFENSE = 8021;
	const int POTION_MOVE_SPEED = 8031;
	const int POTION_ATTACK_SPEED = 8041;
	const int PORTION_EXTRA_GOLD = 8051;
	const int PORTION_EXTRA_EXP = 8061;
	const int POTION_PLAY_SPEED = 8501;
	/// <summary>
	/// Slot count that sizes the id, selection and card arrays and bounds every card loop.
	/// </summary>
	const int POTION_MAX = 6;
	
	const int VIP_NONE = 0;
	const int VIP_AUTOSKILL = 1;
	const int VIP_MAX = 2;

	/// <summary>
	/// Set in Awake. A later instance destroys its own GameObject while this reference is still
	/// alive.
	/// </summary>
	public static HeroUIStateChallenge Instance;
	public UILabel[] _staticLabels;

	public UILabel _txtTownBattleStart;
	public HeroUIStateTeam _uiStateTeam;
	public GameObject _uiTownBattle;

	public UISprite[] _selectArrows;
	public UILabel _selectExplain;
	
	public UILabel _Label_ChallengeLeftTimes;
	public UILabel _Label_ChallengeResetTimes;
	
	public UIToggle _checkAutoSkill;
	public UIButton _resetTimesBtn;	
	/// <summary>
	/// Gold cost of auto skill, filled lazily by CheckVipAutoSkill. A value of zero or less means
	/// it has not been loaded yet.
	/// </summary>
	private int _priceAutoSkill;
	private bool _isAutoSkill;
	
	public bool[] _selectPortions = new bool[POTION_MAX];
	/// <summary>
	/// Table id for each slot, filled by SetupPotions. Setup searches the inventory for these ids.
	/// </summary>
	private int[] _aviablePotions = new int[POTION_MAX];
	
	/// <summary>
	/// Card, arrow, item info and selection flag for each slot. It stays null until the first
	/// Setup, so later calls reuse the same card objects instead of creating new ones.
	/// </summary>
	private HeroUIStateAdv.Portion[] _portions = null;
	public GameObject _portionPrefab;
	public GameObject[] _portionPositions;
	public GameObject[] _potionToolTipPositions;
	
	public UILabel _keyMinusLabel;
       
    private Camera _mainCamera;
    
    public bool IsAutoSkill { get{return _isAutoSkill;} }
    
	void Awake()
	{
		// Uses Unity's object truth test, so a destroyed earlier instance counts as absent and
		// this one replaces it.
		if(Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		
		Instance = this;
		
		// Filled here so that Setup, which Show can reach before Start, already has the slot ids.
		SetupPotions();
	}
	// Use this for initialization
	protected override void Start () 
	{
		// Routes Challenge_Reset replies to S2C_ResetChallengeTime_Recv.
		PacketManager.Instance.AddPacket(PacketType.Challenge_Reset, new EventHandler(S2C_ResetChallengeTime_Recv));
		Localization();
	}
	
	public void Localization()
	{
		string[] stringTable = {
			"Text_HeroUI_Challenge_Title", 
			"Text_HeroUI_TownBattle_BuyItem",
			"Text_HeroChallenge_BackSub",
			"_txt_HeroPvp_ManageTeam",
			"HeroUIAdvItemAutoSkill",				// 오토스킬
			"Use_ItemText",
			"Reset"
		};
		
		// The loop reads stringTable[i] for each label index, so _staticLabels must have at most
		// seven entries. A null label is only logged.
		for(int i= 0; i < _staticLabels.Length; i++)
		{
			if(_staticLabels[i] != null && stringTable[i] != null)
			{
				_staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(stringTable[i]);
			}
			else
			{
				Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
			}
		}
		// The reset button label is set outside the indexed table.
		_txtResetLabel.text = InGameMessageTable.GetPropertyFromLanguage("Reset");
	}
	
	public void SetupPotions()
	{
		_aviablePotions[0] = POTION_ATTACK;
		_aviablePotions[1] = POTION_DEFENSE;
		_aviablePotions[2] = POTION_MOVE_SPEED;
		_aviablePotions[3] = POTION_ATTACK_SPEED;
		_aviablePotions[4] = PORTION_EXTRA_GOLD;
		_aviablePotions[5] = PORTION_EXTRA_EXP;
	}
	
	public override void Show()
	{
		base.Show();
	    // Shows the global "DekaronKey" Note negated; for example, a Note of 3 displays "-3".
	    _keyMinusLabel.text = "-" + Table<GlobalTableData>.GetProperty("DekaronKey").Note.ToString();
		string strText = string.Empty;
		// Both content types set the same start text, and a missing entry clears the label.
		if( HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kChallengeReady )
		{
			strText = InGameMessageTable.GetPropertyFromLanguage("HeroUIChallenge_Start");
			if( !string.IsNullOrEmpty(strText) )
			{
				_txtTownBattleStart.text = strText;
			}
			else
			{
				_txtTownBattleStart.text = string.Empty;
			}
		}
		else
		{
			strText = InGameMessageTable.GetPropertyFromLanguage("HeroUIChallenge_Start");
			if( !string.IsNullOrEmpty(strText) )
			{
				_txtTownBattleStart.text = strText;
			}
			else
			{
				_txtTownBattleStart.text = string.Empty;
			}
		}
		
		OnTownBattleReadyClick();
		updateChallengeTime();
	}
	
	public void HideAfterPacket()
	{
		Hide();
		HeroUIStateTeam.Instance.Hide();
		HeroUIManager.Instance.Hide();
	}
	
	public override void Hide()
	{
		base.Hide();
		_uiTownBattle.SetActive(false);
	}
	
	public void OnTownBattleReadyClick()
	{
		// Does nothing when there is no inventory singleton, because Setup reads inventory data.
		if( ItemInven.Instance != null )
		{
			if(TownBattleLobbyUI.Instance != null)
	      	{
	            TownBattleLobbyUI.Instance.gameObject.SetActive(false);
	      	}
			_uiTownBattle.SetActive(true);
			
			if( TopInfoUI.Instance != null )
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kChallengeReady);
			}
			
			TownLobbyUI.Instance.Hide();
		
			_uiStateTeam.Show();
		
			Setup(); 
			// Each time the screen opens, the auto-skill toggle starts unchecked.
			_checkAutoSkill.value = false;
		}
	}
	
	/// <summary>
	/// Polls every 0.1 seconds until the inventory reports IsUpdate, then performs the same opening
	/// steps as OnTownBattleReadyClick.
	/// </summary>
	private IEnumerator WaitUntilRecvData()
	{		
		while(ItemInven.Instance.IsUpdate == false)
		{
			yield return new WaitForSeconds(0.1F);
		}
		
		if(TownBattleLobbyUI.Instance != null)
	    {
	        TownBattleLobbyUI.Instance.gameObject.SetActive(false);
	    }
		_uiTownBattle.SetActive(true);
		
		if( TopInfoUI.Instance != null )
		{
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kChallengeReady);
		}
		
		TownLobbyUI.Instance.Hide();
	
		_uiStateTeam.Show();
	
		Setup();
		_checkAutoSkill.value = false;
	}
	
	public void Setup()
	{
		int tableId = 0;
		ItemInfo item = null;
		
		// Cards are built only once; after that, each call just refreshes their contents.
		if( _portions == null )
		{
			GameObject cardObject = null;
			_portions = new HeroUIStateAdv.Portion[POTION_MAX];
			for(int i=0; i<POTION_MAX; i++)
			{
				// NGUITools.AddChild instantiates the prefab under this slot's anchor. If creation
				// fails, the slot's card is left unassigned and the failure is logged.
				cardObject = NGUITools.AddChild(_portionPositions[i], _portionPrefab);
				if( cardObject != null )
				{
					tableId = _aviablePotions[i];
					
					_portions[i].Card = cardObject.GetComponentInChildren<HeroPortionCard>();
					// The card receives its table id and slot index, so its callbacks can report
					// back which slot was clicked.
					_portions[i].Card.UpdateCard(tableId, i, 0);

					_portions[i].SelectImg = _selectArrows[i];
				}
				else
				{
					Debug.Log("Can not create object of portion card!!!");
				}
			}
		}
		
		for(int i=0; i < POTION_MAX; i++)
		{
			tableId = _aviablePotions[i];
			
			// List.Find returns the first inventory item with this slot's table id, or null if
			// none matches. The lambda captures tableId, which is set just above for this
			// iteration.
			item = ItemInven.Instance.ItemInvenData.item.Find((ItemInfo aInfo) =>
			{
				return aInfo.item_table_id == tableId;
			});
			
			// Every refresh clears all selections.
			_portions[i].IsSelect = false;
			if( item != null )
			{
				if( !_portions[i].Card.gameObject.activeSelf )
				{
					_portions[i].Card.gameObject.SetActive(true);
				}
				_portions[i].Info = item;
				// Items of the kPlunderSpeed type show their expiry time instead of a stack count.
				if( item.tableData.ItemType != ItemTypeEnum.kPlunderSpeed )
				{					
					_portions[i].Card.SetCount(item.stack_count);
				}
				else
				{
					_portions[i].Card.SetTime(item.expire_time); 
				}
			}
			else
			{				
				// When the potion is not owned, a placeholder info holding only the table id keeps
				// Info non-null and the card shows a count of zero. A kPlunderSpeed card is hidden
				// in this case.
				ItemInfo _item = new ItemInfo();
				_item.item_table_id = tableId;
				
				_portions[i].Info = _item;
				_portions[i].Card.SetCount(0);
				
				if( _item.tableData != null && _item.tableData.ItemType == ItemTypeEnum.kPlunderSpeed )
				{		
					_portions[i].Card.gameObject.SetActive(false);
				}
			}
		}
		
		_selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("Label_HeroChallenge_ItemExplain");
		QuestTableData questData = Table<QuestTableData>.GetProperty(ChallengeUI.Instance.CurChallengeID);
		// Fetches the quest for the current challenge id; if no quest is found, the fight number
		// shows as 0.
		_txtFightNumber.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightNumber"), questData == null ? 0 : questData.FightNumber);
		
		CheckVipAutoSkill();
	}
	
	public void OnClickStart()
	{
		if( ChallengeUI.Instance != null &&
			HeroUIValidation.Instance != null)
		{
			// Team validity is checked first and the remaining attempt count second. Either
			// failure shows a message and stops the start.
			if( !HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.KStartChallenge))
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroChallengeBattle_CheckMember"));
				return;
			}
			else if( ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes == 0 ) // 카오스 모드 도전 횟수 체크
			{
	            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughChallengeTime"));
				return;
			}

			// Records the account level before starting, but only while no account level-up is
			// flagged.
			if( AccountUI.Instance != null && AccountUI.Instance._isAccountLevelUp == false )			
			AccountUI.Instance.SetAdvBeforeLevel();
			ChallengeUI.Instance.StartChallenge();
		}
	}	
	
	public void S2C_ResetChallengeTime_Recv(CPacket packet)
	{	    
		S2C_ResetChallengeTime paket = packet.GetBsonPacket<S2C_ResetChallengeTime>();	
		
		// Only the success code changes state, by copying the server's gem, attempt and reset
		// counts. The other codes just show a message.
		switch ((ResetChallengeTimes)paket.ResultChallengeReset)
		{
			case ResetChallengeTimes.KResetChallengeSuccess:
				UserInfo.Instance.UserInfoData.gem = paket.gem;			
				ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes = paket.ChallengeTimes;
				ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeResetTime = paket.ChallengeResetTime;
				
	    		// Refreshes the labels and reset button from the new counts, then calls
	    		// SendUserInfo(false).
	    		updateChallengeTime();
	    		if (UserInfo.Instance != null)
					UserInfo.Instance.SendUserInfo(false);
				break;
			case ResetChallengeTimes.KNotEnoughDiamond:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughDiamondForReset"));
				break;
			case ResetChallengeTimes.KNotEnoughResetTime:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughResetTimeForChallenge"));	
				break;
			default:
				NativeDebug.LogError("unknown error code!");
				break;
		}
	}
	
	/// <summary>
	/// Invoked by name from the confirmation box in OnClickResetChallengeTimes, so renaming it
	/// breaks the reset flow. The request carries an empty C2S body.
	/// </summary>
	public void SendResetChallengeTime()
	{
		CPacket packet = new CPacket();			
		C2S_ResetChallengeTime paket = new C2S_ResetChallengeTime();
		packet.AddBsonPacket(paket, PacketType.Challenge_Reset );
		ClientSocket.Instance.SendPacketWaitRequest(packet);			
	}
	
	public void OnClickResetChallengeTimes()
	{
	    // A reset is offered only when checkResetChallenge passes and no attempts remain. For
	    // example, a spend of 50 gives the prompt "50" followed by the localized question.
	    if (ChallengeDataInfo.Instance.checkResetChallenge() == true)
	    {
	        if (ChallengeDataInfo.Instance.getChallengeTime() == 0)
	        {
			    int spend = ChallengeDataInfo.Instance.getResetChallengeSpend();
			    string messageText = spend.ToString() + InGameMessageTable.GetPropertyFromLanguage("SpendDiamondForResetChallengeAsk");						
				MessageBoxUI.Instance.PushMessageBox(messageText, gameObject, "SendResetChallengeTime", string.Empty);
				
	        }
	        else
	        {
	            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ChallengeTimeIsNotOver"));
	        }
	    }
	}
	
	public void OnClickTeamManage()
	{
		HeroUIManager.Instance.Show(HeroUIConst.ContentType.kChallengeTeam);
		TownLobbyUI.Instance.Hide();
	}
	
	public void OnClickShop()
	{
		// The shop stays locked while the quest named by the "MallButton_Disable" Note is missing
		// from the user's quests. If that quest id is also absent from the quest table, the shop
		// opens anyway.
		QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
		if (questInfo == null)
		{
			QuestTableData questTable = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
			if (questTable != null)
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), questTable.name));
				return;
			}
		}	
		if( ShopUI.Instance != null )
		{
			ShopUI.Instance.Show();
			ShopUI.Instance.FillBackgroundAlpha();
			TopInfoUI.Instance.ChangeState( TopInfoUI.TopInfoUIState.kHeroUITownBattleToShop );
			HeroUIManager.Instance.gameObject.SetActive(false);
		}
	}
	
	public void BuyGold()
	{
		if( ShopUI.Instance != null )
		{
			ShopUI.Instance.Show();
			ShopUI.Instance.FillBackgroundAlpha();
			TopInfoUI.Instance.ChangeState( TopInfoUI.TopInfoUIState.kHeroUITownBattleToShop );
		
			// Stops any pending run before starting, so repeated clicks leave only one. The string
			// form of StartCoroutine is what makes StopCoroutine by name work.
			StopCoroutine("WaitUntilViewUpdate");
		    StartCoroutine("WaitUntilViewUpdate");
		} 
	}

	/// <summary>
	/// Waits until the end of the frame after the shop is shown, then switches the shop to its
	/// second toggle and hides the hero UI.
	/// </summary>
	private IEnumerator WaitUntilViewUpdate()
	{
		yield return new WaitForEndOfFrame();
		ShopUI.Instance._toggles[1].value = true;
		HeroUIManager.Instance.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Toggles one slot's selection while other slots keep theirs, and shows only one arrow. The
	/// arrow goes to the clicked slot if it is now selected, otherwise to the lowest-index slot
	/// still selected. For example, with slots 1 and 3 selected, deselecting 3 moves the arrow and
	/// text to slot 1. With nothing selected, the default explanation text is shown.
	/// </summary>
	public void SelectPortionText(int tableId, int position)
	{
		if( 0 < tableId && position < _portions.Length )		
		{
			string name = string.Empty;
			string tooltip = string.Empty;
			
			_portions[position].IsSelect = !_portions[position].IsSelect;
			
			for(int i=0; i<POTION_MAX; i++)
			{
				_selectArrows[i].gameObject.SetActive(false);
			}
			
			if(_portions[position].IsSelect)
			{
				_selectArrows[position].gameObject.SetActive(true);
			}
			else
			{
				position = -1;
				for(int i=0; i<POTION_MAX; i++)
				{
					if( _portions[i].IsSelect )
					{
						position = i;
						_selectArrows[i].gameObject.SetActive(true);
						break;
					}
				}
			}
			
			if( 0 <= position && position < _portions.Length )
			{
				name = _portions[position].Info.tableData.Name;
				tooltip = _portions[position].Info.tableData.ToolTip;
			}
			else
			{
				name = InGameMessageTable.GetPropertyFromLanguage("Label_HeroChallenge_ItemExplain");
				tooltip = string.Empty;
			}
			
			// Name and tooltip are joined with a fixed run of spaces.
			_selectExplain.text = string.Format( "{0}            {1}", name, tooltip );
		}
	}
	
	/// <summary>
	/// Returns one entry per slot: the item uid if the slot is selected, otherwise 0. The array is
	/// all zeros if the cards were never built. For example, if only slot 2 is selected with uid
	/// 77, the result is {0,0,77,0,0,0}.
	/// </summary>
	public int[] GetSelectPortion()
	{
		int[] returnValue = new int[POTION_MAX];
		
		if( _portions != null && _portions.Length == POTION_MAX )
		{
			for(int i=0; i<POTION_MAX; i++)
			{
				if( _portions[i].Info != null )
				{
					returnValue[i] = _portions[i].IsSelect == true ? _portions[i].Info.uid : 0;
				}
				else
				{
					returnValue[i] = 0;
				}
			}
		}
		
		return returnValue;
	}
	
	/// <summary>
	/// Icon ids in slot order; entries stay null while the cards are not built.
	/// </summary>
	public string[] GetPortionIcons()
	{
		string[] iconId = new string[6];
		if( _portions != null && _portions.Length == 6 )
		{
			for(int i=0; i<6; i++)
			{
				if( _portions[i].Info != null )
				{
					iconId[i] = _portions[i].Info.tableData.IconID;
				}					
			}
		}		
		return iconId;
	}
    
	/// <summary>
	/// Tooltip texts in slot order, with the same null rule as GetPortionIcons.
	/// </summary>
	public string[] GetPotionToolTip( )
	{
		string[] potionSimpleName = new string[6];
		if ( _portions != null && _portions.Length == 6 )
		{
			for(int i=0; i<potionSimpleName.Length; i++)
			{
				if( _portions[i].Info != null )
				{
					potionSimpleName[i] = _portions[i].Info.tableData.ToolTip;
				}
			}
		}
		return potionSimpleName;
	}
    
	public void ClickCardToolTip(ItemTableData itemData, int position)
	{
	    if (itemData != null && 0 <= position && position < 6)
	    {
			// Looks up the camera named "UI Camera1" once and caches it. If none is found, no
			// tooltip is shown.
			if( _mainCamera == null )
			{			
	        	_mainCamera = System.Array.Find<Camera>(Camera.allCameras , cam => cam.name == "UI Camera1");
			}
			
			if( _mainCamera != null)
			{
				if( CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null )
				{				
	            	// The tooltip is anchored at the screen position of this slot's tooltip
	            	// anchor, as projected by the cached camera.
	            	CommonUI.Instance.ToolTip( itemData.Name, itemData.ToolTip, _mainCamera.name, 
	                						_mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position) );
				}	            						
	            else
	            {	                
	                Debug.Log(string.Format("Not support name : [{0}]" , itemData.name));
	            }
			}			            
		}		
		else
		{
			Debug.Log("OnClick value is null or Object name is empty");
		}
	}
	
	public void OnClickAutoSkill()
	{
		// On check, the price is loaded if needed. If auto skill is not free and gold is below the
		// price, a gold-purchase offer is shown that calls BuyGold by name, and the toggle is
		// cleared. For example, a price of 500 with 300 gold unchecks the toggle.
		if(_checkAutoSkill.value)
		{	
		    // 원가 체크
		    if( _priceAutoSkill <= 0 )
		    {
		    	CheckVipAutoSkill();
		    }
		    
			// When UserInfo is missing, the gold check is skipped and auto skill turns on.
			if(UserInfo.Instance != null && !UserInfo.Instance.IsAutoSkillFree() && UserInfo.Instance.UserInfoData.gold < _priceAutoSkill)						
			{ 
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroTownBattlePriceAutoSkill"), gameObject, "BuyGold", InGameMessageTable.GetPropertyFromLanguage("_valueHeroTownBattleBuyGold"));
                _checkAutoSkill.value = false;
			}			
			else
			{
				_isAutoSkill = true;
		    }
		}
		else
		{
			_isAutoSkill = false;
		}
	}
	
	public bool IsActivePlaySpeed()
	{
		// Reads the card in slot index 5, the last of the six slots.
		return _portions[5].Card != null && _portions[5].Card.IsActivePlaySpeed;
	}
	
    public UILabel[] _lblVipAutoSkills;
    public UILabel _txtFightNumber;
    public UILabel _txtResetLabel;
    
    /// <summary>
    /// Loads the price from the "QuestAutoSkillGoldCount" global entry, falling back to 500 when
    /// the entry is missing or not positive. Label 0 is shown to paying users and label 1 when auto
    /// skill is free for the user.
    /// </summary>
    public void CheckVipAutoSkill()
    {        
        if (_priceAutoSkill <= 0)
        {
            GlobalTableData globalTable = Table<GlobalTableData>.GetProperty("QuestAutoSkillGoldCount");
            if (globalTable != null && 0 < globalTable.Note)
            {
                _priceAutoSkill = globalTable.Note;
            }
            else
            {
                _priceAutoSkill = 500;
            }
            
			string strVipAutoSkillContent = string.Empty;
			strVipAutoSkillContent = InGameMessageTable.GetPropertyFromLanguage("HeroAdv_VIP_AutoSkill");
			if (! string.IsNullOrEmpty(strVipAutoSkillContent))
			{
				// Writes to index 1 before the length check below, so at least two labels must be
				// assigned. The VIP text is set only along with the first price load.
				_lblVipAutoSkills[1].text = strVipAutoSkillContent;
			}
			else
			{
				_lblVipAutoSkills[1].text = "VIP Free";
			}
        }
      
        // Label visibility is switched only when exactly two non-null labels exist and UserInfo is
        // present.
        if (_lblVipAutoSkills.Length == 2 &&
            _lblVipAutoSkills[0] != null && 
            _lblVipAutoSkills[1] != null && 
            UserInfo.Instance != null)
        {					
            if (UserInfo.Instance.IsAutoSkillFree())
            {				
                _lblVipAutoSkills[0].gameObject.SetActive(false);
                _lblVipAutoSkills[1].gameObject.SetActive(true);
            }
            else
            {
                _lblVipAutoSkills[0].gameObject.SetActive(true);
                _lblVipAutoSkills[1].gameObject.SetActive(false);
            }
        }
    }
    
    public void updateChallengeTime()
    {
        if( ChallengeDataInfo.Instance.ChallengeDataInfoInServer != null )
        {
            // Builds "remaining/limit" from the server count and the "ChallengeTime_UpperLimit"
            // Note; for example, 3 left of 5 shows the localized prefix plus "3/5".
            _Label_ChallengeLeftTimes.text = InGameMessageTable.GetPropertyFromLanguage("AllowableChallengeTimes") + ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes.ToString() + "/" + Table<GlobalTableData>.GetProperty("ChallengeTime_UpperLimit").Note.ToString();
            _Label_ChallengeResetTimes.text = ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeResetTime.ToString() + "/" + ChallengeDataInfo.Instance.getCurVipMaxChallengeResetTime().ToString();
            // The reset button is enabled only when ChallengeResetTime is non-zero.
            ActiveBtn(_resetTimesBtn.gameObject, !(ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeResetTime==0));
        }
        else
        {
            // Without server data, both labels read "0/0" and the reset button is disabled.
            _Label_ChallengeLeftTimes.text = "0/0";
            _Label_ChallengeResetTimes.text = "0/0";
            ActiveBtn(_resetTimesBtn.gameObject, false);
            NativeDebug.LogError("not get ChallengeDataInfoInServer data!");
        }
    }
    
    /// <summary>
    /// Switches the NGUI button state, the collider that receives clicks, and the sprite together.
    /// The button object must carry a BoxCollider and a UISprite.
    /// </summary>
    private void ActiveBtn(GameObject btn, bool state)
	{
		if(state == true)
		{
			if(btn.GetComponent<UIButton>() != null)
				btn.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);
			btn.GetComponent<BoxCollider>().enabled = true;
			btn.transform.GetComponent<UISprite>().spriteName = "popup_bt_br";
		}	
		else
		{
			if(btn.GetComponent<UIButton>() != null)
				btn.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
			btn.GetComponent<BoxCollider>().enabled = false;
			btn.transform.GetComponent<UISprite>().spriteName = "popup_bt_off";
		}
	}
}
