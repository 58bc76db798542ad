/*
 * Client-side handler for guild membership, as a singleton whose Awake registers handlers for
 * guild info, the guild list for players without a guild, applications, invites, leaving,
 * expulsion, notices and guild quest invites. Membership lives in ClientSocket's login result,
 * where guildID "-1" means no guild, and the handlers rewrite that field as the player joins,
 * leaves or is expelled. Send_ methods pack a request and send it. The matching Recv_ handlers
 * store the reply, switch on its result code and show, hide or refresh the guild windows. Guild
 * info replies are sorted and ranked here before the UI reads them.
 */
using System;
using UnityEngine;

public class SociatyInfo : MonoBehaviour
{
	public static SociatyInfo Instance
	{
		get { return m_Instance; }
	}
    /// <summary>
    /// When already in a guild, the first info request goes out with b_Init still true, so its
    /// reply only stores GuildInfo and leaves the UI alone. Otherwise b_Init is cleared, so the
    /// first reply takes the full path.
    /// </summary>
    private void Awake()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        PacketManager.Instance.AddPacket(PacketType.Guild_WithoutJoin, Recv_GuildUI_Without_Join);
        PacketManager.Instance.AddPacket(PacketType.Guild_Info, Recv_Guild_Info);
        PacketManager.Instance.AddPacket(PacketType.Guild_ApplyOrCancel, Recv_IsApply_Join_Guild);
        PacketManager.Instance.AddPacket(PacketType.Guild_InviteState, Recv_Guild_Invite_State);
        PacketManager.Instance.AddPacket(PacketType.Guild_ApplyState, Recv_Player_Apply_State);
        PacketManager.Instance.AddPacket(PacketType.Guild_InviteOrCancel, Recv_Invite_Player);
        PacketManager.Instance.AddPacket(PacketType.Guild_Exit_Normal, Recv_Guild_Exit_Normal);
        PacketManager.Instance.AddPacket(PacketType.Guild_Exit_Nick, Recv_Guild_Exit_Nick);
        PacketManager.Instance.AddPacket(PacketType.Guild_Notice_Info, Recv_Guild_NoticeUI);
        PacketManager.Instance.AddPacket(PacketType.Guild_ApplyRecv, Recv_Guild_Player_ApplyRecv);

        PacketManager.Instance.AddPacket(PacketType.Guild_Quest_Invite_Receive, Recv_S2C_Guild_Quest_Invite_Receive);
        PacketManager.Instance.AddPacket(PacketType.Guild_Quest_Invite_Response, Recv_S2C_Guild_Quest_Invite_Response);

        if (IsInGuild)
        {
            Send_Guild_Info();
        }
        else
        {
            b_Init = false;
        }
    }
	static SociatyInfo m_Instance;

    /// <summary>
    /// guildID "-1" is the no-guild marker used throughout this class; any other value counts as
    /// being in a guild.
    /// </summary>
    public bool IsInGuild
    {
        get
        {
            return ! ClientSocket.Instance._loginResult.guildID.Equals("-1");
        }
    }

    /// <summary>
    /// True only when the player is in a guild, GuildQuestBattleManager exists, and that manager
    /// reports IsGuildQuestStart.
    /// </summary>
    public bool IsGuildQuestMode
    {
        get 
        {
            if (ClientSocket.Instance._loginResult.guildID.Equals("-1"))
            {
                return false;
            }
            if (GuildQuestBattleManager.Instance != null && GuildQuestBattleManager.Instance.IsGuildQuestStart)
                return true;
            return false;
        }
    }
    public S2C_GuildUI_Without_Join SociatyUIWithoutJoin;
    public S2C_Guild_Info GuildInfo;
    public S2C_Guild_NoticeUI GuildNoticeInfo;
    
    /// <summary>
    /// Set when an info request is sent and cleared when its reply arrives.
    /// </summary>
    bool IsUpdateGuildInfo;

    /// <summary>
    /// Whether sign-in is currently allowed; recomputed from getkey_time on each full guild info
    /// reply.
    /// </summary>
    public bool bCanSign;

    /// <summary>
    /// Returns the Level of the first row whose IsLevelUp is 0, taken as the cap. If no row has 0,
    /// it returns the last row's Level, which requires a non-empty table.
    /// </summary>
    public int GuildMaxLevel()
    {
        foreach(GuildLevelTableData data in Table<GuildLevelTableData>.DataList)
        {
            if(data.IsLevelUp == 0)
            {
                return data.Level;
            }
        }
        return Table<GuildLevelTableData>.DataList[Table<GuildLevelTableData>.DataList.Length - 1].Level;
    }

    #region 未加入公会
    public void Send_GuildUI_Without_Join()
    {
        CPacket packet = new CPacket();
        C2S_GuildUI_Without_Join Without_Join_Protocol = new C2S_GuildUI_Without_Join();
        packet.AddBsonPacket(Without_Join_Protocol, PacketType.Guild_WithoutJoin);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    /// <summary>
    /// Stores the reply before checking it. For a non-null reply, it hides the lobby and the
    /// joined-guild window if they are showing, then fills the without-guild window from allGuild
    /// and shows it.
    /// </summary>
    public void Recv_GuildUI_Without_Join(CPacket packet)
    {
        S2C_GuildUI_Without_Join receive_Protocol = packet.GetBsonPacket<S2C_GuildUI_Without_Join>();
        SociatyUIWithoutJoin = receive_Protocol;
        if (SociatyUIWithoutJoin != null)
        {
            if (TownLobbyUI.Instance.IsLobbyUIShow())
            {
                TownLobbyUI.Instance.Hide();
            }
            if (GuildUIWithJoin.Instance.gameObject.activeInHierarchy)
                GuildUIWithJoin.Instance.Hide();
            GuildUIWithoutJoin.Instance.InitData(SociatyUIWithoutJoin.allGuild);
            GuildUIWithoutJoin.Instance.Show();
        }
        else
        {
            NativeDebug.LogError("guild ui without join is errror;");
        }
    }
    #endregion

    #region  加入公会 
    /// <summary>
    /// 获取公会信息推送信息
    /// </summary>
    public void Send_Guild_Info()
    {
        IsUpdateGuildInfo = true;
        CPacket packet = new CPacket();
        C2S_Guild_Info GuildInfo_Protocol = new C2S_Guild_Info();
        packet.AddBsonPacket(GuildInfo_Protocol, PacketType.Guild_Info);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    /// <summary>
    /// Starts true so the reply to the request sent from Awake is stored silently; Recv_Guild_Info
    /// clears it the first time it runs.
    /// </summary>
    bool b_Init = true;
    /// <summary>
    /// GuildInfo is replaced on every reply, even the silent first one. That first reply skips
    /// sorting and ranking, so GuildMembers stays unsorted and GuildLevel unset until a later
    /// reply. Result 0 sorts and numbers the members, recomputes bCanSign and fills guildID if it
    /// is still "-1". It then switches to or refreshes the joined-guild window unless GuildManageUI
    /// is active. Result 1 only logs.
    /// </summary>
    public void Recv_Guild_Info(CPacket packet)
    {
        S2C_Guild_Info sociatyInfo = packet.GetBsonPacket<S2C_Guild_Info>();
        GuildInfo = sociatyInfo;
        IsUpdateGuildInfo = false;
        if (b_Init)
        {
            b_Init = false;
            return;
        }
        if (sociatyInfo != null)
        {
            switch (sociatyInfo.result)
            {
                case 0:
                    // Sorting must come before InitMemberRank, because ranks are taken from array
                    // positions.
                    Array.Sort(GuildInfo.GuildMembers, SortMember);
                    // 得到GuildLevel
                    InitMemberRank();
                    // 为了签到
                    bCanSign = CheckCanSign(sociatyInfo.Guild.getkey_time);
                    if (ClientSocket.Instance._loginResult.guildID.Equals("-1"))
                    {
                        ClientSocket.Instance._loginResult.guildID = sociatyInfo.Guild.UID;
                    }
                    if (!GuildManageUI.Instance.gameObject.activeSelf)
                    {
                        if (!GuildUIWithJoin.Instance.gameObject.activeSelf)
                        {
                            GuildUIWithJoin.Instance.Show();
                            GuildUIWithoutJoin.Instance.Hide();
                        }
                        else
                        {
                            GuildUIWithJoin.Instance.UpdateGuildUI();
                        }

                    }
                    if (GuildManageUI.Instance != null && GuildManageUI.Instance.gameObject.activeInHierarchy)
                    {
                        GuildManageUI.Instance.UpdatePeopleLabel();
                    }
                    if (GuildPVPInfo.Instance && GuildPVPInfo.Instance.IsShowPVPUI)
                    {
                        GuildPVPInfo.Instance.StartCountGuildPVPBattleTime();
                    }
                    break;
                case 1:
                    NativeDebug.LogError("with join is error");
                    break;
                default:
                    break;
            }

        }
        else
        {
            NativeDebug.LogError("guild ui with join is errror;");
        }
    }

    /// <summary>
    /// Compares the last sign time with server time field by field. A larger year or a larger month
    /// returns true. Otherwise, when the year or the month matches, a later day returns true. For
    /// example, a last sign on the 3rd and a current date of the 5th in the same month gives true,
    /// while the same day gives false.
    /// </summary>
    bool CheckCanSign(int lastTime)
    {
        DateTime dt = GameUtil.IntToDateTime(lastTime);
        DateTime cur = GameUtil.GetServerTime();
        if (cur.Year > dt.Year || cur.Month > dt.Month)
        {
            // 本月签到
            return true;
        }
        else
        {
            if (cur.Year == dt.Year || cur.Month == dt.Month)
            {
                // 同一个月
                if(cur.Day > dt.Day)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }

    // 按照排序，不排序的话离职的人也是按照顺序
    int SortMember(GuildMemberMessage src, GuildMemberMessage dest)
    {
        if (src.GuideJob < dest.GuideJob)
        {
            return -1;
        }
        else if (src.GuideJob == dest.GuideJob)
        {
            if (src.IsOnLine && ! dest.IsOnLine)
            {
                return -1;
            }
            if (! src.IsOnLine && dest.IsOnLine)
            {
                return 1;
            }
            if(src.AppointPoint == dest.AppointPoint && src.LoginTime < dest.LoginTime)
            {
                return -1;
            }
            if(src.AppointPoint == dest.AppointPoint && src.LoginTime > dest.LoginTime)
            {
                return 1;
            }
            
            if (src.AppointPoint > dest.AppointPoint)
            {
                return -1;
            }
            if (src.AppointPoint < dest.AppointPoint)
            {
                return 1;
            }
            // Members equal in job, online status, points and login time compare equal.
            return 0;
        }
        {
            // Reached only when src has the greater GuideJob, which places it after dest.
            return 1;
        }
    }
    /// <summary>
    /// Puts online members before offline ones and treats two members of the same status as equal.
    /// </summary>
    int SortMemberWithOnline(GuildMemberMessage src, GuildMemberMessage dest)
    {
        if (src.IsOnLine && dest.IsOnLine)
        {
            return 0;
        }
        else if (!src.IsOnLine && !dest.IsOnLine)
        {
            return 0;
        }
        else if (src.IsOnLine && !dest.IsOnLine)
        {
            return -1;
        }
        else if (!src.IsOnLine && dest.IsOnLine)
        {
            return 1;
        }
        return 1;
    }
    int SortMemberWithOnline2(GuildMemberMessage a, GuildMemberMessage b)
    {
        if ( a.IsOnLine && b.IsOnLine)
        {
            if (a.GuideJob < b.GuideJob)
                return -4;
            else if (a.GuideJob == b.GuideJob)
            {
                if (a.AppointPoint > b.AppointPoint)
                    return -4;
                if (a.AppointPoint == b.AppointPoint && a.LoginTime<b.LoginTime )
                    return -4;
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else if (a.IsOnLine && !b.IsOnLine)
        {
            if (a.GuideJob < b.GuideJob)
                return -3;
            else if (a.GuideJob == b.GuideJob)
            {
                if (a.AppointPoint > b.AppointPoint)
                    return -3;
                if (a.AppointPoint == b.AppointPoint && a.LoginTime < b.LoginTime)
                    return -3;
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else if (!a.IsOnLine && b.IsOnLine)
        {
            if (a.GuideJob < b.GuideJob)
                return -2;
            else if (a.GuideJob == b.GuideJob)
            {
                if (a.AppointPoint > b.AppointPoint)
                    return -2;
                if (a.AppointPoint == b.AppointPoint && a.LoginTime < b.LoginTime)
                    return 2;
                return 0;
            }
            else
            {
                return 1;
            }
        }
        else if (!a.IsOnLine && !b.IsOnLine)
        {
            if (a.GuideJob < b.GuideJob)
                return -1;
            else if (a.GuideJob == b.GuideJob)
            {
                if (a.AppointPoint > b.AppointPoint)
                    return -1;
                if (a.AppointPoint == b.AppointPoint && a.LoginTime < b.LoginTime)
                    return -1;
                return 0;
            }
            else
            {
                return 1;
            }
        }
        return 1;

    }
    /// <summary>
    /// Writes each member's 1-based position in the current array order into GuildLevel, so the
    /// first member after sorting gets 1.
    /// </summary>
    void InitMemberRank()
    {
        for(int i = 0; i < GuildInfo.GuildMembers.Length ;i++)
        {
            GuildInfo.GuildMembers[i].GuildLevel = i + 1;
        }
    }

    #endregion 
    #region 申请状态
    /// <summary>
    /// 申请是否加入公会，开启条件是玩家要在公会没有加入的状态。且是加入请求
    /// </summary>
    public void Recv_IsApply_Join_Guild(CPacket packet)
    {
        S2C_IsApply_Join_Sociaty SendProtocol = packet.GetBsonPacket<S2C_IsApply_Join_Sociaty>();
        switch (SendProtocol.result)
        {
            case 0:     // success
                // IsApply 2 marks a guild that must confirm applications, so the sender entry gets
                // RecvApplyChange. For any other value, the guild leaves the apply items and the
                // entry gets RecvCancelChange.
                if (GuildUIWithoutJoin.Instance.SenderGuild.Message.IsApply == 2)
                {
                    GuildUIWithoutJoin.Instance.SenderGuild.RecvApplyChange();
                }
                else
                {
                    GuildUIWithoutJoin.Instance.RemoveApplyItem(GuildUIWithoutJoin.Instance.SenderGuild.Message.UID);
                    GuildUIWithoutJoin.Instance.SenderGuild.RecvCancelChange();
                }
                break;
            case 1:     // have invite
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildAlreadyInvite"));
                NativeDebug.LogError("have invite");
                break;
            case 2:     // have guild
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildNoJoinTwo"));
                NativeDebug.LogError("have guild ");
                break;
            case 4:     // join guild time is limit
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildJoinDefeatTime"));
                NativeDebug.LogError(" join guild time limit ");
                break;
            // Code 5 is handled as an immediate join. The apply items are cleared and guildID is
            // taken from SenderGuild. The success box names Send_Guild_Info on this object as its
            // callback, so guild info is fetched from that box.
            case 5:
                GuildUIWithoutJoin.Instance.ClearApplyItem();
                if (GuildUIWithoutJoin.Instance.IsWithouJoinShow)
                {
                    GuildUIWithoutJoin.Instance.Show();
                }
                if (GuildUIWithoutJoin.Instance.SenderGuild != null)
                {
                    ClientSocket.Instance._loginResult.guildID = GuildUIWithoutJoin.Instance.SenderGuild.UID;
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildJoinSuccess")
                        , GuildUIWithoutJoin.Instance.SenderGuild.Message.Name), gameObject, "Send_Guild_Info");
                    GuildUIWithoutJoin.Instance.SenderGuild.RecvCancelChange();
                }
                break;
            default:
                Debug.LogError("IsApply_Join error code : " + SendProtocol.result);
                break;
        }
    }
    #endregion 

    #region 访问公会
    /// <summary>
    /// 访问公会成员，查看成员的主要信息
    /// </summary>
    public void Send_Visit_Sociaty()
    {
        NativeDebug.LogError("访问对方公会");
    }
    #endregion 
    #region 邀请UI
    /// <summary>
    /// Always asks for the unfiltered invite list, with isSearch false.
    /// </summary>
    public void Send_Open_Invite_UI()
    {
        CPacket packet = new CPacket();
        C2S_Open_Guild_InviteUI protocol = new C2S_Open_Guild_InviteUI();
        protocol.isSearch = false;
        packet.AddBsonPacket(protocol, PacketType.Guild_Open_Invite);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    public void Send_Open_Accept_UI()
    {
        CPacket packet = new CPacket();
        C2S_Open_Guild_AcceptUI protocol = new C2S_Open_Guild_AcceptUI();
        packet.AddBsonPacket(protocol, PacketType.Guild_Open_Accept);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    /// <summary>
    /// Result 0 is a join through an invite. The without-guild window is cleared and hidden, then
    /// Send_Guild_Info fetches the guild, whose full reply opens the joined-guild window. Codes 1
    /// to 4 only log.
    /// </summary>
    void Recv_Guild_Invite_State(CPacket packet)
    {
        S2C_Guild_InviteState protocol = packet.GetBsonPacket<S2C_Guild_InviteState>();
        if (protocol == null)
        {
            NativeDebug.LogError("invite state is null");
            return;
        }
        switch (protocol.result)
        {
            case 0:
                GuildUIWithoutJoin.Instance.ClearApplyItem();
                GuildUIWithoutJoin.Instance.Hide();
                Send_Guild_Info();
                break;
            case 1:
                NativeDebug.LogError("the invite isn't exist");
                break;
            case 2:
                NativeDebug.LogError("the guild had released!");
                break;
            case 3:
                NativeDebug.LogError("Player have guild!");
                break;
            case 4:
                NativeDebug.LogError("guild people number is max!");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Result 0 refetches both the accept list and guild info, so both views reflect the decision.
    /// Codes 1 and 3 show the same message, code 4 a full-guild message, and code 2 only logs.
    /// </summary>
    void Recv_Player_Apply_State(CPacket packet)
    {
        S2C_Player_ApplyState protocol = packet.GetBsonPacket<S2C_Player_ApplyState>();
        if (protocol == null)
        {
            NativeDebug.LogError("apply state is null");
            return;
        }
        switch (protocol.result)
        {
            case 0:
                Send_Open_Accept_UI();
                Send_Guild_Info();
                break;
            case 1:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildJoinOther2"));
                NativeDebug.LogError("you don't have right");
                break;
            case 2:
                NativeDebug.LogError("the invite isn't exist!");
                break;
            case 3:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildJoinOther2"));
                NativeDebug.LogError("Player have guild!");
                break;
            case 4:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildJoinEnough"));
                NativeDebug.LogError("guild people number is max!");
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Result 0 refetches the invite list; codes 2 and 4 show a message, and codes 1 and 3 only
    /// log.
    /// </summary>
    void Recv_Invite_Player(CPacket packet)
    {
        S2C_InviteOrCancel_Player protocol = packet.GetBsonPacket<S2C_InviteOrCancel_Player>();
        if (protocol == null)
        {
            NativeDebug.LogError("invite state is null");
            return;
        }
        switch (protocol.result)
        {
            case 0:
                Send_Open_Invite_UI();
                NativeDebug.LogError("success invite");
                break;
            case 1:
                NativeDebug.LogError("you have invtie this people ");
                break;
            case 2:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildInviteFail3"));
                NativeDebug.LogError("the invite people is max");
                break;
            case 3:
                NativeDebug.LogError("you don't have right!");
                break;
            case 4:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildInviteFail2"));
                NativeDebug.LogError("the people have guild");
                break;
            default:
                break;
        }
    }
    #endregion
    #region 公会正常离职
    /// <summary>
    /// On result 0 the player has left the guild. guildID becomes "-1" so IsInGuild turns false,
    /// the joined-guild window and guild coin are hidden and the friendship display returns. The
    /// guild list is then requested so the without-guild window opens. Other results are ignored.
    /// </summary>
    void Recv_Guild_Exit_Normal(CPacket packet)
    {
        S2C_Guild_Exit_Normal protocol = packet.GetBsonPacket<S2C_Guild_Exit_Normal>();
        if (protocol == null)
        {
            NativeDebug.LogError("");
            return;
        }
        //0:成功 1:脱离公会时间上限
        if (protocol.result == 0)
        {
            ClientSocket.Instance._loginResult.guildID = "-1";
            GuildUIWithJoin.Instance.Hide();
            GuildUIWithJoin.Instance.IsInGuildMode = false;
            TopInfoUI.Instance.ObjGuildCoin.SetActive(false);
            TopInfoUI.Instance._friendshipGameObject.SetActive(true);
            GuildUIWithoutJoin.Instance.ApplyJoinWindow.Hide();
            Send_GuildUI_Without_Join();
        }

    }
    /// <summary>
    /// Result 0 refetches guild info so the member list is reloaded; results 1 to 3 each show their
    /// matching message.
    /// </summary>
    void Recv_Guild_Exit_Nick(CPacket packet)
    {
        S2C_Guild_Exit_Nick protocol = packet.GetBsonPacket<S2C_Guild_Exit_Nick>();
        if (protocol == null)
        {
            NativeDebug.LogError("exit nick is null");
            return;
        }
        if (protocol.result == 0)
        {
            // 公会管理刷新
            Send_Guild_Info();
        }
        else if (protocol.result == 1)
        {
            NativeDebug.LogError("you don't have right");
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NoEnoughAuthority"));
        }
        else if (protocol.result == 2)
        {
            NativeDebug.LogError("gamer is error");
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildNoPeople"));
        }
        else if (protocol.result == 3)    // 对方是管理员了，无权辞退
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildDeleteDefeatTip"));
        }
    }
    #endregion

    #region 公会公告
    public void Send_Guild_NoticeUI()
    {
        CPacket packet = new CPacket();
        C2S_Guild_NoticeUI protocol = new C2S_Guild_NoticeUI(); 
        packet.AddBsonPacket(protocol, PacketType.Guild_Notice_Info);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    /// <summary>
    /// Stores the notice even when it is null, and opens the notice window only while GuildManageUI
    /// is active.
    /// </summary>
    void Recv_Guild_NoticeUI(CPacket packet)
    {
        S2C_Guild_NoticeUI protocol = packet.GetBsonPacket<S2C_Guild_NoticeUI>();
        GuildNoticeInfo = protocol;
        if(GuildManageUI.Instance != null && GuildManageUI.Instance.gameObject.activeSelf)
        {
            GuildManageUI.Instance.GetNoticeWindow().Show();
        }
    }

    #endregion

    #region 公会捷径
    public void Send_Guild_Atlar_Info()
    {
        CPacket packet = new CPacket();
        C2S_Guild_Atlar_Info protocol = new C2S_Guild_Atlar_Info();
        packet.AddBsonPacket(protocol, PacketType.Guild_Atlar_Info);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }
    #endregion

    #region 公会 被接受入会的玩家申请
    /// <summary>
    /// An acceptance sets guildID from the packet and shows the join message. A refusal is reported
    /// only when the player is not already in a guild. In both cases the apply items are cleared,
    /// the without-guild window is reshown if it was showing, and the sender entry is reset when
    /// there is one.
    /// </summary>
    void Recv_Guild_Player_ApplyRecv(CPacket packet)
    {
        S2C_Guild_Player_ApplyRecv protocol = packet.GetBsonPacket<S2C_Guild_Player_ApplyRecv>();
        if(protocol.isAccept)
        {
            ClientSocket.Instance._loginResult.guildID = protocol.GuildID;
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildJoinSuccess"),protocol.GuildName));
        }
        else if(! IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildJoinRefuse"),protocol.GuildName));
        }
        GuildUIWithoutJoin.Instance.ClearApplyItem();
        if (GuildUIWithoutJoin.Instance.IsWithouJoinShow)
        {
            GuildUIWithoutJoin.Instance.Show();
        }
        if (GuildUIWithoutJoin.Instance.SenderGuild != null)
        {
            GuildUIWithoutJoin.Instance.SenderGuild.RecvCancelChange();
        }
    }

    /// <summary>
    /// Marks the player as out of a guild after an expulsion; no window is refreshed here.
    /// </summary>
    public void OnRecvExitNickMessage()
    {
        ClientSocket.Instance._loginResult.guildID = "-1";
        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelTip"));

    }
    #endregion


    #region 公会任务相关        1

    /// <summary>
    /// Sender and boss type of the latest guild quest invite. m_TargetUserID is echoed back in the
    /// response, so a newer invite replaces the one being answered.
    /// </summary>
    string m_TargetUserID;
    int m_TargetType;
    /// <summary>
    /// Closes any open message box first, then shows a two-button box whose handlers, named by
    /// string on this object, set b_IsReceive and send the response. The boss type must have a
    /// TranScriptTable entry for the text to be built.
    /// </summary>
    public void Recv_S2C_Guild_Quest_Invite_Receive(CPacket packet)
    {
        S2C_Guild_Quest_Invite_Receive protocol = packet.GetBsonPacket<S2C_Guild_Quest_Invite_Receive>();
        if (protocol != null)
        {
            NativeDebug.LogError("yes recv message  " + protocol.Name);
            m_TargetUserID = protocol.SendUserID;
            m_TargetType = protocol.BossType;
            if (MessageBoxUI.Instance.gameObject.activeInHierarchy)
            {
                MessageBoxUI.Instance.OnCloseButtonClick();
            }
            string inviteText = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptInviteBox1"), protocol.Name, TranScriptTable.GetPropertyFromBossType(protocol.BossType).Name);
            MessageBoxUI.Instance.PushMessageBox(inviteText, gameObject, "ReceiveGuildQuestInvite", null, gameObject, "NoReceiveGuildQuestInvite", null);
        }
    }
    bool b_IsReceive ;  // 是否接受邀请
    void ReceiveGuildQuestInvite()
    {
        b_IsReceive = true;
        Send_C2S_Guild_Quest_Invite_Response();
    }
    void NoReceiveGuildQuestInvite()
    {
        b_IsReceive = false;
        Send_C2S_Guild_Quest_Invite_Response();
    }
    /// <summary>
    /// Reads m_TargetUserID and b_IsReceive, so it must follow an invite and one of the two button
    /// handlers. It is sent with SendPacket rather than SendPacketWaitRequest.
    /// </summary>
    public void Send_C2S_Guild_Quest_Invite_Response()
    {
        CPacket packet = new CPacket();
        C2S_Guild_Quest_Invite_Response protocol = new C2S_Guild_Quest_Invite_Response();
        protocol.TargetUserID = m_TargetUserID;
        protocol.IsReceive = b_IsReceive;
        packet.AddBsonPacket(protocol, PacketType.Guild_Quest_Invite_Response);
        ClientSocket.Instance.SendPacket(packet);
    }
    /// <summary>
    /// The reply carries the invitee's name, and IsReceive selects the accepted or the declined
    /// message.
    /// </summary>
    public void Recv_S2C_Guild_Quest_Invite_Response(CPacket packet)
    {
        S2C_Guild_Quest_Invite_Response protocol = packet.GetBsonPacket<S2C_Guild_Quest_Invite_Response>();
        if (protocol.IsReceive)
        {
            NativeDebug.LogError("yes recv message  " + protocol.Name);
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptInviteBox2"), protocol.Name));
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptInviteBox3"), protocol.Name));
            NativeDebug.LogError("error code : " + protocol.IsReceive);
        }

    }
    #endregion 
}
