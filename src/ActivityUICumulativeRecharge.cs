/*
 * Cumulative-recharge activity panel. After the base class repositions the reward table, each
 * slot's notice is formatted from its table description. The description receives the current
 * amount from the server's param and the target from m_InfoSlots ConditionValue1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityUICumulativeRecharge : ActivityUIBase
{

    // Use this for initialization
    public override void Start ()
   {
        base.Start ();
        CurActivityType = ActivityUIConst.ActivityType.CumulativeRecharge;
   }

   public override void Localization ()
   {
       base.Localization ();
   }

   #region Slot Action
   public override System.Collections.IEnumerator SortReward()
   {
       yield return new WaitForEndOfFrame();
        RewardParents.Reposition();
        RefreshRewardSlotNotice();
   }
    public void RefreshRewardSlotNotice()
    {
        if (m_InfoSlots == null)
        {
            return;
        }
        float curRmb = 0;
        for (int i = 0; i < RewardList.Count; i++)
        {
            // Reset per slot, so a slot with no matching info entry shows 0.
            curRmb = 0;
            for (int j = 0; j < ActivityInfo.Instance.CurActivityInfo.info.Length; j++)
            {
                if (RewardList[i].ActivityID == ActivityInfo.Instance.CurActivityInfo.info[j].activity_id)
                {
                    curRmb = ActivityInfo.Instance.CurActivityInfo.info[j].param;
                    break;
                }
            }
            float curCashDiplay;
            float tableCashDiplay;
            //서버 통화 단위X100
            if(ClientSocket.Instance.IsSEA)
            {
                // When IsSEA is set, both amounts are divided by 100 and rounded to two decimals
                // through a string. For example, 1999 becomes 19.99. Otherwise the raw values are
                // shown.
                curCashDiplay = float.Parse((curRmb / 100f).ToString("#0.00"));
                tableCashDiplay = float.Parse((m_InfoSlots[i].ConditionValue1 / 100f).ToString("#0.00"));
            }
            else
            {
                curCashDiplay = curRmb;
                tableCashDiplay = m_InfoSlots[i].ConditionValue1;
            }
            // The target comes from m_InfoSlots by slot position, so it must have at least as many
            // entries as RewardList.
            RewardList[i].SetNoticeText(string.Format(Table<ActivityRewardTableData>.GetProperty(RewardList[i].ActivityID).ActivityDescription, curCashDiplay, tableCashDiplay));
        }
    }
   #endregion
}
