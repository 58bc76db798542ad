/*
 * Binds hero collection rows under a HeroCollectionTable root. Each row names a hero, limits,
 * option and attribute values, and up to five comma-separated lists of character ids. Each
 * CharacterID attribute setter keeps the raw text for writing back and also parses it into a
 * matching int array that other code reads. The text and the array therefore stay in step only
 * when they are assigned through the property.
 */
using System;
using System.Xml.Serialization;

[XmlRoot("HeroCollectionTable")]
public class HeroCollectionTable : Table<HeroCollectionTableData>
{
    public HeroCollectionTable()
        : base()
    {
    }

    [XmlArray("HeroCollections"), XmlArrayItem("HeroCollection")]
    public HeroCollectionTableData[] HeroCollectionList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}

public class HeroCollectionTableData : BaseProperty
{
    [XmlAttribute("HeroID")]
    public int HeroID;
    [XmlAttribute("MaxCount")]
    public int MaxCount;
    [XmlAttribute("GroupType")]
    public int GroupType;
    [XmlAttribute("OptionType")]
    public string OptionType;
    [XmlAttribute("OptionPoint")]
    public int OptionPoint;
    [XmlAttribute("AttributeType")]
    public int AttributeType;
    [XmlAttribute("Soulid1")]
    public int Soulid1;

    /// <summary>
    /// Parsed form of CharacterID. It stays null until the attribute is assigned, so a row without
    /// that attribute leaves it null rather than empty.
    /// </summary>
    [XmlIgnore]
    public int[] _CharacterID = null;
    string _characterIDText;
    [XmlAttribute("CharacterID")]
    public string CharacterID
    {
        // Returns the original text untouched, so saving writes back exactly what was read.
        get { return _characterIDText; }
        set
        {
            _characterIDText = value;
            // Example: "1001,1002,1003" yields {1001, 1002, 1003}. An empty string splits into one
            // empty entry and int.Parse throws, and a null value throws at Split, so the attribute
            // must hold at least one number.
            string[] ids = value.Split(',');
            int length = ids.Length;
            // A fresh array replaces any earlier one, so setting the property twice keeps only the
            // last list.
            _CharacterID = new int[length];
            for (int i = 0; i < length; ++i)
            {
                _CharacterID[i] = int.Parse(ids[i]);
            }
        }
    }

    [XmlIgnore]
    public int[] _CharacterID2 = null;
    string _characterID2Text;
    [XmlAttribute("CharacterID2")]
    public string CharacterID2
    {
        get { return _characterID2Text; }
        set
        {
            // Fills _CharacterID2 the same way CharacterID fills _CharacterID. A row without a
            // CharacterID2 attribute leaves _CharacterID2 null.
            _characterID2Text = value;
            string[] ids = value.Split(',');
            int length = ids.Length;
            _CharacterID2 = new int[length];
            for (int i = 0; i < length; ++i)
            {
                _CharacterID2[i] = int.Parse(ids[i]);
            }
        }
    }

    [XmlIgnore]
    public int[] _CharacterID3 = null;
    string _characterID3Text;
    [XmlAttribute("CharacterID3")]
    public string CharacterID3
    {
        get { return _characterID3Text; }
        set
        {
            // Same parsing as CharacterID. The raw text is kept in _characterID3Text.
            _characterID3Text = value;
            string[] ids = value.Split(',');
            int length = ids.Length;
            _CharacterID3 = new int[length];
            for (int i = 0; i < length; ++i)
            {
                _CharacterID3[i] = int.Parse(ids[i]);
            }
        }
    }

    [XmlIgnore]
    public int[] _CharacterID4 = null;
    string _characterID4Text;
    [XmlAttribute("CharacterID4")]
    public string CharacterID4
    {
        get { return _characterID4Text; }
        set
        {
            // Same parsing as CharacterID. The raw text is kept in _characterID4Text.
            _characterID4Text = value;
            string[] ids = value.Split(',');
            int length = ids.Length;
            _CharacterID4 = new int[length];
            for (int i = 0; i < length; ++i)
            {
                _CharacterID4[i] = int.Parse(ids[i]);
            }
        }
    }

    [XmlIgnore]
    public int[] _CharacterID5 = null;
    string _characterID5Text;
    [XmlAttribute("CharacterID5")]
    public string CharacterID5
    {
        get { return _characterID5Text; }
        set
        {
            // Same parsing as CharacterID. The raw text is kept in _characterID5Text.
            _characterID5Text = value;
            string[] ids = value.Split(',');
            int length = ids.Length;
            _CharacterID5 = new int[length];
            for (int i = 0; i < length; ++i)
            {
                _CharacterID5[i] = int.Parse(ids[i]);
            }
        }
    }
}
