/*
 * Declares shard rows, each read from the attributes of a Shard element under a Shards root, and
 * binds the resulting array to the inherited DataList through ShardList. Integer counts and ids
 * stay 0 when an attribute is absent. No method here computes with them.
 */
using UnityEngine;
using System.Xml.Serialization;

#region Structure

public class ShardTableData : BaseProperty
{
    [XmlAttribute("AreaType")]
    public int AreaType;    
    
    [XmlAttribute("MonsterGetCount")]
    public int MonsterGetCount;

    [XmlAttribute("BossGetCount")]
    public int BossGetCount;

    [XmlAttribute("ShardType")]
    public int ShardType;

    [XmlAttribute("MonsterShardCount")]
    public int MonsterShardCount;

    [XmlAttribute("MonsterShardMaxCount")]
    public int MonsterShardMaxCount;

    [XmlAttribute("MonsterShardTimeCount")]
    public int MonsterShardTimeCount;

    [XmlAttribute("BossShardCount")]
    public int BossShardCount;

    [XmlAttribute("BossShardTimeCount")]
    public int BossShardTimeCount;

    [XmlAttribute("BossShardMaxCount")]
    public int BossShardMaxCount;

    [XmlAttribute("GetMonsterListID")]
    public int GetMonsterListID;

    [XmlAttribute("BossID")]
    public int BossID;

    [XmlAttribute("GetJewelCount")]
    public int GetJewelCount;

    /// <summary>
    /// None of the four string fields has an initializer. ToolTip, ToolTip2, MonsterIcon and
    /// ShardIcon are null, not empty, when missing, so callers must allow for null.
    /// </summary>
    [XmlAttribute("ToolTip")]
    public string ToolTip;
    
    [XmlAttribute("ToolTip2")]
    public string ToolTip2;

    [XmlAttribute("MonsterIcon")]
    public string MonsterIcon;

    [XmlAttribute("ShardIcon")]
    public string ShardIcon;       
}

#endregion

#region Table

[System.Xml.Serialization.XmlRootAttribute("ShardTable")]
public class ShardTable : Table<ShardTableData>
{
	public ShardTable() : base(){}
	
	[XmlArrayAttribute("Shards")]
	[XmlArrayItem("Shard")]
    public ShardTableData[] ShardList
	{
        get { return DataList; }
		set{ DataList = value; }
	}
}
#endregion ShardTable
