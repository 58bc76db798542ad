/*
 * Defines one visual effect record read from XML attributes (effect ID, prefab, sound, lifetime,
 * bone, attach flag) and the table holding those records. EffectInfoTable adds a lookup by
 * EffectID over the shared static list.
 */
using System.Xml.Serialization;
using LitJson;

    [XmlRoot("EffectInfo")]
    public class EffectInfo : BaseProperty
    {
        [XmlAttribute("EffectID")]
        public EffectID effectID;

        string _prefabPath;
        [XmlAttribute("Prefab")]
        public string PrefabPath { get { return _prefabPath; } set { _prefabPath = value; } }

        [XmlAttribute("EffectSound")]
        public string EffectSound = string.Empty;//사운드 TYPE/ID 

        float _lifeTime;
        [XmlAttribute("LifeTime")]
        public float LifeTime { get { return _lifeTime; } set { _lifeTime = value; } }

        string _bone;
        [XmlAttribute("Bone")]
        public string Bone { get { return _bone; } set { _bone = value; } }

        [XmlAttribute("Attach")]
        public bool attach;
    }

    [XmlRoot("EffectInfoTable")]
    public class EffectInfoTable : Table<EffectInfo>
    {        
        [XmlArray("EffectInfos"), XmlArrayItem("EffectInfo")]
        public EffectInfo[] EffectInfoList { get { return DataList; } set { DataList = value; } }

        /// <summary>
        /// The first entry with a matching EffectID wins; the method returns null when none match.
        /// </summary>
        public static EffectInfo GetPropertyFromEffectID(EffectID effectID)
        {
            EffectInfo data = m_table.Find( rhs => rhs.effectID == effectID);
            if (data == null) { return null; }
            return data;
        }        
    }
