using System.Collections.Generic;

/// <summary>
/// Challenge mode data: the server record (set by the challenge_datainfo handlers) and the
/// lookups over the challenge tables. The challenges are the quests that have score rewards in
/// IntegralRewardTable, in ascending quest ID; their steps and score rules are the rows of
/// ChallengeIntegralTable.
/// </summary>
public class ChallengeDataInfo
{
	static ChallengeDataInfo _instance;

	public static ChallengeDataInfo Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ChallengeDataInfo();
			}
			return _instance;
		}
	}

	public S2C_ChallengeDataInfo ChallengeDataInfoInServer;

	/// <summary>
	/// Score rules per step, in table order; row N-1 belongs to step N.
	/// </summary>
	public List<ChallengeIntegralTableData> ChallengeIntegraData
	{
		get { return Table<ChallengeIntegralTableData>.TableList; }
	}

	public int CurChallengeMaxStep
	{
		get
		{
			int maxStep = 0;
			for (int i = 0; i < ChallengeIntegraData.Count; i++)
			{
				if (ChallengeIntegraData[i].Number > maxStep)
				{
					maxStep = ChallengeIntegraData[i].Number;
				}
			}
			return maxStep;
		}
	}

	public ChallengeIntegralTableData getChallengeIntegralTableDataByStep(int step)
	{
		return ChallengeIntegraData.Find(data => data.Number == step);
	}

	List<int> GetChallengeIDs()
	{
		List<int> ids = new List<int>();
		List<IntegralRewardTableData> rewards = Table<IntegralRewardTableData>.TableList;
		for (int i = 0; i < rewards.Count; i++)
		{
			if (!ids.Contains(rewards[i].QuestID))
			{
				ids.Add(rewards[i].QuestID);
			}
		}
		ids.Sort();
		return ids;
	}

	public int ChallengeCount
	{
		get { return GetChallengeIDs().Count; }
	}

	/// <summary>
	/// Quest row of the challenge at this position, or null past the last one.
	/// </summary>
	public QuestTableData getChallengeIDDataByIndex(int index)
	{
		List<int> ids = GetChallengeIDs();
		if (index < 0 || index >= ids.Count)
		{
			return null;
		}
		return Table<QuestTableData>.GetProperty(ids[index]);
	}

	/// <summary>
	/// Server scores of the challenge at this position, or null before the record arrives.
	/// </summary>
	public ChallengeServerDataStruct getChallengeServerDataByIndex(int index)
	{
		if (ChallengeDataInfoInServer == null || ChallengeDataInfoInServer.ChallengeServerData == null)
		{
			return null;
		}
		if (index < 0 || index >= ChallengeDataInfoInServer.ChallengeServerData.Length)
		{
			return null;
		}
		return ChallengeDataInfoInServer.ChallengeServerData[index];
	}

	public int getChallengeTime()
	{
		return ChallengeDataInfoInServer == null ? 0 : ChallengeDataInfoInServer.ChallengeTimes;
	}

	public int getResetChallengeSpend()
	{
		return ChallengeDataInfoInServer == null ? 0 : ChallengeDataInfoInServer.ResetChallengeSpend;
	}

	/// <summary>
	/// Resets the player's VIP grade allows per day.
	/// </summary>
	public int getCurVipMaxChallengeResetTime()
	{
		VipTableData vip = VipTable.GetPropertyFromGrade(UserInfo.Instance.GetVipGrade());
		return vip == null ? 0 : vip.ChallengeBuyCount;
	}

	/// <summary>
	/// True while a reset is left; otherwise tells the player there is none.
	/// </summary>
	public bool checkResetChallenge()
	{
		if (ChallengeDataInfoInServer != null && ChallengeDataInfoInServer.ChallengeResetTime > 0)
		{
			return true;
		}
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughResetTimeForChallenge"));
		return false;
	}
}
