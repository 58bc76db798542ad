/*
 * Drives the guild dissolve panel. The release button asks for confirmation, and the confirmation
 * sends the dissolve request. The response handler then either tears down the management UI or
 * reports the failure.
 */
using UnityEngine;
using System;

public class GuildManageReleaseUI : GuildManageUIBase
{
	public UILabel[] StaticLabels;

	void Start()
	{
		Hide();

		m_State = GuildManageEnum.ManageGuildRelease;

		PacketManager.Instance.AddPacket(PacketType.Guild_Set_Dissolve, new EventHandler(Recv_Disslove_Guild));

		Localization();
	}

	private void Localization()
	{
		// StaticLabels needs at least three entries, matched to these keys by position.
		string[] releaseArray = new string[] { "GuildDismiss", "GuildDismiss1", "_staticButtonLabel_Ok" };

		for (int i = 0; i < releaseArray.Length; i++)
		{
			StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(releaseArray[i]);
		}
	}
	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		m_State = GuildManageEnum.ManageGuildRelease;
		base.Show();
	}

	private void Send_Disslove_Guild()
	{
		CPacket packet = new CPacket();
		C2S_Guild_Dissolve c2sPacket = new C2S_Guild_Dissolve();
		packet.AddBsonPacket(c2sPacket, PacketType.Guild_Set_Dissolve);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	private void Recv_Disslove_Guild(CPacket packet)
	{
		S2C_Guild_Dissolve s2cPacket = packet.GetBsonPacket<S2C_Guild_Dissolve>();
		switch (s2cPacket.result)
		{
			case 0:
				// On success the stored guild ID becomes "-1", the management UI is hidden, and
				// the no-guild guild UI is requested.
				ClientSocket.Instance._loginResult.guildID = "-1"; //to refresh the main UI guild icon.
				GuildManageUI.Instance.Hide();
				SociatyInfo.Instance.Send_GuildUI_Without_Join();

				break;
			case 1:
				NativeDebug.LogError("result error :1");
				break;
			case 2:
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildDismiss3"));
				break;
		}
	}

	public void OnReleaseBtnClick()
	{
		// Nothing is sent here; the message box is given this gameObject and the method name
		// Send_Disslove_Guild to call when the player confirms.
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildDismiss2"), gameObject, "Send_Disslove_Guild",null);
		NativeDebug.LogError("release btn click");
	}
}
