/*
 * Shows the end-of-match screen for several PvP modes: team matches, knight duels, resource-ore
 * attacks, guild war and a plain attack result. Each public Show method reads the outcome from
 * PvpTeamManager.Instance._isWin, fills labels from InGameMessageTable text and
 * Table<GlobalTableData> values, hides the panels that do not apply, and activates this object. It
 * then starts a coroutine by name that waits one or two seconds before revealing the final panel.
 * Show, ShowKnight and ShowGuildWar share the ShowAni coroutine, ShowRes uses ShowAniRes, and
 * ShowAttackResult uses the Show coroutine. The button handlers leave the screen by hiding
 * PvpTeamUI and asking TownInfo to load a town scene chosen from TopInfoUI and PvpTeamUI state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpTeamResultUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake. Later instances leave it unchanged but still deactivate
    /// themselves in Awake.
    /// </summary>
    public static PvpTeamResultUI Instance;
    /// <summary>
    /// Animated headline panels. The win one is also used for a draw, in Show, ShowKnight and the
    /// ShowAni coroutine.
    /// </summary>
    public GameObject _pvpTeamResultAniPanel_Win;
    public GameObject _pvpTeamResultAniPanel_Defeat;
    public UISprite _pvpTeamResultAniSprite;
    /// <summary>
    /// Final team result panels. Every team-style entry method hides both, and ShowAni turns one on
    /// after its delay.
    /// </summary>
    public GameObject _pvpTeamResultPanelWin;
    /// <summary>
    /// Resource-ore result panels. ShowRes and Hide switch both off, and ShowAniRes turns one on.
    /// </summary>
    public GameObject _pvpResResultPanelWin;
    public GameObject _pvpTeamResultPanelDefeat;
    public GameObject _pvpResResultPanelDefeat;

    /// <summary>
    /// Attack result panels. Only the Show coroutine turns these on; every other entry method
    /// switches both off.
    /// </summary>
    public GameObject _attackWinPanel;
    public GameObject _attackDefatPanel;

    public Animation _pvpTeamResultAni_Win;
    public Animation _pvpTeamResultAni_Defeat;
    public Animation _pvpTeamResultAni_Draw;

    public UILabel _staticLabel_PvpTeamResulCurScore;
    public UILabel _staticLabel_PvpTeamResulGetScore;
    public UILabel _staticLabel_PvpTeamResulScore;
    public UILabel _staticLabel_PvpTeamResultTitle;
    //资源战部分
    public UILabel _staticLabel_PvpResVictoryTitle;
    public UILabel _staticLabel_PvpResDefeatTitle;
    public UILabel _staticLabel_PvpResVictoryok;
    public UILabel _staticLabel_PvpResDefeatok;

    public UILabel _staticLabel_PvpTeamResulCurScore_Defeat;
    public UILabel _staticLabel_PvpTeamResulGetScore_Defeat;
    public UILabel _staticLabel_PvpTeamResulScore_Defeat;
    public UILabel _staticLabel_PvpTeamResultTitle_Defeat;

    public UILabel _staticLabel_PvpTeamUI_Ok;
    public UILabel _staticLabel_PvpTeamUI_OtherPlayerInfoView;
    public UILabel _staticLabel_PvpTeamUI_Replay;
    public UISprite _resultSprite;
    public UILabel _label_PvpTeamResulCurScore_Win;
    public UILabel _label_PvpTeamResulGetScore_Win;
    public UILabel _label_PvpTeamResulCurScore_Lose;
    public UILabel _label_PvpTeamResulGetScore_Lose;
    public UILabel _staticLabel_PvpTeamUIDefeat_Ok;
    public UILabel _staticLabel_PvpTeamResultHonor;
    public UILabel _label_PvpTeamResultGetHonor;

    public UILabel Static_Label_PvpWinTeamHonor;
    public UILabel Label_PvpWinTeamHonor;
    public UILabel Static_Label_PvpDefeatTeamHonor;
    public UILabel Label_PvpDefeatTeamHonor;
    public UILabel Static_Label_PvpResDefeat;
    public UILabel Static_Label_PvpResVictory;
    public UISprite Static_sprite_PvpResDefeat;
    public UISprite Static_sprite_PvpResVictory;

    /// <summary>
    /// Tip popup shown by ShowAni only on a defeat.
    /// </summary>
    public AdvQuestTipUI _result_Tip_UI;
    public UILabel Lbl_Knight;
    public UILabel Lbl_KnightGrade;
    public UILabel Lbl_KnightTips1;
    public UILabel Lbl_KnightTips2;
    public UILabel Lbl_KnightTips3;

    public UISprite Sprite_KnightGrade;


    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // Deactivating here keeps the screen hidden until an entry method calls SetActive(true).
        // Start therefore first runs after that activation, once the outcome labels are already
        // written. The labels Start fills and the labels the entry methods fill have no member in
        // common, so the late Start overwrites no result.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Fills the fixed captions once. Several keys are reused so the win, defeat and resource
    /// copies of a caption read the same.
    /// </summary>
    void Start()
    {
        _staticLabel_PvpTeamResulCurScore.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamResulCurScore");
        _staticLabel_PvpTeamResulGetScore.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamResulGetScore");
        _staticLabel_PvpTeamResulScore.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamResulScore");
        _staticLabel_PvpTeamUI_Ok.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Ok");
        _staticLabel_PvpTeamUI_OtherPlayerInfoView.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_OtherPlayerInfoView");
        _staticLabel_PvpTeamUI_Replay.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Replay");

        _staticLabel_PvpTeamResulCurScore_Defeat.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamResulCurScore");
        _staticLabel_PvpTeamResulGetScore_Defeat.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamResulGetScore");
        _staticLabel_PvpTeamResultHonor.text = InGameMessageTable.GetPropertyFromLanguage("Heart");
       
        _staticLabel_PvpTeamUIDefeat_Ok.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Ok");
        
        Static_Label_PvpWinTeamHonor.text = InGameMessageTable.GetPropertyFromLanguage("GetTeamHonourPoint");
        Static_Label_PvpDefeatTeamHonor.text = InGameMessageTable.GetPropertyFromLanguage("GetTeamHonourPoint");
		
		_staticLabel_PvpResVictoryTitle.text = InGameMessageTable.GetPropertyFromLanguage("ResOreAttackResult");
		_staticLabel_PvpResDefeatTitle.text = InGameMessageTable.GetPropertyFromLanguage("ResOreAttackResult");
		
		_staticLabel_PvpResVictoryok.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Ok");
		_staticLabel_PvpResDefeatok.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Ok");

        Lbl_KnightTips1.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip1");
        Lbl_KnightTips2.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip2");
        Lbl_KnightTips3.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip3");

    }

    /// <summary>
    /// Result screen for a plain attack. It always shows the attack win or defeat panel rather than
    /// the team result panels.
    /// </summary>
    public void ShowAttackResult()
    {


        // Every branch hides the defeat animation panel, the win result panel and both attack
        // panels, so the coroutine starts from a state where none of them is visible. The defeat
        // result panel is hidden again below for every outcome.
        switch (PvpTeamManager.Instance._isWin)
        {
            case PvpTeamIsWin.kWin:
                _pvpTeamResultAniPanel_Defeat.SetActive(false);
                _pvpTeamResultPanelWin.SetActive(false);
                _attackDefatPanel.SetActive(false);
                _attackWinPanel.SetActive(false);
                break;
            case PvpTeamIsWin.kLose:
                _pvpTeamResultAniPanel_Defeat.SetActive(false);
                _pvpTeamResultPanelDefeat.SetActive(false);
                _pvpTeamResultPanelWin.SetActive(false);
                _attackWinPanel.SetActive(false);
                _attackDefatPanel.SetActive(false);
                break;
            default:
                _pvpTeamResultAniPanel_Defeat.SetActive(false);
                _pvpTeamResultPanelWin.SetActive(false);

                _attackDefatPanel.SetActive(false);
                _attackWinPanel.SetActive(false);
                break;
        }

        gameObject.SetActive(true);
        _pvpTeamResultPanelWin.SetActive(false);
        _pvpTeamResultPanelDefeat.SetActive(false);
        // Starting by name passes the outcome as the single argument to the IEnumerator Show
        // coroutine.
        StartCoroutine("Show", PvpTeamManager.Instance._isWin);
    }
    /// <summary>
    /// A draw is treated like a win. Outcomes other than win, draw and lose make this coroutine do
    /// nothing. The two-second waits use scaled game time. If Hide deactivates the object during
    /// the wait, Unity stops the coroutine and the attack panel never appears.
    /// </summary>
    IEnumerator Show(PvpTeamIsWin isWin)
    {
 
        if (isWin == PvpTeamIsWin.kWin || isWin == PvpTeamIsWin.kDraw)
        {
            _pvpTeamResultAni_Win.gameObject.SetActive(false);
            yield return new WaitForSeconds(2);
            _attackWinPanel.SetActive(true);

            // GetComponentInChildren also checks the panel itself first. It plays the first
            // Animation found, and a panel with none throws here.
            _attackWinPanel.GetComponentInChildren<Animation>().Play();
        }
        else if (isWin == PvpTeamIsWin.kLose)
        {
            _pvpTeamResultAni_Win.gameObject.SetActive(false);
            yield return new WaitForSeconds(2);
            _attackDefatPanel.SetActive(true);

            _attackDefatPanel.GetComponentInChildren<Animation>().Play();

        }
    }
    /// <summary>
    /// Team match result. The outcome picks the animation panel, the score and honor values, and
    /// the labels to fill. ShowAni then reveals the matching result panel.
    /// </summary>
    public void Show()
    {
 
        // get_score starts as the win reward and is replaced in the lose and draw branches.
        // cur_score is the point total reported in _pvpTeamEnd. For example, get_score 5 with "D2"
        // gives "05", and cur_score 12345 with "#,##0" gives "12,345".
        int get_score = Table<GlobalTableData>.GetProperty("TeamMatchWinPoint").Note;
        int cur_score = PvpTeamManager.Instance._pvpTeamEnd.current_point;

        // The collected-item popup opens only for a positive count. Zero or a negative count skips
        // it.
        if(PvpTeamManager.Instance._pvpTeamEnd.eventGartherItemCount > 0)
        {
            GetCollectItemUI.Instance.Show(EventGatherType.kPvpTeam, PvpTeamManager.Instance._pvpTeamEnd.eventGartherItemCount);
        }
        if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kWin)
        {
            _pvpTeamResultAniPanel_Win.SetActive(true);
            _pvpTeamResultAni_Win.Play("appear");
            _pvpTeamResultAniPanel_Defeat.SetActive(false);

            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);

            _label_PvpTeamResulGetScore_Win.text = string.Format("{0} {1}", get_score.ToString("D2"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulGetScore"));
            _label_PvpTeamResulCurScore_Win.text = string.Format("{0} {1}", cur_score.ToString("#,##0"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulCurScore"));
            // Two different table values are involved in a win. The heart label shows
            // TeamMatchHonor, while honor_point and Label_PvpWinTeamHonor use TeamWinGetIntegral.
            _label_PvpTeamResultGetHonor.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PvpGetHeart"), Table<GlobalTableData>.GetProperty("TeamMatchHonor").Note);
            // The bonus is added to the local user data, not only displayed. Each call of Show
            // adds it again, and the lose and draw branches do the same with their own table
            // values.
            UserInfo.Instance.UserInfoData.honor_point += Table<GlobalTableData>.GetProperty("TeamWinGetIntegral").Note;
			
			Label_PvpWinTeamHonor.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamScore"),Table<GlobalTableData>.GetProperty("TeamWinGetIntegral").Note.ToString("#,##0") );
          	_staticLabel_PvpTeamResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamResultTitle");

        }
        else if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kLose)
        {
            _pvpTeamResultAniPanel_Win.SetActive(false);
            _pvpTeamResultAniPanel_Defeat.SetActive(true);
            _pvpTeamResultAni_Defeat.Play("appear");
            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);

            get_score = Table<GlobalTableData>.GetProperty("TeamMatchLosePoint").Note;

            _label_PvpTeamResulGetScore_Lose.text = string.Format("{0} {1}", get_score.ToString("D2"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulGetScore"));
            _label_PvpTeamResulCurScore_Lose.text = string.Format("{0} {1}", cur_score.ToString("#,##0"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulCurScore"));

            // These children are found by path under this object. If the hierarchy is renamed,
            // Find returns null and GetComponent throws a NullReferenceException. The same four
            // paths are used in ShowKnight and ShowGuildWar.
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/labelShortCut").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ComeAndGo");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconLobby/labelLobby").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ThisIsMyHome");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconShop/labelShop").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Shop");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconHero/labelHero").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_Lobby_Hero");
            UserInfo.Instance.UserInfoData.honor_point += Table<GlobalTableData>.GetProperty("TeamDefeatGetIntegral").Note;


            _staticLabel_PvpTeamResulScore_Defeat.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamResulScore");
			
			Label_PvpDefeatTeamHonor.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamScore"),Table<GlobalTableData>.GetProperty("TeamDefeatGetIntegral").Note.ToString("#,##0") );

        }
        else if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kDraw)
        {
            _pvpTeamResultAniPanel_Win.SetActive(true);
            _pvpTeamResultAni_Win.Play("appear");
            _pvpTeamResultAniPanel_Defeat.SetActive(false);

            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);

            get_score = Table<GlobalTableData>.GetProperty("TeamMatchDrawPoint").Note;
            _label_PvpTeamResulGetScore_Win.text = string.Format("{0} {1}", get_score.ToString("D2"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulGetScore"));
            _label_PvpTeamResulCurScore_Win.text = string.Format("{0} {1}", cur_score.ToString("#,##0"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulCurScore"));

            UserInfo.Instance.UserInfoData.honor_point += Table<GlobalTableData>.GetProperty("TeamDrawGetIntegral").Note;
			
			Label_PvpWinTeamHonor.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamScore"),Table<GlobalTableData>.GetProperty("TeamDrawGetIntegral").Note.ToString("#,##0") );
        }

        // Activation comes after the label writes. Both result panels stay hidden until ShowAni
        // reveals one. For an outcome outside win, lose and draw, ShowAni does nothing, so only
        // the animation panels show.
        gameObject.SetActive(true);
        _pvpTeamResultPanelWin.SetActive(false);
        _pvpTeamResultPanelDefeat.SetActive(false);
        StartCoroutine("ShowAni", PvpTeamManager.Instance._isWin);
    }

    /// <summary>
    /// Knight duel result, using the same layout as Show. cur_score is fixed at 0, so the
    /// current-score line always reads "0" followed by its text. No collected-item popup is opened.
    /// honor_point is raised only in the lose and draw branches.
    /// </summary>
    public void ShowKnight()
    {
        int get_score = Table<GlobalTableData>.GetProperty("TeamMatchWinPoint").Note;
        int cur_score = 0;
        if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kWin)
        {
            _pvpTeamResultAniPanel_Win.SetActive(true);
            _pvpTeamResultAni_Win.Play("appear");
            _pvpTeamResultAniPanel_Defeat.SetActive(false);

            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);

            _label_PvpTeamResulGetScore_Win.text = string.Format("{0} {1}", get_score.ToString("D2"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulGetScore"));
            _label_PvpTeamResulCurScore_Win.text = string.Format("{0} {1}", cur_score.ToString("#,##0"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulCurScore"));
            _label_PvpTeamResultGetHonor.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PvpGetHeart"), Table<GlobalTableData>.GetProperty("TeamMatchHonor").Note);

            _staticLabel_PvpTeamResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("KnightResultTitle");
            Lbl_Knight.text = InGameMessageTable.GetPropertyFromLanguage("Knight");
            // Each entry method places Lbl_Knight itself, because ShowGuildWar moves the same
            // label to another position.
            Lbl_Knight.transform.localPosition = new Vector3(0.787f, -0.728f, 0);
            Debug.Log(PvpTeamManager.Instance.KnightDuel_End.cur_rank);
            // The grade table is keyed by rank plus 1000, so rank 3 reads row 1003. Without a row
            // for this rank, the "NoGrade" text is shown and the grade icon is cleared.
            PvPGradeTableData gradeRow = Table<PvPGradeTableData>.GetProperty(PvpTeamManager.Instance.KnightDuel_End.cur_rank + 1000);
            if (gradeRow != null)
            {
                Lbl_KnightGrade.text = gradeRow.Name4;
                Sprite_KnightGrade.spriteName = gradeRow.KnightIcon;
            }
            else
            {
                Lbl_KnightGrade.text = InGameMessageTable.GetPropertyFromLanguage("NoGrade");
                Sprite_KnightGrade.spriteName = " ";
            }
        }
        else if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kLose)
        {
            // A knight defeat writes the knight title into both title labels. It also puts the
            // rank's grade name into the defeat honor label in place of an honor amount.
            _pvpTeamResultAniPanel_Win.SetActive(false);
            _pvpTeamResultAniPanel_Defeat.SetActive(true);
            _pvpTeamResultAni_Defeat.Play("appear");
            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);

            get_score = Table<GlobalTableData>.GetProperty("TeamMatchLosePoint").Note;

            _label_PvpTeamResulGetScore_Lose.text = string.Format("{0} {1}", get_score.ToString("D2"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulGetScore"));
            _label_PvpTeamResulCurScore_Lose.text = string.Format("{0} {1}", cur_score.ToString("#,##0"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulCurScore"));

            transform.Find("PvpTeamResultPanelDefeat/SidePanel/labelShortCut").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ComeAndGo");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconLobby/labelLobby").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ThisIsMyHome");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconShop/labelShop").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Shop");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconHero/labelHero").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_Lobby_Hero");
            UserInfo.Instance.UserInfoData.honor_point += Table<GlobalTableData>.GetProperty("TeamDefeatGetIntegral").Note;

            _staticLabel_PvpTeamResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("KnightResultTitle");
            _staticLabel_PvpTeamResultTitle_Defeat.text = InGameMessageTable.GetPropertyFromLanguage("KnightResultTitle");
            _staticLabel_PvpTeamResulScore_Defeat.text = InGameMessageTable.GetPropertyFromLanguage("Knight");

            // The grade row is read with the same rank plus 1000 key as in the win branch. Without
            // a row, the "NoGrade" text is shown.
            if (Table<PvPGradeTableData>.GetProperty(PvpTeamManager.Instance.KnightDuel_End.cur_rank + 1000) != null)
            {
                Label_PvpDefeatTeamHonor.text = Table<PvPGradeTableData>.GetProperty(PvpTeamManager.Instance.KnightDuel_End.cur_rank + 1000).Name4;

            }
            else
            {
                Label_PvpDefeatTeamHonor.text = InGameMessageTable.GetPropertyFromLanguage("NoGrade");
            }

        }
        else if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kDraw)
        {
            // The draw branch matches Show's draw, except that the current score shows 0.
            _pvpTeamResultAniPanel_Win.SetActive(true);
            _pvpTeamResultAni_Win.Play("appear");
            _pvpTeamResultAniPanel_Defeat.SetActive(false);

            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);

            get_score = Table<GlobalTableData>.GetProperty("TeamMatchDrawPoint").Note;
            _label_PvpTeamResulGetScore_Win.text = string.Format("{0} {1}", get_score.ToString("D2"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulGetScore"));
            _label_PvpTeamResulCurScore_Win.text = string.Format("{0} {1}", cur_score.ToString("#,##0"), InGameMessageTable.GetPropertyFromLanguage("_label_PvpTeamResulCurScore"));

            UserInfo.Instance.UserInfoData.honor_point += Table<GlobalTableData>.GetProperty("TeamDrawGetIntegral").Note;

            Label_PvpWinTeamHonor.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamScore"), Table<GlobalTableData>.GetProperty("TeamDrawGetIntegral").Note.ToString("#,##0"));
        }

        gameObject.SetActive(true);
        _pvpTeamResultPanelWin.SetActive(false);
        _pvpTeamResultPanelDefeat.SetActive(false);
        StartCoroutine("ShowAni", PvpTeamManager.Instance._isWin);
    }

    /// <summary>
    /// Resource-ore attack result. oreData is looked up once from the current ore id and supplies
    /// the name and icon for whichever outcome is shown.
    /// </summary>
    public void ShowRes()
    {
        ResourceTableData oreData = ResourceTable.GetPropertyFromId(BattleResourcesMannger.Instance.currentOreId);
        // Only win and lose are handled. On a draw, the resource labels keep their old text and
        // ShowAniRes reveals neither resource panel. The win branch leaves the win animation panel
        // as it was, and the lose branch leaves the defeat animation panel as it was.
        if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kWin)
        {
            _pvpTeamResultAniPanel_Defeat.SetActive(false);
            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);

            // string.Format fills the localized victory template with the ore name. The defeat
            // branch does the same with its own template.
            Static_Label_PvpResVictory.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ResOreVictory"), oreData.Name);
            Static_sprite_PvpResVictory.spriteName = oreData.ResourseIcon;
        }
        else if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kLose)
        {
            _pvpTeamResultAniPanel_Win.SetActive(false);
            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);
            Static_Label_PvpResDefeat.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ResOreDefeat"), oreData.Name);
            Static_sprite_PvpResDefeat.spriteName = oreData.ResourseIcon;
        }

        gameObject.SetActive(true);
        _pvpTeamResultPanelWin.SetActive(false);
        _pvpTeamResultPanelDefeat.SetActive(false);

        // Both resource panels are hidden so the coroutine can switch exactly one on after its
        // delay.
        _pvpResResultPanelWin.SetActive(false);
        _pvpResResultPanelDefeat.SetActive(false);
        StartCoroutine("ShowAniRes", PvpTeamManager.Instance._isWin);
    }

    /// <summary>
    /// Plays the sound on the matching animation object at once. One second later it shows the
    /// matching resource panel and hides the other. Any other outcome ends without showing
    /// anything.
    /// </summary>
    IEnumerator ShowAniRes(PvpTeamIsWin isWin)
    {
        if (isWin == PvpTeamIsWin.kWin)
        {
            _pvpTeamResultAni_Win.GetComponent<UIPlaySound>().Play();
            yield return new WaitForSeconds(1);
            _pvpResResultPanelWin.SetActive(true);
            _pvpResResultPanelDefeat.SetActive(false);
        }
        else if (isWin == PvpTeamIsWin.kLose)
        {
            _pvpTeamResultAni_Defeat.GetComponent<UIPlaySound>().Play();
            yield return new WaitForSeconds(1);
            _pvpResResultPanelWin.SetActive(false);
            _pvpResResultPanelDefeat.SetActive(true);
        }

        yield break;

    }

    /// <summary>
    /// Shared reveal step for Show, ShowKnight and ShowGuildWar. Win and draw follow the same path.
    /// A defeat shows its panel after one second without waiting on an animation and also opens the
    /// tip popup.
    /// </summary>
    IEnumerator ShowAni(PvpTeamIsWin isWin)
    {
        if (isWin == PvpTeamIsWin.kWin)
        {
            _pvpTeamResultAni_Win.GetComponent<UIPlaySound>().Play();
            yield return new WaitForSeconds(1);
            _pvpTeamResultAni_Win.Play("appear");
            // Polling every 0.1 seconds holds the result panel back until the "appear" clip has
            // finished. A longer clip only delays the panel and does not skip it.
            while (_pvpTeamResultAni_Win.IsPlaying("appear"))
            {
                yield return new WaitForSeconds(0.1f);
            }
            _pvpTeamResultPanelWin.SetActive(true);
            _pvpTeamResultPanelDefeat.SetActive(false);
        }
        else if (isWin == PvpTeamIsWin.kLose)
        {
            _pvpTeamResultAni_Defeat.GetComponent<UIPlaySound>().Play();
            yield return new WaitForSeconds(1);
            _pvpTeamResultPanelWin.SetActive(false);
            _pvpTeamResultPanelDefeat.SetActive(true);
            // The tip popup is opened only after the defeat panel is visible.
            _result_Tip_UI.Show();
        }
        else if (isWin == PvpTeamIsWin.kDraw)
        {
            _pvpTeamResultAni_Win.GetComponent<UIPlaySound>().Play();
            yield return new WaitForSeconds(1);
            _pvpTeamResultAni_Win.Play("appear");
            while (_pvpTeamResultAni_Win.IsPlaying("appear"))
            {
                yield return new WaitForSeconds(0.1f);
            }
            _pvpTeamResultPanelWin.SetActive(true);
            _pvpTeamResultPanelDefeat.SetActive(false);
        }
        yield break;
    }

    /// <summary>
    /// Only the resource panels are reset here. The team and attack panels are reset by the next
    /// entry method. Deactivating the object also stops any reveal coroutine still waiting.
    /// </summary>
    public void Hide()
    {
        _pvpResResultPanelWin.SetActive(false);
        _pvpResResultPanelDefeat.SetActive(false);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Picks the scene to return to from the screen state, checked in a fixed order. The first
    /// matching branch wins, and PvpTeamUI is hidden afterwards in every case.
    /// </summary>
    public void OnOkButton()
    {
        TopInfoUI topUI = TopInfoUI.Instance;
        // A null topUI takes the guild war branch. Because every later test is an else-if, the
        // branches that read topUI._state are reached only when topUI is not null.
        if (topUI == null || topUI._state == TopInfoUI.TopInfoUIState.kGuildUI)
        {
            //加载城堡，并进入公会战
            UserInfo.Instance.SendUserInfo(false);
            TownInfo.Instance.LoadTownWithGuildWar();
        }
        else if (topUI._state == TopInfoUI.TopInfoUIState.kPvpArena)
        {
            //加载城堡，并进入竞技场
            UserInfo.Instance.SendUserInfo(false);
            TownInfo.Instance.LoadTownWithPvpArenaPlay();
        }
        else if (topUI._state == TopInfoUI.TopInfoUIState.kTownBattleMode)
        {
            //加载城堡，并进入城墙战
            UserInfo.Instance.SendUserInfo(false);
            TownInfo.Instance.LoadTownWithTownBattle();
        }
        else if (PvpTeamUI.Instance._state == PvpTeamUI.PvpTeamUIState.kPvpTeamResourcesResult)
        {
            //加载城堡，并进入资源战
            UserInfo.Instance.SendUserInfo(false);
            TownInfo.Instance.LoadTownWithPvpResPlay();
        }
        else if (topUI._state == TopInfoUI.TopInfoUIState.kKnightDuelUI || topUI._state == TopInfoUI.TopInfoUIState.kKnightDuelRecord)
        {
            //加载城堡，并进入竞技场
            TownInfo.Instance.LoadTownWithKnightPlay();
        }
        else if (topUI._state == TopInfoUI.TopInfoUIState.kFriendUI)
        {
            //加载城堡，并进入朋友界面
            TownInfo.Instance.LoadTownWithFriend();
        }
        else
        {
            //加载城堡，并进入竞技场
            UserInfo.Instance.SendUserInfo(false);
            TownInfo.Instance.LoadTownWithPvpTeamPlay();
        }

        // PvpTeamUI is hidden after the load request for every branch.
        PvpTeamUI.Instance.Hide();


    }

    /// <summary>
    /// Each shortcut sends the user info, hides PvpTeamUI and clears the heroes before requesting
    /// its scene, in that order.
    /// </summary>
    public void OnClickShotCutTownCastle()
    {
        UserInfo.Instance.SendUserInfo(false);
        PvpTeamUI.Instance.Hide();

        PlayerManager.Instance.ClearHero();

		TownInfo.Instance.LoadTownWithTownCastle();
    }

    public void OnClickShotCutShop()
    {
        UserInfo.Instance.SendUserInfo(false);
        PvpTeamUI.Instance.Hide();

        PlayerManager.Instance.ClearHero();
        //加载城堡，并进入商店界面
		TownInfo.Instance.LoadTownLobby();
        // The shop is opened on TownLobbyUI right after the lobby load is requested.
        TownLobbyUI.Instance.OnClickShopButton();
    }

    public void OnClickShotCutHero()
    {
        UserInfo.Instance.SendUserInfo(false);
        PvpTeamUI.Instance.Hide();

        PlayerManager.Instance.ClearHero();
		TownInfo.Instance.LoadTownWithHeroManager();
    }

    /// <summary>
    /// Guild war result. Only win and lose write labels. For a draw, ShowAni still reveals the win
    /// panel with whatever text the labels last held.
    /// </summary>
    public void ShowGuildWar()
    {
        if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kWin)
        {
            _pvpTeamResultAniPanel_Win.SetActive(true);
            _pvpTeamResultAni_Win.Play("appear");
            _pvpTeamResultAniPanel_Defeat.SetActive(false);

            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);
            _staticLabel_PvpTeamResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_EndUI_Title");
            // Is_Occupy values other than 0 and 1 leave Lbl_Knight with its previous text.
            if (AltarUI.Instance.Is_Occupy == 0)//没人占领斗士祭坛 判断为胜利
            {
                Lbl_Knight.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_EndUI_Win");
            }
            else if (AltarUI.Instance.Is_Occupy == 1)//有人占领斗士祭坛 则显示抢夺成功
            {
                Lbl_Knight.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_ AttackMsg_Win"));
            }
            Lbl_Knight.transform.localPosition = new Vector3(1f, -0.5f, 0);
            // The grade text and icon are cleared because ShowKnight fills these same members with
            // a rank grade.
            Lbl_KnightGrade.text = string.Empty;
            Sprite_KnightGrade.spriteName = " ";
        }
        else if (PvpTeamManager.Instance._isWin == PvpTeamIsWin.kLose)
        {
            _pvpTeamResultAniPanel_Win.SetActive(false);
            _pvpTeamResultAniPanel_Defeat.SetActive(true);
            _pvpTeamResultAni_Defeat.Play("appear");
            _attackDefatPanel.SetActive(false);
            _attackWinPanel.SetActive(false);

            transform.Find("PvpTeamResultPanelDefeat/SidePanel/labelShortCut").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ComeAndGo");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconLobby/labelLobby").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ThisIsMyHome");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconShop/labelShop").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Shop");
            transform.Find("PvpTeamResultPanelDefeat/SidePanel/IconHero/labelHero").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_Lobby_Hero");


            // These defeat labels are cleared because Show and ShowKnight fill them with scores,
            // titles or grades that do not apply to a guild war defeat.
            _staticLabel_PvpTeamResultTitle_Defeat.text = string.Empty;
            _staticLabel_PvpTeamResulScore_Defeat.text = string.Empty;

            Label_PvpDefeatTeamHonor.text = string.Empty;
        }


        gameObject.SetActive(true);
        _pvpTeamResultPanelWin.SetActive(false);
        _pvpTeamResultPanelDefeat.SetActive(false);
        StartCoroutine("ShowAni", PvpTeamManager.Instance._isWin);
    }
}
