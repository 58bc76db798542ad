/// <summary>
/// Data classes for mail: a new-mail status array, listing by mail_type, fetching one mail by uid
/// or all of a type, and MailInfo for each listed mail.
/// </summary>
public class C2S_Mail_New
{
    public C2S_Mail_New() { }
}

public class S2C_Mail_New
{
    /// <summary>
    /// Starts as four zeros, and nothing here gives the meaning of each slot.
    /// </summary>
    public int[] mail_state = new int[4];
}

public class C2S_Mail_List
{
    public string mail_type;
}

public class S2C_Mail_List
{
    public MailInfo[] mail_infos;
}

public class C2S_Mail_Fetch
{
    public int uid;
}

public class S2C_Mail_Fetch
{
    public int recv_uid;
    public int table_type;
    public int table_id;
    public int quality;
}

public class C2S_Mail_FetchAll
{
    public string mail_type;
}

public class S2C_Mail_FetchAll
{
    public int[] recv_uids;
}

public class MailInfo
{
    public int uid;
    public string sender_name;
    public int table_type;
    public int table_id;
    public int count;
    public int msg_type;
    public int action_type;
    public int action_id;
    public int recv_time;
}
