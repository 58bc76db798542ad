/*
 * Lists friends using a growing pool of slot objects that are reused across refreshes. Show
 * activates the panel and sends a friend list request through UserInfo. UpdateSearchFriendList
 * rebuilds the visible slots from the friend list stored on UserInfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PrivateFriendUI : MonoBehaviour
{
	public static PrivateFriendUI	Instance;

	public GameObject	_friendSlotUIRes;
	public UIPanel		_friendListPanel;
	
	private List<PrivateFriendSlotUI>	_privateFriendSlotListUI = new List<PrivateFriendSlotUI>();

	public UIDraggableCamera _gameFriendViewport;

	private int sendFriendPointCount = 0;

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
		UserInfo.Instance.Send_C2S_FriendList();
		_gameFriendViewport.gameObject.transform.localPosition = new Vector3(5998, -10113, 0);
		_gameFriendViewport.Scroll(0.01f);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);	
	}

	public void UpdateSearchFriendList()
	{
		// Hides pooled slots past the current friend count, so five slots and three friends hides
		// slots 3 and 4.
		if(_privateFriendSlotListUI.Count > UserInfo.Instance.FriendList.friend_list.Length)
		{
			for(int i = UserInfo.Instance.FriendList.friend_list.Length; i < _privateFriendSlotListUI.Count ; i++)
			{
				_privateFriendSlotListUI[i].gameObject.SetActive(false);
			}
		}

		for(int i = 0; i < UserInfo.Instance.FriendList.friend_list.Length ; i++)
		{
			if(i < _privateFriendSlotListUI.Count)
			{
				_privateFriendSlotListUI[i].gameObject.SetActive(true);
				_privateFriendSlotListUI[i].SetInfo(UserInfo.Instance.FriendList.friend_list[i]);
			}
			else
			{
				// A slot is instantiated only when the list outgrows the pool, and pooled only if
				// it has PrivateFriendSlotUI.
				GameObject _gameObj = NGUITools.AddChild(_friendListPanel.gameObject, _friendSlotUIRes);
				if(_gameObj)
				{
					PrivateFriendSlotUI _script = _gameObj.GetComponent<PrivateFriendSlotUI>();
					if(_script)
					{
						_script.SetInfo(UserInfo.Instance.FriendList.friend_list[i]);
						_privateFriendSlotListUI.Add(_script);
					}
				}
			}

			// Stacks slots 113 units apart from y 137, so index 2 sits at -89.
			_privateFriendSlotListUI[i].gameObject.transform.localPosition = new Vector3(0, 137 - (i * 113), 0);
		}
	}
}
