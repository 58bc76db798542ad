/// <summary>
/// One invasion boss in S2C_InvasionBossInfo: whose boss it is (boss_userid, seq) and who found
/// it, the boss row, hit points and seconds left, the help runs used, and how many friends and
/// other players joined.
/// </summary>
[System.Serializable]
public class InvasionBossInfo
{
	public string boss_userid;
	public int seq;
	public string disCover;
	public int bossid;
	public int bossHP;
	public int remainingTime;
	public int count;
	public int firendCount;
	public int noFirendCount;
}
