/*
 * Shows a pick list of guild members for a quest room invite and sends the chosen user IDs to the
 * server. Awake registers two packet handlers and hides the panel. The member-list reply opens the
 * panel and fills pooled slot rows, while AddSelectPlayer and RemoveSelectPlayer build the
 * selection that Hide clears. The invite button sends that selection with the sender's ID and the
 * current boss's type and table id. A successful reply hides the panel, adds each returned user to
 * GuildQuestBattleInfo and refreshes the quest room UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildQuestInviteUI : MonoBehaviour
{
    #region UI Members
    public UILabel[] StaticLabels;
    public GuildQuestInviteSlotUI PrefabSlot;
    public UITable SlotParent;
    #endregion

    /// <summary>
    /// Pool of instantiated slot rows that grows on demand and never shrinks; rows beyond the
    /// current member count are hidden rather than destroyed.
    /// </summary>
    private List<GuildQuestInviteSlotUI> m_Slots;

    #region Member

    //NOTE: The user uid, which was selecte to the List. List index is a slot index
    private List<string> m_SelectPlayIndex;
    #endregion


    public void Awake()
    {
        m_Slots = new List<GuildQuestInviteSlotUI>();
        m_SelectPlayIndex = new List<string>();
        // Replies of this type open the panel through Recv_S2C_Guild_Quest_LineInfo;
        // GuildQuestRoomUI and GuildQuestRoomSlotUI send the matching request.
        PacketManager.Instance.AddPacket(PacketType.Guild_Quest_LineInfo, new EventHandler(Recv_S2C_Guild_Quest_LineInfo));

        PacketManager.Instance.AddPacket(PacketType.Guild_Quest_Invite_Send, new EventHandler(Recv_S2C_Guild_Quest_Invite_Send));
        // Hide clears m_SelectPlayIndex, so it has to run after the list is created above.
        Hide();
    }

    private void Start()
    {
        Localization();
    }

    private void Localization()
    {
        // Key order must match StaticLabels order, and StaticLabels needs at least three entries.
        string[] msg = new string[]
        {
            "GuildTranscriptCreateRome",
            "Cancel",
            "CommonUI_OK_Button2"
        };

        for (int i = 0; i < msg.Length; ++i)
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(msg[i]);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        // Clearing here means every close, including the one after a successful invite, drops the
        // current selection.
        m_SelectPlayIndex.Clear();
    }

    public void Recv_S2C_Guild_Quest_LineInfo(CPacket packet)
    {
        S2C_Guild_Quest_LineInfo recv = packet.GetBsonPacket<S2C_Guild_Quest_LineInfo>();
        // A result of zero counts as success; any other value is only logged and the panel is left
        // as it was.
        if (recv.result == 0)
        {
            Show();
            AddOnLineSlot(recv.Members);

        }
        else
        {
            NativeDebug.LogError("error code : " + recv.result);
        }
    }

    /// <summary>
    /// Reuses pooled slots first and instantiates from PrefabSlot only when more members arrive
    /// than there are slots. Example: with 5 pooled slots and 3 members, slots 0 to 2 are filled
    /// and numbered 1 to 3, and slots 3 and 4 are hidden; with 7 members, slots 5 and 6 are
    /// created.
    /// </summary>
    public void AddOnLineSlot(GuildInviteMember[] member)
    {

        // i is declared outside the loop so that the hiding loop below starts from the first
        // unused slot.
        int i = 0;
         
        for ( i = 0; i < member.Length; ++i)
        {
            //NOTE: Show saved Slot
            if (i < m_Slots.Count)
            {
                // The second argument is a 1-based display number.
                m_Slots[i].SetSlot(member[i], i + 1);
                m_Slots[i].Show();
            }
            //NOTE: if current Slots is not enoungh, Make new Slot
            else
            {
                GuildQuestInviteSlotUI slot = NGUITools.AddChild(SlotParent.gameObject, PrefabSlot.gameObject).GetComponent<GuildQuestInviteSlotUI>();
                slot.SetSlot(member[i], i + 1);
                m_Slots.Add(slot);
            }
        }

        //NOTE: Hide Remainig Slots
        if (i < m_Slots.Count)
        {
            for (; i < m_Slots.Count; ++i)
            {
                m_Slots[i].Hide();
            }
        }


        // Re-lays out the table after slots were shown, hidden or added.
        SlotParent.Reposition();
    }

    #region Packet
    public void Send_C2S_Guild_Quest_Invite_Send()
    {
        CPacket send = new CPacket();
        C2S_Guild_Quest_Invite_Send recv = new C2S_Guild_Quest_Invite_Send();

        // The user IDs are sent in the order they were selected.
        recv.UserID = m_SelectPlayIndex.ToArray();
        recv.SendUserID = ClientSocket.Instance._loginResult.userID;
        // Boss type and table id both come from the TranScriptTable row of the current boss.
        recv.BossType = TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID).Type;
        recv.TableID = TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID).id;
        send.AddBsonPacket(recv, PacketType.Guild_Quest_Invite_Send);

        ClientSocket.Instance.SendPacketWaitRequest(send);
    }

    public void Recv_S2C_Guild_Quest_Invite_Send(CPacket packet)
    {
        S2C_Guild_Quest_Invite_Send recv = packet.GetBsonPacket<S2C_Guild_Quest_Invite_Send>();

        if (recv.result == 0)
        {
            NativeDebug.LogError("yes");
            Hide();

            // Users are numbered 1, 2, 3 by position for both QuestUserID and start_zone_index,
            // and each user's first hero becomes the hero to play, so hero must hold at least one
            // entry.
            for (int i = 0; i < recv.OtherInfos.Length; ++i)
            {
                recv.OtherInfos[i].QuestUserID = i + 1;
                recv.OtherInfos[i].play_hero_index = recv.OtherInfos[i].hero[0].uid;
                recv.OtherInfos[i].start_zone_index = i + 1;
                GuildQuestBattleInfo.Instance.AddInviteUser(recv.OtherInfos[i]);
            }

            // Runs after every user has been added, so the room seats read the updated invite
            // list.
            HeroUIStateGuildQuest.Instance.QuestRoomUI.RefreshInfo();
        }
        else
        {
            NativeDebug.LogError("error code : " + recv.result);
        }
    }
    #endregion


    #region UI Event
    public void OnCloseClick()
    {
        Hide();
    }

    public void OnClickInviteClick()
    {
        // An empty selection shows an error and sends nothing.
        if (m_SelectPlayIndex.Count == 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptInviteError2"));
            return;
        }
        Send_C2S_Guild_Quest_Invite_Send();
    }

    public void OnClickCancelClick()
    {
        Hide();
    }
    #endregion

    #region Property

    public int SelectInvitePlayerCount
    {
        get { return m_SelectPlayIndex.Count; }
    }

    public void AddSelectPlayer(string uid)
    {
        // Duplicates are ignored, so each uid appears at most once.
        if (m_SelectPlayIndex.Contains(uid))
            return;
        m_SelectPlayIndex.Add(uid);
    }

    public void RemoveSelectPlayer(string uid)
    {
        // Removing a uid that isn't selected does nothing.
        m_SelectPlayIndex.Remove(uid);
    }
    #endregion
}
