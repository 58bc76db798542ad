/*
 * Fills one shop entry's labels from a StoreTableData row and makes it visible; Show calls SetData
 * before activating the object, so the entry is already filled when it appears.
 */
using UnityEngine;

public class ShopUICube : MonoBehaviour 
{
    public UILabel _label_Price;
    public UILabel _label_Title;
    public UILabel _label_Name;
    public UILabel _label_Descrip;
    public UILabel _label_btn;    
    
    public ShopUICube ()
    {
    } 
    
    public void Show (StoreTableData data)
    {
        SetData (data);
        gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Unassigned labels are skipped, but data is not checked. Price, title and name come from the
    /// row, while the description and button always show the same two localized texts, whatever the
    /// row holds.
    /// </summary>
    public void SetData (StoreTableData data)
    {
        if (_label_Price != null)
        {
            _label_Price.text = data.priceItemCount.ToString () ;     
        }
        
        if (_label_Title != null)
        {
            _label_Title.text = data.Name.ToString () ;     
        }
        
        if (_label_Name != null)
        {                
            _label_Name.text = data.ToolTip ;
        }
        
        if (_label_Descrip != null)
        {                
            _label_Descrip.text = InGameMessageTable.GetPropertyFromLanguage("Store_MuppetDraw_Tip2");            
        }
        
        if (_label_btn != null)
        {   
            _label_btn.text =  InGameMessageTable.GetPropertyFromLanguage("Text_Tab1_ShopUI_Draw");            
        }
    }
    
} // End Class
