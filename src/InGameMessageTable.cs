/*
 * Holds in-game message records, reading each text from the Chinese attribute into koreanText. It
 * resolves a message name to its text through the Table<GameMessage> static list, which
 * UILabelTextTable also uses.
 */
using UnityEngine;
using System.Xml.Serialization;

    [XmlRoot("GameMessage")]
    public class GameMessage : BaseProperty
    {
        [XmlAttribute("Chinese")]
        public string koreanText;
    }    

    [XmlRoot("InGameMessage")]
    public class InGameMessageTable : Table<GameMessage>
    {
        [XmlArray("InGameMessage")]
        [XmlArrayItem("GameMessage")]
        public GameMessage[] MessageList { get {return DataList; } set { DataList = value; } } 

        public static string GetPropertyFromLanguage(string name)
        {
            if (name == null) return null;

            int nameHash = name.GetHashCode();
            // Matches on the hash the Name setter cached, not on the name string itself.
            GameMessage data = m_table.Find(rhs => rhs.nameHashCode == nameHash);            
            // A missing name returns an empty string, unlike the null returned by the other
            // message tables.
            if (data == null) 
            {
                Debug.Log (string.Format("There isn't property of name" + name + " in InGameMessage", new object[0]));
                return string.Empty;
            }
            string text = string.Empty;
            text = data.koreanText;            

            return text;            
        }
    }
