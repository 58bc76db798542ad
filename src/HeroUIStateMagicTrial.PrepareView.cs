/*
 * Fills the magic trial ready screen and handles its buttons. Setup is the central step: it
 * creates the six selectable potion cards on its first call, and on every call it refreshes their
 * counts from the item inventory, rebuilds the reward preview cards for the current trial quest,
 * and reloads the fight number, monster attribute icon, auto-skill labels, challenge count and
 * difficulty stars. The difficulty buttons change MagicTrialManager.CurrentTrialLevel and then run
 * Setup again. Potion selection lives in _portions. SelectPortionText toggles an entry and updates
 * the explanation label, and GetSelectPortion turns the selection into uids and records the
 * experience potion rate.
 */
using UnityEngine;

using System;

public partial class HeroUIStateMagicTrial : HeroUIStateBase
{
    /// <summary>
    /// Shows the localized caption for the difficulty control, set in Localization.
    /// </summary>
    public UILabel staticLabel_difficulty;
    /// <summary>
    /// Shows the allowed challenge count as message text, then current count / limit, rebuilt on
    /// every Setup.
    /// </summary>
    public UILabel lbl_chanllengeCount;

    /// <summary>
    /// One object per difficulty star; SetupStar turns on the first CurrentTrialLevel of them.
    /// </summary>
    public GameObject[] stars;

    public UIButton btn_add;
    public UIButton btn_decrease;

    public void Setup()
    {
        int tableId = 0;

        ItemInfo itemInfo = null;

        // _portions is null only before the first Setup, so potion cards are instantiated once and
        // reused on later calls.
        if (_portions == null)
        {
            GameObject portionRoot = null;
            _portions = new Portion[PORTION_MAX];

            for (int i = 0; i < PORTION_MAX; ++i)
            {
                portionRoot = NGUITools.AddChild(_portionPositions[i], _portionPrefab);

                if (null != portionRoot)
                {
                    // Table ids are spaced by 10 per slot: slot 0 gets 8011, slot 1 gets 8021, up
                    // to slot 5 with 8061.
                    tableId = PORTION_TABLE_ID + (i * 10);

                    // Portion is a struct, so fields are set through the array index; assigning to
                    // a local copy would not change the stored element.
                    _portions[i].Card = portionRoot.GetComponentInChildren<HeroPortionCard>();
                    _portions[i].Card.UpdateCard(tableId, i, 0);
                    _portions[i].SelectImg = _selectArrows[i];

                    portionRoot.name = string.Format("HeroPotionCardNormal{0}", (i + 1));
                }
                else
                {
                    Debug.Log("Can not create object of portion card!!!");
                }
            }
        }

        for (int i = 0; i < PORTION_MAX; ++i)
        {
            tableId = PORTION_TABLE_ID + (i * 10);
            itemInfo = ItemInven.Instance.ItemInvenData.item.Find((ItemInfo aInfo) =>
            {
                return aInfo.item_table_id == tableId;
            }
            );

            if (null != itemInfo)
            {
                // Only slots with index up to BuffItemSlotCount show the real stack count. With a
                // count of 2, slots 0 to 2 show counts and slots 3 to 5 show 0, yet they still
                // keep the owned item info.
                if (i <= UserInfo.Instance.UserInfoData.accountInfo.BuffItemSlotCount)
                {
                    _portions[i].Info = itemInfo;
                    _portions[i].Card.SetCount(itemInfo.stack_count);
                }
                else
                {
                    _portions[i].Info = itemInfo;
                    _portions[i].Card.SetCount(0);
                }
            }
            else
            {
                // A placeholder holding only the table id is stored for items the player lacks, so
                // every Info is non-null once this loop has run.
                ItemInfo noInfo = new ItemInfo();
                noInfo.item_table_id = tableId;

                _portions[i].Info = noInfo;
                _portions[i].Card.SetCount(0);
            }

            // Clearing through the IsSelect setter also turns off each card's highlight and arrow.
            _portions[i].IsSelect = false;
        }

        GameObject root = null;
        // The reward row for the current trial quest supplies the icon ids and icon types used for
        // the preview cards below.
        AdventureRewardTableData rewardTable = Table<AdventureRewardTableData>.TableList.Find(data => (data.ID == MagicTrialManager.Instance.CurTrialQuestId));
        // Loaded for the current trial level, which the difficulty buttons change just before
        // calling Setup.
        DataTable.LoadMagicTrialQuestTable(MagicTrialManager.Instance.CurrentTrialLevel);

        // Preview cards from an earlier Setup are destroyed first, so repeated calls such as
        // difficulty changes do not pile up duplicate children.
        if( _dropPotions != null )
        {
            for (int i = 0; i < PORTION_MAX; ++i)
            {
                GameObject.Destroy(_dropPotions[i].Card.gameObject);
            }
        }

        _dropPotions = new Portion[PORTION_MAX];
        for (int i = 0; i < PORTION_MAX; ++i)
        {
            root = NGUITools.AddChild(_dropPortionPositions[i], _portionPrefab);
            if (null != root)
            {
                // RewardIcon and RewardIconType are read per slot, so the reward row must hold at
                // least PORTION_MAX entries in each.
                tableId = rewardTable.RewardIcon[i];
                int type = rewardTable.RewardIconType[i];

                _dropPotions[i].Card = root.GetComponentInChildren<HeroPortionCard>();
                _dropPotions[i].Card.UpdateCard(tableId, i,type);
                
                // The shared potion card prefab is restyled into a smaller reward icon: count
                // sprite at depth 0, a 90 by 90 background and a 72 by 72 image.
                _dropPotions[i].Card._spriteCount.depth = 0;

                _dropPotions[i].Card._imagePrepareItem.gameObject.transform.localPosition = new Vector3(-5f,-2f,0);
                _dropPotions[i].Card._spritePrepareItemBack.gameObject.transform.localPosition = new Vector3(-5f, -2f, 0);
               
                
                _dropPotions[i].Card._spritePrepareItemBack.spriteName = "button_summon";
                _dropPotions[i].Card._spritePrepareItemBack.height = 90;
                _dropPotions[i].Card._spritePrepareItemBack.width = 90;

                _dropPotions[i].Card._imagePrepareItem.height = 72;
                _dropPotions[i].Card._imagePrepareItem.width = 72;

                _dropPotions[i].Card._heroBackground.height = 72;
                _dropPotions[i].Card._heroBackground.width = 72;

                root.name = string.Format("HeroPotionCardNormal{0}", (i + 1));

                // The collider and the first label are disabled, so preview cards cannot be
                // clicked and show no count text.
                root.gameObject.GetComponentInChildren<BoxCollider>().enabled = false;
                root.gameObject.GetComponentInChildren<UILabel>().enabled = false;
            }
            else
            {
                Debug.Log("Can not create object of portion card!!!");
            }
        }
        



        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("TrialReady_ItemTip");

        // _questData stays in the field for the lookups that follow.
        _questData = Table<QuestTableData>.TableList.Find(data => (data.ID == MagicTrialManager.Instance.CurTrialQuestId));


        int monster_table_id;
        MonsterTableData tmpMonsterData;
        AttributeTableData attributeInfoData = null;

        // The monster whose attribute is shown is the quest's DropMonster_1.
        monster_table_id = _questData.DropMonster_1;
        _txtFightNumber.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("FightNumber"), _questData.FightNumber);

        // The monster table file name is built from the quest id, for example quest 3001 reads
        // "MonsterTable_3001", and it is read before GetProperty.
        MonsterTable.Instance.ReadFile("MonsterTable_" + MagicTrialManager.Instance.CurTrialQuestId);
        tmpMonsterData = MonsterTable.GetProperty(monster_table_id);
        if (tmpMonsterData != null)
        {
            attributeInfoData = Table<AttributeTableData>.GetProperty(tmpMonsterData.AttributeID);
        }

        // The attribute icon changes only when both the monster row and its attribute row are
        // found; otherwise the previous sprite stays.
        if (attributeInfoData != null)
        {
            attributeInfoData = Table<AttributeTableData>.GetProperty(tmpMonsterData.AttributeID);
            _imgMonsterAttributes.spriteName = attributeInfoData.IconID;
        }
        // Loads the auto-skill price on first use and switches the free and paid labels to match
        // the player's VIP state.
        CheckVipAutoSkill();

        // The text is the localized prefix followed by trial_count, "/" and the TrainTime note,
        // for example "...3/5".
        lbl_chanllengeCount.text = string.Format("{0}{1}/{2}", InGameMessageTable.GetPropertyFromLanguage("AllowableChallengeTimes"), UserInfo.Instance.UserInfoData.trial_count,Table<GlobalTableData>.GetProperty("TrainTime").Note);

        SetupStar();
    }


    /// <summary>
    /// The start request goes through MagicTrialUI; the server reply is handled later in
    /// S2C_TrialStart_Recv.
    /// </summary>
    public void OnClickStartTrial()
    {
        if (null != MagicTrialUI.Instance && null != HeroUIValidation.Instance)
        {
            MagicTrialUI.Instance.StartTrial();
        }
    }

    /// <summary>
    /// Handles the auto-skill toggle. When checked, it makes sure the price is loaded. A non-free
    /// player whose gold is below the price gets a buy-gold prompt and the toggle is set back off.
    /// Otherwise _isAutoSkill follows the toggle.
    /// </summary>
    public void OnClickAutoSkill()
    {
        if (_checkAutoSkill.value == true)
        {
            if (_priceAutoSkill <= 0)
            {
                CheckVipAutoSkill();
            }

            if (UserInfo.Instance != null && !UserInfo.Instance.IsAutoSkillFree() && UserInfo.Instance.UserInfoData.gold < _priceAutoSkill)
            {
                // Passes this object and the method name "BuyGold" together with the buy-gold
                // button text.
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroTownBattlePriceAutoSkill"), gameObject, "BuyGold", InGameMessageTable.GetPropertyFromLanguage("_valueHeroTownBattleBuyGold"));

                _checkAutoSkill.value = false;
                return;
            }
            else
            {
                _isAutoSkill = true;
            }
        }
        else
        {
            _isAutoSkill = false; 
        }
    }

    /// <summary>
    /// The price is loaded only while _priceAutoSkill is not positive. It falls back to 500 when
    /// the global row is missing or its note is 0 or less.
    /// </summary>
    public void CheckVipAutoSkill()
    {
        if (_priceAutoSkill <= 0)
        {
            GlobalTableData goldCount = Table<GlobalTableData>.GetProperty("QuestAutoSkillGoldCount");
            if (null != goldCount && 0 < goldCount.Note)
            {
                _priceAutoSkill = goldCount.Note;
            }
            else
            {
                _priceAutoSkill = 500;
            }

            string freeLabel = string.Empty;

            freeLabel = InGameMessageTable.GetPropertyFromLanguage("HeroAdv_VIP_AutoSkill");
            if (!string.IsNullOrEmpty(freeLabel))
            {
                _lblVipAutoSkills[VIP_AUTOSKILL].text = freeLabel;
            }
            else
            {
                // A literal fallback is used when the localized string is empty.
                _lblVipAutoSkills[VIP_AUTOSKILL].text = "VIP Free";
            }
        }

        // The labels are switched only when exactly two are assigned, one for VIP_NONE and one for
        // VIP_AUTOSKILL.
        if (2 == _lblVipAutoSkills.Length && null != _lblVipAutoSkills[VIP_NONE] && null != _lblVipAutoSkills[VIP_AUTOSKILL] && null != UserInfo.Instance)
        {
            if (UserInfo.Instance.IsAutoSkillFree())
            {
                _lblVipAutoSkills[VIP_NONE].gameObject.SetActive(false);
                _lblVipAutoSkills[VIP_AUTOSKILL].gameObject.SetActive(true);
            }
            else
            {
                _lblVipAutoSkills[VIP_NONE].gameObject.SetActive(true);
                _lblVipAutoSkills[VIP_AUTOSKILL].gameObject.SetActive(false);
            }
        }
    }

    public void BuyDraw()
    {
        if (null != ShopUI.Instance)
        {
            ShopUI.Instance.OnClickTopDrawButton();
        }
    }

    public void OnClickTeamManage()
    {
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kMagicTrialTeam);
        TownLobbyUI.Instance.Hide();
    }

    /// <summary>
    /// The shop is gated by the quest whose id is the MallButton_Disable note. With no progress on
    /// that quest and a known quest row, a message naming the quest is shown instead. If the quest
    /// row itself is missing, the shop opens anyway.
    /// </summary>
    public void OnClickShop()
    {
        QuestInfo quest = UserInfo.Instance.UserInfoData.GetQuestInfo(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);

        if (quest == null)
        {
            QuestTableData mallQuest = Table<QuestTableData>.GetProperty(Table<GlobalTableData>.GetProperty("MallButton_Disable").Note);

            if (mallQuest != null)
            {
                MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("UnLockByQuest"), mallQuest.name));
                return;
            }
        }

        if (null != ShopUI.Instance)
        {
            ShopUI.Instance.Show();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIAdvToShop);
            HeroUIManager.Instance.gameObject.SetActive(false);
        }
    }

    public void BuyGold()
    {
        if (null != ShopUI.Instance)
        {
            ShopUI.Instance.OnClickTopGoldButton();
        }
    }

    /// <summary>
    /// Toggles a slot and keeps one arrow and one explanation in step. Example: slots 1 and 4 are
    /// selected and slot 1 is clicked off; position becomes 4, so slot 4's arrow and text show.
    /// With nothing left selected, position is -1 and the empty message is shown.
    /// </summary>
    public void SelectPortionText(int tableId, int position)
    {
        if (0 < tableId && position < _portions.Length)
        {
            string name = string.Empty;
            string tip = string.Empty;

            _portions[position].IsSelect = !_portions[position].IsSelect;

            // init
            for (int i = 0; i < PORTION_MAX; ++i)
            {
                _selectArrows[i].gameObject.SetActive(false);
            }

            if (_portions[position].IsSelect)
            {
                _selectArrows[position].gameObject.SetActive(true);
            }
            else
            {
                // 같은 것 클릭시 선택했던 값을 찾는다.
                position = -1;

                for (int i = 0; i < PORTION_MAX; ++i)
                {
                    if (_portions[i].IsSelect)
                    {
                        position = i;

                        _selectArrows[i].gameObject.SetActive(true);
                        break;
                    }
                }
            }

            // The cases cover slot indices 0 to 5, so any valid slot shows its item name and
            // tooltip; only -1 reaches the default case.
            switch (position)
            {
                case PORTION_ATTACK:
                case PORTION_DEFENSE:
                case PORTION_MOVE_SPEED:
                case PORTION_ATTACK_SPEED:
                case PORTION_EXTRA_GOLD:
                case PORTION_EXTRA_EXP:
                    name = _portions[position].Info.tableData.Name;
                    tip = _portions[position].Info.tableData.ToolTip;
                    break;
                default:
                    name = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemEmpty");
                    tip = string.Empty;
                    break;
            }

            _selectExplain.text = string.Format("{0}            {1}", name, tip);
        }
    }

    /// <summary>
    /// Returns one entry per slot: the item uid if the slot is selected, else 0. The array is all
    /// zeros if the cards are not built yet.
    /// </summary>
    public int[] GetSelectPortion()
    {
        int[] result = new int[PORTION_MAX];

        // The rate is reset first so a rate from an earlier call does not carry over when no
        // experience potion is chosen now.
        _expPotionRate.Set(1.0f);

        if (null != _portions && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; ++i)
            {
                if (null != _portions[i].Info)
                {
                    result[i] = _portions[i].IsSelect ? _portions[i].Info.uid : 0;
                    // 선택된 포션 배율 저장
                    if ( result[i] > 0 && _portions[i].Info.tableData.OptionType[0] == OptionTypeEnum.kEXP_RATE )
                    {
                        // OptionPoint is scaled by 10000, so 15000 gives a rate of 1.5.
                        _expPotionRate.Set((float)(1d * _portions[i].Info.tableData.OptionPoint[0] / 10000d));

                        // Rates outside the range (0, 3] fall back to 1.
                        if( _expPotionRate.Get() <= 0.0f || _expPotionRate.Get() > 3.0f )
                        {
                            _expPotionRate.Set(1.0f);
                        }
                    }
                }
                else
                {
                    result[i] = 0;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Gives the icon id per slot; entries stay null when the cards are not built.
    /// </summary>
    public string[] GetPortionIcons()
    {
        string[] result = new string[PORTION_MAX];

        if (null != _portions && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; ++i)
            {
                if (null != _portions[i].Info)
                {
                    result[i] = _portions[i].Info.tableData.IconID;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Gives the tooltip text per slot, following the same rules as GetPortionIcons.
    /// </summary>
    public string[] GetPotionToolTip()
    {
        string[] result = new string[PORTION_MAX];

        if (null != _portions && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < result.Length; ++i)
            {
                if (null != _portions[i].Info)
                {
                    result[i] = _portions[i].Info.tableData.ToolTip;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Cached on first use by either ClickCardToolTip overload, found by the name "UI Camera1"
    /// among all cameras.
    /// </summary>
    private Camera _mainCamera = null;

    /// <summary>
    /// Shows an item tooltip placed at the screen position of the slot's anchor object. Nothing is
    /// shown if the camera cannot be found.
    /// </summary>
    public void ClickCardToolTip(ItemTableData itemData, int position)
    {
        if (null != itemData && 0 <= position && position < PORTION_MAX)
        {
            if (null == _mainCamera)
            {
                _mainCamera = Array.Find(Camera.allCameras, cam => (cam.name == "UI Camera1"));
            }

            if (null != _mainCamera)
            {
                if (null != CommonUI.Instance &&
                    position < _potionToolTipPositions.Length &&
                    null != _potionToolTipPositions[position])
                {
                    CommonUI.Instance.ToolTip(itemData.Name, itemData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
                }
                else
                {
                    Debug.Log(string.Format("Not support name : [{0}]", itemData.name));
                }
            }
        }
        else
        {
            Debug.Log("OnClick value is null or Object name is empty");
        }
    }
    /// <summary>
    /// Works like the item overload, but the hero's title is put in front of the hero's name.
    /// </summary>
    public void ClickCardToolTip(HeroTableData heroData, int position)
    {
        if (null != heroData && 0 <= position && position < PORTION_MAX)
        {
            if (null == _mainCamera)
            {
                _mainCamera = Array.Find(Camera.allCameras, cam => (cam.name == "UI Camera1"));
            }

            if (null != _mainCamera)
            {
                if (null != CommonUI.Instance &&
                    position < _potionToolTipPositions.Length &&
                    null != _potionToolTipPositions[position])
                {
                    CommonUI.Instance.ToolTip(heroData.Title + heroData.Name, heroData.ToolTip, _mainCamera.name, _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
                }
                else
                {
                    Debug.Log(string.Format("Not support name : [{0}]", heroData.name));
                }
            }
        }
        else
        {
            Debug.Log("OnClick value is null or Object name is empty");
        }
    }

    /// <summary>
    /// Clears the selection through the setter so card highlights and arrows reset too; _portions
    /// must already exist.
    /// </summary>
    public void selectNoCard()
    {
        int nSize = _portions.Length;

        for (int i = 0; i < nSize; ++i)
		{
			_portions[i].IsSelect = false;
		}
	}

    /// <summary>
    /// Raises difficulty up to 6, then reruns Setup so the quest data, rewards and stars match the
    /// new level.
    /// </summary>
    public void OnClickAddBtn()
    {
        if(MagicTrialManager.Instance.CurrentTrialLevel < 6)
        {
            MagicTrialManager.Instance.CurrentTrialLevel += 1;
            Setup();
        }
    }
    /// <summary>
    /// Lowers difficulty down to 0, rebuilding the screen the same way.
    /// </summary>
    public void OnClickDecreaseBtn()
    {
        if (MagicTrialManager.Instance.CurrentTrialLevel > 0)
        {
            MagicTrialManager.Instance.CurrentTrialLevel -= 1;
            Setup();
        }
    }

    public void SetupStar()
     {
         // Star i is shown when i is below the level; at level 3, stars 0, 1 and 2 are lit.
         for (int i = 0; i < stars.Length; ++i)
         {
             stars[i].SetActive(i < MagicTrialManager.Instance.CurrentTrialLevel);
         }
     }
}
