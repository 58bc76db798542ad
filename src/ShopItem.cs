/*
 * Draws one store entry and starts its purchase. Each Show overload fills the icon, name, cost
 * icon and count, and stores the item, cost and uid in public fields. OnClickProduct checks
 * inventory room and balance, then asks for confirmation. The confirmation box calls
 * GotoSendBuyProduct by name, which passes the stored fields to DynamicStore.Instance.BuyProduct.
 */
using UnityEngine;

public class ShopItem : MonoBehaviour{

	public UILabel Name;
	public UISprite Icon;
	public UISprite IconBg;//icon的背景
	public UILabel Number;
	public UIAtlas ItemIcon;
	public UIAtlas ItemIcon1;

	public UISprite consumeSprite;//消耗道具的图标
	public UILabel consumeLbl;//消耗道具数量
	
	public int ConsumeID;
	public int ConsumeCnt;
	public int iconID;
	public int iconCnt;
	public UISprite kuang;

	/// <summary>
	/// Store entry uid passed to BuyProduct; the item table id is kept in iconID.
	/// </summary>
	public int productId;//商品ID


	#region 商品栏的初始化

	/// <summary>
	/// Item entries use ItemIcon1 when AtlasType is set, else ItemIcon, and hide the kuang frame.
	/// </summary>
	public void Show(ItemTableData Info, int count, int consumeId , int consumeCount  , int hasBuy  ,int uid)
	{
		if (Info == null)
		{
			Debug.LogError("ItemTableData 对象为空");
			return;
		}

		if(Info.AtlasType)
		{
			Icon.atlas = ItemIcon1;
		}
		else
		{
			Icon.atlas = ItemIcon;
		}

		iconID = Info.ID ;
		iconCnt = count;
		Name.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonBoxItemName"), Info.Name, count);
		Name.color = new Color32(61,238,5,255);
		
        kuang.gameObject.SetActive(false);
		Icon.spriteName = Info.IconID;
		ConsumeID = consumeId;
		ConsumeCnt = consumeCount;
		ItemTableData consume = ItemTable.GetProperty(consumeId);
		// Cost ID 3201, the value DynamicStore keeps as suipianId, uses a fixed sprite from
		// GameUIAtlas instead of its table icon.
		if(ConsumeID == 3201)//3201
		{
			consumeSprite.atlas = LinkObjects.Instance.GameUIAtlas;
			consumeSprite.spriteName = "icon_chip2";
		}
		else
		{
			consumeSprite.atlas = consume.AtlasType ? ItemIcon1 : ItemIcon;
			consumeSprite.spriteName = consume.IconID;
		}
		consumeLbl.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonBoxItemName"), consume.Name, ConsumeCnt);


		// Bought entries are dimmed to alpha 100 of 255 and their UIButton is disabled; any other
		// hasBuy value restores full alpha and re-enables the button.
		if(hasBuy == 1)
        {
        	Icon.color = new Color32(255,255,255,100);
        	IconBg.color = new Color32(255,255,255,100);
        	GetComponent<UIButton>().enabled = false;
        }
        else
        {
        	GetComponent<UIButton>().enabled = true;
        	Icon.color = new Color32(255,255,255,255);
        	IconBg.color = new Color32(255,255,255,255);
        }

		productId = uid;
	}

	/// <summary>
	/// Hero fragments use HeroAtlas and show the kuang grade frame. iconID comes from itemId
	/// because Info is a hero row, not an item row.
	/// </summary>
	public void Show(HeroTableData Info, string name, int count, int consumeId , int consumeCount  , int hasBuy  ,int uid , int itemId)
	{
		if (Info == null)
		{
			Debug.LogError("HeroTableData 对象为空");
			return;
		}

		iconID = itemId ;
		iconCnt = count;
		Icon.atlas = LinkObjects.Instance.HeroAtlas ;
		string nameStr =  string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonBoxItemName"), name, count);
		// The name is wrapped in the grade colour tag and closed with [-].
		if(Info.HeroType != 4 && Info.HeroType != 3)
			nameStr = string.Format("{0}{1}[-]",HeroGradeColor.GetHeroGradeColor(Info.Colour),nameStr);
		else
			nameStr = string.Format("{0}{1}[-]",HeroGradeColor.GetHeroGradeColor(Info.Colour),nameStr);
		Name.color = new Color32(255,255,255,255);
		Name.text = nameStr;
		
		
		kuang.gameObject.SetActive(true);
		kuang.spriteName = Info.GetGradeSpriteName();
		Icon.spriteName = Info.IconID;
		ConsumeID = consumeId;
		ConsumeCnt = consumeCount;
		ItemTableData consume = ItemTable.GetProperty(ConsumeID);
		if(ConsumeID == 3201)//3201
		{
			consumeSprite.atlas = LinkObjects.Instance.GameUIAtlas;
			consumeSprite.spriteName = "icon_chip2";
		}
		else
		{
			consumeSprite.atlas = consume.AtlasType ? ItemIcon1 : ItemIcon;
			consumeSprite.spriteName = consume.IconID;

		}
		consumeLbl.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DragonBoxItemName"), consume.Name, ConsumeCnt);
		
		if(hasBuy == 1)
        {
        	Icon.color = new Color32(255,255,255,100);
        	IconBg.color = new Color32(255,255,255,100);
        	GetComponent<UIButton>().enabled = false;
        }
        else
        {
        	GetComponent<UIButton>().enabled = true;
        	Icon.color = new Color32(255,255,255,255);
        	IconBg.color = new Color32(255,255,255,255);
        }
		
		productId = uid;
	}
	#endregion
	
	/// <summary>
	/// Checks run in order and stop at the first failure: inventory room first, then balance.
	/// Confirmation is asked only after both pass.
	/// </summary>
	public void OnClickProduct()
	{
		//购买道具
		
		if(CheckIsItemFull() )
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LabelShopItemInvenOver"));
			return;
		}
		
		if(!checkIsConsumeEnough())
		{
			return;
		}

		ItemTableData lackItemData = ItemTable.GetProperty(ConsumeID);
		
		string str = string.Format (InGameMessageTable.GetPropertyFromLanguage("DynamicBuyEnsure"),lackItemData.name,ConsumeCnt+"", ItemTable.GetProperty(iconID).name,iconCnt);
		MessageBoxUI.Instance.PushMessageBox(str,gameObject,"GotoSendBuyProduct",InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Confirm"));
	}

	public void GotoSendBuyProduct()
	{
		DynamicStore.Instance.BuyProduct(productId,ConsumeID,ConsumeCnt,iconID,iconCnt);
	}

	/// <summary>
	/// 判断身上道具是否已满
	/// </summary>
	/// <returns><c>true</c> if this instance is item full; otherwise, <c>false</c>.</returns>
	public bool CheckIsItemFull()
	{
		// Reports full when ItemInvenCount is at most InvenMaxCount + 1; with InvenMaxCount 49, a
		// count of 50 counts as full and 51 does not.
		if ( UserInfo.Instance.UserInfoData.accountInfo.ItemInvenCount <= ItemInven.Instance.InvenMaxCount + 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Checks the is consume enough.
	/// </summary>
	/// <returns><c>true</c>, if is consume enough was checked, <c>false</c> otherwise.</returns>
	public bool checkIsConsumeEnough()
	{
		// Gem costs are compared against the gem balance, and a shortage offers the BuyGem route.
		// Other costs are compared against the inventory count for ConsumeID, and a shortage only
		// shows a message.
		if(ConsumeID == 3002)//gem
		{
			if(ConsumeCnt > UserInfo.Instance.UserInfoData.gem )
			{
				string okStr = InGameMessageTable.GetPropertyFromLanguage("Buy");
				string lackItemDesFormat = string.Format( InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem2"), InGameMessageTable.GetPropertyFromLanguage("Gem"));
				MessageBoxUI.Instance.PushMessageBox(lackItemDesFormat,gameObject, "BuyGem", okStr );
				return false;
			}
		}
		else
		{
			ItemTableData lackItemData = ItemTable.GetProperty (ConsumeID);
			if(ConsumeCnt > ItemInven.Instance.GetItemCountByTableID(ConsumeID))
			{
				string Str = string.Format (InGameMessageTable.GetPropertyFromLanguage("Dynamic_LackItem"),lackItemData.name);
				MessageBoxUI.Instance.PushMessageBox (Str);
				return false;
			}
			
		}
		return true;
	}


	public void BuyGem()
	{
		
		// Target of the message box opened in checkIsConsumeEnough.
		TopInfoUI.Instance.OnJewelButtonClick();
	}
}
