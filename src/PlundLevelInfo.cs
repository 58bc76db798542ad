/*
 * Singleton panel with two tabs, a grade ladder and a reward list, for town battle plunder ranks.
 * Each tab handler sets state and calls UpdataUI. UpdataUI draws the player's own grade from town
 * battle info, then fills whichever view state selects. The reward view splits reward rows by
 * MinRanking into normal and first-place lists. It grows a pool of PlundRewardSlot objects to fit
 * the normal rows, sets each one up, and asks the table to re-layout. Hide also re-enables the
 * lobby's user info camera object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlundLevelInfo : MonoBehaviour {

	public static PlundLevelInfo Instance;

	public UILabel[] LevelName;
	public UILabel[] LevelScore;

	public UISprite MyGradePosition;
	public GameObject[] BeforPositions;
	public GameObject[] AfterPositions;

	public UISprite MyGradeSprite;
	public UILabel  MyGradeText;

	// 제목들
	public UILabel TitleText_Grade;
	public UILabel TitleText_Reward;

	// 화면 전환을 위한 오브젝트들
	public GameObject gradeView;
	public GameObject rewardView;

	public PlundType state;

	public UIToggle tab_grade;
	public UIToggle tab_reward;

	//for reward
	//총 10개의 슬롯(grade)에 대한 정보를 생성

	public UITable _root;
	public GameObject slot;

	public UILabel Title1;
	public UILabel Title2;
	public UILabel Title3;

	public UILabel info;

	public List<PlundRewardSlot> rewardList = new List<PlundRewardSlot>();
	public List<PvPRankRewardTableData> rewardDataList = new List<PvPRankRewardTableData>();
	public List<PvPRankRewardTableData> normalRewardDataList = new List<PvPRankRewardTableData>();
	public List<PvPRankRewardTableData> firstRewardDataList = new List<PvPRankRewardTableData>();
	
	// Use this for initialization
	void Awake () {
		// Instance is assigned before the object deactivates itself, so other code can reach the
		// panel while it starts hidden.
		Instance = this;
		gameObject.SetActive(false);
	}

	void Start()
	{
		TitleText_Grade.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpRankGrade");
		TitleText_Reward.text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_RewardTitle");

		Title1.text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_Title1");
		Title2.text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_RewardExplain");
		Title3.text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_Title2");
		
		info.text = InGameMessageTable.GetPropertyFromLanguage("TownBattle_RewardRule");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//===============================================================
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
		TownBattleLobbyUI.Instance.TownBattleUserinfoCamera.SetActive(true);
	}

	public void OnClickGradeView()
	{
		// Acts only when this toggle is now on, so unchecking the other tab doesn't cause a second
		// redraw.
		if(tab_grade.value)
		{
			state = PlundType.plundGrade;
			UpdataUI();
		}
	}
	
	public void OnClickRewardView()
	{
		if(tab_reward.value)
		{
			state = PlundType.plundReward;
			UpdataUI();
		}
	}
	
	//============================================================
	public void UpdataUI()
	{
		PvPGradeTableData pvpGradeData = Table<PvPGradeTableData>.GetProperty(TownInfo.Instance.TownBattleInfoData.grade_table_id);

		// Stays 0 when no grade row is found, so the grade marker then uses the first position
		// pair.
		int gradeNum = 0;
		if(pvpGradeData != null)
		{
			MyGradeSprite.spriteName = pvpGradeData.PlunderIcon;
			MyGradeText.text = pvpGradeData.Name3;
			gradeNum = pvpGradeData.PlunderGrade;
		}
		else
		{
			MyGradeText.text = string.Empty;
		}

		switch(state)
		{
		case PlundType.plundGrade:
			gradeView.SetActive(true);
			rewardView.SetActive(false);

			//Data settings
			for(int i = 0; i < 10; i++)
			{
				// Fills ten rows from consecutive grade IDs 1001 to 1010 into label indices 0 to
				// 9, so both label arrays need at least ten entries.
				pvpGradeData = Table<PvPGradeTableData>.GetProperty(1001 + i);

				LevelScore[i].text = pvpGradeData.PlunderMinPoint.ToString();
				LevelName[i].text = pvpGradeData.Name3;
			}

			// PlunderGrade indexes both position arrays: grade 4 sets the marker tween from
			// BeforPositions[4] to AfterPositions[4]. Values outside 0 to 9 are only logged.
			if(gradeNum >= 0 && gradeNum <= 9)
			{
				TweenTransform tt = MyGradePosition.GetComponent< TweenTransform>();

				tt.from = BeforPositions[gradeNum].transform;
				tt.to = AfterPositions[gradeNum].transform;
			}
			else
			{
				Debug.Log("myGrade data Err : " + gradeNum );
			}
			break;
		case PlundType.plundReward:
			gradeView.SetActive(false);
			rewardView.SetActive(true);

			rewardDataList = PvPRankRewardTable.GetRankRewardListForBattle(10);

			// Both lists are cleared first so that switching tabs repeatedly doesn't pile up
			// duplicate rows.
			normalRewardDataList.Clear();
			firstRewardDataList.Clear();
			for(int i = 0; i < rewardDataList.Count; i++)
			{
				// MinRanking 0 rows go to the normal list and MinRanking 1 rows to the first-place
				// list; rows with any other value are dropped.
				if(rewardDataList[i].MinRanking == 0) //1등,2등,3등 이외의 랭킹
				{
					normalRewardDataList.Add(rewardDataList[i]);
				}
				else if(rewardDataList[i].MinRanking == 1) //1등,2등,3등
				{
					firstRewardDataList.Add(rewardDataList[i]);
				}
			}
			CreateSlotObject(normalRewardDataList.Count);
			SetupSlotObject(normalRewardDataList.Count);

			break;
		}
	}

	//결론 넘어온 데이터수만큼 오브젝트를 생성
	void  CreateSlotObject(int slotDataCnt)
	{
		// The pool only grows, adding just the shortfall: with 3 slots and 7 rows, 4 are added.
		// Slots are never destroyed, and extras are hidden during setup.
		if(0 < slotDataCnt && null != rewardList)
		{
			//생성된 슬롯 오브젝트 갯수
			int createCnt = rewardList.Count;
			
			//갯수값 검산
			if(createCnt < slotDataCnt)
			{
				//오브젝트 추가 생성해줘야함
				for(int i = 0; i < (slotDataCnt - createCnt); i++)
				{
					PlundRewardSlot newObj = NGUITools.AddChild(_root.gameObject, slot).GetComponent<PlundRewardSlot>();
					newObj.gameObject.name = "PlundRewardSlot" + i;
					rewardList.Add(newObj);
				}
			}
		}
	}

	void  SetupSlotObject(int slotDataCnt)
	{
		if(null != rewardList)
		{
			//생성된 슬롯 오브젝트 갯수
			int createCnt = rewardList.Count;

			// Setup runs only when there is data and at least as many slots as rows. Slots past
			// the row count are deactivated.
			if( 0 < slotDataCnt && ( 0 < createCnt && slotDataCnt <= createCnt ) )
			{
				//조정
				for(int i=0; i < createCnt; ++i)
				{
					if(i < slotDataCnt)
					{
						rewardList[i].gameObject.SetActive(true);
						//Setup

							PvPGradeTableData pvpData = Table<PvPGradeTableData>.GetProperty(1001+i);

							// The first-place reward is matched to the normal row by RankGrade. It
							// stays null when there is no match, and the slot then hides its first
							// reward item.
							PvPRankRewardTableData firstRewardData = null;

							for(int j = 0; j < firstRewardDataList.Count; j++)
							{
								if(normalRewardDataList[i].RankGrade == firstRewardDataList[j].RankGrade)
								{
									firstRewardData = firstRewardDataList[j];
									break;
								}
							}

							// The display name comes from grade row 1001 plus i, so the i-th
							// normal row is paired with the i-th grade by position.
							rewardList[i].Setup(pvpData.Name3, normalRewardDataList[i], firstRewardData);
					}
					else
					{
						rewardList[i].gameObject.SetActive(false);
					}
				}
			}			
		}
		
		// Re-layout is requested even when setup was skipped.
		SlotReposition();
	}

	public void  SlotReposition()
	{
		_root.repositionNow = true;
	}
	
}
