/*
 * Keeps a list of per-server role summaries, stored as JSON under one PlayerPrefs key and reached
 * through a lazily created singleton. loadRoleInfo replaces the in-memory list with the stored
 * one. RefreshRoleInfo updates the entry with the same serverName or appends a new one, and saves
 * after either change. ServerManagerUI fills localServer and passes it in when a server is chosen.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ServerInfoLocal
{
    public string serverName;
    public string nickname;
    public int leve;
    public string icon;

    /// <summary>
    /// Copies all four fields so an existing list entry can be updated in place.
    /// </summary>
    public void Set( ServerInfoLocal info)
    {
        this.serverName = info.serverName;
        this.nickname = info.nickname;
        this.leve = info.leve;
        this.icon = info.icon;
    }
};
public class RoleInfoManager
{
    private static RoleInfoManager instance;
    public const string roleKey = "roleKeys";
    public ServerInfo serverinfo;
    public ServerInfoLocal localServer;

    List<ServerInfoLocal> infoList = new List<ServerInfoLocal>();

    /// <summary>
    /// Private, so instances come only from Instance().
    /// </summary>
    RoleInfoManager()
    {
        localServer = new ServerInfoLocal();
    }

    public static RoleInfoManager Instance()
    {
        if (instance == null)
        {
            instance = new RoleInfoManager();
        }
        return instance;
    }

    void Save()
    {
        string rolesInfo = Newtonsoft.Json.JsonConvert.SerializeObject(infoList);
        PlayerPrefs.SetString(roleKey, rolesInfo);
        PlayerPrefs.Save();
    }
    public List<ServerInfoLocal> loadRoleInfo()
    {
        // Overwrites the in-memory list; because RefreshRoleInfo saves after every change, nothing
        // added earlier is lost.
        infoList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ServerInfoLocal>>(PlayerPrefs.GetString(roleKey));
        if(infoList == null)
        { 
            infoList =  new List<ServerInfoLocal>();
        }
        return infoList;
    }
    public void RefreshRoleInfo(ServerInfoLocal info)
    {
        foreach(var v in infoList)
        {
            // Matches on server name alone, so the list holds at most one entry per name.
            if(v.serverName == info.serverName)
            {
                v.Set(info);
                Save();
                return;
            }
        }
        // Adds the passed object itself, so when the caller passes localServer, later edits to
        // localServer also change this stored entry.
        infoList.Add(info);
        Save();

    }

    public void ModifiRoleInfoIcon()
    { 
    }
}
