// 대기실 정보
public class TranscriptBossRoomSlotInfo
{
    /// <summary>
    /// Each slot pairs a list position (RoomIdx) with a room id and quest, plus counts of current
    /// people, joined people and bosses.
    /// </summary>
    public int RoomIdx;
    public int RoomID;
    public int QuestID;
    public int CurPeoNum;
    public int CurPeoJoinNum;
    public int CurBossNum;
}

public class C2S_Transcript_Room_Info
{
    public int QuestID;
}

public class S2C_Transcript_Room_Info
{
    public int result;
    public TranscriptBossRoomSlotInfo[] Slots;
}

public class C2S_Transcript_Room_Create
{
    public int QuestID;
}

public class S2C_Transcript_Room_Create
{
    public int result;
    public int RoomId;
    public int RoomIdx;
    /// <summary>
    /// Creating a room returns the room id and slot index together with an ip and port to connect
    /// to.
    /// </summary>
    public string ip;
    public int port;
}

public class C2S_Transcript_Room_Join
{
    public int QuestID;
    public int RoomID;
    /// <summary>
    /// The join request also sends IsDiamond, and its reply returns only a result, ip and port.
    /// </summary>
    public bool IsDiamond;
}

public class S2C_Transcript_Room_Join
{
    public int result;
    public string ip;
    public int port;
}
