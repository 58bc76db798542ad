/*
 * Shows one reward row of an activity page: its notice text, a strip of item and hero icons, and a
 * claim or buy button whose label and enabled state follow the row's state. Icons come either from
 * the reward table row for the activity id (SetSlot) or from server-sent slot data
 * (InitSenderItem). SetBtnState records the state and renames the object by it. RewardClick then
 * sends a reward request for the id, after checking bag space and, on VIP bag pages, the player's
 * gems.
 */
using UnityEngine;

/// <summary>
/// 活动奖励行
/// </summary>
public class ActivityUIRewardSlot : MonoBehaviour
{
    public UILabel Notice = null;

    public UILabel GetText = null;

    public UIButton GetButton = null;

    public UITable ItemParent = null;

    public GameObject ItemPrefab = null;

    public GameObject Arrows = null;

    public UIScrollView ScrollView = null;


    public UILabel titleText = null;

    public UILabel currentPrice = null;

    public UILabel lastPrice = null;


    /// <summary>
    /// Set by SetID or InitSenderItem; every table lookup and reward request in this class uses it.
    /// </summary>
    private int m_ActivityID;

    private ActivityRewardTableData activityRewardTable;

    
    /// <summary>
    /// Decided in SetBtnState from the manager's current type. RewardClick uses it to choose the
    /// gem-checked purchase path, reading prices from activityRewardTable.
    /// </summary>
    private bool buyVip;
    public int ActivityID
    {
        get
        {
            return m_ActivityID;
        }
    }

    /// <summary>
    /// -1 until SetBtnState runs; after that 0 is not yet claimable, 1 claimable and 2 already
    /// claimed, matching the labels SetBtnState picks.
    /// </summary>
    private int m_State = -1;

    public int State
    {
        get
        {
            return m_State;
        }
    }

    public void SetSlot(string notice,int id)
    {
        if (Notice != null)
        {
            Notice.text = notice;
        }
        
        // The id is stored before AddItem, which looks up the table row by it.
        SetID(id);
        AddItem();
    }

    public void SetID(int id)
    {
        m_ActivityID = id;
    }


    void AddItem()
    {
        if (ItemPrefab == null)
        {
            return;
        }

        ActivityRewardTableData m_TableInfo = Table<ActivityRewardTableData>.GetProperty(m_ActivityID);
        ActivityUIItem newItem = null;

        int CurCount = 0;
        // ItemLists drives the loop, and HeroLists and ItemCounts are read at the same index, so
        // they need at least as many entries.
        for (int i = 0; i < m_TableInfo.ItemLists.Length; i++)
        {
            if (m_TableInfo.ItemLists[i] != 0)
            {
                newItem = NGUITools.AddChild(ItemParent.gameObject, ItemPrefab).GetComponent<ActivityUIItem>();
                newItem.SetItem(m_TableInfo.ItemLists[i], m_TableInfo.ItemCounts[i].ToString(), false);
                CurCount++;
            }
            if (m_TableInfo.HeroLists[i] != 0)
            {
                newItem = NGUITools.AddChild(ItemParent.gameObject, ItemPrefab).GetComponent<ActivityUIItem>();
                newItem.SetItem(m_TableInfo.HeroLists[i], string.Empty, true);
                CurCount++;
            }
            if (newItem != null && ScrollView != null)
            {
                newItem.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }
        }

        if (Arrows != null)
        {
            // More than four icons shows the arrows: 3 items and 2 heroes give 5, so they appear.
            Arrows.SetActive(CurCount > 4);
        }

        if (titleText != null)
        {
            titleText.text = m_TableInfo.Name;
        }
       

        ItemParent.Reposition();
    }

    //当发包的时候，我们需要的道具会在客户端创建生成。
    // 模式的 例如 限时充值之类的。
    public void InitSenderItem(ActivityInfoSlot temp)
    {
        if (ItemPrefab == null)
        {
            return;
        }
        // Server slots carry their own id, which replaces any earlier one.
        m_ActivityID = temp.ID;

        ActivityUIItem newItem = null;
        int CurCount = 0;
        for (int i = 0; i < temp.ItemIDs.Length; i++)
        {
            if (temp.ItemIDs[i] != 0)
            {
                newItem = NGUITools.AddChild(ItemParent.gameObject, ItemPrefab).GetComponent<ActivityUIItem>();
                // ItemCount is paired with ItemIDs by index. Heroes are added after all items and
                // carry no count.
                newItem.SetItem(temp.ItemIDs[i], temp.ItemCount[i].ToString(), false);
                CurCount++;
            }
            if (newItem != null && ScrollView != null)
            {
                newItem.GetComponent<UIDragScrollView>().scrollView = ScrollView;
            }

        }
        for (int i = 0; i < temp.HeroIDs.Length; i++)
        {
            if (temp.HeroIDs[i] != 0)
            {
                newItem = NGUITools.AddChild(ItemParent.gameObject, ItemPrefab).GetComponent<ActivityUIItem>();
                newItem.SetItem(temp.HeroIDs[i], string.Empty, true);
                CurCount++;
            }
        }

        if (Arrows != null)
        {
            Arrows.SetActive(CurCount > 4);
        }
    }


    public void SetBtnState(int state, int index)
    {
        // Offsetting by 10 gives indexes 0 to 89 two-digit suffixes, so comparing names as text
        // also keeps index order.
        index += 10;

        m_State = state;


        buyVip = false;

        // The purchase path depends on the manager's current type at the time of this call, not on
        // this row's own activity.
        if (ActivityUIManager.Instance.CurActivityType == ActivityUIConst.ActivityType.VipBag)
        {
            buyVip = true;

            activityRewardTable = Table<ActivityRewardTableData>.GetProperty(m_ActivityID);
            // ConditionType2 is shown as the earlier price and ConditionValue2 as the current one.
            // RewardClick compares the player's gems with ConditionValue2.
            currentPrice.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("VipBagBeforePrice"), activityRewardTable.ConditionType2);
            lastPrice.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("VipBagNowPrice"), activityRewardTable.ConditionValue2);
        }

        if (state == 0)
        {
            GetText.text = InGameMessageTable.GetPropertyFromLanguage("Activity_NotReceiving");
            GetButton.isEnabled = false;
            gameObject.name = ("bNotGainReward") + index.ToString();
        }
        else if (state == 1)
        {
            GetText.text = InGameMessageTable.GetPropertyFromLanguage("Activity_Received");
            GetButton.isEnabled = true;

            if (ActivityUIManager.Instance.CurActivityType == ActivityUIConst.ActivityType.VipBag)
            {
                GetText.text = InGameMessageTable.GetPropertyFromLanguage("Buy");
            }


            // Names start with a for claimable, b for not yet claimable and c for claimed; for
            // example, a claimable row at index 0 becomes aGainReward10.
            gameObject.name = ("aGainReward") + index.ToString();


        }
        else if (state == 2)
        {
            GetText.text = InGameMessageTable.GetPropertyFromLanguage("Activity_HaveReceived");
            GetButton.isEnabled = false;


            if (ActivityUIManager.Instance.CurActivityType == ActivityUIConst.ActivityType.VipBag)
            {
                GetText.text = InGameMessageTable.GetPropertyFromLanguage("HaveBuy");
            }

            gameObject.name = ("cGainedReward") + index.ToString();
        }
    }

    public void SetLastOrderName(int id)
    {
        // Uses the claimed prefix with the raw id, without the offset that SetBtnState adds.
        gameObject.name = ("cGainedReward") + id.ToString();
    }

	public void RewardClick()
	{
        TownLobbyUI.Instance.UpdatePointLabel();
        // Bag space is checked before either path, so a full bag stops both claims and purchases.
        if(!QuestManager.Instance.EnoughItemCntInBag(1, 1))
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ActivityReward_InventoryMaxTip"));
            return;
        }
        if (buyVip)
        {
            if (activityRewardTable != null)
            {
                if (UserInfo.Instance.UserInfoData.gem < activityRewardTable.ConditionValue2)
                {
                    // With too few gems, the message box receives this object and the name of the
                    // BuyDiamond method below as its action.
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), gameObject,
                        "BuyDiamond", InGameSystemMessage.GetPropertyFromLanguage("Ok"));

                    return;
                }
                else
                {
                    // The id is recorded on ActivityInfo before sending, and the user info request
                    // that follows updates the gem count.
                    ActivityInfo.Instance.getRewardId = ActivityID;
                    Send_Buy_Reward();
                    UserInfo.Instance.SendUserInfo(false);//更新钻石数据
                    return;   
                }
            }
            else
            {
                Debug.LogError("m_ActivityID:" + m_ActivityID + "is null");
                return;
            }
        }
        else
        {
            ActivityInfo.Instance.getRewardId = ActivityID;
            Send_Get_Reward();
        }
	}

    public void SetNoticeText(string text)
    {
        Notice.text = text;
    }

    //======================================

    //发送信息给服务器端
	void Send_Get_Reward()
	{
        C2S_Activity_Get_Reward TempGetRewardBson = new C2S_Activity_Get_Reward();
        TempGetRewardBson.activityID = m_ActivityID;

		CPacket TempPacket = new CPacket();
		TempPacket.AddBsonPacket(TempGetRewardBson, PacketType.Activity_GetReward);

		ClientSocket.Instance.SendPacketWaitRequest(TempPacket);

        // The tab marker is cleared only when neither the first-recharge screen nor the
        // cumulative-online screen is flagged.
        if (!FirstRechargeUI.Instance.isClickFirstRecharge && !CumulativeOnlineUi.Instance.isClickCumulativeOnline)
        {
            ActivityRewardTableData tempActivityReward = Table<ActivityRewardTableData>.GetProperty(m_ActivityID);
            ActivityUIManager.Instance.TabDic[tempActivityReward.ActivityType].SetNewIcon(false);
        }
	}

    void Send_Buy_Reward()
    {
        C2S_Activity_Get_Reward TempGetRewardBson = new C2S_Activity_Get_Reward();
        TempGetRewardBson.activityID = m_ActivityID;

        CPacket TempPacket = new CPacket();
        // Purchases use the same request type as plain claims. Unlike Send_Get_Reward, this method
        // clears the tab marker without any screen check.
        TempPacket.AddBsonPacket(TempGetRewardBson, PacketType.Activity_GetReward);

        ClientSocket.Instance.SendPacketWaitRequest(TempPacket);

        ActivityRewardTableData tempActivityReward = Table<ActivityRewardTableData>.GetProperty(m_ActivityID);
        ActivityUIManager.Instance.TabDic[tempActivityReward.ActivityType].SetNewIcon(false);
    }

    void BuyDiamond()
    {
        // TopInfoUI switches to the shop state before the jewel tab opens.
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kActivityUIshop);
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();            
        }
        
    }

    public void OnClickSlot()
    {
    }
}
