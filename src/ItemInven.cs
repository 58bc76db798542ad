/*
 * Keeps the client's copy of the player's item inventory and gem list in step with the server, and
 * answers inventory, equipment and new-item queries for the UI. Full inventory packets replace the
 * item list and delta packets patch it. Both then rebuild the uid-keyed dictionary through
 * ClearInfoList, UpdateInfoLists and UpdateEquipItems, in that order, because the dictionary is
 * filled with Dictionary.Add and the equip pass looks items up in it. Equip and unequip calls
 * write item uids into HeroInven's hero records and equipCharacter into items. Per-tab "new"
 * timestamps are kept in PlayerPrefs under keys prefixed with the login user id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class ItemInven : MonoBehaviour
{
	/// <summary>
	/// Singleton set in Awake; other classes reach the inventory through it.
	/// </summary>
	public static ItemInven Instance;

	/// <summary>
	/// False while an inventory request is outstanding, set true once a full or delta inventory
	/// packet has been applied.
	/// </summary>
	private bool _update = false;
	private bool _updateStone = false;

	/// <summary>
	/// Items keyed by uid, rebuilt from _itemInven.item after every inventory packet; equip lookups
	/// and GetItemInfo read only this dictionary.
	/// </summary>
	private Dictionary<int, ItemInfo> _infoLists = new Dictionary<int, ItemInfo>();

	// kInventory items whose table id already carries the enchant offset.
	private HashSet<ItemInfo> _enchantOffsetApplied = new HashSet<ItemInfo>();

	public Dictionary<int, ItemInfo> InfoLilsts
	{
		get { return _infoLists; }
	}

	public bool IsUpdate
	{
		get { return _update; }
	}

	public bool IsUpdateStone
	{
		get { return _updateStone; }
	}

	private CItemInvenData _itemInven = new CItemInvenData();

	public CItemInvenData ItemInvenData
	{
		get { return _itemInven; }
	}


	//=================================================================
	//	New표시 시간
	//=================================================================
	bool _isUpdateTimeNewSign = false;
	/// <summary>
	/// Values are server-time seconds; an unequipped item counts as new when its create_time is
	/// later than the value for its tab.
	/// </summary>
	private long[] _newSignUpdateTimes = new long[8]; // 0 = 소모, 1 = 무기, 2 = 방어구, 3 = 장신구, 4 = 부적, 5 = 영약, 6 = 보석, 7 = 진화재료
	private const string KEY_ITEM_CONSUME = "_ItemTabConsumeUpdateTime"; // 소모
	private const string KEY_ITEM_WEAPON = "_ItemTabWeaponUpdateTime"; // 무기
	private const string KEY_ITEM_ARMOR = "_ItemTabArmorUpdateTime"; // 방어구
	private const string KEY_ITEM_ACCESSORY = "_ItemTabAccessoryUpdateTime"; // 장신구
	private const string KEY_ITEM_ATTRIBUTE = "_ItemTabAttributeUpdateTime"; // 부적
	private const string KEY_ITEM_POTION = "_ItemTabPotionUpdateTime"; // 영약
	private const string KEY_ITEM_JEWEL = "_ItemTabJewelUpdateTime"; // 보석
	/// <summary>
	/// Each key is used with the login user id prefixed, so stored times are kept per account.
	/// </summary>
	private const string KEY_ITEM_EVOLUTION = "_ItemTabEvolutionUpdateTime";

	//=================================================================
	//	CallBack Handler
	//=================================================================
	public BaseCallBack ItemCallBack = new BaseCallBack();

	/// <summary>
	/// Keeps the first instance; any later copy destroys its own GameObject so only one handler set
	/// is ever live.
	/// </summary>
	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	/// <summary>
	/// Registers the receive handlers for full and delta inventory packets with the packet manager.
	/// </summary>
	void Start()
	{
		PacketManager.Instance.AddPacket(PacketType.Item_Inven, new EventHandler(Recv_S2C_Item_Inven));
		PacketManager.Instance.AddPacket(PacketType.Item_Changed, new EventHandler(Recv_S2C_Item_Change));
	}

	/// <summary>
	/// Clears the update flag, makes sure the receive handler is registered, and sends an empty
	/// inventory request; bWait picks SendPacketWaitRequest over plain SendPacket. IsUpdate turns
	/// true again only when Recv_S2C_Item_Inven or Recv_S2C_Item_Change runs.
	/// </summary>
	public void Send_C2S_Item_Inven(bool bWait = true)
	{
		// 실행
		OnUpdate();

		if (PacketManager.Instance._packetEvent.ContainsKey(PacketType.Item_Inven) == false)
		{
			PacketManager.Instance.AddPacket(PacketType.Item_Inven, new EventHandler(Recv_S2C_Item_Inven));
		}

		CPacket packet = new CPacket();
		C2S_Item_Inven rot = new C2S_Item_Inven();
		packet.AddBsonPacket(rot, PacketType.Item_Inven);

		// 송신
		if (bWait)
		{
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
		else
		{
			ClientSocket.Instance.SendPacket(packet);
		}

		// 완료
		_update = false;
	}

	/// <summary>
	/// Applies a delta packet: added, deleted and modified items are matched by uid against the
	/// current list, then the dictionary and equip links are rebuilt. Unlike the full inventory
	/// handler, ItemCallBack is not run here.
	/// </summary>
	public void Recv_S2C_Item_Change(CPacket packet)
	{
		S2C_Item_Changed item_change = packet.GetBsonPacket<S2C_Item_Changed>();

		if (item_change.addItems != null && 0 < item_change.addItems.Length)
		{
			for (int i = 0; i < item_change.addItems.Length; i++)
			{
				// An added item already held by uid only takes the new stack_count; the existing
				// instance stays in place.
				ItemInfo iteminfo = _itemInven.item.Find(rsh => rsh.uid == item_change.addItems[i].uid);
				if (iteminfo == null)
				{
					_itemInven.item.Add(item_change.addItems[i]);

					// 인벤토리 아이템은 인벤토리 갯수 더해짐
					if (item_change.addItems[i].tableData.CheckInBag())	// InvenType.INVEN
					{
						// Bag count grows only for items new to the list whose table data says
						// they live in the bag.
						_itemInven.item_inven_count++;
					}
				}
				else
				{
					iteminfo.stack_count = item_change.addItems[i].stack_count;
				}
			}
		}

		if (item_change.delItems != null && 0 < item_change.delItems.Length)
		{
			for (int i = 0; i < item_change.delItems.Length; i++)
			{
				ItemInfo iteminfo = _itemInven.item.Find(rsh => rsh.uid == item_change.delItems[i].uid);
				if (iteminfo != null)
				{
					// The delete entry carries an amount to subtract, not a new total: a stack of
					// 5 with count 2 leaves 3, while count 5 or more drops the stack to 0 or below
					// and removes the item.
					iteminfo.stack_count -= item_change.delItems[i].count;

					if (iteminfo.stack_count <= 0)
					{
						_itemInven.item.Remove(iteminfo);
					}
				}
			}
		}

		// 스택 카운트만 변경 되는 경우, modifyItems 에 append 됨
		if (item_change.modifyItems != null && 0 < item_change.modifyItems.Length)
		{
			for (int i = 0; i < item_change.modifyItems.Length; i++)
			{
				ItemInfo iteminfo = _itemInven.item.Find(rsh => rsh.uid == item_change.modifyItems[i].uid);
				if (iteminfo != null)
				{
					// The held instance is replaced by the incoming one, which lands at the end of
					// the list until the next sort in UpdateInfoLists.
					_itemInven.item.Remove(iteminfo);
					_itemInven.item.Add(item_change.modifyItems[i]);
				}
			}
		}

		// Clear must precede UpdateInfoLists, which uses Dictionary.Add and throws on a uid
		// already present.
		ClearInfoList();
		UpdateInfoLists();
		UpdateEquipItems();

		_update = true;
	}

	/// <summary>
	/// Replaces the whole inventory with the server's list, rebuilds the dictionary and equip
	/// links, runs registered callbacks, then refreshes whichever TopInfo-driven hero panel is
	/// open.
	/// </summary>
	public void Recv_S2C_Item_Inven(CPacket packet)
	{
		S2C_Item_Inven data = packet.GetBsonPacket<S2C_Item_Inven>();

		if(_itemInven.item != null)
		{
			_itemInven.item.Clear();
		}
		else
		{
			_itemInven.item = new List<ItemInfo>();
		}

		// The received items are fresh instances, so the set recording which ones already had the
		// enchant offset added is reset here.
		_itemInven.item = data.item.ToList();
		_enchantOffsetApplied.Clear();
		_itemInven.item_inven_count = data.item_inven_count;

		ClearInfoList();
		UpdateInfoLists();
		UpdateEquipItems();

		_update = true;

		// 등록된 알림 메서드 처리
		ItemCallBack.ExecuteCallBack();

		// TopInfo가 표시되고 있는 경우 장착/재화 판매/강화/연성 패킷 받은 후 2D, 3D 카드 리프레쉬
		// TopInfoUIState.kEquipSellAllReady 항목은 TopInfoUI의 CheckEvolution 메서드에서 설정
		// kNone 항목은 TopInfo의 Start와 DeleteCoroutine 참고
		if (TopInfoUI.Instance && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kEquipSellAllReady) {
			// These calls go through the other panels' Instance fields, which the TopInfoUI state
			// check is taken to mean are present.
			HeroUIEquipList.Instance.CancelEquipSellAll();
			HeroUIEquipList.Instance.RefreshCard();
		} else if (TopInfoUI.Instance && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kSpecialize) {
			HeroSpecializeUI.Instance.RefreshDetail();
		}
	}
	
	/// <summary>
	/// True when any held item has the plunder-speed item type.
	/// </summary>
	public bool IsHaveTownBattleSpeedUpItem()
	{
		ItemInfo item = _itemInven.item.Find(rsh => rsh.tableData.ItemType == ItemTypeEnum.kPlunderSpeed);
		if(item != null)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// Matches item_table_id, which for kInventory-type items already includes the enchant offset
	/// added in UpdateInfoLists; returns the first match or null.
	/// </summary>
	public ItemInfo GetItem(int itemid)
	{
		if (_itemInven.item == null)
			return null;

		ItemInfo info = _itemInven.item.Find(rsh => rsh.item_table_id == itemid);

		if (info == null)
		{
			return null;
		}

		return info;
	}

    /// <summary>
    /// ItemTableID로 이벤트 아이템 획득
    /// </summary>
    /// <param name="item_table_id">ItemTable Key 값</param>
    public ItemInfo GetEventGatherItem(int item_table_id)
    {
        // Matches the table row's ID rather than item_table_id, and only among gather-coin items.
        ItemInfo info = _itemInven.item.Find(rsh => rsh.tableData.ItemType == ItemTypeEnum.kGatherCoin && rsh.tableData.ID == item_table_id);

        if (info != null)
            return info;

        return null;
    }

    /// <summary>
    /// Sums stack_count over every entry sharing the table id, so two stacks of 3 and 4 give 7; 0
    /// when none match.
    /// </summary>
    public int GetItemCountByTableID(int tableID)
    {
		int itemCount = 0;
		for ( int i = 0; i < _itemInven.item.Count; ++i )
		{
			if (_itemInven.item[i].item_table_id == tableID)
				itemCount += _itemInven.item[i].stack_count;
		}

		return itemCount;
    }

	/// <summary>
	/// Returns only the first entry with that table id, not a merged stack.
	/// </summary>
	public ItemInfo GetItemInfoByTableID(int tableID)
	{
		for (int i = 0; i < _itemInven.item.Count; ++i)
		{
			if (_itemInven.item[i].item_table_id == tableID)
				return _itemInven.item[i];
		}

		return null;
	}

	public void OnUpdate()
	{
		_update = false;
	}

	/// <summary>
	/// 영웅목록에 표시된 영웅들이 장착하고 있는 아이템의 장착자 uid 를 할당 - 서버 전송으로 받은 목록 활용
	/// </summary>
	void UpdateEquipItems()
	{
		// Needs both this dictionary and HeroInven's data; otherwise nothing is linked and a log
		// line is written.
		if (null != _infoLists && null != HeroInven.Instance && null != HeroInven.Instance.InfoLists)
		{
			int nHeroCount = HeroInven.Instance.HeroCount();

			HeroInfo[] infos = HeroInven.Instance.HeroInvenData.hero.ToArray();
			HeroInfo heroInfo;

			// One slot per equip position, in the order weapon, armor, shield, helmet, shoes,
			// accessory, necklace, ring, bracelet, attribute; all ten are overwritten for each
			// hero, so reusing the array across heroes carries nothing over.
			int[] tmpArray = new int[10];
			//아이템 uid
			int nItemId = 0;

			//아이템 uid 리스트
			List<int[]> arrItemId = new List<int[]>();

			for (int i = 0; i < nHeroCount; ++i)
			{
				int arr_index = 0;
				heroInfo = infos[i];
				int check_index = 0;

				//weapone
				check_index = 0;
				if (0 < heroInfo.weapon_id)
				{
					// A hero slot pointing at a uid that is no longer in the dictionary is cleared
					// in HeroInven, and 0 is recorded so no item is linked for that slot.
					if (_infoLists.ContainsKey(heroInfo.weapon_id))
						check_index = heroInfo.weapon_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.KWeapon);
				}
				tmpArray[arr_index++] = check_index;

				//armor
				check_index = 0;
				if (0 < heroInfo.armor_id)
				{
					if (_infoLists.ContainsKey(heroInfo.armor_id))
						check_index = heroInfo.armor_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.KAramor);
				}
				tmpArray[arr_index++] = check_index;

				check_index = 0;
				if (0 < heroInfo.shield_id)
				{
					if (_infoLists.ContainsKey(heroInfo.shield_id))
						check_index = heroInfo.shield_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.kShield);
				}
				tmpArray[arr_index++] = check_index;

				//helmet
				check_index = 0;
				if (0 < heroInfo.helmet_id)
				{
					if (_infoLists.ContainsKey(heroInfo.helmet_id))
						check_index = heroInfo.helmet_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.KHelmet);
				}
				tmpArray[arr_index++] = check_index;

				//shoes
				check_index = 0;
				if (0 < heroInfo.shoes_id)
				{
					if (_infoLists.ContainsKey(heroInfo.shoes_id))
						check_index = heroInfo.shoes_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.KShoes);
				}
				tmpArray[arr_index++] = check_index;

				//accessory
				check_index = 0;
				if (0 < heroInfo.accessory_id)
				{
					if (_infoLists.ContainsKey(heroInfo.accessory_id))
						check_index = heroInfo.accessory_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.KAccessory);
				}
				tmpArray[arr_index++] = check_index;

				check_index = 0;
				if (0 < heroInfo.necklace_id)
				{
					if (_infoLists.ContainsKey(heroInfo.necklace_id))
						check_index = heroInfo.necklace_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.KNecklace);
				}
				tmpArray[arr_index++] = check_index;

				check_index = 0;
				if (0 < heroInfo.ring_id)
				{
					if (_infoLists.ContainsKey(heroInfo.ring_id))
						check_index = heroInfo.ring_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.KRing);
				}
				tmpArray[arr_index++] = check_index;

				check_index = 0;
				if (0 < heroInfo.bracelet_id)
				{
					if (_infoLists.ContainsKey(heroInfo.bracelet_id))
						check_index = heroInfo.bracelet_id;
					else
						HeroInven.Instance.ResetHeroEquipItem(heroInfo.uid, EquipPosEnum.KBracelet);
				}
				tmpArray[arr_index++] = check_index;

				//substance
				check_index = 0;
				// The attribute slot is taken as is, without the dictionary check and reset used
				// for the other positions; the loop below still links it only if the uid is
				// present.
				if (0 < heroInfo.attribute_id)
				{
					check_index = heroInfo.attribute_id;
				}
				tmpArray[arr_index++] = check_index;

				arrItemId.Clear();

				// Writes the hero uid into each equipped item, which is what ItemBoxCount and the
				// new-sign check use to tell equipped items from loose ones.
				for (int j = 0; j < tmpArray.Length; j++)
				{
					nItemId = tmpArray[j];
					if (0 < nItemId && _infoLists.ContainsKey(nItemId))
					{
						_infoLists[nItemId].equipCharacter = heroInfo.uid;
					}
				}

			}
		}
		else
		{
			Debug.Log("Abort execute method [not prepare variables]");
		}
	}


	/// <summary>
	/// 전달 받은 인벤토리 데이터 정렬
	/// </summary>
	void UpdateInfoLists()
	{
		// Sorts _itemInven.item in place, since arrList is the same list object, then fills
		// _infoLists by uid in that order. The sort, the enchant offset and the move to the end
		// happen only when more than one item is held.
		if (_itemInven != null && 0 < _itemInven.item.Count)
		{
			ItemInfo defaultInfo;

			List<ItemInfo> arrList = new List<ItemInfo>();

			//인벤토리 데이터가 있다면
			if (null != _itemInven.item && 0 < _itemInven.item.Count)
			{
				arrList = _itemInven.item;

				if (1 < arrList.Count)
				{
					arrList.Sort((ItemInfo x, ItemInfo y) => ItemSort(x, y));
					List<int> arrItems = new List<int>();
					for (int i = 0; i < arrList.Count; i++)
					{
						if (arrList[i] != null)
						{
							if (arrList[i].tableData != null && arrList[i].tableData.ItemType == ItemTypeEnum.kInventory)
							{
								// HashSet.Add returns false for an instance already handled, so a
								// kInventory item gets its offset of enchant minus one only once
								// per received instance: table id 1000 with enchant 3 becomes
								// 1002, enchant 1 leaves it at 1000.
								if (_enchantOffsetApplied.Add(arrList[i]))
									arrList[i].item_table_id += arrList[i].enchant - 1;
								arrItems.Add(i);
							}
							else if (arrList[i].tableData.ItemType == ItemTypeEnum.kPlunderSpeed)
							{
								arrItems.Add(i);
							}
						}
					}
					
					if (0 < arrItems.Count)
					{
						ItemInfo tmpInfo;
						// Walking the indices from last to first keeps the smaller ones valid,
						// since each removal happens above them. With [A,B,C,D] and A, C marked: C
						// moves to give [A,B,D,C], then A gives [B,D,C,A], so the moved items end
						// up in reverse of their sorted order.
						for (int i = arrItems.Count - 1; 0 <= i; i--)
						{
							tmpInfo = null;
							tmpInfo = arrList[arrItems[i]];
							arrList.RemoveAt(arrItems[i]);
							arrList.Insert(arrList.Count, tmpInfo);
						}
					}
				}

				// 리스트를 다 담았다면
				if (null != arrList)
				{
					//담아놓은 리스트에 체크하면서.. 
					for (int i = 0; i < arrList.Count; i++)
					{
						// 리스트에 속한 오브젝트를 가져오고
						if (null != arrList[i])
						{
							// 리스트에서 가져온 객체의 인덱스 넘버를 가져오자
							defaultInfo = arrList[i];
							// 해당 포지션에 있는 객체를 가져왔으니 없으면 넣어주고 그렇지 않으면 패스합니다.
							if (null != defaultInfo)
							{
								// Dictionary.Add throws if a uid repeats, so the list is expected
								// to hold each uid once and the dictionary must have been cleared
								// first.
								_infoLists.Add(defaultInfo.uid, defaultInfo);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// ItemSort
	/// </summary>
	int ItemSort(ItemInfo src, ItemInfo dest)
	{
		// Orders by table Grade descending, then ItemGrade descending, then enchant descending,
		// with 0 only when all three match; if either side or its table data is null the result is
		// 1.
		if (src != null && src.tableData != null && dest != null && dest.tableData != null)
		{
			if (src.tableData.Grade > dest.tableData.Grade)
			{
				return -1;
			}
			else if (src.tableData.Grade == dest.tableData.Grade)
			{
				if (src.tableData.ItemGrade > dest.tableData.ItemGrade)
				{
					return -1;
				}
				else if (src.tableData.ItemGrade == dest.tableData.ItemGrade)
				{
					if (src.enchant > dest.enchant)
					{
						return -1;
					}
					else if (src.enchant == dest.enchant)
					{
						return 0;
					}
					return 1;
				}
				return 1;
			}
			return 1;
		}
		return 1;
	}

	// 인벤토리 리스트 포지션 초기화
	void ClearInfoList()
	{
		if (null != _infoLists && 0 != _infoLists.Count)
			_infoLists.Clear();
	}

	/// <summary>
	/// 키에 해당되는 값
	/// </summary>
	public bool GetItemInfo(int uid, out ItemInfo item)
	{

		// Uids of 0 or below always give false and a null item.
		if (0 < uid)
		{
			if(_infoLists.ContainsKey(uid))
			{
				item = _infoLists[uid];
				return true; 
			}
		}
		item = null;
		return false;
	}

	/// <summary>
	/// Returns null on a miss; unlike the out overload it does not reject non-positive uids before
	/// the lookup.
	/// </summary>
	public ItemInfo GetItemInfo(int itemUID)
	{
		ItemInfo item = null;
		if(InfoLilsts.TryGetValue(itemUID, out item))
		{
			return item;
		}
		return item;
	}

	/// <summary>
	/// 서버 수신에 의한 리스트 데이템 제거 코드 사용  - x
	/// </summary>
	public bool RemoveItem(int uid)
	{
		// Detaches the item from the hero named by its equipCharacter, only clearing the slot that
		// still holds this uid, then removes it from both the list and the dictionary. Returns
		// false when the uid is not held.
		ItemInfo item = _itemInven.item.Find(rsh => rsh.uid == uid);

		if ( item != null )
		{
			if(item != null)
			{
				int itemUniqueID = item.equipCharacter;
				HeroInfo info = HeroInven.Instance.GetHeroInfo(itemUniqueID);
				if(info != null)
				{
					//weapon
					if (item.tableData.eEquipPos == EquipPosEnum.KWeapon)
					{
						if(info.weapon_id == item.uid)
							info.weapon_id = 0;
					}
					//armor
					else if (item.tableData.eEquipPos == EquipPosEnum.KAramor)
					{
						if(info.armor_id == item.uid)
							info.armor_id = 0;
					}
					//shield
					else if (item.tableData.eEquipPos == EquipPosEnum.kShield)
					{
						if(info.shield_id == item.uid)
						info.shield_id = 0;
					}
					//helmet
					else if (item.tableData.eEquipPos == EquipPosEnum.KHelmet)
					{
						if(info.helmet_id == item.uid)
						info.helmet_id = 0;
					}
					//shoes
					else if (item.tableData.eEquipPos == EquipPosEnum.KShoes)
					{
						if(info.shoes_id == item.uid)
						info.shoes_id = 0;
					}
					//accessory
					else if (item.tableData.eEquipPos == EquipPosEnum.KAccessory)
					{
						if(info.accessory_id == item.uid)
						info.accessory_id = 0;
					}

					//Necklace
					else if (item.tableData.eEquipPos == EquipPosEnum.KNecklace)
					{
						if(info.necklace_id == item.uid)
							info.necklace_id = 0;
					}
					//Ring
					else if (item.tableData.eEquipPos == EquipPosEnum.KRing)
					{
						if(info.ring_id == item.uid)
							info.ring_id = 0;
					}
					//Bracelet
					else if (item.tableData.eEquipPos == EquipPosEnum.KBracelet)
					{
						if(info.bracelet_id == item.uid)
							info.bracelet_id = 0;
					}
				}
				info = null;
			}
			_itemInven.item.Remove(item);
			_infoLists.Remove(uid);

			return true;
		}

		return false;
	}

	// 리스트에 항목추가
	public bool AddItem(int uid, ItemInfo itemData)
	{
		// Key : _uid, Value : object
		if (0 < uid && !_infoLists.ContainsKey(uid))
		{
			_infoLists.Add(uid, itemData);
			return true;
		}
		return false;
	}

	public bool IsExist(int uid)
	{
		return _infoLists.ContainsKey(uid);
	}

	/// <summary>
	/// 아이템의 목측을 정한다.
	/// </summary>
	public void EquipItem(int heroUID, int itemUID)
	{
		// Needs positive uids, the item in this dictionary and the hero in HeroInven; otherwise it
		// only logs.
		if (0 < heroUID && 0 < itemUID &&
			null != HeroInven.Instance &&
			_infoLists.ContainsKey(itemUID) &&
			HeroInven.Instance.InfoLists.ContainsKey(heroUID))
		{
			EquipPosEnum pos = _infoLists[itemUID].tableData.eEquipPos;
			// Called before the slot field below is overwritten, so at this point the hero record
			// still holds its previous item for that position.
			FightRatioUI.Instance.SetEquip(HeroInven.Instance.InfoLists[heroUID], pos, itemUID, heroUID);

			//weapon
			if (pos == EquipPosEnum.KWeapon)
			{
				HeroInven.Instance.InfoLists[heroUID].weapon_id = itemUID;
			}
			//armor
			else if (pos == EquipPosEnum.KAramor)
			{
				HeroInven.Instance.InfoLists[heroUID].armor_id = itemUID;
			}
			//shield
			else if (pos == EquipPosEnum.kShield)
			{
				HeroInven.Instance.InfoLists[heroUID].shield_id = itemUID;
			}
			//helmet
			else if (pos == EquipPosEnum.KHelmet)
			{
				HeroInven.Instance.InfoLists[heroUID].helmet_id = itemUID;
			}
			//shoes
			else if (pos == EquipPosEnum.KShoes)
			{
				HeroInven.Instance.InfoLists[heroUID].shoes_id = itemUID;
			}
			//accessory
			else if (pos == EquipPosEnum.KAccessory)
			{
				HeroInven.Instance.InfoLists[heroUID].accessory_id = itemUID;
			}

			//Necklace
			else if (pos == EquipPosEnum.KNecklace)
			{
				HeroInven.Instance.InfoLists[heroUID].necklace_id = itemUID;
			}
			//Ring
			else if (pos == EquipPosEnum.KRing)
			{
				HeroInven.Instance.InfoLists[heroUID].ring_id = itemUID;
			}
			//Bracelet
			else if (pos == EquipPosEnum.KBracelet)
			{
				HeroInven.Instance.InfoLists[heroUID].bracelet_id = itemUID;
			}

			// info에 대한 heroUID를 itemUID 필드에 저장한다.
			_infoLists[itemUID].equipCharacter = heroUID;
			VerifySetItem(heroUID);
		}
		else
		{
			Debug.Log("Not prepare basic variables");
		}
	}

	/// <summary>
	/// 아이템의 해제
	/// </summary>
	/// <param name="itemUID"></param>
	public void UnEquipItem(int itemUID)
	{
		// The hero is taken from the item's own equipCharacter, and the slot to clear from the
		// item's table position.
		if (0 < itemUID && null != HeroInven.Instance && _infoLists.ContainsKey(itemUID))
		{
			ItemInfo info = _infoLists[itemUID];
			int itemUniqueID = info.equipCharacter;
			EquipPosEnum pos = info.tableData.eEquipPos;

			// 속성만 여러개 있으면 해제에 대한 위치값을 읽지 못하는 문제가 있어서 추가 합니다.
			HeroInven.Instance.ResetHeroEquipItem(itemUniqueID, pos);

			info.equipCharacter = 0;
			VerifySetItem(itemUniqueID);
		}
	}
	/// <summary>
	/// 아이템의 해제
	/// </summary>
	/// <param name="itemUID"></param>
	public void UnEquipItem(int heroUID, int itemUID)
	{
		if (0 < heroUID && 0 < itemUID && null != HeroInven.Instance && _infoLists.ContainsKey(itemUID))
		{
			ItemInfo info = _infoLists[itemUID];
			EquipPosEnum pos = info.tableData.eEquipPos;

			// Skips the reset when the item's position is the enum's zero value.
			if (pos != 0)
				HeroInven.Instance.ResetHeroEquipItem(heroUID, pos);

			// Indexes HeroInven.InfoLists directly, so the hero uid must be present there; the
			// check above tests only the item.
			FightRatioUI.Instance.SetUnEquip(HeroInven.Instance.InfoLists[heroUID], pos, itemUID, heroUID);

			info.equipCharacter = 0;
			VerifySetItem(heroUID);
		}
	}

	/// <summary>
	/// 아이템 new사인 확인
	/// </summary>
	public bool CheckNewSign()
	{
		// Runs the scan only when the stored times are already loaded or the load returns 2,
		// meaning every key already existed. A first load that had to create keys returns 1 and
		// yields false for that call; later calls scan normally.
		if (_isUpdateTimeNewSign || LoadNewSignUpdateTime() > 1)
		{
			ItemInfo itemInfo = null;

			for (int i = 0; i < _itemInven.item.Count; ++i)
			{
				itemInfo = _itemInven.item[i];

				if (itemInfo != null && itemInfo.equipCharacter == 0)
				{
					// Branch order decides the tab: UseItem 4 is tested before the item types and
					// UseItem 5 after them, and the first matching branch is the only one
					// compared. With a stored weapon time of 1000, an unequipped weapon created at
					// 1200 returns true.
					if (itemInfo.tableData.UseItem == 4)		// 소모 버튼
					{
						if (itemInfo.create_time > 0 && _newSignUpdateTimes[0] < itemInfo.create_time)
							return true;
					}
					else if (itemInfo.tableData.ItemType == ItemTypeEnum.kWeapon)	// 무기 버튼
					{
						if (itemInfo.create_time > 0 && _newSignUpdateTimes[1] < itemInfo.create_time)
							return true;
					}
					else if (itemInfo.tableData.ItemType == ItemTypeEnum.kArmor)		// 방어구 버튼
					{
						if (itemInfo.create_time > 0 && _newSignUpdateTimes[2] < itemInfo.create_time)
							return true;
					}
					else if (itemInfo.tableData.ItemType == ItemTypeEnum.kAccessory)		// 장신구 버튼
					{
						if (itemInfo.create_time > 0 && _newSignUpdateTimes[3] < itemInfo.create_time)
							return true;
					}
					else if (itemInfo.tableData.ItemType == ItemTypeEnum.kAttribute)		// 부적 버튼
					{
						if (itemInfo.create_time > 0 && _newSignUpdateTimes[4] < itemInfo.create_time)
							return true;
					}
					else if (itemInfo.tableData.UseItem == 5)	// 영약 버튼
					{
						if (itemInfo.create_time > 0 && _newSignUpdateTimes[5] < itemInfo.create_time)
							return true;
					}
					else if (itemInfo.tableData.ItemType == ItemTypeEnum.kDiamond)	// 보석 버튼
					{
						if (itemInfo.create_time > 0 && _newSignUpdateTimes[6] < itemInfo.create_time)
							return true;
					}
					else if (itemInfo.tableData.ItemType == ItemTypeEnum.kEvolutionItem)
					{
						if (itemInfo.create_time > 0 && _newSignUpdateTimes[7] < itemInfo.create_time)
                            return true;
						}
					}
				}
			}
		return false;
	}

	/// <summary>
	/// PlayerPrefs에서 New 업데이트 시간을 불러옴
	/// </summary>
	/// <returns>LoadState [0] = Not load, [1] = Load, [2] = already</returns>
	private int LoadNewSignUpdateTime()
	{
		// Returns 0 when the inventory, login result, user id or server time is missing; 2 when
		// all eight keys were read; 1 when any key was missing, in which case that tab is set to
		// the current server time and PlayerPrefs is saved once at the end.
		int state = 0;

		if (_itemInven != null && _itemInven.item != null
			&& ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null)
		{
			string userID = ClientSocket.Instance._loginResult.userID;
			long serverTime = GameUtil.GetServerTimeToSeconds();

			if (!string.IsNullOrEmpty(userID) && serverTime > 0)
			{
				state = 2;

				if (PlayerPrefs.HasKey(userID + KEY_ITEM_CONSUME))
					_newSignUpdateTimes[0] = System.Int64.Parse(PlayerPrefs.GetString(userID + KEY_ITEM_CONSUME));
				else
				{
					_newSignUpdateTimes[0] = serverTime;
					PlayerPrefs.SetString(userID + KEY_ITEM_CONSUME, serverTime.ToString());
					state = 1;
				}

				if (PlayerPrefs.HasKey(userID + KEY_ITEM_WEAPON))
					_newSignUpdateTimes[1] = System.Int64.Parse(PlayerPrefs.GetString(userID + KEY_ITEM_WEAPON));
				else
				{
					_newSignUpdateTimes[1] = serverTime;
					PlayerPrefs.SetString(userID + KEY_ITEM_WEAPON, serverTime.ToString());
					state = 1;
				}

				if (PlayerPrefs.HasKey(userID + KEY_ITEM_ARMOR))
					_newSignUpdateTimes[2] = System.Int64.Parse(PlayerPrefs.GetString(userID + KEY_ITEM_ARMOR));
				else
				{
					_newSignUpdateTimes[2] = serverTime;
					PlayerPrefs.SetString(userID + KEY_ITEM_ARMOR, serverTime.ToString());
					state = 1;
				}

				if (PlayerPrefs.HasKey(userID + KEY_ITEM_ACCESSORY))
					_newSignUpdateTimes[3] = System.Int64.Parse(PlayerPrefs.GetString(userID + KEY_ITEM_ACCESSORY));
				else
				{
					_newSignUpdateTimes[3] = serverTime;
					PlayerPrefs.SetString(userID + KEY_ITEM_ACCESSORY, serverTime.ToString());
					state = 1;
				}

				if (PlayerPrefs.HasKey(userID + KEY_ITEM_ATTRIBUTE))
					_newSignUpdateTimes[4] = System.Int64.Parse(PlayerPrefs.GetString(userID + KEY_ITEM_ATTRIBUTE));
				else
				{
					_newSignUpdateTimes[4] = serverTime;
					PlayerPrefs.SetString(userID + KEY_ITEM_ATTRIBUTE, serverTime.ToString());
					state = 1;
				}

				if (PlayerPrefs.HasKey(userID + KEY_ITEM_POTION))
					_newSignUpdateTimes[5] = System.Int64.Parse(PlayerPrefs.GetString(userID + KEY_ITEM_POTION));
				else
				{
					_newSignUpdateTimes[5] = serverTime;
					PlayerPrefs.SetString(userID + KEY_ITEM_POTION, serverTime.ToString());
					state = 1;
				}

				if (PlayerPrefs.HasKey(userID + KEY_ITEM_JEWEL))
					_newSignUpdateTimes[6] = System.Int64.Parse(PlayerPrefs.GetString(userID + KEY_ITEM_JEWEL));
				else
				{
					_newSignUpdateTimes[6] = serverTime;
					PlayerPrefs.SetString(userID + KEY_ITEM_JEWEL, serverTime.ToString());
					state = 1;
				}
				if (PlayerPrefs.HasKey(userID + KEY_ITEM_EVOLUTION))
				{
					_newSignUpdateTimes[7] = System.Int64.Parse(PlayerPrefs.GetString(userID + KEY_ITEM_EVOLUTION));
				}
				else
				{
					_newSignUpdateTimes[7] = serverTime;
					PlayerPrefs.SetString(userID + KEY_ITEM_EVOLUTION, serverTime.ToString());
					state = 1;
				}

				_isUpdateTimeNewSign = true;

				if (state == 1)
					PlayerPrefs.Save();
			}
		}

		return state;
	}

	/// <summary>
	/// 인벤토리에서 사용함
	/// </summary>
	public long[] GetUpdateTimeNewSign()
	{
		// Returns the live array, so callers see later updates; null only when the times cannot be
		// loaded.
		if (_isUpdateTimeNewSign)
			return _newSignUpdateTimes;
		else if(LoadNewSignUpdateTime() > 0)
			return _newSignUpdateTimes;

		return null;
	}

	/// <summary>
	/// 인벤토리에서 New 표시 시간 변경
	/// </summary>
	public void SetUpdateTimeNewSign(ItemTypeEnum itemType)
	{
		if (ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null)
		{
			string userID = ClientSocket.Instance._loginResult.userID;
			long serverTime = GameUtil.GetServerTimeToSeconds();

			// Each tab's time is set to the current server time and saved at once; kFragment maps
			// to the potion slot, and types not listed change nothing.
			switch (itemType)
			{
			case ItemTypeEnum.kConsume:
				_newSignUpdateTimes[0] = serverTime;
				PlayerPrefs.SetString(userID + KEY_ITEM_CONSUME, serverTime.ToString());
				PlayerPrefs.Save();
				break;
			case ItemTypeEnum.kWeapon:
				_newSignUpdateTimes[1] = serverTime;
				PlayerPrefs.SetString(userID + KEY_ITEM_WEAPON, serverTime.ToString());
				PlayerPrefs.Save();
				break;
			case ItemTypeEnum.kArmor:
				_newSignUpdateTimes[2] = serverTime;
				PlayerPrefs.SetString(userID + KEY_ITEM_ARMOR, serverTime.ToString());
				PlayerPrefs.Save();
				break;
			case ItemTypeEnum.kAccessory:
				_newSignUpdateTimes[3] = serverTime;
				PlayerPrefs.SetString(userID + KEY_ITEM_ACCESSORY, serverTime.ToString());
				PlayerPrefs.Save();
				break;
			case ItemTypeEnum.kAttribute:
				_newSignUpdateTimes[4] = serverTime;
				PlayerPrefs.SetString(userID + KEY_ITEM_ATTRIBUTE, serverTime.ToString());
				PlayerPrefs.Save();
				break;
			case ItemTypeEnum.kFragment:
				_newSignUpdateTimes[5] = serverTime;
				PlayerPrefs.SetString(userID + KEY_ITEM_POTION, serverTime.ToString());
				PlayerPrefs.Save();
				break;
			case ItemTypeEnum.kDiamond:
				_newSignUpdateTimes[6] = serverTime;
				PlayerPrefs.SetString(userID + KEY_ITEM_JEWEL, serverTime.ToString());
				PlayerPrefs.Save();
				break;
			case ItemTypeEnum.kEvolutionItem:
				_newSignUpdateTimes[7] = serverTime;
				PlayerPrefs.SetString(userID + KEY_ITEM_EVOLUTION, serverTime.ToString());
				PlayerPrefs.Save();
				break;
			}
		}
	}

	public bool townItemInvenInSixType(ItemInfo itemInfo)
	{
		// Equipped and buff items are excluded before the type checks, so only loose items of the
		// listed kinds return true.
		if (0 < itemInfo.equipCharacter)
			return false;

		if (itemInfo.tableData.ItemType == ItemTypeEnum.kBuff)
			return false;

		if (itemInfo.tableData.UseItem == 4 ||		// 소모품
			itemInfo.tableData.ItemType == ItemTypeEnum.kWeapon ||	// 무기
			itemInfo.tableData.ItemType == ItemTypeEnum.kArmor ||	// 방어구
			itemInfo.tableData.ItemType == ItemTypeEnum.kAccessory ||	// 장신구
			itemInfo.tableData.ItemType == ItemTypeEnum.kAttribute ||	// 부적
			itemInfo.tableData.UseItem == 5 ||			// 영약
			itemInfo.tableData.ItemType == ItemTypeEnum.kDrawEquip ||	// 장비뽑기 주문서
			itemInfo.tableData.ItemType == ItemTypeEnum.kDrawHero ||	// 무장뽑기 주문서
			itemInfo.tableData.ItemType == ItemTypeEnum.kDrawItem ||	// 도구뽑기 주문서
			itemInfo.tableData.ItemType == ItemTypeEnum.kDiamond		// 보석
			)
		{
			return true;
		}

		return false;
	}

	public void SyncItemInfoByItemID(int count)
	{
		// Overwrites the ticket stack with the given total rather than adding to it; nothing
		// happens when no ticket is held.
		ItemInfo item = _itemInven.item.Find(rsh => rsh.tableData.ID == wipeOutTicket);
		if (item != null)
		{
			item.stack_count = count;
		}
	}

	public int GetWipeOutTicket()
	{
		int count = 0;
		// Returns 0 when the ticket item is not held.
		ItemInfo item = _itemInven.item.Find(rsh => rsh.tableData.ID == wipeOutTicket);
		if (item != null)
		{
			count = item.stack_count;
		}

		return count;
	}

	private const int wipeOutTicket = 3501;	// 전멸에서 사용하는 아이템
	private void VerifySetItem(int heroUID)
	{
	}

	public string DefaultEnchantGradeSpriteName()
	{
		// The sprite name is read from the global table on the first call and cached; when the
		// entry is missing or empty a fixed default name is cached instead.
		if(string.IsNullOrEmpty(_enchantGradeSpriteStr))
		{
			GlobalTableData data = Table<GlobalTableData>.GetProperty("ItemEnchantLine0");
			if(data != null && string.IsNullOrEmpty(data.StringNote) == false)
			{
				_enchantGradeSpriteStr = data.StringNote;
			}
			else
			{
				_enchantGradeSpriteStr = "Item_card_grade00";
			}
		}
		return _enchantGradeSpriteStr;
	}

	private string _enchantGradeSpriteStr;

	private bool _isExtendInventoryMax = false;
	private int _extendInventoryGrade;

	public int InvenMaxCount
	{
		get
		{
			// Reflects item_inven_count as sent by the server and as raised by this class when bag
			// items are added.
			return _itemInven.item_inven_count;
		}
	}

	public int ItemCount
	{
		get
		{
			return _infoLists.Count;
		}
	}

	public int ItemBoxCount
	{
		get
		{
			// Counts items in the dictionary with no hero linked through equipCharacter.
			return _infoLists.Values.Count(data => data.equipCharacter == 0);
		}
	}

	public int ExtendInventoryGrade
	{
		get
		{
			return _extendInventoryGrade;
		}
	}

	public bool IsExtendInventory
	{
		get
		{
			// Also stores the result in _isExtendInventoryMax: true once the account's InvenTimes
			// reaches the BuyPacksackMax value in the global table.
			return _isExtendInventoryMax = UserInfo.Instance.UserInfoData.accountInfo.InvenTimes >= Table<GlobalTableData>.GetProperty("BuyPacksackMax").Note;
		}
	}

	public int GetSomeOneHeroSetItemID(SomeoneInfo someone)
	{
		if(someone != null)
		{
			// 장착 무구 리스트
			ItemInfo[] someoneItems = new ItemInfo[10];
			// 무구 정보 리스트 .. 장착한 아이템들
			List<int[]> someoneSetIDList = new List<int[]>();
		
			// Only four of the ten slots are filled; the rest stay null and are skipped below.
			someoneItems[0] = someone.weaponInfo;
			someoneItems[1] = someone.armorInfo;
			someoneItems[2] = someone.accessoryInfo;
			someoneItems[3] = someone.attributeInfo;

			someoneSetIDList.Clear();
			foreach (ItemInfo item in someoneItems)
			{
				// Each item with a positive set id contributes a pair of its set id and the number
				// of pieces that set needs.
				if (item != null && 0 < item.item_table_id && 0 < item.tableData.SetID)
				{
					int[] setitems = new int[2];
					setitems[0] = item.tableData.SetID;
					setitems[1] = item.tableData.SetCount;
					someoneSetIDList.Add(setitems);
				}
			}

			if (0 < someoneSetIDList.Count)
			{
				int someoneSetId = 0;
				for (int i = 0; i < someoneSetIDList.Count; i++)
				{
					// 읽어 들인 무구 아이템을 읽은 셋 옵션이 정해진 필터 값보다 높으면 
					if (0 < someoneSetIDList.ElementAt(i)[0] && someoneSetIDList.ElementAt(i)[1] <= (someoneSetIDList.Count - i))
					{
						int count = 1;
						someoneSetId = someoneSetIDList.ElementAt(i)[0];
						// 읽혀진 한벌 옵션과 현재 옵션이 겹칠 시 카운트 증가 한다.
						for (int j = i+1; j < someoneSetIDList.Count; j++)
						{
							if (someoneSetId == someoneSetIDList.ElementAt(j)[0])
							{
								count++;
							}
						}
						if (count >= someoneSetIDList.ElementAt(i)[1])
						{
							return someoneSetId;
						}
					}
				}
			}else{
				return 0;
			}
		}
		return 0;
	}
	
	
	
	
	
	
	
	//====================
	//	보석
	//====================
	public void Send_C2S_Item_Stone_Inven()
	{
		// Clears the stone flag before sending and registers the receive handler if absent;
		// IsUpdateStone turns true when the reply is applied.
		_updateStone = false;

		if (PacketManager.Instance._packetEvent.ContainsKey(PacketType.Item_Stone_Inven) == false)
		{
			PacketManager.Instance.AddPacket(PacketType.Item_Stone_Inven, new EventHandler(Recv_S2C_Item_Stone_Inven));
		}

		CPacket packet = new CPacket();
		C2S_Item_Stone_Inven rot = new C2S_Item_Stone_Inven();
		packet.AddBsonPacket(rot, PacketType.Item_Stone_Inven);

		// 송신
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	List<StoneInfo> _stoneList = new List<StoneInfo>();
	public List<StoneInfo> StoneList
	{
		get
		{
			return _stoneList;
		}

		set
		{
			// Replaces the list reference itself; the receive handler then refills whichever list
			// is current.
			_stoneList = value;
		}
	}
	public void Recv_S2C_Item_Stone_Inven(CPacket packet)
	{
		S2C_Item_Stone_Inven shot = packet.GetBsonPacket<S2C_Item_Stone_Inven>();
		
		// Contents are replaced rather than merged, and the gem view of the equip list is
		// refreshed if that panel exists.
		_stoneList.Clear();
		for ( int i = 0; i < shot.stone_list.Length; ++i )
		{
			_stoneList.Add(shot.stone_list[i]);
		}

		_updateStone = true;

		if( HeroUIEquipList.Instance )
		{
			HeroUIEquipList.Instance.RefreshCardGem();
		}
	}
	#region 진화 재료 설정
	/// <summary>
	/// 초성 진화 재료를 대체 템에 획득한 목록을 설정
	/// </summary>
	public void SetUpStarItems(int[] itemID, int[] itemCount, string[] itemType )
	{
		
		// itemCount and itemType are read at the same index as itemID, so both must be at least as
		// long. Entries whose type is not the plain item string or whose table type is not an
		// evolution item are skipped.
		for (int i = 0; i < itemID.Length; i++)
		{
            // type이 단순히 item type의 경우가 아닌 것은 진화재료가 아니기 때문에 넘어간다.
            if (itemType[i] != "item")
                continue;

			// 진화재료 아이템 타입이 아닌 경우 무시
			if ((int) ItemTable.GetProperty(itemID[i]).ItemType != (int) ItemTypeEnum.kEvolutionItem)
				continue;

			// An existing stack for the table id grows by the count; otherwise a new entry
			// carrying only count and table id is appended. The dictionary is not rebuilt here.
			ItemInfo itemInfo = Instance.GetItemInfoByTableID(itemID[i]);
			if(itemInfo == null)
			{
				ItemInfo newItemInfo = new ItemInfo();
                newItemInfo.stack_count = itemCount[i];
                newItemInfo.item_table_id = itemID[i];
				_itemInven.item.Add(newItemInfo);

				if (newItemInfo.tableData.CheckInBag())
				{
					_itemInven.item_inven_count++;
				}
			}
			else
			{
                itemInfo.stack_count += itemCount[i];
			}
		}
		
	}

	#endregion

	public string GetItemGradeToString(int quality)
    {
		string Grade;
		// Quality 1 to 5 maps to S down to D, which is placed into the localized roll-tip message;
		// any other value gives an empty string.
		if (quality == 1)
			Grade = "S";
		else if (quality == 2)
			Grade = "A";
		else if (quality == 3)
			Grade = "B";
		else if (quality == 4)
			Grade = "C";
		else if (quality == 5)
			Grade = "D";
		else
			return string.Empty;

		return string.Format(InGameMessageTable.GetPropertyFromLanguage("NoticeRollTips"), Grade);
	}
}
