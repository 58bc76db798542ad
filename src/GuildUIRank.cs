/*
 * Shows a guild ranking that the server sends in pages of 50 entries, drawn through five recycled
 * GuildUIItem rows driven by a UIWrapContent. A tab click sets m_Type, resets the paging window
 * and calls Send_Guild_Rank. Recv_Guild_Rank stores the reply in m_GuildRank, updates the shared
 * SociatyInfo guild record and rebuilds the list when the type changed. As the player scrolls past
 * either end of the loaded page, the UpdateInviteGuildItem coroutine requests the next or previous
 * page. It then waits on IsRecvRank before it redraws a row. RankNum in SociatyInfo is saved on
 * Show and restored on Hide, because type 1 replies overwrite it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuildUIRank : MonoBehaviour {
    /// <summary>
    /// Size of the recycled row pool; lists longer than this scroll by reusing the same five rows.
    /// </summary>
    private const int c_MaxGuildMemberItem = 5;

    public UILabel LabelGuildRewardList;
    public UILabel LabelGuildPVPRank;
    public UILabel LabelGuildRank;
    public UIScrollView MemberScrollView;
    public UIWrapContent WrapContent;
    public GuildUIItem[] MemberArray;
    public GuildUIItem OwnMember;
    public UIButton BtnGetReward;
    public UIButton BtnRewardList;
    public UIToggle ToggleGuildReward;
    public UIToggle ToggleGuildPVPRank;

    S2C_Guild_Rank m_GuildRank;
    private static GuildUIRank m_Instance;
    /// <summary>
    /// Zero-based, inclusive window of the loaded page, always 50 wide; for example 50..49+50 for
    /// the second page.
    /// </summary>
    private int m_StartPos = 0;
    private int m_EndPos = 49;
    /// <summary>
    /// 0 is set by OnClickAppointRankClick and Hide, 1 by OnClickPvpRankClick; it chooses the
    /// reward buttons, the GuildPeople panel and whether rows show the appoint display.
    /// </summary>
    private int m_Type = 0;
    /// <summary>
    /// Clip offset captured on the first AddMemberItem that reaches the end, so ResetView can
    /// scroll the panel back to its starting place.
    /// </summary>
    private Vector2 m_InitOffSet = Vector2.zero;
    private bool b_IsFristShow;
    /// <summary>
    /// Starts at 0, so a type-0 reply only takes the rebuild branch in Recv_Guild_Rank after a
    /// type-1 reply has been handled.
    /// </summary>
    private int m_LastType;
    /// <summary>
    /// Guild RankNum snapshot taken in Show; written back on type-0 replies and in Hide to undo the
    /// PVP grade written by type-1 replies.
    /// </summary>
    private int m_AppointRankNum;
    private bool m_HasAppointRank;

    public GameObject GuildPeople;

    public static GuildUIRank Instance {
        get {
            return m_Instance;
        }
    }
    /// <summary>
    /// Set true on every reply, success or failure, so a paging coroutine waiting on it always
    /// resumes once the server answers.
    /// </summary>
    public bool IsRecvRank;

    private void Awake() {
        // Only the first instance is kept as the singleton, but every instance registers the
        // packet handler below.
        if (m_Instance == null) {
            m_Instance = this;
        }
        PacketManager.Instance.AddPacket(PacketType.Guild_Rank, Recv_Guild_Rank);
        WrapContent.onInitializeItem = UpdateGuildItem;
        // Hide here makes the panel start inactive with type 0 and the first page window.
        Hide();

        LabelGuildRank.text = InGameMessageTable.GetPropertyFromLanguage("GuildRanking_TopTips");
        LabelGuildPVPRank.text = InGameMessageTable.GetPropertyFromLanguage("GuildRanking_TopTips2");
        LabelGuildRewardList.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_RewardList");
    }

    public void Send_Guild_Rank() {
        CPacket packet = new CPacket();
        C2S_Guild_Rank packetData = new C2S_Guild_Rank();

        packetData.Type = m_Type;
        // The server window is one-based: window 50..99 is sent as 51..100.
        packetData.startPos = m_StartPos + 1;
        packetData.endPos = m_EndPos + 1;
        // Stops leftover scroll momentum so the list does not keep moving while a page is loading.
        MemberScrollView.currentMomentum = Vector3.zero;
        packet.AddBsonPacket(packetData, PacketType.Guild_Rank);
        ClientSocket.Instance.SendPacket(packet);
    }
    /// <summary>
    /// Set when the forward-paging branch ran in the current coroutine call, which stops the
    /// backward branch from also firing in that call.
    /// </summary>
    bool b_IsRunIn = false;
    private void Recv_Guild_Rank(CPacket packet) {
        S2C_Guild_Rank data = packet.GetBsonPacket<S2C_Guild_Rank>();

        if (data.result == 0) {
            IsRecvRank = true;
            m_GuildRank = data;
            // Show fills the rows from the new m_GuildRank, so it must run after the assignment
            // above.
            if (!gameObject.activeInHierarchy) {
                Show();
            }

            // A type-1 reply carries this guild's PVP grade and scores, which are copied into the
            // shared guild record for SetOwnGuild to display.
            if (m_Type == 1) {
                SociatyInfo.Instance.GuildInfo.Guild.RankNum = data.OwnPVPRankGrade;
                SociatyInfo.Instance.GuildInfo.Guild.AttackScore = data.AttackScore;
                SociatyInfo.Instance.GuildInfo.Guild.DefendScore = data.DefendScore;
                SociatyInfo.Instance.GuildInfo.Guild.PvpScore = data.PvpScore;
                GuildPeople.gameObject.SetActive(false);
            } else {
                GuildPeople.gameObject.SetActive(true);
                SociatyInfo.Instance.GuildInfo.Guild.RankNum = m_AppointRankNum;
            }

            // Same-type replies come from paging, and the coroutine redraws rows itself, so only a
            // tab change resets scrolling and refills the list.
            if (m_LastType != m_Type) {
                ResetView();
                AddMemberItem(m_GuildRank.guildMember);
                ResetUI();
                m_LastType = m_Type;
                SetOwnGuild();
            }
        } else {
            // m_GuildRank is left unchanged, so a waiting coroutine sees the old reference and
            // restores its previous window.
            NativeDebug.LogError("guild rank error log :" + data.result);
            IsRecvRank = true;
        }
    }

    private void SetOwnGuild() {
        OwnMember.SetMyItem(SociatyInfo.Instance.GuildInfo.Guild, false);
        // The own-guild row shows the appoint display only on the type-0 ranking.
        OwnMember.ShowAppoint(m_Type == 0);
    }

    /// <summary>
    /// Disables the claim button and clears both reward-available flags in the shared guild info.
    /// </summary>
    public void SetDisableRewardBtn() {
        BtnGetReward.SetState(UIButtonColor.State.Disabled, true);
        BtnGetReward.collider.enabled = false;
        SociatyInfo.Instance.GuildInfo.IsGetPVPReward = false;
        SociatyInfo.Instance.GuildInfo.IsNewwarReward = false;

    }

    /// <summary>
    /// Needs m_GuildRank to be set already, because AddMemberItem reads its guildMember array.
    /// </summary>
    public void Show() {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildRank);
        gameObject.SetActive(true);
        GuildUIWithJoin.Instance.HideJoinObj();
        AddMemberItem(m_GuildRank.guildMember);
        SetOwnGuild();
        if (SociatyInfo.Instance.GuildInfo != null) {
            m_AppointRankNum = SociatyInfo.Instance.GuildInfo.Guild.RankNum;
            m_HasAppointRank = true;
        }
    }

    /// <summary>
    /// Puts the panel back to type 0 with the reward toggle selected and the first page window. The
    /// saved rank is restored only if Show took a snapshot.
    /// </summary>
    public void Hide() {
        m_Type = 0;
        ToggleGuildReward.value = true;
        ToggleGuildPVPRank.value = false;
        MemberScrollView.DisableSpring();
        ResetData();
        ResetView();
        gameObject.SetActive(false);
        MemberScrollView.gameObject.SetActive(false);
        if (SociatyInfo.Instance.GuildInfo != null && m_HasAppointRank) {
            SociatyInfo.Instance.GuildInfo.Guild.RankNum = m_AppointRankNum;
        }
    }

    private void ResetData() {
        m_StartPos = 0;
        m_EndPos = 49;
        // maxIndex 0 makes row index 0, the top of the list, the upper scroll limit again.
        WrapContent.maxIndex = 0;
    }


    /// <summary>
    /// Sets the reward buttons for the current type, then fills up to five rows from the start of
    /// members and sets the scroll bounds. On type 1 the claim button is clickable only when
    /// IsNewwarReward is set.
    /// </summary>
    private void AddMemberItem(GuildMessage[] members) {
        if (m_Type == 1) {
            BtnGetReward.gameObject.SetActive(true);
            BtnRewardList.gameObject.SetActive(true);
            if (SociatyInfo.Instance.GuildInfo.IsNewwarReward) {
                BtnGetReward.SetState(UIButtonColor.State.Normal, true);
                BtnGetReward.collider.enabled = true;
            } else {
                BtnGetReward.SetState(UIButtonColor.State.Disabled, true);
                BtnGetReward.collider.enabled = false;
            }
        } else {
            BtnGetReward.gameObject.SetActive(false);
            BtnRewardList.gameObject.SetActive(false);
            BtnGetReward.SetState(UIButtonColor.State.Disabled, true);
            BtnGetReward.collider.enabled = false;
        }
        int i = 0;
        if (members != null) {
            // An empty list hides the scroll view and returns early, so the pool rows and the
            // initial clip offset are not touched.
            if (members.Length == 0) {
                MemberScrollView.gameObject.SetActive(false);
                return;
            } else {
                MemberScrollView.gameObject.SetActive(true);
            }
            WrapContent.enabled = true;
            for (; i < c_MaxGuildMemberItem && i < members.Length; i++) {
                MemberArray[i].SetItem(members[i], false);
                MemberArray[i].ShowAppoint(m_Type == 0);
                MemberArray[i].gameObject.SetActive(true);
            }

            // Five or fewer entries fit in the pool, so recycling is switched off.
            if (members.Length <= c_MaxGuildMemberItem) {
                WrapContent.enabled = false;
            }

            // Wrap indices run negative, and the coroutine takes their absolute value. A full page
            // of 50 gets one extra slot (minIndex -50) so scrolling to index 50 triggers the next
            // page. Otherwise the bounds stop at the last entry, for example -29 for 30 entries.
            if (members.Length == 50) {
                WrapContent.minIndex = -(members.Length);
            } else {
                WrapContent.minIndex = -(members.Length - 1);
            }
        } else {
            WrapContent.enabled = false;
        }

        // Hides the pool rows that have no entry to show.
        for (; i < c_MaxGuildMemberItem; i++) {
            MemberArray[i].gameObject.SetActive(false);
        }
        if (!b_IsFristShow) {
            b_IsFristShow = true;
            m_InitOffSet = MemberScrollView.panel.clipOffset;
        }
    }

    public void UpdateGuildItem(GameObject temp, int index, int realindex) {
        // Runs as a coroutine because drawing a row may have to wait for a page request to finish.
        StartCoroutine(UpdateInviteGuildItem(temp, index, realindex));
    }

    public IEnumerator UpdateInviteGuildItem(GameObject temp, int index, int realindex) {
        // UIWrapContent reports downward rows as negative indices, so the absolute value is the
        // row number in the whole ranking.
        realindex = Mathf.Abs(realindex);
        if (m_GuildRank == null) {
            Debug.LogError("the Guild_Pvp_Room_Info is error");
            yield break;

        }
        b_IsRunIn = false;
        // Forward paging happens only when the current page is full and the row lies past its last
        // entry. For example, with start 0 and realindex 50 the window becomes 50..99 and 51..100
        // is requested.
        if (m_GuildRank.guildMember.Length == 50 && realindex > m_StartPos + m_GuildRank.guildMember.Length - 1) {
            NativeDebug.LogError("end  and index :" + realindex);
            S2C_Guild_Rank prevRank = m_GuildRank;
            int prevStart = m_StartPos;
            m_StartPos = m_StartPos + 50;
            m_EndPos = m_StartPos + 49;
            IsRecvRank = false;
            Send_Guild_Rank();
            // Scrolling and recycling are frozen until the reply arrives, so no further rows are
            // requested meanwhile.
            MemberScrollView.enabled = false;
            WrapContent.enabled = false;
            while (!IsRecvRank) {
                yield return new WaitForEndOfFrame();
            }
            MemberScrollView.enabled = true;
            WrapContent.enabled = true;
            // An unchanged reference means the reply failed, so the window goes back to the page
            // that is still loaded.
            if (m_GuildRank == prevRank) {
                m_StartPos = prevStart;
                m_EndPos = m_StartPos + 49;
            }
            // Recomputes the bounds around the new page. For start 50 with a full page, minIndex
            // is -100 and maxIndex -50. For 20 entries, minIndex is -69 and maxIndex -49. maxIndex
            // is then capped at 0.
            if (m_GuildRank.guildMember.Length == 50) {
                WrapContent.minIndex = -(m_StartPos + m_GuildRank.guildMember.Length);
                WrapContent.maxIndex = WrapContent.minIndex + 50;
            } else {
                WrapContent.minIndex = -(m_StartPos + m_GuildRank.guildMember.Length - 1);
                WrapContent.maxIndex = WrapContent.minIndex + m_GuildRank.guildMember.Length;
                if (m_GuildRank.guildMember.Length <= c_MaxGuildMemberItem) {
                    // A short page of five or fewer is widened by the missing count so the
                    // five-row pool still has room to sit.
                    WrapContent.maxIndex += c_MaxGuildMemberItem - m_GuildRank.guildMember.Length;
                }
            }
            if (WrapContent.maxIndex >= 0) {
                WrapContent.maxIndex = 0;
            }
            b_IsRunIn = true;
        }

        // Backward paging fires when the row equals the top of the current bounds and is not row
        // 0. For example, with start 50 and maxIndex -50, row 50 moves the window to 0..49,
        // clamped at 0.
        if (m_GuildRank.guildMember.Length <= 50 && realindex == (-WrapContent.maxIndex) && !b_IsRunIn && realindex > 0) {
            NativeDebug.LogError("begin  and index :" + realindex);
            S2C_Guild_Rank prevRank = m_GuildRank;
            int prevStart = m_StartPos;
            m_StartPos -= 50;
            if (m_StartPos < 0) {
                m_StartPos = 0;
            }
            m_EndPos = m_StartPos + 49;
            IsRecvRank = false;
            Send_Guild_Rank();
            MemberScrollView.enabled = false;
            WrapContent.enabled = false;
            while (!IsRecvRank) {
                yield return new WaitForEndOfFrame();
            }
            MemberScrollView.enabled = true;
            WrapContent.enabled = true;
            if (m_GuildRank == prevRank) {
                m_StartPos = prevStart;
                m_EndPos = m_StartPos + 49;
            }
            if (m_GuildRank.guildMember.Length == 50) {
                WrapContent.minIndex = -(m_StartPos + m_GuildRank.guildMember.Length);
            } else {
                WrapContent.minIndex = -(m_StartPos + m_GuildRank.guildMember.Length - 1);
            }
            // The top bound is always 50 rows above minIndex here, then capped at 0.
            WrapContent.maxIndex = WrapContent.minIndex + 50;
            if (WrapContent.maxIndex >= 0) {
                WrapContent.maxIndex = 0;
            }
        }
        // Rows map into the loaded page by subtracting m_StartPos; for example row 57 with start
        // 50 shows guildMember[7]. An index outside the page throws, and that row is hidden
        // instead.
        if (temp != null && index < c_MaxGuildMemberItem) {
            try {
                MemberArray[index].SetItem(m_GuildRank.guildMember[realindex - m_StartPos], false);
                MemberArray[index].ShowAppoint(m_Type == 0);
                MemberArray[index].gameObject.SetActive(true);
            } catch (System.Exception ex) {
                MemberArray[index].gameObject.SetActive(false);
                NativeDebug.LogError("index :" + index + "  realindex  :" + realindex);
            }
        }
    }

    public void OnClickAppointRankClick() {
        // Both tabs and the claim button refuse to act when the player is no longer in a guild.
        if(!SociatyInfo.Instance.IsInGuild) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage( "GuildExpelError"));
            return;
        }

        m_Type = 0;
        ResetData();
        Send_Guild_Rank();
    }

    public void OnClickPvpRankClick() {
        if (!SociatyInfo.Instance.IsInGuild) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }

        // The PVP ranking needs the guild level to reach the NewGuildBattle_Lev value; otherwise
        // the toggles switch back to the first tab.
        if (SociatyInfo.Instance.GuildInfo.Guild.Level < Table<GlobalTableData>.GetProperty("NewGuildBattle_Lev").Note) {
            ToggleGuildReward.value = true;
            ToggleGuildPVPRank.value = false;
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildRanking_TopTips3"));
            return;
        }
        m_Type = 1;
        ResetData();
        Send_Guild_Rank();
    }

    private void ResetUI() {
        // Refills rows from the start of the page, bounded by the pool array length rather than
        // c_MaxGuildMemberItem.
        for (int i = 0; i < MemberArray.Length && i < m_GuildRank.guildMember.Length; i++) {
            MemberArray[i].SetItem(m_GuildRank.guildMember[i], false);
            MemberArray[i].ShowAppoint(m_Type == 0);
        }
    }

    private void ResetView() {
        // Recycling is off while offsets and positions reset, and back on afterwards so rows are
        // rebuilt from the start.
        WrapContent.enabled = false;
        if (MemberScrollView.panel != null) {
            MemberScrollView.panel.clipOffset = m_InitOffSet;
        }
        // Keeps x but resets y and z to zero, which puts the list back at its top.
        MemberScrollView.transform.localPosition = new Vector3(MemberScrollView.transform.localPosition.x, 0, 0);
        MemberScrollView.restrictWithinPanel = true;
        WrapContent.ResetChildPositions();
        WrapContent.enabled = true;
    }

    public void OnClickGetReward() {
        if (!SociatyInfo.Instance.IsInGuild) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }

        GuildPVPInfo.Instance.Send_GuildNewWar_Reward();
    }

    public void OnClickRewardList() {
        Hide();
        // Leaves the ranking through Hide, so its toggles and saved rank are reset before the
        // reward list opens.
        GuildRewardList.Instance.Show();
        TopInfoUI.Instance.Hide();
    }
}
