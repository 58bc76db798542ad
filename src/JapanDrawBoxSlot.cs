using UnityEngine;

/// <summary>
/// One prize of a draw pool's box: the hero or item, how many come with one draw of it (num) and
/// how many of it are left in the box (count).
/// </summary>
public class JapanDrawBoxSlot : MonoBehaviour
{
	public UISprite _icon;
	public UISprite _frame;
	public UILabel _labelNum;
	public UILabel _labelCount;

	public void SetupHero(int id, int num, int count)
	{
		HeroTableData data = HeroTable.GetProperty(id);
		if (data == null)
		{
			return;
		}
		_icon.atlas = LinkObjects.Instance.HeroAtlas;
		_icon.spriteName = data.IconID;
		_frame.spriteName = data.GetGradeSpriteName();
		SetCounts(num, count);
	}

	public void SetupItem(int id, int num, int count)
	{
		ItemTableData data = ItemTable.GetProperty(id);
		if (data == null)
		{
			return;
		}
		_icon.atlas = data.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
		_icon.spriteName = data.IconID;
		_frame.spriteName = data.GetGradeSpriteName();
		SetCounts(num, count);
	}

	private void SetCounts(int num, int count)
	{
		_labelNum.text = "x" + num;
		_labelCount.text = count.ToString();
	}
}
