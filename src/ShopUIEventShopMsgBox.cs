/*
 * Shows one event-shop product, looked up by id through ShopUI, and sends the purchase back to
 * ShopUI. Start localizes the fixed labels once, and Setup fills the product fields each time the
 * popup opens. Hide deactivates the popup and also closes the current MessageBoxUI box.
 */
using UnityEngine;

public class ShopUIEventShopMsgBox : MonoBehaviour
{	
	public UILabel _txtTitle;
	public UILabel _txtComment;
	public UILabel _txtBuy;
	
	public UILabel _lblExplain;
	public UILabel _lblPrice;
	public UISprite _imgProduct;
	public UISprite _imgPriceType;

	// Use this for initialization
	void Start ()
	{
		Localization();
	}

	/// <summary>
	/// A label keeps its scene text when the lookup returns null or empty, so a missing key never
	/// blanks it.
	/// </summary>
	void Localization()
	{
		string strMessage = string.Empty;
		
		strMessage = InGameMessageTable.GetPropertyFromLanguage("ShopUIEventShopMsgBox_Title");
		if (!string.IsNullOrEmpty(strMessage) && _txtTitle != null)
		{
			_txtTitle.text = strMessage;
		}

		strMessage = InGameMessageTable.GetPropertyFromLanguage("ShopUIEventShopMsgBox_Comment");
		if (!string.IsNullOrEmpty(strMessage) && _txtComment != null)
		{
			_txtComment.text = strMessage;
		}

		strMessage = InGameMessageTable.GetPropertyFromLanguage("ShopUIEventShopMsgBox_Buy");
		if (!string.IsNullOrEmpty(strMessage) && _txtBuy != null)
		{
			_txtBuy.text = strMessage;
		}
	}
	
	/// <summary>
	/// The popup is hidden instead of shown when ShopUI has no instance or the id yields no event
	/// data.
	/// </summary>
	public void Setup(int id)
	{
		EventStoreTableData curEventData = null;
		if (ShopUI.Instance != null)
		{
			ShopUI.Instance.GetEventShopDataFromID(id, out curEventData);
			
			if (curEventData != null)
			{
				Show();
				
				if (_lblExplain != null)
				{
					_lblExplain.text = curEventData.ToolTip;
				}
				
				if (_imgProduct != null)
				{
					_imgProduct.spriteName = curEventData.SellItemIcon;
				}
				
				if (_imgPriceType != null)
				{
					_imgPriceType.spriteName = curEventData.PriceItemIcon;
				}

				if (_lblPrice != null)
				{
					// N0 adds group separators and drops decimals per the current culture, so
					// 12000 shows as 12,000 under an English culture.
					_lblPrice.text = curEventData.priceItemCount.ToString("N0");
				}
			}

			else
			{
				Hide();
			}
		}

		else
		{
			Hide();
		}
	}
	
	public void OnClickPurchase()
	{
		// Hide runs before the purchase request is sent, so the popup and message box close first.
		Hide();
		ShopUI.Instance.Send_ShopUI_Purchase();
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);

		if (MessageBoxUI.Instance != null)
		{
			MessageBoxUI.Instance.OnCloseButtonClick();
		}
	}
} // end class
