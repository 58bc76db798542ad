/*
 * Fills a three-slot reward popup, either from the adventure reward row for the current quest
 * (Show) or from the current magic trial's item and hero reward lists (ShowTrialReward). Awake
 * registers the static Instance and hides the panel. Start fills the localized title and tip
 * labels once the panel first runs. Each slot gets a count label, an icon atlas and sprite, and an
 * inner sprite that shows the hero icon for hero fragments. Closing hands AdvQuestUI's
 * RewardItemArray to AdvQuestClear.Show and then hides this panel.
 */
using UnityEngine;

public class QuestClearRewardUI : MonoBehaviour {
    /// <summary>
    /// Set in Awake, so other code can reach the panel while it is inactive.
    /// </summary>
    public static QuestClearRewardUI Instance;

    public UILabel[] _staticlabel_QuestClearTitle;

    public UILabel _staticlabel_QuestClearTip;

    public UILabel[] _label_ItemCount;

    public UISprite[] _sprite_ItemIcon;

    public UISprite[] _spriteInner;

    public UIAtlas HeroAtlas, IconAtlas;

    private UILabel _gate_title;

    /// <summary>
    /// Holds the second slot's count from the last Show call; ShowTrialReward does not change it.
    /// </summary>
    public int shardRewardCnt;

    void Awake() {
        // Deactivating here keeps the popup hidden until Show or ShowTrialReward activates it.
        Instance = this;
        this.gameObject.SetActive(false);
    }

    void Start() {
        _staticlabel_QuestClearTitle[0].text = InGameMessageTable.GetPropertyFromLanguage("QuestClearRewardCongratulationTitle1");
        _staticlabel_QuestClearTitle[1].text = InGameMessageTable.GetPropertyFromLanguage("QuestClearRewardCongratulationTitle2");
        _staticlabel_QuestClearTitle[2].text = InGameMessageTable.GetPropertyFromLanguage("QuestClearRewardCongratulationTitle3");
        _staticlabel_QuestClearTitle[3].text = InGameMessageTable.GetPropertyFromLanguage("QuestClearRewardCongratulationTitle4");
        _staticlabel_QuestClearTip.text = InGameMessageTable.GetPropertyFromLanguage("QuestClearRewardTip");

        // Looked up by hierarchy path rather than assigned in the inspector, so renaming any
        // object on that path makes FindChild return null here.
        _gate_title = this.transform.FindChild("BG_Group/PanelBG_ACC1/StaticLabel_Title02").GetComponent<UILabel>();
        _gate_title.text = InGameMessageTable.GetPropertyFromLanguage("Gate_get_award");
    }

    public void OnCloseButtonClick() {
        // The reward array is passed on before Hide, so AdvQuestClear shows the next screen as
        // this one closes.
        AdvQuestClear.Instance.Show(AdvQuestUI.Instance.RewardItemArray);
        this.Hide();
    }

    public void Show() {
        this.gameObject.SetActive(true);
        _staticlabel_QuestClearTip.gameObject.SetActive(true);

        // The row is keyed by the current quest index; when no row exists, the slots keep whatever
        // they showed before.
        AdventureRewardTableData table = Table<AdventureRewardTableData>.GetProperty(QuestManager.Instance._currentQuestIdx);

        if (table != null) {
            // A missing atlas is only logged, and filling continues.
            if (IconAtlas == null || HeroAtlas == null) {
                NativeDebug.LogError("atlas is null");
            }
            // A count of 0 blanks the label; ClearItemCount0 = 5 gives "X 5".
            _label_ItemCount[0].text = table.ClearItemCount0 == 0 ? string.Empty : string.Format("X {0}", table.ClearItemCount0);
            // Type 0 reads the item table; any other type is treated as a hero and uses HeroAtlas.
            if (table.RewardType0 == 0) {
                // IconAtlas is the fallback; a found item row replaces it with ItemAtlasPlus when
                // AtlasType is true, else with ItemAtlas.
                _sprite_ItemIcon[0].atlas = IconAtlas;

                ItemTableData item = ItemTable.GetProperty(table.ClearItem0);
                if(item!=null)
                {
                    _sprite_ItemIcon[0].atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                }
                // An id of 0 or a missing row leaves the icon blank.
                _sprite_ItemIcon[0].spriteName =  (item == null) || (table.ClearItem0 == 0) ? string.Empty : item.IconID;
                // For a hero fragment, OptionPoint[0] is used as a hero id, and that hero's icon
                // goes on the inner sprite; every other item clears it so an earlier overlay does
                // not remain.
                if (item != null && item.ItemType == ItemTypeEnum.kHeroFragment) {
                    _spriteInner[0].spriteName = HeroTable.GetProperty(item.OptionPoint[0]).IconID;
                } else {
                    _spriteInner[0].spriteName = string.Empty;
                }
            } else {
                _sprite_ItemIcon[0].atlas = HeroAtlas;

                HeroTableData item = HeroTable.GetProperty(table.ClearItem0);
                _sprite_ItemIcon[0].spriteName = (item == null) || (table.ClearItem0 == 0) ? string.Empty : item.IconID;
            }
            _label_ItemCount[1].text = (table.ClearItemCount1 == 0) ? string.Empty : string.Format("X {0}", table.ClearItemCount1);
            shardRewardCnt = table.ClearItemCount1;

            // Unlike slots 0 and 2, which take the item path only for type 0, this slot takes it
            // for every type except 1.
            if (table.RewardType1 != 1) {
                _sprite_ItemIcon[1].atlas = IconAtlas;

                ItemTableData item = ItemTable.GetProperty(table.ClearItem1);
                if(item!=null)
                {
                    _sprite_ItemIcon[1].atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                }
                _sprite_ItemIcon[1].spriteName =  (item == null) || (table.ClearItem1 == 0) ? string.Empty : item.IconID;
                if (item != null && item.ItemType == ItemTypeEnum.kHeroFragment) {
                    _spriteInner[1].spriteName = HeroTable.GetProperty(item.OptionPoint[0]).IconID;
                } else {
                    _spriteInner[1].spriteName = string.Empty;
                }
            } else {
                _sprite_ItemIcon[1].atlas = HeroAtlas;

                HeroTableData item = HeroTable.GetProperty(table.ClearItem1);
                _sprite_ItemIcon[1].spriteName = (item == null) || (table.ClearItem1 == 0) ? string.Empty : item.IconID;
            }
            _label_ItemCount[2].text = (table.ClearItemCount2 == 0) ? string.Empty : string.Format("X {0}", table.ClearItemCount2);
            if (table.RewardType2 == 0) {
                _sprite_ItemIcon[2].atlas = IconAtlas;

                ItemTableData item = ItemTable.GetProperty(table.ClearItem2);
                if(item!=null)
                {
                    _sprite_ItemIcon[2].atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                }
                _sprite_ItemIcon[2].spriteName = (item == null) || (table.ClearItem2 == 0) ? string.Empty : item.IconID;
                if (item != null && item.ItemType == ItemTypeEnum.kHeroFragment) {
                    _spriteInner[2].spriteName = HeroTable.GetProperty(item.OptionPoint[0]).IconID;
                } else {
                    _spriteInner[2].spriteName = string.Empty;
                }
            } else {
                _sprite_ItemIcon[2].atlas = HeroAtlas;

                HeroTableData item = HeroTable.GetProperty(table.ClearItem2);
                _sprite_ItemIcon[2].spriteName = (item == null) || (table.ClearItem2 == 0) ? string.Empty : item.IconID;
            }
        }
    }

    public void ShowTrialReward() {
        this.gameObject.SetActive(true);

        MagicTrialTableData trialTable = MagicTrialManager.Instance.CurrentTrialTable;
        // The tip is shown only for quest rewards, so it is hidden here.
        _staticlabel_QuestClearTip.gameObject.SetActive(false);

        if (trialTable != null) {
            if (IconAtlas == null || HeroAtlas == null) {
                NativeDebug.LogError("atlas is null");
            }

            // iconIndex is the next free slot; it advances only when a reward is actually placed,
            // so valid rewards pack to the front.
            int iconIndex = 0;
            int rewardID = 0;
            int rewardCnt = 0;
            HeroTableData heroItem = null;
            // ItemRewardList and ItemRewardCountList are read in parallel by index. Example: ids
            // {101, 0, 205} with counts {2, 0, 1} put 101 "X 2" in slot 0, clear slot 1 at i = 1,
            // then put 205 "X 1" in slot 1, leaving iconIndex at 2.
            for (int i = 0; i < trialTable.ItemRewardList.Length; i++) {
                rewardID = trialTable.ItemRewardList[i];
                rewardCnt = trialTable.ItemRewardCountList[i];
                // A reward is placed only when both its id and its count are non-zero.
                if (rewardID != 0 && rewardCnt != 0 && _label_ItemCount[iconIndex] != null && _sprite_ItemIcon[iconIndex] != null) {
                    _label_ItemCount[iconIndex].text = (rewardCnt == 0) ? string.Empty : string.Format("X {0}", rewardCnt);
                    _sprite_ItemIcon[iconIndex].atlas = IconAtlas;

                    ItemTableData item = ItemTable.GetProperty(rewardID);
                    if (item != null) {
                        _sprite_ItemIcon[iconIndex].atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    }

                    _sprite_ItemIcon[iconIndex].spriteName = (item == null) || (rewardID == 0) ? string.Empty : item.IconID;

                    if (item != null && item.ItemType == ItemTypeEnum.kHeroFragment) {
                        _spriteInner[iconIndex].spriteName = HeroTable.GetProperty(item.OptionPoint[0]).IconID;
                    } else {
                        _spriteInner[iconIndex].spriteName = string.Empty;
                    }

                    iconIndex++;
                } else {
                    _sprite_ItemIcon[iconIndex].spriteName = string.Empty;
                    _spriteInner[iconIndex].spriteName = string.Empty;
                }
            }

            // Heroes fill the slots left after the items, and each one is checked against the
            // array length before it is placed.
            for (int i = 0; i < trialTable.HeroRewardList.Length; i++) {
                rewardID = trialTable.HeroRewardList[i];
                if (rewardID != 0 && iconIndex < _sprite_ItemIcon.Length && _sprite_ItemIcon[iconIndex] != null) {
                    _sprite_ItemIcon[iconIndex].atlas = HeroAtlas;
                    heroItem = HeroTable.GetProperty(rewardID);
                    _sprite_ItemIcon[iconIndex].spriteName = (heroItem == null) || (rewardID == 0) ? string.Empty : heroItem.IconID;
                    _label_ItemCount[iconIndex].text = (rewardCnt == 0) ? string.Empty : string.Format("X {0}", 1);
                    iconIndex++;
                } else {
                    if (iconIndex < _sprite_ItemIcon.Length) {
                        _sprite_ItemIcon[iconIndex].spriteName = string.Empty;
                        _spriteInner[iconIndex].spriteName = string.Empty;
                    }
                }
            }

            // With fewer than three rewards placed, every slot from iconIndex to the end of the
            // array is blanked, including its count label.
            if (iconIndex < 3) {
                for (int i = iconIndex; i < _sprite_ItemIcon.Length; i++) {
                    _sprite_ItemIcon[i].spriteName = string.Empty;
                    _spriteInner[i].spriteName = string.Empty;
                    _label_ItemCount[i].text = string.Empty;
                }
            }
        }
    }

    public void Hide() {
        this.gameObject.SetActive(false);
    }
}
