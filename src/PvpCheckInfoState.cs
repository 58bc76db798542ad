/// <summary>
/// Eight states numbered 0 to 7; None aliases Ready, both zero.
/// </summary>
public enum PvpCheckInfoState
{
    Ready,
    CheckingRoom,
    EnterRoom,
    Waitting,
    WaitAccept,
    AccepteInvite,
    AskerConnect,
    FriendConnect,
    None = Ready,
}
