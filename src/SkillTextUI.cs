/*
 * Writes a given skill name into one label.
 */
using UnityEngine;

public class SkillTextUI : MonoBehaviour
{
	public UILabel		_label_SkillName;

	public void SetSkillName(string str)
	{
		_label_SkillName.text = str;
	}
}
