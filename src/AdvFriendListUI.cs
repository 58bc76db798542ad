/*
 * Shows a scrolling list of friends that the player can pick from before an adventure starts.
 * Awake registers Recv_S2C_AdvFriendList for the friend-list packet and hides the panel. Show
 * clears the old slots and sends the request. The reply turns the panel on and builds at most five
 * slot widgets. Update then recycles slots while the draggable camera moves, so only a window of
 * the server's list exists at once. SetWithFriend records the chosen friend, and the start button
 * picks which adventure flow to run before Hide closes the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AdvFriendListUI : MonoBehaviour
{
	private const int MAXSLOT = 10;
	
	public 		static	AdvFriendListUI	Instance;
	/// <summary>
	/// Uid of the chosen friend; empty means none is chosen.
	/// </summary>
	private		string	_withFriendUID = string.Empty;
	public	string	WithFriendUID		{get{return _withFriendUID; }}
	
	public UIDraggableCamera 	_friendDraggableCamera;
	/// <summary>
	/// Count of friends in the last server reply; the scroll branches of Update compare against it.
	/// </summary>
	private int         		_friendListSize;
	/// <summary>
	/// Index into the reply's friends array of the first slot that exists, which is the top of the
	/// window.
	/// </summary>
	private int					_friendCurStartSlot;
	
	private const  int			MAX_SLOT_SHOW = 3;
	private const  int			slotHeight = 125;
	/// <summary>
	/// Local y of the first slot; slot n sits at 150 - n * 125, so slot 2 is at -100.
	/// </summary>
	private        int			_friendStartY = 150;
	/// <summary>
	/// One past the index of the last slot that exists; the reply handler resets it to 0.
	/// </summary>
	private        int			_friendCurLastSlot = 5;
		
	public  GameObject			_friendListObj;
	public  GameObject 			_advFriendSlotUIRes;	
	/// <summary>
	/// Last reply; Update reads it to fill recycled slots, so it must be set before any scrolling.
	/// </summary>
	private S2C_AdvFriendList	_s2c_advfriendList;
	
		
	private List<AdvFriendSlotUI> _friendList = new List<AdvFriendSlotUI>();
	
	public UILabel 	_staticLabel_FriendList;
	public UILabel 	_staticLabel_GradeSort;
	public UILabel 	_staticLabel_LevelSort;
	public UILabel 	_staticLabel_Cancel;
	public UILabel 	_staticLabel_AdvStart;
	public UILabel 	_staticLabel_NoFoundFriend;
		
	public	int				_advQuestIdx;
	public AdvFriendInfo	_friendHeroInfo;

	void Awake()
	{
		Instance = this;

		// Registered before Hide deactivates the object, so the reply still arrives and can
		// reactivate the panel.
		PacketManager.Instance.AddPacket(PacketType.Adv_FriendList, new EventHandler(Recv_S2C_AdvFriendList));
		
		Hide();
	}
	void Start()
	{
		Localization ();
	}
	/// <summary>
	/// Each label is overwritten only when the table returns text and the label is assigned;
	/// otherwise it keeps its editor text.
	/// </summary>
	void Localization()
	{
		string localString = string.Empty;
		localString = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendList");
		if(false == string.IsNullOrEmpty(localString) && null != _staticLabel_FriendList)
		{
			_staticLabel_FriendList.text = localString;
		}
		localString = InGameMessageTable.GetPropertyFromLanguage("OrderByGrade");
		if(false == string.IsNullOrEmpty(localString) && null != _staticLabel_GradeSort)
		{
			_staticLabel_GradeSort.text = localString;
		}
		localString = InGameMessageTable.GetPropertyFromLanguage("OrderByLevel");
		if(false == string.IsNullOrEmpty(localString) && null != _staticLabel_LevelSort)
		{
			_staticLabel_LevelSort.text = localString;
		}
		localString = InGameMessageTable.GetPropertyFromLanguage("Cancel");
		if(false == string.IsNullOrEmpty(localString) && null != _staticLabel_Cancel)
		{
			_staticLabel_Cancel.text = localString;
		}
		localString = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_AdvStart");
		if(false == string.IsNullOrEmpty(localString) && null != _staticLabel_AdvStart)
		{
			_staticLabel_AdvStart.text = localString;
		}
		localString = InGameMessageTable.GetPropertyFromLanguage("AdvFriednListUI_NotFoundFriend");
		if(false == string.IsNullOrEmpty(localString) && null != _staticLabel_NoFoundFriend)
		{
			_staticLabel_NoFoundFriend.text = localString;
		}
	}
	void Update()
	{	
		// Scroll-down branch; it runs only while friends remain below the window.
		if(_friendCurLastSlot < _friendListSize)
		{
			// Once the camera has gone a full slot height below 0, it moves back up one slot and
			// the window shifts down one friend, so the view looks unchanged. Example: y = -130
			// becomes -5, the top slot is destroyed, friend 5 is appended, and the window becomes
			// 1..6.
			if (this._friendDraggableCamera.transform.localPosition.y <= (0-slotHeight))
        	{
				this._friendDraggableCamera.transform.localPosition = new Vector3(2000f, this._friendDraggableCamera.transform.localPosition.y + slotHeight, 0f);
				Destroy(_friendList[0].gameObject);
					
				_friendList.RemoveAt(0);
				_friendCurStartSlot++;
							
				GameObject friendSlotObject = NGUITools.AddChild(_friendListObj, _advFriendSlotUIRes);
        		AdvFriendSlotUI friendSlot = friendSlotObject.GetComponent<AdvFriendSlotUI>();
				friendSlot.SetInfo(_s2c_advfriendList.friends[_friendCurLastSlot]);
				_friendList.Add(friendSlot);
							
				_friendCurLastSlot++;
					
				// Re-lays out every slot from the top, because removing the first slot shifted all
				// list indices.
				for(int num= 0; num < _friendList.Count; num++)
					_friendList[num].transform.localPosition = new Vector3(0, _friendStartY + (num * (0 - slotHeight)), 0);
					
			}
		}
		
		// Scroll-up branch; it runs only after slots have been dropped from the top.
		if(_friendCurStartSlot > 0)
        {	
			// Mirror of the branch above: at y >= 125 the camera moves down one slot, the bottom
			// slot is dropped, and the friend just before the window is inserted at the front.
			if (this._friendDraggableCamera.transform.localPosition.y >= slotHeight)
			{
				this._friendDraggableCamera.transform.localPosition = new Vector3(2000f, this._friendDraggableCamera.transform.localPosition.y - slotHeight, 0f);
				Destroy(_friendList[_friendList.Count-1].gameObject);
		
				_friendList.RemoveAt(_friendList.Count-1);
					
				_friendCurLastSlot--;
				_friendCurStartSlot--;
					
					
				GameObject friendSlotObject = NGUITools.AddChild(_friendListObj, _advFriendSlotUIRes);
        		AdvFriendSlotUI friendSlot = friendSlotObject.GetComponent<AdvFriendSlotUI>();
				friendSlot.SetInfo(_s2c_advfriendList.friends[_friendCurStartSlot]);
				
				_friendList.Insert(0, friendSlot);
					
				for(int num= 0; num < _friendList.Count; num++)
					_friendList[num].transform.localPosition = new Vector3(0, _friendStartY + (num * (0 - slotHeight)), 0);
					
			}
		}
	}
	
	void 	OnEnable()
	{
		// 2014.02.27 教學會影響流程
		if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kAdvFriendListUI,this.gameObject);
			return;
		}
	}
	
	public void Show(int advIdx)
	{
		// Clears the selection and destroys old slot objects so the reply builds a fresh list.
		_withFriendUID = string.Empty;
		_friendHeroInfo = null;
		_advQuestIdx = advIdx;

		for (int i = 0; i < _friendList.Count; i++)
		{	
			Destroy(_friendList[i].gameObject);
		}		
		_friendList.Clear();
		
		
		// Connecting overlay; the reply handler hides it.
		ConnectUI.Instance.Show();
	
		CPacket packet = new CPacket();
		C2S_AdvFriendList packetData = new C2S_AdvFriendList();

		// 2014.02.27 召喚教學
		if (TutorialUI.Instance != null && TutorialUI.Instance.IsPlayContinue && TutorialUI.Instance.IsTutorial())
		{
			// Flags the request as a tutorial one only when the active scenario equals the note of
			// the "AdvFriendTutorialStep" global property.
			packetData.IsTutorial = (TutorialUI.Instance._activeTutorialData.Scenario == Table<GlobalTableData>.GetProperty("AdvFriendTutorialStep").Note);
		}

		
		packet.AddBsonPacket(packetData, PacketType.Adv_FriendList);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	public void Hide()
	{
		// When the quest panel is open, closing this panel reopens the result panel. If the
		// next-adventure button was pressed, the quest id is stepped back by one before the flag
		// is cleared.
		if (AdvQuestUI.Instance != null && AdvQuestUI.Instance.gameObject.activeInHierarchy)
		{
			AdvQuestResultUI.Instance.gameObject.SetActive(true);

			if (AdvQuestUI.Instance.bNextAdventurePlayClick)
				QuestManager.Instance.CurCurQuestID--;
			
			AdvQuestUI.Instance.bNextAdventurePlayClick = false;
		}
		
		base.gameObject.SetActive(false);
	}
	
	private void Recv_S2C_AdvFriendList(CPacket packet)
	{
		this.gameObject.SetActive(true);
		
		ConnectUI.Instance.Hide();
		_s2c_advfriendList		= packet.GetBsonPacket<S2C_AdvFriendList>();
		
		
		// Resets the window to the start of the new list.
		_friendListSize 		= _s2c_advfriendList.friends.Length;
		_friendCurStartSlot		= 0;
		_friendCurLastSlot 		= 0;
		
		// Builds 3 + 2 = 5 slots, capped at the list size; for example, 2 friends give 2 slots.
		int showsize = MAX_SLOT_SHOW+2;
		if(showsize > _friendListSize)
			showsize = _friendListSize;
		
		SetWithFriend(string.Empty);
		
		for(int num=0; num < showsize; num++)
		{
			GameObject friendSlotObject = NGUITools.AddChild(_friendListObj, _advFriendSlotUIRes);
       		AdvFriendSlotUI friendSlot = friendSlotObject.GetComponent<AdvFriendSlotUI>();			
			friendSlot.SetInfo(_s2c_advfriendList.friends[num]);
			_friendList.Add(friendSlot);
			
			_friendCurLastSlot++;
		}
		
		
		int ySetting = 0;
		
		// With three friends or fewer, the camera's vertical drag scale is zeroed so the list
		// cannot scroll, and the rows use a spacing of 120. With more, the spacing matches
		// slotHeight, which Update relies on.
		if(_friendListSize <= MAX_SLOT_SHOW)
		{
			this._friendDraggableCamera.scale.y = 0;
			ySetting = 120;
		}
		else
		{
			this._friendDraggableCamera.scale.y = 1;
			ySetting = slotHeight;
		}
			
		
		
		for(int num= 0; num < _friendList.Count; num++)
			_friendList[num].transform.localPosition = new Vector3(0, _friendStartY + (num * (0-ySetting)), 0);
		
		
		// The not-found label is shown only when the reply produced no slots.
		if(null != _staticLabel_NoFoundFriend)
		{
			if(null != _friendList && 0 < _friendList.Count)
			{
				if(true == this._staticLabel_NoFoundFriend.gameObject.activeSelf)
				{
					_staticLabel_NoFoundFriend.gameObject.SetActive(false);
				}
			}
			else
			{
				if(false == this._staticLabel_NoFoundFriend.gameObject.activeSelf)
				{
					_staticLabel_NoFoundFriend.gameObject.SetActive(true);
				}				
			}
		}
		
	}

	public void	SetWithFriend(string uid)
	{
		// Untoggles the slot of the previous choice, if it still exists. Only the first match is
		// changed.
		for(int num = 0; num < _friendList.Count; num++)
		{
			if(_friendList[num]._info.uid.Equals(this._withFriendUID))
			{
				_friendList[num].SetToggle(false);
				break;
			}
		}		
		
		_withFriendUID = uid;
		_friendHeroInfo = null;
		// Looks up info only among slots that exist; if the friend has scrolled out of the window,
		// _friendHeroInfo stays null.
		if(false == string.IsNullOrEmpty(_withFriendUID))
		{
			for(int num = 0; num < _friendList.Count; num++)
			{
				if(_friendList[num]._info.uid.Equals(this._withFriendUID))
				{
					_friendHeroInfo = _friendList[num]._info;
					break;
				}
			}		
		}
	}
	public void 	OnAdvStartButtonClick()
	{
		// AdventureStart is private, so when the bag check fails the message box reaches it only
		// through this object and the method's name.
		if(false == QuestManager.Instance.EnoughItemCntInBag(1, 1))
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Adventure_InventoryMaxTip"), gameObject, "AdventureStart", InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamUI_Ok"));
		}
		else
			AdventureStart();
	}

	private void 	AdventureStart()
	{	
		// Chooses the flow by which panel is active: a stage adventure first, then a quest replay,
		// and otherwise a guild trial start.
		if(HeroUIStateAdv.Instance._uiAdv.activeInHierarchy)
		{
			QuestStagePanel.Instance.StartAdventure();
		}
		else if (AdvQuestUI.Instance.gameObject.activeInHierarchy)
		{
			// 2014.01.20 新增接口
			AdvQuestUI.Instance.ReplaySameScenceBut();
		}
		else
		{
			HeroUIStateGuildTrial.Instance.Send_C2S_Guild_Trial_Start();	
		}
		
		// The flag is cleared before Hide, so Hide does not step the quest id back on a real
		// start.
		AdvQuestUI.Instance.bNextAdventurePlayClick = false;
		this.Hide();
	}
}
