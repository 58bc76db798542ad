/*
 * Answers the checks made before starting a battle mode: whether the player holds enough of the
 * right points or tickets, whether the selected party has members, and whether the account level
 * is high enough. A single instance builds the Price table once in Awake from GlobalTableData
 * notes and fixed numbers. CheckPayment compares that price against the matching balance from
 * UserInfo, PvpTeamManager, TownInfo or ItemInven. The party checks read the selected team from
 * HeroTeamUI and its slots from HeroInven. The level check also pushes a message box when it
 * fails.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroUIValidation : MonoBehaviour {

	public enum Type {
		kUnknown,
		kStartAdv,
		kStartPvpTeam,
		kStartPvpArena,
		kStartTownBattle,
		AdvWipeOutTicket,
		KStartAdvElite,
		AdvWipeOutPoint,
		KStartChallenge,
		AdvWipeOutTenTicket,
		AdvWipeOutTenPoint,
		AdvMagicTrialTicket,
		kGuildQuest,
		kGuildTrial,
		kTranscriptBoss,
		kAdvEliteWipeOutTenTicket,
	};
	
	public static HeroUIValidation Instance;

	#region private
	/// <summary>
	/// Cost for each Type; kUnknown, kGuildQuest, kGuildTrial and kTranscriptBoss get no entry.
	/// </summary>
	Dictionary<HeroUIValidation.Type, int> Price = new Dictionary<HeroUIValidation.Type, int>();
	#endregion

	#region Unity Messages
	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return ;
		}
		
		Instance = this;

		UpdatePrice ();
	}
	
	#endregion
	
	#region Unity Messages
	void Start() 
	{

	}
	#endregion
	
	#region Public
	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so this runs only once per instance, from Awake; a
	/// second instance returns before it gets here.
	/// </summary>
	void UpdatePrice()
	{
		Price.Add (HeroUIValidation.Type.kStartAdv, Table<GlobalTableData>.GetProperty("CommonKey").Note);
		Price.Add (HeroUIValidation.Type.kStartPvpTeam, 1);
		Price.Add (HeroUIValidation.Type.kStartPvpArena, 1);
		Price.Add (HeroUIValidation.Type.kStartTownBattle, 1);
		Price.Add (HeroUIValidation.Type.AdvWipeOutTicket, 1);
		Price.Add (HeroUIValidation.Type.KStartAdvElite, Table<GlobalTableData>.GetProperty("EliteKey").Note);
		Price.Add (HeroUIValidation.Type.KStartChallenge, Table<GlobalTableData>.GetProperty("DekaronKey").Note);
		Price.Add (HeroUIValidation.Type.AdvWipeOutPoint, Table<GlobalTableData>.GetProperty("CommonKey").Note);
		Price.Add (HeroUIValidation.Type.AdvWipeOutTenTicket, 10);
		// Ten-run costs are ten times the single cost: a CommonKey note of 6 gives 60.
		Price.Add (HeroUIValidation.Type.AdvWipeOutTenPoint, Table<GlobalTableData>.GetProperty("CommonKey").Note * 10);
		Price.Add (HeroUIValidation.Type.AdvMagicTrialTicket, 10);
		Price.Add (HeroUIValidation.Type.kAdvEliteWipeOutTenTicket, Table<GlobalTableData>.GetProperty("EliteKey").Note * 10);
	}

	// 비용 확인
	public bool CheckPayment(HeroUIValidation.Type type)
	{
		// Stays false for kUnknown, for a missing user record, and for any type without a branch
		// below, such as kGuildQuest.
		bool checker = false;

		if (type == HeroUIValidation.Type.kUnknown)
			return checker;

		
		if (UserInfo.Instance == null || null == UserInfo.Instance.UserInfoData)
			return checker;

		if(type == HeroUIValidation.Type.kStartAdv)
		{
			// The price may equal the balance: a price of 6 against 6 points passes.
			if(Price[type] <= UserInfo.Instance.UserInfoData.adv_play_point)
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.kStartPvpTeam)
		{
			// Team PVP is paid from the PVP team record rather than from adv_play_point.
			if(Price[type] <= PvpTeamManager.Instance._pvpTeamInfo.pvp_play_point)
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.kStartPvpArena)
		{
			if(Price[type] <= UserInfo.Instance.UserInfoData.adv_play_point)
			{
				checker = true;
			}
		}
		else if(TownInfo.Instance.TownBattleInfoData != null && type == HeroUIValidation.Type.kStartTownBattle)
		{
			// Without town battle data this branch is skipped and no later branch matches, so the
			// result is false.
			if(Price[type] <= TownInfo.Instance.TownBattleInfoData.town_battle_play_point)
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.AdvWipeOutTicket)
		{
			// Both wipe-out ticket types count the tickets held in ItemInven; the ten-run type
			// needs 10.
			if(Price[type] <= ItemInven.Instance.GetWipeOutTicket())
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.KStartAdvElite)
		{
			if(Price[type] <= UserInfo.Instance.UserInfoData.adv_play_point)
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.AdvWipeOutPoint)
		{
			if(Price[type] <= UserInfo.Instance.UserInfoData.adv_play_point)
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.KStartChallenge)
		{
			if(Price[type] <= UserInfo.Instance.UserInfoData.adv_play_point)
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.AdvWipeOutTenTicket)
		{
			if(Price[type] <= ItemInven.Instance.GetWipeOutTicket())
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.AdvWipeOutTenPoint)
		{
			if(Price[type] <= UserInfo.Instance.UserInfoData.adv_play_point)
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.AdvMagicTrialTicket)
		{
			if(Price[type] <= UserInfo.Instance.UserInfoData.adv_play_point)
			{
				checker = true;
			}
		}
		else if(type == HeroUIValidation.Type.kAdvEliteWipeOutTenTicket)
		{
			if(Price[type] <= UserInfo.Instance.UserInfoData.adv_play_point)
			{
				checker = true;
			}
		}

		return checker;
	}

	// 파티원 확인
	public bool CheckTeamMemeber()
	{
		if(HeroTeamUI.Instance != null && HeroInven.Instance != null)
		{
			int selectTeam = HeroTeamUI.Instance.GetSelectTeam();
			// selectTeam is 1-based and capped by the MaxTeamMember note; team 2 reads party row
			// 1.
			if(0 < selectTeam && selectTeam <= Table<GlobalTableData>.GetProperty("MaxTeamMember").Note)
			{
				int[] teams = HeroInven.Instance.HeroInvenData.party[selectTeam - 1];
				// Only the first slot is checked; a positive value there counts as a filled party.
				if(0 < teams[0])
				{
					return true;
				}
			}
		}

		return false;
	}

	// 파티원 확인 PVP
	public bool CheckTeamMemeberPvp(HeroUIValidation.Type pvpType)
	{
		int pvpTeamCount = 0;
		int checkTeamCount = 0;

		// Types not listed keep a limit of 0, so any valid selected team passes for them.
		switch(pvpType)
		{
		case HeroUIValidation.Type.kStartPvpArena:
			checkTeamCount = Table<GlobalTableData>.GetProperty("PvpArenaLimitCount").Note;
			break;
		case HeroUIValidation.Type.kStartPvpTeam:
			checkTeamCount = Table<GlobalTableData>.GetProperty("PvpTeamLimitCount").Note;
			break;
		case HeroUIValidation.Type.KStartChallenge:
			checkTeamCount = Table<GlobalTableData>.GetProperty("PvpTeamLimitCount").Note;
			break;
		case HeroUIValidation.Type.kGuildQuest:
			checkTeamCount = Table<GlobalTableData>.GetProperty("PvpTeamLimitCount").Note;
			break;
		case HeroUIValidation.Type.kTranscriptBoss:
			checkTeamCount = Table<GlobalTableData>.GetProperty("PvpTeamLimitCount").Note;
			break;
		}

		if(HeroTeamUI.Instance != null && HeroInven.Instance != null)
		{
			int selectTeam = HeroTeamUI.Instance.GetSelectTeam();
			if(0 < selectTeam && selectTeam <= Table<GlobalTableData>.GetProperty("MaxTeamMember").Note)
			{
				int[] teams = HeroInven.Instance.HeroInvenData.party[selectTeam - 1];
				for(int i = 0; i < teams.Length; i++)
				{
					// Counts filled slots: with a limit of 3, a row {5, 0, 7, 9} counts 3 and
					// passes.
					if(teams[i] > 0)
					{
						pvpTeamCount++;
					}
				}

				if(checkTeamCount <= pvpTeamCount)
				{
					return true;
				}
			}
		}

		return false;
	}
	
	// 해당 컨텐츠 계정 레벨에 따른 파티원수 확인
	public bool CheckPvpTeamLevelLimit(HeroUIValidation.Type pvpType)
	{
		int checkTeamLevel = 0;
		
		// Only arena and team match have a level requirement; other types keep 0.
		switch(pvpType)
		{
		case HeroUIValidation.Type.kStartPvpArena:
			checkTeamLevel = Table<GlobalTableData>.GetProperty("PvpArenaAccountLevel").Note;
			break;
		case HeroUIValidation.Type.kStartPvpTeam:
			checkTeamLevel = Table<GlobalTableData>.GetProperty("TeamMatchAccountLevel").Note;
			break;
		}
		
		if(UserInfo.Instance.UserInfoData.accountInfo.level < checkTeamLevel)
		{
			// The localized text gets the required level as format argument 0.
			MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("LimitAccountLevel"), checkTeamLevel));
			return false;
		}
		
		return true;
	}
	#endregion
}
