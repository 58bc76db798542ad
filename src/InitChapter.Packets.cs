public partial class InitChapter
{
	public class C2S_AdvClearGetReward 
	{
	    public int stageId;
	    /// <summary>
	    /// The first reward slot sends step 1, taken from its button name.
	    /// </summary>
	    public int step;
	}
	
	public class S2C_AdvClearGetReward
	{
		public int result;//0成功 1失败 2已经领取
	}
	public class C2S_AdvClearRewardRecord 
	{
	    public int stageId;
	}
	
	public class S2C_AdvClearRewardRecord
	{

		public int result;//0成功 1失败
		public int stageId;
		public int stars;
		/// <summary>
		/// A nonzero entry means that slot is already claimed.
		/// </summary>
		public int[] rewards;
	}
}
