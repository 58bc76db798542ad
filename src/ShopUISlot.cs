/*
 * Decides whether one shop product row (a StoreTableData) should appear as a card, and if so fills
 * the card in one of two layouts, normal or first-purchase. Setup is the entry point. It runs a
 * chain of filters on sell state, present setting, first-time groups, appear order and date
 * periods, and each failed filter deactivates the GameObject and returns early. Only after that
 * does it bind labels, atlases and prices from the row and from the per-product override records
 * held by ShopUI. SetupEventData and SetupCooltimeData then overlay sale, bonus and cooldown
 * widgets, which Setup's InitEventToolUI hides again on the next Setup. Two coroutines keep time:
 * ExpireTime ticks a cooldown or expiry countdown once a second, and EventShopLimitedCount drains
 * a simulated limited-stock counter at a table rate.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

public class ShopUISlot : MonoBehaviour
{
    /// <summary>
    /// Tells CheckPeriod which test to run. The start states hide the card before a date, and the
    /// limit states hide it after a date or else write a month/day label. Callers pass it cast to
    /// int.
    /// </summary>
    private enum PERIODSTATE
    {
        NONE = -1,           
        STARTPERIOD = 0,    
        LIMITPERIOD,        
        FIRSTTIMESTARTPERIOD,
        FIRSTTIMELIMITPERIOD
    }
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
    public UILabel _label_ShopUI_Sub_Name;
    public UILabel _label_ShopUI_Month_Explain;
    public UILabel _label_ShopUI_Month_Date;
    public UILabel _label_ShopUI_ToolTip_Explain;

    public UISprite _iconPriceType;
    public UISprite _productImage;
    public UISprite _tipButton;
    public UISprite _iconAddImage;
    public UISprite _iconPresent;
    public UISprite _sp_ShopUI_Bonus_Delete;
    public UISprite _sp_ShopUI_Price_Delete;
    public UISprite _sp_ShopUI_Event;
    public UISprite _sp_ShopUI_Sale;
    public UISprite _sp_ShopUI_SubName_Bg;
    public UISprite _sp_ShopUI_Month_Explain_Bg;
    public UISprite _sp_ShopUI_Month_Date_Bg;
    public UISprite _sp_ShopUI_Month_Tooltip;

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

    public GameObject _normalType;
    public GameObject _firstType;

    /// <summary>
    /// The row last passed to Setup. RefreshCard rebinds from it, and ExpireTime, SetNewSign and
    /// OnClickProduct read its ID and EventType.
    /// </summary>
    public StoreTableData _slotData;

    public UIDragCamera _dragCamera;       
    public UIAtlas _atlas;
    public UIAtlas _atlas2;
    public UIAtlas _atlas4;
    public UIAtlas _priceTypeAtlas1;
    public UIAtlas _priceTypeAtlas2;
    public UISprite _spriteNew;

    private bool _isEventStore;
    /// <summary>
    /// True while EventShopLimitedCount is counting down. OnEnable uses it to restart the counter,
    /// because Unity stops a component's coroutines when its GameObject is deactivated.
    /// </summary>
    private bool _isEventShopLimitedCount;
    public UILabel _txtEventStore;
    public UILabel _lblEventStoreCnt;
    private EventStoreTableData _eventStoreData;
    /// <summary>
    /// Fractional remaining stock of an event-shop product, recomputed by EventShopLimitedCount.
    /// OnClickProduct treats a value below zero as sold out.
    /// </summary>
    private float _eventStoreLimitCnt;

    private bool isFirstType;

    /// <summary>
    /// Index in override_datas of the record matched in Setup's buy-count loop. RefreshCard
    /// increments buy_count at this index, and it stays 0 when no record matched.
    /// </summary>
    int overrideIndex;

    private System.DateTime _updateTime;
    /// <summary>
    /// Cooldown value ExpireTime last started from. When ExpireTime gets the same value again it
    /// resumes from _updateTime instead of restarting; Reset sets it to -1 to force a restart.
    /// </summary>
    private long _expireTime;

    /// <summary>
    /// Seconds left in the running ExpireTime countdown, decremented once per loop.
    /// </summary>
    private long expireSeconds;

    /// <summary>
    /// Handle of the cooldown coroutine, kept so SetupCooltimeData can stop it before starting
    /// another.
    /// </summary>
    private Coroutine _coolTimeRoutine;

    void OnEnable ()
    {
        // Restarts the stock counter only if it was running when the object was disabled. The
        // counter then recomputes its value from server time, so time spent disabled is still
        // drained.
        if ( _isEventStore && _isEventShopLimitedCount )
        {
            if (0 < _eventStoreLimitCnt) _eventStoreLimitCnt -= 1;
            // Stop and start by string name match, because Unity's StopCoroutine(string) only
            // stops coroutines that were started by name.
            StopCoroutine("EventShopLimitedCount");
            StartCoroutine("EventShopLimitedCount");
        }
    }

    /// <summary>
    /// Counts one purchase locally on the matched override record, then rebinds the card with the
    /// same row, camera, layout and event flag. The remaining-count and price labels are recomputed
    /// from the new buy_count.
    /// </summary>
    public void RefreshCard()
    {
        ShopUI.Instance._prShopUI.override_datas[overrideIndex].buy_count++;
        Setup(_slotData, _dragCamera.draggableCamera, isFirstType, _isEventStore);
    }

    /// <summary>
    /// Binding order matters: filters that can hide the card come first, then InitEventToolUI, then
    /// the chosen layout, then the event-shop counter. A filter that hides the card returns before
    /// any later step runs, so widgets from an earlier Setup keep their old state.
    /// </summary>
    public void Setup(StoreTableData data, UIDraggableCamera camera, bool isFirstType, bool isEventShop)
    {
        // A null row or camera leaves the card exactly as it was.
        if (data == null) return;
        if (camera == null) return;

        _slotData = data;

        // On the App Store build this product hides the card and returns before any binding.
        if (_slotData.ID == 3201)
        {
            // bool.Parse accepts only "True"/"False" text, ignoring case and surrounding
            // whitespace, and throws on anything else in this table note.
            if (bool.Parse(Table<GlobalTableData>.GetProperty("IsAppStore").StringNote))
            {
                gameObject.SetActive(false);
                return;
            }
        }

        _dragCamera.draggableCamera = camera;
        this.isFirstType = isFirstType;
        _isEventStore = isEventShop;

        // Runs before the filters, so the new badge is updated even for cards that the next checks
        // hide. It may be turned off again at the end of Setup.
        SetNewSign();

        // SellCheck 0 or 2 means the card is not shown. Any other value passes this filter.
        if (_slotData.SellCheck == 0 || _slotData.SellCheck == 2)
        {
            gameObject.SetActive(false);
            return;
        }

        // Products with SellType 1 need ui_present on the login info. When there is no login info
        // yet, the check is skipped and the card stays.
        if (ClientSocket.Instance.clientLoginInfo != null && _slotData.SellType == 1)
        {
            if (ClientSocket.Instance.clientLoginInfo.ui_present == false)
            {
                gameObject.SetActive(false);
                return;
            }
        }

        // Any first-time group id reported by the shop data that equals this row's FirstTimeGroup
        // hides the card.
        if (ShopUI.Instance._prShopUI.first_time_group != null)
        {
            if (ShopUI.Instance._prShopUI.first_time_group.Length > 0)
            {
                for (int i = 0; i < ShopUI.Instance._prShopUI.first_time_group.Length; ++i)
                {
                    if (ShopUI.Instance._prShopUI.first_time_group[i] == _slotData.FirstTimeGroup)
                    {
                        gameObject.SetActive(false);
                        return;
                    }
                }
            }
        }

        // appear_group maps an ItemGroup to the group's current appear order, and a card below
        // that order is hidden. Example: stored 3 hides AppearOrder 2 and shows 3 and 4. With no
        // map, an empty map, or no entry for the group, only AppearOrder 1 or lower is shown.
        if (ShopUI.Instance._prShopUI.appear_group != null && ShopUI.Instance._prShopUI.appear_group.Count > 0)
        {
            if (ShopUI.Instance._prShopUI.appear_group.ContainsKey(_slotData.ItemGroup) == true)
            {
                if (ShopUI.Instance._prShopUI.appear_group[_slotData.ItemGroup] > _slotData.AppearOrder)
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

        // Hides every sale, bonus and cooldown overlay first, so state from an earlier
        // SetupEventData or SetupCooltimeData does not carry into this binding.
        InitEventToolUI();

        if (isFirstType == false)
        {
            _normalType.gameObject.SetActive(true);
            _firstType.gameObject.SetActive(false);

            // Cleared here so the label only has text when a limit-period check below writes one.
            _limitPeriodLabel.text = string.Empty;

            // CheckPeriod returns true only when it has deactivated the card, and Setup then stops
            // binding. The start date is checked before the limit date.
            if (_slotData.StartPeriod > 0)
            {
                if (CheckPeriod(_slotData.StartPeriod, (int)PERIODSTATE.STARTPERIOD) == true)
                {
                    return;
                }
            }
            if (_slotData.LimitPeriod > 0)
            {
                if (CheckPeriod(_slotData.LimitPeriod, (int)PERIODSTATE.LIMITPERIOD) == true)
                {
                    return;
                }
            }

            if (_labelName != null)
            {
                if (!string.IsNullOrEmpty(_slotData.Name) == true)
                {
                    _labelName.text = _slotData.Name;
                }
                else
                {
                    _labelName.text = string.Empty;
                }
            }

            // Both branches hide the VIP point label, so it is never shown here.
            if (_label_ShopUI_Vip_Point != null && _slotData.Tap == (int)ShopUI.StoreTab.Vip)
            {
                _label_ShopUI_Vip_Point.gameObject.SetActive(false);
            }
            else if (_label_ShopUI_Vip_Point != null)
            {
                _label_ShopUI_Vip_Point.gameObject.SetActive(false);
            }

			if(_label_ShopUI_Sub_Name != null && _sp_ShopUI_SubName_Bg != null)
			{
				// A subName of "0" in the table means there is no sub name; the label and its
				// background are hidden.
				if (_slotData.subName != "0") {
					_sp_ShopUI_SubName_Bg.gameObject.SetActive (true);
					_label_ShopUI_Sub_Name.gameObject.SetActive (true);
                    _label_ShopUI_Sub_Name.text = _slotData.subName;
				} 
				else 
				{
					_sp_ShopUI_SubName_Bg.gameObject.SetActive (false);
                    _label_ShopUI_Sub_Name.gameObject.SetActive(false);
				}
			}

            if (_slotData.BonusCount > 0)
            {
                _label_ShopUI_Bonus_Before.gameObject.SetActive(true);
                // Resets the bonus label to y -105 because SetupEventData moves it to -93 when it
                // shows an event bonus beside it.
                _label_ShopUI_Bonus_Before.gameObject.transform.localPosition = new Vector3(0, -105, 0);
                if(_slotData.Tap == (int)ShopUI.StoreTab.gold)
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

			// StateType 0 hides the present, event and sale badges. 1 to 3 each turn one badge on
			// and leave the others as InitEventToolUI left them. 4 changes nothing, and other
			// values only log.
			if (_slotData.StateType >= 0)
			{
				switch (_slotData.StateType)
				{
    				case 0:
    				    _iconPresent.gameObject.SetActive(false);
    				    _sp_ShopUI_Event.gameObject.SetActive(false);
    				    _sp_ShopUI_Sale.gameObject.SetActive(false);
    				    break;
    				case 1:
    				    _iconPresent.gameObject.SetActive(true);
    				    break;
    				case 2:
    				    _sp_ShopUI_Sale.gameObject.SetActive(true);
    				    break;
    				case 3:
    				    _sp_ShopUI_Event.gameObject.SetActive(true);
    				    break;
    				case 4:
    				    break;
					default:
			           	Debug.Log(string.Format("Not found state : [{0}]", _slotData.StateType));
			           	break;
				}
			}

			// Finds this product's override record to show how many purchases are left. The scan
			// covers the first count entries of override_datas.
			if(_buyCountLabel != null)
			{
				if(_slotData.BuyType > 0 && ShopUI.Instance._prShopUI != null)
				{
					for(int i = 0; i < ShopUI.Instance._prShopUI.count; ++i)
					{
						if(ShopUI.Instance._prShopUI.override_datas[i].id == _slotData.ID)
						{
                            // For these two product ids the remaining-count label is always
                            // hidden.
                            if (_slotData.id == 6003 || _slotData.id == 6004)
                            {
                                _buyCountLabel.gameObject.SetActive(false);
                            }
                            else
                            {
                                // SellType 0 and 1 use the table BuyCount as the limit, so
                                // remaining = BuyCount - buy_count; BuyCount 5 with buy_count 2
                                // shows 3. A negative result skips this block and leaves the label
                                // untouched.
                                if (_slotData.SellType == 0 || _slotData.SellType == 1)
                                {
                                    if (_slotData.BuyCount - ShopUI.Instance._prShopUI.override_datas[i].buy_count >= 0)
                                    {
                                        _buyCountLabel.gameObject.SetActive(true);
                                        _buyCountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), _slotData.BuyCount - ShopUI.Instance._prShopUI.override_datas[i].buy_count);

                                        // When nothing is left and DeleteCheck is 1, the whole
                                        // card is hidden instead of showing 0.
                                        if (_slotData.BuyCount - ShopUI.Instance._prShopUI.override_datas[i].buy_count == 0 && _slotData.DeleteCheck == 1)
                                        {
                                            gameObject.SetActive(false);
                                            return;
                                        }
                                        // Records this entry for RefreshCard, then moves on to the
                                        // next record.
                                        overrideIndex = i;
                                        continue;
                                    }
                                }

                                // SellType 2 to 16 take the purchase limit from the VIP table row
                                // for the player's current grade, so the limit can change with VIP
                                // grade. The label shows that limit minus buy_count.
                                if (_slotData.SellType >= 2 && _slotData.SellType <= 16)
                                {
                                    int vip_grade = UserInfo.Instance.GetVipGrade();
                                    var vipData = VipTable.GetPropertyFromGrade(vip_grade);

                                    int buyCount = 0;

                                    switch (_slotData.SellType)
                                    {
                                        case (int)ShopSellConditionType.DayCumulativeUse:
                                            buyCount = _slotData.BuyCount;
                                            break;
                                        case (int)ShopSellConditionType.Wich:
                                            buyCount = vipData.KeyBuyCount;
                                            break;
                                        case (int)ShopSellConditionType.TeamBuff:
                                            buyCount = vipData.TeamBuyCount;
                                            break;
                                        case (int)ShopSellConditionType.Arena:
                                            buyCount = vipData.ArenaBuyCount;
                                            break;
                                        case (int)ShopSellConditionType.Plunder:
                                            buyCount = vipData.PlunderBuyCount;
                                            break;
                                        // From type 8 upward the limit is read from VipBuyCount by
                                        // offset: type 8 reads index 0 and type 16 reads index 8.
                                        case 8:
                                        case 9:
                                        case 10:
                                        case 11:
                                        case 12:
                                        case 13:
                                        case 14:
                                        case 15:
                                        case 16:
                                        case 17:
                                        case 18:
                                        case 19:
                                        case 20:
                                            buyCount = vipData.VipBuyCount[(_slotData.SellType - 8)];
                                            break;
                                    }

                                    if (ShopUI.Instance._prShopUI.override_datas[i].id == _slotData.ID)
                                    {
                                        overrideIndex = i;
                                        _buyCountLabel.gameObject.SetActive(true);
                                        _buyCountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), buyCount - ShopUI.Instance._prShopUI.override_datas[i].buy_count);
                                    }
                                    else
                                    {
                                        _buyCountLabel.gameObject.SetActive(true);
                                        _buyCountLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_BuyCount_Label"), buyCount);
                                    }
                                    // Stops scanning at the first matching record.
                                    break;
                                }
                            }
						}
					}
				}
				else
				{
					// With no buy limit (BuyType 0) or no shop data, the count label is blanked
					// but its active state is not changed.
					_buyCountLabel.text = string.Empty;
				}
			}

			if(_productImage != null)
			{
				// FolderType chooses which atlas holds the product sprite. Any type not listed
				// falls back to _priceTypeAtlas1.
				if(_slotData.FolderType == (int)ShopUI.ShopFolderType.ITEM)
				{
					_productImage.atlas = _atlas;
				}
				else if(_slotData.FolderType == (int)ShopUI.ShopFolderType.POSTBOX)
				{
					_productImage.atlas =_atlas2;
				}
                else if(_slotData.FolderType == (int)ShopUI.ShopFolderType.ITEM_ICON)
                {
                    _productImage.atlas =_atlas4;
                }
                else if( _slotData.FolderType == (int)ShopUI.ShopFolderType.CIRCLE_IMAGE )
                {
                    _productImage.atlas = LinkObjects.Instance.HeroAtlas;
                }
                else
                {
                    _productImage.atlas = _priceTypeAtlas1;
                }

				_productImage.spriteName = _slotData.SellItemIcon;
			}

            if (_iconPriceType != null && string.IsNullOrEmpty(_slotData.PriceItemIcon) == false)
            {
                _iconPriceType.gameObject.SetActive(true);

                // The heart price icon lives in the second price atlas; every other price icon
                // comes from the first.
                if (_slotData.PriceItemIcon == "icon_lobby_heart")
                {
                    _iconPriceType.atlas = _priceTypeAtlas2;
                    _iconPriceType.spriteName = _slotData.PriceItemIcon;
                }
                else
                {
					_iconPriceType.atlas = _priceTypeAtlas1;

                    _iconPriceType.spriteName = _slotData.PriceItemIcon;
                }
            }

            // StageClear products stay locked until adv_clear_index reaches OpenTypeNote. While
            // locked, the card shows an unlock note and hides the price and its icon.
            if (_slotData.OpenType == (int)ShopUI.StoreOpenType.StageClear)
            {
                if (UserInfo.Instance.UserInfoData.adv_clear_index < _slotData.OpenTypeNote)
                {
                    _labelOpenTypeNote.gameObject.SetActive(true);

                    // Every digit is stripped from the adventure row's Name before formatting it
                    // into the note.
                    _labelOpenTypeNote.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_OpenType_Label"), Regex.Replace(Table<AdventureRewardTableData>.GetProperty(_slotData.OpenTypeNote).Name, @"\d", string.Empty));

                    // Removes only the first '-' in the whole formatted note, which may come from
                    // the message template rather than the name.
                    int index = _labelOpenTypeNote.text.IndexOf("-");

                    if (index != -1)
                    {
                        _labelOpenTypeNote.text = _labelOpenTypeNote.text.Remove(index, 1);
                    }

                    _label_ShopUI_Price_Before.gameObject.SetActive(false);
                    _iconPriceType.gameObject.SetActive(false);
                }
                else
                {
                    _labelOpenTypeNote.gameObject.SetActive(false);
                    _label_ShopUI_Price_Before.gameObject.SetActive(true);
                    // For Itemtype 2 the price depends on the matched override record; when no
                    // record matches, the price label keeps its previous text.
                    if(_slotData.Itemtype == 2)
                    {
                        for (int i = 0; i < ShopUI.Instance._prShopUI.override_datas.Length; ++i)
                        {
                            if (ShopUI.Instance._prShopUI.override_datas[i].id == _slotData.ID)
                            {
                                // Once buy_count reaches BuyCount the price icon is hidden and the
                                // label shows box text for BuyType 3, or the full text otherwise.
                                // The scan then stops.
                                if (ShopUI.Instance._prShopUI.override_datas[i].buy_count >= _slotData.BuyCount)
                                {
                                    _iconPriceType.gameObject.SetActive(false);
                                    if( _slotData.BuyType == 3 )
                                    {
                                        _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                                    }
                                    else
                                    {
                                        _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("ShopUI_BuyCount_Full");
                                    }
                                    break;
                                }
                                else
                                {
                                    if(_slotData.priceItemCount == 0)
                                    {
                                        _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                                    }
                                    else
                                    {
                                        // The price rises with each purchase: priceItemCount + buy
                                        // times × PriceAddCount. Example: 100 + 3 × 20 = 160. It
                                        // is printed without group separators here, unlike the
                                        // Basic path.
                                        _label_ShopUI_Price_Before.text = (_slotData.priceItemCount + ShopUI.Instance.GetItemBuyTimes(_slotData.ID) * _slotData.PriceAddCount).ToString();
                                    }   
                                }
                            }
                        }
                    }
                    else
                    {
                        if (_slotData.priceItemCount == 0)
                        {
                            _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                        }
                        else
                        {
                            _label_ShopUI_Price_Before.text = (_slotData.priceItemCount + ShopUI.Instance.GetItemBuyTimes(_slotData.ID) * _slotData.PriceAddCount).ToString();
                        }    
                    }
                }
            }
            else if (_slotData.OpenType == (int)ShopUI.StoreOpenType.Basic)
            {
                _labelOpenTypeNote.gameObject.SetActive(false);
                if (_label_ShopUI_Price_Before != null)
                {
                    _label_ShopUI_Price_Before.gameObject.SetActive(true);
                    // A missing price item (id ≤ 0) or a negative count means a real-money price
                    // instead of an in-game currency price.
                    if (_slotData.priceItemID <= 0 || _slotData.priceItemCount < 0)
                    {
                        // Korean system language shows CashWon with group separators; every other
                        // language shows CashDollar.
                        if (UnityEngine.Application.systemLanguage == SystemLanguage.Korean)
                        {
                            _label_ShopUI_Price_Before.text = _slotData.CashWon.ToString("N0");
                        }
                        else
                        {
                            float price;

                            // On SEA the dollar field is read as hundredths, so 499 becomes 4.99.
                            // It is printed with float ToString, with no grouping.
                            if (ClientSocket.Instance.IsSEA == true)
                            {
                                price = _slotData.CashDollar / 100f;
                            }
                            else
                            {
                                price = _slotData.CashDollar;
                            }

                            _label_ShopUI_Price_Before.text = price.ToString();
                        }
                    }
                    else if (_slotData.priceItemCount == 0)
                    {
                        // A zero item count shows box text until the purchase limit is reached,
                        // then full or box text by BuyType. No match leaves the label as it was.
                        for (int i = 0; i < ShopUI.Instance._prShopUI.override_datas.Length; ++i)
                        {
                            if (ShopUI.Instance._prShopUI.override_datas[i].id == _slotData.ID)
                            {
                                if (ShopUI.Instance._prShopUI.override_datas[i].buy_count >= _slotData.BuyCount)
                                {
                                    if (_slotData.BuyType == 3)
                                    {
                                        _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                                    }
                                    else
                                    {
                                        _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("ShopUI_BuyCount_Full");
                                    }
                                    break;
                                }
                                else
                                {
                                    _label_ShopUI_Price_Before.text = InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Price_Before_Box");
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same rising price formula as StageClear, but with N0 group separators.
                        _label_ShopUI_Price_Before.text = (_slotData.priceItemCount + ShopUI.Instance.GetItemBuyTimes(_slotData.ID) * _slotData.PriceAddCount).ToString("N0");
                    }
                }
            }

            // Month-package cards always show the explanation. The expiry countdown shows only
            // after ShopUI reports the package as bought and a package item with expire_time
            // exists.
            if (_slotData.EventType == (int)ShopUI.EventType.MonthPackage)
            {
                if (_sp_ShopUI_Month_Explain_Bg != null)
                {
                    _sp_ShopUI_Month_Explain_Bg.gameObject.SetActive(true);
                }
                if (_label_ShopUI_Month_Explain != null)
                {
                    _label_ShopUI_Month_Explain.gameObject.SetActive(true);
                }

                if (ShopUI.Instance._isBuyMonthPackage == true)
                {
                    if (_sp_ShopUI_Month_Date_Bg != null)
                    {
                        _sp_ShopUI_Month_Date_Bg.gameObject.SetActive(true);
                    }
                    if (_label_ShopUI_Month_Date != null)
                    {
                        _label_ShopUI_Month_Date.gameObject.SetActive(true);

                        if (ShopUI.Instance._tempMonthPackageItem != null)
                        {
                            // expire_time is cast to int and taken as the seconds left in
                            // ExpireTime.
                            StartCoroutine(ExpireTime((int)ShopUI.Instance._tempMonthPackageItem.expire_time));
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
                // Any other event type shows a countdown when the player already holds the first
                // sold item. ExpireTime writes the limit-day label for these types and the
                // month-date label only for the month-package types.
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

			if(_tipButton != null)
			{
				if(_slotData.UseDetailTip > 0)
				{
					_tipButton.gameObject.SetActive(true);
				}
				else
				{
					_tipButton.gameObject.SetActive(false);
				}
			}

			// An AddIcon of "0" means no extra icon, and the sprite is disabled rather than
			// deactivated.
			if(_iconAddImage != null && _slotData.AddIcon != "0")
			{
				_iconAddImage.enabled = true;
				_iconAddImage.spriteName = _slotData.AddIcon;
			}
			else
			{
				_iconAddImage.enabled = false;
			}
        }
        else
        {
            // First-purchase layout: it fills a separate set of widgets and does not run the
            // normal layout's buy-count, state and price-condition logic.
            if (isFirstType == true)
            {
                _normalType.gameObject.SetActive(false);
                _firstType.gameObject.SetActive(true);

                _limitPeriodLabel.text = string.Empty;

                // Start and limit dates are only enforced for the ConditionalFirstBuy first-time
                // type. Other first-time types skip the date check.
                if (_slotData.FirstTimeType == (int)ShopUI.FirstTimeType.ConditionalFirstBuy)
                {
                    if (_slotData.FirstTimeStartPeriod > 0)
                    {
                        if (CheckPeriod(_slotData.FirstTimeStartPeriod, (int)PERIODSTATE.FIRSTTIMESTARTPERIOD) == true)
                        {
                            return;
                        }
                    }
                    if (_slotData.FirstTimeLimitPeriod > 0)
                    {
                        if (CheckPeriod(_slotData.FirstTimeLimitPeriod, (int)PERIODSTATE.FIRSTTIMELIMITPERIOD) == true)
                        {
                            return;
                        }
                    }
                }

                if (_staticLabel_ShopUI_First_Event != null)
                {
                    _staticLabel_ShopUI_First_Event.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_ShopUI_First_Event");
                }

                if (_label_First_Name != null)
                {
                    if (!string.IsNullOrEmpty(_slotData.Name) == true)
                    {
                        _label_First_Name.text = _slotData.Name;
                    }
                    else
                    {
                        _label_First_Name.text = string.Empty;
                    }
                }

                if (_icon_First_Price_Type != null && string.IsNullOrEmpty(_slotData.PriceItemIcon) == false)
                {
                    _icon_First_Price_Type.spriteName = _slotData.PriceItemIcon;
                }

                // Only ITEM and POSTBOX folder types switch the atlas here. Any other type keeps
                // the atlas the sprite already had when its sprite name is set.
                if (_icon_First_Product01 != null)
                {
                    if (_slotData.FolderType == (int)ShopUI.ShopFolderType.ITEM)
                    {
                        _icon_First_Product01.atlas = _atlas;
                    }
                    else if (_slotData.FolderType == (int)ShopUI.ShopFolderType.POSTBOX)
                    {
                        _icon_First_Product01.atlas = _atlas2;
                    }

                    _icon_First_Product01.spriteName = _slotData.SellItemIcon;
                }
				
				if (_icon_First_Product02 != null)
				{
				    if (_slotData.FolderType_2 == (int)ShopUI.ShopFolderType.ITEM)
				    {
				        _icon_First_Product02.atlas = _atlas;
				    }
				    else if (_slotData.FolderType_2 == (int)ShopUI.ShopFolderType.POSTBOX)
				    {
				        _icon_First_Product02.atlas = _atlas2;
				    }
				
				    _icon_First_Product02.spriteName = _slotData.SellItemIcon_2;
				}
				
				if (_icon_First_Product03 != null)
				{
				    if (_slotData.FolderType_3 == (int)ShopUI.ShopFolderType.ITEM)
				    {
				        _icon_First_Product03.atlas = _atlas;
				    }
				    else if (_slotData.FolderType_3 == (int)ShopUI.ShopFolderType.POSTBOX)
				    {
				        _icon_First_Product03.atlas = _atlas2;
				    }
				
				    _icon_First_Product03.spriteName = _slotData.SellItemIcon_3;
				}
				
                if (_label_First_Detail_Explain != null)
                {
                    _label_First_Detail_Explain.text = _slotData.ToolTip;
                }

                if (_label_First_Vip_Point != null)
                {
                    // The VIP point label is filled from CashWon.
                    _label_First_Vip_Point.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_Vip_Point"), _slotData.CashWon);
                }

                if (_label_First_Plus_Before_Count != null)
                {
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
                    // Unlike the normal card, a zero price count also counts as a real-money price
                    // here; the SEA divide applies as on the normal card.
                    if (_slotData.priceItemID <= 0 || _slotData.priceItemCount <= 0)
                    {
                        // Korean shows CashWon; other languages show CashDollar, scaled by 1/100
                        // on SEA as on the normal card and N0-grouped elsewhere.
                        if (UnityEngine.Application.systemLanguage == SystemLanguage.Korean)
                        {
                            _label_First_Product_Price.text = _slotData.CashWon.ToString("N0");
                        }
                        else if (ClientSocket.Instance.IsSEA == true)
                        {
                            _label_First_Product_Price.text = (_slotData.CashDollar / 100f).ToString();
                        }
                        else
                        {
                            _label_First_Product_Price.text = _slotData.CashDollar.ToString("N0");
                        }
                    }
                    else
                    {
                        _label_First_Product_Price.text = _slotData.priceItemCount.ToString("N0");
                    }
                }
            }
        }

        // Runs for both layouts: any running stock counter is stopped and its data cleared before
        // the current row decides whether a new one starts.
        StopCoroutine("EventShopLimitedCount");
        _eventStoreData = null;
        _isEventShopLimitedCount = false;

        if (_txtEventStore != null && _lblEventStoreCnt != null)
        {
            _txtEventStore.gameObject.SetActive(false);
            _lblEventStoreCnt.gameObject.SetActive(false);

            if (_isEventStore && ShopUI.Instance != null)
            {
                // The counter starts only for event shops whose data row has a positive
                // BuyLimitMax and BuyLimitCount and whose localized limited-edition text is not
                // empty. Otherwise both labels stay hidden.
                if (ShopUI.Instance.GetEventShopDataFromID(data.id, out _eventStoreData))
                {
                    if (_eventStoreData != null)
                    {
                        if (0 < _eventStoreData.BuyLimitMax && 0 < _eventStoreData.BuyLimitCount)
                        {
                            string strLimitedEdition = string.Empty;
                            strLimitedEdition = InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_LimitedEdition");
                            if (!string.IsNullOrEmpty(strLimitedEdition))
                            {
                                _txtEventStore.text = strLimitedEdition;
                                _txtEventStore.gameObject.SetActive(true);

                                StopCoroutine("EventShopLimitedCount");
                                StartCoroutine("EventShopLimitedCount");
                            }
                        }
                    }
                }
            }
        }

        // Only Itemtype 2 keeps the new badge set by SetNewSign; all others are forced off here.
        if (_slotData.Itemtype != 2)
        {
            _spriteNew.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Simulates stock being bought by others so the counter shrinks over time. It first catches up
    /// with the server time elapsed since the data's UpdateTime, then keeps draining at random 1–6
    /// second intervals. The loop ends and the expire text is shown once the whole part of the
    /// count reaches zero.
    /// </summary>
    IEnumerator EventShopLimitedCount()
    {
        if (true == _isEventStore)
        {
            _isEventShopLimitedCount = true;

            // Server time in seconds, compared with the data row's UpdateTime so every client
            // starts from the same drained value.
            long timeNow = GameUtil.GetServerTimeToSeconds();
            // BuyLimitRate is per hour, so this is units per second. Example: a rate of 360 drains
            // 0.1 per second.
            float buyPerSec = _eventStoreData.BuyLimitRate / 3600f;
            _eventStoreLimitCnt = _eventStoreData.BuyLimitCount;
            int maxCountNum = _eventStoreData.BuyLimitMax;
            string maxCountStr = maxCountNum.ToString("N0").PadLeft(9, ' ');
            // Catch-up drain. With a count of 1000, a rate of 360 and 600 seconds since
            // UpdateTime, 1000 - 600 × 0.1 = 940.
            _eventStoreLimitCnt -= (timeNow - _eventStoreData.UpdateTime) * buyPerSec;
            // The remaining count is truncated to an int and padded to nine characters, matching
            // the padded maximum so the label width stays steady.
            _lblEventStoreCnt.text = string.Format("({0} / {1})", ((int)_eventStoreLimitCnt).ToString("N0").PadLeft(9, ' '), maxCountStr);
            _lblEventStoreCnt.gameObject.SetActive(true);

            System.Random rnd = new System.Random();
            int rndNum = 0;

            // If the catch-up already brought the count to zero or below, the loop is skipped and
            // the expire text appears at once.
            while (0 < (int)_eventStoreLimitCnt)
            {
                // Next(1, 7) yields 1 to 6, and the drain for that wait is seconds × rate, so the
                // average speed still follows BuyLimitRate.
                rndNum = rnd.Next(1, 7);
                yield return new WaitForSeconds(rndNum);
                _eventStoreLimitCnt -= (rndNum * buyPerSec);
                _lblEventStoreCnt.text = string.Format("({0} / {1})", ((int)_eventStoreLimitCnt).ToString("N0").PadLeft(9, ' '), maxCountStr);
            }

            _lblEventStoreCnt.text = InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_Expire");
        }

        _isEventShopLimitedCount = false;
    }

	/// <summary>
	/// Hides every widget that SetupEventData or SetupCooltimeData can turn on. Each one is
	/// null-checked because either layout's prefab may lack some of them.
	/// </summary>
	public void InitEventToolUI()
	{
		if (_label_ShopUI_Price_After != null) {
			_label_ShopUI_Price_After.gameObject.SetActive (false);
		}
		if (_sp_ShopUI_Price_Delete != null) {
			_sp_ShopUI_Price_Delete.gameObject.SetActive (false);
		}
		if (_label_ShopUI_Bonus_After != null) {
			_label_ShopUI_Bonus_After.gameObject.SetActive (false);
		}
		if (_sp_ShopUI_Bonus_Delete != null) {
			_sp_ShopUI_Bonus_Delete.gameObject.SetActive (false);
		}
		if (_label_ShopUI_Sale_Persent != null) {
			_label_ShopUI_Sale_Persent.gameObject.SetActive (false);
		}
		if (_sp_ShopUI_Sale != null) {
			_sp_ShopUI_Sale.gameObject.SetActive (false);
		}
		if (_sp_ShopUI_Event != null) {
			_sp_ShopUI_Event.gameObject.SetActive (false);
		}
		if (_label_ShopUI_Limit_day != null) {
			_label_ShopUI_Limit_day.gameObject.SetActive (false);
		}
		if (_label_First_Plus_After_Count != null) {
			_label_First_Plus_After_Count.gameObject.SetActive (false);
		}
		if (_icon_First_Bonus_Delete != null) {
			_icon_First_Bonus_Delete.gameObject.SetActive (false);
		}
	}

    /// <summary>
    /// Returns true only when it has deactivated the card, which tells Setup to stop binding.
    /// BASIC_TIME and values at or above CONDITON_TIME return false with no date check; other
    /// values are read as a six-digit yyMMdd day.
    /// </summary>
    public bool CheckPeriod(int period, int state)
    {
        if( period == (int)ShopUI.ShopPeriod.BASIC_TIME )
        {
            return false;
        }
        else
        {
            if ( period < (int)ShopUI.ShopPeriod.CONDITON_TIME )
            {
                DateTime nowTime = DateTime.Now;
                DateTime periodTime;

                string tempString = period.ToString();
                // The first six digits are year (prefixed with 20), month and day, set to 23:59:59
                // of that day. A value with fewer than six digits makes Substring throw, and
                // digits after the sixth are ignored.
                string parse = string.Format("20{0}-{1}-{2} 23:59:59", tempString.Substring(0, 2), tempString.Substring(2, 2), tempString.Substring(4, 2));

                periodTime = DateTime.ParseExact(parse, "yyyy-MM-dd HH:mm:ss" , CultureInfo.InvariantCulture);

                switch ((PERIODSTATE)state)
                {
                    case PERIODSTATE.STARTPERIOD:
                    case PERIODSTATE.FIRSTTIMESTARTPERIOD:
                        // Compared against local device time. Start periods show the card from
                        // midnight at the start of that day, using periodTime.Date.
                        if (nowTime >= periodTime.Date)
                        {
                            gameObject.SetActive(true);
                        }
                        else
                        {
                            gameObject.SetActive(false);
                            return true;
                        }
                        break;
                    case PERIODSTATE.LIMITPERIOD:
                    case PERIODSTATE.FIRSTTIMELIMITPERIOD:
                        // Limit periods keep the card through 23:59:59 of that day and write its
                        // month and day into the limit label.
                        if (nowTime <= periodTime)
                        {
                            _limitPeriodLabel.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_limitPeriodLabel2"), periodTime.Month, periodTime.Day);
                        }
                        else
                        {
                            gameObject.SetActive(false);
                            return true;
                        }
                        break;
                }

                return false;
            }
        }

        return false;
    }



    /// <summary>
    /// Overlays a live event on a card already bound by Setup. It shows the event badge and,
    /// depending on which event fields are positive, a sale percent, a struck-through price pair
    /// and an event bonus.
    /// </summary>
    public void SetupEventData( Normal_Event data )
    {
        if (_sp_ShopUI_Event != null)
        {
            _sp_ShopUI_Event.gameObject.SetActive(true);
        }

        if (data.sale_percent > 0)
        {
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
                // With a sale count, Price_Before gets the event's sale_count and Price_After gets
                // the table priceItemCount, while the delete sprite strikes through the price.
                _label_ShopUI_Price_Before.text = data.sale_count.ToString();
                _label_ShopUI_Price_After.text = _slotData.priceItemCount.ToString();
            }
        }

        // An event bonus is applied when the table bonus is zero or more. The strike-through
        // sprite only appears when the table actually had a bonus.
        if (data.bonus_count > 0 && _slotData.BonusCount >= 0)
        {
            if (_sp_ShopUI_Bonus_Delete != null && _slotData.BonusCount > 0)
            {
                _sp_ShopUI_Bonus_Delete.gameObject.SetActive(true);
            }
            // The table bonus label is moved from -105 to -93 to make room for the event bonus.
            // Setup's next run puts it back.
            if (_label_ShopUI_Bonus_Before.gameObject.activeSelf == true)
            {
                _label_ShopUI_Bonus_Before.transform.localPosition = new Vector3(0, -93, 0);
            }
            if (_label_ShopUI_Bonus_After != null)
            {
                _label_ShopUI_Bonus_After.gameObject.SetActive(true);
                _label_ShopUI_Bonus_After.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_Bonus_Label"), data.bonus_count.ToString("N0"));
            }

            if (_icon_First_Bonus_Delete != null)
            {
                _icon_First_Bonus_Delete.gameObject.SetActive(true);
            }
            if ( _label_First_Plus_Before_Count.gameObject.activeSelf == true)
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
    /// Records this card as the active slot, then buys unless the present-friend panel is open.
    /// Event stock below zero shows sold out, and a failed ShopUI buy-count check shows the VIP
    /// limit message and returns before the new badge refresh.
    /// </summary>
    public void OnClickProduct()
    {
        ShopUI.Instance.ActiveShopSlot = this;

        if (ShopUI.Instance != null)
        {
            if (ShopUI.Instance._presentFriendList.activeSelf == false)
            {
                // Sold out uses the fractional counter, so a count between 0 and 1 still allows
                // the click even though the label shows the expire text.
                if (_isEventStore && (_eventStoreLimitCnt < 0f))
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShopUISlot_SoldOut"));
                }
                else
                {
                    if (ShopUI.Instance.CheckBuyCount(_slotData) == false)
                    {
                        MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("BuyCountVipOver"));
                        return;
                    }
                    ShopUI.Instance.OnClickProduct(_slotData.ID);
                }


            }
        }

        // Refreshes the new badge after the click.
        SetNewSign();
    }

	/// <summary>
	/// A positive cool_time hides the price and its icon and shows a live countdown instead. Zero
	/// or negative values change nothing; the price comes back only when ExpireTime finishes.
	/// </summary>
	public void SetupCooltimeData(int cool_time)
	{
		if( cool_time > 0 )
		{
			if(_label_ShopUI_Price_Before != null)
			{
				_label_ShopUI_Price_Before.gameObject.SetActive(false);
			}
			if(_iconPriceType != null)
			{
				_iconPriceType.gameObject.SetActive(false);
			}
			if(_label_ShopUI_Limit_day != null)
			{
				_label_ShopUI_Limit_day.gameObject.SetActive(true);

                // Stops the countdown started by the previous call before starting another.
                // ExpireTime resumes from the stored start when it receives the same value.
                if (_coolTimeRoutine != null)
                {
                    StopCoroutine(_coolTimeRoutine);
                    _coolTimeRoutine = null;
                }
                // Starts the countdown only while the card is active, because Unity refuses to
                // start a coroutine on an inactive GameObject.
                if (gameObject.activeSelf == true)
                {
                    _coolTimeRoutine = StartCoroutine(ExpireTime(cool_time));
                }
			}
		}
	}

    /// <summary>
    /// -1 never equals a positive cooldown, so the next ExpireTime starts a fresh countdown instead
    /// of resuming.
    /// </summary>
    public void Reset()
    {
        _expireTime = -1;
    }

    /// <summary>
    /// Counts seconds down to zero, then restores the widgets the countdown replaced. A zero or
    /// negative coolTime does nothing.
    /// </summary>
    private IEnumerator ExpireTime(int coolTime)
    {
        if (0 < coolTime)
        {
            // A new value restarts from the full time. The same value as last time resumes: stored
            // value minus whole seconds since it was first seen. Example: 3600, then 3600 again
            // 125.7 s later, gives 3600 - 125 = 3475.
            if (coolTime != _expireTime)
            {
                _expireTime = coolTime;
                _updateTime = DateTime.UtcNow;
                expireSeconds = (int)_expireTime;
            }
            else
            {
                System.TimeSpan diff = DateTime.UtcNow - _updateTime;
                expireSeconds = _expireTime - (long)Math.Floor(diff.TotalSeconds);
            }

            // Month-package types write a day-based string to the month date label. All other
            // types write the limit-day label and publish the remaining seconds in
            // ShopUI._productRealCoolTime under the product ID.
            while (0 < expireSeconds)
            {
                if (_slotData.EventType == (int)ShopUI.EventType.MonthPackage ||
                    _slotData.EventType == (int)ShopUI.EventType.MonthPackage25per)
                {
                    _label_ShopUI_Month_Date.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("ShopUI_MonthPackage_Label"), GameUtil.GetTimeStringByDay((int)expireSeconds));
                }
                else
                {
                    _label_ShopUI_Limit_day.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_ShopUI_Limit_day"), GameUtil.GetTimeString((int)expireSeconds));
                    // Removes then adds so the dictionary entry is overwritten each tick instead
                    // of throwing on a duplicate key.
                    if (ShopUI.Instance._productRealCoolTime.ContainsKey((int)_slotData.ID) == true)
                    {
                        ShopUI.Instance._productRealCoolTime.Remove((int)_slotData.ID);
                    }
                    ShopUI.Instance._productRealCoolTime.Add((int)_slotData.ID, (int)expireSeconds);
                }

                // Waits about one second per step, so the shown time can drift from real time over
                // long countdowns.
                yield return new WaitForSeconds(1f);
                expireSeconds--;
            }

            // At zero, month packages hide their date widgets, while cooldown cards hide the limit
            // label and show the price again.
            if (_slotData.EventType == (int)ShopUI.EventType.MonthPackage ||
                _slotData.EventType == (int)ShopUI.EventType.MonthPackage25per)
            {
                _label_ShopUI_Month_Date.gameObject.SetActive(false);
                _sp_ShopUI_Month_Date_Bg.gameObject.SetActive(false);
            }
            else
            {
                _label_ShopUI_Limit_day.gameObject.SetActive(false);
                _label_ShopUI_Price_Before.gameObject.SetActive(true);
            }

            _iconPriceType.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Shows the row's tooltip text in a message box while the tip is pressed.
    /// </summary>
    public void OnPressToolTip()
    {
        MessageBoxUI.Instance.PushMessageBox(_slotData.ToolTip);
    }

    public void OnReleaseToolTip()
    {
    }
    /// <summary>
    /// Updates the new badge only for products whose id matches an override record and is one of
    /// the special shop slots below. For any other product this method leaves the badge unchanged.
    /// </summary>
    public void SetNewSign()
    {
        foreach (var data in ShopUI.Instance._prShopUI.override_datas)
        {
            if (_slotData != null)
            {
                if (data.id == _slotData.id)
                {
                    switch (data.id)
                    {
                        // Event-shop slot: with cooldown records, the record for this product
                        // decides the badge, and records before it turn the badge on until the
                        // match is found.
                        case (int)ShopUI.SpecialShopSlotNum.EventShop:
                            if (ShopUI.Instance._prShopUI.cooltime_datas.Length != 0)
                            {
                                foreach (var cooldata in ShopUI.Instance._prShopUI.cooltime_datas)
                                {
                                    if (cooldata.id == _slotData.id)
                                    {
                                        if (UserInfo.Instance.UserInfoData.adv_clear_index >= _slotData.OpenTypeNote)
                                        {
                                            // Unlocked by stage clear, the badge shows when the
                                            // product was never bought, or when fewer than 5 were
                                            // bought and its cooldown has run out.
                                            if (data.buy_count == 0 || (data.buy_count < 5 && cooldata.cool_time <= 0 && data.id == _slotData.id))
                                            {
                                                _spriteNew.gameObject.SetActive(true);
                                            }
                                            else
                                            {
                                                _spriteNew.gameObject.SetActive(false);
                                            }
                                        }
                                        else
                                        {
                                            _spriteNew.gameObject.SetActive(false);
                                        }
                                        break;
                                    }
                                    else
                                    {
                                        // A non-matching cooldown record before the match turns
                                        // the badge on; the matching record then overrides it and
                                        // the loop breaks.
                                        _spriteNew.gameObject.SetActive(true);
                                    }
                                }
                            }
                            else
                            {
                                // Without cooldown records, the badge is shown when the unlock
                                // note is hidden, meaning the product is not locked. This branch
                                // never turns the badge off.
                                if (_labelOpenTypeNote != null && !_labelOpenTypeNote.gameObject.activeSelf)
                                {
                                    _spriteNew.gameObject.SetActive(true);
                                }
                            }
                            break;
                        // Enhancement and evolution slots: the matching cooldown record shows the
                        // badge only when the cooldown is over and the stage requirement is met.
                        case (int)ShopUI.SpecialShopSlotNum.EnhancementShop:
                        case (int)ShopUI.SpecialShopSlotNum.EvolutionShop:
                            if (ShopUI.Instance._prShopUI.cooltime_datas.Length != 0)
                            {
                                foreach (var cooldata in ShopUI.Instance._prShopUI.cooltime_datas)
                                {
                                    if (cooldata.id == _slotData.id)
                                    {
                                        if (cooldata.cool_time <= 0 && UserInfo.Instance.UserInfoData.adv_clear_index >= _slotData.OpenTypeNote)
                                        {
                                            _spriteNew.gameObject.SetActive(true);
                                        }
                                        else
                                        {
                                            _spriteNew.gameObject.SetActive(false);
                                        }
                                        break; ;
                                    }
                                    else
                                    {
                                        // Non-matching records turn the badge on for an unlocked
                                        // product that was never bought, and never turn it off.
                                        if (UserInfo.Instance.UserInfoData.adv_clear_index >= _slotData.OpenTypeNote && data.buy_count < 1)
                                        {
                                            _spriteNew.gameObject.SetActive(true);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                if (UserInfo.Instance.UserInfoData.adv_clear_index >= _slotData.OpenTypeNote && data.buy_count < 1)
                                {
                                    _spriteNew.gameObject.SetActive(true);
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
