/*
 * Holds one VIP grade's row: picture and text strings for display, per-grade counts, rates and
 * limits, and thirteen purchase values kept in the VipBuyCount array. XmlSerializer fills each
 * field from the attribute named on it. The VipBuy properties route their attributes into the
 * array. VipTable searches these rows by Grade, GhostTrain and GragonRefreshMax.
 */
using System.Xml.Serialization;

public class VipTableData : BaseProperty
{
    /// <summary>
    /// None of the string fields here has an initializer, so a missing attribute leaves that field
    /// null.
    /// </summary>
    [XmlAttribute("BgBigPicture")]
    public string BgBigPicture;

    [XmlAttribute("BgSamllPicture1")]
    public string BgSamllPicture1;

    [XmlAttribute("BgSamllPicture2")]
    public string BgSamllPicture2;

    [XmlAttribute("SmallPicture1Tip")]
    public string SmallPicture1Tip;

    [XmlAttribute("SmallPicture2Tip")]
    public string SmallPicture2Tip;

    [XmlAttribute("Portrait")]
    public string Portrait;

    /// <summary>
    /// The initializer allocates thirteen slots when the row is constructed, before XmlSerializer
    /// runs the VipBuy setters; an absent VipBuy attribute leaves its slot at 0.
    /// </summary>
    [XmlIgnore]
    public int[] VipBuyCount = new int[13];

    [XmlAttribute("ShowIcon")]
    public int ShowIcon;

    [XmlAttribute("ShowHero")]
    public int ShowHero;

    [XmlAttribute("TownUpCutDown")]
    public int TownUpCutDown;

    [XmlAttribute("KeyReplyRate")]
    public int KeyReplyRate;

    [XmlAttribute("TownUpIgnoreLv")]
    public int TownUpIgnoreLv;

    /// <summary>
    /// VipTable finds a grade's row by comparing against this field, and both next-grade lookups
    /// start from the row found this way.
    /// </summary>
    [XmlAttribute("Grade")]
    public int Grade;

    [XmlAttribute("OpenPoint")]
    public int OpenPoint;

    /// <summary>
    /// Attribute VipBuyN lands at index N minus 8: VipBuy8 is VipBuyCount[0], VipBuy15 is
    /// VipBuyCount[7], and VipBuy20 is VipBuyCount[12].
    /// </summary>
    [XmlAttribute("VipBuy8")]
    public int VipBuy8
    {
        get { return VipBuyCount[0]; }
        set { VipBuyCount[0] = value; }
    }

    [XmlAttribute("VipBuy9")]
    public int VipBuy9
    {
        get { return VipBuyCount[1]; }
        set { VipBuyCount[1] = value; }
    }

    [XmlAttribute("VipBuy10")]
    public int VipBuy10
    {
        get { return VipBuyCount[2]; }
        set { VipBuyCount[2] = value; }
    }

    [XmlAttribute("VipBuy11")]
    public int VipBuy11
    {
        get { return VipBuyCount[3]; }
        set { VipBuyCount[3] = value; }
    }

    [XmlAttribute("VipBuy12")]
    public int VipBuy12
    {
        get { return VipBuyCount[4]; }
        set { VipBuyCount[4] = value; }
    }

    [XmlAttribute("VipBuy13")]
    public int VipBuy13
    {
        get { return VipBuyCount[5]; }
        set { VipBuyCount[5] = value; }
    }

    [XmlAttribute("VipBuy14")]
    public int VipBuy14
    {
        get { return VipBuyCount[6]; }
        set { VipBuyCount[6] = value; }
    }

    [XmlAttribute("VipBuy15")]
    public int VipBuy15
    {
        get { return VipBuyCount[7]; }
        set { VipBuyCount[7] = value; }
    }

    [XmlAttribute("VipBuy16")]
    public int VipBuy16
    {
        get { return VipBuyCount[8]; }
        set { VipBuyCount[8] = value; }
    }

    [XmlAttribute("VipBuy17")]
    public int VipBuy17
    {
        get { return VipBuyCount[9]; }
        set { VipBuyCount[9] = value; }
    }

    [XmlAttribute("VipBuy18")]
    public int VipBuy18
    {
        get { return VipBuyCount[10]; }
        set { VipBuyCount[10] = value; }
    }

    [XmlAttribute("VipBuy19")]
    public int VipBuy19
    {
        get { return VipBuyCount[11]; }
        set { VipBuyCount[11] = value; }
    }

    /// <summary>
    /// In code this property is named VipBuyCount20, but it still reads the VipBuy20 attribute and
    /// fills the last slot, index 12.
    /// </summary>
    [XmlAttribute("VipBuy20")]
    public int VipBuyCount20
    {
        get { return VipBuyCount[12]; }
        set { VipBuyCount[12] = value; }
    }


    [XmlAttribute("AddKeyCount")]
    public int AddKeyCount;

    [XmlAttribute("AddPlunderTicketCount")]
    public int AddPlunderTicketCount;

    [XmlAttribute("AddTeamMatchTicketCount")]
    public int AddTeamMatchTicketCount;

    [XmlAttribute("AddArenaTicketCount")]
    public int AddArenaTicketCount;

    [XmlAttribute("AddPlunderSummonCount")]
    public int AddPlunderSummonCount;

    [XmlAttribute("AddPlunderHonorRate")]
    public int AddPlunderHonorRate;

    [XmlAttribute("AutoSkill")]
    public int AutoSkill;

    [XmlAttribute("AddFriendCallTime")]
    public int AddFriendCallTime;

    [XmlAttribute("HeroChangeTime")]
    public int HeroChangeTime;

    [XmlAttribute("AddPlunderCallTime")]
    public int AddPlunderCallTime;

    [XmlAttribute("ArenaRevivalTime")]
    public int ArenaRevivalTime;

    /// <summary>
    /// The BuyCount fields below are separate fields and are not part of the VipBuyCount array that
    /// the VipBuy properties fill.
    /// </summary>
    [XmlAttribute("ChallengeBuyCount")]
    public int ChallengeBuyCount;

    [XmlAttribute("KeyBuyCount")]
    public int KeyBuyCount;

    [XmlAttribute("PlunderBuyCount")]
    public int PlunderBuyCount;

    [XmlAttribute("TeamBuyCount")]
    public int TeamBuyCount;

    [XmlAttribute("ArenaBuyCount")]
    public int ArenaBuyCount;

    [XmlAttribute("FragmentBuyCount")]
    public int FragmentBuyCount;

    [XmlAttribute("PlunderOccupyMax")]
    public int PlunderOccupyMax;

    [XmlAttribute("ElitePVEBuyCount")]
    public int ElitePVEBuyCount;

    [XmlAttribute("PlunderSpeed")]
    public int PlunderSpeed;

    [XmlAttribute("AddAdventureGoldRate")]
    public int AddAdventureGoldRate;

    [XmlAttribute("AddAdventureExpRate")]
    public int AddAdventureExpRate;

    [XmlAttribute("QueueLimit")]
    public int QueueLimit;

    [XmlAttribute("GuildTranscriptBuyCount")]
    public int GuildTranscriptBuyCount;

    /// <summary>
    /// BuildNoMoreTwo is read as a string, unlike the integer fields around it, so the attribute
    /// text is kept as written.
    /// </summary>
    [XmlAttribute("BuildNoMoreTwo")]
    public string BuildNoMoreTwo;

    /// <summary>
    /// VipTable.GetNextGhostTrainGrade looks for a row whose GhostTrain is exactly one more than
    /// the current row's. If the values skip a number, that lookup returns the grade it was given.
    /// </summary>
    [XmlAttribute("GhostTrain")]
    public int GhostTrain;

    [XmlAttribute("MazeTipTime")]
    public int MazeTipTime;

    /// <summary>
    /// VipTable.GetNextDynamicRefresh compares this value with a strict greater-than, so rows that
    /// share a value are never returned for one another.
    /// </summary>
    [XmlAttribute("GragonRefreshMax")]
    public int GragonRefreshMax;
}
