/*
 * Binds each Country element inside Countrys to a CountryTableData row holding a language, an icon
 * string and an integer SupportLanguage value.
 */
using System.Xml.Serialization;

[XmlRoot("CountryTable")]
public class CountryTable : Table<CountryTableData>
{
    [XmlArray("Countrys")]
    [XmlArrayItem("Country")]
    public CountryTableData[] ContryList
    {
        get
        {
            return DataList;
        }
        set
        {
            DataList = value;
        }
    }
}

public class CountryTableData : BaseProperty
{ 
    /// <summary>
    /// The string fields start as string.Empty, so a row without the attribute keeps an empty
    /// string rather than null.
    /// </summary>
    [XmlAttribute("Language")]
    public string Language = string.Empty;

    [XmlAttribute("CountryIcon")]
    public string CountryIcon = string.Empty;

    [XmlAttribute("SupportLanguage")]
    public int SupportLanguage;
}
