/// <summary>
/// Data shapes for the activity messages: C2S types are requests, S2C types are replies, and
/// Activityinfo is one activity's entry in the list reply.
/// </summary>
public class Activityinfo
{
    public int activity_id;
    public int state;
    public int end_time;
    public int param;

    /// <summary>
    /// param is not set here and stays 0.
    /// </summary>
    public Activityinfo( int id,int state,int time)
    {
        activity_id = id;
        this.state = state;
        end_time = time;
    }
}

public class C2S_Activity_Info
{
    
}
/// <summary>
/// ActivityInfo matches each entry's activity_id against the reward table, reads state values 0, 1
/// and 2, and copies get_key_time.
/// </summary>
public class S2C_Activity_Info
{
    public Activityinfo[] info;
    public int get_key_time;
}

/// <summary>
/// 领取key
/// </summary>
public class C2S_Activity_Get_Key
{

}
public class S2C_Activity_Get_Key
{
    public int result;

}
/// <summary>
/// 领取活动
/// </summary>
public class C2S_Activity_Get_Reward
{
    public int activityID;
}
public class S2C_Activity_GetReward
{

   public int result;
   public int needTime;
}

public class C2S_Activity_Info_Slot
{
    public int type;
}
public class S2C_Activity_Info_Slot
{
    public int result;
    public ActivityInfoSlot[] Slots; 
}
public class ActivityInfoSlot
{
    public int ID;
    public int BeginTime;
    public int EndTime;
    public int ConditionValue1;
    public int[] HeroIDs; 
    public int[] ItemIDs; 
    public int[] ItemCount; 
}
