/*
 * Runs the client side of a multiplayer boss quest: it loads the quest scene, builds the cameras
 * and warp zones, then keeps local monsters, other players' heroes and summoned heroes in step
 * with packets from the arena socket. StartTranscriptBoss begins the flow, LoadSceneComplete
 * prepares the battle once the scene is up, and the server's start packet creates the player
 * party, starts a coroutine that keeps reporting the player's destination, and requests the
 * arena's monsters and players. Incoming damage, skill, move, hero-change, summon and leave
 * packets are applied to characters found in m_CurMonsterDic, m_TranscriptUserDic or
 * CharacterManager, and an unknown user id triggers a request to rebuild that user. Monster
 * positions and monster actions are reported only by the arena owner, while each client reports
 * its own player. BattleEnd stops the coroutines and clears the shared collections.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TranscriptBossBattleManager : MonoBehaviour {

	/// <summary>
	/// Distance along the camera's local z axis used as the follow offset in LateUpdate; a negative
	/// value puts the camera behind the player. Start copies the initial -10 into _defaultCamera,
	/// and LoadSceneComplete restores the zoom from there.
	/// </summary>
	private float _cameraZoom = -10;
	/// <summary>
	/// Pitch in degrees for the follow camera built in LateUpdate.
	/// </summary>
	private float _cameraY = 40;
	/// <summary>
	/// Marker placed at the clicked ground point; LateUpdate turns it off half a second after the
	/// mouse button is released.
	/// </summary>
	private GameObject _moveTargetEffect;
	/// <summary>
	/// Created inactive in LoadSceneComplete from the bosscam prefab.
	/// </summary>
	private GameObject _bossCam ;
	
	public List<Character> SummonHeroList = new List<Character>();
	
	/// <summary>
	/// Set by the first instance's Start; later instances never replace it, and Instance returns
	/// null until that Start has run.
	/// </summary>
	private static TranscriptBossBattleManager m_Instance;
	//현재 트렌스 크립트 정보
	public QuestTableData _curQuestTableData;
	
	/// <summary>
	/// Keyed by user id; each value holds that user's deck and the HeroCharacter objects built for
	/// it, one per deck slot. CreateOtherPlayerParty fills it, and entries are removed when a user
	/// leaves or when their data is requested again.
	/// </summary>
	public Dictionary<int, TranscriptUserInfo> m_TranscriptUserDic = new Dictionary<int, TranscriptUserInfo>();
	//플레이어의 reborn을위한 변수
	private bool[] b_FirstGetHeroHp = new bool[3];
	
	/// <summary>
	/// Moves kWaitLoading, then kReady, then kPlaying; NextPosition does nothing unless the state
	/// is kPlaying.
	/// </summary>
	private TranscriptBossState _state;
	//게임 종료
	bool IsBattleEnd;
	/// <summary>
	/// Where the player is placed with MoveSet when the next arena-info reply arrives; set from a
	/// door position in NextPosition or from the player's current nav destination.
	/// </summary>
	Vector3 m_NextPosition = Vector3.zero;
	
	bool _isArenaLoad = false;
	
	//맵에 존재하는 트랜스크립트 보스 몬스터
	
	private Dictionary<int,MonsterCharacter> m_CurMonsterDic = new Dictionary<int,MonsterCharacter>();
	
	//맵에 있는 몬스터 ID
	private List<int> m_CurArenaMonsterIDList = new List<int>();
	
	//현재 맵에 워프존 리스트
	private List<WarpZone> m_AllWrapZone = new List<WarpZone>();
	
	/// <summary>
	/// Last destination sent by SendTranscriptCharacterInfo; Recv_Transcript_Battle_Move also
	/// compares other players' destinations against it.
	/// </summary>
	Vector3 pos = Vector3.zero;
	/// <summary>
	/// Clears all characters and heroes, reads the quest row for the quest type chosen in
	/// TranscriptBossUI and starts loading its scene. If no row is found, no scene load starts and
	/// the state stays kWaitLoading.
	/// </summary>
	public void StartTranscriptBoss()
	{
		CharacterManager.Instance.ClearCharacter();
		PlayerManager.Instance.ClearHero();
		
		_curQuestTableData = QuestTable.GetProperty(TranscriptBossUI.Instance.SelectQuestType);
		_state = TranscriptBossState.kWaitLoading;
		IsBattleEnd = false;
		
		LoadingUI.Instance._bQuestScene = true;
		// The per-slot max-hp flags start false for every battle, so the first ChangeHero for each
		// slot sets max hp again.
		for(int i = 0; i < b_FirstGetHeroHp.Length; i++)
		{
			b_FirstGetHeroHp[i] = false;
		}
		if(_curQuestTableData != null)
		{
			LoadingUI.Instance.LoadSecene(_curQuestTableData.QuestSceneName, LoadingUI.LoadingUIState.kTransriptBoss,string.Empty);
		}
		
		TranscriptBossBattleUI.Instance.Hide();
	}
	/// <summary>
	/// Rebuilds the cameras and the move marker, loads the warp zones through InitBattle, prepares
	/// the hero slots and sends the battle-info request; the state is kReady during this setup and
	/// kPlaying after it.
	/// </summary>
	public void LoadSceneComplete()
	{
		// Undoes any zoom change from a previous battle by restoring the value captured in Start.
		_cameraZoom = _defaultCamera;
		TranscriptBossUI.Instance.Hide();
		GlobalTable.PreloadEffect();
		
		_mainCameraObj = Camera.main.gameObject;
		// The scene camera's background color is read before that camera is destroyed and applied
		// to the battle camera below, so the scene keeps its own backdrop.
		var bgColor = Camera.main.backgroundColor;
		
		// 이전 카메라 삭제
		GameObject.Destroy(_mainCameraObj);
		
		// 신규 카메라 생성 - 지진 스크립트 포함
		GameObject cameraObj = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
		// Placed at (0,12,-9) and pitched 40 degrees; LateUpdate repositions and rotates it every
		// frame while a player character exists.
		_mainCameraObj = (GameObject)GameObject.Instantiate( cameraObj, new Vector3(0.0f, 12.0f, -9.0f), Quaternion.Euler( 40f, 0f, 0f ) );
		
		Camera.main.backgroundColor = bgColor;
		
		GameObject bosscam = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
		_bossCam = (GameObject)GameObject.Instantiate( bosscam,  new Vector3(0,0,0), new Quaternion(0,0,0,0));
		_bossCam.SetActive(false);
		// The marker is instantiated once and then only moved and toggled, never recreated, during
		// the battle.
		GameObject t_moveTarget = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
		_moveTargetEffect = (GameObject)GameObject.Instantiate(t_moveTarget);
		_moveTargetEffect.SetActive(false);
		
		_state = TranscriptBossState.kReady;
		// The battle type is set to kTranscriptBoss here, which is what LateUpdate checks before
		// handling input or the camera.
		BattleManager.Instance.StartBattle( BattleTypeEnum.kTranscriptBoss);
		// Only warp zones are built from the tables at this point; monsters are spawned later from
		// server data in CreateMonster.
		InitBattle();
		TranscriptBossBattleUI.Instance.InitTranscriptBattleHeroSlot();
		TranscriptBossInfo.Instance.Send_Transcript_Battle_Info();
		
		ConnectUI.Instance.Show();
		
		_state = TranscriptBossState.kPlaying;
	}
	
	/// <summary>
	/// False from the moment an arena-info request is sent until its reply is processed;
	/// Recv_Transcript_Battle_SetDamage drops every packet while it is false.
	/// </summary>
	public bool IsArenaLoadComplete = false;
	
	/// <summary>
	/// Yaw in degrees for the follow camera; nothing in this class assigns it, so it stays 0.
	/// </summary>
	private float _cameraX;
	
	/// <summary>
	/// Holds the zoom captured in Start so LoadSceneComplete can reset _cameraZoom.
	/// </summary>
	private float _defaultCamera;
	static public TranscriptBossBattleManager Instance
	{
		get
		{
			return m_Instance;
		}
	}
	/// <summary>
	/// Each incoming transcript-battle packet type is mapped to its Recv_ handler below;
	/// registration happens in Awake, before Start sets the singleton.
	/// </summary>
	void Awake()
	{
		//시작
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_Start, new EventHandler(Recv_Transcript_Battle_Start)); 
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_SetDamage, new EventHandler(Recv_Transcript_Battle_SetDamage));
		//스킬 사용
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_UseSkill, new EventHandler(Recv_Transcript_Battle_UseSkill));
		//아레나 정보
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_Arena_Info, new EventHandler(Recv_Transcript_Battle_Arena_Info));
		
		//다른 유저 정보
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_ChangeHero, new EventHandler(Recv_Transcript_Battle_ChangeHero));
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_Otherleave, new EventHandler(Recv_Transcript_Battle_Otherleave));
		
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_SummonHero, new EventHandler(Recv_Transcript_Battle_SummonHero));
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_UserOtherInfo, new EventHandler(Recv_Transcript_Battle_UserOtherInfo));
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_Move, new EventHandler(Recv_Transcript_Battle_Move));
		PacketManager.Instance.AddPacket(PacketType.Transcript_Battle_NextMonster, new EventHandler(Recv_Transcript_Battle_NextMonster));
		//캐쉬로 부활
		PacketManager.Instance.AddPacket( PacketType.Transcript_Battle_Rebirth, new EventHandler( Recv_Transcript_Battle_UserRebirth ) );
		//아레나 방 나감
		PacketManager.Instance.AddPacket( PacketType.Transcript_Battle_LeaveArena, new EventHandler( Recv_Transcript_Battle_LeaveArena ) );
		
		
	}

    void Start()
    {

        // The first instance to start becomes the singleton; any later instance keeps running but
        // is not reachable through Instance.
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        // Runs after field initialization, so this captures -10 as the default zoom.
        _defaultCamera = _cameraZoom;
    }
    public void PlayerDead()
    {
        // Started by name, so the coroutine can also be stopped by name, and BattleEnd's
        // StopAllCoroutines ends it as well.
        StartCoroutine( "ShowWaitRespon" );
    }

    /// <summary>
    /// Puts the local player into eDead unless it is already there, then shows the paid rebirth UI;
    /// it completes in the same frame it starts.
    /// </summary>
    IEnumerator ShowWaitRespon()
    {
        // Each step of the chain is null-checked, so a missing manager, player or state simply
        // skips the state change and still shows the UI.
        if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null && PlayerManager.Instance.GetPlayCharacter()._currentState != null && PlayerManager.Instance.GetPlayCharacter()._currentState.StateType != CharacterStateType.eDead)
        {
            PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eDead);
        }

        // 부활 캐쉬 구매 UI
        TranscriptBossBattleResponUI.Instance.Show();
        yield break;
    }

    public int GetMaxSummonHeroCount
    {
        get
        {
            // The limit comes from the Note value of the PlunderMaxPeople global table row.
            return GlobalTable.GetProperty( "PlunderMaxPeople" ).Note;
        }
    }

    //시작
    public void Recv_Transcript_Battle_Start( CPacket packet )
    {
        S2C_Transcript_Battle_Start data = packet.GetBsonPacket<S2C_Transcript_Battle_Start>();
        if ( data.result == 0 )
        {
            _state = TranscriptBossState.kPlaying;
            TranscriptBossInfo.Instance.IsStartBattle = true;
            TranscriptBossInfo.Instance.CurQuestUserID = data.UserID;
            TranscriptBossInfo.Instance.CurArenaID = data.ArenaID;
            // The party must exist before the reporter starts, because SendTranscriptCharacterInfo
            // stops as soon as no play character is found.
            CreatePlayerParty();
            // Stopping by name first keeps a single reporter running if a start packet arrives
            // more than once; two reporters would double the move traffic.
            StopCoroutine("SendTranscriptCharacterInfo");
            StartCoroutine("SendTranscriptCharacterInfo");
            
            Send_Transcript_Battle_Arena_Info();
            TranscriptBossBattleUI.Instance.Show();
            
            // The rank slots are filled from the scores carried in the start packet.
            TranscriptBossBattleUI.Instance.RefreshRankSlot(data.UserScores);
            NativeDebug.LogError("our quest user id is :" + TranscriptBossInfo.Instance.CurQuestUserID);
            
        }       
        else
        {
            Debug.LogError("Transcript_Battle_Start error code :" + data.result);
        }       
    } 
    
    //맵에 존재하는 몬스터를 가져 옴.
    public void Send_Transcript_Battle_Arena_Info()
    {
        CPacket packet = new CPacket();
        C2S_Transcript_Battle_Arena_Info data = new C2S_Transcript_Battle_Arena_Info();
        data.ArenaId = TranscriptBossInfo.Instance.CurArenaID;
        packet.AddBsonPacket( data, PacketType.Transcript_Battle_Arena_Info );  
        
        ArenaSocket.Instance.SendPacket( packet );
        IsArenaLoadComplete = false;
        
        // Only the id list is cleared here; m_CurMonsterDic keeps its monsters so CreateMonster
        // can reshow any that belong to the new arena instead of spawning them again.
        m_CurArenaMonsterIDList.Clear();
        
        IsUpdate = true;
    }
    /// <summary>
    /// On success, hides everything from the previous arena, stops the player and places it at
    /// m_NextPosition, then reshows or spawns the reported monsters and players before marking the
    /// arena loaded. Any failure is only logged, and the arena stays marked as not loaded.
    /// </summary>
    public void Recv_Transcript_Battle_Arena_Info( CPacket packet)
    {
        S2C_Transcript_Battle_Arena_Info data = packet.GetBsonPacket<S2C_Transcript_Battle_Arena_Info>();
        if ( data.result == 0 )
        {
            // Monsters and other users are hidden, not destroyed, so the objects can be reused
            // when they appear in the new arena.
            HideLastArenaCharacter();
            HideOtherCharacter();
            PlayerManager.Instance.GetPlayCharacter().MoveStop();
            PlayerManager.Instance.GetPlayCharacter()._target = null;
            PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eWait);
            // For example, after NextPosition(doorid) this is the door's target point; after
            // CreatePlayerParty or a next-monster packet it is where the player was already
            // heading, so the player stays in place.
            PlayerManager.Instance.GetPlayCharacter().MoveSet(m_NextPosition);
            TranscriptBossBattleUI.Instance.RefreshRoomName();
            TranscriptBossInfo.Instance.CurArenaOwnerID = data.CurArenaOwnerID;
            // CreateOtherPlayerParty below can give another hero a monster target only if that
            // monster is already in m_CurMonsterDic, which is why monsters are created first.
            CreateMonster(data.MonsterInfos);
            // A null player array means no other players are in the arena.
            for(int i = 0; data.OtherPlayerInfos != null && i < data.OtherPlayerInfos.Length; i++)
            {
                CreateOtherPlayerParty(data.OtherPlayerInfos[i]);
            }
            IsArenaLoadComplete = true;
            IsUpdate = false;
        }
        else
        {
            NativeDebug.LogError("the arena info is error :" + data.result);
        }
    }  
    
    /// <summary>
    /// Called when a packet names a user id that has no character here. Before the request is sent,
    /// that user's hero objects are destroyed and the entry removed, so the reply rebuilds the
    /// party from scratch in CreateOtherPlayerParty.
    /// </summary>
    public void Send_Transcript_Battle_UserOtherInfo(int uid)
    {
        C2S_Transcript_Battle_UserOtherInfo data = new C2S_Transcript_Battle_UserOtherInfo();
        data.UserID = uid;
        CPacket packet = new CPacket();
        packet.AddBsonPacket( data, PacketType.Transcript_Battle_UserOtherInfo);
        NativeDebug.LogError("the uid character is null : " + uid);
        TranscriptUserInfo oldInfo = null;
        // For the local user's id, the objects are left alone, but the dictionary entry is still
        // removed below.
        if(uid != TranscriptBossInfo.Instance.CurQuestUserID && m_TranscriptUserDic.TryGetValue(uid, out oldInfo) && oldInfo.heroCharacter != null)
        {
            for(int i = 0; i < oldInfo.heroCharacter.Length; i++)
            {
                if(oldInfo.heroCharacter[i] != null)
                {
                    CharacterManager.Instance.RemoveCharacter(oldInfo.heroCharacter[i]);
                    UnityEngine.Object.Destroy(oldInfo.heroCharacter[i].gameObject);
                }
            }
        }
        m_TranscriptUserDic.Remove(uid);
        ArenaSocket.Instance.SendPacket(packet);

    }
    /// <summary>
    /// The reported position is replaced with the quest's first creation position before the party
    /// is built, so a refreshed user appears at that spawn point rather than where the server last
    /// saw them.
    /// </summary>
    public void Recv_Transcript_Battle_UserOtherInfo(CPacket packet)
    {
        S2C_Transcript_Battle_UserOtherInfo data = packet.GetBsonPacket<S2C_Transcript_Battle_UserOtherInfo>();
        if(m_TranscriptUserDic != null && data.UserOther != null)
        {
            data.UserOther.heroposinfo.x = TranscriptBossInfo.Instance.CurTranscriptData.CreationPos[0].x;
            data.UserOther.heroposinfo.y = TranscriptBossInfo.Instance.CurTranscriptData.CreationPos[0].y;
            data.UserOther.heroposinfo.z = TranscriptBossInfo.Instance.CurTranscriptData.CreationPos[0].z;
            // Because Send_Transcript_Battle_UserOtherInfo removed the entry first, this normally
            // takes the full creation path.
            CreateOtherPlayerParty(data.UserOther);
            NativeDebug.LogError("recv battle user other info"  + data.UserOther.nick_name + "    pos    " + new Vector3(data.UserOther.heroposinfo.x, data.UserOther.heroposinfo.y,data.UserOther.heroposinfo.z));
        }
    }
    
    /// <summary>
    /// Spawns the summon of another user; summons from the local user are ignored here. The summon
    /// id is matched against hero_table_id in that user's SummonHero list, so it identifies the
    /// hero by table id.
    /// </summary>
    private void Recv_Transcript_Battle_SummonHero(CPacket packet)
    {
        S2C_Transcript_Battle_SummonHero summonhero = packet.GetBsonPacket<S2C_Transcript_Battle_SummonHero>();
        if(summonhero.UserID != TranscriptBossInfo.Instance.CurQuestUserID)
            {
                TranscriptUserInfo userinfo = null;
                m_TranscriptUserDic.TryGetValue(summonhero.UserID, out userinfo);
                // An unknown summoner or summon id is skipped.
                if(userinfo == null || userinfo.SummonHero == null)
                    return;
                SomeoneInfo heroinfo = Array.Find(userinfo.SummonHero, rsh => rsh.hero_table_id == summonhero.summonid );
                if(heroinfo == null)
                    return;
            HeroCharacter character = null;
            HeroTableData heroData = HeroTable.GetProperty( heroinfo.hero_table_id );
            // Nothing is spawned if the hero row or the local player is missing.
            if ( heroData != null && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
            {
                string prefabPath = ResourceManager.CharacterPath() + heroData.DataCode;
                GameObject prefab_ = ResourceManager.Instance.RetrieveObject<GameObject>( prefabPath );
                if ( prefab_ != null )
                {
                    // The summon appears at the summoner's current character position, using this
                    // manager's rotation.
                    GameObject temp_ = ( GameObject )GameObject.Instantiate( prefab_, CharacterManager.Instance.GetTranscriptBossCharacter(summonhero.UserID).transform.localPosition, transform.rotation );
                    
                    character = temp_.AddComponent<HeroCharacter>();
                    // The hp comes from the packet, so every client starts the summon with the
                    // value the summoner sent.
                    character._hp = summonhero.hp;
                    
                    int socketItemID = 0;
                    if ( heroinfo.attributeInfo != null )
                    {
                        socketItemID = heroinfo.attributeInfo.item_table_id;
                    }
                    
                    //subfetter rate와 상관없음
                    character.SetHeroData( heroData, heroinfo.level, heroinfo.enchant, 0, heroinfo.weaponInfo, heroinfo.armorInfo, heroinfo.accessoryInfo, null, null, null, null, null, null, socketItemID, heroinfo.skill_list,heroinfo.attributeInfo,null );
                    
                    character.SetDefaultState( CharacterStateType.eIdle );
                    // Flagged as an enemy and as a friend hero and left on auto with auto skills,
                    // so its own AI fights without further packets.
                    character._isEnemy = true;
                    character._isFriendHero = true;
                    character._bAuto = true;
                    character._isAutoSkill = true;
                    character.TranscriptBossUserID = summonhero.UserID;
                    character.IsTranscriptBossMode = true;
                    
                    // The user id and summon id together are what GetTranscriptBossSummonCharacter
                    // looks up when damage or skill packets name a summon as the attacker.
                    character.TranscriptBossSummonHeroID = summonhero.summonid;
                    character.IsTranscriptSummonHero = true;
                    character.CharacterAddEffect( EffectID.kSpawn_character, true );
                    
                    // The lifetime coroutine runs on this manager, so BattleEnd's
                    // StopAllCoroutines also stops it.
                    StartCoroutine( character.WaitForDie(summonhero.time) );
                    CharacterManager.Instance.AddCharacter( character );
                }
                else
                {
                    Debug.LogError( "Character Prefab Not Found Path : " + prefabPath );
                }
            }
        }
    }
    //플레이어 or 몬스터  트랜스크립트 보스 정보를 세팅 함.
    public void Send_Transcript_Battle_SetDamage(int damage, int attackeruid, int targetuid, bool is_skillsummon, bool is_summonhero, int attacker_summonid,bool attackermonster,bool targetmonster)
    {
        if((attackermonster && !TranscriptBossInfo.Instance.IsArenaOwner) || IsBattleEnd || (!attackermonster && !is_summonhero && !is_skillsummon && attackeruid != TranscriptBossInfo.Instance.CurQuestUserID))
            return;
        CPacket packet = new CPacket();
        
        C2S_Transcript_Battle_SetDamage data = new C2S_Transcript_Battle_SetDamage();
        data.target_uid = targetuid;
        data.AttackerIsMon = attackermonster;
        data.TargetIsMon = targetmonster;
        data.attacker_uid = attackeruid;
        data.attacker_SkillSummon = is_skillsummon;
        data.damage = damage;
        data.attacker_SummonHero = is_summonhero;
        // UserID always names the sender, while attacker_uid names who dealt the damage.
        data.UserID = TranscriptBossInfo.Instance.CurQuestUserID;
        // The summon id is filled only for summon heroes; for other attackers the field keeps its
        // default.
        if(is_summonhero)
        {
            data.attacker_SummonHeroId = attacker_summonid;
        }
        packet.AddBsonPacket(data, PacketType.Transcript_Battle_SetDamage);
        ArenaSocket.Instance.SendPacket( packet );
    }
    /// <summary>
    /// Applies damage reported by other clients: it finds the attacker and target, makes the
    /// attacker face the target in an attack state, and sets the target's hp to the value the
    /// server sent.
    /// </summary>
    private void Recv_Transcript_Battle_SetDamage(CPacket packet)
    {
        if(IsArenaLoadComplete)
        {
            S2C_Transcript_Battle_SetDamage recvDatat = packet.GetBsonPacket<S2C_Transcript_Battle_SetDamage>();
            
            //자신이 공격한 것은 이미 했기 때문에 다시 공격 할 필요 없음.
            if(recvDatat.attacker_uid == TranscriptBossInfo.Instance.CurQuestUserID)
                return;
            
            Character target = null;
            Character attacker = null;
            
            // A monster attacker is looked up by monster id, and its target is always resolved as
            // a player character by target_uid.
            if(recvDatat.AttackerIsMon)
            {
                if(m_CurMonsterDic.ContainsKey(recvDatat.attacker_uid))
                {
                    attacker = m_CurMonsterDic[recvDatat.attacker_uid];
                }
                target = CharacterManager.Instance.GetTranscriptBossCharacter(recvDatat.target_uid);
            }
            else 
            {
                // When the target is a monster, the monster is looked up by target_uid. A monster
                // with no entry under that id falls through to the player lookup by target_uid.
                if(recvDatat.TargetIsMon && m_CurMonsterDic.ContainsKey(recvDatat.target_uid))
                {
                    target = m_CurMonsterDic[recvDatat.target_uid];
                }
                else
                {
                    target = CharacterManager.Instance.GetTranscriptBossCharacter(recvDatat.target_uid);
                    if(target == null)
                    {
                        // The request rebuilds the missing user for later packets; this packet's
                        // hp change is not applied to anyone, since the target stays null.
                        Send_Transcript_Battle_UserOtherInfo(recvDatat.target_uid);
                    }
                }
                
                // Summon attackers are looked up by user id plus summon id, and no rebuild is
                // requested when none is found.
                if(recvDatat.attacker_SummonHero)
                {
                    attacker = CharacterManager.Instance.GetTranscriptBossSummonCharacter(recvDatat.attacker_uid,recvDatat.attacker_SummonHeroId);
                }
                else
                {
                    attacker = CharacterManager.Instance.GetTranscriptBossCharacter(recvDatat.attacker_uid);
                    if(attacker == null)
                    {
                        Send_Transcript_Battle_UserOtherInfo(recvDatat.attacker_uid);
                    }
                }
            }

            
            // Skill-summon attackers are not animated. An attacker already attacking or casting
            // keeps its current state, so the animation is not restarted on each hit.
            if(attacker != null && target != null && !recvDatat.attacker_SkillSummon && recvDatat.attacker_uid != TranscriptBossInfo.Instance.CurQuestUserID)
            {
                attacker._target = target;
                if(attacker._currentState != null && attacker._currentState.StateType != CharacterStateType.eAttack && attacker._currentState.StateType != CharacterStateType.eSkill)
                {
                    attacker.ChangeState(CharacterStateType.eAttack);
                }
            }
            // Targets that are dead, showing or hidden keep their current hp.
            if( target && target._currentState != null && target._currentState.StateType != CharacterStateType.eDead && target._currentState.StateType !=  CharacterStateType.eShow && target._currentState.StateType != CharacterStateType.eHide)
            {
                // A hit never raises local hp. With local hp 300, damage 50 and target_hp 350 the
                // packet is ignored; with target_hp 250 the target is set to 250.
                if(recvDatat.damage > 0 && target._hp < recvDatat.target_hp)
                {
                    return;
                }
                // The packet carries the absolute hp left, not the damage amount, so the hit is
                // applied by setting that value.
                target.SetGuildQuestDamage(recvDatat.target_hp);
            }
        }
    }
        
    //스킬 정보 이미 보내는 스킬이 누구랑 관계 없으면 return
    public void Send_Transcript_Battle_UseSkill(int skill, bool attackerismonster, bool issummonhero, int summonherouid, int attackeruid, int targetuid, bool targetismonster)
    {
        if((attackerismonster && !TranscriptBossInfo.Instance.IsArenaOwner) || IsBattleEnd)
            return;
        CPacket packet = new CPacket();
        C2S_Transcript_Battle_UseSkill data = new C2S_Transcript_Battle_UseSkill();
        data.attacker_uid = attackeruid;
        data.target_uid = targetuid;
        data.skill_number = skill;
        data.TargetIsMon = targetismonster;
        data.AttackerIsMon = attackerismonster;
        data.isSummonHero = issummonhero;
        data.isSummonHeroUID = summonherouid;
        data.UserID = TranscriptBossInfo.Instance.CurQuestUserID;
        packet.AddBsonPacket(data, PacketType.Transcript_Battle_UseSkill);
        ArenaSocket.Instance.SendPacket( packet );
    }
    /// <summary>
    /// Replays a skill cast by a monster or by another user's hero or summon; casts by the local
    /// user are ignored.
    /// </summary>
    private void Recv_Transcript_Battle_UseSkill(CPacket packet)
    {
        S2C_Transcript_Battle_UseSkill recvData = packet.GetBsonPacket<S2C_Transcript_Battle_UseSkill>();
        Character attacker = null;
        Character target = null;
        
        //몬스터 스킬 사용
        if(recvData.AttackerIsMon)
        {
            if(m_CurMonsterDic.ContainsKey(recvData.attacker_uid))
            {
                attacker = m_CurMonsterDic[recvData.attacker_uid];
            }
            // The skill index selects an entry of the attacker's _skillProperty list and must fall
            // in 0 to Count-1.
            int nSkillIndex = recvData.skill_number;
            // The skill is skipped when the monster id is not in m_CurMonsterDic.
            if ( attacker != null && nSkillIndex < attacker._skillProperty.Count && nSkillIndex >= 0 )
            {
                target = CharacterManager.Instance.GetTranscriptBossCharacter(recvData.target_uid);
                if(target != null)
                {
                    attacker._target = target;
                }
                else
                {
                    // When the target is unknown, a rebuild is requested but the skill still plays
                    // at the monster's previous target.
                    Send_Transcript_Battle_UserOtherInfo(recvData.target_uid);
                }
                // The state changes first so that _currentState is the skill state whose skill and
                // animation are then set.
                attacker.ChangeState( CharacterStateType.eSkill );
                CharacterSkillState skillState = ( CharacterSkillState )attacker._currentState;
                skillState._skill = attacker._skillProperty[nSkillIndex];
                // The clip name is "skill" followed by the skill's AnimationNumber, for example
                // "skill2" for AnimationNumber 2.
                string animationName = String.Format( "skill{0}", skillState._skill.AnimationNumber );
                skillState.SetSkillAni(animationName, nSkillIndex);
            }
        }
        else
        {
            if(recvData.attacker_uid != TranscriptBossInfo.Instance.CurQuestUserID)
            {
                if(recvData.isSummonHero) 
                    attacker = CharacterManager.Instance.GetTranscriptBossSummonCharacter(recvData.attacker_uid,recvData.isSummonHeroUID);
                else
                {
                    attacker = CharacterManager.Instance.GetTranscriptBossCharacter(recvData.attacker_uid);
                    if(attacker == null)
                    {
                        Send_Transcript_Battle_UserOtherInfo(recvData.attacker_uid);
                    }
                }
                
                if(attacker)
                {
                    int nSkillIndex = recvData.skill_number;
                    // Index 5 marks an accessory skill and is handled before the range check on
                    // _skillProperty.
                    if(nSkillIndex == 5)
                    {
                        attacker.UseAccessorySkill();
                    }
                    else
                    {
                        if ( nSkillIndex < attacker._skillProperty.Count && nSkillIndex >= 0 )
                        {
                            // A monster target is taken from m_CurMonsterDic, and a player
                            // target_uid of 0 means no target, so the attacker keeps its previous
                            // _target.
                            if(recvData.TargetIsMon)
                            {
                                // As in SetDamage, a monster target is looked up by target_uid.
                                if(m_CurMonsterDic.ContainsKey(recvData.target_uid))
                                {
                                    target = m_CurMonsterDic[recvData.target_uid];
                                }
                            }
                            else if(recvData.target_uid != 0)
                            {
                                target = CharacterManager.Instance.GetTranscriptBossCharacter(recvData.target_uid);
                                if(target == null)
                                {
                                    Send_Transcript_Battle_UserOtherInfo(recvData.target_uid);
                                }
                            }
                            if(target != null)
                            {
                                attacker._target = target;
                            }
                            
                            // Only index 0 drives the skill state directly; higher indexes go
                            // through HeroAutoSkillUse. For example, index 3 calls
                            // HeroAutoSkillUse(3) and returns.
                            if(nSkillIndex > 0)
                            {
                                attacker.HeroAutoSkillUse(nSkillIndex);
                                return;
                            }
                            attacker.ChangeState( CharacterStateType.eSkill );
                            
                            CharacterSkillState skillState = ( CharacterSkillState )attacker._currentState;
                            skillState._skill = attacker._skillProperty[nSkillIndex];
                            string animationName = String.Format( "skill{0}", skillState._skill.AnimationNumber );
                            skillState.SetSkillAni(animationName, nSkillIndex);
                        }
                    }
                }
            }
        }
    }
    
    
    
    
    /// <summary>
    /// Works only while playing: frees unused assets, switches to the quest's step-2 music, stores
    /// the door's target position and requests the next arena. The player is moved only when the
    /// arena reply arrives.
    /// </summary>
    public void NextPosition(int doorid)
    {
        if(_state == TranscriptBossState.kPlaying)
        {
            Resources.UnloadUnusedAssets();
            SoundManager.Instance.PlayMusic(_curQuestTableData.Step2BGM);
            

            m_NextPosition = 
            TranscriptBossInfo.Instance.GetNextPostion(doorid);
            Send_Transcript_Battle_Arena_Info();
        }
    }
    
    public void CreatePlayerParty()
    {
        // The local party is created for the current arena id.
        PlayerManager.Instance.CreateTranscriptPlayerParty(TranscriptBossInfo.Instance.CurArenaID);
        
        // Taking the destination the party was given lets the first arena reply place the player
        // where it is already heading.
        m_NextPosition = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination;
    }
    
    /// <summary>
    /// Spawns every row of the quest monster table locally, with no server data, as portals, wall
    /// objects or monsters; monsters get their row index as UID.
    /// </summary>
    public void CreateMonsterTest()
    {
        MonsterTable.Instance.ReadFile( "MonsterTable_" + _curQuestTableData.QuestMonstTableID );
        DataTable.LoadQuestMonsterTable(_curQuestTableData.QuestMonstTableID); 
        
        for ( int i = 0; i < QuestMonsterTable.Count; i++ )
        {
            int monsterTableDataCode = QuestMonsterTable.DataList[i].MonsterTableDataCode;
            GameObject prefab_;
            GameObject clone_;

            MonsterTableData monsterData = MonsterTable.GetProperty(monsterTableDataCode);
            if ( monsterData!= null )
            {
                MONSTER_TYPE monType = (MONSTER_TYPE)monsterData.MonsterType;
                if(monType == MONSTER_TYPE.kPortalStart || monType == MONSTER_TYPE.kPortalEnd)
                {
                    if(monType == MONSTER_TYPE.kPortalStart)
                    {
                        // A start portal is an empty GameObject at the creation point, while an
                        // end portal is instantiated from the monster prefab.
                        clone_ = new GameObject();
                        clone_.transform.localPosition = QuestMonsterTable.DataList[i].creationPos;
                        clone_.transform.localRotation = QuestMonsterTable.DataList[i].creationRotate;
                    }
                    else
                    {
                        var prefabPath = ResourceManager.CharacterPath() + monsterData.DataCode;
                        prefab_ = ResourceManager.Instance.RetrieveObject<GameObject>(prefabPath);
                        clone_ = (GameObject)GameObject.Instantiate(prefab_,QuestMonsterTable.DataList[i].creationPos,QuestMonsterTable.DataList[i].creationRotate);
                    }

                    // Row 0 names the respawn position only when that row is a portal.
                    if(i == 0)
                    {
                        Main.Instance.responePosition = monsterData.name;
                    }

                    clone_.name = monsterData.name;
                    WarpZone warpZone = clone_.AddComponent<WarpZone>();
                    // The portal's trigger range is the monster row's SightDistance.
                    warpZone._warpRange = monsterData.SightDistance;
                    if(monType == MONSTER_TYPE.kPortalEnd)
                    {
                        warpZone._startWarp = false;
                    }
                    else 
                    {
                        warpZone._startWarp = true;
                    }
                    
                    warpZone.IsTranscriptBossMode = true;
                    warpZone._monsterTableID = monsterTableDataCode;
                    warpZone._isPortal = true;
                    warpZone.SetDefaultState(CharacterStateType.eWait);
                    m_AllWrapZone.Add(warpZone);
                }
                else if(monType == MONSTER_TYPE.kWallObject)
                {
                    var prefabPath = ResourceManager.CharacterPath() + monsterData.DataCode;
                    prefab_ = ResourceManager.Instance.RetrieveObject<GameObject>(prefabPath);
                    if(prefab_ != null)
                    {
                        GameObject createObj = (GameObject)GameObject.Instantiate(prefab_,QuestMonsterTable.DataList[i].creationPos,QuestMonsterTable.DataList[i].creationRotate);
                        WallObject wallObj = createObj.AddComponent<WallObject>();
                        // Wall objects store the quest row ID, not the monster table code.
                        wallObj.SetMonsterTableID(QuestMonsterTable.DataList[i].ID);
                    }
                }
                else
                {
                    var prefabPath = ResourceManager.CharacterPath() + monsterData.DataCode;
                    prefab_ = ResourceManager.Instance.RetrieveObject<GameObject>(prefabPath);
                    if(prefab_ != null)
                    {
                        GameObject temp_  = (GameObject)GameObject.Instantiate(prefab_,QuestMonsterTable.DataList[i].creationPos,QuestMonsterTable.DataList[i].creationRotate);
                        MonsterCharacter monster = temp_.AddComponent<MonsterCharacter>();
                        monster.LoadMonster(QuestMonsterTable.DataList[i].MonsterTableDataCode);
                        monster.UID = i;
                        monster._bAuto = true;
                        monster._isAutoSkill = true;
                        monster._isEnemy = true;
                        monster.IsTranscriptBossMode = true;
                        // A zero creation scale means no scale is set, so the prefab keeps its own
                        // scale.
                        if(QuestMonsterTable.DataList[i].creationScale != Vector3.zero)
                        {
                            temp_.transform.localScale = QuestMonsterTable.DataList[i].creationScale;
                        }
                        // Tutorial objects are spawned but not registered with CharacterManager.
                        if(monType != MONSTER_TYPE.kWallObject && monType != MONSTER_TYPE.kTutorialObject)
                        {
                            CharacterManager.Instance.AddCharacter( monster );
                        }
                    }
                }
            }     
        }

    }
    
    
    //몬스터 
    void InitBattle()
    {
        MonsterTable.Instance.ReadFile( "MonsterTable_" + _curQuestTableData.ID );
        DataTable.LoadQuestMonsterTable(_curQuestTableData.QuestMonstTableID);
        CreateWrapZone();
    }
    
    /// <summary>
    /// Builds start and end portals from the quest monster rows, using the same steps as the portal
    /// branch of CreateMonsterTest; other rows are skipped, and each zone is added to
    /// m_AllWrapZone.
    /// </summary>
    private void CreateWrapZone()
    {
        for ( int i = 0; i < QuestMonsterTable.Count; i++ )
        {
            int monsterTableDataCode = QuestMonsterTable.DataList[i].MonsterTableDataCode;
            GameObject prefab_;
            GameObject clone_;
            
            MonsterTableData monsterData = MonsterTable.GetProperty(monsterTableDataCode);
            if ( monsterData!= null )
            {
                MONSTER_TYPE monType = (MONSTER_TYPE)monsterData.MonsterType;
                if(monType == MONSTER_TYPE.kPortalStart || monType == MONSTER_TYPE.kPortalEnd)
                {
                    if(monType == MONSTER_TYPE.kPortalStart)
                    {
                        clone_ = new GameObject();
                        clone_.transform.localPosition = QuestMonsterTable.DataList[i].creationPos;
                        clone_.transform.localRotation = QuestMonsterTable.DataList[i].creationRotate;
                    }
                    else
                    {
                        var prefabPath = ResourceManager.CharacterPath() + monsterData.DataCode;
                        prefab_ = ResourceManager.Instance.RetrieveObject<GameObject>(prefabPath);
                        clone_ = (GameObject)GameObject.Instantiate(prefab_,QuestMonsterTable.DataList[i].creationPos,QuestMonsterTable.DataList[i].creationRotate);
                    }
                    
                    if(i == 0)
                    {
                        Main.Instance.responePosition = monsterData.name;
                    }
                    
                    clone_.name = monsterData.name;
                    WarpZone warpZone = clone_.AddComponent<WarpZone>();
                    warpZone._warpRange = monsterData.SightDistance;
                    if(monType == MONSTER_TYPE.kPortalEnd)
                    {
                        warpZone._startWarp = false;
                    }
                    else 
                    {
                        warpZone._startWarp = true;
                    }
                    
                    warpZone.IsTranscriptBossMode = true;
                    warpZone._monsterTableID = monsterTableDataCode;
                    warpZone._isPortal = true;
                    warpZone.SetDefaultState(CharacterStateType.eWait);
                    m_AllWrapZone.Add(warpZone);
                }
            }     
        }
        
    }
    //현재 맵에 있는 몬스터 생성.
    
    public void CreateMonster(TranscriptCharacterInfo[] monsters)
    {
        if(monsters.Length == 0)
            return;
        
        GameObject prefab_;
        GameObject clone_;
        MonsterTableData monsterData = null;
        QuestMonsterTableData questmonsterData = null;
        for ( int i = 0; i < monsters.Length; i++)
        {
            questmonsterData = QuestMonsterTable.GetPropertyFromMonsterDataCode(monsters[i].MonsterID);
            
            Vector3 monsterposition = Vector3.zero;
            
            // The arena owner uses the authored spawn points because its client reports monster
            // movement to the others; other clients use the position from the server.
            if(TranscriptBossInfo.Instance.IsArenaOwner)
            {
                monsterposition = questmonsterData.creationPos;
            }
            else
            {
                monsterposition = new Vector3(monsters[i].x,monsters[i].y,monsters[i].z);
            }
            
            // A monster already in the dictionary from an earlier arena is reused: shown again
            // with the reported target, hp and position.
            if(m_CurMonsterDic.ContainsKey(monsters[i].MonsterID))
            {
                //이미 있는 몬스터 
                m_CurArenaMonsterIDList.Add(monsters[i].MonsterID);
                MonsterCharacter monsterChar = m_CurMonsterDic[monsters[i].MonsterID];
                monsterChar.ChangeState(CharacterStateType.eShow);
                monsterChar._target = CharacterManager.Instance.GetTranscriptBossCharacter(monsters[i].TargetID);
                monsterChar._hp = monsters[i].Hp;
                monsterChar.MoveSet(monsterposition);
            }
            else
            {
                //새로운 몬스터
                monsterData = MonsterTable.GetProperty(monsters[i].MonsterID);
                
                if(questmonsterData != null)
                {
                    var prefabPath = ResourceManager.CharacterPath() + monsterData.DataCode;
                    prefab_ = ResourceManager.Instance.RetrieveObject<GameObject>(prefabPath);
                    if(prefab_ != null)
                    {
                        clone_ = (GameObject)GameObject.Instantiate( prefab_, monsterposition, questmonsterData.creationRotate );
                        MonsterCharacter monster = clone_.AddComponent<MonsterCharacter>();
                        // The step and UID come from the quest row found for this monster id, and
                        // the packet's MonsterID is stored in TranscriptBossUserID.
                        monster._step = questmonsterData.Step;
                        monster.LoadMonster(monsters[i].MonsterID);
                        monster.UID = questmonsterData.ID;
                        monster._bAuto = true;
                        monster._isAutoSkill = true;
                        monster._isEnemy = true;
                        monster.IsTranscriptBossMode = true;
                        monster._target = CharacterManager.Instance.GetTranscriptBossCharacter(monsters[i].TargetID);
                        monster.TranscriptBossUserID = monsters[i].MonsterID;
                        monster._isMonster = true;
                   
                        // The server hp overrides whatever LoadMonster set.
                        monster._hp = monsters[i].Hp;
                        CharacterManager.Instance.AddCharacter( monster );  
                        // The dictionary is keyed by the monster's _monsterTableID, while later
                        // lookups use the server's MonsterID.
                        m_CurMonsterDic.Add(monster._monsterTableID,monster);    
                        m_CurArenaMonsterIDList.Add(monsters[i].MonsterID);   
                     }
                }
            }

        }
    }
    //다른 유저 파티 생성 
    public void CreateOtherPlayerParty(TranscriptUserInfo otherInfo)
    {
        TranscriptUserInfo userinfo = null;
        if(m_TranscriptUserDic.TryGetValue(otherInfo.UserID,out userinfo))
        {
                    Character pastCharacter = CharacterManager.Instance.GetTranscriptBossCharacter(otherInfo.UserID);
                    if(pastCharacter != null)
                    {
                        // The character currently shown for that user is hidden and unregistered
                        // before the active hero is shown.
                        pastCharacter.ChangeState(CharacterStateType.eHide);
                        CharacterManager.Instance.RemoveCharacter(pastCharacter);
                    }
                    for (int i = 0; i < userinfo.heroCharacter.Length; i++)
                    {
                        if (userinfo.hero[i].uid == otherInfo.play_hero_index)
                        {
                            userinfo.heroCharacter[i]._hp = otherInfo.heroposinfo.Hp;
                            userinfo.heroCharacter[i].MoveSet(new Vector3(otherInfo.heroposinfo.x,otherInfo.heroposinfo.y,otherInfo.heroposinfo.z));
                            userinfo.heroCharacter[i].ChangeState(CharacterStateType.eShow);
                            // A player target takes precedence; a monster id is used only when no
                            // player target is given.
                            if(otherInfo.heroposinfo.TargetID != 0)
                            {
                                userinfo.heroCharacter[i]._target = CharacterManager.Instance.GetTranscriptBossCharacter(otherInfo.heroposinfo.TargetID);
                            }
                            else if(otherInfo.heroposinfo.MonsterID != 0 && m_CurMonsterDic.ContainsKey(otherInfo.heroposinfo.MonsterID))
                            {
                                // Only a monster id present in m_CurMonsterDic is used.
                                userinfo.heroCharacter[i]._target = m_CurMonsterDic[otherInfo.heroposinfo.MonsterID];
                            }
                            CharacterManager.Instance.AddCharacter(userinfo.heroCharacter[i]);
                        }
                        
                    }
                
                return;
        }
        
        //유저의 정보를 받아 와서 한번만 설정함.
        
        userinfo = otherInfo;
        // heroTableData lists the deck heroes first and then the summons. For example, 3 deck
        // heroes and 2 summons give 5 entries, with indexes 3 and 4 holding the summons, and the
        // whole list is passed to the fetter rate calculation.
        int deckSlotCount = userinfo.hero.Length;
        userinfo.heroCharacter = new HeroCharacter[deckSlotCount];
        HeroTableData[] heroTableData = new HeroTableData[deckSlotCount+otherInfo.SummonHero.Length];
        
        for( int i = 0; i < heroTableData.Length; i++ )
        {
            if(i < deckSlotCount)
                heroTableData[i] = HeroTable.GetProperty(userinfo.hero[i].hero_table_id );
            else
                heroTableData[i] = HeroTable.GetProperty(userinfo.SummonHero[i - deckSlotCount].hero_table_id );
        }
        
        for( int i = 0; i < deckSlotCount; i++ )
        {
            int nHeroID = userinfo.hero[i].hero_table_id;
            string prefabPath = ResourceManager.CharacterPath();
            HeroTableData heroData = HeroTable.GetProperty( nHeroID );
            if( heroData != null )
            {
                prefabPath += heroData.DataCode;
                GameObject prefab_ = ResourceManager.Instance.RetrieveObject<GameObject>( prefabPath );
                Vector3 pos_ = new Vector3(otherInfo.heroposinfo.x,otherInfo.heroposinfo.y,otherInfo.heroposinfo.z);
                if( prefab_ != null )
                {
                    prefab_ = (GameObject)GameObject.Instantiate( prefab_, pos_, new Quaternion(0,0,0,0) );
                    // Each deck slot gets its own HeroCharacter, stored at the same index as
                    // userinfo.hero.
                    userinfo.heroCharacter[i] = prefab_.AddComponent<HeroCharacter>();
                    
                    int socketItemID = 0;
                    if ( userinfo.hero[i].attributeInfo != null )
                    {
                        socketItemID = userinfo.hero[i].attributeInfo.item_table_id;
                    }
                        userinfo.heroCharacter[i]._isEnemy = true;
                        // The user's stats and guild levels are copied onto the character before
                        // SetHeroData runs.
                        userinfo.heroCharacter[i].attackPoint = userinfo.attackPoint;
                        userinfo.heroCharacter[i].defencePoint = userinfo.defencePoint;
                        userinfo.heroCharacter[i].hpPoint = userinfo.hp;
                        
                        userinfo.heroCharacter[i].GuildHpLevel = userinfo.GuildHpLevel;
                        userinfo.heroCharacter[i].GuildDefenceLevel = userinfo.GuildDefenceLevel;
                        userinfo.heroCharacter[i].GuildAttackLevel = userinfo.GuildAttackLevel;
                        
                        // The returned array holds attack, defence and hp rates in that order, and
                        // each rate is written both to the character and to the hero info.
                        int[] FetterRates = HeroInven.Instance.GetOtherHeroFetterRate(heroData,heroTableData);
                        userinfo.heroCharacter[i].FetterAtkRate = userinfo.hero[i].FetterAtkRate = FetterRates[0];
                        userinfo.heroCharacter[i].FetterDefRate = userinfo.hero[i].FetterDefRate = FetterRates[1];
                        userinfo.heroCharacter[i].FetterHpRate = userinfo.hero[i].FetterHpRate = FetterRates[2];
                     
                        userinfo.heroCharacter[i].SetHeroData( heroData, userinfo.hero[i].level, userinfo.hero[i].enchant, 0, userinfo.hero[i].weaponInfo, userinfo.hero[i].armorInfo, userinfo.hero[i].accessoryInfo, null, null, null, null, null, null, socketItemID, userinfo.hero[i].skill_list, null, null );
                                                    
                    userinfo.heroCharacter[i].IsTranscriptBossMode = true;
                    userinfo.heroCharacter[i].TranscriptBossUserID = userinfo.UserID;
                                         
                    // Another player's heroes start with auto play and auto skills off.
                    userinfo.heroCharacter[i]._bAuto = false;
                    userinfo.heroCharacter[i].SetAutoSkill(false);
                    userinfo.heroCharacter[i].CharacterNickname( otherInfo.nick_name );
                    
                    
                    //현재 캐릭터르 세팅 
                    if(userinfo.hero[i].uid != userinfo.play_hero_index)
                    {
                        userinfo.heroCharacter[i]._bAuto = true;
                        userinfo.heroCharacter[i].SetDefaultState( CharacterStateType.eHide );
                    }
                    else
                    {   //deck index 와 유저캐릭터의 index를 비교 해서 다른 유저 보여줌.
                        // The reported hp becomes both current and max hp for the active hero, and
                        // the slot is flagged so ChangeHero will not overwrite its max hp.
                        userinfo.heroCharacter[i]._hp = userinfo.heroposinfo.Hp;
                        userinfo.heroCharacter[i]._maxHp = userinfo.heroposinfo.Hp;
                        b_FirstGetHeroHp[i] = true;
                        CharacterManager.Instance.AddCharacter( userinfo.heroCharacter[i] );
                    }
                    //캐릭터가 다른 캐릭터의 체력이 0일때는 숨김.
                    if((int)userinfo.heroCharacter[i]._hp <= 0)
                    {
                        userinfo.heroCharacter[i].ChangeState(CharacterStateType.eHide);
                        userinfo.heroCharacter[i].SetDefaultState(CharacterStateType.eHide);
                    }
                }
                else
                {
                    Debug.LogError( "Character Prefab Not Found Path : " + prefabPath );
                }
            }
            else
            {
                Debug.LogError( "pvp HeroCharacter Data Not Found : " + nHeroID );
            }
        }
        
        // If the id is already present, the existing entry is kept and the info just built is not
        // stored.
        if(m_TranscriptUserDic.ContainsKey(userinfo.UserID))
        {
            Debug.LogError("이미 있는 캐릭터");
        }
        else
        {
            m_TranscriptUserDic.Add(userinfo.UserID,userinfo);
        }

    }
    //트렌스 크립트 보스의 주인이 자신의 정보 이동 위치를 보냄.화면의 몬스터들
    
    
    
    public void Send_Transcript_Battle_Move()
    {
        CPacket packet = new CPacket();
        C2S_Transcript_Battle_Move data = new C2S_Transcript_Battle_Move();
        
        // Ids whose monster has left m_CurMonsterDic, through RemoveDeadMonster or a next-monster
        // clear, are pruned first so the array size matches.
        for(int i = 0; i < m_CurArenaMonsterIDList.Count; i++)
        {
            if(!m_CurMonsterDic.ContainsKey(m_CurArenaMonsterIDList[i]))
            {
                m_CurArenaMonsterIDList.RemoveAt(i);
                // Stepping back keeps the loop from skipping the element that moved into the
                // removed slot.
                i--;
            }
        }
        
        int nCount = 0;
        int size = TranscriptBossInfo.Instance.IsArenaOwner ? (m_CurArenaMonsterIDList.Count + 1) : 1 ;
        TranscriptCharacterPosInfo[] tempInfo = new TranscriptCharacterPosInfo[size];
        
        if(TranscriptBossInfo.Instance.IsArenaOwner == true && size != 1)
        {
            foreach(int monsterID in m_CurArenaMonsterIDList)
            {
                // If reading a monster throws, nCount does not advance; the player entry then
                // lands earlier and trailing slots stay null, which the loop below logs.
                try
                {
                    tempInfo[nCount] = new TranscriptCharacterPosInfo();
                    tempInfo[nCount].IsMonster = true;
                    tempInfo[nCount].MoverID = m_CurMonsterDic[monsterID]._monsterTableID;
                    tempInfo[nCount].x = m_CurMonsterDic[monsterID].NavAgent.destination.x;
                    tempInfo[nCount].y = m_CurMonsterDic[monsterID].NavAgent.destination.y;
                    tempInfo[nCount].z = m_CurMonsterDic[monsterID].NavAgent.destination.z;
                    nCount++;
                }
                catch
                {
                    NativeDebug.LogError("move error :" + monsterID);
                }
            }
        }
        tempInfo[nCount] = new TranscriptCharacterPosInfo();
        tempInfo[nCount].IsMonster = false;
        tempInfo[nCount].MoverID = TranscriptBossInfo.Instance.CurQuestUserID;
        tempInfo[nCount].x = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination.x;
        tempInfo[nCount].y = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination.y;
        tempInfo[nCount].z = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination.z;
        
        
        data.UserID = TranscriptBossInfo.Instance.CurQuestUserID;
        
        data.CharacterPosInfos = tempInfo;
        foreach(TranscriptCharacterPosInfo send in tempInfo)
        {
            if(send == null)
            {   
                NativeDebug.LogError("send null");
            }
        }
        packet.AddBsonPacket(data,PacketType.Transcript_Battle_Move);
        ArenaSocket.Instance.SendPacket(packet);
        
    }
    /// <summary>
    /// Applies another client's move report: monsters in the dictionary walk to the reported point,
    /// players are looked up in CharacterManager, and unknown players trigger a rebuild request.
    /// Reports from the local user are ignored.
    /// </summary>
    private void Recv_Transcript_Battle_Move(CPacket packet)
    {
        S2C_Transcript_Battle_Move data = packet.GetBsonPacket<S2C_Transcript_Battle_Move>();
        
        if(data.UserID == TranscriptBossInfo.Instance.CurQuestUserID)
            return;
        
        
        //트렌스크립트 보스의 몬스터 이동

            MonsterCharacter monsterChar = null;
        
            for(int i  =0; i < data.CharacterPosInfos.Length; i++)
            {
                if(data.CharacterPosInfos[i].IsMonster && m_CurMonsterDic.TryGetValue(data.CharacterPosInfos[i].MoverID, out monsterChar))
                {
                    // Monsters that are dead, showing, hidden or casting keep their current
                    // action; others get the new point and enter eMove if they are not already
                    // moving.
                    if(monsterChar != null && monsterChar._currentState && monsterChar._currentState.StateType != CharacterStateType.eDead && monsterChar._currentState.StateType != CharacterStateType.eShow && monsterChar._currentState.StateType != CharacterStateType.eHide && monsterChar._currentState.StateType != CharacterStateType.eSkill)
                    {
                        monsterChar.MoveToPoint(new Vector3(data.CharacterPosInfos[i].x,data.CharacterPosInfos[i].y,data.CharacterPosInfos[i].z));
                        if( monsterChar._currentState.StateType != CharacterStateType.eMove )
                        {
                            monsterChar.ChangeState( CharacterStateType.eMove );
                        }
                    }
                }
                else
                {   
                    // Monster ids not in m_CurMonsterDic are skipped.
                    if(data.CharacterPosInfos[i].IsMonster)
                        continue;
                    Character otherChar = null;
                    otherChar = CharacterManager.Instance.GetTranscriptBossCharacter(data.CharacterPosInfos[i].MoverID);

                    if(otherChar != null)
                    {
                        if(otherChar != null && otherChar._currentState && otherChar._currentState.StateType != CharacterStateType.eDead && otherChar._currentState.StateType != CharacterStateType.eShow && otherChar._currentState.StateType != CharacterStateType.eHide && otherChar._currentState.StateType != CharacterStateType.eSkill)
                        {
                            // When the other character's destination matches the local last-sent
                            // pos within 0.0001 on x and z, the method returns, and the remaining
                            // entries of this packet are not applied.
                            if(otherChar.NavAgent.destination.x - pos.x < 0.0001f && otherChar.NavAgent.destination.x - pos.x > -0.0001f && otherChar.NavAgent.destination.z - pos.z < 0.0001f && otherChar.NavAgent.destination.z - pos.z > -0.0001f)
                            {
                                return;
                            }
                            otherChar.MoveToPoint(new Vector3(data.CharacterPosInfos[i].x,data.CharacterPosInfos[i].y,data.CharacterPosInfos[i].z));
                            if( otherChar._currentState.StateType != CharacterStateType.eMove )
                            {
                                otherChar.ChangeState( CharacterStateType.eMove );
                            }
                        }
                            
                   }
                   else
                   {
                       Send_Transcript_Battle_UserOtherInfo(data.CharacterPosInfos[i].MoverID);
                   }
                }
            }
        

    }
    
    /// <summary>
    /// Reports the player's destination about every half second while a play character exists.
    /// Moving along a path sends every tick; a changed destination without a path sends and then
    /// waits an extra 0.2 s; otherwise a report goes out after more than 6 idle ticks, roughly
    /// every 3.5 s. A dead player sends nothing.
    /// </summary>
    IEnumerator SendTranscriptCharacterInfo()
    {
        int skipCount = 0;
        while(PlayerManager.Instance.GetPlayCharacter())
        {
            if(PlayerManager.Instance.GetPlayCharacter() && !PlayerManager.Instance.GetPlayCharacter().IsDead)
            {
                if(PlayerManager.Instance.GetPlayCharacter().NavAgent.hasPath)
                {
                    pos = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination;
                    Send_Transcript_Battle_Move();
                }
                else if(pos != PlayerManager.Instance.GetPlayCharacter().NavAgent.destination)
                {
                    pos = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination;
                    Send_Transcript_Battle_Move();
                    yield return new WaitForSeconds(0.2f);
                }
                else
                {
                    skipCount++;
                    if(skipCount > 6)
                    {
                        pos = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination;
                        Send_Transcript_Battle_Move();
                        skipCount = 0;
                    }
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
    }
    
    //position 캐릭터 교체
    public void Send_Transcript_Battle_ChangeHero(int heroIndex, int heroHP, Vector3 pos)
    {
        CPacket packet = new CPacket();
        C2S_Transcript_Battle_ChangeHero data = new C2S_Transcript_Battle_ChangeHero();
        data.UserID = TranscriptBossInfo.Instance.CurQuestUserID;
        int selectPartyNumber = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] party = HeroInven.Instance.HeroInvenData.party[selectPartyNumber];
        data.play_hero_index = party[heroIndex];
        data.max_hp = heroHP;
        data.x = pos.x;
        data.y = pos.y;
        data.z = pos.z;
        packet.AddBsonPacket(data, PacketType.Transcript_Battle_ChangeHero);
        ArenaSocket.Instance.SendPacket(packet);
        TranscriptUserInfo curInfo = null;
        if(m_TranscriptUserDic.TryGetValue(TranscriptBossInfo.Instance.CurQuestUserID,out curInfo))
        {
            curInfo.play_hero_index = party[heroIndex];
        }
    }
    private void Recv_Transcript_Battle_ChangeHero(CPacket packet)
    {
        S2C_Transcript_Battle_ChangeHero data = packet.GetBsonPacket<S2C_Transcript_Battle_ChangeHero>();
        
        // Changes sent by the local user are not replayed on its own client.
        if(data.UserID != TranscriptBossInfo.Instance.CurQuestUserID)    
            ChangeHero(data.UserID, data.play_hero_index, data.max_hp, new Vector3(data.x,data.y,data.z));
    }
    /// <summary>
    /// When the leaver was in the current arena, the owner id is updated to the one the server
    /// sent; the leaver's hero objects are then destroyed and the entry removed.
    /// </summary>
    private void Recv_Transcript_Battle_Otherleave(CPacket packet)
    {
        S2C_Transcript_Battle_Otherleave data = packet.GetBsonPacket<S2C_Transcript_Battle_Otherleave>();

        
        if(data.OtherID != TranscriptBossInfo.Instance.CurQuestUserID)
        {
            if(data.CurArena == TranscriptBossInfo.Instance.CurArenaID)
            {
                TranscriptBossInfo.Instance.CurArenaOwnerID = data.CurArenaOwnerID;
                NativeDebug.LogError("other leave change the arena owner id : " + data.CurArenaOwnerID);
            }
            TranscriptUserInfo info = null;
            if(m_TranscriptUserDic.TryGetValue(data.OtherID, out info))
            {
                for(int i = 0; i < info.heroCharacter.Length; i++)
                {
                    CharacterManager.Instance.RemoveCharacter(info.heroCharacter[i]);
                    UnityEngine.Object.Destroy(info.heroCharacter[i].gameObject);
                }
                m_TranscriptUserDic.Remove(data.OtherID);
            }
        }
        
    }
    /// <summary>
    /// Swaps the character shown for a user to the deck hero with uid heroIdx. The hero's hp is
    /// set, max hp is set only the first time its slot is seen, a dead hero is revived with a new
    /// hp bar, and the hero is shown and registered only when its hp is above 0.
    /// </summary>
    private void ChangeHero(int user_uid, int heroIdx,int heroHp, Vector3 pos)
    {
        
        //이전 캐릭터가 존재 할떄 현재 바라 보고 있는 캐릭터 개체를
        
        Character pastCharacter = CharacterManager.Instance.GetTranscriptBossCharacter(user_uid);
        if(pastCharacter != null)
        {
            pastCharacter.ChangeState(CharacterStateType.eHide);
            CharacterManager.Instance.RemoveCharacter(pastCharacter);
        }
        TranscriptUserInfo info = null;
        if( m_TranscriptUserDic.TryGetValue(user_uid, out info))
        {
            info.play_hero_index = heroIdx;
            if(pastCharacter != null)
            {
                CharacterManager.Instance.RemoveCharacter(pastCharacter);
            }
            HeroCharacter character = null;
            for(int i = 0; i < info.hero.Length; i++)
            {
                if(info.hero[i].uid == heroIdx)
                {
                    character = info.heroCharacter[i];
                    character._hp = heroHp;
                    // The flag array is indexed by deck slot and shared across users, so after one
                    // user's slot 0 sets its max hp, later changes to slot 0 for any user keep
                    // their max hp.
                    if(!b_FirstGetHeroHp[i])
                    {
                        character._maxHp= heroHp;
                        b_FirstGetHeroHp[i] = true;
                    }
                }
            }
            if(character != null)
            {
                if(character.IsDead)
                {
                    character.CreateHpBar();
                    character._hp = heroHp;
                    character.IsDead = false;
                }
                // A hero with 0 hp stays removed from CharacterManager and hidden.
                if(character._hp > 0)
                {
                    character.ChangeState(CharacterStateType.eShow);
                    character.MoveSet(pos);
                    CharacterManager.Instance.AddCharacter( character );
                }
            }
        }
    }
    
    /// <summary>
    /// Runs only in a transcript boss battle: handles clicks, hides the move marker, places the
    /// follow camera, then moves every character at 0 hp or less into eDead.
    /// </summary>
    void LateUpdate()
    {
        
        if(BattleManager.Instance == null || BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kTranscriptBoss)
            return;
        
        if ( BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss && Main.Instance.onLeftButtonDown)
        {
            Character playCharacter = PlayerManager.Instance.GetPlayCharacter();
            if(playCharacter == null)
                return;
            // Clicks are ignored while the player is casting, dead, stunned, knocked back, moving
            // back or hidden.
            if(playCharacter._currentState.StateType != CharacterStateType.eSkill && playCharacter._currentState.StateType != CharacterStateType.eDead && playCharacter._currentState.StateType != CharacterStateType.eStun && playCharacter._currentState.StateType != CharacterStateType.eKnockBack && playCharacter._currentState.StateType != CharacterStateType.eMoveBack && playCharacter._currentState.StateType != CharacterStateType.eHide)
            {
                RaycastHit hit;
                Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
                // Physics.Raycast leaves hit at its default when nothing is hit, so the null
                // collider check below catches a miss.
                Physics.Raycast(ray, out hit);
                if(hit.collider == null)
                {
                    NativeDebug.LogError("click the null colider");
                    return;
                }
                Character TargetChar = hit.collider.GetComponent<Character>();
                // A hit point of exactly zero is treated as no hit.
                if ( hit.point != Vector3.zero )
                {
                    // Clicking ground moves the player and clears its target; clicking an enemy
                    // attacks it; clicking a non-enemy character does nothing.
                    if(TargetChar == null)
                    {
                        PlayerManager.Instance.GetPlayCharacter().MoveToPoint( hit.point );
                        PlayerManager.Instance.GetPlayCharacter().ChangeState( CharacterStateType.eMove );
                        PlayerManager.Instance.GetPlayCharacter()._target = null;
                        if(_moveTargetEffect)
                        {
                            _moveTargetEffect.SetActive(true);
                            _moveTargetEffect.transform.position = hit.point;
                        }
                    }
                    else
                    {
                        if(TargetChar._isEnemy)
                        {
                            PlayerManager.Instance.GetPlayCharacter()._target = TargetChar;
                            PlayerManager.Instance.GetPlayCharacter().ChangeState( CharacterStateType.eAttack );
                        }
                    }
                    
                }
                
            }
        }
        if(!Main.Instance.onLeftButtonDown)
        {
            // The marker goes off once the button has been up for more than 0.5 s, measured from
            // Main's mouse-up time.
            if(Time.realtimeSinceStartup - Main.Instance._mouseUpStartTime > 0.5f)
            {
                if(_moveTargetEffect)
                    _moveTargetEffect.SetActive(false);
            }
        }
         
        //카메라 회전
        if ( PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null && _mainCameraObj != null )
        {
            Quaternion camRotation = Quaternion.Euler( _cameraY, _cameraX, 0 );
            // The offset (0,-0.5,zoom) is rotated by pitch and yaw and added to the player's
            // position. With pitch 40, yaw 0 and zoom -10, the camera sits about 7.7 back and 6 up
            // from the player, and one more unit is added to y below.
            Vector3 camOffset = camRotation * new Vector3( 0.0f, -0.5f, _cameraZoom ) + PlayerManager.Instance.GetPlayCharacter().transform.localPosition;
            camOffset.y ++;
            _mainCameraObj.transform.rotation = camRotation;
            _mainCameraObj.transform.position = camOffset;
        }
        
        // hp is cast to int, so 0.7 counts as 0 and kills the character; dead characters have
        // their target cleared so nothing keeps attacking through them.
        for( int i = 0; i < CharacterManager.Instance.GetCharacters().Count; i++ )
        {
            if ( (int)CharacterManager.Instance.GetCharacters()[i]._hp <= 0  &&  CharacterManager.Instance.GetCharacters()[i]._currentState != null && CharacterManager.Instance.GetCharacters()[i]._currentState.StateType != CharacterStateType.eDead && CharacterManager.Instance.GetCharacters()[i] != null )
            {
                CharacterManager.Instance.GetCharacters()[i]._target = null;
                CharacterManager.Instance.GetCharacters()[i].ChangeState( CharacterStateType.eDead );
            }
        }
    }
    
    //소환수 리스트에 추가
    public void Send_C2S_TranscriptBoss_Battle_Summon(int summonid, float time,int hp)
    {
        
        CPacket packet = new CPacket();
        C2S_Transcript_Battle_SummonHero data = new C2S_Transcript_Battle_SummonHero();
        data.summonid = summonid;
        data.UserID = TranscriptBossInfo.Instance.CurQuestUserID;
        data.time = time;
        data.hp = hp;
        
        packet.AddBsonPacket(data,PacketType.Transcript_Battle_SummonHero);
        ArenaSocket.Instance.SendPacket(packet);
    }
    //유저 부활 요청
    public void Send_Transcript_Battle_UserRebirth()
    {
        if ( IsBattleEnd == true )
            return;

        CPacket packet = new CPacket();
        C2S_Transcript_Battle_Rebirth data = new C2S_Transcript_Battle_Rebirth();
        data.UserID = TranscriptBossInfo.Instance.CurQuestUserID;
        
        packet.AddBsonPacket(data,PacketType.Transcript_Battle_Rebirth);
        ArenaSocket.Instance.SendPacket(packet);
        ConnectUI.Instance.Show();
    }
    /// <summary>
    /// A result of 0 refreshes user info and respawns the player, 1 shows the not-enough-cash
    /// message, and any other value shows the raw error code. A user id mismatch is only logged and
    /// does not stop processing.
    /// </summary>
    public void Recv_Transcript_Battle_UserRebirth(CPacket packet)
    {
        if ( packet != null )
        {
            S2C_Transcript_Battle_Rebirth sc = packet.GetBsonPacket<S2C_Transcript_Battle_Rebirth>();

            ConnectUI.Instance.Hide();

            if(sc.UserID == TranscriptBossInfo.Instance.CurQuestUserID)
            {   
                // 패킷을 보낸 UID와 받은 UID와 같으면 문제가 없다.

            }
            else
            {
                Debug.Log( "data err!! serverId : " + sc.UserID );
            }

            if ( sc.result == 0 )
            {
                UserInfo.Instance.SendUserInfo(false);
                PlayerCashRespon();
            }
            else if ( sc.result == 1 )
            {
                // 캐쉬가 모자라다.
                MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("ShardWarring02") );
            }
            else
            {
                MessageBoxUI.Instance.PushMessageBox( "rebirth Unkhwon Err :" + sc.result );
            }
        }
        else
        {
            Debug.Log( "ReRecv_S2C_Pvp_Arena_Battle_UserCashRebirthacket data Null" );
        }
    }

    // 캐쉬 결재해서 부활 했을때 플레이어 설정
    public void PlayerCashRespon()
    {
        if ( IsBattleEnd == true )
            return;
        
        TranscriptUserInfo curCharInfo = null;
        if(m_TranscriptUserDic.TryGetValue(TranscriptBossInfo.Instance.CurQuestUserID, out curCharInfo))
        {
            int selectPartyNumber = HeroInven.Instance.HeroInvenData.selectPartyNumber;
            int[] party = HeroInven.Instance.HeroInvenData.party[selectPartyNumber];
            // Using party[0] matches the heroIndex 0 sent in Send_Transcript_Battle_ChangeHero
            // below.
            curCharInfo.play_hero_index = party[0];
        }
            
        //부활시 주인공 hp 최대치로
        if(curCharInfo != null)
        {
            for(int i = 0; i < curCharInfo.heroCharacter.Length; i++)
            {
                // Max hp is recalculated before hp is filled, so current hp equals the up-to-date
                // maximum.
                curCharInfo.heroCharacter[i].UpdateMaxHp();
                curCharInfo.heroCharacter[i]._hp = curCharInfo.heroCharacter[i]._maxHp;
                curCharInfo.heroCharacter[i].RemoveAllBuff();
            }
        }
        PlayerManager.Instance.TranscriptBossPlayerReset();
        Send_Transcript_Battle_ChangeHero(0,PlayerManager.Instance.GetPlayCharacter()._hp, new Vector3(PlayerManager.Instance.GetPlayCharacter().transform.localPosition.x,PlayerManager.Instance.GetPlayCharacter().transform.localPosition.y,PlayerManager.Instance.GetPlayCharacter().transform.localPosition.z)); 
        TranscriptBossBattleResponUI.Instance.Hide();
        // The reporter is restarted by name; it may have ended while the player was dead or
        // missing.
        StopCoroutine("SendTranscriptCharacterInfo");
        StartCoroutine("SendTranscriptCharacterInfo");
    }
    
    /// <summary>
    /// Stops every coroutine on this manager, including the position reporter and summon timers,
    /// marks the battle ended so no more packets are sent, empties all shared collections, clears
    /// heroes, sets all characters to eWait and ends the battle in BattleManager.
    /// </summary>
    public void BattleEnd()
    {
        StopAllCoroutines();
        
        IsBattleEnd = true;
        IsArenaLoadComplete = false;
        m_TranscriptUserDic.Clear();
        m_CurMonsterDic.Clear();
        m_CurArenaMonsterIDList.Clear();
        SummonHeroList.Clear();
        m_AllWrapZone.Clear();
        
        PlayerManager.Instance.ClearHero();
        SetAllMonsterState(CharacterStateType.eWait);
        CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eWait);
        
        BattleManager.Instance.EndBattle();
    }
    
    /// <summary>
    /// Hidden heroes stay in m_TranscriptUserDic so CreateOtherPlayerParty can reshow them when
    /// their user appears in the next arena.
    /// </summary>
    private void HideOtherCharacter()
    {
        foreach(TranscriptUserInfo user in m_TranscriptUserDic.Values)
        {
            if(user.UserID != TranscriptBossInfo.Instance.CurQuestUserID)
            {
                // Every loaded hero character of another user is hidden.
                for(int i = 0; i < user.heroCharacter.Length;i++)
                {
                    if(user.heroCharacter[i] != null)
                        user.heroCharacter[i].ChangeState(CharacterStateType.eHide);
                }
            }
        }
    }
    /// <summary>
    /// Monsters are only hidden; CreateMonster reshows any that are reported again for the new
    /// arena.
    /// </summary>
    private void HideLastArenaCharacter()
    {
        foreach(MonsterCharacter monsterCharacter in m_CurMonsterDic.Values)
        {
            monsterCharacter.ChangeState(CharacterStateType.eHide);
        }
    }
    //몬스터 죽음 처리 UID와 몬스터의 ID가 동일함.
    public void RemoveDeadMonster(int monsterid)
    {
        if(m_CurMonsterDic.ContainsKey(monsterid))
        {
            m_CurMonsterDic.Remove(monsterid);
        }
        m_CurArenaMonsterIDList.Remove(monsterid);
    }
    
    /// <summary>
    /// The server moved on to the next monster group: the player keeps its current destination,
    /// monster tracking is cleared and the arena is requested again. With the dictionary empty,
    /// every monster in the reply is spawned as new. Any other result is only logged.
    /// </summary>
    public void Recv_Transcript_Battle_NextMonster(CPacket packet)
    {
        S2C_Transcript_Battle_NextMonster data = packet.GetBsonPacket<S2C_Transcript_Battle_NextMonster>();
        if(data.result == 0)
        {
            NativeDebug.LogError("next monster !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            m_NextPosition = PlayerManager.Instance.GetPlayCharacter().NavAgent.destination;
            m_CurMonsterDic.Clear();
            
            m_CurArenaMonsterIDList.Clear();
            Send_Transcript_Battle_Arena_Info();
        }
        else
        {
            NativeDebug.LogError("next monster is error  :" + data.result);
        }
    }
    
    /// <summary>
    /// Affects only monsters still in m_CurMonsterDic.
    /// </summary>
    public void SetAllMonsterState(CharacterStateType state)
    {
        foreach(MonsterCharacter monsterChar in m_CurMonsterDic.Values)
        {
            monsterChar.ChangeState(state);
        }
    }
    
    
    
    
    /// <summary>
    /// On success, stores the new owner id and deactivates the leaver's character GameObject; the
    /// log line runs for any result.
    /// </summary>
    public void Recv_Transcript_Battle_LeaveArena(CPacket packet)
    {
        S2C_Transcript_Battle_LeaveArena data =  packet.GetBsonPacket<S2C_Transcript_Battle_LeaveArena>();
        if(data.result == 0)
        {
            TranscriptBossInfo.Instance.CurArenaOwnerID = data.CurArenaOwnerID;
            Character curCharacter = CharacterManager.Instance.GetTranscriptBossCharacter(data.LeaveUserID);
            if(curCharacter != null)
            {
                curCharacter.gameObject.SetActive(false);
            }
        }
        NativeDebug.LogError("recv leave arena  and the arena ownerid is " + data.CurArenaOwnerID);
    }
    /// <summary>
    /// Replaced by the battle camera in LoadSceneComplete and repositioned each frame in
    /// LateUpdate.
    /// </summary>
    public GameObject _mainCameraObj;
    public bool IsTest;
    /// <summary>
    /// True from an arena-info request until its successful reply.
    /// </summary>
    public bool IsUpdate = false;
}
