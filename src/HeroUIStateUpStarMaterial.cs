/*
 * Shows one star-up material, either an item or heroes of the active hero's category, with an add
 * icon and a grey tint while the requirement is unmet. SetupItem and SetupHero fill the slot and
 * set isHero, which decides how isEnough is computed and what a click does.
 */
using UnityEngine;

public class HeroUIStateUpStarMaterial : MonoBehaviour 
{
	[SerializeField] UISprite		icon					= null;
	[SerializeField] UILabel		labelLv					= null;
	[SerializeField] GameObject		addIcon					= null;
	
	[SerializeField] UISprite		heroEdge				= null;
	[SerializeField] UILabel		labelHeroNum			= null;
	
	///  local variable
	int			itemId				= 0;
	int			itemNeedCount		= 0;
	
	public int 	needLevel			= 0;
	bool		isHero				= false;
	
	///  get/set
	
	public int _itemId { get { return itemId; } }
	public int _itemNeedCount { get { return itemNeedCount; } }
	
	/// <summary>
	/// Item materials need the inventory count to reach the need count, and hero materials need
	/// the same-category hero count to reach the need count.
	/// </summary>
	public bool isEnough
	{
		get
		{
			if( isHero == false )
			{
				int nItemCount = ItemInven.Instance.GetItemCountByTableID(itemId);
				return ( nItemCount >= itemNeedCount );
			}
			
			int activeHeroTid = HeroInven.Instance.ActiveHero.hero_table_id;
			int nCategoryID = HeroTable.GetProperty( activeHeroTid ).Category;
			
			int nHeorCount = 0;
			for( int i = 0; i < HeroInven.Instance.HeroInvenData.hero.Count; i++ )
			{
				// The active hero is skipped by uid so it never counts as material for itself.
				if( HeroInven.Instance.HeroInvenData.hero[i].uid == HeroInven.Instance.ActiveHero.uid )
					continue;
				
				if( HeroTable.GetProperty(HeroInven.Instance.HeroInvenData.hero[i].hero_table_id).Category == nCategoryID )
				{
					nHeorCount++;
				}
			}
			
			// With a need of 2 at least 2 other heroes of the category are required.
			return ( nHeorCount >= itemNeedCount );
		}
	}
	
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
	
	public void SetupItem( int id, int itemNum )
	{
		isHero = false;
		
		itemId = id;
		itemNeedCount = itemNum;

		ItemTableData itemData = ItemTable.GetProperty(id);
		needLevel = itemData.UseLevel;
		
		labelLv.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUpstar_Material_Need_Level"), needLevel );
		// The level label shows the needed level only while the hero is below it; once the level
		// is met, the label is turned on again further down and reused for the owned/needed count.
		labelLv.gameObject.SetActive( (HeroInven.Instance.ActiveHero.level < needLevel) );

        icon.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		icon.spriteName = itemData.IconID;
		
		int nItemCount = ItemInven.Instance.GetItemCountByTableID(id);
		// The add icon stays on while the level is too low or, once it is met, while fewer items
		// are owned than needed; for example 2 owned of 3 keeps it on.
		if( HeroInven.Instance.ActiveHero.level < needLevel )
		{
			addIcon.SetActive( true );
		}
		else
		{
			if( nItemCount >= itemNeedCount )
			{
				addIcon.SetActive( false );
		    }
		    else
		    {
			    addIcon.SetActive( true );
		    }
		}
		
		if( HeroInven.Instance.ActiveHero.level >= needLevel )
		{
			labelLv.gameObject.SetActive( true );
			labelLv.text = string.Format("{0}/{1}", nItemCount, itemNeedCount);
		}
		
		// Full color when the add icon is off, grey at about half intensity when it is on.
		if( addIcon.activeInHierarchy == false )
			icon.color = new Color32( 255, 255, 255, 255 );
		else
			icon.color = new Color32( 128, 128, 128, 255 );
	}
	
	public void SetupHero( int id, int heroNum )
	{
		isHero = true;
		
		itemId = id;
		itemNeedCount = heroNum;
		
		HeroTableData heroData = HeroTable.GetProperty(id);
		
		icon.atlas = LinkObjects.Instance.HeroAtlas;
		icon.spriteName = heroData.IconID;
		heroEdge.spriteName = heroData.GetGradeSpriteName();
		
		// The hero count comes from the heroes selected on the star-up screen, not from the
		// inventory count that isEnough uses.
		labelHeroNum.text = string.Format("{0}/{1}", HeroUIStateUpStar.Instance.heroSelectedCount, heroNum);
		addIcon.SetActive( HeroUIStateUpStar.Instance.heroSelectedCount < heroNum );

		if( addIcon.activeInHierarchy == false )
			icon.color = new Color32( 255, 255, 255, 255 );
		else
			icon.color = new Color32( 128, 128, 128, 255 );
	}
	
	public void OnClickMaterial()
	{
		// A hero material clears the current selection and calls SwitchStage(2, 0) with
		// isFromMaterialClick set; an item material replaces the toggle list with just this item.
		if( isHero == true )
		{
			HeroUIStateUpStar.Instance.isFromMaterialClick = true;
			HeroUIStateUpStar.Instance.ClearSelectList();
			HeroUIStateUpStar.Instance.SwitchStage( 2, 0 );
		}
		else
		{
			HeroUIStateUpStar.Instance.ClearItemToggleList();
			HeroUIStateUpStar.Instance.AddItemToggleList( itemId );
		}
	}
}
