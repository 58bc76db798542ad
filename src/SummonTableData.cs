/*
 * One summon row: data code, movement and sight settings, attach and follow flags, lifetime, two
 * skills with their use counts, and bone names. MoveSpeed, SightDistance and LifeTime are given in
 * hundredths, and each setter divides the incoming value by 100.
 */
using System.Xml.Serialization;


#region TableDataNode

public class SummonTableData : BaseProperty
{
	#region 입력변수
	[XmlAttributeAttribute("DataCode")]
	public string DataCode = string.Empty; // 데이터 코드
	
	[XmlIgnoreAttribute]
	private float fMoveSpeed; // 이동속도
    /// <summary>
    /// An XML value of 250 is stored as 2.5, and the getter returns the stored value as is, so
    /// reading gives 2.5.
    /// </summary>
    [XmlAttributeAttribute("MoveSpeed")]
    public float MoveSpeed { get { return fMoveSpeed; } set { fMoveSpeed = value / 100f; } }
	
	[XmlIgnoreAttribute]
	private float fSightDistance; // 감시거리
	[XmlAttributeAttribute("SightDistance")]
    public float SightDistance { get { return fSightDistance; } set { fSightDistance = value / 100f; } }
	
	[XmlAttributeAttribute("AttachType")]
	public bool AttachType; // 부착타입
	[XmlAttributeAttribute("MoveActive")]
	public bool MoveActive; // 기동여부
	[XmlAttributeAttribute("OwnerFollow")]
	public bool OwnerFollow; // 소유자 따라서 이동하는지 여부
	
	[XmlIgnoreAttribute]
	private float fLifeTime; // 수명
	/// <summary>
	/// Same hundredths scaling: a LifeTime attribute of 300 is stored and read back as 3.
	/// </summary>
	[XmlAttributeAttribute("LifeTime")]
    public float LifeTime { get { return fLifeTime; } set { fLifeTime = value / 100f; } }
	
	[XmlAttributeAttribute("UseSkill1_Count")]
	public int UseSkill1_Count; // 스킬1 사용횟수
	[XmlAttributeAttribute("Skill_1")]
	public int Skill_1; // 스킬 1
	[XmlAttributeAttribute("UseSkill2_Count")]
	public int UseSkill2_Count; // 스킬2 사용횟수
	[XmlAttributeAttribute("Skill_2")]
	public int Skill_2; // 스킬 2
	
	[XmlAttributeAttribute("SummonBoneName")]
	public string SummonBoneName = string.Empty; // 등장 본
	[XmlAttributeAttribute("AttachBoneName")]
	public string AttachBoneName = string.Empty; // 본 부착
	#endregion

}

#endregion
