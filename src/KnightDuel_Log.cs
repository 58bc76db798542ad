/// <summary>
/// One knight duel fight in S2C_KnightDuel_Log: the opponent, the grades before and after, whether
/// the player won and the hit points lost in percent.
/// </summary>
public class KnightDuel_Log
{
	public string userId;
	public string nickname;
	public int rank_from;
	public int rank_to;
	public bool is_winner;
	public int hpRate;
}
