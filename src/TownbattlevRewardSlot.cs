/*
 * Fills one reward row with item icon and count pairs, up to the number of _itemIcon entries. A
 * pair is hidden when its item is null or lies past the end of the array. The title is set only
 * when a non-empty one is given.
 */
using UnityEngine;

public class TownbattlevRewardSlot:MonoBehaviour
{
	// For `Intro` usage replace.
	public UILabel _titleLbl;
	public UISprite[] _itemIcon;
	public UILabel[] _countLbl;

	// Use this for initialization
	void Start ()
	{
	}
	
	public void RefreshView(ItemTableData[] item,int[] count,string title="")
	{
		for(int i=0;i<_itemIcon.Length;i++)
		{
			if(item.Length<=i)break;
			_itemIcon[i].gameObject.SetActive(item[i]!=null);
			_countLbl[i].gameObject.SetActive(item[i]!=null);
			if(item[i]==null)continue;
			_itemIcon[i].atlas=item[i].AtlasType?LinkObjects.Instance.ItemAtlasPlus:LinkObjects.Instance.ItemAtlas;
			_itemIcon[i].spriteName=item[i].IconID;
			// Name and count are joined with no separator, e.g. "Gold" and 500 give "Gold500";
			// count needs at least as many entries as the items shown.
			_countLbl[i].text=item[i].Name+count[i];
			// For `Intro` usage setting `_itemIcon` piece, `Fragment` type and `HeroFragment` type additional.
			if (item[i].ItemType == ItemTypeEnum.kFragment || item[i].ItemType == ItemTypeEnum.kHeroFragment)
			{
				// Fragment items show a hero icon, found by the first OptionPoint, on the child
				// "icon" sprite; other items clear that sprite.
				var result_HeroInfo = HeroTable.GetProperty(item[i].OptionPoint[0]);
				_itemIcon[i].transform.Find("icon").GetComponent<UISprite>().spriteName = result_HeroInfo.IconID;
			} else {
				_itemIcon[i].transform.Find("icon").GetComponent<UISprite>().spriteName = "";
			}
		}
		for(int i=item.Length;i<_itemIcon.Length;i++)
		{
			_itemIcon[i].gameObject.SetActive(false);
			_countLbl[i].gameObject.SetActive(false);
		}
		if(!string.IsNullOrEmpty(title))
			_titleLbl.text=title;
	}
}
