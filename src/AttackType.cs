/// <summary>
/// Attack kinds of HeroTableData.AttackType and ItemTableData.EquipType, which are plain ints in
/// the tables; KNone (0) marks equipment any hero can wear.
/// </summary>
public class AttackType
{
	public const int KNone = 0;
}
