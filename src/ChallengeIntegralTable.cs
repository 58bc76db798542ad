/*
 * Loads challenge integral rows from an XML document rooted at ChallengeIntegralTable, where a
 * ChallengeIntegrals element wraps one ChallengeIntegral element per row; the list property only
 * forwards to the inherited DataList.
 */
using System.Xml.Serialization;

#region Table

[XmlRootAttribute("ChallengeIntegralTable")]
public class ChallengeIntegralTable : Table<ChallengeIntegralTableData>
{
	
	public ChallengeIntegralTable()
	{}

	[XmlArrayAttribute("ChallengeIntegrals")]
    [XmlArrayItemAttribute("ChallengeIntegral")]
    public ChallengeIntegralTableData[] ChallengeIntegralList
    {
        get
        {
            return DataList;
        }

        set
        {
            DataList = value;
        }
    }
 
}
#endregion
