/*
 * Runs the hero team and building placement screen: it shows which heroes sit in the selected
 * party or in a town building, lets the player pick a target slot with arrow sprites, and sends
 * team, placement, sell and resolve requests to the server. Edits follow one pattern: MemberAdd,
 * MemberChange, MemberRemove and OnPlaceHero snapshot the current uid array into a copy, an arrow
 * click writes into the copy, a Send_ method ships it, and the matching Recv_ handler applies the
 * copy to HeroInven and redraws through AfterRecvData. _arrowState records which edit is pending
 * and gates the arrow click handlers, while MemberClear resets it on slot redraws. Turning a
 * placement or team tab toggle on runs its OnClick handler, which redraws either the team slots or
 * the building slots.
 */
using System; //Array
using System.Collections; //IEnumerator
using System.Collections.Generic; //List
using System.Linq; //array extension

using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// 영웅 관리 초기 상태(편성) 클래스.
/// </summary>
public class HeroTeamUI : HeroUIStateBase
{
    /// <summary>
    /// Slot counts: a team shows up to three heroes and a building holds two; MAX_HERO_PLACE also
    /// sizes the lazily built place title array.
    /// </summary>
    private const int MAX_HERO_TEAM        = 3;
    private const int MAX_HERO_PLACE       = 2;
    private const int Team1                = 0;
    private const int SortRank             = 0;
    private const int SortLevel            = 1;
    private const int MaxSlot              = 11;
    /// <summary>
    /// Values of _arrowState. The arrow click handlers accept any state from TeamMemberAdd upward,
    /// so the place states 4 and 5 also pass their check; None means no edit is pending.
    /// </summary>
    private const int None                 = 0;
    private const int TeamMemberAdd        = 1;
    private const int TeamMemberChange     = 2;
    private const int TeamMemberRemove     = 3;
    private const int PlaceHeroAdd         = 4;
    private const int PlaceHeroRemove      = 5;
    private const int TeamMember1          = 0;
    private const int TeamMember2          = 1;
    private const int TeamMember3          = 2;
    /// <summary>
    /// Arrow indices equal slot indices in _currentMemberCopy: center writes slot 0 (the leader),
    /// left writes slot 1, right writes slot 2.
    /// </summary>
    private const int ArrowCenter          = 0;
    private const int ArrowLeft            = 1;
    private const int ArrowRight           = 2;

    /// <summary>
    /// Singleton; Awake keeps the first instance and destroys the GameObject of any later one.
    /// </summary>
    public static HeroTeamUI Instance;

    public GameObject _heroSlotTitlePrefab;
    public GameObject[] _heroSlotTitlePositions;
    /// <summary>
    /// Title widgets above the three team slots; UpdateHeroSlotTitle returns at once while this is
    /// null.
    /// </summary>
    private HeroBG_Slot[] _heroSlotTitles;

    public GameObject[] _placeHeroSlotTitlePositions;
    /// <summary>
    /// Title widgets above the two building slots, built from _heroSlotTitlePrefab on the first
    /// UpdatePlaceHeroSlotTitle call.
    /// </summary>
    private HeroBG_Slot[] _placeHeroSlotTitles;

    public UIToggle[] _tabTeams;
    /// <summary>
    /// 0-based index of the shown party into HeroInvenData.party; GetSelectTeam and SetSelectTeam
    /// convert it to and from the 1-based team number.
    /// </summary>
    private int _tabTeamStatus = 0;

    public UIToggle[] _tabSorts;
    /// <summary>
    /// The first activation of either sort toggle is swallowed, so the list is rebuilt only on
    /// later sort clicks.
    /// </summary>
    private bool _tabSortFirst = true;
    /// <summary>
    /// Cleared when a team, sell or placement request is sent and set again when its response
    /// handler runs.
    /// </summary>
    public bool _isUpdate = false;
    /// <summary>
    /// Set by Send_C2S_Hero_Team_MemberChange so that the next team response runs CalculateFetter
    /// once, then cleared there.
    /// </summary>
    private bool bCalculateFetter;



    public UISprite[] _arrowSprites;
    public int _arrowState = None;
    /// <summary>
    /// Uid of the hero the pending team edit is about; OnClickMember writes it into the chosen
    /// slot.
    /// </summary>
    private int _requestMemberUid;
    /// <summary>
    /// The party row as it stood when the edit began; it refers to the row array taken from
    /// HeroInvenData.party rather than a copy, so UpdateHeroParty can compare it with the request.
    /// </summary>
    private int[] _currentMember;
    /// <summary>
    /// Editable copy of that row; arrow clicks change it and Send_C2S_Hero_Team_MemberChange sends
    /// it.
    /// </summary>
    private int[] _currentMemberCopy;

	/// <summary>
	/// Element 0 holds the team tab table; ShowPlaceHero hides it while ShowTeamHero and
	/// WaitSelectTeam show it.
	/// </summary>
	public UITable[] _teamAndPlaceObjs;
	/// <summary>
	/// Set through IsRecoveryShow before Show to redraw the current placement instead of
	/// reselecting a building tab; Show clears it afterwards.
	/// </summary>
	private bool _isRecoveryShow = false;
	private List<string> _itemName = new List<string>();
	private List<int> _itemCount = new List<int>();

	/// <summary>
	/// Placement counterparts of the team edit fields: the hero being placed, the building type of
	/// the last Send_Hero_Place, the building's slot uids before the edit and the edited copy that
	/// is sent.
	/// </summary>
	private int _requestPlaceHeroUid;
	private HeroInven.PlacementEnum _requestPlaceType;
	private int[] _currentPlaceHeros;
	private int[] _currentPlaceHerosCopy;
	/// <summary>
	/// Arrows over the two building slots; they share screen space with team arrows 1 and 2, so the
	/// code hides one set whenever it shows the other.
	/// </summary>
	public UISprite[] _arrowPlaceSprites;

	public UILabel _txtCastle;
	public UILabel _txtAttribute;
	public UILabel _txtLeather;
	public UILabel _txtElixir;
	public UILabel _txtMine;
	public UILabel _txtSmith;
	public UILabel _txtShop;
	public UILabel _txtPictureBook;
	public UILabel _txtFightRatio;
	public UILabel _txtFightRatioPlus;
	public UILabel _txtStarArray;
	public UILabel getT_staticLabel_Picture;
	public UILabel HeroOutLabel;

	/// <summary>
	/// Account level needed for the building placement tabs, read from the global table on each
	/// Show.
	/// </summary>
	private int castleOpenLevel;

    /// <summary>
    /// Hides the screen if it starts active, so it appears only through Show, and fills the static
    /// labels once for the instance that is kept.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
        _tabTeamStatus = 0;

        if (gameObject.activeSelf)
        {
            Hide();
        }

        Localization();
    }

	/// <summary>
	/// Write-only switch; Show reads and clears it.
	/// </summary>
	public bool IsRecoveryShow { set { _isRecoveryShow = value; } }


	public void Start()
	{
		// Each packet handler is added only when its type has no handler yet, so running Start
		// again does not register it twice.
		if (PacketManager.Instance != null && PacketManager.Instance._packetEvent != null)
		{
			if (!PacketManager.Instance._packetEvent.ContainsKey(PacketType.Hero_Team))   PacketManager.Instance.AddPacket(PacketType.Hero_Team, this.Recv_S2C_Hero_Team);
			if (!PacketManager.Instance._packetEvent.ContainsKey(PacketType.Hero_Sell))   PacketManager.Instance.AddPacket(PacketType.Hero_Sell, this.Recv_S2C_Hero_Sell);
			if (!PacketManager.Instance._packetEvent.ContainsKey(PacketType.Hero_Place))  PacketManager.Instance.AddPacket(PacketType.Hero_Place, this.Recv_S2C_Hero_Place);
			if (!PacketManager.Instance._packetEvent.ContainsKey(PacketType.Hero_Resolve))  PacketManager.Instance.AddPacket(PacketType.Hero_Resolve, Recv_S2C_Hero_Resolve);
		}
	}


    /// <summary>
    /// Fills the static labels with text looked up by key from the language table.
    /// </summary>
    private void Localization()
    {
        _txtCastle.text       = InGameMessageTable.GetPropertyFromLanguage("_txtHeroTeamCastle");
        _txtAttribute.text    = InGameMessageTable.GetPropertyFromLanguage("_txtHeroTeamAttribute");
        _txtLeather.text      = InGameMessageTable.GetPropertyFromLanguage("_txtHeroTeamLeather");
        _txtElixir.text       = InGameMessageTable.GetPropertyFromLanguage("_txtHeroTeamElixir");
        _txtMine.text         = InGameMessageTable.GetPropertyFromLanguage("_txtHeroTeamMine");
        _txtSmith.text        = InGameMessageTable.GetPropertyFromLanguage("_txtHeroTeamSmith");
		_txtShop.text		  = InGameMessageTable.GetPropertyFromLanguage("_txtHeroTeamShop");
		_txtStarArray.text			= InGameMessageTable.GetPropertyFromLanguage("StarArray");
        _txtPictureBook.text  = InGameMessageTable.GetPropertyFromLanguage("_txtHeroTeamPictureBook");
        getT_staticLabel_Picture.text = InGameMessageTable.GetPropertyFromLanguage("PictureBook");
        HeroOutLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroOutPutPromote");
    }

    /// <summary>
    /// Refreshes lock sprites and their level labels for the current objectType first, then shows
    /// the last used placement, or the castle when none has been chosen yet.
    /// </summary>
    public override void Show()
    {
        JudgeTownGradeTag();
        if (_placementStatus == HeroInven.PlacementEnum.kNone)
        {
            Show(HeroInven.PlacementEnum.kCastle);
        }
        else
        {
            Show(_placementStatus);
        }
    }

    /// <summary>
    /// Puts TopInfoUI into the state matching HeroUIManager's content type: if it is already in
    /// that state it is only shown, otherwise the state is changed. For the two placement content
    /// types the state change also overrides placeType, taking the building of the object open in
    /// TownObjectInfoUI or forcing the castle; when the state was already set, the caller's
    /// placeType is kept.
    /// </summary>
    public void Show(HeroInven.PlacementEnum placeType)
    {
        
        gameObject.SetActive(true);
		if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kHero)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUITeam)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITeam);
			}
		}
		else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kAdvTeam)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIAdvTeam)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIAdvTeam);
			}
		}
		else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kPvpTeamTeam)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIPvpTeamTeam)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIPvpTeamTeam);
			}
		}
		else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kPvpArenaTeam)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIPvpArenaTeam)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIPvpArenaTeam);
			}
		}
		else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kTownBattleTeam)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUITownBattleTeam)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITownBattleTeam);
			}
		}
		else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kChallengeTeam)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIChallengeTeam)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIChallengeTeam);
			}
		}
		else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kPlaceHeroObject)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIPlaceHeroObject)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIPlaceHeroObject);
				placeType = (HeroInven.Instance.GetTypeFromBuildingUid(TownObjectInfoUI.Instance._info.uid));
			}
		}
		else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kPlaceHeroCastle)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroUIPlaceHeroCastle)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIPlaceHeroCastle);
				placeType = HeroInven.PlacementEnum.kCastle;
			}
		}
		else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kMagicTrialTeam)
		{
			if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroMagicTrialTeam)
			{
				TopInfoUI.Instance.Show();
			}
			else
			{
				TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroMagicTrialTeam);
			}
		}
        // The hero background must be active before characters are loaded into its slots below.
        if (!HeroBG.Instance.gameObject.activeSelf)
            HeroBG.Instance.gameObject.SetActive(true);

		if (gameObject.activeSelf)
		{
			// HeroListUI.Instance can still be null before the list has been activated, so the
			// list state is fetched from the manager instead.
			if (HeroListUI.Instance == null)
			{
				HeroListUI listUi = (HeroListUI)HeroUIManager.Instance.GetState(HeroUIConst.StateType.kList);

				listUi.gameObject.SetActive(true);
			}
			else
			{
				HeroListUI.Instance.gameObject.SetActive(true);
			}
		}

		// The normal path selects the building tab, which redraws through the tab handler; the
		// recovery path redraws the saved placement directly and shows the list itself.
		if (!_isRecoveryShow)
			StartSelectBuilding(placeType);
		else
		{
			if (_placementStatus == HeroInven.PlacementEnum.kCastle)
				UpdateHeroSlot();
			else
				UpdateHeroSlot(_placementStatus);

			HeroListUI.Instance.Show();
			_isRecoveryShow = false;
		}

		if (HeroUIStateTeam.Instance != null && HeroUIStateTeam.Instance._ui != null && HeroUIStateTeam.Instance._ui._isFirstShow)
		{
			HeroUIStateTeam.Instance._ui._isFirstShow = false;
		}
        // Every placement tab except the last one is hidden until the account reaches
        // castleOpenLevel; e.g. at account level 8 with castleOpenLevel 10, only the last tab
        // stays visible.
        castleOpenLevel = Table<GlobalTableData>.GetProperty("Button_castleTeamUI").Note;
        for (int i = 0; i < (_tabPlacements.Length - 1); i++)
        {
            _tabPlacements[i].gameObject.SetActive(UserInfo.Instance.UserInfoData.accountInfo.level >= castleOpenLevel);
        }
    }


    /// <summary>
    /// Waits 0.7 seconds before starting the hero UI tutorial on the manager's GameObject.
    /// </summary>
    private IEnumerator WaitForSendTurial() 
    {
        Debug.Log("current");
        yield return new WaitForSeconds(0.7f);
        Debug.Log("current"+1);
        TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kHeroUI, HeroUIManager.Instance.gameObject);
    }

    /// <summary>
    /// Hiding the screen also hides both the team and the building characters on the shared
    /// background.
    /// </summary>
    public override void Hide()
    {
        gameObject.SetActive(false);

        if (HeroBG.Instance != null)
        {
            HeroBG.Instance.HideTeamCharacter();
            HeroBG.Instance.HidePlaceCharacter();
        }
    }


	// Update your hero list
	public void UpdateHeroSlot()
	{
		// Total fighting strength of the shown team: each filled slot adds GetHeroFightRatio, e.g.
		// heroes worth 120 and 80 show 200, and the bonus label shows GetHeroFightRatioPlus(200)
		// as a percentage.
		int fightRatio = 0;
		
		// Nothing is redrawn unless the background, the inventory with its data and the list are
		// all present.
		if (HeroBG.Instance != null && HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null && HeroListUI.Instance != null)
		{
			int partynum         = _tabTeamStatus;
			int[] herouids       = HeroInven.Instance.HeroInvenData.party[partynum];
			int  heroUid         = 0;
			// Clearing the arrows also resets _arrowState to None, so a pending team or placement
			// edit is dropped by this redraw.
			MemberClear();
			
			// Team characters are made visible only in castle placement; outside it the slots are
			// still loaded but stay hidden.
			if (_placementStatus == HeroInven.PlacementEnum.kCastle)
			{
				ShowTeamHero();
			}
			for (int i=0; i < herouids.Length; ++i)
			{
				heroUid = herouids[i];
				// A uid of zero or less marks an empty slot, whose character is deleted and title
				// hidden; a positive uid that GetHeroInfo cannot resolve leaves that slot as it
				// was.
				if (0 < heroUid)
				{
					HeroInfo member;
					if (HeroInven.Instance.GetHeroInfo(heroUid, out member))
					{
						HeroBG.Instance.LoadTeamHeroCharacter(member.tableData.DataCode, i);
						UpdateHeroSlotTitle(member.hero_table_id, member.level, i);
						fightRatio += HeroUIDataManager.Instance.GetHeroFightRatio(member);
					}
				}
				else
				{
					HeroBG.Instance.DeleteTeamCharacter(i);
					UpdateHeroSlotTitle(0, 0, i);
				}
			}
			_txtFightRatio.text     = InGameMessageTable.GetPropertyFromLanguage("FightRatio") + fightRatio.ToString();
			_txtFightRatioPlus.text = "+" + HeroUIDataManager.Instance.GetHeroFightRatioPlus(fightRatio).ToString() + "%";

			// The castle team's bonus icon is the same sprite name that
			// transferPlacementEnumToTownObjectTypeEnum returns for kCastle.
			_txtFightRatioPlus.transform.Find("icon").GetComponent<UISprite>().spriteName = "Gold";
		}
	}
	
	/// <summary>
	/// Shows and fills the title when both id and level are positive; a zero id or level hides and
	/// empties it, which is how empty slots are drawn.
	/// </summary>
	private void UpdateHeroSlotTitle(int id, int level, int member)
	{
		if (_heroSlotTitles == null)
		{
			return;
		}

		if (0 < id && 0 < level)
		{
			if (_heroSlotTitles[member] != null && 0 <= member && member < MAX_HERO_TEAM)
			{
				_heroSlotTitles[member].gameObject.SetActive(true);
				// Rank icon~
				_heroSlotTitles[member].SetHeroSlot(id, level);
			}
		}
		else
		{
			if (_heroSlotTitles[member] != null && 0 <= member && member < MAX_HERO_TEAM)
			{
				_heroSlotTitles[member].gameObject.SetActive(false);
				_heroSlotTitles[member].EmptyHeroSlot();
			}
		}
	}





    /// <summary>
    /// Applies an accepted team edit to the HeroInfo objects by diffing _currentMember against the
    /// requested copy slot by slot. PartySet gets the 1-based team number and the 1-based slot, or
    /// 0 for the slot when the hero leaves the team. _currentMember still refers to the row array
    /// captured when the edit began, even when Recv_S2C_Hero_Team has since stored the server's
    /// party arrays in HeroInvenData.
    /// </summary>
    private void UpdateHeroParty()
    {
        if (_currentMember != null && _currentMemberCopy != null)
        {
            HeroInfo add;
            for (int member=0; member < _currentMember.Length; member++)
            {
                // Unchanged slots need no update.
                if (_currentMember[member] == _currentMemberCopy[member])
                {
                    continue;
                }

                // Empty slot filled: e.g. before [5,0,0] and request [5,9,0], hero 9 gets
                // PartySet(team, 2).
                if (_currentMember[member] == 0 && 0 < _currentMemberCopy[member])
                {
                    add = HeroInven.Instance.InfoLists[_currentMemberCopy[member]];
                    if (add != null)
                    {
                        add.PartySet(_tabTeamStatus+1, member+1);
                    }
                }
                
                // Slot now holds another hero. The previous hero leaves the team only when the
                // request does not hold it in another slot; e.g. before [5,9,0], request [9,5,0]:
                // at slot 0 hero 5 is still requested so it keeps its team and hero 9 gets slot 1;
                // at slot 1 hero 5 gets slot 2.
                if (0 < _currentMember[member] && 0 < _currentMemberCopy[member])
                {
                    // current       [x][o][]
                    // request added [] [x][x]
                    // current          [x][x]
                    // request  added    [x][o]
                    HeroInfo remove = HeroInven.Instance.InfoLists[_currentMember[member]];
                    add = HeroInven.Instance.InfoLists[_currentMemberCopy[member]];
                    if (remove != null)
                    {
                        bool contain = false;
                        for (int j=0; j < _currentMemberCopy.Length; j++)
                        {
                            if (0 < _currentMemberCopy[j] && _currentMemberCopy[j] == remove.uid)
                            {
                                contain = true;
                                break;
                            }
                        }
                        if (!contain)
                            remove.PartySet(_tabTeamStatus+1, 0);
                    }
                    if (add != null)
                    {
                        add.PartySet(_tabTeamStatus+1, member+1);
                    }
                }
                
                // Slot emptied and its hero does not reappear elsewhere in the request, e.g.
                // before [5,9,0] and request [5,0,0]: hero 9 gets PartySet(team, 0).
                if (0 < _currentMember[member] && _currentMemberCopy[member] == 0 && Array.Exists(_currentMemberCopy, (uid) => { return uid == _currentMember[member]; }) == false)
                {
                    add = HeroInven.Instance.InfoLists[_currentMember[member]];
                    if (add != null)
                    {
                        add.PartySet(_tabTeamStatus+1, 0);
                    }
                }
            }
            
            // Clearing both arrays makes a later team response without a new edit skip this diff.
            _currentMember     = null;
            _currentMemberCopy = null;
        }
    }


    /// <summary>
    /// Starts adding a hero from the list: snapshots the party row, lights the arrows of the slots
    /// it may go to and then waits for OnClickMemberCenter, Left or Right. With an empty leader
    /// slot only the center arrow is lit; if a party hero has the same hero_table_id, only that
    /// hero's slot is offered; otherwise all slots are. JudgeTownGrade then re-hides arrows over
    /// slots the castle grade has not unlocked.
    /// </summary>
    public void MemberAdd(HeroInfo member)
    {
        if (_arrowSprites != null && member != null)
        {
            if (HeroInven.Instance != null)
            {
                _requestMemberUid  = member.uid;
                _currentMember     = HeroInven.Instance.HeroInvenData.party[_tabTeamStatus];
                _currentMemberCopy = new int[_currentMember.Length];
                Array.Copy(_currentMember, 0, _currentMemberCopy, 0, _currentMember.Length);

                if (_currentMember[0] <= 0)
                {
                    _arrowSprites[0].gameObject.SetActive(true);
                }
                else
                {
                    // 존재하는지 검색
                    bool ok = false;
                    // Matching is by hero_table_id, not uid, so a second hero of the same kind can
                    // only replace the one already in the party.
                    for (int i=0; i < _currentMember.Length; i++)
                    {
                        if (0 < _currentMember[i])
                        {
                            HeroInfo info = HeroInven.Instance.InfoLists[_currentMember[i]];
                            if (info != null && member.hero_table_id == info.hero_table_id)
                            {
                                _arrowSprites[i].gameObject.SetActive(true);
								if (i == 1)
								{
									_arrowPlaceSprites[0].gameObject.SetActive(false);
								}
								else if (i == 2)
								{
									_arrowPlaceSprites[1].gameObject.SetActive(false);
								}
                                ok = true;
                                break;
                            }
                        }
                    }

                    // No hero of that kind in the party: all slots are offered, including filled
                    // ones, whose hero is replaced when chosen.
                    if (!ok)
                    {
                        for (int arrow=0; arrow < _arrowSprites.Length; arrow++)
                        {
                            if (_arrowSprites[arrow] != null)
                            {
                                _arrowSprites[arrow].gameObject.SetActive(true);
								if (arrow == 1)
								{
									_arrowPlaceSprites[0].gameObject.SetActive(false);
								}
								else if (arrow == 2)
								{
									_arrowPlaceSprites[1].gameObject.SetActive(false);
								}
                            }
                        }
                    }
                }

                _arrowState = TeamMemberAdd;

				JudgeTownGrade();
            }
        }
    }

	// for building unlock
	private void ResertAllLock(bool locking = true)
	{
		// For the castle, locking shows both castle lock sprites and hides the common ones and
		// team arrows 1 and 2, leaving the center arrow alone; for other buildings it shows the
		// common locks and hides both place arrows. Passing false inverts each of these sprites.
		if(objectType == TownObjectTypeEnum.kCastle)
		{
			castlLeft.gameObject.SetActive(locking);
			castlRight.gameObject.SetActive(locking);
			commonlLeft.gameObject.SetActive(!locking);
			commonlRight.gameObject.SetActive(!locking);
			for(int i=1; i<_arrowSprites.Length; i++)
			{
				_arrowSprites[i].gameObject.SetActive(!locking);
			}			
		}
		else
		{
			castlLeft.gameObject.SetActive(!locking);
			castlRight.gameObject.SetActive(!locking);
			commonlLeft.gameObject.SetActive(locking);
			commonlRight.gameObject.SetActive(locking);
			for(int i=0; i<_arrowPlaceSprites.Length; i++)
			{
				_arrowPlaceSprites[i].gameObject.SetActive(!locking);
			}			
		}
	}
	
	public UISprite castlLeft;
	public UISprite castlRight;
	public UISprite commonlLeft;
	public UISprite commonlRight;
	/// <summary>
	/// Reapplies slot locks after arrows were lit. It saves whether team arrows 1 and 2 were on,
	/// lets ResertAllLock hide them, then for each town object of objectType compares the castle
	/// grade in tempCaslt with StationLevel1 and StationLevel2. E.g. castle grade 5, StationLevel1
	/// 3, StationLevel2 7: the left castle slot unlocks and its saved arrow returns, the right one
	/// stays locked with its arrow off. tempCaslt is filled by JudgeTownGradeTag, which Show runs
	/// first.
	/// </summary>
	private void JudgeTownGrade()
	{
		bool leftArrowShown = _arrowSprites[1].gameObject.activeSelf;
		bool rightArrowShown = _arrowSprites[2].gameObject.activeSelf;
		ResertAllLock(true);
		tempTableInfo = TownInfo.Instance.TownInfoData.town_objects;
		for(int i = 0; i < tempTableInfo.Length; i++)
		{
			if(objectType == tempTableInfo[i].tableData.TownObjectType)
			{
				// Other buildings unlock both slots at StationLevel1 and show both place arrows;
				// StationLevel2 is checked only for the castle.
				if(tempCaslt.tableData.Grade >= tempTableInfo[i].tableData.StationLevel1)
				{
					if(objectType == TownObjectTypeEnum.kCastle)
					{
						castlLeft.gameObject.SetActive(false);
						_arrowSprites[1].gameObject.SetActive(leftArrowShown);
						_arrowPlaceSprites[0].gameObject.SetActive(false);
					}
					else
					{
						commonlLeft.gameObject.SetActive (false);
						commonlRight.gameObject.SetActive (false);
						_arrowPlaceSprites[0].gameObject.SetActive(true);
						_arrowPlaceSprites[1].gameObject.SetActive(true);
					}
				}
				else
				{
				}
				if(tempCaslt.tableData.Grade >= tempTableInfo[i].tableData.StationLevel2 && tempTableInfo[i].tableData.TownObjectType == TownObjectTypeEnum.kCastle)
				{
					castlRight.gameObject.SetActive(false);
					_arrowSprites[2].gameObject.SetActive(rightArrowShown);
					_arrowPlaceSprites[1].gameObject.SetActive(false);
				}
				else
				{
				}
			}
		}
	}
	/// <summary>
	/// Town objects from TownInfo, reloaded on each judge call.
	/// </summary>
	private TownObjectInfo[] tempTableInfo;
	/// <summary>
	/// The castle found by JudgeTownGradeTag; its grade decides which slots are unlocked.
	/// </summary>
	public TownObjectInfo tempCaslt;
	/// <summary>
	/// Finds the castle among the town objects, the last match winning if several are castles,
	/// then, for objects of objectType, hides the lock sprites whose required level the castle
	/// grade reaches and writes the required level into the labels of those still locked. Unlike
	/// JudgeTownGrade it leaves the arrows as ResertAllLock set them.
	/// </summary>
	private void JudgeTownGradeTag()
	{
		ResertAllLock(true);
		tempTableInfo = TownInfo.Instance.TownInfoData.town_objects;
		for(int i = 0; i < tempTableInfo.Length; i++)
		{
			if(tempTableInfo[i].tableData.TownObjectType == TownObjectTypeEnum.kCastle)
			{
				tempCaslt = tempTableInfo[i];
			}
		}
		for(int i = 0; i < tempTableInfo.Length; i++)
		{
			if(objectType == tempTableInfo[i].tableData.TownObjectType)
			{
				if(tempCaslt.tableData.Grade >= tempTableInfo[i].tableData.StationLevel1)
				{
					if(objectType == TownObjectTypeEnum.kCastle)
					{
						castlLeft.gameObject.SetActive(false);
					}
					else
					{
						commonlLeft.gameObject.SetActive (false);
						commonlRight.gameObject.SetActive (false);
					}
				}
				else
				{
					// All three lock labels get StationLevel1; the right castle label is replaced
					// with StationLevel2 below when that level is not reached.
					UILabel textLabe = castlLeft.transform.FindChild("Label").GetComponent<UILabel>();
					textLabe.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ConfigurationLevel"), tempTableInfo[i].tableData.StationLevel1); 		
					textLabe = commonlLeft.transform.FindChild("Label").GetComponent<UILabel>();
					textLabe.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ConfigurationLevel"), tempTableInfo[i].tableData.StationLevel1); 	
					textLabe = commonlRight.transform.FindChild("Label").GetComponent<UILabel>();
					textLabe.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ConfigurationLevel"), tempTableInfo[i].tableData.StationLevel1); 		
				}
				if(tempCaslt.tableData.Grade >= tempTableInfo[i].tableData.StationLevel2)
				{
					if(tempTableInfo[i].tableData.TownObjectType == TownObjectTypeEnum.kCastle)
					{
						castlRight.gameObject.SetActive(false);
					}
					else
					{
					}
				}
				else
				{
					UILabel textLabe = castlRight.transform.FindChild("Label").GetComponent<UILabel>();
					textLabe.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ConfigurationLevel"), tempTableInfo[i].tableData.StationLevel2); 		
				}
			}
		}
	}

    /// <summary>
    /// Starts moving a hero already in the party, pos being its slot. From the leader slot it can
    /// only swap with a filled slot, so only filled slots 1 and 2 get arrows; from slot 1 or 2
    /// every other slot, filled or empty, gets one. If the hero is not in the row, pos stays -1 and
    /// no arrow is lit.
    /// </summary>
    public void MemberChange(HeroInfo member)
    {
        _requestMemberUid  = member.uid;
        _currentMember     = HeroInven.Instance.HeroInvenData.party[_tabTeamStatus];
        _currentMemberCopy = new int[_currentMember.Length];
        Array.Copy(_currentMember, 0, _currentMemberCopy, 0, _currentMember.Length);

        int pos = -1;
        for (int member1=0; member1 < _currentMemberCopy.Length; member1++)
        {
            if (_currentMemberCopy[member1] == member.uid)
            {
                pos = member1;
                break;
            }
        }
       
        if (pos == 0)
        {
            for (int member2=1; member2 < _currentMemberCopy.Length; member2++)
            {
                if (0 < _currentMemberCopy[member2])
                {
                    _arrowSprites[member2].gameObject.SetActive(true);
					if (member2 == 1)
					{
						_arrowPlaceSprites[0].gameObject.SetActive(false);
					}
					else if (member2 == 2)
					{
						_arrowPlaceSprites[1].gameObject.SetActive(false);
					}
                }
            }
        }
        else if (0 < pos && pos < _currentMemberCopy.Length)
        {
            for (int member3=0; member3 < _currentMemberCopy.Length; member3++)
            {
                if (member3 != pos)
                {
                    _arrowSprites[member3].gameObject.SetActive(true);
					if (member3 == 1)
					{
						_arrowPlaceSprites[0].gameObject.SetActive(false);
					}
					else if (member3 == 2)
					{
						_arrowPlaceSprites[1].gameObject.SetActive(false);
					}
                }
            }
        }
        
        _arrowState = TeamMemberChange;
		JudgeTownGrade();
    }

    /// <summary>
    /// Removes a hero at once without waiting for an arrow. E.g. team 2 holding [5,9,0]: removing 9
    /// sends [5,0,0]; removing leader 5 is refused because two heroes remain; with [5,0,0],
    /// removing 5 sends [0,0,0].
    /// </summary>
    public void MemberRemove(HeroInfo member)
    {
        _requestMemberUid  = member.uid;
        _currentMember     = HeroInven.Instance.HeroInvenData.party[_tabTeamStatus];
        _currentMemberCopy = new int[_currentMember.Length];
        Array.Copy(_currentMember, 0, _currentMemberCopy, 0, _currentMember.Length);
        
        int pos = -1;
        int count = 0;
        for (int member4=0; member4 < _currentMemberCopy.Length; member4++)
        {
            if (0 < _currentMemberCopy[member4])
            {
                count++;

                if (_currentMemberCopy[member4] == member.uid)
                {
                    pos = member4;
                }
            }
        }
        
        if (pos == 0)
        {
            if (_tabTeamStatus == Team1) // 1팀 제일 앞에서 삭제 못함
            {
                return;
            }
            else if (1 < count) // 2,3팀 앞자리에서 인원이 2명 이상인 경우 삭제 못함
            {
                return;
            }
        }

        _currentMemberCopy[pos] = 0;
        _arrowState            = TeamMemberRemove;
        Send_C2S_Hero_Team_MemberChange();
    }
    
    /// <summary>
    /// Hides every team and place arrow and ends any pending edit; the slot redraws call this.
    /// </summary>
    public void MemberClear()
    {
        if (_arrowSprites != null)
        {
            for (int arrow=0; arrow < _arrowSprites.Length; arrow++)
            {
                if (_arrowSprites[arrow] != null)
                {
                    _arrowSprites[arrow].gameObject.SetActive(false);
                }
            }
        }
		if (_arrowPlaceSprites != null)
		{
			for (int arrow=0; arrow < _arrowPlaceSprites.Length; arrow++)
			{
				if (_arrowPlaceSprites[arrow] != null)
				{
					_arrowPlaceSprites[arrow].gameObject.SetActive(false);
				}
			}
		}
        
        _arrowState = None;
    }
    
    /// <summary>
    /// Applies the chosen arrow to the copy and sends it. Add writes the uid into the slot,
    /// replacing any hero there. Change swaps the moving hero with the hero in the target slot:
    /// e.g. [5,9,0] moving 9 to the center gives changeTo 5, pos 1 and result [9,5,0]; moving 9 to
    /// the empty right slot gives changeTo 0 and result [5,0,9].
    /// </summary>
    private void OnClickMember(int arrow)
    {
        if (_arrowState == TeamMemberAdd)
        {
            _currentMemberCopy[arrow] = _requestMemberUid;
        }
        else if (_arrowState == TeamMemberChange)
        {
            int changeFrom = _requestMemberUid;
            int pos = 0;
            
            int changeTo = 0;
            int arr = arrow;
            
            for (int member1=0; member1 < _currentMemberCopy.Length; member1++)
            {
                if (0 < _currentMemberCopy[member1])
                {
                    if (member1 == arr)
                    {
                        HeroInfo copy = HeroInven.Instance.InfoLists[_currentMemberCopy[member1]];
                        if (copy != null)
                        {
                            changeTo = copy.uid;
                        }
                        else
                        {
                            // A filled slot with no HeroInfo aborts the click without sending.
                            Debug.Log(string.Format("!!!Not found Hero From UID : [{0}]", _currentMemberCopy[member1]));
                            return;
                        }
                    }
                    else if (changeFrom == _currentMemberCopy[member1])
                    {
                        pos = member1;
                    }
                }
            }

            // Choosing the hero's own slot leaves the copy unchanged, but it is still sent.
            if (changeTo != changeFrom)
            {
                _currentMemberCopy[pos] = changeTo;
                _currentMemberCopy[arr] = changeFrom;
            }

        }
        
        Send_C2S_Hero_Team_MemberChange();
    }
    
    /// <summary>
    /// Accepts clicks only while an edit is pending, i.e. while _arrowState is above None.
    /// </summary>
    public void OnClickMemberCenter()
    {
        if (TeamMemberAdd <= _arrowState)
        {
            OnClickMember(ArrowCenter);
        }
    }
    
    public void OnClickMemberLeft()
    {
        if (TeamMemberAdd <= _arrowState)
        {
            OnClickMember(ArrowLeft);
        }
    }
    
    public void OnClickMemberRight()
    {
        if (TeamMemberAdd <= _arrowState)
        {
            OnClickMember(ArrowRight);
        }
    }

	// 화살표로 클릭하면...
    public void OnClickPlaceHeroLeft()
    {
        // Passes the click on while an edit is pending; OnClickPlaceHero acts only on
        // PlaceHeroAdd.
        if (TeamMemberAdd <= _arrowState)
        {
            OnClickPlaceHero(0);
        }
    }
    
    public void OnClickPlaceHeroRight()
    {
        if (TeamMemberAdd <= _arrowState)
        {
            OnClickPlaceHero(1);
        }
    }
    /// <summary>
    /// Switches the shown party: _tabTeamStatus changes first, and a party with a leader asks the
    /// server to select it by sending the unchanged party arrays with the new team index, the reply
    /// arriving in Recv_S2C_Hero_Team.
    /// </summary>
    public void Send_C2S_Hero_Team_Select(int selectTeam)
    {
        if (HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null && HeroInven.Instance.HeroInvenData.party != null)
        {
            CHeroInvenData instance = HeroInven.Instance.HeroInvenData;
            
            _tabTeamStatus = selectTeam;
            
			// 빈 파티는 서버에 확인하지 않는다.
            if (0 < instance.party[selectTeam][0])
            {
                _isUpdate = false;
                
                CPacket     packet = new CPacket();
                C2S_Hero_Team protocol;
                
                protocol      = new C2S_Hero_Team();
                protocol.team = selectTeam;
                protocol.party = instance.party;

                packet.AddBsonPacket<C2S_Hero_Team>(protocol, PacketType.Hero_Team);
                ClientSocket.Instance.SendPacketWaitRequest(packet);
            }
            else
            {
                UpdateHeroSlot();
                HeroListUI.Instance.UpdateSlotList();
            }
        }
    }


    /// <summary>
    /// Sends the edited row. It runs only when the edited leader slot is filled or the edit is a
    /// removal; otherwise the edit is dropped by redrawing from the stored party.
    /// </summary>
    public void Send_C2S_Hero_Team_MemberChange()
    {
        if (HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null && HeroInven.Instance.HeroInvenData.party != null)
        {
            if (0 < _currentMemberCopy[0] || _arrowState == TeamMemberRemove)
            {
                _isUpdate = false;

                int[][] now = HeroInven.Instance.HeroInvenData.party;
                // request is a fresh copy of every row, with the shown team's row taken from
                // _currentMemberCopy, so the stored party stays untouched until the server
                // answers.
                int[][] request = new int[now.Length][];

                for (int i=0; i < now.Length; i++)
                {
                    request[i] = new int[now[i].Length];
                    if (i == _tabTeamStatus)
                    {                        
                        Array.Copy(_currentMemberCopy, 0, request[i], 0, _currentMemberCopy.Length);
                    }
                    else
                    {
                        Array.Copy(now[i], 0, request[i], 0, now[i].Length);
                    }
                }

				// FightRatioUI gets the parties before and after the edit together with the edited
				// team index.
				FightRatioUI.Instance.SetFightRatio(now, request, _tabTeamStatus);

                CPacket packet = new CPacket();
                C2S_Hero_Team protocol;
                
                protocol      = new C2S_Hero_Team();
				// An emptied leader slot selects team index 0 instead, e.g. clearing team 2 to
				// [0,0,0] sends team 0.
				if (_currentMemberCopy[0] != 0)
				{
	                protocol.team = _tabTeamStatus;
				}
				else
				{
					protocol.team = 0;
				}
                protocol.party = request;

               
                packet.AddBsonPacket<C2S_Hero_Team>(protocol, PacketType.Hero_Team);
                ClientSocket.Instance.SendPacketWaitRequest(packet);
                bCalculateFetter = true;
            }
            else
            {
                UpdateHeroSlot();
                HeroListUI.Instance.UpdateSlotList();
            }
        }
    }
    
    /// <summary>
    /// When the screen is active and the reply is for the shown tab, the server's selection and
    /// party are stored; a reply for another team, such as the team 0 fallback after emptying a
    /// party, leaves the stored party as it is and keeps the selection on the shown tab. With the
    /// screen inactive the reply is stored as sent. AfterRecvData then applies party flags and
    /// redraws.
    /// </summary>
    public void Recv_S2C_Hero_Team(CPacket packet)
    {
        S2C_Hero_Team protocol = packet.GetBsonPacket<S2C_Hero_Team>();

		if (Instance != null && Instance.gameObject.activeSelf)
		{
			if (protocol != null && _tabTeamStatus == protocol.team)
			{
	            HeroInven.Instance.HeroInvenData.selectPartyNumber  = protocol.team;
	            HeroInven.Instance.HeroInvenData.party              = protocol.party;
			}
			else
			{
				HeroInven.Instance.HeroInvenData.selectPartyNumber = _tabTeamStatus;
			}
		}
		else
		{
			HeroInven.Instance.HeroInvenData.selectPartyNumber  = protocol.team;
			HeroInven.Instance.HeroInvenData.party              = protocol.party;
		}

		_isUpdate = true;
        
        AfterRecvData();
		// Runs only after a member change sent by this screen, not after a plain team selection.
		if (bCalculateFetter)
		{
			CalculateFetter(HeroInven.Instance.ActiveHero);
			bCalculateFetter = false;
		}
        
        RoleInfoManager.Instance().ModifiRoleInfoIcon();

		// For tutorial
		if (TutorialUI.Instance != null)
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kHeroUI, HeroUIManager.Instance.gameObject);
	}

	/// <summary>
	/// Collects an achievement message for each nonzero fetter id of the hero whose
	/// GetActiveFetterMinStar result is not 7, and passes the list, which may be empty, to
	/// FightRatioUI. Adding a message clears IsShowFetter, so later calls return early until it is
	/// set again.
	/// </summary>
	private void CalculateFetter(HeroInfo info)
	{
		if (info == null || !HeroUIInfo.Instance || !HeroUIInfo.Instance.IsShowFetter)
		{
			return;
		}
		
		string property = InGameMessageTable.GetPropertyFromLanguage("FetterAchieve");
		FetterTableData fetter = null;
		List<string> fetterAchieveList = new List<string>();
		for (int i=0; i < info.tableData.Fetters.Length; i++)
		{
			if (info.tableData.Fetters[i] != 0)
			{
				fetter = FetterTable.GetProperty(info.tableData.Fetters[i]); 
				if (fetter != null && HeroInven.Instance.GetActiveFetterMinStar(fetter) != 7)
				{
					fetterAchieveList.Add(String.Format(property, fetter.Name));
					HeroUIInfo.Instance.IsShowFetter = false;
				}
			}
		}
		
		FightRatioUI.Instance.PlayAniation(fetterAchieveList);
	}
	/// <summary>
	/// True while the list is in multi-select mode for selling or resolving; tab, team and shop
	/// clicks return early then.
	/// </summary>
	private bool isHeroSellReadyState()
	{
		return TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroSellAllReady;
	}

	/// <summary>
	/// Two-step multi resolve. The first call enters select mode with an empty selection; the next
	/// call with at least one hero totals the rewards in the parallel lists items and amounts,
	/// merging equal items, and opens a confirmation whose OK runs OnClickHeroResolve and whose
	/// cancel runs OnClickCancle. E.g. two selected heroes that each give 3 of the same fragment
	/// produce one entry with amount 6.
	/// </summary>
	public void DevideHeroChoose()
	{
		if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroSellAllReady)
		{
			HeroInven.Instance.SellHeroUidList.Clear();
			
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroSellAllReady);
			HeroListUI.Instance.ChangeSellAllBtnState(true);
		}
		else
		{
			if(HeroInven.Instance.SellHeroUidList.Count >= 1)
			{
				List<ItemTableData> items = new List<ItemTableData>();
				ItemTableData specialMaterial = ItemTable.GetProperty(81991);
				ItemTableData gold = ItemTable.GetProperty(3201);
				List<int> amounts = new List<int>();
				int expTotal = 0;
				int heartTotal = 0;
				HeroInfo tempHero = null;
				foreach(Sell_Hero_Info heroInfo in HeroInven.Instance.SellHeroUidList.Values.ToArray())
				{
					tempHero = HeroInven.Instance.GetHeroInfo(heroInfo.sell_uid);

					if(tempHero != null)
					{
						if(tempHero.tableData.ResolvefragmentID1 > 0)
						{
							// The lookup is repeated to find the match, so merging depends on
							// ItemTable.GetProperty giving back an entry equal to the one already
							// in items.
							if(items.Contains(ItemTable.GetProperty(tempHero.tableData.ResolvefragmentID1)))
							{
								int index = items.FindIndex(temp => temp == ItemTable.GetProperty(tempHero.tableData.ResolvefragmentID1));
								amounts[index] += tempHero.tableData.ResolvefragmentCount1;
							}
							else
							{
								amounts.Add(tempHero.tableData.ResolvefragmentCount1);
								items.Add(ItemTable.GetProperty(tempHero.tableData.ResolvefragmentID1));
							}
						}
						if(tempHero.tableData.ResolvefragmentID2 > 0)
						{
							if(items.Contains(ItemTable.GetProperty(tempHero.tableData.ResolvefragmentID2)))
							{
								int index = items.FindIndex(temp => temp == ItemTable.GetProperty(tempHero.tableData.ResolvefragmentID2));
								amounts[index] += tempHero.tableData.ResolvefragmentCount2;
							}
							else
							{
								amounts.Add(tempHero.tableData.ResolvefragmentCount2);
								items.Add(ItemTable.GetProperty(tempHero.tableData.ResolvefragmentID2));
							}
						}

						//for exp
                        int totalExp = 0;
                        // Experience is the GiveBackExp of the hero's level entry and is merged
                        // under item id 3101, matched by ID.
                        totalExp = (LevelTable.GetPropertyFromLevel(tempHero.level).GiveBackExp);
						if(totalExp > 0)
						{
							if(items.Contains(ItemTable.GetProperty(3101)))
							{
								int index = items.FindIndex(temp => temp.ID == 3101);
								amounts[index] += totalExp;
							}
							else
							{
								amounts.Add(totalExp);
								items.Add(ItemTable.GetProperty(3101));
							}
						}
						
						//for magic battery
						int totalHeart = 0;
						// For each skill, one missing from skill_list reads as grade 0; the heart
						// values of the skills' level entries are summed and merged under item id
						// 3003.
						for (int j = 0; j < tempHero.tableData.SkillCount; j++)
						{
							int currentGrade = 0;
							tempHero.skill_list.TryGetValue(tempHero.tableData.SkillID[j], out currentGrade);
							SkillTableData tempSkillTable = tempHero.GetSkillDataFromGrade(tempHero.tableData.SkillID[j], currentGrade);
							totalHeart += SkillLevelTable.GetProperty(tempSkillTable.ID).GetHeart; 
						}
						if(totalHeart > 0)
						{
							if(items.Contains(ItemTable.GetProperty(3003)))
							{
								int index = items.FindIndex(temp => temp.ID == 3003);
								amounts[index] += totalHeart;
							}
							else
							{
								amounts.Add(totalHeart);
								items.Add(ItemTable.GetProperty(3003));
							}
						}
					}

				}
				// With nothing to give, no box is shown and select mode stays on.
				if(items.Count > 0)
				{
					foreach(HeroCard card in HeroListUI.Instance.SlotList)
					{
						if(card)
						{
							card.CancelSellSelect();
						}
					}
					_itemCount = amounts;
					HeroListUI.Instance.ChangeSellAllBtnState(false);
					MessageBoxUI.Instance.PushMessageBoxDisplayItems(InGameMessageTable.GetPropertyFromLanguage("HeroResolveTips"), this.gameObject, "OnClickHeroResolve", InGameSystemMessage.GetPropertyFromLanguage("Ok"), items, amounts, "OnClickCancle", this.gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Cancel leaves select mode by returning the top bar to the team state.
	/// </summary>
	public void OnClickCancle()
	{
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITeam);
	}

	public void OnClickHeroResolve()
	{
		Send_Hero_Resolve(true);
	}

    /// <summary>
    /// Same two-step flow as DevideHeroChoose, but the confirmation runs SellHeroEnsure to sell the
    /// selection.
    /// </summary>
    public void SellHeroChoose()
    {
        if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroSellAllReady)
        {
            HeroInven.Instance.SellHeroUidList.Clear();

            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroSellAllReady);
            HeroListUI.Instance.ChangeSellAllBtnState(true);
        }
        else
        {
            if (HeroInven.Instance.SellHeroUidList.Count >= 1)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SellAllHero"), this.gameObject, "SellHeroEnsure", InGameMessageTable.GetPropertyFromLanguage("SkillResetOk"));
            }
        }
    }

    public void SellHeroEnsure()
    {
        Send_C2S_Hero_Sell(0, true);
    }

    /// <summary>
    /// Leaves select mode by cancelling each card's selection and restoring the sell button and the
    /// top bar.
    /// </summary>
    public void CancelHeroChoose()
    {
        foreach (HeroCard card in HeroListUI.Instance.SlotList)
        {
            if (card)
            {
                card.CancelSellSelect();
            }
        }

        HeroListUI.Instance.ChangeSellAllBtnState(false);
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUITeam);
    }

    /// <summary>
    /// Sells one hero when isMulti is false and uid is both known and the active hero; otherwise
    /// sells the whole selection, returning without a request when it is empty.
    /// </summary>
    public void Send_C2S_Hero_Sell(int uid, bool isMulti = false)
    {
        if (HeroInven.Instance != null)
        {
            _isUpdate = false;

            CPacket      packet = new CPacket();
            C2S_Hero_Sell protocol;

            protocol = new C2S_Hero_Sell();

            if (!isMulti && HeroInven.Instance.InfoLists.ContainsKey(uid) && HeroInven.Instance.ActiveHero.uid == uid)
            {
                Sell_Hero_Info sellInfo = new Sell_Hero_Info();

                sellInfo.sell_uid = uid;

                Sell_Hero_Info[] singleSellList = { sellInfo };

                protocol.sell_list = singleSellList;
            }
            else
            {
                int value = HeroInven.Instance.SellHeroUidList.Count;

                if (value <= 0)
                {
                    return;
                }

                Sell_Hero_Info[] sellheroinfos = HeroInven.Instance.SellHeroUidList.Values.ToArray();

                protocol.sell_list = sellheroinfos;
            }

            packet.AddBsonPacket<C2S_Hero_Sell>(protocol, PacketType.Hero_Sell);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
    }

    /// <summary>
    /// In select mode the hero inventory and user info are reloaded from the server and a nonzero
    /// result only adds an error box. A single sale with result 0 removes the active hero locally
    /// instead.
    /// </summary>
    public void Recv_S2C_Hero_Sell(CPacket packet)
    {
        S2C_Hero_Sell protocol = packet.GetBsonPacket<S2C_Hero_Sell>();

        if (protocol != null)
        {
            if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroSellAllReady)
            {
                HeroInven.Instance.Send_C2S_Hero_Inven(true);
                UserInfo.Instance.SendUserInfo(false);

                if (protocol.result != 0)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Sell_NotForSale"));
                }

                return;
            }

            int value = 0;
            HeroInfo info = HeroInven.Instance.ActiveHero;

            if (protocol.result == value && info != null)
            {
                HeroInven.Instance.InfoLists.Remove(info.uid);
                HeroInven.Instance.ActiveHero = null;
                HeroListUI.Instance.RemoveHeroCard(info.uid);
                HeroListUI.Instance._recoveryHeroCount--;
                UserInfo.Instance.SendUserInfo(false);

                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Sell_Success"));
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Sell_NotForSale"));
            }
        }

        // Apart from the select-mode path, which returned above, each reply ends by switching the
        // hero UI back to the team state.
        _isUpdate = true;
        HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kTeam);
    }
	////////////////// hero resolve //////////////////////////
	public void Send_Hero_Resolve(bool bMult = false)
	{
		// The multi path sends the uid keys of SellHeroUidList; the single path sends the active
		// hero.
		CPacket          packet = new CPacket();
		C2S_Hero_Resolve protocol = new C2S_Hero_Resolve();
		int[] hero_uids = null;
		if (bMult)
		{
			hero_uids = HeroInven.Instance.SellHeroUidList.Keys.ToArray();
		}
		else
		{
			hero_uids = new int[1];
			hero_uids[0] = HeroInven.Instance.ActiveHero.uid;
		}

		protocol.hero_uid = hero_uids;
		packet.AddBsonPacket<C2S_Hero_Resolve>(protocol, PacketType.Hero_Resolve);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	/// <summary>
	/// Mirrors Recv_S2C_Hero_Sell: in select mode the inventories are reloaded; for a single
	/// resolve with result 0 the hero's four equipped items are removed and its fragments are added
	/// to the held stacks before the hero is dropped from the inventory and the list.
	/// </summary>
	public void Recv_S2C_Hero_Resolve(CPacket packet)
	{
		S2C_Hero_Resolve protocol = packet.GetBsonPacket<S2C_Hero_Resolve>();

	    if (protocol != null)
	    {
            if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroSellAllReady)
            {
                ItemInven.Instance.Send_C2S_Item_Inven(true);
                HeroInven.Instance.Send_C2S_Hero_Inven(true);
                UserInfo.Instance.SendUserInfo(false);
                return;
            }
                
	        HeroInfo info = HeroInven.Instance.ActiveHero;
            if (protocol.result == 0)
            {
				int[] itemids = new int[4];
				itemids[0] = info.weapon_id;
				itemids[1] = info.armor_id;
				itemids[2] = info.accessory_id;
				itemids[3] = info.attribute_id;

				for(int i = 0; i<itemids.Length; i++)
				{
					if(itemids[i]>0)
					{
						ItemInven.Instance.RemoveItem(itemids[i]);
					}
				}
			
				// Fragment counts are added locally only when the item is already held; e.g.
				// holding fragment 1 but not fragment 2 adds ResolvefragmentCount1 and then
				// reloads the whole item inventory.
				ItemInfo frgmIteminfo = ItemInven.Instance.GetItem(info.tableData.ResolvefragmentID1);
				if(frgmIteminfo != null)
				{
					frgmIteminfo.stack_count += info.tableData.ResolvefragmentCount1;
					//Resolvefragment item 2
					frgmIteminfo = ItemInven.Instance.GetItem(info.tableData.ResolvefragmentID2);
					if(frgmIteminfo != null)
					{
						frgmIteminfo.stack_count += info.tableData.ResolvefragmentCount2;
					}
					else
					{
						ItemInven.Instance.Send_C2S_Item_Inven(true);
					}
				}
				else
				{
					ItemInven.Instance.Send_C2S_Item_Inven(true);
				}
				HeroInven.Instance.InfoLists.Remove(info.uid);
				HeroInven.Instance.ActiveHero = null;
				HeroListUI.Instance.RemoveHeroCard(info.uid);
				HeroListUI.Instance._recoveryHeroCount--;
				
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroResolveSuccess"));
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroResolveDefeat"));
			}
        }

        _isUpdate = true;
        HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kTeam);
    }

	///////////////// hero resolve end/////////////////////////
    private void AfterRecvData()
    {
        // Party flags are applied before the list and the slots are redrawn.
        UpdateHeroParty();
		if (HeroListUI.Instance != null)
		{
			HeroListUI.Instance.UpdateSlotList();
		}
		else if (HeroUIManager.Instance != null)
		{
			HeroUIStateBase ui = HeroUIManager.Instance.GetState(HeroUIConst.StateType.kList);
			if (ui != null)
			{
				((HeroListUI)ui).UpdateSlotList();
			}
		}
		// Only the team view is redrawn here; placement replies also call AfterRecvDataForPlace.
		if (_placementStatus == HeroInven.PlacementEnum.kNone || _placementStatus == HeroInven.PlacementEnum.kCastle)
		{
	    	UpdateHeroSlot();
		}
        
        HeroInven.Instance.UpdateTownHeroList();
    }
    
    /// <summary>
    /// Toggle handlers also run when a toggle turns off, so the request goes out only for the
    /// toggle that is now on.
    /// </summary>
    public void OnClickTeam1()
    {
        if (isHeroSellReadyState())
        {
            return;
        }
        else
        {
            if (_tabTeams[0].value)
                Send_C2S_Hero_Team_Select(0);
        }
    }
    
    public void OnClickTeam2()
    {
    }
    
    public void OnClickTeam3()
    {
    }

    /// <summary>
    /// Both sort toggles share _tabSortFirst, so only the very first activation of either one is
    /// skipped.
    /// </summary>
    public void OnClickSortRank()
    {
        if (_tabSorts[0].value)
        {
            if (!_tabSortFirst)
            {
                HeroListUI.Instance.UpdateSlotList();
            }
            else
            {
                _tabSortFirst = false;
            }
        }
    }
    
    public void OnClickSortLevel()
    {
        if (_tabSorts[1].value)
        {
            if (!_tabSortFirst)
            {
                HeroListUI.Instance.UpdateSlotList();
            }
            else
            {
                _tabSortFirst = false;
            }
        }
    }

    /// <summary>
    /// The tab index is 0-based, while the team number outside is 1-based. SetSelectTeam ignores
    /// values outside 1 to MaxTeamNum.
    /// </summary>
    public int GetSelectTeam()
    {
        return _tabTeamStatus + 1;
    }

    public void SetSelectTeam(int team)
    {
        if (0 < team && team <= Table<GlobalTableData>.GetProperty("MaxTeamNum").Note)
        {
            _tabTeamStatus = team - 1;
        }
    }
    
    /// <summary>
    /// Asks the picture book for its hero info when that screen exists.
    /// </summary>
    public void OnClickPictureBook()
    {
		if (PictureBookUI.Instance != null)
		{
			PictureBookUI.Instance.Send_C2S_Book_Hero_Info();
		}
    }
    
    /// <summary>
    /// The shop is gated by the quest id in MallButton_Disable: if the user has no info for that
    /// quest and the quest table knows it, an unlock message names it and the shop stays closed; if
    /// the table has no such quest the shop opens.
    /// </summary>
    public void OnClickShopButton()
    {
        if (isHeroSellReadyState())
        {
            return;
        }

        QuestInfo btnMallDisable = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
        if (btnMallDisable == null)
        {
            QuestTableData tableData = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
            if (tableData != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), tableData.name));
                return;
            }
        }
		if (ShopUI.Instance != null)
      		ShopUI.Instance.Send_ShopUI(true);
    }

    /// <summary>
    /// StartSelectBuilding and OnClickPlaceMessage index these tabs by PlacementEnum minus one; the
    /// building handlers below read fixed indices 0 to 5.
    /// </summary>
    public UIToggle[] _tabPlacements;
    /// <summary>
    /// kNone until a tab has been chosen; Show then falls back to the castle.
    /// </summary>
    private HeroInven.PlacementEnum _placementStatus = HeroInven.PlacementEnum.kNone;
	public HeroInven.PlacementEnum PlacementStatus { get {return _placementStatus;} }

	/// <summary>
	/// Town object type whose locks JudgeTownGrade and JudgeTownGradeTag check; each building tab
	/// handler sets it.
	/// </summary>
	public TownObjectTypeEnum  objectType = TownObjectTypeEnum.kCastle;

    /// <summary>
    /// objectType changes even in select mode, but the early return then skips the redraw and the
    /// lock refresh. The other building handlers follow the same pattern with their own tab index
    /// and type.
    /// </summary>
    public void OnClickSmith()
    {
        objectType = TownObjectTypeEnum.kForge;
        if (isHeroSellReadyState())
        {
            return;
        }
        else
        {
            if (_tabPlacements[0].value)
            {
                _placementStatus = HeroInven.PlacementEnum.kSmith;
                UpdateHeroSlot(_placementStatus);
            }
        }
		JudgeTownGradeTag();
    }
    
    public void OnClickLeather()
    {
        objectType = TownObjectTypeEnum.kSkin;
        if (isHeroSellReadyState())
        {
            return;
        }
        else
        {
            if (_tabPlacements[1].value)
            {
                _placementStatus = HeroInven.PlacementEnum.kLeather;
                UpdateHeroSlot(_placementStatus);
            }
        }
		JudgeTownGradeTag();
    }
    
    public void OnClickMine()
    {
        objectType = TownObjectTypeEnum.kMine;
        if (isHeroSellReadyState())
        {
            return;
        }
        else
        {
            if (_tabPlacements[2].value)
            {
                _placementStatus = HeroInven.PlacementEnum.kMine;
                UpdateHeroSlot(_placementStatus);
            }
        }
		JudgeTownGradeTag();
    }
    
    public void OnClickAttribute()
    {
        objectType = TownObjectTypeEnum.kTree;
        if (isHeroSellReadyState())
        {
            return;
        }
        else
        {
            if (_tabPlacements[3].value)
            {
                _placementStatus = HeroInven.PlacementEnum.kAttribute;
                UpdateHeroSlot(_placementStatus);
            }
        }
		JudgeTownGradeTag();
    }
    
    public void OnClickElixir()
    {
        objectType = TownObjectTypeEnum.kMagic;
        if (isHeroSellReadyState())
        {
            return;
        }
        else
        {
            if (_tabPlacements[4].value)
            {
                _placementStatus = HeroInven.PlacementEnum.kElixir;
                UpdateHeroSlot(_placementStatus);
            }
        }
		JudgeTownGradeTag();
    }
    
    /// <summary>
    /// The castle tab shows the team view, so it hands over to StartSelectTeam instead of a
    /// building redraw.
    /// </summary>
    public void OnClickCastle()
    {
        objectType = TownObjectTypeEnum.kCastle;
        if (isHeroSellReadyState())
        {
            return;
        }
        else
        {
            if (_tabPlacements[5].value)
            {
                _placementStatus = HeroInven.PlacementEnum.kCastle;

				StartSelectTeam();
            }
        }
		JudgeTownGradeTag();
    }

	public void OnClickPlaceMessage(HeroInven.PlacementEnum place)
	{
		// Turning the tab on runs its click handler, which switches the view to that building.
		if(place != HeroInven.PlacementEnum.kNone && place != HeroInven.PlacementEnum.kMax)
			_tabPlacements[(int)(place - 1)].value = true;
	}


//    요청하기전에 가지고 있던 uid(_currentPlaceHeros)를 복사(_currentPlaceHerosCopy) 해놓는다.
	public void OnPlaceHero(HeroInfo aHero)
	{
		// With both building slots filled, the two place arrows are shown in place of team arrows
		// 1 and 2 and the hero waits for OnClickPlaceHero; otherwise it goes into the first empty
		// slot and is sent at once, e.g. hero 12 turns [0,7] into [12,7] and [7,0] into [7,12].
		if (aHero != null && HeroInven.Instance != null)
		{
			_requestPlaceHeroUid  = aHero.uid;
			_currentPlaceHeros    = HeroInven.Instance.GetPlaceHerosFromType(_placementStatus);
			_currentPlaceHerosCopy = new int[_currentPlaceHeros.Length];
			Array.Copy(_currentPlaceHeros, 0, _currentPlaceHerosCopy, 0, _currentPlaceHeros.Length);

			_arrowState = PlaceHeroAdd;

			if (0 < _currentPlaceHerosCopy[0] && 0 < _currentPlaceHerosCopy[1])
			{
				// 모두 차있는 경우
				_arrowPlaceSprites[0].gameObject.SetActive(true);
				_arrowPlaceSprites[1].gameObject.SetActive(true);

				_arrowSprites[1].gameObject.SetActive(false);
				_arrowSprites[2].gameObject.SetActive(false);

			}
			else
			{
				// 둘중 하나라도 비어있으면 무조건 저장한다.
				if (_currentPlaceHerosCopy[0] == 0)
				{
					_currentPlaceHerosCopy[0]  = _requestPlaceHeroUid;
				}
				else if (_currentPlaceHerosCopy[1] == 0)
				{
					_currentPlaceHerosCopy[1]  = _requestPlaceHeroUid;
				}
				
				Send_Hero_Place(_placementStatus, _currentPlaceHerosCopy);
			}

			JudgeTownGrade();
		}
	}
	
	public void OnPlaceLeaveHero(HeroInfo aHero)
	{
		if (aHero != null)
		{
			// Only heroes with a positive building seq can leave; the building type comes from
			// that seq, and castle placement is not handled here.
			if (0 < aHero.uid && 0 < aHero.town_object_seq)
			{
				if (HeroInven.Instance != null)
				{
					_requestPlaceHeroUid  = aHero.uid;
					
					HeroInven.PlacementEnum pType = HeroInven.Instance.GetTypeFromBuildingUid(aHero.town_object_seq);
					if (pType != HeroInven.PlacementEnum.kNone && pType != HeroInven.PlacementEnum.kMax && pType != HeroInven.PlacementEnum.kCastle)
					{
						_currentPlaceHeros     = HeroInven.Instance.GetPlaceHerosFromType(pType);
						_currentPlaceHerosCopy = new int[_currentPlaceHeros.Length];
						Array.Copy(_currentPlaceHeros, 0, _currentPlaceHerosCopy, 0, _currentPlaceHeros.Length);
						
						for (int i=0; i < _currentPlaceHerosCopy.Length; i++)
						{
							if (_currentPlaceHerosCopy[i] == _requestPlaceHeroUid)
							{
								_currentPlaceHerosCopy[i] = 0;
								_arrowState = PlaceHeroRemove;
								
								// The request goes to the hero's own building type, which need not
								// be the shown one.
								Send_Hero_Place(pType, _currentPlaceHerosCopy);
								break;
							}
						}
					}
				}
			}
		}
	}
	// 화살표로 클릭하면...
	private void OnClickPlaceHero(int arrow)
	{
		// Writes the hero into the chosen slot, replacing its occupant, and sends the result.
		if (_arrowState == PlaceHeroAdd)
		{
			_currentPlaceHerosCopy[arrow] = _requestPlaceHeroUid;
			Send_Hero_Place(_placementStatus, _currentPlaceHerosCopy);
			
			// Send Request
			// Response receive the _placestatus update UI
		}
	}
	// paceType =[우리가 조정한 값], 우리가 정한 값
    public void Send_Hero_Place(HeroInven.PlacementEnum placeType, int[] heroUids)
    {
        // _requestPlaceType remembers the target building so the reply stores its slots under that
        // type.
        _isUpdate = false;
        _requestPlaceType = placeType;

        CPacket    packet = new CPacket();
        C2S_Hero_Place protocol;

        protocol = new C2S_Hero_Place();
        // The server addresses the building by its uid, looked up from the type.
        protocol.town_object_uid = HeroInven.Instance.GetBuildingUidFromType(placeType);
        protocol.hero_uids   = heroUids;

        packet.AddBsonPacket<C2S_Hero_Place>(protocol, PacketType.Hero_Place);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

	/// <summary>
	/// On result 0 each changed slot is applied: the hero that left gets town_object_seq 0 and the
	/// hero that arrived gets the uid of the shown building. E.g. before [7,0] and after [7,12]:
	/// only slot 1 differs, so hero 12 gets the building uid and the slots are stored under
	/// _requestPlaceType.
	/// </summary>
	public void Recv_S2C_Hero_Place(CPacket packet)
	{
		S2C_Hero_Place protocol = packet.GetBsonPacket<S2C_Hero_Place>();
	    HeroInfo bef = null;

		if (protocol != null && protocol.result == 0)
		{
			for (int i=0; i < _currentPlaceHeros.Length; i++)
			{
				if (_currentPlaceHeros[i] != _currentPlaceHerosCopy[i])
				{
					if (0 < _currentPlaceHeros[i])
					{
						bef = HeroInven.Instance.GetHeroInfo(_currentPlaceHeros[i]);
						if (bef != null)
							bef.town_object_seq = 0;
					}
					
					if (0 < _currentPlaceHerosCopy[i])
					{
						bef = HeroInven.Instance.GetHeroInfo(_currentPlaceHerosCopy[i]);
						if (bef != null)
							bef.town_object_seq = HeroInven.Instance.GetBuildingUidFromType(_placementStatus);
					}
					
	                HeroInven.Instance.SetPlaceHero(_requestPlaceType, _currentPlaceHerosCopy);
					HeroInven.Instance.UpdateTownHeroList();
				}
			}
		}
		
		// The redraw runs whatever the result, so a refused request redraws the unchanged data.
		_isUpdate = true;
	    AfterRecvData();
	    AfterRecvDataForPlace();

	    // bef is set only when a changed slot held a hero, so fetters are recalculated only after
	    // an actual move.
	    if (bef != null)
	    {
			CalculateFetter(HeroInven.Instance.ActiveHero);
	    }

		// For tutorial
		if (TutorialUI.Instance != null)
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kHeroUI, HeroUIManager.Instance.gameObject);
	}
	
	/// <summary>
	/// Refreshes the list and the building slots after a placement reply.
	/// </summary>
	private void AfterRecvDataForPlace()
	{
		HeroListUI.Instance.UpdateSlotList();
		UpdateHeroSlot(_placementStatus);
	}

	public void StartSelectBuilding(HeroInven.PlacementEnum placeType)
	{
		// A type that differs from the shown one is selected through its tab toggle after the end
		// of the frame, which runs the tab handler; the same type is redrawn directly, through
		// StartSelectTeam for the castle.
		if (placeType != HeroInven.PlacementEnum.kNone && placeType != HeroInven.PlacementEnum.kMax && _tabPlacements[(int)(placeType-1)] != null)
		{
			if (_placementStatus != placeType)
			{
				// Stopping by name drops a pending selection, so only the latest type is applied.
				StopCoroutine("WaitSelectBuilding");
				StartCoroutine("WaitSelectBuilding", placeType);
			}
			else
			{
				if (placeType == HeroInven.PlacementEnum.kCastle)
				{
					StartSelectTeam();
				}
				else
				{
					UpdateHeroSlot(_placementStatus);
				}
			}
		}
		else
		{
			Debug.Log("Invaild place type or missing tab objects");
		}
	}

	/// <summary>
	/// Turns the tab on after the end of the frame.
	/// </summary>
	private IEnumerator WaitSelectBuilding(HeroInven.PlacementEnum placeType)
	{
		yield return new WaitForEndOfFrame();
		_tabPlacements[(int)(placeType-1)].value = true;

		yield break;
	}

	// Update your hero list
	public void UpdateHeroSlot(HeroInven.PlacementEnum placeType)
	{
		// Ignores kNone, kMax and the castle, whose team view is drawn by UpdateHeroSlot().
		// Fighting strength sums over the building's heroes the same way as for a team.
		int fightRatio = 0;
		if (placeType != HeroInven.PlacementEnum.kNone && placeType != HeroInven.PlacementEnum.kMax && placeType != HeroInven.PlacementEnum.kCastle && HeroInven.Instance != null)
		{
			MemberClear();
			ShowPlaceHero();
			
			int[] heroUids = HeroInven.Instance.GetPlaceHerosFromType(placeType);
			HeroInfo tempHero;
			for (int i=0; i < heroUids.Length; i++)
			{
				tempHero = null;
				if (0 < heroUids[i] && HeroInven.Instance.GetHeroInfo(heroUids[i], out tempHero))
				{
					HeroBG.Instance.LoadPlaceHeroCharacter(tempHero.tableData.DataCode, i);
					UpdatePlaceHeroSlotTitle(tempHero.hero_table_id, tempHero.level, i);
					fightRatio += HeroUIDataManager.Instance.GetHeroFightRatio(tempHero);
				}
				else
				{
					HeroBG.Instance.DeletePlaceCharacter(i);
					UpdatePlaceHeroSlotTitle(0, 0, i);
				}
			}

			_txtFightRatio.text = InGameMessageTable.GetPropertyFromLanguage("FightRatio") + fightRatio.ToString();
			_txtFightRatioPlus.text = "+" + HeroUIDataManager.Instance.GetHeroFightRatioPlus(fightRatio).ToString() + "%";

			// The bonus icon shows the building's sprite from
			// transferPlacementEnumToTownObjectTypeEnum.
			_txtFightRatioPlus.transform.Find("icon").GetComponent<UISprite>().spriteName = transferPlacementEnumToTownObjectTypeEnum(placeType);


			// In recovery mode the list is left alone, as Show calls HeroListUI.Show itself
			// afterwards.
			if (_isRecoveryShow == false)
				HeroListUI.Instance.UpdateSlotList();
		}
	}

	/// <summary>
	/// Maps a placement to the icon sprite name; kNone, kMax and any other value give an empty
	/// string.
	/// </summary>
	private string transferPlacementEnumToTownObjectTypeEnum(HeroInven.PlacementEnum placeEnum)
	{
		if (placeEnum == HeroInven.PlacementEnum.kCastle)
		{
			return "Gold";
		}
		if (placeEnum == HeroInven.PlacementEnum.kAttribute)
		{
			return "plunder_gold_06";
		}
		if (placeEnum == HeroInven.PlacementEnum.kLeather)
		{
			return "plunder_gold_03";
		}
		if (placeEnum == HeroInven.PlacementEnum.kMine)
		{
			return "plunder_gold_05";
		}
		if (placeEnum == HeroInven.PlacementEnum.kSmith)
		{
			return "plunder_gold_02";
		}
		if (placeEnum == HeroInven.PlacementEnum.kElixir)
		{
			return "plunder_gold_04";
		}

		return string.Empty;
	}

	/// <summary>
	/// On the first call the two title widgets are created under their positions from the prefab;
	/// without a prefab or positions the call returns. A null position leaves its title null, and
	/// that slot is skipped afterwards.
	/// </summary>
	private void UpdatePlaceHeroSlotTitle(int id, int level, int member)
	{
		if (_placeHeroSlotTitles == null)
		{
			if (_heroSlotTitlePrefab != null && _placeHeroSlotTitlePositions != null)
			{
				GameObject slotTitle = null;
				_placeHeroSlotTitles = new HeroBG_Slot[MAX_HERO_PLACE];
				for (int i=0; i < MAX_HERO_PLACE; i++)
				{
					if (_placeHeroSlotTitlePositions[i] != null)
					{
						slotTitle = NGUITools.AddChild(_placeHeroSlotTitlePositions[i], _heroSlotTitlePrefab);
						if (slotTitle != null)
						{
							_placeHeroSlotTitles[i] = slotTitle.GetComponent<HeroBG_Slot>();
						}
					}
				}
			}
			else
			{
				return;
			}
		}

		if (0 < id && 0 < level)
		{
			if (_placeHeroSlotTitles[member] != null && 0 <= member && member < MAX_HERO_PLACE)
			{
				_placeHeroSlotTitles[member].gameObject.SetActive(true);
				// Rank icon~
				_placeHeroSlotTitles[member].SetHeroSlot(id, level);
			}
		}
		else
		{
			if (_placeHeroSlotTitles[member] != null && 0 <= member && member < MAX_HERO_PLACE)
			{
				_placeHeroSlotTitles[member].gameObject.SetActive(false);
				_placeHeroSlotTitles[member].EmptyHeroSlot();
			}
		}
	}


	/// <summary>
	/// Picks which team tab to turn on for the castle view; that toggle's handler then sends the
	/// selection. With the team 1 tab off, it uses the server's selected party when it equals the
	/// shown tab or the content is hero or placement, otherwise the shown tab. In castle placement
	/// content it switches to the server's party when its tab is off; if the shown tab is already
	/// on, the selection is sent directly.
	/// </summary>
	public void StartSelectTeam()
	{
		if (HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null)
		{
			int crntTeamNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
			if (!_tabTeams[0].value) 
			{
				if (crntTeamNum == _tabTeamStatus || HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kPlaceHeroCastle || HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kPlaceHeroObject || HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kHero)
				{
					StopCoroutine("WaitSelectTeam");
					StartCoroutine("WaitSelectTeam", crntTeamNum);
				}
				else
				{
					StopCoroutine("WaitSelectTeam");
					StartCoroutine("WaitSelectTeam", _tabTeamStatus);
				}
			}
			else if (HeroUIManager.Instance._contentType == HeroUIConst.ContentType.kPlaceHeroCastle && !_tabTeams[crntTeamNum].value)
			{
				StopCoroutine("WaitSelectTeam");
				StartCoroutine("WaitSelectTeam", crntTeamNum);
			}
			
			else if (!_tabTeams[_tabTeamStatus].value)
			{
				StopCoroutine("WaitSelectTeam");
				StartCoroutine("WaitSelectTeam", _tabTeamStatus);
			}
			else
			{
				Send_C2S_Hero_Team_Select(_tabTeamStatus);
			}
		}
		else
		{
			Debug.Log("Invaild place type or missing tab objects");
		}
	}

	/// <summary>
	/// Shows the team tab table, waits for the end of the frame, turns the requested tab on and
	/// then hides all team tab objects.
	/// </summary>
	private IEnumerator WaitSelectTeam(int teamNum)
	{
		if(_teamAndPlaceObjs != null && 0 < _teamAndPlaceObjs.Length && _teamAndPlaceObjs[0] != null && !_teamAndPlaceObjs[0].gameObject.activeSelf)
		{
			_teamAndPlaceObjs[0].gameObject.SetActive(true);
		}
		
		yield return new WaitForEndOfFrame();
		_tabTeams[teamNum].value = true;

		for(var i = 0; i < _tabTeams.Length; i++)
		{
			_tabTeams[i].gameObject.SetActive(false);
		}

		yield break;
	}

	/// <summary>
	/// Switches the background and titles to the two building slots and hides the team tab table.
	/// </summary>
	public void ShowPlaceHero()
	{
		_teamAndPlaceObjs[0].gameObject.SetActive(false);

		for (int j=0; j < _heroSlotTitlePositions.Length; j++)
		{
			_heroSlotTitlePositions[j].gameObject.SetActive(false);
		}
		for (int j=0; j < _placeHeroSlotTitlePositions.Length; j++)
		{
			_placeHeroSlotTitlePositions[j].gameObject.SetActive(true);
		}
		HeroBG.Instance.ShowPlaceCharacter();
		HeroBG.Instance.HideTeamCharacter();
	}
	
	/// <summary>
	/// Reverse of ShowPlaceHero: team titles and characters on, building ones off.
	/// </summary>
	public void ShowTeamHero()
	{
		_teamAndPlaceObjs[0].gameObject.SetActive(true);
		for (int j=0; j < _heroSlotTitlePositions.Length; j++)
		{
			_heroSlotTitlePositions[j].gameObject.SetActive(true);
		}
		for (int j=0; j < _placeHeroSlotTitlePositions.Length; j++)
		{
			_placeHeroSlotTitlePositions[j].gameObject.SetActive(false);
		}
		
		HeroBG.Instance.ShowTeamCharacter();
		HeroBG.Instance.HidePlaceCharacter();
	}

	/// <summary>
	/// Returns the sprite name of the building's tab; the tab array must hold exactly six entries
	/// and the type must lie strictly between kNone and kMax, otherwise an empty string comes back.
	/// </summary>
	public string GetBuidlingImgStrFromType(HeroInven.PlacementEnum buildingType)
	{
		string spriteStr = string.Empty;
		if (_tabPlacements != null && _tabPlacements.Length == 6 && buildingType != HeroInven.PlacementEnum.kNone && buildingType != HeroInven.PlacementEnum.kMax && _tabPlacements[(int)(buildingType-1)] != null)
		{
			UISprite sprite = _tabPlacements[(int)(buildingType-1)].GetComponent<UISprite>();
			if (sprite != null)
			{
				spriteStr = sprite.spriteName;
			}
		}
		return spriteStr;
	}

	/// <summary>
	/// Also reloads the item inventory along with the picture book info.
	/// </summary>
	public void OnClickPictureButtonTeam()
	{
		if (PictureBookUI.Instance != null)
		{
			PictureBookUI.Instance.Send_C2S_Book_Hero_Info();
			ItemInven.Instance.Send_C2S_Item_Inven(true);
		}
	}

    /// <summary>
    /// Below the StarArrayLevel account level only a tip naming that level is shown; otherwise this
    /// screen and the list are hidden before the star array opens.
    /// </summary>
    public void OnClickStarArray()
    {
        if (GlobalTable.GetNote("StarArrayLevel")> UserInfo.Instance.UserInfoData.accountInfo.level)
		{
			string tipMessage= string.Format(InGameMessageTable.GetPropertyFromLanguage("StarArrayLevelTip"), GlobalTable.GetNote("StarArrayLevel"));
	        MessageBoxUI.Instance.PushMessageBox(tipMessage);
		}
		else
		{
			if (TopInfoUI.Instance != null && TownInfo.Instance != null && Instance != null && HeroListUI.Instance != null)
			{
				Instance.Hide();
				HeroListUI.Instance.Hide();
			}
	        HeroStarArray.Instance.Show();
		}
    }
}
