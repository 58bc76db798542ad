// unity include //
using UnityEngine;
using System;

//
// HeroUIMix; class > HeroUIManager
// - 합성
//

public class HeroUIMix : MonoBehaviour {
	
	// const
	private const int		MaxHeroSlot = 2;

	// I hope just only one Instance
	public static HeroUIMix Instance;

	/// <summary>
	/// Start fills these labels through Localization, pairing each label with the key at the same
	/// index in its key array; that array holds 12 keys, so no more than 12 labels may be assigned
	/// here.
	/// </summary>
	public UILabel[]		_staticLabels;			// Inspector on

	//-----------------------------------------------
	// Left section(card slot status)
	
	public HeroUIStateMix 		_state;
	/// <summary>
	/// Compared against the user's gold in OnClickHeroMixBegin; when the gold is lower, the mix
	/// does not start and a buy-gold message box is shown instead.
	/// </summary>
	public int      			_priceNum;
	public UILabel  			_successRate;				// inspector on
	public UILabel          	_price;						// inspector on
	public HeroUISlotHero[] 	_heroCardObjs;				// inspector on
	/// <summary>
	/// Cleared at stage 0, then read at stage 1, in OnClickHeroMixBegin and in OnClickHeroMixDoing
	/// for the material hero's data and uid.
	/// </summary>
	private HeroUISlotHero  	_materialCard;

	// Right section 
	public UIButton  	_buttonHeroMix;					// inspector on
	public UIButton  	_buttonHeroMix2;				// inspector on
	public UILabel  	_price2;

	public GameObject	_heroSlotTitlePrefab;			// Inspector on
	/// <summary>
	/// Index 0 anchors the main hero's title bar and index 1 the material hero's, matching the
	/// member argument of UpdateHeroSlotTitle.
	/// </summary>
	public GameObject[]	_heroSlotTitlePositions;		// paired 2
	/// <summary>
	/// Built on the first UpdateHeroSlotTitle call that has a positive id and level; until then it
	/// stays null.
	/// </summary>
	private HeroBG_Slot[]	_heroSlotTitles;
	/// <summary>
	/// Index 0 holds the main hero model and index 1 the material model; stage 1 fills them, stage
	/// 2 hides them, and OnTweenFinishedHandler2 destroys them and sets both back to null.
	/// </summary>
	private GameObject[]	_heroObjModels = new GameObject[MaxHeroSlot];
	/// <summary>
	/// Tweens made by OnTweenFinishedHandler; both handlers destroy any existing ones first, so the
	/// tweens never pile up on the model parents.
	/// </summary>
	private UITweener[] _eventDelegate = new UITweener[MaxHeroSlot];

	// Awake this class
	void Awake()
	{
		// A second copy destroys its own GameObject and returns, so the first one stays registered
		// as Instance.
		if (Instance != null) { Destroy(this.gameObject); return; }
		Instance = this;
	}

	// Use this for initialization
	void Start () {				
		Localization();
	}

	// Localizaion
	void Localization () { 
		// initialized to language
		string[] str = { "Text_Sprite_HeroUI_Mix1_BackTitle1",
						 "Text_HeroUI_UP_MaterialHero",
						 "Text_HeroUI_Mix1_Explain",
						 "Text_HeroUI_Mix1_MixRate",
						 "Text_Button_HeroUI_Mix1_Mix",
						 "Text_Sprite_HeroUI_Mix1_BackTitle1",
						 "Text_HeroUI_UP_MaterialHero",
						 "Text_HeroUI_Mix2_Explain",
						 "Text_HeroUI_Mix1_MixRate",
						 "Text_HeroUI_Mix2_Price",
						 "Cancel",
						 "Text_Button_HeroUI_Mix1_Mix"
		};
		
		for(int i = 0; i < _staticLabels.Length; ++i)
		{
			if(_staticLabels[i] != null && str[i] != null )
				_staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(str[i]);
			else
				Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
		}
	}
	
	// initialized CardSlotMode
	public void SetupStage(short stageNum)
	{
		// Nothing happens when _state is unset, and stage numbers other than 0 to 3 match no case.
		if (_state != null)
		{
			switch( stageNum )
			{
			// card select!
			case 0:	
				// Stage 0 resets the screen: the active hero goes in card slot 0, slot 1 shows the
				// no-team card, and the mix button, rate and price stay off or zero until a
				// material card is chosen.
				if( _heroCardObjs != null && HeroInven.Instance.ActiveHero != null)
				{		
					HeroUIModelManager.Instance.SwitchBackEffect(false);
					
					_heroCardObjs[0].Setup( HeroInven.Instance.ActiveHero );
					_heroCardObjs[0].ChangeState( HeroUIConst.StateTypeCard.kActive );
					_heroCardObjs[1].ChangeState( HeroUIConst.StateTypeCard.kNoTeamCard );
					
					_materialCard = null;
					
					_buttonHeroMix.isEnabled = false; 
					
					_successRate.text = "0%";
					_price.text = "0";
				}
				break;
			// material card select
			case 1:		
				// Stage 1 hides the shared list and shows both hero models side by side with their
				// title bars.
				if( HeroUIShareList.Instance != null && TopInfoUI.Instance != null && HeroUIModelManager.Instance != null)
				{	
					HeroUIModelManager.Instance.SwitchBackEffect(true);
					
					HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);					
					HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.HeroAddition, true);
					
					HeroUIShareList.Instance.Hide();
					
					TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIMix1);
				
					HeroUIModelManager.Instance.Show( HeroUIConst.ModelType.HeroAddition );
					
					if(_heroObjModels != null)
					{
						HeroInfo mainHero = HeroInven.Instance.ActiveHero;
						HeroInfo matHero = _materialCard._heroData;

					    // Models are looked up by the heroes' table DataCode; the main hero is
					    // placed at x = -370 and the material at x = 370, both at y = -170 and
					    // scale 200.
					    _heroObjModels[0] = HeroUIModelManager.Instance.GetHeros(HeroUIConst.ModelType.Hero, mainHero.tableData.DataCode);
					    _heroObjModels[1] = HeroUIModelManager.Instance.GetHeros(HeroUIConst.ModelType.HeroAddition, matHero.tableData.DataCode );
						
					    if( _heroObjModels[0] != null )
						{
							_heroObjModels[0].transform.parent.localPosition = new Vector3(-370, -170, 0);
							_heroObjModels[0].transform.parent.localScale = new Vector3(200, 200, 200);
							_heroObjModels[0].transform.parent.localRotation =  new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);						
					
							HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);
						}
						else {
							Debug.Log( string.Format ("Loading Hero model Error : {0}", mainHero.tableData.DataCode) );
						}
					
					    if( _heroObjModels[1] != null )
						{
							_heroObjModels[1].transform.parent.localPosition = new Vector3(370, -170, 0);
							_heroObjModels[1].transform.parent.localScale = new Vector3(200, 200, 200);
							_heroObjModels[1].transform.parent.localRotation =  new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);						
							
							HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);							
						}
						else {
							Debug.Log( string.Format ("Loading Hero model Error : {0}", matHero.tableData.DataCode) );
						}
						
						UpdateHeroSlotTitle(mainHero.hero_table_id, mainHero.level, 0);
						UpdateHeroSlotTitle(matHero.hero_table_id, matHero.level, 1);
					}
				
			        // Turns the confirm button back on, since OnClickHeroMixDoing turns it off
			        // before sending, so a later visit to this stage can send again.
			        if (_buttonHeroMix2 != null)
			        {
			            if (_buttonHeroMix2.isEnabled == false)
			            {
			                _buttonHeroMix2.isEnabled = true;
			            }
			        }
				}
				break;
			// Display mixing
			// (1) Turn on effect
			// (2) Playing a animation 
			case 2:	
				// later on invisible of an actor and an cutscene model. 
				HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, false);
				HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.HeroAddition, false);
				TopInfoUI.Instance.Hide();

				// effect 변경
				HeroUIModelManager.Instance.TurnOnEffect(
								HeroUIModelManager.EffectEnum.kLeft, 
								HeroUIModelManager.EffectEnum.kRed);
				
				HeroUIModelManager.Instance.TurnOnEffect(
								HeroUIModelManager.EffectEnum.kRight, 
								HeroUIModelManager.EffectEnum.kRed);

				// Models are hidden before the mix animation; when it ends, the delegate calls
				// OnTweenFinishedHandler2, which destroys them and moves to stage 3.
				_heroObjModels[0].gameObject.SetActive(false);
				_heroObjModels[1].gameObject.SetActive(false);
				
				// The delegate finds its target by method name, so this string has to stay equal
				// to the handler's name.
				EventDelegate d = new EventDelegate (this, "OnTweenFinishedHandler2");					
				HeroUIModelManager.Instance.PlayModelAnimation(1, d);				
				
				break;
			// Result
			case 3:
				
				// hero info display
				if( CommonUI.Instance != null && HeroInven.Instance != null && HeroUIModelManager.Instance != null) {
					// Stage 3 shows the active hero, now the mix result, through CommonUI, with
					// OnClickOK called when it is closed.
					HeroTableData heroData = HeroInven.Instance.ActiveHero.tableData;
					
					HeroUIModelManager.Instance.Hide();
					
					CommonUI.Instance.DisplayCharacterModel(heroData.DataCode, heroData.Title, heroData.Name, 
												heroData.Grade, this, "OnClickOK");
					
					// The light is turned off in every content type except kTownBattle.
					if( HeroUIManager.Instance._contentType != HeroUIConst.ContentType.kTownBattle )
					{
					 	CommonUI.Instance.TurnOffLight();
					}

				}
				break;
			} 
		}
	}
	
	// Hero Title Slot!... Add on 7/15/2014
	void UpdateHeroSlotTitle(int id, int level, int member)
	{
		// A positive id and level set the title; anything else empties it. Example:
		// UpdateHeroSlotTitle(5, 0, 1) empties bar 1 if the bars already exist.
		if(0 < id && 0 < level)
		{
			if( _heroSlotTitles == null) 
			{
				// Without the prefab or the anchors it returns before making the array, so a later
				// call tries again.
				if(_heroSlotTitlePrefab != null && _heroSlotTitlePositions != null)
				{
					GameObject addChair = null;
					_heroSlotTitles = new HeroBG_Slot[MaxHeroSlot];
					
					for(int i = 0; i < MaxHeroSlot; ++i)
					{
						if(_heroSlotTitlePositions[i] != null)
						{
							// A null anchor leaves its entry null, and the member check below
							// skips it.
							addChair = NGUITools.AddChild( _heroSlotTitlePositions[i], _heroSlotTitlePrefab );
							
							if( addChair != null )
							{
								_heroSlotTitles[i] = addChair.GetComponent<HeroBG_Slot>();
							}
						}
						
					}
				}
				else {
					return;
				}
			}
		
			if((0 <= member && member < MaxHeroSlot) && _heroSlotTitles[member] != null)
			{
				_heroSlotTitles[member].SetHeroSlot(id, level);
			}	
		}
		else {
			if(_heroSlotTitles != null && (0 <= member && member < MaxHeroSlot) && _heroSlotTitles[member] != null)
			{
				_heroSlotTitles[member].EmptyHeroSlot();
			}
		}
	}
	
	// Handler Stage 0 ~ 3
	public void OnClickSlot(HeroUISlotHero selectCard) { return; }
	public void OnClickHeroMixBegin()
	{
		// Mixing needs an active hero and a material card whose uid differs from it, so a hero is
		// never mixed with itself.
		if( _state != null && HeroInven.Instance.ActiveHero != null && _materialCard._heroData != null &&	
		   HeroInven.Instance.ActiveHero.uid !=_materialCard._heroData.uid )
		{
			// With too little gold it asks to buy more, with BuyGold as the button callback, and
			// stays at the current stage.
			if(UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gold < _priceNum )
			{
				MessageBoxUI.Instance.PushMessageBox(
					InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Mix_NeedGold"), 
                    this.gameObject, "BuyGold",
					InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Mix_Buy"));
				
				return;
			}			
						
			_state.SwitchStage(1);
		}
		else {
			Debug.Log("Can't begin to mix the hero.");
		}
	}

	public void BuyGold()
	{
		if (ShopUI.Instance != null)
		{
			ShopUI.Instance.OnClickTopGoldButton();
		}
	}
	
	/// <summary>
	/// The button is turned off before sending so repeated clicks do not send the request again.
	/// </summary>
	public void OnClickHeroMixDoing()
	{
		if (_buttonHeroMix2 != null)
	    {
	        _buttonHeroMix2.isEnabled = false;
	    }
		_state.Send_C2S_Hero_Mix( HeroInven.Instance.ActiveHero.uid, _materialCard._heroData.uid);

	}
	
	public void OnClickHeroCancle()
	{
		HeroUIModelManager.Instance.Hide();
		HeroUIManager.Instance.SwitchState( HeroUIConst.StateType.kStateMix );
	}

	public void OnClickOK()
	{				
		HeroUIModelManager.Instance.SwitchBackEffect(false);
		HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);
		
		HeroUIManager.Instance.SwitchState( HeroUIConst.StateType.kStateInfo );
		CommonUI.Instance.Hide();
	}		
	
	/// <summary>
	/// Moves both model parents to the local origin over 0.5 seconds; when the second tween ends it
	/// chains to OnTweenFinishedHandler2.
	/// </summary>
	public void OnTweenFinishedHandler()
	{
		if(_eventDelegate[0] != null)
		{	
			Destroy(_eventDelegate[0]);
		}
		
		if(_eventDelegate[1] != null)
		{		
			Destroy(_eventDelegate[1]);
		}
		
		_eventDelegate[0] = TweenPosition.Begin(_heroObjModels[0].transform.parent.gameObject, 0.5f, 
												 new Vector3(0, 0, 0) );
		_eventDelegate[1] = TweenPosition.Begin(_heroObjModels[1].transform.parent.gameObject, 0.5f, 
								      			 new Vector3(0, 0, 0) );

		EventDelegate.Add( _eventDelegate[1].onFinished, OnTweenFinishedHandler2 );
	}
	
	/// <summary>
	/// Reached through the stage 2 animation delegate or the tween chain; it destroys tweens and
	/// models, turns the effects off and moves to stage 3.
	/// </summary>
	public void OnTweenFinishedHandler2()
	{
		if(_eventDelegate[0] != null)
		{	
			Destroy(_eventDelegate[0]);
		}
		
		if(_eventDelegate[1] != null)
		{		
			Destroy(_eventDelegate[1]);
		}
		
		HeroUIModelManager.Instance.DestroyModel(_heroObjModels[0]);
		HeroUIModelManager.Instance.DestroyModel(_heroObjModels[1]);
				
		HeroUIModelManager.Instance.TurnOffEffect();
		
		_heroObjModels[0] = null;
		_heroObjModels[1] = null;
		
		_state.SwitchStage(3);
	}
}
