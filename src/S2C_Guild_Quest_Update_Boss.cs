/// <summary>
/// Server reply carrying a result code, a boss TableID and Exp.
/// </summary>
public class S2C_Guild_Quest_Update_Boss
{
    public int result;
    public int TableID;
    public int Exp;
}
