/*
 * Runs the in-game chat: a public channel, a guild tab, private conversations with up to eight
 * recent partners, and a short pop-up strip that echoes new lines over other screens. Start
 * registers the packet handlers, builds 30 recycled slots each for public and guild lines, and
 * sends the first channel join. The Recv_ handlers filter out shielded senders and hand text or
 * announcement packets to AddChatMessage. AddChatMessage moves the oldest slot to the front, fills
 * it by type, rebuilds the pop-up labels, trims them to fit and queues announcements as rolling
 * subtitles. Outgoing public and guild text must pass the submit handlers' gap, repeat and rate
 * limits, the word filter and the length cap before a Send_ method writes the packet. Several
 * fields carry state between these steps: the last received packets, pvpGradeData, _isJoinChannel
 * and the static chatList of partners.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Text.RegularExpressions;
using UnityEngine;

public class ChattingUI : MonoBehaviour
{
	/// <summary>
	/// Recent private-chat partners, newest last, capped at eight by SetPrivateChatLabel and
	/// InsertChatList. The list is static, so every ChattingUI shares it and it outlives a
	/// destroyed instance; SetPopupList turns it into the partner drop-down.
	/// </summary>
	private static List<PrivateChatUserInfo> chatList = new List<PrivateChatUserInfo>();

	/// <summary>
	/// Equals the literal 30 that CreateChatSlot, Show and AddChatMessage use to size, walk and
	/// rotate each slot list, so the two must change together.
	/// </summary>
	public const int MaxChatMsgLine = 30;

	/// <summary>
	/// Equals the literal 8 that SetPrivateChatLabel uses to cap chatList.
	/// </summary>
	public const int MaxChatList = 8;

	/// <summary>
	/// Set by Show(ShowType) and returned to kUnKnown by Hide.
	/// </summary>
	public ChattingUI.ShowType GetShowState
	{
		get
		{
			return this._showState;
		}
	}

	public bool IsShow
	{
		get
		{
			return this._isShow;
		}
	}

	/// <summary>
	/// Keeps a single live instance: a second copy destroys its own GameObject before it touches
	/// any state. The guild tab button is looked up by scene name, so a scene with no GameObject
	/// named "guildchannel" throws here.
	/// </summary>
	private void Awake()
	{
		if (ChattingUI.Instance)
		{
			Object.Destroy(base.gameObject);
			return;
		}
		ChattingUI.Instance = this;
		this._showState = ChattingUI.ShowType.kUnKnown;
		this._isWarningChat = false;
		// Lets the first OnShowPrivateChat call leave the tab masks as they are.
		this.isFirstPrivateRecv = true;
		this.m_GuildTab = GameObject.Find("guildchannel").GetComponent<UIButton>();
	}

	/// <summary>
	/// The order matters. The slot lists must exist before any handler can reach AddChatMessage,
	/// and the handlers are registered before FirstChannelJoin sends its request, so the channel
	/// reply is handled.
	/// </summary>
	private void Start()
	{
		this.CreateChatSlot();
		// Hide closes both windows. With _showState still kUnKnown from Awake, it leaves TopInfoUI
		// alone.
		this.Hide();
		PacketManager.Instance.AddPacket(PacketType.Chat_Channel, new EventHandler(this.Recv_S2C_Chat_Channel));
		PacketManager.Instance.AddPacket(PacketType.Chat_Recv, new EventHandler(this.Recv_S2C_Chat_Recv));
		PacketManager.Instance.AddPacket(PacketType.Chat_Notice, new EventHandler(this.Recv_S2C_Chat_Notice));
		PacketManager.Instance.AddPacket(PacketType.Guild_Chat_Recv, new EventHandler(this.Recv_S2C_Guild_Chat_Recv));
		PacketManager.Instance.AddPacket(PacketType.Chat_Shield_Add, new EventHandler(this.Recv_S2C_Chat_Shield_Add));
		PacketManager.Instance.AddPacket(PacketType.Chat_Private_Send, new EventHandler(this.Recv_S2C_Chat_Private_Send));
		PacketManager.Instance.AddPacket(PacketType.Chat_Private_Recv, new EventHandler(this.Recv_S2C_Chat_Private_Recv));
		ChattingUI.Instance.FirstChannelJoin();
		// Localization also sets bFirstValueChange, so the first change event from the partner
		// drop-down is ignored.
		this.Localization();
		this.LoadGlobalValue();
		// Every chat input takes MaxChatSize as its character limit. The submit handlers cut text
		// to the same value, or to 35 when the row is missing.
		for (int i = 0; i < this.chatInputs.Length; i++)
		{
			this.chatInputs[i].characterLimit = Table<GlobalTableData>.GetProperty("MaxChatSize").Note;
		}
		// The guild message viewport renders through the same UI camera as this panel's UIStretch.
		this.GuildMessageDragCamera.GetComponent<UIViewport>().sourceCamera = base.GetComponent<UIStretch>().uiCamera;
	}

	/// <summary>
	/// Fills the static labels from the language table. StaticsGuildLabels needs at least five
	/// entries, one per key below, and two of them get the "GuildChat" text.
	/// </summary>
	private void Localization()
	{
		this._txtChangeChannel.text = InGameMessageTable.GetPropertyFromLanguage("_txtChatChangeChannel");
		this._txtChatInput.text = InGameMessageTable.GetPropertyFromLanguage("_txtChatInput");
		this._NormalChatLabel.text = InGameMessageTable.GetPropertyFromLanguage("Chat_Normal");
		this._PrivateChatLabel.text = InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Title");
		this._GuildChatLabel.text = InGameMessageTable.GetPropertyFromLanguage("Chat_Guild");
		this._ChatChooseLabel.text = InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Tips");
		this.privateFriendLabel.text = InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Firend");
		string[] guildLabelKeys = new string[]
		{
			"GuildNote",
			"GuildLog",
			"GuildChat",
			"GuildCommonChat",
			"GuildChat"
		};
		for (int i = 0; i < guildLabelKeys.Length; i++)
		{
			this.StaticsGuildLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(guildLabelKeys[i]);
		}
		this.GuildChatInput.defaultText = InGameMessageTable.GetPropertyFromLanguage("_txtChatInput");
		this.bFirstValueChange = true;
	}

	/// <summary>
	/// Reads the chat limits from the global table and replaces any value of zero or less with a
	/// default: a 10-second window, 5 sends, 3 identical texts, a 300-second block and a 1-second
	/// minimum gap. The submit handlers call this again if _chatInterval is still zero or less,
	/// which can only be true before it has run.
	/// </summary>
	private void LoadGlobalValue()
	{
		this._chatRestrictionInputTimeRange = Table<GlobalTableData>.GetProperty("ChatRestrictionInputTimeRange").Note;
		this._chatRestrictionInputCount = Table<GlobalTableData>.GetProperty("ChatRestrictionInputCount").Note;
		this._chatRestrictionSameCount = Table<GlobalTableData>.GetProperty("ChatRestrictionSameTextInputCount").Note;
		this._chatRestrictionTime = Table<GlobalTableData>.GetProperty("ChatRestrictionTime").Note;
		this._chatInterval = Table<GlobalTableData>.GetProperty("ChatInterval").Note;
		if (this._chatRestrictionInputTimeRange <= 0)
		{
			this._chatRestrictionInputTimeRange = 10;
		}
		if (this._chatRestrictionInputCount <= 0)
		{
			this._chatRestrictionInputCount = 5;
		}
		if (this._chatRestrictionSameCount <= 0)
		{
			this._chatRestrictionSameCount = 3;
		}
		if (this._chatRestrictionTime <= 0)
		{
			this._chatRestrictionTime = 300;
		}
		if (this._chatInterval <= 0f)
		{
			this._chatInterval = 1f;
		}
	}

	/// <summary>
	/// Opens the full window (_chatWindows[0]) and closes the pop-up strip (_chatWindows[1]). Each
	/// call also asks the server for the shield list and the channel notice again, so both are
	/// refreshed whenever the window opens.
	/// </summary>
	public void Show()
	{
		UserInfo.Instance.Send_C2S_ShieldList();
		this.BtnViewport.transform.localPosition = new Vector3(3f, 205f, 0f);
		this._isShow = true;
		this.SetPopupList();
		this._chatWindows[0].SetActive(true);
		this._chatWindows[1].SetActive(false);
		// Only the tab that is showing is laid out again. The others are laid out when
		// ShowGuildChat, ShowPrivateChat or ShowNormalChat opens them.
		if (this.b_IsGuildShow)
		{
			for (int i = 0; i < 30; i++)
			{
				this.m_GuildChatMsgSlotList[i]._MsgTable.Reposition();
			}
		}
		else if (this.b_IsPrivateShow)
		{
			for (int j = 0; j < this._privateChatRoot.Count; j++)
			{
				this._privateChatRoot[j].Reposition();
			}
		}
		else
		{
			for (int k = 0; k < 30; k++)
			{
				this._chatMsgSlotList[k]._MsgTable.Reposition();
			}
		}
		this.SlotReposition();
		this.Send_C2S_Chat_Notice();
		// When the login result's guildID is "-1", the guild tab's collider is turned off so the
		// tab cannot be clicked. OnClickGuildMask reads the same collider flag before it switches
		// the toggle.
		if (ClientSocket.Instance._loginResult.guildID.Equals("-1"))
		{
			this.m_GuildTab.collider.enabled = false;
		}
		else
		{
			this.m_GuildTab.collider.enabled = true;
		}
	}

	/// <summary>
	/// A kUnKnown argument keeps the earlier show state. kTopInfo hides the top info bar while chat
	/// is open, and Hide brings it back.
	/// </summary>
	public void Show(ChattingUI.ShowType showType)
	{
		if (showType != ChattingUI.ShowType.kUnKnown)
		{
			this._showState = showType;
			if (showType == ChattingUI.ShowType.kTopInfo && TopInfoUI.Instance != null)
			{
				TopInfoUI.Instance.Hide();
			}
		}
		this.Show();
	}

	/// <summary>
	/// Besides closing the window, it restores input the chat covered: the movement joystick when
	/// the joystick option is on, and the draw screen's two drag cameras when that screen is
	/// active.
	/// </summary>
	public void OnClickExit()
	{
		this.Hide();
		if (GameOptionsUI.Instance.IsJoystick && AdvQuestUI.Instance != null)
		{
			AdvQuestUI.Instance._heromovejoystick.gameObject.SetActive(true);
		}
		if (JapanDrawUI.Instance != null && JapanDrawUI.Instance.gameObject.activeInHierarchy)
		{
			JapanDrawUI.Instance._draggableCamera.gameObject.SetActive(true);
			JapanDrawUI.Instance._box_draggableCamera.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Closes both windows, the pop-up strip included. During a guild-quest battle the show state
	/// is left untouched, so a later Hide outside that battle can still restore TopInfoUI.
	/// </summary>
	public void Hide()
	{
		this._isShow = false;
		this._chatWindows[0].SetActive(false);
		this._chatWindows[1].SetActive(false);
		if (this._showState != ChattingUI.ShowType.kUnKnown && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kGuildQuest)
		{
			// The bar comes back unless both the guild-join screen and the guild war screen are
			// active.
			if (this._showState == ChattingUI.ShowType.kTopInfo && TopInfoUI.Instance != null && (!GuildUIWithJoin.Instance.gameObject.activeSelf || !GuildWar.Instance.gameObject.activeSelf))
			{
				TopInfoUI.Instance.Show();
			}
			this._showState = ChattingUI.ShowType.kUnKnown;
		}
	}

	public void HideSimpleChat()
	{
	}

	/// <summary>
	/// Builds two rings from one prefab: 30 public slots under _chatMsgRoot and 30 guild slots
	/// under GuildChatTable. Each private room then builds its own slots. AddChatMessage reads
	/// index 29 and removes index 30, so each ring needs exactly 30 entries. A failed instantiate,
	/// or a prefab without ChattingUISlot, logs and returns at that point.
	/// </summary>
	private void CreateChatSlot()
	{
		if (this._chatMsgPrefab != null)
		{
			for (int i = 0; i < 30; i++)
			{
				GameObject chatSlotObject = NGUITools.AddChild(this._chatMsgRoot.gameObject, this._chatMsgPrefab);
				if (chatSlotObject != null)
				{
					ChattingUISlot chatSlot = chatSlotObject.GetComponent<ChattingUISlot>();
					if (chatSlot != null)
					{
						this._chatMsgSlotList.Add(chatSlot);
					}
					else
					{
						Debug.Log("Not found component of ChattingUISlot");
						return;
					}
				}
				else
				{
					Debug.Log("Cant create object from ChatMsgprefab");
					return;
				}
			}
			for (int j = 0; j < 30; j++)
			{
				// With no GuildChatTable, the loop runs without creating any guild slots.
				if (this.GuildChatTable != null)
				{
					GameObject guildSlotObject = NGUITools.AddChild(this.GuildChatTable.gameObject, this._chatMsgPrefab);
					if (guildSlotObject != null)
					{
						ChattingUISlot guildChatSlot = guildSlotObject.GetComponent<ChattingUISlot>();
						if (guildChatSlot != null)
						{
							this.m_GuildChatMsgSlotList.Add(guildChatSlot);
						}
						else
						{
							Debug.Log("Not found component of  guild chat slot");
							return;
						}
					}
					else
					{
						Debug.Log("Cant create object from guild chat msgprefab");
						return;
					}
				}
			}
			for (int k = 0; k < this._privateChatRoot.Count; k++)
			{
				this._privateChatRoot[k].CreateChatSlot();
			}
		}
	}

	/// <summary>
	/// Validates and sends one guild line. The checks run in this order: empty after leading
	/// whitespace, the minimum gap since the last guild send, repeated text, then the rate window.
	/// The first check that fails clears the field and posts a kNotify line instead. The guild
	/// counters and times are separate from the public ones, so the two channels are limited
	/// independently.
	/// </summary>
	public void OnGuildChatInputSubmit()
	{
		if (this.GuildChatInput != null)
		{
			string chatMsg = this.GuildChatInput.value;
			// The time is taken before any check, so a refused submit is judged against it too.
			// Only a line that is actually sent moves _lastGuildChatTime.
			this._currentGuildMsgTime = Time.realtimeSinceStartup;
			this._chatSendMsg = string.Empty;
			// Removes leading whitespace only. A line of nothing but spaces becomes empty and is
			// dropped without a notice.
			chatMsg = Regex.Replace(chatMsg, "^\\s+", string.Empty);
			if (chatMsg.Length <= 0)
			{
				this.GuildChatInput.value = string.Empty;
				this.GuildChatInput.isSelected = false;
			}
			else
			{
				if (this._chatInterval <= 0f)
				{
					this.LoadGlobalValue();
				}
				// Example with the default one-second gap: a send at 20.0 and a submit at 20.6
				// give 0.6 < 1, so the second is refused with the delay message.
				if (this._currentGuildMsgTime - this._lastGuildChatTime < this._chatInterval)
				{
					this.AddChatMessage(ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_InputChatDelay"), this._chatInterval), true, null);
					this.GuildChatInput.value = string.Empty;
					this.GuildChatInput.isSelected = false;
				}
				else
				{
					// Repeat limit. The counter rises while the new text equals the last guild
					// line sent, and resets on any other text. With the default of 3, once the
					// counter reaches 2, the next submit, whatever its text, is refused until
					// _chatRestrictionTime seconds after _restrictGuildLastChatTime. After that
					// the counter restarts at zero.
					if (this._restrictGuildSameCount < this._chatRestrictionSameCount - 1)
					{
						// m_GuildChatSendMsgBefore holds the last line as it was sent, after the
						// symbol stripping, filtering and truncation below.
						if (this.m_GuildChatSendMsgBefore == chatMsg)
						{
							this._restrictGuildSameCount++;
						}
						else
						{
							this._restrictGuildSameCount = 0;
						}
					}
					else
					{
						// The elapsed time is measured from the start of the rate window,
						// _restrictGuildLastChatTime, not from the first repeated line.
						float sameTextElapsed = this._currentGuildMsgTime - this._restrictGuildLastChatTime;
						if (sameTextElapsed < _chatRestrictionTime)
						{
							this.AddChatMessage(ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChatRestriction_Input"), GameUtil.GetTimeString((int)(_chatRestrictionTime - sameTextElapsed))), true, null);
							this.GuildChatInput.value = string.Empty;
							this.GuildChatInput.isSelected = false;
							return;
						}
						this._restrictGuildSameCount = 0;
					}
					// Rate limit for guild chat. Each send within _chatRestrictionInputTimeRange
					// seconds of the window start adds one to the count. A send after the window
					// resets the count to zero, and the send below then restarts the window. When the
					// count reaches _chatRestrictionInputCount, sending is blocked for
					// _chatRestrictionTime seconds after the window start. Defaults: 5 sends in 10
					// seconds give a 300-second block.
					if (this._restrictGuildInputCount < this._chatRestrictionInputCount)
					{
						if (this._currentGuildMsgTime - this._restrictGuildLastChatTime < _chatRestrictionInputTimeRange)
						{
							this._restrictGuildInputCount++;
						}
						else
						{
							this._restrictGuildInputCount = 0;
						}
					}
					else
					{
						// rateElapsed also counts from the window start, so the block ends
						// _chatRestrictionTime seconds after the window opened, not after the
						// refused submit.
						float rateElapsed = this._currentGuildMsgTime - this._restrictGuildLastChatTime;
						if (rateElapsed < _chatRestrictionTime)
						{
							this.AddChatMessage(ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChatRestriction_Input"), GameUtil.GetTimeString((int)(_chatRestrictionTime - rateElapsed))), true, null);
							this.GuildChatInput.value = string.Empty;
							this.GuildChatInput.isSelected = false;
							return;
						}
						this._restrictGuildInputCount = 0;
					}
					// Text that contains "[" goes through NGUIText.StripSymbols, which removes
					// NGUI markup such as colour tags before the line is sent.
					if (chatMsg.Contains("["))
					{
						chatMsg = NGUIText.StripSymbols(chatMsg);
					}
					// Removes the two-character sequence of a backslash followed by n typed as
					// text, not a real newline character.
					if (chatMsg.Contains("\\n"))
					{
						chatMsg = chatMsg.Replace("\\n", string.Empty);
					}
					// Each filter row is lower-cased and used as a regular expression, matched
					// without regard to case, and every match becomes "***". Any hit sets
					// _isWarningChat, which makes AddChatMessage post the warning lines when this
					// player's own message comes back.
					if (ChatFilterTable.Instance.Table != null)
					{
						string filterPattern = string.Empty;
						for (int i = 0; i < ChatFilterTable.Instance.Table.Length; i++)
						{
							filterPattern = ChatFilterTable.Instance.Table[i].FilterStr.ToLower();
							if (Regex.IsMatch(chatMsg, filterPattern, RegexOptions.IgnoreCase))
							{
								chatMsg = Regex.Replace(chatMsg, filterPattern, "***", RegexOptions.IgnoreCase);
								if (!this._isWarningChat)
								{
									this._isWarningChat = true;
								}
							}
						}
					}
					// Lines longer than MaxChatSize, or 35 without the row, are cut and get "..."
					// added. Example: a 40-character line with a limit of 35 keeps its first 35
					// characters plus "...", 38 in all.
					GlobalTableData property = Table<GlobalTableData>.GetProperty("MaxChatSize");
					int maxChatSize = 35;
					if (property != null)
					{
						maxChatSize = property.Note;
					}
					if (maxChatSize < chatMsg.Length)
					{
						chatMsg = string.Format("{0}...", chatMsg.Remove(maxChatSize));
					}
					// Symbol stripping can leave an empty string. In that case nothing is sent and
					// the input field keeps its text.
					if (!string.IsNullOrEmpty(chatMsg))
					{
						this._chatSendMsg = chatMsg;
						this.GuildChatInput.value = string.Empty;
						this.GuildChatInput.isSelected = false;
						// Only a sent line moves the gap timer. The window start moves only when
						// the rate counter was just reset to zero, which opens a new window.
						this._lastGuildChatTime = this._currentGuildMsgTime;
						if (this._restrictGuildInputCount == 0)
						{
							this._restrictGuildLastChatTime = this._currentGuildMsgTime;
						}
						// Send_C2S_Guild_Chat_Send reads _chatSendMsg, which was assigned above.
						this.Send_C2S_Guild_Chat_Send(this._chatSendMsg);
						this.m_GuildChatSendMsgBefore = chatMsg;
					}
				}
			}
		}
	}

	/// <summary>
	/// The public-channel version of OnGuildChatInputSubmit, with its own counters and times; its
	/// notices go to the public list because isguild is false. At the end, players below the
	/// ChatLimit level get a message box and nothing is sent.
	/// </summary>
	public void OnChatInputSubmit()
	{
		if (this._uiInput != null)
		{
			string chatMsg = this._uiInput.value;
			this._currentMsgTime = Time.realtimeSinceStartup;
			this._chatSendMsg = string.Empty;
			chatMsg = Regex.Replace(chatMsg, "^\\s+", string.Empty);
			if (chatMsg.Length <= 0)
			{
				this._uiInput.value = string.Empty;
				this._uiInput.isSelected = false;
			}
			else
			{
				if (this._chatInterval <= 0f)
				{
					this.LoadGlobalValue();
				}
				// Example: with _chatInterval at 1 and _lastChatTime at 50.0, a submit at 50.4 is
				// refused and one at 51.0 passes.
				if (this._currentMsgTime - this._lastChatTime < this._chatInterval)
				{
					this.AddChatMessage(ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_InputChatDelay"), this._chatInterval), false, null);
					this._uiInput.value = string.Empty;
					this._uiInput.isSelected = false;
				}
				else
				{
					// Repeat limit. Example with the default of 3: sending "hi" three times moves
					// the counter 0, 1, 2. A fourth submit finds 2, which is not below 2, and is
					// refused if it comes within 300 seconds of _restrictLastChatTime.
					if (this._restrictSameCount < this._chatRestrictionSameCount - 1)
					{
						if (this._chatSendMsgBefore == chatMsg)
						{
							this._restrictSameCount++;
						}
						else
						{
							this._restrictSameCount = 0;
						}
					}
					else
					{
						// The time left is the block length minus the elapsed seconds, cut to
						// whole seconds. For example, 300 - 12.7 = 287.3 shows as 287.
						float sameTextElapsed = this._currentMsgTime - this._restrictLastChatTime;
						if (sameTextElapsed < _chatRestrictionTime)
						{
							this.AddChatMessage(ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChatRestriction_Input"), GameUtil.GetTimeString((int)(_chatRestrictionTime - sameTextElapsed))), false, null);
							this._uiInput.value = string.Empty;
							this._uiInput.isSelected = false;
							return;
						}
						this._restrictSameCount = 0;
					}
					// Rate window, as in the guild handler. Example with defaults and distinct
					// texts: a first send at 100 resets the count and starts the window. Sends at
					// 101 to 105 count 1 to 5. A submit at 106 is refused with 294 seconds left,
					// and the first accepted send after 400 resets the count and opens a new
					// window.
					if (this._restrictInputCount < this._chatRestrictionInputCount)
					{
						if (this._currentMsgTime - this._restrictLastChatTime < _chatRestrictionInputTimeRange)
						{
							this._restrictInputCount++;
						}
						else
						{
							this._restrictInputCount = 0;
						}
					}
					else
					{
						float rateElapsed = this._currentMsgTime - this._restrictLastChatTime;
						if (rateElapsed < _chatRestrictionTime)
						{
							this.AddChatMessage(ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChatRestriction_Input"), GameUtil.GetTimeString((int)(_chatRestrictionTime - rateElapsed))), false, null);
							this._uiInput.value = string.Empty;
							this._uiInput.isSelected = false;
							return;
						}
						this._restrictInputCount = 0;
					}
					if (chatMsg.Contains("["))
					{
						chatMsg = NGUIText.StripSymbols(chatMsg);
					}
					if (chatMsg.Contains("\\n"))
					{
						chatMsg = chatMsg.Replace("\\n", string.Empty);
					}
					if (ChatFilterTable.Instance.Table != null)
					{
						string filterPattern = string.Empty;
						for (int i = 0; i < ChatFilterTable.Instance.Table.Length; i++)
						{
							filterPattern = ChatFilterTable.Instance.Table[i].FilterStr.ToLower();
							if (Regex.IsMatch(chatMsg, filterPattern, RegexOptions.IgnoreCase))
							{
								chatMsg = Regex.Replace(chatMsg, filterPattern, "***", RegexOptions.IgnoreCase);
								if (!this._isWarningChat)
								{
									this._isWarningChat = true;
								}
							}
						}
					}
					GlobalTableData property = Table<GlobalTableData>.GetProperty("MaxChatSize");
					int maxChatSize = 35;
					if (property != null)
					{
						maxChatSize = property.Note;
					}
					if (maxChatSize < chatMsg.Length)
					{
						chatMsg = string.Format("{0}...", chatMsg.Remove(maxChatSize));
					}
					if (!string.IsNullOrEmpty(chatMsg))
					{
						// The level gate comes after the counters above have been updated. A line
						// refused here keeps its text in the input field and leaves _lastChatTime
						// unchanged.
						if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData>.GetProperty("ChatLimit").Note)
						{
							MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("ChatLimit"), Table<GlobalTableData>.GetProperty("ChatLimit").Note));
						}
						else
						{
							this._chatSendMsg = chatMsg;
							this._uiInput.value = string.Empty;
							this._uiInput.isSelected = false;
							this._lastChatTime = this._currentMsgTime;
							if (this._restrictInputCount == 0)
							{
								this._restrictLastChatTime = this._currentMsgTime;
							}
							this.Send_C2S_Chat_Send(this._chatSendMsg);
							this._chatSendMsgBefore = chatMsg;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Private lines are not checked against the gap, repeat or rate limits here. After leading
	/// whitespace is removed, the text and the limits from LoadGlobalValue go to the room of
	/// cur_privateChatUser, whose CheckMsg applies them. With no partner selected, nothing happens.
	/// </summary>
	public void OnPrivateChatInputSubmit()
	{
		if (this.PrivateChatInput != null)
		{
			if (this.cur_privateChatUser == null)
			{
				return;
			}
			string chatMsg = this.PrivateChatInput.value;
			this._chatSendMsg = string.Empty;
			chatMsg = Regex.Replace(chatMsg, "^\\s+", string.Empty);
			if (chatMsg.Length <= 0)
			{
				this.PrivateChatInput.value = string.Empty;
				this.PrivateChatInput.isSelected = false;
			}
			else
			{
				if (this._chatInterval <= 0f)
				{
					this.LoadGlobalValue();
				}
				PrivateChattingUI privateChattingUI = new PrivateChattingUI();
				// If several rooms hold the same user, the last one in the list receives the text.
				for (int i = 0; i < this._privateChatRoot.Count; i++)
				{
					if (this._privateChatRoot[i].userInfo != null && this._privateChatRoot[i].userInfo.user_uid == this.cur_privateChatUser.user_uid)
					{
						privateChattingUI = this._privateChatRoot[i];
					}
				}
				// CheckMsg receives the gap, the window length, the send count, the repeat count
				// and the block time, in that order.
				privateChattingUI.CheckMsg(chatMsg, this._chatInterval, this._chatRestrictionInputTimeRange, this._chatRestrictionInputCount, this._chatRestrictionSameCount, this._chatRestrictionTime);
			}
		}
	}

	/// <summary>
	/// The channel number is sent as a string. FirstChannelJoin sends -1 and OnChatChannelChange
	/// sends a non-negative number.
	/// </summary>
	private void Send_C2S_Chat_Channel(int channel)
	{
		CPacket cPacket = new CPacket();
		C2S_Chat_Channel c2S_Chat_Channel = new C2S_Chat_Channel();
		c2S_Chat_Channel.channel = channel.ToString();
		cPacket.AddBsonPacket<C2S_Chat_Channel>(c2S_Chat_Channel, PacketType.Chat_Channel);
		ClientSocket.Instance.SendPacket(cPacket);
	}

	/// <summary>
	/// Accepts the reply when it reports kSuccess, or with any result while _isJoinChannel is still
	/// false, which covers the first join. The channel string goes through int.Parse, so a value
	/// that is not a number throws. A kFail reply after joining is only logged.
	/// </summary>
	private void Recv_S2C_Chat_Channel(CPacket packet)
	{
		if (packet != null)
		{
			this._prChattingChannel = packet.GetBsonPacket<S2C_Chat_Channel>();
			// prevChannel stays -1 unless a positive channel was already held, so the first
			// positive channel always counts as a change. Example: holding 3 and receiving "3"
			// posts nothing, while receiving "5" updates the label and posts the join lines.
			int prevChannel = -1;
			if (0 < this._chatChannel)
			{
				prevChannel = this._chatChannel;
			}
			if (this._prChattingChannel.result == ChattingUI.ResultType.kSuccess || !this._isJoinChannel)
			{
				if (!string.IsNullOrEmpty(this._prChattingChannel.channel))
				{
					this._chatChannel = int.Parse(this._prChattingChannel.channel);
				}
				else
				{
					Debug.Log("[Error/Chat] S2C_Chat_Channel channel is null or empty");
				}
				if (0 < this._chatChannel && this._chatChannel != prevChannel)
				{
					this._channelLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_ChatChannel"), this._chatChannel);
					// This AddChatMessage call is what sets _isJoinChannel to true. While it runs
					// the flag is still false, so the join notice itself never opens the pop-up
					// strip.
					this.AddChatMessage(ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_JoinChatChannel"), this._chatChannel), false, null);
					string propertyFromLanguage = InGameMessageTable.GetPropertyFromLanguage("ChattingUI.ChatChannelIntro");
					if (!string.IsNullOrEmpty(propertyFromLanguage))
					{
						this.AddChatMessage(ChattingUI.ChatType.kWarningChat, propertyFromLanguage, false, null);
					}
				}
				return;
			}
			if (this._prChattingChannel.result == ChattingUI.ResultType.kFail)
			{
				Debug.Log("fail");
				return;
			}
			Debug.Log(string.Format("Not prepair result type : [{0}]", this._prChattingChannel.result));
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}
	}

	/// <summary>
	/// Type 11 is the value of ChatType.kChat. The text comes from _chatSendMsg, which
	/// OnChatInputSubmit assigns just before the call.
	/// </summary>
	private void Send_C2S_Chat_Send(string str)
	{
		CPacket cPacket = new CPacket();
		C2S_Chat_Send c2S_Chat_Send = new C2S_Chat_Send();
		c2S_Chat_Send.type = 11;
		c2S_Chat_Send.sendMsg = this._chatSendMsg;
		cPacket.AddBsonPacket<C2S_Chat_Send>(c2S_Chat_Send, PacketType.Chat_Send);
		ClientSocket.Instance.SendPacket(cPacket);
	}

	/// <summary>
	/// Stores the packet in _prChattingRecvChat and its grade row in pvpGradeData; AddChatMessage
	/// reads both for the sender name, VIP level, table ID and icon. Lines from users on the shield
	/// list are dropped, except the player's own, and lines with null text skip the shield check.
	/// The server's type number is cast straight to ChatType.
	/// </summary>
	private void Recv_S2C_Chat_Recv(CPacket packet)
	{
		if (packet != null)
		{
			this._prChattingRecvChat = packet.GetBsonPacket<S2C_Chat_Recv>();
			this.pvpGradeData = Table<PvPGradeTableData>.GetProperty(this._prChattingRecvChat.pvpGrade);
			if (this._prChattingRecvChat == null)
			{
				return;
			}
			if (this._prChattingRecvChat.recvChatMsg != null && UserInfo.Instance.ShieldList.shield_list != null && this._prChattingRecvChat.userID != ClientSocket.Instance._loginResult.userID)
			{
				for (int i = 0; i < UserInfo.Instance.ShieldList.shield_list.Length; i++)
				{
					if (this._prChattingRecvChat.userID != null && this._prChattingRecvChat.userID == UserInfo.Instance.ShieldList.shield_list[i].user_uid)
					{
						return;
					}
				}
			}
			this.AddChatMessage((ChattingUI.ChatType)this._prChattingRecvChat.type, this._prChattingRecvChat.recvChatMsg, false, null);
			return;
		}
		Debug.Log("Empty Receive Packet");
	}

	/// <summary>
	/// Needs cur_privateChatUser to be set. The packet carries that user's uid and the given text.
	/// </summary>
	public void Send_C2S_Chat_Private_Send(string str)
	{
		CPacket cPacket = new CPacket();
		C2S_Chat_Private_Send c2S_Chat_Private_Send = new C2S_Chat_Private_Send();
		c2S_Chat_Private_Send.user_uid = this.cur_privateChatUser.user_uid;
		c2S_Chat_Private_Send.sendMsg = str;
		cPacket.AddBsonPacket<C2S_Chat_Private_Send>(c2S_Chat_Private_Send, PacketType.Chat_Private_Send);
		ClientSocket.Instance.SendPacket(cPacket);
	}

	/// <summary>
	/// Sent with SendPacketWaitRequest rather than SendPacket. The reply arrives in
	/// Recv_S2C_Chat_Notice.
	/// </summary>
	private void Send_C2S_Chat_Notice()
	{
		CPacket cPacket = new CPacket();
		C2S_Chat_Notice c2S_Chat_Notice = new C2S_Chat_Notice();
		cPacket.AddBsonPacket<C2S_Chat_Notice>(c2S_Chat_Notice, PacketType.Chat_Notice);
		ClientSocket.Instance.SendPacketWaitRequest(cPacket);
	}

	/// <summary>
	/// A missing notice becomes an empty label. Scrolling is turned on past three lines, estimated
	/// with integer division as label height over one line's height. Example: height 100, fontSize
	/// 22 and spacingY 3 give 100 / 25 = 4 lines, so scrolling is on; a height of 90 gives 3, so it
	/// stays off.
	/// </summary>
	private void Recv_S2C_Chat_Notice(CPacket packet)
	{
		if (packet != null)
		{
			this._prChattingNoticeChat = packet.GetBsonPacket<S2C_Chat_Notice>();
			if (this._prChattingNoticeChat == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(this._prChattingNoticeChat.notice))
			{
				this._prChattingNoticeChat.notice = string.Empty;
			}
			if (this._lblNotice != null && this._dragCameraNotice != null)
			{
				this._lblNotice.text = this._prChattingNoticeChat.notice;
				int lineCount = this._lblNotice.height / (this._lblNotice.fontSize + this._lblNotice.spacingY);
				if (3 < lineCount)
				{
					this._dragCameraNotice.scale.y = 1f;
				}
				else
				{
					this._dragCameraNotice.scale.y = 0f;
				}
			}
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}
	}

	/// <summary>
	/// Waits two frames before it repositions the strip's table, then closes the strip after three
	/// seconds. When ClientSocket reports IsSEA, the strip is left open.
	/// </summary>
	private IEnumerator HideSimpleChatWindow()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		this._simpleWindowRoot.Reposition();
		yield return new WaitForSeconds(3f);
		if (!ClientSocket.Instance.IsSEA)
		{
			this._chatWindows[1].SetActive(false);
		}
		yield break;
	}

	/// <summary>
	/// The display path for every line. It takes the oldest slot of the chosen ring: guild when
	/// isguild is set, otherwise the given private room, otherwise public. A non-empty msg is shown
	/// as text; an empty one means an announcement built from _prChattingRecvChat. The pop-up
	/// labels are rebuilt as well. Then either the open window is laid out again, or the strip
	/// opens over the current screen and is trimmed to fit.
	/// </summary>
	public void AddChatMessage(ChattingUI.ChatType type, string msg, bool isguild = false, PrivateChattingUI privateChat = null)
	{
		// All pop-up labels start empty. Label 2 is also shrunk to zero scale, and only the VIP
		// announcement restores it.
		for (int i = 0; i < this._simpleWindowLabels.Length; i++)
		{
			this._simpleWindowLabels[i].text = string.Empty;
		}
		this._simpleWindowLabels[2].transform.localScale = new Vector3(0f, 0f, 0f);
		this._thisType = type;
		// Set for warning lines and for announcements about the player's own rewards, so neither
		// opens the strip.
		bool skipPopupStrip = false;
		ChattingUISlot chattingUISlot = null;
		UIDraggableCamera uidraggableCamera = null;
		if (isguild)
		{
			// Slot 29 holds the oldest line. Inserting it at index 0 and removing the old copy,
			// now at index 30, reuses it as the newest line without creating objects. Every slot
			// is then renamed with a two-digit index, so the names follow list order from 00,
			// newest, to 29, oldest.
			chattingUISlot = this.m_GuildChatMsgSlotList[29];
			this.m_GuildChatMsgSlotList.Insert(0, chattingUISlot);
			this.m_GuildChatMsgSlotList.RemoveAt(30);
			uidraggableCamera = this.GuildChatDragCamera;
			// Guild lines count up to 6. After that, the first line that finds the drag camera's
			// vertical scale at zero sets it to 1, which enables vertical dragging once the view
			// is full.
			if (this.m_CurrentGuildLine < 6)
			{
				this.m_CurrentGuildLine++;
			}
			else if (uidraggableCamera.scale.y == 0f && 6 <= this.m_CurrentGuildLine)
			{
				uidraggableCamera.scale.y = 1f;
			}
			for (int j = 0; j < 30; j++)
			{
				this.m_GuildChatMsgSlotList[j].name = string.Format("GuildChattingUISlot{0}", j.ToString("00"));
			}
		}
		else if (privateChat != null)
		{
			chattingUISlot = privateChat.m_PrivateChatMsgSlotList[29];
			privateChat.m_PrivateChatMsgSlotList.Insert(0, chattingUISlot);
			privateChat.m_PrivateChatMsgSlotList.RemoveAt(30);
			uidraggableCamera = this.PrivateChatDragCamera;
			// Private and public lists enable dragging after 12 lines instead of 6, using the
			// room's own counter or _currentChatLine.
			if (privateChat._currentChatLine < 12)
			{
				privateChat._currentChatLine++;
			}
			else if (uidraggableCamera.scale.y == 0f && 12 <= privateChat._currentChatLine)
			{
				uidraggableCamera.scale.y = 1f;
			}
			for (int k = 0; k < 30; k++)
			{
				privateChat.m_PrivateChatMsgSlotList[k].name = string.Format("ChattingUISlot{0}", k.ToString("00"));
			}
		}
		else
		{
			chattingUISlot = this._chatMsgSlotList[29];
			this._chatMsgSlotList.Insert(0, chattingUISlot);
			this._chatMsgSlotList.RemoveAt(30);
			uidraggableCamera = this._draggableCamera;
			if (this._currentChatLine < 12)
			{
				this._currentChatLine++;
			}
			else if (uidraggableCamera.scale.y == 0f && 12 <= this._currentChatLine)
			{
				uidraggableCamera.scale.y = 1f;
			}
			for (int l = 0; l < 30; l++)
			{
				this._chatMsgSlotList[l].name = string.Format("ChattingUISlot{0}", l.ToString("00"));
			}
		}
		int labelIndex = 0;
		if (!string.IsNullOrEmpty(msg))
		{
			labelIndex = 0;
			// Each text line first blanks labels 0, 1 and 3 to 9 and names each one with its index
			// plus the ChattingUISlot.MsgType name. The type branches below then fill the labels
			// they use. The grade sprite stays hidden unless a player-line branch shows it.
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			labelIndex = 3;
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			labelIndex = 5;
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			labelIndex = 6;
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			labelIndex = 7;
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			labelIndex = 8;
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			labelIndex = 9;
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			labelIndex = 4;
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			labelIndex = 1;
			this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
			this._simpleWindowLabels[labelIndex].text = string.Empty;
			this._simpleWindowSprite.gameObject.SetActive(false);
			if (type == ChattingUI.ChatType.kNotify)
			{
				if (!isguild)
				{
					chattingUISlot.Setup(msg);
				}
				labelIndex = 0;
				this._simpleWindowLabels[labelIndex].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_ChatMsgNotify"), msg);
			}
			else if (type == ChattingUI.ChatType.kTip)
			{
				chattingUISlot.Setup(msg);
				labelIndex = 0;
				this._simpleWindowLabels[labelIndex].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_ChatMsgTip"), msg);
			}
			else if (type == ChattingUI.ChatType.kAchievement)
			{
				chattingUISlot.Setup(msg);
				labelIndex = 0;
				this._simpleWindowLabels[labelIndex].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_ChatMsgAchievement"), msg);
			}
			else if (type == ChattingUI.ChatType.kWorldBossKiller)
			{
				chattingUISlot.Setup(msg);
				labelIndex = 0;
				this._simpleWindowLabels[labelIndex].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("WorldBossDefeat2"), msg);
				chattingUISlot.Setup(this._prChattingRecvChat.userName, this._simpleWindowLabels[labelIndex].text, this._prChattingRecvChat.vip, uidraggableCamera);
			}
			else if (type == ChattingUI.ChatType.kChat || type == ChattingUI.ChatType.kGuild || type == ChattingUI.ChatType.kChatPrivateSend || type == ChattingUI.ChatType.kChatPrivateRecv)
			{
				bool isOwnMsg = false;
				if (isguild)
				{
					chattingUISlot.Setup(this.m_GuildChatRecv.userID, this.m_GuildChatRecv.userName, this.m_GuildChatRecv.vip, this.m_GuildChatRecv.pvpGrade, msg, uidraggableCamera, false);
					labelIndex = 0;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 3;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format("{0}", this.m_GuildChatRecv.userName);
					labelIndex = 5;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 6;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 7;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 8;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format(" ", new object[0]);
					labelIndex = 9;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 4;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format(" : " + msg, new object[0]);
					this._simpleWindowSprite.gameObject.SetActive(true);
					this._simpleWindowSprite.spriteName = this.pvpGradeData.PlunderIcon;
					// Compares the sender with the logged-in user, so the filter warning appears
					// only after this player's own line.
					isOwnMsg = this.m_GuildChatRecv.userID.Equals(ClientSocket.Instance._loginResult.userID);
				}
				else if (privateChat != null)
				{
					// kChatPrivateSend sets the slot's flag to true and kChatPrivateRecv sets it
					// to false. Both show the room's user uid and name.
					if (type == ChattingUI.ChatType.kChatPrivateSend)
					{
						chattingUISlot.Setup(privateChat.userInfo.user_uid, privateChat.userInfo.user_name, true, msg, uidraggableCamera, privateChat);
					}
					else if (type == ChattingUI.ChatType.kChatPrivateRecv)
					{
						chattingUISlot.Setup(privateChat.userInfo.user_uid, privateChat.userInfo.user_name, false, msg, uidraggableCamera, privateChat);
					}
					labelIndex = 0;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 3;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format("{0}", privateChat.userInfo.user_name);
					labelIndex = 5;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 6;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 7;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 8;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format(" ", new object[0]);
					labelIndex = 9;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 4;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format(" : " + msg, new object[0]);
					this._simpleWindowSprite.gameObject.SetActive(true);
					// A private line carries no grade: the last public line's grade, if any, is shown.
					this._simpleWindowSprite.spriteName = this.pvpGradeData != null ? this.pvpGradeData.PlunderIcon : string.Empty;
					if (type == ChattingUI.ChatType.kChatPrivateSend)
					{
						isOwnMsg = true;
					}
					else if (type == ChattingUI.ChatType.kChatPrivateRecv)
					{
						isOwnMsg = false;
					}
				}
				else
				{
					chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, msg, uidraggableCamera, true);
					labelIndex = 0;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 3;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format("{0}", this._prChattingRecvChat.userName);
					labelIndex = 5;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 6;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 7;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 8;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format(" ", new object[0]);
					labelIndex = 9;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 4;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format(" : " + msg, new object[0]);
					this._simpleWindowSprite.gameObject.SetActive(true);
					this._simpleWindowSprite.spriteName = this.pvpGradeData.PlunderIcon;
					isOwnMsg = this._prChattingRecvChat.userID.Equals(ClientSocket.Instance._loginResult.userID);
				}
				labelIndex = 0;
				// Runs for this player's own line after a filter hit. The warning text is split on
				// '|' and cached in _warningMsg, and each non-empty part is added to the same ring
				// as a kWarningChat line. If the text is missing, only a log is written; either
				// way the flag is cleared.
				if (this._isWarningChat && isOwnMsg)
				{
					if (this._warningMsg == null)
					{
						string propertyFromLanguage = InGameMessageTable.GetPropertyFromLanguage("ChattingUI.kWarningChat");
						if (!string.IsNullOrEmpty(propertyFromLanguage))
						{
							this._warningMsg = propertyFromLanguage.Split(new char[]
							{
								'|'
							});
						}
						else
						{
							Debug.Log("[Chat/Error] There is No Message : 'ChattingUI.kWarningChat'");
						}
					}
					if (this._warningMsg != null && 0 < this._warningMsg.Length)
					{
						for (int i = 0; i < this._warningMsg.Length; i++)
						{
							if (!string.IsNullOrEmpty(this._warningMsg[i]))
							{
								this.AddChatMessage(ChattingUI.ChatType.kWarningChat, this._warningMsg[i], isguild, null);
							}
						}
					}
					this._isWarningChat = false;
				}
			}
			else if (type == ChattingUI.ChatType.kRestrictChat)
			{
				// msg must be a whole number of seconds, or int.Parse throws. GetTimeString turns
				// it into the duration placed in the ChatRestriction_Tool line, and the strip
				// stays empty.
				int restrictSeconds = int.Parse(msg);
				msg = GameUtil.GetTimeString(restrictSeconds);
				chattingUISlot.Setup(string.Format(InGameMessageTable.GetPropertyFromLanguage("ChatRestriction_Tool"), msg));
				labelIndex = 0;
				this._simpleWindowLabels[labelIndex].text = string.Empty;
			}
			else if (type == ChattingUI.ChatType.kWarningChat)
			{
				// Warning lines fill only the slot and never open the strip.
				chattingUISlot.Setup(msg);
				labelIndex = 0;
				this._simpleWindowLabels[labelIndex].text = string.Empty;
				skipPopupStrip = true;
			}
		}
		else if (this._prChattingRecvChat != null || this.m_GuildChatRecv != null || this.cur_privateChat != null)
		{
			if (0 < this._prChattingRecvChat.tableID)
			{
				int rewardGrade = 0;
				string rewardName = string.Empty;
				string placeText = string.Empty;
				bool isHeroColour6 = false;
				// Announcements about the player's own rewards are not echoed in the strip.
				if (ClientSocket.Instance != null && this._prChattingRecvChat.userID == ClientSocket.Instance._loginResult.userID)
				{
					skipPopupStrip = true;
				}
				// Each branch looks up its table row, records the grade and name for the strip,
				// picks the place text and sets up the slot. A missing row logs and returns,
				// except in the draw, make, diamond and dragon-box item branch, which logs and
				// carries on with grade 0 and an empty name.
				if (type == ChattingUI.ChatType.kGetDrawHero || type == ChattingUI.ChatType.kMakeSpecialize || type == ChattingUI.ChatType.kMakeAwake)
				{
					HeroTableData property = HeroTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property != null)
					{
						rewardGrade = property.Grade;
						rewardName = property.name;
						if (type == ChattingUI.ChatType.kMakeSpecialize)
						{
							placeText = InGameMessageTable.GetPropertyFromLanguage("Text_Button_HeroUI_Info_Level");
						}
						else if (type == ChattingUI.ChatType.kMakeAwake)
						{
							placeText = string.Empty;
						}
						else if (type == ChattingUI.ChatType.kGetDrawHero)
						{
							placeText = this._prChattingRecvChat.drawName;
						}
						// Heroes with HeroColour 6 set isHeroColour6.
						isHeroColour6 = (property.HeroColour == 6);
						// Draw, specialize and awake heroes pass the packet's quality and
						// specializeID. The other hero branches pass 0 for both.
						chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, property, placeText, uidraggableCamera, this._prChattingRecvChat.quality, this._prChattingRecvChat.specializeID);
					}
					else
					{
						Debug.Log(string.Format("[Error/Chat] Not Found Draw HeroTableID : [{0}]", this._prChattingRecvChat.tableID));
						return;
					}
				}
				else if (type == ChattingUI.ChatType.kNightDuel)
				{
					// Night duel announcements have no table row. In the non-Korean layout, their
					// label 6 text comes from StringSpecialization.
					chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, null, placeText, uidraggableCamera, this._prChattingRecvChat.quality, 0);
				}
				else if (type == ChattingUI.ChatType.kGetDrawItem || type == ChattingUI.ChatType.kGetMakeItem || type == ChattingUI.ChatType.kMakeDiamond || type == ChattingUI.ChatType.kDragonBoxDiamond || type == ChattingUI.ChatType.kDragonBoxItem)
				{
					ItemTableData property2 = ItemTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property2 != null)
					{
						rewardGrade = property2.Grade;
						rewardName = property2.name;
						if (type == ChattingUI.ChatType.kGetMakeItem)
						{
							placeText = InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_Make");
						}
						else if (type == ChattingUI.ChatType.kMakeDiamond)
						{
							placeText = InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_GetLocationMixItem");
						}
						else if (type == ChattingUI.ChatType.kDragonBoxDiamond || type == ChattingUI.ChatType.kDragonBoxItem)
						{
							placeText = InGameMessageTable.GetPropertyFromLanguage("DragonBox");
						}
						else if (type == ChattingUI.ChatType.kGetDrawItem)
						{
							placeText = this._prChattingRecvChat.drawName;
						}
						chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, property2, placeText, uidraggableCamera, this._prChattingRecvChat.quality, 0);
					}
					else
					{
						Debug.Log(string.Format("[Error/Chat] Not Found Draw ItemTableID : [{0}]", this._prChattingRecvChat.tableID));
					}
				}
				else if (type == ChattingUI.ChatType.kGetAdvHero)
				{
					HeroTableData property3 = HeroTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property3 != null)
					{
						rewardGrade = property3.Grade;
						rewardName = property3.name;
						placeText = InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_GetLocationAdv");
						isHeroColour6 = (property3.HeroColour == 6);
						chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, property3, placeText, uidraggableCamera, 0, 0);
					}
					else
					{
						Debug.Log(string.Format("[Error/Chat] Not Found Adv HeroTableID : [{0}]", this._prChattingRecvChat.tableID));
						return;
					}
				}
				else if (type == ChattingUI.ChatType.kGetAdvItem)
				{
					ItemTableData property4 = ItemTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property4 != null)
					{
						rewardGrade = property4.Grade;
						rewardName = property4.name;
						placeText = InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_GetLocationAdv");
						chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, property4, placeText, uidraggableCamera, 0, 0);
					}
					else
					{
						Debug.Log(string.Format("[Error/Chat] Not Found Adv ItemTableID : [{0}]", this._prChattingRecvChat.tableID));
						return;
					}
				}
				else if (type == ChattingUI.ChatType.kGetMixHero)
				{
					HeroTableData property5 = HeroTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property5 != null)
					{
						rewardGrade = property5.Grade;
						rewardName = property5.name;
						placeText = InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_GetLocationMixHero");
						isHeroColour6 = (property5.HeroColour == 6);
						chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, property5, placeText, uidraggableCamera, 0, 0);
					}
					else
					{
						Debug.Log(string.Format("[Error/Chat] Not Found Mix HeroTableID : [{0}]", this._prChattingRecvChat.tableID));
						return;
					}
				}
				else if (type == ChattingUI.ChatType.kGetEvolHero)
				{
					HeroTableData property6 = HeroTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property6 != null)
					{
						rewardGrade = property6.Grade;
						rewardName = property6.name;
						placeText = InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_GetLocationEvolHero");
						isHeroColour6 = (property6.HeroColour == 6);
						// The public drag camera is passed directly here. On the public path it is
						// the same object as uidraggableCamera.
						chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, property6, placeText, this._draggableCamera, 0, 0);
					}
					else
					{
						Debug.Log(string.Format("[Error/Chat] Not Found Evolution HeroTableID : [{0}]", this._prChattingRecvChat.tableID));
						return;
					}
				}
				else if (type == ChattingUI.ChatType.kGetMixItem)
				{
					ItemTableData property7 = ItemTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property7 != null)
					{
						rewardGrade = property7.Grade;
						rewardName = property7.name;
						placeText = InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_GetLocationMixItem");
						chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, property7, placeText, uidraggableCamera, 0, 0);
					}
					else
					{
						Debug.Log(string.Format("[Error/Chat] Not Found Mix ItemTableID : [{0}]", this._prChattingRecvChat.tableID));
						return;
					}
				}
				else if (type == ChattingUI.ChatType.kGetBuyHero)
				{
					HeroTableData property8 = HeroTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property8 != null)
					{
						rewardGrade = property8.Grade;
						rewardName = property8.name;
						placeText = InGameMessageTable.GetPropertyFromLanguage("HeroGetByBuy");
						isHeroColour6 = (property8.HeroColour == 6);
						chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, this._prChattingRecvChat.pvpGrade, type, property8, placeText, this._draggableCamera, 0, 0);
					}
					else
					{
						Debug.Log(string.Format("[Error/Chat] Not Found Evolution HeroTableID : [{0}]", this._prChattingRecvChat.tableID));
						return;
					}
				}
				else
				{
					// An unlisted type with a positive tableID returns before the strip and
					// _isJoinChannel are touched.
					Debug.Log(string.Format("Not found Hero from tableID : [{0}]", this._prChattingRecvChat.tableID));
					return;
				}
				if (GameOptionsUI.Instance != null)
				{
					switch (GameOptionsUI.Instance.GetLanguage())
					{
					// The Korean layout fills three labels with particles: label 5 gets the
					// subject particle after the sender name, label 7 gets GetJosa's choice for
					// the reward name, and label 9 gets its choice for the place text. GetJosa
					// returns only the particle, so the word stays in its own label.
					case CountryTypeEnum.kKorea:
						labelIndex = 0;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Empty;
						labelIndex = 3;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Format("{0}", this._prChattingRecvChat.userName);
						labelIndex = 5;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = InGameMessageTable.GetPropertyFromLanguage("KoreanJosa_user");
						labelIndex = 6;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						// A tableID found in HeroTable is coloured by hero colour through
						// GetColorName; any other is coloured by grade through GetColorNameItem.
						// The lookup goes by ID alone, whatever the announcement type.
						HeroTableData property9 = HeroTable.GetProperty(this._prChattingRecvChat.tableID);
						if (property9 == null)
						{
							this._simpleWindowLabels[labelIndex].text = string.Format(" {0}", this.GetColorNameItem(rewardGrade, rewardName, 0));
						}
						else
						{
							this._simpleWindowLabels[labelIndex].text = string.Format(" {0}", this.GetColorName(rewardGrade, property9.HeroColour, rewardName, 0));
						}
						labelIndex = 7;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = this.GetJosa(rewardName, ChattingUI.JosaType.kItem);
						labelIndex = 8;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Format(" ", new object[0]);
						labelIndex = 9;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = this.GetJosa(placeText, ChattingUI.JosaType.kPlace);
						labelIndex = 4;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = " " + string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor"), placeText);
						this._simpleWindowSprite.gameObject.SetActive(true);
						this._simpleWindowSprite.spriteName = this.pvpGradeData.PlunderIcon;
						break;
					case CountryTypeEnum.kJapan:
					case CountryTypeEnum.kUSA:
					case CountryTypeEnum.kChina:
					default:
						labelIndex = 0;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Empty;
						labelIndex = 3;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Format("{0}", this._prChattingRecvChat.userName);
						labelIndex = 5;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Empty;
						labelIndex = 6;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						// These three types take label 6 from StringSpecialization, a public field
						// that holds whatever was placed there beforehand. It is emptied after one
						// use.
						if (type == ChattingUI.ChatType.kMakeSpecialize)
						{
							this._simpleWindowLabels[labelIndex].text = this.StringSpecialization;
							this.StringSpecialization = string.Empty;
						}
						else if (type == ChattingUI.ChatType.kMakeAwake)
						{
							this._simpleWindowLabels[labelIndex].text = this.StringSpecialization;
							this.StringSpecialization = string.Empty;
						}
						else if (type == ChattingUI.ChatType.kNightDuel)
						{
							this._simpleWindowLabels[labelIndex].text = this.StringSpecialization;
							this.StringSpecialization = string.Empty;
						}
						else
						{
							HeroTableData property10 = HeroTable.GetProperty(this._prChattingRecvChat.tableID);
							if (property10 == null)
							{
								this._simpleWindowLabels[labelIndex].text = string.Format(" {0}", this.GetColorNameItem(rewardGrade, rewardName, 0));
							}
							else
							{
								this._simpleWindowLabels[labelIndex].text = string.Format(" {0}", this.GetColorName(rewardGrade, property10.HeroColour, rewardName, 0));
							}
						}
						labelIndex = 7;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Empty;
						labelIndex = 8;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Format(" ", new object[0]);
						labelIndex = 9;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						this._simpleWindowLabels[labelIndex].text = string.Empty;
						labelIndex = 4;
						this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
						// Label 4 depends on the type: kMakeSpecialize uses the third
						// normal-colour format, kMakeAwake and kNightDuel get a single space, and
						// the other types get the normal-colour place sentence.
						if (type == ChattingUI.ChatType.kMakeSpecialize)
						{
							this._simpleWindowLabels[labelIndex].text = " " + string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor3"), placeText);
						}
						else if (type == ChattingUI.ChatType.kMakeAwake)
						{
							this._simpleWindowLabels[labelIndex].text = " ";
						}
						else if (type == ChattingUI.ChatType.kNightDuel)
						{
							this._simpleWindowLabels[labelIndex].text = " ";
						}
						else
						{
							this._simpleWindowLabels[labelIndex].text = " " + string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor"), placeText);
						}
						this._simpleWindowSprite.gameObject.SetActive(true);
						this._simpleWindowSprite.spriteName = this.pvpGradeData.PlunderIcon;
						break;
					}
				}
				else
				{
					// Without GameOptionsUI the default layout is used, without the
					// StringSpecialization cases.
					labelIndex = 0;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 3;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format("{0}", this._prChattingRecvChat.userName);
					labelIndex = 5;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 6;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					HeroTableData property11 = HeroTable.GetProperty(this._prChattingRecvChat.tableID);
					if (property11 == null)
					{
						this._simpleWindowLabels[labelIndex].text = string.Format(" {0}", this.GetColorNameItem(rewardGrade, rewardName, 0));
					}
					else
					{
						this._simpleWindowLabels[labelIndex].text = string.Format(" {0}", this.GetColorName(rewardGrade, property11.HeroColour, rewardName, 0));
					}
					labelIndex = 7;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 8;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Format(" ", new object[0]);
					labelIndex = 9;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = string.Empty;
					labelIndex = 4;
					this._simpleWindowLabels[labelIndex].name = labelIndex + ((ChattingUISlot.MsgType)labelIndex).ToString();
					this._simpleWindowLabels[labelIndex].text = " " + string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor"), placeText);
					this._simpleWindowSprite.gameObject.SetActive(true);
					this._simpleWindowSprite.spriteName = this.pvpGradeData.PlunderIcon;
				}
			}
			else
			{
				// A tableID of zero or less builds a line only for kVipUpGrade. Labels 1 and 2,
				// with label 2 back at full scale, hold two VIP tip texts with the sender name.
				// Label 4 holds the VIP grade name coloured by SetVIPColor, and label 5 the
				// closing tip.
				if (type == ChattingUI.ChatType.kVipUpGrade)
				{
					for (int j = 0; j < this._simpleWindowLabels.Length; j++)
					{
						this._simpleWindowLabels[j].text = string.Empty;
					}
					chattingUISlot.Setup(msg);
					labelIndex = 0;
					string vipTipText = string.Format(InGameMessageTable.GetPropertyFromLanguage("VipTip1"), this._prChattingRecvChat.userName);
					this._simpleWindowLabels[1].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("VipTip3"), this._prChattingRecvChat.userName);
					this._simpleWindowLabels[2].transform.localScale = new Vector3(1f, 1f, 1f);
					this._simpleWindowLabels[2].text = vipTipText;
					VipTableData propertyFromGrade = VipTable.GetPropertyFromGrade(this._prChattingRecvChat.vip);
					this._simpleWindowLabels[4].text = propertyFromGrade.Name;
					this._simpleWindowLabels[4].applyGradient = true;
					this.SetVIPColor(this._prChattingRecvChat.vip, ref this._simpleWindowLabels[4]);
					this._simpleWindowLabels[5].text = InGameMessageTable.GetPropertyFromLanguage("VipTip2");
					chattingUISlot.Setup(this._prChattingRecvChat.userID, this._prChattingRecvChat.userName, this._prChattingRecvChat.vip, vipTipText, uidraggableCamera);
				}
				Debug.Log(string.Format("Not correct tableID : [{0}]", this._prChattingRecvChat.tableID));
			}
		}
		// With the full window open, its list is laid out again. Otherwise the strip opens only if
		// the line is not skipped, _isJoinChannel is set, and one of the listed screens is
		// visible: the top info chat area, an adventure or town battle outside the scenario
		// tutorial, team PvP, or the arena.
		BattleTypeEnum battleTypeEnum = BattleTypeEnum.kBattleTypeNone;
		if (BattleManager.Instance != null)
		{
			battleTypeEnum = BattleManager.Instance.GetCurrentBattleType();
		}
		if (this._chatWindows[0].activeSelf)
		{
			this.SlotReposition();
		}
		else if (!skipPopupStrip && this._isJoinChannel && ((TopInfoUI.Instance != null && TopInfoUI.Instance.gameObject.activeSelf && TopInfoUI.Instance._chatGameObject != null && TopInfoUI.Instance._chatGameObject.activeSelf) || (battleTypeEnum == BattleTypeEnum.kAdvQuest && AdvQuestUI.Instance != null && AdvQuestUI.Instance.IsShowUI && ScenarioTutorialManager.Instance != null && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay) || (battleTypeEnum == BattleTypeEnum.kPvpTeam && PvpTeamBattleUI.Instance != null && PvpTeamBattleUI.Instance.IsShowUI) || (battleTypeEnum == BattleTypeEnum.kTownBattle && TownBattleUI.Instance != null && TownBattleUI.Instance.IsShowUI && ScenarioTutorialManager.Instance != null && !ScenarioTutorialManager.Instance._isScenarioTutorialPlay) || (battleTypeEnum == BattleTypeEnum.kPvpArena && PvpArenaBattleUI.Instance != null && PvpArenaBattleUI.Instance.IsShowUI)))
		{
			Debug.Log(string.Format("[Info/Chat] battleType : {0}", battleTypeEnum));
			this._chatWindows[1].SetActive(true);
			bool trimAgain = false;
			// Shrinks the pop-up strip until the ten label widths add up to 660 or less. It trims
			// the rightmost non-empty label first (9, 8, 7, 5, 4, then 0), cutting four characters
			// and adding "..." each pass. trimAgain forces another pass after a short label pair is
			// cleared, because widths have not been remeasured yet.
			while (this._simpleWindowLabels[0].width + this._simpleWindowLabels[1].width + this._simpleWindowLabels[2].width + this._simpleWindowLabels[3].width + this._simpleWindowLabels[4].width + this._simpleWindowLabels[5].width + this._simpleWindowLabels[6].width + this._simpleWindowLabels[7].width + this._simpleWindowLabels[8].width + this._simpleWindowLabels[9].width > 660 || trimAgain)
			{
				trimAgain = false;
				// Example for label 9 holding "abcdefg": each pass removes four characters and
				// adds three dots, a net loss of one. The text goes to "abc...", then "ab...",
				// then "a...", and at four characters labels 8 and 9 are cleared together.
				if (0 < this._simpleWindowLabels[9].text.Length)
				{
					if (4 < this._simpleWindowLabels[9].text.Length)
					{
						msg = this._simpleWindowLabels[9].text;
						msg = msg.Remove(msg.Length - 4);
						this._simpleWindowLabels[9].text = string.Format("{0}...", msg);
					}
					else
					{
						this._simpleWindowLabels[8].text = string.Empty;
						this._simpleWindowLabels[9].text = string.Empty;
						trimAgain = true;
					}
				}
				else if (0 < this._simpleWindowLabels[8].text.Length)
				{
					if (4 < this._simpleWindowLabels[8].text.Length)
					{
						msg = this._simpleWindowLabels[8].text;
						msg = msg.Remove(msg.Length - 4);
						this._simpleWindowLabels[8].text = string.Format("{0}...", msg);
					}
					else
					{
						this._simpleWindowLabels[7].text = string.Empty;
						this._simpleWindowLabels[8].text = string.Empty;
						trimAgain = true;
					}
				}
				else if (0 < this._simpleWindowLabels[7].text.Length)
				{
					if (4 < this._simpleWindowLabels[7].text.Length)
					{
						msg = this._simpleWindowLabels[7].text;
						msg = msg.Remove(msg.Length - 4);
						this._simpleWindowLabels[7].text = string.Format("{0}...", msg);
					}
					else
					{
						this._simpleWindowLabels[6].text = string.Empty;
						this._simpleWindowLabels[7].text = string.Empty;
						trimAgain = true;
					}
				}
				else if (0 < this._simpleWindowLabels[5].text.Length)
				{
					if (4 < this._simpleWindowLabels[5].text.Length)
					{
						msg = this._simpleWindowLabels[5].text;
						msg = msg.Remove(msg.Length - 4);
						this._simpleWindowLabels[5].text = string.Format("{0}...", msg);
					}
					else
					{
						this._simpleWindowLabels[4].text = string.Empty;
						this._simpleWindowLabels[5].text = string.Empty;
						trimAgain = true;
					}
				}
				else if (0 < this._simpleWindowLabels[4].text.Length && !this._simpleWindowLabels[4].text.Contains("[E7D1BC]"))
				{
					if (4 < this._simpleWindowLabels[4].text.Length)
					{
						msg = this._simpleWindowLabels[4].text;
						msg = msg.Remove(msg.Length - 4);
						this._simpleWindowLabels[4].text = string.Format("{0}...", msg);
					}
					else
					{
						this._simpleWindowLabels[3].text = string.Empty;
						this._simpleWindowLabels[4].text = string.Empty;
						trimAgain = true;
					}
				}
				else if (0 < this._simpleWindowLabels[0].text.Length)
				{
					if (4 < this._simpleWindowLabels[0].text.Length)
					{
						msg = this._simpleWindowLabels[0].text;
						msg = msg.Remove(msg.Length - 4);
						this._simpleWindowLabels[0].text = string.Format("{0}...", msg);
					}
					else
					{
						this._simpleWindowLabels[0].text = string.Empty;
					}
				}
				else
				{
					this._simpleWindowLabels[0].text = string.Empty;
					break;
				}
			}
			// Second fitting step. Empty labels are deactivated and the widths of the rest are
			// added up, with lastLabelIndex ending at the highest non-empty index. The limit is
			// 468 when the grade sprite is showing and 518 without it.
			int totalWidth = 0;
			int lastLabelIndex = 0;
			for (int k = 0; k < this._simpleWindowLabels.Length; k++)
			{
				if (!string.IsNullOrEmpty(this._simpleWindowLabels[k].text))
				{
					this._simpleWindowLabels[k].gameObject.SetActive(true);
					totalWidth += this._simpleWindowLabels[k].width;
					lastLabelIndex = k;
				}
				else
				{
					this._simpleWindowLabels[k].gameObject.SetActive(false);
				}
			}
			int widthLimit = 0;
			if (this._simpleWindowSprite.gameObject.activeSelf)
			{
				widthLimit = 468;
			}
			else
			{
				widthLimit = 518;
			}
			if (totalWidth > widthLimit)
			{
				int trimmedWidth = 0;
				// This step only cuts a last label that carries NGUI's colour-close tag "[-]". Its
				// last three characters, the tag when it ends the text, are removed, characters
				// then come off one at a time until the total fits, and "...[-]" closes it again.
				if (this._simpleWindowLabels[lastLabelIndex].text.Contains("[-]"))
				{
					int otherLabelsWidth = totalWidth - this._simpleWindowLabels[lastLabelIndex].width;
					this._simpleWindowLabels[lastLabelIndex].text = this._simpleWindowLabels[lastLabelIndex].text.Remove(this._simpleWindowLabels[lastLabelIndex].text.Length - 3);
					// otherLabelsWidth is the width of every label except the one being cut, so each pass
					// tests the new total. For example, with otherLabelsWidth = 400 and a limit of 468, the
					// loop stops once this label is 68 wide or less.
					for (trimmedWidth = otherLabelsWidth + this._simpleWindowLabels[lastLabelIndex].width; trimmedWidth > widthLimit; trimmedWidth = otherLabelsWidth + this._simpleWindowLabels[lastLabelIndex].width)
					{
						this._simpleWindowLabels[lastLabelIndex].text = this._simpleWindowLabels[lastLabelIndex].text.Remove(this._simpleWindowLabels[lastLabelIndex].text.Length - 1);
					}
					this._simpleWindowLabels[lastLabelIndex].text = string.Format("{0}...[-]", this._simpleWindowLabels[lastLabelIndex].text);
				}
			}
			// Restarting the coroutine by name resets the three-second timer, so a burst of lines
			// keeps the strip open until three seconds after the last one.
			base.StopCoroutine("HideSimpleChatWindow");
			base.StartCoroutine("HideSimpleChatWindow");
		}
		// Marks the channel as joined. The strip condition above and Recv_S2C_Chat_Channel both
		// read this flag.
		this._isJoinChannel = true;
		this.showRollingSubtitlesMsg();
	}

	/// <summary>
	/// Sends announcements to RollSubtitlesManager. The listed text and chat types return at once,
	/// so types such as kGetDrawHero or kVipUpGrade pass. The non-empty labels are joined in index
	/// order after the "[00ff00]" colour tag, with "[ffffff]" placed before label 3, the sender
	/// name.
	/// </summary>
	private void showRollingSubtitlesMsg()
	{
		if (this._thisType == ChattingUI.ChatType.kUnknown || this._thisType == ChattingUI.ChatType.kNotify || this._thisType == ChattingUI.ChatType.kTip || this._thisType == ChattingUI.ChatType.kAchievement || this._thisType == ChattingUI.ChatType.kChat || this._thisType == ChattingUI.ChatType.kRestrictChat || this._thisType == ChattingUI.ChatType.kWarningChat || this._thisType == ChattingUI.ChatType.kGuild || this._thisType == ChattingUI.ChatType.kChatPrivateSend || this._thisType == ChattingUI.ChatType.kChatPrivateRecv)
		{
			return;
		}
		string subtitle = "[00ff00]";
		string labelText = null;
		for (int i = 0; i < this._simpleWindowLabels.Length; i++)
		{
			labelText = this._simpleWindowLabels[i].text;
			if (!string.IsNullOrEmpty(labelText))
			{
				if (i == 3)
				{
					subtitle = subtitle + "[ffffff]" + labelText;
				}
				else
				{
					subtitle += labelText;
				}
			}
		}
		// The prefix is eight characters long, so a length over 8 means at least one label added
		// text.
		if (subtitle.Length > 8)
		{
			RollSubtitlesManager.Instance.EnqueueTitles(subtitle);
		}
	}

	/// <summary>
	/// An empty field sends nothing. Negative numbers are made positive, so "-7" asks for channel
	/// 7. Text that int.Parse cannot read throws before the field is cleared.
	/// </summary>
	public void OnChatChannelChange()
	{
		string channelText = this._channelChangeInput.value;
		if (!string.IsNullOrEmpty(channelText))
		{
			int channel = int.Parse(channelText);
			if (channel < 0)
			{
				channel *= -1;
			}
			this.Send_C2S_Chat_Channel(channel);
		}
		this._channelChangeInput.value = string.Empty;
	}

	private void Josa(string txt)
	{
	}

	public void FirstChannelJoin()
	{
		// _isJoinChannel is cleared here, so the check below always passes. The -1 request is the
		// first join, and Recv_S2C_Chat_Channel accepts its reply even when it reports failure.
		this._isJoinChannel = false;
		if (!this._isJoinChannel)
		{
			this.Send_C2S_Chat_Channel(-1);
		}
	}

	/// <summary>
	/// Asks the visible tab's table, or every private room's table, to lay out again. It also stops
	/// the spring motion and snaps the drag camera back to the origin.
	/// </summary>
	private void SlotReposition()
	{
		if (this.b_IsGuildShow)
		{
			this.GuildChatTable.repositionNow = true;
			this.GuildChatSpring.enabled = false;
			this.GuildChatDragCamera.transform.localPosition = Vector3.zero;
		}
		else if (this.b_IsPrivateShow)
		{
			for (int i = 0; i < this._privateChatRoot.Count; i++)
			{
				this._privateChatRoot[i].GetComponent<UITable>().repositionNow = true;
			}
			this.PrivateChatSpring.enabled = false;
			this.PrivateChatDragCamera.transform.localPosition = Vector3.zero;
		}
		else
		{
			this._chatMsgRoot.repositionNow = true;
			this._springPosition.enabled = false;
			this._draggableCamera.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// For kItem and kPlace, returns only the particle text from the language table. An empty word
	/// or kUnknown returns the input unchanged.
	/// </summary>
	public string GetJosa(string koreanWord, ChattingUI.JosaType josaType)
	{
		if (!string.IsNullOrEmpty(koreanWord) && josaType != ChattingUI.JosaType.kUnknown)
		{
			bool hasFinalConsonant = false;
			char lastChar = koreanWord[koreanWord.Length - 1];
			// Hangul syllables run from '가' to '힣' and each block of 28 shares one vowel; a
			// nonzero remainder of (lastChar - '가') % 28 means the last syllable ends in a final
			// consonant, which selects the "eul" particle instead of "reul". Example: '책' is
			// 0xCC45, offset 0x4A05 = 18949, 18949 % 28 = 21, so it takes "eul". Characters
			// outside the Hangul range fall through to "reul".
			if (lastChar >= '가' && lastChar <= '힣' && (lastChar - '가') % '\u001c' != '\0')
			{
				hasFinalConsonant = true;
			}
			switch (josaType)
			{
			case ChattingUI.JosaType.kItem:
			case ChattingUI.JosaType.kPlace:
				if (hasFinalConsonant)
				{
					koreanWord = InGameMessageTable.GetPropertyFromLanguage("KoreanJosa_eul");
				}
				else
				{
					koreanWord = InGameMessageTable.GetPropertyFromLanguage("KoreanJosa_reul");
				}
				break;
			}
		}
		return koreanWord;
	}

	/// <summary>
	/// Builds hero name markup. The colour tag is the StringNote of the
	/// HeroGradeColor_&lt;gradeColors&gt; global row. Example with tag T, grade 5, name "Knight"
	/// and quality text Q: "T5★Q(Knight)[-]". The diamond types leave out grade and quality. A
	/// grade of zero or less, an empty name, or a missing or empty row returns the name unchanged.
	/// </summary>
	public string GetColorName(int grade, int gradeColors, string name, int quality = 0)
	{
		string colorName = string.Empty;
		if (0 < grade && !string.IsNullOrEmpty(name))
		{
			string key = "HeroGradeColor_" + gradeColors;
			GlobalTableData property = Table<GlobalTableData>.GetProperty(key);
			if (property != null)
			{
				key = property.StringNote;
			}
			else
			{
				key = null;
			}
			if (!string.IsNullOrEmpty(key))
			{
				if (this._thisType == ChattingUI.ChatType.kMakeDiamond || this._thisType == ChattingUI.ChatType.kDragonBoxDiamond)
				{
					colorName = string.Format("{0}{1}[-]", key, name);
				}
				else
				{
					colorName = string.Format("{0}{1}★{3}({2})[-]", new object[]
					{
						key,
						grade,
						name,
						ItemInven.Instance.GetItemGradeToString(quality)
					});
				}
			}
			else
			{
				colorName = name;
			}
		}
		else
		{
			colorName = name;
		}
		return colorName;
	}

	/// <summary>
	/// Item version of GetColorName. The colour row is chosen by the grade itself,
	/// HeroGradeColor_&lt;grade&gt;, and the output format is the same. Every call in this class
	/// passes quality 0.
	/// </summary>
	public string GetColorNameItem(int grade, string name, int quality = 0)
	{
		string colorName = string.Empty;
		if (0 < grade && !string.IsNullOrEmpty(name))
		{
			string key = "HeroGradeColor_" + grade;
			GlobalTableData property = Table<GlobalTableData>.GetProperty(key);
			if (property != null)
			{
				key = property.StringNote;
			}
			else
			{
				key = null;
			}
			if (!string.IsNullOrEmpty(key))
			{
				if (this._thisType == ChattingUI.ChatType.kMakeDiamond || this._thisType == ChattingUI.ChatType.kDragonBoxDiamond)
				{
					colorName = string.Format("{0}{1}[-]", key, name);
				}
				else
				{
					colorName = string.Format("{0}{1}★{3}({2})[-]", new object[]
					{
						key,
						grade,
						name,
						ItemInven.Instance.GetItemGradeToString(quality)
					});
				}
			}
			else
			{
				colorName = name;
			}
		}
		else
		{
			colorName = name;
		}
		return colorName;
	}

	/// <summary>
	/// Adds a plain text line from outside. msgType 0 uses the public ring with the given drag
	/// camera, 1 the given private room, and 2 the guild ring. Any other msgType, or an empty msg,
	/// changes nothing. The slot is filled with Setup(msg, true) and the pop-up strip is not
	/// touched.
	/// </summary>
	public void SetupChattingSlot(int msgType, UIDraggableCamera dragCameta, string msg, PrivateChattingUI privateChat = null)
	{
		if (string.IsNullOrEmpty(msg))
		{
			return;
		}
		ChattingUISlot chattingUISlot = null;
		UIDraggableCamera uIDraggableCamera = null;
		if (msgType == 0)
		{
			chattingUISlot = this._chatMsgSlotList[29];
			this._chatMsgSlotList.Insert(0, chattingUISlot);
			this._chatMsgSlotList.RemoveAt(30);
			uIDraggableCamera = dragCameta;
			if (this._currentChatLine < 12)
			{
				this._currentChatLine++;
			}
			else if (uIDraggableCamera.scale.y == 0f && 12 <= this._currentChatLine)
			{
				uIDraggableCamera.scale.y = 1f;
			}
			for (int i = 0; i < 30; i++)
			{
				this._chatMsgSlotList[i].name = string.Format("ChattingUISlot{0}", i.ToString("00"));
			}
		}
		else if (msgType == 1)
		{
			chattingUISlot = privateChat.m_PrivateChatMsgSlotList[29];
			privateChat.m_PrivateChatMsgSlotList.Insert(0, chattingUISlot);
			privateChat.m_PrivateChatMsgSlotList.RemoveAt(30);
			uIDraggableCamera = this.PrivateChatDragCamera;
			if (privateChat._currentChatLine < 12)
			{
				privateChat._currentChatLine++;
			}
			else if (uIDraggableCamera.scale.y == 0f && 12 <= privateChat._currentChatLine)
			{
				uIDraggableCamera.scale.y = 1f;
			}
			for (int j = 0; j < 30; j++)
			{
				privateChat.m_PrivateChatMsgSlotList[j].name = string.Format("ChattingUISlot{0}", j.ToString("00"));
			}
		}
		else if (msgType == 2)
		{
			chattingUISlot = this.m_GuildChatMsgSlotList[29];
			this.m_GuildChatMsgSlotList.Insert(0, chattingUISlot);
			this.m_GuildChatMsgSlotList.RemoveAt(30);
			uIDraggableCamera = this.GuildChatDragCamera;
			if (this.m_CurrentGuildLine < 6)
			{
				this.m_CurrentGuildLine++;
			}
			else if (uIDraggableCamera.scale.y == 0f && 6 <= this.m_CurrentGuildLine)
			{
				uIDraggableCamera.scale.y = 1f;
			}
			for (int k = 0; k < 30; k++)
			{
				this.m_GuildChatMsgSlotList[k].name = string.Format("GuildChattingUISlot{0}", k.ToString("00"));
			}
		}
		if (chattingUISlot != null)
		{
			chattingUISlot.Setup(msg, true);
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Escape closes one layer per press, innermost first. With chat open and SomeoneUI's info view
	/// showing, a message box closes first, an open HelpUI takes the key, then the item popup
	/// closes, then CommonUI closes together with the info view. Otherwise CommonInfoUI, then a
	/// message box, and last the chat itself through OnClickExit. With chat closed, only the
	/// SomeoneUI chain is handled.
	/// </summary>
	private void LateUpdate()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (this._isShow)
			{
				if (SomeoneUI.Instance != null && SomeoneUI.Instance.gameObject.activeSelf && SomeoneUI.Instance._infoUI != null && SomeoneUI.Instance._infoUI.gameObject.activeSelf)
				{
					if (MessageBoxUI.Instance != null && MessageBoxUI.Instance.gameObject.activeSelf)
					{
						MessageBoxUI.Instance.Hide();
						return;
					}
					if (HelpUI.Instance != null && HelpUI.Instance.gameObject.activeSelf)
					{
						return;
					}
					if (CommonUI.Instance != null && CommonUI.Instance._s4ItemInfoPopup != null && CommonUI.Instance._s4ItemInfoPopup.gameObject.activeSelf)
					{
						CommonUI.Instance._s4ItemInfoPopup.Hide();
						return;
					}
					if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
					{
						CommonUI.Instance.Hide();
					}
					SomeoneUI.Instance._infoUI.Hide();
				}
				else if (CommonInfoUI.Instance != null && CommonInfoUI.Instance.gameObject.activeSelf)
				{
					if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
					{
						CommonUI.Instance.Hide();
					}
					CommonInfoUI.Instance.Hide();
				}
				else if (MessageBoxUI.Instance != null && MessageBoxUI.Instance.gameObject.activeSelf)
				{
					MessageBoxUI.Instance.Hide();
				}
				else
				{
					this.OnClickExit();
				}
			}
			else if (SomeoneUI.Instance != null && SomeoneUI.Instance.gameObject.activeSelf && SomeoneUI.Instance._infoUI != null && SomeoneUI.Instance._infoUI.gameObject.activeSelf)
			{
				if (MessageBoxUI.Instance != null && MessageBoxUI.Instance.gameObject.activeSelf)
				{
					MessageBoxUI.Instance.Hide();
					return;
				}
				if (HelpUI.Instance != null && HelpUI.Instance.gameObject.activeSelf)
				{
					return;
				}
				if (CommonUI.Instance != null && CommonUI.Instance._s4ItemInfoPopup != null && CommonUI.Instance._s4ItemInfoPopup.gameObject.activeSelf)
				{
					CommonUI.Instance._s4ItemInfoPopup.Hide();
					return;
				}
				if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
				{
					CommonUI.Instance.Hide();
				}
				SomeoneUI.Instance._infoUI.Hide();
			}
		}
	}

	/// <summary>
	/// The tab switches set the two flags that Show and SlotReposition read to choose the active
	/// list. The guild tab also copies SociatyInfo's guild notice when there is one.
	/// </summary>
	private void ShowGuildChat()
	{
		this.b_IsGuildShow = true;
		this.b_IsPrivateShow = false;
		this.NormalObj.gameObject.SetActive(false);
		this.PrivateObj.gameObject.SetActive(false);
		this.GuildObj.gameObject.SetActive(true);
		if (SociatyInfo.Instance != null && SociatyInfo.Instance.GuildNoticeInfo != null)
		{
			this.GuildNoticeLabel.text = SociatyInfo.Instance.GuildNoticeInfo.notice;
		}
		for (int i = 0; i < 30; i++)
		{
			this.m_GuildChatMsgSlotList[i]._MsgTable.Reposition();
		}
		this.SlotReposition();
	}

	private void ShowNormalChat()
	{
		this.b_IsGuildShow = false;
		this.b_IsPrivateShow = false;
		this.NormalObj.gameObject.SetActive(true);
		this.PrivateObj.gameObject.SetActive(false);
		this.GuildObj.gameObject.SetActive(false);
		for (int i = 0; i < 30; i++)
		{
			this._chatMsgSlotList[i]._MsgTable.Reposition();
		}
		this.SlotReposition();
	}

	/// <summary>
	/// With isService false the player opened the tab: it becomes the visible tab and the
	/// new-message sign goes off. With isService true, from an incoming line, the tab is left as it
	/// is and the sign lights when the window is closed, another tab is showing, or no room is
	/// selected.
	/// </summary>
	private void ShowPrivateChat(string userid = "", string username = "", bool isService = false)
	{
		if (!isService)
		{
			this.b_IsGuildShow = false;
			this.b_IsPrivateShow = true;
			this.NormalObj.gameObject.SetActive(false);
			this.PrivateObj.gameObject.SetActive(true);
			this.GuildObj.gameObject.SetActive(false);
			this.PrivateChatNewSign.SetActive(false);
		}
		else if (isService)
		{
			if (!this._isShow)
			{
				this.PrivateChatNewSign.SetActive(true);
			}
			else if (!this.b_IsPrivateShow)
			{
				this.PrivateChatNewSign.SetActive(true);
			}
			else if (this.cur_privateChat == null)
			{
				this.PrivateChatNewSign.SetActive(true);
			}
		}
		// With a user id and name, the user is added to the partner list, made the current partner
		// and given a room. Without them, only the rooms are laid out again.
		if (!string.IsNullOrEmpty(userid) && !string.IsNullOrEmpty(username))
		{
			PrivateChatUserInfo privateChatUserInfo = new PrivateChatUserInfo(userid, username);
			this.SetPrivateChatLabel(privateChatUserInfo);
			this.cur_privateChatUser = privateChatUserInfo;
			// The private toggle is switched only for player-opened calls while the window is
			// closed.
			if (!isService && !this._isShow)
			{
				this.PrivateToggle.GetComponent<UIToggle>().value = true;
			}
			for (int i = 0; i < this._privateChatRoot.Count; i++)
			{
				this._privateChatRoot[i].Reposition();
			}
			this.SlotReposition();
			this.ShowPrivateChatSlot(userid, username);
			return;
		}
		for (int j = 0; j < this._privateChatRoot.Count; j++)
		{
			this._privateChatRoot[j].Reposition();
		}
		this.SlotReposition();
	}

	private void SetPrivateChatLabel(PrivateChatUserInfo chatUserInfo)
	{
		if (chatList.Count > 0)
		{
			for (int i = 0; i < chatList.Count; i++)
			{
				if (chatUserInfo.user_name == chatList[i].user_name)
				{
					this._ChatChooseList.value = chatUserInfo.user_name;
					this._ChatChooseLabel.text = chatUserInfo.user_name;
					return;
				}
			}
			if (chatList.Count < 8)
			{
				chatList.Add(chatUserInfo);
			}
			else
			{
				this.InsertChatList(chatUserInfo);
			}
			this.SetPopupList();
			this._ChatChooseLabel.text = chatUserInfo.user_name;
		}
		else
		{
			chatList.Add(chatUserInfo);
			this.SetPopupList();
			this._ChatChooseLabel.text = chatUserInfo.user_name;
		}
	}

	/// <summary>
	/// Shifts every entry one place left, losing index 0, and writes the new user into the last
	/// place, so the count stays the same.
	/// </summary>
	private void InsertChatList(PrivateChatUserInfo userInfo_to_insert)
	{
		for (int i = 1; i < chatList.Count; i++)
		{
			chatList[i - 1] = chatList[i];
		}
		chatList[chatList.Count - 1] = userInfo_to_insert;
	}

	/// <summary>
	/// The first change after Localization is ignored. Choosing the friend entry opens the friend
	/// list. Choosing a stored name opens that room, unless an incoming private line caused the
	/// change, in which case isFromPrivateRecv is cleared instead.
	/// </summary>
	public void OnPopuplistValueChange()
	{
		if (this.bFirstValueChange)
		{
			this.bFirstValueChange = false;
			return;
		}
		if (this._ChatChooseList.value == InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Firend"))
		{
			this.ShowFriendList();
			return;
		}
		if (this._ChatChooseList.value != InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Firend"))
		{
			for (int i = 0; i < chatList.Count; i++)
			{
				if (chatList[i].user_name == this._ChatChooseList.value)
				{
					Debug.Log("这里？？？");
					if (this.isFromPrivateRecv)
					{
						this.isFromPrivateRecv = false;
						return;
					}
					this.OnShowPrivateChat(chatList[i].user_uid, chatList[i].user_name, false);
					return;
				}
			}
		}
	}

	private void ShowFriendList()
	{
		this._privateFriendUI.Show();
	}

	private void HideFriendList()
	{
		this._privateFriendUI.Hide();
	}

	/// <summary>
	/// Hides every room, then walks the first chatList.Count rooms, so _privateChatRoot needs at
	/// least as many rooms as there are stored partners. A room that already holds userid is shown,
	/// made current, and ends the search.
	/// </summary>
	private void ShowPrivateChatSlot(string userid, string username)
	{
		this.HideAllPrivateSlot();
		if (chatList.Count == 0)
		{
			return;
		}
		for (int i = 0; i < chatList.Count; i++)
		{
			if (this._privateChatRoot[i].userInfo != null && !string.IsNullOrEmpty(this._privateChatRoot[i].userInfo.user_uid))
			{
				if (this._privateChatRoot[i].userInfo.user_uid == userid)
				{
					this._privateChatRoot[i].userInfo = new PrivateChatUserInfo(userid, username);
					this.PrivateChatDragCamera.rootForBounds = this._privateChatRoot[i].transform;
					this._privateChatRoot[i].Show();
					this.cur_privateChat = this._privateChatRoot[i];
					return;
				}
				// An empty room, or reaching the last stored partner with no match, claims the
				// next room in turn. lastPrivateInsertIndex goes -1, 0, 1 up to 7, then back to 0,
				// and the claimed room's previous user is replaced.
				if (i == chatList.Count - 1)
				{
					if (this.lastPrivateInsertIndex < 7)
					{
						this.lastPrivateInsertIndex++;
					}
					else
					{
						this.lastPrivateInsertIndex = 0;
					}
					this._privateChatRoot[this.lastPrivateInsertIndex].userInfo = new PrivateChatUserInfo(userid, username);
					this.PrivateChatDragCamera.rootForBounds = this._privateChatRoot[this.lastPrivateInsertIndex].transform;
					this._privateChatRoot[this.lastPrivateInsertIndex].Show();
					this.cur_privateChat = this._privateChatRoot[this.lastPrivateInsertIndex];
				}
			}
			else
			{
				if (this.lastPrivateInsertIndex < 7)
				{
					this.lastPrivateInsertIndex++;
				}
				else
				{
					this.lastPrivateInsertIndex = 0;
				}
				this._privateChatRoot[this.lastPrivateInsertIndex].userInfo = new PrivateChatUserInfo(userid, username);
				this.PrivateChatDragCamera.rootForBounds = this._privateChatRoot[this.lastPrivateInsertIndex].transform;
				this._privateChatRoot[this.lastPrivateInsertIndex].Show();
				this.cur_privateChat = this._privateChatRoot[this.lastPrivateInsertIndex];
			}
		}
	}

	private void HideAllPrivateSlot()
	{
		for (int i = 0; i < this._privateChatRoot.Count; i++)
		{
			this._privateChatRoot[i].Hide();
		}
	}

	/// <summary>
	/// Rebuilds the drop-down with the friend entry first, then the stored partner names in order.
	/// The selection follows _ChatChooseLabel unless that label still shows the tip text.
	/// </summary>
	private void SetPopupList()
	{
		this._ChatChooseList.items.Clear();
		this._ChatChooseList.items.Add(InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Firend"));
		for (int i = 0; i < chatList.Count; i++)
		{
			this._ChatChooseList.items.Add(chatList[i].user_name);
		}
		if (this._ChatChooseLabel.text != InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Tips"))
		{
			this._ChatChooseList.value = this._ChatChooseLabel.text;
		}
	}

	public void OnShowNormalChatBtnClick()
	{
		this.PrivateMask.SetActive(false);
		this.GuildMask.SetActive(false);
		this.ShowNormalChat();
	}

	public void OnShowPrivateChatBtnClick()
	{
		this.PrivateMask.SetActive(false);
		this.GuildMask.SetActive(false);
		this.ShowPrivateChat(string.Empty, string.Empty, false);
	}

	/// <summary>
	/// The first call leaves PrivateMask and GuildMask as they are; every later call hides them.
	/// </summary>
	public void OnShowPrivateChat(string user_id, string user_name, bool isService = false)
	{
		if (this.isFirstPrivateRecv)
		{
			this.isFirstPrivateRecv = false;
		}
		else
		{
			this.PrivateMask.SetActive(false);
			this.GuildMask.SetActive(false);
		}
		this.ShowPrivateChat(user_id, user_name, isService);
	}

	public void OnClickPrivateMask()
	{
		this.PrivateMask.SetActive(false);
		this.GuildMask.SetActive(false);
		this.PrivateToggle.GetComponent<UIToggle>().value = true;
		this.ShowPrivateChat(string.Empty, string.Empty, false);
	}

	/// <summary>
	/// The toggle is switched only when the guild tab is clickable, but the guild list is shown
	/// either way.
	/// </summary>
	public void OnClickGuildMask()
	{
		this.PrivateMask.SetActive(false);
		this.GuildMask.SetActive(false);
		if (this.m_GuildTab.collider.enabled)
		{
			this.GuildToggle.GetComponent<UIToggle>().value = true;
		}
		this.ShowGuildChat();
	}

	public void OnShowGuildChatBtnClick()
	{
		this.PrivateMask.SetActive(false);
		this.GuildMask.SetActive(false);
		this.ShowGuildChat();
	}

	public void OnClickMask()
	{
		this.HideFriendList();
	}

	/// <summary>
	/// Type 51 is the value of ChatType.kGuild. The text comes from _chatSendMsg, which
	/// OnGuildChatInputSubmit assigns before the call.
	/// </summary>
	private void Send_C2S_Guild_Chat_Send(string str)
	{
		CPacket cPacket = new CPacket();
		C2S_Guild_Chat_Send c2S_Guild_Chat_Send = new C2S_Guild_Chat_Send();
		c2S_Guild_Chat_Send.type = 51;
		c2S_Guild_Chat_Send.sendMsg = this._chatSendMsg;
		cPacket.AddBsonPacket<C2S_Guild_Chat_Send>(c2S_Guild_Chat_Send, PacketType.Guild_Chat_Send);
		ClientSocket.Instance.SendPacket(cPacket);
	}

	/// <summary>
	/// Dispatches on the type number, whose values match ChatType. 51 (kGuild) goes to the guild
	/// list, 52 to the notice label and GuildManageUI, 53 to a message box, 56 and 57 to message
	/// boxes tied to GuildPVPInfo, and 58 to a rolling subtitle. Any other type becomes a log line
	/// built from the GuildMessageTableData row of the same number.
	/// </summary>
	private void Recv_S2C_Guild_Chat_Recv(CPacket packet)
	{
		if (packet != null)
		{
			this.m_GuildChatRecv = packet.GetBsonPacket<S2C_Guild_Chat_Recv>();
			// pvpGradeData is shared with public chat. Each incoming guild or public line replaces
			// it before AddChatMessage reads it for the grade icon.
			this.pvpGradeData = Table<PvPGradeTableData>.GetProperty(this.m_GuildChatRecv.pvpGrade);
			if (this.m_GuildChatRecv != null)
			{
				if (this.m_GuildChatRecv.type == 51)
				{
					this.AddChatMessage((ChattingUI.ChatType)this.m_GuildChatRecv.type, this.m_GuildChatRecv.recvChatMsg, true, null);
				}
				else if (this.m_GuildChatRecv.type == 52)
				{
					this.GuildNoticeLabel.text = this.m_GuildChatRecv.recvChatMsg;
					if (GuildManageUI.Instance != null)
					{
						GuildManageUI.Instance.GetNoticeWindow().SetNoticeText(this.m_GuildChatRecv.recvChatMsg);
					}
				}
				else if (this.m_GuildChatRecv.type == 53)
				{
					MessageBoxUI.Instance.PushMessageBox(this.m_GuildChatRecv.recvChatMsg);
					if (GuildManageUI.Instance != null)
					{
						GuildManageUI.Instance.GetNoticeWindow().SetPushText(this.m_GuildChatRecv.recvChatMsg);
					}
				}
				else if (this.m_GuildChatRecv.type == 56)
				{
					string pvpStartMsg = string.Format(Table<GuildMessageTableData>.GetProperty(15).Tip, this.m_GuildChatRecv.userName, this.m_GuildChatRecv.target);
					MessageBoxUI.Instance.PushMessageBox(pvpStartMsg, GuildPVPInfo.Instance.gameObject, "GuildPVPStartCountTime");
				}
				else if (this.m_GuildChatRecv.type == 57)
				{
					string pvpWinMsg = string.Format(Table<GuildMessageTableData>.GetProperty(17).Tip, this.m_GuildChatRecv.target);
					MessageBoxUI.Instance.PushMessageBox(pvpWinMsg, GuildPVPInfo.Instance.gameObject, "GuildPVPWin");
				}
				else if (this.m_GuildChatRecv.type == 58)
				{
					// Rows 15, 17 and 13 of GuildMessageTableData supply the formats for types 56,
					// 57 and 58. For 58 the message text is a boss type number, read with
					// int.Parse and looked up in TranScriptTable for the name.
					string bossSubtitle = string.Format(Table<GuildMessageTableData>.GetProperty(13).Tip, this.m_GuildChatRecv.userName, TranScriptTable.GetPropertyFromBossType(int.Parse(this.m_GuildChatRecv.recvChatMsg)).Name);
					RollSubtitlesManager.Instance.EnqueueTitles(bossSubtitle);
				}
				else
				{
					if (string.IsNullOrEmpty(this.m_GuildChatRecv.recvChatMsg))
					{
						this.m_GuildChatRecv.recvChatMsg = string.Empty;
					}
					string logLine = string.Empty;
					if (Table<GuildMessageTableData>.GetProperty(this.m_GuildChatRecv.type) != null)
					{
						logLine = string.Format(Table<GuildMessageTableData>.GetProperty(this.m_GuildChatRecv.type).Tip, this.m_GuildChatRecv.userName, this.m_GuildChatRecv.target);
						// Type 1 is cast to kNotify and also goes to the guild list through
						// AddChatMessage.
						if (this.m_GuildChatRecv.type == 1)
						{
							this.AddChatMessage((ChattingUI.ChatType)this.m_GuildChatRecv.type, logLine, true, null);
						}
						logLine = "\n" + logLine;
					}
					if (this._lblNotice != null && this.GuildMessageDragCamera != null)
					{
						// Each log line is appended with a leading newline; a type with no table
						// row appends nothing. Dragging turns on from two lines, using the same
						// height-per-line estimate as the channel notice.
						this.GuildMessageLabel.text += logLine;
						int lineCount = this.GuildMessageLabel.height / (this.GuildMessageLabel.fontSize + this.GuildMessageLabel.spacingY);
						if (2 <= lineCount)
						{
							this.GuildMessageDragCamera.scale.y = 1f;
						}
						else
						{
							this.GuildMessageDragCamera.scale.y = 0f;
						}
					}
					// Type 5 whose target is this player's own nickname is passed to
					// SociatyInfo.OnRecvExitNickMessage.
					if (this.m_GuildChatRecv.type == 5 && this.m_GuildChatRecv.target.Equals(UserInfo.Instance.UserInfoData.nickname))
					{
						SociatyInfo.Instance.OnRecvExitNickMessage();
					}
				}
			}
			return;
		}
		Debug.Log("Empty guild Receive Packet");
	}

	/// <summary>
	/// Any reply closes the ConnectUI overlay. On success the shield list is requested again, so
	/// later filtering uses the new entry.
	/// </summary>
	private void Recv_S2C_Chat_Shield_Add(CPacket packet)
	{
		if (packet != null)
		{
			ConnectUI.Instance.Hide();
			S2C_ChatShieldAdd bsonPacket = packet.GetBsonPacket<S2C_ChatShieldAdd>();
			switch ((AddShieldUserResult)bsonPacket.result)
			{
			case AddShieldUserResult.kSuccess:
				UserInfo.Instance.Send_C2S_ShieldList();
				break;
			case AddShieldUserResult.kInvalidError:
				break;
			}
		}
	}

	/// <summary>
	/// Echo of this player's own private line. The room whose user matches the recipient uid, the
	/// last such room, gets the line as kChatPrivateSend, or a not-online notice when the result is
	/// kInvalidError.
	/// </summary>
	private void Recv_S2C_Chat_Private_Send(CPacket packet)
	{
		if (packet != null)
		{
			ConnectUI.Instance.Hide();
			S2C_Chat_Private_Send bsonPacket = packet.GetBsonPacket<S2C_Chat_Private_Send>();
			PrivateChattingUI tmpRoot = new PrivateChattingUI();
			for (int i = 0; i < this._privateChatRoot.Count; i++)
			{
				if (this._privateChatRoot[i].userInfo != null && bsonPacket.user_uid == this._privateChatRoot[i].userInfo.user_uid)
				{
					tmpRoot = this._privateChatRoot[i];
					Debug.Log("send = " + tmpRoot.userInfo.user_name);
				}
				else if (this._privateChatRoot[i].userInfo == null)
				{
					Debug.Log("i = " + i);
				}
			}
			switch ((PrivateChatResult)bsonPacket.result)
			{
			case PrivateChatResult.kSuccess:
				this.AddChatMessage(ChattingUI.ChatType.kChatPrivateSend, bsonPacket.recvChatMsg, false, tmpRoot);
				break;
			case PrivateChatResult.kInvalidError:
				this.AddChatMessage(ChattingUI.ChatType.kNotify, InGameMessageTable.GetPropertyFromLanguage("PrivateChat_NotOnline"), false, tmpRoot);
				break;
			}
		}
	}

	/// <summary>
	/// Drops lines from shielded users, except the player's own uid; lines with null text skip the
	/// check. isFromPrivateRecv is set first, so the drop-down change triggered below does not
	/// reopen a room. A sender with no room gets one through OnShowPrivateChat as a service call,
	/// and it becomes current. A sender who already has a room re-shows the current room instead.
	/// The line then goes into the sender's room.
	/// </summary>
	private void Recv_S2C_Chat_Private_Recv(CPacket packet)
	{
		if (packet != null)
		{
			S2C_Chat_Private_Recv bsonPacket = packet.GetBsonPacket<S2C_Chat_Private_Recv>();
			PrivateChattingUI tmpRoot = new PrivateChattingUI();
			if (bsonPacket != null)
			{
				if (bsonPacket.recvChatMsg != null && UserInfo.Instance.ShieldList.shield_list != null && bsonPacket.user_uid != ClientSocket.Instance._loginResult.userID)
				{
					for (int i = 0; i < UserInfo.Instance.ShieldList.shield_list.Length; i++)
					{
						if (bsonPacket.user_uid != null && bsonPacket.user_uid == UserInfo.Instance.ShieldList.shield_list[i].user_uid)
						{
							return;
						}
					}
				}
				for (int i = 0; i < this._privateChatRoot.Count; i++)
				{
					if (this._privateChatRoot[i].userInfo != null && bsonPacket.user_uid == this._privateChatRoot[i].userInfo.user_uid)
					{
						tmpRoot = this._privateChatRoot[i];
					}
				}
				this.isFromPrivateRecv = true;
				if (tmpRoot.userInfo == null)
				{
					this.OnShowPrivateChat(bsonPacket.user_uid, bsonPacket.user_name, true);
					tmpRoot = this.cur_privateChat;
				}
				else
				{
					this.OnShowPrivateChat(this.cur_privateChat.userInfo.user_uid, this.cur_privateChat.userInfo.user_name, true);
				}
				this.AddChatMessage(ChattingUI.ChatType.kChatPrivateRecv, bsonPacket.recvChatMsg, false, tmpRoot);
			}
		}
	}

	/// <summary>
	/// Sets the label's top and bottom gradient colours for PvP grade IDs 1001 to 1010. Any other
	/// ID leaves the gradient as it was.
	/// </summary>
	public void SetPVPGradeColor(int id, ref UILabel pvpGrade)
	{
		switch (id)
		{
		case 1001:
			pvpGrade.gradientTop = new Color32(161, 164, 164, 255);
			pvpGrade.gradientBottom = Color.white;
			break;
		case 1002:
			pvpGrade.gradientTop = new Color32(115, 248, 149, 255);
			pvpGrade.gradientBottom = Color.white;
			break;
		case 1003:
			pvpGrade.gradientTop = new Color32(4, 242, 64, 255);
			pvpGrade.gradientBottom = new Color32(250, 255, 156, 255);
			break;
		case 1004:
			pvpGrade.gradientTop = new Color32(84, 213, 255, 255);
			pvpGrade.gradientBottom = Color.white;
			break;
		case 1005:
			pvpGrade.gradientTop = new Color32(0, 213, 255, 255);
			pvpGrade.gradientBottom = new Color32(190, 150, 255, 255);
			break;
		case 1006:
			pvpGrade.gradientTop = new Color32(190, 150, 255, 255);
			pvpGrade.gradientBottom = Color.white;
			break;
		case 1007:
			pvpGrade.gradientTop = new Color32(145, 0, 255, 255);
			pvpGrade.gradientBottom = new Color32(255, 235, 178, 255);
			break;
		case 1008:
			pvpGrade.gradientTop = new Color32(255, 180, 68, 255);
			pvpGrade.gradientBottom = Color.white;
			break;
		case 1009:
			pvpGrade.gradientTop = new Color32(255, 153, 0, 255);
			pvpGrade.gradientBottom = new Color32(255, 250, 182, 255);
			break;
		case 1010:
			pvpGrade.gradientTop = new Color32(251, 255, 0, 255);
			pvpGrade.gradientBottom = new Color32(255, 164, 0, 255);
			break;
		}
	}

	/// <summary>
	/// VIP grade 0 gets one gradient and every other grade a second one. The caller turns on
	/// applyGradient itself.
	/// </summary>
	public void SetVIPColor(int grade, ref UILabel label)
	{
		switch (grade)
		{
		case 0:
			label.gradientTop = new Color32(111, 111, 111, 255);
			label.gradientBottom = new Color32(218, 221, 224, 255);
			break;
		default:
			label.gradientTop = new Color32(251, 255, 0, 255);
			label.gradientBottom = new Color32(240, 144, 70, 255);
			break;
		}
	}

	/// <summary>
	/// Set in Awake. Other scripts reach the chat through it, and duplicates destroy themselves.
	/// </summary>
	public static ChattingUI Instance;

	private ChattingUI.ShowType _showState;

	/// <summary>
	/// Index 0 is the full chat window and index 1 the pop-up strip. Show, Hide, AddChatMessage and
	/// HideSimpleChatWindow switch them.
	/// </summary>
	public GameObject[] _chatWindows;

	public UIInput _uiInput;

	public UILabel _channelLabel;

	public UIInput _channelChangeInput;

	/// <summary>
	/// Submit times in Time.realtimeSinceStartup seconds. _lastChatTime moves only when a public
	/// line is actually sent.
	/// </summary>
	private float _currentMsgTime;

	private float _lastChatTime;

	private float _currentGuildMsgTime;

	private float _lastGuildChatTime;

	/// <summary>
	/// Minimum seconds between two sends on the same channel. It stays zero until LoadGlobalValue
	/// runs.
	/// </summary>
	private float _chatInterval;

	/// <summary>
	/// The pop-up strip's labels, used as indexes 0 to 9 and renamed from ChattingUISlot.MsgType by
	/// AddChatMessage.
	/// </summary>
	public UILabel[] _simpleWindowLabels;

	public UITable _simpleWindowRoot;

	public UISprite _simpleWindowSprite;

	private S2C_Chat_Channel _prChattingChannel;

	/// <summary>
	/// Last public packet. AddChatMessage reads its sender, VIP level, grade and table ID, so it
	/// must belong to the line being shown.
	/// </summary>
	public S2C_Chat_Recv _prChattingRecvChat;

	private S2C_Chat_Notice _prChattingNoticeChat;

	/// <summary>
	/// Current channel. It stays -1 until a positive channel is accepted.
	/// </summary>
	private int _chatChannel = -1;

	private string _chatSendMsg = string.Empty;

	/// <summary>
	/// Last public line as actually sent. The repeat limit compares new input with it.
	/// </summary>
	private string _chatSendMsgBefore = string.Empty;

	public GameObject _chatMsgPrefab;

	/// <summary>
	/// Ring of 30 public slots, newest at index 0.
	/// </summary>
	private List<ChattingUISlot> _chatMsgSlotList = new List<ChattingUISlot>();

	public UITable _chatMsgRoot;

	public UIDraggableCamera _draggableCamera;

	public SpringPosition _springPosition;

	/// <summary>
	/// Public lines shown so far. It counts up to 12, then dragging is enabled.
	/// </summary>
	private int _currentChatLine;

	public UILabel _txtChangeChannel;

	public UILabel _txtChatInput;

	/// <summary>
	/// The limits below are read by LoadGlobalValue: window seconds, sends allowed per window,
	/// repeat count and block seconds.
	/// </summary>
	private int _chatRestrictionInputTimeRange;

	private int _chatRestrictionInputCount;

	private int _chatRestrictionSameCount;

	private int _chatRestrictionTime;

	/// <summary>
	/// Public counters for the rate and repeat limits.
	/// </summary>
	private int _restrictInputCount;

	private int _restrictSameCount;

	/// <summary>
	/// Start of the current public rate window. It is set only when a line goes out while the rate
	/// counter is zero.
	/// </summary>
	private float _restrictLastChatTime;

	private int _restrictGuildInputCount;

	private int _restrictGuildSameCount;

	private float _restrictGuildLastChatTime;

	/// <summary>
	/// Set by a filter hit on either submit path and cleared once the warning lines have been
	/// posted.
	/// </summary>
	private bool _isWarningChat;

	/// <summary>
	/// Warning lines split on '|', loaded on first use and kept.
	/// </summary>
	private string[] _warningMsg;

	public UILabel _lblNotice;

	public UIDraggableCamera _dragCameraNotice;

	private bool _isShow;

	/// <summary>
	/// Ring of 30 guild slots, newest at index 0.
	/// </summary>
	private List<ChattingUISlot> m_GuildChatMsgSlotList = new List<ChattingUISlot>();

	private string m_GuildChatSendMsgBefore = string.Empty;

	public UILabel[] StaticsGuildLabels;

	public UILabel GuildNoticeLabel;

	public UILabel GuildMessageLabel;

	public UIInput GuildChatInput;

	public GameObject NormalObj;

	public GameObject PrivateObj;

	public GameObject GuildObj;

	public UITable GuildLogTable;

	public UITable GuildChatTable;

	public UIDraggableCamera GuildChatDragCamera;

	public UIDraggableCamera GuildMessageDragCamera;

	public SpringPosition GuildChatSpring;

	/// <summary>
	/// Guild lines shown so far. It counts up to 6, then dragging is enabled.
	/// </summary>
	private int m_CurrentGuildLine;

	/// <summary>
	/// b_IsGuildShow and b_IsPrivateShow select the visible tab; when neither is set, the public
	/// tab is showing.
	/// </summary>
	private bool b_IsGuildShow;

	private bool b_IsPrivateShow;

	/// <summary>
	/// Last guild packet. AddChatMessage reads its sender fields for guild lines.
	/// </summary>
	private S2C_Guild_Chat_Recv m_GuildChatRecv;

	private UIButton m_GuildTab;

	public UILabel _NormalChatLabel;

	public UILabel _PrivateChatLabel;

	public UILabel _GuildChatLabel;

	public UILabel _ChatChooseLabel;

	/// <summary>
	/// Partner the private input sends to. It is null until a room has been opened.
	/// </summary>
	public PrivateChatUserInfo cur_privateChatUser;

	public UIPopupList _ChatChooseList;

	public GameObject CommonToggle;

	public GameObject PrivateToggle;

	public GameObject GuildToggle;

	public GameObject PrivateMask;

	public GameObject GuildMask;

	public PrivateFriendUI _privateFriendUI;

	private List<PrivateFriendSlotUI> _privateFriendSlotListUI = new List<PrivateFriendSlotUI>();

	/// <summary>
	/// Private rooms, reused in turn by ShowPrivateChatSlot.
	/// </summary>
	public List<PrivateChattingUI> _privateChatRoot;

	public UIInput PrivateChatInput;

	public SpringPosition PrivateChatSpring;

	public UIDraggableCamera PrivateChatDragCamera;

	/// <summary>
	/// Room currently shown, or null before any room has been opened.
	/// </summary>
	public PrivateChattingUI cur_privateChat;

	public UILabel privateFriendLabel;

	public GameObject PrivateChatNewSign;

	public UIViewport BtnViewport;

	public UIInput[] chatInputs;

	/// <summary>
	/// Index of the room claimed last. It starts at -1, so the first claim takes room 0.
	/// </summary>
	private int lastPrivateInsertIndex = -1;

	/// <summary>
	/// Set by Localization, so the first drop-down change event is ignored.
	/// </summary>
	private bool bFirstValueChange;

	/// <summary>
	/// Extra text for kMakeSpecialize, kMakeAwake and kNightDuel announcements, emptied after one
	/// use.
	/// </summary>
	public string StringSpecialization = string.Empty;

	/// <summary>
	/// Type of the line being added. GetColorName, GetColorNameItem and showRollingSubtitlesMsg
	/// read it.
	/// </summary>
	private ChattingUI.ChatType _thisType;

	/// <summary>
	/// Set by an incoming private line, so the drop-down change it causes is ignored once.
	/// </summary>
	public bool isFromPrivateRecv;

	public bool isFirstPrivateRecv;

	/// <summary>
	/// Grade row of the last public or guild sender, used for the strip icon.
	/// </summary>
	private PvPGradeTableData pvpGradeData;

	/// <summary>
	/// Cleared by FirstChannelJoin and set again when an AddChatMessage call reaches its end. It
	/// controls both the strip and how a channel reply is accepted.
	/// </summary>
	private bool _isJoinChannel;

	/// <summary>
	/// Server type numbers are cast directly to these values, so they must stay in step with the
	/// server. kCommon shares 0 with kUnknown, and kVipUpGrade is 70 even though it is listed after
	/// the 90s.
	/// </summary>
	public enum ChatType
	{
		kUnknown,
		kNotify,
		kNotice,
		kTip,
		kAchievement,
		kChat = 11,
		kChatPrivateSend,
		kChatPrivateRecv,
		kGetDrawHero = 21,
		kGetDrawPet,
		kGetDrawItem,
		kGetMixHero = 31,
		kGetMixItem,
		kGetEvolHero,
		kGetBuyHero,
		kGetAdvHero = 41,
		kGetAdvPet,
		kGetAdvItem,
		kGetMakeItem,
		kMakeDiamond,
		kMakeSpecialize,
		kDragonBoxItem,
		kDragonBoxDiamond,
		kMakeAwake,
		kGuild = 51,
		kGuildNotice,
		kGuildPush,
		kGuildRecvMenmber,
		kWorldBossKiller,
		kGuildPVPStart,
		kGuildPVPSuccessEnd,
		kGuildQuestTeam,
		kRestrictChat = 91,
		kWarningChat,
		kNightDuel,
		kVipUpGrade = 70,
		kCommon = 0
	}

	/// <summary>
	/// Results of the channel reply. Only kSuccess and kFail are handled by name; any other value
	/// is logged.
	/// </summary>
	public enum ResultType
	{
		kConnect = -1,
		kSuccess,
		kFail,
		kChannelUnknown = 11,
		kChannelFull,
		kChannelOver
	}

	/// <summary>
	/// kTopInfo marks chat opened over the top info bar, which Hide shows again.
	/// </summary>
	public enum ShowType
	{
		kUnKnown,
		kTopInfo
	}

	/// <summary>
	/// Selects the particle rule in GetJosa. kItem and kPlace make the same choice between eul and
	/// reul.
	/// </summary>
	public enum JosaType
	{
		kUnknown,
		kItem,
		kPlace
	}
}
