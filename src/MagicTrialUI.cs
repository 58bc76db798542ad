/*
 * Hub screen for four modes: magic trial, adventure challenge, world boss and transcript boss.
 * Awake makes the first instance the singleton. Start registers the challenge-data packet handler
 * and fills the localized texts. Each enter handler checks the account level against a
 * global-table threshold, creates AdvQuestUI if it is absent, and hands off to that mode's UI.
 * Trial difficulty lives in MagicTrialManager.CurrentTrialLevel and is drawn as stars. The
 * challenge-data reply fills the shared ChallengeDataInfo that the transcript boss button reads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;

public class MagicTrialUI : MonoBehaviour {
    /// <summary>
    /// Number of star children named "1" to N under _iconStar that showTrialDifficultyStar toggles.
    /// AddDifficulty also treats it as the top level, at which it shows no warning.
    /// </summary>
    public int totalTrialDifficultyCount = 6;
    public static MagicTrialUI Instance;
    public Transform _iconStar;
    public UILabel _worldBossTitleLbl;
    public UILabel _trialTitleLbl;
    public UILabel _challengeTitleLbl;
    public UILabel _trialDifficutlyLbl;
    public UILabel _trialFightLbl;
    public UILabel _trialEnterBtnLbl;
    public UILabel[] _trialDescriptionLbl;
    public UILabel[] _challengeDescriptionLbl;
    public UILabel[] _bossDescriptionLbl;
    public UILabel _trialLeftCount;
    public UILabel _challengeLeftCount;
    public UILabel _trialFightNumber;
    public UILabel StaticLabelTransTitle;
    public UILabel StaticLabelTransHelpBtn;
    public UILabel[] LabelTransHelpLabel;
    public UILabel LabelTransCurTimes;
    public GameObject HelpObj;
    public GameObject HelpChallengeObj;
    public GameObject HelpWorldBossObj;
    public GameObject HelpTransBossObj;
    public UILabel[] _Label_Enterbtn;
    public UILabel[] _Label_Confirmbtn;
    public UILabel[] _Label_count_name;
    /// <summary>
    /// Raw ChallengeTimes from the last challenge-data packet, taken before the clamp to zero.
    /// </summary>
    public int timesChallge;
    /// <summary>
    /// Start indexes these key arrays in step with the matching label arrays. Each label array must
    /// be no longer than its key array: 5 trial keys, 4 challenge keys, 5 boss keys.
    /// </summary>
    private String[] trialDesc = {"TrialPrompt_Tip1", "TrialPrompt_Tip2", "TrialPrompt_Tip3", "TrialPrompt_Tip4", "TrialPrompt_Tip5" };
    private String[] challengeDesc = { "Challenge_Tip1", "Challenge_Tip2", "Challenge_Tip3", "Challenge_Tip4" };
    private String[] bossDesc = { "WorldBoss_Tip1", "WorldBoss_Tip2", "WorldBoss_Tip3", "WorldBoss_Tip4", "WorldBoss_Tip5" };

    /// <summary>
    /// Only the first instance registers and hides itself. A later instance neither replaces
    /// Instance nor hides.
    /// </summary>
    private void Awake() {
        if (Instance == null) {
            Instance = this;
            Hide();
        }
    }

    private void Start() {
        // Replies to SendChallengeData are handled by Recv_S2C_ChallengeDataInfo once this
        // registration has run.
        PacketManager.Instance.AddPacket(PacketType.challenge_datainfo, Recv_S2C_ChallengeDataInfo);

        for (int i = 0; i < _trialDescriptionLbl.Length; ++i) {
            _trialDescriptionLbl[i].text = InGameMessageTable.GetPropertyFromLanguage(trialDesc[i]);
        }
        for (int i = 0; i < _challengeDescriptionLbl.Length; ++i) {
            _challengeDescriptionLbl[i].text = InGameMessageTable.GetPropertyFromLanguage(challengeDesc[i]);
        }
        for (int i = 0; i < _bossDescriptionLbl.Length; ++i) {
            _bossDescriptionLbl[i].text = InGameMessageTable.GetPropertyFromLanguage(bossDesc[i]);
        }
        // Four keys, so LabelTransHelpLabel may hold at most four labels.
        String[] tipKeys = { "TranscriptBoss_Tip1", "TranscriptBoss_Tip2", "TranscriptBoss_Tip3", "TranscriptBoss_Tip4" };
        for (int i = 0; i < LabelTransHelpLabel.Length; i++) {
            LabelTransHelpLabel[i].text = InGameMessageTable.GetPropertyFromLanguage(tipKeys[i]);
        }

        _worldBossTitleLbl.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_WorldBoss");
        _trialTitleLbl.text = InGameMessageTable.GetPropertyFromLanguage("Trial_MagicTrialTitle");
        _challengeTitleLbl.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_AdventureTitle");
        StaticLabelTransTitle.text = InGameMessageTable.GetPropertyFromLanguage("TranscriptBoss");

        for (int i = 0; i < _Label_Enterbtn.Length; i++) {
            _Label_Enterbtn[i].text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpMode_PvpArenaJoin");
        }
        for (int i = 0; i < _Label_Confirmbtn.Length; i++) {
            _Label_Confirmbtn[i].text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpMode_HelpConfirm");
        }
        for (int i = 0; i < _Label_count_name.Length; i++) {
            _Label_count_name[i].text = InGameMessageTable.GetPropertyFromLanguage("Number_Surplus");
        }
        _trialDifficutlyLbl.text = InGameMessageTable.GetPropertyFromLanguage("Trial_TrialDifficultyAdjust");
        _trialFightLbl.text = InGameMessageTable.GetPropertyFromLanguage("FightNumber");

        // Whether the transcript boss entry is visible comes from the IsShowTranscriptBoss field.
        // It is applied once, at Start.
        ObjTransriptBoss.SetActive(IsShowTranscriptBoss);
    }

    /// <summary>
    /// Showing resets the trial, challenge and world boss help panels and refreshes the stars and
    /// counts. It also hides both stage arrows.
    /// </summary>
    public void Show() {
        gameObject.SetActive(true);
        HelpObj.SetActive(false);
        HelpChallengeObj.SetActive(false);
        HelpWorldBossObj.SetActive(false);
        showTrialDifficultyStar();
        arrowCtrl();
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    public void MagicTrialEnterClick() {
        // Level gate: when the account level is below the MagicTrialOpenLevel Note, the required
        // level is formatted into the limit message and nothing else happens. For example, level 9
        // against a Note of 10 only shows the message.
        if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("MagicTrialOpenLevel").Note) {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), Table<GlobalTableData>.GetProperty("MagicTrialOpenLevel").Note));
            return;
        }


        Hide();

        // AdvQuestUI is built under UIManager from the no-joystick prefab only when it does not
        // exist yet. Its AddPacket is called once, at creation.
        if (AdvQuestUI.Instance == null) {
            GameObject advQuestUI = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
            advQuestUI.GetComponent<AdvQuestUI>().AddPacket();
        }
        
        // Control passes to the hero UI in its magic-trial-ready mode.
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kMagicTrialReady);
    }

    public void ChallengeEnterClick() {
        if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("ChellangeOpenLevel").Note) {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), Table<GlobalTableData>.GetProperty("ChellangeOpenLevel").Note));
            return;
        }

        Hide();
        if (AdvQuestUI.Instance == null) {
            GameObject advQuestUI = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
            advQuestUI.GetComponent<AdvQuestUI>().AddPacket();
        }
        ChallengeUI.Instance.Show();
        Hide();
    }

    /// <summary>
    /// The world boss entry opens nothing directly. It hides PvpModeUI and asks WorldBossUI to send
    /// its info request.
    /// </summary>
    public void WorldBossEnterClick() {
        if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("WorldBossLevel").Note) {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), Table<GlobalTableData>.GetProperty("WorldBossLevel").Note));
            return;
        }

        if (AdvQuestUI.Instance == null) {
            GameObject advQuestUI = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
            advQuestUI.GetComponent<AdvQuestUI>().AddPacket();
        }
        PvpModeUI.Instance.Hide();
        WorldBossUI.Instance.SendWorldBossInfo();
        Hide();
    }

    public void OnClickTransBossBtn()
    {
        if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("BossTranscriptOpenLevel").Note)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), Table<GlobalTableData>.GetProperty("BossTranscriptOpenLevel").Note));
            return;
        }
        // TranscBossTime comes from the last challenge-data packet stored by
        // Recv_S2C_ChallengeDataInfo. A value of zero or less shows the no-count message and
        // blocks entry.
        if (ChallengeDataInfo.Instance.ChallengeDataInfoInServer.TranscBossTime <= 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TranscriptBossCountFlase"));
            return;
        }
        TranscriptBossUI.Instance.Show();
        Hide();
    }

    /// <summary>
    /// Sends an empty challenge-data request. The reply arrives at Recv_S2C_ChallengeDataInfo
    /// through the handler registered in Start.
    /// </summary>
    public void SendChallengeData() {
        CPacket packet = new CPacket();
        C2S_ChallengeDataInfo BsonPacket = new C2S_ChallengeDataInfo();
        packet.AddBsonPacket(BsonPacket, PacketType.challenge_datainfo);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void OnClickHelp() {
        HelpObj.SetActive(true);
    }

    public void OnClickHelpChallenge() {
        HelpChallengeObj.SetActive(true);
    }

    public void OnClickHelpWorldBoss() {
        HelpWorldBossObj.SetActive(true);
    }

    public void OnClickHelpTransBtn()
    {
        HelpTransBossObj.SetActive(true);
    }
    
    public void OnClickHelpClose() {
        HelpObj.SetActive(false);
        HelpChallengeObj.SetActive(false);
        HelpWorldBossObj.SetActive(false);
        HelpTransBossObj.SetActive(false);
    }

    /// <summary>
    /// Star i is enabled when i is at most CurrentTrialLevel. For example, level 3 with 6 stars
    /// turns on stars 1 to 3 and turns off 4 to 6. The remaining-count label reads trial_count over
    /// the TrainTime Note. The fight number comes from the quest whose id equals CurTrialQuestId.
    /// </summary>
    private void showTrialDifficultyStar() {
        for (int i = 1; i <= totalTrialDifficultyCount; ++i) {
            _iconStar.Find(i.ToString()).GetComponent<UISprite>().enabled = (i <= MagicTrialManager.Instance.CurrentTrialLevel ? true : false);
        }
        _trialLeftCount.text = UserInfo.Instance.UserInfoData.trial_count.ToString() + "/" + Table<GlobalTableData>.GetProperty("TrainTime").Note.ToString();
        _trialFightNumber.text = Table<QuestTableData>.TableList.Find((data) => data.id == MagicTrialManager.Instance.CurTrialQuestId).FightNumber.ToString();
    }

    /// <summary>
    /// Raises the level by one only while it is below MaxTrialLevel. At the maximum, it warns
    /// Trial_NotOpen unless the level already equals totalTrialDifficultyCount. For example, with
    /// Max 4, Current 4 and 6 stars the message shows; with Current 6 and Max 6 nothing happens.
    /// </summary>
    public void AddDifficulty() {
        int TrialLevel = MagicTrialManager.Instance.CurrentTrialLevel;
        if (TrialLevel < MagicTrialManager.Instance.MaxTrialLevel) {
            TrialLevel = ++MagicTrialManager.Instance.CurrentTrialLevel;
            showTrialDifficultyStar();
        } else if (TrialLevel != totalTrialDifficultyCount) {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("Trial_NotOpen")));
        }
    }

    /// <summary>
    /// Lowers the level only when it is above 1 and no higher than MaxTrialLevel. At level 1
    /// nothing happens.
    /// </summary>
    public void DecreseDifficulty() {
        int TrialLevel = MagicTrialManager.Instance.CurrentTrialLevel;
        if (TrialLevel > 1 && TrialLevel <= MagicTrialManager.Instance.MaxTrialLevel) {
            TrialLevel = --MagicTrialManager.Instance.CurrentTrialLevel;
            showTrialDifficultyStar();
        }
    }

    /// <summary>
    /// Only nonzero selected portions are sent, so a selection of {3, 0, 5} sends {3, 5}. The
    /// portion list stays null when HeroUIStateMagicTrial does not exist. ConnectUI is shown before
    /// the request is sent.
    /// </summary>
    public void StartTrial() {
        Debug.Log("battle start!");

        int[] PortionToSend = null;

        if (HeroUIStateMagicTrial.Instance != null) {
            PortionToSend = Array.FindAll(HeroUIStateMagicTrial.Instance.GetSelectPortion(), (portion) => (portion != 0));
        }


        ConnectUI.Instance.Show();
        CPacket packet = new CPacket();
        C2S_TrialStart BsonPacket = new C2S_TrialStart();
        BsonPacket.trialIdx = MagicTrialManager.Instance.CurTrialQuestId;
        BsonPacket.portion = PortionToSend;
        // The tutorial flag is set only when a tutorial is active and IsPlayContinue is set.
        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && TutorialUI.Instance.IsPlayContinue) {
            BsonPacket.istutorial = true;
            Debug.Log("is tutorial ");
        } else {
            BsonPacket.istutorial = false;
            Debug.Log("no tutorial ");
        }
        packet.AddBsonPacket(BsonPacket, PacketType.Adv_Trial_Start);
        ClientSocket.Instance.SendPacketWaitRequest(packet);

        TopInfoUI.Instance.Hide();
    }

    /// <summary>
    /// The packet is deserialized twice. The stored copy has a negative ChallengeTimes clamped to
    /// zero, while timesChallge keeps the raw value from bPacket. For example, -2 is stored as 0,
    /// the label shows "0/N", and timesChallge becomes -2.
    /// </summary>
    private void Recv_S2C_ChallengeDataInfo(CPacket packet) {
        S2C_ChallengeDataInfo bPacket = packet.GetBsonPacket<S2C_ChallengeDataInfo>();
        ChallengeDataInfo.Instance.ChallengeDataInfoInServer = packet.GetBsonPacket<S2C_ChallengeDataInfo>();
        ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes = ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes < 0 ? 0 : ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes;
        timesChallge = bPacket.ChallengeTimes;

        _challengeLeftCount.text = ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes.ToString() + "/" + Table<GlobalTableData>.GetProperty("TrainTime").Note.ToString();
        // The format puts the localized remaining-count word first: {2} is the Number_Surplus
        // text, {0} the remaining transcript boss times and {1} the BossTranscriptTime Note.
        LabelTransCurTimes.text = String.Format("{2}:{0}/{1}",
            ChallengeDataInfo.Instance.ChallengeDataInfoInServer.TranscBossTime,
            Table<GlobalTableData>.GetProperty("BossTranscriptTime").Note,
            InGameMessageTable.GetPropertyFromLanguage("Number_Surplus"));
    }

    public GameObject _bg;
    public GameObject[] _stageButton;

    /// <summary>
    /// Page index for the stage background. MoveBG slides _bg to x = -640 * _stageIdx, so index 2
    /// moves it to -1280.
    /// </summary>
    private int _stageIdx;

    public void OnNextStageClick() {
        _stageIdx++;
        StartCoroutine(MoveBG());
    }

    public void OnPreviousStageClick() {
        _stageIdx--;
        StartCoroutine(MoveBG());
    }

    /// <summary>
    /// Hides every stage button, then tweens _bg over 0.5 seconds from its current position to the
    /// page offset. It checks every 0.1 seconds until the tween disables itself. After that, an
    /// active non-chaotic tutorial plays its move-end step.
    /// </summary>
    IEnumerator MoveBG() {
        for (int i = 0; i < _stageButton.Length; i++) {
            _stageButton[i].SetActive(false);
        }
        TweenPosition tp = UITweener.Begin<TweenPosition>(_bg.gameObject, 0.5f);
        tp.from = _bg.gameObject.transform.localPosition;
        tp.to = new Vector3(_stageIdx * -640, 0f, 0f);
        while (tp.enabled) {
            yield return new WaitForSeconds(0.1f);
        }

        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial()) {
            if (!TutorialUI.Instance.IsChaoticTutorial) {
                TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kMagicTrialMoveEndUI, this.gameObject);
            }
        }
    }
    public bool IsShowTranscriptBoss;
    public GameObject ObjTransriptBoss;
    /// <summary>
    /// Hides the first two stage buttons, so _stageButton needs at least two entries.
    /// </summary>
    void arrowCtrl() {
        _stageButton[0].SetActive(false);
        _stageButton[1].SetActive(false);
    }
}
