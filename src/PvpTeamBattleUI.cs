/*
 * Drives the battle panel for team PvP-style fights. Four entry methods (Show, ShowRes,
 * ShowKnight, ShowGuildWar) each read a different start payload from PvpTeamManager.Instance and
 * fill in the countdown, grade icons, up to three hero slots per side, nicknames and fight ratios,
 * then mark the panel shown. Update counts battleTime down in real time, but only while the
 * manager reports both its camera-move and start flags, and it redraws the time label every frame.
 * Hide deactivates the panel, closes simple chat and clears the manager's friend-PK flag; Awake
 * calls it on the first instance so the panel starts hidden.
 */
using UnityEngine;
using System;

public class PvpTeamBattleUI : MonoBehaviour {

	/// <summary>
	/// Assigned only by the first Awake; any later instance leaves it untouched and is not hidden
	/// by Awake.
	/// </summary>
	public static PvpTeamBattleUI Instance;
	
	/// <summary>
	/// Each Show method indexes elements 0 to 2, so both slot arrays need at least three entries.
	/// </summary>
	public PvpTeamHeroSlot[] _playerTeamSlot;
	public PvpTeamHeroSlot[] _enemmyTeamSlot;

	public UILabel _label_PlayerNickname;
	public UISprite _playerKakaoPicture;

	public UILabel _label_EnemmyNickname;
	public UISprite _enemmyKakaoPicture;

	public GameObject _positionBuffToolTip;
	public GameObject _prefabBuffToolTip;

	public BattleBuffToolTip _battleBuffToolTipUI;

	public UILabel _textBattleTime;

	public UISprite _sp_my_account_level;
	public UISprite _sp_match_user_account_level;
	public UISprite Sprite_MyBack;
	public UISprite Sprite_MatchBack;

	public UIButton ButtonExit;

	/// <summary>
	/// Remaining seconds: set by the Show methods and reduced in Update.
	/// </summary>
	float _battileTime = 0f;

	public float battleTime {
		get {return _battileTime;}
		set {_battileTime = value;}
	}

	/// <summary>
	/// Only element 0 of each icon array is ever written.
	/// </summary>
	public UISprite[] _Heroicon;
	public UISprite[] _EnemmyHeroicon;

	/// <summary>
	/// True from the end of any Show method until Hide.
	/// </summary>
	private bool _isShowUI = false;

	public bool IsShowUI {
		get {
			return _isShowUI;
		}
	}

	public UILabel _labelPlayerFightRatio;
	public UILabel _labelEnemmyFightRatio;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			Hide();
		}
	}

	/// <summary>
	/// Uses RealTime.deltaTime, so the countdown follows wall-clock time; both manager flags must
	/// be true for it to tick.
	/// </summary>
	void Update() {
		if (PvpTeamManager.Instance != null) {
			if (PvpTeamManager.Instance._isPvpTeamCameraMove == true) {
				if (PvpTeamManager.Instance._isPvpTeamStart == true) {
					battleTime -= RealTime.deltaTime;
				}
			}
		}

		// Runs every frame, so the label shows battleTime whether or not the countdown is ticking,
		// and it replaces any text set by UpdatePlayTime on the next frame.
		_textBattleTime.text = TimeString(battleTime);
	}

	/// <summary>
	/// Uses only the Minutes and Seconds components, so hours are not shown and fractions are
	/// truncated. For example, 125.7 gives 2 minutes 5 seconds, which displays as "2:05".
	/// </summary>
	public string TimeString(float time) {
		TimeSpan t = TimeSpan.FromSeconds( time );
		return string.Format("{0:D1}:{1:D2}", t.Minutes, t.Seconds);
	}

	/// <summary>
	/// Takes a whole number of seconds, writes it through the localized countdown template and
	/// plays a short scale pop on the label.
	/// </summary>
	public void UpdatePlayTime(int count)
	{
		Debug.Log ("time count : "+count);

		// Integer division splits the count. For example, 95 gives minutes 1 and the padded
		// seconds "35".
		_textBattleTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_TownBattleUI_CountDownTime"), count / 60, (count % 60).ToString("D2"));

		// The tween restarts on each call and shrinks the label from 1.5x to normal size over 0.3
		// seconds.
		TweenScale tween = UITweener.Begin<TweenScale> (_textBattleTime.gameObject, 0.3f);
		tween.from = new Vector3(1.5f, 1.5f, 1f);
		tween.to = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Regular team battle, using _pvpTeamStart. The timer and grade icons are guarded by the null
	/// check, but the awake-level, nickname and enemy-power lines read _pvpTeamStart outside it, so
	/// it must be set before calling.
	/// </summary>
	public void Show()
	{
		SetExitBtnState (true);

		if (PvpTeamManager.Instance._pvpTeamStart != null)
		{
			battleTime = PvpTeamManager.Instance._pvpTeamStart.end_time_seconds;

			if(_sp_my_account_level != null)
			{
				int myrank = PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank;

				PvPGradeTableData pvp_grade_info;
				// A rank of 0 is treated as unranked and uses grade row 1001. Otherwise, the first
				// row whose min and max points both include the rank wins. For example, rank 1500
				// matches a 1000–1999 row.
				if (myrank != 0)
				{
					pvp_grade_info = Array.Find(Table<PvPGradeTableData>.DataList, (PvPGradeTableData info) => 
					{
						return myrank >= info.TeamBattleMinPoint && myrank <= info.TeamBattleMaxPoint ;
					});
				}
				else
				{
					pvp_grade_info = Table<PvPGradeTableData>.GetProperty(1001);
				}

				// Array.Find returns null when no row matches, and in that case the sprite keeps
				// whatever name it had before.
				if (pvp_grade_info != null)
					_sp_my_account_level.spriteName = pvp_grade_info.TeamBattleIcon;

				// Both back sprites are enabled only when the player's level sprite exists;
				// ShowGuildWar turns them off again.
				Sprite_MatchBack.gameObject.SetActive(true);
				Sprite_MyBack.gameObject.SetActive(true);
			}

			if(_sp_match_user_account_level != null)
			{
				int rank = PvpTeamManager.Instance._enemy_rank;

				PvPGradeTableData pvp_grade_info;
				if (rank != 0)
				{
					pvp_grade_info = Array.Find(Table<PvPGradeTableData>.DataList, (PvPGradeTableData info) => 
					{
						return rank >= info.TeamBattleMinPoint && rank <= info.TeamBattleMaxPoint ;
					});
				}
				else
				{
					pvp_grade_info = Table<PvPGradeTableData>.GetProperty(1001);
				}

				if (pvp_grade_info != null)
					_sp_match_user_account_level.spriteName = pvp_grade_info.TeamBattleIcon;
			}
		}

		// Needs at least one member in each party, or indexing element 0 fails.
		_Heroicon[0].atlas = LinkObjects.Instance.HeroAtlas;
		_Heroicon[0].spriteName = PvpTeamManager.Instance._playerParty[0].Data.IconID;
		
		_EnemmyHeroicon[0].atlas = LinkObjects.Instance.HeroAtlas;
		_EnemmyHeroicon[0].spriteName = PvpTeamManager.Instance._enemmyParty[0].Data.IconID;

		PvpTeamUI.Instance.Show ();

		this.gameObject.SetActive(true);

		// Always walks three slots. Slots past a party's Count are hidden, and every shown enemy
		// slot i also needs a match_user_hero entry at index i.
		for (int i = 0; i < 3; ++i)
		{
			if (i < PvpTeamManager.Instance._playerParty.Count)
			{
				_playerTeamSlot[i].gameObject.SetActive(true);
				_playerTeamSlot[i].SetHeroSlot(PvpTeamManager.Instance._playerParty[i]);
			}
			else
				_playerTeamSlot[i].gameObject.SetActive(false);

			if (i < PvpTeamManager.Instance._enemmyParty.Count)
			{
				_enemmyTeamSlot[i].gameObject.SetActive(true);
				_enemmyTeamSlot[i].SetHeroSlot(PvpTeamManager.Instance._enemmyParty[i]);
				_enemmyTeamSlot[i].SetAwakeLevel (PvpTeamManager.Instance._pvpTeamStart.match_user_hero[i].AwakeLevel);
			}
			else
				_enemmyTeamSlot[i].gameObject.SetActive(false);
		}

		_label_PlayerNickname.text = UserInfo.Instance.UserInfoData.nickname;
		_label_EnemmyNickname.text = PvpTeamManager.Instance._pvpTeamStart.match_user_nickname;

		int fightRatio = 0;
		// The player's total comes from the inventory's selected party, not from _playerParty. The
		// loop bound is the Note of the "MaxTeamMember" row, a serial of 0 marks an empty seat,
		// and unknown or null heroes add nothing.
		for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; ++i)
		{
			HeroInfo heroinfo = null;

			int selectParty = HeroInven.Instance.HeroInvenData.selectPartyNumber;
			// party[selectParty] must have at least MaxTeamMember entries for this index to be
			// valid.
			int heroSerialNumber = HeroInven.Instance.HeroInvenData.party[selectParty][i];
			
			if (heroSerialNumber != 0 && HeroInven.Instance.InfoLists.ContainsKey(heroSerialNumber) == true)
			if (HeroInven.Instance.InfoLists[heroSerialNumber] != null)
				heroinfo = HeroInven.Instance.InfoLists[heroSerialNumber];

			if (heroinfo != null)
				fightRatio += HeroUIDataManager.Instance.GetHeroFightRatio(heroinfo);
		}
		
		_labelPlayerFightRatio.text = string.Format ("{0}{1}",
		                                             InGameMessageTable.GetPropertyFromLanguage("FightRatio"),
		                                             fightRatio);

		// The enemy figure is taken as sent in the payload's match_user_power rather than
		// computed.
		_labelEnemmyFightRatio.text = string.Format ("{0}{1}"
		                                             , InGameMessageTable.GetPropertyFromLanguage("FightRatio")
		                                             , PvpTeamManager.Instance._pvpTeamStart.match_user_power);

		// The tooltip is closed on every open; ShowBuffToolTip reopens it on demand.
		HideBuffToolTip ();

		_isShowUI = true;
	}

	/// <summary>
	/// Same flow as Show but reads _pvpResStart. Here the hero icons are set only inside the null
	/// check, while the slot, nickname and power lines still read _pvpResStart.
	/// </summary>
	public void ShowRes()
	{
		SetExitBtnState (true);

		if (PvpTeamManager.Instance._pvpResStart != null)
		{
			// Taken from the payload, unlike ShowKnight, which uses a table value.
			battleTime = PvpTeamManager.Instance._pvpResStart.end_time_seconds;
			
			if(_sp_my_account_level != null)
			{
				int myrank = PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank;

				PvPGradeTableData pvp_grade_info;
				if (myrank != 0)
				{
					pvp_grade_info = Array.Find(Table<PvPGradeTableData>.DataList, (PvPGradeTableData info) => 
					{
						return myrank >= info.TeamBattleMinPoint && myrank <= info.TeamBattleMaxPoint ;
					});
				}
				else
				{
					pvp_grade_info = Table<PvPGradeTableData>.GetProperty(1001);
				}
				
				if (pvp_grade_info != null)
					_sp_my_account_level.spriteName = pvp_grade_info.TeamBattleIcon;
				
				Sprite_MatchBack.gameObject.SetActive(true);
				Sprite_MyBack.gameObject.SetActive(true);
			}
			
			if(_sp_match_user_account_level != null)
			{
				int rank = PvpTeamManager.Instance._enemy_rank;

				PvPGradeTableData pvp_grade_info;
				if (rank != 0)
				{
					pvp_grade_info = Array.Find(Table<PvPGradeTableData>.DataList, (PvPGradeTableData info) => 
					{
						return rank >= info.TeamBattleMinPoint && rank <= info.TeamBattleMaxPoint ;
					});
				}
				else
				{
					pvp_grade_info = Table<PvPGradeTableData>.GetProperty(1001);
				}
				
				if (pvp_grade_info != null)
					_sp_match_user_account_level.spriteName = pvp_grade_info.TeamBattleIcon;
			}

			_Heroicon[0].atlas = LinkObjects.Instance.HeroAtlas;
			_Heroicon[0].spriteName = PvpTeamManager.Instance._playerParty[0].Data.IconID;
			
			_EnemmyHeroicon[0].atlas = LinkObjects.Instance.HeroAtlas;
			_EnemmyHeroicon[0].spriteName = PvpTeamManager.Instance._enemmyParty[0].Data.IconID;
		}

		// Runs even when _pvpResStart is null, so the later payload reads require it to be set.
		PvpTeamUI.Instance.Show ();
		
		this.gameObject.SetActive(true);
		
		for (int i = 0; i < 3; ++i)
		{
			if (i < PvpTeamManager.Instance._playerParty.Count)
			{
				_playerTeamSlot[i].gameObject.SetActive(true);
				_playerTeamSlot[i].SetHeroSlot(PvpTeamManager.Instance._playerParty[i]);
			}
			else
				_playerTeamSlot[i].gameObject.SetActive(false);
			
			if (i < PvpTeamManager.Instance._enemmyParty.Count)
			{
				_enemmyTeamSlot[i].gameObject.SetActive(true);
				_enemmyTeamSlot[i].SetHeroSlot(PvpTeamManager.Instance._enemmyParty[i]);
				_enemmyTeamSlot[i].SetAwakeLevel (PvpTeamManager.Instance._pvpResStart.match_user_hero[i].AwakeLevel);
			}
			else
				_enemmyTeamSlot[i].gameObject.SetActive(false);
		}
		
		_label_PlayerNickname.text = UserInfo.Instance.UserInfoData.nickname;
		_label_EnemmyNickname.text = PvpTeamManager.Instance._pvpResStart.match_user_nickname;
		
		int fightRatio = 0;
		for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; ++i)
		{
			HeroInfo heroinfo = null;
			
			int selectParty = HeroInven.Instance.HeroInvenData.selectPartyNumber;
			int heroSerialNumber = HeroInven.Instance.HeroInvenData.party[selectParty][i];
			
			if (heroSerialNumber != 0 && HeroInven.Instance.InfoLists.ContainsKey(heroSerialNumber) == true)
				if (HeroInven.Instance.InfoLists[heroSerialNumber] != null)
					heroinfo = HeroInven.Instance.InfoLists[heroSerialNumber];
			
			if (heroinfo != null)
				fightRatio += HeroUIDataManager.Instance.GetHeroFightRatio(heroinfo);
		}
		
		_labelPlayerFightRatio.text = string.Format ("{0}{1}",
		                                             InGameMessageTable.GetPropertyFromLanguage("FightRatio"),
		                                             fightRatio);
		
		_labelEnemmyFightRatio.text = string.Format ("{0}{1}"
		                                             , InGameMessageTable.GetPropertyFromLanguage("FightRatio")
		                                             , PvpTeamManager.Instance._pvpResStart.match_user_power);

		HideBuffToolTip ();

		_isShowUI = true;
	}

	/// <summary>
	/// Knight duel. The hero icons are set before any check, and the timer comes from the global
	/// table entry "Knight_BattleTime" instead of the payload.
	/// </summary>
	public void ShowKnight()
	{
		_Heroicon[0].atlas = LinkObjects.Instance.HeroAtlas;
		_Heroicon[0].spriteName = PvpTeamManager.Instance._playerParty[0].Data.IconID;
		
		_EnemmyHeroicon[0].atlas = LinkObjects.Instance.HeroAtlas;
		_EnemmyHeroicon[0].spriteName = PvpTeamManager.Instance._enemmyParty[0].Data.IconID;

		SetExitBtnState (true);

		PvpTeamUI.Instance.Show ();

		if (PvpTeamManager.Instance.KnightDuel_Start != null)
		{
			battleTime = GlobalTable.GetNote("Knight_BattleTime");

			if(_sp_my_account_level != null)
			{
				int myTeamRank = PvpTeamManager.Instance.KnightDuel_Info.cur_rank;

				PvPGradeTableData data;
				if(myTeamRank != 0)
				{
					// Grades are looked up by direct id, rank + 1000. For example, rank 3 reads
					// row 1003, and KnightIcon is used instead of TeamBattleIcon.
					data = Table<PvPGradeTableData>.GetProperty(myTeamRank + 1000);
				}
				else
				{
					// An unranked player gets an empty icon name, while an unranked enemy falls
					// back to row 1001 below.
					data = null;
				}

				if (data != null)
				{
					_sp_my_account_level.spriteName = data.KnightIcon;
				} 
				else 
				{
					_sp_my_account_level.spriteName = string.Empty;
				}

				Sprite_MatchBack.gameObject.SetActive(true);
				Sprite_MyBack.gameObject.SetActive(true);
			}
			
			if(_sp_match_user_account_level != null)
			{
				int enemyTeamRank = PvpTeamManager.Instance._enemy_rank;

				PvPGradeTableData data;
				if(enemyTeamRank != 0)
				{
					data = Table<PvPGradeTableData>.GetProperty(enemyTeamRank + 1000);
				}
				else
				{
					data = Table<PvPGradeTableData>.GetProperty(1001);
				}

				if (data != null)
					_sp_match_user_account_level.spriteName = data.KnightIcon;
			}
		}

		PvpTeamUI.Instance.Show ();

		// Both rank panels are closed so they do not overlap the battle panel.
		if(PvpTeamRankUI.Instance != null)
			PvpTeamRankUI.Instance.Hide();
		
		if(KnightDuelRankUI.Instance != null)
			KnightDuelRankUI.Instance.Hide();

		this.gameObject.SetActive(true);

		for (int i = 0; i < 3; ++i)
		{
			if (i < PvpTeamManager.Instance._playerParty.Count)
			{
				_playerTeamSlot[i].gameObject.SetActive(true);
				// The player's slots pass 0 for consumed HP; enemy slots take consumedHP from the
				// payload per hero index.
				_playerTeamSlot[i].SetKnightHeroSlot(PvpTeamManager.Instance._playerParty[i], 0);
			}
			else
				_playerTeamSlot[i].gameObject.SetActive(false);

			if (i < PvpTeamManager.Instance._enemmyParty.Count)
			{
				_enemmyTeamSlot[i].gameObject.SetActive(true);

				_enemmyTeamSlot[i].SetKnightHeroSlot(PvpTeamManager.Instance._enemmyParty[i], 
				                                    PvpTeamManager.Instance.KnightDuel_Start.match_user_hero[i].consumedHP);

				_enemmyTeamSlot[i].SetAwakeLevel (PvpTeamManager.Instance.KnightDuel_Start.match_user_hero[i].AwakeLevel);
			}
			else
				_enemmyTeamSlot[i].gameObject.SetActive(false);
		}

		_label_PlayerNickname.text = UserInfo.Instance.UserInfoData.nickname;
		// KnightDuel_Start is read here outside its null check, so it must be set before calling.
		_label_EnemmyNickname.text = PvpTeamManager.Instance.KnightDuel_Start.match_user_nickname;

		int fightRatio = 0;
		for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; ++i)
		{
			HeroInfo heroinfo = null;

			int selectParty = HeroInven.Instance.HeroInvenData.selectPartyNumber;
			int heroSerialNumber = HeroInven.Instance.HeroInvenData.party[selectParty][i];
			
			if (heroSerialNumber != 0 && HeroInven.Instance.InfoLists.ContainsKey(heroSerialNumber) == true)
			if (HeroInven.Instance.InfoLists[heroSerialNumber] != null)
				heroinfo = HeroInven.Instance.InfoLists[heroSerialNumber];

			if (heroinfo != null)
				fightRatio += HeroUIDataManager.Instance.GetHeroFightRatio(heroinfo);
		}

		_labelPlayerFightRatio.text = string.Format ("{0}{1}",
		                                            InGameMessageTable.GetPropertyFromLanguage("FightRatio"),
		                                            fightRatio);

		_labelEnemmyFightRatio.text = string.Format ("{0}{1}"
		                                             , InGameMessageTable.GetPropertyFromLanguage("FightRatio")
		                                             , PvpTeamManager.Instance.KnightDuel_Start.match_user_power);

		HideBuffToolTip ();

		_isShowUI = true;
	}

	/// <summary>
	/// Guild war. No grades are shown: both level sprites are cleared and both back sprites hidden.
	/// The hero icons at index 0 are not updated here.
	/// </summary>
	public void ShowGuildWar()
	{		
		SetExitBtnState (true);

		if (PvpTeamManager.Instance.warStart != null)
		{
			battleTime = PvpTeamManager.Instance.warStart.end_time_seconds;
			
			if(_sp_my_account_level != null)
			{
				_sp_my_account_level.spriteName = string.Empty;
			}
			
			if(_sp_match_user_account_level != null)
			{
				_sp_match_user_account_level.spriteName = string.Empty;
			}

			Sprite_MatchBack.gameObject.SetActive(false);
			Sprite_MyBack.gameObject.SetActive(false);
		}
		
		PvpTeamUI.Instance.Show ();

		if(PvpTeamRankUI.Instance != null)
			PvpTeamRankUI.Instance.Hide();
		
		if(KnightDuelRankUI.Instance != null)
			KnightDuelRankUI.Instance.Hide();

		this.gameObject.SetActive(true);
		
		for (int i = 0; i < 3; ++i)
		{
			if (i < PvpTeamManager.Instance._playerParty.Count)
			{
				_playerTeamSlot[i].gameObject.SetActive(true);
				// Slots are filled through SetWarHeroSlot, and enemy awake levels come from
				// warStart.match_user_hero by index.
				_playerTeamSlot[i].SetWarHeroSlot(PvpTeamManager.Instance._playerParty[i]);
			}
			else
				_playerTeamSlot[i].gameObject.SetActive(false);
			
			if (i < PvpTeamManager.Instance._enemmyParty.Count)
			{
				_enemmyTeamSlot[i].gameObject.SetActive(true);
				_enemmyTeamSlot[i].SetWarHeroSlot(PvpTeamManager.Instance._enemmyParty[i]);
				_enemmyTeamSlot[i].SetAwakeLevel (PvpTeamManager.Instance.warStart.match_user_hero[i].AwakeLevel);
			}
			else
				_enemmyTeamSlot[i].gameObject.SetActive(false);
		}
		
		_label_PlayerNickname.text = UserInfo.Instance.UserInfoData.nickname;
		// warStart is read outside its null check, so it must be set before calling.
		_label_EnemmyNickname.text = PvpTeamManager.Instance.warStart.match_user_nickname;
		
		int fightRatio = 0;
		for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; ++i)
		{
			HeroInfo heroinfo = null;
			
			int selectParty = HeroInven.Instance.HeroInvenData.selectPartyNumber;
			int heroSerialNumber = HeroInven.Instance.HeroInvenData.party[selectParty][i];
			
			if (heroSerialNumber != 0 && HeroInven.Instance.InfoLists.ContainsKey(heroSerialNumber) == true)
				if (HeroInven.Instance.InfoLists[heroSerialNumber] != null)
					heroinfo = HeroInven.Instance.InfoLists[heroSerialNumber];
			
			if (heroinfo != null)
				fightRatio += HeroUIDataManager.Instance.GetHeroFightRatio(heroinfo);
		}
		
		_labelPlayerFightRatio.text = string.Format ("{0}{1}",
		                                             InGameMessageTable.GetPropertyFromLanguage("FightRatio"),
		                                             fightRatio);
		
		_labelEnemmyFightRatio.text = string.Format ("{0}{1}"
		                                             , InGameMessageTable.GetPropertyFromLanguage("FightRatio")
		                                             , PvpTeamManager.Instance.warStart.match_user_power);

		HideBuffToolTip ();

		_isShowUI = true;
	}
	
	/// <summary>
	/// Lazily instantiates the prefab as a child of the anchor and caches its BattleBuffToolTip.
	/// The next calls reuse it. If the component is missing, the cache stays null and the next call
	/// instantiates again.
	/// </summary>
	public void ShowBuffToolTip()
	{
		if (_battleBuffToolTipUI == null && _positionBuffToolTip != null && _prefabBuffToolTip != null)
		{
			GameObject toolTipObj = NGUITools.AddChild(_positionBuffToolTip, _prefabBuffToolTip);
			
			if (toolTipObj != null)
			{
				_battleBuffToolTipUI = toolTipObj.GetComponent<BattleBuffToolTip>();
			}
		}
		
		if (_battleBuffToolTipUI != null)
		{
			// Refreshes the potion buff display in team-battle mode every time the tooltip is
			// shown.
			_battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kTeam);
		}
	}

	/// <summary>
	/// Does nothing if the tooltip was never created.
	/// </summary>
	public void HideBuffToolTip()
	{
		if (_battleBuffToolTipUI != null)
		{
			_battleBuffToolTipUI.Hide();
		}
	}

	/// <summary>
	/// Awake calls this, so PvpTeamManager.Instance must already exist when the first panel wakes.
	/// </summary>
	public void Hide()
	{
		this.gameObject.SetActive(false);
		_isShowUI = false;

		if (ChattingUI.Instance != null)
			ChattingUI.Instance.HideSimpleChat();

		// Leaving the panel always clears the friend-PK flag, whatever mode opened it.
		PvpTeamManager.Instance.IsFriendPK = false;
	}

	/// <summary>
	/// Falls back to an in-preparation message box when no chat UI is present.
	/// </summary>
	public void OnClickChatting()
	{
		if (ChattingUI.Instance != null)
			ChattingUI.Instance.Show();
		else
			MessageBoxUI.Instance.PushMessageBox (InGameMessageTable.GetPropertyFromLanguage("StaticLabel_InPreparation"));
	}

	public void OvPvpTeamExitBtnClick()
	{
		// Passes this object and the method name "ExitBattle" to the message box; ExitBattle has
		// no direct caller in this class.
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TeamBattleQuit"), gameObject, "ExitBattle", null);
	}

	/// <summary>
	/// Forwards the exit request to the manager.
	/// </summary>
	void ExitBattle()
	{
		PvpTeamManager.Instance.ExitBattle();
	}

	/// <summary>
	/// Every Show method calls this with true.
	/// </summary>
	public void SetExitBtnState(bool state)
	{
		ButtonExit.gameObject.SetActive (state);
	}
}
