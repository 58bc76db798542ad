/// <summary>
/// Empty data class whose only member is a parameterless constructor.
/// </summary>
public class C2S_HeroInven
{
    public C2S_HeroInven() { }
}
