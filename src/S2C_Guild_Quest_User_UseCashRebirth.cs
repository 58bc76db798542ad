/// <summary>
/// Server reply to a cash rebirth carrying only a result code.
/// </summary>
public class S2C_Guild_Quest_User_UseCashRebirth
{
    public int result;
}
