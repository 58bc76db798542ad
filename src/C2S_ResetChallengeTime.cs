/// <summary>
/// Buys a new set of challenge attempts with gems (Challenge_Reset); it carries no fields.
/// </summary>
public class C2S_ResetChallengeTime
{
}
