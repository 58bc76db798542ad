/*
 * Data classes for hero team, enchant, mix, level, evolution, awakening, break, sell, placement,
 * skill reset, resolve and level-up exchanges. Some property setters check incoming uids against
 * HeroInven.Instance. A party is stored only when its first uid is a known hero, and enchant and
 * random-level uids are kept only when they match the active hero. A rejected value is logged with
 * Debug.Log, and the field keeps its earlier value.
 */
using UnityEngine;

public class C2S_Hero_Team
{
    public int team;
    public int[][] party;
}

public class S2C_Hero_Team
{
    public int team;
    private int[][] _party;
    
    /// <summary>
    /// The setter puts the same array reference into both _party and
    /// HeroInven.Instance.HeroInvenData.party, so later changes to its rows show in both. Only
    /// value[0][0] is looked up. If the value is rejected, _party keeps its previous value, which
    /// is null on a fresh instance.
    /// </summary>
    public int[][] party
    {
        get { return this._party; }
        set
        {
            if(value != null && value.Length !=0 && value[0] != null && value[0].Length != 0)
            {
                // The first slot is checked to hold at least one uid before it is read.
                int _uid = value[0][0];
                if (HeroInven.Instance != null && HeroInven.Instance.InfoLists != null && HeroInven.Instance.InfoLists.ContainsKey(_uid) == true)
                {
                    this._party = value;
                    HeroInven.Instance.HeroInvenData.party = value;
                }
                else
                    Debug.Log("Can not setting the value of party infomation");
            }
            else
                Debug.Log("value is null or Length is 0 ");
        }
    }
}

public class C2S_Hero_Enchant
{
    public int uidBase { get; set; }
}

public class S2C_Hero_Enchant
{
    int _uidBase = 0;
    int _enchantPoint = 0;

    public int enchantPoint { get; set; }
    public int errorCode { get; set; }

    /// <summary>
    /// Accepts only a positive value equal to HeroInven.Instance.ActiveHero.uid. Any other value is
    /// logged, and uidBase stays 0 or keeps its earlier accepted value.
    /// </summary>
    public int uidBase
    {
        get { return _uidBase; }
        set { if (0 < value && HeroInven.Instance.ActiveHero != null && HeroInven.Instance.ActiveHero.uid == value) _uidBase = value; else Debug.Log(string.Format("Receive uid not valid [{0}]", value)); }
    }
}

public class C2S_Hero_Mix
{
    public int uidBase;
    public int uidMaterial;
    public bool isTutorial;     // 튜토리얼 진행중 ID를 구분하기위해 추가해줌
}
public class S2C_Hero_Mix
{
    public HeroInfo hero { get; set; }
}

public class C2S_Hero_RandomLv
{
    public int uid { get; set; }
}
public class S2C_Hero_RandomLv
{
    int _uid = 0;
    int _level = 0;
    int _levelBefore = 0;

    public int levelBefore { get { return _levelBefore; } }
    /// <summary>
    /// Example: the active hero is level 10 when uid is accepted, and level is then set to 13, so
    /// changeLevel is 3. If uid was rejected, levelBefore stays 0 and changeLevel equals level.
    /// </summary>
    public int changeLevel { get { return _level - _levelBefore; } }
    
    public int uid
    {
        get { return _uid; }
        // levelBefore is captured from ActiveHero.level at the moment uid is set. So uid must be
        // assigned before the active hero's level changes.
        set { if (0 < value && HeroInven.Instance.ActiveHero != null && HeroInven.Instance.ActiveHero.uid == value) { _uid = value; _levelBefore = HeroInven.Instance.ActiveHero.level; } else Debug.Log(string.Format("Receive uid not valid [{0}]", value)); }
    }
    public int level
    {
        get { return _level; }
        set { _level = value; }
    }
}

public class C2S_Hero_Evolution
{
    public int awakeHeroUid;
    public int uid;
    public int[] material_ids;
    public bool IsUseGem;
}

public class C2S_Hero_Break
{
    public int breakHeroID;         // 각성광석을 가져갈 영웅 uid
    public int[] materialHeroIDs;   // 각성광석을 옮겨올 영웅 리스트
}

public class S2C_Hero_Evolution
{
    public int result;
    public int uid;
    public int table_id;
}

public class C2S_Hero_Awake
{
    public int awakeHeroUid;
    public int uid;
    public int[] material_ids;
    public bool IsUseGem;
}

public class S2C_Hero_Awake
{
    public int result;
}

public class S2C_Hero_Break
{
    public int result;
    public int uid;
}


public class C2S_Hero_Sell
{
    public Sell_Hero_Info[] sell_list;
}

public class Sell_Hero_Info
{
    public int sell_uid;
}

public class S2C_Hero_Sell
{
    public int result;
    private SecureInt _sellAmount = new SecureInt();
    /// <summary>
    /// The amount is held in a SecureInt and converted with explicit casts on each get and set, so
    /// callers only see an int.
    /// </summary>
    public int sell_amount { get { return (int)this._sellAmount; } set { _sellAmount = (SecureInt)value; } }
}

public class C2S_Hero_Place
{
    public int town_object_uid;
    public int[] hero_uids;
}

public class S2C_Hero_Place
{
    public int result;
}

public class C2S_Hero_Skill_Reset
{
    public int hero_uid;
}

public class S2C_Hero_Skill_Reset
{
    public int result;
}

public class C2S_Hero_Resolve
{
    public int[] hero_uid;
}

public class S2C_Hero_Resolve
{
    public int result;
}

public class C2S_Hero_Levelup
{
    public int hero_uid;
    public bool isOnekey;
}

public class S2C_Hero_Levelup
{
    public int errorCode;
    public int hero_uid;
    public int level;
    public int exp;
    public int count;         // 원킬로 반복한 횟수
}
