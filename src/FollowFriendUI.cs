/*
 * Runs the tab for finding friends and answering requests. Show activates the panel, asks UserInfo
 * for the recommended list and the pending-request list, and moves both viewports back to their
 * start. The Update...UI methods redraw only while the panel is active. Both redraws reuse a
 * pooled list of slot objects: extra slots are hidden, existing ones are refilled, missing ones
 * are created from a prefab under the list panel, and each slot is placed by index in a vertical
 * column. Search sends the typed nickname to the server.
 */
using System.Collections.Generic;
using UnityEngine;

public class FollowFriendUI : MonoBehaviour
{
	/// <summary>
	/// Static handle set in Awake.
	/// </summary>
	public static FollowFriendUI Instance;

	/// <summary>
	/// Slot pools in display order. Slot i shows entry i of the matching server array; slots beyond
	/// the array length are kept but hidden, ready for reuse.
	/// </summary>
	private List<SearchFriendSlotUI> _searchFriendSlotUIList = new List<SearchFriendSlotUI>();
    private List<AnswerWaitFriendSlotUI> _answerWaitFriendSlotUIList = new List<AnswerWaitFriendSlotUI>();

	public GameObject _serchFriendSlotUIRes;
	public UIPanel _searchFriendListPanel;	// 슬롯들의 부모
	public UIDraggableCamera _serchFriendViewport;	// 스크롤 전용 부모
	public UIInput _input_SearchFriend;

	public GameObject _answerWaitSlotUIRes;
	public UIPanel _answerWaitFriendListPanel;	// 슬롯들의 부모
	public UIDraggableCamera _answerWaitViewport;	// 스크롤 전용 부모

    public UILabel _staticLabel_WaitAnserFriend;
    public UILabel _staticLabel_SearchFriend;
    public UILabel _staticLabel_RecommandFriend;

    void Awake()
    {
        Instance = this;

        _staticLabel_WaitAnserFriend.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_WaitAnserFriend");
        _staticLabel_SearchFriend.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_SearchFriend");
        _staticLabel_RecommandFriend.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_RecommandFriend");
        // The input starts with a localized placeholder as its real value, so searching without
        // typing sends that text as the nickname.
        _input_SearchFriend.value = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendDefaultInput");
    }


	public void UpdateSearchFriendListUI() // 패킷 받았을 때 호출
	{
		// Checks activeSelf, so updates that arrive while this tab is hidden are not drawn. The
		// next Show requests fresh data instead.
		if(gameObject.activeSelf)
			UpdateSearchFriendList();
	}

	private void UpdateSearchFriendList()
	{
		// 서버 데이터 없으면, 모든 슬롯 invisible
		if(UserInfo.Instance.RecommandFriendList.find_friend_list == null)
		{
			for(int idx=0; idx<_searchFriendSlotUIList.Count; ++idx)
				_searchFriendSlotUIList[idx].gameObject.SetActive(false);
			
			return;
		}
		
		// 서버 데이터가 줄겠다면, 줄어든 [데이터 갯수 인덱스] ~ [슬롯 갯수] 까지 슬슬  ActiveFalse
		if(_searchFriendSlotUIList.Count > UserInfo.Instance.RecommandFriendList.find_friend_list.Length)
		{
			for(int idx=UserInfo.Instance.RecommandFriendList.find_friend_list.Length; idx<_searchFriendSlotUIList.Count; ++idx)
				_searchFriendSlotUIList[idx].gameObject.SetActive(false);
		}
		
		for(int idx=0; idx<UserInfo.Instance.RecommandFriendList.find_friend_list.Length; ++idx)
		{
			// 가지고 있는 슬롯 갯수보다, 현재 서버 데이터 개수가 더 많다면, 슬롯 추가
			if(idx < _searchFriendSlotUIList.Count)
			{
				_searchFriendSlotUIList[ idx ].gameObject.SetActive(true);
				_searchFriendSlotUIList[ idx ].SetInfo( UserInfo.Instance.RecommandFriendList.find_friend_list[ idx ] );
			}
			else
			{
				// NGUITools.AddChild creates the prefab as a child of the list panel. The new slot
				// is filled before being appended, so its list index equals idx.
				GameObject slotObject = NGUITools.AddChild(_searchFriendListPanel.gameObject, _serchFriendSlotUIRes);
				if(slotObject)
				{
					SearchFriendSlotUI ui = slotObject.GetComponent<SearchFriendSlotUI>();
					if(ui)
					{
						ui.SetInfo( UserInfo.Instance.RecommandFriendList.find_friend_list[ idx ] );
						_searchFriendSlotUIList.Add( ui );
					}
				}
			}
			
			
			// Rows step down 113 units from y = 261 (29*9): index 0 sits at 261, 1 at 148 and 2 at
			// 35.
			_searchFriendSlotUIList[idx].gameObject.transform.localPosition = 
				new Vector3(0, 29*9-idx*113, 0);
		}
	}

    public void UpdateWaitAnswerFriendListUI()
	{
		if(gameObject.activeSelf)
			UpdateWaitAnswerFriendList();
	}

	private void UpdateWaitAnswerFriendList()
	{
		// With no request list received yet, all request slots are hidden and the FriendUI badge
		// check at the end is skipped.
		if(UserInfo.Instance.FriendRequestList.friend_request_list == null)
		{
			for(int idx=0; idx<_answerWaitFriendSlotUIList.Count; ++idx)
				_answerWaitFriendSlotUIList[idx].gameObject.SetActive(false);

			return;
		}
		
		if(UserInfo.Instance.FriendRequestList.friend_request_list != null)
		{
			if(_answerWaitFriendSlotUIList.Count > UserInfo.Instance.FriendRequestList.friend_request_list.Length)
			{
				for(int idx=UserInfo.Instance.FriendRequestList.friend_request_list.Length; idx<_answerWaitFriendSlotUIList.Count; ++idx)
					_answerWaitFriendSlotUIList[idx].gameObject.SetActive(false);
			}

			for(int idx=0; idx<UserInfo.Instance.FriendRequestList.friend_request_list.Length; ++idx)
			{
				// 가지고 있는 슬롯 갯수보다, 현재 서버 데이터 개수가 더 많다면, 슬롯 추가
				if(idx < _answerWaitFriendSlotUIList.Count)
				{
					_answerWaitFriendSlotUIList[ idx ].gameObject.SetActive(true);
					_answerWaitFriendSlotUIList[ idx ].SetInfo( UserInfo.Instance.FriendRequestList.friend_request_list[ idx ] );
				}
				else
				{
					GameObject slotObject = NGUITools.AddChild(_answerWaitFriendListPanel.gameObject, _answerWaitSlotUIRes);
					if(slotObject)
					{
						AnswerWaitFriendSlotUI ui = slotObject.GetComponent<AnswerWaitFriendSlotUI>();
						if(ui)
						{
							ui.SetInfo(UserInfo.Instance.FriendRequestList.friend_request_list[idx]);
							_answerWaitFriendSlotUIList.Add(ui);
						}
					}
				}

				// Request rows start at y = 140 and step down 113 units: 140, 27, -86.
				_answerWaitFriendSlotUIList[idx].gameObject.transform.localPosition = 
					new Vector3(0, 140-idx*113, 0);
			}
		}

		// Refreshes the request-exists badge on the friend window after each redraw.
		FriendUI.Instance.CheckFriendRequestSign();
	}

	#region Init
	public void Show()
	{
		gameObject.SetActive(true);

        // Both calls only send requests; the lists are drawn later, when UpdateSearchFriendListUI
        // and UpdateWaitAnswerFriendListUI are called.
        UserInfo.Instance.Send_C2S_RecommandFriendList();
		UserInfo.Instance.Send_C2S_FriendRequestList();
			
		// 친구 ui 노출 떄마다 리스트를 맨 앞쪽으로 땡긴다.
		_serchFriendViewport.transform.localPosition = new Vector3(-5000, 0, 0);	_serchFriendViewport.Scroll(0.01f);
		_answerWaitViewport.transform.localPosition = new Vector3(-7000, 0, 0);		_answerWaitViewport.Scroll(0.01f);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	#endregion
		

	public void Send_C2S_SearchFriend()
	{
		CPacket msg = new CPacket();
		
		C2S_FriendFind inMsg = new C2S_FriendFind();
		// Sends the input's current text as it stands, with no empty or trimming check here.
		inMsg.nickname = _input_SearchFriend.value;
		
		msg.AddBsonPacket(inMsg, PacketType.Friend_Find);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}

    public void RecommandFriendButtonClick()
    {
        // Only re-requests the recommended list; the search slots change when
        // UpdateSearchFriendListUI is next called.
        UserInfo.Instance.Send_C2S_RecommandFriendList();
    }
}
