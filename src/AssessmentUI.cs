/*
 * Drives the hero review panel: it requests a hero's review data, shows the average score, the
 * user's star rating and a list of comments, and sends new comments and star scores back. The
 * three handlers registered in Start receive the replies, store the decoded packet in a field, set
 * _isUpdate and call the matching SetRecv method, which redraws labels, stars and comment rows.
 * Star clicks only record a local score in steps of _AssessmentStarUnit, and nothing is sent until
 * OnClickSendAssessmentScore. SetAssessmentScoreData and the star clicks read
 * _prAssessment.is_input_score, so the data reply has to arrive before a score is drawn or a star
 * is clicked.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class AssessmentUI : MonoBehaviour
{
	/// <summary>
	/// Set by the first copy to wake; any later copy destroys its own GameObject in Awake.
	/// </summary>
	public static AssessmentUI Instance;

	public S2C_Book_Hero_Assess_Data 	_prAssessment = null;
	public S2C_Book_Hero_Assess_Text	_prAssessmentText = null;
	public S2C_Book_Hero_Assess_Score	_prAssessmentScore = null;
	
	/// <summary>
	/// Comments shown in the scroll rows; emptied on each OnEnable and held at 20 entries when a
	/// new comment arrives.
	/// </summary>
	public List<AssessmentData> _textList = new List<AssessmentData>();

	/// <summary>
	/// False from each send until the matching reply has been decoded.
	/// </summary>
	public bool 	_isUpdate = false;
	public bool		_isHaveHero = false;
	
	public GameObject[] _heroInfoObjects;
	/// <summary>
	/// Pre-made comment rows: row i shows _textList[i], and rows past the list length are hidden.
	/// </summary>
	public GameObject[] _textScrollItem;
	
	public GameObject _inputTextBox;
	public UIGrid _uiGrid;
	public GameObject _assessmentButton;
	
	public UILabel _assessmentBeforeText;	
	public UILabel _assessmentAfterText;		
	public UILabel _assessmentTotalScore			= null;
	public UISprite[] _gradePointStarImages			= null;
	
	public UILabel _label_hero_assessment;
	public UILabel _label_assessment_score;
	public UILabel _label_assessment_text_make;
	public UILabel _label_assessemnt_score_input;
	public UILabel _label_Evaluate_Complete;
	
	public UIInput _uiInput;	
	
	private int _myAssessmentScore = 0;
	/// <summary>
	/// Points per star: star n records n * 20, so five stars send 100, and a received score is
	/// divided by this to find how many stars to light.
	/// </summary>
	private int _AssessmentStarUnit = 20;
	
	/// <summary>
	/// Set when the user sends a score while the panel is open; it locks the stars and hides the
	/// score button before the server replies.
	/// </summary>
	private bool _isInputScore = false;
	//// Create /////////////////////////////////////////////////////		
	void Awake()
	{
		if( Instance ) 
		{
			Destroy(gameObject);
			return;
		}

		Instance = this;
	}

	//// INIT /////////////////////////////////////////////////////	
	void Start () 
	{
		// Each handler gets the reply packet of its type, decodes it and refreshes the panel.
		PacketManager.Instance.AddPacket( PacketType.Book_Hero_Assess_Text, new EventHandler(Recv_S2C_Book_Hero_Assess_Text));
		PacketManager.Instance.AddPacket( PacketType.Book_Hero_Assess_Data, new EventHandler(Recv_S2C_Book_Hero_Assess_Data));
		PacketManager.Instance.AddPacket( PacketType.Book_Hero_Assess_Score, new EventHandler(Recv_S2C_Book_Hero_Assess_Score));
		
		// Runs only when _uiInput is not set, taking the input on the text box.
		if( _uiInput == null && _inputTextBox != null )
		{
			_uiInput = _inputTextBox.GetComponent<UIInput>();
		}
		
		
		string	message	= null;
		// label assessement before / after
		message = InGameMessageTable.GetPropertyFromLanguage("AssessmentText01");
		if(_assessmentBeforeText != null)
		{
			_assessmentBeforeText.text = message;
		}
		message = InGameMessageTable.GetPropertyFromLanguage("AssessmentText02");
		if(_assessmentAfterText != null)
		{
			_assessmentAfterText.text = message;
		}
		
		// hero evaluate
		message = InGameMessageTable.GetPropertyFromLanguage("TextHeroAssessment");
		if(_label_hero_assessment != null)
		{
			_label_hero_assessment.text	= message;
		}
		
		// heart evalutae Score
		message = InGameMessageTable.GetPropertyFromLanguage("TextHeroAssessmentScore");
		if(_label_assessment_score != null)
		{
			_label_assessment_score.text	= message;
		}
		
		// Label type the evaluate
		message = InGameMessageTable.GetPropertyFromLanguage("TextHeroAssessmentMake");
		if(_label_assessment_text_make != null)
		{
			_label_assessment_text_make.text = message;
		}
		
		//Label say evaluate
		message = InGameMessageTable.GetPropertyFromLanguage("TextHeroAssessmentInput");
		if(_label_assessemnt_score_input != null)
		{
			_label_assessemnt_score_input.text	= message;
		}	


		//  Label Evaluate Completer
		_label_Evaluate_Complete.text = InGameMessageTable.GetPropertyFromLanguage("EvaluateComplete");
		

	}

	/// <summary>
	/// Resets state each time the panel is shown, so the next hero's comments and score start empty
	/// instead of being appended to the previous hero's.
	/// </summary>
	void OnEnable()
	{
		//textwindow activ, textlist reset
		_isInputScore = false;
		_textList.Clear();
		_myAssessmentScore = 0;
		
		if( _uiInput != null )
		{
			_uiInput.label.text = string.Empty;
		}
	}

	//// HIDE /////////////////////////////////////////////////////	
	public void Hide()
	{
		// Hiding also re-enables the picture book's hero info objects and redraws its merge button
		// from its merge state; btnHide sets an empty sprite name.
		gameObject.SetActive(false);
		//hero list activ, button state reset
		for(int i = 0;  i < PictureBookUI.Instance._heroInfoObjects.Length; i++)
		{
			PictureBookUI.Instance._heroInfoObjects[i].gameObject.SetActive(true);
		}

		switch(PictureBookUI.Instance.mergeState)
		{
			case PictureBookUI.heroMergeState.btnOff:
				PictureBookUI.Instance._button_merge_hero.gameObject.GetComponent<UISprite>().spriteName = "popup_bt_off";
				break;
			case PictureBookUI.heroMergeState.btnOn:
				PictureBookUI.Instance._button_merge_hero.gameObject.GetComponent<UISprite>().spriteName = "popup_bt_br";
				break;
			case PictureBookUI.heroMergeState.btnHide:
				PictureBookUI.Instance._button_merge_hero.gameObject.GetComponent<UISprite>().spriteName = "";
				break;
		}
	}

	//// 평가 데이터 요청 /////////////////////////////////////////////////////
	public void Send_C2S_Book_Hero_Assess_Data(int heroId)
	{
		_isUpdate = false;
		CPacket pr 							= new CPacket();
		C2S_Book_Hero_Assess_Data data		=  new C2S_Book_Hero_Assess_Data();
		data.hero_id = heroId;
		Debug.Log("send hero id : " + heroId);
		pr.AddBsonPacket(data, PacketType.Book_Hero_Assess_Data);
		// The data and text requests use SendPacketWaitRequest; the score send further down uses
		// plain SendPacket.
		ClientSocket.Instance.SendPacketWaitRequest(pr);
	}
	
	// 데이터를 받음
	private void Recv_S2C_Book_Hero_Assess_Data(CPacket packet)
	{
		Debug.Log("recv assessemnt ok");
		if( packet != null )
		{
			// Kept in _prAssessment because SetAssessmentScoreData and the star clicks read its
			// is_input_score later.
			_prAssessment = packet.GetBsonPacket<S2C_Book_Hero_Assess_Data>();
			_isUpdate = true;
			SetRecvAssessmentData();
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}
	}
	
	//// 평가 내용 데이터 전송 /////////////////////////////////////////////////////
	public void Send_C2S_Book_Hero_Assess_Text(int heroId, string inputText)
	{
		_isUpdate = false;
		CPacket pr = new CPacket();
		C2S_Book_Hero_Assess_Text data = new C2S_Book_Hero_Assess_Text();
		data.hero_id 	= heroId;
		data.input_text = inputText;
		Debug.Log("id : " + heroId);
		Debug.Log("text : " + inputText);
		pr.AddBsonPacket(data, PacketType.Book_Hero_Assess_Text);
		ClientSocket.Instance.SendPacketWaitRequest(pr);
	}
	
	// 데이터를 받음
	public void Recv_S2C_Book_Hero_Assess_Text(CPacket packet)
	{
		if( packet != null )
		{
			_prAssessmentText = packet.GetBsonPacket<S2C_Book_Hero_Assess_Text>();
			_isUpdate = true;
			SetRecvAssessmentText();
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}
	}
	
	//// 평가 점수 데이터 전송 /////////////////////////////////////////////////////
	
	public void Send_C2S_Book_Hero_Assess_Score(int heroId, int myAssessmentScore)
	{
		_isUpdate = false;
		CPacket pr = new CPacket();
		C2S_Book_Hero_Assess_Score data = new C2S_Book_Hero_Assess_Score();
		Debug.Log("id : " + heroId);
		Debug.Log("score : " + myAssessmentScore);
		data.hero_id = heroId;
		data.assessment_score = myAssessmentScore;
		pr.AddBsonPacket(data, PacketType.Book_Hero_Assess_Score);
		ClientSocket.Instance.SendPacket(pr);
	}
	
	// 데이터를 받음
	public void Recv_S2C_Book_Hero_Assess_Score(CPacket packet)
	{
		if( packet != null )
		{
			_prAssessmentScore = packet.GetBsonPacket<S2C_Book_Hero_Assess_Score>();
			_isUpdate = true;
			SetRecvAssessementScore();
		}
		else
		{
			Debug.Log("Empty Receive Packet");
		}
	}

	public void SetRecvAssessmentData()
	{
		if( _prAssessment != null )
		{
			// A user who has not scored this hero gets 0 as their score, which lights no stars.
			if(_prAssessment.is_input_score == false)
			{
				SetAssessmentScoreData(_prAssessment.data.assessment_score, 0);
			}
			else
			{
				SetAssessmentScoreData(_prAssessment.data.assessment_score, _prAssessment.data.my_assessment_score);
			}
			
			// Server comments are appended in the order received to the list that OnEnable
			// emptied.
			for(int i = 0; i < _prAssessment.data.assessment_data.Length; i++)
			{
				 _textList.Add(_prAssessment.data.assessment_data[i]);
			}
			
			SetTextScrollData();	
		}
		else
		{
			Debug.Log("server data is null!!");
		}
	}
	
	// 평가 내용 데이터 처리
	public void SetRecvAssessmentText()
	{
		// A false result leaves the list unchanged and shows the FillInOverlap message.
		if(_prAssessmentText.result == true)
		{
			// At 20 entries the last one is dropped before the new comment goes in at index 0, so
			// 20 stays 20 while 5 becomes 6.
			if(_textList.Count >= 20)
			{
				_textList.RemoveAt(_textList.Count-1);
			}
			_textList.Insert(0, _prAssessmentText.take_assessment_data);
			
			SetTextScrollData();
			
			// The input is cleared only after the server accepted the comment, so a rejected text
			// stays in the box.
			_uiInput.value = string.Empty;
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FillInOverlap"));
		}
	}
	
	// 평가 점수 처리	
	public void SetRecvAssessementScore()
	{
		if(_prAssessmentScore != null)
		{
			// The reply gives the new total and the user's own score, drawn the same way as the
			// initial data.
			SetAssessmentScoreData(_prAssessmentScore.assessment_total_score, _prAssessmentScore.assessment_score);
		}
	}
	
	//// 텍스트 스크롤 아이템 셋팅 /////////////////////////////////////////////////////
	public void SetTextScrollData()
	{
		for(int i = 0; i < _textScrollItem.Length; i++)
		{
			if(i < _textList.Count)
			{
				_textScrollItem[i].gameObject.SetActive(true);
			}
			else
			{
				_textScrollItem[i].gameObject.SetActive(false);	
			}
		}
		
		// 텍스트 데이터에 따라서 UI 수치 변경
		for(int i = 0; i < _textList.Count; i++)
		{
			UILabel[] uiLabel = _textScrollItem[i].GetComponentsInChildren<UILabel>();
			for(int j = 0; j < uiLabel.Length; j++)
			{
				
				// Labels are found by substrings of their GameObject names, so the child labels in
				// each row must keep NickName and UserComent in their names.
				if(uiLabel[j].name.Contains("NickName") == true)
				{
					uiLabel[j].text = _textList[i].user_nickname;
				}
				else if(uiLabel[j].name.Contains("UserComent") == true)
				{
					uiLabel[j].text = _textList[i].input_text;
				}
			}
		}
		
		if(_uiGrid != null)
		{
			// Repositions the grid after rows were shown or hidden so the visible rows close up.
			_uiGrid.Reposition();
		}
	}
	
	//점수 UI에 보여줌
	public void SetAssessmentScoreData(double _totalScore, int _myScore)
	{
		// The total is truncated, not rounded: 87.6 shows as 87.
		int mainText = (int)_totalScore;
		int pointReflect = _myScore/_AssessmentStarUnit;
			
		if(_assessmentTotalScore != null)
		{
			_assessmentTotalScore.text = mainText.ToString();
		}
		
		if(_gradePointStarImages != null)
		{
			// The star index is zero-based: a score of 60 gives 60 / 20 = 3 and lights stars 0 to
			// 2, while 0 gives -1 and lights none; integer division drops remainders, so 59 lights
			// two.
			PrcPointStart(pointReflect-1);
			
			// 평점 내기
			if(_prAssessment.is_input_score == false && _isInputScore == false)
			{
				_assessmentButton.gameObject.SetActive(true);
				_assessmentBeforeText.gameObject.SetActive(true);
				_assessmentAfterText.gameObject.SetActive(false);
				
				
			}
			else
			{
				_assessmentButton.gameObject.SetActive(false);
				_assessmentBeforeText.gameObject.SetActive(false);
				_assessmentAfterText.gameObject.SetActive(true);
			}
			
		}			
	}
	//// 기타 컨트롤 /////////////////////////////////////////////////////	
	public void OnClickSendAssessmentText()
	{
		if(_isHaveHero == true)
		{
			// Checks the label text, not _uiInput.value; an empty label gives the TextEmpty
			// message.
			if(_uiInput.label.text.Length != 0)	
			{
				
				if( ChatFilterTable.Instance.Table != null )
				{
					string sFilter = string.Empty;
					for( int i = 0; i < ChatFilterTable.Instance.Table.Length; i++ )
					{
						// Each filter entry is used as a regular expression, lowercased and
						// matched ignoring case, and every match is replaced with ***.
						sFilter = ChatFilterTable.Instance.Table[i].FilterStr.ToLower();
						
						if(Regex.IsMatch( _uiInput.label.text, sFilter, RegexOptions.IgnoreCase ))
						{	
							_uiInput.label.text	= Regex.Replace(_uiInput.label.text, sFilter, "***", RegexOptions.IgnoreCase);
						}
					}
				}
				
				// A replacement means the text is discarded: label and input are cleared and the
				// SlangNickname message is shown instead of sending.
				if(_uiInput.label.text.Contains("***"))
				{
					 _uiInput.label.text = string.Empty;
					 _uiInput.value = string.Empty;
					
					 MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("SlangNickname"));
				}
				else
				{
					Send_C2S_Book_Hero_Assess_Text(PictureBookUI.Instance._heroData.ID, _uiInput.label.text);
				}
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TextEmpty"));
			}
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("FillInImpossible"));	
		}
	}
	
	public void OnClickSendAssessmentScore()
	{
		if(_isHaveHero == true )
		{
			// 0 means no star was clicked since the panel opened, so nothing is sent.
			if(_myAssessmentScore != 0)
			{
				// Set before sending so the stars lock at once and the later score reply hides the
				// button.
				_isInputScore = true;
				Send_C2S_Book_Hero_Assess_Score(PictureBookUI.Instance._heroData.ID, _myAssessmentScore);
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AssessmentText03"));
			}
			
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("AppraisalImpossible"));
		}
	}
	
	public void OnClickPointStar1()
	{
		// Ignored once a score was sent or the server reports one; stars 2 to 5 repeat this with
		// their own index and multiple.
		if(_isInputScore == false && _prAssessment.is_input_score == false)
		{
			PrcPointStart(0);
			_myAssessmentScore = 1 * _AssessmentStarUnit;
		}
	}
	
	public void OnClickPointStar2()
	{
		if(_isInputScore == false && _prAssessment.is_input_score == false)
		{
			PrcPointStart(1);
			_myAssessmentScore = 2 * _AssessmentStarUnit;
		}
	}
	
	public void OnClickPointStar3()
	{
		if(_isInputScore == false && _prAssessment.is_input_score == false)
		{
			PrcPointStart(2);
			_myAssessmentScore = 3 * _AssessmentStarUnit;
		}
	}
	
	public void OnClickPointStar4()
	{
		if(_isInputScore == false && _prAssessment.is_input_score == false)
		{
			PrcPointStart(3);
			_myAssessmentScore = 4 * _AssessmentStarUnit;
		}
	}
	
	public void OnClickPointStar5()
	{
		if(_isInputScore == false && _prAssessment.is_input_score == false)
		{
			PrcPointStart(4);
			_myAssessmentScore = 5 * _AssessmentStarUnit;
		}
	}
	
	/// <summary>
	/// num is the zero-based index of the last star to light: every star is first set to the back
	/// sprite, then stars 0 to num get the lit sprite, so -1 leaves all unlit.
	/// </summary>
	public void PrcPointStart(int num)
	{
		// 전부 꺼버림 
		for(int i = 0; i < _gradePointStarImages.Length; i++)
		{
			_gradePointStarImages[i].spriteName = "Icon_Star_back";
		}
		
		// 버튼에 대한 제어
		if(num > -1)
		{
			for(int i = 0; i < _gradePointStarImages.Length; i++)
			{
				if(i <= num)
				{
					_gradePointStarImages[i].spriteName = "window_icon_star01";
				}
			}
		}
	}
}
