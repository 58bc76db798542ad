using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gem inlay screen (equip state kStateInlay). The active item's sockets hold gem table ids
/// (ItemInfo.Slot); gems picked from the jewel list fill the empty sockets, and Item_Stone_Inlay
/// sets the newly picked ones. Gems already set stay until they are dismantled.
/// </summary>
public class HeroUIEquipInlay : HeroUIEquipBase
{
	public static HeroUIEquipInlay Instance;

	public HeroItemCardSmall _baseCard;
	/// <summary>
	/// One card per socket.
	/// </summary>
	public HeroItemCardSmall[] _slotCards;
	public UIButton _buttonInlay;

	/// <summary>
	/// Gem table id per socket: the item's set gems plus the ones picked here, 0 when empty.
	/// </summary>
	private int[] _selectGems = new int[0];

	/// <summary>
	/// Inlaying fills free sockets and has no exp to overflow, so it never asks for confirmation.
	/// </summary>
	public bool IsFullSuccessRate { get { return false; } }

	private void Awake()
	{
		if (Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		Instance = this;
	}

	private void Start()
	{
		PacketManager.Instance.AddPacket(PacketType.Item_Stone_Inlay, new EventHandler(Recv_S2C_Item_Stone_Inlay));
	}

	public override void Show()
	{
		if (HeroUIManager.Instance != null && HeroUIEquip.Instance != null && TopInfoUI.Instance != null)
		{
			base.Show();

			SwitchStage(1);
		}
	}

	public override void Hide()
	{
		if (this.IsActive)
		{
			base.Hide();

			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEquip);
		}
	}

	protected override void Initiate()
	{
		if (0 < base._stageNum && HeroUIEquip.Instance != null)
		{
			HeroUIEquip.Instance.ClearSubStates();
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEquipInlay);

			ItemInfo baseItem = GetBaseItem();
			_selectGems = (baseItem != null) ? (int[])baseItem.Slot.Clone() : new int[0];
			Refresh();
		}
	}

	private ItemInfo GetBaseItem()
	{
		if (HeroUIEquip.Instance == null || HeroUIEquip.Instance.ActiveItem == null)
		{
			return null;
		}
		return ItemInven.Instance.GetItemInfo(HeroUIEquip.Instance.ActiveItem.uid);
	}

	public int GetBaseItemTableid()
	{
		return (HeroUIEquip.Instance != null && HeroUIEquip.Instance.ActiveItem != null) ? HeroUIEquip.Instance.ActiveItem.item_table_id : 0;
	}

	public bool IsMaterialItem(int tableId)
	{
		return 0 < tableId && System.Array.IndexOf(_selectGems, tableId) >= 0;
	}

	/// <summary>
	/// True when every socket of the item is filled, counting the gems picked here for the active
	/// item.
	/// </summary>
	public bool SelectGemFull(int itemUid)
	{
		int[] sockets = _selectGems;
		ItemInfo baseItem = GetBaseItem();
		if (baseItem == null || baseItem.uid != itemUid)
		{
			ItemInfo item = ItemInven.Instance.GetItemInfo(itemUid);
			if (item == null)
			{
				return false;
			}
			sockets = item.Slot;
		}
		return System.Array.IndexOf(sockets, 0) < 0;
	}

	/// <summary>
	/// Puts the gem into the first empty socket.
	/// </summary>
	public void OnSelectMaterial(int tableId)
	{
		int socket = System.Array.IndexOf(_selectGems, 0);
		if (0 < tableId && 0 <= socket)
		{
			_selectGems[socket] = tableId;
			Refresh();
		}
	}

	/// <summary>
	/// True when the gem is already set in the item, which this screen cannot take out.
	/// </summary>
	public bool OnUnSelectMaterialReturn(int tableId)
	{
		ItemInfo baseItem = GetBaseItem();
		return baseItem != null && 0 < tableId && System.Array.IndexOf(baseItem.Slot, tableId) >= 0 && !IsNewlyPicked(tableId);
	}

	/// <summary>
	/// Takes back a gem picked here; false when it was not picked here.
	/// </summary>
	public bool OnUnSelectMaterial(int tableId)
	{
		ItemInfo baseItem = GetBaseItem();
		for (int i = 0; i < _selectGems.Length; i++)
		{
			if (_selectGems[i] == tableId && IsPickedHere(baseItem, i))
			{
				_selectGems[i] = 0;
				Refresh();
				return true;
			}
		}
		return false;
	}

	private bool IsNewlyPicked(int tableId)
	{
		ItemInfo baseItem = GetBaseItem();
		for (int i = 0; i < _selectGems.Length; i++)
		{
			if (_selectGems[i] == tableId && IsPickedHere(baseItem, i))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when socket i holds a gem picked here rather than one the item already had.
	/// </summary>
	private bool IsPickedHere(ItemInfo baseItem, int i)
	{
		return 0 < _selectGems[i] && (baseItem == null || i >= baseItem.Slot.Length || baseItem.Slot[i] != _selectGems[i]);
	}

	private List<InlayInfo> GetNewInlays()
	{
		List<InlayInfo> inlays = new List<InlayInfo>();
		ItemInfo baseItem = GetBaseItem();
		for (int i = 0; i < _selectGems.Length; i++)
		{
			if (IsPickedHere(baseItem, i))
			{
				InlayInfo inlay = new InlayInfo();
				inlay.slot_id = i;
				inlay.stone_id = _selectGems[i];
				inlays.Add(inlay);
			}
		}
		return inlays;
	}

	private void Refresh()
	{
		ItemInfo baseItem = GetBaseItem();
		if (baseItem == null)
		{
			return;
		}

		_baseCard.UpdateCard(baseItem.uid, false);
		for (int i = 0; i < _slotCards.Length; i++)
		{
			if (i < _selectGems.Length && 0 < _selectGems[i])
			{
				_slotCards[i].UpdateCardTable(_selectGems[i], false);
			}
			else
			{
				_slotCards[i].ClearCard(true);
			}
		}

		_buttonInlay.isEnabled = 0 < GetNewInlays().Count;
	}

	public void OnClickInlay()
	{
		List<InlayInfo> inlays = GetNewInlays();
		ItemInfo baseItem = GetBaseItem();
		if (baseItem == null || inlays.Count == 0)
		{
			return;
		}

		OnUpdateStart();

		C2S_Item_Stone_Inlay bson = new C2S_Item_Stone_Inlay();
		bson.item_id = baseItem.uid;
		bson.inlays = inlays.ToArray();

		CPacket packet = new CPacket();
		packet.AddBsonPacket(bson, PacketType.Item_Stone_Inlay);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	/// <summary>
	/// On success the item's sockets take the picked gems and the stone inventory is asked for
	/// again, since the gems left it.
	/// </summary>
	public void Recv_S2C_Item_Stone_Inlay(CPacket packet)
	{
		if (packet == null)
		{
			return;
		}

		S2C_Item_Stone_Inlay result = packet.GetBsonPacket<S2C_Item_Stone_Inlay>();
		OnUpdateFinish();

		if (result != null && result.result == 0)
		{
			ItemInfo baseItem = GetBaseItem();
			if (baseItem != null)
			{
				baseItem.Slot = (int[])_selectGems.Clone();
			}

			ItemInven.Instance.Send_C2S_Item_Stone_Inven();
			UserInfo.Instance.SendUserInfo(false);
			Refresh();
			HeroUIEquipList.Instance.OnSelectItemInlayDefault(_selectGems);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MaterialWrong"));
		}
	}

	public void OnClickClose()
	{
		HeroUIEquip.Instance.SwitchState(HeroUIConst.EquipStateType.kStateInfo);
	}
}
