/*
 * Wraps one AssetBundle with its version and lower-cased storage path, built from a finished WWW
 * download or an existing bundle, and keeps the bundle alive across scene loads.
 */
using UnityEngine;

/// <summary>
/// DownloadCache的Bundle缓存
/// </summary>
public class DCBundle
{
    public AssetBundle      _bundle;
    public int              _version;
    public string _path      = string.Empty;//!<真实存储文件目录，包含版本号和MD串

    public DCBundle(WWW res,string path,int version)
    {
        _path = path.ToLower();
        _bundle = res.assetBundle;
        _version = version;
        GameObject.DontDestroyOnLoad(_bundle);
    }
    public DCBundle(AssetBundle bundle,string path,int version)
    {
        _path = path.ToLower();
        _bundle = bundle;
        _version = version;
        GameObject.DontDestroyOnLoad(_bundle);
    }
}
