/*
 * One row of a friend search or recommendation result. SetInfo stores the FriendInfo and draws the
 * nickname, last connect time, hero icon and grade stars. The request button sends a
 * Friend_Request_Other packet for the stored user and removes that user from UserInfo's
 * recommended list. The visit button asks SomeoneUI for the user's heroes when both uid and
 * nickname are set.
 */
using UnityEngine;

public class SearchFriendSlotUI : MonoBehaviour
{
    private FriendInfo _info;

    public UISprite _profileBG;
    public UISprite _heroIcon;
    public UILabel _nickName;
    public UILabel _lastConnectTime;
    public UILabel _staticlabel_Friend_Request_Send;
    public UILabel _staticLabel_FriendVisit;

    public UISprite[] _gradeStars;
    public UITable _gradeTable;

	// Use this for initialization
	void Start () 
    {
        _staticlabel_Friend_Request_Send.text = InGameMessageTable.GetPropertyFromLanguage("_staticlabel_Friend_Request_Send");
        _staticLabel_FriendVisit.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendVisit");
	}


    public void SetInfo(FriendInfo info)
    {
        _info = info;

        _nickName.text = info.nickname;
        // The last connect time is turned into text by GameUtil and put into the localized format
        // string.
        _lastConnectTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_lastConnectTime"), GameUtil.GetTimeString(info.last_connect_time));
        HeroTableData tData = HeroTable.GetProperty(info.rep_chr_table_id);

        if (tData != null)
        {
            _heroIcon.spriteName = tData.IconID;

            for (int i = 0; i < _gradeStars.Length; i++)
            {
                // Stars below the hero grade are shown, e.g. grade 3 with five stars shows stars 0
                // to 2; the table is then repositioned to close the gaps.
                _gradeStars[i].gameObject.SetActive(i < tData.Grade);
            }

            _gradeTable.Reposition();
        }
    }

    public void SendFriendRequestButtonClick()
    {
        CPacket Send_Packet = new CPacket();
        C2S_FriendRequest friend_request = new C2S_FriendRequest();
        friend_request.friend_request_user_uid = _info.user_uid;
        Send_Packet.AddBsonPacket(friend_request, PacketType.Friend_Request_Other);
        ClientSocket.Instance.SendPacketWaitRequest(Send_Packet);

        // Removal from the recommended list happens right after sending, without waiting for the
        // reply.
        UserInfo.Instance.RecommandFriendListDeleteUser(_info.user_uid);
    }


    public void VisitButtonClick()
    {
        if (SomeoneUI.Instance != null && !string.IsNullOrEmpty(_info.user_uid) && !string.IsNullOrEmpty(_info.nickname))
        {
            SomeoneUI.Instance.Send_C2S_Someone_Hero(_info.user_uid, _info.nickname);
        }
    }
}
