/*
 * Invasion boss payloads. Most responses carry only an int result. The info message adds the
 * remaining time, a kill count and boss entries, the rank message holds Bossrank rows, and the
 * invite pair carries the inviter and an accept-or-refuse reply. TownInvasionBossRemainTime keeps
 * remaining times as floats.
 */
using System;
using UnityEngine;
public class TownInvasionBossRemainTime {
	public	float[]								townInvasionBossRemainTime;
}

/// <summary>
/// Only this class, Bossrank and S2C_InvasionBossInvite carry [System.Serializable], which Unity's
/// own serializer requires for a plain class.
/// </summary>
[System.Serializable]
public class S2C_InvasionBossInfo
{
	public int result;									// 성공 실패
	public int remainTime = 0;							// 영웅 침공 보스 결투 남은 시간
	public int killAllCount = 0;
	public InvasionBossInfo[] bossinfo;
}

public class S2C_ReqHasInvasionBoss
{
	public int result;
}

public class S2C_InvasionBossStartBattle
{
	public int result;
}

public class S2C_InvasionBossBattleEnd
{
	public int result;
}

public class S2C_InvasionBossRank
{
	public int result;
	public Bossrank[] bossrank;
}

[System.Serializable]
public class Bossrank
{
	public int 			rank;
	public int			harm;
	public string		name;
	public int			currheroid;
}

public class S2C_InvasionBossGetReward
{
	public int result;
}

[System.Serializable]
public class S2C_InvasionBossInvite
{
	public int result;
}

public class S2C_InvasionBossFriendBoss
{
	public int result;
}

public class S2C_InvasionInvite
{
	public string boss_userid;
	public int seq;
	public string disCover;
}

public class S2C_InvasionAcceptOrRefuse
{
	public int type;	// 0 : 초대거절, 1 초대수락
	public int result;	// 0 성공, 1 실패
}
