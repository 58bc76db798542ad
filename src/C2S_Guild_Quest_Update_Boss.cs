/// <summary>
/// Feeds the guild boss: Times items of the table id sent in ItemUID.
/// </summary>
public class C2S_Guild_Quest_Update_Boss
{
    public int TableID;
    public int Times;
    public int ItemUID;
}
