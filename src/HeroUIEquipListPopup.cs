using UnityEngine;

/// <summary>
/// Item details popup (CommonUI stage kToolTipItem) opened from the equipment list, a hero's
/// equipment and chat links. It shows the item card and its tooltip, and one button group by the
/// kind of popup: 0 details only, 1 an item in the bag, 2 an item a hero wears, 3 a mix material,
/// 4 a gem. The buttons hand over to HeroUIEquipInfo, or send the gem compose and sell requests.
/// </summary>
public class HeroUIEquipListPopup : MonoBehaviour
{
	private const int BUTTON_NONE = 0;

	public HeroItemCard _itemCard;
	public UILabel _labelToolTip;
	/// <summary>
	/// One button group per popup kind, by index.
	/// </summary>
	public GameObject[] _buttonGroups;

	private ItemInfo _item;

	public void Show(int uid)
	{
		Show(uid, BUTTON_NONE);
	}

	public void Show(int uid, int buttonType)
	{
		ItemInfo item = ItemInven.Instance.GetItemInfo(uid);
		if (item != null)
		{
			Open(item, buttonType);
		}
	}

	/// <summary>
	/// Another player's item: details only.
	/// </summary>
	public void ShowSomeoneHeroItem(ItemInfo item)
	{
		if (item != null)
		{
			Open(item, BUTTON_NONE);
		}
	}

	/// <summary>
	/// An item known only by its table id, such as a gem of the stone inventory; a held stone shows
	/// its count.
	/// </summary>
	public void ShowItemTable(int tableId, int buttonType)
	{
		if (ItemTable.GetProperty(tableId) == null)
		{
			return;
		}

		ItemInfo item = new ItemInfo();
		item.item_table_id = tableId;
		if (ItemInven.Instance.StoneList != null)
		{
			StoneInfo stone = ItemInven.Instance.StoneList.Find(rhs => rhs.stone_id == tableId);
			if (stone != null)
			{
				item.StoneGemInfo = stone;
				item.stack_count = stone.count;
			}
		}
		Open(item, buttonType);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		_item = null;

		if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
		{
			CommonUI.Instance.Hide();
		}
	}

	private void Open(ItemInfo item, int buttonType)
	{
		_item = item;

		if (!gameObject.activeInHierarchy && CommonUI.Instance != null)
		{
			CommonUI.Instance.SwitchState(CommonUI.LocalState.kToolTipItem);
		}
		gameObject.SetActive(true);

		if (item.StoneGemInfo != null)
		{
			_itemCard.UpdateCard(item.StoneGemInfo);
		}
		else
		{
			_itemCard.UpdateCard(item);
		}
		_labelToolTip.text = item.tableData.ToolTip;

		for (int i = 0; i < _buttonGroups.Length; i++)
		{
			if (_buttonGroups[i] != null)
			{
				_buttonGroups[i].SetActive(i == buttonType);
			}
		}
	}

	public void OnClickEquip()
	{
		if (_item != null && HeroUIEquipInfo.Instance != null)
		{
			int uid = _item.uid;
			Hide();
			HeroUIEquipInfo.Instance.OnEquip(uid);
		}
	}

	public void OnClickUnEquip()
	{
		if (_item != null && HeroUIEquipInfo.Instance != null)
		{
			int uid = _item.uid;
			Hide();
			HeroUIEquipInfo.Instance.OnUnEquip(uid);
		}
	}

	public void OnClickSell()
	{
		if (_item != null && HeroUIEquipInfo.Instance != null)
		{
			ItemInfo item = _item;
			Hide();
			HeroUIEquipInfo.Instance.OnEquipSell(item.uid, item.stack_count);
		}
	}

	public void OnClickUse()
	{
		if (_item != null && HeroUIEquipInfo.Instance != null && HeroUIEquipList.Instance != null)
		{
			// The use request reads the list's selected uid.
			HeroUIEquipList.Instance.getSelectItemUid = _item.uid;
			Hide();
			HeroUIEquipInfo.Instance.Send_C2S_Item_Consume_Use();
		}
	}

	/// <summary>
	/// A bag item on the mix screen: it goes into the mix's next free slot.
	/// </summary>
	public void OnClickMix()
	{
		if (_item != null && HeroUIEquipMix.Instance != null)
		{
			int uid = _item.uid;
			Hide();
			HeroUIEquipMix.Instance.OnSelectMaterial(uid);
		}
	}

	public void OnClickEnchant()
	{
		if (_item != null && HeroUIEquipInfo.Instance != null)
		{
			int uid = _item.uid;
			Hide();
			HeroUIEquipInfo.Instance.OnClickEnchant(uid);
		}
	}

	public void OnClickInlay()
	{
		if (_item != null && HeroUIEquipInfo.Instance != null)
		{
			int uid = _item.uid;
			Hide();
			HeroUIEquipInfo.Instance.OnClickInlay(uid);
		}
	}

	/// <summary>
	/// Combines gems of this kind into the next one; the reply (HeroUIEquipInfo) closes the popup.
	/// </summary>
	public void OnClickStoneCompose()
	{
		if (_item != null)
		{
			C2S_Item_Stone_Compose bson = new C2S_Item_Stone_Compose();
			bson.stone_id = _item.item_table_id;
			bson.be_all = false;
			CPacket packet = new CPacket();
			packet.AddBsonPacket(bson, PacketType.Item_Stone_Compose);
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
	}

	public void OnClickStoneSell()
	{
		if (_item != null)
		{
			C2S_Item_Stone_Sell bson = new C2S_Item_Stone_Sell();
			bson.stone_id = _item.item_table_id;
			bson.be_all = false;
			CPacket packet = new CPacket();
			packet.AddBsonPacket(bson, PacketType.Item_Stone_Sell);
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
	}

	public void OnClickClose()
	{
		Hide();
	}
}
