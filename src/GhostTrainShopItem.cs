/*
 * Drives one purchasable entry in the ghost train shop. Setup takes a shop table row and checks
 * whether the star requirement is met. It works out how many purchases remain from the row's
 * BuyTime and the manager's shopInfos. It then fills the name, icon and price through SetupItem,
 * or through SetupHero when the sold item is a fragment. A click runs the purchase checks in order
 * and shows the first failure's message. If every check passes, it opens a confirm box, and
 * confirming calls GotoSendBuyProduct to send the request with the shop row id.
 */
using UnityEngine;

public class GhostTrainShopItem : MonoBehaviour {

    /// <summary>
    /// 物品名字。
    /// </summary>
    public UILabel Name;

    /// <summary>
    /// 物品图标。
    /// </summary>
    public UISprite Icon;

    public UISprite IconBg;

    /// <summary>
    /// 物品图集（装备图标）。
    /// </summary>
    public UIAtlas ItemIcon;

    /// <summary>
    /// 物品图集（装备图标）。
    /// </summary>
    public UIAtlas ItemIcon1;

    /// <summary>
    /// 消耗物图标。
    /// </summary>
    public UISprite consumeSprite;

    /// <summary>
    /// 消耗物数量。
    /// </summary>
    public UILabel consumeLbl;

    /// <summary>
    /// 消耗物ID。
    /// </summary>
    public int ConsumeID;

    /// <summary>
    /// 消耗数量。
    /// </summary>
    public int ConsumeCnt;

    /// <summary>
    /// 商品ID。
    /// </summary>
    public int iconID;

    /// <summary>
    /// 商品数量。
    /// </summary>
    public int iconCnt;

    public UISprite kuang;

    /// <summary>
    /// Set by Setup; OnClickBtn and GotoSendBuyProduct read it, so they need Setup to have run
    /// first.
    /// </summary>
    public GhostTrainShopTableData shopData;

    bool canBuy;

    public GameObject Obj_canBuy;
    public GameObject Obj_notCanBuy;
    public UILabel lbl_notCanBuy;
    public UILabel lbl_canBuyCount;
    /// <summary>
    /// Purchases still allowed for this row, computed in Setup; it can be 0 or below.
    /// </summary>
    int canBuyCount;
    

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// 购买
    /// </summary>
    public void OnClickBtn()
    {

        // The checks run in a fixed order (stars, then coins, then bag space, then remaining
        // count), so only the first failing one is reported.
        if (GhostTrainUIManager.Instance.CurInfo.totalStars < shopData.StarCondition)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Shop_Error2"));
            return;
        }

        if (GhostTrainUIManager.Instance.ghostTrainShop.coinCount < shopData.PriceItemCount)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Shop_Error1"));
            return;
        }

        // Only applies when the sold item goes into the bag. For example, with InvenMaxCount 100,
        // the purchase is blocked while ItemInvenCount is 101 or less.
        if (ItemTable.GetProperty(shopData.SellItemID).CheckInBag() &&
            UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount <=
            ItemInven.Instance.InvenMaxCount + 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Shop_Error3"));
            return;
        }

        if (canBuyCount <= 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuyCountOver"));
            return;
        }

        ItemTableData consumeData = ItemTable.GetProperty(ConsumeID);
        // The arguments are the price item's name, the price count as a string, the sold item's
        // name and the sold count.
        string temp = string.Format(
                InGameMessageTable.GetPropertyFromLanguage("DynamicBuyEnsure"),
            consumeData.name,
            ConsumeCnt + string.Empty,
            ItemTable.GetProperty(iconID).name, iconCnt);

        // The method name is passed as a string, so renaming GotoSendBuyProduct means changing
        // this argument too.
        MessageBoxUI.Instance.PushMessageBox(temp, gameObject, "GotoSendBuyProduct", InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Confirm"));
    }

    public void GotoSendBuyProduct()
    {
        GhostTrainUIManager.Instance.Send_GhostTrain_Shop(shopData.id);
    }

    public void Setup(GhostTrainShopTableData data)
    {
        shopData = data;
        ItemTableData curItemTableData = ItemTable.GetProperty(data.SellItemID);

        // For example, StarCondition 30 with totalStars 25 sets canBuy to false, which shows the
        // condition label and hides the buy-count label.
        canBuy = data.StarCondition <= GhostTrainUIManager.Instance.CurInfo.totalStars;
        lbl_notCanBuy.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Shop_Condition"), shopData.StarCondition);
        Obj_canBuy.SetActive(canBuy);
        Obj_notCanBuy.SetActive(!canBuy);
        lbl_canBuyCount.gameObject.SetActive(canBuy);
        int temp = -1;
        // With no record for this row the full BuyTime remains; otherwise the recorded count is
        // subtracted. For example, BuyTime 3 with count 1 leaves 2.
        ShopInfo findinfo = System.Array.Find(GhostTrainUIManager.Instance.shopInfos, rsh => rsh.id == data.id);
        if (findinfo == null)
        {
            temp = data.BuyTime;
        }
        else
        {
            temp = (data.BuyTime - findinfo.count);
        }

        canBuyCount = temp;

        lbl_canBuyCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), temp);

        if (curItemTableData.ItemType == ItemTypeEnum.kFragment ||
            curItemTableData.ItemType == ItemTypeEnum.kHeroFragment)
        {
            HeroTableData heroData = HeroTable.GetProperty(curItemTableData.OptionPoint[0]);
            SetupHero(heroData, curItemTableData.Name, shopData.SellItemCount, shopData.PriceItemID, shopData.PriceItemCount, data.SellItemID);
        }
        else
        {
            SetupItem(curItemTableData, shopData.SellItemCount, shopData.PriceItemID, shopData.PriceItemCount);
        }
    }

    public void SetupItem(ItemTableData Info, int count, int consumeId, int consumeCount)
    {
        if (Info == null)
        {
            Debug.LogError("ItemTableData 对象为空");
            return;
        }

        // AtlasType true selects ItemIcon1, otherwise ItemIcon; the price icon below uses the same
        // rule.
        if (Info.AtlasType)
        {
            Icon.atlas = ItemIcon1;
        }
        else
        {
            Icon.atlas = ItemIcon;
        }

        // These feed the confirm text in OnClickBtn.
        iconID = Info.ID;
        iconCnt = count;

        Name.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonBoxItemName"), Info.Name, count);

        // Plain items use a fixed green name and no grade frame. SetupHero switches to white with
        // a grade colour tag and shows the frame.
        Name.color = new Color32(61, 238, 5, 255);
        kuang.gameObject.SetActive(false);


        Icon.spriteName = Info.IconID;

        ConsumeID = consumeId;
        ConsumeCnt = consumeCount;

        ItemTableData consumeData = ItemTable.GetProperty(ConsumeID);

        consumeSprite.atlas = consumeData.AtlasType ? ItemIcon1 : ItemIcon;
        consumeSprite.spriteName = consumeData.IconID;

        consumeLbl.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonBoxItemName"), consumeData.Name, ConsumeCnt);
    }

    public void SetupHero(HeroTableData Info, string name, int count, int consumeId, int consumeCount, int itemId)
    {
        if (Info == null)
        {
            Debug.LogError("HeroTableData 对象为空");
            return;
        }

        // This stores the item id rather than the hero id, so the confirm text still reads the
        // item table name.
        iconID = itemId;
        iconCnt = count;

        // The sprite name comes from the hero row, so the icon uses the hero atlas.
        Icon.atlas = LinkObjects.Instance.HeroAtlas;

        string hNameString = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonBoxItemName"), name, count);

        // Both branches build the same string: a grade colour prefix from GetHeroGradeColor, then
        // the name, closed by NGUI's [-] tag.
        if (Info.HeroType == 4 || Info.HeroType == 3)
        {
            hNameString = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(Info.Colour), hNameString);
        }
        else
        {
            hNameString = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(Info.Colour), hNameString);
        }
        Name.color = new Color32(255, 255, 255, 255);
        Name.text = hNameString;

        kuang.gameObject.SetActive(true);
        kuang.spriteName = Info.GetGradeSpriteName();

        Icon.spriteName = Info.IconID;

        // The price icon and label are set up the same way as in SetupItem.
        ConsumeID = consumeId;
        ConsumeCnt = consumeCount;

        ItemTableData consumeData = ItemTable.GetProperty(ConsumeID);

        consumeSprite.atlas = consumeData.AtlasType ? ItemIcon1 : ItemIcon;
        consumeSprite.spriteName = consumeData.IconID;

        consumeLbl.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonBoxItemName"), consumeData.Name, ConsumeCnt);
    }
}
