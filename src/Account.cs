/*
 * Plain data classes for login, CDN, notice and server-list exchanges. ServerInfo builds one
 * server record either by copying another record or by reading one index from S2C_ServerInfo's
 * parallel arrays.
 */
using System.Collections.Generic;

using UnityEngine;

public class C2S_Login
{
    public int country;
    public int serverID;
    public string OpenUDID;
    public string channelID;
    public string deviceType;
    public string deviceID;
    public string macAdress;
    public string deviceResolution;
    public string deviceOS;     // 1 : android, 2 : ios
    public string deviceOSVer;
    public string uid { get; set; }
    public int version;
    public int language = 0;
}

public class C2S_CDNInfo
{
    public string version;
    public string os;
}

public class S2C_CDNInfo
{
    public string version;
    public string address;
    public bool ui_coupon;
    public bool ui_present;
}

public class C2S_LoginNotice
{
    public C2S_LoginNotice() { }
}

public class S2C_LoginNotice
{
    public bool isActive;
    public Dictionary<int, string> img_url;
    public Dictionary<int, string> link_url;
}

public class C2S_ServerInfo
{
    public C2S_ServerInfo() { }
}

/// <summary>
/// S2C_ServerInfo keeps one server per index across six parallel arrays. count is a separate field,
/// and nothing here checks it against the array lengths.
/// </summary>
public class S2C_ServerInfo
{
    public int count;
    public string[] name;
    public int[] states;
    public string[] ipaddress;
    public int[] ports;
    public int[] serverIDs;
    public string[] Areas;
}

public class ServerInfo
{
    public string name;
    public int state;
    public string ipaddres;
    public int port;
    public int serverID;
    public string Area;

    /// <summary>
    /// Copies all six fields from info, so info must not be null.
    /// </summary>
    public ServerInfo(ServerInfo info)
    {
        this.name = info.name;
        this.state = info.state;
        this.ipaddres = info.ipaddres;
        this.port = info.port;
        this.serverID = info.serverID;
        this.Area = info.Area;
    }
    /// <summary>
    /// Reads slot i from each of the six arrays, so every array needs at least i+1 entries. For i =
    /// 2, each array must have length 3 or more, or an IndexOutOfRangeException is thrown. The
    /// count field is never consulted.
    /// </summary>
    public ServerInfo(S2C_ServerInfo infos, int i)
    {
        this.Area = infos.Areas[i];
        this.name = infos.name[i];
        this.port = infos.ports[i];
        this.serverID = infos.serverIDs[i];
        this.state = infos.states[i];
        this.ipaddres = infos.ipaddress[i];
    }
}
