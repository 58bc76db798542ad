/*
 * Keeps this UI object over a world object on screen by mapping the target's world position
 * through the main camera's viewport into the UI camera's space, once in SetAttachObj and again
 * every frame in Update.
 */
using UnityEngine;

public class AttachTextUI : MonoBehaviour
{
    private Camera _worldCam = null;
    private Camera _guiCam = null;

    private GameObject _attachObj = null;

    /// <summary>
    /// 將文字套用到世界物件上
    /// </summary>
    public void SetAttachObj(GameObject attachObj)
    {
        _worldCam = Camera.main;
        _guiCam = NGUITools.FindCameraForLayer(this.gameObject.layer);

        _attachObj = attachObj;
        Vector3 pos = _worldCam.WorldToViewportPoint(_attachObj.transform.position);
        pos = _guiCam.ViewportToWorldPoint(pos);
        // Zero the depth so the element stays on the UI plane.
        pos.z = 0;
        this.gameObject.transform.position = pos;
    }


    void Update()
    {
        if (_guiCam != null && _worldCam != null && _attachObj != null)
        {
            Vector3 pos = _worldCam.WorldToViewportPoint(_attachObj.transform.position);
            pos = _guiCam.ViewportToWorldPoint(pos);
            pos.z = 0;
            this.gameObject.transform.position = pos;
        }
    }

}
