/*
 * Turns three invasion-boss packets into on-screen notices. Start registers the handlers and hides
 * the confirm panel. A world invite or a private invite spawns an InvasionInviteNoticeSlot child
 * of this object with a localized title. The accept/refuse reply shows error messages, and on a
 * successful accept it shows the confirm panel, which OnClickConfirm closes, and refreshes the
 * town's bosses.
 */
using UnityEngine;

public class InvasionInviteNotice : MonoBehaviour {

    public GameObject inviteNotice;
    public GameObject confirm;

    void Start()
    {
        PacketManager.Instance.AddPacket(PacketType.invasionboss_recvInfo, new EventHandler(S2C_Invite));
        PacketManager.Instance.AddPacket(PacketType.invasionboss_private_recvInfo, new EventHandler(S2C_InvitePrivate));
        PacketManager.Instance.AddPacket(PacketType.invasionboss_friendboss, new EventHandler(S2C_InviteFrend));

        confirm.SetActive(false);
    }

    //新开启一个boss
    public void S2C_Invite(CPacket packet)
    {
        S2C_InvasionInvite inviteInfo = packet.GetBsonPacket<S2C_InvasionInvite>();
        // Ignores invites for the player's own boss and for a boss already in the town's list.
        if (inviteInfo.boss_userid != UserInfo.Instance.UserInfoData.kakaoid && !isExist(inviteInfo.boss_userid, inviteInfo.seq))
        {
            // Each invite gets its own slot cloned from the inviteNotice prefab. The slot removes
            // itself when it times out or is clicked.
            GameObject slot = NGUITools.AddChild(gameObject, inviteNotice);
            string title = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_BeInvite_WorldWord"), inviteInfo.disCover);
            slot.GetComponent<InvasionInviteNoticeSlot>().Init(title, inviteInfo);
        }
    }

    /// <summary>
    /// Scans the town's known bosses one by one and returns true only when boss_userid and seq both
    /// match the same entry.
    /// </summary>
    private bool isExist(string boss_userid, int seq)
    {
        foreach (var item in TownInfo.Instance._InvasionBossInfo.bossinfo)
        {
            if (item.boss_userid == boss_userid && item.seq == seq)
                return true;
        }

        return false;
    }

    public void S2C_InvitePrivate(CPacket packet)
    {
        S2C_InvasionInvite inviteInfo = packet.GetBsonPacket<S2C_InvasionInvite>();
        // Private invites skip only the player's own boss and are not checked against the town's
        // list.
        if (inviteInfo.boss_userid != UserInfo.Instance.UserInfoData.kakaoid)
        {
            GameObject slot = NGUITools.AddChild(gameObject, inviteNotice);
            string title = string.Format(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_FriendBeInvite_TitleTips"), inviteInfo.disCover);
            slot.GetComponent<InvasionInviteNoticeSlot>().Init(title, inviteInfo);
        }
    }

    public void S2C_InviteFrend(CPacket packet)
    {
        S2C_InvasionAcceptOrRefuse data = packet.GetBsonPacket<S2C_InvasionAcceptOrRefuse>();
        // Results 5 and 6 show their messages whatever the type. The type branch below acts only
        // on result 0.
        if (data.result == 5)
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_MainMsgBox_FriendError"));
        else if (data.result == 6)
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_InviteMsgBox_OnlinePlayerError"));

        //1 接受 2 拒绝
        if (data.type == 1)
        {
            if (data.result == 0)
            {
                // A successful accept shows the confirm panel and refreshes the town's boss
                // display.
                confirm.SetActive(true);
                TownObject.Instance.RefreshInvasionBoss();
            }

        }
        else
        {
            // For any type other than 1, a result of 0 shows a box whose confirm calls
            // OnBackButtonClick on the top bar.
            if (data.result == 0)
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("InvasionBoss_FriednUI_QuitMsgBox"), TopInfoUI.Instance.gameObject, "OnBackButtonClick");
        }
    }

    public void OnClickConfirm()
    {
        confirm.SetActive(false);
    }
}
