/// <summary>
/// The player's challenge record: the highest challenge open, attempts and resets left, transcript
/// boss entries left, the gem price of the next reset and the best and current score of each
/// challenge, in challenge order.
/// </summary>
public class S2C_ChallengeDataInfo
{
    public int CurChallengeID;
    public int ChallengeTimes;
    public int ChallengeResetTime;
    public int TranscBossTime;
    public int ResetChallengeSpend;
    public ChallengeServerDataStruct[] ChallengeServerData;
}
