/*
 * Keeps a critical-hit text over a fixed world position by mapping it into the NGUI camera's space
 * each frame. Nothing moves until SetCriticalText supplies the cameras and position.
 */
using UnityEngine;

public class CriticalTextUI : MonoBehaviour
{
	private Camera _worldCam = null;
	private Camera _guiCam = null;
    private Vector3 _startPos;

    public void SetCriticalText(Vector3 startPos)
	{
		_worldCam = Camera.main;
		_guiCam = NGUITools.FindCameraForLayer(gameObject.layer);
        _startPos = startPos;
	}

	void Update()
	{
		if (_guiCam != null && _worldCam != null)
		{
            // The world point becomes a viewport point through the main camera, then a world point
            // on the GUI camera. Z is zeroed to keep the text on the UI plane.
            Vector3 newPos = _guiCam.ViewportToWorldPoint(_worldCam.WorldToViewportPoint(_startPos));
            newPos.z = 0.0f;
            gameObject.transform.position = newPos;
		}
	}
}
