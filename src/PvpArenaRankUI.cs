/*
 * Shows the arena season ranking in pages of up to kMaxRankSlot rows, either overall or per group
 * depending on _state. Show builds the row pool once, fills the player's own summary row and
 * requests ranks 1–50. Recv_S2C_PARankList then fills the pool from the reply and moves the scroll
 * camera. Update watches the draggable camera and requests the next or previous page when it is
 * dragged past a threshold. _isWaitList is set by PvpArenaRankList_Send and cleared by the reply,
 * so dragging sends nothing while a request is pending. While TopInfoUI is in its fight-rank
 * state, replies go to FightRankUI instead.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvpArenaRankUI : MonoBehaviour
{
    public static PvpArenaRankUI Instance;

    public enum RANKSTATE
    {
        NONE = -1,
        GROUP,
        ALL,
        MAX
    }

    public RANKSTATE _state;

    public UILabel static_label_rank_group;
    public UILabel static_label_rank_all;

    public RankSlotUI _rankMySlotUI;

    public GameObject _pvpArenaRankListObj;

    public UITable _rankTable;

    public UIDraggableCamera _pvpArenaRankDraggableCamera;

    private S2C_PARankList _pvpArenaRankListData = null;
    private S2C_PAGroupRankList _pvpArenaGroupRankListData = null;

    public readonly int kMaxRankSlot = 50;
    public readonly int kSlotHeight = 110;

    List<RankSlotUI> _rankSlotList = new List<RankSlotUI>();
    /// <summary>
    /// The 1-based rank in the first row of the shown page, taken from each non-empty reply.
    /// </summary>
    int _currentStartRankIndex = 1;
    int _currentRankSize = 50;
    bool _bFirst = true;
    /// <summary>
    /// True from a send until its reply arrives; it blocks scroll-triggered requests.
    /// </summary>
    bool _isWaitList = false;

    void Awake()
    {
        // Only the first instance registers the packet handlers and becomes Instance. Both rank
        // packet types share one handler, which reads _state to pick the reply type.
        if (Instance == null)
        {
            PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Rank_All, Recv_S2C_PARankList);
            PacketManager.Instance.AddPacket(PacketType.Pvp_Arena_Rank_Group, Recv_S2C_PARankList);
            Instance = this;
        }
        // Every instance starts on the overall ranking.
        _state = RANKSTATE.ALL;
    }
    void Start()
    {
        if (static_label_rank_all != null)
        {
          static_label_rank_all.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankAll");
        }
        if (static_label_rank_group != null)
        {
           static_label_rank_group.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankGroup"); 
        }
    }

    void Update()
    {
        if (_isWaitList == false)
        {
            // Dragging beyond the last row asks for the following page; with the page starting at
            // rank 51, this requests 101–150.
            if (_pvpArenaRankDraggableCamera.gameObject.transform.localPosition.y < -5285)
            {
                PvpArenaRankList_Send(_currentStartRankIndex + kMaxRankSlot, _currentStartRankIndex + kMaxRankSlot * 2 - 1);
            }
            else if (_pvpArenaRankDraggableCamera.gameObject.transform.localPosition.y > 110)
            {
                // Dragging above the top asks for the preceding page, clamped at rank 1. A start
                // of 51 gives 1–50, while a start of 1 gives -49 to 0, whose end is not positive,
                // so nothing is sent on the first page.
                int startIndex = _currentStartRankIndex - kMaxRankSlot;
                int endIndex = startIndex + kMaxRankSlot - 1;
                if (endIndex > 0)
                {
                    if (startIndex < 1)
                    {
                        startIndex = 1;
                    }
                    PvpArenaRankList_Send(startIndex, endIndex);
                }
            }
        }
    }

    void ResetTopCamera()
    {
        // The spring is disabled so it does not pull the camera back after the jump.
        SpringPosition spring = _pvpArenaRankDraggableCamera.GetComponent<SpringPosition>();
        if (spring != null)
        {
            spring.enabled = false;
        }

        _pvpArenaRankDraggableCamera.gameObject.transform.localPosition = new Vector3(_pvpArenaRankDraggableCamera.gameObject.transform.localPosition.x, 0, _pvpArenaRankDraggableCamera.gameObject.transform.localPosition.z);
    }

    void ResetBottomCamera()
    {
        SpringPosition spring = _pvpArenaRankDraggableCamera.GetComponent<SpringPosition>();
        if (spring != null)
        {
            spring.enabled = false;
        }

        // -4955 lies inside the -5285 page threshold, so parking here after loading an earlier
        // page does not trigger another request.
        _pvpArenaRankDraggableCamera.gameObject.transform.localPosition = new Vector3(_pvpArenaRankDraggableCamera.gameObject.transform.localPosition.x, -4955, _pvpArenaRankDraggableCamera.gameObject.transform.localPosition.z);
    }

    public void Show()
    {
        ////// 받아온 정보 세팅
        if (PvpArenaManager.Instance._pvpArenaInfo != null)
        {
            SetArenaRankListMyRank(PvpArenaManager.Instance._pvpArenaInfo);
        }

        // Row objects are created once and reused for every later page and tab.
        if (_bFirst == true)
        {
            GameObject Slot;
            for (int i = 0; i < kMaxRankSlot; i++)
            {
                Slot = NGUITools.AddChild(_pvpArenaRankListObj, LinkObjects.Instance.RankSlotUI);
                if (Slot)
                {
                    RankSlotUI rankSlotUI = Slot.GetComponent<RankSlotUI>();
                    if (rankSlotUI)
                    {
                        rankSlotUI.SetDraggableCamera(_pvpArenaRankDraggableCamera);
                        _rankSlotList.Add(rankSlotUI);
                    }
                }
            }
            _bFirst = false;
        }
        
        gameObject.SetActive(true);
        _pvpArenaRankListObj.gameObject.SetActive(true);
        _currentStartRankIndex = 1;
        _currentRankSize = kMaxRankSlot;
        PvpArenaRankList_Send(1, kMaxRankSlot);
        // Rows stay hidden until a reply fills them.
        for(int i = 0; i < kMaxRankSlot; ++i)
        {
            _rankSlotList[i].gameObject.SetActive(false);
        }
    }

    IEnumerator WaitSendTime()
    {
        // Requests the first page again after 0.2 s.
        yield return new WaitForSeconds(0.2f);
        PvpArenaRankList_Send(1, kMaxRankSlot);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        _pvpArenaRankListObj.gameObject.SetActive(false);
    }

    void Recv_S2C_PARankList(CPacket packet)
    {
        ConnectUI.Instance.Hide();

        // In fight-rank state the reply is passed whole to FightRankUI, read as the overall list
        // whatever _state says, and this panel's rows stay untouched.
        if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kFightRankUI)
        {
            _pvpArenaRankListData = packet.GetBsonPacket<S2C_PARankList>();

            if (FightRankUI.Instance)
            {
                FightRankUI.Instance.GetRankListRecv(_pvpArenaRankListData.pvp_arena_rank_list);
            }
            _isWaitList = false;
            return;
        }

        if (_state == RANKSTATE.ALL)
        {
            _pvpArenaRankListData = packet.GetBsonPacket<S2C_PARankList>();
            // An empty or missing list keeps the current page and its start index.
            if (_pvpArenaRankListData.pvp_arena_rank_list != null && _pvpArenaRankListData.pvp_arena_rank_list.Length > 0)
            {
                // prevStart lets the camera placement below tell a forward page from a backward
                // one.
                int prevStart = _currentStartRankIndex;
                _currentStartRankIndex = _pvpArenaRankListData.pvp_arena_rank_list[0].rank;
                _currentRankSize = _pvpArenaRankListData.pvp_arena_rank_list.Length;

                // Rows past the reply's length are hidden, so a short last page shows only its
                // entries.
                for (int i = 0; i < _rankSlotList.Count; ++i)
                {
                    if (i >= _currentRankSize)
                    {
                        _rankSlotList[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        _rankSlotList[i].SetPvpTeamRankSlot(_pvpArenaRankListData.pvp_arena_rank_list[i], false, true, false);
                        _rankSlotList[i].gameObject.SetActive(true);
                    }
                }
                _rankTable.Reposition();

                // Moving forward, or reloading the same page, starts at the top. Moving back, for
                // example from 51 to 1, starts at the bottom so the view continues where the user
                // was dragging.
                if (_currentStartRankIndex >= prevStart)
                {
                    ResetTopCamera();
                }
                else
                {
                    ResetBottomCamera();
                }
            }
        }
        else if (_state == RANKSTATE.GROUP)
        {
            _pvpArenaGroupRankListData = packet.GetBsonPacket<S2C_PAGroupRankList>();
            if (_pvpArenaGroupRankListData.pvp_arena_group_rank_list != null && _pvpArenaGroupRankListData.pvp_arena_group_rank_list.Length > 0)
            {
                _currentStartRankIndex = _pvpArenaGroupRankListData.pvp_arena_group_rank_list[0].rank;
                _currentRankSize = _pvpArenaGroupRankListData.pvp_arena_group_rank_list.Length;

                for (int i = 0; i < _rankSlotList.Count; ++i)
                {
                    if (i >= _currentRankSize)
                    {
                        _rankSlotList[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        _rankSlotList[i].SetPvpTeamRankSlot(_pvpArenaGroupRankListData.pvp_arena_group_rank_list[i], false, true, false);
                        _rankSlotList[i].gameObject.SetActive(true);
                    }
                }
                _rankTable.Reposition();
                // Group pages always start at the top.
                ResetTopCamera();
            }
        }

        // An empty page keeps the shown one; after a scroll past the last page the view moves
        // back inside the threshold, so the request is not repeated.
        if (_pvpArenaRankDraggableCamera.gameObject.transform.localPosition.y < -5285)
        {
            ResetBottomCamera();
        }
        _isWaitList = false;
    }

    public void OnClickAllRank()
    {
        // Switching tabs requests the first page of that ranking and also refreshes the info
        // panel.
        _state = RANKSTATE.ALL;
        PvpArenaRankList_Send(1, kMaxRankSlot);
        PvpArenaInfoUI.Instance.UpdateInfo();
    }

    public void OnClickGroupRank()
    {
        _state = RANKSTATE.GROUP;
        PvpArenaRankList_Send(1, kMaxRankSlot);
        PvpArenaInfoUI.Instance.UpdateInfo();
    }

    public void PvpArenaRankList_Send(int startIdx, int endIndex)
    {
        Debug.Log("send rank list"+ startIdx + " " + endIndex);
        // The flag is set before sending so Update sends no further page request until the reply
        // arrives.
        _isWaitList = true;

        CPacket packet = new CPacket();

        // Only ALL and GROUP add a request with the range. Both ends are inclusive, so the first
        // page is 1 and 50.
        if( _state == RANKSTATE.ALL )
        {
            C2S_PARankList rankList = new C2S_PARankList();
            rankList.start_rank = startIdx;
            rankList.end_rank = endIndex;
            packet.AddBsonPacket(rankList, PacketType.Pvp_Arena_Rank_All);
        }
        else if( _state == RANKSTATE.GROUP )
        {
            C2S_PAGroupRankList rankList = new C2S_PAGroupRankList();
            rankList.start_rank = startIdx;
            rankList.end_rank = endIndex;
            packet.AddBsonPacket(rankList, PacketType.Pvp_Arena_Rank_Group);
        }
        else
        {
            Debug.Log("_state no data!");
        }

        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void SetArenaRankListMyRank(S2C_PAInfo myInfo)
    {
        if (myInfo != null)
        {
            int rank = 0;
            // The rank shown follows the active tab; any other state leaves it at 0, which is
            // shown through the default branch.
            if (_state == RANKSTATE.ALL)
            {
                rank = myInfo.cur_season_rank;
            }
            else if (_state == RANKSTATE.GROUP)
            {
                rank = myInfo.cur_season_group_rank;
            }

            // 순위
            switch (rank)
            {
                // Ranks 1–3 show medal sprites instead of the number; every other value shows the
                // number followed by the localized rank suffix.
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
                    _rankMySlotUI._label_Rank.text = string.Format("{0}{1}", rank, InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"));
                    break;
            }

            // 유저 정보
            _rankMySlotUI._label_NickName.fontSize = 28;
            _rankMySlotUI._label_NickName.text = string.Format("{0}", UserInfo.Instance.UserInfoData.nickname);

            // 점수
            _rankMySlotUI._label_Score.text = string.Format("{0}{1}", myInfo.cur_season_point, InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Score"));

            // 전투력
            int myFightRatio = 0;
            // Fight power sums over the first MaxTeamMember slots of the selected party. A uid of
            // 0 marks an empty slot, and uids missing from the inventory or mapped to null add
            // nothing.
            for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; i++)
            {
                HeroInfo hero = null;
                int party = HeroInven.Instance.HeroInvenData.selectPartyNumber;
                int heroUid = HeroInven.Instance.HeroInvenData.party[party][i];

                if (heroUid != 0 && 
                    HeroInven.Instance.InfoLists.ContainsKey(heroUid) && 
                    HeroInven.Instance.InfoLists[heroUid] != null)
                { hero = HeroInven.Instance.InfoLists[heroUid]; }

                if (hero != null) { myFightRatio += HeroUIDataManager.Instance.GetHeroFightRatio(hero); }
            }
            _rankMySlotUI._FightRatio.fontSize = 26;
            _rankMySlotUI._FightRatio.text = myFightRatio.ToString();

            // 등급
            _rankMySlotUI._image_accountLevel.spriteName = (PvpArenaManager.Instance.PvpGrade != null) ? PvpArenaManager.Instance.PvpGrade.ScuffleIcon : string.Empty;

            _rankMySlotUI.SetVipLevel(UserInfo.Instance.GetVipGrade());
        }
    }
}
