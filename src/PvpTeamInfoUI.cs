/*
 * Drives the team PvP info panel. Start fills the fixed labels from InGameMessageTable, and the
 * public UpdateInfo (which Show calls) redraws score, rank, win rate and grade from
 * PvpTeamManager.Instance._pvpTeamInfo, then restarts the timers. Two coroutines and one
 * InvokeRepeating tick run once a second. They count down the season end or next start and the
 * play-point recharge by decrementing the shared _pvpTeamInfo fields in place. When a countdown
 * ends, or the app resumes from pause, the panel requests fresh info with Send_C2S_PvpInfo. The
 * ready button's collider and background are found in Awake and toggled by pvpTeamReadyButtonShow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;

public class PvpTeamInfoUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance that runs Awake; a later instance does not replace it.
    /// </summary>
    public static PvpTeamInfoUI Instance = null;

    public UILabel _staticLabel_PvpTeamEnd;
    public UILabel _staticLabel_PvpTeamMyRank;
    public UILabel _staticLabel_PvpTeamPlayPoint;
    public UILabel _staticLabel_PvpTeamRank;
    public UILabel _staticLabel_PvpTeamScore;
    public UILabel _staticLabel_PvpTeamWinRate;

    public UILabel _staticLabel_PvpArenaGrade;
    public UILabel _staticLabel_PvpteamGetReward;
    public UILabel _staticLabel_PvpteamReady;
    public UILabel _staticLabel_PvpteamReward;
    public UILabel _staticLabel_PvpteamShowMyRank;


    public UILabel _label_PvpTeamEnd;
    public UILabel _label_PvpTeamMyRank;
    public UILabel _label_PvpTeamPlayPoint;
    public UILabel _label_PvpTeamScore;
    public UILabel _label_PvpTeamWinRate;

    public UILabel _label_PvpTeamPlayPointChargeTime;

    public UILabel _label_PvpAreanaPlayLeftTimeName;
    public UILabel _label_PvpAreanaPlayLeftTime;

    public UILabel Label_PvpTeamHonor;
    public UILabel Static_PvpTeamHonor;

    public UISprite _image_PvpTeamMyGradeIcon;
    public UILabel _label_PvpTeamMyGradeText;

    public UISlider _timeSlider;

    public UISlider _ticketSlider;

    public UIButton _btnExplainTicket;
    public GameObject _objToolTipPosition;
    /// <summary>
    /// Found by name in Start and used by OnPressTicket to turn the tooltip anchor into screen
    /// space; OnPressTicket does nothing while this is null.
    /// </summary>
    Camera _mainCamera;

    /// <summary>
    /// Looked up once in Awake; pvpTeamReadyButtonShow reads both, so the child path must exist for
    /// it to work.
    /// </summary>
    private Transform pvpTeamReady = null;
    private UISprite pvpTeamBtnBG = null;

    public UILabel _label_PvpTeamDescText;
    public UILabel _label_PvpTeamRecordText;

    /// <summary>
    /// Per-tick values of UpdatePlayPointChargeTime; the code here reads them only inside that
    /// coroutine.
    /// </summary>
    float playPointSeconds;
    float pvpTeamTicketChargeTime;
    float pointSecondsGage;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // The path is relative to this object; if the child is missing, pvpTeamBtnBG stays null.
        pvpTeamReady = transform.FindChild("Buttons/Button_PvpTeamReady");

        if (pvpTeamReady != null)
        {
            pvpTeamBtnBG = pvpTeamReady.FindChild("Background").GetComponent<UISprite>();
        }
    }

    void Start()
    {
        _staticLabel_PvpTeamEnd.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamEnd");
        _staticLabel_PvpTeamMyRank.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamMyRank");
        _staticLabel_PvpTeamPlayPoint.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamPlayPoint");
        _staticLabel_PvpTeamRank.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamRank");
        _staticLabel_PvpTeamScore.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamScore");
        _staticLabel_PvpTeamWinRate.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamWinRate");

        _staticLabel_PvpteamGetReward.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamGetReward");
        _staticLabel_PvpteamReady.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamReady");
        _staticLabel_PvpteamReward.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamReward");
        _staticLabel_PvpteamShowMyRank.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamShowMyRank");

        _staticLabel_PvpArenaGrade.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_TownBattleScore");

        _label_PvpAreanaPlayLeftTimeName.text = InGameMessageTable.GetPropertyFromLanguage("MailUISlot_Expire_Label");

        Static_PvpTeamHonor.text = InGameMessageTable.GetPropertyFromLanguage("TeamHonourPoint");

        _label_PvpTeamDescText.text = InGameMessageTable.GetPropertyFromLanguage("TeamBattle_RewardExplain");
        _label_PvpTeamRecordText.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamMyRank");

        // Searches the active cameras for one named exactly "UI Camera1"; Array.Find returns null
        // when none matches, which leaves the ticket tooltip disabled.
        if (_mainCamera == null)
            _mainCamera = System.Array.Find<Camera>(Camera.allCameras, (Camera cam) => { return cam.name == "UI Camera1"; });
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // The countdown fields only tick while the app runs, so on resume the server is asked for
        // fresh info instead of trusting the local values.
        if (pauseStatus == false)
        {
            PvpTeamManager.Instance.Send_C2S_PvpInfo();
        }
    }

    void OnEnable()
    {
    }

    public void UpdateInfo()
    {
        // The rank list panel is optional here and is updated only when it exists.
        if (PvpTeamRankUI.Instance != null)
        {
            PvpTeamRankUI.Instance.SetTeamRankListMyRank(PvpTeamManager.Instance._pvpTeamInfo);
        }

        // The format receives the current play points as {0} and UserInfo's auto-charge maximum as
        // {1}.
        _label_PvpTeamPlayPoint.text = string.Format(
            InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamPlayPoint"),
            PvpTeamManager.Instance._pvpTeamInfo.pvp_play_point,
            UserInfo.Instance.GetAutoChargeMaxPvpTeamTicket());


        _label_PvpTeamScore.text = string.Format(
            InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamScore"),
            PvpTeamManager.Instance._pvpTeamInfo.cur_season_point.ToString("#,##0"));

        // Honor points reuse the Label_PvpTeamScore format; "#,##0" groups thousands, so 12345
        // shows as 12,345.
        Label_PvpTeamHonor.text = string.Format(
            InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamScore"),
            UserInfo.Instance.UserInfoData.honor_point.ToString("#,##0"));

        // A rank of 0 or below counts as unranked: both labels get fixed texts and no division is
        // done.
        if (PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank > 0)
        {
            float rankPercent = 0;
			// Gives the rank's percentile among all users: rank 25 of 1000 gives 2.5, shown as
			// "2.50" by F2.
			rankPercent = (PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank / (float)PvpTeamManager.Instance._pvpTeamInfo.cur_season_total_user_count) * 100;
			_label_PvpTeamMyRank.text = string.Format(
                InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeam_Rank"),
                PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank,
                rankPercent.ToString("F2"));

            // Uses the play count as the denominator and derives losses as plays minus wins. For
            // example, 6 wins in 8 plays gives 75 and 2 losses. "#.##" drops trailing zeros, so
            // the rate shows as "75".
            if (PvpTeamManager.Instance._pvpTeamInfo.cur_season_win_count > 0)
            {
                float w_rate = (PvpTeamManager.Instance._pvpTeamInfo.cur_season_win_count / (float)PvpTeamManager.Instance._pvpTeamInfo.cur_season_play_count) * 100;
                int lose_cnt = PvpTeamManager.Instance._pvpTeamInfo.cur_season_play_count - PvpTeamManager.Instance._pvpTeamInfo.cur_season_win_count;

                _label_PvpTeamWinRate.text = string.Format(
                    InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamWinRate"),
                    w_rate.ToString("#.##"),
                    PvpTeamManager.Instance._pvpTeamInfo.cur_season_win_count.ToString("#,##0"),
                    lose_cnt.ToString("#,##0"));

            }
            else if (PvpTeamManager.Instance._pvpTeamInfo.cur_season_lose_count > 0)
            {
                // Reached only with zero wins and some losses, so l_rate is 0 and w_cnt is the
                // full play count. For example, 0 wins in 4 plays passes "0", 0 and 4 to the
                // format.
                float l_rate = (PvpTeamManager.Instance._pvpTeamInfo.cur_season_win_count / (float)PvpTeamManager.Instance._pvpTeamInfo.cur_season_play_count) * 100;
                int w_cnt = PvpTeamManager.Instance._pvpTeamInfo.cur_season_play_count - PvpTeamManager.Instance._pvpTeamInfo.cur_season_win_count;

                _label_PvpTeamWinRate.text = string.Format(
                    InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamWinRate"),
                    l_rate.ToString(),
                    PvpTeamManager.Instance._pvpTeamInfo.cur_season_win_count.ToString("#,##0"),
                    w_cnt.ToString("#,##0"));

            }
            else
            {
                // With no wins and no losses, a fixed no-stats text replaces the rate.
                _label_PvpTeamWinRate.text = InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamNotStats");
            }
        }
        else
        {
            _label_PvpTeamMyRank.text = InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamUnRanked");
            _label_PvpTeamWinRate.text = InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamNotStats");
        }

        // Stopping by name before starting keeps a single copy of each loop when UpdateInfo runs
        // again; the string form of StopCoroutine only stops coroutines started with the string
        // form.
        StopCoroutine("UpdateSeasonEndTime");
        StartCoroutine("UpdateSeasonEndTime");

        StopCoroutine("UpdatePlayPointChargeTime");
        StartCoroutine("UpdatePlayPointChargeTime");

        // The same reset applies to the per-second recharge tick, which is scheduled again only
        // while seconds remain and first fires one second later.
        CancelInvoke("RepeatPlayTime");
        if (PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds > 0)
        {
            InvokeRepeating("RepeatPlayTime", 1f, 1f);
        }

        Debug.Log("Team Next time : " + PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds);

        // At 10 or more points the max text is shown; below that, this label keeps whatever was
        // last written to it.
        if (PvpTeamManager.Instance._pvpTeamInfo.pvp_play_point >= 10)
        {
            _label_PvpTeamPlayPointChargeTime.text = InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamPlayPointMax");
        }
        // Matches the season rank against TeamBattleMinPoint..TeamBattleMaxPoint, inclusive;
        // Array.Find returns the first row in table order whose range contains it.
        int myrank = PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank;

        PvPGradeTableData _PvpTeamNowGrade = Array.Find<PvPGradeTableData>(Table<PvPGradeTableData>.DataList, (info) =>
        {
            return myrank >= info.TeamBattleMinPoint && myrank <= info.TeamBattleMaxPoint;
        });

        if (_PvpTeamNowGrade != null)
        {
            _image_PvpTeamMyGradeIcon.spriteName = _PvpTeamNowGrade.TeamBattleIcon;
            _label_PvpTeamMyGradeText.text = _PvpTeamNowGrade.name;
        }
        else
        {
            // When no range contains the rank, the panel falls back to row 1001 and uses its
            // ScuffleIcon and Name.
            _image_PvpTeamMyGradeIcon.spriteName = Table<PvPGradeTableData>.GetProperty(1001).ScuffleIcon;
            _label_PvpTeamMyGradeText.text = Table<PvPGradeTableData>.GetProperty(1001).Name;
        }
    }

    /// <summary>
    /// Fills the recharge gauge with the fraction of the recharge period already elapsed,
    /// recomputed each second from the shared countdown that RepeatPlayTime decrements.
    /// </summary>
    IEnumerator UpdatePlayPointChargeTime()
    {
        do
        {
            // Note divided by 100 gives the period in seconds. A Note of 180000 gives 1800
            // seconds, and with 450 seconds left, 1350/1800 puts the slider at 0.75.
            playPointSeconds = (float)(Table<GlobalTableData>.GetProperty("PvpArenaTicketTime").Note) / 100 - (PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds);
            pvpTeamTicketChargeTime = (float)(Table<GlobalTableData>.GetProperty("PvpArenaTicketTime").Note)/100;
            pointSecondsGage = playPointSeconds / pvpTeamTicketChargeTime;

            _ticketSlider.value = pointSecondsGage;

            if (PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds > 0)
            {
                _label_PvpAreanaPlayLeftTime.text = GameUtil.GetTimeString(PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds);

                // Both branches enable the ready button, so it stays clickable whether or not a
                // recharge is pending.
                pvpTeamReadyButtonShow(true);
            }
            else
            {
                _label_PvpTeamPlayPointChargeTime.text = InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamPlayPointMax");
                _staticLabel_PvpteamReady.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamReady");
                pvpTeamReadyButtonShow(true);
            }

            // -1 is what RepeatPlayTime writes when its countdown ends. Resetting it to 0 before
            // the request means only one request is sent, and the loop condition then ends the
            // loop.
            if (PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds == -1)
            {
                PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds = 0;
                PvpTeamManager.Instance.Send_C2S_PvpInfo();
            }

            yield return new WaitForSeconds(1f);
        }
        while (PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds > 0 || PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds == -1);
    }

    /// <summary>
    /// Runs each second: decrements the shared recharge seconds in place and shows the result. With
    /// 1 second left the decrement yields 0, which takes the else branch.
    /// </summary>
    void RepeatPlayTime()
    {
        int _sec = 0;
        _sec = (PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds) -= 1;

        if (_sec > 0)
        {
            _label_PvpAreanaPlayLeftTime.text = GameUtil.GetTimeString(_sec);
            _staticLabel_PvpteamReady.text = GameUtil.GetTimeString(_sec);
        }
        else
        {
            // -1 hands off to UpdatePlayPointChargeTime, which turns it into one info request;
            // CancelInvoke then stops this tick.
            PvpTeamManager.Instance._pvpTeamInfo.next_charge_pvp_play_point_seconds = -1;
            _staticLabel_PvpteamReady.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamReady");
            _label_PvpAreanaPlayLeftTime.text = "0";
            pvpTeamReadyButtonShow(true);
            CancelInvoke("RepeatPlayTime");
        }
    }

    /// <summary>
    /// Toggles clickability through the BoxCollider and swaps the background sprite; the default of
    /// false disables the button.
    /// </summary>
    void pvpTeamReadyButtonShow(bool isReady = false)
    {
        pvpTeamReady.GetComponent<BoxCollider>().enabled = isReady;

        if (isReady == true)
        {
            pvpTeamBtnBG.spriteName = "big_bt_rd";
        }
        else
        {
            pvpTeamBtnBG.spriteName = "popup_bt_off";
        }
    }

    /// <summary>
    /// While the season runs, this counts cur_season_end_seconds down by one each second; otherwise
    /// it counts next_season_start_seconds down, writing into the shared info each time.
    /// </summary>
    IEnumerator UpdateSeasonEndTime()
    {
        do
        {
            if (PvpTeamManager.Instance._pvpTeamInfo.cur_season_end_seconds > 0)
            {
                // The slider fraction is the remaining seconds over 604800, so 302400 seconds left
                // gives 0.5.
                _timeSlider.value = PvpTeamManager.Instance._pvpTeamInfo.cur_season_end_seconds / (float)(604800);
                _label_PvpTeamEnd.text = String.Format("{0} {1}", GameUtil.GetTimeString(PvpTeamManager.Instance._pvpTeamInfo.cur_season_end_seconds), InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpEndMsg"));

                // Decrementing after drawing means the label shows the value from before this
                // tick. Reaching 0 requests fresh info and leaves the loop at once, without
                // waiting another second.
                PvpTeamManager.Instance._pvpTeamInfo.cur_season_end_seconds -= 1;

                if (PvpTeamManager.Instance._pvpTeamInfo.cur_season_end_seconds == 0)
                {
                    PvpTeamManager.Instance.Send_C2S_PvpInfo();
                    break;
                }
            }
            else
            {
                if (PvpTeamManager.Instance._pvpTeamInfo.next_season_start_seconds > 0)
                {
                    // Before a season starts, the gauge uses 7200 as its full span, so 3600
                    // seconds left gives 0.5.
                    _timeSlider.value = PvpTeamManager.Instance._pvpTeamInfo.next_season_start_seconds / (float)(7200);
                    _label_PvpTeamEnd.text = String.Format("{0} {1}", GameUtil.GetTimeString(PvpTeamManager.Instance._pvpTeamInfo.next_season_start_seconds), InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpStartMsg"));

                    PvpTeamManager.Instance._pvpTeamInfo.next_season_start_seconds -= 1;
                    
                    if (PvpTeamManager.Instance._pvpTeamInfo.next_season_start_seconds == 0)
                    {
                        PvpTeamManager.Instance.Send_C2S_PvpInfo();
                        break;
                    }
                }
            }

            // The loop ends once both counters are 0 or below, including when the info holds
            // neither countdown.
            yield return new WaitForSeconds(1f);
        } while (PvpTeamManager.Instance._pvpTeamInfo.cur_season_end_seconds > 0 || PvpTeamManager.Instance._pvpTeamInfo.next_season_start_seconds > 0);

    }

    /// <summary>
    /// The tooltip shows only when the camera and CommonUI exist and both texts are non-empty; the
    /// anchor's world position is converted to screen coordinates through the found UI camera.
    /// </summary>
    public void OnPressTicket()
    {
        if (_mainCamera != null && CommonUI.Instance != null)
        {
            string title = InGameMessageTable.GetPropertyFromLanguage("PvpTeam_TicketName");
            string description = InGameMessageTable.GetPropertyFromLanguage("PvpTeam_TicketExplain");

            if (!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(description))
            {
                CommonUI.Instance.ToolTip(title, description, _mainCamera.name, _mainCamera.WorldToScreenPoint(_objToolTipPosition.transform.position));
            }
        }
    }

    /// <summary>
    /// Closes the tooltip opened by OnPressTicket through CommonUI's close-button handler.
    /// </summary>
    public void OnReleaseTicket()
    {
        if (CommonUI.Instance != null)
        {
            CommonUI.Instance.OnClickCloseButton();
        }
    }

    /// <summary>
    /// Activating first matters because Unity does not start coroutines on an inactive object. The
    /// redraw uses the cached info, and the request that follows fetches newer values.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);

        UpdateInfo();
        PvpTeamManager.Instance.Send_C2S_PvpInfo();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivating this object also stops its coroutines; Show starts them again. The record panel
    /// opens on the all-rank view, and the top bar is switched to the record state.
    /// </summary>
    public void OnClickTeamRecord()
    {
        Hide();
        PvpTeamRankUI.Instance.Hide();
        TopInfoUI.Instance.Hide();
        PvpTeamRecordUI.Instance.Show();
        PvpTeamRecordUI.Instance.OnClickAllRank();
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kPvpTeamRecord);
    }
}
