/*
 * Shows one guild member as a row and sends the packets for accepting or refusing an applicant,
 * inviting or cancelling an invite, visiting a player and leaving the guild. SetItem stores a
 * GuildMemberMessage and draws it, and RefreshSlot redraws from the stored message. Every handler
 * reads m_Member, so a message must be set before any click. Refuse, cancel invite and quit first
 * show a MessageBoxUI confirmation that receives this GameObject and the name of the method to run
 * on confirm.
 */
using UnityEngine;
using System;

public class GuildUIMemberItem : MonoBehaviour
{
    /// <summary>
    /// Same badge sprites as the guild row: grades 1 to 3 each have one, and all other grades share
    /// the common one.
    /// </summary>
    private const string c_FirstSpriteName = "Window_icon_the first";
    private const string c_SecondSpriteName = "Window_icon_second";
    private const string c_ThirdSpriteName = "Window_icon_third";
    private const string c_CommonSpriteName = "bptton_VIP_3";

    /// <summary>
    /// Caption labels filled in Start by position from the keys Level, GuildCoin and
    /// GuildTotalContribute; more than three entries would index past that key array.
    /// </summary>
    public UILabel[] StaticLabels;

    public GuildMemberMessage Message { get { return m_Member; } }

    /// <summary>
    /// Reads and writes the coin count on the stored message, and setting it also redraws
    /// GuildCoinLabel. With no message stored, the getter returns 0 and the setter only logs an
    /// error.
    /// </summary>
    public int GuildCoinNum
    {
        get
        {
            if (m_Member != null)
            {
                return m_Member.CoinNum;
            }
            return 0;
        }
        set
        {
            if (m_Member != null)
            {
                m_Member.CoinNum = value;
                if (GuildCoinLabel != null)
                {
                    GuildCoinLabel.text = m_Member.CoinNum.ToString();
                }
            }
            else
            {
                NativeDebug.LogError("member is null");
            }
        }
    }

    /// <summary>
    /// Reads the stored message directly, so SetItem must have run first.
    /// </summary>
    public int Job { get { return m_Member.GuideJob; } }

    public UILabel LabelJob;
    public UILabel LoginTimeLabel;
    public UILabel NickNameLabel;
    public UILabel GuildCoinLabel;
    public UILabel GuildAppointLabel;
    public UILabel GuildGradeLabel;
    public UILabel HeroLevelLabel;
    public UILabel FightNumLabel;

    public UISprite HeadSprite;
    public UISprite GradeSprite;
    public UISprite GuildJobSprite;
    public UISprite HeroLevelSprite;

    public UIButton VisitButton;
    public UIButton CancelInviteButton;
    public UIButton OkButton;
    public UIButton CancelGuildButton;
    public UIButton ButtonOwnSlot;

    public GameObject CoinObj;
    public GameObject LevelObj;

    public UILabel LabelInvite;
    public UILabel LabelAccept;
    public UILabel LabelRefuse;
    public UILabel LabelCancel;
    public UILabel LabelVipGrade;

    public GameObject ProductHeroFirst;
    public GameObject ProductHeroSecond;
    public UILabel LabelProductHeroFirstStar;
    public UILabel LabelProductHeroSecondStar;

    private GuildMemberMessage m_Member;

    void Start()
    {
        string[] tempMessageString = new string[]{
            "Level",
            "GuildCoin",
            "GuildTotalContribute"
        };

        for (int i = 0; i < StaticLabels.Length; i++)
        {
            if (StaticLabels[i] != null)
            {
                StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(tempMessageString[i]);
            }
        }

        if (LabelInvite != null)
        {
            LabelInvite.text = InGameMessageTable.GetPropertyFromLanguage("InviteGuild");
        }
        if (LabelAccept != null)
        {
            LabelAccept.text = InGameMessageTable.GetPropertyFromLanguage("AcceptGuild");
        }
        if (LabelRefuse != null)
        {
            LabelRefuse.text = InGameMessageTable.GetPropertyFromLanguage("GuildRefuse");
        }
        if (LabelCancel != null)
        {
            LabelCancel.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
        }
    }

    /// <summary>
    /// When Equals reports the same message as the one stored, the full redraw is skipped; the
    /// appoint count and the online tint below are refreshed on every call.
    /// </summary>
    public void SetItem(GuildMemberMessage member)
    {
        if (member != null && !member.Equals(m_Member))
        {
            m_Member = member;
            HeroLevelLabel.text = string.Format("Lv.{0}", member.Level);
            NickNameLabel.text = member.Name;
            if (GuildCoinLabel != null)
            {
                GuildCoinLabel.text = member.CoinNum.ToString();
            }
            if (FightNumLabel != null)
            {
                FightNumLabel.text = InGameMessageTable.GetPropertyFromLanguage("FightRatio") + member.FightNum.ToString();
            }
            HeadSprite.spriteName = HeroTable.GetProperty(member.TableID).IconID;
            LoginTimeLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_lastConnectTime"), GameUtil.GetTimeString(member.LoginTime));
            // The account level picks its icon by position in the level table, so level 1 uses
            // entry 0 and level 5 uses entry 4; the level must be at least 1 and within the table.
            HeroLevelSprite.spriteName = Table<AccountLevelTableData>.DataList[member.Level - 1].LevelIcon;
            SetGuildCoinLabel();
            SetGuildJobSprite(member.GuideJob);
            SetGuildGradeLevel(member.GuildLevel);
            SetVIP(member.VIPGrade);

            if (CancelGuildButton != null)
            {
                // The leave button appears only on the local player's own row, while the visit
                // button below appears only on other players' rows.
                if (member.UserID == ClientSocket.Instance._loginResult.userID)
                {
                    CancelGuildButton.gameObject.SetActive(true);
                }
                else
                {
                    CancelGuildButton.gameObject.SetActive(false);
                }

            }
            if (VisitButton != null)
            {
                if (member.UserID == ClientSocket.Instance._loginResult.userID)
                {
                    VisitButton.gameObject.SetActive(false);
                }
                else
                {
                    VisitButton.gameObject.SetActive(true);
                }
            }

            if (CancelInviteButton != null && OkButton != null)
            {
                // IsInvite equal to 2 marks a pending invite, which shows the cancel button in
                // place of the invite button.
                if (m_Member.IsInvite == 2)
                {
                    OkButton.gameObject.SetActive(false);
                    CancelInviteButton.gameObject.SetActive(true);
                }
                else
                {
                    OkButton.gameObject.SetActive(true);
                    CancelInviteButton.gameObject.SetActive(false);
                }
            }

        }

        if (GuildAppointLabel != null)
        {
            GuildAppointLabel.text = member.AppointSum.ToString();
        }
        SetIsOnline(m_Member.IsOnLine);
    }

    /// <summary>
    /// Sets the same tint on the default, hover and pressed states, so hovering or pressing the
    /// slot does not change its colour: white for online and grey for offline.
    /// </summary>
    public void SetIsOnline(bool isonline)
    {
        if (ButtonOwnSlot != null)
        {
            if (isonline)
            {
                ButtonOwnSlot.defaultColor = Color.white;
                ButtonOwnSlot.hover = Color.white;
                ButtonOwnSlot.pressed = Color.white;
            }
            else
            {
                ButtonOwnSlot.defaultColor = Color.grey;
                ButtonOwnSlot.hover = Color.grey;
                ButtonOwnSlot.pressed = Color.grey;
            }
        }
    }

    /// <summary>
    /// Redraws the text, icons, coin block, job and grade from the stored message without the
    /// equality check, leaving the buttons, VIP and online tint as they are. Call it after fields
    /// of the stored message change in place, since SetItem skips that case.
    /// </summary>
    public void RefreshSlot()
    {
        if (m_Member == null)
        {
            return;
        }
        HeroLevelLabel.text = string.Format("Lv.{0}", m_Member.Level);
        if (GuildAppointLabel != null)
        {
            GuildAppointLabel.text = m_Member.AppointSum.ToString();
        }
        NickNameLabel.text = m_Member.Name;
        if (GuildCoinLabel != null)
        {
            GuildCoinLabel.text = m_Member.CoinNum.ToString();
        }
        if (FightNumLabel != null)
        {
            FightNumLabel.text = InGameMessageTable.GetPropertyFromLanguage("FightRatio") + m_Member.FightNum.ToString();
        }
        HeadSprite.spriteName = HeroTable.GetProperty(m_Member.TableID).IconID;
        LoginTimeLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_lastConnectTime"), GameUtil.GetTimeString(m_Member.LoginTime));
        HeroLevelSprite.spriteName = Table<AccountLevelTableData>.DataList[m_Member.Level - 1].LevelIcon;
        SetGuildCoinLabel();
        SetGuildJobSprite(m_Member.GuideJob);
        SetGuildGradeLevel(m_Member.GuildLevel);
    }

    /// <summary>
    /// Same badge mapping as the guild rank: levels 1 to 3 get their own sprite with the number
    /// hidden, and other levels show the common sprite with the number, e.g. 5 shows "5". The
    /// number label is touched only when GradeSprite is assigned.
    /// </summary>
    private void SetGuildGradeLevel(int level)
    {
        string spritename = string.Empty;
        switch (level)
        {
            case 1:
                spritename = c_FirstSpriteName;
                break;
            case 2:
                spritename = c_SecondSpriteName;
                break;
            case 3:
                spritename = c_ThirdSpriteName;
                break;
            default:
                spritename = c_CommonSpriteName;
                break;
        }
        if (GradeSprite != null)
        {
            GradeSprite.spriteName = spritename;
            if (spritename.Equals(c_CommonSpriteName))
            {
                GuildGradeLabel.gameObject.SetActive(true);
                GuildGradeLabel.text = level.ToString();
            }
            else
            {
                GuildGradeLabel.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks up the job in the authority table for its name and icon. With no sprite or no table
    /// row nothing changes, LabelJob included. Job 4 is drawn at 70 by 80 and every other job at 65
    /// by 65.
    /// </summary>
    private void SetGuildJobSprite(int job)
    {
        if (GuildJobSprite == null)
        {
            return;
        }
        GuildAuthorityTableData tempData = Table<GuildAuthorityTableData>.GetProperty(job);
        if (tempData == null)
        {
            return;
        }
        if (LabelJob != null)
        {
            LabelJob.text = tempData.Name;
        }
        GuildJobSprite.spriteName = tempData.Icon;
        if (job == 4)
        {
            GuildJobSprite.SetDimensions(70, 80);
        }
        else
        {
            GuildJobSprite.SetDimensions(65, 65);
        }
    }

    /// <summary>
    /// Hides the coin block only when both the coin and level objects are assigned; the level
    /// object is left as it is.
    /// </summary>
    private void SetGuildCoinLabel()
    {
        if (CoinObj != null && LevelObj != null)
        {
            CoinObj.SetActive(false);
        }
    }

    #region 消息
    /// <summary>
    /// Answers an applicant: true accepts and false refuses the player in m_Member.UserID.
    /// </summary>
    void Send_Player_ApplyState(bool isaccept)
    {
        CPacket tempPacket = new CPacket();
        C2S_Player_ApplyState applystate = new C2S_Player_ApplyState();
        applystate.isAccept = isaccept;
        applystate.aimUID = m_Member.UserID;
        tempPacket.AddBsonPacket(applystate, PacketType.Guild_ApplyState);
        ClientSocket.Instance.SendPacketWaitRequest(tempPacket);
    }
    /// <summary>
    /// Stores on the invite window whether the last request was an invite or a cancel, before the
    /// packet goes out.
    /// </summary>
    void Send_InviteOrCancel_Player(bool isinvite)
    {
        CPacket tempPacket = new CPacket();
        C2S_InviteOrCancel_Player receipt = new C2S_InviteOrCancel_Player();
        receipt.aimUID = m_Member.UserID;
        receipt.isInvite = isinvite;
        GuildManageUI.Instance.GetInviteWindows().IsLastSendInvited = isinvite;
        tempPacket.AddBsonPacket(receipt, PacketType.Guild_InviteOrCancel);
        ClientSocket.Instance.SendPacketWaitRequest(tempPacket);
    }

    /// <summary>
    /// The exit packet has no fields of its own. OnQuitButtonClick passes this method's name to
    /// MessageBoxUI as a string, so the name must keep this spelling.
    /// </summary>
    void Send_Guild_Exit_Normal()
    {
        CPacket tempPacket = new CPacket();
        C2S_Guild_Exit_Normal tempNormal = new C2S_Guild_Exit_Normal();
        tempPacket.AddBsonPacket(tempNormal, PacketType.Guild_Exit_Normal);
        ClientSocket.Instance.SendPacketWaitRequest(tempPacket);
    }

    #endregion

    #region 操作
    /// <summary>
    /// Opens the management tooltip only when the local member's job value is at most 2, strictly
    /// below the target's, and the row is not the player's own. E.g. own job 1 on a job 3 row opens
    /// it, but job 2 on a job 2 row does not.
    /// </summary>
    public void OnClickItem()
    {
        if (GuildUIWithJoin.Instance.OwnMember.Job <= 2
&& GuildUIWithJoin.Instance.OwnMember.Job < m_Member.GuideJob
&& (!ClientSocket.Instance._loginResult.userID.Equals(m_Member.UserID)))
        {
            GuildUIWithJoin.Instance.ShowToolTip(this);
        }
    }
    public void OnAcceptMemberBtnClick()
    {
        // A full guild stops the accept before any packet is sent; e.g. 30 of 30 members shows the
        // GuildJoinEnough message.
        if (SociatyInfo.Instance.GuildInfo.Guild.GuidePeopleNum >= SociatyInfo.Instance.GuildInfo.Guild.MaxCounts)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildJoinEnough"));
            return;
        }

        Send_Player_ApplyState(true);
    }

    public void OnVisitPlayerBtnClick()
    {
        // Needs the SomeoneUI panel present and a non-empty user ID and name; otherwise the click
        // is ignored.
        if (SomeoneUI.Instance != null
&& !string.IsNullOrEmpty(m_Member.UserID)
&& !string.IsNullOrEmpty(m_Member.Name))
        {
            SomeoneUI.Instance.Send_C2S_Someone_Hero(m_Member.UserID, m_Member.Name);
        }
    }

    public void OnRefuseMemberBtnClick()
    {
        string confirmMsg = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildInviteRefuse"), m_Member.Name);
        // The method to run on confirm is passed by name, so renaming ConfirmRefuseMember breaks
        // the link without a compile error.
        MessageBoxUI.Instance.PushMessageBox(confirmMsg, gameObject, "ConfirmRefuseMember", null);
    }
    private void ConfirmRefuseMember()
    {
        Send_Player_ApplyState(false);
    }

    public void OnInvitePlayerBtnClick()
    {
        // Refuses once the invites already sent reach the invitation cap for the guild's current
        // level; e.g. with a cap of 5 and 5 sent, the message appears and nothing is sent.
        if (GuildManageUI.Instance.GetInviteWindows().InvitePeopleNum >= GuildLevelTable.GetPropertyFromLevel(SociatyInfo.Instance.GuildInfo.Guild.Level).GuildInvitationCount)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildInvite"));
            return;
        }

        Send_InviteOrCancel_Player(true);
    }
    public void OnCancelInvitePlayerBtnClick()
    {
        string confirmMsg = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildInviteDefeat"), m_Member.Name);
        // The confirmation runs ConfirmCancelInvitePlayer by name, and that method sends the
        // cancel.
        MessageBoxUI.Instance.PushMessageBox(confirmMsg, gameObject, "ConfirmCancelInvitePlayer", null);

    }

    private void ConfirmCancelInvitePlayer()
    {
        Send_InviteOrCancel_Player(false);
    }

    /// <summary>
    /// 退出社团。
    /// </summary>
    public void OnQuitButtonClick()
    {
        // Leaving happens only after the player confirms the GuildQuitTip message.
        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildQuitTip"), gameObject, "Send_Guild_Exit_Normal", null);
    }

    /// <summary>
    /// Grade 0 gets one gradient and any other grade another. The text is "VIP" followed by the
    /// grade, e.g. 3 gives "VIP3", and nothing happens without the label.
    /// </summary>
    public void SetVIP(int grade)
    {
        if (LabelVipGrade == null)
        {
            return;
        }

        if (grade == 0)
        {
            LabelVipGrade.applyGradient = true;
            LabelVipGrade.gradientTop = new Color32(0x6f, 0x6f, 0x6f, 0xff);
            LabelVipGrade.gradientBottom = new Color32(0xda, 0xdd, 0xe0, 0xff);
        }
        else
        {
            LabelVipGrade.applyGradient = true;
            LabelVipGrade.gradientTop = new Color32(0xfb, 0xff, 0x00, 0xff);
            LabelVipGrade.gradientBottom = new Color32(0xf0, 0x90, 0x46, 0xff);
        }

        LabelVipGrade.text = string.Format("VIP{0}", grade);
    }

    #endregion
}
