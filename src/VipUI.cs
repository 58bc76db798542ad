/*
 * Drives the VIP panel. It shows the user's current VIP grade, the points still needed for the
 * next grade, a progress bar, and a browsable preview of each grade's reward pictures and featured
 * item or hero. It also shows paged tabs of grade rewards. Send_Activity_Info requests activity
 * data, and Recv_Activity_Info sorts the reply into vipActivityUI's bag and sign lists. It then
 * either opens the panel through Show and SetVipInfo, or, after a reward, only refreshes the tabs.
 * SetVipInfo chooses the normal or SEA layout, fills the progress text, and calls SetTabs and
 * SetNextVipInfo. These share _curGrade, _nextGrade, _curTabGrade and curTabPageNum. Hide undoes
 * what Show did to the shop camera and the top info bar.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VipUI : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it points at the most recently awakened panel.
	/// </summary>
	public static VipUI Instance;

	public UILabel _staticLabel_Title;
	public UILabel _staticLabel_Enabled;
	public UILabel _label_VipName;
	public UILabel _label_VipTime;
	public UILabel _label_DetailInfo;
	public UILabel _staticLabel_VipPoint;
	public UILabel _label_VipPoint;
	public UILabel _label_NextVipName;
	public UILabel _label_VipPrice;
	public UILabel _staticLabel_Buy;
	public UILabel _label_NextVipDetailInfo;
	
	public UIButton _button_Buy;
	public UIButton _button_Next;
	public UIButton _button_Prev;

	public UILabel labelEnable;//目前
	public UILabel labelVipPoint;//VIP点
	public UILabel lableBuy;//去充值

    public GameObject _detail_Info;
    public GameObject _next_Info;
	public UIViewport _next_Info_Viewport;

	public UILabel _currentVipLabel;
	public UILabel _nextVipTip;
	public UILabel _labelVipProgress;
	public UISprite _spriteVipProgress;

	public GameObject _normalObj;
	public GameObject _seaObj;

	public UILabel _sea_staticLabel_Title;
	public UILabel _sea_label_DetailInfo;
	public UILabel _sea_label_NextVipName;

	public UILabel _sea_Label_Buy;//去充值

	public UILabel _sea_labelEnable;//目前
	public UIViewport _sea_next_Info_Viewport;

	public UILabel _sea_currentVipLabel;
	public UILabel _sea_nextVipTip;
	public UILabel _sea_labelVipProgress;
	public UISprite _sea_spriteVipProgress;
	public UISprite _sea_current_vip;
	public UIButton _sea_button_Next;
	public UIButton _sea_button_Prev;

	// Logic 
	private int _currentMoney;

	public GameObject ToolTip;
	public UILabel ToolTipTitle;
	public UILabel ToolTipText;

	private int _curGrade = 0;
	/// <summary>
	/// Always one above the grade whose preview is shown, because SetNextVipInfo(g) displays grade
	/// g - 1.
	/// </summary>
	private int _nextGrade = 0;

	public bool isClickVip = false;
	public VipActivityUI vipActivityUI;
	public VipTabUI[] vipTabs;

	public GameObject leftTabArrow;
	public GameObject RightTabArrow;

	//파트는 VIP 선물판 단원이다. 단원마다 칸수는 MAX_TAB_COUNT이다. 하나의 단원은 MAX_TAB_COUNT개의 VIP단계가 있다.
	int _curTabGrade = 0;//선택된 VIP단계항목번호. (VIP1, VIP2, ...에서 현재 선택된 VIP단계. )
	int curTabPageNum = 0;//표시되는 선물판단원번호
	/// <summary>
	/// Taken from vipTabs.Length in Awake. SetVipInfo divides by it, so vipTabs must not be empty.
	/// </summary>
	int MAX_TAB_COUNT;//한 단원에 표시하는 VIP단계갯수.

	public UISprite Picture1;//큰 그림
	public UISprite Picture2;//첫번째 작은 그림
	public UISprite Picture3;//두번째 작은 그림
	public UILabel Picture2_info;
	public UILabel Picture3_info;
	public GameObject ItemIcon;
	public UISprite itemicon;
	public UISprite itemSuipian;
	public UISprite heroicon;
	public UISprite edge;
	public UILabel name;
	/// <summary>
	/// The featured item id of the displayed grade, written by SetNextVipInfo and read by
	/// OnPressVipItem for the tooltip.
	/// </summary>
	public int itemid;

	/// <summary>
	/// When set, the next Recv_Activity_Info refreshes the tabs in place instead of opening the
	/// panel, and then clears this flag.
	/// </summary>
	public bool isReward = false;

	/// <summary>
	/// True only when BuyGem opened the shop while it was closed. Show resets it.
	/// </summary>
	public bool _isGotoShop = false;

	/// <summary>
	/// The object is deactivated at once, so the panel starts hidden until Show. The static labels
	/// are localized here once, and the SEA buy label copies the normal one.
	/// </summary>
	void Awake()
	{
		Instance = this;
		gameObject.SetActive(false);
		labelEnable.text = InGameMessageTable.GetPropertyFromLanguage( "Vip_NowText");
		_sea_labelEnable.text = InGameMessageTable.GetPropertyFromLanguage( "Vip_NowText");
		labelVipPoint.text = InGameMessageTable.GetPropertyFromLanguage( "Vip_PointText");
		lableBuy.text = InGameMessageTable.GetPropertyFromLanguage( "Vip_ConsumptionButton");
		_sea_Label_Buy.text = lableBuy.text;
		_staticLabel_Title.text = InGameMessageTable.GetPropertyFromLanguage( "Vip_Title");
		_sea_staticLabel_Title.text = InGameMessageTable.GetPropertyFromLanguage( "Vip_Title");
		MAX_TAB_COUNT = vipTabs.Length;
	}
	
	void Update()
	{
		// Update only runs while the panel is active, so Escape closes it only when it is open.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			Hide();
			return;
		}

		Debug.LogWarning("curGrade : " + _curGrade);
		Debug.LogWarning("nextVip : " + _nextGrade);
	}

	/// <summary>
	/// No bound is checked here. In the SEA layout, SetNextVipInfo hides Next and Prev when the
	/// target table row is missing.
	/// </summary>
	public void OnNextButtonClick()
	{
		SetNextVipInfo(_nextGrade + 1);
	}

	public void OnPrevButtonClick()
	{
		SetNextVipInfo(_nextGrade - 1);
	}

	public void OnBuyButtonClick()
	{
		BuyGem();
	}

	/// <summary>
	/// Hiding first re-enables the shop's draggable camera if the shop is open. _isGotoShop then
	/// records whether the shop was closed before jumping to its jewel tab.
	/// </summary>
	public void BuyGem()
	{		
		Hide();

		if(ShopUI.Instance != null)
		{
			_isGotoShop = !ShopUI.Instance.gameObject.activeSelf;
			ShopUI.Instance.OnClickTopJewelButton();
		}
	}

	/// <summary>
	/// Polls every half second until PacketManager has no packets waiting for a reply, then
	/// rebuilds the panel.
	/// </summary>
	IEnumerator UpdateWait()
	{
		while (PacketManager.Instance._recvWaitPacketSeq.Count > 0)
		{
			yield return new WaitForSeconds(0.5f);
		}
		SetVipInfo();
	}

	public void OnClose()
	{
		Hide();
	}

	public void Send_Activity_Info()
	{
		// Hide clears this flag again.
		isClickVip = true;
		ActivityInfo.Instance.Send_Activity_Info(true);
	}

	public void Recv_Activity_Info(CPacket packet) 
	{
			S2C_Activity_Info s2cPacket = packet.GetBsonPacket<S2C_Activity_Info>();
			
			// Both lists are cleared before refilling, so repeated replies do not pile up entries.
			// Entries whose activityType is neither VipBag nor VipSignReward are dropped.
			vipActivityUI.vipBagInfos.Clear();
			vipActivityUI.vipSignInfos.Clear();
			
			for (int i = 0; i < s2cPacket.info.Length; i++)
			{ 
			if( Table<ActivityRewardTableData>.GetProperty(s2cPacket.info[i].activity_id).activityType == (int)ActivityUIConst.ActivityType.VipBag)
				{
					vipActivityUI.vipBagInfos.Add(s2cPacket.info[i]);
				}		
			else if (Table<ActivityRewardTableData>.GetProperty(s2cPacket.info[i].activity_id).activityType == (int)ActivityUIConst.ActivityType.VipSignReward)
				{
					vipActivityUI.vipSignInfos.Add(s2cPacket.info[i]);
				}
				
			}

		if (isReward)
		{
			// After a reward, only the selected grade's preview and the tabs are rebuilt; the
			// panel is not reopened.
			Instance.SetTabGrade(_curTabGrade);			
				SetTabs();					
			isReward = false;
		}
		else
		{
			Show();
		}
	}

	public void Show() 
	{
		_isGotoShop = false;

		// The shop's draggable camera is turned off while this panel is up; Hide turns it back on.
		if (ShopUI.Instance.gameObject.activeSelf)
		{
			ShopUI.Instance._draggableCamera.gameObject.SetActive(false);
		}
		TopInfoUI.Instance.Hide();
		// The panel is activated before SetVipInfo fills it.
		gameObject.SetActive(true);
		SetVipInfo();
	}

	/// <summary>
	/// Paired with OnReleaseVipItem, which hides the same tooltip.
	/// </summary>
	public void OnPressVipItem()
	{
		if (ToolTip != null)
		{
			ToolTip.SetActive(true);
			ItemTableData itemData = ItemTable.GetProperty(itemid);
			ToolTipTitle.text = itemData.name;
			ToolTipText.text = itemData.ToolTip;
		}
	}

	public void OnReleaseVipItem()
	{
		if (ToolTip != null)
		{
			ToolTip.SetActive(false);
		}
	}

	void SetVipInfo()
	{
		if (ClientSocket.Instance.IsSEA)
		{
			_normalObj.SetActive(false);
			_seaObj.SetActive(true);
		}
		else
		{
			_normalObj.SetActive(true);
			_seaObj.SetActive(false);
		}

		// The user's accumulated money, compared against each grade's OpenPoint.
		_currentMoney = ClientSocket.Instance._loginResult.rmb;

		int curGrade = UserInfo.Instance.GetVipGrade();
		
		_curGrade = curGrade;
        //유저가 밟아봤던 vip grade에 따라 하위 vip단계 기념품도 볼수 있도록 하다. 
        _curTabGrade = curGrade;

		// Selects the tab page that holds the current grade. With MAX_TAB_COUNT 5, grade 7 gives
		// 6/5 = 1. Grade 0 gives -1/5, which C# integer division truncates to 0.
		curTabPageNum = (_curTabGrade - 1) / MAX_TAB_COUNT;

		SetTabs();

		int nextVip = _curGrade + 1;

		VipTableData curProperty = VipTable.GetPropertyFromGrade(_curGrade);
		VipTableData nextProperty = VipTable.GetPropertyFromGrade(nextVip);
		if (curProperty != null)
		{
			// set index Panel
			_label_VipName.text = curProperty.Name;
			_currentVipLabel.text = curProperty.Name;
			_sea_currentVipLabel.text = curProperty.Name;
			if (_curGrade < Table<GlobalTableData>.GetProperty("VipMaxLevel").Note) // max 보다 작을때
			{
				float getPoint = 0;

				if (ClientSocket.Instance.IsSEA)
				{
					// SEA amounts are shown in hundredths, rounded to two decimals by formatting
					// and re-parsing. For example, OpenPoint 5000 and money 1234 give 3766/100 =
					// 37.66.
					getPoint = float.Parse(((nextProperty.OpenPoint - _currentMoney) / 100f).ToString("#0.00"));
				}
				else
				{
					getPoint = ((nextProperty.OpenPoint - _currentMoney));
				}

				_nextVipTip.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Vip_NextVipTip"), getPoint, nextProperty.Name);
				_sea_nextVipTip.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Vip_NextVipTip"),getPoint, nextProperty.Name);
			}
			else
			{
				_nextVipTip.text = InGameMessageTable.GetPropertyFromLanguage("Vip_MaxVipTip");
				_sea_nextVipTip.text = InGameMessageTable.GetPropertyFromLanguage("Vip_MaxVipTip");
			}

            // curGrade가 0일때는 vip1의 정보를 표시한다
            if (_curGrade == 0) 
            {
                curProperty = VipTable.GetPropertyFromGrade(1);
            }

            Picture1.spriteName = curProperty.BgBigPicture;

            Picture2.spriteName = curProperty.BgSamllPicture1;
            Picture2_info.text = curProperty.SmallPicture1Tip;

            Picture3.spriteName = curProperty.BgSamllPicture2;
            Picture3_info.text = curProperty.SmallPicture2Tip;

            // A Portrait of "0" selects the item preview; otherwise a nonzero ShowHero selects the
            // hero preview. When ShowIcon is 0, the item object is shown but its sprites and name
            // keep whatever they last held.
            if (curProperty.Portrait == "0")
            {
                ItemIcon.SetActive(true);
                ItemTableData itemData = ItemTable.GetProperty(curProperty.ShowIcon);
                if (curProperty.ShowIcon != 0)
                {
                    itemicon.atlas = ItemTable.GetProperty(curProperty.ShowIcon).AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas; 
                    itemicon.spriteName = ItemTable.GetProperty(curProperty.ShowIcon).IconID;

                    //유저가 조각 또는 유저 영웅 조각 아이템 얻을 경우, 그 아이템 하단에 해당 영웅 조각 아이템 출력하라는 바탕화면의 요구가 있다.
                    if (itemData.ItemType == ItemTypeEnum.kFragment || itemData.ItemType == ItemTypeEnum.kHeroFragment)
                    {
                        HeroTableData heroData = HeroTable.GetProperty(itemData.OptionPoint[0]);
                        itemSuipian.spriteName = heroData.IconID;
                    }
                    else
                    {
                        itemSuipian.spriteName = string.Empty;
                    }

                    edge.spriteName = ItemTable.GetProperty(curProperty.ShowIcon).GetGradeSpriteName(false);

                    name.color = new Color32(19, 255, 0, 255);
                    name.text = ItemTable.GetProperty(curProperty.ShowIcon).name;
                }
                heroicon.gameObject.SetActive(false);
            }
            else if (curProperty.ShowHero != 0)
            {
                HeroTableData heroTableData = HeroTable.GetProperty(curProperty.ShowHero);

                ItemIcon.SetActive(false);
                heroicon.gameObject.SetActive(true);
                string heroName = heroTableData.name;
                name.color = new Color32(255, 255, 255, 255);
                // The grade colour prefix is closed by NGUI's [-] tag, so only the name is
                // coloured.
                heroName = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(heroTableData.Colour), heroName);//영웅 등급 컬러 추가
                name.text = heroName;
                heroicon.spriteName = curProperty.Portrait;
            }		
			
		}

		// Shows the current grade's preview. When that row exists, it overwrites the pictures and
		// featured entry set above.
		SetNextVipInfo(_curGrade + 1);

		// exp bar
		float curMoney;
		// At max level, the denominator becomes the current grade's OpenPoint, so the bar can read
		// full instead of pointing past the last grade.
		float nextMoney = _curGrade >= GlobalTable.GetNote("VipMaxLevel") ? curProperty.OpenPoint : nextProperty.OpenPoint;


		if (ClientSocket.Instance.IsSEA)
		{
			curMoney = float.Parse((_currentMoney / 100f).ToString("#0.00"));
			nextMoney = float.Parse((nextMoney / 100f).ToString("#0.00"));
		}
		else
		{
			curMoney = _currentMoney;
		}

		

		_labelVipProgress.text = string.Format((curMoney).ToString() + "/" + nextMoney.ToString(), new object[0]);
		// For example, 1234/5000 gives a fill of 0.2468.
		_spriteVipProgress.fillAmount = curMoney / nextMoney;

		if (ClientSocket.Instance.IsSEA)
		{
			_sea_labelVipProgress.text = string.Format( (curMoney).ToString() + "/" + nextMoney.ToString(), new object[0]);
			_sea_spriteVipProgress.fillAmount = curMoney / nextMoney;

		}
	}

	/// <summary>
	/// grade is one above the grade to display. Next and Prev step it by one, and SetTabGrade
	/// passes the tab grade plus one.
	/// </summary>
	void SetNextVipInfo(int grade)
	{
		_nextGrade = grade;

        //현재 vip 단계일 때만 포인터 출력
        if ((_nextGrade - 1) != UserInfo.Instance.GetVipGrade())
        {
            _sea_current_vip.gameObject.SetActive(false);
        }
        else
        {
            _sea_current_vip.gameObject.SetActive(true);
        }

		VipTableData nextProperty = new VipTableData();

		if (ClientSocket.Instance.IsSEA)
		{
			nextProperty = VipTable.GetPropertyFromGrade(grade - 1);		

		}
		else
		{
			nextProperty = VipTable.GetPropertyFromGrade(grade - 1);
		}

		// If the row is missing, nothing in the preview changes. Only the buttons and viewports
		// below are updated.
		if (nextProperty != null)
		{
			_label_NextVipName.text = nextProperty.Name;

			_sea_label_NextVipName.text = _label_NextVipName.text;

			// The grade 0 row still supplies the name shown above, but its pictures and featured
			// entry come from grade 1.
			if (grade - 1 == 0)//vip0일 때는 vip1 정보를 불러온다.
			{
				nextProperty = VipTable.GetPropertyFromGrade(grade);
			}

            Picture1.spriteName = nextProperty.BgBigPicture;

            Picture2.spriteName = nextProperty.BgSamllPicture1;
            Picture2_info.text = nextProperty.SmallPicture1Tip;

            Picture3.spriteName = nextProperty.BgSamllPicture2;
            Picture3_info.text = nextProperty.SmallPicture2Tip;

            if (nextProperty.Portrait == "0")
            {
                ItemTableData itemData = ItemTable.GetProperty(nextProperty.ShowIcon);
                ItemIcon.SetActive(true);
                if (nextProperty.ShowIcon != 0)
                {

                    itemicon.atlas = ItemTable.GetProperty(nextProperty.ShowIcon).AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    itemicon.spriteName = ItemTable.GetProperty(nextProperty.ShowIcon).IconID;

                    //유저가 조각 또는 유저 영웅 조각 아이템 얻을 경우, 그 아이템 하단에 해당 영웅 조각 아이템 출력하라는 바탕화면의 요구가 있다.
                    if (itemData.ItemType == ItemTypeEnum.kFragment || itemData.ItemType == ItemTypeEnum.kHeroFragment)
                    {
                        HeroTableData heroData = HeroTable.GetProperty(itemData.OptionPoint[0]);
                        itemSuipian.spriteName = heroData.IconID;
                    }
                    else
                    {
                        itemSuipian.spriteName = string.Empty;
                    }
                    
                    name.color = new Color32(19, 255, 0, 255);
                    name.text = ItemTable.GetProperty(nextProperty.ShowIcon).name;
                    edge.spriteName = ItemTable.GetProperty(nextProperty.ShowIcon).GetGradeSpriteName(false);
                }
                heroicon.gameObject.SetActive(false);
            }
            else if (nextProperty.ShowHero != 0)
            {
                HeroTableData heroTableData = HeroTable.GetProperty(nextProperty.ShowHero);
                
                ItemIcon.SetActive(false);
                heroicon.gameObject.SetActive(true);
                
                name.color = new Color32(255, 255, 255, 255);
                string heroName = heroTableData.name;
                heroName = string.Format("{0}{1}[-]", HeroGradeColor.GetHeroGradeColor(heroTableData.Colour), heroName);//영웅 등급 컬러 추가
                name.text = heroName;
                heroicon.spriteName = nextProperty.Portrait;
            }

            // Set even for a hero preview, where ShowIcon may be 0.
            itemid = nextProperty.ShowIcon;

			_sea_label_DetailInfo.text = _label_NextVipDetailInfo.text;
		}

		if (ClientSocket.Instance.IsSEA)
		{
			// Next is offered only if grade exists in the table, which is one above the
			// displayed grade. Prev is offered only if the grade below the displayed one exists.
			_sea_button_Next.gameObject.SetActive(VipTable.GetPropertyFromGrade(grade) != null);
			_sea_button_Prev.gameObject.SetActive(VipTable.GetPropertyFromGrade(grade - 2) != null);
		}

		if (_next_Info_Viewport != null)
		{
			// Both viewports are moved to fixed positions on every call.
			_next_Info_Viewport.GetComponent<Transform>().localPosition = new Vector3(9977.55f, 20.94f);
		}


		if (ClientSocket.Instance.IsSEA)
		{
			if (_sea_next_Info_Viewport != null)
			{
				// The SEA viewport borrows the normal viewport's source camera before being moved.
				_sea_next_Info_Viewport.sourceCamera = _next_Info_Viewport.sourceCamera;
				_sea_next_Info_Viewport.GetComponent<Transform>().localPosition = new Vector3(20167.95f, -7.94731f, 0f);
			}
		}
	}

	public void Hide()
	{
		// Mirrors Show: it restores the shop's draggable camera and the top info bar before
		// deactivating.
		if (ShopUI.Instance.gameObject.activeSelf)
		{
			ShopUI.Instance._draggableCamera.gameObject.SetActive(true);
		}
		isClickVip = false;
		TopInfoUI.Instance.Show();
		gameObject.SetActive(false);		
	}

	public void GotoNextPart()
	{
		// No bound is checked here. SetTabs hides the arrows at the first and last pages.
		curTabPageNum += 1;
		SetTabs();
	}

	public void GotoPrevPart()
	{
		curTabPageNum -= 1;
		SetTabs();
	}

	/// <summary>
	/// Marks the tab grade as selected and previews that same grade through SetNextVipInfo's
	/// one-above convention.
	/// </summary>
	public void SetTabGrade(int grade)
	{
		_curTabGrade = grade;
		SetNextVipInfo(grade+1);
	}

	public void SetTabs()
	{
		// vipActivityUI is set up for the selected grade before the tab row is drawn.
		vipActivityUI.Setup(_curTabGrade);

		int visibleMaxGrade = 0;
		
		// Users at or above DisplayHighVip can page through every table row. Others see up to
		// DisplayHighVip + 1; for example, with DisplayHighVip 5 and the user at VIP3, the limit
		// is 6.
		if (UserInfo.Instance.UserInfoData.vip >= Table<GlobalTableData>.GetProperty("DisplayHighVip").Note)
		{
			visibleMaxGrade = Table<VipTableData>.DataList.Length;//최대 VIP단계
		}
		else
		{
			visibleMaxGrade = Table<GlobalTableData>.GetProperty("DisplayHighVip").Note + 1;
		}

		int curTableGrade = 0;//VIP단계번호

		bool isCompleteButtonEnable = true;//선물판 단원화상의 "우"단추표시와 코드 가능
		bool isLeftLineSpriteEnable = true;//선물판 단원화상의 "좌"선표시에 대한 코드 가능
		bool reverseCheck = false;

		for (int i=0; i< MAX_TAB_COUNT; ++i)
		{								
			if (!reverseCheck)
			{
			
				//각 VIP단계표시번호는 VIP1단계(표시번호 1), VIP2단계(표시번호 2), ...이다.
				curTableGrade = i + curTabPageNum * MAX_TAB_COUNT + 1;//현재 단원에 속하는 VIP단계
				// Once the limit is reached, later tabs reuse the same curTableGrade and lose the
				// left line. With limit 6 and page 0, grades 1 to 5 are drawn, and grade 5 (6 >=
				// 6) has no complete button. With limit 6 and page 1, all five tabs show grade 6,
				// and the last four lose the left line.
				if (curTableGrade + 1 >= visibleMaxGrade)//만약 그 범위에 속하는 VIP단계가 최대 VIP단계보다 크거나 같다면
				{
					isCompleteButtonEnable = false;
					reverseCheck = true;//최대 VIP단계 Tab판을 한계로 판단
				}
			}
			else
			{
				isLeftLineSpriteEnable = false;
			}

			// A grade-0 user gets the VIP1 tab selected.
			if (_curTabGrade == 0)
			{
				_curTabGrade = 1;
			}

			if (curTableGrade == _curTabGrade)
			{
				vipTabs[i].Setup(curTableGrade, isCompleteButtonEnable, isLeftLineSpriteEnable, true);
			}
			else
			{
				vipTabs[i].Setup(curTableGrade, isCompleteButtonEnable, isLeftLineSpriteEnable, false);
			}
		}

		//단원 선표시원에 표시하는 버튼을 표시할수 있는가 아닌가를 설정하다.
		if (curTabPageNum == 0)
		{
			leftTabArrow.SetActive(false);
		}
		else
		{
			leftTabArrow.SetActive(true);
		}

		// The right arrow is hidden when the next page would begin at or past the limit. For
		// example, page 0 with MAX_TAB_COUNT 5 and limit 6 gives 6 >= 6, so it is hidden.
		if ((curTabPageNum+1) * MAX_TAB_COUNT + 1 >= visibleMaxGrade)
		{
			RightTabArrow.SetActive(false);
		}
		else
		{
			RightTabArrow.SetActive(true);
		}
	}
}
