/// <summary>
/// Hero bonds (fetters). FETTER_OPTION_TYPE indexes the rate array that
/// HeroInven.GetOtherHeroFetterRate returns: attack, defence, then HP.
/// </summary>
public class HeroFetter
{
	public enum FETTER_OPTION_TYPE
	{
		FETTERATK = 0,
		FETTERDEF = 1,
		FETTERHP = 2,
	}
}
