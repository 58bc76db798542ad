/*
 * Draws one chat line from a row of NGUI labels and a PvP grade sprite, then lets the viewer click
 * the sender's name. The labels sit in _msgTypes and are picked by MsgType value, so the array
 * needs at least ten entries. Each Setup overload calls ClearMsg first, then fills in and turns on
 * only the labels its kind of line uses. It then calls _MsgTable.Reposition so the visible labels
 * line up. The Setup overloads store the sender's id and name, and OnClickUserName later reads
 * them to open that user's info panel.
 */
using UnityEngine;
using System.Text;

public class ChattingUISlot : MonoBehaviour
{	
	
	/// <summary>
	/// Lays out the visible labels in a row and is repositioned after every change.
	/// </summary>
	public UITable _MsgTable;
	/// <summary>
	/// Indexed by casting MsgType to int, so slot order in the inspector must match the enum
	/// values, not the order they are declared in.
	/// </summary>
	public UILabel[] _msgTypes;
	
	
	
	
	public UISprite pvpGradeSprite;
	/// <summary>
	/// Sized to the name label's localSize after its text is set, so the clickable area matches the
	/// drawn text.
	/// </summary>
	public BoxCollider _userNameCollider;
	public BoxCollider _itemNameCollider;

	/// <summary>
	/// Empty for lines with no real sender, which makes OnClickUserName ignore them.
	/// </summary>
	private string _userId;
	private string _userName;

	public UIDragCamera _userNameDragCamera;
	public UIDragCamera _itemNameDragCamera;

	private ItemTableData _itemData;
	private HeroTableData _heroData;

	public S2C_Chat_Recv chattingRecv;

	string heroAwakeMessage;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	/// <summary>
	/// Values are array indices, not a display order: kVipGrade is 1 and kChatMsg is 4, even though
	/// kChatMsg is declared later.
	/// </summary>
	public enum MsgType
	{
		kUnknown = -1,
		kSystemMsg		= 0,
		kUserName		= 3,
		kUsernameJosa 	= 5,
		kItemName		= 6,
		kItemNameJosa 	= 7,
		kPlaceName		= 8,
		kPlaceNameJosa 	= 9,		
		kChatMsg		= 4,
		kVipGrade		= 1,
		kPvpGrade       = 2,
	}
	
	/// <summary>
	/// Hides every label and the PvP sprite so a reused slot shows nothing from its previous
	/// message.
	/// </summary>
	void ClearMsg()
	{
		
		GameObject target;
		for (int index = 0; index < _msgTypes.Length; index++)
		{
			target = _msgTypes[index].gameObject;
			if (target != null && target.activeSelf)
			{
				target.SetActive(false);
			}
		}
		pvpGradeSprite.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Plain system text in label 0; an empty msg leaves the slot blank and only logs.
	/// </summary>
	public void Setup(string msg)
	{		
		ClearMsg();
		if (!string.IsNullOrEmpty(msg))
		{
			UILabel item;			
			item = _msgTypes[(int)MsgType.kSystemMsg];
			item.gameObject.SetActive(true);
			item.text = msg;
			_MsgTable.Reposition();
		}
		else
		{
			Debug.Log("No Message");
		}
	}
	
	/// <summary>
	/// Only a true isChangeLine puts msg into the chat label; with false the slot stays cleared.
	/// </summary>
	public void Setup(string msg, bool isChangeLine)
	{		
		ClearMsg();
		if (!string.IsNullOrEmpty(msg))
		{
			UILabel item;			
			
			if(isChangeLine)
			{
				item = _msgTypes[(int)MsgType.kChatMsg];
			
				item.gameObject.SetActive(true);
				item.text = msg;
			
				_MsgTable.Reposition();
			}
		}
		else
		{
			Debug.Log("No Message");
		}
	}
	
	/// <summary>
	/// VIP notice line: name, then the VIP grade name in the username-particle label, then a tip
	/// string in the item label.
	/// </summary>
	public void Setup(string userId, string userName, int vip, string msg, UIDraggableCamera camera)
	{
		ClearMsg();
		_userId = userId;
		_userName = userName;
		// Other players' names are wrapped in NGUI [u] tags so they read as links; the stored
		// _userName stays plain.
		if (!userId.Equals(ClientSocket.Instance._loginResult.userID))
		{
			userName = string.Format("[u]{0}[/u]", userName);
		}
		_userNameDragCamera.draggableCamera = camera;

		if (!string.IsNullOrEmpty(msg))
		{
			UILabel item;
			item = _msgTypes[(int)MsgType.kChatMsg];
			item.gameObject.SetActive(true);
			item.text = string.Format("{0}", msg);
			
			_msgTypes[(int)MsgType.kUserName].gameObject.SetActive(true);
			_msgTypes[(int)MsgType.kUserName].text = userName;
			_msgTypes[(int)MsgType.kUsernameJosa].gameObject.SetActive(true);
			// The new instance is replaced at once by the table lookup on the next line.
			VipTableData data = new VipTableData();

			data = VipTable.GetPropertyFromGrade(vip);
			_msgTypes[(int)MsgType.kUsernameJosa].text = data.Name;
			_msgTypes[(int)MsgType.kUsernameJosa].applyGradient = true;
			
			// Passed by ref so SetVIPColor can restyle the array element itself.
			ChattingUI.Instance.SetVIPColor(vip, ref _msgTypes[(int)MsgType.kUsernameJosa]);
			
			_msgTypes[(int)MsgType.kItemName].gameObject.SetActive(true);
			_msgTypes[(int)MsgType.kItemName].text = InGameMessageTable.GetPropertyFromLanguage("VipTip2");

			// Repositioning is skipped while the slot is inactive.
			if (gameObject.activeSelf)
			{
				_MsgTable.Reposition();
			}
		}
	}

	/// <summary>
	/// Private chat line; ismine adds a system prefix label before the name, and the rest of the
	/// two branches matches.
	/// </summary>
	public void Setup(string userId, string userName, bool ismine, string msg, UIDraggableCamera camera, PrivateChattingUI praivateChat)
	{
		ClearMsg();
		_userId = userId;
		_userName = userName;
		if (!userId.Equals(ClientSocket.Instance._loginResult.userID))
		{
			userName = string.Format("[u]{0}[/u]", userName);
		}
		_userNameDragCamera.draggableCamera = camera;
		
		if (!string.IsNullOrEmpty(msg))
		{
			if(ismine){
				UILabel item;
				item = _msgTypes[(int)MsgType.kSystemMsg];
				item.gameObject.SetActive(true);
				item.text = InGameMessageTable.GetPropertyFromLanguage("PrivateChat_FaceTo");
				
				UILabel userNameLabel;
				userNameLabel = _msgTypes[(int)MsgType.kUserName];
				userNameLabel.gameObject.SetActive(true);
				userNameLabel.text = userName;
				_userNameCollider.size = userNameLabel.localSize;
				
				UILabel msgLabel;
				msgLabel = _msgTypes[(int)MsgType.kChatMsg];
				msgLabel.gameObject.SetActive(true);
				msgLabel.text = string.Format(" : {0}", msg);
				
				// The byte count is taken with the platform default encoding.
				byte[] convert = Encoding.Default.GetBytes(msg.ToCharArray());
				int nCount = Encoding.Default.GetBytes(msg.ToCharArray()).Length;
				
				string outChatMsg = string.Empty;
				string clickMsg = string.Empty;
				msgLabel.text = string.Empty;
				UILabel uilabel = msgLabel;
				char[] name = msg.ToCharArray();
				
				
			
				// Characters are added one by one while the label is narrower than 800, so the
				// label re-measures after each one. When the width reaches 800, the rest of the
				// characters go into clickMsg. For example, if the label reaches 800 at the 30th
				// character of a 40-character message, the last 10 go into clickMsg.
				for (int i = 0; i < msg.Length ; ++i)
				{
					if (uilabel.width < 800)
					{
						uilabel.text += name[i];
					}
					else
					{
						clickMsg += name[i];
					}
				}
			
				// The kept text is rewritten with a full-width colon prefix, replacing the " : "
				// set above.
				msgLabel.text = string.Format(" ：{0}", uilabel.text);
				// The overflow is handed to ChattingUI with mode 1 and the private chat window,
				// which is how a long message continues past this slot.
				ChattingUI.Instance.SetupChattingSlot(1, camera, clickMsg, praivateChat);
				if (gameObject.activeSelf)
				{
					_MsgTable.Reposition();
				}
			}else{
				UILabel userNameLabel;
				userNameLabel = _msgTypes[(int)MsgType.kUserName];
				userNameLabel.gameObject.SetActive(true);
				userNameLabel.text = userName;
				_userNameCollider.size = userNameLabel.localSize;
				
				UILabel msgLabel;
				msgLabel = _msgTypes[(int)MsgType.kChatMsg];
				msgLabel.gameObject.SetActive(true);
				msgLabel.text = string.Format(" : {0}", msg);
				
				byte[] convert = Encoding.Default.GetBytes(msg.ToCharArray());
				int nCount = Encoding.Default.GetBytes(msg.ToCharArray()).Length;
				
				string outChatMsg = string.Empty;
				string clickMsg = string.Empty;
				msgLabel.text = string.Empty;
				UILabel uilabel = msgLabel;
				char[] name = msg.ToCharArray();
				
				
			
				for (int i = 0; i < msg.Length ; ++i)
				{
					if (uilabel.width < 800)
					{
						uilabel.text += name[i];
					}
					else
					{
						clickMsg += name[i];
					}
				}
			
				msgLabel.text = string.Format(" ：{0}", uilabel.text);
				ChattingUI.Instance.SetupChattingSlot(1, camera, clickMsg, praivateChat);
				if (gameObject.activeSelf)
				{
					_MsgTable.Reposition();
				}
			}
			
		}
		else
		{
			Debug.Log("No Message");
		}
	}

	/// <summary>
	/// Public chat line with the PvP grade icon, which splits long text in the same way as the
	/// private overload.
	/// </summary>
	public void Setup(string userId, string userName, int vip, int pvpGradeID, string msg, UIDraggableCamera camera, bool isCommon = true)
	{
		ClearMsg();
		_userId = userId;
		_userName = userName;
		if (!userId.Equals(ClientSocket.Instance._loginResult.userID))
		{
			userName = string.Format("[u]{0}[/u]", userName);
		}
		_userNameDragCamera.draggableCamera = camera;
		
		if (!string.IsNullOrEmpty(msg))
		{
			// Table lookup by pvpGradeID; the icon is set only when msg is non-empty.
			pvpGradeSprite.spriteName = Table<PvPGradeTableData>.GetProperty(pvpGradeID).PlunderIcon;
			pvpGradeSprite.gameObject.SetActive(true);
			
			UILabel userNameLabel;
			userNameLabel = _msgTypes[(int)MsgType.kUserName];
			userNameLabel.gameObject.SetActive(true);
			userNameLabel.text = userName;
			_userNameCollider.size = userNameLabel.localSize;
			
			UILabel msgLabel;
			msgLabel = _msgTypes[(int)MsgType.kChatMsg];
			msgLabel.gameObject.SetActive(true);
			
			byte[] convert = Encoding.Default.GetBytes(msg.ToCharArray());
			int nCount = Encoding.Default.GetBytes(msg.ToCharArray()).Length;
			
			string outChatMsg = string.Empty;
			string clickMsg = string.Empty;
			
			
			msgLabel.text = string.Empty;

			
			UILabel uilabel = msgLabel;
			char[] name = msg.ToCharArray();	
		
			for (int i = 0; i < msg.Length ; ++i)
			{
				if (uilabel.width < 800)
				{
					uilabel.text += name[i];
				
				}
				else
				{
					clickMsg += name[i];
				}
			
			}
			msgLabel.text = string.Format(" ：{0}", uilabel.text);			
			// isCommon picks mode 0, otherwise mode 2, for the overflow slot.
			if (isCommon)
			{
				ChattingUI.Instance.SetupChattingSlot(0, camera, clickMsg, null);
			}
			else
			{
				ChattingUI.Instance.SetupChattingSlot(2, camera, clickMsg, null);
			}
			if (gameObject.activeSelf)
			{
				_MsgTable.Reposition();
			}
		}
		else
		{
			Debug.Log("No Message");
		}
	}

	/// <summary>
	/// Line with a fixed name and no user id, so _userId is cleared and OnClickUserName does
	/// nothing for it.
	/// </summary>
	public void Setup(string name, string msg, int vip, UIDraggableCamera camera)
	{
		ClearMsg();
		_userId = string.Empty;
		_userName = name;
		_userNameDragCamera.draggableCamera = camera;
		
		if (!string.IsNullOrEmpty(msg))
		{
			UILabel item;
			item = _msgTypes[(int)MsgType.kSystemMsg];
			item.gameObject.SetActive(true);
			
			UILabel userNameLabel;
			userNameLabel = _msgTypes[(int)MsgType.kUserName];
			userNameLabel.gameObject.SetActive(true);
			userNameLabel.text = name;
			_userNameCollider.size = userNameLabel.localSize;
			
			UILabel msgLabel;
			msgLabel = _msgTypes[(int)MsgType.kChatMsg];
			msgLabel.gameObject.SetActive(true);
			msgLabel.text = string.Format(" : {0}", msg);
			
			if (gameObject.activeSelf)
			{
				_MsgTable.Reposition();
			}
		}
		else
		{
			Debug.Log("No Message");
		}
	}

	/// <summary>
	/// Announcement line for obtaining or making a hero or item. The hero or item is read from
	/// data, and the layout depends on the system language. Korean builds a sentence with particle
	/// labels, and every other language hides those labels and adds type-specific text.
	/// </summary>
	public void Setup(string userId, string userName, int vipGrade, int pvpGradeID, ChattingUI.ChatType type, TableInfo data, string productLocation, UIDraggableCamera camera, int quality = 0, int specializeid = 0)
	{
		ClearMsg();
		_userId = userId;
		_userName = userName;
		// Keeps the packet ChattingUI last received for this line.
		chattingRecv = ChattingUI.Instance._prChattingRecvChat;
		if (!userId.Equals(ClientSocket.Instance._loginResult.userID))
		{
			userName = string.Format("[u]{0}[/u]", userName);
		}
		_userNameDragCamera.draggableCamera = camera;
		_itemNameDragCamera.draggableCamera = camera;

		int grade = 0;
		string getName = string.Empty;

		_heroData = null;
		_itemData = null;

		// For these types data must be a HeroTableData; if the cast gives null, reading Grade
		// throws. Types in neither list keep grade 0 and an empty name.
		if (type == ChattingUI.ChatType.kGetAdvHero || type == ChattingUI.ChatType.kGetDrawHero ||
		    	type == ChattingUI.ChatType.kGetMixHero || type == ChattingUI.ChatType.kGetEvolHero || type == ChattingUI.ChatType.kGetBuyHero||
		    	type == ChattingUI.ChatType.kMakeSpecialize || type == ChattingUI.ChatType.kMakeAwake)
		{
			_heroData = data as HeroTableData;
			grade = _heroData.Grade;
			getName = _heroData.name;
		}
		else if(type == ChattingUI.ChatType.kGetAdvItem || type == ChattingUI.ChatType.kMakeDiamond ||
		        type == ChattingUI.ChatType.kGetDrawItem || type == ChattingUI.ChatType.kGetMakeItem ||
		        type == ChattingUI.ChatType.kGetMixItem || type == ChattingUI.ChatType.kDragonBoxItem ||
		        type == ChattingUI.ChatType.kDragonBoxDiamond)
		{
			_itemData = data as ItemTableData;
			grade = _itemData.Grade;
			getName = _itemData.name;
		}

		SystemLanguage language = Application.systemLanguage;

		int index = 0;
		switch (language)
		{
			// Korean layout uses the three particle labels, with GetJosa choosing the particle
			// from the last word it follows.
			case SystemLanguage.Korean:

			//유저이름//
			index = (int)MsgType.kUserName;
			// Renames the label's GameObject to index plus enum name, e.g. index 3 gives
			// "3kUserName".
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			_msgTypes[index].text = userName;
			// The collider is sized after the text is set; sizing it first would keep the previous
			// text's bounds.
			_userNameCollider.size = _msgTypes[index].localSize;
			
			//은//
			index = (int)MsgType.kUsernameJosa;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			_msgTypes[index].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor"), InGameMessageTable.GetPropertyFromLanguage("KoreanJosa_user"));
			

			//영웅이름//
			index = (int)MsgType.kItemName;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);

			{
				// Items are coloured by grade only, and heroes also by HeroColour.
				if(_heroData == null)
				{
					_msgTypes[index].text = string.Format(" [u]{0}[/u]" , ChattingUI.Instance.GetColorNameItem(grade, getName, 0));
				}
				else
				{
					_msgTypes[index].text = string.Format(" [u]{0}[/u]" , ChattingUI.Instance.GetColorName(grade, _heroData.HeroColour, getName, 0));
				}
			}
			_itemNameCollider.size = _msgTypes[index].localSize;

			//을//
			index = (int)MsgType.kItemNameJosa;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			_msgTypes[index].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor"), ChattingUI.Instance.GetJosa(getName, ChattingUI.JosaType.kItem));


			//사용자위치//
			index = (int)MsgType.kPlaceName;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			// The place label holds only a space; the location text itself goes into the chat
			// label below.
			_msgTypes[index].text = " ";



			//으로//
			index = (int)MsgType.kPlaceNameJosa;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			_msgTypes[index].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor"), ChattingUI.Instance.GetJosa(productLocation, ChattingUI.JosaType.kPlace));


			index = (int)MsgType.kChatMsg;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			_msgTypes[index].text = " " +string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor"), productLocation);

			//головной убор
			pvpGradeSprite.spriteName = Table<PvPGradeTableData>.GetProperty(pvpGradeID).PlunderIcon;
			pvpGradeSprite.gameObject.SetActive(true);


			break;

			// Non-Korean layout: particle labels stay hidden, and the item label may be extended
			// or replaced per type.
			default:

			//유저이름//
			index = (int)MsgType.kUserName;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			_msgTypes[index].text = userName;
			_userNameCollider.size = _msgTypes[index].localSize;

			//은//
			index = (int)MsgType.kUsernameJosa;
			_msgTypes[index].gameObject.SetActive(false);


			//영웅이름//
			index = (int)MsgType.kItemName;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			if(_heroData == null)
			{
				_msgTypes[index].text = string.Format(" [u]{0}[/u]" , ChattingUI.Instance.GetColorNameItem(grade, getName, 0));
			}
			else
			{
				_msgTypes[index].text = string.Format(" [u]{0}[/u]" , ChattingUI.Instance.GetColorName(grade, _heroData.HeroColour, getName, 0));
			}

			if(type == ChattingUI.ChatType.kMakeSpecialize)
			{
				SpecializationTableData list = Table<SpecializationTableData>.GetProperty(specializeid);

				string spe_type = string.Empty;
				// SpeType 1, 2 and 3 map to attack, defense and life value; any other value leaves
				// spe_type empty.
				switch(list.SpeType)
				{
					case 1:
					spe_type = InGameMessageTable.GetPropertyFromLanguage("Specialization_Attack");
					break;

					case 2:
					spe_type = InGameMessageTable.GetPropertyFromLanguage("Specialization_Defense");
					break;

					case 3:
					spe_type = InGameMessageTable.GetPropertyFromLanguage("Specialization_LifeValue");
					break;
				}

				_msgTypes[index].text = _msgTypes[index].text + string.Format(InGameMessageTable.GetPropertyFromLanguage("NoticeRollLevUpTips"), spe_type, list.SpeGrade);
				// The finished line is also stored on ChattingUI as StringSpecialization.
				ChattingUI.Instance.StringSpecialization = _msgTypes[index].text;
			}
			else if(type == ChattingUI.ChatType.kMakeAwake)
			{
				// The awake level comes from ChattingUI's last received chat packet, not from the
				// arguments.
				string awaketext = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroAwakeTip"), ChattingUI.Instance._prChattingRecvChat.awakeLevel);
				_msgTypes[index].text = InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor5") + _msgTypes[index].text + awaketext;
				ChattingUI.Instance.StringSpecialization = _msgTypes[index].text;

				heroAwakeMessage = _msgTypes[index].text;
			}
			else if(type == ChattingUI.ChatType.kNightDuel)
			{
				// Night duel replaces the hero or item name with a fixed coloured string.
				string fameTip = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor6"));
				_msgTypes[index].text = fameTip;
				ChattingUI.Instance.StringSpecialization = _msgTypes[index].text;

				heroAwakeMessage = _msgTypes[index].text;
			}
			_itemNameCollider.size = _msgTypes[index].localSize;

			//을//
			index = (int)MsgType.kItemNameJosa;
			_msgTypes[index].gameObject.SetActive(false);


			//사용자위치//
			index = (int)MsgType.kPlaceName;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			_msgTypes[index].text = " ";



			//으로//
			index = (int)MsgType.kPlaceNameJosa;
			_msgTypes[index].gameObject.SetActive(false);


			index = (int)MsgType.kChatMsg;
			_msgTypes[index].name = index + ((MsgType)index).ToString();
			_msgTypes[index].gameObject.SetActive(true);
			// Awake and night duel lines carry all their text in the item label, so the chat label
			// is emptied; specialize uses a different colour format.
			if(type == ChattingUI.ChatType.kMakeSpecialize)
			{
				_msgTypes[index].text = " " +string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor3"), productLocation);
			}
			else if(type == ChattingUI.ChatType.kMakeAwake)
			{
				_msgTypes[index].text = string.Empty;
			}
			else if(type == ChattingUI.ChatType.kNightDuel)
			{
				_msgTypes[index].text = string.Empty;
			}
			else
			{
				_msgTypes[index].text = " " +string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueChattingSlotNormalColor"), productLocation);
			}


			//head wear
			pvpGradeSprite.spriteName = Table<PvPGradeTableData>.GetProperty(pvpGradeID).PlunderIcon;
			pvpGradeSprite.gameObject.SetActive(true);

			break;
		
		}

		if (gameObject.activeSelf)
		{
			_MsgTable.Reposition();
		}
	}

	/// <summary>
	/// Opens the info panel only in the town_main or HeroBG scenes, only when both UI singletons
	/// exist, and only for another player's line that has an id and a name.
	/// </summary>
	public void OnClickUserName()
	{
		if (Application.loadedLevelName != "town_main" && Application.loadedLevelName != "HeroBG")
		{
			return;
		}
		if (SomeoneUI.Instance == null || CommonInfoUI.Instance == null)
		{
			return;
		}
		if (string.IsNullOrEmpty(_userName) || string.IsNullOrEmpty(_userId))
		{
			return;
		}
		if (_userId != ClientSocket.Instance._loginResult.userID)
		{
			CommonInfoUI.Instance.Show(CommonInfoUI.StageTypeEnum.kUserInfo, _userId, _userName);
		}
	}

	public void OnClickItemName()
	{
	}

}
