/*
 * Lists the guilds a player can apply to. The list arrives in batches of up to 50 and is drawn
 * with six pooled rows that a UIWrapContent recycles. Send_UI_Join_Guild requests a range of
 * ranks; Recv_UI_Join_Guild stores the batch, sets b_IsRecvRank and fills the rows. While the
 * player scrolls, the wrap callback runs a coroutine. Past either end of the loaded batch, it
 * requests the neighbouring batch, waits for b_IsRecvRank, and rebuilds the index bounds before
 * filling the row.
 */
using UnityEngine;
using System;
using System.Collections;

public class GuildUIApplyJoin : MonoBehaviour
{
	/// <summary>
	/// Count of pooled rows; GuildItemArray needs at least this many entries.
	/// </summary>
	private const int c_MaxGuildArrayCount = 6;
	public UILabel[] StaticLabels;
	public UIInput GuildNameInput = null;
	public UIScrollView MemberScrollView;
	public UIWrapContent WrapContent;
	public GuildUIItem[] GuildItemArray;

	private GuildMessage[] m_GuildMessages;
	private bool b_IsFristShow = false;
	private bool b_IsRecvRank = false;
	private bool b_IsRunIn = false;
	/// <summary>
	/// Page offset added to both ends of every request; next-page adds 50, while Hide and a search
	/// reset it to 0.
	/// </summary>
	private int m_GuildStartIndex = 1;
	/// <summary>
	/// Start and end of the loaded batch relative to the page offset; the scroll coroutine moves
	/// both in steps of 50.
	/// </summary>
	private int m_StartPos = 0;
	private Vector2 m_InitOffSet = Vector2.zero;
	private int m_EndPos = 49;

	void Start()
	{
		WrapContent.onInitializeItem = new UIWrapContent.OnInitializeItem(UpdateGuildItem);
		Localization();
	}

	private void Localization()
	{
		//公会搜索，下页公会
		string[] jaocmArray = new string[] { "GuildSearch", "NextPage" };

		for (int i = 0; i < jaocmArray.Length; i++)
		{
			StaticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(jaocmArray[i]);
		}

		GuildNameInput.value = string.Empty;
		GuildNameInput.defaultText = InGameMessageTable.GetPropertyFromLanguage("GuildMakeNameTip2"); //【ffaa00】搜搜名字带"" 的公会
	}

	public void OnNextPageButtonClick()
	{
		// Each press moves 50 guilds ahead; the send adds this offset to both ends of the window.
		m_GuildStartIndex += 50;
		Send_UI_Join_Guild();
	}

	public void OnSearchButtonClick()
	{
		if (string.IsNullOrEmpty(GuildNameInput.value)) { return; }
		Send_UI_Join_Search_Guild();
	}

	public void Show()
	{
		TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGuildList);

		gameObject.SetActive(true);
		GuildNameInput.value = string.Empty;
	}

	/// <summary>
	/// The wrap content is turned off while the panel is moved back to m_InitOffSet and its rows
	/// are re-laid out, then turned on again.
	/// </summary>
	private void ResetView()
	{
		WrapContent.enabled = false;
		MemberScrollView.transform.localPosition = m_InitOffSet;
		if (MemberScrollView.panel != null)
		{
			MemberScrollView.panel.clipOffset = m_InitOffSet;
			NativeDebug.LogError("yes panel");
		}
		WrapContent.ResetChildPositions();
		WrapContent.enabled = true;
	}

	public void Hide()
	{
		MemberScrollView.DisableSpring();
		ResetView();
		GuildNameInput.value = string.Empty;
		gameObject.SetActive(false);
		m_GuildStartIndex = 0;
	}

	public void Send_UI_Join_Guild()
	{
		PacketManager.Instance.AddPacket(PacketType.Guild_Open_Join, new EventHandler(Recv_UI_Join_Guild));
		CPacket packet = new CPacket();
		C2S_UI_Join_Guild c2sPacket = new C2S_UI_Join_Guild();
		c2sPacket.isSearch = false;
		// The first request covers 1+0 to 1+49, ranks 1 to 50; after one next-page press it covers
		// 51 to 100.
		c2sPacket.startPos = m_GuildStartIndex + m_StartPos;
		c2sPacket.endPos = m_GuildStartIndex + m_EndPos;
		packet.AddBsonPacket(c2sPacket, PacketType.Guild_Open_Join);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	private void Send_UI_Join_Search_Guild()
	{
		PacketManager.Instance.AddPacket(PacketType.Guild_Open_Join, new EventHandler(Recv_UI_Join_Guild));
		CPacket packet = new CPacket();
		C2S_UI_Join_Guild c2sPacket = new C2S_UI_Join_Guild();
		c2sPacket.isSearch = true;
		c2sPacket.searchName = GuildNameInput.value;
		packet.AddBsonPacket(c2sPacket, PacketType.Guild_Open_Join);
		ResetView();
		ClientSocket.Instance.SendPacketWaitRequest(packet);
		m_GuildStartIndex = 0;
	}

	private void Recv_UI_Join_Guild(CPacket packet)
	{
		S2C_UI_Join_Guild s2cPacket = packet.GetBsonPacket<S2C_UI_Join_Guild>();
		if (s2cPacket == null)
		{
			NativeDebug.LogError("Join UI packet is null");
			return;
		}

		// An empty result still falls through, so AddMemberItem hides the scroll view; only a
		// non-empty result hides the no-guild panel and shows this one.
		if (s2cPacket.guilds.Length == 0)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuildJoinDefeatSearch"));
		}
		else
		{
			GuildUIWithoutJoin.Instance.WithoutJoinObj.SetActive(false);

			Show();
		}

		m_GuildMessages = s2cPacket.guilds;
		// Setting this flag releases any scroll coroutine that is waiting for a batch.
		b_IsRecvRank = true;
		AddMemberItem(m_GuildMessages);
		MemberScrollView.restrictWithinPanel = true;
	}

	private void AddMemberItem(GuildMessage[] members)
	{
		int i = 0;
		if (members != null)
		{
			if (members.Length == 0)
			{
				MemberScrollView.gameObject.SetActive(false);
				return;
			}

			MemberScrollView.gameObject.SetActive(true);
			WrapContent.enabled = true;
			for (; i < c_MaxGuildArrayCount && i < members.Length; i++)
			{
				GuildItemArray[i].SetItem(members[i],false);
				GuildItemArray[i].gameObject.SetActive(true);
			}

			// Six or fewer guilds fit in the pooled rows, so recycling is turned off.
			if (members.Length <= c_MaxGuildArrayCount)
			{
				WrapContent.enabled = false;
			}

			// A full batch of 50 gets one extra row (minIndex -50 rather than -49); scrolling onto
			// that row triggers loading the next batch.
			if (members.Length == 50)
			{
				WrapContent.minIndex = -members.Length;
			}
			else
			{
				WrapContent.minIndex = -(members.Length - 1);
			}
		}
		else
		{
			WrapContent.enabled = false;
		}

		for (; i < c_MaxGuildArrayCount; i++)
		{
			GuildItemArray[i].gameObject.SetActive(false);
		}

		// The panel's clip offset at the first fill becomes the position that ResetView returns
		// to.
		if (!b_IsFristShow)
		{
			b_IsFristShow = true;
			m_InitOffSet = MemberScrollView.panel.clipOffset;
		}
	}

	public void UpdateGuildItem(GameObject temp, int index, int realindex)
	{
		StartCoroutine(UpdateInviteGuildItem(temp, index, realindex));
	}

	public IEnumerator UpdateInviteGuildItem(GameObject temp, int index, int realindex)
	{
		realindex = Mathf.Abs(realindex);
		if (m_GuildMessages == null)
		{
			NativeDebug.LogError("the Guild_Pvp_Room_Info is error");
			yield break;
		}
		b_IsRunIn = false;
		// Forward case: a full batch and a row past its last entry. With m_StartPos 0, realindex
		// 50 exceeds 49, so the batch at m_StartPos 50 is requested, and scrolling stays frozen
		// until the reply arrives.
		if (m_GuildMessages.Length == 50 && (realindex > m_StartPos + m_GuildMessages.Length - 1))//for search
		{
			NativeDebug.LogError("end  and index :" + realindex);
			m_StartPos += 50;
			m_EndPos = m_StartPos + 49;
			b_IsRecvRank = false;
			Send_UI_Join_Guild();
			MemberScrollView.enabled = false;
			WrapContent.enabled = false;
			while (!b_IsRecvRank)
			{
				yield return new WaitForEndOfFrame();
			}
			MemberScrollView.enabled = true;
			WrapContent.enabled = true;
			// Bounds are rebuilt around the new batch. A full batch gives minIndex -100 and
			// maxIndex -50. A batch of 4 gives minIndex -53 and maxIndex -49, plus 2 padding rows,
			// so -47.
			if (m_GuildMessages.Length == 50)
			{
				WrapContent.minIndex = -(m_StartPos + m_GuildMessages.Length);
				WrapContent.maxIndex = WrapContent.minIndex + 50;
			}
			else
			{
				WrapContent.minIndex = -(m_StartPos + m_GuildMessages.Length - 1);
				WrapContent.maxIndex = WrapContent.minIndex + m_GuildMessages.Length;
				if (m_GuildMessages.Length <= c_MaxGuildArrayCount)
				{
					WrapContent.maxIndex += c_MaxGuildArrayCount - m_GuildMessages.Length;
				}
			}
			if (WrapContent.maxIndex >= 0)
			{
				WrapContent.maxIndex = 0;
			}
			// The flag stops the backward case below from firing in the same call.
			b_IsRunIn = true;
		}
		// Backward case: the row at the top of the loaded range, above offset 0. From m_StartPos
		// 50 with a full batch, the batch at 0 is loaded, giving minIndex -50 and maxIndex 0.
		if (m_GuildMessages.Length <= 50 && realindex == -WrapContent.maxIndex && !b_IsRunIn && realindex > 0)// for search
		{
			NativeDebug.LogError("begin  and index :" + realindex);
			m_StartPos -= 50;
			if (m_StartPos < 0)
			{
				m_StartPos = 0;
			}
			m_EndPos = m_StartPos + 49;
			b_IsRecvRank = false;
			Send_UI_Join_Guild();
			MemberScrollView.enabled = false;
			WrapContent.enabled = false;
			while (!b_IsRecvRank)
			{
				yield return new WaitForEndOfFrame();
			}
			MemberScrollView.enabled = true;
			WrapContent.enabled = true;
			if (m_GuildMessages.Length == 50)
			{
				WrapContent.minIndex = -(m_StartPos + m_GuildMessages.Length);
			}
			else
			{
				WrapContent.minIndex = -(m_StartPos + m_GuildMessages.Length - 1);
			}
			WrapContent.maxIndex = WrapContent.minIndex + 50;
			// maxIndex is clamped to 0, the first row.
			if (WrapContent.maxIndex >= 0)
			{
				WrapContent.maxIndex = 0;
			}
		}
		// Only pooled rows are filled. The batch position is realindex minus m_StartPos, so
		// realindex 53 with m_StartPos 50 reads entry 3. An index outside the batch hides the row
		// instead of throwing.
		if (temp != null && index < c_MaxGuildArrayCount)
		{
			try
			{
				GuildItemArray[index].SetItem(m_GuildMessages[realindex - m_StartPos],false);
				GuildItemArray[index].gameObject.SetActive(true);
			}
			catch
			{
				GuildItemArray[index].gameObject.SetActive(false);
				NativeDebug.LogError("index :" + index + "  realindex  :" + realindex);
			}
		}
	}
}
