/*
 * Builds the mode-selection screen that lists the player-versus-player and challenge modes, and
 * sends the player on to the chosen mode's own UI. Show reads GlobalTable switches to decide which
 * mode entries appear and fills each one's reward icons from QuestRewardShowTable. CheckIsLocked
 * then compares the account level with each mode's opening level to disable buttons and show lock
 * labels. Some entries open their mode at once, while team battle and arena first send a join
 * check and act only when the server replies. Two pages are laid side by side and scrolled by
 * MoveBG, with moveX as the shared page index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

public class PvpModeUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; a later instance leaves it unchanged, and other code
    /// reaches the screen through it.
    /// </summary>
    public static PvpModeUI Instance;
    public UILabel _staticLabel_PvpMode_PvpTeam;
    public UILabel _staticLabel_PvpMode_PvpArena;
    public UILabel _staticLabel_PvpMode_PvpRes;

    public UILabel _staticLabel_PvpMode_PvpTeamInfo;
    public UILabel _staticLabel_PvpMode_PvpArenaInfo;
    public UILabel _staticLabel_PvpMode_PvpResInfo;

    public UILabel _staticLabel_PvpMode_PvpTeamJoin;
    public UILabel _staticLabel_PvpMode_PvpArenaJoin;
    public UILabel _staticLabel_PvpMode_PvpResJoin;

    /// <summary>
    /// Last join-check replies. They are overwritten by each reply and read only inside the handler
    /// that stores them.
    /// </summary>
    public S2C_CheckTeamBattleJoin _teamBattleJoin;
    public S2C_CheckArenaJoin _arenaJoin;
    public S2C_CheckTownBattleJoin _townBattleJoin;

    public GameObject _sprite_PvpTeam_Lock;
    public GameObject _sprite_PvpArena_Lock;
    public GameObject _sprite_PvpRes_Lock;

    public GameObject _effLockOpen;

    public GameObject movePanel;

    public GameObject butNext;
    public GameObject butPre;
    /// <summary>
    /// Page index of the scrolling panel. MoveBG keeps it at 0 for the first page or -1 for the
    /// second.
    /// </summary>
    public int moveX = 0;

    public GameObject PvpTeamBattle_NewSign;  //團隊戰 暫定新的標記
    public GameObject PvpResources_NewSign;   //資源戰 暫定新的標記

    public GameObject PvpKnightObj;
    public GameObject PvpResourceObj;
    public GameObject PvpArenaObj;

    public CustomTable modeTable;
    public UILabel Lbl_PvpKnight;
    public UILabel Lbl_PvpArena;
    public UILabel Lbl_PvpResource;
    public UILabel Lbl_Challenge;
    public UILabel Lbl_ComingSoon;
    public UISprite Sprite_PvpKnight;
    public UISprite Sprite_PvpArena;
    public UISprite Sprite_PvpResource;
    public UISprite Sprite_Challenge;

	public UILabel	Lbl_Knight_Ticket;
	public UILabel	Lbl_Arena_Ticket;

    public GameObject Obj_Knight;
    public GameObject Obj_Arena;
    public GameObject Obj_Resource;
    public GameObject Obj_Challange;
    public GameObject Obj_Boss;
    public GameObject Obj_AttributeBattle;
    public GameObject Obj_HeroDuel;
    public GameObject Obj_GhostTrain;
    public GameObject Obj_ModeUI;
    public GameObject Obj_Magic;
    public UILabel Lbl_AttributeTitle;
    public UILabel Lbl_Magic;
    public UILabel Lbl_HeroDuel;
    public UILabel Lbl_GhostTrain;
    /// <summary>
    /// Lock labels by index: 0 knight, 1 arena, 2 resource, 3 challenge, 4 boss, 6 magic, 7 hero
    /// duel, 8 ghost train. CheckIsLocked always hides index 5. These indices differ from
    /// icon_Managers, where challenge is 4 and knight is 3.
    /// </summary>
    public UILabel[] lbl_Locks;

    public bool Is_Attr = false;                        //屬性戰活動一條龍

    public bool isFromBanner = false;

    /// <summary>
    /// Start sets every entry to the same localised "Reward_Item" caption.
    /// </summary>
    public UILabel[] RewardLabels;

    public GameObject Obj_NotOpen;
    public UILabel Label_NotOpenInfo;
    /// <summary>
    /// Mirrors the "Resoures_Open" switch as Show last read it. CanOpenMod reads it to decide
    /// whether the "Please_Wait" overlay is shown.
    /// </summary>
    public bool BisOpen = false;

    /// <summary>
    /// Reward icon rows by index: 0 attribute battle, 1 arena, 2 boss, 3 knight, 4 challenge, 5
    /// resource, 6 magic, 7 hero duel, 8 ghost train.
    /// </summary>
    public Icon_Manage[] icon_Managers;
    /// <summary>
    /// Each slot's openLevel is refreshed by CheckIsLocked, and it uses the same index as
    /// lbl_Locks.
    /// </summary>
    public PvpModeSlotUI[] slots;

    /// <summary>
    /// Both handlers are registered before the singleton check, so the arena reply and challenge
    /// data reach this screen even while it is hidden. The screen starts inactive until Show is
    /// called.
    /// </summary>
    void Awake()
    {
        PacketManager.Instance.AddPacket(PacketType.challenge_datainfo, Recv_S2C_ChallengeDataInfo);
        PacketManager.Instance.AddPacket(PacketType.Account_Check_Arena, RecvCheckArenaJoin);

        if (Instance == null)
        {
            Instance = this;
            this.gameObject.SetActive(false);
            Hide();
        }
    }

    /// <summary>
    /// While a tutorial runs and the lock-open animation flag is false, the tutorial takes over
    /// this screen. In every other case the table is re-laid out so entries toggled since the last
    /// display close up.
    /// </summary>
    void OnEnable()
    {
        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial()&& MessageBoxUI.Instance._isLockAniPlayPvp == false )
        {
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kPvpModeUI,gameObject);
        }
        else
        {
            modeTable.repositionNow = true;
        }

    }

    void Start()
    {
        Lbl_PvpKnight.text = InGameMessageTable.GetPropertyFromLanguage("KnightDuel");
        Lbl_PvpArena.text = InGameMessageTable.GetPropertyFromLanguage ("_staticLabel_PvpMode_PvpArena");
        Lbl_PvpResource.text = InGameMessageTable.GetPropertyFromLanguage ("ResSystemName");
        Lbl_Challenge.text = InGameMessageTable.GetPropertyFromLanguage ("Challenge_AdventureTitle");
        Lbl_ComingSoon.text = InGameMessageTable.GetPropertyFromLanguage ("Challenge_WorldBoss");

		Lbl_Knight_Ticket.text = PvpTeamManager.Instance.KnightDuel_Info.ticket_count.ToString();
		// No arena info has come before the arena is first opened (as PvpArenaInfoUI allows for).
		Lbl_Arena_Ticket.text = PvpArenaManager.Instance._pvpArenaInfo == null ? "0" : PvpArenaManager.Instance._pvpArenaInfo.pvp_arena_play_point.ToString();

        _staticLabel_PvpMode_PvpTeam.text = InGameMessageTable.GetPropertyFromLanguage ("KnightDuel");
        _staticLabel_PvpMode_PvpArena.text = InGameMessageTable.GetPropertyFromLanguage ("_staticLabel_PvpMode_PvpArena");
        _staticLabel_PvpMode_PvpTeamInfo.text = InGameMessageTable.GetPropertyFromLanguage ("_staticLabel_PvpMode_PvpTeamInfo");
        _staticLabel_PvpMode_PvpArenaInfo.text = InGameMessageTable.GetPropertyFromLanguage ("_staticLabel_PvpMode_PvpArenaInfo");
        _staticLabel_PvpMode_PvpTeamJoin.text = InGameMessageTable.GetPropertyFromLanguage ("_staticLabel_PvpMode_PvpTeamJoin");
        _staticLabel_PvpMode_PvpArenaJoin.text = InGameMessageTable.GetPropertyFromLanguage ("_staticLabel_PvpMode_PvpArenaJoin");

        // The resource info and join captions reuse the team-battle keys, so they show the same
        // text as the team entries.
        _staticLabel_PvpMode_PvpResInfo.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpMode_PvpTeamInfo");
        _staticLabel_PvpMode_PvpResJoin.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpMode_PvpTeamJoin");
        _staticLabel_PvpMode_PvpRes.text = InGameMessageTable.GetPropertyFromLanguage("ResSystemName");

        moveX = 0;

        if (_effLockOpen != null && _effLockOpen.gameObject.activeSelf)
        {
            _effLockOpen.gameObject.SetActive(false);
        }

        // Only the resource "new" marker moves on SEA servers, to a fixed local position.
        if (ClientSocket.Instance.IsSEA)
        {
            PvpResources_NewSign.transform.localPosition = new Vector3(431, 216, 0);
        }
        // Hiding a mode removes the second page's reason to scroll, so both page buttons are
        // hidden along with it.
        if(GlobalTable.GetProperty("IsDisplayKnight").Note == 0)
        {
            butNext.SetActive(false);
            butPre.SetActive(false);
            PvpKnightObj.SetActive(false);
            Sprite_PvpKnight.gameObject.SetActive(false);
        }
        if (GlobalTable.GetProperty ("IsDisplayStrongholdBattle").Note == 0) {
            butNext.SetActive(false);
            butPre.SetActive(false);
            PvpResourceObj.SetActive(false);
            Sprite_PvpResource.gameObject.SetActive (false);
        }
        // With the knight entry gone, the arena moves one slot left to -600 and the resource entry
        // takes the arena's old place at 0.
        if (PvpKnightObj.activeSelf) {
            PvpArenaObj.transform.localPosition = new Vector3 (0, 0, 0);
        } else {
            PvpArenaObj.transform.localPosition = new Vector3 (-600, 0, 0);
            if (PvpResourceObj.activeSelf) {
                PvpResourceObj.transform.localPosition = new Vector3 (0, 0, 0);
            }
        }
        for (int i = 0; i < RewardLabels.Length; i++)
        {
            RewardLabels[i].text = InGameMessageTable.GetPropertyFromLanguage ("Reward_Item");
        }

        modeTable.repositionNow = true;
    }

    /// <summary>
    /// Shows the "not open" overlay with a wait message when BisOpen is false, and hides it
    /// otherwise. Call it only after BisOpen has been set.
    /// </summary>
    public void CanOpenMod()
    {
        if (BisOpen == false)
        {
            Obj_NotOpen.gameObject.SetActive(true);
            Label_NotOpenInfo.text = InGameMessageTable.GetPropertyFromLanguage("Please_Wait");
        }
        else
            Obj_NotOpen.gameObject.SetActive(false);
    }



    /// <summary>
    /// Moves one page forward. moveX may drop below -1 here, and MoveBG then clamps it back.
    /// </summary>
    public void ClickNextBg()
    {
        moveX--;
        StartCoroutine(MoveBG());
    }
    public void ClickPreBg()
    {
        moveX++;
        StartCoroutine(MoveBG());
    }
    /// <summary>
    /// Clamps moveX to the two pages, updates the page buttons, and tweens the panel for half a
    /// second toward the new page.
    /// </summary>
    IEnumerator MoveBG()
    {
        NativeDebug.LogError (moveX);
        // For example, two ClickNextBg calls in a row leave moveX at -2, which is pulled back to
        // -1 so the panel never scrolls past the last page.
        if (moveX >= 0)
            moveX = 0;
        else if(moveX <=-1)
           moveX = -1;

        SetMoveButState ();
        TweenPosition tp = UITweener.Begin<TweenPosition> (movePanel.gameObject, 0.5f);
        tp.from = movePanel.gameObject.transform.localPosition;
        // Each page is 1280 units wide, so moveX -1 targets x = -1280 and moveX 0 returns to x =
        // 0.
        tp.to = new Vector3(moveX * 1280,0,0);

        // The coroutine polls every 0.01 s until the tweener disables itself at the end of the
        // tween, then ends.
        while (tp.enabled)
        {
            yield return new WaitForSeconds(0.01f);
        }


        yield break;

    }


    /// <summary>
    /// Both buttons are turned on first and then the one pointing off the edge is hidden:
    /// "previous" on page 0 and "next" on page -1. This also turns the buttons back on after Start
    /// has hidden them.
    /// </summary>
    public void SetMoveButState ()
    {
        butPre.SetActive (true);
        butNext.SetActive (true);
        if (moveX >= 0)
            butPre.SetActive (false);
        else if (moveX <= -1)
            butNext.SetActive (false);
        
    }


    /// <summary>
    /// Rebuilds the screen each time it opens, because levels, switches and the weekday may have
    /// changed since the last time.
    /// </summary>
    public void Show()
    {

        // The lock sprites use level keys, and some of these differ from the ones in
        // CheckIsLocked: team uses "TranscriptOpenLevel" here but "Knight_Level" there.
        if (UserInfo.Instance.UserInfoData.accountInfo.level >= GlobalTable.GetProperty("TranscriptOpenLevel").Note)
        {
            _sprite_PvpTeam_Lock.SetActive(false);
        }
        else
        {
            _sprite_PvpTeam_Lock.SetActive(true);
        }

        if (UserInfo.Instance.UserInfoData.accountInfo.level >= GlobalTable.GetProperty("PvpArenaAccountLevel").Note)
        {
            _sprite_PvpArena_Lock.SetActive(false);
        }
        else
        {
            _sprite_PvpArena_Lock.SetActive(true);
        }

        if (UserInfo.Instance.UserInfoData.accountInfo.level >= GlobalTable.GetProperty("ResOpenLevel").Note)
        {
            _sprite_PvpRes_Lock.SetActive(false);
        }
        else
        {
            _sprite_PvpRes_Lock.SetActive(true);
        }

        // Each display switch turns its entry off at 0 and on at 1, where it also fills the reward
        // icons. Any other value leaves the entry's active state unchanged.
        if (GlobalTable.GetNote("IsDisplayDekaron") == 0)
        {
            Obj_Challange.SetActive(false);
        }
        else if (GlobalTable.GetNote("IsDisplayDekaron") == 1)
        {
            Obj_Challange.SetActive(true);
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(4);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[4].Setup(List_RewardID);
        }

        if (GlobalTable.GetNote("IsDisplayFreeBattle") == 0)
            Obj_Arena.SetActive(false);
        else if (GlobalTable.GetNote("IsDisplayFreeBattle") == 1)
        {
            Obj_Arena.SetActive(true);
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(13);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[1].Setup(List_RewardID);
        }

        if (GlobalTable.GetNote("IsDisplayWorldBoss") == 0)
        {
            Obj_Boss.SetActive(false);
        }
        else if (GlobalTable.GetNote("IsDisplayWorldBoss") == 1)
        {
            Obj_Boss.SetActive(true);
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(8);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[2].Setup(List_RewardID);
        }

        // With resources closed, BisOpen is false and the overlay is shown, yet the reward icons
        // are still filled. When open, the entry appears only if "IsDisplayStrongholdBattle" is
        // also 1.
        if (GlobalTable.GetNote("Resoures_Open") == 0)
        {
            BisOpen = false;
            CanOpenMod();
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(15);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[5].Setup(List_RewardID);
        }
        else
        {
            BisOpen = true;
            CanOpenMod();

            if (GlobalTable.GetNote("IsDisplayStrongholdBattle") == 1)
            {
                Obj_Resource.SetActive(true);
                QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(15);
                var List_RewardID = new List<int>();
                List_RewardID.AddRange(questRewardData.RewardItemID);
                icon_Managers[5].Setup(List_RewardID);
            }
        }

     
        if (GlobalTable.GetNote("IsDisplay_MagicTrail") == 0)
        {
            Obj_Magic.SetActive(false);
        }
        else if (GlobalTable.GetNote("IsDisplay_MagicTrail") == 1)
        {
            Obj_Magic.SetActive(true);
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(5);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[6].Setup(List_RewardID);
        }

        // The knight entry's visibility is handled in Start, so this switch only fills its reward
        // icons.
        if (GlobalTable.GetNote("IsDisplayKnight") == 1)
        {
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(14);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[3].Setup(List_RewardID);
        }

        if (GlobalTable.GetNote("HeroDuelIsDisplay") == 0)
        {
            Obj_HeroDuel.SetActive(false);
        }
        else if (GlobalTable.GetNote("HeroDuelIsDisplay") == 1)
        {
            Obj_HeroDuel.SetActive(true);
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(16);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[7].Setup(List_RewardID);
        }

        if (GlobalTable.GetNote("GhostTrainIsDisplay") == 0)
        {
            Obj_GhostTrain.SetActive(false);
        }
        else if (GlobalTable.GetNote("GhostTrainIsDisplay") == 1)
        {
            Obj_GhostTrain.SetActive(true);
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetPropertyFromQuestType(17);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[8].Setup(List_RewardID);
        }

        // The attribute battle changes by weekday: an AttributeDungeonTable row for today shows
        // the entry with that row's name and the day's rewards, and a missing row hides it.
        var enumDays = GameUtil.GetDayOfWeek();
        var attrDungeon = AttributeDungeonTable.GetFromDay((int)enumDays);
        if (attrDungeon != null)
        {
            AttributeBattleUI.Instance.Setup((int)enumDays);
            Lbl_AttributeTitle.text = attrDungeon.Name;
            Obj_AttributeBattle.SetActive(true);
            QuestRewardShowTableData questRewardData = QuestRewardShowTable.GetProperyFromTypeDetail(11, (int)enumDays);
            var List_RewardID = new List<int>();
            List_RewardID.AddRange(questRewardData.RewardItemID);
            icon_Managers[0].Setup(List_RewardID);
        }
        else
            Obj_AttributeBattle.SetActive(false);

        // The screen is activated before the lock-open animation and CheckIsLocked run, so both
        // act on visible objects.
        Obj_ModeUI.SetActive(true);
        this.gameObject.SetActive(true);
        TopInfoUI.Instance.ChangeState (TopInfoUI.TopInfoUIState.kPvpMode);
        TownLobbyUI.Instance.PlayLockOpenAnimation (MessageBoxUI.Instance._isLockAniPlayPvp,_effLockOpen,false);

        CheckIsLocked();

        Lbl_Magic.text = InGameMessageTable.GetPropertyFromLanguage("Trial_MagicTrialTitle");
        Lbl_HeroDuel.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuelName");
        Lbl_GhostTrain.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain");

        if (AttributeBattleUI.Instance != null)
            AttributeBattleUI.Instance.Hide();

        // When opened from a banner, the screen passes straight on to the attribute battle.
        if (isFromBanner)
        {
            OnClickAttributeBattle();
        }



    }
	/// <summary>
	/// For each mode, a level below the mode's threshold disables its button and shows the lock
	/// label with the required level. For example, at level 20 with "Knight_Level" 25, the knight
	/// button is disabled and "fubenOpen_Level" is formatted with 25. Every slot's openLevel is
	/// refreshed either way.
	/// </summary>
	public void CheckIsLocked()
	{
        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetNote("Knight_Level"))
        {
            Obj_Knight.GetComponent<UIButton>().isEnabled = false;
            lbl_Locks[0].gameObject.SetActive(true);
            lbl_Locks[0].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("fubenOpen_Level"), GlobalTable.GetNote("Knight_Level"));
        }
        else
        {
            Obj_Knight.GetComponent<UIButton>().isEnabled = true;
            lbl_Locks[0].gameObject.SetActive(false);
        }
        slots[0].openLevel = GlobalTable.GetProperty("Knight_Level").Note;

        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetNote("PvpArenaAccountLevel"))
        {
            Obj_Arena.GetComponent<UIButton>().isEnabled = false;
            lbl_Locks[1].gameObject.SetActive(true);
            lbl_Locks[1].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("fubenOpen_Level"), GlobalTable.GetNote("PvpArenaAccountLevel"));
        }
        else
        {
            Obj_Arena.GetComponent<UIButton>().isEnabled = true;
            lbl_Locks[1].gameObject.SetActive(false);
        }
        slots[1].openLevel = GlobalTable.GetProperty("PvpArenaAccountLevel").Note;


        // While resources are closed, the level lock label stays hidden so it does not appear
        // alongside the "not open" overlay from CanOpenMod. The button is still disabled below the
        // level.
        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetProperty("ResOpenLevel").Note)
        {
            if (GlobalTable.GetNote("Resoures_Open") != 0)
                lbl_Locks[2].gameObject.SetActive(true);
            else
                lbl_Locks[2].gameObject.SetActive(false);

            Obj_Resource.GetComponent<UIButton>().isEnabled = false;
            lbl_Locks[2].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("fubenOpen_Level"), GlobalTable.GetNote("ResOpenLevel"));
        }
        else
        {
            Obj_Resource.GetComponent<UIButton>().isEnabled = true;
            lbl_Locks[2].gameObject.SetActive(false);
        }

        if (GlobalTable.GetNote("Resoures_Open") != 0)
        {
            slots[2].openLevel = GlobalTable.GetProperty("ResOpenLevel").Note;
        }
        else
        {
            // A closed resource mode gets openLevel 100 in place of its configured level.
            slots[2].openLevel = 100;
        }

        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetProperty("ChellangeOpenLevel").Note)
        {
            Obj_Challange.GetComponent<UIButton>().isEnabled = false;
            lbl_Locks[3].gameObject.SetActive(true);
            lbl_Locks[3].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("fubenOpen_Level"), GlobalTable.GetNote("ChellangeOpenLevel"));
        }
        else
        {
            Obj_Challange.GetComponent<UIButton>().isEnabled = true;
            lbl_Locks[3].gameObject.SetActive(false);
        }
        slots[3].openLevel = GlobalTable.GetProperty("ChellangeOpenLevel").Note;

        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetProperty("WorldBossLevel").Note)
        {
            Obj_Boss.GetComponent<UIButton>().isEnabled = false;
            lbl_Locks[4].gameObject.SetActive(true);
            lbl_Locks[4].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("fubenOpen_Level"), GlobalTable.GetNote("WorldBossLevel"));
        }
        else
        {
            Obj_Boss.GetComponent<UIButton>().isEnabled = true;
            lbl_Locks[4].gameObject.SetActive(false);
        }
        slots[4].openLevel = GlobalTable.GetProperty("WorldBossLevel").Note;

        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetProperty("MagicTrialOpenLevel").Note)
        {
            Obj_Magic.GetComponent<UIButton>().isEnabled = false;
            lbl_Locks[6].gameObject.SetActive(true);
            lbl_Locks[6].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("fubenOpen_Level"), GlobalTable.GetNote("MagicTrialOpenLevel"));
        }
        else
        {
            Obj_Magic.GetComponent<UIButton>().isEnabled = true;
            lbl_Locks[6].gameObject.SetActive(false);
        }
        lbl_Locks[5].gameObject.SetActive(false);

        slots[6].openLevel = GlobalTable.GetProperty("MagicTrialOpenLevel").Note;


        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetNote("HeroDuelOpenLevel"))
        {
            Obj_HeroDuel.GetComponent<UIButton>().isEnabled = false;
            lbl_Locks[7].gameObject.SetActive(true);
            lbl_Locks[7].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("fubenOpen_Level"), GlobalTable.GetNote("HeroDuelOpenLevel"));
        }
        else
        {
            Obj_HeroDuel.GetComponent<UIButton>().isEnabled = true;
            lbl_Locks[7].gameObject.SetActive(false);
        }
        slots[7].openLevel = GlobalTable.GetProperty("HeroDuelOpenLevel").Note;

        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetNote("GhostTrainOpenLevel"))
        {
            Obj_GhostTrain.GetComponent<UIButton>().isEnabled = false;
            lbl_Locks[8].gameObject.SetActive(true);
            lbl_Locks[8].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("fubenOpen_Level"), GlobalTable.GetNote("GhostTrainOpenLevel"));
        }
        else
        {
            Obj_GhostTrain.GetComponent<UIButton>().isEnabled = true;
            lbl_Locks[8].gameObject.SetActive(false);
        }
        slots[8].openLevel = GlobalTable.GetProperty("GhostTrainOpenLevel").Note;

        modeTable.repositionNow = true;
    }
    /// <summary>
    /// Scrolls back to the first page.
    /// </summary>
    public void SetOrlPos()
    {
        moveX = 0;
        StartCoroutine(MoveBG());

    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Unlike Hide, this also turns off Obj_ModeUI. Show turns it back on.
    /// </summary>
    public void HideToAttribute()
    {
        Obj_ModeUI.SetActive (false);
        Hide ();
    }

    /// <summary>
    /// Takes the reply's type for this screen and sends the request. Entry happens in
    /// RecvCheckTeamBattleJoin when the reply arrives.
    /// </summary>
    public void OnPvpTeamClick()
    {
        PacketManager.Instance.AddPacket(PacketType.Account_Check_TeamBattle, RecvCheckTeamBattleJoin);
        AccountUI.Instance.SendCheckTeamBattleJoin();
    }

    //點擊後前往資源戰管理介面
    public void OnPvpTeamResourcesClick()
    {
        // The level is checked on the client with no server round trip. The screen is hidden
        // through the static Instance before the resource query is sent.
        if (UserInfo.Instance.UserInfoData.accountInfo.level >= GlobalTable.GetProperty("ResOpenLevel").Note)
        {
            Instance.Hide();
            TopInfoUI.Instance.ChangeState (TopInfoUI.TopInfoUIState.kPvpTeam);
            TopInfoUI.Instance.SetTitleLabel(InGameMessageTable.GetPropertyFromLanguage("ResSystemName"));
            PvpTeamManager.Instance.Send_C2S_PvpTeamResourcesQuery();
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitAccountLevel"), GlobalTable.GetProperty("ResOpenLevel").Note));
        }
    }

    /// <summary>
    /// The handler for the reply was registered in Awake, so only the request is sent here.
    /// </summary>
    public void OnPvpArenaClick()
    {
        SendCheckArenaJoin();
    }

    public void InPvpTeamMode()
    {
        PvpTeamManager.Instance.ShowPvpTeamUI();
    }


    public void InPvpArenaClick()
    {
        PvpArenaManager.Instance.ShowPvpArenaUI();
    }



    /// <summary>
    /// Result 1 admits the player. Any other value shows the server's limitLevel. The connect
    /// overlay is hidden first so that neither outcome leaves it open, and the reply's type goes
    /// back to the lobby's battle button (AccountUI).
    /// </summary>
    public void RecvCheckTeamBattleJoin(CPacket packet)
    {
        ConnectUI.Instance.Hide();
        PacketManager.Instance.AddPacket(PacketType.Account_Check_TeamBattle, AccountUI.Instance.RecvCheckTeamBattleJoin);

        if (packet != null)
        {
            _teamBattleJoin = packet.GetBsonPacket<S2C_CheckTeamBattleJoin>();
            if (_teamBattleJoin.result == 1)
            {
                InPvpTeamMode();
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitAccountLevel"), _teamBattleJoin.limitLevel));
            }
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// The request carries no fields, and the server decides from the account. The reply arrives in
    /// RecvCheckArenaJoin.
    /// </summary>
    public void SendCheckArenaJoin()
    {
        CPacket packet = new CPacket();
        C2S_CheckArenaJoin protocol = new C2S_CheckArenaJoin();
        packet.AddBsonPacket(protocol, PacketType.Account_Check_Arena);
        ClientSocket.Instance.SendPacket(packet);
    }

    /// <summary>
    /// Result 1 opens the arena UI. Any other result shows the server's limitLevel in a
    /// "LimitAccountLevel" message, and a null packet is only logged.
    /// </summary>
    public void RecvCheckArenaJoin(CPacket packet)
    {
        if (packet != null)
        {
            _arenaJoin = packet.GetBsonPacket<S2C_CheckArenaJoin>();
            if (_arenaJoin.result == 1)
            {
                InPvpArenaClick();
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitAccountLevel"), _arenaJoin.limitLevel));
            }
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    /// <summary>
    /// Sends an empty town-battle join check built the same way as the arena request.
    /// </summary>
    public void SendCheckTownBattleJoin()
    {
        CPacket packet = new CPacket();
        C2S_CheckTownBattleJoin protocol = new C2S_CheckTownBattleJoin();
        packet.AddBsonPacket(protocol, PacketType.Account_Check_TownBattle);
        ClientSocket.Instance.SendPacket(packet);
    }

    /// <summary>
    /// Only stores the reply in _townBattleJoin and takes no other action.
    /// </summary>
    public void RecvCheckTownBattleJoin(CPacket packet)
    {
        if (packet != null)
        {
            _townBattleJoin = packet.GetBsonPacket<S2C_CheckTownBattleJoin>();
            
        }
        else
        {
            Debug.Log("Empty Receive Packet");
        }
    }

    public void OnClickKnightDuel()
    {
        CheckKnightModeIn();
	}

    /// <summary>
    /// A level below "Knight_Level" shows "PvPLimitAccountLevel" and stops.
    /// </summary>
    public void CheckKnightModeIn()
    {
        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetNote("Knight_Level"))
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("PvPLimitAccountLevel"), GlobalTable.GetNote("Knight_Level")));
            return;

        }
        // From the town lobby, the first call swaps the lobby for this screen. Only a call made
        // while the lobby is hidden opens the knight duel UI.
        if (TownLobbyUI.Instance.gameObject.activeSelf)
        {
            TownLobbyUI.Instance.Hide();
            Show();
        }
        else
        {
            InKnightMode();
        }
       
    }

    public void InKnightMode()
    {
        PvpTeamManager.Instance.ShowKnightDuelUI();
    }

    /// <summary>
    /// Below "ChellangeOpenLevel" a message is shown and nothing else happens. Otherwise challenge
    /// data is requested, the quest UI is created if needed, and the challenge UI is shown.
    /// </summary>
    public void OnChallengeEnterClick()
    {
        if (UserInfo.Instance.UserInfoData.accountInfo.level < GlobalTable.GetProperty("ChellangeOpenLevel").Note)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ValueAccountLevelLimit"), GlobalTable.GetProperty("ChellangeOpenLevel").Note));
            return;
        }

        MagicTrialUI.Instance.SendChallengeData();
        Hide();
        // The quest UI is created from a prefab under the UI root the first time it is needed, and
        // its packet handlers are registered right away.
        if (AdvQuestUI.Instance == null)
        {
            GameObject objAdvQuestUI = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
            objAdvQuestUI.GetComponent<AdvQuestUI>().AddPacket();
        }

        ChallengeUI.Instance.Show();
        Hide();

    }

    /// <summary>
    /// Stores the server's challenge data and opens the challenge UI, hiding this screen.
    /// </summary>
    void Recv_S2C_ChallengeDataInfo(CPacket packet)
    {
        S2C_ChallengeDataInfo info = packet.GetBsonPacket<S2C_ChallengeDataInfo>();
        ChallengeDataInfo.Instance.ChallengeDataInfoInServer = packet.GetBsonPacket<S2C_ChallengeDataInfo>();
        // Negative challenge counts are raised to zero, so -2 is stored as 0, while 0 and positive
        // counts are kept as they are.
        ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes = ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes < 0 ? 0 : ChallengeDataInfo.Instance.ChallengeDataInfoInServer.ChallengeTimes;
        ChallengeUI.Instance.Show();
        Hide();

    }

    /// <summary>
    /// Hides both this screen and Obj_ModeUI before opening the attribute battle, and creates the
    /// quest UI if it does not exist yet.
    /// </summary>
    public void OnClickAttributeBattle()
    {
        HideToAttribute();
        AttributeBattleUI.Instance.Show();

        if (AdvQuestUI.Instance == null)
        {
            GameObject objAdvQuestUI = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
            objAdvQuestUI.GetComponent<AdvQuestUI>().AddPacket();
        }
    }

    /// <summary>
    /// The remaining entries pass straight to their own UI managers with no level check here.
    /// </summary>
    public void OnClickWorldBossUI()
    {
        MagicTrialUI.Instance.WorldBossEnterClick();
    }

    public void OnClickMagic()
    {
        MagicTrialUI.Instance.MagicTrialEnterClick();
        Hide();
    }

    public void OnClickHeroDuel()
    {
        HeroDuelUIManager.Instance.Show();
    }

    public void OnClickGhostTrain()
    {
        GhostTrainUIManager.Instance.Show();
    }
}
