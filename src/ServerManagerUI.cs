/*
 * Drives the server selection screen. RefreshTable turns the received server data into ServerInfo
 * objects, groups them by area into one ServerList and one Area tab per group, builds the
 * recommended list and picks a starting selection. Child items register in allServerItems while
 * being displayed, and the ServerItemInfo setter walks that registry to mask the other available
 * items. OnClickServerChoose connects to or logs into the selected server, saves its ID and
 * records it through RoleInfoManager. Items reach this component through the static instance,
 * which is set in Awake.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Ties a server's data to the item and toggle that display it; ServerChooseItem creates these.
/// </summary>
public class ServerItemsGameObject
{
    public ServerInfo serverinfo;
    public UIToggle toggle;
    public ServerChooseItem serverChooseeItem;
}

public class ServerManagerUI : MonoBehaviour
{
    public const string LASTSERVERNAME = "LastServerName";
    [Header("last and recomm")]
    public UIToggle recomm;
    public ServerListlast lastServerList;
    public ServerList recommServerList;

    public List<ServerInfo> lastList;
    public List<ServerInfo> recommList;

    /// <summary>
    /// Rebuilt on each RefreshTable; getServerInfo searches it by name.
    /// </summary>
    public List<ServerInfo> listServerInfoAll;

    public static ServerManagerUI instance;

    public GameObject uiroot;
    public GameObject servers;
    public GameObject serverList;
    public GameObject Area;
    public UITable areaTable;

    public UILabel lastServerLabel;
    public UILabel okButLabel;
    public UILabel state1;
    public UILabel state2;
    public UILabel state3;
    public UILabel state4;
    public UILabel currentLoginLabel;

    public List<ServerItemsGameObject> recommServerItemsList;
    public List<ServerItemsGameObject> allServerItems;

    private ServerInfo serverInfo;

    /// <summary>
    /// Read from PlayerPrefs in RefreshTable before any item is built; items compare it against
    /// both names and IDs, and OnClickServerChoose saves the ID.
    /// </summary>
    [HideInInspector]
    public string lastName;

    void Awake()
    {
        instance = this;
        lastList = new List<ServerInfo>();
        recommList = new List<ServerInfo>();
        recommServerItemsList = new List<ServerItemsGameObject>();
        allServerItems =new List<ServerItemsGameObject>();

        okButLabel.text = InGameSystemMessage.GetPropertyFromLanguage("LoingGame");
        state1.text = InGameSystemMessage.GetPropertyFromLanguage("ServerStateHot");
        state2.text = InGameSystemMessage.GetPropertyFromLanguage("ServerStateBusy");
        state3.text = InGameSystemMessage.GetPropertyFromLanguage("ServerStateFluent");
        state4.text = InGameSystemMessage.GetPropertyFromLanguage("ServerStateMaintain");
        currentLoginLabel.text = InGameSystemMessage.GetPropertyFromLanguage("LatelyServerName");

        if(ClientSocket.Instance.IsJapen)
        {
            lastServerLabel.gameObject.transform.localPosition = new Vector3(85f, 3f, 0);
            lastServerLabel.width = 300;
        }
    }

    public ServerInfo ServerItemInfo
    {
        get
        {
            return serverInfo;
        }
        set
        {
            // Reassigning the current server does nothing, and a state-0 server never becomes the
            // selection through this setter.
            if (value == serverInfo)
            {
                return;
            }
            if(value.state == 0)
            {
                return;
            }
            serverInfo = value;

            ChangeServerItemState();

            
        }
    }

    /// <summary>
    /// Every available item is masked unless its name equals the selected server's name, in which
    /// case it is unmasked and toggled on; state-0 items are left as they are.
    /// </summary>
    public void ChangeServerItemState()
    { 
        foreach(var v in instance.allServerItems)
        {
            if (v.serverinfo.state == 0)
                continue;
            if(v.serverinfo.name == serverInfo.name)
            { 
                v.serverChooseeItem.mask.gameObject.SetActive(false);
                v.serverChooseeItem.toggle.value = true;
            }
            else
            {
               v.serverChooseeItem.mask.gameObject.SetActive(true);
            }
        }
    }

    public void RefreshTable(S2C_ServerInfo infos)
    {
        listServerInfoAll = new List<ServerInfo>();


        for (int i = 0; i < infos.count; i++)
        {
            var item = new ServerInfo(infos, i);
            listServerInfoAll.Add(item);

        }

        // Sorting by Area places each area's servers next to each other, which the grouping loop
        // relies on; e.g. areas B, A, B sort to A, B, B and give two groups.
        listServerInfoAll.Sort(new ServerInfoCompare());

        List<ServerInfo> serversLastList = new List<ServerInfo>();
        // Expects at least one server; the first area seeds the group tracker.
        string currect = listServerInfoAll[0].Area;
        lastName = PlayerPrefs.GetString(LASTSERVERNAME);
        foreach (var item in listServerInfoAll)
        {

            // State-4 servers go to the recommended list.
            if (item.state == 4)
            {
                recommList.Add(item);
            }

            // When the area changes, the finished group is built as its own list and tab, and a
            // new group starts with this item.
            if (currect != item.Area)
            {
                Servers(serversLastList, false);
                serversLastList.Clear();
                currect = item.Area;
            }
            serversLastList.Add(item);
        }
        // The loop never builds the final group, so it is built here.
        Servers(serversLastList, true);


        areaTable.Reposition();

        if (recommList.Count == 0)
        {
            // With no state-4 server, a new ServerInfo made from the last server in area order is
            // recommended instead.
            AddRecommList(listServerInfoAll[listServerInfoAll.Count -1]); 
        }
        // Descending by serverID, e.g. IDs 3, 7, 5 become 7, 5, 3.
        recommList.Sort(new ServerIDCompare());

        HanderLastloginRecomm();

        
    }

    void AddRecommList(ServerInfo info)
    {
        ServerInfo tempKinfo = new ServerInfo(info);
        recommList.Add(tempKinfo);
    }

    public void Servers( List<ServerInfo> list, bool last = false)
    {
        if (list.Count == 0)
            return;

        // Sorted by descending ID, so each area's list shows its highest ID first.
        list.Sort(new ServerIDCompare());
       
        GameObject serversLisGameObject = NGUITools.AddChild(servers, serverList);
        serversLisGameObject.GetComponent<ServerList>().RefreshServers(list);

        GameObject area = NGUITools.AddChild(areaTable.gameObject, Area);
        area.GetComponent<Area>().Refresh(list[0].Area);
        // Linking the tab's UIToggledObjects to this list makes selecting the tab show that group;
        // the Area prefab must already have an activate slot.
        area.GetComponent<UIToggledObjects>().activate[0] = serversLisGameObject;

    }

    void HanderLastloginRecomm()
    {

        recommServerList.RefreshServers(recommList, ServerItemInfoType.recomm);
        // The recommended tab starts selected, and its first item, the highest ID, becomes the
        // provisional choice through the field, so no masking pass or state check runs.
        recomm.value = true;

        if(recommServerItemsList.Count > 0)
        {
            recommServerItemsList[0].toggle.value = true;
            serverInfo = recommServerItemsList[0].serverinfo;
        }


        // 地域中服务器准备连接中存储的最后客户端连接的服务器
        for (int i = 0; i < listServerInfoAll.Count; i++)
        {
            if (listServerInfoAll[i].name == lastName || listServerInfoAll[i].serverID.ToString() == lastName)
            {
                serverInfo = listServerInfoAll[i];
                break;
            }
        }

    }



    public void OnClickServerChoose()
    {
        // A null selection, a missing address or state 0 only shows the maintenance message.
        if (serverInfo == null || string.IsNullOrEmpty(serverInfo.ipaddres) || serverInfo.state == 0)
        {
            //服务器维护中
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SeverMaintenance"));
            return;
        }

        PlatformContext.Instance.SetServerInfo(serverInfo.serverID.ToString(), serverInfo.name);
        // With delayed login the platform login flow runs instead of a direct socket connection.
        if (PlatformContext.Instance.IsDelayLogin)
        {
            PreLogin.GetInstance().Login();
        }
        else
        {
            ClientSocket.Instance.ConnectCertainServer(serverInfo.ipaddres, serverInfo.port);
        }

        uiroot.SetActive(false);

        // The ID, not the name, is saved, which is why lastName comparisons also accept IDs.
        PlayerPrefs.SetString(LASTSERVERNAME, serverInfo.serverID.ToString());
        RoleInfoManager.Instance().localServer.serverName = serverInfo.name;
        RoleInfoManager.Instance().localServer.icon = "I_H09_01";
        // Passes localServer itself, so RoleInfoManager updates the entry with this server name or
        // stores localServer as a new entry.
        RoleInfoManager.Instance().RefreshRoleInfo(RoleInfoManager.Instance().localServer);
        if(JapanLoginUI.Instance != null)
        {
            JapanLoginUI.Instance.SetBtnActive(true);
        }
    }

    public ServerInfo getServerInfo(string serverName)
    { 
        // Returns the first server whose name matches exactly, or null when none does.
        foreach(var v in instance.listServerInfoAll)
        {
            if(v.name == serverName)
            {
                return v;
            }
        }
        return null;
    } 
}

public class ServerInfoCompare : IComparer<ServerInfo>
{

    public int Compare(ServerInfo x, ServerInfo y)
    {
        // Orders by Area with string.CompareTo, which is culture-sensitive.
        return x.Area.CompareTo(y.Area);
    }
}

public class ServerIDCompare : IComparer<ServerInfo>
{

    public int Compare(ServerInfo x, ServerInfo y)
    {
        // The arguments are swapped so servers sort from highest serverID to lowest.
        return y.serverID.CompareTo(x.serverID);
    }
}
