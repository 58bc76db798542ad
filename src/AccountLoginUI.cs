/*
 * Drives an email-and-password login panel. Start fills the labels and input placeholders from
 * InGameMessageTable. The login button validates the inputs, then runs a coroutine that POSTs them
 * to the login URL. The forgot-password button posts only the email to a separate URL. Validation
 * runs in a fixed order (email, then empty password, then password characters), and the first
 * failure pushes a message box and stops. Both coroutines read the current InputAccount and
 * InputPassword values, and the server replies are JSON whose integer "result" field picks the
 * outcome.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using LitJson;

public class AccountLoginUI : MonoBehaviour
{
    public UILabel StaticLabelAccount;
    public UILabel StataicLabelPassword;
    public UILabel StaticLabelLogin;
    public UILabel StaticLabelReturn;
    public UILabel StaticLabelFindPassword;

    public UIInput InputAccount;
    public UIInput InputPassword;
    /// <summary>
    /// Panel that OnBtnReturnClick shows again just before this one hides.
    /// </summary>
    public GameObject LoginMainObj;
    public int PwdMaxLength = 6;
    // Use this for initialization
    void Start()
    {
        // Localized text is set once here, so these labels keep the language that was active when
        // this component first started.
        StaticLabelAccount.text = InGameMessageTable.GetPropertyFromLanguage("JP_LoginAccountName");
        StataicLabelPassword.text = InGameMessageTable.GetPropertyFromLanguage("JP_LoginPassword");
        StaticLabelLogin.text = InGameMessageTable.GetPropertyFromLanguage("JP_LoginConfirm");
        StaticLabelReturn.text = InGameMessageTable.GetPropertyFromLanguage("JP_LoginReturn");
        InputAccount.defaultText = InGameMessageTable.GetPropertyFromLanguage("JP_LoginInputarea");
        InputPassword.defaultText = InGameMessageTable.GetPropertyFromLanguage("JP_LoginInputarea");
        StaticLabelFindPassword.text = InGameMessageTable.GetPropertyFromLanguage("ChangePassWorld");
    }

    public  void Show()
    {
        gameObject.SetActive(true);
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnBtnAccountLoginClick()
    { 
        // JudgeEmail returns false with no message for an empty account, so in that case this
        // message is the only one. A badly formatted account has already pushed a message inside
        // JudgeEmail.
        if(!JudgeEmail())
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_AccountNameError"));
            return;
        }
        // Checked before JudgePassword so that an empty password gets its own message instead of
        // the character-rule message.
        if (string.IsNullOrEmpty(InputPassword.value))
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_PasswordError2"));
            return;
        }
        if(!JudgePassword())
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_PasswordError1"));
            return;
        }
        // Runs as a coroutine because it has to wait on the network request.
        StartCoroutine(AccountLogin());
    }
    public void OnBtnReturnClick()
    {
        // Reactivates the main login panel before this panel deactivates itself.
        LoginMainObj.SetActive(true);
        Hide();
    }
    bool JudgePassword()
    {
        if (string.IsNullOrEmpty(InputPassword.value))
            return false;
        // Accepts only ASCII letters and digits. For example, "abc123" passes and "abc_1" fails at
        // the underscore. Length is not checked here.
        for(int i=0;i<InputPassword.value.Length;i++)
        {
            if (!((InputPassword.value[i] >= 'a' && InputPassword.value[i] <= 'z') || (InputPassword.value[i] >= 'A' && InputPassword.value[i] <= 'Z') || (InputPassword.value[i] >= '0' && InputPassword.value[i] <= '9')))
                return false;
        }
        return true;
    }
    /// <summary>
    /// Calls JudgeEmail and discards its result, so only the message-box side effect for a badly
    /// formatted account remains.
    /// </summary>
    public void JudgeEmailVoid()
    {
        JudgeEmail();
    }
    public bool JudgeEmail()
    {
        if (string.IsNullOrEmpty(InputAccount.value) )
            return false;
        // A format error shows a message box here, while an empty value returns false with no
        // message.
        if(!IsEmailFormat(InputAccount.value))
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_AccountNameError"));
            return false;
        }
        return true;
    }
    public bool IsEmailFormat(string email)
    {
        string pattern = @"^([a-zA-Z0-9_\.\-])+\@(([a-zA-Z0-9\-])+\.)+([a-zA-Z0-9]{2,5})+$";
        Regex reg = new Regex(pattern);
        return reg.IsMatch(email);
    }

    IEnumerator AccountLogin()
    {
        // The connecting indicator is shown only while the request is in flight and is hidden
        // before any reply is handled.
        ConnectUI.Instance.ShowConectUI(true);
        WWWForm form = new WWWForm();
        form.AddField("email", InputAccount.value);
        form.AddField("password", InputPassword.value);
        WWW www = new WWW(ClientSocket.Instance.GetLoginURL(), form);
        yield return www;
        ConnectUI.Instance.ShowConectUI(false);

        // A transport error shows the generic server message, and the reply body is not parsed.
        if (www.error != null)
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("CanNotDownServerListTip"));
            NativeDebug.LogError(www.error);
        }
        else if (www.isDone)
        {
            JsonData data = JsonMapper.ToObject(www.text);
            // 0 means success and 1 a wrong password. Any other value shows no message, though the
            // reply text is still logged below.
            int result = (int)data["result"];
            if(result == 0)
            {
                string account = (string)data["account"];
                // Passes the account string from the reply on to ClientSocket.Instance.
                ClientSocket.Instance.InputKaKaoKey(account);
            }
            else if(result == 1)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_LoginPasswordError"));
            }
            NativeDebug.LogError(www.text);
        }
    }

    public void OnClickChanPassworld()
    {
        // Only an account that passes JudgeEmail starts the request.
        if (JudgeEmail())
        {
            StartCoroutine("ChangePassword");
        }    
    }

    IEnumerator ChangePassword()
    {
        // Waits one frame before building the request; unlike the login coroutine, no connecting
        // indicator is shown.
        yield return 0;
        WWWForm form = new WWWForm();
        form.AddField("email", InputAccount.value);
        WWW www = new WWW(ClientSocket.Instance.GetChangePasswordURL(), form);
        yield return www;

        if (www.error != null)
        {
            NativeDebug.LogError(www.error);
        }
        else if (www.isDone)
        {
            JsonData data = JsonMapper.ToObject(www.text);
            int result = (int)data["result"];
            // 0 means the password mail was sent and 1 that the account is not bound. Any other
            // value is only logged.
            if (result == 0)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_PasswordSend"));
            }
            else if (result == 1)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JP_AccountNotBound"));
            }
            else
            {
                NativeDebug.LogError("change the password result : " + result);
            }
            NativeDebug.LogError(www.text);
        }
    }
}
