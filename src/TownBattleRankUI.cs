/*
 * Shows a paged town-battle leaderboard in either group or all scope, using a fixed pool of
 * reusable rank slots. Awake builds the pool once and selects the group scope. Show hides the
 * defence list and requests ranks 1–50. Update watches the draggable camera's vertical position
 * and requests the next or previous 50-rank page once it passes a threshold. Send_TownBattleRank
 * sets _isWaitList, which stops Update from paging until TownBattleRankList_Recv fills the slots,
 * updates the player's own row and snaps the camera to the top or bottom. The tab handlers set
 * _state before Show because both sending and receiving branch on it.
 */
using UnityEngine;
public class TownBattleRankUI : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Page size: the number of pooled slots and the number of ranks requested per page.
    /// </summary>
    private const int kMaxRankSlot = 50;

    /// <summary>
    /// Update uses twice this value (220) as the camera height that triggers loading the previous
    /// page.
    /// </summary>
    private const int kSlotHeight = 110;

    /// <summary>
    /// Shared instance; it is assigned only through GetInstance, and only when no instance is set
    /// yet.
    /// </summary>
    public static TownBattleRankUI Instance;

    /// <summary>
    /// 내 랭킹 
    /// </summary>
    public enum RANKSTATE
    {
        /// <summary>
        ///  없음 
        /// </summary>
        NONE = -1,

        /// <summary>
        ///   그룹 타운 디팬스 랭킹 
        /// </summary>
        GROUP,

        /// <summary>
        /// 전체 타운 디팬스  랭킹 
        /// </summary>
        ALL,

        /// <summary>
        /// 최대 
        /// </summary>
        MAX
    }

    /// <summary>
    /// 내 랭킹 확인 
    /// </summary>
    public RANKSTATE _state;

    /// <summary>
    /// Parent object under which Awake instantiates every pooled slot.
    /// </summary>
    public UnityEngine.GameObject _rankListObj;

    public UITable _rankTable;

    public UIDraggableCamera _pvpTeamRankDraggableCamera;

    /// <summary>
    /// Row for the local player's own rank; it is hidden when the player has no rank.
    /// </summary>
    public RankSlotUI _rankMySlotUI;

    /// <summary>
    /// 서버에서 받아온 데이터 
    /// </summary>
    private S2C_Town_Battle_RankList _rankListData;

    /// <summary>
    /// Latest group-scope response; it is stored only when _state is GROUP at the time the response
    /// is received.
    /// </summary>
    private S2C_Town_Battle_GroupRankList _groupRankListData;

    public UILabel groupRank;

    public UILabel totalRank;

    /// <summary>
    /// Label shown by TownBattleRankList_Recv before the own rank is known; SetTownRankListMyRank
    /// hides it when the rank is nonzero.
    /// </summary>
    public UILabel notInRank;

    /// <summary>
    /// 처음 인지 
    /// </summary>
    private bool isFirst;

    /// <summary>
    /// Rank of the first displayed row, counting from 1; it is the base for computing the next or
    /// previous page and is replaced by the first entry of each received page.
    /// </summary>
    private int _currentStartRankIndex = 1;

    /// <summary>
    /// Number of entries on the current page; slots at or past this index are hidden.
    /// </summary>
    private int _currentRankSize = TownBattleRankUI.kMaxRankSlot;

    /// <summary>
    /// Pool of slot components created in Awake and reused for every page.
    /// </summary>
    private System.Collections.Generic.List<RankSlotUI> _rankSlotList = new System.Collections.Generic.List<RankSlotUI>();

    public UILabel title;

    /// <summary>
    /// True from sending a request until its response is handled, so Update does not send duplicate
    /// requests while the camera stays past a threshold.
    /// </summary>
    private bool _isWaitList;

    public TownBattleRankUI()
    {
    }

    /// <summary>
    /// Instance 값 초기화 
    /// </summary>
    public void GetInstance()
    {
        // Keeps the first registered component; later calls on other instances change nothing.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// 초기셋팅
    /// </summary>
    public void Awake()
    {
        // Guards pool creation so a repeated Awake call does not add another 50 children to
        // _rankListObj.
        if (!isFirst)
        {
            isFirst = true;

            // 미리 슬롯들에 붙어 잇는 마우스 이벤트를 전부 붙여둔다.

            for (int i = 0; i < TownBattleRankUI.kMaxRankSlot; ++i)
            {
                // Each slot is a new child of _rankListObj created from the LinkObjects prefab;
                // only children that carry a RankSlotUI enter the pool.
                UnityEngine.GameObject _slotObj = NGUITools.AddChild(_rankListObj, LinkObjects.Instance.RankSlotUI);

                if (_slotObj)
                {
                    RankSlotUI _rankSlotUi = _slotObj.GetComponent<RankSlotUI>();

                    if (_rankSlotUi)
                    {
                        _rankSlotUi.SetDraggableCamera(_pvpTeamRankDraggableCamera);
                        _rankSlotList.Add(_rankSlotUi);
                    }
                }
            }
        }

        // The title and the group tab use the same group text key; every Awake resets the labels
        // and returns to GROUP scope.
        title.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankGroup");
        groupRank.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankGroup");
        totalRank.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankAll");
        _state = RANKSTATE.GROUP;
    }

    /// <summary>
    /// 카메라 움직임 체크 
    /// </summary>
    private void Update()
    {
        // 만약 현재 로딩 중이라면 바로 리턴 시킴 
        if (_isWaitList == true)
        {
            return;
        }

        // Below -5285 the camera is near the end of the current page, so the next page is
        // requested; for example, with start 1 this sends 51–100. If the server returns an empty
        // page, the slots and start index stay as they were.
        if (_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.y < -5285)
        {
            Send_TownBattleRank(_currentStartRankIndex + kMaxRankSlot, _currentStartRankIndex + kMaxRankSlot + kMaxRankSlot - 1);
        }
        else if (_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.y > kSlotHeight * 2)
        {
            // Previous page. Start 101 gives 51–100. Start 30 gives -20..29, which is clamped to
            // 1..29. Start 1 gives an end of 0, so nothing is sent.
            int _startIndex = _currentStartRankIndex - kMaxRankSlot;
            int _endIndex = _startIndex + kMaxRankSlot - 1;

            if (_endIndex < 1)
            {
                return;
            }

            if (_startIndex < 1)
            {
                _startIndex = 1;
            }

            Send_TownBattleRank(_startIndex, _endIndex);
        }
    }

    private void ResetTopCamera()
    {
        // SpringPosition is disabled so it cannot pull the camera away after the direct position
        // assignment below.
        var _springPosition = _pvpTeamRankDraggableCamera.GetComponent<SpringPosition>();

        if (_springPosition != null)
        {
            _springPosition.enabled = false;
        }

        // y 0 is the top of the list and sits below the 220 threshold, so the move itself does not
        // trigger a previous-page request.
        _pvpTeamRankDraggableCamera.gameObject.transform.localPosition = new UnityEngine.Vector3(
                _pvpTeamRankDraggableCamera.gameObject.transform.localPosition.x,
                0, _pvpTeamRankDraggableCamera.gameObject.transform.localPosition.z);
    }

    private void ResetBottomCamera()
    {
        var _springPosition = _pvpTeamRankDraggableCamera.GetComponent<SpringPosition>();

        if (_springPosition != null)
        {
            _springPosition.enabled = false;
        }

        // -4955 is above the -5285 next-page threshold, so landing at the bottom does not
        // immediately request another page.
        _pvpTeamRankDraggableCamera.gameObject.transform.localPosition = new UnityEngine.Vector3(
            _pvpTeamRankDraggableCamera.gameObject.transform.localPosition.x,
            -4955,
            _pvpTeamRankDraggableCamera.gameObject.transform.localPosition.z);
    }

    /// <summary>
    /// 보여주기 
    /// </summary>
    public void Show()
    {
        base.gameObject.SetActive(true);

        // Hides the defence list camera and its items while the rankings are open; Hide turns them
        // back on.
        TownBattleDefenceListUI.Instance._draggableCamera.gameObject.SetActive(false);

        for (int i = 0; i < TownBattleDefenceListUI.Instance._list.Count; ++i)
        {
            TownBattleDefenceListUI.Instance._list[i].gameObject.SetActive(false);
        }

        // Paging restarts from rank 1 on every Show, including each tab switch.
        _currentStartRankIndex = 1;
        _currentRankSize = kMaxRankSlot;

        // 그룹 정보 보여주기 
        if (base.gameObject.activeSelf)
        {
            // The object was activated just above, so this request is always sent, using the scope
            // in _state.
            Send_TownBattleRank(1, kMaxRankSlot);
        }

        // All slots are hidden until the response arrives; the receive handler re-enables the ones
        // it fills.
        for (int i = 0; i < kMaxRankSlot; ++i)
        {
            _rankSlotList[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 숨기기 
    /// </summary>
    public void Hide()
    {
        base.gameObject.SetActive(false);

        // The defence list is restored only when its instance exists.
        if (TownBattleDefenceListUI.Instance != null)
        {
            TownBattleDefenceListUI.Instance._draggableCamera.gameObject.SetActive(true);

            for (int i = 0; i < TownBattleDefenceListUI.Instance._list.Count; ++i)
            {
                TownBattleDefenceListUI.Instance._list[i].gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 타운 랭크 리스트가 요청 
    /// </summary>
    /// <param name="startIdx">Start index.</param>
    /// <param name="endIndex">End index.</param>
    private void Send_TownBattleRank(int startIdx, int endIndex)
    {
        Debug.Log("send rank list"+startIdx + " "+endIndex);
        // Set before sending so Update stops paging until TownBattleRankList_Recv clears it.
        _isWaitList = true;

        // PVP 팀 랭킹 보여주기 
        CPacket packet = new CPacket();
        C2S_Town_Battle_RankList temp = new C2S_Town_Battle_RankList();
        temp.start_rank = startIdx;
        temp.end_rank = endIndex;

        // Both scopes send the same start/end body and differ only in packet type.
        if (_state == RANKSTATE.ALL)
        {
            packet.AddBsonPacket(temp, PacketType.Town_Battle_Rank_All);
        }
        else if (_state == RANKSTATE.GROUP)
        {
            packet.AddBsonPacket(temp, PacketType.Town_Battle_Rank_Group);
        }

        ClientSocket.Instance.SendPacketWaitRequest(packet);

        // Zeroing the momentum stops the list from drifting further while the page loads.
        _pvpTeamRankDraggableCamera.currentMomentum = new UnityEngine.Vector2(0, 0);
    }

    /// <summary>
    /// 타운 랭크 리스트가 도착 했을때 
    /// </summary>
    public void TownBattleRankList_Recv(S2C_Town_Battle_RankList listData, S2C_Town_Battle_GroupRankList groupData)
    {
        // Stays 0 when no entries arrive, which makes the camera reset to the top below.
        int _beforStartIndex = 0;
        ConnectUI.Instance.Hide();

        // Only the argument that matches the current scope is stored and read; the other argument
        // is ignored.
        if (_state == RANKSTATE.ALL)
        {
            _rankListData = listData;
        }
        else if (_state == RANKSTATE.GROUP)
        {
            _groupRankListData = groupData;
        }

        if (_state == RANKSTATE.ALL)
        {
            // With a null list, only the table reposition, the camera reset and the wait-flag
            // reset happen.
            if (_rankListData.town_battle_rank_list != null)
            {
                // By default the own row is hidden and the not-in-rank text is shown;
                // SetTownRankListMyRank reverses this for a nonzero rank, but it is called only
                // when the page has entries.
                _rankMySlotUI.gameObject.SetActive(false);
                notInRank.text = InGameMessageTable.GetPropertyFromLanguage("NotInRank");
                notInRank.gameObject.SetActive(true);
                if (_rankListData.town_battle_rank_list.Length > 0)
                {
                    SetTownRankListMyRank(_rankListData.cur_rank, _rankListData.cur_score);

                    _beforStartIndex = _currentStartRankIndex;
                    // The start index follows the rank of the first returned entry rather than the
                    // requested start, and the previous start is kept to decide the scroll
                    // direction.
                    _currentStartRankIndex = _rankListData.town_battle_rank_list[0].rank;
                    _currentRankSize = _rankListData.town_battle_rank_list.Length;

                    // Fills the slots in order and hides the rest; for example, with 23 entries
                    // slots 0–22 are shown and slots 23–49 are hidden.
                    for (int i = 0; i < _rankSlotList.Count; ++i)
                    {
                        if (i >= _currentRankSize)
                        {
                            _rankSlotList[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            _rankSlotList[i].SetPvpTeamRankSlot(_rankListData.town_battle_rank_list[i], false, true, true);
                            _rankSlotList[i].gameObject.SetActive(true);
                        }
                    }
                }
            }
        }
        else if (_state == RANKSTATE.GROUP)
        {
            // Mirrors the ALL branch, using the group response.
            if (_groupRankListData.town_battle_group_rank_list != null)
            {
                _rankMySlotUI.gameObject.SetActive(false);
                notInRank.text = InGameMessageTable.GetPropertyFromLanguage("NotInRank");
                notInRank.gameObject.SetActive(true);
                if (_groupRankListData.town_battle_group_rank_list.Length > 0)
                {
                    SetTownRankListMyRank(_groupRankListData.cur_rank, _groupRankListData.cur_score);

                    _beforStartIndex = _currentStartRankIndex;
                    _currentStartRankIndex = _groupRankListData.town_battle_group_rank_list[0].rank;
                    _currentRankSize = _groupRankListData.town_battle_group_rank_list.Length;
                    for (int i = 0; i < _rankSlotList.Count; ++i)
                    {
                        if (i >= _currentRankSize)
                        {
                            _rankSlotList[i].gameObject.SetActive(false);
                        }
                        else
                        {
                            _rankSlotList[i].SetPvpTeamRankSlot(_groupRankListData.town_battle_group_rank_list[i], false, true, true);
                            _rankSlotList[i].gameObject.SetActive(true);
                        }
                    }
                }
            }
        }

        // Repositions after slots change visibility so that only active rows are laid out.
        _rankTable.Reposition();
        // Moving forward (1 to 51) shows the new page from the top. Moving back (51 to 1) shows it
        // from the bottom, so the user continues at the edge they scrolled past.
        if (_currentStartRankIndex >= _beforStartIndex)
        {
            ResetTopCamera();
        }
        else
        {
            ResetBottomCamera();
        }

        // Clearing the flag lets Update page again.
        _isWaitList = false;
    }

    /// <summary>
    /// 내 랭킹 추가 
    /// </summary>
    public void SetTownRankListMyRank(int rank, int score)
    {

        // A rank of 0 means unranked, so the own row and the not-in-rank label stay as the caller
        // left them.
        if (rank != 0)
        {
            _rankMySlotUI.gameObject.SetActive(true);
            notInRank.gameObject.SetActive(false);

            // Ranks 1–3 show a medal sprite and hide the numeric label. Any other rank shows the
            // label with the number followed by the StaticLabel_RankAt text; for example, 57 gives
            // "57" plus that text.
            switch (rank)
            {
                case 1:
                    {
                        _rankMySlotUI._sprite_Rank1.gameObject.SetActive(true);
                        _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                        _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                    }
                    break;

                case 2:
                    {
                        _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank2.gameObject.SetActive(true);
                        _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                        _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                    }
                    break;

                case 3:
                    {
                        _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank3.gameObject.SetActive(true);
                        _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                    }
                    break;

                default:
                    {
                        _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                        _rankMySlotUI._label_Rank.gameObject.SetActive(true);
                        if (rank < 10000)
                        {
                            _rankMySlotUI._label_Rank.text = string.Format("{0}{1}", rank, 
                                InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"));
                        }
                        else
                        {
                            _rankMySlotUI._label_Rank.text = string.Format("{0}{1}",rank,
                                InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"));
                        }
                    }
                    break;
            }

            // The nickname comes from the local user data, not from the response.
            _rankMySlotUI._label_NickName.text = string.Format("{0}", UserInfo.Instance.UserInfoData.nickname);
            _rankMySlotUI._label_Score.text = string.Format("{0}{1}", score, 
                InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Score"));
            // The grade icon is looked up in PvPGradeTableData by the town battle grade_table_id.
            PvPGradeTableData _gradeTable = Table<PvPGradeTableData>.GetProperty(TownInfo.Instance.TownBattleInfoData.grade_table_id);
            _rankMySlotUI._image_accountLevel.spriteName = _gradeTable.PlunderIcon;
        }
    }

    /// <summary>
    /// Overload that applies the same display rules to a Rank_Info, using its rank and point; a
    /// null argument changes nothing.
    /// </summary>
    public void SetTownRankListMyRank(Rank_Info myInfo)
    {
        if (myInfo != null)
        {
            _rankMySlotUI.gameObject.SetActive(true);
            notInRank.gameObject.SetActive(false);

            // Keeps 0 when _state is neither ALL nor GROUP, in which case the default case shows 0
            // as the rank.
            int _rank = 0;

            if (_state == RANKSTATE.ALL)
            {
                _rank = myInfo.rank;
            }

            else if (_state == RANKSTATE.GROUP)
            {
                _rank = myInfo.rank;
            }

            switch (_rank)
            {
                case 1:
                    {
                        _rankMySlotUI._sprite_Rank1.gameObject.SetActive(true);
                        _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                        _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                    }
                    break;

                case 2:
                    {
                        _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank2.gameObject.SetActive(true);
                        _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                        _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                    }
                    break;

                case 3:
                    {
                        _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank3.gameObject.SetActive(true);
                        _rankMySlotUI._label_Rank.gameObject.SetActive(false);
                    }
                    break;

                default:
                    {
                        _rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
                        _rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
                        _rankMySlotUI._label_Rank.gameObject.SetActive(true);
                        if (_rank < 10000)
                        {
                            _rankMySlotUI._label_Rank.text = string.Format("{0}{1}", _rank,
                                InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"));
                        }
                        else
                        {
                            _rankMySlotUI._label_Rank.text = string.Format("{0}{1}", _rank,
                                InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"));
                        }
                    }
                    break;
            }

            _rankMySlotUI._label_NickName.text = string.Format("{0}", UserInfo.Instance.UserInfoData.nickname);
            _rankMySlotUI._label_Score.text = string.Format("{0}{1}", myInfo.point, InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Score"));
            PvPGradeTableData _gradeTable = Table<PvPGradeTableData>.GetProperty(TownInfo.Instance.TownBattleInfoData.grade_table_id);
            _rankMySlotUI._image_accountLevel.spriteName = _gradeTable.PlunderIcon;
        }
    }

    public void OnClickTabGroup()
    {
        // The scope must be set before Show, because the request it sends and the later response
        // both read _state.
        _state = RANKSTATE.GROUP;
        Show();
    }

    public void OnClickTabAll()
    {
        // Same as the group tab, but for the all-players scope.
        _state = RANKSTATE.ALL;
        Show();
    }

}
