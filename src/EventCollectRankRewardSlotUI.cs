/*
 * Fills one row of the gather-event rank reward list with a localized rank caption and up to two
 * reward items, each with an icon and a count. Each item slot is shown only when its reward entry
 * resolves to an item table row and is hidden otherwise.
 */
using UnityEngine;

public class EventCollectRankRewardSlotUI : MonoBehaviour
{
    public UILabel _label_Rank;
    public UISprite[] _sprite_Item;
    public UILabel[] _label_Item;

    public void SetInfo(EventGatherRankRewardInfo info)
    {
        // The caption key is built from the slot index; for example, reward_slot_idx 2 reads
        // EventCollectRankRewardSlotRank_2.
        _label_Rank.text = InGameMessageTable.GetPropertyFromLanguage(string.Format("EventCollectRankRewardSlotRank_{0}", info.reward_slot_idx));

        // Expects reward_items and both UI arrays to hold at least two entries, because indexes 0
        // and 1 are read without a length check.
        if (info.reward_items[0] != null)
        {
            ItemTableData item_data = ItemTable.GetProperty(info.reward_items[0].table_id);
            if (item_data != null)
            {
                _sprite_Item[0].atlas = (item_data.AtlasType) ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _sprite_Item[0].spriteName = item_data.IconID;

                if(info.reward_items[0].count > 1)
                {
                    // Both branches format the same way; for example, 12500 gives 12,500 and 1
                    // gives 1.
                    _label_Item[0].text = info.reward_items[0].count.ToString("#,##0"); 
                }
                else
                {
                    _label_Item[0].text = info.reward_items[0].count.ToString("#,##0");
                }

                _sprite_Item[0].gameObject.SetActive(true);
                _label_Item[0].gameObject.SetActive(true);
            }
            else
            {
                _sprite_Item[0].gameObject.SetActive(false);
                _label_Item[0].gameObject.SetActive(false);
            }
        }
        else
        {
            _sprite_Item[0].gameObject.SetActive(false);
            _label_Item[0].gameObject.SetActive(false);
        }

        // Unlike the first item, the second is also hidden when its table_id is 0, without any
        // table lookup.
        if (info.reward_items[1] != null && info.reward_items[1].table_id != 0)
        {
            ItemTableData item_data = ItemTable.GetProperty(info.reward_items[1].table_id);
            if (item_data != null)
            {                
                _sprite_Item[1].atlas = (item_data.AtlasType) ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _sprite_Item[1].spriteName = item_data.IconID;

                if(info.reward_items[1].count > 1)
                {
                    _label_Item[1].text = info.reward_items[1].count.ToString("#,##0");
                }
                else
                {
                    _label_Item[1].text = info.reward_items[1].count.ToString("#,##0");
                }

                _sprite_Item[1].gameObject.SetActive(true);
                _label_Item[1].gameObject.SetActive(true);
            }
            else
            {
                _sprite_Item[1].gameObject.SetActive(false);
                _label_Item[1].gameObject.SetActive(false);
            }
        }
        else
        {
            _sprite_Item[1].gameObject.SetActive(false);
            _label_Item[1].gameObject.SetActive(false);
        }
    }
}
