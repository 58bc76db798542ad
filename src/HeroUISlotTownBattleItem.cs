/*
 * Holds one buyable town-battle buff slot. Setup chooses attack, defense or HP, clears the
 * selection, shows the coin icon and loads the price from a global-table row matched by name.
 * OnClickItem toggles the selection that callers read through IsActive and State.
 */
using UnityEngine;

public class HeroUISlotTownBattleItem : MonoBehaviour
{
    public UISprite _selectImage;
    public UISprite _priceImage;
    public UILabel _priceLabel;
    
    /// <summary>
    /// Stays Unknown until Setup succeeds with a supported buff.
    /// </summary>
    private LocalState _state = LocalState.Unknown;
    
    private bool _active;

    public enum LocalState
    {
        Unknown,

        kBuffAttack,
        kBuffDefense,
        kBuffHP,
    }

    public LocalState State
    {
        get
        {
            return _state;
        }
    }

    public bool IsActive
    {
        get
        {
            return _active;
        }
    }

    void Start()
    {
    }

    /// <summary>
    /// Unknown leaves everything as it was. Each supported case sets the coin sprite and looks up
    /// its row by exact Name. The label is written only for an existing row with a positive Note,
    /// formatted with N0 group separators. Otherwise the earlier price text remains.
    /// </summary>
    public void Setup(LocalState state)
    {
        if (state != LocalState.Unknown)
        {
            _active = false;
            _selectImage.gameObject.SetActive(false);

            switch (state)
            {
                case LocalState.kBuffAttack:                    
                    _priceImage.spriteName = "icon_lobby_coin";
                    GlobalTableData attackData = Table<GlobalTableData>.TableList.Find(data =>
                        data.Name == "TownBattleAttackGoldCount");

                    if (attackData != null && 0 < attackData.Note)
                    {
                        _priceLabel.text = attackData.Note.ToString("N0");
                    }
                    break;

                case LocalState.kBuffDefense:
                    _priceImage.spriteName = "icon_lobby_coin";
                    GlobalTableData defenseData = Table<GlobalTableData>.TableList.Find(data =>
                        data.Name == "TownBattleDefenseGoldCount");

                    if (defenseData != null && 0 < defenseData.Note)
                    {
                        _priceLabel.text = defenseData.Note.ToString("N0");
                    }
                    break;

                case LocalState.kBuffHP:
                    _priceImage.spriteName = "icon_lobby_coin";
                    GlobalTableData HPData = Table<GlobalTableData>.TableList.Find(data =>
                        data.Name == "TownBattleHPGoldCount");

                    if (HPData != null && 0 < HPData.Note)
                    {
                        _priceLabel.text = HPData.Note.ToString("N0");
                    }
                    break;

                // An unsupported value is logged and returns without storing _state, though the
                // selection is already cleared.
                default:
                    Debug.Log(string.Format("Not support type : [{0}]", state.ToString()));
                    return;
            }

            _state = state;
        }
    }


    /// <summary>
    /// Each click toggles the selected flag and the highlight sprite together.
    /// </summary>
    public void OnClickItem()
    {
        if (_active == false)
        {
            _active = true;
            _selectImage.gameObject.SetActive(true);
        }
        else
        {
            _active = false;
            _selectImage.gameObject.SetActive(false);
        }
    }
}
