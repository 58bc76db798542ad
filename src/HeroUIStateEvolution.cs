/*
 * Runs one hero screen in two modes, chosen in Show from the hero UI manager's state. Break mode
 * picks material heroes against a break-table row; awake mode picks one material hero and a
 * special item against an awaken-table row. Show clears slot selection, sets the labels for the
 * mode and switches to the main stage. SwitchStage activates one stage object and calls
 * UpdateStage, which runs the mode's main, preview or result refresh. OnClickEvolution checks
 * costs and either sends the request or opens the preview; the reply handlers registered in Start
 * restore _isUpdate and, on success, open the result stage and refresh user, hero and item data.
 * Selection state lives in _evolutionCard, listHeroMaterialUID, tempIfo and the specific-hero
 * list, and OnClickOK leaves for the info state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HeroUIStateEvolution : HeroUIStateBase
{
    /// <summary>
    /// Stage values are indices into _stages. SwitchStage accepts a value only when it is above
    /// STAGE_NONE and below _stages.Length. UpdateStage has refresh branches only for MAIN, PREVIEW
    /// and RESULT, so activating STAGE_EVOLUTION just shows its object.
    /// </summary>
    private const int STAGE_NONE = -1;
    private const int STAGE_MAIN = 0;
    private const int STAGE_PREVIEW = 1;
    private const int STAGE_EVOLUTION = 2;
    private const int STAGE_RESULT = 3;
    /// <summary>
    /// CheckSlotComplete inspects only the first MAX_SLOT entries of _evolutionCard, whatever the
    /// array's length.
    /// </summary>
    private const int MAX_SLOT = 2;

    /// <summary>
    /// Set by the first instance's Awake; any later instance destroys its own GameObject.
    /// EvolutionCard.Update reaches back through this field to re-check the button.
    /// </summary>
    public static HeroUIStateEvolution Instance;
    /// <summary>
    /// Gates sending. It becomes true in Show and again when each reply arrives, and false as soon
    /// as a break, awake or evolution request is built. While it is false, OnClickStartEvolution
    /// does nothing and OnClickEvolution takes its cost-check branch instead of sending.
    /// </summary>
    private bool _isUpdate = false;

    /// <summary>
    /// Reloaded from HeroInven.Instance.ActiveHero on every main-stage refresh. Its uid is the
    /// target of every request this class sends, and the preview and result stages read its table
    /// data.
    /// </summary>
    public HeroInfo _activeHero = null;
    /// <summary>
    /// Holds the last evolution reply; the awake success path also reads its uid when it logs an
    /// invalid hero.
    /// </summary>
    private S2C_Hero_Evolution _packetResult = null;
    /// <summary>
    /// Break-table row for the active hero's current breakLevel. EvolutionUpdateMainStage replaces
    /// it on each refresh, and NewOnClickCard and ShowTargetHero load it only if it is still null,
    /// so it can lag after the hero's level changes until the main stage refreshes.
    /// </summary>
    private HeroBreakData _HeroBreakData = null;

    // prefabs & affected GameObject Components
    public GameObject _ui = null;
    /// <summary>
    /// Each entry is shown only while its index is the current stage; SwitchStage and CloseStage
    /// turn the others off.
    /// </summary>
    public GameObject[] _stages;
    /// <summary>
    /// CreateSlot adds a card prefab under each position; positions past the end of _evolutionCard
    /// feed targetHero instead of a slot.
    /// </summary>
    public GameObject[] _cardPositions;
    public GameObject _cardPrefab;

    /// <summary>
    /// Parent object under which CreateAwakeSpecificHero builds the placeholder card; the two
    /// fields below hold that card's object and HeroCard component.
    /// </summary>
    public GameObject _cardSpecificHero;
    GameObject _specificHeroCardShow = null;
    HeroCard _specificHeroCard = null;

    /// <summary>
    /// Two mechanisms drive this button: CheckSlotComplete sets isEnabled, while SetNewLableAwake
    /// toggles the component's enabled flag and its sprite tint.
    /// </summary>
    public UIButton _s1ButtonEvolution;
    public UILabel[] _s1LabelSubTitles;
    public UILabel _s1LabelCost;//금액
    /// <summary>
    /// Both gem labels show the gem cost for the mode; the main-stage refreshes color them red when
    /// the user's gem count is below that cost.
    /// </summary>
    public UILabel ConsumeGemLabel;//금액
    public UILabel GemConfirmBtnLabel;

    /// <summary>
    /// Shares its text with _s1LabelCost on main-stage refresh; OnClickEvolution overwrites it with
    /// the user's current gold in red when gold is short.
    /// </summary>
    public UILabel _s2LabelCost;//금액
    public UILabel _textEvolutionRate;
    public UILabel _textEvolutionExplain;
    public UILabel _textEvolutionExplain2;
    public UILabel _textEvolutionAutoSelect;
    public UILabel _textEvolutionPreEvolution;

    /// <summary>
    /// These four controls belong to the same-hero material button: SetSameHeroMaterial shows or
    /// hides it, and _textSameHeroNum shows selected/needed material counts in break mode.
    /// </summary>
    public UILabel _txtEvolutionSameHeroMaterial;
    public UISprite _imgSameHeroMaterial;
    public UIButton _btnSameHeroMaterial;
    public UILabel _textSameHeroNum;
    public UILabel _textEvolutionBeforeHero;//진화전 전투력
    public UILabel _textEvolutionAfterHero;//진화후 전투력
    public UILabel _textEvolutionWarning;//경고 문구
    public UILabel _textEvolutionRate2;//성공률
    public UILabel _textEvolutionCost;//소지금
    public UILabel _textEvolutionCancle;//취소
    public UILabel _textEvolutionStart;//시작하기

    /// <summary>
    /// On a gold shortfall, OnClickEvolution sets this label to the gems needed for the missing
    /// gold plus the base gem cost.
    /// </summary>
    public UILabel SecondConsumeGemLabel;
    public UILabel SecondGemConfirmBtnLabel;
    public UILabel viewAll;
    public UILabel buyItem_explanation;
    /// <summary>
    /// These three labels are not serialized fields; Localization finds them by child path and
    /// fills them with the same item text.
    /// </summary>
    private UILabel _label_explanation;
    private UILabel _label_explanation_pvp_team;
    private UILabel _label_explanation_pvp_arena_team;
    /// <summary>
    /// Its title and before/after stat labels are filled by the localization methods and by the
    /// preview stage refreshes.
    /// </summary>
    public HeroEvolutionInfoUI heroEvolutionInfoUI;

    // slot objects
    private HeroCard targetHero;
    /// <summary>
    /// Set true only when gold is short and the player continues to the preview through the message
    /// box. Only the awake request carries it, and it is reset to false after each send.
    /// </summary>
    private bool b_IsUseGem = false;

    /// <summary>
    /// Mode flag set in Show; true means the awake flow, false the break flow.
    /// </summary>
    public bool IsHeroAwake { get { return b_IsHeroAwake; } }

    /// <summary>
    /// As a struct, EvolutionCard is copied on assignment. Array elements change in place through
    /// _evolutionCard[index], but a local copy or a foreach variable over the list changes only
    /// that copy.
    /// </summary>
    private struct EvolutionCard
    {
        /// <summary>
        /// _type and _tableID are set only by Setup(int, int). Setup() and CheckSlotComplete treat
        /// a value of zero or less as an unused slot.
        /// </summary>
        int _type;
        int _tableID;
        /// <summary>
        /// Cleared whenever MaterialCardUid accepts a value and set by Update. RefreshSelectCard
        /// redraws only slots where it is false.
        /// </summary>
        bool _isUpdate;

        int _materialCardUid;
        /// <summary>
        /// The setter ignores negative values. Assigning -1 leaves both the uid and the flag
        /// unchanged; assigning 0 empties the slot and marks it for redraw.
        /// </summary>
        public int MaterialCardUid
        {
            get { return _materialCardUid; }
            set
            {
                if (0 <= value)
                {
                    _materialCardUid = value;
                    _isUpdate = false;
                }
            }
        }

        public HeroCard SlotCard;
        public int Type { get { return _type; } }
        public int TableID { get { return _tableID; } }
        public bool IsUpdate { get { return _isUpdate; } }

        /// <summary>
        /// Re-applies the stored type and table ID as an empty, selected slot. It does nothing
        /// until Setup(int, int) has stored positive values.
        /// </summary>
        public void Setup()
        {
            if (0 < _type && 0 < _tableID)
            {
                SlotCard.SetEvolution(_type, _tableID);
                SlotCard.SelectedCard();
            }
        }

        /// <summary>
        /// Stores type and table ID only when a card is attached, so a call made before CreateSlot
        /// leaves the slot unset.
        /// </summary>
        public void Setup(int type, int tableID)
        {
            if (SlotCard != null)
            {
                this._type = type;
                this._tableID = tableID;

                SlotCard.SetEvolution(type, tableID);
                SlotCard.SelectedCard();
            }
        }

        /// <summary>
        /// Writes the uid field directly rather than through the setter, so IsUpdate keeps its
        /// value. The card then shows the hero's info in its unselected look.
        /// </summary>
        public void UpdateCardInfo(HeroInfo info)
        {
            if (info != null)
            {
                _materialCardUid = info.uid;
                SlotCard.UpdateCard(info);
                SlotCard.UnSelectedCard();
            }
        }

        /// <summary>
        /// Marks the slot as drawn and asks the screen to recheck whether the evolution button may
        /// be enabled.
        /// </summary>
        public void Update()
        {
            _isUpdate = true;
            if (HeroUIStateEvolution.Instance != null)
            {
                HeroUIStateEvolution.Instance.CheckSlotComplete();
            }
        }
    }

    /// <summary>
    /// Slot 0 holds the main hero and higher indices hold materials; OnClickCard maps a clicked
    /// card to an index here.
    /// </summary>
    EvolutionCard[] _evolutionCard;
    /// <summary>
    /// Rebuilt by CreateAwakeSpecificHero from the grade 6 cards in the hero list;
    /// RestAwakeSpecificHero uses it to clear their special flag.
    /// </summary>
    List<EvolutionCard> _evolutionSpecificCard;

    /// <summary>
    /// Keeps a single live instance. A duplicate destroys itself before Start, so it never
    /// registers packet handlers.
    /// </summary>
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Labels common to both modes are set once here; mode-specific text is applied on each
        // Show.
        Localization();

        // The break and awake replies are registered here, once per surviving instance.
        PacketManager.Instance.AddPacket(PacketType.Hero_Break, Recv_S2C_Hero_Break);
        PacketManager.Instance.AddPacket(PacketType.Hero_Awake, Recv_S2C_HeroAwake);
    }

    /// <summary>
    /// Fills labels shared by both modes. transform.Find returns null when a path is absent, so the
    /// three child paths must match the hierarchy under this object or GetComponent throws.
    /// </summary>
    void Localization()
    {
        _textEvolutionExplain2.text = string.Empty; // Header
        _textEvolutionAutoSelect.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionAutoSelect");
        _textEvolutionCancle.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionCancle");
        _txtEvolutionSameHeroMaterial.text = InGameMessageTable.GetPropertyFromLanguage("_txtHeroEvolutionUse");
        viewAll.text = InGameMessageTable.GetPropertyFromLanguage("ObserveAll");
        buyItem_explanation.text = InGameMessageTable.GetPropertyFromLanguage("Use_ItemText");

        _label_explanation = transform.Find("StateAdv(OFF)/Item/Text_HeroUI_Adv_BuyItem/Label_explanation").GetComponent<UILabel>();
        _label_explanation.text = InGameMessageTable.GetPropertyFromLanguage("Use_ItemText");

        _label_explanation_pvp_team = transform.Find("StatePvpTeam(OFF)/Static/Text_BuffPortion_explanation").GetComponent<UILabel>();
        _label_explanation_pvp_team.text = InGameMessageTable.GetPropertyFromLanguage("Use_ItemText");

        _label_explanation_pvp_arena_team = transform.Find("StatePvpArena(OFF)/Static/Text_BuyItem_explanation").GetComponent<UILabel>();
        _label_explanation_pvp_arena_team.text = InGameMessageTable.GetPropertyFromLanguage("Use_ItemText");
    }

    /// <summary>
    /// Break-mode text. The compound button is shown here and hidden in awake mode, so its
    /// visibility always follows the last Show.
    /// </summary>
    void EvolutionLocalization()
    {
        _textEvolutionExplain.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionExplain"); // Condition description
        _textEvolutionRate.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionRate"); // Preview Header
        LabelSpecificTitle.text = InGameMessageTable.GetPropertyFromLanguage("SpecialHero");
        _textEvolutionPreEvolution.text = InGameMessageTable.GetPropertyFromLanguage("Hero_Text_Breach"); // Main Header
        _textEvolutionWarning.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionWarning");
        _textEvolutionRate2.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionRate2");
        _textEvolutionBeforeHero.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionBeforeHero");
        _textEvolutionStart.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionStart"); // Evolution Button
        _textEvolutionCost.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionCost");
        _textEvolutionAfterHero.text = InGameMessageTable.GetPropertyFromLanguage("_textEvolutionAfterHero");
        LabelEvolution2_Explain.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips9"); //Result Header
        heroEvolutionInfoUI.title.text = InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionInfoUI_Title");
        
        if (heroCompondButton!=null)
        {
            heroCompondButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Awake-mode text for the same labels the break mode uses. The rate header gets a fixed "100%"
    /// appended, and the start button copies the main header text.
    /// </summary>
    void AwakeStateLocalization()
    {
        _textEvolutionRate.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips10") + "100%"; // Preview Header
        _textEvolutionPreEvolution.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips1"); // Main Header
        _textEvolutionBeforeHero.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips2");  // Evolution Cards
        LabelSpecificTitle.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips3");  //特殊進階英雄
        _textEvolutionExplain.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips4"); // Condition description
        _textEvolutionWarning.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips7");  // Hero Data
        _textEvolutionAfterHero.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips9");
        _textEvolutionCost.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips8");
        _textEvolutionRate2.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips10");
        _textEvolutionStart.text = _textEvolutionPreEvolution.text; // Evolution Button
        LabelEvolution2_Explain.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips5"); //Result Header
        heroEvolutionInfoUI.title.text = InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips5");

        if (heroCompondButton!=null)
        {
            heroCompondButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing unless _ui, TopInfoUI and HeroListUI all exist. The mode flag is read first
    /// because the localization and stage refreshes branch on it, and slots are cleared before the
    /// main stage is drawn.
    /// </summary>
    public override void Show()
    {
        if (_ui != null && TopInfoUI.Instance != null && HeroListUI.Instance != null)
        {
            b_IsHeroAwake = HeroUIManager.Instance.GetState() == HeroUIConst.StateType.kStateAwake;
            _ui.SetActive(true);
            ClaerSelectCard();

            if (b_IsHeroAwake)
                AwakeStateLocalization();
            else
                EvolutionLocalization();

            // The main refresh runs only if the main stage object was inactive; Hide turns every
            // stage off, so each fresh Show after a Hide redraws it.
            SwitchStage(STAGE_MAIN);
            _isUpdate = true;
        }
    }

    /// <summary>
    /// Closes every stage first, which also resets _stageNum. In awake mode it then clears the
    /// special flag set on grade 6 heroes.
    /// </summary>
    public override void Hide()
    {
        CloseStage();

        if (_ui != null && HeroListUI.Instance != null)
        {
            _ui.SetActive(false);
            HeroListUI.Instance.Hide();
        }

        if (b_IsHeroAwake)
            RestAwakeSpecificHero();
    }

    /// <summary>
    /// Out-of-range values are ignored. Only a stage that was inactive triggers UpdateStage, so
    /// switching to the already active stage redraws nothing. _stageNum is updated before
    /// UpdateStage, so GetStage already reports the new stage during the refresh.
    /// </summary>
    public void SwitchStage(short stage)
    {
        if (STAGE_NONE < stage && stage < _stages.Length)
        {
            for (short i = 0; i < _stages.Length; ++i)
            {
                if (i == stage)
                {
                    if (!_stages[i].activeSelf)
                    {
                        _stages[i].SetActive(true);
                        _stageNum = i;
                        UpdateStage(i);
                    }
                }
                else
                {
                    if (_stages[i].activeSelf)
                    {
                        _stages[i].SetActive(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Turns off any active stage objects and reports STAGE_NONE through GetStage afterwards.
    /// </summary>
    public void CloseStage()
    {
        for (short i = 0; i < _stages.Length; ++i)
        {
            if (_stages[i].activeSelf)
            {
                _stages[i].SetActive(false);
            }
        }
        _stageNum = STAGE_NONE;
    }

    /// <summary>
    /// Dispatches by stage and by mode flag; values without a branch, including STAGE_EVOLUTION,
    /// refresh nothing.
    /// </summary>
    public void UpdateStage(int stage)
    {
        if (stage != STAGE_NONE)
        {
            if (stage == STAGE_MAIN)
            {
                if (b_IsHeroAwake)
                    AwakeStateUpdateMainStage();
                else
                    EvolutionUpdateMainStage();
            }
            else if (stage == STAGE_PREVIEW)
            {
                if (b_IsHeroAwake)
                    AwakeStateUpdatePreviewStage();
                else
                    EvolutionUpdatePreviewStage();
            }
            else if (stage == STAGE_RESULT)
            {
                if (b_IsHeroAwake)
                    AwakeStateUpdateResultStage();
                else
                    EvolutionUpdateResultStage();
            }
        }
    }

    /// <summary>
    /// Destroys both preview models and clears the references so the next preview builds new ones,
    /// then shows the result stage.
    /// </summary>
    public void OnTweenFinishedHandler()
    {
        HeroUIModelManager.Instance.DestroyModel(_heroObjModels[0]);
        HeroUIModelManager.Instance.DestroyModel(_heroObjModels[1]);
        HeroUIModelManager.Instance.TurnOffEffect();
        _heroObjModels[0] = null;
        _heroObjModels[1] = null;

        SwitchStage(STAGE_RESULT);
    }

    /// <summary>
    /// Adds a card prefab under each position. Positions with an index below _evolutionCard.Length
    /// give slot cards; later ones become targetHero. For example, 3 positions and 2 slots give
    /// slot cards at 0 and 1 and targetHero at 2. Failures are logged and that position is skipped.
    /// </summary>
    public void CreateSlot()
    {
        if (_cardPositions != null && _cardPrefab != null && _evolutionCard != null)
        {
            GameObject tempObj;
            HeroCard tempCard;
            for (int i = 0; i < _cardPositions.Length; ++i)
            {
                if (_cardPositions[i] != null)
                {
                    tempObj = NGUITools.AddChild(_cardPositions[i], _cardPrefab);
                    if (tempObj != null)
                    {
                        tempCard = tempObj.GetComponentInChildren<HeroCard>();
                        if (tempCard != null)
                        {
                            // Assigning through the array index stores the card in the struct
                            // element itself, not in a copy.
                            if (i < _evolutionCard.Length)
                                _evolutionCard[i].SlotCard = tempCard;
                            else
                                targetHero = tempCard;
                        }
                        else
                        {
                            Debug.Log("Warning : Not Found Component of HeroCard");
                        }
                    }
                    else
                    {
                        Debug.Log("Warning : Failed add prefab");
                    }
                }
                else
                {
                    Debug.Log("Warning : There is no position");
                }
            }
        }
    }

    List<HeroCard> listEvolution = new List<HeroCard>();
    /// <summary>
    /// Break-mode material uids. The list is cleared on each break main refresh, capped at
    /// BreakNeedHeroNum by NewOnClickCard, and sent as a snapshot in Send_HeroBreak.
    /// </summary>
    public List<int> listHeroMaterialUID = new List<int>();
    /// <summary>
    /// Info of the last clicked card. The main refreshes default it to the first hero in the list,
    /// and ShowTargetHero and ShowTargetHeroAwake null it after drawing.
    /// </summary>
    public HeroInfo tempIfo = null;
    /// <summary>
    /// Needs _activeHero to be set. In awake mode it only redraws the main stage, where tempIfo
    /// becomes the material hero. In break mode it toggles the card: with BreakNeedHeroNum 2 and
    /// two selected, a third pick returns at once, while clicking a selected card removes it and
    /// the counter shows 1/2.
    /// </summary>
    public void NewOnClickCard(HeroCard card)
    {
        tempIfo = card.Info;
        if (_HeroBreakData == null)
            _HeroBreakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(_activeHero.breakLevel);

        if (b_IsHeroAwake == true)
        {
            AwakeStateUpdateMainStage();
        }
        else
        {
            if (card.IsSelected)
            {
                card.UnSelectedCard();
                listHeroMaterialUID.Remove(card.Info.uid);
            }
            else
            {
                // Stops selection at the required count and returns before the counter label is
                // updated.
                if (listHeroMaterialUID.Count >= _HeroBreakData.BreakNeedHeroNum)
                    return;
                card.SelectedCard();
                listHeroMaterialUID.Add(card.Info.uid);
            }
            // Shows selected/needed, for example "1/2".
            _textSameHeroNum.text = string.Format("{0}/{1}", listHeroMaterialUID.Count, _HeroBreakData.BreakNeedHeroNum);
        }
    }

    /// <summary>
    /// Slot-based selection. A click either fills or empties a material slot, toggles the special
    /// placeholder, or shows a hint for an empty slot; CheckSlotComplete then re-evaluates the
    /// button.
    /// </summary>
    public void OnClickCard(HeroCard card)
    {
        if (card != null && card.Info != null)
        {
            // The active hero can never be its own material.
            if (card.Info.uid == _activeHero.uid)
            {
                NativeDebug.LogError("click the same hero");
                return;
            }

            // In awake mode, when the placeholder already holds this hero and both slot 1 and the
            // card are selected, the click is ignored.
            if (b_IsHeroAwake && _specificHeroCard != null && _specificHeroCard.Info != null)
            {
                if (_specificHeroCard.Info.uid == card.Info.uid
                    && _evolutionCard[1].SlotCard.IsSelected
                    && card.IsSelected)
                    return;
            }

            int index = -1;
            // FindIndex gives -1 when no slot holds this card.
            index = Array.FindIndex(_evolutionCard, slot => slot.SlotCard == card);
            // slot 0 is main hero, so possible say -1 to double check, that this hero is main or not
            if (index <= 0)
            {
                // A special active hero sends every non-slot click to slot 1; otherwise the click
                // is treated as a list click.
                if (_activeHero.isSpecificHero)
                {
                    index = 1;
                }
                else
                {
                    index = -1;
                }
            }

            // A click on the hero already shown in the placeholder is handled by the list branch,
            // not by a slot.
            if (b_IsHeroAwake && _specificHeroCard.Info != null)
            {
                if (_specificHeroCard.Info.uid == card.Info.uid)
                {
                    index = -1;
                }
            }

            // Branch for a card that maps to a slot.
            if (0 <= index)
            {
                // Hero card selected
                if (_evolutionCard[index].Type == 2)
                {
                    //Is Same Material Card?
                    UnSelectSameHeroMaterial();
                }

                // An empty slot clicked with an ordinary hero changes no state; for slot indices 1
                // to 4 it only pushes a hint about where to get that material.
                if (_evolutionCard[index].MaterialCardUid == 0
                && _evolutionCard[index].SlotCard.Info != null
                && !_evolutionCard[index].SlotCard.Info.isSpecificHero)
                {
                    // Change to selected
                    if (0 < index && MessageBoxUI.Instance != null)
                    {
                        string msg = string.Empty;
                        if (index == 1)
                            msg = InGameMessageTable.GetPropertyFromLanguage("HeroUIStateEvolution_withoutSameHero");
                        else if (index == 2)
                            msg = InGameMessageTable.GetPropertyFromLanguage("HeroUIStateEvolution_getWhere_cube");
                        else if (index == 4 || index == 3)
                            msg = InGameMessageTable.GetPropertyFromLanguage("HeroUIStateEvolution_getWhere_sameGrade");

                        if (!string.IsNullOrEmpty(msg))
                            MessageBoxUI.Instance.PushMessageBox(msg);
                        else
                            Debug.Log("[Error/HeroEvloution] Not Found InGameMessage");
                    }
                }
                else if (_evolutionCard[index].MaterialCardUid == 0 && card.Info.isSpecificHero && card != _specificHeroCard)
                {
                    if (b_IsHeroAwake && card.IsSelected && card.Info == _specificHeroCard.Info)
                        return;

                    _evolutionCard[index].UpdateCardInfo(card.Info);
                    card.SelectedCard();
                }
                else if (card.Info.isSpecificHero)
                {
                    SpecificCardSelect(card);
                    if (b_IsHeroAwake)
                    {
                        if (_evolutionCard[1].SlotCard.Info != null && _evolutionCard[1].SlotCard.Info.uid == card.Info.uid)
                        {
                            _evolutionCard[1].Setup();
                            _evolutionCard[1].Update();
                            _evolutionCard[1].SlotCard.SetHeroAwake(0);
                            _evolutionCard[1].SlotCard.SetHeroSprite(string.Empty);
                            _evolutionCard[1].SlotCard._enchantSprite.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // Change to deselected
                    _evolutionCard[index].MaterialCardUid = 0;
                }

                // Redraws every slot whose update flag was cleared by the changes above.
                RefreshSelectCard();
            }
            else
            {
                // Checks whether the clicked list card is already a slot's material.
                index = Array.FindIndex(_evolutionCard, material => material.MaterialCardUid == card.Info.uid);
                if (index < 0)
                {
                    // A special hero that is not yet a material goes into the placeholder when it
                    // is unselected, and the placeholder is then stripped of its enchant, level,
                    // master and awake marks.
                    if (card.Info.isSpecificHero)
                    {
                        if (!card.IsSelected)
                        {
                            _specificHeroCard.UpdateCard(card.Info);
                            _specificHeroCard.SelectedCard();
                        }
                        SelectSpecificCard(card);
                        if (_specificHeroCard.Info != null && card.Info.uid == _specificHeroCard.Info.uid)
                        {
                            if (_specificHeroCard.IsSelected && b_IsHeroAwake)
                            {
                                _specificHeroCard._enchantSprite.gameObject.SetActive(false);
                                _specificHeroCard._levelSprite.gameObject.SetActive(false);
                                _specificHeroCard._spriteBackMaster.gameObject.SetActive(false);
                                _specificHeroCard.SetHeroAwake(0);
                                _specificHeroCard.SetHeroSprite(string.Empty);
                            }
                        }
                    }
                }
                else
                {
                    // Hero material card selected
                    if (_evolutionCard[index].Type == 2)
                    {
                        UnSelectSameHeroMaterial();
                    }

                    _evolutionCard[index].MaterialCardUid = 0;
                    RefreshSelectCard();
                }
            }

            // Runs after every branch that does not return early, so the button state matches the
            // new slots.
            CheckSlotComplete();
        }
    }

    /// <summary>
    /// Setting 0 through the setter also marks each slot for redraw; nothing happens while the
    /// array is null.
    /// </summary>
    public void ClaerSelectCard()
    {
        if (_evolutionCard != null)
        {
            for (int i = 0; i < _evolutionCard.Length; ++i)
            {
                _evolutionCard[i].MaterialCardUid = 0;
            }
        }
    }

    /// <summary>
    /// Skips slot 0. A slot not yet drawn shows the hero found by uid when its uid is positive, or
    /// its empty selected look when it is 0. Neither path sets IsUpdate, so those slots are redrawn
    /// on every refresh until Update is called. targetHero then copies slot 1's evolution
    /// background, and the list redraws its own selection.
    /// </summary>
    public void RefreshSelectCard()
    {
        if (_evolutionCard != null && HeroListUI.Instance != null)
        {
            int invenCardUid = 0;
            bool isUpdated = false;
            for (int i = 1; i < _evolutionCard.Length; ++i)
            {
                invenCardUid = _evolutionCard[i].MaterialCardUid;
                isUpdated = _evolutionCard[i].IsUpdate;
                if (!isUpdated)
                {
                    if (0 < invenCardUid)
                    {
                        HeroInfo info = HeroListUI.Instance.GetInfoFromUid(invenCardUid);
                        if (info != null)
                        {
                            _evolutionCard[i].UpdateCardInfo(info);
                        }
                    }
                    else
                    {
                        _evolutionCard[i].Setup();
                    }
                }
            }
            targetHero._spriteBackEvolution.gameObject.SetActive(_evolutionCard[1].SlotCard._spriteBackEvolution.gameObject.activeSelf);
            HeroListUI.Instance.RefreshSelectCard();
        }
    }

    /// <summary>
    /// For each grade 6 list card: the clicked card, when it matches the placeholder's hero, swaps
    /// selection with the placeholder so exactly one of them is selected. Other cards are
    /// unselected. In awake mode, though, a card stays selected while slot 1 holds a hero, is
    /// unselected and has that card's uid.
    /// </summary>
    public void SelectSpecificCard(HeroCard card)
    {
        for (int i = 0; i < _evolutionSpecificCard.Count; ++i)
        {
            if (_evolutionSpecificCard[i].SlotCard == card && card.Info.isSpecificHero
                && card.Info.uid == _specificHeroCard.Info.uid)
            {
                if (!card.IsSelected)
                {
                    card.SelectedCard();
                    _specificHeroCard.UnSelectedCard();
                }
                else
                {
                    card.UnSelectedCard();
                    _specificHeroCard.SelectedCard();
                }
            }
            else
            {
                if (b_IsHeroAwake)
                {
                    if (b_IsHeroAwake && _evolutionCard[1].SlotCard.Info == null)
                    {
                        _evolutionSpecificCard[i].SlotCard.UnSelectedCard();
                    }
                    else if (b_IsHeroAwake && _evolutionCard[1].SlotCard.Info != null && !_evolutionCard[1].SlotCard.IsSelected)
                    {
                        if (_evolutionCard[1].SlotCard.Info.uid != _evolutionSpecificCard[i].SlotCard.Info.uid)
                        {
                            _evolutionSpecificCard[i].SlotCard.UnSelectedCard();
                        }
                    }
                }
                else
                {
                    _evolutionSpecificCard[i].SlotCard.UnSelectedCard();
                }
            }
        }
    }

    /// <summary>
    /// Unselects every active special-list card with the given hero's uid; a non-special card
    /// changes nothing.
    /// </summary>
    public void RevertSpecificCard(HeroCard card)
    {
        for (int i = 0; i < _evolutionSpecificCard.Count; ++i)
        {
            if (card.Info.isSpecificHero)
            {
                if (_evolutionSpecificCard[i].SlotCard.Info.uid == card.Info.uid)
                {
                    if (_evolutionSpecificCard[i].SlotCard.gameObject.activeSelf)
                    {
                        _evolutionSpecificCard[i].SlotCard.UnSelectedCard();
                    }
                }
            }
        }
    }

    /// <summary>
    /// _stageNum is STAGE_NONE while no stage is open; _heroObjModels holds the main hero preview
    /// model at 0 and the addition model at 1.
    /// </summary>
    int _stageNum = STAGE_NONE;
    GameObject[] _heroObjModels = new GameObject[2];

    /// <summary>
    /// Three cases apply. A click on slot 1's own card empties that slot and unselects matching
    /// list cards. An unselected other card takes the placeholder's hero and becomes selected. A
    /// selected other card is unselected, and it either empties slot 1 if it was its material or
    /// hands selection back to the placeholder.
    /// </summary>
    void SpecificCardSelect(HeroCard card)
    {
        if (_evolutionCard[1].SlotCard == card)
        {
            _evolutionCard[1].MaterialCardUid = 0;
            _evolutionCard[1].SlotCard.SelectedCard();

            RevertSpecificCard(card);
        }
        else
        {
            if (_specificHeroCard != card && !card.IsSelected)
            {
                RevertSpecificCard(_specificHeroCard);

                card.SelectedCard();
                _specificHeroCard.UnSelectedCard();
                _specificHeroCard.UpdateCard(card.Info);
            }
            else if (_specificHeroCard != card && card.IsSelected)
            {
                card.UnSelectedCard();

                if (_evolutionCard[1].MaterialCardUid == card.Info.uid)
                {
                    _evolutionCard[1].MaterialCardUid = 0;
                }
                else
                {
                    if (_specificHeroCard.Info == card.Info)
                    {
                        _specificHeroCard.SelectedCard();
                    }
                }
            }
            else
            {
                _specificHeroCard.SelectedCard();
                RevertSpecificCard(card);
            }
        }
    }

    /// <summary>
    /// Returns true only for a positive uid held by any slot, slot 0 included; 0 or a negative uid
    /// always gives false.
    /// </summary>
    public bool IsSelectCard(int invenCardUid)
    {
        if (0 < invenCardUid && _evolutionCard != null)
        {
            int materialUid = 0;
            for (int i = 0; i < _evolutionCard.Length; ++i)
            {
                materialUid = _evolutionCard[i].MaterialCardUid;
                if (0 < materialUid && invenCardUid == materialUid)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Passed by name as a string to PushMessageBox in OnClickEvolution, so renaming it also needs
    /// that string changed.
    /// </summary>
    public void SwitchStagePreview()
    {
        SwitchStage(STAGE_PREVIEW);
    }

    /// <summary>
    /// Used by name as the message-box callback for a gem shortage.
    /// </summary>
    public void BuyGem()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopJewelButton();
        }
    }

    /// <summary>
    /// Hides the item info panel first. With _isUpdate true, awake mode sends at once, while break
    /// mode checks enchant, max break level, account level, gold and then materials in that order,
    /// showing the first failure and returning. With _isUpdate false, it checks gems and then gold,
    /// and either offers a gem-backed preview or opens the preview directly.
    /// </summary>
    public void OnClickEvolution()
    {
        _ObjItemInfoUi.SetActive(false);
        if (_isUpdate)
        {
            if (b_IsHeroAwake)
            {
                Send_HeroAwake(b_IsUseGem);
            }
            else
            {
                if (_HeroBreakData.BreakMaxUpgrade > _activeHero.enchant)
                {
                    //강화를 먼저 하라는 메시지
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroBreak_Error_enchantLimit"), _HeroBreakData.BreakMaxUpgrade));
                    return;
                }
                if (_activeHero.IsMaxBreakLevel())
                {
                    //돌파최대단계라는 메시지
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroBreak_Error_MaxBreakLimit"));
                    return;
                }
                if (UserInfo.Instance.UserInfoData.accountInfo.level < _HeroBreakData.LevelLimit)
                {
                    //레벨제한 메세지
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroBreak_Error_levelLimit"), _HeroBreakData.BreakMaxUpgrade));
                    return;
                }
                if (_HeroBreakData.BreakNeedGoldNum > UserInfo.Instance.UserInfoData.gold)
                {
                    // 골드부족 메세지
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_NeedGold"), this.gameObject, "BuyGoldEvolution");
                    return;
                }
                // Materials fail when either the selected hero count or the held count of item
                // 81991 is below its required number.
                if (listHeroMaterialUID.Count < _HeroBreakData.BreakNeedHeroNum
                    || ItemInven.Instance.GetItemCountByTableID(81991) < _HeroBreakData.BreakNeedBoQiuNum)
                {
                    //재료 부족 메세지
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroBreak_Error_MaterialLimit"));
                    return;
                }
                Send_HeroBreak();
            }
            // Disabled while the request is pending; OnClickOK enables it again.
            TopInfoUI.Instance.enabled = false;
            b_IsUseGem = false;
        }
        else
        {
            if (UserInfo.Instance != null)
            {
                // The gem requirement comes from the break row or the awaken row depending on the
                // mode.
                if (!b_IsHeroAwake && UserInfo.Instance.UserInfoData.gem < _HeroBreakData.BreakNeedJewelNum
                    || b_IsHeroAwake && UserInfo.Instance.UserInfoData.gem < m_AwakenTableData.ConsumeDiamonds)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_RandomLv_NeedGem"), this.gameObject, "BuyGem");
                    return;
                }
            }

            if (b_IsHeroAwake)
            {
                if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gold < m_AwakenTableData.ConsumeGold)
                {
                    // The gold shortfall times the table's Note is divided by 10000 and rounded
                    // up. For example, a shortfall of 3000 with Note 33 gives 9.9, which rounds up
                    // to 10 gems.
                    int jewelNeedBuyItem = Mathf.CeilToInt((m_AwakenTableData.ConsumeGold - UserInfo.Instance.UserInfoData.gold) * Table<GlobalTableData>.GetProperty("GoldDiamond_Proportion").Note / 10000.0f);
                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GoldNotEnough_JewelConsumeTip"), jewelNeedBuyItem), base.gameObject, "SwitchStagePreview");

                    // Shows the total gems for this route, for example 10 for the gold plus 20
                    // base gives 30.
                    SecondConsumeGemLabel.text = (jewelNeedBuyItem + m_AwakenTableData.ConsumeDiamonds).ToString();
                    b_IsUseGem = true;
                    // The "[FF0000]" prefix is an NGUI color tag, which takes effect only with
                    // supportEncoding on.
                    _s2LabelCost.supportEncoding = true;
                    _s2LabelCost.text = string.Format("[FF0000]{0}", UserInfo.Instance.UserInfoData.gold);
                }
                else
                {
                    b_IsUseGem = false;
                    SwitchStage(STAGE_PREVIEW);
                }
            }
            else
            {
                if (UserInfo.Instance != null && UserInfo.Instance.UserInfoData.gold < _HeroBreakData.BreakNeedGoldNum)
                {
                    int jewelNeedBuyItem = Mathf.CeilToInt((_HeroBreakData.BreakNeedGoldNum - UserInfo.Instance.UserInfoData.gold) * Table<GlobalTableData>.GetProperty("GoldDiamond_Proportion").Note / 10000.0f);

                    MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("GoldNotEnough_JewelConsumeTip"), jewelNeedBuyItem), base.gameObject, "SwitchStagePreview");

                    // Same total as the awake branch, using the break row's gem cost as the base.
                    SecondConsumeGemLabel.text = (jewelNeedBuyItem + _HeroBreakData.BreakNeedJewelNum).ToString();
                    b_IsUseGem = true;
                    _s2LabelCost.supportEncoding = true;
                    _s2LabelCost.text = string.Format("[FF0000]{0}", UserInfo.Instance.UserInfoData.gold);
                }
                else
                {
                    b_IsUseGem = false;
                    SwitchStage(STAGE_PREVIEW);
                }
            }
        }
    }

    //골드 구입 팝업 
    public void BuyGoldEvolution()
    {
        if (ShopUI.Instance != null)
        {
            ShopUI.Instance.OnClickTopGoldButton();
        }
    }


    /// <summary>
    /// Confirm button on the preview stage. It sends only while _isUpdate is true, so a second
    /// click before the reply is ignored, and the break path here sends without repeating
    /// OnClickEvolution's checks.
    /// </summary>
    public void OnClickStartEvolution()
    {
        if (_isUpdate)
        {
            if (b_IsHeroAwake)
            {
                Send_HeroAwake(b_IsUseGem);
            }
            else
            {
                Send_HeroBreak();
            }
            TopInfoUI.Instance.enabled = false;

            b_IsUseGem = false;
        }
    }

    /// <summary>
    /// Main is inactive while the preview is open, so switching back to it runs a full main
    /// refresh.
    /// </summary>
    public void OnClickCancle()
    {
        HeroUIModelManager.Instance.Hide();
        SwitchStage(STAGE_MAIN);
    }

    /// <summary>
    /// Leaves the result: it restores the model effects, moves the manager to the info state, shows
    /// the upgrade screen and re-enables TopInfoUI, which was disabled on send.
    /// </summary>
    public void OnClickOK()
    {
        HeroUIModelManager.Instance.SwitchBackEffect(false);
        HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);
        HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateInfo);
        HeroUIStateUP.Instance.Show();
        CommonUI.Instance.Hide();
        TopInfoUI.Instance.enabled = true;
    }

    /// <summary>
    /// Builds an evolution request from heroMaterialUid and item table ID 81991, with the active
    /// hero's uid as the awake target; _isUpdate stays false until a reply.
    /// </summary>
    void Send_HeroEvolution(bool usegem = false)
    {
        _isUpdate = false;

        int[] material_ids = new int[2];
        material_ids[0] = heroMaterialUid;
        material_ids[1] = 81991;

        CPacket packet = new CPacket();
        C2S_Hero_Evolution packetInfo = new C2S_Hero_Evolution();
        packetInfo.material_ids = material_ids;
        packetInfo.uid = heroMaterialUid;
        packetInfo.awakeHeroUid = _activeHero.uid;
        packetInfo.IsUseGem = usegem;

        packet.AddBsonPacket(packetInfo, PacketType.Hero_Evolution);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// ToArray copies the list, so later selection changes do not alter a request already built.
    /// </summary>
    void Send_HeroBreak()
    {
        _isUpdate = false;

        CPacket packet = new CPacket();
        C2S_Hero_Break packetInfo = new C2S_Hero_Break();
        packetInfo.breakHeroID = _activeHero.uid;
        packetInfo.materialHeroIDs = listHeroMaterialUID.ToArray();

        packet.AddBsonPacket(packetInfo, PacketType.Hero_Break);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    /// <summary>
    /// _isUpdate is restored before the result check, so a failure also lets the player retry.
    /// </summary>
    void Recv_S2C_Hero_Break(CPacket packet)
    {
        // Only a non-null packet is read; _isUpdate is restored before the result check.
        if (packet != null)
        {
            S2C_Hero_Break packetInfo = packet.GetBsonPacket<S2C_Hero_Break>();
            _isUpdate = true;

            if (packetInfo.result != (int)Enum_Hero_Break.kSuccess)
            {
                // There is no default case, so result codes not listed here show no message.
                switch (packetInfo.result)
                {
                    case(int)Enum_Hero_Break.kNotExit:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Hero_Nor_Exit"));
                        break;
                    case (int)Enum_Hero_Break.kFailNotSameLevelHero:
                    case (int)Enum_Hero_Break.kFailNotSameGradeHero:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroBreak_Error_MaterialLimit"));
                        break;
                    case (int)Enum_Hero_Break.kFailNotSameBallHero:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeResult.kNotEnoughGold"));
                        break;
                    case (int)Enum_Hero_Break.kLessInvenSpace:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShardWarring03"));
                        break;
                    case (int)Enum_Hero_Break.kLessEnchantLevel:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Hero_EnchantLevel_Limit"));
                        break;

                }
            }
            else
            {
                // The result stage opens before the refresh requests go out, so it is built from
                // locally held hero data; the requests then fetch updated gold, heroes and items
                // from the server.
                SwitchStage(STAGE_RESULT);
                UserInfo.Instance.SendUserInfo();            //골드 감소
                HeroInven.Instance.Send_C2S_Hero_Inven(true);
                ItemInven.Instance.Send_C2S_Item_Inven(true);

                SoundManager.Instance.PlayHeroSound(_activeHero.tableData.DataCode);
            }
        }
    }

    void Recv_S2C_Hero_Evolution(CPacket packet)
    {
        // On success, finds the hero shown in newHeroCard[0] in the inventory. It resets level,
        // exp and enchant, switches the hero's table ID to the reply's, and rebuilds the skill
        // list for the new table.
        if (packet != null)
        {
            _packetResult = packet.GetBsonPacket<S2C_Hero_Evolution>();
            _isUpdate = true;

            if (_packetResult.result != (int)Enum_Hero_Evolution.kSuccess)
            {
                switch (_packetResult.result)
                {
                    case (int)Enum_Hero_Evolution.kNotExit:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Hero_Nor_Exit"));
                        break;
                    case (int)Enum_Hero_Evolution.kNotEnoughHeroCount:
                    case (int)Enum_Hero_Evolution.kNotSameHero:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionMaterialNotenough"));
                        break;
                    case (int)Enum_Hero_Evolution.kNotEnoughGold:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeResult.kNotEnoughGold"));
                        break;
                    case (int)Enum_Hero_Evolution.kNotEnoughInvenCount:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShardWarring03"));
                        break;
                    case (int)Enum_Hero_Evolution.kNotEnoughEnchantLevel:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Hero_EnchantLevel_Limit"));
                        break;
                    default:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_txtHeroEvolutionServerError"));
                        break;
                }
            }
            else
            {
                if (_packetResult != null && 0 < _packetResult.table_id && 0 < _packetResult.uid)
                {
                    int invenUid = _packetResult.uid;
                    if (0 < invenUid && UserInfo.Instance != null)
                    {
                        HeroInfo evolutionHero = null;

                        // Only the i == 0 pass does any work.
                        for (int i = 0; i < 2; i++)
                        {
                            if (i == 0)
                            {
                                evolutionHero = null;
                                HeroInven.Instance.InfoLists.TryGetValue(newHeroCard[0].Info.uid, out evolutionHero);

                                if (evolutionHero != null && evolutionHero.skill_list != null)
                                {
                                    evolutionHero.level = 1;
                                    evolutionHero.exp = 0;
                                    evolutionHero.enchant = 0;


                                    // The copy is taken before the table ID change and the Clear,
                                    // so old skill levels survive. For example, old {101:3, 102:1}
                                    // with new skill IDs [101, 205] becomes {101:3, 205:0}.
                                    Dictionary<int, int> heroSkillInfo = new Dictionary<int, int>(evolutionHero.skill_list);
                                    evolutionHero.hero_table_id = _packetResult.table_id;
                                    if (heroSkillInfo != null  //如果已经有某个技能，则加载
                                        && evolutionHero.tableData != null && 0 < evolutionHero.tableData.SkillCount)
                                    {
                                        // Load local skill list
                                        evolutionHero.skill_list.Clear();

                                        int table_id = 0;
                                        for (int j = 0; j < evolutionHero.tableData.SkillCount; ++j)
                                        {
                                            // Indexes are bounded by both SkillCount and the
                                            // SkillID array length; non-positive IDs are skipped.
                                            if (j < evolutionHero.tableData.SkillID.Length)
                                            {
                                                table_id = evolutionHero.tableData.SkillID[j];

                                                if (0 < table_id)
                                                {
                                                    if (heroSkillInfo.ContainsKey(table_id))
                                                        evolutionHero.skill_list.Add(table_id, heroSkillInfo[table_id]);
                                                    else
                                                        evolutionHero.skill_list.Add(table_id, 0);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        SwitchStage(STAGE_RESULT);
                        UserInfo.Instance.SendUserInfo();
                        HeroInven.Instance.Send_C2S_Hero_Inven(true);
                        ItemInven.Instance.Send_C2S_Item_Inven(true);

                        SoundManager.Instance.PlayHeroSound(evolutionHero.tableData.DataCode);
                    }
                    else
                    {
                        Debug.Log(string.Format("HeroMix packet result not valid [{0}]", _packetResult.uid));
                    }
                }
                else
                {
                    Debug.Log("Recv Null packet");
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_txtHeroEvolutionServerError"));
                }
            }
        }
    }

    /// <summary>
    /// Enables the button only when every used slot among the first MAX_SLOT has a positive uid and
    /// the placeholder is not selected. For example, slot 0 with type 0 is ignored, while slot 1
    /// with type 2 and uid 0 disables it.
    /// </summary>
    public void CheckSlotComplete()
    {
        if (_evolutionCard != null && _s1ButtonEvolution != null)
        {
            bool isAllSlotSelected = true;
            for (int i = 0; i < MAX_SLOT; ++i)
            {
                if (0 < _evolutionCard[i].Type && _evolutionCard[i].MaterialCardUid <= 0)
                {
                    isAllSlotSelected = false;
                }
            }

            if (_specificHeroCard != null && _specificHeroCard.IsSelected)
            {
                isAllSlotSelected = false;
            }

            if (isAllSlotSelected)
            {
                _s1ButtonEvolution.isEnabled = true;
            }
            else
            {
                _s1ButtonEvolution.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Shows the same-hero button only when table_id is positive, the list holds that hero and its
    /// table row exists. The button is then disabled if slot 1 already has a material, otherwise
    /// enabled.
    /// </summary>
    private void SetSameHeroMaterial(int table_id)
    {
        if (0 < table_id && HeroListUI.Instance != null && HeroListUI.Instance.ExistHeroList(table_id))
        {
            _btnSameHeroMaterial.gameObject.SetActive(true);
            HeroTableData heroTable = HeroTable.GetProperty(table_id);
            if (heroTable != null)
            {
                _imgSameHeroMaterial.spriteName = heroTable.IconID;

                if (_evolutionCard != null && 0 < _evolutionCard[1].MaterialCardUid)
                {
                    SelectSameHeroMaterial();
                }
                else
                {
                    UnSelectSameHeroMaterial();
                }
            }
            else
            {
                _btnSameHeroMaterial.gameObject.SetActive(false);
            }
        }
        else
        {
            _btnSameHeroMaterial.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Disables the button only while it is active; a hidden button is left as it is.
    /// </summary>
    void SelectSameHeroMaterial()
    {
        if (_btnSameHeroMaterial.gameObject.activeSelf && _btnSameHeroMaterial.isEnabled)
        {
            _btnSameHeroMaterial.isEnabled = false;
        }
    }

    /// <summary>
    /// Counterpart of SelectSameHeroMaterial: enables the active button again so the same hero can
    /// be picked.
    /// </summary>
    void UnSelectSameHeroMaterial()
    {
        if (_btnSameHeroMaterial.gameObject.activeSelf && !_btnSameHeroMaterial.isEnabled)
        {
            _btnSameHeroMaterial.isEnabled = true;
        }
    }

    /// <summary>
    /// Returns STAGE_NONE after CloseStage, otherwise the last stage SwitchStage activated.
    /// </summary>
    public int GetStage()
    {
        return _stageNum;
    }

    /// <summary>
    /// Assigned on every Show; every refresh, click and send branches on it.
    /// </summary>
    bool b_IsHeroAwake = false;
    /// <summary>
    /// Row for the awake level after the current one; it stays null when the table has none, and
    /// the main refresh then leaves to the town lobby.
    /// </summary>
    HeroAwakenTableData m_AwakenTableData = null;
    /// <summary>
    /// Loads the next awaken row and shows the top bar in the evolution state with the awake title.
    /// It fills the cost labels from the row and draws the before and after cards with the chosen
    /// material hero.
    /// </summary>
    void AwakeStateUpdateMainStage()
    {
        _activeHero = HeroInven.Instance.ActiveHero;

        if (_activeHero != null)
        {
            m_AwakenTableData = HeroAwakenTable.GetPropertyFromAwakeLevel(_activeHero.AwakeLevel + 1);
        }
        if (m_AwakenTableData != null)
        {
            TopInfoUI.Instance.Show();
            if (TopInfoUI.Instance != null)
            {
                // The state changes only when it differs; otherwise the bar is shown again only if
                // it is inactive.
                if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroUIEvolution)
                    TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEvolution);
                else if (!TopInfoUI.Instance.gameObject.activeSelf)
                    TopInfoUI.Instance.Show();

                TopInfoUI.Instance.SetTitleLabel(InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips1"));
            }

            HeroListUI.Instance.Show();
            // With no earlier click, the first hero in the list becomes the awake material, so the
            // material card is filled whenever the list is not empty.
            if (tempIfo == null)
            {
                if (HeroListUI.Instance.HeroList.Length > 0)
                {
                    tempIfo = HeroListUI.Instance.HeroList[0];
                }
            }

            if (m_AwakenTableData.ConsumeGold <= UserInfo.Instance.UserInfoData.gold)
            {
                // N0 groups thousands by the current culture, for example 12000 as "12,000" under
                // en-US; the shortfall branch shows "[f00000]12000" without grouping.
                _s1LabelCost.text = _s2LabelCost.text = m_AwakenTableData.ConsumeGold.ToString("N0");
            }
            else
            {
                _s1LabelCost.text = _s2LabelCost.text = string.Format("[f00000]" + m_AwakenTableData.ConsumeGold, new object[0]);
            }
            ConsumeGemLabel.text = m_AwakenTableData.ConsumeDiamonds.ToString();
            SecondConsumeGemLabel.text = m_AwakenTableData.ConsumeDiamonds.ToString();

            if (m_AwakenTableData.ConsumeDiamonds <= UserInfo.Instance.UserInfoData.gem)
            {
                ConsumeGemLabel.color = Color.white;
                SecondConsumeGemLabel.color = Color.white;
            }
            else
            {
                ConsumeGemLabel.color = Color.red;
                SecondConsumeGemLabel.color = Color.red;
            }
            // An enchant of 0 hides the target card's enchant sprite; otherwise it shows "+N", for
            // example "+5".
            ShowTargetHeroAwake();
            if (_activeHero.enchant == 0)
            {
                newHeroCard[1]._enchantSprite.gameObject.SetActive(false);
            }
            else
                newHeroCard[1]._enchantLabel.text = string.Format("+{0}", _activeHero.enchant);
        }
        else
        {
            // With no next awaken row, it closes this screen, the manager and the models, and
            // loads the town lobby.
            Hide();
            HeroUIManager.Instance.Hide();
            HeroUIModelManager.Instance.Hide();
            TownInfo.Instance.LoadTownLobby();
        }
    }

    /// <summary>
    /// Rebuilds the placeholder card each time and marks every grade 6 hero as special.
    /// RestAwakeSpecificHero clears this flag again on Hide.
    /// </summary>
    public void CreateAwakeSpecificHero()
    {
        // Any previous placeholder object is destroyed first, so only one exists.
        if (_cardSpecificHero != null && _cardPrefab != null && _evolutionCard != null)
        {
            if (_specificHeroCardShow != null)
            {
                Destroy(_specificHeroCardShow);
            }
            _specificHeroCardShow = NGUITools.AddChild(_cardSpecificHero, _cardPrefab);
            _specificHeroCard = _specificHeroCardShow.GetComponentInChildren<HeroCard>();
            // The placeholder info carries only the active hero's table ID and the special flag.
            HeroInfo info = new HeroInfo();
            info.hero_table_id = _activeHero.hero_table_id;
            info.isSpecificHero = true;
            _evolutionSpecificCard = new List<EvolutionCard>();
            foreach (HeroInfo specificHero in HeroInven.Instance.InfoLists.Values)
            {
                if (specificHero.tableData.Grade == 6)
                {
                    specificHero.isSpecificHero = true;
                }
            }
            // Only cards currently in the list with a grade 6 hero are wrapped. Each wrapper has
            // no type or table ID, so its Setup() is a no-op.
            foreach (HeroCard card in HeroListUI.Instance.SlotList)
            {
                if (card != null && card.Info != null)
                {
                    if (card.Info.tableData.Grade == 6)
                    {
                        EvolutionCard specificCard;
                        specificCard = new EvolutionCard();
                        specificCard.SlotCard = card;
                        _evolutionSpecificCard.Add(specificCard);
                    }
                }
            }
            if (_specificHeroCard != null)
            {
                _specificHeroCard.UpdateCard(info);
                _specificHeroCard.SelectedCard();
                // Strips enchant, level, master and awake marks so the placeholder shows only the
                // hero frame.
                _specificHeroCard._enchantSprite.gameObject.SetActive(false);
                _specificHeroCard._levelSprite.gameObject.SetActive(false);
                _specificHeroCard._spriteBackMaster.gameObject.SetActive(false);
                _specificHeroCard.SetHeroAwake(0);
                _specificHeroCard.SetHeroSprite(string.Empty);
            }
        }
    }

    /// <summary>
    /// Turns on the background effect, hides the list and shows the addition model view. It places
    /// the active hero's model at a fixed offset, scale and rotation, then fills current and
    /// next-awake-level stats.
    /// </summary>
    void AwakeStateUpdatePreviewStage()
    {

        if (HeroListUI.Instance != null && TopInfoUI.Instance != null && HeroUIModelManager.Instance != null)
        {
            HeroUIModelManager.Instance.SwitchBackEffect(true);

            HeroListUI.Instance.Hide();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEvolution1);

            HeroUIModelManager.Instance.Show(HeroUIConst.ModelType.HeroAddition);

            if (_heroObjModels != null)
            {
                _heroObjModels[0] = HeroUIModelManager.Instance.GetHeros(HeroUIConst.ModelType.Hero, _activeHero.tableData.DataCode);
                if (_heroObjModels[0] != null)
                {
                    _heroObjModels[0].transform.parent.localPosition = new Vector3(-370.0f, -170.0f, 0.0f);
                    _heroObjModels[0].transform.parent.localScale = new Vector3(200.0f, 200.0f, 200.0f);
                    // The Quaternion constructor takes raw x, y, z, w components, not Euler
                    // angles.
                    _heroObjModels[0].transform.parent.localRotation = new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);
                    HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);
                }
                else
                {
                    Debug.Log(string.Format("Loading Hero model Error : {0}", _heroObjModels[0].name));
                }

                // Both stat sets use the same level and enchant and differ only in awake level;
                // the labels show each value cast to int, which drops fractions.
                HeroUIConst.HeroStatus currentStutas = HeroUIDataManager.Instance.HeroStatusGetWithEquip(_activeHero, _activeHero.level, _activeHero.enchant, null);
                HeroUIConst.HeroStatus afterStutas = HeroUIDataManager.Instance.HeroStatusGetWithAwakeLevel(_activeHero, _activeHero.AwakeLevel + 1, _activeHero.level, _activeHero.enchant, null);
                heroEvolutionInfoUI.evolutionLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_tips6"), _activeHero.AwakeLevel, _activeHero.AwakeLevel + 1);
                heroEvolutionInfoUI.atk.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionInfoUI_ATK"), (int)currentStutas.attack, (int)afterStutas.attack);
                heroEvolutionInfoUI.def.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionInfoUI_DEF"), (int)currentStutas.defense, (int)afterStutas.defense);
                heroEvolutionInfoUI.str.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionInfoUI_STR"), (int)currentStutas.hp, (int)afterStutas.hp);
            }
        }
    }

    /// <summary>
    /// Builds the reward panel with the material card's hero as the only material. The same model
    /// code is passed for before and after, break level is given as -1 and awake level as the
    /// current one plus 1.
    /// </summary>
    void AwakeStateUpdateResultStage()
    {
        if (CommonUI.Instance != null && HeroInven.Instance != null && HeroUIModelManager.Instance != null)
        {
            HeroListUI.Instance.Hide();
            HeroTableData defaultHero = _activeHero.tableData;
            HeroUIModelManager.Instance.Hide();

            HeroInfo[] materials = new HeroInfo[1];
            materials[0] = newHeroCard[2].Info;
            FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.ActiveHero);
            //for reward panel
            CommonUI.Instance.DisplayEvolutionCharacterModel(defaultHero.DataCode, defaultHero.DataCode, defaultHero.Title, defaultHero.name, defaultHero.Grade, this, "OnClickOK", materials, -1, HeroInven.Instance.ActiveHero.AwakeLevel + 1);
        }
    }

    /// <summary>
    /// Clears material picks and loads the break row for the current breakLevel. It fills cost
    /// labels and draws the target cards, or leaves to the town lobby when no row exists.
    /// </summary>
    void EvolutionUpdateMainStage()
    {
        _activeHero = HeroInven.Instance.ActiveHero;
        listHeroMaterialUID.Clear();
        if (_activeHero != null)
        {
            _HeroBreakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(_activeHero.breakLevel);
        }


        if (_HeroBreakData != null)
        {
            TopInfoUI.Instance.Show();
            if (TopInfoUI.Instance != null)
            {
                if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kHeroUIEvolution)
                    TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEvolution);
                else if (!TopInfoUI.Instance.gameObject.activeSelf)
                    TopInfoUI.Instance.Show();

                TopInfoUI.Instance.SetTitleLabel(InGameMessageTable.GetPropertyFromLanguage("Hero_Text_Breach"));
            }

            HeroListUI.Instance.Show();
            if (tempIfo == null)
            {
                if (HeroListUI.Instance.HeroList.Length > 0)
                {
                    tempIfo = HeroListUI.Instance.HeroList[0];
                }
            }

            // Same cost-label rule as the awake main stage, using the break row's gold.
            if (_HeroBreakData.BreakNeedGoldNum <= UserInfo.Instance.UserInfoData.gold)
            {
                _s1LabelCost.text = _s2LabelCost.text = _HeroBreakData.BreakNeedGoldNum.ToString("N0");
            }
            else
            {
                _s1LabelCost.text = _s2LabelCost.text = string.Format("[f00000]" + _HeroBreakData.BreakNeedGoldNum, new object[0]);
            }
            ConsumeGemLabel.text = _HeroBreakData.BreakNeedJewelNum.ToString();
            SecondConsumeGemLabel.text = _HeroBreakData.BreakNeedJewelNum.ToString();

            if (_HeroBreakData.BreakNeedJewelNum <= UserInfo.Instance.UserInfoData.gem)
            {
                ConsumeGemLabel.color = Color.white;
                SecondConsumeGemLabel.color = Color.white;
            }
            else
            {
                ConsumeGemLabel.color = Color.red;
                SecondConsumeGemLabel.color = Color.red;
            }

            ShowTargetHero();
        }
        else
        {
            Hide();
            HeroUIManager.Instance.Hide();
            HeroUIModelManager.Instance.Hide();
            TownInfo.Instance.LoadTownLobby();
        }
    }
    public UILabel LabelEvolution2_Explain;
    public UILabel LabelSpecificTitle;

    /// <summary>
    /// Shows or hides the material card's children named "Variable" and "Function".
    /// </summary>
    void ResertHeroMaterial(bool materialState)
    {
        newHeroCard[2].transform.FindChild("Variable").gameObject.SetActive(materialState);
        newHeroCard[2].transform.FindChild("Function").gameObject.SetActive(materialState);
    }


    /// <summary>
    /// newMaterial[0] must have children named "hero", "count" and "des", which both label methods
    /// look up by name.
    /// </summary>
    public GameObject[] newMaterial;
    /// <summary>
    /// Item table ID sent as the second awake material; SetNewLable sets it to 81991 and
    /// SetNewLableAwake to the awaken row's SpecialMaterialID.
    /// </summary>
    public int MaterialId;
    /// <summary>
    /// Fills the before and after cards. When a break level has no next row, afterBreak is null and
    /// the name is shown without a break name.
    /// </summary>
    public void ShowTargetHero()
    {
        // Card 0 always shows the active hero itself.
        newHeroCard[0].UpdateCard(_activeHero);

        if (_HeroBreakData == null)
            _HeroBreakData = HeroBreakTable.GetHeroBreakDataByBreakLevel(_activeHero.breakLevel);
        // Starts at 0 to match the material list cleared by the break main refresh.
        _textSameHeroNum.text = string.Format("{0}/{1}", 0, _HeroBreakData.BreakNeedHeroNum);

        // Shows the current enchant against the enchant cap before and after the break.
        _breakHeroBeforMaxLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroBreakLevelMaxTip"), _activeHero.enchant, _HeroBreakData.BreakMaxUpgrade);

        HeroBreakData afterBreak = HeroBreakTable.GetHeroBreakDataByBreakLevel(_activeHero.breakLevel + 1);
        if (afterBreak != null)
            _breakHeroAfterMaxLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroBreakLevelMaxTip"), _activeHero.enchant, afterBreak.BreakMaxUpgrade);

        //显示原始英雄
        HeroTableData defaultHero = _activeHero.tableData;
        // Card 2 shows the base hero at LV 1 with evolution level 0; card 1 shows the current hero
        // with its enchant, level and awake level.
        newHeroCard[2]._charImage.spriteName = defaultHero.IconID;
        newHeroCard[2]._enchantSprite.gameObject.SetActive(true);
        newHeroCard[2].SetEvolutionlevel(0);
        newHeroCard[2]._spriteBackMaster.gameObject.SetActive(false);
        newHeroCard[2]._levelSprite.gameObject.SetActive(true);
        newHeroCard[2]._spriteAttribute.spriteName = newHeroCard[0]._spriteAttribute.spriteName;
        newHeroCard[2]._spriteAttribute.gameObject.SetActive(true);
        newHeroCard[2]._nameLabel.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(defaultHero.Colour), defaultHero.name);
        newHeroCard[2]._spriteBackEvolution2.gameObject.SetActive(false);
        newHeroCard[2]._levelLabel.text = "LV 1";
        newHeroCard[2].SetHeroAwake(0);
        //显示目标英雄
        HeroTableData targetHero = _activeHero.tableData;
        newHeroCard[1]._charImage.spriteName = targetHero.IconID;
        newHeroCard[1]._enchantSprite.gameObject.SetActive(true);
        newHeroCard[1].SetEvolutionlevel(_activeHero.enchant);
        newHeroCard[1]._spriteBackMaster.gameObject.SetActive(false);
        newHeroCard[1]._levelSprite.gameObject.SetActive(true);
        newHeroCard[1]._spriteAttribute.spriteName = newHeroCard[0]._spriteAttribute.spriteName;
        newHeroCard[1]._spriteAttribute.gameObject.SetActive(true);
        newHeroCard[1].SetGradeStar(targetHero.Grade);
        if (afterBreak != null)
            newHeroCard[1]._nameLabel.text = string.Format("{0}{1}.{2}[-]", HeroGradeColor.GetHeroGradeColor(targetHero.Colour), afterBreak.BreakName, targetHero.name);
        else
            newHeroCard[1]._nameLabel.text = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(targetHero.Colour), targetHero.name);
        newHeroCard[1]._spriteBackEvolution2.gameObject.SetActive(false);
        newHeroCard[1]._levelLabel.text = "LV " + _activeHero.level.ToString();

        newHeroCard[1]._spriteBackEvolution.gameObject.SetActive(false);
        newHeroCard[1].SetHeroAwake(_activeHero.AwakeLevel);
        SetNewLable();
        tempIfo = null;
    }
    /// <summary>
    /// Uid of the awake material hero, set from tempIfo in ShowTargetHeroAwake and sent by
    /// Send_HeroAwake; it keeps its old value when tempIfo is null.
    /// </summary>
    public int heroMaterialUid;
    /// <summary>
    /// Draws the awake before and after cards. With a picked hero, card 2 shows it with its
    /// material children on; otherwise card 2 shows the active hero's table row at LV 1 with the
    /// evolution background. Card 1 shows the next awake level, and tempIfo is then cleared so the
    /// next click chooses anew.
    /// </summary>
    public void ShowTargetHeroAwake()
    {
        newHeroCard[0].UpdateCard(_activeHero);
        //显示原始英雄
        if (tempIfo != null)
        {
            heroMaterialUid = tempIfo.uid;
            newHeroCard[2].UpdateCard(tempIfo);
            ResertHeroMaterial(true);
            newHeroCard[2]._spriteBackEvolution.gameObject.SetActive(false);
        }
        else
        {
            HeroTableData defaultHero1 = HeroTable.GetProperty(_activeHero.hero_table_id);
            newHeroCard[2]._charImage.spriteName = defaultHero1.IconID;
            newHeroCard[2]._enchantSprite.gameObject.SetActive(true);
            newHeroCard[2].SetEvolutionlevel(0);
            newHeroCard[2]._spriteBackMaster.gameObject.SetActive(false);
            newHeroCard[2]._levelSprite.gameObject.SetActive(true);
            newHeroCard[2]._spriteAttribute.gameObject.SetActive(false);
            newHeroCard[2].SetGradeStar(defaultHero1.Grade);
            newHeroCard[2]._nameLabel.text = defaultHero1.Name;
            newHeroCard[2]._spriteBackEvolution2.gameObject.SetActive(false);
            newHeroCard[2]._levelLabel.text = "LV 1";

            newHeroCard[2]._spriteBackEvolution.gameObject.SetActive(true);
            newHeroCard[2].SetHeroAwake(0);
        }


        //显示目标英雄
        HeroTableData targetHero = HeroTable.GetProperty(_activeHero.hero_table_id);
        newHeroCard[1]._charImage.spriteName = targetHero.IconID;
        newHeroCard[1]._enchantSprite.gameObject.SetActive(true);
        newHeroCard[1].SetEvolutionlevel(_activeHero.enchant);
        newHeroCard[1]._spriteBackMaster.gameObject.SetActive(false);
        newHeroCard[1]._levelSprite.gameObject.SetActive(true);
        newHeroCard[1]._spriteAttribute.gameObject.SetActive(false);
        newHeroCard[1].SetGradeStar(targetHero.Grade);
        newHeroCard[1]._nameLabel.text = targetHero.Name;
        newHeroCard[1]._spriteBackEvolution2.gameObject.SetActive(false);
        newHeroCard[1]._levelLabel.text = "LV " + _activeHero.level.ToString();

        newHeroCard[1]._spriteBackEvolution.gameObject.SetActive(false);
        newHeroCard[1].SetHeroAwake(_activeHero.AwakeLevel + 1);
        SetNewLableAwake();
        tempIfo = null;
    }

    /// <summary>
    /// Held count of the current material item, rewritten by each SetNewLable call.
    /// </summary>
    public int specCount;
    public void SetNewLable()
    {
        // The item row for ID 81991 supplies the name and, through OptionPoint[0], a hero table ID
        // whose icon is shown. The count label reads have/need and is white when enough is held,
        // red otherwise. A missing row returns early and leaves the earlier labels as they were.
        specCount = 0;
        HeroTableData heroData = null;
        ItemTableData itemData = null;
        string txtDes = InGameMessageTable.GetPropertyFromLanguage("HeroStarUp_Hero");
        // GameObject.Find only finds active objects, so the description is set only while that
        // path is active.
        GameObject panelDesObj = GameObject.Find("winEvolution/panelDes");
        if (panelDesObj != null)
        {
            UILabel desLabel = GameObject.Find("winEvolution/panelDes").GetComponent<UILabel>();
            if (desLabel != null)
            {
                desLabel.text = txtDes;
            }
        }

        itemData = ItemTable.GetProperty(81991);
        if (itemData == null)
        {
            NativeDebug.LogError("_evolutionData.SpecialMaterialID is  null");
            return;
        }

        string matwareName = itemData.Name;
        int materWareHeroId = itemData.OptionPoint[0];
        MaterialId = 81991;

        heroData = HeroTable.GetProperty(materWareHeroId);
        if (heroData == null)
        {
            NativeDebug.LogError("_evolutionData.SpecialMaterialID is  null");
            return;
        }

        string imageName = heroData.IconID;
        newMaterial[0].transform.FindChild("hero").GetComponent<UISprite>().spriteName = imageName;
        specCount = ItemInven.Instance.GetItemCountByTableID(MaterialId);
        string count = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroStarUp_NeedFragment"), specCount, _HeroBreakData.BreakNeedBoQiuNum);
        UILabel CountLa = newMaterial[0].transform.FindChild("count").GetComponent<UILabel>();
        if (CountLa != null)
        {
            CountLa.text = count;
        }
        if (specCount >= _HeroBreakData.BreakNeedBoQiuNum)
        {

            if (CountLa != null)
            {
                CountLa.color = Color.white;
            }
        }
        else
        {
            if (CountLa != null)
            {
                CountLa.color = Color.red;
            }
        }
        newMaterial[0].transform.FindChild("des").GetComponent<UILabel>().text = matwareName;
    }


    /// <summary>
    /// The awake fragment icon and count come from the table's SpecialMaterialID. The button is
    /// turned on only when that count meets SpecialMaterialCount and a material hero was picked.
    /// </summary>
    public void SetNewLableAwake()
    {
        // Unlike SetNewLable, the description path here is used without a null check, so it must
        // be active when awake mode draws.
        specCount = 0;
        HeroTableData heroData = null;
        ItemTableData itemData = null;
        string txtDes = InGameMessageTable.GetPropertyFromLanguage("HeroStarUp_BallFragment");
        newMaterial[0].transform.FindChild("des").GetComponent<UILabel>().text = txtDes;

        string txt1Des = InGameMessageTable.GetPropertyFromLanguage("HeroStarUp_Hero");
        GameObject.Find("winEvolution/panelDes").GetComponent<UILabel>().text = txt1Des;


        itemData = ItemTable.GetProperty(m_AwakenTableData.SpecialMaterialID);
        if (itemData == null)
        {
            NativeDebug.LogError("_evolutionData.SpecialMaterialID is  null");
            return;
        }

        int materWareHeroId = itemData.OptionPoint[0];
        MaterialId = m_AwakenTableData.SpecialMaterialID;

        heroData = HeroTable.GetProperty(materWareHeroId);
        if (heroData == null)
        {
            NativeDebug.LogError("_evolutionData.SpecialMaterialID is  null");
            return;
        }

        string imageName = heroData.IconID;
        newMaterial[0].transform.FindChild("hero").GetComponent<UISprite>().spriteName = imageName;
        specCount = ItemInven.Instance.GetItemCountByTableID(MaterialId);
        string count = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroStarUp_NeedFragment"), specCount, m_AwakenTableData.SpecialMaterialCount);
        newMaterial[0].transform.FindChild("count").GetComponent<UILabel>().text = count;
        // This toggles the component's enabled flag, not isEnabled as CheckSlotComplete does, so
        // both have to allow input for the button to act.
        if (specCount >= m_AwakenTableData.SpecialMaterialCount && tempIfo != null)
        {
            _s1ButtonEvolution.enabled = true;
            _s1ButtonEvolution.GetComponent<UISprite>().color = Color.white;
        }
        else
        {
            _s1ButtonEvolution.enabled = false;
            _s1ButtonEvolution.GetComponent<UISprite>().color = Color.gray;
        }
    }
    /// <summary>
    /// Builds the break preview. The main model is placed at the fixed pose and the addition model
    /// is loaded but hidden. Stats for the current hero are compared with its evolved table row,
    /// and with no table data the screen cancels back to main.
    /// </summary>
    void EvolutionUpdatePreviewStage()
    {
        if (HeroListUI.Instance != null && TopInfoUI.Instance != null && HeroUIModelManager.Instance != null)
        {
            HeroUIModelManager.Instance.SwitchBackEffect(true);

            HeroListUI.Instance.Hide();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEvolution1);

            HeroUIModelManager.Instance.Show(HeroUIConst.ModelType.HeroAddition);

            if (_heroObjModels != null)
            {
                HeroTableData defaultHero = _activeHero.tableData;
                if (defaultHero != null)
                {
                    _heroObjModels[0] = HeroUIModelManager.Instance.GetHeros(HeroUIConst.ModelType.Hero, _activeHero.tableData.DataCode);
                    _heroObjModels[1] = HeroUIModelManager.Instance.GetHeros(HeroUIConst.ModelType.HeroAddition, defaultHero.DataCode);
                    _heroObjModels[1].SetActive(false);
                    if (_heroObjModels[0] != null)
                    {
                        _heroObjModels[0].transform.parent.localPosition = new Vector3(-370.0f, -170.0f, 0.0f);
                        _heroObjModels[0].transform.parent.localScale = new Vector3(200.0f, 200.0f, 200.0f);
                        _heroObjModels[0].transform.parent.localRotation = new Quaternion(0.0f, 180.0f, 0.0f, 0.0f);
                        HeroUIModelManager.Instance.SwitchCharAreaEffect(HeroUIConst.ModelType.Hero, true);
                    }
                    else
                    {
                        Debug.Log(string.Format("Loading Hero model Error : {0}", _heroObjModels[0].name));
                    }
                    //[F]에볼루션 대상의 정보 : 
                    HeroTableData original = HeroTable.GetProperty(_activeHero.hero_table_id);
                    HeroUIConst.HeroStatus currnetStatus = HeroUIDataManager.Instance.HeroStatusGetWithEquip(_activeHero, _activeHero.level, _activeHero.enchant, null);
                    // The evolved row comes from the hero's EvolutionData; the grade label shows
                    // the original grade and then the evolved one.
                    HeroTableData evoltHero = HeroTable.GetProperty(_activeHero.EvolutionData.GetHeroID);
                    HeroUIConst.HeroStatus afterStatus = HeroUIDataManager.Instance.HeroStatusGetWithEquip(_activeHero, _activeHero.level, _activeHero.enchant, evoltHero);

                    heroEvolutionInfoUI.evolutionLevel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionInfoUI_StarLevel"), original.Grade, evoltHero.Grade);
                    heroEvolutionInfoUI.atk.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionInfoUI_ATK"), (int)currnetStatus.attack, (int)afterStatus.attack);
                    heroEvolutionInfoUI.def.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionInfoUI_DEF"), (int)currnetStatus.defense, (int)afterStatus.defense);
                    heroEvolutionInfoUI.str.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroEvolutionInfoUI_STR"), (int)currnetStatus.hp, (int)afterStatus.hp);
                }
                else
                {
                    OnClickCancle();
                }
            }
        }
    }

    /// <summary>
    /// Builds the break reward panel with card 0's hero as the material and break level one above
    /// the held value. If the break row's ID resolves to a hero table row, that row's model code is
    /// the second model; otherwise the hero's own model is used.
    /// </summary>
    void EvolutionUpdateResultStage()
    {
        if (CommonUI.Instance != null && HeroInven.Instance != null && HeroUIModelManager.Instance != null)
        {
            HeroListUI.Instance.Hide();
            HeroTableData defaultHero = _activeHero.tableData;
            HeroUIModelManager.Instance.Hide();

            HeroInfo[] materials = new HeroInfo[1];
            materials[0] = newHeroCard[0].Info;
            int breakLevel = HeroInven.Instance.ActiveHero.breakLevel + 1;
            FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.ActiveHero);
            //for reward panel
            if (_HeroBreakData != null && 0 < _HeroBreakData.ID)
            {
                HeroTableData preEvoldHero = HeroTable.GetProperty(_HeroBreakData.ID);
                if (preEvoldHero != null)
                {
                    CommonUI.Instance.DisplayEvolutionCharacterModel(defaultHero.DataCode, preEvoldHero.DataCode, defaultHero.Title, defaultHero.name, defaultHero.Grade, this, "OnClickOK", materials, breakLevel, 0);
                }
                else
                {
                    CommonUI.Instance.DisplayEvolutionCharacterModel(defaultHero.DataCode, defaultHero.DataCode, defaultHero.Title, defaultHero.name, defaultHero.Grade, this, "OnClickOK", materials, breakLevel, 0);
                }
            }
            else
            {
                CommonUI.Instance.DisplayEvolutionCharacterModel(defaultHero.DataCode, defaultHero.DataCode, defaultHero.Title, defaultHero.name, defaultHero.Grade, this, "OnClickOK", materials, breakLevel, 0);
            }
        }
    }

    /// <summary>
    /// Sends the active hero as target with the material hero uid and MaterialId as materials;
    /// _isUpdate stays false until Recv_S2C_HeroAwake runs.
    /// </summary>
    void Send_HeroAwake(bool usegem = false)
    {
        _isUpdate = false;

        CPacket packet = new CPacket();
        C2S_Hero_Awake packetInfo = new C2S_Hero_Awake();
        packetInfo.awakeHeroUid = _activeHero.uid;
        packetInfo.uid = heroMaterialUid;
        packetInfo.material_ids = new int[] { heroMaterialUid, MaterialId };
        packetInfo.IsUseGem = usegem;

        packet.AddBsonPacket(packetInfo, PacketType.Hero_Awake);
        ClientSocket.Instance.SendPacketWaitRequest(packet);
    }

    void Recv_S2C_HeroAwake(CPacket packet)
    {
        // _isUpdate is restored before the result check. The max-awake case shows nothing, and any
        // unlisted code shows its number as the message.
        if (packet != null)
        {
            S2C_Hero_Awake packetInfo = packet.GetBsonPacket<S2C_Hero_Awake>();
            _isUpdate = true;

            if (packetInfo.result != (int)Enum_Hero_Awake.kSuccess)
            {
                switch (packetInfo.result)
                {
                    case (int)Enum_Hero_Awake.kFailNotAwakenMaterialID:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_Error1"));
                        break;
                    case (int)Enum_Hero_Awake.kFailNotAwakenTargetHero:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroAwaken_Error3"));
                        break;
                    case (int)Enum_Hero_Awake.kFailNotEnoughItemForAwaken:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NotEnoughMateriels"));
                        break;
                    case (int)Enum_Hero_Awake.kFailNotEnoughGold:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeResult.kNotEnoughGold"));
                        break;
                    case (int)Enum_Hero_Awake.kFailIsMaxAwakeLevel:

                        break;
                    case (int)Enum_Hero_Awake.kFailNotEnoughJewel:
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("JewelNotEnough"));
                        break;
                    default:
                        MessageBoxUI.Instance.PushMessageBox(packetInfo.result.ToString());
                        break;
                }
            }
            else
            {
                // Success continues only when the active hero has a positive table ID and uid; it
                // then opens the result stage and refreshes user, hero and item data.
                if (packetInfo != null && 0 < _activeHero.hero_table_id && 0 < _activeHero.uid)
                {
                    int invenUid = _activeHero.uid;
                    if (0 < invenUid && UserInfo.Instance != null)
                    {
                        SwitchStage(STAGE_RESULT);
                        UserInfo.Instance.SendUserInfo();


                        HeroInven.Instance.Send_C2S_Hero_Inven(true);
                        ItemInven.Instance.Send_C2S_Item_Inven(true);

                        SoundManager.Instance.PlayHeroSound(_activeHero.tableData.DataCode);
                    }
                    else
                    {
                        Debug.Log(string.Format("HeroMix packet result not valid [{0}]", _packetResult.uid));
                    }
                }
                else
                {
                    Debug.Log("Recv Null packet");
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_txtHeroEvolutionServerError"));
                }
            }
        }
    }

    /// <summary>
    /// Returns at once if the special list was never built. Otherwise it clears the special flag on
    /// each wrapped card's info and on every grade 6 hero in the inventory.
    /// </summary>
    public void RestAwakeSpecificHero()
    {
        if (_evolutionSpecificCard == null)
            return;

        foreach(EvolutionCard card in _evolutionSpecificCard)
        {
            if (card.SlotCard != null && card.SlotCard.Info != null)
                card.SlotCard.Info.isSpecificHero = false;
        }

        foreach (HeroInfo specificHero in HeroInven.Instance.InfoLists.Values)
        {
            if (specificHero.tableData.Grade == 6)
                specificHero.isSpecificHero = false;
        }
    }

    /// <summary>
    /// Needs both the compound target hero and the picture book. If its BookGroup has a collection
    /// row, this screen closes and the picture book opens on that hero's fragments; in any other
    /// case only the "EvolutionNotNeed" message shows.
    /// </summary>
    public void OnClickHeroCompond()
    {
        if (heroEvolutionForCompond != null && PictureBookUI.Instance != null)
        {
            HeroCollectionTableData collectionData = Table<HeroCollectionTableData>.GetProperty(heroEvolutionForCompond.BookGroup);
            if (collectionData != null)
            {
                HeroUIManager.Instance.Hide();
                PictureBookUI.Instance.IsEvolutionSwitchPicture = true;
                PictureBookUI.Instance.ShowFragmentHero(heroEvolutionForCompond, collectionData);
                Hide();
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EvolutionNotNeed"));
            }
        }
        else
        {
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EvolutionNotNeed"));
        }
    }

    public UILabel _textHeroCompond;
    /// <summary>
    /// While this is null, OnClickHeroCompond shows only the "EvolutionNotNeed" message.
    /// </summary>
    HeroTableData heroEvolutionForCompond = null;

    /// <summary>
    /// Shown by EvolutionLocalization and hidden by AwakeStateLocalization.
    /// </summary>
    public UIButton heroCompondButton;
    /// <summary>
    /// Filled by ShowTargetHero with the enchant cap before and after the break; the after label is
    /// left unchanged when there is no next break row.
    /// </summary>
    public UILabel _breakHeroBeforMaxLevel;
    public UILabel _breakHeroAfterMaxLevel;
    public UISprite _sprite_HeroInfoUI_Plus0;

    /// <summary>
    /// Index 0 shows the active hero, 1 the result after the upgrade, and 2 the base or material
    /// hero.
    /// </summary>
    public HeroCard[] newHeroCard;

    /// <summary>
    /// Hidden at the start of every OnClickEvolution call.
    /// </summary>
    public GameObject _ObjItemInfoUi;
}
