/*
 * Drives one pop-up panel with four views (user, hero, item and set item), each one object in
 * _stageObjs indexed by StageTypeEnum. Callers open a view through one of the four Show overloads.
 * Each overload brings up the panel and the matching stage through ShowStage, then fills labels
 * from table data and, where given, from a chat payload. The hero view keeps level, enchant, break
 * and awake in fields, so the level and enchant buttons can recompute stats through
 * OnClickInfoChange. Hide closes every stage and deactivates the panel, and OnClickInfoClose also
 * restores the screens that the hero Show hid for the someone path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime;
using UnityEngine;

/// <summary>
/// Singleton panel component. Localized captions are written once in Start, and the panel then
/// stays hidden until one of the Show overloads activates it.
/// </summary>
public class CommonInfoUI : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to run Awake; any later copy destroys its own GameObject and
	/// leaves this reference unchanged.
	/// </summary>
	public static CommonInfoUI Instance;

	/// <summary>
	/// Indexed by (int)StageTypeEnum, so the element order must match the enum: 0 user, 1 hero, 2
	/// item, 3 set item. Update reads index 1 directly to decide whether Escape closes the panel.
	/// </summary>
	public GameObject[] _stageObjs;

    /// <summary>
    /// Stage last activated by ShowStage. It is written only when that stage was inactive, and
    /// OnClickItemInfo uses it as an index into _stageObjs.
    /// </summary>
    StageTypeEnum _stageState;
    /// <summary>
    /// Set by the hero Show overload; OnClickInfoChange fills the stat labels only when this is
    /// kHero.
    /// </summary>
    CharTypeEnum _charState;

	public UILabel _s2CharNameLabel; //영웅인포창 가운데 영웅 이름(레벨 옆에있음)
	public UILabel _s2CharNameTitleLabel; //영웅인포창 왼쪽 하단에 영웅 이름(상단에 표시 이름 왼쪽에 Name)

	public GameObject _s2ModelRoot;
	public UILabel _s2CharTypeLabel;
	public UILabel _s2CharLevelLabel;
	public UILabel _s2CharAttackLabel;
	public UILabel _s2CharDefenseLabel;
	public UILabel _s2CharHpLabel;
	public UILabel _s2CharGetLocationLabel;
    public UILabel _s2LblGrade;
    public UILabel _s2LblAwake;

	Camera _mainCamera;

	/// <summary>
	/// Cleared at the start of every valid hero Show and assigned only for kHero; DisplayModel does
	/// nothing but log while it is null.
	/// </summary>
	HeroTableData _s2HeroData;

    /// <summary>
    /// Instance of the current hero prefab under _s2ModelRoot; DisplayModel destroys it before
    /// adding a new one, so at most one model is shown at a time.
    /// </summary>
    GameObject _s2CharModelObj;

    /// <summary>
    /// Current level, enchant, awake and break of the hero being shown. The hero Show resets them
    /// to 1, 0, 0, 0 and then overwrites them from chat data; the level and enchant buttons change
    /// only the first two.
    /// </summary>
    int _s2CharLevel;
    int _s2CharEnchant;
    int _s2CharAwake;
    int _s2CharBreak;

    readonly List<SkillTableData> _s2SkillInfos = new List<SkillTableData>();

    //0 : main, 1, 2 : name, image
	public GameObject[] _s3MainInfoObjs;
	public UILabel _s3ItemNameLabel;
	public UILabel _s3ItemTypeLabel;
	public UILabel _s3ItemBaseAttackLabel;
	public UILabel _s3ItemBaseDefenseLabel;
    /// <summary>
    /// Option rows are filled in order from index 0 and paired by index with _s3OptionValueLabels;
    /// rows past the last filled one have their name label hidden.
    /// </summary>
    public UILabel[] _s3OptionNameLabels;
	public UILabel[] _s3OptionValueLabels;
	public UISprite _s3ItemImage;
	public UISprite _s3ItemImageBack;
    /// <summary>
    /// Star sprites; SetGradeStar3 activates the first grade entries and hides the rest.
    /// </summary>
    public UISprite[] _s3ItemGrade;
    public UITable _s3GradeRoot;
	public UILabel _s3AttributeEffectLabel;

	public UILabel _s1UserNickNameLbl;

	/// <summary>
	/// Stored by the user Show overload; each user-action button acts on it only when it is
	/// non-empty, and Hide does not clear it.
	/// </summary>
	string _s1UserId;
	string _s1UserName;

	//세트아이템에 대해서
	public GameObject _s4ObjPosition = null;
	/// <summary>
	/// Slot 0 shows the set's weapon, slot 1 its armor and slot 2 its accessory; further slots are
	/// not touched by the set-item Show.
	/// </summary>
	public CommonInfoItemCard[] _s4ItemCards = null;
	public UILabel[] _s4LblItemCardNames = null;
	/// <summary>
	/// Paired by index with _s4LblItemOptionValues; the set-item Show walks the name array's length
	/// and checks the value array's bounds separately.
	/// </summary>
	public UILabel[] _s4LblItemOptionNames = null;
	public UILabel[] _s4LblItemOptionValues = null;

	public UILabel _s2CharTypeText;
	public UILabel _s2CharLevelText;
	public UILabel _s2CharAttackText;
	public UILabel _s2CharDefenseText;
	public UILabel _s2CharHpText;
	public UILabel _s2CharGetLocationText;
	public UILabel _s2CharUpLevelText;
	public UILabel _s2CharSkillInfoText;
	public UILabel _s2CharRaceText;

	public UILabel _s2CharUpLevelLabel;
	public UILabel _s2CharSkillInfoLabel;
	public UILabel _s2CharRaceLabel;

	public UILabel _s2HeroIntroductTitleText;
	public UILabel _s2HeroFriendTitleText;
	public UILabel _s2LabelFriendTip;

	public UITable _s2heroTitleRoot;
	
	public UITable _s2FriendTable;
	/// <summary>
	/// SetFormatHeroFetter reads data.Fetters at the same index as each label, so a hero's Fetters
	/// array must be at least as long as this array.
	/// </summary>
	public UILabel[] _s2LabelFriends = null;         // friend label

	public UILabel _s3ItemBaseAttackText;
	public UILabel _s3ItemBaseDefenseText;
	public UILabel _s3EquipQualityLabel;

	public UILabel _s1UserInfoTxt;
	public UILabel _s1RequestFriendTxt;
	public UILabel _s1ShieldUserTxt;
	public UILabel _s1PrivateChatTxt;
	public UILabel _s4SetItemEffectTxt;
	public GameObject _s3DiamondMainInfoObj;
	public UILabel _s3DiamondUseForText;
	public UILabel _s3DiamondUseForLabel;
	public UILabel _s3DiamondNameText;
	public UILabel _s3DiamondNameLabel;
	public UISprite _s3DiamondImage;

	public GameObject Ob_Root;
	/// <summary>
	/// SetupSkillList indexes this array with each index of the hero's SkillID array, so it needs
	/// at least as many slots as the longest SkillID array.
	/// </summary>
	public HeroSkillUpgradeSlotUI[] SkillList;

    /// <summary>
    /// Written only by the hero Show overload, so it keeps its value across the other views until
    /// the next hero Show. OnClickInfoClose reads it to restore the screens that were hidden.
    /// </summary>
    private bool isFromSomeone = false;
    private SomeoneInfo _info;
	
	void Awake()
    {
		// Only the first instance survives; returning here keeps a duplicate from overwriting
		// Instance or resetting the shared state.
		if( Instance ) {
			Destroy(gameObject);
            return;
		}
		Instance = this;
        _stageState = StageTypeEnum.kUnknown;
        _charState = CharTypeEnum.kUnknown;
	}

    void Start()
    {
        // Captions are set first and the panel is then hidden, so it starts closed. Start runs
        // only if the object is active when the scene loads.
        Localization();
        Hide();
    }

	void Update()
    {
		// Update runs only while the panel is active. Escape closes it only when the hero stage
		// (index 1) is open and no TutorialUI is visible; other stages ignore Escape.
		if( Input.GetKeyUp(KeyCode.Escape) ) {
			bool bIsEventCharInfoUIOpen = (TutorialUI.Instance != null && TutorialUI.Instance.gameObject.activeSelf);
			if( !bIsEventCharInfoUIOpen ) {
				if( _stageObjs[1].activeSelf ) {
					OnClickInfoClose();
				}
			}
		}
	}

    void Localization()
    {
        // Captions come from InGameMessageTable in the current language. This first group is
        // assigned without null checks, so those labels must be linked in the scene.
        _s1UserInfoTxt.text = InGameMessageTable.GetPropertyFromLanguage("_valueCommonInfo1User");
        _s1RequestFriendTxt.text = InGameMessageTable.GetPropertyFromLanguage("_valueCommonInfo1Friend");
        _s1ShieldUserTxt.text = InGameMessageTable.GetPropertyFromLanguage("ShieldPlayer");
        _s1PrivateChatTxt.text = InGameMessageTable.GetPropertyFromLanguage("PrivateChat_Title");
        
        _s2CharTypeText.text = InGameMessageTable.GetPropertyFromLanguage("Type");
        _s2CharLevelText.text = InGameMessageTable.GetPropertyFromLanguage("Level");
        _s2CharAttackText.text = InGameMessageTable.GetPropertyFromLanguage("Attack");
        _s2CharDefenseText.text = InGameMessageTable.GetPropertyFromLanguage("Defense");
        _s2CharHpText.text = InGameMessageTable.GetPropertyFromLanguage("HP");
        _s2CharGetLocationText.text = InGameMessageTable.GetPropertyFromLanguage("Text_PictureBookUI2_InfoGet");
        _s2CharUpLevelText.text = InGameMessageTable.GetPropertyFromLanguage("Enchant");
        _s2CharSkillInfoText.text = InGameMessageTable.GetPropertyFromLanguage("Aptitude");
        _s2CharRaceText.text = InGameMessageTable.GetPropertyFromLanguage("HeroRace");

		_s2HeroIntroductTitleText.text = InGameMessageTable.GetPropertyFromLanguage("HeroIntroduce");
		_s2HeroFriendTitleText.text = InGameMessageTable.GetPropertyFromLanguage("SkillIntroduce");

		_s2LabelFriendTip.text = InGameMessageTable.GetPropertyFromLanguage("HeroFetterTip1");

		_s3DiamondUseForText.text = InGameMessageTable.GetPropertyFromLanguage("Item_Use_For");

		//각 아이템 정보에 대해서

		string strUITxt = string.Empty;

		strUITxt = InGameMessageTable.GetPropertyFromLanguage("CommonInfo_TxtSetItem");
		// These last captions keep their scene text when the label is missing or the lookup
		// returns an empty string.
		if( _s4SetItemEffectTxt != null && false == string.IsNullOrEmpty(strUITxt) ) {
			_s4SetItemEffectTxt.text = strUITxt;
		}

		strUITxt = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemAttack");
		if( _s3ItemBaseAttackText != null && false == string.IsNullOrEmpty(strUITxt) ) {
			_s3ItemBaseAttackText.text = strUITxt;
		}

		strUITxt = InGameMessageTable.GetPropertyFromLanguage("HeroUIAdvItemDefense");
		if( _s3ItemBaseDefenseText != null && false == string.IsNullOrEmpty(strUITxt) ) {
			_s3ItemBaseDefenseText.text = strUITxt;
		}

    }

	public void Show()
    {
		gameObject.SetActive(true);
	}
	
	public void Hide()
    {
		// Closing every stage first means the next Show starts with only the stage it asks for
		// visible, since ShowStage itself never closes other stages.
		CloseStages();
		gameObject.SetActive(false);
	}

    void ShowStage(StageTypeEnum stageType)
    {
        // kUnknown (-1) is skipped because it is not a valid index into _stageObjs.
        if (stageType != StageTypeEnum.kUnknown)
        {
            GameObject obj = this.gameObject;
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
            }
            // Any stage that is already active stays active, and _stageState is not rewritten for
            // it.
            obj = _stageObjs[(int)stageType];
            if (!obj.activeSelf)
            {
                obj.SetActive(true);
                _stageState = stageType;
            }
        }
    }

    void CloseStages()
    {
        if (_stageObjs != null)
        {
            GameObject stageObj = null;
            for (int i = 0; i < _stageObjs.Length; ++i)
            {
                stageObj = _stageObjs[i];
                // Null entries are skipped, so a scene may leave some stage slots empty.
                if (stageObj != null && stageObj.activeSelf)
                {
                    stageObj.SetActive(false);
                }
            }
        }
    }
    
	/// <summary>
	/// Opens the hero view. With isSomeone, four other screens are hidden first and
	/// OnClickInfoClose brings them back. The panel is activated before the arguments are checked,
	/// so invalid input leaves it open with its previous contents.
	/// </summary>
	public void Show(StageTypeEnum stageType, CharTypeEnum charType, TableInfo charData, S2C_Chat_Recv chattingRecv = null, bool isSomeone = false, SomeoneInfo someInfo = null)
    {
        if(isSomeone)
        {
            SomeoneUI.Instance.gameObject.SetActive(false);
            TopInfoUI.Instance.gameObject.SetActive(false);
            HeroBG.Instance.gameObject.SetActive(false);
            SomeoneUI.Instance._listUI.gameObject.SetActive(false);
        }

        isFromSomeone = isSomeone;

        gameObject.SetActive(true);
        // The stage slot for stageType must exist; for kPet only the counters and _charState
        // change, and no hero labels are filled.
        if (stageType != StageTypeEnum.kUnknown &&
            charType != CharTypeEnum.kUnknown &&
            _stageObjs[(int)stageType] != null &&
            charData != null)
        {
            ShowStage(stageType);
            // Counters are reset on every valid call so nothing carries over from the previously
            // shown hero when no chat data is passed.
            _s2HeroData = null;
            _s2CharLevel = 1;
            _s2CharEnchant = 0;
            _s2CharAwake = 0;
            _s2CharBreak = 0;
            if (chattingRecv != null)
            {                
                // A level of 0 from chat is shown as level 1. Awake is set only from chat data, so
                // without chat data it stays at 0.
                _s2CharLevel = chattingRecv.heroLevel == 0 ? 1 : chattingRecv.heroLevel;
                _s2CharEnchant = chattingRecv.enchant;
                _s2CharAwake = chattingRecv.awakeLevel;
                _s2CharBreak = chattingRecv.breakLevel;
            }

            _charState = charType;
            if (charType == CharTypeEnum.kHero)
            {
                // The cast requires charData to be a HeroTableData whenever charType is kHero; any
                // other TableInfo throws InvalidCastException.
                _s2HeroData = (HeroTableData)charData;
                _s2CharNameLabel.text = _s2HeroData.Name;
                _s2CharNameTitleLabel.text = _s2HeroData.Title;

                _s2CharRaceLabel.text = _s2HeroData.Race;
                _s2CharSkillInfoLabel.text = InGameMessageTable.GetPropertyFromLanguage("HeroQuality_" + _s2HeroData.Quality.ToString());

				if(chattingRecv != null)
				{
					// The enchant caption shows chat enchant, the same value stored in
					// _s2CharEnchant, so the header and the stats agree when the view opens.
					_s2CharUpLevelLabel.text = "+"+chattingRecv.enchant.ToString();
				}
				else
				{
					_s2CharUpLevelLabel.text = "+"+0;
				}

                SetGradeStar2(_s2HeroData.Grade, _s2CharAwake);

                // Stats are computed from the stored counters, so chat data or the 1/0/0/0
                // defaults decide the first displayed values.
                OnClickInfoChange(_s2CharLevel, _s2CharEnchant, _s2CharBreak, _s2CharAwake);
                DisplayModel();
                // Stopping by name before starting keeps at most one pending reposition when Show
                // is called again within a frame.
                StopCoroutine("WaitReposition");
                StartCoroutine("WaitReposition");

                HeroInfo info = new HeroInfo();
                // Fetter labels are rebuilt for each hero; labels whose fetter id is 0 are
                // cleared.
                SetFormatHeroFetter( _s2HeroData );
            }

            //spell

            if(someInfo != null)
            {
                // The skill list is shown only when SomeoneInfo is supplied, and the scroll view
                // is reset so the list starts at its first entry.
                Ob_Root.SetActive(true);
                SetupSkillList(someInfo);
                Ob_Root.GetComponent<UIScrollView>().ResetPosition();
            }
            else
                Ob_Root.SetActive(false);
        }
    }


    /// <summary>
    /// Waits for the end of the frame so labels changed in Show have their new sizes before the
    /// title table lays them out.
    /// </summary>
    IEnumerator WaitReposition()
    {
        yield return new WaitForEndOfFrame();
        _s2heroTitleRoot.Reposition();
    }

    /// <summary>
    /// Out-of-range level or step, or a missing HeroUIDataManager, leaves every label as it was.
    /// Stats come from HeroStatusGet with all four counters; "N0" adds group separators, e.g. 12345
    /// becomes "12,345" under an English culture.
    /// </summary>
    void OnClickInfoChange (int level, int step, int breakLevel, int awakeLevel = 0)
    {
        if (0 <= level && level <= GlobalConst.kMaxCharacterLevel &&
            0 <= step && step <= GlobalConst.kMaxCharacterStep && HeroUIDataManager.Instance != null)
        {
			if (_charState == CharTypeEnum.kHero) {
				HeroUIConst.HeroStatus status = HeroUIDataManager.Instance.HeroStatusGet(_s2HeroData, level, step, breakLevel, awakeLevel);
				if( level == 0 ) _s2CharLevelLabel.text = "0";
				else _s2CharLevelLabel.text = level.ToString();
				_s2CharAttackLabel.text = status.attack.ToString("N0");
				_s2CharDefenseLabel.text = status.defense.ToString("N0");
				_s2CharHpLabel.text = status.hp.ToString("N0");
				_s2CharTypeLabel.text = LabelCharacterType(_s2HeroData.HeroType, _s2HeroData.AttackType);
                ShowGetWay(_s2HeroData.GetWay);
			}
            else
            {
                Debug.Log("Not found data of hero or pet");
            }            
        }
    }
    
    /// <summary>
    /// Concatenates a range text and a role text with no separator. attackType 1 selects
    /// AttackDistance_1 and any other value AttackDistance_2; type 0, 1 and 2 select attack,
    /// defense and support, and any other type falls back to attack. Example: attackType 2, type 1
    /// gives AttackDistance_2 followed by DefenseType.
    /// </summary>
    string LabelCharacterType (int type, int attackType)
    {
        string typeStr = string.Empty;
        
        if(attackType == 1)
            typeStr = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_1");
        else
            typeStr = InGameMessageTable.GetPropertyFromLanguage("AttackDistance_2");

        if( type == 0 ) typeStr += InGameMessageTable.GetPropertyFromLanguage("AttackType");
        else if( type == 1 ) typeStr += InGameMessageTable.GetPropertyFromLanguage("DefenseType");
        else if( type == 2 ) typeStr += InGameMessageTable.GetPropertyFromLanguage("SupportType");
        else typeStr += InGameMessageTable.GetPropertyFromLanguage("AttackType");
        return typeStr;
    }
    
    void DisplayModel ()
    {
        string path = string.Empty;
        if (_s2HeroData != null)
        {
            // The prefab path is the character folder from ResourceManager followed by the hero's
            // DataCode.
            path = ResourceManager.CharacterPath() + _s2HeroData.DataCode;
        }
        else
        {
            Debug.Log("Not found state");
            return;
        }

        GameObject heroPrefab = ResourceManager.Instance.RetrieveObject<GameObject>(path);
        
        if (heroPrefab != null)
        {
            // The old model is destroyed only after the new prefab has loaded, so a failed load
            // keeps the previous model on screen.
            if (_s2CharModelObj != null)
            {
                NGUITools.DestroyImmediate(_s2CharModelObj);
            }

            _s2CharModelObj = NGUITools.AddChild(_s2ModelRoot, heroPrefab);

            UICharacter uicharacter = _s2CharModelObj.AddComponent<UICharacter>();
            uicharacter.SetParticleScale(200f);

            // The root and every child are put on layer 15 so the whole model is drawn on that one
            // layer.
            uicharacter.gameObject.layer = 15;
            NGUITools.SetChildLayer(uicharacter.gameObject.transform, 15);
        }
        else
        {
            Debug.Log("Not found heroPrefab");
        }
        
    }

	/// <summary>
	/// Builds one colored text per fetter slot from the fetter's FetterTip template, using NGUI
	/// color tags where "[-]" ends a color. Each effect value is divided by 100 with integer
	/// division, e.g. 1550 becomes 15. fetterStar, one less than GetActiveFetterMinStar, picks the
	/// template layout.
	/// </summary>
	public void SetFormatHeroFetter(HeroTableData data)
    {
		FetterTableData fetterData = null;
		List<string> fetterHero = new List<string> ();
		for (int i = 0; i < _s2LabelFriends.Length; i++) {
			if (data.Fetters[i] != 0) {
				fetterHero.Clear();
				fetterData = FetterTable.GetProperty (data.Fetters [i]);
				// A missing fetter row logs and returns at once, so later labels keep their old
				// text and the table is not repositioned.
				if (fetterData == null) {
					NativeDebug.LogError ("the fettertabledata is null");
					return;
				}
				// fetterHero is cleared before each call and its contents are then used as the
				// hero names to highlight.
				int fetterStar = HeroInven.Instance.GetActiveFetterMinStar (fetterData, fetterHero) - 1;
				if (fetterStar == 6) //ALL
				{
					// The current hero is added to the highlighted names if it is not there
					// already.
					if (!fetterHero.Contains (data.name)) {
						fetterHero.Add (data.name);
					}
					// Splitting the tip on the hero names assumes each name occurs in list order
					// with text between them and after the last one; splitStr then needs at least
					// one piece more than fetterHero has names.
					string[] splitStr = fetterData.FetterTip.Split(fetterHero.ToArray(), StringSplitOptions.RemoveEmptyEntries);

					string trueTxt = "[817775]";
					for ( int k = 0 ; k < fetterHero.Count ; k++ )
					{
						// Builds piece 0, name 0, piece 1, name 1 and so on, with each name in its
						// own color; the trailing piece is appended after the loop.
						trueTxt = string.Format("{0}{1}[612E2E]{2}[-]", trueTxt, splitStr[k], fetterHero[k]);
					}
					trueTxt = trueTxt + splitStr[ splitStr.Length - 1 ] + "[-]";

					// {0} left in the tip text is filled with the first effect value divided by
					// 100.
					_s2LabelFriends[i].text = string.Format(trueTxt, fetterData.FetterEffect [0] / 100);
				} 
				else if (fetterStar == 0) //시작은 전부에게
				{
					// Only the text before the first "{0}%" is kept, followed by the first effect
					// as a percentage.
					string[] splitStr = fetterData.FetterTip.Split(new string[] { "{0}%" }, StringSplitOptions.RemoveEmptyEntries);
					_s2LabelFriends [i].text = string.Format ("[612E2E]" + splitStr [0] + "{0}%[-][817775]", fetterData.FetterEffect [0] / 100);
				}
				else if (fetterStar == 5) //끝은 1명에게 적용
				{
					// The separators are "{0}%" and "{5}%", since "{{{0}}}%" formats 5 into
					// "{5}%". The result keeps pieces 0 and 1 and ends on the highlighted "{5}%".
					// string.Format reads six effect values, so FetterEffect needs at least six
					// entries.
					string[] splitStr = fetterData.FetterTip.Split(new string[] { "{0}%", string.Format ( "{{{0}}}%", fetterStar) }, StringSplitOptions.RemoveEmptyEntries);
					_s2LabelFriends [i].text = string.Format ("[612E2E]" + splitStr [0] + "[-][817775]{0}%" + splitStr [1] + "[-][612E2E]{" + fetterStar +  "}%[-]",
					                                         fetterData.FetterEffect [0] / 100,
					                                         fetterData.FetterEffect [1] / 100,
					                                         fetterData.FetterEffect [2] / 100,
					                                         fetterData.FetterEffect [3] / 100,
					                                         fetterData.FetterEffect [4] / 100,
					                                         fetterData.FetterEffect [5] / 100);
				}
				else {
					// Same as the previous case, but a third piece follows; e.g. fetterStar 3
					// splits on "{0}%" and "{3}%" into three pieces around the two percentages.
					string[] splitStr = fetterData.FetterTip.Split(new string[] { "{0}%", string.Format ( "{{{0}}}%", fetterStar) }, StringSplitOptions.RemoveEmptyEntries);
					_s2LabelFriends [i].text = string.Format ("[612E2E]" + splitStr [0] + "[-][817775]{0}%" + splitStr [1] + "[-][612E2E]{"+ fetterStar + "}%[-][817775]" + splitStr[2] + "[-]",
					                                         fetterData.FetterEffect [0] / 100,
					                                         fetterData.FetterEffect [1] / 100,
					                                         fetterData.FetterEffect [2] / 100,
					                                         fetterData.FetterEffect [3] / 100,
					                                         fetterData.FetterEffect [4] / 100,
					                                         fetterData.FetterEffect [5] / 100);
				}

			} else {
				_s2LabelFriends [i].text = string.Empty;
			}
		}
		// Label texts have changed, so the table is laid out again to fit their new sizes.
		_s2FriendTable.Reposition ();
	}

    void ShowSkills(int[] skills)
    {
    }

    void ShowGetWay(GetWayEnum getWay)
    {
        // kUnknown or a missing label leaves the previous hero's text in place.
        if (getWay != GetWayEnum.kUnknown && _s2CharGetLocationLabel != null)
        {
            // The enum member name is the message key, e.g. kPictureBookGetWayArea3 looks up
            // "kPictureBookGetWayArea3"; an empty result also keeps the old text.
            string msg = InGameMessageTable.GetPropertyFromLanguage(getWay.ToString());
            if (!string.IsNullOrEmpty(msg))
            {
                _s2CharGetLocationLabel.text = msg;
            }
        }
    }

	/// <summary>
	/// Opens the item view. Without chat data the option arrays stay empty, so no options are shown
	/// and both base stats read 0. The quality text is set only when chat data is present.
	/// </summary>
	public void Show(StageTypeEnum stageType, ItemTableData itemData, S2C_Chat_Recv chattingRecv = null)
    {
		int[] cur_optionType = new int[0];
		int[] cur_optionValue = new int[0];

        if (chattingRecv != null)
        {
			_s3EquipQualityLabel.text = GetItemGradeToString(chattingRecv.quality);

            if (chattingRecv.optionvalue != null)
            {
				cur_optionValue = chattingRecv.optionvalue;
            }

            if (chattingRecv.optiontype != null)
            {
				cur_optionType = chattingRecv.optiontype;
            }
        }

		// Type and value arrays are read as pairs by index, so chat data must send them with the
		// same length.
		for(int i=0; i<cur_optionValue.Length; i++) Debug.Log ("Cur_optionType"+i+" = "+cur_optionType[i]+"Cur_optionValue"+i+" = "+cur_optionValue[i]);
		if (stageType != StageTypeEnum.kUnknown &&
            _stageObjs[(int)stageType] != null && itemData != null)
		{
			// Diamonds use their own layout: the three main objects are hidden, the diamond object
			// is shown, and the early return skips the equipment code.
			if (itemData.ItemType == ItemTypeEnum.kDiamond)
			{
				Show ();
				ShowStage (stageType);
				_s3DiamondMainInfoObj.SetActive (true);
				_s3MainInfoObjs[0].SetActive (false);
				_s3MainInfoObjs[1].SetActive (false);
				_s3MainInfoObjs[2].SetActive (false);

				_s3DiamondNameText.text = InGameMessageTable.GetPropertyFromLanguage("Diamond");

				if (_s3DiamondNameLabel != null)
				{
					_s3DiamondNameLabel.text = itemData.name;
				}
				if (_s3DiamondImage != null)
				{
					_s3DiamondImage.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
					_s3DiamondImage.spriteName = itemData.IconID;
				}
				if (_s3DiamondUseForLabel != null)
				{
					_s3DiamondUseForLabel.text = itemData.ToolTip;
				}
				return;
			}

			// Other item types change nothing and leave the panel as it was.
			if (itemData.ItemType == ItemTypeEnum.kWeapon || itemData.ItemType == ItemTypeEnum.kArmor || itemData.ItemType == ItemTypeEnum.kAccessory || itemData.ItemType == ItemTypeEnum.kAttribute)
            {
				// Equipment needs exactly three main objects: index 0 for the main block and
				// indexes 1 and 2 for the two alternative blocks.
				if ( _s3MainInfoObjs.Length == 3 && 
                     _s3MainInfoObjs[0] != null && 
                     _s3MainInfoObjs[1] != null &&
                     _s3MainInfoObjs[2] != null )
				{
                    ShowStage(stageType);
					_s3DiamondMainInfoObj.SetActive (false);

                    _s3MainInfoObjs[0].SetActive(true);

                    //ITEM NAME
                    if (_s3ItemNameLabel != null)
                    {
                        _s3ItemNameLabel.text = itemData.name;
                    }
                    if (_s3ItemImage != null)
                    {
                        _s3ItemImage.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                        _s3ItemImage.spriteName = itemData.IconID;
                    }
                    SetGradeStar3(itemData.Grade);

					//ITEM Type 속성이모티콘
					if (itemData.ItemType == ItemTypeEnum.kAttribute)
					{
						_s3MainInfoObjs[1].SetActive(false);
						_s3MainInfoObjs[2].SetActive(true);
						string strTxt = InGameMessageTable.GetPropertyFromLanguage("ItemType_Attribute");
						if( _s3ItemTypeLabel != null && false == string.IsNullOrEmpty(strTxt) ) {
							_s3ItemTypeLabel.text = strTxt;
						}
						if (_s3AttributeEffectLabel != null)
							_s3AttributeEffectLabel.text = itemData.ToolTip;	

						if( _s3ItemImage != null && _s3ItemImageBack != null ) {
							_s3ItemImage.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
							_s3ItemImage.spriteName = itemData.IconID;
							_s3ItemImageBack.gameObject.SetActive(true);
							_s3ItemImageBack.spriteName = itemData.IconBackID;	
							_s3ItemImage.width = 80;
							_s3ItemImage.height = 80;
						}	
					}
					else
					{
						//ITEM OPTIONS
						int curOptions = 0;
						int uiAttack = 0;
						int uiDefense = 0;
						OptionTypeEnum curType = OptionTypeEnum.kNONE_OPTION;
						for(int i=0; i<cur_optionType.Length; i++) {
							curType = (OptionTypeEnum)cur_optionType[i];
							if (curType == OptionTypeEnum.kNONE_OPTION)	continue;
							
							if (curType == OptionTypeEnum.kATTACK_PLUS && _s3ItemBaseAttackLabel != null) {
								uiAttack = itemData.GetOptionPointWithType(OptionTypeEnum.kATTACK_PLUS, cur_optionValue[i], chattingRecv.enchant);
							} else if (curType == OptionTypeEnum.kDEFENCE_PLUS && _s3ItemBaseDefenseLabel != null) {
								uiDefense = itemData.GetOptionPointWithType(OptionTypeEnum.kDEFENCE_PLUS, cur_optionValue[i], chattingRecv.enchant);
							} else {	
								// Other options with a positive value fill the next free row.
								// OptionData is read at the same slot i as the chat arrays, and
								// the value is divided by Divide_1 with integer division. Example:
								// 1250 with Divide_1 100 gives "12%"; any other divisor shows the
								// result without "%".
								int iValue = cur_optionValue[i];
								if (0 < iValue) {
									if (i < itemData.OptionData.Length) {
										if( itemData.OptionData[i] != null ) {
											if (curOptions < _s3OptionNameLabels.Length && curOptions < _s3OptionValueLabels.Length) {
                                                if (_s3OptionNameLabels[curOptions] != null && _s3OptionValueLabels[curOptions] != null)
                                                {
                                                    iValue /= itemData.OptionData[i].Divide_1;
                                                    _s3OptionNameLabels[curOptions].gameObject.SetActive (true);
                                                    _s3OptionNameLabels[curOptions].text = itemData.OptionData[i].Name;
                                                    _s3OptionValueLabels[curOptions++].text = iValue.ToString("N0") + (itemData.OptionData[i].Divide_1 == 100 ? "%" : string.Empty);
                                                }
											}
										}
									}
                                }
                            }
                        }

                        _s3ItemBaseAttackLabel.text = uiAttack.ToString("N0");
						_s3ItemBaseDefenseLabel.text = uiDefense.ToString("N0");

                        // Unused option rows are hidden, including when no option was shown, so
                        // rows from an earlier item never stay visible.
                        if (0 <= curOptions)
						{
							for (; curOptions < _s3OptionNameLabels.Length; ++curOptions) {
                                if (_s3OptionNameLabels[curOptions] != null) _s3OptionNameLabels[curOptions].gameObject.SetActive (false);
							}
						}

						//ITEM Type 무기방패등
						_s3MainInfoObjs[1].SetActive(false);
						_s3MainInfoObjs[2].SetActive(false);

						if (itemData.ItemType == ItemTypeEnum.kWeapon)
						{
							_s3ItemTypeLabel.text = InGameMessageTable.GetPropertyFromLanguage("Weapon");
						}
						else if (itemData.ItemType == ItemTypeEnum.kArmor)
						{
							_s3ItemTypeLabel.text = InGameMessageTable.GetPropertyFromLanguage("Armor");
						}
						else if (itemData.ItemType == ItemTypeEnum.kAccessory)
						{
							_s3ItemTypeLabel.text = InGameMessageTable.GetPropertyFromLanguage("Accessory");
							// Accessories only check that their skill row exists and log a message
							// when it is missing.
							SkillTableData skillData = SkillTable.GetProperty(itemData.SkillID);
							if (skillData != null)
							{
							}
							else
							{
								Debug.Log(string.Format("Not found item skill : [{0}]", itemData.name));
							}
						}
						else
						{
							Debug.Log(string.Format("Not Support type : [{0}]", itemData.ItemType));
						}
						// The icon returns to the back sprite's size and the back is hidden,
						// undoing the 80 by 80 layout that an attribute item may have left.
						if (_s3ItemImage != null && _s3ItemImageBack != null) {
							_s3ItemImage.atlas = itemData.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
							_s3ItemImage.spriteName = itemData.IconID;
							_s3ItemImageBack.gameObject.SetActive(false);	
							_s3ItemImage.width = _s3ItemImageBack.width;
							_s3ItemImage.height = _s3ItemImageBack.height;
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Quality 1 to 5 maps to S, A, B, C, D; anything else, including 0, maps to "-". Example: 3
	/// gives "B".
	/// </summary>
	public string GetItemGradeToString(int _quality)
	{
		if(_quality == 1)
		{
			return "S";
		}
		else if(_quality == 2)
		{
			return "A";
		}
		else if(_quality == 3)
		{
			return "B";
		}
		else if(_quality == 4)
		{
			return "C";
		}
		else if(_quality == 5)
		{
			return "D";
		}
		else
		{
			return "-";
		}
	}

    /// <summary>
    /// Values of zero or less show as "0"; a missing label is skipped.
    /// </summary>
    void SetGradeStar2(int grade, int awakeLevel)
    {
        if (_s2LblGrade != null)
        {
            if (0 < grade)
            {
                _s2LblGrade.text = grade.ToString();
            }
            else
            {
                _s2LblGrade.text = "0";
            }
        }

        if (_s2LblAwake != null)
        {
            if (0 < awakeLevel)
            {
                _s2LblAwake.text = awakeLevel.ToString();
            }
            else
            {
                _s2LblAwake.text = "0";
            }
        }
    }

    void SetGradeStar3(int grade)
    {
        // Grades from 0 to the star count light the first grade stars, e.g. grade 3 of 5 shows
        // indexes 0 to 2 and hides 3 and 4. Out-of-range grades leave the stars as they were.
        if (0 <= grade && grade <= _s3ItemGrade.Length && _s3GradeRoot != null)
        {
            for (int i = 0; i < _s3ItemGrade.Length; ++i)
            {
                if (i < grade)
                {
                    _s3ItemGrade[i].gameObject.SetActive(true);
                }
                else
                {
                    _s3ItemGrade[i].gameObject.SetActive(false);
                }
            }
            _s3GradeRoot.Reposition();
        }
    }

    public void OnClickItemInfo()
    {
        // Hides only the stage recorded last by ShowStage; the panel itself stays active.
        _stageObjs[(int)_stageState].gameObject.SetActive(false);
    }

    public void OnClickAddLevel ()
    {
        // Level stays between 1 and kMaxCharacterLevel; the counter changes before the call, so
        // level 1 becomes 2 and the stats are shown for level 2.
        if (_s2CharLevel < GlobalConst.kMaxCharacterLevel)
        {
            // These buttons pass the stored awake level, so stats match what the header shows.
            OnClickInfoChange(++_s2CharLevel, _s2CharEnchant, _s2CharBreak, _s2CharAwake);
        }
    }

    public void OnClickSubtractLevel ()
    {
        if (1 < _s2CharLevel)
        {
            OnClickInfoChange(--_s2CharLevel, _s2CharEnchant, _s2CharBreak, _s2CharAwake);
        }
    }

    public void OnClickAddStep ()
    {
        // Enchant stays between 0 and kMaxCharacterStep; the enchant caption set in Show is not
        // updated here.
        if (_s2CharEnchant < GlobalConst.kMaxCharacterStep)
        {
            OnClickInfoChange(_s2CharLevel, ++_s2CharEnchant, _s2CharBreak, _s2CharAwake);
        }
    }

    public void OnClickSubtractStep ()
    {
        if (0 < _s2CharEnchant)
        {
            OnClickInfoChange(_s2CharLevel, --_s2CharEnchant, _s2CharBreak, _s2CharAwake);
        }
    }

    public void OnclickSkill1()
    {
        // The nth skill button acts only when at least n skill entries are stored.
        if (1 <= _s2SkillInfos.Count) ShowToolTip(1);
    }

    public void OnclickSkill2()
    {
        if (2 <= _s2SkillInfos.Count) ShowToolTip(2);
    }

    public void OnclickSkill3()
    {
        if (3 <= _s2SkillInfos.Count) ShowToolTip(3);
    }

    public void OnclickSkill4()
    {
        if (4 <= _s2SkillInfos.Count) ShowToolTip(4);
    }

    void ShowToolTip(int skill)
    {
    }

	public void OnClickInfoClose()
    {
		// Hide runs first, then the four screens hidden by the hero Show are reactivated if that
		// Show came from the someone path.
		Hide ();
        if(isFromSomeone)
        {
            SomeoneUI.Instance.gameObject.SetActive(true);
            SomeoneUI.Instance._listUI.gameObject.SetActive(true);
            TopInfoUI.Instance.gameObject.SetActive(true);
            HeroBG.Instance.gameObject.SetActive(true);
        }
	}

	public void Show(StageTypeEnum stageType, string userId, string userName)
    {
		// All three conditions must hold; otherwise nothing changes and the panel is not
		// activated.
		if (stageType == StageTypeEnum.kUserInfo && !string.IsNullOrEmpty(userId) && !string.IsNullOrEmpty(userName)) {
			ShowStage(StageTypeEnum.kUserInfo);

			_s1UserNickNameLbl.text = userName;
			_s1UserId = userId;
			_s1UserName = userName;
		}
	}
	
	/// <summary>
	/// Each user-action button acts only on a stored id and then hides the panel whether it acted
	/// or not.
	/// </summary>
	public void OnClickShowUser()
    {
		if (!string.IsNullOrEmpty (_s1UserId)) {
			SomeoneUI.Instance.Send_C2S_Someone_Hero(_s1UserId, _s1UserName);
		}

        Hide();
	}

	public void OnClickRequestFriend()
    {
		if (string.IsNullOrEmpty (_s1UserId) == false) {
			MessageBoxUI.Instance.PushMessageBoxForRequestFriend(true, _s1UserId, _s1UserName);
		}

		Hide ();
	}

	public void OnClickShieldUser()
    {		
		if (string.IsNullOrEmpty (_s1UserId) == false) {
			MessageBoxUI.Instance.PushMessageBoxForShieldUser(_s1UserId);
		}

		Hide ();
	}

	public void OnClickPrivateChat()
    {
		if (string.IsNullOrEmpty (_s1UserId) == false) {
			ChattingUI.Instance.OnShowPrivateChat(_s1UserId, _s1UserName, false);
		}

		Hide ();
	}

	public void None()
    {}

	public void Show(StageTypeEnum stageType, int setItemID, Vector3 position)
    {
		// A zero position counts as invalid, so a set placed exactly at the origin is not shown.
		// The item table must already be loaded.
		if (stageType == StageTypeEnum.kSetItemInfo && 0 < setItemID && position != Vector3.zero && ItemTable.Instance != null && ItemTable.Instance.Table != null) 
        {
			ShowStage (StageTypeEnum.kSetItemInfo);
			if (_s4ObjPosition != null) {
				// The z value is dropped so the panel sits at depth 0.
				_s4ObjPosition.transform.position = new Vector3 (position.x, position.y, 0f);

				ItemTableData middleData = null;
				int arrayIdx = 0;
				if (arrayIdx < _s4ItemCards.Length && _s4ItemCards [arrayIdx] != null) {
					// Array.Find returns the first table row with this SetID and type. Each card
					// slot is found the same way and hidden when no row matches.
					ItemTableData setWeaponItem = System.Array.Find<ItemTableData> (ItemTable.Instance.Table, delegate(ItemTableData item) {
						return item != null && item.SetID == setItemID && item.ItemType == ItemTypeEnum.kWeapon;
					});
                    if (setWeaponItem != null) {
                        // middleData is the first item found in weapon, armor, accessory order,
                        // and its set options fill the rows. Example: a set with no weapon takes
                        // its options from the armor.
                        if (middleData == null) middleData = setWeaponItem;				
						_s4ItemCards [arrayIdx].Show ();
						_s4ItemCards [arrayIdx].Setup (setWeaponItem);
					} else {
						_s4ItemCards [arrayIdx].Hide ();
					}
				}
				arrayIdx = 1;
				if (arrayIdx < _s4ItemCards.Length && _s4ItemCards [arrayIdx] != null) {
					ItemTableData setArmorItem = System.Array.Find<ItemTableData> (ItemTable.Instance.Table, delegate(ItemTableData item) {
						return item != null && item.SetID == setItemID && item.ItemType == ItemTypeEnum.kArmor;
					});
                    if (setArmorItem != null) {
                        if(middleData == null) middleData = setArmorItem;
						_s4ItemCards [arrayIdx].Show ();
						_s4ItemCards [arrayIdx].Setup (setArmorItem);
					} else {
						_s4ItemCards [arrayIdx].Hide ();
					}
				}
				arrayIdx = 2;
				if (arrayIdx < _s4ItemCards.Length && _s4ItemCards [arrayIdx] != null) {
					ItemTableData setAccItem = System.Array.Find<ItemTableData> (ItemTable.Instance.Table, delegate(ItemTableData item) {
						return item != null && item.SetID == setItemID && item.ItemType == ItemTypeEnum.kAccessory;
					});
                    if (setAccItem != null) {
                        if(middleData == null) middleData = setAccItem;
						_s4ItemCards [arrayIdx].Show ();
						_s4ItemCards [arrayIdx].Setup (setAccItem);
					} else {
						_s4ItemCards [arrayIdx].Hide ();
					}
				}
				if (middleData != null && Table<OptionTableData>.DataList != null) {
					int divideVal = 0;
					// A row is shown only when its option type is set, its point is positive, and
					// both labels exist; other rows have their name label hidden.
					for (arrayIdx = 0; arrayIdx < _s4LblItemOptionNames.Length; ++arrayIdx) {
						if (arrayIdx < middleData.SetOptionType.Length && middleData.SetOptionType [arrayIdx] != OptionTypeEnum.kNONE_OPTION
						    && arrayIdx < middleData.SetOptionPoint.Length && 0 < middleData.SetOptionPoint [arrayIdx]
						    && arrayIdx < _s4LblItemOptionNames.Length && _s4LblItemOptionNames [arrayIdx] != null
						    && arrayIdx < _s4LblItemOptionValues.Length && _s4LblItemOptionValues [arrayIdx] != null) {
							OptionTableData setOptionData = OptionTable.GetPropertyFromOptionType (middleData.SetOptionType [arrayIdx]);
							if (setOptionData != null) {
								if (_s4LblItemOptionNames [arrayIdx].gameObject.activeSelf == false) {
									_s4LblItemOptionNames [arrayIdx].gameObject.SetActive (true);
								}
								_s4LblItemOptionNames [arrayIdx].text = setOptionData.name;
								divideVal = setOptionData.Divide_1;
								// A divisor of 100 shows the point as a percentage with integer
								// division, e.g. 500 becomes "5%"; any other divisor shows the raw
								// point.
								if (divideVal == 100) {
									divideVal = middleData.SetOptionPoint [arrayIdx] / divideVal;
									_s4LblItemOptionValues [arrayIdx].text = divideVal.ToString ("N0") + "%";
								} else {
									_s4LblItemOptionValues [arrayIdx].text = middleData.SetOptionPoint [arrayIdx].ToString ("N0");
								}
							} else {
								if (_s4LblItemOptionNames [arrayIdx].gameObject.activeSelf) {
									_s4LblItemOptionNames [arrayIdx].gameObject.SetActive (false);
								}
							}
						} else if (arrayIdx < _s4LblItemOptionNames.Length 
						           && _s4LblItemOptionNames [arrayIdx] != null 
						           && _s4LblItemOptionNames [arrayIdx].gameObject.activeSelf) {
							_s4LblItemOptionNames [arrayIdx].gameObject.SetActive (false);
						}
					}
				}
			}
		}
	}

    /// <summary>
    /// Shows one slot for each of the hero's first SkillCount skills, using grade 0 skill data,
    /// with the upgrade button hidden. Slots from SkillCount up to the length of SkillID are
    /// hidden.
    /// </summary>
    public void SetupSkillList(SomeoneInfo info)
    {
        _info = info;

        HeroTableData hTableData = HeroTable.GetProperty(info.hero_table_id);
        int[] skillId = hTableData.SkillID;
        for (int i = 0; i < skillId.Length; ++i)
        {
            if(i < hTableData.SkillCount)
            {
                SkillList[i].gameObject.SetActive(true);

                SkillTableData sData = info.GetSkillDataFromGrade(skillId[i], 0);
                SkillList[i].SetSkillData(skillId[i], sData, 0);
                SkillList[i]._button_Upgrade.gameObject.SetActive(false);
            }
            else
            {
                SkillList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// kUnknown (-1) marks that no character type is set and makes the hero Show ignore the call.
    /// </summary>
    public enum CharTypeEnum
    {
        kUnknown = -1,
        kHero,
        kPet,
    }

    /// <summary>
    /// ShowGetWay uses the member names as message keys, so renaming a member changes which text is
    /// looked up. kNone is another name for kUnknown (0).
    /// </summary>
    public enum GetWayEnum
    {
        kUnknown = 0,
        kPictureBookGetWayArea1,
        kPictureBookGetWayArea2,
        kPictureBookGetWayArea3,
        kPictureBookGetWayArea4,
        kPictureBookGetWayArea5,
        kPictureBookGetWayArea6,
        kPictureBookGetWayArea7,
        kPictureBookGetWayArea8,
        kPictureBookGetWayArea9,
        kPictureBookGetWayArea10,
        kPictureBookGetWayArea11,
        kPictureBookGetWayArea12,
        kPictureBookGetWayArea13,
        kPictureBookGetWayArea14,
        kPictureBookGetWayArea15,
        kPictureBookGetWayArea16,
        kPictureBookGetWayArea17,
        kPictureBookGetWayArea18,
        kPictureBookGetWayArea19,
        kPictureBookGetWayArea20,
        kPictureBookGetWayArea21,
        kPictureBookGetWayArea22,
        kPictureBookGetWayArea23,
        kPictureBookGetWayArea24,
        kPictureBookGetWayArea25,
        kPictureBookGetWayArea26,
        kPictureBookGetWayArea27,
        kNone = kUnknown,
    }

    /// <summary>
    /// The values are indexes into _stageObjs; kUnknown (-1) is filtered out before any index is
    /// taken.
    /// </summary>
    public enum StageTypeEnum
    {
        kUnknown = -1,
        kUserInfo = 0,
        kCharInfo = 1,
        kItemInfo = 2,
    	kSetItemInfo = 3,
    }

    public enum AttributeType
    {
        kAttack = 0,
        kDefense,
        kSupport,
        kAssistance,
        kOriginality,
    }

    /// <summary>
    /// Numbering starts at 1, the same numbering that OnclickSkill1 to OnclickSkill4 pass to
    /// ShowToolTip.
    /// </summary>
    public enum SkillEnum
    {
        kSKILL01 = 1,
        kSKILL02,
        kSKILL03,
        kSKILL04,
    }
}
