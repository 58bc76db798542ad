/*
 * Shows one side's duel header: nickname, icon, the hero currently fighting in a main slot with
 * its power, and the waiting heroes in a row of smaller slots. setUp fills everything from a
 * HeroDuelUserInfo and a sort index, and ChangeHeroSlot later swaps the hero with the next index
 * into the main slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroDuelTopInfo : MonoBehaviour {

    public UISprite icon;
    public UILabel nickName;
    public UILabel power;
    public PvpTeamHeroSlot mainHeroSlot;

    public UITable _root;
    public GameObject _rootPrefeb;
    public List<PvpTeamHeroSlot> HeroSlots = new List<PvpTeamHeroSlot>();

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    #region Initialize Function
    public void setUp(HeroDuelUserInfo info, int Index) {
        nickName.text = info.nick_name;
        // The icon always comes from the first hero in heros, whatever is shown in the main slot.
        icon.spriteName = HeroTable.GetProperty(info.heros[0].hero_table_id).IconID;

        SetHeroSlot(info, Index);
    }

    /// <summary>
    /// Heroes whose sortIndex equals Index go to the main slot and set the power label. The others
    /// fill HeroSlots in order, reusing slots already made and adding one from the prefab when the
    /// list is short. Slots are never removed, so slots past the current count keep earlier data.
    /// heroCharacter must already be built, since each slot receives heroCharacter[i].
    /// </summary>
    public void SetHeroSlot(HeroDuelUserInfo info, int Index) {
        int heroNum = 0;
        int heroPower = 0;
        for (int i = 0; i < info.heros.Length; i++) {
            heroPower = info.heros[i].power;
            if (info.heros[i].sortIndex == Index) {
                mainHeroSlot.SetHeroDuelHeroSlot(info.heroCharacter[i], true, info.heros[i].sortIndex, heroPower, 0);
                power.text = string.Format("{0}{1}", InGameMessageTable.GetPropertyFromLanguage("HeroDuel_Fighting_Power"), heroPower);
            }
            else {
                //ui slot 추가
                if (heroNum <= HeroSlots.Count-1) {
                    HeroSlots[heroNum].SetHeroDuelHeroSlot(info.heroCharacter[i], false, info.heros[i].sortIndex, heroPower, 0);
                }
                else {
                    PvpTeamHeroSlot slot = NGUITools.AddChild(_root.gameObject, _rootPrefeb).GetComponent<PvpTeamHeroSlot>();
                    slot.gameObject.name = "PvpTeamHeroSlot" + heroNum;

                    HeroSlots.Add(slot);
                    HeroSlots[heroNum].SetHeroDuelHeroSlot(info.heroCharacter[i], false, info.heros[i].sortIndex, heroPower, 0);
                }
                
                heroNum++;
            }
        }

        // The table lays out the slots again so any newly added ones are placed.
        _root.repositionNow = true;
    }
    #endregion

    /// <summary>
    /// Swaps the waiting slot whose heroDuelIndex equals Index with the main slot, with powers
    /// moving along. With main on index 1 and a slot on 2, calling with 2 leaves main on 2 and that
    /// slot on 1. Nothing changes if no slot has that index.
    /// </summary>
    public void ChangeHeroSlot(HeroDuelUserInfo info, int Index) {
        int sortIndex = 0;
        HeroCharacter character = null;
        int character_power = 0;

        for (int i = 0; i < HeroSlots.Count; i++) {
            if (HeroSlots[i].heroDuelIndex == Index) {

                // 바뀌기 전 값 임시저장
                sortIndex = mainHeroSlot.heroDuelIndex;
                character = mainHeroSlot._hero;
                character_power = mainHeroSlot.heroDuelPower;

                //바뀌어 들어오는 값 set
                mainHeroSlot.SetHeroDuelHeroSlot(HeroSlots[i]._hero, true, HeroSlots[i].heroDuelIndex, HeroSlots[i].heroDuelPower, 0);
                power.text = string.Format("{0}{1}", InGameMessageTable.GetPropertyFromLanguage("HeroDuel_Fighting_Power"), HeroSlots[i].heroDuelPower);

                //바뀐 값 밑에 slot으로 옮김
                HeroSlots[i].SetHeroDuelHeroSlot(character, false, sortIndex, character_power, 0);
            }
        }
    }
}
