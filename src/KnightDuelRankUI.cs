/*
 * Shows a knight-duel ranking list for one grade tab, fifty rows per page, and pages through it by
 * scrolling. Show builds the row slots once and hides them. Tab clicks and refresh send a request
 * through Send_KnightDuel_RankList, and Recv_KnightDuel_RankList fills the slots, moves the scroll
 * camera and restarts the refresh cooldown. Update watches the camera height and asks for the next
 * or previous page, but only while _isWait is false; the send sets it and a parsed reply clears
 * it. _curRank, _curRankStart and _sendRankStart carry the grade and page start between these
 * steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class KnightDuelRankUI : MonoBehaviour
{

	public static KnightDuelRankUI Instance;
	public UILabel StaticLblList;
	public GameObject ObjRankList;
	public GameObject ObjRankSlot;
	public UIDraggableCamera CameraRank;
	public UITable TableRank;
	public UILabel LblRefresh;
	public UILabel[] LblsGrade;
	public UIToggle[] Toggles;
	public UISprite[] Sprite_MyGrade;

	S2C_KnightDuel_RankList rankData;
	List<RankSlotUI> _listRank = new List<RankSlotUI>();


	/// <summary>
	/// The grade tab sent as rank in every request; starts at tab 1.
	/// </summary>
	int _curRank = 1;


	bool _isWait = false;
	/// <summary>
	/// First rank of the page shown now. It changes only when a reply carries entries, and Update
	/// computes the neighbouring pages from it.
	/// </summary>
	int _curRankStart = 0;
	/// <summary>
	/// Start of the last request, copied into _curRankStart when its reply has entries.
	/// </summary>
	int _sendRankStart = 1;
	int _maxLine = 50;
	/// <summary>
	/// Seconds left before Refresh is allowed. Each reply sets it from the Knight_RefreshTime note,
	/// and Show zeroes it.
	/// </summary>
	int _refreshCoolTime = 0;

	void Awake()
	{
		if (Instance == null) {
			Instance = this;
		}
		PacketManager.Instance.AddPacket (PacketType.knight_list, Recv_KnightDuel_RankList);

	}

	void Start ()
	{
		LblRefresh.text = InGameMessageTable.GetPropertyFromLanguage("Knight_Refresh");
		_refreshCoolTime = GlobalTable.GetNote("Knight_RefreshTime");

		StaticLblList.text = InGameMessageTable.GetPropertyFromLanguage("PlayerRankList");
		for(int i = 0; i < LblsGrade.Length; i++)
		{
			// Label i shows grade row 1001 + i, so the first label reads row 1001. Sprite_MyGrade
			// must be at least as long as LblsGrade.
			LblsGrade[i].text = Table<PvPGradeTableData>.GetProperty(1001 + i).Name4;
			Sprite_MyGrade[i].gameObject.SetActive(false);
		}
		
		CameraRank.GetComponent<UIViewport>().sourceCamera = KnightDuelUI.Instance.GetComponent<UIStretch>().uiCamera;
	}

	private bool _isFirst = true;
	private int _curRankSize = 50;

	public void Show()
	{
		if (_isFirst) 
		{
			// Slots are created only on the first Show; later calls reuse _listRank.
			for(int i = 0; i < _maxLine; i++)
			{
				GameObject slotObj = NGUITools.AddChild(ObjRankList, ObjRankSlot);
				if (slotObj)
				{
					slotObj.name = "RankSlotUI_"+i;
					RankSlotUI rankSlot = slotObj.GetComponent<RankSlotUI>();
					if (rankSlot)
					{
						rankSlot.SetDraggableCamera(CameraRank);
						_listRank.Add(rankSlot);
					}
				}
			}

			_isFirst = false;
		}		

		gameObject.SetActive(true);


		// Indexes _listRank up to _maxLine, so every clone must have had a RankSlotUI. Show sends
		// no request; rows stay hidden until a reply fills them.
		for (int i = 0; i < _maxLine; i++)
		{
			_listRank[i].gameObject.SetActive(false);
		}

		// Lets the first Refresh after opening go through at once.
		_refreshCoolTime = 0;

		if (TutorialUI.Instance != null)
		{
			TutorialUI.Instance.Play(TutorialUI.StartUIEnum.KknightDuelRankUI, this.gameObject);
		}
	}

	public void Hide ()
	{
		gameObject.SetActive(false);
	}

	public void OnClickRefresh()
	{
		if(_refreshCoolTime > 0)
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip3"));

			return;	
		}
			
		Send_KnightDuel_RankList(1, 50);
	}

	public void OnTab(int rank)
	{
		// A rank of 0 or less is treated as tab 1. For example, rank 3 sets _curRank 3 and turns
		// on Toggles[2].
		_curRank = rank <= 0 ? 1 : rank;

		Send_KnightDuel_RankList(1, 50);
		Toggles[rank <= 0 ? 0 : rank-1 ].value = true;
	}
	
	public void OnClickTab(GameObject obj)
	{
		// The tab object's name must be an integer string, the grade number, or int.Parse throws.
		_curRank = int.Parse(obj.name);

		for(int i = 0; i < Sprite_MyGrade.Length; i++)
		{
			Sprite_MyGrade[i].gameObject.SetActive(false);
		}

		Send_KnightDuel_RankList(1, 50);
	}

	IEnumerator WaitEnd()
	{
		yield return new WaitForSeconds(0.2f);
		Send_KnightDuel_RankList(1, 50);
	}
	
	IEnumerator CountDown()
	{
		// The first decrement comes before the first wait, so a cooldown of 10 reaches 0 after
		// about nine seconds.
		while(_refreshCoolTime > 0)
		{
			_refreshCoolTime -= 1;
			yield return new WaitForSeconds(1.0f);
		}
	}

	void Send_KnightDuel_RankList(int start, int count)
	{
		// Blocks Update's paging until the reply is parsed.
		_isWait = true;
		_sendRankStart = start;
		CPacket CSpacket = new CPacket();
		C2S_KnightDuel_RankList PSacket = new C2S_KnightDuel_RankList();
		PSacket.rank = _curRank;
		PSacket.start_rank = start;
		PSacket.enemy_count = count;
		CSpacket.AddBsonPacket(PSacket, PacketType.knight_list);
		
		
		ClientSocket.Instance.SendPacketWaitRequest(CSpacket);
	}
	
	void Recv_KnightDuel_RankList(CPacket packet)
	{
		rankData = packet.GetBsonPacket<S2C_KnightDuel_RankList> ();
		_refreshCoolTime = GlobalTable.GetNote("Knight_RefreshTime");
		// The countdown runs only while the panel is active. Otherwise the cooldown keeps its full
		// value until Show zeroes it.
		if (KnightDuelRankUI.Instance != null && KnightDuelRankUI.Instance.gameObject.activeInHierarchy)
		{
			StartCoroutine(CountDown());
		}

		if (rankData!=null)
		{
			_isWait = false;
			
			// All markers are hidden, then the one at index cur_rank - 1 is shown; for example,
			// cur_rank 3 lights Sprite_MyGrade[2]. cur_rank must not exceed the array length.
			for(int i = 0; i < Sprite_MyGrade.Length; i++)
			{
				Sprite_MyGrade[i].gameObject.SetActive(false);
			}
			
			if(PvpTeamManager.Instance.KnightDuel_Info.cur_rank > 2)
			{
				Sprite_MyGrade[PvpTeamManager.Instance.KnightDuel_Info.cur_rank - 2].gameObject.SetActive(false);
			}
			if(PvpTeamManager.Instance.KnightDuel_Info.cur_rank > 0)
			{
				Sprite_MyGrade[PvpTeamManager.Instance.KnightDuel_Info.cur_rank - 1].gameObject.SetActive(true);
			}
			
			if (rankData.result == 0)
			{
                if (rankData.mines_list != null)
                {
					for(int i =0; i < rankData.mines_list.Length; i++)
					{
						// Each BOT entry is swapped into index 0.
						if(rankData.mines_list[i].user_id.Contains("BOT"))
						{
							KnighDuel_RankInfo botRank= rankData.mines_list[i];
							rankData.mines_list[i] = rankData.mines_list[0];
							rankData.mines_list[0] = botRank;
						}
					}
					if (rankData.mines_list.Length > 0)
					{
						int prevRankStart = _curRankStart;
						_curRankStart = _sendRankStart;
						_curRankSize = rankData.mines_list.Length;
						
						// Rows past the reply's length are hidden, and entries past
						// _listRank.Count are not shown.
						for (int i = 0; i < _listRank.Count; i++)
						{
							if(i >= _curRankSize)
							{
								_listRank[i].gameObject.SetActive(false);
								continue;
							}
							
							_listRank[i].SetKnightRankSlot(rankData.mines_list[i]);
							_listRank[i].gameObject.SetActive(true);
						}
						TableRank.Reposition();
						
						// Moving forward, reloading the same page or landing on page start 1 shows
						// the top. Going back, for example from start 101 to 51, shows the bottom,
						// so upward scrolling continues across the page boundary.
						if (_curRankStart >= prevRankStart || _curRankStart <= 8)
						{
							ResetTopCamera();	
						}
						else
						{
							ResetBottomCamera();
						}
					}
                }
				// An empty page keeps the shown one; after a scroll past the last page the view
				// moves back inside the threshold, so the request is not repeated.
				if (CameraRank.transform.localPosition.y < -6700)
				{
					ResetBottomCamera();
				}
			}
			
		}
	}

	private void ResetTopCamera()
	{
		// Disabling SpringPosition stops a running spring from pulling the camera off the position
		// set next.
		SpringPosition springPosition = CameraRank.GetComponent<SpringPosition>();
		if (springPosition != null)
		{
			springPosition.enabled = false;
		}
		// -67 lies between the -6700 and 110 thresholds, so Update triggers no paging from here.
		CameraRank.gameObject.transform.localPosition = new Vector3(CameraRank.transform.localPosition.x, -67, CameraRank.transform.localPosition.z);
	}

	private void ResetBottomCamera()
	{
		SpringPosition springPosition = CameraRank.GetComponent<SpringPosition>();
		if (springPosition != null)
		{
			springPosition.enabled = false;
		}
		// -4955 is above the -6700 threshold, so Update does not request the next page again right
		// after the jump.
		CameraRank.gameObject.transform.localPosition = new Vector3(CameraRank.transform.localPosition.x, -4955, CameraRank.transform.localPosition.z);
	}

	void Update()
	{
		if (!_isWait)
		{
			// Scrolling below -6700 loads the next page after the current one; scrolling
			// above 110 loads the previous page.
			if (CameraRank.transform.localPosition.y < -6700)
			{
				// With _curRankStart 51, this requests ranks from 101.
				Send_KnightDuel_RankList(_curRankStart + _maxLine, _maxLine);
			}
			else if (CameraRank.gameObject.transform.localPosition.y > 110)
			{
				// From start 51 this asks for start 1. From start 1 the result, -49, is not
				// positive, so no request is sent.
				int startRank = _curRankStart - _maxLine;
				if (startRank > 0)
				{
					startRank = startRank < 1 ? 1 : startRank;
					Send_KnightDuel_RankList(startRank, _maxLine);
				}
			}
		}
	}
}
