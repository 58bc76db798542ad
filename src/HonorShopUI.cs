/*
 * Runs the honor shop panel: it lists shop entries for the selected currency tab, sends a purchase
 * request and applies the server's reply. Show filters the IntegralStoreTableData table by tab,
 * sorts it and fills a reusable pool of slot objects. The tab and balance state it reads and
 * writes lives in HonorShopManager, not in the panel. Send_ShopUI caches the chosen product's
 * price before sending only its id, so Recv_ShopUI can deduct that price when the reply reports
 * success. On success the reply's table type decides between a plain success message and
 * showGetHonor, which announces the hero or item and requests that inventory again.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Purchase request body; only the product id is sent, while the price and other details stay on
/// the client in the product fields below.
/// </summary>
public class C2S_ShopHonor
{
	public int id;
}

/// <summary>
/// Purchase reply; table_type selects the handling in Recv_ShopUI and showGetHonor, and table_id is
/// the hero or item id looked up there.
/// </summary>
public class S2C_ShopHonor
{
	public int result;  // 0: success, 1: fail
	public int table_type; // 1:账号 2:身体 3:消耗品
	public int table_id;
};

public class HonorShopUI : MonoBehaviour {
	/// <summary>
	/// Set in Awake; other code reaches the panel through it.
	/// </summary>
	public static HonorShopUI Instance;

	public GameObject prefabModel;
	public GameObject modelParent;

	//Storage
	IntegralStoreTableData[] curHonorTableList; //1:立即购买 2：荣誉购买 3：超越交换
	public UIDraggableCamera scollCam;
	/// <summary>
	/// Pool of slot components that grows as needed and is never shrunk; Show hides surplus slots
	/// instead of destroying them.
	/// </summary>
	private List<HonorShopUISlot>tableList = new List<HonorShopUISlot>();

	//Top Common
	public UILabel[] myHonor;
	public UILabel myHonorLbl;
	public UILabel[] tab;
	public UILabel LabelBossPoint;

	//Bottom Common
	public UILabel LabelTopInfoTitle;
	public GameObject topInfo;
	//Button
	public UIButton consumeHonorSprite;
	public UIButton consumeTransSprite;

	/// <summary>
	/// Last decoded purchase reply, overwritten by each Recv_ShopUI.
	/// </summary>
	public S2C_ShopHonor _prShopUI;

	private HonorShopState curState
	{
		get
		{ 
			return HonorShopManager.Instance.CurrentHonorState;
		}
	}

		
	
	/// <summary>
	/// Reads and writes the tab state straight through to HonorShopManager, so the panel keeps no
	/// copy of its own.
	/// </summary>
	private HonorShopConsume curConState
	{
		get
		{ 
			return HonorShopManager.Instance.CurrentConsumeState;
		}
		
		set
		{
			HonorShopManager.Instance.CurrentConsumeState = value;
		}
	}
	
    void Awake()
    {
        Instance = this;

        // Unity runs Start only once the object is first active, so the tab texts and the
        // Shop_Honor handler registration wait until the first Show.
        Hide();
    }
	// Use this for initialization
	void Start () {
		// Tabs are numbered from one in the language keys: with three labels, tab[0] to tab[2] get
		// HonourShopTap1 to HonourShopTap3.
		for(int i = 1; i <= tab.Length; i++)
		{		
			tab[i - 1].text = InGameMessageTable.GetPropertyFromLanguage("HonourShopTap" + i.ToString());
		}

		if (LabelTopInfoTitle != null)
		{
			LabelTopInfoTitle.text = InGameMessageTable.GetPropertyFromLanguage("RandomStoreName");
		}


		PacketManager.Instance.AddPacket(PacketType.Shop_Honor, new EventHandler(Recv_ShopUI));
	}
	
	// Update is called once per frame
	void Update () {
	}

	#region 按钮响应事件
	//《荣誉商店》按钮响应
	public void OnClickTab(GameObject go)
	{
		// The tab object's name must be the numeric enum value, since int.Parse throws on any
		// other name. Clicking the tab already selected returns early, so the list is not rebuilt
		// and the scroll position is kept.
		HonorShopConsume consumeState = (HonorShopConsume)int.Parse(go.name);
		
		if(HonorShopManager.Instance.CurrentConsumeState != consumeState)
		{			
			HonorShopManager.Instance.CurrentConsumeState = consumeState;
		}
		else
		{
			return;
		}
		
		Show ();
		ResertPosParent();
	}

	#region tabconsume
	/// <summary>
	/// Same steps as OnClickTab, driving the same manager state.
	/// </summary>
	public void OnClickTabConsume(GameObject go)
	{
		HonorShopConsume consumeState = (HonorShopConsume)int.Parse(go.name);
		
		if(HonorShopManager.Instance.CurrentConsumeState != consumeState)
		{			
			HonorShopManager.Instance.CurrentConsumeState = consumeState;
		}
		else
		{
			return;
		}
		
		Show ();
		ResertPosParent();
	}
	#endregion

	#endregion

	#region 显示和隐藏
	public void Show()
	{
		gameObject.SetActive(true);
		
		if(ShopUI.Instance.gameObject.activeSelf) ShopUI.Instance.gameObject.SetActive(false);
		
		//set Honor
		//reset the shopManager's Honor host
		HonorShopManager.Instance.MySources = UserInfo.Instance.UserInfoData.honor_point;
		myHonorLbl.text = HonorShopManager.Instance.MySources.ToString();
		
		//set Transendence
		//reset the shopManager's Transendence host
		HonorShopManager.Instance.MyTransSources = UserInfo.Instance.UserInfoData.boss_point;
		// The boss-point label shows the inventory count for item 3201, not the MyTransSources
		// value set just above.
		int currentTableCoin = ItemInven.Instance.GetItemCountByTableID(3201);
		LabelBossPoint.text = currentTableCoin.ToString();
		
		//title tips
		if(curConState == HonorShopConsume.ConsumeHonor)
		{
			consumeHonorSprite.normalSprite = "popup_bt";
			consumeTransSprite.normalSprite = "popup_bt_off";
		}
		else
		{
			consumeHonorSprite.normalSprite = "popup_bt_off";
			consumeTransSprite.normalSprite = "popup_bt";
		}

		// A running spring is stopped so it cannot keep moving the scroll camera after
		// ResertPosParent sets its position.
		SpringPosition pos = scollCam.GetComponent<SpringPosition>();
		if(pos!= null)
		{
			pos.enabled = false;
		}
		
		// Tab values in the table are the enum value plus one: enum value 0 matches Tap 1.
		curHonorTableList = System.Array.FindAll<IntegralStoreTableData>(Table<IntegralStoreTableData>.DataList, (IntegralStoreTableData info) => info.Tap == (int)HonorShopManager.Instance.CurrentConsumeState + 1 );
		
		//SORT!!!
		System.Array.Sort<IntegralStoreTableData>(curHonorTableList, (IntegralStoreTableData x, IntegralStoreTableData y) =>{
			return x.Positon.CompareTo(y.Positon);});
		
		//来自道具或者英雄的更新
		for(int i = 0; i < curHonorTableList.Length; i++)
		{
			// The pool grows only when there are more entries than slots: with 3 slots and 5
			// entries, slots 3 and 4 are created here.
			if(tableList.Count <= i)
			{
				GameObject slotObject = NGUITools.AddChild(modelParent, prefabModel);
				
				tableList.Add(slotObject.GetComponent<HonorShopUISlot>());
			}
			
			tableList[i].gameObject.SetActive(true);
			tableList[i].Show(curHonorTableList[i], scollCam);	
		}
		
		// With 5 slots and 3 entries, slots 3 and 4 are hidden, so the visible count matches the
		// entry count.
		for(int i = curHonorTableList.Length; i < tableList.Count; i++)
		{
			tableList[i].gameObject.SetActive(false);
		}
		
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHonourShopUI);
	}

	/// <summary>
	/// Returns the scroll camera to its start position and has UITable lay out the slots again,
	/// which the click handlers need after Show changed which slots are active.
	/// </summary>
	public void ResertPosParent()
	{
		scollCam.transform.localPosition = new Vector3(0,-4,0);
		modelParent.GetComponent<UITable>().Reposition();
	}

	void Hide()
	{
		gameObject.SetActive(false);	
	}
	#endregion

	#region 按钮响应事件
	//返回按钮响应
	public void OnBackButtonClick()
	{
		Hide();

		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby);
		TownLobbyUI.Instance.Show();
	}
	#endregion
	#region 网络通信实现

	int productId;
	int productSellId;
	int productGetItemCnt;//产品可兑换到的数量
	int productPrice;
	int productType;
	
	
	/// <summary>
	/// 发送 购买声望道具的协议.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public void Send_ShopUI(int id, int sellid, int sellCnt, int price, int type)
	{
		// These values are kept for the reply; a second purchase sent before the first reply
		// overwrites them, so that reply deducts the latest price.
		productId = id;
		productSellId = sellid;
		productGetItemCnt = sellCnt;
		productPrice = price;
		productType = type;
		
		CPacket msg = new CPacket();
		
		C2S_ShopHonor pakctet = new C2S_ShopHonor();
		
		pakctet.id = productId;
		
		msg.AddBsonPacket(pakctet, PacketType.Shop_Honor);
		
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}
	
	/// <summary>
	/// 荣誉商店响应回来的协议处理.
	/// </summary>
	/// <param name="packet">Packet.</param>
	private void Recv_ShopUI(CPacket packet)
	{
		// A null decode is ignored, with no message to the player.
		_prShopUI = packet.GetBsonPacket<S2C_ShopHonor>();
		if(null != _prShopUI)
		{
			//首先判定:
			int res = _prShopUI.result;
			
			if(0 == res)
			{				
				if(ShopUI.Instance.gameObject.activeSelf) ShopUI.Instance.gameObject.SetActive(false);

				// The balance that is reduced depends on the tab selected when the reply arrives,
				// not when the request was sent.
				if(HonorShopConsume.ConsumeHonor == HonorShopManager.Instance.CurrentConsumeState)
				{
					HonorShopManager.Instance.MySources -= productPrice;
				}
				else
				{
					HonorShopManager.Instance.MyTransSources -= productPrice;
				}
				myHonorLbl.text = HonorShopManager.Instance.MySources.ToString();
				// The boss label is re-read from the inventory rather than from MyTransSources.
				int currentTableCoin = ItemInven.Instance.GetItemCountByTableID(3201);
				LabelBossPoint.text = currentTableCoin.ToString();

				// The reply's own type and id replace the values cached by Send_ShopUI, and
				// showGetHonor reads them from these fields.
				productSellId = _prShopUI.table_id;
				productType = _prShopUI.table_type;
				
				//类型判断
				if(1 == productType)
				{
					FightRatioUI.Instance.SetPurchaseSuccess("HonourBuySuccess");
				}
				else
				{
					showGetHonor();
				}
				// Both refresh requests follow every successful purchase, whatever the product
				// type.
				UserInfo.Instance.SendUserInfo(false);
				ShopUI.Instance.Send_ShopUI (true);
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HonourBuyDefeat"));
			}
		}
	}

#region 显示英雄形象
	private void showGetHonor()
	{
		// topInfo is shown again only through UnDisplayCharacterModel, which is reached here for
		// type 2 or 3 when the lookup finds a row.
		topInfo.SetActive(false);
		int ShowID = productSellId;
		if(productType == 2)
		{
			// Ids of zero or below are skipped.
			if(0 < ShowID)
			{
				HeroTableData tempTable = HeroTable.GetProperty(ShowID);
				if (tempTable != null && UserInfo.Instance != null)
				{
					FightRatioUI.Instance.SetPurchaseSuccess(tempTable.Name);
					UnDisplayCharacterModel();
					if(HeroInven.Instance != null)
					{
						HeroInven.Instance.Send_C2S_Hero_Inven(true);
					}
					
					SoundManager.Instance.PlayHeroSound(tempTable.DataCode);
				}
			}	
		}
		else if(productType == 3)
		{
			if(0 < ShowID)
			{
				ItemTableData tempTable = ItemTable.GetProperty(ShowID);
				if (tempTable != null)
				{
					FightRatioUI.Instance.SetPurchaseSuccess(tempTable.Name);
					UnDisplayCharacterModel();
					Debug.Log("Table ID : [" + ShowID.ToString()+"]");
					
					if(ItemInven.Instance != null)
					{
						ItemInven.Instance.Send_C2S_Item_Inven(true);
					}
				}
			}		
		}
	}
#endregion

	public void DisplayCharacterModel(string dataCode, string title, string name, int grade)
	{
		if (CommonUI.Instance != null)
		{
			// Passes this component and the name of UnDisplayCharacterModel along with the model
			// data, then turns the light off.
			CommonUI.Instance.DisplayCharacterModel(dataCode, title, name, grade, this, "UnDisplayCharacterModel");
			CommonUI.Instance.TurnOffLight();
		}
	}
	
	void UnDisplayCharacterModel()
	{
		// Nothing happens while the panel is inactive, so CommonUI is then left as it is.
		if(gameObject.activeSelf)
		{
			CommonUI.Instance.Hide();
			gameObject.SetActive(true);
			topInfo.SetActive(true);
		}
	}
	#endregion

}
