/*
 * Hosts the friend window with three tabs: game friends, follow/search and the shield list. Each
 * tab is a child UI shown or hidden from here. Awake registers Instance and deactivates the
 * window; Show reactivates it, redraws the badge sprites from cached flags and, once a tab has
 * been opened, shows that tab again. Toggle events call OnTabChanged, which picks the first ticked
 * toggle and switches panels only when the index changes, then clears the badge of the tab just
 * left. Badge flags live in _newSignStatus, written by SetNewSign in batches keyed by an update
 * time and read by GetNewSign.
 */
using UnityEngine;

public class FriendUI : MonoBehaviour
{
    public static FriendUI Instance;

    /// <summary>
    /// Values double as indices into _toggle, so toggle order in the inspector must match this
    /// order.
    /// </summary>
    private enum FriendTabEnum
    {
        kGameFriend,
        kFollowFriend,
        kShieldList,

        kMaxTab
    }

    public GameFriendUI _gameFriendUI;
    public FollowFriendUI _followFriendUI;
    public ShieldListUI _shieldListUI;
    
	public UIToggle[] _toggle;
    public UILabel _staticLabel_Tab_GameFriend_InFocus;
    public UILabel _staticLabel_Tab_GameFriend_OutFocus;

    public UILabel _staticLabel_Tab_FollowFriend_InFocus;
    public UILabel _staticLabel_Tab_FollowFriend_OutFocus;

    public UILabel _staticLabel_Tab_ShieldList_InFocus;
    public UILabel _staticLabel_Tab_ShieldList_OutFocus;

    /// <summary>
    /// Values index both _spriteNewSigns and _newSignStatus; kMax is the count and names no badge.
    /// </summary>
    public enum NewSignType
    {
        kFriendNew,
        kFriendRequestNew,
        kFriendRequestExist,

        kMax
    }

    public UISprite[] _spriteNewSigns;

    /// <summary>
    /// Batch key for _newSignStatus: a SetNewSign call with a different time first clears every
    /// flag.
    /// </summary>
    private long _updateTime = 0;
    private bool[] _newSignStatus = new bool[(int)NewSignType.kMax];
    /// <summary>
    /// -1 means no tab has been opened yet. _prevTabIndex names the tab whose badge is cleared on
    /// the next switch; _curTabIndex stops the same tab from being shown twice.
    /// </summary>
    private int _prevTabIndex = -1;
    private int _curTabIndex = -1;

	void Awake()
	{
		Instance = this;

		// Starts hidden until Show. Because Awake has already run, Instance is set while the
		// window is inactive.
		gameObject.SetActive(false);
	}

    void Start()
    {
        _staticLabel_Tab_GameFriend_InFocus.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Tab_GameFriend_InFocus");
        _staticLabel_Tab_GameFriend_OutFocus.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Tab_GameFriend_OutFocus");

        _staticLabel_Tab_FollowFriend_InFocus.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Tab_FollowFriend_InFocus");
        _staticLabel_Tab_FollowFriend_OutFocus.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Tab_FollowFriend_OutFocus");

        _staticLabel_Tab_ShieldList_InFocus.text = InGameMessageTable.GetPropertyFromLanguage("ShieldList");
        _staticLabel_Tab_ShieldList_OutFocus.text = InGameMessageTable.GetPropertyFromLanguage("ShieldList");
    }

	public void Show()
    {
		gameObject.SetActive(true);

        CheckNewSign();
        // Shows a panel from here only after OnClickTab has run at least once; before that this
        // method shows no child panel.
        if (0 <= _prevTabIndex)
        {
            UpdateTab();
        }
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	// 현재값을 체크해서 보내는 경우를 유의
	public void OnTabChanged()
	{
        // Reads the toggles' current values rather than which one fired, so a call from a toggle
        // being turned off still resolves to whichever tab is on. If none is on, nothing changes.
        for (int i = 0; i < (int)FriendTabEnum.kMaxTab; ++i)
        {
            if (_toggle[i].value)
            {
                OnClickTab(i);
                break;
            }
        }
	}

    private void OnClickTab(int tabIndex)
    {
        // Repeated selection of the current tab is ignored, so panels are not shown again and
        // badges are not cleared again.
        if (tabIndex != _curTabIndex)
        {
            _curTabIndex = tabIndex;
            switch ((FriendTabEnum)tabIndex)
            {
                case FriendTabEnum.kGameFriend:
                    _gameFriendUI.Show();
                    _followFriendUI.Hide();
                    _shieldListUI.Hide();
                    break;
                case FriendTabEnum.kFollowFriend:
                    _gameFriendUI.Hide();
                    _followFriendUI.Show();
                    _shieldListUI.Hide();
                    break;
                case FriendTabEnum.kShieldList:
                    _gameFriendUI.Hide();
                    _followFriendUI.Hide();
                    _shieldListUI.Show();
                    break;
            }

            // Uses the previous tab before it is overwritten. For example, leaving kFollowFriend
            // (1) for kShieldList (2) hides the new-request badge and rechecks the pending-request
            // badge.
            CheckNewSign(_prevTabIndex);
            _prevTabIndex = tabIndex;
        }
    }

    private void UpdateTab()
    {
        // Shows only the current panel again; the other panels keep whatever active state they
        // had.
        if (0 <= _curTabIndex)
        {
            switch ((FriendTabEnum)_curTabIndex)
            {
                case FriendTabEnum.kGameFriend:
                    _gameFriendUI.Show();
                    break;
                case FriendTabEnum.kFollowFriend:
                    _followFriendUI.Show();
                    break;
                case FriendTabEnum.kShieldList:
                    _shieldListUI.Show();
                    break;
            }
        }
    }

    private void CheckNewSign()
    {
        // Runs only when exactly one sprite per badge type is assigned; otherwise every badge is
        // left as it is.
        if (_spriteNewSigns != null && _spriteNewSigns.Length == (int)NewSignType.kMax)
        {
            for (int i = 0; i < _spriteNewSigns.Length; ++i)
            {
                if (_spriteNewSigns[i] != null)
                {
                    if (_newSignStatus[i])
                    {
                        // SetActive is called only when the state actually changes.
                        if (!_spriteNewSigns[i].gameObject.activeSelf)
                        {
                            _spriteNewSigns[i].gameObject.SetActive(true);
                        }
                    }
                    else if (_spriteNewSigns[i].gameObject.activeSelf)
                    {
                        _spriteNewSigns[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public void CheckNewSign(int prevTabIdx)
    {
        if (0 <= prevTabIdx)
        {
            // Leaving the follow tab clears the new-request badge and recomputes the
            // pending-request badge from the current list. Leaving the game-friend tab clears the
            // new-friend badge, and leaving the shield list changes nothing.
            if (prevTabIdx == (int)FriendTabEnum.kFollowFriend)
            {
                if (_spriteNewSigns[(int)NewSignType.kFriendRequestNew].gameObject.activeSelf)
                {
                    _spriteNewSigns[(int)NewSignType.kFriendRequestNew].gameObject.SetActive(false);
                }

                CheckFriendRequestSign();
            }
            else if (prevTabIdx == (int)FriendTabEnum.kGameFriend)
            {
                if (_spriteNewSigns[(int)NewSignType.kFriendNew].gameObject.activeSelf)
                {
                    _spriteNewSigns[(int)NewSignType.kFriendNew].gameObject.SetActive(false);
                }
            }
        }
    }

    public void SetNewSign(NewSignType signType, bool value, long updateTime)
    {
        // Example: after flags are set under time 100, a call with time 200 clears all flags
        // before setting its own. Later calls with 200 add to the same batch.
        if (updateTime != _updateTime)
        {
            _updateTime = updateTime;

            for (int i = 0; i < _newSignStatus.Length; ++i)
            {
                _newSignStatus[i] = false;
            }
        }

        // kMax and out-of-range values are ignored.
        if (signType != NewSignType.kMax && (int)signType < _newSignStatus.Length)
        {
            _newSignStatus[((int)signType)] = value;
        }
    }

    public bool GetNewSign(NewSignType signType)
    {
        // kMax returns false; other values are read straight from the array.
        if (signType != NewSignType.kMax)
        {
            return _newSignStatus[(int)signType];
        }

        return false;
    }

    /// <summary>
    /// Turns the new-friend badge on at once without touching _newSignStatus.
    /// </summary>
    public void EnableFriendNewSign()
    {
        if (_spriteNewSigns[(int)NewSignType.kFriendNew] != null)
        {
            if (!_spriteNewSigns[(int)NewSignType.kFriendNew].gameObject.activeSelf)
            {
                _spriteNewSigns[(int)NewSignType.kFriendNew].gameObject.SetActive(true);
            }
        }
    }

    public void CheckFriendRequestSign()
    {
        // Does nothing before a request list has arrived or when the badge sprite is missing.
        // Otherwise the badge is on exactly when at least one request is pending.
        if (UserInfo.Instance != null && UserInfo.Instance.FriendRequestList.friend_request_list != null && _spriteNewSigns[(int)NewSignType.kFriendRequestExist] != null)
        {
            if (0 < UserInfo.Instance.FriendRequestList.friend_request_list.Length)
            {
                if (!_spriteNewSigns[(int)NewSignType.kFriendRequestExist].gameObject.activeSelf)
                {
                    _spriteNewSigns[(int)NewSignType.kFriendRequestExist].gameObject.SetActive(true);
                }
            }
            else
            {
                if (_spriteNewSigns[(int)NewSignType.kFriendRequestExist].gameObject.activeSelf)
                {
                    _spriteNewSigns[(int)NewSignType.kFriendRequestExist].gameObject.SetActive(false);
                }
            }
        }
    }
}
