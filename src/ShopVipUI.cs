/*
 * Shows the player's VIP panel in the shop: the current VIP name, a hint about the next grade, and
 * a progress label and bar. Setup does all the work. It reads the player's points from the login
 * result and the grade from UserInfo, looks up the current and next rows in VipTable, and writes
 * the labels. In SEA mode, point values are divided by 100 and rounded to two decimals before they
 * are shown.
 */
using UnityEngine;

public class ShopVipUI : MonoBehaviour {

    public UILabel lbl_Tip;
    public UILabel lbl_curVip;
    public UILabel lbl_GoToVip;

    public UILabel _labelVipProgress;
    public UISprite _spriteVipProgress;
    // Use this for initialization
    void Start () {
        lbl_GoToVip.text = InGameMessageTable.GetPropertyFromLanguage("Vip_Skip");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Setup()
    {
        Show();

        // When IsDisplayVip is 0 and IsAppStore parses as true, the panel is shown and then hidden
        // again, and none of the labels are updated. bool.Parse throws unless the string is "True"
        // or "False" (case-insensitive).
        if (Table<GlobalTableData>.GetProperty("IsDisplayVip").Note == 0)
        {
            if (bool.Parse(Table<GlobalTableData>.GetProperty("IsAppStore").StringNote) == true)
            {
                Hide();
                return;
            }
        }

        int curPoint = ClientSocket.Instance._loginResult.rmb;
        int curVipGrade = UserInfo.Instance.GetVipGrade();

        VipTableData curVipData = VipTable.GetPropertyFromGrade(curVipGrade);

        lbl_curVip.text = curVipData.Name;

        int nextVipGrade = curVipGrade + 1;
        // The next grade's row is fetched even at the maximum grade, but it is only read while the
        // grade is below the maximum.
        VipTableData NextVipData = VipTable.GetPropertyFromGrade(nextVipGrade);

        if (curVipGrade < Table<GlobalTableData>.GetProperty("VipMaxLevel").Note)
        {
            float needPoint;
            if(ClientSocket.Instance.IsSEA)
            {
                // For example, OpenPoint 5000 and 1234 points give 3766 / 100 = 37.66, formatted
                // as "37.66" and parsed back to 37.66.
                needPoint = float.Parse(((NextVipData.OpenPoint - curPoint) / 100f).ToString("#0.00"));
            }
            else
            {
                needPoint = NextVipData.OpenPoint - curPoint;
            }
            lbl_Tip.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Vip_NextVipTip2"), needPoint, NextVipData.Name);
        }
        else
        {
            lbl_Tip.text = InGameMessageTable.GetPropertyFromLanguage("Vip_MaxVipTip");
        }

        float curCalcPoint;
        // At the maximum grade the bar measures against the current grade's threshold instead of
        // the next one.
        float openPoint = (curVipGrade >= GlobalTable.GetNote("VipMaxLevel") ? curVipData.OpenPoint : NextVipData.OpenPoint);
        if (ClientSocket.Instance.IsSEA)
        {
            curCalcPoint = float.Parse((curPoint / 100f).ToString("#0.00"));
            openPoint = float.Parse((openPoint / 100f).ToString("#0.00"));
        }
        else
        {
            curCalcPoint = curPoint;
        }

        _labelVipProgress.text = string.Format(curCalcPoint.ToString() + "/" + openPoint.ToString());
        // For example, 1234 of 5000 gives a fill amount of 0.2468.
        _spriteVipProgress.fillAmount = (float)curCalcPoint / (float)openPoint;
    }

    public void OnClickGotoVip()
    {
        TownLobbyUI.Instance.OnVipButtonClick();
    }
}
