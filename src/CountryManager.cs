/*
 * Resolves and stores the player's country under the "HKCountry" PlayerPrefs key. A stored 0 means
 * unset: GetCountry then maps the system language to a country, sending any unlisted language to
 * Korea, saves that value and returns it. Later calls return the stored value. ChangeCountry
 * writes any integer unchecked, and writing 0 makes the next GetCountry detect again.
 */
using UnityEngine;

public class CountryManager
{    
    public static CountryTypeEnum GetCountry()
    {
        int country = PlayerPrefs.GetInt("HKCountry", 0);        
        CountryTypeEnum countryType = CountryTypeEnum.kNone;
		if (country == 0) 
		{
			switch (Application.systemLanguage) {
			case SystemLanguage.Korean:
				countryType = CountryTypeEnum.kKorea;
				break;
			case SystemLanguage.English:
				countryType = CountryTypeEnum.kUSA;
				break;
			case SystemLanguage.Japanese:
				countryType = CountryTypeEnum.kJapan;
				break;
			case SystemLanguage.Chinese:
				countryType = CountryTypeEnum.kChina;
				break;
			default:
					countryType = CountryTypeEnum.kKorea;
				break;
			}

		    country = (int)countryType;
            PlayerPrefs.SetInt("HKCountry", (int)countryType);
            PlayerPrefs.Save();
		} 

		return (CountryTypeEnum)country;
    }    

    public static void ChangeCountry(int country )
    {        
        PlayerPrefs.SetInt("HKCountry", country);
        PlayerPrefs.Save();
    }
}
