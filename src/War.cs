/// <summary>
/// Battle roles. HeroType holds the HeroTableData.HeroType values: 0 attack, 1 defence, 2 support,
/// 3 material and 4 intensity heroes (the last two do not fight).
/// </summary>
public class War
{
	public enum HeroType
	{
		Attack = 0,
		Defense = 1,
		Support = 2,
		Material = 3,
		Intensity = 4,
	}
}
