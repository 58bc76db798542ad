/*
 * Resolves UI label text by exact name. It derives from Table<GameMessage>, the same closed type
 * InGameMessageTable uses, so both read and replace one static list, and whichever loads last
 * supplies the rows.
 */
using System.Xml.Serialization;
using UnityEngine;

    [XmlRoot("UILabelText")]
    public class UILabelTextTable : Table<GameMessage>
    {
        [XmlArray("InGameMessage"), XmlArrayItem("GameMessage")]
        public GameMessage[] MessageList { get { return DataList; } set { DataList = value; } }

        public static string GetPropertyFromLanguage(string name)
        {
            // Used only in the log message for a miss.
            SystemLanguage eSystemLanguage = Application.systemLanguage;

            if (name == null) return null;
            string text = string.Empty;

            GameMessage data = m_table.Find(rhs => rhs.name == name);
            text = data != null ? data.koreanText : null;

            if (text == null)
            {
                Debug.Log(string.Format("System Msg Language(" + eSystemLanguage + ") Not Found : " + name, new object[0]));
                return null;
            }
            return text;
        }
    }
