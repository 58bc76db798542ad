/*
 * Shows short popup messages on one label by playing the "fightAni" clip, mostly the gain or loss
 * in fight ratio after equipping, enchanting, evolving, levelling skills or changing a team. Most
 * hero methods compare a fresh ratio with the stored heroFightRatio baseline and then move the
 * baseline up to it. A difference of zero hides the label and leaves the baseline alone. The equip
 * methods write an item id into the hero's slot in HeroInven before measuring the ratio. Lists of
 * messages queue in strWordsList, and the PlayAni coroutine shows them half a second apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FightRatioUI : MonoBehaviour
{
	/// <summary>
	/// Set only by the first instance to wake, so a later copy does not replace it.
	/// </summary>
	public static FightRatioUI Instance;

	public UILabel equipUp_FightRatio;

    [Header("NewAnim")]
    public UILabel newAnimLable;
    public UISprite icon;

	/// <summary>
	/// Baseline ratio of the hero being edited. It is compared with new values and replaced after
	/// each nonzero change is shown.
	/// </summary>
	public int heroFightRatio; 
	public int heroUid;

    /// <summary>
    /// Per-hero baselines for the adventure team, indexed like PlayerManager's heroes.
    /// </summary>
    public List<int> herosFightRatio;
    /// <summary>
    /// Queue of messages waiting for PlayAni; index 0 is shown next.
    /// </summary>
    public List<string> strWordsList = new List<string>();

    void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
    }

    // 2014.01.07 皮膚展開
    public void PlayAniation(List<string> animationStr)
    {
        // Appends to the queue, then restarts the coroutine by name so only one runner drains it.
        // Messages already queued are kept.
        strWordsList.AddRange(animationStr);
        StopCoroutine("PlayAni");
        StartCoroutine("PlayAni");
    }

    public void PlayAniation(string animationStr)
    {
        equipUp_FightRatio.text = animationStr;
        PlayerAni("fightAni");
        
    }

    /// <summary>
    /// Stops a clip that is playing so the named clip restarts from its first frame.
    /// </summary>
    private void PlayerAni(string name)
    {
        Animation theAni = GetComponent<Animation>();
        if (!theAni.isPlaying)
        {
            theAni.Play(name);
        }
        else
        {
            theAni.Stop();
            theAni.Play(name);
        }
    }

    public void PlayNewAnimation(string animationStr,bool isUp = true)
    {
        newAnimLable.text = animationStr;
        // The arrow sprite follows isUp; the text is shown as given.
        if (isUp)
        {
            icon.spriteName = "arrow_account_up";
        } else
        {
            icon.spriteName = "arrow_account_down";
        }
        PlayerAni("NewAnim");
    }

    /// <summary>
    /// Sums the ratios of heroes in one team. Ids of 0 or below, and ids not found in HeroInven,
    /// add nothing. For example, [12, 0, 7] gives ratio(12) + ratio(7).
    /// </summary>
    int GetFightRatio(int[] members)
    {
        int heroUid = 0;
        HeroInfo heroInfo;
        int fightRatio = 0;

        for (int i = 0; i < members.Length; i++)
        {
            heroUid = members[i];
            if (heroUid > 0 && HeroInven.Instance.GetHeroInfo(heroUid, out heroInfo))
            {
                fightRatio = fightRatio + HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);
            }
        }

        return fightRatio;
    }

    IEnumerator PlayHeroEnchantSuccess(HeroInfo _HeroInfo01)
    {
        // 如果玩家嗑大條動畫就不管它(跳魔力動畫)
        Animation anim = GetComponent<Animation>();
        // Polls once per FixedUpdate until the current clip ends; a missing Animation skips the
        // wait.
        while(anim != null && anim.isPlaying)
        {
            yield return new WaitForFixedUpdate();
        }

        PlayHeroBattleNum(_HeroInfo01);
    }

    void PlayHeroBattleNum(HeroInfo HeroInfo01)
    {
        /// 嘗試停止大條動畫
		if(HeroUIUP.Instance != null && HeroUIUP.Instance._isLevelupUpdata)
			HeroUIUP.Instance._isLevelupUpdata = false;

        if (HeroUIStateUP.Instance != null && HeroUIStateUP.Instance._isUpdata)
            HeroUIStateUP.Instance._isUpdata = false;


        int fightRatio01 = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInfo01);
        // Positive differences use the plus format and negative ones the reduce format, and the
        // value is passed signed. For example, 1500 against a baseline of 1200 gives 300.
        int colorWordSub = fightRatio01 - heroFightRatio;

        if (colorWordSub == 0)
        {
            equipUp_FightRatio.gameObject.SetActive(false);
            return;
        }
        else if (colorWordSub > 0)
        {
            string colorWord = string.Format(HeroInfo01.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioPlusColor"), colorWordSub);

            equipUp_FightRatio.text = colorWord;
        }
        else
        {
            string colorWord = string.Format(HeroInfo01.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioReduceColor"), colorWordSub);

            equipUp_FightRatio.text = colorWord;
        }

        heroFightRatio = fightRatio01;

        // Stops first so the popup restarts even if the clip is still running.
        GetComponent<Animation>().Stop();
        GetComponent<Animation>().Play("fightAni");
    }

    // 2014.01.14 公會技能戰鬥力展開
    public void SetGuildSkillFightRatio(string tip)
    {
        // Wraps the tip in an NGUI red colour code.
        equipUp_FightRatio.text = string.Format("[FF0000]{0}", tip);
        GetComponent<Animation>().Play("fightAni");
    }
	/// <summary>
	/// Compares team teamNum before and after a change. It uses team formats without a hero name
	/// and leaves heroFightRatio untouched.
	/// </summary>
	public void SetFightRatio(int[][] preTeam, int[][] aftTeam, int teamNum)
	{
		int fightRatioPre = GetFightRatio(preTeam[teamNum]);
		int fightRatioAft = GetFightRatio(aftTeam[teamNum]);
		int colorWordSub = fightRatioAft - fightRatioPre;
		
		if (colorWordSub == 0)
		{
			equipUp_FightRatio.gameObject.SetActive(false);		
			return;
		}
		else if (colorWordSub > 0)
		{
			string colorWord = string.Format(InGameMessageTable.GetPropertyFromLanguage("TeamFightRatioPlusColor"), colorWordSub);
			equipUp_FightRatio.text = colorWord;
		}
		else
		{
			string colorWord = string.Format(InGameMessageTable.GetPropertyFromLanguage("TeamFightRatioReduceColor"), colorWordSub);
			equipUp_FightRatio.text = colorWord;
		}
		
		GetComponent<Animation>().Play("fightAni");
	}
    /// 2013.11.12 魔力
    public void SetHeroEnchantFightRatio(HeroInfo heroInfo)
    {
        // Activated before the coroutine, which may wait several frames for a running clip.
        equipUp_FightRatio.gameObject.SetActive(true);
        StartCoroutine(PlayHeroEnchantSuccess(heroInfo));
    }

	public void SetHeroEvolutionFightRatio(HeroInfo heroInfo)
	{
        int fightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);
        equipUp_FightRatio.gameObject.SetActive(true);
        int colorWordSub = fightRatio - heroFightRatio;

        if (colorWordSub == 0)
        {
            equipUp_FightRatio.gameObject.SetActive(false);
            return;
        }
        else if (colorWordSub > 0)
        {
            string colorWord = string.Format(heroInfo.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioPlusColor"), colorWordSub);

            equipUp_FightRatio.text = colorWord;
        }
        else
        {
            string colorWord = string.Format(heroInfo.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioReduceColor"), colorWordSub);

            equipUp_FightRatio.text = colorWord;
        }

        heroFightRatio = fightRatio;
        GetComponent<Animation>().Play("fightAni");
	}
    // 2014.05.08 角色升階播放戰鬥力需等待演出影片完成
    public void PlayAnimDelay(float animLength)
    {
        // Invoke calls SetUp by name after the delay. SetUp reads the active hero at that moment,
        // not when this is called.
        Invoke("SetUp", animLength);
    }
    void SetUp()
    {
        SetHeroEvolutionFightRatio(HeroInven.Instance.ActiveHero);
    }

    /// 2013.11.19 技能升級
    public void SetSkillUpFightRatio(int skillNum, HeroInfo heroInfo)
    {
        // A skill number of 1 or below shows nothing and keeps the baseline.
        if (skillNum <= 1) 
            return;

        int fightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);
        equipUp_FightRatio.gameObject.SetActive(true);
        int colorWordSub = fightRatio - heroFightRatio;

        if (colorWordSub == 0)
        {
            equipUp_FightRatio.gameObject.SetActive(false);
            return;
        }
        else if (colorWordSub > 0)
        {
            string colorWord = string.Format(heroInfo.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioPlusColor"), colorWordSub);

            equipUp_FightRatio.text = colorWord;
        }
        else
        {
            string colorWord = string.Format(heroInfo.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioReduceColor"), colorWordSub);

            equipUp_FightRatio.text = colorWord;
        }
        
        heroFightRatio = fightRatio;
        GetComponent<Animation>().Play("fightAni");
    }

    public void SetAdventureFightRatio()
    {
        HeroInfo[] heroInfos = new HeroInfo[3];
        // if the hero's power changes, show changes in team.
        for (int i = 0; i < PlayerManager.Instance.GetHeroCount(); i++)
        {
            heroInfos[i] = PlayerManager.Instance.GetHeorWithIdx(i)._heroInfo;

            int colorWordSub = HeroUIDataManager.Instance.GetHeroFightRatio(heroInfos[i]) - herosFightRatio[i];

            if (colorWordSub == 0)
            {
                continue;
            }

            string colorWord = string.Format(heroInfos[i].tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioPlusColor"), colorWordSub);
            strWordsList.Add(colorWord);

            herosFightRatio[i] = HeroUIDataManager.Instance.GetHeroFightRatio(heroInfos[i]);
        }

        // Restarts the single queue runner so the new messages play.
        StopCoroutine("PlayAni");
        StartCoroutine("PlayAni");
    }

    /// <summary>
    /// Shows messages one at a time and restarts the clip for each. With three queued, they appear
    /// at 0, 0.5 and 1.0 seconds. The last one returns at once, so its clip is not stopped.
    /// </summary>
    IEnumerator PlayAni()
    {
        while (strWordsList.Count > 0)
        {
            equipUp_FightRatio.text = strWordsList[0];
            GetComponent<Animation>().Stop();
            GetComponent<Animation>().Play("fightAni");
            strWordsList.RemoveAt(0);
            if (strWordsList.Count == 0)
                yield break;
            yield return new WaitForSeconds(0.5f);
            this.GetComponent<Animation>().Stop();
        }
        yield break;
    }

    public void SetEquip(HeroInfo _heroInfo, EquipPosEnum eEquipPos, int initialItemUID, int heroUID)
    {
        // This ratio is measured before the item id is written, so it is the "before" value for
        // this call; the heroFightRatio baseline is not read or updated.
        int fightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(_heroInfo);

        // Writes the new item into the slot chosen by eEquipPos. The write stays in HeroInven
        // after the popup.
        switch (eEquipPos)
        {
            case EquipPosEnum.KWeapon:
                HeroInven.Instance.InfoLists[heroUID].weapon_id = initialItemUID;
                break;
            case EquipPosEnum.KAramor:
                HeroInven.Instance.InfoLists[heroUID].armor_id = initialItemUID;
                break;
            case EquipPosEnum.KAccessory:
                HeroInven.Instance.InfoLists[heroUID].accessory_id = initialItemUID;
                break;
            case EquipPosEnum.KBracelet:
                HeroInven.Instance.InfoLists[heroUID].bracelet_id = initialItemUID;
                break;
            case EquipPosEnum.KHelmet:
                HeroInven.Instance.InfoLists[heroUID].helmet_id = initialItemUID;
                break;
            case EquipPosEnum.KNecklace:
                HeroInven.Instance.InfoLists[heroUID].necklace_id = initialItemUID;
                break;
            case EquipPosEnum.KRing:
                HeroInven.Instance.InfoLists[heroUID].ring_id = initialItemUID;
                break;
            case EquipPosEnum.kShield:
                HeroInven.Instance.InfoLists[heroUID].shield_id = initialItemUID;
                break;
            case EquipPosEnum.KShoes:
                HeroInven.Instance.InfoLists[heroUID].shoes_id = initialItemUID;
                break;
            default: break;
        }

        HeroInfo _HeroInfo01 = HeroInven.Instance.InfoLists[heroUID];
        int fightRatio1 = HeroUIDataManager.Instance.GetHeroFightRatio(_HeroInfo01);

        equipUp_FightRatio.gameObject.SetActive(true);
        int colorWordSub = fightRatio1 - fightRatio;

        if (colorWordSub == 0)
        {
            equipUp_FightRatio.gameObject.SetActive(false);
            return;
        }
        else if (colorWordSub > 0)
        {
            equipUp_FightRatio.text = string.Format(_HeroInfo01.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioPlusColor"), colorWordSub);
        }
        else
        {
            equipUp_FightRatio.text = string.Format(_HeroInfo01.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioReduceColor"), colorWordSub);
        }

        GetComponent<Animation>().Play("fightAni");

    }

	/// <summary>2013.08.22 : 增加同角色更換裝備數值變動顯示 </summary>
	public void SetReplaceEquip(HeroInfo _heroInfo, int initialItemUID, int heroUID)
	{	
        // The slot comes from the item's own table data, not from a parameter.
        EquipPosEnum eEquipPos = ItemInven.Instance.InfoLilsts[initialItemUID].tableData.eEquipPos;
		switch(eEquipPos)
		{
		case EquipPosEnum.KWeapon:		HeroInven.Instance.InfoLists[heroUID].weapon_id = initialItemUID; 		
			break;
		case EquipPosEnum.KAramor:		HeroInven.Instance.InfoLists[heroUID].armor_id = initialItemUID;			
			break;
		case EquipPosEnum.KAccessory:	HeroInven.Instance.InfoLists[heroUID].accessory_id = initialItemUID;	
			break;
		case EquipPosEnum.KBracelet:	HeroInven.Instance.InfoLists[heroUID].bracelet_id = initialItemUID;	    
			break;
		case EquipPosEnum.KHelmet:	    HeroInven.Instance.InfoLists[heroUID].helmet_id = initialItemUID;	    
			break;
		case EquipPosEnum.KNecklace:    HeroInven.Instance.InfoLists[heroUID].necklace_id = initialItemUID;	    
			break;
		case EquipPosEnum.KRing:		HeroInven.Instance.InfoLists[heroUID].ring_id = initialItemUID;		    
			break;
		case EquipPosEnum.kShield:		HeroInven.Instance.InfoLists[heroUID].shield_id = initialItemUID;		
			break;
		case EquipPosEnum.KShoes:		HeroInven.Instance.InfoLists[heroUID].shoes_id = initialItemUID;		
			break;
		default: break;
		}

	    HeroInfo _HeroInfo01 = HeroInven.Instance.InfoLists[heroUID];
		int fightRatio1 = HeroUIDataManager.Instance.GetHeroFightRatio(_HeroInfo01);

		equipUp_FightRatio.gameObject.SetActive(true);
		// Measured against the stored baseline, which is updated after the clip starts.
		int colorWordSub = fightRatio1 - heroFightRatio;
		
		if (colorWordSub == 0)
		{
			equipUp_FightRatio.gameObject.SetActive(false);
			return;
		}
		else if (colorWordSub > 0)
		{
			equipUp_FightRatio.text = string.Format(_HeroInfo01.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioPlusColor"), colorWordSub);
		}
		else
		{
			equipUp_FightRatio.text = string.Format(_HeroInfo01.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioReduceColor"), colorWordSub);
		}
		
		GetComponent<Animation>().Play("fightAni");
		heroFightRatio = fightRatio1;
	}

	public void SetUnEquip(HeroInfo heroInfo, EquipPosEnum eEquipPos, int initialItemUID, int heroUID)
	{		
		HeroInfo _HeroInfo;		
		int fightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(heroInfo);
        // The slot is taken from the item's table data; the eEquipPos parameter is not read.
        EquipPosEnum initialEquipPos = ItemInven.Instance.InfoLilsts[initialItemUID].tableData.eEquipPos;

		switch(initialEquipPos)
		{
			case EquipPosEnum.KWeapon: 	
				HeroInven.Instance.InfoLists[heroUID].weapon_id = initialItemUID;
				break;
			case EquipPosEnum.KAramor:	HeroInven.Instance.InfoLists[heroUID].armor_id = initialItemUID;	
				break;
			case EquipPosEnum.KAccessory:	
				HeroInven.Instance.InfoLists[heroUID].accessory_id = initialItemUID;
				break;
			case EquipPosEnum.KBracelet:   HeroInven.Instance.InfoLists[heroUID].bracelet_id = initialItemUID;	
				break;
			case EquipPosEnum.KHelmet:		HeroInven.Instance.InfoLists[heroUID].helmet_id = initialItemUID;	
				break;
			case EquipPosEnum.KNecklace:		HeroInven.Instance.InfoLists[heroUID].necklace_id = initialItemUID;	
				break;
			case EquipPosEnum.KRing:		HeroInven.Instance.InfoLists[heroUID].ring_id = initialItemUID;	
				break;
			case EquipPosEnum.kShield:		HeroInven.Instance.InfoLists[heroUID].shield_id = initialItemUID;	
				break;
			case EquipPosEnum.KShoes:		HeroInven.Instance.InfoLists[heroUID].shoes_id = initialItemUID;	
				break;
			default: break;
		}

		/// 更新裝備所屬ID
		ItemInven.Instance.InfoLilsts[initialItemUID].equipCharacter = heroUID;

		_HeroInfo = HeroInven.Instance.InfoLists[heroUID];
		int fightRatio1 = HeroUIDataManager.Instance.GetHeroFightRatio(_HeroInfo);

		// Empties that slot after measuring, whatever it held before this call.
		switch(initialEquipPos)
		{
		case EquipPosEnum.KWeapon: 	HeroInven.Instance.InfoLists[heroUID].weapon_id = 0;		break;
		case EquipPosEnum.KAramor:	HeroInven.Instance.InfoLists[heroUID].armor_id = 0;			break;
		case EquipPosEnum.KAccessory:	HeroInven.Instance.InfoLists[heroUID].accessory_id = 0; break;
		case EquipPosEnum.KBracelet:   HeroInven.Instance.InfoLists[heroUID].bracelet_id = 0;  	break;
		case EquipPosEnum.KHelmet:		HeroInven.Instance.InfoLists[heroUID].helmet_id = 0;	break;
		case EquipPosEnum.KNecklace:		HeroInven.Instance.InfoLists[heroUID].necklace_id = 0;	break;
		case EquipPosEnum.KRing:		HeroInven.Instance.InfoLists[heroUID].ring_id = 0;		break;
		case EquipPosEnum.kShield:		HeroInven.Instance.InfoLists[heroUID].shield_id = 0;		break;
		case EquipPosEnum.KShoes:		HeroInven.Instance.InfoLists[heroUID].shoes_id = 0;		break;
		default: break;
		}

		equipUp_FightRatio.gameObject.SetActive(true);
		// The ratio taken before the write minus the ratio with the item. For example, 1200 - 1400
		// gives -200, shown in the reduce format.
		int colorWordSub = fightRatio - fightRatio1;
		
		if (colorWordSub == 0)
		{
			equipUp_FightRatio.gameObject.SetActive(false);
			return;
		}
		else if (colorWordSub > 0)
		{
			equipUp_FightRatio.text = string.Format(heroInfo.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioPlusColor"), colorWordSub);
		}
		else
		{
			equipUp_FightRatio.text = string.Format(heroInfo.tableData.Name + " " + InGameMessageTable.GetPropertyFromLanguage("FightRatioReduceColor"), colorWordSub);
		}
		
		GetComponent<Animation>().Play("fightAni");

	}

    public void SetPurchaseSuccess(string itemName)
    {
        // A null or empty name hides the label and plays nothing.
        if (string.IsNullOrEmpty(itemName))
        {
            equipUp_FightRatio.gameObject.SetActive(false);
            return;
        }

        equipUp_FightRatio.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("BuySuccess"), itemName);

        Animation anims = GetComponent<Animation>();
        if (anims.isPlaying)
        {
            anims.Stop();
            anims.Play("fightAni");
        }
        else
        {
            GetComponent<Animation>().Play("fightAni");
        }
    }
	//For VIP Feature Introduce
	public void SetAutoSkill()
	{
		// The message's two placeholders take the notes of the "VipAutoSkill" and "LevelAutoSkill"
		// global properties.
		equipUp_FightRatio.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroAdv_VIP_AutoSkill"), Table<GlobalTableData>.GetProperty("VipAutoSkill").Note,Table<GlobalTableData>.GetProperty("LevelAutoSkill").Note);
		GetComponent<Animation>().Play("fightAni");
	}

	//For VIP Feature Introduce
	public void SetRemindLack()
	{
		equipUp_FightRatio.text = InGameMessageTable.GetPropertyFromLanguage("MagicTrialLackOfRemindCount");
		GetComponent<Animation>().Play("fightAni");
	}
	
	//for double speed feature introduce
	public void SetDoubleSpeed()
	{
		// Fills the tip with the note of the "VipAutoSkill" global property.
		equipUp_FightRatio.text = 	string.Format(InGameMessageTable.GetPropertyFromLanguage("PlunderTwoSpeedTips"), Table<GlobalTableData>.GetProperty("VipAutoSkill").Note);
		GetComponent<Animation>().Play("fightAni");
	}

	//作為通用提示
	public void SetItemInfo(string info)
	{

        // Prefixes an NGUI green colour code to the given text.
        equipUp_FightRatio.text = string.Format("[33FF00]"+info);
		GetComponent<Animation>().Play("fightAni");
	}
}
