/// <summary>
/// Reply to Challenge_Clear; ChallengeClearResult holds a ChallengeClearResult value.
/// </summary>
public class S2C_ChallengeClear
{
    public int ChallengeClearResult;
    public int challengeID;
    public int vip_add_exp;
}
