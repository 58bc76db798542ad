/*
 * Drives the yearly-card activity panel: it tags itself with the YearlyCard type, localizes two
 * static labels, and before each reward sort decides whether the current activity's slot shows its
 * claim button or a shortcut to the shop.
 */
using UnityEngine;
using System.Collections;

public class ActivityUIYearlyCard : ActivityUIBase
{
	#region _NGUI Objects_
	public UIButton BtnGoShop;
	
	#endregion

	#region __Unity_Func__
	public override void Start()
	{
        base.Start();
        CurActivityType = ActivityUIConst.ActivityType.YearlyCard;
    }
	
	#endregion
	
	#region __Public_Func__
	/// <summary>
	/// Requires at least two StaticLabel entries; label i gets the localized text for key i.
	/// </summary>
	public override void Localization()
    {
        base.Localization();
        var stateText = new string[]
        {
            "YearCard_GiftBag",
            "ActivityWeekPackage_BuyButton"
        };
        for ( int i = 0; i < stateText.Length; ++i)
        {
            StaticLabel[i].text = InGameMessageTable.GetPropertyFromLanguage( stateText[i] );
        }
    }
    public override IEnumerator SortReward()
    {
        UpdateRewardBtn();
        return base.SortReward();
    }
    /// <summary>
    /// A slot in state 0 swaps its claim button for the shop button; any other state shows the
    /// claim button. With no slot for CurActivityID both buttons stay as they were.
    /// </summary>
    private void UpdateRewardBtn()
    {
        ActivityUIRewardSlot _slot = RewardList.Find(re => re.ActivityID == CurActivityID);
        if (_slot == null)
            return;

        _slot.GetButton.gameObject.SetActive(true);
        if (_slot.State == 0)
        {
            BtnGoShop.gameObject.SetActive(true);
            _slot.GetButton.gameObject.SetActive(false);
        }
        else
        {
            BtnGoShop.gameObject.SetActive(false);
            _slot.GetButton.gameObject.SetActive(true);
        }
    }

	#endregion



    public void OnClickGoShop()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }
}
