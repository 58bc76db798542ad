/*
 * Fills one row of the gather-event ranking with the rank, nickname and collected count, using an
 * item icon supplied by the caller, so every row shows the same gathered item.
 */
using UnityEngine;

public class EventCollectRankSlotUI : MonoBehaviour
{
    public UILabel _label_Rank;
    public UISprite _sprite_Rank;
    public UILabel _label_NickName;
    public UISprite _sprite_ItemIcon;
    public UILabel _label_itemCount;
    
    public void SetInfo(EventGatherRankUserInfo info, bool atlasType, string iconID)
    {
        // Ranks 1 to 3 use a medal sprite instead of text. A rank of 0 or below also takes this
        // branch and keeps whatever sprite name was set before.
        if (info.rank <= 3)
        {
            _label_Rank.gameObject.SetActive(false);

            switch (info.rank)
            {
                case 1:
                    _sprite_Rank.spriteName = "Window_icon_the first";
                    break;

                case 2:
                    _sprite_Rank.spriteName = "Window_icon_second";
                    break;

                case 3:
                    _sprite_Rank.spriteName = "Window_icon_third";
                    break;
            }

            _sprite_Rank.gameObject.SetActive(true);
        }
        else
        {
            _label_Rank.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"), info.rank.ToString());
            _label_Rank.gameObject.SetActive(true);
            _sprite_Rank.gameObject.SetActive(false);
        }

        _label_NickName.text = info.nickname;
        _sprite_ItemIcon.atlas = (atlasType) ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
        _sprite_ItemIcon.spriteName = iconID;
        // For example, 1234567 shows as 1,234,567.
        _label_itemCount.text = info.total_get_count.ToString("#,##0");
    }
}
