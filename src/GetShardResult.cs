/// <summary>
/// Shard results with kFail at zero and kSuccess at one, then five more codes.
/// </summary>
public enum GetShardResult
{
	kFail,
	kSuccess,
	kShardLack,
	kGetShardFull,
	kJuwelLack,
	kHeroInvenFull,
	kNoPlayAdv
}
