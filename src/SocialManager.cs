/*
 * Connects the game to Unity's Social API for leaderboards and achievements, as a singleton kept
 * across scene loads. Each entry point starts a coroutine that first runs SocialLogin when the
 * user is not logged in or authenticated, polling _isLogin and _loginFailed every 0.1 s and
 * stopping on failure. After sign-in, the coroutine reports scores or achievement progress and
 * opens the platform's UI, with ConnectUI shown during the waits.
 */
using UnityEngine;
using System;
using System.Collections;

public class SocialManager : MonoBehaviour
{
    public static SocialManager Instance;

    bool _isActive = false;
    bool _isLogin = false;
    bool _loginFailed = false;

    void Awake()
    {
        // Each Awake overwrites the instance, and OnDestroy clears it.
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void SetActive()
    {
        if (false == _isActive)
        {
            _isActive = true;
        }
    }
    
    public void ShowLearderboard()
    {
        StopCoroutine(ProceessLeaderboard());
        StartCoroutine(ProceessLeaderboard());
    
    }
    /// <summary>
    /// Each flag is raised by its report's callback, and ProceessLeaderboard clears all three
    /// before reporting.
    /// </summary>
    bool lvMax = false;
    bool tameBattleRank = false;
    bool arenaRank = false;

    void SetLeaderboardLevel()
    {
        NativeDebug.LogError("LeaderBoard_Lv_Max : " + Table<GlobalTableData>.GetProperty("LeaderBoard_Lv_Max").StringNote);
        // Reports the account level. The leaderboard ID is the StringNote of the
        // "LeaderBoard_Lv_Max" global table entry, as with the other two reports.
        Social.ReportScore(UserInfo.Instance.UserInfoData.accountInfo.level, Table<GlobalTableData>.GetProperty("LeaderBoard_Lv_Max").StringNote, (bool success) =>
        {
            // Success or failure both raise the flag, so ProceessLeaderboard stops waiting once
            // every report has answered.
            lvMax = true;
        });
    }
    void SetLeaderboardTeamBattle()//테미배틀
    {
        NativeDebug.LogError("LeaderBoard_TeamBattle_Rank : " + Table<GlobalTableData>.GetProperty("LeaderBoard_TeamBattle_Rank").StringNote);
        // Reports the current team-battle season rank.
        Social.ReportScore(PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank, Table<GlobalTableData>.GetProperty("LeaderBoard_TeamBattle_Rank").StringNote, (bool success) =>
        {
            tameBattleRank = true;
        });
    }
    void SetLeaderboardArena()
    {
        NativeDebug.LogError("LeaderBoard_Arena_Rank : " + Table<GlobalTableData>.GetProperty("LeaderBoard_Arena_Rank").StringNote);
        // Reports the current arena season rank.
        Social.ReportScore(PvpArenaManager.Instance._pvpArenaInfo.cur_season_rank, Table<GlobalTableData>.GetProperty("LeaderBoard_Arena_Rank").StringNote, (bool success) =>
        {
            arenaRank = true;
        });
    }

    /// <summary>
    /// Signs in if needed, reports all three scores, waits until every report has answered, then opens
    /// the leaderboard UI.
    /// </summary>
    public IEnumerator ProceessLeaderboard()
    {
        if (false == _isLogin || null == Social.localUser || false == Social.localUser.authenticated)
        {
            StartCoroutine(SocialLogin());
            // Waits without a timeout until sign-in succeeds or fails; a failed sign-in ends this run.
            while (false == _isLogin && false == _loginFailed) 
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (false == _isLogin)
            {
                yield break;
            }
        }
        // The flags are reset after sign-in, just before the reports, so callbacks from an earlier
        // run cannot satisfy this wait.
        ConnectUI.Instance.Show();
        lvMax = false;
        tameBattleRank = false;
        arenaRank = false;
        SetLeaderboardLevel();
        SetLeaderboardTeamBattle();
        SetLeaderboardArena();
        // Waits until all three reports have answered, whether or not they succeeded.
        while ((lvMax == false || tameBattleRank == false || arenaRank == false))
        {
            yield return new WaitForSeconds(0.1f);
        }
        ConnectUI.Instance.Hide();
        Social.ShowLeaderboardUI();
    }

    public void ShowAchievement()
    {
        StopCoroutine(ProceessAchievement());
        StartCoroutine(ProceessAchievement());
    }

    /// <summary>
    /// Reports 100 for each achievement that has data, a store ID other than "0" and a count at or
    /// above its condition count. Each report runs in its own coroutine, so the UI opens without
    /// waiting for them.
    /// </summary>
    public IEnumerator ProceessAchievement()
    {
        if (false == _isLogin || null == Social.localUser || false == Social.localUser.authenticated)
        {
            StartCoroutine(SocialLogin());
            while (false == _isLogin && false == _loginFailed)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (false == _isLogin)
            {
                yield break;
            }
        }
        ConnectUI.Instance.Show();
        for (int i = 0; i < AchieveStorage.Instance.InfoList.Count; i++)
        {
            if(AchieveStorage.Instance.InfoList[i].Data != null)
            {
                if (!AchieveStorage.Instance.InfoList[i].Data.StoreAchievementID.Equals("0"))
                {
                    if (AchieveStorage.Instance.InfoList[i].count >= AchieveStorage.Instance.InfoList[i].Data.ConditionCount)
                    {
                        AchievementFinish(AchieveStorage.Instance.InfoList[i].Data.StoreAchievementID, 100);
                    }
                }
            }
        }
        ConnectUI.Instance.Hide();
        Social.ShowAchievementsUI();
    }

    public void AchievementFinish(string id, double progress)
    {
        StartCoroutine(ProcessAchievementFinish(id, progress));
    }

    /// <summary>
    /// Signs in first if needed, like the other entry points, and stops without reporting if
    /// sign-in fails.
    /// </summary>
    IEnumerator ProcessAchievementFinish(string id, double progress)
    {
        if (false == _isLogin || null == Social.localUser || false == Social.localUser.authenticated)
        {
            StartCoroutine(SocialLogin());
            while (false == _isLogin && false == _loginFailed)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (false == _isLogin)
            {
                yield break;
            }
        }
        NativeDebug.LogError(string.Format("Google Achievement Finish ID: {0}", id));
        Social.ReportProgress(id, 100, (bool success) =>
        {
            if (success == true)
            {
            }
            else
            {
            }
        });
    }

    /// <summary>
    /// Callback for the achievement load that follows a successful sign-in; it only logs.
    /// </summary>
    void OnLoadAchievements(UnityEngine.SocialPlatforms.IAchievement[] achievements)
    {
        NativeDebug.LogError("OnLoadAchievements");
    }

    /// <summary>
    /// Clears _isLogin first, so any waiting coroutine pauses until this new Authenticate call
    /// succeeds or fails.
    /// </summary>
    public IEnumerator SocialLogin()
    {
        _isLogin = false;
        _loginFailed = false;
        ConnectUI.Instance.Show();
        if (false == _isLogin)
        {
            SetActive();
            Social.localUser.Authenticate((bool success) =>
            {
                if (success == true)
                {
                    _isLogin = true;
                    Social.LoadAchievements(OnLoadAchievements);
                    ConnectUI.Instance.Hide();
                }
                else
                {
                    //  로그인 실패
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SocialAccountLoginFail"));
                    _loginFailed = true;
                    ConnectUI.Instance.Hide();
                }
            });
        }

        // Callers start this coroutine without yielding on it and poll the same flags themselves.
        while (false == _isLogin && false == _loginFailed)
        {
            yield return new WaitForSeconds(0.1f);
        }
    }

}
