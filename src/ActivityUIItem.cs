/*
 * Fills one reward icon cell for a hero or an item id looked up in HeroTable or ItemTable, and
 * shows name tooltips on press. SetItem stores the id and the hero flag, and OnPressItem and
 * OnPressVipItem use them to look the entry up again, so SetItem must run before either press
 * handler. OnPressItem uses the shared CommonUI tooltip at a screen point above the cell, while
 * the Vip handlers toggle this cell's own ToolTip object.
 */
using UnityEngine;

public class ActivityUIItem : MonoBehaviour {

    public UISprite Background, Foreground, StarSprite;
    public UIAtlas HeroAtlas, ItemAtlas;
    public UILabel CountLabel, StarLabel, ItemName;
    public UISprite heroEdge;

    int m_ItemID;
    bool b_IsHero;

    public Camera ToolTipCamera;
    public GameObject   ToolTip;
    public UILabel      ToolTipTitle, ToolTipText;
     
    public void SetItem(int id, string count, bool ishero)
    {
        b_IsHero = ishero;
        m_ItemID = id;
        // Heroes get the hero atlas and icon, their grade in StarLabel, a hidden count and an edge
        // sprite from their grade. An unknown hero id leaves the cell's visuals unchanged.
        if (ishero)
        {
            HeroTableData heroData = HeroTable.GetProperty(id);
            if (heroData != null)
            {
                Foreground.atlas = HeroAtlas;
                if (Background != null){
                    Background.gameObject.SetActive(false);
                }
                if (StarSprite != null){
                    StarSprite.gameObject.SetActive( true );
                }

                Foreground.spriteName = heroData.IconID;
                if (StarLabel != null){
                    StarLabel.gameObject.SetActive(true);
                    StarLabel.text = heroData.Grade.ToString();
                }
                if (CountLabel != null){
                    CountLabel.gameObject.SetActive(false);
                }
                if (ItemName != null)
                {
                    ItemName.text = heroData.Name;
                    ItemName.color = new Color32( 255, 223, 164, 255 );
                }
                heroEdge.spriteName = heroData.GetGradeSpriteName();
            }
        }
        else
        {
            // Items always show the count through the localized reward-count format, even when the
            // id is not in ItemTable; everything after this runs only for known items.
            ItemTableData itemData = ItemTable.GetProperty(id);
            CountLabel.gameObject.SetActive(true);
            CountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderMessage_RewardCount"), count);
            if (itemData != null)
            {
                // A hero fragment is drawn as the hero whose id is OptionPoint[0], using that
                // hero's icon, grade edge and colour.
                if (itemData.ItemType == ItemTypeEnum.kHeroFragment)
                {
                    Foreground.atlas = HeroAtlas;
                    if (Background != null)
                    {
                        Background.gameObject.SetActive(true);
                    }
                    HeroTableData fragmentHero = HeroTable.GetProperty(itemData.OptionPoint[0]);
                    Foreground.spriteName = fragmentHero.IconID;
                    heroEdge.spriteName =
                            HeroTable.GetProperty(itemData.OptionPoint[0]).GetGradeSpriteName();
                    // The name gets an NGUI colour prefix from the hero's Colour and a closing [-]
                    // tag, whatever the HeroType.
                    string name = itemData.Name;
                    if (fragmentHero.HeroType != 4 && fragmentHero.HeroType != 3)
                    {
                        name =
                            string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(fragmentHero.Colour), name);
                    }else
                    {
                        name =
                          string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(fragmentHero.Colour), name);
                    }
                    ItemName.color = new Color32( 255, 223, 164, 255 );
                    ItemName.text = name;
                    
                }
                else
                {
                    if (Background != null){
                        Background.gameObject.SetActive(false);    
                    }
                    // AtlasType picks between the two shared item atlases held by LinkObjects.
                    Foreground.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    Foreground.spriteName = itemData.IconID;
                    
                    if(heroEdge!=null)
                    {
                        heroEdge.spriteName = itemData.GetGradeSpriteName(false);
                    }
                    
                    if (ItemName != null)
                    {
                        string name = itemData.Name;
                        // ItemColour 1 keeps the plain name; any other colour wraps the name in
                        // the grade colour tag. The base label colour is the same either way.
                        if (itemData.ItemColour != 1)
                        {
                            name =
                                 string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(itemData.ItemColour), name);
                            ItemName.color = new Color32( 255, 223, 164, 255 );
                        }
                        else
                        {
                            ItemName.color = new Color32(255, 223, 164, 255);
                        }
                        ItemName.text = name;
                    }
                }
                // Accessory, armor, attribute and weapon items show a star and a grade and hide
                // the count set above; all other item types hide the star and the grade.
                if (StarSprite != null)
                {
                    if (itemData.ItemType == ItemTypeEnum.kAccessory ||
                        itemData.ItemType == ItemTypeEnum.kArmor ||
                        itemData.ItemType == ItemTypeEnum.kAttribute ||
                        itemData.ItemType == ItemTypeEnum.kWeapon)
                    {
                        StarSprite.gameObject.SetActive(true);
                        CountLabel.gameObject.SetActive(false);

                    }
                    else
                    {
                        StarSprite.gameObject.SetActive(false);
                    }
                }

                if (StarLabel != null)
                {
                    if (itemData.ItemType == ItemTypeEnum.kAccessory ||
                        itemData.ItemType == ItemTypeEnum.kArmor ||
                        itemData.ItemType == ItemTypeEnum.kAttribute ||
                        itemData.ItemType == ItemTypeEnum.kWeapon)
                    {
                        StarLabel.gameObject.SetActive(true);
                        StarLabel.text = itemData.Grade.ToString();
                    }
                    else
                    {
                        StarLabel.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    public void OnPressItem()
    {
        if (ToolTipCamera == null)
            NativeDebug.LogError("ToolTipCamera  is error");

        // The tooltip is anchored 0.45 world units above the cell and converted to screen space by
        // ToolTipCamera.
        Vector3 screenPos = ToolTipCamera.WorldToScreenPoint(transform.position + new Vector3(0, 0.45f, 0));

        // The entry is looked up again from the id saved by SetItem, and each kind passes a
        // different camera name to CommonUI.
        if (b_IsHero)
        {
            HeroTableData heroData = HeroTable.GetProperty(m_ItemID);
            CommonUI.Instance.ToolTip(heroData.Name, heroData.Tooltip, "UI Camera1", screenPos);
        }
        else
        {
            ItemTableData itemData = ItemTable.GetProperty(m_ItemID);
            CommonUI.Instance.ToolTip(itemData.Name, itemData.ToolTip, "UI Camera2", screenPos);
        }
    }

    /// <summary>
    /// Hides the shared tooltip only when it exists and is active.
    /// </summary>
    public void OnReleaseItem()
    {
        if (CommonUI.Instance != null && CommonUI.Instance.gameObject.activeSelf)
        {
            CommonUI.Instance.Hide();
        }
    }

    /// <summary>
    /// Uses this cell's own ToolTip rather than CommonUI, and does nothing when ToolTip is not
    /// assigned.
    /// </summary>
    public void OnPressVipItem(){

        if (ToolTip != null)
        {
            ToolTip.SetActive(true);
            if (b_IsHero)
            {
                HeroTableData heroData = HeroTable.GetProperty(m_ItemID);
                ToolTipTitle.text = heroData.Name;
                ToolTipText.text = heroData.Tooltip;
            }
            else
            {
                ItemTableData itemData = ItemTable.GetProperty(m_ItemID);
                ToolTipTitle.text = itemData.Name;
                ToolTipText.text = itemData.ToolTip;
            }
        }
    }

    public void OnReleaseVipItem(){
        
        if (ToolTip != null)
        {
            ToolTip.SetActive(false);
        } 
    }
}
