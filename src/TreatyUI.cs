/*
 * Shows the login agreement dialog. Start sets its localized texts and then hides it. The accept
 * and cancel buttons pass the player's choice to JapanLoginUI, and do nothing while no
 * JapanLoginUI exists.
 */
using UnityEngine;

public class TreatyUI : MonoBehaviour {
	
	public UILabel LabelTreaty;
	public UILabel LabelTreatyTitle;
	public UILabel LabelAcceptBtn;
	public UILabel LabelCancelBtn;
	
	// Use this for initialization
	void Start () {
	
		LabelTreaty.text = InGameSystemMessage.GetPropertyFromLanguage("LoginProtocol_Text");
		LabelTreatyTitle.text = InGameSystemMessage.GetPropertyFromLanguage("LoginProtocol");
		LabelAcceptBtn.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
		LabelCancelBtn.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
		gameObject.SetActive(false);
	}
	
	public void OnAcceptBtnClick()
	{
		if (JapanLoginUI.Instance != null)
		{
			// The loading progress panel is shown before AcceptTreaty runs.
			LoginLoadingUI.Instance._progressPanel.SetActive(true);
			JapanLoginUI.Instance.AcceptTreaty();
		}
	}
	
	public void OnCancelBtnClick()
	{
		if (JapanLoginUI.Instance != null)
		{
			JapanLoginUI.Instance.RefuseTreaty();
		}	
	}
}
