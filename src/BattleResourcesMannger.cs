using UnityEngine;

/// <summary>
/// Mine screen of the resource war. currentOreId is the mine being attacked; the result screen
/// reads its ResourceTable row.
/// </summary>
public class BattleResourcesMannger : MonoBehaviour
{
	public static BattleResourcesMannger Instance;

	public int currentOreId;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

}
