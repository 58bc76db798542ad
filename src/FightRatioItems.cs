/*
 * Shows a short animated list of reward lines, one label per item, as "name and count" text taken
 * from a localized format. Either overload clears every label, fills one label per entry with a
 * non-zero count, then restarts the display animation. The first overload takes item names; the
 * second looks the names up from item ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightRatioItems : MonoBehaviour
{
    public static FightRatioItems Instance;
    public UILabel[] items_FightRatioLabel;
    public List<string> strWordsList = new List<string>();

    /// <summary>
    /// Set to 6 in Start. Before Start runs it is 0, so any non-empty list passes the length check
    /// and pushes the message.
    /// </summary>
    private int maxLabelCounts;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        maxLabelCounts = 6;
    }

    void Update()
    {

    }

    private void ReviewItemDes()
    {
        for (int i = 0; i < items_FightRatioLabel.Length; i++)
        {
            // Clearing first keeps text from a longer earlier list off the shorter new one.
            items_FightRatioLabel[i].text = string.Empty;
        }
    }

    /// <summary>
    /// The message box does not stop the method, so the labels are still filled; entries beyond
    /// items_FightRatioLabel are skipped, and each filled index must also exist in itemCountsAni.
    /// </summary>
    public void StartPlayItemsDes(List<string> itemNamesAni, List<int> itemCountsAni)
    {
        NativeDebug.LogError("itemNamesAni:" + itemNamesAni.Count);
        NativeDebug.LogError("itemCountsAni:" + itemCountsAni.Count);
        if ((itemNamesAni.Count > maxLabelCounts) || (itemCountsAni.Count > maxLabelCounts))
        {
            MessageBoxUI.Instance.PushMessageBox("items length is too long");
        }
        ReviewItemDes();
        for (int i = 0; i < itemNamesAni.Count && i < items_FightRatioLabel.Length; i++)
        {
            if (itemCountsAni[i] != 0)
            {
                items_FightRatioLabel[i].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightRatioGetReward"), itemNamesAni[i], itemCountsAni[i]);
            }
        }
        // Stopping before Play restarts the animation from the start when a new list arrives
        // mid-play.
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play("ItemDisplayAni");
    }

    public void StartPlayItemsDes(int[] itemIdAni, int[] itemCountsAni)
    {
        NativeDebug.LogError("itemNamesAni:" + itemIdAni.Length);
        NativeDebug.LogError("itemCountsAni:" + itemCountsAni.Length);
        if ((itemIdAni.Length > maxLabelCounts) || (itemCountsAni.Length > maxLabelCounts))
        {
            MessageBoxUI.Instance.PushMessageBox("items length is too long");
        }
        ReviewItemDes();
        for (int i = 0; i < itemIdAni.Length && i < items_FightRatioLabel.Length; i++)
        {
            // A zero count leaves that label empty, but the later entries still keep their own
            // indexes.
            if (itemCountsAni[i] != 0)
            {
                items_FightRatioLabel[i].text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightRatioGetReward"),
                    ItemTable.GetProperty(itemIdAni[i]).name, itemCountsAni[i]);
            }
        }
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play("ItemDisplayAni");
    }

    private void PlayAni()
    {

    }
}
