/// <summary>
/// Two choices: Rank is 0 and Integral is 1.
/// </summary>
public enum RankOrIntegralType
{
    Rank,
    Integral
}
