using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// One invasion boss: the monster (BossID) and its level, the item and count spent to fight it,
/// where the player and the boss stand in the boss room, and the rewards for beating it.
/// Positions and scales are "x,y,z", rotations "x,y,z,w"; reward lists are space-separated item
/// IDs and counts.
/// </summary>
public class InvasionBossTableData : TableInfo
{
	public int ID;
	public int BossID;
	public int Level;
	public int NeedItemID;
	public int NeedItemNum;
	public Vector3 BornCreationPos;
	public Vector3 BossCreationPos;
	public Quaternion BossCreationRotate;
	public Vector3 CreationScale;
	public int[] RewardItems;
	public int[] RewardNums;

	public override void ReadInfo(TextDataTable table, int index)
	{
		ID = table.GetInt(index, "ID");
		BossID = table.GetInt(index, "BossID");
		Level = table.GetInt(index, "Level");
		NeedItemID = table.GetInt(index, "NeedItemID");
		NeedItemNum = table.GetInt(index, "NeedItemNum");
		BornCreationPos = ParseVector(table.GetString(index, "BornCreationPos"), Vector3.zero);
		BossCreationPos = ParseVector(table.GetString(index, "BossCreationPos"), Vector3.zero);
		BossCreationRotate = ParseRotation(table.GetString(index, "BossCreationRotate"));
		CreationScale = ParseVector(table.GetString(index, "CreationScale"), Vector3.one);
		RewardItems = ParseList(table.GetString(index, "RewardItem"));
		RewardNums = ParseList(table.GetString(index, "RewardNum"));
	}

	static float[] ParseFloats(string text)
	{
		string[] values = text.Split(',');
		float[] result = new float[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = float.Parse(values[i], CultureInfo.InvariantCulture);
		}
		return result;
	}

	/// <summary>
	/// A blank cell gives defaultValue.
	/// </summary>
	static Vector3 ParseVector(string text, Vector3 defaultValue)
	{
		if (string.IsNullOrEmpty(text))
		{
			return defaultValue;
		}
		float[] v = ParseFloats(text);
		return new Vector3(v[0], v[1], v[2]);
	}

	static Quaternion ParseRotation(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return Quaternion.identity;
		}
		float[] v = ParseFloats(text);
		return new Quaternion(v[0], v[1], v[2], v[3]);
	}

	static int[] ParseList(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return new int[0];
		}
		string[] values = text.Split(' ');
		int[] result = new int[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			result[i] = Convert.ToInt32(values[i]);
		}
		return result;
	}
}
