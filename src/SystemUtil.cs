using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Hierarchy lookups and copies shared by the scripts.
/// </summary>
public class SystemUtil
{
	/// <summary>
	/// The first descendant of parent (depth first) whose name is name; null when there is none.
	/// </summary>
	public static GameObject FindChild(Transform parent, string name)
	{
		return FindChild(parent, name, false);
	}

	/// <summary>
	/// Like FindChild, but inactive objects and everything under them are skipped.
	/// </summary>
	public static GameObject FindChildOnActive(Transform parent, string name)
	{
		return FindChild(parent, name, true);
	}

	static GameObject FindChild(Transform parent, string name, bool activeOnly)
	{
		if (parent == null)
		{
			return null;
		}
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (activeOnly && !child.gameObject.activeSelf)
			{
				continue;
			}
			if (child.name == name)
			{
				return child.gameObject;
			}
			GameObject found = FindChild(child, name, activeOnly);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	public static GameObject GetChildObjectByName(GameObject parent, string name)
	{
		if (parent == null)
		{
			return null;
		}
		return FindChild(parent.transform, name);
	}

	/// <summary>
	/// Copies every field of src into dest, arrays as new arrays. Fields only: property setters
	/// that convert their value are not run again.
	/// </summary>
	public static void DeepCopy<T>(T src, T dest)
	{
		Type type = typeof(T);
		while (type != null && type != typeof(object))
		{
			foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				object value = field.GetValue(src);
				Array array = value as Array;
				if (array != null)
				{
					value = array.Clone();
				}
				field.SetValue(dest, value);
			}
			type = type.BaseType;
		}
	}

	/// <summary>
	/// Makes dest, a copy of src, show what src shows now: each object's active state and each
	/// label's text, walking both trees child by child. Sprites keep the copy's own look.
	/// </summary>
	public static void GameObjectDeepCopyExclusionUISprite(GameObject src, GameObject dest)
	{
		if (src == null || dest == null)
		{
			return;
		}
		dest.SetActive(src.activeSelf);
		UILabel srcLabel = src.GetComponent<UILabel>();
		UILabel destLabel = dest.GetComponent<UILabel>();
		if (srcLabel != null && destLabel != null)
		{
			destLabel.text = srcLabel.text;
		}
		int count = Math.Min(src.transform.childCount, dest.transform.childCount);
		for (int i = 0; i < count; i++)
		{
			GameObjectDeepCopyExclusionUISprite(src.transform.GetChild(i).gameObject, dest.transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Removes the player data that earlier versions kept in PlayerPrefs under "PlayerData".
	/// </summary>
	public static void DeleteSavedPlayerData()
	{
		if (PlayerPrefs.HasKey("PlayerData"))
		{
			PlayerPrefs.DeleteKey("PlayerData");
			PlayerPrefs.Save();
		}
	}
}
