/*
 * Shows one incoming friend request. SetInfo fills the nickname and last-connect time, and, when
 * the representative hero is found in HeroTable, its icon and grade stars. The accept and reject
 * buttons both go through SendFriendRequestAnswer, which sends the answer packet and then removes
 * the requester from the local list through UserInfo. The visit button asks SomeoneUI to load the
 * requester's heroes.
 */
using UnityEngine;

public class AnswerWaitFriendSlotUI : MonoBehaviour
{
	FriendInfo _info;
	
	public UISprite _profileBG;
	public UISprite _heroIcon;
	public UILabel _nickName;
	public UILabel _lastConnectTime;
    public UILabel _staticlabel_Friend_Request_Answer_Accept_Send;
    public UILabel _staticlabel_Friend_Request_Answer_Rejected_Send;
    public UILabel _staticLabel_FriendVisit;

    public UISprite[] _gradeStars;
    public UITable _gradeTable;

	// Use this for initialization
	void Start ()
    {
        _staticlabel_Friend_Request_Answer_Accept_Send.text = InGameMessageTable.GetPropertyFromLanguage("_staticlabel_Friend_Request_Answer_Accept_Send");
        _staticlabel_Friend_Request_Answer_Rejected_Send.text = InGameMessageTable.GetPropertyFromLanguage("_staticlabel_Friend_Request_Answer_Rejected_Send");
        _staticLabel_FriendVisit.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendVisit");
	}
	
	public void SetInfo( FriendInfo info )
	{	
		_info = info;
		_nickName.text = info.nickname;
        // The localized _lastConnectTime text is a format string whose {0} receives the time
        // string from GameUtil.GetTimeString.
        _lastConnectTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_lastConnectTime"), GameUtil.GetTimeString(info.last_connect_time));

        HeroTableData heroProperty = HeroTable.GetProperty(info.rep_chr_table_id);
        // An unknown hero id leaves the icon and stars as they were. This matters because
        // FollowFriendUI reuses slots for different requests.
        if (heroProperty != null)
        {
            _heroIcon.spriteName = heroProperty.IconID;
            for (int idx = 0; idx < _gradeStars.Length; ++idx)
            {
                _gradeStars[idx].gameObject.SetActive(idx < heroProperty.Grade);
            }
            _gradeTable.Reposition();
        }
	}


	public void SendFriendRequestAcceptButtonClick()
	{
		SendFriendRequestAnswer( true );
	}


	public void SendFriendRequestRejectedButtonClick()
	{
		SendFriendRequestAnswer( false );
	}

	public void VisitButtonClick()
	{
		// Does nothing when SomeoneUI is absent or the request lacks a uid or nickname.
		if (SomeoneUI.Instance != null && !string.IsNullOrEmpty(_info.user_uid) && !string.IsNullOrEmpty(_info.nickname))
			SomeoneUI.Instance.Send_C2S_Someone_Hero(_info.user_uid, _info.nickname);
	}


	/// <summary>
	/// True accepts and false rejects; the packet carries the requester's uid taken from the info
	/// given to SetInfo.
	/// </summary>
	public void SendFriendRequestAnswer(bool answer)
	{
		CPacket msg = new CPacket();

		C2S_FriendRequestAnswer inMsg = new C2S_FriendRequestAnswer();
		inMsg.request_user_uid = _info.user_uid;
		inMsg.answer           = answer;

		msg.AddBsonPacket(inMsg, PacketType.Friend_Request_Answer);
		ClientSocket.Instance.SendPacketWaitRequest(msg);

		// 즉시 ui상에서 slot을 지운다 (여러번 보내지는 것 방지)
		UserInfo.Instance.RequestFriendListDeleteUser( _info.user_uid );
	}
}
