/*
 * Runs the ghost train shop panel: a header with the coin and star counts, and a grid with one
 * entry per shop table row. Show hides the shared top bar, refreshes everything, then activates
 * the panel. Hide restores the top bar and refreshes the ready screen before deactivating. Entries
 * are created from a prefab when first needed and reused on later refreshes.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostTrainShopUI : MonoBehaviour
{
    public UILabel StaticLabel_Title;
    public UILabel lbl_Coin;
    public UILabel lbl_Star;
    public GameObject itemPrefeb;
    public UIGrid itemRoot;
    public List<GhostTrainShopItem> shopItems = new List<GhostTrainShopItem>();

    /// <summary>
    /// Reads the stack count of the inventory entry with item table id 3025, or 0 when there is
    /// none. The setter only writes to an existing entry and never adds one.
    /// </summary>
    public int coinCount
    {
        get
        {
            ItemInfo item = ItemInven.Instance.ItemInvenData.item.Find(rhs => rhs.item_table_id == 3025);
            if (item == null)
            {
                return 0;
            }
            return item.stack_count;
        }
        set
        {
            ItemInfo item = ItemInven.Instance.ItemInvenData.item.Find(rhs => rhs.item_table_id == 3025);
            if (item != null)
            {
                item.stack_count = value;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        StaticLabel_Title.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_GhostShop");
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Show()
    {
        TopInfoUI.Instance.Hide();
        UpdateShopInfo();
        gameObject.SetActive(true);
    }

    public void UpdateShopInfo()
    {
        SetupTopInfo();
        SetupShopItems();
    }

    public void SetupTopInfo()
    {
        lbl_Coin.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Shop_Coin"), coinCount);
        lbl_Star.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Shop_Star"), GhostTrainUIManager.Instance.CurInfo.totalStars);
    }

    public void SetupShopItems()
    {
        // A null table row hides any existing entry at that index and creates nothing.
        for (int i = 0; i < Table<GhostTrainShopTableData>.DataList.Length; i++)
        {
            if (Table<GhostTrainShopTableData>.DataList[i] != null)
            {
                if (shopItems.Count <= i)
                {
                    GhostTrainShopItem item = NGUITools.AddChild(itemRoot.gameObject, itemPrefeb).GetComponent<GhostTrainShopItem>();
                    item.gameObject.name = "GhostTrainShopItem" + i;
                    item.Setup(Table<GhostTrainShopTableData>.DataList[i]);
                    shopItems.Add(item);
                }
                else
                {
                    shopItems[i].gameObject.SetActive(true);
                    shopItems[i].Setup(Table<GhostTrainShopTableData>.DataList[i]);
                }
            }
            else
            {
                if (shopItems.Count > i)
                {
                    shopItems[i].gameObject.SetActive(false);
                }
            }
        }
        // Lays the grid out at once, after all entries are shown or hidden.
        itemRoot.Reposition();
    }

    public void Hide()
    {
        TopInfoUI.Instance.Show();
        // The ready screen is refreshed here so that changes made while shopping show up after the
        // panel closes.
        GhostTrainUIManager.Instance.ghostTrainReady.UpdateInfos();
        gameObject.SetActive(false);
    }

    public void OnClickCloseBtn()
    {
        Hide();
    }
}
