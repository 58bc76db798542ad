/*
 * Sets up one division badge on the ready screen from its index and state. Setup first resets the
 * badge to the locked look: the second label and lock label are shown, and the highlight, main
 * label and lock icon are hidden. The switch then turns parts on and writes the texts for the
 * given state.
 */
using UnityEngine;

public class HeroDuelDivision : MonoBehaviour {

    public UILabel Lbl_Division;
    public UILabel Lbl_Division2;
    public UILabel Lbl_Division_lock;
    public GameObject lock_Obj;
    public GameObject selectObj;
    /// <summary>
    /// Message key prefix; the badge's key is this plus type + 1, so type 0 reads
    /// HeroDuel_Division1.
    /// </summary>
    string staticText = "HeroDuel_Division";

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Setup(int type, DivisionState state) {
        selectObj.SetActive(false);
        Lbl_Division.gameObject.SetActive(false);
        Lbl_Division2.gameObject.SetActive(true);
        Lbl_Division_lock.gameObject.SetActive(true);

        lock_Obj.SetActive(false);

        switch (state) {
            case DivisionState.KNone:
                // KNone keeps the reset look and leaves the label texts as they were.
                break;
            // kCurrent and kUnlock both show the main label in place of the other two; only
            // kCurrent also shows the highlight.
            case DivisionState.kCurrent:
                selectObj.SetActive(true);
                Lbl_Division.gameObject.SetActive(true);
                Lbl_Division2.gameObject.SetActive(false);
                Lbl_Division_lock.gameObject.SetActive(false);
                Lbl_Division.text = InGameMessageTable.GetPropertyFromLanguage(staticText + (type+1));
                break;
            case DivisionState.kDown:
                Lbl_Division2.text = InGameMessageTable.GetPropertyFromLanguage(staticText + (type + 1));
                Lbl_Division_lock.text = InGameMessageTable.GetPropertyFromLanguage("HeroDuel_ DivisionDown");
                break;
            case DivisionState.kUnlock:
                Lbl_Division.gameObject.SetActive(true);
                Lbl_Division2.gameObject.SetActive(false);
                Lbl_Division_lock.gameObject.SetActive(false);
                Lbl_Division.text = InGameMessageTable.GetPropertyFromLanguage(staticText + (type + 1));
                break;
            case DivisionState.kLock:
                Lbl_Division2.text = InGameMessageTable.GetPropertyFromLanguage(staticText + (type + 1));
                // The needed account level is the Note of the global table entry whose key is
                // DivisionUnlockLevels[type], placed into the HeroDuel_DivisionOpenLevel text.
                Lbl_Division_lock.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroDuel_DivisionOpenLevel"), Table<GlobalTableData>.GetProperty(HeroDuelUIManager.Instance.DivisionUnlockLevels[type]).Note);
                lock_Obj.SetActive(true);
                break;
        }
    }
}
