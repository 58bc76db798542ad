/// <summary>
/// Request body pairing a TargetUserID string with an IsReceive flag.
/// </summary>
public class C2S_Guild_Quest_Invite_Response
{
    public string TargetUserID;
    public bool IsReceive;
}
