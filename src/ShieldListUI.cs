/*
 * Shows the chat shield list in pages of up to 50 slots, two per row, and pages through it as the
 * viewport camera scrolls past set heights. Show activates the panel and requests the list.
 * UpdateSearchShieldList fills pooled slots from shield_list starting at _currentStartIndex.
 * Update watches the camera's y: above -9900 it steps back a page, and below -12500 it steps
 * forward while entries remain. Each page step requests the list again and blocks further paging
 * until the redraw clears _isWaitList. A successful removal reply also requests the list again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShieldListUI : MonoBehaviour
{
    public static ShieldListUI Instance;

    public UILabel _shieldLabel;

    public GameObject _shieldSlotUIRes;
    public UIPanel _ShieldListPanel;
    public UIDraggableCamera _shieldListViewport;

    /// <summary>
    /// Index in shield_list of the first entry shown; it moves in steps of _maxIndex.
    /// </summary>
    private int _currentStartIndex;
    /// <summary>
    /// Page size: at most this many slots are shown at once.
    /// </summary>
    private int _maxIndex = 50;
    /// <summary>
    /// Set when a page step has requested the list; Update ignores the camera until
    /// UpdateSearchShieldList clears it.
    /// </summary>
    private bool _isWaitList = false;
    /// <summary>
    /// Latches that keep a held scroll from paging again and again: each is cleared only when the
    /// camera leaves its zone.
    /// </summary>
    private bool _isUpRelease = false;
    private bool _isDownRelease = false;

    private List<ShieldListSlotUI> _shieldSlotListUI = new List<ShieldListSlotUI>();

	// Use this for initialization
	void Awake () 
    {
        Instance = this;
        _currentStartIndex = 0;
        PacketManager.Instance.AddPacket(PacketType.Chat_Shield_Remove, Recv_S2C_Chat_Shield_Remove);

	}

    void Start()
    {
        _shieldLabel.text = InGameMessageTable.GetPropertyFromLanguage("AlreadyShieldPlayer");
    }

    void Update()
    {
        if (!_isWaitList)
        {
        if (_shieldListViewport.gameObject.transform.localPosition.y > -9900)
        {
            if (!_isUpRelease)
            {
                // Steps back only when not already on the first page, e.g. a start of 100 moves to
                // 50.
                if (_currentStartIndex >= _maxIndex)
                {
                    _isWaitList = true;
                    _isUpRelease = true;
                    UserInfo.Instance.Send_C2S_ShieldList();
                    _currentStartIndex = _currentStartIndex - _maxIndex;
                }
            }
        }
        else if (_shieldListViewport.gameObject.transform.localPosition.y <= -9900)
        {
            _isUpRelease = false;
        }
        // Below y -12500 counts as bottom; the next page is requested only when entries remain
        // beyond the current page.
        if (_shieldListViewport.gameObject.transform.localPosition.y < -12500)
        {
            if (!_isDownRelease)
            {
                if (UserInfo.Instance.ShieldList.shield_list != null && _currentStartIndex + _maxIndex < UserInfo.Instance.ShieldList.shield_list.Length)
                {
                    _isWaitList = true;
                    _isDownRelease = true;
                    UserInfo.Instance.Send_C2S_ShieldList();
                    // E.g. with 120 entries a start of 0 moves to 50 since 50 < 120, then to 100
                    // since 100 < 120, and stops there because 150 is not below 120.
                    _currentStartIndex = _currentStartIndex + _maxIndex;
                }
            }
        }
        else if (_shieldListViewport.gameObject.transform.localPosition.y >= -12500)
        {
            _isDownRelease = false;
        }
        }

        
    }

    public void Show()
    {
        gameObject.SetActive(true);

        UserInfo.Instance.Send_C2S_ShieldList();

        // Show does not reset _currentStartIndex, so reopening shows the page last reached.
        _shieldListViewport.transform.localPosition = new Vector3(4324, -10018, 0);
        _shieldListViewport.Scroll(0.01f);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateSearchShieldList()
    {
        if (UserInfo.Instance.ShieldList.shield_list == null)
            return;
        // An emptied list hides every slot and returns before the page math.
        if (UserInfo.Instance.ShieldList.shield_list.Length == 0 && _shieldSlotListUI.Count > 0)
        {
            for (int i = 0; i < _shieldSlotListUI.Count; i++)
                _shieldSlotListUI[i].gameObject.SetActive(false);

            return;
        }

        int iShieldCount = 0;
        // Slots for this page are the remaining entries capped at _maxIndex, e.g. 120 entries from
        // start 100 give 20.
        if (UserInfo.Instance.ShieldList.shield_list.Length - _currentStartIndex < _maxIndex)
        {
            iShieldCount = UserInfo.Instance.ShieldList.shield_list.Length - _currentStartIndex;
        }
        else
        {
            iShieldCount = _maxIndex;
        }

        if (_shieldSlotListUI.Count > iShieldCount)
        {
            // Math.Max keeps the start at 0 when the remainder is negative, so then every pooled
            // slot is hidden.
            for (int i = Math.Max(0, iShieldCount); i < _shieldSlotListUI.Count; i++)
                _shieldSlotListUI[i].gameObject.SetActive(false);
        }
        
        for (int j = 0; j < iShieldCount; j++)
        {
            if (j < _shieldSlotListUI.Count)
            {
                _shieldSlotListUI[j].gameObject.SetActive(true);
                _shieldSlotListUI[j].SetInfo(UserInfo.Instance.ShieldList.shield_list[j+_currentStartIndex]);
            }
            else
            {
                GameObject NewFriendSlot = NGUITools.AddChild(_ShieldListPanel.gameObject, _shieldSlotUIRes);
                if (NewFriendSlot)
                {
                    ShieldListSlotUI NewFriendSlotComponent = NewFriendSlot.GetComponent<ShieldListSlotUI>();
                    if (NewFriendSlotComponent)
                    {
                        NewFriendSlotComponent.SetInfo(UserInfo.Instance.ShieldList.shield_list[j+_currentStartIndex]);
                        _shieldSlotListUI.Add(NewFriendSlotComponent);
                    }
                }
            }
            // Even indices go in the left column and odd ones 653 units to the right on the same
            // row; rows are 112 units apart, so j=2 and j=3 both sit at y 25.
            if (j % 2 == 0)
            {
                _shieldSlotListUI[j].gameObject.transform.localPosition = new Vector3(0, 137 - j * 56, 0);
            }
            else
            {
                _shieldSlotListUI[j].gameObject.transform.localPosition = new Vector3(653, 137 - (j-1) * 56, 0);
            }
           
        }
        _isWaitList = false;

    }

    void Recv_S2C_Chat_Shield_Remove(CPacket packet)
    {
        ConnectUI.Instance.Hide();

        S2C_DeleteShieldUser packetData = packet.GetBsonPacket<S2C_DeleteShieldUser>();
        switch ((DeleteShieldUserResult)packetData.result)
        {
            case DeleteShieldUserResult.kSuccess:
                // Fetching the list again redraws it without the removed user; kInvalidError shows
                // no message.
                UserInfo.Instance.Send_C2S_ShieldList();
                break;

            case DeleteShieldUserResult.kInvalidError:
                break;
        }
    }
}
