/*
 * Creates one ServerChooseItem child under the table for each ServerInfo, passing along whether
 * they are recommended entries, then repositions the table so the new rows are laid out.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerList : MonoBehaviour
{
	public UITable table;

    public GameObject itemServer;

    public void RefreshServers(List<ServerInfo> list, ServerItemInfoType type = ServerItemInfoType.none)
    {
        foreach (ServerInfo info in list)
        {

            GameObject child = NGUITools.AddChild(table.gameObject, itemServer);
            child.GetComponent<ServerChooseItem>().displayItemInfo(info, type);
        }

        table.Reposition();

    }   

}
