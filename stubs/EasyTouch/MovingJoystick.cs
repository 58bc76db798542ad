// Stand-in for the EasyTouch add-on's joystick event data: which stick moved and where it points (-1..1 per axis).
using UnityEngine;

public class MovingJoystick
{
	public string joystickName;
	public Vector2 joystickAxis;
}
