/*
 * Holds one buyable adventure buff slot. Setup sets which buff it represents, clears any selection
 * and fills the price from a global-table row found by name. OnClickItem toggles the selection,
 * which callers read through IsActive and State.
 */
using UnityEngine;

public class HeroUISlotAdvItem : MonoBehaviour
{
    public UISprite _selectImage;    
    public UILabel _priceLabel;
    public UISprite _imagePortion;
    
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
        kBuffAutoSkill,
        kBuffExp,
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
    /// Unknown is ignored entirely, so the earlier state, price and selection stay. Each case
    /// searches the table list by exact Name. A missing row, or a Note of zero or less, leaves the
    /// previous price text. Otherwise the price uses N0 group separators, so a Note of 1500 shows
    /// with a separator.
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
                    GlobalTableData attackData = Table<GlobalTableData>.TableList.Find(data =>
                        data.Name == "QuestAttackGoldCount");

                    if (attackData != null && 0 < attackData.Note)
                    {
                        _priceLabel.text = attackData.Note.ToString("N0");
                    }
                    break;

                case LocalState.kBuffDefense:
                    GlobalTableData defenseData = Table<GlobalTableData>.TableList.Find(data =>
                        data.Name == "QuestDefensseGoldCount");

                    if (defenseData != null && 0 < defenseData.Note)
                    {
                        _priceLabel.text = defenseData.Note.ToString("N0");
                    }
                    break;

                case LocalState.kBuffAutoSkill:
                    GlobalTableData autoSkillData = Table<GlobalTableData>.TableList.Find(data =>
                        data.Name == "QuestAutoSkillGoldCount");

                    if (autoSkillData != null && 0 < autoSkillData.Note)
                    {
                        _priceLabel.text = autoSkillData.Note.ToString("N0");
                    }
                    break;

                case LocalState.kBuffExp:
                    GlobalTableData expJewelData = Table<GlobalTableData>.TableList.Find(data =>
                        data.Name == "QuestExpJewelCount");

                    if (expJewelData != null && 0 < expJewelData.Note)
                    {
                        _priceLabel.text = expJewelData.Note.ToString("N0");
                    }
                    break;

                // An unsupported value is logged and returns before _state is set, but the
                // selection has already been cleared.
                default:
                    Debug.Log(string.Format("Not support type : [{0}]", state.ToString()));
                    return;
            }

            _state = state;
        }
    }


    /// <summary>
    /// Each click flips _active and the highlight together. Setup also resets both, so they stay in
    /// agreement.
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
