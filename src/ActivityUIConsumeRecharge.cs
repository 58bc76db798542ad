/*
 * Consume-recharge activity panel. After the base class repositions the reward table one frame
 * later, each slot's notice is rewritten from its ActivityRewardTableData description. The
 * description receives the slot's current param value and the matching m_InfoSlots
 * ConditionValue1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActivityUIConsumeRecharge : ActivityUIBase
{

    public UILabel consumeRmbDesLabel;
    public override void Start()
    {
        base.Start();
        CurActivityType = ActivityUIConst.ActivityType.ConsumeRecharge;
        consumeRmbDesLabel.text = InGameMessageTable.GetPropertyFromLanguage("ActivityUIConsumeRecharge_Label1");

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
        float curConsumeRmb = 0;
        for (int i = 0; i < RewardList.Count; i++)
        {
            // Reset per slot, so a slot with no matching info entry shows 0.
            curConsumeRmb = 0;
            for (int j = 0; j < ActivityInfo.Instance.CurActivityInfo.info.Length; j++)
            {
                if (RewardList[i].ActivityID == ActivityInfo.Instance.CurActivityInfo.info[j].activity_id)
                {
                    curConsumeRmb = ActivityInfo.Instance.CurActivityInfo.info[j].param;
                    break;
                }
            }
            float curRmb = curConsumeRmb;
            // m_InfoSlots is indexed by slot position, so it must have at least as many entries as
            // RewardList.
            float tableRmb = m_InfoSlots[i].ConditionValue1;
            RewardList[i].SetNoticeText(string.Format(Table<ActivityRewardTableData>.GetProperty(RewardList[i].ActivityID).ActivityDescription, curRmb, tableRmb));
        }
    }
    #endregion
}
