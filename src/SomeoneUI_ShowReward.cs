/*
 * Draws reward rows for invitation rewards. RewardSlot renders one reward entry from the
 * FriendInvitation table. It reuses or creates RewardItem children under its grid, one per
 * positive item id and then one per positive hero id, and hides the surplus children. RewardItem
 * shows a single hero or item icon and remembers its id and kind, so pressing it can look the
 * entry up again for a tooltip. Claiming goes through ZM_GATUI. When the server confirms, that
 * class calls RewardSlot.Init, which marks the row claimed and redraws it.
 */
using UnityEngine;

public class RewardItem : MonoBehaviour {

    public UISprite Background;
    public UISprite Foreground;
    public UISprite StarSprite;
    public UIAtlas HeroAtlas;
    public UIAtlas ItemAtlas;
    public UILabel CountLabel;
    public UILabel StarLabel;
    public UILabel ItemName;

    public Camera ToolTipCamera;
    /// <summary>
    /// Id of the last entry shown, either a hero id or an item id depending on b_IsHero.
    /// OnPressItem uses both to find the tooltip text.
    /// </summary>
    private int m_ItemID;
    private bool b_IsHero;

	// Use this for initialization
	void Start () {
        // Looks up the camera that renders layer 8. OnPressItem projects through it, so it must be
        // found before the first press.
        ToolTipCamera = NGUITools.FindCameraForLayer(8);
	}

    public void Show(HeroTableData herodata)
    {
        // The flag is set before the null check, so a null hero still marks this item as a hero
        // while keeping the previous id.
        b_IsHero = true;
        if (herodata != null)
        {
            m_ItemID = herodata.ID;
            Foreground.atlas = HeroAtlas;
            if (Background != null)
            {
                // Heroes show the star sprite and grade but no background or count.
                Background.gameObject.SetActive(false);
            }

            if (StarSprite != null)
            {
                StarSprite.gameObject.SetActive(true);
            }

            Foreground.spriteName = herodata.IconID;

            if (StarLabel != null)
            {
                StarLabel.gameObject.SetActive(true);
                StarLabel.text = herodata.Grade.ToString();
            }

            if (CountLabel != null)
            {
                CountLabel.gameObject.SetActive(false);
            }
            if (ItemName != null)
            {
                ItemName.text = herodata.Name;
            }
        }
    }

    public void Show(ItemTableData itemdata, int count)
    {
        b_IsHero = false;
        if (itemdata != null)
        {
            m_ItemID = itemdata.ID;

            // A hero fragment shows the icon of the hero whose id is in OptionPoint[0], on the
            // hero atlas, with the background visible. All other items use their own icon from one
            // of the two shared item atlases.
            if (itemdata.ItemType == ItemTypeEnum.kHeroFragment)
            {
                Foreground.atlas = HeroAtlas;
                if (Background != null)
                {
                    Background.gameObject.SetActive(true);
                }

                Foreground.spriteName = HeroTable.GetProperty(itemdata.OptionPoint[0]).IconID;
            }
            else
            {
                if (Background != null)
                {
                    Background.gameObject.SetActive(false);
                }
                // AtlasType true selects the "plus" item atlas, and false selects the regular one.
                Foreground.atlas = itemdata.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;

                Foreground.spriteName = itemdata.IconID;
            }

            if (StarSprite != null)
            {
                // Only accessories, armour, attributes and weapons show a star and grade. Every
                // other item type hides both.
                if (itemdata.ItemType == ItemTypeEnum.kAccessory
                    || itemdata.ItemType == ItemTypeEnum.kArmor
                    || itemdata.ItemType == ItemTypeEnum.kAttribute
                    || itemdata.ItemType == ItemTypeEnum.kWeapon)
                {
                    StarSprite.gameObject.SetActive(true);
                }
                else if (StarSprite != null)
                {
                    StarSprite.gameObject.SetActive(false);
                }
            }

            if (StarLabel != null)
            {
                if (itemdata.ItemType == ItemTypeEnum.kAccessory
                    || itemdata.ItemType == ItemTypeEnum.kArmor
                    || itemdata.ItemType == ItemTypeEnum.kAttribute
                    || itemdata.ItemType == ItemTypeEnum.kWeapon)
                {
                    StarLabel.gameObject.SetActive(true);
                    StarLabel.text = itemdata.Grade.ToString();
                }
                else if (StarLabel != null)
                {
                    StarLabel.gameObject.SetActive(false);
                }
            }
        }

        // The count is shown even when itemdata is null, so this label must be assigned. The
        // localized text is used as a format string, with count in place of {0}.
        CountLabel.gameObject.SetActive(true);
        CountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderMessage_RewardCount"), count);

        if (ItemName != null && itemdata != null)
        {
            ItemName.text = itemdata.Name;
        }
    }

    public void OnPressItem()
    {
        // A tooltip opens only while the common UI is hidden, so a press made while one is already
        // showing does nothing.
        if (CommonUI.Instance != null && !CommonUI.Instance.gameObject.activeSelf)
        {
            NativeDebug.LogError("mouse button down");

            if (ToolTipCamera == null)
            {
                NativeDebug.LogError("ToolTipCamera  is error");
            }

            // Anchors the tooltip 0.45 world units above the item and converts that point to
            // screen coordinates with the layer 8 camera.
            Vector3 TooltipPosition = ToolTipCamera.WorldToScreenPoint(transform.position + new Vector3(0, 0.45f, 0));


            // Looks the entry up again from the stored id. The camera name passed along differs
            // for heroes and items.
            if (b_IsHero)
            {
                HeroTableData Herodata = HeroTable.GetProperty(m_ItemID);
                CommonUI.Instance.ToolTip(Herodata.Name, Herodata.Tooltip, "UI Camera1", TooltipPosition);
            }
            else
            {
                ItemTableData itemdata = ItemTable.GetProperty(m_ItemID);
                CommonUI.Instance.ToolTip(itemdata.Name, itemdata.ToolTip, "UI Camera2", TooltipPosition);
            }


        }
    }

    public void OnReleaseItem()
    {
        // Closes whatever tooltip OnPressItem opened, and only if one is showing.
        if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
        {
            CommonUI.Instance.Hide();
        }
    }

}

public class RewardSlot : MonoBehaviour
{

    public GameObject MaskBox;
    public UILabel Notice;
    public UILabel GetText;
    public UIGrid ItemGrid;
    public GameObject ItemPrefab;  

    /// <summary>
    /// Last reward drawn. Init and On_GetReward act on it, so Show must have succeeded at least
    /// once before either is called.
    /// </summary>
    private Reward reward;   
    public void Show(Reward reward)
    {
        // A null reward, or an activity id missing from the table, leaves the row unchanged.
        if (reward == null) return;

        FriendInvitationTableData rebate = FriendInvitationTable.GetFriendInvitation(reward.activityID);
        if (rebate == null) return;

        if (reward.state == 1)
        {
            // The object name becomes a sort key: claimable rows get 0 plus the condition value,
            // unreached rows 10000 plus it, claimed rows 20000 plus it. For example, condition 5
            // gives "00005", "10005" or "20005", so a name-sorted grid lists claimable rows first,
            // provided condition values stay below 10000.
            gameObject.name = (0 + rebate.ConditionValue).ToString("D5");
        }
        else if (reward.state == 0)
        {
            // Values from 10000 upward already have five digits, so no padding format is needed
            // here.
            gameObject.name = (10000 + rebate.ConditionValue).ToString();
        }
        else
        {
            gameObject.name = (20000 + rebate.ConditionValue).ToString();
        }

        this.reward = reward;

        Notice.text = rebate.Description;

        SetGetText(reward.state);

        // items and itemNums are read by the same index, so itemNums must be at least as long as
        // items.
        int[] items = rebate.Items;
        int[] itemNums = rebate.ItemNums;
        int[] heros = rebate.Heros;

        // Number of children that will be visible. It counts only positive ids, which matches the
        // number of times j advances below.
        int count = GetCount(heros) + GetCount(items);

        Transform item;
        // j is the next child index to fill. Items fill the first children and heroes continue
        // after them, so items always come first.
        int j = 0;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] <= 0) continue;

            // Reuses an existing child when one exists and instantiates a prefab only when the
            // grid runs short. New children are reset to the parent's origin with unit scale.
            if (j >= ItemGrid.transform.childCount)
            {
                item = (Instantiate(ItemPrefab) as GameObject).transform;
                item.parent = ItemGrid.transform;
                item.localPosition = Vector3.zero;
                item.localRotation = Quaternion.identity;
                item.localScale = Vector3.one;
            }
            else
            {
                item = ItemGrid.transform.GetChild(j);
                item.gameObject.SetActive(true);
            }
            RewardItem rewarditem = item.GetComponent<RewardItem>();
            ItemTableData itemdata = ItemTable.GetProperty(items[i]);
            rewarditem.Show(itemdata, itemNums[i]);
            j++;
        }

        for (int i = 0; i < heros.Length; i++)
        {
            if (heros[i] <= 0) continue;

            if (j >= ItemGrid.transform.childCount)
            {
                item = (Instantiate(ItemPrefab) as GameObject).transform;
                item.parent = ItemGrid.transform;
                item.localPosition = Vector3.zero;
                item.localRotation = Quaternion.identity;
                item.localScale = Vector3.one;
            }
            else
            {
                item = ItemGrid.transform.GetChild(j);
                item.gameObject.SetActive(true);
            }
            RewardItem rewarditem = item.GetComponent<RewardItem>();
            HeroTableData herodata = HeroTable.GetProperty(heros[i]);
            rewarditem.Show(herodata);
            j++;
        }

        // Hides every leftover child from a reward that had more entries. For example, 2 items and
        // 1 hero leave children 3 and up inactive.
        for (int i = count; i < ItemGrid.transform.childCount; i++)
        {
            item = ItemGrid.transform.GetChild(i);
            item.gameObject.SetActive(false);
        }

        // Asks the grid to lay out its visible children again on its next update.
        ItemGrid.repositionNow = true;
    }

    private int GetCount(int[] items)
    {
        int count = 0;
        foreach (int item in items)
        {
            if (item > 0)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Called after the server confirms a claim. It marks the reward claimed (state 2), updates the
    /// matching entries in ZM_GATUI's cached array, and redraws the row, which renames it into the
    /// 20000 sort band.
    /// </summary>
    public void Init()
    {
        reward.state = 2;
        ZM_GATUI.Instance.RestAward(reward.activityID, reward.state);
        Show(reward);
    }    
    /// <summary>
    /// State 0 means not yet reached and 2 means already claimed; both are covered by the mask.
    /// State 1 uncovers the row as claimable. Any other value leaves the mask and text unchanged.
    /// </summary>
    private void SetGetText(int state)
    {
        switch (state)
        {
            case 0:
                MaskBox.SetActive(true);
                GetText.text = InGameMessageTable.GetPropertyFromLanguage("Activity_NotReceiving");
                break;
            case 1:
                MaskBox.SetActive(false);
                GetText.text = InGameMessageTable.GetPropertyFromLanguage("MailUI_Fetch_Text");
                break;
            case 2:
                MaskBox.SetActive(true);
                GetText.text = InGameMessageTable.GetPropertyFromLanguage("Activity_HaveReceived");
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// States 0 and 2 only show a message. Any other state sends a claim request, and ZM_GATUI
    /// keeps this slot so the reply can update it.
    /// </summary>
    public void On_GetReward()
    {
        if (reward.state == 0)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Activity_NotReceiving"));
        }
        else if (reward.state == 2)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Activity_HaveReceived"));
        }
        else
        {
            ZM_GATUI.Instance.GetReward(this, reward.activityID);
        }
    }
}
