/*
 * Drives one hero summon button during a town battle. SetHeroInfo binds a hero, or empties the
 * slot, and sets the use limit. OnHeroSlotClick chooses between a free summon, a gem-paid request
 * through TownBattleUI, or a not-enough-gems message. PlaySlot spawns the hero at the player's
 * position, registers it with CharacterManager and starts a timer. LateUpdate counts that timer
 * down and releases the slot when time runs out or the hero dies. An empty slot and a closed slot
 * both set _useCount to kMaxUseCount.
 */
using UnityEngine;
using System.Collections;

public class TownBattleHeroSlotUI : MonoBehaviour
{
    public UISprite _sprite_HeroIcon;
    public UISprite _sprite_BlackPanel;
    public UILabel _label_PlayTimeCount;
    public UISprite _sprite_Gem;
    public UILabel _label_GemCount;

    /// <summary>
    /// Null means the slot is empty and shows only the black panel.
    /// </summary>
    public HeroInfo _info = null;

    // 사용한 횟수 (연결하지 않고 소환만 해둔 경우가 있어서
    // 사용횟수가 나올때 까지만... 사용합니다.)
    private int _useCount = 0;
    /// <summary>
    /// PlunderSummonCount, plus the VIP AddPlunderSummonCount bonus outside the scenario tutorial.
    /// </summary>
    private int kMaxUseCount;
    /// <summary>
    /// Seconds left for the current summon. LateUpdate lowers it and CloseSlot waits on it.
    /// </summary>
    private float _playTime = 0.0f;
	
	/// <summary>
	/// Non-null while a summoned hero is on the field. Clicks do nothing until LateUpdate clears
	/// it.
	/// </summary>
	private HeroCharacter _heroCharacter = null;

	public GameObject ClickEffect;
    
    /// <summary>
    /// Base gem price and per-use increase, used only for the price label.
    /// </summary>
    private int firstGemCount;
    private int addGemCount;

    void Start()
    {
        firstGemCount = Table<GlobalTableData>.GetProperty("AdventurePlunderBuyJewel").Note;
        addGemCount = Table<GlobalTableData>.GetProperty("AdventurePlunderBuyJewel_Add").Note;

        _label_GemCount.text = string.Format("x{0}",firstGemCount.ToString());
    }

    public void SetHeroInfo(HeroInfo info)
    {
        if (ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
        {
            kMaxUseCount = Table<GlobalTableData>.GetProperty("PlunderSummonCount").Note;
        }
        else
        {
            kMaxUseCount = Table<GlobalTableData>.GetProperty("PlunderSummonCount").Note + UserInfo.Instance.GetVipTableData().AddPlunderSummonCount;
        }


        _info = info;
		_heroCharacter = null;
        if (_info != null)
        {
            _sprite_HeroIcon.spriteName = _info.tableData.IconID;
            _sprite_HeroIcon.gameObject.SetActive(true);
            _sprite_BlackPanel.gameObject.SetActive(false);
            _sprite_Gem.gameObject.SetActive(false);
            _useCount = 0;
        }
        else
        {
			_sprite_HeroIcon.spriteName = string.Empty;
            _sprite_HeroIcon.gameObject.SetActive(false);
            _sprite_BlackPanel.gameObject.SetActive(true);
            _sprite_Gem.gameObject.SetActive(false);
            // Giving an empty slot the maximum count makes CloseSlot lock it like a used one.
            _useCount = kMaxUseCount;
        }
        _label_PlayTimeCount.gameObject.SetActive(false);
    }

    public void SetClose()
    {
        StopCoroutine("CloseSlot");
        StartCoroutine("CloseSlot");
    }
    /// <summary>
    /// A slot that was never used (count 0) is left alone. Otherwise this waits in half-second
    /// steps until any running summon's time is spent, then locks the slot and hides the gem icon.
    /// </summary>
    IEnumerator CloseSlot()
    {

        if(_useCount > 0)
        {
            while(_playTime > 0.0f)
            {
                yield return new WaitForSeconds(0.5f);
            }
            // 잠금
            _sprite_BlackPanel.gameObject.SetActive(true);
            _useCount = kMaxUseCount;
            _sprite_Gem.gameObject.SetActive(false);
        }
    }

    public void UseHero()
    {
        PlaySlot();
    }

    private void PlaySlot()
    {
        // Only the second and later summons count toward TownBattleUI._heroSlotUseCount. They also
        // store the PlayerPrefs key that makes later paid clicks skip the gem confirmation.
        if (_useCount > 0)
        {
            TownBattleUI.Instance._heroSlotUseCount++;
            PlayerPrefs.SetInt("TownBattleUseHeroQuestion", 1);
            PlayerPrefs.Save();
        }
        // Incremented before the spawn checks, so the count rises even when no hero is created.
        _useCount++;


        HeroTableData heroTableData = HeroTable.GetProperty(_info.hero_table_id);

        // Needs the player character for the spawn position; without it nothing is spawned and the
        // price label is not refreshed.
        if (heroTableData != null && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
        {
            // 캐릭터 만든다
            string strObj = ResourceManager.CharacterPath() + heroTableData.DataCode;

            GameObject heroObj = ResourceManager.Instance.RetrieveObject<GameObject>(strObj);
            if (heroObj != null)
            {
                GameObject created = Instantiate(heroObj, PlayerManager.Instance.GetPlayCharacter().transform.localPosition, transform.rotation) as GameObject;
                _heroCharacter = created.AddComponent<HeroCharacter>();
                _heroCharacter.SetHeroData(heroTableData, _info, 0);
                _heroCharacter.SetDefaultState(CharacterStateType.eIdle);

                _heroCharacter._isFriendHero = true;
                _heroCharacter._bAuto = true;
                _heroCharacter._isAutoSkill = true;
                _heroCharacter.CharacterAddEffect(EffectID.kSpawn_character, true);

                // (PlunderSummonTime + VIP AddPlunderCallTime) / 100 seconds, so 1500 + 500 gives
                // 20 seconds.
                _playTime = Table<GlobalTableData>.GetProperty("PlunderSummonTime").Note / 100.0f + UserInfo.Instance.GetVipTableData().AddPlunderCallTime / 100.0f;
                _label_PlayTimeCount.gameObject.SetActive(true);
                _sprite_BlackPanel.gameObject.SetActive(true);


                CharacterManager.Instance.AddCharacter(_heroCharacter);

            }
            else
            {
                NativeDebug.LogError("Character Prefab Not Found Path : " + strObj);
            }
            // The effect and price refresh run even when the prefab was not found.
            ShowEffect();

            refreshGemCount();
        }
    }

    private void refreshGemCount()
    {
        // The first use costs firstGemCount and each later use adds addGemCount. With 10 and 5, a
        // count of 3 gives 10 + 5 × 2 = 20.
        int gemCount = _useCount == 1 ? firstGemCount : firstGemCount + addGemCount * (_useCount - 1);
        _label_GemCount.text = string.Format("x{0}", gemCount); 
    }

    /// <summary>
    /// Called by name from the gem confirmation box's OK button.
    /// </summary>
    private void SendTownBattleUsePlacementHero()
    {
        TownBattleUI.Instance.SendTownBattleUsePlacementHero(_info.uid);
    }

    public void OnHeroSlotClick()
    {
        if (_heroCharacter == null)
        { 
            if (_info != null)
            {
                // During play outside the tutorial, the first summon (count 0) is free. Later ones
                // need PlunderHeroJewel gems and are sent as a request through TownBattleUI rather
                // than summoned here.
                if(TownBattleManager.Instance.State == TownBattleState.kPlaying && ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false)
                {
                    if (_useCount > 0)
                    {
                        if (TownBattleManager.Instance && UserInfo.Instance.UserInfoData.gem >= Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
                        {
                            int isAskingAboutGemConsumption = PlayerPrefs.GetInt("TownBattleUseHeroQuestion", 0);
                            if (isAskingAboutGemConsumption == 0)
                            {
                                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattleUseHeroQuestion"), Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note),
                                                 this.gameObject, "SendTownBattleUsePlacementHero", InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));  
                            }
                            else
                            {
                                TownBattleUI.Instance.SendTownBattleUsePlacementHero(_info.uid);
                            }
                        }
                        // 보석 부족
                        else if (UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
                        }

                    }
                    else
                    {
                        UseHero();
                    }
                }
                else if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
                {
                    UseHero();
                }
            }
            else
            {
                if (_info != null && ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false && UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note && TownBattleManager.Instance.State == TownBattleState.kPlaying)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
                }
            }
        }
    }

    void ShowEffect()
    {
        NGUITools.AddChild(gameObject, ClickEffect);
    }

    /// <summary>
    /// The timer runs only in the kPlaying state, and the label shows truncated seconds, so 4.7
    /// shows "4". Timeout and death both force the hero dead and clear the reference so the slot
    /// can be clicked again. Outside the tutorial they also reveal the gem icon and lift the black
    /// panel.
    /// </summary>
    void LateUpdate()
    {
        if(_info != null && _heroCharacter != null && TownBattleManager.Instance && TownBattleManager.Instance.State == TownBattleState.kPlaying)
        {
            _playTime -= Time.deltaTime;
            _label_PlayTimeCount.text = ((int)_playTime).ToString();
            if(_playTime <= 0.0f)
            {
                _heroCharacter.ChangeState(CharacterStateType.eDead);
                _heroCharacter = null;
                _label_PlayTimeCount.gameObject.SetActive(false);
                if (!ScenarioTutorialManager.Instance || ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false)
                {
                    _sprite_Gem.gameObject.SetActive(true);
                    _sprite_BlackPanel.gameObject.SetActive(false);
                }
            }
            else if(_heroCharacter.IsDead)
            {
                // Zeroing the time lets a waiting CloseSlot lock the slot right away.
                _playTime = 0.0f;
                _heroCharacter.ChangeState(CharacterStateType.eDead);
                _heroCharacter = null;
                _label_PlayTimeCount.gameObject.SetActive(false);
                if (!ScenarioTutorialManager.Instance || ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false)
                {
                    _sprite_Gem.gameObject.SetActive(true);
                    _sprite_BlackPanel.gameObject.SetActive(false);
                }
            }
        }
    }
}
