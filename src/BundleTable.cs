/*
 * Reads a BundleTable root whose BundleInfo/Data items replace the static BundleProperty list.
 */
using System.Xml.Serialization;

    [XmlRoot("BundleTable")]
    public class BundleTable : Table<BundleProperty>
    {
        [XmlArray("BundleInfo"), XmlArrayItem("Data")]
        public BundleProperty[] BundleDataList { get { return DataList; } set { DataList = value; } }
    }
