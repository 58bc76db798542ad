using UnityEngine;

/// <summary>
/// Start object of the movement test scene; like Main it marks while a mouse button is held on it,
/// and its position is where PlayerManager places the test character.
/// </summary>
public class TestMain : MonoBehaviour
{
	public static TestMain Instance;

	public bool onLeftButtonDown;

	void Awake()
	{
		Instance = this;
		onLeftButtonDown = false;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	void OnMouseDown()
	{
		onLeftButtonDown = true;
	}

	void LateUpdate()
	{
		if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || Input.GetMouseButtonUp(2))
		{
			onLeftButtonDown = false;
		}
	}
}
