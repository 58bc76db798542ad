/*
 * Keeps the latest activity list from the server and hands each activity reply to whichever UI
 * asked for it. Start registers Recv_Activity_Info and Recv_Activity_Get_Reward with
 * PacketManager. Send_Activity_Info clears IsUpdate and requests the list, and a reply that
 * reaches the end of Recv_Activity_Info sets IsUpdate again. A successful reward reply requests
 * the list again and, when getRewardId is set, shows that reward's items through FightRatioItems.
 * While IsCheckFirstRecharge is set, the next list reply only decides how TownLobbyUI shows the
 * first-pay button.
 */
using UnityEngine;

public class ActivityInfo : MonoBehaviour
{
    public bool IsUpdate;
    public int getRewardId;

    public bool IsCheckFirstRecharge;

    private S2C_Activity_Info m_ActivityInfo;
    public S2C_Activity_Info CurActivityInfo
    {
        get { return m_ActivityInfo; }
    }

    private static ActivityInfo m_Instance;
    public static ActivityInfo Instance
    {
        get { return m_Instance; }
    }

    void Awake()
    {
        // The first instance becomes the shared one; a later copy destroys its whole GameObject,
        // not just this component.
        if (m_Instance == null)
            m_Instance = this;
        else Destroy(this.gameObject);
    }
	// Use this for initialization
	void Start () 
    {
        IsCheckFirstRecharge = false;
        getRewardId = 0;
        // Handlers are registered in Start, so PacketManager.Instance must already exist at that
        // point.
        PacketManager.Instance.AddPacket(PacketType.Activity_Info, new EventHandler(Recv_Activity_Info));
        PacketManager.Instance.AddPacket(PacketType.Activity_GetReward, new EventHandler(Recv_Activity_Get_Reward));
	}

    public int getKeyTime;       

    public void Send_Activity_Info(bool bWait = true)
    {
        C2S_Activity_Info activity_info_packet = new C2S_Activity_Info();
        CPacket packet = new CPacket();
        packet.AddBsonPacket(activity_info_packet, PacketType.Activity_Info);
		// bWait chooses SendPacketWaitRequest over SendPacket; Recv_Activity_Get_Reward passes
		// true.
		if (bWait)
		{
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		} else
		{
			ClientSocket.Instance.SendPacket(packet);
		}

        // IsUpdate stays false until a reply runs to the end of Recv_Activity_Info; the returns
        // for the cumulative online screen, the first recharge screen and the first-pay check
        // leave it false.
        IsUpdate = false;
    }

    public void Recv_Activity_Info(CPacket packet)
    {
        // A UI that flagged its click takes the reply: the cumulative online and first recharge
        // screens consume it and return, while the icon and VIP screens receive it and the normal
        // handling below still runs.
        if (CumulativeOnlineUi.Instance.isClickCumulativeOnline)
        {
            CumulativeOnlineUi.Instance.Recv_Activity_Info(packet);
            return;
        }
        if (CumOnlineUi_Icon.Instance.isClickCumOnlineIcon)
        {
            CumOnlineUi_Icon.Instance.Recv_Activity_Info(packet);
        }
        if (FirstRechargeUI.Instance.isClickFirstRecharge)
        {
            FirstRechargeUI.Instance.Recv_Activity_Info(packet);
            return;
        }
        if (VipUI.Instance != null && VipUI.Instance.isClickVip)
        {
            VipUI.Instance.Recv_Activity_Info(packet);
        }
        S2C_Activity_Info tActivity_Info = packet.GetBsonPacket<S2C_Activity_Info>();
        // Copied on every reply that gets this far, including the first-pay check.
        getKeyTime = tActivity_Info.get_key_time;
        // The scan stops at the first FirstRecharge entry with state 1 (show, true) or 2 (hide),
        // or a LongCumulativeRecharge entry with state 1; otherwise the last entry settles it.
        // Example: FirstRecharge state 0 plus LongCumulativeRecharge state 0 sets noFirstPay and
        // gives ShowFirstPayButton(true); LongCumulativeRecharge state 0 alone gives
        // ShowFirstPayButton(false); an empty list changes nothing.
        if (IsCheckFirstRecharge)                                                                                   //初始化首冲按钮
        {
            bool hasOver = true;
            bool isCompelete = false;
            bool noFirstPay = false;                                            //是否参加首冲
            for (int i = 0; i < tActivity_Info.info.Length; i++)
            {
                if (Table<ActivityRewardTableData>.GetProperty(tActivity_Info.info[i].activity_id).ActivityType 
                    == ActivityUIConst.ActivityType.FirstRecharge)
                {
                    if (tActivity_Info.info[i].state == 1)
                    {
                        TownLobbyUI.Instance.ShowFirstPayButton(true);
                        break;
                    }
                    else if (tActivity_Info.info[i].state == 2)
                    {
                        TownLobbyUI.Instance.HideFirstPayButton();
                        break;
                    }
                    else
                    {
                        noFirstPay = true;
                    }
                }
                else if (Table<ActivityRewardTableData>.GetProperty(tActivity_Info.info[i].activity_id).ActivityType
                        == ActivityUIConst.ActivityType.LongCumulativeRecharge)
                {
                    if (tActivity_Info.info[i].state == 1)
                    {
                        hasOver = false;
                        TownLobbyUI.Instance.ShowFirstPayButton(true);
                        isCompelete = true;
                        break;
                    }
                    else if (tActivity_Info.info[i].state == 0)
                    {
                        isCompelete = true;
                    }
                }
                if (i == tActivity_Info.info.Length - 1)
                {
                    if (hasOver && !noFirstPay)
                    {
                        if (isCompelete)
                            TownLobbyUI.Instance.ShowFirstPayButton(false);
                        else
                            TownLobbyUI.Instance.HideFirstPayButton();
                    }
                    else
                    {
                        TownLobbyUI.Instance.ShowFirstPayButton(true);
                    }
                }
            }

            // Cleared so only one reply is treated as the first-pay check; this path leaves the
            // activity window alone.
            IsCheckFirstRecharge = false;
            return;
        }

        bool created = false;

        // Until a list is stored, each reply calls InitNewSign; once one is stored, RefreshNewSign
        // sees the new list before it replaces the old one.
        if (m_ActivityInfo != null)
        {
            ActivityUIManager.Instance.RefreshNewSign(tActivity_Info);
            m_ActivityInfo = tActivity_Info;
        }
        else
        {
            ActivityUIManager.Instance.InitNewSign(tActivity_Info);
        }

        if (TownLobbyUI.Instance.IsClickActivityButton)
        {
            // A list is stored only after the activity button is clicked; the first such reply
            // marks created and opens the window with InitNewSign, while later openings hide
            // TownLobbyUI instead.
            if (m_ActivityInfo == null)
            {
                created = true;
                m_ActivityInfo = tActivity_Info;
                ActivityUIManager.Instance.RefreshNewSign(tActivity_Info);
            }
            
            if (tActivity_Info.info != null && !ActivityUIManager.Instance.gameObject.activeInHierarchy)
            {
                ActivityUIManager.Instance.Show();
                ActivityUIManager.Instance.InitWindows();
                if (created)
                {
                    ActivityUIManager.Instance.InitNewSign(tActivity_Info);
                }
                else
                {
                    TownLobbyUI.Instance.Hide();
                }
            }
        }

        ActivityUIManager.Instance.RefreshCurWindows();
        IsUpdate = true;
    }

    public void Recv_Activity_Get_Reward(CPacket packet)
    {
        S2C_Activity_GetReward tActivity_Info = packet.GetBsonPacket<S2C_Activity_GetReward>();
        if (tActivity_Info.result == 0)
        {
            if (FirstRechargeUI.Instance.isClickFirstRecharge)
            {
                // Makes the next list reply, such as the one requested below, go through the
                // first-pay check instead of the window refresh.
                IsCheckFirstRecharge = true;
                if (EvaluateTable.CanShowEvaluate(1003, 0))
                {
                    PlatformContext.Instance.Show9sPlayEvaluate(1003);
                }
            }
            Send_Activity_Info(true);

            if (getRewardId != 0)
            {
               SetResardsFightLabel(Table<ActivityRewardTableData>.GetProperty(getRewardId));
               // Passes getRewardId less 100000, so a reward id of 100005 passes 5.
               if (EvaluateTable.CanShowEvaluate(1001, getRewardId - 100000))
               {
                   PlatformContext.Instance.Show9sPlayEvaluate(1001);
               }
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox("getRewardId is null");
            }
            // A success in the VIP bag window returns here; every other path, including results 1
            // and 2, ends at the result log below.
            if (ActivityUIManager.Instance.CurActivityType == ActivityUIConst.ActivityType.VipBag)
            {
                return;
            }
        }
        else if (tActivity_Info.result == 1)
        {
            NativeDebug.LogError("未达标");
        }
        else if (tActivity_Info.result == 2)
        {
            NativeDebug.LogError("已领取");
        }
        NativeDebug.LogError("result : " + tActivity_Info.result);
    }

    private void StartActivityFightItems()
    {
        ActivityRewardTableData tActivityRewardTableData = Table<ActivityRewardTableData>.GetProperty(getRewardId);
    }

    /// <summary>
    /// 设定奖励下落标签
    /// </summary>
    private void SetResardsFightLabel(ActivityRewardTableData setStartData)
    {
        // One entry per ItemLists slot: a non-zero item id gives that item's name and the matching
        // ItemCounts value, and a zero slot takes the next unused hero from HeroLists with count
        // 1. Example: ItemLists {5, 0, 0} and HeroLists {7, 9} give item 5, hero 7 and hero 9 with
        // counts ItemCounts[0], 1 and 1; a zero slot with no hero left keeps a null name and count
        // 0.
        int itemCount = 0;
        // A copy, so used heroes can be zeroed without touching the table row; zeroing makes each
        // hero fill only one slot.
        System.Collections.Generic.List<int> heroLists = new System.Collections.Generic.List<int>(setStartData.HeroLists);
        if (setStartData.ItemLists.Length != 0)
        {
            itemCount += setStartData.ItemLists.Length;
        }
        string[] itemNames = new string[itemCount];
        int[] itemCounts = new int[itemCount];

        for (int i = 0; i < itemNames.Length; i++)
        {
            if (setStartData.ItemLists[i] != 0)
            {
                itemNames[i] = ItemTable.GetProperty(setStartData.ItemLists[i]).name;
                itemCounts[i] = setStartData.ItemCounts[i];
            }
            else
            {
                for (int k = 0; k < heroLists.Count; k++)
                {
                    if (heroLists[k] != 0)
                    {
                        itemNames[i] = HeroTable.GetProperty(heroLists[k]).name;
                        itemCounts[i] = 1;
                        heroLists[k] = 0;
                        break;
                    }
                }
            }
        }

        System.Collections.Generic.List<string> fightItemNames = new System.Collections.Generic.List<string>(itemNames);
        System.Collections.Generic.List<int> fightItemCounts = new System.Collections.Generic.List<int>(itemCounts);

        FightRatioItems.Instance.StartPlayItemsDes(fightItemNames, fightItemCounts);
    }
}
