/*
 * Client-side state for a guild boss quest: the boss list from the server, the selected boss
 * index, room and user ids, and a list of invited users. Awake makes the first instance the shared
 * Instance, and Start registers receive handlers for quest info and the offline end.
 * Send_Guild_Quest_Battle_Info sets IsUpdateBattleInfo until the reply stores Guild_Quest_Info.
 * After that, CurQuestIdx must be set to a valid index before GetCurBossInfo, and the methods
 * built on it (spawn positions, room request, offline end), are used. The GetBoss*Plus methods
 * turn a boss's bonus values into percentages using GlobalTableData scale factors, and ResetData
 * clears per-battle ids when a quest ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildQuestBattleInfo : MonoBehaviour
{
    public S2C_Guild_Quest_Info Guild_Quest_Info;
    public S2C_Guild_Quest_Room_Info Guild_Guild_Room_Info;
    /// <summary>
    /// Room id, with -1 meaning no room; it is set to -1 in Start and by ResetData.
    /// </summary>
    public int RoomUID;

    private static GuildQuestBattleInfo m_Instance;

    public static GuildQuestBattleInfo Instance
    {
        get
        {
            return m_Instance;
        }
    }
    public bool IsUpdateBattleInfo;
    public bool IsUpdateRoomInfo;
    /// <summary>
    /// Index into Guild_Quest_Info.BossInfos for the boss being fought. It is -1 until set, and
    /// GetCurBossInfo indexes with it directly, so it must be in range first.
    /// </summary>
    public int CurQuestIdx  = -1;
    public int QuestUserID = -1;
    public int QuestTotalTime = -1;
    /// <summary>
    /// Owned by this object; InviteUsers returns this same list, so callers that change it change
    /// the stored list.
    /// </summary>
    private List<GuildQuestUserInfo> m_InviteUsers = new List<GuildQuestUserInfo>();

    void Awake()
    {
        if (null == m_Instance)
        {
            // Set in Awake rather than Start, so other scripts reading Instance in their own Start
            // find it.
            m_Instance = this;
        }
    }

    void Start()
    {
        PacketManager.Instance.AddPacket(PacketType.Guild_Quest_Info, new EventHandler(Recv_Guild_Quest_Battle_Info));  
        PacketManager.Instance.AddPacket(PacketType.Guild_Quest_EndOffLine, new EventHandler(Recv_S2C_Guild_Quest_EndOffLine));
        RoomUID = -1;
    }
    
    public bool IsRoomOwner
    {
        get
        {
            return true;// one only one person in current mode
        }
    }

    public List<GuildQuestUserInfo> InviteUsers
    {
        get { return m_InviteUsers; }
    }

    public void ClearInvitePlayer()
    {
        m_InviteUsers.Clear();
    }

    public void AddInviteUser(GuildQuestUserInfo temp)
    {
        // The check is on the count before adding, so additions are accepted at counts 0 through 3
        // and the list tops out at four users. A fifth add is ignored.
        if (m_InviteUsers.Count > 3)
            return;
        m_InviteUsers.Add(temp);
    }



    public GuildBossInfo GetCurBossInfo
    {
        get
        {
            // Needs Guild_Quest_Info from a reply and CurQuestIdx in range.
            return Guild_Quest_Info.BossInfos[CurQuestIdx];
        }
    }



    public GuildBossInfo GetBossInfoByIdx(int idx)
    {
        // Out-of-range indexes, including -1, return null instead of throwing.
        if (idx >= 0 && idx < Guild_Quest_Info.BossInfos.Length)
            return Guild_Quest_Info.BossInfos[idx];
        return null;
    }

    public Vector3 GetBornPos( int idx)
    {
        // The transcript row is found from the current boss's id, so the result follows
        // CurQuestIdx; idx must be within the row's BornCreationPos.
        TranScriptTableData transcript_data = TranScriptTable.GetPropertyFromBossID(GetCurBossInfo.BossID);
        
        if (null != transcript_data)
        {
            return transcript_data.BornCreationPos[idx];
        }

        NativeDebug.LogError("get born pos error");
        return Vector3.zero;
    }

    public void Send_Guild_Quest_Battle_Info()
    {
        // Stays true until Recv_Guild_Quest_Battle_Info runs, so callers can tell a request is in
        // flight.
        IsUpdateBattleInfo = true;

        CPacket packet = new CPacket();
        C2S_Guild_Quest_Info packet_data = new C2S_Guild_Quest_Info();

        

        packet.AddBsonPacket<C2S_Guild_Quest_Info>(packet_data, PacketType.Guild_Quest_Info);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    private void Recv_Guild_Quest_Battle_Info(CPacket packet)
    {
        // The flag is cleared and the reply stored before the result is checked, so a failed reply
        // still replaces Guild_Quest_Info.
        IsUpdateBattleInfo = false;

        Guild_Quest_Info = packet.GetBsonPacket<S2C_Guild_Quest_Info>();

        // ConnectUI is hidden for any result; the top bar and the quest select screen open only on
        // 0.
        ConnectUI.Instance.Hide();
        if (Guild_Quest_Info.result == 0)
        {
            TopInfoUI.Instance.Show();
            GuildQuestSelectUI.Instance.Show();
        }
        else
        {
            NativeDebug.LogError("guild quest battle info  is error ");
        }
    }

    public void Send_Guild_Quest_Room_Info()
    {
        IsUpdateRoomInfo = true;

        CPacket packet = new CPacket();
        C2S_Guild_Quest_Room_Info packet_data = new C2S_Guild_Quest_Room_Info();
        // The room list is requested per boss type, taken from the transcript row of the current
        // boss.
        packet_data.BossType = TranScriptTable.GetPropertyFromBossID(GetCurBossInfo.BossID).Type;
        packet.AddBsonPacket<C2S_Guild_Quest_Room_Info>(packet_data, PacketType.Guild_Quest_Room_Info);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    private void Recv_Guild_Quest_Room_Info(CPacket packet)
    {
        IsUpdateRoomInfo = false;

        Guild_Guild_Room_Info = packet.GetBsonPacket<S2C_Guild_Quest_Room_Info>();

        // Result 0 opens the room screen, 1 and 2 are only logged, and any other code does
        // nothing.
        if (Guild_Guild_Room_Info.result == 0)
        {
            HeroUIStateGuildQuest.Instance.QuestRoomUI.Show();
        }
        else if (Guild_Guild_Room_Info.result == 1)
        {
            NativeDebug.LogError("guild room info result :1");
        }
        else if (Guild_Guild_Room_Info.result == 2)
        {
            NativeDebug.LogError("guild room info result :2");
        }
    }



    private void Recv_Guild_Quest_End(CPacket packet)
    {
        S2C_Guild_Quest_End data = packet.GetBsonPacket<S2C_Guild_Quest_End>();
        // The response UI is hidden and the battle flagged as ended before any result UI is shown.
        GuildQuestBattleResponUI.Instance.Hide();
        GuildQuestBattleManager.Instance.IsBattleEnd = true;
        if (data.isWin)
        {
            // The boss object may be absent. When it exists, a win drains its HP bar and puts it
            // into the dead state before the win result appears.
            if (GuildQuestBattleManager.Instance.GuildBoss != null)
            {
                GuildQuestBattleManager.Instance.GuildBoss._bossHpBar.SetZero();
                GuildQuestBattleManager.Instance.GuildBoss.ChangeState(CharacterStateType.eDead);
            }
            
            AdvQuestResultUI.Instance.ShowGuildQuestWinResult();
        }
        else
        {
            GuildQuestBattleManager.Instance.ShowGuildQuestFailUI();
        }

        // Per-battle ids are cleared after the result UI is chosen; CurQuestIdx and the invite
        // list are left as they are.
        ResetData();

        GuildQuestBattleManager.Instance.IsGuildQuestStart = false;
        AdvQuestUI.Instance.StopShowTime();
    }

    /// <summary>
    /// battle end reset data
    /// </summary>
    public void ResetData()
    {
        // Sets room, quest user and total time back to -1 and calls CharacterManager.SetAllStop.
        RoomUID = -1;
        QuestUserID = -1;
        QuestTotalTime = -1;
        CharacterManager.Instance.SetAllStop();
    }

    public float GetBossHPPlus(float originhp, float hpplus)
    {
        // A bonus or base HP within 0.00001 of zero returns 0, which also keeps the division below
        // from dividing by zero.
        if (hpplus < 0.00001f && hpplus > -0.00001f)
        {
            return 0.0f;
        }
        if (originhp < 0.00001f && originhp > -0.00001f)
        {
            return 0.0f;
        }
        // Gives the bonus as a percentage of base HP: hpplus times the BattlePlusLife factor, over
        // base HP times the PlusHP factor, times 100. With hpplus 2, a factor of 500, base HP
        // 10000 and PlusHP 1, this is 2 * 500 / 10000 * 100 = 10.
        float value = hpplus * Table<GlobalTableData>.GetProperty("GuildTranscrip_BattlePlusLife").Note / ( originhp * Table<GlobalTableData>.GetProperty("GuildBattle_PlusHP").Note ) * 100.0f;
        return value;
    }

    public float GetBossAtkPlus(float originatk, float atkplus)
    {
        // Only the base attack is checked, because a zero bonus already yields 0 through the
        // multiplication.
        if (originatk < 0.00001f && originatk > -0.00001f)
        {
            return 0.0f;
        }
        // The divisor here is scaled by a fixed 10000 instead of a table value: atkplus 3, a
        // factor of 100 and base attack 50 give 3 * 100 / 500000 * 100 = 0.06.
        float value = atkplus * Table<GlobalTableData>.GetProperty("GuildTranscrip_BattlePlusAttack").Note / (originatk * 10000) * 100.0f;
        return value;
    }

    public float GetBossDefPlus(float origindef, float defplus)
    {
        if (origindef < 0.00001f && origindef > -0.00001f)
        {
            return 0.0f;
        }
        // Same shape as GetBossAtkPlus, using the defense factor.
        float value = defplus * Table<GlobalTableData>.GetProperty("GuildTranscrip_BattlePlusDefense").Note / (origindef * 10000) * 100.0f;
        return value;
    }

    /// <summary>
    /// 报文类型 C2S_Guild_Quest_EndOffLine
    /// </summary>
    public void Send_C2S_Guild_Quest_EndOffLine()
    {
        
        // Requests the offline end for the current boss; the reply is handled by
        // Recv_S2C_Guild_Quest_EndOffLine, which Start registers.
        CPacket packet = new CPacket();
        C2S_Guild_Quest_EndOffLine packet_data = new C2S_Guild_Quest_EndOffLine();

        TranScriptTableData transcript_data = TranScriptTable.GetPropertyFromBossID( GetCurBossInfo.BossID);

        if (null != transcript_data)
        {
            // The field named BossID is filled with the transcript row's ID, not the boss id used
            // to look that row up.
            packet_data.BossID = transcript_data.ID;
        }
        else
        {
            NativeDebug.LogError("transcript table data not found");
            // Without a transcript row, nothing is sent.
            return;
        }
        packet.AddBsonPacket<C2S_Guild_Quest_EndOffLine>(packet_data, PacketType.Guild_Quest_EndOffLine);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// 报文类型 S2C_Guild_Quest_EndOffLine
    /// </summary>
    /// <param name="packet"></param>
    public void Recv_S2C_Guild_Quest_EndOffLine(CPacket packet)
    {
        S2C_Guild_Quest_EndOffLine bson = packet.GetBsonPacket<S2C_Guild_Quest_EndOffLine>();
        // Only result 0 shows the win result; other codes are only logged.
        if (bson.result == 0)
        {
            AdvQuestResultUI.Instance.ShowGuildQuestWinResult();
        }
        else
        {
            NativeDebug.LogError( "the offline result is : " + bson.result);
        }
    }

}

/// <summary>
/// Plain x, y, z position carried in move packets and user info.
/// </summary>
public class GuildQuestHeroInfo
{
    public float x;
    public float y;
    public float z;
}

public class GuildQuestUserInfo
{
    public int QuestUserID;
    public string nick_name;
    public SomeoneInfo[] hero;
    public int play_hero_index;             //ユーザーが使用する英雄
    public HeroCharacter[] heroCharacter;
    public int herohp;                      //英雄体力
    public GuildQuestHeroInfo heroposinfo;  //ユーザーキャラ位置
    public SomeoneInfo[] SummonHero;        //召喚英雄
    public int start_zone_index;
}

/// <summary>
/// One entry of Guild_Quest_Info.BossInfos; BossID is the key passed to
/// TranScriptTable.GetPropertyFromBossID.
/// </summary>
public class GuildBossInfo
{
    public int BossID;
    public int Exp;
    public int AttackPlus;
    public int DefendPlus;
    public int HpPlus;
    public int AttackCount;
}

public class C2S_Guild_Quest_Info
{ }

public class S2C_Guild_Quest_Info
{
    public int result;
    public int AssistCount;
    public int ResetCount;
    /// <summary>
    /// Indexed by CurQuestIdx in GetCurBossInfo and by the range-checked GetBossInfoByIdx.
    /// </summary>
    public GuildBossInfo[] BossInfos;
}

public class C2S_Guild_Quest_Reset
{
    public int bossID;   
}

public class S2C_Guild_Quest_Reset
{
    public int result;
}

public class GuildQuestRoomHeroInfo
{
    public int HeroTableID;
    public string UserUID;
    public string UserName;
}

public class GuildQuestRoomSlotInfo
{
    public int RoomId;                              //部屋のID
    public string RoomOwnerID;                      //部屋のオーナー
    public int TableID;                             //Boss
    public GuildQuestRoomHeroInfo[] Roommates;      //入場者
}

public class C2S_Guild_Quest_Room_Info
{
    /// <summary>
    /// Filled from the current boss's transcript Type in Send_Guild_Quest_Room_Info.
    /// </summary>
    public int BossType;
}

public class S2C_Guild_Quest_Room_Info
{
    public int result;
    public GuildQuestRoomSlotInfo[] Rooms;
}

public class C2S_Guild_Quest_Room_Create
{
    public int TableID;                    //Boss 
}

public class S2C_Guild_Quest_Room_Create
{
    public int result;
    public GuildQuestRoomSlotInfo RoomSlotInfo;
}

/// <summary>
/// 入場者加入＆退出放送
/// </summary>
public class S2C_Guild_Quest_Room_Update
{
    public int RoomID;                                  //部屋ID
    public int type;	                                //0:入場者,1:退出者
    public int TableID;	                                //Boss
    public string ChangeUserUID;
    public int HeroTableID;
    public string UserName;                             //ユーザー名
}

public class C2S_Guild_Quest_Room_Join
{
    public int RoomID;                              //部屋のID
    public int TableID;                             //Boss
}

public class S2C_Guild_Quest_Room_Join
{
    public int result;
    public int QuestUserID;
}

public class C2S_Guild_Quest_Room_Exit
{
    public int RoomID;                              //部屋のID
    public int BossID;                              //BossID
}

public class S2C_Guild_Quest_Room_Exit
{
    public int result;
}

//guild_quest_room_leave
public class C2S_Guild_Quest_Room_Leave
{
}

/// <summary>
/// boss quest ready
/// </summary>
public class C2S_Guild_Quest_Ready
{
    public string uid;
    public int TableID;                                 //Boss
    public string room_owneruid;
    public int number;
    public int[] portion_uids;
}

public class S2C_Guild_Quest_Ready
{
    public int result;
    public int QuestUserID;
    public int start_zone_index;
    public bool is_start;
	public int end_time_seconds;
}

public class C2S_Guild_Quest_Begin
{
    public int hp;                  //基体力(hero hp)
    public int play_hero_index;     //選択英雄タイプ
}

public class C2S_Guild_Quest_EndTime
{
}

public class S2C_Guild_Quest_EndTime
{
	public int end_time_seconds;
}

public class C2S_Guild_Quest_UserInfo
{
}

public class S2C_Guild_Quest_UserInfo
{
    public GuildQuestUserInfo[] OtherUsers;
}

/// <summary>
/// base info
/// </summary>
public class S2C_Guild_Quest_UserOther
{
    public GuildQuestUserInfo OtherUser;
}

public class C2S_Guild_Quest_Start
{
}

public class S2C_Guild_Quest_Start
{
    public int result;                  //0 success,1 error
    public string room_owneruid;
    public int number;
    public string server;
    public int port;
}

public class C2S_Guild_Quest_Move
{
    public bool isBoss;                         //true = boss, false = person
    public int QuestUserID;
    public GuildQuestHeroInfo heroposinfo;
}

public class S2C_Guild_Quest_Move
{
    public int result;
    public bool isBoss;
    public GuildQuestHeroInfo heroposinfo;
    public int QuestUserID;
}

public class C2S_Guild_Quest_SetDamage
{
    public bool isBoss;                 // true = boss, false = other
    public int target_uid;
    public int attacker_uid;
    public int damage;                      //攻撃の量
    public bool attacker_SkillSummon;       //スキルで召喚英雄したのか(チェック)
    public bool attacker_SummonHero;        //召喚英雄自体での攻撃するか(チェック)
    public int attacker_SummonHeroId;       //召喚英雄ID
    public int UserID;
}

public class S2C_Guild_Quest_SetDamage
{
    public int result;                          //result error 0 success
    public bool isBoss;                         //true = boss, false = other
    public int attacker_uid;
    public int target_uid;
    public int damage;                          //target char damage
    public int target_hp;                      //target char hp

    public bool attacker_SkillSummon;
    public bool attacker_SummonHero;
    public int attacker_SummonHeroId;
}

public class C2S_Guild_Quest_ChangeHero
{
    public int QuestUserID;
    public int max_hp;              //最大体力
    public int play_hero_index;     //プレイする英雄タイプ
    public float x;                 //position x
    public float y;                 //position y
    public float z;                 //position z
    public bool isRebirth;          //英雄切り替え(true 切り替え,done)
}

public class S2C_Guild_Quest_ChangeHero
{
    public int result;
    public int QuestUserID;
    public int max_hp;
    public int play_hero_index;
    public float x;
    public float y;
    public float z;
}

public class C2S_Guild_Quest_UseSkill
{
    public int attacker_uid;    //攻撃者
    public int target_uid;      //被攻撃者
    public bool isBoss;         //ボスか
    public int skill_number;    //スキルタイプ
    public bool isSummonHero;   //召喚英雄
    public int isSummonHeroUID; //召喚英雄スキルタイプ
}

public class S2C_Guild_Quest_UseSkill
{
    public int result;
    public int attacker_uid;
    public int skill_number;    //英雄スキルタイプ
    public bool isBoss;         //ボスか
    public int target_uid;      //被攻撃者

    public bool isSummonHero;       //召喚英雄か(check)
    public int isSummonHeroUID;     //召喚英雄ID
}

public class C2S_Guild_Quest_SummonHero
{    
    public int QuestUserID;        
    public int summonid;        //英雄とは関係ないID?
    public float time;          //生存時間
    public int hp;              //召喚英雄の体力
}
