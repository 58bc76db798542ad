/*
 * Fills and refreshes the arena lobby panel from PvpArenaManager's _pvpArenaInfo. Start writes the
 * localized fixed texts, and UpdateInfo copies play points, season score, honor, rank and
 * kill/death/assist, grade and reward state into labels. UpdateInfo also starts per-second timers.
 * UpdateSeasonEndTime counts down to season end or next season start. UpdatePlayPointChargeTime
 * and the repeating RepeatPlayTime drive the ticket recharge gauge and countdown. Each timer
 * decrements the shared info fields itself and asks the server for fresh info when its count runs
 * out. Show activates the GameObject before UpdateInfo, because the timers only start while it is
 * active.
 */
using UnityEngine;
using System.Collections;

public class PvpArenaInfoUI : MonoBehaviour
{
	/// <summary>
	/// Set by the first PvpArenaInfoUI to wake; later instances leave it pointing at the first one.
	/// </summary>
	public static PvpArenaInfoUI Instance = null;

	public UILabel		_staticLabel_PvpArenaEnd;
	public UILabel		_staticLabel_PvpArenaMyRank;
	public UILabel		_staticLabel_PvpArenaPlayPoint;
	public UILabel		_staticLabel_PvpArenaRank;
	public UILabel		_staticLabel_PvpArenaScore;
	public UILabel		_staticLabel_PvpArenaState;
	public UILabel		_staticLabel_PvpArenaGrade;
	public UILabel		_staticLabel_PvpteamGetReward;
	public UILabel		_staticLabel_PvpteamReady;
	public UILabel		_staticLabel_PvpteamReward;
	public UILabel		_staticLabel_PvpteamShowMyRank;

	public UILabel		_label_PvpArenaEnd;
	public UILabel		_label_PvpArenaMyRank;
	public UILabel		_label_PvpArenaPlayPoint;
	public UILabel		_label_PvpArenaScore;
	public UILabel		_label_PvpArenaState_Kill;
	public UILabel		_label_PvpArenaState_Death;
	public UILabel		_label_PvpArenaState_Assist;
	public UILabel		_label_PvpArenaPlayPointChargeTime;
	public UILabel		_label_PvpAreanaPlayLeftTimeName;
	public UILabel		_label_PvpAreanaPlayLeftTime;
	public UISprite		_image_PvpArenaMyGradeIcon;
	public UILabel		_label_PvpArenaMyGradeText;

	public UISlider _timeSlider;
	public UISlider _ticketSlider;

	public UILabel Label_PvpArenaHonor;
	public UILabel Static_Label_PvpArenaHonor;

	public UIButton _btnExplainTicket;
	public GameObject _objToolTipPosition;
	private Camera 	_mainCamera = null;

	Transform pvpTeamReady;
	UISprite pvpTeamBtnBG;

	void Awake()
	{
		if(Instance == null)
			Instance = this;

		// The ready button found by this child path and its Background sprite are cached for
		// pvpTeamReadyButtonShow, which switches its collider and sprite.
		pvpTeamReady = (transform.FindChild("Buttons/Button_PvpArenaReady")).transform;
		if(pvpTeamReady != null)
		{
			pvpTeamBtnBG = pvpTeamReady.FindChild("Background").gameObject.GetComponent<UISprite>();
		}
	}

	public UIInput inputPlayerName;
	public UILabel labelInputPlayer;
	public UILabel labelInputDefault;
	public UILabel labelSearchBtn;

	public UIButton btnGetReward;

	public UILabel _label_pvparena_kill;
	public UILabel _label_pvparena_death;

	public UISprite _Sprite_icon;

	public UILabel ShopbuttonText;
	public bool BisGemshop;
	/// <summary>
	/// The next three fields are rewritten on every tick of UpdatePlayPointChargeTime and feed
	/// _ticketSlider.
	/// </summary>
	private float playPointSeconds;
	private float pvpArenaTicketChargeTime;
	private float pointSecondsGage;
	
	void Start()
	{
		// Static Text
		ShopbuttonText.text = InGameMessageTable.GetPropertyFromLanguage("kPictureBookGetWayArea2");
		_staticLabel_PvpArenaEnd.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaEnd");
		_staticLabel_PvpArenaMyRank.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaMyRank");
		_staticLabel_PvpArenaPlayPoint.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaPlayPoint");
		_staticLabel_PvpArenaRank.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaRank");
		_staticLabel_PvpArenaScore.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaScore");
		_staticLabel_PvpArenaState.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaWinRate");
		_staticLabel_PvpteamGetReward.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaGetReward");
		_staticLabel_PvpteamReady.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaReady");
		_staticLabel_PvpteamReward.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaReward");
		_staticLabel_PvpteamShowMyRank.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaShowMyRank");
		_staticLabel_PvpArenaGrade.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_TownBattleScore");
		_label_PvpAreanaPlayLeftTimeName.text = InGameMessageTable.GetPropertyFromLanguage("MailUISlot_Expire_Label");		// 남은 시간

		Static_Label_PvpArenaHonor.text = InGameMessageTable.GetPropertyFromLanguage("ArenaHonourPoint");
		this.labelInputPlayer.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_RoleDesignated");
		this.labelInputDefault.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_EnterName");
		this.labelSearchBtn.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_Search");
		_label_pvparena_kill.text = InGameMessageTable.GetPropertyFromLanguage("PvpRankSkillCount");
		_label_pvparena_death.text = InGameMessageTable.GetPropertyFromLanguage("PvpRankDeathCount");

		// Searches every active camera for one named "UI Camera1"; if none exists the field stays
		// null and OnPressTicket shows no tooltip.
		if(_mainCamera == null)
		{
			_mainCamera = System.Array.Find<Camera>(Camera.allCameras, (Camera cam) =>
			{
				return (cam.name == "UI Camera1");
			});
		}

		//icon
		_Sprite_icon.spriteName = ItemTable.GetProperty (3007).IconID;
	}
	
	/// <summary>
	/// On returning from the background (pauseStatus false) the arena info is requested again;
	/// going into the background sends nothing.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus)
		{
			PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();
		}
	}

	/// <summary>
	/// Copies the current _pvpArenaInfo into the panel and restarts the countdown timers; called by
	/// Show and usable again whenever the info changes.
	/// </summary>
	public void UpdateInfo()
	{
		if (PvpArenaRankUI.Instance != null)
		{
			PvpArenaRankUI.Instance.SetArenaRankListMyRank(PvpArenaManager.Instance._pvpArenaInfo);
		}

		_label_PvpArenaPlayPoint.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamPlayPoint")
			, PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point);		// {0}점
		_label_PvpArenaScore.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpArenaScore")
			, (PvpArenaManager.Instance._pvpArenaInfo.cur_season_point).ToString("#,##0"));		// {0}점

		Label_PvpArenaHonor.text = string.Format( InGameMessageTable.GetPropertyFromLanguage( "Label_PvpTeamScore" ), UserInfo.Instance.UserInfoData.honor_point.ToString("#,##0") );

		if (PvpArenaManager.Instance._pvpArenaInfo.cur_season_rank > 0)
		{
			// The float cast keeps the division fractional: rank 25 of 1000 users gives 0.025 *
			// 100 = 2.5, shown as "2.50".
			float rankpercent = (PvpArenaManager.Instance._pvpArenaInfo.cur_season_rank / (float)PvpArenaManager.Instance._pvpArenaInfo.cur_season_total_user_count) * 100f;
			_label_PvpArenaMyRank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpArena_Rank")
				, PvpArenaManager.Instance._pvpArenaInfo.cur_season_rank, rankpercent.ToString("F2") );		// {0}등{1}%
			_label_PvpArenaState_Kill.text = PvpArenaManager.Instance._pvpArenaInfo.cur_season_kill.ToString();
			_label_PvpArenaState_Death.text = PvpArenaManager.Instance._pvpArenaInfo.cur_season_death.ToString();
			_label_PvpArenaState_Assist.text = PvpArenaManager.Instance._pvpArenaInfo.cur_season_assist.ToString();
		}
		else
		{
			// 랭킹에 올라가지 않은 상태
			_label_PvpArenaMyRank.text = InGameMessageTable.GetPropertyFromLanguage("Label_PvpArenaUnRanked");
			// Unranked players show zeros instead of the server's kill, death and assist values.
			_label_PvpArenaState_Kill.text = "0";
			_label_PvpArenaState_Death.text = "0";
			_label_PvpArenaState_Assist.text = "0";
		}

		// Coroutines are started by name so the matching StopCoroutine can end an earlier run
		// first; Unity cannot start a coroutine on an inactive object, hence the check.
		if (this.gameObject.activeInHierarchy)
		{
			StopCoroutine("UpdateSeasonEndTime");
			StartCoroutine("UpdateSeasonEndTime");		// 시즌 남은 시간
		}

		Debug.Log("Arena Next time : " + PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point_charge_time_seconds);

		// At 10 or more play points the label shows the max text and no recharge timers are
		// started here.
		if ((PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point) >= 10 )
		{
			_label_PvpArenaPlayPointChargeTime.text =
				InGameMessageTable.GetPropertyFromLanguage("Label_PvpArenaPlayPointMax");
		}
		else if (this.gameObject.activeInHierarchy)
		{
			StopCoroutine("UpdatePlayPointChargeTime");
			StartCoroutine("UpdatePlayPointChargeTime");
			// Cancelling before InvokeRepeating keeps repeated UpdateInfo calls from stacking
			// RepeatPlayTime, which would otherwise decrement the charge time several times per
			// second.
			CancelInvoke("RepeatPlayTime");
			InvokeRepeating("RepeatPlayTime", 1f, 1f);
		}

		PvPGradeTableData gradeData = PvpArenaManager.Instance.PvpGrade;
		// Without grade data the icon and text are blanked rather than left from a previous
		// update.
		_image_PvpArenaMyGradeIcon.spriteName = gradeData != null ? gradeData.ScuffleIcon : string.Empty;
		_label_PvpArenaMyGradeText.text = gradeData != null ? gradeData.Name2 : string.Empty;

		// The reward button follows the server's isReward flag and stays disabled when there is no
		// info object.
		btnGetReward.isEnabled = PvpArenaManager.Instance._pvpArenaInfo == null ? false : PvpArenaManager.Instance._pvpArenaInfo.isReward;
	}

	/// <summary>
	/// Greys out the reward button, for example once a reward request has been made.
	/// </summary>
	public void DisableRewardState()
	{
		btnGetReward.isEnabled = false;
	}

	/// <summary>
	/// Each second recomputes the ticket gauge as elapsed charge over total charge time. The table
	/// Note is divided by 100 to get the total. Example: a total of 1800 s with 600 s remaining
	/// gives 1200 / 1800 ≈ 0.67 on the slider.
	/// </summary>
	private IEnumerator UpdatePlayPointChargeTime()
	{

		do 
		{
			// 충전까지 남은 Time =  Total충전 Time - 서버Time
			playPointSeconds = Table<GlobalTableData>.GetProperty("PvpArenaTicketTime").Note/100f-PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point_charge_time_seconds;
			pvpArenaTicketChargeTime = Table<GlobalTableData>.GetProperty("PvpArenaTicketTime").Note/100f;
			pointSecondsGage = playPointSeconds/pvpArenaTicketChargeTime;

			_ticketSlider.value = pointSecondsGage;

			//여기가 시간 나타나는부분
			if (PvpArenaManager.Instance.IsPvpBattleTime() == true)
			{
				_label_PvpArenaPlayPointChargeTime.text = InGameMessageTable.GetPropertyFromLanguage("Label_PvpArenaPlayPointMax");
				// 대전하기 문구
				_staticLabel_PvpteamReady.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaReady");

				pvpTeamReadyButtonShow(true);
			}

			// -1 is the value RepeatPlayTime writes when the countdown expires. Here it zeroes the
			// team manager's next-charge seconds and requests fresh arena info. Because -1 fails
			// the loop condition, this request happens once before the coroutine ends.
			if(PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point_charge_time_seconds == -1){
				PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds = 0;
				PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();
			}

			yield return new WaitForSeconds(1f);

		} while ( PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point_charge_time_seconds > 0);

		yield break;
	}

	/// <summary>
	/// Called every second by InvokeRepeating and decrements the shared charge seconds in place, so
	/// the coroutine sees the same value. Example: 2 becomes 1 and shows "00:01"-style text via
	/// GameUtil. 1 becomes 0, which takes the else branch: it stores -1, shows "0", enables the
	/// ready button and stops the repeating call.
	/// </summary>
	private void RepeatPlayTime()
	{
		int chargeTime = --PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point_charge_time_seconds;

		if(chargeTime > 0)
		{
			_label_PvpAreanaPlayLeftTime.text = GameUtil.GetTimeString(chargeTime);
			_staticLabel_PvpteamReady.text = GameUtil.GetTimeString(chargeTime);
		}
		else
		{
			PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point_charge_time_seconds = -1;
			_label_PvpAreanaPlayLeftTime.text = "0";
			_staticLabel_PvpteamReady.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaReady");

			pvpTeamReadyButtonShow(true);

			CancelInvoke("RepeatPlayTime");
		}
	}

	public void Onclickshop()
	{
		if(ShopUI.Instance != null)
		{
			ShopUI.Instance.OnClickGemButton();
		}
	}

	/// <summary>
	/// isReady controls both the BoxCollider, so the button cannot be clicked when false, and the
	/// background sprite; calling with no argument disables it.
	/// </summary>
	void pvpTeamReadyButtonShow(bool isReady = false)
	{
		pvpTeamReady.GetComponent<BoxCollider>().enabled = isReady;

		if (isReady)
		{
			pvpTeamBtnBG.spriteName = "big_bt_rd";
		}
		else
		{
			pvpTeamBtnBG.spriteName = "popup_bt_off";
		}
	}

	// 시즌 시간 업데이트
	private IEnumerator UpdateSeasonEndTime()
	{
		// Each second shows the season-end countdown when it is positive, otherwise the
		// next-season-start countdown. It decrements the shown field itself. Reaching exactly zero
		// requests fresh info and ends the coroutine. The loop also ends when neither count is
		// positive.
		do
		{
			if (PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds > 0)
			{
				// 시즌의 총 시간은 7일이다.
				// cur_season_end_seconds 는 7일에서 계속 줄어듬으로 초단위로 다시 계산해서 나눠줌.
				_timeSlider.value = PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds / 604800f;

				_label_PvpArenaEnd.text = string.Format("{0} {1}"
				                                        , GameUtil.GetTimeString(PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds) 
				                                        , InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaEndMsg"));		// 종료됩니다.

				// The label is written before the decrement, so it shows the value for the current
				// second; the request fires on the tick that brings it to zero.
				PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds--;
				if (PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds == 0)
				{
					PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();		// 요청
					yield break;
				}
			}
			else if (PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds > 0)
			{
				// The gauge fills against 7200 seconds, for example 3600 seconds remaining gives
				// 0.5.
				_timeSlider.value = PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds / 7200f;

				_label_PvpArenaEnd.text = string.Format("{0} {1}"
				                                        , GameUtil.GetTimeString(PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds)
				                                        , InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpArenaStartMsg"));		// 시작됩니다.

				PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds--;
				if (PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds == 0)
				{
					PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();		// 요청
					yield break;
				}
			}

			yield return new WaitForSeconds(1f);
		} while (PvpArenaManager.Instance._pvpArenaInfo.cur_season_end_seconds > 0 || PvpArenaManager.Instance._pvpArenaInfo.next_season_start_seconds > 0);
	}

	/// <summary>
	/// Shows the ticket tooltip at the screen position of _objToolTipPosition as seen by the UI
	/// camera. Nothing is shown if the camera or CommonUI is missing or either text is empty.
	/// </summary>
	public void OnPressTicket()
	{
		if (_mainCamera != null && CommonUI.Instance != null)
		{
			string ticketTitle   = InGameMessageTable.GetPropertyFromLanguage("PvpArenaInfo_TicketName");
			string ticketExplain = InGameMessageTable.GetPropertyFromLanguage("PvpArenaInfo_TicketExplain");

			if (!string.IsNullOrEmpty(ticketTitle) && !string.IsNullOrEmpty(ticketExplain))
			{
				CommonUI.Instance.ToolTip(ticketTitle, ticketExplain, _mainCamera.name, _mainCamera.WorldToScreenPoint(_objToolTipPosition.transform.position));
			}
		}
	}

	/// <summary>
	/// Closes the tooltip through CommonUI's close action when the ticket press ends.
	/// </summary>
	public void OnReleaseTicket()
	{
		if (CommonUI.Instance != null)
		{
			CommonUI.Instance.OnClickCloseButton();
		}
	}

	/// <summary>
	/// Activation must come first, because UpdateInfo only starts its coroutines while the object
	/// is active in the hierarchy.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		UpdateInfo();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Challenges a player by name. The request is refused while an invite is accepted or awaiting
	/// acceptance. An empty name falls back to the input field, and a given name clears the field
	/// instead. The request is only sent in the None state; every other state gets the same busy
	/// message.
	/// </summary>
	public void SendBattleSomeone(string name)
	{
		// Logs the input field's text, not the name argument.
		Debug.Log("name:" + inputPlayerName.value);
		if(PvpArenaManager.Instance.PvpCheckRoomState == PvpCheckInfoState.AccepteInvite
		   || PvpArenaManager.Instance.PvpCheckRoomState == PvpCheckInfoState.WaitAccept)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_OnInvitation"));		// "도전 중이거나 도전받은 상태입니다."
			return;
		}
		if (string.IsNullOrEmpty(name))
		{
			name = inputPlayerName.value;
		}
		else
		{
			inputPlayerName.value = string.Empty;
		}
			
		Debug.Log("Someone state : " + PvpArenaManager.Instance.PvpCheckRoomState);
		if(PvpArenaManager.Instance.PvpCheckRoomState == PvpCheckInfoState.None)
		{
			PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_Someone(name);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_OnInvitation"));		// "도전 중이거나 도전받은 상태입니다."
		}
	}
}
