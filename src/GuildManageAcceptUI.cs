/*
 * Lists pending join requests for guild managers in a scroll list that reuses a fixed pool of item
 * rows. Awake hooks the wrap-content callback, registers the open-accept handler, localizes and
 * hides the panel. A reply stores its player array in MemberMessages, and InitData fills the first
 * rows directly. When there are more entries than rows, wrap content rebinds rows through
 * UpdateAcceptPlayerItem as the list scrolls.
 */
using UnityEngine;

public class GuildManageAcceptUI : GuildManageUIBase {
    public UILabel[] StaticLabels;
    public UIWrapContent WrapContent;
    public UIScrollView ScrollView;
    public GuildUIMemberItem[] AcceptArray;
    /// <summary>
    /// The number of pooled rows; AcceptArray needs at least this many entries.
    /// </summary>
    private const int c_MaxInviteArrayCount = 6;
    public GuildMemberMessage[] MemberMessages;

    void Awake () {
        m_State = GuildManageEnum.ManageAccept;
        WrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(UpdateAcceptPlayerItem);
        PacketManager.Instance.AddPacket(PacketType.Guild_Open_Accept, new EventHandler(Recv_Open_Guild_AcceptUI));
        Localization();
        Hide();
	}	
    private void Localization() {
        string[] LocalArray = new string[] { "GuildMemberAccept" };
        for (int i = 0; i < LocalArray.Length; i++) {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(LocalArray[i]);
        }
    }
    public override void Show() {
        base.Show();
        TopInfoUI.Instance._label_TopInfoTitle.text = InGameMessageTable.GetPropertyFromLanguage("GuildAccept");
    }
    public override void Hide() {
        ScrollView.DisableSpring();
        base.Hide();
        ScrollView.gameObject.SetActive(false);
    }
    /// <summary>
    /// With null, wrapping is disabled and all rows are hidden. With an empty array, the scroll
    /// view is hidden and the method returns before hiding rows. With 9 entries, rows 0 to 5 are
    /// filled, wrapping stays on and minIndex becomes -8.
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
            for (; i < c_MaxInviteArrayCount && i < tempmessages.Length; i++) {
                AcceptArray[i].SetItem(tempmessages[i]);
                AcceptArray[i].gameObject.SetActive(true);
            }
            if (tempmessages.Length <= c_MaxInviteArrayCount) {
                WrapContent.enabled = false;
            }
            // Wrap content counts downward, so indices 0 through -(n-1) cover n entries.
            WrapContent.minIndex = -(tempmessages.Length - 1);
            
        }
        else {
            WrapContent.enabled = false;
        }
        for (; i < c_MaxInviteArrayCount; i++) {
            AcceptArray[i].gameObject.SetActive(false);
        }
    }
    public void UpdateAcceptPlayerItem(GameObject temp, int index, int realindex) {
        // Wrap content passes non-positive real indices, and Abs turns them into MemberMessages
        // positions. An index past the end tightens minIndex to the entry count and binds nothing.
        realindex = Mathf.Abs(realindex);
        if (realindex >= MemberMessages.Length) {
            WrapContent.minIndex = -(MemberMessages.Length);
            return;
        }
        if (temp != null && index < c_MaxInviteArrayCount) {
            try {
                AcceptArray[index].SetItem(MemberMessages[realindex]);
            }
            catch {
                NativeDebug.LogError("index :" + index + "  realindex  :" + realindex);
            }

        }
    }
    private void Recv_Open_Guild_AcceptUI(CPacket packet) {
        S2C_Open_Guild_AcceptUI info = packet.GetBsonPacket<S2C_Open_Guild_AcceptUI>();
        if (info == null) {
            NativeDebug.LogError("open guild packet is error");
        }
        // Show runs only when the panel is hidden; the list is then refreshed in either case.
        if (!gameObject.activeInHierarchy) {
            Show();
        }
        MemberMessages = info.player;
        InitData(info.player);
    }
}
