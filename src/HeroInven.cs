/*
 * Keeps the client-side copy of the player's hero inventory as a scene singleton. A Hero_Inven
 * reply replaces the hero list, party layout and master ids, while hero_changed deltas add,
 * replace or remove single heroes. Heroes are held twice, in the CHeroInvenData list and in a
 * uid-keyed dictionary used for lookups. After each packet the dictionary is refilled, party
 * positions are reapplied and a grid of up to two placed heroes per facility is rebuilt from each
 * hero's town_object_seq. It also answers party, placement, fetter and new-hero-sign queries, and
 * stores a new-sign cutoff time per user in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroInven : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject, so the first instance
    /// remains the one in use.
    /// </summary>
    public static HeroInven Instance;

    public const int 	MaxPartyHeroCount = 3;
    /// <summary>
    /// Column count of the placement grid: each facility holds at most two heroes, and
    /// GetPlaceHerosFromType and SetPlaceHero use exactly indices 0 and 1.
    /// </summary>
    private const int	MAX_PLACE_HERO = 2;
    /// <summary>
    /// Appended to the login user id to form the PlayerPrefs key for the new-sign cutoff, so each
    /// account keeps its own value.
    /// </summary>
    private const string KEY_HERO = "_HeroTabUpdateTime";

    // HeroInfo들을 관리.
    private Dictionary<int, HeroInfo> _infoLists = new Dictionary<int, HeroInfo>();
    public Dictionary<int, HeroInfo> InfoLists { get { return _infoLists; } set { _infoLists = value; } }
    
    // 현재 선택중인 영웅.
    int 			_activeHeroUID = 0;
    /// <summary>
    /// Only a uid is stored and it is resolved on every read, so after a modify packet swaps the
    /// HeroInfo object the getter returns the new one. The setter ignores null or a uid of 0 or
    /// less, so the selection can't be cleared through it.
    /// </summary>
    public HeroInfo ActiveHero
    {
        get
        {
            if(0 < _activeHeroUID)
                return GetHeroInfo(_activeHeroUID);

            return null;
        }
        set
        {
            if(value != null && 0 < value.uid)
            {
                _activeHeroUID = value.uid;
            }
        }
    }

    /// <summary>
    /// The leader is slot 0 of the selected party row; the result is null when the uid in that slot
    /// has no entry in InfoLists.
    /// </summary>
    public HeroInfo GetCurLeaderHero ()
    {
        int heroUid = _heroInven.party[_heroInven.selectPartyNumber][0];

        return GetHeroInfo(heroUid);
    }

    /// <summary>
    /// Returns null for an unknown uid; unlike the out overload below, it does not check the uid's
    /// sign first.
    /// </summary>
    public HeroInfo GetHeroInfo (int heroUID)
    {
		HeroInfo heroInfo = null;
        
		if(InfoLists.TryGetValue(heroUID,out heroInfo))
		{
			heroInfo = InfoLists[heroUID];
		}

		return heroInfo;
    }

    /// <summary>
    /// Heroes placed in town facilities. UpdateTownHeroList rebuilds it, the fetter checks read it,
    /// and ReviewHeroInven swaps in fresh HeroInfo objects when a full inventory arrives.
    /// </summary>
    public List<HeroInfo> townHeroList = new List<HeroInfo>();

    public Dictionary<int, Sell_Hero_Info> SellHeroUidList = new Dictionary<int, Sell_Hero_Info>();

    // 데이터 업데이트.
    bool 			_update = false;
    /// <summary>
    /// False from Send_C2S_Hero_Inven until the matching Recv_S2C_Hero_Inven has finished, so it
    /// tells whether the last requested full inventory has been applied.
    /// </summary>
    public bool 	IsUpdate { get { return _update; } }

    // 새 영웅 표시 기준 시간.
    private bool    _isUpdateTimeNewSign = false;
    private long    _newSignUpdateTime = 0L;

    // 영웅 데이터.
	CHeroInvenData	_heroInven = new CHeroInvenData();
    public CHeroInvenData HeroInvenData { get { return _heroInven; } }

    void Awake ()
    {
        if(Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start ()
    {
        // Both handlers are registered here; Send_C2S_Hero_Inven adds the inventory handler again
        // if it is no longer in the packet table.
        PacketManager.Instance.AddPacket(PacketType.Hero_Inven, new EventHandler(Recv_S2C_Hero_Inven));
		PacketManager.Instance.AddPacket(PacketType.hero_changed, new EventHandler(Recv_S2C_Hero_Change));
    }

	// 영웅 정보 요청.
    public void Send_C2S_Hero_Inven(bool bWait = true)
    {
        // Clearing the flag before sending lets IsUpdate report false until the reply has been
        // applied.
        OnUpdate();

		if(!PacketManager.Instance._packetEvent.ContainsKey(PacketType.Hero_Inven))
        {
            PacketManager.Instance.AddPacket(PacketType.Hero_Inven, new EventHandler(Recv_S2C_Hero_Inven));
        }

        CPacket packet = new CPacket();
        C2S_HeroInven rq = new C2S_HeroInven();
        packet.AddBsonPacket<C2S_HeroInven>(rq, PacketType.Hero_Inven);

        if(bWait)
        {
            ClientSocket.Instance.SendPacketWaitRequest(packet);
        }
        else
        {
            ClientSocket.Instance.SendPacket(packet);
        }
    }

	// 영웅 증감.
	public void Recv_S2C_Hero_Change(CPacket packet)
	{
		// Applies the delta in a fixed order: additions, then replacements, then deletions, each
		// kept in both InfoLists and the hero list. Dictionary.Add throws if an added uid is
		// already keyed. A modified uid that isn't known is ignored rather than added.
		S2C_HeroChange rs = packet.GetBsonPacket<S2C_HeroChange>();

		// 추가.
		if(rs.addHeros != null && rs.addHeros.Length>0)
		{
			for(int i=0;i<rs.addHeros.Length;i++)
			{
				InfoLists.Add(rs.addHeros[i].uid, rs.addHeros[i]);
				_heroInven.hero.Add(rs.addHeros[i]);
			}
		}
		// 수정.
		if(rs.modifyHeros != null && rs.modifyHeros.Length>0)
		{
			for(int i=0;i<rs.modifyHeros.Length;i++)
			{
				HeroInfo oldHero = null;
				InfoLists.TryGetValue(rs.modifyHeros[i].uid,out oldHero);
				if(oldHero != null)
				{
					// The old object is removed from the hero list by reference before the new one
					// is added, so the list never holds two entries for the same uid.
					InfoLists.Remove(oldHero.uid);
					_heroInven.hero.Remove(oldHero);

					InfoLists.Add(rs.modifyHeros[i].uid,rs.modifyHeros[i]);
					_heroInven.hero.Add(rs.modifyHeros[i]);
				}
			}
		}
		// 삭제.
		if(rs.delHeros != null && rs.delHeros.Length>0)
		{
			for(int i=0;i<rs.delHeros.Length;i++)
			{
				HeroInfo deletedHero = null;
				// Deletions arrive as bare uids, not HeroInfo objects; a uid that isn't known is
				// skipped.
				InfoLists.TryGetValue(rs.delHeros[i], out deletedHero);
				if(deletedHero != null)
				{
					InfoLists.Remove(deletedHero.uid);
					_heroInven.hero.Remove(deletedHero);
				}
			}
		}

		// The order matters. UpdatePartyInfo finds heroes through InfoLists and zeroes
		// town_object_seq for party members, and only after that is the placement grid rebuilt, so
		// party heroes never land in a facility row.
		UpdateInfoLists();
        UpdatePartyInfo();
        // The rebuild runs only when this flag is set and town objects exist. Otherwise the flag
        // stays set for a later UpdatePlacementHeros call.
        _needToUpdatePlaceHeros = true;
        UpdatePlacementHeros();
	}

    public void Recv_S2C_Hero_Inven(CPacket packet)
    {
		if (InfoLists != null && InfoLists.Count > 0)
		{
			// 집에서 나갔다가 다시 들어왔을때 인포리스트가 초기화되지 못하는 문제가
			// 있어서 집에 들어갈때만 새로 해줬었는데 기존에 있던 데이터에 추가만 해서
			// 팀을 바꾸거나 할때도 데이터가 추가되는 문제가 있음.
			InfoLists.Clear();
		}

        S2C_HeroInven rs = packet.GetBsonPacket<S2C_HeroInven>();
		// Runs before the hero list is replaced, so townHeroList entries point at the same fresh
		// objects that the hero list and InfoLists will hold.
		ReviewHeroInven(rs);

		// 정보.
		if(_heroInven != null && _heroInven.hero != null)
		{
			_heroInven.hero.Clear();
		}
		else
		{
			_heroInven.hero = new List<HeroInfo>();
		}
		// rs.hero must be non-null; an empty array leaves an empty inventory.
		for(int i=0; i<rs.hero.Length; ++i)
		{
			_heroInven.hero.Add(rs.hero[i]);
		}

        _heroInven.hero_inven_count = rs.hero_inven_count;
        // party is taken by reference from the packet. Each row is a party and each column a slot
        // holding a hero uid, or 0 for an empty slot.
        _heroInven.party = rs.party;
        _heroInven.selectPartyNumber = rs.selectPartyNumber;
        _heroInven.hero_master_ids = rs.hero_master_ids;

        RoleInfoManager.Instance().ModifiRoleInfoIcon();

		// 리스트 업데이트.
		UpdateInfoLists();
        UpdatePartyInfo();
        _needToUpdatePlaceHeros = true;
        UpdatePlacementHeros();

		if(LoginMain.Instance)
			LoginMain.Instance.OnRecvLoginInfo(LoginMain.LoginRecvInfoType.kHeroInven);

        _update = true;

        // 영웅전부 판매
        if(TopInfoUI.Instance && TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kHeroSellAllReady)
        {
            // If a sell-all was pending in the top bar, the reply ends hero selection and returns
            // the hero UI to the team view.
            HeroTeamUI.Instance.CancelHeroChoose();

            HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kTeam);
        }

        // An open detail screen is redrawn from ActiveHero, which now resolves to the newly
        // received HeroInfo.
        if(FightRatioUI.Instance && HeroSpecializeUI.Instance
            && HeroSpecializeUI.Instance.state == HeroSpecializeUI.SpecializeState.Detail)
        {
            FightRatioUI.Instance.SetHeroEvolutionFightRatio(ActiveHero);
            HeroSpecializeUI.Instance.ShowHeroStatus();
        }
    }

    //inv인범주에 town인객체의 타운오브젝트 시퀀스 업데이트
    public void ReviewHeroInven(S2C_HeroInven heroInven01)
    {
        // A nested scan over packet heroes times town heroes. Matching entries are replaced in
        // place; unmatched town heroes keep their old objects.
        for (int i = 0; i < heroInven01.hero.Length; i++)
        {
            for (int j = 0; j < HeroInven.Instance.townHeroList.Count; j++)
            {
                if (heroInven01.hero[i].uid == HeroInven.Instance.townHeroList[j].uid)
                    HeroInven.Instance.townHeroList[j] = heroInven01.hero[i];
            }
        }
    }

    void UpdatePartyInfo ()
    {
        // Must run after UpdateInfoLists, because heroes are found through InfoLists. All party
        // data is cleared first, then each non-zero slot is set with 1-based numbers, so a uid at
        // party[1][0] gets PartySet(2, 1). Party members also get town_object_seq 0, which keeps
        // them out of facilities in the next placement rebuild. A uid missing from InfoLists is
        // logged and skipped.
        for (int i = 0; i < _heroInven.hero.Count; i++)
        {
            _heroInven.hero[i].PartyClear();
        }

        for(int i = 0; i < _heroInven.party.Length; ++i)
        {
            for (int k = 0; k < _heroInven.party[i].Length; k++)
            {
                if (_heroInven.party[i][k] == 0)
                    continue;

                HeroInfo info = null;
                InfoLists.TryGetValue(_heroInven.party[i][k], out info);
                if (info != null)
                {
                    info.PartySet(i + 1, k + 1);
                    info.town_object_seq = 0;
                }
                else
                {
                    NativeDebug.LogError(string.Format("Not Found HeroCharacter[{0}] : party[{1}][{2}]", _heroInven.party[i][k], i, k));
                }
            }
        }
    }

	// 인포리스트 업데이트.
    void UpdateInfoLists ()
    {
        // Only adds entries: a uid already keyed keeps its existing HeroInfo. A caller that needs
        // a fresh map must clear it first, as Recv_S2C_Hero_Inven does.
        if(_heroInven == null)
            return;

        if (0 < HeroCount())
        {
            int count = HeroCount();
            HeroInfo info = null;
            for (int i = 0; i < count; ++i )
            {
                info = _heroInven.hero[i];
                if (!_infoLists.ContainsKey(info.uid))
                    _infoLists.Add(info.uid, info);
            }
        }
    }

	// 업데이트 처리.
    public void OnUpdate()
    {
        _update = false;
    }

	// 해당 영웅의 정보 반환.
    public bool GetHeroInfo(int uid, out HeroInfo hero)
    {
        // A uid of 0 or less returns false with hero set to null, without any lookup.
        if(0 < uid)
        {
            if(_infoLists.ContainsKey(uid) == true)
            {
                hero = _infoLists[uid];
                return true;
            }
        }

        hero = null;
        return false;
    }

    public bool GetHeroByTableID(int tableID)
    {
        // Linear scan of the hero list; returns true on the first hero whose hero_table_id
        // matches.
        int count = HeroCount();
        for (int i = 0; i < count; ++i)
        {
            if( _heroInven.hero[i].hero_table_id == tableID)
                return true;
        }

        return false;
    }

    public bool IsMasterHero(int tableId)
    {
        // A null master id array means no hero counts as a master.
        if (_heroInven.hero_master_ids != null)
        {
            return System.Array.Exists(_heroInven.hero_master_ids, id => {
                return id == tableId;
            });
        }

        return false;
    }

    public void SetMasterHero(int[] tableIds)
    {
        // Replaces the array only when both the current and the new array are non-null. In every
        // other case the old value stays, so this can neither set a first list nor clear one.
        if (_heroInven.hero_master_ids != null)
        {
            if (tableIds != null)
            {
                _heroInven.hero_master_ids = null;
                _heroInven.hero_master_ids = tableIds;
            }
        }
    }

    public int InvenMaxCount()
    {
        return _heroInven.hero_inven_count;
    }

    public int HeroCount ()
    {
		return _heroInven.hero.Count;
	}
    
	// 시설 배치 영웅.
	private int[,] _placementHeros;

    /// <summary>
    /// _placementHeros above has one row per PlacementEnum value minus one (kSmith is row 0,
    /// kCastle row 5) and MAX_PLACE_HERO columns of hero uids, with 0 for an empty slot. This flag
    /// is set whenever inventory or party data changes or SetPlaceHero writes, and cleared after a
    /// rebuild.
    /// </summary>
    private bool 	_needToUpdatePlaceHeros = true;
    
    /// <summary>
    /// Facility kinds that can hold placed heroes; kNone and kMax only bound the range and name no
    /// row.
    /// </summary>
    public enum PlacementEnum : int
    {
        kNone = 0,
        kSmith,
        kLeather,
        kMine,
        kAttribute,
        kElixir,
        kCastle,
        kMax
    }
    
    /// <summary>
    /// Maps each facility's town object uid to its kind; UpdatePlacement fills it the first time
    /// the grid is rebuilt.
    /// </summary>
    private Dictionary<int, PlacementEnum>		_placementDic = new Dictionary<int, PlacementEnum>();

	// 배치 영웅 업데이트.
    private void UpdatePlacementHeros()
    {
        // Rebuilds the grid from scratch by walking InfoLists. Each hero whose town_object_seq is
        // a known facility uid fills the first free column of that facility's row; for example, a
        // hero at the mine lands in row 2 (kMine 3 minus 1). A third hero for the same facility is
        // only logged, and which two get placed follows dictionary enumeration order.
        if(_needToUpdatePlaceHeros == true && 
            TownInfo.Instance != null && 
            TownInfo.Instance.TownInfoData != null && 
            TownInfo.Instance.TownInfoData.town_objects != null && 
            0 < TownInfo.Instance.TownInfoData.town_objects.Length)
        {
            if(_placementDic.Count == 0)
                UpdatePlacement();

            _placementHeros = null;
	        _placementHeros = new int[(int)PlacementEnum.kMax - 1, MAX_PLACE_HERO];

	        int tObjUid = 0;
	        int heroUid = 0;

			foreach(var infoList in _infoLists)
			{
				tObjUid = infoList.Value.town_object_seq;
				heroUid = infoList.Value.uid;
				if(0 < tObjUid && 0 < heroUid && _placementDic.ContainsKey(tObjUid))
				{
					tObjUid = (int)_placementDic[tObjUid] - 1;
					if(_placementHeros[tObjUid, 0] == 0)
					{
						_placementHeros[tObjUid, 0] = heroUid;
					}
					else if(_placementHeros[tObjUid, 1] == 0)
					{
						_placementHeros[tObjUid, 1] = heroUid;
					}
					else
					{
						Debug.Log(string.Format("Over place hero : [{0}]", heroUid));
					}
				}
			}

	        _needToUpdatePlaceHeros = false;
        }
    }
    
    private void UpdatePlacement()
    {
        // Asks TownInfo for the uid of each of the six facility types. Dictionary.Add throws if
        // two types return the same uid.
        if(TownInfo.Instance != null && _placementDic != null)
        {
            int objUid = 0;
            _placementDic.Clear();
            
            objUid = TownInfo.Instance.GetTownObjectUidFromType(TownObjectTypeEnum.kForge);
            _placementDic.Add(objUid, PlacementEnum.kSmith);
            
            objUid = TownInfo.Instance.GetTownObjectUidFromType(TownObjectTypeEnum.kSkin);
            _placementDic.Add(objUid, PlacementEnum.kLeather);
            
            objUid = TownInfo.Instance.GetTownObjectUidFromType(TownObjectTypeEnum.kMine);
            _placementDic.Add(objUid, PlacementEnum.kMine);
            
            objUid = TownInfo.Instance.GetTownObjectUidFromType(TownObjectTypeEnum.kTree);
            _placementDic.Add(objUid, PlacementEnum.kAttribute);
            
            objUid = TownInfo.Instance.GetTownObjectUidFromType(TownObjectTypeEnum.kMagic);
            _placementDic.Add(objUid, PlacementEnum.kElixir);
            
            objUid = TownInfo.Instance.GetTownObjectUidFromType(TownObjectTypeEnum.kCastle);
            _placementDic.Add(objUid, PlacementEnum.kCastle);
        }
    }
    
    public int[] GetPlaceHerosFromTownObjectType(TownObjectTypeEnum objType)
    {
        // Translates a town object type to a facility kind. For the castle it returns the selected
        // party's row array itself, so writes to the result change the party. Other facilities
        // return a fresh two-element copy from the grid, and types with no facility return null.
        PlacementEnum type = PlacementEnum.kNone;
		int[] heros = null;
        
        switch(objType)
        {
            case TownObjectTypeEnum.kForge:
                type = PlacementEnum.kSmith;
                break;
            case TownObjectTypeEnum.kSkin:
                type = PlacementEnum.kLeather;
                break;
            case TownObjectTypeEnum.kMine:
                type = PlacementEnum.kMine;
                break;
            case TownObjectTypeEnum.kTree:
                type = PlacementEnum.kAttribute;
                break;
            case TownObjectTypeEnum.kMagic:
                type = PlacementEnum.kElixir;
                break;
			case TownObjectTypeEnum.kCastle:
				type = PlacementEnum.kCastle;
				break;
            default:
                break;
        }
        
        if(type != PlacementEnum.kNone)
        {
			if(type == PlacementEnum.kCastle)
			{
				if(Instance!=null)
				{
					heros = Instance.HeroInvenData.party[Instance.HeroInvenData.selectPartyNumber];
				}
			}
			else
			{
				heros = GetPlaceHerosFromType(type);
			}
        }
		return heros;
    }
    
    public int GetBuildingUidFromType(PlacementEnum placeType)
    {
		// Reverse lookup by value: returns the first building uid mapped to the kind, or 0 when
		// the kind is kNone or not mapped.
		if(placeType != PlacementEnum.kNone)
		{
			if(_placementDic.ContainsValue(placeType))
			{
				foreach(var placement in _placementDic)
				{
					if(placement.Value == placeType)
					{
						return placement.Key;
					}
				}
			}
		}
		return 0;
    }
    
    public PlacementEnum GetTypeFromBuildingUid(int buildingUid)
    {
        // An empty map triggers a placement rebuild, which fills the map only when a rebuild is
        // pending and town objects exist. Otherwise, unknown or non-positive uids give kNone.
        if(_placementDic.Count <= 0)
            UpdatePlacementHeros();
			
		if(0 < buildingUid)
		{
		    if(_placementDic.ContainsKey(buildingUid) == true)
		        return _placementDic[buildingUid];
		}

        return PlacementEnum.kNone;
    }
    
    public int[] GetPlaceHerosFromType(PlacementEnum placeType)
    {
        // Always returns a new array of MAX_PLACE_HERO uids. kNone, kMax and kCastle give zeros,
        // as does a grid that hasn't been built yet; for other kinds the row index is the enum
        // value minus one.
        if(_placementDic.Count <= 0)
            UpdatePlacementHeros();
        
        int[] heros = new int[MAX_PLACE_HERO];
        if(placeType != PlacementEnum.kNone && 
			placeType != PlacementEnum.kMax && 
			placeType != PlacementEnum.kCastle)
        {
            int type = (int)placeType - 1;

            if(_placementHeros != null)
            {
                heros[0] = _placementHeros[type, 0];
                heros[1] = _placementHeros[type, 1];
            }
            else
            {
                heros[0] = 0;
                heros[1] = 0;
            }
        }
        
        return heros;
    }
    
    /// <summary>
    /// placeType에 배치할 영웅 UID를 입력
    /// </summary>
    public void SetPlaceHero(PlacementEnum placeType, int[] heros)
    {
        // Writes straight into the grid, so _placementHeros must already exist and heros must hold
        // at least two uids. Because the flag is set, the next UpdatePlacementHeros run recomputes
        // the row from each hero's town_object_seq and replaces these values.
        if(placeType != PlacementEnum.kNone && 
			placeType != PlacementEnum.kMax && 
			placeType != PlacementEnum.kCastle)
        {
            int type = (int)placeType - 1;
            
            _placementHeros[type, 0] = heros[0];
            _placementHeros[type, 1] = heros[1];
            
            _needToUpdatePlaceHeros = true;
        }
    }

	/// <summary>
	/// 팀근무중인 영웅 tableId 유무 확인(category와 비교함)
	/// </summary>
	public bool IsTeamUseHeroTableId(int Category)
	{
        HeroInfo info = null;
		// Checks every party row, not only the selected one, against each member's
		// tableData.Category.
		for(int i=0; i<_heroInven.party.Length; ++i)
		{
			for(int j=0; j<_heroInven.party[i].Length; ++j)
			{
				if(0 < _heroInven.party[i][j])
                {
                    // A party uid that is not present in _infoLists is skipped.
                    _infoLists.TryGetValue(_heroInven.party[i][j], out info);
					if(info != null && info.tableData.Category == Category)
                    {
						return true;
                    }
                }
			}
		}

		return false;
	}

    public bool IsHeroGuildPVPLock()
    {
        HeroInfo info = null;

        // No hero is counted as locked until the placement grid has been built.
        if (_placementHeros == null)
            return false;

        // Scans every cell of the grid, castle row included, and returns true on the first placed
        // hero whose IsGuildPVPLock is set; uids missing from InfoLists are skipped.
        int count1 = _placementHeros.GetLength(0);
        int count2 = _placementHeros.GetLength(1);

        for (int i = 0; i < count1; i++)
        {
            for (int j = 0; j < count2; j++)
            {
                if (0 < _placementHeros[i, j])
                {
                    _infoLists.TryGetValue(_placementHeros[i, j], out info);
                    if (info != null && info.IsGuildPVPLock)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

	/// <summary>
	/// 배치중인 영웅 tableId 유무 확인(category와 비교함)
	/// </summary>
	public bool IsPlaceUseHeroTableId(int Category)
	{
        HeroInfo info = null;

        if (_placementHeros == null)
            return false;

        int count1 = _placementHeros.GetLength(0);
        int count2 = _placementHeros.GetLength(1);

        for(int i=0;i< count1; ++i)
		{
            for (int j = 0; j < count2; j++ )
            {
                if (0 < _placementHeros[i, j])
                {
                    _infoLists.TryGetValue(_placementHeros[i, j], out info);
                    // Heroes whose town_object_seq maps to the castle are left out, so only the
                    // other facilities count.
                    if (info != null && info.tableData.Category == Category &&
                        GetTypeFromBuildingUid(info.town_object_seq) != PlacementEnum.kCastle)
                        return true;
                }
            }
		}

		return false;
	}

    public bool CheckNewSign()
    {
        if (_heroInven == null)
            return false;

        // LoadNewSignUpdateTime returns 2 only when a stored cutoff was read. On the very first
        // run it stores the current server time and returns 1, so this call answers false and the
        // next call, with _isUpdateTimeNewSign now set, does the comparison.
        if (_isUpdateTimeNewSign == true || LoadNewSignUpdateTime() > 1)
        {
            foreach (HeroInfo heroInfo in HeroInven.Instance.InfoLists.Values)
            {
                // A hero counts as new when it is neither placed nor in a party and its
                // create_time is later than the cutoff; for example, a cutoff of 1000 and a free
                // hero created at 1200 returns true.
                if (heroInfo != null && heroInfo.town_object_seq == 0 && !heroInfo.IsPartyMember() && heroInfo.create_time > 0 )
                {
                    if(_newSignUpdateTime < heroInfo.create_time)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    int LoadNewSignUpdateTime()
    {
        // Returns 0 when the inventory, login result, user id or server time is unavailable; 1
        // after creating the per-user key from the server time; and 2 after reading an existing
        // key. The stored string goes through long.Parse, so it must hold only a number.
        int loadNewSignUpdateTimeFlag = 0;
        if (_heroInven != null && _heroInven.hero != null && ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null)
        {
            string userId = ClientSocket.Instance._loginResult.userID;
            long serverTime = GameUtil.GetServerTimeToSeconds();
            if (string.IsNullOrEmpty(userId) == false && serverTime > 0L)
            {
                loadNewSignUpdateTimeFlag = 2;
                if (PlayerPrefs.HasKey(userId + KEY_HERO))
                {
                    _newSignUpdateTime = long.Parse(PlayerPrefs.GetString(userId + KEY_HERO));
                }
                else
                {
                    _newSignUpdateTime = serverTime;
                    PlayerPrefs.SetString(userId + KEY_HERO, serverTime.ToString());
                    loadNewSignUpdateTimeFlag = 1;

                    PlayerPrefs.Save();
                }
                _isUpdateTimeNewSign = true;
            }
        }
        return loadNewSignUpdateTimeFlag;
    }

    public long GetUpdateTimeNewSign()
    {
        // Returns the cached cutoff, loads it on first use, and gives 0 when it can't be loaded.
        if (_isUpdateTimeNewSign == true)
        {
            return _newSignUpdateTime;
        }
        else
        {
            if (LoadNewSignUpdateTime() > 0)
            {
                return _newSignUpdateTime;
            }
        }

            return 0L;
    }

    public void SetUpdateTimeNewSign()
    {
        // Moves the cutoff to the current server time, which clears the new sign for every hero
        // created before now. It acts only while the hero UI is in the team state and leaves
        // _isUpdateTimeNewSign unchanged.
        if (ClientSocket.Instance != null && ClientSocket.Instance._loginResult != null && HeroUIManager.Instance.GetState() == HeroUIConst.StateType.kTeam)
        {
            string userId = ClientSocket.Instance._loginResult.userID;
            long serverTime = GameUtil.GetServerTimeToSeconds();
            _newSignUpdateTime = serverTime;
            PlayerPrefs.SetString(userId + KEY_HERO, serverTime.ToString());
            PlayerPrefs.Save();
        }
    }

	public void ResetHeroEquipItem( int heroUID, EquipPosEnum eEquipPos)
	{
		// Zeroes the item id of one equipment slot on the local HeroInfo. A non-positive uid,
		// kNone or an unknown hero changes nothing, and positions not listed below are ignored.
		if( 0 < heroUID && eEquipPos != EquipPosEnum.kNone)
		{
			HeroInfo tInfo = null;
			if(GetHeroInfo(heroUID, out tInfo))
			{
				if(eEquipPos == EquipPosEnum.KWeapon)
				{
					tInfo.weapon_id = 0;
				}
				else if(eEquipPos == EquipPosEnum.KAramor)
				{
					tInfo.armor_id = 0;
				}
				else if(eEquipPos == EquipPosEnum.KAccessory)
				{
					tInfo.accessory_id = 0;
				}
				else if(eEquipPos == EquipPosEnum.KBracelet)
				{
					tInfo.bracelet_id = 0;
				}
				else if(eEquipPos == EquipPosEnum.KHelmet)
				{
					tInfo.helmet_id = 0;
				}
				else if(eEquipPos == EquipPosEnum.KNecklace)
				{
					tInfo.necklace_id = 0;
				}
				else if(eEquipPos == EquipPosEnum.KRing)
				{
					tInfo.ring_id = 0;
				}
				else if(eEquipPos == EquipPosEnum.kShield)
				{
					tInfo.shield_id = 0;
				}
				else if(eEquipPos == EquipPosEnum.KShoes)
				{
					tInfo.shoes_id = 0;
				}
			}
			tInfo = null;
		}
	}

    public int GetPlaceMentHeroCount
    {
        get
        {
            // Counts non-zero cells in all rows, castle included. The grid must be built first,
            // since enumerating a null array throws.
            int uid = 0;
            int count = 0;

            foreach (int d in _placementHeros)
            {
                uid = d;
                if (uid == 0)
                    continue;

                count++;
            }

            return count;
        }
    }

    public void UpdateTownHeroList()
    {
        // Rebuilds the list from every town object: the castle contributes the selected party, and
        // each other facility its placed heroes. TownInfo and its data must be present.
        TownObjectInfo[] town_objects = TownInfo.Instance.TownInfoData.town_objects;

        townHeroList.Clear();

        for (int i = 0; i < town_objects.Length; i++)
        {
            int[] heros = GetPlaceHerosFromTownObjectType(town_objects[i].tableData.TownObjectType);
            if (heros == null)
                continue;

            //UID값
            for (int j = 0; j < heros.Length; j++)
            {
                // Empty slots and uids missing from the inventory are skipped.
                if (heros[j] == 0)
                    continue;

                HeroInfo hero = GetHeroInfo(heros[j]);

                if (hero != null)
                    townHeroList.Add(hero);
            }
        }
    }

    public int GetActiveFetterMinStar(FetterTableData fetter, List<string> heronamelist = null)
    {
        // Walks the fetter's hero groups against townHeroList. A group of 0 counts once if any
        // town hero exists. A non-zero group counts once per distinct BookGroup match, lowering
        // the minimum grade and adding the hero name when heronamelist is given. The minimum
        // starts at 7, and if it is still 7 after the first group the method returns 7 at once.
        int count = 0;
        int heroGroupCount = fetter.FetterHeroGroup.Length;
        int townheroCount = townHeroList.Count;//몇명 왓너
        int FetterMinStar = 7;
        List<int> compareArray = new List<int>();

        for (int i = 0; i < heroGroupCount; i++)
        {
            for (int j = 0; j < townheroCount; j++)
            {
                if (fetter.FetterHeroGroup[i] == 0)
                {
                    ++count;
                    break;
                }
                else if (townHeroList[j].tableData.BookGroup == fetter.FetterHeroGroup[i] && compareArray.Contains(townHeroList[j].tableData.BookGroup) == false)
                {
                        ++count;
                        if (townHeroList[j].tableData.Grade < FetterMinStar)
                        {
                            FetterMinStar = townHeroList[j].tableData.Grade;
                        }
                        compareArray.Add(townHeroList[j].tableData.BookGroup);

                        if (heronamelist != null)
                            heronamelist.Add(townHeroList[j].tableData.name);
                }
            }

            if (FetterMinStar == 7)
                return FetterMinStar;
        }

        // The result is 1 only when five groups were counted and a grade below 7 was seen. For
        // example, groups {10, 20, 0, 0, 0} with town heroes of BookGroup 10 (grade 3) and 20
        // (grade 5) reach a count of 5 and return 1; a count of 4 returns 7.
        if (count != 5)
            FetterMinStar = 7;

        return (FetterMinStar != 7) ? 1 : 7;

    }

    public int[] GetOtherHeroFetterRate(HeroTableData hero, HeroTableData[] alldata)
    {
        // For each non-zero fetter id of the hero, counts zero groups plus groups matching the
        // BookGroup of some entry in alldata, stopping at the first match per group. A fetter that
        // reaches a count of 5 adds its first FetterEffect value to slot 0 for attack, 1 for
        // defence or 2 for hp; other fetter types add nothing.
        HeroTableData table = null;
        FetterTableData fetter = null;

        int[] fetterRate = new int[3];
        int allHeroStar = 7;

        for (int i = 0; i < hero.Fetters.Length; i++)
        {
            if(hero.Fetters[i] != 0)
                fetter = FetterTable.GetProperty(hero.Fetters[i]);
            else
                continue;

            int count = 0;
            for (int j = 0; j < fetter.FetterHeroGroup.Length; j++)
            {
                if (fetter.FetterHeroGroup[j] == 0)
                    ++count;

                for (int k = 0; k < alldata.Length; k++)
                {
                    table = alldata[k];
                    if (fetter.FetterHeroGroup[j] == table.BookGroup)
                    {
                        ++count;
                        if (allHeroStar > hero.Grade)
                            allHeroStar = hero.Grade;
                        break;
                    }
                }

            }

            if (count == 5)//5명 조건이 다채워졌을때 
            {
                switch (fetter.FetterType)
                {
                    case FetterType.kAttack:
                        fetterRate[0] += fetter.FetterEffect[0];
                        break;
                    case FetterType.kDefence:
                        fetterRate[1] += fetter.FetterEffect[0];
                        break;
                    case FetterType.kHp:
                        fetterRate[2] += fetter.FetterEffect[0];
                        break;
                }

            }
        }

        return fetterRate;
    }
}   // class HeroInven
