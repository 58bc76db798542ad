/*
 * Drives the guild screen for a player not in a guild, with three parts. InitData splits server
 * guild messages into applied guilds (IsApply 2), stored in ApplyGuildMessageList and shown in a
 * UITable that grows one view at a time, and invites (IsApply 1), stored in InviteGuild and shown
 * through six recycled rows. Show draws both lists from that state, so InitData has to run first.
 * Creating a guild passes a level check, a gem check, a name filter and an auto-accept question.
 * Those message-box steps are chained by method-name strings before Send_Create_Guild sends the
 * request, and Recv_Create_Guild handles the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildUIWithoutJoin : MonoBehaviour {
    /// <summary>
    /// Names longer than eight characters are rejected only at send time, after both confirmation
    /// dialogs.
    /// </summary>
    private const int c_MaxGuildName = 8;

    public UILabel[] StaticLabels;
    public UIInput InputGuildName;
    public GameObject CreateGuildObj;
    public GameObject WithoutJoinObj;
    public UIScrollView ApplyScrollView;
    public GuildUIItem ApplyItem;
    /// <summary>
    /// Views are created on demand and kept, and RefreshApplyItem pairs them by index with
    /// ApplyGuildMessageList, hiding any extras.
    /// </summary>
    public List<GuildUIItem> ApplyItems;
    public GuildUIApplyJoin ApplyJoinWindow;

    /// <summary>
    /// These localized strings are filled in by Localization during Start.
    /// </summary>
    [HideInInspector]
    public string GuildAdminStatusTips;
    [HideInInspector]
    public string GuildAdminStatusOnline;
    [HideInInspector]
    public string GuildAdminStatusOffline;

    [HideInInspector]
    public string GuildSetupAutoIn;
    [HideInInspector]
    public string GuildSetupAutoIn_Open;
    [HideInInspector]
    public string GuildSetupAutoIn_Close;

    public UITable ApplyTable;
    public UIWrapContent WrapContent;
    public GuildUIItem[] InviteItemArray;
    public GuildUIItem SenderGuild;

    /// <summary>
    /// Size of the recycled invite row pool.
    /// </summary>
    private const int c_MaxGuildInviteItem = 6;

    private static GuildUIWithoutJoin m_Instance;

    /// <summary>
    /// Cap on applied guild entries, read from the GuildApplyNumber table value in Start.
    /// </summary>
    private int m_MaxApplyCount;

	public List<GuildMessage> ApplyGuildMessageList;

    public GuildMessage[] InviteGuild;
    /// <summary>
    /// Set by the Yes/No answer in SetIsAutoAccept and sent as isAuto in the create request.
    /// </summary>
    bool b_IsAuto;
    public UIScrollView InviteScrollView;
    public static GuildUIWithoutJoin Instance
    {
        get
        {
            return m_Instance;
        }
    }

    void Start() {
        // Registers the create-guild reply handler, then takes the singleton. Hide makes the
        // screen start inactive.
        PacketManager.Instance.AddPacket(PacketType.Guild_Create, Recv_Create_Guild);
        if (m_Instance == null) {
            m_Instance = this;
        }
        if (WrapContent != null) {
            WrapContent.onInitializeItem += UpdateInviteGuildItem;
        }

        m_MaxApplyCount = Table<GlobalTableData>.GetProperty("GuildApplyNumber").Note;
        Localization();
        Hide();
    }

    private void Localization() {
        // Keys map by position to StaticLabels, which needs at least as many entries as keys.
        // GuildCreate is listed twice, so two labels get the same text.
        string[] arrKey = { "GuildJoinOrCreate","GuildInviteList","GuildApplyForJoin","GuildCreate", "GuildJoin", "GuildCreate", "GuildCreate2", "GuildMakeGoldTip" };
        for (int i = 0; i < arrKey.Length; i++)
        {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(arrKey[i]);
        }
        InputGuildName.defaultText = InGameMessageTable.GetPropertyFromLanguage("GuildMakeNameTip2");
        GuildAdminStatusTips = InGameMessageTable.GetPropertyFromLanguage("GuildAdminStatusTips");
        GuildAdminStatusOnline = InGameMessageTable.GetPropertyFromLanguage("GuildAdminStatusOnline");
        GuildAdminStatusOffline = InGameMessageTable.GetPropertyFromLanguage("GuildAdminStatusOffline");

        GuildSetupAutoIn = InGameMessageTable.GetPropertyFromLanguage("GuildSetupAutoIn");
        GuildSetupAutoIn_Open = InGameMessageTable.GetPropertyFromLanguage("GuildSetupAutoIn_Open");
        GuildSetupAutoIn_Close = InGameMessageTable.GetPropertyFromLanguage("GuildSetupAutoIn_Close");
    }

    public bool IsWithouJoinShow
    {
        get {
            // activeInHierarchy, so this is false whenever any parent is inactive.
            return WithoutJoinObj.activeInHierarchy;
        }
    }

    /// <summary>
    /// Applied entries go through AddApplySociatyItem, which skips duplicate UIDs and adds nothing
    /// past the cap. InviteGuild is sized to the count of non-applied entries and filled with the
    /// IsApply 1 entries in order. For example, values 2,1,1 give one applied entry and two
    /// invites.
    /// </summary>
    public void InitData(GuildMessage[] guildMessages) {
        int length = guildMessages.Length;
        for (int i = 0; i < guildMessages.Length; i++) {
            if (guildMessages[i].IsApply == 2)//是申请工会
            {
                AddApplySociatyItem(guildMessages[i]);
                length--;
            } else {
                
            }
        }
        InviteGuild = new GuildMessage[length];
        int j = 0;
        int k = 0;
        for (; j < guildMessages.Length; j++) {
            if (guildMessages[j].IsApply == 1) {
                InviteGuild[k] = guildMessages[j];
                k++;
            }

        }


    }

    public void Show() {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildUI);
        gameObject.SetActive(true);
        WithoutJoinObj.SetActive(true);
        InviteScrollView.gameObject.SetActive(true);
        // Both lists are redrawn only when SociatyInfo holds this screen, using whatever
        // InviteGuild the last InitData left.
        if (SociatyInfo.Instance != null)
        {
            if (SociatyInfo.Instance.SociatyUIWithoutJoin != null)
            {
                RefreshApplyItem();
                AddInviteSociatyItem(InviteGuild);
            }           
        }
    }

    public void HideCreateUI() {
        CreateGuildObj.SetActive(false);
        // Clearing the input means a reopened create panel starts with an empty name.
        InputGuildName.value = string.Empty;     
    }

    public void HideListUI() {
        ApplyJoinWindow.Hide();
    }

    public void Hide() {
        ApplyScrollView.DisableSpring();
        HideCreateUI();
        gameObject.SetActive(false);
    }

	/// <summary>
	/// A null message is ignored. The list is created lazily, and a UID already listed is rejected.
	/// At the cap the message is not stored, but the views are still refreshed.
	/// </summary>
	public void AddApplySociatyItem(GuildMessage applyitem) {
        if (applyitem == null) {
            NativeDebug.LogError("the apply item is null");
			return;
		}
		
		if (ApplyGuildMessageList == null) {
			ApplyGuildMessageList = new List<GuildMessage>();
		}
		if (ApplyGuildMessageList.Count < m_MaxApplyCount) {
            for (int i = 0; i < ApplyGuildMessageList.Count; i++) {
                if (ApplyGuildMessageList[i].UID == applyitem.UID) {
                    NativeDebug.LogError("the same guild");
                    return;
                }
            }
			ApplyGuildMessageList.Add(applyitem);
		} 

		if (ApplyItems == null) {
			ApplyItems = new List<GuildUIItem>();
		}
		// At most one view is added per call, enough to keep views at least as many as messages.
		if (ApplyItems.Count < ApplyGuildMessageList.Count) {
			GuildUIItem applyitemTemp = NGUITools.AddChild(ApplyTable.gameObject, ApplyItem.gameObject).GetComponent<GuildUIItem>();
			ApplyItems.Add(applyitemTemp);
		}
		RefreshApplyItem();
	}

	public void RefreshApplyItem() {
		if (ApplyGuildMessageList == null) {
            return;
        }
		// The first Count views show messages in list order and the rest are hidden; Reposition
		// then relays the table for the new visibility.
		for (int i = 0; i < ApplyItems.Count; i++) {
			if (i < ApplyGuildMessageList.Count) {
				ApplyItems[i].Show();
                ApplyItems[i].SetItem(ApplyGuildMessageList[i], false);
			} else {
				ApplyItems[i].Hide();
			}
		}
		ApplyTable.Reposition();
	}

	public void ClearApplyItem() {
        if (ApplyGuildMessageList != null) {
            ApplyGuildMessageList.Clear();
        }
		RefreshApplyItem();
	}

	/// <summary>
	/// Removes entries with a matching UID from the data list only; the views are not refreshed
	/// here.
	/// </summary>
	public void RemoveApplyItem(string uid) {
		if (ApplyGuildMessageList == null) {
            return;
        }
        for (int i = 0; i < ApplyGuildMessageList.Count; i++) {
            if (ApplyGuildMessageList[i].UID == uid) {
                ApplyGuildMessageList.Remove(ApplyGuildMessageList[i]);
            } 
        }
	}

	public GuildUIItem GetApplyGuildByUID(string uid) {
		if (ApplyGuildMessageList == null) {
            return null;
        }
		
		// Matches against the message stored on each view rather than the list entry, and returns
		// the view itself.
		for (int i = 0; i < ApplyGuildMessageList.Count; i++) {
			if (ApplyItems[i].Message.UID == uid) {
				return ApplyItems[i];
			}
		}
        return null;
	}

	public void RemoveApplyGuildItem(GuildMessage guildMessage) {
		// Removes by reference, then redraws the views.
		ApplyGuildMessageList.Remove(guildMessage);
		RefreshApplyItem();
	}

    /// <summary>
    /// 添加邀请列表
    /// </summary>
    private  void AddInviteSociatyItem(GuildMessage[] inviteitem) {
        // Fills up to six invite rows from the start of the array and sets the wrap bounds. An
        // empty array hides the invite scroll view and returns early, and a null array leaves
        // every row hidden. With six or fewer invites recycling is off. minIndex -(n-1) stops
        // scrolling at the last invite.
        int i = 0;
        if (inviteitem != null) {
            if (inviteitem.Length == 0) {
                InviteScrollView.gameObject.SetActive(false);
                return;
            } else {
                InviteScrollView.gameObject.SetActive(true);
            }
            WrapContent.enabled = true;
            for (; i < c_MaxGuildInviteItem && i < inviteitem.Length; i++) {
                InviteItemArray[i].SetItem(inviteitem[i], false);
                InviteItemArray[i].gameObject.SetActive(true);
            }

            if (inviteitem.Length <= c_MaxGuildInviteItem) {
                WrapContent.enabled = false;
            }

            WrapContent.minIndex = -(inviteitem.Length-1);
        } else {
            WrapContent.enabled = false;
        }

        for (; i < c_MaxGuildInviteItem; i++)
        {
            InviteItemArray[i].gameObject.SetActive(false);
        }
    }

    public void UpdateInviteGuildItem(GameObject temp, int index, int realindex) {
        // Wrap indices are negative downward, so the absolute value is the invite's position in
        // InviteGuild.
        realindex = Mathf.Abs(realindex);
        if (SociatyInfo.Instance.SociatyUIWithoutJoin == null) {
            NativeDebug.LogError("the sociaty ui without join is error");
            return;
        }
        // A row past the last invite pulls minIndex back to the list length and is not drawn.
        if (realindex >= InviteGuild.Length) {
            WrapContent.minIndex = -InviteGuild.Length;
            return;
        }
        // Any exception while filling the row is logged with both indices instead of stopping the
        // callback.
        if (temp != null && index < c_MaxGuildInviteItem) {
            try {
                InviteItemArray[index].SetItem(InviteGuild[realindex], false);
            }catch (System.Exception ex)
            {
                NativeDebug.LogError("index :" + index + "  realindex  :" + realindex);
            }
        }

    }



    /// <summary>
    /// Apply the sociaty button click.
    /// </summary>
    public void OnApplySociatyButtonClick() {
        NativeDebug.LogError("申请公会");
        // The join request itself is sent by the apply-join window; the invite list is hidden
        // afterwards.
        ApplyJoinWindow.Send_UI_Join_Guild();
        InviteScrollView.gameObject.SetActive(false);
    }

    void BuyGold() {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopGoldButton();
        }
    }

    /// <summary>
    /// Invoked by name from the not-enough-gems message boxes to open the shop's gem purchase.
    /// </summary>
    void BuyJewel() {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }

    public void OnCreateGuildButtonClick() {
        //获取当前等级
        if(UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("GuildCreateLevelLimit").Note)  {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildLimitAccountLevel"), Table<GlobalTableData>.GetProperty("GuildCreateLevelLimit").Note));
            return;
        }
        
        CreateGuildObj.SetActive(true);
    }

    public void OnCreateBtnClick() {
        // Gems are checked before the name; on failure the box offers BuyJewel.
        if (UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("GuildMakeJewel").Note) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildMakeDefeatGold"), gameObject, "BuyJewel", null);

            return;
        }

        // A true result means the name was refused, and IsContainViolate has already shown why.
        // Otherwise a confirmation box chains to SetIsAutoAccept.
        if (IsContainViolate(InputGuildName.value)) {

        } else {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildMakeSuccessTip"), InputGuildName.value), gameObject, "SetIsAutoAccept", null);
        }
        
    }

    void SetIsAutoAccept() {
        // Yes leads to SendGuildCreateWithAccept and No to SendGuildCreateWithNoAccept; both set
        // b_IsAuto before sending.
        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildAutomaticTips"), InputGuildName.value), gameObject, "SendGuildCreateWithAccept", InGameMessageTable.GetPropertyFromLanguage("Yes"),
            gameObject, "SendGuildCreateWithNoAccept", InGameMessageTable.GetPropertyFromLanguage("No"));
    }


    void SendGuildCreateWithAccept() {
        b_IsAuto = true;
        Send_Create_Guild();
    }

    void SendGuildCreateWithNoAccept() {
        b_IsAuto = false;
        Send_Create_Guild();
    }

    private void Send_Create_Guild() {
        // When the name is too long, the create panel and the typed name stay as they are.
        if (InputGuildName.value.Length > c_MaxGuildName) {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildMakeNameTip"));
            return;
        }

        CreateGuildObj.SetActive(false);
        CPacket packet = new CPacket();
        C2S_Create_Guild packetData = new C2S_Create_Guild();
        packetData.guildName = InputGuildName.value;
        packetData.isAuto = b_IsAuto;

        // The name is read into the packet before the input is cleared.
        InputGuildName.value = string.Empty;

        NativeDebug.LogError("guild name is : " + packetData.guildName);
        packet.AddBsonPacket(packetData, PacketType.Guild_Create);
        // The reply arrives in Recv_Create_Guild through the handler registered in Start.
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    private void Recv_Create_Guild(CPacket packet) {
        S2C_Create_Guild data = packet.GetBsonPacket<S2C_Create_Guild>();
        if (data != null) {//0成功 1名称重复 2账号等级不足 3硬币不足 4已有工会
            switch (data.result) {
                case 0:
                    // On success the new guild UID is stored in the login result, this screen
                    // closes, and full guild info is requested from the server.
                    ClientSocket.Instance._loginResult.guildID = data.guildUID;
                    Hide();
                    SociatyInfo.Instance.Send_Guild_Info();
                    NativeDebug.LogError("success");
                    break;
                case 1:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildMakeDefeatName"));
                    NativeDebug.LogError("same name");
                    break;
                case 2:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildMakeLevelTip"));
                    NativeDebug.LogError("limit level");
                    break;
                case 3:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildMakeDefeatGold"), gameObject, "BuyJewel", null);
                    NativeDebug.LogError("gold not enough");
                    break;
                case 4:
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildNoJoinTwo"));
                    NativeDebug.LogError("had exited guild");
                    break;
            }
        } else {
            NativeDebug.LogError("create guild error");
        }
    }

    public void OnCancelCreateGuild() {
        HideCreateUI();
    }

    #region "筛选敏感词"
    /// <summary>
    /// 判断是否包含敏感词
    /// </summary>
    public bool IsContainViolate(string text) {
        // Returns true when the name is refused, including an empty name. The lowercased text is
        // tested as a substring against ChatFilterTable (whose filter strings are lowercased too)
        // and against SlangFilter1Table (used as is), and as an exact match against
        // SlangFilter2Table. The original text then goes through the character check. Each refusal
        // shows its own message.
        if (text.Length > 0) {
            string cmpText = text.ToLower();
            string SlangFilter = string.Empty;
            for (int j = 0; j < ChatFilterTable.Instance.Table.Length; j++) {
                SlangFilter = ChatFilterTable.Instance.Table[j].FilterStr.ToLower();
                if (cmpText.Contains(SlangFilter)) {

                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SlangNickname"));
                    return true;
                }
            }

            for (int j = 0; j < SlangFilter1Table.Instance.Table.Length; j++) {
                SlangFilter = SlangFilter1Table.Instance.Table[j].FilterStr;
                if (cmpText.Contains(SlangFilter)) {

                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SlangNickname"));
                    return true;
                }
            }

            for (int j = 0; j < SlangFilter2Table.Instance.Table.Length; j++) {
                SlangFilter = SlangFilter2Table.Instance.Table[j].FilterStr;
                if (cmpText.Equals(SlangFilter)) {

                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SlangNickname"));
                    return true;
                }
            }

            if (!CheckVaildNick(text)) {

                MessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("kInvalidNickname"));
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// 输入是否正确.
    /// </summary>
    /// <returns><c>true</c>, if the nick is valid, <c>false</c> otherwise.</returns>
    /// <param name="nick">Nick.</param>
    bool CheckVaildNick(string nick) {
        // Every character must pass IsValidChar; an empty string passes.
        for (int i = 0; i < nick.Length; i++) {
            if (!IsValidChar(nick[i])) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 是否是合法字符.
    /// </summary>
    /// <returns><c>true</c>, if valid char was ised, <c>false</c> otherwise.</returns>
    /// <param name="chr">Chr.</param>
    bool IsValidChar(char chr) {
        // Accepted characters are ASCII letters, ASCII digits and whatever
        // MakeNicknameUI.IsChineseCh accepts; spaces, underscores and other punctuation are
        // refused, so "Guild_1" fails.
        if (MakeNicknameUI.IsChineseCh(chr.ToString())) {
            return true;
        }

        if (chr >= 'a' && chr <= 'z') {
            return true;
        }

        if (chr >= 'A' && chr <= 'Z') {
            return true;
        }

        if (chr >= '0' && chr <= '9') {
            return true;
        }

        return false;
    }
    #endregion

}
