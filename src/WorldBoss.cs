public class C2S_ReqHasInvasionBoss
{
    /// <summary>
    /// Carries the iscommon value assigned in the common request protocol.
    /// </summary>
    public int iscommon;         // 공용요청 프로토콜에 들은 inscommon 할당된거
}

public class C2S_InvasionBossInfo
{
    public C2S_InvasionBossInfo() { }
}

public class C2S_InvasionBossStartBattle
{
    public int bossid;
    public int seq;
    public string boss_userid;
}

public class C2S_InvasionBossBattleEnd
{
    public int bossid;
    public string boss_userid;
    public int seq;
    /// <summary>
    /// Boss hp left and damage dealt are reported by the client at the end of battle.
    /// </summary>
    public int bossLeftHP;
    public int harm;
}

public class C2S_InvasionBossRank
{
    public string boss_userid;
    public int seq;
}

public class C2S_InvasionBossGetReward
{
    public string boss_userid;
    public int seq;
}

// 초대
public class C2S_InvasionBossInvite
{
    /// <summary>
    /// Add or recruit; the invitation reaches every uid in user_uid.
    /// </summary>
    public int type;               // 추가/영입
    public string boss_userid;        // 해당보스아이디
    public string[] user_uid;        // 전달할 유저uid
    public int seq;
}

// 친구의 초대 보스
public class C2S_InvasionBossFriendBoss
{
    public string boss_userid;      //  초대한 유저 uid
    public int seq;
}

//친구의 초대 수락 && 거부
public class C2S_InvasionAcceptOrRefuse
{
    /// <summary>
    /// Accept or refuse an invitation to the boss of the inviting user.
    /// </summary>
    public int type;                // 수락or거부
    public string boss_userid;      // 초대한 유저uid
    public int seq;
}
