/*
 * Fills the material purchase popup, with its title, five material lines, a tip and a button
 * caption, plus the price from a store row. The first instance created becomes the static
 * Instance. SetData writes each assigned label from a fixed language key. The tip and button keys
 * are the same ones the hero-material popup uses.
 */
using UnityEngine;

public class ShopmaterialSelectUI : MonoBehaviour
{

    public static ShopmaterialSelectUI Instance;

    public UILabel _labelPrice;

    public UILabel title;
    public UILabel mat1;
    public UILabel mat2;
    public UILabel mat3;
	public UILabel mat4;
	public UILabel mat5;
	public UILabel tip;
	public UILabel button;

    void Awake()
    {
        // A second copy destroys its own GameObject and leaves the existing Instance in place.
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;

    }

    public void SetData(StoreTableData data)
    {
        // Each label is optional. A null field is skipped, so a prefab can leave out any of them.
        if (_labelPrice != null)
        {
            _labelPrice.text = data.priceItemCount.ToString();
        }
        if (title != null)
        {
            title.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat_Title2");
        }
        if (mat1 != null)
        {
            mat1.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat1");
        }
        if (mat2 != null)
        {
            mat2.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat2");
        }
        if (mat3 != null)
        {
            mat3.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat3");
        }
		if (mat4 != null)
		{
			mat4.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat4");
		}
		if (mat5 != null)
		{
			mat5.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat5");
		}
		if (tip != null)
		{
			tip.text = InGameMessageTable.GetPropertyFromLanguage("Get_Mat_Tip");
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
