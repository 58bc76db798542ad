/*
 * Declares tutorial step rows read from Tutorial elements under a Tutorials root and binds them to
 * the inherited DataList through TutorialList. Each row mixes ints, bools, strings and enums
 * nested in TutorialUI, all taken from XML attributes.
 */
using System.Xml.Serialization;

#region Structure

public class TutorialTableData : BaseProperty
{
    [XmlAttribute("Scenario")]
    public int Scenario;

    /// <summary>
    /// Bool attributes accept the XML Schema forms true, false, 1 and 0. Any other text makes
    /// XmlSerializer fail, and a missing attribute leaves false.
    /// </summary>
    [XmlAttribute("SkipGroup")]
    public bool SkipGroup;

    [XmlAttribute("BackPrevStep")]
    public bool BackPrevStep;

    [XmlAttribute("SpecialType")]
    public int SpecialType;

    [XmlAttribute("StartConditionQuest")]
    public int StartConditionQuest;

    [XmlAttribute("StartConditionLevel")]
    public int StartConditionLevel;

    /// <summary>
    /// Parsed by member name of TutorialUI.StartUIEnum, and the same holds for ActionEvent and
    /// ShapeType. An absent attribute leaves the enum's zero value.
    /// </summary>
    [XmlAttribute("StartConditionUI")]
    public TutorialUI.StartUIEnum StartConditionUI;

    /// <summary>
    /// Notice, TargetUI, DisableUI and TargetMark start as string.Empty, so they are empty rather
    /// than null when the attribute is missing.
    /// </summary>
    [XmlAttribute("Notice")]
    public string Notice = string.Empty;

    [XmlAttribute("ActionEvent")]
    public TutorialUI.TutorialActionEventEnum ActionEvent;
    
    [XmlAttribute("AdventureID")]
    public int AdventureID;

    [XmlAttribute("AdventureStep")]
    public int AdventureStep;
    
    [XmlAttribute("ShapeType")]
    public TutorialUI.ShapeEnum ShapeType;

    [XmlAttribute("DialogueID")]
    public int DialogueID;

    [XmlAttribute("TargetUI")]
    public string TargetUI = string.Empty;

    [XmlAttribute("TargetID")]
    public int TargetID;

    [XmlAttribute("TargetCameraMove")]
    public bool TargetCameraMove;

    [XmlAttribute("BlindPanel")]
    public bool BlindPanel;

    [XmlAttribute("GamePause")]
    public bool GamePause;

    [XmlAttribute("RequestMessageID")]
    public int RequestMessageID;

    [XmlAttribute("HoldDisableUI")]
    public int HoldDisableUI;

    [XmlAttribute("Suspend")]
    public int Suspend;

    [XmlAttribute("DisableUI")]
    public string DisableUI = string.Empty;

    [XmlAttribute("TargetMark")]
    public string TargetMark = string.Empty;

    [XmlAttribute("NextTutorialID")]
    public int NextTutorialID;
}

#endregion

#region Table

[System.Xml.Serialization.XmlRootAttribute("TutorialTable")]
public class TutorialTable : Table<TutorialTableData>
{
    public TutorialTable()
        : base()
    {
    }

    [XmlArrayAttribute("Tutorials")]
    [XmlArrayItem("Tutorial")]
    public TutorialTableData[] TutorialList
    {
        get { return DataList; }
        set { DataList = value; }
    }
}
#endregion TutorialTable
