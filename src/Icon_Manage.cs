using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of item icons, e.g. the rewards a PvP mode can give. Each icon shows one item id of the
/// list in turn; icons beyond the list are hidden.
/// </summary>
public class Icon_Manage : MonoBehaviour
{
	public UISprite[] _icons;

	public void Setup(List<int> itemIDs)
	{
		for (int i = 0; i < _icons.Length; i++)
		{
			ItemTableData itemData = (itemIDs != null && i < itemIDs.Count) ? ItemTable.GetProperty(itemIDs[i]) : null;
			if (itemData == null)
			{
				_icons[i].gameObject.SetActive(false);
				continue;
			}
			_icons[i].gameObject.SetActive(true);
			// AtlasType picks which of the two item atlases holds IconID.
			_icons[i].atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
			_icons[i].spriteName = itemData.IconID;
		}
	}
}
