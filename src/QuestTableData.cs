/*
 * One quest row as read from XML: combat setup, map icon placement, eight drop monster slots,
 * background music per step and for the boss, level limits and the scene name. Most members are
 * plain fields bound to an attribute of the same name. The drop slots use an ignored array with
 * one numbered property per slot.
 */
using System;
using System.Xml.Serialization;


#region TableDataNode

public class QuestTableData : BaseProperty
{
    [XmlAttributeAttribute("Type")]
    public int Type;

    /// <summary>
    /// The XML attribute is QuestMonstTableCode while the field is QuestMonstTableID, so renaming
    /// the field leaves the file format unchanged but renaming the attribute does not.
    /// </summary>
    [XmlAttributeAttribute("QuestMonstTableCode")]
    public int QuestMonstTableID; // 퀘스트 몬스터 데이터 테이블 번호
    [XmlAttributeAttribute("FightNumber")]
    public int FightNumber; // 전체 전투 횟수

    [XmlAttributeAttribute("Tip")]
    public string Tip;	// 팁 텍스트 아이디
    
    [XmlAttributeAttribute("IconType")]
    public int IconType; // 아이콘 테이블 번호
    [XmlAttributeAttribute("IconX")]
    public int IconX; // 아이콘 x위치
    [XmlAttributeAttribute("IconY")]
    public int IconY; // 아이콘 y위치

	[XmlAttributeAttribute("StartCam")]
	public int	StartCam; // 스타트 카메라 번호
	[XmlAttributeAttribute("BossNum")]
	public int BossNum; // 보스 몬스터 마릿수	
	
    [XmlAttributeAttribute("MaxGold")]
    public int MaxGold; // 최대 획득 골드

    /// <summary>
    /// Eight drop monster values, slots 0 to 7, created here so the numbered setters have an array
    /// to write into while loading.
    /// </summary>
    [XmlIgnoreAttribute]
    public int[] DropMonster = new int[8];
    #region DropMonster
    /// <summary>
    /// DropMonster_n maps to slot n-1: DropMonster_1 is DropMonster[0] and DropMonster_8 is
    /// DropMonster[7].
    /// </summary>
    [XmlAttributeAttribute("DropMonster_1")]
    public int DropMonster_1 { get { return DropMonster[0]; } set { DropMonster[0] = value; } }
    [XmlAttributeAttribute("DropMonster_2")]
    public int DropMonster_2 { get { return DropMonster[1]; } set { DropMonster[1] = value; } }
    [XmlAttributeAttribute("DropMonster_3")]
    public int DropMonster_3 { get { return DropMonster[2]; } set { DropMonster[2] = value; } }
    [XmlAttributeAttribute("DropMonster_4")]
    public int DropMonster_4 { get { return DropMonster[3]; } set { DropMonster[3] = value; } }
    [XmlAttributeAttribute("DropMonster_5")]
    public int DropMonster_5 { get { return DropMonster[4]; } set { DropMonster[4] = value; } }
    [XmlAttributeAttribute("DropMonster_6")]
    public int DropMonster_6 { get { return DropMonster[5]; } set { DropMonster[5] = value; } }
    [XmlAttributeAttribute("DropMonster_7")]
    public int DropMonster_7 { get { return DropMonster[6]; } set { DropMonster[6] = value; } }
    [XmlAttributeAttribute("DropMonster_8")]
    public int DropMonster_8 { get { return DropMonster[7]; } set { DropMonster[7] = value; } }
    #endregion
    
    /// <summary>
    /// String attributes without an initializer, like these, stay null when a row omits them,
    /// unlike QuestSceneName, which defaults to empty.
    /// </summary>
    [XmlAttributeAttribute("Step1BGM")]
    public string Step1BGM;
    [XmlAttributeAttribute("Step2BGM")]
    public string Step2BGM;
    [XmlAttributeAttribute("Step3BGM")]
    public string Step3BGM;
    [XmlAttributeAttribute("BossBGM")]
    public string BossBGM;
    [XmlAttributeAttribute("BossAppearDialogue")]
    public string BossAppearDialogue; // 보스 등장시 대사
        
    [XmlAttributeAttribute("LevelLimit")]
    public int LevelLimit;  // 적정 레벨

    [XmlAttributeAttribute("AdvStep")]
    public int AdvStep; // 진행스텝 설정
    [XmlAttributeAttribute("QuestIcon")]
    public string QuestIcon;    // 퀘스트 아이콘
    [XmlAttributeAttribute("GuildLevelLimit")]
    public int GuildLevelLimit; // 진행 길드레벨

    [XmlAttributeAttribute("QuestSceneName")]
	public string QuestSceneName = string.Empty; // 씬 이름
}

#endregion
