/*
 * Sets its label once at startup to the localized "Critical" text wrapped in [i] markup tags.
 */
using UnityEngine;

public class CriticalTextPanel : MonoBehaviour
{
	public UILabel lbl_critical;

	private void Start ()
	{
		this.lbl_critical.text = string.Format("[i]{0}[/i]", InGameMessageTable.GetPropertyFromLanguage("Critical"));
	}

	private void Update ()
	{

	}
}
