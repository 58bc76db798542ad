/*
 * Drives the arena result screen when the server's end message arrives. Show closes the
 * overlapping battle panels, finds the local player's entry by uid, fills the personal summary,
 * spawns the lead hero model and fills up to kRankMax ranking rows. The close and restart handlers
 * tear the screen down again. Close returns through the battle panel's GoBack, while restart
 * checks payment and team before asking the manager to join another battle. Awake registers the
 * first instance and hides it, so the screen stays inactive until Show.
 */
using UnityEngine;

public class PvpArenaResultUI : MonoBehaviour
{
	/// <summary>
	/// Number of rank rows that Show drives. _resultRankSlots must hold at least this many entries,
	/// and server entries past this count are not shown.
	/// </summary>
	public const int kRankMax = 8;
	public static PvpArenaResultUI Instance;

	public UILabel _staticLabel_PvpArenaResultTitle;
	public UILabel _staticLabel_PvpArenaRankResult;
	public UILabel _staticLabel_PvpArenaMyResult;
	public UILabel _staticLabel_PvpArenaResultOK;
	public UILabel _staticLabel_PvpArenaResultRetry;
	public PvpArenaResultRankSlot[] _resultRankSlots;

	public UILabel _label_static_myRank;
	public UILabel _label_static_killCount;
	public UILabel _label_static_deathCount;
	public UILabel _label_static_pointBefore;
	public UILabel _label_static_pointPlus;
	public UILabel _label_static_pointTotal;
	public UILabel _label_static_myRank02;
	public UILabel _label_variable_myRank;
	public UILabel _label_variable_killCount;
	public UILabel _label_variable_deathCount;
	public UILabel _label_variable_pointBefore;
	public UILabel _label_variable_pointPlus;
	public UILabel _label_variable_pointTotal;
	public UILabel _label_variable_assistCount;

	public UISprite _sprite_rankGrade;
	public UISprite _sprite_rankUp;
	public UILabel _label_myGrade;

	public GameObject _heroDummy;
	public GameObject _heroObj;

	public UILabel Label_PvpArenaHonor;
	public UILabel Static_Lable_PvpArenaHonor;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		Hide();
	}

	// Use this for initialization
	void Start()
	{
		_staticLabel_PvpArenaResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpArenaResultTitle");
		_staticLabel_PvpArenaRankResult.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpArenaRankResult");
		_staticLabel_PvpArenaMyResult.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpArenaMyResult");
		_staticLabel_PvpArenaResultOK.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpArenaResultOK");
		_staticLabel_PvpArenaResultRetry.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpArenaRetry");
		Static_Lable_PvpArenaHonor.text = InGameMessageTable.GetPropertyFromLanguage("ArenaHonourPoint");
	}

	/// <summary>
	/// 결과 표시
	/// </summary>
	/// <param name="paEnd">End info.</param>
	public void Show(S2C_PAEnd paEnd)
	{
		// 혹시 나와있으면 닫기
		MessageBoxUI.Instance.Hide();
		PvpArenaManager.Instance.StopPlayerDeadCoroutine();
		PvpArenaResponUI.Instance.Hide();
		PvpArenaBattleUI.Instance.Hide();

		// RESULT UI 표시
		this.gameObject.SetActive(true);
		// 자기정보 표시
		PAEndUserInfo endInfo = getMyResultData(paEnd);

		SetResultTextData(endInfo, paEnd.total_rank_score);
		CreateMainHero();
		// 등수표시
		for (int i = 0; i < kRankMax; ++i)
		{
			// Rows beyond the server list's length are hidden. For example, a result with 5
			// players shows rows 0 to 4 and hides rows 5 to 7.
			if (i < paEnd.end_userinfo_list.Length)
			{
				_resultRankSlots[i].Show(paEnd.end_userinfo_list[i]);
			}
			else
			{
				_resultRankSlots[i].Hide();
			}
		}
	}

	/// <summary>
	/// Scans every entry and keeps the last one whose uid equals the ready record's uid. Returns
	/// null when none matches.
	/// </summary>
	private PAEndUserInfo getMyResultData(S2C_PAEnd paEnd)
	{
		PAEndUserInfo info = null;
		for (int i = 0; i < paEnd.end_userinfo_list.Length; i++)
		{
			if (paEnd.end_userinfo_list[i].user_uid == PvpArenaManager.Instance._pvpArenaReady.user_uid)
			{
				info = paEnd.end_userinfo_list[i];
			}
		}

		return info;
	}

	private void SetResultTextData(PAEndUserInfo userInfo, int totalRankScore)
	{
		_label_static_myRank.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpTeamRank");
		_label_static_killCount.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_Result_KillCount"); // static label
		_label_static_deathCount.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_Result_DeathCount");
		_label_static_pointBefore.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_Result_PointBefore");
		_label_static_pointPlus.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_Result_PointPlus");
		_label_static_pointTotal.text = InGameMessageTable.GetPropertyFromLanguage("Scuffle_Result_PointTotal");
		_label_static_myRank02.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt");

		// A zero score gain shows the personal rank as a dash instead of the number.
		if (userInfo.get_score != 0)
		{
			_label_variable_myRank.text = userInfo.rank.ToString();
		}
		else
		{
			_label_variable_myRank.text = "-";
		}

		_label_variable_killCount.text = userInfo.kill_count.ToString(); // variable label
		_label_variable_deathCount.text = userInfo.death_count.ToString();
		_label_variable_pointBefore.text = userInfo.before_score.ToString();
		_label_variable_pointPlus.text = string.Format("{0}p", userInfo.get_score);
		_label_variable_assistCount.text = string.Empty;
		_label_variable_pointTotal.text = totalRankScore.ToString();

		PvPGradeTableData PvpGrade = PvpArenaManager.Instance.PvpGrade;

		_label_myGrade.text = PvpGrade != null ? PvpGrade.Name2 : string.Empty;
		_sprite_rankGrade.spriteName = PvpGrade != null ? PvpGrade.ScuffleIcon : string.Empty;

		// Each call adds the manager's honor gain to the stored honor total, so the gain is
		// credited once per Show. The label then shows the gain with thousands separators, for
		// example 12345 as 12,345.
		UserInfo.Instance.UserInfoData.honor_point += PvpArenaManager.Instance.get_Honer;
		Label_PvpArenaHonor.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_PvpTeamScore"), PvpArenaManager.Instance.get_Honer.ToString("#,##0"));
	}

	/// <summary>
	/// 메인 캐릭터 만들어 주기
	/// </summary>
	private void CreateMainHero()
	{
		// The hero shown is the first id in the currently selected party.
		int heroPartyPosition = HeroInven.Instance.HeroInvenData.selectPartyNumber;
		int[] heroParty = HeroInven.Instance.HeroInvenData.party[heroPartyPosition];
		HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(heroParty[0]);
		HeroTableData heroTable = HeroTable.GetProperty(heroInfo.hero_table_id);

		if (heroTable != null)
		{
			string heroName = ResourceManager.CharacterPath() + heroTable.DataCode;
			// Any model from an earlier Show is destroyed before a new one is added, so only one
			// model sits under _heroDummy.
			if (_heroObj != null)
			{
				Destroy(_heroObj);
			}
			_heroObj = ResourceManager.Instance.RetrieveObject<GameObject>(heroName);
			// NGUITools.AddChild instantiates the loaded prefab under _heroDummy, and _heroObj
			// then refers to that instance rather than to the prefab.
			_heroObj = NGUITools.AddChild(_heroDummy, _heroObj);
			_heroObj.transform.localScale = new Vector3(180, 180, 180);
			_heroObj.transform.eulerAngles = new Vector3(0, 180, 0);
			UICharacter uiCharacter = _heroObj.AddComponent<UICharacter>();

			uiCharacter.SetParticleScale(180f);

			// The agent is switched off so that navigation does not drive the display model.
			NavMeshAgent agent = uiCharacter.GetComponent<NavMeshAgent>();
			if (agent != null)
			{
				agent.enabled = false;
			}

			uiCharacter.PlayAnimation("stand1");
		}
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// 나가기 버튼
	/// </summary>
	public void OnCloseClick()
	{
		Hide();

		if (PvpArenaResponUI.Instance.gameObject.activeSelf)
		{
			PvpArenaResponUI.Instance.gameObject.SetActive(false);
		}

		//timer 중지
		if (PlayerManager.Instance != null && PlayerManager.Instance._bBattleStart)
		{
			PlayerManager.Instance._bBattleStart = false;
		}

		PvpArenaBattleUI.Instance.GoBack();
	}

	// 다시하기 버튼
	public void OnClickRestart()
	{
		// Nothing happens unless both the PvpTeamManager and HeroUIValidation instances exist. The
		// payment check comes first and, on failure, returns with a message while the screen stays
		// open. The hero list is cleared before the team-member check. If that check fails, the
		// message box is given PvpArenaBattleUI's object and OnCloseClick as its callback.
		if (PvpTeamManager.Instance != null)
		{
			if (HeroUIValidation.Instance != null)
			{
				if (!HeroUIValidation.Instance.CheckPayment(HeroUIValidation.Type.kStartPvpArena))
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valuePvpArenaNeedKey"));
					return;
				}

				//timer 중지
				if (PlayerManager.Instance != null && PlayerManager.Instance._bBattleStart)
				{
					PlayerManager.Instance._bBattleStart = false;
				}

				PlayerManager.Instance.ClearHero();
				if (!HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpArena))
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroPvpArena_CheckMember"), PvpArenaBattleUI.Instance.gameObject, "OnCloseClick");
					return;
				}

				// The screen is hidden and the join request sent only after both checks pass.
				this.gameObject.SetActive(false);
				PlayerManager.Instance.ClearHero();
				PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_Join();
			}
		}
	}
}
