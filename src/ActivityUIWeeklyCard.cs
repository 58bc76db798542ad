/*
 * Weekly card page. It shows the days left on the card item and, on each reward layout, shows
 * either a shop button or the claim button depending on the state of the card's reward row.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityUIWeeklyCard : ActivityUIBase
{
    public UIButton BtnGoShop=null;

    public UILabel Label_EndTime=null;

    public int ExpeirTime = 0;
    public long CreateTime = 0;

    public List<ItemInfo> _itemList = new List<ItemInfo>();

    public override void Start()
    {
        base.Start();
        CurActivityType = ActivityUIConst.ActivityType.WeeklyCard;

        // When the item with this fixed id is absent, the label keeps its default text.
        ItemInfo card = ItemInven.Instance.GetItem(8901);
        if (card != null)
        {
            long TotalDay = card.expire_time;
            // Any remainder rounds up to a whole day, so 90000 becomes 2.
            ExpeirTime = Mathf.CeilToInt(TotalDay / 86400f);
            Label_EndTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Week_CardLeft"), ExpeirTime);//失效剩余天数
        }
    }

    public  override void Localization()
    {
        base.Localization();
        string[] instr = {
           "WeekCard_GiftBag","ActivityWeekPackage_BuyButton"
        };
        for (int i = 0; i< instr.Length; i++)
        {
            StaticLabel[i].text = InGameMessageTable.GetPropertyFromLanguage(instr[i]);
        }
    }

    public override IEnumerator SortReward()
    {
        // The buttons are updated at once, before the base coroutine that this method returns
        // takes its first step.
        UpdateRewardBtn();
        return base.SortReward();
    }

    void UpdateRewardBtn()
    {
        // The row for CurActivityID decides the layout; with no such row nothing changes.
        ActivityUIRewardSlot activitySlot = RewardList.Find(re => re.ActivityID == CurActivityID);
        if(activitySlot == null)
        {
            return; 
        }

        activitySlot.GetButton.gameObject.SetActive(true);

        // State 0 shows only the shop button; any other state shows the days-left label and the
        // claim button.
        if (activitySlot.State == 0)
        {
            
            Label_EndTime.gameObject.SetActive(false);
            BtnGoShop.gameObject.SetActive(true);
            activitySlot.GetButton.gameObject.SetActive(false);
        }
        else
        {
            Label_EndTime.gameObject.SetActive(true);
            BtnGoShop.gameObject.SetActive(false);
           
            activitySlot.GetButton.gameObject.SetActive(true);
        }
    }

    public void OnClickGoShop()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }

      
    }
}
