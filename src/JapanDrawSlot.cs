using UnityEngine;

/// <summary>
/// One draw pool button in the lucky-box draw list: its name and banner, and a frame shown while it
/// is the selected pool. Clicking it makes its pool the current one.
/// </summary>
public class JapanDrawSlot : MonoBehaviour
{
	public UILabel _labelName;
	public LoadImage _btnImage;
	/// <summary>
	/// Size the banner texture is drawn at.
	/// </summary>
	public Vector2 _btnImageSize;
	public GameObject selectObj;
	public UIDragCamera _dragCamera;

	private DrawInfo _info;

	public void Setup(string name, string btnIcon, DrawInfo info, UIDraggableCamera draggableCamera)
	{
		_info = info;

		if (_labelName != null)
		{
			_labelName.text = name;
		}
		if (_btnImage != null && !string.IsNullOrEmpty(btnIcon))
		{
			_btnImage.SetTexture(btnIcon, _btnImageSize, info.id);
		}
		if (_dragCamera != null)
		{
			_dragCamera.draggableCamera = draggableCamera;
		}
	}

	public void OnClickSlot()
	{
		if (_info != null && JapanDrawUI.Instance != null && JapanDrawUI.Instance.CurDrawInfo != _info)
		{
			JapanDrawUI.Instance.CurDrawInfo = _info;
			JapanDrawUI.Instance.ShowCurDrawInfo();
		}
	}
}
