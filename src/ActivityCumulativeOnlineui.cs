/*
 * Keeps one reward slot for each cumulative-online activity and sets each slot's claim button from
 * a server state. SetActivityInfo records the current activity and creates its slot the first time
 * through AddRewardSlot, then refreshes that slot's button. RefreshReward applies states again
 * from a full activity info message. InitSenderActivity then pairs the slots, by list position,
 * with the info slots that CumOnlineUi_Icon delivers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityCumulativeOnlineui : ActivityUIBase 
{
    /// <summary>
    /// Activity whose button UpdateRewardBtn adjusts; each SetActivityInfo call replaces it.
    /// </summary>
    protected int CurActivityID_CumOnline = 0;  //record Current Activityid
    protected bool Bis_Sender2_CumOnline = false;

    public ActivityInfoSlot[] m_InfoSlots;
    
    public UISprite TitileSprite;
    public GameObject rewardParentObj;

    /// <summary>
    /// Refilled by RefreshReward with the slots whose state is 2.
    /// </summary>
    List<ActivityUIRewardSlot> OverTimeList_CumOnline = new List<ActivityUIRewardSlot>();

    public void Start()
    {
        this.Localization();
        CurActivityType = ActivityUIConst.ActivityType.CumulativeOnline;
    }

    public void Localization()
    {
    }

    public IEnumerator SortReward()
    {
        UpdateRewardBtn();
        
        yield return new WaitForEndOfFrame();
    }


    //update btn state 
    void UpdateRewardBtn()
    {
        ActivityUIRewardSlot curslot = RewardList.Find(re => {
            if (re.ActivityID == CurActivityID_CumOnline)
            {
                return true;
            }
            else
            {
                return false;
            }
        });

        if (curslot == null)
            return;

        curslot.GetButton.gameObject.SetActive(true);

        if (curslot.State == 0)
        {
            curslot.GetButton.isEnabled = false;
        }
        else if (curslot.State == 1)
        {
            curslot.GetButton.isEnabled = true;
        }
        else if (curslot.State == 2)
        {
            curslot.GetButton.isEnabled = false;
        }
    }

    public void OnClickGoShop()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }

    public void AddRewardSlot(string text,int activityid,int state)
    {
        if (rewardParentObj == null || RewardPrefab == null)
        {
            NativeDebug.LogError("reward Parent Or reward Prefab is null");
            return;
        }
        // The button index is the list count before the slot is added, so with two slots present
        // the new one gets index 2, its own list position.
        ActivityUIRewardSlot slot = NGUITools.AddChild(rewardParentObj, RewardPrefab).GetComponent<ActivityUIRewardSlot>();
        if (slot != null)
        {
            slot.SetSlot(text, activityid);
            slot.SetBtnState(state, RewardList.Count);
            RewardList.Add(slot);
        }
        else
            NativeDebug.LogError("ActivityUIRewardSlot is null");
    }

    /// <summary>
    /// Updates every slot that matches an info entry's activity id, passing that entry's position
    /// in the info array as the index.
    /// </summary>
    public void RefreshReward(S2C_Activity_Info CurActivityInfo)
    {
        int curActivityId = 0;
        OverTimeList_CumOnline.Clear();
        for (int i = 0; i < CurActivityInfo.info.Length; i++)
        {
            for (int j = 0; j < RewardList.Count; j++)
            {
                if (RewardList[j].ActivityID == CurActivityInfo.info[i].activity_id)
                {
                    RewardList[j].SetBtnState(CurActivityInfo.info[i].state, i);

                    if (CurActivityInfo.info[i].state == 1 || CurActivityInfo.info[i].state == 2)
                    {
                        curActivityId = CurActivityInfo.info[i].activity_id;

                        if (CurActivityInfo.info[i].state == 2)
                        {
                            OverTimeList_CumOnline.Add(RewardList[j]);
                        }
                    }
                }
            }
        }
    }

    public void SetActivityInfo(string name, string reward, string notice, int activityid, int state, int issender)
    {
        CurActivityID_CumOnline = activityid;
        // Only an issender of exactly 1 sets the sender flag.
        b_IsSender = issender == 1 ? true : false;

        // A slot is created once per id, so later calls for the same activity only update its
        // button.
        if (!IsExistActivity(activityid))
        {
            AddRewardSlot(reward, activityid, state);
        }

        UpdateRewardBtn();
    }
    
    /// <summary>
    /// init info slot of each reward slot
    /// </summary>
    public void InitSenderActivity()
    {
        // Info slots must match reward slots one to one; if the counts differ, the error is logged
        // and no slot is initialized.
        int length = RewardList.Count;

        if (length != m_InfoSlots.Length)
        {
            NativeDebug.LogError("length isn't equal   length :" + length.ToString() + "  slot length  :" + m_InfoSlots.Length);
            return;
        }

        for (int i = 0; i < length; i++)
        {
            RewardList[i].InitSenderItem(m_InfoSlots[i]);
        }
    }
    
    public bool IsExistActivity(int id)
    {
        for (int i = 0; i < RewardList.Count; i++)
        {
            if (RewardList[i].ActivityID == id)
            {
                return true;
            }
        }
        return false;
    }
}
