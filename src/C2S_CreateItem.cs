/// <summary>
/// Single crafting request; Itemuids names owned material items by uid rather than by table id.
/// </summary>
public class C2S_MakeItem
{
    public int make_item_table_id;
	public bool immediate_make;
    public bool isTutorial;
    //이게 스페셜 제작인가
    public bool isSpecial;
    
    //보유한 재료 uids
    public int[] Itemuids;
}

/// <summary>
/// The server picks quality, so the client must take it from here rather than guess it.
/// </summary>
public class S2C_MakeItem
{
    public int result;
    public int make_item_table_id;
    //퀄리티가 결정이 되므로.. 넣어준다.
    public int quality;
}
