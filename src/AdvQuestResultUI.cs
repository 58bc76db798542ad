/*
 * Builds the end-of-battle result screen by reading results from the quest, challenge, trial and
 * guild battle managers and from AdvQuestUI, then filling labels, hero rows, star icons and a
 * scrollable reward table. Show picks one of three layouts from AdvQuestUI.Instance.AdvBattleType;
 * ShowGuildQuestWinResult handles guild battles. Both paths start named coroutines that add reward
 * entries and reposition the table one frame later. Awake registers the static Instance, hides the
 * panel and caches the arrows and camera-view positions that Show later restores. Hide destroys
 * the reward entries, hides the fixed hero slots and deactivates the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AdvQuestResultUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so it is null while no result panel exists.
    /// </summary>
    public static AdvQuestResultUI		Instance;

	/// <summary>
	/// Success and failure panels each have their own gold, exp, VIP and event-gold labels; only
	/// the panel matching the result is activated in Show.
	/// </summary>
	public UILabel _label_Success_Gold;
	public UILabel _label_Success_GetExp;
    public GameObject _obj_Success_VipGold;
    public UILabel _label_Success_VipGold;
    public GameObject _obj_Success_VipExp;
    public UILabel _label_Success_VipGetExp;
    public GameObject _obj_Success_EventGold;
    public UILabel _label_Success_EventGold;
    
	public UILabel _label_Fail_Gold;
	public UILabel _label_Fail_GetExp;
    public GameObject _obj_Fail_VipGold;
    public UILabel _label_Fail_VipGold;
    public GameObject _obj_Fail_VipExp;
    public UILabel _label_Fail_VipGetExp;
    public GameObject _obj_Fail_EventGold;
    public UILabel _label_Fail_EventGold;

    public UILabel _label_ResultTiele;              //皷퀀땝퉵
    public UILabel _label_HighRankPlayTime;			//欖톊퀀삵궩
    public UILabel _label_PlayTime;                 //퀀삵궩
    public UILabel _label_Success_CurrentArea;
    public UILabel _label_Fail_CurrentArea;

    public GameObject _successTitleObj;
    public GameObject _FailTitleObj;
    public GameObject _getItemShard;  
    public GameObject _Detail_Tip_Panel;
    public GameObject _successPanel;  
    public GameObject _failPanel;

    public UILabel _staticLabel_AdvHighRankTime;
    public UILabel _staticLabel_AdvPlayTime;
    public UILabel _staticLabel_AdvResult;
    public UILabel _staticLabel_BonusReward;
    public UILabel _staticLabel_Exp;
	public UILabel _staticLabel_Gold;

	public UILabel _staticLabel_Exp2;
	public UILabel _staticLabel_Gold2;

    public UILabel _buttonLabel_Success_NextArea;   //썖그뻑얉, 썖묆컜
    public UILabel _buttonLabel_Fail_NextArea;      //썖그뻑얉, 썖묆컜

	public UILabel _staticButtonLabel_Ok;			//퀀뽷컜2
	public UILabel _staticButtonLabel_Ok2;          //퀀뽷컜

	public UILabel _staticButtonLabel_Challenge_Ok; //渡퀀쐍?

	public UILabel _staticButtonLabel_Replay;	    //狗뽷
	public UILabel _staticButtonLabel_Replay2;		//狗뽷

    public UILabel _sideButton1;
    public UILabel _sideButton2;
    public UILabel _sideButton3;		
    public UILabel _sideButton4;		
		
    /// <summary>
    /// Fixed hero rows. Challenge, trial and guild results fill these in place and hide unused
    /// ones; the adventure path clones element 0 instead.
    /// </summary>
    public AdvQuestResultHeroSlot[]	_successHeroSlot;       //퀀탐췞
    public AdvQuestResultHeroSlot[] _failHeroSlot;       //퀀탐췞

	public UIButton _nextAreaButton;

    /// <summary>
    /// These two labels replace _staticLabel_AdvResult and _label_ResultTiele when
    /// ClientSocket.Instance.IsSEA is true (see Start), so every title write also copies the text
    /// into them.
    /// </summary>
    public UILabel dny_label_AdvResult;         //퀀
    public UILabel dny_label_AdvResult_fail;    

    public AdvQuestTipUI _result_Tip_UI;		//퀀쐍턃

    public UISlider _Account_Exp_Gage;				//썑켨쩠쓆
    public UILabel _label_Account_Level;            //썑They}
    public UILabel _label_Account_Exp;              //썑쩠
    public UISprite _sp_Account_Icon;				//썑쩠뚧쀦		

    /// <summary>
    /// Template cloned once per reward entry under rewardTable by the reward coroutines.
    /// </summary>
    public GameObject rewardDemo;                   //왧왱웙Prefab
    public GameObject shardDemo;                    //탯발Prefab
   
    public UITable rewardTable;                     //왧왱웙kTable

    /// <summary>
    /// Star icons revealed one by one by ShowGetStars; the loops there index up to 3 entries.
    /// </summary>
    public UISprite[] stars;


    public UILabel costTime;
    
    /// <summary>
    /// Found by path in Awake rather than assigned in the inspector. The right arrow is shown when
    /// the reward table has more than five children; the left arrow is only switched off here.
    /// </summary>
    UISprite arrowRight;
    UISprite arrowLeft;
    public UIPanel DragPanel;

    /// <summary>
    /// Viewports for hero previews; element 0 belongs to the success layout and element 1 to the
    /// failure layout.
    /// </summary>
    public GameObject[] camerViews;

    public UILabel BattleDefeatTip1;
    public UILabel BattleDefeatTip2;
    public UILabel BattleDefeatTip3;

    /// <summary>
    /// Local positions of camerViews[0] and [1] captured in Awake, written back in Show so any
    /// movement from a previous showing is undone.
    /// </summary>
    Vector3[] Temppos;
	/// <summary>
	/// Read and reset at the start of Show; when true, the non-tutorial adventure path does not
	/// send the invasion-boss trigger.
	/// </summary>
	public bool skipFromBtn = false;

    public GameObject tempSourceCamera;
    /// <summary>
    /// Template for hero rows in the adventure path: set to the first success or failure slot
    /// before the clone loop.
    /// </summary>
    public GameObject instanceSprite;
    /// <summary>
    /// Hero rows cloned by Show. They are destroyed only by ClearInstanceList; Hide does not remove
    /// them.
    /// </summary>
    public List<GameObject> instanceList = new List<GameObject>();
	
    /// <summary>
    /// Runs even though the object deactivates itself here, so Instance is available to other
    /// scripts before the panel is first shown.
    /// </summary>
    void Awake()
    {
        Instance = this;
        this.gameObject.SetActive(false);

        // These paths must exist under this object, otherwise Awake fails and the later arrow
        // toggles break.
        arrowLeft = transform.FindChild("Panel_Success/AdvReward/ArrowLeft").GetComponent<UISprite>();
        arrowRight = transform.FindChild("Panel_Success/AdvReward/ArrowRight").GetComponent<UISprite>();

        arrowLeft.gameObject.SetActive(false);
        arrowRight.gameObject.SetActive(false);


        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].gameObject.SetActive(false);
        }

        // Requires camerViews to hold at least two entries.
        Temppos = new Vector3[2];
        Temppos[0] = camerViews[0].transform.localPosition;
        Temppos[1] = camerViews[1].transform.localPosition;
    }
    void OnDestroy()
    {
        Instance = null;
    }


	// Use this for initialization
	void Start ()
    {
		// Fills the fixed localized captions once. Titles and result text that depend on the
		// battle outcome are rewritten by Show on each call.
		_staticLabel_AdvHighRankTime.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_AdvHighRankTime");
		_staticLabel_AdvPlayTime.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_AdvPlayTime");
		_staticLabel_BonusReward.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_BonusReward");
		_staticButtonLabel_Ok.text = InGameMessageTable.GetPropertyFromLanguage("_staticQuitAdv");
        _staticButtonLabel_Ok2.text = InGameMessageTable.GetPropertyFromLanguage("_staticQuitAdv");
        _staticButtonLabel_Challenge_Ok.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok");
        _staticButtonLabel_Replay.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Replay");
        _staticButtonLabel_Replay2.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Replay");
        _staticLabel_AdvResult.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_AdvResult");
        // The failure-side dynamic label mirrors the generic result caption.
        dny_label_AdvResult_fail.text = _staticLabel_AdvResult.text;
        _staticButtonLabel_Replay2.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Replay");

        _sideButton1.text = InGameMessageTable.GetPropertyFromLanguage("ComeAndGo");	
        _sideButton2.text = InGameMessageTable.GetPropertyFromLanguage("ThisIsMyHome");
        _sideButton3.text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_Lobby_Shop");		
        _sideButton4.text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_Lobby_Hero");

        BattleDefeatTip1.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip1");
        BattleDefeatTip2.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip2");
        BattleDefeatTip3.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip3");

        // Chooses between the dynamic labels and the static caption/title according to
        // ClientSocket.Instance.IsSEA; exactly one of each pair is visible.
        dny_label_AdvResult.gameObject.SetActive(ClientSocket.Instance.IsSEA);
        dny_label_AdvResult_fail.gameObject.SetActive(ClientSocket.Instance.IsSEA);
        _staticLabel_AdvResult.gameObject.SetActive(!ClientSocket.Instance.IsSEA);
        _label_ResultTiele.gameObject.SetActive(!ClientSocket.Instance.IsSEA);
	}

    /// <summary>
    /// Points every camera viewport at the UI camera so the hero previews render through it.
    /// </summary>
    void SetCameraSource()
    {
        // Looked up by name only once; the found object is kept for later calls.
        if (tempSourceCamera == null)
            tempSourceCamera = GameObject.Find("UI Camera1");

        for (int i = 0; i < camerViews.Length; i++)
        {
            camerViews[i].GetComponent<UIViewport>().sourceCamera = tempSourceCamera.camera;
        }
    }

    /// <summary>
    /// Destroys the hero rows cloned by Show and empties the list. Show does not call this itself,
    /// so without it the clones from earlier showings stay in the hierarchy.
    /// </summary>
    public void ClearInstanceList()
    {
        for (int i = 0; i < instanceList.Count; i++)
        {
            Destroy(instanceList[i]);
        }

        instanceList.Clear();
    }

    /// <summary>
    /// 퀀배웒
    /// </summary>
    public void Show()
    {
        // The viewports are wired before anything is activated, for all battle types.
        SetCameraSource();
		// The flag is consumed here so it affects this call only; the next Show sees false unless
		// it is set again.
		bool fromBtn = skipFromBtn;
		skipFromBtn = false;
        // Adventure and attribute battles share the layout that can switch between the success and
        // failure panels using QuestManager.Instance._bQuestClear.
        if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kAdvQuest || AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kAttributeBattle)
        {
            // Characters are stopped and slot effects hidden before the panel becomes active.
            CharacterManager.Instance.SetAllStop();
            AdvQuestUI.Instance.HeroSlotEffectHide();
            this.gameObject.SetActive(true);
            // Resets the scroll offset of the reward area so each showing starts at the first
            // entry.
            DragPanel.clipOffset = Vector2.zero;
            _successTitleObj.SetActive(QuestManager.Instance._bQuestClear);
            _successPanel.SetActive(QuestManager.Instance._bQuestClear);
            _FailTitleObj.SetActive(!QuestManager.Instance._bQuestClear);
            _failPanel.SetActive(!QuestManager.Instance._bQuestClear);

            // The challenge OK button belongs to the challenge/trial/guild layouts and is turned
            // off here, the regular OK button on.
            UIButton tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Ok").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(true);

            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Challenge_Ok").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);

            // Success branch: the next-area and replay buttons are hidden after a wipe-out run
            // (AdvQuestUI.Instance._bWipeOut).
            if (QuestManager.Instance._bQuestClear)
            {
                tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_NextArea").GetComponent<UIButton>();
                tempbtn.gameObject.SetActive(!AdvQuestUI.Instance._bWipeOut);
                tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Replay").GetComponent<UIButton>();
                tempbtn.gameObject.SetActive(!AdvQuestUI.Instance._bWipeOut);

                Transform advResultChild = transform.FindChild("Panel_Success/AdvResult/StarLevel").GetComponent<Transform>();
                advResultChild.gameObject.SetActive(true);
                advResultChild = transform.FindChild("Panel_Success/AdvResult/CostTime").GetComponent<Transform>();
                advResultChild.gameObject.SetActive(true);

                _staticLabel_AdvResult.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_AdvResult");
                dny_label_AdvResult_fail.text = _staticLabel_AdvResult.text;
                _staticLabel_Exp.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Exp");
                _staticLabel_Gold.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Gold");
                
                // Both branches assign the same quest name.
                if (QuestManager.Instance.IsGuildTrialMode)
                {
                    _label_Success_CurrentArea.text = QuestManager.Instance.GetQuestName();
                }
                else
                {
                    _label_Success_CurrentArea.text = QuestManager.Instance.GetQuestName();
                }


                _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestResultSuccessTitle");
                dny_label_AdvResult.text = _label_ResultTiele.text;
                _buttonLabel_Success_NextArea.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_NextArea");
                // Gold and exp are cast to int before formatting with "#,##0", so 12345.7 is shown
                // as "12,345" because the cast drops the fraction.
                _label_Success_Gold.text = ((int)QuestManager.Instance._getGold).ToString("#,##0");

                _label_Success_GetExp.text = string.Format("{0}", ((int)QuestManager.Instance._getExp).ToString("#,##0"));

                // The first success slot becomes the clone template and its viewport is returned
                // to its Awake position.
                instanceSprite = _successHeroSlot[0].gameObject;

                camerViews[0].transform.localPosition = Temppos[0];

                // VIP bonus rows appear only when AdvQuestUI reports a positive bonus; zero or
                // negative values hide them.
                if (AdvQuestUI.Instance != null && AdvQuestUI.Instance.VIPGetExp > 0)
                {
                    _label_Success_VipGetExp.text = AdvQuestUI.Instance.VIPGetExp.ToString("#,##0");
                    _obj_Success_VipExp.SetActive(true);
                }
                else
                {
                    _obj_Success_VipExp.SetActive(false);
                }

                if (AdvQuestUI.Instance != null && AdvQuestUI.Instance.VIPGetGold > 0)
                {
                    _label_Success_VipGold.text = AdvQuestUI.Instance.VIPGetGold.ToString("#,##0");
                    _obj_Success_VipGold.SetActive(true);
                }
                else
                {
                    _obj_Success_VipGold.SetActive(false);
                }
                // The event-gold row is switched off here, while its label is still filled
                // whenever _advClear is present.
                _obj_Success_EventGold.SetActive(false);
                if (AdvQuestUI.Instance._advClear != null)
                {
                    _label_Success_EventGold.text = string.Format("+{0}", AdvQuestUI.Instance._advClear.event_bonus_gold.ToString("#,##0"));
                }
                FightRatioUI.Instance.SetAdventureFightRatio();



                // May open the platform evaluation prompt depending on EvaluateTable and the
                // current start quest index.
                if (EvaluateTable.CanShowEvaluate(1000, QuestStagePanel.Instance.GetCurStartQuestIndex))
                {
                    PlatformContext.Instance.Show9sPlayEvaluate(1000);
                }
                
            }
            else
            {
                // Failure branch: shows the tip panel and uses the failure buttons, which are also
                // hidden after a wipe-out.
                _result_Tip_UI.Show();
                UIButton failButton = transform.FindChild("Panel_Fail/Panel_Result/Buttons/Button_StageResult_NextArea").GetComponent<UIButton>();
                failButton.gameObject.SetActive(!AdvQuestUI.Instance._bWipeOut);
                failButton = transform.FindChild("Panel_Fail/Panel_Result/Buttons/Button_StageResult_Replay").GetComponent<UIButton>();
                failButton.gameObject.SetActive(!AdvQuestUI.Instance._bWipeOut);

                _staticLabel_AdvResult.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_AdvResult");
                dny_label_AdvResult_fail.text = _staticLabel_AdvResult.text;
                _staticLabel_Exp2.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Exp");
                _staticLabel_Gold2.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Gold");	
                _label_Fail_CurrentArea.text = QuestManager.Instance.GetQuestName();
                _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestResultFailTitle");
                dny_label_AdvResult.text = _label_ResultTiele.text;
                _buttonLabel_Fail_NextArea.text = InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_PrevArea");
                // On failure all reward figures are shown as "0" regardless of the values held by
                // the managers.
                _label_Fail_Gold.text = "0";
				
				_label_Fail_GetExp.text = "0";
                instanceSprite = _failHeroSlot[0].gameObject;
                camerViews[1].transform.localPosition = Temppos[1];

                // VIP rows appear on failure only if the player had a positive VIP bonus, and even
                // then display "0".
                if (AdvQuestUI.Instance.VIPGetExp > 0)
                {
                    _label_Fail_VipGetExp.text = "0";
                    _obj_Fail_VipExp.SetActive(true);
                }
                else
                {
                    _obj_Fail_VipExp.SetActive(false);
                }

                if (AdvQuestUI.Instance.VIPGetGold > 0)
                {
                    _label_Fail_VipGold.text = "0";
                    _obj_Fail_VipGold.SetActive(true);
                }
                else
                {
                    _obj_Fail_VipGold.SetActive(false);
                }
                // Both event-gold fields are null-checked here; the event row is visible only
                // while the adventure-gold event is active.
                if (_obj_Fail_EventGold != null)
                {
                    _obj_Fail_EventGold.SetActive(UserInfo.Instance.IsActiveEvent(EventID.kAdventureGold));
                }
                if (_label_Fail_EventGold != null)
                    _label_Fail_EventGold.text = "0";
            }
            // Account exp bar: value is exp divided by nextLevelExp, e.g. 300 / 1200 gives 0.25.
            float Exp = UserInfo.Instance.UserInfoData.accountInfo.exp;
            float needExp = UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp;
            float Percent = Exp / needExp;
            if (costTime != null)
                costTime.text = AdvQuestUI.ShowTimeLabel.text;
            _Account_Exp_Gage.value = Percent;
            _sp_Account_Icon.spriteName = UserInfo.Instance.getAccountLevelIconName();
            _label_Account_Level.text = UserInfo.Instance.UserInfoData.accountInfo.level.ToString();
            _label_Account_Exp.text = string.Format(UserInfo.Instance.UserInfoData.accountInfo.exp.ToString() + " / " + UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp.ToString());

            // Clones one row per hero, walking indices from last to first. Each row is offset down
            // by 82 units per step: with 3 heroes, index 2 stays at the template position, index 1
            // is at -82 and index 0 at -164.
            for (int i = PlayerManager.Instance.GetHeroCount() - 1; i >= 0; i--)
            {
                Transform tempTransform = instanceSprite.transform.parent;
                GameObject go = Instantiate(instanceSprite.gameObject, instanceSprite.transform.position, instanceSprite.transform.rotation) as GameObject;
                go.transform.parent = tempTransform;
                Vector3 vc3 = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y - (((PlayerManager.Instance.GetHeroCount() - 1) - i) * 82), go.transform.localPosition.z);
                go.transform.localPosition = vc3;
                go.transform.localScale = Vector3.one;
                go.SetActive(true);
                instanceList.Add(go);

                // The clone receives the hero object itself, unlike the other layouts which pass
                // its _heroInfo.
                go.GetComponent<AdvQuestResultHeroSlot>().Show(PlayerManager.Instance.GetHeorWithIdx(i));
            }

            // During a tutorial the trigger is sent only when the tutorial step for this panel
            // does not play; otherwise it is sent unless Show came from a button.
            if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
            {
                if (!TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kQuestResultPanel, this.gameObject))
                {
                    SendReqInvasionBossTrigger();
                }
            }
			else
			{
				if(!fromBtn)
					SendReqInvasionBossTrigger();
			}
            // Coroutines are started by name so the matching StopCoroutine by name can cancel a
            // run left over from a previous showing.
            StopCoroutine("ShowGetStars");
            StartCoroutine("ShowGetStars");
            StopCoroutine("ShowGetItem");
            StartCoroutine("ShowGetItem");
            // Moves the reward area back to its start position.
            rewardTable.transform.parent.localPosition = new Vector3(-110.0f, -104.0f, 0.0f);

            // The scenario plays for cleared, non-guild-trial quests whose index ends in 1 or 0,
            // e.g. 21 or 30, but not 25.
            if (QuestManager.Instance != null && !QuestManager.Instance.IsGuildTrialMode && QuestManager.Instance._bQuestClear)
            {
                if ((QuestManager.Instance._currentQuestIdx % 10) == 1 || ((QuestManager.Instance._currentQuestIdx % 10) == 0))
                    AdvScenarioUI.Instance.PlayStart(AdvScenarioConditionType.kAdventureClear);
            }
        }
        else if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kBattleChallenge)        //渡퀀쐍
        {
            // Challenge layout: always uses the success panel and swaps in the challenge OK
            // button; the star row is hidden and play time stays visible.
            AdvQuestUI.Instance.HeroSlotEffectHide();
            DragPanel.clipOffset = Vector2.zero;
            this.gameObject.SetActive(true);
            _successTitleObj.SetActive(true);
            _successPanel.SetActive(true);
            _FailTitleObj.SetActive(false);
            _failPanel.SetActive(false);
            
            UIButton tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_NextArea").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Replay").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Ok").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Challenge_Ok").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(true);

            Transform advResultChild = transform.FindChild("Panel_Success/AdvResult/StarLevel").GetComponent<Transform>();
            advResultChild.gameObject.SetActive(false);
            advResultChild = transform.FindChild("Panel_Success/AdvResult/CostTime").GetComponent<Transform>();
            advResultChild.gameObject.SetActive(true);
            
            _staticLabel_Exp.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Exp");
            // In this layout the gold column shows challenge points under the label
            // "Challenge_Integral_Get".
            _staticLabel_Gold.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_Integral_Get");
            _label_Success_CurrentArea.text = ChallengeBattleManager.Instance.GetQuestName();
            _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_result");
            dny_label_AdvResult.text = _label_ResultTiele.text;
            // The values are read through Get() on ChallengeBattleManager; gold is shown without
            // thousands separators, exp with them.
            _label_Success_Gold.text = ChallengeBattleManager.Instance._getGold.Get().ToString();

            _label_Success_GetExp.text = string.Format("{0}", ChallengeBattleManager.Instance._getExp.Get().ToString("#,##0"));
            int getExp = ChallengeBattleManager.Instance._getExp.Get();
            getExp.ToString();

            _successHeroSlot = _successHeroSlot; ;
            _obj_Success_VipGold.SetActive(false);
            // The VIP exp row comes from the server's challenge-clear data, not from
            // AdvQuestUI.VIPGetExp.
            if (_obj_Success_VipExp != null && AdvQuestUI.Instance._ChallengeClear.vip_add_exp > 0)
            {
                _label_Success_VipGetExp.text = AdvQuestUI.Instance._ChallengeClear.vip_add_exp.ToString("#,##0");
                _obj_Success_VipExp.SetActive(true);
            }
            else
            {
                _obj_Success_VipExp.SetActive(false);
            }
            // Only the caption text differs between a cleared and an uncleared challenge; the
            // panel is the success panel either way.
            if (ChallengeBattleManager.Instance._bQuestClear)
            {
                _staticLabel_AdvResult.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_Success");
                dny_label_AdvResult_fail.text = _staticLabel_AdvResult.text;
                _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_Success");
                dny_label_AdvResult.text = _label_ResultTiele.text;
            }
            else
            {
                _staticLabel_AdvResult.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_result");
                dny_label_AdvResult_fail.text = _staticLabel_AdvResult.text;
                _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_result");
                dny_label_AdvResult.text = _label_ResultTiele.text;
            }
            float Exp = UserInfo.Instance.UserInfoData.accountInfo.exp;
            float needExp = UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp;
            float Percent = Exp / needExp;
            if (costTime != null)
                costTime.text = AdvQuestUI.ShowTimeLabel.text;
            _Account_Exp_Gage.value = Percent;
            _sp_Account_Icon.spriteName = UserInfo.Instance.getAccountLevelIconName();
            _label_Account_Level.text = UserInfo.Instance.UserInfoData.accountInfo.level.ToString();
            _label_Account_Exp.text = string.Format(UserInfo.Instance.UserInfoData.accountInfo.exp.ToString() + " / " + UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp.ToString());
            // Slots beyond the hero count are hidden, so e.g. 5 slots with 3 heroes show slots 0
            // to 2 and hide 3 and 4.
            for (int i = 0; i < _successHeroSlot.Length; i++)
            {
                if (i < PlayerManager.Instance.GetHeroCount())
                    _successHeroSlot[i].Show(PlayerManager.Instance.GetHeorWithIdx(i)._heroInfo);
                else
                    _successHeroSlot[i].Hide();
            }

            // Rewards here come from the integral reward table rather than from AdvQuestClear.
            StopCoroutine("ShowChallengeGetItem");
            StartCoroutine("ShowChallengeGetItem");

            rewardTable.transform.parent.localPosition = new Vector3(-110.0f, -104.0f, 0.0f);
        }
        else if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kBatttleTrial)
        {
            // Trial layout: same button and star arrangement as the challenge layout, with both
            // VIP rows hidden.
            AdvQuestUI.Instance.HeroSlotEffectHide();
            DragPanel.clipOffset = Vector2.zero;
            this.gameObject.SetActive(true);
            _successTitleObj.SetActive(true);
            _successPanel.SetActive(true);
            _FailTitleObj.SetActive(false);
            _failPanel.SetActive(false);
            
            UIButton tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_NextArea").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Replay").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Ok").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Challenge_Ok").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(true);
            
            Transform advResultChild = transform.FindChild("Panel_Success/AdvResult/StarLevel").GetComponent<Transform>();
            advResultChild.gameObject.SetActive(false);
            advResultChild = transform.FindChild("Panel_Success/AdvResult/CostTime").GetComponent<Transform>();
            advResultChild.gameObject.SetActive(true);

            _staticLabel_Exp.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Exp");
            _staticLabel_Gold.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_Integral_Get");
            _label_Success_CurrentArea.text = TrialBattleManager.Instance.GetQuestName();
            _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("Trial_TrialResultTitle");
            dny_label_AdvResult.text = _label_ResultTiele.text;
            // Gold shown is the count of item 3001 from AdvQuestClear plus
            // TrialBattleManager._getGold; e.g. 40 items plus 100 gold displays "140". IndexOf
            // picks the first matching entry.
            int m_TotalCollectCoinCount = 0;
            if (AdvQuestClear.Instance.getItemIDList.Contains(3001))
            {
                int index = AdvQuestClear.Instance.getItemIDList.IndexOf(3001);
                m_TotalCollectCoinCount = AdvQuestClear.Instance.getItemCountList[index];
            }
            m_TotalCollectCoinCount += (int)TrialBattleManager.Instance._getGold;
            _label_Success_Gold.text = m_TotalCollectCoinCount.ToString("#,##0");
            _label_Success_GetExp.text = string.Format("{0}", TrialBattleManager.Instance._getExp.Get().ToString("#,##0"));
            int getExp = TrialBattleManager.Instance._getExp.Get();
            getExp.ToString();
            _successHeroSlot = _successHeroSlot; ;
            _obj_Success_VipGold.SetActive(false);
            _obj_Success_VipExp.SetActive(false);
            // Both outcomes set identical trial captions.
            if (TrialBattleManager.Instance._bQuestClear)
            {
                _staticLabel_AdvResult.text = InGameMessageTable.GetPropertyFromLanguage("Trial_TrialResult");
                dny_label_AdvResult_fail.text = _staticLabel_AdvResult.text;
                _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("Trial_TrialResultTitle");
                dny_label_AdvResult.text = _label_ResultTiele.text;
            }
            else
            {
                _staticLabel_AdvResult.text = InGameMessageTable.GetPropertyFromLanguage("Trial_TrialResult");
                dny_label_AdvResult_fail.text = _staticLabel_AdvResult.text;
                _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("Trial_TrialResultTitle");
                dny_label_AdvResult.text = _label_ResultTiele.text;
            }
            float Exp = UserInfo.Instance.UserInfoData.accountInfo.exp;
            float needExp = UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp;
            float Percent = Exp / needExp;
            if (costTime != null)
                costTime.text = costTime.text = AdvQuestUI.ShowTimeLabel.text;
            _Account_Exp_Gage.value = Percent;
            _sp_Account_Icon.spriteName = UserInfo.Instance.getAccountLevelIconName();
            _label_Account_Level.text = UserInfo.Instance.UserInfoData.accountInfo.level.ToString();
            _label_Account_Exp.text = string.Format(UserInfo.Instance.UserInfoData.accountInfo.exp.ToString() + " / " + UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp.ToString());
            // Same hero-slot fill as the challenge layout: slots past the hero count are hidden.
            for (int i = 0; i < _successHeroSlot.Length; i++)
            {
                if (i < PlayerManager.Instance.GetHeroCount())
                    _successHeroSlot[i].Show(PlayerManager.Instance.GetHeorWithIdx(i)._heroInfo);
                else
                    _successHeroSlot[i].Hide();
            }

            // Trial rewards use the generic item coroutine, which adds no shard for this battle
            // type.
            StopCoroutine("ShowGetItem");
            StartCoroutine("ShowGetItem");
            // The reward panel is moved only when its object is active.
            if (DragPanel.gameObject && DragPanel.gameObject.activeSelf)
            {
                DragPanel.transform.localPosition = new Vector3(-109.3f, -104.0f, 0.0f);
            }
        }
    }

    /// <summary>
    /// 讓伺服器知道 戰鬥結束觸發下次出現BOSS的時機，只有冒險與擂台
    /// </summary>
    void SendReqInvasionBossTrigger()
    {
        // No trigger is sent unless QuestManager reports success.
        if (QuestManager.Instance.isSuccess == false) { return; }
        CPacket send = new CPacket();
        C2S_ReqHasInvasionBoss bossData = new C2S_ReqHasInvasionBoss();
        // iscommon is 1 for QuestType.Common and 0 for every other quest type.
        if (QuestManager.Instance.questType == QuestType.Common)
        {
            bossData.iscommon = 1;
        }
        else
        {
            bossData.iscommon = 0;
        }

        // The request is packed as BSON under the invasion-boss trigger packet type and sent
        // through the shared socket.
        send.AddBsonPacket(bossData, PacketType.invasionboss_trigger);
        ClientSocket.Instance.SendPacketWaitRequest(send);
    }

    /// <summary>
    /// 퀀배웒
    /// </summary>
    public void ShowGuildQuestWinResult()
    {
        // Only the guild-quest battle type produces output here; for any other type the method
        // returns after wiring the cameras.
        SetCameraSource();
        if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kGuildQuest)
        {
            AdvQuestUI.Instance.HeroSlotEffectHide();
            DragPanel.clipOffset = Vector2.zero;
            this.gameObject.SetActive(true);
            _successTitleObj.SetActive(true);
            _successPanel.SetActive(true);
            _FailTitleObj.SetActive(false);
            _failPanel.SetActive(false);

            UIButton tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_NextArea").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Replay").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Ok").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(false);
            tempbtn = transform.FindChild("Panel_Success/Buttons/Button_StageResult_Challenge_Ok").GetComponent<UIButton>();
            tempbtn.gameObject.SetActive(true);

            Transform advResultChild = transform.FindChild("Panel_Success/AdvResult/StarLevel").GetComponent<Transform>();
            advResultChild.gameObject.SetActive(false);
            advResultChild = transform.FindChild("Panel_Success/AdvResult/CostTime").GetComponent<Transform>();
            advResultChild.gameObject.SetActive(true);



            _staticLabel_Exp.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Exp");
            _staticLabel_Gold.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_Integral_Get");
            // The area name is the boss name looked up by the current boss ID.
            _label_Success_CurrentArea.text = TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID).Name;
            _label_ResultTiele.text = InGameMessageTable.GetPropertyFromLanguage("Challenge_Success");
            dny_label_AdvResult.text = _label_ResultTiele.text;

            // Gold and exp come from GuildQuestBattleManager; exp is read again below for the VIP
            // bonus and the hero level update.
            int getGold = GuildQuestBattleManager.Instance.GetGold();
            _label_Success_Gold.text = getGold.ToString("#,##0");
                        
            int totalExp = GuildQuestBattleManager.Instance.GetExp();


            _label_Success_GetExp.text = string.Format("{0}", totalExp.ToString("#,##0"));

            _successHeroSlot = _successHeroSlot; ;

            _obj_Success_VipGold.SetActive(false);
            _obj_Success_VipExp.SetActive(false);

            // Both VIP rows are hidden first and shown again only when the player's VIP grade is
            // above zero.
            int vipExp = 0;
            if (UserInfo.Instance.GetVipGrade() > 0)
            {
                VipTableData vipData = UserInfo.Instance.GetVipTableData();
                // VIP rates are stored in units of 1/10000: with 500 exp and AddAdventureExpRate
                // 1500, vipExp = 500 * 0.15 = 75. The result is also added to
                // AdvQuestUI.Instance.VIPGetExp.
                vipExp = (int)((GuildQuestBattleManager.Instance.GetExp()) * (vipData.AddAdventureExpRate / 10000f));
                _label_Success_VipGetExp.text = vipExp.ToString("#,##0");
                AdvQuestUI.Instance.VIPGetExp += vipExp;
                _obj_Success_VipExp.SetActive(true);

                // VIP gold uses the same scale but is only displayed; it is not added to any
                // running total here.
                int vipGold = (int)((getGold) * (vipData.AddAdventureGoldRate / 10000f));
                _label_Success_VipGold.text = vipGold.ToString("#,##0");
                _obj_Success_VipGold.SetActive(true);
            }
            
            // Hero levels are advanced by base exp plus VIP exp, which is 0 when the player has no
            // VIP grade.
            PlayerManager.Instance.UpdateHeroLevel(GuildQuestBattleManager.Instance.GetExp() +vipExp);
            

            float Exp = UserInfo.Instance.UserInfoData.accountInfo.exp;
            float needExp = UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp;
            float Percent = Exp / needExp;
            if (costTime != null)
                costTime.text = costTime.text = AdvQuestUI.ShowTimeLabel.text;
            _Account_Exp_Gage.value = Percent;
            _sp_Account_Icon.spriteName = UserInfo.Instance.getAccountLevelIconName();
            _label_Account_Level.text = UserInfo.Instance.UserInfoData.accountInfo.level.ToString();
            _label_Account_Exp.text = string.Format(UserInfo.Instance.UserInfoData.accountInfo.exp.ToString() + " / " + UserInfo.Instance.UserInfoData.accountInfo.nextLevelExp.ToString());
            for (int i = 0; i < _successHeroSlot.Length; i++)
            {
                if (i < PlayerManager.Instance.GetHeroCount())
                    _successHeroSlot[i].Show(PlayerManager.Instance.GetHeorWithIdx(i)._heroInfo);
                else
                    _successHeroSlot[i].Hide();
            }

            // While the boss has been attacked fewer than 3 times, the attack count is raised and
            // rewards are shown; from the third attack on no reward coroutine runs and the assist
            // count is raised instead.
            if (GuildQuestBattleInfo.Instance.GetCurBossInfo.AttackCount < 3)
            {
                GuildQuestBattleInfo.Instance.GetCurBossInfo.AttackCount += 1;
                StopCoroutine("ShowGuildQuestRewardItem");
                StartCoroutine("ShowGuildQuestRewardItem");
            }
            else
            {
                GuildQuestBattleInfo.Instance.Guild_Quest_Info.AssistCount += 1;
            }
            if (DragPanel.gameObject && DragPanel.gameObject.activeSelf)
            {
                DragPanel.transform.localPosition = new Vector3(-109.3f, -104.0f, 0.0f);
            }
        }
    }

    /// <summary>
    /// Sorts the table by name and destroys the reward entries; Unity's Destroy takes effect at the
    /// end of the frame, so the children still exist until then.
    /// </summary>
    public void Hide()                              //皷퀀퉵
    {
        if (rewardTable != null)                    //皷TableMesh
        {
            // The sorting is kept on the table, so later repositions order entries by object name,
            // e.g. "reward_0", "reward_1" and then "shard".
            rewardTable.sorting = UITable.Sorting.Alphabetic;
            foreach (Transform child in rewardTable.transform)
            {
                Destroy(child.gameObject);
            }
        }

        // Null slots are skipped. Rows cloned into instanceList are left untouched here.
        for (int i = 0; i < _successHeroSlot.Length; i++)
        {
            if (_successHeroSlot[i] != null)
                _successHeroSlot[i].Hide();
        }

        this.gameObject.SetActive(false);
    }

    void ImmediateUpdate()
    {
    }

    /// <summary>
    /// Adds a reward entry for each boss reward index where both the item ID and the count are
    /// positive; pairs with a zero or negative value are skipped.
    /// </summary>
    IEnumerator ShowGuildQuestRewardItem()
    {
        TranScriptTableData tabledata = TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID);
        if (tabledata != null)
        {
            if (rewardDemo != null)
            {
                for (int i = 0; i < tabledata.RewardItems.Length; i++)
                {
                    // RewardItems and RewardNums are read with the same index, so RewardNums must
                    // be at least as long as RewardItems.
                    if (tabledata.RewardItems[i] > 0 && tabledata.RewardNums[i] > 0)
                    {
                        GameObject reward = GameObject.Instantiate(rewardDemo) as GameObject;
                        reward.name = string.Format("reward_{0}", i);
                        reward.transform.parent = rewardTable.transform;
                        reward.transform.localPosition = Vector3.zero;
                        reward.transform.localScale = Vector3.one;
                        AdvQuestResultGetItem rewardDetail = reward.GetComponent<AdvQuestResultGetItem>();
                        if (rewardDetail != null)
                        {
                            rewardDetail.Show("item", tabledata.RewardItems[i], tabledata.RewardNums[i]);
                        }
                    }
                }
            }
        }

        // Waits one frame so the new children are in the hierarchy before the table repositions
        // and counts them.
        yield return 1;
        rewardTable.repositionNow = true;
        // More than five entries do not fit the visible area, so the right scroll arrow is shown.
        if (rewardTable.transform.childCount > 5)
        {
            arrowRight.gameObject.SetActive(true);
        }
        else
        {
            arrowRight.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the rewards for the challenge's point score.
    /// </summary>
    IEnumerator ShowChallengeGetItem()  //show演궬왧웙
    {
        S2C_ChallengeClear challengeClear = AdvQuestUI.Instance._ChallengeClear;
        int integra = ChallengeBattleManager.Instance.CurChallengeIntegral;
        // Picks the first table row for this challenge ID whose inclusive range holds the score;
        // e.g. a range 100 to 199 matches scores 100 and 199. If no row matches, tabledata is null
        // and no entries are added.
        IntegralRewardTableData tabledata = Table<IntegralRewardTableData>.TableList.Find(data => { return data.QuestID == challengeClear.challengeID && integra >= data.IntegralMin && integra <= data.IntegralMax; });

        if (tabledata != null)
        {
            if (rewardDemo != null)
            {
                for (int i = 0; i < tabledata.RewardItems.Length; i++)
                {
                    if (tabledata.RewardItems[i] > 0 && tabledata.RewardNums[i] > 0)
                    {
                        GameObject reward = GameObject.Instantiate(rewardDemo) as GameObject;
                        reward.name = string.Format("reward_{0}", i);
                        reward.transform.parent = rewardTable.transform;
                        reward.transform.localPosition = Vector3.zero;
                        reward.transform.localScale = Vector3.one;
                        AdvQuestResultGetItem rewardDetail = reward.GetComponent<AdvQuestResultGetItem>();
                        if (rewardDetail != null)
                        {
                            rewardDetail.Show("item", tabledata.RewardItems[i], tabledata.RewardNums[i]);
                        }
                    }
                }
            }
        }

        // Same one-frame wait and arrow check as the other reward coroutines.
        yield return 1;

        rewardTable.repositionNow = true;
        if (rewardTable.transform.childCount > 5)
        {
            arrowRight.gameObject.SetActive(true);
        }
        else
        {
            arrowRight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Adds one entry per item AdvQuestClear recorded, reading type, ID and count from its parallel
    /// lists at the same index, then optionally a shard entry.
    /// </summary>
    IEnumerator ShowGetItem()  //show演궬왧웙
    {
        // The loop trusts _getItemCount; the three lists must hold at least that many elements.
        int getItemCount = AdvQuestClear.Instance._getItemCount;
        for (int i = 0; i < getItemCount; i++)
        {
            if (rewardDemo != null)
            {
                GameObject reward = GameObject.Instantiate(rewardDemo) as GameObject;
                reward.name = string.Format("reward_{0}", i);
                reward.transform.parent = rewardTable.transform;
                reward.transform.localPosition = Vector3.zero;
                reward.transform.localScale = Vector3.one;
                AdvQuestResultGetItem rewardDetail = reward.GetComponent<AdvQuestResultGetItem>();
                if (rewardDetail != null)
                {
                    rewardDetail.Show(AdvQuestClear.Instance.getItemTypeList[i], AdvQuestClear.Instance.getItemIDList[i], AdvQuestClear.Instance.getItemCountList[i]);
                }
            }
        }

        // A shard count is read only for normal adventure quests: from the wipe-out record after a
        // wipe-out, otherwise from the stage start data. Other battle types keep 0.
        int TempShardDropCount = 0;
        if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kAdvQuest)
        {
            if (QuestManager.Instance.IsGuildTrialMode == false)
            {
                if (AdvQuestUI.Instance._bWipeOut)
                {
                    TempShardDropCount = AdvWipeOut.Instance.wipeOutRec.shardDropCount;
                }
                else
                {
                    TempShardDropCount = QuestStagePanel.Instance.advStart.shardDropCount;
                }
            }
        }
        else if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kBattleChallenge)
        {
        }
        else if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kBatttleTrial)
        {
        }
        // The shard block is entered for a positive drop with a clear result of 0, or for any
        // wipe-out, but an entry is created only when the drop count is positive.
        if ((TempShardDropCount > 0 && AdvQuestUI.Instance._advClear != null && AdvQuestUI.Instance._advClear.advClearResult == 0) || AdvQuestUI.Instance._bWipeOut)
        {
          
            if (shardDemo != null && TempShardDropCount>0)        //show탯발
            {
                GameObject shard = GameObject.Instantiate(shardDemo) as GameObject;
                shard.name = "shard";
                shard.transform.parent = rewardTable.transform;
                // The shard is placed 84 units to the right of the last regular entry; with no
                // regular items the lookup for "reward_-1" fails and it starts at x 0.
                Transform lastReward = rewardTable.transform.FindChild("reward_" + (getItemCount - 1));
                shard.transform.localPosition = new Vector3(lastReward != null ? lastReward.localPosition.x + 84.0f : 0.0f, 0.0f, 0.0f);
                shard.transform.localScale = Vector3.one;
                // Shard data is filled in whenever the shard object is created, even when no
                // regular items were dropped.
                if (TempShardDropCount > 0)
                {
                    AdvQuestResultGetItem shardDetail = shard.GetComponent<AdvQuestResultGetItem>();
                    if (shardDetail != null)
                    {
                        if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kAdvQuest)
                        {
                            shardDetail.SetShardData(QuestStagePanel.Instance.GetStageIdx(), TempShardDropCount);
                        }
                        else if (AdvQuestUI.Instance.AdvBattleType == BattleTypeEnum.kBattleChallenge)
                        {

                        } 
                    }
                }
            }
        }
        // Positions are finalised by the table reposition after this one-frame wait.
        yield return 1;

        rewardTable.repositionNow = true;
        if (rewardTable.transform.childCount > 5)
        {
            arrowRight.gameObject.SetActive(true);
        }
        else
        {
            arrowRight.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Restores the saved auto setting when _tempAuto is true, sends user info, hides the quest UIs
	/// and loads the town lobby.
	/// </summary>
	public void OnClickShotCutLobby()
	{
        if (AdvQuestUI.Instance._tempAuto) 
        {
            QuestManager.Instance.IsAuto = AdvQuestUI.Instance._tempAuto;
        }

        // The false argument is passed through to SendUserInfo unchanged.
        UserInfo.Instance.SendUserInfo(false);
        AdvQuestUI.Instance.ShowAllHide();
        QuestLobbyUI.Instance.Hide();
        TownInfo.Instance.LoadTownLobby();
	}
	/// <summary>
	/// Runs the lobby shortcut first, then presses the shop button on the town lobby UI.
	/// </summary>
	public void OnClickShotCutShop()
	{
		OnClickShotCutLobby();
		TownLobbyUI.Instance.OnClickShopButton();
	}
	/// <summary>
	/// Unlike the shop shortcut, this presses the hero-management button before hiding the quest
	/// UIs and loading the town with the hero manager.
	/// </summary>
	public void OnClickShotCutHero()
	{
		TownLobbyUI.Instance.OnClickHeroManagement();
		if (AdvQuestUI.Instance._tempAuto) 
		{
			QuestManager.Instance.IsAuto = AdvQuestUI.Instance._tempAuto;
		}
		
		AdvQuestUI.Instance.ShowAllHide();
        UserInfo.Instance.SendUserInfo(false);
        TownInfo.Instance.LoadTownWithHeroManager();
		
	}

    /// <summary>
    /// Hides stars from starRating up to index 2, then reveals stars 0 up to starRating - 1 one
    /// second apart; e.g. a rating of 2 hides star 2 and shows stars 0 and 1 over two seconds.
    /// </summary>
    IEnumerator ShowGetStars()
    {
        if (AdvQuestUI.Instance._advClear != null)
        {
            // starRating above 3 skips this loop, and the reveal loop then reads stars beyond
            // index 2.
            for (int i = AdvQuestUI.Instance._advClear.starRating; i < 3; i++)
            {
                stars[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < AdvQuestUI.Instance._advClear.starRating; i++)
            {
                stars[i].gameObject.SetActive(true);
                yield return new WaitForSeconds(1.0f);
            }
        }
    }
}
