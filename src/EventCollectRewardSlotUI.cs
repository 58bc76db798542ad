/*
 * Shows one gather-event reward, either an item or a hero, with its price in gathered items, a
 * received mark and an enabled state. Clicking a reward not yet received asks for confirmation
 * through a message box that targets EventCollectUI.
 */
using UnityEngine;

public class EventCollectRewardSlotUI : MonoBehaviour
{
    /// <summary>
    /// Kept from SetInfo for SetItem, SetHero and the price shown in the click prompt.
    /// </summary>
    GatherRewardItemInfo _info;
    bool _isReceipted;

    public GameObject _obj_Item;
    public GameObject _obj_Hero;

    public UILabel _label_ItemName;
    public UISprite _sprite_ItemIcon;

    public UILabel _label_HeroGrade;
    public UILabel _label_HeroName;
    public UISprite _sprite_HeroIcon;

    public UISprite _sprite_GatherItemIcon;
    public UILabel _label_Price;

    public UISprite _sprite_Complete;


    public GameObject _fx_CurrentReward;
    
    public void SetInfo(GatherRewardItemInfo info, 
        bool isReceipted, 
        bool atlasType,
        string gatherItemSpriteName,
        bool isEnable)
    {
        _info = info;

        // Type 0 is an item and type 1 a hero; any other value leaves both panels as they were.
        switch(_info.rewatd_type)
        {
            case 0:
                SetItem();
                break;

            case 1:
                SetHero();
                break;
        }

        _isReceipted = isReceipted;

        _sprite_Complete.gameObject.SetActive(isReceipted);

        _sprite_GatherItemIcon.atlas = atlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
        _sprite_GatherItemIcon.spriteName = gatherItemSpriteName;

        _label_Price.text = info.price.ToString("#,##0");

        UIButton button = GetComponent<UIButton>();

        if(button != null)
        {
            // The button component is optional; without it, only the effect follows isEnable.
            button.isEnabled = isEnable;
        }

        _fx_CurrentReward.SetActive(isEnable);
    }

    void SetItem()
    {
        ItemTableData data = ItemTable.GetProperty(_info.table_id);

        // For example, a count of 3 shows the name followed by 3, while a count of 1 shows only
        // the name.
        if (_info.count > 1)
        {
            _label_ItemName.text = string.Format("{0} {1}", data.Name, _info.count);
        }
        else
        {
            _label_ItemName.text = data.Name;
        }

        _sprite_ItemIcon.atlas = data.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
        _sprite_ItemIcon.spriteName = data.IconID;

        _obj_Item.SetActive(true);
        _obj_Hero.SetActive(false);
    }

    void SetHero()
    {
        HeroTableData data = HeroTable.GetProperty(_info.table_id);

        _label_HeroGrade.text = data.Grade.ToString();
        _label_HeroName.text = data.Name;
        // Only the sprite name is set, so the hero icon keeps the atlas it was configured with.
        _sprite_HeroIcon.spriteName = data.IconID;

        _obj_Item.SetActive(false);
        _obj_Hero.SetActive(true);
    }

    public void OnGetRewardClick()
    {
        // A reward already received ignores the click. The prompt carries the price, the
        // EventCollectUI object, the method name Send_C2S_Event_Gather_GetReward and the localized
        // Buy text.
        if(!_isReceipted)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("EventGather_GetReward_Question"), _info.price),
                EventCollectUI.Instance.gameObject,
                "Send_C2S_Event_Gather_GetReward",
                InGameMessageTable.GetPropertyFromLanguage("Buy"));
        }
    }
}
