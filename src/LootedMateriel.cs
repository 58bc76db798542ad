/// <summary>
/// One looted material in a raid log or an occupation: type is the town material (1 to 6) and
/// count how much of it was taken.
/// </summary>
public class LootedMateriel
{
	public int type;
	public int count;
}
