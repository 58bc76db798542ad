/*
 * Loads per-level account rows from XML and answers lookups by level. The serializer fills each
 * row from the attributes of an AccountLevel element inside AccountLevels. AccountLevelList stores
 * the resulting array in the inherited DataList, and both static methods search that array, so
 * they only work after a table has been loaded.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;

#region Structure

public class AccountLevelTableData : BaseProperty
{    
    [XmlAttribute("Level")]
    public int Level;

    [XmlAttribute("HeroInventory")]
    public int HeroInventory;

	[XmlAttribute("ItemInventory")]
	public int ItemInventory;
	
	[XmlAttribute("BuffItemSlotCount")]
	public int BuffItemSlotCount;
	
	[XmlAttribute("GetJewelCount")]
    public int GetJewelCount;

	[XmlAttribute("GetItemID")]
    public int GetItemID;

    [XmlAttribute("KeyInventory")]
    public int KeyInventory;
    
    [XmlAttribute("LevelUpEXP")]
    public int LevelUpEXP;

    [XmlAttribute("GetKeyCount")]
    public int GetKeyCount;

    [XmlAttribute("AchievementRate")]
    public int AchievementRate;

    [XmlAttribute("ResourceMaxHP")]
    public int ResourceMaxHP;

    [XmlAttribute("NeedItemID")]
    public int NeedItemID;

    [XmlAttribute("NeedItemNum")]
    public int NeedItemNum;

    [XmlAttribute("NeedGold")]
    public int NeedGold;

    [XmlAttribute("PvpArena")]
    public int PvpArena;

    [XmlAttribute("HeroLevelMax")]
    public int HeroLevelMax;

    /// <summary>
    /// ToolTip and LevelIcon start as empty strings, so a row whose XML omits them yields an empty
    /// string rather than null.
    /// </summary>
    [XmlAttribute("ToolTip")]
    public string ToolTip = string.Empty;

    [XmlAttribute("LevelIcon")]
    public string LevelIcon = string.Empty;   
}

#endregion


#region Table

[System.Xml.Serialization.XmlRootAttribute("AccountLevelTable")]
public class AccountLevelTable : Table<AccountLevelTableData>
{
	public AccountLevelTable() : base(){}
	
	[XmlArrayAttribute("AccountLevels")]
	[XmlArrayItem("AccountLevel")]
    public AccountLevelTableData[] AccountLevelList
	{
        // The static methods read DataList without an instance, so it is shared state: setting
        // this property on any instance changes what they search.
        get { return DataList; }
		set{ DataList = value; }
	}

    public static AccountLevelTableData GetAccountLevelTableDataFromLevel(int level)
    {
        // Array.Find returns the first row whose Level matches, or null when none does; with
        // duplicate levels only the first row is ever returned.
        AccountLevelTableData result = Array.Find(DataList, (rsh) => rsh.Level == level);
        
        return result;
    }

    public static int GetMaxHeroLevelFromLevel(int level)
    {
        AccountLevelTableData result = Array.Find(DataList, (rsh) => rsh.Level == level);

        // A level with no row leaves result null, and reading HeroLevelMax then throws
        // NullReferenceException.
        return result.HeroLevelMax;
    }
}
#endregion AccountLevelTable
