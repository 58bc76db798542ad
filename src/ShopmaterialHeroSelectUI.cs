/*
 * Fills the hero-material purchase popup with its price and localized texts. The first instance
 * created becomes the static Instance. SetData writes the price from the store row and looks up
 * each text by its language key. Any label that is not assigned is skipped.
 */
using UnityEngine;

public class ShopmaterialHeroSelectUI : MonoBehaviour
{

    public static ShopmaterialHeroSelectUI Instance;

    public UILabel _labelPrice;

    public UILabel title;
    public UILabel tip1;
    public UILabel tip2;
    public UILabel tip3;
    public UILabel button;

    void Awake()
    {
        // Only the first copy is kept; any later copy destroys its own GameObject before it can
        // replace Instance.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

    }

    public void SetData(StoreTableData data)
    {
        if (_labelPrice != null)
        {
            // Only the price comes from the store row; every other text is a fixed language key.
            _labelPrice.text = data.priceItemCount.ToString();
        }
        if (title != null)
        {
            title.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat_Title1");
        }
        if (tip1 != null)
        {
            tip1.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat_Hero_Tip1");
        }
        if (tip2 != null)
        {
            tip2.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat_Hero_Tip2");
        }
        if (tip3 != null)
        {
            tip3.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat_Tip");
        }
        if (button != null)
        {
            button.text = InGameMessageTable.GetPropertyFromLanguage("Text_Tab1_ShopUI_Draw");
        }
        else
        {
            Debug.Log("err");
        }

    }
}
