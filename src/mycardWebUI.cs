/*
 * Shows an account and a password on a web panel, with localized captions set in Start. Two
 * buttons copy the shown account or password text through PlatformContext.CopyText.
 */
using UnityEngine;

public class mycardWebUI: MonoBehaviour
{
    public UILabel web_Title; 
    public UILabel web_Tip;
    public UILabel web_Account; 
    public UILabel web_Password;    
    public UILabel web_Timer_Title; 
    public UILabel web_Timer;
    public UILabel web_Account_staticLbl;
    public UILabel web_Password_staticLbl;
    public UILabel web_Account_Copy_staticLbl;
    public UILabel web_Password_Copy_staticLbl;


	private void Start ()
    {
        web_Title.text = InGameMessageTable.GetPropertyFromLanguage("TaiWan_WebIcon");
        web_Tip.text = InGameMessageTable.GetPropertyFromLanguage("TaiWan_WebTips");
        web_Timer_Title.text = InGameMessageTable.GetPropertyFromLanguage("TaiWan_WebTimeCoolWord");

        web_Account_staticLbl.text = InGameMessageTable.GetPropertyFromLanguage("TaiWan_WebAccount");
        web_Password_staticLbl.text = InGameMessageTable.GetPropertyFromLanguage("TaiWan_WebPassWord");

        // Both copy buttons share one caption.
        web_Account_Copy_staticLbl.text = InGameMessageTable.GetPropertyFromLanguage("TaiWan_WebCopy");
        web_Password_Copy_staticLbl.text = InGameMessageTable.GetPropertyFromLanguage("TaiWan_WebCopy");
	
	}

  public void OnClickCopyAccount()
    {
         // Copies whatever the label shows at click time, so the label must be filled before the
         // button is used.
         PlatformContext.Instance.CopyText(web_Account.text);
    }

  public void OnClickCopyPassword()
    {
         PlatformContext.Instance.CopyText(web_Password.text);
    }
	
	private void Update () 
    {

    }
}
