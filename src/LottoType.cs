/// <summary>
/// Lotto list kind; SendLottoList sends it as an int, kDaily as 0.
/// </summary>
public enum LottoType
{
	kDaily
}
