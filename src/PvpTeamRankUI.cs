/*
 * Shows a paged team PvP ranking, overall or by group, in a pool of reused slot rows inside a
 * draggable camera view. Show builds the slot pool once, resets paging to rank 1 and asks for the
 * first page after a short delay. Update then watches the camera's y position and asks for the
 * next or previous page when the list is dragged past a threshold. Each send sets _isWaitList and
 * the receive handler clears it, so Update never starts a second request while one is pending. The
 * answer fills the slots and puts the camera at the top or bottom, depending on which way the page
 * moved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PvpTeamRankUI: MonoBehaviour
{
	#region Member
	/// <summary>
	/// Send and receive act only on GROUP and ALL; NONE, MAX and MINE are not handled by them.
	/// </summary>
	public enum RANKSTATE
	{
		NONE = -1,		
		GROUP = 0,
		ALL,
		MAX,
		MINE,
	}
	/// <summary>
	/// Set by the first instance to wake; later instances neither register packet handlers nor
	/// replace it.
	/// </summary>
	public static PvpTeamRankUI Instance;
	
	/// <summary>
	/// Set by the two tab buttons and read again on receive, so an answer is parsed by the state
	/// current when it arrives, not by the packet type that was sent.
	/// </summary>
	public RANKSTATE _state;

	public RankSlotUI _rankMySlotUI;
	public GameObject _pvpTeamRankListObj;
	public UITable	_rankTable;
	public UILabel 	static_label_rank_all;
	public UILabel 	static_label_rank_group;

	public UIDraggableCamera _pvpTeamRankDraggableCamera;

	/// <summary>
	/// Size of the slot pool and of each requested page; paging steps by this amount.
	/// </summary>
	public readonly int kMaxRankSlot = 50;
	public readonly int kSlotHeight = 110;

	// 유동적인 슬롯 생성시, 이전 캠위치를 유지해야 하기 때문에 리스트의 첫번째의 순위가 중요함.
	private S2C_PvpTeamRankList _pvpTeamRankListData = null;
	private S2C_PvpTeamGroupRankList _pvpTeamGroupRankListData = null;

	private List<RankSlotUI> _rankSlotList = new List<RankSlotUI>();

	/// <summary>
	/// True from a send until its answer is handled; Update sends nothing while it is set.
	/// </summary>
	private bool _isWaitList = false;
	/// <summary>
	/// Rank of the first row shown, taken from the first entry of the last non-empty answer; Update
	/// derives the next and previous page ranges from it.
	/// </summary>
	private int _currentStartRankIndex = 1;
	private int _currentRankSize = 50;

	/// <summary>
	/// Guards the one-time creation of the slot pool in Show.
	/// </summary>
	private bool _bFirst = true;
	#endregion Member
	
	#region UnityEngine
	void Awake()
	{
		if(Instance == null)
		{
			// Both rank packet types go to one handler, which tells them apart by _state.
			PacketManager.Instance.AddPacket(PacketType.Pvp_Team_Rank_All, PvpTeamRankList_Recv);
			PacketManager.Instance.AddPacket(PacketType.Pvp_Team_Rank_Group, PvpTeamRankList_Recv);
			
            Instance = this;
		}
		
		// Starts on the overall list, even for an instance that did not become Instance.
		_state = RANKSTATE.ALL;
	}
	
	void Start()
	{
		if(null != static_label_rank_all)
		{
			static_label_rank_all.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankAll");
		}
		
		if(null != static_label_rank_group)
		{
			static_label_rank_group.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankGroup");
		}
	}
	
	void Update()
	{
		if(false == _isWaitList)
		{
			// Dragged past the lower threshold: request the next page. With the first row at rank
			// 1 and 50 slots this asks for ranks 51 to 100.
			if(_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.y < -5395)
			{
				PvpTeamRankList_Send(_currentStartRankIndex + kMaxRankSlot, _currentStartRankIndex + (kMaxRankSlot * 2) - 1);
			}
			else if(_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.y > 110)
			{
				// Dragged past the upper threshold: request the previous page. From a first row at
				// rank 51 this gives 1 to 50; from rank 1 it gives -49 to 0, which the check below
				// rejects, so nothing is sent at the top of the list.
				int start_rank_idx = _currentStartRankIndex - kMaxRankSlot;
				int end_rank_idx 	= start_rank_idx+kMaxRankSlot-1;

				if(0 < end_rank_idx)
				{
					// Clamps a partial previous page to start at rank 1, e.g. a first row at rank
					// 31 gives -19 to 30, sent as 1 to 30.
					if(start_rank_idx < 1)
					{
						start_rank_idx = 1;
					}

					PvpTeamRankList_Send(start_rank_idx, end_rank_idx);					
				}
			}
		}
	}
	#endregion UnityEngine
	
	#region Method
	/// <summary>
	/// Moves the camera to y 0 to show the first rows; a running spring is disabled first so it
	/// does not keep moving the camera from the new position.
	/// </summary>
	private void ResetTopCamera()
	{
		SpringPosition spring = _pvpTeamRankDraggableCamera.GetComponent<SpringPosition>();
		if(null != spring)
        	spring.enabled = false;
		
        _pvpTeamRankDraggableCamera.gameObject.transform.localPosition =
			new Vector3(_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.x,
						0f,
						_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.z);		
	}

	/// <summary>
	/// Puts the camera at y -4955, which is inside the -5395 threshold Update checks, so the view
	/// lands near the end of the page without triggering another request.
	/// </summary>
	private void ResetBottomCamera()
	{
		SpringPosition spring = _pvpTeamRankDraggableCamera.GetComponent<SpringPosition>();
		if(null != spring)
        	spring.enabled = false;
        _pvpTeamRankDraggableCamera.gameObject.transform.localPosition =
			new Vector3(_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.x,
						-4955,
						_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.z);		
	}
	#endregion Method
	
	#region Show/Hide
	/// <summary>
	/// Refreshes the player's own row if team info exists, builds the slots on first use, resets
	/// paging to rank 1 and hides all slots; the first page is requested 0.2 seconds later, and
	/// slots reappear only when its answer arrives.
	/// </summary>
	public void Show()
	{		
		// Team_INFO
		if(null != PvpTeamManager.Instance._pvpTeamInfo)
		{
			SetTeamRankListMyRank(PvpTeamManager.Instance._pvpTeamInfo);
		}
				
		if(_bFirst == true)
		{
			for(int i = 0; i < kMaxRankSlot; ++i)
			{
				GameObject go = NGUITools.AddChild(_pvpTeamRankListObj, LinkObjects.Instance.RankSlotUI);
				if(go)
				{
					RankSlotUI comp = go.GetComponent<RankSlotUI>();
	        		if(comp)
					{
						comp.SetDraggableCamera(_pvpTeamRankDraggableCamera);
		       			_rankSlotList.Add(comp);
					}
				}
			}

			_bFirst = false;
		}
				
		// Activated before the coroutine starts, since Unity cannot start a coroutine on an
		// inactive object.
		this.gameObject.SetActive(true);
		
		_currentStartRankIndex =1;
		_currentRankSize = kMaxRankSlot;
		
		StartCoroutine("WaitSendTime");
		
		for(int i = 0; i < kMaxRankSlot; ++i)
		{
			_rankSlotList[i].gameObject.SetActive(false);
		}
	}

	private IEnumerator WaitSendTime()
	{
	    yield return new WaitForSeconds(0.2f);
		PvpTeamRankList_Send(1, kMaxRankSlot);
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	#endregion Show/Hide
	
	#region PacketMethod
	/// <summary>
	/// Builds one request for ranks startIdx to endIndex with the body type matching _state and
	/// sends it as a waiting request. Only ALL and GROUP add a body; _isWaitList is set in every
	/// case.
	/// </summary>
	public void PvpTeamRankList_Send(int startIdx, int endIndex)
	{
		Debug.Log("send rank list"+startIdx+ " " +endIndex);
		_isWaitList = true;	
		
		CPacket packet = new CPacket();

		if(_state == RANKSTATE.ALL)
		{
			C2S_PvpTeamRankList data = new C2S_PvpTeamRankList();			
			data.start_rank = startIdx;
			data.end_rank = endIndex;
			packet.AddBsonPacket(data, PacketType.Pvp_Team_Rank_All);
		}
		else if(_state ==RANKSTATE.GROUP)
		{
			C2S_PvpTeamGroupRankList data = new C2S_PvpTeamGroupRankList();
			data.start_rank = startIdx;
			data.end_rank = endIndex;
			packet.AddBsonPacket(data, PacketType.Pvp_Team_Rank_Group);
		}
		else
		{
			Debug.Log("_state no data!");
		}
		
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	/// <summary>
	/// When the top bar is in the fight-rank state, the answer is read as the overall list and
	/// handed to FightRankUI, and this panel's slots are left alone.
	/// </summary>
	private void PvpTeamRankList_Recv(CPacket packet)
	{
		ConnectUI.Instance.Hide();

		// teamFight 의 rank 리스트
		if( TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kFightRankUI)
		{
			_pvpTeamRankListData = packet.GetBsonPacket<S2C_PvpTeamRankList>();
			if( FightRankUI.Instance)
			{
				FightRankUI.Instance.GetRankListRecv(_pvpTeamRankListData.pvp_team_rank_list);
			}
			_isWaitList = false;
			return;
		}

		if(_state == RANKSTATE.ALL)
		{	
			_pvpTeamRankListData = packet.GetBsonPacket<S2C_PvpTeamRankList>();
			// An empty or missing page leaves the rows as they are, so scrolling past the last
			// rank keeps the current rows.
			if(_pvpTeamRankListData.pvp_team_rank_list != null
				&& _pvpTeamRankListData.pvp_team_rank_list.Length > 0)
			{			
				// Kept to tell the paging direction: if the new first rank is not below the old
				// one (1 to 51, or the same page again) the camera goes to the top, otherwise (51
				// to 1) to the bottom.
				int prev_startIndex = _currentStartRankIndex;

				_currentStartRankIndex = _pvpTeamRankListData.pvp_team_rank_list[0].rank;
				_currentRankSize = _pvpTeamRankListData.pvp_team_rank_list.Length;
				// Slots past the answer's length are hidden, so a short last page of 12 rows shows
				// slots 0 to 11 only.
				for(int i = 0; i < _rankSlotList.Count; ++i)
				{
					if(i >= _currentRankSize)
					{
						_rankSlotList[i].gameObject.SetActive(false);
					}
					else
					{
						_rankSlotList[i].SetPvpTeamRankSlot(_pvpTeamRankListData.pvp_team_rank_list[i], true, false, false);
						_rankSlotList[i].gameObject.SetActive(true);
					}
				}
				
				// Re-lays out the table after slots are shown or hidden, before the camera is
				// placed.
				_rankTable.Reposition();
				
				if(_currentStartRankIndex >=prev_startIndex)
				{
					ResetTopCamera();
				}
				else
				{
					ResetBottomCamera();
				}
			}
		}
		else if(_state ==RANKSTATE.GROUP)
		{
			// Same filling and camera rule as the overall branch, read as the group list type.
			_pvpTeamGroupRankListData = packet.GetBsonPacket<S2C_PvpTeamGroupRankList>();
			if(_pvpTeamGroupRankListData.pvp_team_rank_list != null
				&& _pvpTeamGroupRankListData.pvp_team_rank_list.Length > 0)
			{
				int prev_startIndex = _currentStartRankIndex;

				_currentStartRankIndex = _pvpTeamGroupRankListData.pvp_team_rank_list[0].rank;
				_currentRankSize = _pvpTeamGroupRankListData.pvp_team_rank_list.Length;
				for(int i = 0; i < _rankSlotList.Count; ++i)
				{
					if(i >= _currentRankSize)
					{
						_rankSlotList[i].gameObject.SetActive(false);
					}
					else
					{
						_rankSlotList[i].SetPvpTeamRankSlot(_pvpTeamGroupRankListData.pvp_team_rank_list[i], true, false, false);
						_rankSlotList[i].gameObject.SetActive(true);
					}
				}
				_rankTable.Reposition();
				if(_currentStartRankIndex >=prev_startIndex)
				{
					ResetTopCamera();
				}
				else
				{
					ResetBottomCamera();
				}
			}			
		}
		
		// An empty page keeps the shown one; after a scroll past the last page the view moves
		// back inside the threshold, so the request is not repeated.
		if(_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.y < -5395)
		{
			ResetBottomCamera();
		}
		_isWaitList = false;
	}
	#endregion PacketMethod
		
	#region ButtonMethod
	/// <summary>
	/// Switches to the overall list and requests its first page at once, without Show's delay; the
	/// paging position is then taken from the answer's first rank.
	/// </summary>
	public void OnClickAllRank()
	{
		_state = RANKSTATE.ALL;
		PvpTeamRankList_Send(1, kMaxRankSlot);	
		PvpTeamInfoUI.Instance.UpdateInfo();
	}
	
	public void OnClickGroupRank()
	{
		_state = RANKSTATE.GROUP;	
		PvpTeamRankList_Send(1, kMaxRankSlot);	
		PvpTeamInfoUI.Instance.UpdateInfo();	
	}

	/// <summary>
	/// Fills the player's own row; a null myInfo leaves it unchanged. Ranks 1 to 3 show a medal
	/// sprite; any other rank shows the number followed by a localized suffix. The score label
	/// shows team_power after a localized prefix.
	/// </summary>
	public void SetTeamRankListMyRank(S2C_PvpTeamInfo myInfo)
	{
		if(myInfo != null)
		{
			int myrank = 0;
			myrank = myInfo.cur_season_rank;

			switch(myrank)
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
				// Also taken for rank 0 or below, which is shown as plain text.
				default:
					_rankMySlotUI._sprite_Rank1.gameObject.SetActive(false);
					_rankMySlotUI._sprite_Rank2.gameObject.SetActive(false);
					_rankMySlotUI._sprite_Rank3.gameObject.SetActive(false);
					_rankMySlotUI._label_Rank.gameObject.SetActive(true);
						
					_rankMySlotUI._label_Rank.text = string.Format("{0}{1}", myrank, InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"));	
					break;
			}

			_rankMySlotUI._label_NickName.fontSize = 28;
			_rankMySlotUI._label_NickName.text = string.Format("{0}", UserInfo.Instance.UserInfoData.nickname);
		
			_rankMySlotUI._label_Score.text = string.Format("{0}{1}",InGameMessageTable.GetPropertyFromLanguage("FightRatio"), myInfo.team_power);
		
			int pvpTeamPower = 0;
			for(int i = 0;i<Table<GlobalTableData>.GetProperty("MaxTeamMember").Note;i++)
			{				
				HeroInfo info = null;
				int partyNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
				int heroUID = HeroInven.Instance.HeroInvenData.party[partyNum][i];
				
				if(heroUID != 0 && HeroInven.Instance.InfoLists.ContainsKey(heroUID) == true)
				{
					if(HeroInven.Instance.InfoLists[heroUID] != null)
						info = HeroInven.Instance.InfoLists[heroUID];
				}
				
				if(info != null)
				{
					pvpTeamPower += HeroUIDataManager.Instance.GetHeroFightRatio(info);
				}
			}
			
			_rankMySlotUI._FightRatio.fontSize = 26;
			_rankMySlotUI._FightRatio.text = string.Empty;
			
			// The grade icon uses the rank from PvpTeamManager's stored info, not from myInfo;
			// when called from Show both are the same object.
			int rank = PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank;		

			PvPGradeTableData pvPGradeTableData;
			// Picks the first grade row whose team battle min and max bounds include the rank;
			// with no match the icon name is cleared.
			pvPGradeTableData = System.Array.Find(Table<PvPGradeTableData>.DataList, info => rank >= info.TeamBattleMinPoint && rank <= info.TeamBattleMaxPoint);
			if(pvPGradeTableData != null) 
				_rankMySlotUI._image_accountLevel.spriteName = pvPGradeTableData.TeamBattleIcon;
			else
				_rankMySlotUI._image_accountLevel.spriteName = string.Empty;			
					
			_rankMySlotUI.SetVipLevel(UserInfo.Instance.GetVipGrade());
		}
	}
	#endregion ButtonMethod
}
