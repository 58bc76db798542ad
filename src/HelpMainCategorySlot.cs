/*
 * A main-category entry in the help list. UpdateSlot stores a HelpTableData row and shows its icon
 * and name. A click reports the row id to HelpUI.Instance, and Select and UnSelect show or hide a
 * highlight sprite. In Start, the drag component is pointed at HelpUI's main scroll camera so that
 * dragging a slot scrolls that list.
 */
using UnityEngine;

public class HelpMainCategorySlot : MonoBehaviour {

    private HelpTableData _info;

    public UISprite _imgIcon;
    public UILabel _lblName;

    public UIDragCamera _dragCamera;

    public UISprite _spriteSelect;

    void Start()
    {
        FindDraggableCamera();
    }

    private void FindDraggableCamera()
    {
        // This runs once, in Start. If HelpUI.Instance is not set by then, the drag camera stays
        // unassigned.
        if (null != HelpUI.Instance)
            _dragCamera.draggableCamera = HelpUI.Instance._mainScrollCam;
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
            // An empty IconID keeps whatever sprite is already set.
            if (null != _imgIcon && !string.IsNullOrEmpty(_info.IconID))
                _imgIcon.spriteName = _info.IconID;
            if (null != _lblName)
                _lblName.text = _info.name;
        }
    }

    /// <summary>
    /// _info is read without a check, so UpdateSlot with a non-null row has to run before the slot
    /// can be clicked.
    /// </summary>
    public void OnClickSlot()
    {
        if (null != HelpUI.Instance)
            HelpUI.Instance.OnMainCategorySlot(_info.id);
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
        // Both getters return 0 until a row has been assigned.
        if (null != _info)
            return _info.id;
        return 0;
    }

    public int GetGroupID()
    {
        if (null != _info)
            return _info.Group;
        return 0;
    }
}
