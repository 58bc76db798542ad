/*
 * Runs a timed, auto-scrolling banner strip. BannerUI downloads a JSON banner list, sorts it by ID
 * and hands each entry to a BannerSlot, which parses its fields and loads its image. Update sets
 * hasLoadOver once every slot has a texture and the account level meets BannerLvLimit;
 * GetBannerJsonStr sets it when the list download fails. TimeTick runs each second: it advances a
 * local clock and shows only slots that are in their time window and for this server. Show waits
 * for hasLoadOver, then TickForStop and StartDrag move the camera one banner width at a time, and
 * a horizontal swipe on a slot steps forwards or back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// One banner entry. It holds the parsed JSON fields, runs its own image download and handles
/// clicks and swipes, calling back into BannerUI.Instance for scrolling and hiding.
/// </summary>
public class BannerSlot : MonoBehaviour
{
    public BannerType type;
    public int id;
    public string imageUrl;
    public int beginTime;
    public int endTime;
    public int stopSec;
    public int ServerId;

    /// <summary>
    /// Pointer position at press time; OnClickMouseUp subtracts it from the release position to
    /// detect a swipe.
    /// </summary>
    private Vector3 _mouseDownStartPos = new Vector3(0f, 0f, 0f);
    private DownloadTexture _dlTexture;

    /// <summary>
    /// Last URL requested. It is set before the download starts, so a second request for the same
    /// URL is skipped even while the first is still in flight.
    /// </summary>
    private string _url = string.Empty;
    /// <summary>
    /// Target of a Web banner; it is only set when SystemID holds an http: or https: address.
    /// </summary>
    private string webUrl = string.Empty;
    /// <summary>
    /// Keeps the first press position until release, so further presses before a release don't
    /// overwrite it.
    /// </summary>
    private bool _isMouseDown = false;

    /// <summary>
    /// Adds the DownloadTexture component only on the first call, then starts the download; size is
    /// the width and height forced onto the texture afterwards.
    /// </summary>
    public void SetTexture(string url, Vector2 size)
    {
        if (_dlTexture == null)
        {
            _dlTexture = gameObject.AddComponent<DownloadTexture>();
        }

        StartCoroutine(GetDownLoadTexture(url, size));
    }

    private void DefaultPic()
    {
    }

    /// <summary>
    /// Downloads the image and installs it on the slot's UITexture, whose mainTexture is what
    /// BannerUI.Update polls to decide that loading is done.
    /// </summary>
    IEnumerator GetDownLoadTexture(string url, Vector2 size)
    {
        if (url.Equals(_url) == true)
        {
            yield break;
        }
        _url = url;
        _dlTexture.url = url;
        WWW www = new WWW(url);
        yield return www;
        // On error the slot gets no new texture; if it never had one, BannerUI.Update keeps
        // stopping at this slot.
        if (!string.IsNullOrEmpty(www.error))
        {
            DefaultPic();
            www.Dispose();
            yield break;
        }

        Texture2D mTex = www.texture;
        if (mTex != null)
        {
            if(_dlTexture == null)
            {
                www.Dispose();
                yield break;
            }
            UITexture ut;
            // Falls back to the UITexture on the component's own object when DownloadTexture has
            // none cached.
            if (_dlTexture.UITexture == null)
            {
                ut = _dlTexture.gameObject.GetComponent<UITexture>();
            }
            else
            {
                ut = _dlTexture.UITexture;
            }
            
            Material mMat;
            // A material with an unlit transparent shader is created once and reused on later
            // downloads.
            if (ut.material == null)
            {
                Shader shader = Shader.Find("Unlit/Transparent Colored");
                mMat = new Material(shader);
                ut.material = mMat;
            }
            else
            {
                mMat = ut.material;
            }

            // The previous texture is destroyed before it is replaced, so repeated loads don't
            // keep old textures alive.
            if (ut.material.mainTexture != null)
            {
                GameObject.Destroy(ut.material.mainTexture);
                ut.material.mainTexture = null;
            }
            ut.material.mainTexture = mTex;
            // MakePixelPerfect sizes the widget to the texture's own pixels; the width and height
            // below then override that with the requested size, e.g. 256 by 122 from
            // setBannerSlot.
            ut.MakePixelPerfect();
            
            _dlTexture.transform.localScale = new Vector3(1, 1, 1);
            _dlTexture.mMat = mMat;
            _dlTexture.mTex = mTex;
            ut.mainTexture = mTex;
            ut.width = (int)size.x;
            ut.height = (int)size.y;
        }
        www.Dispose();
    }

    /// <summary>
    /// Fills the slot from one JSON banner object and starts its image download. SystemID is either
    /// a web address or the integer value of a BannerType; a value that is neither makes int.Parse
    /// throw.
    /// </summary>
    public void setBannerSlot(JsonData bannerJson)
    {
        if ((((string)bannerJson["SystemID"]).Contains("http:")) || (((string)bannerJson["SystemID"]).Contains("https:")))
        {
            type = BannerType.Web;
            webUrl = (string)bannerJson["SystemID"];
        }
        else
        {
            type = (BannerType)(int.Parse((string)bannerJson["SystemID"]));
        }
        id = (int)bannerJson["ID"];
        imageUrl = (string)bannerJson["URL"];
        // Times are turned into integers through GameUtil so that TimeTick can compare them with
        // its own second counter.
        beginTime = DateTimeStringToInt((string)bannerJson["BeginTime"]);
        endTime = DateTimeStringToInt((string)bannerJson["EndTime"]);
        stopSec = (int)bannerJson["Stop"];

        // ServerID is optional; 0 lets the banner pass TimeTick's server filter on every server.
        if (((IDictionary)bannerJson).Contains("ServerID"))
        {
            ServerId = (int)bannerJson["ServerID"];
        }
        else
        {
            ServerId = 0;
        }
        SetTexture(imageUrl, new Vector2(BannerUI.target_width, BannerUI.target_height));
    }

    private int DateTimeStringToInt(string timeStr)
    {
        DateTime the_dt = Convert.ToDateTime(timeStr);
        return GameUtil.ConvertDateTimeInt(the_dt);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// Opens the feature for the banner's type. Level-gated types compare the account level with a
    /// GlobalTableData value. When the level is too low, they show BannerLvError formatted with the
    /// required level and return with the strip still open; otherwise the feature opens and the
    /// strip hides.
    /// </summary>
    public void OnClickBanner()
    {
        switch (type)
        {
            case BannerType.Web:
                Application.OpenURL(webUrl);
                break;
            case BannerType.Draw:
                TownLobbyUI.Instance.OnClickDrawButton();
                BannerUI.Instance.Hide();
                break;
            case BannerType.Shop:
                TownLobbyUI.Instance.OnClickShopButton();
                BannerUI.Instance.Hide();
                break;
            case BannerType.Knight:
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("Knight_Level").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("Knight_Level").Note));
                    return;
                }
                PvpModeUI.Instance.OnClickKnightDuel();
                BannerUI.Instance.Hide();
                break;
            case BannerType.Free:
                // The arena is locked while the current level's row has PvpArena 1. The loop finds
                // the first higher level whose row has 0 and shows it as the required level; e.g.
                // levels 5 to 7 marked 1 and level 8 marked 0 gives 8. If none is found, the
                // current level is shown.
                int fightCupLv = UserInfo.Instance.UserInfoData.accountInfo.level;
                AccountLevelTableData table = AccountLevelTable.GetAccountLevelTableDataFromLevel(UserInfo.Instance.UserInfoData.accountInfo.level);
                if (table.PvpArena == 1)
                {
                    for (int i = UserInfo.Instance.UserInfoData.accountInfo.level + 1; i < Table<AccountLevelTableData>.TableList.Count; i++)
                    {
                        AccountLevelTableData data = AccountLevelTable.GetAccountLevelTableDataFromLevel(i);
                        if (data.PvpArena == 0)
                        {
                            fightCupLv = i;
                            break;
                        }
                    }
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), fightCupLv));
                    return;
                }
                PvpModeUI.Instance.OnPvpArenaClick();
                BannerUI.Instance.Hide();
                break;
            case BannerType.MagicTrial:
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("MagicTrialOpenLevel").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("MagicTrialOpenLevel").Note));
                    return;
                }
                PvpModeUI.Instance.OnClickMagic();
                BannerUI.Instance.Hide();
                break;
            case BannerType.Resource:
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("ResOpenLevel").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("ResOpenLevel").Note));
                    return;
                }
                PvpModeUI.Instance.OnPvpTeamResourcesClick();
                BannerUI.Instance.Hide();
                break;
            case BannerType.WorldBoss:
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("WorldBossLevel").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("WorldBossLevel").Note));
                    return;
                }
                PvpModeUI.Instance.OnClickWorldBossUI();
                BannerUI.Instance.Hide();
                break;
            case BannerType.Chanllenge:
                if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("ChellangeOpenLevel").Note)
                {
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("BannerLvError"), Table<GlobalTableData>.GetProperty("ChellangeOpenLevel").Note));
                    return;
                }
                PvpModeUI.Instance.OnChallengeEnterClick();
                BannerUI.Instance.Hide();
                break;
            case BannerType.AttributeBattle:
                // Opens the PvP mode screen directly rather than through a lobby button, and flags
                // that it came from the banner.
                PvpModeUI.Instance.isFromBanner = true;
                TownLobbyUI.Instance.Hide();
                PvpModeUI.Instance.Show();
                BannerUI.Instance.Hide();
                break;
            case BannerType.FirstRecharge:
                TownLobbyUI.Instance.OnFirstPayButtonClick();
                BannerUI.Instance.Hide();
                break;
            // Types with no case, including any parsed from an unexpected integer, do nothing.
            default:
                break;
        }
    }
    /// <summary>
    /// Ignored while a scroll step runs, so a press during the animation can't start a swipe.
    /// </summary>
    void OnClickMouseDown()
    {
        if (BannerUI.Instance.isDragging)
        {
            return;
        }
        if (!_isMouseDown)
        {
            _isMouseDown = true;
            _mouseDownStartPos = Input.mousePosition;
        }
    
    }

    void OnClickMouseUp()
    {
        if (BannerUI.Instance.isDragging)
        {
            return;
        }
        else
        {
            // Moving right more than 30 units goes back and moving left more than 30 goes forward.
            // E.g. a press at x 100 and a release at x 140 gives +40 and calls GotoPrevBanner;
            // smaller moves do nothing.
            if (Input.mousePosition.x - _mouseDownStartPos.x > 30)
            {
                BannerUI.Instance.GotoPrevBanner();
            }
            else if (Input.mousePosition.x - _mouseDownStartPos.x < -30)
            {
                BannerUI.Instance.GotoNextBanner();
            }
            _isMouseDown = false;
        }
    }
    
    
}

public class BannerInfo
{
    public string url;
    public int Type;
    public int startTime;
    public int endTime;
}

/// <summary>
/// Registers itself in Instance when it starts. It owns the slot list, the visibility clock and the
/// auto-scroll timers.
/// </summary>
public class BannerUI : MonoBehaviour
{
    public static BannerUI Instance;
    /// <summary>
    /// Width and height of one banner. The width is also the distance each scroll step moves the
    /// camera.
    /// </summary>
    public const int target_width = 256;
    public const int target_height = 122;

    /// <summary>
    /// Seconds counter seeded from server time and advanced by TimeTick; it is compared with each
    /// slot's begin and end times.
    /// </summary>
    public long currentTime;
    public UITable _slotRoot;
    public GameObject _slotPrefab;
    public Camera  camera;
    public UIDraggableCamera  _draggableCamera;
    public float lastCameraPosX;
    /// <summary>
    /// Gates WaitForLoad. It becomes true once all slot textures are in and the level check passes,
    /// or when the list download fails.
    /// </summary>
    public bool hasLoadOver;
    /// <summary>
    /// True until TimeTick first appends the copy of the head banner.
    /// </summary>
    public bool isFirst;

    /// <summary>
    /// First active slot in list order, refreshed on every TimeTick.
    /// </summary>
    public BannerSlot headBanner;

    private List<BannerSlot> _slotObjList = new List<BannerSlot>();

    /// <summary>
    /// Position within currentShowIdx, not an index into the slot list.
    /// </summary>
    public int currentBannerIdx;
    /// <summary>
    /// Indices into _slotObjList of the slots TimeTick showed this second.
    /// </summary>
    public List<int> currentShowIdx = new List<int>();

    /// <summary>
    /// Seconds spent on the current banner, compared with that slot's stopSec.
    /// </summary>
    public int  currentStopSec;
    /// <summary>
    /// True while a scroll step is moving the camera; BannerSlot ignores presses and releases
    /// meanwhile.
    /// </summary>
    public bool isDragging ;
    // Use this for initialization
    void Start()
    {
        // Without a banner URL no download starts, and Show, Hide and Update skip their camera
        // work as well.
        Instance = this;

        if (!string.IsNullOrEmpty(ClientSocket.Instance.clientLoginInfo.bannerUrl))
        {
            isFirst = true;
            hasLoadOver = false;
            StopCoroutine(GetBannerJsonStr());
            StartCoroutine(GetBannerJsonStr());
        }

    }

    /// <summary>
    /// Downloads and builds the banner list. A failed request sets hasLoadOver so Show isn't left
    /// waiting; a successful one starts the clock and creates one slot per entry.
    /// </summary>
    IEnumerator GetBannerJsonStr()
    {
        WWW www = null;
        www = new WWW(ClientSocket.Instance.clientLoginInfo.bannerUrl);
        yield return www;

        if (www == null || www.error != null)
        {
            hasLoadOver = true;
            yield break;
        }


        string jsonText = www.text;
        JsonData UrlJson = JsonMapper.ToObject(jsonText);
        currentTime = GameUtil.GetServerTimeToSeconds();

        // Cancelling first keeps TimeTick from running twice if the list is fetched again.
        CancelInvoke("TimeTick");
        InvokeRepeating("TimeTick", 1.0f, 1.0f);
        // With zero banners no slots are made; the slot list stays empty and Update never sets
        // hasLoadOver.
        if (UrlJson["Banners"].Count > 0)
        {
            CreateSlotObject(UrlJson["Banners"].Count);
            JsonData banners = UrlJson["Banners"];
            SortBanners(banners);

            for (int i = 0; i < banners.Count; i++)
            {
                _slotObjList[i].setBannerSlot(banners[i]);
            }
            _slotRoot.Reposition();
            // Hides straight after building, so the strip stays off until Show is called.
            Hide();
        }
    }
    /// <summary>
    /// Sorts in place by ascending ID: for each i, any later entry with a smaller ID is swapped in.
    /// E.g. IDs 3,1,2 become 1,3,2 at i 0, then 1,2,3 at i 1.
    /// </summary>
    void SortBanners(JsonData banners)
    {
        for (int i = 0; i < banners.Count; i++)
        {
            for(int j = i;j<banners.Count;j++)
            {
                if ((int)banners[i]["ID"] > (int)banners[j]["ID"])
                {
                    JsonData temp = new JsonData();
                    temp = banners[i];
                    banners[i] = banners[j];
                    banners[j] = temp;
                }
            }
        }
    }

    /// <summary>
    /// Runs every second. It advances the clock, rebuilds currentShowIdx and the set of shown
    /// slots, and keeps a copy of the head banner as the list's last entry.
    /// </summary>
    void TimeTick()
    {
        currentTime = currentTime + 1;
        currentShowIdx.Clear();

        bool gethead = false;
        if (_slotObjList.Count > 0)
        {
            for(int i=0;i<_slotObjList.Count;i++)
            {
                // A slot is shown when it is for every server or for the selected one, and
                // currentTime lies between beginTime and endTime inclusive.
                if (_slotObjList[i].ServerId == 0 ||_slotObjList[i].ServerId == ServerManagerUI.instance.ServerItemInfo.serverID)
                {
                    if ((_slotObjList[i].beginTime > currentTime) || (_slotObjList[i].endTime < currentTime))
                    {
                        _slotObjList[i].Hide();
                    }
                    else
                    {
                        _slotObjList[i].Show();
                        currentShowIdx.Add(i);
                    }
                }
                else
                {
                    _slotObjList[i].Hide();
                }

                // First-recharge banners are hidden once the login result reports a nonzero rmb
                // value.
                if (_slotObjList[i].type == BannerType.FirstRecharge)
                {
                    if (ClientSocket.Instance._loginResult.rmb != 0)
                    {
                        _slotObjList[i].Hide();
                    }
                }

                // Reads activeSelf after the hides above, so the head is the first slot actually
                // left visible.
                if (!gethead && _slotObjList[i].gameObject.activeSelf)
                {
                    headBanner = _slotObjList[i];
                    gethead = true;
                }
            }
           

            if (gethead)
            {
                // The copy is appended as the last list entry; StartDrag returns to the start when
                // the index reaches the last visible entry.
                if (isFirst)
                {                 
                    BannerSlot headSlot = NGUITools.AddChild(_slotRoot.gameObject, headBanner.gameObject).GetComponent<BannerSlot>();
                    headSlot.gameObject.name = "BannerSlot"+_slotObjList.Count;
                    _slotObjList.Add(headSlot);
                    isFirst = false;
                }
                else
                {
                    // Later ticks replace the copy only when the head's id has changed, destroying
                    // the old copy first.
                    if (headBanner.id != _slotObjList[_slotObjList.Count - 1].id)
                    {
                        NGUITools.Destroy(_slotObjList[_slotObjList.Count - 1].gameObject);
                        BannerSlot headSlot = NGUITools.AddChild(_slotRoot.gameObject, headBanner.gameObject).GetComponent<BannerSlot>();
                        headSlot.gameObject.name = "BannerSlot" + (_slotObjList.Count - 1);
                        _slotObjList[_slotObjList.Count - 1] = headSlot;
                    }                   
                }
            }

           

            _slotRoot.Reposition();
        }

    }

    /// <summary>
    /// Only grows the list: it adds prefab instances for the shortfall and never removes any. E.g.
    /// with 2 existing and 5 requested it adds 3, named BannerSlot0 to BannerSlot2.
    /// </summary>
    void CreateSlotObject(int slotDataCnt)
    {
        if (0 < slotDataCnt && null != _slotObjList)
        {
            int slotVectorSize = _slotObjList.Count;
            if (slotVectorSize < slotDataCnt)
            {
                for (int i = 0; i < slotDataCnt - slotVectorSize; i++)
                {                  
                    BannerSlot slotObj = NGUITools.AddChild(_slotRoot.gameObject, _slotPrefab).GetComponent<BannerSlot>();
                    slotObj.gameObject.name = "BannerSlot" + i;
                    _slotObjList.Add(slotObj);
                }
            }           
        }

    }

    /// <summary>
    /// Polls WaitForLoad every 0.1 seconds until loading is done, so Show may be called before
    /// loading finishes.
    /// </summary>
    public void Show()
    {
        if (!string.IsNullOrEmpty(ClientSocket.Instance.clientLoginInfo.bannerUrl))
        {
            CancelInvoke("WaitForLoad");
            InvokeRepeating("WaitForLoad", 0.0f, 0.1f);
        }
    }

    /// <summary>
    /// Stops the scroll timers and hides the camera. TimeTick keeps running, so the clock and slot
    /// visibility stay current.
    /// </summary>
    public void Hide()
    {
        if (!string.IsNullOrEmpty(ClientSocket.Instance.clientLoginInfo.bannerUrl))
        {
            camera.gameObject.SetActive(false);
            CancelInvoke("WaitForLoad");
            CancelInvoke("TickForStop");
            CancelInvoke("StartDrag");
        }
    }

    /// <summary>
    /// Starts a forward step from the current camera x. The pause and load timers are cancelled so
    /// they can't start a second step.
    /// </summary>
    public void GotoNextBanner()
    {
        CancelInvoke("WaitForLoad");
        CancelInvoke("TickForStop");
        CancelInvoke("StartDrag");
        lastCameraPosX = _draggableCamera.transform.localPosition.x;
        InvokeRepeating("StartDrag", 0.0f, 0.01f);
    }

    public void GotoPrevBanner()
    {
        CancelInvoke("WaitForLoad");
        CancelInvoke("TickForStop");
        CancelInvoke("StartDrag");
        CancelInvoke("StartDragPrev");
        lastCameraPosX = _draggableCamera.transform.localPosition.x;
        InvokeRepeating("StartDragPrev", 0.0f, 0.01f);
    }

    /// <summary>
    /// Once loading is done, starts the cycle from the first visible banner with a fresh one-second
    /// stop timer.
    /// </summary>
    void WaitForLoad()
    {
        if (hasLoadOver)
        {
            currentBannerIdx = 0;
            camera.gameObject.SetActive(true);
            ResetCameraPos();
            CancelInvoke("WaitForLoad");
            currentStopSec = 0;
            CancelInvoke("TickForStop");
            InvokeRepeating("TickForStop", 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// Counts seconds on the current banner and starts a forward step when the count equals its
    /// stopSec. Because the count is 1 at its first check, a stopSec of 0 or below is never
    /// reached.
    /// </summary>
    void TickForStop()
    {
        currentStopSec++;
        if (currentShowIdx.Count > 0)
        {
            if (currentStopSec == _slotObjList[currentShowIdx[currentBannerIdx]].stopSec)
            {
                CancelInvoke("TickForStop");
                CancelInvoke("StartDrag");
                lastCameraPosX = _draggableCamera.transform.localPosition.x;
                InvokeRepeating("StartDrag", 0.0f, 0.01f);
            }
        }
    }

    /// <summary>
    /// Called every 0.01 seconds, it moves _draggableCamera one unit right per call until it
    /// reaches lastCameraPosX plus 256, then snaps there and ends the step. E.g. from x 0 it takes
    /// 256 moves, and the next call snaps to 256.
    /// </summary>
    public void StartDrag()
    {
        isDragging = true;
        if (_draggableCamera.transform.localPosition.x < lastCameraPosX + target_width)
        {
            _draggableCamera.transform.localPosition += new Vector3(1f, 0f, 0f);
        }
        else
        {
            _draggableCamera.transform.localPosition = new Vector3(lastCameraPosX + target_width, _draggableCamera.transform.localPosition.y, _draggableCamera.transform.localPosition.z);
            lastCameraPosX = _draggableCamera.transform.localPosition.x;
            CancelInvoke("StartDrag");
            InvokeRepeating("TickForStop", 1.0f, 1.0f);
            // Advancing to the last visible entry resets to the start. E.g. with 4 visible
            // entries, going from index 2 to 3 calls ResetSort and the index returns to 0.
            currentBannerIdx = currentBannerIdx + 1;
            currentStopSec = 0;
            if (currentShowIdx.Count > 0)
            {
                if (currentBannerIdx >= (currentShowIdx.Count - 1))
                {
                    CancelInvoke("StartDrag");
                    ResetSort();
                }
            }
            isDragging = false;
        }
    }

    /// <summary>
    /// Mirror of StartDrag that moves left one unit per call. At index 0 there is nothing earlier,
    /// so it resets to the start and restarts the pause timer instead of moving.
    /// </summary>
    public void StartDragPrev()
    {
        if (currentBannerIdx <= 0)
        {
            CancelInvoke("StartDragPrev");
            ResetSort();
            currentStopSec = 0;
            isDragging = false;
            CancelInvoke("TickForStop");
            InvokeRepeating("TickForStop", 1.0f, 1.0f);
            return;
        }
        isDragging = true;
        if (_draggableCamera.transform.localPosition.x > lastCameraPosX - target_width)
        {
            _draggableCamera.transform.localPosition += new Vector3(-1f, 0f, 0f);
        }
        else
        {
            _draggableCamera.transform.localPosition = new Vector3(lastCameraPosX - target_width, _draggableCamera.transform.localPosition.y, _draggableCamera.transform.localPosition.z);
            lastCameraPosX = _draggableCamera.transform.localPosition.x;
            CancelInvoke("StartDrag");
            InvokeRepeating("TickForStop", 1.0f, 1.0f);
            currentBannerIdx = currentBannerIdx - 1;
            currentStopSec = 0;
            CancelInvoke("StartDragPrev");
            isDragging = false;            
        }
    }

    /// <summary>
    /// Returns the index to 0 and puts camera back at its fixed start position.
    /// </summary>
    void ResetSort()
    {
        currentBannerIdx = 0;
        ResetCameraPos();
    }

    public void ResetCameraPos()
    {
        camera.transform.localPosition = new Vector3(-310, 132, 0);
    }

    /// <summary>
    /// Until hasLoadOver is set, keeps the camera hidden and checks the slots in order, stopping at
    /// the first without a mainTexture. Loading is marked done only when the last slot has a
    /// texture and the account level reaches BannerLvLimit; below that level the banners never
    /// become ready for Show.
    /// </summary>
    void Update()
    {
        if(hasLoadOver == false)
        {
            if (!string.IsNullOrEmpty(ClientSocket.Instance.clientLoginInfo.bannerUrl))
            {
                camera.gameObject.SetActive(false);
            }

            if (_slotObjList.Count > 0)
            {
                for (int i = 0; i < _slotObjList.Count; i++)
                {
                    if (_slotObjList[i].gameObject.GetComponent<UITexture>().mainTexture == null)
                    {
                        break;
                    }
                    else
                    {
                        if (i == _slotObjList.Count - 1)
                        {
                            if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("BannerLvLimit").Note)
                            {
                                return;
                            }

                            hasLoadOver = true;
                        }
                    }
                }
            }
        }
    }
}
