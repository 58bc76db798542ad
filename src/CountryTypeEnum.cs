/// <summary>
/// Player country kept in PlayerPrefs "HKCountry"; kNone (0) means none stored yet. The values are
/// CountryTable ids and line up with LanguageEnum: Korea and Korean, USA and English, China and
/// Chinese, Japan and Japanese.
/// </summary>
public enum CountryTypeEnum
{
	kNone = 0,
	kKorea,
	kUSA,
	kChina,
	kJapan
}
