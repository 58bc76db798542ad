using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asynchronous PvP against a saved team: the team battle with its season info, ranks and
/// rewards, the knight duel, the resource-mine war's mine list and the guild war altars. A started battle
/// loads the PvP arena scene, where the player's selected party fights the opponent's heroes
/// until one side is down or the clock runs out; the outcome is then reported to the server and
/// the result screen of the mode is shown. Hero duel builds its own parties and only has its fight
/// started here; the ghost train's battle screen builds its parties when started here.
/// </summary>
public class PvpTeamManager : MonoBehaviour
{
	public static PvpTeamManager Instance;

	enum BattleMode
	{
		kNone,
		kTeam,
		kKnight,
		kGuildWar
	}

	const string kBattleSceneName = "Pvp_001";
	const string kPlayerStartPos = "PvpTeamStartPos";
	const string kEnemyStartPos = "PvpTeamStartPosEnemmy";

	public S2C_PvpTeamInfo _pvpTeamInfo;
	public S2C_PvpTeamPreSeasonInfo _pvpTeamPreSeasonInfo;
	public S2C_PvpTeamRewardList _rewardList;
	public S2C_PvpTeamStart _pvpTeamStart;
	public S2C_PvpTeamEnd _pvpTeamEnd;
	public S2C_PvpResStart _pvpResStart;
	public S2C_KnightDuel_Info KnightDuel_Info = new S2C_KnightDuel_Info();
	public S2C_KnightDuel_Start KnightDuel_Start;
	public S2C_KnightDuel_End KnightDuel_End;
	public S2C_GuildNewWar_Start warStart;

	public PvpTeamIsWin _isWin;
	/// <summary>
	/// Rank of the opponent being fought, for its grade badge.
	/// </summary>
	public int _enemy_rank;
	public bool IsFriendPK;
	public bool _isPvpTeamCameraMove;
	public bool _isPvpTeamStart;

	public List<HeroCharacter> _playerParty = new List<HeroCharacter>();
	public List<HeroCharacter> _enemmyParty = new List<HeroCharacter>();

	BattleMode _mode = BattleMode.kNone;
	bool _isShowPvpTeamUI;
	bool _isShowKnightDuelUI;
	bool _isWaitBattleScene;
	bool _isBattleEnd;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		PacketManager.Instance.AddPacket(PacketType.Pvp_Team_Info, new EventHandler(Recv_S2C_PvpTeamInfo));
		PacketManager.Instance.AddPacket(PacketType.Pvp_Team_PreInfo, new EventHandler(Recv_S2C_PvpTeamPreSeasonInfo));
		PacketManager.Instance.AddPacket(PacketType.Pvp_Team_Reward_List, new EventHandler(Recv_S2C_PvpTeamRewardList));
		PacketManager.Instance.AddPacket(PacketType.Pvp_Team_Battle_Start, new EventHandler(Recv_S2C_PvpTeamStart));
		PacketManager.Instance.AddPacket(PacketType.Pvp_Team_Battle_End, new EventHandler(Recv_S2C_PvpTeamEnd));
		PacketManager.Instance.AddPacket(PacketType.knight_info, new EventHandler(Recv_S2C_KnightDuel_Info));
		PacketManager.Instance.AddPacket(PacketType.knight_battle_start, new EventHandler(Recv_S2C_KnightDuel_Start));
		PacketManager.Instance.AddPacket(PacketType.knight_battle_end, new EventHandler(Recv_S2C_KnightDuel_End));
		PacketManager.Instance.AddPacket(PacketType.guild_newwar_battle_start, new EventHandler(Recv_S2C_War_Start));
		PacketManager.Instance.AddPacket(PacketType.guild_newwar_battle_end, new EventHandler(Recv_S2C_War_End));
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	#region Team battle lobby

	/// <summary>
	/// Opens the team battle lobby once the season info arrives.
	/// </summary>
	public void ShowPvpTeamUI()
	{
		if (KnightDuelUI.Instance != null)
		{
			KnightDuelUI.Instance.Hide();
		}
		_isShowPvpTeamUI = true;
		Send_C2S_PvpInfo();
	}

	public void Send_C2S_PvpInfo()
	{
		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2S_PvpTeamInfo(), PacketType.Pvp_Team_Info);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_PvpTeamInfo(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		_pvpTeamInfo = packet.GetBsonPacket<S2C_PvpTeamInfo>();

		if (TopInfoUI.Instance != null && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kFightRankUI)
		{
			if (FightRankUI.Instance != null)
			{
				FightRankUI.Instance.RefreshMyRankInfo(_pvpTeamInfo.cur_season_rank, _pvpTeamInfo.cur_season_point);
			}
			return;
		}

		if (_isShowPvpTeamUI)
		{
			_isShowPvpTeamUI = false;
			if (PvpModeUI.Instance != null)
			{
				PvpModeUI.Instance.Hide();
			}
			TopInfoUI.Instance.Show();
			TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kPvpTeam);
			PvpTeamUI.Instance.ChangeState(PvpTeamUI.PvpTeamUIState.kPvpTeamLobby);
			return;
		}

		if (PvpTeamInfoUI.Instance != null && PvpTeamInfoUI.Instance.gameObject.activeSelf)
		{
			PvpTeamInfoUI.Instance.UpdateInfo();
		}
	}

	/// <summary>
	/// Asks for last season's result; the reward screen opens when it arrives.
	/// </summary>
	public void SendPvpTeamPreSeasonInfo()
	{
		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2S_PvpTeamPreSeasonInfo(), PacketType.Pvp_Team_PreInfo);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_PvpTeamPreSeasonInfo(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		_pvpTeamPreSeasonInfo = packet.GetBsonPacket<S2C_PvpTeamPreSeasonInfo>();
		switch (_pvpTeamPreSeasonInfo.result)
		{
		case 0:
			if (PvpTeamMyReward.Instance != null)
			{
				PvpTeamMyReward.Instance.Show();
			}
			break;
		case 1:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GetPvpTeamAlreadGetRewrad"));
			break;
		case 2:
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpTeamPreSeasonNoData"));
			break;
		default:
			MessageBoxUI.Instance.PushMessageBox("ErrCode : " + _pvpTeamPreSeasonInfo.result);
			break;
		}
	}

	/// <summary>
	/// Asks for the team battle reward tiers; rank_type 2 is the team battle.
	/// </summary>
	public void Send_C2S_Pvp_Team_reward_List(PvpTeamRewardList.RewardState state)
	{
		C2S_PvpTeamRewardList rewardList = new C2S_PvpTeamRewardList();
		rewardList.rank_type = 2;
		rewardList.rank_grade = 0;

		CPacket packet = new CPacket();
		packet.AddBsonPacket(rewardList, PacketType.Pvp_Team_Reward_List);
		ClientSocket.Instance.SendPacket(packet);
		ConnectUI.Instance.Show();
	}

	void Recv_S2C_PvpTeamRewardList(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		_rewardList = packet.GetBsonPacket<S2C_PvpTeamRewardList>();
		if (PvpTeamRewardList.Instance != null && _rewardList.reward_item != null)
		{
			PvpTeamRewardList.Instance._rewardListCount = _rewardList.reward_item.Length;
			PvpTeamRewardList.Instance.SwitchState(PvpTeamRewardList.Instance._state);
		}
	}

	#endregion

	#region Knight duel lobby

	/// <summary>
	/// Opens the knight duel screen once the duel info arrives.
	/// </summary>
	public void ShowKnightDuelUI()
	{
		Send_C2S_KnightDuel_Info(true);
	}

	/// <summary>
	/// isShow opens the knight duel screen with the answer; otherwise the info is only kept.
	/// </summary>
	public void Send_C2S_KnightDuel_Info(bool isShow)
	{
		_isShowKnightDuelUI = isShow;

		CPacket packet = new CPacket();
		packet.AddBsonPacket(new C2S_KnightDuel_Info(), PacketType.knight_info);
		if (isShow)
		{
			ClientSocket.Instance.SendPacketWaitRequest(packet);
		}
		else
		{
			ClientSocket.Instance.SendPacket(packet);
		}
	}

	void Recv_S2C_KnightDuel_Info(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		KnightDuel_Info = packet.GetBsonPacket<S2C_KnightDuel_Info>();
		if (KnightDuel_Info.hps == null)
		{
			KnightDuel_Info.hps = new int[0];
		}

		if (_isShowKnightDuelUI)
		{
			_isShowKnightDuelUI = false;
			KnightDuelUI.Instance.Show();
		}
		else if (KnightDuelsInfoUI.Instance != null && KnightDuelsInfoUI.Instance.gameObject.activeInHierarchy)
		{
			KnightDuelsInfoUI.Instance.SetUp();
		}
	}

	#endregion

	#region Battle starts

	/// <summary>
	/// Team battle against enemyUid, a ranked player, a revenge target or, for a friend match, a
	/// friend. rank is the opponent's season rank.
	/// </summary>
	public void Send_C2S_PvpTeamStart(string enemyUid, int rank)
	{
		_enemy_rank = rank;

		C2S_PvpTeamStart start = new C2S_PvpTeamStart();
		if (IsFriendPK)
		{
			start.user_uid = enemyUid;
		}
		else
		{
			start.enemy_uid = enemyUid;
		}
		start.portion_uids = GetSelectPortion();

		CPacket packet = new CPacket();
		packet.AddBsonPacket(start, PacketType.Pvp_Team_Battle_Start);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_PvpTeamStart(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		_pvpTeamStart = packet.GetBsonPacket<S2C_PvpTeamStart>();
		if (_pvpTeamStart.result == (int)PvpTeamStartResult.kSuccess)
		{
			LoadBattle(BattleMode.kTeam);
		}
		else
		{
			IsFriendPK = false;
			PushStartError(_pvpTeamStart.result);
			_pvpTeamStart = null;
		}
	}

	public void Send_C2S_KnightDuel_Start(string enemyUid, int rank)
	{
		_enemy_rank = rank;

		C2S_KnightDuel_Start start = new C2S_KnightDuel_Start();
		start.enemy_uid = enemyUid;
		start.portion_uids = GetSelectPortion();

		CPacket packet = new CPacket();
		packet.AddBsonPacket(start, PacketType.knight_battle_start);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_KnightDuel_Start(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		KnightDuel_Start = packet.GetBsonPacket<S2C_KnightDuel_Start>();
		if (KnightDuel_Start.result == 0)
		{
			LoadBattle(BattleMode.kKnight);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox("ErrCode : " + KnightDuel_Start.result);
			KnightDuel_Start = null;
		}
	}

	/// <summary>
	/// Opens the mine screen once the player's mines are known.
	/// </summary>
	public void Send_C2S_PvpTeamResourcesQuery()
	{
		BattleResEnter.Instance.Send_C2S_BattleUserQuery(true);
	}

	/// <summary>
	/// Guild war: attacks the altar with this GuildAltarBattleTable ID.
	/// </summary>
	public void Sen_C2S_War_Start(int altarId)
	{
		C2S_GuildNewWar_Start start = new C2S_GuildNewWar_Start();
		start.altarId = altarId;

		CPacket packet = new CPacket();
		packet.AddBsonPacket(start, PacketType.guild_newwar_battle_start);
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_War_Start(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		warStart = packet.GetBsonPacket<S2C_GuildNewWar_Start>();
		if (warStart.result == 0)
		{
			LoadBattle(BattleMode.kGuildWar);
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox("ErrCode : " + warStart.result);
			warStart = null;
		}
	}

	/// <summary>
	/// Ghost train: the player's party and the floor's guards stand at the arena's start positions;
	/// the fight starts when the server accepts.
	/// </summary>
	public void GhostTrainStart()
	{
		GhostTrainBattleUI battle = GhostTrainUIManager.Instance.ghostTrainBattle;
		int[] party = HeroInven.Instance.HeroInvenData.party[HeroInven.Instance.HeroInvenData.selectPartyNumber];
		battle.playerPos = new GameObject[party.Length];
		for (int i = 0; i < party.Length; i++)
		{
			Transform start = FindStartPosition(kPlayerStartPos, i);
			battle.playerPos[i] = start == null ? null : start.gameObject;
		}
		for (int i = 0; i < battle.enemyPos.Length; i++)
		{
			Transform start = FindStartPosition(kEnemyStartPos, i);
			battle.enemyPos[i] = start == null ? null : start.gameObject;
		}
		battle.SetupInfos();
		GhostTrainUIManager.Instance.Send_GhostTrain_Start();
	}

	/// <summary>
	/// Hero duel: the parties stand; the fight clock starts now.
	/// </summary>
	public void HeroDuelStart()
	{
		HeroDuelUIManager.Instance.heroDuelBattle.SetCountDown();
	}

	void PushStartError(int result)
	{
		MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PvpTeamStartResult." + ((PvpTeamStartResult)result).ToString()));
	}

	/// <summary>
	/// Selected potion uids of the team-ready screen, empty slots left out.
	/// </summary>
	int[] GetSelectPortion()
	{
		if (HeroUIStatePvpTeam.Instance == null)
		{
			return null;
		}
		return Array.FindAll(HeroUIStatePvpTeam.Instance.GetSelectPortion(), portion => portion != 0);
	}

	#endregion

	#region Battle

	void LoadBattle(BattleMode mode)
	{
		_mode = mode;
		_isBattleEnd = false;
		_isPvpTeamStart = false;
		_isPvpTeamCameraMove = false;

		if (HeroUIManager.Instance != null)
		{
			HeroUIManager.Instance.Hide();
		}
		TopInfoUI.Instance.Hide();

		_isWaitBattleScene = true;
		Application.LoadLevel(kBattleSceneName);
	}

	void OnLevelWasLoaded(int level)
	{
		if (_isWaitBattleScene && Application.loadedLevelName == kBattleSceneName)
		{
			_isWaitBattleScene = false;
			BattleSceneLoadComplete();
		}
	}

	/// <summary>
	/// Places both parties and opens the battle screen of the mode; the fight begins at once.
	/// </summary>
	void BattleSceneLoadComplete()
	{
		BattleManager.Instance.StartBattle(BattleTypeEnum.kPvpTeam);

		_playerParty.Clear();
		_enemmyParty.Clear();

		switch (_mode)
		{
		case BattleMode.kTeam:
			CreatePlayerParty(_pvpTeamStart.attackPoint, _pvpTeamStart.defencePoint, _pvpTeamStart.hp, _pvpTeamStart.GuildAttackLevel, _pvpTeamStart.GuildDefenceLevel, _pvpTeamStart.GuildHpLevel);
			CreateEnemyParty(_pvpTeamStart.match_user_hero, _pvpTeamStart.match_user_nickname);
			PvpTeamUI.Instance.ChangeState(PvpTeamUI.PvpTeamUIState.kPvpTeamPlay);
			PvpTeamBattleUI.Instance.Show();
			break;
		case BattleMode.kKnight:
			CreatePlayerParty(KnightDuel_Start.attackPoint, KnightDuel_Start.defencePoint, KnightDuel_Start.hp, KnightDuel_Start.GuildAttackLevel, KnightDuel_Start.GuildDefenceLevel, KnightDuel_Start.GuildHpLevel);
			CreateEnemyParty(KnightDuel_Start.match_user_hero, KnightDuel_Start.match_user_nickname);
			KnightDuelsInfoUI.Instance.Hide();
			PvpTeamUI.Instance.ChangeState(PvpTeamUI.PvpTeamUIState.kKnightPlay);
			PvpTeamBattleUI.Instance.ShowKnight();
			break;
		case BattleMode.kGuildWar:
			CreatePlayerParty(warStart.attackPoint, warStart.defencePoint, warStart.hp, warStart.GuildAttackLevel, warStart.GuildDefenceLevel, warStart.GuildHpLevel);
			CreateEnemyParty(warStart.match_user_hero, warStart.match_user_nickname);
			GuildWar.Instance.ChangeState(PvpTeamUI.PvpTeamUIState.kGuildWarPlay);
			PvpTeamBattleUI.Instance.ShowGuildWar();
			break;
		}

		_isPvpTeamCameraMove = true;
		_isPvpTeamStart = true;
	}

	Transform FindStartPosition(string name, int index)
	{
		GameObject pos = GameObject.Find(string.Format("{0}_{1}", name, index + 1));
		if (pos == null)
		{
			pos = GameObject.Find(string.Format("{0}_{1}", name, 1));
		}
		return pos == null ? null : pos.transform;
	}

	HeroCharacter SpawnHero(HeroTableData heroTable, string startPosName, int index, Quaternion defaultRotation)
	{
		GameObject prefab = ResourceManager.Instance.RetrieveObject<GameObject>(ResourceManager.CharacterPath() + heroTable.DataCode);
		if (prefab == null)
		{
			NativeDebug.LogError("Character Prefab Not Found Path : " + ResourceManager.CharacterPath() + heroTable.DataCode);
			return null;
		}

		Transform start = FindStartPosition(startPosName, index);
		Vector3 position = start == null ? Vector3.zero : start.position;
		Quaternion rotation = start == null ? defaultRotation : start.rotation;

		GameObject heroObj = (GameObject)Instantiate(prefab, position, rotation);
		return heroObj.AddComponent<HeroCharacter>();
	}

	/// <summary>
	/// The player's selected party, strengthened by the player's own points and guild levels from
	/// the start answer.
	/// </summary>
	void CreatePlayerParty(int attackPoint, int defencePoint, int hp, int guildAttackLevel, int guildDefenceLevel, int guildHpLevel)
	{
		int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
		int[] party = HeroInven.Instance.HeroInvenData.party[presetNum];

		for (int i = 0; i < party.Length; i++)
		{
			if (party[i] == 0)
			{
				continue;
			}

			HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(party[i]);
			HeroTableData heroTable = heroInfo == null ? null : HeroTable.GetProperty(heroInfo.hero_table_id);
			if (heroTable == null)
			{
				NativeDebug.LogError("HeroCharacter Data Not Found : " + party[i]);
				continue;
			}

			HeroCharacter hero = SpawnHero(heroTable, kPlayerStartPos, i, Quaternion.Euler(0, 90, 0));
			if (hero == null)
			{
				continue;
			}

			hero._isEnemy = false;
			hero.attackPoint = attackPoint;
			hero.defencePoint = defencePoint;
			hero.hpPoint = hp;
			hero.GuildAttackLevel = guildAttackLevel;
			hero.GuildDefenceLevel = guildDefenceLevel;
			hero.GuildHpLevel = guildHpLevel;
			hero.SetHeroData(heroTable, heroInfo, i);
			hero._pvpUID = 0;
			hero.CharacterNickname(UserInfo.Instance.UserInfoData.nickname);
			hero._bAuto = true;
			hero.SetAutoSkill(true);

			CharacterManager.Instance.AddCharacter(hero);
			hero.SetDefaultState(CharacterStateType.eIdle);
			_playerParty.Add(hero);
		}
	}

	/// <summary>
	/// The opponent's saved heroes as the server sends them, with their gear, skills and bonds.
	/// </summary>
	void CreateEnemyParty(pvpteamhero[] heroes, string nickname)
	{
		if (heroes == null)
		{
			return;
		}

		for (int i = 0; i < heroes.Length; i++)
		{
			pvpteamhero data = heroes[i];
			HeroTableData heroTable = HeroTable.GetProperty(data.hero_table_id);
			if (heroTable == null)
			{
				NativeDebug.LogError("pvp HeroCharacter Data Not Found : " + data.hero_table_id);
				continue;
			}

			HeroCharacter hero = SpawnHero(heroTable, kEnemyStartPos, i, Quaternion.Euler(0, -90, 0));
			if (hero == null)
			{
				continue;
			}

			hero._isEnemy = true;
			hero.FetterAtkRate = data.FetterAtkRate;
			hero.FetterDefRate = data.FetterDefRate;
			hero.FetterHpRate = data.FetterHpRate;

			int attributeItemId = data.attribute_info == null ? 0 : data.attribute_info.item_table_id;
			hero.SetHeroData(heroTable, data.hero_level, data.hero_enchant, data.breakLevel, data.weapon_info, data.armor_info, data.accessory_info,
							 data.shieldInfo, data.helmetInfo, data.shoesInfo, data.necklaceInfo, data.ringInfo, data.braceletInfo,
							 attributeItemId, data.skill_list, data.attribute_info, data.SpecializeData);
			hero._pvpUID = 1;
			hero.CharacterNickname(nickname);
			hero._bAuto = true;
			hero.SetAutoSkill(true);

			CharacterManager.Instance.AddCharacter(hero);
			hero.SetDefaultState(CharacterStateType.eIdle);
			_enemmyParty.Add(hero);
		}
	}

	static bool IsPartyAlive(List<HeroCharacter> party)
	{
		for (int i = 0; i < party.Count; i++)
		{
			if (party[i] != null && !party[i].IsDead)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A side with no hero standing loses; when the clock runs out the team battle is a draw and
	/// the other modes count it as the attacker's loss.
	/// </summary>
	void Update()
	{
		if (!_isPvpTeamStart || _isBattleEnd)
		{
			return;
		}

		if (!IsPartyAlive(_enemmyParty))
		{
			EndBattle(PvpTeamIsWin.kWin);
		}
		else if (!IsPartyAlive(_playerParty))
		{
			EndBattle(PvpTeamIsWin.kLose);
		}
		else if (PvpTeamBattleUI.Instance != null && PvpTeamBattleUI.Instance.battleTime <= 0)
		{
			EndBattle(_mode == BattleMode.kTeam ? PvpTeamIsWin.kDraw : PvpTeamIsWin.kLose);
		}
	}

	/// <summary>
	/// Quitting from the battle screen gives the fight up as lost.
	/// </summary>
	public void ExitBattle()
	{
		if (_isPvpTeamStart && !_isBattleEnd)
		{
			EndBattle(PvpTeamIsWin.kLose);
		}
	}

	static int HpLostPercent(HeroCharacter hero)
	{
		int maxHp = (int)hero._maxHp;
		if (hero.IsDead || maxHp <= 0)
		{
			return 100;
		}
		return 100 - (int)hero._hp * 100 / maxHp;
	}

	/// <summary>
	/// Stops the fight and reports it; is_win is 1 for a win. The knight duel also reports the hit
	/// points its heroes lost.
	/// </summary>
	void EndBattle(PvpTeamIsWin isWin)
	{
		_isBattleEnd = true;
		_isPvpTeamStart = false;
		_isWin = isWin;
		int win = isWin == PvpTeamIsWin.kWin ? 1 : 0;

		if (PvpTeamBattleUI.Instance != null)
		{
			PvpTeamBattleUI.Instance.SetExitBtnState(false);
		}
		BattleManager.Instance.EndBattle();

		CPacket packet = new CPacket();
		switch (_mode)
		{
		case BattleMode.kTeam:
			C2S_PvpTeamEnd teamEnd = new C2S_PvpTeamEnd();
			teamEnd.is_win = win;
			packet.AddBsonPacket(teamEnd, PacketType.Pvp_Team_Battle_End);
			break;
		case BattleMode.kKnight:
			C2S_KnightDuel_End knightEnd = new C2S_KnightDuel_End();
			knightEnd.is_win = win;
			knightEnd.hps = new int[_playerParty.Count];
			for (int i = 0; i < _playerParty.Count; i++)
			{
				knightEnd.hps[i] = HpLostPercent(_playerParty[i]);
			}
			packet.AddBsonPacket(knightEnd, PacketType.knight_battle_end);
			break;
		case BattleMode.kGuildWar:
			C2S_GuildNewWar_End warEnd = new C2S_GuildNewWar_End();
			warEnd.is_win = win;
			warEnd.is_occupy = AltarUI.Instance == null ? 0 : AltarUI.Instance.Is_Occupy;
			packet.AddBsonPacket(warEnd, PacketType.guild_newwar_battle_end);
			break;
		}
		ClientSocket.Instance.SendPacketWaitRequest(packet);
	}

	void Recv_S2C_PvpTeamEnd(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		_pvpTeamEnd = packet.GetBsonPacket<S2C_PvpTeamEnd>();
		if (_pvpTeamEnd.result != (int)PvpTeamEnd.kSuccess)
		{
			MessageBoxUI.Instance.PushMessageBox("ErrCode : " + _pvpTeamEnd.result);
		}
		PvpTeamUI.Instance.ChangeState(PvpTeamUI.PvpTeamUIState.kPvpTeamResult);
		FinishBattle();
	}

	void Recv_S2C_KnightDuel_End(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		KnightDuel_End = packet.GetBsonPacket<S2C_KnightDuel_End>();
		if (KnightDuel_End.result != 0)
		{
			MessageBoxUI.Instance.PushMessageBox("ErrCode : " + KnightDuel_End.result);
		}
		PvpTeamUI.Instance.ChangeState(PvpTeamUI.PvpTeamUIState.kKnightResult);
		PvpTeamResultUI.Instance.ShowKnight();
		FinishBattle();
	}

	void Recv_S2C_War_End(CPacket packet)
	{
		ConnectUI.Instance.Hide();
		S2C_GuildNewWar_End warEnd = packet.GetBsonPacket<S2C_GuildNewWar_End>();
		if (warEnd.result != 0)
		{
			MessageBoxUI.Instance.PushMessageBox("ErrCode : " + warEnd.result);
		}
		GuildWar.Instance.ChangeState(PvpTeamUI.PvpTeamUIState.kGuildWarResult);
		FinishBattle();
	}

	/// <summary>
	/// Runs after the result screen has read the friend-match flag, which hiding the battle screen
	/// clears.
	/// </summary>
	void FinishBattle()
	{
		_isPvpTeamCameraMove = false;
		_mode = BattleMode.kNone;
		if (PvpTeamBattleUI.Instance != null)
		{
			PvpTeamBattleUI.Instance.Hide();
		}
	}

	#endregion
}
