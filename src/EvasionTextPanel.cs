/*
 * Sets its label once at startup to the localized kState_Missup message wrapped in [i] markup
 * tags.
 */
using UnityEngine;

public class EvasionTextPanel : MonoBehaviour
{
	public UILabel lbl_evasion;

	private void Start ()
	{
		this.lbl_evasion.text = string.Format("[i]{0}[/i]", InGameMessageTable.GetPropertyFromLanguage("kState_Missup"));
	}

	private void Update ()
	{

	}
}
