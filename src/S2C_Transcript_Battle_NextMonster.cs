/// <summary>
/// Server notice for the next monster, carrying only a result code.
/// </summary>
public class S2C_Transcript_Battle_NextMonster
{
    public int result;
}
