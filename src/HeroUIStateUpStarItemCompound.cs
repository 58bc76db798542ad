/*
 * Shows one required item of a star-up compound as an icon and, unless it is the principal item,
 * an owned-versus-needed count that sets isEnough; clicking a non-principal item adds it to the
 * star-up toggle list.
 */
using UnityEngine;

public class HeroUIStateUpStarItemCompound : MonoBehaviour 
{
	[SerializeField] UISprite		icon			=null;
	[SerializeField] UILabel		numLabel		=null;
	
	///  local variable
	int			itemId			= 0;
	bool		isPrincipal		= false;
	public bool isEnough		= false;
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
	
	public void Setup(int id, int needNum, bool bPrincipal)
	{
		itemId = id;
		isPrincipal = bPrincipal;
		
		numLabel.gameObject.SetActive( !isPrincipal );
		
		int nItemCount = ItemInven.Instance.GetItemCountByTableID(id);
		ItemTableData itemData = ItemTable.GetProperty(id);
		
		string txt = string.Empty;
		if( bPrincipal == false )
		{
			txt = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUp_Num"), nItemCount, needNum);
			string nResultText = "HeroUpFail";
			
			// With 3 owned and 5 needed, isEnough is false and the HeroUpFail text wraps the
			// count; for a principal item isEnough keeps its earlier value.
			isEnough = (nItemCount >= needNum);
			if( isEnough == true )
			{
				nResultText = "HeroUpSuccess";				
			}	
			
			numLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage( nResultText ), txt);
		}

        icon.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		icon.spriteName = itemData.IconID;
	}
	
	public void OnClickItem()
	{
		if( isPrincipal == true ) 	return;
		
		HeroUIStateUpStar.Instance.AddItemToggleList( itemId );
	}
}
