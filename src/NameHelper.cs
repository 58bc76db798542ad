using UnityEngine;

/// <summary>
/// Random nickname suggestions for MakeNicknameUI, built from the GiveNameTable rows: a family
/// name followed by a given name, each from a random row.
/// </summary>
public class NameHelper
{
	/// <summary>
	/// GiveNameTable has no sex column, so both sexes draw from the same rows. Empty when the
	/// table is not loaded.
	/// </summary>
	public static string GetRandomName(bool isMale)
	{
		if (GiveName.Instance == null || GiveName.Instance.Table == null || GiveName.Instance.Table.Length == 0)
		{
			return string.Empty;
		}
		GiveNameData[] rows = GiveName.Instance.Table;
		string lastName = rows[Random.Range(0, rows.Length)].lastName;
		string firstName = rows[Random.Range(0, rows.Length)].firstname;
		return lastName + firstName;
	}
}
