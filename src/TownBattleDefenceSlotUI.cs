/*
 * Fills one battle history row from a TownBattleHistoryInfo, seen either from the attacker's or
 * the defender's side. SetSlot stores the entry, works out a win or loss from the destroyed object
 * count, and then sets the titles, name text, material counts and stars from it. The revenge and
 * visit clicks reuse the stored entry to call TownInfo and SomeoneUI.
 */
using UnityEngine;

public class TownBattleDefenceSlotUI : MonoBehaviour {

    public UILabel _label_AttacedTime;
    public UISprite _sprite_Win;
    public UISprite _sprite_Lose;

    public UILabel _title_win;
    public UILabel _title_lose;

    public UILabel _label_name_info;
    public UILabel _Lab_Score;
    public UISprite[] _stars;
	public UILabel _staticLabel_Revenge;
	public UILabel _staticLabel_Visit;
    
    public UILabel[] _materielCount;
    public UIButton _button_Revenge;

    /// <summary>
    /// Stored by SetSlot and read again by showLabel and both click handlers, so SetSlot must run
    /// first.
    /// </summary>
    TownBattleHistoryInfo _info;

    public UISprite _sprite_RevengedWin;
    public UISprite _sprite_RevengedDefeat;


    public UILabel labelVisit;

    private bool isAttacker;
    private bool battleResult;

	public void SetSlot(TownBattleHistoryInfo info, bool isAttack) {

		_info = info;

        isAttacker = isAttack;

        if (isAttacker)
        {
            // Integer halving decides the result: 7 destroyed gives 3, a win for the attacker and
            // a loss for the defender; 5 gives 2, the reverse.
            battleResult = info.destroy_object_count / 2 >= 3;
        }
        else
        {
            battleResult = info.destroy_object_count / 2 < 3;
        }

        _title_win.gameObject.SetActive(battleResult);
        _title_lose.gameObject.SetActive(!battleResult);

        if (isAttack)
        {
            labelVisit.text = InGameMessageTable.GetPropertyFromLanguage("labelVisist");
        }
        else
        {
            _staticLabel_Revenge.text = InGameMessageTable.GetPropertyFromLanguage("IWillNotFail");
            _staticLabel_Visit.text = InGameMessageTable.GetPropertyFromLanguage("labelVisist");
        }

        // Attack rows hide the revenge button; defence rows keep it and hide both revenge result
        // marks.
        _button_Revenge.isEnabled = true;
        if (isAttacker == false)
        {
            _sprite_RevengedWin.gameObject.SetActive(false);
            _sprite_RevengedDefeat.gameObject.SetActive(false);
        }
        else
        {
            _button_Revenge.gameObject.SetActive(false);
        }

        showLabel(_info.nickname, false);


        // Material type 1 to 6 fills label type - 1, and other types are skipped; info.materiels
        // needs at least as many entries as there are labels.
        for (int i = 0; i < _materielCount.Length; ++i)
        {

            int id = info.materiels[i].type;

            if (id > 0 && id < 7)
            {

                _materielCount[id - 1].text = info.materiels[i].count.ToString();
            }
        }

        for (int i = 0; i < _stars.Length; ++i)
        {
            // The number of lit stars uses the same halving: 5 destroyed objects light the first
            // two stars.
            if (i < info.destroy_object_count / 2)
            {

                _stars[i].gameObject.SetActive(true);
            }
            else
            {

                _stars[i].gameObject.SetActive(false);
            }

        }
    }


    public void OnRevengeClick() {

        // Any open looted history panel is closed before TownInfo starts the revenge for this
        // entry.
        if (LootedHistoryUI.Instance.gameObject.activeInHierarchy)
        {
            LootedHistoryUI.Instance.Hide();
        }

        TownInfo.Instance.LootedHistoryRevenge(_info);
    }

    public void OnVisitClick() {

        // Nothing is sent unless the stored entry has both a uid and a nickname.
        if (SomeoneUI.Instance != null && _info != null
                && !string.IsNullOrEmpty(_info.uid) && !string.IsNullOrEmpty(_info.nickname))
        {
            SomeoneUI.Instance.Send_C2S_Someone_Hero(_info.uid, _info.nickname);
        }
    }

    void showLabel(string name, bool isFightBack) {

        if (!isAttacker)
        {

            if (battleResult)
            {
                _label_name_info.text =
                      string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips2"), name);
            }
            else
            {

                // For a defence loss, capture_status picks the text: 0 a plain loss, 1 and 2 texts
                // that also name the capturing player; any other value leaves the previous text.
                switch (_info.capture_status)
                {
                    case 0:

                        _label_name_info.text =
                            string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips1"), name);
                        break;

                    case 1:

                        _label_name_info.text =
                            string.Format(InGameMessageTable.GetPropertyFromLanguage("PlunderOccupy"), _info.capture_nickname, name);

                        break;

                    case 2:

                        _label_name_info.text =
                            string.Format(InGameMessageTable.GetPropertyFromLanguage("OccupyOccupy"), _info.capture_nickname, name);

                        break;
                }
            }

                _title_win.text =
                     InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips4");
                _title_lose.text =
                    InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips3");

        }
        else
        {

            if (battleResult)
            {
                _label_name_info.text =
                      string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips6"), name);
            }
            else
            {
                _label_name_info.text =
                     string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips5"), name);
            }

            _title_win.text =
                InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips8");
            _title_lose.text =
                    InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips7");
        }

        // With isFightBack set, only entries with capture_status 0 are given text 9 or 10 by
        // result, replacing the name text chosen above.
        if (isFightBack)
        {
            if (_info.capture_status == 0)
            {
                if (battleResult)
                {
                    _label_name_info.text =
                        string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips9"), name);
                }
                else
                {
                    _label_name_info.text =
                        string.Format(InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips10"), name);
                }
            }
        }

    }

}
