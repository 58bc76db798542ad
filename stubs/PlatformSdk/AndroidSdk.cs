// Stand-in for the Android platform SDK's Java side (the sign-in and payment service the game's
// PlatformContext calls through AndroidJavaObject, which answers nothing here). The host adds it to
// an object of the first scene; it calls back into the game as the Java side does.
using UnityEngine;

/// <summary>
/// Stand-in for the Android platform SDK's Java side (a sign-in service; AndroidJavaObject answers
/// nothing here). It calls back into the game as the Java side does, UnitySendMessage-style, by
/// SendMessage to the PlatformContext object: it reports the context initialised, then a guest
/// login with this device's id. It never reports a purchase.
/// </summary>
public class AndroidSdk : MonoBehaviour
{
	int _step;

	void Update()
	{
		GameObject context = GameObject.Find("PlatformContext");
		if (context == null)
		{
			return;
		}
		// LoginMain.Start has asked for the platform login (InitContext), and InitCB then for
		// Login(0): each is answered on the next frame.
		if (_step == 0)
		{
			Debug.Log("sdk: context initialised");
			context.SendMessage("InitContextCallback", "{}");
		}
		else if (_step == 1)
		{
			string account = "guest-" + SystemInfo.deviceUniqueIdentifier;
			Debug.Log("sdk: guest login " + account);
			context.SendMessage("LoginCallback", string.Format("{{\"Status\":{0},\"Account\":\"{1}\",\"Session\":\"guest\",\"ExtraInfo\":\"\"}}",
				(int)PlatformStatus.Success, account));
		}
		_step++;
	}
}
