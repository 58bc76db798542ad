/*
 * One pagoda stage row read from XML: a guard ID, a reward, three star conditions, a condition
 * type and details, a fight number, and four clear rewards and four first-clear rewards, each an
 * item and a count. The sixteen numbered reward attributes are not stored as fields of their own;
 * each property reads and writes one slot of one of four four-slot arrays, so the XML stays flat
 * while code can loop over rewards by index.
 */
using System.Xml.Serialization;

public class HeroPagodaTableData : BaseProperty
{
    //对应HeroPagodaTable.xml的data数据
    [XmlAttribute("GuardID")]
    public int GuardID;
   
    [XmlAttribute("Reward")]
    public int Reward;
    [XmlAttribute("OneStarCondition")]
    public int OneStarCondition;
    [XmlAttribute("TwoStarCondition")]
    public int TwoStarCondition;
    [XmlAttribute("ThreeStarCondition")]
    public int ThreeStarCondition;
      /// <summary>
      /// ConditionType and ConditionDetails are stored as read; nothing in this class interprets
      /// them.
      /// </summary>
      [XmlAttribute("ConditionType")]
    public int ConditionType;
    [XmlAttribute("ConditionDetails")]
    public int ConditionDetails;
    [XmlAttribute("FightNumber")]
    public int FightNumber;
    /// <summary>
    /// Marked XmlIgnore so the serializer fills these arrays only through the numbered properties
    /// below; the field initializers create them before any property setter runs, and a slot whose
    /// attribute is absent keeps 0.
    /// </summary>
    [XmlIgnore]
    public int[] ClearRewardItems = new int[4];
    [XmlIgnore]
    public int[] ClearRewardNums = new int[4];
    [XmlIgnore]
    public int[] FirstRewardItems = new int[4];
    [XmlIgnore]
    public int[] FirstRewardNums = new int[4];
   
   
    /// <summary>
    /// Numbered attributes map to the index one lower: ClearReward1 fills slot 0 up to ClearReward4
    /// in slot 3, so ClearReward3="1001" puts 1001 in ClearRewardItems[2].
    /// </summary>
    [XmlAttribute("ClearReward1")]
    public int ClearReward1 
    { 
        get
        {
            return ClearRewardItems[0];
        }
        set
        {
            ClearRewardItems[0] = value;
        }
    }
    [XmlAttribute("ClearReward2")]
    public int ClearReward2
    {
        get
        {
            return ClearRewardItems[1];
        }
        set
        {
            ClearRewardItems[1] = value;
        }
    }
    [XmlAttribute("ClearReward3")]
    public int ClearReward3
    {
        get
        {
            return ClearRewardItems[2];
        }
        set
        {
            ClearRewardItems[2] = value;
        }
    }
    [XmlAttribute("ClearReward4")]
    public int ClearReward4
    {
        get
        {
            return ClearRewardItems[3];
        }
        set
        {
            ClearRewardItems[3] = value;
        }
    }
    /// <summary>
    /// ClearRewardNums[i] pairs with ClearRewardItems[i]; writing a count through either the
    /// property or the array changes the same slot.
    /// </summary>
    [XmlAttribute("ClearRewardNum1")]
    public int ClearRewardNum1
    {
        get
        {
            return ClearRewardNums[0];
        }
        set
        {
            ClearRewardNums[0] = value;
        }
    }
    [XmlAttribute("ClearRewardNum2")]
    public int ClearRewardNum2
    {
        get
        {
            return ClearRewardNums[1];
        }
        set
        {
            ClearRewardNums[1] = value;
        }
    }
    [XmlAttribute("ClearRewardNum3")]
    public int ClearRewardNum3
    {
        get
        {
            return ClearRewardNums[2];
        }
        set
        {
            ClearRewardNums[2] = value;
        }
    }
    [XmlAttribute("ClearRewardNum4")]
    public int ClearRewardNum4
    {
        get
        {
            return ClearRewardNums[3];
        }
        set
        {
            ClearRewardNums[3] = value;
        }
    }
    /// <summary>
    /// First-clear rewards follow the same layout in FirstRewardItems, with FirstReward1 to
    /// FirstReward4 filling slots 0 to 3.
    /// </summary>
    [XmlAttribute("FirstReward1")]
    public int FirstReward1
    {
        get
        {
            return FirstRewardItems[0];
        }
        set
        {
            FirstRewardItems[0] = value;
        }
    }
    [XmlAttribute("FirstReward2")]
    public int FirstReward2
    {
        get
        {
            return FirstRewardItems[1];
        }
        set
        {
            FirstRewardItems[1] = value;
        }
    }
    [XmlAttribute("FirstReward3")]
    public int FirstReward3
    {
        get
        {
            return FirstRewardItems[2];
        }
        set
        {
            FirstRewardItems[2] = value;
        }
    }
    [XmlAttribute("FirstReward4")]
    public int FirstReward4
    {
        get
        {
            return FirstRewardItems[3];
        }
        set
        {
            FirstRewardItems[3] = value;
        }
    }
    /// <summary>
    /// FirstRewardNums pairs with FirstRewardItems by slot, as the clear reward counts pair with
    /// their items.
    /// </summary>
    [XmlAttribute("FirstRewardNum1")]
    public int FirstRewardNum1
    {
        get
        {
            return FirstRewardNums[0];
        }
        set
        {
            FirstRewardNums[0] = value;
        }
    }
    [XmlAttribute("FirstRewardNum2")]
    public int FirstRewardNum2
    {
        get
        {
            return FirstRewardNums[1];
        }
        set
        {
            FirstRewardNums[1] = value;
        }
    }
    [XmlAttribute("FirstRewardNum3")]
    public int FirstRewardNum3
    {
        get
        {
            return FirstRewardNums[2];
        }
        set
        {
            FirstRewardNums[2] = value;
        }
    }
    [XmlAttribute("FirstRewardNum4")]
    public int FirstRewardNum4
    {
        get
        {
            return FirstRewardNums[3];
        }
        set
        {
            FirstRewardNums[3] = value;
        }
    }
    
    
    
  

}
