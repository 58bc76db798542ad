/// <summary>
/// Server reply to a gem summon: a result code and hero_Id.
/// </summary>
public class S2C_Guild_Quest_UseGemSummon
{
    public int result;
    public int hero_Id;
}
