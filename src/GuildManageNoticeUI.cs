/*
 * Manages the guild notice and push-message panel. Start registers the response handlers for both
 * packet types and hides the panel. Show copies the stored notice, push text and remaining time
 * from SociatyInfo into the labels and clears both inputs. A button click sends the matching input
 * text. On a result of 0 the handler copies that same input into SociatyInfo and clears it, so the
 * input must not change between sending and the reply.
 */
using UnityEngine;
using System;

public class GuildManageNoticeUI : GuildManageUIBase
{
	public UILabel[] StaticLabels = null;
	public UILabel NoticeLabel = null;
	public UILabel PushLabel = null;
	public UILabel TimeLabel = null;
	public UIInput NoticeInput = null;
	public UIInput PushInput = null;

	/// <summary>
	/// Returns the displayed label text, which Show and SetNoticeText set, not the text being
	/// typed.
	/// </summary>
	public string NoticeText { get { return NoticeLabel.text; } }

	private int m_RemainTime;				//剩余时间

	void Start()
	{
		m_State = GuildManageEnum.ManageGuildNotice;

		PacketManager.Instance.AddPacket(PacketType.Guild_Set_Notice, new EventHandler(Recv_Guild_Notice));
		PacketManager.Instance.AddPacket(PacketType.Guild_Set_Push, new EventHandler(Recv_Guild_Push));

		// Both inputs cap what the user can type at 35 characters.
		NoticeInput.characterLimit = 35;
		PushInput.characterLimit = 35;

		Hide();

		Localization();
	}
	/// <summary>
	/// StaticLabels needs at least five entries, matched to the keys below by position, or the loop
	/// throws; the last two labels get the same key.
	/// </summary>
	private void Localization()
	{
		//公会公告标题 , 内容公告：, 发送推送消息, 注：申请加入公会时将显示该内容，需设置成审核加入才生效
		string[] noticeArray = new string[] { "GuildNotice", "GuildContent", "GuildPushSend", "GuildRegister", "GuildRegister"};

        for (int i = 0; i < noticeArray.Length; i++)
        {
            StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(noticeArray[i]);
        }

        NoticeInput.defaultText = InGameMessageTable.GetPropertyFromLanguage("Guild_Broadcast");
        PushInput.defaultText = InGameMessageTable.GetPropertyFromLanguage("Guild_Announcement");
        
	}

    public override void Hide()
    {
		base.Hide();
    }

	public override void Show()
	{
		m_State = GuildManageEnum.ManageGuildNotice;
		base.Show();
		NoticeLabel.text = SociatyInfo.Instance.GuildNoticeInfo.notice;
		PushLabel.text = SociatyInfo.Instance.GuildNoticeInfo.push;
		// The remaining time is only used to format TimeLabel; nothing in this class counts it
		// down.
		m_RemainTime = SociatyInfo.Instance.GuildNoticeInfo.remaintime;

		PushInput.value = string.Empty;
		NoticeInput.value = string.Empty;

		TimeLabel.text = GameUtil.GetTimeString(m_RemainTime);
		TopInfoUI.Instance._label_TopInfoTitle.text = InGameMessageTable.GetPropertyFromLanguage("GuildNotice");
	}

	public void OnPushBtnClick()
	{
		Send_Guild_Push();
	}

	public void OnNoticeBtnClick()
	{
		Send_Guild_Notice();
	}

	public void SetNoticeText(string text)
	{
		NoticeLabel.text = text;
	}

	public void SetPushText(string text)
	{
		PushLabel.text = text;
	}

	private void Send_Guild_Notice()
	{
		// An empty notice is dropped before any packet is built.
		if (NoticeInput != null && NoticeInput.value.Length == 0) { return; }
		CPacket packet = new CPacket();
		C2S_Guild_Send_Notice c2sPacket = new C2S_Guild_Send_Notice();
		c2sPacket.message = NoticeInput.value;
		packet.AddBsonPacket(c2sPacket, PacketType.Guild_Set_Notice);
		ClientSocket.Instance.SendPacket(packet);
	}

	private void Recv_Guild_Notice(CPacket packet)
	{
		S2C_Guild_Send_Notice s2cPacket = packet.GetBsonPacket<S2C_Guild_Send_Notice>();
		switch (s2cPacket.result)
		{
			case 0:
				// The stored notice is taken from the input rather than from the reply, and then
				// the input is cleared.
				SociatyInfo.Instance.GuildNoticeInfo.notice = NoticeInput.value;
				NoticeInput.value = string.Empty;

				Debug.LogError("success");
				break;
			case 1:
				Debug.LogError("error");
				break;
		}
	}

	private void Send_Guild_Push()
	{
		if (String.IsNullOrEmpty(PushInput.value)) { return; }
		CPacket packet = new CPacket();
		C2S_Guild_Send_Push c2sPacket = new C2S_Guild_Send_Push();
		c2sPacket.message = PushInput.value;
		Debug.LogError("push text :" + c2sPacket.message);
		packet.AddBsonPacket(c2sPacket, PacketType.Guild_Set_Push);
		ClientSocket.Instance.SendPacket(packet);
	}

	private void Recv_Guild_Push(CPacket packet)
	{
		S2C_Guild_Send_Push s2cPacket = packet.GetBsonPacket<S2C_Guild_Send_Push>();
		switch (s2cPacket.result)
		{
			case 0:
				SociatyInfo.Instance.GuildNoticeInfo.push = PushInput.value;
				PushInput.value = string.Empty;
				// After a push succeeds, the timer label shows the configured cooldown: a Note of
				// 36000 times 0.01 gives 360, which is passed to GetTimeString.
				TimeLabel.text = GameUtil.GetTimeString((int)(Table<GlobalTableData>.GetProperty("GuildPushCoolTime").Note * 0.01f));
				NativeDebug.LogError("success");
				break;
			case 1:
				NativeDebug.LogError("error");
				break;
			// Result 2 shows the broadcast-cooling message box and leaves the stored push text and
			// input untouched.
			case 2:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildBroadcastCooling"));
				NativeDebug.LogError("time limit");
				break;
		}
	}
}
