// Stand-in for the EasyTouch add-on's on-screen button. No touch is read here, so it is never released and never
// raises On_ButtonUp (which passes the button's name).
using System;
using UnityEngine;

public class EasyButton : MonoBehaviour
{
	public static event Action<string> On_ButtonUp;
}
