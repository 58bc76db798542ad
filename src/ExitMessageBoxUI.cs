/*
 * Shows one modal message box, reached through the static Instance, with one button, two buttons
 * or buttons fully wired by the caller. Each PushMessageBox overload hides the connection UI and
 * gives up while a tutorial is visible. It then lays out the buttons, sets the texts and points
 * each UIButtonMessage at a target object and method name before activating the box. The default
 * cancel wiring routes back to OnCloseButtonClick, which only deactivates the box.
 */
using UnityEngine;

public class ExitMessageBoxUI : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it stays null until this object has awoken.
	/// </summary>
	public static ExitMessageBoxUI Instance;

    public UILabel  _message;

    public UIButton _okButton;

    public UIButton _cancelButton;

    /// <summary>
    /// Clicking OK sends functionName to target through this component, and every overload rewires
    /// it, so the latest call decides what OK does.
    /// </summary>
    public UIButtonMessage _okButtonMessage;

    public UILabel _okButtonLabel;

    //cancel button
    public UIButtonMessage _cancelButtonMessage;

    public UILabel _cancelButtonLabel;

    private void Awake() 
	{
		Instance = this;

        // Instance is registered before the object is deactivated, so callers can reach the box
        // even though it starts hidden.
        this.gameObject.SetActive(false);
	}

    /// <summary>
    /// One-button form: OK is centred at x 0 and calls fuctionName on target, while cancel is wired
    /// to close the box but left hidden.
    /// </summary>
    public void PushMessageBox(string msg, GameObject target, string fuctionName)
    {
        // While a box is already showing, the new message is dropped rather than queued, and the
        // open box keeps its text and handlers.
        if (this.gameObject.activeInHierarchy)
        {
            return;
        }

        // The connection UI is hidden even when the tutorial check below then returns without
        // showing anything.
        if (ConnectUI.Instance != null)
        {
            ConnectUI.Instance.Hide();
        }

        if (TutorialUI.Instance != null && TutorialUI.Instance.gameObject.activeInHierarchy)
        {
            return;
        }

        // Only x and y are set; the button's current z is kept.
        _okButton.transform.localPosition = new Vector3(0, -132, _okButton.gameObject.transform.localPosition.z);

        this._message.text = msg;

        this._okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");

        this._okButtonMessage.target = target;

        this._okButtonMessage.functionName = fuctionName;

        this._cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");

        this._cancelButtonMessage.target = this.gameObject;

        this._cancelButtonMessage.functionName = "OnCloseButtonClick";

        NGUITools.SetActive(this.gameObject, true);

        NGUITools.SetActive(_okButton.gameObject, true);

        NGUITools.SetActive(_cancelButton.gameObject, false);
    }

    /// <summary>
    /// Two-button form: a null okButtonLabel falls back to the localized "Ok" text, and cancel only
    /// closes the box.
    /// </summary>
    public void PushMessageBox(string msg, GameObject target, string fuctionName, string okButtonLabel)
    {
        if (this.gameObject.activeInHierarchy)
        {
            return;
        }

        if (ConnectUI.Instance != null)
        {
            ConnectUI.Instance.Hide();
        }

        if (TutorialUI.Instance != null && TutorialUI.Instance.gameObject.activeInHierarchy)
        {
            return;
        }

        // The OK and cancel buttons sit side by side at x 144 and x -144.
        _okButton.transform.localPosition = new Vector3(144, -132, _okButton.gameObject.transform.localPosition.z);

        _cancelButton.transform.localPosition = new Vector3(-144, -132, _okButton.gameObject.transform.localPosition.z);

        this._message.text = msg;

        if (okButtonLabel == null)
        {
            this._okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        }
        else
        {
            this._okButtonLabel.text = okButtonLabel;
        }
        
        this._cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");

        this._cancelButtonMessage.target = this.gameObject;

        this._cancelButtonMessage.functionName = "OnCloseButtonClick";


        this._okButtonMessage.target = target;

        this._okButtonMessage.functionName = fuctionName;



        NGUITools.SetActive(this.gameObject, true);

        NGUITools.SetActive(_okButton.gameObject, true);

        NGUITools.SetActive(_cancelButton.gameObject, true);
    }

    /// <summary>
    /// Fully caller-wired form that, unlike the other two, does not check whether the box is
    /// already showing, so a call replaces the text and handlers of an open box. Null labels fall
    /// back to the localized texts.
    /// </summary>
    public void PushMessageBox(string msg, GameObject target, string fuctionName, string okButtonLabel, GameObject cancelTarget, string cancelFunctionName, string cancelButtonLabel)
    {
        if (TutorialUI.Instance != null && TutorialUI.Instance.gameObject.activeInHierarchy)
        {
            return;
        }
        if (ConnectUI.Instance != null)
        {
            ConnectUI.Instance.Hide();
        }

        _okButton.transform.localPosition = new Vector3(114, -132, _okButton.gameObject.transform.localPosition.z);

        _cancelButton.transform.localPosition = new Vector3(-144, -132, _okButton.gameObject.transform.localPosition.z);

        this._message.text = msg;

        if (okButtonLabel == null)
        {
            this._okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        }
        else
        {
            this._okButtonLabel.text = okButtonLabel;
        }

        if (cancelButtonLabel == null)
        {
            this._cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
        }
        else
        {
            this._cancelButtonLabel.text = cancelButtonLabel;
        }

        this._okButtonMessage.target = target;

        this._okButtonMessage.functionName = fuctionName;


        // Cancel goes to the caller instead of OnCloseButtonClick, so the box stays open unless
        // cancelTarget's handler hides it.
        this._cancelButtonMessage.target = cancelTarget;

        this._cancelButtonMessage.functionName = cancelFunctionName;

        NGUITools.SetActive(this.gameObject, true);

        NGUITools.SetActive(_okButton.gameObject, true);

        NGUITools.SetActive(_cancelButton.gameObject, true);

    }

    /// <summary>
    /// Deactivates the box through NGUITools, the same way the overloads activate it.
    /// </summary>
    public void OnCloseButtonClick()
    {
        NGUITools.SetActive(this.gameObject, false);
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

}
