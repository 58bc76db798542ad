/// <summary>
/// Text alignment choices numbered 0 to 2, with kCenter as zero.
/// </summary>
public enum PrologueTextAlignTypeEnum
{
    kCenter,
    kLeft,
    kRight
}
