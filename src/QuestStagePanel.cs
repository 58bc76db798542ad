/*
 * Runs the quest chapter map: a single panel lays out one chapter's stage buttons at coordinates
 * from the quest table, marks each button as locked, reachable or cleared from the player's clear
 * index, and shows star ratings and a running hero marker. Start caches per-chapter button
 * coordinates and icon types, which SetStage and SetButtonPosition later read by [chapter,
 * button], so Start must run first. The prev and next buttons and horizontal drags change the
 * chapter through MoveBG, which tweens the background and rebuilds the buttons. StartAdventure
 * sends the start request. S2C_AdvStart_Recv launches the quest on success, deducts play points
 * and consumes the selected portion items.
 */
using System;
using System.Collections;

using UnityEngine;

public class QuestStagePanel : MonoBehaviour
{
    /// <summary>
    /// Holds the first panel to wake. Awake destroys the game object of any later copy, so the rest
    /// of the code reaches the panel only through this field.
    /// </summary>
    public static QuestStagePanel Instance;

    /// <summary>
    /// Buttons are indexed by their position inside the current chapter. SetStage hides the slots
    /// past the chapter's quest count, and SetButtonPosition moves them to table coordinates.
    /// </summary>
    public QuestStageButton[]       _stageButton;
    public GameObject[]             _cloudObjects;
    public GameObject               _bg;
    public UIButton                 _prevButton;
    public UIButton                 _nextButton;

    /// <summary>
    /// The prev and next handlers act only in NORMAL. MoveBGImmediate resets the state to NORMAL
    /// before it rebuilds the map.
    /// </summary>
    public QuestStageState          _state = QuestStageState.NORMAL;
    /// <summary>
    /// Keeps the most recent start response after S2C_AdvStart_Recv has decoded it.
    /// </summary>
    public S2C_AdvStart             advStart = null;

    /// <summary>
    /// Zero-based index of the chapter on screen. SetStage clamps it to _advQuestLastStage, the
    /// prev and next handlers step it, and the background offset is derived from it.
    /// </summary>
    public int _stageIdx;
    /// <summary>
    /// Highest zero-based chapter index that Start caches layout data for. It is also the upper
    /// bound for SetStage, SetAttributeStage and the next button.
    /// </summary>
    private int _advQuestLastStage;
    /// <summary>
    /// Caches indexed [chapter, button]. Start fills them with ten buttons per chapter.
    /// SetButtonPosition rebuilds the X and Y arrays with the chapter's own button count.
    /// </summary>
    private int[,] _buttonX;
    private int[,] _buttonY;
    private int[,] _buttonIconType;

    public enum QuestStageState
    {
        NORMAL,
        SHARDPANEL,
        MAX
    }

    public UILabel    _label_StageName;

    public GameObject _clearRewardDlg;
    public UILabel    _clearDlgTitleLabel;
    public UILabel[]  _clearDlgItemCountLabel;
    public UILabel[]  _clearDlgItemNameLabel;
    public UISprite[] _clearDlgItemSprite;
    public UISprite[] _clearDlgInnerSprite;

    public UIAtlas    HeroAtlas;
    public UIAtlas    IconAtlas;
    /// <summary>
    /// Clear index of the current quest type, made relative to that type's first quest index. A
    /// button whose position (i + chapter * 10) is greater than this value is locked, smaller is
    /// cleared, and equal is the current stage. For example, a relative value of 13 makes chapter 1
    /// button 3 current, buttons 0 to 2 cleared, and buttons 4 and up locked.
    /// </summary>
    private int buttonClearIndex;
    /// <summary>
    /// First quest id of the current type, so a button's quest id is i + chapter * 10 +
    /// questStartIndex.
    /// </summary>
    private int questStartIndex;
    /// <summary>
    /// 0 for common and 1 for elite, as SetButtonClearIndex and the marker placement in
    /// SetButtonPosition treat it. Set by SetStage and SetAttributeStage.
    /// </summary>
    private int curQuestType;
    /// <summary>
    /// Quest id taken from the last successful start response.
    /// </summary>
    private int m_CurStartQuestIndex;
    public int GetCurStartQuestIndex { get { return m_CurStartQuestIndex; } }
    /// <summary>
    /// Written only by SetAttributeStage.
    /// </summary>
    public int StageNumber;


    /// <summary>
    /// Keeps a single panel. A duplicate returns before it registers itself, and its game object is
    /// destroyed.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Unregisters the Adv_Start handler that Start added. The guard covers teardown after the
    /// packet manager is already gone.
    /// </summary>
    void OnDestroy()
    {
        if(PacketManager.Instance != null )
        {
            PacketManager.Instance.RemovePacket(PacketType.Adv_Start);
        }
    }

    /// <summary>
    /// Registers the start-response handler and builds the layout caches that SetStage and
    /// SetButtonPosition depend on.
    /// </summary>
    void Start()
    {
        PacketManager.Instance.AddPacket(PacketType.Adv_Start, new EventHandler(S2C_AdvStart_Recv));

        // Takes half the quest list row count minus one, then subtracts half the elite row count.
        // For example, 24 rows of which 8 are elite gives 24 / 2 - 1 = 11, minus 4, which is 7, so
        // chapters 0 to 7 are cached.
        _advQuestLastStage      = Table<QuestListTableData>.Count / 2 - 1;

        var eliteQuestInfos     = Array.FindAll(Table<QuestListTableData>.DataList, item => item.QuestType > QuestListTable.QUEST_TYPE_COMMON );
        int eliteQuestListCount = 0;
        // Array.FindAll returns an empty array when nothing matches, so the count stays zero in
        // that case.
        if (eliteQuestInfos != null)
        {
            eliteQuestListCount = eliteQuestInfos.Length / 2;
        }
        _advQuestLastStage     -= eliteQuestListCount;
        _buttonX = new int[_advQuestLastStage + 1, 10];
        _buttonY = new int[_advQuestLastStage + 1, 10];
        _buttonIconType = new int[_advQuestLastStage + 1, 10];


        // Each cached entry reads quest id FIRST_QUEST_INDEX + chapter * 10 + button + 1, so
        // chapter 2 button 0 reads FIRST_QUEST_INDEX + 21. Every id in this range needs a quest
        // table row, because the result is used without a null check.
        for (int i = 0; i < _advQuestLastStage + 1; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                int stageNumber = QuestManager.FIRST_QUEST_INDEX + i * 10 + (j + 1);
                QuestTableData questTableData = Table<QuestTableData>.GetProperty(stageNumber);
                _buttonX[i, j] = questTableData.IconX;
                _buttonY[i, j] = questTableData.IconY;
                _buttonIconType[i, j] = questTableData.IconType;
            }
        }

        // The reward dialog title is set once here. ShowClearReward fills only the slots.
        _clearDlgTitleLabel.text = InGameMessageTable.GetPropertyFromLanguage("AdventureRewardTitle");
    }

    /// <summary>
    /// Moves the buttons of chapter stageNumber to their table coordinates and places the hero
    /// marker. A questGotoPlayIndex of zero or less falls back to the lobby's last played id plus
    /// one, or to the last played id itself when the next id has no quest row.
    /// </summary>
    public void SetButtonPosition(int stageNumber, int questGotoPlayIndex)
    {
        int layoutIndex = questGotoPlayIndex;
        if (questGotoPlayIndex <=  0)
        {
            if(Table<QuestTableData>.GetProperty(QuestLobbyUI.Instance.LastPlayIndex + 1) == null)
            {
                layoutIndex = QuestLobbyUI.Instance.LastPlayIndex;
            }
            else
            {
                layoutIndex = QuestLobbyUI.Instance.LastPlayIndex + 1;
            }

        }

        // The button count comes from the quest list for the chapter containing layoutIndex, and
        // the coordinate arrays are reallocated to that width.
        int buttonCount = QuestListTable.GetQuestCountFromQuestId(layoutIndex);
        _buttonX = new int[_advQuestLastStage + 1, buttonCount];
        _buttonY = new int[_advQuestLastStage + 1, buttonCount];

        for (int i = 0; i < _advQuestLastStage + 1; i++)
        {
            for (int j = 0; j < buttonCount; j++)
            {
                int questId = 0;
                // The quest type comes from the id's 10000s block. A common id reads from
                // FIRST_QUEST_INDEX and an elite id from FIRST_ELITE_QUEST_INDEX, with the same
                // chapter * 10 + button + 1 offset. Any other block leaves questId at 0.
                if (layoutIndex / 10000 == QuestListTable.QUEST_TYPE_COMMON)
                {
                    questId = QuestManager.FIRST_QUEST_INDEX + i * 10 + (j + 1);
                }
                else if (layoutIndex / 10000 == QuestListTable.QUEST_TYPE_ELITE)
                {
                    questId = QuestManager.FIRST_ELITE_QUEST_INDEX + i * 10 + (j + 1);
                }
                QuestTableData questTableData = Table<QuestTableData>.GetProperty(questId);
                _buttonX[i, j] = questTableData.IconX;
                _buttonY[i, j] = questTableData.IconY;
                _buttonIconType[i, j] = questTableData.IconType;
            }
        }

        bool isShowingCharacter = false;
        // buttonClearIndex and curQuestType come from the previous SetStage call. Both callers run
        // this method before SetStage, so the values can belong to the prior refresh.
        for (int i = 0; i < buttonCount; i++)
        {
           _stageButton[i].transform.localPosition = new Vector3(_buttonX[stageNumber, i], _buttonY[stageNumber, i], 0);
           _stageButton[i]._stageNumberLabel.transform.localPosition = new Vector3(_buttonX[stageNumber, i], _buttonY[stageNumber, i], 0.0f);

           // Compares against the panel's _stageIdx rather than the stageNumber argument. Both
           // callers pass _stageIdx, so the two agree. Labels of locked buttons are hidden.
           if (i + Instance.GetStageIdx() * 10 > buttonClearIndex)
           {
                _stageButton[i]._stageNumberLabel.gameObject.SetActive(false);
           }

           // The last button's number label is always hidden here. SetStage turns labels back on
           // for reachable buttons.
           if (i == (buttonCount - 1))
           {
               _stageButton[i]._stageNumberLabel.gameObject.SetActive(false);
           }

            // The marker is started at most once, and only while the panel is active in the
            // hierarchy, because Unity cannot start coroutines on an inactive object. It targets
            // the button whose position equals layoutIndex minus the type's first index minus 1.
            // For example, layoutIndex = FIRST_QUEST_INDEX + 14 in chapter 1 gives i = 3.
            if (gameObject.activeInHierarchy
                && isShowingCharacter == false)
            {
                if (curQuestType == 0)
                {
                    if (i + stageNumber * 10 == layoutIndex - QuestManager.FIRST_QUEST_INDEX - 1)
                    {
                        StopCoroutine(ShowAniCharacter(i));
                        StartCoroutine(ShowAniCharacter(i));
                        isShowingCharacter = true;
                    }
                    else if (questGotoPlayIndex == -1)
                    {
                        if (i + stageNumber * 10 == buttonClearIndex - 1)
                        {
                            StopCoroutine(ShowAniCharacter(i));
                            StartCoroutine(ShowAniCharacter(i));
                            isShowingCharacter = true;
                        }
                    }
                }
                else if (curQuestType == 1)
                {
                    if (i + stageNumber * 10 == layoutIndex - QuestManager.FIRST_ELITE_QUEST_INDEX - 1)
                    {
                        StopCoroutine(ShowAniCharacter(i));
                        StartCoroutine(ShowAniCharacter(i));
                        isShowingCharacter = true;
                    }
                    else if (questGotoPlayIndex == -1)
                    {
                        if (i + stageNumber * 10 == buttonClearIndex - 1)
                        {
                            StopCoroutine(ShowAniCharacter(i));
                            StartCoroutine(ShowAniCharacter(i));
                            isShowingCharacter = true;
                        }
                    }
                }
            }
        }

        // When no button matched, any marker left from an earlier layout is removed so it does not
        // stay on the wrong chapter.
        if(isShowingCharacter == false)
        {
            if (_characterObj != null) Destroy(_characterObj);
        }

    }

    /// <summary>
    /// The single marker instance. It is destroyed before a replacement is made, on every SetStage,
    /// and when MoveBG starts.
    /// </summary>
    GameObject _characterObj;
    Animation  _animation;

    /// <summary>
    /// Waits one fixed update, replaces the marker with the first non-empty hero of the selected
    /// party, scales and orients it, places it on button i and loops its run clip.
    /// </summary>
    private IEnumerator ShowAniCharacter(int i)
    {
        yield return new WaitForFixedUpdate();

        if (_characterObj != null) Destroy(_characterObj);

        int selectPartyIdx = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] characterID = HeroInven.Instance.HeroInvenData.party[selectPartyIdx];
        int heroUID = 0;
        // Takes the first non-zero party slot. An all-zero party leaves heroUID at 0.
        for (int characterIdx = 0; characterIdx < characterID.Length; characterIdx++)
        {
            if (characterID[characterIdx] != 0)
            {
                heroUID = characterID[characterIdx];
                break;
            }
        }
        HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(heroUID);

        String prefabPath = ResourceManager.CharacterPath() + heroInfo.tableData.DataCode;
        _characterObj = ResourceManager.Instance.RetrieveObject<GameObject>(prefabPath);

        // RetrieveObject returns the loaded prefab. AddChild instantiates it under this panel, and
        // the field then holds the instance.
        _characterObj = NGUITools.AddChild(this.gameObject, _characterObj);

        _animation = _characterObj.GetComponent<Animation>();

        string aniDataPath = string.Empty;
        // The animation folder and clip prefix are the DataCode up to its first underscore.
        // string.Split never returns null, and a code without an underscore is used whole. For
        // example, "abc_02" gives folder "abc" and clip "abc_run".
        string[] dataPath = heroInfo.tableData.DataCode.Split('_');
        if (dataPath != null)
        {
            aniDataPath = dataPath[0];
        }
        string aniName = string.Format("{0}_run",  aniDataPath);
        string aniPath = string.Format("Resources/Arts/Character/Animation/{0}/{0}_run",  aniDataPath);
        AnimationClip clip =  ResourceManager.Instance.RetrieveObject<AnimationClip>(aniPath);
        _animation.AddClip(clip, aniName);
        // The layer is set on the root and on every child so the NGUI camera renders the whole
        // model.
        _characterObj.layer = LayerMask.NameToLayer("NGUI");
        NGUITools.SetChildLayer(_characterObj.transform, LayerMask.NameToLayer("NGUI"));
        // Scale 80 matches the particle scale applied at the end of the coroutine.
        _characterObj.transform.localScale = new Vector3(80.0f, 80.0f, 80.0f);
        _characterObj.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, -40.0f));
        // Copies the button's world position, then moves the marker 100 units along negative local
        // z from the button.
        _characterObj.transform.position = _stageButton[i].gameObject.transform.position;
        
        _characterObj.transform.localPosition += new Vector3(0, 0, -100.0f);
        _animation[aniName].speed = 0.8f;
        _animation.clip = _animation[aniName].clip;
        // Turning the object off and on re-runs its components' OnDisable and OnEnable before the
        // clip plays.
        _characterObj.SetActive(false);
        _characterObj.SetActive(true);
        _animation.Play(aniName);
        GameUtil.SetUICharacterParticleScale( _characterObj, 80.0f);
    }

    /// <summary>
    /// Turns the player's absolute clear index for the type into a chapter-relative position and
    /// sets the type's first quest id. Types other than 0 and 1 leave both fields unchanged.
    /// </summary>
    private void SetButtonClearIndex(int questType)
    {
        if (questType == 0)
        {
            buttonClearIndex = UserInfo.Instance.UserInfoData.adv_clear_index - QuestManager.FIRST_QUEST_INDEX;
            questStartIndex = QuestManager.FIRST_QUEST_INDEX + 1;
        }
        else if (questType == 1)
        {
            buttonClearIndex = UserInfo.Instance.UserInfoData.eliteClearIndex - QuestManager.FIRST_ELITE_QUEST_INDEX;
            questStartIndex = QuestManager.FIRST_ELITE_QUEST_INDEX + 1;
        }
    }

    /// <summary>
    /// Configures each button slot of a chapter for the given quest type. It clamps the chapter,
    /// sets the name label and prev button, hides slots beyond the chapter's quest count, and sets
    /// the lock, clear, star and icon state of the rest.
    /// </summary>
    public void SetStage(int stageNumber, int questType)
    {
        SetButtonClearIndex(questType);
        curQuestType = questType;

        if (stageNumber > _advQuestLastStage)
             stageNumber = _advQuestLastStage;
        _stageIdx = stageNumber;

        QuestListTableData questTableData = QuestListTable.GetDataFromIdAndType(_stageIdx, questType);

        if (questTableData != null 
            && _label_StageName != null)
        {
            _label_StageName.text = questTableData.Name;
        }

        // Chapter 0 has no previous chapter, so the prev button is hidden there.
        if (_stageIdx == 0)
            _prevButton.gameObject.SetActive(false);
        else
            _prevButton.gameObject.SetActive(true);

        if (_characterObj != null) Destroy(_characterObj);

        // The button count is this chapter's inclusive id range. With no chapter row, every
        // button is hidden.
        int buttonCount = questTableData != null ? questTableData.LastQuestID - questTableData.StartQuestID + 1 : 0;

        // ShardUI.Instance.Show runs at the end of every iteration, including for hidden slots.
        for (int i = 0; i < _stageButton.Length; i++)
        {
            if (i >= buttonCount)
            {
                _stageButton[i].gameObject.SetActive(false);
                _stageButton[i]._stageNumberLabel.gameObject.SetActive(false);
            }
            else
            {
                _stageButton[i].gameObject.SetActive(true);
                _stageButton[i]._stageNumberLabel.gameObject.SetActive(true);
                _stageButton[i]._parentPanel = this;
                _stageButton[i]._idx = i;
                _stageButton[i]._stageNumberLabel.text = string.Format("{0}-{1}", stageNumber + 1, i + 1);
                
                var bt = _stageButton[i].GetComponent<UIButton>();
                _stageButton[i].ItemIcon.gameObject.SetActive(false);

                if (questType == 1)
                {
                    // Elite quest ids start at the elite first index plus chapter * 10 plus 1.
                    // Stars are summed over the whole chapter.
                    int firstQuestId = stageNumber * 10 + questStartIndex;
                    int amountStage = QuestListTable.GetQuestCountFromQuestId(firstQuestId);
                    int sumStar = 0;
                    for (int sCnt=0; sCnt < amountStage; sCnt++ )
                    {
                        int starQuestId = firstQuestId + sCnt;
                        if (UserInfo.Instance.UserInfoData.GetQuestInfo(starQuestId) != null)
                            sumStar += UserInfo.Instance.UserInfoData.GetQuestInfo(starQuestId).starLevels;
                    }
                    // Elite button i needs 10 * (i + 1) stars summed over the chapter. For
                    // example, a sum of 25 unlocks buttons 0 and 1 but not button 2.
                    if (sumStar >= (10 * (i + 1)))
                        _stageButton[i].isStarEnough = true;

                    else
                        _stageButton[i].isStarEnough = false;
                }

                // The lock test uses the same fixed 10 per chapter as the other tests.
                if (i + stageNumber * 10 > buttonClearIndex)
                {
                    if (bt != null)
                    {
                        // Locked common buttons are disabled and always show the close sprite.
                        // Locked elite buttons stay clickable, and the close sprite follows the
                        // star rule.
                        bt.isEnabled = questType == 1;
                     
                        if(0 == questType)
                        {
                            _stageButton[i]._closeSprite.gameObject.SetActive(true);
                        }
                        else
                            _stageButton[i]._closeSprite.gameObject.SetActive(!_stageButton[i].isStarEnough);
                        _stageButton[i].isLastStageOver = false;  
                    }                       
                }
                else
                {
                    if (0 == questType)
                    {
                        _stageButton[i]._closeSprite.gameObject.SetActive(false);
                    }
                    else
                        _stageButton[i]._closeSprite.gameObject.SetActive(!_stageButton[i].isStarEnough);

                    // Reachable buttons are enabled and their number label is restored. For elite
                    // buttons the close sprite still follows the star rule.
                    bt.isEnabled = true;
                    

                    if (_stageButton[i]._stageNumberLabel.gameObject.activeSelf == false)
                        _stageButton[i]._stageNumberLabel.gameObject.SetActive(true);

                    _stageButton[i].isLastStageOver = true;
                }

                // Positions at or past the clear index show the reward button. Earlier positions
                // hide it and call SetUp with the chapter. The clear sprite is hidden in both
                // cases.
                if (i + stageNumber * 10 >= buttonClearIndex)
                {
                    _stageButton[i]._clearSprite.gameObject.SetActive(false);
                    _stageButton[i]._clearRewardButton.SetActive(true);
                    _stageButton[i].ItemIcon.gameObject.SetActive(false); // 지도상에서 획득퀘스트 아이템을 표시안하게끔.
                }
                else
                {
                    _stageButton[i]._clearSprite.gameObject.SetActive(false);
                    _stageButton[i]._clearRewardButton.SetActive(false);
                    _stageButton[i].SetUp(stageNumber);
                }

                if (i + stageNumber * 10 == buttonClearIndex)
                {
                    _stageButton[i]._curStepSprite.gameObject.SetActive(false);
                }
                else
                {
                    _stageButton[i]._curStepSprite.gameObject.SetActive(false);
                }

                // Icon type comes from the cache Start built. Types 0 and 1 use a 95 by 80 regular
                // icon, "named_stage" at the clear position and "normal_stage" elsewhere. Type 2
                // uses a 150 by 150 boss icon. Other values leave size and sprite as they were.
                switch (_buttonIconType[stageNumber, i])
                {
                    case 0:		/// 디폴트
                    case 1:
                        _stageButton[i]._button.tweenTarget.GetComponent<UISprite>().width = 95;
                        _stageButton[i]._button.tweenTarget.GetComponent<UISprite>().height = 80;
                        _stageButton[i].startLevel.transform.localPosition = new Vector3(0, -85, 0);

                        if (i + stageNumber * 10 == buttonClearIndex)
                        {
                            _stageButton[i]._button.normalSprite = "named_stage";
                        }
                        else
                        {
                            _stageButton[i]._button.normalSprite = "normal_stage";
                        }
                        break;
                    case 2:		/// 보스
                        _stageButton[i]._button.tweenTarget.GetComponent<UISprite>().width = 150;
                        _stageButton[i]._button.tweenTarget.GetComponent<UISprite>().height = 150;
                        _stageButton[i].startLevel.transform.localPosition = new Vector3(0, -115, 0);
                        // Chapters 0 to 5 use boss_0 plus the chapter, and chapters 6 and 7 use
                        // the chapter plus one. From chapter 8 the value wraps with % 8 and
                        // remainders of 6 or more add one. For example, chapter 8 gives boss_00,
                        // chapter 13 gives boss_05 and chapter 14 gives boss_07.
                        if(stageNumber <=5)
                        {
                            _stageButton[i]._button.normalSprite = string.Format("boss_0{0}", stageNumber);           
                        }
                        else if(stageNumber >= 8)
                        {
                            int stageNo = stageNumber % 8;
                            if(stageNo>=6)
                            {
                                stageNo = stageNo + 1;
                            }
                            _stageButton[i]._button.normalSprite = string.Format("boss_0{0}", stageNo);
                        }

                        else
                        {
                            _stageButton[i]._button.normalSprite = string.Format("boss_0{0}", stageNumber + 1);
                        }

                        break;
                }

                // Stars show only when the player has a record for this quest id with at least one
                // star. If questInfos is null, the star widget is left untouched.
                int index = i + stageNumber * 10 + questStartIndex;

                if (UserInfo.Instance.UserInfoData.questInfos != null)
                {
                    var info = UserInfo.Instance.UserInfoData.GetQuestInfo(index);
                    if (info != null && info.starLevels > 0)
                    {

                        InitStartLevel(_stageButton[i].startLevel, info.starLevels, true);
                    }
                    else
                    {
                        InitStartLevel(_stageButton[i].startLevel, 0, false);
                    }
                }
            }

            ShardUI.Instance.Show();
        }
    }

    /// <summary>
    /// A reduced SetStage for attribute stages. It always handles the first four slots, hides the
    /// prev button, and skips the slot hiding, elite stars and icon styling. It also records the
    /// chapter in StageNumber.
    /// </summary>
    public void SetAttributeStage(int stageNumber, int questType)
    {
        SetButtonClearIndex(questType);
        curQuestType = questType;

        if (stageNumber > _advQuestLastStage)
             stageNumber = _advQuestLastStage;
        _stageIdx = stageNumber;

        QuestListTableData questTableData = QuestListTable.GetDataFromIdAndType(_stageIdx, questType);

        if (questTableData != null 
            && _label_StageName != null)
        {
            _label_StageName.text = questTableData.Name;
        }

        _prevButton.gameObject.SetActive(false);

        if (_characterObj != null) Destroy(_characterObj);

        int buttonCount = 4; 

        for (int i = 0; i < buttonCount; i++)
        {
            _stageButton[i]._parentPanel = this;
            _stageButton[i]._idx = i;
            _stageButton[i]._stageNumberLabel.text = string.Format("{0}-{1}", stageNumber + 1, i + 1);
            
            var bt = _stageButton[i].GetComponent<UIButton>();
            // Uses the same lock rule as SetStage, but a locked button is always disabled.
            if (i + stageNumber * 10 > buttonClearIndex)
            {
                if (bt != null)
                {
                    bt.isEnabled = false;
                    _stageButton[i]._closeSprite.gameObject.SetActive(true);
                }
            }
            else
            {
                _stageButton[i]._closeSprite.gameObject.SetActive(false);
                bt.isEnabled = true;

                if (_stageButton[i]._stageNumberLabel.gameObject.activeSelf == false)
                    _stageButton[i]._stageNumberLabel.gameObject.SetActive(true);
            }

            if (i + stageNumber * 10 >= buttonClearIndex)
            {
                _stageButton[i]._clearSprite.gameObject.SetActive(false);
                _stageButton[i]._clearRewardButton.SetActive(true);
            }
            else
            {
                _stageButton[i]._clearSprite.gameObject.SetActive(false);
                _stageButton[i]._clearRewardButton.SetActive(false);
            }

            if (i + stageNumber * 10 == buttonClearIndex)
            {
                _stageButton[i]._curStepSprite.gameObject.SetActive(false);
            }
            else
            {
                _stageButton[i]._curStepSprite.gameObject.SetActive(false);
            }

            int index = i + stageNumber * 10 + questStartIndex;

            if (UserInfo.Instance.UserInfoData.questInfos != null)
            {
                var info = UserInfo.Instance.UserInfoData.GetQuestInfo(index);
                if (info != null && info.starLevels > 0)
                {
                    InitStartLevel(_stageButton[i].startLevel, info.starLevels, true);
                }
                else
                {
                    InitStartLevel(_stageButton[i].startLevel, 0, false);
                }
            }

            StageNumber = stageNumber;
        }
    }

    /// <summary>
    /// A rate of 1, 2 or 3 fills that many of the children star_0 to star_2, and any other rate
    /// shows all three as empty. isActive alone decides whether the widget is visible.
    /// </summary>
    public void InitStartLevel(GameObject checkPoint, int rate, bool isActive)
    {
        checkPoint.SetActive(isActive);
        switch (rate)
        {
            case 1:
                {
                    checkPoint.transform.FindChild("star_0").GetComponent<UISprite>().spriteName = "Icon_Star";
                    checkPoint.transform.FindChild("star_1").GetComponent<UISprite>().spriteName = "Icon_Star_back";
                    checkPoint.transform.FindChild("star_2").GetComponent<UISprite>().spriteName = "Icon_Star_back";
                }
                break;
            case 2:
                {
                    checkPoint.transform.FindChild("star_0").GetComponent<UISprite>().spriteName = "Icon_Star";
                    checkPoint.transform.FindChild("star_1").GetComponent<UISprite>().spriteName = "Icon_Star";
                    checkPoint.transform.FindChild("star_2").GetComponent<UISprite>().spriteName = "Icon_Star_back";
                }
                break;
            case 3:
                {
                    checkPoint.transform.FindChild("star_0").GetComponent<UISprite>().spriteName = "Icon_Star";
                    checkPoint.transform.FindChild("star_1").GetComponent<UISprite>().spriteName = "Icon_Star";
                    checkPoint.transform.FindChild("star_2").GetComponent<UISprite>().spriteName = "Icon_Star";
                }
                break;
            default:
                {

                    checkPoint.transform.FindChild("star_0").GetComponent<UISprite>().spriteName = "Icon_Star_back";
                    checkPoint.transform.FindChild("star_1").GetComponent<UISprite>().spriteName = "Icon_Star_back";
                    checkPoint.transform.FindChild("star_2").GetComponent<UISprite>().spriteName = "Icon_Star_back";
                }
                break;

        }

    }

    /// <summary>
    /// Shows the next button only when the current chapter is below the chapter of the type's last
    /// clear index, and returns the same answer.
    /// </summary>
    private bool CheckNextStageAccesible()
    {
        int lastIndex       = -1; // 현재 진행하던 스테이지의 마지막번호가 무엇인지를 의미하는것.
        int questCapacity   = - 1;
        if ( curQuestType == 0)
        {
            lastIndex = UserInfo.Instance.UserInfoData.adv_clear_index;

            // 일반퀘스트의 총갯수를 셀때 사용할수있도록 만들기.
            questCapacity = QuestListTable.GetQuestCountFromQuestId(QuestManager.FIRST_QUEST_INDEX + 1);
        }
        else
        {
            lastIndex = UserInfo.Instance.UserInfoData.eliteClearIndex;
            questCapacity = QuestListTable.GetQuestCountFromQuestId(QuestManager.FIRST_ELITE_QUEST_INDEX + 1);
        }

        // Only the last three digits of the clear index count. They are shifted by 10 minus the
        // first chapter's quest count, then divided by 10. For example, a remainder of 23 with a
        // count of 10 gives chapter 2, so chapters 0 and 1 may move on.
        int stageIndex = (lastIndex + (10 - questCapacity)) % 1000 / 10;

        if (_stageIdx >= stageIndex)
        {
            _nextButton.gameObject.SetActive(false);
            return false;
        }

        _nextButton.gameObject.SetActive(true);
        return true;
    }

    /// <summary>
    /// Puts the background at the current chapter without visible motion, because the tween runs
    /// from the position just set to the same position. It then rebuilds the buttons, marker and
    /// clouds.
    /// </summary>
    public void MoveBGImmediate(int questGotoPlayIndex)
    {
        Instance._state = QuestStageState.NORMAL;

        for (int i = 0; i < _stageButton.Length; i++)
        {
            _stageButton[i].Hide();
        }

        CheckNextStageAccesible();

        // Each chapter sits 1280 units left of the one before, so chapter 3 is at x = -3840.
        _bg.gameObject.transform.localPosition = new Vector3(_stageIdx * -1280, 0, 0);

        TweenPosition tp = UITweener.Begin<TweenPosition>(_bg.gameObject, 0.5f);
        tp.from = _bg.gameObject.transform.localPosition;
        tp.to = new Vector3(_stageIdx * -1280, 0, 0);
        
             for (int i = 0; i < _stageButton.Length; i++)
                 _stageButton[i].Show();

             // Layout runs before SetStage, so the marker logic reads the clear index left by the
             // previous SetStage.
             SetButtonPosition(_stageIdx, questGotoPlayIndex);
             SetCloudVisible(true);
             SetStage(_stageIdx, curQuestType);


    }

    void SetCloudVisible(bool visible)
    {
        for (int i = 0; i < _cloudObjects.Length; i++)
            _cloudObjects[i].SetActive(visible);
    }

    /// <summary>
    /// Animated chapter change. It hides the buttons, removes the marker and clouds, tweens the
    /// background for 0.5 s, polls until the tween disables itself, then rebuilds. It is started by
    /// name so the prev and next handlers can stop a run in progress.
    /// </summary>
    IEnumerator MoveBG()
    {
        for (int i = 0; i < _stageButton.Length; i++)
            _stageButton[i].Hide();

        CheckNextStageAccesible();

        if (_characterObj != null)
        {
            Destroy(_characterObj);
        }

        SetCloudVisible(false);

        TweenPosition tp = UITweener.Begin<TweenPosition>(_bg.gameObject, 0.5f);
        tp.from = _bg.gameObject.transform.localPosition;
        tp.to = new Vector3(_stageIdx * -1280, 0, 0);

        while (tp.enabled)
        {
            yield return new WaitForSeconds(0.01f);
        }

            for (int i = 0; i < _stageButton.Length; i++)
                _stageButton[i].Show();

            // Passes the last played id as the goto index, so the -1 marker fallback in
            // SetButtonPosition does not apply on this path.
            SetButtonPosition(_stageIdx, QuestLobbyUI.Instance.LastPlayIndex);
            SetCloudVisible(true);
            SetStage(_stageIdx, curQuestType);

        yield break;
    }

    /// <summary>
    /// Closes the trial and shard overlays, collects the non-zero portion uids, shows the connect
    /// overlay and sends the start request for the current quest id. The reply arrives in
    /// S2C_AdvStart_Recv, which hides the overlay again.
    /// </summary>
    public void StartAdventure()
    {
        if (AdvQuestUI.Instance != null && AdvQuestUI.Instance._placeInfoTrialObj.activeSelf == true)
        {
            AdvQuestUI.Instance._placeInfoTrialObj.SetActive(false);
        }

        if (AdvShardPanelUI.Instance && AdvShardPanelUI.Instance.gameObject.activeSelf == true)
        {
            AdvShardPanelUI.Instance.gameObject.SetActive(false);
        }

        int[] selectPortion = null;
        if (HeroUIStateAdv.Instance != null)
        {
            selectPortion = Array.FindAll(HeroUIStateAdv.Instance.GetSelectPortion(),
                portion => portion != 0);
        }

        // 던전입장전에 연결UI를 보이고 NGUI flickering을 방지합니다.
        ConnectUI.Instance.Show();

        CPacket msg = new CPacket();
        C2S_AdvStart adv                = new C2S_AdvStart();
        adv.advIdx                      = QuestManager.Instance.CurCurQuestID;
        adv.portion_uids                = selectPortion;
        adv.is_auto_skill               = HeroUIStateAdv.Instance.IsAutoSkill;
        adv.use_frined_uid              = AdvFriendListUI.Instance.WithFriendUID;  //친구 버튼 눌렀을때 친구 동행 UID
        msg.AddBsonPacket(adv, PacketType.Adv_Start);
        ClientSocket.Instance.SendPacketWaitRequest(msg);
    }

    public int GetStageIdx()
    {
        return _stageIdx;
    }

    /// <summary>
    /// Hides the connect overlay for every result. Results not listed in the switch do nothing
    /// else.
    /// </summary>
    private void S2C_AdvStart_Recv(CPacket packet)
    {
        ConnectUI.Instance.Hide();

        advStart = packet.GetBsonPacket<S2C_AdvStart>();
        Debug.Log("shard count : " + advStart.shardDropCount);
        switch ((AdvStartResult)advStart.advStartResult)
        {
            case AdvStartResult.kAdvStartSuccess:
                if (QuestManager.Instance != null && HeroUIStateAdv.Instance != null)
                {
                    m_CurStartQuestIndex = advStart.advIdx;
                     
                    // Attribute mode starts through StartAdv. Otherwise the replay flag chooses
                    // between a normal start and a replay.
                    if (PvpModeUI.Instance.Is_Attr == true)
                    {
                        QuestManager.Instance.StartAdv(advStart.advIdx);
                    }
                    else
                    {
                        if (AdvQuestUI.opemReplay == false)
                            QuestManager.Instance.StartAdventure(advStart.advIdx, false);
                        else
                            QuestManager.Instance.RePlayAdventure(advStart.advIdx, false);
                    }

                    

                    TopInfoUI.Instance.Hide();
                    QuestLobbyUI.Instance.Hide();
                    HeroUIStateAdv.Instance.HideAfterPacket();

                    var questInfo = Table<QuestTableData>.GetProperty(advStart.advIdx);
                    // The play-point cost is applied locally: 5 for type 0 quests and 10
                    // otherwise. For example, 30 points become 25 after a type 0 start.
                    if (questInfo.Type == 0)
                        UserInfo.Instance.UserInfoData.adv_play_point -= 5;
                    else
                        UserInfo.Instance.UserInfoData.adv_play_point -= 10;

                    // When points fall below the auto-charge maximum and no countdown is set, both
                    // charge fields are set to 360.
                    if (UserInfo.Instance.UserInfoData.adv_play_point < UserInfo.Instance.GetAutoChargeMaxKey() 
                        && UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds == 0)
                    {
                        UserInfo.Instance.UserInfoData.adv_play_point_charge_time = 360L;
                        UserInfo.Instance.UserInfoData.adv_play_point_next_charge_seconds = 360;
                    }

                    // Consumes one of each selected portion item.
                    UpdateItemInfo();

                    if (PictureBookUI.Instance)
                    {
                        PictureBookUI.Instance.IsFragmentSwitchPicture = false;
                        PictureBookUI.Instance.IsEvolutionSwitchPicture = false;
                    }
                }
                break;
            case AdvStartResult.kInvalidAdvIdx:
                //한정된 쿼스트가 오픈 됐는데 쿼스트 오픈시간이 끝나면 모든 쿼스트진입은 invalid 가 된다.
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughAdventureTime"),
                                                       QuestManager.Instance.gameObject,
                                                       "OnNotEnoughAdventureTime");
                break;
            // Offers the purchase through UserInfo's BuyKey callback and shows the quest UI again.
            case AdvStartResult.kNotEnoughPP:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("kNotEnoughPP"), UserInfo.Instance.gameObject, "BuyKey",
                                                    InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy"));
                AdvQuestUI.Instance.Show();
                break;
            case AdvStartResult.kNotEnoughGold:
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeResult.kNotEnoughGold"));
                break;
        }
    }

    /// <summary>
    /// Moves back one chapter only in NORMAL state and above chapter 0. Star and achievement
    /// indicators refresh on every call.
    /// </summary>
    public void OnPrevButtonClick()
    {
        if (_stageIdx > 0 && _state == QuestStageState.NORMAL)
        {
            --_stageIdx;
            StopCoroutine("MoveBG");
            StartCoroutine("MoveBG");
        }
        QuestLobbyUI.Instance.SetStars();
        QuestLobbyUI.Instance.OnCheckAcieveSign();
    }

    /// <summary>
    /// Moving forward also needs CheckNextStageAccesible, which updates the next button's
    /// visibility as a side effect.
    /// </summary>
    public void OnNextButtonClick()
    {
        if (_stageIdx < _advQuestLastStage && _state == QuestStageState.NORMAL)
        {
            if (_stageIdx < _advQuestLastStage)
            {
                if (CheckNextStageAccesible())
                {
                    ++_stageIdx;
                    StopCoroutine("MoveBG");
                    StartCoroutine("MoveBG");
                }
            }
        }
        QuestLobbyUI.Instance.SetStars();
        QuestLobbyUI.Instance.OnCheckAcieveSign();
    }

    /// <summary>
    /// Press state for background drags. The start position is recorded only on the first press
    /// until release.
    /// </summary>
    bool _isMouseDown = false;
    Vector3 _mouseDownStartPos = new Vector3(0.0f, 0.0f, 0.0f);

    void OnBGMouseDown()
    {
        if (_isMouseDown == false)
        {
            _isMouseDown = true;
            _mouseDownStartPos = Input.mousePosition;
        }

    }

    /// <summary>
    /// A release more than 30 pixels right of the press goes to the previous chapter, and more than
    /// 30 left goes to the next. For example, a press at x 500 released at 460 gives -40, which
    /// means next. Smaller moves do nothing.
    /// </summary>
    void OnBGMouseUp()
    {
        if (Input.mousePosition.x - _mouseDownStartPos.x > 30.0f)
        {
            OnPrevButtonClick();
        }
        else if (Input.mousePosition.x - _mouseDownStartPos.x < -30.0f)
        {
            OnNextButtonClick();
        }

        _isMouseDown = false;
    }

    /// <summary>
    /// Opens the reward dialog at button idx's position with z at -1000. It then fills three slots
    /// from the reward row type * 10000 + chapter * 10 + idx + 1, so chapter 2 button 4 reads the
    /// row ending in 25.
    /// </summary>
    public void ShowClearReward(int idx)
    {
        _clearRewardDlg.SetActive(true);
        _clearRewardDlg.transform.localPosition = new Vector3(_stageButton[idx].transform.localPosition.x, _stageButton[idx].transform.localPosition.y, -1000);

        int advIndex = 0;
        switch (QuestManager.Instance.questType)
        {
            case QuestType.Common:
                advIndex = _stageIdx * 10 + QuestListTable.QUEST_TYPE_COMMON * 10000 + idx + 1;
                break;
            case QuestType.Elite:
               advIndex = _stageIdx * 10 + QuestListTable.QUEST_TYPE_ELITE * 10000 + idx + 1;
                break;
            case QuestType.Unknow:
            default:
                break;
        }

        // An unknown quest type leaves the index at 0. The method logs and returns with the dialog
        // already active.
        if (advIndex == 0)
        {
            NativeDebug.LogError("can not find the adv index!!!");
            return;
        }

        AdventureRewardTableData adventureReward = Table<AdventureRewardTableData>.GetProperty(advIndex);

        if (adventureReward != null)
        {
            // A missing atlas is only logged, and filling continues.
            if (IconAtlas == null || HeroAtlas == null)
            {
                NativeDebug.LogError("atlas is null");
            }
            // Each slot shows "x N" or blank for a zero count. Item rewards take their atlas from
            // the item's AtlasType, and hero fragments add an inner hero icon from OptionPoint[0].
            // Any other reward type is read as a hero id on HeroAtlas. A reward id of 0 blanks the
            // sprite and name.
            _clearDlgItemCountLabel[0].text = adventureReward.ClearItemCount0 == 0? "":"x "+adventureReward.ClearItemCount0;
            if (adventureReward.RewardType0 == (int)REWARD_TYPE.ITEM)
            {
                _clearDlgItemSprite[0].atlas = IconAtlas;
                ItemTableData item = ItemTable.GetProperty(adventureReward.ClearItem0);
                if (item != null)
                    _clearDlgItemSprite[0].atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _clearDlgItemSprite[0].spriteName = adventureReward.ClearItem0 == 0 ? "" : item.IconID;

                _clearDlgItemNameLabel[0].text = adventureReward.ClearItem0 == 0 ? "" : item.name;

                if (item != null && item.ItemType == ItemTypeEnum.kHeroFragment)
                {
                    _clearDlgInnerSprite[0].gameObject.SetActive(true);
                    _clearDlgInnerSprite[0].atlas = HeroAtlas;
                    _clearDlgInnerSprite[0].spriteName = HeroTable.GetProperty(item.OptionPoint[0]).IconID;
                }
                else
                {
                    _clearDlgInnerSprite[0].gameObject.SetActive(false);
                }
            }
            else
            {
                _clearDlgItemSprite[0].atlas = HeroAtlas;
                HeroTableData hero = HeroTable.GetProperty(adventureReward.ClearItem0);
                _clearDlgItemSprite[0].spriteName = adventureReward.ClearItem0 == 0 ? "" : hero.IconID;
                _clearDlgItemNameLabel[0].text = adventureReward.ClearItem0 == 0 ? "" : hero.name;
            }

            // Slot 1 follows the same rules as slot 0.
            _clearDlgItemCountLabel[1].text = adventureReward.ClearItemCount1 == 0 ? "" : "x " + adventureReward.ClearItemCount1;
            if (adventureReward.RewardType1 == (int)REWARD_TYPE.ITEM)
            {
                _clearDlgItemSprite[1].atlas = IconAtlas;
                ItemTableData item = ItemTable.GetProperty(adventureReward.ClearItem1);
                if (item != null)
                    _clearDlgItemSprite[1].atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                _clearDlgItemSprite[1].spriteName = adventureReward.ClearItem1 == 0 ? "" : item.IconID;
                _clearDlgItemNameLabel[1].text = adventureReward.ClearItem1 == 0 ? "" : item.name;

                if (item != null && item.ItemType == ItemTypeEnum.kHeroFragment)
                {
                    _clearDlgInnerSprite[1].gameObject.SetActive(true);
                    _clearDlgInnerSprite[1].atlas = HeroAtlas;
                    _clearDlgInnerSprite[1].spriteName = HeroTable.GetProperty(item.OptionPoint[0]).IconID;
                }
                else
                {
                    _clearDlgInnerSprite[1].gameObject.SetActive(false);
                }

            }
            else
            {
                _clearDlgItemSprite[1].atlas = HeroAtlas;
                HeroTableData hero = HeroTable.GetProperty(adventureReward.ClearItem1);
                _clearDlgItemSprite[1].spriteName = adventureReward.ClearItem1 == 0 ? "" : hero.IconID;
                _clearDlgItemNameLabel[1].text = adventureReward.ClearItem1 == 0 ? "" : hero.name;
            }

            // Slot 2 follows the same rules as slot 0.
            _clearDlgItemCountLabel[2].text = adventureReward.ClearItemCount2 == 0 ? "" : "x " + adventureReward.ClearItemCount2;

            if (adventureReward.RewardType2 == (int)REWARD_TYPE.ITEM)
            {
                _clearDlgItemSprite[2].atlas = IconAtlas;
                ItemTableData item = ItemTable.GetProperty(adventureReward.ClearItem2);

                if (item != null)
                    _clearDlgItemSprite[2].atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;

                _clearDlgItemSprite[2].spriteName = adventureReward.ClearItem2 == 0 ? "" : item.IconID;
                _clearDlgItemNameLabel[2].text = adventureReward.ClearItem2 == 0 ? "" : item.name;

                if (item != null && item.ItemType == ItemTypeEnum.kHeroFragment)
                {
                    _clearDlgInnerSprite[2].gameObject.SetActive(true);
                    _clearDlgInnerSprite[2].atlas = HeroAtlas;
                    _clearDlgInnerSprite[2].spriteName = HeroTable.GetProperty(item.OptionPoint[0]).IconID;
                }
                else
                {
                    _clearDlgInnerSprite[2].gameObject.SetActive(false);
                }
            }
            else
            {
                _clearDlgItemSprite[2].atlas = HeroAtlas;
                HeroTableData hero = HeroTable.GetProperty(adventureReward.ClearItem2);
                _clearDlgItemSprite[2].spriteName = adventureReward.ClearItem2 == 0 ? "" : hero.IconID;
                _clearDlgItemNameLabel[2].text = adventureReward.ClearItem2 == 0 ? "" : hero.name;
            }

        }

      }

    /// <summary>
    /// Only deactivates the dialog. Its contents stay until the next ShowClearReward.
    /// </summary>
    public void HideClearReward()
    {
        _clearRewardDlg.SetActive(false);
    }

    /// <summary>
    /// For each non-zero portion slot, fetches the item at that slot position, reduces its stack by
    /// one, and removes it from the inventory when the stack reaches zero.
    /// </summary>
    void UpdateItemInfo()
    {
        int[] selectPortionUids = null;
        if (HeroUIStateAdv.Instance != null)
        {
            selectPortionUids = HeroUIStateAdv.Instance.GetSelectPortion();
        }

        ItemInfo info = null;
        for (int i = 0; i < selectPortionUids.Length; i++)
        {
            if (selectPortionUids[i] == 0)
                continue;
            info = HeroUIStateAdv.Instance.GetItemInfoByPos(i);
            info.stack_count--; 

            if (info.stack_count == 0)
            {
                ItemInven.Instance.InfoLilsts.Remove(info.uid);
            }
        }
    }
}
