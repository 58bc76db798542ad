using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Row of hero portraits under one bond (fetter) on the hero info screen: one portrait for each
/// hero book group of the bond. A group's hero is found through the hero collection table, whose
/// row ID is the book group.
/// </summary>
public class HeroUi_Heroicon : MonoBehaviour
{
	public UISprite[] _icons;

	/// <summary>
	/// Shows one icon per non-zero group, in order; icons beyond the groups are hidden.
	/// </summary>
	public void SetUp(List<int> bookGroups)
	{
		int iconIndex = 0;
		for (int i = 0; i < bookGroups.Count && iconIndex < _icons.Length; i++)
		{
			// A group of 0 is an empty place in the bond.
			if (bookGroups[i] <= 0)
			{
				continue;
			}

			HeroCollectionTableData collection = Table<HeroCollectionTableData>.GetProperty(bookGroups[i]);
			HeroTableData hero = (collection != null) ? HeroTable.GetProperty(collection.HeroID) : null;
			if (hero == null)
			{
				continue;
			}

			_icons[iconIndex].gameObject.SetActive(true);
			_icons[iconIndex].spriteName = hero.IconID;
			iconIndex++;
		}

		for (; iconIndex < _icons.Length; iconIndex++)
		{
			_icons[iconIndex].gameObject.SetActive(false);
		}
	}
}
