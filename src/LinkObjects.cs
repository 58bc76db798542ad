/*
 * Holds no logic beyond the shared Instance: Awake always overwrites it with the newest component,
 * and OnDestroy clears it only if it still points here.
 */
using UnityEngine;

/// <summary>
/// The atlases and prefabs that many screens and battle scripts share, set in the scene and
/// reached through Instance.
/// </summary>
public class LinkObjects : MonoBehaviour
{
	/// <summary>
	/// Null before any instance wakes and after the current one is destroyed, so callers must check
	/// it.
	/// </summary>
	public static LinkObjects Instance;

	/// <summary>
	/// Each of these references is assigned in the scene, not in code.
	/// </summary>
	public UIAtlas ItemAtlas;
	public UIAtlas ItemAtlasPlus;
	public UIAtlas HeroAtlas;
	public UIAtlas GameUIAtlas;
	public UIAtlas SkillAtlas;

	public GameObject advQuestWithNoJoyStick;
	public GameObject HPBarPanel;
	public GameObject BossHpBar;
	public GameObject RankSlotUI;

	public GameObject CriticalScreenEffect;
	public GameObject DieScreenEffect;
	public GameObject ApplyEffect;
	public GameObject CriticalText;
	public GameObject CriticalTextPvpTeam;
	public GameObject ExclamationMark;
	public GameObject SkillText;
	public GameObject EvasionText;
	public GameObject DamageFont_Blue;
	public GameObject DamageFont_Green;
	public GameObject DamageFont_Red;

	public GameObject TownObjectIcon_Wood;
	public GameObject TownObjectIcon_Leather;
	public GameObject TownObjectIcon_Mineral;
	public GameObject TownObjectIcon_Mana;
	public GameObject TownObjectIcon_Iron;
	public GameObject TownObjectIcon_Coin;
	public GameObject TownObjectIcon_Gate_0;
	public GameObject TownObjectIcon_Gate_1;
	public GameObject TownObjectIcon_Gate_2;
	public GameObject TownObjectIcon_Gate_3;
	public GameObject TownObjectIcon_InvasionBoss;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		// An older instance destroyed after a newer one woke must not null out the newer
		// reference.
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
