/*
 * Provides the record base and a static row store for the XML data tables. Deserializing a
 * subclass assigns its array property, which goes through DataList and replaces the static list.
 * Lookups then scan that list, so the first match wins. Statics belong to each closed Table<T>, so
 * subclasses built on the same T share one list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

    [Serializable]
    public class BaseProperty
    {
        [XmlIgnoreAttribute]
        public int id;
        /// <summary>
        /// Set only by the Name setter; writing the name field directly leaves it stale.
        /// </summary>
        public int nameHashCode;

        [XmlAttribute("ID")]
        public int ID { get { return id; } set { id = value; } }

        [XmlIgnoreAttribute]
        public string name = string.Empty;

        [XmlAttribute("Name")]
        public string Name { get { return name; } set { name = value; nameHashCode = name.GetHashCode(); } }
    }

    public abstract class Table<T> where T : BaseProperty
    {
        protected static string m_tableName;
        /// <summary>
        /// Null until DataList is first assigned, so RemoveAll, Count, Log and every GetProperty
        /// need a completed load.
        /// </summary>
        protected static List<T> m_table;

        public static void RemoveAll() { m_table.Clear(); }

        public static string TableName { get { return m_tableName; } set { m_tableName = value; } }

        /// <summary>
        /// The getter hands back a copy; the setter builds a new list from the array and drops all
        /// earlier rows.
        /// </summary>
        public static T[] DataList { get { return m_table.ToArray(); } set { m_table = new List<T>(value); } }

        public static List<T> TableList { get { return m_table; } }

        /// <summary>
        /// The cast wraps values above int.MaxValue, so 4294967295 searches for ID -1.
        /// </summary>
        public static T GetProperty(uint id)
        {
            T data = m_table.Find(rhs => rhs.ID == (int)id);
            if (data == null) { return null; }
            return data;
        }

        public static T GetProperty(int id)
        {
            T data = m_table.Find(rhs => rhs.ID == id);
            if (data == null) { return null; }
            return data;
        }

        public static T GetProperty(string name)
        {
            T data = m_table.Find(rhs => rhs.name == name);
            if (data == null) { return null; }
            return data;
        }

        public static int Count { get { return m_table.Count; } }

        public static void Log()
        {
            foreach (T data in m_table)
            {
                Debug.Log(string.Format("ID : {0} Name : {1}", data.ID, data.name));
            }
            Debug.Log(string.Format("TotalCount : {0}", m_table.Count));
        }
    }
