/// <summary>
/// Specialize results; kMaxGrade is one here, and kFailRate is three.
/// </summary>
public enum HeroSpecializeResult
{
	kSuccess,
	kMaxGrade,
	kNotEnoughHeart,
	kFailRate
}
