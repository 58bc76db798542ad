/*
 * Fills one row of a reward list from one of three sources: a RewardListItem through Set, a
 * PvPRankRewardTableData rank range through SetHeroDuel, or a knight grade row through SetKnight.
 * Set and SetHeroDuel show the text panel with a rank label, while SetKnight shows the knight
 * panel with a grade name and timed reward lines. All three draw up to two reward icons the same
 * way: the atlas is chosen by the item's AtlasType, the second sprite falls back to HeroAtlas, and
 * hero fragments show a hero icon and edge. The rank pieces are kept in fields, so they carry over
 * between calls.
 */
using UnityEngine;

public class PvpTeamRewardListItem : MonoBehaviour {

	public UILabel _textCardGradeMax;
	public UISprite _rewardItemImage01;
	public UISprite _rewardItemImage02;
	public UISprite _rewardItemImage02Inner;
	/// <summary>
	/// Pieces of the rank label, written by Set and SetHeroDuel just before the label is formatted.
	/// </summary>
	private string waveLine;
	private string minNum;
	private string maxNum;
	public UILabel _textRankLbl;
	public UILabel _textUiPersent;
	public UILabel _label_rank_num;
	
	public UIAtlas HeroAtlas;
	public UIAtlas ItemAtlas;

	public UISprite Edge;
	public GameObject ObjTextUI;
	public GameObject ObjKnight;
	public UILabel LblKnightGrade;
	public UILabel LblKnightRewardCount1;
	public UILabel LblKnightRewardCount2;

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// idx is the row's position in the knight list and picks grade row 1001 + idx, so idx 0 names
	/// grade 1001. A null row changes nothing and logs nothing.
	/// </summary>
	public void SetKnight(PvPRankRewardTableData data,int idx)
	{
		if (data != null)
		{
			// A zero item ID means the slot has no reward, so its icon is hidden.
			if(data.RewardItems[0] != 0)
			{
				_rewardItemImage01.gameObject.SetActive(true);
				if(ItemTable.GetProperty(data.RewardItems[0]).AtlasType)
					_rewardItemImage01.atlas = LinkObjects.Instance.ItemAtlasPlus;
				else
					_rewardItemImage01.atlas = LinkObjects.Instance.ItemAtlas;
				_rewardItemImage01.spriteName = ItemTable.GetProperty(data.RewardItems[0]).IconID;
			}else{
				_rewardItemImage01.gameObject.SetActive(false);
			}
			
			if(data.RewardItems[1] != 0)
			{
				_textCardGradeMax.gameObject.SetActive(true);
				_rewardItemImage02.gameObject.SetActive(true);
				_rewardItemImage02.atlas = ItemAtlas;
				
				if(ItemTable.GetProperty(data.RewardItems[1]).AtlasType)
					_rewardItemImage02.atlas = LinkObjects.Instance.ItemAtlasPlus;
				else
					_rewardItemImage02.atlas = LinkObjects.Instance.ItemAtlas;

				// If the chosen item atlas lacks the sprite, HeroAtlas is used instead. The sprite
				// name is set after the atlas so that it resolves against the final one.
				if (_rewardItemImage02.atlas.GetSprite(ItemTable.GetProperty(data.RewardItems[1]).IconID) == null)
					_rewardItemImage02.atlas = HeroAtlas;
				
				_rewardItemImage02.spriteName = ItemTable.GetProperty(data.RewardItems[1]).IconID;
				
				ItemTableData gradeInfo = ItemTable.GetProperty(data.RewardItems[1]);
				// For a hero fragment, OptionPoint[0] is used as a hero ID for the inner icon and
				// the grade frame. Other items take their own grade frame.
				if(gradeInfo.ItemType == ItemTypeEnum.kHeroFragment)
				{
					_rewardItemImage02Inner.spriteName = HeroTable.GetProperty(gradeInfo.OptionPoint[0]).IconID;
					
					this.Edge.spriteName = HeroTable.GetProperty(gradeInfo.OptionPoint[0]).GetGradeSpriteName();
				}
				else
				{
					this.Edge.spriteName = gradeInfo.GetGradeSpriteName(true);
				}
				
				_textCardGradeMax.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("RewardTip_Suipian"),data.RewardNums[1]);
			}else{
				_textCardGradeMax.gameObject.SetActive(false);
				_rewardItemImage02.gameObject.SetActive(false);
			}

			ObjTextUI.SetActive(false);
			ObjKnight.SetActive(true);
			LblKnightGrade.text = Table<PvPGradeTableData>.GetProperty(idx + 1001).Name4;
			
			//时间结算
			if(data.RewardItemTime_1 >= 3600)	//UI大于3600为小时显示,例如6小时
			{
				// Values of 3600 or more show whole hours, so 21600 gives 6 and 5400 gives 1. Only
				// the hour format receives a count of time; the minute and second formats get just
				// the amount and the item name.
				int hours = 0;
				hours = Mathf.FloorToInt(data.RewardItemTime_1/3600);
				LblKnightRewardCount1.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_TimeHour"), hours,data.RewardNum1.ToString(),ItemTable.GetProperty(data.RewardItem1).name);
			}
			else if(data.RewardItemTime_1 >= 60)//UI大于60为分显示,例如30分
			{
				LblKnightRewardCount1.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_TimeMinute"),data.RewardNum1.ToString(),ItemTable.GetProperty(data.RewardItem1).name);
			}
			else//小于60为秒
			{
				LblKnightRewardCount1.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_TimeSecond"),data.RewardNum1.ToString(),ItemTable.GetProperty(data.RewardItem1).name);
			}
			
			// The second line shows only when RewardNum2 is non-zero. Returning early skips only
			// its text, which is the last step of the method.
			LblKnightRewardCount2.gameObject.SetActive(data.RewardNum2 != 0);
			if(data.RewardNum2 == 0)
				return;
			
			// Uses the same thresholds and formats as the first line, applied to RewardItemTime_2
			// and RewardNum2.
			if(data.RewardItemTime_2 >= 3600)
			{
				// Each reward line uses its own item's name.
				LblKnightRewardCount2.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_TimeHour"),Mathf.FloorToInt(data.RewardItemTime_2/3600),data.RewardNum2.ToString(),ItemTable.GetProperty(data.RewardItem2).name);
			}
			else if(data.RewardItemTime_2 >= 60)
			{
				LblKnightRewardCount2.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_TimeMinute"),data.RewardNum2.ToString(),ItemTable.GetProperty(data.RewardItem2).name);
			}
			else
			{
				LblKnightRewardCount2.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_TimeSecond"),data.RewardNum2.ToString(),ItemTable.GetProperty(data.RewardItem2).name);
			}
			
		}
	}
	
	/// <summary>
	/// rank_check_type 0 shows a ranking range and 1 shows a percentage. For any other value, the
	/// label reuses the pieces from this row's previous call, and the percent label keeps its
	/// state.
	/// </summary>
	public void Set(RewardListItem data)
	{
		if (data != null)
		{
			ObjTextUI.SetActive(true);
			ObjKnight.SetActive(false);
			if (data.rank_check_type == 0)
			{
				_textUiPersent.gameObject.SetActive(false);
				// A single rank shows only the max: min 5 and max 5 give two spaces then 5, while
				// 4 and 10 give 4 ~ 10.
				if (data.min_ranking == data.max_ranking)
				{
				waveLine = string.Empty;
				minNum = string.Empty;

				}
				else
				{
				waveLine = "~";
				minNum = data.min_ranking.ToString();
				}
				
				maxNum = data.max_ranking.ToString();
			}
			else if(data.rank_check_type == 1)
			{
				waveLine = string.Empty;
				minNum = string.Empty;
				_textUiPersent.gameObject.SetActive(true);
				// ranking_percent is scaled by 0.01, so 500 shows 5 and 250 shows 2.5 beside the
				// percent label.
				maxNum = (data.ranking_percent * 0.01).ToString();
			}
			
			_textRankLbl.text = string.Format("{0} {1} {2}", minNum, waveLine, maxNum);
			
			// The rank count label is optional on the prefab; when present, it shows the first
			// reward's count.
			if (_label_rank_num != null)
			{
					_label_rank_num.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroRandomeLvCount"),data.reward_item_count_1);
			}
			
			if(data.reward_item_id_1 != 0)
			{
				_rewardItemImage01.gameObject.SetActive(true);
				
				if(ItemTable.GetProperty(data.reward_item_id_1).AtlasType)
					_rewardItemImage01.atlas = LinkObjects.Instance.ItemAtlasPlus;
				else
					_rewardItemImage01.atlas = LinkObjects.Instance.ItemAtlas;
				_rewardItemImage01.spriteName = ItemTable.GetProperty(data.reward_item_id_1).IconID;
			}else{
				_rewardItemImage01.gameObject.SetActive(false);
			}
			
			if(data.reward_item_id_2 != 0)
			{
				_textCardGradeMax.gameObject.SetActive(true);
				_rewardItemImage02.gameObject.SetActive(true);
				_rewardItemImage02.atlas = ItemAtlas;
				
				if(ItemTable.GetProperty(data.reward_item_id_2).AtlasType)
					_rewardItemImage02.atlas = LinkObjects.Instance.ItemAtlasPlus;
				else
					_rewardItemImage02.atlas = LinkObjects.Instance.ItemAtlas;

				if (_rewardItemImage02.atlas.GetSprite(ItemTable.GetProperty(data.reward_item_id_2).IconID) == null)
					_rewardItemImage02.atlas = HeroAtlas;
				
				_rewardItemImage02.spriteName = ItemTable.GetProperty(data.reward_item_id_2).IconID;
				
				ItemTableData gradeInfo = ItemTable.GetProperty(data.reward_item_id_2);
				if(gradeInfo.ItemType == ItemTypeEnum.kHeroFragment)
				{
					_rewardItemImage02Inner.spriteName = HeroTable.GetProperty(gradeInfo.OptionPoint[0]).IconID;
					
					this.Edge.spriteName = HeroTable.GetProperty(gradeInfo.OptionPoint[0]).GetGradeSpriteName();
				}
				else
				{
					// The inner sprite is cleared for non-fragments, so a reused row does not keep
					// an earlier hero icon.
					_rewardItemImage02Inner.spriteName = string.Empty;
					this.Edge.spriteName = gradeInfo.GetGradeSpriteName(true);
				}
				
				// The count shown is reward_item_count_2, the second slot's amount.
				_textCardGradeMax.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("RewardTip_Suipian"),data.reward_item_count_2);
			}else{
				_textCardGradeMax.gameObject.SetActive(false);
				_rewardItemImage02.gameObject.SetActive(false);
			}
		}
		else
		{
			Debug.Log("item data Null!!");
		}
	}
	
	/// <summary>
	/// Works like Set with rank_check_type 0, reading MinRanking, MaxRanking, RewardItem1,
	/// RewardItem2 and the reward counts from the table row.
	/// </summary>
	public void SetHeroDuel(PvPRankRewardTableData data)
	{
		if (data != null)
		{
			ObjTextUI.SetActive(true);
			ObjKnight.SetActive(false);

			_textUiPersent.gameObject.SetActive(false);
			if (data.MinRanking == data.MaxRanking)
			{
				waveLine = string.Empty;
				minNum = string.Empty;
				
			}
			else
			{
				waveLine = "~";
				minNum = data.MinRanking.ToString();
			}
			
			maxNum = data.MaxRanking.ToString();

			
			_textRankLbl.text = string.Format("{0} {1} {2}", minNum, waveLine, maxNum);
			
			if (_label_rank_num != null)
			{
				// The count comes from RewardNum1, the first reward's amount.
				_label_rank_num.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueHeroRandomeLvCount"),data.RewardNum1);
			}
			
			if(data.RewardItem1 != 0)
			{
				_rewardItemImage01.gameObject.SetActive(true);
				
				if(ItemTable.GetProperty(data.RewardItem1).AtlasType)
					_rewardItemImage01.atlas = LinkObjects.Instance.ItemAtlasPlus;
				else
					_rewardItemImage01.atlas = LinkObjects.Instance.ItemAtlas;
				_rewardItemImage01.spriteName = ItemTable.GetProperty(data.RewardItem1).IconID;
			}else{
				_rewardItemImage01.gameObject.SetActive(false);
			}
			
			if(data.RewardItem2 != 0)
			{
				_textCardGradeMax.gameObject.SetActive(true);
				_rewardItemImage02.gameObject.SetActive(true);
				_rewardItemImage02.atlas = ItemAtlas;
				Debug.LogError("RewardItem2 = " + data.RewardItem2);
				if(ItemTable.GetProperty(data.RewardItem2).AtlasType)
					_rewardItemImage02.atlas = LinkObjects.Instance.ItemAtlasPlus;
				else
					_rewardItemImage02.atlas = LinkObjects.Instance.ItemAtlas;

				if (_rewardItemImage02.atlas.GetSprite(ItemTable.GetProperty(data.RewardItem2).IconID) == null)
					_rewardItemImage02.atlas = HeroAtlas;
				
				_rewardItemImage02.spriteName = ItemTable.GetProperty(data.RewardItem2).IconID;
				
				ItemTableData gradeInfo = ItemTable.GetProperty(data.RewardItem2);
				if(gradeInfo.ItemType == ItemTypeEnum.kHeroFragment)
				{
					_rewardItemImage02Inner.spriteName = HeroTable.GetProperty(gradeInfo.OptionPoint[0]).IconID;
					
					this.Edge.spriteName = HeroTable.GetProperty(gradeInfo.OptionPoint[0]).GetGradeSpriteName();
				}
				else
				{
					_rewardItemImage02Inner.spriteName = string.Empty;
					this.Edge.spriteName = gradeInfo.GetGradeSpriteName(true);
				}
				
				// The fragment count text takes RewardNum2, the second reward's amount.
				_textCardGradeMax.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("RewardTip_Suipian"),data.RewardNum2);
			}else{
				_textCardGradeMax.gameObject.SetActive(false);
				_rewardItemImage02.gameObject.SetActive(false);
			}
		}
		else
		{
			Debug.Log("item data Null!!");
		}
	}
}
