/*
 * Fills one reward slot by pairing each icon and label with the item at the same index. It hides
 * pairs that have no item and sets the title only when one is given.
 */
using UnityEngine;

public class WorldBossRewardSlotUI : MonoBehaviour
{
    public UILabel _titleLbl;
    public UISprite[] _itemIcon;
    public UILabel[] _countLbl;

    void Start()
    {

    }

    /// <summary>
    /// count is read at the same index as item, so it must cover every non-null item; an item named
    /// "Gold" with count 50 shows "Gold50".
    /// </summary>
    public void RefreshView(ItemTableData[] item, int[] count, string title = "")
    {
        for (int i = 0; i < _itemIcon.Length; i++)
        {
            if (item.Length <= i)
            {
                break;
            }

            _itemIcon[i].gameObject.SetActive(item[i] != null);
            _countLbl[i].gameObject.SetActive(item[i] != null);

            if (item[i] == null)
            {
                continue;
            }
            _itemIcon[i].atlas = item[i].AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
            _itemIcon[i].spriteName = item[i].IconID;
            _countLbl[i].text = item[i].Name + count[i].ToString();
            // Fragment items draw the hero's icon on the child named icon, using OptionPoint[0] as
            // the hero ID; all other items clear that overlay.
            if (item[i].ItemType == ItemTypeEnum.kFragment || item[i].ItemType == ItemTypeEnum.kHeroFragment)
            {
                HeroTableData _htd = HeroTable.GetProperty(item[i].OptionPoint[0]);
                _itemIcon[i].transform.Find("icon").GetComponent<UISprite>().spriteName = _htd.IconID;
            }
            else
            {
                _itemIcon[i].transform.Find("icon").GetComponent<UISprite>().spriteName = string.Empty;
            }
        }

        // Hides pairs past the item count, and does nothing when there are at least as many items
        // as pairs.
        for (int i = item.Length; i < _itemIcon.Length; i++)
        {
            _itemIcon[i].gameObject.SetActive(false);
            _countLbl[i].gameObject.SetActive(false);
        }

        // An empty title leaves the label's previous text in place.
        if (!string.IsNullOrEmpty(title))
        {
            _titleLbl.text = title;
        }
    }
}
