using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The raids on the player's town since the last logout, shown after login. Show asks the server;
/// the popup opens only when the reply holds such raids. Each row offers revenge and a visit.
/// </summary>
public class LootedHistoryUI : MonoBehaviour
{
	public static LootedHistoryUI Instance;

	public UIGrid _grid;
	public GameObject _slotRes;

	List<TownBattleDefenceSlotUI> _slots = new List<TownBattleDefenceSlotUI>();

	void Awake()
	{
		Instance = this;
		PacketManager.Instance.AddPacket(PacketType.Town_Battle_LogoutLootedHistory, Recv_S2C_Town_Battle_LogoutLootedHistory);
		gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void Show()
	{
		C2S_Town_Battle_History body = new C2S_Town_Battle_History();
		body.is_attack = false;
		CPacket packet = new CPacket();
		packet.AddBsonPacket(body, PacketType.Town_Battle_LogoutLootedHistory);
		ClientSocket.Instance.SendPacket(packet);
	}

	void Recv_S2C_Town_Battle_LogoutLootedHistory(CPacket packet)
	{
		S2C_Town_Battle_History data = packet.GetBsonPacket<S2C_Town_Battle_History>();
		if (data == null || data.history_list == null)
		{
			return;
		}
		TownBattleHistoryInfo[] recent = Array.FindAll(data.history_list, info => info != null && info.recent_logout_history);
		if (recent.Length == 0)
		{
			return;
		}

		gameObject.SetActive(true);
		for (int i = 0; i < _slots.Count; ++i)
		{
			Destroy(_slots[i].gameObject);
		}
		_slots.Clear();
		for (int i = 0; i < recent.Length; ++i)
		{
			TownBattleDefenceSlotUI slot = NGUITools.AddChild(_grid.gameObject, _slotRes).GetComponent<TownBattleDefenceSlotUI>();
			slot.SetSlot(recent[i], data.is_attack);
			_slots.Add(slot);
		}
		_grid.Reposition();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
