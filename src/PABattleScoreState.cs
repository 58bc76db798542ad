/// <summary>
/// Battle score outcome for a participant: none, kill, assist or death.
/// </summary>
public enum PABattleScoreState
{
    NONE,
    KILL,
    ASSIST,
    DIE
}
