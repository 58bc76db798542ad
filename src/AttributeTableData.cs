/*
 * Holds one row of the elemental attribute table as read by XmlSerializer: an attack attribute
 * type and grade, a single no-attribute defense value, and six defense values for each of five
 * elements. Each element's six values live in an int array that the serializer skips. Numbered
 * properties expose each array slot as its own XML attribute, so loading a row writes straight
 * into the arrays that the field initializers allocate. Setting the attack type also derives
 * IconID, the one member here that is computed rather than read from XML.
 */
using System;
using System.Xml.Serialization;


#region TableDataNode

public class AttributeTableData : BaseProperty
{
    #region 공격속성
    /// <summary>
    /// Backing field for AttackAttributeType; only that property's setter changes it, which keeps
    /// IconID in step with it.
    /// </summary>
    [XmlIgnore]
    private OptionTypeEnum attackAttributeType;
    [XmlAttributeAttribute("AttackAttributeType")]
    public OptionTypeEnum AttackAttributeType
    {
        get
        {
            return attackAttributeType;
        }
        // Runs when the serializer reads the AttackAttributeType attribute or when code assigns
        // the property. If a row has no such attribute the setter never runs, so IconID stays
        // null.
        set
        {
            attackAttributeType = value;

            // Builds the icon key from the enum member's name, not its numeric value: a member
            // named Foo gives "attribute_Foo".
            IconID = string.Format("attribute_{0}", attackAttributeType.ToString());
        }
    }
    #endregion

#region 방어속성
/// <summary>
/// Only the no-attribute defense is a single value; each element below carries six.
/// </summary>
[XmlAttributeAttribute("DefenseNothing")]
public int DefenseNothing; // 방어 / 무속성

	#region 불의
	/// <summary>
	/// Six fire defense values, slots 0 to 5. The array is created here and this class never
	/// replaces it, because the six properties below index into it and a shorter array would make
	/// them throw.
	/// </summary>
	[XmlIgnore]
	public int[] DefenseFire = new int[6];
	/// <summary>
	/// Attribute DefenseFire_n reads and writes slot n-1, so DefenseFire_1 is DefenseFire[0] and
	/// DefenseFire_6 is DefenseFire[5]; every element below uses the same mapping.
	/// </summary>
	[XmlAttributeAttribute("DefenseFire_1")]
	public int DefenseFire_1 { get { return DefenseFire[0]; } set { DefenseFire[0] = value; } }
	[XmlAttributeAttribute("DefenseFire_2")]
	public int DefenseFire_2 { get { return DefenseFire[1]; } set { DefenseFire[1] = value; } }
	[XmlAttributeAttribute("DefenseFire_3")]
	public int DefenseFire_3 { get { return DefenseFire[2]; } set { DefenseFire[2] = value; } }
	[XmlAttributeAttribute("DefenseFire_4")]
	public int DefenseFire_4 { get { return DefenseFire[3]; } set { DefenseFire[3] = value; } }
	[XmlAttributeAttribute("DefenseFire_5")]
	public int DefenseFire_5 { get { return DefenseFire[4]; } set { DefenseFire[4] = value; } }
	[XmlAttributeAttribute("DefenseFire_6")]
	public int DefenseFire_6 { get { return DefenseFire[5]; } set { DefenseFire[5] = value; } }
	#endregion

	#region 물의
	/// <summary>
	/// Same six-slot layout and attribute mapping as DefenseFire, for water.
	/// </summary>
	[XmlIgnore]
	public int[] DefenseWater = new int[6];
	[XmlAttributeAttribute("DefenseWater_1")]
	public int DefenseWater_1 { get { return DefenseWater[0]; } set { DefenseWater[0] = value; } }
	[XmlAttributeAttribute("DefenseWater_2")]
	public int DefenseWater_2 { get { return DefenseWater[1]; } set { DefenseWater[1] = value; } }
	[XmlAttributeAttribute("DefenseWater_3")]
	public int DefenseWater_3 { get { return DefenseWater[2]; } set { DefenseWater[2] = value; } }
	[XmlAttributeAttribute("DefenseWater_4")]
	public int DefenseWater_4 { get { return DefenseWater[3]; } set { DefenseWater[3] = value; } }
	[XmlAttributeAttribute("DefenseWater_5")]
	public int DefenseWater_5 { get { return DefenseWater[4]; } set { DefenseWater[4] = value; } }
	[XmlAttributeAttribute("DefenseWater_6")]
	public int DefenseWater_6 { get { return DefenseWater[5]; } set { DefenseWater[5] = value; } }
	#endregion

	#region 나무의
	/// <summary>
	/// Same six-slot layout and attribute mapping as DefenseFire, for tree.
	/// </summary>
	[XmlIgnore]
	public int[] DefenseTree = new int[6];
	[XmlAttributeAttribute("DefenseTree_1")]
	public int DefenseTree_1 { get { return DefenseTree[0]; } set { DefenseTree[0] = value; } }
	[XmlAttributeAttribute("DefenseTree_2")]
	public int DefenseTree_2 { get { return DefenseTree[1]; } set { DefenseTree[1] = value; } }
	[XmlAttributeAttribute("DefenseTree_3")]
	public int DefenseTree_3 { get { return DefenseTree[2]; } set { DefenseTree[2] = value; } }
	[XmlAttributeAttribute("DefenseTree_4")]
	public int DefenseTree_4 { get { return DefenseTree[3]; } set { DefenseTree[3] = value; } }
	[XmlAttributeAttribute("DefenseTree_5")]
	public int DefenseTree_5 { get { return DefenseTree[4]; } set { DefenseTree[4] = value; } }
	[XmlAttributeAttribute("DefenseTree_6")]
	public int DefenseTree_6 { get { return DefenseTree[5]; } set { DefenseTree[5] = value; } }
	#endregion

	#region 빛의
	/// <summary>
	/// Same six-slot layout and attribute mapping as DefenseFire, for light.
	/// </summary>
	[XmlIgnore]
	public int[] DefenseLight = new int[6];
	[XmlAttributeAttribute("DefenseLight_1")]
	public int DefenseLight_1 { get { return DefenseLight[0]; } set { DefenseLight[0] = value; } }
	[XmlAttributeAttribute("DefenseLight_2")]
	public int DefenseLight_2 { get { return DefenseLight[1]; } set { DefenseLight[1] = value; } }
	[XmlAttributeAttribute("DefenseLight_3")]
	public int DefenseLight_3 { get { return DefenseLight[2]; } set { DefenseLight[2] = value; } }
	[XmlAttributeAttribute("DefenseLight_4")]
	public int DefenseLight_4 { get { return DefenseLight[3]; } set { DefenseLight[3] = value; } }
	[XmlAttributeAttribute("DefenseLight_5")]
	public int DefenseLight_5 { get { return DefenseLight[4]; } set { DefenseLight[4] = value; } }
	[XmlAttributeAttribute("DefenseLight_6")]
	public int DefenseLight_6 { get { return DefenseLight[5]; } set { DefenseLight[5] = value; } }
	#endregion

	#region 어둠의
	/// <summary>
	/// Same six-slot layout and attribute mapping as DefenseFire, for dark.
	/// </summary>
	[XmlIgnore]
	public int[] DefenseDark = new int[6];
	[XmlAttributeAttribute("DefenseDark_1")]
	public int DefenseDark_1 { get { return DefenseDark[0]; } set { DefenseDark[0] = value; } }
	[XmlAttributeAttribute("DefenseDark_2")]
	public int DefenseDark_2 { get { return DefenseDark[1]; } set { DefenseDark[1] = value; } }
	[XmlAttributeAttribute("DefenseDark_3")]
	public int DefenseDark_3 { get { return DefenseDark[2]; } set { DefenseDark[2] = value; } }
	[XmlAttributeAttribute("DefenseDark_4")]
	public int DefenseDark_4 { get { return DefenseDark[3]; } set { DefenseDark[3] = value; } }
	[XmlAttributeAttribute("DefenseDark_5")]
	public int DefenseDark_5 { get { return DefenseDark[4]; } set { DefenseDark[4] = value; } }
	[XmlAttributeAttribute("DefenseDark_6")]
	public int DefenseDark_6 { get { return DefenseDark[5]; } set { DefenseDark[5] = value; } }
	#endregion
	#endregion

	/// <summary>
	/// Read from XML as a plain field; nothing in this class ties it to AttackAttributeType.
	/// </summary>
	[XmlAttributeAttribute("AttackAttributeGrade")]
	public int AttackAttributeGrade;
	/// <summary>
	/// Not serialized; it is set only as a side effect of the AttackAttributeType setter.
	/// </summary>
	[XmlIgnoreAttribute]
    public String IconID;
}

#endregion
