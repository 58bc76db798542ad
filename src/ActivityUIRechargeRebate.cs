/*
 * Recharge rebate page that sets its type, labels its button, and sends the player to the shop's
 * jewel tab.
 */
using UnityEngine;

public class ActivityUIRechargeRebate : ActivityUIBase
{

   


	// Use this for initialization
    public override void Start()
    {
        base.Start();
        CurActivityType = ActivityUIConst.ActivityType.RechargeRebate;
        StaticLabel[0].text = InGameMessageTable.GetPropertyFromLanguage("Vip_ConsumptionButton");
    }

    public void OnClickGoShop()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }
}
