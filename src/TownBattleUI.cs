/*
 * Runs the on-screen panel for town battles and their PvE variant. It shows and resets the panel,
 * animates the gathered material counters, tracks position and stars, and handles auto, speed-up,
 * skills, hero slots and the back button, then plays the finish sequence. Show must run before a
 * battle, because it zeroes the three material arrays and starts the counter coroutine that
 * UpdateMaterialLabel(objType, …) feeds. Game speed is shared state: the speed-up toggle writes
 * Time.timeScale, the back button saves it into _saveTimeScale, and StopCancel restores it. Occupy
 * requests are sent by On_Occupy, and the reply handler registered in Start ends in GoBack.
 */
using UnityEngine;
using System.Collections;

public class TownBattleUI : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances never replace it.
    /// </summary>
    public static TownBattleUI Instance;

    /// <summary>
    /// Indexed by material slot, which is the town object type value minus one, matching the three
    /// count arrays below.
    /// </summary>
    public UILabel[] _label_Material;
    public GameObject[] _materialGetEffect;

    public UILabel _label_CountDownTime;

    public UILabel CurStageLabel;

    /// <summary>
    /// Index of the party slot currently enlarged; SetPartyHeroSlotPosition leaves this slot's
    /// height alone.
    /// </summary>
    private int _selectHeroIdx = 0;
    /// <summary>
    /// Cleared by Show so that Update repositions the party slots once more on the next frame.
    /// </summary>
    private bool _isHeroPartySlotPositionUpdate = false;
    
    public GameObject _positionBuffToolTip;
    public GameObject _prefabBuffToolTip;
    public BattleBuffToolTip _battleBuffToolTipUI;
    public UISprite[] _stars; //starGold.png

    public GameObject Button_TownBattleResult_Mask;
    public UIButton Button_TownBattleResult_Ok;

    public TownObjectHpBar _townObjectHpBar;

    public Animation _cloudAnimation;
    public GameObject _townBattleUIObj;

    public TownBattleHeroSlotUI[] _townBattleHeroSlotUI;

    /// <summary>
    /// Count currently displayed per material slot, raised step by step toward the negated value in
    /// _totalGetMaterialCount.
    /// </summary>
    private int[] _curShowMaterialCount = new int[6];
    private int[] _totalMaterialCount = new int[6];
    /// <summary>
    /// Holds the raw getPoint from UpdateMaterialLabel; the counter treats its negation as the
    /// amount gained.
    /// </summary>
    private int[] _totalGetMaterialCount = new int[6];

    /// <summary>
    /// Within this class this is only reset to zero, by Show.
    /// </summary>
    public int _heroSlotUseCount;
    /// <summary>
    /// Gate for SendTownBattleUsePlacementHero, which allows only one placement request until Show
    /// clears this again.
    /// </summary>
    public bool _waitUseHeroSlot;

    /// <summary>
    /// Not reset by Show, so the chosen speed carries over to the next battle when
    /// SetShowSpeedUpButton reapplies it.
    /// </summary>
    public bool _isSpeedUP;
    public GameObject _speedUpButton;

    public GameObject _speedUpButtonEffect;
    public Animation _speedUpButtonAnimation;

    public GameObject _obj_PositionIcon;
    public GameObject _obj_StartPos;
    public GameObject _obj_EndPos;

    public UISprite[] _sprite_Obj_Icon;

    /// <summary>
    /// Hero slots per town object type; InitTownBattleHeroSlot uses it as the stride into
    /// _townBattleHeroSlotUI.
    /// </summary>
    const int kMaxTownObjectHero = 2;

    bool _isShowUI = false;
    public bool IsShowUI
    {
        get { return _isShowUI; }
    }
     
    public UIPanel _autoEffect;
    public Animation _autoButtonAni;
    bool _tempAuto;

    public SkillButton[] _skillButton;
    public SkillButton _accessorySkillButton;

    public UITable _partyHeroSlotTable;
    public PartyHeroSlot[] _partyHeroSlot;

    /// <summary>
    /// Time scale to restore when the exit prompt is cancelled; captured by OnBackButtonClick
    /// before it pauses or prompts.
    /// </summary>
    float _saveTimeScale = 1.0f;
    /// <summary>
    /// Real time of the last StopCancel; OnBackButtonClick ignores new prompts for 3 seconds after
    /// it.
    /// </summary>
    float _stopCancelTime = 0.0f;

    public Animation _townBattleFinishAni;
    public GameObject _finishObj;
    public GameObject[] _finishStars;
    public GameObject _successImgObj;
    public GameObject _failImgObj;
    public GameObject _revengeSuccessImgObj;

    void Awake()
    {
        // Only the first instance registers itself and hides; every instance still runs the two
        // lines below.
        if (Instance == null)
        {
            Instance = this;

            // Deactivating here means Unity defers Start until the object is first activated,
            // usually by Show.
            Hide();
        }

        _speedUpButtonAnimation.Play("off");

        _finishObj.SetActive(false);
    }

    void Start()
    {
        // Routes occupy replies to Recv_S2C_Occupy for as long as the handler stays registered.
        PacketManager.Instance.AddPacket(PacketType.town_capture_slave, Recv_S2C_Occupy);
        _label_CountDownTime.gameObject.SetActive(false);
    }

    void OnTownBattleMouseDown()
    {
        if(Main.Instance != null
            && PlayerManager.Instance != null
            && PlayerManager.Instance.GetPlayCharacter() != null)
        {
            Main.Instance.onLeftButtonDown = true;
        }
    }

    void Update()
    {

        // Runs SetPartyHeroSlotPosition once on the first frame after each Show, then does nothing
        // until Show clears the flag again.
        if(_isHeroPartySlotPositionUpdate == false)
        {
            _isHeroPartySlotPositionUpdate = true;
            SetPartyHeroSlotPosition();
        }
    }

    public void Show()
    {
        Main.Instance.onLeftButtonDown = false;

        gameObject.SetActive(true);

        // Stays hidden until UpdateTownObjectHpBar supplies a target.
        _townObjectHpBar.Hide();

        // Applied now and again on the next Update, because the flag is cleared right after.
        SetPartyHeroSlotPosition();
        _isHeroPartySlotPositionUpdate = false;

        _heroSlotUseCount = 0;
        _waitUseHeroSlot = false;

        _revengeSuccessImgObj.SetActive(false);

        for (int i = 0; i < _stars.Length; ++i)
        {
            _stars[i].gameObject.SetActive(false);
        }

        // Creates the buff tooltip lazily under its anchor the first time only; later Shows reuse
        // the same instance.
        if (_battleBuffToolTipUI == null && _positionBuffToolTip != null && _prefabBuffToolTip != null)
        {
            GameObject AddObje = NGUITools.AddChild(_positionBuffToolTip, _prefabBuffToolTip);
            if (AddObje != null)
            {
                _battleBuffToolTipUI = AddObje.GetComponent<BattleBuffToolTip>();
            }
        }
        if (_battleBuffToolTipUI != null)
        {
            _battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kTown);
        }
        
        // Zero every material slot so the counter coroutine starts each battle from 0 / 0.
        for (int i = 0; i < _curShowMaterialCount.Length; ++i )
        {
            _curShowMaterialCount[i] = 0;
            _totalMaterialCount[i] = 0;
            _totalGetMaterialCount[i] = 0;
        }

        CurStageLabel.gameObject.SetActive(false);
        StopCoroutine(UpdateMaterialLabel());
        // Drives the animated material counters for as long as this object stays active.
        StartCoroutine(UpdateMaterialLabel());
    }

    public void SetShowSpeedUpButton()
    {
        _speedUpButton.SetActive(true);

        // During the scenario tutorial the button is hidden and Time.timeScale is left as it is.
        if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
        {
            _speedUpButton.SetActive(false);
        }
        else
        {
            // Reapplies the stored _isSpeedUP, so a battle starts at 2x if speed-up was on in the
            // previous one.
            SetSpeedUpTimeScale();
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnToggleAuto()
    {
        // The manager's flag is the single source of truth; the effect panel and the animation
        // only mirror it.
        TownBattleManager.Instance._isAuto = !TownBattleManager.Instance._isAuto;

        _autoEffect.gameObject.SetActive(TownBattleManager.Instance._isAuto);

        PlayerManager.Instance.ResetPlayAuto();

        if ( TownBattleManager.Instance._isAuto)
        {
            _autoButtonAni.Play("on");
        }
        else
        {
            _autoButtonAni.Play("off");
        }
    }

    public void OnToggleSpeedUp()
    {

        // Speed-up toggles only with the speed-up item or a VIP grade whose PlunderSpeed is 1;
        // otherwise FightRatioUI handles the request.
        if ((ItemInven.Instance && ItemInven.Instance.IsHaveTownBattleSpeedUpItem())
            || (VipTable.GetPropertyFromGrade(UserInfo.Instance.GetVipGrade()).PlunderSpeed == 1))
        {
            _isSpeedUP = !_isSpeedUP;

            SetSpeedUpTimeScale();
        }
        else
        {
            FightRatioUI.Instance.SetDoubleSpeed();
        }
    }

    void SetSpeedUpTimeScale()
    {

        _speedUpButtonEffect.SetActive(_isSpeedUP);
        // Writes the global time scale directly, replacing any value set elsewhere, such as the 0
        // used while paused.
        Time.timeScale = _isSpeedUP ? 2.0f : 1.0f;

        if (_isSpeedUP)
        {
            _speedUpButtonAnimation.Play("on");
        }
        else
        {
            _speedUpButtonAnimation.Play("off");
        }
    }

    public void OnSkill1()
    {
        PlayerManager.Instance.UseSkill(1);
    }

    public void OnSkill2()
    {
        PlayerManager.Instance.UseSkill(2);
    }

    public void OnSkill3()
    {
        PlayerManager.Instance.UseSkill(3);
    }

    public void OnSkill4()
    {
        PlayerManager.Instance.UseSkill(4);
    }

    public void GoBack()
    {
        if (_tempAuto)
        {
            TownBattleManager.Instance._isAuto = _tempAuto;
        }

        //   순서때문에 Hide 하고 있다. 
        TownInfo.Instance.Send_C2S_Town_Battle_Info();
        // RefreshUI waits for the town info request sent above to finish before it swaps screens.
        StopCoroutine(RefreshUI());
        StartCoroutine(RefreshUI());
    }

    IEnumerator RefreshUI()
    {
        // Polls each frame until TownInfo reports that the update has finished, so the next screen
        // shows fresh data.
        while (TownInfo.Instance.IsUpdateTownInfo)
        {
            yield return new WaitForEndOfFrame();
        }

        Hide();

        // PvE returns to the mode and PvE screens with the mode buttons turned off. Other battles
        // go to the lobby, or to the mode screen when the top bar's previous state was the enemy
        // info map.
        if (TownBattleModeUI.Instance.IsPve)
        {
            TownBattleModeUI.Instance.Show();
            TownBattlePveUI.Instance.Show();
            TopInfoUI.Instance.Show();

            if(TownBattleModeUI.Instance != null)
            {
                TownBattleModeUI.Instance.SetButtons(false);
            }
        }
        else
        {
        	//이전에 있던 UI가 맵이고 헤더 ui가 붙어있으면 헤더ui재활성화 
        	if(TopInfoUI.Instance != null && TopInfoUI.Instance._preState != TopInfoUI.TopInfoUIState.kHeroUITownBattleMapEnemyInfo)
        	{	
              TownBattleLobbyUI.Instance.Show();
            }
            else{
                TownBattleModeUI.Instance.Show();
            
            }
        }

        // Done after the screen swap in both branches, so the battle heroes are removed whichever
        // screen follows.
        PlayerManager.Instance.ClearHero();

        TownBattleResultUI.Instance.Hide();
    }

    public void OnBackButtonClick()
    {
        // A back press first closes an open chat and does nothing else.
        if( ChattingUI.Instance != null 
                && ChattingUI.Instance.IsShow == true )
        {
            ChattingUI.Instance.Hide();
            return;
        }

        // With the exit prompt already open, back acts as Cancel.
        if (ExitMessageBoxUI.Instance.gameObject.activeInHierarchy == true)
        {
            StopCancel();
        }
        else if(ScenarioTutorialManager.Instance != null 
                && ScenarioTutorialManager.Instance._isScenarioTutorialPlay == true)
        {
            // In the scenario tutorial the game freezes at scale 0 and hands control to the
            // platform exit flow; the saved scale allows a later StopCancel to restore it.
            _saveTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;
            PlatformContext.Instance.ExitContext();
            
        }
        else if(TutorialUI.Instance != null 
                && TutorialUI.Instance.IsPlaying == true)
        {
            _saveTimeScale = Time.timeScale;
            Time.timeScale = 0.0f;
            PlatformContext.Instance.ExitContext();
        }
        else if (Time.realtimeSinceStartup - _stopCancelTime > 3.0f)
        {
            _saveTimeScale = Time.timeScale;

            if (TownBattleManager.Instance.State == TownBattleState.kPlaying)
            {
                // OK sends StopTownBattle to the battle manager and Cancel calls StopCancel here;
                // the PvE and town battles use different question texts.
                ExitMessageBoxUI.Instance.PushMessageBox(
                    TownBattleModeUI.Instance.IsPve ? InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderBattle_PauseTip") :
                    InGameMessageTable.GetPropertyFromLanguage("TownBattleStopQuestion"),
                    TownBattleManager.Instance.gameObject, "StopTownBattle",
                    InGameMessageTable.GetPropertyFromLanguage("TownBattleStopOK"),
                    this.gameObject, "StopCancel",
                    InGameMessageTable.GetPropertyFromLanguage("TownBattleStopCancel"));
            }
            else if (ExitMessageBoxUI.Instance.gameObject.activeInHierarchy == true)
            {
                StopCancel();
            }
        }
        else
        {
            if (ExitMessageBoxUI.Instance.gameObject.activeInHierarchy == true)
            {
                StopCancel();
            }
        }
    }

    public void StopCancel()
    {
        // Restores the saved scale and starts the 3-second window that blocks a new prompt.
        Time.timeScale = _saveTimeScale;
        _stopCancelTime = Time.realtimeSinceStartup;
        ExitMessageBoxUI.Instance.Hide();
    }

    public void SetTownBattleHeroSlot(int index, HeroInfo heroInfo)
    {
        _townBattleHeroSlotUI[index].SetHeroInfo(heroInfo);
    }

    public void InitTownBattleHeroSlot()
    {
        // Slots are left as they are while the scenario tutorial runs.
        if( ScenarioTutorialManager.Instance._isScenarioTutorialPlay == true)
        {
            return;
        }

        // For each object type, take its placed hero ids and fill two consecutive slots starting
        // at (type − 1) × 2; for example, type value 3 fills slots 4 and 5.
        for (TownObjectTypeEnum i = TownObjectTypeEnum.kTree; (int)i < 6; ++i)
        {
            int[] heros = HeroInven.Instance.GetPlaceHerosFromTownObjectType(i);

            for (int j = 0; j < kMaxTownObjectHero; ++j)
            {
                // A zero id or a missing list clears the slot. A nonzero id whose HeroInfo lookup
                // returns null leaves the slot unchanged.
                if (heros != null && heros[j] != 0)
                {
                    HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(heros[j]);

                    if (heroInfo != null)
                    {
                        SetTownBattleHeroSlot(((int)i - 1) * kMaxTownObjectHero + j, heroInfo);
                    }
                }
                else
                {
                    SetTownBattleHeroSlot(((int)i - 1) * kMaxTownObjectHero + j, null);
                }
            }
        }
    }

    //    union heroslot active setting
    public void SetHeroSlotActive(int heroCount)
    {
        // The first heroCount slots are shown and the rest hidden; 0 hides them all, and a count
        // above the array length shows them all.
        for(int i = 0; i < _partyHeroSlot.Length; ++i)
        {
            if(i < heroCount)
            {
                _partyHeroSlot[i].gameObject.SetActive(true);
            }
            else
            {
                _partyHeroSlot[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetPartyHeroSlotPosition()
    {
        for (int i = 0; i < _partyHeroSlot.Length; ++i)
        {
            if (_selectHeroIdx != i)
            {
                // Flattens every slot except the selected one to local y 0, keeping x and z, so
                // only the enlarged slot keeps its own height.
                _partyHeroSlot[i].gameObject.transform.localPosition = new Vector3(_partyHeroSlot[i].gameObject.transform.localPosition.x, 0.0f, _partyHeroSlot[i].gameObject.transform.localPosition.z);
            }
        }
    }

    public void ChangeHeroSlot(int selectIdx)
    {
        _selectHeroIdx = selectIdx;

        // Inactive slots are skipped and keep their previous scale and name.
        for (int i = 0; i < _partyHeroSlot.Length; ++i)
        {
            if (_partyHeroSlot[i].gameObject.activeSelf == false)
                continue;

            if (selectIdx == i)
            {
                _partyHeroSlot[i].ScaleUp();
                // Names are set so that a table sorting by name puts the selected slot first. For
                // example, with three active slots and slot 2 selected, the order is slot 2
                // ("0…"), slot 0 ("1…"), slot 1 ("2…").
                _partyHeroSlot[i].name = string.Format("0PartyHeroSlot");
            }
            else
            {
               _partyHeroSlot[i].ScaleDown();
               _partyHeroSlot[i].name = string.Format("{0}PartyHeroSlot", i+1);
            }
        }

        // Reposition runs after renaming and rescaling so the layout uses the new order and sizes.
        // The y flattening follows because Reposition rewrites positions.
        _partyHeroSlotTable.Reposition();

        SetPartyHeroSlotPosition();

        PlayerManager.Instance.ChangeCharacter(selectIdx);
    }

    public void HeroSlotEffectHide()
    {
        for (int i = 0; i < _partyHeroSlot.Length; ++i)
        {
            _partyHeroSlot[i].HideEffect();
        }
    }

    public void SetPartyHeroSlot(HeroCharacter hero, int heroIdx)
    {
        _partyHeroSlot[heroIdx].SetHero(hero, heroIdx);
    }

    public bool IsPartySlotWaitCoolTime(int idx)
    {
        // An index out of range or an empty entry counts as no cooldown.
        if( idx >= 0
            && idx < _partyHeroSlot.Length)
        {
            if(_partyHeroSlot[idx] != null)
            {
                return _partyHeroSlot[idx].IsWaitCoolTime();
            }
        }

        return false;
    }

    public void UpdateMaterialLabel(TownObjectTypeEnum objType, int getPoint, int totalPoint)
    {
        // Object type values start at 1, so type 1 maps to array slot 0.
        int idx = (int)objType - 1;
        
        _totalGetMaterialCount[idx] = getPoint;
        _totalMaterialCount[idx] = totalPoint;

        // Shows the currently animated count against the new total; the coroutine raises the left
        // number afterwards.
        _label_Material[idx].text = string.Format("{0}/{1}", _curShowMaterialCount[idx].ToString("#,##0"), _totalMaterialCount[idx].ToString("#,##0"));

        // getPoint arrives negated, so a negative value means something was gained. Turning the
        // effect off and on again restarts it.
        if (-getPoint > 0)
        {
            _materialGetEffect[idx].gameObject.SetActive(false);
            _materialGetEffect[idx].gameObject.SetActive(true);
        }
    }

    IEnumerator UpdateMaterialLabel()
    {
        while(true)
        {
            for(int i = 0; i < _curShowMaterialCount.Length; ++i)
            {
                // Each 0.1 s tick adds the largest of 11111, 1111, 111, 11 or 1 that is below the
                // remaining gap. A gain of 12345 from 0 goes 11111, 12222, 12333, 12344, 12345
                // over five ticks.
                if (-_totalGetMaterialCount[i] > _curShowMaterialCount[i])
                {
                    if (-_totalGetMaterialCount[i] - _curShowMaterialCount[i] > 11111)
                    {
                        _curShowMaterialCount[i] += 11111;
                    }
                    else if (-_totalGetMaterialCount[i] - _curShowMaterialCount[i] > 1111)
                    {
                        _curShowMaterialCount[i] += 1111;
                    }
                    else if (-_totalGetMaterialCount[i] - _curShowMaterialCount[i] > 111)
                    {
                        _curShowMaterialCount[i] += 111;
                    }
                    else if (-_totalGetMaterialCount[i] - _curShowMaterialCount[i] > 11)
                    {
                        _curShowMaterialCount[i] += 11;
                    }
                    else if (-_totalGetMaterialCount[i] - _curShowMaterialCount[i] > 0)
                    {
                        _curShowMaterialCount[i] += 1;
                    }

                    // Clamps so the display never passes the target.
                    if (_curShowMaterialCount[i] > -_totalGetMaterialCount[i])
                    {
                        _curShowMaterialCount[i] = -_totalGetMaterialCount[i];
                    }

                    _label_Material[i].text = string.Format("{0}/{1}", _curShowMaterialCount[i].ToString("#,##0"), _totalMaterialCount[i].ToString("#,##0"));
                }
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    public void UpdatePlayTime(int count)
    {
        _label_CountDownTime.gameObject.SetActive(true);
        // The message text gets whole minutes and zero-padded seconds; 125 seconds gives 2 and
        // "05".
        _label_CountDownTime.text 
          = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_TownBattleUI_CountDownTime")
          , count / 60, (count % 60).ToString("D2"));

        // Each update pops the label from 1.5x to normal size over 0.3 s.
        TweenScale component = UITweener.Begin<TweenScale>(_label_CountDownTime.gameObject, 0.3f);
        component.from = new Vector3(1.5f, 1.5f, 1.0f);
        component.to = new Vector3(1.0f, 1.0f, 1.0f);
    }

    public void UpdateDestroyCountLabel()
    {
        // Two destroyed objects make one star, with integer division; 7 destroyed shows 3 stars.
        int cnt = TownBattleManager.Instance.DestroyObjectCount()/2;

        for (int i = 0; i < _stars.Length; ++i)
        {
            if (i >= cnt)
            {
                _stars[i].gameObject.SetActive(false);
            }
            else
            {
                _stars[i].gameObject.SetActive(true);
            }
        }
    }

    public void UpdateTownObjectHpBar(Character chr)
    {
        _townObjectHpBar.SetCharacter(chr);
        _townObjectHpBar.Show();
    }

    public void PlayCloudAni(string aniName)
    {
        _cloudAnimation.Play(aniName);
    }

    public bool IsPlayCloudAni(string aniName)
    {
        return _cloudAnimation.IsPlaying(aniName);
    }

    public void ShowTownBattleUI()
    {
        _townBattleUIObj.SetActive(true);
        _isShowUI = true;

        if (TownBattleManager.Instance._isAuto)
        {
            _autoButtonAni.Play("on");
        }
        else
        {
            _autoButtonAni.Play("off");
        }
    }

    public void HideTownBattleUI()
    {
        _townBattleUIObj.SetActive(false);
        _isShowUI = false;

        if (ChattingUI.Instance != null)
        {
            ChattingUI.Instance.HideSimpleChat();
        }
    }

    public void HeroSlotUIAllClose()
    {
        for(int i = 0; i < _townBattleHeroSlotUI.Length; ++i)
        {
            _townBattleHeroSlotUI[i].SetClose();
        }
    }

    public void SendTownBattleUsePlacementHero(int hero_uid)
    {
        if(_waitUseHeroSlot == false)
        {
            _waitUseHeroSlot = true;
            CPacket send = new CPacket();
            C2S_Town_Battle_UsePlacementHero data = new C2S_Town_Battle_UsePlacementHero();
            data.hero_uid = hero_uid; 
            data.battle_type = 2;
            send.AddBsonPacket(data, PacketType.Town_Battle_UsePlacementHero);
            
            ClientSocket.Instance.SendPacketWaitRequest(send);
        }
    }

    public void OnAccessorySkillClick()
    {
        PlayerManager.Instance.UseSkillAccessorySkill();
    }

    public float NextStepDistanceRatio()
    {
        // Progress is measured as the straight-line distance to the object at index 5, relative to
        // that distance from the start point.
        float firstDis = Vector3.Distance(TownPositionInfo.Instance.StartPositionObj.gameObject.transform.position, TownPositionInfo.Instance.TownObjectPositionObj[5].gameObject.transform.position);
        float nowDis = Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().gameObject.transform.position, TownPositionInfo.Instance.TownObjectPositionObj[5].gameObject.transform.position);
        
        float ratio = nowDis/firstDis;

        // Past the halfway mark the ratio is scaled by 1.2 and capped at 1. A ratio of 0.6 becomes
        // 0.72, 0.9 becomes 1.0, and 0.4 stays 0.4.
        if (ratio > 0.5) ratio *=1.2f;

        if (ratio > 1.0f)
        {
            return 1.0f;
        }
       
        return ratio;
    }

    void FixedUpdate()
    {
        // Runs only in a live, non-tutorial battle, and moves the icon every physics step.
        if( ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false
            && TownBattleManager.Instance.State == TownBattleState.kPlaying)
        {
            float ratio = 0f;
            if (_obj_PositionIcon.activeSelf &&
                PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() &&
                !PlayerManager.Instance.GetPlayCharacter().IsDead)
            {
                // Places the icon along the bar between the start and end markers by 1 − ratio.
                // With the start at x 0, the end at x 200 and a ratio of 0.72, x is 56.
                ratio = _obj_StartPos.transform.localPosition.x +
                    (_obj_EndPos.transform.localPosition.x - _obj_StartPos.transform.localPosition.x) *
                    (1.0f - NextStepDistanceRatio());
            }

            // When the icon is hidden or the character is missing or dead, ratio stays 0, so x is
            // set to 0 rather than to the start marker.
            _obj_PositionIcon.transform.localPosition = new Vector3(
                ratio ,
                _obj_PositionIcon.transform.localPosition.y,
                _obj_PositionIcon.transform.localPosition.z
            );
        }
    }

    public void ShowTownBattleFinish()
    {
        if (TownBattleModeUI.Instance.IsPve)
        {
            StartCoroutine("PlayTownPveFinish");
        }
        else
        {
            StartCoroutine("PlayTownBattleFinish");
        }
        
    }

    IEnumerator PlayTownBattleFinish()
    {
        //  bonus_item_move_inven 튜토리얼 우주선 전투는 끝냈을때 멈춰있도록 수정
        string Name = GlobalTable.GetNoteForName("TutorialTownBattleBotID");
        // Against the tutorial bot, whose nickname is stored in the global table, the result mask
        // stays up and OK is disabled so the screen stops here.
        if (Name == TownBattleManager.Instance._townBattleStart.nickname)
        {
            Button_TownBattleResult_Mask.SetActive(true);
            Button_TownBattleResult_Ok.enabled = false;
        }
        else
        {
            Button_TownBattleResult_Mask.SetActive(false);
            Button_TownBattleResult_Ok.enabled = true;
        }
        _finishObj.SetActive(true);

        // Uses the same halving as the star label; the star count also picks the animation clip
        // below.
        int startCount = TownBattleManager.Instance.DestroyObjectCount() / 2;
        for (int i = 0; i < _finishStars.Length; ++i)
        {
            if (i < startCount)
            {
                _finishStars[i].SetActive(true);
            }
            else
            {
                _finishStars[i].SetActive(false);
            }
        }

        if (TownBattleManager.Instance.IsWin() == true)
        {
            // A won revenge battle shows the success image and leaves the revenge image as Show
            // left it, which is hidden. Any other win hides it explicitly.
            if (TownBattleManager.Instance._isRevenge == true)
            {
                _successImgObj.SetActive(true);
            }
            else
            {
                _revengeSuccessImgObj.SetActive(false);
                _successImgObj.SetActive(TownBattleManager.Instance.IsWin());
            }
        }
        else
        {
            _successImgObj.SetActive(TownBattleManager.Instance.IsWin());
        }
        _failImgObj.SetActive(!TownBattleManager.Instance.IsWin());

        string aniName = string.Format("Result_appaerStar{0}", startCount);
        _townBattleFinishAni.Play(aniName);
        // Polls every 0.1 s of scaled time until the star clip ends.
        while (_townBattleFinishAni.IsPlaying(aniName))
        {
            yield return new WaitForSeconds(0.1f);
        }

        _finishObj.SetActive(false);

        // A nonzero bonus item id leads to the bonus item screen instead of going straight to the
        // results.
        if (TownBattleManager.Instance._townBattleEnd.bonus_item_id != 0)
        {
            TownBattleBonusItemUI.Instance.Show();
        }
        else
        {
            TownBattleResultUI.Instance.ShowTownBattleResult();
        }
        if(AccountUI.Instance)
        {
            AccountUI.Instance.SetAdvAfterLevel();
            AccountUI.Instance.CheckAccountLevelUp();
        }
    }

    IEnumerator PlayTownPveFinish()
    {
        _finishObj.SetActive(true);

        int startCount = TownBattleManager.Instance.DestroyObjectCount() / 2;
        for (int i = 0; i < _finishStars.Length; ++i)
        {

            if (i < startCount)
            {
                _finishStars[i].SetActive(true);
            }
            else
            {
                _finishStars[i].SetActive(false);
            }
        }

        // In PvE, success needs exactly 5 stars, which means 10 or 11 destroyed objects; anything
        // less shows the failure image.
        if(startCount == 5)
        {
            _revengeSuccessImgObj.SetActive(false);
            _successImgObj.SetActive(true);
            _failImgObj.SetActive(false);
        }
        else
        {
            _failImgObj.SetActive(true);
            _successImgObj.SetActive(false);
        }
        string aniName = string.Format("Result_appaerStar{0}", startCount);
        _townBattleFinishAni.Play(aniName);
        while (_townBattleFinishAni.IsPlaying(aniName))
        {
            yield return new WaitForSeconds(0.1f);
        }

        _finishObj.SetActive(false);

        TownBattleResultUI.Instance.ShowPveResult();
    }

    public void OnClickChatting()
    {
        if (ChattingUI.Instance != null)
        {
            ChattingUI.Instance.Show();
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_InPreparation"));
        }
    }

    public void On_Occupy()
    {
        // Occupying needs a win with 5 stars. The VIP limit check shows its message when the count
        // has reached the grade's PlunderOccupyMax.
        int cnt = TownBattleManager.Instance.DestroyObjectCount() / 2;
        int plunderOccupyMax = VipTable.GetPropertyFromGrade(ClientSocket.Instance._loginResult.vip).PlunderOccupyMax;
        if (TownInfo.Instance.TownInfoData.PlunderOccupy >= plunderOccupyMax)
        {
            MessageBoxUI.Instance.PushMessageBox(
                    InGameMessageTable.GetPropertyFromLanguage("Occupythecastlebeyondtheupperlimit"));
        }
        if (cnt == 5 && TownBattleManager.Instance.IsWin())
        {
            //  Send C2S Occupy
            C2SOccupy send = new C2SOccupy();
            // Targets the uid from the battle start data; the reply arrives in Recv_S2C_Occupy.
            send.target_uid = TownBattleManager.Instance._townBattleStart.uid;

            CPacket packet = new CPacket();
            packet.AddBsonPacket(send, PacketType.town_capture_slave);
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(
               InGameMessageTable.GetPropertyFromLanguage("Didnotreachthefivestar"));
        }
    }

    void Recv_S2C_Occupy(CPacket packet)
    {
        S2COccupy recv = packet.GetBsonPacket<S2COccupy>();
        if (recv != null)
        {
            // Results 0 to 3 each show their own message whose confirm calls GoBack; only 0 raises
            // the local occupy count. Other codes show nothing.
            if (recv.result == 0)
            {
                MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Congratulationsonyoursuccess")
                        , gameObject, "GoBack");  //확인시 gobake
                TownInfo.Instance.TownInfoData.PlunderOccupy++;
            }
            else if (recv.result == 1)
            {
                MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("lbl_DataError")
                        , gameObject, "GoBack");  //확인시 gobake
            }
            else if (recv.result == 2)
            {
                MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Occupiedceiling")
                        , gameObject, "GoBack");  //확인시 gobake
            }
            else if (recv.result == 3)
            {
                MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("lbl_Alreadyoccupied")
                        , gameObject, "GoBack");  //확인시 gobake
            }
        }
        else
        {
            // A reply that cannot be parsed also shows a message and returns through GoBack.
            MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Protocolresolutionfailure")
                        , gameObject, "GoBack");  //확인시 gobake
        }
    }
}
