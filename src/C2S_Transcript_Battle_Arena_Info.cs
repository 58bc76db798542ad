/// <summary>
/// Requests an arena's state by id. The reply lists its owner, its monsters and the other players.
/// </summary>
public class C2S_Transcript_Battle_Arena_Info
{
    public int ArenaId;
}

public class S2C_Transcript_Battle_Arena_Info
{
    public int result;
    public int CurArenaOwnerID;
    public TranscriptCharacterInfo[] MonsterInfos;
    public TranscriptUserInfo[] OtherPlayerInfos;
}
