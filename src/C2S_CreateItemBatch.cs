/// <summary>
/// Batch crafting; itemCounts sets how many results the reply's qualitys array carries.
/// </summary>
public class C2S_MakeItemBatch
{
    public int      make_item_table_id;
	public bool     immediate_make;
    public bool     isTutorial;
    public bool     isSpecial;

    //제작할 건수
    public int itemCounts;
    
    //보유한 재료 uids
    public int[] Itemuids;
}

public class S2C_MakeItemBatch
{
    public int result;              // 0 성공,  1 실패
    public int make_item_table_id;  // 만들어진 아이템 ID 얻기위한

    //퀄리티가 결정이 되므로.. 넣어준다. 실행 횟수와 동일한 수량이 들어있음.
    public int[] qualitys;
}
