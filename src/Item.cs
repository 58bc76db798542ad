/// <summary>
/// Data classes for equipping, enchanting, composing, mixing, selling and using items, plus gifts,
/// hero and play update notices, and gem stones. Equip and unequip item uids are kept in SecureInt
/// fields behind int properties. StoneInfo looks up its table row on each read.
/// </summary>
public class C2S_Item_Equip_Hero
{
    public int uid;
    private SecureInt _item_uid = new SecureInt();
    public bool sell = false;
    /// <summary>
    /// The getter casts the stored SecureInt to int, and the setter casts the int back, so callers
    /// only see int.
    /// </summary>
    public int item_uid { get { return (int)this._item_uid; } set { _item_uid = (SecureInt)value; } }
}

public class S2C_Item_Equip_Hero
{
    public int uid;
    private SecureInt _item_uid = new SecureInt();
    public int item_uid { get { return (int)this._item_uid; } set { _item_uid = (SecureInt)value; } }
}

public class C2S_Item_UnEquip_Hero
{
    public int uid;
    private SecureInt _item_uid = new SecureInt();
    public int item_uid { get { return (int)this._item_uid; } set { _item_uid = (SecureInt)value; } }
}

public class S2C_Item_UnEquip_Hero
{
    public int uid;
    public int result;
    private SecureInt _item_uid = new SecureInt();
    public int item_uid { get { return (int)this._item_uid; } set { _item_uid = (SecureInt)value; } }
}

public class C2S_Item_Enchant
{
    public int uidBase { get; set; }
    public int[] uidMaterial { get; set; }
    public bool IsUseGem;
}

public class S2C_Item_Enchant
{
    public int errorCode;
    public int enchant;
    public int enchantPoint;
}

public class C2S_Item_Compose
{
    public int itemid;
}

public class S2C_Item_Compose
{
    public int result;
}

public class C2S_Item_Mix
{
    /// <summary>
    /// Starts as four zeros. If another array is assigned, its length is whatever that array has.
    /// </summary>
    public int[] mix_uids = new int[4];
}

public class S2C_Item_Mix
{
    public int uid;
    public int item_table_id;
}

public class C2S_Item_Sell
{
    public Item_Sell_Info[] sell_info;
}

public class S2C_Item_Sell
{
    private int _sellAmount;
    /// <summary>
    /// A plain int, unlike S2C_Hero_Sell, which keeps its amount in a SecureInt.
    /// </summary>
    public int sell_amount { get { return this._sellAmount; } set { _sellAmount = value; } }
}

public class C2S_Item_Consume_Use
{
    public int hero_id;
    public int uid;
    public bool multi;
}

public class S2C_Item_Consume_Use
{
    public int errorCode;
    public int uid;
}

public class S2C_Update_Hero
{
    public int hero_uid;
    public int level;
    public int exp;
    public int count;         // 휴식: 원킬로  반복한 횟수
}

//등대지기 보호시간 정보
public class S2C_Update_Play_Protect
{
    public int protective_time_seconds;
}

//유저의 플레이포인트 정보
public class S2C_Update_Play_Point
{
    public int play_point;
}

/// <summary>
/// Pairs an attribute type with its current value, as one entry of
/// S2C_Gift_Receive.consume_attribute.
/// </summary>
public class Get_Consume_Attribute
{
   public int type;
   public int curValue;
}

/// <summary>
/// One entry of S2C_Gift_Receive.consume_bag, carrying its table id, enchant values and stack
/// count.
/// </summary>
public class Get_Consume_Bag
{
   public int uid;
   public int table_id;
   public int enchant;
   public int enchant_point;
   public int stack_count;
}

public class S2C_Gift_Receive
{
    public Get_Consume_Attribute[] consume_attribute;
    public Get_Consume_Bag[] consume_bag;
}

public class C2S_Item_Equip_Sell
{
    public Item_Equip_Sell_Info[] sell_list;
}

public class S2C_Item_Equip_Sell
{
    public int result;
}

public class C2S_Item_GetGift
{
    public int uid;
    public bool multi;
    public int selectIndex;
}

public class S2C_Item_GetGift
{
    public int result;
    public int rewardId;
    public int rewardCount;
    public int quality_id;
}

public class C2S_Item_Stone_Compose
{
    public int stone_id;
    public bool be_all;
}

public class S2C_Item_Stone_Compose
{
    public int result;
}

public class C2S_Item_Stone_Inlay
{
    public int item_id;
    /// <summary>
    /// inlays lists InlayInfo entries for item_id and is null unless assigned.
    /// </summary>
    public InlayInfo[] inlays;
}

public class S2C_Item_Stone_Inlay
{
    public int result;
}

public class C2S_Item_Stone_Dismantle
{
    public int item_id;
    public int slot_id;
}

public class S2C_Item_Stone_Dismantle
{
    public int result;
}

public class C2S_Item_Stone_Inven
{
    public C2S_Item_Stone_Inven() { }
}

public class StoneInfo
{
    public int stone_id;
    public int count;
    /// <summary>
    /// Calls ItemTable.GetProperty with stone_id on every read. The result is not cached, so
    /// changing stone_id changes what the next read returns.
    /// </summary>
    public ItemTableData tableData { get { return ItemTable.GetProperty(this.stone_id); } }
}

public class S2C_Item_Stone_Inven
{
    public int result;
    public StoneInfo[] stone_list;
}

public class C2S_Item_Stone_Sell
{
    public int stone_id;
    public bool be_all;
}

public class S2C_Item_Stone_Sell
{
    public int result;
}
