/*
 * Loads boss-stage rows from XML, each giving a grade, a room ID and name, a rate, a start door
 * and five spawn points. Index 0 of CreationPos and CreationRotate is the start, and indexes 1 to
 * 4 belong to the First, Secend, Three and Fourth doors. Each door also gets an entry count in
 * EnterArenaNumDic and an entry position in EnterArenaPosDic, both keyed by that door's ID.
 * Positions and rotations travel as comma-separated strings parsed with the invariant culture.
 * Several setters read a door field, so each door ID must be set before the attributes that use
 * it.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[XmlRoot("TranscriptBossTable")]
public class TranscriptBossTable : Table<TranscriptBossTableData>
{
    [XmlArray("TranscriptBosss")]
    [XmlArrayItem("TranscriptBoss")]
    public TranscriptBossTableData[] MoveStoreTableDataList
    {
        get { return DataList; }
        set { DataList = value; }
    }

    /// <summary>
    /// Matches on Grade, not on the ID from BaseProperty, so the argument is a grade value. Returns
    /// the first row of that grade, or null.
    /// </summary>
    public static TranscriptBossTableData GetTranscriptBossTableDataFromID(int id)
    {
        TranscriptBossTableData result = m_table.Find(delegate(TranscriptBossTableData rhs) { return rhs.Grade == id; });
        if (null == result)
        {
            return null;
        }
        return result;
    }
}

public class TranscriptBossTableData : BaseProperty
{
    //难度
    [XmlAttribute("Grade")]
    public int Grade;

    //场景ID
    [XmlAttribute("RoomID")]
    public int RoomID;

    //场景中文名
    [XmlAttribute("RoomName")]
    public string RoomName;

    //龘洿衰减
    [XmlAttribute("Rate")]
    public int Rate;

    //起始门ID
    [XmlAttribute("StartDoor")]
    public int StartDoor;

    /// <summary>
    /// Five spawn slots: 0 is the start and 1 to 4 are the four doors. They are filled only through
    /// the string properties below and stay zero until then.
    /// </summary>
    [XmlIgnore]
    public Vector3[] CreationPos = new Vector3[5];

    /// <summary>
    /// Unset elements are the default struct (0,0,0,0), not Quaternion.identity; only a badly
    /// formed string sets identity.
    /// </summary>
    [XmlIgnore]
    public Quaternion[] CreationRotate = new Quaternion[5];

    [XmlAttribute("StartCreationPos")]
    public string StartCreationPos
    {
        // Formats each component with two decimals, so a stored 1.234 reads back rounded to 1.23.
        get { return string.Format("{0:F2},{1:F2},{2:F2}", CreationPos[0].x, CreationPos[0].y, CreationPos[0].z); }
        set
        {
            // A value like "1.5,0,-2.25" splits into three parts and sets x=1.5, y=0 and z=-2.25.
            // Any other count, such as "1,2", resets the slot to Vector3.zero instead of failing.
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                CreationPos[0] = Vector3.zero;
                return;
            }

            // Setting one component at a time changes the array element in place, which works
            // because array elements are variables. InvariantCulture keeps the dot as the decimal
            // separator on any device locale. A part that is not a number throws FormatException,
            // and components parsed before it stay written.
            CreationPos[0].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationPos[0].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationPos[0].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttribute("StartCreationRotate")]
    public string StartCreationRotate
    {
        // Writes x, y, z, w in the order the setter expects, each with two decimals.
        get { return string.Format("{0:F2},{1:F2},{2:F2},{3:F2}", CreationRotate[0].x, CreationRotate[0].y, CreationRotate[0].z, CreationRotate[0].w); }
        set
        {
            // Needs exactly four parts in x,y,z,w order, so "0,0,0,1" is the identity; any other
            // count sets Quaternion.identity. The values are stored as given, without normalizing.
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 4)
            {
                CreationRotate[0] = Quaternion.identity;
                return;
            }

            CreationRotate[0].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationRotate[0].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationRotate[0].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
            CreationRotate[0].w = float.Parse(strtemp[3], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Maps a door ID to the value of that door's Enter attribute and is filled by the FirstEnter
    /// to FourthEnter setters.
    /// </summary>
    [XmlIgnore]
    public Dictionary<int, int> EnterArenaNumDic = new Dictionary<int, int>();   

    [XmlAttribute("FirstDoor")]
    public int FirstDoor;

    [XmlAttribute("FirstEnter")]
    public int FirstEnter
    {
        // The key is whatever FirstDoor holds at this moment, so FirstDoor must be set before
        // FirstEnter. The getter throws KeyNotFoundException when no count was stored for that
        // door.
        get { return EnterArenaNumDic[FirstDoor]; }
        // Dictionary.Add throws ArgumentException if this door ID is already a key, for example
        // when another door in the row has the same ID.
        set {  EnterArenaNumDic.Add(FirstDoor, value); }
    }

    [XmlAttribute("FirstCreationPos")]
    public string FirstCreationPos
    {
        // Slot 1 of both arrays belongs to the first door; parsing follows the same rules as the
        // start position.
        get { return string.Format("{0:F2},{1:F2},{2:F2}", CreationPos[1].x, CreationPos[1].y, CreationPos[1].z); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                CreationPos[1] = Vector3.zero;
                return;
            }

            CreationPos[1].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationPos[1].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationPos[1].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttribute("FirstCreationRotate")]
    public string FirstCreationRotate
    {
        get { return string.Format("{0:F2},{1:F2},{2:F2},{3:F2}", CreationRotate[1].x, CreationRotate[1].y, CreationRotate[1].z, CreationRotate[1].w); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 4)
            {
                CreationRotate[1] = Quaternion.identity;
                return;
            }

            CreationRotate[1].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationRotate[1].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationRotate[1].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
            CreationRotate[1].w = float.Parse(strtemp[3], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttribute("SecendDoor")]
    public int SecendDoor;

    [XmlAttribute("SecendEnter")]
    public int SecendEnter
    {
        // Same pattern as FirstEnter, keyed by SecendDoor, which must already hold its value.
        get { return EnterArenaNumDic[SecendDoor]; }
        set {  EnterArenaNumDic.Add(SecendDoor, value); }
    }

    [XmlAttribute("SecendCreationPos")]
    public string SecendCreationPos
    {
        // Slot 2 holds the second door's spawn point.
        get { return string.Format("{0:F2},{1:F2},{2:F2}", CreationPos[2].x, CreationPos[2].y, CreationPos[2].z); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                CreationPos[2] = Vector3.zero;
                return;
            }

            CreationPos[2].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationPos[2].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationPos[2].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttribute("SecendCreationRotate")]
    public string SecendCreationRotate
    {
        get { return string.Format("{0:F2},{1:F2},{2:F2},{3:F2}", CreationRotate[2].x, CreationRotate[2].y, CreationRotate[2].z, CreationRotate[2].w); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 4)
            {
                CreationRotate[2] = Quaternion.identity;
                return;
            }

            CreationRotate[2].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationRotate[2].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationRotate[2].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
            CreationRotate[2].w = float.Parse(strtemp[3], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttribute("ThreeDoor")]
    public int ThreeDoor;

    [XmlAttribute("ThreeEnter")]
    public int ThreeEnter
    {
        // Keyed by ThreeDoor, which must already hold its value.
        get { return EnterArenaNumDic[ThreeDoor]; }
        set {  EnterArenaNumDic.Add(ThreeDoor, value); }
    }

    [XmlAttribute("ThreeCreationPos")]
    public string ThreeCreationPos
    {
        // Slot 3 holds the third door's spawn point.
        get { return string.Format("{0:F2},{1:F2},{2:F2}", CreationPos[3].x, CreationPos[3].y, CreationPos[3].z); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                CreationPos[3] = Vector3.zero;
                return;
            }

            CreationPos[3].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationPos[3].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationPos[3].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttribute("ThreeCreationRotate")]
    public string ThreeCreationRotate
    {
        get { return string.Format("{0:F2},{1:F2},{2:F2},{3:F2}", CreationRotate[3].x, CreationRotate[3].y, CreationRotate[3].z, CreationRotate[3].w); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 4)
            {
                CreationRotate[3] = Quaternion.identity;
                return;
            }

            CreationRotate[3].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationRotate[3].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationRotate[3].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
            CreationRotate[3].w = float.Parse(strtemp[3], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttribute("FourthDoor")]
    public int FourthDoor;

    [XmlAttribute("FourthEnter")]
    public int FourthEnter
    {
        // Unlike the other three, this setter skips a door ID already in the dictionary. The count
        // stored first for that ID is kept and no exception occurs.
        get { return EnterArenaNumDic[FourthDoor]; }
        set
        {
            if(!EnterArenaNumDic.ContainsKey(FourthDoor))
                EnterArenaNumDic.Add(FourthDoor, value);
        }
    }

    [XmlAttribute("FourthCreationPos")]
    public string FourthCreationPos
    {
        // Slot 4, the last of the five, belongs to the fourth door.
        get { return string.Format("{0:F2},{1:F2},{2:F2}", CreationPos[4].x, CreationPos[4].y, CreationPos[4].z); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                CreationPos[4] = Vector3.zero;
                return;
            }

            CreationPos[4].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationPos[4].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationPos[4].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttribute("FourthCreationRotate")]
    public string FourthCreationRotate
    {
        get { return string.Format("{0:F2},{1:F2},{2:F2},{3:F2}", CreationRotate[4].x, CreationRotate[4].y, CreationRotate[4].z, CreationRotate[4].w); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 4)
            {
                CreationRotate[4] = Quaternion.identity;
                return;
            }

            CreationRotate[4].x = float.Parse(strtemp[0], CultureInfo.InvariantCulture);
            CreationRotate[4].y = float.Parse(strtemp[1], CultureInfo.InvariantCulture);
            CreationRotate[4].z = float.Parse(strtemp[2], CultureInfo.InvariantCulture);
            CreationRotate[4].w = float.Parse(strtemp[3], CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Entry position per door ID, filled by the four EnterCreationPos setters; a door without a
    /// validly formed string has no entry here.
    /// </summary>
    [XmlIgnore]
    public Dictionary<int, Vector3> EnterArenaPosDic = new Dictionary<int, Vector3>();

    [XmlAttribute("FirstEnterCreationPos")]
    public string FirstEnterCreationPos
    {
        // Reads the entry position stored under FirstDoor and throws KeyNotFoundException if that
        // door has no entry.
        get { return string.Format("{0:F2},{1:F2},{2:F2}", EnterArenaPosDic[FirstDoor].x, EnterArenaPosDic[FirstDoor].y, EnterArenaPosDic[FirstDoor].z); }
        set
        {
            // A badly formed string adds nothing, not a zero vector as the spawn-point setters do,
            // so only correctly formed positions appear in the dictionary.
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                return;
            }
            // Keyed by the current FirstDoor value, so FirstDoor must be set first; a second Add
            // for the same door ID throws ArgumentException.
            EnterArenaPosDic.Add(FirstDoor, new Vector3(float.Parse(strtemp[0], CultureInfo.InvariantCulture), float.Parse(strtemp[1], CultureInfo.InvariantCulture), float.Parse(strtemp[2], CultureInfo.InvariantCulture)));
        }
    }

    [XmlAttribute("SecendEnterCreationPos")]
    public string SecendEnterCreationPos
    {
        get { return string.Format("{0:F2},{1:F2},{2:F2}", EnterArenaPosDic[SecendDoor].x, EnterArenaPosDic[SecendDoor].y, EnterArenaPosDic[SecendDoor].z); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                return;
            }
            // Same as the first door, keyed by SecendDoor.
            EnterArenaPosDic.Add(SecendDoor, new Vector3(float.Parse(strtemp[0], CultureInfo.InvariantCulture), float.Parse(strtemp[1], CultureInfo.InvariantCulture), float.Parse(strtemp[2], CultureInfo.InvariantCulture)));
        }
    }

    [XmlAttribute("ThreeEnterCreationPos")]
    public string ThreeEnterCreationPos
    {
        get { return string.Format("{0:F2},{1:F2},{2:F2}", EnterArenaPosDic[ThreeDoor].x, EnterArenaPosDic[ThreeDoor].y, EnterArenaPosDic[ThreeDoor].z); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                return;
            }
            // Keyed by ThreeDoor; if ThreeDoor equals another door's ID, this Add throws.
            EnterArenaPosDic.Add(ThreeDoor, new Vector3(float.Parse(strtemp[0], CultureInfo.InvariantCulture), float.Parse(strtemp[1], CultureInfo.InvariantCulture), float.Parse(strtemp[2], CultureInfo.InvariantCulture)));
        }
    }

    [XmlAttribute("FourthEnterCreationPos")]
    public string FourthEnterCreationPos
    {
        get { return string.Format("{0:F2},{1:F2},{2:F2}", EnterArenaPosDic[FourthDoor].x, EnterArenaPosDic[FourthDoor].y, EnterArenaPosDic[FourthDoor].z); }
        set
        {
            string[] strtemp = value.Split(',');
            if (strtemp.Length != 3)
            {
                return;
            }
            // This setter has no ContainsKey check as FourthEnter has, so a FourthDoor already
            // used as a key makes this Add throw.
            EnterArenaPosDic.Add(FourthDoor, new Vector3(float.Parse(strtemp[0], CultureInfo.InvariantCulture), float.Parse(strtemp[1], CultureInfo.InvariantCulture), float.Parse(strtemp[2], CultureInfo.InvariantCulture)));
        }
    }
}
