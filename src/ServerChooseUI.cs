/*
 * Server list entries that show a server's name and status sprite and register themselves with
 * ServerManagerUI. Each displayed item is wrapped in a ServerItemsGameObject and added to
 * allServerItems, and also to recommServerItemsList when shown as recommended. ServerManagerUI
 * later walks these lists to mask or select entries. ServerChooseItemLast shows a saved role
 * summary and looks up the live server by name before registering.
 */
using UnityEngine;

public class ServerChooseItem : MonoBehaviour
{
    public UILabel nameLbl;
    public UISprite stateSprite;
    public UISprite mask;
    public UIToggle toggle;

    /// <summary>
    /// Set when the item is displayed; clicking the item hands it to
    /// ServerManagerUI.ServerItemInfo.
    /// </summary>
    protected ServerInfo serverInfo;

    public void displayItemInfo(ServerInfo info,  ServerItemInfoType type = ServerItemInfoType.none)
    {
        // lastName is compared with both the name and the ID as text; a match pre-selects this
        // item and fills the header label.
        if (info.name == ServerManagerUI.instance.lastName || info.serverID.ToString() == ServerManagerUI.instance.lastName)
        {
            toggle.value =true;
            ServerManagerUI.instance.lastServerLabel.text = info.Area + InGameMessageTable.GetPropertyFromLanguage("Are") + info.name;
            // Assigning the property runs the masking pass over items registered so far; this item
            // is registered only further down.
            ServerManagerUI.instance.ServerItemInfo = info;
        }

        // Must be set before AddItemToogle, which copies it into the registry entry.
        serverInfo = info;
        nameLbl.text = info.name;
        showServerState(serverInfo.state);
        AddItemToogle(type);
    }

    protected void AddItemToogle(ServerItemInfoType type = ServerItemInfoType.none)
    {
        var v = new ServerItemsGameObject();
        v.serverinfo = this.serverInfo;
        v.serverChooseeItem = this;
        v.toggle = this.toggle;

        ServerManagerUI.instance.allServerItems.Add(v);

        if(type == ServerItemInfoType.recomm)
        {
            ServerManagerUI.instance.recommServerItemsList.Add(v);
        }
        
    }

    protected void showServerState(int state)
    { 
        string stateString = string.Empty;
        // Any state outside 0 to 4 keeps string.Empty as the sprite name.
        switch (state)
        {
            case 0:
                stateString = "weihu";//weihu
                // State 0 masks the item and disables its toggle; ServerManagerUI also refuses to
                // select or log into state-0 servers.
                mask.gameObject.SetActive(true);
                transform.GetComponent<UIToggle>().enabled = false;
                break;
            case 1:
                stateString = "liuchang";//liuchang
                break;
            case 2:
                stateString = "fanmang";//fanmang
                break;
            case 3:
                stateString = "huobao";//huobao
                break;
            case 4:
                stateString = "new";//new
                break;
            default:
                break;
        }
        stateSprite.spriteName = stateString;
        
    }

    public void OnClickServerChoose()
    {
        ServerManagerUI.instance.ServerItemInfo = serverInfo;
    }

    public void OnClickChangeMask()
    {
        // The mask is shown whenever the toggle is off.
        if (toggle.value)
        {
            mask.gameObject.SetActive(false); 
        }
        else
        {
            mask.gameObject.SetActive(true);
        }
        
    }

    
}

public class ServerChooseItemLast : ServerChooseItem
{
    public UISprite icon;
    public UILabel leve;
    public UILabel nikaName;



    /// <summary>
    /// Looks up the live ServerInfo by name; if the saved server is no longer in the list,
    /// the item keeps its labels but is not selectable, selected or registered.
    /// </summary>
    public void displayItemInfo( ServerInfoLocal info)
    {
        leve.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderMessage_CityGateLevel"), info.leve);
        nikaName.text = info.nickname;
        nameLbl.text = info.serverName;
        icon.spriteName = info.icon;
        serverInfo = ServerManagerUI.instance.getServerInfo(info.serverName);
        if (serverInfo == null)
        {
            toggle.enabled = false;
            return;
        }

        if (info.serverName == ServerManagerUI.instance.lastName)
        {
            toggle.value = true;
            // Going through the property here also remasks every item registered before this one.
            ServerManagerUI.instance.ServerItemInfo = serverInfo;
        }

        AddItemToogle();
        showServerState(serverInfo.state);
    }

    
    
}
