/*
 * Builds the reward icon rows for one ghost train layer. GhostTrainRewardList looks up the layer's
 * table row and shows a cleared marker when the layer is at or below the player's top layer. It
 * then fills two NGUI tables, one for first-time rewards and one for clearance rewards. Each row
 * is a GhostTrainRewardItem created from a shared prefab when first needed, then reused and shown
 * or hidden on later calls. Each item takes its icon, frame and count from the item table, and
 * shows a name and description tooltip while pressed.
 */
using System.Collections.Generic;
using UnityEngine;


public class GhostTrainRewardItem : MonoBehaviour
{
    public UISprite itemIcon;
    public UISprite itemEdge;
    public UISprite suipian;
    public UILabel lbl_num;
    public GameObject ToolTip;
    public UILabel ToolTipTitle;
    public UILabel ToolTipText;
    /// <summary>
    /// Stays 0 until Setup runs; OnPressItem looks the item up again by this id.
    /// </summary>
    int item_id;

    void Start()
    {

    }

    void Update()
    {

    }

    public void Setup(int itemId, int num)
    {
        item_id = itemId;

        ItemTableData curItemTableData = ItemTable.GetProperty(itemId);

        // For fragment items, the suipian overlay and frame come from a hero, whose id is the
        // first OptionPoint entry of the item row.
        if (curItemTableData.ItemType == ItemTypeEnum.kFragment ||
            curItemTableData.ItemType == ItemTypeEnum.kHeroFragment)
        {
            HeroTableData heroData = HeroTable.GetProperty(curItemTableData.OptionPoint[0]);
            suipian.spriteName = heroData.IconID;
            itemEdge.spriteName = heroData.GetGradeSpriteName();
        }
        else
        {
            // Clearing the overlay matters because a reused item may have shown a fragment before.
            suipian.spriteName = string.Empty;
            itemEdge.spriteName = curItemTableData.GetGradeSpriteName(false);
        }
        // AtlasType true selects ItemAtlasPlus, false selects ItemAtlas.
        itemIcon.atlas = curItemTableData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
        itemIcon.spriteName = curItemTableData.IconID;
        // For example, num 5 shows "x5".
        lbl_num.text = string.Format("x{0}", num);
    }

    public void OnPressItem()
    {
        // The title and text labels are only written when a tooltip object is assigned.
        if (ToolTip != null)
        {
            ToolTip.SetActive(true);

            ItemTableData curItemTableData = ItemTable.GetProperty(item_id);
            ToolTipTitle.text = curItemTableData.Name;
            ToolTipText.text = curItemTableData.ToolTip;
        }
    }

    public void OnReleaseItem()
    {
        if (ToolTip != null)
        {
            ToolTip.SetActive(false);
        }
    }
}


public class GhostTrainRewardList : MonoBehaviour
{
    public UILabel staticLabel_FirstReward;
    public UILabel staticLabel_ClearReward;
    public UITable FirstRewardRoot;
    public UITable ClearRewardRoot;
    public GameObject hasClearObj;
    public GameObject itemPrefeb;
    public List<GhostTrainRewardItem> firstItems = new List<GhostTrainRewardItem>();
    public List<GhostTrainRewardItem> clearItems = new List<GhostTrainRewardItem>();

    // Use this for initialization
    void Start()
    {
        staticLabel_FirstReward.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_FirstReward");
        staticLabel_ClearReward.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_ClearanceReward");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Setup(int LayerNum)
    {
        HeroPagodaTableData heroPagodaTableData = Table<HeroPagodaTableData>.GetProperty(LayerNum);
        // For example, with topLayer 7, layers 1 to 7 show the cleared marker and layer 8 does
        // not.
        hasClearObj.SetActive(LayerNum <= GhostTrainUIManager.Instance.CurInfo.topLayer);
        SetupFirstReward(heroPagodaTableData);
        SetupClearReward(heroPagodaTableData);
    }

    public void SetupFirstReward(HeroPagodaTableData data)
    {
        // An id of 0 marks an empty slot: it hides an existing item at that index and never
        // creates one. FirstRewardNums is read at the same index, so it needs at least as many
        // entries as FirstRewardItems.
        for (int i = 0; i < data.FirstRewardItems.Length; i++)
        {
            if (data.FirstRewardItems[i] != 0)
            {
                if (firstItems.Count <= i)
                {
                    // New rows are parented under the table root and named with the slot index.
                    GhostTrainRewardItem item = NGUITools.AddChild(FirstRewardRoot.gameObject, itemPrefeb).GetComponent<GhostTrainRewardItem>();
                    item.gameObject.name = "GhostTrainFirstRewardItem" + i;
                    item.Setup(data.FirstRewardItems[i], data.FirstRewardNums[i]);
                    firstItems.Add(item);
                }
                else
                {
                    firstItems[i].gameObject.SetActive(true);
                    firstItems[i].Setup(data.FirstRewardItems[i], data.FirstRewardNums[i]);
                }
            }
            else
            {
                if (firstItems.Count > i)
                {
                    firstItems[i].gameObject.SetActive(false);
                }
            }
        }
        // Asks the UITable to lay its children out again on its next update, so the layout follows
        // the items just shown or hidden.
        FirstRewardRoot.repositionNow = true;
    }

    /// <summary>
    /// Follows the same create, reuse or hide pattern as SetupFirstReward, using the clearance
    /// arrays.
    /// </summary>
    public void SetupClearReward(HeroPagodaTableData data)
    {
        for (int i = 0; i < data.ClearRewardItems.Length; i++)
        {
            if (data.ClearRewardItems[i] != 0)
            {
                if (clearItems.Count <= i)
                {
                    GhostTrainRewardItem item = NGUITools.AddChild(ClearRewardRoot.gameObject, itemPrefeb).GetComponent<GhostTrainRewardItem>();
                    item.gameObject.name = "GhostTrainClearRewardItem" + i;
                    item.Setup(data.ClearRewardItems[i], data.ClearRewardNums[i]);
                    clearItems.Add(item);
                }
                else
                {
                    clearItems[i].gameObject.SetActive(true);
                    clearItems[i].Setup(data.ClearRewardItems[i], data.ClearRewardNums[i]);
                }
            }
            else
            {
                if (clearItems.Count > i)
                {
                    clearItems[i].gameObject.SetActive(false);
                }
            }
        }
        ClearRewardRoot.repositionNow = true;
    }
}
