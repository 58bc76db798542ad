/*
 * Hosts the guild management screen and switches between its sub-windows. One static instance is
 * kept, and sub-windows call back into ShowWindows when they are shown. Both the windows and their
 * check sprites are indexed by the integer value of GuildManageEnum. Button handlers check the
 * player's Job before opening the restricted windows.
 */
using UnityEngine;

public class GuildManageUI : MonoBehaviour
{
	public UILabel[] StaticLabels;
	public UILabel PeopleLabel = null;
	public UISprite[] CheckSprites = null;
	public GuildManageUIBase CurShowWindow = null;
	public GuildManageUIBase[] ManageWindows = null;
	private static GuildManageUI m_Instance;

	public static GuildManageUI Instance { get { return m_Instance; } }

	void Awake()
	{
		// Only the first instance to wake is stored; later ones still localize and hide
		// themselves.
		if (m_Instance == null)
		{
			m_Instance = this;
		}
		Localization();
		Hide();
	}

	private void Localization()
	{
		//公会管理，申请者名单， 加入条件, 邀请入会，公会公告 , 移除公会
		string[] manageArray = new string[] { "GuildManage", "GuildAccept", "GuildJoinCondition", "GuildInvite2", "GuildNotice", "GuildRemove" };

		for (int i = 0; i < manageArray.Length; i++)
		{
			StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(manageArray[i]);
		}
	}

	public void UpdatePeopleLabel()
	{
		if (PeopleLabel == null) { return; }
		PeopleLabel.text = string.Format("{0}/{1}", SociatyInfo.Instance.GuildInfo.Guild.GuidePeopleNum, SociatyInfo.Instance.GuildInfo.Guild.MaxCounts);
	}

	public void ShowWindows(GuildManageEnum state)
	{
		// The previous window is hidden and its check mark cleared only when the state changes, so
		// showing the same window again leaves it as it is.
		if (CurShowWindow != null && CurShowWindow.State != state)
		{
			CurShowWindow.Hide();
			CheckSprites[(int)CurShowWindow.State].gameObject.SetActive(false);
		}
		// ManageWindows and CheckSprites must line up with the enum values, because the state is
		// cast straight to an index.
		CurShowWindow = ManageWindows[(int)state];
		CurShowWindow.gameObject.SetActive(true);
		CheckSprites[(int)state].gameObject.SetActive(true);
	}

	public void Show()
	{
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildManage);

		gameObject.SetActive(true);
		SociatyInfo.Instance.Send_Open_Accept_UI();
		UpdatePeopleLabel();
	}

	public void Hide()
	{
		if (CurShowWindow != null)
		{
			CurShowWindow.Hide();
		}
		gameObject.SetActive(false);
	}

	public void OnManageAcceptBtnClick()
	{
		SociatyInfo.Instance.Send_Open_Accept_UI();
	}

	public void OnManageInviteBtnClick()
	{
		SociatyInfo.Instance.Send_Open_Invite_UI();
	}

	public void OnManageJoinConditionBtnClick()
	{
		// Job values above 2 are refused here; the notice and release handlers below accept only
		// Job 1.
		if (GuildUIWithJoin.Instance.OwnMember.Job > 2)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildManagenetError"));
			return;
		}
		ManageWindows[1].Show();
	}

	public void OnManageGuildNoticeBtnClick()
	{
		if (GuildUIWithJoin.Instance.OwnMember.Job != 1)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildManagenetError"));
			return;
		}
		SociatyInfo.Instance.Send_Guild_NoticeUI();
	}

	public void OnManageGuildReleaseBtnClick()
	{
		if (GuildUIWithJoin.Instance.OwnMember.Job != 1)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildManagenetError"));
			return;
		}
		ManageWindows[4].Show();
		NativeDebug.LogError("manage release click");
	}

	/// <summary>
	/// The notice window must sit at slot 3 and the invite window at slot 2; these casts throw if
	/// other types are there.
	/// </summary>
	public GuildManageNoticeUI GetNoticeWindow()
	{
		return (GuildManageNoticeUI)ManageWindows[3];
	}

	public GuildManageInviteUI GetInviteWindows()
	{
		return (GuildManageInviteUI)ManageWindows[2];
	}
}
