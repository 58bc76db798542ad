/// <summary>
/// Hero duel division, from S2C_HeroDuelInfo.divisionType. The divisions index the division
/// slots and reward lists from 0; kNone (-1) means no division yet.
/// </summary>
public enum DivisionType
{
	kNone = -1,
	kThree,
	kFive,
	kSeven,
	kNine,
	kEleven,
	kThirteen
}
