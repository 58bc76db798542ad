/*
 * Builds the scrollable list of hero cards for the team, adventure, upgrade and mix screens, and
 * filters and orders the player's heroes to suit the current screen. Setup calls CardInit, which
 * copies the inventory's hero dictionary into _infoListsCopy, grows the pool of HeroUISlotHero
 * cards to match and hides every card. Setup then branches on HeroUIManager's state to remove,
 * place and sort entries, and fills one pooled card per remaining hero in that order. Removing an
 * entry from the copy once it is placed keeps a hero from getting two cards. The two sort buttons
 * flip a direction flag, choose the sort key and rebuild the whole list through Setup.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Diagnostics;
using System.Collections.Generic;

public class HeroUIShare : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. A later instance destroys its own GameObject and leaves this reference
    /// unchanged.
    /// </summary>
    public static HeroUIShare Instance;

    /// <summary>
    /// The pool only grows in CardInit and never shrinks. Cards past the current hero count stay
    /// inactive.
    /// </summary>
    private List<HeroUISlotHero> _cardObjs = new List<HeroUISlotHero>();
    /// <summary>
    /// The order must match the key array in Localization: index 0 is the hero title, 1 is the
    /// grade sort and 2 is the level sort.
    /// </summary>
    public UILabel[]            _staticLabels;
    public HeroUIShareList      _state;
    public GameObject           _root;
    public GameObject           _slot;
    public UIDraggableCamera    _scrollCamera;
    public UITable              _table;
    public HeroUISlotHero       _baseCardObj;
    /// <summary>
    /// Starts as kRank. Only the kStateUP branch also reads the direction flags below; the other
    /// screens always sort in the comparer's own order.
    /// </summary>
    private HeroUIShare.SortType _sortType = SortType.kRank;
    /// <summary>
    /// Flipped on each rank-sort click before Setup runs. In kStateUP, true sorts with the
    /// arguments swapped, which reverses HeroSortRank's order.
    /// </summary>
    private bool                b_IsForwardSortRank = true;
    private bool                b_IsForwardSortLevel = true;
    public HeroUISlotHero[]     _teamCardObj;
    public UISprite[]           _teamSprites;
    public UISprite[]           _teamCheckSprites;
    public SpringPosition       _springPosition;
    public UILabel              _heroInvenCount;

    public UISprite             StarSortSprite;
    public UISprite             LevelSortSprite;

    /// <summary>
    /// Working copy of the inventory's uid-to-HeroInfo map. CardInit rebuilds it on each Setup, and
    /// the branches remove entries as cards are placed or filtered out.
    /// </summary>
    private Dictionary< int, HeroInfo > _infoListsCopy;

    public enum SortType
    { 
        kUnknown = 0,
        kRank,
        kLevel,
    }

    /// <summary>
    /// Returns the live pool, including cards that are hidden.
    /// </summary>
    public List<HeroUISlotHero> HeroUICardLists { get { return _cardObjs; } }

    // 싱글톤 인스턴스
    void Awake()
    {
        if(Instance != null) {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
    }


    void Start()
    {
        Localization();
    }

    void Localization() 
    {
        // UI 로컬라이징
        string[] key = {
                        "HeroInven",        // "영웅"
                        "OrderByGrade",     // "성급순"
                        "OrderByLevel",     // "레벨순"
        };

        // The loop is bounded by _staticLabels, so that array must have no more entries than key,
        // because key is indexed with the same i.
        for (int i = 0; i < _staticLabels.Length; i++)
        {
            // A missing label is logged with its index and skipped, so the remaining labels are
            // still localized.
            if (_staticLabels[i] != null && key[i] != null)
                _staticLabels[i].text = InGameMessageTable.GetPropertyFromLanguage(key[i]);
            else
                UnityEngine.Debug.Log(string.Format("※ Localization Failed : Index [{0}]", i));
        }
    }

    public void Setup()
    {
        // Without both singletons nothing runs, not even CardInit, and the previous list stays as
        // it was.
        if(HeroUIManager.Instance == null || HeroUIShareList.Instance == null)
        { return; }

        // 초기화
        CardInit();

        HeroUISlotHero.ResetCardObjNum();

        switch(HeroUIManager.Instance.GetState())
        {
          // The team and adventure screens share one layout: members of the edited team first,
          // then members of the other teams, then every other hero sorted.
          case HeroUIConst.StateType.kStateTeam:
          case HeroUIConst.StateType.kStateAdv:
            {
                if(HeroUIStateTeam.Instance == null || HeroUITeam.Instance == null || _cardObjs == null)
                { break; }

                // 현재 팀 editTeamNum 불러오기
                int editTeamNum = HeroUITeam.Instance.TeamGet();
                // 인벤토리 party 불러오기
                int[][] party = HeroInven.Instance.HeroInvenData.party;
                // 해당 팀에 있는 인원을 제외한 팀 번호 기입, 4팀 이라면 "1,2,3"
                int[] restTeamNum = new int[Table<GlobalTableData>.GetProperty("MaxTeamNum").Note];
                // Index of the next pool card to fill. It advances on each placement, so cards
                // appear in placement order.
                int cardObjNum    = 0;

                // 팀 번호가 이상할 때 초기화 (Report Bug : 팀 번호가 0 이하 또는 설정된 팀 넘버 보다 높을 때)
                if( editTeamNum > 0 && editTeamNum <= Table<GlobalTableData>.GetProperty("MaxTeamNum").Note) {

                    // Fills the array as 1..N; for example, MaxTeamNum 4 gives {1,2,3,4}. The
                    // edited team's slot is set to 0 further down.
                    for (int i = 0; i < restTeamNum.Length; i++)
                    {
                        restTeamNum[i] = i + 1;
                    }
                    int teamUid;
                    // Converts to a 0-based index into party, so editing team 2 reads party[1].
                    editTeamNum--;
                    for (int i = 0; i < party[editTeamNum].Length; i++)
                    {
                        teamUid = party[editTeamNum][i];
                        // A 0 uid marks an empty party slot.
                        if (teamUid != 0)
                        {
                            // The indexer has no ContainsKey check, so every nonzero uid in the
                            // edited team must exist in the copy, or this throws
                            // KeyNotFoundException.
                            _cardObjs[cardObjNum].Setup(_state, _infoListsCopy[teamUid], _scrollCamera);
                            _cardObjs[cardObjNum].ChangeState(HeroUIConst.StateTypeCard.kParty);
                            cardObjNum++;

                            // 나머지 팀에서 중복인원 체크를 위해 삭제
                            _infoListsCopy.Remove(teamUid);
                        }
                    }

                    // 해당 팀에 있는 인원을 제외한 것 찾기 위해 숫자 0으로 변경
                    restTeamNum[editTeamNum] = 0;

                    // 해당 팀을 제외한 나머지 팀 인원 배치
                    for (int i = 0; i < restTeamNum.Length; i++)
                    {
                        // Skips the edited team, whose members were placed in the loop above.
                        if (i == editTeamNum)
                            continue;
                        for (int j = 0; j < party[i].Length; j++)
                        {
                            teamUid = party[i][j];
                            // The ContainsKey check skips heroes that were already placed, so a
                            // uid listed in several teams gets only one card.
                            if (teamUid != 0 && _infoListsCopy.ContainsKey(teamUid))
                            {
                                // 셋업
                                _cardObjs[cardObjNum].Setup(_state, _infoListsCopy[teamUid], _scrollCamera);
                                _cardObjs[cardObjNum].ChangeState(HeroUIConst.StateTypeCard.kParty);
                                cardObjNum++;
                                _infoListsCopy.Remove(teamUid);
                            }
                        }
                    }

                    // 정렬
                    Dictionary<int, HeroInfo>.ValueCollection            heroValues = _infoListsCopy.Values;
                    // Starts empty, so the foreach below places nothing when no heroes remain in
                    // the copy.
                    List<HeroInfo>                                       list = new List<HeroInfo>();
                    if (heroValues != null && 0 < heroValues.Count)
                    {
                        list = heroValues.ToList<HeroInfo>();
                        // A single hero needs no sort.
                        if (list.Count > 1)
                        {
                            if (_sortType == SortType.kLevel)
                            {
                                list.Sort((x, y) =>
                                            HeroSortLevel(x, y)
                                          );
                            }
                            else
                            {
                                list.Sort((x, y) =>
                                            HeroSortRank(x, y)
                                          );
                            }
                        }
                    }

                    // 남은 카드 정보로 팀 배치 X 나머지 카드 셋업
                    foreach (var info in list)
                    {
                        // Heroes in no team get cards after all party cards, and ChangeState is
                        // not called for them.
                        _cardObjs[cardObjNum++].Setup(_state, info, _scrollCamera);
                    }
                }
                break;
            }

          // Upgrade screen: lists the heroes that can be chosen, leaving out the active hero,
          // party members, heroes placed on buildings other than the castle, heroes of any other
          // HeroType, and heroes below a grade threshold.
          case HeroUIConst.StateType.kStateUP:
            {
                if (_cardObjs == null)
                { break; }

                // 리스트에서 팀원 제거, 현 카드 제거
                int[][] party = HeroInven.Instance.HeroInvenData.party;
                int     cardObjNum    = 0;

                // ActiveHero is removed here, so it gets no card in its own list.
                int     setupUid       = HeroInven.Instance.ActiveHero.uid;

                if (0 < setupUid && _infoListsCopy.ContainsKey(setupUid))
                {
                    _infoListsCopy.Remove(setupUid);
                }

                // 팀원 제거
                if (party != null)
                {
                    // Loops to the table values, so party must have at least MaxTeamNum rows, each
                    // with at least MaxTeamMember entries.
                    for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamNum").Note; i++)
                    {
                        for (int j = 0; j < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; j++)
                        {
                            // 팀원 제거
                            setupUid = party[i][j];
                            if (setupUid != 0 && _infoListsCopy.ContainsKey(setupUid))
                            {
                                _infoListsCopy.Remove(setupUid);
                            }
                        }
                    }
                }

                // 건물 배치중인 카드 제거 (성 배치는 제외)
                if( 0 < _infoListsCopy.Count )
                {
                    // Keys are collected first and removed afterwards, because removing from a
                    // Dictionary during a foreach over it throws InvalidOperationException.
                    List<int>   list_Remove = new List<int>();
                    foreach (var infoPair in _infoListsCopy)
                    {
                        // A positive town_object_seq marks a building placement. Heroes placed in
                        // the castle are kept.
                        if (0 < infoPair.Value.town_object_seq
                            && HeroInven.Instance.GetTypeFromBuildingUid(infoPair.Value.town_object_seq) != HeroInven.PlacementEnum.kCastle)
                        {
                            list_Remove.Add(infoPair.Key);
                        }
                    }
                    
                    if( 0 < list_Remove.Count )
                    {
                        for( int i = 0; i < list_Remove.Count; i++ )
                        {
                            _infoListsCopy.Remove(list_Remove[i]);
                        }
                    }
                }

                // 카드 타입이 다른 영웅 미포함(드론, 보물, 마스터 타입 등)
                if(0 < _infoListsCopy.Count)
                {
                    List<int>   list_Remove = new List<int>();
                    foreach(var infoPair in _infoListsCopy)
                    {
                        // Only heroes whose table HeroType equals 4 stay in the list.
                        if (infoPair.Value.tableData.HeroType != 4)
                        {
                            list_Remove.Add(infoPair.Key);
                        }
                    }

                    if( 0 < list_Remove.Count )
                    {
                        for( int i = 0; i < list_Remove.Count; i++ )
                        {
                            _infoListsCopy.Remove(list_Remove[i]);
                        }
                    }

                    List<int> list_Remove_Grade = new List<int>();
                    foreach (var infoPair in _infoListsCopy)
                    {
                        // Integer threshold: an enchant of 23 gives 23/10+1 = 3, so heroes of
                        // grade 1 or 2 are removed and grade 3 and up stay. An enchant of 0 to 9
                        // gives 1.
                        if (HeroInven.Instance.ActiveHero.enchant / 10 + 1 > infoPair.Value.tableData.Grade)
                            list_Remove_Grade.Add(infoPair.Key);
                    }

                    for (int i = 0; i < list_Remove_Grade.Count; i++)
                    {
                        _infoListsCopy.Remove(list_Remove_Grade[i]);
                    }
                }

                // 정렬
                Dictionary<int, HeroInfo>.ValueCollection            heroValues = _infoListsCopy.Values;
                List<HeroInfo>                                       list = new List<HeroInfo>();
                if (heroValues != null && 0 < heroValues.Count)
                {
                    list = heroValues.ToList<HeroInfo>();
                    if (list.Count > 1)
                    {
                        // Flags start true, so the first Setup swaps the arguments and puts the
                        // comparer's order in reverse, and it rotates the arrow sprite 180 degrees
                        // about Y. When the flag is false, the comparer's own order is used and
                        // the sprite is reset.
                        if (_sortType == SortType.kLevel)
                        {
                            if (b_IsForwardSortLevel)
                            {
                                list.Sort((x, y) =>
                                    HeroSortLevel(y, x)
                                    );

                                // The null check guards only the rotation statement that follows
                                // it.
                                if(LevelSortSprite != null)
                                LevelSortSprite.transform.rotation = Quaternion.Euler(Vector3.up * 180);
                            }
                            else
                            {
                                list.Sort((x, y) =>
                                    HeroSortLevel(x, y)
                                    );

                                if(LevelSortSprite != null)
                                LevelSortSprite.transform.rotation = Quaternion.Euler(Vector3.zero);
                            }
                        }
                        else
                        {
                            // The rank sort uses the same pattern, with HeroSortRank and
                            // StarSortSprite.
                            if (b_IsForwardSortRank)
                            {
                                list.Sort((x, y) =>
                                    HeroSortRank(y, x)
                                    );

                                if(StarSortSprite != null)
                                StarSortSprite.transform.rotation = Quaternion.Euler(Vector3.up * 180);
                            }
                            else
                            {
                                list.Sort((x, y) =>
                                    HeroSortRank(x, y)
                                    );

                                if(StarSortSprite != null)
                                StarSortSprite.transform.rotation = Quaternion.Euler(Vector3.zero);
                            }
                        }
                    }
                }

                // 남은 카드 정보로 팀 배치 X 나머지 카드 셋업
                foreach (var info in list)
                {
                    // Cards are filled in sorted order, starting at index 0, because nothing was
                    // placed before this loop.
                    _cardObjs[cardObjNum++].Setup(_state, info, _scrollCamera);
                }
                // 나머지 카드는 해제, 선택 불가능하게 해둔다.
                for (int i = cardObjNum; i < _cardObjs.Count; i++)
                {
                    // Pool cards past the filled count get this card state. They are still
                    // inactive from CardInit.
                    _cardObjs[i].ChangeState(HeroUIConst.StateTypeCard.kSelectClickEnable);
                }
                break;
            }

          // Mix screen: drops the active hero, every party member and any hero with a building
          // placement, the castle included. It then shows only heroes that match all three
          // conditions below.
          case HeroUIConst.StateType.kStateMix:
            {
                if(HeroUIStateMix.Instance == null || HeroUIMix.Instance == null || _cardObjs == null)
                { break; }

                // 리스트에서 현 카드 제거
                int[][] party = HeroInven.Instance.HeroInvenData.party;
                int     cardObjNum    = 0;

                int     setupUid       = HeroInven.Instance.ActiveHero.uid;

                if (0 < setupUid && _infoListsCopy.ContainsKey(setupUid))
                {
                    _infoListsCopy.Remove(setupUid);
                }

                // 팀원 제거
                if (party != null)
                {
                    for (int i = 0; i < Table<GlobalTableData>.GetProperty("MaxTeamNum").Note; i++)
                    {
                        for (int j = 0; j < Table<GlobalTableData>.GetProperty("MaxTeamMember").Note; j++)
                        {
                            // 팀원 제거
                            setupUid = party[i][j];
                            if (setupUid != 0 && _infoListsCopy.ContainsKey(setupUid))
                            {
                                _infoListsCopy.Remove(setupUid);
                            }
                        }
                    }
                }

                // 건물 배치중인 카드 제거
                if( 0 < _infoListsCopy.Count )
                {
                    List<int>   list_Remove = new List<int>();
                    foreach (var infoPair in _infoListsCopy)
                    {
                        // Unlike the upgrade branch, this removes any positive town_object_seq
                        // without checking the placement type.
                        if (0 < infoPair.Value.town_object_seq)
                        {
                            list_Remove.Add(infoPair.Key);
                        }
                    }

                    if( 0 < list_Remove.Count )
                    {
                        for( int i = 0; i < list_Remove.Count; i++ )
                        {
                            _infoListsCopy.Remove(list_Remove[i]);
                        }
                    }
                }

                // 정렬
                Dictionary<int, HeroInfo>.ValueCollection           heroValues = _infoListsCopy.Values;
                List<HeroInfo>                                      list = new List<HeroInfo>();
                if (heroValues != null && 0 < heroValues.Count)
                {
                    list = heroValues.ToList<HeroInfo>();
                    if (list.Count > 1)
                    {
                        if (_sortType == SortType.kLevel)
                        {
                            list.Sort((x, y) =>
                                        HeroSortLevel(x, y)
                                        );
                        }
                        else
                        {
                            list.Sort((x, y) =>
                                        HeroSortRank(x, y)
                                        );
                        }
                    }
                }

                // 남은 카드 정보로 팀 배치 X 나머지 카드 셋업
                foreach (var info in list)
                {
                    // A hero needs the table's maximum level, its own MaxUpgrade as enchant, and
                    // the active hero's grade. cardObjNum advances only on a match, so matching
                    // heroes fill the first cards in sorted order.
                    if (info.level == Table<GlobalTableData>.GetProperty("MaxHeroLevel").Note
                        && info.enchant == HeroTable.GetProperty(info.hero_table_id).MaxUpgrade
                        && info.tableData.Grade == HeroInven.Instance.ActiveHero.tableData.Grade)
                    {
                        _cardObjs[cardObjNum++].Setup(_state, info, _scrollCamera);
                    }
                }
                break;
            }

          default:
            // An unknown state still reaches the reposition below, with every card hidden.
            UnityEngine.Debug.Log("No StateType of HeroUI");
            break;
        }

        // Relays out the table after placement, stops the spring motion and moves the scroll
        // camera back to its local origin.
        _table.Reposition();
        _springPosition.enabled = false;
        _scrollCamera.transform.localPosition = Vector3.zero;
    }

    void CardInit()
    { 
        // The copy is refreshed only when the inventory list exists. Otherwise the previous copy,
        // already cut down by the last Setup, is used again.
        if(HeroInven.Instance.InfoLists != null) {
            if(_infoListsCopy != null) {
                 _infoListsCopy.Clear();
                _infoListsCopy = null;
            }
            // A new dictionary holding the same HeroInfo references, so removals here leave the
            // inventory's dictionary unchanged.
            _infoListsCopy = new Dictionary<int, HeroInfo>(HeroInven.Instance.InfoLists);
        }

        if(_infoListsCopy == null || _cardObjs == null || _root == null || _slot == null || _scrollCamera == null || _table == null)
        { return; }

        // 카드 풀 생성
        int cardInfoCount   = _infoListsCopy.Count;
        int cardObjCount    = _cardObjs.Count;

        // Grows the pool until it matches the hero count. For example, 30 heroes with 25 cards
        // instantiates 5 more _slot prefabs under _root.
        for (; (cardInfoCount - cardObjCount) > 0; cardObjCount++)
        {
            _cardObjs.Add(NGUITools.AddChild(_root, _slot).GetComponent<HeroUISlotHero>());
        }

        // Hides every pooled card, so a card left unfilled by Setup stays invisible.
        for (int i = 0; i < cardObjCount; i++)
        {
            if(_cardObjs[i].gameObject.activeSelf)
            {
                NGUITools.SetActiveSelf(_cardObjs[i].gameObject, false);
            }
        }

        if(HeroInven.Instance != null && HeroInven.Instance.InfoLists != null
            && UserInfo.Instance != null && UserInfo.Instance.UserInfoData != null
            && UserInfo.Instance.UserInfoData.accountInfo != null) {
            // The format string receives the inventory's hero count and the account's
            // heroInvenCount.
            _heroInvenCount.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("HeroUIEquip_ItemInvenCnt_Label")
                                , HeroInven.Instance.InfoLists.Count, UserInfo.Instance.UserInfoData.accountInfo.heroInvenCount);
        }
           
    }


    // UI 버튼 함수
    // 등급순 정렬
    public void OnClickSortRank()
    {
        // Flipped before Setup. Each key keeps its own flag, so switching keys does not reset the
        // other key's direction.
        b_IsForwardSortRank = !b_IsForwardSortRank;
        _sortType           = SortType.kRank;
        Setup();
        // Runs after the rebuild and requires HeroUIUP.Instance to exist.
        HeroUIUP.Instance.CancelAllSelect();
    }

    // 레벨순 정렬
    public void OnClickSortLevel()
    {
        b_IsForwardSortLevel= !b_IsForwardSortLevel;
        _sortType           = SortType.kLevel;
        Setup();
        HeroUIUP.Instance.CancelAllSelect();
    }

    /// <summary>
    /// Negative means src comes first. Grade is compared first, then enchant, then level, each in
    /// descending order. For example, grade 5 with enchant 0 against grade 4 with enchant 9 gives
    /// -1. Full equality gives 0.
    /// </summary>
    private int HeroSortRank(HeroInfo src, HeroInfo dest)
    {
        if(src != null && src.tableData != null && dest != null && dest.tableData != null)
        {
            if (src.tableData.Grade > dest.tableData.Grade)
                return -1;
            else if (src.tableData.Grade == dest.tableData.Grade)
            {
                if (src.enchant > dest.enchant)
                    return -1;
                else if (src.enchant == dest.enchant)
                {
                    if (src.level > dest.level)
                        return -1;
                    else if (src.level == dest.level)
                        return 0;
                    else
                        return 1;
                }
                else
                    return 1;
            }
            else
                return 1;
        }
        // If either hero is null or has no tableData, the result is 1 whatever the argument order,
        // which places src after dest.
        return 1;
    }

    /// <summary>
    /// Same shape as HeroSortRank with the keys in a different order: level, then enchant, then
    /// grade, all descending. For example, two level-30 heroes with enchant 2 and 1 give -1.
    /// </summary>
    private int HeroSortLevel(HeroInfo src, HeroInfo dest)
    {
        if (src != null && src.tableData != null && dest != null && dest.tableData != null)
        {
            if (src.level > dest.level)
                return -1;
            else if (src.level == dest.level)
            {
                if (src.enchant > dest.enchant)
                    return -1;
                else if (src.enchant == dest.enchant)
                {
                    if (src.tableData.Grade > dest.tableData.Grade)
                        return -1;
                    else if (src.tableData.Grade == dest.tableData.Grade)
                        return 0;
                    else
                        return 1;
                }
                else
                    return 1;
            }
            else
                return 1;
        }
        // The null case returns 1, as in HeroSortRank.
        return 1;
    }
}
