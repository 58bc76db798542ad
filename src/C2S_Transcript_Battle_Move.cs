// 캐릭터 위치 정보
public class TranscriptCharacterPosInfo
{
    /// <summary>
    /// Tells whether MoverID refers to a monster or a user's character, since both share this
    /// position record.
    /// </summary>
    public bool IsMonster;
    // ID
    public int MoverID;
    // x,y,z 좌표
    public float x;
    public float y;
    public float z;
}

/// <summary>
/// The client sends a batch of positions tagged with its UserID, and the reply relays them with
/// that id.
/// </summary>
public class C2S_Transcript_Battle_Move
{
    public TranscriptCharacterPosInfo[] CharacterPosInfos;
    public int UserID;
}

public class S2C_Transcript_Battle_Move
{
    public int result;
    public int UserID;
    public TranscriptCharacterPosInfo[] CharacterPosInfos;
}

public class S2C_Transcript_Battle_Death
{
    public int result;
    public int DeadUserID;
}
