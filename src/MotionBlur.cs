using UnityEngine;

/// <summary>
/// The camera's motion-blur image effect in the map test scene; blurAmount (0 to 1) is how much of
/// the previous frames stays in the picture. Nothing is drawn here, so only the setting is kept.
/// </summary>
public class MotionBlur : MonoBehaviour
{
	public static MotionBlur Instance;

	public float blurAmount;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}
}
