/*
 * A sub-category entry in the help list. UpdateSlot stores a HelpTableData row and shows its name.
 * A click sends the row id to HelpUI.Instance, and Select and UnSelect toggle a highlight sprite.
 * Start binds dragging to HelpUI's sub scroll camera.
 */
using UnityEngine;

public class HelpSubCategorySlot : MonoBehaviour {

    private HelpTableData _info;

    public UILabel _lblName;

    public UIDragCamera _dragCamera;

    public UISprite _spriteSelect;

    void Start()
    {
        FindDraggableCamera();
    }

    private void FindDraggableCamera()
    {
        // This runs only in Start, so the slot needs HelpUI.Instance to exist before then.
        if (null != HelpUI.Instance)
            _dragCamera.draggableCamera = HelpUI.Instance._subScrollCam;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void UpdateSlot(HelpTableData info)
    {
        if (null != info)
        {
            _info = info;
            if (null != _lblName)
                _lblName.text = _info.name;
        }
    }

    public void OnClickSlot()
    {
        // _info is read unchecked, so a non-null UpdateSlot call has to come before any click.
        if (null != HelpUI.Instance)
            HelpUI.Instance.OnSubCategorySlot(_info.id);
    }

    public void Select()
    {
        if (null != _spriteSelect && !_spriteSelect.gameObject.activeSelf)
            _spriteSelect.gameObject.SetActive(true);
    }

    public void UnSelect()
    {
        if (null != _spriteSelect && _spriteSelect.gameObject.activeSelf)
            _spriteSelect.gameObject.SetActive(false);
    }

    public int GetID()
    {
        // Returns 0 while no row is assigned.
        if (null != _info)
            return _info.id;
        return 0;
    }
}
