/*
 * Message bodies for chat: joining a channel, sending and receiving public lines with the sender's
 * hero details, private messages and server notices. PrivateChatUserInfo is a client-side pair of
 * uid and name set by its constructor; GameNoticeMsg entries arrive in S2C_InGameNotice.
 */
using UnityEngine;


public class C2S_Chat_Channel
{
    public string     channel;
}

public class S2C_Chat_Channel
{
    /// <summary>
    /// Typed as ChattingUI.ResultType instead of a raw int like the other results here.
    /// </summary>
    public ChattingUI.ResultType    result;
    public string					channel;
}

public class C2S_Chat_Send
{
	public int type;
	public string sendMsg;
}

/// <summary>
/// Besides the text, it carries the sender's hero stats, specialization levels and option arrays,
/// so the receiver can show the hero without another request.
/// </summary>
public class S2C_Chat_Recv
{
	public int      type;
	public string	userID;
	public string	userName;
	public string	recvChatMsg;
    public int      tableID;
    public int      vip;
    public int      pvpGrade;
    public int      quality;
    public int      specializeID;
    public int      awakeLevel;
    public int      heroLevel;
    public int      enchant;
    public int      breakLevel;
    public int      heroPower;
    public int      specAttack;
    public int      specDefend;
    public int      specHp;
    public int[]    optionvalue;
    public int[]    optiontype;
    public string   drawName;
}

public class C2S_Chat_Private_Send
{
    public string user_uid;
    public string sendMsg;
}

public class S2C_Chat_Private_Send
{
    public string user_uid;
    public string recvChatMsg;
    public int result;
}

public class S2C_Chat_Private_Recv
{
    public string user_uid;
    public string user_name;
    public string recvChatMsg;
}
public class PrivateChatUserInfo
{
    public string user_uid;
    public string user_name;
    /// <summary>
    /// Stores both arguments as given, including null.
    /// </summary>
    public PrivateChatUserInfo(string userid, string username)
    {
        user_uid = userid;
        user_name = username;
    }
}

public class GameNoticeMsg
{
    public int     sequence;       // 메시지 순서를 파악하기 위한 시퀀스 번호
    public int     interval;       // 일정한 간격으로 발송
    public string  msg;            // 출력 내용 (이스케이핑 된 상태로 내림으로 Unity 에서 Parsing 한다)
}

public class S2C_InGameNotice
{
    public GameNoticeMsg[] msgNotice;
}
