/*
 * Daily recharge page. After the rows are laid out, each row's notice is filled with that
 * activity's progress value from the current activity list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityUIRechargeGift : ActivityUIBase
{

    public override void Start()
    {
        base.Start();
        CurActivityType = ActivityUIConst.ActivityType.EveryDayRecharge;
    }

    public  override void Localization()
    {
       base.Localization();
    }

    public override IEnumerator SortReward()
    {
        yield return new WaitForEndOfFrame();
        // Notices are set after the end-of-frame reposition, once the rows exist.
        RewardParents.Reposition();
        RefreshRewardSlotNotice();
    }

    public void RefreshRewardSlotNotice()
    {
        float rechargeTotal = 0;

        foreach (ActivityUIRewardSlot tempSlot in RewardList)
        {
            rechargeTotal = 0;
            // A row whose id is missing from the list shows 0.
            for (int i = 0; i < ActivityInfo.Instance.CurActivityInfo.info.Length; i++)
            {
                if (tempSlot.ActivityID == ActivityInfo.Instance.CurActivityInfo.info[i].activity_id)
                {
                    rechargeTotal = ActivityInfo.Instance.CurActivityInfo.info[i].param;
                    break;
                }
            }
          
            float showRMB;
      

            if (ClientSocket.Instance.IsSEA)
            {
                // With IsSEA the value is divided by 100 and rounded to two decimals, so 12345
                // gives 123.45; otherwise it is shown unchanged.
                showRMB = float.Parse((rechargeTotal / 100f).ToString("#0.00"));
            }
            else
            {
                showRMB = rechargeTotal;
            }

            tempSlot.SetNoticeText(string.Format(Table<ActivityRewardTableData>.GetProperty(tempSlot.ActivityID).ActivityDescription, showRMB));

        }
    }
}
