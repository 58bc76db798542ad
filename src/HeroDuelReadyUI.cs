/*
 * Drives the hero duel ready screen: fixed texts from the message table, one badge per division,
 * the ranking list, and buttons for rewards, team setup and entering a fight. Show refreshes the
 * badges from the manager's current division and the account level, then rebuilds the ranking.
 * Entering a fight passes through CheckOpenTime and CheckHeroCount before the start request goes
 * to the manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDuelReadyUI : MonoBehaviour {

    public UILabel staticLabel_RankTitle;
    public UILabel staticLabel_ExplainTitle;
    public UILabel staticLabel_ExplainText;
    public UILabel staticLabel_Reward;
    public UILabel staticLabel_TeamAdjust;
    public UILabel staticLabel_EnterGame;

    public HeroDuelDivision[] divisions;
    public HeroDuelRankList rankListUI;

    public string[] openTimes = {"HeroDuelOpenTime1", "HeroDuelOpenTime2", "HeroDuelOpenTime3" };
    public List<string> OpenTimeList = new List<string>();

    // Use this for initialization
    void Start () {
        Initilization();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    #region Ui Function
    public void Show() {
        gameObject.SetActive(true);
        SetupDivision();
        SetupRankList();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void Initilization() {
        staticLabel_RankTitle.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_DivisionRank");
        staticLabel_ExplainTitle.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_Explain");
        staticLabel_ExplainText.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_RuleTxt");
        staticLabel_Reward.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_Reward");
        staticLabel_TeamAdjust.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_TeamAdjust");
        staticLabel_EnterGame.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_GoFight");
    }
    /// <summary>
    /// Badges below the current division are marked down, the one equal to it is marked current,
    /// and higher ones are locked or unlocked by account level. With division value 2, badges 0 and
    /// 1 are down, 2 is current, and 3 onward depend on level. Nothing is set when the division is
    /// kNone or there are no badges.
    /// </summary>
    private void SetupDivision() {
        if (HeroDuelUIManager.Instance.cur_Division != DivisionType.kNone && divisions.Length != 0) {
            for (int i = 0; i < divisions.Length; i++) {
                if (i < (int)HeroDuelUIManager.Instance.cur_Division) { //하위승급
                    divisions[i].Setup(i ,DivisionState.kDown);
                }
                else if (i == (int)HeroDuelUIManager.Instance.cur_Division) { //현재 승급
                    divisions[i].Setup(i, DivisionState.kCurrent);
                }
                else { //미승급
                    // Locked while the account level is below the Note of the global entry named
                    // by DivisionUnlockLevels[i].
                    if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty(HeroDuelUIManager.Instance.DivisionUnlockLevels[i]).Note) {
                        divisions[i].Setup(i, DivisionState.kLock);
                    }
                    else {
                        divisions[i].Setup(i, DivisionState.kUnlock);
                    }
                }
            }
        }
    }
    private void SetupRankList() {
        rankListUI.Setup();
    }
    #endregion

    #region Button Click Functions
    public void OnClickReward() {
        Hide();
        HeroDuelUIManager.Instance.heroDuelRewardList.Show();
    }

    public void OnClickTeamAdjust() {
        Hide();
        HeroUIManager.Instance.isFromHeroDuel = true;
        TownLobbyUI.Instance.OnClickHeroManagement();
    }

    /// <summary>
    /// Checks run in order, open time and then the team; only a failed team check shows a message.
    /// </summary>
    public void OnClickEnterGame() {
        if (!CheckOpenTime()) //여는 시간 체크
            return;

        if (!CheckHeroCount()) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroDuel_Insufficiency"));
            return;
        }

        HeroDuelUIManager.Instance.Send_HeroDuelStart();
    }

    /// <summary>
    /// Always passes.
    /// </summary>
    private bool CheckOpenTime() {
        return true;
    }

    /// <summary>
    /// Returns true only when the team fits the current division. The first party needs at least
    /// three non-zero ids, and kNone always fails. Each division past kThree adds one more
    /// placement that must have no 0 entry, in the order attribute, leather, elixir, mine, smith,
    /// and checking stops at the current division. At kSeven, for example, attribute and leather
    /// are checked but elixir is not. A division not named in the chain runs every check and then
    /// fails.
    /// </summary>
    private bool CheckHeroCount() {
        if (System.Array.FindAll(HeroInven.Instance.HeroInvenData.party[0], uid => uid != 0).Length <= 2)  //히어로 최소 3명
            return false;

        if (HeroDuelUIManager.Instance.cur_Division == DivisionType.kNone)
            return false;
        else if (HeroDuelUIManager.Instance.cur_Division == DivisionType.kThree) {
            return true;
        }

        foreach (int i in HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kAttribute)) {
            if (i == 0) return false;
        }
        if (HeroDuelUIManager.Instance.cur_Division == DivisionType.kFive) {
            return true;
        }

        foreach (int i in HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kLeather)) {
            if (i == 0) return false;
        }
        if (HeroDuelUIManager.Instance.cur_Division == DivisionType.kSeven) {
            return true;
        }

        foreach (int i in HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kElixir)) {
            if (i == 0) return false;
        }
        if (HeroDuelUIManager.Instance.cur_Division == DivisionType.kNine) {
            return true;
        }

        foreach (int i in HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kMine)) {
            if (i == 0) return false;
        }
        if (HeroDuelUIManager.Instance.cur_Division == DivisionType.kEleven) {
            return true;
        }

        foreach (int i in HeroInven.Instance.GetPlaceHerosFromType(HeroInven.PlacementEnum.kSmith)) {
            if (i == 0) return false;
        }
        if (HeroDuelUIManager.Instance.cur_Division == DivisionType.kThirteen) {
            return true;
        }

        return false;
    }
    #endregion
    
}
