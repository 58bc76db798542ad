/*
 * Shows one item in the star-up toggle list, marking the last entry with selectSprite and earlier
 * ones with nextSprite, and removes its own entry by its stored list index when clicked.
 */
using UnityEngine;

public class HeroUIStateUpStarItemToggle : MonoBehaviour 
{
	[SerializeField] UISprite		icon			=null;
	
	[SerializeField] GameObject 	selectSprite	= null;
	[SerializeField] GameObject		nextSprite		= null;
	
	///  local variable
	
	public ItemTableData itemData					= null;
	
	private int			List_index					= 0;
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
	
	public void Setup(int id, bool isLast, int index)
	{
		itemData = ItemTable.GetProperty(id);

		List_index = index;
		
		selectSprite.SetActive( isLast );
		nextSprite.SetActive( !isLast );

        icon.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		icon.spriteName = itemData.IconID;
	}
	
	public void OnClickItem()
	{
		HeroUIStateUpStar.Instance.RemoveItemToggleList( List_index );
	}
}
