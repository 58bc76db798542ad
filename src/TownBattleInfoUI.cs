/*
 * Drives the town battle information panel. Start fills the static captions from the language
 * table. UpdateInfo copies the shared TownInfo.Instance.TownBattleInfoData and TownInfoData into
 * the point, score, win-rate, grade and shield labels, and Show activates the panel and then
 * refreshes it. The charge countdown uses one shared charge-time field: RepeatPlayTime lowers it
 * by one per call and sets it to -1 once it runs out. The UpdatePlayPointChargeTime coroutine sees
 * that -1, resets the field to 0 and asks the server for fresh battle info. pvpTeamReadyButtonShow
 * toggles the ready and daily-list buttons through the child references cached in Awake.
 */
using UnityEngine;
using System.Collections;
using System;

public class TownBattleInfoUI : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later instances leave it pointing at that first one.
	/// </summary>
	public static TownBattleInfoUI Instance;

	public UILabel _staticLabel_TownBattleEnd;
	public UILabel _staticLabel_TownBattleMyRank;
	public UILabel _staticLabel_TownBattlePlayPoint;
	public UILabel _staticLabel_TownBattleRank;
	public UILabel _staticLabel_TownBattleScore;
	public UILabel _staticLabel_TownBattleWinRate;
	public UILabel _staticLabel_TownBattleDefenseRate;

	public UILabel _txtTownBattleInfoDailyList;
	public UILabel _staticLabel_TownBattleReady;
	public UILabel _staticLabel_TownBattleShowMyRank;

	public UILabel _label_TownBattleMyRank;
	public UILabel _label_TownBattlePlayPoint;
	public UILabel _label_TownBattleScore;
	public UILabel _label_TownBattleAttackWinRate;
	public UILabel _label_TownBattleDefenceWinRate;
	public UILabel _label_TownBattlePlayPointChargeTime;
	public UILabel _label_PvpAreanaPlayLeftTimeName;
	public UILabel _label_PvpAreanaPlayLeftTime;
	public UISprite _filledSprite_PlaypointCharge;
	public UISprite _keySprite;

	// 보호막
	public UILabel _staticLabel_ProtectedShild;
	public UILabel _label_ProtectedShildTime;
	public UILabel _staticLabel_ProtectedShildTip;

	// 등급 표시
	public UISprite _sprite_TownBattleGrade;
	public UILabel _label_TownBattleGradeName;

	public UIButton _btnExplainTicket;
	// 말풍선
	public GameObject _objToolTipPosition;
	/// <summary>
	/// Filled in Start by a name lookup; it stays null when no camera has the name UI Camera1.
	/// </summary>
	private Camera _mainCamera ;
	/// <summary>
	/// Found as children in Awake; their UISprite components are cached only when both children
	/// exist, and pvpTeamReadyButtonShow uses all four references.
	/// </summary>
	private Transform pvpTeamReady;
	private Transform pvpTeamMap;
	private UISprite pvpTeamBtnBG;
	private UISprite pvpTeamMapBG;

	int playMinute;
	int playSecond;

	void Awake()
	{
		if( Instance == null )
			Instance = this;

		// FindChild returns null when the named child is not found, which is why the sprite
		// lookups below are guarded by both results.
		pvpTeamReady = this.transform.FindChild ("Button_TownBattleReady");
		pvpTeamMap = this.transform.FindChild ("Button_TownDailyList");
		if (pvpTeamReady != null && pvpTeamMap != null) {
			pvpTeamBtnBG = pvpTeamReady.GetComponent<UISprite> ();
			pvpTeamMapBG = pvpTeamMap.GetComponent<UISprite> ();	
		}
	}

	void Start()
	{
		// Each caption is replaced only when its label is assigned and the language table returns
		// a non-empty string, so a missing key leaves the text set in the scene.
		string str;

		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_TownBattleEnd" );
		if( _staticLabel_TownBattleEnd != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_TownBattleEnd.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_TownBattleMyRank" );
		if( _staticLabel_TownBattleMyRank != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_TownBattleMyRank.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_TownBattlePlayPoint" );
		if( _staticLabel_TownBattlePlayPoint != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_TownBattlePlayPoint.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_TownBattleRank" );
		if( _staticLabel_TownBattleRank != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_TownBattleRank.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_TownBattleScore" );
		if( _staticLabel_TownBattleScore != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_TownBattleScore.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_TownBattleWinRate" );
		if( _staticLabel_TownBattleWinRate != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_TownBattleWinRate.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Defence_History");
		if (_staticLabel_TownBattleDefenseRate != null && !string.IsNullOrEmpty(str))
		{
			_staticLabel_TownBattleDefenseRate.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_TownBattleReady" );
		if( _staticLabel_TownBattleReady != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_TownBattleReady.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "TextPvpRankGrade" );
		if( _staticLabel_TownBattleShowMyRank != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_TownBattleShowMyRank.text = str;
		}

		// 보호막
		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_ProtectedShild" );
		if( _staticLabel_ProtectedShild != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_ProtectedShild.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_ProtectedShildTip" );
		if( _staticLabel_ProtectedShildTip != null && !string.IsNullOrEmpty( str ) )
		{
			_staticLabel_ProtectedShildTip.text = str;
		}

		str = InGameMessageTable.GetPropertyFromLanguage("txtTownBattleInfoDailyList");
		if (_txtTownBattleInfoDailyList != null && !string.IsNullOrEmpty(str))
		{
			_txtTownBattleInfoDailyList.text = str;
		}
		str = InGameMessageTable.GetPropertyFromLanguage( "ObserveRanking" );
		if( _label_TownBattleMyRank != null && !string.IsNullOrEmpty( str ) )
		{
			_label_TownBattleMyRank.text = str;
		}
		
		// These two lines have no null or empty checks; the key sprite takes the IconID of item
		// table entry 3006.
		_label_PvpAreanaPlayLeftTimeName.text = InGameMessageTable.GetPropertyFromLanguage( "MailUISlot_Expire_Label" );
		_keySprite.spriteName = ItemTable.GetProperty( 3006 ).IconID;

		// Array.Find returns null when no camera in Camera.allCameras is named UI Camera1.
		if( _mainCamera == null )
			_mainCamera = Array.Find<Camera>(Camera.allCameras, cam => cam.name == "UI Camera1");
	}

	/// <summary>
	/// Refreshes every data-driven label from the shared TownInfo singleton and is called by Show;
	/// nothing is touched while TownBattleInfoData is still null.
	/// </summary>
	public void UpdateInfo()
	{
		if( TownInfo.Instance.TownBattleInfoData == null )
			return;

		_label_TownBattlePlayPoint.text = string.Format( InGameMessageTable.GetPropertyFromLanguage( "Label_PvpTeamPlayPoint" ), TownInfo.Instance.TownBattleInfoData.town_battle_play_point );
		// 점령 점수
		_label_TownBattleScore.text = string.Format( InGameMessageTable.GetPropertyFromLanguage( "Label_TownBattleScore" ), TownInfo.Instance.TownBattleInfoData.score.ToString("#,##0") );

		// 공격자
		int attackPlayCount = TownInfo.Instance.TownBattleInfoData.attack_win_count + TownInfo.Instance.TownBattleInfoData.attack_lose_count;
		// The count check avoids dividing by zero, and the float cast keeps the division from
		// truncating to 0. For example, 3 wins and 1 loss give 3 / 4 * 100 = 75, which is passed
		// in that order with the win and loss counts to the TownBattle_WinRate format.
		if( attackPlayCount > 0 )
		{
			_label_TownBattleAttackWinRate.text = string.Format(	InGameMessageTable.GetPropertyFromLanguage( "TownBattle_WinRate" ),
																	( int )( ( float )TownInfo.Instance.TownBattleInfoData.attack_win_count / attackPlayCount * 100 ),
			                                                        TownInfo.Instance.TownBattleInfoData.attack_win_count,
			                                                        TownInfo.Instance.TownBattleInfoData.attack_lose_count );
		}
		else
		{
			// With no attack games, the no-stats text replaces the rate.
			_label_TownBattleAttackWinRate.text = InGameMessageTable.GetPropertyFromLanguage("Label_TownBattleNotStats");
		}
		// 수비자
		int defencePlayCount = TownInfo.Instance.TownBattleInfoData.defense_win_count + TownInfo.Instance.TownBattleInfoData.defense_lose_count;
		// Same calculation for defense games; for example, 0 wins and 2 losses give 0 / 2 * 100 =
		// 0 rather than the no-stats text.
		if (defencePlayCount > 0)
		{
			_label_TownBattleDefenceWinRate.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattle_WinRate"),
																	(int)((float)TownInfo.Instance.TownBattleInfoData.defense_win_count / defencePlayCount * 100),
																	TownInfo.Instance.TownBattleInfoData.defense_win_count,
																	TownInfo.Instance.TownBattleInfoData.defense_lose_count);
		}
		else
		{
			_label_TownBattleDefenceWinRate.text = InGameMessageTable.GetPropertyFromLanguage("Label_TownBattleNotStats");
		}

		Debug.Log("Town Battle Next time :" + TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds);
		// 이용권 충전
		if( TownInfo.Instance.TownBattleInfoData.town_battle_play_point >= 10 )
		{
			// Reached when the play point is 10 or more; below that the charge label is cleared
			// here, and UpdatePlayPointChargeTime can set it again later.
			_label_TownBattlePlayPointChargeTime.text = InGameMessageTable.GetPropertyFromLanguage("Label_TownBattlePlayPointMax");
		}
		else
		{
			_label_TownBattlePlayPointChargeTime.text = string.Empty;
		}
		// The gauge is full once the points reach the auto-charge maximum from UserInfo; otherwise
		// it shows the elapsed share of one charge period. The period is the PlunderTicketGiveTime
		// Note divided by 100. With Note 60000 and 150 left in the charge-time field, the fill is
		// (600 - 150) / 600 = 0.75.
		if( TownInfo.Instance.TownBattleInfoData.town_battle_play_point >= UserInfo.Instance.GetAutoChargeMaxTownBattleTicket() )
		{
			_filledSprite_PlaypointCharge.fillAmount = 1.0f;
		}
		else
		{
			GlobalTableData plunderTicketGiveTime = Table<GlobalTableData>.GetProperty( "PlunderTicketGiveTime" );
			_filledSprite_PlaypointCharge.fillAmount = ( ( ( plunderTicketGiveTime.Note / 100f ) - TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds ) / ( plunderTicketGiveTime.Note / 100f ) );
		}


		// 점령전 등급 표시
		PvPGradeTableData pvpGradeData = Table<PvPGradeTableData>.GetProperty( TownInfo.Instance.TownBattleInfoData.grade_table_id );
		// A missing grade row clears the name but leaves the previous grade sprite in place.
		if( pvpGradeData != null )
		{
			_sprite_TownBattleGrade.spriteName = pvpGradeData.PlunderIcon;
			_label_TownBattleGradeName.text = pvpGradeData.Name3;
		}
		else
		{
			_label_TownBattleGradeName.text = string.Empty;
		}

		// 보호막 setting
		if( TownInfo.Instance.TownInfoData.protective_time_seconds > 0 )
		{
			//  보호막 0초에서 최대Note.Time 까지
			_label_ProtectedShildTime.text = GameUtil.GetTimeString( TownInfo.Instance.TownInfoData.protective_time_seconds );
		}
		else
		{
			// A protection time of zero or less shows the fixed zero text instead of a formatted
			// duration.
			_label_ProtectedShildTime.text = InGameMessageTable.GetPropertyFromLanguage( "_label_ProtectedShildTimeZero" ); 
		}
	}

	/// <summary>
	/// Coroutine that redraws the ready buttons and the charge gauge once per second while the
	/// charge time is positive or -1. The do-while body runs at least once even when the value is
	/// already 0. It never lowers the value itself, so RepeatPlayTime or new server data must
	/// change it.
	/// </summary>
	IEnumerator UpdatePlayPointChargeTime()
	{
		do
		{
					
			// Both branches enable the ready buttons; the zero-or-negative branch also restores
			// the max-points text and the button captions that RepeatPlayTime overwrites with the
			// countdown.
			if( TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds > 0 )
			{
				pvpTeamReadyButtonShow( true );
			}
			else
			{
				_label_TownBattlePlayPointChargeTime.text = InGameMessageTable.GetPropertyFromLanguage("Label_TownBattlePlayPointMax");

				_staticLabel_TownBattleReady.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_TownBattleReady");
				_txtTownBattleInfoDailyList.text = InGameMessageTable.GetPropertyFromLanguage("txtTownBattleInfoDailyList");

				pvpTeamReadyButtonShow(true);
			}
			if( TownInfo.Instance.TownBattleInfoData.town_battle_play_point >= UserInfo.Instance.GetAutoChargeMaxTownBattleTicket() )
			{
				_filledSprite_PlaypointCharge.fillAmount = 1.0f;
			}
			else
			{
				GlobalTableData plunderTicketGiveTime = Table<GlobalTableData>.GetProperty( "PlunderTicketGiveTime" );
				_filledSprite_PlaypointCharge.fillAmount = ( ( ( plunderTicketGiveTime.Note / 100f ) - TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds ) / ( plunderTicketGiveTime.Note / 100f ) );
			}

			// 1회 추가 이용권이 생겼을때 타이머를 멈추고, 서버에 데이터 요청
			if( TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds == -1 )
			{
				// Resetting to 0 before sending makes the loop condition fail after this pass, so
				// each -1 signal produces one request.
				TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds = 0;
				TownInfo.Instance.Send_C2S_Town_Battle_Info();
			}

			yield return new WaitForSeconds(1.0f);
		} while (TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds > 0 || TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds == -1);
	}

	/// <summary>
	/// One countdown step. The pre-decrement writes straight into the shared TownBattleInfoData;
	/// for example, 61 becomes 60, and 60 is formatted into all three labels.
	/// </summary>
	private void RepeatPlayTime()
	{
		S2C_Town_Battle_Info townBattleInfo = TownInfo.Instance.TownBattleInfoData;
		int time = --townBattleInfo.town_battle_play_point_charge_time_seconds;

		if( time > 0 )
		{
			_label_PvpAreanaPlayLeftTime.text = GameUtil.GetTimeString( time );

			_staticLabel_TownBattleReady.text = GameUtil.GetTimeString(time);
			_txtTownBattleInfoDailyList.text = GameUtil.GetTimeString(time);
		}
		else
		{
			// At 0 or below it stores -1, the marker UpdatePlayPointChargeTime waits for to
			// request new data. It then restores the captions and cancels further Invoke calls of
			// this method by name.
			TownInfo.Instance.TownBattleInfoData.town_battle_play_point_charge_time_seconds = -1;
			_label_PvpAreanaPlayLeftTime.text = "0";

			_staticLabel_TownBattleReady.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_TownBattleReady");
			_txtTownBattleInfoDailyList.text = InGameMessageTable.GetPropertyFromLanguage("txtTownBattleInfoDailyList");

			pvpTeamReadyButtonShow(true);

			CancelInvoke( "RepeatPlayTime" );
		}
	}

	void pvpTeamReadyButtonShow( bool isReady = false)
	{
        // Both colliders and both background sprites follow isReady; calling without an argument
        // disables the buttons.
        pvpTeamReady.GetComponent<BoxCollider>().enabled = isReady;
        pvpTeamMap.GetComponent<BoxCollider>().enabled = isReady;

		if (isReady) {
			pvpTeamBtnBG.spriteName = "big_bt_rd";
			pvpTeamMapBG.spriteName = "big_bt_rd";
		} else {
			pvpTeamBtnBG.spriteName = "popup_bt_off";
			pvpTeamMapBG.spriteName = "popup_bt_off";
		}
	}

	IEnumerator UpdateSeasonEndTime()
	{
        yield break;
	}

	/// <summary>
	/// The panel is activated before UpdateInfo runs. Show also hides the rank panel if it is open
	/// and plays the account level-up effect when a QuestStagePanel instance exists.
	/// </summary>
	public void Show()
	{
		this.gameObject.SetActive( true );
		UpdateInfo();

		// TownBattle 순위가 올라와있을 경우
		if( TownBattleRankUI.Instance.gameObject.activeSelf )
			TownBattleRankUI.Instance.gameObject.SetActive( false );
		
		// 스테이지 나왔을 때
		if( QuestStagePanel.Instance != null )
		{
			AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();
		}
	}

	public void OnPressTicket()
	{
	}
	
	public void OnReleaseTicket()
	{
	}

	public void Hide()
	{
		this.gameObject.SetActive( false );
	}

	public bool IsShow()
	{
		return this.gameObject.activeSelf;
	}

	/// <summary>
	/// Delegates to the rank panel's own Show.
	/// </summary>
	public void RankShow()
	{
		TownBattleRankUI.Instance.Show();
	}
}
