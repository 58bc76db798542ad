/*
 * Downloads asset bundles described by a table bundle and serves assets to the rest of the game
 * from those bundles or from Resources, caching each lookup by lower-cased key. StartBunddleLoad
 * starts DownloadBundleTable, which parses the table, sets the ready flags and starts the driver
 * coroutine. The driver then starts one per-bundle coroutine at a time; they hand off through the
 * shared fields _downloadCount, _downloadEndCount and _www. The last bundle sets _bBundleLoaded
 * and saves the table version to PlayerPrefs. The same component also saves draw-list images under
 * persistentDataPath.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResourceManager : MonoBehaviour {

    // static fields
    private static ResourceManager instance = null;
    /// <summary>
    /// Lazily finds the scene object named "ResourceManager" on first access; the setter only
    /// assigns when the current instance is null or a destroyed Unity object, so a live instance
    /// cannot be replaced through it.
    /// </summary>
    public static ResourceManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("ResourceManager").GetComponent<ResourceManager>();
                DontDestroyOnLoad(instance);
            }

            return instance;
        }
        set
        {
            if (instance)
                return;

            instance = value;
        }
    }

    public UIPanel m_mainWindow;

#region Field
    public bool _bUseBundle = false;

	/// <summary>
	/// Asset path prefix constant, exposed for other code.
	/// </summary>
	public const string TownObjectPath = "Resources/Arts/Town/Objects/";
	public const string ArenaObjectPath = "REsources/Arts/Effect/fx_Share/"; 

    /// <summary>
    /// Kept so BunndleUnload can unload the table bundle when the application quits.
    /// </summary>
    private AssetBundle _bundleTable = null;

    private bool _bLoadedBundleTable = false;

    /// <summary>
    /// Bundle version last saved to PlayerPrefs under "BundleVersion", or -1 when none has been
    /// saved.
    /// </summary>
    private int _version;
    public int _buildVersion;		// 빌드버전 1.0.0.0
    public int _svnVersion;		// 테이블에서 읽어온 번들버전

    /// <summary>
    /// Set when the saved version differs from the table's version; the driver then pauses 0.1 s
    /// before starting each bundle.
    /// </summary>
    public bool _bNeedPatch = false;

    public int _nXMLDownloadedNum = 0;
    public int _nTXTDownloadedNum = 0;
    /// <summary>
    /// Cleared by ResetUI.
    /// </summary>
    private List<GameObject> m_uiList = new List<GameObject>();

   #endregion Field

    /// <summary>
    /// Waits for the Unity cache, fetches the table bundle, and parses it into
    /// Table&lt;BundleProperty&gt;. Row 0 carries the table's version and its clear-cache marker;
    /// rows 1 onward are the bundles to download.
    /// </summary>
    private IEnumerator DownloadBundleTable()
    {
        while (Caching.ready == false)
        {
            yield return null;
        }

        WWW www = null;

        // The tick count in the query string makes every request URL different.
        _cdnBundleTableURLReal = string.Format("{0}/assetbundle/android/{1}?{2}",
                ClientSocket.Instance.clientLoginInfo.downloadURL,
                "AndroidBundleTable.unity3d", 
                DateTime.Now.Ticks);

        ConnectUI.Instance.ShowConectUI(true);
        www = new WWW(_cdnBundleTableURLReal);
        yield return www;
        ConnectUI.Instance.ShowConectUI(false);

        // If the download failed this is null and the sheet stays null, so _bLoadedBundleTable
        // stays false and the driver keeps waiting.
        _bundleTable = www.assetBundle;

        if (_bundleTable != null)
            _bundleTable.LoadAll();


        TextAsset sheet = null;
        if (_bundleTable != null)
            sheet = _bundleTable.Load("AndroidBundleTable", typeof(TextAsset)) as TextAsset;
        if( sheet != null )
        {
            DataTable.InitializeTable(sheet.ToString(), "BundleTable");
            // A row-0 resource path of "ClearCaching" empties the Unity cache before any bundle is
            // fetched.
            if (Table<BundleProperty>.DataList[0]._resourcePath == "ClearCaching")
                Caching.CleanCache();

            _version = PlayerPrefs.GetInt("BundleVersion", -1);

            // A version mismatch only hides the connect UI and sets _bNeedPatch; _bAgree is set in
            // both branches, so downloading never waits for user input here.
            if (_version != Table<BundleProperty>.DataList[0]._version)
            {
                ConnectUI.Instance.Hide();

                _bAgree = true;
                _bNeedPatch = true;
            }
            else
                _bAgree = true;

            // Row 0 is not a bundle, so with 4 rows this is 3, and the bundles are props[1] to
            // props[3].
            _downloadEndCount = Table<BundleProperty>.Count - 1;

            _bLoadedBundleTable = true;
        }

        www.Dispose();

        LoginMain.Instance.OnBundleTableDownload();

        LoginLoadingUI.Instance.gameObject.SetActive(false);
        // The driver gets the whole row array and indexes it from 1.
        StartCoroutine(DownloadBundleData(Table<BundleProperty>.DataList));

        yield break;
    }

    void OnDestroy()
    {
         ClearRes();

        Instance = null;		
    }

    /// <summary>
    /// Lookup cache for RetrieveObject, keyed by lower-cased path; it can hold null for assets that
    /// were not found.
    /// </summary>
    public Dictionary<string, UnityEngine.Object> m_resourceMap = new Dictionary<string, UnityEngine.Object>();


    public bool _bAgree = false;

    private void DownloadStart()
    {
            _bAgree = true;
    }

    /// <summary>
    /// Empties the lookup cache before asking Unity to free assets that are no longer referenced.
    /// </summary>
    public void ClearRes()
    {
        m_resourceMap.Clear();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Driver coroutine: it only runs when bundles are in use and not yet loaded, and it waits
    /// until both the table and the agree flag are ready. It starts each per-bundle coroutine and
    /// then waits for that child to advance _downloadCount.
    /// </summary>
    private IEnumerator DownloadBundleData(BundleProperty[] props)
    {
        if (_bUseBundle && !_bBundleLoaded)
        {
            // bundle data table 읽기 완료 대기
            while (!_bLoadedBundleTable || !_bAgree)
            {
                yield return new WaitForEndOfFrame();
            }

            // A non-null _www means a download is already in flight, and the driver does nothing.
            if (_www == null)
            {
                int idx = _downloadCount;
                // Index of the last child started; -1 lets the first pass start at once.
                int started = -1;
                while (idx < _downloadEndCount)
                { 
                    // The first pass starts a bundle at once; after that, the loop
                    // waits until the child moves the counter on.
                    while (idx == _downloadCount && idx == started)
                    {
                        if (_www != null)
                            _downloadProgress = _www.progress;

                        yield return new WaitForEndOfFrame();
                    }
                    // Picks up the counter the child advanced, so the next child downloads the
                    // following row.
                    idx = _downloadCount;
                    if (_bNeedPatch)
                        yield return new WaitForSeconds(0.1f);

                    StopCoroutine("DownloadBundleData");
                    started = idx;
                    // The +1 skips row 0. Trace with _downloadEndCount 3: the children fetch
                    // props[1], props[2] and props[3] while _downloadCount goes 0, 1, 2. The third
                    // child sees 2+1 == 3, so it finishes loading instead of advancing.
                    StartCoroutine(DownloadBundleData(props[idx + 1]));
                }
            }
        }
    }

    private string _cdnBundleTableURLReal = string.Empty;

    public float _downloadProgress = -1.0f;
    /// <summary>
    /// Shared progress index: children increment it, and the driver waits on it.
    /// </summary>
    public int _downloadCount = 0;
    /// <summary>
    /// Number of bundle rows (table rows minus the version row); the child whose _downloadCount+1
    /// equals this completes the whole load.
    /// </summary>
    public int _downloadEndCount = 0;
    /// <summary>
    /// Current download, shared between a child and the driver's progress read; ClearWWW nulls it
    /// between bundles.
    /// </summary>
    public WWW _www = null;

    public bool _bBundleLoaded = false;
    /// <summary>
    /// With this flag set, bundles whose version is at most _svnVersion are read from the app
    /// package instead of the server.
    /// </summary>
    public bool _bBuildFullVersion = true;
    /// <summary>
    /// Loaded bundles in download order; RetrieveObject searches them front to back.
    /// </summary>
    private List<DCBundle> _bundleList = new List<DCBundle>();
    /// <summary>
    /// Per-bundle coroutine: it downloads one row, adds it to _bundleList, and then either advances
    /// _downloadCount or, for the last index, marks everything loaded. Language-specific XML
    /// bundles (except XML_Quest) and Text bundles whose resource path is absent from the current
    /// language's path are skipped. Skipped rows still advance or finish the sequence the same way.
    /// </summary>
    private IEnumerator DownloadBundleData( BundleProperty prop )
    {
        string xmlpath = LanguageManager.GetXmlPath();
        string textpath = LanguageManager.GetTextTablePath();

        // 일본어 XML 사운드 없음 체크
        if (prop.BundleFileName.CompareTo("XML_Quest") != 0 &&
            prop.BundleFileName.Contains("XML") &&
            !xmlpath.Contains(prop._resourcePath)) 
        {
            // Index가 마지막이면 loading 플래그 켜주고 인덱스를 증가엄ㅄ음
            if (_downloadCount + 1 == _downloadEndCount)
            {
                // The last-index branch waits one second, fills the bar, and stores row 0's
                // version, so the next launch's compare in DownloadBundleTable finds no mismatch.
                yield return new WaitForSeconds(1);
                _downloadProgress = 1f;		/// for Bar fill

                _bBundleLoaded = true;
                PlayerPrefs.SetInt("BundleVersion", Table<BundleProperty>.DataList[0].Version);
                PlayerPrefs.Save();
            }
            else
            {
                _downloadCount++;
                _downloadProgress = 0f;
            }
            yield break;
        }

        // 일본어 Text bundle 없음 체크
        if (prop.BundleFileName.Contains("Text") &&
            !textpath.Contains(prop._resourcePath)) 
        {
            // Index가 마지막이면 loading 플래그 켜주고 인덱스를 증가엄ㅄ음
            if (_downloadCount + 1 == _downloadEndCount)
            {
                yield return new WaitForSeconds(1);
                _downloadProgress = 1f;		/// for Bar fill

                _bBundleLoaded = true;
                PlayerPrefs.SetInt("BundleVersion", Table<BundleProperty>.DataList[0].Version);
                PlayerPrefs.Save();
            }
            else
            {
                _downloadCount++;
                _downloadProgress = 0f;
            }
            yield break;
        }

        if (prop.Version <= _svnVersion && _bBuildFullVersion)
        {
            // Loads from inside the installed package via a jar:file URL; passing prop.Version as
            // the cache version lets Unity reuse a cached copy of the same version.
            _www = WWW.LoadFromCacheOrDownload(string.Format("jar:file://{0}!/assets/{1}.unity3d", Application.dataPath, prop.BundleFileName.ToString()), prop.Version);
            while (!_www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // On failure this retries the same bundle without moving _downloadCount, so the
            // driver loop keeps waiting on the same index.
            if (!string.IsNullOrEmpty(_www.error) || _www.assetBundle == null)
            {
                NativeDebug.LogError("_www.error = " + _www.error);
                ClearWWW();
                GC.Collect();
                yield return new WaitForSeconds(1);
                StartCoroutine(DownloadBundleData(prop));
                yield break;
            }

            // The wrapper keeps the row's resource path; RetrieveObject matches request keys
            // against it.
            DCBundle bundle = new DCBundle(_www, prop.ResourcePath, prop.Version);
            _bundleList.Add(bundle);
        }
        else // 비번들 빌드인 경우
        {
            Debug.LogError(string.Format("{0}/assetbundle/android/{1}.unity3d", ClientSocket.Instance.clientLoginInfo.downloadURL, prop.BundleFileName.ToString()));
            // Server download, cached by prop.Version like the packaged case.
            _www = WWW.LoadFromCacheOrDownload(string.Format("{0}/assetbundle/android/{1}.unity3d", ClientSocket.Instance.clientLoginInfo.downloadURL, prop.BundleFileName.ToString()), prop.Version);
            while (!_www.isDone)
            {
                yield return new WaitForSeconds(0.1f);
            }
            if (!string.IsNullOrEmpty(_www.error) || _www.assetBundle == null)
            {
                NativeDebug.LogError("_www.error = " + _www.error);
                ClearWWW();
                GC.Collect();
                yield return new WaitForSeconds(1);
                StartCoroutine(DownloadBundleData(prop));
                yield break;
            }

            DCBundle bundle = new DCBundle(_www, prop.ResourcePath, prop.Version);
            _bundleList.Add(bundle);
        }

        // Counts successful XML and Text bundles; skipped rows are not counted.
        if (prop.BundleFileName.Contains("XML"))
        {
            _nXMLDownloadedNum++;
        }

        if (prop.BundleFileName.Contains("Text"))
        {
            _nTXTDownloadedNum++;
        }

        // Index가 마지막이면 loading 플래그 켜주고 인덱스를 증가엄ㅄ음
        if (_downloadCount + 1 == _downloadEndCount)
        {
            yield return new WaitForSeconds(1);
            _downloadProgress = 1f;		/// for Bar fill

            _bBundleLoaded = true;
            PlayerPrefs.SetInt("BundleVersion", Table<BundleProperty>.DataList[0].Version);
            PlayerPrefs.Save();
        }
        else
        {
            // Advancing the counter releases the driver's wait and resets the bar for the next
            // bundle.
            _downloadCount++;
            _downloadProgress = 0f;
        }

        // Nulling _www here lets the driver and DownloadBundle see that no download is in flight.
        ClearWWW();
        GC.Collect();

        yield break;
    }

    /// <summary>
    /// 이전에 불렀던 함수 잠시만 보존을 위해 구분!!!
    /// </summary>
    void DownloadBundle()
    {
        // i only advances on a pass where _www is null, so each row is started when no download is
        // running.
        for (int i = 1; i < Table<BundleProperty>.Count;)
        {
            if (_www == null)
            {
                StartCoroutine(DownloadBundleData(Table<BundleProperty>.DataList[i]));
                ++i;
            }
        }
    }

    public void ReLoadBundleData()
    {
        foreach (DCBundle db in _bundleList)
        {
            db._bundle.LoadAll();
        }
    }

    public string GetVersionString()
    {
        _version = PlayerPrefs.GetInt("BundleVersion", -1);

        if (_version > _svnVersion)
        {
            return "Version " + (_buildVersion / 100) + "."
                + (_buildVersion % 100 / 10) + "."
                + (_buildVersion % 10) + "."
                + _version;
        }

        return "Version " + (_buildVersion / 100) + "."
                + (_buildVersion % 100 / 10) + "."
                + (_buildVersion % 10) + "."
                + _svnVersion;
    }

    /// <summary>
    /// Reloads only bundles whose resource path contains "Scene".
    /// </summary>
    public void ReloadBackgroundBundleData()
    {
        foreach (DCBundle db in _bundleList)
        {
            if (db._path.Contains("Scene"))
            {
                db._bundle.LoadAll();
            }
        }
    }

#region MonoBehaviour

    void Awake()
    {
        // A second copy destroys itself so one manager survives scene loads.
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        //초기화

        _bAgree = false;

        DontDestroyOnLoad(this);
    }

    void Start()
    {
    }
	
    /// <summary>
    /// Either fetches the bundle table or, with no bundle source, marks loading done at once and
    /// fires the same login callbacks. When only loadBundleFromServer is set the table is still
    /// fetched, but the driver checks _bUseBundle and does no downloads.
    /// </summary>
    public void StartBunddleLoad()
    {
        if(_bUseBundle || LoginMain.Instance.loadBundleFromServer)
        {
            StartCoroutine(DownloadBundleTable());
        }
        else
        {
            _bBundleLoaded = true;
            LoginLoadingUI.Instance.gameObject.SetActive(false);
            LoginMain.Instance.OnBundleTableDownload();
            OnBundleLoaded();
        }
    }



	public void OnBundleLoaded()
	{
	}

    void OnApplicationQuit()
    {
        BunndleUnload();
    }

    /// <summary>
    /// Unload(true) also releases objects already loaded from each bundle; nothing is unloaded
    /// unless loading completed.
    /// </summary>
    public void BunndleUnload()
    {

        if(_bBundleLoaded){
		    if(_bundleTable){
    			_bundleTable.Unload(true);
		    }

            for (int i = 0; i < _bundleList.Count; ++i)
            {
                if (_bundleList[i]._bundle)
                {
                    _bundleList[i]._bundle.Unload(true);
                }
            }
        }
    }
    /// <summary>
    /// 프레임시 업데이트
    /// </summary>
    void Update()
    {
    }
#endregion Monobehaviour

    public void ResetUI()
    {
        m_uiList.Clear();
    }

    bool IsContainsKey(string key)
    {
        return m_resourceMap.ContainsKey(key);
    }

    /// <summary>
    /// Strips a "resources/" prefix because Resources.Load paths are relative to the Resources
    /// folder.
    /// </summary>
    UnityEngine.Object LoadObjectFromResources(string key)
    {
        string resourceKey = key.Replace("resources/", string.Empty);
        return Resources.Load(resourceKey);
    }

    /// <summary>
    /// Resolves a path in this order: cache, then the bundles (except for effect and sound keys),
    /// then Resources. Whatever it ends with, including null, is cached, so a missing asset is not
    /// searched again until ReleaseObject removes its key.
    /// </summary>
    public T RetrieveObject<T>(string key) where T : UnityEngine.Object
    {
        // Lower-casing makes the cache key and the bundle-path match case-insensitive.
        key = key.ToLower();

        if (IsContainsKey(key))
        {
            return m_resourceMap[key] as T;
        }

        string path = key;
        T value = null;

        // 새로 추가된 이펙트/사운드 프리팹 로딩이 실패하는 현상 fix.
        if (!key.Contains("effect") && !key.Contains("sounds"))
        {
            // Only the first bundle whose resource path occurs in the key is tried, and the asset
            // name is the text after the last '/'.
            if (_bUseBundle)
            {
                if (_bundleList.Count > 0)
                {
                    int i = 0;

                    int count = _bundleList.Count;

                    while (i < count)
                    {
                        if (path.Contains(_bundleList[i]._path))
                        {

                            string resourceName = path.Substring(path.LastIndexOf("/") + 1);
                            value = _bundleList[i]._bundle.Load(resourceName, typeof(T)) as T;
                            if (value == null)
                            {
                                Debug.Log(string.Format("Bundle Data Not Found \"{0}\".", key));
                            }

                            break;
                        }

                        ++i;
                    }
                }
            }
            else
            {
                string resourceKey = key.Replace("resources/", string.Empty);
                value = Resources.Load(resourceKey) as T;
            }
        }

        // Second bundle search; it also reaches effect and sound keys. Example:
        // "Resources/Sounds/Btn" becomes "resources/sounds/btn" and skips the first block, so it
        // is first searched for as "btn" in a matching bundle here.
        if (_bUseBundle && value == null && _bundleList.Count > 0)
        {
            int i = 0;

            int count = _bundleList.Count;

            while (i < count)
            {
                if (path.Contains(_bundleList[i]._path))
                {

                    string resourceName = path.Substring(path.LastIndexOf("/") + 1);
                    value = _bundleList[i]._bundle.Load(resourceName, typeof(T)) as T;
                    if (value == null)
                    {
                        Debug.Log(string.Format("Bundle Data Not Found \"{0}\".", key));
                    }

                    break;
                }

                ++i;
            }
            
        }

        // 번들에 없으면 리소스 폴더에서 찾기
        if (key.Contains("resources") && value == null)
        {
            // Fallback to the Resources folder; the key above would load as "sounds/btn".
            value = LoadObjectFromResources(key) as T;
        }
        else if (value == null)
        {
            value = Resources.Load(key) as T;
        }
        if (null == value)
        {
            Debug.Log(string.Format("There isn't resource of named \"{0}\".", key));
        }

        // Add cannot hit a duplicate because a cached key returns earlier.
        m_resourceMap.Add(key, value);

        return value;
    }

    /// <summary>
    /// Dropping the entry makes the next RetrieveObject for this key search again; T is not used.
    /// </summary>
    public void ReleaseObject<T>(string key) where T : UnityEngine.Object
    {
        key = key.ToLower();

        m_resourceMap.Remove(key);
    }

    public static string CharacterPath()
    {
        return "Resources/Arts/Character/Prefab/";
    }

	/// <summary>
	/// Starts a request for each row whose file name matches case-insensitively and returns without
	/// waiting; completion is read from _www.
	/// </summary>
	public void LoadBundleScene(string sceneName)
	{
        for (int i = 0; i < Table<BundleProperty>.DataList.Length; ++i)
        {
            if (Table<BundleProperty>.DataList[i].BundleFileName.ToLower().Equals(sceneName.ToLower()))
            {
                _www = WWW.LoadFromCacheOrDownload(string.Format("{0}/assetbundle/android/{1}.unity3d",
                        ClientSocket.Instance.clientLoginInfo.downloadURL,
                        Table<BundleProperty>.DataList[i].BundleFileName.ToString()),
                        Table<BundleProperty>.DataList[i].Version);
            }
        }
	}
    /// <summary>
    /// Disposes the current request and nulls it; the download loops rely on the null to move on.
    /// </summary>
    public void ClearWWW()
    {
        if (_www != null)
        {
            _www.Dispose();
            _www = null;
        }
    }

    /// <summary>
    /// Hands the packet to the draw UI while it is showing; otherwise it saves both icons of every
    /// entry to disk.
    /// </summary>
    public void Recv_DrawList(CPacket packet)
    {
        if (packet != null)
        {
            if (TopInfoUI.Instance != null && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kJapanDraw)
            {
                JapanDrawUI.Instance.Recv_DrawList(packet);
                return;
            }
            DrawInfo[] info = packet.GetBsonPacket<S2C_DrawList>().info;

            for (int i = 0; i < info.Length; ++i)
            {
                StartCoroutine(DownloadImage(info[i].bgIcon, info[i].id));
                StartCoroutine(DownloadImage(info[i].btnIcon, info[i].id));
            }
        }
    }

    IEnumerator DownloadImage(string url, int id)
    {
        // Files are named per draw id, and an existing file skips the download, so each image is
        // fetched once per device.
        string path = GetPath(url, id);
        if (!System.IO.Directory.Exists(Application.persistentDataPath + "/JapanDraw/"))
        {
            System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/JapanDraw/");
        }
        if (System.IO.File.Exists(path))
        {
            yield break;
        }
        WWW www = new WWW(url);
        yield return www;

        if(!string.IsNullOrEmpty(www.error))
        {
            yield break;
        }

        

        // The downloaded texture is re-encoded as PNG before being written, whatever its original
        // format.
        Byte[] bytes = www.texture.EncodeToPNG();

        System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);

        fs.Write(bytes, 0, bytes.Length);
        fs.Close();
    }

    /// <summary>
    /// The url must contain '/'. The filename keeps its leading slash and gets the id inserted
    /// after it: ".../img/bg.png" with id 7 gives "/7bg.png", which is appended under the JapanDraw
    /// folder.
    /// </summary>
    public string GetPath(string url, int id)
    {
        string filename = url.Substring(url.LastIndexOf('/'), url.Length - url.LastIndexOf('/'));

        filename = filename.Insert(1, id + string.Empty);

        string path = string.Empty;
        path = string.Format(Application.persistentDataPath + "/JapanDraw/{0}", filename);

        return path;
    }
}
