/// <summary>
/// One inventory item as the server sends it (Item_Inven, Item_Changed, hero and battle packets)
/// and as the client builds it for display. The public field names are the packet's names.
/// </summary>
public class ItemInfo
{
	public int uid;
	public int item_table_id;
	public int stack_count;
	public int enchant;
	public int enchantPoint;
	/// <summary>
	/// Quality 1 to 5 is the S to D roll of the item.
	/// </summary>
	public int quality;
	/// <summary>
	/// Uid of the hero wearing the item, 0 when it is in the bag.
	/// </summary>
	public int equipCharacter;
	/// <summary>
	/// Option types (OptionTypeEnum values) and their rolled values, paired by index.
	/// </summary>
	public int[] optiontype = new int[0];
	public int[] optionvalue = new int[0];
	/// <summary>
	/// Gem sockets: the item table id of the gem set in each socket, 0 when empty. Five sockets, as
	/// the inlay view compares them by index.
	/// </summary>
	public int[] Slot = new int[5];
	/// <summary>
	/// Seconds left for a time-limited item, 0 for a permanent one.
	/// </summary>
	public long expire_time;
	public long create_time;

	// Client-side marks; the server does not send them.
	public bool isSellState;
	public bool isOldDesign;
	public bool IsGodItemMaterial;
	/// <summary>
	/// Set when the card was built from a gem stone of the stone inventory.
	/// </summary>
	public StoneInfo StoneGemInfo;

	/// <summary>
	/// Looked up from the item table on every read; it is not cached.
	/// </summary>
	[Newtonsoft.Json.JsonIgnore]
	public ItemTableData tableData { get { return ItemTable.GetProperty(this.item_table_id); } }

	/// <summary>
	/// The quality roll as text (S to D); empty for any other quality.
	/// </summary>
	public string GetItemGradeToString()
	{
		return ItemInven.Instance.GetItemGradeToString(this.quality);
	}

	/// <summary>
	/// The frame sprite for the item's colour, or null when the table gives none.
	/// </summary>
	public string GetEnchantGradeSpriteName()
	{
		ItemTableData data = this.tableData;
		if (data == null)
		{
			return null;
		}
		string spriteName = data.GetGradeSpriteName();
		return string.IsNullOrEmpty(spriteName) ? null : spriteName;
	}

	public static string DefaultEnchantGradeSpriteName()
	{
		return ItemInven.Instance.DefaultEnchantGradeSpriteName();
	}
}
