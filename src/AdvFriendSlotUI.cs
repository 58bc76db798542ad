/*
 * Fills one row of a companion-choice friend list. SetInfo looks up the hero in HeroTable and
 * HeroBreakTable, then writes the icon, level, coloured name, title and grade stars. It shows the
 * friend-request button only for recommended entries and defers the title-table layout to the end
 * of the frame. The toggle passes the row's uid to AdvFriendListUI.Instance.SetWithFriend, or
 * passes an empty string when the row being unticked is the current companion. The request button
 * sends a friend-request packet and then disables itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class AdvFriendSlotUI : MonoBehaviour
{
    
	public UISprite _heroIcon;
	public UILabel _lable_HeroLevel;
	public UILabel _lable_FriendNickname;
	public UIToggle _withButton;
	public UITable _HeroTitleRoot;
	public UILabel _lable_HeroName;
	public UILabel _label_HeroTitle;
	
	public UITable _gradeTable;
	/// <summary>
	/// One star per possible grade; SetInfo turns on the first Grade of them and hides the rest.
	/// </summary>
	public UISprite[] _gradeStars;
	public UIButton _requestFriendButton;

	public AdvFriendInfo _info;
    /// <summary>
    /// Matched by index to the key list in Localization, so element order in the inspector decides
    /// which text each label gets.
    /// </summary>
    public UILabel[] _staticLabels;

	public void Start()
	{
        Localization();
	}


    public void Localization()
    {
        string[] objectName = 
        {
            "AdvFriendListSlot_RequstFriend",
            "AdvFriendListSlot_PlayWith_Friend",
            "AdvFriendListSlot_PlayWith_Cancle",
        };

        string languageText = string.Empty;
        string errorText = string.Empty;
        // Pairs each label with the key at the same index. A key with no translated text leaves
        // the label's existing text and is appended to errorText instead.
        for (int i = 0; i < _staticLabels.Length; i++)
        {
            if (_staticLabels[i] != null && objectName[i] != null)
            {
                languageText = InGameMessageTable.GetPropertyFromLanguage(objectName[i]);
                if (!string.IsNullOrEmpty(languageText))
                {
                    _staticLabels[i].text = languageText;
                }
                else
                {
                    errorText += string.Format("{0}\n", objectName[i]);
                }
            }
            else
            {
                // A null label slot is skipped and only logged with its index.
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }

        }
    }


	
	public void SetInfo( AdvFriendInfo info )
	{
		_info = info;
        // Both lookups are used below without null checks, so the hero id and break level must
        // exist in their tables.
        HeroTableData heroProperty = HeroTable.GetProperty(_info.hero_table_id);
        HeroBreakData heroBreakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(info.break_level);

		_heroIcon.spriteName = heroProperty.IconID;
		_lable_HeroLevel.text = string.Format("Lv{0}", info.hero_level);
        // Built as colour tag, break name, a dot and the hero name, closed with [-], which ends
        // the NGUI colour span. For example, break name "+3" and name "Aria" give
        // "<colour>+3.Aria[-]".
        _lable_HeroName.text = string.Format("{0}{1}.{2}[-]", HeroGradeColor.GetHeroGradeColor(heroProperty.Colour), heroBreakData.BreakName, heroProperty.name);
		_label_HeroTitle.text = heroProperty.Title;

        // Example: Grade 3 with five star sprites shows indices 0 to 2 and hides 3 and 4.
        // Reposition then lays out only the visible stars.
        for (int idx = 0; idx < _gradeStars.Length; ++idx)
        {
            if (idx < heroProperty.Grade)
            {
                _gradeStars[idx].gameObject.SetActive(true);
            }
            else
            {
                _gradeStars[idx].gameObject.SetActive(false);
            }
        }
        _gradeTable.Reposition();

		_lable_FriendNickname.text = _info.nickname;
		
		// The request button is visible only for entries flagged as recommended.
		_requestFriendButton.gameObject.SetActive(_info.is_recommand);

        // Stopping by name first leaves at most one pending layout when SetInfo runs again within
        // a frame; the string forms of Start and StopCoroutine must use matching names.
        StopCoroutine("WaitReposition");
        StartCoroutine("WaitReposition");
    }

	IEnumerator WaitReposition()
	{
		// Waits until the end of the frame so the title table is laid out after this frame's text
		// changes.
		yield return new WaitForEndOfFrame();

		if(_HeroTitleRoot != null)
		{
			_HeroTitleRoot.Reposition();
		}
	}
	
	public void OnToggleClick()
	{
		// Ticking selects this friend. Unticking clears the companion only if this row's uid is
		// the one currently held by AdvFriendListUI, so unticking another row leaves the choice
		// alone.
		if(_withButton.value)
		{
			AdvFriendListUI.Instance.SetWithFriend(_info.uid);
		}	
		else
		{
			// 이미 동행하고 있다면, U2S_friend_with_off 패킷을 보낸다.
			if(AdvFriendListUI.Instance._friendHeroInfo != null && AdvFriendListUI.Instance._friendHeroInfo.uid.Equals(_info.uid))
				AdvFriendListUI.Instance.SetWithFriend(string.Empty);
		}
	}
	
	public void SetToggle(bool flag)
	{
		_withButton.value = false;
	}

    public void OnRequestFriendButtonClick()
    {
        CPacket msg = new CPacket();

        C2S_FriendRequest inMsg = new C2S_FriendRequest();
        inMsg.friend_request_user_uid = _info.uid;

        msg.AddBsonPacket(inMsg, PacketType.Friend_Request_Other);
        ClientSocket.Instance.SendPacketWaitRequest(msg);

        // Disabled right after sending so the same request is not sent twice from this row;
        // SetInfo does not re-enable it.
        _requestFriendButton.isEnabled = false;
    }
}
