/*
 * Computes a hero's attack, defense and HP by combining hero table base stats with bonuses from
 * level, enchant, break, awakening, star, traits, guild, fetters, equipment options, set bonuses
 * and socketed gems. It also turns those stats into a combat-power number. A MonoBehaviour
 * singleton offers entry points for a live HeroCharacter, for an owned HeroInfo (all routed into
 * the private HeroStatusGet), for table data alone, and for another player's SomeoneInfo. The stat
 * paths read state held by other singletons such as ClientSocket, GuildAtlarUIManager, HeroInven,
 * ItemInven, UserInfo and SomeoneUI, so those must be ready before any call.
 */
using UnityEngine;
using System;

public class HeroUIDataManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake to run. GetHeroFightRatio and GetSomeHeroFightRatio call through it
    /// rather than through this, and HeroStatus(HeroInfo) returns null while it is unset.
    /// </summary>
    public static HeroUIDataManager Instance;

    /// <summary>
    /// Keeps one live instance. A second component of this type that wakes while Instance is set
    /// destroys its whole GameObject, not just itself, so any other components on that object go
    /// with it.
    /// </summary>
    private void Awake()
    {
        if (Instance != null)
        {
            //set 되어있는 instance가 있다면, 현재 Script가 붙어 있는 object를 삭제
            Destroy(this.gameObject);
        }
        else
        {
            //set 되어있는 instance가 없다면, 자기 자신(Script가 있는 object)로 한다.
            Instance = this;
        }
    }

    /// <summary>
    /// Builds the stats of a HeroCharacter. Rate bonuses, in units of 1/10000, are summed into
    /// basicAttackRate, basicDefenseRate and basicHpRate, and flat bonuses into add variables;
    /// everything is combined in one formula at the end. IsGuildQuestMode, _isEnemy and
    /// _isFriendHero decide whether the guild, fetter and account bonuses come from the local
    /// player or from values stored on the character.
    /// </summary>
    public HeroUIConst.HeroStatus HeroStatus(HeroCharacter heroCharacter)
    {

        // A null character returns null at once. An invalid level or enchant also returns null,
        // but only after logging, at the end of the method.
        if (heroCharacter == null)
        {
            return null;
        }

        // 레벨 & 강화
        int level = heroCharacter._level;
        int enchant = heroCharacter._enchant;
        // Level must be at least 1 and enchant at least 0. Otherwise nothing is computed; the
        // method logs and falls through to the final return null.
        if (0 < level && 0 <= enchant)
        {
            // Base values come from the hero table. EnchantRate is the per-enchant step of the
            // enchant multiplier, 1 + enchant × EnchantRate / 10000, used in every base formula
            // below.
            HeroTableData tableData = heroCharacter.Data;
            int enchantRate = tableData.EnchantRate;
            int baseAttack = tableData.Attack;
            int baseDepense = tableData.Defence;
            int baseHp = tableData.HP;

            // 특성
            int basicAttackAdd = 0;
            int basicAttackRate = 0;
            int basicDefenseAdd = 0;
            int basicDefenseRate = 0;
            int basicHpAdd = 0;
            int basicHpRate = 0;

            // 길드버프 (길드보스전에선 보너스 없음)
            int guildAttackPlus = 0;
            int guildDefencePlus = 0;
            int guildHpPlus = 0;
            int guildAttackRate = 0;
            int guildDefenceRate = 0;
            int guildHpRate = 0;

            // Own heroes outside guild quest mode get the local player's guild skill bonuses, but
            // only when the login guild id is not "-1". Indices 0, 1 and 2 of the guild skill
            // lookups feed attack, defense and HP. The flat parts wait in the guild plus variables
            // until the final sum, while the rates join the basic rates here.
            if (heroCharacter.IsGuildQuestMode == false && heroCharacter._isEnemy == false && ClientSocket.Instance._loginResult.guildID.Equals("-1") == false)
            {
                guildAttackPlus = GuildAtlarUIManager.Instance.GetGuildSkillPlus(0);
                guildDefencePlus = GuildAtlarUIManager.Instance.GetGuildSkillPlus(1);
                guildHpPlus = GuildAtlarUIManager.Instance.GetGuildSkillPlus(2);

                guildAttackRate = GuildAtlarUIManager.Instance.GetGuildSkillRate(0);
                guildDefenceRate = GuildAtlarUIManager.Instance.GetGuildSkillRate(1);
                guildHpRate = GuildAtlarUIManager.Instance.GetGuildSkillRate(2);
                
                // 전투력 계산 --> HeroStatus에서 %단위 였던 기존코드 수정
                basicAttackRate += guildAttackRate;
                basicDefenseRate += guildDefenceRate;
                basicHpRate += guildHpRate;
            }
            else
            {
                // 길드보스전에 적 스테이터스
                if(heroCharacter._isEnemy == true)
                {
                    guildAttackPlus = GuildAtlarUIManager.Instance.GetGuildSkillPlusByID(heroCharacter.GuildAttackLevel);
                    guildDefencePlus = GuildAtlarUIManager.Instance.GetGuildSkillPlusByID(heroCharacter.GuildDefenceLevel);
                    guildHpPlus = GuildAtlarUIManager.Instance.GetGuildSkillPlusByID(heroCharacter.GuildHpLevel);

                    guildAttackRate = GuildAtlarUIManager.Instance.GetGuildSkillRateByID(heroCharacter.GuildAttackLevel);
                    guildDefenceRate = GuildAtlarUIManager.Instance.GetGuildSkillRateByID(heroCharacter.GuildDefenceLevel);
                    guildHpRate = GuildAtlarUIManager.Instance.GetGuildSkillRateByID(heroCharacter.GuildHpLevel);

                    // 전투력 계산 --> HeroStatus에서 %단위 였던 기존코드 수정
                    basicAttackRate += guildAttackRate;
                    basicDefenseRate += guildDefenceRate;
                    basicHpRate += guildHpRate;
                }
            }

            // 전문화
            int specializeAttackAdd = 0;
            int specializeDefenseAdd = 0;
            int specializeHpAdd = 0;
            int specializeAttackRate = 0;
            int specializeDefenseRate = 0;
            int specializeHpRate = 0;
            // Specialize slots 0, 1 and 2 are the attack, defense and HP traits. AttAmount1 is a
            // flat bonus kept until the final sum, and AttAmount2 is a rate added to the basic
            // rates. A null slot adds nothing. The array is indexed up to 2, so when it is not
            // null it must hold at least three entries.
            if (heroCharacter.SpecializeData != null)
            {
                if (heroCharacter.SpecializeData[0] != null)
                {
                    specializeAttackAdd = heroCharacter.SpecializeData[0].AttAmount1;
                    specializeAttackRate = heroCharacter.SpecializeData[0].AttAmount2;
                }
                if (heroCharacter.SpecializeData[1] != null)
                {
                    specializeDefenseAdd = heroCharacter.SpecializeData[1].AttAmount1;
                    specializeDefenseRate = heroCharacter.SpecializeData[1].AttAmount2;
                }
                if (heroCharacter.SpecializeData[2] != null)
                {
                    specializeHpAdd = heroCharacter.SpecializeData[2].AttAmount1;
                    specializeHpRate = heroCharacter.SpecializeData[2].AttAmount2;
                }

                basicAttackRate += specializeAttackRate;
                basicDefenseRate += specializeDefenseRate;
                basicHpRate += specializeHpRate;
            }

            // 인연
            int fetterAttackRate = 0;
            int fetterDefenseRate = 0;
            int fetterHpRate = 0;
            // 계산 체크된 파티 인연 보너스를 전투력 계산시 사용
            if (heroCharacter.IsGuildQuestMode == false && heroCharacter._isEnemy == false)
            {
                // During the scenario tutorial no fetter bonus is added; this branch only logs an
                // error.
                if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                {
                    NativeDebug.LogError("tutorial dont have place hero data ");
                }
                else
                {
                    FetterTableData fData = null;
                    // Each nonzero entry in the hero table's Fetters array is a fetter table id,
                    // and zero entries are skipped. An id missing from FetterTable is logged and
                    // skipped with continue, so one bad id does not stop the remaining fetters
                    // from counting.
                    for (int i = 0; i < tableData.Fetters.Length; i++)
                    {
                        if (tableData.Fetters[i] != 0)
                        {
                            fData = FetterTable.GetProperty(tableData.Fetters[i]);
                            if (fData == null)
                            {
                                NativeDebug.LogError("the fettertabledata is null");
                                continue;
                            }
                            // 인연의 미니멈 스타를 구함
                            // 인연을 구성하고 있는 6명의 영웅중에 보유 하지 않는 영웅이 있을 경우,
                            // 해당 인연은 0으로 표시. mMinStar = mMinStar - 1 이므로 7이면 0성
                            int mMinStar = HeroInven.Instance.GetActiveFetterMinStar(fData) - 1;
                            // Example: if GetActiveFetterMinStar returns 4, mMinStar is 3 and
                            // FetterEffect[3] is added to the rate for the fetter's type. A return
                            // of 7 gives 6, which adds nothing. Fetter types other than attack,
                            // defense and HP fall to default and are ignored.
                            if (mMinStar != 6)
                            {
                                switch (fData.FetterType)
                                {
                                    case FetterType.kAttack:
                                        fetterAttackRate += fData.FetterEffect[mMinStar];
                                        break;
                                    case FetterType.kDefence:
                                        fetterDefenseRate += fData.FetterEffect[mMinStar];
                                        break;
                                    case FetterType.kHp:
                                        fetterHpRate += fData.FetterEffect[mMinStar];
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Stored fetter rates are summed exactly like the computed ones, so both sources
                // reach the basic rates by the same path.
                fetterAttackRate += heroCharacter.FetterAtkRate;
                fetterDefenseRate += heroCharacter.FetterDefRate;
                fetterHpRate += heroCharacter.FetterHpRate;
                
            }
            // All fetter rates, computed or stored, join the basic rates here, before equipment
            // adds its own rates.
            basicAttackRate += fetterAttackRate;
            basicDefenseRate += fetterDefenseRate;
            basicHpRate += fetterHpRate;
            // 장비
            ItemInfo item;
            ItemTableData itemtableData;
            // The set the hero's items complete (SetSetItem); cleared after the first matching item
            // so the set bonus is counted once.
            int setID = heroCharacter._setItem != null ? heroCharacter._setItem.SetID : 0;
            // Walks the character's equipped items. Each item contributes its rolled options,
            // possibly the one-time set bonus, and its socketed gems. Entries and their tableData
            // are read without null checks, so _itemList must hold only complete, non-null items.
            for (int i = 0; i < heroCharacter._itemList.Count; i++)
            {
                item = heroCharacter._itemList[i]; ;
                itemtableData = item.tableData;
                int itemenchant = item.enchant;
                // optiontype and optionvalue are parallel arrays. Codes 1 and 2 are the attack
                // flat and rate, 3 and 4 the defense flat and rate, 9 and 10 the HP flat and rate;
                // any other code is ignored. Each value goes through GetOptionPointWithType
                // together with the item's own enchant to get the points added.
                for (int k = 0; k < item.optiontype.Length; k++)
                {
                    if (item.optiontype[k] == 1)
                    {
                        basicAttackAdd += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, item.optionvalue[k], itemenchant);
                    }
                    else if (item.optiontype[k] == 2)
                    {
                        basicAttackRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE, item.optionvalue[k], itemenchant);
                    }
                    else if (item.optiontype[k] == 3)
                    {
                        basicDefenseAdd += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, item.optionvalue[k], itemenchant);
                    }
                    else if (item.optiontype[k] == 4)
                    {
                        basicDefenseRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_RATE, item.optionvalue[k], itemenchant);
                    }
                    else if (item.optiontype[k] == 9)
                    {
                        basicHpAdd += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_PLUS, item.optionvalue[k], itemenchant);
                    }
                    else if (item.optiontype[k] == 10)
                    {
                        basicHpRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_RATE, item.optionvalue[k], itemenchant);
                    }
                }
                // Set효과 계산
                if (0 < setID && itemtableData.SetID == setID)
                {
                    setID = 0;
                    for (int k = 0; k < item.tableData.SetCount; k++)
                    {
                        if (itemtableData.SetOptionType[k] == OptionTypeEnum.kATTACK_PLUS)
                        {
                            basicAttackAdd += itemtableData.SetOptionPoint[k];
                        }
                        else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kATTACK_RATE)
                        {
                            basicAttackRate += itemtableData.SetOptionPoint[k];
                        }
                        else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kDEFENCE_PLUS)
                        {
                            basicDefenseAdd += itemtableData.SetOptionPoint[k];
                        }
                        else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kDEFENCE_RATE)
                        {
                            basicDefenseRate += itemtableData.SetOptionPoint[k];
                        }
                        else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kMAX_HP_PLUS)
                        {
                            basicHpAdd += itemtableData.SetOptionPoint[k];
                        }
                        else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kMAX_HP_RATE)
                        {
                            basicHpRate += itemtableData.SetOptionPoint[k];
                        }
                    }
                }

                // 슬롯 젬 효과 계산
                for (int k = 0; k < item.Slot.Length; k++)
                {
                    if (item.Slot[k] > 0)
                    {
                        ItemTableData slotItemTable = ItemTable.GetProperty(item.Slot[k]);
                        for (int j = 0; j < slotItemTable.OptionType.Length; j++)
                        {
                            if (slotItemTable.OptionType[j] == OptionTypeEnum.kATTACK_PLUS)
                            {
                                basicAttackAdd += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, slotItemTable.OptionPoint[j], 0);
                            }
                            else if (slotItemTable.OptionType[j] == OptionTypeEnum.kATTACK_RATE)
                            {
                                basicAttackRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE, slotItemTable.OptionPoint[j], 0);
                            }
                            else if (slotItemTable.OptionType[j] == OptionTypeEnum.kDEFENCE_PLUS)
                            {
                                basicDefenseAdd += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, slotItemTable.OptionPoint[j], 0);
                            }
                            else if (slotItemTable.OptionType[j] == OptionTypeEnum.kDEFENCE_RATE)
                            {
                                basicDefenseRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_RATE, slotItemTable.OptionPoint[j], 0);
                            }
                            else if (slotItemTable.OptionType[j] == OptionTypeEnum.kMAX_HP_PLUS)
                            {
                                basicHpAdd += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_PLUS, slotItemTable.OptionPoint[j], 0);
                            }
                            else if (slotItemTable.OptionType[j] == OptionTypeEnum.kMAX_HP_RATE)
                            {
                                basicHpRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_RATE, slotItemTable.OptionPoint[j], 0);
                            }
                        }
                    }
                }
            }

            // 레벨, 강화
            int levelAttack = 0;
            int levelDefense = 0;
            int levelHp = 0;
            // Level and enchant table rows give flat bonuses that are added after all multipliers.
            // A missing row leaves these bonuses at 0 instead of failing.
            LevelTableData levelTableData = LevelTable.GetPropertyFromLevel(heroCharacter._level);
            if (levelTableData != null)
            {
                levelAttack = levelTableData.LevelAtkPlus;
                levelDefense = levelTableData.LevelDefencePlus;
                levelHp = levelTableData.LevelHPPlus;
            }

            int enchantAttack = 0;
            int enchantDefense = 0;
            int enchantHp = 0;
            ExpUpGradeTableData enchantData = ExpUpGradeTable.GetPropertyFromLevel(heroCharacter._enchant);
            if (enchantData != null)
            {
                enchantAttack = enchantData.EnhanceAtkPlus;
                enchantDefense = enchantData.EnhanceDefencePlus;
                enchantHp = enchantData.EnhanceHPPlus;
            }

            // 돌파(승급)
            HeroBreakData breakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(heroCharacter._breakLevel);
            if (breakData != null)
            {
                basicAttackAdd += breakData.BreakAtkPlus;
                basicDefenseAdd += breakData.BreakDefencePlus;
                basicHpAdd += breakData.BreakHPPlus;
                basicAttackRate += breakData.BreakRate;
                basicDefenseRate += breakData.BreakRate;
                basicHpRate += breakData.BreakRate;
            }

            // Level_Coefficient is read from the global table on every call and is the per-level
            // step of the level multiplier. Example: level 10 with a coefficient of 500 gives 1 +
            // 5000 / 10000 = 1.5.
            int Level_Coefficient = GlobalTable.GetNote("Level_Coefficient");
            float starAttack = 0;
            float starDefense = 0;
            float starHp = 0;
            if (tableData != null)
            {
                // 추가 스텟은 2가지 경우가 있다. 위에 Specialize()에 있는 스텟은 젬에 의해 
                // 영입 능력으로 올라가는 스텟이다. 그래서 특성이 있는 영웅에게는 추가된다.
                // 아래것은 특성 순서가 외부에서 임의의 값을 입력하여 특정 색 특성이 추가되어 있을 경우
                // 해당 영웅의 모양으로 바꾸어 넣는다. 화신용
                starAttack = tableData.StarAtkPlus + (float)System.Math.Floor((float)((baseAttack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * tableData.StarAtkRate / 10000.0f));
                starDefense = tableData.StarDefencePlus + (float)System.Math.Floor((float)((baseDepense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * tableData.StarDefenceRate / 10000.0f));
                starHp = tableData.StarHPPlus + (float)System.Math.Floor((float)((baseHp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * tableData.StarHPRate / 10000.0f));
            }

            
            HeroUIConst.HeroStatus status = new HeroUIConst.HeroStatus();
            // Own heroes add the account-wide attackPoint, defencePoint and hp from UserInfo.
            // Friend heroes and enemies add the attackPoint, defencePoint and hpPoint carried on
            // the character instead.
            if (heroCharacter._isFriendHero == false && heroCharacter._isEnemy == false)
            {
                // Worked example: base 5000, level multiplier 1.5 and enchant multiplier 1.2 floor
                // to 90. A summed basicAttackRate of 2500 scales that to 90 × 1.25 = 112.5. All
                // flat bonuses are then added with no further flooring, so the result can be
                // fractional.
                status.attack = (float)System.Math.Floor((float)((baseAttack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + basicAttackRate / 10000.0f) + basicAttackAdd + UserInfo.Instance.UserInfoData.attackPoint + specializeAttackAdd + guildAttackPlus + levelAttack + enchantAttack + starAttack;
                status.defense = (float)System.Math.Floor((float)((baseDepense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + basicDefenseRate / 10000.0f) + basicDefenseAdd + UserInfo.Instance.UserInfoData.defencePoint + specializeDefenseAdd + guildDefencePlus + levelDefense + enchantDefense + starDefense;
                status.hp = (float)System.Math.Floor((float)((baseHp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + basicHpRate / 10000.0f) + basicHpAdd + UserInfo.Instance.UserInfoData.hp + specializeHpAdd + guildHpPlus + levelHp + enchantHp + starHp;
            }
            else
            {
                status.attack = (float)System.Math.Floor((float)((baseAttack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + basicAttackRate / 10000.0f) + basicAttackAdd + heroCharacter.attackPoint + specializeAttackAdd + guildAttackPlus + levelAttack + enchantAttack + starAttack;
                status.defense = (float)System.Math.Floor((float)((baseDepense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + basicDefenseRate / 10000.0f) + basicDefenseAdd + heroCharacter.defencePoint + specializeDefenseAdd + guildDefencePlus + levelDefense + enchantDefense + starDefense;
                status.hp = (float)System.Math.Floor((float)((baseHp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + basicHpRate / 10000.0f) + basicHpAdd + heroCharacter.hpPoint + specializeHpAdd + guildHpPlus + levelHp + enchantHp + starHp;
            }
            return status;
        }
        else
        {
            Debug.Log("There is no HeroInfo data");
        }
        return null;
    }

    /// <summary>
    /// Uses the hero's current level and enchant. Returns null when either the hero or the
    /// singleton Instance is missing. HeroStatusGet can still return null for a level below 1 or a
    /// negative enchant.
    /// </summary>
    public HeroUIConst.HeroStatus HeroStatus(HeroInfo hero)
    {
        if (hero != null && Instance != null)
        {
            int level = hero.level;
            int enchant = hero.enchant;

            return HeroStatusGet(hero, level, enchant);
        }
        else
        {
            Debug.Log("There is no HeroInfo data");
        }
        return null;
    }

    /// <summary>
    /// Stats one level lower, for comparison displays. A level-1 hero gives level 0, which fails
    /// the check and returns null.
    /// </summary>
    public HeroUIConst.HeroStatus HeroStatusBeforeLv(HeroInfo hero)
    {
        int level = hero != null ? hero.level - 1 : 0;
        int enchant = hero != null ? hero.enchant : 0;

        if (hero != null && 0 < level)
        {
            return HeroStatusGet(hero, level, enchant);
        }
        else
        {
            Debug.Log("There is no HeroInfo data or below 0");
        }
        return null;
    }

    /// <summary>
    /// Stats one level higher. No upper cap is checked here; a level past the end of the level
    /// table simply gets no level table bonus inside HeroStatusGet.
    /// </summary>
    public HeroUIConst.HeroStatus HeroStatusAfterLv(HeroInfo hero)
    {
        int level = hero != null ? hero.level + 1 : 0;
        int enchant = hero != null ? hero.enchant : 0;

        if (hero != null && 0 < level)
        {
            return HeroStatusGet(hero, level, enchant);
        }
        else
        {
            NativeDebug.LogError("There is no HeroInfo data or something else");
        }
        return null;
    }

    /// <summary>
    /// Stats one enchant lower. At enchant 0 this gives -1, and the method returns null.
    /// </summary>
    public HeroUIConst.HeroStatus HeroStatusBeforeEnchant(HeroInfo hero)
    {
        int level = hero != null ? hero.level : 0;
        int enchant = hero != null ? hero.enchant - 1 : -1;

        if (hero != null && 0 <= enchant)
        {
            return HeroStatusGet(hero, level, enchant);
        }
        else
        {
            Debug.Log("There is no HeroInfo data or below 0");
        }
        return null;
    }

    /// <summary>
    /// Stats after adding levelplus enchant steps to the current enchant. A negative levelplus that
    /// drops the enchant below 0 returns null.
    /// </summary>
    public HeroUIConst.HeroStatus HeroStatusAfterEnchant(HeroInfo hero, int levelplus)
    {
        int level = hero != null ? hero.level : 0;
        int enchant = hero != null ? hero.enchant + levelplus : -1;

        if (hero != null && 0 <= enchant)
        {
            return HeroStatusGet(hero, level, enchant);
        }
        else
        {
            Debug.Log("There is no HeroInfo data or below 0");
        }
        return null;
    }

    /// <summary>
    /// Lets a caller choose the level and enchant, and optionally swap in another hero table for
    /// base stats, enchant rate and fetters. Equipment is still taken from the hero's own item id
    /// fields.
    /// </summary>
    public HeroUIConst.HeroStatus HeroStatusGetWithEquip(HeroInfo hero, int level, int enchant, HeroTableData tableData = null)
    {
        return HeroStatusGet(hero, level, enchant, tableData);
    }

    // 승급단계를 인자로 받는 펑션. 특성을 스포일러를 위해 열어주기 위함.
    public HeroUIConst.HeroStatus HeroStatusGetWithAwakeLevel(HeroInfo hero, int awakelevel, int level, int enchant, HeroTableData tableData = null)
    {
        // An awakelevel of 0 here does not mean "no awakening": HeroStatusGet treats 0 as unset
        // and falls back to the hero's own AwakeLevel.
        return HeroStatusGet(hero, level, enchant, tableData, awakelevel);
    }


    /// <summary>
    /// Shared stat calculation for every HeroInfo entry point. Unlike the HeroCharacter path, it
    /// finds equipment in ItemInven by nine item id fields, applies the local guild bonus whenever
    /// the player has a guild, adds awakening bonuses, and merges trait rates only at the break
    /// step. Returns null unless hero is non-null, level is at least 1 and enchant is at least 0.
    /// </summary>
    private HeroUIConst.HeroStatus HeroStatusGet(HeroInfo hero, int level, int enchant, HeroTableData tableData = null, int awakelevel = 0)
    {
        if (hero != null && 0 < level && 0 <= enchant)
        {
            var heroTable = hero.tableData;
            // An explicit tableData overrides hero.tableData for base stats, enchant rate and the
            // fetter list. The star bonus further down still reads hero.tableData.
            if (tableData != null)
            {
                heroTable = tableData;
            }

            int enchantRate = heroTable.EnchantRate;
            int attack = heroTable.Attack;
            int depense = heroTable.Defence;
            int hp = heroTable.HP;

            // 특성
            int basicattackAdd = 0;
            int basicAttackRate = 0;
            int basicdepenseAdd = 0;
            int basicDepenseRate = 0;
            int basichpAdd = 0;
            int basicHpRate = 0;
            // Trait flats and rates are kept apart from the equipment totals. The trait rates are
            // merged into the equipment rates only at the break step, in either branch.
            if (hero.SpecializeData != null)
            {
                if (hero.SpecializeData[0] != null)
                {
                    basicattackAdd = hero.SpecializeData[0].AttAmount1;
                    basicAttackRate = hero.SpecializeData[0].AttAmount2;
                }
                if (hero.SpecializeData[1] != null)
                {
                    basicdepenseAdd = hero.SpecializeData[1].AttAmount1;
                    basicDepenseRate = hero.SpecializeData[1].AttAmount2;
                }
                if (hero.SpecializeData[2] != null)
                {
                    basichpAdd = hero.SpecializeData[2].AttAmount1;
                    basicHpRate = hero.SpecializeData[2].AttAmount2;
                }
            }

            // 장비
            int itemAtkPlus = 0;
            int equipmentAttackRate = 0;
            int itemDefencePlus = 0;
            int equipmentDefenseRate = 0;
            int itemMaxHpPlus = 0;
            int equipmentHpRate = 0;

            // The nine equipment id fields are copied into one array so a single loop can handle
            // them. An id of 0 or less is treated as an empty slot.
            int[] heroitem = new int[9];
            heroitem[0] = hero.weapon_id;
            heroitem[1] = hero.armor_id;
            heroitem[2] = hero.accessory_id;
            heroitem[3] = hero.shield_id;
            heroitem[4] = hero.helmet_id;
            heroitem[5] = hero.shoes_id;
            heroitem[6] = hero.necklace_id;
            heroitem[7] = hero.ring_id;
            heroitem[8] = hero.bracelet_id;
            ItemInfo item;
            ItemTableData itemtableData;

            // 8.14 길드 스킬 효과 추가
            int guildattackPlus = 0;
            int guildattackRate = 0;
            int guilddefencePlus = 0;
            int guilddefenceRate = 0;
            int guildmaxHpPlus = 0;
            int guildHpRate = 0;

            // The local player's guild bonus applies whenever the login guild id is not "-1".
            // Unlike the HeroCharacter path, there is no check for enemy or guild quest mode.
            if (ClientSocket.Instance._loginResult.guildID.Equals("-1") == false)
            {
                guildattackPlus = GuildAtlarUIManager.Instance.GetGuildSkillPlus(0);
                guildattackRate = GuildAtlarUIManager.Instance.GetGuildSkillRate(0);

                guilddefencePlus = GuildAtlarUIManager.Instance.GetGuildSkillPlus(1);
                guilddefenceRate = GuildAtlarUIManager.Instance.GetGuildSkillRate(1);

                guildmaxHpPlus = GuildAtlarUIManager.Instance.GetGuildSkillPlus(2);
                guildHpRate = GuildAtlarUIManager.Instance.GetGuildSkillRate(2);
            }

            // 인연
            int fetterAttackRate = 0;
            int fetterDefenseRate = 0;
            int fetterHpRate = 0;
            // Same fetter rules as the HeroCharacter path, but always read from the local
            // inventory and keyed off heroTable. An override table therefore changes which fetters
            // count.
            if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
            {
                NativeDebug.LogError("tutorial dont have place hero data ");
            }
            else
            {
                FetterTableData fData = null;
                for (int i = 0; i < heroTable.Fetters.Length; i++)
                {
                    if (heroTable.Fetters[i] != 0)
                    {
                        fData = FetterTable.GetProperty(heroTable.Fetters[i]);
                        if (fData == null)
                        {
                            NativeDebug.LogError("the fettertabledata is null");
                            continue;
                        }
                        // 인연의 미니멈 스타를 구함
                        // 인연을 구성하고 있는 6명의 영웅중에 보유 하지 않는 영웅이 있을 경우,
                        // 해당 인연은 0으로 표시. mMinStar = mMinStar - 1 이므로 7이면 0성
                        int mMinStar = HeroInven.Instance.GetActiveFetterMinStar(fData) - 1;
                        if (mMinStar != 6)
                        {
                            switch (fData.FetterType)
                            {
                                case FetterType.kAttack:
                                    fetterAttackRate += fData.FetterEffect[mMinStar];
                                    break;
                                case FetterType.kDefence:
                                    fetterDefenseRate += fData.FetterEffect[mMinStar];
                                    break;
                                case FetterType.kHp:
                                    fetterHpRate += fData.FetterEffect[mMinStar];
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
            // Fetter rates seed the equipment rate totals. By the final formula, these totals hold
            // every rate bonus.
            equipmentAttackRate += fetterAttackRate;
            equipmentDefenseRate += fetterDefenseRate;
            equipmentHpRate += fetterHpRate;

            int AwakeAttackAdd = 0;
            int AwakeDefenseAdd = 0;
            int AwakeDefenseHPAdd = 0;
            int AwakeAttackRate = 0;
            // An awakelevel of 0 is replaced with the hero's AwakeLevel; if that is also 0, no
            // awakening bonus applies. A non-zero level must exist in HeroAwakenTable, because its
            // row is read without a null check.
            if (awakelevel == 0)
            {
                awakelevel = hero.AwakeLevel;
            }

            if (awakelevel != 0)
            {
                HeroAwakenTableData awakeTableData2 = HeroAwakenTable.GetPropertyFromAwakeLevel(awakelevel);
                AwakeAttackAdd = awakeTableData2.AttAmountA;
                AwakeDefenseHPAdd = awakeTableData2.AttAmountH;
                AwakeDefenseAdd = awakeTableData2.AttAmountD;
                // AwakeAttackRate is a single rate that is later added to the attack, defense and
                // HP totals alike. The three awakening flats go to their own stats.
                AwakeAttackRate = awakeTableData2.AttAmount;
            }

            // Set효과 계산
            int setItemID = HeroInven.Instance.InfoLists[hero.uid].SetItemID;
            if (ItemInven.Instance != null)
            {
                for (int i = 0; i < heroitem.Length; i++)
                {
                    if (heroitem[i] > 0)
                    {
                        // Item ids not found in ItemInven are skipped, so an unknown id adds
                        // nothing. Options, the set bonus and gems then follow the same rules as
                        // the HeroCharacter path, including gem points computed through the host
                        // item with enchant 0.
                        if (ItemInven.Instance.InfoLilsts.TryGetValue(heroitem[i], out item))
                        {
                            itemtableData = item.tableData;
                            int itemenchant = item.enchant;
                            for (int k = 0; k < item.optiontype.Length; k++)
                            {
                                if (item.optiontype[k] == 1)
                                {
                                    itemAtkPlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, item.optionvalue[k], itemenchant);
                                }
                                else if (item.optiontype[k] == 2)
                                {
                                    equipmentAttackRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE, item.optionvalue[k], itemenchant);
                                }
                                else if (item.optiontype[k] == 3)
                                {
                                    itemDefencePlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, item.optionvalue[k], itemenchant);
                                }
                                else if (item.optiontype[k] == 4)
                                {
                                    equipmentDefenseRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_RATE, item.optionvalue[k], itemenchant);
                                }
                                else if (item.optiontype[k] == 9)
                                {
                                    itemMaxHpPlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_PLUS, item.optionvalue[k], itemenchant);
                                }
                                else if (item.optiontype[k] == 10)
                                {
                                    equipmentHpRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_RATE, item.optionvalue[k], itemenchant);
                                }
                            }

                            if (0 < setItemID && itemtableData.SetID == setItemID)
                            {
                                setItemID = 0;
                                for (int k = 0; k < item.tableData.SetCount; k++)
                                {
                                    if (itemtableData.SetOptionType[k] == OptionTypeEnum.kATTACK_PLUS)
                                    {
                                        itemAtkPlus += itemtableData.SetOptionPoint[k];
                                    }
                                    else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kATTACK_RATE)
                                    {
                                        equipmentAttackRate += itemtableData.SetOptionPoint[k];
                                    }
                                    else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kDEFENCE_PLUS)
                                    {
                                        itemDefencePlus += itemtableData.SetOptionPoint[k];
                                    }
                                    else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kDEFENCE_RATE)
                                    {
                                        equipmentDefenseRate += itemtableData.SetOptionPoint[k];
                                    }
                                    else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kMAX_HP_PLUS)
                                    {
                                        itemMaxHpPlus += itemtableData.SetOptionPoint[k];
                                    }
                                    else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kMAX_HP_RATE)
                                    {
                                        equipmentHpRate += itemtableData.SetOptionPoint[k];
                                    }
                                }
                            }

                            // 슬롯 젬 효과 계산
                            for (int k = 0; k < item.Slot.Length; k++)
                            {
                                if (item.Slot[k] > 0)
                                {
                                    ItemTableData slotItemTable = ItemTable.GetProperty(item.Slot[k]);
                                    for (int j = 0; j < slotItemTable.OptionType.Length; j++)
                                    {
                                        if (slotItemTable.OptionType[j] == OptionTypeEnum.kATTACK_PLUS)
                                        {
                                            itemAtkPlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, slotItemTable.OptionPoint[j], 0);
                                        }
                                        else if (slotItemTable.OptionType[j] == OptionTypeEnum.kATTACK_RATE)
                                        {
                                            equipmentAttackRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE, slotItemTable.OptionPoint[j], 0);
                                        }
                                        else if (slotItemTable.OptionType[j] == OptionTypeEnum.kDEFENCE_PLUS)
                                        {
                                            itemDefencePlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, slotItemTable.OptionPoint[j], 0);
                                        }
                                        else if (slotItemTable.OptionType[j] == OptionTypeEnum.kDEFENCE_RATE)
                                        {
                                            equipmentDefenseRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_RATE, slotItemTable.OptionPoint[j], 0);
                                        }
                                        else if (slotItemTable.OptionType[j] == OptionTypeEnum.kMAX_HP_PLUS)
                                        {
                                            itemMaxHpPlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_PLUS, slotItemTable.OptionPoint[j], 0);
                                        }
                                        else if (slotItemTable.OptionType[j] == OptionTypeEnum.kMAX_HP_RATE)
                                        {
                                            equipmentHpRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_RATE, slotItemTable.OptionPoint[j], 0);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // 돌파(승급)
            HeroBreakData breakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(hero.breakLevel);
            if (breakData != null)
            {
                itemAtkPlus += breakData.BreakAtkPlus;
                itemDefencePlus += breakData.BreakDefencePlus;
                itemMaxHpPlus += breakData.BreakHPPlus;
                // With a break row, each rate gains the trait rate, AwakeAttackRate and BreakRate;
                // without one, only the trait and awake rates are added. In both branches
                // AwakeAttackRate raises defense and HP as well as attack.
                equipmentAttackRate += basicAttackRate + AwakeAttackRate + breakData.BreakRate;
                
                equipmentDefenseRate += basicDepenseRate + AwakeAttackRate + breakData.BreakRate;
                
                equipmentHpRate += basicHpRate + AwakeAttackRate + breakData.BreakRate;
            }
            else
            {
                equipmentAttackRate += basicAttackRate + AwakeAttackRate;
                equipmentDefenseRate += basicDepenseRate + AwakeAttackRate;
                equipmentHpRate += basicHpRate + AwakeAttackRate;
            }

            // Guild rates are added last. Order does not change the result, because rates are
            // plain sums that are applied once in the final formula.
            equipmentAttackRate += guildattackRate;
            equipmentDefenseRate += guilddefenceRate;
            equipmentHpRate += guildHpRate;

            // 레벨, 강화 수치
            int levelAttack = 0;
            int levelDefense = 0;
            int levelHp = 0;
            // The level and enchant rows are looked up from the parameters, not from the hero's
            // stored values. This is what lets the before/after wrappers preview other levels and
            // enchants.
            LevelTableData levelTableData = LevelTable.GetPropertyFromLevel(level);
            if (levelTableData != null)
            {
                levelAttack = levelTableData.LevelAtkPlus;
                levelDefense = levelTableData.LevelDefencePlus;
                levelHp = levelTableData.LevelHPPlus;
            }

            int enchantAttack = 0;
            int enchantDefense = 0;
            int enchantHp = 0;
            ExpUpGradeTableData enchantData = ExpUpGradeTable.GetPropertyFromLevel(enchant);
            if (enchantData != null)
            {
                enchantAttack = enchantData.EnhanceAtkPlus;
                enchantDefense = enchantData.EnhanceDefencePlus;
                enchantHp = enchantData.EnhanceHPPlus;
            }

            HeroUIConst.HeroStatus status = new HeroUIConst.HeroStatus();

            int Level_Coefficient = GlobalTable.GetNote("Level_Coefficient");

            float starAttack = 0;
            float starDefense = 0;
            float starHp = 0;

            if (hero.tableData != null)
            {
                // 추가 스텟은 2가지 경우가 있다. 위에 Specialize()에 있는 스텟은 젬에 의해 
                // 영입 능력으로 올라가는 스텟이다. 그래서 특성이 있는 영웅에게는 추가된다.
                // 아래것은 특성 순서가 외부에서 임의의 값을 입력하여 특정 색 특성이 추가되어 있을 경우
                // 해당 영웅의 모양으로 바꾸어 넣는다. 화신용
                starAttack = hero.tableData.StarAtkPlus + (float)System.Math.Floor((float)((attack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.tableData.StarAtkRate / 10000.0f));
                starDefense = hero.tableData.StarDefencePlus + (float)System.Math.Floor((float)((depense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.tableData.StarDefenceRate / 10000.0f));
                starHp = hero.tableData.StarHPPlus + (float)System.Math.Floor((float)((hp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.tableData.StarHPRate / 10000.0f));
            }

            // Final attack is the floor of base × level multiplier × enchant multiplier, scaled by
            // 1 + equipmentAttackRate / 10000. Item, account, trait, guild, awake, level, enchant
            // and star flats are then added. Example: a floored base of 90 with a total rate of
            // 3000 gives 117 before the flats.
            status.attack = (float)System.Math.Floor((float)((attack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + equipmentAttackRate / 10000.0f) + itemAtkPlus + UserInfo.Instance.UserInfoData.attackPoint + basicattackAdd + guildattackPlus + AwakeAttackAdd + levelAttack + enchantAttack + starAttack;
            status.defense = (float)System.Math.Floor((float)((depense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + equipmentDefenseRate / 10000.0f) + itemDefencePlus + UserInfo.Instance.UserInfoData.defencePoint + basicdepenseAdd + guilddefencePlus + AwakeDefenseAdd + levelDefense + enchantDefense + starDefense;
            status.hp = (float)System.Math.Floor((float)((hp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + equipmentHpRate / 10000.0f) + itemMaxHpPlus + UserInfo.Instance.UserInfoData.hp + basichpAdd + guildmaxHpPlus + AwakeDefenseHPAdd + levelHp + enchantHp + starHp;

            return status;
        }
        else
        {
            Debug.Log("There is no HeroInfo data");
        }

        return null;
    }

    /// <summary>
    /// Table-only stats with no equipment, trait, guild, fetter or account bonuses. Awakening
    /// enters as a multiplier, 1 + awake × AttAmount / 10000, with AttAmount taken from that same
    /// awake level's row. HeroAwakenTable must have a row even for awake 0, because the row is read
    /// without a null check.
    /// </summary>
    public HeroUIConst.HeroStatus HeroStatusGet(HeroTableData hero, int level, int enchant, int breakLevel, int awake = 0)
    {
        if (hero != null && 0 < level && 0 <= enchant)
        {
            int enchantRate = hero.EnchantRate;
            HeroAwakenTableData awakeData = HeroAwakenTable.GetPropertyFromAwakeLevel(awake);
            int awakePercent = awakeData.AttAmount;
            int attack = hero.Attack;
            int depense = hero.Defence;
            int hp = hero.HP;
            Debug.Log("attack = " + attack);
            Debug.Log("defense = " + depense);
            Debug.Log("hp = " + hp);

            HeroUIConst.HeroStatus status = new HeroUIConst.HeroStatus();
            int Level_Coefficient = GlobalTable.GetNote("Level_Coefficient");

            int levelAttack = 0;
            int levelDefense = 0;
            int levelHp = 0;
            LevelTableData levelTableData = LevelTable.GetPropertyFromLevel(level);
            if (levelTableData != null)
            {
                levelAttack = levelTableData.LevelAtkPlus;
                levelDefense = levelTableData.LevelDefencePlus;
                levelHp = levelTableData.LevelHPPlus;
            }

            int enchantAttack = 0;
            int enchantDefense = 0;
            int enchantHp = 0;
            ExpUpGradeTableData enchantData = ExpUpGradeTable.GetPropertyFromLevel(enchant);
            if (enchantData != null)
            {
                enchantAttack = enchantData.EnhanceAtkPlus;
                enchantDefense = enchantData.EnhanceDefencePlus;
                enchantHp = enchantData.EnhanceHPPlus;
            }

            float starAttack = 0;
            float starDefense = 0;
            float starHp = 0;

            if (hero != null)
            {
                starAttack = hero.StarAtkPlus + (float)System.Math.Floor((float)((attack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.StarAtkRate / 10000.0f));
                starDefense = hero.StarDefencePlus + (float)System.Math.Floor((float)((depense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.StarDefenceRate / 10000.0f));
                starHp = hero.StarHPPlus + (float)System.Math.Floor((float)((hp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.StarHPRate / 10000.0f));
            }

            // Unlike the HeroInfo path, the flats are added inside the Floor, so the whole value
            // is floored once. Example: attack 5000, level multiplier 1.5, enchant multiplier 1.2,
            // and awake 2 with AttAmount 500 give 50 × 1.5 × 1.2 × 1.1 = 99. Level, enchant and
            // star flats are then added before flooring.
            status.attack = (float)System.Math.Floor(((attack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * (1.0f + (awake * awakePercent) / 10000.0f) + levelAttack + enchantAttack + starAttack));
            status.defense = (float)System.Math.Floor(((depense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * (1.0f + (awake * awakePercent) / 10000.0f) + levelDefense + enchantDefense + starDefense));
            status.hp = (float)System.Math.Floor(((hp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * (1.0f + (awake * awakePercent) / 10000.0f) + levelHp + enchantHp + starHp));
            Debug.Log(" status.attack = " + status.attack);
            Debug.Log(" status.defense = " + status.defense);
            Debug.Log(" status.hp = " + status.hp);
            return status;
        }
        else
        {
            Debug.Log("There is no HeroInfo data");
        }

        return null;
    }

    /// <summary>
    /// Like the table-only HeroStatusGet, except the final values leave out the enchant multiplier
    /// and the enchant table flats. The star bonus is still computed with the enchant multiplier.
    /// The awake row is again read without a null check, and each sum is floored once.
    /// </summary>
    public HeroUIConst.HeroStatus DisplayHeroStatusGet(HeroTableData hero, int level, int enchant, int awake = 0)
    {
        if (hero != null && 0 < level && 0 <= enchant)
        {
            HeroAwakenTableData awakeData = HeroAwakenTable.GetPropertyFromAwakeLevel(awake);
            int awakePercent = awakeData.AttAmount;
            int enchantRate = hero.EnchantRate;
            int attack = hero.Attack;
            int depense = hero.Defence;
            int hp = hero.HP;

            HeroUIConst.HeroStatus status = new HeroUIConst.HeroStatus();
            int Level_Coefficient = GlobalTable.GetNote("Level_Coefficient");
            int levelAttack = 0;
            int levelDefense = 0;
            int levelHp = 0;
            LevelTableData levelTableData = LevelTable.GetPropertyFromLevel(level);
            if (levelTableData != null)
            {
                levelAttack = levelTableData.LevelAtkPlus;
                levelDefense = levelTableData.LevelDefencePlus;
                levelHp = levelTableData.LevelHPPlus;
            }

            int enchantAttack = 0;
            int enchantDefense = 0;
            int enchantHp = 0;
            ExpUpGradeTableData enchantData = ExpUpGradeTable.GetPropertyFromLevel(enchant);
            if (enchantData != null)
            {
                enchantAttack = enchantData.EnhanceAtkPlus;
                enchantDefense = enchantData.EnhanceDefencePlus;
                enchantHp = enchantData.EnhanceHPPlus;
            }

            float starAttack = 0;
            float starDefense = 0;
            float starHp = 0;

            if (hero != null)
            {
                starAttack = hero.StarAtkPlus + (float)System.Math.Floor((float)((attack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.StarAtkRate / 10000.0f));
                starDefense = hero.StarDefencePlus + (float)System.Math.Floor((float)((depense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.StarDefenceRate / 10000.0f));
                starHp = hero.StarHPPlus + (float)System.Math.Floor((float)((hp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * hero.StarHPRate / 10000.0f));
            }

            // Example: attack 5000 and level multiplier 1.5 with awake 0 give 50 × 1.5 × 1 = 75.
            // Level and star flats are added, and the total is floored.
            status.attack = (float)System.Math.Floor(((attack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (awake * awakePercent) / 10000.0f) + levelAttack + starAttack));
            status.defense = (float)System.Math.Floor(((depense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (awake * awakePercent) / 10000.0f) + levelDefense + starDefense));
            status.hp = (float)System.Math.Floor(((hp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (awake * awakePercent) / 10000.0f) + levelHp + starHp));
            return status;
        }
        else
        {
            Debug.Log("There is no HeroInfo data");
        }

        return null;
    }

    /// <summary>
    /// Entry point for another player's hero. Level and enchant come from the SomeoneInfo and base
    /// values from heroData. The level and enchant limits are enforced inside SomeoneHeroStatusGet.
    /// </summary>
    public HeroUIConst.HeroStatus SomeoneHeroStatus(SomeoneInfo hero, HeroTableData heroData)
    {
        int level = hero != null ? hero.level : 0;
        int enchant = hero != null ? hero.enchant : 0;

        if (hero != null)
        {
            return SomeoneHeroStatusGet(hero, level, enchant, heroData);
        }
        else
        {
            Debug.Log("There is no HeroInfo data");
        }
        return null;
    }

    /// <summary>
    /// Mirrors the HeroInfo calculation for a viewed hero. It reads only three equipment entries,
    /// takes guild levels and account points from SomeoneUI.Instance._prSomeoneHero instead of the
    /// local player, and uses fetter rates already stored on the SomeoneInfo. heroData must be
    /// non-null, because its fields are read before any check.
    /// </summary>
    private HeroUIConst.HeroStatus SomeoneHeroStatusGet(SomeoneInfo hero, int level, int enchant, HeroTableData heroData)
    {
        if (hero != null && 0 < level && 0 <= enchant)
        {
            int enchantRate = heroData.EnchantRate;
            int attack = heroData.Attack;
            int depense = heroData.Defence;
            int hp = heroData.HP;
            int itemAtkPlus = 0;
            int itemAttackRate = 0;
            int itemDefencePlus = 0;
            int itemDefenceRate = 0;
            int itemHpPlus = 0;
            int itemHpRate = 0;

            // Only weapon, armor and accessory infos exist for a viewed hero. A null entry, or one
            // without optiontype, is skipped entirely, including its set and gem bonuses.
            ItemInfo[] itemInfo = new ItemInfo[3];
            itemInfo[0] = hero.weaponInfo;
            itemInfo[1] = hero.armorInfo;
            itemInfo[2] = hero.accessoryInfo;
            ItemTableData itemtableData;
            int itemenchant = 0;

            // 특성
            int basicattackAdd = 0;
            int basicAttackRate = 0;
            int basicdepenseAdd = 0;
            int basicDepenseRate = 0;
            int basichpAdd = 0;
            int basicHpRate = 0;

            if (hero.SpecializeData != null)
            {
                if (hero.SpecializeData[0] != null)
                {
                    basicattackAdd = hero.SpecializeData[0].AttAmount1;
                    basicAttackRate = hero.SpecializeData[0].AttAmount2;
                }
                if (hero.SpecializeData[1] != null)
                {
                    basicdepenseAdd = hero.SpecializeData[1].AttAmount1;
                    basicDepenseRate = hero.SpecializeData[1].AttAmount2;
                }
                if (hero.SpecializeData[2] != null)
                {
                    basichpAdd = hero.SpecializeData[2].AttAmount1;
                    basicHpRate = hero.SpecializeData[2].AttAmount2;
                }
            }

            // Set효과 계산
            int setItemID = ItemInven.Instance.GetSomeOneHeroSetItemID(hero);
            if (ItemInven.Instance != null)
            {
                for (int i = 0; i < itemInfo.Length; i++)
                {
                    if (itemInfo[i] != null && itemInfo[i].optiontype != null)
                    {
                        itemtableData = itemInfo[i].tableData;
                        itemenchant = itemInfo[i].enchant;
                        if (itemInfo[i].optiontype != null)
                        {
                            for (int k = 0; k < itemInfo[i].optiontype.Length; k++)
                            {
                                if (itemInfo[i].optiontype[k] == 1)
                                {
                                    itemAtkPlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, itemInfo[i].optionvalue[k], itemenchant);
                                }
                                else if (itemInfo[i].optiontype[k] == 2)
                                {
                                    itemAttackRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE, itemInfo[i].optionvalue[k], itemenchant);
                                }
                                else if (itemInfo[i].optiontype[k] == 3)
                                {
                                    itemDefencePlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, itemInfo[i].optionvalue[k], itemenchant);
                                }
                                else if (itemInfo[i].optiontype[k] == 4)
                                {
                                    itemDefenceRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_RATE, itemInfo[i].optionvalue[k], itemenchant);
                                }
                                else if (itemInfo[i].optiontype[k] == 9)
                                {
                                    itemHpPlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_PLUS, itemInfo[i].optionvalue[k], itemenchant);
                                }
                                else if (itemInfo[i].optiontype[k] == 10)
                                {
                                    itemHpRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_RATE, itemInfo[i].optionvalue[k], itemenchant);
                                }

                            }
                        }

                        if (0 < setItemID && itemtableData.SetID == setItemID)
                        {
                            setItemID = 0;
                            for (int k = 0; k < itemInfo[i].tableData.SetCount; k++)
                            {
                                if (itemtableData.SetOptionType[k] == OptionTypeEnum.kATTACK_PLUS)
                                {
                                    itemAtkPlus += itemtableData.SetOptionPoint[k];
                                }
                                else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kATTACK_RATE)
                                {
                                    itemAttackRate += itemtableData.SetOptionPoint[k];
                                }
                                else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kDEFENCE_PLUS)
                                {
                                    itemDefencePlus += itemtableData.SetOptionPoint[k];
                                }
                                else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kDEFENCE_RATE)
                                {
                                    itemDefenceRate += itemtableData.SetOptionPoint[k];
                                }
                                else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kMAX_HP_PLUS)
                                {
                                    itemHpPlus += itemtableData.SetOptionPoint[k];
                                }
                                else if (itemtableData.SetOptionType[k] == OptionTypeEnum.kMAX_HP_RATE)
                                {
                                    itemHpRate += itemtableData.SetOptionPoint[k];
                                }
                            }
                        }

                        // 슬롯 젬 효과 계산
                        for (int k = 0; k < itemInfo[i].Slot.Length; k++)
                        {
                            if (itemInfo[i].Slot[k] > 0)
                            {
                                ItemTableData slotItemTable = ItemTable.GetProperty(itemInfo[i].Slot[k]);
                                for (int j = 0; j < slotItemTable.OptionType.Length; j++)
                                {
                                    if (slotItemTable.OptionType[j] == OptionTypeEnum.kATTACK_PLUS)
                                    {
                                        itemAtkPlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, slotItemTable.OptionPoint[j], 0);
                                    }
                                    else if (slotItemTable.OptionType[j] == OptionTypeEnum.kATTACK_RATE)
                                    {
                                        itemAttackRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kATTACK_RATE, slotItemTable.OptionPoint[j], 0);
                                    }
                                    else if (slotItemTable.OptionType[j] == OptionTypeEnum.kDEFENCE_PLUS)
                                    {
                                        itemDefencePlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, slotItemTable.OptionPoint[j], 0);
                                    }
                                    else if (slotItemTable.OptionType[j] == OptionTypeEnum.kDEFENCE_RATE)
                                    {
                                        itemDefenceRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_RATE, slotItemTable.OptionPoint[j], 0);
                                    }
                                    else if (slotItemTable.OptionType[j] == OptionTypeEnum.kMAX_HP_PLUS)
                                    {
                                        itemHpPlus += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_PLUS, slotItemTable.OptionPoint[j], 0);
                                    }
                                    else if (slotItemTable.OptionType[j] == OptionTypeEnum.kMAX_HP_RATE)
                                    {
                                        itemHpRate += itemtableData.GetOptionPointWithType(OptionTypeEnum.kMAX_HP_RATE, slotItemTable.OptionPoint[j], 0);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            int AwakeAttackAdd = 0;
            int AwakeDefenseAdd = 0;
            int AwakeDefenseHPAdd = 0;
            int AwakeAttackRate = 0;
            // Uses only the hero's own AwakeLevel, with 0 meaning no awakening bonus. As
            // elsewhere, AwakeAttackRate later goes into all three rates.
            if (hero.AwakeLevel != 0)
            {
                HeroAwakenTableData awakeTableData2 = HeroAwakenTable.GetPropertyFromAwakeLevel(hero.AwakeLevel);
                AwakeAttackAdd = awakeTableData2.AttAmountA;
                AwakeDefenseHPAdd = awakeTableData2.AttAmountH;
                AwakeDefenseAdd = awakeTableData2.AttAmountD;
                AwakeAttackRate = awakeTableData2.AttAmount;
            }
            
            // 8.14 길드 스킬 효과 추가
            int guildattackPlus = 0;
            int guilddefencePlus = 0;
            int guildmaxHpPlus = 0;

            int guildattackRate = 0;
            int guilddefenceRate = 0;
            int guildHpRate = 0;

            // Guild bonuses always come from the guild levels on
            // SomeoneUI.Instance._prSomeoneHero, with no guild-id check. That object must describe
            // the same player as hero.
            guildattackPlus = GuildAtlarUIManager.Instance.GetGuildSkillPlusByID(SomeoneUI.Instance._prSomeoneHero.GuildAttackLevel);
            guilddefencePlus = GuildAtlarUIManager.Instance.GetGuildSkillPlusByID(SomeoneUI.Instance._prSomeoneHero.GuildDefenceLevel);
            guildmaxHpPlus = GuildAtlarUIManager.Instance.GetGuildSkillPlusByID(SomeoneUI.Instance._prSomeoneHero.GuildHpLevel);

            guildattackRate = GuildAtlarUIManager.Instance.GetGuildSkillRateByID(SomeoneUI.Instance._prSomeoneHero.GuildAttackLevel);
            guilddefenceRate = GuildAtlarUIManager.Instance.GetGuildSkillRateByID(SomeoneUI.Instance._prSomeoneHero.GuildDefenceLevel);
            guildHpRate = GuildAtlarUIManager.Instance.GetGuildSkillRateByID(SomeoneUI.Instance._prSomeoneHero.GuildHpLevel);

            // 인연
            itemAttackRate += hero.FetterAtkRate;
            itemDefenceRate += hero.FetterDefRate;
            itemHpRate += hero.FetterHpRate;

            // Trait, awake and guild rates are summed into the item rates here, whether or not a
            // break row exists.
            itemAttackRate += basicAttackRate + AwakeAttackRate + guildattackRate;
            itemDefenceRate += basicDepenseRate + AwakeAttackRate + guilddefenceRate;
            itemHpRate += basicHpRate + AwakeAttackRate + guildHpRate;

            // 돌파(승급)
            HeroBreakData breakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(hero.breakLevel);
            // When a break row exists, the flat break bonuses are added, and each rate also gains
            // the sum of the trait rate, AwakeAttackRate and BreakRate.
            if (breakData != null)
            {
                itemAtkPlus += breakData.BreakAtkPlus;
                itemDefencePlus += breakData.BreakDefencePlus;
                itemHpPlus += breakData.BreakHPPlus;
                itemAttackRate += basicAttackRate + AwakeAttackRate + breakData.BreakRate;
                itemDefenceRate += basicDepenseRate + AwakeAttackRate + breakData.BreakRate;
                itemHpRate += basicHpRate + AwakeAttackRate + breakData.BreakRate;
            }

            HeroUIConst.HeroStatus status = new HeroUIConst.HeroStatus();
            int Level_Coefficient = GlobalTable.GetNote("Level_Coefficient");

            int levelAttack = 0;
            int levelDefense = 0;
            int levelHp = 0;
            LevelTableData levelTableData = LevelTable.GetPropertyFromLevel(level);
            if (levelTableData != null)
            {
                levelAttack = levelTableData.LevelAtkPlus;
                levelDefense = levelTableData.LevelDefencePlus;
                levelHp = levelTableData.LevelHPPlus;
            }

            int enchantAttack = 0;
            int enchantDefense = 0;
            int enchantHp = 0;
            ExpUpGradeTableData enchantData = ExpUpGradeTable.GetPropertyFromLevel(enchant);
            if (enchantData != null)
            {
                enchantAttack = enchantData.EnhanceAtkPlus;
                enchantDefense = enchantData.EnhanceDefencePlus;
                enchantHp = enchantData.EnhanceHPPlus;
            }

            float starAttack = 0;
            float starDefense = 0;
            float starHp = 0;

            if (heroData != null)
            {
                starAttack = heroData.StarAtkPlus + (float)System.Math.Floor((float)((attack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * heroData.StarAtkRate / 10000.0f));
                starDefense = heroData.StarDefencePlus + (float)System.Math.Floor((float)((depense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * heroData.StarDefenceRate / 10000.0f));
                starHp = heroData.StarHPPlus + (float)System.Math.Floor((float)((hp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f) * heroData.StarHPRate / 10000.0f));
            }

            // Account points come from _prSomeoneHero rather than UserInfo, so the viewed player's
            // own bonuses are used. Otherwise the formula matches the HeroInfo path: a floored
            // base, scaled by the rate total, plus unfloored flats.
            status.attack = (float)System.Math.Floor((float)((attack / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + itemAttackRate / 10000.0f) + itemAtkPlus + SomeoneUI.Instance._prSomeoneHero.attackPoint + basicattackAdd + AwakeAttackAdd + guildattackPlus + levelAttack + enchantAttack + starAttack;
            status.defense = (float)System.Math.Floor((float)((depense / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + itemDefenceRate / 10000.0f) + itemDefencePlus + SomeoneUI.Instance._prSomeoneHero.defencePoint + basicdepenseAdd + AwakeDefenseAdd + guilddefencePlus + levelDefense + enchantDefense + starDefense;
            status.hp = (float)System.Math.Floor((float)((hp / 100.0f) * (1.0f + (level * Level_Coefficient) / 10000.0f) * (1.0f + (enchant * enchantRate) / 10000.0f))) * (1.0f + itemHpRate / 10000.0f) + itemHpPlus + SomeoneUI.Instance._prSomeoneHero.hp + basichpAdd + AwakeDefenseHPAdd + guildmaxHpPlus + levelHp + enchantHp + starHp;

            return status;
        }
        else
        {
            Debug.Log("There is no HeroInfo data");
        }

        return null;
    }

    /// <summary>
    /// Combat power for an owned hero. Attack, defense and HP are weighted by GlobalTable notes,
    /// then scaled in 1/10000 units by skill levels, attribute item grade and socketed gem grades,
    /// and truncated to int. Returns 0 for a null hero or when no stats come back. The weight rows
    /// are read without null checks, so they must exist.
    /// </summary>
    public int GetHeroFightRatio(HeroInfo _aHero)
    {
        if (_aHero == null)
        {
            return 0;
        }
        int att = Table<GlobalTableData>.GetProperty("CombatCapability_Attack").Note;
        int def = Table<GlobalTableData>.GetProperty("CombatCapability_Defense").Note;
        int hp = Table<GlobalTableData>.GetProperty("CombatCapability_HP").Note;
        int skill = Table<GlobalTableData>.GetProperty("CombatCapability_SkillGrade_Count").Note;
        int attribute = Table<GlobalTableData>.GetProperty("CombatCapability_AttributeGrade").Note;
        int slot = Table<GlobalTableData>.GetProperty("CombatCapability_GemGrade").Note;
        float FightRatio = 0;
        HeroUIConst.HeroStatus HeroStatus = HeroUIDataManager.Instance.HeroStatus(_aHero);
        if (HeroStatus == null)
        {
            return 0;
        }

        // Example: stats of 100, 50 and 1000 with weights 3, 2 and 1 give 300 + 100 + 1000 = 1400
        // before the scaling factors.
        FightRatio = HeroStatus.attack * att + HeroStatus.defense * def + HeroStatus.hp * hp;

        int skillRatio = 0;
        // Each table skill counts its learned level plus one, and a skill missing from skill_list
        // counts as 1. Example: three skills at levels 2, 0 and unlearned sum to 3 + 1 + 1 = 5.
        // With a skill note of 200, power is multiplied by 1 + 1000 / 10000 = 1.1.
        for (int i = 0; i < _aHero.tableData.SkillCount; i++)
        {
            int skilllevel = 0;
            _aHero.skill_list.TryGetValue(_aHero.tableData.SkillID[i], out skilllevel);
            skilllevel++;
            skillRatio += skilllevel;
        }
        FightRatio *= (1 + (skillRatio * skill) / 10000.0f);

        // The attribute item's table Grade scales power by 1 + Grade × attribute / 10000. If the
        // attribute id has no ItemTable row, this factor is skipped.
        ItemTableData attItem = ItemTable.GetProperty(_aHero.attribute_id);
        if (attItem != null)
        {
            FightRatio *= (1 + (attItem.Grade * attribute) / 10000.0f);
        }

        // Gem grades from all nine equipment slots are summed into slotRatio, then applied once as
        // 1 + slotRatio × slot / 10000.
        int slotRatio = 0;
        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.weapon_id), ref slotRatio);
        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.armor_id), ref slotRatio);
        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.shield_id), ref slotRatio);
        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.helmet_id), ref slotRatio);
        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.shoes_id), ref slotRatio);
        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.accessory_id), ref slotRatio);

        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.necklace_id), ref slotRatio);
        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.ring_id), ref slotRatio);
        getSlotArray(ItemInven.Instance.GetItemInfo(_aHero.bracelet_id), ref slotRatio);

        FightRatio *= (1 + (slotRatio * slot) / 10000.0f);

        // The cast truncates toward zero, so 1539.9 becomes 1539.
        return (int)FightRatio;
    }

    /// <summary>
    /// Adds the table Grade of every socketed gem on the item to slotRatio. A null item, an empty
    /// slot (0 or less) or a gem id missing from ItemTable adds nothing.
    /// </summary>
    private void getSlotArray(ItemInfo item, ref int slotRatio)
    {
        ItemTableData slotItemTable = null;
        if (item == null)
        {
            return;
        }
        for (int i = 0; i < item.Slot.Length; i++)
        {
            if (item.Slot[i] > 0)
            {
                slotItemTable = ItemTable.GetProperty(item.Slot[i]);
                if (slotItemTable != null)
                {
                    slotRatio += slotItemTable.Grade;
                }
            }
        }
    }

    /// <summary>
    /// Maps a power value to a bonus using the first OutputPromote row whose range, PowerLowerLimit
    /// inclusive to PowerTopLimit exclusive, contains it, with integer division. Example: fight
    /// 12500 in a row starting at 10000 with coefficients 100 and 150 gives 2500 / 100 + 150 - 100
    /// = 75. A negative fight or no matching row returns 0.
    /// </summary>
    public int GetHeroFightRatioPlus(int fight)
    {
        if (fight < 0)
        {
            return 0;
        }
        OutputPromoteTableData fes = System.Array.Find(Table<OutputPromoteTableData>.DataList, rhs => rhs.PowerLowerLimit <= fight && rhs.PowerTopLimit > fight);
        if (fes == null)
        {
            return 0;
        }
        return ((fight - fes.PowerLowerLimit) / fes.AdditionCoefficient1 + fes.AdditionCoefficient2) - 100;
    }

    /// <summary>
    /// Same weighting as GetHeroFightRatio, applied to another player's hero. It first writes
    /// fetter rates onto the SomeoneInfo, which SomeoneHeroStatusGet then reads, so this order must
    /// be kept. Only three equipment entries feed the gem factor, and the attribute factor reads
    /// attributeInfo directly instead of looking up an id.
    /// </summary>
    public int GetSomeHeroFightRatio(SomeoneInfo _aHero)
    {
        if (_aHero == null)
        {
            return 0;
        }
        int att = Table<GlobalTableData>.GetProperty("CombatCapability_Attack").Note;
        int def = Table<GlobalTableData>.GetProperty("CombatCapability_Defense").Note;
        int hp = Table<GlobalTableData>.GetProperty("CombatCapability_HP").Note;
        int skill = Table<GlobalTableData>.GetProperty("CombatCapability_SkillGrade_Count").Note;
        int attribute = Table<GlobalTableData>.GetProperty("CombatCapability_AttributeGrade").Note;
        int slot = Table<GlobalTableData>.GetProperty("CombatCapability_GemGrade").Note;
        float FightRatio = 0;

        HeroTableData hero = HeroTable.GetProperty(_aHero.hero_table_id);
        // fetter[0], [1] and [2] are stored as the attack, defense and HP fetter rates. They are
        // computed from SomeoneUI.Instance.AllData rather than the local inventory.
        int[] fetter = HeroInven.Instance.GetOtherHeroFetterRate(hero, SomeoneUI.Instance.AllData);
        _aHero.FetterAtkRate = fetter[0];
        _aHero.FetterDefRate = fetter[1];
        _aHero.FetterHpRate = fetter[2];

        HeroUIConst.HeroStatus HeroStatus = HeroUIDataManager.Instance.SomeoneHeroStatus(_aHero, hero);
        if (HeroStatus == null)
        {
            return 0;
        }

        FightRatio = HeroStatus.attack * att + HeroStatus.defense * def + HeroStatus.hp * hp;

        int skillRatio = 0;
        // Skill counting matches the owned-hero version: each skill of the table row counts its
        // level in the viewed hero's skill_list plus one.
        for (int i = 0; i < hero.SkillCount; i++)
        {
            int skilllevel = 0;
            _aHero.skill_list.TryGetValue(hero.SkillID[i], out skilllevel);
            skilllevel++;
            skillRatio += skilllevel;
        }
        FightRatio *= (1 + (skillRatio * skill) / 10000.0f);

        // The attribute grade comes from attributeInfo.tableData. When attributeInfo is null, no
        // attribute factor is applied.
        if (_aHero.attributeInfo != null)
        {
            FightRatio *= (1 + (_aHero.attributeInfo.tableData.Grade * attribute) / 10000.0f);
        }

        int slotRatio = 0;
        getSlotArray(_aHero.weaponInfo, ref slotRatio);
        getSlotArray(_aHero.armorInfo, ref slotRatio);
        getSlotArray(_aHero.accessoryInfo, ref slotRatio);
        FightRatio *= (1 + (slotRatio * slot) / 10000.0f);

        return (int)FightRatio;
    }
}
