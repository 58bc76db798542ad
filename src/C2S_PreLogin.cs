/*
 * Data classes for pre-login details (device, platform, session and screen fields), plus an
 * email/password pair and an account/imei pair.
 */
using UnityEngine;

public class C2S_PreLogin
{
    public string strChannel;
    public string strDeviceName;
    public string strImei;         // imei
    public string strDeviceMac;
    public string strOsName;
    public string strOsVer;
    public int nPayType = 0;            // enum _PAY_TYPE
    public string strPlatformAccId;
    public int nPlatformType = 0;       // enum _PLATFORM_TYPE (모바일)
    public int nPlatformSubType = 0;    // enum _ENGINE_TYPE (유니티)
    public string strSessionId;
    public string strScreen;
    public string strOpenUDID;
    public string strADUDID;
    public string strAppUDID;
    public string strExtraData;
    public string strServerID;
    public string strDeviceType;
    /// <summary>
    /// Read from ResourceManager.Instance when each instance is constructed, so that singleton must
    /// already exist then. The value stays fixed from that moment.
    /// </summary>
    public int version = ResourceManager.Instance._buildVersion;
    public string deviceOSVer;
    public int language = 0;
    public int country;
}

/// <summary>
/// Holds the email address and password used together in place of device fields.
/// </summary>
public class PreLoginByEmail
{
    public string strEmailAddr;
    public string strPassword;
}

public class PreLoginByImei
{
    public string strAccountId;
    public string strImei;
}
