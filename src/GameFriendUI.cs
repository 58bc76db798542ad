/*
 * Shows the player's game-friend list as pooled NGUI slots and handles the server's replies to
 * friendship-point sends and friend deletions. Show activates the panel and asks UserInfo for the
 * list. UpdateSearchFriendList lays out one slot per entry of
 * UserInfo.Instance.FriendList.friend_list, reusing existing slots and instantiating
 * _friendSlotUIRes only when more are needed. The handlers bound in Awake show the result and
 * either mark the pending slot as sent or fetch the list again. The sort buttons reorder
 * UserInfo's data and redraw the slots at once.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameFriendUI : MonoBehaviour 
{
    /// <summary>
    /// Singleton reference assigned in Awake; the last GameFriendUI to wake replaces any earlier
    /// one.
    /// </summary>
    public static GameFriendUI Instance;


    public GameObject _friendSlotUIRes;

    public UIPanel _friendListPanel;
    public UIDraggableCamera _gameFriendViewport;

    public UILabel _label_Friend_Count;
    public UILabel _staticLabel_FriendInfo;

    public UILabel _staticLabel_SortName;
    public UILabel _staticLabel_SortConnectTime;
    public UILabel _staticLabel_SendAllPoint;
    public UIButton button_sendAllPoint;

    /// <summary>
    /// Number of friends SendAllFriendPoint found with a zero last_send_friendship_point_time; a
    /// batch send starts only when it is above zero.
    /// </summary>
    private int sendFriendPointCount;

    /// <summary>
    /// Slot whose point send is awaiting a reply; Show clears it, and the success handler either
    /// updates it or, when it is null, fetches the whole list again.
    /// </summary>
    public FriendSlotUI send_user_slot;

    /// <summary>
    /// Pool of instantiated slots, indexed to match friend_list; surplus slots are deactivated
    /// rather than destroyed.
    /// </summary>
    private List<FriendSlotUI> _friendSlotListUI = new List<FriendSlotUI>();

    /// <summary>
    /// Slots queued for a batch point send; SendAllFriendPoint clears it and starts the send from
    /// its first entry.
    /// </summary>
    public List<FriendSlotUI> send_user_slot_list = new List<FriendSlotUI>();

    void Awake()
    {
        Instance = this;
        
        // Both handlers are bound by packet type, so the send-point and delete results reach this
        // panel.
        PacketManager.Instance.AddPacket(PacketType.Friend_Send_Point, Recv_S2C_SendFriendshipPoint);
        PacketManager.Instance.AddPacket(PacketType.Friend_Delete, Recv_S2C_DeleteGameFriend);
    }

	// Use this for initialization
	void Start () 
    {
        // The count reads 0 until the list is drawn; the cap is the Note field of the
        // MaxGameFriend row in the global table.
        _label_Friend_Count.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_Friend_Count"), 0, Table<GlobalTableData>.GetProperty("MaxGameFriend").Note);
        _staticLabel_FriendInfo.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendInfo");

        _staticLabel_SortName.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_SortName");
        _staticLabel_SortConnectTime.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_SortConnectTime");
        _staticLabel_SendAllPoint.text = InGameMessageTable.GetPropertyFromLanguage("GiveAllFirends");
    }

    public void Show()
    {
        // With no pending slot, a later send-point success fetches the whole list instead of
        // updating one slot.
        send_user_slot = null;

        gameObject.SetActive(true);
        
        UserInfo.Instance.Send_C2S_FriendList();

        // Each opening puts the viewport camera back at a fixed start position before nudging it
        // with a small scroll.
        _gameFriendViewport.transform.localPosition = new Vector3(2000, -10000, 0);
        _gameFriendViewport.Scroll(0.01f);
          
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateSearchFriendList()
    {
        // Slots past the list length are hidden, e.g. 8 pooled slots and 5 friends leave slots 5
        // to 7 inactive.
        if (_friendSlotListUI.Count > UserInfo.Instance.FriendList.friend_list.Length)
        {
            for(int i=UserInfo.Instance.FriendList.friend_list.Length; i< _friendSlotListUI.Count; i++)
                _friendSlotListUI[i].gameObject.SetActive(false);
        }
        for (int j = 0; j < UserInfo.Instance.FriendList.friend_list.Length; j++)
        {
            // Existing slots are reused; a new one is instantiated under the list panel only when
            // j reaches the pool size.
            if (j < _friendSlotListUI.Count)
            {
                _friendSlotListUI[j].gameObject.SetActive(true);
                _friendSlotListUI[j].SetInfo(UserInfo.Instance.FriendList.friend_list[j]);
               
            }
            else
            {
                GameObject NewFriendSlot = NGUITools.AddChild(_friendListPanel.gameObject, _friendSlotUIRes);
                if (NewFriendSlot)
                {
                    FriendSlotUI NewFriendSlotComponent = NewFriendSlot.GetComponent<FriendSlotUI>();
                    if (NewFriendSlotComponent)
                    {
                        NewFriendSlotComponent.SetInfo(UserInfo.Instance.FriendList.friend_list[j]);
                        _friendSlotListUI.Add(NewFriendSlotComponent);
                    }
                }
            }

            // Slots stack downward 113 units apart from y 137: index 0 at 137, index 1 at 24,
            // index 2 at -89.
            _friendSlotListUI[j].gameObject.transform.localPosition = new Vector3(0, 137-j*113, 0);
            
        }

        _label_Friend_Count.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_Friend_Count"), UserInfo.Instance.FriendList.friend_list.Length, Table<GlobalTableData>.GetProperty("MaxGameFriend").Note);
    }


    /// <summary>
    /// Each visible friend whose last_send_friendship_point_time is zero is counted and gets
    /// FriendPointAddSelf; if the batch list then holds any slot, the send starts from its first
    /// entry with the flag set to true.
    /// </summary>
    public void SendAllFriendPoint()
    {

        sendFriendPointCount = 0 ;
        send_user_slot_list.Clear();
        for (int i = 0; i < UserInfo.Instance.FriendList.friend_list.Length; i++)
        {
            // Hidden pooled slots are skipped, so only drawn friends can be sent points.
            if (_friendSlotListUI[i] != null && _friendSlotListUI[i].gameObject.activeInHierarchy)
            {
                // Zero means no point was sent yet; the success handler writes 1 to mark a send.
                if (_friendSlotListUI[i].Info.last_send_friendship_point_time == 0)
                {
                    sendFriendPointCount++;
                    _friendSlotListUI[i].FriendPointAddSelf();
                }
            }
        }

        if (send_user_slot_list != null && send_user_slot_list.Count > 0 && sendFriendPointCount > 0)
        {
            send_user_slot_list[0].SendFriendshipPointButtonClick(true);

        }

    }

    /// <summary>
    /// Hides the connecting overlay, then reports the result; results other than success and wait
    /// time show no message.
    /// </summary>
    void Recv_S2C_SendFriendshipPoint(CPacket packet)
    {
        ConnectUI.Instance.Hide();
        S2C_SendFriendshipPoint packetData = packet.GetBsonPacket<S2C_SendFriendshipPoint>();
        switch ((SendFriendshipPointResult)packetData.result)
        {
            case SendFriendshipPointResult.kSuccess:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SendFriendshipPointResult.kSuccess"));
                if (send_user_slot != null)
                {
                    // Any nonzero value makes the slot fail SendAllFriendPoint's zero check;
                    // SetInfo redraws the slot from the updated info.
                    send_user_slot.Info.last_send_friendship_point_time = 1;
                    send_user_slot.SetInfo(send_user_slot.Info);
                   

                }

                if (send_user_slot == null)
                {
                    // With no single slot pending, the list is fetched again to pick up the new
                    // send times.
                    UserInfo.Instance.Send_C2S_FriendList();
                }

                break;

            case SendFriendshipPointResult.kWaitTime:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SendFriendshipPointResult.kWaitTime"));
                break;
        }
    }

    void Recv_S2C_DeleteGameFriend(CPacket packet)
    {
        ConnectUI.Instance.Hide();
        S2C_DeleteGameFriend packetData = packet.GetBsonPacket<S2C_DeleteGameFriend>();
        switch ((DeleteGameFriendResult)packetData.result)
        {
            case DeleteGameFriendResult.kSuccess:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("DeleteGameFriendResult.kSuccess"));
                // The list is fetched again so the removed friend drops out.
                UserInfo.Instance.Send_C2S_FriendList();

                break;

            case DeleteGameFriendResult.kInvalidError:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("DeleteGameFriendResult.kInvalidError"));
                break;
        }
    }

    public void SortNameButtonClick()
    {
        // Sorting changes the order of UserInfo's array; the redraw then maps each slot to the new
        // order.
        UserInfo.Instance.FriendListSortName();
        UpdateSearchFriendList();
    }
    public void SortConnectTimeButtonClick()
    {
        UserInfo.Instance.FriendListSortConnectTime();
        UpdateSearchFriendList();
    }


}
