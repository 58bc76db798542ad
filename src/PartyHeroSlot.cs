/*
 * Shows one party hero's portrait, HP fill, level, experience percentage and hero-swap cooldown,
 * and passes clicks on the slot to the battle UI that matches the current battle type. SetHero
 * binds a hero and resets the slot. Update then polls that hero every frame to refresh the bars
 * and labels, catch death, apply the PvP arena stun lock and count the cooldown down. Outside code
 * calls ScaleUp, ScaleNomal and ScaleDown to mark selection. ScaleDown on a selected slot starts a
 * cooldown of _changeCoolTime seconds, which SetCoolTime derives from the level and VIP tables.
 */
using UnityEngine;
using System;

public class PartyHeroSlot : MonoBehaviour
{
	public UISprite			_iconSprite;
	public UISprite 		_coolTimeSprite;
	public UILabel 			_coolTimeLabel;
	public UISprite 		_spriteHp;
	public UILabel			_label_Level;
	public UILabel 			_label_Exp;
	public UILabel			_label_Grade;

	public GameObject		_highlightEffect;
	/// <summary>
	/// Hero bound by SetHero; until then Update's main branch is skipped.
	/// </summary>
	private HeroCharacter 	_hero;
	public GameObject ObjAwakeLevel;
	public UILabel LabelAwakeLevel;

	/// <summary>
	/// Latched true once the hero is dead with HP at or below zero; from then Update re-applies the
	/// greyed, disabled look every frame until SetHero clears it.
	/// </summary>
	private bool			_isDead = false;
	/// <summary>
	/// True while this slot is the active hero (ScaleUp/ScaleNomal set it, ScaleDown clears it);
	/// while true the cooldown does not tick and the button is kept enabled.
	/// </summary>
	private bool			_isSelected;
	
	/// <summary>
	/// Index into PlayerManager.Instance.Hero, handed to the ChangeHeroSlot calls; -1 until
	/// SetHero.
	/// </summary>
	private int				_heroIdx = -1;
	/// <summary>
	/// Full cooldown length in seconds, used as the denominator of the cooldown fill.
	/// </summary>
	private float			_changeCoolTime;
	/// <summary>
	/// Seconds of cooldown left; any value above zero means the slot is waiting.
	/// </summary>
	private float			_curCoolTime;

    /// <summary>
    /// Last experience and level written to the labels; Update rewrites a label only when the
    /// hero's value differs from these.
    /// </summary>
    int _showExp;
    int _showLevel;

	public void SetHero(HeroCharacter hero, int idx)
	{
		_hero = hero;
		_heroIdx = idx;
		
		// HP fill is the hp/maxHp ratio, e.g. 300 of 1200 gives 0.25.
		_spriteHp.fillAmount = (float)_hero._hp / (float)_hero._maxHp;
		_iconSprite.spriteName = _hero.Data.IconID;

		_isDead = false;
		_isSelected = false;

		SetButtonDisableColor(Color.white);
		SetButtonEnable(true);

		_curCoolTime = 0;
		SetCoolTimeEnable(false);

		// Zero never equals a real level, so the first Update writes the level label and
		// recomputes the cooldown.
		_showLevel = 0;
		// Seeded with the current experience so Update leaves the text set below alone until
		// experience changes.
		_showExp = _hero._heroInfo.exp;

		if(_label_Grade != null)
		{
			_label_Grade.text = string.Format("x{0}", hero.Data.Grade);
		}

        // Shows MAX when the hero's level equals the account level and experience sits one below
        // this grade's level-up requirement; the second clause does the same for level 10 while
        // the account level is 10 or less. LevelUpExp is indexed by Grade-1, so grade 1 reads
        // element 0; with a requirement of 100, exp 99 at the cap shows MAX.
        if ((_hero._heroInfo.level == UserInfo.Instance.UserInfoData.accountInfo.level && _showExp == _hero._heroInfo._nextLevelData.LevelUpExp[_hero.Data.Grade - 1] - 1) ||
            (_hero._heroInfo.level == 10 && UserInfo.Instance.UserInfoData.accountInfo.level <= 10 && _showExp == _hero._heroInfo._nextLevelData.LevelUpExp[_hero.Data.Grade - 1] - 1))
        {
			_label_Exp.text = "MAX";
		}
		else if((int)hero._level != GlobalConst.kMaxCharacterLevel)
		{
            // Percentage is floored, e.g. 45 of 200 exp gives 22.5, shown as "22%".
            _label_Exp.text = string.Format("{0}%", Math.Floor(_showExp / (float)_hero._heroInfo._nextLevelData.LevelUpExp[_hero.Data.Grade-1] * 100f));
		}
		else
		{
			_label_Exp.text = "MAX";
		}

		SetCoolTime();

		if(_hero._heroInfo != null)
			SetAwakeLevel(_hero._heroInfo.AwakeLevel);
	}

	public void SetAwakeLevel(int level)
	{
		// Without the awake badge nothing changes, including the grade label position.
		if(ObjAwakeLevel == null) return;

		// A positive awake level shows the badge and moves the grade label's parent left (x 41.8
		// instead of 68) to make room.
		if(level > 0)
		{
			ObjAwakeLevel.SetActive(true);
			_label_Grade.transform.parent.localPosition = new Vector3(41.8f, -57.1f, 0f);
			LabelAwakeLevel.text = level.ToString();
		}
		else
		{
			ObjAwakeLevel.SetActive(false);
			_label_Grade.transform.parent.localPosition = new Vector3(68f, -57.1f, 0f);
		}
	}

	private string getText;
	void Start()
	{
		Localization();
	}
	
	void Localization()
	{
		// Text kept in getText is reused by the dead branch of Update.
		getText = InGameMessageTable.GetPropertyFromLanguage("txtPvpArenaPartyHealing");
		
		// An empty lookup keeps the label's existing text.
		if (_coolTimeLabel != null && !string.IsNullOrEmpty(getText)) {
			_coolTimeLabel.text = getText;
		}
	}

	void Update()
	{
        if (_hero && !_isDead)
        {
            // Clamped at zero so a negative _hp cannot give a negative fill.
            float hp = (float)_hero._hp / (float)_hero._maxHp;

            if (hp < 0)
                hp = 0;
		
            _spriteHp.fillAmount = hp;

            // The cooldown length depends on level, so a level change also recomputes it.
            if (_hero._heroInfo.level != _showLevel)
            {
                _showLevel = _hero._heroInfo.level;
                _label_Level.text = string.Format("Lv.{0}", _showLevel);
				SetCoolTime();
            }
			
            // At the maximum level experience is always shown as MAX and no percentage is
            // computed.
            if(_hero._heroInfo.level != GlobalConst.kMaxCharacterLevel)
            {
                if (_hero._heroInfo.exp != _showExp)
                {
                    _showExp = _hero._heroInfo.exp;

                    if ((_hero._heroInfo.level == UserInfo.Instance.UserInfoData.accountInfo.level && _showExp == _hero._heroInfo._nextLevelData.LevelUpExp[_hero.Data.Grade - 1] - 1) ||
                        (_hero._heroInfo.level == 10 && UserInfo.Instance.UserInfoData.accountInfo.level <= 10 && _showExp == _hero._heroInfo._nextLevelData.LevelUpExp[_hero.Data.Grade - 1] - 1))
                    {
						_label_Exp.text = "MAX";
                    }
                    else
                    {
                        _label_Exp.text = string.Format("{0}%", Math.Floor(_showExp / (float)_hero._heroInfo._nextLevelData.LevelUpExp[_hero.Data.Grade - 1] * 100f));
                    }
                }
            }
            else
            {
                if (_hero._heroInfo.exp != _showExp)
                {
                    _showExp = _hero._heroInfo.exp;
					_label_Exp.text = "MAX";
                }
            }

            if (_hero.IsDead && hp <= 0)
            {
                _isDead = true;
                SetButtonDisableColor(Color.gray);
                SetButtonEnable(false);

                //...经验条死亡保存...
                if(AdvQuestUI.Instance != null)
                {
                    AdvQuestUI.Instance._saveExp = _label_Exp.text;
                    AdvQuestUI.Instance._saveLevel = _showLevel;
                }
            }
            // A stunned hero in PvP arena greys the slot, clears the cooldown and shows a full
            // overlay with stun text; because _curCoolTime is zeroed, the branch below re-enables
            // the button on the first frame after the stun ends.
            if (_hero.GetStateType() == CharacterStateType.eStun && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
            {
                SetButtonDisableColor(Color.gray);
                _curCoolTime = 0;
                _coolTimeSprite.fillAmount = 1.0f;
                SetButtonEnable(false);
                _coolTimeLabel.text = InGameMessageTable.GetPropertyFromLanguage("PvpArena_stun");
                SetCoolTimeEnable(true);
            }
            else
            {
                // Selected, or no cooldown left: the button is usable and the overlay hidden.
                if (_isSelected || _curCoolTime <= 0)
                {
                    SetButtonEnable(true);
                    SetCoolTimeEnable(false);
                }
                if (!_isSelected && _curCoolTime > 0)
                {
                    // Counts down only while a BattleManager exists and is not paused, using
                    // scaled frame time.
                    if (BattleManager.Instance && !BattleManager.Instance.IsPause())
                        _curCoolTime -= Time.deltaTime;
                    
                    if (_curCoolTime < 0)
                        _curCoolTime = 0;
                    
                    // The exact comparison works because any negative remainder was clamped to
                    // zero just above.
                    if (_curCoolTime == 0)
                    {
                        SetCoolTimeEnable(false);
                        SetButtonEnable(true);
                    }
                    else
                        _coolTimeSprite.fillAmount = _curCoolTime / _changeCoolTime;
                    //+1 计数方式
                    _coolTimeLabel.text = ((int)_curCoolTime + 1).ToString();
                }
            }
        }
        else if (_isDead)
        {
            // Once dead, the slot shows the healing text over a full overlay, with the button
            // disabled.
            SetButtonDisableColor(Color.gray);
            _coolTimeLabel.text = getText;
            SetCoolTimeEnable(true);
            SetButtonEnable(false);
            _coolTimeSprite.fillAmount = 1.0f;
        }
	}

	void SetCoolTime()
	{
		// Cooldown is the level table's value minus the VIP table's value divided by 100, floored
		// at 1 second, e.g. 10 - 250/100 = 7.5 s, while 2 - 150/100 = 0.5 becomes 1.
		_changeCoolTime = LevelTable.GetPropertyFromLevel(_hero._heroInfo.level).HeroChangeTime - UserInfo.Instance.GetVipTableData().HeroChangeTime / 100f;
		
		if(_changeCoolTime < 1)
			_changeCoolTime = 1.0f;
	}

	void SetCoolTimeEnable(bool enable)
	{
		// Overlay sprite and countdown label are always shown or hidden together.
		_coolTimeSprite.gameObject.SetActive(enable);
		_coolTimeLabel.gameObject.SetActive(enable);
	}

	void SetButtonDisableColor(Color disableColor)
	{
		// The UIButton is looked up on each call; without one this does nothing.
		UIButton button = this.gameObject.GetComponent<UIButton>();
		if(button != null)
			button.disabledColor = disableColor;
	}

	void SetButtonEnable(bool enable)
	{
		UIButton button = this.gameObject.GetComponent<UIButton>();
		if(button != null)
			button.isEnabled = enable;
	}
	
	public void OnHeroSlotClick()
	{
		// Clicking the slot of the hero already in play does nothing; otherwise the swap goes to
		// the UI for the current battle type, and a type not listed swaps nothing and plays no
		// sound.
		if (PlayerManager.Instance.CurPlayCharacterIdx != _heroIdx) 
		{
			if (BattleManager.Instance.GetCurrentBattleType () == BattleTypeEnum.kAdvQuest) 
			{
				AdvQuestUI.Instance.ChangeHeroSlot (_heroIdx, false);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			} 
			else if (BattleManager.Instance.GetCurrentBattleType () == BattleTypeEnum.kTownBattle) 
			{
				TownBattleUI.Instance.ChangeHeroSlot (_heroIdx);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			} 
			else if (BattleManager.Instance.GetCurrentBattleType () == BattleTypeEnum.kPvpArena) 
			{
                // In PvP arena the swap is refused while deadBg is shown or while the current hero
                // is stunned.
                if (PvpArenaBattleUI.Instance.deadBg.gameObject.activeInHierarchy)
                {
                    return;
                }
                if (PlayerManager.Instance.Hero[PlayerManager.Instance.CurPlayCharacterIdx].GetStateType() == CharacterStateType.eStun)
                {
                    return;
                }
				PvpArenaBattleUI.Instance.ChangeHeroSlot (_heroIdx);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			} 
			else if (BattleManager.Instance.GetCurrentBattleType () == BattleTypeEnum.kBattleChallenge) 
			{
				AdvQuestUI.Instance.ChangeHeroSlot (_heroIdx, false);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			} 
			else if (BattleManager.Instance.GetCurrentBattleType () == BattleTypeEnum.kBatttleTrial) 
			{
				AdvQuestUI.Instance.ChangeHeroSlot (_heroIdx, false);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			} 
			else if(BattleManager.Instance.GetCurrentBattleType () == BattleTypeEnum.kGuildQuest)
			{
				AdvQuestUI.Instance.GuildQuestChangeHeroSlot(_heroIdx);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			}
			else if(BattleManager.Instance.GetCurrentBattleType () == BattleTypeEnum.kGuildPvp)
			{
				AdvQuestUI.Instance.ChangeHeroSlot(_heroIdx, false);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			}
			else if(BattleManager.Instance.GetCurrentBattleType () == BattleTypeEnum.kWorldBoss)
			{
				AdvQuestUI.Instance.ChangeHeroSlot(_heroIdx, false);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			}
			else if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss)
			{
				TranscriptBossBattleUI.Instance.ChangeHeroSlot(_heroIdx);
				SoundManager.Instance.PlayHeroSound(PlayerManager.Instance.Hero[_heroIdx]._heroInfo.tableData.DataCode);
			}
			// Buff icons are refreshed after any click on another hero's slot, even when no swap
			// branch ran.
			if (CharacterManager.Instance.GetCurrentBattleBuffToolTip () != null)
				CharacterManager.Instance.GetCurrentBattleBuffToolTip ().RefreshBuffIcon ();
		}
	}

	/// <summary>
	/// Enlarged to 1.2 with the highlight on, and marked selected.
	/// </summary>
	public void ScaleUp()
	{
		gameObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.0f);
		_highlightEffect.SetActive(true);
		_isSelected = true;
	}

	/// <summary>
	/// Normal scale with the highlight on, also marked selected.
	/// </summary>
	public void ScaleNomal()
	{
		gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		_highlightEffect.SetActive(true);
		_isSelected = true;
	}

	public void HideEffect()
	{
		_highlightEffect.SetActive(false);
	}

	public void ScaleDown()
	{
		// _isSelected is read before being cleared below, so only the slot that was selected
		// starts the full cooldown, greys out and gets a 70% black overlay.
		if(_isSelected)
		{
			SetButtonDisableColor(Color.white);

			_curCoolTime = _changeCoolTime;
			SetCoolTimeEnable(true);
			SetButtonEnable(false);
			_coolTimeSprite.color = new Color(0,0,0,0.7f);
		}

		_highlightEffect.SetActive(false);
		gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
		_isSelected = false;
	}

	/// <summary>
	/// Stays true until the countdown in Update or the stun branch brings _curCoolTime to zero.
	/// </summary>
	public bool IsWaitCoolTime()
	{
		return _curCoolTime > 0 ? true : false;
	}
}
