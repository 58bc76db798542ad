/// <summary>
/// Requests another user's battle info by UserID, and the reply returns that user's
/// TranscriptUserInfo.
/// </summary>
public class C2S_Transcript_Battle_UserOtherInfo
{
    public int UserID;
}

public class S2C_Transcript_Battle_UserOtherInfo
{
    public TranscriptUserInfo UserOther;
}
