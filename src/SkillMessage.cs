/// <summary>
/// Requests for skill upgrade, specialization and specialization reset name a hero by uid. Each
/// response echoes that uid with an int result and the new skill grade or specialization level.
/// </summary>
public class C2S_Hero_Skill_Upgrade
{
	public int	hero_uid;
	public int	skill_table_id;
}

public class S2C_Hero_Skill_Upgrade			// return
{
	public int	result;
	public int	hero_uid;
	public int	skill_table_id;
	public int	skill_grade;
}

public class C2S_Hero_Specialize
{
	public int hero_uid;
	public int type;
	public int[] portionId;
}

public class S2C_Hero_Specialize	// return
{
	public int result;
	public int hero_uid;
	public int specialize_level;
}

public class C2S_Hero_SpecializeReset
{
	public int hero_uid;
	public int type;
}

public class S2C_Hero_SpecializeReset // return
{
	public int result;
	public int hero_uid;
	public int specialize_level;
}
