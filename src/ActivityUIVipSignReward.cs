/*
 * VIP sign-in reward page. After the rows are laid out, it hides the higher rows for low VIP
 * levels and fills each notice with the login amount.
 */
using UnityEngine;
using System.Collections;

public class ActivityUIVipSignReward : ActivityUIBase
{
    public override void Start()
    {
        base.Start();
        CurActivityType = ActivityUIConst.ActivityType.VipSignReward;
    }

    public  override void Localization()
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
        float Rmb = ClientSocket.Instance._loginResult.rmb;

        if (ClientSocket.Instance.IsSEA)
        {
            Rmb = float.Parse((Rmb / 100f).ToString("#0.00"));
        }

        int index = 0;

        foreach (ActivityUIRewardSlot tempSlot in RewardList)
        {

            // Rows from position DisplayHighVip onward are hidden only while the player's VIP
            // level is below that value; with 5 and level 3, the sixth row and those after it are
            // hidden.
            if (index+1 > Table<GlobalTableData>.GetProperty("DisplayHighVip").Note
                && Table<GlobalTableData>.GetProperty("DisplayHighVip").Note > ClientSocket.Instance._loginResult.vip)
            {
                tempSlot.gameObject.SetActive(false);
            }
            else
            {
                tempSlot.gameObject.SetActive(true);
            }
                // Hidden rows still get their notice text.
                tempSlot.SetNoticeText(string.Format(Table<ActivityRewardTableData>.GetProperty(tempSlot.ActivityID).ActivityDescription, Rmb));
            index ++;
            
        }
    }
    
}
