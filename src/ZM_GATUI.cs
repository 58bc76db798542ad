/*
 * Runs the invitation reward panel. Show takes the reward array and the target user id, groups the
 * rewards by their table Type into tabs, and opens the first tab. Opening a tab refills the reward
 * grid with RewardSlot rows. A claim goes out through GetReward, which remembers the requesting
 * slot. When the server reply arrives, that slot is marked claimed and the tabs are rebuilt from
 * the cached array. Start must run before Show, because it creates the grouping dictionary and
 * registers the reply handler.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZM_GATUI : MonoBehaviour
{
    /// <summary>
    /// Last instance to wake. RewardSlot and zTabBtn reach the panel through it.
    /// </summary>
    public static ZM_GATUI Instance;

    public UILabel NoticeLabel;
    public Transform RewardGrid;
    public GameObject NewRewardPrefab;

    public Transform zTabBtnGird;
    private Reward[] rewards;
    public GameObject Temp;
    /// <summary>
    /// Slot that sent the pending claim. The reply handler calls Init on it.
    /// </summary>
    private RewardSlot m_RewardSlot;

    private string target_userid;
    /// <summary>
    /// Rewards grouped by their table Type. It is rebuilt on each InitList call, and rewards with
    /// no table entry are left out.
    /// </summary>
    private Dictionary<int, List<Reward>> m_Reward;

    public UIProgressBar ProgressBar;
    public GameObject[] txtTitle;
    void Awake()
    {
        Instance = this;
    }
    
    void Start()
    {
        PacketManager.Instance.AddPacket(PacketType.register_invite_reward, Recv_S2C_Invite_Reward);
        m_Reward = new Dictionary<int, List<Reward>>();
        // The panel starts hidden and is opened by Show.
        gameObject.SetActive(false);
    }

    public void Show(Reward[] rewards, string target_userid)
    {
        this.rewards = rewards;
        this.target_userid = target_userid;
        gameObject.SetActive(true);
        InitList();
        // Opens whichever type the dictionary enumerates first. With no valid rewards, no list is
        // drawn.
        List<int> keyList = new List<int>(m_Reward.Keys);
        if (keyList.Count > 0)
        {
            SwitchList(keyList[0]);
        }      
    }

    private void InitList()
    {
        m_Reward.Clear();
        for (int i = 0; i < rewards.Length; i++)
        {
            FriendInvitationTableData rebate=FriendInvitationTable.GetFriendInvitation(rewards[i].activityID);
            if (rebate == null)
            {
                continue;
            }
            List<Reward> reward;
            if (!m_Reward.TryGetValue(rebate.Type, out reward))
            {
                m_Reward[rebate.Type] = new List<Reward>();
            }
            m_Reward[rebate.Type].Add(rewards[i]);
        }
        List<int> keyList = new List<int>(m_Reward.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            Transform tab;
            // Tab buttons are reused in order, and a new one is made from Temp only when there are
            // more types than existing tabs.
            if (i >= zTabBtnGird.childCount)
            {
                tab = (Instantiate(Temp.gameObject) as GameObject).transform;
                tab.parent = zTabBtnGird;
                tab.localPosition = Vector3.zero;
                tab.localRotation = Quaternion.identity;
                tab.localScale = Vector3.one;
            }
            else
            {
                tab = zTabBtnGird.GetChild(i);
                tab.gameObject.SetActive(true);
            }
            zTabBtn btn = tab.GetComponent<zTabBtn>();
            btn.Show(keyList[i],m_Reward[keyList[i]]);
        }
        zTabBtnGird.GetComponent<UIGrid>().repositionNow = true;
    }

    public void SwitchList(int rebateType)
    {
        // A type with no rewards is skipped. txtTitle
        // must have an entry at index rebateType.
        if (m_Reward.ContainsKey(rebateType) && m_Reward[rebateType]!=null)
        {
            Init(rebateType,m_Reward[rebateType]);
            DisEnable();
            // All titles are hidden first, then only the selected type's title is shown.
            txtTitle[rebateType].SetActive(true);
        }
    }

    private void DisEnable()
    {
        foreach (GameObject go in txtTitle)
        {
            go.SetActive(false);
        }
    }

    private void Init(int type,List<Reward> list)
    {
        NoticeLabel.text = FriendInvitationTable.GetExplain(type);
        int count=0;
        Transform item;
        for (int i = 0; i < list.Count; i++)
        {
            if (i >= RewardGrid.childCount)
            {
                item = (Instantiate(NewRewardPrefab.gameObject) as GameObject).transform;
                item.parent = RewardGrid;
                item.localPosition = Vector3.zero;
                item.localRotation = Quaternion.identity;
                item.localScale = Vector3.one;
            }
            else
            {
                item = RewardGrid.GetChild(i);
                item.gameObject.SetActive(true);
            }
            // count ends as the last index filled, so the hiding loop starts at count + 1.
            count = i;
            RewardSlot slot = item.GetComponent<RewardSlot>();
            Reward reward = list.Count > i ? list[i] : null;
            slot.Show(reward);
        }

        for (int i = count+1; i < RewardGrid.childCount; i++)
        {
            item = RewardGrid.GetChild(i);
            item.gameObject.SetActive(false);
        }
        ProgressBar.value=0;
        // Lays out the grid immediately, instead of waiting for the next update as repositionNow
        // does.
        RewardGrid.GetComponent<UIGrid>().Reposition();
    }

    public void GetReward(RewardSlot m_RewardSlot,int activityID)
    {
        this.m_RewardSlot = m_RewardSlot;
        CPacket packet = new CPacket();
        C2S_TheAward data = new C2S_TheAward();
        // The claim is made for the user id given to Show.
        data.target_userid = target_userid;
        data.activityID = activityID;
        packet.AddBsonPacket(data, PacketType.register_invite_reward);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    public void Hide()
    {
        ActivityUIGetKey.Instance.Hide();
        TownLobbyUI.Instance.SetEffectsState(true);
        if (!TownLobbyUI.Instance.IsLobbyUIShow())
        {
            TownLobbyUI.Instance.Show();
            TownLobbyUI.Instance.ShowActivityNewSign(false);
        }
        if (!TopInfoUI.Instance.gameObject.activeInHierarchy)
        {
            TopInfoUI.Instance.Show();
        }
        FRIEND_ZMUI.Instance.Show(false);
        gameObject.SetActive(false);        
    }
    //刷新缓存数据
    public void RestAward(int activityID,int state)
    {
        foreach (Reward reward in rewards)
        {
            if (reward.activityID == activityID)
            {
                reward.state = state;
            }
        }
    }

    private void Recv_S2C_Invite_Reward(CPacket packet)
    {
        S2C_TheAward data = packet.GetBsonPacket<S2C_TheAward>();
        if (data != null)
        {
            switch (data.result)
            {
                // On success, this redraws the claimed slot, rebuilds the tabs so their red dots
                // reflect the new states, and refreshes the friend panel. Result 1 means the
                // reward is not claimable, and any other code is shown as a number.
                case 0:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GiftBagOpen"));
                    m_RewardSlot.Init();
                    InitList();
                    RewardGrid.GetComponent<UIGrid>().Reposition();
                    FRIEND_ZMUI.Instance.Refresh();
                    break;
                case 1:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Activity_NotReceiving"));
                    break;
                default:
                    MessageBoxUI.Instance.PushMessageBox(string.Format("Error Code : [{0}]", data.result));
                    break;
            }
        }
    }
}
