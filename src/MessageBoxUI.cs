/*
 * Runs one scene-wide modal message box that dozens of push methods reconfigure and show. A
 * typical push returns early if the box is already active, then calls ClearMessageBox to restore
 * default button positions, label width and alignment and to hide most variant panels, then fills
 * labels and shows the box. It routes the OK and cancel clicks by setting a target object and
 * method name on their UIButtonMessage components. Variant panels hide the shared
 * _basicMessageObjs frame and enable their own object. Clicks come back to close handlers such as
 * OnCloseButtonClick, which hide the box unless b_IsChangeBeforeHide asks them to skip one close.
 * Awake must run before any push, because it registers the singleton and captures the default
 * positions and width that ClearMessageBox restores.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// MessageBox UI

/// </summary>
public class MessageBoxUI : MonoBehaviour
{
    /// <summary>
    /// Singleton handle that other UI code goes through. The first MessageBoxUI to run Awake claims
    /// it, and any later copy destroys its own GameObject.
    /// </summary>
    public static MessageBoxUI Instance;   
	/// <summary>
	/// Occupy result panel used only by PushOccupyMessage. It receives OnCloseButtonClick as its
	/// close callback, so closing it goes through the normal hide path.
	/// </summary>
	public OccupyMessage ShowBox;
    public UILabel _message;
    public UIButton _okButton;
    public UIButton _cancelButton;
    /// <summary>
    /// The OK click calls the method named by functionName on target. ClearMessageBox resets this
    /// pair to this object's OnCloseButtonClick, and each push method overrides it as needed.
    /// </summary>
    public UIButtonMessage _okButtonMessage;
    public UILabel _okButtonLabel;
    /// <summary>
    /// Cancel routing works the same way as the OK pair, but ClearMessageBox does not reset it, so
    /// every push that shows the cancel button sets its own target and function.
    /// </summary>
    public UIButtonMessage _cancelButtonMessage;
    public UILabel _cancelButtonLabel;
	public UIRoot _uiRoot;

    public GameObject _shopMessageBox;
    public UISprite _shopPriceIconImage;
    public UILabel _shopPriceLabel;
    public UILabel _shopAskBuyText;
    public UILabel _shopProductName;
    /// <summary>
    /// One-shot flag that keeps _shopMessageBox visible through a single ClearMessageBox. The shop
    /// pushes enable the panel, set this to true, then delegate to the four-argument
    /// PushMessageBox. Its ClearMessageBox sees true, skips hiding the panel and resets the flag to
    /// false, so the clear after that hides the panel again.
    /// </summary>
    bool _isShopUI = false;

    public GameObject _accountLevelUpBox;
    /// <summary>
    /// Same one-shot pattern as _isShopUI, for _accountLevelUpBox. PushMessageBoxForAccount sets it
    /// before its own ClearMessageBox so the level-up panel survives that clear.
    /// </summary>
    bool _isAccountLevelUpUI = false;
    public UILabel _textLevelUpTitle;

    /// <summary>
    /// Default layout positions of the two buttons, captured in Awake and written back by
    /// ClearMessageBox, so each push starts from the prefab layout before moving buttons to x = 0
    /// or ±144.
    /// </summary>
    private Vector3 _saveOKButtonPos = Vector3.zero;
    private Vector3 _saveCancelButtonPos = Vector3.zero;

    /// <summary>
    /// Frame objects of the plain message layout. Variant panels deactivate the active ones and
    /// ClearMessageBox reactivates the inactive ones. The knight tip code reads a UILabel at index
    /// 0 and UISprites at indexes 3 and 4, and extend inventory hides index
    /// BASIC_MESSAGE_BACKGROUND_MESH, so the array must keep that order.
    /// </summary>
    public GameObject[] _basicMessageObjs;

    public GameObject _itemReplaceBox;
    public UILabel _txtItemReplaceTitle;
    public UILabel[] _txtItemReplaceConfirms;
    public UILabel _lblItemReplaceUnEquip;
    public UILabel _lblItemReplaceSell;
    public UIButton _btnItemReplaceUnEquip;

    public GameObject _chatRequestFriendBox;
    public UILabel _lblChatRequestFriendMsg;
    public UIButton _btnChatRequestOK;
    public UIButton _btnChatRequestCancle;
    public UIButton _btnChatRequestFriend;
    public UILabel _txtChatRequestOK;
    public UILabel _txtChatRequestCancle;
    public UILabel _txtChatRequestFriend;

    public GameObject _chatShieldUserBox;
    public UILabel _lblChatShieldUserMsg;
    public UIButton _btnChatShieldOK;
    public UIButton _btnChatShieldCancle;
    public UIButton _btnChatAlreadyShieldCancle;
    public UILabel _txtChatShieldOK;
    public UILabel _txtChatShieldCancle;
    public UILabel _txtChatAlreadyShieldCancle;

    /// <summary>
    /// User id waiting for a friend request. It is filled from the msg argument of
    /// PushMessageBoxForRequestFriend and read by OnClickSendRequestFriend. ClearMessageBox leaves
    /// it alone, so it keeps the last value it was given.
    /// </summary>
    private string _strChatRequestUserId;
    /// <summary>
    /// User id for the block action. PushMessageBoxForShieldUser sets it in both of its branches
    /// and OnClickSendShieldUser sends it.
    /// </summary>
    private string _strChatShieldUserId;

    // mass absorption
    public GameObject _shopMaterialBox;
    public GameObject _shopMaterialBubu;
    public GameObject _shopMaterialCube;

    //EffectShop
    public GameObject _shopEffectBox;

    public GameObject _gameOptionBox;
    public UILabel _lblGameOptionTitle;
    public UILabel _lblGameOptionExplain;
    public UILabel _lblGameOptionOK;
    public UILabel _txtGameOptionClose;
    public UIButton _btnGameOptionOK;
    public UIButton _btnGameOptionClose;
    /// <summary>
    /// Layout position of the game option close button. Vector3.zero means it has not been captured
    /// yet. The first game option push stores the real position, and later pushes restore it or
    /// center the button on x = 0 with the same y and z.
    /// </summary>
    private Vector3 _pstGameOptionClose;

    // plunder attack speed
    public GameObject _plunderSpeedBox;
    public UISprite _image_plunderSpeedIcon;
    public UILabel _label_plunderSpeedExplan;
    public UILabel _label_plunderSpeedName;

    /// <summary>
    /// Prefab width of _message, read in Awake. PushMessageBoxForHeroInfoCheck narrows the label to
    /// 90 percent of this, and ClearMessageBox puts it back.
    /// </summary>
    private int _mainLabelWidth;

    public GameObject _vipUIBuyPopup;
    public UILabel _label_VipUIBuyPopupTitle;
    public UILabel _label_VipUIBuyPopupText;
    public UILabel _label_VipUIBuyPopupOK;
    public UILabel _label_VipUIBuyPopupClose;
    public UIButton _button_VipUIBuyPopupOK;
    public UIButton _button_VipUIBuyPopupClose;

    // extend inventory
    public GameObject _extendInventoryBox;
    public UILabel _lblExtendInventoryTitle;
    public UILabel _lblExtendInventoryExplain;
    public UILabel _lblExtendInventoryNotice;

    // 20151022 events
    public GameObject _shopUI_Package_Box;
    public ShopUIEventShopMsgBox _eventShopMsgBox;
    public UIButtonMessage _btn_Month_Package_Ok;

    // 20151117 lock ani play
    public bool _isLockAniPlayTown = false;
    public bool _isLockAniPlayPvp = false;
    public bool _isLockAniPlayShop = false;
    public bool _isLockAniPlayTrial = false;
    
    // 20151201 message disapppear before message is disapppeared 
    private bool b_IsChangeBeforeHide = false;

    /// <summary>
    /// Sets the item window title to the generic back-title text on startup. ClearMessageBox sets
    /// the same text again, undoing the ghost train title.
    /// </summary>
    void Start()
    {
        if(achieveLabel !=null)
            achieveLabel.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_BackTitle_Text");
    }

    void Awake()
    {    
        // A second instance, for example one from a reloaded scene that carries the prefab,
        // destroys itself and returns, so it never overwrites Instance or the saved layout.
        if( Instance ) // singleton
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
        }

        // The box starts hidden. Push methods are the only code here that show it.
        gameObject.SetActive(false);

        // Default button positions are read once here. These two references must be assigned in
        // the prefab, because they are dereferenced without a check.
        _saveOKButtonPos = _okButton.transform.localPosition;
        _saveCancelButtonPos = _cancelButton.transform.localPosition;

        if(_message != null)
        {
            _mainLabelWidth = _message.width;
        }
    }

    /// <summary>
    /// Runs each time a push activates the box. During a tutorial it hands the box to the tutorial
    /// flow instead of resetting the flag, so a pending skip of a close can survive into the
    /// tutorial.
    /// </summary>
    void OnEnable()
    {
        // if tutorial is running, message box is shown over other UI, it makes tutorial failure 
        if(TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial())
        {
            // The message box tutorial step starts only when Main has not already shown its second
            // tutorial box.
            if(Main.Instance._isTutorialSecondBoxShow == false)
                TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kMessageBoxUI, this.gameObject);
        }
        else // initilize
        {
            // A new opening outside a tutorial starts with no pending close skip.
            b_IsChangeBeforeHide = false;
        }
    }

    /// <summary>
    /// 메시지를 메시지박스에 넘길 수 있다. 확인 버튼만 표시된다.
    /// 확인과 취소 버튼에 붙은 이벤트는 창이 꺼진다는 이벤트 이외의 부가 기능은 없다.
    /// </summary>
    public void PushMessageBox(string str)
    {
		// An already visible box drops the call. Nothing is queued, so the caller's message is
		// lost while another box is up.
		if(gameObject.activeInHierarchy) return;
        
        // 20151202 same message check
        if(!_message.text.Equals(str) &&  this.gameObject.activeInHierarchy)
        {
            // The text differs and the box is visible, so the box is rebuilt in place and the next
            // close click is swallowed once.
            b_IsChangeBeforeHide = true;
        }
        else
        {
            // Same text while visible, so the duplicate call is ignored.
            if(this.gameObject.activeInHierarchy) return;
        }
        
		ClearMessageBox();
		// Only OK is shown, so it is centered on x = 0 while its prefab y and z are kept.
		_okButton.transform.localPosition = new Vector3(0, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
		_message.text = str;
		_okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
		_okButtonMessage.target = this.gameObject;
		// Both buttons only close the box. The cancel routing is set even though the cancel button
		// is hidden below.
		_okButtonMessage.functionName = "OnCloseButtonClick";
		
		_cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
		_cancelButtonMessage.target = this.gameObject;
		_cancelButtonMessage.functionName = "OnCloseButtonClick";	

		NGUITools.SetActive(this.gameObject, true);
		NGUITools.SetActive(_okButton.gameObject, true);
		NGUITools.SetActive(_cancelButton.gameObject, false);
    }

    /// <summary>
    /// 예/아니오 버튼 없이 메시지만 뿌려준다. 
    /// </summary>
    public void PushMessageBoxOffButton(string str)
    {
        // Message with no buttons at all. Nothing inside the box closes it, so the caller must
        // close it later, for example through Hide or OnCloseButtonClick.
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        _okButton.transform.localPosition = new Vector3(0, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
        _message.text = str;
        _okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        _okButtonMessage.target = this.gameObject;
        _okButtonMessage.functionName = "OnCloseButtonClick";
        
        _cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
        _cancelButtonMessage.target = this.gameObject;
        _cancelButtonMessage.functionName = "OnCloseButtonClick";  

        NGUITools.SetActive(this.gameObject, true);
        // Both buttons stay hidden even though their labels and routing are filled in.
        NGUITools.SetActive(_okButton.gameObject, false);
        NGUITools.SetActive(_cancelButton.gameObject, false);
    }
    
    /// <summary>
    /// 확인 버튼을 눌렀을 때 target object의 함수를 호출한다.
    /// </summary>
    public void PushMessageBox(string str, GameObject target, string fuctionName)
    {
		// The OK click goes to the caller's target method instead of OnCloseButtonClick. That
		// method is responsible for closing the box, because nothing else is wired to it.
		if(gameObject.activeInHierarchy) return;
        
		ClearMessageBox();
		_okButton.transform.localPosition = new Vector3(0, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
		_message.text = str;
		_okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
		// The target and function name are used as given. If the method does not exist on target,
		// the click closes nothing.
		_okButtonMessage.target = target;
		_okButtonMessage.functionName = fuctionName;

		_cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
		_cancelButtonMessage.target = this.gameObject;
		_cancelButtonMessage.functionName = "OnCloseButtonClick";	
		
		NGUITools.SetActive(this.gameObject, true);
		NGUITools.SetActive(_okButton.gameObject, true);
		NGUITools.SetActive(_cancelButton.gameObject, false);
    }

    /// <summary>
    /// 예/아니오 버튼을 각각 커스터마이징 할 수 있다. 
    /// </summary>
    public void PushMessageBox(string str, GameObject target, string fuctionName, string okButtonLabel)
    {
        // 20151202 same message check
        if(!_message.text.Equals(str) &&  this.gameObject.activeInHierarchy)
        {
            // Different text while visible: the box is reconfigured with the new text, and the
            // next close call only consumes the flag. Example: the box shows "A" and this is
            // called with "B". The box now shows "B", and the first OnCloseButtonClick afterwards
            // returns without hiding.
            b_IsChangeBeforeHide = true;
        }
        else
        {
            // Identical text while visible returns, so repeated pushes of one message do not
            // rebuild the box.
            if(this.gameObject.activeInHierarchy) return;
        }

		ClearMessageBox();
		// Two-button layout: OK at x = 144 and cancel at x = -144. Cancel takes the OK button's y
		// and z so both sit on one row.
		_okButton.transform.localPosition = new Vector3(144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
		_cancelButton.transform.localPosition = new Vector3(-144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);

		_message.text = str;
		
		// Only null falls back to the localized "Ok". An empty string is shown as an empty label.
		if(okButtonLabel == null)
			_okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
		else 
            _okButtonLabel.text = okButtonLabel;

		_cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
		_cancelButtonMessage.target = this.gameObject;
		_cancelButtonMessage.functionName = "OnCloseButtonClick";	
		
		// The OK routing is set after the cancel routing. It replaces the OnCloseButtonClick
		// default that ClearMessageBox wrote.
		_okButtonMessage.target = target;
		_okButtonMessage.functionName = fuctionName;

        NGUITools.SetActive(this.gameObject, true);
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, true);
    }

    /// <summary>
    /// Tears down the reward icons built by the two item display pushes. Each icon is detached from
    /// the grid before Destroy so the grid stops laying it out at once. The list is then emptied so
    /// the next display fills it again from index 0.
    /// </summary>
    public void ClearitemRestList()
    {
        if(itemRestList != null)
        {
            for(int i = 0; i < itemRestList.Count; ++i)
            {
                itemListsPanel.RemoveChild(itemRestList[i].transform);
                Destroy(itemRestList[i]);
            }
        }
        itemRestList.Clear();
    }
    /// <summary>
    /// 리스트에 있는 item icon을 보여주고 확인 OR 확인 + 취소 구조의 메시지 박스를 표시한다.
    /// 인자로 들어가는 list count는 반드시 같은 숫자여야 한다.
    /// </summary>
	public void PushMessageBoxDisplayItems(string str, GameObject target, string fuctionName, string okButtonLabel,
                                            List<ItemTableData> tableData, List<int> tableCount, string cancleFunction = null , GameObject cancleTarget = null )
    {
        // 20151202 same message check
        if(!_message.text.Equals(str) &&  this.gameObject.activeInHierarchy)
        {
            // Same in-place replacement rule as the other pushes. The comparison is against
            // _message.text, which this method never writes, because its text goes to
            // desItemLabel.
            b_IsChangeBeforeHide = true;
        }
        else
        {
            if(this.gameObject.activeInHierarchy) return;
        }

		ClearMessageBox();
        // Shows the reward window that ClearMessageBox just hid.
        itemsWin.SetActive(true);
		_okButton.transform.localPosition = new Vector3(144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
		_cancelButton.transform.localPosition = new Vector3(-144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
        
        // The list is created the first time it is needed and reused afterwards.
        if(itemRestList == null)
            itemRestList = new List<GameObject>();

        // One icon is cloned from itemIcon per entry of tableCount. tableData is indexed with the
        // same i, so it must have at least as many entries.
        for(int i = 0; i < tableCount.Count; ++i)
        {
            itemRestList.Add(NGUITools.AddChild(itemListsPanel.gameObject, itemIcon));
        }

        // Reposition lays the clones out first so icon 0 has its grid position. The loop then
        // places icon i at icon 0's x plus cellWidth × i. Example: cellWidth 120 and icon 0 at x =
        // -240 puts icon 2 at x = 0.
        itemListsPanel.Reposition();
        for(int i = 0; i < tableCount.Count; ++i)
        {
            Vector3 pos = itemRestList[0].transform.localPosition;

            // This even spacing applies only when the first count is non-zero. Otherwise the
            // zero-count branch further down anchors the row on slot 1.
            if(i != 0 && tableCount[0] != 0)
                itemRestList[i].transform.localPosition = new Vector3(pos.x + itemListsPanel.cellWidth * i, pos.y, pos.z);

            // A null table entry leaves its clone with the prefab look and keeps it active.
            if(tableData[i] == null) continue; // check item list have null slot

            // The grade frame is hidden in this display.
            itemRestList[i].transform.FindChild("Edge").gameObject.SetActive(false);

            // table data mismatch exception process.
            if(tableData[i].OptionType[0] == OptionTypeEnum.kHERO_FRAGMENT)
            {
                // Hero fragment entries do not use their own IconID. IconTexture shows the icon of
                // item 81991 from the item atlas, and IconTexture2 shows hero 11991 from the hero
                // atlas.
                GameObject icon_item = itemRestList[i].transform.FindChild("IconTexture").gameObject;
                icon_item.GetComponent<UISprite>().atlas = LinkObjects.Instance.ItemAtlas;
                icon_item.GetComponent<UISprite>().spriteName = ItemTable.GetProperty(81991).IconID;

                GameObject icon_hero = itemRestList[i].transform.FindChild("IconTexture2").gameObject;
                icon_hero.GetComponent<UISprite>().atlas = LinkObjects.Instance.HeroAtlas;
                icon_hero.GetComponent<UISprite>().spriteName = HeroTable.GetProperty(11991).IconID;
            }
            else
            {
                // AtlasType selects the atlas: true uses ItemAtlasPlus and false uses ItemAtlas.
                // The IconID is then looked up in that atlas.
                itemRestList[i].transform.FindChild("IconTexture").GetComponent<UISprite>().atlas = (tableData[i].AtlasType)? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                itemRestList[i].transform.FindChild("IconTexture").GetComponent<UISprite>().spriteName = tableData[i].IconID;
            }
            // The count label reads "x" followed by the number. For example, a count of 3 gives
            // "x3".
            itemRestList[i].transform.FindChild("count").GetComponent<UILabel>().text = string.Format("x{0}", tableCount[i]);

            itemRestList[i].transform.FindChild("IconName").GetComponent<UILabel>().text = tableData[i].name;
// this process use only kill material gets
            if(tableCount[i] == 0)
            {
                // Zero counts hide their icon.
                itemRestList[i].gameObject.SetActive(false);
            }
            else
            {
                itemRestList[i].gameObject.SetActive(true);

                // 아이템 획득이 0 인데 재료가 있을경우 두 번째 슬롯 기준으로 정렬
                Vector3 posCheck = itemRestList[itemRestList.Count > 1 ? 1 : 0].transform.localPosition;
                // When the first slot has a zero count, every visible icon except slot 1 is
                // shifted one cell left from slot 1's position. Example: counts [0, 2, 5] hide
                // icon 0, leave icon 1 where the grid put it, and move icon 2 to icon 1's x plus
                // one cellWidth.
                if(tableCount[0] == 0 && i != 1)
                {
                    itemRestList[i].transform.localPosition = new Vector3(posCheck.x + itemListsPanel.cellWidth * (i - 1), posCheck.y, posCheck.z);
                    itemListsPanel.Reposition();
                }


            }
        }

        // Resets the scroll view and forces a fixed panel position and clip offset on every
        // display, so a view scrolled earlier does not carry over.
        dragPanel.ResetPosition();
        dragPanel.transform.localPosition = new Vector3(0f, -3f, 0f);
        dragPanel.GetComponent<UIPanel>().clipOffset = new Vector2(-2f, 0f);
        // The caller's text is shown in the reward window label, not in _message.
        desItemLabel.text = str;

        if(okButtonLabel == null)
            _okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        else 
            _okButtonLabel.text = okButtonLabel;

        _cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
        // Cancel target and function fall back on their own: a null target uses this object and a
        // null function uses OnCloseButtonClick. One can be overridden without the other.
        if(cancleTarget == null)
            _cancelButtonMessage.target = this.gameObject;
        else _cancelButtonMessage.target = cancleTarget;
        
        if(cancleFunction == null)
            _cancelButtonMessage.functionName = "OnCloseButtonClick";
        else _cancelButtonMessage.functionName = cancleFunction;

        _okButtonMessage.target = target;
        _okButtonMessage.functionName = fuctionName;
        
        // IsSEA builds enlarge the background and the description label and move them to fixed
        // spots. ClearMessageBox does not restore these, so they stay for later boxes.
        if(ClientSocket.Instance.IsSEA)
        {
            dny_Background.gameObject.transform.localPosition = new Vector3(0f, 37.9f, 0f);
            dny_Background.width = 532;
            dny_Background.height = 275;
            desItemLabel.height = 58;
            desItemLabel.gameObject.transform.localPosition = new Vector3(-1f , 145.8f, 0f);
        }

        NGUITools.SetActive(this.gameObject, true);
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, true);


    }


    //수련소 전용
	public void PushMessageBoxDisplayGhostTrainItems(string str, string okButtonLabel,
                                            List<ItemTableData> tableData, List<int> tableCount)
    {
        // 20151202 same message check
        if(!_message.text.Equals(str) &&  this.gameObject.activeInHierarchy)
        {
            // Same in-place replacement rule. As in the other item display, _message.text is not
            // written here.
            b_IsChangeBeforeHide = true;
        }
        else
        {
            if(this.gameObject.activeInHierarchy) return;
        }

		ClearMessageBox();
        itemsWin.SetActive(true);

        // Replaces the window title with the sweep reward text. The next ClearMessageBox puts the
        // generic back title back.
        if(achieveLabel !=null)
            achieveLabel.text = InGameMessageTable.GetPropertyFromLanguage("GhostTrain_Sweep_Reward");

		// Both buttons are set to x = ±144 here, but cancel is hidden at the end and OK is
		// centered again further down.
		_okButton.transform.localPosition = new Vector3(144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
		_cancelButton.transform.localPosition = new Vector3(-144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
        
        if(itemRestList == null)
            itemRestList = new List<GameObject>();

        for(int i = 0; i < tableCount.Count; ++i)
        {
            itemRestList.Add(NGUITools.AddChild(itemListsPanel.gameObject, itemIcon));
        }

        itemListsPanel.Reposition();
        for(int i = 0; i < tableCount.Count; ++i)
        {
            Vector3 pos = itemRestList[0].transform.localPosition;

            // Unlike the other item display, every icon after the first is spaced evenly from icon
            // 0. No counts are checked and zero counts are not hidden.
            if(i != 0)
                itemRestList[i].transform.localPosition = new Vector3(pos.x + itemListsPanel.cellWidth * i, pos.y, pos.z);

            if(tableData[i] == null) continue; // check item list have null slot

            // The grade frame is shown in this display and filled from the entry's grade below.
            itemRestList[i].transform.FindChild("Edge").gameObject.SetActive(true);

            // table data mismatch exception process.
            if(tableData[i].OptionType[0] == OptionTypeEnum.kHERO_FRAGMENT)
            {
                // Hero fragments take their icon and grade frame from the hero whose id is the
                // entry's first OptionPoint, using the hero atlas.
                GameObject icon_item = itemRestList[i].transform.FindChild("IconTexture").gameObject;
                icon_item.GetComponent<UISprite>().atlas = LinkObjects.Instance.HeroAtlas;
                icon_item.GetComponent<UISprite>().spriteName = HeroTable.GetProperty(tableData[i].OptionPoint[0]).IconID;
                itemRestList[i].transform.FindChild("Edge").GetComponent<UISprite>().spriteName = HeroTable.GetProperty(tableData[i].OptionPoint[0]).GetGradeSpriteName();
            }
            else
            {
                itemRestList[i].transform.FindChild("IconTexture").GetComponent<UISprite>().atlas = (tableData[i].AtlasType)? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                itemRestList[i].transform.FindChild("IconTexture").GetComponent<UISprite>().spriteName = tableData[i].IconID;
                // Non-fragment items use their own grade sprite, obtained with
                // GetGradeSpriteName(false).
                itemRestList[i].transform.FindChild("Edge").GetComponent<UISprite>().spriteName = tableData[i].GetGradeSpriteName(false);
            }
            itemRestList[i].transform.FindChild("count").GetComponent<UILabel>().text = string.Format("x{0}", tableCount[i]);

            itemRestList[i].transform.FindChild("IconName").GetComponent<UILabel>().text = tableData[i].name;
        }

        dragPanel.ResetPosition();
        dragPanel.transform.localPosition = new Vector3(0f, -3f, 0f);
        dragPanel.GetComponent<UIPanel>().clipOffset = new Vector2(-2f, 0f);
        desItemLabel.text = str;

        // No OK target is set, so the OK click keeps ClearMessageBox's default and simply closes
        // the box.
        if(okButtonLabel == null)
        {
            _okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        }
        else 
        {
            _okButtonLabel.text = okButtonLabel;
        }
        
        // With cancel hidden, OK is moved back to the center after the earlier x = 144 placement.
        _okButton.transform.localPosition = new Vector3(0, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
        
        if(ClientSocket.Instance.IsSEA)
        {
            dny_Background.gameObject.transform.localPosition = new Vector3(0f, 37.9f, 0f);
            dny_Background.width = 532;
            dny_Background.height = 275;
            desItemLabel.height = 58;
            desItemLabel.gameObject.transform.localPosition = new Vector3(-1f , 145.8f, 0f);
        }
        NGUITools.SetActive(this.gameObject, true);
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, false);
    }
    
    /// <summary>
    /// 예/아니오 버튼을 각각 커스터마이징 하며 target object와 함수명을 파라미터로 호출 할 수 있다. 
    /// 예 버튼을 눌렀을 때 다른 함수 처리가 필요한 경우 사용
    /// </summary>
    public void PushMessageBox(string str, GameObject target, string fuctionName, string okButtonLabel, GameObject cancelTarget, string cancelFunctionName, string cancelButtonLabel)
    {
        // 20151202 same message check
        if(!_message.text.Equals(str) &&  this.gameObject.activeInHierarchy)
        {
            // Same in-place replacement rule as the other two-button pushes.
            b_IsChangeBeforeHide = true;
        }
        else
        {
            if(this.gameObject.activeInHierarchy) return;
        }


		ClearMessageBox();
        // ConnectUI is hidden here as well, with the same check on its Instance as the call
        // inside ClearMessageBox.
        if(ConnectUI.Instance)
            ConnectUI.Instance.Hide();

		// Fixed positions here: OK at x = 114 and cancel at x = -144, with cancel on the OK
		// button's row.
		_okButton.transform.localPosition = new Vector3(114, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
		_cancelButton.transform.localPosition = new Vector3(-144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
		_message.text = str;
		
		if(okButtonLabel == null)
			_okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
		else 
            _okButtonLabel.text = okButtonLabel;
			
		// Only null falls back to the localized "Cancel", the same rule as the OK label.
		if(cancelButtonLabel == null)
			_cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
		else 
            _cancelButtonLabel.text = cancelButtonLabel;
			
		_okButtonMessage.target = target;
		_okButtonMessage.functionName = fuctionName;

		// Both handlers are taken as given with no fallback. A null cancelTarget or
		// cancelFunctionName is stored as is.
		_cancelButtonMessage.target = cancelTarget;
		_cancelButtonMessage.functionName = cancelFunctionName;

        NGUITools.SetActive(this.gameObject, true);
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, true);
    }
    
    /// <summary>
    /// 상점 전용 메시지박스 출력 함수
    /// 
    /// price icon : 달러 표시는 Mk2Atlas_Common 의 dnc_S_dollar / 바우처 표시는 Mk2Atlas_Common 의 icon_hero_point
    /// </summary>
    public void PushMessageBox(string priceIconStr, string price, GameObject target, string functionName, string okButtonLabel)
    {
        // Purchase confirmation. It fills the shop panel, then delegates to the four-argument
        // overload with empty text, so only the shop panel's labels carry content.
        if(gameObject.activeInHierarchy) return;
        
        // The panel is enabled and _isShopUI set before the delegated ClearMessageBox runs. That
        // clear sees the flag and leaves the panel on.
        _shopMessageBox.SetActive(true);
        _isShopUI = true;
        
        _shopPriceIconImage.spriteName = priceIconStr;
        _shopPriceLabel.text = price;
        _shopAskBuyText.text = InGameMessageTable.GetPropertyFromLanguage("MessageBoxUI_Shop_AskBuy_Text");
        
        // The product name comes from DrawUI's active product while DrawUI is shown, and otherwise
        // from ShopUI's active product. The suffix text is appended to it.
        if(DrawUI.Instance.isShow == false)
        {
            _shopProductName.text = ShopUI.Instance.GetActiveProduct().Name + InGameMessageTable.GetPropertyFromLanguage("MessageBoxUI_ShopProductName");
        }
        else
        {
            _shopProductName.text = DrawUI.Instance.GetActiveProduct().Name + InGameMessageTable.GetPropertyFromLanguage("MessageBoxUI_ShopProductName");
        }
        
        // The delegated call sets the cancel label and routing again, taking the label from
        // InGameSystemMessage.
        _cancelButtonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
        _cancelButtonMessage.target = this.gameObject;
        _cancelButtonMessage.functionName = "OnCloseButtonClick";  
        
        // Passing string.Empty means the delegated same-message check compares against empty text.
        // The box is known to be hidden at this point, so the call goes ahead.
        PushMessageBox(string.Empty, target, functionName, okButtonLabel);
    }
    
    /// <summary>
    /// Same flow as the previous shop overload, with the product name passed in instead of read
    /// from ShopUI or DrawUI.
    /// </summary>
    public void PushMessageBox(string priceIconStr, string productName, string price, GameObject target, string functionName, string okButtonLabel)
    {
        if(gameObject.activeInHierarchy) return;
        
        _shopMessageBox.SetActive(true);
        _isShopUI = true;
        
        _shopPriceIconImage.spriteName = priceIconStr;
        _shopPriceLabel.text = price;
        _shopAskBuyText.text = InGameMessageTable.GetPropertyFromLanguage("MessageBoxUI_Shop_AskBuy_Text");
        _shopProductName.text = productName + InGameMessageTable.GetPropertyFromLanguage("MessageBoxUI_ShopProductName");
        
        _cancelButtonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
        _cancelButtonMessage.target = this.gameObject;
        _cancelButtonMessage.functionName = "OnCloseButtonClick";  
        
        PushMessageBox(string.Empty, target, functionName, okButtonLabel);
    }

    /// <summary>
    /// Shop confirmation for effect products. It swaps the product image inside the shop panel
    /// before showing it.
    /// </summary>
    public void PushMessageBoxForEffect(string priceIconStr, string price, GameObject target, string functionName, string okButtonLabel, string productImage)
    {
        if(gameObject.activeInHierarchy) return;
        
        _isShopUI = true;
        
        _shopPriceIconImage.spriteName = priceIconStr;
        _shopPriceLabel.text = price;
        _shopAskBuyText.text = InGameMessageTable.GetPropertyFromLanguage("MessageBoxUI_Shop_AskBuy_Text");
        
        _cancelButtonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
        _cancelButtonMessage.target = this.gameObject;
        _cancelButtonMessage.functionName = "OnCloseButtonClick";

        if(_shopMessageBox !=null)
        {
            // Every child UISprite named "Sprite_Item" gets the given sprite name. The other
            // children keep theirs.
            UISprite[] childSprites = _shopMessageBox.GetComponentsInChildren<UISprite>();
            for(int i = 0; i < childSprites.Length; ++i)
            {
                if(childSprites[i].name == "Sprite_Item")
                    childSprites[i].spriteName = productImage;
            }
        }
        else
        {
            Debug.Log("no messagebox");
        }
        
        // The panel is enabled just before the delegated call, with _isShopUI already true, so the
        // ClearMessageBox inside keeps it visible.
        _shopMessageBox.SetActive(true);
        
        PushMessageBox(string.Empty, target, functionName, okButtonLabel);
    }

    /// <summary>
    /// 계정 레벨업 전용 상자
    /// </summary>
    public void PushMessageBoxForAccount()
    {
        // Account level-up box with the plain message label turned off. OK closes through the
        // default routing and cancel goes to WaitMoveToTownLobby.
        if(gameObject.activeInHierarchy) return;
        
        // The panel is enabled and flagged before ClearMessageBox so that clear keeps it on, the
        // same pattern as the shop flag.
        _accountLevelUpBox.SetActive(true);
        _isAccountLevelUpUI = true;

        if(_textLevelUpTitle !=null)
            _textLevelUpTitle.text = InGameMessageTable.GetPropertyFromLanguage("AccountLevel");
        
        ClearMessageBox();
        // Done after ClearMessageBox, which always turns _message back on.
        _message.enabled = false;
        NGUITools.SetActive(this.gameObject, true);
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, true);
        
        // Recaptures the button positions right after ClearMessageBox has restored them, so the
        // saved defaults stay the prefab layout rather than the ±132 spots set next.
        _saveOKButtonPos = _okButton.transform.localPosition;
        _saveCancelButtonPos = _cancelButton.transform.localPosition;

        // Two buttons at x = ±132 on y = -155, each keeping its own z.
        _okButton.transform.localPosition = new Vector3(132, -155, Instance._okButton.gameObject.transform.localPosition.z);
        _okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");

        _cancelButton.transform.localPosition = new Vector3(-132, -155, Instance._cancelButton.gameObject.transform.localPosition.z);
        _cancelButtonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Label_MessageBoxUI_GoTo_Lobby");

        if(_cancelButtonMessage !=null)
        {
            _cancelButtonMessage.target = this.gameObject;
            // Cancel goes to WaitMoveToTownLobby on this object, which returns to the town lobby.
            _cancelButtonMessage.functionName = "WaitMoveToTownLobby";
        }

        if(AccountUI.Instance != null)
        {
            // Sets AccountUI's before and after levels both to the current account level and
            // clears its level-up flag, so AccountUI sees the level-up as handled.
            AccountUI.Instance._advBeforeLevel = UserInfo.Instance.UserInfoData.accountInfo.level;
            AccountUI.Instance._advAfterLevel =  UserInfo.Instance.UserInfoData.accountInfo.level;
            
            AccountUI.Instance._isAccountLevelUp = false;
        }
    }
    
    /// <summary>
    /// Goes back one step through TopInfoUI's back button when TopInfoUI exists.
    /// </summary>
    void GoToLobby()
    {
        if(TopInfoUI.Instance !=null)
            TopInfoUI.Instance.OnBackButtonClick();
    }

    /// <summary>
    /// 장비 교체 전용
    /// </summary>
    /// <param name="priceUnequip">Price unequip.</param>
    /// <param name="priceSell">Price sell.</param>
    public void PushMessageBoxForItemReplace(int priceUnequip, int priceSell)
    {
        // Equipment replacement box with unequip and sell choices and their prices.
        if(gameObject.activeInHierarchy) return;

        ClearMessageBox();
        // The box is activated before the basic frame is hidden. The shown order is
        // ClearMessageBox, then the box, then the panel.
        gameObject.SetActive(true);

        _itemReplaceBox.SetActive(true);
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }

        _txtItemReplaceTitle.text = InGameMessageTable.GetPropertyFromLanguage("_valueItemReplaceTitle");
        // Both confirm labels get the same localized text.
        _txtItemReplaceConfirms[0].text = InGameMessageTable.GetPropertyFromLanguage("_valueItemReplaceConfirms");
        _txtItemReplaceConfirms[1].text = InGameMessageTable.GetPropertyFromLanguage("_valueItemReplaceConfirms");
        // Prices are formatted with "N0", so 12345 becomes "12,345" under a culture that uses
        // comma group separators.
        _lblItemReplaceSell.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueItemReplaceSell"), priceSell.ToString("N0"));
        _lblItemReplaceUnEquip.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueItemReplaceUnEquip"), priceUnequip.ToString("N0"));
        // Unequip is clickable only when current gold covers its price. Example: a price of 500
        // with 400 gold disables it. It is also disabled when UserInfo is missing.
        if(UserInfo.Instance !=null && priceUnequip <= UserInfo.Instance.UserInfoData.gold)
            _btnItemReplaceUnEquip.isEnabled = true;
        else
            _btnItemReplaceUnEquip.isEnabled = false;
    }

    /// <summary>
    /// 친구 요청 메시지창
    /// </summary>
    public void PushMessageBoxForRequestFriend(bool isAskRequest, string msg, string userName)
    {
        // Chat friend-request box. An empty or null msg shows nothing. For an ask request, msg
        // holds the target user id and userName holds the name shown.
        if(gameObject.activeInHierarchy) return;
        
        if(!string.IsNullOrEmpty(msg))
        {
            ClearMessageBox();
            gameObject.SetActive(true);
            
            _chatRequestFriendBox.SetActive(true);
            
            if(_basicMessageObjs !=null)
            {
                for(int i = 0; i < _basicMessageObjs.Length; ++i)
                {
                    if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                        _basicMessageObjs[i].gameObject.SetActive(false);
                }
            }
            
            // Ask request: cancel and request buttons are shown, and the id is kept for
            // OnClickSendRequestFriend.
            if(isAskRequest) // ask request
            {
                if(!string.IsNullOrEmpty(userName))
                {
                    _btnChatRequestOK.gameObject.SetActive(false);
                    _btnChatRequestCancle.gameObject.SetActive(true);
                    _btnChatRequestFriend.gameObject.SetActive(true);
                    
                    _txtChatRequestCancle.text = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxCancle");
                    _txtChatRequestFriend.text = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxRequestFriend");
                    
                    _strChatRequestUserId = msg;
                    _lblChatRequestFriendMsg.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxRequestFriendLbl"), userName);
                }
                else
                {
                    // With no user name there is nothing to ask, so the panel is hidden again and
                    // the box closes at once.
                    _chatRequestFriendBox.SetActive(false);
                    OnCloseButtonClick();
                }
            }
            else
            {
                // Not an ask request: msg is shown as plain text with only an OK button.
                _btnChatRequestOK.gameObject.SetActive(true);
                _btnChatRequestCancle.gameObject.SetActive(false);
                _btnChatRequestFriend.gameObject.SetActive(false);
                
                _txtChatRequestOK.text = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxOK");
                _lblChatRequestFriendMsg.text = msg;
            }
        }
    }

    /// <summary>
    /// Plunder speed explanation. It reads the icon and sub name from ShopUI's active product, so
    /// ShopUI must have an active product when this is called.
    /// </summary>
    public void PushMessageBoxForPlunderSpeed(ItemTableData itemData)
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);
        
        _shopMessageBox.SetActive(false);
        // The flag is set after this call's ClearMessageBox, so it stays true and makes the next
        // ClearMessageBox skip hiding the shop panel once. The panel is already turned off just
        // above.
        _isShopUI = true;
        
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, false);
        // Single OK button centered on x = 0. Its routing stays at ClearMessageBox's close
        // default.
        _okButton.transform.localPosition = new Vector3(0, _okButton.gameObject.transform.localPosition.y, Instance._okButton.gameObject.transform.localPosition.z);
        _okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        
        _plunderSpeedBox.gameObject.SetActive(true);

        if(_image_plunderSpeedIcon !=null)
            _image_plunderSpeedIcon.spriteName = ShopUI.Instance.GetActiveProduct().SellItemIcon;

        if(_label_plunderSpeedName !=null)
            _label_plunderSpeedName.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("TextPlunderSpeedExplean01"), itemData.Name + " " + ShopUI.Instance._activeProductData.SubName);
        
        if(_label_plunderSpeedExplan !=null)
            _label_plunderSpeedExplan.text = InGameMessageTable.GetPropertyFromLanguage("TextPlunderSpeedExplean02");
    }

    /// <summary>
    /// Shows the shop material panel in place of the basic frame. There are no buttons or labels to
    /// fill, and the panel's own buttons handle closing.
    /// </summary>
    public void PushMessageBoxForShopMaterial()
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);
        
        _shopMessageBox.SetActive(false);
        _isShopUI = true;
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }
        
        _shopMaterialBox.gameObject.SetActive(true);
    }

    public GameObject sprite_be_attack;
    public UILabel label_be_attack;
    public UISprite dny_Background;
    int count;
    public void PushMessageBoxForBeAttack(string msg)
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }
        // Resets the counter when a new attack banner starts.
        count = 0;
        sprite_be_attack.SetActive(true);
        // Turns off the box's own collider so the full-screen box stops catching touches while the
        // banner animation plays. This object must have a BoxCollider.
        gameObject.GetComponent<BoxCollider>().enabled = false;
        label_be_attack.text = msg;
        // The banner always starts at y = 200 before its animation plays.
        sprite_be_attack.transform.localPosition = new Vector3(0f, 200f, 0f);
        sprite_be_attack.GetComponent<Animation>().Play();
    }
    /// <summary>
    /// Same flow as PushMessageBoxForShopMaterial, with the Bubu panel.
    /// </summary>
    public void PushMessageBoxForShopMaterialBubu()
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);
        
        _shopMessageBox.SetActive(false);
        _isShopUI = true;
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }
        
        _shopMaterialBubu.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same flow as PushMessageBoxForShopMaterial, with the Cube panel.
    /// </summary>
    public void PushMessageBoxForShopMaterialCube()
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);
        
        _shopMessageBox.SetActive(false);
        _isShopUI = true;
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }
        
        _shopMaterialCube.gameObject.SetActive(true);
    }

    /// <summary>
    /// Monthly package box. Its OK button calls the caller's target method. The panel's
    /// UIButtonMessage is outside ClearMessageBox's reset, so each push sets it.
    /// </summary>
    public void PushMessageBoxForShopUIMonthEvent(GameObject target, string functionName)
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);
        
        _shopMessageBox.SetActive(false);
        _isShopUI = true;

        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }
        
        _shopUI_Package_Box.gameObject.SetActive(true);

        if(_btn_Month_Package_Ok !=null)
        {
            // Skipped when the button is not assigned, so the panel still shows but its OK click
            // is not rerouted.
            _btn_Month_Package_Ok.target = target;
            _btn_Month_Package_Ok.functionName = functionName;
        }
    }

    /// <summary>
    /// 친구 요청 보내기
    /// </summary>
    public void OnClickSendRequestFriend()
    {
        // Sends a friend request for the stored user id and waits for the server reply. An empty
        // id sends nothing, but the panel still closes.
        if(!string.IsNullOrEmpty(_strChatRequestUserId))
        {
            CPacket msg = new CPacket();
            C2S_FriendRequest pg = new C2S_FriendRequest();
            pg.friend_request_user_uid = _strChatRequestUserId;
            msg.AddBsonPacket(pg, PacketType.Friend_Request_Other);
            ClientSocket.Instance.SendPacketWaitRequest(msg);

            // Tells SomeoneUI to disable its request action after sending, so the same user is not
            // asked twice from there.
            if(SomeoneUI.Instance !=null)
                SomeoneUI.Instance.DisableRequestFriend();
        }

        _chatRequestFriendBox.SetActive(false);
        OnCloseButtonClick();
    }

    /// <summary>
    /// 차단하기
    /// </summary>
    public void OnClickSendShieldUser()
    {
        // Sends the block request for the stored id. As with friend requests, an empty id skips
        // sending and the box still closes.
        if(!string.IsNullOrEmpty(_strChatShieldUserId))
        {
            CPacket msg = new CPacket();
            C2S_ChatShieldAdd pg = new C2S_ChatShieldAdd();
            pg.user_uid = _strChatShieldUserId;
            msg.AddBsonPacket(pg, PacketType.Chat_Shield_Add);
            ClientSocket.Instance.SendPacketWaitRequest(msg);
        }

        _chatShieldUserBox.SetActive(false);
        OnCloseButtonClick();
    }

    /// <summary>
    /// Game option box. It shows only when both title and msg are non-empty, and otherwise the call
    /// does nothing.
    /// </summary>
    public void PushMessageBoxForGameOption(string title, string msg, MonoBehaviour target, string method, string strOK)
    {
        if(gameObject.activeInHierarchy) return;
        
        if(!string.IsNullOrEmpty(title) && !string.IsNullOrEmpty(msg))
        {
            ClearMessageBox();
            gameObject.SetActive(true);
            
            _gameOptionBox.SetActive(true);
            
            if(_basicMessageObjs !=null)
            {
                for(int i = 0; i < _basicMessageObjs.Length; ++i)
                {
                    if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                        _basicMessageObjs[i].gameObject.SetActive(false);
                }
            }

            _lblGameOptionTitle.text = title;
            _lblGameOptionExplain.text = msg;

            _txtGameOptionClose.text = InGameMessageTable.GetPropertyFromLanguage("_txtGameOptionMsgBtnClose");
            // Captures the close button's layout position on first use, before any centering
            // changes it.
            if(_pstGameOptionClose == Vector3.zero)
            {
                _pstGameOptionClose = _btnGameOptionClose.transform.localPosition;
            }

            // An OK button appears only when a target, a method name and an OK label are all
            // given. The close button then goes back to its captured side position.
            if(target != null && !string.IsNullOrEmpty(method) && !string.IsNullOrEmpty(strOK))
            {
                _btnGameOptionOK.gameObject.SetActive(true);
                _btnGameOptionClose.transform.localPosition = _pstGameOptionClose;
                EventDelegate evt = new EventDelegate();
                evt.Set(target, method);
                // Clearing first replaces the previous push's delegate instead of adding to it, so
                // one click calls only the current target.
                _btnGameOptionOK.onClick.Clear();
                _btnGameOptionOK.onClick.Add(evt);
                _lblGameOptionOK.text = strOK;
            }
            else
            {
                _btnGameOptionOK.gameObject.SetActive(false);
                // OK is hidden, so close is centered on x = 0 at its captured height.
                _btnGameOptionClose.transform.localPosition = new Vector3(0f, _pstGameOptionClose.y, _pstGameOptionClose.z);
            }
        }
    }

    /// <summary>
    /// VIP purchase popup. Unlike the game option box it shows even with empty title or text.
    /// </summary>
    public void PushMessageBoxForVipBuyPopup(string title, string msg, MonoBehaviour target, string method, string strOK)
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);

        _vipUIBuyPopup.SetActive(true);
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }
        
        // Also resets the game option close label to "Cancel", even though that panel stays hidden
        // here.
        _txtGameOptionClose.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
        _label_VipUIBuyPopupTitle.text = title;
        _label_VipUIBuyPopupText.text = msg;
        
        // Same three conditions as the game option OK. The close label is filled only in this
        // branch.
        if(target != null && !string.IsNullOrEmpty(method) && !string.IsNullOrEmpty(strOK))
        {
            _button_VipUIBuyPopupOK.gameObject.SetActive(true);
            EventDelegate evt = new EventDelegate();
            evt.Set(target, method);
            // Clear then Add leaves exactly one click handler.
            _button_VipUIBuyPopupOK.onClick.Clear();
            _button_VipUIBuyPopupOK.onClick.Add(evt);
            _label_VipUIBuyPopupOK.text = strOK;
            _label_VipUIBuyPopupClose.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
        }
        else
        {
            _button_VipUIBuyPopupOK.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Plain one-button message, then left-aligned and narrowed to 90 percent of the prefab width.
    /// Example: a width of 600 becomes 540. ClearMessageBox restores width and alignment on the
    /// next push.
    /// </summary>
    public void PushMessageBoxForHeroInfoCheck(string msg)
    {
        if(gameObject.activeInHierarchy) return;
        
        PushMessageBox(msg);
        
        if(_message !=null)
        {
            _message.alignment = NGUIText.Alignment.Left;
            _message.width = (int)(_mainLabelWidth * 0.9);
        }
    }

    /// <summary>
    /// Index in _basicMessageObjs of the frame that the extend inventory box hides.
    /// </summary>
    private static int BASIC_MESSAGE_BACKGROUND_MESH = 4;
    /// <summary>
    /// Extend inventory offer. It appears only for a positive price, and only while HeroListUI or
    /// HeroUIEquipList is open. HeroListUI is checked first.
    /// </summary>
    public void PushMessageBoxForExtendInven(int priceCount, int invenCount)
    {
        if(gameObject.activeInHierarchy) return;

        if(0 < priceCount)
        {
            if(HeroListUI.Instance !=null && HeroListUI.Instance.gameObject.activeSelf == true)
            {
                string str = string.Empty;

                ClearMessageBox();
                _okButton.transform.localPosition = new Vector3(144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
                _cancelButton.transform.localPosition = new Vector3(-144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
                
                _okButtonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Buy");
                _cancelButtonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
                
                // The Buy click calls OnExtendInventory on whichever list is open. Cancel keeps
                // whatever routing it had before, because this method never sets it.
                _okButtonMessage.target = HeroListUI.Instance.gameObject;
                _okButtonMessage.functionName = "OnExtendInventory";
                
                gameObject.SetActive(true);

                _extendInventoryBox.SetActive(true);
                // Turns off the message label's GameObject. ClearMessageBox resets only
                // _message.enabled, so the GameObject comes back only if it is one of
                // _basicMessageObjs.
                _message.gameObject.SetActive(false);

// testing extend inventory ui fix, hide basicmessageframe
                if(BASIC_MESSAGE_BACKGROUND_MESH < _basicMessageObjs.Length)
                {
                    if(_basicMessageObjs[BASIC_MESSAGE_BACKGROUND_MESH] != null)
                    {
                        _basicMessageObjs[BASIC_MESSAGE_BACKGROUND_MESH].SetActive(false);
                    }
                }

                str = InGameMessageTable.GetPropertyFromLanguage("HeroListUI_ExtendInvenTitle");
                // Each localized text is applied only when it is non-empty and its label is
                // assigned. Otherwise the label keeps its previous text.
                if(!string.IsNullOrEmpty(str) && _lblExtendInventoryTitle != null)
                    _lblExtendInventoryTitle.text = str;
                
                str = InGameMessageTable.GetPropertyFromLanguage("HeroListUI_ExtendInvenExplain");
                // The explain text is formatted with the price as {0} and the inventory count as
                // {1}.
                if(!string.IsNullOrEmpty(str) && _lblExtendInventoryExplain != null)
                    _lblExtendInventoryExplain.text = string.Format(str, priceCount, invenCount);

                str = InGameMessageTable.GetPropertyFromLanguage("HeroListUI_ExtendInvenNotice");
                if(!string.IsNullOrEmpty(str) && _lblExtendInventoryNotice != null)
                    _lblExtendInventoryNotice.text = str;
            }
            else if(HeroUIEquipList.Instance !=null && HeroUIEquipList.Instance.gameObject.activeSelf == true)
            {
                string str = string.Empty;
                
                ClearMessageBox();
                _okButton.transform.localPosition = new Vector3(144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
                _cancelButton.transform.localPosition = new Vector3(-144, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
                
                _okButtonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Buy");
                _cancelButtonLabel.text = InGameMessageTable.GetPropertyFromLanguage("Cancel");
                
                // Same layout and text as the HeroListUI branch, with the OK click sent to
                // HeroUIEquipList.
                _okButtonMessage.target = HeroUIEquipList.Instance.gameObject;
                _okButtonMessage.functionName = "OnExtendInventory";
                
                gameObject.SetActive(true);
                
                _extendInventoryBox.SetActive(true);
                _message.gameObject.SetActive(false);
                
                // testing extend inventory ui fix, hide basicmessageframe
                if(BASIC_MESSAGE_BACKGROUND_MESH < _basicMessageObjs.Length)
                {
                    if(_basicMessageObjs[BASIC_MESSAGE_BACKGROUND_MESH] != null)
                    {
                        _basicMessageObjs[BASIC_MESSAGE_BACKGROUND_MESH].SetActive(false);
                    }
                }
                
                str = InGameMessageTable.GetPropertyFromLanguage("HeroListUI_ExtendInvenTitle");
                if(!string.IsNullOrEmpty(str) && _lblExtendInventoryTitle != null)
                    _lblExtendInventoryTitle.text = str;

                str = InGameMessageTable.GetPropertyFromLanguage("HeroListUI_ExtendInvenExplain");
                if(!string.IsNullOrEmpty(str) && _lblExtendInventoryExplain != null)
                    _lblExtendInventoryExplain.text = string.Format(str, priceCount, invenCount);
                    
                str = InGameMessageTable.GetPropertyFromLanguage("HeroListUI_ExtendInvenNotice");
                if(!string.IsNullOrEmpty(str) && _lblExtendInventoryNotice != null)
                    _lblExtendInventoryNotice.text = str;
            }
        }
    }

    /// <summary>
    /// show box for event shop
    /// </summary>
    public void PushMessageBoxForEventShop(int id)
    {
        // Event shop box. The box is shown first, and the event panel fills itself from the given
        // id.
        if(gameObject.activeInHierarchy) return;

        ClearMessageBox();
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }
        
        gameObject.SetActive(true);
        
        // Setup receives only the id. Its own panel is hidden again by the next ClearMessageBox.
        _eventShopMsgBox.Setup(id);
    }

    /// <summary>
    /// 사용자 차단 메시지창
    /// </summary>
    public void PushMessageBoxForShieldUser(string userid)
    {
        // Block-user confirmation. It changes form when the user is already on the block list.
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);
        
        _chatShieldUserBox.SetActive(true);
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }

        _txtChatShieldCancle.text = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxCancle");
        _txtChatShieldOK.text = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxOK");
        _txtChatAlreadyShieldCancle.text = InGameMessageTable.GetPropertyFromLanguage("_valueMessgeBoxOK");

        // 이미 차단된 사용자든 체크
        for(int i = 0; i < UserInfo.Instance.ShieldList.shield_list.Length; ++i)
        {
            // Linear scan of the block list by user id. The first match switches to the "already
            // blocked" form with only a close button, and returns.
            if(UserInfo.Instance.ShieldList.shield_list[i].user_uid == userid)
            {
                _btnChatShieldOK.gameObject.SetActive(false);
                _btnChatShieldCancle.gameObject.SetActive(false);
                _btnChatAlreadyShieldCancle.gameObject.SetActive(true);

                _lblChatShieldUserMsg.text = InGameMessageTable.GetPropertyFromLanguage("AlreadyShieldPlayer");

                _strChatShieldUserId = userid;

                return;
            }
        }

        // No match, so OK and cancel are shown with the confirm text. OK leads to
        // OnClickSendShieldUser.
        _btnChatShieldOK.gameObject.SetActive(true);
        _btnChatShieldCancle.gameObject.SetActive(true);
        _btnChatAlreadyShieldCancle.gameObject.SetActive(false);
        
        _lblChatShieldUserMsg.text = InGameMessageTable.GetPropertyFromLanguage("ShieldAffirm");
        
        _strChatShieldUserId = userid;
    }

    /// <summary>
    /// Resets the box to its plain layout before each push. It hides the reward window, destroys
    /// old icons, restores button positions, label width and alignment, and consumes the two
    /// one-shot panel flags. It turns the basic frame back on, hides most variant panels, drops
    /// UIButton click delegates and points OK back at OnCloseButtonClick. Cancel routing is not
    /// reset here.
    /// </summary>
    private void ClearMessageBox()
    {
        if(itemsWin != null)
        {
            itemsWin.SetActive(false);
        }
        // Undoes the ghost train sweep title.
        if(achieveLabel !=null)
            achieveLabel.text = InGameMessageTable.GetPropertyFromLanguage("CommonUI_BackTitle_Text");
        ClearitemRestList();
        // Positions are restored before any push moves the buttons, so offsets never stack.
        // Example: OK saved at x = 0 and moved to 144 comes back to 0 first.
        _okButton.transform.localPosition = _saveOKButtonPos;
        _cancelButton.transform.localPosition = _saveCancelButtonPos;

        // Hides the connection indicator whenever a box is prepared.
        if(ConnectUI.Instance)
        {
            ConnectUI.Instance.Hide();
        }

        // Flag consumption: true means the caller just enabled the shop panel and it must stay on.
        // Either way the flag ends false, so the following clear hides the panel.
        if(_shopMessageBox != null && _isShopUI == false)
        {
            _shopMessageBox.SetActive(false);
        }
        _isShopUI = false;

        // Same one-shot logic for the account level-up panel.
        if(_accountLevelUpBox != null && _isAccountLevelUpUI == false)
        {
            _accountLevelUpBox.SetActive(false);
        }
        _isAccountLevelUpUI = false;

        // Re-enables the label that PushMessageBoxForAccount disables.
        if(_message.enabled == false)
            _message.enabled = true;

        if(_itemReplaceBox != null && _itemReplaceBox.activeSelf)
        {
            _itemReplaceBox.SetActive(false);
        }

        if(_chatRequestFriendBox != null && _chatRequestFriendBox.activeSelf)
        {
            _chatRequestFriendBox.SetActive(false);
        }

        if(_chatShieldUserBox != null && _chatShieldUserBox.activeSelf)
        {
            _chatShieldUserBox.SetActive(false);
        }

        if(_gameOptionBox != null && _gameOptionBox.activeSelf)
        {
            _gameOptionBox.SetActive(false);
        }

        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                // Reactivates only the frame pieces that variant panels turned off, restoring the
                // plain box for the next push.
                if(_basicMessageObjs[i] != null && !_basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(true);
            }
        }

        if(_shopMaterialBox != null && _shopMaterialBox.activeSelf)
        {
            _shopMaterialBox.SetActive(false);
        }

        if(_shopMaterialBubu != null && _shopMaterialBubu.activeSelf)
        {
            _shopMaterialBubu.SetActive(false);
        }

        if(_shopMaterialCube != null && _shopMaterialCube.activeSelf)
        {
            _shopMaterialCube.SetActive(false);
        }

        if(_plunderSpeedBox != null && _plunderSpeedBox.activeSelf)
        {
            _plunderSpeedBox.SetActive(false);
        }
        
        if(_shopUI_Package_Box != null && _shopUI_Package_Box.activeSelf)
        {
            _shopUI_Package_Box.SetActive(false);
        }

        // Undoes the narrower width and left alignment set by PushMessageBoxForHeroInfoCheck.
        if(_message.width != _mainLabelWidth)
        {
            _message.width = _mainLabelWidth;
        }

        if(_message.alignment != NGUIText.Alignment.Automatic)
        {
            _message.alignment = NGUIText.Alignment.Automatic;
        }
        // vip
        if(_vipUIBuyPopup !=null)
        {
            _vipUIBuyPopup.SetActive(false);
        }

        // extend inventory
        if (_extendInventoryBox !=null && _extendInventoryBox.activeSelf)
        {
            _extendInventoryBox.SetActive(false);
        }

        if (_eventShopMsgBox != null && _eventShopMsgBox.gameObject.activeSelf)
        {
            _eventShopMsgBox.gameObject.SetActive(false);
        }

        // Removes EventDelegate handlers added to the OK UIButton. The UIButtonMessage route is
        // then reset to this object's OnCloseButtonClick.
        _okButton.onClick.Clear();
        _okButtonMessage.target = this.gameObject;
        _okButtonMessage.functionName = "OnCloseButtonClick";
    }

    /// <summary>
    /// 창 끌 때의 처리를 담당한다.
    /// 확인을 눌렀건 취소를 눌렀건 전부 이곳으로 떨어진다. 
    /// </summary>
    public void OnCloseButtonClick()
    {
        // 20151202 same message check
        if( b_IsChangeBeforeHide)
        {
            // A push replaced the text while the box was open, so this close only consumes the
            // flag and the box stays on screen.
            b_IsChangeBeforeHide = false;
            return;
        }

        // Closing the box also hides FirstRechargeUI when it is open.
        if (FirstRechargeUI.Instance != null)
        {
            if (FirstRechargeUI.Instance.gameObject.activeSelf == true)
            {
                FirstRechargeUI.Instance.Hide();
            }
        }


        if(UserInfo.Instance.UserInfoData.accountInfo != null) // 계정 정보가 있는지 먼저 체크
        {
            //팀 대전
            if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("TeamMatchAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
            //약탈
            else if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PlunderAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
            //PVP
            else if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PvpArenaAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
        }

        // Hides the box through NGUITools, which ends this close.
        NGUITools.SetActive(this.gameObject, false);
    }

    /// <summary>
    /// 장비 교체 - 장비 해제
    /// </summary>
    public void OnClickItemReplaceUnEquip()
    {
        // Unequip choice: HeroUIEquipInfo replaces equipment with sell set to false, and the box
        // closes either way.
        if(HeroUIEquipInfo.Instance !=null)
            HeroUIEquipInfo.Instance.OnEquipReplace(false);
        
        OnCloseButtonClick();
    }

    /// <summary>
    /// 장비 교체 - 판매
    /// </summary>
    public void OnClickItemReplaceSell()
    {
        // Sell choice: same call with true, then the box closes.
        if(HeroUIEquipInfo.Instance !=null)
            HeroUIEquipInfo.Instance.OnEquipReplace(true);
        
        OnCloseButtonClick();
    }

    /// <summary>
    /// shop effect animation
    /// </summary>
    public void PlayAniOpenBox()
    {
        // Plays the "open_shop" clip on the effect box's legacy Animation component.
        _shopEffectBox.animation.Play("open_shop");
    }

    /// <summary>
    /// Direct hide that skips the b_IsChangeBeforeHide check and the FirstRechargeUI handling in
    /// OnCloseButtonClick.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancel target of the account level-up box. It closes the box outside tutorials, then brings
    /// the game back to the town lobby.
    /// </summary>
    void WaitMoveToTownLobby()
    {
        //팀 대전
        if (UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("TeamMatchAccountLevel").Note)
        {
        }
        //약탈
        else if (UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PlunderAccountLevel").Note)
        {
        }
        //PVP
        else if (UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PvpArenaAccountLevel").Note)
        {
        }

        // The box is closed only when no tutorial is running. During a tutorial it stays up for
        // the tutorial flow.
        if(TutorialUI.Instance !=null && TutorialUI.Instance.IsTutorial() == false)
        {
            if( this.gameObject.activeSelf )
            {
                this.gameObject.SetActive(false);
            }        
        }

        if (TopInfoUI.Instance != null)
        {
            // The lobby reload runs when TopInfoUI is not in the town lobby state, or when the
            // long help window is open. Otherwise the player is already in the lobby.
            if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownLobby ||
                (HelpUI_long.Instance != null && HelpUI_long.Instance.gameObject.activeSelf == true))
            {
                // Each open screen is hidden in turn so nothing from the previous state stays
                // visible over the reloaded lobby.
                if (QuestLobbyUI.Instance != null && QuestLobbyUI.Instance.gameObject.activeSelf == true)
                {
                    QuestLobbyUI.Instance.Hide();
                }
                if (TownBattleLobbyUI.Instance != null && TownBattleLobbyUI.Instance.gameObject.activeSelf == true)
                {
                    TownBattleLobbyUI.Instance.Hide();
                }

                if (HeroUIManager.Instance != null && HeroUIManager.Instance.gameObject.activeSelf == true)
                {
                    HeroUIManager.Instance.Hide();
                }

                if (TownLobbyUI.Instance != null && TownLobbyUI.Instance.gameObject.activeSelf == true)
                {
                    TownLobbyUI.Instance.Hide();
                }
                
                if (TownCastleInfoUI.Instance != null && TownCastleInfoUI.Instance.gameObject.activeSelf == true)
                {
                    TownCastleInfoUI.Instance.Hide();
                }
                
                if (TownObjectInfoUI.Instance != null && TownObjectInfoUI.Instance.gameObject.activeSelf == true)
                {
                    TownObjectInfoUI.Instance.Hide();
                }
                
                if (TownBattleModeUI.Instance != null && TownBattleModeUI.Instance.gameObject.activeSelf == true)
                {
                    TownBattleModeUI.Instance.Hide();
                }
                
                if (TownBattlePveUI.Instance != null && TownBattlePveUI.Instance.gameObject.activeSelf == true)
                {
                    // Closing the PvE screen also hides its info panel, the team panel of the town
                    // battle hero state and the battle mode buttons.
                    TownBattlePveInfo.Instance.Hide();
                    if(HeroUIStateTownBattle.Instance._uiStateTeam.gameObject.activeSelf)
                    {
                        HeroUIStateTownBattle.Instance._uiStateTeam.gameObject.SetActive(false);
                    }

                    TownBattleModeUI.Instance.SetButtons(false);
                    TownBattlePveUI.Instance.Hide();
                }

                if (PvpTeamRankUI.Instance != null && PvpTeamRankUI.Instance.gameObject.activeSelf == true)
                {
                    // The team rank screen is closed together with its team and mode screens.
                    PvpTeamRankUI.Instance.Hide();
                    PvpTeamUI.Instance.Hide();
                    PvpModeUI.Instance.Hide();
                }

                if (PvpArenaUI.Instance != null && PvpArenaUI.Instance.gameObject.activeSelf == true)
                {
                    PvpArenaUI.Instance.Hide();
                    PvpModeUI.Instance.Hide();
                }

                // Guild screens are closed through TopInfoUI's back button instead of a direct
                // Hide.
                if (GuildUIWithJoin.Instance != null && GuildUIWithJoin.Instance.gameObject.activeSelf == true)
                {
                    TopInfoUI.Instance.OnBackButtonClick();
                }

                if (GuildUIWithoutJoin.Instance != null && GuildUIWithoutJoin.Instance.gameObject.activeSelf == true)
                {
                    TopInfoUI.Instance.OnBackButtonClick();
                }

                if (HelpUI_long.Instance != null && HelpUI_long.Instance.gameObject.activeSelf == true)
                {
                    HelpUI_long.Instance.Hide();
                }

                if (FriendUI.Instance != null && FriendUI.Instance.gameObject.activeSelf == true)
                {
                    FriendUI.Instance.Hide();
                }

                if (ChallengeUI.Instance != null && ChallengeUI.Instance.gameObject.activeSelf == true)
                {
                    ChallengeUI.Instance.Hide();
                }

                // The state is switched to the town lobby before the town_main scene load starts.
                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby);
                LoadingUI.Instance.LoadSecene("town_main", LoadingUI.LoadingUIState.kTownLobby, string.Empty);
            }
            else
            {
                // Already in the lobby during a tutorial, so the town lobby tutorial step is
                // played instead of reloading.
                if (TutorialUI.Instance != null && TutorialUI.Instance.IsTutorial() == true)
                {
                    if (TownLobbyUI.Instance != null)
                    {
                        TutorialUI.Instance.Play(TutorialUI.StartUIEnum.kTownLobbyUI, TownLobbyUI.Instance.gameObject);
                    }
                }
            }
        }
    }
	/// <summary>
	/// Occupy result box. It has no active check, so it replaces whatever the box shows and does
	/// not touch b_IsChangeBeforeHide.
	/// </summary>
	public void PushOccupyMessage(System.Action OkHander, System.Action Revenge, TipMessage Tip)
	{    
		ClearMessageBox();
		gameObject.SetActive(true);
		        
		if(_basicMessageObjs !=null)
		{
			for(int i = 0; i < _basicMessageObjs.Length; ++i)
			{
				if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
					_basicMessageObjs[i].gameObject.SetActive(false);
			}
		}
        
		// The OK and Revenge callbacks come from the caller, and closing is routed through
		// OnCloseButtonClick.
		ShowBox.Show(OkHander, Revenge, OnCloseButtonClick, Tip);
	}
    /// <summary>
    /// Guild war panel shown by PushGuildNewWarMsg. Like ShowBox, ClearMessageBox does not hide it.
    /// </summary>
    public GuildNewWarMessage NewWarMessage;
    public void PushGuildNewWarMsg(System.Action occupyHandler,System.Action expelHandler,string strOccupy,string strExpel,string msg)
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        gameObject.SetActive(true);
        
        if(_basicMessageObjs !=null)
        {
            for(int i = 0; i < _basicMessageObjs.Length; ++i)
            {
                if(_basicMessageObjs[i] !=null && _basicMessageObjs[i].activeSelf)
                    _basicMessageObjs[i].gameObject.SetActive(false);
            }
        }        
        // Passes both handlers, their labels, the text and OnCloseButtonClick as the close
        // callback to the panel.
        NewWarMessage.Show(occupyHandler, expelHandler, OnCloseButtonClick,strOccupy,strExpel,msg);
    }

	/// <summary>
	/// Scroll view around the reward icons. It is reset and repositioned on each item display.
	/// </summary>
	public UIScrollView dragPanel = null;
	/// <summary>
	/// Grid that parents the cloned reward icons. Its cellWidth sets the spacing used by the item
	/// displays.
	/// </summary>
	public UIGrid itemListsPanel = null;
	/// <summary>
	/// Container of the reward display. ClearMessageBox hides it and the item displays show it.
	/// </summary>
	public GameObject itemsWin = null;

	/// <summary>
	/// Title of the reward window. It holds the generic back title, or the sweep reward title
	/// during a ghost train display.
	/// </summary>
	public UILabel achieveLabel = null;
	/// <summary>
	/// Text label of the reward window. The item displays write the caller's text here.
	/// </summary>
	public UILabel desItemLabel = null;
	
	/// <summary>
	/// Prefab cloned once per reward entry. It must contain children named Edge, IconTexture,
	/// IconTexture2, count and IconName.
	/// </summary>
	public GameObject itemIcon = null;

	/// <summary>
	/// Clones currently under itemListsPanel, in entry order. ClearitemRestList destroys them and
	/// empties the list.
	/// </summary>
	public List<GameObject> itemRestList= null;

	/// <summary>
	/// Tip box with an enlarged frame. It routes both buttons to OnCloseButtonClickForKnightTip,
	/// the only method that shrinks the frame back.
	/// </summary>
	public void PushMessageBoxForKnightTip(string str)
    {
        // 20151202 same message check
        if(!_message.text.Equals(str) &&  this.gameObject.activeInHierarchy)
        {
            b_IsChangeBeforeHide = true;
        }
        else
        {
            if(this.gameObject.activeInHierarchy) return;
        }
        
        ClearMessageBox();
        _okButton.transform.localPosition = new Vector3(0, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
        _message.text = str;
        _okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        _okButtonMessage.target = this.gameObject;
        _okButtonMessage.functionName = "OnCloseButtonClickForKnightTip";
        
        _cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
        _cancelButtonMessage.target = this.gameObject;
        _cancelButtonMessage.functionName = "OnCloseButtonClickForKnightTip";	
        // Enlarges the outer frame to 800×480 and the background to 750×367, moves element 1 to y
        // = -188 and widens the label to 714×367 at font size 26. The close handler restores
        // 600×380, 534×258, y = -135 and 520×220 at size 22. Hide or another close path leaves the
        // frame enlarged.
        _basicMessageObjs[3].GetComponent<UISprite>().width = 800;
        _basicMessageObjs[3].GetComponent<UISprite>().height = 480;
        
        _basicMessageObjs[4].GetComponent<UISprite>().width = 750;
        _basicMessageObjs[4].GetComponent<UISprite>().height = 367;

        _basicMessageObjs[1].transform.localPosition = new Vector3(0,-188,0);

        _basicMessageObjs[0].GetComponent<UILabel>().width = 714;
        _basicMessageObjs[0].GetComponent<UILabel>().height = 367;
        _basicMessageObjs[0].GetComponent<UILabel>().fontSize = 26;
        
        NGUITools.SetActive(this.gameObject, true);
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, false);
    }
    public void OnCloseButtonClickForKnightTip()
    {
        // 20151202 same message check
        if( b_IsChangeBeforeHide)
        {
            // Consuming the flag here also skips the frame restore, so the enlarged layout stays
            // while the box remains shown.
            b_IsChangeBeforeHide = false;
            return;
        }
        
        if(UserInfo.Instance.UserInfoData.accountInfo != null) // 계정 정보가 있는지 먼저 체크
        {
            //팀 대전
            if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("TeamMatchAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
            //약탈
            else if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PlunderAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
            //PVP
            else if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PvpArenaAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
        }

        // Restores the standard frame sizes, button row position and label font before hiding.
        _basicMessageObjs[4].GetComponent<UISprite>().width = 534;
        _basicMessageObjs[4].GetComponent<UISprite>().height = 258;

        _basicMessageObjs[3].GetComponent<UISprite>().width = 600;
        _basicMessageObjs[3].GetComponent<UISprite>().height = 380;

        _basicMessageObjs[1].transform.localPosition = new Vector3(0,-135,0);

        _basicMessageObjs[0].GetComponent<UILabel>().width = 520;
        _basicMessageObjs[0].GetComponent<UILabel>().height = 220;
        _basicMessageObjs[0].GetComponent<UILabel>().fontSize = 22;

        NGUITools.SetActive(this.gameObject, false);
    }
    /// <summary>
    /// One-button message with the text drawn white. Its close handler draws later text in the
    /// darker color again.
    /// </summary>
    public void PushMessageBoxChangeColor(string str)
    {
        // 20151202 same message check
        if(gameObject.activeInHierarchy) return;
        
        // The early return above means the box is hidden whenever execution reaches this point.
        if(!_message.text.Equals(str) &&  this.gameObject.activeInHierarchy)
        {
            b_IsChangeBeforeHide = true;
        }
        else
        {
            if(this.gameObject.activeInHierarchy) return;
        }
        
        ClearMessageBox();
        _okButton.transform.localPosition = new Vector3(0, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
        _message.text = str;
        // The color is set after ClearMessageBox, which does not touch color, so it lasts until
        // OnCloseButtonClickChangeColor.
        _message.color = new Color32(255, 255, 255, 255);
        _okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        _okButtonMessage.target = this.gameObject;
        _okButtonMessage.functionName = "OnCloseButtonClickChangeColor";
        
        _cancelButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Cancel");
        _cancelButtonMessage.target = this.gameObject;
        _cancelButtonMessage.functionName = "OnCloseButtonClickChangeColor";

        NGUITools.SetActive(this.gameObject, true);
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, false);
    }
    
    public void OnCloseButtonClickChangeColor()
    {
        // The darker color (48, 43, 36) is restored before the flag check, so even a swallowed
        // close recolors the text.
        _message.color = new Color32(48, 43, 36, 255);
        // 20151202 same message check
        if( b_IsChangeBeforeHide)
        {
            b_IsChangeBeforeHide = false;
            return;
        }

        if (FirstRechargeUI.Instance != null)
        {
            if (FirstRechargeUI.Instance.gameObject.activeSelf == true)
            {
                FirstRechargeUI.Instance.Hide();
            }
        }
        
        
        if(UserInfo.Instance.UserInfoData.accountInfo != null) // 계정 정보가 있는지 먼저 체크
        {
            //팀 대전
            if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("TeamMatchAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
            //약탈
            else if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PlunderAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
            //PVP
            else if(UserInfo.Instance.UserInfoData.accountInfo.level == Table<GlobalTableData>.GetProperty("PvpArenaAccountLevel").Note)
            {
                if(_accountLevelUpBox.gameObject.activeSelf)
                {
                }
            }
        }
        
        NGUITools.SetActive(this.gameObject, false);
    }

    /// <summary>
    /// One-button confirmation whose OK click calls EnsureSwitchAccount instead of closing.
    /// </summary>
    public void PushMessageBoxForSwitchAccount(string str)
    {
        if(gameObject.activeInHierarchy) return;
        
        ClearMessageBox();
        _okButton.transform.localPosition = new Vector3(0, _okButton.gameObject.transform.localPosition.y, _okButton.gameObject.transform.localPosition.z);
        _message.text = str;
        _okButtonLabel.text = InGameSystemMessage.GetPropertyFromLanguage("Ok");
        _okButtonMessage.target = this.gameObject;
        // OK does not close the box. EnsureSwitchAccount only asks the platform to switch
        // accounts.
        _okButtonMessage.functionName = "EnsureSwitchAccount";

        NGUITools.SetActive(this.gameObject, true);
        NGUITools.SetActive(_okButton.gameObject, true);
        NGUITools.SetActive(_cancelButton.gameObject, false);
    }
    
    public void EnsureSwitchAccount()
    {
        // Hands the account switch to PlatformContext. The box itself stays as it is.
        PlatformContext.Instance.SwitchAccount();
    }
}
