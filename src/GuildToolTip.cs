/*
 * Sets the expel and appoint labels to localized text once, when the component starts.
 */
using UnityEngine;

public class GuildToolTip : MonoBehaviour {
	public UILabel lbl_expel;
	public UILabel lbl_appoint;

	void Start () {
		lbl_expel.text = InGameMessageTable.GetPropertyFromLanguage("Guild_Expel");
		lbl_appoint.text = InGameMessageTable.GetPropertyFromLanguage("Guild_Appoint");
	}
	
	void Update () {
	}
}
