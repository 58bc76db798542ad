/*
 * Serves named global settings from rows loaded under a GlobalTable root with a GlobalTables list
 * of GlobalTable elements. Static lookups search the shared DataList by row name and return either
 * the text column or the integer column, logging an error on a miss. PreloadEffect reads one
 * setting that holds a comma-separated list of effect names. It caches the parsed ids in
 * effectIDList and requests each effect's prefab from the resource manager.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
// GlobalTable
[XmlRoot("GlobalTable")]
public class GlobalTable : Table<GlobalTableData>
{
    public GlobalTable() : base ()
    {
    }
	[XmlArray("GlobalTables"), XmlArrayItem("GlobalTable")]
	public GlobalTableData[] GlobalTableList
	{
		get { return DataList; }
		set { DataList = value; }
	}
    /// <summary>
    /// Returns the first row, or logs and returns null when no rows have been loaded.
    /// </summary>
    public static GlobalTableData GetData()
    {
        if (DataList == null)
        {
            Debug.Log(string.Format("Not Found GlobalTable Data ID = {0}", 0));
            return null;
        }

        return DataList[0];
    }

    /// <summary>
    /// Linear search by name in which the first matching row wins. A miss logs an error and returns
    /// null, so callers must check the result before using the text.
    /// </summary>
    public static string GetNoteForName(string name)
    {
        GlobalTableData data = System.Array.Find(DataList
            ,(_data) => { return _data.name == name; });
        if(data == null)
        {
            NativeDebug.LogError("GlobalTableData is  not "+name);
            return null;
        }
        return data.StringNote;
    }

	/// <summary>
	/// Uses the same search as GetNoteForName but returns the integer Note. The -1 returned on a
	/// miss can't be told apart from a row whose Note really is -1.
	/// </summary>
	public static int GetNote(string name)
	{
		GlobalTableData data = System.Array.Find(DataList
			,(_data) => { return _data.name == name; });
		if(data == null)
		{
			NativeDebug.LogError("GlobalTableData is  not "+name);
			return -1;
		}
		return data.Note;
	}

    /// <summary>
    /// PreloadEffect fills this once and later calls reuse it. It stays null while the
    /// PreloadEffect row is absent, so each call retries the lookup.
    /// </summary>
    public static EffectID[] effectIDList = null;
    public static void PreloadEffect()
    {
        if(effectIDList == null)
        {
            GlobalTableData globaltabledata = GlobalTable.GetProperty("PreloadEffect");
            if (globaltabledata != null)
            {
                string[] values = globaltabledata.StringNote.Split(',');
                if (values != null)
                {
                    effectIDList = new EffectID[values.Length];
                    for (int i = 0; i < values.Length; i++)
                    {
                        // Each comma-separated entry gives one id, kept in order and matched to
                        // EffectID members ignoring case. An unknown name makes Enum.Parse throw.
                        effectIDList[i] = (EffectID)System.Enum.Parse(typeof(EffectID), values[i], true);
                    }
                }
                values = null;
            }
        }
        if(effectIDList != null)
        {
            for (int i = 0; i < effectIDList.Length; i++)
            {
                
                // Ids with no EffectInfo entry are skipped. For the rest, the prefab is requested
                // by its PrefabPath.
                EffectInfo effectInfo = EffectInfoTable.GetPropertyFromEffectID(effectIDList[i]);
                if (effectInfo != null)
                {
                    GameObject effectPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(effectInfo.PrefabPath);
                }
            }
        }
    }

}
