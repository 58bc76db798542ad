using UnityEngine;

/// <summary>
/// One turned-over card of the mystery shop draw: a hero fragment shows its hero's portrait and the
/// fragment's name, any other item its own icon; both show the count won.
/// </summary>
public class Card_01 : MonoBehaviour
{
	public UISprite _icon;
	public UISprite _frame;
	public UILabel _labelName;
	public UILabel _labelCount;

	public void Show(HeroTableData hero, string name, int count)
	{
		_icon.atlas = LinkObjects.Instance.HeroAtlas;
		_icon.spriteName = hero.IconID;
		_frame.spriteName = hero.GetGradeSpriteName();
		_labelName.text = name;
		_labelCount.text = "x" + count;
	}

	public void Show(ItemTableData item, int count)
	{
		_icon.atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		_icon.spriteName = item.IconID;
		_frame.spriteName = item.GetGradeSpriteName();
		_labelName.text = item.Name;
		_labelCount.text = "x" + count;
	}
}
