/// <summary>
/// Holds a single tutorial limit, kMaxDialogueText, set to 5.
/// </summary>
public class TutorialConst
{
    public const int kMaxDialogueText = 5;
}
