/*
 * Shows one guild as a list row for a player who has not joined a guild, and lets them apply to
 * it, cancel the application or answer a guild invitation. SetItem or SetMyItem copies a
 * GuildMessage into the labels and sprites and stores it with its UID. The packets and list calls
 * read that stored message and UID. The apply button carries a single click handler, which
 * ChangeApplyFunc swaps between applying and cancelling depending on whether IsApply is 2. Sending
 * a request records this item as GuildUIWithoutJoin.Instance.SenderGuild, and RecvApplyChange or
 * RecvCancelChange then update the row and the shared application list on GuildUIWithoutJoin.
 */
using UnityEngine;
using System;

public class GuildUIItem : MonoBehaviour
{
    /// <summary>
    /// Sprite names for the rank badge: ranks 1 to 3 each get their own sprite, and every other
    /// rank uses the common one with the number drawn on a label.
    /// </summary>
    const string FIRST_SPRITENAME = "Window_icon_the first";
    const string SECOND_SPRITENAME = "Window_icon_second";
    const string THIRD_SPRITENAME = "Window_icon_third";
    const string COMMON_SPRITENAME = "bptton_VIP_3";


    public UILabel GuildNameLabel;
    public UILabel GuildPeopleCountsLabel;
    public UILabel GuildLevelLabel;
    public UILabel GuildRankLabel;
    public UILabel GuildLimitLevelLabel;
    public UILabel GuildLimitRankLabel;
    public UILabel GuildLimitQuestLabel;
    public UILabel GuildAppointLabel;

    public UIButton GuildApplyButton;
    public UIButton GuildVisitButton;
    public UIButton GuildCancelButton;
    public UIButton GuildOkButton;

    public UISprite GuildLevelSprite;
    public UISprite GuildRankSprite;
    public UISprite GuildApplyCheck;

    public UILabel GuildApplyLabel;

    public UILabel LabelJoin;
    public UILabel LabelCancel;
    public UILabel LabelLeaderLabel;
    public UILabel LabelIsAuto;
    public UILabel LabelAllPoint;
    public UILabel LabelAttackPoint;
    public UILabel LabelDefendPoint;
    public UILabel LabelGetReward;


    public GameObject ObjPvpPoint;
    public GameObject ObjAppoint;

    public UILabel lbl_JoinCondition;


  
    #region 变量属性

    /// <summary>
    /// Guild UID taken from the last message passed to SetItem or SetMyItem; it stays null until
    /// one of them gets a non-null message, and the invite and apply packets send it as guildUID.
    /// </summary>
    private string m_UID;
    /// <summary>
    /// Last message shown; Send_Apply_JoinOrCancel_Guild writes its IsApply, so the stored message
    /// follows the row's apply state.
    /// </summary>
    public GuildMessage Message { get { return m_GuildMessage; } }
    public string UID { get { return m_UID; } }
    private GuildMessage m_GuildMessage;
    #endregion

    #region 方法

    /// <summary>
    /// Starts every row in the not-applied state, with the apply button wired to
    /// OnApplyGuildButtonClick and the visit button hidden, then fills the fixed captions; optional
    /// labels left unassigned are skipped.
    /// </summary>
    void Awake()
    {
        ChangeApplyFunc(false);
        if (GuildVisitButton != null)
        {
            GuildVisitButton.gameObject.SetActive(false);
        }
        if (LabelJoin != null)
        {
            LabelJoin.text = InGameMessageTable.GetPropertyFromLanguage("JoinGuild");
        }

        if (LabelCancel != null)
        {
            LabelCancel.text = InGameMessageTable.GetPropertyFromLanguage("GuildCancel");
        }

        if (LabelGetReward != null)
        {
            LabelGetReward.text = InGameMessageTable.GetPropertyFromLanguage("Knight_GetReward");
        }

        if (lbl_JoinCondition != null)
        {
            lbl_JoinCondition.text = InGameMessageTable.GetPropertyFromLanguage("GuildJoinCondition");
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// A null message returns at once and keeps whatever the row showed before. The name and member
    /// count labels are written without a check, so they must be assigned; e.g. 12 members out of
    /// 30 shows "12/30". IsApply equal to 2 means an application is pending, and it drives both the
    /// check mark and which handler the apply button calls.
    /// </summary>
    public void SetItem(GuildMessage tempMessage = null, bool isconfirmsender = false)
    {
        if (tempMessage == null)
            return;
        m_GuildMessage = tempMessage;
        m_UID = tempMessage.UID;
        GuildNameLabel.text = tempMessage.Name;
        GuildPeopleCountsLabel.text = string.Format("{0}/{1}", tempMessage.GuidePeopleNum, tempMessage.MaxCounts);

        if (GuildLimitLevelLabel != null)
        {
            GuildLimitLevelLabel.text = (string.Format(InGameMessageTable.GetPropertyFromLanguage("CorpsLevel"), tempMessage.GradeLimit));

        }
        if (GuildLimitRankLabel != null)
        {
            // Joins the localized prefix with the Name3 column of the PvP grade row named by
            // TownBattleGradeLimit, with no separator added between them.
            GuildLimitRankLabel.text = InGameMessageTable.GetPropertyFromLanguage("GuildPlunderLevel") + Table<PvPGradeTableData>.GetProperty(tempMessage.TownBattleGradeLimit).Name3;
        }
        if (GuildLimitQuestLabel != null)
        {
            // The quest limit is shown as the Name of the quest row it points to, placed into the
            // localized Clearance format.
            GuildLimitQuestLabel.text = (string.Format(InGameMessageTable.GetPropertyFromLanguage("Clearance"), Table<QuestTableData>.GetProperty(tempMessage.QuestLimit).Name));
        }

        if (GuildAppointLabel != null)
        {
            GuildAppointLabel.text = tempMessage.AppointCounts.ToString();
        }

        if (GuildLevelLabel != null)
        {
            GuildLevelLabel.text = string.Format("Lv.{0}", tempMessage.Level);
        }
        MarkApplyButton(tempMessage.IsApply == 2, isconfirmsender);
        ChangeApplyFunc(tempMessage.IsApply == 2);
        SetIsAuto(tempMessage.IsAutoAccept);
        SetGuildRank(tempMessage.RankNum);
        SetLeaderState(tempMessage.IsLeadLine);

        SetPvpPointLabel(tempMessage.PvpScore, tempMessage.AttackScore, tempMessage.DefendScore);
    }

    /// <summary>
    /// Runs the same steps as SetItem in the same order; isconfirmsender lets MarkApplyButton claim
    /// SenderGuild when the guild already shows a pending application.
    /// </summary>
    public void SetMyItem(GuildMessage tempMessage, bool isconfirmsender = false)
    {
        if (tempMessage == null)
            return;
        m_GuildMessage = tempMessage;
        m_UID = tempMessage.UID;
        GuildNameLabel.text = tempMessage.Name;
        GuildPeopleCountsLabel.text = string.Format("{0}/{1}", tempMessage.GuidePeopleNum, tempMessage.MaxCounts);
        if (GuildLimitLevelLabel != null)
        {
            GuildLimitLevelLabel.text = (string.Format(InGameMessageTable.GetPropertyFromLanguage("CorpsLevel"), tempMessage.GradeLimit));

        }
        if (GuildLimitRankLabel != null)
        {
            GuildLimitRankLabel.text = InGameMessageTable.GetPropertyFromLanguage("GuildPlunderLevel") + Table<PvPGradeTableData>.GetProperty(tempMessage.TownBattleGradeLimit).Name3;
        }
        if (GuildLimitQuestLabel != null)
        {
            GuildLimitQuestLabel.text = (string.Format(InGameMessageTable.GetPropertyFromLanguage("Clearance"), Table<QuestTableData>.GetProperty(tempMessage.QuestLimit).Name));
        }
        if (GuildAppointLabel != null)
        {
            GuildAppointLabel.text = tempMessage.AppointCounts.ToString();
        }
        if (GuildLevelLabel != null)
        {
            GuildLevelLabel.text = string.Format("Lv.{0}", tempMessage.Level);
        }
        MarkApplyButton(tempMessage.IsApply == 2, isconfirmsender);
        ChangeApplyFunc(tempMessage.IsApply == 2);
        SetIsAuto(tempMessage.IsAutoAccept);
        SetGuildRank(tempMessage.RankNum);
        SetLeaderState(tempMessage.IsLeadLine);
        SetPvpPointLabel(tempMessage.PvpScore, tempMessage.AttackScore, tempMessage.DefendScore);
    }


    /// <summary>
    /// Only the total score is shown, after its localized caption; the attack and defend labels are
    /// emptied and their arguments go unused. Nothing changes unless all three labels are assigned.
    /// </summary>
    public void SetPvpPointLabel(int allpoint, int attack, int defend)
    {
        if (LabelAllPoint != null && LabelAttackPoint != null && LabelDefendPoint != null)
        {
            LabelAllPoint.text = InGameMessageTable.GetPropertyFromLanguage("NewGuildWar_RankUI_AllFaith") + allpoint.ToString();
            LabelAttackPoint.text = string.Empty;
            LabelDefendPoint.text = string.Empty;
        }
    }

    /// <summary>
    /// Shows either the appoint block or the PvP score block, never both; e.g. true shows appoints
    /// and hides scores. Both objects must be assigned, otherwise nothing changes.
    /// </summary>
    public void ShowAppoint(bool isshow)
    {
        if ((ObjPvpPoint != null) && (ObjAppoint != null))
        {
            ObjAppoint.SetActive(isshow);
            ObjPvpPoint.SetActive(!isshow);
        }
    }

    /// <summary>
    /// 当前是否在线。
    /// </summary>
    public void SetLeaderState(bool isline)
    {
        if (LabelLeaderLabel != null)
        {
            // Builds "caption: status" from strings held by GuildUIWithoutJoin.Instance, so that
            // panel must exist before any row is filled.
            LabelLeaderLabel.text = string.Format("{0}: {1}", GuildUIWithoutJoin.Instance.GuildAdminStatusTips, isline ? GuildUIWithoutJoin.Instance.GuildAdminStatusOnline : GuildUIWithoutJoin.Instance.GuildAdminStatusOffline);
        }
    }

    public void SetIsAuto(bool isauto)
    {
        if (LabelIsAuto != null)
        {
            // Same "caption: value" layout, picking the open or closed text by the auto accept
            // flag.
            LabelIsAuto.text = string.Format("{0}: {1}", GuildUIWithoutJoin.Instance.GuildSetupAutoIn, isauto ? GuildUIWithoutJoin.Instance.GuildSetupAutoIn_Open : GuildUIWithoutJoin.Instance.GuildSetupAutoIn_Close);
        }
    }
    /// <summary>
    /// Ranks 1, 2 and 3 get their own badge and hide the number label; any other value, including 0
    /// or negatives, uses the common badge with the number written on it, e.g. rank 7 shows "7".
    /// </summary>
    public void SetGuildRank(int grade)
    {
        string spritename = string.Empty;
        switch (grade)
        {
            case 1:
                spritename = FIRST_SPRITENAME;
                break;
            case 2:
                spritename = SECOND_SPRITENAME;
                break;
            case 3:
                spritename = THIRD_SPRITENAME;
                break;
            default:
                spritename = COMMON_SPRITENAME;
                break;
        }

        GuildRankSprite.spriteName = spritename;
        if (spritename.Equals(COMMON_SPRITENAME))
        {
            GuildRankLabel.gameObject.SetActive(true);
            GuildRankLabel.text = grade.ToString();
        }
        else
        {
            GuildRankLabel.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 消息
    /// <summary>
    /// Answers an invitation for the guild in UID, so SetItem or SetMyItem must have run first;
    /// true accepts and false refuses.
    /// </summary>
    void Send_Accept_Invite_Guild(bool isstate)
    {
        CPacket tempPacket = new CPacket();
        C2S_Guild_InviteState state = new C2S_Guild_InviteState();
        state.isAccept = isstate;
        state.guildUID = this.UID;
        tempPacket.AddBsonPacket(state, PacketType.Guild_InviteState);
        ClientSocket.Instance.SendPacketWaitRequest(tempPacket);
    }
    #endregion
    #region 操作
    public void OnAcceptInviteButtonClick()
    {
        Send_Accept_Invite_Guild(true);
    }
    public void OnRefuseInviteButtonClick()
    {
        Send_Accept_Invite_Guild(false);
    }
    public void OnVisitSociatyButtonClick()
    {
        SociatyInfo.Instance.Send_Visit_Sociaty();
    }
    /// <summary>
    /// Sends the cancel request and at once updates the row and the application list through
    /// RecvCancelChange, without waiting for an answer. The optional GameObject parameter lets the
    /// method be assigned as a UIEventListener click handler and also be called directly.
    /// </summary>
    public void OnCancelApplyItemClick(GameObject obj = null)
    {
        Send_Apply_JoinOrCancel_Guild(false);
        RecvCancelChange();
        NativeDebug.LogError("cancel");
    }

    /// <summary>
    /// Checks the level and application-count limits first; on success only the request goes out,
    /// and the row itself changes once RecvApplyChange is called.
    /// </summary>
    public void OnApplyGuildButtonClick(GameObject obj)
    {
        if (IsCanApplyGuild())
        {
            Send_Apply_JoinOrCancel_Guild(true);
        }
    }

    /// <summary>
    /// Adds this guild to the shared application list, shows the pending mark and swaps the button
    /// to the cancel handler, so the next click cancels instead of applying again.
    /// </summary>
    public void RecvApplyChange()
    {
        GuildUIWithoutJoin.Instance.AddApplySociatyItem(this.m_GuildMessage);
        MarkApplyButton(true);
        ChangeApplyFunc(true);
        NativeDebug.LogError("apply");
    }


    /// <summary>
    /// Clears the pending mark, then hides the whole row while the not-joined panel is showing, or
    /// else rewires the button to apply. The guild is removed from the shared list only when
    /// GetApplyGuildByUID finds an entry for this UID.
    /// </summary>
    public void RecvCancelChange()
    {
        MarkApplyButton(false);
        if (GuildUIWithoutJoin.Instance.IsWithouJoinShow)
        {
            Hide();
        }
        else
        {
            ChangeApplyFunc(false);
        }
        if (GuildUIWithoutJoin.Instance.GetApplyGuildByUID(UID) != null)
        {
            GuildUIWithoutJoin.Instance.RemoveApplyGuildItem(this.Message);
        }
    }
    void Send_Apply_JoinOrCancel_Guild(bool isapply)
    {
        CPacket tempPacket = new CPacket();
        C2S_IsApply_Join_Sociaty apply = new C2S_IsApply_Join_Sociaty();
        // IsApply is updated on the stored message before sending: 2 after applying and 0 after
        // cancelling, so a later SetItem with the same message shows the new state.
        Message.IsApply = isapply ? 2 : 0;
        apply.isApply = isapply;
        apply.guildUID = this.m_UID;
        tempPacket.AddBsonPacket(apply, PacketType.Guild_ApplyOrCancel);
        // Records this row as the one the request belongs to, replacing any earlier sender.
        GuildUIWithoutJoin.Instance.SenderGuild = this;
        ClientSocket.Instance.SendPacketWaitRequest(tempPacket);

    }
    /// <summary>
    /// Does nothing, the label text included, when GuildApplyCheck is unassigned; when it is
    /// assigned, GuildApplyLabel is required. SenderGuild is claimed only when the guild is marked
    /// as applied, isconfirmSender is true and no sender is stored yet, so an existing sender is
    /// kept.
    /// </summary>
    public void MarkApplyButton(bool ischoose, bool isconfirmSender = false)
    {
        if (GuildApplyCheck != null)
        {
            GuildApplyCheck.gameObject.SetActive(ischoose);
            GuildApplyLabel.text = ischoose ? InGameMessageTable.GetPropertyFromLanguage("ApplyJoining") : InGameMessageTable.GetPropertyFromLanguage("ApplyJoin");
            if (ischoose && isconfirmSender)
            {
                if (GuildUIWithoutJoin.Instance.SenderGuild == null)
                {
                    GuildUIWithoutJoin.Instance.SenderGuild = this;
                }
            }
        }
    }
    /// <summary>
    /// False.Add Apply. True,Add CancelApply
    /// </summary>
    void ChangeApplyFunc(bool ischoose)
    {
        // Assigning onClick replaces the earlier handler, so exactly one of apply or cancel runs
        // per click.
        if (GuildApplyButton == null)
        {
            return;
        }
        if (ischoose)
        {
            UIEventListener.Get(GuildApplyButton.gameObject).onClick = OnCancelApplyItemClick;
        }
        else
        {
            UIEventListener.Get(GuildApplyButton.gameObject).onClick = OnApplyGuildButtonClick;
        }
    }

    /// <summary>
    /// Refuses with a message box when the account level is below GradeLimit, or when the pending
    /// applications already reach the GuildApplyNumber global value; e.g. with a value of 3 and
    /// three pending, a fourth application is refused. A null application list skips the second
    /// check.
    /// </summary>
    bool IsCanApplyGuild()
    {
        if (UserInfo.Instance.UserInfoData.accountInfo.level < m_GuildMessage.GradeLimit)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildJoinDefeatLevel"));
            return false;
        }
        if ((GuildUIWithoutJoin.Instance.ApplyGuildMessageList != null) && (GuildUIWithoutJoin.Instance.ApplyGuildMessageList.Count >= Table<GlobalTableData>.GetProperty("GuildApplyNumber").Note))
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildApplyError"));
            return false;
        }

        return true;
    }
    #endregion
}
