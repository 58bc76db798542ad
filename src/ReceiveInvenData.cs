/*
 * Item inventory payloads: a full list with its count, a change set whose deletions carry only a
 * uid and count, and a holder that uses a List.
 */
using System.Collections.Generic;

public class S2C_Item_Inven			// 보낸 패킷 이름의 반대임
{
	public int					item_inven_count;
	public ItemInfo[]			item;
}

public class S2C_Item_Changed
{
	public ItemInfo[]			addItems;
	public ItemInfo[]			modifyItems;
	public DelItem[]			delItems;
}

public class DelItem
{
	public int		uid;
	public int 		count;
}

public class CItemInvenData
{
	public int item_inven_count;
    public List<ItemInfo> item;
}
