/*
 * Shows one guild quest room entry: its number, its roommates in HeroSlots, and which of the join,
 * exit, begin and invite buttons apply to the local player. SetInfo stores the room data, fills
 * the hero seats, then calls IsShowJoinRoom. IsShowJoinRoom compares GuildQuestBattleInfo's
 * RoomUID with this room to choose the buttons. The join and begin handlers check attack, assist
 * and roommate counts and show message boxes. The invite button sends a Guild_Quest_LineInfo
 * request, and GuildQuestInviteUI handles the reply.
 */
using UnityEngine;

public class GuildQuestRoomSlotUI : MonoBehaviour
{
    #region Consts
    /// <summary>
    /// Vertical positions for the exit button: c_PosJoin when exit is shown alone, c_PosExit when
    /// the owner also sees begin and invite.
    /// </summary>
    const float c_PosJoin = 11f;
    const float c_PosExit = -33f;
    const float c_PosBegin = 40f;
    #endregion

    #region UI Member

    public UILabel[] StaticLabels;

    /// <summary>
    /// Button To Join into Slot
    /// </summary>
    public UIButton BtnJoin;

    /// <summary>
    /// Button To Exit Slot
    /// </summary>
    public UIButton BtnExit;

    /// <summary>
    /// Button To Begin Game
    /// </summary>
    public UIButton BtnBegin;

    /// <summary>
    /// Button To Invite Players
    /// </summary>
    public UIButton BtnInvite;

    public UILabel RoomSlotNum;

    public GuildQuestRoomSlotHeroUI[] HeroSlots;

    #endregion

    /// <summary>
    /// Null means the slot shows no room.
    /// </summary>
    GuildQuestRoomSlotInfo m_SlotInfo;

    public GuildQuestRoomSlotInfo SlotInfo
    {
        get { return m_SlotInfo; }
    }


    private void Awake()
    {
        // Starts empty, so the seats are cleared and all buttons are hidden before any data
        // arrives.
        SetInfo(null);
    }

    private void Start()
    {
        Localization();
    }

    private void Localization()
    {
        // Key order must match StaticLabels order, and four labels are needed.
        string[] msg = new string[]
        {
            "GuildTranscriptBegin",
            "GuildTranscriptPOut",
            "GuildTranscriptPJoin",
            "GuildTranscriptInviteTips1"
        };

        for (int i = 0; i < msg.Length; ++i)
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(msg[i]);
    }

    public void SetInfo(GuildQuestRoomSlotInfo temp)
    {
        m_SlotInfo = temp;

        if (m_SlotInfo != null)
        {
            RoomSlotNum.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildRome"), m_SlotInfo.RoomId.ToString());
        }
        else
        {
            RoomSlotNum.text = string.Empty;
        }

        // A seat is filled only when a non-null roommate exists at the same index. Example: 2
        // roommates and 4 seats fill seats 0 and 1 and reset seats 2 and 3. A null room or null
        // roommate array resets every seat.
        for (int i = 0; i < HeroSlots.Length; ++i)
        {
            if (m_SlotInfo == null)
            {
                HeroSlots[i].ResetHero();
            }
            else if (m_SlotInfo.Roommates != null && i < m_SlotInfo.Roommates.Length && m_SlotInfo.Roommates[i] != null)
            {
                HeroSlots[i].UpdateHero(m_SlotInfo.Roommates[i]);
            }
            else
            {
                HeroSlots[i].ResetHero();
            }
        }

        IsShowJoinRoom();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnExitRoomBtnClick()
    {
        if (m_SlotInfo.RoomId == GuildQuestBattleInfo.Instance.RoomUID)
        {
        }
        else
        {
            NativeDebug.LogError("click exit room log  but the room id isn't same");
        }
    }

    public void OnJoinRoomBtnClick()
    {
        // With 3 or more attacks, fewer than 3 assists asks for confirmation, while 3 or more
        // assists only shows a message. Below 3 attacks, neither branch runs. The callback is
        // named as a string, so it must match JoinGuildQuestRoom.
        if (GuildQuestBattleInfo.Instance.GetCurBossInfo.AttackCount >= 3 && 
            GuildQuestBattleInfo.Instance.Guild_Quest_Info.AssistCount < 3)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptHelpPeople1"),
                gameObject, "JoinGuildQuestRoom");
            return;
        }
        else if (GuildQuestBattleInfo.Instance.GetCurBossInfo.AttackCount >= 3 &&
            GuildQuestBattleInfo.Instance.Guild_Quest_Info.AssistCount >= 3)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptNoTime"));
            return;
        }


    }

    private void JoinGuildQuestRoom()
    {
    }

    public void OnBeginRoomBtnClick()
    {
        if (!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }

        // The roommate count decides the outcome: exactly 1 shows an error, 2 or 3 asks for
        // confirmation with StartGuildQuest named as a string, and 0 or 4 or more goes straight to
        // StartGuildQuest.
        if (m_SlotInfo.Roommates.Length == 1)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptNoPeople1"));
            return;
        }
        else if (m_SlotInfo.Roommates.Length > 1 && m_SlotInfo.Roommates.Length < 4)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptNoPeople2"), 
                gameObject, "StartGuildQuest");
        }
        else
        {
            StartGuildQuest();
        }
    }

    private void StartGuildQuest()
    {
        
    }

    public void IsShowJoinRoom()
    {
        // Every call starts with all buttons hidden, so each branch only turns on what it needs.
        HideAllBtn();

        if (m_SlotInfo == null)
        {
            return;
        }

        // A RoomUID of -1 means the player is in no room, so every shown room offers an active
        // join button.
        if (GuildQuestBattleInfo.Instance.RoomUID == -1)
        {
            ActiveBtn(BtnEnum.JoinBtn, true);
            BtnJoin.collider.enabled = true;
            BtnJoin.SetState(UIButtonColor.State.Normal, true);

            return;
        }

        // In a different room, join is shown but greyed out and its collider is off, so clicks are
        // ignored.
        if (GuildQuestBattleInfo.Instance.RoomUID != m_SlotInfo.RoomId)
        {
            ActiveBtn(BtnEnum.JoinBtn, true);
            BtnJoin.SetState(UIButtonColor.State.Disabled, true);
            BtnJoin.collider.enabled = false;
        }
        else
        {
            ActiveBtn(BtnEnum.ExitBtn, true);
            //not room owner, left corner. 
            BtnExit.transform.localPosition = new Vector3(BtnExit.transform.localPosition.x, c_PosJoin);

            // Only the room owner also gets begin and invite, and the exit button moves down from
            // c_PosJoin to c_PosExit.
            if (m_SlotInfo.RoomOwnerID.Equals(ClientSocket.Instance._loginResult.userID))
            {
                ActiveBtn(BtnEnum.BeginBtn, true);
                ActiveBtn(BtnEnum.InviteBtn, true);
                BtnBegin.SetState(UIButtonColor.State.Normal, true);
                BtnExit.transform.localPosition = new Vector3(BtnExit.transform.localPosition.x, c_PosExit);
            }
        }
    }

    private void HideAllBtn()
    {
        BtnBegin.gameObject.SetActive(false);
        BtnJoin.gameObject.SetActive(false);
        BtnExit.gameObject.SetActive(false);
        ActiveBtn(BtnEnum.InviteBtn, false);
    }

    private void ActiveBtn(BtnEnum btn, bool isactive)
    {
        switch (btn)
        {
            case BtnEnum.BeginBtn:
                BtnBegin.gameObject.SetActive(isactive);
                break;
            case BtnEnum.ExitBtn:
                BtnExit.gameObject.SetActive(isactive);
                break;
            case BtnEnum.JoinBtn:
                BtnJoin.gameObject.SetActive(isactive);
                break;
            case BtnEnum.InviteBtn:
                // Only the invite button may be unassigned, so it is the only one null-checked.
                if (BtnInvite != null)
                {
                    BtnInvite.gameObject.SetActive(isactive);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sends an empty request; the member list comes back in the reply.
    /// </summary>
    private void Send_C2S_Guild_Quest_LineInfo()
    {
        CPacket send = new CPacket();
        C2S_Guild_Quest_LineInfo recv = new C2S_Guild_Quest_LineInfo();

        send.AddBsonPacket(recv, PacketType.Guild_Quest_LineInfo);

        ClientSocket.Instance.SendPacketWaitRequest(send);
    }

    public void OnClickInviteBtn()
    {
        Send_C2S_Guild_Quest_LineInfo();
    }

    enum BtnEnum
    {
        JoinBtn,
        ExitBtn,
        BeginBtn,
        InviteBtn
    }
}
