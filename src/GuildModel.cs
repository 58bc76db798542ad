using UnityEngine;

/// <summary>
/// One guild member's entry in a list from the server.
/// </summary>
public class GuildMemberMessage
{
    public string Name;                         //队员名称
    public string UserID;                       //队员唯一ID
    public int TableID;                         //职业ID
    public int Level;                           //队员等级ID
    public int GuildLevel;                      //公会等级
    public int LoginTime;                       //登陆时间（如果在线则为0）
    public int GuideJob;                        //职位
    public int AppointPoint;                    //贡献
    public int CoinNum;                         //金币贡献值
    public int AppointSum;                      //积累贡献
    public int FightNum;                        //逃跑回数
    public int IsInvite;                        //是否已经被邀请（0：没有被邀请过 大于0：被邀请过的天数）
    public int VIPGrade;                        //vip等级

    public bool IsOnLine;                       //是否在线
}

//c-》s
public class C2S_IsApply_Join_Sociaty
{
    public bool isApply;                        //true(可以加入)  false(不让加入，返回主菜单)
    public string guildUID;
}
public class S2C_IsApply_Join_Sociaty
{
    public int result;                          //0:可以加入   1：不能加入 2：没有这个公会。
}

public class C2S_Guild_InviteState
{
    public bool isAccept;                       //true(接受)  false(拒绝)
    public string guildUID;                     //公会ID
}
public class S2C_Guild_InviteState
{
    public int result;                          //0:成功(全局返回到主菜单)  1：公会人数满了 2：没有这个公会 3：没有名额了   4 未发现申请记录
}

public class C2S_Guild_Set_Position
{
    public string aimUID;                       //设置队员的队员唯一ID
    public int job;                             //设置的职位 1：队员 2：精英 3：副队长

    public C2S_Guild_Set_Position() { }
}
public class S2C_Guild_Set_Position
{
    public int result;                          //设置结果返回：成功则为0
}

public class C2S_Guild_Exit_Nick
{
    public string aimUID;                       //被踢出体队的队员唯一ID
}
public class S2C_Guild_Exit_Nick
{
    public int result;                          //踢出体队的返回结果：成功则为0
}

/// <summary>
/// Leaving the guild needs no fields; an empty object is sent.
/// </summary>
public class C2S_Guild_Exit_Normal { }
public class S2C_Guild_Exit_Normal
{
    public int result;                          //退出公会结果：0：成功
}
