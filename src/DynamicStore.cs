/*
 * Runs a rotating store panel. On Show it sends a shop_draw_info request, and
 * Recv_S2C_shop_draw_info fills the grid of ShopItem entries, the refresh counter, the refresh
 * cost and the countdown. A coroutine counts lastseconds down once a second and requests the list
 * again when it reaches zero. A purchase starts in a ShopItem, which calls BuyProduct; that sends
 * shop_draw_reward and keeps the cost and item in the cur* fields, which Recv_S2C_shop_draw_reward
 * applies to the local balances on success before requesting the list again. Refreshing follows
 * the same send-then-reapply pattern through shop_draw_refresh.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DynamicStore : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last instance to wake is the one used; ShopItem reaches this panel
	/// through it to place purchases.
	/// </summary>
	public static DynamicStore Instance;

	public UILabel DaoJiShi;

	public UILabel lblgem;
	public UILabel lblgold;
	public UILabel lbllottery;
	public UILabel lblsuipian;
	public UILabel lblDrawonetimel;
	public UILabel lblDrawfivetimes;
	public UILabel lblTotalExtraction;

	public UIButton		Button_Again;		//抽1次
	public GameObject	Fx;					//五张表
	public GameObject	Fx2;				//一张表

	public Card_01[] Cards;
	public ShopItem Shop;

	DrawEnumeration Enumeration;

	/// <summary>
	/// Item table IDs. suipianId is the stack spent on purchases whose cost is not gem, and CardId
	/// is the stack spent first on refreshes. glod and gem are the currency IDs matched when
	/// applying rewards and costs.
	/// </summary>
	private const int suipianId = 3201;
	private const int CardId	= 3091;
	private const int glod		= 3001;
	private const int gem       = 3002;

	//商品列表相关	---------------------------------
	public GameObject mShopItem;
	public Transform ShopGrid;
	/// <summary>
	/// Last list received from the server, sorted by id; Calculation() sums over it, so it stays
	/// null until the first shop_draw_info reply.
	/// </summary>
	private MagicDragonShop[] items;
	private int MoveStoreJewel;
	//--------------------------------------
	

	private int Total; //总抽数

	private float seconds = 60f;

	/// <summary>
	/// Seconds left until the list resets; overwritten by each shop_draw_info reply's resetTime and
	/// decremented by On_DaoJiShi.
	/// </summary>
	private float lastseconds;

	private bool bUseGem;		//标记抽的时候是不是用宝石翻

	private int JiangJuan;

	int glodnumber = 0;		//金币的数量
	int gemnumber = 0 ;				//宝石的数量

	public UISprite draw_one_time;
	public UILabel draw_one_time_lbl;
	public UISprite draw_five_time;
	public UILabel draw_five_time_lbl;

	public UILabel RefreshLabel;
	public UILabel RefreshConsumeLabel;
	public UISprite RefreshSprite;

	/// <summary>
	/// Cost and reward of the purchase last sent by BuyProduct, read back when its shop_draw_reward
	/// reply arrives.
	/// </summary>
	public int curConsumeID;
	public int curConsumeCnt;
	public int curItemID;
	public int curItemCnt;

	/// <summary>
	/// Refreshes left, taken from the last info reply; OnClickRefresh refuses to send when it is
	/// zero or below.
	/// </summary>
	public int RefreshCnt;

	void Update()
	{
		// Escape closes ShopUI first if it is open over this panel, otherwise closes this panel;
		// the key is ignored while a tutorial UI is showing.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if (TutorialUI.Instance == null || TutorialUI.Instance.gameObject.activeSelf == false )
			{
				if (ShopUI.Instance != null && ShopUI.Instance.gameObject.activeSelf)
				{
					ShopUI.Instance.HideBeforeCheck();
				}
				else
				{
					Hide();
				}
			}
		}
	}

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		// Handlers are registered once here; the replies they handle are triggered by Init,
		// BuyProduct and Send_C2S_shop_draw_refresh.
		PacketManager.Instance.AddPacket(PacketType.shop_draw_info, new EventHandler(Recv_S2C_shop_draw_info));
		PacketManager.Instance.AddPacket(PacketType.shop_draw_reward, new EventHandler(Recv_S2C_shop_draw_reward));
		PacketManager.Instance.AddPacket(PacketType.shop_draw_refresh, new EventHandler(Recv_S2C_shop_draw_refresh));
		lblDrawonetimel.text = string.Format (InGameMessageTable.GetPropertyFromLanguage("NeedTicketNum"), GetCardConsume(1));
		lblDrawfivetimes.text = string.Format (InGameMessageTable.GetPropertyFromLanguage("NeedTicketNum"),GetCardConsume(5));
		DaoJiShi.text = string.Format( InGameMessageTable.GetPropertyFromLanguage("DrawBoxRefresh"), GameUtil.GetTimeString(lastseconds));
		UpdateTopInfo ();

		// With One, Recv_S2C_shop_draw_info leaves Button_Again as it is; only Five and All toggle
		// it.
		Enumeration = DrawEnumeration.One;

		MoveStoreJewel = GlobalTable.GetNote("MoveStoreJewel");

		lastseconds = 10000f;

		// The panel starts hidden; Show activates it.
		gameObject.SetActive (false);
	}

	public void UpdateGemLabel()
	{
		// Above 100000 gems the label switches to whole thousands using integer division, so
		// 123456 shows as 123K; otherwise thousands separators are used.
		if ( UserInfo.Instance.UserInfoData.gem > 100000 ) {
			lblgem.text = string.Format("{0}K", UserInfo.Instance.UserInfoData.gem/1000 );
		} else {
			lblgem.text = UserInfo.Instance.UserInfoData.gem.ToString("N0");
		}
	}

	public void UpdateTopInfo()
	{
		UpdateGemLabel ();
		UpdateGoldLabel ();
		UpdatePointLabel ();
		UpdateSuipianLabel ();
	}

	public void UpdateGoldLabel()
	{
		lblgold.text = UserInfo.Instance.UserInfoData.gold.ToString("N0");
	}

	public void UpdatePointLabel()
	{
		// A missing inventory entry is shown as zero rather than treated as an error.
		ItemInfo Iteminfo = ItemInven.Instance.GetItem (CardId);
		if(Iteminfo == null)
		{
			lbllottery.text = "0";
		}
		else
		{
			lbllottery.text =string.Format( "{0}", Iteminfo.stack_count.ToString("N0"));
		}
	}

	public void UpdateSuipianLabel()
	{
		ItemInfo Iteminfo = ItemInven.Instance.GetItem (suipianId);
		if(Iteminfo == null)
		{
			lblsuipian.text = "0";
		}
		else
		{
			lblsuipian.text = string.Format( "{0}",Iteminfo.stack_count.ToString("N0"));
		}


	}

	private void Init()
	{
		// Requests the current list; the reply arrives in Recv_S2C_shop_draw_info, which redraws
		// the grid, counters and countdown.
		CPacket p = new CPacket();
		C2S_MagicDragonShop shop = new C2S_MagicDragonShop();
		p.AddBsonPacket(shop, PacketType.shop_draw_info);
		
		ClientSocket.Instance.SendPacketWaitRequest(p);
	}

	public void Show()
	{
		// On the IsSEA server the two draw buttons are widened and their labels shifted.
		if(ClientSocket.Instance.IsSEA)
		{
			draw_one_time.width = 230;
			draw_one_time.height = 90;
			draw_one_time_lbl.transform.localPosition = new Vector3(-56.51f,2f,0f);

			draw_five_time.width = 230;
			draw_five_time.height = 90;
			draw_five_time_lbl.transform.localPosition = new Vector3(-56.51f,2f,0f);
		}

		// Hides the lobby and top bar, activates the panel, starts the countdown, refreshes the
		// balances and requests the list.
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kMagicDragonBoxUI);
		TownLobbyUI.Instance.Hide ();
		TopInfoUI.Instance.Hide ();
		gameObject.SetActive (true);
		StartCoroutine (On_DaoJiShi());
		UpdateTopInfo();
		Init ();
	}

	IEnumerator On_DaoJiShi()
	{
		// Ticks once a second and redraws the label each tick. When lastseconds reaches zero the
		// list is requested again, and that reply sets lastseconds anew.
		while(lastseconds > 0f)
		{
			yield return new WaitForSeconds(1f);
			lastseconds--;
			DaoJiShi.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DrawBoxRefresh"), GameUtil.GetTimeString(lastseconds));
		}

		if(lastseconds <= 0f)
		{
			Init();
		}
	}

	/// <summary>
	/// MoveStoreTime1 and MoveStoreTime2 are hours of the day. Returns the seconds to the next of
	/// time1 today, time2 today or time1 tomorrow, or 0 when either is not above zero. Example:
	/// with time1 12 and time2 20, at 15:30 it returns the 16200 seconds to 20:00. The comparison
	/// uses whole hours, so at 12:30 time1 already counts as passed.
	/// </summary>
	public static double GetNextTime()
	{
		int time1 = GlobalTable.GetNote("MoveStoreTime1");
		int time2 = GlobalTable.GetNote("MoveStoreTime2");

		if(time1<=0 || time2<=0) return 0;

		if(time1 - DateTime.Now.Hour > 0 )
		{
			DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, time1, 0, 0);
			return (date - DateTime.Now).TotalSeconds;
		}
		else if(time2 - DateTime.Now.Hour > 0)
		{
			DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, time2, 0, 0);
			return (date - DateTime.Now).TotalSeconds;
		}
		else
		{
			DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, time1, 0, 0).AddDays(1);
			return (date - DateTime.Now).TotalSeconds;
		}

	}

	public void Hide()
	{
		// There are two exits. If the panel was opened from the hero star-up list, its flags are
		// cleared and the hero list is shown again. Otherwise the player returns to the town
		// lobby, with the lobby and top bar shown only when not already visible.
		if (UpStar_FromList.Instance != null && UpStar_FromList.Instance.isFromUpstar 
		    && UpStar_FromList.Instance.isDynamicStore)
		{
			TopInfoUI.Instance.Show();
			UpStar_FromList.Instance.isFromUpstar = false;
			UpStar_FromList.Instance.isDynamicStore = false;
			TopInfoUI.Instance.BackHeroUi();
			HeroUIStateEvolution.Instance.SetNewLable ();
			this.gameObject.SetActive(false);
			HeroListUI.Instance.Show();
		}
		else
		{
			// 去掉大厅免费活动图标
			ActivityUIGetKey.Instance.Hide();

			TopInfoUI.Instance._state = TopInfoUI.TopInfoUIState.kTownLobby;
			
			TownLobbyUI.Instance.SetEffectsState(true);
			if(TownLobbyUI.Instance.IsLobbyUIShow() == false)
			{
				TownLobbyUI.Instance.Show();
				// 刷新加载活动新标识状态
				TownLobbyUI.Instance.ShowActivityNewSign(false);
			}
			
			if(!TopInfoUI.Instance.gameObject.activeInHierarchy)
			{
				TopInfoUI.Instance.Show();
			}
			this.gameObject.SetActive(false);
		}
	}

	private void Recv_S2C_shop_draw_reward(CPacket packet)
	{
		S2C_MagicTheAward recv = packet.GetBsonPacket<S2C_MagicTheAward>();
		// Result 0 is success and 1 and 2 show messages; any other value is ignored without
		// touching balances.
		switch(recv.result)
		{
		case 1://扣除道具错误
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ItemNotEnough"));
			break;
		case 2://神装商品出完
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AllDrawOut"));
			break;
		case 0://成功
		{
			//扣除翻神装消耗
			ItemInfo info = ItemInven.Instance.GetItem(suipianId);
			// Balances are adjusted from the cur* fields stored by BuyProduct, not from the reply.
			// A gem cost is taken from gem; any other cost is taken from the suipianId stack when
			// the player holds one.
			if(curConsumeID == gem)
			{
				UserInfo.Instance.UserInfoData.gem -= curConsumeCnt;
			}
			else
			if(info != null )
			{
				info.stack_count -= curConsumeCnt;
			}
			//增加购买物品
			if(curItemID == gem)
			{
				UserInfo.Instance.UserInfoData.gem += curItemCnt;
			}
			else if(curItemID == glod)
			{
				UserInfo.Instance.UserInfoData.gold += curItemCnt ;
			}
			// Plays the reward popup, then requests the list again so the bought entry is redrawn
			// as bought.
			StartMailAniReward();
			Init();
			UpdateTopInfo();
		}
			break;
		default:
			break;
		}
	}

	void StartMailAniReward()
	{
		// Builds one-entry name and count lists for the popup from the last purchase.
		List<string> itemNames = new List<string>();
		List<int> itemCounts = new List<int>();
		itemNames.Add(ItemTable.GetProperty(curItemID).Name);
		itemCounts.Add(curItemCnt);
		FightRatioItems.Instance.StartPlayItemsDes(itemNames, itemCounts);
	}

	/// <summary>
	/// Null entries are skipped. Hero fragments use the hero overload, with the hero looked up from
	/// OptionPoint[0]; other items use the item overload.
	/// </summary>
	void OneCardInfo(MagicDragonShop item)
	{
		if(item == null)
			return ;
		ItemTableData itemTableData = ItemTable.GetProperty(item.id);
		if(itemTableData.ItemType == ItemTypeEnum.kHeroFragment)
		{
			HeroTableData hero = HeroTable.GetProperty(itemTableData.OptionPoint[0]);
			Shop.Show(hero,itemTableData.Name,item.itemcount,item.consumeId , item.consumeCnt  , item.hasBuy  ,item.uid,item.id);
		}
		else
		{
			Shop.Show(itemTableData,item.itemcount, item.consumeId , item.consumeCnt  , item.hasBuy  ,item.uid);
		}
	}

	void FiveCardInfo(MagicDragonShop[] items)
	{
		ShowCard (items);
	}

	void AllCardInfo(MagicDragonShop[] items)
	{
		// Sorts by EquipClass before laying out, so higher classes come first.
		GetSort (items);
		ShowCard (items);
	}

	//显示十连抽卡
	void ShowCard(MagicDragonShop[] items)
	{
		// j walks the entries and i walks the card slots. An entry with itemcount above 1 fills
		// that many slots, and no card is drawn past slot index 4. Slots left after the entries
		// run out are hidden. Example: counts 2 and 1 with five slots fill slots 0 and 1, then
		// slot 2, and hide slots 3 and 4.
		int j = 0;
		
		for(int i = 0 ; i < Cards.Length ; )
		{
			MagicDragonShop item;
			if(items.Length > j)
			{
				
				item = items[j];
			}

				else
					item = null;
			
			if(item == null)
			{
				Cards[i].gameObject.SetActive(false);
				i++;
			}
			else
			{
				Cards[i].gameObject.SetActive(true);
				
				if(item.itemcount > 1)
				{
					for (int k = 0; k < item.itemcount; k++) {
						if(i >= 5)
							break;
						Cards[i].gameObject.SetActive(true);
						MoveStoreTableData Data = MoveStoreTable.GetMoveStoreTableData (item.id);
						ItemTableData ItemData = ItemTable.GetProperty (Data.ItemID);
						if(ItemData.ItemType == ItemTypeEnum.kHeroFragment)
						{
							HeroTableData hero = HeroTable.GetProperty(ItemData.OptionPoint[0]);
							Cards[i].Show(hero,ItemData.Name,Data.Count);
						}
						else
							Cards[i].Show(ItemData,Data.Count);
						i++;
					}
				}
				else
				{
					
					// Reaching slot 5 here ends the whole layout, leaving the later slots as they
					// were.
					if(i >= 5)
						break;
					MoveStoreTableData Data = MoveStoreTable.GetMoveStoreTableData (item.id);
					ItemTableData ItemData = ItemTable.GetProperty (Data.ItemID);
					if(ItemData.ItemType == ItemTypeEnum.kHeroFragment)
					{
						HeroTableData hero = HeroTable.GetProperty(ItemData.OptionPoint[0]);
						Cards[i].Show(hero,ItemData.Name,Data.Count);
					}
					else
						Cards[i].Show(ItemData,Data.Count);
					i++;
				}
				j++;
			}
		}
	}

	//卡片按照稀有度排序
	private static MagicDragonShop[] GetSort(MagicDragonShop[] array)
	{
		
		// Bubble sort in place, descending by the EquipClass from MoveStoreTable, returning the
		// same array. Because the swap uses a strict comparison, equal classes keep their order.
		for(int i = 0; i < array.Length -1 ;i++)
		{  
			for(int j = 0; j < array.Length-1-i; j++)
			{
				MoveStoreTableData DataJ = MoveStoreTable.GetMoveStoreTableData (array[j].id);
				
				MoveStoreTableData DataJ1 = MoveStoreTable.GetMoveStoreTableData (array[j+1].id);
				
				if(DataJ.EquipClass < DataJ1.EquipClass)
				{ 
					MagicDragonShop temp = array[j];
					array[j] = array[j+1];
					array[j+1] = temp;
					//交换		
				}
			}
		}
		return array;
	}


	private void Recv_S2C_shop_draw_info(CPacket packet)
	{
		// A reply without items is ignored entirely, leaving the previous list, counter and
		// countdown.
		S2C_MagicDragonShop recv = packet.GetBsonPacket<S2C_MagicDragonShop>();
		//刷新商品列表
		if (recv != null && recv.items != null) {
			//刷新次数
			RefreshCnt = recv.refreshCnt;
			RefreshLabel.text = string.Format (InGameMessageTable.GetPropertyFromLanguage("DynamicRefresh"), recv.refreshCnt);
			
			// Restarts the countdown value from the server's resetTime.
			lastseconds = recv.resetTime;
			DaoJiShi.text = string.Format (InGameMessageTable.GetPropertyFromLanguage("DrawBoxRefresh"), GameUtil.GetTimeString(lastseconds));
			//刷新按钮
			ItemInfo item = ItemInven.Instance.GetItem(CardId);
			//刷新消耗
			
			//有卷轴
			if(item != null && item.stack_count != 0 )
			{
				RefreshConsumeLabel.text = string.Format (InGameMessageTable.GetPropertyFromLanguage("DynamicRefreshConsume"),1);
				RefreshSprite.atlas = LinkObjects.Instance.ItemAtlasPlus;
				RefreshSprite.spriteName = ItemTable.GetProperty(CardId).IconID;
			}
			else//没有卷轴
			{
				RefreshConsumeLabel.text =  string.Format (InGameMessageTable.GetPropertyFromLanguage("DynamicRefreshConsume"),GlobalTable.GetProperty("DragonRefreshJewelCount").Note);
				RefreshSprite.atlas = LinkObjects.Instance.ItemAtlas;
				RefreshSprite.spriteName = ItemTable.GetProperty(gem).IconID;
			}
			
			// Sorted before being stored, so items, the grid and Calculation all use id order.
			SortItem(recv.items);
			items = recv.items;
			lblTotalExtraction.text = string.Format (InGameMessageTable.GetPropertyFromLanguage("NeedTicketNum"),Calculation());
			InitItem(recv.items);
			ItemInfo Iteminfo = ItemInven.Instance.GetItem (suipianId);
			int fragmentCount = 0;
			if(Iteminfo != null)
			{
				fragmentCount = Iteminfo.stack_count;
			}
			// Total is the sum of itemcount over the list. Button_Again shows for Five when at
			// least 5 suipianId are held, and for All when at least Total are held.
			Total = Calculation ();
			if(Enumeration == DrawEnumeration.Five)
			{
				if(fragmentCount >= 5)
				{
					Button_Again.gameObject.SetActive(true);
				}
				else
				{
					Button_Again.gameObject.SetActive(false);
				}
			}
			else if(Enumeration == DrawEnumeration.All)
			{
				if(fragmentCount >= Total )
				{
					Button_Again.gameObject.SetActive(true);
				}
				else
				{
					Button_Again.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// 排序item , itemID小的在前面
	/// </summary>
	/// <param name="items">Items.</param>
	void SortItem(MagicDragonShop[] items)
	{
		// Exchange sort in place, ascending by id; the caller's array is reordered.
		for(int i = 0 ; i  < items.Length;i ++ )
		{
			for(int j = i + 1 ; j < items.Length;j++)
			{
				if(items[i].id > items[j].id)
				{
					MagicDragonShop tmp;
					tmp = items[i];
					items[i] = items[j];
					items[j] = tmp;
				}
			}
		}
	}
		
	/// <summary>
	/// Sums itemcount over the stored list, so counts 2, 1 and 3 give 6. Needs items set by a
	/// shop_draw_info reply first.
	/// </summary>
	public int Calculation()
	{
		int number = 0 ;
		foreach(var item in items)
		{
			number += item.itemcount;
		}
		return number;
	}

	/// <summary>
	/// Resets both totals, then sets glodnumber or gemnumber to itemcount times the table Count for
	/// entries whose id is glod or gem. With duplicate entries the last match wins, because it
	/// assigns rather than adds. Null input leaves both totals at zero.
	/// </summary>
	public void Calculation(MagicDragonShop[] items)
	{
		glodnumber = 0;
		gemnumber = 0;
		if(items == null)
			return;
		foreach(var item in items)
		{
			
			if(item.id == glod)
			{
				MoveStoreTableData Data = MoveStoreTable.GetMoveStoreTableData (item.id);
				glodnumber = item.itemcount * Data.Count;
			}
			else if(item.id == gem)
			{
				MoveStoreTableData Data = MoveStoreTable.GetMoveStoreTableData (item.id);
				gemnumber = item.itemcount * Data.Count;
			}
		}
	}
	
	/// <summary>
	/// Reuses grid children by index and creates missing ones from mShopItem at 0.9 scale. i
	/// records the last index used, so every child after it is hidden; with an empty array i stays
	/// -1 and all children are hidden. Entries without ItemTable data stay active but are not
	/// redrawn.
	/// </summary>
	public void InitItem(MagicDragonShop[] items)
	{
		int i = -1;
		Transform child;
		for(int j = 0 ; j < items.Length ; j ++)
		{
			if(ShopGrid.childCount <= j)
			{
				child = (GameObject.Instantiate(mShopItem) as GameObject).transform; 
				child.parent = ShopGrid;
				child.localPosition = Vector3.zero; 
				child.localRotation = Quaternion.identity;
				child.localScale = Vector3.one * 0.9f;
			}
			else
			{
				child = ShopGrid.GetChild(j);
				child.gameObject.SetActive(true);
			}
			i = j;
			ShopItem item = child.GetComponent<ShopItem>();
			MagicDragonShop data;
			if(items.Length> j)
			{
				data = items[j];
			}
			
			else
				data = null;

			if(data == null) continue;
			
			ItemTableData itemData = ItemTable.GetProperty (data.id);
			
			if (itemData == null)
				continue;
			
			if(itemData.ItemType== ItemTypeEnum.kHeroFragment)
			{
				HeroTableData hero = HeroTable.GetProperty(itemData.OptionPoint[0]);
				item.Show(hero,itemData.Name,data.itemcount,data.consumeId , data.consumeCnt  , data.hasBuy  ,data.uid,data.id);
			}
			else
				item.Show(itemData,data.itemcount, data.consumeId , data.consumeCnt  , data.hasBuy  ,data.uid);
		}
		for(int j = i + 1; j < ShopGrid.childCount;j++)
		{
			child = ShopGrid.GetChild(j);
			child.gameObject.SetActive(false);
		}
		// Asks the UIGrid to lay the children out again after some were added or hidden.
		ShopGrid.GetComponent<UIGrid>().repositionNow = true;
	}
	
	/// <summary>
	/// 购买道具
	/// </summary>
	public void BuyProduct(int uid,int consumeId, int consumeCount , int iconID ,int iconCnt)
	{
		//获取商品
		SendGetReward(uid);

		// Read by Recv_S2C_shop_draw_reward when the reply arrives; a second purchase before that
		// reply overwrites them.
		curConsumeID = consumeId ;
		curConsumeCnt = consumeCount;
		curItemID = iconID;
		curItemCnt = iconCnt;
	}

	public void On_Drawonetimel()
	{

	}

	public void On_Drawfivetimes()
	{


	}

	public void On_TotalExtraction()
	{
	}

	private void SendGetReward(int uid)
	{
		CPacket p = new CPacket();
		C2S_MagicTheAward shop = new C2S_MagicTheAward();
		// uid is the store entry's uid, not its item id.
		shop.uid = uid;
		p.AddBsonPacket(shop, PacketType.shop_draw_reward);		
		ClientSocket.Instance.SendPacketWaitRequest(p);
	}

	public bool Check(int Count,bool b = true)
	{
		// Returns true when the suipianId stack holds at least Count, and sets Total to Count
		// either way. When b is true, a shortage also shows a message.
		ItemInfo S = ItemInven.Instance.GetItem (suipianId);
		Total = Count;
		int s = 0;
		if(S != null)
		{
			s = S.stack_count;
		}

		if( S == null )
		{
			if(b == true)
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NoEnoughDrawCard"));
			return false;
		}
		int Sstack = S.stack_count;
		if(Sstack < Count)
		{
				if(b == true)
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NoEnoughDrawCard"));
			return false;
		}
		return true;
	}



	void BuyDiamond()
	{
		if(ShopUI.Instance != null)
		{
			ShopUI.Instance.OnClickTopJewelButton();
			Hide();
		}
	}

	void DiamondPayment()
	{
	}


	public void On_OK_Button()
	{
		Fx.SetActive(false);
		Fx2.SetActive (false);
	}

	public void On_Again_Button()
	{ 
	}


	public int GetCardConsume(int times)
	{
		// Reads MoveStoreOneExtract or MoveStoreFiveExtract from the table, falling back to 1 and
		// 5 when the entry is missing; any other times value gives 0.
		if(times == 1)
		{
			return GlobalTable.GetProperty("MoveStoreOneExtract") == null ? 1 : GlobalTable.GetProperty("MoveStoreOneExtract").Note ;
		}
		else if(times == 5)
		{
			return GlobalTable.GetProperty("MoveStoreFiveExtract") == null ? 5 : GlobalTable.GetProperty("MoveStoreFiveExtract").Note ;
		}
		return 0;
	}

	public void OnClickRefresh()
	{
		// With no refreshes left, shows the next VIP grade that grants more, or a max message at
		// the top grade. Otherwise a held CardId item is spent without asking. Paying in gems asks
		// for confirmation first, and too few gems offers to buy more. The message boxes call
		// BuyGem or GotoSendFresh on this object by name.
		if(RefreshCnt <= 0)
		{
			VipTableData nextVipTableData = VipTable.GetNextDynamicRefresh(UserInfo.Instance.UserInfoData.vip);
			if(nextVipTableData != null)
			{
				
				MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("DynamicRefreshOver"),nextVipTableData.Grade));
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("DynamicRefreshOverMax"));
			}
		}
		else
		{	
			//卷轴
			ItemInfo item = ItemInven.Instance.GetItem(CardId);
			if(item != null && item.stack_count != 0 )
			{
				Send_C2S_shop_draw_refresh();
			}
				//宝石
			else			{
				if(GlobalTable.GetProperty("DragonRefreshJewelCount").Note > UserInfo.Instance.UserInfoData.gem)
				{
					string okStr = InGameMessageTable.GetPropertyFromLanguage("Buy");
					string lackItemDesFormat = string.Format( InGameMessageTable.GetPropertyFromLanguage("ShopUI_MessageBox_NeedPriceItem2"), InGameMessageTable.GetPropertyFromLanguage("Gem"));
					MessageBoxUI.Instance.PushMessageBox(lackItemDesFormat,gameObject, "BuyGem", okStr );
				}
				else
				{
					ItemTableData itemTableData = ItemTable.GetProperty(gem);
					string Str = string.Format (InGameMessageTable.GetPropertyFromLanguage("DynamicRefreshEnsure"),itemTableData.name ,GlobalTable.GetProperty("DragonRefreshJewelCount").Note);
					MessageBoxUI.Instance.PushMessageBox(Str,gameObject,"GotoSendFresh",InGameMessageTable.GetPropertyFromLanguage("Japan_Draw_Confirm"));
				}
			}
		}
	}

	public void GotoSendFresh()
	{
		// Called by name from the confirmation box in OnClickRefresh.
		Send_C2S_shop_draw_refresh();
	}

	public void BuyGem()
	{
		TopInfoUI.Instance.OnJewelButtonClick();
	}

	public void Send_C2S_shop_draw_refresh()
	{
		CPacket p = new CPacket();
		C2S_MagicTheRefresh shop = new C2S_MagicTheRefresh();
		p.AddBsonPacket(shop, PacketType.shop_draw_refresh);
		
		ClientSocket.Instance.SendPacketWaitRequest(p);
	}

	public void Recv_S2C_shop_draw_refresh(CPacket packet)
	{
		if(packet != null)
		{
			S2C_MagicTheRefresh recv = packet.GetBsonPacket<S2C_MagicTheRefresh>();
			// On success the cost is deducted locally by the same rule used to display it, then
			// the list is requested again.
			if(recv.result == 0)
			{
				//扣道具
				ItemInfo item = ItemInven.Instance.GetItem(CardId);
				if(item != null && item.stack_count != 0 )
				{
					item.stack_count--;
				}
				else
				{
					UserInfo.Instance.UserInfoData.gem -= GlobalTable.GetProperty("DragonRefreshJewelCount").Note;
				}

				UpdateTopInfo();

				Init();
			}
		}
	}

}
