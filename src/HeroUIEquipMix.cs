/*
 * Runs a four-material item mix screen as a series of stages. In the select stage, list clicks
 * fill four card slots, and the mix button turns on only when all four are filled. In the check
 * stage, the four item models are fetched; the next steps tween them together and play a model
 * animation. The progress click sends the four uids to the server. A valid reply swaps the
 * materials in the inventory for the new item and opens the result stage. The selection lives in
 * `_itemCardMixData`, which the select, send and receive steps all read and clear.
 */
using UnityEngine;

public class HeroUIEquipMix : HeroUIEquipBase
{
	//
	// instanced area
	//
	private const int ITEM_MATERIAL1 = 0;
	private const int ITEM_MATERIAL2 = 1;
	private const int ITEM_MATERIAL3 = 2;
	private const int ITEM_MATERIAL4 = 3;
	private const int ITEM_COUNT = 4;
	
	public static HeroUIEquipMix Instance;
	
	//
	// unity editor area
	//
	public UILabel[] _staticLabels;
	
	//
	// global viarables area
	//
	private S2C_Item_Mix _packetResult;
	
	private HeroUIEquipMix.ItemCardMix[] _itemCardMixData;
	private HeroUIEquipSlot[] _itemModels = new HeroUIEquipSlot[4];
	
	public GameObject _itemCardMixPrefab;
	public GameObject[] _itemCardMixPositions;
	public GameObject _backEffect;
	public UILabel _priceLabel;
	public UIButton _equipMixButton;
	
	public GameObject[] _startMixButton;
	private UITweener[] _tweenDelegate = new UITweener[4];
	private bool _stageBack;
	
	public UILabel _priceLabel2;
	public UILabel _mixPointLabel;
	public HeroUIEquipSlot _resultItemSlot;
	
	/// <summary>
	/// Holds one material slot. The array is written as `_itemCardMixData[i].Uid = x`, which
	/// changes the element in place because array elements of a struct type are variables.
	/// </summary>
	public struct ItemCardMix
	{
		private ItemInfo _info;
		private int _uid;
		private HeroItemCardSmall _slot;
		private bool _isChange;
		
		public HeroItemCardSmall Slot
		{
			get {return _slot;} set {_slot = value;}
		}
		
		public int Uid
		{
			get {return _uid;}
			// A positive uid also loads its `ItemInfo` from the inventory; zero or a negative
			// value empties the slot. Both paths raise the change flag, even when the value is the
			// same as before.
			set 
			{
				if(0 < value)
				{
					_uid = value;
					_info = ItemInven.Instance.GetItemInfo(value);
				}
				else
				{
					_uid = 0;
					_info = null;
				}

				_isChange = true;
			}			
		}

		public bool IsChange
		{
			// Reading this clears the flag, so only the first read after a `Uid` set returns true.
			// `UpdateHeroMixCard` relies on that to redraw each card once.
			get 
			{
				if(_isChange)
				{
					_isChange = false;
					return true;
				}

				return false;
			}			
		}

		/// <returns>
		/// The mix point.
		/// </returns>
		public int GetMixPoiont()
		{
			if(_info != null)
			{
				return _info.tableData.MixPoint;
			}
			return 0;
		}
	};

	//
	// unity event functions
	//
	private void Awake()
	{
		// Keeps a single static instance; a second copy destroys its own game object and returns
		// before replacing `Instance`.
		if(Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		
		Instance = this;
	}
	
	private void Start()
	{
		this.Localization();
		
		// handler
		PacketManager.Instance.AddPacket(PacketType.Item_Mix, new EventHandler(Recv_S2C_Item_Mix));
	}
	
	public void Localization()
	{
		
		// Keys pair with `_staticLabels` by index, so label i gets key i. A null label only logs
		// its index and is skipped.
		string[] language = new string[] 
		{
			"Text_HeroUI_EquipMix_BackTitle", 
			"Text_HeroUI_EquipMix_Explain" ,
			"Text_Button_HeroUI_EquipMix_Mix",
			"HeroUIEquipMixTopinfo",
			"Text_HeroUI_EquipMix2_Explain",
			"Text_HeroUI_EquipMix2_MixPoint",
			"Text_HeroUI_EquipMix2_MixCost",
			"Cancel",
			"Text_Button_HeroUI_EquipMix_Mix", 
			"Text_HeroUI_EquipMix4_BackTitle",
			"Text_HeroUI_EquipMix4_Explain",
			"AdvQuestFail_Static_Ok_Button_Label"
		};		
		
		for(int i = 0; i < _staticLabels.Length; i++)
		{
			if(_staticLabels[i] != null && language[i] != null)
			{
				_staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(language[i]);
			}
			else
			{
				Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
			}
		}
	}
	
	//
	// override basic methods
	//
	public override void Show()
	{
		// If any of the three singletons is missing, the call does nothing at all, including the
		// base show.
		if(HeroUIManager.Instance != null && 
			HeroUIEquip.Instance != null &&
		   TopInfoUI.Instance != null)
		{
			base.Show();
			
			SwitchStage(1);
		}
	}
	
	public override void Hide()
	{
		// The top info bar is set back to the equip state only when this view was active.
		if(this.IsActive)
		{
			base.Hide();
			
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEquip);
		}
	}
		
	protected override void Initiate()
	{
		// Does nothing for a stage number of zero or below, or when the equip screen is absent.
		if(0 < base._stageNum && HeroUIEquip.Instance != null)
		{
			switch((HeroUIConst.EquipMixEnum)base._stageNum)
			{
				case HeroUIConst.EquipMixEnum.kSelect:					
					_backEffect.SetActive(false);
					
					HeroUIEquip.Instance.ClearSubStates();
					
					if(HeroUIEquipList.Instance != null)
					{
						HeroUIEquipList.Instance.gameObject.SetActive(true);
						HeroUIEquipList.Instance._itemMixButton.gameObject.SetActive(false);
						
						if(HeroUIEquipList.Instance._equipListState != HeroUIEquipList.ConsumeList)
							HeroUIEquipList.Instance.OnClickConsumeList();
					}
					
					// `_stageBack` is set only by the cancel click. It returns from the check
					// stage with the four chosen uids kept, so data prep and the card redraw are
					// skipped.
					if(_stageBack)
					{
						UpdateTopInfo();
						UpdateItemList();
						_stageBack = false;
					}
					else
					{
						PrepareData();
						
						UpdateTopInfo();
						UpdateHeroMixCard();
						UpdateItemList();
					}
					break;

				case HeroUIConst.EquipMixEnum.kCheck:
					// Check, progress and result all show the back effect, but only select hides
					// it.
					if(_backEffect.activeSelf == false)
					{
						_backEffect.gameObject.SetActive(true);
					}
					HeroUIEquip.Instance.ClearSubStates();
					
					HeroUIEquip.Instance.TurnOnSubState(HeroUIConst.EquipStateSubType.kSubModel);
					HeroUIEquipModel.Instance.SwitchStage((int)HeroUIConst.EquipModelStateEnum.kMix);
					
					TopInfoUI.Instance.Hide();
					
					// Slot order fixes which model position each material takes: slot 0 goes to
					// the first stage-2 position, and so on.
					_itemModels[0] = HeroUIEquipModel.Instance.GetItemModel(HeroUIConst.ModelType.kEquipStage2Item1, _itemCardMixData[0].Uid);
					_itemModels[1] = HeroUIEquipModel.Instance.GetItemModel(HeroUIConst.ModelType.kEquipStage2Item2, _itemCardMixData[1].Uid);
					_itemModels[2] = HeroUIEquipModel.Instance.GetItemModel(HeroUIConst.ModelType.kEquipStage2Item3, _itemCardMixData[2].Uid);
					_itemModels[3] = HeroUIEquipModel.Instance.GetItemModel(HeroUIConst.ModelType.kEquipStage2Item4, _itemCardMixData[3].Uid);
					
					break;
				
				case HeroUIConst.EquipMixEnum.kProgress:
					if(_backEffect.activeSelf == false)
					{
						_backEffect.gameObject.SetActive(true);
					}
					
					if(HeroUIEquipModel.Instance != null)
					{
						// All four models move to local origin over the same 0.3 s. The finish
						// handler is attached to the fourth tween only, since the four end
						// together.
						_tweenDelegate[0] = TweenPosition.Begin(_itemModels[0].gameObject, 0.3f, 
										  new Vector3(0.0f, 0.0f, 0.0f));
						
						_tweenDelegate[1] = TweenPosition.Begin(_itemModels[1].gameObject, 0.3f, 
										  new Vector3(0.0f, 0.0f, 0.0f));
						
						_tweenDelegate[2] = TweenPosition.Begin(_itemModels[2].gameObject, 0.3f, 
										  new Vector3(0.0f, 0.0f, 0.0f));
						
						_tweenDelegate[3] = TweenPosition.Begin(_itemModels[3].gameObject, 0.3f, 
										  new Vector3(0.0f, 0.0f, 0.0f));
						
						//// event handlers
						EventDelegate.Add(_tweenDelegate[3].onFinished, this.OnTweenFinishedHandler);
					}
					
					break;
				
				case HeroUIConst.EquipMixEnum.kResult:					
					if(_backEffect.activeSelf == false)
					{
						_backEffect.gameObject.SetActive(true);
					}
					
					// Only the first model is reset to the origin here.
					_itemModels[0].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
					
					// `ActiveItem` was set to the newly made item in the receive step just before
					// this stage opens.
					_resultItemSlot.Setup(HeroUIEquip.Instance.ActiveItem);
					
					break;
				
				default:
					break;
			}
		}
	}
	
	//
	// non-overrided function area
	//
	private void PrepareData()
	{
		// The four cards are made once, one under each anchor in `_itemCardMixPositions`, which
		// therefore needs at least four entries. Later calls only clear the uids.
		if(_itemCardMixData == null)
		{
			_itemCardMixData = new HeroUIEquipMix.ItemCardMix[ITEM_COUNT];
			for(int i = 0; i < ITEM_COUNT; i++)
			{
				GameObject gameObject = NGUITools.AddChild(_itemCardMixPositions[i],_itemCardMixPrefab);
				
				if(gameObject != null)
				{					
					_itemCardMixData[i].Slot = gameObject.GetComponent<HeroItemCardSmall>();
				}
			}
		}
		
		// clear to empty each uid.
		if(_itemCardMixData[0].Slot != null && 
			_itemCardMixData[1].Slot != null &&
		   _itemCardMixData[2].Slot != null &&
		   _itemCardMixData[3].Slot != null)
		{
			// Clearing raises each slot's change flag, so the next `UpdateHeroMixCard` empties
			// every card.
			_itemCardMixData[0].Uid = 0;
			_itemCardMixData[1].Uid = 0;
			_itemCardMixData[2].Uid = 0;
			_itemCardMixData[3].Uid = 0;
		}
	}
	
	private void UpdateTopInfo()
	{
		if(TopInfoUI.Instance != null)
		{
			TopInfoUI.Instance.Show();
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEquipMix);
		}
	}

	private void UpdateHeroMixCard()
	{
		int itemUid = 0;
		bool isChange = false;
		HeroItemCardSmall heroItemCardSmall;
	
		// The `IsChange` read consumes the flag. Cards whose uid has not changed since the last
		// pass are left as they are.
		for(int i = 0; i < _itemCardMixData.Length; i++)
		{
			itemUid = _itemCardMixData[i].Uid;
			isChange = _itemCardMixData[i].IsChange;
			heroItemCardSmall = _itemCardMixData[i].Slot;
						
			if(0 < itemUid)
			{
				if(isChange)
				{
					if(itemUid != heroItemCardSmall.Uid)
					{
						heroItemCardSmall.UpdateCard(itemUid, true);
					}
					else
					{
						heroItemCardSmall.ClearCard();
					}
				}
			}
			else
			{
				heroItemCardSmall.ClearCard();
			}			
		}
				
		// Example: with uids {5, 8, 0, 0}, two uids are selected, which is fewer than 4, so the
		// price shows "0" and mixing stays disabled.
		if(GetSelectItemUids().Length < _itemCardMixData.Length)
		{
			ClearSuccessRate();
		}
		else
		{
			SetupSuccessRate();
		}
	}

	private void ClearSuccessRate()
	{
		_priceLabel.text = "0";
		_equipMixButton.isEnabled = false;
	}

	private void SetupSuccessRate()
	{
		if(_itemCardMixData != null && 
		   0 < _itemCardMixData[0].Uid && 
		   0 < _itemCardMixData[1].Uid && 
		   0 < _itemCardMixData[2].Uid && 
		   0 < _itemCardMixData[3].Uid)
		{
			UILabel point = _priceLabel;
			
			int pointNumNotify = MixCost();
			// "N0" adds group separators with no decimals, so 12500 becomes "12,500" in an English
			// culture. Both price labels get the same text.
			string pointNum = pointNumNotify.ToString("N0");
			_priceLabel2.text = pointNum;
			
			point.text 	= pointNum;
			
			_equipMixButton.isEnabled = true;
		}
	}
	
	private void UpdateItemList()
	{
		if(HeroUIEquipList.Instance != null)
		{
			HeroUIEquipList.Instance.OnMix();
		}
	}

	public void Send_C2S_Item_Mix()
	{
		// Sends `mix_uids[i]` in slot order, so that array needs at least four entries.
		OnUpdateStart();
		
		CPacket packet = new CPacket();
		C2S_Item_Mix convert = new C2S_Item_Mix();
		for(int i = 0; i < _itemCardMixData.Length; i++)
		{
			convert.mix_uids[i] = _itemCardMixData[i].Uid;
		}
		packet.AddBsonPacket(convert, PacketType.Item_Mix);
		
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	public void Recv_S2C_Item_Mix(CPacket packet)
	{
		if(packet != null)
		{
			_packetResult = packet.GetBsonPacket<S2C_Item_Mix>();
			// The update finish runs before validation, so it happens on success and on both error
			// paths.
			OnUpdateFinish();
			
			if(ItemInven.Instance != null && _packetResult != null)
			{
				// The reply is accepted only when the new uid is positive and its table id exists
				// in `ItemTable`. Otherwise the message box shows and the stage stays unchanged.
				if(0 < _packetResult.uid && 
					System.Array.Exists<ItemTableData>(ItemTable.Instance.Table, 
					item => item.ID == _packetResult.item_table_id))
				{						
					ItemInfo info = new ItemInfo();
						
					info.uid = _packetResult.uid;
					info.item_table_id = _packetResult.item_table_id;
					info.enchantPoint = 0;
						
					{
						// Materials must be removed before their slots are cleared; clearing first
						// would lose the uids to remove.
						ItemInven.Instance.RemoveItem(_itemCardMixData[0].Uid);						
						ItemInven.Instance.RemoveItem(_itemCardMixData[1].Uid);
						ItemInven.Instance.RemoveItem(_itemCardMixData[2].Uid);						
						ItemInven.Instance.RemoveItem(_itemCardMixData[3].Uid);
						
						_itemCardMixData[0].Uid = 0;
						_itemCardMixData[1].Uid = 0;
						_itemCardMixData[2].Uid = 0;
						_itemCardMixData[3].Uid = 0;
						
						// The new item carries only its uid, table id and a zero enchant point.
						ItemInven.Instance.AddItem(info.uid, info);
						HeroUIEquip.Instance.ActiveItem = info;
						
						if(UserInfo.Instance != null)
						{
							UserInfo.Instance.SendUserInfo();	
						}
					}
				}
				else
				{
					string _valueHeroEquipMix_ServerError = 
						InGameMessageTable.GetPropertyFromLanguage("_valueHeroEquipMix_ServerError");
					MessageBoxUI.Instance.PushMessageBox(_valueHeroEquipMix_ServerError);
					
					Debug.Log("Receive data error");
					return;
				}				
			}
			else
			{
				string _valueHeroEquipMix_ServerError = 
					InGameMessageTable.GetPropertyFromLanguage("_valueHeroEquipMix_ServerError");
				MessageBoxUI.Instance.PushMessageBox(_valueHeroEquipMix_ServerError);
				
				Debug.Log("Receive packet value problem");
				return;
			}
			
			// switch to result stage
			SwitchStage((int)HeroUIConst.EquipMixEnum.kResult);
		}
	}
	
	/// <returns>
	/// The cost.
	/// </returns>
	private int MixCost()
	{		
		int cost = 0;
		
		return cost;
	}
	
	//
	// event handler functions
	//
	public void OnClickMix()
	{
		if(HeroUIEquip.Instance != null)
		{
			// Puts the parent equip view into its mix state, then opens the select stage, which
			// clears any earlier selection.
			HeroUIEquip.Instance.SwitchState(HeroUIConst.EquipStateType.kStateMix);
			
			SwitchStage((int)HeroUIConst.EquipMixEnum.kSelect);
		}
	}
	
	public void OnClickClose()
	{
		// Without `_stageBack` set, the select stage runs `PrepareData` and drops the current
		// selection.
		HeroUIEquip.Instance.ClearSubStates();

		SwitchStage((int)HeroUIConst.EquipMixEnum.kSelect);
	}
	
	/// <param name='bSwitch'>
	/// If set to <c>true</c> b switch.
	/// </param>
	private void StartMixButton(bool bSwitch)
	{
		if(_startMixButton != null)
		{
			if(bSwitch)
			{
				_startMixButton[0].GetComponent<UIButton>().enabled = true;
				_startMixButton[1].SetActive(false);
			}
			else
			{
				_startMixButton[0].GetComponent<UIButton>().enabled = false;
				_startMixButton[1].SetActive(true);
			}
		}
	}
	
	public void OnTweenFinishedHandler()
	{
		for(int i = 0; i < _tweenDelegate.Length; i++)
		{
			if(_tweenDelegate[i] != null)
				Destroy(_tweenDelegate[i]);
		}
		
		_itemModels[0].gameObject.SetActive(false);
		_itemModels[1].gameObject.SetActive(false);
		_itemModels[2].gameObject.SetActive(false);
		_itemModels[3].gameObject.SetActive(false);
		
		EventDelegate EventDelegate2 = new EventDelegate(this, "OnTweenFinishedHandler2");
		// Marked one-shot, so the animation callback runs once per play.
		EventDelegate2.oneShot = true;
		HeroUIEquipModel.Instance.PlayModelAnimation(EventDelegate2);
	}
	
	public void OnTweenFinishedHandler2()
	{		
		SwitchStage((int)HeroUIConst.EquipMixEnum.kProgress);
	}
	
	public void OnClickCheck()
	{
		if(HeroUIEquip.Instance != null && _stages != null && UserInfo.Instance != null)
		{
			// The player's gold is checked against `MixCost()`. When it falls short, a message
			// shows and the flow stays in the current stage.
			if(UserInfo.Instance.UserInfoData.gold < MixCost())
			{
				string _valueHeroEquipMix_NeedGold = 
					InGameMessageTable.GetPropertyFromLanguage("_valueHeroEquipMix_NeedGold");
				MessageBoxUI.Instance.PushMessageBox(_valueHeroEquipMix_NeedGold);
				return;
			}

			// next step
			SwitchStage((int)HeroUIConst.EquipMixEnum.kCheck);
		}
		else
		{
			Debug.Log("Can't begin to mix items.");
		}	
	}
	
	public void OnClicCancle()
	{
		// Tells the select stage to keep the four chosen materials instead of clearing them.
		_stageBack = true;
		SwitchStage((int)HeroUIConst.EquipMixEnum.kSelect);
	}
	
	public void OnClickProgress()
	{
		// request
		Send_C2S_Item_Mix();
	}
		
	/// <param name='selectUid'>
	/// Select uid.
	/// </param>
	public void OnSelectMaterial(int selectUid)
	{
		// A uid of zero or below is ignored, as is any call made before the cards exist. Duplicate
		// uids are not checked here.
		if(_itemCardMixData != null && 0 < selectUid)
		{
			int selectNum = 0;
			// Fills the first empty slot. Example: {5, 8, 0, 0} plus 9 gives {5, 8, 9, 0}, with
			// the loop stopping at index 2.
			for(int i = 0; i < _itemCardMixData.Length; i++)
			{
				if(_itemCardMixData[i].Uid <= 0)
				{
					_itemCardMixData[i].Uid = selectUid;
					break;
				}
				else
				{
					++selectNum;
				}
			}
			
			// When all four are full, the loop counts to 4 without breaking, and the last slot is
			// overwritten. For example, {5, 8, 9, 11} plus 12 gives {5, 8, 9, 12}.
			if(selectNum == _itemCardMixData.Length)
			{
				_itemCardMixData[selectNum - 1].Uid = selectUid;
			}
			
			UpdateHeroMixCard();
			HeroUIEquipList.Instance.RefreshCard();
		}
	}
	
	/// <param name='selectUid'>
	/// Select uid.
	/// </param>
	public void OnUnSelectMaterial(int selectUid)
	{
		if(_itemCardMixData != null && 0 < selectUid)
		{
			// Only the first slot holding the uid is cleared. If no slot matches, nothing is
			// redrawn.
			for(int i = 0; i < _itemCardMixData.Length; i++)
			{
				if(_itemCardMixData[i].Uid == selectUid)
				{
					_itemCardMixData[i].Uid = 0;
					
					UpdateHeroMixCard();
					HeroUIEquipList.Instance.RefreshCard();
					return;
				}
			}
			
		}
	}
	
	/// <returns>
	/// The select item uids.
	/// </returns>
	public int[] GetSelectItemUids()
	{
		// Returns the positive uids in slot order, leaving empty slots out. It returns null only
		// before `PrepareData` has first run.
		if(_itemCardMixData != null)
		{
			System.Collections.Generic.List<int> uid = new System.Collections.Generic.List<int>();
			
			for(int i = 0; i < _itemCardMixData.Length; i++)
			{
				if(0 < _itemCardMixData[i].Uid)
				{
					uid.Add(_itemCardMixData[i].Uid);
				}
			}
			
			return uid.ToArray();
		}
		
		return null;
	}
}
