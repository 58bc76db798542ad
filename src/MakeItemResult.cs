/// <summary>
/// Item crafting results, five values from zero with kSuccess first.
/// </summary>
public enum MakeItemResult
{
	kSuccess,
	kFail,
	kNotEnoughMaterials,
	kNotEnoughGem,
	kInvenOver
}
