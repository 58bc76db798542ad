/*
 * Drives the hero column of the equipment screen and the item actions started from it. Show fills
 * up to four HeroEquipCard slots from the hero list, starting at the selected hero, and Update
 * recycles those cards as the scroll camera moves, so at most four cards exist for any number of
 * heroes. Equip, unequip and sell requests store their follow-up method in one shared
 * EventDelegate, and the matching receive handler runs it once the server replies. _selectHeroUid
 * and _selectItemUid carry the targets from send to reply. Start must register the receive
 * handlers before any reply arrives.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;

/// - 히어로 리스트 전용 UI 안내 스크립트
public class HeroUIEquipInfo : HeroUIEquipBase
{
    /// - 상수
    private const int MaxSlot = 4;          /// 페이지당 슬롯 수
    private const int ScrollHelpSlotCnt = 2;    /// rows scrolled past the top before the top card moves to the bottom
    /// <summary>
    /// Heroes taken from HeroListUI, with null entries and heroes whose uid is 0 or less removed.
    /// Slot recycling indexes into this list through _curStartSlot and _curLastSlot.
    /// </summary>
    private List<HeroInfo> _heroList = new List<HeroInfo>();
    /// <summary>
    /// Cards in top-to-bottom order. Recycling removes one card and adds one, so the count set by
    /// CreateBasicSlot is kept.
    /// </summary>
    private List<HeroEquipCard> _slotList = new List<HeroEquipCard>();
    /// <summary>
    /// Follow-up for the request in flight. Each equip, unequip or sell call clears it and names an
    /// Execute_ method, and the matching Recv_ handler runs it. There is one delegate, so a second
    /// request sent before the first reply replaces the first request's follow-up.
    /// </summary>
    private EventDelegate _delegate = new EventDelegate();
    /// <summary>
    /// Set by the first Awake; any later copy destroys itself.
    /// </summary>
    public static HeroUIEquipInfo Instance;
    public UILabel[] _staticLabels;         /// 정적 레이블 목록
    public GameObject _slotRoot;
    public GameObject _slotPrefab;
    /// <summary>
    /// Height of one row: the card background height plus a 4-unit gap. It is set in
    /// CreateBasicSlot and used for card positions and scroll thresholds.
    /// </summary>
    private float _prefabHeight;
    /// <summary>
    /// _heroList index of the hero shown in _slotList[0].
    /// </summary>
    private int _curStartSlot;
    /// <summary>
    /// _heroList index one past the last hero shown. It equals _heroList.Count when the end of the
    /// list is on screen.
    /// </summary>
    private int _curLastSlot;
    public UIDraggableCamera _scrollCamera;	// 슬롯을 포함하는 카메라

    public GameObject ExpUseEffect = null;
    public GameObject ExpHeroEffect = null;
    public Camera HeroSlotViewCamera;
    /// <summary>
    /// UID of the hero whose equipment is being edited. Show seeds it from the active hero by
    /// writing the field directly, which bypasses the property's checks.
    /// </summary>
    private int _selectHeroUid;
    /// <summary>
    /// Setting a new uid moves the highlight: the card holding the old uid is unselected, the card
    /// holding the new uid is selected with the current equip list state, and the item list is
    /// refreshed. The assignment is dropped entirely when the current uid is 0 or less, equals the
    /// new value, or no slots exist.
    /// </summary>
    public int SelectHeroCard
    {
        get { return this._selectHeroUid; }
        set
        {
            if (this._selectHeroUid > 0 && this._selectHeroUid != value && this._slotList.Count > 0)
            {
                // The old uid is kept because the field is overwritten before the loop that looks
                // for the old card.
                int beforeTargetUid = this._selectHeroUid;
                this._selectHeroUid = value;
                // Stays -1 and is passed to OnSelectCard as-is when no HeroUIEquipList exists.
                int equipListState = -1;

                if (HeroUIEquipList.Instance != null)
                {
                    equipListState = HeroUIEquipList.Instance.GetEquipListState;
                }

                for (int i = 0; i < this._slotList.Count; i++)
                {
                    if (this._slotList[i].GetHeroUID() == beforeTargetUid)
                    {
                        this._slotList[i].OnUnSelectCard();
                    }
                    else if (this._slotList[i].GetHeroUID() == this._selectHeroUid)
                    {
                        this._slotList[i].OnSelectCard(equipListState);

                        if (HeroUIEquipList.Instance != null)
                        {
                            HeroUIEquipList.Instance.RefreshCard();
                        }
                        else
                        {
                            Debug.Log("Not found UI instance");
                        }
                    }
                }
            }
        }
    }
    private S2C_Item_Equip_Hero _prEquip;
    private S2C_Item_UnEquip_Hero _prUnEquip;
    private S2C_Item_Consume_Use _prConsumeUse;
    private S2C_Update_Hero _prUpdateHero;
    private S2C_Update_Play_Protect _prUpdatePlayProtect;
    private S2C_Update_Play_Point _prUpdatePlayPoint;
    S2C_Gift_Receive _prGiftReceive = new S2C_Gift_Receive();
    /// <summary>
    /// Item being equipped, unequipped or sold. It is filled before each send and read again when
    /// the reply's follow-up runs.
    /// </summary>
    private int _selectItemUid;
    /// <summary>
    /// True while UpdateItemList rebuilds the slots, which keeps Update from recycling cards during
    /// the rebuild.
    /// </summary>
    private bool _isUpdateScroll;
    /// <summary>
    /// 1 when exactly one item is sold, otherwise 0. It is sent as the sell count and read by
    /// Execute_HeroEquipSell to choose between decrementing a stack and removing the item.
    /// </summary>
    private int _sellItemCount;

    /// <summary>
    /// Maps S2C_Item_Consume_Use.errorCode. Recv_S2C_Item_Consume_Use shows a message for these
    /// four codes and nothing for any other code, including 0.
    /// </summary>
    public enum PacketReturnType
    {
        kNotExit = 1,	                // 강화석이 없음.
        kNotEnough = 2,	                // 강화석이 부족함.
        kNotExitHero = 3,               // 히어로가 없음.
        kExpFull = 4,                   // 히어로 경험치가 꽉참.
    }

    #region MonoBehaviour
    /// <summary>
    /// Keeps a single instance: a component that wakes while Instance is already set destroys its
    /// whole GameObject and returns before registering.
    /// </summary>
    void Awake()
    {
        if (HeroUIEquipInfo.Instance)
        {
            GameObject.Destroy(gameObject);
            return;
        }

        HeroUIEquipInfo.Instance = this;
    }

    /// <summary>
    /// Registers every receive handler with PacketManager; replies that arrive before Start has run
    /// have no handler here. Item_Decompose goes to Recv_S2C_Item_Equip_Sell, which serves both the
    /// single decompose and sell-all.
    /// </summary>
    void Start()
    {
        PacketManager.Instance.AddPacket(PacketType.Item_Equip_Hero, new EventHandler(Recv_S2C_Item_Equip_Hero));
        PacketManager.Instance.AddPacket(PacketType.Item_UnEquip_Hero, new EventHandler(Recv_S2C_Item_UnEquip_Hero));
        PacketManager.Instance.AddPacket(PacketType.Item_Sell, new EventHandler(Recv_S2C_Item_Sell));
        PacketManager.Instance.AddPacket(PacketType.Item_ConsumeUse, new EventHandler(Recv_S2C_Item_Consume_Use));
        PacketManager.Instance.AddPacket(PacketType.Update_Hero, new EventHandler(Recv_S2C_Update_Hero));
        PacketManager.Instance.AddPacket(PacketType.Update_Play_Protect, new EventHandler(Recv_S2C_Update_Play_Protect));
        PacketManager.Instance.AddPacket(PacketType.Update_Play_Point, new EventHandler(Recv_S2C_Update_Play_Point));
        PacketManager.Instance.AddPacket(PacketType.Open_Gift_Bag, new EventHandler(Recv_S2C_Open_Gift_Bag));
        PacketManager.Instance.AddPacket(PacketType.Item_Decompose, new EventHandler(Recv_S2C_Item_Equip_Sell));
        PacketManager.Instance.AddPacket(PacketType.Item_GetGift, new EventHandler(Recv_S2C_Item_GetGift));
        PacketManager.Instance.AddPacket(PacketType.Item_Stone_Compose, new EventHandler(Recv_S2C_Item_Stone_Compose));
        PacketManager.Instance.AddPacket(PacketType.Item_Stone_Sell, new EventHandler(Recv_S2C_Item_Stone_Sell));
    }
    #endregion

    /// <summary>
    /// Fills each static label from the language table by matching index. A null label, or an index
    /// with no key, is logged instead.
    /// </summary>
    public void Localization()
    {
        string[] propertys = new string[]
        {
        };

        for (int i = 0; i < this._staticLabels.Length; i++)
        {
            if (this._staticLabels[i] != null && i < propertys.Length && propertys[i] != null)
            {
                this._staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(propertys[i]);
            }
            else
            {
                Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
            }
        }
    }

    /// <summary>
    /// Runs only when both HeroUIManager and HeroUIEquip exist. It resets the equip state to
    /// default with only the list sub-state on, selects the active hero, builds the slots once,
    /// hides the town lobby and fills the slots through UpdateItemList.
    /// </summary>
    public override void Show()
    {
        if (HeroUIManager.Instance != null && HeroUIEquip.Instance != null)
        {
            base.Show();
            this.SwitchStage((int)HeroUIConst.EquipStateType.kStateDefault);  // 기본상태로 변경
            HeroUIEquip.Instance.ClearSubStates();
            HeroUIEquip.Instance.TurnOnSubState(HeroUIConst.EquipStateSubType.kSubList);  // 목록 상태를 켜둠 다른 두개는 기본으로 숨겨져있어야 함
            TopInfoUI.Instance.Show();
            TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kHeroUIEquip);
            if (HeroInven.Instance != null)
            {
                // Written to the field rather than through SelectHeroCard, so no highlight logic
                // runs here. UpdateItemList uses this uid to choose the first hero shown.
                this._selectHeroUid = HeroInven.Instance.ActiveHero.uid;
            }

            // Slots are created only on the first Show; later calls reuse the existing cards.
            if (this._slotList.Count == 0)
            {
                this.CreateBasicSlot();
            }

            if (null != TownLobbyUI.Instance && TownLobbyUI.Instance.gameObject.activeSelf)
            {
                TownLobbyUI.Instance.Hide();
            }

            // Runs after the selected hero is set above, because the fill starts at that hero.
            this.UpdateItemList();

            if (HeroUIEquipList.Instance != null)
            {
                HeroUIEquipList.Instance._itemMixButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Does nothing unless the panel is active. When the equip state is mix or upgrade, the list
    /// sub-state and the top bar are left on; in any other state both are turned off before the
    /// base hide.
    /// </summary>
    public override void Hide()
    {
        if (this.IsActive)
        {
            if (HeroUIEquip.Instance.ActiveStateType != HeroUIConst.EquipStateType.kStateMix
                && HeroUIEquip.Instance.ActiveStateType != HeroUIConst.EquipStateType.kStateUp)      /// - 장비 강화 창이 아닐때
            {
                HeroUIEquip.Instance.TurnOffSubState(HeroUIConst.EquipStateSubType.kSubList);
                TopInfoUI.Instance.Hide();
            }

            base.Hide();

            if (null != TownLobbyUI.Instance && TownLobbyUI.Instance.gameObject.activeSelf)
            {
                TownLobbyUI.Instance.Show();
            }
        }
    }

    /// <summary>
    /// Tops the list up to MaxSlot from its current count; for example, with 2 cards it adds 2
    /// more. New cards start hidden until UpdateItemList shows them.
    /// </summary>
    private void CreateBasicSlot()
    {
        for (int i = this._slotList.Count; i < MaxSlot; i++)
        {
            GameObject pObj = NGUITools.AddChild(this._slotRoot, this._slotPrefab);
            // Names carry the slot index, from 0HeroEquipCard to 3HeroEquipCard. Cards added later
            // by Update keep the default name.
            pObj.name = string.Format("{0}HeroEquipCard", i);
            HeroEquipCard pCard = pObj.GetComponent<HeroEquipCard>();
            this._slotList.Add(pCard);
            pCard.gameObject.SetActive(false);
        }
        // Example: a 120-unit background gives a row height of 124. The list has MaxSlot entries
        // at this point, so index 0 exists.
        this._prefabHeight = this._slotList[0]._backgroundImg.localSize.y + 4.0f;       // 프리팹 하나의 높이
    }

    /// <summary>
    /// Reloads the hero list, places the scroll camera, then fills the slots starting at the
    /// selected hero so that hero's card is at the top. Each shown slot takes
    /// _heroList[_curLastSlot] and advances the index, which leaves _curStartSlot through
    /// _curLastSlot - 1 on screen.
    /// </summary>
    public void UpdateItemList()
    {
        // Blocks Update's recycling until the reset at the end of this method.
        this._isUpdateScroll = true;

        if (HeroListUI.Instance != null)
        {
            HeroListUI.Instance.UpdateSlotList();
            this._heroList = HeroListUI.Instance.GetHeroList();
        }
        else
        {
            // Without a HeroListUI instance, the list state is fetched from HeroUIManager instead.
            HeroListUI pHeroListStateUI = (HeroListUI)HeroUIManager.Instance.GetState(HeroUIConst.StateType.kList);
            if (pHeroListStateUI != null)
            {
                // Activating and then deactivating the object lets Unity run its activation
                // callbacks (Awake on first activation, OnEnable and OnDisable) before
                // UpdateSlotList is used, and leaves it hidden.
                pHeroListStateUI.gameObject.SetActive(true);
                pHeroListStateUI.gameObject.SetActive(false);
                pHeroListStateUI.UpdateSlotList();
                this._heroList = pHeroListStateUI.GetHeroList();
            }
        }

        // With a missing or empty list nothing below runs, and the slots keep whatever they showed
        // before.
        if (this._heroList != null && this._heroList.Count > 0)
        {
            // Drops null entries and heroes with uid 0 or less, so every index below refers to a
            // real hero.
            this._heroList.RemoveAll((HeroInfo aHero) =>
            {
                if (aHero != null)
                {
                    if (aHero.uid > 0)
                    {
                        return false;
                    }
                }

                return true;
            });

            // -1 when the selected hero is not in the list.
            int findTargetHeroCardIndex = this._heroList.FindIndex((HeroInfo hero) =>
            {
                if (hero != null)
                {
                    if (hero.uid == this._selectHeroUid)
                    {
                        return true;
                    }
                }
                return false;
            });

            // MaxSlot / ScrollHelpSlotCnt = 4 / 2 = 2.
            int firstHeroEndIndex = MaxSlot / ScrollHelpSlotCnt;
            // After this clamp the index is either -1 (not found) or 0.
            if (findTargetHeroCardIndex > 0)
            {
                findTargetHeroCardIndex = 0;
            }

            if (this._scrollCamera != null)
            {
                // SpringPosition is the NGUI component that animates a transform toward a target.
                // DestroyImmediate removes it in this frame rather than at frame end, so it cannot
                // move the camera away from the positions set below.
                SpringPosition pScrollCameraSpringPosition = this._scrollCamera.GetComponent<SpringPosition>();
                if (pScrollCameraSpringPosition != null)
                {
                    GameObject.DestroyImmediate(pScrollCameraSpringPosition);
                }
            }

            if (this._heroList.Count <= MaxSlot || (findTargetHeroCardIndex < firstHeroEndIndex))
            {
                // With index 0 and firstHeroEndIndex 2, 0 is not 1, so the camera returns to zero.
                // With -1 neither inner case matches, and the camera keeps its position.
                if (0 <= findTargetHeroCardIndex && findTargetHeroCardIndex < firstHeroEndIndex)
                {
                    if (findTargetHeroCardIndex == (firstHeroEndIndex - 1))
                    {
                        this._scrollCamera.transform.localPosition = new Vector3(0.0f, -52.0f, 0.0f);
                    }
                    else
                    {
                        this._scrollCamera.transform.localPosition = Vector3.zero;
                    }
                    findTargetHeroCardIndex = 0;
                }
                else if (firstHeroEndIndex <= findTargetHeroCardIndex && findTargetHeroCardIndex < MaxSlot)
                {
                    this._scrollCamera.transform.localPosition = new Vector3(0.0f, -(this._prefabHeight * (findTargetHeroCardIndex - (firstHeroEndIndex - 1)) + 52.0f), 0.0f);
                    findTargetHeroCardIndex = 0;
                }
            }
            else if (findTargetHeroCardIndex <= (this._heroList.Count - firstHeroEndIndex))
            {
                this._scrollCamera.transform.localPosition = new Vector3(0.0f, -((this._prefabHeight * ScrollHelpSlotCnt) + 5.0f), 0.0f);
                findTargetHeroCardIndex -= ScrollHelpSlotCnt;
            }
            else
            {
                this._scrollCamera.transform.localPosition = new Vector3(0.0f, -(this._prefabHeight * (MaxSlot-firstHeroEndIndex) + 52.0f), 0.0f);
                findTargetHeroCardIndex = (this._heroList.Count - firstHeroEndIndex) - ScrollHelpSlotCnt;
            }
            // Seeds both indices; the loop below replaces them with the selected hero's position
            // when it is found.
            this._curStartSlot = findTargetHeroCardIndex;
            this._curLastSlot = findTargetHeroCardIndex;

            /// - 현재 보고있는 영웅 정보를 가지고있는 슬롯의 인덱스를 찾음.
            for (int i = 0; i < this._heroList.Count; i++)
            {
                // Example: the selected hero at index 6 of 10 sets both indices to 6, so the fill
                // shows heroes 6 to 9 and ends with _curLastSlot at 10.
                if (HeroUIEquipInfo.Instance.SelectHeroCard == this._heroList[i].uid)
                {
                    this._curStartSlot = i;
                    this._curLastSlot = i;
                    break;
                }
            }

            for (int i = 0; i < this._slotList.Count; i++)
            {
                // A slot is shown only while _curLastSlot still points into the list. With the
                // selected hero at index 8 of 10, slots 0 and 1 show heroes 8 and 9 and slots 2
                // and 3 are hidden. If the hero was not found, both indices are -1 and every slot
                // is hidden.
                if (this._slotList[i] != null && i < this._heroList.Count && 0 <= this._curLastSlot && this._curLastSlot < this._heroList.Count && this._heroList[this._curLastSlot] != null)
                {
                    this._slotList[i].gameObject.SetActive(true);
                    // Rows stack downward: slot i sits at y = -i * _prefabHeight, for example 0,
                    // -124, -248 and -372.
                    this._slotList[i].transform.localPosition = new Vector3(0.0f, (i * -this._prefabHeight), 0.0f);
                    this._slotList[i].UpdateCard(this._heroList[this._curLastSlot], false);

                    /// - 경험치 회복 이펙트 루틴 시작
                    if (i == 0)
                    {
                        // Both experience effects are parked on the top card's portrait, which
                        // shows the selected hero.
                        HeroUIEquipInfo.Instance.ExpUseEffect.transform.position = this._slotList[0]._imagePortrait.transform.position;
                        HeroUIEquipInfo.Instance.ExpHeroEffect.transform.position = this._slotList[0]._imagePortrait.transform.position;
                    }

                    if (this._slotList[i].gameObject.activeSelf == false)
                    {
                        this._slotList[i].gameObject.SetActive(true);
                    }

                    // Advances only for shown slots, so it ends one past the last hero shown.
                    this._curLastSlot++;
                }
                else
                {
                    this._slotList[i].gameObject.SetActive(false);
                }
            }

            // UIDraggableCamera multiplies drag movement by scale, so a zero y scale stops
            // vertical dragging when there is only one hero.
            if (this._heroList.Count < 2)
            {
                this._scrollCamera.scale.y = 0.0f;
            }
            else
            {
                this._scrollCamera.scale.y = 1.0f;
            }
        }

        // Recycling in Update resumes from its next call, using the indices set above.
        this._isUpdateScroll = false;
    }

    /// - 슬롯 원상복구
    private void RecoverySlotList()
    {
        // Rebuilds the slots from scratch when Update finds no valid card or hero to recycle.
        // CreateBasicSlot adds only the missing cards, and UpdateItemList refills all of them.
        if (this._slotList.Count < MaxSlot)
        {
            this.CreateBasicSlot();
        }

        this.UpdateItemList();
    }

    /// <summary>
    /// Recycles cards as the camera scrolls. Scrolling down past two rows destroys the top card,
    /// adds a card for the next hero at the bottom and moves the camera up one row. Scrolling back
    /// to within one row of the top destroys the bottom card, inserts a card for the previous hero
    /// at the top and moves the camera down one row. The camera and the cards shift by the same
    /// amount, so the view stays in place.
    /// </summary>
    public void Update()
    {
        // Runs only when heroes remain below the last shown card and UpdateItemList is not
        // rebuilding.
        if (this._isUpdateScroll == false && this._curLastSlot < this._heroList.Count)         /// - 끝이 아직 남아있고, 리스트 갱신 중이 아니다.
        {
            // Example: with a row height of 124 this fires at y of -248 or lower. A camera at -250
            // is moved to -126.
            if (this._scrollCamera.transform.localPosition.y <= (-this._prefabHeight * ScrollHelpSlotCnt))
            {
                // An empty slot list or a null hero at the next index triggers a full rebuild
                // instead of a recycle step.
                if (this._slotList.Count <= 0 || this._heroList[this._curLastSlot] == null)
                {
                    this.RecoverySlotList();
                    return;
                }

                // Moving the camera up one row offsets the loop below, which moves every remaining
                // card up one row.
                this._scrollCamera.transform.localPosition = new Vector3(0.0f, this._scrollCamera.transform.localPosition.y + this._prefabHeight, 0.0f);

                // The card is taken out of the list immediately, while Unity destroys its object
                // at the end of the frame.
                Destroy(this._slotList[0].gameObject);
                this._slotList.RemoveAt(0);  // 슬롯 제거
                this._curStartSlot++;

                GameObject newObj = NGUITools.AddChild(this._slotRoot, this._slotPrefab);
                HeroEquipCard newCard = newObj.GetComponent<HeroEquipCard>();
                // The new card shows _heroList[_curLastSlot], and the increment below points
                // _curLastSlot one past it again.
                newCard.UpdateCard(this._heroList[this._curLastSlot], false);
                this._slotList.Add(newCard);
                this._curLastSlot++;

                /// - 보정
                for (int i = 0; i < this._slotList.Count; i++)
                {
                    // Re-stacks every card from y 0 downward, so the new bottom card lands below
                    // the others.
                    this._slotList[i].transform.localPosition = new Vector3(0.0f, (i * -this._prefabHeight), 0.0f);
                }
            }
        }

        /// - 슬라이드 움직이기
        if (this._isUpdateScroll == false && this._curStartSlot > 0)   /// - 시작이 아직 남아있고
        {
            // Fires when the camera is within one row of the top (y of -124 or higher for a row
            // height of 124) and cards for earlier heroes exist.
            if (this._scrollCamera.transform.localPosition.y >= -this._prefabHeight)
            {
                // Guards the _curStartSlot - 1 index read below; any failed check rebuilds the
                // list instead.
                if (this._slotList.Count <= 0 || this._heroList.Count <= 0 || (this._curStartSlot - 1) >= this._heroList.Count || this._heroList[this._curStartSlot - 1] == null)
                {
                    this.RecoverySlotList();
                    return;
                }

                // Moving the camera down one row offsets every card moving down one row when a
                // card is inserted at index 0.
                this._scrollCamera.transform.localPosition = new Vector3(0.0f, this._scrollCamera.transform.localPosition.y - this._prefabHeight, 0.0f);

                Destroy(this._slotList[this._slotList.Count - 1].gameObject);
                this._slotList.RemoveAt(this._slotList.Count - 1);  // 슬롯 제거
                // Both ends move back by one: the bottom hero leaves the view and hero
                // _curStartSlot - 1 is added at the top.
                this._curLastSlot--;
                this._curStartSlot--;

                GameObject newObj = NGUITools.AddChild(this._slotRoot, this._slotPrefab);
                HeroEquipCard newCard = newObj.GetComponent<HeroEquipCard>();
                newCard.UpdateCard(this._heroList[this._curStartSlot], false);
                this._slotList.Insert(0, newCard);  // 슬롯 추가
                /// - 보정
                for (int i = 0; i < this._slotList.Count; i++)
                {
                    if (this._slotList[i] != null)
                    {
                        this._slotList[i].transform.localPosition = new Vector3(0.0f, (i * -this._prefabHeight), 0.0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts an equip for the selected hero. Items whose EquipType is neither KNone nor the hero's
    /// AttackType are rejected. If the hero already has an item in that slot, the follow-up is
    /// Execute_HeroEquipReplace with the old item uid as its first argument; otherwise it is
    /// Execute_HeroEquip. In both cases the request is sent at once with sell set to false.
    /// Attribute items ask for confirmation first.
    /// </summary>
    public void OnEquip(int itemUid)
    {
        // Nothing happens when no hero is selected (uid 0 or less).
        if (0 < this._selectHeroUid)
        {
            /// - 이미 착용하고있는 장비 여부에 따라서 팝업 여부가 갈림
            HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(this._selectHeroUid);
            ItemInfo itemInfo = ItemInven.Instance.GetItemInfo(itemUid);

            if (heroInfo != null && itemInfo != null)
            {
                if (itemInfo.tableData.EquipType != AttackType.KNone &&
                    itemInfo.tableData.EquipType != heroInfo.tableData.AttackType)
                {
                    // Which of the two messages appears depends only on the enum order of the two
                    // AttackType values.
                    if (itemInfo.tableData.EquipType > heroInfo.tableData.AttackType)
                    {                        
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EquipError_1"));
                    }
                    else
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("EquipError_2"));
                    }
                    return;
                }

                // Stored before sending because both the packet and the follow-up read it.
                this._selectItemUid = itemUid;

                // Resets the shared delegate so a previous request's method and parameters are not
                // reused.
                this._delegate.Clear();
                this._delegate.oneShot = true;
                this._delegate.target = this;

                if (itemInfo.tableData.eEquipPos == EquipPosEnum.KWeapon)
                {
                    if (0 < heroInfo.weapon_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        // parameters[0] maps to equipItemUid of Execute_HeroEquipReplace, which is
                        // the item being taken off.
                        this._delegate.parameters[0].value = heroInfo.weapon_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
                else if (itemInfo.tableData.eEquipPos == EquipPosEnum.KAramor)
                {
                    if (0 < heroInfo.armor_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        this._delegate.parameters[0].value = heroInfo.armor_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
                else if (itemInfo.tableData.eEquipPos == EquipPosEnum.KAccessory)
                {
                    if (0 < heroInfo.accessory_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        this._delegate.parameters[0].value = heroInfo.accessory_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
		        else if (itemInfo.tableData.eEquipPos == EquipPosEnum.KBracelet)
                {
                    if (0 < heroInfo.bracelet_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        this._delegate.parameters[0].value = heroInfo.bracelet_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
                else if (itemInfo.tableData.eEquipPos == EquipPosEnum.KHelmet)
                {
                    if (0 < heroInfo.helmet_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        this._delegate.parameters[0].value = heroInfo.helmet_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
                else if (itemInfo.tableData.eEquipPos == EquipPosEnum.KNecklace)
                {
                    if (0 < heroInfo.necklace_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        this._delegate.parameters[0].value = heroInfo.necklace_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
                else if (itemInfo.tableData.eEquipPos == EquipPosEnum.KRing)
                {
                    if (0 < heroInfo.ring_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        this._delegate.parameters[0].value = heroInfo.ring_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
                else if (itemInfo.tableData.eEquipPos == EquipPosEnum.kShield)
                {
                    if (0 < heroInfo.shield_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        this._delegate.parameters[0].value = heroInfo.shield_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
                else if (itemInfo.tableData.eEquipPos == EquipPosEnum.KShoes)
                {
                    if (0 < heroInfo.shoes_id)
                    {
                        this._delegate.methodName = "Execute_HeroEquipReplace";
                        this._delegate.parameters[0].value = heroInfo.shoes_id;
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";
                        this.Send_C2S_Item_Equip_Hero(false);
                    }
                }
                else if(ItemTypeEnum.kAttribute == itemInfo.tableData.ItemType)
                {
                    if (0 < heroInfo.attribute_id)
                    {
                        // The old attribute item goes to Execute_HeroEquipDestroy, which removes
                        // it from the inventory instead of unequipping it.
                        this._delegate.methodName = "Execute_HeroEquipDestroy";
                        this._delegate.parameters[0].value = heroInfo.attribute_id;

                        // The packet is not sent here. The message box is given this object and
                        // the name of the parameterless send overload, which sends with sell set
                        // to false.
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroEquipPopup_ReplaceAttribute"),
                                                             gameObject,
                                                             "Send_C2S_Item_Equip_Hero",
                                                             InGameMessageTable.GetPropertyFromLanguage("_valueItemReplaceConfirms"));
                    }
                    else
                    {
                        this._delegate.methodName = "Execute_HeroEquip";

                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroEquipPopup_EquipAttribute"),
                                                             gameObject,
                                                             "Send_C2S_Item_Equip_Hero",
                                                             InGameMessageTable.GetPropertyFromLanguage("_valueItemReplaceConfirms"));
                    }
                }
            }
            else
            {
                // Reached when the hero uid or the item uid is not found in its inventory.
                Debug.Log(string.Format("There is some problem : Hero[{0}], Item[{1}]", this._selectHeroUid, itemUid));
            }
        }
    }

    /// <summary>
    /// Sends the equip again with the caller's sell choice and stores it as the second argument
    /// (sell) of the pending Execute_HeroEquipReplace. It depends on OnEquip having already set up
    /// that follow-up and _selectItemUid.
    /// </summary>
    public void OnEquipReplace(bool sell)
    {
        this._delegate.parameters[1].value = sell;
        this.Send_C2S_Item_Equip_Hero(sell);
    }

    /// - 착용 패킷 전송
    private void Send_C2S_Item_Equip_Hero()
    {
        // This overload is the one named as the message box callback in OnEquip.
        Send_C2S_Item_Equip_Hero(false);
    }

    private void Send_C2S_Item_Equip_Hero(bool sell)
    {
        // OnUpdateStart runs even when the socket or manager is missing; the matching
        // OnUpdateFinish is only in Recv_S2C_Item_Equip_Hero.
        this.OnUpdateStart();

        if (PacketManager.Instance != null && ClientSocket.Instance != null)
        {
            CPacket pPacket = new CPacket();
            C2S_Item_Equip_Hero pSend = new C2S_Item_Equip_Hero();
            pSend.uid = this._selectHeroUid;            /// - 착용 대상 히어로
            pSend.item_uid = this._selectItemUid;       /// - 착용 장비 UID
            pSend.sell = sell;
            pPacket.AddBsonPacket<C2S_Item_Equip_Hero>(pSend, PacketType.Item_Equip_Hero);
            // Uses SendPacketWaitRequest; Send_C2S_Item_Consume_Use below uses SendPacket instead.
            ClientSocket.Instance.SendPacketWaitRequest(pPacket);
        }
        else
        {
            Debug.Log("Not found some instance of class");
        }
    }

    /// - 착용 패킷 수신
    private void Recv_S2C_Item_Equip_Hero(CPacket packet)
    {
        if (packet != null)
        {
            this._prEquip = null;
            this._prEquip = packet.GetBsonPacket<S2C_Item_Equip_Hero>();

            this.OnUpdateFinish();

            if (this._delegate != null)
            {
                // Runs whichever Execute_ method OnEquip named, with the parameters stored at that
                // time.
                this._delegate.Execute();
            }
        }
    }

    /// - 착용에 필요한 로직
    private void Execute_HeroEquip()
    {
        // The local state changes only if the reply is for the hero that is still selected.
        // Changing the selected hero before the reply arrives skips the local update.
        if (this._prEquip != null && ItemInven.Instance != null && HeroUIEquipList.Instance != null)
        {
            if (this._prEquip.uid == this._selectHeroUid)
            {
                // Updates the local inventory to match the server, then refreshes the hero card
                // and the item list.
                ItemInven.Instance.EquipItem(this._selectHeroUid, this._selectItemUid);

                HeroEquipCard slotCard = this.GetHeroEquipSlot(this._selectHeroUid);

                if (slotCard != null)
                {
                    /// - 리소스 갱신 안해줘도 됨
                    slotCard.RefreshCard();
                    HeroUIEquipList.Instance.RefreshCard();
                }
            }
        }
    }

    /// - 교체에 필요한 로직
    private void Execute_HeroEquipReplace(int equipItemUid, bool sell)
    {
        if (this._prEquip != null && ItemInven.Instance != null && HeroUIEquipList.Instance != null)
        {
            if (this._prEquip.uid == this._selectHeroUid)
            {
                // The fight ratio is read before the swap, and SetReplaceEquip receives the hero
                // after the swap.
                FightRatioUI.Instance.heroFightRatio = HeroUIDataManager.Instance.GetHeroFightRatio(HeroInven.Instance.InfoLists[_selectHeroUid]);
                ItemInven.Instance.UnEquipItem(this._selectHeroUid, equipItemUid);
                ItemInven.Instance.EquipItem(this._selectHeroUid, this._selectItemUid);
                FightRatioUI.Instance.SetReplaceEquip(HeroInven.Instance.InfoLists[_selectHeroUid], this._selectItemUid, this._selectHeroUid);
                HeroEquipCard slotCard = this.GetHeroEquipSlot(this._selectHeroUid);

                if (slotCard != null)
                {
                    /// - 리소스 갱신 안해줘도 됨
                    slotCard.RefreshCard();
                    HeroUIEquipList.Instance.RefreshCard();
                }
            }
        }
    }

    /// - 파괴에 필요한 로직
    private void Execute_HeroEquipDestroy(int equipItemUid)
    {
        if (this._prEquip != null && ItemInven.Instance != null && HeroUIEquipList.Instance != null)
        {
            if (this._prEquip.uid == this._selectHeroUid)
            {
                // The old attribute item is deleted from the inventory rather than unequipped,
                // then the new item is equipped.
                ItemInven.Instance.RemoveItem(equipItemUid);
                ItemInven.Instance.EquipItem(this._selectHeroUid, this._selectItemUid);

                HeroEquipCard slotCard = this.GetHeroEquipSlot(this._selectHeroUid);
                if (slotCard != null)
                {
                    /// - 리소스 갱신 안해줘도 됨
                    slotCard.RefreshCard();
                    HeroUIEquipList.Instance.RefreshCard();
                }

                UserInfo.Instance.SendUserInfo(false);      /// - 재화 갱신을 위한 패킷 전송
            }
        }
    }

    /// <summary>
    /// Starts an unequip for the selected hero. An item uid of 0 or less, or one not in ItemInven,
    /// does nothing.
    /// </summary>
    public void OnUnEquip(int itemUid)
    {
        if (0 < itemUid)
        {
            ItemInfo itemInfo = ItemInven.Instance.GetItemInfo(itemUid);

            if (itemInfo != null)
            {
                /// - 장착 해제 패킷 전송
                this._delegate.Clear();
                this._delegate.oneShot = true;
                this._delegate.target = this;

                this._delegate.methodName = "Execute_HeroUnEquip";
                this._selectItemUid = itemUid;
                this.Send_C2S_Item_UnEquip_Hero();
            }
        }
    }

    private void Send_C2S_Item_UnEquip_Hero()
    {
        // Pairs with the OnUpdateFinish call in Recv_S2C_Item_UnEquip_Hero.
        this.OnUpdateStart();

        if (ClientSocket.Instance != null && PacketManager.Instance != null)
        {
            CPacket pPacket = new CPacket();
            C2S_Item_UnEquip_Hero pSend = new C2S_Item_UnEquip_Hero();
            pSend.uid = this._selectHeroUid;            /// - 해제 대상 히어로
            pSend.item_uid = this._selectItemUid;       /// - 해제 되는 장비 UID
            pPacket.AddBsonPacket<C2S_Item_UnEquip_Hero>(pSend, PacketType.Item_UnEquip_Hero);
            ClientSocket.Instance.SendPacketWaitRequest(pPacket);
        }
        else
        {
            Debug.Log("Not found some instance of class");
        }
    }

    private void Recv_S2C_Item_UnEquip_Hero(CPacket packet)
    {
        if (packet != null)
        {
            this._prUnEquip = packet.GetBsonPacket<S2C_Item_UnEquip_Hero>();
            // The sound plays on every reply, before the result code is checked.
            SoundManager.Instance.PlaySound("UIFX_UnEquip_Item");

            this.OnUpdateFinish();

            if (this._delegate != null)
            {
                this._delegate.Execute();
            }
        }
    }

    /// <summary>
    /// Result 0, with a reply for the selected hero and a positive item uid, unequips locally and
    /// refreshes the cards. Result 0 for any other hero or item, result 1, result 2 and any other
    /// code each show a localized message. A message is shown only when its text is found and
    /// non-empty.
    /// </summary>
    private void Execute_HeroUnEquip()
    {
        if (this._prUnEquip != null && ItemInven.Instance != null && HeroUIEquipList.Instance != null)
        {
            string msg = string.Empty;
            if (this._prUnEquip.result == 0)
            {
                /// - 장비를 장착해제하고 상태를 갱신함.
                if (this._prUnEquip.uid == this._selectHeroUid && 0 < this._prUnEquip.item_uid)
                {
                    ItemInven.Instance.UnEquipItem(this._selectHeroUid, this._selectItemUid);

                    HeroEquipCard slotCard = this.GetHeroEquipSlot(this._selectHeroUid);

                    if (slotCard != null)
                    {
                        /// - 리소스 갱신 안해줘도 됨
                        slotCard.RefreshCard();
                        HeroUIEquipList.Instance.RefreshCard();
                    }
                }
                else
                {
                    msg = InGameMessageTable.GetPropertyFromLanguage("HeroUIEquipInfo_UnEquip_Error");
                    if (!string.IsNullOrEmpty(msg))
                    {
                        MessageBoxUI.Instance.PushMessageBox(msg);
                    }
                }
            }
            else if (this._prUnEquip.result == 1)
            {
                msg = InGameMessageTable.GetPropertyFromLanguage("HeroUIEquipInfo_UnEquip_NotEnoughGold");
                if (!string.IsNullOrEmpty(msg))
                {
                    MessageBoxUI.Instance.PushMessageBox(msg);
                }
            }
            else if (this._prUnEquip.result == 2)
            {
                msg = InGameMessageTable.GetPropertyFromLanguage("HeroUIEquipInfo_UnEquip_NotEnoughInven");
                if (!string.IsNullOrEmpty(msg))
                {
                    MessageBoxUI.Instance.PushMessageBox(msg);
                }
            }
            else
            {
                msg = InGameMessageTable.GetPropertyFromLanguage("HeroUIEquipInfo_UnEquip_Error");
                if (!string.IsNullOrEmpty(msg))
                {
                    MessageBoxUI.Instance.PushMessageBox(msg);
                }
            }
        }
    }
	
    /// <summary>
    /// Sells a list of items in one decompose request. The follow-up Excute_Item_Sell_All receives
    /// the same list object as its argument.
    /// </summary>
    public void OnEquipSellAll(List<int> itemUid)
    {
        this._delegate.Clear();
        this._delegate.oneShot = true;
        this._delegate.target = this;

        this._delegate.methodName = "Excute_Item_Sell_All";
        this._delegate.parameters[0].value = itemUid;

        this.Send_C2S_Item_Sell_All(itemUid);
    }

    /// <summary>
    /// Prepares the sale of one inventory item, and special bags are refused. Weapons, armor,
    /// accessories and attributes go to HeroUIEquipList.HeroEquipSell with their MakeItemTableData
    /// entry. Other items ask for confirmation showing the price and the currency item, and
    /// confirming calls OnClickConfirmEquipSell. The reply's follow-up is Execute_HeroEquipSell
    /// with DivestID and DivestCount.
    /// </summary>
    public void OnEquipSell(int itemUid, int stack_count)
    {
        if (0 < itemUid)
        {
            /// - 관련 정보를 가져옴
            ItemInfo itemInfo = ItemInven.Instance.GetItemInfo(itemUid);

            if (itemInfo != null)
            {
                if (itemInfo.tableData.ItemType == ItemTypeEnum.kSpecialBag)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NewPlayerBagCanntSell"));
                    return;
                }

                int value = 0;

                /// - 판매 갯수가 0개 초과일때
                if (stack_count > 0)
                {
                    // Example: SellItemNO 50 with stack_count 3 shows a price of 150 and sends a
                    // count of 0. stack_count 1 shows 50 and sends 1, and a count of 0 or less
                    // prices one item and sends 0.
                    value = itemInfo.tableData.SellItemNO * stack_count;

                    /// - 판매 갯수가 1개일때
                    if (stack_count == 1)
                    {
                        this._sellItemCount = 1;
                    }
                    else
                    {
                        this._sellItemCount = 0;
                    }
                }
                else
                {
                    value = itemInfo.tableData.SellItemNO * 1;
                    this._sellItemCount = 0;
                }

                this._selectItemUid = itemUid;

                /// - 아이템 판매 패킷전송
                this._delegate.Clear();
                this._delegate.oneShot = true;
                this._delegate.target = this;
                this._delegate.methodName = "Execute_HeroEquipSell";

                this._delegate.parameters[0].value = itemInfo.tableData.DivestID;
                this._delegate.parameters[1].value = itemInfo.tableData.DivestCount;

                ItemTypeEnum itemType = itemInfo.tableData.ItemType;
                if (itemType == ItemTypeEnum.kWeapon
                    || itemType == ItemTypeEnum.kArmor
                    || itemType == ItemTypeEnum.kAccessory
                    || itemType == ItemTypeEnum.kAttribute)
                {
                    string strMixItemId = itemInfo.item_table_id.ToString();
                    int itemID = 0;
                    // The substring is the whole string, so itemID equals item_table_id whenever
                    // it parses.
                    if (int.TryParse(strMixItemId.Substring(0, strMixItemId.Length), out itemID))
                    {
                        // With no MakeItemTableData entry for that id, nothing is sent and no
                        // message appears.
                        MakeItemTableData makeTableData = Table<MakeItemTableData>.GetProperty(itemID);

                        if (null != makeTableData)
                        {
                            HeroUIEquipList.Instance.HeroEquipSell(makeTableData);
                        }
                    }
                    else
                    {
                        OnClickConfirmEquipSell();
                    }                    
                }
                else
                {
                    ItemTableData sellItem = ItemTable.GetProperty(itemInfo.tableData.SellItem);
                    if (sellItem != null)
                    {
                        // The N0 format adds group separators, so 1500 becomes 1,500 in an English
                        // culture. When the currency item is not in ItemTable, no box appears.
                        MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUIEquipAskSell"), value.ToString("N0"), sellItem.name), 
                                                             gameObject, 
                                                             "OnClickConfirmEquipSell", 
                                                             InGameMessageTable.GetPropertyFromLanguage("AdvQuestFail_Static_Ok_Button_Label"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Message box callback for the non-equipment path of OnEquipSell. It is also called directly
    /// when the item id does not parse.
    /// </summary>
    public void OnClickConfirmEquipSell()
    {
        this.Send_C2S_Item_Sell();				// 보유량 보다 적거나 1개 이상 판매시
    }

    /// <summary>
    /// Builds one Item_Equip_Sell_Info per uid, in list order, and sends them as an Item_Decompose
    /// packet, so the reply arrives in Recv_S2C_Item_Equip_Sell. An empty list sends an empty
    /// array.
    /// </summary>
    private void Send_C2S_Item_Sell_All(List<int> itemUid)
    {
        this.OnUpdateStart();

        if (ClientSocket.Instance != null && PacketManager.Instance != null)
        {
            CPacket pPacket = new CPacket();

            C2S_Item_Equip_Sell pSend = new C2S_Item_Equip_Sell();

            Item_Equip_Sell_Info[] sell_list_ = new Item_Equip_Sell_Info[itemUid.Count];
            for (int i = 0; i < itemUid.Count; i++)
            {
                sell_list_[i] = new Item_Equip_Sell_Info();
                sell_list_[i].uidBase = itemUid[i];
            }

            pSend.sell_list = sell_list_;
            pPacket.AddBsonPacket<C2S_Item_Equip_Sell>(pSend, PacketType.Item_Decompose);

            ClientSocket.Instance.SendPacketWaitRequest(pPacket);
        }
    }

    /// <summary>
    /// Sends a single-entry Item_Sell request for _selectItemUid, with _sellItemCount as its count.
    /// </summary>
    private void Send_C2S_Item_Sell()
    {
        this.OnUpdateStart();

        if (ClientSocket.Instance != null && PacketManager.Instance != null)
        {
            CPacket pPacket = new CPacket();
            
            C2S_Item_Sell pSend = new C2S_Item_Sell();

            Item_Sell_Info sell_info_ = new Item_Sell_Info();
            sell_info_.sell_uid = _selectItemUid;
            sell_info_.count = this._sellItemCount;

            pSend.sell_info = new[] { sell_info_ };
            pPacket.AddBsonPacket<C2S_Item_Sell>(pSend, PacketType.Item_Sell);

            ClientSocket.Instance.SendPacketWaitRequest(pPacket);
        }
        else
        {
            Debug.Log("Not found some instance of class");
        }
    }

    private void Recv_S2C_Item_Sell(CPacket packet)
    {
        if (packet != null)
        {
            // The reply body is parsed but not read; the follow-up works from local state.
            S2C_Item_Sell pReceive = packet.GetBsonPacket<S2C_Item_Sell>();
            this.OnUpdateFinish();

            if (this._delegate != null)
            {
                this._delegate.Execute();
            }
        }
    }

    /// <summary>
    /// Decomposes the item in _selectItemUid, which an earlier call must have set. The reply runs
    /// whatever follow-up the shared delegate holds at that time.
    /// </summary>
    public void OnClickItemEquipSell()
    {
        this.Send_C2S_Item_Equip_Sell();
    }

    private void Send_C2S_Item_Equip_Sell()
    {
        this.OnUpdateStart();

        if (ClientSocket.Instance != null && PacketManager.Instance != null)
        {
            CPacket pPacket = new CPacket();

            C2S_Item_Equip_Sell pSend = new C2S_Item_Equip_Sell();
            Item_Equip_Sell_Info sell_info_ = new Item_Equip_Sell_Info();
            sell_info_.uidBase = _selectItemUid;

            pSend.sell_list = new[] { sell_info_ };
            pPacket.AddBsonPacket<C2S_Item_Equip_Sell>(pSend, PacketType.Item_Decompose);

            ClientSocket.Instance.SendPacketWaitRequest(pPacket);
        }
        else
        {
            Debug.Log("Not found some instance of class");
        }
    }

    /// <summary>
    /// Handles every Item_Decompose reply, both the single decompose and sell-all, by running the
    /// pending follow-up.
    /// </summary>
    private void Recv_S2C_Item_Equip_Sell(CPacket packet)
    {
        if (packet != null)
        {
            S2C_Item_Equip_Sell pReceive = packet.GetBsonPacket<S2C_Item_Equip_Sell>();
            this.OnUpdateFinish();

            if (this._delegate != null)
            {
                this._delegate.Execute();
            }
        }
    }

    /// <summary>
    /// Uses the item selected in HeroUIEquipList on the selected hero. With isMulti, the item is
    /// chosen from the inventory instead: the last item found with table id 3101, otherwise the
    /// last with 3102. That uid is written back as HeroUIEquipList's selection, which the reply
    /// handlers then consume. When neither id exists, the method returns without sending.
    /// </summary>
    public void Send_C2S_Item_Consume_Use(bool isMulti = false)
    {
        OnUpdateStart();
        if (ClientSocket.Instance != null && PacketManager.Instance != null)
        {
            int firstUid = 0, secondUid = 0;
            if (isMulti)
            {
                for (int i = 0; i <ItemInven.Instance.InfoLilsts.Count; i++)
                {
                    ItemInfo pInfo= ItemInven.Instance.InfoLilsts.ElementAt(i).Value;
                    if (pInfo.item_table_id == 3101)
                    {
                        firstUid = pInfo.uid;                       
                    }
                    else if (pInfo.item_table_id == 3102)
                    {
                        secondUid = pInfo.uid;
                        
                    }
                }

                 if (firstUid == 0 && secondUid == 0)
                {
                    return;
                }

                // firstUid is used when both kinds exist.
                var item = firstUid == 0 ? secondUid : firstUid;
                HeroUIEquipList.Instance.getSelectItemUid = item;
            }
    
      
            CPacket pPacket = new CPacket();
            C2S_Item_Consume_Use pSend = new C2S_Item_Consume_Use();
            
            // In the single-use case, this is whatever HeroUIEquipList last selected.
            pSend.uid = HeroUIEquipList.Instance.getSelectItemUid;                // 유저가 보유한 아이템 고유 번호
            pSend.hero_id = HeroUIEquipInfo.Instance.SelectHeroCard;    // 대상이 되는 영웅 고유 번호
            pSend.multi = isMulti;

            pPacket.AddBsonPacket<C2S_Item_Consume_Use>(pSend, PacketType.Item_ConsumeUse);
            // Sent with SendPacket rather than the wait-request form used by the other sends here.
            ClientSocket.Instance.SendPacket(pPacket);
        }
        else
        {
            Debug.Log("Not found some instance of class");
        }
    }
    /// <summary>
    /// Only shows messages for the four PacketReturnType codes; the inventory is not changed here.
    /// kNotExit shows its message only when the selected item is a kNoFight item.
    /// </summary>
    public void Recv_S2C_Item_Consume_Use(CPacket packet)
    {
        if (packet != null)
        {
            this._prConsumeUse = packet.GetBsonPacket<S2C_Item_Consume_Use>();

            PacketReturnType eRT = (PacketReturnType)this._prConsumeUse.errorCode;

            // Looked up only for the kNotExit case.
            ItemInfo pTableData = ItemInven.Instance.GetItemInfo(HeroUIEquipList.Instance.getSelectItemUid);  /// - 데이터를 읽어옴

            string message = "";

            switch (eRT)
            {
                case PacketReturnType.kNotExit:     /// - 아이템이 없음
                    if(pTableData != null && pTableData.tableData.ItemType == ItemTypeEnum.kNoFight)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("LimitCoolTime"));
                    }
                    break;
                case PacketReturnType.kNotEnough:   /// - 기타 이슈                                                 
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShardWarring03"));
                    break;
                case PacketReturnType.kNotExitHero: /// - 영웅이 없음.
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Hero_Nor_Exit"));
                    break;
                case PacketReturnType.kExpFull:     /// - 경험치가 풀.
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("HeroLevelExceed_AccountLevel"));
                    break;
                default:
                    break;
            }            
        }
    }

    /// <summary>
    /// When the update is for the selected hero, it copies level and exp into HeroInven, redraws
    /// that hero's card and takes count uses off the selected item through refreshItemCard. The
    /// experience effect plays for every update, whichever hero it names.
    /// </summary>
    private void Recv_S2C_Update_Hero(CPacket packet)
    {
        if (null != packet)
        {
            this._prUpdateHero = packet.GetBsonPacket<S2C_Update_Hero>();

            if (this._prUpdateHero.hero_uid == this._selectHeroUid)
            {
                HeroInfo pHeroInfo = HeroInven.Instance.GetHeroInfo(this._prUpdateHero.hero_uid);

                pHeroInfo.level = this._prUpdateHero.level;
                pHeroInfo.exp = this._prUpdateHero.exp;

                for (int i = 0; i < this._slotList.Count; i++)
                {
                    if (this._slotList[i].GetHeroUID() == pHeroInfo.uid)
                    {
                        // Passes true here, while the list fills in this class pass false.
                        this._slotList[i].UpdateCard(pHeroInfo, true);
                    }
                }
                refreshItemCard(_prUpdateHero.count);
            }

            this.ShowExpUseEffect();
        }
    }


    /// <summary>
    /// Stores the new protection time in TownInfo, uses up one of the selected item and reports
    /// success.
    /// </summary>
    private void Recv_S2C_Update_Play_Protect(CPacket packet)
    {
        if (null != packet)
        {
            this._prUpdatePlayProtect = packet.GetBsonPacket<S2C_Update_Play_Protect>();
            TownInfo.Instance.TownInfoData.protective_time_seconds = this._prUpdatePlayProtect.protective_time_seconds;

            refreshItemCard();
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Item_Use_Success"));                    
        }
    }

    /// <summary>
    /// Same pattern for play points, which are stored in UserInfo.
    /// </summary>
    private void Recv_S2C_Update_Play_Point(CPacket packet)
    {
        if (null != packet)
        {
            this._prUpdatePlayPoint = packet.GetBsonPacket<S2C_Update_Play_Point>();
            UserInfo.Instance.UserInfoData.adv_play_point = this._prUpdatePlayPoint.play_point;

            refreshItemCard();
            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Item_Use_Success"));
        }
    }

    /// <summary>
    /// Opening a bag takes one off the selected bag's stack, or removes the bag when it is the last
    /// one, then adds each received item to ItemInven. When AddItem returns false for a uid already
    /// held, the received count is added to the existing entry; for example, 3 held plus 2 received
    /// gives 5.
    /// </summary>
    private void Recv_S2C_Open_Gift_Bag(CPacket packet)
    {
        if (null != packet)
        {
            this._prGiftReceive = packet.GetBsonPacket<S2C_Gift_Receive>();

           
            Get_Consume_Bag[] pContent = this._prGiftReceive.consume_bag;
            

            ItemInfo itemInfo = ItemInven.Instance.GetItemInfo(HeroUIEquipList.Instance.getSelectItemUid);

            if (itemInfo.stack_count > 1)
            {
                itemInfo.stack_count -= 1;
            }
            else
            {
                ItemInven.Instance.RemoveItem(HeroUIEquipList.Instance.getSelectItemUid);
            }
            
            // An empty contents array adds nothing, but the bag is still used up above.
            if (pContent.Length > 0)
            {
                for (int i = 0; i < pContent.Length; ++i)
                {
                    var item = new ItemInfo();
                    item.uid = pContent[i].uid;
                    item.item_table_id = pContent[i].table_id;
                    item.enchant = pContent[i].enchant;
                    item.enchantPoint = pContent[i].enchant_point;
                    item.stack_count = pContent[i].stack_count;

                    if (!ItemInven.Instance.AddItem(item.uid, item))
                    {
                        ItemInven.Instance.GetItemInfo(item.uid).stack_count += item.stack_count;
                    }
                }
            }
            HeroUIEquipList.Instance.RefreshCard();

            if(itemInfo.stack_count <=0)
            {
                HeroUIEquipList.Instance.RemoveItemDisableNewsign(HeroUIEquipList.Instance.getSelectItemUid);
            }
            HeroUIEquipList.Instance.ShowTagNewSigns();
            Debug.Log(string.Format("{0}---{1}", HeroUIEquipList.Instance.getSelectItemUid, this._selectItemUid));

            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Item_Use_Success"));
        }
    }

    /// <summary>
    /// With _sellItemCount at 1, the item's card drops one from its stack, user info is requested
    /// and the new sign is cleared once the stack reaches 0. Otherwise the item is removed from
    /// ItemInven outright, user info is requested and both the hero card and the item list are
    /// refreshed. divestId and amount arrive from the parameters set in OnEquipSell.
    /// </summary>
    private void Execute_HeroEquipSell(int divestId, int amount)
    {
        if (UserInfo.Instance != null && ItemInven.Instance != null)
        {
            // Looked up through HeroUIEquipList's selection, while the card and the removal below
            // use _selectItemUid.
            ItemInfo itemInfo = ItemInven.Instance.GetItemInfo(HeroUIEquipList.Instance.getSelectItemUid);

            if (this._sellItemCount == 1)
            {
                HeroItemCard targetCard = HeroUIEquipList.Instance.GetSlotCard(this._selectItemUid);

                if (targetCard != null)
                {
                    /// - 리소스 갱신 안해줘도 됨
                    targetCard.SubtractStack();
                    UserInfo.Instance.SendUserInfo(false);      /// - 재화 갱신을 위한 패킷 전송
					HeroUIEquipList.Instance.RefreshCard();
                    if (itemInfo.stack_count <= 0)
                    {
                        HeroUIEquipList.Instance.RemoveItemDisableNewsign(this._selectItemUid);
                    }
                }
            }
            else
            {
                /// - EquipInfo 호출 시 갱신이 필요한 리소스
                ItemInven.Instance.RemoveItem(this._selectItemUid);
                UserInfo.Instance.SendUserInfo(false);      /// - 재화 갱신을 위한 패킷 전송
			
                /// - LIstInfo 갱신 필요
                HeroEquipCard slotCard = this.GetHeroEquipSlot(this._selectHeroUid);
                if (slotCard != null)
                {
                    slotCard.RefreshCard();
                }
                HeroUIEquipList.Instance.RefreshCard();
                // The lookup happened before RemoveItem, so itemInfo is non-null whenever the item
                // existed before the sale.
                if (itemInfo != null)
                {
                    HeroUIEquipList.Instance.RemoveItemDisableNewsign(this._selectItemUid);
                }
            }
        }
    }

    /// <summary>
    /// Clears the new sign of each sold item still found in ItemInven, then requests fresh user
    /// info and the whole inventory instead of removing the items locally.
    /// </summary>
    private void Excute_Item_Sell_All(List<int> itemUid)
    {
        if (UserInfo.Instance != null && ItemInven.Instance != null)
        {
            for (int i = 0; i < itemUid.Count; i++)
            {
                ItemInfo itemInfo = ItemInven.Instance.GetItemInfo(itemUid[i]);
                if (itemInfo != null)
                {
                    HeroUIEquipList.Instance.RemoveItemDisableNewsign(itemUid[i]);
                }
            }

            UserInfo.Instance.SendUserInfo(false);

            ItemInven.Instance.Send_C2S_Item_Inven(false);
        }
    } 

    /// <summary>
    /// Consumes count uses of HeroUIEquipList's selected item. A larger stack is reduced, so 5 with
    /// a count of 2 leaves 3. A stack of count or less, such as 2 with a count of 2, is removed
    /// from ItemInven. The item list is refreshed in both cases.
    /// </summary>
    private void refreshItemCard(int count=1)
    {
        var item = ItemInven.Instance.GetItemInfo(HeroUIEquipList.Instance.getSelectItemUid);
        //항목을 사용하고 남은 가격을 지운다.
        if (item.stack_count > count)
        {
            item.stack_count -= count;
        }
        else//항목을 사용하고 남은 가격이 없으면 지운다.
        {
            ItemInven.Instance.RemoveItem(HeroUIEquipList.Instance.getSelectItemUid);
        }
        
        HeroUIEquipList.Instance.RefreshCard();
        // The new sign is cleared only when the item object's own stack_count is 0 or less.
        if (item != null && item.stack_count <= 0)
        {
            HeroUIEquipList.Instance.RemoveItemDisableNewsign(HeroUIEquipList.Instance.getSelectItemUid);
        }
    }

    /// <summary>
    /// Opens the upgrade state for the item. Nothing happens if the uid is 0 or less, the item is
    /// unknown, or any of the three UI instances is missing.
    /// </summary>
    public void OnClickEnchant(int itemUid)
    {
        if (0 < itemUid && HeroUIEquip.Instance != null && TopInfoUI.Instance != null && HeroUIEquipList.Instance != null)
        {
            ItemInfo itemInfo = ItemInven.Instance.GetItemInfo(itemUid);
            if (itemInfo != null)
            {
                HeroUIEquip.Instance.ActiveItem = itemInfo;
                HeroUIEquip.Instance.SwitchState(HeroUIConst.EquipStateType.kStateUp);
            }
        }
    }

    /// <summary>
    /// Opens the inlay state for the item, turns on toggle 6, shows the jewel list and preselects
    /// by the item's Slot value.
    /// </summary>
    public void OnClickInlay(int itemUid)
    {
        if (0 < itemUid && HeroUIEquip.Instance != null && TopInfoUI.Instance != null && HeroUIEquipList.Instance != null)
        {
            ItemInfo itemInfo = ItemInven.Instance.GetItemInfo(itemUid);
            if (itemInfo != null)
            {
                HeroUIEquip.Instance.ActiveItem = itemInfo;
                HeroUIEquip.Instance.SwitchState(HeroUIConst.EquipStateType.kStateInlay);
            }

            int jewelList = 6;
            HeroUIEquipList.Instance._toggles[jewelList].value = true;

            HeroUIEquipList.Instance.OnClickJewelList();

            // Reads the ActiveItem set above, looking it up again in ItemInven to get its Slot.
            HeroUIEquipList.Instance.OnSelectItemInlayDefault(ItemInven.Instance.GetItemInfo(HeroUIEquip.Instance.ActiveItem.uid).Slot);
        }
    }

    /// <summary>
    /// Outside the town equipment content, it returns the manager to the info state. In town
    /// content it closes the panel itself: it calls base.Hide directly, which skips this class's
    /// Hide override and its TownLobbyUI and TopInfoUI handling, then deactivates HeroUIManager and
    /// sets the top bar to the town lobby state.
    /// </summary>
    public void OnClickClose()
    {
        if (HeroUIManager.Instance != null && HeroUIStateInfo.Instance != null)
        {
            /// - 인포창의 영웅 상세정보 끔
            HeroUIEquip.Instance.TurnOffSubState(HeroUIConst.EquipStateSubType.kSubInfoHero);

            if (HeroUIManager.Instance._contentType != HeroUIConst.ContentType.kTownEquip)
            {
                HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kStateInfo);
            }
            else
            {
                HeroUIEquip.Instance.TurnOffSubState(HeroUIConst.EquipStateSubType.kSubList);
                base.Hide();
                HeroUIManager.Instance.gameObject.SetActive(false);
                TopInfoUI.Instance.ChangeState(TopInfoUI.TopInfoUIState.kTownLobby);
            }
        }
        else
        {
            Debug.Log("Not found HeroUIInfo.Instance");
        }
    }

    /// - 가장 얕은 복사로 찾음 ( 슬롯을 교체할때는 카드의 내부정보를 갱신시키므로 굳이 리퍼런스를 넘길 필요가 없음 )
    private HeroEquipCard GetHeroEquipSlot(int heroUid)
    {
        // Returns the first card whose hero uid matches. It returns null for a uid of 0 or less,
        // or when none of the current cards holds that hero, and callers then skip the card
        // refresh.
        if(0 < heroUid)
        {
            int slotTargetHeroUid = 0;
            for (int i = 0; i < this._slotList.Count; i++)
            {
                slotTargetHeroUid = this._slotList[i].GetHeroUID();

                if (heroUid == slotTargetHeroUid)
                {
                    return this._slotList[i];
                }
            }
        }
        return null;
    }

    public void HeroEquipCardCheckMark( int tabNum ) 
    {
        // Passes tabNum to the selected hero's card. It does nothing if no hero is selected or
        // there are no slots.
        if (null != this._slotList && this._slotList.Count > 0 && this._selectHeroUid > 0 )
        {
            for ( int i = 0; i < this._slotList.Count; i ++ )
            {
                if ( null != this._slotList[ i ] && _selectHeroUid == this._slotList[ i ].GetHeroUID() )
                {
                    this._slotList[ i ].EquipCheckMarkShow( tabNum );
                }
            }
        }
    }

    /// - 경험치 회복 이펙트
    public void ShowExpUseEffect()
    {
        ExpUseEffect.SetActive(true);
        ExpHeroEffect.SetActive(true);

        // disableEffect runs by name 1.5 s later. A second call within that time does not extend
        // the effect, because the call already scheduled still hides both effects.
        Invoke("disableEffect", 1.5f);
    }
    void disableEffect()
    {
        ExpUseEffect.SetActive(false);
        ExpHeroEffect.SetActive(false);
    }

    /// <summary>
    /// Waits frame by frame until ItemInven reports IsUpdate, then refreshes the item list. It
    /// keeps waiting for as long as IsUpdate stays false.
    /// </summary>
    IEnumerator RefreshCard()
    {
        while (ItemInven.Instance.IsUpdate == false)
        {
            yield return new WaitForEndOfFrame();
        }

        HeroUIEquipList.Instance.RefreshCard();
    }

    /// <summary>
    /// Result 0 shows the reward according to the selected item's type. Draw-hero items show the
    /// drawn hero card, draw-equip items show the item, and a reward id of 0 shows a plain message
    /// with OnClickOkBtn as its callback. Other item types show a message, request fresh inventory
    /// and user info, and refresh the list once the inventory updates. Results 1 and 2 show their
    /// own messages; 3 is only logged.
    /// </summary>
    public void Recv_S2C_Item_GetGift(CPacket packet)
    {
        if (null != packet)
        {
            S2C_Item_GetGift itemGetGiftPacket = packet.GetBsonPacket<S2C_Item_GetGift>();
            if (null == itemGetGiftPacket)
            {
                NativeDebug.LogError("dont recvive the gift");
            }
            if (itemGetGiftPacket.result == 0)
            {
                NativeDebug.LogError("recvive gift bag is success");
                var itemInfo = ItemInven.Instance.GetItemInfo(HeroUIEquipList.Instance.getSelectItemUid);

                switch (itemInfo.tableData.ItemType)
                {
                    case ItemTypeEnum.kDrawHero:
                        {
                            if (itemGetGiftPacket.rewardId == 0)
                            {
                                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GiftBagOpen"), gameObject, "OnClickOkBtn");
                            }
                            else
                            {
                                HeroTableData pData = HeroTable.GetProperty(itemGetGiftPacket.rewardId);
                                if (null != pData)
                                {
                                    // Hero draws also play that hero's sound.
                                    CommonUI.Instance.TurnOffLight();
                                    CommonUI.Instance.DisplayDrawCard(pData.DataCode, pData.Title, pData.Name, pData.Grade, this, "OnClickOkBtn", CommonUI.LocalEnum.kResultDrawEffect);
                                    SoundManager.Instance.PlayHeroSound(pData.DataCode);
                                
                                }
                            }
                        }
                        break;
                    case ItemTypeEnum.kDrawEquip:
                        {
                            if (itemGetGiftPacket.rewardId == 0)
                            {
                                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GiftBagOpen"), gameObject, "OnClickOkBtn");
                            }
                            else
                            {
                                ItemTableData pData = ItemTable.GetProperty(itemGetGiftPacket.rewardId);
                                if (null != pData)
                                {
                                    // The material count label is hidden first if it is showing,
                                    // so it does not appear with the drawn item.
                                    if (null != CommonUI.Instance._materialItemCount && CommonUI.Instance._materialItemCount.gameObject.activeSelf)
                                    {
                                        CommonUI.Instance._materialItemCount.gameObject.SetActive(false);
                                    }
                                    CommonUI.Instance.DisplayItem(pData.AtlasType, pData.IconID, pData.Name, pData.Grade, itemGetGiftPacket.quality_id,pData.ID);
                                }
                            }
                        }
                        break;
                    default:
                        {
                            MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GiftBagOpen"));
                            ItemInven.Instance.Send_C2S_Item_Inven(false);
                            UserInfo.Instance.SendUserInfo(false); 
                            // The coroutine waits for the inventory requested two lines above
                            // before redrawing the list.
                            StartCoroutine(RefreshCard());
                        }
                        break;
                }                

            }
            else if (itemGetGiftPacket.result == 1)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("NoBag"));
                NativeDebug.LogError("the gift bag isn't exist");
            }
            else if (itemGetGiftPacket.result == 2)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("GiftBagAlreadyOpen"));
            }
            else if (itemGetGiftPacket.result == 3)
            {
                NativeDebug.LogError("the data error");
            }
        }
    }

    /// <summary>
    /// Callback for the gift messages and the draw card. It hides CommonUI if it is active and
    /// reopens the manager in town equipment content.
    /// </summary>
    public void OnClickOkBtn()
    {
        if (CommonUI.Instance.gameObject.activeSelf)
            CommonUI.Instance.Hide();
        
        HeroUIManager.Instance.Show(HeroUIConst.ContentType.kTownEquip);
        
    }

    /// <summary>
    /// Result 0 requests the stone inventory and user info, and shows the success text through
    /// FightRatioUI when it exists. Result 1 and any other result show different messages. The item
    /// info popup is hidden afterwards, whatever the result.
    /// </summary>
    public void Recv_S2C_Item_Stone_Compose(CPacket packet)
    {
        if (null != packet)
        {
            S2C_Item_Stone_Compose itemStoneCombose = packet.GetBsonPacket<S2C_Item_Stone_Compose>();
            if (itemStoneCombose.result == 0)
            {
                ItemInven.Instance.Send_C2S_Item_Stone_Inven();
                UserInfo.Instance.SendUserInfo(false);
				if(FightRatioUI.Instance){					
					FightRatioUI.Instance.SetItemInfo(InGameMessageTable.GetPropertyFromLanguage("Synthesis_Success"));
				}
            }
            else if (itemStoneCombose.result == 1)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Synthesis_Failure"));                
            }
			else
            {
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MaterialWrong"));
    		} 
            if (null != CommonUI.Instance && null != CommonUI.Instance._s4ItemInfoPopup
                && CommonUI.Instance._s4ItemInfoPopup.gameObject.activeSelf)
            {
                CommonUI.Instance._s4ItemInfoPopup.Hide();
            }
        }
    }

    /// <summary>
    /// Same pattern for selling stones, with one failure message for any non-zero result.
    /// </summary>
    public void Recv_S2C_Item_Stone_Sell(CPacket packet)
    {
        if (null != packet)
        {
            S2C_Item_Stone_Sell itemStoneSell = packet.GetBsonPacket<S2C_Item_Stone_Sell>();
            if (itemStoneSell.result == 0)
            {
                ItemInven.Instance.Send_C2S_Item_Stone_Inven();
                UserInfo.Instance.SendUserInfo(false);
                if(FightRatioUI.Instance){					
					FightRatioUI.Instance.SetItemInfo(InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_Sell_Success"));
				}
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("MaterialWrong"));                
            } 
            if (null != CommonUI.Instance && null != CommonUI.Instance._s4ItemInfoPopup
                && CommonUI.Instance._s4ItemInfoPopup.gameObject.activeSelf)
            {
                CommonUI.Instance._s4ItemInfoPopup.Hide();
            }
        }
    }
}
