/*
 * Drives the town-battle result screen in two stages. Show picks the buttons, sprite and title,
 * plays the "appear" animation, and starts the ShowAni coroutine. ShowAni waits for that animation
 * and the cloud animation, then sends the PvE or battle end message through TownBattleManager.
 * ShowTownBattleResult and ShowPveResult fill the result panel from TownBattleManager's end data
 * (the PvE version also reads the PvE start data and reward tables). The three shortcut handlers
 * leave the screen for another town view. Everything goes through shared singletons, so
 * TownBattleManager, TownBattleUI, TownBattleModeUI and TownInfo must already exist when these
 * methods run.
 */
using UnityEngine;
using System.Collections;

public class TownBattleResultUI : MonoBehaviour
{
    /// <summary>
    /// Singleton reference. Only the first instance to wake sets it; a later instance leaves it
    /// unchanged and is not hidden.
    /// </summary>
    public static TownBattleResultUI Instance;

    /// <summary>
    /// Mode-dependent buttons. Show turns on index 0 only for PvE, and index 2 only outside PvE, so
    /// the array needs at least three entries.
    /// </summary>
    public GameObject[] Buttons;

    public GameObject _townBattleResultAniPanel;
    public UISprite _townBattleResultAniSprite;
    public GameObject _townBattleResultPanel;
    public Animation _townBattleResultAni;
    public UILabel _label_Success_ResultTitle;
    public UILabel _label_Fail_ResultTitle;
    public GameObject _successTitleObj;
    public GameObject _FailTitleObj;

    public UILabel _staticLabel_TownBattleDestroyCount;
    public UILabel _staticLabel_TownBattleGetScore;
    public UILabel _staticLabel_TownBattleReward;
    public UILabel _staticLabel_TownBattleTotalScore;
    public UILabel _staticLabel_TownBattleGetMaterialInfo;
    public UILabel _staticLabel_TownBattleMaterialResult;

    public UILabel _label_TownBattleDestroyCount;
    public UILabel _label_TownBattle_Success_TotalScore;
    public UILabel _label_TownBattle_Success_GetScore;
    public UILabel _label_TownBattle_Fail_TotalScore;
    public UILabel _label_TownBattle_Fail_GetScore;

    /// <summary>
    /// Indexed by TownObjectType - 1, so a type-1 object writes index 0. The array must cover every
    /// type that can occur among the destroyed or PvE town objects.
    /// </summary>
    public UILabel[] _label_TownBattle_Success_GetMaterial;
    public UILabel[] _label_TownBattle_Fail_GetMaterial;

    public UILabel _staticLabel_TownBattle_Material_Forge;
    public UILabel _staticLabel_TownBattle_Material_Magic;
    public UILabel _staticLabel_TownBattle_Material_Mine;
    public UILabel _staticLabel_TownBattle_Material_Skin;
    public UILabel _staticLabel_TownBattle_Material_Tree;
    public UILabel _staticLabel_TownBattle_Material_Gold;

    public UILabel _staticLabel_Fail_TownBattle_Material_Tree;
    public UILabel _staticLabel_Fail_TownBattle_Material_Mine;
    public UILabel _staticLabel_Fail_TownBattle_Material_Skin;
    public UILabel _staticLabel_Fail_TownBattle_Material_Magic;
    public UILabel _staticLabel_Fail_TownBattle_Material_Forge;
    public UILabel _staticLabel_Fail_TownBattle_Material_Gold;

    public UISprite[] _stars;

    public UISprite _sprite_BonusItemIcon;
    public UILabel _label_BonusItemName;

    public AdvQuestTipUI _result_Tip_UI;

    public GameObject _Result_Success_Obj;
    public GameObject _Result_Fail_Obj;

    /// <summary>
    /// Parallel to _success_AddMaterielsCount. Slot i shows the bonus stored under dictionary key i
    /// + 1.
    /// </summary>
    public GameObject[] _success_AddMateriels;
    public UILabel[] _success_AddMaterielsCount;
    /// <summary>
    /// Parallel to _fail_AddMaterielsCount, with the same i to key i + 1 mapping as the success
    /// arrays.
    /// </summary>
    public GameObject[] _fail_AddMateriels;
    public UILabel[] _fail_AddMaterielsCount;

    public UILabel _label_GetSoulStone;

    public UILabel labelOk;
    public UILabel labelRestultSuccessOk;

    public UILabel honorPoint;

    void Awake()
    {
        // Hide deactivates the object right away. Unity then holds back Start until the object is
        // first activated, which is normally in Show.
        if (Instance == null)
        {
            Instance = this;
            Hide();
        }
    }

	// Use this for initialization
	void Start()
    {
        // Runs on the first activation, so each static caption is localized once, before the panel
        // first appears.
        _staticLabel_TownBattleDestroyCount.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleDestroyCount");
        _staticLabel_TownBattleGetScore.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleGetScore");
        _staticLabel_TownBattleReward.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleReward");
        _staticLabel_TownBattleTotalScore.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTotalScore");
        _staticLabel_TownBattleGetMaterialInfo.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleGetMaterialInfo");
        _staticLabel_TownBattleMaterialResult.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleMaterialResult");

        _staticLabel_TownBattle_Material_Forge.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Forge");
        _staticLabel_TownBattle_Material_Magic.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Magic");
        _staticLabel_TownBattle_Material_Mine.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Mine");
        _staticLabel_TownBattle_Material_Skin.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Skin");
        _staticLabel_TownBattle_Material_Tree.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Tree");
        // The gold captions use the shared "_staticLabel_Gold" key rather than a town-battle
        // specific key.
        _staticLabel_TownBattle_Material_Gold.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Gold");

        // The fail panel has its own copies of the material captions, filled with the same keys as
        // the success panel.
        _staticLabel_Fail_TownBattle_Material_Forge.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Forge");
        _staticLabel_Fail_TownBattle_Material_Magic.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Magic");
        _staticLabel_Fail_TownBattle_Material_Mine.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Mine");
        _staticLabel_Fail_TownBattle_Material_Skin.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Skin");
        _staticLabel_Fail_TownBattle_Material_Tree.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattle_Material_Tree");
        _staticLabel_Fail_TownBattle_Material_Gold.text =
            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Gold");

        labelOk.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label");

        labelRestultSuccessOk.text = InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label");

        // The defeat tip labels are declared with the other inspector fields at the end of the
        // class.
        BattleDefeatTip1.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip1");
        BattleDefeatTip2.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip2");
        BattleDefeatTip3.text = InGameMessageTable.GetPropertyFromLanguage("BattleDefeatTip3");
    }

	// Update is called once per frame
	void Update()
    {
        // Update runs only while this object is active. So Escape acts only while the result UI is
        // visible.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape is ignored while a tutorial overlay is active, so it cannot leave the screen
            // under a tutorial step.
            if ((TutorialUI.Instance == null) || !TutorialUI.Instance.gameObject.activeSelf)
            {
                // Going back is allowed only once the final result panel is up, not during the
                // intro animation.
                if (_townBattleResultPanel.activeSelf)
                {
                    TownBattleUI.Instance.GoBack();
                }
            }
        }
    }

    #region
    public void Show()
    {
        // Hides the hero slot effects on the battle UI before the result overlay covers it.
        TownBattleUI.Instance.HeroSlotEffectHide();

        if (TownBattleModeUI.Instance.IsPve)
        {
            Buttons[0].SetActive(true);
            Buttons[1].SetActive(false);
            Buttons[2].SetActive(false);
        }
        else
        {
            Buttons[0].SetActive(false);
            // Outside PvE, Buttons[1] is turned off only when IsJapen is true; otherwise it keeps
            // whatever active state it had before.
            if (ClientSocket.Instance.IsJapen)
            {
                Buttons[1].SetActive(false);
            }
            Buttons[2].SetActive(true);
        } 
        
        // The result panel stays hidden until ShowTownBattleResult or ShowPveResult turns it on.
        // Only the banner panel is visible during the animation.
        _townBattleResultPanel.SetActive(false);
        _townBattleResultAniPanel.SetActive(true);
        // The object is activated before Play is called, because an Animation on an inactive
        // object does not play.
        gameObject.SetActive(true);
        _townBattleResultAni.Play("appear");

        // Three cases. A win outside PvE gets the victory sprite and the "_staticLabel_Win" title.
        // Any loss gets the lose sprite and a PvE or PvP fail title. The last case, a PvE win,
        // gets the victory sprite with the PvE success title.
        if (TownBattleManager.Instance.IsWin() && !TownBattleModeUI.Instance.IsPve)
        {
            _townBattleResultAniSprite.spriteName = "result_victory";
            
            if (TownBattleModeUI.Instance.IsPve)
            {
                _label_Success_ResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderClear_SuccessTitle");
            }
            else
            {
                _label_Success_ResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Win");
            }
        }
        else if (!TownBattleManager.Instance.IsWin())
        {
            _townBattleResultAniSprite.spriteName = "result_lose";

            if (TownBattleModeUI.Instance.IsPve)
            {
                _label_Fail_ResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderClear_FailTitle");
            }
            else
            {
                _label_Fail_ResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Lose");
            }
        }
        else
        {
            _townBattleResultAniSprite.spriteName = "result_victory";
            
            if (TownBattleModeUI.Instance.IsPve)
            {
                _label_Success_ResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderClear_SuccessTitle");
            }
            else
            {
                _label_Success_ResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Win");
            }
        }

        // Started by name, so the coroutine can be stopped with StopCoroutine("ShowAni").
        StartCoroutine("ShowAni");
    }

    /// <summary>
    /// Deactivating the object also stops Update and any running ShowAni coroutine.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sequences the end of the battle. It polls every 0.1 s until the banner animation ends, holds
    /// for one more second, hides the banner, and plays the end and cloud animations. Once the
    /// cloud "appear" animation has finished, it sends the end message.
    /// </summary>
    IEnumerator ShowAni()
    {
        // IsPlaying is polled every 0.1 s, so the wait can overrun the animation by up to one
        // interval.
        while (_townBattleResultAni.IsPlaying("appear"))
        {
            yield return new WaitForSeconds(0.1f);
        }
        
        yield return new WaitForSeconds(1.0f);

        _townBattleResultAniPanel.SetActive(false);

        TownBattleManager.Instance.PlayEndAnimation();

        TownBattleUI.Instance.PlayCloudAni("appear");
        
        while (TownBattleUI.Instance.IsPlayCloudAni("appear"))
        {
            yield return new WaitForSeconds(0.1f);
        }

 
        // The end message matches the mode: PvE sends the PvE end, every other mode sends the
        // battle end.
        if (TownBattleModeUI.Instance.IsPve)
        {
            TownBattleManager.Instance.Send_C2S_Town_Pve_End();
        }
        else
        {
            TownBattleManager.Instance.Send_C2S_Town_Battle_End();
        }
    }

    /// <summary>
    /// Fills the PvP result panel from TownBattleManager._townBattleEnd. It shows the success or
    /// fail layout, the scores, material gains, event bonuses, the destroy count and stars, and
    /// finally activates the result panel.
    /// </summary>
    public void ShowTownBattleResult()
    {
        {
            if (TownBattleManager.Instance.IsWin())
            {
                _Result_Success_Obj.SetActive(true);
                _Result_Fail_Obj.SetActive(false);
            }
            else
            {
                _Result_Success_Obj.SetActive(false);
                _Result_Fail_Obj.SetActive(true);
            }
        }

        if (TownBattleManager.Instance.IsWin())
        {
            // An evaluate prompt can appear only after a win, and only when EvaluateTable allows
            // it for id 1002.
            if (EvaluateTable.CanShowEvaluate(1002, 0))
            {
                PlatformContext.Instance.Show9sPlayEvaluate(1002);
            }
        }

        // The soul stone label is written only when the count is positive; otherwise it keeps its
        // earlier text. "#,##0" adds group separators, so 12345 shows as 12,345 under a
        // comma-grouping culture.
        if (TownBattleManager.Instance._townBattleEnd.soulstone_count > 0)
        {
            _label_GetSoulStone.text =
                string.Format(InGameMessageTable.GetPropertyFromLanguage("Label_GetSoulStoneCount"),
                TownBattleManager.Instance._townBattleEnd.soulstone_count.ToString("#,##0"));
        }

        // The bonus item row shows only when the count is positive and the item id resolves in
        // ItemTable. In every other case the label and icon are hidden.
        if (TownBattleManager.Instance._townBattleEnd.bonus_item_count > 0)
        {
            ItemTableData bonusItem = ItemTable.GetProperty(TownBattleManager.Instance._townBattleEnd.bonus_item_id);

            if (bonusItem != null)
            {
                _label_BonusItemName.gameObject.SetActive(true);
                _sprite_BonusItemIcon.gameObject.SetActive(true);
                _label_BonusItemName.text = string.Format(
                    InGameMessageTable.GetPropertyFromLanguage("TownBattleBonusItemUI.GetItemCount"), bonusItem.Name,
                    TownBattleManager.Instance._townBattleEnd.bonus_item_count.ToString("#,##0"));

                // AtlasType picks which of the two item atlases holds the icon named by IconID.
                _sprite_BonusItemIcon.atlas = bonusItem.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _sprite_BonusItemIcon.spriteName = bonusItem.IconID;
            }
            else
            {
                _label_BonusItemName.gameObject.SetActive(false);
                _sprite_BonusItemIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            _label_BonusItemName.gameObject.SetActive(false);
            _sprite_BonusItemIcon.gameObject.SetActive(false);
        }

        // Activated here, before the labels below are filled. The filling all happens in the same
        // call, so nothing is drawn half-done.
        _townBattleResultPanel.SetActive(true);

        if (TownBattleManager.Instance.IsWin())
        {
            // In PvP, the regular reward block is shown and the PvE reward block is hidden.
            SuccessRewards.SetActive(true);
            PveSuccessRewards.SetActive(false);

            _successTitleObj.gameObject.SetActive(true);
            _FailTitleObj.gameObject.SetActive(false);
            
            // 获得積分
            _label_TownBattle_Success_GetScore.text =
                string.Format(
                    "{0}{1}",
                    TownBattleManager.Instance._townBattleEnd.get_score.ToString(),
                    InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Score")
                    );

            // 合計積分
            int score = TownInfo.Instance.TownBattleInfoData.score;
            // The total comes from TownInfo's stored town-battle score, not from the end message.
            // The score suffix is added with no space, so 120 shows as "120" followed directly by
            // the localized suffix.
            _label_TownBattle_Success_TotalScore.text =
                string.Format(
                    "{0}{1}",
                    score.ToString(),
                    InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Score")
                    );

            // 獲得材料リスト
            if (TownBattleManager.Instance._townBattleEnd.destroy_object_info != null)
            {
                // Only entries with uid below 7 are turned into material labels. An entry whose
                // uid has no matching object from the battle start is skipped.
                for (int i = 0; i < TownBattleManager.Instance._townBattleEnd.destroy_object_info.Length; i++)
                {
                    if (TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].uid < 7)
                    {
                        TownObjectInfo info = TownBattleManager.Instance.GetTownObjectInTownBattleStart(TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].uid);

                        if (info != null)
                        {
                            // The negation writes back into the shared end data, so later readers
                            // see the positive value. A get_point of -30 becomes 30 and is shown
                            // as "30" plus the material caption.
                            if (TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].get_point < 0)
                            {
                                TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].get_point *= (-1);
                            }

                            // Material types with no matching entry keep whatever text their label
                            // had before.
                            _label_TownBattle_Success_GetMaterial[(int)info.tableData.TownObjectType - 1].text =
                                string.Format(
                                    "{0} {1}",
                                     TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].get_point,
                                    InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Get_Material")
                                    );
                        }
                    }
                }
            }
            
            // セット加算分
            if (TownBattleManager.Instance._townBattleEnd.event_bonus_materiels != null)
            {
                // Iterates over the count labels but also indexes _success_AddMateriels, so both
                // arrays must be at least as long. A value of 0 or less, or a missing key, hides
                // the slot.
                for (int i = 0; i < _success_AddMaterielsCount.Length; i++)
                {
                    if (TownBattleManager.Instance._townBattleEnd.event_bonus_materiels.ContainsKey(i + 1))
                    {
                        if (TownBattleManager.Instance._townBattleEnd.event_bonus_materiels[i + 1] > 0)
                        {
                            _success_AddMateriels[i].SetActive(true);

                            _success_AddMaterielsCount[i].text =
                                string.Format("+{0}", TownBattleManager.Instance._townBattleEnd.event_bonus_materiels[i + 1].ToString("#,##0"));
                        }
                        else
                        {
                            _success_AddMateriels[i].SetActive(false);
                        }
                    }
                    else
                    {
                        _success_AddMateriels[i].SetActive(false);
                    }
                }
            }
            else
            {
                // Without event bonus data, every success bonus slot is hidden.
                for (int i = 0; i < _success_AddMateriels.Length; i++)
                {
                    _success_AddMateriels[i].SetActive(false);
                }
            }
        }
        else
        {
            // A loss also shows the tip panel.
            _result_Tip_UI.Show();
            
            _successTitleObj.gameObject.SetActive(false);
            _FailTitleObj.gameObject.SetActive(true);
            FailRewards.SetActive(true);
            // The PvE-only caption is hidden on a PvP loss. ShowPveResult turns it back on for
            // PvE.
            StaticPveFailLabelGet.gameObject.SetActive(false);

            // 獲得積分
            _label_TownBattle_Fail_GetScore.text =
                string.Format(
                    "{0}{1}",
                    TownBattleManager.Instance._townBattleEnd.get_score.ToString(),
                    InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Score")
                    );

            // 合計積分
            int score = TownInfo.Instance.TownBattleInfoData.score;
            _label_TownBattle_Fail_TotalScore.text =
                string.Format(
                    "{0}{1}",
                    score.ToString(),
                    InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Score")
                    );

            // These captions are found by child name under the total-score label's parent.
            // Renaming those children breaks the lookup.
            _label_TownBattle_Fail_TotalScore.transform.parent
                .Find("StaticLabel_TownBattleGetScore")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleGetScore");

            _label_TownBattle_Fail_TotalScore.transform.parent
                .Find("StaticLabel_TownBattleTotalScore")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTotalScore");

            // 獲得材料リスト
            transform.Find("TownBattleResultPanel/ResultPanel_Fail/Panel_Result/FailTownBattleResult/StaticLabel_TownBattleGetMaterialInfo")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleGetMaterialInfo");

            // The OK caption comes from InGameSystemMessage, not InGameMessageTable like the other
            // captions.
            transform.Find("TownBattleResultPanel/ResultPanel_Fail/Button_TownBattleResult_Ok/StaticButtonLabel_Ok")
                .GetComponent<UILabel>().text = InGameSystemMessage.GetPropertyFromLanguage("Ok");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/SidePanel/labelShortCut")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ComeAndGo");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/SidePanel/IconLobby/labelLobby")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ThisIsMyHome");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/SidePanel/IconShop/labelShop")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Shop");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/SidePanel/IconHero/labelHero")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_Lobby_Hero");
       

            // A null destroy_object_info skips this loop. Also, get_point is flipped in place
            // before the town object lookup, even if that lookup then fails.
            for (int i = 0; TownBattleManager.Instance._townBattleEnd.destroy_object_info != null && i <  TownBattleManager.Instance._townBattleEnd.destroy_object_info.Length; i++)
            {
                // Unlike the success branch, the fail branch negates get_point before checking
                // whether a matching town object exists.
                if ( TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].uid < 7)
                {
                    if ( TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].get_point < 0)
                    {
                        TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].get_point *= (-1);
                    }  

                    TownObjectInfo info =  TownBattleManager.Instance.GetTownObjectInTownBattleStart( TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].uid);

                    if (info != null)
                    {
                        _label_TownBattle_Fail_GetMaterial[(int)info.tableData.TownObjectType - 1].text =
                            string.Format(
                                "{0} {1}",
                                 TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].get_point,
                                InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Get_Material")
                                );                        
                    }
                }
            }

            // セット加算分
            if (TownBattleManager.Instance._townBattleEnd.event_bonus_materiels != null)
            {
                // Same slot and key scheme as the success bonus loop, applied to the fail arrays.
                for (int i = 0; i < _fail_AddMaterielsCount.Length; i++)
                {
                    if (TownBattleManager.Instance._townBattleEnd.event_bonus_materiels.ContainsKey(i + 1))
                    {
                        if (TownBattleManager.Instance._townBattleEnd.event_bonus_materiels[i + 1] > 0)
                        {
                            _fail_AddMateriels[i].SetActive(true);

                            _fail_AddMaterielsCount[i].text =
                                string.Format("+{0}", TownBattleManager.Instance._townBattleEnd.event_bonus_materiels[i + 1].ToString("#,##0"));
                        }
                        else
                        {
                            _fail_AddMateriels[i].SetActive(false);
                        }
                    }
                    else
                    {
                        _fail_AddMateriels[i].SetActive(false);
                    }
                }
            }
            else
            {
                for (int i = 0; i < _fail_AddMateriels.Length; i++)
                {
                    _fail_AddMateriels[i].SetActive(false);
                }
            }

            
        }

        // 破壊数
        _label_TownBattleDestroyCount.text = TownBattleManager.Instance.DestroyObjectCount().ToString();

        // 獲得スコア
        int getScore = 0;

        // A null destroy_object_info skips this loop, so no stars are counted.
        for (int i = 0; TownBattleManager.Instance._townBattleEnd.destroy_object_info != null && i < TownBattleManager.Instance._townBattleEnd.destroy_object_info.Length; i++)
        {
            if (TownBattleManager.Instance._townBattleEnd.destroy_object_info[i].destroy_rate == 100)
            {
                //フルスコアやったら加算する
                getScore++;
            }
        }

        // Integer halving gives the star count. For example, 5 full destroys give 2 stars and 1
        // gives none.
        getScore /= 2;

        //獲得星数
        for (int i = 0; i < _stars.Length; i++)
        {
            // Stars beyond getScore, or beyond the array length, are not shown.
            if (i < getScore)
            {
                _stars[i].gameObject.SetActive(true);
            }
            else
            {
                _stars[i].gameObject.SetActive(false);
            }
        }
    }
    #endregion
    #region

    /// <summary>
    /// Each shortcut sends user info with false, hides the battle and result UIs, clears the
    /// heroes, then loads a town view. This one loads the town with the castle.
    /// </summary>
    public void OnClickShotCutTownCastle()
    {
        UserInfo.Instance.SendUserInfo(false);

        TownBattleUI.Instance.Hide();
        TownBattleResultUI.Instance.Hide();

        PlayerManager.Instance.ClearHero();
        TownInfo.Instance.LoadTownWithTownCastle();
    }

    /// <summary>
    /// The lobby is loaded before OnClickShopButton is called, so TownLobbyUI.Instance must be
    /// usable straight after LoadTownLobby.
    /// </summary>
    public void OnClickShotCutShop()
    {
        UserInfo.Instance.SendUserInfo(false);

        TownBattleUI.Instance.Hide();
        TownBattleResultUI.Instance.Hide();
        TownInfo.Instance.LoadTownLobby();
        PlayerManager.Instance.ClearHero();
        TownLobbyUI.Instance.OnClickShopButton();
    }

    /// <summary>
    /// Same sequence as the castle shortcut, but it loads the town with the hero manager.
    /// </summary>
    public void OnClickShotCutHero()
    {
        UserInfo.Instance.SendUserInfo(false);

        TownBattleUI.Instance.Hide();
        TownBattleResultUI.Instance.Hide();

        PlayerManager.Instance.ClearHero();
        TownInfo.Instance.LoadTownWithHeroManager();
    }
    #endregion
    #region Pve

    /// <summary>
    /// PvE result. It counts as a clear only when DestroyObjectCount() / 2 equals 5, so 10 or 11
    /// destroyed objects succeed and 9 fails. Success fills gains from the PvE start objects and
    /// rewards from the plunder table. Failure zeroes every material label.
    /// </summary>
    public void ShowPveResult()
    {
        int smashedCount = TownBattleManager.Instance.DestroyObjectCount() / 2;

        _townBattleResultPanel.SetActive(true);

        if (smashedCount != 5)
        {
            _Result_Success_Obj.SetActive(false);
            _Result_Fail_Obj.SetActive(true);
            
            // The caption is turned off, given its text, then turned back on, so it ends up active
            // with the PvE resource title.
            StaticPveFailLabelGet.gameObject.SetActive(false);
            // A PvE loss hides the regular reward block, which a PvP loss shows.
            FailRewards.SetActive(false);
            StaticPveFailLabelGet.text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderClear_ResourceTitle");
            StaticPveFailLabelGet.gameObject.SetActive(true);
            
            
            _result_Tip_UI.Show();

            _successTitleObj.gameObject.SetActive(false);
            _FailTitleObj.gameObject.SetActive(true);

            _label_TownBattle_Fail_TotalScore.transform.parent
                .Find("StaticLabel_TownBattleGetScore")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleGetScore");

            _label_TownBattle_Fail_TotalScore.transform.parent
                .Find("StaticLabel_TownBattleTotalScore")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTotalScore");

            // 獲得材料リスト
            transform.Find("TownBattleResultPanel/ResultPanel_Fail/Panel_Result/FailTownBattleResult/StaticLabel_TownBattleGetMaterialInfo")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleGetMaterialInfo");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/Button_TownBattleResult_Ok/StaticButtonLabel_Ok")
                .GetComponent<UILabel>().text = InGameSystemMessage.GetPropertyFromLanguage("Ok");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/SidePanel/labelShortCut")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ComeAndGo");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/SidePanel/IconLobby/labelLobby")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("ThisIsMyHome");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/SidePanel/IconShop/labelShop")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Shop");

            transform.Find("TownBattleResultPanel/ResultPanel_Fail/SidePanel/IconHero/labelHero")
                .GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("Text_Button_Lobby_Hero");
       

            // Every fail material label is set to "0" plus the caption, so a PvE loss never shows
            // gains.
            for (int i = 0; i <  _label_TownBattle_Fail_GetMaterial.Length; i++)
            {
                _label_TownBattle_Fail_GetMaterial[i].text =
                        string.Format(
                            "{0} {1}",
                             0,
                            InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Get_Material")
                            );
            }

            // セット加算分
            for (int i = 0; i < _fail_AddMateriels.Length; i++)
            {
                _fail_AddMateriels[i].SetActive(false);
            }
        }
        else
        {
            _Result_Success_Obj.SetActive(true);
            _Result_Fail_Obj.SetActive(false);
            
            // The PvP reward block is swapped for the PvE reward cards.
            SuccessRewards.SetActive(false);
            PveSuccessRewards.SetActive(true);
            StaticPveSuccessLabelGet.text = InGameMessageTable.GetPropertyFromLanguage("AdventurePlunderClear_RewardTitle");
            StaticPveSuccessLabelGet.gameObject.SetActive(true);

            _successTitleObj.gameObject.SetActive(true);
            _FailTitleObj.gameObject.SetActive(false);

            if (TownBattleManager.Instance.TownPveStart.town_objects != null)
            {
                // The last four entries of town_objects are left out. With 10 objects, indices 0
                // to 5 are shown; with four or fewer, nothing is.
                for (int i = 0; i < TownBattleManager.Instance.TownPveStart.town_objects.Length - 4; i++)
                {
                    TownObjectInfo info = TownBattleManager.Instance.TownPveStart.town_objects[i];

                    if (info != null)
                    {
                        // Shows each object's current_make_point, indexed by TownObjectType - 1
                        // like the PvP gains.
                        _label_TownBattle_Success_GetMaterial[(int)info.tableData.TownObjectType - 1].text =
                            string.Format(
                                "{0} {1}",
                                info.current_make_point,
                                InGameMessageTable.GetPropertyFromLanguage("_staticLabel_Get_Material")
                                );
                    }
                }
            }

            // PveRewardItems
            int currentBot = UserInfo.Instance.UserInfoData.townBattleIndex;
            // A stored index equal to 50000 is moved up by one before the bot table lookup.
            if (UserInfo.Instance.UserInfoData.townBattleIndex == 50000)
            {
                currentBot++;
            }
            // The reward row key is the bot row's ID plus one. For example, a bot ID of 12 reads
            // plunder row 13.
            AdventurePlunderTableData data = Table<AdventurePlunderTableData>.GetProperty(
                Table<AdventurePlunderBotTableData>.GetProperty(currentBot).ID + 1);
            if (data != null)
            {
                ItemTableData itemData = ItemTable.GetProperty(data.Item1);
                if (itemData != null)
                {
                    // Item1 to Item3 of the row fill reward cards 0 to 2 in order, with the card
                    // index as the second UpdateCard argument. So PveRewardItems needs at least
                    // three cards.
                    PveRewardItems[0].UpdateCard(itemData.ID, 0, 0);
                    PveRewardItems[0].SetCount(data.Item1Count);
                    itemData = ItemTable.GetProperty(data.Item2);
                    PveRewardItems[1].UpdateCard(itemData.ID, 1, 0);
                    PveRewardItems[1].SetCount(data.Item2Count);
                    itemData = ItemTable.GetProperty(data.Item3);
                    PveRewardItems[2].UpdateCard(itemData.ID, 2, 0);
                    PveRewardItems[2].SetCount(data.Item3Count);
                }
            }

            // セット加算分
            for (int i = 0; i < _success_AddMateriels.Length; i++)
            {
                _success_AddMateriels[i].SetActive(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// The PvP reward block. ShowTownBattleResult turns it on for wins and ShowPveResult turns it
    /// off.
    /// </summary>
    public GameObject SuccessRewards;
    public GameObject PveSuccessRewards;
    /// <summary>
    /// Reward cards for a PvE clear. They are filled in index order from the plunder table row.
    /// </summary>
    public HeroPortionCard[] PveRewardItems;
    /// <summary>
    /// Shown after a PvP loss and hidden after a PvE loss.
    /// </summary>
    public GameObject FailRewards;
    /// <summary>
    /// Caption over the PvE reward cards, set to the plunder reward title on a clear.
    /// </summary>
    public UILabel StaticPveSuccessLabelGet;
    /// <summary>
    /// Caption used only on a PvE loss. It is hidden for PvP losses.
    /// </summary>
    public UILabel StaticPveFailLabelGet;
    /// <summary>
    /// Defeat tip labels, localized once in Start.
    /// </summary>
    public UILabel BattleDefeatTip1;
    public UILabel BattleDefeatTip2;
    public UILabel BattleDefeatTip3;
}
