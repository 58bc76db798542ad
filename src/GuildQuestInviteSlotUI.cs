/*
 * Displays one guild member row in the quest invite list and adds or removes that member in
 * HeroUIStateGuildQuest.Instance.InviteHeroIds. SetSlot fills the labels and the avatar and
 * chooses which of the two buttons is visible. The invite button adds the member and the select
 * button takes the member back out, and each also informs QuestInviteUI so that its count of
 * selected players stays in step.
 */
using UnityEngine;
using System;

public class GuildQuestInviteSlotUI : MonoBehaviour
{
    public UILabel LabelIndex;
    public UILabel LabelVip;
    public UILabel LabelName;
    public UILabel LabelFightNum;
    public UILabel LabelConfirmBtn;
    public UILabel LabelSelectBtn;
    public UISprite SpriteHero;
    public UIButton BtnSelect;
    public UIButton BtnConfirm;

    /// <summary>
    /// Set by SetSlot, and both click handlers read its UserUID, so a slot must be filled before
    /// its buttons are used.
    /// </summary>
    private GuildInviteMember m_Member;

    public void OnClickSelectBtn()
    {
        //非惯例的方法 ， 此类的一个优势也就体现出来了
        NativeDebug.LogError("on click select ");
        // Toggles membership: an id already in the list is removed, and an absent id is added.
        if (!HeroUIStateGuildQuest.Instance.InviteHeroIds.Contains(m_Member.UserUID))
            HeroUIStateGuildQuest.Instance.InviteHeroIds.Add(m_Member.UserUID);
        else
            HeroUIStateGuildQuest.Instance.InviteHeroIds.Remove(m_Member.UserUID);
        SetSelectBtn(false);

        HeroUIStateGuildQuest.Instance.QuestRoomUI.QuestInviteUI.RemoveSelectPlayer(m_Member.UserUID);
    }

    /// <summary>
    /// 点击邀请按钮
    /// </summary>
    public void OnClickInviteBtn()
    {
        // At most three players can be selected; a fourth click shows an error and changes
        // nothing.
        if (HeroUIStateGuildQuest.Instance.QuestRoomUI.QuestInviteUI.SelectInvitePlayerCount >= 3)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptInviteError1"));
            return;
        }

        NativeDebug.LogError("this invite is click");
        if (!HeroUIStateGuildQuest.Instance.InviteHeroIds.Contains(m_Member.UserUID))
            HeroUIStateGuildQuest.Instance.InviteHeroIds.Add(m_Member.UserUID);
        else
            HeroUIStateGuildQuest.Instance.InviteHeroIds.Remove(m_Member.UserUID);
        SetSelectBtn(true);

        HeroUIStateGuildQuest.Instance.QuestRoomUI.QuestInviteUI.AddSelectPlayer(m_Member.UserUID);
    }
    /// <summary>
    /// 设置插槽内容
    /// </summary>
    /// <param name="member">对应的公会成员信息</param>
    public void SetSlot(GuildInviteMember member, int index)
    {
        // A null member hides the row and keeps the previously stored member.
        if (member == null)
        {
            Hide();
            return;
        }
        m_Member = member;

        LabelIndex.text = index.ToString();
        LabelVip.text = string.Format("VIP{0}", member.Vip);
        LabelName.text = member.nickname;
        LabelFightNum.text = InGameMessageTable.GetPropertyFromLanguage("FightRatio") + member.FightNum;

        //更改头像
        HeroTableData data = HeroTable.GetProperty(member.HeroID);
        // Without hero data the method stops here, leaving the icon, the buttons and the confirm
        // label as an earlier call left them.
        if (data == null)
        {
            NativeDebug.LogError("hero data is error");
            return;
        }

        SpriteHero.spriteName = data.IconID;

        if (HeroUIStateGuildQuest.Instance.InviteHeroIds.Contains(m_Member.UserUID))
            SetSelectBtn(true);
        else
            SetSelectBtn(false);
        LabelConfirmBtn.text = InGameMessageTable.GetPropertyFromLanguage("InviteGuild");
    }

    /// <summary>
    /// 设置插槽按钮
    /// </summary>
    /// <param name="isselect">按钮是否可被点击，true不可被点击（在邀请名单之内了）</param>
    /// <param name="isinvited">是否已经被邀请过了</param>
    public void SetSelectBtn(bool isselect, bool isinvited = false)
    {
        // Exactly one of the two buttons is visible: true shows the select button and false shows
        // the confirm button, while isinvited only changes the select button's text.
        BtnConfirm.gameObject.SetActive(!isselect);
        BtnSelect.gameObject.SetActive(isselect);
        if (isinvited)
            LabelSelectBtn.text = InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptInviteTips4");
        else
            LabelSelectBtn.text = InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptInviteTips2");
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
