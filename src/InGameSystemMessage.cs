/*
 * Holds system message records, reading each text from the Chinese attribute. It looks a text up
 * by exact name and returns null when the table isn't loaded or the name is absent.
 */
using UnityEngine;
using System.Xml.Serialization;

    [XmlRoot("GameSystemMessage")]
    public class GameSystemMessage : BaseProperty
    {        
        [XmlAttribute("Chinese")]
        public string koreanText = string.Empty;
    }   

    [XmlRoot("InGameSystemMessage")]
    public class InGameSystemMessage : Table<GameSystemMessage>
    {      
        [XmlArray("InGameMessage")]
        [XmlArrayItem("GameMessage")]
        public GameSystemMessage[] MessageList { get { return DataList; } set { DataList = value; } }        

        public static string GetPropertyFromLanguage(string name)
        {
            if (name == null) return null;
            if (m_table == null) return null;
            string text = string.Empty;

            // This first scan only reports a miss through NativeDebug; the lookup itself is
            // repeated below.
            if (m_table.Find(rhs=>rhs.name == name) == null) {
                global::NativeDebug.LogError("ingamesystemmessage not found" + name);
            }
            GameSystemMessage data = m_table.Find(rhs => rhs.name == name);
            text = data != null ? data.koreanText : null;

            // An entry without a Chinese attribute keeps its empty-string default, so in practice
            // only a missing name reaches this branch.
            if (text == null) 
            {
                Debug.Log (string.Format("System Msg Not Found : " + name, new object[0]));
                return null;
            }
            return text;
        }
    }  
