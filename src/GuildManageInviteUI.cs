/*
 * Runs the guild invite panel: a scroll list of candidate players on a fixed pool of rows, plus a
 * name search. The list handling matches the accept panel: InitData fills the first rows and
 * UpdateInvitePlayerItem rebinds them as wrap content scrolls. Send_Search_Player sends the typed
 * name with isSearch set. The reply handler keeps the previous full list in
 * m_PreInviteMemberMessage, so that a single search result for someone from that list is shown as
 * invited.
 */
using UnityEngine;

public class GuildManageInviteUI : GuildManageUIBase {
    public UILabel[] StaticLabels;
    public UIWrapContent WrapContent;
    public UIScrollView ScrollView;
    public UIInput InputName;
    public GuildUIMemberItem[] InviteArray;
    private const int c_MaxInviteArrayCount = 6;
    public GuildMemberMessage[] MemberMessages;
    /// <summary>
    /// The last reply that was not a single-entry match, used to recognise players in later search
    /// results.
    /// </summary>
    private GuildMemberMessage[] m_PreInviteMemberMessage;
    public bool IsLastSendInvited = false;
    /// <summary>
    /// Count of the currently listed players, or 0 before any reply.
    /// </summary>
    public int InvitePeopleNum {
        get {
            if (MemberMessages != null) {
                return MemberMessages.Length;
            }
            return 0;
        }
    }
    void Awake () {
        m_State = GuildManageEnum.ManageInvite;
        WrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(UpdateInvitePlayerItem);
        Localization();
        PacketManager.Instance.AddPacket(PacketType.Guild_Open_Invite, new EventHandler(Recv_Open_Guild_InviteUI));
        Hide();
	}	
    private void Localization() {
        string[] LocalArray = new string[] { "GuildInvite2", "GuildSearch2" };
        for (int i = 0; i < LocalArray.Length; i++) {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(LocalArray[i]);
        }
        // The input starts empty so defaultText shows as the placeholder.
        InputName.value = string.Empty;
        InputName.defaultText = InGameMessageTable.GetPropertyFromLanguage("GuildwriteName");
    }
    public override void Show() {
        base.Show();
        TopInfoUI.Instance._label_TopInfoTitle.text = InGameMessageTable.GetPropertyFromLanguage("GuildInvite2");
    }
    public override void Hide() {
        ScrollView.DisableSpring();
        base.Hide();
        ScrollView.gameObject.SetActive(false);
        InputName.value = string.Empty;
    }
    /// <summary>
    /// Same rules as the accept panel. Null hides every row, empty hides the scroll view, and more
    /// than six entries keeps wrapping on with minIndex at -(n-1).
    /// </summary>
    private void InitData(GuildMemberMessage[] tempmessages) {
        int i = 0;
        if (tempmessages != null) {
            if (tempmessages.Length == 0) {
                ScrollView.gameObject.SetActive(false);
                return;
            }
            else {
                ScrollView.gameObject.SetActive(true);
                ScrollView.ResetPosition();
            }
            WrapContent.enabled = true;
            for (; i < c_MaxInviteArrayCount && i < tempmessages.Length;i++) {
                InviteArray[i].SetItem(tempmessages[i]);
                InviteArray[i].gameObject.SetActive(true);
            }
            if (tempmessages.Length <= c_MaxInviteArrayCount) {
                WrapContent.enabled = false;
            }
            WrapContent.minIndex = -(tempmessages.Length - 1);
            
        }
        else {
            WrapContent.enabled = false;
        }
        for (; i < c_MaxInviteArrayCount; i++) {
            InviteArray[i].gameObject.SetActive(false);
        }
    }
    public void UpdateInvitePlayerItem(GameObject temp, int index, int realindex) {
        // Abs maps the wrap content's non-positive index onto MemberMessages. An index past the
        // end sets minIndex to the entry count and binds nothing.
        realindex = Mathf.Abs(realindex);
        if (realindex >= MemberMessages.Length) {
            WrapContent.minIndex = -(MemberMessages.Length);
            return;
        }
        if (temp != null && index < c_MaxInviteArrayCount) {
            try {
                InviteArray[index].SetItem(MemberMessages[realindex]);
            }
            catch {
                NativeDebug.LogError("index :" + index + "  realindex  :" + realindex);
            }

        }
    }
    /// <summary>
    /// Empty input sends nothing. The field is cleared before the request goes out.
    /// </summary>
    public void Send_Search_Player() {
        if (string.IsNullOrEmpty(InputName.value)) {
            return;
        }
        CPacket req = new CPacket();
        C2S_Open_Guild_InviteUI info = new C2S_Open_Guild_InviteUI();
        info.isSearch = true;
        info.searchName = InputName.value;
        req.AddBsonPacket(info, PacketType.Guild_Open_Invite);
        InputName.value = string.Empty;
        ClientSocket.Instance.SendPacketWaitRequest(req);
    }
    public void Recv_Open_Guild_InviteUI(CPacket packet) {
        S2C_Open_Guild_InviteUI info = packet.GetBsonPacket<S2C_Open_Guild_InviteUI>();
        if (info == null) {
            NativeDebug.LogError("open guild packet is error");
        }
        // A hidden panel is simply shown. A visible one shows the failure message only for an
        // empty reply while IsLastSendInvited is set.
        if (!gameObject.activeInHierarchy) {
            Show();
        }
        else if (info.player.Length == 0 && IsLastSendInvited) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildInviteFail1"));
        }
        // Example: the saved list holds player X and a search returns only X with IsInvite 0, so X
        // is shown with IsInvite 2. Any other reply replaces the saved list, including a single
        // entry already at 2 or one arriving before anything is saved.
        if (info.player.Length == 1 && info.player[0].IsInvite != 2 && m_PreInviteMemberMessage != null) {
            for (int i = 0; i < m_PreInviteMemberMessage.Length; i++) {
                if (m_PreInviteMemberMessage[i].UserID.Equals(info.player[0].UserID)) {
                    info.player[0].IsInvite = 2;
                    break;
                }
            }
        }
        else {
            m_PreInviteMemberMessage = info.player;
        }
        MemberMessages = info.player;
        InitData(info.player);
    }
}
