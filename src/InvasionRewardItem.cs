/*
 * Shows one reward item's icon and count. Press and release are passed on to InvasionBossDetailUI,
 * which receives this object on press and can read _itemId from it.
 */
using UnityEngine;

public class InvasionRewardItem : MonoBehaviour {

    public UISprite icon;
    public UILabel count;
    private int itemId;
    public int _itemId
    {
        get { return itemId; }
    }

    public void Init(int tableid, int count)
    {
        this.itemId = tableid;

        ItemTableData data = ItemTable.GetProperty(tableid);
        icon.spriteName = data.IconID;
        // A count of 3 is shown as "x3".
        this.count.text = string.Format("x{0}", count);
    }

    public void OnPressItem()
    {
        InvasionBossDetailUI.instance.PressItem(this);
    }

    public void OnReleaseItem()
    {
        InvasionBossDetailUI.instance.ReleaseItem();
    }
}
