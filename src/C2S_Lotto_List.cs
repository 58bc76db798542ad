/// <summary>
/// Request body holding a single integer field named type, nothing more.
/// </summary>
public class C2S_Lotto_List
{
    public int type;
}
