/*
 * Shows knight-duel battle history in the record panel inherited from PvpTeamRecordUI, reusing its
 * list object, slot prefab, table, toggles and draggable camera. ShowKnight builds the slots once
 * and hides them. The attack and defence handlers set the toggle and _state, then request the log
 * with is_attacker true or false. The reply handler fills one slot per log entry, hides the rest
 * and moves the camera back to the top.
 */
using UnityEngine;
using System.Collections.Generic;

public class KnightDuelRecordUI : PvpTeamRecordUI
{
	public static KnightDuelRecordUI Instance;
	S2C_KnightDuel_Log _knightDuelRecordData;
	
	private bool isFirst = true;
	private List<PvpTeamRecordSlotUI> _recordList = new List<PvpTeamRecordSlotUI>();
	private int _curRankSize = 30;
	
	public void ShowKnight()
	{
		// Slots are created on the first call only; later calls reuse _recordList.
		if(isFirst)
		{
			for(int i = 0 ; i < kMaxRankSlot ; ++i)
			{
				GameObject temp_object = NGUITools.AddChild(_pvpTeamRankListObj, _tempObj);
				if(temp_object)
				{
					PvpTeamRecordSlotUI temp = temp_object.GetComponent<PvpTeamRecordSlotUI>();
					if(temp)
					{
						temp.SetDraggableCamera(_pvpTeamRankDraggableCamera);
						_recordList.Add(temp);
					}
				}
			}
			
			isFirst = false;
		}
		
		gameObject.SetActive(true);
		
		// Indexes _recordList up to kMaxRankSlot, so each clone must carry a PvpTeamRecordSlotUI.
		// Rows stay hidden until a log reply fills them.
		for(int i = 0; i < kMaxRankSlot; i++)
		{
			_recordList[i].gameObject.SetActive(false);
		}
	}
	
	
	
	void Awake()
	{
		if(Instance == null)
		{
			Instance = this;
		}
		
		PacketManager.Instance.AddPacket(PacketType.knight_battle_history,Recv_S2C_KnightDuel_Log);		
		// The panel starts on the attack tab and hidden.
		_state = RecordState.ATTACK;
		Hide();
	}
	
	public void OnClickAttackGroup()
	{
		_pvpTeamRecordToggle[0].value = true;
		_state = RecordState.ATTACK;
		
		Send_C2S_KnightDuel_Log(true);
	}
	
	public void OnClickDefenceGroup()
	{
		_pvpTeamRecordToggle[1].value = true;
		_state = RecordState.DEFENCE;

		Send_C2S_KnightDuel_Log(false);
	}
	
	public void Send_C2S_KnightDuel_Log(bool is_attacker)
	{
		CPacket CSpacket = new CPacket();
		C2S_KnightDuel_Log PSacket = new C2S_KnightDuel_Log();
		PSacket.is_attacker = is_attacker;
		CSpacket.AddBsonPacket(PSacket, PacketType.knight_battle_history);
		ClientSocket.Instance.SendPacketWaitRequest(CSpacket);
	}
	
	void Recv_S2C_KnightDuel_Log( CPacket packet )
	{
		ConnectUI.Instance.Hide ();
        _knightDuelRecordData = packet.GetBsonPacket<S2C_KnightDuel_Log>();

		
		if (_knightDuelRecordData!=null)
		{
			PvpTeamRecordSlotUI[] slot = _pvpTeamRankListObj.GetComponentsInChildren<PvpTeamRecordSlotUI>();
			
			_curRankSize = _knightDuelRecordData.log_list.Length;
			
			// With 12 log entries, slots 0 to 11 are filled and the rest hidden. Entries past
			// _recordList.Count are not shown.
			for (int i = 0; i < _recordList.Count; i++)
			{
				if (i >= _curRankSize)
				{
					if (_recordList[i].gameObject.activeSelf)
					{
						_recordList[i].gameObject.SetActive(false);
					}
					continue;
				}
				
				_recordList[i].gameObject.SetActive(true);
				_recordList[i].SetKnightSlot(_knightDuelRecordData.log_list[i]);
				
			}
			
			_rankTable.Reposition();
			
			ResetTopCamera();
		}	
	}

	private void ResetTopCamera()
	{
		SpringPosition sp = _pvpTeamRankDraggableCamera.GetComponent<SpringPosition>();
		if (sp != null)
		{
			sp.enabled = false;
		}
		// The spring is disabled first, so a running SpringPosition does not pull the camera away
		// from y 25.
		_pvpTeamRankDraggableCamera.gameObject.transform.localPosition = new Vector3( _pvpTeamRankDraggableCamera.gameObject.transform.localPosition.x, 25, _pvpTeamRankDraggableCamera.gameObject.transform.localPosition.z);
	}

	
}
