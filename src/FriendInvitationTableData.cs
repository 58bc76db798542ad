/*
 * Holds one XML-loaded row with two texts, a type that casts to an activity type, a condition type
 * and value, and reward settings. It also holds five hero IDs and five item ID and count pairs.
 * The numbered attributes HeroID_n, ItemID_n and ItemCount_n are properties that read and write
 * slot n-1 of the Heros, Items and ItemNums arrays. This lets code loop over the slots while the
 * XML stays flat.
 */
using System;
using System.Xml.Serialization;
using LitJson;

public class FriendInvitationTableData : BaseProperty
{
    [XmlAttribute("Description")]
    public string Description;

    [XmlAttribute("Explain")]
    public string Explain;

    [XmlAttribute("Type")]
    public int Type;

    [XmlAttribute("ConditionType")]
    public int ConditionType;

    [XmlAttribute("ConditionValue")]
    public int ConditionValue;

    [XmlAttribute("RewardSendType")]
    public int RewardSendType;

    [XmlAttribute("ResetReward")]
    public int ResetReward;

    /// <summary>
    /// XmlIgnore keeps the arrays themselves out of XML. Their contents come only from the numbered
    /// properties below, and a slot whose attribute is absent stays 0.
    /// </summary>
    [XmlIgnore]
    public int[] Items = new int[5];

    [XmlIgnore]
    public int[] ItemNums = new int[5];

    [XmlIgnore]
    public int[] Heros = new int[5];

    /// <summary>
    /// Writes into the array made by the field initializer, which has already run by the time any
    /// setter is called on the object.
    /// </summary>
    [XmlAttribute("HeroID_1")]
    public int HeroID_1
    {
        get { return this.Heros[0]; }
        set { this.Heros[0] = value; }
    }

    [XmlAttribute("HeroID_2")]
    public int HeroID_2
    {
        get { return this.Heros[1]; }
        set { this.Heros[1] = value; }
    }

    [XmlAttribute("HeroID_3")]
    public int HeroID_3
    {
        get { return this.Heros[2]; }
        set { this.Heros[2] = value; }
    }

    [XmlAttribute("HeroID_4")]
    public int HeroID_4
    {
        get { return this.Heros[3]; }
        set { this.Heros[3] = value; }
    }

    [XmlAttribute("HeroID_5")]
    public int HeroID_5
    {
        get { return this.Heros[4]; }
        set { this.Heros[4] = value; }
    }

    /// <summary>
    /// An item's ID and count share one index; ItemID_2 and ItemCount_2 both use index 1, so
    /// Items[i] pairs with ItemNums[i].
    /// </summary>
    [XmlAttribute("ItemID_1")]
    public int ItemID_1
    {
        get { return this.Items[0]; }
        set { this.Items[0] = value; }
    }

    [XmlAttribute("ItemCount_1")]
    public int ItemCount_1
    {
        get { return this.ItemNums[0]; }
        set { this.ItemNums[0] = value; }
    }

    [XmlAttribute("ItemID_2")]
    public int ItemID_2
    {
        get { return this.Items[1]; }
        set { this.Items[1] = value; }
    }

    [XmlAttribute("ItemCount_2")]
    public int ItemCount_2
    {
        get { return this.ItemNums[1]; }
        set { this.ItemNums[1] = value; }
    }

    [XmlAttribute("ItemID_3")]
    public int ItemID_3
    {
        get { return this.Items[2]; }
        set { this.Items[2] = value; }
    }

    [XmlAttribute("ItemCount_3")]
    public int ItemCount_3
    {
        get { return this.ItemNums[2]; }
        set { this.ItemNums[2] = value; }
    }

    [XmlAttribute("ItemID_4")]
    public int ItemID_4
    {
        get { return this.Items[3]; }
        set { this.Items[3] = value; }
    }

    [XmlAttribute("ItemCount_4")]
    public int ItemCount_4
    {
        get { return this.ItemNums[3]; }
        set { this.ItemNums[3] = value; }
    }

    [XmlAttribute("ItemID_5")]
    public int ItemID_5
    {
        get { return this.Items[4]; }
        set { this.Items[4] = value; }
    }

    [XmlAttribute("ItemCount_5")]
    public int ItemCount_5
    {
        get { return this.ItemNums[4]; }
        set { this.ItemNums[4] = value; }
    }


    /// <summary>
    /// Casts the raw Type value without checking that the enum defines it. Since it has only a
    /// getter, XML never sets it.
    /// </summary>
    public ActivityUIConst.ActivityType ActivityType
    {
        get { return (ActivityUIConst.ActivityType)this.Type; }
    }
}
