/*
 * Reads an AttributeTable root; its Attributes/Attribute items replace the static
 * Table<AttributeTableData> list when deserialized.
 */
using System;
using System.Xml.Serialization;

    [XmlRoot("AttributeTable")]
    public class AttributeTable : Table<AttributeTableData>
    {        
        [XmlArray("Attributes"), XmlArrayItem("Attribute")]
        public AttributeTableData[] AttributeList { get { return DataList; } set { DataList = value; } }
    }
