/*
 * Creates a ServerChooseItemLast under the table for each saved role summary, then lays the table
 * out again; summaries whose server is no longer listed still get a row.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerListlast : MonoBehaviour
{
    public UITable table;
    public GameObject lastItemServer;

    public void RefreshServers(List<ServerInfoLocal> list)
    {
        foreach (ServerInfoLocal info in list)
        {

            GameObject child = NGUITools.AddChild(table.gameObject, lastItemServer);
            child.GetComponent<ServerChooseItemLast>().displayItemInfo(info);
        }

        table.Reposition();

    }

}
