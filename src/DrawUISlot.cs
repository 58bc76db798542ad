/*
 * Fills one product card in the shop or draw list from a store table row, combined with the
 * player's purchase state held in DrawUI's shop data. Setup is the main entry point. It first
 * decides whether the card is shown at all, based on sell flags, first-time groups, appear order
 * and date windows. It then fills either the normal layout or the first-purchase layout and sets
 * up an event-store stock counter. SetupEventData and SetupCooltimeData are separate entry points
 * that lay discount, bonus and cooldown details over the drawn card. For limited event-store
 * items, a coroutine simulates falling stock; OnEnable restarts it, and OnClickProduct checks it
 * before passing the click on to DrawUI.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System;
using System.Linq;
using System.Text.RegularExpressions;

public class DrawUISlot : MonoBehaviour
{
    #region PUBLIC VARIABLE
    public UILabel _labelName;
    public UILabel _buyCountLabel;
    public UILabel _limitPeriodLabel;
    public UILabel _labelOpenTypeNote;
    
    public UILabel _label_ShopUI_Bonus_After;
    public UILabel _label_ShopUI_Bonus_Before;
    public UILabel _label_ShopUI_Price_After;
    public UILabel _label_ShopUI_Price_Before;
    public UILabel _label_ShopUI_Sale_Persent;
    public UILabel _label_ShopUI_Limit_day;

    public UILabel _label_ShopUI_Vip_Point;
    public UILabel _label_ShopUI_Month_Explain;
    public UILabel _label_ShopUI_Month_Date;

    public UILabel _label_ShopUI_ToolTip_Explain;

    public UILabel _label_ShopUI_Times_Draw;

    public UISprite _iconPriceType;
    public UISprite _productImage;
    public UISprite _productAddItem1;
    public UISprite _productAddItem2;

    public UISprite _iconPresent;

    public UISprite _sp_ShopUI_Bonus_Delete;
    public UISprite _sp_ShopUI_Price_Delete;
    public UISprite _sp_ShopUI_Sale;
    public UISprite _sp_ShopUI_Month_Explain_Bg;
    public UISprite _sp_ShopUI_Month_Date_Bg;

    public UISprite _icon_First_Product01;
    public UISprite _icon_First_Product02;
    public UISprite _icon_First_Product03;

    public UISprite _icon_First_Bouns_Back;
    public UISprite _icon_First_Price_Type;
    public UISprite _icon_First_Bonus_Delete;

    public UILabel _staticLabel_ShopUI_First_Event;

    public UILabel _label_First_Name;
    public UILabel _label_First_Vip_Point;
    public UILabel _label_First_Plus_Before_Count;
    public UILabel _label_First_Plus_After_Count;
    public UILabel _label_First_Event_Date;
    public UILabel _label_First_Product_Detail;
    public UILabel _label_First_Product_Price;
    public UILabel _label_First_Detail_Explain;

    /// <summary>
    /// Two alternative card layouts; once Setup gets past its hide checks, it activates exactly one
    /// of them based on its isFirstType argument.
    /// </summary>
    public GameObject _normalType;
    public GameObject _firstType;

    /// <summary>
    /// The store row most recently passed to Setup. RefreshCard, SetupEventData, the tooltip and
    /// the click handlers all read it, so Setup must have run first.
    /// </summary>
    public StoreTableData _slotData;
    public UIDragCamera _dragCamera;
    public UIAtlas _atlas;
    public UIAtlas _atlas2;
    public UIAtlas _atlas4;
    public UIAtlas _priceTypeAtlas1;
    public UIAtlas _priceTypeAtlas2;

    public UISprite _spriteNew;

    /// <summary>
    /// _isEventStore stores Setup's isEventShop flag. _isEventShopLimitedCount is true only while
    /// EventShopLimitedCount is mid-run, which tells OnEnable that a counter was cut off when the
    /// object was disabled.
    /// </summary>
    bool _isEventStore = false;
    bool _isEventShopLimitedCount = false;
    public UILabel _txtEventStore;
    public UILabel _lblEventStoreCnt;
    /// <summary>
    /// The event-store row matched to this product in Setup. Setup resets it to null each time and
    /// refills it only for limited-stock items.
    /// </summary>
    EventStoreTableData _eventStoreData = null;
    /// <summary>
    /// Simulated remaining stock. It is a float so that small per-second decrements add up between
    /// label updates.
    /// </summary>
    float _eventStoreLimitCnt = 0f;

    #endregion

    #region PRIVATE VARIABLE

    bool isFirstType = false;
    /// <summary>
    /// Index into override_datas for this product. Setup assigns it only for the VIP-limited sell
    /// types 2 to 6; otherwise it keeps its previous value (0 by default). RefreshCard increments
    /// the buy count at this index.
    /// </summary>
    int overrideIndex;

    private System.DateTime _updateTime;

    long _expireTime;
    long expireSeconds;
	
    /// <summary>
    /// Tells CheckPeriod how to treat a date. Start states hide the slot before the date. Limit
    /// states hide it after the date and otherwise write a deadline label. Values are passed as int
    /// and cast back inside CheckPeriod.
    /// </summary>
    private enum PERIODSTATE
    {
        NONE = -1,
        STARTPERIOD,
        LIMITPERIOD,
        FIRSTTIMESTARTPERIOD,
        FIRSTTIMELIMITPERIOD,
    };

    #endregion

    /// <summary>
    /// Unity stops coroutines when a GameObject is disabled, so the flag can still be true here.
    /// The counter is restarted, and it recomputes the stock from server time.
    /// </summary>
    private void OnEnable()
    {
        if (_isEventStore && _isEventShopLimitedCount)
        {
            if (0f < _eventStoreLimitCnt)
                _eventStoreLimitCnt--;

            // The counter is started by name, so it has to be stopped by name. Stopping first
            // keeps two copies from running and subtracting the stock twice.
            StopCoroutine("EventShopLimitedCount");
            StartCoroutine("EventShopLimitedCount");
        }
    }

    /// <summary>
    /// Redraws the card after a purchase without waiting for new server data, by bumping the cached
    /// purchase count and re-running Setup.
    /// </summary>
    public void RefreshCard()
    {
        DrawUI.Instance._prShopUI.override_datas[overrideIndex].buy_count += 1;

        // Setup does nothing unless both arguments are non-null. Passing the card's current camera
        // and flags keeps the drag binding and layout unchanged.
        Setup(_slotData, _dragCamera.draggableCamera, isFirstType, _isEventStore);
    }

	/// <summary>
	/// Setup runs as a series of hide checks followed by a fill of one layout. Each early return
	/// either deactivates the GameObject or leaves it unchanged. Calling it again with the same row
	/// redraws the card from the current shop state.
	/// </summary>
	public void Setup(StoreTableData data, UIDraggableCamera camera, bool isFirstType,bool isEventShop )
	{
        if (data != null && camera != null)
        {
            _slotData = data;
            // Product 3201 is skipped when the global IsAppStore note parses as true. The return
            // comes before any deactivation, so the card keeps whatever it showed before.
            // bool.Parse accepts only "true" or "false" (case-insensitive) and throws on anything
            // else.
            if (_slotData.ID == 3201 && bool.Parse(Table<GlobalTableData>.GetProperty("IsAppStore").StringNote) == true)
            {
                return;
            }
            _dragCamera.draggableCamera = camera;
            this.isFirstType = isFirstType;

            _isEventStore = isEventShop;

            // This runs before the OpenType block updates _labelOpenTypeNote. SetNewSign's check
            // of that label therefore sees the state left by the previous Setup.
            SetNewSign();

            // SellCheck 0 or 2 means the product is off sale: the slot is deactivated and nothing
            // else is drawn.
            if (_slotData.SellCheck == 0 || _slotData.SellCheck == 2)
            {
                gameObject.SetActive(false);
                return;
            }

            // SellType 1 products are hidden when the logged-in user's ui_present flag is false.
            // Without login info, this check is skipped and the product stays.
            if (ClientSocket.Instance.clientLoginInfo != null)
            {
                if (_slotData.SellType == 1 && ClientSocket.Instance.clientLoginInfo.ui_present == false)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }

            // Any match between the player's first_time_group list and this row's FirstTimeGroup
            // hides the card.
            if (DrawUI.Instance._prShopUI.first_time_group != null && DrawUI.Instance._prShopUI.first_time_group.Length > 0)
            {
                for (int i = 0; i < DrawUI.Instance._prShopUI.first_time_group.Length; ++i)
                {
                    if (DrawUI.Instance._prShopUI.first_time_group[i] == _slotData.FirstTimeGroup)
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                }
            }

            // appear_group maps an item group to the lowest appear order still shown. A product is
            // hidden if the stored order is greater than its own. For example, with a stored value
            // of 2, orders 2 and 3 show but order 1 hides. For a group with no entry, or with no
            // map at all, only orders of 1 or less are shown.
            if (DrawUI.Instance._prShopUI.appear_group != null && DrawUI.Instance._prShopUI.appear_group.Count > 0)
            {
                if (DrawUI.Instance._prShopUI.appear_group.ContainsKey(_slotData.ItemGroup))
                {
                    if (DrawUI.Instance._prShopUI.appear_group[_slotData.ItemGroup] > _slotData.AppearOrder)
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                }
                else
                {
                    if (_slotData.AppearOrder > 1)
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                }
            }
            else
            {
                if (_slotData.AppearOrder > 1)
                {
                    gameObject.SetActive(false);
                    return;
                }
            }

			// Hides every discount, bonus-strike and limit widget, so anything SetupEventData or
			// SetupCooltimeData turned on for an earlier product does not carry over.
			InitEventToolUI();
			
            if (!isFirstType)
            {
                _normalType.gameObject.SetActive(true);
                _firstType.gameObject.SetActive(false);
                // Cleared before CheckPeriod runs, because CheckPeriod rewrites this label only
                // for a limit period that has not yet expired.
                _limitPeriodLabel.text = string.Empty;

                // A zero or negative period skips the check. A true result means CheckPeriod has
                // already hidden the slot, so drawing stops there.
                if (_slotData.StartPeriod > 0)
                {
                    if (CheckPeriod(_slotData.StartPeriod, (int)PERIODSTATE.STARTPERIOD))
                        return;
                }

                if (_slotData.LimitPeriod > 0)
                {
                    if (CheckPeriod(_slotData.LimitPeriod, (int)PERIODSTATE.LIMITPERIOD))
                        return;
                }

                if (_labelName != null)
                {
                    if (!string.IsNullOrEmpty(_slotData.Name))
                    {
                        _labelName.text = _slotData.Name;

                        // The name gradient's bottom colour depends on which draw icon is sold.
                        // Any other icon keeps the gradient the label already had, possibly one
                        // set for a previous product.
                        if (_slotData.SellItemIcon == "item_draw_1" || _slotData.SellItemIcon == "item_draw_2")
                        {
                            _labelName.gradientBottom = new Color32(246, 64, 64, 255);
                        }
                        else if (_slotData.SellItemIcon == "item_draw_3")
                        {
                            _labelName.gradientBottom = new Color32(0, 168, 255, 255);
                        }

                        else if (_slotData.SellItemIcon == "item_draw_4" || _slotData.SellItemIcon == "item_draw_5" || _slotData.SellItemIcon == "item_draw_6")
                        {
                            _labelName.gradientBottom = new Color32(224, 67, 238, 255);
                        }
                    }
                    else
                    {
                        _labelName.text = string.Empty;
                    }
                }

                // The VIP point label is hidden in both branches.
                if (_label_ShopUI_Vip_Point != null && _slotData.Tap == 4)
                {
                    _label_ShopUI_Vip_Point.gameObject.SetActive(false);
                }

                else if (_label_ShopUI_Vip_Point != null)
                {
                    _label_ShopUI_Vip_Point.gameObject.SetActive(false);
                }

                // The bonus line sits at y -105. SetupEventData moves it up to -93 when it adds an
                // event bonus line. Tap 1 uses the gold wording of the bonus text.
                if (_slotData.BonusCount > 0)
                {
                    _label_ShopUI_Bonus_Before.gameObject.SetActive(true);
                    _label_ShopUI_Bonus_Before.transform.localPosition = new Vector3(0, -105, 0);

                    if (_slotData.Tap == 1)
                    {
                        _label_ShopUI_Bonus_Before.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_Bonus_Label_Gold"), _slotData.BonusCount.ToString("N0"));
                    }
                    else
                    {
                        _label_ShopUI_Bonus_Before.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_Bonus_Label"), _slotData.BonusCount.ToString("N0"));
                    }
                }
                else 
                {
                    _label_ShopUI_Bonus_Before.gameObject.SetActive(false);
                }

                // StateType 0 hides both the present icon and the sale badge, 1 shows the present
                // icon, and 2 shows the sale badge. Types 3 and 4 leave both as they are, and any
                // other value is only logged.
                if (0 <= _slotData.StateType)
                {
                    switch (_slotData.StateType)
                    {
                        case 0:
                            _iconPresent.gameObject.SetActive(false);
                            _sp_ShopUI_Sale.gameObject.SetActive(false);
                            break;

                        case 1:
                            _iconPresent.gameObject.SetActive(true);
                            break;

                        case 2:
                            _sp_ShopUI_Sale.gameObject.SetActive(true);
                            break;

                        case 3:
                            break;

                        case 4:
                            break;

                        default:
                            Debug.Log(string.Format("Not found state : [{0}]", _slotData.StateType));
                            break;

                    }
                }

                // The remaining-purchase label appears only for products with a positive BuyType.
                // Without a BuyType the label is blanked; when no override entry matches, it is
                // left as it was.
                if (_buyCountLabel != null)
                {
                    if (_slotData.BuyType > 0 && DrawUI.Instance._prShopUI != null)
                    {
                        // Scans the first count entries of override_datas for this product.
                        // Products 6003 and 6004 never show a count.
                        for (int i = 0; i < DrawUI.Instance._prShopUI.count; ++i)
                        {
                            if (DrawUI.Instance._prShopUI.override_datas[i].id == _slotData.ID)
                            {
                                if (_slotData.id == 6003 || _slotData.id == 6004)
                                {
                                    _buyCountLabel.gameObject.SetActive(false);
                                }
                                else
                                {
                                    if (_slotData.SellType == 0 || _slotData.SellType == 1)
                                    {
                                        // Remaining equals BuyCount minus the purchases made. For
                                        // example, BuyCount 3 with buy_count 1 shows 2 of 3. At 0
                                        // remaining with DeleteCheck 1, the card is hidden. A
                                        // negative remainder writes nothing here and moves on to
                                        // the sell-type 2–6 test.
                                        if (_slotData.BuyCount - DrawUI.Instance._prShopUI.override_datas[i].buy_count >= 0)
                                        {
                                            _buyCountLabel.gameObject.SetActive(true);
                                            _buyCountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DrawUISlot_BuyCount_Label"), (_slotData.BuyCount - DrawUI.Instance._prShopUI.override_datas[i].buy_count), _slotData.BuyCount);

                                            if ((_slotData.BuyCount - DrawUI.Instance._prShopUI.override_datas[i].buy_count) == 0 && _slotData.DeleteCheck == 1)
                                            {
                                                gameObject.SetActive(false);
                                                return;
                                            }
                                            // Scanning continues, so with duplicate IDs the label
                                            // holds the text from the last matching entry.
                                            continue;
                                        }
                                    }
                                    // For these sell types, the limit comes from the player's VIP
                                    // grade row instead of BuyCount, with one column for each sell
                                    // type. For example, a VIP limit of 5 with 2 bought shows 3 of
                                    // 5.
                                    if (_slotData.SellType == 2 || _slotData.SellType == 3 || _slotData.SellType == 4 || _slotData.SellType == 5 || _slotData.SellType == 6)
                                    {
                                        int vip_Grade = UserInfo.Instance.GetVipGrade();
                                        VipTableData vip_Data = VipTable.GetPropertyFromGrade(vip_Grade);
                                        int buy_Count = 0;
                                        switch (_slotData.SellType)
                                        {
                                            case 2:
                                                buy_Count = vip_Data.KeyBuyCount;
                                                break;
                                            case 3:
                                                buy_Count = vip_Data.PlunderBuyCount;
                                                break;
                                            case 4:
                                                buy_Count = vip_Data.TeamBuyCount;
                                                break;
                                            case 5:
                                                buy_Count = vip_Data.ArenaBuyCount;
                                                break;
                                            case 6:
                                                buy_Count = vip_Data.FragmentBuyCount;
                                                break;
                                        }
                                        if (DrawUI.Instance._prShopUI.override_datas[i].id == _slotData.ID)
                                        {
                                            // Recorded so that RefreshCard increments this entry's
                                            // purchase count.
                                            overrideIndex = i;
                                            _buyCountLabel.gameObject.SetActive(true);
                                            _buyCountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DrawUISlot_BuyCount_Label"), buy_Count - DrawUI.Instance._prShopUI.override_datas[i].buy_count, buy_Count);
                                            break;
                                        }
                                        else
                                        {
                                            _buyCountLabel.gameObject.SetActive(true);
                                            _buyCountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DrawUISlot_BuyCount_Label"), buy_Count, buy_Count);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        _buyCountLabel.text = string.Empty;
                    }
                }

                // The product sprite comes from _atlas by name. The two add-word sprites are set
                // only when the product image is assigned.
                if (_productImage != null)
                {
                    _productImage.atlas = _atlas;
                    _productImage.spriteName = _slotData.SellItemIcon;
                    _productAddItem1.spriteName = _slotData.AddWordIcon1;
                    _productAddItem2.spriteName = _slotData.AddWordIcon2;
                }

                // The heart icon uses the second price atlas and every other name uses the first.
                // A name containing "icon_box_" hides the price icon instead.
                if (_iconPriceType != null && !string.IsNullOrEmpty(_slotData.PriceItemIcon))
                {
                    _iconPriceType.gameObject.SetActive(true);

                    if (_slotData.PriceItemIcon == "icon_lobby_heart")
                    {
                        _iconPriceType.atlas = _priceTypeAtlas2;
                        _iconPriceType.spriteName = _slotData.PriceItemIcon;
                    }
                    else if (_slotData.PriceItemIcon.Contains("icon_box_"))
                    {
						_iconPriceType.gameObject.SetActive(false);
					}
                    else
                    {
                        _iconPriceType.atlas = _priceTypeAtlas1;
                        _iconPriceType.spriteName = _slotData.PriceItemIcon;
                    }
                }

                if (_slotData.OpenType == 1)
                {
                    // OpenType 1 locks the product until the player's cleared adventure index
                    // reaches OpenTypeNote. While locked, the unlock note replaces the price.
                    if (UserInfo.Instance.UserInfoData.adv_clear_index < _slotData.OpenTypeNote)
                    {
                        _labelOpenTypeNote.gameObject.SetActive(true);
                        // Every digit is stripped from the stage name. Then only the first '-' in
                        // the whole formatted label, template text included, is deleted. For
                        // example, "Cave 3-2" becomes "Cave -", and that dash then goes if the
                        // template has no earlier one.
                        string stageName = System.Text.RegularExpressions.Regex.Replace(Table<AdventureRewardTableData>.GetProperty(_slotData.OpenTypeNote).Name, @"\d", string.Empty);
                        _labelOpenTypeNote.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_OpenType_Label"), stageName);

                        int removeIndex = _labelOpenTypeNote.text.IndexOf("-");
                        if (removeIndex != -1)
                        {
							_labelOpenTypeNote.text = _labelOpenTypeNote.text.Remove(removeIndex, 1);
						}
						
						_label_ShopUI_Price_Before.gameObject.SetActive(false);
						_iconPriceType.gameObject.SetActive(false);
                    }
                    else
                    {
                        _labelOpenTypeNote.gameObject.SetActive(false);

						// Both the draw-count and price labels are turned back on here, since the
						// locked branch hid the price.
						_label_ShopUI_Times_Draw.gameObject.SetActive(true);
						_label_ShopUI_Price_Before.gameObject.SetActive(true);
						
                        // Itemtype 2 products are checked against their purchase limit before a
                        // price is shown.
                        if (_slotData.Itemtype == 2)
                        {
                            for (int i = 0; i < DrawUI.Instance._prShopUI.override_datas.Length; ++i)
                            {
                                if (DrawUI.Instance._prShopUI.override_datas[i].id == _slotData.ID)
                                {

                                    // Once the purchases made reach BuyCount, the card reads free,
                                    // and the limit line shows either the box message (BuyType 3)
                                    // or the full-limit message. The scan stops at that entry.
                                    if (DrawUI.Instance._prShopUI.override_datas[i].buy_count >= _slotData.BuyCount)
                                    {
										_iconPriceType.gameObject.SetActive(false);

										if (_slotData.BuyType == 3)
                                        {
                                            _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Free");
                                            _label_ShopUI_Limit_day.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                                        }

                                        else
                                        {
                                            _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Free");
                                            _label_ShopUI_Limit_day.text = InGameMessageTable.GetPropertyFromLanguage("ShopUI_BuyCount_Full");
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        if (_slotData.priceItemCount == 0)
                                        {
                                            _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Free");
                                            _label_ShopUI_Limit_day.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                                        }
                                        else
                                        {
                                            // The price rises with each purchase: the base
                                            // priceItemCount plus DrawUI's count of times bought
                                            // multiplied by PriceAddCount. For example, 100 + 2 ×
                                            // 50 shows 250.
                                            _label_ShopUI_Price_Before.text = (_slotData.priceItemCount + (DrawUI.Instance.GetItemBuyTimes(_slotData.ID) * _slotData.PriceAddCount)).ToString();
                                        }
                                    }
                                }
                            }
                        }

                        else
                        {
                            // Same free-or-rising price rule as above, without the purchase-limit
                            // check.
                            if (_slotData.priceItemCount == 0)
                            {
                                _label_ShopUI_Price_Before.gameObject.SetActive(true);
                                _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Free");
                                _label_ShopUI_Limit_day.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                            }
                            else
                            {
                                _label_ShopUI_Price_Before.text = (_slotData.priceItemCount + (DrawUI.Instance.GetItemBuyTimes(_slotData.ID) * _slotData.PriceAddCount)).ToString();
                            }
                        }
                    }
                }
                else if (_slotData.OpenType == 0)
                {
                    // OpenType 0 products are never locked, so the unlock note is hidden.
                    _labelOpenTypeNote.gameObject.SetActive(false);

                    if (_label_ShopUI_Price_Before != null)
                    {
                        _label_ShopUI_Price_Before.gameObject.SetActive(true);
                        // A positive priceItemID means the price is paid in an in-game item;
                        // otherwise the real-money price is shown.
                        if (_slotData.priceItemID > 0 && _slotData.priceItemCount >= 0)
                        {
                            if (_slotData.priceItemCount == 0)
                            {
                                // A zero item price always reads as free. The matching override
                                // entry only decides the limit-line text: the full-limit message
                                // appears when the product is bought out and BuyType is not 3.
                                for (int i = 0; i < DrawUI.Instance._prShopUI.override_datas.Length; ++i)
                                {
                                    if (DrawUI.Instance._prShopUI.override_datas[i].id == _slotData.ID)
                                    {

                                        if (DrawUI.Instance._prShopUI.override_datas[i].buy_count >= _slotData.BuyCount)
                                        {
                                            if (_slotData.BuyType == 3)
                                            {
                                                _label_ShopUI_Price_Before.gameObject.SetActive(true);
                                                _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Free");
                                                _label_ShopUI_Limit_day.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                                            }

                                            else
                                            {
                                                _label_ShopUI_Price_Before.gameObject.SetActive(true);
                                                _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Free");
                                                _label_ShopUI_Limit_day.text = InGameMessageTable.GetPropertyFromLanguage("ShopUI_BuyCount_Full");
                                            }
                                            break;
                                        }
                                        else
                                        {
                                            _label_ShopUI_Price_Before.gameObject.SetActive(true);
                                            _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Free");
                                            _label_ShopUI_Limit_day.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                _label_ShopUI_Price_Before.text = (_slotData.priceItemCount + (DrawUI.Instance.GetItemBuyTimes(_slotData.ID) * _slotData.PriceAddCount)).ToString();
                            }
                        }
                        else
                        {
                            // The real-money price uses CashWon when the device language is Korean
                            // and CashDollar otherwise. "N0" adds thousands separators according
                            // to the current culture.
                            if (Application.systemLanguage == SystemLanguage.Korean)
                            {
                                _label_ShopUI_Price_Before.text = _slotData.CashWon.ToString("N0");
                            }
                            else
                            {
                                _label_ShopUI_Price_Before.text = _slotData.CashDollar.ToString("N0");
                            }
                        }
                    }
                }

                // EventType 3 products always show their explanation, and show the date widgets
                // only when DrawUI reports the monthly package as bought.
                if (_slotData.EventType == 3)
                {
                    if (_sp_ShopUI_Month_Explain_Bg != null)
                    {
                        _sp_ShopUI_Month_Explain_Bg.gameObject.SetActive(true);
                    }
                    if (_label_ShopUI_Month_Explain != null)
                    {
                        _label_ShopUI_Month_Explain.gameObject.SetActive(true);
                    }
                    if (DrawUI.Instance._isBuyMonthPackage == true)
                    {
                        if (_sp_ShopUI_Month_Date_Bg != null)
                        {
                            _sp_ShopUI_Month_Date_Bg.gameObject.SetActive(true);
                        }
                        if (_label_ShopUI_Month_Date != null)
                        {
                            _label_ShopUI_Month_Date.gameObject.SetActive(true);
                            if (DrawUI.Instance._tempMonthPackageItem != null)
                            {
                                // Starts ExpireTime with the held package's expire_time, narrowed
                                // to int.
                                StartCoroutine(ExpireTime((int)DrawUI.Instance._tempMonthPackageItem.expire_time));
                            }
                        }
                    }
                    else
                    {
                        if (_sp_ShopUI_Month_Date_Bg != null)
                        {
                            _sp_ShopUI_Month_Date_Bg.gameObject.SetActive(false);
                        }
                        if (_label_ShopUI_Month_Date != null)
                        {
                            _label_ShopUI_Month_Date.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    // Other products show the date label only while the inventory holds their
                    // first sold item, using that item's expire_time; otherwise all monthly
                    // widgets are hidden.
                    if (ItemInven.Instance.GetItem(_slotData.SellItemID_1) != null)
                    {
                        _label_ShopUI_Month_Date.gameObject.SetActive(true);
                        StartCoroutine(ExpireTime((int)ItemInven.Instance.GetItem(_slotData.SellItemID_1).expire_time));
                    }
                    else
                    {
                        if (_sp_ShopUI_Month_Date_Bg != null)
                        {
                            _sp_ShopUI_Month_Date_Bg.gameObject.SetActive(false);
                        }
                        if (_sp_ShopUI_Month_Explain_Bg != null)
                        {
                            _sp_ShopUI_Month_Explain_Bg.gameObject.SetActive(false);
                        }
                        if (_label_ShopUI_Month_Date != null)
                        {
                            _label_ShopUI_Month_Date.gameObject.SetActive(false);
                        }
                        if (_label_ShopUI_Month_Explain != null)
                        {
                            _label_ShopUI_Month_Explain.gameObject.SetActive(false);
                        }
                    }
                }


                if (_label_ShopUI_ToolTip_Explain != null)
                {
                    _label_ShopUI_ToolTip_Explain.text = _slotData.ToolTip;
                }

                // Itemtype 1 uses the five-times label and every other type uses the one-times
                // label.
                if (_slotData.Itemtype == 1)
                {
                    _label_ShopUI_Times_Draw.text = InGameMessageTable.GetPropertyFromLanguage("DrawUISlot_5_Times_Label");
                }
                else
                {
                    _label_ShopUI_Times_Draw.text = InGameMessageTable.GetPropertyFromLanguage("DrawUISlot_1_Times_Label");
                }

                // While the product is still locked, the draw-count label that was just set is
                // blanked.
                if (_slotData.OpenType == 1)
                {
                    if (UserInfo.Instance.UserInfoData.adv_clear_index < _slotData.OpenTypeNote)
                    {
                        _label_ShopUI_Times_Draw.text = string.Empty;
                    }
                }
            }
            else if (isFirstType)
            {
                // The first-purchase layout replaces the normal one. It also clears the deadline
                // label before its own period checks.
                _normalType.gameObject.SetActive(false);
                _firstType.gameObject.SetActive(true);
                _limitPeriodLabel.text = string.Empty;

                if (_slotData.FirstTimeType == 1)
                {
                    // First-purchase date windows are checked only when FirstTimeType is 1; any
                    // other value shows the card without date limits.
                    if (_slotData.FirstTimeStartPeriod > 0)
                    {
                        if (CheckPeriod(_slotData.FirstTimeStartPeriod, (int)PERIODSTATE.FIRSTTIMESTARTPERIOD))
                            return;
                    }

                    if (_slotData.FirstTimeLimitPeriod > 0)
                    {
                        if (CheckPeriod(_slotData.FirstTimeLimitPeriod, (int)PERIODSTATE.FIRSTTIMELIMITPERIOD))
                            return;
                    }
                }
                
                if (_staticLabel_ShopUI_First_Event != null)
                {
                    _staticLabel_ShopUI_First_Event.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_ShopUI_First_Event");
                }

                if (_label_First_Name != null)
                {
                    if (!string.IsNullOrEmpty(_slotData.Name))
                    {
                        _label_First_Name.text = _slotData.Name;
                    }
                    else
                    {
                        _label_First_Name.text = string.Empty;
                    }
                }

                if (_icon_First_Price_Type != null && !string.IsNullOrEmpty(_slotData.PriceItemIcon))
                {
                    _icon_First_Price_Type.spriteName = _slotData.PriceItemIcon;
                }

                // Each of the three product icons takes a different sell icon from _atlas. Every
                // icon that is present sets the shared add-word sprites to the same values again.
                if (_icon_First_Product01 != null)
                {
                    _icon_First_Product01.atlas = _atlas;
                    _icon_First_Product01.spriteName = _slotData.SellItemIcon;
                    _productAddItem1.spriteName = _slotData.AddWordIcon1;
                    _productAddItem2.spriteName = _slotData.AddWordIcon2;
                }
                if (_icon_First_Product02 != null)
                {
                    _icon_First_Product02.atlas = _atlas;
                    _icon_First_Product02.spriteName = _slotData.SellItemIcon_2;
                    _productAddItem1.spriteName = _slotData.AddWordIcon1;
                    _productAddItem2.spriteName = _slotData.AddWordIcon2;
                }
                if (_icon_First_Product03 != null)
                {
                    _icon_First_Product03.atlas = _atlas;
                    _icon_First_Product03.spriteName = _slotData.SellItemIcon_3;
                    _productAddItem1.spriteName = _slotData.AddWordIcon1;
                    _productAddItem2.spriteName = _slotData.AddWordIcon2;
                }

                if(_label_First_Detail_Explain != null)
                {
                    _label_First_Detail_Explain.text = _slotData.ToolTip;
                }

                if (_label_First_Vip_Point != null)
                {
                    // The VIP point text is filled from CashWon, not from a separate point field.
                    _label_First_Vip_Point.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_Vip_Point"), _slotData.CashWon);
                }

                if (_label_First_Plus_Before_Count != null)
                {
                    // Same bonus placement as in the normal layout. This layout always uses the
                    // non-gold wording.
                    if (_slotData.BonusCount > 0)
                    {
                        _label_First_Plus_Before_Count.gameObject.SetActive(true);
                        _label_First_Plus_Before_Count.gameObject.transform.localPosition = new Vector3(0, -105, 0);
                        _label_First_Plus_Before_Count.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_Bonus_Label"), _slotData.BonusCount.ToString("N0"));
                    }
                    else
                    {
                        _label_First_Plus_Before_Count.gameObject.SetActive(false);
                    }
                }

                if (_label_First_Product_Price != null)
                {
                    // Unlike the normal layout, a zero item price here falls back to the cash
                    // price instead of showing free.
                    if (_slotData.priceItemID > 0 && _slotData.priceItemCount > 0)
                    {
                        _label_First_Product_Price.text = _slotData.priceItemCount.ToString("N0");
                    }
                    else
                    {
                        if (Application.systemLanguage == SystemLanguage.Korean)
                        {
                            _label_First_Product_Price.text = _slotData.CashWon.ToString("N0");
                        }
                        else
                        {
                            _label_First_Product_Price.text = _slotData.CashDollar.ToString("N0");
                        }
                    }
                }
            }

            // Every Setup stops any running stock counter and clears the event data, so a reused
            // card never keeps another product's counter.
            StopCoroutine("EventShopLimitedCount");
            _eventStoreData = null;

            _isEventShopLimitedCount = false;

            if (_txtEventStore != null && _lblEventStoreCnt != null)
            {
                _txtEventStore.gameObject.SetActive(false);
                _lblEventStoreCnt.gameObject.SetActive(false);

                // The counter is shown only for event-store products whose event row has both a
                // positive maximum and a positive starting count. The lookup fills _eventStoreData
                // through its out parameter.
                if (_isEventStore == true && DrawUI.Instance != null &&
                    DrawUI.Instance.GetEventShopDataFromID(data.id, out _eventStoreData) == true &&
                    _eventStoreData != null && 0 < _eventStoreData.BuyLimitMax && 0 < _eventStoreData.BuyLimitCount)
                {
                    //한정판매 아이템
                    string propString = string.Empty;
                    propString = InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_LimitedEdition");
                    // The counter starts only if the limited-edition text exists in the message
                    // table; otherwise both labels stay hidden.
                    if (!string.IsNullOrEmpty(propString))
                    {
                        _txtEventStore.text = propString;
                        _txtEventStore.gameObject.SetActive(true);
                        
                        StopCoroutine("EventShopLimitedCount");
                        StartCoroutine("EventShopLimitedCount");
                    }
                }
            }

            // Only Itemtype 2 products keep the New sign that SetNewSign set at the start of
            // Setup.
            if (_slotData.Itemtype != 2)
            {
                
                _spriteNew.gameObject.SetActive(false);
            }

		}
	}

    /// <summary>
    /// Simulates stock selling out in real time. It starts from the event row's count as of its
    /// UpdateTime and subtracts at BuyLimitRate units per hour until nothing is left.
    /// </summary>
    IEnumerator EventShopLimitedCount()
    {
        if (_isEventStore == true)
        {
            _isEventShopLimitedCount = true;
            long timeNow = GameUtil.GetServerTimeToSeconds();
            // The hourly rate becomes a per-second rate. For example, BuyLimitRate 360 gives 0.1
            // per second.
            float buyPerSec = _eventStoreData.BuyLimitRate / 3600f;
            _eventStoreLimitCnt = _eventStoreData.BuyLimitCount;
            int maxCountNum = _eventStoreData.BuyLimitMax;
            // Both numbers are padded to nine characters so the label keeps a steady width as the
            // count shrinks.
            string maxCountStr = maxCountNum.ToString("N0").PadLeft(9, ' ');

            // Catches up for the time that has passed since the server's snapshot. For example, a
            // count of 500, 1000 seconds elapsed and 0.1 per second starts the display at 400.
            _eventStoreLimitCnt -= (timeNow - _eventStoreData.UpdateTime) * buyPerSec;
            _lblEventStoreCnt.text = string.Format("({0} / {1})", ((int)_eventStoreLimitCnt).ToString("N0").PadLeft(9, ' '), maxCountStr);
            _lblEventStoreCnt.gameObject.SetActive(true);
            System.Random rnd = new System.Random();
            int rndNum = 0;
            // Waits are random from 1 to 6 seconds, since Next's upper bound is exclusive, so the
            // stock falls in uneven steps. Each step subtracts the seconds waited times the
            // per-second rate. The loop ends once the truncated count is 0 or below, and the label
            // then switches to the expired text.
            while (0 < (int)_eventStoreLimitCnt)
            {
                rndNum = rnd.Next(1, 7);
                yield return new WaitForSeconds(rndNum);
                _eventStoreLimitCnt -= rndNum * buyPerSec;
                _lblEventStoreCnt.text = string.Format("({0} / {1})", ((int)_eventStoreLimitCnt).ToString("N0").PadLeft(9, ' '), maxCountStr);
            }
            _lblEventStoreCnt.text = InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_Expire");
        }
        // Reached only when the counter finishes or is skipped. If the object is disabled
        // mid-loop, Unity ends the coroutine before this line, which is what OnEnable checks for.
        _isEventShopLimitedCount = false;
        yield break;
    }

    /// <summary>
    /// Hides every widget that SetupEventData can show, in both layouts, skipping any field that is
    /// not assigned.
    /// </summary>
    public void InitEventToolUI()
    {
        if (_label_ShopUI_Price_After != null)
        {
            _label_ShopUI_Price_After.gameObject.SetActive(false);
        }
        if (_sp_ShopUI_Price_Delete != null)
        {
            _sp_ShopUI_Price_Delete.gameObject.SetActive(false);
        }
        if (_label_ShopUI_Bonus_After != null)
        {
            _label_ShopUI_Bonus_After.gameObject.SetActive(false);
        }
        if (_sp_ShopUI_Bonus_Delete != null)
        {
            _sp_ShopUI_Bonus_Delete.gameObject.SetActive(false);
        }
        if (_label_ShopUI_Sale_Persent != null)
        {
            _label_ShopUI_Sale_Persent.gameObject.SetActive(false);
        }
        if (_sp_ShopUI_Sale != null)
        {
            _sp_ShopUI_Sale.gameObject.SetActive(false);
        }
        if (_label_ShopUI_Limit_day != null)
        {
            _label_ShopUI_Limit_day.gameObject.SetActive(false);
        }

        if (_label_First_Plus_After_Count != null)
        {
            _label_First_Plus_After_Count.gameObject.SetActive(false);
        }

        if (_icon_First_Bonus_Delete != null)
        {
            _icon_First_Bonus_Delete.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks the period.
    /// </summary>
    /// <returns><c>true</c>, if the slot was hidden, <c>false</c> otherwise.</returns>
    /// <param name="period">Period.</param>
    public bool CheckPeriod(int period, int state)
    {
        // A period of 1 passes with no check, and values of 99999999 or more are ignored. Both
        // cases return false, so the slot stays as Setup left it.
        if (period == 1)
        {
        }
        else if (period < 99999999)
        {
            System.DateTime now = System.DateTime.Now;
            System.DateTime selectedTime;

            // The first six digits are read as YYMMDD and expanded to that day at 23:59:59 in the
            // 2000s. The value needs at least six digits or Substring throws.
            string periodString = period.ToString();
            periodString = string.Format("20{0}-{1}-{2} 23:59:59", periodString.Substring(0, 2), periodString.Substring(2, 2), periodString.Substring(4, 2));

            selectedTime = System.DateTime.ParseExact(periodString, "yyyy-MM-dd HH:mm:ss",System.Globalization.CultureInfo.InvariantCulture);

            switch ((PERIODSTATE)state)
            {
                case PERIODSTATE.STARTPERIOD:
                case PERIODSTATE.FIRSTTIMESTARTPERIOD:
                    // Start dates are compared with midnight at the beginning of that day, using
                    // the device's local clock, so the product appears from the first moment of
                    // the date.
                    if (now >= selectedTime.Date)
                    {
                        this.gameObject.SetActive(true);
                    }
                    else
                    {
                        this.gameObject.SetActive(false);
                        return true;
                    }
                    break;
                case PERIODSTATE.LIMITPERIOD:
                case PERIODSTATE.FIRSTTIMELIMITPERIOD:
                    // Limit dates include the whole day up to 23:59:59. While the date is still
                    // valid, the deadline label shows its month and day.
                    if (now <= selectedTime)
                    {
                        _limitPeriodLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_limitPeriodLabel2"), selectedTime.Month, selectedTime.Day);
                    }
                    else
                    {
                        this.gameObject.SetActive(false);
                        return true;
                    }

                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// Lays event discount and bonus details over a drawn card. It never hides anything, so it
    /// relies on InitEventToolUI in Setup having cleared the previous state.
    /// </summary>
    public void SetupEventData(Normal_Event data)
    {
        //할인
        if (data.sale_percent > 0)
        {
            // Any positive sale percent shows the sale badge with the percent text, for example
            // "20%".
            if (_sp_ShopUI_Sale != null)
            {
                _sp_ShopUI_Sale.gameObject.SetActive(true);
            }
            if (_label_ShopUI_Sale_Persent != null)
            {
                _label_ShopUI_Sale_Persent.gameObject.SetActive(true);
                _label_ShopUI_Sale_Persent.text = data.sale_percent.ToString() + "%";
            }
        }

        //가격
        if (data.sale_count > 0)
        {
            if (_sp_ShopUI_Sale != null)
            {
                _sp_ShopUI_Sale.gameObject.SetActive(true);
            }
            if (_sp_ShopUI_Price_Delete != null)
            {
                _sp_ShopUI_Price_Delete.gameObject.SetActive(true);
            }
            if (_label_ShopUI_Price_After != null)
            {
                _label_ShopUI_Price_After.gameObject.SetActive(true);
                // With a sale count, Price_Before shows sale_count and Price_After shows the
                // table's priceItemCount, with the strike sprite turned on.
                _label_ShopUI_Price_Before.text = data.sale_count.ToString();
                _label_ShopUI_Price_After.text = _slotData.priceItemCount.ToString();
            }
        }
        if (data.bonus_count > 0 && _slotData.BonusCount >= 0)
        {
            if (_sp_ShopUI_Bonus_Delete != null)
            {
                // The strike over the original bonus appears only when the product has a bonus of
                // its own; the event bonus line is added either way.
                if (_slotData.BonusCount > 0)
                {
                    _sp_ShopUI_Bonus_Delete.gameObject.SetActive(true);
                }
            }
            if (_label_ShopUI_Bonus_Before.gameObject.activeSelf == true)
            {
                // Moves the original bonus line from -105 up to -93 to make room for the event
                // bonus line.
                _label_ShopUI_Bonus_Before.transform.localPosition = new Vector3(0, -93, 0);
            }
            if (_label_ShopUI_Bonus_After != null)
            {
                _label_ShopUI_Bonus_After.gameObject.SetActive(true);
                _label_ShopUI_Bonus_After.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_Bonus_Label"), data.bonus_count.ToString("N0"));
            }

            // Repeats the same bonus overlay on the first-purchase layout's widgets, so both
            // layouts are updated whichever one is active.
            if (_icon_First_Bonus_Delete != null)
            {
                _icon_First_Bonus_Delete.gameObject.SetActive(true);
            }
            if (_label_First_Plus_Before_Count.gameObject.activeSelf == true)
            {
                _label_First_Plus_Before_Count.transform.localPosition = new Vector3(0, -93, 0);
            }
            if (_label_First_Plus_After_Count != null)
            {
                _label_First_Plus_After_Count.gameObject.SetActive(true);
                _label_First_Plus_After_Count.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_Bonus_Label"), data.bonus_count.ToString("N0"));
            }
        }
    }

    /// <summary>
    /// Registers this card as DrawUI's active slot, then either forwards the product ID to DrawUI
    /// or shows a sold-out message.
    /// </summary>
    public void OnClickProduct()
    {
        DrawUI.Instance.ActiveShopSlot = this;

        if (DrawUI.Instance != null)
        {
            // Normal products always go through. Because zero and positive counts both pass, an
            // event-store product is refused only when its simulated count has dropped below zero.
            if (_isEventStore == false || _eventStoreLimitCnt == 0f || (0f < _eventStoreLimitCnt))
            {
                DrawUI.Instance.OnClickProduct(_slotData.ID);
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_SoldOut"));
            }
        }

        // Refreshes the New sign after the click from the current shop override and cooldown data.
        SetNewSign();
    }

	/// <summary>
	/// Shows a cooldown-gated free offer: the price reads free, and a positive cool_time hides the
	/// price icon and starts ExpireTime with that value.
	/// </summary>
	public void SetupCooltimeData(int cool_time)
	{
		_label_ShopUI_Limit_day.gameObject.SetActive(true);
		_label_ShopUI_Price_Before.gameObject.SetActive(true);
        _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Free");

        if (cool_time > 0)
		{
			if (_iconPriceType != null)
			{
				_iconPriceType.gameObject.SetActive(false);
			}
			
			if (_label_ShopUI_Limit_day != null)
			{
				_label_ShopUI_Limit_day.gameObject.SetActive(true);
				StopCoroutine(ExpireTime(cool_time));

				// Unity cannot start a coroutine on an inactive GameObject, so the timer starts
				// only while the card is active.
				if (gameObject.activeSelf)
				{
					StartCoroutine(ExpireTime(cool_time));
				}
			}
		}
	}
	
    public void Reset()
    {
        // Marks the expire time as unset with -1.
        _expireTime = -1;
    }

    private IEnumerator ExpireTime(int coolTime)
    {
		yield break;
    }

    /// <summary>
    /// Pressing shows the product's tooltip text in a message box.
    /// </summary>
    public void OnPressToolTip()
    {
        MessageBoxUI.Instance.PushMessageBox(_slotData.ToolTip);
    }

    public void OnReleaseToolTip()
    {

    }

    /// <summary>
    /// Decides the New badge for products 6002, 6003 and 6004 by combining this product's override
    /// entry, its cooldown entry and the player's adventure progress; other products are left
    /// untouched.
    /// </summary>
    public void SetNewSign()
    {
        foreach (ShopOverrideData data in DrawUI.Instance._prShopUI.override_datas)
        {
            if (_slotData != null && data.id == _slotData.id)
            {
                switch (data.id)
                {
                    case 6002:
                        // An empty cooldown list means no cooldown data exists, so the fallback
                        // rule below is used instead.
                        if (DrawUI.Instance._prShopUI.cooltime_datas.Length != 0)
                        {
                            foreach (ShopCoolTimeData data2 in DrawUI.Instance._prShopUI.cooltime_datas)
                            {
                                if (data2.id == _slotData.id)
                                {
                                    if (UserInfo.Instance.UserInfoData.adv_clear_index >= _slotData.OpenTypeNote)
                                    {
                                        // For 6002, the sign shows when the stage is cleared and
                                        // the product is either never bought or bought fewer than
                                        // 5 times with no cooldown left; otherwise it is hidden.
                                        if ((data.buy_count == 0) || (data.buy_count < 5 && data2.cool_time <= 0 && data.id == _slotData.id))
                                        {
                                            _spriteNew.gameObject.SetActive(true);
                                            break;
                                        }
                                    }
                                    _spriteNew.gameObject.SetActive(false);
                                    break;
                                }
                                else
                                {
                                    // Each non-matching cooldown entry seen before the match turns
                                    // the sign on, so when no entry matches the sign stays on.
                                    _spriteNew.gameObject.SetActive(true);
                                }
                            }
                        }
                        else
                        {
                            // Without cooldown data, the sign turns on when the unlock note is
                            // hidden; this branch never turns it off.
                            if (_labelOpenTypeNote != null)
                            {
                                if (!_labelOpenTypeNote.gameObject.activeSelf)
                                {
                                    _spriteNew.gameObject.SetActive(true);
                                }
                            }
                        } 

                        break;
                    case 6003:
                    case 6004:
                        if (DrawUI.Instance._prShopUI.cooltime_datas.Length != 0)
                        {
                            foreach (ShopCoolTimeData data2 in DrawUI.Instance._prShopUI.cooltime_datas)
                            {
                                if (data2.id == _slotData.id)
                                {
                                    // For 6003 and 6004, the matching cooldown entry alone
                                    // decides: the sign is on when the cooldown has run out and
                                    // the stage is cleared, and off otherwise.
                                    if ((data2.cool_time <= 0) && (UserInfo.Instance.UserInfoData.adv_clear_index >= _slotData.OpenTypeNote))
                                    {
                                        _spriteNew.gameObject.SetActive(true);
                                    }
                                    else
                                    {
                                        _spriteNew.gameObject.SetActive(false);
                                    }
                                    break;
                                }
                                else
                                {
                                    // 1회 이상 구매 처리
                                    if (UserInfo.Instance.UserInfoData.adv_clear_index >= _slotData.OpenTypeNote && data.buy_count < 1)
                                    {
                                        // A non-matching entry turns the sign on for a cleared,
                                        // never-bought product; a later matching entry can still
                                        // turn it off.
                                        _spriteNew.gameObject.SetActive(true);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 1회 이상 구매 처리
                            if (UserInfo.Instance.UserInfoData.adv_clear_index >= _slotData.OpenTypeNote && data.buy_count < 1)
                            {
                                // Without cooldown data, the same never-bought rule applies, and
                                // the sign is only ever turned on here.
                                _spriteNew.gameObject.SetActive(true);
                            }
                        } 
                        break;
                }
            }
        }
    }
}
