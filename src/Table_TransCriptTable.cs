/*
 * Defines XML-mapped rows and table classes for several game data tables: transcript stages, world
 * bosses, PvP rank rewards, hero awakening grades, star arrays and friend invitations. Each row
 * class exposes XmlAttribute-tagged fields and properties for System.Xml.Serialization, while game
 * code reads the XmlIgnore'd Vector3, Quaternion and int-array fields that those properties fill.
 * Vectors and quaternions travel as comma-separated invariant-culture strings with two decimals.
 * Numbered attributes such as RewardItem1..5 map onto array slots 0..4. Table classes expose their
 * rows through an XmlArray property that passes through to the inherited DataList, and add static
 * lookups by a key field that return null when nothing matches.
 */
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Plain int and string fields map directly to XML attributes of the same name. Spawn transforms
/// and rewards live in XmlIgnore'd fields and reach XML only through the wrapper properties below.
/// Those wrappers write into the arrays, so the arrays must already be allocated by their field
/// initializers when the serializer calls a setter. Field initializers run at construction, before
/// any setter, so the order holds.
/// </summary>
public class TranScriptTableData:BaseProperty
{
	[XmlAttribute("Type")]
	public  int  Type;
	[XmlAttribute("HP")]
	public  int  HP;
	[XmlAttribute("Def")]
	public  int  Def;
	[XmlAttribute("Atk")]
	public  int  Atk;
	[XmlAttribute("Level")]
	public int     Level;
	[XmlAttribute("ToolTip")]
	public string  ToolTip;
	[XmlAttribute("FightNumber")]
	public  string   FightNumber;
	[XmlAttribute("DateCode")]
	public  string  DateCode;
	[XmlAttribute("UnlockTranScriptID")]
    public  int     UnlockTranScriptID;
    [XmlAttribute("LevelUpEXP")]
    public  int     LevelUpEXP;
    [XmlAttribute("BossIcon")]
    public  string  BossIcon;
    [XmlAttribute("BossID")]
    public  int     BossID;
    [XmlIgnore]
    public Vector3[] BornCreationPos = new Vector3[4];
    [XmlIgnore]
    public Vector3 bossCreationScale;
    [XmlIgnore]
    public Vector3 bossCreationPos;
    /// <summary>
    /// Four three-component values filled by BornCreationRotate1..4. They are Vector3 rather than
    /// Quaternion, so only x, y and z travel through XML.
    /// </summary>
    [XmlIgnore]
    public Vector3[] BornCreationRotate = new Vector3[4];
    /// <summary>
    /// Set component by component from BossCreationRotate. The setter stores whatever four numbers
    /// it receives without normalising them.
    /// </summary>
    [XmlIgnore]
    public Quaternion bossCreationRotate;
	
	[XmlAttribute("GuildLevelLimit")]
	public int     GuildLevelLimit;

    [XmlAttribute("CreationScale")]
    public string  CreationScale
    {
        get
        {
            // Output is rounded to two decimals. A scale of (1.256, 1, 0.5) serialises as
            // "1.26,1.00,0.50" and reads back as 1.26, so a save and reload loses precision beyond
            // the second decimal.
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", bossCreationScale.x, bossCreationScale.y, bossCreationScale.z);
        }
        set
        {
            // The value must hold at least three comma-separated numbers, or indexing strArr
            // throws; extra parts are ignored. float.Parse uses the invariant culture, so the
            // decimal separator is always a point, whatever the device culture.
            string[] strArr = value.Split(',');
            // Assigning .x in place works because bossCreationScale is a field. If it became a
            // property, this line would try to change a returned copy and would not compile.
            bossCreationScale.x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            bossCreationScale.y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            bossCreationScale.z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BossCreationPos")]
    public string BossCreationPos
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", bossCreationPos.x, bossCreationPos.y, bossCreationPos.z);
        }
        set
        {
            // Follows the same three-part parsing contract as the CreationScale setter.
            string[] strArr = value.Split(',');
            bossCreationPos.x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            bossCreationPos.y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            bossCreationPos.z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BossCreationRotate")]
    public string BossCreationRotate
    {
        get
        {
            // Writes four values in x, y, z, w order, the same order the setter reads them back.
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", bossCreationRotate.x, bossCreationRotate.y, bossCreationRotate.z, bossCreationRotate.w);
        }
        set
        {
            // Needs four comma-separated parts. With only three, strArr[3] throws
            // IndexOutOfRangeException after x, y and z are already overwritten, which leaves the
            // quaternion partly updated.
            string[] strArr = value.Split(',');
            bossCreationRotate.x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            bossCreationRotate.y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            bossCreationRotate.z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
            bossCreationRotate.w = float.Parse(strArr[3], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationPos1")]
    public string BornCreationPos1
    {
        get
        {
            // Attribute number N maps to array index N-1, so BornCreationPos1 reads and writes
            // BornCreationPos[0].
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BornCreationPos[0].x, BornCreationPos[0].y, BornCreationPos[0].z);
        }
        set
        {
            string[] strArr = value.Split(',');
            // Array elements are variables, so writing .x changes the Vector3 stored in the array
            // itself. The same line against a List<Vector3> element would not compile.
            BornCreationPos[0].x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationPos[0].y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationPos[0].z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationPos2")]
    public string BornCreationPos2
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BornCreationPos[1].x, BornCreationPos[1].y, BornCreationPos[1].z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BornCreationPos[1].x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationPos[1].y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationPos[1].z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationPos3")]
    public string BornCreationPos3
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BornCreationPos[2].x, BornCreationPos[2].y, BornCreationPos[2].z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BornCreationPos[2].x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationPos[2].y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationPos[2].z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationPos4")]
    public string BornCreationPos4
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BornCreationPos[3].x, BornCreationPos[3].y, BornCreationPos[3].z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BornCreationPos[3].x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationPos[3].y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationPos[3].z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationRotate1")]
    public string BornCreationRotate1
    {
        get
        {
            // Only three components are written, matching the Vector3 slots of BornCreationRotate.
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BornCreationRotate[0].x, BornCreationRotate[0].y, BornCreationRotate[0].z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BornCreationRotate[0].x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationRotate[0].y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationRotate[0].z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationRotate2")]
    public string BornCreationRotate2
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BornCreationRotate[1].x, BornCreationRotate[1].y, BornCreationRotate[1].z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BornCreationRotate[1].x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationRotate[1].y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationRotate[1].z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationRotate3")]
    public string BornCreationRotate3
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BornCreationRotate[2].x, BornCreationRotate[2].y, BornCreationRotate[2].z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BornCreationRotate[2].x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationRotate[2].y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationRotate[2].z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationRotate4")]
    public string BornCreationRotate4
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BornCreationRotate[3].x, BornCreationRotate[3].y, BornCreationRotate[3].z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BornCreationRotate[3].x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationRotate[3].y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationRotate[3].z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// RewardItems and RewardNums are parallel: RewardItems[i] pairs with RewardNums[i], and both
    /// are filled from RewardItemN and RewardNumN with N = i + 1. If either array is shorter than
    /// 5, the RewardItem5 or RewardNum5 accessor throws.
    /// </summary>
    [XmlIgnore]
    public int[] RewardItems = new int[5];
    [XmlIgnore]
    public int[] RewardNums = new int[5];
    /// <summary>
    /// Each RewardItemN and RewardNumN property passes straight through to slot N-1. Code that
    /// edits RewardItems directly therefore changes what gets serialised, and the reverse.
    /// </summary>
    [XmlAttribute("RewardItem1")]
    public int RewardItem1
    {
        get
        {
            return RewardItems[0];
        }
        set
        {
            RewardItems[0] = value;
        }
    }

    [XmlAttribute("RewardNum1")]
    public int RewardNum1
    {
        get
        {
            return RewardNums[0];
        }
        set
        {
            RewardNums[0] = value;
        }
    }
    [XmlAttribute("RewardItem2")]
    public int RewardItem2
    {
        get
        {
            return RewardItems[1];
        }
        set
        {
            RewardItems[1] = value;
        }
    }

    [XmlAttribute("RewardNum2")]
    public int RewardNum2
    {
        get
        {
            return RewardNums[1];
        }
        set
        {
            RewardNums[1] = value;
        }
    }
    [XmlAttribute("RewardItem3")]
    public int RewardItem3
    {
        get
        {
            return RewardItems[2];
        }
        set
        {
            RewardItems[2] = value;
        }
    }

    [XmlAttribute("RewardNum3")]
    public int RewardNum3
    {
        get
        {
            return RewardNums[2];
        }
        set
        {
            RewardNums[2] = value;
        }
    }
    [XmlAttribute("RewardItem4")]
    public int RewardItem4
    {
        get
        {
            return RewardItems[3];
        }
        set
        {
            RewardItems[3] = value;
        }
    }

    [XmlAttribute("RewardNum4")]
    public int RewardNum4
    {
        get
        {
            return RewardNums[3];
        }
        set
        {
            RewardNums[3] = value;
        }
    }
    [XmlAttribute("RewardItem5")]
    public int RewardItem5
    {
        get
        {
            return RewardItems[4];
        }
        set
        {
            RewardItems[4] = value;
        }
    }

    [XmlAttribute("RewardNum5")]
    public int RewardNum5
    {
        get
        {
            return RewardNums[4];
        }
        set
        {
            RewardNums[4] = value;
        }
    }
}

/// <summary>
/// Rows sit under a WorldBosss element with one WorldBoss child each.
/// </summary>
[XmlRoot("WorldBossTable")]
public class WorldBossTable : Table<WorldBossTableData>
{
	[XmlArray("WorldBosss")]
	[XmlArrayItem("WorldBoss")]
	public WorldBossTableData[] WorldBossTableList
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

	/// <summary>
	/// Searches m_table for an entry whose BossID equals bossID. On no match it writes a Debug.Log
	/// line and returns null, so callers must check for null. Which entry is returned when several
	/// share a BossID is decided by m_table.Find.
	/// </summary>
	public static WorldBossTableData GetPropertyFromBossID(int bossID)
	{

        WorldBossTableData mPWR = m_table.Find(rhs => rhs.BossID == bossID);
        if (mPWR == null)
        {
            Debug.Log(string.Format("There isn't property of name" + bossID + " in WorldBossTable"));
            return null;
        }
        return mPWR;
    }
}

/// <summary>
/// The public Vector3 and Quaternion fields here have capitalised names and the XML-facing string
/// properties have lower-case ones, the reverse of TranScriptTableData; the XML attribute names are
/// the same in both classes. There is a single BornCreationPos. Rewards come in two sets of four
/// slots, one read from AllReward* attributes and one from KillReward* attributes.
/// </summary>
public class WorldBossTableData:BaseProperty
{
	[XmlAttribute("Type")]
	public  int  Type;
	[XmlAttribute("Level")]
	public int     Level;
	[XmlAttribute("DateCode")]
	public  string  DateCode;
    [XmlAttribute("BossID")]
    public  int     BossID;
	[XmlIgnore]
	public Vector3 BossCreationScale;
	[XmlIgnore]
	public Vector3 BossCreationPos;
	[XmlIgnore]
	public Quaternion BossCreationRotate;
    [XmlIgnore]
    public  Vector3 BornCreationPos;
    
    /// <summary>
    /// Uses the same format as the TranScriptTableData wrappers: invariant culture, two decimals,
    /// comma-separated. The setter needs at least three parts.
    /// </summary>
    [XmlAttribute("CreationScale")]
    public  string  CreationScale
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BossCreationScale.x, BossCreationScale.y, BossCreationScale.z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BossCreationScale.x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BossCreationScale.y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BossCreationScale.z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BossCreationPos")]
    public string bossCreationPos
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", BossCreationPos.x, BossCreationPos.y, BossCreationPos.z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BossCreationPos.x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BossCreationPos.y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BossCreationPos.z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BossCreationRotate")]
    public string bossCreationRotate
    {
        get
        {
            // Writes four components, and the setter below needs four parts or it throws partway
            // through.
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", BossCreationRotate.x, BossCreationRotate.y, BossCreationRotate.z, BossCreationRotate.w);
        }
        set
        {
            string[] strArr = value.Split(',');
            BossCreationRotate.x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BossCreationRotate.y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BossCreationRotate.z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
            BossCreationRotate.w = float.Parse(strArr[3], CultureInfo.InvariantCulture);
        }
    }
    [XmlAttribute("BornCreationPos")]
    public string bornCreationPos
    {
        get
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}",BornCreationPos.x, BornCreationPos.y, BornCreationPos.z);
        }
        set
        {
            string[] strArr = value.Split(',');
            BornCreationPos.x = float.Parse(strArr[0], CultureInfo.InvariantCulture);
            BornCreationPos.y = float.Parse(strArr[1], CultureInfo.InvariantCulture);
            BornCreationPos.z = float.Parse(strArr[2], CultureInfo.InvariantCulture);
        }
    }
    /// <summary>
    /// Each of these four arrays has four slots, reached through properties numbered 1..4 at
    /// indices 0..3. RewardItems pairs with RewardNums by index, and KillRewardItems pairs with
    /// KillRewardNums.
    /// </summary>
    [XmlIgnore]
    public int[] RewardItems = new int[4];
    [XmlIgnore]
    public int[] RewardNums =new int[4];
    [XmlIgnore]
    public int[] KillRewardItems = new int[4];
    [XmlIgnore]
    public int[] KillRewardNums = new int[4];
    /// <summary>
    /// The XML attribute carries the All prefix but the C# property does not, so trace data from
    /// the XML files by attribute name.
    /// </summary>
    [XmlAttribute("AllRewardItem1")]
    public int RewardItem1
    {
        get
        {
            return RewardItems[0];
        }
        set
        {
             RewardItems[0]=value;
        }
    }

    [XmlAttribute("AllRewardNum1")]
    public int RewardNum1
    {
        get
        {
            return RewardNums[0];
        }
        set
        {
             RewardNums[0]=value;
        }
    }
    [XmlAttribute("AllRewardItem2")]
    public int RewardItem2
    {
        get
        {
            return RewardItems[1];
        }
        set
        {
             RewardItems[1]=value;
        }
    }

    [XmlAttribute("AllRewardNum2")]
    public int RewardNum2
    {
        get
        {
            return RewardNums[1];
        }
        set
        {
             RewardNums[1]=value;
        }
    }
    [XmlAttribute("AllRewardItem3")]
    public int RewardItem3
    {
        get
        {
            return RewardItems[2];
        }
        set
        {
             RewardItems[2]=value;
        }
    }

    [XmlAttribute("AllRewardNum3")]
    public int RewardNum3
    {
        get
        {
            return RewardNums[2];
        }
        set
        {
             RewardNums[2]=value;
        }
    }
    [XmlAttribute("AllRewardItem4")]
    public int RewardItem4
    {
        get
        {
            return RewardItems[3];
        }
        set
        {
             RewardItems[3]=value;
        }
    }

    [XmlAttribute("AllRewardNum4")]
    public int RewardNum4
    {
        get
        {
            return RewardNums[3];
        }
        set
        {
             RewardNums[3]=value;
        }
    }

    [XmlAttribute("KillRewardItem1")]
    public int KillRewardItem1
    {
		get
		{
			return KillRewardItems[0];
		}
		set
		{
			KillRewardItems[0] = value;
		}
	}
	[XmlAttribute("KillRewardNum1")]
	public int KillRewardNum1
	{
		get
		{
			return KillRewardNums[0];
		}
		set
		{
			KillRewardNums[0] = value;
		}
	}
	[XmlAttribute("KillRewardItem2")]
	public int KillRewardItem2
	{
		get
		{
			return KillRewardItems[1];
		}
		set
		{
			KillRewardItems[1] = value;
		}
	}
	[XmlAttribute("KillRewardNum2")]
	public int KillRewardNum2
	{
		get
		{
			return KillRewardNums[1];
		}
		set
		{
			KillRewardNums[1] = value;
		}
	}
    [XmlAttribute("KillRewardItem3")]
    public int KillRewardItem3
    {
        get
        {
            return KillRewardItems[2];
        }
        set
        {
            KillRewardItems[2] = value;
        }
    }
    [XmlAttribute("KillRewardNum3")]
    public int KillRewardNum3
    {
        get
        {
            return KillRewardNums[2];
        }
        set
        {
            KillRewardNums[2] = value;
        }
    }
    [XmlAttribute("KillRewardItem4")]
    public int KillRewardItem4
    {
        get
        {
            return KillRewardItems[3];
        }
        set
        {
            KillRewardItems[3] = value;
        }
    }
    [XmlAttribute("KillRewardNum4")]
    public int KillRewardNum4
    {
        get
        {
            return KillRewardNums[3];
        }
        set
        {
            KillRewardNums[3] = value;
        }
    }
}


[XmlRoot("PvPRankRewardTable")]
public class PvPRankRewardTable : Table<PvPRankRewardTableData>
{
    [XmlArray("PvPRankRewards")]
    [XmlArrayItem("PvPRankReward")]
    public PvPRankRewardTableData[] PvPRankRewardTableList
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

    /// <summary>
    /// Matches rows on ID. It logs and returns null when none match.
    /// </summary>
    public static PvPRankRewardTableData GetPropertyFromID(int ID)
    {
        PvPRankRewardTableData mPWR = m_table.Find(rhs => rhs.ID == ID);
        if (mPWR == null)
        {
            Debug.Log(string.Format("There isn't property of name" + ID + " in PvPRankRewardTable"));
            return null;
        }
        return mPWR;
    }

    /// <summary>
    /// Walks DataList in stored order and copies every row whose BattleType equals battle into a
    /// new list; no match gives an empty list, not null. For example, rows with BattleType 1, 2, 1
    /// and battle = 1 give a list of the first and third rows. Changing the returned list leaves
    /// DataList untouched, but the row objects are shared. If DataList is null because nothing was
    /// loaded, the foreach throws NullReferenceException.
    /// </summary>
    public static List<PvPRankRewardTableData> GetRankRewardListForBattle(int battle)
    {
        List<PvPRankRewardTableData> Temp = new List<PvPRankRewardTableData>();

        foreach (PvPRankRewardTableData d in DataList)
        {
            if (d.BattleType == battle)
            {
                Temp.Add(d);
            }
        }

        return Temp;
    }
}



/// <summary>
/// Each of three reward slots is described by index-aligned entries in RewardItems, RewardNums and
/// RewardItemTime. These are read from RewardItemID_N, RewardItemCount_N and RewardItemTime_N, with
/// N = index + 1.
/// </summary>
public class PvPRankRewardTableData : BaseProperty
{
    [XmlAttribute("RankGrade")]
    public int RankGrade;
    [XmlAttribute("MinRanking")]
    public int MinRanking;
    [XmlAttribute("MaxRanking")]
    public int MaxRanking;
    [XmlAttribute("BattleType")]
    public int BattleType;

    /// <summary>
    /// All three arrays must stay at length 3, or the _3 accessors throw.
    /// </summary>
    [XmlIgnore]
    public int[] RewardItems = new int[3];
    [XmlIgnore]
    public int[] RewardNums = new int[3];
    [XmlIgnore]
    public int[] RewardItemTime = new int[3];


    [XmlAttribute("RewardItemID_1")]
    public int RewardItem1
    {
        get
        {
            return RewardItems[0];
        }
        set
        {
            RewardItems[0] = value;
        }
    }
    [XmlAttribute("RewardItemCount_1")]
    public int RewardNum1
    {
        get
        {
            return RewardNums[0];
        }
        set
        {
            RewardNums[0] = value;
        }
    }
    [XmlAttribute("RewardItemID_2")]
    public int RewardItem2
    {
        get
        {
            return RewardItems[1];
        }
        set
        {
            RewardItems[1] = value;
        }
    }
    [XmlAttribute("RewardItemCount_2")]
    public int RewardNum2
    {
        get
        {
            return RewardNums[1];
        }
        set
        {
            RewardNums[1] = value;
        }
    }
    [XmlAttribute("RewardItemID_3")]
    public int RewardItem3
    {
        get
        {
            return RewardItems[2];
        }
        set
        {
            RewardItems[2] = value;
        }
    }
    [XmlAttribute("RewardItemCount_3")]
    public int RewardNum3
    {
        get
        {
            return RewardNums[2];
        }
        set
        {
            RewardNums[2] = value;
        }
    }

    /// <summary>
    /// Unlike the other wrappers in this class, these properties keep the attribute's underscore
    /// name.
    /// </summary>
    [XmlAttribute("RewardItemTime_1")]
    public int RewardItemTime_1
    {
        get
        {
            return RewardItemTime[0];
        }
        set
        {
            RewardItemTime[0] = value;
        }
    }
    [XmlAttribute("RewardItemTime_2")]
    public int RewardItemTime_2
    {
        get
        {
            return RewardItemTime[1];
        }
        set
        {
            RewardItemTime[1] = value;
        }
    }
    [XmlAttribute("RewardItemTime_3")]
    public int RewardItemTime_3
    {
        get
        {
            return RewardItemTime[2];
        }
        set
        {
            RewardItemTime[2] = value;
        }
    }
}





[XmlRoot("HeroAwakenTable")]
public class HeroAwakenTable : Table<HeroAwakenTableData>
{
    /// <summary>
    /// Only the XmlArray and XmlArrayItem names decide the XML shape, AwakenDatas holding
    /// MakeItemData elements; the C# property name plays no part in it.
    /// </summary>
    [XmlArray("AwakenDatas")]
    [XmlArrayItem("MakeItemData")]
    public HeroAwakenTableData[] PvPRankRewardTableList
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

    /// <summary>
    /// Looks up by Grade rather than ID, so level is compared with the grade number. It logs and
    /// returns null when no row has that Grade.
    /// </summary>
    public static HeroAwakenTableData GetPropertyFromAwakeLevel(int level)
    {
        HeroAwakenTableData mPWR = m_table.Find(rhs => rhs.Grade == level);
        if (mPWR == null)
        {
            Debug.Log(string.Format("There isn't property of name" + level + " in HeroAwakenTable"));
            return null;
        }
        return mPWR;

    }
}

/// <summary>
/// Flat row: each field maps to an XML attribute of the same name. An attribute missing from the
/// file leaves its int at 0 or its string at null.
/// </summary>
public class HeroAwakenTableData : BaseProperty
{
    [XmlAttribute("Grade")]
    public int Grade;
    [XmlAttribute("GradeTitle")]
    public string GradeTitle;
    [XmlAttribute("GradeFrameID")]
    public string GradeFrameID;
    [XmlAttribute("SuccessRate")]
    public int SuccessRate;
    [XmlAttribute("AttAmountA")]
    public int AttAmountA;
    [XmlAttribute("AttAmountD")]
    public int AttAmountD;
    [XmlAttribute("AttAmountH")]
    public int AttAmountH;
    [XmlAttribute("AttAmount")]
    public int AttAmount;
    [XmlAttribute("ConsumeGold")]
    public int ConsumeGold;
    [XmlAttribute("ConsumeDiamonds")]
    public int ConsumeDiamonds;
    [XmlAttribute("SpecialMaterialID")]
    public int SpecialMaterialID;
    [XmlAttribute("SpecialMaterialCount")]
    public int SpecialMaterialCount;
    [XmlAttribute("MaxUpgrade")]
    public int MaxUpgrade;
}

[XmlRoot("StarArrayTable")]
public class StarArrayTable : Table<StarArrayTableData>
{
    [XmlArray("StarArrays")]
    [XmlArrayItem("StarArray")]
    public StarArrayTableData[] SpecializationTableList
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


    /// <summary>
    /// A row matches only when StarLevel equals level and StarType equals type, so rows that share
    /// a StarLevel are told apart by StarType. For example, level 3 with type 2 finds the row with
    /// StarLevel 3 and StarType 2, not the one with StarType 1. Unlike most lookups here, a miss
    /// returns null without logging.
    /// </summary>
    public static StarArrayTableData GetPropertyFromStarLevel(int level, int type)
    {
        StarArrayTableData mPWR = m_table.Find((rhs) =>
              {
                  return rhs.StarLevel == level && rhs.StarType == type;
              });

        if (mPWR == null)
        {

            return null;
        }
        return mPWR;
    }
}
/// <summary>
/// Flat row: every field maps to an XML attribute of the same name, with no wrapper properties.
/// </summary>
public class StarArrayTableData : BaseProperty
{

    [XmlAttribute("StarName")]
    public string StarName;
    [XmlAttribute("StarLevel")]
    public int StarLevel;
    [XmlAttribute("StarType")]
    public int StarType;
    [XmlAttribute("StarCondition")]
    public int StarCondition;
    [XmlAttribute("StarOption1")]
    public int StarOption1;
    [XmlAttribute("StarOption2")]
    public int StarOption2;
    [XmlAttribute("StarOption3")]
    public int StarOption3;
    [XmlAttribute("StarAdd")]
    public int StarAdd;
    [XmlAttribute("StarAtkRate")]
    public int StarAtkRate;
    [XmlAttribute("StarDefRate")]
    public int StarDefRate;
    [XmlAttribute("StarHPRate")]
    public int StarHPRate;
    [XmlAttribute("StarTip")]
    public string StarTip;
    [XmlAttribute("StarLevelTip")]
    public string StarLevelTip;
    [XmlAttribute("StarNextTip")]
    public string StarNextTip;
}





[XmlRoot("FriendInvitationTable")]
public class FriendInvitationTable : Table<FriendInvitationTableData>
{
    [XmlArray("FriendInvitationTables")]
    [XmlArrayItem("Activity")]
    public FriendInvitationTableData[] FriendInvitationTableList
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

    /// <summary>
    /// Scans DataList in order and returns the Explain of the first row whose Type equals type, so
    /// an earlier row wins over later rows with the same Type.
    /// </summary>
    public static string GetExplain(int type)
    {
        foreach (FriendInvitationTableData d in DataList)
        {
            if (d.Type == type)
            {
                return d.Explain;
            }
        }
        // Fallback when no Type matches: UnityEngine.Random.Range with int arguments excludes the
        // upper bound, so the index falls in 0..Length-1 and the result can differ between calls.
        // This needs at least one row. With an empty DataList the index 0 is out of range and the
        // lookup throws.
        return DataList[UnityEngine.Random.Range(0, DataList.Length)].Explain;
    }


    /// <summary>
    /// Looks up by ID through m_table.Find and returns null on a miss without logging, so callers
    /// must check for null.
    /// </summary>
    public static FriendInvitationTableData GetFriendInvitation(int id)
    {
        FriendInvitationTableData mPWR = m_table.Find((rhs) =>
           {
               return rhs.ID == id;
           });

        if (mPWR == null)
        {

            return null;
        }
        return mPWR;
    }


}
