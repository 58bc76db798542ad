/*
 * Fills one side of the ghost train battle header. For the player side, it shows the nickname, the
 * first hero's icon and a power total summed over the currently selected preset party. For the
 * other side, it shows the first guard monster's name and icon and the FightNumber from the
 * current layer's table row. Both sides then fill the hero slots from the matching character
 * array.
 */
using System.Collections.Generic;
using UnityEngine;

public class GhostTrainTopInfo : MonoBehaviour
{
    public UISprite icon;
    public UILabel nickName;
    public UILabel power;
    public PvpTeamHeroSlot[] HeroSlots;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setUp(GhostTrainUserInfo info, bool isHero)
    {
        if (isHero)
        {
            nickName.text = info.nick_name;
            icon.spriteName = HeroTable.GetProperty(info.heros[0].hero_table_id).IconID;
            int fight = 0;
            // The power total comes from the preset party chosen by selectPartyNumber, not from
            // info.heros. Its hero ids are copied, then each hero's fight ratio is added up.
            int presetIndex = HeroInven.Instance.HeroInvenData.selectPartyNumber;
            List<int> _heroIDs = new List<int>();
            //获取当前预设队伍英雄ID
            for (int i = 0; i < HeroInven.Instance.HeroInvenData.party[presetIndex].Length; i++)
            {
                _heroIDs.Add(HeroInven.Instance.HeroInvenData.party[presetIndex][i]);

            }
            for (int i = 0; i < _heroIDs.Count; i++)
            {
                HeroInfo _hero = null;
                _hero = HeroInven.Instance.GetHeroInfo(_heroIDs[i]);
                fight += HeroUIDataManager.Instance.GetHeroFightRatio(_hero);
            }
            power.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PK_Power"), fight);
        }
        else
        {
            // Only the first guard entry supplies the name and icon.
            nickName.text = MonsterTable.GetProperty(GhostTrainUIManager.Instance.ghostTrainBattle.guardDatas[0]).Name;
            icon.spriteName = MonsterTable.GetProperty(GhostTrainUIManager.Instance.ghostTrainBattle.guardDatas[0]).IconID;
            power.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("GhostTrain_PK_Power"), Table<HeroPagodaTableData>.GetProperty(GhostTrainUIManager.Instance.CurLayerNum).FightNumber);
        }
        SetupSlots(info, isHero);
    }

    public void SetupSlots(GhostTrainUserInfo info, bool isHero)
    {
        // The loop runs over HeroSlots, so heroCharacter or monsterCharacter needs at least that
        // many entries.
        for (int i = 0; i < HeroSlots.Length; i++)
        {
            if (isHero)
            {
                HeroSlots[i].SetGhostTrainHeroSlot(info.heroCharacter[i]);
            }
            else
            {
                HeroSlots[i].SetGhostTrainHeroSlot(info.monsterCharacter[i]);
            }
        }
    }
}
