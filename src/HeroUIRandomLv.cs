// unity include //
using UnityEngine;
using System;
using System.Collections;

//
// HeroUIRandomLv; class > HeroUIManager
// - 중앙 패널에 있는 랜덤 레벨에 관련된 클래스임.
//

public class HeroUIRandomLv : MonoBehaviour {
	
	// const
	private const int		MaxHeroSlot = 2;
	
	public UILabel[]		_staticLabels;				// Inspector on
	
	/// <summary>
	/// Its stage, packetResult and isUpdate drive the screen: SetupStage reads the result and
	/// WaitUntilRecvData waits on isUpdate.
	/// </summary>
	public HeroUIStateRandomLv         _state;				// [control]		Inspector on
	/// <summary>
	/// Plays the idle clip at stage 0 and the appear clip on confirm; WaitUntilRecvData also waits
	/// until it stops playing.
	/// </summary>
	public Animation                   _aniRandomLv;		// [animation]			//
	
	public UILabel	                   _textExplain1;		// [currentData]		//
	public UILabel	                   _RequireRuby;		// [currentData]		//
	public UILabel	                   _txtWallet;			// [label]
	public UILabel	                   _txtCount;			// [] : no design
	/// <summary>
	/// Shows the current gem count, set at stage 0 and by UpdateGemWallet.
	/// </summary>
	public UILabel	                   _lblCount;			// [value] Add diamons 
	
	public GameObject     		       _heroSlotTitlePrefab;	// [prefab]
	public GameObject[]			       _heroSlotTitlePositions;	// [anchor] paired 2
	/// <summary>
	/// Built on first use; bar 0 is set at stage 0 and bar 1 at stage 1.
	/// </summary>
	private HeroBG_Slot[]		       _heroSlotTitles;		// [clone Bar]
	//------[Current status]--------------------------

	public UILabel	                   _currentLevel;
	public UILabel	                   _labelCurrentAttack;	// [level, att, def. hp] 수치
	public UILabel	                   _labelCurrentDefense;
	public UILabel	                   _labelCurrentHealth;

	public UILabel	                   _BeforeLevel;
	public UILabel	                   _labelBeforeAttack;	// [To retain] 레벨(영웅 level), 공격력(abilities), 방어력, 체력(maxHP)
	public UILabel	                   _labelBeforeDefense;
	public UILabel	                   _labelBeforeHealth;
			
	public UILabel	                   _AfterLevel;
	public UILabel	                   _labelAfterAttack;
	public UILabel	                   _labelAfterDefense;
	public UILabel	                   _labelAfterHealth;
			
	public UILabel	                   _ChangeLevel;
	public UILabel	                   _labelChangeAttack;
	public UILabel	                   _labelChangeDefense;
	public UILabel	                   _labelChangeHealth;
	
	public UILabel			           _labelFightRatio;		// [new UI on 7.20]	
	
	[HideInInspector]
	public GameObject				  _commonUI;
	/// <summary>
	/// -1 means the gem price is not loaded yet; Localization or SetupStage reads it once from the
	/// global table and keeps it.
	/// </summary>
	int								  _priceRandLv = -1;
	
	// Use this for initialization
	void Awake () { return; }
	
	void Start() { 		
		Localization();
	}
	
	public void Localization () { 
		// change language
		string[] labelKeys = { "Text_HeroUI_RandomLv_BackTitle",    "Text_Button_HeroUI_RandomLv1_Do",
						 "Text_HeroUI_RandomLv_BackTitle",    "Text_HeroUI_RandomLv2_BackSubTitle1_BeforeLV", 
			             "Text_HeroUI_RandomLv2_BackSubTitle2_AfterLV", "Attack",
						 "Defense",                           "HP",
			             "Attack",                            "Defense",
						 "HP",                                "_txtBtnHeroRandomLvDo",
						"Attack",							  "Defense",
						"HP"
		};
		
		// The loop runs over _staticLabels, so it must hold no more than the 15 keys in labelKeys or the
		// index overflows.
		for(int i = 0; i < _staticLabels.Length; ++i)
		{
			if(_staticLabels[i] != null && labelKeys[i] != null )
				_staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(labelKeys[i]);
			else
				Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
		}
			
		if(_priceRandLv < 0)
		{
			_priceRandLv = Table<GlobalTableData>.GetProperty("HeroRandomLevUpJewelCount").Note;	
		}
		
		_txtWallet.text = InGameMessageTable.GetPropertyFromLanguage("_txtHeroRandomeLvWallet");
		// Uses the same format key as _lblCount, but here it is filled with the price, not with
		// the user's gems.
		_txtCount.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("_valueHeroRandomeLvCount"), _priceRandLv);
		
	}
		
	/// <summary>
	/// Does nothing while _state or the hero list is missing.
	/// </summary>
	public void SetupStage(short stage)
	{
		// The hero data is initialized.
		if(_state != null && HeroInven.Instance.InfoLists != null)
		{
			_commonUI.SetActive(true);			
			if(_priceRandLv < 0)
			{
				_priceRandLv = Table<GlobalTableData>.GetProperty("HeroRandomLevUpJewelCount").Note;	
			}
		
			HeroInfo hero = HeroInven.Instance.ActiveHero;
						
			switch(stage)
			{							
				// Stage 0 shows the price, the user's gems and the active hero's current level and
				// stats, and plays the idle clip.
				case 0:
					_textExplain1.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIRandomLv1_RequireRuby1_Text");
					_RequireRuby.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("HeroUIRandomLv1_RequireRuby_Label"), _priceRandLv);
					
			        if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData != null && _lblCount != null)
			        {
			            _lblCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroRandomeLvCount"), UserInfo.Instance.UserInfoData.gem.ToString("N0"));
			        }
				
					HeroUIConst.HeroStatus status = HeroUIDataManager.Instance.HeroStatus(hero);
				
					_currentLevel.text 			= string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUI_RandomLv2_BackSub1_BeforeLevel_Label"), hero.level);
					_labelCurrentAttack.text 	= status.attack.ToString("N0");
					_labelCurrentDefense.text 	= status.defense.ToString("N0");
					_labelCurrentHealth.text 	= status.hp.ToString("N0");
				
					if(_aniRandomLv != null)
					{
						_aniRandomLv.Play("ani_RandomLv_idle");
					}
				
					UpdateHeroSlotTitle(HeroInven.Instance.ActiveHero.hero_table_id, HeroInven.Instance.ActiveHero.level, 0);
					_labelFightRatio.text = InGameMessageTable.GetPropertyFromLanguage("FightRatio") + HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.ActiveHero).ToString();
					break;
				// Stage 1 shows the server result; both stat sets use the hero's current enchant
				// and a null fourth argument, so they differ only by level. Example: attack 1,200
				// before and 1,350 after gives "(+150)".
				case 1:
					_BeforeLevel.text 		= string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUI_RandomLv2_BackSub1_BeforeLevel_Label"), 
																	_state.packetResult.levelBefore);						
					_AfterLevel.text 		= string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUI_RandomLv2_BackSub1_BeforeLevel_Label"), 
																	_state.packetResult.level);
					_ChangeLevel.text 		= string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUI_RandomLv2_ChangeLevel_Label"), 
																	_state.packetResult.changeLevel);
					
					HeroUIConst.HeroStatus before = HeroUIDataManager.Instance.HeroStatusGetWithEquip(hero, _state.packetResult.levelBefore, hero.enchant, null);
					HeroUIConst.HeroStatus after = HeroUIDataManager.Instance.HeroStatusGetWithEquip(hero, _state.packetResult.level, hero.enchant, null);
					
					_labelBeforeAttack.text = before.attack.ToString("N0");
					_labelBeforeDefense.text = before.defense.ToString("N0");
					_labelBeforeHealth.text = before.hp.ToString("N0");
					
					_labelAfterAttack.text = after.attack.ToString("N0");
					_labelAfterDefense.text = after.defense.ToString("N0");
					_labelAfterHealth.text = after.hp.ToString("N0");
					
					_labelChangeAttack.text = 
							string.Format( "(+{0})", (after.attack - before.attack).ToString("N0"));
					_labelChangeDefense.text = 
							string.Format( "(+{0})", (after.defense - before.defense).ToString("N0"));
					_labelChangeHealth.text = 
							string.Format( "(+{0})", (after.hp - before.hp).ToString("N0"));
					
					// The title bar takes its level from the active hero, not from packetResult.
					UpdateHeroSlotTitle(HeroInven.Instance.ActiveHero.hero_table_id, HeroInven.Instance.ActiveHero.level, 1);
					_labelFightRatio.text = InGameMessageTable.GetPropertyFromLanguage("FightRatio") + HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.ActiveHero).ToString();
					break;
				default:
					Debug.Log( string.Format ("No stage error [{0}]", stage) );
					break;
			}
		}
	}
	
	// Hero Title Slot!... Add on 7/15/2014
	void UpdateHeroSlotTitle(int id, int level, int member)
	{
		// A positive id and level set the title; anything else empties it, and a member outside 0
		// to 1 is ignored.
		if(0 < id && 0 < level)
		{
			if( _heroSlotTitles == null) 
			{
				if(_heroSlotTitlePrefab != null && _heroSlotTitlePositions != null)
				{
					GameObject addChair = null;
					_heroSlotTitles = new HeroBG_Slot[MaxHeroSlot];
					
					for(int i = 0; i < MaxHeroSlot; ++i)
					{
						if(_heroSlotTitlePositions[i] != null)
						{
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
		
			// An anchor that was null when the bars were built leaves its entry null, and this
			// check skips it.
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
	
	/// <summary>
	/// The text joins the explanation and the price; if the last run ended at kEnd, the stage goes
	/// back to kBegin before the question, and OnClickConfirm runs on the OK button.
	/// </summary>
	public void Confirm()
	{
		if(_state != null && MessageBoxUI.Instance != null) 
		{
			string str = string.Empty;
			str += InGameMessageTable.GetPropertyFromLanguage("HeroUIRandomLv1_RequireRuby1_Text");
			str += string.Format( InGameMessageTable.GetPropertyFromLanguage("HeroUIRandomLv1_RequireRuby_Label"),
				                  _priceRandLv );
			
			if(_state.GetStage() == (int)HeroUIConst.StateRandLv.kEnd)
			{
				// Reset stage. -> Question -> Answer
				_state.SwitchStage( (int)HeroUIConst.StateRandLv.kBegin );
			}
			
			MessageBoxUI.Instance.PushMessageBox(str, this.gameObject, "OnClickConfirm", 
						InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label") );
		}
		else {
			Debug.Log("No Instance of MessageBoxUI");
		}
	}
	
	public void OnClickStartRndLv()
	{
        // A hero at level 60 is stopped with the limit message; next too few gems leads to a
        // buy-gem box; only then does Confirm run.
        if (HeroInven.Instance.ActiveHero.level == 60)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("limitLevel"));
        }
		else if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gem < _priceRandLv)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), 
                                                 this.gameObject, "BuyGem",
				InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_Buy"));
		}
		else {
			Confirm();
		}
	}
	
	/// <summary>
	/// Polls every 0.5 seconds until the animation stops, then asks for confirmation.
	/// </summary>
	private IEnumerator WaitStartRndLv()
	{
		while( _aniRandomLv.isPlaying ) {
			yield return new WaitForSeconds(0.5f);
		}
		
		Confirm();
	}
	
	/// <summary>
	/// Opens the shop's jewel purchase, used as the callback of the not-enough-gems message box.
	/// </summary>
	public void BuyGem()
	{
		if (ShopUI.Instance != null)
		{
			ShopUI.Instance.OnClickTopJewelButton();
		}
	}
	
	/// <summary>
	/// Plays the appear clip, sends the request for the active hero, then restarts the wait
	/// coroutine by name so only one wait runs.
	/// </summary>
	public void OnClickConfirm()
	{
		_aniRandomLv.Play("ani_RandomLv_appear");
		
		// Send packet
		_state.Send_C2S_Hero_RandomLv( HeroInven.Instance.ActiveHero.uid);
		
		StopCoroutine("WaitUntilRecvData");
		StartCoroutine("WaitUntilRecvData");
	}
	
	/// <summary>
	/// Returns to the info state and hides the shared common UI.
	/// </summary>
	public void OnClickClose()
	{
		HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateInfo);
		_commonUI.SetActive(false);
	}

	private IEnumerator WaitUntilRecvData()
	{
		// Polls every 0.5 seconds until the state has received data and the clip has finished.
		while( !_state.isUpdate || _aniRandomLv.isPlaying) {
			yield return new WaitForSeconds(0.5f);
		}
		
		// Accepts only a rise that starts below 60 and ends at 60 or less; 42 to 47 refreshes user
		// info and moves to kEnd, while 60 to 60 shows the limit message.
		if(_state.packetResult.levelBefore < 60 && _state.packetResult.level <= 60 
           && _state.packetResult.levelBefore < _state.packetResult.level)
        {
            if (UserInfo.Instance != null)
            {
                UserInfo.Instance.SendUserInfo(false);
            }
			_state.SwitchStage( (int)HeroUIConst.StateRandLv.kEnd );
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("limitLevel"));
		}
	}

    /// <summary>
    /// Refreshes the gem count label from the user data, skipping it when the user info or the
    /// label is missing.
    /// </summary>
    public void UpdateGemWallet()
    {
        if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData != null && _lblCount != null)
        {
            _lblCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroRandomeLvCount"), UserInfo.Instance.UserInfoData.gem.ToString("N0"));
        }
    }
}
