/*
 * Shows one existing friend with its actions. SetInfo fills the nickname, last-connect time,
 * representative hero icon and stars, and the friendship-point button state. Delete opens a
 * confirmation box that is handed this GameObject and the name Send_C2S_Friend_Delete. Point
 * sending records this slot, or null for send-all, on GameFriendUI.Instance before the packet goes
 * out. Visit goes through SomeoneUI, and the attack button starts a friendly PvP match after a
 * team check.
 */
using System;
using UnityEngine;

public class FriendSlotUI : MonoBehaviour
{
	public FriendInfo Info
	{
		get { return _info; }
		set { _info = value; }
	}

	FriendInfo _info;
	
	public UISprite _profileBG;
	public UISprite _heroIcon;
	public UILabel _nickName;
	public UILabel _lastConnectTime;

    public UIButton _button_SendFriendshipPoint;
    public UILabel _label_SendFriendship;

    public UILabel _staticLabel_FriendVisit;
    public UILabel _staticLabel_FriendDelete;

    public UISprite[] _gradeStars;
    public UITable _gradeTable;

    void Start()
    {
        _staticLabel_FriendVisit.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendVisit");
        _staticLabel_FriendDelete.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendDelete");
        // Finds the attack button label by child path, so renaming Button_Attack or its Label
        // child in the prefab makes this lookup fail.
        transform.FindChild("Button_Attack/Label").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("FightWithFriend");
    }

	public void SetInfo( FriendInfo info )
	{	
		_info = info;
		_nickName.text = info.nickname;
		_lastConnectTime.text = string.Format(GameUtil.GetTimeString(info.last_connect_time));

        HeroTableData heroProperty = HeroTable.GetProperty(info.rep_chr_table_id);
        if (heroProperty != null)
        {
            // An unknown hero id leaves the previous icon and stars in place.
            _heroIcon.spriteName = heroProperty.IconID;
            for (int idx = 0; idx < _gradeStars.Length; ++idx)
            {
                _gradeStars[idx].gameObject.SetActive(idx < heroProperty.Grade);
            }
            _gradeTable.Reposition();
        }

        Debug.Log(info.last_send_friendship_point_time);
        
        // Zero means points can be sent now. Otherwise the value is treated as seconds since the
        // last send and the label shows what remains of a 24-hour (86400 s) cooldown; for example,
        // 3600 gives 82800 s.
        if (info.last_send_friendship_point_time == 0)
        {
            _button_SendFriendshipPoint.isEnabled = true;
            _label_SendFriendship.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_SendFriendship");
        }
        else
        {
            _button_SendFriendshipPoint.isEnabled = false;

            _label_SendFriendship.text = GameUtil.GetTimeString(86400 - info.last_send_friendship_point_time);
        }
	}

	public void DeleteButtonClick()
	{
		string message = string.Empty;
        string okLabelText = string.Empty;

        message = InGameMessageTable.GetPropertyFromLanguage("FriendSlotUI_FriendDelete");
        okLabelText = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");

        // Nothing is shown if either text is missing or the friend has no nickname.
        if (!string.IsNullOrEmpty(message) && !string.IsNullOrEmpty(okLabelText) && _info != null && !string.IsNullOrEmpty(_info.nickname))
        {
            message = string.Format(message, _info.nickname);
            // The localized text is a format string with the nickname at {0}. The name passed
            // matches the public method below, which sends the delete packet.
            MessageBoxUI.Instance.PushMessageBox(message, gameObject, "Send_C2S_Friend_Delete", okLabelText);
        }
	}

	public void Send_C2S_Friend_Delete()
	{
		CPacket msg = new CPacket();

		C2S_DeleteGameFriend inMsg = new C2S_DeleteGameFriend();
		inMsg.user_uid = _info.user_uid;
		
		msg.AddBsonPacket(inMsg, PacketType.Friend_Delete);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}


	/// <summary> 일괄전체 우정포인트 보낼 때 전용 </summary>
	public void FriendPointAddSelf()
	{
		GameFriendUI.Instance.send_user_slot_list.Add( this );
	}


	public void SendFriendshipPointButtonClick(bool isSendAll = false)
	{
		CPacket msg = new CPacket();
		
		C2S_SendFriendshipPoint inMsg = new C2S_SendFriendshipPoint();
		
		// For send-all no uid is set; only the isSendAll flag tells the two packet forms apart.
		if(isSendAll == false)
			inMsg.user_uid = _info.user_uid;
		
		inMsg.isSendAll = isSendAll;

		// Recorded on GameFriendUI before the packet is sent: this slot for a single send, null
		// for send-all.
		GameFriendUI.Instance.send_user_slot = (isSendAll ? null : this);

		msg.AddBsonPacket(inMsg, PacketType.Friend_Send_Point);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}

	public void VisitButtonClick()
	{
		if (SomeoneUI.Instance != null && !string.IsNullOrEmpty(_info.user_uid) && !string.IsNullOrEmpty(_info.nickname))
			SomeoneUI.Instance.Send_C2S_Someone_Hero(_info.user_uid, _info.nickname);
	}

    #region 우정전투

    public void OnAttackClick()
    {
        // If either singleton is missing, the click does nothing.
        if (PvpTeamManager.Instance != null && HeroUIValidation.Instance != null)
        {
            // If the PvP team fails HeroUIValidation's start check, a message box is shown and no
            // request is sent.
            if (HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpTeam) == false)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroPvpTeam_CheckMember"));
                return;
            }

            // The friend flag is set on PvpTeamManager before the start request goes out with the
            // friend's uid.
            PvpTeamManager.Instance.IsFriendPK = true;
            PvpTeamManager.Instance.Send_C2S_PvpTeamStart( _info.user_uid, 0);
        }
    }

    #endregion  //-- 우정전투
}
