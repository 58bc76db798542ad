/*
 * Shows one of several leaderboards in pages of fifty rows, with the player's own row under them.
 * Show or a tab click resets paging and, after a short delay, PvpTeamRankList_Send asks for ranks
 * 1 to 50 for the current _state. FightRankList_Recv parses the reply by that same _state, and
 * GetRankListRecv fills the pooled slots and refreshes the player's row through
 * SetTeamRankListMyRank. Update watches the scroll camera and asks for the next or previous fifty
 * ranks when the view passes a threshold. _isWaitList blocks further requests until a reply
 * arrives, and myRank, myPoint, myLevel and serverFight carry the player's figures between replies
 * and the row refresh.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FightRankUI : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake, so a second instance never becomes Instance.
    /// </summary>
    public static FightRankUI Instance = null;
    /// <summary>
    /// Both the number of pooled slots and the page size; Update moves the requested range forward
    /// or back by this amount.
    /// </summary>
    public readonly int kMaxRankSlot = 50;
    /// <summary>
    /// Camera height above which Update asks for the previous page.
    /// </summary>
    public readonly int kSlotHeight = 110;

    private List<FightRankSlotUI> _rankSlotList = new List<FightRankSlotUI>();
    public FIGHTRANKSTATE _state = FIGHTRANKSTATE.HERO;

    public FightRankSlotUI _rankMySlotUI;
    public GameObject _pvpTeamRankListObj;
    public UIGrid _rankGrid;
    public UILabel[] _staticLabel;
    public string[] text;
    public UIDraggableCamera _fightRankDraggableCamera;

    /// <summary>
    /// Rank of the first entry on the shown page, 1-based. GetRankListRecv takes it from the first
    /// entry of each non-empty reply, and Update pages from it.
    /// </summary>
    private int _currentStartRankIndex = 1;
    /// <summary>
    /// Number of entries on the shown page; slots at or past this index are hidden.
    /// </summary>
    private int _currentRankSize = _MaxRankSlot;
    private const int _MaxRankSlot = 50;

    private Rank_Info _myRankInfo;
    /// <summary>
    /// 0 means not ranked, as the server sends it in cur_rank; rankPlacing then shows the number
    /// label rather than a medal.
    /// </summary>
    private int myRank = 0;
    private int myPoint = 0;
    /// <summary>
    /// Stays 0 until a non-empty page arrives, so the award icon stays hidden until then.
    /// GetRankListRecv sets it to 1 when the player is not on the page.
    /// </summary>
    private int myLevel = 0;
    /// <summary>
    /// Power total from the hero, group and defense replies, shown as the player's point in those
    /// tabs.
    /// </summary>
    private int serverFight = 0;

    private S2C_FightHeroRankList _heroRankListData = new S2C_FightHeroRankList();
    private S2C_FightGroupRankList _groupRankListData = new S2C_FightGroupRankList();
    private S2C_FightDefenseRankList _defenseRankListData = new S2C_FightDefenseRankList();
    private S2C_ChallengeRankList _challengeRankListData = new S2C_ChallengeRankList();

    /// <summary>
    /// Makes the slot pool get built on the first Show only.
    /// </summary>
    private bool _bFirst = true;

    /// <summary>
    /// True from a request until its reply is handled; Update sends no page request while it is
    /// set.
    /// </summary>
    private bool _isWaitList = false;
    /// <summary>
    /// Values index text and _staticLabel, so their order must match the seven keys set in Awake.
    /// OnClickRank reads them from button names.
    /// </summary>
    public enum FIGHTRANKSTATE
    {
        NONE = -1,
        HERO = 0,
        GROUP,
        DEFENSE,
        TEAM,
        SCUFFLE,             //格斗
        PLUNDER,
        CHALLENGE
    }

    void Awake()
    {
        // The handlers are registered once, by the first instance, and they call back into it.
        if (Instance == null)
        {
            // These packet types share one handler, which picks the parser by _state, not by
            // packet type.
            PacketManager.Instance.AddPacket(PacketType.Hero_Rank_Fight, FightRankList_Recv);
            PacketManager.Instance.AddPacket(PacketType.Hero_Rank_Team, FightRankList_Recv);
            PacketManager.Instance.AddPacket(PacketType.Hero_Rank_Defense, FightRankList_Recv);
            PacketManager.Instance.AddPacket(PacketType.Challenge_Rank, FightRankList_Recv);
            Instance = this;
        }
        _state = FIGHTRANKSTATE.HERO;

        // Keys are in FIGHTRANKSTATE order; RefreshMyRankInfo indexes this array with (int)_state,
        // and each _staticLabel entry takes the key with the same index.
        text = new string[] { "Ranking_HeroFightingTag", "Ranking_TeamFightingTag", "Ranking_DefenseFightingTag", 
            "Ranking_PvpTeamTag", "Ranking_PvpArenaTag", "Ranking_TownBattleTag", "Challenge_AttackPointTag" };
        for (int i = 0; i < _staticLabel.Length; ++i)
        {
            if (_staticLabel[i])
            {
                _staticLabel[i].text = InGameMessageTable.GetPropertyFromLanguage(text[i]);
            }
        }

        // The panel starts hidden until Show activates it.
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!_isWaitList)
        {
            // Scrolling past the bottom asks for the following page. For example, with start 1 it
            // asks for 51 to 100. The request sets _isWaitList, so it is sent once, not every
            // frame.
            if (_fightRankDraggableCamera.gameObject.transform.localPosition.y < -6700f)
            {// 下傳
                PvpTeamRankList_Send(_currentStartRankIndex + kMaxRankSlot, _currentStartRankIndex + kMaxRankSlot * 2 - 1);
            }
            else if (_fightRankDraggableCamera.gameObject.transform.localPosition.y > kSlotHeight)
            {//上傳
                // For example, with start 51 it asks for 1 to 50. With start 1, sIndex is -49 and
                // nothing is sent.
                int sIndex = _currentStartRankIndex - kMaxRankSlot;
                int eIndex = sIndex + kMaxRankSlot - 1;
                if (eIndex > 0 && sIndex > 0)
                {
                    if (sIndex < 1)
                    {
                        sIndex = 1;
                    }
                    PvpTeamRankList_Send(sIndex, eIndex);
                }
            }
        }
    }

    void ResetTopCamera()
    {
        // The spring is turned off so it does not pull the camera away from the position set
        // below.
        SpringPosition sp = _fightRankDraggableCamera.GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }
        _fightRankDraggableCamera.gameObject.transform.localPosition = new Vector3(_fightRankDraggableCamera.gameObject.transform.localPosition.x, 0, _fightRankDraggableCamera.gameObject.transform.localPosition.z);
    }

    void ResetBottomCamera()
    {
        SpringPosition sp = _fightRankDraggableCamera.GetComponent<SpringPosition>();
        if (sp != null)
        {
            sp.enabled = false;
        }
        // -6600 sits above the -6700 threshold, so Update does not ask for another page at once.
        _fightRankDraggableCamera.gameObject.transform.localPosition = new Vector3(_fightRankDraggableCamera.gameObject.transform.localPosition.x, -6600f, _fightRankDraggableCamera.gameObject.transform.localPosition.z);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // The player's row is refreshed here only when team info is already loaded; otherwise it
        // waits for the first reply.
        if (PvpTeamManager.Instance._pvpTeamInfo != null)
        {
            SetTeamRankListMyRank();
        }

        //Load Rank-------------------------------------------------

        {
            if (_bFirst)
            {
                // Slots are copies of the player's own row object, parented to the grid and hidden
                // until a reply fills them.
                for (int i = 0; i < kMaxRankSlot; i++)
                {
                    GameObject slotObject = NGUITools.AddChild(_rankGrid.gameObject, _rankMySlotUI.gameObject);
                    if (slotObject)
                    {
                        FightRankSlotUI rankslot = slotObject.GetComponent<FightRankSlotUI>();
                        if (rankslot)
                        {
                            rankslot.SetDraggableCamera(_fightRankDraggableCamera);
                            _rankSlotList.Add(rankslot);
                            rankslot.gameObject.SetActive(false);
                        }
                    }
                }
                _bFirst = false;
            }
            // Each Show restarts at rank 1, so the first reply's start (1) is at or above this
            // value and the camera goes to the top.
            _currentStartRankIndex = 1;
            _currentRankSize = _MaxRankSlot;
            // Started by name, so renaming WaitSendTime stops the request without any error.
            StartCoroutine("WaitSendTime");
        }

    }

    private IEnumerator WaitSendTime()
    {
        yield return new WaitForSeconds(0.2f);
        // Always asks for the first page, whatever _currentStartRankIndex holds.
        PvpTeamRankList_Send(1, _MaxRankSlot);
    }

    public void Hide()
    {

        // Deactivating also stops a pending WaitSendTime, so its request is not sent.
        gameObject.SetActive(false);
    }

    public void PvpTeamRankList_Send(int startIdx, int endIndex)
    {
        Debug.Log("send rank list" + startIdx + " " + endIndex);
        // Cleared again in FightRankList_Recv and GetRankListRecv.
        _isWaitList = true;

        CPacket packet = new CPacket();
        switch (_state)
        {
            case FIGHTRANKSTATE.HERO:
                // Only the hero ranking sends the id of the player's strongest hero;
                // getMyHighestHero returns null when no hero has power above zero, and 0 is sent.
                HeroInfo myHighestHero = getMyHighestHero();
                C2S_FightHeroRankList C2S_FightHeroRankList = new C2S_FightHeroRankList();
                C2S_FightHeroRankList.start_rank = startIdx;
                C2S_FightHeroRankList.end_rank = endIndex;
                C2S_FightHeroRankList.hero_id = myHighestHero != null ? myHighestHero.uid : 0;
                packet.AddBsonPacket(C2S_FightHeroRankList, PacketType.Hero_Rank_Fight);
                break;
            case FIGHTRANKSTATE.GROUP:
                C2S_FightGroupRankList C2S_FightGroupRankList = new C2S_FightGroupRankList();
                C2S_FightGroupRankList.start_rank = startIdx;
                C2S_FightGroupRankList.end_rank = endIndex;
                packet.AddBsonPacket(C2S_FightGroupRankList, PacketType.Hero_Rank_Team);
                break;
            case FIGHTRANKSTATE.DEFENSE:
                C2S_FightDefenseRankList C2S_FightDefenseRankList = new C2S_FightDefenseRankList();
                C2S_FightDefenseRankList.start_rank = startIdx;
                C2S_FightDefenseRankList.end_rank = endIndex;
                packet.AddBsonPacket(C2S_FightDefenseRankList, PacketType.Hero_Rank_Defense);
                break;
            case FIGHTRANKSTATE.TEAM:
                C2S_PvpTeamRankList C2S_PvpTeamRankList = new C2S_PvpTeamRankList();
                C2S_PvpTeamRankList.start_rank = startIdx;
                C2S_PvpTeamRankList.end_rank = endIndex;
                packet.AddBsonPacket(C2S_PvpTeamRankList, PacketType.Pvp_Team_Rank_All);
                // Alongside the list, the team tab also asks its manager for the player's team
                // info; the arena and town tabs below do the same.
                PvpTeamManager.Instance.Send_C2S_PvpInfo();
                break;
            case FIGHTRANKSTATE.SCUFFLE:
                C2S_PARankList C2S_PARankList = new C2S_PARankList();
                C2S_PARankList.start_rank = startIdx;
                C2S_PARankList.end_rank = endIndex;
                packet.AddBsonPacket(C2S_PARankList, PacketType.Pvp_Arena_Rank_All);
                PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();
                break;
            case FIGHTRANKSTATE.PLUNDER:
                C2S_Town_Battle_RankList c2sTownBattleRankList = new C2S_Town_Battle_RankList();
                c2sTownBattleRankList.start_rank = startIdx;
                c2sTownBattleRankList.end_rank = endIndex;
                packet.AddBsonPacket(c2sTownBattleRankList, PacketType.Town_Battle_Rank_All);
                if (TownInfo.Instance)
                {
                    TownInfo.Instance.Send_C2S_Town_Battle_Info();
                }
                break;
            case FIGHTRANKSTATE.CHALLENGE:
                C2S_ChallengeRankList c2sChallengeRankList = new C2S_ChallengeRankList();
                c2sChallengeRankList.start_rank = startIdx;
                c2sChallengeRankList.end_rank = endIndex;
                packet.AddBsonPacket(c2sChallengeRankList, PacketType.Challenge_Rank);
                break;
        }
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    void FightRankList_Recv(CPacket packet)
    {
        // unlock UI
        ConnectUI.Instance.Hide();
        _isWaitList = false;
        // Only the hero, group, defense and challenge states are parsed here. For other states
        // this handler only hides the connect UI and clears the wait flag.
        switch (_state)
        {
            case FIGHTRANKSTATE.HERO:
                _heroRankListData = packet.GetBsonPacket<S2C_FightHeroRankList>();
                if (_heroRankListData != null)
                {
                    myRank = _heroRankListData.cur_rank;
                    serverFight = _heroRankListData.fight;
                    GetRankListRecv(_heroRankListData.fight_hero_rank_list);
                }
                break;
            case FIGHTRANKSTATE.GROUP:
                _groupRankListData = packet.GetBsonPacket<S2C_FightGroupRankList>();
                if (_groupRankListData != null)
                {
                    myRank = _groupRankListData.cur_rank;
                    serverFight = _groupRankListData.fight;
                    GetRankListRecv(_groupRankListData.fight_group_rank_list);
                }
                break;
            case FIGHTRANKSTATE.DEFENSE:
                _defenseRankListData = packet.GetBsonPacket<S2C_FightDefenseRankList>();
                if (_defenseRankListData != null)
                {
                    myRank = _defenseRankListData.cur_rank;
                    serverFight = _defenseRankListData.fight;
                    GetRankListRecv(_defenseRankListData.fight_defense_rank_list);
                }
                break;
            case FIGHTRANKSTATE.CHALLENGE:
                _challengeRankListData = packet.GetBsonPacket<S2C_ChallengeRankList>();
                if (_challengeRankListData != null)
                {
                    myRank = _challengeRankListData.cur_rank;
                    GetRankListRecv(_challengeRankListData.challenge_rank_list);
                }
                break;
        }
    }

    public void GetRankListRecv(Rank_Info[] rankList)
    {
        if (rankList != null)
        {
            if (rankList.Length > 0)
            {
                // Kept so the camera can be placed by the direction of the page change.
                int prevStartRank = _currentStartRankIndex;
                _currentStartRankIndex = rankList[0].rank;
                _currentRankSize = rankList.Length;
                _myRankInfo = null;
                // Entries past the slot count are not shown.
                for (int i = 0; i < _rankSlotList.Count; ++i)
                {
                    if (i >= _currentRankSize)
                    {
                        _rankSlotList[i].gameObject.SetActive(false);
                        continue;
                    }
                    _rankSlotList[i].SetPvpTeamRankSlot(rankList[i]);
                    _rankSlotList[i].gameObject.SetActive(true);
                    // The player's entry is found by nickname, so its point and level are only
                    // known when the player is on the shown page.
                    if (rankList[i].nickname ==
                        UserInfo.Instance.UserInfoData.nickname)
                    {
                        _myRankInfo = rankList[i];
                        myPoint = _myRankInfo.point;
                        myLevel = _myRankInfo.level;
                    }
                }
                _rankGrid.Reposition();
                if (_myRankInfo == null)
                {
                    myPoint = 0;
                    myLevel = 1;
                }
                SetTeamRankListMyRank();
                // Moving forward or reloading shows the top of the page; moving back, for example
                // from start 51 to 1, shows its bottom, so scrolling up continues from the end of
                // the page before.
                if (_currentStartRankIndex >= prevStartRank)
                {
                    ResetTopCamera();
                }
                else
                {
                    ResetBottomCamera();
                }
            }
            else if (_fightRankDraggableCamera.gameObject.transform.localPosition.y < -6700f)
            {
                // An empty page after a scroll past the last page keeps the shown page and moves
                // the view back inside the threshold; the start index is left unchanged.
                ResetBottomCamera();
            }
            else
            {
                // Any other empty page hides every slot but leaves the start index unchanged.
                for (int i = 0; i < _rankSlotList.Count; ++i)
                {
                    if (_rankSlotList[i])
                    {
                        _rankSlotList[i].gameObject.SetActive(false);
                    }

                }
                if (_state == FIGHTRANKSTATE.CHALLENGE)
                {
                    initMyChallengeInfo();
                }

            }
        }
        // Also cleared when rankList is null.
        _isWaitList = false;
    }

    /** 排行榜  全部 */
    public void OnClickAllRank()
    {
        // The start index is not reset, and the first page is asked for at once rather than after
        // the coroutine delay.
        _state = FIGHTRANKSTATE.HERO;

        PvpTeamRankList_Send(1, kMaxRankSlot);
        PvpTeamInfoUI.Instance.UpdateInfo();
    }

    public void OnClickRank(GameObject go)
    {
        // The button's object name must be the number of a state; for example "3" selects TEAM. A
        // name that is not a number throws.
        FIGHTRANKSTATE chooseState = (FIGHTRANKSTATE)(int.Parse(go.name));
        if (_state != chooseState)
        {
            _state = chooseState;
        }
        else
        {
            // Clicking the current tab sends nothing.
            return;
        }
        // Cleared so the old tab's rank is not shown until the new reply sets cur_rank.
        myRank = 0;
        RefreshRankUI();
    }

    private void RefreshRankUI()
    {
        _currentStartRankIndex = 1;
        _currentRankSize = _MaxRankSlot;
        StartCoroutine("WaitSendTime");
    }


    /** 更新排行 我的排名 */
    public void SetTeamRankListMyRank()
    {
        rankPlacing();
        _rankMySlotUI._label_NickName.text = string.Format("{0}", UserInfo.Instance.UserInfoData.nickname);
        int fight = 0;
        HeroInfo leaderHeroInfo = null;
        // Goes over the selected party's slots up to the team size from the global table; uid 0
        // marks an empty slot.
        for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; i++)
        {
            HeroInfo heroInfo = null;
            int partyIndex = HeroInven.Instance.HeroInvenData.selectPartyNumber;
            int uid = HeroInven.Instance.HeroInvenData.party[partyIndex][i];
            if (uid != 0)
            {
                if (HeroInven.Instance.InfoLists.ContainsKey(uid) == true && HeroInven.Instance.InfoLists[uid] != null)
                {
                    heroInfo = HeroInven.Instance.InfoLists[uid];
                }
            }
            if (heroInfo != null)
            {
                fight += HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);
            }
            if (heroInfo != null && i == 0)
            {
                leaderHeroInfo = heroInfo;
            }
        }
        HeroInfo myHighestHero = getMyHighestHero();
        // Skipped until a reply has set both the rank and the level.
        if (myRank != 0 && myLevel != 0)
        {
            _rankMySlotUI.ShowAwardIcon(myRank, myLevel, myPoint);
        }

        // The hero rankings and the challenge show the leader, when there is one.
        if (leaderHeroInfo != null && ((int)_state <= (int)FIGHTRANKSTATE.DEFENSE || _state == FIGHTRANKSTATE.CHALLENGE))
        {
            _rankMySlotUI._image_accountLevel.gameObject.SetActive(false);
            _rankMySlotUI._hero_pic_obj.gameObject.SetActive(true);
            _rankMySlotUI._heroGrade.text = leaderHeroInfo.tableData.Grade.ToString();
            _rankMySlotUI._heroIcon.spriteName = leaderHeroInfo.tableData.IconID;
            _rankMySlotUI.SetHeroAwake(leaderHeroInfo.AwakeLevel);
            // This also sets myPoint to serverFight, so the row shows the server's power total.
            if (_state != FIGHTRANKSTATE.CHALLENGE) {
				RefreshMyRankInfo(0, serverFight);
			}
            // _state == 0 is HERO.
            if (_state == 0 && myHighestHero != null)
            {///hero fight rank で自分の一番高いヒーローのアイコンを表示
                _rankMySlotUI._heroGrade.text = myHighestHero.tableData.Grade.ToString();
                _rankMySlotUI._heroIcon.spriteName = myHighestHero.tableData.IconID;
                _rankMySlotUI.SetHeroAwake(myHighestHero.AwakeLevel);
            }
            else if (_state == FIGHTRANKSTATE.CHALLENGE)
            {
                // In the challenge tab the point comes from the player's own list entry, or 0 when
                // not on the page.
                RefreshMyRankInfo(0, myPoint);
            }
        }
        else
		{
            //pvp
            _rankMySlotUI._image_accountLevel.gameObject.SetActive(true);
            // The other tabs show the account level in place of a hero.
            _rankMySlotUI._hero_pic_obj.gameObject.SetActive(false);
        }
    }

    private void initMyChallengeInfo()
    {
        _rankMySlotUI._image_accountLevel.gameObject.SetActive(false);
        _rankMySlotUI._hero_pic_obj.gameObject.SetActive(true);
        HeroInfo leaderHeroInfo = GetLeader();
        if (leaderHeroInfo != null)
        {
            _rankMySlotUI._heroIcon.spriteName = leaderHeroInfo.tableData.IconID;
            _rankMySlotUI.SetHeroAwake(leaderHeroInfo.AwakeLevel);
        }

        // With no entries the challenge point shown is 0, and myRank is left as it was.
        RefreshMyRankInfo(0, 0);
    }


    public HeroInfo GetLeader()
    {
        HeroInfo _leader = null;
        int partyIndex = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        // Slot 0 of the selected party is the leader; an empty slot or a uid not in the inventory
        // gives null.
        int _uid = HeroInven.Instance.HeroInvenData.party[partyIndex][0];
        if (_uid != 0)
        {
            if (HeroInven.Instance.InfoLists.ContainsKey(_uid) == true && HeroInven.Instance.InfoLists[_uid] != null)
            {
                _leader = HeroInven.Instance.InfoLists[_uid];
            }
        }
        return _leader;
    }
    private void rankPlacing()
    {
        // Ranks 1 to 3 get medal sprites. Every other value, 0 included, shows the number with a
        // localized suffix.
        switch (myRank)
        {
            case 1:
                _rankMySlotUI._sprite_Rank1.gameObject.SetActive(true);
                _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                break;
            case 2:
                _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank2.gameObject.SetActive(true);
                _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                break;
            case 3:
                _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank3.gameObject.SetActive(true);
                _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                break;
            default:
                _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                _rankMySlotUI._label_Rank.gameObject.SetActive(true);
                _rankMySlotUI._label_Rank.text = string.Format("{0}{1}", myRank, InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"));
                break;
        }
    }
    public void RefreshMyRankInfo(int rank, int point)
    {
        // A rank of 0 keeps the current myRank, so callers pass 0 to update only the point.
        if (rank > 0) {
			myRank = rank;
		}
        myPoint = point;
        rankPlacing();
        // _state must be one of the seven defined states, since it indexes text.
        int staticLabelIndex = (int)_state;
        string fightStaticLabel = text[staticLabelIndex];

        _rankMySlotUI._FightRatioSign.text = InGameMessageTable.GetPropertyFromLanguage(fightStaticLabel);
        _rankMySlotUI._FightRatio.text = string.Format("{0}", point);
        _rankMySlotUI.SetVipLevel(UserInfo.Instance.GetVipGrade());
		
    }

    private HeroInfo getMyHighestHero()
    {
        HeroInfo myHeroMaxFight = null;
        int maxFight = 0;
        int fight = 0;
        for (int i = 0; i < HeroInven.Instance.InfoLists.Count; i++)
        {// 比較英雄戰力
            HeroInfo hero = HeroInven.Instance.InfoLists.ElementAt(i).Value;

            fight = HeroUIDataManager.Instance.GetHeroFightRatio(hero);
            // The comparison is strict, so on a tie the hero found first is kept, and a hero must
            // have power above 0 to be chosen.
            if (fight > maxFight)
            {
                maxFight = fight;
                myHeroMaxFight = hero;
            }
        }

        return myHeroMaxFight;
    }

}
