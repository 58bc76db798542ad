/*
 * A request carrying a timestamp, and a reply whose update_time setter also records the local
 * clock when it is set.
 */
using System;

public class C2S_Lobby_NewSign
{
    public long update_time;
}

public class S2C_Lobby_NewSign
{
    private long _updateTime;
    /// <summary>
    /// Assigning update_time stamps both DateTime.UtcNow and DateTime.Now at that same moment.
    /// Until then, update_dateTime and timeNow hold default(DateTime).
    /// </summary>
    public long update_time
    {
        set {
            _updateTime = value;
            _updateDateTime = System.DateTime.UtcNow;
            now = System.DateTime.Now;
        }
        get
        {
            return _updateTime;
        }
    }

    public int newSign;

    private System.DateTime _updateDateTime;        // 요청시 시간
    public System.DateTime update_dateTime { get { return _updateDateTime; } }

    private System.DateTime now;                    // 수신시 시간
    public System.DateTime timeNow { get { return now; } }
}
