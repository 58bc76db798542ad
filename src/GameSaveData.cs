using UnityEngine;

/// <summary>
/// Added to Main's persistent object; writes the saved settings (PlayerPrefs) to disk when the app
/// is paused or quits, so nothing set during play is lost.
/// </summary>
public class GameSaveData : MonoBehaviour
{
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus)
		{
			PlayerPrefs.Save();
		}
	}

	void OnApplicationQuit()
	{
		PlayerPrefs.Save();
	}
}
