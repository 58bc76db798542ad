/*
 * Fills one reward slot: the item icon from ItemTable, using the Plus item atlas when AtlasType is
 * true, an "x{num}" count label, and, for fragment or hero-fragment items, an extra hero icon
 * looked up in HeroTable with the item's first OptionPoint as the hero id.
 */
using UnityEngine;

public class GuildRewardItem : MonoBehaviour {
	public UISprite itemSprite;
	public UISprite suipianSprite;
	public UILabel itemNum;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void Setup (int id, int num, UIScrollView panel = null)
	{
		// Binds drag events to the given scroll view so dragging this slot scrolls the list; with
		// no panel the existing binding is left unchanged.
		if(panel != null){
			this.GetComponent<UIDragScrollView>().scrollView = panel;
		}
		var itemData = ItemTable.GetProperty(id);
		if(itemData.ItemType == ItemTypeEnum.kFragment || itemData.ItemType == ItemTypeEnum.kHeroFragment){
			suipianSprite.gameObject.SetActive(true);
			var heroData = HeroTable.GetProperty(itemData.OptionPoint[0]);
			suipianSprite.atlas = LinkObjects.Instance.HeroAtlas;
			suipianSprite.spriteName = heroData.IconID;
		}else{
			suipianSprite.gameObject.SetActive(false);
		}
		itemSprite.atlas = itemData.AtlasType == true ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		itemSprite.spriteName = itemData.IconID;
		itemNum.gameObject.SetActive(true);
		itemNum.text = string.Format("x{0}", num);
		
	}
}
