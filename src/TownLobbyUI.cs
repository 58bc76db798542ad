/*
 * Runs the town lobby screen as a scene singleton. It localizes its labels, shows or hides feature
 * buttons by comparing the account level with global table values, and spawns a prefab for each
 * town object in TownInfo data, keeping them in _townObjectList. It also turns the server's lobby
 * "new sign" bitmask into badge sprites. Awake publishes Instance and hides the object. Start
 * registers packet handlers, parses limited-time activity windows and launches the
 * opening-animation coroutine. Show and Hide toggle the lobby, start or stop the periodic refresh
 * coroutines and rebuild or destroy the town objects; most click handlers open another singleton's
 * screen and then call Hide.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class TownLobbyUI : MonoBehaviour
{
	/// <summary>
	/// Bit positions in S2C_Lobby_NewSign.newSign. SIGN_ALL_TYPE equals the length of _newSigns,
	/// which sets how many low bits Recv_S2C_Lobby_NewSign reads; that switch uses the same numbers
	/// as literals.
	/// </summary>
	private const int SIGN_ALL_TYPE = 6;

	private const int SIGN_MAIL = 0;

	private const int SIGN_ACHIEVEMENT = 1;

	private const int SIGN_MAIL_EXIST = 2;

	private const int SIGN_FRIEND_REQUEST = 3;

	private const int SIGN_FRIEND_REQUEST_EXIST = 4;

	private const int SIGN_FRIEND = 5;

	/// <summary>
	/// pkType codes for WaitUntilRecvData; only UPDATE_INVEN has its own completion test and
	/// follow-up there.
	/// </summary>
	private const int UPDATE_SIGN = 100;

	private const int UPDATE_INVEN = 200;

	/// <summary>
	/// Set in Awake; other classes and this class's own handlers reach the lobby through it, so a
	/// second instance's Awake would replace the first.
	/// </summary>
	public static TownLobbyUI Instance;

    public GameObject limlitNewsign;

    public S2C_Lotto_List lottoList;

    /// <summary>
    /// Time.time of the last On_DaoJiShi refresh. Show sets it to -61 so the very next Update
    /// passes the 60-second test at once.
    /// </summary>
    private float lastseconds;

    /// <summary>
    /// Gates the countdown in Update: Show sets it, Hide and On_Container clear it.
    /// </summary>
    private bool flag;


    public GameObject Container;


    public UILabel lbl_OccupationPeople;


    public UILabel lbl_HaveOccupation;

	public UILabel _label_Material_Forge;

	public UILabel _label_Material_Magic;

	public UILabel _label_Material_Mine;

	public UILabel _label_Material_Skin;

	public UILabel _label_Material_Tree;

	public UILabel _label_Protuction_Level;

	public UILabel _label_Protuction_ExpRate;

	public UISprite _filledSprite_Production_Exp;

	public UISprite _sprite_Lock;


	public UISprite _pvp_sprite_Lock;


	public UILabel _staticLabel_Friend;

	public UILabel _staticLabel_Hero;

	public UILabel _staticLabel_Achievement;

	public UILabel _staticLabel_Shop;

	public UILabel _staticLabel_Draw;

	public UILabel _staticLabel_Challenge;

	public UILabel _staticLabel_Adventure;

	public UILabel _staticLabel_PvpBattle;

	public UILabel _staticLabel_Event;

	public UILabel _staticLabel_Castle;

	public UILabel _staticLabel_ItemInven;

	public UILabel _staticLabel_Guild;

	public UILabel _staticLabel_ProtectedShild;

	public UILabel _staticLabel_Picture;

	public UILabel _staticLabel_TownBattle;

	public UILabel _staticLabel_Leather;

	public UILabel _staticLabel_Magic;

	public UILabel _staticLabel_Mine;

	public UILabel _staticLabel_Smithy;

	public UILabel _staticLabel_Wood;

	public UILabel _staticLabel_TownMakeItem;

	public UILabel _staticLabel_TownPetSetting;

	public UILabel _staticLabel_TownSetting;

	public UILabel _staticLabel_MagicShop;

	public UILabel _staticLabel_MailBox;

	public UILabel _label_ProtectiveTime;

	public GameObject _protectiveOnObj;

	public GameObject _protectiveOffObj;


	public UILabel _txtProtectiveToolTip;


	public UILabel _txtKeyToolTip;


	public UILabel _txtGemToolTip;


	public UILabel _txtGoldToolTip;


	public UILabel _txtPointToolTip;

	public GameObject _townLobbyUI;

	public bool _isUpdate;

	public Animation _subMenuAnimation;

	public GameObject _effAccountLevelup;

	public GameObject _effLockOpen;

	public UISprite[] _spriteNewFriends;

	public UISprite[] _spriteNewAchievements;

	public UISprite _spriteNewInventory;

	public UISprite _spriteNewHero;

	public UISprite SpriteNewActivity;

	public UISprite SpriteNewDraw;

	public GameObject _txtActivityTip;

	/// <summary>
	/// Last lobby new-sign packet received, handed out by GetNewSign; null until the first reply
	/// arrives.
	/// </summary>
	private S2C_Lobby_NewSign _prLobbyNewSign;

	/// <summary>
	/// update_time echoed back by the server. While it is 0 or less, Send_C2S_Lobby_NewSign sends
	/// AchieveStorage's UpdateTime instead.
	/// </summary>
	private long _signUpdateTime;

	/// <summary>
	/// Mirrors bit 1 of the newest new-sign packet, but only when both achievement sprites exist;
	/// it decides whether the achievement notify panel opens.
	/// </summary>
	private bool _isAchieveReward;

	public bool _isStartTutorial;

	/// <summary>
	/// Shield effect created lazily by ShowProtectiedShield and reused afterwards.
	/// </summary>
	private GameObject _protectiveShildEffectObj;

	public GameObject _shopEventObj;

	public GameObject _townBattleEventObj;

	public GameObject _heroEventObj;


	public GameObject _ItemEventObj;


	public GameObject _FirstPayObj;

	/// <summary>
	/// Becomes true only once LootedHistoryUI has actually become active, so later opening
	/// sequences do not show the history again.
	/// </summary>
	private bool _isShowRecentLogoutLootedHistory;

	public UIButton _btnEventShop;

	public UIButton _eventCollectButton;

	public UIToggle _buttonGoogle_Play;

	public Animation FxCloudAnimation;

	public Animation OpenAnimation;

	public GameObject EventNewImageObj;

	public GameObject EventListButtonObj;

	public GameObject AdvQuestEventObj;

	/// <summary>
	/// Castle grade seen by CreateTownObject; 0 means none recorded yet.
	/// </summary>
	private int saveCastleLevel;

	/// <summary>
	/// Set by CreateTownObject when the castle grade changes after the first recording; cleared by
	/// PlayTutorial or the rebuild branch of UpdateTownObjectInfo.
	/// </summary>
	private bool isCastleLevelUp;

	public List<AchieveInfo> AchieveInfo_List = new List<AchieveInfo>();

	/// <summary>
	/// TownObject components for the spawned prefabs, in creation order. DestroyTownObject empties
	/// it and TownSceneLoadComplete refills it.
	/// </summary>
	private List<TownObject> _townObjectList = new List<TownObject>();

	/// <summary>
	/// Interval in seconds between countdown refreshes in Update.
	/// </summary>
	private float seconds = 60f;

	/// <summary>
	/// Suffix appended to an item uid to form its PlayerPrefs key; a stored nonzero value marks the
	/// item as already seen.
	/// </summary>
	public string KEY_ITEM_UPDATE_TIME = "_ItemListUpdateLastTime";

	/// <summary>
	/// True until PlayOpenAnimation finishes. While true, OnEnable sends the one-time battle
	/// queries, the tutorial coroutine is skipped and Recv_S2C_Lobby_NewSign returns before the
	/// achievement notify.
	/// </summary>
	public bool isFirstShow = true;

	/// <summary>
	/// Only its length (6) is read; it bounds the bit loop in Recv_S2C_Lobby_NewSign.
	/// </summary>
	private bool[] _newSigns = new bool[6];

	/// <summary>
	/// Highest grade seen per town object type, indexed by TownObjectType - 1, so types 1 to 15
	/// fit.
	/// </summary>
	private int[] saveTownObjectLevel = new int[15];

	public UILabel labelAttendance;

	public UILabel labelHelpLong;

	public UILabel labelFirstPay;

	public UILabel labelEvent;

	public UILabel labelGuid;

	public UILabel labelRank;

	public int invenCountBefore;

	public GameObject _shopLockActive;


	public GameObject _rollSubtitles;


	public UILabel _rollLabels;


	private TweenPosition _rollPosition;

	public UILabel StaticActivityText;

	public GameObject _trialOpenLock;


	public UISprite _spriteNewSignShop;

	public UISprite challengeLock;


	public GameObject[] UIEffects;

	public GameObject _vipButton;

	public UISprite SpriteGuildLock;

	public UISprite _spriteExtend;

	public UIButton[] _btnsInExtend;

	public UISprite _spriteRewardNewSign;


	/// <summary>
	/// PlayerPrefs keys for one-time unlock animations. The shop and trial keys default to 1 (not
	/// yet played) and are set to 0 once their animation has played.
	/// </summary>
	public string KEY_SHOP_UNLOCK = "_QuestUnlockShopOpen";

	public string KEY_TRIAL_UNLOCK = "_TrialUnlockOpen";

	public string KEY_TEAMMATCH_UNLOCK = "TeamMatchUnlockOpen";

	public string KEY_PVP_UNLOCK = "PVPUnLockOpen";

	/// <summary>
	/// While true, OnEnable rechecks the limited-time mission; it turns false once that button has
	/// been shown.
	/// </summary>
	public bool Bisshowlimited = true;

	/// <summary>
	/// Expanded state of the extend button panel, flipped by OnClickExtendButton.
	/// </summary>
	private bool isShow = true;

	/// <summary>
	/// True after PlayOpenAnimation completes. Show replays the lock-open animations itself only
	/// after that, because the opening sequence already plays them.
	/// </summary>
	private bool b_IsStartFunEnd;

	public bool IsPvpAndBossTime;

    public GameObject[] butBoss;

	/// <summary>
	/// Rows of the limited-time activity table, rebuilt by InitFasterFunction; the four lists below
	/// split them by ToolTip value 1 to 4.
	/// </summary>
	public List<LimitTimeActivityTableData> tableActivity;

	public List<LimitTimeActivityTableData> tableBoss;

	public List<LimitTimeActivityTableData> tableHunting;

	public List<LimitTimeActivityTableData> tableGuid;

	public List<LimitTimeActivityTableData> tableFreeBattle;

	public Vector3[] tempPos;

	/// <summary>
	/// Count of town objects currently under construction, written by CalCulUpTownCount.
	/// </summary>
	public int upTownCount;

	public UISlider upSlider;

	public UILabel upSliderCount;

	public GameObject button_guild;

	public GameObject button_lvduo;

	public GameObject button_pvp;

	public GameObject button_fuben;

	public GameObject button_molong;

	public GameObject button_magicTrial;

	public GameObject button_rank;

	public GameObject button_activity;

	public GameObject Button_LimitedTimeMission;

	public GameObject Button_CumOnline;

	public UILabel StaticLabelIDBinding;

	public IDBindingUI UIBinding;

	public UILabel StaticLabelGuess;

	public GameObject ObjGuess;

	public UISprite _spriteTeamBattleNewSign;


	public UISprite _spriteTownBattleNewSign;

   

    /// <summary>
    /// 是否有新资源
    /// </summary>
    public bool isResourceNewSign;
    /// <summary>
    /// 是否有新武将
    /// </summary>
    public bool isKnightNewSign;


	public GameObject FirstPayNewSign;

	/// <summary>
	/// Set to true by ShowFirstPayButton when called with isNewSign.
	/// </summary>
	private bool IsShowFirstNewSign;

	public UIGrid uiGride;

	public GameObject btn_Shop;

	public UILabel TownObjectCount;

	/// <summary>
	/// Build-queue limit for the current VIP grade, refreshed by ShowUpSlider and ShowUpcount.
	/// </summary>
	public int TownObjectCountNumber;

	public int countTwon;

	public UILabel limited;


	/// <summary>
	/// Start and end times parsed from ActivityTime strings by the IsFaster*Time methods; the
	/// numbered pairs come from the first and second row of each list.
	/// </summary>
	private DateTime startFasterBoss1;

	private DateTime endFasterBoss1;

	private DateTime startFasterBoss2;

	private DateTime endFasterBoss2;

	private DateTime startFasterHunt1;

	private DateTime endFasterHunt1;

	private DateTime startFasterHunt2;

	private DateTime endFasterHunt2;

	private DateTime startFasterFree1;

	private DateTime endFasterFree1;

	private DateTime startFasterFree2;

	private DateTime endFasterFree2;

	private DateTime startFasterGuid1;

	private DateTime endFasterGuid1;

	/// <summary>
	/// Set to true by IsFasterGuidTime when the guild activity runs today; this class never sets it
	/// back to false.
	/// </summary>
	private bool week;

    public UILabel _gemLabel;

	public UILabel _goldLabel;


	public UILabel _friendshipPointLabel;


	public UILabel _ppLabel;
	

	public UIToggle _subMenuToggle;

	public GameObject _subMenuObj;

	public bool IsAchieveReward => _isAchieveReward;


    /// <summary>
    /// 初始化
    /// </summary>
    private void Awake()
	{
        // Static labels are localized here, before the object is hidden, so they already show the
        // right text when Show first activates the screen.
        limited.text = InGameMessageTable.GetPropertyFromLanguage("TimedMission");
		Instance = this;
		// The lobby starts inactive; Show activates it, which also triggers OnEnable.
		base.gameObject.SetActive(value: false);
		_rollSubtitles.SetActive(false);
		if (_effLockOpen != null)
		{
			_effLockOpen.gameObject.SetActive(false);
		}
		labelAttendance.text = InGameMessageTable.GetPropertyFromLanguage("Sign-in");
		labelEvent.text = InGameMessageTable.GetPropertyFromLanguage("Notice");
		labelGuid.text = InGameMessageTable.GetPropertyFromLanguage("GuildIcon");
		labelRank.text = InGameMessageTable.GetPropertyFromLanguage("Ranking_TitleText");
		StaticLabelIDBinding.text = InGameMessageTable.GetPropertyFromLanguage("JP_BindOnAccount");
		if (ClientSocket.Instance.IsChangeLoginState)
		{
			StaticLabelIDBinding.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			StaticLabelIDBinding.transform.parent.gameObject.SetActive(false);
		}
		StaticLabelIDBinding.transform.parent.gameObject.SetActive(false);
		// The VIP button shows only when the IsDisplayVip note is nonzero and the IsAppStore
		// string note is exactly "False".
		if (Table<GlobalTableData>.GetProperty("IsDisplayVip").Note == 0 || Table<GlobalTableData>.GetProperty("IsAppStore").StringNote != "False")
		{
			_vipButton.SetActive(false);
		}
		else
		{
			_vipButton.SetActive(true);
		}
        // All limited-time boss buttons start hidden.
        for (int i = 0; i < butBoss.Length; i++)
        {
            butBoss[i].SetActive(false);
        }
    }
    /// <summary>
    /// 初始化二级列表
    /// </summary>
    private void InitFasterFunction()
    {
        // Rebuilt from scratch on each call, so repeated calls do not duplicate rows.
        tableActivity = new List<LimitTimeActivityTableData>();
        tableBoss = new List<LimitTimeActivityTableData>();
        tableHunting = new List<LimitTimeActivityTableData>();
        tableGuid = new List<LimitTimeActivityTableData>();
        tableFreeBattle = new List<LimitTimeActivityTableData>();
        // Assumes table rows have contiguous grades starting at 10001: row i of the loop is grade
        // 10000 + i, and tableActivity[i - 1] is the row just added. With 3 rows it reads grades
        // 10001, 10002 and 10003. Rows whose ToolTip is not 1 to 4 stay only in tableActivity.
        for (int i = 1; i <= Table<LimitTimeActivityTableData>.TableList.Count; i++)
        {

            tableActivity.Add(LimitTimeActivityTable.GetPropertyFromGrade(10000 + i));
            if (tableActivity[i - 1].ToolTip == 1) tableBoss.Add(tableActivity[i - 1]);
            if (tableActivity[i - 1].ToolTip == 2) tableHunting.Add(tableActivity[i - 1]);
            if (tableActivity[i - 1].ToolTip == 3) tableGuid.Add(tableActivity[i - 1]);
            if (tableActivity[i - 1].ToolTip == 4) tableFreeBattle.Add(tableActivity[i - 1]);
        }
    }
    /// <summary>
    /// 判断是不是boss开启时间
    /// </summary>
    public void IsFasterWorldBossTime()
    {
        // ActivityTime holds a start and an end of equal length with one separator character
        // between them. For example "10:00-12:00" has length 11, so Length / 2 = 5 gives start
        // "10:00" = Substring(0, 5) and end "12:00" = Substring(6, 5). The string length must be
        // odd, and tableBoss needs at least two rows.
        string item = tableBoss[0].ActivityTime;
        string firstBossStart = item.Substring(0, item.Length / 2);
        string firstBossEnd = item.Substring(item.Length / 2 + 1, item.Length / 2);
        startFasterBoss1 = DateTime.Parse(firstBossStart);
        endFasterBoss1 = DateTime.Parse(firstBossEnd);
        string SecondBoss = tableBoss[1].ActivityTime;
        string SecondBossStart = SecondBoss.Substring(0, SecondBoss.Length / 2);
        string SecondBossEnd = SecondBoss.Substring(SecondBoss.Length / 2 + 1, SecondBoss.Length / 2);
        startFasterBoss2 = DateTime.Parse(SecondBossStart);
        endFasterBoss2 = DateTime.Parse(SecondBossEnd);
    }

    public void ShowWorldBoss()
    {
        if (GlobalTable.GetNote("IsDisplayWorldBoss") == 0) return;
    }
    /// <summary>
    /// 判断是不是副本开启时间
    /// </summary>
    public void IsFasterHuntingTime()
    {
       
        // Same split as IsFasterWorldBossTime, applied to the first two hunting rows.
        string  item = tableHunting[0].ActivityTime;
        string firstBossStart = item.Substring(0, item.Length / 2);
        string firstBossEnd = item.Substring(item.Length / 2 + 1, item.Length / 2);
        startFasterHunt1 = DateTime.Parse(firstBossStart);
        endFasterHunt1 = DateTime.Parse(firstBossEnd);
        string SecondBoss = tableHunting[1].ActivityTime;
        string SecondBossStart = SecondBoss.Substring(0, SecondBoss.Length / 2);
        string SecondBossEnd = SecondBoss.Substring(SecondBoss.Length / 2 + 1, SecondBoss.Length / 2);
        startFasterHunt2 = DateTime.Parse(SecondBossStart);
        endFasterHunt2 = DateTime.Parse(SecondBossEnd);
    }

    public void IsFasterFreeBattleTime()
    {

        // Same split as IsFasterWorldBossTime, applied to the first two free-battle rows.
        string item = tableFreeBattle[0].ActivityTime;
        string firstBossStart = item.Substring(0, item.Length / 2);
        string firstBossEnd = item.Substring(item.Length / 2 + 1, item.Length / 2);
        startFasterFree1 = DateTime.Parse(firstBossStart);
        endFasterFree1 = DateTime.Parse(firstBossEnd);
        string SecondBoss = tableFreeBattle[1].ActivityTime;
        string SecondBossStart = SecondBoss.Substring(0, SecondBoss.Length / 2);
        string SecondBossEnd = SecondBoss.Substring(SecondBoss.Length / 2 + 1, SecondBoss.Length / 2);
        startFasterFree2 = DateTime.Parse(SecondBossStart);
        endFasterFree2 = DateTime.Parse(SecondBossEnd);
    }

    public void IsFasterGuidTime()
    {
        // An ActivityDay of 8 on the first row means every day. Otherwise each row's ActivityDay
        // is compared with today's DayOfWeek as an int (Sunday 0 to Saturday 6), so a Wednesday
        // matches ActivityDay 3.
        if (tableGuid[0].ActivityDay == 8)
        {
            week = true;
        }
        else
        {
            for (int i = 0; i < tableGuid.Count; i++)
            {
                if (Convert.ToInt32(DateTime.Now.DayOfWeek) == tableGuid[i].ActivityDay)
                {
                    week = true;
                }
            }
        }
        // Only the first guild row's time window is parsed, with the same half-and-separator split
        // as the other activities.
        string item = tableGuid[0].ActivityTime;
        string firstBossStart = item.Substring(0, item.Length / 2);
        string firstBossEnd = item.Substring(item.Length / 2 + 1, item.Length / 2);
        startFasterGuid1 = DateTime.Parse(firstBossStart);
        endFasterGuid1 = DateTime.Parse(firstBossEnd);
    }
    /// <summary>
    /// 开始的时候判断
    /// </summary>
    private void Start()
	{
		if (TopInfoUI.Instance)
		{
			TopInfoUI.Instance.Show();
		}
		if ((bool)TutorialUI.Instance)
		{
		}
		// Handlers from AccountUI and BigSizeEventPopupUI are bound here, so those singletons must
		// already exist when Start runs.
		PacketManager.Instance.AddPacket(PacketType.Lobby_NewSign, Recv_S2C_Lobby_NewSign);
		PacketManager.Instance.AddPacket(PacketType.Account_Check_TownBattle, AccountUI.Instance.RecvCheckTownBattleJoin);
		PacketManager.Instance.AddPacket(PacketType.Account_Check_TeamBattle, AccountUI.Instance.RecvCheckTeamBattleJoin);
		PacketManager.Instance.AddPacket(PacketType.Event_Popup, BigSizeEventPopupUI.Instance.Recv_S2C_EventPopup);
		PacketManager.Instance.AddPacket(PacketType.knight_battle_notify, Recv_S2C_knight_battle_notify);
		PacketManager.Instance.AddPacket(PacketType.mines_battle_notify, Recv_S2C_mines_battle_notify);
		PacketManager.Instance.AddPacket(PacketType.town_capture_notify, Recv_S2C_town_capture_notify);
		Localization();
		if (BigSizeEventPopupUI.Instance != null)
		{
			BigSizeEventPopupUI.Instance.Send_C2S_EventPopup(BigSizeEventPopupUI.EventPopupCallPlace.kTownLobby);
		}
        // StartCoroutine runs the coroutine up to its first yield and then returns. The activity
        // tables below are therefore parsed before the opening sequence continues on the next
        // frame.
        StartCoroutine(PlayOpenAnimation());
        /*根据活动表*/
        InitFasterFunction();
        IsFasterWorldBossTime();
        IsFasterFreeBattleTime();
        IsFasterGuidTime();
        ShowWorldBoss();
	}

	public void SetVisibleEventListButton()
	{
		// With no active events the button is hidden and the grid repositioned at once.
		if (UserInfo.Instance.IsActiveEventCount() <= 0)
		{
			EventListButtonObj.SetActive(false);
			uiGride.Reposition();
			return;
		}
		// The button shows if any of the first IsActiveEventCount() events has an id above 700;
		// otherwise the last iteration hides it.
		for (int i = 0; i < UserInfo.Instance.IsActiveEventCount(); i++)
		{
			if (UserInfo.Instance._eventList.event_list[i].id > 700)
			{
				EventListButtonObj.SetActive(true);
				return;
			}
			if (i == UserInfo.Instance.IsActiveEventCount() - 1)
			{
				EventListButtonObj.SetActive(false);
			}
		}
		uiGride.Reposition();
	}

    /// <summary>
    /// 播放开始动画
    /// </summary>
	private IEnumerator PlayOpenAnimation()
	{
		// Cleared during the sequence so Show does not replay lock animations while it runs.
		b_IsStartFunEnd = false;
		yield return new WaitForEndOfFrame();
		// The world boss and arena timers start one frame after the lobby's Start.
		WorldBossBattleManager.Instance.StartTimeInfo();
		PvpArenaManager.Instance.StartTimeInfo();
		// Waits until the event popup has closed and is no longer waiting for its packet before
		// anything else appears.
		while (BigSizeEventPopupUI.Instance.gameObject.activeInHierarchy || BigSizeEventPopupUI.Instance._isWaitPacket)
		{
			yield return new WaitForEndOfFrame();
		}
		if (!_isShowRecentLogoutLootedHistory)
		{
			StopCoroutine(ShowRecentLogoutLootedHistory());
			StartCoroutine(ShowRecentLogoutLootedHistory());
		}
		// Guild notice and altar info are requested only when the login result's guildID is not
		// "-1" and SociatyInfo exists.
		if (!ClientSocket.Instance._loginResult.guildID.Equals("-1") && SociatyInfo.Instance != null)
		{
			SociatyInfo.Instance.Send_Guild_NoticeUI();
			SociatyInfo.Instance.Send_Guild_Atlar_Info();
		}
		// The click lock stays up while the cloud, open and camera animations play, and is hidden
		// once they finish. LateUpdate also hides it in any frame where FxCloudAnimation is null.
		ClickLockPanel.Instance.Show();

        if (FxCloudAnimation != null)
        {
            FxCloudAnimation.Play("cloud_opening");
        }
        if (OpenAnimation != null)
        {
            OpenAnimation.Play();
        }
        if (Camera.main != null)
        {
            Animation camAni = Camera.main.GetComponent<Animation>();
            if (camAni != null)
            {
                camAni.Play("LobbyCAM_Opening");
            }
        }
        if (ShopUI.Instance != null && ShopUI.Instance.gameObject.activeSelf)
        {
            ShopUI.Instance.gameObject.SetActive(false);
        }

        // Polls each frame until neither animation is still playing; a null animation counts as
        // finished.
        while (FxCloudAnimation != null && FxCloudAnimation.isPlaying ||
               OpenAnimation != null && OpenAnimation.isPlaying)
        {
            yield return new WaitForEndOfFrame();
        }
        if (FxCloudAnimation != null)
        {
            // Destroys the cloud's parent object and nulls the field, so the later null checks and
            // LateUpdate treat the cloud as gone.
            GameObject.Destroy(FxCloudAnimation.gameObject.transform.parent.gameObject);
            FxCloudAnimation = null;
        }
        if (OpenAnimation != null)
        {
            // Removes only the Animation component; its GameObject stays.
            GameObject.Destroy(OpenAnimation);
        }
        ClickLockPanel.Instance.Hide();
		while (LootedHistoryUI.Instance != null && LootedHistoryUI.Instance.gameObject.activeInHierarchy)
		{
			yield return new WaitForEndOfFrame();
		}
		ClickLockPanel.Instance.Hide();
		if (FxCloudAnimation != null)
		{
			FxCloudAnimation.gameObject.SetActive(value: false);
		}
		ClickLockPanel.Instance.Hide();
		// The daily reward panel opens after the looted-history panel closes, and the sequence
		// polls every 0.1 s until the reward panel closes too.
		if (DailyRewardUI.Instance != null)
		{
			DailyRewardUI.Instance.Show();
		}
		while (DailyRewardUI.Instance != null && DailyRewardUI.Instance.gameObject.activeInHierarchy)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// The tutorial starts only when it is pending and not yet playing, no town lock animation
		// is running and the top bar is in the lobby state.
		if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && !TutorialUI.Instance.IsPlaying && !MessageBoxUI.Instance._isLockAniPlayTown && TopInfoUI.Instance != null && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby)
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kTownLobbyUI, base.gameObject);
		}
		ClickLockPanel.Instance.Hide();
		townItemInvenNewsign();
		ClickLockPanel.Instance.Hide();
		// From here on, OnEnable and Recv_S2C_Lobby_NewSign take their non-first-show paths.
		isFirstShow = false;
		b_IsStartFunEnd = true;
		// The town unlock animation wins; the shop and trial ones are tried only when no town lock
		// animation is flagged.
		PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayTown, _effLockOpen);
		if (!MessageBoxUI.Instance._isLockAniPlayTown)
		{
			PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayShop, _effLockOpen, isShopAnim: true);
			PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayTrial, _effLockOpen, isShopAnim: true);
		}
		TownObjectInfo[] townObjs = TownInfo.Instance.TownInfoData.town_objects;
		// Pairs each spawned object with the town_objects entry at the same index, so townObjs
		// must be at least as long as the list.
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			if (townObjs[i] != null)
			{
				_townObjectList[i]._objectUI.UpdateClickObjectPos();
			}
		}
	}

	public void CheckFirstPay()
	{
		// With rmb at 0 the first-pay button is shown directly. Otherwise the activity info is
		// requested with IsCheckFirstRecharge set, and that reply decides.
		if (ClientSocket.Instance._loginResult.rmb == 0)
		{
			Instance.ShowFirstPayButton();
			return;
		}
		ActivityInfo.Instance.IsCheckFirstRecharge = true;
		ActivityInfo.Instance.Send_Activity_Info(true);
	}

	/// <summary>
	/// Each label is written only when it exists and its translation is non-empty, so a missing key
	/// leaves the prefab's text in place.
	/// </summary>
	private void Localization()
	{
        //返回的字符串
		string property = null;
        SpriteNewDraw.gameObject.SetActive(false);
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle");
		if (this._staticLabel_TownBattle != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_TownBattle.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_txtTownLobby_ProtectiveToolTip");
		if (_txtProtectiveToolTip != null && !string.IsNullOrEmpty(property))
		{
			_txtProtectiveToolTip.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("TownLobby_txtKeyToolTip");
		if (_txtKeyToolTip != null && !string.IsNullOrEmpty(property))
		{
			_txtKeyToolTip.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("TownLobby_txtGemToolTip");
		if (_txtGemToolTip != null && !string.IsNullOrEmpty(property))
		{
			_txtGemToolTip.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("TownLobby_txtGoldToolTip");
		if (_txtGoldToolTip != null && !string.IsNullOrEmpty(property))
		{
			_txtGoldToolTip.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("TownLobby_txtPointToolTip");
		if (_txtPointToolTip != null && !string.IsNullOrEmpty(property))
		{
			_txtPointToolTip.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("DragonHelp");
		if (labelHelpLong != null && !string.IsNullOrEmpty(property))
		{
			labelHelpLong.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("RewardFor_FirstPay");
		if (labelFirstPay != null && !string.IsNullOrEmpty(property))
		{
			labelFirstPay.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Friend");
		if (_staticLabel_Friend != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Friend.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Hero");
		if (_staticLabel_Hero != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Hero.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Achievement");
		if (_staticLabel_Achievement != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Achievement.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Shop");
		if (_staticLabel_Shop != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Shop.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("Text_Tab1_ShopUI_Draw");
		if (_staticLabel_Draw != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Draw.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("RaidTitle");
		if (_staticLabel_Challenge != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Challenge.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Adventure");
		if (_staticLabel_Adventure != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Adventure.text = property;
		}
		// The PvP battle label reuses the RaidTitle key that the challenge label uses.
		property = InGameMessageTable.GetPropertyFromLanguage("RaidTitle");
		if (_staticLabel_PvpBattle != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_PvpBattle.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Event");
		if (_staticLabel_Event != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Event.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_TownObject");
		if (_staticLabel_Castle != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Castle.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_ItemInven");
		if (_staticLabel_ItemInven != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_ItemInven.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("GuildIcon");
		if (_staticLabel_Guild != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_Guild.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_ProtectedShild");
		if (_staticLabel_ProtectedShild != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_ProtectedShild.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Activity");
		if (_staticLabel_ProtectedShild != null && !string.IsNullOrEmpty(property))
		{
			StaticActivityText.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("RandomStoreName");
		if (_staticLabel_MagicShop != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_MagicShop.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("MailBox");
		if (_staticLabel_MailBox != null && !string.IsNullOrEmpty(property))
		{
			_staticLabel_MailBox.text = property;
		}
		property = InGameMessageTable.GetPropertyFromLanguage("DragonGuessSize_Name");
		if (StaticLabelGuess != null && !string.IsNullOrEmpty(property))
		{
			StaticLabelGuess.text = property;
		}
	}

	private void OnDestroy()
	{
		// Only forgets the references; the spawned objects are destroyed by DestroyTownObject, not
		// here.
		_townObjectList.Clear();
	}

	private void OnEnable()
	{
		// Runs on every activation, including the one Show triggers, so the level gates below
		// follow the current account level each time.
		if (AccountUI.Instance != null)
		{
			AccountUI.Instance.SetAcountData();
		}
		// Each feature gate compares the account level with a GlobalTableData note. At or above
		// the note the lock sprite hides and the button shows; below it the reverse.
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note)
		{
			_sprite_Lock.gameObject.SetActive(value: false);
		}
		else
		{
			_sprite_Lock.gameObject.SetActive(value: true);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note)
		{
			_pvp_sprite_Lock.gameObject.SetActive(value: false);
		}
		else
		{
			_pvp_sprite_Lock.gameObject.SetActive(value: true);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note)
		{
			challengeLock.gameObject.SetActive(false);
		}
		else
		{
			challengeLock.gameObject.SetActive(true);
		}

		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note)
		{
			button_pvp.SetActive(true);
		}
		else
		{
			button_pvp.SetActive(false);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note)
		{
			button_lvduo.SetActive(true);
		}
		else
		{
			button_lvduo.SetActive(false);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note)
		{
			button_fuben.SetActive(false);
		}
		else
		{
			button_fuben.SetActive(false);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("GuildLevelLimit").Note)
		{
			button_guild.SetActive(true);
		}
		else
		{
			button_guild.SetActive(false);
		}
		// Once the limited-time mission button has been shown, Bisshowlimited turns false and the
		// check is not repeated.
		if (Bisshowlimited)
		{
			if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("LimitAchievement_LevelLimit").Note)
			{
				if (AchieveStorage.Instance.limitId == AchievementTable.MaxLimitId)
				{
					Button_LimitedTimeMission.SetActive(false);
				}
				// NewList is called before _info is read; a null _info after it hides the button.
				LimitedTimeMissionUi.Instance.NewList();
				if (LimitedTimeMissionUi.Instance._info == null)
				{
					Button_LimitedTimeMission.SetActive(false);
				}
				else
				{
					Button_LimitedTimeMission.SetActive(true);
					Bisshowlimited = false;
				}
			}
			else
			{
				Button_LimitedTimeMission.SetActive(false);
			}
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("DragonLevelopen").Note)
		{
			button_molong.SetActive(true);
		}
		else
		{
			button_molong.SetActive(false);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("MagicTrialLevelopen").Note)
		{
            button_magicTrial.SetActive(false);
		}
		else
		{
            button_magicTrial.SetActive(false);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("RankLevel").Note)
		{
			button_rank.SetActive(false);
		}
		else
		{
			button_rank.SetActive(false);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("Activity_OpenLevel").Note)
		{
			button_activity.SetActive(true);
		}
		else
		{
			button_activity.SetActive(false);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= GlobalTable.GetNote("DragonGuessSize_Limit"))
		{
			if (GlobalTable.GetNote("DragonGuessSize_Switch") == 0)
			{
				ObjGuess.SetActive(value: false);
			}
			else
			{
				ObjGuess.SetActive(value: false);
			}
		}
		else
		{
			ObjGuess.SetActive(value: false);
		}
		// The shop button is visible only once the player has a QuestInfo for the quest id in the
		// ShopButton_Disable note.
		QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("ShopButton_Disable").Note);
		if (questInfo == null)
		{
			btn_Shop.SetActive(value: false);
		}
		else
		{
			btn_Shop.SetActive(value: true);
		}
		// Every press-and-hold tooltip is reset to hidden, in case a release was missed while the
		// screen was inactive.
		OnReleaseProtectedShield();
		OnReleaseKeyToolTip();
		OnReleaseGemToolTip();
		OnReleaseGoldToolTip();
		OnReleasePointToolTip();
		// Refreshes town info, the lobby new signs and the town objects from the server each time
		// the lobby is enabled.
		TownInfo.Instance.Send_C2S_TownInfo(boSceneLoad: false);
		Send_C2S_Lobby_NewSign();
		TownInfo.Instance.Send_C2S_Town_Object_Update();
        /*发特殊的查询包*/
		if (isFirstShow)
		{
			// The battle queries below are sent only on the first show. BattleResEnter sends its
			// own query when it exists; otherwise the local Send_C2S_BattleUserQuery runs.
			Debug.Log("11111111111111111111111111111111111111111");
			if (BattleResEnter.Instance == null)
			{
				Send_C2S_BattleUserQuery();
			}
			else
			{
				BattleResEnter.Instance.Send_C2S_BattleUserQuery(false);
			}
			if (PvpTeamManager.Instance != null)
			{
				PvpTeamManager.Instance.Send_C2S_KnightDuel_Info(false);
			}
			if (TownInfo.Instance != null)
			{
				TownInfo.Instance.Send_C2S_Town_PredatoryOccupation();
			}
		}
		TownInfo.Instance.Send_C2S_InvasionBossInfo(false);
		// After the first show, the tutorial coroutine restarts on each enable, unless an account
		// level-up is being shown.
		if (!isFirstShow && !AccountUI.Instance._isAccountLevelUp)
		{
			StopCoroutine(PlayTutorial());
			StartCoroutine(PlayTutorial());
		}
		if (AdvQuestUI.Instance != null)
		{
			AdvQuestUI.Instance.Hide();
		}
		uiGride.Reposition();
	}

	private void Update()
	{
		// Refreshes the occupation countdown at most once per `seconds` interval, and only while
		// flag is set.
		if (flag && Time.time - lastseconds > seconds)
		{
			lastseconds = Time.time;
			On_DaoJiShi();
		}
		if ((bool)_txtActivityTip)
		{
			// Blinks the activity tip on a 10-second cycle: visible for the first 5 s, hidden for
			// the next 5. At 12.3 s the remainder is 2.3, so it is visible; at 17.5 s it is 7.5,
			// so it is hidden.
			if (Time.realtimeSinceStartup % 10f > 5f)
			{
				_txtActivityTip.SetActive(value: false);
			}
			else
			{
				_txtActivityTip.SetActive(value: true);
			}
		}
	}

	private IEnumerator ShowRecentLogoutLootedHistory()
	{
		// Polls every 0.01 s until no awaited packets remain and the message box, event popup and
		// daily reward panels are all closed.
		while (PacketManager.Instance._recvWaitPacketSeq.Count > 0 || MessageBoxUI.Instance.gameObject.activeInHierarchy || BigSizeEventPopupUI.Instance.gameObject.activeInHierarchy || DailyRewardUI.Instance.gameObject.activeInHierarchy)
		{
			yield return new WaitForSeconds(0.01f);
		}
		// The looted-history panel is offered only from account level 3 up; the flag is set only
		// if the panel actually activated.
		if ((bool)UserInfo.Instance && UserInfo.Instance.UserInfoData != null && UserInfo.Instance.UserInfoData.accountInfo != null && UserInfo.Instance.UserInfoData.accountInfo.level >= 3)
		{
			LootedHistoryUI.Instance.Show();
			if (LootedHistoryUI.Instance.gameObject.activeSelf)
			{
				_isShowRecentLogoutLootedHistory = true;
			}
		}
	}

	/// <summary>
	/// Subtracts the given seconds from the current time as an integer from
	/// GameUtil.ConvertDateTimeInt. For a current value T and 300 seconds the result is T - 300;
	/// zero or negative input returns 0.
	/// </summary>
	public static int GetNextTime(int seconds)
	{
		if (seconds <= 0)
		{
			return 0;
		}
		int timestamp = GameUtil.ConvertDateTimeInt(DateTime.Now);
		timestamp -= seconds;
		return timestamp;
	}

	private void On_DaoJiShi()
	{
		// Fills the HaveOccupation format with GameUtil's time string for
		// GetNextTime(plunder_time).
		lbl_HaveOccupation.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HaveOccupation"), GameUtil.GetTimeString(GetNextTime(TownInfo.Instance.TownInfoData.plunder_time)));
        ShowWorldBoss();
	}

	public void On_Container()
	{
		// Stops the Update countdown and blanks both occupation labels along with hiding their
		// container.
		flag = false;
		Container.SetActive(value: false);
		lbl_OccupationPeople.text = string.Empty;
		lbl_HaveOccupation.text = string.Empty;
	}

	/// <summary>
	/// Counts town objects whose build_end_time_seconds is positive. With three objects of which
	/// two are building it returns 2. upTownCount is written only when at least one object is
	/// building, so with none it keeps its previous value.
	/// </summary>
	private float CalCulUpTownCount()
	{
		int buildingCount = 0;
		TownObjectInfo[] town_objects = TownInfo.Instance._info.town_objects;
		foreach (TownObjectInfo townObjectInfo in town_objects)
		{
			if (townObjectInfo.build_end_time_seconds > 0)
			{
				buildingCount++;
				Instance.upTownCount = buildingCount;
			}
		}
		return buildingCount;
	}

	public void ShowUpSlider()
	{
		// Shows "building/limit" using the VIP grade's QueueLimit; 2 buildings with a limit of 3
		// show "2/3".
		TownObjectCountNumber = Table<VipTableData>.GetProperty(UserInfo.Instance.GetVipGrade()).QueueLimit;
		TownObjectCount.text = CalCulUpTownCount() + "/" + TownObjectCountNumber;
	}

	public void ShowUpcount()
	{
		TownObjectCountNumber = Table<VipTableData>.GetProperty(UserInfo.Instance.GetVipGrade()).QueueLimit;
		// Same label, but one fewer building is counted: 2 buildings and a limit of 3 show "1/3".
		TownObjectCount.text = CalCulUpTownCount() - 1f + "/" + TownObjectCountNumber;
	}

	public void Show()
	{
        NativeDebug.LogError("TownLobbyUI.Show");
		if ((bool)UpStar_FromList.Instance && UpStar_FromList.Instance.isFromUpstar)
		{
			UpStar_FromList.Instance.isFromUpstar = false;
		}
		CheckFirstPay();
        limlitNewsign.SetActive(false);
        // The limited-time mission badge is lit only when that UI has info whose reward flag is
        // set.
        if (LimitedTimeMissionUi.Instance._info != null && LimitedTimeMissionUi.Instance._info.reward != false)
        {
            limlitNewsign.SetActive(true);
        }
		lastseconds = -61f;
		flag = true;
		// An occupied town shows the occupier's nickname in the occupation container.
		if (TownInfo.Instance.TownInfoData.occupy)
		{
			Container.SetActive(value: true);
			lbl_OccupationPeople.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("OccupationPeople"), TownInfo.Instance.TownInfoData.nickname);
		}
		else
		{
			Container.SetActive(value: false);
		}
		// Activating here runs OnEnable if the object was inactive, which redoes the level gates
		// and server requests.
		base.gameObject.SetActive(value: true);
		if (UserInfo.Instance != null)
		{
			UserInfo.Instance.Send_C2S_Event_List();
		}
		if (TownPositionInfo.Instance != null)
		{
			TownPositionInfo.Instance.ShowTownLobby();
		}
		// Sets MessageBoxUI's shop and trial flags from PlayerPrefs, so it must run before the
		// PlayLockOpenAnimation calls below read them.
		shopLockActive();
		if (b_IsStartFunEnd)
		{
			PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayTown, _effLockOpen);
			if (!MessageBoxUI.Instance._isLockAniPlayTown)
			{
				PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayShop, _effLockOpen, isShopAnim: true);
				PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayTrial, _effLockOpen, isShopAnim: true);
			}
		}
		TownObjectInfo townObjectFromType = TownInfo.Instance.GetTownObjectFromType(TownObjectTypeEnum.kCastle);
		if (townObjectFromType != null)
		{
			if ((bool)TownPositionInfo.Instance)
			{
				TownPositionInfo.Instance.ShowFloor(townObjectFromType.tableData.Grade);
			}
		}
		else
		{
			// Without a castle in the town data, Show stops here and skips the rest of the setup,
			// including the refresh coroutine and the event badges.
			return;
		}
		_townLobbyUI.SetActive(value: true);
		if (!ActivityUIManager.Instance.isShowFirstPay)
		{
			// Existing coroutines are kept only while the activity manager is showing first pay.
			// SendTownInfo is started by name, and Hide's StopAllCoroutines ends it.
			StopAllCoroutines();
		}
		StartCoroutine("SendTownInfo");
		UpdatePointLabel();
		UpdateTownObjectInfo();
		// Each event badge follows whether any of its related events is active.
		if (UserInfo.Instance.IsActiveEvent(EventID.kTownBattleBonusGold) || UserInfo.Instance.IsActiveEvent(EventID.kTownBattleBonusMeteriel))
		{
			_townBattleEventObj.SetActive(value: true);
		}
		else
		{
			_townBattleEventObj.SetActive(value: false);
		}
		if ((bool)AdvQuestEventObj)
		{
			if (UserInfo.Instance.IsActiveEvent(EventID.kAdventureAccountExp) || UserInfo.Instance.IsActiveEvent(EventID.kAdventureGold) || UserInfo.Instance.IsActiveEvent(EventID.kAdventureHeroExp))
			{
				AdvQuestEventObj.SetActive(value: true);
			}
			else
			{
				AdvQuestEventObj.SetActive(value: false);
			}
		}
		if (UserInfo.Instance.IsActiveEvent(EventID.kShopSale) || UserInfo.Instance.IsActiveEvent(EventID.kItemGachaUp) || UserInfo.Instance.IsActiveEvent(EventID.kHeroGachaUp) || UserInfo.Instance.IsActiveEvent(EventID.kMeterielGachaUp) || UserInfo.Instance.IsActiveEvent(EventID.kTargetHeroGachaUp))
		{
			_shopEventObj.SetActive(value: true);
		}
		else
		{
			_shopEventObj.SetActive(value: false);
		}
		if (UserInfo.Instance.IsActiveEvent(EventID.kHeroEnchantUp))
		{
			_heroEventObj.SetActive(value: true);
		}
		else
		{
			_heroEventObj.SetActive(value: false);
		}
		if (UserInfo.Instance.IsActiveEvent(EventID.kItemEnchantUp))
		{
			_ItemEventObj.SetActive(value: true);
		}
		else
		{
			_ItemEventObj.SetActive(value: false);
		}
		if (_btnEventShop != null)
		{
			_btnEventShop.gameObject.SetActive(value: false);
		}
		_eventCollectButton.gameObject.SetActive(value: false);
		EventNewImageObj.SetActive(UserInfo.Instance.IsActiveEventCount() > 0);
		if (AccountLevelUpEffect.Instance != null)
		{
			AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();
		}
		// Cleared on each Show; only OnActivityButtonClick sets it.
		IsClickActivityButton = false;
		if (!ActivityUIManager.Instance.gameObject.activeSelf)
		{
			SetEffectsState(isShow: true);
		}
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("GuildLevelLimit").Note)
		{
			SpriteGuildLock.gameObject.SetActive(value: false);
		}
		else
		{
			SpriteGuildLock.gameObject.SetActive(value: true);
		}
		ShowUpSlider();
		BannerUI.Instance.Show();
		Send_DrawList();
		AchieveStorage.Instance.isTown = true;
		AchieveStorage.Instance.Send_C2S_Achieve_List(AchieveStorage.UpdateType.kButton);
	}

	public void Send_DrawList()
	{
		// The draw_list handler is registered before each send, so the reply goes to
		// ResourceManager.
		PacketManager.Instance.AddPacket(PacketType.draw_list, ResourceManager.Instance.Recv_DrawList);
		CPacket cPacket = new CPacket();
		C2S_DrawList bsonData = new C2S_DrawList();
		cPacket.AddBsonPacket(bsonData, PacketType.draw_list);
		ClientSocket.Instance.SendPacket(cPacket);
	}

	public string GetPath(string url, int id)
	{
		// Keeps the last path segment with its leading slash and inserts the id right after that
		// slash. For "x/img/a.png" and id 7 this gives "/7a.png", and the result is
		// persistentDataPath + "/JapanDraw//7a.png". The url must contain a '/'.
		string fileName = url.Substring(url.LastIndexOf('/'), url.Length - url.LastIndexOf('/'));
		fileName = fileName.Insert(1, id + string.Empty);
		string result = string.Empty;
		result = string.Format(Application.persistentDataPath + "/JapanDraw/{0}", fileName);
		return result;
	}

	public void PlayAnimationWithInTown()
	{
		PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayTown, _effLockOpen);
		if (!MessageBoxUI.Instance._isLockAniPlayTown)
		{
			PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayShop, _effLockOpen, isShopAnim: true);
			PlayLockOpenAnimation(MessageBoxUI.Instance._isLockAniPlayTrial, _effLockOpen, isShopAnim: true);
		}
	}

	private IEnumerator CheckAccountLevelup()
	{
		// Runs fully on its first step, since there is no yield before yield break. The notify
		// panel opens only with a pending achievement reward and the tutorial absent or cleared.
		if (_isAchieveReward && AchievementUI.Instance != null && (TutorialUI.Instance == null || TutorialUI.Instance.IsClearTutorial()))
		{
			AchievementUI.Instance.Show(AchievementUI.StageTypeEnum.kNotify);
		}
		yield break;
	}

	public void Hide()
	{
		BannerUI.Instance.Hide();
		flag = false;
		// Stops every coroutine of this component, including SendTownInfo and UpdatePPLabel.
		// Destroying the town objects leaves the list empty, so the next UpdateTownObjectInfo
		// rebuilds them.
		StopAllCoroutines();
		base.gameObject.SetActive(value: false);
		_townLobbyUI.SetActive(value: false);
		DestroyTownObject();
	}

	public void DestroyTownObject()
	{
		// Null entries are skipped; the list is emptied afterwards either way.
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			if (_townObjectList[i] != null)
			{
				UnityEngine.Object.Destroy(_townObjectList[i].gameObject);
			}
		}
		_townObjectList.Clear();
	}

	public void TownSceneLoadComplete()
	{
		// Clears the old objects first so the rebuild does not stack duplicates in
		// _townObjectList.
		DestroyTownObject();
		if (TownInfo.Instance.TownInfoData != null)
		{
			TownObjectInfo[] town_objects = TownInfo.Instance.TownInfoData.town_objects;
			for (int i = 0; i < town_objects.Length; i++)
			{
				// Null slots in town_objects are skipped, so list indexes can sit lower than
				// town_objects indexes when a null slot comes earlier.
				if (town_objects[i] == null)
				{
					continue;
				}
				TownObjectTableData property = Table<TownObjectTableData>.GetProperty(town_objects[i].town_object_table_id);
				if (property != null)
				{
					if (CreateTownObject(property, town_objects[i]) == null)
					{
						// The first failed creation ends the whole rebuild, so the later objects,
						// the level and exp update and the shield check are skipped.
						return;
					}
					UpdateMaterialLabel(town_objects[i]);
				}
			}
		}
		UpdateProductionLevelExp();
		// The lobby object UI is hidden unless the top bar is in the lobby or invasion boss state.
		if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownLobby && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kInvasionBossUI)
		{
			TownLobbyUIObjectHide();
		}
		if (TownInfo.Instance.TownInfoData.protective_time_seconds > 0)
		{
			ShowProtectiedShield();
		}
		UpdatePointLabel();
	}

	public void UpdateTownObjectInfo()
	{
		TownObjectInfo[] town_objects = TownInfo.Instance.TownInfoData.town_objects;
		bool listChanged = false;
		if (_townObjectList.Count > 0)
		{
			// Compares table IDs pairwise over the shorter of the two arrays; the first mismatch
			// marks the list as changed.
			for (int i = 0; i < town_objects.Length && i < _townObjectList.Count; i++)
			{
				if (town_objects[i] != null && _townObjectList[i]._info.tableData.ID != town_objects[i].tableData.ID)
				{
					listChanged = true;
					break;
				}
			}
		}
		// Rebuilds when nothing is spawned yet, when the first entry was destroyed, or when any
		// object's table row changed.
		if (_townObjectList.Count == 0 || _townObjectList[0] == null || listChanged)
		{
			TownSceneLoadComplete();
            int note = Table<GlobalTableData>.GetProperty("ActivityPopup_Step").Note;
			if (listChanged && TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && !TutorialUI.Instance.IsPlaying && !MessageBoxUI.Instance._isLockAniPlayTown && isCastleLevelUp && ClientSocket.Instance._loginResult.tutorial > note)
			{
				isCastleLevelUp = false;
				TownObject @object = GetTownObject(TownObjectTypeEnum.kCastle);
				if (@object != null)
				{
				}
			}
		}
		// The town hero list is cleared before every object's info is reapplied below.
		HeroInven.Instance.townHeroList.Clear();
		for (int j = 0; j < town_objects.Length; j++)
		{
			if (j < _townObjectList.Count && town_objects[j] != null)
			{
				_townObjectList[j].SetTownObjectInfo(town_objects[j]);
				UpdateMaterialLabel(town_objects[j]);
			}
		}
		// An open info panel is refreshed with the info of the object of the same type.
		if ((bool)TownObjectInfoUI.Instance && TownObjectInfoUI.Instance.gameObject.activeSelf && TownObjectInfoUI.Instance._info != null)
		{
			TownObjectInfo townObjectInfo = GetTownObjectInfo(TownObjectInfoUI.Instance._info.tableData.TownObjectType);
			if (townObjectInfo != null)
			{
				TownObjectInfoUI.Instance.UpdateInfo(townObjectInfo);
			}
		}
		UpdateProductionLevelExp();
	}

	private TownObject CreateTownObject(TownObjectTableData tableData, TownObjectInfo info)
	{
		// The prefab path is "Resources/Arts/Town/Objects/" followed by the table's DataCode.
		GameObject prefab = ResourceManager.Instance.RetrieveObject<GameObject>(string.Format("{0}{1}", "Resources/Arts/Town/Objects/", tableData.DataCode));
		TownObject result = null;
		if (prefab != null && TownPositionInfo.Instance != null && TownPositionInfo.Instance.TownObjectPositionObj != null)
		{
			Debug.Log("town place index : " + info.town_place_index);
			// The object's town_place_index selects its anchor, so it must be a valid index into
			// TownObjectPositionObj.
			GameObject anchor = TownPositionInfo.Instance.TownObjectPositionObj[info.town_place_index];
			if (anchor != null)
			{
				GameObject townObj = UnityEngine.Object.Instantiate(prefab, anchor.transform.position, anchor.transform.rotation) as GameObject;
				if (townObj != null)
				{
					// LobbyScale is a percentage applied uniformly: 150 gives a scale of 1.5 on
					// all three axes.
					float t = tableData.LobbyScale / 100f;
					townObj.transform.localScale = new Vector3(t, t, t);
					result = townObj.AddComponent<TownObject>();
					if (result != null)
					{
						result.SetTownObjectInfo(info);
						if (_townObjectList != null)
						{
							_townObjectList.Add(result);
							// The first sighting of a type records its grade. A later higher grade
							// is recorded too and removes the building effect from the new object.
							// A type-3 object seen at grade 2 and then at grade 3 updates slot 2
							// from 2 to 3.
							if (saveTownObjectLevel[(int)(info.tableData.TownObjectType - 1)] == 0)
							{
								saveTownObjectLevel[(int)(info.tableData.TownObjectType - 1)] = info.tableData.Grade;
							}
							else if (saveTownObjectLevel[(int)(info.tableData.TownObjectType - 1)] < info.tableData.Grade)
							{
								saveTownObjectLevel[(int)(info.tableData.TownObjectType - 1)] = info.tableData.Grade;
								result.RemoveBuildingEffect();
							}
							// The first castle grade seen is only stored. A later different grade,
							// higher or lower, also sets isCastleLevelUp.
							if (info.tableData.TownObjectType == TownObjectTypeEnum.kCastle && saveCastleLevel != info.tableData.Grade)
							{
								if (saveCastleLevel == 0)
								{
									saveCastleLevel = info.tableData.Grade;
								}
								else
								{
									saveCastleLevel = info.tableData.Grade;
									isCastleLevelUp = true;
								}
							}
						}
					}
				}
			}
		}
		return result;
	}

	private void UpdateMaterialLabel(TownObjectInfo info)
	{
	}

	private void UpdateProductionLevelExp()
	{
	}

	public void OnTownBattleLobbyClick()
	{
		// Both town battle entries require the ArenaCustomsLevelLimit level and report the
		// required level otherwise.
		int note = Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note;
		if (UserInfo.Instance.UserInfoData.accountInfo.level < note)
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("PlunderLimitAccountLevel"), note));
		}
		else
		{
			TownBattleModeUI.Instance.Show();
			Hide();
		}
	}

	public void OnTownBattleLobbyPvpClick()
	{
		int note = Table<GlobalTableData>.GetProperty("ArenaCustomsLevelLimit").Note;
		if (UserInfo.Instance.UserInfoData.accountInfo.level < note)
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("PlunderLimitAccountLevel"), note));
		}
		else
		{
			// The battle info request is sent and the mode screen opens after a fixed delay in
			// WaitForBattleInfo, without checking whether the reply has arrived.
			TownInfo.Instance.Send_C2S_Town_Battle_Info();
			StartCoroutine(WaitForBattleInfo());
		}
	}

    /// <summary>
    /// 显示战斗界面
    /// </summary>
	private IEnumerator WaitForBattleInfo()
	{
		// Fixed 0.4 s pause before switching to the PvP battle screen and hiding the lobby.
		yield return new WaitForSeconds(0.4f);
        TownBattleModeUI.Instance.OnTownBattlePVPClick();
		Hide();
	}

	public void TownLobbyUIObjectShow()
	{
		_townLobbyUI.SetActive(value: true);
		// Showing the object UI also syncs the town objects and the currency labels.
		UpdateTownObjectInfo();
		UpdatePointLabel();
		if (!isFirstShow)
		{
			StopCoroutine(PlayTutorial());
			StartCoroutine(PlayTutorial());
		}
	}

	private IEnumerator PlayTutorial()
	{
		if (TopInfoUI.Instance != null && TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kTownLobbyUI, base.gameObject);
		}
		// The castle is looked up once; the polling loops below keep checking this reference.
		TownObject castle = GetTownObject(TownObjectTypeEnum.kCastle);
		// Consumes the level-up flag set by CreateTownObject, whether or not the condition inside
		// holds.
		if (isCastleLevelUp)
		{
			isCastleLevelUp = false;
			if (castle != null && TopInfoUI.Instance != null && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby && TutorialUI.Instance != null && !TutorialUI.Instance.IsPlaying)
			{
			}
		}
		if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() && !TutorialUI.Instance.IsPlaying)
		{
			// Both branches poll every 0.1 s until the town lock animation and the castle's
			// knight_levelup animation have finished.
			while (MessageBoxUI.Instance._isLockAniPlayTown)
			{
				yield return new WaitForSeconds(0.1f);
			}
			while (castle != null && castle.IsPlayingAni("knight_levelup"))
			{
				yield return new WaitForSeconds(0.1f);
			}
			if (castle != null)
			{
				// In the tutorial branch the castle's own info is reapplied after the waits.
				castle.SetTownObjectInfo(castle._info);
			}
		}
		else
		{
			while (MessageBoxUI.Instance._isLockAniPlayTown)
			{
				yield return new WaitForSeconds(0.1f);
			}
			while (castle != null && castle.IsPlayingAni("knight_levelup"))
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
	}

	public void TownLobbyUIObjectHide()
	{
		if ((bool)AchievementUI.Instance && AchievementUI.Instance.gameObject.activeInHierarchy)
		{
			AchievementUI.Instance.Hide();
		}
		_townLobbyUI.SetActive(value: false);
		// Hides each spawned object's grab effect along with the lobby UI.
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			if (_townObjectList[i]._objectUI != null)
			{
				_townObjectList[i]._objectUI.HideGrapEffect();
			}
		}
	}

	public void OnItemInvenButtonClick()
	{
		if (AchievementUI.Instance != null && AchievementUI.Instance.gameObject.activeSelf)
		{
			AchievementUI.Instance.Hide();
		}
		HeroUIManager.Instance.Show(HeroUIConst.ContentType.kTownEquip);
	}

	public void OnTownLobbyMakeItemClick()
	{
		TownLobbyUIObjectHide();
	}

	public void OnTownObjectSettingClick()
	{
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_InPreparation"));
	}

	/// <summary>
	/// Linear search that returns the first object of the given type, or null when none is spawned.
	/// </summary>
	public TownObjectInfo GetTownObjectInfo(TownObjectTypeEnum tObjectType)
	{
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			if (_townObjectList[i]._info.tableData.TownObjectType == tObjectType)
			{
				return _townObjectList[i]._info;
			}
		}
		return null;
	}

	/// <summary>
	/// Same search keyed by the object's server uid.
	/// </summary>
	public TownObject GetTownObjecto(int uid)
	{
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			if (_townObjectList[i]._info.uid == uid)
			{
				return _townObjectList[i];
			}
		}
		return null;
	}

	public TownObject GetTownObject(TownObjectTypeEnum tObjectType)
	{
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			if (_townObjectList[i]._info.tableData.TownObjectType == tObjectType)
			{
				return _townObjectList[i];
			}
		}
		return null;
	}

	private IEnumerator SendTownInfo()
	{
		// Requests a town object update every 60 s for as long as the coroutine runs; Hide and
		// Show stop it through StopAllCoroutines.
		while (true)
		{
			yield return new WaitForSeconds(60f);
			TownInfo.Instance.Send_C2S_Town_Object_Update();
		}
	}

    /// <summary>
    /// 点击冒险Button
    /// </summary>
	public void OnAdventureLobbyClick()
	{
        //如果不存在，创建关卡地图
		if (AdvQuestUI.Instance == null)
		{
			// The quest UI is created under UIManager only when none exists, and AddPacket is
			// called on the new instance.
			GameObject advQuestObj;
			if (GameOptionsUI.Instance.IsJoystick)
			{
				advQuestObj = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
			}
			else
			{
				advQuestObj = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
			}
			advQuestObj.GetComponent<AdvQuestUI>().AddPacket();
		}
        QuestLobbyUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kQuestLobby);
		Hide();
	}

	public void OnGotoAdventureLobbyWithNextAreaPlay()
	{
		// In guild trial mode the next area comes from GuildTrialInfo; only the normal path
		// changes the top bar state here.
		if (QuestManager.Instance.IsGuildTrialMode)
		{
			GuildTrialInfo.Instance.NextAdvPlayShow();
		}
		else
		{
			QuestLobbyUI.Instance.NextAdvPlayShow();
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIAdv);
		}
		Hide();
	}

	public void OnGotoAdventureLobbyWithPrevAreaPlay()
	{
		if (QuestManager.Instance.IsGuildTrialMode)
		{
			GuildTrialInfo.Instance.PrevAdvPlayShow();
		}
		else
		{
			QuestLobbyUI.Instance.PrevAdvPlayShow();
		}
		// Unlike the next-area path, both branches switch the top bar to the quest lobby.
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kQuestLobby);
		Hide();
	}

    /// <summary>
    /// 对战Button
    /// </summary>
	public void OnBattleButtonClick()
	{
		// Cleared so the PvP mode UI treats this entry as coming from the lobby button rather than
		// a banner.
		PvpModeUI.Instance.isFromBanner = false;
		AccountUI.Instance.SendCheckTeamBattleJoin();
	}

    public void OnTrialButtonClick()
	{
		int accountLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
		int openLevel = Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note;
		// Below TranscriptOpenLevel a message with the required level is shown and nothing opens.
		if (accountLevel < openLevel)
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptLimitAccountLevel"), openLevel));
			return;
		}
		if (AdvQuestUI.Instance == null)
		{
			GameObject advQuestObj = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
			advQuestObj.GetComponent<AdvQuestUI>().AddPacket();
		}
		MagicTrialUI.Instance.Show();
		MagicTrialUI.Instance.SendChallengeData();
		TopInfoUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMagicTrialUI);
		Hide();
	}

	public void OnStartGameOption()
	{
		GameOptionsUI.Instance.gameObject.SetActive(value: true);
	}

	public void OnFriendButtonClick()
	{
		Hide();
		TopInfoUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kFriendUI);
		FriendUI.Instance.Show();
	}

	public void OnLimitedTimeMissionUiClick()
	{
		LimitedTimeMissionUi.Instance.Show();
	}

	public void OnCumulativeOnlineUiClick()
	{
		CumulativeOnlineUi.Instance.Show();
	}

	public void OnAchievementButtonClick()
	{
        LottoUi_Manage.Instance.SendLottoList(LottoType.kDaily);
		LottoUi_Manage.Instance.isFromTown = true;
		if (AchieveStorage.Instance != null)
		{
			AchieveStorage.Instance.isTown = false;
			AchieveStorage.Instance.Send_C2S_Achieve_List(AchieveStorage.UpdateType.kButton);
		}
		if (AccountUI.Instance != null)
		{
			AccountUI.Instance.SetAdvBeforeLevel();
		}
	}

	public void OnClickHeroManagement()
	{
		if (HeroUIManager.Instance != null)
		{
			Hide();
			HeroUIManager.Instance.Show();
		}
	}

	public void OnClickShopButton()
	{
		// A missing QuestInfo means the quest in the MallButton_Disable note has not been reached.
		// If that quest's table row exists, its name is shown and the shop stays closed; if the
		// row is missing, the lock is hidden and the shop opens.
		QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
		if (questInfo == null)
		{
			QuestTableData property = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
			if (property != null)
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), property.name));
				return;
			}
			_shopLockActive.SetActive(value: false);
		}
		ShopUI.Instance.Send_ShopUI(true);
		Hide();
	}

	public void OnClickDrawButton()
	{
		QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
		// Same quest gate as the shop button, before loading the Draw scene.
		if (questInfo == null)
		{
			QuestTableData property = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
			if (property != null)
			{
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), property.name));
				return;
			}
			_shopLockActive.SetActive(value: false);
		}
		SpriteNewDraw.gameObject.SetActive(value: false);
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kJapanDraw);
		LoadingUI.Instance.LoadSecene("Draw", LoadingUI.LoadingUIState.kJapanDraw, string.Empty);
	}

	public void OnClickCastleButton()
	{
		// An occupied town shows a message built from the occupier's power and nickname, offering
		// the ransom and revenge callbacks.
		if (TownInfo.Instance.TownInfoData.occupy)
		{
			TipMessage message = new TipMessage(InGameMessageTable.GetPropertyFromLanguage("Occupiedtips"), TownInfo.Instance.TownInfoData.Fightingcapacity.ToString(), TownInfo.Instance.TownInfoData.nickname);
			MessageBoxUI.Instance.PushOccupyMessage(TownInfo.Instance.Payaransom, TownInfo.Instance.OnRevengeClick, message);
		}
		else
		{
			TownInfoUI.Instance.Show();
		}
	}

	public void UpdatePointLabel()
	{
		// The "#,##0" and "N0" formats add group separators, so 1234567 shows as "1,234,567" in an
		// English culture.
		_gemLabel.text = UserInfo.Instance.UserInfoData.gem.ToString("#,##0");
		_goldLabel.text = UserInfo.Instance.UserInfoData.gold.ToString("#,##0");
		_friendshipPointLabel.text = $"{UserInfo.Instance.UserInfoData.friendship_point.ToString("N0")}";
		UpdatePP();
		// A positive protective time shows as a time string; otherwise the empty label text shows.
		if (TownInfo.Instance.TownInfoData.protective_time_seconds > 0)
		{
			_label_ProtectiveTime.text = GameUtil.GetTimeString(TownInfo.Instance.TownInfoData.protective_time_seconds);
		}
		else
		{
			_label_ProtectiveTime.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Empty");
		}
	}

	public void UpdatePP()
	{
		// Returns early while the object is inactive, since Unity cannot start coroutines on an
		// inactive GameObject.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		int playPoint = UserInfo.Instance.UserInfoData.adv_play_point;
		// A full play-point total shows "value/max Max". Otherwise the countdown coroutine is
		// stopped and restarted by name, so only one copy runs.
		if (playPoint >= UserInfo.Instance.GetAutoChargeMaxKey())
		{
			StopCoroutine("UpdatePPLabel");
			_ppLabel.text = $"{playPoint}/{UserInfo.Instance.GetAutoChargeMaxKey()} Max";
		}
		else
		{
			StopCoroutine("UpdatePPLabel");
			StartCoroutine("UpdatePPLabel");
		}
	}

	private IEnumerator UpdatePPLabel()
	{
		do
		{
			int playPoint = UserInfo.Instance.UserInfoData.adv_play_point;
			// Shows "points/max m:ss". With 3 points, a max of 10 and 125 seconds to the next
			// charge, it shows "3/10 2:05".
			_ppLabel.text = string.Concat(playPoint, "/", UserInfo.Instance.GetAutoChargeMaxKey(), " ", UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds / 60, ":", (UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds % 60).ToString("00"));
			yield return new WaitForSeconds(1f);
		}
		while (UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds > 0);
		// Repeats each second while seconds to the next charge stay positive. After that the Max
		// text is written only if the points are full; otherwise the last countdown text remains.
		if (UserInfo.Instance.UserInfoData.adv_play_point >= UserInfo.Instance.GetAutoChargeMaxKey())
		{
			StopCoroutine("UpdatePPLabel");
			int playPoint = UserInfo.Instance.UserInfoData.adv_play_point;
			_ppLabel.text = $"{playPoint}/{UserInfo.Instance.GetAutoChargeMaxKey()} Max";
		}
	}

	/// <summary>
	/// Each tooltip pair shows its label on press and hides it on release; OnEnable calls every
	/// release handler.
	/// </summary>
	public void OnPressKeyToolTip()
	{
		if (_txtKeyToolTip != null)
		{
			_txtKeyToolTip.gameObject.SetActive(value: true);
		}
	}

	public void OnReleaseKeyToolTip()
	{
		if (_txtKeyToolTip != null)
		{
			_txtKeyToolTip.gameObject.SetActive(value: false);
		}
	}

	public void OnPressGemToolTip()
	{
		if (_txtGemToolTip != null)
		{
			_txtGemToolTip.gameObject.SetActive(value: true);
		}
	}

	public void OnReleaseGemToolTip()
	{
		if (_txtGemToolTip != null)
		{
			_txtGemToolTip.gameObject.SetActive(value: false);
		}
	}

	public void OnPressGoldToolTip()
	{
		if (_txtGoldToolTip != null)
		{
			_txtGoldToolTip.gameObject.SetActive(value: true);
		}
	}

	public void OnReleaseGoldToolTip()
	{
		if (_txtGoldToolTip != null)
		{
			_txtGoldToolTip.gameObject.SetActive(value: false);
		}
	}

	public void OnPressPointToolTip()
	{
		if (_txtPointToolTip != null)
		{
			_txtPointToolTip.gameObject.SetActive(value: true);
		}
	}

	public void OnReleasePointToolTip()
	{
		if (_txtPointToolTip != null)
		{
			_txtPointToolTip.gameObject.SetActive(value: false);
		}
	}

	public void OnPlacementButtonClick()
	{
		// Placement mode hides the top bar and the lobby object UI before the placement panel
		// opens.
		TopInfoUI.Instance.Hide();
		TownLobbyUIObjectHide();
		TownObjectPlacementUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownPlaceUI);
	}

	public void OnHelpLongButtonClick()
	{
        HelpUI_long.Instance.Show();
    }

	public void ShowFirstPayButton(bool isNewSign = false)
	{
		// The new-sign badge follows the argument, but IsShowFirstNewSign is only ever set to true
		// here.
		if (isNewSign)
		{
			IsShowFirstNewSign = true;
			FirstPayNewSign.gameObject.SetActive(value: true);
		}
		else
		{
			FirstPayNewSign.gameObject.SetActive(value: false);
		}
		// The first-pay button needs the Activity_OpenLevel level and a PayMentMechanism note of
		// 1.
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("Activity_OpenLevel").Note)
		{
			if (Table<GlobalTableData>.GetProperty("PayMentMechanism").Note == 1)
			{
				_FirstPayObj.SetActive(value: true);
			}
			else
			{
				HideFirstPayButton();
			}
		}
		else
		{
			_FirstPayObj.SetActive(value: false);
		}
	}

	public void HideFirstPayButton()
	{
		_FirstPayObj.SetActive(value: false);
		// Moves the guess object to (-580, -45, 0); 180 - 225 = -45.
		ObjGuess.transform.localPosition = new Vector3(-580f, 180f - 225f, 0f);
	}

	public void OnFirstPayButtonClick()
	{
		FirstRechargeUI.Instance.Show();
	}

	public bool IsLobbyUIShow()
	{
		return _townLobbyUI.activeSelf;
	}

	public void UpdatePlacementEffect(int selectedIdx)
	{
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			// selectedIdx is zero-based while TownObjectType is one-based, so index 2 selects type
			// 3. The matching object gets the select effect and the others lose it.
			if ((int)_townObjectList[i]._info.tableData.TownObjectType == selectedIdx + 1)
			{
				_townObjectList[i].AddSelectEffect();
				TownObjectPlacementUI.Instance.SetArrowColor(_townObjectList[i]._info.town_place_index);
			}
			else
			{
				_townObjectList[i].RemoveSelectEffect();
			}
		}
	}

	public void UpdatePlacementArrowEffect(int selectedIdx)
	{
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			if ((int)_townObjectList[i]._info.tableData.TownObjectType == selectedIdx + 1)
			{
				TownObjectPlacementUI.Instance.SetArrowColor(_townObjectList[i]._info.town_place_index);
			}
		}
	}

	public void ChangeTownObjectPlacement(int src, int dest)
	{
		// src is a TownObjectType and dest is a place index; both list indexes default to 0 when
		// nothing matches.
		int srcIndex = 0;
		int destIndex = 0;
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			if ((int)_townObjectList[i]._info.tableData.TownObjectType == src)
			{
				srcIndex = i;
			}
			if (_townObjectList[i]._info.town_place_index == dest)
			{
				destIndex = i;
			}
		}
		// Returns when the dragged object already sits on the target place.
		if (srcIndex == destIndex)
		{
			return;
		}
		// Swaps position, rotation and town_place_index between the two objects and plays "drop"
		// on both. If type 2 is at place 5 and place 1 holds another object, type 2 moves to place
		// 1 and that object moves to place 5.
		Vector3 position = _townObjectList[srcIndex].transform.position;
		Quaternion rotation = _townObjectList[srcIndex].transform.rotation;
		int town_place_index = _townObjectList[srcIndex]._info.town_place_index;
		_townObjectList[srcIndex].gameObject.transform.position = _townObjectList[destIndex].gameObject.transform.position;
		_townObjectList[srcIndex].gameObject.transform.rotation = _townObjectList[destIndex].gameObject.transform.rotation;
		_townObjectList[srcIndex]._info.town_place_index = dest;
		_townObjectList[srcIndex].PlayAnimation("drop");
		_townObjectList[destIndex].gameObject.transform.position = position;
		_townObjectList[destIndex].gameObject.transform.rotation = rotation;
		_townObjectList[destIndex]._info.town_place_index = town_place_index;
		_townObjectList[destIndex].PlayAnimation("drop");
	}

	public void SendSaveTownPlacement()
	{
		CPacket cPacket = new CPacket();
		C2S_TownObjectPlacement c2S_TownObjectPlacement = new C2S_TownObjectPlacement();
		// Sends the uid and current place index of every spawned object in one packet, then shows
		// the connect panel.
		c2S_TownObjectPlacement.objects = new TownObjectPlacement[_townObjectList.Count];
		for (int i = 0; i < _townObjectList.Count; i++)
		{
			TownObjectPlacement townObjectPlacement = new TownObjectPlacement();
			townObjectPlacement.uid = _townObjectList[i]._info.uid;
			townObjectPlacement.place_index = _townObjectList[i]._info.town_place_index;
			c2S_TownObjectPlacement.objects[i] = townObjectPlacement;
		}
		cPacket.AddBsonPacket(c2S_TownObjectPlacement, PacketType.Town_Object_Place);
		ClientSocket.Instance.SendPacket(cPacket);
		ConnectUI.Instance.Show();
	}

	public void Send_C2S_Lobby_NewSign()
	{
		// Does nothing while a new-sign request is still awaiting its reply, so requests never
		// overlap.
		if (PacketManager.Instance.IsWaitPacket(PacketType.Lobby_NewSign))
		{
			return;
		}
		// Clears _isUpdate so WaitUntilRecvData waits for fresh data again.
		_isUpdate = false;
		CPacket cPacket = new CPacket();
		C2S_Lobby_NewSign bsonData = new C2S_Lobby_NewSign();
		if (0 < _signUpdateTime)
		{
			bsonData.update_time = _signUpdateTime;
		}
		else
		{
			bsonData.update_time = AchieveStorage.Instance.UpdateTime;
		}
		cPacket.AddBsonPacket(bsonData, PacketType.Lobby_NewSign);
		ClientSocket.Instance.SendPacket(cPacket);
	}

	private void Recv_S2C_Lobby_NewSign(CPacket packet)
	{
		if (packet == null)
		{
			Debug.Log("Empty Receive Packet");
			return;
		}
		_prLobbyNewSign = packet.GetBsonPacket<S2C_Lobby_NewSign>();
		_signUpdateTime = _prLobbyNewSign.update_time;
		int newSign = _prLobbyNewSign.newSign;
		bool isSignOn = false;
		for (int i = 0; i < _newSigns.Length; i++)
		{
			// Bit i of newSign is tested for i from 0 to 5. For newSign = 37 (binary 100101), bits
			// 0, 2 and 5 are on and bits 1, 3 and 4 are off.
			isSignOn = ((newSign >> i) & 1) == 1;
			switch (i)
			{
			// Bit 0 drives both the top bar mail badge and the lobby reward badge.
			case 0:
				if (isSignOn)
				{
					TopInfoUI.Instance.LobbyMailNew(value: true);
                    LobbyRewardNew(true);
				}
				else
				{
					TopInfoUI.Instance.LobbyMailNew(value: false);
                    LobbyRewardNew(false);
				}
				break;
			case 1:
				// Bit 1 applies only when both achievement sprites exist. On, it lights the first
				// sprite and requests the achievement list; off, the local CheckNewSign result
				// picks the sprite.
				if (AchieveStorage.Instance != null && _spriteNewAchievements.Length == 2 && _spriteNewAchievements[0] != null && _spriteNewAchievements[1] != null)
				{
					_isAchieveReward = isSignOn;
					if (isSignOn)
					{
						_spriteNewAchievements[0].gameObject.SetActive(value: true);
						_spriteNewAchievements[1].gameObject.SetActive(value: false);
						AchieveStorage.Instance.Send_C2S_Achieve_List(AchieveStorage.UpdateType.kNewSign);
					}
					else
					{
						// CheckNewSign returns 0 for no sign, or a 1-based index into the two
						// achievement sprites. For example, achieveSign = 2 lights
						// _spriteNewAchievements[1]. Values outside 1..Length light nothing.
						int achieveSign = AchieveStorage.Instance.CheckNewSign();
						_spriteNewAchievements[0].gameObject.SetActive(value: false);
						_spriteNewAchievements[1].gameObject.SetActive(value: false);
						if (0 < achieveSign && achieveSign - 1 < _spriteNewAchievements.Length)
						{
							_spriteNewAchievements[achieveSign - 1].gameObject.SetActive(value: true);
						}
					}
				}
				break;
			case 2:
				if (isSignOn)
				{
					TopInfoUI.Instance.LobbyMailNotice(value: true);
				}
				else
				{
					TopInfoUI.Instance.LobbyMailNotice(value: false);
				}
				break;
			// Bits 3 and 5 share _spriteNewFriends[0], and each clears it only when FriendUI
			// reports the other sign off. Bit 3 runs first in the loop, so it reads bit 5's value
			// stored from the previous packet.
			case 5:
				if (FriendUI.Instance != null && _spriteNewFriends[0] != null)
				{
					FriendUI.Instance.SetNewSign(FriendUI.NewSignType.kFriendNew, isSignOn, _signUpdateTime);
					if (isSignOn)
					{
						_spriteNewFriends[0].gameObject.SetActive(value: true);
					}
					else if (!FriendUI.Instance.GetNewSign(FriendUI.NewSignType.kFriendRequestNew))
					{
						_spriteNewFriends[0].gameObject.SetActive(value: false);
					}
				}
				break;
			case 3:
				if (FriendUI.Instance != null)
				{
					FriendUI.Instance.SetNewSign(FriendUI.NewSignType.kFriendRequestNew, isSignOn, _signUpdateTime);
					if (isSignOn)
					{
						_spriteNewFriends[0].gameObject.SetActive(value: true);
					}
					else if (!FriendUI.Instance.GetNewSign(FriendUI.NewSignType.kFriendNew))
					{
						_spriteNewFriends[0].gameObject.SetActive(value: false);
					}
				}
				break;
			// Bit 4 lights the second friend sprite and stores the request-exists sign in
			// FriendUI.
			case 4:
				if (FriendUI.Instance != null && _spriteNewFriends[1] != null)
				{
					if (isSignOn)
					{
						_spriteNewFriends[1].gameObject.SetActive(value: true);
					}
					else
					{
						_spriteNewFriends[1].gameObject.SetActive(value: false);
					}
					FriendUI.Instance.SetNewSign(FriendUI.NewSignType.kFriendRequestExist, isSignOn, _signUpdateTime);
				}
				break;
			}
		}
		// Each reply also refreshes account data, user info, the inventory and hero badges and the
		// activity info.
		AccountUI.Instance.SetAcountData();
		UserInfo.Instance.SendUserInfo(false);
		if (ItemInven.Instance != null)
		{
			townItemInvenNewsign();
		}
		ActivityInfo.Instance.Send_Activity_Info(false);
		if ((bool)HeroInven.Instance && HeroInven.Instance.CheckNewSign())
		{
			if (!_spriteNewHero.gameObject.activeSelf)
			{
				_spriteNewHero.gameObject.SetActive(value: true);
			}
		}
		else if (_spriteNewHero.gameObject.activeSelf)
		{
			_spriteNewHero.gameObject.SetActive(value: false);
		}
		// On the first show the achievement notify is left out here.
		if (isFirstShow)
		{
			return;
		}
		// When active, the notify check runs as a coroutine; otherwise the lobby object UI must be
		// showing, with the same reward and tutorial conditions.
		if (gameObject.activeSelf)
		{
			StartCoroutine("CheckAccountLevelup");
		}
		else if (Instance.IsLobbyUIShow() && _isAchieveReward && AchievementUI.Instance != null && (TutorialUI.Instance == null || TutorialUI.Instance.IsClearTutorial()))
		{
			AchievementUI.Instance.Show(AchievementUI.StageTypeEnum.kNotify);
		}
	}

    /// <summary>
    /// 判断有没有新道具
    /// </summary>
	private void townItemInvenNewsign()
	{
		// Scans the inventory for an item of the qualifying types whose PlayerPrefs flag (uid +
		// KEY_ITEM_UPDATE_TIME) is 0 or absent. The first one found lights the bag badge and
		// returns; if none is found, the badge is hidden.
		foreach (KeyValuePair<int, ItemInfo> infoLilst in ItemInven.Instance.InfoLilsts)
		{
			ItemInfo value = infoLilst.Value;
			if (ItemInven.Instance.townItemInvenInSixType(value))
			{
				if (NewSignWithoutItems(value.tableData.ItemType))
				{
					continue;
				}
				bool isOldDesign = Convert.ToBoolean(PlayerPrefs.GetInt(value.uid + KEY_ITEM_UPDATE_TIME));
				value.isOldDesign = isOldDesign;
				if (!value.isOldDesign)
				{
					if (!_spriteNewInventory.gameObject.activeSelf)
					{
						_spriteNewInventory.gameObject.SetActive(value: true);
					}
					return;
				}
			}
		}
		if (_spriteNewInventory.gameObject.activeSelf)
		{
			_spriteNewInventory.gameObject.SetActive(value: false);
		}
	}

    /// <summary>
    /// 某些道具暂时不添加new的字
    /// </summary>
	private bool NewSignWithoutItems(ItemTypeEnum itemtype)
	{
		// Items of the listed types never light the bag badge; every other type returns false and
		// can light it.
		switch (itemtype)
		{
		default:
			return false;
		case ItemTypeEnum.kInventory:
		case ItemTypeEnum.kVip:
		case ItemTypeEnum.kGatherCoin:
		case ItemTypeEnum.kMonthJewel:
		case ItemTypeEnum.kDiamond:
		case ItemTypeEnum.kYearJewel:
		case ItemTypeEnum.kWeekJewel:
			return true;
		}
	}

	public void DisableBagNewsign()
	{
		if (_spriteNewInventory.gameObject.activeSelf)
		{
			_spriteNewInventory.gameObject.SetActive(value: false);
		}
	}

	private IEnumerator WaitUntilRecvData(int pkType)
	{
		// Polls every 0.1 s. For UPDATE_INVEN it finishes once both hero and item inventories
		// report IsUpdate; any other code has to wait for _isUpdate to be set elsewhere.
		while (!_isUpdate)
		{
			if (pkType == UPDATE_INVEN && HeroInven.Instance.IsUpdate && ItemInven.Instance.IsUpdate)
			{
				_isUpdate = true;
			}
			yield return new WaitForSeconds(0.1f);
		}
		if (pkType == UPDATE_INVEN)
		{
			if (AchievementUI.Instance != null && AchievementUI.Instance.gameObject.activeSelf)
			{
				AchievementUI.Instance.Hide();
			}
			HeroUIManager.Instance.Show(HeroUIConst.ContentType.kTownEquip);
		}
	}

	public void ShowProtectiedShield()
	{
		// Created once under the "01_town" object and marked DontDestroyOnLoad; later calls only
		// reactivate it.
		if (_protectiveShildEffectObj == null)
		{
			GameObject townRoot = GameObject.Find("01_town");
			_protectiveShildEffectObj = NGUITools.AddChild(townRoot, ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/fx_Town/fx_Town_Shield"));
			UnityEngine.Object.DontDestroyOnLoad(_protectiveShildEffectObj);
		}
		_protectiveShildEffectObj.gameObject.SetActive(value: true);
	}

	public void HideProtectedShield()
	{
		if (_protectiveShildEffectObj != null)
		{
			_protectiveShildEffectObj.gameObject.SetActive(value: false);
		}
	}

	public void OnPressProtectedShield()
	{
		if (_txtProtectiveToolTip != null && !_txtProtectiveToolTip.gameObject.activeSelf)
		{
			_txtProtectiveToolTip.gameObject.SetActive(value: true);
		}
	}

	public void OnReleaseProtectedShield()
	{
		if (_txtProtectiveToolTip != null && _txtProtectiveToolTip.gameObject.activeSelf)
		{
			_txtProtectiveToolTip.gameObject.SetActive(value: false);
		}
	}

	public S2C_Lobby_NewSign GetNewSign()
	{
		if (_prLobbyNewSign != null)
		{
			return _prLobbyNewSign;
		}
		return null;
	}


	public void OnEventButtonClick()
	{
		ConnectUI.Instance.Show();
		EventUI.Instance.Show();
		ConnectUI.Instance.Hide();
	}

	public void OnWebEventButtonClick()
	{
		if (AnnouncementUI.Instance != null)
		{
			if (HTMLView.Instance != null)
			{
				HTMLView.Instance.Setup(ClientSocket.Instance.clientLoginInfo.stringAnnounceUrl);
			}
			AnnouncementUI.Instance.Show(AnnouncementType.kAnnouncement, isUrlPageShowOnly: false);
		}
	}

	public void OnEventShopButtonClick()
	{
		if (ShopUI.Instance != null)
		{
			ShopUI.Instance.BuyEventShop();
		}
	}

	public void OnSubMenuToggle()
	{
		_subMenuObj.SetActive(_subMenuToggle.value);
		if (_subMenuToggle.value)
		{
			_subMenuAnimation.Play("SubMenu_Appear");
		}
		else
		{
			_subMenuAnimation.Play("SubMenu_DisAppear");
		}
	}

	public void OnVipButtonClick()
	{
		VipUI.Instance.Send_Activity_Info();
	}

	public void OnAttendanceClick()
	{
		if (DailyRewardUI.Instance != null)
		{
			DailyRewardUI.Instance.ShowTodayFirst();
		}
	}

	public void OnHonorButtonClick()
	{
		HonorShopUI.Instance.Show();
		HonorShopUI.Instance.ResertPosParent();
		Hide();
	}

	public void OnEventCollectButtonClick()
	{
		EventCollectUI.Instance.Show();
	}

	public void OnGooglePlayLeaderBoardClick()
	{
		SocialManager.Instance.ShowLearderboard();
	}

	public void OnGoogleAchievementClick()
	{
		SocialManager.Instance.ShowAchievement();
	}

	public void PlayLockOpenAnimation(bool isLockAniPlay, GameObject _effLockAni, bool isShopAnim = false)
	{
		// Plays only when requested and the effect exists. In the lobby state, a non-shop
		// animation plays only when the account level equals one of the three unlock levels
		// exactly.
		if (isLockAniPlay && _effLockAni != null)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby)
			{
				if (!isShopAnim)
				{
					if (UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PlunderAccountLevel").Note || UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note || UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PvpArenaAccountLevel").Note)
					{
						effLockAniPlay(_effLockAni);
					}
				}
				else
				{
					// The shop animation plays once, when the MallButton_Disable quest is reached
					// and its key is still 1; the key is then set to 0. The trial animation
					// follows the same pattern on the exact open level.
					QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
					if (questInfo != null && Convert.ToBoolean(PlayerPrefs.GetInt(KEY_SHOP_UNLOCK, 1)))
					{
						effLockAniPlay(_effLockAni);
						PlayerPrefs.SetInt(KEY_SHOP_UNLOCK, 0);
						Debug.Log("lock lock ");
					}
					if (UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note && Convert.ToBoolean(PlayerPrefs.GetInt(KEY_TRIAL_UNLOCK, 1)))
					{
						effLockAniPlay(_effLockAni);
						PlayerPrefs.SetInt(KEY_TRIAL_UNLOCK, 0);
					}
				}
				return;
			}
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpMode)
			{
				if (UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note && PlayerPrefs.GetInt(KEY_TEAMMATCH_UNLOCK, 0) == 1)
				{
					effLockAniPlay(_effLockAni);
					PlayerPrefs.SetInt(KEY_TEAMMATCH_UNLOCK, 1);
				}
				if (UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PvpArenaAccountLevel").Note && PlayerPrefs.GetInt(KEY_PVP_UNLOCK, 0) == 1)
				{
					effLockAniPlay(_effLockAni);
					PlayerPrefs.SetInt(KEY_PVP_UNLOCK, 1);
				}
			}
		}
		else if (!_effLockAni.GetComponent<Animation>().isPlaying)
		{
			_effLockAni.gameObject.SetActive(value: false);
		}
	}

	private void shopLockActive()
	{
		int note = Table<GlobalTableData>.GetProperty("MallButton_Disable").Note;
		QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(note);
		if (questInfo != null && _shopLockActive.activeSelf)
		{
			// Runs before the lock-open calls in Show. It sets MessageBoxUI's shop flag from
			// PlayerPrefs when the quest is reached and the lock is still visible, then hides that
			// lock.
			MessageBoxUI.Instance._isLockAniPlayShop = Convert.ToBoolean(PlayerPrefs.GetInt(KEY_SHOP_UNLOCK, 1));
			_shopLockActive.SetActive(value: false);
		}
		if (questInfo == null)
		{
			_shopLockActive.SetActive(value: false);
		}
		int accountLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
		int trialOpenLevel = Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note;
		_trialOpenLock.SetActive(value: false);
		// The trial flag is loaded only at exactly TranscriptOpenLevel.
		if (accountLevel == trialOpenLevel)
		{
			MessageBoxUI.Instance._isLockAniPlayTrial = Convert.ToBoolean(PlayerPrefs.GetInt(KEY_TRIAL_UNLOCK, 1));
		}
	}

	private void effLockAniPlay(GameObject _effLockAni)
	{
		// An already active effect is turned off and on again so that its on-enable playback
		// starts over.
		if (_effLockAni.gameObject.activeSelf)
		{
			_effLockAni.gameObject.SetActive(value: false);
			_effLockAni.gameObject.SetActive(value: true);
		}
		else
		{
			_effLockAni.gameObject.SetActive(value: true);
		}
	}

	public void CloudDestroy()
	{
		if (FxCloudAnimation != null)
		{
			UnityEngine.Object.Destroy(FxCloudAnimation.gameObject);
			FxCloudAnimation = null;
		}
	}

	private void LateUpdate()
	{
		// Every frame after the cloud is gone, any visible click lock is hidden.
		if (FxCloudAnimation == null && ClickLockPanel.Instance != null && ClickLockPanel.Instance.gameObject.activeInHierarchy)
		{
			ClickLockPanel.Instance.Hide();
		}
	}

	/// <summary>
	/// Set when the activity button is clicked and reset by Show.
	/// </summary>
	public bool IsClickActivityButton { get; set; }

	public void OnActivityButtonClick()
	{
		ActivityInfo.Instance.Send_Activity_Info(true);
		IsClickActivityButton = true;
		// Clicking clears the activity badge and hides the top bar after requesting activity info.
		if (SpriteNewActivity != null && SpriteNewActivity.gameObject.activeInHierarchy)
		{
			ShowActivityNewSign(isshow: false);
		}
		if (TopInfoUI.Instance.gameObject.activeInHierarchy)
		{
			TopInfoUI.Instance.Hide();
		}
	}

	public void ShowActivityNewSign(bool isshow)
	{
		if (null != SpriteNewActivity)
		{
			SpriteNewActivity.gameObject.SetActive(isshow);
		}
	}

	public void ShowShopNewSign()
	{
		_spriteNewSignShop.gameObject.SetActive(value: false);
	}

	public void ShowDrawNewSign()
	{
	}

	public void OnRankButtonClick()
	{
		FightRankUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kFightRankUI);
		Hide();
	}

	public void OnInvasionBossClick()
	{
		// The invasion boss panel opens only while the top bar is in the lobby state.
		if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownLobby)
		{
			InvasionBossUI.Instance.Show();
		}
	}

	public void OnGuildButtonClick()
	{
		// Below GuildLevelLimit a message shows the required level. Otherwise guild info is
		// requested for members and the join screen for others, and then the lobby hides.
		if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("GuildLevelLimit").Note)
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"), Table<GlobalTableData>.GetProperty("GuildLevelLimit").Note));
			return;
		}
		if (SociatyInfo.Instance.IsInGuild)
		{
			SociatyInfo.Instance.Send_Guild_Info();
		}
		else
		{
			SociatyInfo.Instance.Send_GuildUI_Without_Join();
		}
		Hide();
	}

	public void SetEffectsState(bool isShow)
	{
		for (int i = 0; i < UIEffects.Length && UIEffects[i].activeInHierarchy != isShow; i++)
		{
			UIEffects[i].SetActive(isShow);
		}
	}

	public void OnClickExtendButton()
	{
		if (!isShow)
		{
			// Taps are ignored while the first child Animation is playing. Expanding disables
			// _spriteExtend, collapsing enables it, and isShow flips afterwards.
			if (GetComponentInChildren<Animation>().isPlaying)
			{
				return;
			}
			_spriteExtend.enabled = false;
			StartCoroutine("ButtonsShow");
		}
		else
		{
			if (GetComponentInChildren<Animation>().isPlaying)
			{
				return;
			}
			_spriteExtend.enabled = true;
			StartCoroutine("ButtonsHide");
		}
		isShow = !isShow;
	}

	private IEnumerator ButtonsShow()
	{
		// Plays the named clip on the first child Animation; the 1 s wait runs after the clip
		// starts.
		GetComponentInChildren<Animation>().Play("Buttons_Appear");
		yield return new WaitForSeconds(1f);
	}

	private IEnumerator ButtonsHide()
	{
		GetComponentInChildren<Animation>().Play("Buttons_Disappear");
		yield return new WaitForSeconds(1f);
	}

	public void OnClickRewardButton()
	{
		// Opening the mail clears the reward badge until bit 0 of a later new-sign packet lights
		// it again.
		if (MailUI.Instance != null)
		{
			MailUI.Instance.Show();
            LobbyRewardNew(false);
        }
	}

    private void LobbyRewardNew(bool state)
    {
        if (state)
        {
            _spriteRewardNewSign.gameObject.SetActive(true);
        }
        else
        {
            _spriteRewardNewSign.gameObject.SetActive(false);
        }
    }

    public void OnClickProtectiveButton()
	{
		if (ShopUI.Instance != null)
		{
			ShopUI.Instance.OnClickTopProtectiveButton();
		}
	}

	public void OnClickPictureButton()
	{
		if (PictureBookUI.Instance != null)
		{
			PictureBookUI.Instance.Send_C2S_Book_Hero_Info();
			ItemInven.Instance.Send_C2S_Item_Inven(true);
		}
	}

	public void On_HandinHand()
	{
		// The invite screen opens only from the Comrades_GradeLimit level; below it a message
		// shows that level.
		int note = GlobalTable.GetNote("Comrades_GradeLimit");
		if (UserInfo.Instance.UserInfoData.accountInfo.level >= note)
		{
			FRIEND_ZMUI.Instance.Show(true);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("InviteLimitLevel"), note));
		}
	}

    /// <summary>
    /// 限时活动点击Boss按钮
    /// </summary>
	public void OnClickFasterBossBut()
	{
		// The boss, challenge and hunting entries share the TranscriptOpenLevel check before
		// starting their coroutine by name.
		if (CheckLevel())
		{
            Debug.LogError("OnClickFasterBossBut");
			StartCoroutine("WaitFasterBoss");
		}
        NativeDebug.LogError("failed  Enter faster boss activity");
    }
    /// <summary>
    /// 限时活动点击挑战按钮
    /// </summary>
	public void OnClickFasterChallengeBut()
	{
        if (CheckLevel())
        {
        	NativeDebug.LogError("OnClickFasterChallengeBut");
            StartCoroutine("WaitFasterChallenge");
        }
        NativeDebug.LogError("failed  Enter faster Challenge activity");
    }
    /// <summary>
    /// 点击狩猎活动按钮
    /// </summary>
    public void OnClickHuntingBut()
    {
        if (CheckLevel())
        {
            NativeDebug.LogError("OnClickHuntingBut");
            StartCoroutine("WaitHunting");
        }
        NativeDebug.LogError("failed  Enter Hunting boss activity");
    }
	public void OnClickGuidBut()
	{
		// The guild shortcut requires membership; CheckIsGuid shows the join-or-create message
		// otherwise.
		if (CheckIsGuid())
        {
        	NativeDebug.LogError("OnClickGuidBut");
            StartCoroutine("WaitFasterGuid");
        }
        NativeDebug.LogError("OnClickGuidBut");
    }

    /// <summary>
    /// 点击对战活动
    /// </summary>
    public void OnClickFreeBattleBut()
    {
        NativeDebug.LogError("OnClickFreeBattle");
        // Sends the team battle join check first, then asks the PvP mode UI to open the arena.
        FreeBattleEnter();
        PvpModeUI.Instance.OnPvpArenaClick();
    }

    public void FreeBattleEnter()
    {
        AccountUI.Instance.SendCheckTeamBattleJoin();
    }

    public void FasterGuildEnter()
	{
		// Same gate and requests as OnGuildButtonClick, but the lobby stays visible;
		// WaitFasterGuid hides it later.
		if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("GuildLevelLimit").Note)
		{
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"), Table<GlobalTableData>.GetProperty("GuildLevelLimit").Note));
			return;
		}
		if (SociatyInfo.Instance.IsInGuild)
		{
			SociatyInfo.Instance.Send_Guild_Info();
		}
		else
		{
			SociatyInfo.Instance.Send_GuildUI_Without_Join();
		}
	}
	public bool CheckIsGuid()
    {
        if (SociatyInfo.Instance.IsInGuild)
        {
            return true;
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildJoinOrCreate"));
            return false;
        }
    }
    /// <summary>
    /// 试炼开启等级检查
    /// </summary>
    /// <returns></returns>
    public bool CheckLevel()
    {
        // Returns false and shows the required level when the account is below
        // TranscriptOpenLevel.
        int accountLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
        int openLevel = Table<GlobalTableData>.GetProperty("TranscriptOpenLevel").Note;
        if (accountLevel < openLevel)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TranscriptLimitAccountLevel"), openLevel));
            return false;
        }
        return true;
    }
    /// <summary>
    /// 公会
    /// </summary>
    /// <returns></returns>
	private IEnumerator WaitFasterGuid()
	{
		FasterGuildEnter();
		// Fixed 0.4 s pause for the guild screen to load before clicking its PvP button.
		yield return new WaitForSeconds(0.4f);
        GuildUIWithJoin.Instance.OnClickGuildPvpButton();
        Hide();
    }

    /// <summary>
    /// 挑战
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitFasterChallenge()
    {
        FasterOnTrialEnter();
        yield return new WaitForSeconds(0.3f);
        MagicTrialUI.Instance.ChallengeEnterClick();
        challengePanel tempPanel;
        int i;
        // Stops at the first panel whose lock object is active, then opens the panel before it.
        // With panels 0 and 1 unlocked and panel 2 locked, i stops at 2 and panel 1 opens. With
        // four unlocked panels, i reaches 4 and panel 3 opens. If panel 0 is locked, i stays 0 and
        // only an error is logged.
        for (i = 0;i  < ChallengeUI.Instance._disableObj.Count;i ++)
        {
            tempPanel = ChallengeUI.Instance._disableObj[i].GetComponent<challengePanel>();
            if(tempPanel._Object_Lock.activeSelf == true)
            {
                break;
            }
        }
        if (i > 0)
        {
            i--;
            ChallengeUI.Instance._disableObj[i].GetComponent<challengePanel>().OnClickCharacter();
        }
        else
        {
            Debug.LogError("Wrong Challenge");
        }
		Hide();
    }
    /// <summary>
    /// 首先进入试炼界面,再进入世界Boss
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitFasterBoss()
	{
		FasterOnTrialEnter();
		// Fixed 0.3 s pause after entering the trial screen before entering the world boss.
		yield return new WaitForSeconds(0.3f);
        MagicTrialUI.Instance.WorldBossEnterClick();
		Hide();
	}
    /// <summary>
    /// 猎人
    /// </summary>
    /// <returns></returns>
    private IEnumerator WaitHunting()
    {
        FasterOnTrialEnter();
        // Same 0.3 s pause before opening the hunting boss.
        yield return new WaitForSeconds(0.3f);
        MagicTrialUI.Instance.OnClickTransBossBtn();
        Hide();
    }

    public void FasterOnTrialEnter()
	{
		// Same trial entry as OnTrialButtonClick, but without the level check or Hide; the callers
		// handle both.
		if (AdvQuestUI.Instance == null)
		{
			GameObject advQuestObj = NGUITools.AddChild(UIManager.Instance.gameObject, LinkObjects.Instance.advQuestWithNoJoyStick);
			advQuestObj.GetComponent<AdvQuestUI>().AddPacket();
		}
		MagicTrialUI.Instance.Show();
		MagicTrialUI.Instance.SendChallengeData();
		TopInfoUI.Instance.Show();
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMagicTrialUI);
	}
   
    public void SendChallengeData()
    {
        CPacket pkt = new CPacket();
        C2S_ChallengeDataInfo req = new C2S_ChallengeDataInfo();
        pkt.AddBsonPacket(req, PacketType.challenge_datainfo);
        // Sent with SendPacketWaitRequest instead of SendPacket, unlike the other requests in this
        // class.
        ClientSocket.Instance.SendPacketWaitRequest(pkt);
    }

    public void On_DynamicStore()
	{
		DynamicStore.Instance.Show();
	}

	public void OnClickIDBindingBtn()
	{
		if (UIBinding != null)
		{
			UIBinding.Show();
		}
        NativeDebug.LogError("click the binding btn ");
	}

	public void OnClickGuessButton()
	{
		// The lobby effects are switched off before the guess screen opens.
		SetEffectsState(isShow: false);
		GuessUI.Instance.Show();
	}

	public void OnClickMineButton()
	{
		Hide();
		// The mine button switches the top bar to the team PvP state, sets its title and requests
		// the resource data.
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kPvpTeam);
		TopInfoUI.Instance.SetTitleLabel(InGameMessageTable.GetPropertyFromLanguage("ResSystemName"));
		PvpTeamManager.Instance.Send_C2S_PvpTeamResourcesQuery();
	}

	public void CheckTeamBattleNewSign(bool isShow)
	{
		if (isShow)
		{
			_spriteTeamBattleNewSign.gameObject.SetActive(value: false);
			return;
		}
		if (Table<GlobalTableData>.GetProperty("IsDisplayStrongholdBattle").Note == 0)
		{
			isResourceNewSign = false;
		}
		if (Table<GlobalTableData>.GetProperty("IsDisplayKnight").Note == 0)
		{
			isResourceNewSign = false;
		}
		if (!isResourceNewSign && !isKnightNewSign)
		{
			_spriteTeamBattleNewSign.gameObject.SetActive(value: false);
		}
		else
		{
			_spriteTeamBattleNewSign.gameObject.SetActive(value: false);
		}
	}

	public void Send_C2S_BattleUserQuery()
	{
	}

	private void BattleUserQuery_Recv(CPacket packet)
	{
		// Ignored while BattleResEnter exists, since that class handles the query itself.
		if (BattleResEnter.Instance != null)
		{
			return;
		}
		BattleResEnter.S2C_BattleUserQuery userQuery = packet.GetBsonPacket<BattleResEnter.S2C_BattleUserQuery>();
		switch (userQuery.result)
		{
		case 0:
			// An empty mine list clears the resource badge. Otherwise the first mine with GainTime
			// above 3600 lights it; if none does, the last iteration clears it. A mine with
			// GainTime 4000 lights it.
			if (userQuery.myMines.Length <= 0)
			{
				isResourceNewSign = false;
				PvpModeUI.Instance.PvpResources_NewSign.SetActive(value: false);
				Instance.CheckTeamBattleNewSign(isShow: false);
			}
			for (int i = 0; i < userQuery.myMines.Length; i++)
			{
				if (userQuery.myMines[i].GainTime > 3600)
				{
					Instance.CheckTeamBattleNewSign(isShow: true);
					PvpModeUI.Instance.PvpResources_NewSign.SetActive(value: true);
					isResourceNewSign = true;
					break;
				}
				if (i == userQuery.myMines.Length - 1)
				{
					isResourceNewSign = false;
					PvpModeUI.Instance.PvpResources_NewSign.SetActive(value: false);
					Instance.CheckTeamBattleNewSign(isShow: false);
				}
			}
			break;
		case 1:
			break;
		default:
			break;
		}
	}

	private void Recv_S2C_town_capture_notify(CPacket packet)
	{
		// Each attack notification ignores a null packet and shows the attacker's name in its
		// localized message.
		if (packet != null)
		{
			S2C_Town_BeAttack bsonPacket = packet.GetBsonPacket<S2C_Town_BeAttack>();
			MessageBoxUI.Instance.PushMessageBoxForBeAttack(string.Format(InGameMessageTable.GetPropertyFromLanguage("BeAttackPlunderTip"), bsonPacket.player));
		}
	}

	private void Recv_S2C_knight_battle_notify(CPacket packet)
	{
		if (packet != null)
		{
			S2C_Pvp_BeAttack bsonPacket = packet.GetBsonPacket<S2C_Pvp_BeAttack>();
			MessageBoxUI.Instance.PushMessageBoxForBeAttack(string.Format(InGameMessageTable.GetPropertyFromLanguage("BeAttackKnightTip"), bsonPacket.player));
		}
	}

	private void Recv_S2C_mines_battle_notify(CPacket packet)
	{
		if (packet != null)
		{
			BattleResReady.S2C_Mine_BeAttack bsonPacket = packet.GetBsonPacket<BattleResReady.S2C_Mine_BeAttack>();
			MessageBoxUI.Instance.PushMessageBoxForBeAttack(string.Format(InGameMessageTable.GetPropertyFromLanguage("BeAttackResourceTip"), bsonPacket.player));
		}
	}

	public void OnClickTopKeyButton()
	{
		ShopUI.Instance.OnClickTopKeyButton();
	}
}
