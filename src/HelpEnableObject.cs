/*
 * Opens help for this object. The Japanese client shows a message box whose GO button calls
 * OnGoButtonClicked here to open the help URL; other clients open HelpUI at _helpTableID when the
 * global note enables help and the id is positive.
 */
using UnityEngine;

public class HelpEnableObject : MonoBehaviour {

    public int _helpTableID = 0;

    public void PlayView()
    {
        if (ClientSocket.Instance.IsJapen)
        {
            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("JP_HelpUI"), InGameMessageTable.GetPropertyFromLanguage("JP_HelpURL")),
                this.gameObject, "OnGoButtonClicked", "GO");
        }
        else
        {
            if (GlobalTable.GetNote("IsOpenHelp") != 0)
                if (0 < _helpTableID && null != HelpUI.Instance)
                    HelpUI.Instance.Setup(_helpTableID);
        }
    }

    public void OnGoButtonClicked()
    {
        Application.OpenURL(InGameMessageTable.GetPropertyFromLanguage("JP_HelpURL"));
    }
}
