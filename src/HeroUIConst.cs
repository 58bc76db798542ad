/// <summary>
/// Collects the hero UI's shared enums, a small stat holder, and the fixed limits and sprite names
/// used when drawing hero screens. HeroUIManager builds StateType values from strings and switches
/// on ContentType, so member names and values here are tied to that code.
/// </summary>
public class HeroUIConst
{
#region Constant
	/// <summary>
	/// Plain holder of three stats with no constructor, so a new instance starts with all three at
	/// 0.
	/// </summary>
	public class HeroStatus
	{
		public float attack;
		public float defense;
		public float hp;
	}

	/// <summary>
	/// These are the entry points that HeroUIManager.Show accepts. Unknown makes Show return before
	/// anything is changed.
	/// </summary>
	public enum ContentType
	{
		Unknown = 0,
		kHero,
		kAdv,
		kPvpTeam,
		kPvpArena,
		kTownBattle,
		kTownBattleDaily,
		kTownBattleRevenge,
		kTownEquip,
		kTownBattlePveQuest,
		kAdvTeam,
		kPvpTeamTeam,
		kPvpArenaTeam,
		kTownBattleTeam,
		kChallengeReady,
		kChallengeTeam,
		kPlaceHeroObject,
		kPlaceHeroCastle,
		kMagicTrialReady,
		kMagicTrialTeam,
		kGuildQuestReady,
		kGuildQuestPVP,
		kGuildTrail,
	}

	/// <summary>
	/// HeroUIManager parses these by name as "k" plus a state string, so renaming a member makes
	/// Enum.Parse throw there. A value works with SwitchState only once it has been added to the
	/// manager's state table.
	/// </summary>
	public enum StateType
	{
		Unknown = 0,
		kStateBegin,
		kStateEquip,
		kStateInfo,
		kStateMix,
		kStateRandomLv,
		kStateUP,
		kStateTeam,
		kShareList,
		kStateAdv,
		kStatePvpTeam,
		kStatePvpArena,
		kStateTownBattle,
		kStateEvolution,
		kList,
		kTeam,
		kStateChallenge,
		kStateMagicTrial,
		kStateGuildQuest,
		kStateGuildPVP,
		kStateGuildTrial,
		kStateAwake,
		kStateHerit,
		kStateUpStar,
		kStateLevelUp,
		kStateHeroFriend,
		kStateHeroSpecialize,
	}

	public enum ModelType
	{
			/// <summary>
			/// kUnknown and None share the value 0 with Unknown, so all three compare equal, and a
			/// switch can carry a case label for only one of them.
			/// </summary>
			Unknown = 0,
			Hero,
			HeroAddition,
			kBase,
			kMaterial,
			kEquipStage2Item1,
			kEquipStage2Item2,
			kEquipStage2Item3,
			kEquipStage2Item4,
			kUnknown = Unknown,
			None = Unknown,
	}

	public enum EquipSlotStateEnum
	{
		Unknown = 0,
		kNormal,
		kEquipItem,

		kEquipItemUp,
		kEquipItemUpStanby,
		kEquipItemUpSelect,

		kEquipItemUpBegin,
		kEquipItemUpProgress,
		kEquipItemUpSuccess,
		kEquipItemUpFail,

		kEquipItemMixStanby,
		kEquipItemMixSelect,
		kEquipItemMixActiveStanby,
		kEquipItemMixActiveSelect,

		kEquipItemBlankSlotAccessory,
		kEquipItemBlankSlotWeapon,
		kEquipItemBlankSlotArmor,
	}

	public enum EquipListEnum
	{
		Unknown = 0,
		kShowHeroItemList,
	}

	public enum EquipInfoEnum
	{
		Unknown = 0,
		kShowHeroItemInven,
		/// <summary>
		/// The explicit 50 does not renumber the members before it, so kShowHeroItemInven stays 1.
		/// </summary>
		kMaxItemBoxCount = 50,
	}

	public enum EquipUpEnum
	{
		Unknown = 0,
		kSelectItemUp,
		kItemUpBegin,
		kItemUpProgress,
		kItemUpSuccess,
		kItemUpFail,
	}

	public enum EquipMixEnum
	{
		Unknown = 0,
		kSelect,
		kCheck,
		kProgress,
		kResult,
	}

	public enum EquipModelStateEnum
	{
		Unknown = 0,
		kUp,
		kMix,
	}

	public enum EquipSlotButtonEnum
	{
		UnKnown = 0,
		kSell,
		kUp,
		kEquip,
		kUnEquip,
		kMix,
	}

	public enum StateTypeTeam
	{
		Unknown = 0,
		kNormal,
		kRegistor,
		kRegistorSameID,

		kLeave,
		kChange,
		kAdv,
	}

	public enum StateTypeCard
	{
		/// <summary>
		/// There is no Unknown member, so a default-initialized StateTypeCard reads as kNormal.
		/// </summary>
		kNormal = 0,
		kActive,
		kMaterial,

		kSelect,
		kNoTeamCard,
		kNoTeamCardSelect,
		kParty,
		kSelectClickEnable,
		/// <summary>
		/// Alias of kSelectClickEnable (7); both names are the same value.
		/// </summary>
		kSelectClickType = kSelectClickEnable,
	}

	public enum EquipStateType
	{
		Unknown = 0,
		kStateInfo,

		kStateUp,
		kStateMix,
		kStateInlay,
		/// <summary>
		/// Alias of kStateInfo (1), not of Unknown, so default(EquipStateType) is Unknown rather
		/// than kStateDefault.
		/// </summary>
		kStateDefault = kStateInfo,
	}

	public enum EquipStateSubType
	{
		Unknown = 0,
		kSubList,
		kSubModel,
		kSubInfoHero,
	}

	/// <summary>
	/// HeroUIRandomLv.SetupStage: 0 asks, 1 shows the result.
	/// </summary>
	public enum StateRandLv
	{
		kBegin = 0,
		kEnd = 1,
	}

	/// <summary>
	/// Index of a model in a two-hero screen's model array; 1 stands on the right (see HeroUIMix).
	/// </summary>
	public enum HeroModel
	{
		/// <summary>
		/// Zero has no name here, so default(HeroModel) prints as the number 0.
		/// </summary>
		kHeroModelRight = 1,
	}


	// UI 출력에 필요한 최대치들을 선언해둔 곳
	public const int MaxLevel = 60;
	public const int MaxEnchant = 60;
	public const int MaxInventory = 30; // 무제한이라서 제한 갯수는 30개로 한다.
	public const int MaxGrade = 6;
	public const int MaxTeamNum = 3; // 각 덱에 들어있는 카드의 갯수
	/// <summary>
	/// Same value as MaxTeamNum, but the two are separate constants, so changing one leaves the
	/// other at 3.
	/// </summary>
	public const int MaxTeamMember = 3;

	public const int MaxEquipSlot = 10; // Hero의 장비 부위 최댓수
	public const int MaxEquipOptions = 6; // Equip의 Option을 최대치
	public const int maxEquipMixItem = 4; // Item 조합시 필요한 최대 Item의 수
	public const int MaxEquipListItem = 3; // EquipList에서 보여줄 Hero의 장비 부위 최댓수
	public const int MaxEquipUpItem = 5; // Item 강화시 필요한 최대 Item의 수

	public const string SlotAccessoryIcon = "window_slot_acce";
	public const string SlotWeaponIcon = "window_slot_weapon";
	public const string SlotArmorIcon = "window_slot_armor";

	public const string TypeOffense = "emblem_offense";
	public const string TypeDefense = "emblem_defense";
	public const string TypeSupport = "emblem_support";
#endregion // Constant
}
