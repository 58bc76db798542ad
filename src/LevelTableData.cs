using System.Xml.Serialization;

/// <summary>
/// One hero (and monster) level: the experience each grade needs to reach it, the stat bonuses it
/// gives, and the experience given back when a hero of this level is dismantled. Rows are found by
/// Level through LevelTable.GetPropertyFromLevel.
/// </summary>
public class LevelTableData : BaseProperty
{
	[XmlAttribute("Level")]
	public int Level;

	/// <summary>
	/// Experience needed per hero grade; the XML keeps them as LevelUpEXP_1 to LevelUpEXP_7, read
	/// here as entries 0 to 6.
	/// </summary>
	[XmlIgnore]
	public int[] LevelUpExp = new int[7];

	[XmlAttribute("LevelUpEXP_1")]
	public int LevelUpEXP_1 { get { return LevelUpExp[0]; } set { LevelUpExp[0] = value; } }
	[XmlAttribute("LevelUpEXP_2")]
	public int LevelUpEXP_2 { get { return LevelUpExp[1]; } set { LevelUpExp[1] = value; } }
	[XmlAttribute("LevelUpEXP_3")]
	public int LevelUpEXP_3 { get { return LevelUpExp[2]; } set { LevelUpExp[2] = value; } }
	[XmlAttribute("LevelUpEXP_4")]
	public int LevelUpEXP_4 { get { return LevelUpExp[3]; } set { LevelUpExp[3] = value; } }
	[XmlAttribute("LevelUpEXP_5")]
	public int LevelUpEXP_5 { get { return LevelUpExp[4]; } set { LevelUpExp[4] = value; } }
	[XmlAttribute("LevelUpEXP_6")]
	public int LevelUpEXP_6 { get { return LevelUpExp[5]; } set { LevelUpExp[5] = value; } }
	[XmlAttribute("LevelUpEXP_7")]
	public int LevelUpEXP_7 { get { return LevelUpExp[6]; } set { LevelUpExp[6] = value; } }

	/// <summary>
	/// 0 or less: a hero of this level takes no more experience.
	/// </summary>
	[XmlAttribute("IsLevelUp")]
	public int IsLevelUp;

	[XmlAttribute("LevelAtkPlus")]
	public int LevelAtkPlus;
	[XmlAttribute("LevelDefencePlus")]
	public int LevelDefencePlus;
	[XmlAttribute("LevelHPPlus")]
	public int LevelHPPlus;

	/// <summary>
	/// Held as a SecureFloat, the type the battle code reads it as; read from the AttackGrade attribute.
	/// </summary>
	[XmlIgnore]
	public SecureFloat AttackGrade = new SecureFloat();

	[XmlAttribute("AttackGrade")]
	public float AttackGradeValue { get { return (float)AttackGrade; } set { AttackGrade = value; } }

	[XmlAttribute("GiveBackExp")]
	public int GiveBackExp;

	/// <summary>
	/// Seconds before a hero of this level may be swapped in battle.
	/// </summary>
	[XmlAttribute("HeroChangeTime")]
	public float HeroChangeTime;
}
