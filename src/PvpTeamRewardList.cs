/*
 * Drives a reward panel with three tabs (a group reward list, an overall reward list and a grade
 * graph) in two modes, chosen by whether KnightDuelUI's object is active. Start wires the tab
 * clicks to OnClickMenu, fills the grade labels from PvPGradeTableData and then hides the panel.
 * Show or ShowForKnight opens the panel, hides the other screens and shows the player's own grade.
 * OnClickMenu sets _state and either passes the tab to PvpTeamManager or, in knight mode, fills
 * rows from PvPRankRewardTableData through SwitchKnightState. The list paths grow a UITable with
 * _itemPrefab rows up to the shared _rewardListCount, then fill each row in child order.
 */
using UnityEngine;

public class PvpTeamRewardList : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; any later instance leaves it pointing at the first one
	/// and is not removed.
	/// </summary>
	public static PvpTeamRewardList Instance;
	
	public GameObject _groupRankList;
	public GameObject _allRankList;
	public GameObject _itemPrefab;
	public GameObject _tab_GroupRank;
	public GameObject _tab_AllRank;
	public GameObject _tab_RankGrade;
	public GameObject _viewGradeGraph;

	//my pvp grade UI
	public GameObject _myGradePosition;
	public UISprite _myGradeIcon;
	public UILabel _myGradeText;
	public Transform[] _gradeIconTransforms;
	public Transform[] _IconPositionBefore;
	public Transform[] _IconPositionAfter;
	
	private void Awake()
	{
		if (Instance) return;
		Instance = this;
	}
	
	/// <summary>
	/// UNKNOWN is the value before any Show. UNKNOWN and MAX match no case in SwitchState or
	/// SwitchKnightState.
	/// </summary>
	public enum RewardState
	{
		UNKNOWN = -1,
		GROUP,
		ALL,
		GRAPH,
		MAX,
	};
	public RewardState _state = RewardState.UNKNOWN;

	// Use this for initialization
	void Start () {
		// OnClickMenu tells the tabs apart by GameObject name, so these objects must keep the
		// exact names matched there.
		UIEventListener.Get(_tab_GroupRank).onClick = OnClickMenu;
		UIEventListener.Get(_tab_AllRank).onClick = OnClickMenu;
		UIEventListener.Get(_tab_RankGrade).onClick = OnClickMenu;

		if (_label_tab_rank_group != null)
			_label_tab_rank_group.text = InGameMessageTable.GetPropertyFromLanguage("_label_tab_rank_group_reward");

		if (_label_tab_rank_all != null)
		{
			// An active knight duel screen selects the knight wording, and the same check picks
			// the mode everywhere in this class.
			if(!KnightDuelUI.Instance.gameObject.activeSelf)
				_label_tab_rank_all.text = InGameMessageTable.GetPropertyFromLanguage("_label_tab_rank_all_reward");
			else
				_label_tab_rank_all.text = InGameMessageTable.GetPropertyFromLanguage("Knight_ GradeReward");
		}
		
		if (_label_tab_grade_graph != null)
			_label_tab_grade_graph.text = InGameMessageTable.GetPropertyFromLanguage("Knight_Rank");

		if(!KnightDuelUI.Instance.gameObject.activeSelf)
		{
			// In normal mode, label slot index shows grade row 1001 + index, so slot 0 is row 1001
			// and slot 9 is row 1010. The array needs at least ten entries because slots 8 and 9
			// are switched on below.
			for (int index = 0; index < _label_grade_name.Length; index++)
			{
				if (_label_grade_name[index] != null)
					_label_grade_name[index].text = Table<PvPGradeTableData>.GetProperty( 1001 + index).Name;
			}
			_label_grade_name[9].gameObject.SetActive(true);
			_label_grade_name[8].gameObject.SetActive(true);
			
		}
		
		else
		{
			// Knight mode fills only the first eight slots, from rows 1001 to 1008, with Name4
			// text and the KnightIcon sprite. It then hides slots 8 and 9, so both arrays still
			// need at least ten entries.
			for (int index = 0; index < 8; index++)
			{
				if (_label_grade_name[index] != null)
					_label_grade_name[index].text = Table<PvPGradeTableData>.GetProperty( 1001 + index).Name4;
				
				if(index < Sprite_Grade.Length && Sprite_Grade[index] != null)
					Sprite_Grade[index].spriteName = Table<PvPGradeTableData>.GetProperty( 1001 + index).KnightIcon;
			}
			
			Sprite_Grade[9].gameObject.SetActive(false);
			Sprite_Grade[8].gameObject.SetActive(false);
			_label_grade_name[9].gameObject.SetActive(false);
			_label_grade_name[8].gameObject.SetActive(false);
		}
		
		// Scores are read from DataList by position, not by ID, so slot 0 takes the first row in
		// table order. This runs in both modes.
		for (int index = 0; index < 8; index++)
		{
			if (_label_grade_score[index] != null)
				_label_grade_score[index].text = Table<PvPGradeTableData>.DataList[index].KnightNum.ToString();
		}
		
		// The panel stays inactive until Show or ShowForKnight sets it active again.
		Hide();
	}
	
	public void Show()
	{
		_myGradeText.text = string.Empty;
		
		this.gameObject.SetActive(true);
		PvpTeamInfoUI.Instance.Hide();
		PvpTeamRankUI.Instance.Hide();
		
		TopInfoUI.Instance.Hide();

		// The overall tab is the one selected on opening. This only sets the state and the toggle;
		// it does not fill any list.
		_state = RewardState.ALL;
		_tab_AllRank.GetComponent<UIToggle>().value = true;
		
		int myrank = PvpTeamManager.Instance._pvpTeamInfo.cur_season_rank;
		// Array.Find returns the first row whose TeamBattleMinPoint to TeamBattleMaxPoint range
		// holds the value, with both bounds inclusive. With ranges 0-999 and 1000-1999, a value of
		// 1000 picks the second row; a value in no range gives null.
		PvPGradeTableData myGradeData = System.Array.Find(Table<PvPGradeTableData>.DataList, (info)=>{ return myrank >= info.TeamBattleMinPoint && myrank <= info.TeamBattleMaxPoint; });
		if(myGradeData != null) {
			_myGradeIcon.spriteName = myGradeData.TeamBattleIcon;
			_myGradeText.text = myGradeData.name;
		}
		else {
			// With no matching row, the panel falls back to grade row 1001, using its ScuffleIcon
			// sprite and Name.
			_myGradeIcon.spriteName = Table<PvPGradeTableData>.GetProperty(1001).ScuffleIcon;
			_myGradeText.text = Table<PvPGradeTableData>.GetProperty(1001).Name;
		}
	}
	
	public void ShowForKnight()
	{
		_myGradeText.text = string.Empty;
		
		this.gameObject.SetActive(true);
		KnightDuelsInfoUI.Instance.Hide();
		KnightDuelRankUI.Instance.Hide();
		TopInfoUI.Instance.Hide();

		_state = RewardState.ALL;
		_tab_AllRank.GetComponent<UIToggle>().value = true;
		
		int myrank = PvpTeamManager.Instance.KnightDuel_Info.cur_rank;
		// Knight grades map straight to row IDs, so cur_rank 3 looks up row 1003. A missing row
		// shows no icon and the NoGrade message.
		PvPGradeTableData myGradeData = Table<PvPGradeTableData>.GetProperty(myrank + 1000);
		if(myGradeData != null) {
			_myGradeIcon.spriteName = myGradeData.KnightIcon;
			_myGradeText.text = myGradeData.Name4;
		}
		else {
			_myGradeIcon.spriteName = string.Empty;
			_myGradeText.text = InGameMessageTable.GetPropertyFromLanguage("NoGrade");
		}
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Closes the panel and the graph view, which a GRAPH tab may have left active, then returns to
	/// the team screen. OnClickKnightDuelBack does the same for the knight duel screen.
	/// </summary>
	public void OnClickBack()
	{
		this.gameObject.SetActive(false);
		_viewGradeGraph.gameObject.SetActive(false);
		PvpTeamManager.Instance.ShowPvpTeamUI();
	}

	public void OnClickKnightDuelBack()
	{
		this.gameObject.SetActive(false);
		_viewGradeGraph.gameObject.SetActive(false);
		PvpTeamManager.Instance.ShowKnightDuelUI();
	}
	
	/// <summary>
	/// _state is set before the mode check. A click from an object whose name matches no case
	/// changes nothing.
	/// </summary>
	public void OnClickMenu(GameObject obj)
	{
		switch (obj.name)
		{
		case "Tab_GroupRank":
			_state = RewardState.GROUP;
			// Outside knight mode the list is not filled here; the chosen state is handed to
			// PvpTeamManager. Knight mode fills the rows at once from the local table.
			if(!KnightDuelUI.Instance.gameObject.activeSelf)
				PvpTeamManager.Instance.Send_C2S_Pvp_Team_reward_List(RewardState.GROUP);
			else
				SwitchKnightState(_state);
			break;
		case "Tab_AllRank":
			_state = RewardState.ALL;
			if(!KnightDuelUI.Instance.gameObject.activeSelf)
				PvpTeamManager.Instance.Send_C2S_Pvp_Team_reward_List(RewardState.ALL);
			else
				SwitchKnightState(_state);
			break;
		case "Tab_RankGrade":
			_state = RewardState.GRAPH;
			if(!KnightDuelUI.Instance.gameObject.activeSelf)
			{
				SwitchState(RewardState.GRAPH);
				
				// The graph marker uses cur_season_point with the same inclusive range search as
				// Show. PrcMyGradePosition then turns the found row ID into an icon index.
				int myrank = PvpTeamManager.Instance._pvpTeamInfo.cur_season_point;
				PvPGradeTableData myGradeData = System.Array.Find(Table<PvPGradeTableData>.DataList, (info)=>{ return myrank >= info.TeamBattleMinPoint && myrank <= info.TeamBattleMaxPoint; });
				if(myGradeData != null) {
					PrcMyGradePosition(myGradeData.ID);
				}else{
					_myGradePosition.SetActive(false);
				}
				
				// Normal mode shows graph entries 8 and 9 for its ten grades. Knight mode hides
				// them below because it only has eight.
				ObjGradeUI[8].SetActive(true);
				ObjGradeUI[9].SetActive(true);
			}
			else
			{
				// Knight mode maps cur_rank to row 1000 + cur_rank, so cur_rank 2 gives row 1002
				// and marker index 1.
				int myrank = PvpTeamManager.Instance.KnightDuel_Info.cur_rank;
				PvPGradeTableData myGradeData = Table<PvPGradeTableData>.GetProperty(1000 + myrank);
				if(myGradeData != null) {
					PrcMyGradePosition(myGradeData.ID);
				}else{
					_myGradePosition.SetActive(false);
				}
				ObjGradeUI[8].SetActive(false);
				ObjGradeUI[9].SetActive(false);
				
				SwitchKnightState(_state);
			}
			
			break;
		}
	}

	/// <summary>
	/// For GROUP, ALL and GRAPH, exactly one of the three views is left active. The list states
	/// grow the table before filling it, so every row index has a prefab instance.
	/// </summary>
	public void SwitchState(RewardState state)
	{

		switch (state)
		{
		case RewardState.GROUP:
			_viewGradeGraph.gameObject.SetActive(false);
			_allRankList.gameObject.SetActive(false);
			_groupRankList.gameObject.SetActive(true);

			CreateSlotObject(state, _groupRankList);
			SetupSlotObject(state, _groupRankList);

			break;
		case RewardState.ALL:
			_viewGradeGraph.gameObject.SetActive(false);
			_groupRankList.gameObject.SetActive(false);
			_allRankList.gameObject.SetActive(true);
			
			CreateSlotObject(state, _allRankList);
			SetupSlotObject(state, _allRankList);

			break;
		case RewardState.GRAPH:
			_allRankList.gameObject.SetActive(false);
			_groupRankList.gameObject.SetActive(false);
			_viewGradeGraph.gameObject.SetActive(true);
			break;
		}

		// Repositioning runs only for a list that is still active, so GRAPH repositions nothing.
		// UNKNOWN or MAX change no view but still reposition a list that was already active.
		if (_groupRankList.gameObject.activeSelf) 

			_groupRankList.GetComponentInChildren<UITable>().Reposition();

		if (_allRankList.gameObject.activeSelf)

			_allRankList.GetComponentInChildren<UITable>().Reposition();
	}
	
	/// <summary>
	/// Switches views the same way as SwitchState but takes its rows from the local knight table.
	/// The reposition request is made inside SeupKnightSlot instead.
	/// </summary>
	public void SwitchKnightState(RewardState state)
	{

		switch (state)
		{
		case RewardState.GROUP:

			_viewGradeGraph.gameObject.SetActive(false);
			_allRankList.gameObject.SetActive(false);
			_groupRankList.gameObject.SetActive(true);
			
			CreateKnightSlotObject(state, _groupRankList);
			SeupKnightSlot(state, _groupRankList);
			
			break;
		case RewardState.ALL:

			_viewGradeGraph.gameObject.SetActive(false);
			_groupRankList.gameObject.SetActive(false);
			_allRankList.gameObject.SetActive(true);
			
			CreateKnightSlotObject(state, _allRankList);
			SeupKnightSlot(state, _allRankList);
			
			break;
		case RewardState.GRAPH:
			_allRankList.gameObject.SetActive(false);
			_groupRankList.gameObject.SetActive(false);
			_viewGradeGraph.gameObject.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Rows are never removed, so a table that once held more rows keeps them. With 3 children and
	/// _rewardListCount 8, five prefabs are added; with 8 children and a count of 5, none are
	/// added.
	/// </summary>
	void CreateSlotObject(RewardState state, GameObject rewardList)
	{
		// Rows are added only while the table holds fewer than _rewardListCount, and only the
		// missing ones are added.
		if (rewardList.GetComponentInChildren<UITable>().GetChildList().Count < _rewardListCount)
		{
			for (int index = rewardList.GetComponentInChildren<UITable>().GetChildList().Count; index < _rewardListCount; index++)
			{
				NGUITools.AddChild(rewardList.GetComponentInChildren<UITable>().gameObject, _itemPrefab);
			}
		}
	}

	/// <summary>
	/// Row i is filled from reward_item[i]. The row itself is found by index in
	/// GetComponentsInChildren of PvpTeamRewardListItem, so every child needs that component.
	/// </summary>
	void SetupSlotObject(RewardState state, GameObject rewardList)
	{
		// One row per child in the table; rows beyond the entries of reward_item are skipped.
		for (int index = 0; index < rewardList.GetComponentInChildren<UITable>().GetChildList().Count; index++)
		{
			if (index < PvpTeamManager.Instance._rewardList.reward_item.Length && PvpTeamManager.Instance._rewardList.reward_item[index] != null)
			{
				rewardList.GetComponentInChildren<UITable>().GetComponentsInChildren<PvpTeamRewardListItem>()[index].Set(PvpTeamManager.Instance._rewardList.reward_item[index]);
			}
			else
			{
				Debug.Log("rewardList Index Err, type : " + rewardList.name);
			}
		}
	}
	
	void CreateKnightSlotObject(RewardState state, GameObject rewardList)
	{
		// Knight rewards are the rows with ID of at least 4001 and id of at most 4008. Their count
		// overwrites the shared _rewardListCount, which CreateSlotObject also reads as its target.
		PvPRankRewardTableData[] knightRankReward = System.Array.FindAll(Table<PvPRankRewardTableData>.DataList,(item) => item.ID >=4001 && item.id <= 4008);
		_rewardListCount = knightRankReward.Length;
		
		if (rewardList.GetComponentInChildren<UITable>().GetChildList().Count < _rewardListCount)
		{
			for (int index = rewardList.GetComponentInChildren<UITable>().GetChildList().Count; index < _rewardListCount; index++)
			{
				NGUITools.AddChild(rewardList.GetComponentInChildren<UITable>().gameObject, _itemPrefab);
			}
		}
		
	}
	
	void SeupKnightSlot(RewardState state, GameObject rewardList)
	{
		// The same filter is repeated, so the rows match what CreateKnightSlotObject counted. The
		// row index is passed on so SetKnight can name grade 1001 + index.
		PvPRankRewardTableData[] knightRankReward = System.Array.FindAll(Table<PvPRankRewardTableData>.DataList,(item) => item.ID >=4001 && item.id <= 4008);
		
		for (int index = 0; index < rewardList.GetComponentInChildren<UITable>().GetChildList().Count; index++)
		{
			if (knightRankReward != null && index < knightRankReward.Length)
			{
				rewardList.GetComponentInChildren<UITable>().GetComponentsInChildren<PvpTeamRewardListItem>()[index].SetKnight(knightRankReward[index],index);
			}
			else
			{
				Debug.Log("rewardList Index Err, type : " + rewardList.name);
			}
		}
		// The reposition flag is set on the overall list's table, whichever list was filled.
		_allRankList.GetComponentInChildren<UITable>().repositionNow = true;
	}

	/// <summary>
	/// 自己段位图标
	/// </summary>
	/// <returns>段位图标名动态处理</returns>
	
	public string PrcMyGradeIconName(int myGrade)
	{
		// Appends the offset from 1000 as a plain number, so 1003 gives trophy_03 and 1010 gives
		// trophy_010.
		return "trophy_0" + (myGrade - 1000);
	}
	
	public string PrcMyGradeText(int myGrade)
	{
		// Builds a message key the same way, so 1004 reads PvpTeamRankGrade04.
		return InGameMessageTable.GetPropertyFromLanguage("PvpTeamRankGrade0" + (myGrade - 1000));
	}

	public void PrcMyGradePosition(int myGrade)
	{
		// Grade IDs 1001 to 1010 map to icon indices 0 to 9. Any other ID is logged, and the
		// marker keeps its last position and visibility.
		myGrade -= 1001;
		if(myGrade >= 0 && myGrade <= 9)
		{
			_myGradePosition.SetActive(true);
			
			// The marker is placed 0.3 world units above the grade icon, then a ping-pong tween
			// bobs it 20 local units down and back over 0.6 seconds. The tween target is read from
			// localPosition after the move, so it follows the new spot.
			_myGradePosition.transform.position = _gradeIconTransforms[myGrade].position + new Vector3(0,0.3f,0);
			
			TweenPosition tp = TweenPosition.Begin(_myGradePosition, 0.6f, 
			                                       new Vector3(_myGradePosition.transform.localPosition.x, 
			            _myGradePosition.transform.localPosition.y - 20, 0));
			tp.style = UITweener.Style.PingPong;
		}
		else
		{
			Debug.Log("myGrade data Err : " + myGrade);
		}
	}


	/// <summary>
	/// Returns the last digit, while PrcCardItemGrade1 returns the rest, so 37 gives 7 and 3. C#
	/// keeps the sign, so -37 gives -7 and -3.
	/// </summary>
	public int PrcCardItemGrade10(int gradeNum)
	{
		return gradeNum % 10;
	}

	public int PrcCardItemGrade1(int gradeNum)
	{
		return gradeNum / 10;
	}

	/// <summary>
	/// Target row count for CreateSlotObject. After any knight list is built it holds the knight
	/// row count.
	/// </summary>
	public int _rewardListCount = 0;

	public UILabel _label_tab_rank_group;
	public UILabel _label_tab_rank_all;
	public UILabel _label_tab_grade_graph;
	public UILabel[] _label_grade_name;
	public UILabel[] _label_grade_score;
	
	public UISprite[] Sprite_Grade;
	public GameObject[] ObjGradeUI;
}
