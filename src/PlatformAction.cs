/*
 * Bridges the platform SDK and the game's login flow. A lazily created singleton hands eight
 * callbacks to PlatformContext.InitContext, and each callback reacts to a PlatformStatus result.
 * The MSDK channel is handled apart: its login panel and server list are shown by hand, while
 * other channels call PlatformContext.Login(0) themselves. Results move the login along by
 * changing LoginMain's state, the loading UI and ClientSocket, or they end the app.
 */
using UnityEngine;
using System.Collections;

public class PlatformAction{
	
	private static PlatformAction instance;
	
	/// <summary>
	/// Not thread-safe. It is created on first use and lives for the rest of the process.
	/// </summary>
	public static PlatformAction GetInstance(){
		if(instance == null)
		{
			instance = new PlatformAction();
		}
		return instance;
	}
	
	public void InitPlatformContext()
	{
		PlatformContext.Instance.InitContext(InitCB,DestroyCB,LoginCB,LogoutCB,BuyProductCB,RequestOrderCB,SwitchAccountCB,RegisterGuestAccountCB);
	}
	
	public void InitCB(PlatformStatus code,LitJson.JsonData result)
	{
		NativeDebug.LogError("********************InitCB()*********************");
		// After init, MSDK shows its login panel. Other channels log in at once, unless
		// ClientSocket is in the middle of changing login state.
		if(string.Equals(PlatformContext.Instance.ChannelName, "MSDK"))
		{
			LoginLoadingUI.Instance._progressPanel.SetActive(false);
			LoginMain.Instance.ShowLoginPenal(true);
		}
		else
		{
			if(!ClientSocket.Instance.IsChangeLoginState)
			{
				PlatformContext.Instance.Login(0);
			}
		}
	}
	
	public void DestroyCB(PlatformStatus code,LitJson.JsonData result)
	{
		if(code == PlatformStatus.DestroyFail)
		{			
			// When the platform refuses to close the app, a message box asks the player to
			// confirm. Its OK button calls Main.OnExitGame by name on Main's object, so renaming
			// that method breaks the button.
			ExitMessageBoxUI.Instance.PushMessageBox(
			InGameSystemMessage.GetPropertyFromLanguage("ExitGame"),
			Main.Instance.gameObject, "OnExitGame", InGameSystemMessage.GetPropertyFromLanguage("Ok"));
		}
		else
		{
			Application.Quit();
		}
	}
	
	public void LoginCB(PlatformStatus code,LitJson.JsonData result)
	{
		if(code == PlatformStatus.Success)
		{
			NativeDebug.LogError("LoginMain.Instance._state= "+LoginMain.Instance._state);
			
			// With login info already loaded, a player who is in game only resends the platform
			// pre-login. Otherwise the delivery and order URLs are copied to the SDK.
			if(ClientSocket.Instance != null && ClientSocket.Instance.clientLoginInfo != null) //保证断线后不修改平台的serverid与ip配置
			{
				//登陆后已在游戏内，重连则设置serverid185错误
				if(ClientSocket.Instance.IsClientSocketStateInGame())
				{
					//登陆后在游戏内时平台登陆成功则不执行后面直接发送账号登陆包
					PreLogin.GetInstance().UnSaveUserLogin();
				}
				else
				{
					PlatformContext.Instance.SetDevilerUrl(ClientSocket.Instance.clientLoginInfo.devilerUrl);
					PlatformContext.Instance.SetOrderUrl(ClientSocket.Instance.clientLoginInfo.orderUrl);
					
					if(!string.IsNullOrEmpty(ClientSocket.Instance.clientLoginInfo.serverId185Json))
					{
						// serverId185Json maps server ids, written as strings, to ids for the SDK.
						// For example, {"12":"abc"} with server 12 selected calls
						// Set185ServerId("abc"). A server that is not in the map sets nothing.
						LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(ClientSocket.Instance.clientLoginInfo.serverId185Json);
						if(((IDictionary)jsonData).Contains(ServerManagerUI.instance.ServerItemInfo.serverID+""))
						{
							string pid = (string)jsonData[ServerManagerUI.instance.ServerItemInfo.serverID+""];
							PlatformContext.Instance.Set185ServerId(pid);
						}
					}
				}
			}
			
			
			// If the game is still waiting for a server address, MSDK shows the server list. Other
			// channels connect to the chosen server only when login is delayed. In every other
			// state the login moves on to connecting to the CDN info server.
			if(LoginMain.Instance._state == LoginMain.LoginState.kWaitServerIp)
			{
				if(string.Equals(PlatformContext.Instance.ChannelName, "MSDK"))
				{
					LoginMain.Instance._loadPanelObj.SetActive(false);
					LoginMain.Instance.ShowLoginPenal(false);
					ServerManagerUI.instance.uiroot.SetActive(true);
				}
				else
				{
					//还是等待ip状态
					if(PlatformContext.Instance.IsDelayLogin == true)
					{
						//延后登陆
						ClientSocket.Instance.ConnectCertainServer(ServerManagerUI.instance.ServerItemInfo.ipaddres, ServerManagerUI.instance.ServerItemInfo.port);	
						
					}	
				}
			}
			else
			{
				LoginMain.Instance._state = LoginMain.LoginState.kCDNInfoServerConnect;
				
				if(string.Equals(PlatformContext.Instance.ChannelName, "MSDK"))
				{
					LoginMain.Instance.ShowLoginPenal(false);
				}
				LoginLoadingUI.Instance._progressPanel.SetActive(true);
			}
		}
		else
		{
			Debug.Log("********************LoginCB()*********************");
			if(string.Equals(PlatformContext.Instance.ChannelName, "MSDK"))
			{
				LoginMain.Instance.ShowLoginPenal(true);
				LoginLoadingUI.Instance._progressPanel.SetActive(false);
			}
			else
			{
				// On failure, channels other than MSDK retry the platform login at once, with no
				// limit on tries.
				PlatformContext.Instance.Login(0);
			}
		}
		
	}
	
	public void LogoutCB(PlatformStatus code,LitJson.JsonData result)
	{
		if(code == PlatformStatus.Success)
		{
			PlayerPrefs.SetString("KakaoKey", string.Empty);
			
			// Resets the start and clear scenario flags for adventures 10000 through 10060, which
			// is 61 ids. The saved key and one hero question flag are cleared too, then everything
			// is saved before the app quits.
			for(int i=0 ; i<61 ; i++)
			{
				int advid = 10000+i;					
				PlayerPrefs.SetInt("ShowAdvScenario_"+advid.ToString()+"_kAdventureStart",0);
				PlayerPrefs.SetInt("ShowAdvScenario_"+advid.ToString()+"_kAdventureClear",0);
			}
						
			PlayerPrefs.SetInt("TownBattleUseHeroQuestion",0);
			PlayerPrefs.Save();
			
			Application.Quit();
		}
		else
		{
		}
	}
	
	public void BuyProductCB(PlatformStatus code,LitJson.JsonData result)
	{
		NativeDebug.LogError("购买回调:"+code);
		if(code == PlatformStatus.Success)
		{
			// On success the gem purchase is reported to the server, and a present bought for a
			// friend is sent; failures are ignored.
			UserInfo.Instance.SendBuyGem();
			ShopUI.Instance.Send_ShopUI_Present();
		}
		else
		{
		}
	}
	
	public void RequestOrderCB(PlatformStatus code,LitJson.JsonData result)
	{
		NativeDebug.LogError("请求订单返回:"+code);
		if(code == PlatformStatus.Success)
		{
		}
		else
		{
		}
	}
	
	public void RegisterGuestAccountCB(PlatformStatus code,LitJson.JsonData result)
	{
		
	}
	
	public void SwitchAccountCB(PlatformStatus code,LitJson.JsonData result)
	{
		if(code == PlatformStatus.Success)
		{
			MessageBoxUI.Instance.PushMessageBoxForSwitchAccount(InGameMessageTable.GetPropertyFromLanguage("Account_Change"));
		}
		
		
	}
	
	/// <summary>
	/// Registers DestroyCB to handle the platform's exit request.
	/// </summary>
	public void InitExitCB()
	{
		PlatformContext.Instance.ExitCallBack(DestroyCB);
	}
}
