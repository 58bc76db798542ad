/// <summary>
/// Kind of the running battle. kBattleTypeNone is 0, so a BattleManager that has not started a
/// battle yet (and EndBattle) reports none.
/// </summary>
public enum BattleTypeEnum
{
	kBattleTypeNone,
	kAdvQuest,
	kBattleChallenge,
	kBatttleTrial,
	kWorldBoss,
	kPvpArena,
	kPvpTeam,
	kTownBattle,
	kGuildQuest,
	kGuildPvp,
	kTranscriptBoss,
	kGhostTrain,
	kHeroDuel,
	kAttributeBattle,
	kRaid
}
