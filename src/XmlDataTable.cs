/*
 * Loads a text asset from Resources and deserializes it as XML into an instance of the requested
 * type, logging success or failure. Load<T> returns default(T) when the asset is missing. When
 * deserialization throws, the error is logged and the result stays null, so callers should check
 * the returned value before using it.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

public class XmlDataTable 
{
    public  XmlDataTable()
    {
	}

    public static T Load<T> (string path) 
    {
        TextAsset textson = Resources.Load<TextAsset>(path);

        // 判断资源是否存在
        if (textson == null)
        {
            NativeDebug.LogError(string.Format("resource {0} not exist!!!!", path));
            return default(T);
        }

        object obj = null;
        try
        {
            // Reads the xml using the Deserialize method
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            StringReader reader = new StringReader(textson.ToString());
            XmlTextReader XMLreader = new XmlTextReader(reader);
            // A null resolver stops the reader from fetching external entities or DTDs that the
            // XML references.
            XMLreader.XmlResolver = null;

            obj = serializer.Deserialize(XMLreader);
            XMLreader.Close();
            reader.Close();
            Debug.Log(string.Format("load resource {0} success!!!!" , path));
        }
        catch (System.Exception)
        {
            NativeDebug.LogError(string.Format("load resource {0} failure!!!!", path));
        }

        // After a caught failure obj is still null, so a reference-type T comes back as null.
        return (T)obj;
    }
}
