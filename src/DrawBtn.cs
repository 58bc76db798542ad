/*
 * Drives one draw button on the draw screen. Setup fills it with a draw count and the item and
 * amount the draw costs, or SetupStepOver switches it to a finished face and disables it. A click
 * runs its checks in order: the draw period is open, enough is left in the boxes, there is room in
 * the hero and item inventories, and the player can pay the cost. The first failed check shows a
 * message box and stops. If every check passes, a confirm box calls GotoSendDrawList on this
 * object by name, and that asks JapanDrawUI to send the draw with the batch flag.
 */
using UnityEngine;

public class DrawBtn : MonoBehaviour
{
    public UILabel label_btn;   //抽取的文本

    public UILabel label_num;   //抽取的数目
    /// <summary>
    /// Holds the same number that label_num shows. The box check reads this field, while both
    /// inventory checks parse label_num.text again, so the two must agree; Setup writes both from
    /// one argument.
    /// </summary>
    public int txt_num;         //记录抽取数目
    public UISprite item_icon;  //抽取消耗道具的图标
    public UILabel item_label;  //抽取消耗道具的数量

    /// <summary>
    /// Decides whether the remaining-box check runs against txt_num, and is passed unchanged to
    /// Send_Draw_Draw.
    /// </summary>
    public bool bMany;          //是不是批量抽取

    /// <summary>
    /// Used by the cost check, by the confirm text and, in Setup, to choose the icon.
    /// </summary>
    public int consumeId;       //记录消耗的徽章id
    public int consumeNum;      //记录所需消耗徽章的数量


    /// <summary>
    /// obj_Normal and obj_StepOver are two alternate faces of the button: Setup shows the first and
    /// SetupStepOver shows the second.
    /// </summary>
    public UILabel lbl_stepOver;
    public GameObject obj_Normal;
    public GameObject obj_StepOver;

    // Use this for initialization
    void Start()
    {
        // The button caption is set once here, so Setup never changes it.
        label_btn.text = InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Btn");
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Resets the button to its normal face and enables it again, so a button that SetupStepOver
    /// finished can be reused. For example, Setup(10, id, 300, true) shows "10", stores 10 in
    /// txt_num and shows "x300" next to the cost item's icon.
    /// </summary>
    public void Setup(int label_btn_text, int item_icon_id, int item_label_Count_text, bool isMany)
    {
        obj_Normal.SetActive(true);
        obj_StepOver.SetActive(false);
        GetComponent<UIButton>().enabled = true;
        GetComponent<UIButton>().isEnabled = true;
        

        label_num.text = label_btn_text + "";
        txt_num = label_btn_text;

        consumeId = item_icon_id;
        consumeNum = item_label_Count_text;
        ItemTableData Itemdata = ItemTable.GetProperty(item_icon_id);
        // The item's AtlasType flag chooses which of the two shared item atlases holds the icon.
        // The atlas is set before the sprite name.
        item_icon.atlas = Itemdata.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas; 
        item_icon.spriteName = Itemdata.IconID;
        item_label.text = "x" + item_label_Count_text;

        bMany = isMany;
    }

    /// <summary>
    /// Changes only the face and the button state. The count, cost and bMany fields keep their last
    /// values.
    /// </summary>
    public void SetupStepOver()
    {
        obj_Normal.SetActive(false);
        obj_StepOver.SetActive(true);
        // Uses isEnabled here; Setup sets isEnabled back to true.
        GetComponent<UIButton>().isEnabled = false;

        lbl_stepOver.text = InGameMessageTable.GetPropertyFromLanguage("DrawStage_Finish");
    }

    /// <summary>
    /// Each check pushes its own message box and returns. The draw request is reached only through
    /// the confirm box at the end.
    /// </summary>
    public void OnClickDrawBtn()
    {
        if (!CheckIsOpen())
            return;
        //判断是否是抽宝箱且宝箱抽完的情况
        if (JapanDrawUI.Instance.CurDrawInfo.dropType == 3 || JapanDrawUI.Instance.CurDrawInfo.dropType == 4)
        {
            // When the box list is empty the remaining-count check is skipped entirely, and the
            // click goes on to the inventory checks.
            if (JapanDrawUI.Instance.boxInfoList.Count > 0)
            {
                int leftCount = 0;
                // Adds up itemCount over every box entry. For example, counts of 2, 0 and 3 give
                // 5.
                for (int i = 0; i < JapanDrawUI.Instance.boxInfoList.Count; i++)
                {
                    leftCount += JapanDrawUI.Instance.boxInfoList[i].itemCount;
                }
                if (leftCount == 0)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BoxAllDrawOut"));
                    return;
                }
                else
                {
                    // Only a batch draw is compared with txt_num. With 5 left, a batch of 10 is
                    // refused, while a single draw goes ahead as long as anything is left.
                    if (bMany && leftCount < txt_num)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BoxDrawNotEnough"));
                        return;
                    }
                }
            }
        }

        //判断背包空间类型
        if(JapanDrawUI.Instance.CurDrawInfo.getType == 0)   //抽取英雄类型
        {
            if (CheckIsHeroFull())
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopHeroInvenOver"));
                return;
            }
        }
        else if(JapanDrawUI.Instance.CurDrawInfo.getType == 1)  //抽取道具类型
        {
            if (CheckIsItemFull())
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopItemInvenOver"));
                return;
            }
        }
        else if(JapanDrawUI.Instance.CurDrawInfo.getType == 2)  //抽取道具跟英雄类型
        {
            // This draw type needs room in both inventories, and either failure shows the same
            // message.
            if(CheckIsHeroFull())
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopItemOrHeroInvenOver"));
                return;
            }
            if (CheckIsItemFull())
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopItemOrHeroInvenOver"));
                return;
            }
        }
        //判断消耗是抽取消耗的什么类型
        if (!checkIsConsumeEnough())
            return;
            
        // The confirm text puts the cost item's name and consumeNum into the localized format.
        ItemTableData ItemData = ItemTable.GetProperty(consumeId);

        string str = string.Format(InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Sure"), ItemData.name, consumeNum + "");
        // When confirmed, the box calls GotoSendDrawList on this gameObject by its name, so that
        // method name must stay as it is.
        MessageBoxUI.Instance.PushMessageBox(str, gameObject, "GotoSendDrawList", InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Confirm"));
    }

    public void GotoSendDrawList()
    {
        JapanDrawUI.Instance.Send_Draw_Draw(bMany);
    }

    //判断背包是否足够
    public bool CheckIsHeroFull()
    {
        // Free hero slots are the maximum minus the current count. With a maximum of 50, 45 heroes
        // held and a draw of 10, 5 < 10, so the inventory counts as full; an exact fit is allowed.
        int curHeroHadCount = HeroInven.Instance.InfoLists.Count;
        int curHeroMaxCount = UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount;
        if ((curHeroMaxCount - curHeroHadCount) < int.Parse(label_num.text))
        {
            return true;
        }
        return false;
    }

    public bool CheckIsItemFull()
    {
        int curItemHadCount = ItemInven.Instance.InvenMaxCount;
        int curItemMaxCount = UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount;
        // The inventory counts as full when ItemInvenCount is at or below InvenMaxCount plus the
        // draw count. For example, 100 <= 95 + 5 is full, so an exact fit is refused here, unlike
        // the hero check.
        if (curItemMaxCount <= (curItemHadCount + int.Parse(label_num.text)))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns true when the player holds at least consumeNum of consumeId. The 3001 branch
    /// compares the cost with gold and the 3002 branch with gem, and on a shortfall each offers a
    /// buy box that calls BuyGold or BuyGem here by name. Any other id is counted in the item
    /// inventory and only shows a shortage message.
    /// </summary>
    public bool checkIsConsumeEnough()
    {
        //特殊情况  消耗金币跟消耗宝石
        if (consumeId == 3001)
        {
            // Equal amounts pass; only a cost strictly larger than what is held fails.
            if (consumeNum > UserInfo.Instance.UserInfoData.gold)
            {
                string confirm = InGameMessageTable.GetPropertyFromLanguage("Buy");
                string context = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem2"), InGameMessageTable.GetPropertyFromLanguage("ItemType_Gold"));
                MessageBoxUI.Instance.PushMessageBox(context, gameObject, "BuyGold", confirm);
                return false;
            }
            else
                return true;
        }
        else if (consumeId == 3002)
        {
            if (consumeNum > UserInfo.Instance.UserInfoData.gem)
            {
                string confirm = InGameMessageTable.GetPropertyFromLanguage("Buy");
                string context = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem2"), InGameMessageTable.GetPropertyFromLanguage("Gem"));
                MessageBoxUI.Instance.PushMessageBox(context, gameObject, "BuyGem", confirm);
                return false;
            }
            else
                return true;
        }
        else            
        {
            ItemTableData ItemData = ItemTable.GetProperty(consumeId);
            if (consumeNum > ItemInven.Instance.GetItemCountByTableID(consumeId))
            {
                string str = string.Format(InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_LackItem"), ItemData.name);
                MessageBoxUI.Instance.PushMessageBox(str);
                return false;
            }
            else
                return true;
        }        
    } 

    //购买宝石
    public void BuyGem()
    {
        // Called by name from the shortfall box and passed on to the top bar's gem button.
        TopInfoUI.Instance.OnJewelButtonClick();
    }

    //购买金币
    public void BuyGold()
    {
        // Called by name from the shortfall box and passed on to the top bar's gold button.
        TopInfoUI.Instance.OnGoldButtonClick();
    }

    public bool CheckIsOpen()
    {
        // The window includes both ends: a serverTime equal to beginTime or endTime still counts
        // as open.
        if (JapanDrawUI.Instance.serverTime < JapanDrawUI.Instance.CurDrawInfo.beginTime || JapanDrawUI.Instance.serverTime > JapanDrawUI.Instance.CurDrawInfo.endTime)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_NotOpen"));
            return false;
        }
        return true;
    }
}
