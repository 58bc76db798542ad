/*
 * Client side of the ghost train mode. Start registers a receive handler for each of seven packet
 * types, and each Send_ method pairs with a Recv_ handler. Each handler reads a BSON reply and,
 * only when its result is BASE_NONE, stores the returned data and refreshes one of the child
 * panels. Two values carry over from a request to its reply: curUid is set when a shop purchase is
 * sent and read when it succeeds, and isBattleWin is set when the battle end is sent and shown
 * with the result. A round runs Show, the info reply, GotoBattleScene, StartBattle, the start
 * reply, Send_GhostTrain_End and the end reply, and EndBattle then requests fresh info.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GhostTrainUIManager : MonoBehaviour
{
	public const int PlayerUid = 0;
	public const int EnemyUid = 1;

    /// <summary>
    /// Set by the first instance to wake; any later instance leaves it unchanged.
    /// </summary>
    public static GhostTrainUIManager Instance;

	public GhostTrainReadyUI ghostTrainReady;
	public GhostTrainShopUI ghostTrainShop;
	public GhostTrainRankUI ghostTrainRank;
    public GhostTrainBattleUI ghostTrainBattle;
    public GhostTrainResultUI ghostTrainResult;

	public GhostTrainInfo CurInfo;
	/// <summary>
	/// Gives -1 while no info reply has been stored yet.
	/// </summary>
	public int CurLayerNum { get { if (CurInfo != null) return CurInfo.layerNum; else return -1; } }
	private int _curUid;
	public int curUid {get{ return _curUid;}set{ _curUid = value;}}
	private GhostTrainInfo[] _rankInfos;
	public GhostTrainInfo[] rankInfos {get{ return _rankInfos;}set{ _rankInfos = value;}}
    public bool isBattleWin = false;
	public ShopInfo[] shopInfos;

    void Awake()
	{
		if(Instance == null)
        	Instance = this;
	}

    void Start()
	{
		// Registering here means replies to any request sent after Start reach the handlers below;
		// the ready panel's layer buttons are set up once all are registered.
		PacketManager.Instance.AddPacket(PacketType.ghostTrain_info,new EventHandler	(Recv_GhostTrain_Info));
		PacketManager.Instance.AddPacket(PacketType.ghostTrain_Reset,new EventHandler	(Recv_GhostTrain_Reset));
		PacketManager.Instance.AddPacket(PacketType.ghostTrain_sweep,new EventHandler	(Recv_GhostTrain_Sweep));

		PacketManager.Instance.AddPacket(PacketType.ghostTrain_shop,new EventHandler	(Recv_GhostTrain_Shop));

		PacketManager.Instance.AddPacket(PacketType.ghostTrain_rankList,new EventHandler	(Recv_GhostTrain_Rank));

		PacketManager.Instance.AddPacket(PacketType.ghostTrain_start,new EventHandler	(Recv_GhostTrain_Start));
        PacketManager.Instance.AddPacket(PacketType.ghostTrain_end, new EventHandler(Recv_GhostTrain_End));

		ghostTrainReady.SetupLayerBtns();
	}

    void Update()
    {

    }

    #region public method
    public void Show()
    {
		// Opening the mode only sends the info request; the ready panel is shown when the reply
		// arrives.
		Send_GhostTrain_Info();
    }

    public void Hide()
    {
        ghostTrainReady.Hide();
    }
	#endregion

	#region Packet
	public void Send_GhostTrain_Info()
	{
		CPacket packet  = new CPacket();
		C2S_GhostTrainInfo info = new C2S_GhostTrainInfo();
		packet.AddBsonPacket(info,PacketType.ghostTrain_info);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	public void Recv_GhostTrain_Info(CPacket packet)
	{
		// A null packet or a non-zero result leaves the stored state and the panels as they were.
		if(packet != null)
		{
			var info = packet.GetBsonPacket<S2C_GhostTrainInfo>();
			if(info.result == (int)PACKET_ERROR.BASE_NONE)
			{
				// Replaces the stored info, and the purchase records that the shop handler later
				// searches and extends.
				CurInfo = info.info;
				ghostTrainReady.Show();
				shopInfos = info.shop_record;
			}else{

			}
		}else{

		}
	}
	
	
	public void Send_GhostTrain_Reset()
	{
		CPacket packet  = new CPacket();
		C2S_GhostTrainReset info = new C2S_GhostTrainReset();
		packet.AddBsonPacket(info,PacketType.ghostTrain_Reset);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	public void Recv_GhostTrain_Reset(CPacket packet)
	{
		if(packet != null)
		{
			var info = packet.GetBsonPacket<S2C_GhostTrainReset>();
			if(info.result == (int)PACKET_ERROR.BASE_NONE)
			{
				CurInfo = info.info;
				ghostTrainReady.UpdateInfos();
			}else{
				
			}
		}else{
			
		}
	}
	
	
	
	
	
	public void Send_GhostTrain_Sweep()
	{
		CPacket packet  = new CPacket();
		C2S_GhostTrainSweep info = new C2S_GhostTrainSweep();
		packet.AddBsonPacket(info,PacketType.ghostTrain_sweep);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	public void Recv_GhostTrain_Sweep(CPacket packet)
	{
		if(packet != null)
		{
			var info = packet.GetBsonPacket<S2C_GhostTrainSweep>();
			if(info.result == (int)PACKET_ERROR.BASE_NONE)
			{
				// The two lists stay index-aligned: entry i of each comes from reward i, so the
				// message box can pair item data with its count.
				List<ItemTableData> dataList = new List<ItemTableData>();
				List<int> countList = new List<int>();
				if(info.rewards.Length > 0)
				{
					for (int i = 0; i < info.rewards.Length; i++) 
					{
						dataList.Add(ItemTable.GetProperty(info.rewards[i].itemId));
						countList.Add(info.rewards[i].itemCount);
					}
				}
				
				CurInfo = info.info;
				
				// Integer division rounds the top layer down to a multiple of ten, e.g. topLayer
				// 37 gives 37/10*10 = 30.
				string gotoLayerStr = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Sweep_Result"), CurInfo.topLayer/10*10);;
				MessageBoxUI.Instance.PushMessageBoxDisplayGhostTrainItems(gotoLayerStr, null, dataList, countList);
				
				ghostTrainReady.UpdateInfos();
			}else{
				
			}
		}else{
			
		}
	}
	
	
	
	
	
	
	
	public void Send_GhostTrain_Shop(int uid)
	{
		CPacket packet  = new CPacket();
		C2S_GhostTrainShop info = new C2S_GhostTrainShop();
		// Recv_GhostTrain_Shop reads this field, not the reply, to find the table row and the
		// purchase record, so it has to match the request being answered.
		curUid = uid;
		info.id = uid;

		packet.AddBsonPacket(info,PacketType.ghostTrain_shop);
		ClientSocket.Instance.SendPacketWaitRequest(packet);		
	}
	
	public void Recv_GhostTrain_Shop(CPacket packet)
	{
		if(packet != null)
		{
			var info = packet.GetBsonPacket<S2C_GhostTrainShop>();
			if(info.result == (int)PACKET_ERROR.BASE_NONE)
			{
				GhostTrainShopTableData gtTable = Table<GhostTrainShopTableData>.GetProperty(curUid);
				// Looks up the purchase record for curUid; an existing record has its count raised
				// by one, otherwise a new one starts at 1.
				ShopInfo si = System.Array.Find<ShopInfo>(shopInfos, (ShopInfo rsh) => 
				                                          {
					return rsh.id == curUid;
				}
				);
				if(si != null)
				{
					si.count += 1;
				}
				else
				{
					si = new ShopInfo();
					si.id = curUid;
					si.count = 1;
				}
				// The record, found or new, goes into the last slot of an array one longer than
				// before, e.g. two records become three, with the old ones copied to slots 0 and
				// 1.
				ShopInfo[] newShopInfo = new ShopInfo[shopInfos.Length+1];
				if(shopInfos.Length == 0)
				{
					newShopInfo[0] = si;
					shopInfos = newShopInfo;
				}
				else
				{
					for(int i=0;i<shopInfos.Length;i++)
					{
						newShopInfo[i] = shopInfos[i];
					}
					newShopInfo[newShopInfo.Length-1] = si;
					shopInfos = newShopInfo;
				}
				ghostTrainShop.UpdateShopInfo();
				// Reports the table row's item name and amount in the form "name +count".
				FightRatioUI.Instance.SetItemInfo(string.Format("{0} +{1}",gtTable.SellItemName,gtTable.SellItemCount));
			}else{
				
			}
		}else{
			
		}
	}
	
	
	
	
	
	
	
	
	
	
	
	public void Send_GhostTrain_Rank()
	{
		CPacket packet  = new CPacket();
		C2S_GhostTrainRanklist info = new C2S_GhostTrainRanklist();
		
		packet.AddBsonPacket(info,PacketType.ghostTrain_rankList);
		ClientSocket.Instance.SendPacketWaitRequest(packet);	
	}
	
	public void Recv_GhostTrain_Rank(CPacket packet)
	{
		if(packet != null)
		{
			var info = packet.GetBsonPacket<S2C_GhostTrainRanklist>();
			if(info.result == (int)PACKET_ERROR.BASE_NONE)
			{
				_rankInfos = info.infos;
				ghostTrainRank.Show();
			}else{
				
			}
		}else{
			
		}
	}
	


	
	
	
	
	
	public void Send_GhostTrain_Start()
	{
		CPacket packet  = new CPacket();
		C2S_GhostTrainStart info = new C2S_GhostTrainStart();
		packet.AddBsonPacket(info,PacketType.ghostTrain_start);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	public void Recv_GhostTrain_Start(CPacket packet)
	{
		if(packet != null)
		{
			var info = packet.GetBsonPacket<S2C_GhostTrainStart>();
			if(info.result == (int)PACKET_ERROR.BASE_NONE)
			{
				// The static flag is raised before the battle panel starts its countdown and
				// checks its condition.
				GhostTrainBattleUI.isStartFight = true;
				ghostTrainBattle.SetCountDown();
				ghostTrainBattle.CheckCondition();
			}else{
				
			}
		}else{
			
		}
	}
	
	
	
	public void Send_GhostTrain_End(bool isWin)
	{
        // Kept here because the end reply is shown with this value rather than one taken from the
        // reply.
        isBattleWin = isWin;
        // The battle is halted locally before the request goes out: flag cleared, battle
        // coroutines stopped, chat and exit hidden, all characters stopped.
        GhostTrainBattleUI.isStartFight = false;
        ghostTrainBattle.StopAllCoroutines();
        ghostTrainBattle.obj_chat.SetActive(false);
        ghostTrainBattle.obj_exit.SetActive(false);
        CharacterManager.Instance.SetAllStop();

		CPacket packet  = new CPacket();
		C2S_GhostTrainEnd info = new C2S_GhostTrainEnd();
		info.isWin = isWin;
		packet.AddBsonPacket(info,PacketType.ghostTrain_end);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}
	
	public void Recv_GhostTrain_End(CPacket packet)
	{
		if(packet != null)
		{
			var info = packet.GetBsonPacket<S2C_GhostTrainEnd>();
			if(info.result == (int)PACKET_ERROR.BASE_NONE)
			{
				// Elapsed time is read from the battle panel at the moment the reply arrives.
				ghostTrainResult.Show(isBattleWin, ghostTrainBattle.GetElapseTime(), info);
			}else{
				
			}
		}else{
			
		}
	}
	#endregion

    public void GotoBattleScene()
    {
        ghostTrainReady.Hide();
        // Hides the ready panel and loads the battle scene with the ghost train loading state.
        LoadingUI.Instance.LoadSecene("Pvp_001", LoadingUI.LoadingUIState.kGhostTrain, string.Empty);
    }

    public void StartBattle()
    {
        ghostTrainBattle.Show();
    }

    public void EndBattle()
    {
        ghostTrainBattle.Hide();
        // Calling Show requests fresh info, and its reply brings back the ready panel.
        Show();
    }
}
