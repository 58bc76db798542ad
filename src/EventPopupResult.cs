/// <summary>
/// Popup results: kSuccess zero, kFail one, and kServerErr set explicitly to 99.
/// </summary>
public enum EventPopupResult
{
	kSuccess,
	kFail,
	kServerErr = 99
}
