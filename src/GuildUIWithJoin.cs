/*
 * Runs the main guild screen for a member. It fills the guild header and a recycled five-row
 * member list from SociatyInfo's guild data, opens a tooltip for a tapped member, and routes the
 * screen's buttons to appointment, expel and the guild sub-features. Show sets the top bar and
 * calls UpdateGuildUI, which fills the header and first rows. UIWrapContent then calls
 * UpdateInviteGuildItem to refill rows as the list scrolls. The member stored by ShowToolTip is
 * the one the appointment and expel actions act on, and HideToolTip clears it.
 */
using UnityEngine;
using LitJson;

public class GuildUIWithJoin : MonoBehaviour
{
    /// <summary>
    /// Number of pooled member rows; MemberArray must hold at least this many.
    /// </summary>
    private const int c_MaxGuildMemberItem = 5;

    static GuildUIWithJoin m_Instance = null;

    static public GuildUIWithJoin Instance
    {
        get
        {
            return m_Instance;
        }
    }

    public UILabel[] StaticLabels;
    public UILabel GuildName;
    public UILabel GuildGrade;
    public UILabel GuildPeoples;
    public UILabel GuildRankLevel;
    public UILabel GuildAppointLabel;

    public UISprite GuildGradeSprite;

    public UIScrollView MemberScrollView;

    public UIWrapContent WrapContent;

    public GameObject GuildToolTip;
    public GameObject GuildJoinObj;
    public GameObject SetPositionObj;

    public GuildUISetPosition SetPosition;
    public GuildUIMemberItem[] MemberArray;
    public GuildUIMemberItem OwnMember;

    public bool IsInGuildMode = false;

    private GuildUIMemberItem m_CurSelectMember;



    private Vector2 m_InitVect = Vector2.zero;
    private Vector3 m_InitPos = Vector3.zero;


    void Start()
    {
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        Localization();
        // Set once, so the wrap content calls UpdateInviteGuildItem for each row it recycles.
        WrapContent.onInitializeItem = UpdateInviteGuildItem;

        // The scroll view's starting position is saved so HideJoinObj can put the list back where
        // it began.
        m_InitPos = MemberScrollView.transform.localPosition;
        Hide();
    }

    void Localization()
    {
        string[] lables = new string[] 
		{
			"GuildExperience",
			"GuildSurplusContribute",
			"GuildAdministration",
			"GuildRanking",
			"GuildShop",
			"GuildRaid",
			"GuildWar",
			"GuildTrain1",
		};

        for (int i = 0; i < lables.Length; i++)
        {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(lables[i]);
        }
    }

    public void Hide()
    {
        MemberScrollView.DisableSpring();
        gameObject.SetActive(false);
        HideToolTip();
    }

    public void HideJoinObj()
    {
        MemberScrollView.DisableSpring();
        // Resets spring, bounds, position and clip offset, so the next ShowJoinObj starts from the
        // saved scroll state.
        MemberScrollView.RestrictWithinBounds(true);
        GuildJoinObj.SetActive(false);
        MemberScrollView.gameObject.SetActive(false);
        MemberScrollView.transform.localPosition = m_InitPos;
        MemberScrollView.panel.clipOffset = m_InitVect;
    }

    public void ShowJoinObj()
    {
        GuildJoinObj.SetActive(true);

        // The clip offset is captured on the first show, while the field still holds its zero
        // default, so later scrolling does not overwrite the saved value.
        if (m_InitVect == Vector2.zero)
        {
            m_InitVect = MemberScrollView.panel.clipOffset;
        }

        WrapContent.ResetChildPositions();
    }

    public void Show()
    {
        IsInGuildMode = true;

        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildUI);
        TopInfoUI.Instance.ObjGuildCoin.SetActive(true);
        TopInfoUI.Instance._friendshipGameObject.SetActive(false);

        gameObject.SetActive(true);
        UpdateGuildUI();
    }

    public void SetGuildInfo(S2C_Guild_Info tempjoin)
    {
        if (tempjoin == null)
        {
            Debug.LogError("with join packet return null ;");
            return;
        }

        GuildName.text = tempjoin.Guild.Name;
        GuildGrade.text = string.Format("Lv.{0}", tempjoin.Guild.Level);
        GuildPeoples.text = string.Format("{0}/{1}", tempjoin.Guild.GuidePeopleNum, tempjoin.Guild.MaxCounts);


        // The level row is looked up from the stored SociatyInfo data, not from tempjoin. If there
        // is no row, the method returns before the icon, own-member row and rank label are set.
        GuildLevelTableData levelData = GuildLevelTable.GetPropertyFromLevel(SociatyInfo.Instance.GuildInfo.Guild.Level);
        if (levelData == null)
        {
            return;
        }
        GuildAppointLabel.text = string.Format("{0}/{1}", SociatyInfo.Instance.GuildInfo.Guild.Exp, levelData.LevelUpEXP);
        GuildGradeSprite.spriteName = GuildLevelTable.GetPropertyFromLevel(tempjoin.Guild.Level).Icon;
        InitData(tempjoin.GuildMembers);
        // Reads the own-member row that InitData has just filled.
        GuildRankLevel.text = Instance.OwnMember.Message.AppointPoint.ToString();
    }

    public void UpdateGuildUI()
    {
        SetGuildInfo(SociatyInfo.Instance.GuildInfo);
        AddMemberItem(SociatyInfo.Instance.GuildInfo.GuildMembers);
        ShowJoinObj();

        TopInfoUI.Instance.UpdateGuildCoin();
    }

    public void RefreshAllSlot()
    {
        for (int i = 0; i < MemberArray.Length; i++)
        {
            MemberArray[i].RefreshSlot();
        }
    }

    void AddMemberItem(GuildMemberMessage[] members)
    {
        int itemNum = 0;

        if (members != null)
        {
            // An empty array hides the list and returns early, so the pooled rows keep their
            // previous active state.
            if (members.Length == 0)
            {
                MemberScrollView.gameObject.SetActive(false);
                return;
            }
            else
            {
                MemberScrollView.gameObject.SetActive(true);
                WrapContent.enabled = true;
            }

            // Up to five rows are filled directly. For example, 3 members fill rows 0 to 2 and the
            // loop below hides rows 3 and 4, while 8 members fill all five rows and leave the rest
            // to the wrap content.
            while (itemNum < c_MaxGuildMemberItem && itemNum < members.Length)
            {
                MemberArray[itemNum].SetItem(members[itemNum]);
                MemberArray[itemNum].gameObject.SetActive(true);
                itemNum++;
            }

            // With five or fewer members there is nothing to recycle, so wrapping is switched off.
            if (members.Length <= c_MaxGuildMemberItem)
            {
                WrapContent.enabled = false;
            }

            // Real indices run downward from 0, so the lowest index is minus (count - 1); for
            // example, 8 members give -7.
            WrapContent.minIndex = -(members.Length - 1);
        }
        else
        {
            WrapContent.enabled = false;
        }

        while (itemNum < c_MaxGuildMemberItem)
        {
            MemberArray[itemNum].gameObject.SetActive(false);
            itemNum++;
        }
    }

    public void InitData(GuildMemberMessage[] temp)
    {
        // The local player's row is found by comparing user IDs with the login result. If no ID
        // matches, OwnMember keeps its earlier data.
        for (int i = 0; i < temp.Length; i++)
        {
            if (temp[i].UserID.Equals(ClientSocket.Instance._loginResult.userID))
            {
                OwnMember.SetItem(temp[i]);
            }
        }
    }

    public void UpdateInviteGuildItem(GameObject temp, int index, int realindex)
    {
        // The wrap content passes zero or negative real indices here, so the absolute value is the
        // member index.
        realindex = Mathf.Abs(realindex);

        if (SociatyInfo.Instance.GuildInfo == null)
        {
            NativeDebug.LogError("the sociaty ui with join is error");
            return;
        }
        // Past the last member, the lower bound is set to minus the count and the row is left
        // unchanged. For example, with 8 members a real index of 8 sets minIndex to -8.
        if (realindex >= SociatyInfo.Instance.GuildInfo.GuildMembers.Length)
        {
            WrapContent.minIndex = -SociatyInfo.Instance.GuildInfo.GuildMembers.Length;
            return;
        }

        // index is the row's slot in MemberArray, and only the five pooled rows are filled. An
        // exception from SetItem is logged with both indices and does not stop the scroll.
        if (temp != null && index < 5)
        {
            try
            {
                MemberArray[index].SetItem(SociatyInfo.Instance.GuildInfo.GuildMembers[realindex]);
            }
            catch
            {
                NativeDebug.LogError("index :" + index + "  realindex  :" + realindex);
            }
        }
    }

    public void OnSetPositionBtnClick()
    {
        ShowSetPosition(m_CurSelectMember.Message);
        HideToolTip();
    }

    public void OnExitNickBtnClick()
    {
        string content = string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildExpel"), m_CurSelectMember.Message.Name);
        // The message box receives this GameObject and the method name Send_Guild_Exit_Nick as a
        // string for its confirm action, so that method must keep its name.
        MessageBoxUI.Instance.PushMessageBox(content, gameObject, "Send_Guild_Exit_Nick", null);
    }

    void ShowSetPosition(GuildMemberMessage member)
    {
        SetPosition.InitData(member);
        SetPosition.Show();
    }

    public void ShowToolTip(GuildUIMemberItem member)
    {
        m_CurSelectMember = member;
        GuildToolTip.gameObject.SetActive(true);
        // Places the tooltip 100 units above the row, subtracting the clip offset so it follows
        // the row after scrolling. For example, a row at y -200 with a clip offset of -150 gives y
        // 50.
        GuildToolTip.transform.localPosition = new Vector3(0, member.transform.localPosition.y - MemberScrollView.panel.clipOffset.y + 100f, 0);
        NativeDebug.LogError("show tool tip");
    }

    public void HideToolTip()
    {
        m_CurSelectMember = null;
        GuildToolTip.gameObject.SetActive(false);
    }

    public void OnClickGuildManageButton()
    {
        // Any job value above vice-president is refused, so only the president and vice-president
        // values, or lower ones, open management.
        if (Instance.OwnMember.Job > (int)GUILDMEMBER.VICEPRESIDENT)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildManagenet"));

            return;
        }
        HideJoinObj();
        GuildManageUI.Instance.Show();
    }

    public void OnClickGuildRankButton()
    {
        if (!SociatyInfo.Instance.IsInGuild)
        {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));

            return;
        }
        HideJoinObj();

        GuildUIRank.Instance.Send_Guild_Rank();

        WarInfoUI.Instance.Send_C2S_War_Info();
    }

    public void OnClickHeroHelpButton()
    {

    }

    public void OnClikcGuildTrialButton()
    {
        if (!SociatyInfo.Instance.IsInGuild)
        {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));

            return;
        }
        HideJoinObj();
        GuildTrialInfo.Instance.Send_C2S_Guild_Trial_Info();
    }

    public void OnClickGuildAltarButton()
    {
        if (!SociatyInfo.Instance.IsInGuild)
        {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));

            return;
        }
        HideJoinObj();
        SociatyInfo.Instance.Send_Guild_Atlar_Info();        
    }

    public void OnClickGuildProductButton()
    {
    }

    public void OnClickGuildQuestButton()
    {
        if (!SociatyInfo.Instance.IsInGuild)
        {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));

            return;
        }


        // The guild level must reach the GlobalTableData threshold. The join panel is hidden only
        // after the request goes out.
        if (SociatyInfo.Instance.GuildInfo.Guild.Level >= Table<GlobalTableData>.GetProperty("GuildTranscriptLevelLimit").Note)
        {
            GuildQuestBattleInfo.Instance.Send_Guild_Quest_Battle_Info();
        }
        else
        {
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildTranscriptLevelLimit"));
            return;
         
        }
        
            HideJoinObj();
        
        
    }

    public void OnClickGuildPvpButton()
    {
        if (!SociatyInfo.Instance.IsInGuild)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildExpelError"));
            return;
        }
        // A guild below the GlobalTableData level gets an error, and the screen stays as it is.
        if (SociatyInfo.Instance.GuildInfo.Guild.Level < Table<GlobalTableData>.GetProperty("NewGuildBattle_Lev").Note)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBattleLevError"));
            return;
        }
        // Outside the PvP window, a message built from GlobalTableData values is shown and the
        // join panel stays open.
        if (!GuildPVPInfo.Instance.IsShowPVPUI)
        {
            string[] strs = Table<GlobalTableData>.GetProperty("NewGuildBattle_Begin").StringNote.Split('|');
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GuildBattleError_OutTime"),
                Table<GlobalTableData>.GetProperty("GuildBattle_Begin").Note.ToString().Replace("0", "7"), strs[0], strs[1]));

            return;
        }
        HideJoinObj();
        GuildWar.Instance.Show();
    }

    void Send_Guild_Exit_Nick()
    {
        CPacket send = new CPacket();
        C2S_Guild_Exit_Nick cs = new C2S_Guild_Exit_Nick();
        // Uses the member picked in ShowToolTip, then hides the tooltip, which also clears that
        // selection.
        cs.aimUID = m_CurSelectMember.Message.UserID;
        send.AddBsonPacket(cs, PacketType.Guild_Exit_Nick);
        ClientSocket.Instance.SendPacketWaitRequest(send);
        HideToolTip();
    }

	/// <summary>
	/// Refreshes only the header and own-member data, without touching the member list.
	/// </summary>
	internal void GuildOwnMemberUI ()
	{
		SetGuildInfo(SociatyInfo.Instance.GuildInfo);
	}
}
