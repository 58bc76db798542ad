/// <summary>
/// One player in a knight duel rank list (S2C_KnightDuel_RankList.mines_list). hps is the average
/// hit points the player's heroes have lost, 0 to 100; is_attacked is non-zero while someone fights
/// the player. Bot players have "BOT" in user_id.
/// </summary>
public class KnighDuel_RankInfo
{
	public string user_id;
	public string nickname;
	public int rank;
	public int is_attacked;
	public int hps;
	public int power;
	public int heroid;
	public int VipLevel;
}
