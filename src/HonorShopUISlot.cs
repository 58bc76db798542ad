using UnityEngine;

/// <summary>
/// One product card of the honour shop list: what it sells, how many, and its price in the points
/// of the selected tab. Buying sends Shop_Honor through HonorShopUI.
/// </summary>
public class HonorShopUISlot : MonoBehaviour
{
	public UISprite _icon;
	public UISprite _frame;
	public UILabel _labelName;
	public UILabel _labelCount;
	public UILabel _labelPrice;
	public UIDragCamera _dragCamera;

	private IntegralStoreTableData _data;

	public void Show(IntegralStoreTableData data, UIDraggableCamera scrollCamera)
	{
		_data = data;
		gameObject.SetActive(true);

		if (_dragCamera != null)
		{
			_dragCamera.draggableCamera = scrollCamera;
		}

		// A hero product shows the hero; account values and items show the item row.
		if (data.SellType == 2)
		{
			HeroTableData hero = HeroTable.GetProperty(data.SellItemID);
			if (hero != null)
			{
				_icon.atlas = LinkObjects.Instance.HeroAtlas;
				_icon.spriteName = hero.IconID;
				_frame.spriteName = hero.GetGradeSpriteName();
				_labelName.text = hero.Name;
			}
		}
		else
		{
			ItemTableData item = ItemTable.GetProperty(data.SellItemID);
			if (item != null)
			{
				_icon.atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
				_icon.spriteName = item.IconID;
				_frame.spriteName = item.GetGradeSpriteName();
				_labelName.text = item.Name;
			}
		}

		_labelCount.text = "x" + data.SellItemCount;
		_labelPrice.text = data.PriceItemCount.ToString("N0");
	}

	public void OnClickBuy()
	{
		if (_data == null || HonorShopUI.Instance == null)
		{
			return;
		}

		// The honour tab pays with honour points, the other tabs with transcend points.
		int balance = (HonorShopManager.Instance.CurrentConsumeState == HonorShopConsume.ConsumeHonor)
			? HonorShopManager.Instance.MySources
			: HonorShopManager.Instance.MyTransSources;

		if (balance < _data.PriceItemCount)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_ShopUI_PurchaseFail_kNotEnoughMoney"));
			return;
		}

		HonorShopUI.Instance.Send_ShopUI(_data.ID, _data.SellItemID, _data.SellItemCount, _data.PriceItemCount, _data.SellType);
	}
}
