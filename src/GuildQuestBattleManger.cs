/*
 * Runs a guild quest boss battle in Unity, from scene load to win or fail. StartGuildQuest resets
 * per-run state and loads the quest scene. LoadQuestComplete then swaps in the battle cameras,
 * spawns the local player, each invited user's heroes and the boss, and moves the state to
 * kPlaying. During play, FixedUpdate triggers the boss cut-in when the player or friend hero comes
 * near the boss, and LateUpdate handles taps, camera follow and forcing zero-hp characters into
 * the dead state. Win, fail, paid rebirth and gem summon replies end or resume the run. Start
 * registers the packet handlers and sets the shared Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Phases of a run held in _state. SetQuestState starts a coroutine only for kBossAppear and
/// kMonsterAppear; the other values are only stored.
/// </summary>
public enum GuildQuestState{
	kWaitLoading,  
	kReady,       
	kPlaying,      
	kMonsterAppear,
	kBossAppear,   
	kEnd
};

public class GuildQuestBattleManager : MonoBehaviour {
	/// <summary>
	/// Distance handed to WaitForDie for every hero summoned for another player.
	/// </summary>
	private const float ARENA_ATTACK_DISTANCE = 15f;
	
	/// <summary>
	/// Pitch in degrees for the follow camera; LateUpdate combines it with _cameraX as yaw in
	/// Quaternion.Euler.
	/// </summary>
	private float _cameraY = 40f;
	public bool _isUpdate;
	private float _cameraX;
	/// <summary>
	/// Offset along the camera's local z from the player; a negative value places the camera
	/// behind. _defaultCamera keeps the starting value so the boss-death zoom can be undone.
	/// </summary>
	private float _cameraZoom = -10f;			
	private float _defaultCamera;
	
	public GameObject _mainCameraObj;
	private Animation _mainCameraAni;
	private GameObject _bossCam;
	
    public string _playStartCameraAniName = string.Empty;
	private int _totalMonsterCount;
	private int _totalNamedMonsterCount;
	
	/// <summary>
	/// Invited users keyed by QuestUserID. CreateGuildOtherUserInfo fills it and PlayerCashRespon
	/// reads it.
	/// </summary>
	public Dictionary<int,GuildQuestUserInfo> DicGuildQuestUserInfo = new Dictionary<int, GuildQuestUserInfo>();     
	public List<Character> SummonHeroList = new List<Character>();                                                 
	/// <summary>
	/// Dead flag per uid, written through SetPlayLiveState.
	/// </summary>
	private Dictionary<int, bool> m_DicPlayerIsDie = new Dictionary<int, bool>();                              
	/// <summary>
	/// Per invited QuestUserID, the number of summons AutoCreateOtherPlayerSummon has made; it
	/// stops adding at 3.
	/// </summary>
	private Dictionary<int, int> m_DicLiveOtherPlyerSummonCount = new Dictionary<int, int>();                  
	/// <summary>
	/// Per invited QuestUserID, the next index into that user's SummonHero array, so summoning
	/// resumes where it stopped.
	/// </summary>
	private Dictionary<int, int> m_Dicm_LastOtherPlayerSummonIdx = new Dictionary<int, int>();                 
	private GameObject _moveTargetEffect;

	/// <summary>
	/// Assigned only by the first Start to run; a later instance does not replace it.
	/// </summary>
	static GuildQuestBattleManager m_Instance = null;
	
	#region InstanceVariable
	Character m_Boss;
	public int _currentQuestIdx;                                
	public S2C_Guild_Quest_Start Guild_Quest_Start;             
	public S2C_Guild_Quest_Ready Guild_Quest_Ready;             
	public S2C_Guild_Quest_UserInfo Guild_UserInfos;            
	public bool IsAuto;                                         
	public bool IsGuildQuestStart;                              
	public bool IsAdvStart;                                     
	public bool IsShowCountTimeStart = false;                   
	public bool IsShowCountTimeTenM = false;                    
	public bool IsBattleEnd = false;                            
	
	/// <summary>
	/// Latch so the boss cut-in fires once per run; StartGuildQuest clears it.
	/// </summary>
	private bool _isBossAppearPlay;
	/// <summary>
	/// Gates the camera follow in LateUpdate; IsChangeCameraPos sets it half a second after
	/// LoadQuestComplete.
	/// </summary>
	private bool b_IsCreatePlayer;
	/// <summary>
	/// Set at the end of BossAppear; AutoCreateOtherPlayerSummon waits for it before summoning.
	/// </summary>
	private bool b_IsBossLoadComplete;
	private GuildQuestState _state;
	private QuestTableData _curQuestTableData;
	private int _baseExp;
	private int _baseGold;
	#endregion 
	
	public static GuildQuestBattleManager Instance {
		get {
			return m_Instance;
		}
	}
	
	public GuildQuestState State {
		get {
			return _state;
		}
	}
	
	/// <summary>
	/// Reads the Note field of the "PlunderMaxPeople" row of the global table.
	/// </summary>
	public int GetMaxSummonHeroCount {
		get {
			return Table<GlobalTableData>.GetProperty("PlunderMaxPeople").Note;
		}
	}

	
	/// <summary>
	/// Handlers are registered on every Start, but Instance is taken only if still unset.
	/// </summary>
	void Start () {
		if (m_Instance == null)
			m_Instance = this;
		
		_defaultCamera = _cameraZoom;

		
		PacketManager.Instance.AddPacket(PacketType.Guild_Quest_UseGemSummon, new EventHandler(Recv_S2C_Guild_Quest_UseGemSummon));         
		
		PacketManager.Instance.AddPacket(PacketType.Guild_Quest_UserRebirth, new EventHandler(Recv_Guild_Queset_UseCashRebirth));           
	}

	
	public Character GuildBoss {
		get {
			return m_Boss;
		}
	}
	#region  Quest 
	
	/// <summary>
	/// The first call for a uid adds the entry. After a uid is recorded dead, later calls log an
	/// error and return, so this method cannot mark it alive again.
	/// </summary>
	public void SetPlayLiveState(int uid, bool isdie)
	{
		if(m_DicPlayerIsDie.ContainsKey(uid)){
			if(m_DicPlayerIsDie[uid])
			{
				NativeDebug.LogError("character die twice");
				return;
			}
			m_DicPlayerIsDie[uid] = isdie;
		}else{
			m_DicPlayerIsDie.Add(uid, isdie);
		}
	}
	
	/// <summary>
	/// Decides failure from PlayerManager's hero state, not from m_DicPlayerIsDie.
	/// </summary>
	public void JudgeAllPlayerState()
	{
		if(IsAllPlayerDie()) ShowGuildQuestFailUI();
	}
	
	bool IsAllPlayerDie()
	{
		return PlayerManager.Instance.IsAllHeroDead();
	}
	
	/// <summary>
	/// Starting the coroutine by name lets StopCoroutine by the same name cancel a pending run
	/// first, so only one wait loop is active.
	/// </summary>
	public void StartAdvQuestUI()
	{
		StopCoroutine("ShowAdvQuestUIWaitCamera");
		StartCoroutine("ShowAdvQuestUIWaitCamera");
	}

	private IEnumerator ShowAdvQuestUIWaitCamera()
	{
		// Polls every 0.1 s until the main camera animation stops, then shows the start animation
		// and enters kPlaying.
		while(IsPlayCameraAni()){ 
			yield return new WaitForSeconds(0.1f);
		}
		AdvQuestUI.Instance.PlayStartAni();
		SetQuestState(GuildQuestState.kPlaying);
	}
	
	public bool IsPlayCameraAni()
	{
		if(_mainCameraAni!=null)return _mainCameraAni.isPlaying;
		return false;
	}
	#endregion

	/// <summary>
	/// Clears every per-run collection and flag before a new run.
	/// </summary>
	public void ResetData(){
		b_IsCreatePlayer = false;
		IsGuildQuestStart = false;
		m_DicPlayerIsDie.Clear();
		DicGuildQuestUserInfo.Clear();
		SummonHeroList.Clear();
		m_DicPlayerIsDie.Clear();
		m_DicLiveOtherPlyerSummonCount.Clear();
		m_Dicm_LastOtherPlayerSummonIdx.Clear();
		b_IsBossLoadComplete = false;
	}

	/// <summary>
	/// The quest row is chosen through the transcript row for the current boss id, using its Type.
	/// If no quest row is found, no scene load starts and the state stays kWaitLoading.
	/// </summary>
	public void StartGuildQuest(){
		// 0 is the local player's id here; LoadQuestComplete also uses 0 for
		// CreateGuildQuestPlayer and SetPlayLiveState.
		GuildQuestBattleInfo.Instance.QuestUserID = 0;

		ResetData();
		HeroUIStateGuildQuest.Instance.Hide();
		HeroUIStateGuildQuest.Instance.HideAfterPacket();
		
		CharacterManager.Instance.ClearCharacter();
		PlayerManager.Instance.ClearHero();
		
		_curQuestTableData = Table<QuestTableData>.GetProperty(TranScriptTable.GetPropertyFromBossID(GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID).Type);
		
		b_IsCreatePlayer = false;
		_isBossAppearPlay = false;
		m_Boss = null; 
		
		
		_baseExp = 0;
		_baseGold = 0;
		
		_state = GuildQuestState.kWaitLoading;
		IsBattleEnd = false;
		IsGuildQuestStart = true;
		LoadingUI.Instance._bQuestScene = true;
		
		if(_curQuestTableData != null)
			LoadingUI.Instance.LoadSecene(_curQuestTableData.QuestSceneName, LoadingUI.LoadingUIState.kGuildQuest,string.Empty); 
	}

	/// <summary>
	/// Order matters: cameras and effects are created first, then the battle starts and the player,
	/// teammates and boss are spawned. The state passes kReady and ends at kPlaying.
	/// </summary>
	public void LoadQuestComplete() {
		_cameraZoom = _defaultCamera;
		GlobalTable.PreloadEffect();

		_mainCameraObj = Camera.main.gameObject;
		// The scene camera's background colour is saved before that camera is destroyed and is
		// then copied onto the battle camera.
		Color tempC = Camera.main.backgroundColor;
		GameObject.Destroy(_mainCameraObj);
		
		GameObject camr = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/BattleMainCamera");
		_mainCameraObj = (GameObject)Instantiate(camr, new Vector3(0f, 12f, -9f), Quaternion.Euler(40f, 0f, 0f));
		
		Camera.main.backgroundColor = tempC;
		
		GameObject bossCam = ResourceManager.Instance.RetrieveObject<GameObject>("resources/camera/bosscam");
		_bossCam = (GameObject)Instantiate(bossCam, new Vector3(0f,0f,0f), new Quaternion(0f,0f,0f,0f));
		// The boss camera stays inactive until BossAppear or BossDeadCamPlay switches to it.
		_bossCam.SetActive(false);

		GameObject go = ResourceManager.Instance.RetrieveObject<GameObject>("Resources/Arts/Effect/UI_Targeting/fx_move_point");
		_moveTargetEffect = (GameObject)Instantiate(go);
		_moveTargetEffect.SetActive(false);
		
		_state = GuildQuestState.kReady;
		
		BattleManager.Instance.StartBattle(BattleTypeEnum.kGuildQuest);
		AdvQuestUI.Instance.AdvBattleType = BattleTypeEnum.kGuildQuest;
		PlayerManager.Instance.CreateGuildQuestPlayer(0);
		
		SetPlayLiveState(0, false);

		// Enables camera follow after a 0.5 s delay.
		StartCoroutine(IsChangeCameraPos());
	
		// Spawns each invited user's heroes and seeds both summon counters at 0. Dictionary.Add
		// throws if two invited users share a QuestUserID.
		for(int i = 0; i < GuildQuestBattleInfo.Instance.InviteUsers.Count; i++)
		{
			CreateGuildOtherUserInfo(GuildQuestBattleInfo.Instance.InviteUsers[i]);
			m_DicLiveOtherPlyerSummonCount.Add(GuildQuestBattleInfo.Instance.InviteUsers[i].QuestUserID, 0);
			m_Dicm_LastOtherPlayerSummonIdx.Add(GuildQuestBattleInfo.Instance.InviteUsers[i].QuestUserID, 0);
		}
		
		CreateGuildBoss();
		
		AdvQuestUI.Instance.ShowQuestUIPanel();
		_state = GuildQuestState.kPlaying;
    }

	private IEnumerator IsChangeCameraPos()
	{
		yield return new WaitForSeconds(0.5f);
		b_IsCreatePlayer = true;
	}

	/// <summary>
	/// Hides the battle UI and shows the boss banner. It then hides all characters except the boss
	/// and plays the boss camera animation parented to the boss. When that ends, it restores the
	/// characters, UI and main camera and marks the boss load complete.
	/// </summary>
	private IEnumerator BossAppear()
	{
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(false);
		AdvQuestUI.Instance.PlaceInfoHide();
		
		BossAppearUI.Instance.Show();
		BossAppearUI.Instance.SetBossString(_curQuestTableData.BossAppearDialogue);
		
		// An explicit cast: a null boss stays null, but a boss of another Character subtype would
		// throw.
		MonsterCharacter bossCharacter = (MonsterCharacter)m_Boss;
		if (bossCharacter != null) {
			BossAppearUI.Instance.SetBossName(bossCharacter.Data.Name);   
			BossAppearUI.Instance.SetBossIcon(bossCharacter.Data.IconID);
			// Drops the first two characters of the icon id to form the sound key.
			SoundManager.Instance.PlayHeroSound( bossCharacter.Data.IconID.Remove(0, 2));
		}
		
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eHide);
		
		SoundManager.Instance.PlayMusic(_curQuestTableData.BossBGM);
		
		if (m_Boss != null) {
			m_Boss.ChangeState(CharacterStateType.eShow);
			m_Boss.ChangeState(CharacterStateType.eWait);
			_mainCameraObj.SetActive(false);
			_bossCam.SetActive(true);
			_bossCam.transform.parent = m_Boss.gameObject.transform;
			_bossCam.transform.localPosition = new Vector3(0f,0f,0f);
			_bossCam.transform.rotation = new Quaternion(0f,0f,0f,0f);

			Animation camAni = _bossCam.GetComponent<Animation>();
			// A quest index ending in 0 uses a final-boss animation; for example, 10030 gives
			// (10030-10000)/10 = 3, so "FinalBoss_03". Any other index, such as 10025, uses
			// "MiddleBoss_A".
			string aniName = "MiddleBoss_A";
			if(_currentQuestIdx%10 == 0 && _currentQuestIdx/10 > 0)
				aniName = String.Format("FinalBoss_0{0}",(_currentQuestIdx-10000)/10);
			camAni.Play(aniName);
			
			m_Boss.PlayAnimation("appear");
			
			// Polls every 0.01 s until the cut-in animation finishes.
			while(camAni.IsPlaying(aniName)){
				yield return new WaitForSeconds(0.01f);
			}
		}
		
		CharacterManager.Instance.SetAllCharacterPrevState();
		m_Boss._bossHpBar.Show();
		_bossCam.SetActive(false);
		_mainCameraObj.SetActive(true);
		CharacterManager.Instance.SetAllCharacterState(CharacterStateType.eIdle);
		SetQuestState( GuildQuestState.kPlaying );
		AdvQuestUI.Instance._questUIPanel.gameObject.SetActive(true);
		AdvQuestUI.Instance._buttonUIPanel.gameObject.SetActive(true);
		AdvQuestUI.Instance.UpdateAutoPlayEffect();
		AdvQuestUI.Instance.ChangeHeroSlot(PlayerManager.Instance.CurPlayCharacterIdx, false);
		BossAppearUI.Instance.Hide();
		b_IsBossLoadComplete = true;
	}
	
	/// <summary>
	/// Coroutines are started by name, so the name strings must match the method names.
	/// </summary>
	public void SetQuestState(GuildQuestState state)
	{
		_state = state;
		switch(_state)
		{
		case GuildQuestState.kBossAppear:
			StartCoroutine("BossAppear");
			break;
		case GuildQuestState.kMonsterAppear:
			StartCoroutine("MonsterAppear");
			break;
		}
	}
	
	/// <summary>
	/// Loads the monster table file named by the transcript Type, for example Type 3 gives
	/// "MonsterTable_3". It spawns the boss at the origin with the transcript rotation and applies
	/// the scale only when it is non-zero. Only a kBoss-type monster becomes m_Boss; named and
	/// other types only raise the counters.
	/// </summary>
	public void CreateGuildBoss()
	{
		int bossID = GuildQuestBattleInfo.Instance.GetCurBossInfo.BossID;
		int fileNum = TranScriptTable.GetPropertyFromBossID(bossID).Type;
		MonsterCharacter monster;
		TranScriptTableData tempData = TranScriptTable.GetPropertyFromBossID(bossID);
		MonsterTable.Instance.ReadFile("MonsterTable_" + fileNum.ToString());
		MonsterTableData tempmonsterData = MonsterTable.GetProperty(bossID);
		
		m_Boss = null;
		
		GameObject newGameObject;
		GameObject gObj;
		
		MONSTER_TYPE type = (MONSTER_TYPE)tempmonsterData.MonsterType;
		
		// Base rewards come from the monster row; GetExp later scales the experience.
		_baseGold = tempmonsterData.DropGold;
		_baseExp = tempmonsterData.Exp;
		string path = ResourceManager.CharacterPath()+tempmonsterData.DataCode;
		
		if (path != null) {
			gObj = ResourceManager.Instance.RetrieveObject<GameObject>(path);
			if (gObj != null) {
				newGameObject = (GameObject)Instantiate(gObj, Vector3.zero, tempData.bossCreationRotate);
				monster = newGameObject.AddComponent<MonsterCharacter>();
				monster._groupID = 0;
				monster._step = 0;
				monster.LoadMonster(bossID);
				monster.UID = 0;
				monster._bAuto = true;
				monster.IsGuildQuestMode = true;
				monster._isBoss = true;
				monster.ChangeState(CharacterStateType.eHide);
				if(tempData.bossCreationScale != Vector3.zero)
					newGameObject.transform.localScale = tempData.bossCreationScale;
				
				// Wall and tutorial objects are spawned but not registered with CharacterManager.
				if (type != MONSTER_TYPE.kWallObject && type != MONSTER_TYPE.kTutorialObject) 
					CharacterManager.Instance.AddCharacter(monster);
				if(monster._monsterType == MONSTER_TYPE.kBoss){				
					m_Boss = monster;
					m_Boss.CharacterAddEffect(EffectID.kBoss_mark, true);
				}
				else if(monster._monsterType == MONSTER_TYPE.kNamed) {
					_totalNamedMonsterCount++;
				}
				else {
					_totalMonsterCount++;
				}
			}
		}
		NativeDebug.LogError("boss hp :" + m_Boss._hp.Get());
	}
	
	/// <summary>
	/// Returns at once if the user is already known. Each hero is spawned at the born position of
	/// the user's start zone. A missing table row or prefab logs an error and leaves that
	/// heroCharacter slot null.
	/// </summary>
	public void CreateGuildOtherUserInfo(GuildQuestUserInfo otherInfo){
		NativeDebug.LogError("create team member");
		GuildQuestUserInfo stickOtherInfo = otherInfo;
		if (DicGuildQuestUserInfo.ContainsKey(stickOtherInfo.QuestUserID)) return;
		
		int pHeroCount = stickOtherInfo.hero.Length;
		stickOtherInfo.heroCharacter = new HeroCharacter[pHeroCount];
		
		for (int i = 0; i < pHeroCount; ++i) {
			int hero_Id = stickOtherInfo.hero[i].hero_table_id;
			string path = ResourceManager.CharacterPath();
			HeroTableData pInfo = HeroTable.GetProperty(hero_Id);
			if (pInfo != null) {
				string modelpath = path + pInfo.DataCode;
				GameObject part = ResourceManager.Instance.RetrieveObject<GameObject>(modelpath);
				Vector3 bornpos = GuildQuestBattleInfo.Instance.GetBornPos(otherInfo.start_zone_index);
				if (part != null) {
					part = (GameObject)Instantiate(part, new Vector3(bornpos.x,bornpos.y,bornpos.z) , new Quaternion(0f,0f,0f,0f));
					stickOtherInfo.heroCharacter[i] = part.AddComponent<HeroCharacter>();
					
					int attributeID = 0;
					if(stickOtherInfo.hero[i].attributeInfo != null){
						attributeID = stickOtherInfo.hero[i].attributeInfo.item_table_id;
					}
					
					stickOtherInfo.heroCharacter[i].SetHeroData(pInfo, stickOtherInfo.hero[i].level, 
					                                            stickOtherInfo.hero[i].enchant,stickOtherInfo.hero[i].breakLevel,
					                                            stickOtherInfo.hero[i].weaponInfo, stickOtherInfo.hero[i].armorInfo, 
					                                            stickOtherInfo.hero[i].accessoryInfo, stickOtherInfo.hero[i].shieldInfo, 
					                                            stickOtherInfo.hero[i].helmetInfo, stickOtherInfo.hero[i].shoesInfo,
					                                            stickOtherInfo.hero[i].necklaceInfo, stickOtherInfo.hero[i].ringInfo, 
					                                            stickOtherInfo.hero[i].braceletInfo, attributeID,
					                                            stickOtherInfo.hero[i].skill_list, null, null);
					stickOtherInfo.heroCharacter[i]._isEnemy = false;
					stickOtherInfo.heroCharacter[i].IsGuildQuestMate = true;
					stickOtherInfo.heroCharacter[i].GuildQuestUID = stickOtherInfo.QuestUserID;
					stickOtherInfo.heroCharacter[i].IsGuildQuestMode = true;
					stickOtherInfo.heroCharacter[i].CharacterNickname(stickOtherInfo.nick_name);
					
					stickOtherInfo.heroCharacter[i]._bAuto = false;
					stickOtherInfo.heroCharacter[i].SetAutoSkill(true);
					stickOtherInfo.heroCharacter[i]._bAuto = true;
					
					CharacterManager.Instance.AddCharacter(stickOtherInfo.heroCharacter[i]);
					// Heroes that arrive with no hp are hidden, and hidden is also made their
					// default state.
					if((int)stickOtherInfo.heroCharacter[i]._hp <= 0){
						stickOtherInfo.heroCharacter[i].ChangeState(CharacterStateType.eHide);
						stickOtherInfo.heroCharacter[i].SetDefaultState(CharacterStateType.eHide);
					}
				} else {
					NativeDebug.LogError("Character Prefab Not Found Path : " + modelpath );
				}
			} else {
				NativeDebug.LogError("pvp HeroCharacter Data Not Found : " + hero_Id );
			}
		}
		// Every spawned teammate starts recorded as alive.
		SetPlayLiveState(otherInfo.QuestUserID, false);
		if(DicGuildQuestUserInfo.ContainsKey(stickOtherInfo.QuestUserID)){
			NativeDebug.LogError("이미 있는 캐릭터");
		}else{
			DicGuildQuestUserInfo.Add(stickOtherInfo.QuestUserID, stickOtherInfo);
		}
	}

	/// <summary>
	/// The cut-in triggers when the active boss is within 50 units of the played character, or else
	/// of an active friend hero, while the state is kPlaying. _isBossAppearPlay prevents a second
	/// trigger.
	/// </summary>
	void FixedUpdate(){
		if(_isBossAppearPlay == false){
			if(m_Boss != null && _state == GuildQuestState.kPlaying && PlayerManager.Instance.GetPlayCharacter() != null){
				if(m_Boss.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, m_Boss.gameObject.transform.localPosition) < 50){
					_isBossAppearPlay = true;
					SetQuestState(GuildQuestState.kBossAppear);
				}else if(PlayerManager.Instance.FriendHero && PlayerManager.Instance.FriendHero.gameObject.activeSelf && Vector3.Distance(PlayerManager.Instance.FriendHero.gameObject.transform.localPosition, m_Boss.gameObject.transform.localPosition) < 50){
					_isBossAppearPlay = true;
					SetQuestState(GuildQuestState.kBossAppear);
				}
			}
		}
	}

	/// <summary>
	/// Forces the played character into eDead unless it is already there, then shows the respawn
	/// UI.
	/// </summary>
	private IEnumerator ShowWaitRespon()
	{
		if(PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null &&
		   PlayerManager.Instance.GetPlayCharacter()._currentState != null && PlayerManager.Instance.GetPlayCharacter()._currentState.StateType != CharacterStateType.eDead){
			PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eDead);
		}
		GuildQuestBattleResponUI.Instance.Show();
		yield break;
	}
	
	public void PlayerDead(){
		StartCoroutine("ShowWaitRespon");
	}
	
	/// <summary>
	/// The state becomes kEnd at once; the fail screen follows after the one-second delay in
	/// ShowGuildQuestFail.
	/// </summary>
	public void ShowGuildQuestFailUI()
	{
		StartCoroutine(ShowGuildQuestFail());
		
		GuildQuestBattleResponUI.Instance.Hide();
		AdvQuestUI.Instance.HideQuestUI();
		_state = GuildQuestState.kEnd;
		IsGuildQuestStart = false;
	}
	
	private IEnumerator ShowGuildQuestFail()
	{
		yield return new WaitForSeconds(1.0f);
		
		Time.timeScale = 1.0f;
		SoundManager.Instance.MusicStop();
		
		AdvQuestFail.Instance.Show();
		
		// Stops every coroutine on this component, including summon loops and any WaitForDie
		// started here.
		StopAllCoroutines();
	}

	/// <summary>
	/// Slow-motion death shot: time scale 0.25 and a closer zoom of -5. Because WaitForSeconds uses
	/// scaled time, the 1.3 s wait lasts about 5.2 s of real time. It then waits until the boss
	/// object is inactive and sends the offline end packet.
	/// </summary>
	private IEnumerator BossDeadCamPlay()
	{
		Time.timeScale = 0.25f;
		
		_bossCam.SetActive(true);
		_mainCameraObj.SetActive(false);
		Animation camAni = _bossCam.GetComponent<Animation>();
		camAni.Play("MiddleBoss_Die01");
		_cameraZoom = -5f;	
		
		yield return new WaitForSeconds(1.3f);
		
		_cameraZoom = _defaultCamera;
		Time.timeScale = 1.0f;
		
		while(m_Boss != null && m_Boss.gameObject != null && m_Boss.gameObject.activeSelf){
			yield return new WaitForSeconds(0.01f);
		}
		Time.timeScale = 1.0f;
		_mainCameraObj.SetActive(true);

		GuildQuestBattleInfo.Instance.Send_C2S_Guild_Quest_EndOffLine();

		StopAllCoroutines();
		yield break;
	}

	/// <summary>
	/// Starts the death camera, hides the quest UI, ends the battle and marks the run as over.
	/// </summary>
	public void BattleWin()
	{
		StartCoroutine(BossDeadCamPlay());
		AdvQuestUI.Instance.HideQuestUI();
		_state = GuildQuestState.kEnd;
		BattleManager.Instance.EndBattle();
		
		IsGuildQuestStart = false;
	}

	/// <summary>
	/// Negative input clamps to 0. Above 3600 the format is hh:mm:ss, for example 3725 gives 1 h,
	/// then 125 s is 2 min 5 s, so "01:02:05". Otherwise it is mm:ss, for example 125 gives
	/// "02:05".
	/// </summary>
	public string QuestShowTime(int totalSec){
		if(totalSec<=0)totalSec=0;
		string returntm = string.Empty;
		if(totalSec>3600){
			int hour = totalSec / 3600;
			int min = (totalSec - 3600 * hour) / 60;
			int sec = (totalSec - 3600 * hour) % 60;
			returntm = hour.ToString().PadLeft(2,'0')+":"+min.ToString().PadLeft(2,'0')+":"+sec.ToString().PadLeft(2,'0');
		}else{
			int min = totalSec / 60;
			int sec = (totalSec - 60 * min) % 60;
			returntm = min.ToString().PadLeft(2,'0')+":"+sec.ToString().PadLeft(2,'0');
		}
		return returntm;
	}
	
	/// <summary>
	/// Does nothing unless the current battle type is kGuildQuest.
	/// </summary>
	private void LateUpdate()
	{
		if (BattleManager.Instance == null || BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kGuildQuest) {
			return;
		}
		
		// 화면 터치 이벤트 처리 
		if(BattleManager.Instance && BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest
		   && Main.Instance.onLeftButtonDown)
		{
			Character player = PlayerManager.Instance.GetPlayCharacter();
			if(player == null){
				return;
			}
			// Taps are ignored while the player is casting, dead, stunned, knocked back, moving
			// back or hidden.
			if(player._currentState.StateType != CharacterStateType.eSkill
			   && player._currentState.StateType != CharacterStateType.eDead
			   && player._currentState.StateType != CharacterStateType.eStun
			   && player._currentState.StateType != CharacterStateType.eKnockBack
			   && player._currentState.StateType != CharacterStateType.eMoveBack
			   && player._currentState.StateType != CharacterStateType.eHide)
			{
				RaycastHit hit;
				
				Ray ray=Camera.main.ScreenPointToRay(Input.mousePosition);
				
				// The Raycast return value is not checked; the code relies on hit.collider being
				// null when nothing is hit.
				Physics.Raycast(ray,out hit);
				
				if(hit.collider != null)
				{
					Character hitCharacter = hit.collider.GetComponent<Character>();
					if(hit.point!=Vector3.zero)
					{
						// In joystick mode a tap only retargets onto an enemy. Otherwise a tap on
						// empty ground moves the player there, clears the target and shows the
						// marker, and a tap on an enemy targets it and attacks. Taps within 0.3
						// units of the player are ignored.
						if(GameOptionsUI.Instance.IsJoystick)
						{
							if(hit.point != Vector3.zero && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, hit.point) > 0.3){
								if(hitCharacter != null && hitCharacter._isEnemy){
									if(PlayerManager.Instance.GetPlayCharacter()._target != hitCharacter)
										PlayerManager.Instance.GetPlayCharacter()._target = hitCharacter;
								}
							}
						}
						else
						{	
							if(hit.point!=Vector3.zero && Vector3.Distance(PlayerManager.Instance.GetPlayCharacter().transform.localPosition, hit.point) > 0.3)
							{
								if (hitCharacter == null) {
									PlayerManager.Instance.GetPlayCharacter().MoveToPoint(hit.point);
									PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eMove);
									PlayerManager.Instance.GetPlayCharacter()._target = null;
									if(_moveTargetEffect)
									{
										_moveTargetEffect.SetActive(true);
										_moveTargetEffect.transform.position = hit.point;
									}
								} else if(hitCharacter!=null && hitCharacter._isEnemy){
									PlayerManager.Instance.GetPlayCharacter()._target = hitCharacter;
									PlayerManager.Instance.GetPlayCharacter().ChangeState(CharacterStateType.eAttack);
								}
							}
						}
					}
				}
			}
		}
		// Follow camera: with pitch 40, yaw 0 and zoom -10, rotating (0,-0.5,-10) gives about
		// (0,6.05,-7.98). Adding 1 to y puts the camera about 7 units above and 8 behind the
		// player.
		if(PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null && _mainCameraObj != null && b_IsCreatePlayer){
			Quaternion q;
			q = Quaternion.Euler(_cameraY, _cameraX, 0);       
			Vector3 cpos = (q * new Vector3(0f,-0.5f, _cameraZoom)) 
				+ PlayerManager.Instance.GetPlayCharacter().transform.localPosition;
			cpos.y += 1f;
			
			_mainCameraObj.transform.rotation = q;   
			_mainCameraObj.transform.position = cpos;
		}
		
		// Any character at or below 0 hp that is not yet in eDead has its target cleared and is
		// switched to eDead.
		for(int key = 0; key < CharacterManager.Instance.GetCharacters().Count; key++){
			if((int)CharacterManager.Instance.GetCharacters()[key]._hp <= 0 &&
			   CharacterManager.Instance.GetCharacters()[key]._currentState != null &&
			   CharacterManager.Instance.GetCharacters()[key]._currentState.StateType != CharacterStateType.eDead && 
			   CharacterManager.Instance.GetCharacters()[key] != null){
				CharacterManager.Instance.GetCharacters()[key]._target = null;
				CharacterManager.Instance.GetCharacters()[key].ChangeState(CharacterStateType.eDead);					
			}
		}
	}
	
	/// <summary>
	/// Base experience times the potion rate, truncated; for example 100 × 1.5 gives 150.
	/// </summary>
	public int GetExp()
	{
		return (int)(_baseExp*HeroUIStateGuildQuest.Instance.ExpPotionRate.Get());
	}
	
	public int GetGold()
	{
		return _baseGold;
	}
	
	#region  Send Cash 
	/// <summary>
	/// Sends an empty rebirth request and shows the connecting UI, which the reply handler hides.
	/// </summary>
	public void Send_Guild_Quest_UseCashRebirth(){
		CPacket p = new CPacket();
		
		C2S_Guild_Quest_User_UseCashRebirth data = new C2S_Guild_Quest_User_UseCashRebirth();
		p.AddBsonPacket<C2S_Guild_Quest_User_UseCashRebirth>(data, PacketType.Guild_Quest_UserRebirth);
		ClientSocket.Instance.SendPacket(p);
		ConnectUI.Instance.Show();
		
		NativeDebug.LogError("send  rebirth ");
	}
	
	/// <summary>
	/// Result 0 refreshes user info and respawns the player; 1 shows the shortage message; any
	/// other code is shown raw.
	/// </summary>
	public void Recv_Guild_Queset_UseCashRebirth(CPacket packet){
		if (packet != null) {
			S2C_Guild_Quest_User_UseCashRebirth data = packet.GetBsonPacket<S2C_Guild_Quest_User_UseCashRebirth> ();
			ConnectUI.Instance.Hide();
			if (data.result == 0) {
				UserInfo.Instance.SendUserInfo (false);
				PlayerCashRespon ();
			}else if (data.result == 1) {
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("ShardWarring02"));
			}else {
				MessageBoxUI.Instance.PushMessageBox("rebirth Unkhwon Err :" + data.result.ToString());
			}
		} else {
			Debug.Log ("ReRecv_S2C_Pvp_Arena_Battle_UserCashRebirthacket data Null");
		}
	}
    
	/// <summary>
	/// Looks up the local user by QuestUserID and sets its played hero to the first slot of the
	/// selected party preset. It restores each hero to full hp and clears their buffs, then resets
	/// the player, hides the respawn UI and returns to kPlaying.
	/// </summary>
	private void PlayerCashRespon(){
		GuildQuestUserInfo tempSelQuestUser = null;
		if (DicGuildQuestUserInfo.TryGetValue(GuildQuestBattleInfo.Instance.QuestUserID, out tempSelQuestUser)) {
			int presetNum = HeroInven.Instance.HeroInvenData.selectPartyNumber;
			int[] partyArr = HeroInven.Instance.HeroInvenData.party[presetNum];
			tempSelQuestUser.play_hero_index = partyArr[0];
		}
		if (tempSelQuestUser != null) {
			for(int i = 0; i < tempSelQuestUser.heroCharacter.Length; i++){
				tempSelQuestUser.heroCharacter[i].UpdateMaxHp();
				tempSelQuestUser.heroCharacter[i]._hp = tempSelQuestUser.heroCharacter[i]._maxHp;
				tempSelQuestUser.heroCharacter[i].RemoveAllBuff();
			}
		}
        
		PlayerManager.Instance.GuildQuestPlayerReset();
		GuildQuestBattleResponUI.Instance.Hide();

		_state = GuildQuestState.kPlaying;
	}
	
	#endregion
	
	#region  AutoOtherPlayerSummon
	
	/// <summary>
	/// After the boss cut-in, this loop runs once a second. It treats dictionary keys 1..n as
	/// QuestUserIDs matching InviteUsers[key-1]. For each user it summons from the stored index
	/// until 3 summons exist or the SummonHero array ends.
	/// </summary>
	private IEnumerator AutoCreateOtherPlayerSummon()
	{  
		while(!b_IsBossLoadComplete){
			yield return new WaitForEndOfFrame();
		}
		int length = m_DicLiveOtherPlyerSummonCount.Count;
		while(true){   
			yield return new WaitForSeconds(1f);  
			for(int i = 1 ; i <= length ; i++){
				if(m_DicLiveOtherPlyerSummonCount[i] >= 3) continue;
				if(m_Dicm_LastOtherPlayerSummonIdx[i] >= GuildQuestBattleInfo.Instance.InviteUsers[i-1].SummonHero.Length) continue;
				
				int tempIdx = m_Dicm_LastOtherPlayerSummonIdx[i];
				for(int j = tempIdx ; j < GuildQuestBattleInfo.Instance.InviteUsers[i -1].SummonHero.Length; j++){
					
					if(m_DicLiveOtherPlyerSummonCount[i] >= 3) break;
					
					OtherPlayerCreateSummon(GuildQuestBattleInfo.Instance.InviteUsers[i - 1].SummonHero[j],GuildQuestBattleInfo.Instance.InviteUsers[i -1].QuestUserID);
					m_DicLiveOtherPlyerSummonCount[i]++;
					m_Dicm_LastOtherPlayerSummonIdx[i]++;
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns the summon at the position of that user's guild quest character. Nothing is spawned
	/// if the hero row or the local played character is missing.
	/// </summary>
	private void OtherPlayerCreateSummon(SomeoneInfo tempsummon, int uid)
	{
		SomeoneInfo pinfo = tempsummon;
		HeroCharacter hero = null;
		
		HeroTableData p = HeroTable.GetProperty(pinfo.hero_table_id);
		
		if (p != null && PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null) {
			string path = ResourceManager.CharacterPath() + p.DataCode;
			GameObject gObj = ResourceManager.Instance.RetrieveObject<GameObject>(path);
			if (gObj != null) {
				GameObject newGameObject = (GameObject)Instantiate(gObj,CharacterManager.Instance.GetGuildQuestCharacter(uid).transform.localPosition,transform.rotation);
				
				hero = newGameObject.AddComponent<HeroCharacter>();
				int attributeID = 0;
				if(pinfo.attributeInfo != null){
					attributeID = pinfo.attributeInfo.item_table_id;
				}
				
				hero.SetHeroData(p, pinfo.level, pinfo.enchant, pinfo.breakLevel, 
				                 pinfo.weaponInfo, pinfo.armorInfo, pinfo.accessoryInfo, 
				                 pinfo.shieldInfo, pinfo.helmetInfo, pinfo.shoesInfo,
				                 pinfo.necklaceInfo, pinfo.ringInfo, pinfo.braceletInfo, attributeID, 
				                 pinfo.skill_list, pinfo.attributeInfo, null);
				
				hero.SetDefaultState(CharacterStateType.eIdle);
				hero._isFriendHero = true;
				hero._bAuto = true;
				hero._isAutoSkill = true;
				hero.GuildQuestUID = uid;
				hero.IsGuildQuestMode = true;
				hero.GuildSummonHeroID = p.ID;
				hero.IsGuildQuestMate = true;
				
				hero.CharacterAddEffect(EffectID.kSpawn_character, true);
				// WaitForDie runs on this manager, so StopAllCoroutines here also ends it.
				StartCoroutine(hero.WaitForDie(ARENA_ATTACK_DISTANCE));
				CharacterManager.Instance.AddCharacter(hero);
			} else {
				NativeDebug.LogError("Character Prefab Not Found Path : " + path );
			}
		}
	}
	
	/// <summary>
	/// Result 0 marks as used the first battle slot whose hero id matches the reply. Result 1
	/// reports too few gems, 2 reports the use limit, and other codes are ignored.
	/// </summary>
	private void Recv_S2C_Guild_Quest_UseGemSummon(CPacket packet){
		S2C_Guild_Quest_UseGemSummon useGem = packet.GetBsonPacket<S2C_Guild_Quest_UseGemSummon>();
		if(useGem.result == 0){
			var firstSlot = Array.Find(AdvQuestUI.Instance._battleHeroSlotUI, (rsh)=> { return rsh._info != null && rsh._info.hero_table_id == useGem.hero_Id; });
			if(firstSlot != null){
				firstSlot.UseHero();
			}
		}else if(useGem.result == 1){
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
		}else if(useGem.result == 2){
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kMaxUse"));
		}
	}
	#endregion
}
