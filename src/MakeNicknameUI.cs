/*
 * Runs the nickname screen for a new character. It offers a random name (except for Japan), checks
 * the typed name on the client and sends it to the server. Start registers S2C_MakeNickname_Recv
 * as the handler for User_Nickname replies. OnLoginButtonClick sends the request and shows
 * ConnectUI. The reply handler hides ConnectUI again, then either finishes the character or shows
 * why the name was refused. IsSetLabel makes Show fill in the input and labels only once per
 * visible period, and Hide resets it.
 */
using UnityEngine;

public class MakeNicknameUI : MonoBehaviour
{
	public static MakeNicknameUI Instance;
	
	public UIInput _nicknameInput;
	public UILabel _static_LabelMakeNickName;
	public UILabel _static_LabelTopBG;
	
	public UIToggle SexToggle;
	
	
	private bool IsSetLabel;
	
	public bool IsNewRole;
	
	void Awake()
	{
		// Only the first copy becomes Instance and starts hidden. A later copy is neither
		// registered nor hidden.
		if(Instance == null)
		{
			Instance = this;
			IsSetLabel = false;
			Hide();
		}
	}
	public  UILabel txt_MaleLabel;
	public  UILabel txt_FemaleLabel;
public 	GameObject obj_random;
	void Start()
	{
		PacketManager.Instance.AddPacket(PacketType.User_Nickname, new EventHandler(this.S2C_MakeNickname_Recv));
		
		txt_MaleLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Role_male");
		// SEA builds move the male and female toggles to fixed local positions.
		if(ClientSocket.Instance.IsSEA)
		txt_MaleLabel.transform.parent.localPosition = new Vector3(-64,-42,0);
		
		
		
		txt_FemaleLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Role_female");
		if(ClientSocket.Instance.IsSEA)
		txt_FemaleLabel.transform.parent.localPosition = new Vector3(156,-42,0);
		
		
	   // Japanese builds hide the random-name button, which fits RandomNameClick doing nothing
	   // there.
	   if(ClientSocket.Instance.IsJapen)
	   {
			obj_random.SetActive(false);
	   }
		
		
	}

	
	public void Show()
	{
		
		gameObject.SetActive(true);
		
		// Hide clears IsSetLabel, so each Hide-then-Show offers a new random name and replaces
		// what was typed. Repeated Show calls while visible keep the input.
		// NameHelper.GetRandomName gets true here, while RandomNameClick passes the sex toggle
		// instead.
		if(!IsSetLabel)
		{
			if(!ClientSocket.Instance.IsJapen)
			{
				_nicknameInput.defaultText = 	NameHelper.GetRandomName(true);
				_nicknameInput.value = _nicknameInput.defaultText;
			}
			else
			{
				_nicknameInput.defaultText = string.Empty;
				_nicknameInput.value = _nicknameInput.defaultText;
			}
			
			_static_LabelMakeNickName.text = InGameMessageTable.GetPropertyFromLanguage("static_LabelMakeNickName");
			_static_LabelTopBG.text = InGameMessageTable.GetPropertyFromLanguage("static_LabelMakeNickNameTop");
			IsSetLabel = true;
		}
		
		if (JapanLoginUI.Instance != null)
		{
			JapanLoginUI.Instance.SetBtnActive(false);
		}
	
	}
	
	void SetCharacterLabel()
	{
		UILabel label;
		
		// The labels are found by child path, so renaming or moving the MakeNicknameButton,
		// Toggles or TopBG_back children breaks this lookup.
		label = transform.FindChild("MakeNicknameButton/Label").GetComponent<UILabel>();
		label.text = InGameSystemMessage.GetPropertyFromLanguage("CreateRole");

		label = transform.FindChild("Toggles/Male/Label").GetComponent<UILabel>();
		label.text = InGameSystemMessage.GetPropertyFromLanguage("Role_male");

		label = transform.FindChild("Toggles/FeMale/Label").GetComponent<UILabel>();
		label.text = InGameSystemMessage.GetPropertyFromLanguage("Role_female");
		
		label = transform.FindChild("TopBG_back/Label").GetComponent<UILabel>();
		label.text = InGameSystemMessage.GetPropertyFromLanguage("RoleName");
		
		
	}
	
	public void Hide()
	{
		IsSetLabel = false;
	    gameObject.SetActive(false);
	}
	
	public void OnLoginButtonClick()
	{
	
		// The checks run in order and the first failure stops with a message: length limit, chat
		// filter, substring slang list, exact-match slang list, then allowed characters. The name
		// is sent with its original casing.
		if(_nicknameInput.value.Length > 0)
		{
			string lowerNickname = _nicknameInput.value.ToLower();
			string filter = string.Empty;
			if (_nicknameInput.value.Length > GlobalTable.GetNote("NameMaxNumber"))
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NameThenLength"));
				return;
			}
	
			for (int i = 0; i < ChatFilterTable.Instance.Table.Length; i++)
			{
				// The name and the chat filter entry are both lowercased, so this match ignores
				// case. For example, the name "AbC" is caught by a filter "abc".
				filter = ChatFilterTable.Instance.Table[i].FilterStr.ToLower();
				if (lowerNickname.Contains(filter) == true)
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SlangNickname"));
					return;
				}
			}
			
			//必须包含！
			for (int i = 0; i < SlangFilter1Table.Instance.Table.Length; i++)
			{
				// These entries are not lowercased. They are matched as substrings of the
				// lowercased name, so an entry with capital letters never matches.
				filter = SlangFilter1Table.Instance.Table[i].FilterStr;
				if (lowerNickname.Contains(filter) == true)
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SlangNickname"));
					return;
				}				
			}
			
			//完全匹配！
			for (int i = 0; i < SlangFilter2Table.Instance.Table.Length; i++)
			{
				filter = SlangFilter2Table.Instance.Table[i].FilterStr;
				// Only an exact match with the lowercased name counts here. A name that merely
				// contains an entry passes this list.
				if (lowerNickname.Equals(filter))
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SlangNickname"));
					return;
				}							
			}

			// Japanese builds skip the character check. Elsewhere, "Bob12" passes, while "Bob_1"
			// fails at '_'.
			if(!ClientSocket.Instance.IsJapen&&CheckVaildNick(_nicknameInput.value) == false)
			{
				MessageBoxUI.Instance.PushMessageBox( InGameSystemMessage.GetPropertyFromLanguage("kInvalidNickname"));
				return;
			}
			
			CPacket sendPacket = new CPacket();
			
			C2S_MakeNickname send = new C2S_MakeNickname();
			
			
			send.nickname = _nicknameInput.value;
			
			sendPacket.AddBsonPacket(send, PacketType.User_Nickname);
			ClientSocket.Instance.SendPacketWaitRequest(sendPacket);
			// ConnectUI stays up until S2C_MakeNickname_Recv hides it.
			ConnectUI.Instance.Show();
			
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("kPleaseEnterNickname"));	
		}
	}
	
	private bool CheckVaildNick(string nick)
	{	
		// Returns false at the first disallowed character. An empty name returns true, but
		// OnLoginButtonClick never passes one.
		for (int i = 0; i < nick.Length; i++)
		{
			if (IsValidChar(nick[i]) == false)
				return false;
		}
		return true;
	}
	
	
	private bool	IsValidChar(char chr)
	{
		if(ClientSocket.Instance.IsJapen)
		{
			return true;
		}
		
		
		// A Chinese ideograph, an ASCII letter or a digit is allowed. Spaces, punctuation and
		// other scripts are rejected.
		if(IsChineseCh(chr.ToString()))
		{
			return true;
		}
	
		if(chr >= 'a' && chr <= 'z')
			return true;
		if(chr >= 'A' && chr <= 'Z')
			return true;
		if(chr >= '0' && chr <= '9')
			return true;
		
		return false;
	}
	
	public static bool IsChineseCh(string str)
	{
		// The pattern is anchored and matches characters in the range 一 to 龥. With a one-character
		// string, it decides that single character. The Regex is built again on every call.
		System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^[一-龥]+$");
		return r.IsMatch(str);
	}
	
	
	void S2C_MakeNickname_Recv(CPacket packet)
	{
		// The waiting screen is hidden before the reply is parsed, so it also closes when the
		// reply cannot be read.
		ConnectUI.Instance.Hide();
		
		S2C_MakeNickname recv = packet.GetBsonPacket<S2C_MakeNickname>();
		if(recv != null)
		{
			switch((MakeNicknameResult)recv.result)
			{
				
				// On success the screen closes and IsNewRole is set. Login info is sent again, the
				// local role is given the new name at level 1, and the platform SDK gets a
				// "createrole" record as JSON.
				case MakeNicknameResult.kNicknameMakeSuccess:
				Hide();
				IsNewRole = true;
				
				ClientSocket.Instance.SendLoginInfo();
				
				RoleInfoManager.Instance().localServer.nickname = recv.nickname;
				RoleInfoManager.Instance().localServer.leve = 1;
				RoleInfoManager.Instance().RefreshRoleInfo(RoleInfoManager.Instance().localServer);
				
				
				string accid;
				
				// Channels with id 42 and above report the kakaoid from UserInfo as the role id.
				// Lower ids use the platform account.
				if(PlatformContext.Instance.ChannelId >= 42)
				{
					accid = UserInfo.Instance.UserInfoData.kakaoid;
				}
				else
				{
					accid = PlatformContext.Instance.Account;
				}

				RoleInfo roleinfo = new RoleInfo ();
				roleinfo.key = "createrole";
				roleinfo.roleId = accid;
				roleinfo.roleName = recv.nickname;
				roleinfo.roleLevel = 1;
				roleinfo.zoneId = ServerManagerUI.instance.ServerItemInfo.serverID;
				roleinfo.zoneName = ServerManagerUI.instance.ServerItemInfo.name;
				roleinfo.balance = 100;
				roleinfo.partyName = string.Empty;
				roleinfo.roleCTime = recv.creattime;

				PlatformContext.Instance.SetGameInfo(LitJson.JsonMapper.ToJson(roleinfo));
				break;
				
				
				
				case MakeNicknameResult.kInvalidNickname:
				
				MessageBoxUI.Instance.PushMessageBox( InGameSystemMessage.GetPropertyFromLanguage("kInvalidNickname"));
				break;
				case MakeNicknameResult.kAlreadyMakeNickname:
				MessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("kSameNickname"));
				break;
				case MakeNicknameResult.kSameNickname:
				MessageBoxUI.Instance.PushMessageBox(InGameSystemMessage.GetPropertyFromLanguage("kAlreadyMakeNickname"));
				break;
				// Unknown result codes are shown with their raw number, for example "Error Code :
				// [7]".
				default:
				MessageBoxUI.Instance.PushMessageBox(string.Format("Error Code : [{0}]", recv.result));
				break;
				
			}
		}
	}
	
	public void RandomNameClick()
	{
		
		if(!ClientSocket.Instance.IsJapen)
		{
			// The sex toggle's value is passed to the name generator.
			_nicknameInput.value = NameHelper.GetRandomName(SexToggle.value);
		}
	}

	public void ChangeSex()
	{
		
	}
}
