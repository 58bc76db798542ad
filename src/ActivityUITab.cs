/*
 * One tab button in the activity panel. It stores its activity type, shows the type's icon, name
 * and corner badge, and on click either requests server-sent slots or asks ActivityUIManager to
 * switch pages.
 */
using UnityEngine;

public class ActivityUITab : MonoBehaviour
{
    public static ActivityUITab Instance;
    public Cornertype type;
    public UILabel ActivityText = null;
    public UISprite ActivityIcon = null;
    public UISprite NewSign = null;

    public UISprite CornerIcon;

    private ActivityUIConst.ActivityType m_TabType;

    private bool b_IsServeSend;

    /// <summary>
    /// Cleared after the first click, so a server-sent tab requests its slots only once.
    /// </summary>
    public bool IsFirstClick = true;
    public ActivityUIConst.ActivityType TabType
    {
        get
        {
            return m_TabType;
        }
    }

    public void Cornerinfo(int id)
    {
        ActivityRewardTableData CornerInfo = Table<ActivityRewardTableData>.GetProperty(id);
        // The table's Corner number is cast to Cornertype; a value that matches no case leaves the
        // sprite unchanged.
        Cornertype type = (Cornertype)CornerInfo.Corner;
        switch (type)
        {
            case Cornertype.OverBalance:
                CornerIcon.spriteName = "icon_tips_cheap";
                break;
            case Cornertype.Free:
                CornerIcon.spriteName = "icon_tips_free";
                break;
            case Cornertype.SellHotCakes:
                CornerIcon.spriteName = "icon_tips_hotsale";
                break;
            case Cornertype.TimeLimit:
                CornerIcon.spriteName = "icon_tips_limittime";
                break;
            case Cornertype.knull:
                CornerIcon.spriteName = string.Empty;
                break;
          
        }

    }

    public void SetTabInfo(ActivityUIConst.ActivityType temp, string text, int issender)
    {
        m_TabType = temp;
        ActivityText.text = text;
        // TabSpriteName is indexed by the integer value of the type.
        ActivityIcon.spriteName = ActivityUIConst.TabSpriteName[(int)temp];
        if(temp == ActivityUIConst.ActivityType.FightLabel)
        {
            ActivityIcon.width = 52;
            ActivityIcon.height = 48;
        }
        //0 : 非服务器端下发  1: 服务器端下发
        
        b_IsServeSend = (issender == 1);
    }

    public void TabClick()
    {
        //隐藏Get key UI
        ActivityUIGetKey.Instance.Hide();

        // The first click on a server-sent tab only sends the request; the page opens when the
        // reply reaches ActivityUIManager.Recv_S2C_Activity_Info_Slot.
        if (b_IsServeSend && IsFirstClick)
        {
            Send_Activity_Info_Slot();
        }
        else if (ActivityUIManager.Instance.CurActivityType != TabType)
        {
            // Switches only when another type is open.
            ActivityUIManager.Instance.Show(TabType);
        }

        // Set after either branch, so a later click switches directly even if no reply arrived.
        IsFirstClick = false;
    }

    public void Send_Activity_Info_Slot()
    {
        CPacket TempPacket = new CPacket();
        C2S_Activity_Info_Slot info = new C2S_Activity_Info_Slot();
        // The request carries only the tab's type as an integer.
        info.type = (int)TabType;

        TempPacket.AddBsonPacket(info, PacketType.Activity_Info_Slot);
        ClientSocket.Instance.SendPacketWaitRequest(TempPacket);
    }


    public void SetNewIcon(bool isactive)
    {
        NewSign.gameObject.SetActive(isactive);
    }

}
