/*
 * One quest monster placement row: which monster to spawn, at which step and in which group, plus
 * its spawn position, rotation and scale. Unity's Vector3 and Quaternion are not simple types
 * XmlSerializer can write as attributes. Each is therefore held in an ignored field and mirrored
 * by a string property that the serializer reads and writes as comma-separated numbers. Step
 * defaults to 1 and GroupID to -1 when their attributes are missing.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;

#region TableDataNode

// 퀘스트 몬스터 테이블
public class QuestMonsterTableData : BaseProperty
{
    [XmlAttributeAttribute("MonsterTableDataCode")]
    public int MonsterTableDataCode;

    [XmlAttributeAttribute("Step")]
    public int  Step = 1;   // 스텝

    /// <summary>
    /// A field rather than a property, so the string setter below can assign x, y and z in place;
    /// through a property, each assignment would target a copy of the struct and fail to compile.
    /// </summary>
    [XmlIgnoreAttribute]
    public Vector3 creationPos;
    [XmlAttributeAttribute("CreationPos")]
    public string CreationPos
    {
        // Writes with invariant culture and two decimals, so a position of (1.234, 0, -5) becomes
        // "1.23,0.00,-5.00" and the extra precision is gone after the next load.
        get { return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", creationPos.x, creationPos.y, creationPos.z); }
        set
        {
            // Expects at least three comma-separated numbers using '.' decimals in any locale.
            // Fewer parts throw IndexOutOfRangeException, bad numbers throw FormatException, and
            // parts past the third are ignored.
            string[] posArray = value.Split(new char[] { ',' });
            creationPos.x = float.Parse(posArray[0], CultureInfo.InvariantCulture);
            creationPos.y = float.Parse(posArray[1], CultureInfo.InvariantCulture);
            creationPos.z = float.Parse(posArray[2], CultureInfo.InvariantCulture);
        }
    }

    [XmlIgnoreAttribute]
    public Quaternion creationRotate;
    [XmlAttributeAttribute("CreationRotate")]
    public string CreationRotate
    {
        get { return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", creationRotate.x, creationRotate.y, creationRotate.z, creationRotate.w); }
        set
        {
            // Same format as CreationPos with a fourth w component; the four values are stored as
            // given, with no normalization.
            string[] rotateArray = value.Split(new char[] { ',' });
            creationRotate.x = float.Parse(rotateArray[0], CultureInfo.InvariantCulture);
            creationRotate.y = float.Parse(rotateArray[1], CultureInfo.InvariantCulture);
            creationRotate.z = float.Parse(rotateArray[2], CultureInfo.InvariantCulture);
            creationRotate.w = float.Parse(rotateArray[3], CultureInfo.InvariantCulture);
        }
    }

    [XmlIgnoreAttribute]
    public Vector3 creationScale;
    [XmlAttributeAttribute("CreationScale")]
    public string CreationScale
    {
        // Same three-part format and two-decimal rounding as CreationPos.
        get { return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", creationScale.x, creationScale.y, creationScale.z); }
        set
        {
            string[] scaleArray = value.Split(new char[] { ',' });
            creationScale.x = float.Parse(scaleArray[0], CultureInfo.InvariantCulture);
            creationScale.y = float.Parse(scaleArray[1], CultureInfo.InvariantCulture);
            creationScale.z = float.Parse(scaleArray[2], CultureInfo.InvariantCulture);
        }
    }

    [XmlAttributeAttribute("GroupID")]
    public int  GroupID = -1;   // 조우 몬스터 그룹 번호
}
#endregion
