/// <summary>
/// Resource-war notices. S2C_Mine_BeAttack is pushed (mines_battle_notify) when another player
/// attacks one of the player's mines.
/// </summary>
public class BattleResReady
{
	public class S2C_Mine_BeAttack
	{
		public string player;
	}
}
