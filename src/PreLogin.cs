/*
 * Builds and sends the pre-login packet to the game server, choosing between two login paths.
 * Login and OfficialLogin start SDK init or reinit through PlatformAction. OfficialLogin sends
 * PreLoginByImei when both an account key and a device id exist, and otherwise calls
 * UnSaveUserLogin. UnSaveUserLogin fills C2S_PreLogin from PlatformContext, SystemInfo and the
 * selected server, and sends it as PreLoginByPlatform. PlatformAction.LoginCB also calls it
 * directly to re-login while in game.
 */
using UnityEngine;

public class PreLogin{
	
	private static PreLogin instance;
	
	public static PreLogin GetInstance(){
		if(instance == null)
		{
			instance = new PreLogin();
		}
		return instance;
	}
	
	public void Login()
	{
		NativeDebug.LogError("调用登陆");
		ThirdPartyLogin();
	}
	
	public void ReLogin()
	{
		
	}
	
	public void OfficialLogin()
	{
		if(ClientSocket.Instance.IsChangeLoginState)
		{
			//重新初始化赋值
			PlatformAction.GetInstance().InitPlatformContext();
		}
		
		string kakaostr = GetKaKaoKey();
		string deviceidstr = GetDeviceID();
		// With an account key (an email login's, else the saved one) the pre-login names that
		// account and this device; otherwise the platform login packet is sent.
		if(kakaostr.Length > 0 && deviceidstr.Length > 0)
		{
			SaveUserLogin(kakaostr,deviceidstr);
		}
		else
		{
			UnSaveUserLogin();
		}
	}
	
	private void ThirdPartyLogin()
	{
		NativeDebug.LogError("调用第三方登陆");
		PlatformAction.GetInstance().InitPlatformContext();
	}
	
	public void UnSaveUserLogin()
	{
		// The selected server is recorded on RoleInfoManager before the packet is built.
		RoleInfoManager.Instance().serverinfo = ServerManagerUI.instance.ServerItemInfo;
	
		NativeDebug.LogError("发送第三方登陆消息");
		C2S_PreLogin login = new C2S_PreLogin();
		CPacket sendPacket = new CPacket();
		login.strChannel = PlatformContext.Instance.ChannelSid;		
		login.strDeviceName = SystemInfo.deviceModel;
		login.strImei = PlatformContext.Instance.IMEI;
		// When the platform gives no IMEI or MAC, the device's unique identifier is used instead.
		if(login.strImei == null)
		login.strImei = SystemInfo.deviceUniqueIdentifier;
		
		login.strDeviceMac=PlatformContext.Instance.MacAddress;
		if(login.strDeviceMac == null)
		login.strDeviceMac= SystemInfo.deviceUniqueIdentifier;
		
		login.strOsName=  PlatformContext.Instance.OsName;
		login.strOsVer = PlatformContext.Instance.GetstrOsVer();
		
		//未知
		login.nPayType = 0;
		//账号
		login.strPlatformAccId = PlatformContext.Instance.Account;
		
		//重要 和SDK有关 游戏服需要同步设置
		login.nPlatformType = PlatformContext.Instance.ChannelId;
		
		login.nPlatformSubType = PlatformContext.Instance.platformSubType;
		
		login.strSessionId = PlatformContext.Instance.Session;
		// Written as width*height, for example "1280*720".
		login.strScreen = Screen.width.ToString()+"*"+Screen.height.ToString();
		// The three UDID fields all carry the same GetAdudid value.
		login.strOpenUDID = PlatformContext.Instance.GetAdudid();
		login.strADUDID = PlatformContext.Instance.GetAdudid();
		login.strAppUDID = PlatformContext.Instance.GetAdudid();
		login.strExtraData = PlatformContext.Instance.ExtraInfo;
		
		// SEA sets language 1 and Japan sets 4. If both flags are on, the Japan check runs second
		// and 4 wins. Otherwise the language keeps its default.
		if(ClientSocket.Instance.IsSEA)
		{
			login.language = 1;
		}
		
		if(ClientSocket.Instance.IsJapen)
		{
			login.language = 4;
		}
				
		
		if(login.strExtraData == null)
		login.strExtraData = string.Empty;
		
		//国家
		login.country = (int)CountryManager.GetCountry();
		
		login.strServerID = ServerManagerUI.instance.ServerItemInfo.serverID.ToString();
		
		sendPacket.AddBsonPacket(login, PacketType.PreLoginByPlatform);
		ClientSocket.Instance.SendPacket(sendPacket);
	}
	
	
	private void SaveUserLogin(string kakaoKey,string deviceID)
	{
		// This repeats the caller's check, so empty values send nothing.
		if(kakaoKey.Length > 0 && deviceID.Length > 0)
		{
			//发包
			CPacket sendPacket = new CPacket();
			PreLoginByImei preLoginByImei = new PreLoginByImei();
			preLoginByImei.strAccountId = kakaoKey;
			preLoginByImei.strImei = deviceID;
			sendPacket.AddBsonPacket( preLoginByImei, PacketType.PreLoginByImei);
	       	ClientSocket.Instance.SendPacket(sendPacket);
			ConnectUI.Instance.Show();
		}
	}
	
	private string GetKaKaoKey()
	{
		return ClientSocket.Instance.GetKaKaoKey();
	}
	
	private string GetDeviceID()
	{
		// A device id saved in PlayerPrefs takes precedence. An empty saved value falls back to
		// the system identifier.
		if(!string.IsNullOrEmpty(PlayerPrefs.GetString("DeviceID")))
			return PlayerPrefs.GetString("DeviceID");
		return SystemInfo.deviceUniqueIdentifier;
	}
}
