using LitJson;

[System.Serializable]
public class S2C_UserInfo
{
	public string				nickname;				// 닉네임.
	public string				kakaoid;
	public int					gold;					// 골드.
	public int					gem;					// 젬.
	public int					friendship_point;		// 우정포인트.
	public int					vip;					// vip 단계.
	public int					gem_gift;				// 무료젬
	public int					gem_cash;				// 유료젬
	public int					honor_point;
	public int					boss_point;
	public int					adv_play_point;			// 어드벤처 플레이 포인트.
	public long					adv_play_point_charge_time;	// 어드벤처 플레이 포인트 충전시간.
	public int					adv_clear_index;		// 어드벤처 클리어 단계.
	public int					eliteClearIndex;
	public int					townBattleIndex;
	public int					trial_count;			//시련 이귝 획수


	public AreaBossShard[]		areaBossShard;

	public AccountInfo			accountInfo;
	SecureInt					_attackPoint = new SecureInt();
	SecureInt					_defencePoint = new SecureInt();
	SecureInt					_hp = new SecureInt();

	public int					attackPoint { get { return _attackPoint; } set { _attackPoint = value; } }
	public int					defencePoint { get { return _defencePoint; } set { _defencePoint = value; } }
	public int					hp { get { return _hp; } set { _hp = value; } }
	public QuestInfo[]			questInfos;				// 내가 받은 퀘스트 정보들 (반복퀘스트 포함.)

	public int					adv_play_point_next_charge_seconds;	// 어드벤처 포인트 다음 충전까지 남은 시간.

	public int					trial_id;				// 진행중인 시련 id

	/// <summary>
	/// Returns null when no quest matches; questInfos must not be null.
	/// </summary>
	public QuestInfo GetQuestInfo(int questID)
	{
		return System.Array.Find(questInfos, (QuestInfo tempQuest) => tempQuest.questID == questID);
	}

	/// <summary>
	/// Returns 0 both for an unknown quest and for a quest with no resets.
	/// </summary>
	public int GetQuestInfoRestTimes(int questID)
	{
		QuestInfo quest = System.Array.Find(questInfos, (QuestInfo tempQuest) => tempQuest.questID == questID);

		if(quest != null)
			return quest.resetCount;

		return 0;
	}
}

[System.Serializable]
public class S2C_UserInfoChange
{
	// 변한게 있으면 그 값 넣어서 보냄. 넘어오는 변수들은 항상 바뀐값만 넘어옴.
	// 모든 변수는 기본값이 -1임.
	// 값이 변하지 않으면 안넘어옴. 즉 Null임
	// 만약에 gem 값이 0 인지 안넘어온건지 구별하기 위해서 -1로 초기화들.
	// 만들때 gem에 1000넣어도 넘어오고, 주문하기에서 1000젬 산거에 의해 넘어오고 구분못함
	public int					gold				= -1;		// 바뀐값만 넘어옴
	public int					gem					= -1; 		// 바뀐값만 넘어옴
	public int					vip 				= -1;
	public int					friendship_point 	= -1; 		// 바뀐값만 넘어옴
	public int					gem_gift			= -1;
	public int					gem_cash			= -1;
	public int					honor_point			= -1;
	public int					adv_play_point		= -1;
	public int					adv_clear_index		= -1;				// 일단 넘어온다는 가정하에..나중에 이 변수 하나로 처리
	public int					eliteClearIndex		= -1;
	public int					trial_count			= -1;				//시련 이귝 획수

	public int					attackPoint 		= -1;
	public int					defencePoint 		= -1;
	public int					hp					= -1;
	
	public int					level				= -1;
	public int					exp					= -1;
	public int					prevLevelExp		= -1;
	public int					nextLevelExp		= -1;
	
	public int					heroInvenCount		= -1;
	public int					ItemInvenCount		= -1;
	public int					guild_coin			= -1;			// 바뀐길드코인만 넘어옴
}

public class AreaBossShard
{
	public int			areaIndex;
	public int			shardCount;					// 보유 중인 조각 수
	public int			getCountNormal;				// 일반 조각 획득 횟수
	public int			getCountBoss;				// 보스 조각 획득 횟수
}

public class AccountInfo
{
	public int					exp;								// 현재 경험치.
	
	public int					nextLevelExp;						// 다음 레벨업 하는 경험치.
	
	public int					prevLevelExp;						// 이전 레벨업 하는 경험치.
	
	SecureInt					_level = new SecureInt();					// 레벨.
	/// <summary>
	/// Stored through SecureInt's Get/Set rather than the implicit conversions used elsewhere.
	/// </summary>
	public int					level { get { return _level.Get();} set { _level.Set(value); } }
	
	int							_heroInvenCount;					// 영웅 보관 수.
	public int					heroInvenCount 
	{ 
		get {return _heroInvenCount;} 
		// Zero and negative counts are ignored, keeping the last value.
		set {if(0 < value) 
				{	
					_heroInvenCount = value;
					// The null check is on TownLobbyUI, whose members are used.
					// invenCountBefore is seeded only the first time, while it is still 0 or less.
					if(TownLobbyUI.Instance != null && TownLobbyUI.Instance.invenCountBefore <= 0)
						TownLobbyUI.Instance.invenCountBefore = value;
				} 
			} 
	}
	
	public int					ItemInvenCount;						// 아이템 보관 수.
	
	public int					InvenTimes;							// 인벤토리 줄 확장 횟수.
	
	public int					PetInvenCount;						// 펫 보관 수.
	
	public int					BuffItemSlotCount;					// 버프아이템 장착 슬롯 수.
	
	public long					creattime;							// 만들어진 시간.

	/// <summary>
	/// Saves the current hero storage count under the "BeforeInvenCount" key for a later
	/// comparison.
	/// </summary>
	public void UpdateInvenCountBefore()
	{
		UnityEngine.PlayerPrefs.SetInt("BeforeInvenCount", _heroInvenCount);
	}
}

public class C2S_Ping
{
	public 	int[] heroID;
	public 	int[] heroPower;
}

public class QuestInfo
{
	public int questID;
	public int wipeOutTimes;			// 소탕 횟수.
	public int starLevels;				// 별 횟수.
	public int resetCount;
}
