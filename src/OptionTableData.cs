/*
 * One option row: its OptionTypeEnum type, a name that defaults to empty, and an integer Divide_1
 * input.
 */
using System.Xml.Serialization;


#region TableDataNode

public class OptionTableData : BaseProperty
{
	[XmlAttributeAttribute("OptionType")]
    public OptionTypeEnum OptionType;
	
	[XmlAttributeAttribute("OptionName")]
    public string OptionName = string.Empty;
    
    #region 입력변수
    [XmlAttributeAttribute("Divide_1")]
    public int Divide_1;
    #endregion
}

#endregion
