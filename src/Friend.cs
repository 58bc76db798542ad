/*
 * Message bodies for friends and the chat block list: listing friends, requests and
 * recommendations, sending and answering requests, searching by nickname, sending friendship
 * points, and removing friends or blocked users. FriendInfo is the shared record returned by the
 * list, search and recommendation replies. The point and removal replies carry a user_uid next to
 * the result.
 */
using UnityEngine;


public class FriendInfo
{
	public string user_uid;
	public string nickname;
    public string profile_url;
	public int power;
    public int vip;
    public int rep_chr_table_id;
	/// <summary>
	/// Both times are plain int values, unlike the long times used in other messages.
	/// </summary>
	public int last_connect_time;
	public int last_send_friendship_point_time;
}

public class ShieldUserInfo
{
	public string user_uid;
	public string nickname;
}

public class C2S_FriendList
{
}

public class S2C_FriendList
{
	public FriendInfo[]		friend_list;
}

public class C2S_ShieldList
{
}

public class S2C_ShieldList
{
	public ShieldUserInfo[]		shield_list;
}

public class C2S_FriendRequest
{
	public string		friend_request_user_uid;
}

public class S2C_FriendRequest
{
	public int		result;
}

public class C2S_ChatShieldAdd
{
	public string		user_uid;
}

public class S2C_ChatShieldAdd
{
	public int		result;
}

public class C2S_FriendRequestList
{
}

public class S2C_FriendRequestList
{
	public FriendInfo[]		friend_request_list;
}

public class C2S_FriendRequestAnswer
{
	/// <summary>
	/// answer accepts or declines the request from request_user_uid.
	/// </summary>
	public bool		answer;
	public string		request_user_uid;
}

public class S2C_FriendRequestAnswer
{
	public int		result;
}

public class C2S_FriendFind
{
	public string		nickname;
}

public class S2C_FriendFind
{
	public int		result;
	public FriendInfo		friend_data;
}

public class C2S_RecommandFriendList
{
}

public class S2C_RecommandFriendList
{
	public FriendInfo[]		find_friend_list;
}

public class C2S_SendFriendshipPoint
{
	public string		user_uid;
	/// <summary>
	/// isSendAll travels together with a single user_uid in the same request.
	/// </summary>
	public bool		isSendAll;
}

public class S2C_SendFriendshipPoint
{
	public string		user_uid;
	public int		result;
}

public class C2S_DeleteGameFriend
{
	public string		user_uid;
}

public class S2C_DeleteGameFriend
{
	public int		result;
	public string		user_uid;
}

public class C2S_DeleteShieldUser
{
	public string		user_uid;
}

public class S2C_DeleteShieldUser
{
	public int		result;
	public string		user_uid;
}
