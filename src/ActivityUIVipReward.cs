/*
 * VIP reward page that refreshes its grade, point total and progress toward the next grade every
 * time it is shown.
 */
using UnityEngine;

public class ActivityUIVipReward : ActivityUIBase
{
    public UILabel VipGradeLabelInTitle;
    public UILabel VipGradeInGiftTitile;

    public UILabel VipExpLabel;
    public UILabel VipPointLabelInTitle;
    public UILabel VipUpGradeLabelInTitle;


    public UISprite VipExpForeSprite;

    public UIButton VipBuyButton;
    // Use this for initialization
    public override void Start()
    {
        base.Start();
    }

    public  override void Localization()
    {
        base.Localization();
    }

    public override void Show()
    {
        base.Show();
        // Values are read again on each Show, not cached.
        RefreshVipWindow();
    }

    public void RefreshVipWindow()
    {
        VipGradeLabelInTitle.text = UserInfo.Instance.GetVipTableData().Name;
        // Targets the next grade; when the table has no row for it, the current grade's row is
        // used instead.
        VipTableData curVipTable = VipTable.GetPropertyFromGrade(UserInfo.Instance.GetVipGrade()+1);
        if (curVipTable == null)
        {
            curVipTable = VipTable.GetPropertyFromGrade(UserInfo.Instance.GetVipGrade());
        }
            
        // The progress text, fill bar and upgrade hint all use the same target row and the point
        // value from the login result.
        string curVipPointString = string.Format("{0}/{1}", ClientSocket.Instance._loginResult.rmb, curVipTable.OpenPoint);
        VipExpLabel.text = curVipPointString;
        VipExpForeSprite.fillAmount = ClientSocket.Instance._loginResult.rmb / curVipTable.OpenPoint;
        VipPointLabelInTitle.text = "当前VIP点数： " + ClientSocket.Instance._loginResult.rmb;


        VipUpGradeLabelInTitle.text = string.Format("花费{0}点VIP点数即可升级为{1}", curVipTable.OpenPoint, curVipTable.Name);

    }


    

}
