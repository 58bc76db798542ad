/*
 * Shows a queue of server-selected event purchase popups one at a time and passes the chosen
 * product to the shop. Send_C2S_EventPopup asks the server for the popups of one call place.
 * Recv_S2C_EventPopup hands a successful reply to PrcEventPopup, which queues the table entries
 * that pass the per-place viewed check and then calls ViewPopup. Show draws the head of the queue
 * through SetData, which loads its image and turns on one button layout. OnClickExit marks that
 * place as viewed, drops the head and shows the next entry, so the queue and the two viewed flags
 * are state shared across all these calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BigSizeEventPopupUI : MonoBehaviour 
{
	/// <summary>
	/// Single live instance; Awake destroys the GameObject of any later copy.
	/// </summary>
	public static BigSizeEventPopupUI Instance;

	public DownloadSprite _image_Popup_Main;
	/// <summary>
	/// Each label here gets the same localized buy caption in Start.
	/// </summary>
	public UILabel[] _label_btn;

	//case
	public GameObject[] _btn_Case;
	/// <summary>
	/// Wired to OnClickProduct in Start; each button's GameObject name decides which store ID is
	/// bought.
	/// </summary>
	public GameObject[] _btn_Event;

	/// <summary>
	/// Panel that the tween in Show scales up and Hide resets to zero scale.
	/// </summary>
	public GameObject _event_Popup;
	// 이벤트 팝업에서 구매할 상품 보관.
	EventPopupTableData _activeEventPopupData;
    /// <summary>
    /// Last reply from Recv_S2C_EventPopup; its popup_ids feed PrcEventPopup.
    /// </summary>
    public S2C_Event_Popup _prEventPopup;
    /// <summary>
    /// Queue of popups waiting to show, with index 0 on screen; PrcEventPopup appends to it and
    /// only OnClickExit removes from it.
    /// </summary>
    private List<EventPopupTableData> _listEventPopupData = new List<EventPopupTableData>();

	//animationCurve
	private float duration 	= 0.2f;
	private float startDelay = 0.2f;
	private Vector3 scaleTo = new Vector3(1f,1f,1f);

	/// <summary>
	/// Overshoot curve: scale reaches 1.2 at 70% of the tween and settles at 1.0. With duration 0.2
	/// and delay 0.2, the peak comes 0.34 s after Show (0.2 + 0.7 × 0.2).
	/// </summary>
	private AnimationCurve animationCurve = new AnimationCurve(
		new Keyframe(0f,   0f, 0, 1f),
		new Keyframe(0.7f, 1.2f, 1f, 1f), 
		new Keyframe(1f,   1f, 1f, 0)); 

    /// <summary>
    /// Compared with the table's PopupOpenType and sent as popup_open_type; only 1 and 6 have
    /// viewed flags.
    /// </summary>
    public enum EventPopupCallPlace : int
    {
	    kUnKnown    = -1,
        kTownLobby = 1,
        kShop = 6
    };

    /// <summary>
    /// Matched against EventPopupType in SetData, which handles type 4 by its literal value.
    /// </summary>
    public enum EventPopupType : int
    {
        kFirstBuy = 1,
        kMonthPackage = 2,
        kEventPackage = 3
    };

    /// <summary>
    /// Set by SetPlayerPrefData when a popup of that place is closed; while set, CheckDateTimePopup
    /// keeps new popups of that place out of the queue. Both flags live only in this instance.
    /// </summary>
    private bool isShopPopupView;
    private bool isTownLobbyPopupView;
    /// <summary>
    /// True from Send_C2S_EventPopup until a non-null reply reaches Recv_S2C_EventPopup.
    /// </summary>
    public bool _isWaitPacket;    

	private void Awake()
	{
		// A second instance removes its whole GameObject, so Instance keeps the first one.
		if(Instance)
		{
			Destroy(gameObject);
			return;
		}
		else
		{
			Instance = this;
			// Starts hidden; Show activates it only once a popup is queued.
			gameObject.SetActive(false);
			this.gameObject.transform.localScale = new Vector3(0, 0, 0);
			return;
		}
	}

	// Use this for initialization
	void Start ()
	{
		for(int i = 0; i < _label_btn.Length; ++i)
		{
			_label_btn[i].text = InGameMessageTable.GetPropertyFromLanguage("_static_Label_ShopUI_Event_Buy");
        }

		for(int i = 0; i < _btn_Event.Length; ++i)
		{
			UIEventListener.Get(_btn_Event[i]).onClick = OnClickProduct;
		}
	}

	public void Show() 
	{
		// No popup while the tutorial flag is set; the queue is left as it is.
		if (ClientSocket.Instance != null && ClientSocket.Instance._isTutorial == true)
			return;

		//tutorial
        QuestInfo questInfo = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);
        
        // The popup stays hidden until the user's quest info holds the quest named by the Note of
        // the MallButton_Disable global entry.
        if (questInfo == null)
		{
			return;
		}

		// Turn every layout off so that SetData can turn on just the one for this popup's type.
		for(int i = 0; i < _btn_Case.Length; ++i)
		{
			_btn_Case[i].gameObject.SetActive(false);
		}
        // Index 0 is read right after this, so Show expects a non-empty queue; ViewPopup checks
        // Count before calling it.
        this.gameObject.SetActive(true);

        // 창을 띄운다.
        SetData(_listEventPopupData[0]);

		// Grows _event_Popup toward scale 1; because Hide zeroes that scale, a reopened popup
		// grows from nothing again.
		TweenScale _tween = TweenScale.Begin(_event_Popup, duration, scaleTo);

		_tween.duration = duration;
		_tween.delay = startDelay;
		_tween.animationCurve = animationCurve;
	}

	public void Hide()  
	{
		this._event_Popup.transform.localScale = new Vector3(0, 0, 0);
		this.gameObject.SetActive(false);
	}


    public void PrcEventPopup()
    {
        // Entries are appended rather than replacing the queue, so popups still pending from an
        // earlier reply stay ahead of new ones, and an id listed twice is queued twice.
        if (_prEventPopup.popup_ids.Length > 0)
        {
            int[] ids = _prEventPopup.popup_ids;
            for (int i = 0; i < ids.Length; ++i)
            {
                // Ids with no table row are skipped; a row is queued only when its EventPopupCheck
                // is 0 and its place has not been marked as viewed.
                if (Table<EventPopupTableData>.GetProperty(ids[i]) != null)
                    if ((Table<EventPopupTableData>.GetProperty(ids[i]).EventPopupCheck == 0)
                        && CheckDateTimePopup(Table<EventPopupTableData>.GetProperty(ids[i])))
                    {
                        _listEventPopupData.Add(Table<EventPopupTableData>.GetProperty(ids[i]));
                    }
            }
        }

        // Runs even when nothing was added, so a queue left over from before is still shown.
        ViewPopup();
    }

    public void ViewPopup()
    {
        if (_listEventPopupData.Count > 0)
        {
            Show();
        }
    }

    public void SetData(EventPopupTableData data)
    {
        _activeEventPopupData = data;

        Debug.LogWarning("View Id : " + data.ID);

        SetImage();

        // Layouts by type: 1 → _btn_Case[0], 2 → [1], 3 with AppearOrder 1 → [2] or AppearOrder 2
        // → [3], 4 → [4]. Any other combination turns nothing on, and SetData itself turns nothing
        // off; Show does that first.
        if (data.EventPopupType == (int)EventPopupType.kFirstBuy)
        {
            _btn_Case[0].gameObject.SetActive(true);
        }
        else if (data.EventPopupType == (int)EventPopupType.kMonthPackage)
        {
            _btn_Case[1].gameObject.SetActive(true);
        }
        else if (data.EventPopupType == (int)EventPopupType.kEventPackage)
        {
            if (data.AppearOrder == 1)
            {
                _btn_Case[2].gameObject.SetActive(true);
            }
            else if (data.AppearOrder == 2)
            {
                _btn_Case[3].gameObject.SetActive(true);
            }            
        }
        else if (data.EventPopupType == 4)
        {
            _btn_Case[4].gameObject.SetActive(true);
        }
    }

    public void SetImage()
    {
        if (null != _image_Popup_Main)
        {
            // The row is looked up again by ID to read EventImage, which is placed under
            // downloadURL/png/<cdn folder>/ with a .png suffix.
            string path = string.Format("{0}/png/{1}/{2}.png", ClientSocket.Instance.clientLoginInfo.downloadURL, LanguageManager.GetCdnFolder(), Table<EventPopupTableData>.GetProperty(_activeEventPopupData.ID).EventImage);            
            // Version 0 is passed to the cache lookup for every image.
            StartCoroutine(LoadPopupImage(path, 0));            
        }
    }

    private IEnumerator LoadPopupImage(string path, int version)
    {
        // LoadFromCacheOrDownload needs the cache system ready, so this waits one frame at a time.
        while (!Caching.ready)
        {
            yield return null;
        }

        using (WWW asset = WWW.LoadFromCacheOrDownload(path, version))
        {
            yield return asset;

            // On failure the error is only logged and the sprite keeps its previous texture.
            if (asset.error != null)
            {
                Debug.Log("EventPopup Error : " + asset.error.ToString());
            }
            else 
            {
                if (null != _image_Popup_Main)
                {
                    // Passes the asset's URL to DownloadSprite with a fixed 1210 × 650 size; the
                    // null check covers the sprite being destroyed during the download.
                    _image_Popup_Main.SetTexture(asset.url, new Vector2(1210, 650));
                }
            }
        }
    }

    public void OnClickExit()
    {
        Hide();

        // Marking the place only affects later PrcEventPopup calls; popups of that place already
        // in the queue are still shown.
        SetPlayerPrefData();

        if (_listEventPopupData.Count > 0)
        {
            _listEventPopupData.RemoveAt(0);
        }

        // Shows the next queued popup, or nothing once the queue is empty.
        ViewPopup();
    }

    public void SetPlayerPrefData()
    {
        // Only places 1 and 6 have flags, and any other PopupOpenType is ignored; once set,
        // neither flag is cleared in this class.
        switch (_activeEventPopupData.PopupOpenType)
        {
                //타운로비
            case (int)EventPopupCallPlace.kTownLobby:
                if (false == this.isTownLobbyPopupView)
                {
                    this.isTownLobbyPopupView = true;
                }
                break;
                
                //샵
            case (int)EventPopupCallPlace.kShop:
                if (false == isShopPopupView)
                {
                    this.isShopPopupView = true;
                }
                break;
        }
    }

    public bool CheckDateTimePopup(EventPopupTableData data)
    {
        // No date is checked here: the result depends only on the place and its flag. Places other
        // than town lobby and shop return false, so such popups never enter the queue.
        switch (data.PopupOpenType)
        {
                //타운로비
            case (int)EventPopupCallPlace.kTownLobby:
                if (true == this.isTownLobbyPopupView)
                {
                    return false;
                }
                else
                {
                    return true;
                }


                //샵
            case (int)EventPopupCallPlace.kShop:
                if (true == isShopPopupView)
                {
                    return false;
                }
                else
                {
                    return true;
                }
        }

        return false;
    }

    public void OnClickProduct(GameObject obj)
    {
        // The clicked button's name picks store ID 1, 2 or 3 of the popup on screen; the package
        // button buys ID 1.
        switch(obj.name)
        {
            case "Btn_First_0":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_1);
                break;
            case "Btn_First_1":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_2);
                break;
            case "Btn_First_2":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_3);
                break;

            case "Btn_Package":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_1);
                break;

            case "Btn_OneChance0_0":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_1);
                break;
            case "Btn_OneChance0_1":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_2);
                break;
            case "Btn_OneChance0_2":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_3);
                break;

            case "Btn_OneChance1_0":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_1);
                break;
            case "Btn_OneChance1_1":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_2);
                break;
            case "Btn_OneChance1_2":
                ShopUI.Instance._activeProductData = Table<StoreTableData>.GetProperty(_activeEventPopupData.EventStoreID_3);
                break;

            // An unlisted name keeps whatever _activeProductData ShopUI already held.
            default:
                break;
        }

        // The purchase request goes out on every click, after the product is chosen.
        ShopUI.Instance.Send_InApp_Purchase();
    }

    public void Send_C2S_EventPopup(EventPopupCallPlace popup_type)
    {
        // Set before sending and cleared in Recv_S2C_EventPopup.
        _isWaitPacket = true;
        CPacket packet = new CPacket();
        C2S_Event_Popup bsonData = new C2S_Event_Popup();
        // The call-place enum goes out as the int the server reads as popup_open_type.
        bsonData.popup_open_type = (int)popup_type;
        packet.AddBsonPacket(bsonData, PacketType.Event_Popup);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void Recv_S2C_EventPopup(CPacket packet)
	{
        // A null packet returns without clearing _isWaitPacket.
        if (packet != null)
        {
            _prEventPopup = packet.GetBsonPacket<S2C_Event_Popup>();

            // Only result 0 fills the queue; any other result just clears the wait flag.
            if (_prEventPopup.result == 0)
            {
                PrcEventPopup();
            }

            _isWaitPacket = false;
        }
	}
}
