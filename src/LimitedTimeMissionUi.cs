/*
 * Runs the single limited-time mission panel in the town lobby. NewList keeps only the stored
 * achievements whose table MissionType is 3. The _info property walks a chain of mission ids that
 * starts from AchieveStorage.Instance.limitId and picks the current mission. LimitedMissionList
 * refreshes the list, fills the panel through Setup, and derives the seconds left from the table
 * Edate and the shared startTime. It then runs a one-second countdown coroutine that moves limitId
 * to the next mission when time runs out. OnClickGoTo closes the panel and opens the screen named
 * by the mission's JumpType.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LimitedTimeMissionUi : MonoBehaviour
{
	public GameObject LimitedTimeUi;
	/// <summary>
	/// Set in Awake by the first live instance, and a later copy destroys its own GameObject while
	/// that instance still exists, so static callers reach the first panel.
	/// </summary>
	public static LimitedTimeMissionUi Instance;
	public UILabel Label_ButtonGetReward;
	public UILabel Label_ButtonGoto;

	public UIButton _btnGoTo;
	public UIButton _Getreward;

	public UILabel Label_MissionInfo;
	public UILabel Label_TimeTitle;
	public UILabel Label_Time;
	/// <summary>
	/// Cleared in Start and set true when a countdown expires without a claimable reward and the
	/// panel moves on to the next mission.
	/// </summary>
	public bool Binext;
	public int index;
	/// <summary>
	/// Set true each time the reward button is shown, and OnClickGetReward sends the claim only
	/// when this flag and _info.reward are both true.
	/// </summary>
	public bool bisclick;
	public UILabel infomation;

	public S2C_Achieve_Reward nextmission;

	private List<AchieveInfo> _slotDataOriginal;
	private int[] _newSignStatus;

	private List<LimitedTimeMissionUi> _slotList = new List<LimitedTimeMissionUi> ();
	private int _curLastSlot = 1;
	private int _curStartSlot = 0;

	public UILabel _lblTitle;
	public UILabel _lblExplain;
	public UILabel _lblBarCount;
	public UILabel[] _lblRewardItem;
	public UISprite[] _imgRewardItem;
	public UISprite[] _IconEdge;
	public UISprite[] bg;
	public UISprite[] iconbg;
	public UILabel[] LabGrade;
	public UISprite[] SpriteGrade;
	public UISprite _imgAchiveBar;
	public UISprite _imgBG;
	public GameObject ItemIcon;
	public int count;
	public S2C_Achieve_List _prAchieveList 
	{ 
		get 
		{
			// Read through to the storage on every access, so this panel never keeps its own copy
			// of the list.
			return AchieveStorage.Instance._prAchieveList;
		} 
	}

    public List<AchieveInfo> AchieveInfo_List = new List<AchieveInfo>();

    /// <summary>
    /// Recomputed on every read. It returns null when the list is null, or when limitId is set and
    /// GetNextLimitId reports 0 (no next id). Otherwise it returns GetCurrentAchieveInfo, which can
    /// write AchieveStorage.Instance.limitId, so any read may advance the shared id.
    /// </summary>
    public AchieveInfo _info
    {
        get
        {
            if (AchieveInfo_List == null)
            {
                return null;
            }

            if (AchieveStorage.Instance.limitId == -1)
            {
                return GetCurrentAchieveInfo();
            }

            if (AchievementTable.GetNextLimitId(AchieveStorage.Instance.limitId) == 0)
            {
                return null;
            }
            else
            {
                return GetCurrentAchieveInfo();
            }
        }
    }

	public enum StageTypeEnum
	{
		kUnknown = -1,
		kMain,
	}

	public enum MissionStep
	{
		kUnknown = -1,
		kMain = 0,
		kSub = 1,
	}

	private void Awake()
	{
		if(Instance)
		{
			Destroy(this.gameObject);
			return;
		}
		
		Instance = this;
	}

	private void Start()
	{
        // The panel starts hidden and only Show turns it on.
        this.gameObject.SetActive(false);
        Localization();
		NewList ();
		Binext = false;
    }

	/// <summary>
	/// Multiplier applied to reward item counts in Setup: the account level's AchievementRate when
	/// the mission's LevelType is 1, otherwise 1.
	/// </summary>
	private int itemAchieveCounts = 1;

	/// <summary>
	/// Rebuilds the mission list from the storage each call. BisSetNewList drops to false once at
	/// least one mission qualifies.
	/// </summary>
	public void NewList()
	{
		AchieveInfo_List.Clear ();
		for (int a = 0; a < AchieveStorage.Instance.InfoList.Count; a++)
		 {
			if (AchievementTable.GetProperty (AchieveStorage.Instance.InfoList [a].id).MissionType == 3) 
			{
				AchieveInfo_List.Add (AchieveStorage.Instance.InfoList [a]);
				BisSetNewList = false;
			}
		}

		// With no current mission, the lobby button is hidden and the grid is repositioned so the
		// remaining buttons close the gap.
		if (_info == null) 
		{
			TownLobbyUI.Instance.Button_LimitedTimeMission.gameObject.SetActive (false);
			TownLobbyUI.Instance.uiGride.Reposition ();
		}
	}
    /// <summary>
    /// Walks the mission chain from the id after limitId. A missing entry ends the walk with null,
    /// and an entry with a claimable reward or update_time 0 is returned. Any other entry is
    /// written to limitId before the walk moves to its successor. For example, on a chain 5→6→7
    /// where 5 has update_time set and no reward, and 6 has update_time 0, limitId becomes 5 and 6
    /// is returned. The loop runs at most as many steps as the list holds.
    /// </summary>
    public AchieveInfo GetCurrentAchieveInfo()
    {
        if (AchieveInfo_List == null ||
            AchieveInfo_List.Count <= 0)
        {
            return null;
        }

        AchieveInfo info = null;
		int id = AchievementTable.GetNextLimitId (AchieveStorage.Instance.limitId);
		for (int a=0;a<AchieveInfo_List.Count;a++)
		{
			// Find returns null when id is not in the list, which ends the walk.
			info = AchieveInfo_List.Find (i => i.id == id);
			if (info == null)
			{
				return null;
			}
				if (info.reward) 
				{
					return info;
				}

			if (info.update_time == 0)
			{
				return info;
			}
			else 
			{
				AchieveStorage.Instance.limitId = info.id;
				id = AchievementTable.GetNextLimitId (info.id);
				// An id of 0 marks the end of the chain, so the last passed mission is returned
				// rather than null.
				if (id == 0) 
				{
					return info;
				}
			}
		}
		return info;
    }
	public int countrank = 1;
	public int number = 1;
	public bool Bistime = true;


	private void Localization()
	{
		infomation.text = InGameMessageTable.GetPropertyFromLanguage ("LimitedMistion");
		Label_ButtonGetReward.text = InGameMessageTable.GetPropertyFromLanguage ("Knight_GetReward");
		Label_ButtonGoto.text = InGameMessageTable.GetPropertyFromLanguage ("Achievement_Go");
        Label_TimeTitle.text = InGameMessageTable.GetPropertyFromLanguage("ActivityLimit_Time");
	}

	private void Update() 
	{
	}

	/// <summary>
	/// Main refresh: it rebuilds the list, fills the panel, sets the reward or go-to button, and
	/// then either starts the countdown or handles an expired mission.
	/// </summary>
	public void LimitedMissionList()
	{
		NewList ();
		Setup ();
		if (_info != null) 
		{
			if (_info.reward) 
			{
				_Getreward.gameObject.SetActive (true);
				bisclick = true;
				_btnGoTo.gameObject.SetActive (false);
			} 
			else 
			{
				_Getreward.gameObject.SetActive (false);
				_btnGoTo.gameObject.SetActive (true);
			}

			// Edate is taken as a duration in whole seconds and compared with elapsed server
			// seconds. Int32.Parse throws if the table value is not an integer.
			time = System.Int32.Parse(AchievementTable.GetProperty(_info.id).Edate);
			// A startTime of 0 counts as unset and is seeded from the mission's own start_time.
			if (AchieveStorage.Instance.startTime == 0) 
			{
				AchieveStorage.Instance.startTime = (int)_info.start_time;
			}
			int Now = (int)GameUtil.GetServerTimeToSeconds ();
			if (Now - AchieveStorage.Instance.startTime < time)
			{
				// Remaining seconds come from the duration minus the time elapsed. For example,
				// Edate 3600, startTime 1000 and now 1600 give 3600 - 600 = 3000.
				int time2 = time - (Now - AchieveStorage.Instance.startTime);
				// Coroutines can only start on an active object. Stopping by name first keeps a
				// single countdown running on this behaviour.
				if (this.gameObject.activeInHierarchy) 
				{
					StopCoroutine ("PlayTimeCountDown");
					StartCoroutine ("PlayTimeCountDown", time2);
					AchieveStorage.Instance.StartLimitCountDown (AchievementTable.GetNextLimitId (AchieveStorage.Instance.limitId));
					AchieveStorage.Instance.startTime = (int)_info.start_time;
				}
			}
			else 
			{
				if (this.gameObject.activeInHierarchy) 
				{
					// The mission has expired. Without a claimable reward, limitId moves to the
					// next id, and _info is re-read so it now points at the following mission
					// before the panel is shown again.
					UpdataTime (0);
					if (!_info.reward) 
					{
						AchieveStorage.Instance.limitId = AchievementTable.GetNextLimitId (AchieveStorage.Instance.limitId);
						if (_info != null) {
							AchieveStorage.Instance.startTime = (int)_info.start_time;
							AchieveStorage.Instance.StartLimitCountDown (_info.id);
							Show ();
						} 
					}
				}
			}
		}
	}

    /// <summary>
    /// Holds the table duration in LimitedMissionList, then the countdown reuses it as the seconds
    /// left.
    /// </summary>
    public int time;
    public bool BisLimitedTimeMissionShow = false;
    public bool BisSetNewList = true;
	/// <summary>
	/// Counts down one second per frame wait. With canTime 3 the label shows 3, 2, 1 and 0, and
	/// expiry is handled after the third wait. At expiry without a reward, limitId advances. If
	/// that reaches MaxLimitId the lobby button and panel are hidden; otherwise startTime is
	/// reseeded, the panel reshown, index incremented and Binext set.
	/// </summary>
	private IEnumerator PlayTimeCountDown(int canTime)
	{
		// The last mission in the table is already current, so the lobby entry is removed instead
		// of counting.
		if (AchieveStorage.Instance.limitId == AchievementTable.MaxLimitId) 
		{
			TownLobbyUI.Instance.Button_LimitedTimeMission.gameObject.SetActive (false);
			Hide ();
			TownLobbyUI.Instance.uiGride.Reposition ();
			yield break;
		}
		if (_info.reward) 
		{
			UpdataTime (0);
			yield break;
		}

		time = canTime;
		UpdataTime (time);
		while (time >= 0) 
		{
			// Checked on every tick, so a reward that becomes claimable mid-countdown freezes the
			// label at zero and ends the coroutine.
			if (_info.reward) 
			{
				UpdataTime (0);
				yield break;
			}
			time -= 1;
			yield return new WaitForSeconds(1);
			UpdataTime (time);
			if (time <= 0) 
			{
				if (!_info.reward) {
					AchieveStorage.Instance.limitId = AchievementTable.GetNextLimitId(AchieveStorage.Instance.limitId);
					if (AchieveStorage.Instance.limitId == AchievementTable.MaxLimitId) {
						TownLobbyUI.Instance.Button_LimitedTimeMission.gameObject.SetActive (false);
						Hide ();
						TownLobbyUI.Instance.uiGride.Reposition ();
						yield break;
					}

					// _info is re-read here after limitId changed, so startTime comes from the
					// next mission.
					if (_info != null) {
						AchieveStorage.Instance.startTime = (int)_info.start_time;
					}

					_Getreward.gameObject.SetActive (false);
					Show ();
					index++;
					Binext = true;
				}
				yield break;
			}
		}
	}

	public void UpdataTime(int seconds)
	{
		Label_Time.text = GameUtil.GetTimeString (seconds);
	}

	/// <summary>
	/// Hides the top info bar, requests a fresh mission list from the server and activates the
	/// panel. The storage then drops expired entries, and _slotDataOriginal refers to that same
	/// list object, not a copy.
	/// </summary>
	public void Show()
	{
		TopInfoUI.Instance.Hide();
		UpMissiondata ();
		gameObject.SetActive(true);

		if (AchieveStorage.Instance != null && AchieveStorage.Instance.InfoList != null)
        {
            AchieveStorage.Instance.RemoveExpireList();
            _slotDataOriginal = null;
            _slotDataOriginal = AchieveStorage.Instance.InfoList;
        }
    }

    /// <summary>
    /// Sends the list request, raises the show and send flags, and refreshes the achievement
    /// window's items and progress.
    /// </summary>
    public void UpMissiondata()
    {
        Achievement_List ();
        BisLimitedTimeMissionShow = true;
		AchieveStorage.Instance.BisSendLimt = true;
		AchievementUI.Instance.UpdateItemList ();
		AchievementUI.Instance.UpdateProgress ();
    }
	/// <summary>
	/// Reverses Show: it deactivates the panel, sends user-info and new-sign requests, and restores
	/// the top info bar.
	/// </summary>
	public void Hide()
	{

		this.gameObject.SetActive(false);
		UserInfo.Instance.SendUserInfo (false);
		TownLobbyUI.Instance.Send_C2S_Lobby_NewSign ();

		TopInfoUI.Instance.Show();

	}

	public void onClickCloseBtn()
	{
		Hide();
	}

	/// <summary>
	/// Fills the title, explanation, reward slots, buttons and progress bar from the current
	/// mission. It does nothing when there is no mission or the mission has no table data.
	/// </summary>
	public void Setup ()
	{

		if ((this._info != null) && (this._info.Data != null))
		{
			if (this._lblTitle != null)
			{
				this._lblTitle.text = this._info.Data.Title;
			}

			if (this._lblExplain != null)
			{
				this._lblExplain.text = string.Format(this._info.Data.Text, this._info.Data.ConditionCount.ToString("N0"));
			}

			if (this._imgRewardItem != null)
			{
				// The reset loop uses _imgRewardItem.Length as the bound for the label, grade and
				// edge arrays too, so those must be at least as long.
				for (int i = 0; i < this._imgRewardItem.Length; ++i)
				{
					this._imgRewardItem[i].spriteName = string.Empty;
					this._imgRewardItem[i].gameObject.SetActive(false);
					this._lblRewardItem[i].text = string.Empty;
					LabGrade[i].text = string.Empty;
					SpriteGrade[i].gameObject.SetActive (false);
					// Edges are cleared by the same slot index as the images.
					this._IconEdge[i].gameObject.SetActive(false);
				}
				// Account EXP takes slot 0 and shifts every item one slot right. With EXP 50 and
				// two items, the items land in slots 1 and 2, and with EXP 0 in slots 0 and 1.
				if (this._info.Data.AccountEXP > 0)
				{
					this._imgRewardItem[0].atlas = AchievementUI.Instance._atlIcon1;
					this._imgRewardItem[0].spriteName = this._info.Data.RewardIcon_1;
					this._imgRewardItem[0].gameObject.SetActive(true);
					this._lblRewardItem[0].text = this._info.Data.AccountEXP.ToString();
				}
				for (int i = 0; i < this._info.Data.ItemID.Length; ++i)
				{
					// Items with a zero count are skipped, and their slot stays hidden from the
					// reset above.
					if (this._info.Data.ItemCount[i] > 0)
					{
						ItemTableData itemdata = ItemTable.GetProperty(this._info.Data.ItemID[i]);
						// Hero fragments draw their icon and edge colour from the hero named by
						// OptionPoint[0], and get an icon background.
						if (itemdata.ItemType == ItemTypeEnum.kHeroFragment)
						{
							b_IsHero = true;
							this._imgRewardItem[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].atlas = LinkObjects.Instance.HeroAtlas;
							this._imgRewardItem[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].spriteName = HeroTable.GetProperty(itemdata.OptionPoint[0]).IconID;
							this._imgRewardItem[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive(true);
							iconbg[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive (true);
							this._IconEdge[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive(true);
							SpriteGrade[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive (false);
							LabGrade[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].text = ItemTable.GetProperty(this._info.Data.ItemID[i]).Grade.ToString();
							bg [i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive (true);
							this._IconEdge[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].spriteName = GetGradeSpriteName (HeroTable.GetProperty(itemdata.OptionPoint[0]).Colour);
						}
						else
						{
							b_IsHero = false;
							this._imgRewardItem[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].atlas = ItemTable.GetProperty(this._info.Data.ItemID[i]).Atlas == 0 ? AchievementUI.Instance._atlIcon1 : AchievementUI.Instance._atlIcon2;
							this._imgRewardItem[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].spriteName = ItemTable.GetProperty(this._info.Data.ItemID[i]).IconID;
							this._imgRewardItem[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive(true);
							//new number item grade
							if (ItemTable.GetProperty (this._info.Data.ItemID [i]).Grade == 0)
							{
								SpriteGrade[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive (false);
							}
							else 
							{
								SpriteGrade[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive (true);
								LabGrade[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].text = ItemTable.GetProperty(this._info.Data.ItemID[i]).Grade.ToString();
							}
							iconbg[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive (false);
							this._IconEdge[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive(true);
							bg [i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].gameObject.SetActive (true);
							this._IconEdge[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].spriteName = ItemTable.GetProperty(this._info.Data.ItemID[i]).GetGradeSpriteName(false);
						}
						// With LevelType 1 the shown count is scaled, so ItemCount 3 at an
						// AchievementRate of 2 displays "x6".
						if (this._info.Data.LevelType == 1)
						{
							itemAchieveCounts = AccountLevelTable.GetAccountLevelTableDataFromLevel (UserInfo.Instance.UserInfoData.accountInfo.level).AchievementRate;
						} 
						else
						{
							itemAchieveCounts = 1;
						}
						this._lblRewardItem[i + (this._info.Data.AccountEXP == 0 ? 0 : 1)].text = "x" + (this._info.Data.ItemCount[i] * itemAchieveCounts).ToString();
					}
				}
			}

			// The lobby new-sign follows the reward state together with the two buttons.
			if (_info.reward) 
			{
				TownLobbyUI.Instance.limlitNewsign.SetActive (true);
				_Getreward.gameObject.SetActive (true);
				bisclick = true;
				_btnGoTo.gameObject.SetActive (false);
			} 
			else 
			{
				TownLobbyUI.Instance.limlitNewsign.SetActive (false);
				_Getreward.gameObject.SetActive (false);
				_btnGoTo.gameObject.SetActive (true);
			}

			if (this._imgAchiveBar != null)
			{
				// count over ConditionCount, so 3 of 10 fills 0.3. This is float division, so a
				// ConditionCount of 0 gives an infinite or NaN fill instead of an exception.
				float fBarFillAmount = _info.count / (float)(this._info.Data.ConditionCount);
				this._imgAchiveBar.fillAmount = fBarFillAmount;
			}

			if (this._lblBarCount != null)
			{
				this._lblBarCount.text = string.Format("{0} / {1}", this._info.count.ToString("N0"), this._info.Data.ConditionCount.ToString("N0"));
			}
		}
	}

	private bool b_IsHero;
	private int m_ItemID;
	public int minID;
	/// <summary>
	/// Maps a quality to a GlobalTable row key: 1→0, 2→1, 3→2, 4→5, and 5 or anything else →3.
	/// Quality 4 therefore reads "ItemEnchantLine5". It returns an empty string when the row is
	/// missing or its StringNote is empty.
	/// </summary>
	public string GetGradeSpriteName(int _quality)
	{
		string sprite = string.Empty;
		int Id;
		switch (_quality) 
		{
			case 1:
				Id = 0;
				break;
			case 2:
				Id = 1;
				break;
			case 3:
				Id = 2;
				break;
		case 4:
			Id = 5;
			break;
			case 5:
				Id = 3;
				break;
			default:
				Id = 3;
				break;
		}
		GlobalTableData data = Table<GlobalTableData> .GetProperty ("ItemEnchantLine" + Id);
		if (data != null && !string.IsNullOrEmpty(data.StringNote))
		{
			sprite = data.StringNote;
		}
		return sprite;
	}

	/// <summary>
	/// The claim request goes out only when a reward is ready and bisclick is set. Either way the
	/// reward button stays visible and go-to is hidden.
	/// </summary>
	public void OnClickGetReward()
	{
		if (AchieveStorage.Instance != null && _info != null) 
		{
			if (_info.reward && bisclick) 
			{
				AchieveStorage.Instance.Send_C2S_Achieve_Reward (_info.id);
				_Getreward.gameObject.SetActive (true);
				_btnGoTo.gameObject.SetActive (false);
			} 
			else 
			{
				_Getreward.gameObject.SetActive (true);
				_btnGoTo.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Opens the quest-ready screen for qid when that quest is at most one past the relevant clear
	/// index. With adv_clear_index 12, qid 13 opens while 14 shows the not-open message.
	/// </summary>
	private void ShowQuestReadyUI(int qid, bool isElite)
	{
		if (isElite)
		{
			if (UserInfo.Instance.UserInfoData.eliteClearIndex + 1 < qid) 
			{
				MessageBoxUI.Instance.PushMessageBox (InGameMessageTable.GetPropertyFromLanguage ("Adventure_CommonStage_NotOpen"));
				return;
			}
		} 
		else
		{
			if (UserInfo.Instance.UserInfoData.adv_clear_index + 1 < qid) 
			{
				MessageBoxUI.Instance.PushMessageBox (InGameMessageTable.GetPropertyFromLanguage ("Adventure_CommonStage_NotOpen"));
				return;
			}
		}
		
		if (Table<QuestTableData>.GetProperty (qid) != null)
		{
			if (isElite)
			{
				QuestManager.Instance.questType = QuestType.Elite;
				QuestLobbyUI.Instance.SetLastEliteIndex(qid);
				QuestLobbyUI.Instance.ChangeQuestType(QuestType.Common);
				QuestLobbyUI.Instance.GotoEliteLevel(null);
			} 
			else
			{
				QuestManager.Instance.questType = QuestType.Common;
				QuestLobbyUI.Instance.SetLastCommonIndex(qid);
				QuestLobbyUI.Instance.ChangeQuestType(QuestType.Elite);
				QuestLobbyUI.Instance.GotoCommonLevel(null);
			}

			TownLobbyUI.Instance.OnAdventureLobbyClick ();
			// The slot passed is the quest's position within its group of ten, so qid 23 gives 2.
			QuestStageButton.ShowQuestReady((qid - 1) % 10);
		}
		else
		{
			NativeDebug.LogError ("Wrong Quest ID");
		}
	}

	/// <summary>
	/// Opens the first town object of the requested type, and does nothing when the town has none.
	/// </summary>
	private void ShowTownUI(TownObjectTypeEnum _objType)
	{
		TownObjectInfo[] townObj = TownInfo.Instance.TownInfoData.town_objects;
		
		for (int i = 0; i < townObj.Length; ++i)
		{
			if (townObj[i].tableData.TownObjectType == _objType)
			{
				TownObject.Instance.ShowTownUI(townObj[i].uid);
				break;
			}
		}
	}
    /// <summary>
    /// The panel and the achievement window close before any check, so a level or star gate that
    /// returns early leaves both closed with only the message shown.
    /// </summary>
    public void OnClickGoTo()
    {
        Hide();

        if (_info != null && AchievementUI.Instance != null)
        {
            Debug.Log("SlotJumpType = " + ((AchievementUISlot.SlotJumpType)_info.Data.JumpType));
            AchievementUI.Instance.Hide();
            switch ((AchievementUISlot.SlotJumpType)_info.Data.JumpType)
            {
                case AchievementUISlot.SlotJumpType.kQuestSpecified:
                    // Targets beyond the next uncleared quest are clamped to that next quest.
                    if (_info.Data.ConditionDetail > UserInfo.Instance.UserInfoData.adv_clear_index + 1)
                        ShowQuestReadyUI(UserInfo.Instance.UserInfoData.adv_clear_index + 1, false);
                    else
                        ShowQuestReadyUI(_info.Data.ConditionDetail, false);
                    break;
				case AchievementUISlot.SlotJumpType.kQuestSpecifiedElite:
					if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData> .GetProperty("EliteOpenLevel").Note)
					{
						MessageBoxUI.Instance.PushMessageBox (string.Format (InGameMessageTable.GetPropertyFromLanguage ("EliteLevel_Account_Unlock"), Table<GlobalTableData> .GetProperty("EliteOpenLevel").Note));
						return;
					}

					int conditionDetail = AchievementTable.GetProperty (_info.id).ConditionDetail;
					// For conditionDetail 20015, this gives (15 - 1) / 10 = 1, so QID becomes
					// 10011. Stars are then summed over that group's quests, and at least 10 are
					// needed.
					int BigMain = (conditionDetail % 20000 - 1) / 10;
					int SmallMain = (conditionDetail % 20000 - 1) / 10;
					int QID = (BigMain * 10) + 10000 + 1;
					int questCount = QuestListTable.GetQuestCountFromQuestId (QID);
					int starLevels = 0;

					for (int i = 0; i < questCount; i++)
					{
						if (UserInfo.Instance.UserInfoData.GetQuestInfo (QID + i) != null)
						{
							starLevels += UserInfo.Instance.UserInfoData.GetQuestInfo (QID + i).starLevels;
						}
					}

					//check elite open
					if (starLevels < 10)
					{
						MessageBoxUI.Instance.PushMessageBox (string.Format (InGameMessageTable.GetPropertyFromLanguage ("EliteOpenStar_Error"), 10));
						return;
					}

					if (_info.Data.ConditionDetail > UserInfo.Instance.UserInfoData.eliteClearIndex + 1)
                        ShowQuestReadyUI(UserInfo.Instance.UserInfoData.eliteClearIndex + 1, true);
                    else
                        ShowQuestReadyUI(_info.Data.ConditionDetail, true);
                    break;
                case AchievementUISlot.SlotJumpType.kQuestLatest:
                    ShowQuestReadyUI(UserInfo.Instance.UserInfoData.adv_clear_index + 1, false);
                    break;
                case AchievementUISlot.SlotJumpType.kQuestLatestElite:
                    ShowQuestReadyUI(UserInfo.Instance.UserInfoData.eliteClearIndex + 1, true);
                    break;
                case AchievementUISlot.SlotJumpType.kChallege:
                    TownLobbyUI.Instance.OnClickFasterChallengeBut();
                    break;
                case AchievementUISlot.SlotJumpType.kPvpTeam:
                    TownLobbyUI.Instance.Hide();
                    PvpModeUI.Instance.Show();
                    PvpModeUI.Instance.OnClickKnightDuel();
                    break;
                case AchievementUISlot.SlotJumpType.kPvpArena:

					if (UserInfo.Instance.UserInfoData.accountInfo.level < Table<GlobalTableData> .GetProperty("PvpArenaAccountLevel").Note)
					{
						MessageBoxUI.Instance.PushMessageBox (string.Format (InGameMessageTable.GetPropertyFromLanguage ("LimitAccountLevel"), Table<GlobalTableData> .GetProperty("PvpArenaAccountLevel").Note));
						return;
					}

                    TownLobbyUI.Instance.OnClickFreeBattleBut();
                    break;
                case AchievementUISlot.SlotJumpType.kTownPveLatest:
                    TownLobbyUI.Instance.OnTownBattleLobbyClick();
                    TownBattleModeUI.Instance.OnTownBattlePVEClick();
                    break;
                case AchievementUISlot.SlotJumpType.kTownBattle:
                    TownLobbyUI.Instance.OnTownBattleLobbyClick();
                    TownBattleModeUI.Instance.OnTownBattlePVPClick();
                    break;
                case AchievementUISlot.SlotJumpType.kHeroManagement:
                    TownLobbyUI.Instance.OnClickHeroManagement();
                    break;
                case AchievementUISlot.SlotJumpType.kCastleInfo:
                    ShowTownUI(TownObjectTypeEnum.kCastle);
                    break;
                case AchievementUISlot.SlotJumpType.kTownGateMain:
                    ShowTownUI(TownObjectTypeEnum.kGate1);
                    break;
                case AchievementUISlot.SlotJumpType.kTownGate1:
                    ShowTownUI(TownObjectTypeEnum.kGate2);
                    break;
                case AchievementUISlot.SlotJumpType.kTownGate2:
                    ShowTownUI(TownObjectTypeEnum.kGate3);
                    break;
                case AchievementUISlot.SlotJumpType.kTownGate3:
                    ShowTownUI(TownObjectTypeEnum.kGate4);
                    break;
                case AchievementUISlot.SlotJumpType.kSmith:
                    ShowTownUI(TownObjectTypeEnum.kForge);
                    break;
                case AchievementUISlot.SlotJumpType.kLeather:
                    ShowTownUI(TownObjectTypeEnum.kSkin);
                    break;
                case AchievementUISlot.SlotJumpType.kMine:
                    ShowTownUI(TownObjectTypeEnum.kMine);
                    break;
                case AchievementUISlot.SlotJumpType.kElixir:
                    ShowTownUI(TownObjectTypeEnum.kMagic);
                    break;
                case AchievementUISlot.SlotJumpType.kAttribute:
                    ShowTownUI(TownObjectTypeEnum.kTree);
                    break;
                case AchievementUISlot.SlotJumpType.kFriend:
                    TownLobbyUI.Instance.OnFriendButtonClick();
                    break;
                case AchievementUISlot.SlotJumpType.kGuild:
                    TownLobbyUI.Instance.OnGuildButtonClick();
                    break;
                // kMaze has no destination and only closes the windows.
                case AchievementUISlot.SlotJumpType.kMaze:
                    break;
                case AchievementUISlot.SlotJumpType.kItemIven:
                    TownLobbyUI.Instance.OnItemInvenButtonClick();
                    break;
                case AchievementUISlot.SlotJumpType.kMolong:
                    TownLobbyUI.Instance.OnHelpLongButtonClick();
                    break;
                default:
                    break;

            }
        }
    }
	/// <summary>
	/// Asks the server for the achievement list with time_quest set, going through the socket's
	/// wait-for-reply send.
	/// </summary>
	public void Achievement_List()
	{
		CPacket msg = new CPacket();
		C2S_Achieve_List Infotmation = new C2S_Achieve_List ();
		Infotmation.time_quest = true;
		msg.AddBsonPacket(Infotmation, PacketType.Achieve_List);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}

	public GameObject[] ToolTip;
	public UILabel[] ToolTipTitle;
	public UILabel[] ToolTipText;
	/// <summary>
	/// Buttons named Item_icon1 to Item_icon5 open tooltips 0 to 4, and any other name is ignored.
	/// </summary>
	public void OnpressItem(GameObject button)
	{
		if (button.name == "Item_icon1") 
		{
			ToolTip [0].SetActive (true);
			OnPressVipItem ();
		} 
		else if (button.name == "Item_icon2") {
			ToolTip [1].SetActive (true);
			OnPressVipItem ();
		} else if (button.name == "Item_icon3") {
			ToolTip [2].SetActive (true);
			OnPressVipItem ();
		} else if (button.name == "Item_icon4") {
			ToolTip [3].SetActive (true);
			OnPressVipItem ();
		} else if (button.name == "Item_icon5") {
			ToolTip [4].SetActive (true);
			OnPressVipItem ();
		}
	}

	/// <summary>
	/// Fills the title and text for every reward item index, not just the pressed one. ToolTipTitle
	/// and ToolTipText need at least as many entries as ItemID.
	/// </summary>
	public void OnPressVipItem () 
	{
		for (int i = 0; i < _info.Data.ItemID.Length; ++i) 
		{
			if (ToolTip != null) 
			{
				ItemTableData itemdata = ItemTable.GetProperty(this._info.Data.ItemID[i]);
				m_ItemID = _info.Data.ItemID [i];
				ItemTableData itemTableData = ItemTable.GetProperty (m_ItemID);
				ToolTipTitle [i].text = itemTableData.Name;
				ToolTipText [i].text = itemTableData.ToolTip;
			}
		}		
	} 

	/// <summary>
	/// Hides one tooltip per reward item index, so ToolTip needs at least ItemID.Length entries.
	/// </summary>
	public void OnReleaseVipItem () 
	{
		for (int i = 0; i < _info.Data.ItemID.Length; ++i) {
			if (ToolTip != null) {
				ToolTip [i].SetActive (false);
			}
		}		
	} 
}
