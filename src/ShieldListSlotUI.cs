/*
 * One row of the chat shield list, showing a nickname from either a FriendInfo or a
 * ShieldUserInfo. The cancel button asks for confirmation through a message box that calls
 * Send_C2S_Chat_Shield_Remove back on this GameObject. That method sends a Chat_Shield_Remove
 * packet for the stored shield user, whose reply ShieldListUI handles.
 */
using UnityEngine;

public class ShieldListSlotUI : MonoBehaviour
{
    private FriendInfo _info;
    private ShieldUserInfo _shieldInfo;


    public UILabel _nickName;
    public UILabel _staticLabel_Cancel;

    public FriendInfo Info
    {
        get
        {
            return _info;
        }

        set
        {
            _info = value;
        }
    }

    public ShieldUserInfo ShieldInfo
    {
        get { return _shieldInfo; }
        set { _shieldInfo = value; }
    }

    // Use this for initialization
    void Start()
    {
        _staticLabel_Cancel.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
    }


    public void SetInfo(FriendInfo info)
    {
        _info = info;
        _nickName.text = info.nickname;
    }

    public void SetInfo(ShieldUserInfo info)
    {
        _shieldInfo = info;
        _nickName.text = info.nickname;
    }

    public void DeleteButtonClick()
    {
        string Message = string.Empty;
        string sButtonOK = string.Empty;

        Message = InGameMessageTable.GetPropertyFromLanguage("CancelShield");
        sButtonOK = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");


        // The dialog appears only when both texts are localized and a shield user with a nickname
        // is set, since the nickname fills the message's format slot; otherwise the click does
        // nothing.
        if (string.IsNullOrEmpty(Message) == false && string.IsNullOrEmpty(sButtonOK) == false && _shieldInfo != null && string.IsNullOrEmpty(_shieldInfo.nickname) == false )
        {
            Message = string.Format(Message, _shieldInfo.nickname);
            MessageBoxUI.Instance.PushMessageBox(Message, this.gameObject, "Send_C2S_Chat_Shield_Remove", sButtonOK);
        }
    }

    public void Send_C2S_Chat_Shield_Remove()
    {
        CPacket Send_Packet = new CPacket();
        C2S_DeleteShieldUser Request = new C2S_DeleteShieldUser();
        // Relies on SetInfo(ShieldUserInfo) having been called; the FriendInfo overload does not
        // set _shieldInfo.
        Request.user_uid = _shieldInfo.user_uid;
        Send_Packet.AddBsonPacket(Request, PacketType.Chat_Shield_Remove);
        ClientSocket.Instance.SendPacketWaitRequest(Send_Packet);

    }
}
