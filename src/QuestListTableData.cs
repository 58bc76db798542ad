/*
 * One quest chapter row: a quest type, the inclusive quest id range from StartQuestID to
 * LastQuestID that QuestListTable searches, and a background name.
 */
using System.Xml.Serialization;
using UnityEngine;

#region TableDataNode

public class QuestListTableData : BaseProperty
{
    [XmlAttributeAttribute("QuestType")]
    public int          QuestType;      // 퀘스트 타입
    
    [XmlAttributeAttribute("StartQuestID")]
    public int          StartQuestID;   // 퀘스트 시작ID
    
    [XmlAttributeAttribute("LastQuestID")]
    public int          LastQuestID;    // 퀘스트 마지막ID

    [XmlAttributeAttribute("BackGround")]
    public string       BackGround;     // 퀘스트 리스트 배경화면
}
#endregion
