using UnityEngine;

/// <summary>
/// Team panel of HeroUIStateTeam. It keeps the number of the team being edited (1-based) and
/// turns a click on a hero card into adding the hero to that team or taking it out, through
/// HeroTeamUI, which sends Hero_Team.
/// </summary>
public class HeroUITeam : MonoBehaviour
{
	public static HeroUITeam Instance;

	/// <summary>
	/// True until the team screen has been shown once after Setup.
	/// </summary>
	public bool _isFirstShow = true;

	private int _editTeamNum = 1;

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	/// <summary>
	/// Takes the team selected on the team screen (or the inventory's selected party) and rebuilds
	/// the shared hero card list for it.
	/// </summary>
	public void Setup()
	{
		if (HeroTeamUI.Instance != null)
		{
			_editTeamNum = HeroTeamUI.Instance.GetSelectTeam();
		}
		else if (HeroInven.Instance != null && HeroInven.Instance.HeroInvenData != null)
		{
			_editTeamNum = HeroInven.Instance.HeroInvenData.selectPartyNumber + 1;
		}
		_isFirstShow = true;

		if (HeroUIShare.Instance != null)
		{
			HeroUIShare.Instance.Setup();
		}
	}

	public int TeamGet()
	{
		return _editTeamNum;
	}

	public void OnClickSlot(HeroUISlotHero slot)
	{
		if (slot == null || slot._heroData == null || HeroTeamUI.Instance == null)
		{
			return;
		}

		HeroTeamUI.Instance.SetSelectTeam(_editTeamNum);
		if (slot._heroData.IsPartyMember(_editTeamNum - 1))
		{
			HeroTeamUI.Instance.MemberRemove(slot._heroData);
		}
		else
		{
			HeroTeamUI.Instance.MemberAdd(slot._heroData);
		}
	}
}
