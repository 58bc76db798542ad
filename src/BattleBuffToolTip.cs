/*
 * Shows a battle screen's potion buffs and skill buffs as icons in two nested NGUI tables, with a
 * tooltip on press. SetPotionBuff pulls potion icon names, counts and tooltip texts from the state
 * object for the chosen battle type, fills the fixed icon slots and sets the column count;
 * OnPressBuff later looks up those saved texts. Skill buffs live in m_SkillBuffList: AddSkillBuff
 * creates one icon per skill ID, RefreshBuffIcon prunes and re-shows them, and the destroy methods
 * empty the list. Most changes end by relaying the inner table and flagging the outer one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleBuffToolTip : MonoBehaviour
{

    //===========================
    //
    //　　藥水buff
    //
    //===========================
    public enum BattleType
    {
        kUnknown,
        kAdv,
        kTown,
        kTeam,
        kArena,
        kChallenge,
        kTrial,
        kGuildQuest,
        kGuildPVP,
        kWorldBoss, 
        kTranscriptBoss,
    }

    //主tbl
    public UITable _tblMain;

    //buff tbl
    public UITable _tblSub;
    
    //buff spriteicon
    public UISprite[] _imgBuffIcons;
    
    //buff tool tip spriteicon
    public UISprite _spriteBuffToolTip;
    
    //buff tool tip lable
    public UILabel _lblBuffToolTip;

    public GameObject SkillBuffPrefab;

    /// <summary>
    /// Potion tooltip texts saved by SetPotionBuff; OnPressBuff reads them by fixed index 0 to 5,
    /// one per potion sprite name.
    /// </summary>
    string[] _potionToolTips = null;

    /// <summary>
    /// Column counts for the inner table per battle type, where 0 or less means the default chosen
    /// in SetPotionBuff. Trial reuses the adventure value, guild PVP the guild quest value and
    /// transcript boss the town value.
    /// </summary>
    public int  _advBattleColumns = 0;
    public int _townBattleColumns = 0;
    public int _teamBattleColumns = 0;
    public int _arenaBattleColumns = 0;
    public int _challengeBattleColumns = 0;
    public int _guildQuestColumns = 3;

    /// <summary>
    /// Skill buffs with an icon, at most one entry per skill ID as kept by AddSkillBuff.
    /// </summary>
    private List<BuffStructInHero> m_SkillBuffList = new List<BuffStructInHero>();


//重置
	void OnEnable()
	{
        // Re-lays the tables each time the panel becomes active, for example after Show.
        BuffReposition();

	}

    void Start()
    {
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);

        NativeDebug.LogError("buff tool tip hide");
    }

    //設定buff
    public void SetPotionBuff(BattleBuffToolTip.BattleType battleType)
    {
        // Starts from an empty skill buff list and a hidden tooltip before the potion data is
        // reloaded.
        m_SkillBuffList.Clear();
        OnReleaseBuff();

        string[] attr = null;
        int[] portions = null;
        int columns = 0;
        // Each branch reads from its battle type's state singleton only when the checked instance
        // exists; a missing instance or an unlisted type falls to the final else and hides the
        // panel. Example: kTown with _townBattleColumns at 0 gets 2 columns.
        if (battleType == BattleType.kAdv && HeroUIStateAdv.Instance != null)
        {
            attr = HeroUIStateAdv.Instance.GetPortionIcons();
            portions = HeroUIStateAdv.Instance.GetSelectPortion();
            _potionToolTips = HeroUIStateAdv.Instance.GetPotionToolTip();

            if (0 < _advBattleColumns)
            {//Inspector有設定寬度
                columns = _advBattleColumns;
            }
            else
            {//寬度預設
                columns = 3;
            }
        }
        else if (battleType == BattleType.kTrial && HeroUIStateMagicTrial.Instance != null)
        {
            attr = HeroUIStateMagicTrial.Instance.GetPortionIcons();
            portions = HeroUIStateMagicTrial.Instance.GetSelectPortion();
            _potionToolTips = HeroUIStateMagicTrial.Instance.GetPotionToolTip();

            if (0 < _advBattleColumns)
            {//Inspector有設定寬度
                columns = _advBattleColumns;
            }
            else
            {//寬度預設
                columns = 3;
            }
        }
        else if (battleType == BattleType.kTown && HeroUIStateTownBattle.Instance != null)
        {
            attr = HeroUIStateTownBattle.Instance.GetPortionIcons();
            portions = HeroUIStateTownBattle.Instance.GetSelectPortion();
            _potionToolTips = HeroUIStateTownBattle.Instance.GetPotionToolTip();

            if (0 < _townBattleColumns)
            {//Inspector有設定寬度
                columns = _townBattleColumns;
            }
            else
            {//寬度預設
                columns = 2;
            }

        }
        else if (battleType == BattleType.kTeam && HeroUIStatePvpTeam.Instance != null)
        {
            attr = HeroUIStatePvpTeam.Instance.GetPortionIcons();
            portions = HeroUIStatePvpTeam.Instance.GetSelectPortion();
            _potionToolTips = HeroUIStatePvpTeam.Instance.GetPotionToolTip();

            if (0 < _teamBattleColumns)
            {//Inspector有設定寬度
                columns = _teamBattleColumns;
            }
            else
            {//寬度預設
                columns = 6;
            }
        }
        else if (battleType == BattleType.kArena && HeroUIStatePvpArena.Instance != null)
        {
            attr = HeroUIStatePvpArena.Instance.GetPortionIcons();
            portions = HeroUIStatePvpArena.Instance.GetSelectPortion();
            _potionToolTips = HeroUIStatePvpArena.Instance.GetPotionToolTip();

            if (0 < _arenaBattleColumns)
            {//Inspector有設定寬度
                columns = _arenaBattleColumns;
            }
            else
            {//寬度預設
                columns = 2;
            }
        }
        else if (battleType == BattleType.kChallenge && HeroUIStateChallenge.Instance != null)
        {
            attr = HeroUIStateChallenge.Instance.GetPortionIcons();
            portions = HeroUIStateChallenge.Instance.GetSelectPortion();
            _potionToolTips = HeroUIStateChallenge.Instance.GetPotionToolTip();

            if (0 < _challengeBattleColumns)
            {//Inspector有設定寬度
                columns = _challengeBattleColumns;
            }
            else
            {//寬度預設
                columns = 3;
            }
        }
        else if (battleType == BattleType.kGuildQuest && GuildQuestBattleManager.Instance != null)
        {
            attr = HeroUIStateGuildQuest.Instance.GetPortionIcons();
            portions = HeroUIStateGuildQuest.Instance.GetSelectPortion();
            _potionToolTips = HeroUIStateGuildQuest.Instance.GetPotionToolTip();

            if (0 < _guildQuestColumns)
            {//Inspector有設定寬度
                columns = _guildQuestColumns;
            }
            else
            {//寬度預設
                columns = 3;
            }
        }
        else if (battleType == BattleType.kGuildPVP && GuildPVPBattleManager.Instance != null)
        {
            attr = HeroUIStateGuildPVP.Instance.GetPortionIcons();
            portions = HeroUIStateGuildPVP.Instance.GetSelectPortion();
            _potionToolTips = HeroUIStateGuildPVP.Instance.GetPotionToolTip();

            if (0 < _guildQuestColumns)
            {//Inspector有設定寬度
                columns = _guildQuestColumns;
            }
            else
            {//寬度預設
                columns = 3;
            }
        }
        else if(battleType == BattleType.kTranscriptBoss)
        {
            attr = new string[1];
            portions = new int[1];
            _potionToolTips = new string[1];
            if (0 < _townBattleColumns)
            {//Inspector有設定寬度
                columns = _townBattleColumns;
            }
            else
            {//寬度預設
                columns = 2;
            }
        }
        else
        {
            Hide();
            return;
        }

        Show();

        // Missing or empty data hides the panel again right after Show.
        if (attr != null && 0 < attr.Length &&
            portions != null && 0 < portions.Length &&
            _imgBuffIcons != null
            )
        {
            // showIndex packs visible icons to the front: with counts {0, 2, 1}, slot 0 gets
            // attr[1] and slot 1 gets attr[2]. A potion appears only if its count is above 0 and
            // its icon name isn't null.
            int showIndex = 0;
            for (int i = 0; i < _imgBuffIcons.Length; i++)
            {
                if (i < portions.Length &&
                    attr[i] != null &&
                    0 < portions[i] &&
                    _imgBuffIcons[showIndex] != null
                    )
                {
                    _imgBuffIcons[showIndex].spriteName = attr[i];
                    _imgBuffIcons[showIndex].gameObject.SetActive(true);
                    showIndex++;
                }
            }

            // Hide every slot left after the packed icons.
            for (; showIndex < _imgBuffIcons.Length; showIndex++)
            {
                if (_imgBuffIcons[showIndex] != null)
                {
                    _imgBuffIcons[showIndex].gameObject.SetActive(false);
                }
            }

            // A zero column count leaves the table's current setting.
            if (0 < columns)
            {
                _tblSub.columns = columns;
            }
            //reposition 
            _tblSub.repositionNow = true;
            _tblMain.repositionNow = true;
        }
        else
        {
            Hide();
        }

    }

    //當按下buff時，觸發（製作顯示tip的功能）
    public void OnPressBuff(GameObject buffObj)
    {
        // All four UI references must be set or the press does nothing.
        if (buffObj != null && _tblSub != null &&
            _tblMain != null && _spriteBuffToolTip != null && _lblBuffToolTip != null)
        {

            string potionTip = string.Empty;
            // The parent of the pressed object, or its nearest ancestor with a UISprite, supplies
            // the sprite name that picks the tooltip index; a name outside the six listed leaves
            // the tip empty and nothing is shown.
            UISprite parentSprite = buffObj.gameObject.transform.parent.GetComponentInParent<UISprite>();
            if (parentSprite.spriteName == "attack_buff")
            {
                potionTip = _potionToolTips[0];
            }
            else if (parentSprite.spriteName == "defence_buff")
            {
                potionTip = _potionToolTips[1];
            }
            else if (parentSprite.spriteName == "Mspeed_buff")
            {
                potionTip = _potionToolTips[2];
            }
            else if (parentSprite.spriteName == "Aspeed_buff")
            {
                potionTip = _potionToolTips[3];
            }
            else if (parentSprite.spriteName == "gold_buff")
            {
                potionTip = _potionToolTips[4];
            }
            else if (parentSprite.spriteName == "exp_buff")
            {
                potionTip = _potionToolTips[5];
            }

            if (!string.IsNullOrEmpty(potionTip))
            {
                _spriteBuffToolTip.gameObject.SetActive(true);
                _lblBuffToolTip.text = potionTip;
                // Pad the background 20 units wider than the label text.
                _spriteBuffToolTip.width = _lblBuffToolTip.width + 20;

                BuffReposition();
            }
        }
    }

    //buff的reposition的自定義
    public void BuffReposition()
    {
        if (_tblSub != null && _tblMain != null)
        {
            // The inner table lays out immediately; the outer one is only flagged, so it lays out
            // later around the inner table's new size.
            _tblSub.Reposition();
            _tblMain.repositionNow = true;
        }
    }

    //放開時（隱藏tooltip）
    public void OnReleaseBuff()
    {
        if (_spriteBuffToolTip != null)
        {
            _spriteBuffToolTip.gameObject.SetActive(false);
        }
    }

	//重置buffList
    public void RefreshBuffIcon()
    {
        if (m_SkillBuffList != null)
        {
            // Walks backward so RemoveAt doesn't skip the entry after a removed one. Expired buffs
            // (LastTime 0 or less) are dropped; others not targeting the party have their icon
            // hidden, to be re-shown below only if still on the hero.
            for (int i = (m_SkillBuffList.Count - 1); 0 <= i; i--)
            {
                if (m_SkillBuffList[i].LastTime <= 0)
                {
                    m_SkillBuffList.RemoveAt(i);
                }
                else if(m_SkillBuffList[i].BuffSprite!=null&&m_SkillBuffList[i].Skill.TargetType!=SkillTargetType.kParty)
				{
					m_SkillBuffList[i].BuffSprite.gameObject.SetActive(false);
				}
            }
        }

		BuffStructInHero buffSkill;
		// Re-shows the icon of every buff currently on the played character that already has a
		// sprite.
		for (int i = 0; i< PlayerManager.Instance.GetPlayCharacter().BuffListWithHero.Count; i++)
		{

			buffSkill = PlayerManager.Instance.GetPlayCharacter().BuffListWithHero[i];
            ShowSkillBuff(buffSkill);         
		}
		_tblSub.Reposition();

    }

    

	//顯示buff的icon
    private void ShowSkillBuff(BuffStructInHero skillBuff)
    {
		// Buffs without a sprite are skipped; AddSkillBuff is what creates one.
		if(skillBuff.BuffSprite !=null)
		{
			skillBuff.BuffSprite.gameObject.SetActive(true);
			_tblSub.Reposition();
		}
    }

	//加入buff的icon
    public void AddSkillBuff(BuffStructInHero skillBuff)
    {
        if(null == m_SkillBuffList)
        {
            m_SkillBuffList = new List<BuffStructInHero>();
        }

		// A skill already listed only gets its remaining time updated, so repeated adds never
		// create a second icon.
		for(int i=0;i<m_SkillBuffList.Count;i++)
		{
			if(skillBuff.Skill.ID==m_SkillBuffList[i].Skill.ID)
			{
				m_SkillBuffList[i].LastTime = skillBuff.LastTime;
				return;
			}
		}


		// The icon is a child of the inner table so the table's layout places it; it is named with
		// the skill ID because OnPressSkillBuffIcon parses that name back from the pressed
		// object's parent.
		UISprite buffSprite = NGUITools.AddChild(_tblSub.gameObject, SkillBuffPrefab).GetComponent<UISprite>();
		buffSprite.spriteName = skillBuff.Skill.IconNO;
		skillBuff.BuffSprite = buffSprite;
		BattleSkillBuffIcon battleSkillBuffIcon= buffSprite.gameObject.AddComponent<BattleSkillBuffIcon>();
		battleSkillBuffIcon.BuffStruct = skillBuff;
		m_SkillBuffList.Add(skillBuff);
		buffSprite.gameObject.name = skillBuff.Skill.ID.ToString();
		buffSprite.gameObject.SetActive(true);
		NativeDebug.LogError("log the buff icon : " + skillBuff.Skill.ID.ToString());
		_tblSub.Reposition();

    }

	
	//清除buff的icon
	public void DestroyAllBuff()
	{		
		// Entries with no sprite are skipped; each icon's BattleSkillBuffIcon gets
		// StopDestroySkillBuffCoroutine called before the whole list is cleared.
		for(int i=0;i<m_SkillBuffList.Count;i++)
		{
            if (null == m_SkillBuffList[i].BuffSprite)
            {
                continue;
            }

			BattleSkillBuffIcon destroyIcon = m_SkillBuffList[i].BuffSprite.gameObject.GetComponent<BattleSkillBuffIcon>();
			if (destroyIcon != null)
				destroyIcon.StopDestroySkillBuffCoroutine();
		}
		m_SkillBuffList.Clear();
	}

    //移除buff
    public void DestroySkillBuff(BuffStructInHero skillBuff)
    {
        // Only the first entry with a matching skill ID is handled; if it has no sprite the method
        // returns and that entry stays in the list.
        for (int i = 0; i < m_SkillBuffList.Count; i++)
        {
            if (skillBuff.Skill.ID == m_SkillBuffList[i].Skill.ID)
            {
				if(null == m_SkillBuffList[i].BuffSprite)
				{
					return;
				}

				BattleSkillBuffIcon destroyIcon = m_SkillBuffList[i].BuffSprite.gameObject.GetComponent<BattleSkillBuffIcon>();
				if (destroyIcon != null)
					destroyIcon.StopDestroySkillBuffCoroutine();
				m_SkillBuffList.RemoveAt(i);
				return;
            }
        }
    }

    //按下技能的icon
    public void OnPressSkillBuffIcon(GameObject obj)
    {
        int skillID = 0;
        // Relies on the parent being named with the skill ID as set in AddSkillBuff; a non-numeric
        // name ends the press with no tooltip.
        if (false == int.TryParse(obj.transform.parent.name, out skillID))
        {
            return;
        }
        SkillTableData buffSkill = SkillTable.GetProperty(skillID);
        // The tooltip shows only when the skill's ToolTip text is non-empty, and uses the same
        // 20-unit padding as potion tips.
        if (false == string.IsNullOrEmpty(buffSkill.ToolTip))
        {
            _spriteBuffToolTip.gameObject.SetActive(true);
            _lblBuffToolTip.text = buffSkill.BuffTip;
            _spriteBuffToolTip.width = _lblBuffToolTip.width + 20;

            BuffReposition();
        }
    }
    //放開技能的icon
    public void OnReleaseSkillBuffIcon()
    {
        OnReleaseBuff();
    }


    //取得有多少buff技能
	public List<BuffStructInHero> GetAllBuffList()
	{
		// Returns the live list rather than a copy, so callers' changes affect this component.
		return m_SkillBuffList;
	}

    public void OnReposition()
    {
        // Hides any open tooltip before relaying the inner table.
        OnReleaseBuff();
        _tblSub.Reposition();
    }

    IEnumerator RepositionDelayNextUpdate()
    {
        // Waits 0.1 seconds of scaled game time before relaying both tables.
        yield return new WaitForSeconds(0.1f);

        _tblSub.Reposition();
        _tblMain.repositionNow = true;
        NativeDebug.LogError("repos ");
    }
}
