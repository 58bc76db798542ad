/*
 * Daily key claim panel. Start registers the getkey packet handler, fills the labels, checks the
 * claim window and then hides the panel; Show runs that check again. Clicking the claim button
 * sends a request, and the reply handler updates the button, stores the claim time in
 * ActivityInfo.Instance.getKeyTime and clears the new marker. RefreshKey compares that stored time
 * with the server clock to decide whether the button is enabled.
 */
using System;
using UnityEngine;

public class ActivityUIGetKey : MonoBehaviour {
    public UILabel NoticeLabel;
    public UILabel KeyCount;
    UILabel GetBtnLabel;
    public UISprite NewSign;
    public UIButton TabBtn, GetBtn;
    public UILabel titleLabel;
    
    /// <summary>
    /// Only the first instance to run Start becomes the shared Instance.
    /// </summary>
    private static ActivityUIGetKey m_Instance= null;
    public static ActivityUIGetKey Instance { get { return m_Instance; } }

    public ActivityUIGetKey()
    {

    }

	public void Start ()
    {	
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        PacketManager.Instance.AddPacket(PacketType.getkey, Recv_S2C_Get_Key);

        KeyCount.text = "x"+Table<GlobalTableData>.GetProperty("EverydayGet_Key").Note.ToString();	
        NoticeLabel.text = InGameMessageTable.GetPropertyFromLanguage("GetKey_Tips");
        // GetBtnLabel is only assigned here, and RefreshKey null-checks it before setting text.
        GetBtnLabel = GetBtn.GetComponentInChildren<UILabel>();
        GetBtnLabel.text = InGameMessageTable.GetPropertyFromLanguage("Activity_Received");
        titleLabel.text = InGameMessageTable.GetPropertyFromLanguage("ReceiveKey");
        RefreshKey();
        // Hiding comes after the refresh, so the new marker matches the current window while the
        // panel stays closed until TabBtnClick or Show.
        Hide();
	}

    /// <summary>
    /// Only sends the request. The button and the stored claim time change when the reply arrives
    /// in Recv_S2C_Get_Key.
    /// </summary>
    public void OnClickGetKetBtn()
    {
        NativeDebug.LogError("Get key ");
        C2S_Activity_Get_Key reqestGetKey = new C2S_Activity_Get_Key();

        CPacket packet = new CPacket();
        packet.AddBsonPacket(reqestGetKey, PacketType.getkey);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    private void Recv_S2C_Get_Key(CPacket packet)
    {
        NativeDebug.LogError("yeah");
        S2C_Activity_Get_Key data = packet.GetBsonPacket<S2C_Activity_Get_Key>();

        // On success the button is disabled and the server time in seconds is stored, so
        // RefreshKey treats the key as taken for the next two hours. A full-keys result, or any
        // other result, only shows a message box.
        if (data.result == (int)CSByteEnum.ActivityGetKeyResult.Success)
        {            
            FightRatioUI.Instance.SetItemInfo(InGameMessageTable.GetPropertyFromLanguage("GetKey_Success"));
            GetBtnLabel.text = InGameMessageTable.GetPropertyFromLanguage("Activity_HaveReceived");
            GetBtn.enabled = false;
            GetBtn.SetState(UIButtonColor.State.Disabled, true);
            ActivityInfo.Instance.getKeyTime = (int)GameUtil.GetServerTimeToSeconds();
            
        }
        else if(data.result == (int)CSByteEnum.ActivityGetKeyResult.FullKey)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetKey_Done"));
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetKey_Fail"));
        }

        // The new marker is cleared whatever the result.
        NewSign.gameObject.SetActive(false);
        NativeDebug.LogError("temp " + data.result);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        RefreshKey();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void TabBtnClick()
    {
        ActivityUIManager.Instance.HideAllActivity();
        ActivityUIManager.Instance.CurActivityType = ActivityUIConst.ActivityType.GetKey;
        Show();
    }

    /// <summary>
    /// Each GetKey_Time row holds a start and an end separated by '|', and both are turned into
    /// DateTimes against the current server time. Being inside either inclusive window allows a
    /// claim.
    /// </summary>
    public void RefreshKey()
    {
        string open1 = Table<GlobalTableData>.GetProperty("GetKey_Time1").StringNote;
        string[] split1 = open1.Split('|');
        DateTime serverDt = GameUtil.GetServerTime();
        DateTime dt1Start = GameUtil.GetTrueDate(split1[0],  serverDt);
        DateTime dt1End = GameUtil.GetTrueDate(split1[1], serverDt);

        string open2 = Table<GlobalTableData>.GetProperty("GetKey_Time2").StringNote;
        string[] split2 = open2.Split('|');
        DateTime dt2Start = GameUtil.GetTrueDate(split2[0], serverDt);
        DateTime dt2End = GameUtil.GetTrueDate(split2[1], serverDt);
        if ((serverDt >= dt1Start && serverDt <= dt1End )|| (serverDt >= dt2Start && serverDt <= dt2End))
        {
            NativeDebug.LogError("can get key");
            // A stored time of 0 means no claim yet and maps to DateTime.MinValue, so the gap is
            // far over two hours and the button is enabled. Example: a claim at 12:00 and a
            // refresh at 13:30 give a gap of 1.5 hours, so the button stays disabled.
            DateTime lastTime = ActivityInfo.Instance.getKeyTime == 0 ? DateTime.MinValue : GameUtil.IntToDateTime(ActivityInfo.Instance.getKeyTime);
            if ((serverDt - lastTime).TotalHours > 2)
            {
                NewSign.gameObject.SetActive(true);
                GetBtn.enabled = true;
                GetBtn.state = UIButtonColor.State.Normal;
            }
            else
            {
                if (GetBtnLabel != null)
                    GetBtnLabel.text = InGameMessageTable.GetPropertyFromLanguage("Activity_HaveReceived");
                GetBtn.enabled = false;
                GetBtn.state = UIButtonColor.State.Disabled;
                NewSign.gameObject.SetActive(false);
            }
        }
        else
        {
            // Outside both windows the button only changes once GetBtnLabel has been found, so a
            // call before Start changes nothing here.
            if (GetBtnLabel != null)
            {
                GetBtnLabel.text = InGameMessageTable.GetPropertyFromLanguage("Activity_Received");
                GetBtn.enabled = false;
                GetBtn.state = UIButtonColor.State.Disabled;
                NewSign.gameObject.SetActive(false);
            }
        }
    }

    public bool IsNewSign()
    {
        return NewSign.gameObject.activeSelf;
    }
}
