using System.Xml.Serialization;

/// <summary>
/// Reward of a challenge quest for a band of integral points (IntegralMin to IntegralMax): up to
/// five items with their counts, read from numbered attributes into RewardItems and RewardNums.
/// </summary>
public class IntegralRewardTableData : BaseProperty
{
	[XmlAttribute("QuestID")]
	public int QuestID;
	[XmlAttribute("IntegralMin")]
	public int IntegralMin;
	[XmlAttribute("IntegralMax")]
	public int IntegralMax;

	/// <summary>
	/// An item id of 0 marks an unused entry.
	/// </summary>
	[XmlIgnore]
	public int[] RewardItems = new int[5];
	[XmlIgnore]
	public int[] RewardNums = new int[5];

	[XmlAttribute("RewardItem_1")]
	public int RewardItem_1 { get { return RewardItems[0]; } set { RewardItems[0] = value; } }
	[XmlAttribute("RewardNum_1")]
	public int RewardNum_1 { get { return RewardNums[0]; } set { RewardNums[0] = value; } }
	[XmlAttribute("RewardItem_2")]
	public int RewardItem_2 { get { return RewardItems[1]; } set { RewardItems[1] = value; } }
	[XmlAttribute("RewardNum_2")]
	public int RewardNum_2 { get { return RewardNums[1]; } set { RewardNums[1] = value; } }
	[XmlAttribute("RewardItem_3")]
	public int RewardItem_3 { get { return RewardItems[2]; } set { RewardItems[2] = value; } }
	[XmlAttribute("RewardNum_3")]
	public int RewardNum_3 { get { return RewardNums[2]; } set { RewardNums[2] = value; } }
	[XmlAttribute("RewardItem_4")]
	public int RewardItem_4 { get { return RewardItems[3]; } set { RewardItems[3] = value; } }
	[XmlAttribute("RewardNum_4")]
	public int RewardNum_4 { get { return RewardNums[3]; } set { RewardNums[3] = value; } }
	[XmlAttribute("RewardItem_5")]
	public int RewardItem_5 { get { return RewardItems[4]; } set { RewardItems[4] = value; } }
	[XmlAttribute("RewardNum_5")]
	public int RewardNum_5 { get { return RewardNums[4]; } set { RewardNums[4] = value; } }
}
