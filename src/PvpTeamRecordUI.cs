/*
 * Shows the team PvP battle record in a fixed pool of 30 slot rows, switched between attack and
 * defence tabs. The panel hides itself on wake. Show builds the pool once and hides every slot. A
 * tab button sets _state, selects its toggle and sends one request for that side's log. The answer
 * fills the first rows, hides the rest, lays out the table and scrolls to the top, and the back
 * buttons hand control to PvpTeamManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class PvpTeamRecordUI : MonoBehaviour
{
	#region Member
	/// <summary>
	/// ATTACK and DEFENCE double as indexes 0 and 1 into _pvpTeamRecordToggle.
	/// </summary>
	public enum RecordState
	{
		NONE = -1,		
		ATTACK= 0,
		DEFENCE,
	}
	public static PvpTeamRecordUI Instance;

	public RecordState _state;
	
	public GameObject 			_pvpTeamRankListObj;
	public GameObject			_tempObj;
	public UITable				_rankTable;
	public UILabel 				static_label_attack;
	public UILabel 				static_label_defence;
	
	public UIDraggableCamera 	_pvpTeamRankDraggableCamera;
	
	public UIToggle[]			_pvpTeamRecordToggle;
	
	/// <summary>
	/// Size of the slot pool; an answer with more entries shows only the first 30.
	/// </summary>
	public readonly int 		kMaxRankSlot = 30;
	public readonly int 		kSlotHeight = 110;

	private S2C_PvpTeamBattleLog _pvpTeamRecordListData = null;
	private List<PvpTeamRecordSlotUI> _recordSlotList = new List<PvpTeamRecordSlotUI>();

	private bool _isWaitList = false;
	private int _currentStartRankIndex = 1;
	private int _currentRankSize = 30;
	private bool _bFirst = true;
	#endregion Member
	
	#region UnityEngine
	void Awake()
	{
		if(Instance == null)
		{
			PacketManager.Instance.AddPacket(PacketType.Pvp_Team_Battle_History, PvpTeamRecrodList_Recv);
			
			Instance = this;
		}
		
		_state = RecordState.ATTACK;
		// The panel starts hidden; Show activates it.
		Hide();
	}
	
	void Start()
	{
		if(null != static_label_attack)
		{
			static_label_attack.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_TownBattleWinRate");
		}
		
		if(null != static_label_defence)
		{
			static_label_defence.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Defence_History");
		}
	}
	#endregion UnityEngine
	
	#region Method
	/// <summary>
	/// Places the camera at y 25 after each answer, disabling a running spring first so it does not
	/// move the camera from there.
	/// </summary>
	private void ResetTopCamera()
	{
		SpringPosition spring = _pvpTeamRankDraggableCamera.GetComponent<SpringPosition>();
		if(null != spring)
        	spring.enabled = false;
        _pvpTeamRankDraggableCamera.gameObject.transform.localPosition =
			new Vector3(_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.x,
						25,
						_pvpTeamRankDraggableCamera.gameObject.transform.localPosition.z);		
	}
	#endregion Method
	
	#region Show/Hide
	/// <summary>
	/// Sends no request; slots stay hidden until a tab button sends and its answer arrives.
	/// </summary>
	public void Show()
	{
		if(_bFirst == true)
		{
			for(int i = 0; i < kMaxRankSlot; ++i)
			{
				GameObject go = NGUITools.AddChild(_pvpTeamRankListObj, _tempObj);
				if(go)
				{
					PvpTeamRecordSlotUI comp = go.GetComponent<PvpTeamRecordSlotUI>();
	        		if(comp)
					{
						comp.SetDraggableCamera(_pvpTeamRankDraggableCamera);
		       			_recordSlotList.Add(comp);
					}
				}
			}

			_bFirst = false;
		}

		this.gameObject.SetActive(true);
		
		for(int i = 0; i < kMaxRankSlot; ++i)
		{
			_recordSlotList[i].gameObject.SetActive(false);
		}
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	#endregion Show/Hide
	
	#region PacketMethod
	/// <summary>
	/// Sends one request whose is_attacker flag follows the tab: true for ATTACK, false for
	/// DEFENCE. Only those two states add a body.
	/// </summary>
	public void PvpTeamRecordList_Send()
	{
		_isWaitList = true;
		CPacket packet = new CPacket();
		
		if(_state == RecordState.ATTACK)
		{
			C2S_PvpTeamBattleLog data = new C2S_PvpTeamBattleLog();
			data.is_attacker = true;
			packet.AddBsonPacket(data, PacketType.Pvp_Team_Battle_History);
		}
		else if(_state == RecordState.DEFENCE)
		{		
			C2S_PvpTeamBattleLog data = new C2S_PvpTeamBattleLog();
			data.is_attacker = false;
			packet.AddBsonPacket(data, PacketType.Pvp_Team_Battle_History);
		}
		
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	/// <summary>
	/// Ignores the answer unless a tab is selected. Slots beyond the log length are hidden, e.g. 8
	/// entries fill slots 0 to 7; each slot is activated before SetSlot fills it.
	/// </summary>
	private void PvpTeamRecrodList_Recv(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		
		if(_state == RecordState.ATTACK || _state == RecordState.DEFENCE)
		{
			_pvpTeamRecordListData = packet.GetBsonPacket<S2C_PvpTeamBattleLog>();
			if(null != _pvpTeamRecordListData)
			{
				_currentRankSize = _pvpTeamRecordListData.log_list.Length;
				for(int i = 0; i < _recordSlotList.Count; ++i)
				{
					if(i >= _currentRankSize)
					{
						if(_recordSlotList[i].gameObject.activeSelf)
						    _recordSlotList[i].gameObject.SetActive(false);
					}
					else
					{
						_recordSlotList[i].gameObject.SetActive(true);
						_recordSlotList[i].SetSlot(_pvpTeamRecordListData.log_list[i]);
					}
				}
				
				_rankTable.Reposition();
				ResetTopCamera();
			}
		}

		_isWaitList = false;
	}
	#endregion PacketMethod
		
	#region ButtonMethod
	public void OnClickAllRank()
	{
		_state = RecordState.ATTACK;
		// Selects the toggle at the state's index, 0 for ATTACK and 1 for DEFENCE below.
		_pvpTeamRecordToggle[(int)_state].value = true;
		PvpTeamRecordList_Send();	
	}
	
	public void OnClickGroupRank()
	{
		_state = RecordState.DEFENCE;
		_pvpTeamRecordToggle[(int)_state].value = true;
		PvpTeamRecordList_Send();			
	}
		
	public void OnRevengeClick()
	{
		// Hides LootedHistoryUI only when it is active in the hierarchy; nothing else happens.
		if(LootedHistoryUI.Instance.gameObject.activeInHierarchy)
		{
			LootedHistoryUI.Instance.Hide();
		}	
	}
	
	public void OnVisitClick()
	{
		
	}
	
	/// <summary>
	/// Closes this panel and returns to the team PvP panel through PvpTeamManager.
	/// </summary>
	public void OnClickBack()
	{
		this.gameObject.SetActive(false);
		PvpTeamManager.Instance.ShowPvpTeamUI();
	}
	/// <summary>
	/// Unlike OnClickBack, leaves this panel's active state alone and only asks PvpTeamManager for
	/// the knight duel panel.
	/// </summary>
	public void OnClikKnightBack()
	{
		PvpTeamManager.Instance.ShowKnightDuelUI();
	}
	#endregion ButtonMethod
}
