/// <summary>
/// Request body holding one integer, hero_Id, and nothing else at all.
/// </summary>
public class C2S_Guild_Quest_UseGemSummon
{
    public int hero_Id;
}
