/// <summary>
/// Request for the player's challenge record (challenge_datainfo); it carries no fields.
/// </summary>
public class C2S_ChallengeDataInfo
{
}
