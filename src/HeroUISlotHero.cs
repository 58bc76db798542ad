/*
 * Controls one hero card in a list. Setup copies a HeroInfo into the name, level, enchant, icon,
 * attribute, grade and awake-level widgets, and ChangeState switches the card between display and
 * click modes such as normal, selected, material and party. The Setup overloads chain downward,
 * each checking its extra arguments before delegating to Setup(HeroInfo); the drag-camera overload
 * also renames the GameObject from a shared counter. OnSlotClick reads HeroUIManager's current
 * state and forwards the card to the team, UP or mix screen, applying material checks for UP. A
 * parent can attach CancelCardCallBack, which CancelCard invokes.
 */
using UnityEngine;


public class HeroUISlotHero : MonoBehaviour
{
    /// <summary>
    /// Shared by all cards. Each drag-camera Setup takes the next value for the object name
    /// (0HeroCard, 1HeroCard, ...) until ResetCardObjNum sets it back to 0.
    /// </summary>
    private static int _cardObjNum = 0;

    //---Card UI Data
    public HeroInfo _heroData { get; private set; }
    public HeroUIConst.StateTypeCard CardState
    {
        get { return _cardState; }
        private set { _cardState = value; }
    }
    /// <summary>
    /// Holds the enum's default value until ChangeState runs. Setup(HeroInfo) forces kNormal.
    /// </summary>
    private HeroUIConst.StateTypeCard _cardState;

    //---State UI
    public UIDragCamera _dragCamera;
    public UILabel _heroName;
    public UILabel _heroEnchant;
    public UILabel _heroLevel;
    public UISprite _heroImg;
    public UISprite _heroAttribute;
    public UISprite _heroBackAttribute;
    public UISprite _spriteMaster;
    string _strBackAttribute;
    public UILabel _lblGarde;
    public GameObject _veil;

    public UIButton _button;
    public GameObject _background;
    public GameObject _background2;

    public GameObject _static;
    public GameObject _variable;

    /// <summary>
    /// Entry 0 marks membership of the currently selected party and entry 1 membership of another
    /// party. ShowTeamMember and HideTeamMember index both entries, so at least two are expected.
    /// </summary>
    public GameObject[] _Image_PartyMember;

    public delegate void OnCancelCardCallBack();
    /// <summary>
    /// Optional. CancelCard does nothing while it is null.
    /// </summary>
    public OnCancelCardCallBack CancelCardCallBack;

    public GameObject ObjAwakeLevel;
    public UILabel LabelAwakeLevel;
    public UISprite SpriteAwakeLevelBack;
    /// <summary>
    /// heroInfo 데이터 파싱해서 현재 카드에 뿌려주는 카드 Update
    /// </summary>
    /// <param name="heroData"> 카드에 뿌려줄 heroInfo 정보data</param>
    public bool Setup(HeroInfo heroData) //기본
    {
        // For a null hero or one without tableData, this hides the awake badge and returns false.
        // Otherwise it stores the hero, resets the card to kNormal (which also hides the party
        // markers), fills the widgets, activates the GameObject and returns true.
        if (null != heroData && null != heroData.tableData)
        {
            _heroData = heroData;

            if (HeroUIConst.StateTypeCard.kNormal != this._cardState)
            {
                ChangeState(HeroUIConst.StateTypeCard.kNormal);
            }

            HeroBreakData breakdata = HeroBreakTable.GetHeroBreakDataByBreakLevel(heroData.breakLevel);

            _heroImg.spriteName = heroData.tableData.IconID;
            // The name is wrapped in the grade colour tag and closed with NGUI's [-], giving
            // colour, then BreakName, a dot and the table name.
            _heroName.text = string.Format("{0}{1}.{2}[-]", HeroGradeColor.GetHeroGradeColor(heroData.tableData.Colour), breakdata.BreakName, heroData.tableData.name);
            // E.g. level 12 shows "LV 12".
            _heroLevel.text = string.Format("LV {0}", heroData.level.ToString());
            _heroEnchant.gameObject.SetActive(true);
            _heroEnchant.text = "+" + heroData.enchant;

            if ((null != _heroAttribute) && (null != _heroBackAttribute))
            {
                int attribute_id = heroData.attribute_id;

                // The global AttributeDefaultBackImg entry is looked up only when
                // _strBackAttribute is already non-empty. On the first call the field is null, so
                // it becomes "attribute_grade01".
                if (!string.IsNullOrEmpty(_strBackAttribute) && null != Table<GlobalTableData>.TableList)
                {
                    GlobalTableData globalData = Table<GlobalTableData>.TableList.Find(delegate (GlobalTableData data) { return data.Name == "AttributeDefaultBackImg"; });
                    if (null != globalData)
                    {
                        _strBackAttribute = globalData.StringNote;
                    }
                }
                else
                {
                    _strBackAttribute = "attribute_grade01";
                }
                // A positive attribute_id is an ItemTable row whose back and icon sprites are
                // shown. An id of 0 or less, or a missing row, hides only the attribute background
                // object.
                if (0 < attribute_id)
                {
                    ItemTableData itemData = ItemTable.GetProperty(attribute_id);
                    if (null != itemData)
                    {
                        _heroBackAttribute.gameObject.SetActive(true);
                        _heroBackAttribute.spriteName = itemData.IconBackID;
                        _heroAttribute.atlas = itemData.AtlasType == false ? LinkObjects.Instance.ItemAtlas : LinkObjects.Instance.ItemAtlasPlus;
                        _heroAttribute.spriteName = itemData.IconID;
                    }
                    else
                    {
                        _heroBackAttribute.gameObject.SetActive(false);
                    }
                }
                else
                {
                    _heroBackAttribute.gameObject.SetActive(false);
                }
            }

            if (null != _spriteMaster && null != HeroInven.Instance)
            {
                if (true == HeroInven.Instance.IsMasterHero(heroData.hero_table_id))
                {
                }
            }

            NGUITools.SetActiveSelf(this.gameObject, true);
            // The grade label and awake badge are set last. SetHeroAwake also moves the grade
            // label's parent depending on whether the badge is shown.
            SetGradeStar(heroData.tableData.Grade);
            SetHeroAwake(heroData.AwakeLevel);
            return true;
        }
        else
        {
            SetHeroAwake(0);
            Debug.Log("Cant show null data");
            return false;
        }
    }
    /// <summary>
    /// Does nothing when ObjAwakeLevel is unassigned. A level above 0 shows the badge, takes its
    /// frame from HeroAwakenTable and places the grade label's parent at x -34.6. A level of 0 or
    /// less sets the back sprite's alpha to 0.01, hides the badge and puts the parent at x -15.
    /// </summary>
    public void SetHeroAwake( int level )
    {
        if (ObjAwakeLevel == null)
            return;

        if ( level > 0 && ObjAwakeLevel != null)
        {
            ObjAwakeLevel.SetActive( true );
            SpriteAwakeLevelBack.alpha = 1f;
            SpriteAwakeLevelBack.spriteName = HeroAwakenTable.GetPropertyFromAwakeLevel(level).GradeFrameID;
            LabelAwakeLevel.text = level.ToString();
            _lblGarde.transform.parent.localPosition = new Vector3( -34.6f, -94.5f, 0 );
        }
        else
        {
            SpriteAwakeLevelBack.alpha = 0.01f;
            ObjAwakeLevel.SetActive( false );
            _lblGarde.transform.parent.localPosition = new Vector3( -15f, -94.5f, 0 );
        }
    }
    /// <summary>
    /// 부모쪽에 보내줄 팀편성 슬롯
    /// </summary>
    /// <param name="state"> 팀편성 또는 장착에서 쓸지 설정</param>
    /// <param name="heroData">카드에 넣을 Hero 데이터 info</param>
    public bool Setup(HeroUIShareList state, HeroInfo heroData)
    {
        // Requires a non-null state; past that check the call behaves exactly like
        // Setup(heroData).
        if (null != state && null != heroData)
        {
            return Setup(heroData);
        }
        return false;
    }

    /// <summary>
    /// 부모쪽에서 드래그캠 까지 보내줘댜되는 설정.
    /// </summary>
    /// <param name="state">팀편성불러올지.</param>
    /// <param name="heroData">카드데이터</param>
    /// <param name="scrollCamera">카드들을그릴 스크롤캠을 가진 리스트 객체 등록</param>
    public bool Setup(HeroUIShareList state, HeroInfo heroData, UIDraggableCamera scrollCamera)
    {
        // All three arguments must be non-null. The drag camera and the name are set before Setup
        // checks tableData, so they stay changed even when Setup then returns false.
        if (null != state && null != heroData && null != scrollCamera)
        {
            _dragCamera.draggableCamera = scrollCamera;
            // Post-increment: the first card is named 0HeroCard and the counter becomes 1.
            this.name = string.Format("{0}HeroCard", _cardObjNum++);
            return Setup(state, heroData);
        }
        return false;
    }

    /// <summary>
    /// kNormal and kLeave set the card up and then show the party markers. kRegistor and kChange
    /// reach the Setup(heroData) call after the switch. Any other value logs and returns false
    /// without touching the card.
    /// </summary>
    public bool Setup(HeroUIConst.StateTypeTeam teamType, int team, HeroInfo heroData)
    {
        if (null != heroData)
        {
            switch (teamType)
            {
                case HeroUIConst.StateTypeTeam.kNormal:
                    // ShowTeamMember reads _heroData, so Setup(heroData) runs first.
                    if (!Setup(heroData)) return false;
                    ShowTeamMember();
                    return true;

                case HeroUIConst.StateTypeTeam.kRegistor:
                    break;

                case HeroUIConst.StateTypeTeam.kChange:
                    break;
                case HeroUIConst.StateTypeTeam.kLeave:
                    if (!Setup(heroData)) return false;
                    ShowTeamMember();
                    return true;
                default:
                    Debug.Log("No StateTypeTeam.");
                    return false;
            }

            return Setup(heroData);
        }
        return false;
    }
    /// <summary>
    /// Does nothing without hero data, inventory or markers.
    /// </summary>
    private void ShowTeamMember()
    {
        if (_heroData != null && HeroInven.Instance != null && _Image_PartyMember != null && 0 < _Image_PartyMember.Length)
        {
            int selectTeam = HeroInven.Instance.HeroInvenData.selectPartyNumber;
            // partyData[0] is reduced by 1 and compared directly with selectPartyNumber. E.g.
            // selectPartyNumber 1 with partyData[0] 2 gives heroPartyNumber 1 and lights marker 0.
            // A result outside 0 to 2 leaves both markers hidden.
            int heroPartyNumber = _heroData.partyData[0] - 1;

            // Both markers are cleared first, so a changed party never leaves the old marker lit.
            _Image_PartyMember[0].SetActive(false);
            _Image_PartyMember[1].SetActive(false);

            if (heroPartyNumber >= 0 && heroPartyNumber <= 2)
            {
                if (selectTeam == heroPartyNumber)
                {
                    _Image_PartyMember[0].SetActive(true);
                }
                else
                {
                    _Image_PartyMember[1].SetActive(true);
                }


            }
        }
    }
    private void HideTeamMember()
    {
        if (_Image_PartyMember != null && 0 < _Image_PartyMember.Length)
        {
            _Image_PartyMember[0].SetActive(false);
            _Image_PartyMember[1].SetActive(false);
        }
    }
    
    /// <summary>
    /// 진화선택할때 클릭 할때
    /// </summary>
    void ClickUPSlot()
    {
        // Passes this card straight to HeroUIUP without the grade and rate checks that OnSlotClick
        // applies.
        HeroUIUP.Instance.OnClickSlot(this);
    }

    /// <summary>
    /// recreateHeroSlot (heroselect)
    /// </summary>
    public void OnSlotClick()
    {
        // Without HeroUIManager, or in any state other than team, UP or mix, the click is ignored.
        if(null != HeroUIManager.Instance)
        {
            switch (HeroUIManager.Instance.GetState())
            {
                case HeroUIConst.StateType.kStateTeam:
                    if (null != HeroUITeam.Instance)
                    {
                        HeroUITeam.Instance.OnClickSlot(this);
                    }
                    break;

                case HeroUIConst.StateType.kStateUP:

                    if (null != HeroUIUP.Instance)
                    {
                        int enchantLevel = HeroUIUP.Instance.GetCurHeroEnchantLevel();
                        // Material rule: the hero's Grade must be at least enchantLevel / 10 + 1
                        // with integer division. E.g. enchant level 25 needs grade 3. A lower
                        // grade shows enchantMatrialError with the required grade, and the click
                        // is dropped.
                        if (_heroData.tableData.Grade < enchantLevel / 10 + 1)
                        {
                            MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("enchantMatrialError"), enchantLevel / 10 + 1));
                            return;
                        }

                        // A card already in kSelectClickEnable skips this rate check, so it still
                        // reaches OnClickSlot when the rate is full.
                        if (HeroUIUP.Instance.IsFullSuccessRate && CardState != HeroUIConst.StateTypeCard.kSelectClickEnable)   // 진화 경험치 100%가 넘어가는 재료를  더 넣을 수 없음
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroAndEquip_EnchantExpOverflow"));
                            return;
                        }
                        HeroUIUP.Instance.OnClickSlot(this);
                    }
                    break;

                case HeroUIConst.StateType.kStateMix:
                    if (null != HeroUIMix.Instance)
                    {
                        HeroUIMix.Instance.OnClickSlot(this);
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// kSelect, kSelectClickEnable, kActive and kMaterial change only the veil and the button, so
    /// _static, _variable and the backgrounds keep whatever an earlier state left. kNormal restores
    /// all of them and hides the party markers, while kParty only shows the markers. An unknown
    /// value logs and leaves CardState unchanged.
    /// </summary>
    public void ChangeState(HeroUIConst.StateTypeCard type)
    {
        switch (type)
        {
            case HeroUIConst.StateTypeCard.kNormal:
                _veil.SetActive(false);
                _button.enabled = true;

                _static.SetActive(true);
                _variable.SetActive(true);

                _background.SetActive(true);
                _background2.SetActive(false);

                HideTeamMember();

                this.CardState = HeroUIConst.StateTypeCard.kNormal;
                break;

            case HeroUIConst.StateTypeCard.kSelect:
                _veil.SetActive(true);
                _button.enabled = false;
                this.CardState = HeroUIConst.StateTypeCard.kSelect;
                break;
            case HeroUIConst.StateTypeCard.kSelectClickEnable:
                _veil.SetActive(true);
                _button.enabled = true;
                this.CardState = HeroUIConst.StateTypeCard.kSelectClickEnable;
                break;
            case HeroUIConst.StateTypeCard.kActive:
                _veil.SetActive(false);
                _button.enabled = false;
                this.CardState = HeroUIConst.StateTypeCard.kActive;
                break;

            case HeroUIConst.StateTypeCard.kMaterial:
                _veil.SetActive(false);
                _button.enabled = false;
                this.CardState = HeroUIConst.StateTypeCard.kMaterial;
                break;

            // kNoTeamCard hides the content, turns the button off and shows the alternate
            // background. kNoTeamCardSelect also hides the content but keeps the normal background
            // and enables the button.
            case HeroUIConst.StateTypeCard.kNoTeamCard:
                _static.SetActive(false);
                _variable.SetActive(false);
                _button.enabled = false;
                _background.SetActive(false);
                _background2.SetActive(true);

                this.CardState = HeroUIConst.StateTypeCard.kNoTeamCard;
                break;

            case HeroUIConst.StateTypeCard.kNoTeamCardSelect:
                _static.SetActive(false);
                _variable.SetActive(false);
                _button.enabled = true;
                _background.SetActive(true);
                _background2.SetActive(false);

                this.CardState = HeroUIConst.StateTypeCard.kNoTeamCardSelect;
                break;

            case HeroUIConst.StateTypeCard.kParty:
                ShowTeamMember();
                this.CardState = HeroUIConst.StateTypeCard.kParty;
                break;

            default:
                Debug.Log("Therer is No Card State");
                break;
        }
    }

    /// <summary>
    /// Destroys the object passed in, not necessarily this card. Unity's Destroy takes effect after
    /// the current update loop rather than immediately.
    /// </summary>
    public void CardDestroy(GameObject card)
    {
        if (null != card)
        {
            Destroy(card);
        }
    }

    /// <summary>
    /// A grade of 0 or below shows "0". E.g. grade 5 shows "5".
    /// </summary>
    private void SetGradeStar(int grade)
    {
        if (null != this._lblGarde)
        {
            if (0 < grade)
            {
                _lblGarde.text = grade.ToString();
            }
            else
            {
                _lblGarde.text = "0";
            }
        }
    }

    /// <summary>
    /// Restarts the naming sequence so the next drag-camera Setup names its card 0HeroCard.
    /// </summary>
    public static void ResetCardObjNum()
    {
        _cardObjNum = 0;
    }

    /// <summary>
    /// Forwards to the parent's callback, if one was attached.
    /// </summary>
    public void CancelCard()
    {
        if (null != CancelCardCallBack)
        {
            CancelCardCallBack();
        }
    }
}
