/*
 * Shows the arena reward lists and the grade graph, switching between three tabs. Clicking the
 * group or all tab sends a request through PvpArenaManager. SwitchState builds the list content
 * later, creating missing slot rows from _itemPrefab and filling them from the manager's
 * _rewardList. The graph tab switches locally and places a bouncing marker over the player's grade
 * icon. Awake keeps the first instance and destroys the GameObject of any later copy.
 */
using UnityEngine;

public class PvpArenaRewardList : MonoBehaviour
{
	public enum RewardState
	{
		UNKNOWN = -1,
		GROUP = 0,
		ALL = 1,
		GRAPH = 2,

		MAX,
	}
	public RewardState _state = RewardState.UNKNOWN;
	public static PvpArenaRewardList Instance;
	public GameObject _groupRankList;
	public GameObject _allRankList;
	public GameObject _itemPrefab;
	public GameObject _tab_GroupRank;
	public GameObject _tab_AllRank;
	public GameObject _tab_RankGrade;
	public GameObject _viewGradeGraph;
	public GameObject _myGradePosition;
	public UISprite _myGradeIcon;
	public UILabel _myGradeText;
	public Transform[] _gradeIconTransforms;
	public int _rewardListCount;
	public UILabel _label_tab_rank_group;
	public UILabel _label_tab_rank_all;
	public UILabel _label_tab_grade_graph;
	public UILabel[] _label_grade_name;
	public UILabel[] _label_grade_score;


	void Awake()
	{
		if (Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
	}

	// Use this for initialization
	void Start()
	{
		UIEventListener.Get(_tab_GroupRank).onClick = OnClickMenu;
		UIEventListener.Get(_tab_AllRank).onClick = OnClickMenu;
		UIEventListener.Get(_tab_RankGrade).onClick = OnClickMenu;

		if (_label_tab_rank_group != null)
		{
			_label_tab_rank_group.text = InGameMessageTable.GetPropertyFromLanguage("_label_tab_rank_group_reward");
		}
		if (_label_tab_rank_all != null)
		{
			_label_tab_rank_all.text = InGameMessageTable.GetPropertyFromLanguage("_label_tab_rank_all_reward");
		}
		if (_label_tab_grade_graph != null)
		{
			_label_tab_grade_graph.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpRankGrade");
		}

		// Grade names come from IDs 1001 + i, but scores come from DataList position i. A name and
		// a score at the same index therefore match only if DataList is ordered upward from ID
		// 1001.
		for (int i = 0; i < _label_grade_name.Length; i++)
		{
			if (_label_grade_name[i] != null)
			{
				_label_grade_name[i].text = Table<PvPGradeTableData>.GetProperty(1001 + i).Name2;
			}
		}
		for (int i = 0; i < _label_grade_score.Length; i++)
		{
			if (_label_grade_score[i] != null)
			{
				_label_grade_score[i].text = Table<PvPGradeTableData>.DataList[i].ScuffleMinPoint.ToString();
			}
		}
	}

	public void Show()
	{
		this.gameObject.SetActive(true);
		PvpArenaInfoUI.Instance.Hide();
		PvpArenaRankUI.Instance.Hide();
		TopInfoUI.Instance.Hide();
		// _state is set to ALL and the all-rank tab is toggled on. The list is filled later through
		// SwitchState, once server data arrives.
		_state = RewardState.ALL;
		_tab_AllRank.GetComponent<UIToggle>().value = true;

		PvPGradeTableData PvpGrade = PvpArenaManager.Instance.PvpGrade;

		_myGradeIcon.spriteName = PvpGrade != null ? PvpGrade.ScuffleIcon : string.Empty;
		_myGradeText.text = PvpGrade != null ? PvpGrade.Name2 : string.Empty;
	}
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	public void OnClickBack()
	{
		_state = PvpArenaRewardList.RewardState.ALL;
		_tab_AllRank.GetComponent<UIToggle>().value = true;
		this.gameObject.SetActive(false);
		PvpArenaManager.Instance.ShowPvpArenaUI();
	}

	/// <summary>
	/// Tabs are told apart by GameObject name, so the tab objects must be named exactly
	/// Tab_GroupRank, Tab_AllRank and Tab_RankGrade. Any other name does nothing.
	/// </summary>
	public void OnClickMenu(GameObject obj)
	{
		switch (obj.name)
		{
			case "Tab_GroupRank":
				_state = RewardState.GROUP;
				PvpArenaManager.Instance.Send_C2S_Pvp_Arena_reward_List(RewardState.GROUP);
				break;
			case "Tab_AllRank":
				_state = RewardState.ALL;
				PvpArenaManager.Instance.Send_C2S_Pvp_Arena_reward_List(RewardState.ALL);
				break;
			case "Tab_RankGrade":
				_state = RewardState.GRAPH;
				// The graph needs no server data, so it switches straight away. The marker is
				// placed only when the player has a grade.
				SwitchState(RewardState.GRAPH);

				if (PvpArenaManager.Instance.PvpGrade != null)
				{
					PrcMyGradePosition(PvpArenaManager.Instance.PvpGrade.ID);
				}
				break;
			default:
				break;
		}
	}

	public void SwitchState(RewardState state)
	{
		switch (state)
		{
			case (RewardState.GROUP):
				{
					_viewGradeGraph.gameObject.SetActive(false);
					_allRankList.gameObject.SetActive(false);
					_groupRankList.gameObject.SetActive(true);
					CreateSlotObject(state, _groupRankList);
					SetupSlotObject(state, _groupRankList);
					break;
				}
			case (RewardState.ALL):
				{
					_viewGradeGraph.gameObject.SetActive(false);
					_groupRankList.gameObject.SetActive(false);
					_allRankList.gameObject.SetActive(true);
					CreateSlotObject(state, _allRankList);
					SetupSlotObject(state, _allRankList);
					break;
				}
			case (RewardState.GRAPH):
				{
					_allRankList.gameObject.SetActive(false);
					_groupRankList.gameObject.SetActive(false);
					_viewGradeGraph.gameObject.SetActive(true);
					break;
				}
			default:
				{
					break;
				}
		}

		// A table is repositioned only while its panel is active and after rows were added, so new
		// rows get laid out. Inactive lists are left as they are.
		if (_groupRankList.gameObject.activeSelf)
		{
			_groupRankList.GetComponentInChildren<UITable>().Reposition();
		}

		if (_allRankList.gameObject.activeSelf)
		{
			_allRankList.GetComponentInChildren<UITable>().Reposition();
		}
	}

	/// <summary>
	/// 그룹 일때까지만 사용한다.
	/// </summary>
	/// <param name="state"></param>
	private void CreateSlotObject(RewardState state, GameObject rewardList)
	{
		// Slots are only added when there are fewer than _rewardListCount, and only the missing
		// ones are added.
		if (rewardList.GetComponentInChildren<UITable>().GetChildList().Count < _rewardListCount)
		{
			// For example, with _rewardListCount 10 and 4 existing rows, rows 4 to 9 are added,
			// giving 10. Rows are never removed.
			for (int i = rewardList.GetComponentInChildren<UITable>().GetChildList().Count; i < _rewardListCount; i++)
			{
				NGUITools.AddChild(rewardList.GetComponentInChildren<UITable>().gameObject, _itemPrefab);
			}
		}
	}

	private void SetupSlotObject(RewardState state, GameObject rewardList)
	{
		// Row i is filled from reward_item[i], so reward_item needs at least as many entries as
		// the table has rows. A null entry leaves that row unchanged and is logged.
		for (int i = 0; i < rewardList.GetComponentInChildren<UITable>().GetChildList().Count; i++)
		{
			if (PvpArenaManager.Instance._rewardList.reward_item[i] != null)
			{
				rewardList.GetComponentInChildren<UITable>().GetComponentsInChildren<PvpTeamRewardListItem>()[i].Set(PvpArenaManager.Instance._rewardList.reward_item[i]);
			}
			else
			{
				Debug.Log("rewardList Index Err, type : " + rewardList.name);
			}
		}
	}

	public void PrcMyGradePosition(int myGrade)
	{
		//0 ~ 9

		myGrade -= 1001;

		if (myGrade >= 0 && myGrade <= 9)
		{
			// The marker is placed 0.3 world units above the icon. It is then tweened 20 local
			// units down over 0.6 seconds, ping-ponging back and forth.
			_myGradePosition.transform.position = _gradeIconTransforms[myGrade].position + new Vector3(0f, 0.3f, 0f);
			var tween = TweenPosition.Begin(_myGradePosition, 0.6f, new Vector3(_myGradePosition.transform.localPosition.x, _myGradePosition.transform.localPosition.y - 20f, 0f));
			tween.style = UITweener.Style.PingPong;
		}
		else
		{
			//data Err
			Debug.Log("myGrade data Err : " + myGrade);
		}
	}
}
