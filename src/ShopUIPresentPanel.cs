/*
 * Friend list panel for sending a present. Show activates the panel and asks the server for the
 * friend list. UpdateFriendList lays out one ShopUIPresentSlot per entry in
 * UserInfo.Instance.FriendList. Slots are pooled in _friendList and reused across calls rather
 * than destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopUIPresentPanel : MonoBehaviour
{
    public static ShopUIPresentPanel Instance;
    public GameObject _slotUI;
    public GameObject _friendListPanel;
    public UIDraggableCamera _dragCamera;

    public UIInput _inputField;

    List<ShopUIPresentSlot> _friendList = new List<ShopUIPresentSlot>();

    void Awake()
    {
        if (Instance)
        {
            UnityEngine.Object.Destroy(this.gameObject);
            return;
        }

        Instance = this;
    }

    void OnEnable() { }

    public void Show()
    {
        this.gameObject.SetActive(true);

        UserInfo.Instance.Send_C2S_FriendList();
    }

    public void Hide()
    {
        if (this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(false);
        }
    }

    public void UpdateFriendList()
    {
        // Pooled slots beyond the current friend count are hidden; for example, five slots and
        // three friends hide slots 3 and 4.
        if (_friendList.Count > UserInfo.Instance.FriendList.friend_list.Length)
        {
            for (int i = UserInfo.Instance.FriendList.friend_list.Length; i < _friendList.Count; i++)
            {
                _friendList[i].gameObject.SetActive(false);
            }
        }

        // Existing slots are reactivated and refilled. Once the pool runs out, new slots are
        // cloned from _slotUI under _friendListPanel and added to the pool.
        for (int i = 0; i < UserInfo.Instance.FriendList.friend_list.Length; i++)
        {
            if (i < _friendList.Count)
            {
                _friendList[i].gameObject.SetActive(true);
                _friendList[i].SetInfo(UserInfo.Instance.FriendList.friend_list[i], _dragCamera);
            }
            else
            {
                GameObject go = NGUITools.AddChild(_friendListPanel.gameObject, _slotUI);
                if (go)
                {
                    ShopUIPresentSlot slot = go.GetComponent<ShopUIPresentSlot>();
                    if (slot)
                    {
                        slot.SetInfo(UserInfo.Instance.FriendList.friend_list[i], _dragCamera);
                        _friendList.Add(slot);
                    }
                }
            }
        }

        // The table is repositioned after the slot set changes, so its layout follows the slots
        // now shown.
        this.GetComponentInChildren<UITable>().Reposition();

    }
}
