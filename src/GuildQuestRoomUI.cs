/*
 * Runs the guild quest room screen, where the local player gathers invited members before
 * starting. Show activates the panel, refreshes seats 1 onward from
 * GuildQuestBattleInfo.InviteUsers and puts the player's own leader hero in seat 0. The invite
 * button asks the server for the member list, and the reply opens GuildQuestInviteUI. The OK
 * button checks guild membership and the invite count before calling
 * GuildQuestBattleManager.StartGuildQuest. The exit and cancel buttons also clear the invitees
 * held in GuildQuestBattleInfo.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildQuestRoomUI : MonoBehaviour
{

    public const int c_MaxGuildMemberItem = 5;

    #region UI Member

    public UILabel[] StaticLabels;

    public UIButton BtnCreateRoom;

    public GuildQuestRoomSlotUI[] RoomSlots;

    public GuildQuestRoomSlotUI OwnerRoomSlot;

    public UIScrollView RoomScrollView;

    public UIWrapContent WrapContent;

    public GuildQuestInviteUI QuestInviteUI;

    public GuildQuestRoomSlotHeroUI[] OtherSlotUIs;

    #endregion

    private List<GuildQuestUserInfo> m_InviteUsers = new List<GuildQuestUserInfo>();
    private void Start()
    {
        Localization();
    }

    private void Localization()
    {
        // Four keys for four StaticLabels, in the same order.
        string[] msg = new string[]
        {
            "GuildTranscriptCreateRome",
            "Cancel",
            "GuildTranscriptBegin",
            "InviteGuild"
            
        };

        for (int i = 0; i < msg.Length; ++i)
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(msg[i]);
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // RefreshInfo starts at seat 1, so the self entry written to seat 0 below is not
        // overwritten.
        RefreshInfo();
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildQuestRoom);

        GuildQuestRoomHeroInfo self = new GuildQuestRoomHeroInfo();
        self.UserUID = ClientSocket.Instance._loginResult.userID;
        self.UserName = UserInfo.Instance.UserInfoData.nickname;
        self.HeroTableID = HeroInven.Instance.GetCurLeaderHero().hero_table_id;
        OtherSlotUIs[0].UpdateHero(self);
    }

    public void Hide()
    {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildQuestReady);
        gameObject.SetActive(false);
        m_InviteUsers.Clear();
    }

    public void RefreshInfo()
    {
        // Seat i shows invitee i-1 because seat 0 belongs to the local player. Example: 2 invitees
        // and 4 seats fill seats 1 and 2 and reset seat 3.
        for (int i = 1; i < OtherSlotUIs.Length; ++i)
        {
            if (i > GuildQuestBattleInfo.Instance.InviteUsers.Count)
            {
                OtherSlotUIs[i].ResetHero();
            }
            else
            {
                OtherSlotUIs[i].UpdateHero(GuildQuestBattleInfo.Instance.InviteUsers[i - 1].hero[0].hero_table_id, GuildQuestBattleInfo.Instance.InviteUsers[i - 1].nick_name);
            }
        }
    }
    #region UI Event

    public void OnExitRoomUIBtnClick()
    {
        Hide();
        GuildQuestBattleInfo.Instance.ClearInvitePlayer();
    }

    public void OnClickCancelBtnClick()
    {
        Hide();
        GuildQuestBattleInfo.Instance.ClearInvitePlayer();
    }

    public void OnClickInviteBtnClick()
    {
        // At three invitees, no further member list is requested.
        if (GuildQuestBattleInfo.Instance.InviteUsers.Count >= 3)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptInviteError1"));
            return;
        }
        Send_C2S_Guild_Quest_LineInfo();
    }

    public void OnClickOKBtnClick()
    {
        if (!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }

        // Zero invitees shows an error, one or two ask for confirmation, and three or more start
        // at once.
        if (GuildQuestBattleInfo.Instance.InviteUsers.Count == 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptNoPeople1"));
            return;
        }
        else if (GuildQuestBattleInfo.Instance.InviteUsers.Count >= 1 &&
            GuildQuestBattleInfo.Instance.InviteUsers.Count < 3)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptNoPeople2"), 
                gameObject, "StartGuildQuest");
        }
        else
        {
            Debug.LogError("test guild quest start");
            StartGuildQuest();
        }
        
    }

    /// <summary>
    /// Hide resets the top info bar and clears m_InviteUsers but leaves GuildQuestBattleInfo's
    /// invitees in place, unlike the exit and cancel handlers.
    /// </summary>
    private void StartGuildQuest()
    {
        GuildQuestBattleManager.Instance.StartGuildQuest();

        Hide();
    }

    private void Send_C2S_Guild_Quest_LineInfo()
    {
        CPacket send = new CPacket();
        C2S_Guild_Quest_LineInfo recv = new C2S_Guild_Quest_LineInfo();

        send.AddBsonPacket(recv, PacketType.Guild_Quest_LineInfo);

        ClientSocket.Instance.SendPacketWaitRequest(send);
    }

    #endregion

}
