/*
 * Message bodies for achievements: list requests and replies stamped with update_time, a request
 * that fetches table rows by id, reward claims and a finish notice. AchieveInfo carries
 * per-achievement progress and a link to its table row.
 */
using UnityEngine;


public class C2S_Achieve_List
{
    public long update_time;
    public bool time_quest;
}

public class S2C_Achieve_List
{
    public AchieveInfo[] infos;
    public long update_time;
}

public class C2S_Achieve_List_Extend
{
    public int[] ids;
}

public class S2C_Achieve_List_Extend
{
    public AchievementTableData[] datas;
}

public class AchieveInfo
{
    public int id;
    public int count;
    public int status;
    public bool reward;
    public long update_time;
    // 이벤트 퀘스트 시간 설정, 게임서버에서 준다.
    public long start_time;
    public long end_time;

    private AchievementTableData _data = null;
    /// <summary>
    /// The setter ignores null, so once set the row can be replaced but never cleared.
    /// </summary>
    public AchievementTableData Data 
    { 
        get { return _data; } 
        set 
        {
            if (value != null)
            {
                _data = value;
            }
        } 
    }
}


public class C2S_Achieve_Reward
{
    public int id;
}

public class S2C_Achieve_Reward
{
    public int result;
    public int id;
}

public class S2C_Achieve_Notice
{
    public int finish_uid;
}
