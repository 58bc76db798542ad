/*
 * Holds the private chat window's message slots and checks outgoing private messages before
 * sending. CreateChatSlot builds 30 ChattingUISlot children, and Reposition relies on all 30 being
 * there. CheckMsg applies a minimum interval, a repeated-message limit and a burst limit in that
 * order, sharing _restrictLastChatTime as the start of the restriction window. It then strips
 * markup, masks filtered words and truncates before handing the text to ChattingUI.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class PrivateChattingUI : MonoBehaviour {
	
	public PrivateChatUserInfo userInfo;
	public GameObject _chatMsgPrefab;
	public List<ChattingUISlot> m_PrivateChatMsgSlotList = new List<ChattingUISlot>();
	
	private float _currentMsgTime;
	private float _lastChatTime;
	
	private float _currentGuildMsgTime;
	private float _lastGuildChatTime;
	
	private int _restrictInputCount;
	private int _restrictSameCount;
	private float _restrictLastChatTime;
	
	private int _restrictGuildInputCount;
	private int _restrictGuildSameCount;
	private float _restrictGuildLastChatTime;
	
	private bool _isWarningChat = false;
	
	private string _chatSendMsgBefore = string.Empty;
	private string _chatSendMsg = string.Empty;
	
	public int _currentChatLine;	
	
	// Use this for initialization
	void Start () {
	}
	
	void Update () {
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Instantiates 30 slots; a failed instance or missing component stops creation early and
	/// leaves fewer.
	/// </summary>
	public void CreateChatSlot()
	{
		if( _chatMsgPrefab != null)
		{
			GameObject newSlot;			
			ChattingUISlot newUISlot;
			for( int i = 0; i < 30; ++i)
			{
				newSlot = NGUITools.AddChild(gameObject, _chatMsgPrefab);
				if( newSlot != null)
				{
					newUISlot = newSlot.GetComponent<ChattingUISlot>();
					if( newUISlot != null)
					{
						m_PrivateChatMsgSlotList.Add(newUISlot);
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
		}
	}
	
	/// <summary>
	/// Indexes all 30 slots, so it requires CreateChatSlot to have fully succeeded.
	/// </summary>
	public void Reposition()
	{
		if( userInfo != null)
		{
			for( int i = 0; i < 30; ++i)
			{
				m_PrivateChatMsgSlotList[i]._MsgTable.Reposition();
			}
		}		
	}
	
	public void CheckMsg(string inputText, float _chatInterval, int _chatRestrictionInputTimeRange
		, int _chatRestrictionInputCount, int _chatRestrictionSameCount, int _chatRestrictionTime)
	{
		_currentMsgTime = Time.realtimeSinceStartup;
		// Messages closer together than _chatInterval are refused, and the input is cleared.
		if (_currentMsgTime - _lastChatTime < _chatInterval)
		{
			ChattingUI.Instance.AddChatMessage(ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChattingUI_Main_InputChatDelay"), _chatInterval), false, this);
			
			ChattingUI.Instance.PrivateChatInput.value = string.Empty;
			ChattingUI.Instance.PrivateChatInput.isSelected = false;
			return;
		}
		// Counts consecutive identical sends. With a limit of 3, two repeats raise the count to 2.
		// The next attempt, whatever its text, is then refused until _chatRestrictionTime has
		// passed since _restrictLastChatTime.
		if (_restrictSameCount < _chatRestrictionSameCount -1)
		{
			if (_chatSendMsgBefore == inputText)
			{
				_restrictSameCount++;
			}
			else
			{
				_restrictSameCount = 0;
			}
		}
		else
		{
			float restrictTime = _currentMsgTime - _restrictLastChatTime;
			if (restrictTime < _chatRestrictionTime)
			{
				ChattingUI.Instance.AddChatMessage( ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChatRestriction_Input"), 
				                                                                               GameUtil.GetTimeString((int)(_chatRestrictionTime - restrictTime))), false, this);
				
				ChattingUI.Instance.PrivateChatInput.value = string.Empty;
				ChattingUI.Instance.PrivateChatInput.isSelected = false;
				return;
			}
			else
			{
				_restrictSameCount = 0;
			}
		}
		
		// Counts sends inside the time range from _restrictLastChatTime; at the limit, sending is
		// refused until the restriction time runs out.
		if (_restrictInputCount < _chatRestrictionInputCount)
		{
			if (_currentMsgTime - _restrictLastChatTime < _chatRestrictionInputTimeRange)
			{
				_restrictInputCount++;
			}
			else
			{
				_restrictInputCount = 0;
			}
		}
		else
		{
			float restrictTime = _currentMsgTime - _restrictLastChatTime;
			if (restrictTime < _chatRestrictionTime)
			{
				ChattingUI.Instance.AddChatMessage( ChattingUI.ChatType.kNotify, string.Format(InGameMessageTable.GetPropertyFromLanguage("ChatRestriction_Input"), 
				                                                                               GameUtil.GetTimeString((int)(_chatRestrictionTime - restrictTime))), false, this);
				
				ChattingUI.Instance.PrivateChatInput.value = string.Empty;
				ChattingUI.Instance.PrivateChatInput.isSelected = false;
				return;
			}
			else
			{
				_restrictInputCount = 0;
			}
		}
		
		if (inputText.Contains("["))
		{
			// Removes NGUI colour and markup codes so users cannot style their text.
			inputText = NGUIText.StripSymbols(inputText);
		}
		
		// Removes the literal two-character sequence backslash-n, not real line breaks.
		if (inputText.Contains("\\n"))
		{
			inputText = inputText.Replace("\\n", string.Empty);
		}
		
		if (ChatFilterTable.Instance.Table != null)
		{
			string pattern = string.Empty;
			for (int index = 0; index < ChatFilterTable.Instance.Table.Length; ++index)
			{
				// Filter entries are treated as regular expressions, and each match is replaced by
				// three asterisks.
				pattern = ChatFilterTable.Instance.Table[index].FilterStr.ToLower();
				if (Regex.IsMatch(inputText, pattern, RegexOptions.IgnoreCase))
				{
					inputText = Regex.Replace(inputText, pattern, "***", RegexOptions.IgnoreCase);
					if (!_isWarningChat)
					{
						_isWarningChat = true;
					}
				}
			}
		}

		GlobalTableData data = Table<GlobalTableData>.GetProperty("MaxChatSize");
		int maxChatSize = 35;
		if (data != null)
		{
			maxChatSize = data.Note;
		}
		// For example, with the default of 35, a 40-character message becomes its first 35
		// characters plus "...".
		if (maxChatSize < inputText.Length)
		{
			inputText = string.Format("{0}...", inputText.Remove(maxChatSize));
		}
		
		if (!string.IsNullOrEmpty(inputText))
		{
			_chatSendMsg = inputText;
			
			ChattingUI.Instance.PrivateChatInput.value = string.Empty;
			ChattingUI.Instance.PrivateChatInput.isSelected = false;
			
			_lastChatTime = _currentMsgTime;
			
			// The restriction window starts again only when the burst counter is zero.
			if (_restrictInputCount == 0)
			{
				_restrictLastChatTime = _currentMsgTime;
			}
			ChattingUI.Instance.Send_C2S_Chat_Private_Send(_chatSendMsg);
			
			_chatSendMsgBefore = inputText;
		}
	}	
}
