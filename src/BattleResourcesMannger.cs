using UnityEngine;

/// <summary>
/// Mine screen of the resource war. currentOreId is the mine being attacked; the result screen
/// reads its ResourceTable row.
/// </summary>
public class BattleResourcesMannger : MonoBehaviour
{
	public static BattleResourcesMannger Instance;

	public int currentOreId;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			gameObject.SetActive(false);
		}
	}

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Attacks the mine with this ResourceTable ID with the selected team.
	/// </summary>
	public void AttackOre(int oreId)
	{
		if (!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpTeam))
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroPvpTeam_CheckMember"));
			return;
		}
		currentOreId = oreId;
		PvpTeamManager.Instance.Send_C2S_PvpResStart(oreId);
	}
}
