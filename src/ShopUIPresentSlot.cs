/*
 * One friend row in the present list; it keeps the friend's data for the send-present click.
 */
using UnityEngine;

public class ShopUIPresentSlot : MonoBehaviour
{
    UIDragCamera _dragCamera;
    public FriendInfo _userData;

    public void SetInfo(FriendInfo info, UIDraggableCamera camera)
    {
        _userData = info;
        // Binds this object's UIDragCamera to the panel's draggable camera, so dragging a row
        // scrolls the list.
        _dragCamera = this.gameObject.GetComponent<UIDragCamera>();
        _dragCamera.draggableCamera = camera;

        UILabel[] labes = this.gameObject.GetComponentsInChildren< UILabel >();
        for (int i = 0; i < labes.Length; i++)
        {
            if (labes[i].name == "Label_User_NickName")
            {
                labes[i].text = info.nickname;
            }
        }
    }

    public void OnClickSendPresent()
    {
        // The click is forwarded only while the panel instance exists and is active.
        if (ShopUIPresentPanel.Instance != null && ShopUIPresentPanel.Instance.gameObject.activeSelf)
        {
            ShopUI.Instance.OnClickSendPresent(_userData);
        }
    }
}
