/*
 * One row of the guild shop. InitSlot loads a GuildGoodTableData into the labels and decides
 * whether the guild level locks the item. OnEnable lifts that lock once the guild has reached the
 * level. A click runs several checks before opening a confirm box, whose callback registers this
 * slot with the shop and sends the purchase. DecreaseBuyTime lowers the remaining count and
 * deducts the price from the member's points.
 */
using UnityEngine;

public class GuildShopUISlot : MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel PriceLabel;
	public UILabel CountLabel;
	public UILabel BuyTimesLabel;
	public UISprite PriceIcon;
	public UISprite ItemSprite;
    public UISprite HeroIconBack;
	public UIDragCamera DragCamera;

	private GuildGoodTableData m_GoodData;
	private int m_BuyTime;
	private bool b_IsLimit = false;

	public int BuyTimes
	{
		get { return m_BuyTime; }
		set
		{
			// A negative count is logged but still stored.
			if (value < 0)
			{
				NativeDebug.LogError("item times is error");
			}
			m_BuyTime = value;
		}
	}

	public int ItemID { get { return m_GoodData.ID; } }

	private void OnClickProduct()
	{
		// Checks run in order: level lock (silent), bag space, remaining buys, then points against
		// the price. The first failure shows its message and stops.
		if (b_IsLimit) { return; }
		if(!QuestManager.Instance.EnoughItemCntInBag(1, 1))
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InventoryMaxTip_ClearUpBuy"));
			return;
		}
		if (m_BuyTime <= 0)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuyCountOver"));
			return;
		}
		if (m_GoodData.BuyItemCount > GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildGoodCanNotBuy"));
			return;
		}
		// Confirming calls SendPurchaseMessage on this gameObject by name, so that method must
		// keep its name.
		MessageBoxUI.Instance.PushMessageBox(
		m_GoodData.BuyItemIcon,
		m_GoodData.Name,
		m_GoodData.BuyItemCount.ToString(),
		gameObject, "SendPurchaseMessage", InGameMessageTable.GetPropertyFromLanguage("Buy"));	//购买
	}

	public void InitSlot(GuildGoodTableData tempdata)
	{
		m_GoodData = tempdata;
		m_BuyTime = tempdata.BuyTime;

		NameLabel.text = tempdata.Name;
		CountLabel.text = tempdata.Tip;
        // IconType 0 uses the hero atlas and shows its backing frame; 1 uses the item atlas; any
        // other value falls back to ItemAtlasPlus.
        if (tempdata.IconType == 0)
        {
            ItemSprite.atlas = LinkObjects.Instance.HeroAtlas;
            HeroIconBack.gameObject.SetActive(true);
        }
        else if (tempdata.IconType == 1)
        {
            ItemSprite.atlas = LinkObjects.Instance.ItemAtlas;
            HeroIconBack.gameObject.SetActive(false);
        }
        else
        {
            ItemSprite.atlas = LinkObjects.Instance.ItemAtlasPlus;
            HeroIconBack.gameObject.SetActive(false);
        }
		ItemSprite.spriteName = tempdata.SellItemIcon;
        BuyTimesLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), m_BuyTime);		
		DragCamera.draggableCamera = GuildAtlarUIManager.Instance.AtlarShopUI.DragCamera;

		// When the guild is below the item's level, the price label shows the level requirement,
		// centered, with no currency icon.
		if (SociatyInfo.Instance.GuildInfo.Guild.Level < tempdata.GuildLevel)
		{
			b_IsLimit = true;
			PriceLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBuyLevelLimit"), tempdata.GuildLevel);
			PriceLabel.pivot = UIWidget.Pivot.Center;
			PriceIcon.spriteName = string.Empty;
		}
		else
		{
			b_IsLimit = false;
			PriceLabel.text = tempdata.BuyItemCount.ToString();
			PriceLabel.pivot = UIWidget.Pivot.Right;
			PriceIcon.spriteName = tempdata.BuyItemIcon;
		}
	}

	public void IsBagEnough()
	{

	}

	public void SetTimesLabel(int time)
	{
		m_BuyTime = time;
		BuyTimesLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), m_BuyTime);
	}

	public void SetPriceLabel()
	{

	}

	void OnEnable()
	{
		// b_IsLimit is only set by InitSlot, so m_GoodData is read here only after it has been
		// assigned.
		if (b_IsLimit && SociatyInfo.Instance.GuildInfo.Guild.Level >= m_GoodData.GuildLevel)
		{
			b_IsLimit = false;
			PriceLabel.text = m_GoodData.BuyItemCount.ToString();
			PriceLabel.pivot = UIWidget.Pivot.Right;
			PriceIcon.spriteName = m_GoodData.BuyItemIcon;
		}
	}

	private void SendPurchaseMessage()
	{
		// The shop is told which slot is buying before the request goes out.
		GuildAtlarUIManager.Instance.AtlarShopUI.CurShopUISlot = this;
		GuildAtlarUIManager.Instance.AtlarShopUI.Send_Guild_Purchase(m_GoodData.ID);
	}

	public void DecreaseBuyTime()
	{
		m_BuyTime--;
		BuyTimesLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), m_BuyTime);
		GuildUIWithJoin.Instance.OwnMember.Message.AppointPoint -= m_GoodData.BuyItemCount;
	}

}
