/// <summary>
/// Plain data classes for the guild packets exchanged with the server. C2S_ types are request
/// bodies the client fills in and sends, and S2C_ types are the replies it reads back. GuildMessage
/// describes one guild as it appears in lists, rankings and guild info. SociatyInfo packs requests
/// such as C2S_Guild_Info with AddBsonPacket and unpacks the matching S2C_ replies with
/// GetBsonPacket, so these fields are what travel on the wire. Requests with no fields serve only
/// as a signal for their packet type. Result and mode fields are integer codes, explained in the
/// field comments or in the handlers that switch on them.
/// </summary>
public class C2S_Guild_Info
{
    public C2S_Guild_Info()
    {
    }
}

public class S2C_Guild_Info
{
    public int result;
    public bool IsGetPVPReward;
    public bool IsNewwarReward;
    public GuildMessage Guild;
    public GuildMemberMessage[] GuildMembers;
    public S2C_Guild_Info()
    {
    }
}
public class C2S_GuildUI_Without_Join
{
    public C2S_GuildUI_Without_Join()
    {
    }
}
public class S2C_GuildUI_Without_Join
{
    public GuildMessage[] allGuild;
    public S2C_GuildUI_Without_Join()
    {
    }
}
public class GuildMessage
{
    public string UID;     // 公会的ID
    public string Name;     // 公会的名字
    public int MaxCounts;    // 公会中的最大人数
    public int GuidePeopleNum;   // 公会中的人数
    public int Level;      // 公会的等级
    public int RankNum;     // 公会的排行
    public int GradeLimit;      // 公会的等级限制
    public int QuestLimit; // 公会道馆的最大进入数量
    public int TownBattleGradeLimit;      //<<最小加入等级
    public int AppointCounts;       // 任命的次数
    public int IsApply;     //<<0:无需申请 1:需要申请但不需确认 2:需要确认申请
    public int IsVisible;   //<<是否能在搜索界面被其他玩家看到
    public int Exp;     //<<公会经验
    public bool IsLeadLine; // 是否为主干道
    public bool IsAutoAccept;    //<<收到加入申请后是否自动加入
    public int PvpScore;    //<<公会pvp积分
    public int AttackScore;     //<<公会攻打的积分
    public int DefendScore;     //<<公会防御pvp积分
    public int savedBelief; //<<上次pvp拿到信念
    public int GuildNewWarRank;     //<<公会新战争排名 -1:未参战
    public int getkey_time; //<<上次签到时间

}


public class C2S_Create_Guild
{
    public string guildName;
    public bool isAuto;//是否自动接受申请
    public C2S_Create_Guild() {}

}
public class S2C_Create_Guild
{
    public int result;//0是成功，1是等级不够，2是钱不够
    public string guildUID; // 公会创建成功会下发
}

public class C2S_UI_Join_Guild
{
    public int startPos;
    public int endPos; // end - start 是取的数量; 如果是查找，只有一个范围
    public string searchName;
    public bool isSearch;
    public C2S_UI_Join_Guild() { }
}

public class S2C_UI_Join_Guild
{
    public GuildMessage[] guilds;
    public S2C_UI_Join_Guild() { }
}

public class C2S_Visit_Guild
{
    public int guildUID;
    public C2S_Visit_Guild() { }
}

public class S2C_Visit_Guild
{
    public int result;
    public GuildMemberMessage[] member;
    public S2C_Visit_Guild() { }
}

public class C2S_Exit_Guild
{
    public C2S_Exit_Guild()
    {
    }
}
public class S2C_Exit_Guild
{
    public int result;
    public S2C_Exit_Guild()
    {
    }
}

public class C2S_Guild_Getkey
{
    public C2S_Guild_Getkey()
    {
    }
}

public class S2C_Guild_Getkey
{
    public int result;
    public S2C_Guild_Getkey()
    {
    }
}
public class C2S_Guild_Rank
{
    public int Type;        // 0查总表，1查自己公会，2查其他公会
    public int startPos;        //<<开始查找的序号 从1开始
    public int endPos;     //<<结束查找的序号
    public C2S_Guild_Rank() {}
}

public class S2C_Guild_Rank
{
    public int result;      //<<0：成功获得查询结果 1:查询结果出现不存在公会
    public GuildMessage[] guildMember;      //<<公会集合
    public int OwnPVPRankGrade; //<<公会PVP排名等级
    public int PvpScore;    //<<公会pvp积分
    public int AttackScore;     //<<公会攻打的积分
    public int DefendScore;     //<<公会防御pvp积分
    public int Beliefs; //<<信念数量
    public S2C_Guild_Rank() {}
}


public class C2S_Player_ApplyState
{
    public bool isAccept;
    public string aimUID;
    public C2S_Player_ApplyState() { }
}
