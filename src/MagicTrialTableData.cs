/*
 * Holds one row of table data that XmlSerializer fills from XML attributes. Each numbered
 * attribute is a property that reads or writes one slot of a fixed-length array, so other code can
 * loop over item rewards, hero rewards, monsters and warp zones by index. Positions, rotations and
 * scales arrive as comma-separated text. Their setters parse the text into the shared fields
 * TrialCreationPos, TrialCreationRotate and TrialCreationScale, then copy the result into their
 * own slot. Every getter of that kind formats the shared field rather than its slot, so it shows
 * whichever value was parsed last.
 */
using UnityEngine;
using System.Globalization;
using System.Xml.Serialization;

/// <summary>
/// XmlSerializer builds instances through the parameterless constructor the compiler supplies. The
/// field initializers below run in that constructor, so every array exists, at its full length,
/// before any attribute setter indexes into it.
/// </summary>
public class MagicTrialTableData : BaseProperty {
	/// <summary>
	/// Plain attributes map one to one onto fields. When a row lacks one of them, the serializer
	/// leaves the field at its default: 0 for the ints and null for RoomName.
	/// </summary>
	[XmlAttribute("Grade")]
	public int Grade;
	[XmlAttribute("RoomID")]
	public int RoomID;
	[XmlAttribute("Rate")]
	public int Rate;
	[XmlAttribute("BuffID")]
	public int BuffID;
	[XmlAttribute("RoomName")]
	public string RoomName;
	[XmlAttribute("RoomLevel")]
	public int RoomLevel;

	/// <summary>
	/// Three item slots. ItemRewardN writes index N-1, so ItemReward2="501" stores 501 at index 1.
	/// XmlIgnore stops the serializer from handling the array itself, so the named properties are
	/// its only route to and from XML.
	/// </summary>
	[XmlIgnore]
	public int[] ItemRewardList = new int[3];
	[XmlAttribute("ItemReward1")]
	public int ItemReward1 {
		get { return ItemRewardList[0]; }
		set { ItemRewardList[0] = value; }
	}
	/// <summary>
	/// Runs parallel to ItemRewardList: index i holds the count for the item at the same index, and
	/// both come from attributes carrying the digit i+1.
	/// </summary>
	[XmlIgnore]
	public int[] ItemRewardCountList = new int[3];
	[XmlAttribute("ItemRewardNum1")]
	public int ItemRewardNum1 {
		get { return ItemRewardCountList[0]; }
		set { ItemRewardCountList[0] = value; }
	}
	[XmlAttribute("ItemReward2")]
	public int ItemReward2 {
		get { return ItemRewardList[1]; }
		set { ItemRewardList[1] = value; }
	}
	[XmlAttribute("ItemRewardNum2")]
	public int ItemRewardNum2 {
		get { return ItemRewardCountList[1]; }
		set { ItemRewardCountList[1] = value; }
	}
	[XmlAttribute("ItemReward3")]
	public int ItemReward3 {
		get { return ItemRewardList[2]; }
		set { ItemRewardList[2] = value; }
	}
	[XmlAttribute("ItemRewardNum3")]
	public int ItemRewardNum3 {
		get { return ItemRewardCountList[2]; }
		set { ItemRewardCountList[2] = value; }
	}

	/// <summary>
	/// Five slots filled by HeroReward1 through HeroReward5 at indexes 0 to 4. A slot whose
	/// attribute is absent from the row stays 0.
	/// </summary>
	[XmlIgnore]
	public int[] HeroRewardList = new int[5];
	[XmlAttribute("HeroReward1")]
	public int HeroReward1 {
		get { return HeroRewardList[0]; }
		set { HeroRewardList[0] = value; }
	}
	[XmlAttribute("HeroReward2")]
	public int HeroReward2 {
		get { return HeroRewardList[1]; }
		set { HeroRewardList[1] = value; }
	}
	[XmlAttribute("HeroReward3")]
	public int HeroReward3 {
		get { return HeroRewardList[2]; }
		set { HeroRewardList[2] = value; }
	}
	[XmlAttribute("HeroReward4")]
	public int HeroReward4 {
		get { return HeroRewardList[3]; }
		set { HeroRewardList[3] = value; }
	}
	[XmlAttribute("HeroReward5")]
	public int HeroReward5 {
		get { return HeroRewardList[4]; }
		set { HeroRewardList[4] = value; }
	}

	/// <summary>
	/// Six monster entries, Monster1 to Monster6 at indexes 0 to 5. The same index also keys
	/// MonsterPositionList, MonsterRotationList, MonsterScaleList, MonsterStepList and
	/// MonsterGroupIdList, so index i across these arrays describes one entry.
	/// </summary>
	[XmlIgnore]
	public int[] MonsterList = new int[6];
	[XmlAttribute("Monster1")]
	public int Monster1 {
		get { return MonsterList[0]; }
		set { MonsterList[0] = value; }
	}
	/// <summary>
	/// Scratch value shared by every position setter, for monsters and warp zones alike. Each
	/// setter overwrites x, y and z here and then copies the whole struct into its slot. Because
	/// Vector3 is a struct, the slot gets its own copy, and later parses do not change slots
	/// already filled.
	/// </summary>
	[XmlIgnore]
	public Vector3 TrialCreationPos;
	/// <summary>
	/// Scratch value for every rotation setter. It works like TrialCreationPos, with four
	/// components instead of three.
	/// </summary>
	[XmlIgnore]
	public Quaternion TrialCreationRotate;
	/// <summary>
	/// Scratch value for every scale setter. Unlike the other two scratch fields, it is also reset
	/// to zero when a scale attribute is null or empty.
	/// </summary>
	[XmlIgnore]
	public Vector3 TrialCreationScale;
	/// <summary>
	/// A slot whose attribute never appears keeps the struct default, Vector3.zero. That is the
	/// same value a malformed position string produces, so the two cases cannot be told apart
	/// afterwards.
	/// </summary>
	[XmlIgnore]
	public Vector3[] MonsterPositionList = new Vector3[6];
	/// <summary>
	/// The text form is "x,y,z" in the invariant culture. For example, "1.5,-2,3.25" splits into
	/// three parts, the scratch becomes (1.5, -2, 3.25), and slot 0 receives it. "1.5,-2" has two
	/// parts, so slot 0 becomes zero and the scratch keeps its previous value.
	/// </summary>
	[XmlAttribute("Monster1CreationPos")]
	public string Monster1CreationPos {
		// Formats the shared scratch with two decimals. (1.5, -2, 3.25) becomes "1.50,-2.00,3.25",
		// and digits past the second decimal are rounded away. The text therefore shows the last
		// position parsed by any setter, not slot 0.
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			// Split keeps empty entries. "" yields one empty part and falls into the zero branch.
			// "1,,2" yields three parts, and float.Parse rejects the empty middle one. A null
			// value throws at this call, because only the scale setters test for null or empty
			// first.
			string[] values = value.Split(new char[] {','});
			// Too many parts is handled the same as too few. "1,2,3,4" has four parts, so the slot
			// is set to zero rather than taking the first three numbers.
			if(values.Length != 3) {
				MonsterPositionList[0] = Vector3.zero;
			} else {
				// float.Parse uses the invariant culture, so the decimal separator in the table is
				// always a point. A part that cannot be parsed throws, and the slot keeps its earlier
				// value.
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				// If values[1] fails to parse, x has already been overwritten, so the scratch then
				// mixes the new x with the old y and z.
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);

				MonsterPositionList[0] = TrialCreationPos;
			}
		}
	}
	/// <summary>
	/// The default Quaternion is (0,0,0,0), not identity. A slot whose attribute is absent
	/// therefore differs from a slot whose text has the wrong number of parts, which receives
	/// Quaternion.identity.
	/// </summary>
	[XmlIgnore]
	public Quaternion[] MonsterRotationList = new Quaternion[6];
	[XmlAttribute("Monster1CreationRotate")]
	public string Monster1CreationRotate {
		get { 
			// Writes all four scratch components with two decimals, so the identity reads back as
			// "0.00,0.00,0.00,1.00".
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			// Exactly four parts are required. Euler-style text such as "0,90,0" has three parts,
			// so it yields the identity rather than any rotation.
			if(values.Length != 4) {
				MonsterRotationList[0] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				MonsterRotationList[0] = TrialCreationRotate;
			}
		}
	}
	/// <summary>
	/// Six scale slots whose struct default is Vector3.zero. An entry without a scale attribute
	/// therefore has zero scale, not one.
	/// </summary>
	[XmlIgnore]
	public Vector3[] MonsterScaleList = new Vector3[6];
	/// <summary>
	/// Unlike the position and rotation setters, this one tests for null or empty before splitting.
	/// An attribute written as Creation1Scale="" sets both the scratch and slot 0 to zero without
	/// reaching Split.
	/// </summary>
	[XmlAttribute("Creation1Scale")]
	public string Creation1Scale {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationScale.x, TrialCreationScale.y, TrialCreationScale.z); 
		}
		set {
			if(!string.IsNullOrEmpty(value)) {

				string[] values = value.Split(new char[] {','});
				// With the wrong number of parts, only slot 0 becomes zero. The scratch keeps
				// whatever the last valid scale put there.
				if(values.Length != 3) {
					MonsterScaleList[0] = Vector3.zero;
				} else {
					TrialCreationScale.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
					TrialCreationScale.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
					TrialCreationScale.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
					
					MonsterScaleList[0] = TrialCreationScale;
				}
			} else {
				// Resetting the scratch as well as the slot means the scale getters then return
				// "0.00,0.00,0.00" until another scale is parsed.
				TrialCreationScale = Vector3.zero;
				MonsterScaleList[0] = TrialCreationScale;
			}
		}
	}
	/// <summary>
	/// Filled by the Monster1Step to Monster6Step attributes at indexes 0 to 5. The property names
	/// Step1 to Step6 differ from those attribute names, and the attribute text is what the XML
	/// must use.
	/// </summary>
	[XmlIgnore]
	public int[] MonsterStepList = new int[6];
	[XmlAttribute("Monster1Step")]
	public int Step1 {
		get { return MonsterStepList[0]; }
		set { MonsterStepList[0] = value; }
	}
	/// <summary>
	/// Filled by Monster1GroupID to Monster6GroupID at indexes 0 to 5, through the properties
	/// GroupID1 to GroupID6.
	/// </summary>
	[XmlIgnore]
	public int[] MonsterGroupIdList = new int[6];
	[XmlAttribute("Monster1GroupID")]
	public int GroupID1 {
		get { return MonsterGroupIdList[0]; }
		set { MonsterGroupIdList[0] = value; }
	}
	/// <summary>
	/// From here on, each monster repeats the same five attributes (id, position, rotation, scale,
	/// step and group id) against the next index. Monster2 uses index 1.
	/// </summary>
	[XmlAttribute("Monster2")]
	public int Monster2 {
		get { return MonsterList[1]; }
		set { MonsterList[1] = value; }
	}
	/// <summary>
	/// Writes slot 1. Parsing here also overwrites the shared scratch, so once a row is read, the
	/// Monster1CreationPos getter returns the last position parsed by any setter, not Monster1's.
	/// </summary>
	[XmlAttribute("Monster2CreationPos")]
	public string Monster2CreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				MonsterPositionList[1] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				MonsterPositionList[1] = TrialCreationPos;
			}
		}
	}
	/// <summary>
	/// Rotation for index 1. The parse rules are the same as for Monster1CreationRotate, and a
	/// wrong part count gives identity.
	/// </summary>
	[XmlAttribute("Monster2CreationRotate")]
	public string Monster2CreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				MonsterRotationList[1] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				MonsterRotationList[1] = TrialCreationRotate;
			}
		}
	}
	/// <summary>
	/// This property is bound to the attribute name CreationScale, so that is the column a row must
	/// use to set scale slot 1.
	/// </summary>
	[XmlAttribute("CreationScale")]
	public string Creation2Scale {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationScale.x, TrialCreationScale.y, TrialCreationScale.z); 
		}
		set {
			if(!string.IsNullOrEmpty(value)) {
				
				string[] values = value.Split(new char[] {','});
				if(values.Length != 3) {
					MonsterScaleList[1] = Vector3.zero;
				} else {
					TrialCreationScale.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
					TrialCreationScale.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
					TrialCreationScale.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
					
					MonsterScaleList[1] = TrialCreationScale;
				}
			} else {
				TrialCreationScale = Vector3.zero;
				MonsterScaleList[1] = TrialCreationScale;
			}
		}
	}
	/// <summary>
	/// Step for monster index 1.
	/// </summary>
	[XmlAttribute("Monster2Step")]
	public int Step2 {
		get { return MonsterStepList[1]; }
		set { MonsterStepList[1] = value; }
	}
	/// <summary>
	/// Group id for monster index 1.
	/// </summary>
	[XmlAttribute("Monster2GroupID")]
	public int GroupID2 {
		get { return MonsterGroupIdList[1]; }
		set { MonsterGroupIdList[1] = value; }
	}
	/// <summary>
	/// Third monster entry, index 2. Its position, rotation, scale, step and group id follow below.
	/// </summary>
	[XmlAttribute("Monster3")]
	public int Monster3 {
		get { return MonsterList[2]; }
		set { MonsterList[2] = value; }
	}
	/// <summary>
	/// Position for index 2. The getter is written on one line but formats the shared scratch
	/// exactly like the others.
	/// </summary>
	[XmlAttribute("Monster3CreationPos")]
	public string Monster3CreationPos {
		get { return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); }
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				MonsterPositionList[2] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				MonsterPositionList[2] = TrialCreationPos;
			}
		}
	}
	/// <summary>
	/// Rotation for index 2. Components are stored raw, and only a four-part string changes the
	/// slot to something other than identity.
	/// </summary>
	[XmlAttribute("Monster3CreationRotate")]
	public string Monster3CreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				MonsterRotationList[2] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				MonsterRotationList[2] = TrialCreationRotate;
			}
		}
	}
	/// <summary>
	/// Scale for index 2. A null or empty value zeroes both the scratch and the slot.
	/// </summary>
	[XmlAttribute("Creation3Scale")]
	public string Creation3Scale {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationScale.x, TrialCreationScale.y, TrialCreationScale.z); 
		}
		set {
			if(!string.IsNullOrEmpty(value)) {
				
				string[] values = value.Split(new char[] {','});
				if(values.Length != 3) {
					MonsterScaleList[2] = Vector3.zero;
				} else {
					TrialCreationScale.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
					TrialCreationScale.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
					TrialCreationScale.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
					
					MonsterScaleList[2] = TrialCreationScale;
				}
			} else {
				TrialCreationScale = Vector3.zero;
				MonsterScaleList[2] = TrialCreationScale;
			}
		}
	}
	/// <summary>
	/// Step for monster index 2.
	/// </summary>
	[XmlAttribute("Monster3Step")]
	public int Step3 {
		get { return MonsterStepList[2]; }
		set { MonsterStepList[2] = value; }
	}
	/// <summary>
	/// Group id for monster index 2.
	/// </summary>
	[XmlAttribute("Monster3GroupID")]
	public int GroupID3 {
		get { return MonsterGroupIdList[2]; }
		set { MonsterGroupIdList[2] = value; }
	}
	/// <summary>
	/// Fourth monster entry, index 3.
	/// </summary>
	[XmlAttribute("Monster4")]
	public int Monster4 {
		get { return MonsterList[3]; }
		set { MonsterList[3] = value; }
	}
	/// <summary>
	/// Position for index 3. A two-part or four-part string sets the slot to zero.
	/// </summary>
	[XmlAttribute("Monster4CreationPos")]
	public string Monster4CreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				MonsterPositionList[3] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				MonsterPositionList[3] = TrialCreationPos;
			}
			}
	}
	/// <summary>
	/// Rotation for index 3.
	/// </summary>
	[XmlAttribute("Monster4CreationRotate")]
	public string Monster4CreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				MonsterRotationList[3] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				MonsterRotationList[3] = TrialCreationRotate;
			}
			}
	}
	/// <summary>
	/// Scale for index 3, bound to the attribute Creation4Scale.
	/// </summary>
	[XmlAttribute("Creation4Scale")]
	public string Creation4Scale {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationScale.x, TrialCreationScale.y, TrialCreationScale.z); 
		}
		set {
			if(!string.IsNullOrEmpty(value)) {
				
				string[] values = value.Split(new char[] {','});
				if(values.Length != 3) {
					MonsterScaleList[3] = Vector3.zero;
				} else {
					TrialCreationScale.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
					TrialCreationScale.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
					TrialCreationScale.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
					
					MonsterScaleList[3] = TrialCreationScale;
				}
			} else {
				TrialCreationScale = Vector3.zero;
				MonsterScaleList[3] = TrialCreationScale;
			}
		}
	}
	/// <summary>
	/// Step and group id for index 3 follow the same direct mapping as the earlier entries.
	/// </summary>
	[XmlAttribute("Monster4Step")]
	public int Step4 {
		get { return MonsterStepList[3]; }
		set { MonsterStepList[3] = value; }
	}
	[XmlAttribute("Monster4GroupID")]
	public int GroupID4 {
		get { return MonsterGroupIdList[3]; }
		set { MonsterGroupIdList[3] = value; }
	}
	/// <summary>
	/// Fifth monster entry, index 4.
	/// </summary>
	[XmlAttribute("Monster5")]
	public int Monster5 {
		get { return MonsterList[4]; }
		set { MonsterList[4] = value; }
	}
	/// <summary>
	/// Position for index 4. As in every position setter, a value that does not parse throws out of
	/// the setter, and the exception surfaces from the serializer.
	/// </summary>
	[XmlAttribute("Monster5CreationPos")]
	public string Monster5CreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				MonsterPositionList[4] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				MonsterPositionList[4] = TrialCreationPos;
			}
			}
	}
	/// <summary>
	/// Rotation for index 4.
	/// </summary>
	[XmlAttribute("Monster5CreationRotate")]
	public string Monster5CreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				MonsterRotationList[4] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				MonsterRotationList[4] = TrialCreationRotate;
			}
			}
	}
	/// <summary>
	/// Scale for index 4.
	/// </summary>
	[XmlAttribute("Creation5Scale")]
	public string Creation5Scale {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationScale.x, TrialCreationScale.y, TrialCreationScale.z); 
		}
		set {
			if(!string.IsNullOrEmpty(value)) {
				
				string[] values = value.Split(new char[] {','});
				if(values.Length != 3) {
					MonsterScaleList[4] = Vector3.zero;
				} else {
					TrialCreationScale.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
					TrialCreationScale.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
					TrialCreationScale.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
					
					MonsterScaleList[4] = TrialCreationScale;
				}
			} else {
				TrialCreationScale = Vector3.zero;
				MonsterScaleList[4] = TrialCreationScale;
			}
		}
	}
	/// <summary>
	/// Step for monster index 4.
	/// </summary>
	[XmlAttribute("Monster5Step")]
	public int Step5 {
		get { return MonsterStepList[4]; }
		set { MonsterStepList[4] = value; }
	}
	/// <summary>
	/// Group id for monster index 4.
	/// </summary>
	[XmlAttribute("Monster5GroupID")]
	public int GroupID5 {
		get { return MonsterGroupIdList[4]; }
		set { MonsterGroupIdList[4] = value; }
	}
	/// <summary>
	/// Sixth and last monster entry, index 5, the highest valid index in each six-element monster
	/// array.
	/// </summary>
	[XmlAttribute("Monster6")]
	public int Monster6 {
		get { return MonsterList[5]; }
		set { MonsterList[5] = value; }
	}
	/// <summary>
	/// Position for index 5.
	/// </summary>
	[XmlAttribute("Monster6CreationPos")]
	public string Monster6CreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				MonsterPositionList[5] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				MonsterPositionList[5] = TrialCreationPos;
			}
		}
	}	
	/// <summary>
	/// Rotation for index 5.
	/// </summary>
	[XmlAttribute("Monster6CreationRotate")]
	public string Monster6CreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				MonsterRotationList[5] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				MonsterRotationList[5] = TrialCreationRotate;
			}
			}
	}
	/// <summary>
	/// Scale for index 5, bound to Creation6Scale.
	/// </summary>
	[XmlAttribute("Creation6Scale")]
	public string Creation6Scale {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationScale.x, TrialCreationScale.y, TrialCreationScale.z); 
		}
		set {
			if(!string.IsNullOrEmpty(value)) {
				
				string[] values = value.Split(new char[] {','});
				if(values.Length != 3) {
					MonsterScaleList[5] = Vector3.zero;
				} else {
					TrialCreationScale.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
					TrialCreationScale.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
					TrialCreationScale.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
					
					MonsterScaleList[5] = TrialCreationScale;
				}
			} else {
				TrialCreationScale = Vector3.zero;
				MonsterScaleList[5] = TrialCreationScale;
			}
		}
	}
	/// <summary>
	/// Step for monster index 5.
	/// </summary>
	[XmlAttribute("Monster6Step")]
	public int Step6 {
		get { return MonsterStepList[5]; }
		set { MonsterStepList[5] = value; }
	}
	/// <summary>
	/// Group id for monster index 5, the last monster attribute.
	/// </summary>
	[XmlAttribute("Monster6GroupID")]
	public int GroupID6 {
		get { return MonsterGroupIdList[5]; }
		set { MonsterGroupIdList[5] = value; }
	}

	/// <summary>
	/// Six warp zone ids at fixed indexes: StartDoor 0, EastDoor 1, WestDoor 2, SouthDoor 3,
	/// NorthDoor 4 and CenterDoor 5. WarpZonePositionList, WarpZoneRotationList and
	/// WarpZoneGoesRoomList use the same index order.
	/// </summary>
	[XmlIgnore]
	public int[] WarpZoneList = new int[6];
	[XmlAttribute("StartDoor")]
	public int StartDoor {
		get { return WarpZoneList[0]; }
		set { WarpZoneList[0] = value; }
	}
	/// <summary>
	/// Filled by the Start, East, West, South, North and Center creation-position attributes. They
	/// follow the same parse rules as monster positions and share the same TrialCreationPos
	/// scratch.
	/// </summary>
	[XmlIgnore]
	public Vector3[] WarpZonePositionList = new Vector3[6];
	/// <summary>
	/// Position for warp zone index 0. A wrong part count sets the slot to zero.
	/// </summary>
	[XmlAttribute("StartCreationPos")]
	public string StartCreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				WarpZonePositionList[0] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				WarpZonePositionList[0] = TrialCreationPos;
			}
		}
	}
	/// <summary>
	/// Rotation slots for the six warp zones. A slot whose attribute is absent stays (0,0,0,0),
	/// while a malformed string gives identity.
	/// </summary>
	[XmlIgnore]
	public Quaternion[] WarpZoneRotationList = new Quaternion[6];
	/// <summary>
	/// Rotation for warp zone index 0, needing four comma-separated components.
	/// </summary>
	[XmlAttribute("StartCreationRotate")]
	public string StartCreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				WarpZoneRotationList[0] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				WarpZoneRotationList[0] = TrialCreationRotate;
			}
		}
	}
	
	/// <summary>
	/// East door id, warp zone index 1.
	/// </summary>
	[XmlAttribute("EastDoor")]
	public int EastDoor {
		get { return WarpZoneList[1]; }
		set { WarpZoneList[1] = value; }
	}
	/// <summary>
	/// The room each warp zone leads to, filled at indexes 1 to 5 by EastEnter through CenterEnter.
	/// No attribute in this class writes index 0, so the Start entry stays 0.
	/// </summary>
	[XmlIgnore]
	public int[] WarpZoneGoesRoomList = new int[6];
	[XmlAttribute("EastEnter")]
	public int EastEnter {
		get { return WarpZoneGoesRoomList[1]; }
		set { WarpZoneGoesRoomList[1] = value; }
	}
	/// <summary>
	/// Position for warp zone index 1.
	/// </summary>
	[XmlAttribute("EastCreationPos")]
	public string EastCreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				WarpZonePositionList[1] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				WarpZonePositionList[1] = TrialCreationPos;
			}
		}
	}
	/// <summary>
	/// Rotation for warp zone index 1.
	/// </summary>
	[XmlAttribute("EastCreationRotate")]
	public string EastCreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				WarpZoneRotationList[1] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				WarpZoneRotationList[1] = TrialCreationRotate;
			}
		}
	}
	/// <summary>
	/// West door id, warp zone index 2.
	/// </summary>
	[XmlAttribute("WestDoor")]
	public int WestDoor {
		get { return WarpZoneList[2]; }
		set { WarpZoneList[2] = value; }
	}
	/// <summary>
	/// Destination room for warp zone index 2.
	/// </summary>
	[XmlAttribute("WestEnter")]
	public int WestEnter {
		get { return WarpZoneGoesRoomList[2]; }
		set { WarpZoneGoesRoomList[2] = value; }
	}
	/// <summary>
	/// Position for warp zone index 2.
	/// </summary>
	[XmlAttribute("WestCreationPos")]
	public string WestCreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				WarpZonePositionList[2] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				WarpZonePositionList[2] = TrialCreationPos;
			}
		}
	}
	/// <summary>
	/// Rotation for warp zone index 2.
	/// </summary>
	[XmlAttribute("WestCreationRotate")]
	public string WestCreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				WarpZoneRotationList[2] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				WarpZoneRotationList[2] = TrialCreationRotate;
			}
		}
	}
	/// <summary>
	/// South door id, warp zone index 3.
	/// </summary>
	[XmlAttribute("SouthDoor")]
	public int SouthDoor {
		get { return WarpZoneList[3]; }
		set { WarpZoneList[3] = value; }
	}
	/// <summary>
	/// Destination room for warp zone index 3.
	/// </summary>
	[XmlAttribute("SouthEnter")]
	public int SouthEnter {
		get { return WarpZoneGoesRoomList[3]; }
		set { WarpZoneGoesRoomList[3] = value; }
	}
	/// <summary>
	/// Position for warp zone index 3.
	/// </summary>
	[XmlAttribute("SouthCreationPos")]
	public string SouthCreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				WarpZonePositionList[3] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				WarpZonePositionList[3] = TrialCreationPos;
			}
		}
	}
	/// <summary>
	/// Rotation for warp zone index 3.
	/// </summary>
	[XmlAttribute("SouthCreationRotate")]
	public string SouthCreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				WarpZoneRotationList[3] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				WarpZoneRotationList[3] = TrialCreationRotate;
			}
		}
	}
	/// <summary>
	/// North door id, warp zone index 4.
	/// </summary>
	[XmlAttribute("NorthDoor")]
	public int NorthDoor {
		get { return WarpZoneList[4]; }
		set { WarpZoneList[4] = value; }
	}
	/// <summary>
	/// Destination room for warp zone index 4.
	/// </summary>
	[XmlAttribute("NorthEnter")]
	public int NorthEnter {
		get { return WarpZoneGoesRoomList[4]; }
		set { WarpZoneGoesRoomList[4] = value; }
	}
	/// <summary>
	/// Position for warp zone index 4.
	/// </summary>
	[XmlAttribute("NorthCreationPos")]
	public string NorthCreationPos {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				WarpZonePositionList[4] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				WarpZonePositionList[4] = TrialCreationPos;
			}
		}
	}
	/// <summary>
	/// Rotation for warp zone index 4.
	/// </summary>
	[XmlAttribute("NorthCreationRotate")]
	public string NorthCreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				WarpZoneRotationList[4] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				WarpZoneRotationList[4] = TrialCreationRotate;
			}
		}
	}
	/// <summary>
	/// Center door id, warp zone index 5, the last index of each six-element warp zone array. A
	/// further door would need longer arrays, or its setter would throw IndexOutOfRangeException.
	/// </summary>
	[XmlAttribute("CenterDoor")]
	public int CenterDoor {
		get { return WarpZoneList[5]; }
		set { WarpZoneList[5] = value; }
	}
	/// <summary>
	/// Destination room for warp zone index 5.
	/// </summary>
	[XmlAttribute("CenterEnter")]
	public int CenterEnter {
		get { return WarpZoneGoesRoomList[5]; }
		set { WarpZoneGoesRoomList[5] = value; }
	}
	/// <summary>
	/// Position for warp zone index 5. Like every position getter, it reports the shared scratch.
	/// </summary>
	[XmlAttribute("CenterCreationPos")]
	public string CenterCreationPos {
		get { return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2}", TrialCreationPos.x, TrialCreationPos.y, TrialCreationPos.z); }
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 3) {
				WarpZonePositionList[5] = Vector3.zero;
			} else {
				TrialCreationPos.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationPos.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationPos.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				
				WarpZonePositionList[5] = TrialCreationPos;
			}
		}
	}	
	/// <summary>
	/// Rotation for warp zone index 5, the final rotation attribute.
	/// </summary>
	[XmlAttribute("CenterCreationRotate")]
	public string CenterCreationRotate {
		get { 
			return string.Format(CultureInfo.InvariantCulture, "{0:F2},{1:F2},{2:F2},{3:F2}", TrialCreationRotate.x, TrialCreationRotate.y, TrialCreationRotate.z, TrialCreationRotate.w); 
		}
		set {
			string[] values = value.Split(new char[] {','});
			if(values.Length != 4) {
				WarpZoneRotationList[5] = Quaternion.identity;
			} else {
				TrialCreationRotate.x =  float.Parse(values[0], CultureInfo.InvariantCulture);
				TrialCreationRotate.y =  float.Parse(values[1], CultureInfo.InvariantCulture);
				TrialCreationRotate.z =  float.Parse(values[2], CultureInfo.InvariantCulture);
				TrialCreationRotate.w =  float.Parse(values[3], CultureInfo.InvariantCulture);
				
				WarpZoneRotationList[5] = TrialCreationRotate;
			}
		}
	}
}
