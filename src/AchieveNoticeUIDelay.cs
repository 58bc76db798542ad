/*
 * When enabled with a positive _delaySeconds, restarts the active notice display's wait with that
 * many seconds.
 */
using UnityEngine;

public class AchieveNoticeUIDelay : MonoBehaviour {

	public int _delaySeconds;

	public void OnEnable()
	{
		if(0 < _delaySeconds)
		    if(AchieveNoticeUI.Instance != null && AchieveNoticeUI.Instance.gameObject.activeSelf == true)
			    AchieveNoticeUI.Instance.DelaySeconds(_delaySeconds);
	}
}
