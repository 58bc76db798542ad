/*
 * Shows one guardian's icon and grade stars from its table row, hides itself when no row exists,
 * and reports clicks to GuardianInfoUI with the stored table ID.
 */
using UnityEngine;

public class GuardianInfoGradeSlotUI : MonoBehaviour {

    public UISprite _sprite_Icon;
    public UITable _table_Grade;
    public UISprite[] _sprite_Stars;
    public UISprite _selectedBorder;
    public UISprite _blackPanel;

    public int _tableID;

    public void SetInfo(int guardianTableID)
    {
        _tableID = guardianTableID;
        GuardianTableData data = Table<GuardianTableData>.GetProperty(guardianTableID);
        if (data != null)
        {
            gameObject.SetActive(true);

            _sprite_Icon.spriteName = data.IconID;
            for (int i = 0; i < _sprite_Stars.Length; ++i)
            {
                // Star i is shown when i is below Grade; e.g. Grade 3 with five stars shows the
                // first three.
                _sprite_Stars[i].gameObject.SetActive(i < data.Grade);
            }
            // Repositions after the stars are toggled, so the table lays out the changed set.
            _table_Grade.Reposition();
            _selectedBorder.gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetSelected(bool isSelected)
    {
        _selectedBorder.gameObject.SetActive(isSelected);
    }

    public void SetBlackPanel(bool flag)
    {
        // Inverted: passing true hides the black panel and passing false shows it.
        _blackPanel.gameObject.SetActive(!flag);
    }
    public void OnSlotClick()
    {
        GuardianInfoUI.Instance.OnClickGuardianGradeSlot(_tableID);
    }
	
}
