/*
 * Describes another player's town defence heroes. The request names a uid, and the reply groups
 * Town_Battle_HeroInfo entries by town object type, along with combat and guild stats. Each hero
 * info holds levels, equipment and three specialization levels kept in SecureInt. The setters for
 * these levels clamp values below one to zero and refresh the matching SpecializationTableData
 * row. Town_Battle_SomeoneHero holds the same grouping as an enum and a list of HeroCharacter.
 */
using System.Collections.Generic;

public class C2S_Town_Battle_SomeoneHero
{
    public string uid;
}

public class Town_Battle_HeroInfo
{
    public int hero_table_id;       // 타운 디펜스 시트에 있는 아이디
    public int hero_level;
    public int hero_enchant; // 초월 정도(숫자)

    public int hero_weapon_table_id;        // 무기        0
    public int hero_armor_table_id;         // 갑옷        1
    public int hero_accessory_table_id;     // 액세서리 2

    public int hero_attribute_item_table_id; // 퍼포전스

    public Dictionary<int, int> skill_list;   // 스킬리스트, 키:table_id, 밸류: id

    public ItemInfo weapon_info;        // 무기
    public ItemInfo armor_info;         // 갑옷
    public ItemInfo accessory_info;     // 악세사리
    public ItemInfo shieldInfo;    
    public ItemInfo helmetInfo;
    public ItemInfo shoesInfo;
    public ItemInfo necklaceInfo;
    public ItemInfo ringInfo;
    public ItemInfo braceletInfo;
    public ItemInfo attribute_info;     // 퍼펄

	/// <summary>
	/// Slot 0 is attack, 1 is defense and 2 is hp, matching the SpecializeData indices.
	/// specializeLevel hands out this array itself, so writing an element through it changes a
	/// level without clamping it or refreshing SpecializeData.
	/// </summary>
	private SecureInt[]				_specializeLevel = new SecureInt[3];
	public SecureInt[]		        specializeLevel             { get { return _specializeLevel; }}

    public int                      AwakeLevel;
    public int                      breakLevel;

	public int attackLevel
	{
		get { return _specializeLevel[0]; }
		set
		{
			// A value of zero or less is stored as 0. For example, setting -3 stores 0, and the
			// table lookup below then uses level 0.
			if (value <= 0)
			{
				_specializeLevel[0] = 0;
			}
			else
			{
				_specializeLevel[0] = value;
			}
            // The second argument is the slot index plus one: 1 for attack, 2 for defense and 3
            // for hp.
            SpecializeData[0] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[0], 1);
		}
	}
	public int defenseLevel
	{
		get { return _specializeLevel[1]; }
		set
		{
			if (value <= 0)
			{
				_specializeLevel[1] = 0;
			}
			else
			{
				_specializeLevel[1] = value;
			}
            SpecializeData[1] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[1], 2);
		}
	}
	public int hpLevel
	{
		get { return _specializeLevel[2]; }
		set
		{
			if (value <= 0)
			{
				_specializeLevel[2] = 0;
			}
			else
			{
				_specializeLevel[2] = value;
			}
			SpecializeData[2] = SpecializationTable.GetPropertyFromLevel(_specializeLevel[2], 3);
		}
	}
	/// <summary>
	/// Entries stay null until the matching level property is set, because only those setters fill
	/// this array.
	/// </summary>
	public SpecializationTableData[] SpecializeData = new SpecializationTableData[3];

    public int FetterAtkRate;
    public int FetterDefRate;
    public int FetterHpRate;
}

public class Town_Battle_SomeoneHero_Info
{
    //타운 오브젝트 타입
    public int town_object_type;
    public Town_Battle_HeroInfo[] heroes;
}

public class Town_Battle_SomeoneHero
{
    //타운 오브젝트 타입
    public TownObjectTypeEnum       town_object_type;
    public List<HeroCharacter>      heroes = new List<HeroCharacter>();
}

public class S2C_Town_Battle_SomeoneHero
{
    public int result;
    public Town_Battle_SomeoneHero_Info[] someone_hero_list;
    public int attackPoint;
    public int defencePoint;
    public int hp;
    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
}
