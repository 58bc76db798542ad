/*
 * Loads option rows from an OptionTable document and finds the row for an OptionTypeEnum value
 * through the inherited m_table, giving null when no row has that type.
 */
using System.Xml.Serialization;

#region Table

[XmlRootAttribute("OptionTable")]
public class OptionTable : Table<OptionTableData>
{
    public OptionTable()
    { }

    [XmlArrayAttribute("Options")]
    [XmlArrayItemAttribute("Option")]
    public OptionTableData[] OptionList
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

    static public OptionTableData GetPropertyFromOptionType(OptionTypeEnum optionType)
    {
        OptionTableData findData = m_table.Find(rhs => rhs.OptionType == optionType);
        if (findData == null)
            return null;
        return findData;
    }
}

#endregion
