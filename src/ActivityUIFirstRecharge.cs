/*
 * Shows the first-recharge activity as reward slots under rewardParentObj, and switches between a
 * go-to-shop button and the slot's claim button based on the slot's state. SetActivityInfo stores
 * the current activity id, adds a slot only if that id has none yet, and then updates the buttons.
 * RefreshReward applies server states to the slots with matching ids and collects the slots whose
 * state is 2. InitSenderActivity pairs slots with m_InfoSlots by index, so both must hold the same
 * number of entries. On SEA servers a text title replaces the title sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class ActivityUIFirstRecharge : ActivityUIBase
{
    public UIButton BtnGoShop;
    protected int CurActivityID_FirstRecharge;
    protected bool b_IsSender2_FirstRecharge = false;
    public ActivityInfoSlot[] m_InfoSlots;
    public UISprite TitileSprite;
    public GameObject rewardParentObj;
    private List<ActivityUIRewardSlot> overTimeList_FirstRecharge = new List<ActivityUIRewardSlot>();

    public ActivityUIFirstRecharge()
    {
    }

    /// <summary>
    /// Sets the shop button text first, then the activity type. On SEA servers the title is a
    /// localized label and the sprite is hidden; elsewhere only the sprite is shown.
    /// </summary>
    public void Start()
    {
        Localization();
        CurActivityType = ActivityUIConst.ActivityType.FirstRecharge;
        if (ClientSocket.Instance.IsSEA)
        {
            TitileLabel.text = InGameMessageTable.GetPropertyFromLanguage("FirstPay_SEA");
            TitileLabel.gameObject.SetActive(true);
            TitileSprite.gameObject.SetActive(false);
        }
        else
        {
            TitileLabel.gameObject.SetActive(false);
            TitileSprite.gameObject.SetActive(true);
        }
    }

    public void Localization()
    {
        BtnGoShop.GetComponentInChildren<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("FirstCharge_Goto_Pay");
    }   

    /// <summary>
    /// The buttons are updated before the first yield; the coroutine then ends after waiting for
    /// the end of the frame.
    /// </summary>
    public IEnumerator SortReward()
    {
        UpdateRewardBtn();
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Looks up the slot for CurActivityID_FirstRecharge and does nothing if there is none. State 0
    /// shows the shop button and hides the claim button; any other state hides the shop button and
    /// shows the claim button.
    /// </summary>
    private void UpdateRewardBtn()
    {
        ActivityUIRewardSlot activityUIRewardSlot = this.RewardList.Find((ActivityUIRewardSlot re) => re.ActivityID == this.CurActivityID_FirstRecharge);
        if (activityUIRewardSlot == null)
        {
            return;
        }
        activityUIRewardSlot.GetButton.gameObject.SetActive(true);
        if (activityUIRewardSlot.State == 0)
        {
            this.BtnGoShop.gameObject.SetActive(true);
            activityUIRewardSlot.GetButton.gameObject.SetActive(false);
        }
        else
        {
            this.BtnGoShop.gameObject.SetActive(false);
            activityUIRewardSlot.GetButton.gameObject.SetActive(true);
        }
    }

    public void OnClickGoShop()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }

    /// <summary>
    /// Needs both the parent and the prefab. The new slot gets its button state with index
    /// RewardList.Count, which is its position before it is added to RewardList.
    /// </summary>
    public void AddRewardSlot(string text, int activityid, int state)
    {
        if (rewardParentObj == null || RewardPrefab == null)
        {
            NativeDebug.LogError("reward Parent Or reward Prefab is null");
            return;
        }
        ActivityUIRewardSlot slot = NGUITools.AddChild(rewardParentObj, RewardPrefab).GetComponent<ActivityUIRewardSlot>();
        if (slot != null)
        {
            slot.SetSlot(text, activityid);
            slot.SetBtnState(state, RewardList.Count);
            RewardList.Add(slot);
        }
        else
        {
            NativeDebug.LogError("ActivityUIRewardSlot is null");
        }
    }

    /// <summary>
    /// overTimeList_FirstRecharge is cleared first. For each server entry i, every slot with the
    /// same activity id gets that entry's state with index i, and slots in state 2 are also added
    /// to the list.
    /// </summary>
    public void RefreshReward(S2C_Activity_Info CurActivityInfo)
    {
        overTimeList_FirstRecharge.Clear();
        for (int i = 0; i < CurActivityInfo.info.Length; i++)
        {
            for (int j = 0; j < RewardList.Count; j++)
            {
                if (RewardList[j].ActivityID == CurActivityInfo.info[i].activity_id)
                {
                    RewardList[j].SetBtnState(CurActivityInfo.info[i].state, i);
                    if (CurActivityInfo.info[i].state == 2)
                    {
                        overTimeList_FirstRecharge.Add(RewardList[j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A repeated id does not create a second slot: presence is checked through
    /// FirstRechargeUI.Instance's activityUIFirstRecharge before a slot is added.
    /// </summary>
    public void SetActivityInfo(string name, string reward, string notice, int activityid, int state, int issender)
    {
        CurActivityID_FirstRecharge = activityid;
        b_IsSender = issender == 1;
        if (!FirstRechargeUI.Instance.activityUIFirstRecharge.IsExistActivity(activityid))
        {
            AddRewardSlot(reward, activityid, state);
        }
        UpdateRewardBtn();
    }

    /// <summary>
    /// When the counts differ, it logs the error and leaves every slot unchanged.
    /// </summary>
    public void InitSenderActivity()
    {
        int count = RewardList.Count;
        if (count != m_InfoSlots.Length)
        {
            NativeDebug.LogError("length isn't equal   length :" + count.ToString() + "  slot length  :" + m_InfoSlots.Length);
            return;
        }
        for (int i = 0; i < count; i++)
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
