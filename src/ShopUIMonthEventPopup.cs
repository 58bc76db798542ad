/*
 * Popup for a monthly or first-purchase store event. SetData turns one StoreTableData row into
 * parallel id and count lists, then shows one product slot per nonzero id, along with the title,
 * icons and price. The static Instance keeps a single popup alive. GetItemCount turns an id and
 * count into the text shown under each product.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopUIMonthEventPopup : MonoBehaviour {
	public static ShopUIMonthEventPopup Instance; 

	public UILabel _static_Label_ShopUI_Event_Explain;
	public UILabel _static_Label_ShopUI_Event_Buy;

	public UILabel _label_Title;
	public UILabel _label_Price;
	public UILabel[] _label_Product_Name;
	public UILabel[] _label_Product_Count;

	public UISprite _image_Product_Icon;
	public UISprite _image_Product_Price_Icon;
	public GameObject[] _obj_Product;

	private List<int> _list_SellItem_Id = new List<int> ();
	private List<int> _list_SellItem_Count = new List<int> ();

	private void Awake()
	{
		// A second popup destroys its own object and returns, so Instance keeps pointing at the
		// first one.
		if (Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		
		Instance = this;
	}
 	
	public void SetData(StoreTableData data)
	{
		// Lists and slots are reset first, so a row with fewer items leaves nothing from the
		// previous call visible.
		_list_SellItem_Id.Clear ();
		_list_SellItem_Count.Clear ();

		for(int i = 0; i < _obj_Product.Length; i++)
			_obj_Product[i].gameObject.SetActive(false);

		// EventType 1 builds eight entries: the main item plus seven first-purchase extras. Any
		// other type builds six. Index i of the lists drives _obj_Product[i],
		// _label_Product_Name[i] and _label_Product_Count[i], so those arrays need at least as
		// many elements as the lists built here.
		if(data.EventType == 1){ //첫구매
			//상품 id와 count가 들어 있는 list

			_list_SellItem_Id.Add(data.SellItemID_1);
			_list_SellItem_Id.Add(data.FirstTimeItemID_1);
			_list_SellItem_Id.Add(data.FirstTimeItemID_2);
			_list_SellItem_Id.Add(data.FirstTimeItemID_3);
			_list_SellItem_Id.Add(data.FirstTimeItemID_4);
			_list_SellItem_Id.Add(data.FirstTimeItemID_5);
			_list_SellItem_Id.Add(data.FirstTimeItemID_6);
			_list_SellItem_Id.Add(data.FirstTimeItemID_7);

			_list_SellItem_Count.Add( data.SellItemCount_1 );
			_list_SellItem_Count.Add( data.FirstTimeItemIDCount_1 );
			_list_SellItem_Count.Add( data.FirstTimeItemIDCount_2 );
			_list_SellItem_Count.Add( data.FirstTimeItemIDCount_3 );
			_list_SellItem_Count.Add( data.FirstTimeItemIDCount_4 );
			_list_SellItem_Count.Add( data.FirstTimeItemIDCount_5 );
			_list_SellItem_Count.Add( data.FirstTimeItemIDCount_6 );
			_list_SellItem_Count.Add( data.FirstTimeItemIDCount_7 );


		}else{ //월정액
			//상품 id와 count가 들어 있는 list
			_list_SellItem_Id.Add( data.SellItemID_1 );
			_list_SellItem_Id.Add( data.SellItemID_2 );
			_list_SellItem_Id.Add( data.SellItemID_3 );
			_list_SellItem_Id.Add( data.SellItemID_4 );
			_list_SellItem_Id.Add( data.SellItemID_5 );
			_list_SellItem_Id.Add( data.SellItemID_6 );

			_list_SellItem_Count.Add( data.SellItemCount_1 );
			_list_SellItem_Count.Add( data.SellItemCount_2 );
			_list_SellItem_Count.Add( data.SellItemCount_3 );
			_list_SellItem_Count.Add( data.SellItemCount_4 );
			_list_SellItem_Count.Add( data.SellItemCount_5 );
			_list_SellItem_Count.Add( data.SellItemCount_6 );
		}

		if (_static_Label_ShopUI_Event_Buy != null)
		{
			_static_Label_ShopUI_Event_Buy.text = InGameMessageTable.GetPropertyFromLanguage ("_static_Label_ShopUI_Event_Buy"); 
		}

		if (_static_Label_ShopUI_Event_Explain != null)
		{
			// This check reads the type of ShopUI's active product, not data.EventType. Types
			// other than 3 and 1 leave the label text unchanged.
			if(ShopUI.Instance.GetActiveProduct().EventType == 3){ //매일
				//매일
				_static_Label_ShopUI_Event_Explain.text = InGameMessageTable.GetPropertyFromLanguage ("_static_Label_ShopUI_Month_Explain"); 
			}else if(ShopUI.Instance.GetActiveProduct().EventType == 1){ //첫구매
				//첫구매
				_static_Label_ShopUI_Event_Explain.text = InGameMessageTable.GetPropertyFromLanguage ("_static_Label_ShopUI_First_Explain"); 
			}
		}

		if (_label_Title != null)
		{
			_label_Title.text = data.Name;
		}
		
		if (_image_Product_Price_Icon != null)
		{
			_image_Product_Price_Icon.spriteName = data.PriceItemIcon;
		}
		
		if (_image_Product_Icon != null)
		{
			_image_Product_Icon.spriteName = data.SellItemIcon;
		}
		
		if (_label_Price != null)
		{
			// A positive item price is shown as is. Otherwise the cash price is shown with group
			// separators and no decimals: in won when the device language is Korean, in dollars
			// for any other language.
			if(data.priceItemCount > 0){
				_label_Price.text = data.priceItemCount.ToString();
			}else{
				if(Application.systemLanguage == SystemLanguage.Korean){
					_label_Price.text = data.CashWon.ToString("N0");
				}else{
					_label_Price.text = data.CashDollar.ToString("N0");
				}
			}

		}

		for (int weaponindex = 0; weaponindex < _list_SellItem_Id.Count; weaponindex++)
		{
			// An id of 0 marks an empty entry, and its slot is hidden.
			if(!_list_SellItem_Id[weaponindex].Equals(0))
			{
				_obj_Product[weaponindex].gameObject.SetActive(true);

				if (_label_Product_Name[weaponindex] != null)
				{
					_label_Product_Name[weaponindex].text = ItemTable.GetProperty( _list_SellItem_Id[weaponindex] ).Name;
				}
				
				if (_label_Product_Count[weaponindex] != null)
				{							
					_label_Product_Count[weaponindex].text = GetItemCount( _list_SellItem_Id[weaponindex], _list_SellItem_Count[weaponindex]);
				}
			} else {
				_obj_Product[weaponindex].gameObject.SetActive(false);
			}
		}
		
	
	}
	
	/// <summary>
	/// Draw-type items return the localized format string with count passed as argument 0, so a
	/// count of 3 fills in 3. kPlunderSpeed items show no count text, and every other type shows
	/// the plain number.
	/// </summary>
	public string GetItemCount( int itemID, int count)
	{
		//아이템 타입을 체크하고, 영웅, 무기, 방어구면 랜덤을 의미하는 UI 스트링을 표시한다.
		ItemTypeEnum type = ItemTable.GetProperty (itemID).ItemType;
		switch (type) 
		{
		case ItemTypeEnum.kDrawMaterial:
		case ItemTypeEnum.kDrawEquip:
		case ItemTypeEnum.kDrawHero:
			return string.Format (InGameMessageTable.GetPropertyFromLanguage ("_valueHeroRandomeLvCount"), count);
			
		case ItemTypeEnum.kPlunderSpeed:
			return string.Empty;			
			
		default:
			return count.ToString();
		}
	}
} // class ShopUIMonthEventPopup
