/*
 * Drives the guild war screen. Awake registers handlers for the altar list and war message
 * packets, and Show sends the war status and altar list queries. The list reply is stored in
 * WarList, sizes AltarList and fills WarInfoUI with the altar this player occupies; attack
 * messages open a message box that is given this object and the name Show. ChangeState switches
 * the surrounding UI between lobby, play, end and result.
 */
using UnityEngine;

public class GuildWar : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; a later copy leaves it unchanged but still registers its own
    /// handlers.
    /// </summary>
    public static GuildWar Instance;
    public int PageIndex;
    /// <summary>
    /// Starts as an empty reply object and is overwritten by each decoded list reply.
    /// </summary>
    public S2C_GUILD_NEWWAR_LIST WarList = new S2C_GUILD_NEWWAR_LIST();

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        // Registered in Awake, before Start deactivates the object, so registration does not wait
        // for the screen to be shown.
        PacketManager.Instance.AddPacket(PacketType.guild_newwar_list, new EventHandler(Recv_S2C_WarAltarList));
        PacketManager.Instance.AddPacket(PacketType.guild_newwar_message, new EventHandler(Recv_S2C_GuildNewWar_Msg));
        PageIndex = 0;
    }

    /// <summary>
    /// Deactivates the object once Awake has registered the handlers, so the screen starts hidden.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
    }

    //返回操作
    public void OnClickBack()
    {
        GuildUIWithJoin.Instance.Show();
        Hide();
    }

    public void Hide()
    {
        TopInfoUI.Instance.Show();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the top bar, activates the screen and closes AltarUI if it is open; every call sends
    /// both the war-info and altar-list queries again.
    /// </summary>
    public void Show()
    {
        TopInfoUI.Instance.Hide();
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        if (AltarUI.Instance.gameObject.activeSelf)
        {
            AltarUI.Instance.Hide();
        }      
        //查询战场状态
        WarInfoUI.Instance.Send_C2S_War_Info();
        Send_C2S_WarAltarList();
    }  
    //查询战场祭坛列表
    public void Send_C2S_WarAltarList()
    {
        CPacket msg = new CPacket();
        C2S_GUILD_NEWWAR_LIST data = new C2S_GUILD_NEWWAR_LIST();
        // The query window is fixed; every call sends the same queryCount and startPos.
        data.queryCount = 50;
        data.startPos = 10001;
        msg.AddBsonPacket(data, PacketType.guild_newwar_list);
        // Sent through ClientSocket, not ArenaSocket.
        ClientSocket.Instance.SendPacketWaitRequest(msg);
    }
    //返回祭坛列表
    private void Recv_S2C_WarAltarList(CPacket packet)
    {
        WarList = packet.GetBsonPacket<S2C_GUILD_NEWWAR_LIST>();
        if (WarList != null)
        {
            Debug.Log("RankLsit " + WarList.result);
            // A non-zero result leaves the list UI untouched; a missing altars_list becomes an
            // empty array, so SetupList receives 0.
            if (WarList.result == 0)
            {
                if (WarList.altars_list == null)
                {
                    WarList.altars_list = new Altar_Info[0];
                }
                AltarList.Instance.SetupList(WarList.altars_list.Length);
                ShowWarInfo();
            }
        }
    }
    /// <summary>
    /// 信息的显示
    /// </summary>
    private void ShowWarInfo()
    {
        int count = 0;
        string title = string.Empty;
        string info = string.Empty;
        if (WarList.altars_list != null)
        {
            foreach (Altar_Info data in WarList.altars_list)
            {
                if (data.occupantUserId == UserInfo.Instance.UserInfoData.kakaoid)
                {
                    count = data.GainTime;
                    title = Table<GuildAltarBattleTableData>.GetProperty(data.Id).Name;
                    info = string.Format(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_SecUI_AltarInforTime"),
                        Table<GuildAltarBattleTableData>.GetProperty(data.Id).BaseRewardNum,
                        Table<GuildAltarBattleTableData>.GetProperty(data.Id).Time / 60);
                    break;
                }
            }
        }
        WarInfoUI.Instance.Show(title, count, info);
    }

    /// <summary>
    /// kGuildWarPlay records the state on PvpTeamUI and hides each war panel that exists.
    /// kGuildWarEnd shows the screen again and, unlike kPvpTeamLobby, leaves the result and battle
    /// panels as they are. Other states do nothing.
    /// </summary>
    public void ChangeState(PvpTeamUI.PvpTeamUIState state)
    {
        switch (state)
        {
            case PvpTeamUI.PvpTeamUIState.kPvpTeamLobby:
                Show();
                PvpTeamResultUI.Instance.Hide();
                PvpTeamBattleUI.Instance.Hide();
                break;
            case PvpTeamUI.PvpTeamUIState.kGuildWarPlay:
                PvpTeamUI.Instance._state = PvpTeamUI.PvpTeamUIState.kGuildWarPlay;
                if (WarInfoUI.Instance != null)
                {
                    WarInfoUI.Instance.Hide();
                }
                if (AltarList.Instance != null)
                {
                    AltarList.Instance.Hide();
                }
                if (AltarUI.Instance != null)
                {
                    AltarUI.Instance.Hide();
                }
                if (PvpTeamResultUI.Instance)
                {
                    PvpTeamResultUI.Instance.Hide();
                }
                break;
            case PvpTeamUI.PvpTeamUIState.kGuildWarEnd:
                Show();
                 
                break;
            
            case PvpTeamUI.PvpTeamUIState.kGuildWarResult:
                PvpTeamResultUI.Instance.ShowGuildWar();
                break;
        }
    }

    /// <summary>
    /// 被攻击的提示
    /// </summary>
    /// <param name="packet"></param>
    private void Recv_S2C_GuildNewWar_Msg(CPacket packet)
    {
        S2C_GuildNewWar_Message guildNewWar_Msg = packet.GetBsonPacket<S2C_GuildNewWar_Message>();
        // isOccupy 0 uses the NewGuildWar_BeAttack_Msg text with the altar name before the player;
        // 1 uses the lose text with the player before the altar name. Any other value shows
        // nothing.
        if (guildNewWar_Msg.isOccupy == 0)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_BeAttack_Msg"),
                Table<GuildAltarBattleTableData>.GetProperty(guildNewWar_Msg.altarId).Name, guildNewWar_Msg.player), 
                gameObject, "Show");
        }
        else if (guildNewWar_Msg.isOccupy == 1)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_ AttackMsg_Lose"), guildNewWar_Msg.player, 
                Table<GuildAltarBattleTableData>.GetProperty(guildNewWar_Msg.altarId).Name), gameObject, "Show");
        }
    }
}
