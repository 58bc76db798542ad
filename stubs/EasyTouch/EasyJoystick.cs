// Stand-in for the EasyTouch add-on's on-screen joystick. No touch is read here, so the stick stays centred: it
// moves none of the transforms bound to it and raises neither move event.
using System;
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
	public enum PropertiesInfluenced
	{
		TranslateLocal,
	}

	public enum AxisInfluenced
	{
		Z,
	}

	public static event Action<MovingJoystick> On_JoystickMove;
	public static event Action<MovingJoystick> On_JoystickMoveEnd;

	public Transform XAxisTransform;
	public Transform YAxisTransform;
	public PropertiesInfluenced XTI;
	public AxisInfluenced xAI;
	public PropertiesInfluenced YTI;
	public AxisInfluenced yAI;

	// Lets go of the touch the stick follows; with no touch read, there is none to let go of.
	public void RestjoystickIndex()
	{
	}
}
