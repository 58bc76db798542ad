/*
 * Runs the friend-invitation panel. It requests the invite list, keeps the players from the reply
 * and lays them out as numbered rows, and it switches between the main view and a rules view. Show
 * resets to the main view, writes the user's id and by default sends the request. The handler
 * registered in Awake stores the reply and builds the rows.
 */
using UnityEngine;
using System;

public class FRIEND_ZMUI : MonoBehaviour
{
    public static FRIEND_ZMUI Instance;

    public UILabel lbl_CardId;//ID
    public Transform Friend;
    public Transform RankList;
    public GameObject ShouLaShou;//收拉收界面
    public GameObject Rule;//规则界面
    public UILabel RuleText;//规则文本
 
    private Player[] m_Plyaer;
    void Awake()
    {
        Instance = this;
        PacketManager.Instance.AddPacket( PacketType.register_invite_info,new EventHandler(Recv_S2C_Invite_Info));
    }
    void Start()
    {
        RuleText.text = InGameMessageTable.GetPropertyFromLanguage("Invitation_Tips5");
        // Awake leaves the panel active; hiding it here keeps it closed until Show is called.
        Hide();
    }
    /// <summary>
    /// 收到好友邀请信息
    /// </summary>
    void Recv_S2C_Invite_Info(CPacket packet)
    {
        S2C_Invitation Invita = packet.GetBsonPacket<S2C_Invitation>();
        if (Invita == null) { NativeDebug.LogError("Invitation is null"); return; }
        m_Plyaer = Invita.invites;
        
        InitHero(m_Plyaer);
       
        
    }

    public void Show(bool b = true)
    {
        this.gameObject.SetActive(true);
        Rule.SetActive(false);
        ShouLaShou.SetActive(true);
        lbl_CardId.text = ClientSocket.Instance._loginResult.userID;
        if (b)
        {
            Init();
        }

    }

    /// <summary>
    /// Rebuilds the rows from the players already received, without contacting the server.
    /// </summary>
    public void Refresh() { if (m_Plyaer != null) { InitHero(m_Plyaer); } }

    public void Init()
    {  
            CPacket packet = new CPacket();
            C2S_Invitation data = new C2S_Invitation();
            packet.AddBsonPacket(data, PacketType.register_invite_info);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void InitHero(Player[] Players)
    {
        if (Players == null) return;

        // The row count comes from a global table value, not from the number of players. Rows past
        // the end of Players are given null and show as empty.
        int count = GlobalTable.GetNote("Comrades_InvitTime");

        for (int i = 0; i < count; i++)
        {
            Transform item;
            // New rows are cloned from the Friend template while RankList has fewer children than
            // needed. For example, an empty list with a count of 3 gets three clones, and a later
            // call finds three children and reuses children 0 to 2.
            if ( RankList.childCount < count )
            {
                item = (Instantiate(Friend.gameObject) as GameObject).transform;
                item.parent = RankList;
                item.localPosition = Vector3.zero;
                item.localRotation = Quaternion.identity;
                item.localScale = Vector3.one;
            }
            else 
            {
                item = RankList.GetChild(i); item.gameObject.SetActive(true);
            }
            FriendItem friendItem = item.GetComponent<FriendItem>();
            Player player = Players.Length > i ? Players[i] : null;
            friendItem.Show(player,i+1);
        }

        RankList.GetComponent<UIGrid>().repositionNow = true;
    }

    public void Hide()
    {
        // Resetting the sub-panels here means the next Show starts on the main view.
        this.gameObject.SetActive(false);
        Rule.SetActive(false);
        ShouLaShou.SetActive(true);
    }

    public void On_Rule(){ Rule.SetActive(true);  ShouLaShou.SetActive(false);}

    public void On_RuleClose(){ Rule.SetActive(false); ShouLaShou.SetActive(true);}
    
}
