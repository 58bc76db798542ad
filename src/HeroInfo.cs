/*
 * Client-side model of one owned hero, plus the inventory messages that carry it. HeroInfo keeps
 * ids, equipment, level and specialization, many of them wrapped in SecureInt and exposed as int
 * properties. Its setters pull matching rows from the hero, evolution, level and specialization
 * tables, so the cached table data follows the stored ids. Party checks read both the hero's own
 * per-party slots and the shared HeroInven singleton's party lists. S2C_HeroInven delivers a full
 * inventory, S2C_HeroChange a delta of added, modified and deleted heroes, and CHeroInvenData
 * holds the same inventory fields with a List of heroes.
 */
using System.Collections.Generic;

public class HeroInfo {
	int 					_id;
	int						_uid;
	int						_town_object_seq;
	int						_mine_id;
	
	/// <summary>
	/// One slot per party: a positive value marks this hero as a member of that party, and 0 means
	/// it is not in it.
	/// </summary>
	int[]					_partyData = new int[3];
	SecureInt				_level = new SecureInt();
	
	/// <summary>
	/// Index 0 is attack, 1 is defense and 2 is hp, matching specialization types 1, 2 and 3 in the
	/// table lookups below.
	/// </summary>
	int[]					_specializeLevel = new int[3];

	SecureInt					_exp = new SecureInt();
    SecureInt                   _enchantxp = new SecureInt();
	SecureInt					_weapon_id = new SecureInt();
	SecureInt					_armor_id = new SecureInt();
	SecureInt					_shield_id = new SecureInt();
	SecureInt					_helmet_id = new SecureInt();
	SecureInt					_shoes_id = new SecureInt();

	SecureInt					_accessory_id = new SecureInt();
	SecureInt					_necklace_id = new SecureInt();
	SecureInt					_ring_id = new SecureInt();
	SecureInt					_bracelet_id = new SecureInt();

	SecureInt					_attribute_id = new SecureInt();
	SecureInt					_jewel_id = new SecureInt();
	SecureInt					_enchant = new SecureInt();
	SecureInt					_breakLevel = new SecureInt();

	/// <summary>
	/// Both table rows are filled only by the hero_table_id setter and stay null until it finds a
	/// match.
	/// </summary>
	HeroTableData				_heroTableData;
	HeroEvolutionTableData		_evolutionTableData;

	int							_setItemID;

	public LevelTableData 		_nextLevelData;
	SpecializationTableData[]	_specializeData;

	public SpecializationTableData	_nextAttackLevelData;

	public long					create_time;
	public System.DateTime		delete_time;	// 메세지에서 받아온 시간에 CreateTime(초)을 더한 값.
	public Dictionary<int,int>	skill_list;

	public bool					isSpecificHero;			// 이벤트 용 : 초과수령 제한 영웅
	public bool 				isSellState;
	public bool 				IsGuildPVPLock;

	public int 					AwakeLevel;
	public int					enchantPoint;
    public int[]                partyData
    {
        get { return _partyData; }
        set { _partyData = value; }
    }

	public int town_object_seq
	{
		get { return _town_object_seq; }
		set { _town_object_seq = value; }
	}

	public int mineId
	{
		get { return _mine_id; }
		set { _mine_id = value; }
	}

	public HeroTableData tableData
	{
		get { return _heroTableData; }
	}

	public HeroEvolutionTableData EvolutionData
	{
		get { return _evolutionTableData; }
	}

	/// <summary>
	/// Resets every party slot to 0, so IsPartyMember() returns false afterwards.
	/// </summary>
	public void PartyClear()
	{
		for(int i = 0; i < _partyData.Length; i++)
			_partyData[i] = 0;
	}

	/// <summary>
	/// Here party is 1-based (party 1 writes slot 0) and must be 1 to 3. Party 0 or below, or a
	/// negative member, leaves the slots unchanged.
	/// </summary>
	public void PartySet(int party, int member)
	{
		if(0 < party && 0 <= member)
			_partyData[party-1] = member;
	}
	
	public bool IsPartyMember ()
	{
		for(int i = 0; i < _partyData.Length; i++)
		{
			if(0 < _partyData[i])
				return true;
		}
		
		return false;
	}

	/// <summary>
	/// Here party is a 0-based slot index, unlike PartySet: after PartySet(1, 5), IsPartyMember(0)
	/// is true. A negative index returns false.
	/// </summary>
	public bool IsPartyMember(int party)
	{
		if(0 <= party && 0 < _partyData[party])
			return true;

		return false;
	}

	/// <summary>
	/// Requires the HeroInven singleton, a 0-based party below the MaxTeamMember global value, and
	/// a positive slot for that party. The hero is leader only if the first uid in HeroInven's list
	/// for that party equals its own uid; for example, party[1] = {57, 12, 0} with uid 57 gives
	/// true.
	/// </summary>
	public bool IsPartyLeader(int party)
	{
		bool leader = false;
		if(HeroInven.Instance != null && 0 <= party && party < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note &&
		   0 < _partyData[party])
		{
			int id = HeroInven.Instance.HeroInvenData.party[party][0];
			if(0 < id && id == _uid)
				leader = true;
		}

		return leader;
	}

	public int SetItemID
	{
		get { return _setItemID; }
		// Zero and negative values are stored as 0.
		set { if(0 < value) _setItemID = value; else _setItemID = 0;}
	}

	public int uid
	{
		get { return _uid; }
		set { _uid = value; }
	}

	public int hero_table_id
	{
		get { return _id; }
		// Lookups run only when the id changes, so setting the same id again does nothing. A
		// missing hero row logs an error and keeps the previous table data, and a missing
		// evolution row also keeps the previous one.
		set { if (_id != value) { _id = value;
								HeroTableData heroData = HeroTable.GetProperty(_id);
								if (heroData != null) _heroTableData = heroData;
								else NativeDebug.LogError(string.Format("Not found herotable id [{0}]", _id));
                                HeroEvolutionTableData evolutionData = Table<HeroEvolutionTableData>.GetProperty(_id);
                                if(evolutionData!=null) _evolutionTableData = evolutionData;
	 }}}

	/// <summary>
	/// Values of 0 or below become 1, and the row for the next level is cached: setting 0 stores 1
	/// and loads the level-2 row into _nextLevelData.
	/// </summary>
	public int level { get { return _level; } set { 
													if(value<=0) _level = 1; 
													else _level = value;
													_nextLevelData = LevelTable.GetPropertyFromLevel(_level+1);
													} }

	public SpecializationTableData[]	SpecializeData 
	{ 
		// Built lazily on first read from the current specialization levels, using type i+1 for
		// slot i; later level changes go through the setters below.
		get {	if (_specializeData == null) {
				_specializeData = new SpecializationTableData[3];
				for(int i=0; i<3; ++i)
					_specializeData[i] = SpecializationTable.GetPropertyFromLevel ( specializeLevel[i], i+1 );
		}
				return _specializeData;	}
		set {_specializeData = value;}
	}
	
	public int[] specializeLevel { get { return _specializeLevel; } set { _specializeLevel = value; } }
	/// <summary>
	/// Negative values clamp to 0, then slot 0 is refreshed with type 1. Reading SpecializeData
	/// here first builds the whole array if it is still null.
	/// </summary>
	public int attackLevel { get { return _specializeLevel[0]; } set { 
			if (value <=0) _specializeLevel[0] = 0;
			else _specializeLevel[0] = value;
			SpecializeData[0] = SpecializationTable.GetPropertyFromLevel ( _specializeLevel[0], 1 );
		} }
	/// <summary>
	/// Same as attackLevel, for slot 1 with type 2.
	/// </summary>
	public int defenseLevel { get { return _specializeLevel[1]; } set { 
			if (value <=0) _specializeLevel[1] = 0;
			else _specializeLevel[1] = value;
			SpecializeData[1] = SpecializationTable.GetPropertyFromLevel ( _specializeLevel[1], 2 );
		} }
	/// <summary>
	/// Same as attackLevel, for slot 2 with type 3.
	/// </summary>
	public int hpLevel { get { return _specializeLevel[2]; } set { 
			if (value <=0) _specializeLevel[2] = 0;
			else _specializeLevel[2] = value;
			SpecializeData[2] = SpecializationTable.GetPropertyFromLevel ( _specializeLevel[2], 3 );
		} }

	/// <summary>
	/// These properties convert between int and the SecureInt fields in both directions.
	/// </summary>
	public int exp { get { return _exp; } set { _exp = value; } }
	public int enchantExp { get { return _enchantxp; } set { _enchantxp = value; } }
	public int weapon_id { get { return _weapon_id; } set { _weapon_id = value; } }
	public int armor_id { get { return _armor_id; } set { _armor_id = value; } }
	public int shield_id { get { return _shield_id; } set { _shield_id = value; } }
	public int helmet_id { get { return _helmet_id; } set { _helmet_id = value; } }
	public int shoes_id { get { return _shoes_id; } set { _shoes_id = value; } }
	public int accessory_id { get { return _accessory_id; } set { _accessory_id = value; } }
	public int necklace_id { get { return _necklace_id; } set { _necklace_id = value; } }
	public int ring_id { get { return _ring_id; } set { _ring_id = value; } }
	public int bracelet_id { get { return _bracelet_id; } set { _bracelet_id = value; } }
	/// <summary>
	/// Reads the attribute from the hero table row, not from _attribute_id, so hero_table_id must
	/// first have been set to an id that exists.
	/// </summary>
	public int attribute_id { get { return _heroTableData.AttributeType; } }
	public int jewel_id { get { return _jewel_id; } set { _jewel_id = value; } }
	public int enchant { get { return _enchant; } set { _enchant = value; } }
	public int breakLevel { get { return _breakLevel; } set { _breakLevel = value; } }

	public bool IsMaxBreakLevel()
	{
		// Compares the stored break level, cast to int, with the hero table's MaxBreak.
		return (int)_breakLevel >= tableData.MaxBreak;
	}

	public int GetSkillGrade(int baseSkillID)
	{
		int grade = 0;

		// A skill missing from skill_list leaves grade at 0; skill_list itself must be non-null.
		skill_list.TryGetValue(baseSkillID, out grade);

		return grade;
	}

	public SkillTableData GetSkillDataFromGrade(int baseSkillID, int grade)
	{
		// Table ids are built as the base id times 1000 plus grade+1: base 12 at grade 2 looks up
		// 12003.
		grade += 1;

		SkillTableData data = SkillTable.GetProperty(baseSkillID * 1000 + grade);

		return data;
	}

	public SpecializationTableData GetSpecializeFromLevel(int level, int type)
	{
		// Linear scan of the specialization table for the first row whose SpeGrade equals level
		// and SpeType equals type; returns null if none matches.
		SpecializationTableData data = System.Array.Find(Table<SpecializationTableData>.DataList, 
		                                                 (rhs => {
																return ((rhs.SpeGrade == level) && (rhs.SpeType == type))? true: false;})
		                                                 );

		return data;
	}
}

public class S2C_HeroInven
{
	int		_team;

	public int					hero_inven_count;
	public HeroInfo[]			hero;
	public int[][]				party;
	public int[]				hero_master_ids;

	/// <summary>
	/// team ignores values outside 0 to 2, while selectPartyNumber writes the same field with no
	/// check.
	/// </summary>
	public int team {get{ return _team; } set { if(0 <= value && value <= 2) _team = value; } }
	public int selectPartyNumber { get { return _team; } set { _team = value; } }
}

public class S2C_HeroChange
{
	/// <summary>
	/// A change set: added and modified heroes arrive as full HeroInfo objects, deleted heroes only
	/// as ids.
	/// </summary>
	public HeroInfo[]					addHeros;
	public HeroInfo[]					modifyHeros;
	public int[]					delHeros;
}

public class CHeroInvenData
{
	public int selectPartyNumber;
	public int hero_inven_count;
	public List<HeroInfo>		hero;
	public int[][]				party;
	public int[]				hero_master_ids;
}
