/*
 * Drives the collection-event panel from the gather-event list cached in UserInfo. It shows one
 * tab per event type and, for the selected type, fills the item count, end time, refresh counter
 * and reward slots. UpdateUI recomputes all of this and runs on Show, on a tab change and after a
 * successful refresh. Reply handlers registered in Start change the shared _info entry in place.
 * The rank reply stores its list before switching to the rank view.
 */
using UnityEngine;

public class EventCollectUI : MonoBehaviour
{
    public static EventCollectUI Instance;

    public enum ShowType
    {
        kShop = 0,
        kRank,
    }

    /// <summary>
    /// Indexed in parallel with _toggle_EventType and _label_EventName: entry i belongs to
    /// EventGatherType value i, so each of these arrays needs at least as many entries as there are
    /// toggles.
    /// </summary>
    public UISprite[] _sprite_Lock;
    public UIToggle[] _toggle_EventType;
    public GameObject _obj_Shop;
    public GameObject _obj_Rank;

    public UILabel _staticLabel_Title;
    public UILabel _staticLabel_EventEndTime;
    public UILabel _label_EventEndTime;
    public UISprite _sprite_ItemIcon;
    public UILabel _label_ItemCount;
    public UILabel _label_TypeTip;
    public UILabel _staticLabel_ShowRank;
    public UILabel _staticLabel_ShopList;
    public UILabel[] _label_EventName;
    public UILabel _staticLabel_EventCollectReflesh;
    public UILabel _label_RefleshCount;
    public UILabel _staticLabel_EventCollectTip_1;
    public UILabel _staticLabel_EventCollectTip_2;
    public UILabel _staticLabel_EventCollectTip_3;
    /// <summary>
    /// Slot i shows reward_list key i, so the array needs one slot per reward key.
    /// </summary>
    public EventCollectRewardSlotUI[] _rewardSlot;

    /// <summary>
    /// Also serves as the tab index, because tabs are matched to types by casting the index.
    /// </summary>
    public EventGatherType _curType;
    /// <summary>
    /// Records whether TopInfoUI was visible when Show ran, so Hide brings it back only in that
    /// case.
    /// </summary>
    private bool _saveTopInfoActive;
    public ShowType _showType = ShowType.kShop;

    public S2C_Event_Gather_RankList _event_Gather_Rank_List;

    /// <summary>
    /// Entry for the selected type, taken from UserInfo's list. The reply handlers change its
    /// fields in place and the send methods read its event_id, so UpdateUI must set it before any
    /// of them run.
    /// </summary>
    public GatherEventInfo _info = null;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    void Start()
    {
        // Start runs only once the object is first activated, so these handlers and the static
        // texts below are set up on the first Show.
        PacketManager.Instance.AddPacket( PacketType.Event_Gather_GetReward, new EventHandler(Recv_S2C_Event_Gather_GetReward) );
        PacketManager.Instance.AddPacket( PacketType.Event_Gather_Reflesh, new EventHandler(Recv_S2C_Event_Gather_Reflesh) );
        PacketManager.Instance.AddPacket( PacketType.Event_Gather_RankList, new EventHandler(Recv_S2C_Event_Gather_RankList) );

        _staticLabel_Title.text = InGameMessageTable.GetPropertyFromLanguage( "EventCollect_Title" );
        _staticLabel_ShowRank.text = InGameMessageTable.GetPropertyFromLanguage( "EventCollect_ShowRank" );
        _staticLabel_ShopList.text = InGameMessageTable.GetPropertyFromLanguage( "EventCollect_ShopList" );
        _staticLabel_EventEndTime.text = InGameMessageTable.GetPropertyFromLanguage( "EventCollect_EndTime" );
        _staticLabel_EventCollectTip_1.text = InGameMessageTable.GetPropertyFromLanguage( "EventCollect_Tip1" );
        _staticLabel_EventCollectTip_2.text = InGameMessageTable.GetPropertyFromLanguage( "EventCollect_Tip2" );
        _staticLabel_EventCollectTip_3.text = InGameMessageTable.GetPropertyFromLanguage( "EventCollect_Tip3" );
    }

    public void Show()
    {
        _saveTopInfoActive = TopInfoUI.Instance.gameObject.activeSelf;
        TopInfoUI.Instance.Hide();
        gameObject.SetActive(true);

        // UpdateUI draws from the list currently cached in UserInfo. If that list has no active
        // event, UpdateUI calls Hide and the panel closes straight away.
        UserInfo.Instance.Send_Event_Gather_List();
        UpdateUI();
        ShowShop();
    }

    public void Hide()
    {
        if( _saveTopInfoActive == true)
        {
            TopInfoUI.Instance.Show();
        }
        gameObject.SetActive(false);
    }

    private void SetEventTypeToggleUI()
    {
        // Three cases. An active event unlocks its tab and shows its name. A listed but inactive
        // event keeps the name, but its tab is disabled and locked. With no entry, or with no
        // active event anywhere (GetGatherEventInfo then returns null), the name is blanked and
        // the tab is locked.
        for( int i = 0; i < _toggle_EventType.Length; ++i)
        {
            GatherEventInfo curEvent = GetGatherEventInfo((EventGatherType)i);

            if( curEvent != null){
                if( IsEventActiveWithType((EventGatherType)i) == true )
                {
                    _label_EventName[i].text = curEvent.event_name;
                    _toggle_EventType[i].enabled = true;
                    _sprite_Lock[i].gameObject.SetActive(false);
                }
                else
                {
                    _toggle_EventType[i].enabled = false;
                    _label_EventName[i].text = curEvent.event_name;
                    _sprite_Lock[i].gameObject.SetActive(true);
                }
            }
            else
            {
                _toggle_EventType[i].enabled = false;
                _label_EventName[i].text = string.Empty;
                _sprite_Lock[i].gameObject.SetActive(true);
            }
        }
    }

    public void UpdateUI()
    {
        // With no active event of any type nothing is drawn and the panel closes.
        if( IsEventActive() == false )
        {
            Hide();
            return;
        }

        SetEventTypeToggleUI();

        S2C_Event_Gather_List eventList = UserInfo.Instance._event_Gather_List;
        if( IsEventActiveWithType(_curType) == true )
        {
            _info = GetGatherEventInfo(_curType);
            if( _info != null)
            {
                // This one row supplies the icon for the header and for every reward slot.
                ItemTableData itemTableData = ItemTable.GetProperty(_info.gather_item_table_id);

                // Grouped thousands with no decimals, for example 12345 becomes 12,345; the
                // refresh label below reads like 2/5.
                _label_ItemCount.text = _info.current_gather_item_count.ToString("#,##0");
                _label_EventEndTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("EventCollect_EndTimeSconds") , GameUtil.GetTimeString(_info.end_time_seconds));
                _label_RefleshCount.text = string.Format("{0}/{1}", _info.reflesh_count, _info.max_reflesh_count);

                // Reward keys are read as 0 to Count-1, and a missing key is logged instead of
                // filling its slot. Slot i counts as claimed when i <= get_reward_idx and as next
                // when i equals get_reward_idx+1. For example, with 2 slots 0 to 2 are claimed and
                // slot 3 is next; with -1 nothing is claimed and slot 0 is next.
                for(int i = 0; i < _info.reward_list.Count; ++i)
                {
                    if( _info.reward_list.ContainsKey(i) == true )
                    {
                        _rewardSlot[i].SetInfo( _info.reward_list[i], i <= _info.get_reward_idx, itemTableData.AtlasType, itemTableData.IconID, (_info.get_reward_idx+1)==i);
                    }
                    else
                    {
                        NativeDebug.LogError( string.Format("Not Found Key reward_list : {0}", i));
                    }
                }

                _sprite_ItemIcon.atlas = ( itemTableData.AtlasType == true ) ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _sprite_ItemIcon.spriteName = itemTableData.IconID;

                // A type not listed here leaves the previous tip text on the label.
                switch((EventGatherType)_info.event_type)
                {
                case EventGatherType.kAdventure:
                    _label_TypeTip.text = InGameMessageTable.GetPropertyFromLanguage("EventGatherType.kAdventure_Tip");
                    break;
                case EventGatherType.kTownBattle:
                    _label_TypeTip.text = InGameMessageTable.GetPropertyFromLanguage("EventGatherType.kTownBattle_Tip");
                    break;
                case EventGatherType.kPvpTeam:
                    _label_TypeTip.text = InGameMessageTable.GetPropertyFromLanguage("EventGatherType.kPvpTeam_Tip");
                    break;
                case EventGatherType.kPvpArena:
                    _label_TypeTip.text = InGameMessageTable.GetPropertyFromLanguage("EventGatherType.kPvpArena_Tip");
                    break;
                }
            }
        }
        else
        {
            // When the selected type is inactive, this selects the last active entry by its event
            // type. The later tab-toggle callback then rebuilds the panel for that type.
            for(int i = 0; i < eventList.event_list.Length; ++i)
            {
                int type = eventList.event_list[i].event_type;
                if( eventList.event_list[i].is_active == true && type >= 0 && type < _toggle_EventType.Length)
                {
                    _curType = (EventGatherType)type;
                    _toggle_EventType[type].value = true;
                }
            }
        }
    }

    private bool IsEventActive()
    {
        // Null-safe check that at least one listed event is active. Both lookups below call it
        // first, so they find nothing when every event is inactive.
        S2C_Event_Gather_List eventList = UserInfo.Instance._event_Gather_List;
        if (eventList != null && eventList.event_list != null && eventList.event_list.Length > 0)
        {
            for( int i = 0; i < eventList.event_list.Length; ++i)
            {
                if( eventList.event_list[i].is_active == true)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private bool IsEventActiveWithType(EventGatherType eventType)
    {
        if( IsEventActive() == true )
        {
            S2C_Event_Gather_List eventList = UserInfo.Instance._event_Gather_List;
            for( int i = 0; i < eventList.event_list.Length; ++i)
            {
                if( eventList.event_list[i].event_type == (int)eventType && eventList.event_list[i].is_active == true)
                {
                    return true;
                }
            }
        }
        return false;
    }
    
    /// <summary>
    /// Returns the first entry of the matching type whether it is active or not, which lets locked
    /// tabs still show names. It returns null when no event is active or the type is absent.
    /// </summary>
    private GatherEventInfo GetGatherEventInfo(EventGatherType eventType)
    {
        if( IsEventActive() == true )
        {
            S2C_Event_Gather_List eventList = UserInfo.Instance._event_Gather_List;
            for( int i = 0; i < eventList.event_list.Length; ++i)
            {
                if( eventList.event_list[i].event_type == (int)eventType )
                {
                    return eventList.event_list[i];
                }
            }
        }
        return null;
    }

    public void OnToggleEventType()
    {
        // The first checked toggle decides the type, and the whole panel is then redrawn for it.
        for(int i = 0; i < _toggle_EventType.Length; ++i)
        {
            if( _toggle_EventType[i].value == true )
            {
                _curType = (EventGatherType)i;

                UpdateUI();
                break;
            }
        }
    }

    /// <summary>
    /// The rank view opens only when the reply arrives, in Recv_S2C_Event_Gather_RankList.
    /// </summary>
    public void OnRankButtonClick()
    {
        Send_C2S_Event_Gather_RankList();
    }

    public void ShowShop()
    {
        _showType = ShowType.kShop;

        _obj_Shop.SetActive(true);
        _obj_Rank.SetActive(false);
    }

    public void ShowRank()
    {
        _showType = ShowType.kRank;

        _obj_Shop.SetActive(false);
        _obj_Rank.SetActive(true);

        // Runs after the view is activated, so the rank panel redraws from the list the reply
        // handler just stored.
        EventCollectRankUI.Instance.UpdateUI();
    }

    public void OnRefleshButtonClick()
    {
        // No refreshes left shows one notice. A claim index of -1, where no slot counts as
        // claimed, shows another. Otherwise a confirmation box quoting the remaining count is
        // shown first.
        if( _info.reflesh_count <= 0)
        {
            MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("EventCollent_CantRefleshCount_RefleshCountZero"));
            return;
        }

        if( _info.get_reward_idx == -1)
        {
            MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("EventCollent_CantRefleshCount_GetRewardZero"));
            return;
        }

        // An index of 8 only switches to the second question text; both boxes name the same send
        // method.
        if( _info.get_reward_idx == 8 )
        {
            // The send method is passed as a name string together with this object, so renaming
            // Send_C2S_EventGather_Reflesh means changing both strings.
            MessageBoxUI.Instance.PushMessageBox( string.Format(InGameMessageTable.GetPropertyFromLanguage("EventCollect_RefleshQuestion2"), _info.reflesh_count), gameObject, "Send_C2S_EventGather_Reflesh", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok") );
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox( string.Format(InGameMessageTable.GetPropertyFromLanguage("EventCollect_RefleshQuestion"), _info.reflesh_count), gameObject, "Send_C2S_EventGather_Reflesh", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok") );
        }
    }

    private void Send_C2S_EventGather_Reflesh()
    {
        CPacket packet = new CPacket();
        C2S_Event_Gather_Reflesh data = new C2S_Event_Gather_Reflesh();
        data.event_id = _info.event_id;
        packet.AddBsonPacket( data, PacketType.Event_Gather_Reflesh );
        ClientSocket.Instance.SendPacketWaitRequest( packet );
    }

    void Recv_S2C_Event_Gather_Reflesh(CPacket packet)
    {
        S2C_Event_Gather_Reflesh data = packet.GetBsonPacket<S2C_Event_Gather_Reflesh>();
        EventGatherRefleshResult result = (EventGatherRefleshResult)data.result;

        // Result codes other than these two produce no message.
        switch(result)
        {
        case EventGatherRefleshResult.kSuccess:
            // The client resets the claim index itself and takes the new count from the reply, so
            // the redraw shows every slot unclaimed with slot 0 as next.
            _info.get_reward_idx = -1;
            _info.reflesh_count = data.reflesh_count;
            UpdateUI();
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EventGatherRefleshResult.kSuccess"));
            break;
        case EventGatherRefleshResult.kUseMaxReflesh:
            MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("EventCollent_CantRefleshCount_RefleshCountZero"));
            break;
        };
    }

    private void Send_C2S_Event_Gather_GetReward()
    {
        CPacket packet = new CPacket();
        C2S_Event_Gather_GetReward data = new C2S_Event_Gather_GetReward();
        data.event_id = _info.event_id;
        packet.AddBsonPacket( data, PacketType.Event_Gather_GetReward );
        ClientSocket.Instance.SendPacketWaitRequest( packet );
    }

    void Recv_S2C_Event_Gather_GetReward(CPacket packet)
    {
        S2C_Event_Gather_GetReward data = packet.GetBsonPacket<S2C_Event_Gather_GetReward>();
        EventGatherGetRewardResult result = (EventGatherGetRewardResult)data.result;

        switch(result)
        {
        case EventGatherGetRewardResult.kSuccess:
            // Stores the server's claim index and requests a fresh event list; this handler does
            // not redraw the panel.
            _info.get_reward_idx = data.get_reward_idx;
            UserInfo.Instance.Send_Event_Gather_List();
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EventGatherGetRewardResult.kSuccess"));
            break;
        case EventGatherGetRewardResult.kNotEnoughGatherItem:
            // The notice quotes the price of the next reward, key get_reward_idx+1.
            MessageBoxUI.Instance.PushMessageBox( string.Format(InGameMessageTable.GetPropertyFromLanguage("EventGatherGetRewardResult.kNotEnoughGatherItem"), _info.reward_list[_info.get_reward_idx+1].price.ToString("#,##0")));
            break;
        }
    }

    public GatherRewardItemInfo GetNextRewardItemInfo()
    {
        GatherRewardItemInfo info = null;
        // If key get_reward_idx+1 is missing, for example when the highest key is already claimed,
        // info stays null.
        _info.reward_list.TryGetValue( _info.get_reward_idx + 1, out info );
        return info;
    }

    public void Send_C2S_Event_Gather_RankList()
    {
        CPacket packet = new CPacket();
        C2S_Event_Gather_RankList data = new C2S_Event_Gather_RankList();
        data.event_id = _info.event_id;
        packet.AddBsonPacket( data, PacketType.Event_Gather_RankList );
        ClientSocket.Instance.SendPacketWaitRequest( packet );
    }

    public void Recv_S2C_Event_Gather_RankList( CPacket packet )
    {
        // Assigned before ShowRank because the rank panel reads this field when it redraws.
        _event_Gather_Rank_List = packet.GetBsonPacket<S2C_Event_Gather_RankList>();

        ShowRank();
    }

    public ItemTableData GetEventGatherItemData()
    {
        ItemTableData data = ItemTable.GetProperty( _info.gather_item_table_id );
        return data;
    }
}
