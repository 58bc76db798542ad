// 떠난다고 상대방에게 통보
public class S2C_Transcript_Battle_Otherleave
{
    public int OtherID;
    public int CurArena;
    public int CurArenaOwnerID;
}
