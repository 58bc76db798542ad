/*
 * Runs the in-game settings window. Each time it is shown, it reads saved PlayerPrefs values and
 * login data into groups of NGUI toggles, and each toggle callback applies the change to the
 * engine or SoundManager and then saves it. Changes that need a confirmation or the server go
 * through a set of message-box panels in _msgBoxObjType, and MsgBoxClose hides all of them before
 * any one opens. A graphics choice waits in _playerQuealiyTemp until it is confirmed, while
 * coupon, push and country changes send packets whose replies reach handlers registered in Start.
 * The country and language pickers share one lazily built pool of region slots and rebind the same
 * confirm button, and a row of numbered option buttons opens web pages, law texts, account binding
 * and a timed credentials panel.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;


public class GameOptionsUI : UIWindow
{
    /// <summary>
    /// Singleton set in Awake; other code reads the joystick flag and calls the window through this
    /// reference.
    /// </summary>
    public static GameOptionsUI Instance;
    //const
    private const int  TAB_GAME_OPTION = 0;
    private const int  TAB_GAME_INFO = 1;//顯示資訊

    private const string PP_ACCOUNT_TYPE = "_AccountType";//帳號類型
    private const string PP_COUNTRY_TYPE = "_CountryType";//國家區域
    private const string PP_LANGUAGE_TYPE = "_LanguageType";//語系
    /// <summary>
    /// The three levels double as indices into _toggleOptionGraphic and as the level passed to
    /// QualitySettings.SetQualityLevel. A saved value of 2, for example, both selects
    /// _toggleOptionGraphic[2] and applies quality level 2.
    /// </summary>
    private const int SET_LOW = 0;
    private const int SET_MEDIUM = 1;
    private const int SET_HIGH = 2;

    /// <summary>
    /// The toggle groups that hold on/off settings keep Off at index 0 and On at index 1, so these
    /// values also serve as toggle indices.
    /// </summary>
    private const int SET_OFF = 0;
    private const int SET_ON = 1;

    /// <summary>
    /// Indices into _msgBoxObjType. MSGBOX_MAIN is the shared backdrop that every box turns on
    /// alongside its own panel, so the array needs at least eight entries.
    /// </summary>
    private const int MSGBOX_MAIN = 0;
    private const int MSGBOX_VERSION = 1;
    private const int MSGBOX_COMMON = 2;
    private const int MSGBOX_COUPON = 3;//Coupon
    private const int MSGBOX_ACCOUNT = 4;
    private const int MSGBOX_COUNTRY = 5;
    private const int MSGBOX_LICENSE = 6;
    private const int MSGBOX_GRAPHIC = 7;//切換繪圖質量提示
    private const int ACCOUNT_GUEST = 0;
    private const int ACCOUNT_FACEBOOK = 1;
    private const int ACCOUNT_GOOGLE = 2;
    private const int ACCOUNT_GAMECENTER = 2;
    public enum AccountType
    {
        kNone,
        kGuest,
        kFacebook,
        kGoogle,
        kGameCenter,
    }
    //
    public GameObject[]         _windowMainOptions;
    /// <summary>
    /// Set to -1 in Awake and compared with -1 in Show; -1 means no sub-view has been chosen.
    /// </summary>
    public int                  _mainOptionState;//-1不存在

    private string _userID;

    //Option
    public UIToggle[]           _toggleOptionGraphic;
    public UIToggle[]           _toggleOptionFrame;
    public UIToggle[]           _toggleOptionBgm;
    public UIToggle[]           _toggleOptionSound;
    public UIToggle[]           _toggleOptionScreen;
    public UIToggle[]           _toggleOptionAlertPush;
    public UIToggle[]           _toggleOptionAlertPushGameServer;
    public UIToggle[]           _toggleOptionAlertEndBattle;
    public UIToggle[]           _toggleOptionJoyStick;
    /// <summary>
    /// Holds the last applied frame rate (15, 25 or 60), or -1 before anything is loaded. The
    /// change handlers compare against it so that the same rate is not written twice.
    /// </summary>
    private int                 _playerTargetFps = -1;
    private int                 _playerQuality = -1;
    /// <summary>
    /// The quality level the player picked but has not yet confirmed in the graphics box. -1 means
    /// nothing is pending, and both confirm paths reset it to -1.
    /// </summary>
    private int                 _playerQuealiyTemp = -1;
    private int                 _playerBGM = -1;
    private int                 _playerSound = -1;
    /// <summary>
    /// Stores one of Unity's Screen.sleepTimeout constants: -1 keeps the screen awake and -2
    /// follows the system setting. Other stored values are shown as On.
    /// </summary>
    private int                 _playerScreenSleep;
    private int                 _playerAlertPush = -1;
    /// <summary>
    /// Stays below 0 until the first OnAlertPushGameServer call seeds it from the login result.
    /// After that, later shows keep the in-memory value.
    /// </summary>
    private int                 _playerAlertPushGameServer = -1;
    private int                 _playerAlertEndBattle = -1;

    public UIButton _btnCountrySet;

    //Country
    private int _playerCountry = -1;
    private int _playerLanguage = -1;

    //MsgBox
    public GameObject[]         _msgBoxObjType;
    //ver
    public UILabel              _lblMsgVerTitle;
    public UILabel              _lblMsgVerMain;
    public UILabel              _txtMsgVerMoveMarket;
    public UILabel              _txtMsgVerCloseOld;
    //common
    public UILabel              _lblMsgComMain;
    public UILabel              _lblMsgComClose;
    public UILabel              _lblMsgComTitle;
    //Coupon
    public UILabel              _lblMsgCouponTitle;
    public UILabel              _txtMsgCouponCodeExplain;
    public UIInput              _inputMsgCouponCode;
    public UILabel              _txtMsgCouponCode;
    public UILabel              _txtMsgCouponOK;
    public UILabel              _txtMsgCouponClose;
    //Account
    public UILabel              _lblMsgAccountMain;
    public UIButton             _btnMsgAccountOK;
    public UILabel              _txtMsgAccountOK;
    public UILabel              _txtMsgAccountClose;
    //Country
    public UILabel              _txtMsgCountryTitle;
    public UILabel              _txtMsgCountryButton;
    public UITable              _tableMsgCountryRoot;
    public GameObject           _prefabMsgCountrySlot;
    public UIDraggableCamera    _cameraMsgCountry;

    public UIButton homePageBut;
    //工具字串
    //main
    public UILabel              _txtMainTitle;
    //ver
    public UILabel              _txtGraphic;
    public UILabel              _txtFrame;
    public UILabel              _txtBgm;
    public UILabel              _txtEffectSound;
    public UILabel              _txtScreenOff;
    public UILabel              _txtAlertPush;
    public UILabel              _txtAlertEndBattle;
    public UILabel              _txtCoupon;
    public UILabel              _txtBtnUnsubscribe;
    public UILabel              _txtBtnLogout;
    public UILabel              _txtLicense;

    public UILabel              _txtScenarioTutorialButton;

    public UILabel              _txtBtnGraphicHigh;
    public UILabel              _txtBtnGraphicMedium;
    public UILabel              _txtBtnGraphicLow;
    public UILabel              _txtBtnFrameHigh;
    public UILabel              _txtBtnFrameMedium;
    public UILabel              _txtBtnFrameLow;
    public UILabel              _txtBtnBgmOn;
    public UILabel              _txtBtnBgmOff;
    public UILabel              _txtBtnSoundEffectOn;
    public UILabel              _txtBtnSoundEffectOff;
    public UILabel              _txtBtnScreenOn;
    public UILabel              _txtBtnScreenOff;
    public UILabel              _txtBtnPushOn;
    public UILabel              _txtBtnPushOff;
    public UILabel              _txtBtnVibrateOn;
    public UILabel              _txtBtnVibrateOff;
    public UILabel              _textIsUseJoystickOn;
    public UILabel              _textIsUseJoystickOff;
    public UILabel              _textIsUseJoystickOption;
    //popup button Text
    public UILabel              _txtGraphicPopupMain;
    public UILabel              _txtGraphicPopupOK;
    public UILabel              _txtGraphicPopupClose;

    public UILabel              _txtBtnPushGameServer;//PUSH訊息接收總開關
    public UILabel              _txtBtnPushGameServerOn;
    public UILabel              _txtBtnPushGameServerOff;

    public UILabel              _txtPhone;
    //

    public string _urlGoogleLicense;

    //
    public string _urlOfficialCafe;

    public string _urlOfficialGuide;

    /// <summary>
    /// Loaded from the "IsJoystick" pref in Awake, where a missing key counts as on, and written
    /// back by OnJoystickStateChange.
    /// </summary>
    private bool _isJoystick = true;

    public bool IsJoystick { get { return _isJoystick; } }

    public UIButton             _btnCoupon;

    //
    //Credit
    public GameObject           _creditObj;
    public TweenPosition        _creditTween;

    public UITable optionTable;
    public GameObject optionPanel;
    public GameObject settingObj;

    /// <summary>
    /// Localization writes 15 labels in order, so this array needs at least 15 entries.
    /// </summary>
    public UILabel[] Lbl_options;

    /// <summary>
    /// Buttons are shown or hidden by index in Localization, up to index 14, so this array needs at
    /// least 15 entries.
    /// </summary>
    public UISprite[] Sprite_options;

    public IDBindingUI UIBinding;

    public lawType curLawTYPE;

	public mycardWebUI accountPanel;//my卡account

    /// <summary>
    /// Seconds left on the credentials countdown. It is 0 before any credentials arrive and -1 once
    /// TimeTick runs out; OnClickOption13 reopens the panel only while it is above 0.
    /// </summary>
    private int mycardWebTime;
    #region Init
    /// <summary>
    /// The first instance becomes Instance. A later one calls Destroy on its own GameObject, but
    /// Destroy is deferred until the end of the frame, so the rest of Awake still runs on it.
    /// </summary>
    private void Awake()
    {
        //
        if (Instance == null) {
            Instance = this;
        } else {
            Destroy(gameObject);
        }
        //
        _mainOptionState = -1;
        accountPanel.gameObject.SetActive(false);
        // The window starts hidden; Show turns it back on.
        Hide();

        // GetInt returns the default 1 when the key is absent, so a fresh install uses the
        // joystick.
        _isJoystick = PlayerPrefs.GetInt("IsJoystick", 1) == 1;
    }

    /// <summary>
    /// Fills the labels, then registers one handler per reply packet type; replies to requests sent
    /// from this window arrive in those handlers.
    /// </summary>
    private void Start() {
        Localization();

        CheckShowCoupon();

        // Starting at 0 makes the first OnClickOption13 request credentials from the platform
        // rather than reopen an empty panel.
        mycardWebTime = 0;
        PacketManager.Instance.AddPacket(PacketType.Change_Push, this.Recv_S2C_Change_Push);//Change_Push
        PacketManager.Instance.AddPacket(PacketType.Coupon, this.Recv_S2C_Coupon);//Coupon
        //協助碼的封包 
        PacketManager.Instance.AddPacket(PacketType.Activity_PackageCode, this.Recv_S2c_ActivityPackageCode);//Activity_PackageCode
        PacketManager.Instance.AddPacket(PacketType.register_invite_request, Recv_S2c_Invite_Request);
        // Asks the NGUI table to lay out the option rows again once the visibility changes made in
        // Localization have taken effect.
        optionTable.repositionNow = true;
    }

    /// <summary>
    /// Handles the reply to an invite code sent from OnClickCouponOK. Results 0 to 3 each show a
    /// localized message, and any other value is shown as the raw error code.
    /// </summary>
    private void Recv_S2c_Invite_Request(CPacket packet)
    {
        S2C_Exchange recvData = packet.GetBsonPacket<S2C_Exchange>();
        if (recvData != null)
        {
            switch (recvData.result)
            {
                case 0:
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Invitation_Tips7"));
                    break;
                case 1:
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Invitation_Error4"));
                    break;
                case 2:
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Invitation_Error5"));
                    break;
                case 3:
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("Invitation_Error3"));
                    break;
                default:
                    MessageBoxUI.Instance.PushMessageBox(string.Format("Error Code : [{0}]", recvData.result));
                    break;
            }
        }
    }

    /// <summary>
    /// Fills every static label from InGameMessageTable, then shows or hides the option buttons
    /// according to the region flags on ClientSocket and rows of the global table.
    /// </summary>
    private void Localization()
    {
        //
        _txtMainTitle.text          = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionTitle");
        _txtGraphic.text            = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionGraphic");
        _txtFrame.text              = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionFrame");
        _txtBgm.text                = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionBgm");
        _txtEffectSound.text        = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionEffectSound");
        _txtScreenOff.text          = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionScreenOff");
        _txtAlertPush.text          = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionAlertPush");
        _txtAlertEndBattle.text     = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionAlertEndBattle");
        _txtCoupon.text             = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionCoupon");
        _txtLicense.text            = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgGoogleLicense");

        _txtScenarioTutorialButton.text = InGameMessageTable.GetPropertyFromLanguage("_txtScenarioTutorialButton");
        //MsgBox
        _txtMsgAccountOK.text        = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgAccountOK");
        _txtMsgAccountClose.text     = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgAccountClose");
        //
        _txtBtnGraphicHigh.text     = InGameMessageTable.GetPropertyFromLanguage("_txtOptionHigh");
        _txtBtnGraphicMedium.text   = InGameMessageTable.GetPropertyFromLanguage("_txtOptionMedium");
        _txtBtnGraphicLow.text      = InGameMessageTable.GetPropertyFromLanguage("_txtOptionLow");
        //
        _txtBtnFrameHigh.text       = InGameMessageTable.GetPropertyFromLanguage("_txtOptionHigh");
        _txtBtnFrameMedium.text     = InGameMessageTable.GetPropertyFromLanguage("_txtOptionMedium");
        _txtBtnFrameLow.text        = InGameMessageTable.GetPropertyFromLanguage("_txtOptionLow");
        //
        _txtBtnBgmOn.text           = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOn");
        _txtBtnBgmOff.text          = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOff");
        //
        _txtBtnSoundEffectOn.text   = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOn");
        _txtBtnSoundEffectOff.text  = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOff");
        //
        _txtBtnScreenOn.text        = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOn");
        _txtBtnScreenOff.text       = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOff");
        //
        _txtBtnPushOn.text          = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOn");
        _txtBtnPushOff.text         = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOff");
        //
        _txtBtnVibrateOn.text       = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOn");
        _txtBtnVibrateOff.text      = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOff");
        //is use joystick
        _textIsUseJoystickOn.text = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOn");
        _textIsUseJoystickOff.text = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOff");
        _textIsUseJoystickOption.text = InGameMessageTable.GetPropertyFromLanguage("TextIsUseJoystick");
        //
        string strTemp = string.Empty;
        // The popup and push labels may be unassigned, so each is written only when the field is
        // set and the looked-up text is not empty, which keeps the label's existing text
        // otherwise.
        strTemp = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgQualityMain");
        if (_txtGraphicPopupMain != null && false == string.IsNullOrEmpty(strTemp)) {
            _txtGraphicPopupMain.text = strTemp;
        }

        strTemp = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgAccountOK");
        if (_txtGraphicPopupOK != null && false == string.IsNullOrEmpty(strTemp)) {
            _txtGraphicPopupOK.text = strTemp;
        }

        strTemp = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgAccountClose");
        if (_txtGraphicPopupClose != null && false == string.IsNullOrEmpty(strTemp)) {
            _txtGraphicPopupClose.text = strTemp;
        }

        strTemp = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionAlertPushGameServer");
        if (_txtBtnPushGameServer != null && false == string.IsNullOrEmpty(strTemp)) {
            _txtBtnPushGameServer.text = strTemp;
        }

        strTemp = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOn");
        if (_txtBtnPushGameServerOn != null && false == string.IsNullOrEmpty(strTemp)) {
            _txtBtnPushGameServerOn.text = strTemp;
        }

        strTemp = InGameMessageTable.GetPropertyFromLanguage("_txtOptionOff");
        if (_txtBtnPushGameServerOff != null && false == string.IsNullOrEmpty(strTemp)) {
            _txtBtnPushGameServerOff.text = strTemp;
        }

        strTemp = InGameMessageTable.GetPropertyFromLanguage("TelephoneBound");
        if(_txtPhone!=null && string.IsNullOrEmpty(strTemp)==false)
        {
            _txtPhone.text=strTemp;
        }
        //
        string[] optionKeys=new string[15] 
        { 
            "SystemType_1",
            "SystemType_2",
            "SystemType_3",
            "SystemType_4",
            "SystemType_5",
            "SystemType_6",
            "SystemType_7",
            "SystemType_8",
            "SystemType_9",
            "SystemType_10", 
            string.Empty,
            string.Empty ,
            string.Empty,
            "TaiWan_WebIcon",
            "TaiWan_AccountTransfer"
        };
        // Key index i fills Lbl_options[i]. The ten SystemType keys cover indices 0 to 9, and the
        // last two keys cover 13 and 14.
        for(int i=0;i<optionKeys.Length;i++)
        {
            Lbl_options[i].text=InGameMessageTable.GetPropertyFromLanguage(optionKeys[i]);
        }
        //是不是日本包
        if(ClientSocket.Instance.IsJapen==false)
        {
            // When the Japan flag is off, every button from index 6 up is hidden, except index 10,
            // which is turned back on when IsSEA is true.
            for(int i=6;i<Sprite_options.Length;i++)
            {
                Sprite_options[i].gameObject.SetActive(false);
                //海外 幫助LINE顯示
                if(i == 10)
                {
                    if(ClientSocket.Instance.IsSEA == false)
                    {
                        Sprite_options[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        Sprite_options[i].gameObject.SetActive(true);
                    }
                }
            }
        }
        //是否上架apple
        Sprite_options[4].gameObject.SetActive(ClientSocket.Instance.IsChangeLoginState
                                             || Table<GlobalTableData>.GetProperty("IsDisplayAccount").Note==1);
        // Buttons 13 and 14 share the IsDisplayAccount switch; button 4 above also appears when
        // IsChangeLoginState is true.
        Sprite_options[13].gameObject.SetActive(Table<GlobalTableData>.GetProperty("IsDisplayAccount").Note == 1);
        Sprite_options[14].gameObject.SetActive(Table<GlobalTableData>.GetProperty("IsDisplayAccount").Note == 1);
        // bool.Parse accepts only "true" or "false" in any letter case and throws otherwise, so
        // the IsAppStore row's StringNote must hold one of these. The button shows when the value
        // is false.
        Sprite_options[5].gameObject.SetActive(!bool.Parse(Table<GlobalTableData>.GetProperty("IsAppStore").StringNote));//溫馨小提示
        //
        if(Table<GlobalTableData>.GetProperty("PayMentMechanism").Note == 0)
        {
            // Runs after the region loop, so a PayMentMechanism note of 0 hides button 10 even
            // when the SEA check turned it on.
            Sprite_options[10].gameObject.SetActive(false);
            Sprite_options[11].gameObject.SetActive(false);
        }
    }
#endregion

    /// <summary>
    /// Swaps this window for the friend list: it hides itself, brings the top bar back and switches
    /// its state before showing FriendUI.
    /// </summary>
    public void OnClickFriend() {
        Hide();
        TopInfoUI.Instance.Show(); 
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kFriendUI); 
        FriendUI.Instance.Show();
    }

    private void CheckShowCoupon() {
    }

    /// <summary>
    /// Switches the top bar to the options state and hides the lobby. It caches the user ID from
    /// the login result the first time one is available, then reloads every setting from storage.
    /// </summary>
    public override void Show()
    {
        TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kGameOption);

        TownLobbyUI.Instance.Hide();

        //
        if (string.IsNullOrEmpty(_userID)) {
            // _userID stays empty until login data exists, and OnRegion skips all region work
            // while it is empty.
            if (ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null) {
                _userID = ClientSocket.Instance._loginResult.userID;
            }
        }
        //
        gameObject.SetActive(true);
        //
       
        if (_mainOptionState == -1)
        {
        }
        // Runs after SetActive(true) because OnRegion builds the region slots only while this
        // GameObject is active.
        SetupOption();
    }
    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Shows the home-page button only when the platform channel ID equals 35 and hides it for
    /// every other channel.
    /// </summary>
    void IsOpenHomePageBut()
    {
        if (PlatformContext.Instance.ChannelId == 35)//是否是海外渠道
        {
            homePageBut.gameObject.SetActive(true);
        }
        else
        {
            homePageBut.gameObject.SetActive(false);
        }
    }

    public void OpenSeaHomepage()
    {
        // The URL is read from the language table, so each language can point to its own page.
        string value = InGameMessageTable.GetPropertyFromLanguage("SEA_FaceBookUrl");
        Application.OpenURL(value);
    }


    // --------------  ( public ) -----------------------
    public void OnClickGameOption() {
    }

    public void OnClickInfoOption() {
    }

    public void OnClickLicense() {
        MsgBoxForLicense();
    }
    
    public void OnLicenseSite()
    {
    }
    //
    private void SetupOption() {
        // Each loader reads its stored value and selects the matching toggle. The order only
        // matters in that OnRegion needs _userID, which Show has already set.
        OnQuality();
        OnTargetFps();
        OnBGM();
        OnSound();
        OnScreenSleep();
        OnAlertPush();
        OnAlertPushGameServer();
        OnAlertEndBattle();
        //
        OnRegion();
        //
        OnUseJoyStick();
    }
    /// <summary>
    /// Loads the info tab; both of its callees have empty bodies.
    /// </summary>
    private void SetupOptionInfo() {
        OnVersion();
        OnAccount();
    }
    // --------------  ( GameOption ) -----------------------
    private void OnQuality()
    {
        // A missing key gives -1, which falls to the medium branch. Any stored value other than 0
        // or 2, such as 5, is also shown and kept as medium (1).
        _playerQuality = PlayerPrefs.GetInt("Quality", -1);
        if (_playerQuality == SET_LOW)
        {
            _toggleOptionGraphic[0].value = true;
        }
        else if (_playerQuality == SET_HIGH) {
            _toggleOptionGraphic[2].value = true;
        } else {
            _toggleOptionGraphic[1].value = true;
            _playerQuality = SET_MEDIUM;
        }
    }
    /// <summary>
    /// NGUI toggle callbacks fire for the toggle losing selection as well as the one gaining it, so
    /// each handler acts only when its own toggle is now on and the level actually differs. The
    /// change is then held until the player confirms in the graphics box.
    /// </summary>
    public void OnQualityHigh()
    {
        if (_toggleOptionGraphic[2].value && _playerQuality != SET_HIGH)
        {
            _playerQuealiyTemp = SET_HIGH;
            MsgBoxForQualiy();
        }
    }
    public void OnQualityMedium()
    {
        if (_toggleOptionGraphic[1].value && _playerQuality != SET_MEDIUM)
        {
            _playerQuealiyTemp = SET_MEDIUM;
            MsgBoxForQualiy();
        }
    }
    public void OnQualityLow()
    {
        if (_toggleOptionGraphic[0].value && _playerQuality != SET_LOW)
        {
            _playerQuealiyTemp = SET_LOW;
            MsgBoxForQualiy();
        }
    }
    /// <summary>
    /// Opens the graphics confirmation box. Its buttons lead to OnQualityChange or
    /// OnQualityDontChange.
    /// </summary>
    public void MsgBoxForQualiy()
    {
        MsgBoxClose();
        _msgBoxObjType[MSGBOX_MAIN].SetActive(true);
        _msgBoxObjType[MSGBOX_GRAPHIC].SetActive(true);
    }
    /// <summary>
    /// Applies the pending level only when it differs from the current one and is one of 0, 1 or 2.
    /// It then saves the level and clears the pending value either way. For example, a pending
    /// value of 2 with a current value of 1 calls SetQualityLevel(2) and saves 2 to "Quality".
    /// </summary>
    public void OnQualityChange()
    {
        MsgBoxClose();
        if (_playerQuality != _playerQuealiyTemp)
        { 
            if (_playerQuealiyTemp == SET_HIGH 
                || _playerQuealiyTemp == SET_MEDIUM 
                || _playerQuealiyTemp == SET_LOW)
            {
                QualitySettings.SetQualityLevel(_playerQuealiyTemp);
                PlayerPrefs.SetInt("Quality", _playerQuealiyTemp);
                PlayerPrefs.Save();
                _playerQuality = _playerQuealiyTemp;
            }
        }
        _playerQuealiyTemp = -1;
    }
    /// <summary>
    /// Cancels the pending change by reselecting the toggle of the level still in use. The range
    /// and null checks guard the index, because _playerQuality is used directly as a toggle index.
    /// </summary>
    public void OnQualityDontChange()
    {
        MsgBoxClose();
        if (_playerQuality == SET_HIGH
            || _playerQuality == SET_MEDIUM
            || _playerQuality == SET_LOW)
        {
            if (_toggleOptionGraphic != null
                && _playerQuality < _toggleOptionGraphic.Length
                && _toggleOptionGraphic[_playerQuality] != null)
            {
                _toggleOptionGraphic[_playerQuality].value = true;
            }
        }
        _playerQuealiyTemp = -1;
    }
    /// <summary>
    /// Only selects the toggle for the stored rate: 15 selects index 0, 60 selects index 2, and
    /// anything else, including a missing key, selects the middle toggle.
    /// Application.targetFrameRate changes only in the handlers below.
    /// </summary>
    private void OnTargetFps()
    {
        _playerTargetFps = PlayerPrefs.GetInt("TargetFPS", -1);
        if (_playerTargetFps == 15)
        {
            _toggleOptionFrame[0].value = true;
        }
        else if (_playerTargetFps == 60) {
            _toggleOptionFrame[2].value = true;
        } else {
            _toggleOptionFrame[1].value = true;
        }
    }
    public void OnTargetFpsHigh()
    {
        if (_toggleOptionFrame[2].value && _playerTargetFps != 60)
        {
            // The chained assignment sets both the engine frame rate and the cached value to 60
            // before saving.
            Application.targetFrameRate = _playerTargetFps = 60;
            PlayerPrefs.SetInt("TargetFPS", 60);
            PlayerPrefs.Save();
        }
    }
    public void OnTargetFpsMedium()
    {
        if (_toggleOptionFrame[1].value && _playerTargetFps != 25)
        {
            // The middle toggle maps to 25 frames per second, the value the loader assumes for
            // anything that is neither 15 nor 60.
            Application.targetFrameRate = _playerTargetFps = 25;
            PlayerPrefs.SetInt("TargetFPS", 25);
            PlayerPrefs.Save();
        }
    }
    public void OnTargetFpsLow()
    {
        if (_toggleOptionFrame[0].value && _playerTargetFps != 15)
        {
            Application.targetFrameRate = _playerTargetFps = 15;
            PlayerPrefs.SetInt("TargetFPS", 15);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// A stored 0 selects Off (index 0); every other value, including a missing key, selects On.
    /// </summary>
    private void OnBGM() {
        _playerBGM = PlayerPrefs.GetInt("BGM", -1);
        if (_playerBGM == 0)
        {
            _toggleOptionBgm[0].value = true;
        }
        else {
            _toggleOptionBgm[1].value = true;
        }
    }
    /// <summary>
    /// Does nothing while SoundManager.Instance is null, and then the choice is not saved either.
    /// Otherwise it turns music on, caches 1 and saves it to "BGM".
    /// </summary>
    public void OnBGMTurnOn()
    {
        if (SoundManager.Instance != null
            && _toggleOptionBgm[1].value
            && _playerBGM != 1)
        {
            SoundManager.Instance.SetMusicOnOff(1);
            _playerBGM = 1;
            PlayerPrefs.SetInt("BGM", _playerBGM);
            PlayerPrefs.Save();
        }
    }
    public void OnBGMTurnOff()
    {
        if (SoundManager.Instance != null
            && _toggleOptionBgm[0].value
            && _playerBGM != 0)
        {
            SoundManager.Instance.SetMusicOnOff(0);
            _playerBGM = 0;
            PlayerPrefs.SetInt("BGM", _playerBGM);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Same scheme as OnBGM, but for the "SoundOnOff" key: only a stored 0 shows Off.
    /// </summary>
    private void OnSound() {
        _playerSound = PlayerPrefs.GetInt("SoundOnOff", -1);
        if (_playerSound == 0)
        {
            _toggleOptionSound[0].value = true;
        }
        else {
            _toggleOptionSound[1].value = true;
        }
    }
    /// <summary>
    /// Same guard as the music handlers. Without a SoundManager the toggle moves, but nothing is
    /// applied or saved.
    /// </summary>
    public void OnSoundTurnOn()
    {
        if (SoundManager.Instance != null
            && _toggleOptionSound[1].value
            && _playerSound != 1)
        {
            SoundManager.Instance.SetSoundOnOff(1);
            _playerSound = 1;
            PlayerPrefs.SetInt("SoundOnOff", _playerSound);
            PlayerPrefs.Save();
        }
    }
    public void OnSoundTurnOff()
    {
        if (SoundManager.Instance != null
            && _toggleOptionSound[0].value
            && _playerSound != 0)
        {
            SoundManager.Instance.SetSoundOnOff(0);
            _playerSound = 0;
            PlayerPrefs.SetInt("SoundOnOff", _playerSound);
            PlayerPrefs.Save();
        }
    }

    private void OnScreenSleep()
    {
        // The default of 0 matches neither constant and so shows On. Only a saved -2 shows Off.
        _playerScreenSleep = PlayerPrefs.GetInt("ScreenSleep", 0);
        if (_playerScreenSleep == -2) {
            _toggleOptionScreen[0].value = true;
        } else {
            _toggleOptionScreen[1].value = true;
        }
    }
    /// <summary>
    /// sleepTimeout is applied every time the On toggle is selected, even when the stored value
    /// already matches, so the engine setting matches the toggle. Only a change is written to
    /// PlayerPrefs.
    /// </summary>
    public void OnScreenTurnOn()
    {
        if (_toggleOptionScreen[1].value) {
            Screen.sleepTimeout = -1;
            if (_playerScreenSleep != -1)
            {
                _playerScreenSleep = -1;
                PlayerPrefs.SetInt("ScreenSleep", -1);
                PlayerPrefs.Save();
            }
        }
    }
    public void OnScreenTurnOff() {
        if (_toggleOptionScreen[0].value)
        {
            // -2 hands sleep timing back to the device's own setting.
            Screen.sleepTimeout = -2;
            if (_playerScreenSleep != -2)
            {
                _playerScreenSleep = -2;
                PlayerPrefs.SetInt("ScreenSleep", -2);
                PlayerPrefs.Save();
            }
        }
    }

    //推送訊息控制
    private void OnAlertPush()
    {
        // Always starts the local push toggle at Off, whatever was saved before. The On and Off
        // handlers below have empty bodies.
        _playerAlertPush = SET_OFF;
        _toggleOptionAlertPush[0].value = true;
    }
    public void OnAlertPushOn() {
    }
    public void OnAlertPushOff() {
    }

    /// <summary>
    /// Seeds the server push switch once from the login result's ui_push flag; a missing socket or
    /// login result counts as off.
    /// </summary>
    private void OnAlertPushGameServer()//PUSH訊息接收總開關
    {
        //
        if (_playerAlertPushGameServer < 0) {
            if (ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null && ClientSocket.Instance._loginResult.ui_push) {
                _playerAlertPushGameServer = SET_ON;
                _toggleOptionAlertPushGameServer[1].value = true;
            } else {
                _playerAlertPushGameServer = SET_OFF;
                _toggleOptionAlertPushGameServer[0].value = true;
            }
        }
    }
    public void OnAlertPushGameServerOn() {
        // Sends the new state and waits for the reply, which Recv_S2C_Change_Push handles. The
        // cached value is updated before sending and is not rolled back if the server reports an
        // error.
        if (_toggleOptionAlertPushGameServer[1].value && _playerAlertPushGameServer != SET_ON) {
            _playerAlertPushGameServer = SET_ON;
            //
            CPacket message = new CPacket();
            C2S_Change_Push clientLogin = new C2S_Change_Push();
            clientLogin.on_off = true;
            message.AddBsonPacket(clientLogin, PacketType.Change_Push);
            ClientSocket.Instance.SendPacketWaitRequest(message);
            //
            if (0 <= _playerAlertPush && _playerAlertPush == SET_OFF) {
                _toggleOptionAlertPush[1].value = true;
                OnAlertPushOn();
            }
        }
    }
    /// <summary>
    /// Mirror of the On path, sending on_off = false. The local push toggle is left untouched.
    /// </summary>
    public void OnAlertPushGameServerOff() {
        if (_toggleOptionAlertPushGameServer[0].value && _playerAlertPushGameServer != SET_OFF) {
            _playerAlertPushGameServer = SET_OFF;
            //
            CPacket message = new CPacket();
            C2S_Change_Push clientLogin = new C2S_Change_Push();
            clientLogin.on_off = false;
            message.AddBsonPacket(clientLogin, PacketType.Change_Push);
            ClientSocket.Instance.SendPacketWaitRequest(message);
        }
    }
    /// <summary>
    /// Results 0 and 1 are accepted silently; any other result, or a packet that cannot be decoded,
    /// is only logged.
    /// </summary>
    public void Recv_S2C_Change_Push(CPacket packet) {
        if (packet != null) {
            S2C_Change_Push message = packet.GetBsonPacket<S2C_Change_Push>();
            if (message != null) {
                if (message.result != 0 && message.result != 1) {
                    NativeDebug.LogError("[GameOption/Push] GameServer change push state error : " + message.result);
                }
            } else {
                NativeDebug.LogError("[GameOption/Push] GameServer change push state is NULL");
            }
        } else {
            NativeDebug.Log("Empty Receive Packet");
        }
    }

    //是否動畫警示
    private void OnAlertEndBattle() {
        // Any stored value above 0 shows On; 0 and the missing-key default show Off.
        _playerAlertEndBattle = PlayerPrefs.GetInt("AlertEndBattle", SET_OFF);
        if (SET_OFF < _playerAlertEndBattle)
        {
            _toggleOptionAlertEndBattle[1].value = true;
        }
        else {
            _toggleOptionAlertEndBattle[0].value = true;
        }
    }
    public void OnAlertEndBattleOn() {
        if (_toggleOptionAlertEndBattle[1].value && _playerAlertEndBattle != SET_ON)
        {
            _playerAlertEndBattle = SET_ON;
            //
            PlayerPrefs.SetInt("AlertEndBattle", _playerAlertEndBattle);
            PlayerPrefs.Save();
        }
    }
    public void OnAlertEndBattleOff()
    {
        if (_toggleOptionAlertEndBattle[0].value && _playerAlertEndBattle != SET_OFF)
        {
            _playerAlertEndBattle = SET_OFF;
            //
            PlayerPrefs.SetInt("AlertEndBattle", _playerAlertEndBattle);
            PlayerPrefs.Save();
        }
    }
    // --------------  ( GameInfo ) -----------------------
    private void OnVersion() {
    }
    public void OnVersionClick() {
        // isOldVer is fixed at true, so the click shows the common box with the "new version"
        // text.
        bool isOldVer = true;
        if (isOldVer)
        {
            MsgBoxCommon(
                InGameMessageTable.GetPropertyFromLanguage("_lblGameOptionMsgTitleVersion"),
                InGameMessageTable.GetPropertyFromLanguage("_lblGameOptionMsgMainVersionNew"),
                InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgBtnClose"));
        }
        else {
            MsgBoxForVersionOld();
        }
    }
    /// <summary>
    /// Closes the box held by MessageBoxUI, not the boxes of this window.
    /// </summary>
    public void OnVersionMoveMarket() {
        Debug.Log("Click Version");
        MessageBoxUI.Instance.OnCloseButtonClick();
    }

    public void OnNoticeClick() {
    }
    public void OnGuideClick() {
    }
    public void OnCafeClick() {
    }
    /// <summary>
    /// Opens the code entry box; its OK button leads to OnClickCouponOK.
    /// </summary>
    public void OnCouponClick() {
        MsgBoxForCoupon();
    }

    public void OnHelpDeskClick() {
    }

    public void OnStaffClick() {
        CreditShow();
    }
    // --------------  ( Account ) -----------------------
    private void OnAccount() {
    }
    public void OnAccountGuestClick() {
    }
    public void OnAccountFacebookClick() {
    }
    public void OnAccountGoogleClick() {
    }
    /// <summary>
    /// Both account confirmation buttons only close the boxes.
    /// </summary>
    public void OnAccountChange() {
        MsgBoxClose();
    }
    public void OnAccountDontChange()
    {
        MsgBoxClose();
    }
    // --------------  ( Country ) -----------------------
    private void OnRegion() {
        // Does nothing until a user ID is known, which is why GetLanguage fills _userID before
        // calling this.
        if (!string.IsNullOrEmpty(_userID)) {
            _playerCountry = (int)CountryManager.GetCountry();
            _playerLanguage = (int)LanguageManager.GetLanguage();

            // The slot pool is built only while the window is active. It is rebuilt when the list
            // is empty or its first entry is null.
            if (gameObject.activeSelf)
            {//更新GameOptionUI
                if (0 < _playerLanguage)
                {
                    CountryTableData tempTableData = Table<CountryTableData>.GetProperty(_playerLanguage);
                    if (tempTableData != null)
                    {
                        
                    }
                }
                if (GameOptionSlotRegion.SlotList == null
                    || GameOptionSlotRegion.SlotList.Count <= 0
                    || GameOptionSlotRegion.SlotList[0] == null)
                {//生成一組落為來用
                    // One slot is instantiated per CountryTableData row. The pool is sized to the
                    // full table and shared by the country and language boxes, which hide any
                    // slots they do not need.
                    GameOptionSlotRegion.ClearSlot();
                    for (int i = 0; i < Table<CountryTableData>.DataList.Length; i++)
                    {
                        NGUITools.AddChild(_tableMsgCountryRoot.gameObject, _prefabMsgCountrySlot);
                    }
                }
            }
        }
    }

    public void OnCountryClick() {
        string strTemp = string.Empty;
        strTemp = InGameMessageTable.GetPropertyFromLanguage("GameOptionUI_NotYetSupport");
        if (MessageBoxUI.Instance != null && !string.IsNullOrEmpty(strTemp)) {
            MessageBoxUI.Instance.PushMessageBox(strTemp);
        }
    }
    /// <summary>
    /// Bound to the confirm button by MsgBoxForContry. It closes the box, then reads the selected
    /// slot's ID as the new country.
    /// </summary>
    public void OnCountrySet()
    {
        MsgBoxClose();

        int startIndex = GameOptionSlotRegion.GetSelectSlot();
        
       CountryTableData cdata = Table<CountryTableData>.GetProperty(startIndex);
        // Nothing changes when the ID has no table row or equals the current country. Otherwise
        // the manager is updated first, then the server is told without waiting for a reply.
        if (cdata != null && startIndex != _playerCountry)
        {

            _playerCountry = startIndex;
            CountryManager.ChangeCountry(_playerCountry);
            C2S_ChangeCountry message = new C2S_ChangeCountry();
            message.country = _playerCountry;
            CPacket pkg = new CPacket();
            pkg.AddBsonPacket(message, PacketType.ChangeCountry);
            ClientSocket.Instance.SendPacket(pkg);
        }
    }

    public void OnLanguageClick()
    {
        string strTemp = string.Empty;
        strTemp = InGameMessageTable.GetPropertyFromLanguage("GameOptionUI_NotYetSupport");
        if (MessageBoxUI.Instance != null && !string.IsNullOrEmpty(strTemp)) {
            MessageBoxUI.Instance.PushMessageBox(strTemp);
        }
    }

    /// <summary>
    /// Bound to the confirm button by MsgBoxForLanguage. A new language goes to LanguageManager and
    /// the box stays open; choosing the current language closes the box.
    /// </summary>
    public void OnLanguageSet()
    {
        
        int startIndex = GameOptionSlotRegion.GetSelectSlot();
        if ((int)LanguageManager.GetLanguage() != startIndex)
        {
            LanguageManager.ChangeLanguage(startIndex);
        }
        else {
            MsgBoxClose();
        }
    }

    /// <summary>
    /// Loads the region data lazily when no positive language ID is cached. If the user ID is still
    /// unknown, OnRegion returns early and the result is the cast of -1.
    /// </summary>
    public CountryTypeEnum GetLanguage() {
        if (_playerLanguage <= 0) {
            if (string.IsNullOrEmpty(_userID)) {
                if (ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null) {
                    _userID = ClientSocket.Instance._loginResult.userID;
                }
            }
            OnRegion();
        }
        return (CountryTypeEnum)_playerLanguage;
    }

    /// <summary>
    /// Opens the version box. The market-button text is looked up with an empty key.
    /// </summary>
    private void MsgBoxForVersionOld() {
        MsgBoxClose();
        _msgBoxObjType[MSGBOX_MAIN].SetActive(true);
        _msgBoxObjType[MSGBOX_VERSION].SetActive(true);
        //
        _txtMsgVerMoveMarket.text = InGameMessageTable.GetPropertyFromLanguage("");
        //
        _lblMsgVerTitle.text = InGameMessageTable.GetPropertyFromLanguage("_lblGameOptionMsgTitleVersion");
        _lblMsgVerMain.text = InGameMessageTable.GetPropertyFromLanguage("_lblGameOptionMsgMainVersionOld");
    }
    /// <summary>
    /// Shared box for simple notices: the caller supplies the already localized title, body and
    /// close text.
    /// </summary>
    private void MsgBoxCommon(string title, string main, string close) {
        MsgBoxClose();
        _msgBoxObjType[MSGBOX_MAIN].SetActive(true);
        _msgBoxObjType[MSGBOX_COMMON].SetActive(true);
        //
        _lblMsgComTitle.text = title;
        _lblMsgComMain.text = main;
        _lblMsgComClose.text = close;
    }
    /// <summary>
    /// Clears the input on every opening, so each attempt starts from an empty field.
    /// </summary>
    private void MsgBoxForCoupon() {
        MsgBoxClose();
        _msgBoxObjType[MSGBOX_MAIN].SetActive(true);
        _msgBoxObjType[MSGBOX_COUPON].SetActive(true);
        //
        _lblMsgCouponTitle.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitle");
        _txtMsgCouponCodeExplain.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponCodeExplain");
        _txtMsgCouponCode.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponCode");
        _txtMsgCouponOK.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponOK");
        _txtMsgCouponClose.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponCancle");
        //
        _inputMsgCouponCode.value = string.Empty;
    }
    /// <summary>
    /// Routes the entered text by its first character. Empty input shows the failure notice. If the
    /// first character is not numeric, such as in "A12", the text is treated as an invite target;
    /// if it is a digit, such as in "7XY", it is sent as a package code.
    /// </summary>
    public void OnClickCouponOK() {
        MsgBoxClose();
        if (string.IsNullOrEmpty(_inputMsgCouponCode.value))
        {
            MsgBoxCommon(
                InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponMainSendFail"),
                InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
        }
        else if (IsMatchNumber(_inputMsgCouponCode.value.Substring(0, 1)))
        {
            // An invite is sent only when the account level is at or below the
            // Comrades_UseLevelLimit note. A level of 10 with a limit of 10 still passes, but 11
            // shows Invitation_Error2.
            int limitLv = GlobalTable.GetNote("Comrades_UseLevelLimit");
            if (UserInfo.Instance.UserInfoData.accountInfo.level <= limitLv)
            {
                CPacket newData = new CPacket();
                C2S_Exchange data = new C2S_Exchange();
                // The invite target is trimmed of surrounding whitespace; the package code in the
                // other branch is sent as typed.
                data.target_userid = _inputMsgCouponCode.value.Trim();
                newData.AddBsonPacket(data, PacketType.register_invite_request);

                ClientSocket.Instance.SendPacketWaitRequest(newData);
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Invitation_Error2"));
                return;
            }
        }
        else {
            CPacket newData = new CPacket();
            C2S_ActivityPackageCode data = new C2S_ActivityPackageCode();
            data.package_code = _inputMsgCouponCode.value;
            newData.AddBsonPacket(data, PacketType.Activity_PackageCode);

            ClientSocket.Instance.SendPacketWaitRequest(newData);
        }
    }

    /// <summary>
    /// Maps each package-code result to a message. A result not listed in the switch shows nothing.
    /// </summary>
    private void Recv_S2c_ActivityPackageCode(CPacket packet) {
        S2C_ActivityPackageCode recvData = packet.GetBsonPacket<S2C_ActivityPackageCode>();
        if (recvData != null) {
            switch ((ActivityPackageResult)recvData.result) {
                case ActivityPackageResult.kSuccess://正常
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kSuccess"));
                    break;
                case ActivityPackageResult.kAlreadyUseAccount://已填寫過協助碼
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kAlreadyUseAccount"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
                case ActivityPackageResult.kUnknownError://未知的錯誤
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("ActivityPackageResult.kUnknownError"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
                case ActivityPackageResult.kAlreadyUseCoupon://登入ID已兌換過
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kAlreadyUseCoupon"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
                case ActivityPackageResult.kUselessCoupon://重複的序號
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("ActivityPackageResult.kUselessCoupon"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
            }
        }
    }
    
    /// <summary>
    /// Maps each coupon result to a message. Success and an already-used coupon go through
    /// MessageBoxUI; the other cases reuse this window's common box. Unlisted results show nothing.
    /// </summary>
    private void Recv_S2C_Coupon(CPacket packet) {
        S2C_Coupon recvData = packet.GetBsonPacket<S2C_Coupon>();
        if (recvData != null) {
            switch ((CouponResult)recvData.result) {
                case CouponResult.kSuccess://正常
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kSuccess"));
                    break;
                case CouponResult.kAlreadyUseCoupon://兌換碼已兌換過
                    MessageBoxUI.Instance.PushMessageBox(
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kAlreadyUseCoupon"));
                    break;
                case CouponResult.kInvalidCoupon://無效的兌換碼
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponMainSendFail"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
                case CouponResult.kOverDue://已過期
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kOverDue"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
                case CouponResult.kAlreadyUseAccount:// 帳號優惠已兌換過
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kAlreadyUseAccount"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
                case CouponResult.kLimitAccountLevel://限定等級不符
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kLimitAccountLevel"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
                case CouponResult.kLimitMaxUseCount://兌換碼使用達上限人數
                    MsgBoxCommon(
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponTitleNotice"),
                        InGameMessageTable.GetPropertyFromLanguage("CouponResult.kLimitMaxUseCount"),
                        InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgCouponClose"));
                    break;
            }
        }
    }

    //Account
    public void MsgBoxForAccountChange(AccountType accountType) {
        // Only the two listed account types set the body text; any other type keeps whatever text
        // the label already had.
        MsgBoxClose();
        _msgBoxObjType[MSGBOX_MAIN].SetActive(true);
        _msgBoxObjType[MSGBOX_ACCOUNT].SetActive(true);
        //
        if (accountType == AccountType.kFacebook) {
            _lblMsgAccountMain.text = InGameMessageTable.GetPropertyFromLanguage("_lblGameOptionMsgAccountMainFacebook");
        } else if (accountType == AccountType.kGoogle) {
            _lblMsgAccountMain.text = InGameMessageTable.GetPropertyFromLanguage("_lblGameOptionMsgAccountMainGoogle");
        }
    }

    /// <summary>
    /// Fills the shared slot pool with every country row, preselects the player's current country,
    /// binds the confirm button to OnCountrySet and schedules a re-layout. Nothing happens if the
    /// table is empty or _playerCountry exceeds the row count.
    /// </summary>
    public void MsgBoxForContry()
    {
        if (Table<CountryTableData>.DataList != null
            && 0 < Table<CountryTableData>.DataList.Length
            && _playerCountry <= Table<CountryTableData>.DataList.Length)
        {
            MsgBoxClose();
            _msgBoxObjType[MSGBOX_MAIN].SetActive(true);
            _msgBoxObjType[MSGBOX_COUNTRY].SetActive(true);
            //
            _txtMsgCountryTitle.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionCountrySetting");
            _txtMsgCountryButton.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionRegionChangeComplete");

            // Slots beyond the number of rows are hidden. The loop bound comes from SlotList, so
            // the pool must already exist from OnRegion.
            for (int i = 0; i < GameOptionSlotRegion.SlotList.Count; i++)
            {
                if (i < Table<CountryTableData>.DataList.Length)
                {
                    GameOptionSlotRegion.SlotList[i].Setup(true, Table<CountryTableData>.DataList[i].id);
                    if (Table<CountryTableData>.DataList[i].id == _playerCountry)
                    {
                        // Clicking the matching slot in code marks it as the selection that
                        // GetSelectSlot later returns, unless the player picks another.
                        GameOptionSlotRegion.SlotList[i].OnClick();
                    }
                }
                else
                {
                    GameOptionSlotRegion.SlotList[i].Hide();
                }
            }
            if (_btnCountrySet != null)
            {
                EventDelegate newEvent = new EventDelegate();
                // EventDelegate finds the method by name, so renaming OnCountrySet or
                // OnLanguageSet breaks the button without a compile error. The list is cleared
                // first because both boxes share this one button.
                newEvent.Set(this, "OnCountrySet");
                _btnCountrySet.onClick.Clear();
                _btnCountrySet.onClick.Add(newEvent);
            }
            // A coroutine started by name must be stopped by the same name. Stopping first keeps
            // re-opens from stacking several layout passes.
            StopCoroutine("WaitForRegionReposion");
            StartCoroutine("WaitForRegionReposion");
        }
    }

    //set Language
    public void MsgBoxForLanguage()
    {
        if (Table<CountryTableData>.DataList != null
            && 0 < Table<CountryTableData>.DataList.Length
            && _playerCountry <= Table<CountryTableData>.DataList.Length)
        {
            MsgBoxClose();
            _msgBoxObjType[MSGBOX_MAIN].SetActive(true);
            _msgBoxObjType[MSGBOX_COUNTRY].SetActive(true);
            //
            _txtMsgCountryTitle.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionLanguageSetting");
            _txtMsgCountryButton.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionRegionChangeComplete");

            // Only rows whose SupportLanguage equals 1 become language slots, and the slot
            // matching _playerLanguage is preselected.
            CountryTableData[] languageCountries = 
                Array.FindAll<CountryTableData>(Table<CountryTableData>.DataList, (CountryTableData data) =>
                { return data.SupportLanguage == 1; });
            for (int i = 0; i < GameOptionSlotRegion.SlotList.Count; i++)
            {
                if (i < languageCountries.Length)
                {
                    GameOptionSlotRegion.SlotList[i].Setup(false, languageCountries[i].id);
                    if (languageCountries[i].id == _playerLanguage)
                    {
                        GameOptionSlotRegion.SlotList[i].OnClick();
                    }
                }
                else
                {
                    GameOptionSlotRegion.SlotList[i].Hide();
                }
            }
            if (_btnCountrySet != null)
            {
                EventDelegate newEvent = new EventDelegate();
                newEvent.Set(this, "OnLanguageSet");
                _btnCountrySet.onClick.Clear();
                _btnCountrySet.onClick.Add(newEvent);
            }
            StopCoroutine("WaitForRegionReposion");
            StartCoroutine("WaitForRegionReposion");
        }
    }

    /// <summary>
    /// Opens the license panel over the shared backdrop.
    /// </summary>
    public void MsgBoxForLicense()
    {
        MsgBoxClose();
        _msgBoxObjType[MSGBOX_MAIN].SetActive(true);
        _msgBoxObjType[MSGBOX_LICENSE].SetActive(true);
    }

    /// <summary>
    /// Waits three end-of-frame points so the newly enabled or rebuilt slots settle before the
    /// table repositions them. It then resets the drag camera to the top of the list.
    /// </summary>
    private IEnumerator WaitForRegionReposion() {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        _tableMsgCountryRoot.Reposition();
        // Removing a running NGUI SpringPosition stops it from moving the camera away again after
        // the reset below.
        SpringPosition spring = _cameraMsgCountry.GetComponent<SpringPosition>();
        if (spring != null)
        {
            Destroy(spring);
        }
        _cameraMsgCountry.transform.localPosition = Vector3.zero;
        yield break;
    }

    /// <summary>
    /// Deactivates every sub-panel and the backdrop. Each MsgBoxFor method calls this first, so at
    /// most one sub-panel is visible at a time.
    /// </summary>
    public void MsgBoxClose() {
        _msgBoxObjType[MSGBOX_GRAPHIC].SetActive(false);
        _msgBoxObjType[MSGBOX_LICENSE].SetActive(false);
        _msgBoxObjType[MSGBOX_COUNTRY].SetActive(false);
        _msgBoxObjType[MSGBOX_ACCOUNT].SetActive(false);
        _msgBoxObjType[MSGBOX_COUPON].SetActive(false);
        _msgBoxObjType[MSGBOX_COMMON].SetActive(false);
        _msgBoxObjType[MSGBOX_VERSION].SetActive(false);
        _msgBoxObjType[MSGBOX_MAIN].SetActive(false);
    }


    // --------------  ( Tutorial ) -----------------------
    public void ScenarioTutorialReplay()
    {
        // Clears the lowest two bits of the tutorial field by shifting right and back left; 13
        // (binary 1101) becomes 3, then 12 (1100). Replay then starts, and the option, lobby and
        // top windows are hidden. The login result must exist.
        ClientSocket.Instance._loginResult.tutorial = ClientSocket.Instance._loginResult.tutorial >> 2;
        ClientSocket.Instance._loginResult.tutorial = ClientSocket.Instance._loginResult.tutorial << 2;
        ScenarioTutorialManager.Instance.Replay();
        Hide();
        TownLobbyUI.Instance.Hide();
        TopInfoUI.Instance.Hide();
    }

    // --------------  ( Credit ) -----------------------
    public void CreditShow() {
        // Hides the lobby objects while the credits run, then restarts the credit tween from its
        // first frame, so every opening plays from the start.
        TownLobbyUI.Instance.TownLobbyUIObjectHide();
        //
        if (_creditObj != null) {
            if (!_creditObj.activeSelf) {
                _creditObj.SetActive(true);
            }
        }
        if (_creditTween != null) {
            _creditTween.ResetToBeginning();
        }
    }

    /// <summary>
    /// Restores the lobby objects and turns the credits off. The tween is not touched here because
    /// CreditShow resets it.
    /// </summary>
    public void CreditHide() {
        TownLobbyUI.Instance.TownLobbyUIObjectShow();
        //
        if (_creditObj != null) {
            if (_creditObj.activeSelf) {
                _creditObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Reflects the cached flag on the toggle group: index 1 is on and index 0 is off.
    /// </summary>
    private void OnUseJoyStick()
    {
        if (_isJoystick)
        {
            _toggleOptionJoyStick[1].value = true;
        }
        else
        {
            _toggleOptionJoyStick[0].value = true;
        }
    }

    /// <summary>
    /// Stores the flag as 1 or 0 so that the "IsJoystick" read in Awake restores it next session.
    /// </summary>
    public void OnJoystickStateChange(bool state)
    {
        _isJoystick = state;
        PlayerPrefs.SetInt("IsJoystick", state ? 1 : 0);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The regex accepts an optional minus, digits, an optional dot and more digits, and the method
    /// returns the negation. "5" therefore returns false, while "A" and a lone "-" return true.
    /// </summary>
    private bool IsMatchNumber(string text)
    {
        string pattern = @"^-?\d+\.?\d*$";
        bool isNumber = System.Text.RegularExpressions.Regex.IsMatch(text, pattern);
        return !isNumber;
    }

    /// <summary>
    /// Points the shared HTML view at the announcement URL from the login info, if the view exists,
    /// then opens the announcement window. Options 2 and 3 follow the same pattern with the FAQ and
    /// help URLs.
    /// </summary>
    public void OnClickOption0()
    {
        if (HTMLView.Instance != null)
        {
            HTMLView.Instance.Setup(ClientSocket.Instance.clientLoginInfo.stringAnnounceUrl);
        }
        AnnouncementUI.Instance.Show(AnnouncementType.kAnnouncement);
    }

    /// <summary>
    /// Swaps the option list for the settings panel; OnClickBackBtn swaps them back.
    /// </summary>
    public void OnClickOption1()
    {
        optionPanel.SetActive(false);
        settingObj.SetActive(true);
    }

    public void OnClickOption2()
    {
        if (HTMLView.Instance != null)
        {
            HTMLView.Instance.Setup(ClientSocket.Instance.clientLoginInfo.stringFAQUrl);
        }
        AnnouncementUI.Instance.Show(AnnouncementType.kFAQ);
    }

    public void OnClickOption3()
    {
        if (HTMLView.Instance != null)
        {
            HTMLView.Instance.Setup(ClientSocket.Instance.clientLoginInfo.stringHelpUrl);
        }
        AnnouncementUI.Instance.Show(AnnouncementType.kHelp);
    }

    /// <summary>
    /// Uses the platform binding call only when account display is enabled and IsChangeLoginState
    /// is false. Otherwise it falls back to the lobby's ID binding and hides this window and the
    /// top bar.
    /// </summary>
    public void OnClickOption4()
    {
        if (Table<GlobalTableData>.GetProperty("IsDisplayAccount").Note == 1
            && !ClientSocket.Instance.IsChangeLoginState)
        {
            PlatformContext.Instance.Binding9sPlayAcount();
        }
        else
        {
            TownLobbyUI.Instance.OnClickIDBindingBtn();
            TopInfoUI.Instance.Hide();
            Hide();
        }
    }

    public void OnClickOption5()
    {
        OnCouponClick();
    }

    public void OnClickOption6()
    {
        // Records which law text is open before LicenesUI shows the page for the matching key;
        // options 7 and 8 do the same for the other two texts.
        curLawTYPE = lawType.kLaw1;
        LicenesUI.Instance.Show("JP_Law1");
    }

    public void OnClickOption7()
    {
        curLawTYPE = lawType.kLaw2;
        LicenesUI.Instance.Show("JP_Law2");
    }

    public void OnClickOption8()
    {
        curLawTYPE = lawType.kLaw3;
        LicenesUI.Instance.Show("JP_Law3");
    }

    public void OnClickOption9()
    {
        // The title uses the same key as Lbl_options[9]. The tip format receives gem_gift as {0}
        // and gem_cash as {1}.
        MessageBoxUI.Instance.PushMessageBoxForGameOption(
            InGameMessageTable.GetPropertyFromLanguage("SystemType_10"),
            string.Format(InGameMessageTable.GetPropertyFromLanguage("JP_Law_GoldTips"), UserInfo.Instance.UserInfoData.gem_gift, UserInfo.Instance.UserInfoData.gem_cash),
            null, null, InGameMessageTable.GetPropertyFromLanguage("SkillResetOk"));
    }

    public void OnClickOption10()
    {
        OpenSeaHomepage();
    }

    public void OnClickOption11()
    {

    }

	/// <summary>
	/// While the countdown is still positive, it reopens the panel that holds the credentials
	/// already shown. At 0 or after expiry, it asks the platform for new credentials, which then
	/// arrive through ShowMycardAcccount.
	/// </summary>
	public void OnClickOption13()
	{
		if (mycardWebTime > 0)
		{
			accountPanel.gameObject.SetActive(true);
		}
		else
		{
			PlatformContext.Instance.Get9sPlayWebAcount();
		}
	}

	/// <summary>
	/// Hands the account transfer to the platform context.
	/// </summary>
	public void OnClickOption14()
	{
		PlatformContext.Instance.Transfer9sPlayAcount();
	}

    public void OnClickBackBtn()
    {
        optionPanel.SetActive(true);
        settingObj.SetActive(false);
    }

    /// <summary>
    /// Shows the binding UI when one is assigned, and writes a log line on every click.
    /// </summary>
    public void OnClickIDBindingBtn()
    {
        if (UIBinding != null)
        {
            UIBinding.Show();
        }
		NativeDebug.LogError("click the binding btn ");
    }

	/// <summary>
	/// Fills the panel with the received credentials, shows it and starts the countdown from the
	/// TaiWanWebUseTime note converted from minutes to seconds. A note of 10, for example, gives
	/// 600.
	/// </summary>
	public void ShowMycardAcccount(string account,string password)
	{
        accountPanel.web_Account.text = account;
        accountPanel.web_Password.text = password;
        accountPanel.gameObject.SetActive(true);
        mycardWebTime = Table<GlobalTableData>.GetProperty("TaiWanWebUseTime").Note*60;
        StartCoroutine(TimeTick());
	}

    /// <summary>
    /// Once per second it shows the remaining time and then decrements it. Because the loop runs
    /// while the value is at least 0, 600 is shown down to 0 over 601 ticks and the counter ends at
    /// -1.
    /// </summary>
    private IEnumerator TimeTick()
    {
        while (mycardWebTime >= 0)
        {
            accountPanel.web_Timer.text = GameUtil.GetTimeString(mycardWebTime);
            mycardWebTime--;
            yield return new WaitForSeconds(1.0f);
        }
        if (mycardWebTime < 0)
        {
            StopCoroutine(TimeTick());
        }
    }

    /// <summary>
    /// Hides only the panel; the countdown keeps running, so OnClickOption13 can reopen it before
    /// the time runs out.
    /// </summary>
    public void OnClickCloseBtn()
    {
        accountPanel.gameObject.SetActive(false);
    }
}
