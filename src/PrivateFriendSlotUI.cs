/*
 * One row in the friend list for starting a private chat: it shows a friend's name, last
 * connection time and representative hero. Clicking it closes the list and opens the private chat
 * with that friend.
 */
using UnityEngine;

public class PrivateFriendSlotUI : MonoBehaviour {
	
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
	

	private FriendInfo _info;
	
	public UISprite _profileBG;
	public UISprite _heroIcon;
	public UILabel _nickName;
	public UILabel _lastConnectTime;
	public UILabel _privateInviteLabel;
	
	public UISprite[] _gradeStars; 
	public UITable _gradeTable;
	// Use this for initialization
	void Start () {
		_privateInviteLabel.text = InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Choise");
	}
	
	
	
	public void SetInfo(FriendInfo info)
	{
		_info = info;
		_nickName.text = info.nickname;
		_lastConnectTime.text = string.Format(GameUtil.GetTimeString(info.last_connect_time));
		HeroTableData heroTable = HeroTable.GetProperty(info.rep_chr_table_id);
		if(heroTable != null)
		{
			_heroIcon.spriteName = heroTable.IconID;
			
			for(int i = 0; i < _gradeStars.Length; ++i)
			{
				// Shows the first Grade stars, e.g. grade 3 with five stars turns on stars 0 to 2.
				_gradeStars[i].gameObject.SetActive(i < heroTable.Grade);
			}
			
			_gradeTable.Reposition();
		}
	}
	
	public void OnClickPrivateChat()
	{
		PrivateFriendUI.Instance.Hide();
		
		// Uses the info set by SetInfo, which must be called before the click.
		ChattingUI.Instance.OnShowPrivateChat(Info.user_uid, Info.nickname, false);
	}
}
