/// <summary>
/// End of a challenge battle (Challenge_Clear), sent on a clear and on a failure alike.
/// </summary>
public class C2S_ChallengeClear
{
    public int challengeID;
    public bool IsChallengeSuccess;
    public int getExp;
    public int getGold;
    public int baseExp;
    public int baseGold;
    public int monsterNum;
    public int ChallengeTimeSpend;
    public int ChallengeIntegralGet;
    public int teamNumber;
}
