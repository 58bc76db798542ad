/// <summary>
/// Reply to lotto_list; its callers read nothing from it yet.
/// </summary>
public class S2C_Lotto_List
{
}
