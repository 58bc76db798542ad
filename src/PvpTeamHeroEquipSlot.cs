/*
 * Shows one equipment icon and its enchant-grade sprite. A null icon name hides the icon, the bool
 * selects the plus item atlas over the regular one, and a null item falls back to the default
 * enchant sprite.
 */
using UnityEngine;

public class PvpTeamHeroEquipSlot : MonoBehaviour {

	public UISprite _equipIconSprite;
	public UISprite _spriteEnchantGrade;

	public void SetEquipSlot(bool atlasType, string equipIconName)
	{
		if (equipIconName != null)
		{
			_equipIconSprite.gameObject.SetActive(true);
			_equipIconSprite.atlas = atlasType == true ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
			_equipIconSprite.spriteName = equipIconName;
		}
		else
		{
			_equipIconSprite.gameObject.SetActive(false);
		}
	}

	public void SetEnchantSpriteByEnchant(ItemInfo itemInfo)
	{
		if (itemInfo == null)
		{
			_spriteEnchantGrade.spriteName = ItemInfo.DefaultEnchantGradeSpriteName();
		}
		else 
		{
			_spriteEnchantGrade.spriteName = itemInfo.GetEnchantGradeSpriteName();
		}
	}
}
