/// <summary>
/// State of the honour shop kept across openings of HonorShopUI: the selected tab and the player's
/// honour and transcend point balances, refreshed from UserInfo when the shop is shown and reduced
/// locally after a purchase.
/// </summary>
public class HonorShopManager
{
	static HonorShopManager _instance;

	public static HonorShopManager Instance { get { if (_instance == null) { _instance = new HonorShopManager(); } return _instance; } }

	/// <summary>
	/// The shop opens on the honour tab.
	/// </summary>
	public HonorShopConsume CurrentConsumeState = HonorShopConsume.ConsumeHonor;
	public HonorShopState CurrentHonorState;
	/// <summary>
	/// Honour points.
	/// </summary>
	public int MySources;
	/// <summary>
	/// Transcend (boss) points.
	/// </summary>
	public int MyTransSources;
}
