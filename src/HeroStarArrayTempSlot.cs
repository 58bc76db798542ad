/*
 * One pooled row of the detail list, with two alternative layouts: a plain info group and a
 * progress group used for combined-type rows. Each Show call activates one group and hides the
 * other.
 */
using UnityEngine;

public class HeroStarArrayTempSlot : MonoBehaviour
{
    private UIDragCamera _dragCamera;

    /// <summary>
    /// Caches the UIDragCamera on first use and points it at the list camera, so dragging this row
    /// scrolls the list.
    /// </summary>
    public void SetDraggableCamera(UIDraggableCamera draggableCamera)
    {
        if (_dragCamera == null)
        {
            _dragCamera = gameObject.GetComponent<UIDragCamera>();
        }

        _dragCamera.draggableCamera = draggableCamera;
    }
    public UILabel titleLbl;
    
    public GameObject info;
    public UILabel infoLbl;
    public UILabel infoLblDesc;

    public GameObject info0;
    public UILabel infoLbl0;
    public UILabel infoLblDesc0;
    public UILabel infoLblProgress;
    public UILabel infoLblProgressNotEnoush;

    public void Show(string title, string info1, string info2)
    {
        info.SetActive(true);
        info0.SetActive(false);
        titleLbl.text = title;
        infoLbl.text = info1;
        infoLblDesc.text = info2;
    }

    public void Show(string title, string info1, string info2, string info3, bool isSatisfy)
    {
        info0.SetActive(true);
        info.SetActive(false);
        titleLbl.text = title;
        infoLbl0.text = info1;
        infoLblDesc0.text = info2;
        // The progress text goes to one of two labels depending on isSatisfy, and the other label
        // is blanked.
        if (isSatisfy)
        {
            infoLblProgress.text = info3;
            infoLblProgressNotEnoush.text = string.Empty;
        }
        else
        {
            infoLblProgressNotEnoush.text = info3;
            infoLblProgress.text = string.Empty;
        }
    }
}
