/*
 * Fills a hero detail panel for the hero card currently selected in HeroUIEquipInfo. It shows the
 * name, title, grade, level, enchant, role, combat stats, an experience bar and one icon per skill
 * slot. Show calls the base Show and then ShowInfoHero, which looks the hero up in HeroInven and
 * hides the panel again when no card is selected or no hero is found. ShowSkills caches the
 * resolved skill rows in _skillDatas. The OnClickSkill handlers read that cache to open a CommonUI
 * tooltip at the slot's screen position, and Hide closes that tooltip when CommonUI's stage 1 is
 * active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroUIEquipInfoHero : HeroUIEquipBase
{

    /// <summary>
    /// The order must follow the keys array in Localization, which is indexed by the same position,
    /// so this array may hold at most seven entries.
    /// </summary>
    public UILabel[] _staticLabels;                 // 0 - NGUI 라벨들

    public UILabel _lblHeroName;                    // 1 - 이름
    public UILabel _lblHeroTitle;                   // 2 - 작위
    public UILabel _lblHeroGrade;                   // 3 - 성급
    public UISprite _expImage;                      // 4 - 경험치 바
    public UILabel _lblHeroLevel;                   // 5 - 레벨
    public UILabel _lblHeroLevelPercent;            // 6 - 레벨 퍼센트
    public UILabel _lblHeroEnchant;                 // 7 - 강화수치
    public UILabel _lblHeroType;                    // 8 - 역할군
    public UILabel _lblHeroAttack;                  // 9 - 공격력
    public UILabel _lblHeroDefense;                 // 10 - 방어력
    public UILabel _lblHeroHP;                      // 11 - 체력

    public UnityEngine.Camera _mainCamera; // 툴팁 메세지 카메라

    public UISprite[] _skillSlots;                  // 0 - 스킬 슬롯
    public BoxCollider[] _skillColliders;                 // - 스킬 슬롯 콜라이더

    /// <summary>
    /// Kept parallel to _skillSlots and rebuilt by ShowSkills; a null entry means clicking that
    /// slot opens no tooltip.
    /// </summary>
    public SkillTableData[] _skillDatas; // 조회된 스킬 데이터

    /// <summary>
    /// Indexed like _skillSlots; each position is converted to screen space through _mainCamera
    /// when its slot is clicked.
    /// </summary>
    public GameObject[] _skillPositions; // 툴팁이 발생할 위치

    void Start()
    {
        Localization();
    }

    // 로컬 작업
    public void Localization()
    {
        // Key i localizes _staticLabels[i], so reordering either side mislabels the panel.
        string[] keys = 
        {
            "Type", 
            "Level",
            "Enchant",
            "Text_HeroUI_Info_Skill",
            "Attack",
            "Defense",
            "HP",
        };

        string msg = string.Empty;
        string errorMsg = string.Empty;

        for(int i = 0; i < _staticLabels.Length; i++)
        {
            // A null label is logged with its index and skipped; the remaining labels are still
            // processed.
            if(_staticLabels[i] != null && null != keys[i])
            {
                msg = InGameMessageTable.GetPropertyFromLanguage(keys[i]);

                // When no translation comes back, the label keeps whatever text it already had.
                if(!string.IsNullOrEmpty(msg))
                {
                    _staticLabels[i].text = msg;
                }
                else
                {
                    errorMsg += string.Format("{0}\n", keys[i]);
                }
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }
    }

    /// <summary>
    /// 창을 보여준다
    /// </summary>
    public override void Show()
    {
        base.Show();
        ShowInfoHero();
    }

    public override void Hide()
    {
        base.Hide();

        // The length check keeps index 1 in range before its active state is read.
        if(null != CommonUI.Instance && 1 < CommonUI.Instance._stages.Length &&
            CommonUI.Instance._stages[1].activeSelf)
        {
            CommonUI.Instance.OnClickToolTip();
        }
    }

    public void Close()
    {
        Hide();
    }

    /// <summary>
    /// 정보를 보여준다
    /// </summary>
    public void ShowInfoHero()
    {
        // A SelectHeroCard of zero or below counts as no selection; this case and a failed
        // inventory lookup both hide the panel.
        if(null != HeroUIEquipInfo.Instance && 0 < HeroUIEquipInfo.Instance.SelectHeroCard)
        {
            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(HeroUIEquipInfo.Instance.SelectHeroCard);

            if(null != heroInfo)
            {
                SwitchStage(1);
                _lblHeroTitle.text = heroInfo.tableData.Title;
                _lblHeroName.text = heroInfo.tableData.Name;
                _lblHeroGrade.text = heroInfo.tableData.Grade.ToString();

                // N0 drops decimals and adds group separators, so 12345 shows as "12,345" under a
                // culture that uses commas.
                HeroUIConst.HeroStatus status = HeroUIDataManager.Instance.HeroStatus(heroInfo);
                if(null != status)
                {
                    _lblHeroAttack.text = status.attack.ToString("N0");
                    _lblHeroDefense.text = status.defense.ToString("N0");
                    _lblHeroHP.text = status.hp.ToString("N0");
                }
                else
                {
                    // Clearing the stats keeps the previous hero's numbers from remaining on
                    // screen.
                    _lblHeroAttack.text = string.Empty;
                    _lblHeroDefense.text = string.Empty;
                    _lblHeroHP.text = string.Empty;
                    Debug.Log("[Error/HeroEquipInfoHero] The Hero status null");
                }

                _lblHeroType.text = heroInfo.tableData.HeroTypeToString;
                // The enchant value gets a leading plus sign, so 3 shows as "+3".
                _lblHeroEnchant.text = string.Format("+{0}", heroInfo.enchant);
                _lblHeroLevel.text = heroInfo.level.ToString();

                ExpGuage(heroInfo);
                ShowSkills(heroInfo);
            }
            else
            {
                Hide();
            }
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// eXP게이지
    /// </summary>
    private void ExpGuage(HeroInfo hero)
    {
        int exp = 0;
        int grade = hero.tableData.Grade;

        // 최대 도달
        if(Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note <= hero.level)
        {
            _expImage.fillAmount = 1f;
            _lblHeroLevelPercent.text = "(Max)";

            return;
        }

        // Progress is measured against the row for the next level, and LevelUpExp is indexed by
        // grade - 1. The grade must therefore lie between 1 and the MaxGrade setting and must not
        // exceed the array length.
        LevelTableData levelExpData = System.Array.Find(Table<LevelTableData>.DataList, (levelData) => { return levelData.Level == hero.level + 1; });
        if(null != levelExpData && 0 < grade && grade <= Table<GlobalTableData>.GetProperty("MaxGrade").Note && grade <= levelExpData.LevelUpExp.Length)
        {
            exp = levelExpData.LevelUpExp[grade - 1];

            // Example: hero.exp 250 against a required 1000 gives 0.25, a quarter-filled bar and
            // "(25%)"; the int cast truncates, so 0.999 shows "(99%)".
            float progress = hero.exp / (float)exp;
            _expImage.fillAmount = progress;
            _lblHeroLevelPercent.text = string.Format("({0}%)", (int)(progress * 100f));

        }
        else
        {
            // Used when the next level has no row or the grade is out of range.
            _expImage.fillAmount = 0f;
            _lblHeroLevelPercent.text = "(-)";
        }
    }

    /// <summary>
    /// 스킬을 보여준다
    /// </summary>
    private void ShowSkills(HeroInfo info)
    {
        HeroTableData table = info.tableData;

        if(null != table && null != _skillSlots && null != SkillTable.Instance.Table)
        {
            int skillCount = table.SkillCount;
            int slots = _skillSlots.Length;

            // Starts as a copy of the base skill IDs; an entry is overwritten with the resolved
            // row's ID, so when lookup fails the log reports the base ID.
            int[] skillServerID = new int[table.SkillID.Length];

            for(int i = 0; i < table.SkillID.Length; i++)
            {
                skillServerID[i] = table.SkillID[i];
            }

            if(null == _skillDatas)
            {
                _skillDatas = new SkillTableData[_skillSlots.Length];
            }

            // Clearing every cached entry prevents a slot from showing the tooltip of a previously
            // displayed hero.
            System.Array.Clear(_skillDatas, 0, _skillDatas.Length);

            SkillTableData data = null;

            // A hero without a skill list gets one with each base skill at grade 0, stored on the
            // HeroInfo itself; this relies on SkillID holding at least SkillCount entries.
            if(null == info.skill_list)
            {
                info.skill_list = new Dictionary<int, int>();
                for(int j = 0; j < info.tableData.SkillCount; j++)
                {
                    info.skill_list.Add(info.tableData.SkillID[j], 0);
                }
            }

            for(int i = 0; i < slots; i++)
            {
                // Slots below SkillCount are filled, and later slots are hidden together with
                // their colliders. A failed lookup leaves the slot's active state and icon as they
                // were, but with no cached data.
                if(i < skillCount )
                {
                    int grade = 0;
                    // A skill missing from the list leaves grade at 0.
                    info.skill_list.TryGetValue(table.SkillID[i], out grade);

                    data = info.GetSkillDataFromGrade(table.SkillID[i], grade);

                    if(null != data)
                    {
                        skillServerID[i] = data.ID;

                        _skillSlots[i].gameObject.SetActive(true);
                        _skillColliders[i].gameObject.SetActive(true);

                        _skillSlots[i].spriteName = data.IconNO;
                        _skillDatas[i] = data;
                    }
                    else
                    {
                        Debug.Log(string.Format("Not found skill : [{0}]", skillServerID[i] ));
                    }

                }
                else
                {
                    _skillSlots[i].gameObject.SetActive(false);
                    _skillColliders[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 스킬버튼
    /// </summary>
    public void OnClickSkill1()
    {
        // The four click handlers differ only in the index, 0 to 3, which must be valid for
        // _skillDatas and _skillPositions. The tooltip receives the skill's name and text, the
        // camera name, and the slot's screen point.
        int skillNumber = 0;

        if(null != _skillDatas[skillNumber] && null != CommonUI.Instance)
        {
            CommonUI.Instance.ToolTip(
                _skillDatas[skillNumber].Name,
                _skillDatas[skillNumber].ToolTip,
                _mainCamera.name,
                _mainCamera.WorldToScreenPoint(_skillPositions[skillNumber].transform.position)
                );
        }
    }

    /// <summary>
    /// Same as OnClickSkill1, for the second slot.
    /// </summary>
    public void OnClickSkill2()
    {
        int skillNumber = 1;

        if (null != _skillDatas[skillNumber] && null != CommonUI.Instance)
        {
            CommonUI.Instance.ToolTip(
                _skillDatas[skillNumber].Name,
                _skillDatas[skillNumber].ToolTip,
                _mainCamera.name,
                _mainCamera.WorldToScreenPoint(_skillPositions[skillNumber].transform.position)
                );
        }
    }

    /// <summary>
    /// Same as OnClickSkill1, for the third slot.
    /// </summary>
    public void OnClickSkill3()
    {
        int skillNumber = 2;

        if (null != _skillDatas[skillNumber] && null != CommonUI.Instance)
        {
            CommonUI.Instance.ToolTip(
                _skillDatas[skillNumber].Name,
                _skillDatas[skillNumber].ToolTip,
                _mainCamera.name,
                _mainCamera.WorldToScreenPoint(_skillPositions[skillNumber].transform.position)
                );
        }
    }

    /// <summary>
    /// Same as OnClickSkill1, for the fourth slot.
    /// </summary>
    public void OnClickSkill4()
    {
        int skillNumber = 3;

        if (null != _skillDatas[skillNumber] && null != CommonUI.Instance)
        {
            CommonUI.Instance.ToolTip(
                _skillDatas[skillNumber].Name,
                _skillDatas[skillNumber].ToolTip,
                _mainCamera.name,
                _mainCamera.WorldToScreenPoint(_skillPositions[skillNumber].transform.position)
                );
        }
    }
}
