/*
 * Declares the magic trial ready screen's constants, scene references and shared state, and keeps
 * a single static Instance. Start localizes the static labels and registers the trial-start packet
 * handler. Show runs Setup for the ready content, and it may also request the inventory and poll
 * until it arrives before revealing the trial panel. The packet handler acts on the server's start
 * result: it starts the battle and hides the UI, or it shows a message. The Portion struct ties a
 * slot's selection flag to its card highlight and arrow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public partial class HeroUIStateMagicTrial : HeroUIStateBase
{
    /// <summary>
    /// Slot indices are used by the switch in SelectPortionText; PORTION_MAX sizes every per-slot
    /// array.
    /// </summary>
    private const int PORTION_ATTACK = 0;
    private const int PORTION_DEFENSE = 1;
    private const int PORTION_MOVE_SPEED = 2;
    private const int PORTION_ATTACK_SPEED = 3;
    private const int PORTION_EXTRA_GOLD = 4;
    private const int PORTION_EXTRA_EXP = 5;
    private const int PORTION_MAX = 6;

    /// <summary>
    /// Table id of slot 0; Setup adds 10 for each later slot.
    /// </summary>
    private const int PORTION_TABLE_ID = 8011;
    /// <summary>
    /// Indices into _lblVipAutoSkills; CheckVipAutoSkill only switches the labels when there are
    /// exactly VIP_MAX of them.
    /// </summary>
    private const int VIP_NONE = 0;
    private const int VIP_AUTOSKILL = 1;
    private const int VIP_MAX = 2;

    /// <summary>
    /// Set in Awake and used by the packet handler to hide this state after a successful start.
    /// </summary>
    public static HeroUIStateMagicTrial Instance = null;

    public UILabel info;
    public UILabel[] _staticLabels;
    public HeroUIStateTeam _uiStateTeam;

    public GameObject _uiTrial;

    public UILabel _stageName;
    private int _stageID;

    public UIToggle _checkAutoSkill;

    /// <summary>
    /// Holds 0 until CheckVipAutoSkill loads it; any value of 0 or less triggers loading.
    /// </summary>
    private int _priceAutoSkill;

    //VIP
    public UILabel[] _lblVipAutoSkills;
    public UISprite[] _selectArrows;

    public UILabel _selectExplain;
    public bool[] _selectPortions = new bool[PORTION_MAX];
    /// <summary>
    /// Reset to 1 in Awake and recomputed on every GetSelectPortion call.
    /// </summary>
    SecureFloat _expPotionRate = new SecureFloat();
    public SecureFloat ExpPotionRate
	{
		get 
		{
			return _expPotionRate;
		}
	}

	/// <summary>
	/// Null until the first Setup creates the cards.
	/// </summary>
	private Portion[] _portions;
	public GameObject _portionPrefab;
	public GameObject[] _portionPositions;
    public GameObject[] _potionToolTipPositions;

	/// <summary>
	/// Destroyed and rebuilt on every Setup.
	/// </summary>
	private Portion[] _dropPotions;
	public GameObject[] _dropPortionPositions;
    
    public UILabel _txtFightNumber;

    public UISprite _imgMonsterAttributes;

    public UIButton _btnHeroTrialTeam;
    public UILabel _keyMinusLable;
    private QuestTableData _questData = null;

    private bool _isAutoSkill;
    public bool IsAutoSkill
    {
        get
        {
            return _isAutoSkill;
        }
    }

    /// <summary>
    /// A value type; the IsSelect setter acts on the referenced card and sprite, so entries must be
    /// changed in place through the array.
    /// </summary>
    public struct Portion
    {
        private bool _isSelect;
        private ItemInfo _info;
        private HeroPortionCard _card;
        private UISprite _selectImg;

        public bool IsSelect
        {
            get { return _isSelect; }
            set
            {
                // The change is pushed to the card and arrow when they are set, so the setter also
                // works before they are assigned.
                _isSelect = value;

                if (null != _card)
                {
                    _card.SelectCard(value);
                }
                if (null != _selectImg)
                {
                    _selectImg.gameObject.SetActive(value);
                }
            }
        }

        public ItemInfo Info
        {
            get { return _info; }
            set { _info = value; }
        }

        public HeroPortionCard Card
        {
            get { return _card; }
            set { _card = value; }
        }

        public UISprite SelectImg
        {
            get { return _selectImg; }
            set { _selectImg = value; }
        }
    }
    /// <summary>
    /// A second instance destroys its own GameObject and keeps the first one as Instance.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;

        _expPotionRate.Set(1.0f);
    }

    protected override void Start()
    {
        Localization();
        PacketManager.Instance.AddPacket(PacketType.Adv_Trial_Start, new EventHandler(S2C_TrialStart_Recv));
    }

    public void Localization()
    {
        info.text = InGameMessageTable.GetPropertyFromLanguage("TrialReady_ItemDropTip");

        // Each key fills the label with the same index in _staticLabels.
        string[] localization = { "TrialReady_UseTrialItem", "Text_HeroUI_Adv_MonsterInfo", "Trial_TrialEnter", "_txt_HeroPvp_ManageTeam", "HeroUIAdvItemAutoSkill", "Use_ItemText" };
        for (int i = 0; i < _staticLabels.Length; ++i)
        {
            if (null != _staticLabels[i] && null != localization[i])
            {
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(localization[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }

        _stageName.text = InGameMessageTable.GetPropertyFromLanguage("Trial_MagicTrialTitle");
        staticLabel_difficulty.text = InGameMessageTable.GetPropertyFromLanguage("Trial_TrialDifficultyAdjust");
    }

    public override void Show()
    {
        base.Show();

        // Setup runs only when the manager is showing the magic trial ready content.
        if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kMagicTrialReady)
        {
            _uiStateTeam.Show();
            _uiTrial.SetActive(true);
            Setup();
        }

        // When a quest stage panel exists, this shows the level-up effect and requests the
        // inventory.
        if (QuestStagePanel.Instance != null)
        {
            AccountLevelUpEffect.Instance.ViewAccountLevelUpEff();
            OnClickQuestButton();
        }

        // Shows the EliteKey cost as a negative number; a note of 5 shows "-5".
        _keyMinusLable.text = "-" + Table<GlobalTableData>.GetProperty("EliteKey").Note.ToString();
    }

    public override void Hide()
    {
        base.Hide();

        _uiTrial.SetActive(false);
    }

    /// <summary>
    /// Hides this state, the team state and the hero UI manager, as done after a successful start.
    /// </summary>
    public void HideAfterPacket()
    {
        Hide();
        HeroUIStateTeam.Instance.Hide();
        HeroUIManager.Instance.Hide();
    }

    public void OnClickQuestButton()
    {
        if( ItemInven.Instance != null )
        {
            // The coroutine is stopped by name before it starts, so only one poll runs even if
            // this is called repeatedly.
            ItemInven.Instance.Send_C2S_Item_Inven(true);
            this.StopCoroutine("WaitUntilRecvData");
            this.StartCoroutine("WaitUntilRecvData");
        }
    }

    /// <summary>
    /// Hides the connecting UI, then acts on the result. kChallengeStartSuccess and
    /// kNotEnoughtChallengePoints both store the room, start the adventure and hide the UI.
    /// kNotEnoughHero shows a message only when the team check fails and does not show TopInfoUI.
    /// Every other result shows a message and the top info bar.
    /// </summary>
    void S2C_TrialStart_Recv(CPacket packet)
    {
		ConnectUI.Instance.Hide();
        S2C_TrialStart recv = packet.GetBsonPacket<S2C_TrialStart>();

        switch ((TrialStartResult)recv.result)
        {
            case TrialStartResult.kChallengeStartSuccess:
                if (TrialBattleManager.Instance != null && HeroUIStateMagicTrial.Instance != null)
                {
                    MagicTrialManager.Instance.CurrentRoomId = recv.room;
                    TrialBattleManager.Instance.StartAdventure();
                    MagicTrialUI.Instance.Hide();
                    Instance.HideAfterPacket();
                    // The time limit from the packet is stored after the adventure has started.
                    MagicTrialManager.Instance.totalTime = recv.time;
                }
                break;
            case TrialStartResult.kInvalidChallengeID:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kInvalidAdvIdx"));
                TopInfoUI.Instance.Show();
                break;
            case TrialStartResult.kNotEnoughtChallengePoints:
                 if (TrialBattleManager.Instance != null && HeroUIStateMagicTrial.Instance != null)
                {
                    MagicTrialManager.Instance.CurrentRoomId = recv.room;
                    TrialBattleManager.Instance.StartAdventure();
                    MagicTrialUI.Instance.Hide();
                    Instance.HideAfterPacket();
                    MagicTrialManager.Instance.totalTime = recv.time;
                }
                break;
            case TrialStartResult.kNotEnoughTimes:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughChallengeTime"));
                TopInfoUI.Instance.Show();
                break;
			case TrialStartResult.kNotEnoughHero:
                if (!HeroUIValidation.Instance.CheckTeamMemeber())//true면 영웅이 충분한상황 
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroTownBattle_CheckMember"));
                } 
                break;
			case TrialStartResult.kNotProtion:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueNotProtion"));
                TopInfoUI.Instance.Show();
                break;
            default:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TextPvpArenaDisConnect"));
                TopInfoUI.Instance.Show();
                break;
        }
    }

    /// <summary>
    /// Waits for the inventory update, then shows the trial panel, switches the top bar, shows the
    /// team state, runs the tutorial and hides the quest lobby.
    /// </summary>
    IEnumerator WaitUntilRecvData()
    {
        while (ItemInven.Instance.IsUpdate == false)
        {
            yield return new WaitForSeconds(0.1f); // 0.1초마다 기다림
        }

        _uiTrial.SetActive(true);

        if (TopInfoUI.Instance != null)
        {
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMagicTrialReady);
        }
        _uiStateTeam.Show();

        if (TutorialUI.Instance != null)
        {
            TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kStateAdv, _uiTrial);
        }

        QuestLobbyUI.Instance.Hide();

        // The auto-skill toggle is cleared each time the panel appears.
        _checkAutoSkill.value = false;
    }
}
