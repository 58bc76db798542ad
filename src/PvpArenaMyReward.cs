/*
 * Shows the previous season's arena results and rewards. Awake keeps the first instance and
 * destroys any later duplicate GameObject. Show hides every reward slot and card-grade label, then
 * setData fills them from PvpArenaManager's _pvpArenaPreSeasonInfo. It then hides the arena info,
 * rank and top bars, and OnClickBack asks the manager to bring the arena UI back. Both reward
 * lists use the same slot layout: index 0 shows a count, index 1 shows an item name plus a card
 * grade range.
 */
using UnityEngine;

public class PvpArenaMyReward : MonoBehaviour
{

	public static PvpArenaMyReward Instance;

	public UILabel _textUi01;

	public UISprite _myGradeImage;
	public UILabel _myGradeText;
	public UILabel _myRankScore;
	public UILabel _myAllRankNum;
	public UILabel _myGroupRankNum;
	public UILabel _myAllRankRewardText;
	public UILabel _myGroupRankRewardText;

	public UILabel[] _preSeasonAllRewardText;
	public UILabel[] _preSeasonGroupRewardText;
	public UISprite[]  _preSeasonAllRewardImage;
	public UISprite[] _preSeasonGroupRewardImage;

	public UILabel _allRewardCardGradeMin;
	public UILabel _allRewardCardGradeMax;
	public UILabel _groupRewardCardGradeMin;
	public UILabel _groupRewardCardGradeMax;

	public UILabel _allRewardCardTextUi;
	public UILabel _groupRewardCardTextUi;

	public UILabel _label_Score_Arena;

	public UILabel	LabelArenaRewardTitle;
	public UILabel	LabelAllRankTitle;
	public UILabel	LabelGroupRankTitle;
	public UILabel	LabelGetReward;

	private void Awake()
	{
		// A second copy destroys its whole GameObject and returns, so Instance always stays on the
		// first one.
		if (Instance)
		{
			Destroy(this.gameObject);
			return;
		}

		Instance = this;
	}


	void Start()
	{
		_textUi01.text = InGameMessageTable.GetPropertyFromLanguage("pvpTeamRewardText01");
		// This label is optional in the layout, so it is only filled when assigned.
		if (_label_Score_Arena != null)
			_label_Score_Arena.text = InGameMessageTable.GetPropertyFromLanguage("PvpAreba_MyReward_label_Score_Arena");		//지난 시즌 결과

		LabelArenaRewardTitle.text = InGameMessageTable.GetPropertyFromLanguage("PvpArena_RewardTitle");
		LabelAllRankTitle.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankAll");
		LabelGroupRankTitle.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankGroup");
		LabelGetReward.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamGetReward");
	}

	public void Show()
	{
		this.gameObject.SetActive( true );
		
		// The loop bound comes from _preSeasonAllRewardText, so the other three slot arrays must
		// be at least as long.
		for (int i = 0; i < _preSeasonAllRewardText.Length; i++)
		{
			_preSeasonAllRewardText[i].gameObject.SetActive(false);
			_preSeasonAllRewardImage[i].gameObject.SetActive(false);
			_preSeasonGroupRewardImage[i].gameObject.SetActive(false);
			_preSeasonGroupRewardText[i].gameObject.SetActive(false);
		}

		// The card grade labels stay hidden unless setData finds a nonzero item id at index 1.
		_allRewardCardGradeMin.gameObject.SetActive(false);
		_allRewardCardGradeMax.gameObject.SetActive(false);
		_groupRewardCardGradeMin.gameObject.SetActive(false);
		_groupRewardCardGradeMax.gameObject.SetActive(false);
		_allRewardCardTextUi.gameObject.SetActive(false);
		_groupRewardCardTextUi.gameObject.SetActive(false);


		// Data is filled before the other screens are hidden.
		setData();
		PvpArenaInfoUI.Instance.Hide();
		PvpArenaRankUI.Instance.Hide();
		TopInfoUI.Instance.Hide();
	}

	public void Hide()
	{
		this.gameObject.SetActive( false );
	}

	public void OnClickBack()
	{
		this.gameObject.SetActive( false );
		// Hides this screen and lets the manager restore the arena lobby UI.
		PvpArenaManager.Instance.ShowPvpArenaUI();
	}

	// 지난 시즌 보상 얻기
	public void OnClickGetMyReward()
	{
		// Requests the previous season's reward from the server; this screen changes no UI itself
		// here.
		PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Get_Reward();
	}

	private void setData()
	{
		// The grade table row is looked up by the previous season's grade and supplies both the
		// icon and the name.
		_myGradeImage.spriteName = Table<PvPGradeTableData>.GetProperty(PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_grade).ScuffleIcon;
		_myGradeText.text = Table<PvPGradeTableData>.GetProperty(PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_grade).name;
		_myRankScore.text = PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_point.ToString();
		_myAllRankNum.text = PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_rank.ToString();
		_myGroupRankNum.text = PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_group_rank.ToString();


		// Each server entry i turns on slot i, so the server list must not be longer than the slot
		// arrays.
		if (PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_reward_items.total != null)
		{
			for (int i = 0; i < PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_reward_items.total.Length; i++)
			{
				int id = PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_reward_items.total[i].table_id;
				int count = PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_reward_items.total[i].count;
				_preSeasonAllRewardImage[i].gameObject.SetActive(true);
				_preSeasonAllRewardText[i].gameObject.SetActive(true);

				// A zero id leaves the slot visible but with the icon and text it already had, and
				// only logs the index.
				if (id != 0)
				{
					// AtlasType chooses between the two item atlases before the icon name is
					// applied.
					_preSeasonAllRewardImage[i].atlas = (ItemTable.GetProperty(id).AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas);
					_preSeasonAllRewardImage[i].spriteName = ItemTable.GetProperty(id).IconID;
					// Only indices 0 and 1 get text. Example: entries {id 5, count 3} and {id 9,
					// count 1} show "3" in slot 0, and item 9's name in slot 1 with its card grade
					// range. Further entries get an icon only.
					switch(i)
					{
					case 0:
						_preSeasonAllRewardText[0].text = count.ToString();
						break;
					
					case 1:
						_preSeasonAllRewardText[1].text = ItemTable.GetProperty(id).name; 
						break;
					}
				}
				else
				{
					Debug.Log("Reward ItemId is 0, Index : " + i);
				}

				// Slot 1 is treated as a card reward and shows its grade range; this is skipped
				// when the id is 0.
				if (i == 1 && id != 0)
				{
					_allRewardCardGradeMin.gameObject.SetActive(true);
					_allRewardCardGradeMax.gameObject.SetActive(true);
					_allRewardCardTextUi.gameObject.SetActive(true);
					_allRewardCardGradeMin.text = PvpTeamRewardList.Instance.PrcCardItemGrade1(ItemTable.GetProperty(id).Grade).ToString();
					_allRewardCardGradeMax.text = PvpTeamRewardList.Instance.PrcCardItemGrade10(ItemTable.GetProperty(id).Grade).ToString();
				}
			}
		}
		else
		{
			Debug.Log("Total reward No data");
		}

		// The group rewards follow exactly the same slot rules as the total rewards above.
		if (PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_reward_items.group != null)
		{
			for (int i = 0; i < PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_reward_items.group.Length; i++)
			{
				int id = PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_reward_items.group[i].table_id;
				int count = PvpArenaManager.Instance._pvpArenaPreSeasonInfo.pre_season_reward_items.group[i].count;
				_preSeasonGroupRewardImage[i].gameObject.SetActive(true);
				_preSeasonGroupRewardText[i].gameObject.SetActive(true);

				if (id != 0)
				{
					_preSeasonGroupRewardImage[i].atlas = (ItemTable.GetProperty(id).AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas);
					_preSeasonGroupRewardImage[i].spriteName = ItemTable.GetProperty(id).IconID;
					switch(i)
					{
					case 0:
						_preSeasonGroupRewardText[0].text = count.ToString();
						break;
						
					case 1:
						_preSeasonGroupRewardText[1].text = ItemTable.GetProperty(id).name; 
						break;
					}
				}
				else
				{
					Debug.Log("Reward ItemId is 0, Index : " + i);
				}

				// Same card-range display as for the total rewards, using the group labels.
				if(i == 1 && id != 0)
				{
					_groupRewardCardGradeMin.gameObject.SetActive(true);
					_groupRewardCardGradeMax.gameObject.SetActive(true);
					_groupRewardCardTextUi.gameObject.SetActive(true);
					// Both bounds come from PvpTeamRewardList's grade helpers applied to the
					// reward item's Grade.
					_groupRewardCardGradeMin.text = PvpTeamRewardList.Instance.PrcCardItemGrade1(ItemTable.GetProperty(id).Grade).ToString();
					_groupRewardCardGradeMax.text = PvpTeamRewardList.Instance.PrcCardItemGrade10(ItemTable.GetProperty(id).Grade).ToString();
				}
			}
		}
		else
		{
			Debug.Log("Group reward No data");
		}
	}
}
