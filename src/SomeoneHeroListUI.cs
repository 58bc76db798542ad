/*
 * Shows another player's heroes as a horizontally scrolling row of NGUI cards, with three team
 * tabs and two sort tabs. UpdateSlotList reads the hero packet held by SomeoneUI. It sorts the
 * heroes, moves the selected team's members to the front, spawns their characters through HeroBG,
 * totals their fight ratio, and fills a pool of eleven cards. Update then recycles cards as the
 * draggable camera moves, keeping _curStartSlot and _curLastSlot as the window of list indices
 * that the pool shows, and toggles the two arrow objects. The tab callbacks rebuild the list,
 * except for the first checked event, which the "First" flags absorb.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 용병 리스트
/// </summary>
public class SomeoneHeroListUI : MonoBehaviour
{
	#region Member Variables
	/// <summary>
	/// Number of card objects in the pool; lists longer than this are shown by recycling cards in
	/// Update rather than by creating more.
	/// </summary>
	const int MaxSlot = 11;
	const int TEAM1 = 0;
	const int TEAM2 = 1;
	const int TEAM3 = 2;
	const int SORT_RANK = 0;
	const int SORT_LEVEL = 1;
	const int MAX_HERO_SLOT = 3;
	//-- List ------------------------------------------------------
	private List<SomeoneInfo> _someoneHeroList = null;
	/// <summary>
	/// Rows are teams (TEAM1..TEAM3) and columns are positions; each entry is a hero uid, and a
	/// value of 0 or less means the position is empty.
	/// </summary>
	private int[][] _party;
	public UIDraggableCamera _someoneHeroListCamera;
	/// <summary>
	/// _curStartSlot and _curLastSlot are the indices in _someoneHeroList of the leftmost and
	/// rightmost pooled cards; each recycle in Update moves both by one.
	/// </summary>
	private int _curStartSlot;
	private int _curLastSlot; //Last 표기나 화살표 버튼 등에 사용하기 전에, 반드시 저수량이 0이 아님을 확정지어야 함.
	//-- List Slot Info --------------------------------------------
	public GameObject _slotRoot;
	public GameObject _slotPrefab;
	/// <summary>
	/// Card spacing: background width plus a 5-unit gap, set in CreateBasicSlot and zero until
	/// then.
	/// </summary>
	private float _prefabWidth;
	private List<SomeoneCard> _slotList = new List<SomeoneCard>();
	//-- Tabs ------------------------------------------------------
	public bool _tabTeamFirst = true;
	public UIToggle[] _tabTeams;
	private int _tabStateTeam;
	private bool _tabSortFirst = true;
	public UIToggle[] _tabSorts;
	private int _tabStateSort;
	//-- Hero Abilitiy Slots ---------------------------------------
	public GameObject _heroSlotTitlePrefab;
	public GameObject[] _heroSlotTitlePositions;
	private HeroBG_Slot[] _heroSlotTitles;
	//-- ETC -------------------------------------------------------
	public UILabel _lblHeroNum;
	public UILabel _lblFightRatio;
	public GameObject[] _teamArrows;
	private int _displayCardNum;
	#endregion

	#region Override Methods
	/// <summary>
	/// 용병 리스트를 화면에 표시한다.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);

		// Show selects the rank tab only once; OnClickSortRank treats that first checked event as
		// this initial selection and only clears _tabSortFirst.
		if (_tabSortFirst) {
			this._tabSorts[0].value = true;
		}

		// On the first show, the list is built here and OnClickTeam1 then just records the team.
		// If another team was selected, the rebuild instead comes from OnClickTeam1 once the
		// toggle changes.
		if (_tabTeamFirst) {
			this._tabTeams[0].value = true;
			UpdateSlotList(TEAM1);
		} else if (_tabStateTeam == TEAM1) {
			UpdateSlotList(TEAM1);
		} else {
			// Stopping by name cancels a switch still pending from an earlier Show, so only one
			// coroutine sets the toggle.
			StopCoroutine("ChangeTeamTab");
			StartCoroutine("ChangeTeamTab", TEAM1);
		}
	}

	private IEnumerator ChangeTeamTab(int teamNum)
	{
		// The toggle changes only after the current frame has rendered, so the team-1 rebuild runs
		// from its callback at that point.
		yield return new WaitForEndOfFrame();
		this._tabTeams[teamNum].value = true;
	}

	/// <summary>
	/// 용병 리스트를 화면에서 감춘다.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	#endregion

	#region Private Methods
	private void CreateBasicSlot()
	{
		for (int i = 0; i < MaxSlot; ++i)
		{
			GameObject slotObj = NGUITools.AddChild(_slotRoot, _slotPrefab);
			slotObj.name = string.Format("{0}SomeoneCard", i);
			SomeoneCard card = slotObj.GetComponent<SomeoneCard>();
			_slotList.Add(card);
			card.gameObject.SetActive(false);
		}

		// Reads the first card's size, so MaxSlot must stay above zero.
		this._prefabWidth = this._slotList[0]._backgroundImg.localSize.x + 5;
	}
	
	/// <summary>
	/// 슬롯리스트를 업데이트한다
	/// </summary>
	/// <param name="teamNum"></param>
	public void UpdateSlotList(int teamNum)
	{
		int fightValue = 0;
		//-- 2. hero 인벤토리에서 팀원들을 분리한다.(1에서 얻은 uid로 hero인벤을 돌려 배열에 저장한다)
		//-- 4. position별 해당 uid의 fightValue 정보를 얻어 더한다.
		//-- 5. hero 인벤정보와 팀원 uid를 지닌 chracter_table_id로 캐릭터Object를 Spawn한다.
		//-- 7. hero 인벤정보에 생성된 팀원 uid의 fightValue를 더해 총 fightValue를 계산해낸다.
		//-- 9. 비어있는 position에 대해서는 삭제처리를 해낸다.
		S2C_Someone_Hero param = null;
		if (SomeoneUI.Instance != null &&
		    SomeoneUI.Instance._prSomeoneHero != null)
		{
			param = SomeoneUI.Instance._prSomeoneHero;
		}
		
		int member = 0;
		_tabStateTeam = teamNum;
		// If there is no packet, no heroes, or team 1's first position is empty, nothing is
		// rebuilt, even for another team, though _tabStateTeam has already changed above.
		if (param != null && param.heros != null && 0 < param.heros.Length && 0 < param.party[0][0]) // hero 수가 1이상이고, 인벤의 첫 팀원이 존재하는지
		{
			//-- 0. 기본값 세팅
			this._curStartSlot = 0;
			this._curLastSlot = 0;
			// A new list holds the heroes, so the sorting and removals below leave param.heros in
			// its received order.
			this._someoneHeroList = new List<SomeoneInfo>(param.heros);
			this._party = param.party;
			if (_slotList.Count == 0)
			{
				CreateBasicSlot();
			}

			if (0 < this._someoneHeroList.Count)
			{
				if (1 < this._someoneHeroList.Count)
				{
					if (_tabStateSort == SORT_RANK)
					{
						// Sorting comes before team members are taken out, so the remaining
						// non-members keep this order behind the team block.
						this._someoneHeroList.Sort((x,y) => { return (HeroSortRank(x, y)); });
					}
					else if (_tabStateSort == SORT_LEVEL)
					{
						this._someoneHeroList.Sort((x,y) => { return (HeroSortLevel(x, y)); });
					}
				}

				member = 0;
				int selectIndex = 0;
				SomeoneInfo selectData = null;
				SomeoneInfo[] selectDatas = new SomeoneInfo[
					Table<GlobalTableData>.GetProperty("MaxTeamMember").Note];
				if (1 <= this._someoneHeroList.Count) // 인벤 내용이 1개라도 있는가?
				{
					for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; ++i) // i는 position 번호로 3번을 최대로 돈다
					{
						//-- party에 행에 대한 배시기에 대한 내용이 존재하는지 확인한다.
						if (_tabStateTeam < TEAM1)
						{
							// A negative team index falls back to team 1's row.
							member = this._party[0][i];
						}
						else
						{
							member = this._party[_tabStateTeam][i]; // position에 해당하는 uid
						}
						if (0 < member) // uid가 존재한다면
						{
							// FindIndex gives -1 when the uid is not among the heroes; that
							// position then stays null and is treated as empty below.
							selectIndex = _someoneHeroList.FindIndex((aHero) =>
									{
										return aHero.uid == member;
									} ); // uid와 일치하는 특정 hero의 index를 얻는다
							if (0 <= selectIndex)
							{
								selectData = _someoneHeroList[selectIndex];
								if (selectData != null)
								{
									// Removed here and reinserted at the front later, so a team
									// member is never listed twice.
									this._someoneHeroList.RemoveAt(selectIndex); // list [hero index]
									selectDatas[i] = selectData; // 파티원들을 따로 저장
									// 파이팅값 계산
									fightValue += HeroUIDataManager.Instance.GetSomeHeroFightRatio(selectData);
									selectData = null;
								}
								// The label is rewritten after each matched position and ends with
								// the running total. If no position matches, it keeps its previous
								// text.
								_lblFightRatio.text =
									string.Format(InGameMessageTable.GetPropertyFromLanguage("FightRatio") + fightValue.ToString(), new object[0]);
							}
						}
					}

					HeroTableData heroTableData = null;
					// Walking positions backwards with Insert(0) leaves them in ascending order at
					// the front. If positions 0, 1 and 2 hold A, B and C, inserting C, then B,
					// then A gives A, B, C, followed by the sorted rest. An empty position removes
					// its character and clears its title.
					for (int i = Table<GlobalTableData>.GetProperty("MaxTeamMember").Note - 1; 0 <= i; --i)
					{
						if (selectDatas[i] != null)
						{
							//-- 1위치에 자신 정보를 넣는다.(항상 가장 앞에 있는 slot에 존재해야 하기 때문에)
							_someoneHeroList.Insert(0, selectDatas[i]);

							heroTableData = HeroTable.GetProperty(selectDatas[i].hero_table_id);
							if (heroTableData != null)
							{
								//-- 캐릭터를 생성한다.
								HeroBG.Instance.LoadTeamHeroCharacter(
									heroTableData.DataCode, i);
								//-- 캐릭터 타이틀에 대한 내용을 업데이트한다.
								UpdateHeroSlotTitle(heroTableData.ID, selectDatas[i].level, i);
							}
						}
						else
						{
							//-- 영웅 인벤에 해당 영웅이 존재하지 않을 경우에 대한 처리를 한다
							HeroBG.Instance.DeleteTeamCharacter(i);
							//-- 캐릭터 타이틀에 대한 내용을 업데이트한다.
							UpdateHeroSlotTitle(0, 0, i);
						}
					}
				}
				
				// Cards are filled only while this object is active, which is why Show activates
				// it before building.
				if (gameObject.activeSelf)
				{
					for (int i = 0; i < _slotList.Count; ++i)
					{
						if (i < _someoneHeroList.Count)
						{
							// _curLastSlot starts at 0 and grows for every card after the first,
							// so card i shows hero i. For 5 heroes it ends at 4 and cards 5 to 10
							// are hidden; for 20 heroes it ends at 10.
							if (0 < _curLastSlot || 0 < i)
							{
								_curLastSlot++;
							}

							_slotList[i].gameObject.SetActive(true);
							_slotList[i].transform.localPosition = new Vector3(i * _prefabWidth , 0, 0);
							_slotList[i].UpdateCard(_someoneHeroList[_curLastSlot]);
							_slotList[i].SetTeamMember(this.IsTeamMember(_someoneHeroList[_curLastSlot].uid));

							if (!_slotList[i].gameObject.activeSelf)
							{
								_slotList[i].gameObject.SetActive(true);
							}
						}
						else
						{
							_slotList[i].gameObject.SetActive(false);
						}
					}
				}
				
				// Counts every hero in the packet, team members included, with N0 digit grouping.
				if (_lblHeroNum != null)
					_lblHeroNum.text = param.heros.Length.ToString("N0");
			}
			
								
			// Horizontal drag is on (scale 1) only for more than 8 heroes; otherwise its scale is
			// set to 0.
			if (_someoneHeroList != null && 8 < _someoneHeroList.Count)
			{
				_someoneHeroListCamera.scale.x = 1;
			}
			else
			{
				_someoneHeroListCamera.scale.x = 0;
			}
		}
		
	}
	
	/// <summary>
	/// Before the first rebuild the list is null, so only the arrow logic runs and both arrows are
	/// hidden.
	/// </summary>
	public void Update()
	{
		// 오른쪽으로 스크롤 중이다 (리스트 길이가 최대 길이 11보다 크다?)
		if (_someoneHeroList != null && _curLastSlot < _someoneHeroList.Count - 1)
		{
			// 스크롤바가 한칸 이상 스크롤 되었다: 스크롤바가 스크롤이 되면 가장 왼쪽의 Hero Ui를 삭제하고 가장 오른쪽에 있는 Hero Ui를 새로 생성한다
			if (_someoneHeroListCamera.transform.localPosition.x >= _prefabWidth * 2)
			{
				// Once the camera has moved two card widths right and heroes remain past the
				// window, the camera steps back one width. The leftmost card is destroyed and a
				// card for the next hero is appended, then all cards are repositioned so the view
				// does not jump. With a width of 205, x goes from 410 to 205 and the window from
				// [0,10] to [1,11]. At most one recycle happens per frame.
				_someoneHeroListCamera.transform.localPosition = new Vector3(
					_someoneHeroListCamera.transform.localPosition.x - _prefabWidth, 0, 0);
				Destroy(_slotList[0].gameObject);
				_slotList.RemoveAt(0);
				
				_curStartSlot++;
				_curLastSlot++;
				
				GameObject slotObj = NGUITools.AddChild(_slotRoot, _slotPrefab);
				SomeoneCard card = slotObj.GetComponent<SomeoneCard>();
				card.UpdateCard(_someoneHeroList[_curLastSlot]);
				card.SetTeamMember(this.IsTeamMember(_someoneHeroList[_curLastSlot].uid));
				_slotList.Add(card);
				for(int index = 0 ; index < _slotList.Count; index++)
				{
					_slotList[index].transform.localPosition = new Vector3(index * _prefabWidth , 0, 0);
				}
				
			}
		}
		
		// 왼쪽으로 스크롤 중이다
		if (_curStartSlot > 0)
		{
			// 스크롤바가 한칸 이상 스크롤 되었다
			if (_someoneHeroListCamera.transform.localPosition.x <= _prefabWidth)
			{
				// This mirrors the right scroll: at one width or less with hidden heroes on the
				// left, the last card is dropped and the previous hero is prepended.
				_someoneHeroListCamera.transform.localPosition = new Vector3(
					_someoneHeroListCamera.transform.localPosition.x + _prefabWidth, 0, 0);
				Destroy(_slotList[_slotList.Count - 1].gameObject);
				_slotList.RemoveAt(_slotList.Count - 1);
				
				_curStartSlot--;
				_curLastSlot--;
				
				GameObject slotObj = NGUITools.AddChild(_slotRoot, _slotPrefab);
				SomeoneCard card = slotObj.GetComponent<SomeoneCard>();
				card.UpdateCard(_someoneHeroList[_curStartSlot]);
				card.SetTeamMember(this.IsTeamMember(_someoneHeroList[_curStartSlot].uid));
				_slotList.Insert(0, card);
				for(int index = 0 ; index < _slotList.Count; index++)
				{
					_slotList[index].transform.localPosition = new Vector3(index * _prefabWidth , 0, 0);
				}
			}
		}
		
		_displayCardNum = _curLastSlot - _curStartSlot + 1; //이제 여기서 쓰는 변수의 의미는 '현재 표시된 카드갯수'다
		// Arrows appear only when the window holds more than 8 cards; with 8 or fewer, both are
		// hidden.
		if (8 < _displayCardNum)
		{
			// _prefabWidth - 5 is the bare card width, so the left arrow hides while the camera
			// sits within the first card.
			if (_someoneHeroListCamera.transform.localPosition.x < _prefabWidth - 5)
			{
				if (_teamArrows[0].gameObject.activeSelf)
				{
					_teamArrows[0].gameObject.SetActive(false);
				}
			}
			else
			{
				if (!_teamArrows[0].gameObject.activeSelf)
				{
					_teamArrows[0].gameObject.SetActive(true);
				}
			}
			// The right arrow hides once the window reaches the list end and the camera has
			// scrolled far enough. For 11 cards 200 wide, 8 + x/200 >= 10 holds from x = 400.
			if (_curLastSlot == _someoneHeroList.Count - 1 &&
				(8 + _someoneHeroListCamera.transform.localPosition.x / (_prefabWidth - 5) >= _displayCardNum - 1))
			{
				if (_teamArrows[1].gameObject.activeSelf)
				{
					_teamArrows[1].gameObject.SetActive(false);
				}
			}
			else
			{
				if (!_teamArrows[1].gameObject.activeSelf)
				{
					_teamArrows[1].gameObject.SetActive(true);
				}
			}
		}
		else
		{
			if (_teamArrows[0].gameObject.activeSelf)
			{
				_teamArrows[0].gameObject.SetActive(false);
			}
			if (_teamArrows[1].gameObject.activeSelf)
			{
				_teamArrows[1].gameObject.SetActive(false);
			}
		}
	}
	#endregion

	#region Callback Methods
	/// <summary>
	/// 탭 1번 클릭시 콜백함수
	/// </summary>
	public void OnClickTeam1()
	{
		// Reacts only to the toggle turning on; the first such event after _tabTeamFirst just
		// records the team, because Show already built the list.
		if (_tabTeams[0].value)
		{
			if (!_tabTeamFirst)
			{
				UpdateSlotList(TEAM1);	
			}
			else
			{
				_tabStateTeam = TEAM1;
				_tabTeamFirst = false;
			}
		}
	}

	/// <summary>
	/// 탭 2번 클릭시 콜백함수
	/// </summary>
	public void OnClickTeam2()
	{
		if (_tabTeams[1].value)
		{
			if (!_tabTeamFirst)
			{
				UpdateSlotList(TEAM2);
			}
			else
			{
				_tabStateTeam = TEAM2;
				_tabTeamFirst = false;
			}
		}
	}

	/// <summary>
	/// 탭 3번 클릭시 콜백함수
	/// </summary>
	public void OnClickTeam3()
	{
		if (_tabTeams[2].value)
		{
			if (!_tabTeamFirst)
			{
				UpdateSlotList(TEAM3);
			}
			else
			{
				_tabStateTeam = TEAM3;
				_tabTeamFirst = false;
			}
		}
	}

	/// <summary>
	/// 정렬탭 rank 클릭시 콜백함수
	/// </summary>
	public void OnClickSortRank()
	{
		// The first checked event leaves _tabStateSort at its default 0, SORT_RANK, which matches
		// the tab Show selects.
		if (_tabSorts[0].value)
		{
			if (!_tabSortFirst)
			{
				_tabStateSort = SORT_RANK;
				UpdateSlotList(_tabStateTeam);
			}
			else
			{
				_tabSortFirst = false;	
			}
		}
	}

	/// <summary>
	/// 정렬탭 level 클릭시 콜백함수
	/// </summary>
	public void OnClickSortLevel()
	{
		if (_tabSorts[1].value)
		{
			if (!_tabSortFirst)
			{
				_tabStateSort = SORT_LEVEL;
				UpdateSlotList(_tabStateTeam);
			}
			else
			{
				_tabSortFirst = false;	
			}
		}
	}

	/// <summary>
	/// Orders descending by table grade, then enchant, level and hero_table_id, returning -1 when
	/// src goes first. It returns 0 only when all four are equal, and 1 otherwise, including for
	/// null heroes, non-positive ids or missing table rows. For example, grades 5 and 3 give -1.
	/// </summary>
	private int HeroSortRank(SomeoneInfo src, SomeoneInfo dest)
	{
		if (src != null && 0 < src.hero_table_id && 
			dest != null && 0 < dest.hero_table_id)
		{
			HeroTableData srcTable = HeroTable.GetProperty(src.hero_table_id);
			HeroTableData destTable = HeroTable.GetProperty(dest.hero_table_id);
			if (srcTable != null && destTable != null)
			{
				//-- 1.등급으로 정렬하고
				if (srcTable.Grade > destTable.Grade)
				{
					return -1;
				}
				//-- 2.등급이 같다면 강화수치로 정렬한다
				if (srcTable.Grade == destTable.Grade)
				{
					if (src.enchant > dest.enchant)
					{
						return -1;
					}
					//-- 3.강화도 같다면 레벨로 정렬한다
					if (src.enchant == dest.enchant)
					{
						if (src.level > dest.level)
						{
							return -1;
						}
						//-- 4.강화, 레벨 모두 같다면 아이디로 정렬한다
						if (src.level == dest.level)
						{
							if (src.hero_table_id > dest.hero_table_id)
							{
								return -1;
							}
							if (src.hero_table_id == dest.hero_table_id)
							{
								return 0;
							}
						}
					}
				}
			}
		}
		
		return 1;
	}

	/// <summary>
	/// Same scheme as HeroSortRank with the keys in the order level, enchant, grade, hero_table_id.
	/// </summary>
	private int HeroSortLevel(SomeoneInfo src, SomeoneInfo dest)
	{
		if (src != null && 0 < src.hero_table_id && 
			dest != null && 0 < dest.hero_table_id)
		{
			HeroTableData srcTable = HeroTable.GetProperty(src.hero_table_id);
			HeroTableData destTable = HeroTable.GetProperty(dest.hero_table_id);
			if (srcTable != null && destTable != null)
			{
				//-- 1.레벨로 정렬하고
				if (src.level > dest.level)
				{
					return -1;
				}
				//-- 2.레벨이 같다면 강화수치로 정렬한다
				if (src.level == dest.level)
				{
					if (src.enchant > dest.enchant)
					{
						return -1;
					}
					//-- 3.강화도 같다면 등급으로 정렬한다
					if (src.enchant == dest.enchant)
					{
						if (srcTable.Grade > destTable.Grade)
						{
							return -1;
						}
						//-- 4.강화, 등급 모두 같다면 아이디로 정렬한다
						if (srcTable.Grade == destTable.Grade)
						{
							if (src.hero_table_id > dest.hero_table_id)
							{
								return -1;
							}
							if (src.hero_table_id == dest.hero_table_id)
							{
								return 0;
							}
						}
					}
				}
			}
		}
		
		return 1;
	}
	
	/// <summary>
	/// Checks the uid against row _tabStateTeam of _party, which UpdateSlotList must have set; a
	/// uid of 0 or less is never a member.
	/// </summary>
	public bool IsTeamMember(int uid)
	{
		bool ret = false;
		if (0 < uid)
		{
			int member = 0;
			for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; ++i)
			{
				member = this._party[_tabStateTeam][i];
				if (0 < member && uid == member)
				{
					ret = true;
					break;
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Title objects are created on the first call under the three position objects. If the prefab
	/// or positions are unset, the call does nothing and creation is tried again next time. A
	/// positive id and level show and fill the title for that position; anything else hides and
	/// empties it.
	/// </summary>
	private void UpdateHeroSlotTitle(int id, int level, int member)
	{
		if (_heroSlotTitles == null)
		{
			if (_heroSlotTitlePrefab != null && _heroSlotTitlePositions != null)
			{
				GameObject titleObj = null;
				_heroSlotTitles = new HeroBG_Slot[MAX_HERO_SLOT];
				for (int i = 0; i < MAX_HERO_SLOT; ++i)
				{
					if (_heroSlotTitlePositions[i] != null)
					{
						titleObj = NGUITools.AddChild(_heroSlotTitlePositions[i], _heroSlotTitlePrefab);
						if (titleObj != null)
						{
							_heroSlotTitles[i] = titleObj.GetComponent<HeroBG_Slot>();
						}
					}
				}	
			}
			else
			{
				return;
			}
		}

		if (0 < id && 0 < level)
		{
			if (_heroSlotTitles[member] != null &&
				0 <= member && member < MAX_HERO_SLOT)
			{
				_heroSlotTitles[member].gameObject.SetActive(true);
				_heroSlotTitles[member].SetHeroSlot(id, level);
			}
		}
		else
		{
			if (_heroSlotTitles[member] != null &&
				0 <= member && member < MAX_HERO_SLOT)
			{ 
				_heroSlotTitles[member].gameObject.SetActive(false);
				_heroSlotTitles[member].EmptyHeroSlot();
			}
		}
	}

	
	/// <summary>
	/// Uses the user id and name that SomeoneUI stored when it requested this hero list.
	/// </summary>
	public void OnClickRequestFriend ()
	{
		if (MessageBoxUI.Instance != null)
		{
			MessageBoxUI.Instance.PushMessageBoxForRequestFriend(true, SomeoneUI.Instance.UserId, SomeoneUI.Instance.UserName);
		}
	}
	#endregion
}
