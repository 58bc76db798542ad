/// <summary>
/// Guardian classes numbered zero to six, with kNone zero and kRare last.
/// </summary>
public enum GuardianTypeEnum
{
	kNone,
	kSpear,
	kArcher,
	kKnight,
	kWizard,
	kWarrior,
	kRare
}
