/// <summary>
/// Empty request body; the class declares no fields or methods at all.
/// </summary>
public class C2S_Guild_Quest_User_UseCashRebirth
{
}
