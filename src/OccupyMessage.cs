/// <summary>
/// Shows an occupation prompt: Show activates the panel, fills three labels from a TipMessage and
/// stores three callbacks, which the button methods later invoke. On_OK, On_Cancel and On_Close run
/// the cancel callback and hide the panel only when one was supplied.
/// </summary>
public class OccupyMessage : UnityEngine.MonoBehaviour {
    public UILabel Title;
    public UILabel lblCastleState;
    public UILabel lblFightingCapacity;
    public UILabel lblOccupationPerson;

    public System.Action OKHander;

    public System.Action CancelHander;

    public System.Action OnRevenge;

    /// <summary>
    /// The cancel callback and hiding come before the OK callback, so OK still fires when no cancel
    /// callback is set, but the panel then stays visible.
    /// </summary>
    public void On_OK() {
        if (CancelHander != null) {
            CancelHander();
            gameObject.SetActive(false);
        }
        if (OKHander != null) {
            OKHander();
        }
    }

    public void On_Cancel() {
        if (CancelHander != null) {
            CancelHander();
            // Revenge runs after the cancel callback, and only on this path.
            OnRevenge();
            gameObject.SetActive(false);
        }
    }


    public void On_Close() {
        if (CancelHander != null) {
            CancelHander();
            gameObject.SetActive(false);
        }
    }

    public void Show(System.Action okHander, System.Action Revenge, System.Action cancelHander, TipMessage Tip) {
        gameObject.SetActive(true);
        OKHander = okHander;
        CancelHander = cancelHander;
        OnRevenge = Revenge;
        // Tip must be non-null; the Title label is not touched here.
        lblCastleState.text = Tip.lblCastleState;
        lblFightingCapacity.text = Tip.lblFightingCapacity;
        lblOccupationPerson.text = Tip.lblOccupationPerson;
    }
}

public class TipMessage {
    public string lblCastleState;
    public string lblFightingCapacity;
    public string lblOccupationPerson;

    public TipMessage(){}

    public TipMessage(string CastleState,string FightingCapacity,string OccupationPerson)
    {
        lblCastleState = CastleState;
        lblFightingCapacity = FightingCapacity;
        lblOccupationPerson = OccupationPerson;
    }
}
