using UnityEngine;

/// <summary>
/// Plays the account level-up effect when AccountUI has seen the level rise. The effect object's
/// AnimationEvent2.EndEffect opens the level-up popup and turns the effect off again.
/// </summary>
public class AccountLevelUpEffect : MonoBehaviour
{
	public static AccountLevelUpEffect Instance;

	public GameObject _effectObj;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	public void ViewAccountLevelUpEff()
	{
		if (AccountUI.Instance == null || !AccountUI.Instance._isAccountLevelUp)
		{
			return;
		}
		if (_effectObj != null && !_effectObj.activeSelf)
		{
			_effectObj.SetActive(true);
		}
	}
}
