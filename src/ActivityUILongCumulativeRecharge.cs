/*
 * Long cumulative recharge panel: at the end of the frame the reward grid is repositioned, and
 * each slot's notice is rebuilt from its table description, with the matching entry's param as {0}
 * and the slot's ConditionValue1 as {1}.
 */
using UnityEngine;
using System.Collections;

public class ActivityUILongCumulativeRecharge : ActivityUIBase {

    public ActivityUILongCumulativeRecharge()
    {
    }

	public override void Start () {
	    base.Start();
        CurActivityType = ActivityUIConst.ActivityType.LongCumulativeRecharge;
	}

    public override void Localization()
    {
        base.Localization();
    }

    public override IEnumerator SortReward()
    {
        yield return new WaitForEndOfFrame();
        RewardParents.Reposition();
        RefreshRewardSlotNotice();
    }

    public void RefreshRewardSlotNotice()
    {
        if(m_InfoSlots == null){
            return;
        }
        
        float param = 0;
        // param comes from the CurActivityInfo entry with the slot's activity id and stays 0 if
        // none matches. m_InfoSlots is read at the same index j as the slot, so it needs an entry
        // for each slot in the same order.
        for (int j = 0; j < RewardList.Count; j++)
        {
            param = 0;
            for (int i = 0; i < ActivityInfo.Instance.CurActivityInfo.info.Length; i++)
            {
                if (RewardList[j].ActivityID == ActivityInfo.Instance.CurActivityInfo.info[i].activity_id)
                {
                    param = ActivityInfo.Instance.CurActivityInfo.info[i].param;
                    break;
                }
            }
            float ParamValue = 0;
            float ConditionValue1 = 0;
            // On SEA servers both values are divided by 100 and rounded to two decimals, so 12345
            // becomes 123.45; elsewhere they are used unchanged.
            if (ClientSocket.Instance.IsSEA)
            {
                ParamValue = float.Parse((param / 100f).ToString("#0.00"));
                ConditionValue1 = float.Parse((m_InfoSlots[j].ConditionValue1 / 100f).ToString("#0.00"));
            }
            else
            {
                ParamValue = param;
                ConditionValue1 = m_InfoSlots[j].ConditionValue1;
            }
            RewardList[j].SetNoticeText(string.Format(Table<ActivityRewardTableData>.GetProperty(RewardList[j].ActivityID).ActivityDescription, ParamValue, ConditionValue1));
        }
    }
}
