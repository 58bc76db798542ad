/*
 * Drives the in-battle HUD for several battle modes: adventure quest, attribute battle, challenge,
 * trial, guild quest, guild PvP and world boss. It picks widgets, timers and the battle manager to
 * talk to from the current battle type. Awake sets the static Instance and hides everything, and
 * AddPacket registers handlers that turn server clear packets into result screens, reward lists
 * and local user-data updates. A once-per-second InvokeRepeating of ShowRealTime advances the
 * shared startTime counter. Update starts it when a manager raises its start flag, and that
 * counter also feeds the trial clear time and the challenge score factor. The back button and
 * Escape pause the battle behind an exit dialog whose callbacks either report a failure to the
 * server (StopAdvQuest) or restore time scale and resume (StopAdvCancel, StopAdvCancelTutorial).
 * After a result, GoBack and the replay and next-quest handlers reload the matching town scene and
 * deactivate this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdvQuestUI : MonoBehaviour
{
    /// <summary>
    /// Main HUD panel; HideQuestUI and the sweep result hide it together with _buttonUIPanel, and
    /// ShowQuestUIPanel turns both back on.
    /// </summary>
    public UIPanel _questUIPanel;
    public UIPanel _buttonUIPanel;

    /// <summary>
    /// Set by the first instance whose Awake runs while it is null, and cleared in OnDestroy;
    /// static members such as ShowTimeLabel read through it, so they need a live instance.
    /// </summary>
    static public AdvQuestUI Instance;

    /// <summary>
    /// Show displays this button in every battle type except trial, where Btn_Remind is shown in
    /// its place.
    /// </summary>
    public GameObject Btn_AutoSkill;

    /// <summary>
    /// OnToggleAuto switches the children of this panel on or off to match the battle manager's new
    /// IsAuto value.
    /// </summary>
    public UIPanel _autoEffect;
    /// <summary>
    /// Plays "on" or "off" to mirror the auto-play state; OnToggleAuto also sets playAutomatically
    /// so the clip matches when the object is re-enabled.
    /// </summary>
    public Animation _autoButtonAni;

    public GameObject Btn_Remind;
    public UILabel label_Remind;
    /// <summary>
    /// Trial path arrows; OnClickRemind asks each one to check whether it marks the next room.
    /// </summary>
    public TrialRemindArrow[] arrows;
    /// <summary>
    /// Set by OnClickRemind, which ignores further clicks while it stays true.
    /// </summary>
    public bool isRemindMode;

    
    public UIPanel _autoEffectSkill;
    public Animation _autoButtonAniSkill;
    /// <summary>
    /// Starts true, but ShowQuestUIPanel resets it to false before deciding whether to switch auto
    /// skill on.
    /// </summary>
    private bool isAutoSkill = true;
    /// <summary>
    /// PlayerPrefs key; OnClickAutoSkill writes 1 when auto skill is switched on, and
    /// isFirstAutoLevel reads it.
    /// </summary>
    private string autoSkillSave = "autoSkillSave";
    /// <summary>
    /// When true, GoBack, the replay and next-quest handlers and the reward coroutines write it
    /// back into the battle manager's IsAuto before leaving the battle; these paths only copy it
    /// when it is true.
    /// </summary>
    public bool _tempAuto = false;

    /// <summary>
    /// Cooldowns of these buttons and of _accessorySkillButton are cleared together by
    /// ResetSkillButton.
    /// </summary>
    public SkillButton[] _skillButton;
    public SkillButton _accessorySkillButton;

    public UITable _partyHeroSlotTable;
    /// <summary>
    /// Slot order matches the index passed to ChangeHeroSlot and PlayerManager.ChangeCharacter;
    /// only active slots are rescaled.
    /// </summary>
    public PartyHeroSlot[] _partyHeroSlot;        
    
    public UILabel _getGoldLabel;
    public Animation _getGoldAnimation;

    /// <summary>
    /// Clip "start_NoJoyStick" is played by PlayStartUIAni, which waits for it to end before
    /// selecting the first hero.
    /// </summary>
    public Animation _questUIAnimation;                // start_NoJoyStick

    public GameObject _positionBuffToolTip;
    public GameObject _prefabBuffToolTip;
    /// <summary>
    /// Created once, on the first ShowQuestUIPanel call where both the anchor and prefab are set,
    /// then reused for every later battle.
    /// </summary>
    public BattleBuffToolTip _battleBuffToolTipUI = null;

    /// <summary>
    /// Step markers on the adventure progress bar; FixedUpdate interpolates _playerPosObj between
    /// two of them.
    /// </summary>
    public GameObject[] _stepPosObj;
    public GameObject _playerPosObj;

    public GameObject _placeInfoObj;
    public UILabel _questName;


    //친구 영웅 
    public UISprite _friendHeroIcon;
    public UILabel _friendHeroActiveTimer;
    public UIButton _callFriendHeroButton;
    public GameObject _friendUsedSprite;

    /// <summary>
    /// Movement joystick; its axis targets are rebound to the current play character whenever
    /// manual control resumes or the hero changes.
    /// </summary>
    public EasyJoystick _heromovejoystick; // heroMovJoystick

    public UIButton _nomalSkillButton;

    public Animation _questClearRewardUIAnimation; // QuestClearRewardUI

    public UILabel StaticLabel_CallFriend;

    /// <summary>
    /// Real time of the last StopAdvCancel; OnBackButtonClick ignores a new exit request for 3
    /// seconds after it.
    /// </summary>
    public float _stopCancelTime;

    /// <summary>
    /// Looked up in Awake; null checks guard every write because the child path may be missing.
    /// </summary>
    private UILabel showTimeLabel;
    static public UILabel ShowTimeLabel { get { return Instance.showTimeLabel; } }
    public int _saveLevel;
    public string _saveExp;
    /// <summary>
    /// Scroll panel of the reward list; the sweep result moves it and zeroes its clip offset so the
    /// list opens at its start.
    /// </summary>
    private GameObject _dragPanel;

    private bool _isShowUI = false;

    /// <summary>
    /// Shows the challenge score or the world boss total damage; hidden in other modes.
    /// </summary>
    private UILabel _showIntegralLabel;                            //战斗 显示积分
    /// <summary>
    /// Challenge step countdown label; ShowChallengeNextStepTime hides it when the count reaches
    /// -1.
    /// </summary>
    private UILabel _showCountDownlabel;                           //战斗 步骤倒计时


    public UILabel _Challenge_step_Label;                          // ChallengeStep名字 


    /// <summary>
    /// Battle mode as set through AdvBattleType; Update, ShowRealTime, GoBack and the stop handlers
    /// branch on this field, while Show and ShowQuestUIPanel ask BattleManager for the current type
    /// instead.
    /// </summary>
    private BattleTypeEnum _AdvBattleType;

    public bool IsShowUI { get { return _isShowUI; } }

    /// <summary>
    /// Pause/exit button; Update only routes Escape to OnBackButtonClick while it is active.
    /// </summary>
    private GameObject _buttonBack;
        
    /// <summary>
    /// Hero slots per town object type; InitCastleHeroSlot lays slots out as type offset times this
    /// value plus the slot number.
    /// </summary>
    private const int kMaxTownObjectHero = 2;

    /// <summary>
    /// Seconds counted by ShowRealTime since the current timer started; OnEnable and ResetTime zero
    /// it, and both cancel handlers step it back by one before restarting the timer.
    /// </summary>
    private int startTime = 0;

    /// <summary>
    /// Challenge step countdown. ShowChallengeNextStepTime shows it, stops after displaying -1,
    /// then decrements once more, so a finished countdown rests at -2 until
    /// checkChallengeNextStepCountDown consumes it. From 3 the label shows 3, 2, 1, 0, -1.
    /// </summary>
    private int _ChallengeCountDownTime = 0;

    /// <summary>
    /// Set by ShowQuestWipOutResult and cleared by ShowQuestUIPanel; while true, GoBack returns to
    /// the hero UI instead of loading a town.
    /// </summary>
    public bool _bWipeOut = false;
    /// <summary>
    /// Elapsed trial seconds copied from startTime on every tick of a trial battle.
    /// </summary>
    public int TrialCostTime = 0;
    public GameObject _placeInfoTrialObj = null;
    /// <summary>
    /// One progress object per trial room level; UpdataQuestName shows only the one for the current
    /// level.
    /// </summary>
    public GameObject[] _trialRoomProgress;
    /// <summary>
    /// One progress bar per adventure step count; the bar for N steps is at index N - 1.
    /// </summary>
    public GameObject[] _advQuestProgress;
    
    // upper part.

    public TownObjectHpBar _townObjectHpBar;

    // Hero part.
    public BattleHeroSlotUI[] _battleHeroSlotUI = null;
    /// <summary>
    /// Instance of the castle hero prefab loaded by InitCastleHeroSlot; its children are the
    /// _battleHeroSlotUI entries.
    /// </summary>
    public GameObject castleHero;

    //길드 퀘스트 텀타임.
    public delegate void VoidDelegate();
    public VoidDelegate GuildQuestCountDownTime;
    //길드 트라이얼 클리어 정보.
    public S2C_Guild_Trial_Clear Guild_Trial_End;
    /// <summary>
    /// Set to true by ReplaySameScenceBut.
    /// </summary>
    public static bool opemReplay = false;

    public SkillButton NormalBtn;
    //nextAdventurePlay 액션을 위해 넘겨 줄 값.
    public int NextId = 0;

    private QuestTableData nextData;
    private QuestTableData curData;
    /// <summary>
    /// Set when a cleared quest advances to the next quest inside the same scene.
    /// </summary>
    public bool bNextAdventurePlayClick;

    /// <summary>
    /// Replaced by the reward arrays of the adventure or guild trial clear packets before
    /// AdvQuestClear shows them.
    /// </summary>
    public RewardItems[] RewardItemArray = new RewardItems[5];
    /// <summary>
    /// Time scale saved before the tutorial exit dialog freezes time; the cancel and stop handlers
    /// restore it. Defaults to 1.
    /// </summary>
    private float _saveTimeScale = 1f;

    /// <summary>
    /// VIP bonus gold from the last clear packet; added to the user's gold with the base reward and
    /// zeroed by GoBack.
    /// </summary>
    public int VIPGetGold { get; set; }
    public int VIPGetExp { get; set; }

    /// <summary>
    /// True once auto skill has been switched on in any session, because OnClickAutoSkill only ever
    /// writes 1 to the key.
    /// </summary>
    private bool isFirstAutoLevel
    {
        get { return PlayerPrefs.GetInt(autoSkillSave, 0) == 0 ? false : true; }
    }

    UIButton m_ButtonChat;

    private static Predicate<int> ahh;
    /// <summary>
    /// Caches child widgets by hierarchy path. The paths must match the prefab, or the lookups
    /// throw when the child is missing.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Score label for challenge and world boss battles.
        _showIntegralLabel = transform.FindChild("Quest/showPotintLabel").GetComponent<UILabel>();

        _showCountDownlabel = transform.FindChild("Quest/showCountDownLabel").GetComponent<UILabel>();

        // Looked up here with the other labels: a sweep's result reads it before Start has run.
        showTimeLabel = transform.FindChild("Quest/showTimeLabel").GetComponent<UILabel>();

        // Found by path because Show, HideButtonBack and the Escape handling all toggle or read
        // it.
        _buttonBack = transform.FindChild("ButtonPanel/Button_Back").gameObject;

        m_ButtonChat = transform.FindChild("ButtonPanel/Button_Chat").GetComponent<UIButton>();

        // Reward scroll panel inside the success result; only the sweep result repositions it.
        _dragPanel = transform.FindChild("QuestResultPanel/Panel_Success/AdvReward/DragPanel").gameObject;

        // Leaves the object inactive after Awake, so OnEnable, Start, Update and FixedUpdate first
        // run when Show or ShowQuestUIPanel activates it. It also hides the result UI and clears
        // spawned heroes if those singletons exist.
        ShowAllHide();
    }

    /// <summary>
    /// Last adventure clear packet; the replay and next-quest handlers read first_clear from it to
    /// decide whether the first-clear reward plays before leaving.
    /// </summary>
    public S2C_AdvClear _advClear;
    public S2C_ChallengeClear _ChallengeClear;
     
		
    /// <summary>
    /// Runs on the first activation, after Awake has already hidden the object, so the challenge
    /// step label and timer text start empty.
    /// </summary>
    void Start()
    {
        _Challenge_step_Label.gameObject.SetActive(false);

        if (showTimeLabel != null)
        {
            showTimeLabel.text = string.Empty;
        }
        
    }
		public int[] _itemID = new int[5];
		public int[] _itemCount = new int[5];
		public string[] _itemType = new string[5];

    /// <summary>
    /// Must be called before battles end so the clear packets reach these handlers; the adventure
    /// handler registered here also reads _advClear for the later replay decisions.
    /// </summary>
    public void AddPacket()
    {
        // Spelling differs between the handler name and the packet type; both refer to the
        // challenge clear.
        PacketManager.Instance.AddPacket(PacketType.Challenge_Clear, S2C_ChalengeClear_Recv);
        PacketManager.Instance.AddPacket(PacketType.Adv_Clear, S2C_AdvClear_Recv);
        PacketManager.Instance.AddPacket(PacketType.Adv_GameState, S2C_AdvGameState);
        PacketManager.Instance.AddPacket(PacketType.Adv_Trial_End, S2C_TrialClear);
        PacketManager.Instance.AddPacket(PacketType.Guild_Trial_Clear, Recv_Guild_Trial_Clear);

        PacketManager.Instance.AddPacket(PacketType.invasionboss_trigger, S2C_HasInvasionBoss_Recv);
    }

    /// <summary>
    /// Each activation restarts the elapsed counter and resets the auto skill label text to the
    /// "turn on" wording.
    /// </summary>
    void OnEnable()
    {
        startTime = 0;

        if (_autoButtonAniSkill.gameObject != null)
        {
            _autoButtonAniSkill.transform.GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("IsAutoSkillText");
        }
    }

    /// <summary>
    /// Clears the singleton so static accessors do not reach a destroyed object.
    /// </summary>
    void OnDestroy()
    {
        Instance = null;
    }

    public void ResetTime()
    {
        startTime = 0;
    }
    /// <summary>
    /// Current elapsed seconds, the same value getCurChallengeTime returns.
    /// </summary>
    public int GetTime
    {
        get { return startTime; }
    }
		
    /// <summary>
    /// Handles the Escape key, then starts timers when a battle manager raises a one-shot flag.
    /// </summary>
    void Update()
    {
        // 取消操作
		if (Input.GetKeyUp(KeyCode.Escape))
		{
            // Escape does nothing while a tutorial popup is visible or a scenario tutorial plays.
            if (TutorialUI.Instance == null || !TutorialUI.Instance.gameObject.activeSelf)
			{
				if (!ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
				{
					// With the back button visible, Escape means pause or leave: a running quest
					// opens the exit dialog, and a visible fail screen is confirmed.
					if (_buttonBack.activeSelf)
					{
						if (QuestManager.Instance != null && QuestManager.Instance.CheckIsPlaying())
						{
							OnBackButtonClick();
						}
						else if (AdvQuestFail.Instance && AdvQuestFail.Instance.gameObject.activeInHierarchy)
						{
							AdvQuestFail.Instance.OnOkButtonClick();
						}
					}
					else
					{
						// Without a back button, Escape first closes the friend list and stops
						// there; otherwise a visible result screen goes back to town.
						if (AdvFriendListUI.Instance != null && AdvFriendListUI.Instance.gameObject.activeSelf)
						{
							AdvFriendListUI.Instance.Hide();
							return;
						}
						if (AdvQuestResultUI.Instance != null && AdvQuestResultUI.Instance.gameObject.activeSelf)
						{
							GoBack();
						} 
					}
				}
			}
		}

        // Each manager's start flag is consumed by setting it false, so the timer restarts once
        // per start rather than every frame.
        if (_AdvBattleType == BattleTypeEnum.kAdvQuest)
        {
            if (QuestManager.Instance.AdvStart)
            {
                QuestManager.Instance.AdvStart = false;
                // Cancelling first keeps a single repeating invoke, so startTime grows by one per
                // second instead of once per active invoke.
                StopShowTime();
                InvokeRepeating("ShowRealTime", 0f, 1f);
            }
        }
        else if (_AdvBattleType == BattleTypeEnum.kBattleChallenge)
        {
            if (ChallengeBattleManager.Instance.AdvStart)
            {
                ChallengeBattleManager.Instance.AdvStart = false;
                StopShowTime();
                InvokeRepeating("ShowRealTime", 0f, 1f);
            }

            // A new challenge step loads its interval into the countdown and ticks it every second
            // from now.
            if (ChallengeBattleManager.Instance.ChallengeCountDownStart)
            {
                _ChallengeCountDownTime = ChallengeBattleManager.Instance.GetChallengeIntervalTime();
                ChallengeBattleManager.Instance.ChallengeCountDownStart = false;
                _showCountDownlabel.gameObject.SetActive(true);
                InvokeRepeating("ShowChallengeNextStepTime", 0f, 1f);
            }
        }
        else if (_AdvBattleType == BattleTypeEnum.kBatttleTrial)
        {
            if (TrialBattleManager.Instance.AdvStart)
            {
                TrialBattleManager.Instance.AdvStart = false;
                StopShowTime();
                InvokeRepeating("ShowRealTime", 0f, 1f);
            }
        }
        else if (_AdvBattleType == BattleTypeEnum.kGuildQuest)
        {
            
        }

        // Separate if chain: guild PvP and world boss are checked independently of the branches
        // above.
        if (_AdvBattleType == BattleTypeEnum.kGuildPvp)
        {
            if (GuildPVPBattleManager.Instance.IsShowPVPTime)
            {
                GuildPVPBattleManager.Instance.IsShowPVPTime = false;
                StopShowTime();
                InvokeRepeating("ShowRealTime", 0f, 1f);
            }
        }
        else if (_AdvBattleType == BattleTypeEnum.kWorldBoss)
        {
            if (WorldBossBattleManager.Instance.AdvStart)
            {
                WorldBossBattleManager.Instance.AdvStart = false;
                StopShowTime();
                InvokeRepeating("ShowRealTime", 0f, 1f);
            }
        }
    }

    /// <summary>
    /// Timer tick: advances startTime even when the label is missing, then formats the label for
    /// the current mode.
    /// </summary>
    void ShowRealTime()
    {
        startTime++;

        if (showTimeLabel != null)
        {
            if (_AdvBattleType == BattleTypeEnum.kAdvQuest)
            {
                 showTimeLabel.text = QuestManager.Instance.QuestShowTime(startTime);
            }
            else if (_AdvBattleType == BattleTypeEnum.kBattleChallenge)
            {
                showTimeLabel.text = ChallengeBattleManager.Instance.QuestShowTime(startTime);
            }
            else if (_AdvBattleType == BattleTypeEnum.kBatttleTrial)
            {
                // Trial shows remaining time, totalTime minus elapsed: with 180 seconds total,
                // after 30 ticks the label shows 150 and TimeOver receives 150.
                showTimeLabel.text = TrialBattleManager.Instance.QuestShowTime(MagicTrialManager.Instance.totalTime - startTime);
                TrialBattleManager.Instance.TimeOver(MagicTrialManager.Instance.totalTime - startTime);
                TrialCostTime = startTime; //이 변수는 서버로 보낼 클리어 시간입니다.
            }
            else if (_AdvBattleType == BattleTypeEnum.kGuildQuest)
            {
            }

            if (_AdvBattleType == BattleTypeEnum.kGuildPvp)
            {
                showTimeLabel.text = GuildPVPBattleManager.Instance.QuestShowTime(GuildPVPBattleManager.Instance.GuildPVPTotalTime - startTime);
                // Guild PvP ends the match and stops ticking once remaining time reaches 0 or
                // below.
                if (GuildPVPBattleManager.Instance.GuildPVPTotalTime - startTime <= 0)
                {
                    GuildPVPBattleManager.Instance.TimeEnd();
                    CancelInvoke("ShowRealTime");
                }
            }
            else if (_AdvBattleType == BattleTypeEnum.kWorldBoss)
            {
                showTimeLabel.text = WorldBossBattleManager.Instance.QuestShowTime(WorldBossManager.Instance.TotalTime - startTime);
                // World boss stops only on an exact match, when startTime equals TotalTime, and
                // then plays the fail effect.
                if (startTime == WorldBossManager.Instance.TotalTime)
                {
                    WorldBossBattleManager.Instance.ShowChallengeFailEffect();
                    CancelInvoke("ShowRealTime");
                }
            }

            // Each tick pops the label from 1.5x to normal scale over 0.3 seconds.
            TweenScale tw = UITweener.Begin<TweenScale>(showTimeLabel.gameObject, 0.3f);
            tw.from = new Vector3(1.5f, 1.5f, 1f);
            tw.to = new Vector3(1f, 1f, 1f);
        }
    }

    /// <summary>
    /// Shows the current count, then decrements it. Stopping on -1 and decrementing afterwards
    /// leaves the counter at -2, the value checkChallengeNextStepCountDown waits for.
    /// </summary>
    void ShowChallengeNextStepTime()
    {
        if (_showCountDownlabel != null)
        {
            _showCountDownlabel.text = _ChallengeCountDownTime.ToString();
            TweenScale tw = UITweener.Begin<TweenScale>(_showCountDownlabel.gameObject, 0.3f);
            tw.from = new Vector3(1.5f, 1.5f, 1f);
            tw.to = new Vector3(1f, 1f, 1f);
            if (_ChallengeCountDownTime == -1)
            {
                CancelInvoke("ShowChallengeNextStepTime");
                _showCountDownlabel.gameObject.SetActive(false);
            }
            _ChallengeCountDownTime -= 1; 
        }
    }

    public void StopStepTime()
    {
        CancelInvoke("ShowChallengeNextStepTime");
    }

    public void StopShowTime()
    {
        CancelInvoke("ShowRealTime");
    }

    /// <summary>
    /// Returns true once after a finished countdown (value -2) and resets it to 0, so a second call
    /// returns false.
    /// </summary>
    public bool checkChallengeNextStepCountDown()
    {
        if (_ChallengeCountDownTime == -2)
        {
            _ChallengeCountDownTime = 0;
            return true;
        }

        return false;
    }

    public void ResetChallengeStepCountDown()
    {
        _ChallengeCountDownTime = 0;
    } 

    /// <summary>
    /// Activates the HUD and sets mode-specific buttons.
    /// </summary>
    public void Show()
    {
        // The back button only shows when the user has a QuestInfo for the quest ID stored in the
        // GamePauseButton_Disable global entry; a missing entry hides it.
        QuestInfo info = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("GamePauseButton_Disable").Note);

        if (info == null)
        {
            _buttonBack.SetActive(false);
        }
        else
        {
            _buttonBack.SetActive(true);
        }

        Main.Instance.onLeftButtonDown = false;

        // Activating here triggers OnEnable, which zeroes startTime.
        if (this.gameObject != null && !this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }

        _isShowUI = true;
        // Trial battles swap the auto skill button for the remind button.
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            Btn_AutoSkill.SetActive(false);
            Btn_Remind.SetActive(true);
        }
        else
        {
            Btn_AutoSkill.SetActive(true);
            Btn_Remind.SetActive(false);
        }

        _townObjectHpBar.Hide();
        CloseCastleBattleSlot();

        // During a scenario tutorial the joystick is hidden and the auto skill button is drawn as
        // on.
        if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
        {
            _heromovejoystick.gameObject.SetActive(false);

            _autoButtonAniSkill.Play("on");

            _autoButtonAniSkill.transform.GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("NoAutoSkillText");
        }
        else
            _heromovejoystick.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivates this object and hides the castle hero slots; OnEnable resets state on the next
    /// activation.
    /// </summary>
    public void Hide()
    {   
        if (this.gameObject != null && this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }

        CloseCastleBattleSlot();
    }

    /// <summary>
    /// Full teardown: this object, the result screen and the player's spawned heroes.
    /// </summary>
    public void ShowAllHide()
    {
        this.gameObject.SetActive(false);

        if (AdvQuestResultUI.Instance)
        {
            AdvQuestResultUI.Instance.Hide();
        }

        if (PlayerManager.Instance)
        {
            PlayerManager.Instance.ClearHero();
        }
    }

    /// <summary>
    /// Removes the friend hero before the result screen appears.
    /// </summary>
    public void ShowQuestResultPanel()
    {
        PlayerManager.Instance.RemoveFriendHero();
        AdvQuestResultUI.Instance.Show();
    }

    /// <summary>
    /// Sweep result: opens the clear panel with the swept rewards while the quest HUD, buttons,
    /// fail, boss and reward popups stay hidden.
    /// </summary>
    public void ShowQuestWipOutResult(int[] itemID, int[] itemCount, string[] itemType)
    {
        // GoBack reads this flag to return to the hero UI instead of loading a town.
        _bWipeOut = true;
        this.gameObject.SetActive(true);

        _questUIPanel.gameObject.SetActive(false);
        Instance._buttonUIPanel.gameObject.SetActive(false);

        AdvQuestFail.Instance.Hide();
        BossAppearUI.Instance.Hide();

        AdvQuestResultUI.Instance.Hide();
        QuestClearRewardUI.Instance.Hide();
        AdvQuestClearPanel.Instance.Show();

        AdvQuestClear.Instance.ShowWipeOut(itemID, itemCount, itemType);
        _dragPanel.transform.position  = new Vector3(-106f, -104f);
        _dragPanel.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
    }

    private List<int> listAwardTemp = new List<int>();

    /// <summary>
    /// Auto skill is unlocked when either the VIP grade or the account level reaches its threshold
    /// from the global table.
    /// </summary>
    bool autoSkillCome()
    {
        return (UserInfo.Instance.GetVipGrade() >= Table<GlobalTableData>.GetProperty("VipAutoSkill").Note || UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("LevelAutoSkill").Note) ? true : false;
    }

    /// <summary>
    /// Prepares the HUD at battle start: Show, per-mode widgets, result popup cleanup, buff
    /// tooltip, friend button and the initial auto and auto-skill state.
    /// </summary>
    public void ShowQuestUIPanel()
    {
        Show();
        // Stops a friend hero countdown from a previous battle; the string overload works because
        // CallFriendHero starts the coroutine by name.
        StopCoroutine("FriendHeroDestroy");
        UserInfo.Instance.UserInfoData.accountInfo.UpdateInvenCountBefore();
        _bWipeOut = false;
        this.gameObject.SetActive(true);

        PlaceInfoShow();
        m_ButtonChat.gameObject.SetActive(true);
        if (QuestClearRewardUI.Instance)
        {
            QuestClearRewardUI.Instance.Hide();
        }
        _questUIPanel.gameObject.SetActive(true);
        _buttonUIPanel.gameObject.SetActive(true);
        _showCountDownlabel.gameObject.SetActive(true);
        _getGoldAnimation.gameObject.SetActive(true);


        // Adventure quest shows place info sprites and the progress bar sized to the step count.
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            _showIntegralLabel.gameObject.SetActive(false);
            _showCountDownlabel.gameObject.SetActive(false);                           //战斗 步骤倒计时
            _questName.text = QuestManager.Instance.GetQuestName();

            Transform showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite01").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(true);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite02").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(true);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite03").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(true);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite04").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(true);
            
            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_infoback").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(true);

            showPlaceInfoEffect = transform.FindChild("Quest/PlayerPos/Player_Pos").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(true);
            _showCountDownlabel.gameObject.SetActive(false);

            for (int i = 0; i < _advQuestProgress.Length; i++)
            {
                _advQuestProgress[i].SetActive(false);
            }
            // With 3 steps, _advQuestProgress[2] is shown; a quest with no steps hides the player
            // marker instead.
            if (QuestManager.Instance.GetAllStep() > 0)
            {
                _advQuestProgress[QuestManager.Instance.GetAllStep() - 1].SetActive(true);
            }
            else
            {
                _playerPosObj.SetActive(false);
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            _placeInfoTrialObj.SetActive(false);

            for (int i = 0; i < _advQuestProgress.Length; i++)
            {
                _advQuestProgress[i].SetActive(false);
            }

            _showIntegralLabel.gameObject.SetActive(true);
            // Placeholder text, overwritten by updateShowIntegralLable at the end of this branch.
            _showIntegralLabel.text = "Integrals: 0";
            _showCountDownlabel.gameObject.SetActive(false);                           //战斗 步骤倒计时

            _questName.text = ChallengeBattleManager.Instance.GetQuestName();

            Transform showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite01").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite02").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite03").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite04").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            
            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_infoback").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/PlayerPos/Player_Pos").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            _Challenge_step_Label.gameObject.SetActive(true);
            udataShowChallengeStepNum();

            _showCountDownlabel.gameObject.SetActive(false);

            updateShowIntegralLable();
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            for (int i = 0; i < _advQuestProgress.Length; i++)
            {
                _advQuestProgress[i].SetActive(false);
            }

            // Trial clears the reward lists at once, before UpdataQuestName picks the room
            // progress object.
            if (AdvQuestClear.Instance)
            {
                AdvQuestClear.Instance.ItemClear();
            }

            _showIntegralLabel.gameObject.SetActive(false);
            _showCountDownlabel.gameObject.SetActive(false);                           //战斗 步骤倒计时

            UpdataQuestName();

            Transform showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite01").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite02").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite03").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite04").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            
            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_infoback").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/PlayerPos/Player_Pos").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            _Challenge_step_Label.gameObject.SetActive(false);

            _showCountDownlabel.gameObject.SetActive(false);
        }
        else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest) //길드 퀘스트
        {
            _showIntegralLabel.gameObject.SetActive(false);
            _showCountDownlabel.gameObject.SetActive(false);                           //战斗 步骤倒计时

            Transform showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite01").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite02").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite03").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite04").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            
            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_infoback").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/PlayerPos/Player_Pos").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            _Challenge_step_Label.gameObject.SetActive(false);

            _questName.gameObject.SetActive(false);
            m_ButtonChat.gameObject.SetActive(false);
            _showCountDownlabel.gameObject.SetActive(false);

            _getGoldAnimation.gameObject.SetActive(false);

            //길드 퀘스트 인스턴스 초기화.
            if (AdvFriendListUI.Instance != null)
            {
                AdvFriendListUI.Instance._friendHeroInfo = null;
            }

            if (showTimeLabel != null)
            {
                showTimeLabel.text = string.Empty;
            }
			
			for (int i = 0; i < _advQuestProgress.Length; i++)
			{
				_advQuestProgress[i].SetActive(false);
			}
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
        {
            _showIntegralLabel.gameObject.SetActive(false);
            _showCountDownlabel.gameObject.SetActive(false);
            Transform showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite01").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite02").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite03").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite04").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_infoback").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            showPlaceInfoEffect = transform.FindChild("Quest/PlayerPos/Player_Pos").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);
            _Challenge_step_Label.gameObject.SetActive(false);
            _questName.gameObject.SetActive(false);
            m_ButtonChat.gameObject.SetActive(false);
            _showCountDownlabel.gameObject.SetActive(false);

            for (int i = 0; i < _advQuestProgress.Length; i++)
            {
                _advQuestProgress[i].SetActive(false);
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {
            // for quest start, init progress - one.
            for (int i = 0; i < _advQuestProgress.Length; i++)
            {
                _advQuestProgress[i].SetActive(false);
            }

            _showIntegralLabel.gameObject.SetActive(true);
            updateWorldBossIntegralLable();
            _showCountDownlabel.gameObject.SetActive(false);                           //战斗 步骤倒计时

            Transform showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite01").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite02").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite03").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_info_sprite04").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/Adv_place_info/Adv_place_infoback").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            showPlaceInfoEffect = transform.FindChild("Quest/PlayerPos/Player_Pos").GetComponent<Transform>();
            showPlaceInfoEffect.gameObject.SetActive(false);

            _Challenge_step_Label.gameObject.SetActive(false);

            _questName.gameObject.SetActive(false);
            m_ButtonChat.gameObject.SetActive(false);

            _showCountDownlabel.gameObject.SetActive(false);
        }
        
        // Clears any reward lists and closes result, fail and clear panels left from the previous
        // battle.
        if (AdvQuestClear.Instance)
        {
            AdvQuestClear.Instance.ItemClear();
        }

        if (AdvQuestResultUI.Instance)
        {
            AdvQuestResultUI.Instance.Hide();
        }

        if (AdvQuestFail.Instance)
        {
            AdvQuestFail.Instance.Hide();
        }

        if (AdvQuestClearPanel.Instance)
        {
            AdvQuestClearPanel.Instance.Hide();
        }
        
        // Resets the gold counter to 0, which also replays the gold animation.
        SetGetGold(0);

        if (_battleBuffToolTipUI == null && _positionBuffToolTip != null && _prefabBuffToolTip != null)
        {
            GameObject prefab = NGUITools.AddChild(_positionBuffToolTip, _prefabBuffToolTip);

            if (prefab != null)
            {
                _battleBuffToolTipUI = prefab.GetComponent<BattleBuffToolTip>();
            }
        }

        // Gives the tooltip the potion buff category matching the battle mode; other modes leave
        // it unchanged.
        if (_battleBuffToolTipUI != null)
        {
            if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
            {
                _battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kAdv);
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
            {
                _battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kChallenge);
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
            {
                _battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kTrial);
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
            {
                _battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kGuildQuest);
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
            {
                _battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kGuildPVP);
            }
            else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
            {
                _battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kWorldBoss);
            }
        }
        // The call-friend button only appears when a friend hero was picked. Challenge, trial and
        // world boss hide it again below.
        if (AdvFriendListUI.Instance._friendHeroInfo != null)
        {
            _friendHeroIcon.spriteName = HeroTable.GetProperty(AdvFriendListUI.Instance._friendHeroInfo.hero_table_id).IconID;
            _callFriendHeroButton.gameObject.SetActive(true);
            _callFriendHeroButton.transform.Find("StaticLabel_CallFriend").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_Lobby_Friend");
        }
        else
        {
            _callFriendHeroButton.gameObject.SetActive(false);
        }

        _friendHeroActiveTimer.gameObject.SetActive(false);
        _friendUsedSprite.SetActive(false);

        _autoButtonAni.gameObject.SetActive(true);
        // Auto skill starts off. In each mode below where it is unlocked, OnClickAutoSkill(false)
        // skips the unlock prompt and flips this to true. That call also runs OnToggleAuto, so the
        // battle manager's IsAuto is inverted as well.
        isAutoSkill = false;

        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            //한번도 자동전투를 켰던 게 아니라면 무조건 수동으로 설정 
            if (ScenarioTutorialManager.Instance == null || !ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
            {
                // If the adventure is already in auto play and auto skill was never switched on in
                // any session, the button shows "off" and auto skill stays off.
                if (autoSkillCome() && QuestManager.Instance.IsAuto && !isFirstAutoLevel)
                {
                    _autoButtonAni.Play("off");

                    return;
                }
            }

            if (autoSkillCome())
            {
                _autoButtonAni.Play("on");
                isAutoSkill = false;
                OnClickAutoSkill(false);
            }
            else
            {
                _autoButtonAni.Play("off");
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            if (autoSkillCome())
            {
                _autoButtonAni.Play("on");
                
                isAutoSkill = false;
                OnClickAutoSkill(false);
            }
            else
            {
                _autoButtonAni.Play("off");
            }
            _callFriendHeroButton.gameObject.SetActive(false);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            if (autoSkillCome())
            {
                _autoButtonAni.Play("on");
                
                isAutoSkill = false;
                OnClickAutoSkill(false);
            }
            else
            {
                _autoButtonAni.Play("off");
            }
            _callFriendHeroButton.gameObject.SetActive(false);
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {           
            if (autoSkillCome())
            {
                _autoButtonAni.Play("on");

                isAutoSkill = false;
                OnClickAutoSkill(false);
            }
            else
            {
                _autoButtonAni.Play("off");
            }
            _callFriendHeroButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Auto skill toggle. Button clicks pass true and get the unlock prompt when auto skill is
    /// still locked. Each real toggle also inverts auto play through OnToggleAuto before
    /// PlayerManager receives the new auto skill value.
    /// </summary>
    public void OnClickAutoSkill(bool needFightRatio = true)
    {
        if(needFightRatio&&!autoSkillCome())
        {
            FightRatioUI.Instance.SetAutoSkill();
            return;
        }
            isAutoSkill = !isAutoSkill;

            OnToggleAuto();

            PlayerManager.Instance.SetAdvAutoSkill(isAutoSkill);
     
            if (isAutoSkill == true)
            {
                _autoButtonAniSkill.Play("on");

                _autoButtonAniSkill.transform.GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("NoAutoSkillText");

                // Only switching on writes the saved flag; switching off leaves it at 1.
                PlayerPrefs.SetInt(autoSkillSave, 1);
            }
            else
            {
                _autoButtonAniSkill.Play("off");

                _autoButtonAniSkill.transform.GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("IsAutoSkillText");               
            }  
    }
    /// <summary>
    /// Spends one trial hint: with none left it shows the shortage prompt, otherwise it enters
    /// remind mode, shows the remaining count and lets each arrow mark the next room.
    /// </summary>
    public void OnClickRemind()
    {
        if (isRemindMode)
            return;
        
        if (TrialBattleManager.Instance.restRemindTime <= 0)
        {
            FightRatioUI.Instance.SetRemindLack();
            return;
        }

        isRemindMode = true;
        TrialBattleManager.Instance.restRemindTime--;
        label_Remind.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("MazeRoadTips"), TrialBattleManager.Instance.restRemindTime);

        for (int i = 0; i < arrows.Length; i++)
        {
            arrows[i].CheckIsNext();
        }
    }


    public void PlayStartAni()
    {
        StartCoroutine(PlayStartUIAni());
    }

    /// <summary>
    /// Polls every 0.1 seconds until the start clip ends, so the first hero is selected and auto
    /// play reset only after the intro.
    /// </summary>
    IEnumerator PlayStartUIAni()
    {
        _questUIAnimation.Play("start_NoJoyStick");

        while (_questUIAnimation.isPlaying)
        {
            yield return new WaitForSeconds(0.1f);
        }

        Instance.ChangeHeroSlot(0);


        if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
        {
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kAdvPlayUI, this.gameObject);
        }

        PlayerManager.Instance.ResetPlayAuto();

        UpdateAutoPlayEffect();
    }

    /// <summary>
    /// Syncs the auto button clip with the current manager's IsAuto. Guild quest and guild PvP are
    /// not handled here.
    /// </summary>
    public void UpdateAutoPlayEffect()
    {
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            if (QuestManager.Instance.IsAuto)
            {
                _autoButtonAni.Play("on");
            }
            else
            {
                _autoButtonAni.Play("off");
            }

            // In adventures, auto skill that is on is pushed back to PlayerManager, since
            // ResetPlayAuto may have changed the player's state.
            if (isAutoSkill)
            {
                PlayerManager.Instance.SetAdvAutoSkill(isAutoSkill);
                _autoButtonAniSkill.Play("on");
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            if (TrialBattleManager.Instance.IsAuto)
            {
                _autoButtonAni.Play("on");
            }
            else
            {
                _autoButtonAni.Play("off");
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            if (ChallengeBattleManager.Instance.IsAuto)
            {
                _autoButtonAni.Play("on");
            }
            else
            {
                _autoButtonAni.Play("off");
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {
            if (WorldBossBattleManager.Instance.IsAuto)
            {
                _autoButtonAni.Play("on");
            }
            else
            {
                _autoButtonAni.Play("off");
            }
        }
    }

    /// <summary>
    /// Hides the HUD panels and simple chat and marks the UI hidden, but leaves this object active
    /// so timers keep running.
    /// </summary>
    public void HideQuestUI()
    {
        _questUIPanel.gameObject.SetActive(false);
        _buttonUIPanel.gameObject.SetActive(false);
        _isShowUI = false;
        if (ChattingUI.Instance != null)
        {
            ChattingUI.Instance.HideSimpleChat();
        }

        CloseCastleBattleSlot();
    }

    /// <summary>
    /// Inverts IsAuto on the current mode's battle manager, toggles the auto effect and resets
    /// player automation.
    /// </summary>
    public void OnToggleAuto()
    {
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            QuestManager.Instance.IsAuto = !QuestManager.Instance.IsAuto;

            NGUITools.SetActiveChildren(_autoEffect.gameObject, QuestManager.Instance.IsAuto);

            PlayerManager.Instance.ResetPlayAuto();

            // With the joystick option in adventure and challenge, the joystick is rebound to the
            // play character only when auto play turns off.
            if (GameOptionsUI.Instance.IsJoystick)
            {
                if (QuestManager.Instance.IsAuto)
                {
                    _autoButtonAni.Play("on");
                    _autoButtonAni.playAutomatically = true;
                }
                else
                {
                    _autoButtonAni.Play("off");
                    _autoButtonAni.playAutomatically = false;

                    // Both joystick axes move the play character along its local Z axis.
                    _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                    _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                    _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                    _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                    _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                    _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
                }
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
        {
            ChallengeBattleManager.Instance.IsAuto = !ChallengeBattleManager.Instance.IsAuto;

            NGUITools.SetActiveChildren(_autoEffect.gameObject, ChallengeBattleManager.Instance.IsAuto);

            PlayerManager.Instance.ResetPlayAuto();

            if (GameOptionsUI.Instance.IsJoystick)
            {
                if (ChallengeBattleManager.Instance.IsAuto)
                {
                    _autoButtonAni.Play("on");
                    _autoButtonAni.playAutomatically = true;
                }
                else
                {
                    _autoButtonAni.Play("off");
                    _autoButtonAni.playAutomatically = false;

                    _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                    _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                    _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                    _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                    _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                    _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
                }
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
        {
            TrialBattleManager.Instance.IsAuto = !TrialBattleManager.Instance.IsAuto;

            NGUITools.SetActiveChildren(_autoEffect.gameObject, TrialBattleManager.Instance.IsAuto);

            PlayerManager.Instance.ResetPlayAuto();

            // Unlike adventure and challenge, trial, guild and world boss modes rebind the
            // joystick whether auto turned on or off.
            if (GameOptionsUI.Instance.IsJoystick)
            {
                if (TrialBattleManager.Instance.IsAuto)
                {
                    _autoButtonAni.Play("on");
                    _autoButtonAni.playAutomatically = true;
                }
                else
                {
                    _autoButtonAni.Play("off");
                    _autoButtonAni.playAutomatically = false;
                }

                _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
        {
            GuildQuestBattleManager.Instance.IsAuto = !GuildQuestBattleManager.Instance.IsAuto;

            NGUITools.SetActiveChildren(_autoEffect.gameObject, GuildQuestBattleManager.Instance.IsAuto);

            PlayerManager.Instance.ResetPlayAuto();

            if (GameOptionsUI.Instance.IsJoystick)
            {
                if (GuildQuestBattleManager.Instance.IsAuto)
                {
                    _autoButtonAni.Play("on");
                    _autoButtonAni.playAutomatically = true;
                }
                else
                {
                    _autoButtonAni.Play("off");
                    _autoButtonAni.playAutomatically = false;
                }

                _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
        {
            GuildPVPBattleManager.Instance.IsAuto = !GuildPVPBattleManager.Instance.IsAuto;

            NGUITools.SetActiveChildren(_autoEffect.gameObject, GuildPVPBattleManager.Instance.IsAuto);

            PlayerManager.Instance.ResetPlayAuto();

            if (GameOptionsUI.Instance.IsJoystick)
            {
                if (GuildPVPBattleManager.Instance.IsAuto)
                {
                    _autoButtonAni.Play("on");
                    _autoButtonAni.playAutomatically = true;
                }
                else
                {
                    _autoButtonAni.Play("off");
                    _autoButtonAni.playAutomatically = false;
                }

                _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
            }
        }
        else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
        {
            WorldBossBattleManager.Instance.IsAuto = !WorldBossBattleManager.Instance.IsAuto;

            NGUITools.SetActiveChildren(_autoEffect.gameObject, WorldBossBattleManager.Instance.IsAuto);

            PlayerManager.Instance.ResetPlayAuto();

            if (GameOptionsUI.Instance.IsJoystick)
            {
                if (WorldBossBattleManager.Instance.IsAuto)
                {
                    _autoButtonAni.Play("on");
                    _autoButtonAni.playAutomatically = true;
                }
                else
                {
                    _autoButtonAni.Play("off");
                    _autoButtonAni.playAutomatically = false;
                }

                _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
            }
        }
    }

    /// <summary>
    /// Skill buttons map to skill slots 1 to 4 in PlayerManager.UseSkill.
    /// </summary>
    public void OnSkill1()
    {
        PlayerManager.Instance.UseSkill(1);
    }
    public void OnSkill2()
    {
        PlayerManager.Instance.UseSkill(2);
    }
    public void OnSkill3()
    {
        PlayerManager.Instance.UseSkill(3);
    }
    public void OnSkill4()
    {
        PlayerManager.Instance.UseSkill(4);
    }
    public void OnAccessorySkillClick()
    {
        PlayerManager.Instance.UseSkillAccessorySkill();
    }

    /// <summary>
    /// In manual mode a press of the basic attack sets IsAutoNomal on the current manager; in auto
    /// mode only the click effect plays. Guild quest and PvP only get the effect.
    /// </summary>
    public void OnNomalSkillPress()
    {
        if(_AdvBattleType == BattleTypeEnum.kAdvQuest)
        {
            if (!QuestManager.Instance.IsAuto)
            {
                QuestManager.Instance.IsAutoNomal = true;
            }           
        }
        else if(_AdvBattleType == BattleTypeEnum.kBattleChallenge)
        {
            if (!ChallengeBattleManager.Instance.IsAuto)
            {
                ChallengeBattleManager.Instance.IsAutoNomal = true;
            }
        }
        else if (_AdvBattleType == BattleTypeEnum.kBatttleTrial)
        {
            if (!TrialBattleManager.Instance.IsAuto)
            {
                TrialBattleManager.Instance.IsAutoNomal = true;
            }
        }
        else if (_AdvBattleType == BattleTypeEnum.kWorldBoss)
        {
            if (!WorldBossBattleManager.Instance.IsAuto)
            {
                WorldBossBattleManager.Instance.IsAutoNomal = true;
            }
        }
        NormalBtn.PlayClickNormal();
    }

    public void OnNomalSkillRelease()
    {
    }

    /// <summary>
    /// Leaves the battle for the mode's lobby or town and resets per-battle state. It also serves
    /// as the Escape action on a visible result screen.
    /// </summary>
    public void GoBack()
    {
        PlaceInfoHide();
        AdvQuestResultUI.Instance.ClearInstanceList();

        // After a sweep there is no battle scene to leave, so it returns to the hero UI for
        // adventure or guild trial and stops here.
        if (_bWipeOut)
        {
            Hide();
            HeroUIManager.Instance.ShowWipeOut();
            HeroUITeam.Instance.Setup();

            if (!QuestManager.Instance.IsGuildTrialMode)
            {
                HeroUIStateAdv.Instance.Show();
            }
            else // 길드 트라이얼
            {
                HeroUIStateGuildTrial.Instance.Show();
            }
            TopInfoUI.Instance.Show();
           
            return;
        }

        if (_AdvBattleType == BattleTypeEnum.kAdvQuest)
        {
            // Once the quest is cleared, going back is ignored until the result screen is visible.
            if (QuestManager.Instance._bQuestClear && !AdvQuestResultUI.Instance.gameObject.activeSelf)
            {
                return;
            }

            // The lobby remembers the next quest as its last index, but only when that quest
            // exists in the quest table; common and elite keep separate indices.
            if (QuestManager.Instance._bQuestClear && QuestLobbyUI.Instance && Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID + 1) != null)
            {
                if (QuestManager.Instance.questType == QuestType.Common)
                    QuestLobbyUI.Instance.SetLastCommonIndex(QuestManager.Instance.CurCurQuestID + 1);
                else if (QuestManager.Instance.questType == QuestType.Elite)
                    QuestLobbyUI.Instance.SetLastEliteIndex(QuestManager.Instance.CurCurQuestID + 1);
            }
            

            ShowAllHide();
            if (_tempAuto)
                QuestManager.Instance.IsAuto = _tempAuto;
            gameObject.SetActive(false);

            if (QuestManager.Instance.IsGuildTrialMode)
            {
                TownInfo.Instance.LoadTownWithGuildTrialLobby();
            }
            else
            {
            TownInfo.Instance.LoadTownWithAdvLobby();
            }
        }
        else if (_AdvBattleType == BattleTypeEnum.kAttributeBattle)
        {
            if (QuestManager.Instance._bQuestClear && !AdvQuestResultUI.Instance.gameObject.activeSelf)
            {
                return;
            }

            if (QuestManager.Instance._bQuestClear && QuestLobbyUI.Instance && Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID + 1) != null)
            {
                if (QuestManager.Instance.questType == QuestType.Common)
                    QuestLobbyUI.Instance.SetLastCommonIndex(QuestManager.Instance.CurCurQuestID + 1);
                else if (QuestManager.Instance.questType == QuestType.Elite)
                    QuestLobbyUI.Instance.SetLastEliteIndex(QuestManager.Instance.CurCurQuestID + 1);
            }


            ShowAllHide();
			if (_tempAuto)
				QuestManager.Instance.IsAuto = _tempAuto;
            gameObject.SetActive(false);
            TownInfo.Instance.LoadTownWithAttributeBattlePlay();
            AttributeBattleUI.Instance.Setup();
        }
        else if (_AdvBattleType == BattleTypeEnum.kBattleChallenge)
        {
            //champion 成功、失败 & 奖励发放UI
            if (ChallengeBattleManager.Instance._bQuestClear && !AdvQuestResultUI.Instance.gameObject.activeSelf)
            {
                return;
            }

            ShowAllHide();
            // Challenge always leaves with auto play off rather than restoring _tempAuto.
            ChallengeBattleManager.Instance.IsAuto = false;                     //champion 判断是否是自动战斗

            gameObject.SetActive(false);
            
            UserInfo.Instance.SendUserInfo(false);
            PvpModeUI.Instance.Show();
            TopInfoUI.Instance.ChangeState(global::TopInfoUI.TopInfoUIState.kPvpMode);
        }
        else if (_AdvBattleType == BattleTypeEnum.kBatttleTrial)
        {
            if (TrialBattleManager.Instance._bQuestClear && !AdvQuestResultUI.Instance.gameObject.activeSelf)
            {
                return;
            }

            ShowAllHide();
            if (_tempAuto)
                TrialBattleManager.Instance.IsAuto = _tempAuto;
            gameObject.SetActive(false);

            UserInfo.Instance.SendUserInfo(false);
            TownInfo.Instance.LoadTownWithTrialUI();
        }
        else if (_AdvBattleType == BattleTypeEnum.kGuildQuest)
        {
            // Guild quests have no clear gate, so leaving also works mid-battle.
            ShowAllHide();  //길드 퀘스트도 중단이 필요해서 if 조건을 넣으면 안됨
            gameObject.SetActive(false);            
            UserInfo.Instance.SendUserInfo(false);
            TownInfo.Instance.LoadTownWithGuildQuestUI();

        }  
        else if (_AdvBattleType == BattleTypeEnum.kWorldBoss)
        {
            ShowAllHide();
            gameObject.SetActive(false);
            UserInfo.Instance.SendUserInfo(false);
            TownInfo.Instance.LoadTownWithWorldBossUI();
        }

        // Guild PvP has no branch above, so for that mode only this reset and the stop below run.
        if (Instance != null)
        {
            Instance.VIPGetExp = 0;
            Instance.VIPGetGold = 0;
        }

        
        // Stops every character so nothing keeps acting while the town loads.
        CharacterManager.Instance.SetAllStop();
    }

    public void DisplayTrialRoomReward()
    {
        StartCoroutine(ShowRewardTrial());
    }

    /// <summary>
    /// First-clear reward sequence: shows the reward popup, waits for its clip unless the quest
    /// failed, then processes shards and shows the clear rewards from _advClear.
    /// </summary>
    IEnumerator ShowFirstRewardGoBack()
    {
        QuestClearRewardUI.Instance.Show();

        if (!QuestManager.Instance.IsQuestFail)
        {
            _questClearRewardUIAnimation.Play("QuestClearReward_A");
            while (_questClearRewardUIAnimation.IsPlaying("QuestClearReward_A"))
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        // Reset here so the next reward sequence plays its animation.
        QuestManager.Instance.IsQuestFail = false;

        if (_tempAuto)
            QuestManager.Instance.IsAuto = _tempAuto;

        QuestClearRewardUI.Instance.Hide();
		
		AdvQuestClear.Instance.PrcGetShard();
		
		RewardItemArray = _advClear.reward_items;
		
        AdvQuestClear.Instance.Show(RewardItemArray);
    }

    /// <summary>
    /// Shows active slot 0 at normal scale and shrinks the other active slots, then relays out the
    /// table.
    /// </summary>
    public void ResponUpdateHeroSlot()
    {
        int recentlyChanged = 0;

        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            if (!_partyHeroSlot[i].gameObject.activeSelf) continue;

            if (recentlyChanged == i)
            {
                _partyHeroSlot[i].ScaleNomal();
            }
            else
            {
                _partyHeroSlot[i].ScaleDown();
            }
        }

        _partyHeroSlotTable.Reposition();
    }

    IEnumerator ShowRewardTrial()
    {
        QuestClearRewardUI.Instance.ShowTrialReward();
        _questClearRewardUIAnimation.Play("QuestClearReward_A");
        while (_questClearRewardUIAnimation.IsPlaying("QuestClearReward_A"))
        {
            yield return new WaitForSeconds(0.1f);
        }
        if (_tempAuto)
            QuestManager.Instance.IsAuto = _tempAuto;

        QuestClearRewardUI.Instance.Hide();
    }

    void OnQuestMouseDown()
    {
        if (Main.Instance != null && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() && PlayerManager.Instance.GetPlayCharacter().IsActive())
        {
            Main.Instance.OnMouseDown();
        }
    }

    /// <summary>
    /// Enables the first heroCount slots and disables the rest; with 3 slots and heroCount 2, slots
    /// 0 and 1 show.
    /// </summary>
    public void SetQuestHeroSlotActive(int heroCount)
    {
        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            if (i < heroCount)
            {
                _partyHeroSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _partyHeroSlot[i].gameObject.SetActive(false);
            }
        }
    }


    //길드 퀘스트에서 메인 캐릭터 변경을 할 때.
    public void GuildQuestChangeHeroSlot(int selectIdx)
    {
        ChangeHeroSlot(selectIdx, true);
    }

    /// <summary>
    /// Selects the hero in slot selectIdx: enlarges its slot, shrinks the other active ones and
    /// switches PlayerManager's play character.
    /// </summary>
    public void ChangeHeroSlot(int selectIdx, bool isguildquest = false)
    {
        // Joystick adventure in manual mode: axis targets are cleared before the switch and
        // rebound to the new play character after it, so the joystick drives the newly selected
        // hero.
        if (GameOptionsUI.Instance.IsJoystick && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            if (!QuestManager.Instance.IsAuto)
            {
                _heromovejoystick.XAxisTransform = null;
                _heromovejoystick.YAxisTransform = null;
            }

            for (int i = 0; i < _partyHeroSlot.Length; i++)
            {
                if (!_partyHeroSlot[i].gameObject.activeSelf) continue;

                if (selectIdx == i)
                {
                    _partyHeroSlot[i].ScaleUp();
                }
                else
                {
                    _partyHeroSlot[i].ScaleDown();
                }
            }

            _partyHeroSlotTable.Reposition();

            PlayerManager.Instance.ChangeCharacter(selectIdx);

            if (!QuestManager.Instance.IsAuto)
            {
                _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
            }
        }

        // Runs for every mode and option: slot scaling, table relayout and the character switch.
        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            if (!_partyHeroSlot[i].gameObject.activeSelf) continue;

            if (selectIdx == i)
            {
                _partyHeroSlot[i].ScaleUp();
            }
            else
            {
                _partyHeroSlot[i].ScaleDown();
            }
        }

        _partyHeroSlotTable.Reposition();

        PlayerManager.Instance.ChangeCharacter(selectIdx);

        // These blocks repeat the switch with joystick rebinding for challenge and trial, keyed on
        // both QuestManager and that mode's manager not being in auto.
        if (GameOptionsUI.Instance.IsJoystick && !QuestManager.Instance.IsAuto)
        {
            if (!ChallengeBattleManager.Instance.IsAuto)
            {
                _heromovejoystick.XAxisTransform = null;
                _heromovejoystick.YAxisTransform = null;
            }

            for (int i = 0; i < _partyHeroSlot.Length; i++)
            {
                if (!_partyHeroSlot[i].gameObject.activeSelf) continue;

                if (selectIdx == i)
                {
                    _partyHeroSlot[i].ScaleUp();
                }
                else
                {
                    _partyHeroSlot[i].ScaleDown();
                }
            }

            _partyHeroSlotTable.Reposition();

            PlayerManager.Instance.ChangeCharacter(selectIdx);

            if (!ChallengeBattleManager.Instance.IsAuto)
            {
                _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
            }
        }
        if (GameOptionsUI.Instance.IsJoystick && !QuestManager.Instance.IsAuto)
        {
            if (!TrialBattleManager.Instance.IsAuto)
            {
                _heromovejoystick.XAxisTransform = null;
                _heromovejoystick.YAxisTransform = null;
            }

            for (int i = 0; i < _partyHeroSlot.Length; i++)
            {
                if (!_partyHeroSlot[i].gameObject.activeSelf) continue;

                if (selectIdx == i)
                {
                    _partyHeroSlot[i].ScaleUp();
                }
                else
                {
                    _partyHeroSlot[i].ScaleDown();
                }
            }

            _partyHeroSlotTable.Reposition();

            PlayerManager.Instance.ChangeCharacter(selectIdx);

            if (!TrialBattleManager.Instance.IsAuto)
            {
                _heromovejoystick.XAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;
                _heromovejoystick.YAxisTransform = PlayerManager.Instance.GetPlayCharacter().transform;

                _heromovejoystick.XTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.xAI = EasyJoystick.AxisInfluenced.Z;

                _heromovejoystick.YTI = EasyJoystick.PropertiesInfluenced.TranslateLocal;
                _heromovejoystick.yAI = EasyJoystick.AxisInfluenced.Z;
            }
        }
    }

    public void SetPartyHeroSlot(HeroCharacter hero, int heroIdx)
    {
        _partyHeroSlot[heroIdx].SetHero(hero, heroIdx);
    }

    /// <summary>
    /// Challenge clear result: ignored unless the challenge has reached kEnd. Success and fail both
    /// show the result screen, and any other value only refreshes user info and ends the battle.
    /// </summary>
    public void S2C_ChalengeClear_Recv(CPacket packet)
    {
        ConnectUI.Instance.Hide();

        if (ChallengeBattleManager.Instance.GetChallengeState() != ChallengeState.kEnd)
        {
            return;
        }

        // Kept in _ChallengeClear for other readers of the result.
        _ChallengeClear = packet.GetBsonPacket<S2C_ChallengeClear>();
        switch ((ChallengeClearResult)_ChallengeClear.ChallengeClearResult)
        {
            case ChallengeClearResult.kChallengeClearSuccess:
                AdvQuestResultUI.Instance.Show();
                break;
            case ChallengeClearResult.kChallengeClearFail:
                AdvQuestResultUI.Instance.Show();
                break;
        }

        UserInfo.Instance.SendUserInfo(false);

        BattleManager.Instance.EndBattle();

    }

    /// <summary>
    /// Trial clear result: success hides the HUD and fills the reward lists before showing the
    /// result screen.
    /// </summary>
    private void S2C_TrialClear(CPacket packet)
    {
        S2C_TrialEnd body = packet.GetBsonPacket<S2C_TrialEnd>();

        switch ((TrialClearResult)body.result)
        {
            case TrialClearResult.kTrialClearSuccess:
                Instance.HideQuestUI();
                SetTrialAwardCount(body.rewards);
                AdvQuestResultUI.Instance.Show();
                break;
            case TrialClearResult.kTrialClearFail:
                AdvQuestResultUI.Instance.Show();
                break;
            case TrialClearResult.kTrialClearMax:
                // The max result shows a message and returns before user info refresh and
                // EndBattle.
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AdventureClearHeroExpOrGoldMax"));
                return;
            default:
                break;

        }

        UserInfo.Instance.SendUserInfo(false);
        BattleManager.Instance.EndBattle();
        Main.Instance.responePosition = "Portal_S_1";
    }

    /// <summary>
    /// Fills AdvQuestClear's parallel lists from server trial rewards. It returns at once if they
    /// already hold entries, so a repeated call adds nothing.
    /// </summary>
    public void SetTrialAwardCount(TrialReward[] rewards)
    {
        if (AdvQuestClear.Instance._getItemCount != 0) return;
        listAwardTemp.Clear();

        if (rewards.Length <= 0) return;

        for (int i = 0; i < rewards.Length; i++)
        {
            // Items merge by ID: rewards of item 500 with counts 2 and 3 become one entry of count
            // 5. An ID of 0 is skipped.
            if (rewards[i].itemType == 0)//item
            {

                int ItemID = rewards[i].itemId;
                if (ItemID != 0 && !AdvQuestClear.Instance.getItemIDList.Contains(ItemID))
                {
                    AdvQuestClear.Instance._getItemCount += 1;
                    AdvQuestClear.Instance.getItemTypeList.Add("item");
                    AdvQuestClear.Instance.getItemIDList.Add(ItemID);
                    AdvQuestClear.Instance.getItemCountList.Add(rewards[i].itemCount);
                }
                else if (ItemID != 0 && AdvQuestClear.Instance.getItemIDList.Contains(ItemID))
                {
                    int index = AdvQuestClear.Instance.getItemIDList.IndexOf(ItemID);
                    AdvQuestClear.Instance.getItemCountList[index] += rewards[i].itemCount;
                }
            }

            else if (rewards[i].itemType == 1)
            {
                int heroID = rewards[i].itemId;

                if (heroID != 0)
                {
                    AdvQuestClear.Instance._getItemCount += 1;
                    AdvQuestClear.Instance.getItemTypeList.Add("hero");
                    AdvQuestClear.Instance.getItemIDList.Add(heroID);
                    AdvQuestClear.Instance.getItemCountList.Add(rewards[i].itemCount);
                }
            }
        }
    }

    /// <summary>
    /// Builds the same reward lists from the trial's completed rooms and their table rewards
    /// instead of a server packet.
    /// </summary>
    public void SetTrialAwardCount()
    {
        if (AdvQuestClear.Instance._getItemCount != 0) return;
        listAwardTemp.Clear();

        for (int i = 0; i < MagicTrialManager.Instance.ComplishedRoomList.Count; i++)
        {
            int roomID = MagicTrialManager.Instance.ComplishedRoomList[i];
            MagicTrialTableData get = Array.Find<MagicTrialTableData>(Table<MagicTrialTableData>.DataList, (rhs) =>
            {
                return rhs.RoomID == roomID;
            });

            // listAwardTemp records rooms already counted, so a room listed twice rewards once.
            if (get != null && !listAwardTemp.Contains(roomID))
            {
                listAwardTemp.Add(roomID);
                // Reads the first three reward slots only when the first one is non-zero, merging
                // item counts by ID as in the overload above.
                if (get.ItemRewardList[0] != 0)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        int ItemID = get.ItemRewardList[j];
                        if (ItemID != 0 && !AdvQuestClear.Instance.getItemIDList.Contains(ItemID))
                        {
                            AdvQuestClear.Instance._getItemCount += 1;
                            AdvQuestClear.Instance.getItemTypeList.Add("item");
                            AdvQuestClear.Instance.getItemIDList.Add(ItemID);
                            AdvQuestClear.Instance.getItemCountList.Add(get.ItemRewardCountList[j]);
                        }
                        else if (ItemID != 0 && AdvQuestClear.Instance.getItemIDList.Contains(ItemID))
                        {
                            int index = AdvQuestClear.Instance.getItemIDList.IndexOf(ItemID);
                            AdvQuestClear.Instance.getItemCountList[index] += get.ItemRewardCountList[j];
                        }
                    }
                }
                // Each non-zero hero among the first three entries becomes its own entry with
                // count 1.
                if (get.HeroRewardList[0] != 0)
                {
                    for (int j = 0; j < 3; j++)
                    {
                        int heroID = get.HeroRewardList[j];

                        if (heroID != 0)
                        {
                            AdvQuestClear.Instance._getItemCount += 1;
                            AdvQuestClear.Instance.getItemTypeList.Add("hero");
                            AdvQuestClear.Instance.getItemIDList.Add(heroID);
                            AdvQuestClear.Instance.getItemCountList.Add(1);
                        }
                    }
                }
            }
        }
    }
    

    /// <summary>
    /// Result 0 means an invasion boss is available, and its popup opens; other results do nothing.
    /// </summary>
    public void S2C_HasInvasionBoss_Recv(CPacket packet)
    { 
        S2C_ReqHasInvasionBoss responsePacket = packet.GetBsonPacket<S2C_ReqHasInvasionBoss>();
        
        if(responsePacket.result == 0)
        {
            AdvQuestInvasionBossUI.Instance.Show();
        }        
    }

    /// <summary>
    /// Adventure clear result: applies rewards locally (sub-hero exp, gold, stars, elite counts,
    /// boss shards) and opens the matching result UI.
    /// </summary>
    public void S2C_AdvClear_Recv(CPacket packet)
    {
        ConnectUI.Instance.Hide();

        // Packets arriving before the quest reached kEnd are dropped.
        if (QuestManager.Instance.GetQuestState() != QuestState.kEnd)
        {
            return;
        }

        S2C_AdvClear advClear = packet.GetBsonPacket<S2C_AdvClear>();
        // Stored for the replay and next-quest handlers, which play the first-clear reward when
        // first_clear is set.
        _advClear = advClear;

        //퀘스트 클리어하고 탐험 대원들(서브영웅들)에게 경험치 추가.
        for (int i = 0; i < HeroInven.Instance.townHeroList.Count; i++)
        {
            int mainHeroNum = HeroInven.Instance.HeroInvenData.party[HeroInven.Instance.HeroInvenData.selectPartyNumber][0];
            int star2HeroNum = HeroInven.Instance.HeroInvenData.party[HeroInven.Instance.HeroInvenData.selectPartyNumber][1];
            int star3HeroNum = HeroInven.Instance.HeroInvenData.party[HeroInven.Instance.HeroInvenData.selectPartyNumber][2];

            // Heroes in the first three slots of the selected party are skipped; every other town
            // hero gains the quest's exp.
            if (HeroInven.Instance.townHeroList[i].uid == star2HeroNum || HeroInven.Instance.townHeroList[i].uid == mainHeroNum || HeroInven.Instance.townHeroList[i].uid == star3HeroNum) continue;
            
                HeroInven.Instance.townHeroList[i].exp += advClear.getExp;            
            
        }

        VIPGetExp = _advClear.vip_bonus_exp;
        VIPGetGold = _advClear.vip_bonus_gold;

        // Resets time scale so the result clips and the WaitForSeconds polls below run at normal
        // speed.
        Time.timeScale = 1;


        switch ((AdvClearResult)advClear.advClearResult)
        {
            case AdvClearResult.kAdvClearSuccess:

                QuestManager.Instance.isSuccess = true;

                // A first clear outside guild trial plays the reward popup first; the coroutine
                // shows the clear rewards after the clip ends.
                if (_advClear != null && _advClear.first_clear && !QuestManager.Instance.IsGuildTrialMode)
                {
                    StartCoroutine(ShowFirstRewardGoBack());
                }
                else
                {
                    AdvQuestClear.Instance.PrcGetShard();
                   
					RewardItemArray = _advClear.reward_items;
					
					AdvQuestClear.Instance.Show(RewardItemArray);
                }

				if (advClear.eventGartherItemCount > 0)
				{
					GetCollectItemUI.Instance.Show(EventGatherType.kAdventure, advClear.eventGartherItemCount);
				}
				
				
                PlayerManager.Instance.RemoveFriendHero();

                // Local gold gets the base reward plus VIP bonus without waiting for a user info
                // refresh.
                UserInfo.Instance.UserInfoData.gold += _advClear.getGold + VIPGetGold;

                bool isCommon = Table<QuestTableData>.GetProperty(QuestStagePanel.Instance.GetCurStartQuestIndex).Type == (int)QuestType.Common;

                QuestInfo clearData = UserInfo.Instance.UserInfoData.GetQuestInfo(QuestStagePanel.Instance.GetCurStartQuestIndex);

                // A first clear appends a new QuestInfo to a copy of the array, one element
                // longer, with the earned stars.
                if (clearData == null)
                {
                    QuestInfo firstStalk = new QuestInfo();
                    firstStalk.questID = QuestStagePanel.Instance.GetCurStartQuestIndex;
                    firstStalk.starLevels = advClear.starRating;
                    if (!isCommon)
                    {
                        VipTableData vipInfo = VipTable.GetPropertyFromGrade(UserInfo.Instance.GetVipGrade());
                        firstStalk.resetCount = vipInfo.ElitePVEBuyCount;
                        // A new elite record starts one below the EliteTime_UpperLimit, matching
                        // the one-per-clear decrement on existing records; with a limit of 3 the
                        // counts go 2, 1, 0, 0.
                        firstStalk.wipeOutTimes = Table<GlobalTableData>.GetProperty("EliteTime_UpperLimit").Note - 1;
                    }

                    QuestInfo[] newQuestInfos = new QuestInfo[UserInfo.Instance.UserInfoData.questInfos.Length + 1];
                    for (int i = 0; i < newQuestInfos.Length - 1; i++)
                    {
                        newQuestInfos[i] = UserInfo.Instance.UserInfoData.questInfos[i];
                    }
                    newQuestInfos[newQuestInfos.Length - 1] = firstStalk;
                    UserInfo.Instance.UserInfoData.questInfos = newQuestInfos;
                }
                else
                {
                    // Stars only go up: a 2-star clear keeps an earlier 3.
                    if (advClear.starRating > clearData.starLevels)
                    {
                        clearData.starLevels = advClear.starRating;
                    }

                    if (!isCommon)
                    {
                        clearData.wipeOutTimes--;
                        if (clearData.wipeOutTimes < 0)
                            clearData.wipeOutTimes = 0;
                    }
                }

                int curAreaIndex = QuestListTable.GetDataFromQuestId(QuestStagePanel.Instance.GetCurStartQuestIndex).ID;
                AreaBossShard bossshard = Array.Find<AreaBossShard>(UserInfo.Instance.UserInfoData.areaBossShard, (rsh) =>
                {
                    return rsh.areaIndex == curAreaIndex;
                });

                // Shards from the reward popup and from the start packet's drop count are added to
                // this area's entry, or to a new appended entry when the area has none.
                if (bossshard != null)
                {
                    bossshard.shardCount += QuestClearRewardUI.Instance.shardRewardCnt + QuestStagePanel.Instance.advStart.shardDropCount;
                    // Zeroed only in this branch, after the popup's count has been added.
                    QuestClearRewardUI.Instance.shardRewardCnt = 0;
                }
                else
                {
                    int count = UserInfo.Instance.UserInfoData.areaBossShard.Length;
                    bossshard = new AreaBossShard();

                    bossshard.shardCount = QuestClearRewardUI.Instance.shardRewardCnt + QuestStagePanel.Instance.advStart.shardDropCount;
                    bossshard.getCountNormal = 0;
                    bossshard.getCountBoss = 0;
                    bossshard.areaIndex = curAreaIndex;

                    AreaBossShard[] newList = new AreaBossShard[count + 1];
                    for (int i = 0; i < newList.Length - 1; i++)
                    {
                        newList[i] = UserInfo.Instance.UserInfoData.areaBossShard[i];
                    }
                    newList[newList.Length - 1] = bossshard;

                    UserInfo.Instance.UserInfoData.areaBossShard = newList;
                }

                if (TopInfoUI.Instance)
                {
                    TopInfoUI.Instance.UpdateTopInfo();
                }

                if (AccountUI.Instance)
                {
                    AccountUI.Instance.SetAdvAfterLevel();
                    AccountUI.Instance.CheckAccountLevelUp();
                }
                break;
            case AdvClearResult.kAdvClearFail:

                QuestManager.Instance.isSuccess = false;

                // A failed run still credits its gold and VIP bonus.
                UserInfo.Instance.UserInfoData.gold += _advClear.getGold + VIPGetGold;

                if (TopInfoUI.Instance)
                {
                    TopInfoUI.Instance.UpdateTopInfo();
                }

                AdvQuestResultUI.Instance.Show();

                break;
            // Invalid session and max share the exp-or-gold-max message; these results and the
            // error cases return before the back button is hidden.
            case AdvClearResult.kAdvClearInvalidSession:
            case AdvClearResult.kAdvClearMax:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AdventureClearHeroExpOrGoldMax"));
                return;
            case AdvClearResult.kAdvClearServerError:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InAppPurchaseUnkownErr"));
                return;
            
            case AdvClearResult.kInvalidMessage:
                return;
        }
        HideButtonBack();
    }

    /// <summary>
    /// Trial title is the quest name plus room name; only the progress object for the room level
    /// shows, so level 2 uses index 1.
    /// </summary>
    public void UpdataQuestName()
    {
        _questName.text = TrialBattleManager.Instance.GetQuestName() + MagicTrialManager.Instance.CurrentTrialTable.RoomName;
        if (!_placeInfoTrialObj.activeSelf)
            _placeInfoTrialObj.SetActive(true);

        for (int i = 0; i < _trialRoomProgress.Length; i++)
        {

            if (_trialRoomProgress[i].activeSelf)
            {
                _trialRoomProgress[i].SetActive(false);
            }
        }
        _trialRoomProgress[MagicTrialManager.Instance.CurrentTrialTable.RoomLevel - 1].SetActive(true);
    }

    /// <summary>
    /// Bounds- and null-checked; an out-of-range index reports no cooldown wait.
    /// </summary>
    public bool IsPartySlotWaitCoolTime(int idx)
    {
        if (idx >= 0 && idx < _partyHeroSlot.Length && _partyHeroSlot[idx] != null)
            return _partyHeroSlot[idx].IsWaitCoolTime();

        return false;
    }

    /// <summary>
    /// Formats with grouping, so 12345 shows as 12,345 (separator per current culture), and replays
    /// the gain animation.
    /// </summary>
    public void SetGetGold(int gold)
    {
        _getGoldLabel.text = gold.ToString("#,##0");
        _getGoldAnimation.Play("ani_GetGoldSprite_get");
    }

    public void HeroSlotEffectHide()
    {
        for (int i = 0; i < _partyHeroSlot.Length; i++)
        {
            _partyHeroSlot[i].HideEffect();
        }
    }

    /// <summary>
    /// Replay of the same quest: checks cost and limits, then either plays the first-clear reward
    /// or reloads the quest scene.
    /// </summary>
    public void OnReplayGameClick() //제자리 도전 실행 전 체크 
    {
        // The checks only run when all four singletons exist; otherwise replay proceeds without
        // them.
        if (QuestStagePanel.Instance != null && AdvFriendListUI.Instance != null && AccountUI.Instance != null && HeroUIValidation.Instance != null)
        {
            if (!QuestManager.Instance.IsGuildTrialMode)
            {
                switch (QuestManager.Instance.questType)
                {
                    case QuestType.Common:
                        if (!HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.kStartAdv))
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), this.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                            return;
                        }
                        break;
                    case QuestType.Elite:
                        if (!HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.KStartAdvElite))
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), this.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                            return;
                        }

                        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(QuestManager.Instance.CurCurQuestID);

                        // Elite replays also need remaining wipeOutTimes when the quest has a
                        // record.
                        if (questInfo != null && questInfo.wipeOutTimes <= 0)
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughAdventureTime"));
                            return;
                        }

                        break;
                    case QuestType.Attribute:
                        // Attribute dungeons compare the dungeon's key cost with adv_play_point;
                        // the buy prompt here targets UserInfo instead of this object.
                        int attributeNeedPewPewKey = Table<AttributeDungeonTableData>.GetProperty(QuestManager.Instance._curQuestTableData.ID).NeedItemNum;

                        if (attributeNeedPewPewKey > UserInfo.Instance.UserInfoData.adv_play_point)
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                            return;
                        }
                        break;
                }
            }
            else
            {
                // Guild trial replays stop once this trial's attempt count reaches GuildTrainTime.
                if (GuildTrialInfo.Instance.GetTimesById(GuildTrialInfo.Instance.CurTrialID) >= Table<GlobalTableData>.GetProperty("GuildTrainTime").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTrainNoTime"));
                    return;
                }
            }
        }

        if (_advClear != null && _advClear.first_clear)
        {
            StartCoroutine(ShowFirstRewardReplay());
        }
        else
        {
            // Like GoBack, a cleared quest cannot replay until the result screen is visible.
            if (QuestManager.Instance._bQuestClear && !AdvQuestResultUI.Instance.gameObject.activeSelf)
            {
                return;
            }

            TownInfo.Instance.LoadTownWithAdvReplay();
            ShowAllHide();
            UserInfo.Instance.SendUserInfo(false);
            if (_tempAuto)
                QuestManager.Instance.IsAuto = _tempAuto;
            gameObject.SetActive(false);
        }

        CharacterManager.Instance.SetAllStop();
    }


    /// <summary>
    /// First-clear variant of replay: hides the result screen, plays the reward popup, then reloads
    /// the same quest.
    /// </summary>
    IEnumerator ShowFirstRewardReplay()
    {
        AdvQuestResultUI.Instance.Hide();


        QuestClearRewardUI.Instance.Show();

        if (!QuestManager.Instance.IsQuestFail)
        {
            _questClearRewardUIAnimation.Play("QuestClearReward_A");
            while (_questClearRewardUIAnimation.IsPlaying("QuestClearReward_A"))
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        QuestManager.Instance.IsQuestFail = false;

        TownInfo.Instance.LoadTownWithAdvReplay();
        ShowAllHide();
        UserInfo.Instance.SendUserInfo(false);
        if (_tempAuto)
            QuestManager.Instance.IsAuto = _tempAuto;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// First-clear variant of next play: after the reward popup it loads NextId, or continues after
    /// a visible fail panel; otherwise it shows the no-quest message.
    /// </summary>
    IEnumerator ShowFirstRewardNextReplay()
    {
        AdvQuestResultUI.Instance.Hide();


        QuestClearRewardUI.Instance.Show();

        if (!QuestManager.Instance.IsQuestFail)
        {
            _questClearRewardUIAnimation.Play("QuestClearReward_A");
            while (_questClearRewardUIAnimation.IsPlaying("QuestClearReward_A"))
            {
                yield return new WaitForSeconds(0.1f);
            }
        }

        QuestManager.Instance.IsQuestFail = false;

        if (Table<QuestTableData>.GetProperty(NextId) != null || (AdvQuestResultUI.Instance != null && AdvQuestResultUI.Instance._failPanel.activeSelf))
        {
            TownInfo.Instance.LoadTownWithAdvNextPlay();
            ShowAllHide();
            UserInfo.Instance.SendUserInfo(false);
            if (_tempAuto)
                QuestManager.Instance.IsAuto = _tempAuto;
            gameObject.SetActive(false);
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AdvNextAreaPlayNotFountQuest"));
        }

        TopInfoUI.Instance.Show();
    }

    /// <summary>
    /// Start cost check by quest type. It pushes a buy prompt and returns false when keys are
    /// short, and returns true for types it does not know.
    /// </summary>
    public bool CheckPayment()
    {
        switch (QuestManager.Instance.questType)
        {
            case QuestType.Common:
                {
                    if (!HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.kStartAdv))
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                        return false;
                    }
                }
                break;
            case QuestType.Elite:
                {
                    if (!HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.KStartAdvElite))
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                        return false;
                    }
                }
                break;
            case QuestType.Attribute:
                {
                    int attributeNeedPewPewKey = Table<AttributeDungeonTableData>.GetProperty(QuestManager.Instance._curQuestTableData.ID).NeedItemNum;

                    if (attributeNeedPewPewKey > UserInfo.Instance.UserInfoData.adv_play_point)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey", InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                        return false;
                    }
                }
                break;
            default:
                {
                    return true;
                }
        }

        return true;
    }

    /// <summary>
    /// Moves to the neighbouring quest: the next one after a clear, the previous one after a
    /// failure. It stays in the scene when both share one, and otherwise reloads through the town.
    /// </summary>
    public void OnNextAdventurePlayClick()
    {
        if (!QuestManager.Instance.IsGuildTrialMode)
        {
            if (!CheckPayment())
                return;
        }
        else
        {
            // Guild trial checks the attempt limit of the following trial ID.
            int trialID = GuildTrialInfo.Instance.CurTrialID + 1;
            if (GuildTrialInfo.Instance.GetTimesById(trialID) >= Table<GlobalTableData>.GetProperty("GuildTrainTime").Note)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTrainNoTime"));
                return;
            }
        }

        if (QuestManager.Instance._bQuestClear)
        {
            if (QuestManager.Instance.IsGuildTrialMode)
            {
                curData = Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID);
                nextData = Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID + 1);
            }
            else
            {
                curData = Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID);
                nextData = Table<QuestTableData>.GetProperty(GetNextQuestID(true));
            }
        }
        else
        {
            if (QuestManager.Instance.IsGuildTrialMode)
            {
                curData = Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID);
                // After a failed guild trial the neighbour is the previous ID.
                nextData = Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID - 1);
            }
            else
            {
                curData = Table<QuestTableData>.GetProperty(QuestManager.Instance.CurCurQuestID);
                nextData = Table<QuestTableData>.GetProperty(GetNextQuestID(false));
            }
        }

        NextId = nextData != null ? nextData.id : 0;

        if (nextData != null && QuestManager.Instance.questType == QuestType.Elite)
        {
            // Elite star gate. For id 10023: 23 / 10 * 10 = 20, plus 10001 gives 10021, the quest
            // whose stars are summed first. The required total is 10 times the last digit, here
            // 30.
            int areaquestNum = (nextData.id % 100 / 10 * 10) + 10000 + 1;
            int questCount = QuestListTable.GetQuestCountFromQuestId(areaquestNum);
            int totalStar = 0;

            for (int i = 0; i < questCount; i++)
            {
                if (UserInfo.Instance.UserInfoData.GetQuestInfo(areaquestNum + i) != null)
                {
                    totalStar += UserInfo.Instance.UserInfoData.GetQuestInfo(areaquestNum + i).starLevels;
                }
            }

            if (totalStar < 10 * (nextData.id % 10))
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("EliteOpenStar_Error"), (nextData.id % 10) * 10));
                return;
            }
        }

        // Same scene and not guild trial: the quest ID changes in place, the monster table for the
        // new ID is loaded and the friend list opens, without a scene load.
        if (curData != null && nextData != null && nextData.QuestSceneName.Equals(curData.QuestSceneName) && !QuestManager.Instance.IsGuildTrialMode)
        {            
            if (QuestManager.Instance._bQuestClear)
            {
                QuestManager.Instance.CurCurQuestID = NextId;
                // NextId now points one step further in the same direction for the following
                // click.
                NextId = GetNextQuestID(true);
                bNextAdventurePlayClick = true;
            }
            else
            {
                QuestManager.Instance.CurCurQuestID = NextId;
                NextId = GetNextQuestID(false);
            }

            if (QuestManager.Instance.questType == QuestType.Common)
            {
                QuestLobbyUI.Instance.SetLastCommonIndex(QuestManager.Instance.CurCurQuestID);
            }
            else
            {
                // Any non-common type stores the elite index here.
                QuestLobbyUI.Instance.SetLastEliteIndex(QuestManager.Instance.CurCurQuestID);
            }


            MonsterTable.Instance.ReadFile("MonsterTable_" + QuestManager.Instance.CurCurQuestID);

            if (!CheckPayment())
            {
                return;
            }
            else
            {
                ShowFriendList();
            }
        }
        else if (nextData == null && !QuestManager.Instance.IsGuildTrialMode) //널이고 트라이얼이 아님 = 다음스테이지 없으면
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AdvNextAreaPlayNotFountQuest"));
        }
        else
        {
            AdvQuestResultUI.Instance.ClearInstanceList();
            CharacterManager.Instance.SetAllStop();

            if (_advClear != null && _advClear.first_clear)
            {
                StartCoroutine(ShowFirstRewardNextReplay());
            }
            else
            {
                // The scene-loading path also runs for guild trial or after a visible fail panel,
                // even when NextId has no table entry.
                if (Table<QuestTableData>.GetProperty(NextId) != null || (AdvQuestResultUI.Instance != null && AdvQuestResultUI.Instance._failPanel.activeSelf || QuestManager.Instance.IsGuildTrialMode))
                {
                    if (QuestManager.Instance._bQuestClear && !AdvQuestResultUI.Instance.gameObject.activeSelf)
                    {
                        return;
                    }

                    TownInfo.Instance.LoadTownWithAdvNextPlay();
                    ShowAllHide();
                    if (_tempAuto)
                        QuestManager.Instance.IsAuto = _tempAuto;
                    TopInfoUI.Instance.Show();
                    gameObject.SetActive(false);
                }
                else
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AdvNextAreaPlayNotFountQuest"));
                }

                TopInfoUI.Instance.Show();
            }
        }
    }

    /// <summary>
    /// Neighbouring quest ID from the current one, using the area's quest count and the last digit
    /// as the position in the area.
    /// </summary>
    public int GetNextQuestID(bool isNext)
    {
        int answer = QuestListTable.GetQuestCountFromQuestId(QuestManager.Instance.CurCurQuestID);
        int TenTH = 0;
        int target = 0;

        if (isNext)
        {
            // A count of 10 maps to digit 0, since the tenth quest's ID ends in 0.
            if (answer == 10)
                TenTH = 0;
            else
                TenTH = answer;

            // Last quest of the area jumps to the first of the next: id 10015 with 5 quests gives
            // 10015 + 10 - 5 + 1 = 10021; id 10020 with 10 quests gives 10021.
            if (QuestManager.Instance.CurCurQuestID % 10 == TenTH)
                target = QuestManager.Instance.CurCurQuestID + 10 - (answer) + 1;
            else
                target = QuestManager.Instance.CurCurQuestID + 1;

            return target;
        }
        else
        {
            // First quest of the area steps back using the current area's count: 10021 with 5
            // quests gives 10021 - 10 + 4 = 10015.
            if (QuestManager.Instance.CurCurQuestID % 10 == 1)
                target = QuestManager.Instance.CurCurQuestID - 10 + (answer - 1);
            else
                target = QuestManager.Instance.CurCurQuestID - 1;

            return target;
        }
    }

    /// <summary>
    /// Hides the result screen and opens friend selection for the current quest, the step before
    /// starting it.
    /// </summary>
    public void ShowFriendList()
    {
        AdvQuestResultUI.Instance.gameObject.SetActive(false);
        AdvFriendListUI.Instance.Show(QuestManager.Instance.CurCurQuestID);
    }

    /// <summary>
    /// Confirm handler named in the guild quest exit dialog: leaves the battle, stops the step
    /// countdown, resets guild battle info and ends the battle.
    /// </summary>
    void OnGuildBackButtonClick()
    {
        GoBack();
        StopStepTime();
        GuildQuestBattleResponUI.Instance.Hide();
        GuildQuestBattleInfo.Instance.ResetData();
        BattleManager.Instance.EndBattle();
    }

    /// <summary>
    /// Back button and Escape. It closes chat first, or resolves an open exit dialog, or opens one
    /// with the battle paused.
    /// </summary>
    public void OnBackButtonClick()
    {
        if (ChattingUI.Instance != null && ChattingUI.Instance.IsShow)
        {
            ChattingUI.Instance.Hide();
        }
        else if (ExitMessageBoxUI.Instance.gameObject.activeInHierarchy)  //取消之中.    
        {
            if (Time.timeScale == 0)
            {
                StopAdvCancelTutorial();
            }
            else
                StopAdvCancel();
        }
        else if (ScenarioTutorialManager.Instance != null && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
        {
            // Tutorials freeze time by setting the scale to 0, saving the old value for
            // StopAdvCancelTutorial.
            _saveTimeScale = Time.timeScale;
            Time.timeScale = 0;
            ExitMessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("ExitGame"), Main.Instance.gameObject, "OnExitGame", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"),
                QuestManager.Instance.gameObject, "StopAdvCancelTutorial", InGameMessageTable.GetPropertyFromLanguage("AdvQuestStopCancel"));
        }
        else if (TutorialUI.Instance != null && TutorialUI.Instance.IsPlaying)
        {
            if (TutorialUI.Instance.gameObject.activeInHierarchy)
                return;
            _saveTimeScale = Time.timeScale;
            Time.timeScale = 0;
            ExitMessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("ExitGame"), Main.Instance.gameObject, "OnExitGame", 
                InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"),
                QuestManager.Instance.gameObject, "StopAdvCancelTutorial", 
                InGameMessageTable.GetPropertyFromLanguage("AdvQuestStopCancel"));
        }
        else if (Time.realtimeSinceStartup - _stopCancelTime > 3.0f)
        {
            if (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest && QuestManager.Instance._bQuestClear &&
                                        !AdvQuestResultUI.Instance.gameObject.activeSelf)
            {
                return;
            }
            else if (BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
            {
                ExitMessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptQuitTip"), this.gameObject, "OnGuildBackButtonClick", null);
            }
            else
            {
                if (ExitMessageBoxUI.Instance.gameObject.activeInHierarchy)
                {
                    StopAdvCancel();
                }
                else
                {
                    // Pauses QuestManager and puts every character in wait before asking.
                    // StopAdvQuest confirms and StopAdvCancel resumes.
                    QuestManager.Instance.SetPause(true);
                    CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
                    ExitMessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AdvQuestStopQuestion"), this.gameObject, "StopAdvQuest", InGameMessageTable.GetPropertyFromLanguage("AdvQuestStopOK"), this.gameObject, "StopAdvCancel", InGameMessageTable.GetPropertyFromLanguage("AdvQuestStopCancel"));
                }
            }
        }
        else
        {
            if (ExitMessageBoxUI.Instance.gameObject.activeInHierarchy)
                StopAdvCancel();
        }
    }

    /// <summary>
    /// Tutorial cancel: closes the dialog, restores the saved time scale and resyncs the auto
    /// button.
    /// </summary>
    public void StopAdvCancelTutorial()
    {
        ExitMessageBoxUI.Instance.Hide();
        Time.timeScale = _saveTimeScale;
        UpdateAutoPlayEffect();
    }

    /// <summary>
    /// Confirm handler of the exit dialog: restores time scale and reports a failure or end for the
    /// current mode.
    /// </summary>
    public void StopAdvQuest()
    {
        Time.timeScale = _saveTimeScale;
        if (_AdvBattleType == BattleTypeEnum.kAdvQuest)
        {
            if (!QuestManager.Instance.IsGuildTrialMode)
            {
                // Marks the result as coming from the button and hides the back button before
                // sending the adventure failure.
                AdvQuestResultUI.Instance.skipFromBtn = true;
                Instance.HideButtonBack();
                QuestManager.Instance.SendAdvQuestFail();
            }
            else
            {
                QuestManager.Instance.SendGuildTrialFail();
            }
        }
        else if (_AdvBattleType == BattleTypeEnum.kBattleChallenge)
        {
            ChallengeBattleManager.Instance.SendChallengeFail();
        }
        else if (_AdvBattleType == BattleTypeEnum.kBatttleTrial)
        {
            TrialBattleManager.Instance.SendChallengeFail();
        }
        else if (_AdvBattleType == BattleTypeEnum.kGuildPvp)
        {
            GuildPVPBattleManager.Instance.Send_Guild_PVP_End();
        }
        else if(_AdvBattleType == BattleTypeEnum.kWorldBoss)
        {
            WorldBossBattleManager.Instance.ShowChallengeFailEffect();
        }

        CharacterManager.Instance.SetAllStop();
    }


    /// <summary>
    /// Resumes the battle after the exit dialog is cancelled.
    /// </summary>
    public void StopAdvCancel()
    {
        ExitMessageBoxUI.Instance.Hide();
        Time.timeScale = _saveTimeScale;
        _stopCancelTime = Time.realtimeSinceStartup;

        // Steps the count back one because the restarted invoke ticks at once: 42 becomes 41, then
        // the immediate tick shows 42 again.
        startTime -= 1;
        StopShowTime();
        InvokeRepeating("ShowRealTime", 0f, 1f);

        if (_AdvBattleType == BattleTypeEnum.kAdvQuest || _AdvBattleType == BattleTypeEnum.kAttributeBattle)
        {
            QuestManager.Instance.SetPause(false);
            // Only adventure and attribute battles tell the server that the pause ended.
            GameStateToServer(false);
        }
        else if (_AdvBattleType == BattleTypeEnum.kBattleChallenge)
        {
            ChallengeBattleManager.Instance.SetPause(false);
        }
        else if (_AdvBattleType == BattleTypeEnum.kBatttleTrial)
        {
            TrialBattleManager.Instance.SetPause(false);
        }
        else if(_AdvBattleType == BattleTypeEnum.kWorldBoss)
        {
            WorldBossBattleManager.Instance.SetPause(false);
        }
        // Restores each character's state from before the pause and releases the wait; a friend
        // hero still waiting goes to idle.
        CharacterManager.Instance.SetAllCharacterPrevState();
        CharacterManager.Instance.SetAllCharacterWaitFree();
        if (PlayerManager.Instance.FriendHero != null && PlayerManager.Instance.FriendHero._currentState != null && PlayerManager.Instance.FriendHero._currentState.StateType == CharacterStateType.eWait)
        {
            PlayerManager.Instance.FriendHero.ChangeState(CharacterStateType.eIdle);
        }
        Instance.UpdateAutoPlayEffect();
    }
    public void StopChallenge()
    {
        ChallengeBattleManager.Instance.SendChallengeFail();
        CharacterManager.Instance.SetAllStop();
    }
    /// <summary>
    /// Challenge resume without the dialog: same one-second step-back as StopAdvCancel, plus the
    /// step countdown restarts if its label is still showing.
    /// </summary>
    public void StopChallengeCancel()
    {
        _stopCancelTime = Time.realtimeSinceStartup;

        startTime -= 1;
        InvokeRepeating("ShowRealTime", 0f, 1f);
        ChallengeBattleManager.Instance.SetPause(false);
        CharacterManager.Instance.SetAllCharacterPrevState();
        CharacterManager.Instance.SetAllCharacterWaitFree();
        if (PlayerManager.Instance.FriendHero != null && PlayerManager.Instance.FriendHero._currentState != null && PlayerManager.Instance.FriendHero._currentState.StateType == CharacterStateType.eWait)
        {
            PlayerManager.Instance.FriendHero.ChangeState(CharacterStateType.eIdle);
        }

        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge && _showCountDownlabel.gameObject.activeSelf)
        {
            InvokeRepeating("ShowChallengeNextStepTime", 0f, 1f);
        }

        
    }

    //返回的UI可视情态.
    public void PlaceInfoShow()
    {
        // Scenario tutorials keep the place info hidden.
        if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
            return;

        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            // As in ShowQuestUIPanel, the bar is skipped when the quest has no steps.
            if (QuestManager.Instance.GetAllStep() > 0)
                _advQuestProgress[QuestManager.Instance.GetAllStep() - 1].SetActive(true);
        }
        else
        {
            // Other modes use the shared place info object instead of a progress bar.
            _placeInfoObj.SetActive(true);
        }

        _playerPosObj.SetActive(true);
        _questName.gameObject.SetActive(true);
    }

    /// <summary>
    /// Inverse of PlaceInfoShow, also hiding the trial place info; GoBack calls it first.
    /// </summary>
    public void PlaceInfoHide()
    {
        _placeInfoTrialObj.SetActive(false);

        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            if (QuestManager.Instance.GetAllStep() > 0)
                _advQuestProgress[QuestManager.Instance.GetAllStep() - 1].SetActive(false);
        }
        else
        {
            _placeInfoObj.SetActive(false);
        }

        _playerPosObj.SetActive(false);
        _questName.gameObject.SetActive(false);
    }

    /// <summary>
    /// Moves the adventure player marker along the progress bar by the distance ratio toward the
    /// next step.
    /// </summary>
    void FixedUpdate()
    {
        if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
        {
            int curStep = QuestManager.Instance._currentStep;
            float posX = 0f;

            // A quest with no steps has no bar, so the marker is not moved.
            if (QuestManager.Instance.GetAllStep() == 0)
                return;

            // If the bar is hidden or the hero is missing or dead, posX stays 0 and the marker
            // moves to x 0. curStep must be at least 1 to index the markers.
            if (_advQuestProgress[QuestManager.Instance.GetAllStep() - 1].activeSelf && PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() && !PlayerManager.Instance.GetPlayCharacter().IsDead)
            {
                // Three-step quests interpolate between the current and next markers. Other counts
                // interpolate toward marker 3: with markers at 0 and 100 and ratio 0.25, the
                // marker sits at 75.
                if (QuestManager.Instance.GetAllStep() == 3)
                {
                    //마지막 스탭은 보스다!
                    posX = _stepPosObj[curStep - 1].transform.localPosition.x + (_stepPosObj[curStep].transform.localPosition.x - _stepPosObj[curStep - 1].transform.localPosition.x) * (1 - QuestManager.Instance.NextStepDistanceRatio());
                }
                else
                {
                    posX = _stepPosObj[curStep - 1].transform.localPosition.x + (_stepPosObj[3].transform.localPosition.x - _stepPosObj[curStep - 1].transform.localPosition.x) * (1 - QuestManager.Instance.NextStepDistanceRatio());
                }
            }

            _playerPosObj.transform.localPosition = new Vector3(posX, _playerPosObj.transform.localPosition.y, _playerPosObj.transform.localPosition.z);
        }
    }

    //친구도우미
    public void CallFriendHero()
    {
        if (PlayerManager.Instance.CallFriendHero())
        {
            if (QuestManager.Instance.GetQuestState() == QuestState.kPlaying)
            {
                CPacket packet = new CPacket();
                C2S_Adv_UseFriend useFriend = new C2S_Adv_UseFriend();
                useFriend.uid = AdvFriendListUI.Instance._friendHeroInfo.uid;
                packet.AddBsonPacket(useFriend, PacketType.Adv_UseFriend);
                ClientSocket.Instance.SendPacket(packet);
				
                _friendUsedSprite.SetActive(true);
                _friendHeroActiveTimer.gameObject.SetActive(true);
                AdventureRewardTableData friendTableData = Table<AdventureRewardTableData>.GetProperty(QuestManager.Instance._currentQuestIdx);
                // Duration is the quest's FriendHeroTime plus the VIP bonus over 100 in integer
                // division, so 250 adds 2.
                _friendHeroDestroyTimer = friendTableData.FriendHeroTime + UserInfo.Instance.GetVipTableData().AddFriendCallTime / 100;
                _friendHeroActiveTimer.text = _friendHeroDestroyTimer.ToString();
                StartCoroutine("FriendHeroDestroy");
            }
        }
    }

    int _friendHeroDestroyTimer;
    /// <summary>
    /// Counts the friend hero down once per second while the battle is not paused, then removes it
    /// and hides the timer.
    /// </summary>
    IEnumerator FriendHeroDestroy()
    {
        // In joystick mode the countdown is reset to 20, ignoring the duration set by
        // CallFriendHero.
        if (GameOptionsUI.Instance.IsJoystick)
        {
            _friendUsedSprite.SetActive(true);
            _friendHeroActiveTimer.gameObject.SetActive(true);
            _friendHeroDestroyTimer = 20;
            _friendHeroActiveTimer.text = _friendHeroDestroyTimer.ToString();
            while (_friendHeroDestroyTimer > 0)
            {
                yield return new WaitForSeconds(1f);
                if (BattleManager.Instance && !BattleManager.Instance.IsPause())
                {
                    _friendHeroDestroyTimer -= 1;
                }
                _friendHeroActiveTimer.text = _friendHeroDestroyTimer.ToString();
            }

            PlayerManager.Instance.RemoveFriendHero();
            _friendHeroActiveTimer.gameObject.SetActive(false);
            yield break;
        }

        if (_friendHeroDestroyTimer > 0)
        {
            while (_friendHeroDestroyTimer > 0)
            {
                yield return new WaitForSeconds(1f);
                // Without the joystick the countdown also holds during a boss appearance.
                if (BattleManager.Instance && !BattleManager.Instance.IsPause() && !QuestManager.Instance._isBossAppearPlaing)
                {
                    _friendHeroDestroyTimer -= 1;
                }
                _friendHeroActiveTimer.text = _friendHeroDestroyTimer.ToString();
            }

            PlayerManager.Instance.RemoveFriendHero();
            _friendHeroActiveTimer.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Hides the joystick before opening chat; without a chat UI it shows a not-ready message.
    /// </summary>
    public void OnClickChatting()
    {
        if (_heromovejoystick != null)
        {
            _heromovejoystick.gameObject.SetActive(false);
        }

        if (ChattingUI.Instance != null)
        {
            ChattingUI.Instance.Show();
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_InPreparation"));
        }
    }

    public BattleTypeEnum AdvBattleType { get { return _AdvBattleType; } set { _AdvBattleType = value; } }

    /// <summary>
    /// Challenge score factor for a step: the first of six inclusive time windows that contains
    /// startTime. With window 1 at 0 to 60 and factor 3, 45 seconds gives 3; no match or an invalid
    /// step gives 0.
    /// </summary>
    public int getCurIntegralRatio(int curStep)
    {
        if (curStep <= ChallengeDataInfo.Instance.CurChallengeMaxStep && curStep > 0)
        {
            ChallengeIntegralTableData get = ChallengeDataInfo.Instance.getChallengeIntegralTableDataByStep(curStep);

            if (get.TimeMin1 <= startTime && startTime <= get.TimeMax1)
            {
                return get.TimeFactor1;
            }
            else if (get.TimeMin2 <= startTime && startTime <= get.TimeMax2)
            {
                return get.TimeFactor2;
            }
            else if (get.TimeMin3 <= startTime && startTime <= get.TimeMax3)
            {
                return get.TimeFactor3;
            }
            else if (get.TimeMin4 <= startTime && startTime <= get.TimeMax4)
            {
                return get.TimeFactor4;
            }
            else if (get.TimeMin5 <= startTime && startTime <= get.TimeMax5)
            {
                return get.TimeFactor5;
            }
            else if (get.TimeMin6 <= startTime && startTime <= get.TimeMax6)
            {
                return get.TimeFactor6;
            }

            return 0;
        }
        return 0;
    }

    public void updateShowIntegralLable()
    {
        // Challenge score with grouping, e.g. 1234567 as 1,234,567.
        _showIntegralLabel.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_InteRral_Show") + ":" + ChallengeBattleManager.Instance.CurChallengeIntegral.ToString("#,##0");
    }

    public void updateWorldBossIntegralLable()
    {
        _showIntegralLabel.text = InGameMessageTable.GetPropertyFromLanguage("TotalDamage") + ":" + WorldBossBattleManager.Instance.WorldBossDamage.ToString("#,##0");
    }

    public void udataShowChallengeStepNum()
    {
        _Challenge_step_Label.text = ChallengeBattleManager.Instance.GetChallengeStepName();
    }

    public int getCurChallengeTime()
    {
        return startTime;
    }

    public void S2C_AdvGameState(CPacket packet)
    {
    }

    /// <summary>
    /// Card pick cost result: 0 closes the clear panel and shows the result screen, 1 reports too
    /// few rubies.
    /// </summary>
    public void S2C_AdvPickCardCost(CPacket packet)
    {
        S2C_AdvPickCardCost body = packet.GetBsonPacket<S2C_AdvPickCardCost>();

        if (body.result == 0)
        {
            AdvQuestClear.Instance.Hide();
            ShowQuestResultPanel();
        }
        else if (body.result == 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kAdvSecondGetItemNotEnoughRuby"));
        }
    }

    /// <summary>
    /// Reports pause state to the server and waits for the reply; StopAdvCancel sends false on
    /// resume.
    /// </summary>
    private void GameStateToServer(bool isPause)
    {
        CPacket packet = new CPacket();
        C2S_GameState gameState = new C2S_GameState();
        gameState.isPause = isPause;
        packet.AddBsonPacket(gameState, PacketType.Adv_GameState);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void UpdateTownObjectHpBar(Character chr)
    {
        _townObjectHpBar.SetCharacter(chr);
        _townObjectHpBar.Show();
    }

    /// <summary>
    /// Adds account exp locally with at most one level-up per call: 90 plus 30 against a 100
    /// threshold gives the next level and exp 0, without carrying the 20 over.
    /// </summary>
    private void AddUserExp(int exp)
    {
        int _userExp = UserInfo.Instance.UserInfoData.accountInfo.exp + exp;

        UserInfo.Instance.UserInfoData.accountInfo.exp = _userExp;

        if (_userExp >= UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp)
        {
            int _level = UserInfo.Instance.UserInfoData.accountInfo.level;
            _level++;

            AccountLevelTableData accountLevelTableData = AccountLevelTable.GetAccountLevelTableDataFromLevel(_level);

            UserInfo.Instance.UserInfoData.accountInfo.prevLevelExp = UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp;
            UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp = accountLevelTableData.LevelUpEXP;
            UserInfo.Instance.UserInfoData.accountInfo.level = _level;
            UserInfo.Instance.UserInfoData.accountInfo.exp = 0;

            // The level-up grants keys; if that leaves them below the auto-charge cap and no
            // charge is running, a 360-second charge timer starts.
            UserInfo.Instance.UserInfoData.adv_play_point += accountLevelTableData.GetKeyCount;

            //check key recharge
            if (UserInfo.Instance.UserInfoData.adv_play_point < UserInfo.Instance.GetAutoChargeMaxKey())
            {
                if (UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds == 0)
                {
                    UserInfo.Instance.UserInfoData.adv_play_point_charge_time = 360;
                    UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds = 360;
                }
            }
        }
    }

    /// <summary>
    /// Applies the first starRating reward entries to local inventories. Heroes are added under
    /// their uid, items gain one stack each, and gold adds its count.
    /// </summary>
    void UpdateItemHeroList()
    {
        ItemTableData itemTableData = null;
        HeroTableData heroTableData = null;

        ItemInfo itemInfo = null;
        HeroInfo heroInfo = null;

        for (int i = 0; i < _advClear.starRating; i++)
        {
            if (_advClear.reward_items[i].itemType.Equals("hero"))
            {
                if (_advClear.reward_items[i].uid != 0)
                {
                    heroTableData = HeroTable.GetProperty(_advClear.reward_items[i].itemID);

                    heroInfo = new HeroInfo();
                    heroInfo.hero_table_id = heroTableData.ID;
                    HeroInven.Instance.InfoLists.Add(_advClear.reward_items[i].uid, heroInfo);
                }
            }
            else if (_advClear.reward_items[i].itemType.Equals("item"))
            {
                if (_advClear.reward_items[i].uid != 0)
                {
                    itemTableData = ItemTable.GetProperty(_advClear.reward_items[i].itemID);
                    itemInfo = ItemInven.Instance.GetItem(itemTableData.ID);

                    // A new item starts from a fresh ItemInfo, so its stack becomes 1; an existing
                    // one grows by 1 whatever the reward count.
                    if (itemInfo == null)
                    {
                        itemInfo = new ItemInfo();
                        itemInfo.stack_count++;

                        itemInfo.item_table_id = itemTableData.ID;
                        ItemInven.Instance.AddItem(_advClear.reward_items[i].uid, itemInfo);
                    }
                    else
                    {
                        itemInfo.stack_count++;
                    }
                }
            }
            else if (_advClear.reward_items[i].itemType.Equals("gold"))
            {
                UserInfo.Instance.UserInfoData.gold += _advClear.reward_items[i].itemCount;
            }
        }
    }

    public void HeroSlotUIAllClose()
    {
        for (int i = 0; i < _battleHeroSlotUI.Length; i++)
        {
            _battleHeroSlotUI[i].SetClose();
        }
    }

    void CloseCastleBattleSlot()
    {
        if (castleHero)
        {
            castleHero.SetActive(false);
        }
    }

    public void SetCastleBattleHeroSlot(int index, HeroInfo heroInfo)
    {
        _battleHeroSlotUI[index].SetHeroInfo(heroInfo, 0);
    }

    /// <summary>
    /// Shows the castle hero slots for each town object type, creating the slot UI once.
    /// </summary>
    public void InitCastleHeroSlot(bool isGuildQuestBattle = false)
    {
        //hide all and init
        if (ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
        {
            return;
        }
        else
        {
            if (isGuildQuestBattle == false)
            {
                // The prefab is loaded and instantiated only when no slots exist yet; its
                // children, in order, become the slot array.
                if (_battleHeroSlotUI == null || _battleHeroSlotUI.Length == 0)
                {
                    string loadPath = "Resources/Arts/Town/Objects/CastleHeroTable";
                    castleHero = ResourceManager.Instance.RetrieveObject<GameObject>(loadPath);
                    castleHero = NGUITools.AddChild(this.gameObject, castleHero);

                    //场景改变到town背景用.
                    castleHero.transform.localPosition = new Vector3(450f, 280f, 0f);

                    _battleHeroSlotUI = new BattleHeroSlotUI[castleHero.transform.childCount];
                    for (int i = 0; i < castleHero.transform.childCount; i++)
                    {
                        _battleHeroSlotUI[i] = castleHero.transform.GetChild(i).GetComponent<BattleHeroSlotUI>();
                    }
                }

                if (castleHero)
                {
                    castleHero.SetActive(true);
                }

                // Each type fills kMaxTownObjectHero consecutive slots: the third type after
                // kTree, second hero, goes to slot 2 * 2 + 1 = 5.
                for (TownObjectTypeEnum type = TownObjectTypeEnum.kTree; type < TownObjectTypeEnum.kTypeMax; type++)
                {
                    int[] hero = HeroInven.Instance.GetPlaceHerosFromTownObjectType(type);

                    for (int i = 0; i < kMaxTownObjectHero; i++)
                    {
                        // Empty places clear their slot; a hero ID with no HeroInfo leaves the
                        // slot as it was.
                        if (hero != null && hero[i] != 0)
                        {
                            HeroInfo get = HeroInven.Instance.GetHeroInfo(hero[i]);
                            if (get != null)
                            {
                                SetCastleBattleHeroSlot((int)(type - (int)TownObjectTypeEnum.kTree) * kMaxTownObjectHero + i, get);
                            }
                        }
                        else
                        {
                            SetCastleBattleHeroSlot((int)(type - (int)TownObjectTypeEnum.kTree) * kMaxTownObjectHero + i, null);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears cooldowns on every assigned skill button and the accessory button.
    /// </summary>
    public void ResetSkillButton()
    {
        for (int i = 0; i < _skillButton.Length; i++)
        {
            if (_skillButton[i] != null)
            {
                _skillButton[i].ResetCoolTime();
            }          
        }

        if (_accessorySkillButton != null)
        {
            _accessorySkillButton.ResetCoolTime();
        }
    }


    /// <summary>
    /// Guild trial clear: stored before the state gate. Result 0 shows rewards, updates account
    /// level and requests fresh trial info; other codes show an error message.
    /// </summary>
    void Recv_Guild_Trial_Clear(CPacket packet)
    {
        Guild_Trial_End = packet.GetBsonPacket<S2C_Guild_Trial_Clear>();
        ConnectUI.Instance.Hide();

        if (QuestManager.Instance.GetQuestState() != QuestState.kEnd)
        {
            return;
        }

        VIPGetExp = Guild_Trial_End.vip_bonus_exp;
        VIPGetGold = Guild_Trial_End.vip_bonus_gold;


        int result = Guild_Trial_End.advClearResult;

        switch (result)
        {
            case 0:
                RewardItemArray = Guild_Trial_End.reward_items;
                AdvQuestClear.Instance.Show(RewardItemArray);

                //탑인포 Exp
                if (AccountUI.Instance)
                {
                    AccountUI.Instance.SetAdvAfterLevel();
                    AccountUI.Instance.CheckAccountLevelUp();
                }

                GuildTrialInfo.Instance.Send_C2S_Guild_Trial_Info();

                break;
            default:
                MessageBoxUI.Instance.PushMessageBox("guild trial clear error code :" + Guild_Trial_End.advClearResult);
                break;
        }
        // Past the kEnd gate, the battle ends and the back button hides whatever the result was.
        BattleManager.Instance.EndBattle();
        HideButtonBack();
    }
    /// <summary>
    /// Hides the back button only when it exists and is visible.
    /// </summary>
    public void HideButtonBack()
    {
        if ((_buttonBack != null && _buttonBack.activeSelf) == true)
        {
            _buttonBack.SetActive(false);
        }
    }
    public void RePlayCurQuest()
    {
        if (!CheckPayment())
            return;
        ShowFriendList();
    }
    /// <summary>
    /// Restarts the same quest without leaving the scene: checks cost or limits, sends the start
    /// request, then clears the old battle's heroes and monsters.
    /// </summary>
    public void ReplaySameScenceBut()
    {
        if (!QuestManager.Instance.IsGuildTrialMode)
        {
            if (!CheckPayment())
                return;
        }
        else 
        {
            if (GuildTrialInfo.Instance.GetTimesById(GuildTrialInfo.Instance.CurTrialID) >= Table<GlobalTableData>.GetProperty("GuildTrainTime").Note)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTrainNoTime"));
                return;
            }
        }
        AdvQuestResultUI.Instance.ClearInstanceList();
        opemReplay = true;
        //길드 트라이얼 초 제자리도전
        if (QuestManager.Instance.IsGuildTrialMode)
        {
            //히어로 UI 초기화
            HeroUIStateGuildTrial.Instance.Send_C2S_Guild_Trial_Start();
        }
        else
        {
            //히어로 UI 초기화
            if (HeroUIStateAdv.Instance != null)
            {
                // Clears the card selection before the start request is built.
                HeroUIStateAdv.Instance.selectNoCard();//연속 도전이 가능해짐
            }
            StartAdventure();
        }
        // Runs before ShowAllHide01 empties heroePartners, so the list still holds the objects to
        // destroy.
        ClearHeroTeam();
        ClearMonster();
        ShowAllHide01();
        ConnectUI.Instance.Show();
        UserInfo.Instance.SendUserInfo(false);

        CharacterManager.Instance.SetAllStop();
    }

    //길드 트라이얼 Hack재배전에서 클리어 정보를 지우고 다시 시작한다.
    public void ShowAllHide01()
    {
        this.gameObject.SetActive(false);

        HeroUIStateAdv.Instance.HideAfterPacket();

        PlayerManager.Instance.ClearHero();
        PlayerManager.Instance.heroePartners.Clear();
        UserInfo.Instance.SendUserInfo(false);
    }
    /// <summary>
    /// Destroys every partner object; Unity removes them at the end of the frame, and the list
    /// itself is left for ShowAllHide01 to clear.
    /// </summary>
    private void ClearHeroTeam()
    {
        if (PlayerManager.Instance.heroePartners.Count > 0)
        {
            for (int i = 0; i < PlayerManager.Instance.heroePartners.Count; i++)
            {
                Destroy(PlayerManager.Instance.heroePartners[i]);
            }
        }
    }
    /// <summary>
    /// Destroys the monster objects held by QuestManager; the list itself is not cleared here.
    /// </summary>
    private void ClearMonster()
    {
        if (QuestManager.Instance.ObjTemp.Count > 0)
        {
            for (int i = 0; i < QuestManager.Instance.ObjTemp.Count; i++)
            {
                Destroy(QuestManager.Instance.ObjTemp[i]);
            }
        }
    }

    /// <summary>
    /// Sends the adventure start request for the current quest with the selected potions, auto
    /// skill choice and friend, after hiding trial place info and the shard panel.
    /// </summary>
    public void StartAdventure()
    {
        if (Instance._placeInfoTrialObj.activeSelf)
            Instance._placeInfoTrialObj.SetActive(false);
        if (AdvShardPanelUI.Instance && AdvShardPanelUI.Instance.gameObject.activeSelf)
            AdvShardPanelUI.Instance.gameObject.SetActive(false);

        int[] _uids = null;
        if (HeroUIStateAdv.Instance != null)
        {
            // Keeps only non-zero potion entries; without the hero UI no potions are sent.
            _uids = Array.FindAll<int>(HeroUIStateAdv.Instance.GetSelectPortion(), (int portion) =>
            {
                return portion == 0 ? false : true;
            });
        }
        ConnectUI.Instance.Show();

        CPacket packet = new CPacket();
        C2S_AdvStart advStart = new C2S_AdvStart();
        advStart.advIdx = QuestManager.Instance.CurCurQuestID;
        advStart.portion_uids = _uids;
        advStart.is_auto_skill = HeroUIStateAdv.Instance != null && HeroUIStateAdv.Instance.IsAutoSkill;

        advStart.use_frined_uid = AdvFriendListUI.Instance.WithFriendUID;

        packet.AddBsonPacket(advStart, PacketType.Adv_Start);
        // Waits for the reply; the connecting overlay shown above is hidden by the clear handlers.
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
}
