/*
 * Loads town rows from a TownTable root whose Towns list holds Town elements. Each element carries
 * a background scene name, a UI image and lists of placement positions and rotations. The PlacePos
 * and PlaceRot attributes arrive as string arrays, and their setters parse them into the ignored
 * Vector3 and Quaternion arrays that game code reads. Their getters rebuild the text when the row
 * is written back, and PlaceCount is derived from the position array alone.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using UnityEngine;


// 타운 정보
[XmlRoot("TownTable")]
public class TownTable : Table<TownTableData>
{
    public TownTable()
        : base()
    {
    }
    // XmlArrayItemAttribute가 Item의 갯수를 체크해서 InnerText로 잡하먹음.... 
    // 그래서 xml에 있는 리스트 구조상 TownList로 해야하지만 Town으로 사용해야함.
    // XmlArray는 So Xml의 명칭을 사용해도 됨(Xml구조)
    [XmlArray("Towns"), XmlArrayItem("Town")]
    public TownTableData[] TownList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}

public class TownTableData : BaseProperty
{
    [XmlAttribute("BGSceneName")]
    public string BGSceneName = string.Empty;
    [XmlAttribute("UIImage")]
    public string UIImage = string.Empty;

    /// <summary>
    /// Counts positions only, and placeRot may hold a different number of entries.
    /// </summary>
    [XmlIgnore]
    public int PlaceCount
    {
        get
        {
            if (placePos == null)
                return 0;
            return placePos.Length;
        }
    }
    [XmlIgnore]
    public Vector3[] placePos;
    [XmlIgnore]
    public Quaternion[] placeRot;

    /// <summary>
    /// XmlSerializer stores a string array in one attribute as space-separated items, so each
    /// position is one token "x,y,z" with no spaces inside. For example, "1.5,0,2 3,0,-4" gives two
    /// positions.
    /// </summary>
    [XmlAttribute("PlacePos")]
    public string[] PlacePos
    {
        get 
        {
            string[] posTexts;
            // Positions are written with two decimals in invariant culture, so 1.234 becomes 1.23
            // and finer precision is lost on a save and reload.
            if (placePos != null && placePos.Length > 0)
            {
                posTexts = new string[placePos.Length];
                for (int i = 0; i < placePos.Length; ++i)
                    posTexts[i] = string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", placePos[i].x, placePos[i].y, placePos[i].z);
            }
            else
            {
                // With no positions, one zero entry is still written, and it reads back as a
                // PlaceCount of 1.
                posTexts = new string[1];
                posTexts[0] = string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", (float)0, (float)0, (float)0);
            }
            return posTexts;
        }

        set 
        {
            // The array is created only when placePos is still null and there is at least one
            // entry. Otherwise the existing array is written into in place.
            if (placePos == null && value.Length > 0)
                placePos = new Vector3[value.Length];

            for (int i = 0; i < value.Length; ++i)
            {
                // Each token needs at least three comma parts with '.' as the decimal point, and
                // fewer parts throw.
                string[] parts = value[i].Split(',');
                placePos[i].x = float.Parse(parts[0], CultureInfo.InvariantCulture);
                placePos[i].y = float.Parse(parts[1], CultureInfo.InvariantCulture);
                placePos[i].z = float.Parse(parts[2], CultureInfo.InvariantCulture);
            }
        }
    }
    [XmlAttribute("PlaceRot")]
    public string[] PlaceRot
    {
        get
        {
            string[] rotTexts;
            if (placeRot != null && placeRot.Length > 0)
            {
                rotTexts = new string[placeRot.Length];
                for (int i = 0; i < placeRot.Length; ++i)
                    rotTexts[i] = string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", placeRot[i].x, placeRot[i].y, placeRot[i].z, placeRot[i].w);
            }
            else
            {
                rotTexts = new string[1];
                // The int zeros still format as 0.00, matching the float branch of PlacePos.
                rotTexts[0] = string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", 0, 0, 0, 0);
            }
            return rotTexts;
        }

        set
        {
            // Follows the same rules as PlacePos but with four parts x,y,z,w. The values are
            // copied as given and are not normalized.
            if (placeRot == null && value.Length > 0)
                placeRot = new Quaternion[value.Length];

            for (int i = 0; i < value.Length; ++i)
            {
                string[] parts = value[i].Split(',');
                placeRot[i].x = float.Parse(parts[0], CultureInfo.InvariantCulture);
                placeRot[i].y = float.Parse(parts[1], CultureInfo.InvariantCulture);
                placeRot[i].z = float.Parse(parts[2], CultureInfo.InvariantCulture);
                placeRot[i].w = float.Parse(parts[3], CultureInfo.InvariantCulture);
            }
        }
    }
}
