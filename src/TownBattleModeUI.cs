/*
 * A singleton mode-selection panel offers three town battle entries: a PvE quest chain, a town
 * battle lobby and a daily battle. Each entry is gated by an account level read from
 * GlobalTableData. Show activates the panel, retitles the top bar and sets the lock overlays. It
 * plays a once-per-device unlock effect through PlayerPrefs flags, then asks TownInfo for battle
 * info. Click handlers either show a formatted level-limit message or hand control to
 * TownBattlePveUI, TownInfo or TownBattleLobbyUI, and record in IsPve whether the PvE path was
 * taken. Next/previous buttons and horizontal background drags slide the entry sprites and any
 * visible locks between two fixed layouts.
 */
using UnityEngine;
using System.Collections;
using String = System.String;
using SDataDictionary = System.Collections.Generic.Dictionary<string, string>;

public class TownBattleModeUI : MonoBehaviour {
	public UILabel[] _staticLabels;
	public GameObject _sprite_TownBattlePvp_Lock;
	public GameObject _sprite_TownBattlePve_Lock;
	public GameObject _sprite_TwonBttlePvpMap_Lock;
	/// <summary>
	/// Set true only by a successful PvE click; Start, the lobby click and the daily click reset it
	/// to false.
	/// </summary>
	private bool b_IsPve = false;
	public bool IsPve
	{
		get { return b_IsPve; }
	}
	public GameObject _effLockOpen;

	//====================================================================================
	// instance (singleton)
	//====================================================================================
	private static TownBattleModeUI m_Instance = null;
	/// <summary>
	/// The first instance to wake claims this; any later copy destroys its own GameObject in Awake.
	/// </summary>
	public static TownBattleModeUI Instance {
		get { return m_Instance; }
	}
	
	// UI对象
	public GameObject[] Sprites;
	public UIButton[] Buttons;
	
	//====================================================================================
	// MonoBehaviour 
	//====================================================================================
	void Awake() {
		if( m_Instance == null )
			m_Instance = this;
		else
			Destroy(this.gameObject);
		
		// Hiding here leaves the panel inactive until Show, so Unity defers Start, and with it
		// Localization, until the first activation.
		Hide();
	}
	
	// Use this for initialization
	void Start() {
		Localization();
		b_IsPve = false;
	}
	void Localization()
	{
		// Keys are matched to _staticLabels by index, so that array may hold at most these eight
		// entries. Entries 4 and 5 use the same key, so those two labels get identical text. A
		// null label is logged and skipped rather than filled.
		string[] stringArr = {
			"PlunderMode_Title1",			
			"PlunderMode_Title2",			
			"PlunderMode_Tip1",			
			"PlunderMode_Tip2",			
			"_staticLabel_PvpMode_PvpTeamJoin",			
			"_staticLabel_PvpMode_PvpTeamJoin",			
			"PlunderMode_Tip3",			
			"PlunderMode_Title3"			

		};
		for(int i=0; i<_staticLabels.Length; ++i)
		{
			if(_staticLabels[i] != null && stringArr[i] != null)
				_staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(stringArr[i]);
			else
				Debug.Log("※ Localization Failed : Index [" + i + "]");
		}
	}

	public void Show() {
		this.gameObject.SetActive(true);
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownBattleMode);

		// 是否为第一次解锁竞技场自定义关卡
		int ArenaCustomsLevelOpenNote = Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note;
		int plunderAccountLevelLimit = Table<GlobalTableData>.GetProperty("PlunderAccountLevel").Note;		
		// The effect plays only when the level is exactly the threshold and the stored flag is
		// still 0. The flag is then written as 1, so reaching the level again on the same device
		// never replays it. Both unlock checks share the one _effLockOpen object.
		if(UserInfo.Instance.UserInfoData.accountInfo.level  == ArenaCustomsLevelOpenNote)
		{
			if (PlayerPrefs.GetInt("ArenaCustomsLevelLimit", 0) == 0)
			{
				_effLockOpen.SetActive(true);
				PlayerPrefs.SetInt("ArenaCustomsLevelLimit", 1);
				
			}
		}
		// 是否为第一次解锁玩家进入包厢
		if(UserInfo.Instance.UserInfoData.accountInfo.level  == plunderAccountLevelLimit)
		{
			if (PlayerPrefs.GetInt("PlunderAccountLevel", 0) == 0)
			{
				_effLockOpen.SetActive(true);
				PlayerPrefs.SetInt("PlunderAccountLevel", 1);
				
			}
		}

		// 玩家等级达到
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= plunderAccountLevelLimit )
		{
			_sprite_TownBattlePve_Lock.SetActive(false);
			_sprite_TwonBttlePvpMap_Lock.SetActive(false);
		}
		// 玩家等级未达到
		else
		{
			_sprite_TwonBttlePvpMap_Lock.SetActive(true);
			_sprite_TownBattlePve_Lock.SetActive(true);
		}
		
		
		// 玩家等级达到
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= ArenaCustomsLevelOpenNote)
		{
			_sprite_TownBattlePvp_Lock.SetActive(false);
		}
		// 玩家等级未达到
		else
		{
			_sprite_TownBattlePvp_Lock.SetActive(true);
		}
		
		
		// The request is sent only after the lock layout is settled.
		TownInfo.Instance.Send_C2S_Town_Battle_Info();
		SetButtons(true);
	}
	
	public void Hide() {
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// This gate uses PlunderCustomsOpenLevel, not the PlunderAccountLevel value that drives the
	/// PvE lock sprite in Show. Below it, the localized level-limit text is formatted with that
	/// level and pushed as a message box.
	/// </summary>
	public void OnTownBattlePVEClick()
	{	
			int questOpenLevel = Table<GlobalTableData>.GetProperty("PlunderCustomsOpenLevel").Note;
			if(UserInfo.Instance.UserInfoData.accountInfo.level < questOpenLevel )
			{
				string levelLimitFormat = InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit");
				MessageBoxUI.Instance.PushMessageBox(string.Format(levelLimitFormat, Table<GlobalTableData>.GetProperty("PlunderCustomsOpenLevel").Note));
			}
			else
			{
				b_IsPve = true;
				// IsPve is set before the null check, so it stays true even when no PvE panel
				// exists.
				if (TownBattlePveUI.Instance != null)
				{
					TownBattlePveUI.Instance.Show();
				}
				
				SetButtons(false);
			}
	}
	
	public void OnTownBattlePVPClick()
	{
			// 未达到包厢开放等级
			if(UserInfo.Instance.UserInfoData.accountInfo.level <  Table<GlobalTableData>.GetProperty("PlunderAccountLevel").Note)
			{
				string levelLimitFormat = InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit");
				MessageBoxUI.Instance.PushMessageBox(string.Format(levelLimitFormat, Table<GlobalTableData>.GetProperty("PlunderAccountLevel").Note));
			}
			// 达到包厢开放等级
			else
			{
				// The mode panel and PvpModeUI are both hidden, and TownInfo takes over by showing
				// the town battle lobby.
				PvpModeUI.Instance.Hide();
				b_IsPve = false;
				TownInfo.Instance.ShowTownBattleLobby();
				Hide();
			}
	}
	
	public void OnTownDailyBattleClick()
	{
			// 未达到包厢开放等级
			if(UserInfo.Instance.UserInfoData.accountInfo.level <  Table<GlobalTableData>.GetProperty("PlunderMapOpenLevel").Note)
			{
				string levelLimitFormat = InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit");
				MessageBoxUI.Instance.PushMessageBox(string.Format(levelLimitFormat, Table<GlobalTableData>.GetProperty("PlunderMapOpenLevel").Note));
			}
			// 达到包厢开放等级
			else
			{
				// Unlike the lobby path, this one leaves the mode panel active and only delegates
				// the daily battle start to TownBattleLobbyUI.
				b_IsPve = false;
				TownBattleLobbyUI.Instance.TownDailyBattleClick();
				SetButtons(false);
			}
	}

	/// <summary>
	/// Targets are absolute positions, so repeated Next clicks end in the same layout. Compared
	/// with the previous-button layout, each entry sits about 622 units further left, for example
	/// Sprites[1] at -29 instead of 593. Locks are tweened only while visible and keep a -13
	/// vertical offset.
	/// </summary>
	public void OnNextButtonClick() {
		TweenPosition tween = UITweener.Begin<TweenPosition>(Sprites[0], 0.5f);
		tween.from = Sprites[0].transform.localPosition;
		tween.to = new Vector3(-1222f, 0f, 0f);
		
		// 玩家等级未达到
		if (_sprite_TownBattlePvp_Lock.activeSelf)
		{
			TweenPosition tween3 = UITweener.Begin<TweenPosition>(_sprite_TownBattlePvp_Lock, 0.5f);
			tween3.from = _sprite_TownBattlePvp_Lock.transform.localPosition;
			tween3.to = new Vector3(-922f, -13f , 0f);
		}
		
		TweenPosition tween1 = UITweener.Begin<TweenPosition>(Sprites[1], 0.5f);
		tween1.from = Sprites[1].transform.localPosition;
		tween1.to = new Vector3(-29f, 0f, 0f);
		
		// 玩家等级未达到
		if (_sprite_TownBattlePve_Lock.activeSelf)
		{
			TweenPosition tween4 = UITweener.Begin<TweenPosition>(_sprite_TownBattlePve_Lock, 0.5f);
			tween4.from = _sprite_TownBattlePve_Lock.transform.localPosition;
			tween4.to = new Vector3(-316f, -13f , 0f);
		}
		
		TweenPosition tween2 = UITweener.Begin<TweenPosition>(Sprites[2], 0.5f);
		tween2.from = Sprites[2].transform.localPosition;
		tween2.to = new Vector3(597f, 0f, 0f);
		
		// 玩家等级未达到
		if (_sprite_TwonBttlePvpMap_Lock.activeSelf)
		{
			TweenPosition tween3 = UITweener.Begin<TweenPosition>(_sprite_TwonBttlePvpMap_Lock, 0.5f);
			tween3.from = _sprite_TwonBttlePvpMap_Lock.transform.localPosition;
			tween3.to = new Vector3(292f, -13f , 0f);
		}
		
		// Stopping by name before restarting ensures that quick repeated slides leave a single
		// pending tutorial start. Stopping by name works here because the coroutine is started by
		// its string name.
		if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && !TutorialUI.Instance.IsPlaying)
		{
			StopCoroutine("PlayTutorialAfterMove");
			StartCoroutine("PlayTutorialAfterMove");
		}
	}
	
	public void OnPreButtonClick() {
		TweenPosition tween = UITweener.Begin<TweenPosition>(Sprites[0], 0.5f);
		tween.from = Sprites[0].transform.localPosition;
		tween.to = new Vector3(-600f, 0f, 0f);
		
		// 玩家等级未达到
		if (_sprite_TownBattlePvp_Lock.activeSelf)
		{
			TweenPosition tween3 = UITweener.Begin<TweenPosition>(_sprite_TownBattlePvp_Lock, 0.5f);
			tween3.from = _sprite_TownBattlePvp_Lock.transform.localPosition;
			tween3.to = new Vector3(-300f, -13f , 0f);
		}
		
		TweenPosition tween1 = UITweener.Begin<TweenPosition>(Sprites[1], 0.5f);
		tween1.from = Sprites[1].transform.localPosition;
		tween1.to = new Vector3(593f, 0f, 0f);
		
		// 玩家等级未达到
		if (_sprite_TownBattlePve_Lock.activeSelf)
		{
			TweenPosition tween4 = UITweener.Begin<TweenPosition>(_sprite_TownBattlePve_Lock, 0.5f);
			tween4.from = _sprite_TownBattlePve_Lock.transform.localPosition;
			tween4.to = new Vector3(306f, -13f , 0f);
		}
		
		TweenPosition tween2 = UITweener.Begin<TweenPosition>(Sprites[2], 0.5f);
		tween2.from = Sprites[2].transform.localPosition;
		tween2.to = new Vector3(1219f, 0f, 0f);
		
		// 玩家等级未达到
		if (_sprite_TwonBttlePvpMap_Lock.activeSelf)
		{
			TweenPosition tween3 = UITweener.Begin<TweenPosition>(_sprite_TwonBttlePvpMap_Lock, 0.5f);
			tween3.from = _sprite_TwonBttlePvpMap_Lock.transform.localPosition;
			tween3.to = new Vector3(924f, -13f , 0f);
		}
		
		if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && !TutorialUI.Instance.IsPlaying)
		{
			StopCoroutine("PlayTutorialAfterMove");
			StartCoroutine("PlayTutorialAfterMove");
		}
	}
	IEnumerator PlayTutorialAfterMove()
	{
		// The wait matches the 0.5-second slide tweens, so the tutorial starts after the entries
		// settle.
		yield return new WaitForSeconds(0.5f);
		TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kTownBattleLobbyUI, this.gameObject);
	}
	
	/// <summary>
	/// These fields hold drag state between the background press and release handlers.
	/// </summary>
	bool _isMouseDown = false;
	Vector3 _mouseDownStartPos = new Vector3(0, 0, 0);
	
	void OnBGMouseDown()
	{
		if (_isMouseDown == false)
		{
			_isMouseDown = true;
			_mouseDownStartPos = Input.mousePosition;
		}
	}
	void OnBGMouseUp()
	{
		// A horizontal drag over 30 pixels acts as a page turn. For example, a press at x=400 and
		// release at x=450 gives +50, which calls OnPreButtonClick, while a release at x=360 gives
		// -40, which calls OnNextButtonClick. Smaller moves do nothing.
		if (Input.mousePosition.x - _mouseDownStartPos.x > 30)
		{
			OnPreButtonClick();
		}
		else if (Input.mousePosition.x - _mouseDownStartPos.x < -30)
		{
			OnNextButtonClick();	
		}
		_isMouseDown = false;
	}
	public void SetButtons(bool isactive)
	{
	}
}
