/*
 * Drives the gather event's ranking panel, which has two tabs: current rankings and rank rewards.
 * Its data comes from EventCollectUI.Instance (the rank list, the event info and the gathered
 * item) and from UserInfo's reward list for that event. OnToggleTab, also reached through
 * UpdateUI, picks the tab from the first toggle and fills the matching rows of slots.
 */
using UnityEngine;

public class EventCollectRankUI : MonoBehaviour 
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake is the one kept.
    /// </summary>
    public static EventCollectRankUI Instance;
    public enum ShowType
    {
        kRank = 0,
        kRankReward,
    }

    public GameObject _obj_Rank;
    public GameObject _obj_RankReward;

    public UILabel _staticLabel_TotalCollectCount;
    public UILabel _label_TotalCollectCount;
    public UISprite _sprite_CollectItemIcon;
    public UILabel _staticLabel_ShowShop;
    public UILabel _label_Rank;
    public UILabel _staticLabel_BestRank;
    public UILabel _staticLabel_MyRank;
    public UILabel _staticLabel_RankInfo;
    public UILabel _staticLabel_RankReward;

    public UIToggle[] _toggle_Tab;

    public EventCollectRankSlotUI[] _rankBestSlots;
    public EventCollectRankSlotUI[] _rankMySlots;

    public EventCollectRankRewardSlotUI[] _rewardSlots;

    public UILabel _staticLabel_EventCollectUIRewardTip_1;
    public UILabel _staticLabel_EventCollectUIRewardTip_2;

    public ShowType _showType;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        _staticLabel_TotalCollectCount.text = InGameMessageTable.GetPropertyFromLanguage("CollectUI_TotalCollectCount");
        _staticLabel_ShowShop.text = InGameMessageTable.GetPropertyFromLanguage("CollectUI_ShowShop");
        _staticLabel_BestRank.text = InGameMessageTable.GetPropertyFromLanguage("CollectUI_BestRank");
        _staticLabel_MyRank.text = InGameMessageTable.GetPropertyFromLanguage("CollectUI_MyRank");
        _staticLabel_RankInfo.text = InGameMessageTable.GetPropertyFromLanguage("CollectUI_RankInfo");
        _staticLabel_RankReward.text = InGameMessageTable.GetPropertyFromLanguage("CollectUI_RankReward");

        _staticLabel_EventCollectUIRewardTip_1.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_EventCollectUIRewardTip_1");
        _staticLabel_EventCollectUIRewardTip_2.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_EventCollectUIRewardTip_2");
    }

    public void OnToggleTab()
    {
        // If the first tab is on, the rankings show; in any other state the rewards show,
        // including when no tab is on.
        if (_toggle_Tab[0].value)
        {
            ShowRank();
        }
        else
        {
            ShowRankReward();
        }
    }

    public void UpdateUI()
    {
        OnToggleTab();
    }

    public void ShowRank()
    {
        _obj_Rank.SetActive(true);
        _obj_RankReward.SetActive(false);

        // One gathered item supplies the icon for every ranking row.
        ItemTableData itemData = EventCollectUI.Instance.GetEventGatherItemData();

        // A slot is filled only when the list exists, has an entry at that index and the entry is
        // not null; slots past the end of the list are hidden. For example, 10 slots and 3 entries
        // leave 7 hidden.
        for (int i = 0; i < _rankBestSlots.Length; ++i)
        {
            if (EventCollectUI.Instance._event_Gather_Rank_List.top_list != null 
                && i < EventCollectUI.Instance._event_Gather_Rank_List.top_list.Length
                && EventCollectUI.Instance._event_Gather_Rank_List.top_list[i] != null)
            {
                _rankBestSlots[i].SetInfo(EventCollectUI.Instance._event_Gather_Rank_List.top_list[i], itemData.AtlasType, itemData.IconID);
                _rankBestSlots[i].gameObject.SetActive(true);
            }  
            else
            {
                _rankBestSlots[i].gameObject.SetActive(false);
            }          
        }

        // The rows around the user's own rank, read from my_rank_list, follow the same rule.
        for (int i = 0; i < _rankMySlots.Length; ++i)
        {
            if (EventCollectUI.Instance._event_Gather_Rank_List.my_rank_list != null && i < EventCollectUI.Instance._event_Gather_Rank_List.my_rank_list.Length
                && EventCollectUI.Instance._event_Gather_Rank_List.my_rank_list[i] != null)
            {
                _rankMySlots[i].SetInfo(EventCollectUI.Instance._event_Gather_Rank_List.my_rank_list[i], itemData.AtlasType, itemData.IconID);
                _rankMySlots[i].gameObject.SetActive(true);
            }
            else
            {
                _rankMySlots[i].gameObject.SetActive(false);
            }
        }

        // The rank uses thousands separators and the rate two decimals with no leading zero; for
        // example, rank 1500 and rate 0.5 give 1,500 and .50.
        _label_Rank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("EventCollect_CurrentRank"), EventCollectUI.Instance._event_Gather_Rank_List.rank.ToString("#,##0"), EventCollectUI.Instance._event_Gather_Rank_List.rank_rate.ToString("#.#0"));

        _label_TotalCollectCount.text = EventCollectUI.Instance._info.total_gather_item_count.ToString("#,##0");
    }

    public void ShowRankReward()
    {
        _obj_Rank.SetActive(false);
        _obj_RankReward.SetActive(true);

        // ranks is indexed by slot number, so it must hold at least as many entries as
        // _rewardSlots.
        EventGatherRankRewardInfo[] ranks = UserInfo.Instance.GetGatherRankRewardInfoes(EventCollectUI.Instance._info.event_id);

        for (int i = 0; i < _rewardSlots.Length; ++i)
        {
            _rewardSlots[i].SetInfo(ranks[i]);
        }
    }


}
