/*
 * Keeps four potion slots, one per kind, each pairing a card, a selection arrow, an ItemInfo taken
 * from the inventory or made empty, and an IsSelect flag. Show runs Setup, which fills the slots
 * and resets the choice. SelectPortionText toggles slots and rewrites the explain label. The Get
 * methods hand the battle per-slot arrays indexed by the PORTION constants, and ClickCardToolTip
 * places a tooltip over a card.
 */
using System;
using UnityEngine;

/// <summary>
/// Team PvP preparation state: the team panel plus four battle potions (attack, defence, move
/// speed, attack speed) the player may take in. The battle reads the chosen potions, their icons
/// and tooltips from here.
/// </summary>
public class HeroUIStatePvpTeam : HeroUIStateBase
{
    private const int PORTION_ATTACK = 0;
    private const int PORTION_DEFENSE = 1;
    private const int PORTION_MOVE_SPEED = 2;
    private const int PORTION_ATTACK_SPEED = 3;
    private const int PORTION_MAX = 4;
    private const int PORTION_TABLE_ID = 8011;

    public static HeroUIStatePvpTeam Instance;

    public HeroUIStateTeam _uiStateTeam;

    public GameObject _uiPvpTeam;

    public UISprite[] _selectArrows;

    public UILabel _selectExplain;

    public HeroUIStateAdv.Portion[] _portions;

    public GameObject _portionPrefab;

    public GameObject[] _portionPositions;

    public GameObject[] _potionToolTipPositions;

    /// <summary>
    /// Found by name on the first tooltip request and reused afterwards.
    /// </summary>
    private Camera _mainCamera;

    void Awake()
    {
        if (Instance)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    public override void Show()
    {
        base.Show();
        _uiPvpTeam.SetActive(true);
        if (_uiStateTeam != null)
        {
            _uiStateTeam.Show();
        }
        // Setup runs on every Show, so reopening the state drops any potions chosen before.
        Setup();
    }

    public override void Hide()
    {
        base.Hide();
        _uiPvpTeam.SetActive(false);
    }

    /// <summary>
    /// Builds the potion cards on first use and refreshes their counts from the inventory; potion
    /// table ids step by 10 from 8011. Every Setup clears the selection.
    /// </summary>
    public void Setup()
    {
        int tableId = 0;

        // Cards are made only the first time; later calls reuse them and just refresh counts and
        // selection.
        if (_portions == null)
        {
            _portions = new HeroUIStateAdv.Portion[PORTION_MAX];

            for (int i = 0; i < PORTION_MAX; i++)
            {
                GameObject instancedPortion = NGUITools.AddChild(_portionPositions[i], _portionPrefab);

                if (instancedPortion != null)
                {
                    // Index 2 (move speed) gives 8011 + 20 = 8031.
                    tableId = PORTION_TABLE_ID + i * 10;
                    _portions[i].Card = instancedPortion.GetComponentInChildren<HeroPortionCard>();
                    _portions[i].Card.UpdateCard(tableId, i, 0);
                    _portions[i].SelectImg = _selectArrows[i];
                }
                else
                {
                    Debug.Log("Can not create object of portion card!!!");
                }
            }
        }

        for (int i = 0; i < PORTION_MAX; i++)
        {
            tableId = PORTION_TABLE_ID + i * 10;
            // The first inventory entry with that table id is used, so the card shows only that
            // stack's count.
            ItemInfo foundItemInfo = ItemInven.Instance.ItemInvenData.item.Find(aInfo => { return aInfo.item_table_id == tableId; });

            if (foundItemInfo != null)
            {
                _portions[i].Info = foundItemInfo;
                _portions[i].Card.SetCount(foundItemInfo.stack_count);
            }
            else
            {
                // A potion not owned still gets an ItemInfo with its table id and no uid.
                ItemInfo emptyItem = new ItemInfo();
                emptyItem.item_table_id = tableId;
                _portions[i].Info = emptyItem;
                _portions[i].Card.SetCount(0);
            }

            _portions[i].IsSelect = false;
            _selectArrows[i].gameObject.SetActive(false);
        }

        // Reset to the empty-choice text, matching the cleared selection.
        _selectExplain.text = InGameMessageTable.GetPropertyFromLanguage("HeroUIPvpArenaItemEmpty");
    }

    /// <summary>
    /// Toggles the potion at position and shows the name and tooltip of the lowest selected one.
    /// </summary>
    public void SelectPortionText(int tableId, int position)
    {
        if (0 < tableId && 0 <= position && position < _portions.Length)
        {
            string itemName = string.Empty;
            string itemScript = string.Empty;

            // The toggle happens before the arrows are redrawn, so a second click on the same
            // position clears it.
            _portions[position].IsSelect = !_portions[position].IsSelect;

            // Only one arrow is lit at a time: the clicked potion if it is now selected, otherwise
            // the lowest selected one.
            for (int i = 0; i < PORTION_MAX; i++)
            {
                _selectArrows[i].gameObject.SetActive(false);
            }

            if (_portions[position].IsSelect)
            {
                _selectArrows[position].gameObject.SetActive(true);
            }
            else
            {
                // -1 marks that no potion is selected and falls to the default branch. Example:
                // with 0 and 2 selected, clicking 2 lights 0 and shows its text; clicking 0 after
                // that leaves position -1.
                position = -1;

                for (int i = 0; i < PORTION_MAX; i++)
                {
                    if (_portions[i].IsSelect)
                    {
                        position = i;
                        _selectArrows[i].gameObject.SetActive(true);
                        break;
                    }
                }
            }

            // Positions 0 to 3 show the potion's table name and tooltip; anything else shows the
            // empty-choice text.
            switch (position)
            {
                case PORTION_ATTACK:
                case PORTION_DEFENSE:
                case PORTION_MOVE_SPEED:
                case PORTION_ATTACK_SPEED:
                    itemName = _portions[position].Info.tableData.Name;
                    itemScript = _portions[position].Info.tableData.ToolTip;
                    break;
                default:
                    itemName = InGameMessageTable.GetPropertyFromLanguage("HeroUIPvpArenaItemEmpty");
                    itemScript = string.Empty;
                    break;
            }

            // Name and tooltip share one label, spaced apart on one line.
            _selectExplain.text = string.Format("{0}            {1}", itemName, itemScript);
        }
    }

    /// <summary>
    /// Uids of the selected potions by position; 0 where none is selected or owned.
    /// </summary>
    public int[] GetSelectPortion()
    {
        int[] uids = new int[PORTION_MAX];

        // Until Setup has built exactly four slots, the arrays come back unfilled.
        if (_portions != null && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; i++)
            {
                if (_portions[i].Info != null && _portions[i].IsSelect)
                {
                    uids[i] = _portions[i].Info.uid;
                }
            }
        }

        return uids;
    }

    public string[] GetPortionIcons()
    {
        string[] icons = new string[PORTION_MAX];

        if (_portions != null && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; i++)
            {
                // Icons are filled for all four slots, selected or not, and unowned potions still
                // get theirs through the table id set in Setup.
                if (_portions[i].Info != null)
                {
                    icons[i] = _portions[i].Info.tableData.IconID;
                }
            }
        }

        return icons;
    }

    public string[] GetPotionToolTip()
    {
        // Like the icons, tooltips are read from the table data of every slot regardless of
        // selection.
        string[] toolTips = new string[PORTION_MAX];

        if (_portions != null && _portions.Length == PORTION_MAX)
        {
            for (int i = 0; i < PORTION_MAX; i++)
            {
                if (_portions[i].Info != null)
                {
                    toolTips[i] = _portions[i].Info.tableData.ToolTip;
                }
            }
        }

        return toolTips;
    }

    public void ClickCardToolTip(ItemTableData itemData, int position)
    {
        if (itemData != null && 0 <= position && position < PORTION_MAX)
        {
            if (_mainCamera == null)
            {
                _mainCamera = Array.Find<Camera>(Camera.allCameras, delegate(Camera cam) { return cam.name == "UI Camera1"; });
            }

            // The tooltip needs the camera, CommonUI and an anchor for this position; if any of
            // them is missing, no tooltip appears.
            if (_mainCamera != null && CommonUI.Instance != null && position < _potionToolTipPositions.Length && _potionToolTipPositions[position] != null)
            {
                // The anchor's world position is turned into a screen point through the UI camera,
                // and the camera's name is passed along with it.
                CommonUI.Instance.ToolTip(
                    itemData.Name,
                    itemData.ToolTip,
                    _mainCamera.name,
                    _mainCamera.WorldToScreenPoint(_potionToolTipPositions[position].transform.position));
            }
        }
    }
}
