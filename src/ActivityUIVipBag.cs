/*
 * VIP bag page. It sets its type, localizes its title, and after laying out the rows fills each
 * notice with one amount taken from the login result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class ActivityUIVipBag : ActivityUIBase
{
    // Use this for initialization
    public override void Start()
    {
        base.Start();
        CurActivityType = ActivityUIConst.ActivityType.VipBag;
    }

    public  override void Localization()
    {
        // Replaces the base localization rather than extending it, and fills only the first static
        // label.
        string[] instr = {
           "VIPBag"
        };
        for (int i = 0; i < instr.Length; i++)
        {
            StaticLabel[i].text = InGameMessageTable.GetPropertyFromLanguage(instr[i]);
        }
    }

    public override IEnumerator SortReward()
    {
        yield return new WaitForEndOfFrame();
        RewardParents.Reposition();
        RefreshRewardSlotNotice();
    }

    public void RefreshRewardSlotNotice()
    {
        float Rmb = ClientSocket.Instance._loginResult.rmb;
        float showRmb;
        // With IsSEA the amount is divided by 100 and rounded to two decimals, so 12345 becomes
        // 123.45. Every row gets the same value.
        if (ClientSocket.Instance.IsSEA)
        {
         
            showRmb = float.Parse((Rmb / 100f).ToString("#0.00"));
        }
        else
        {
            showRmb = Rmb;
        }
               

        for (int i = 0; i < RewardList.Count; i++)
        {
            RewardList[i].SetNoticeText(string.Format(Table<ActivityRewardTableData>.GetProperty(RewardList[i].ActivityID).ActivityDescription, showRmb));        
        }
    }
}
