/*
 * Level reward panel: after the base setup it waits for the end of the frame, repositions the
 * reward grid, then fills each slot's notice from its ActivityRewardTableData description, with
 * the player's account level as {0}.
 */
using UnityEngine;
using System.Collections;

public class ActivityUILevelReward : ActivityUIBase {

    public ActivityUILevelReward()
    {
    }

	public override void Start () {
	    base.Start();
        CurActivityType = ActivityUIConst.ActivityType.LevelReward;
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
        string level = UserInfo.Instance.UserInfoData.accountInfo.level.ToString();

        foreach (ActivityUIRewardSlot rewardSlot in RewardList)
        {
            rewardSlot.SetNoticeText(string.Format(Table<ActivityRewardTableData>.GetProperty(rewardSlot.ActivityID).ActivityDescription, level));
        }
    }
	
}
