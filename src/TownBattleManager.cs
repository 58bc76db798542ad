/*
 * Runs a town battle as a scene-wide singleton, for normal, daily, revenge and PvE quest battles
 * against a defender's town. Start registers the server reply handlers. Each start reply copies
 * the defender's data into _townBattleStart and loads a scene; the load-complete methods then
 * rebuild the camera and spawn the town objects. PlayStart and WaitStart spawn the defending
 * heroes and switch State to kPlaying, which drives the guardian summon loop and the play timer.
 * During play, GetPoint records each object's damage in _townObjDestoryInfoList, and LateUpdate
 * turns clicks into orders and moves the follow camera. TownBattleEnd stops play on timeout or
 * player death; the end packets then report the destroy list, and the replies update counters and
 * the rank animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TownBattleManager : MonoBehaviour
{
	public		const	int											kMaxTownObject	= 5;
	/// <summary>
	/// Set by the first Awake and cleared in OnDestroy; StopTownBattle and Send_C2S_Town_Pve_End
	/// also reach the battle through it.
	/// </summary>
	public		static	TownBattleManager							Instance		= null;
				/// <summary>
				/// Shared defender snapshot. The normal start stores the reply whole, while the
				/// enemy-change, revenge, daily and PvE handlers copy their fields into it, so
				/// loading, hero stats and guardians all read one object.
				/// </summary>
				public	S2C_Town_Battle_Start						_townBattleStart;
				public	S2C_Town_Battle_End							_townBattleEnd;
				public	S2C_Town_Pve_Start							TownPveStart;
				public	S2C_Town_Pve_End							TownPveEnd;
				/// <summary>
				/// Replaced with a fresh BattleMainCamera instance on every load-complete call, and
				/// positioned each frame by LateUpdate.
				/// </summary>
				public	GameObject									_mainCameraObj;
				public	float										_cameraX;
				/// <summary>
				/// Height added after the rotated offset. With identity rotation, a character at
				/// the origin and these defaults, the camera sits at (0, 19.5, -15).
				/// </summary>
				public	float										_cameraY		= 20f;
				/// <summary>
				/// Z of the local offset rotated by _lastCameraRotation, so a negative value puts
				/// the camera behind the character's facing.
				/// </summary>
				public	float										_cameraZoom		= -15f;
				/// <summary>
				/// Multiplies Time.deltaTime as the Lerp factor. At 60 frames per second the
				/// default of 2 closes about a thirtieth of the remaining rotation gap each frame.
				/// </summary>
				public	float										_cameraSpeed	= 2f;
	
				public	bool										IsAuto
				{
		get	{
				return _isAuto;
			}
		set	{
				_isAuto = value;
			}
	}
	
				/// <summary>
				/// Every assignment runs the switch, even to the same value. kPlaying stops and
				/// restarts SummonGuardian, kPause and kEnd only stop it, and kWaitStart touches
				/// nothing. The coroutine is started by name, which lets StopCoroutine with the
				/// same string find it.
				/// </summary>
				public	TownBattleState								State
				{
		get	{
				return _state;
			}
		set	{
				_state = value;
				
				switch( _state )
				{
				case TownBattleState.kPause :
					StopCoroutine( "SummonGuardian" );
					break;
				case TownBattleState.kPlaying :
					StopCoroutine( "SummonGuardian" );
					StartCoroutine( "SummonGuardian" );
					break;
				case TownBattleState.kEnd :
					StopCoroutine( "SummonGuardian" );
					break;
				}
			}
	}
	
				//	리스트
				private GameObject 								_moveTargetEffect = null; 
				/// <summary>
				/// Backing field of IsAuto; Awake turns it on for the instance that registers.
				/// </summary>
				public	bool									_isAuto			= false;
				/// <summary>
				/// Filled together with _townObjDestoryInfoList in CreateTownObject, one entry per
				/// town object, and both are cleared on every load; entries are matched by uid, not
				/// by index.
				/// </summary>
				private List< TownObjectCharacter >				_townObjList	= new List< TownObjectCharacter > ();
				
				private List< DestroyTownObjectInfo >			_townObjDestoryInfoList = new List< DestroyTownObjectInfo >();
				
				/// <summary>
				/// Defending heroes spawned by CreateTownHero, grouped by the town object type they
				/// guard; CreateSomeoneHero reads it to set the objects' stats.
				/// </summary>
				private Dictionary< TownObjectTypeEnum, Town_Battle_SomeoneHero > _townHeroCharaters = new Dictionary<TownObjectTypeEnum, Town_Battle_SomeoneHero>();
				/// <summary>
				/// Number of fully destroyed objects needed to win; first read in Start and
				/// rewritten by every IsWin call.
				/// </summary>
				private int kTownBattleWinDestroyCount;
				/// <summary>
				/// Set when a counted end reply arrives and consumed by WaitForEnd, which holds the
				/// rank animation until then.
				/// </summary>
				public bool hasGetEnd;
				
				public bool isUpdateGrade;
				
				private	TownBattleState							_state;
				/// <summary>
				/// Sent as uid in the end packet; refreshed by the normal start, enemy change,
				/// revenge and daily play-start handlers.
				/// </summary>
				private	string									defence_uid;
				/// <summary>
				/// Sent in the end packet: 1 after a normal play start, 2 after a daily play start,
				/// 3 as soon as a revenge reply arrives.
				/// </summary>
				private	int										town_battle_type;
				public	bool									_isRevenge;
				/// <summary>
				/// At most one of these two is set during a battle. Each play-start handler clears
				/// both before storing its own, and GetPoint reads event item counts from whichever
				/// is set.
				/// </summary>
				private	S2C_Town_Battle_PlayStart				_battlePlayStart;
				private	S2C_Town_Battle_PlayStart				_dailyBattlePlayStart;
				/// <summary>
				/// Smoothed camera rotation that trails the player character's rotation.
				/// </summary>
				private	Quaternion								_lastCameraRotation;
				/// <summary>
				/// Index into ResponsePositionObj for non-rare guardians. It is reset to 0 in
				/// PlayStart and raised by one per destroyed gate, up to 4, the slot that rare
				/// guardians always use.
				/// </summary>
				private	int										summonPos;
				private	Animation								_mainCameraAni;
				//--------------------------------
				//	GetPoint()
				//	
				//--------------------------------
				public void	GetPoint( int townObjectUID )
				{
		// An unknown uid leaves townObject null, and the method then does nothing.
		TownObjectCharacter townObject = _townObjList.Find( (rsh) =>
		{
			return rsh.Info.uid == townObjectUID;
		} );

		// db is the same entry object the loop updates, so the material label after the loop reads
		// the newly written get_point.
		DestroyTownObjectInfo db = GetDestroyObjInfo (townObjectUID);
		if(townObject != null)
		{
			float rate = 1f - (float)townObject._hp / townObject.Info.tableData.HP;
			
			for (int i = 0; i < _townObjDestoryInfoList.Count; i++)
			{
				if(_townObjDestoryInfoList[i].uid == townObject.Info.uid
                	&& _townObjDestoryInfoList[i].destroy_rate < 100)
				{
					// The cast truncates, so 99.9% damage records 99. Only entries at exactly 100
					// count toward IsWin, DestroyObjectCount and total_destroy_count. Overkill (HP
					// below zero) records 100.
					_townObjDestoryInfoList[i].destroy_rate = Mathf.Min( 100, (int)(rate * 100) );
					// Truncation happens before the sign flip, so a point value of 120.7 is stored
					// as -120.
					_townObjDestoryInfoList[i].get_point = (int)(townObject._totalPoint * rate);
					// Stored as a non-positive number; a zero point stays zero.
					if(_townObjDestoryInfoList[i].get_point > 0)
					{
						_townObjDestoryInfoList[i].get_point *= -1;
					}
					
					if(rate >= 1f)
					{
						// Each destroyed gate moves non-rare guardian spawns one response slot
						// further.
						if( townObject.Info.tableData.TownObjectType == TownObjectTypeEnum.kGate1 
							|| townObject.Info.tableData.TownObjectType == TownObjectTypeEnum.kGate2 
							|| townObject.Info.tableData.TownObjectType == TownObjectTypeEnum.kGate3 
							|| townObject.Info.tableData.TownObjectType == TownObjectTypeEnum.kGate4 )
						{
							if(summonPos < 4)
							{
								summonPos ++;
							}
						}


						// The gather count is looked up by the object's type number. A missing map
						// or type shows no popup.
						if(_battlePlayStart != null )
						{
							var count = 0;
							if(_battlePlayStart.eventGartherItemCountList !=  null
							   && _battlePlayStart.eventGartherItemCountList.TryGetValue((int)townObject.Info.tableData.TownObjectType, out count) )
							{
									GetCollectItemUI.Instance.Show(EventGatherType.kTownBattle, count);
							}
						}else if(_dailyBattlePlayStart != null ){
							var count = 0;
							if(_dailyBattlePlayStart.eventGartherItemCountList !=  null
							   && _dailyBattlePlayStart.eventGartherItemCountList.TryGetValue((int)townObject.Info.tableData.TownObjectType, out count) )
							{
									GetCollectItemUI.Instance.Show(EventGatherType.kTownBattle, count);
							}
						}
					}
					
				}
			}
			
			// Only types numbered 1 to 6 have a material label; every object still refreshes the
			// destroy count.
			if( (int)townObject.Info.tableData.TownObjectType > 0 && (int)townObject.Info.tableData.TownObjectType < 7 )
			{
				TownBattleUI.Instance.UpdateMaterialLabel( townObject.Info.tableData.TownObjectType, db.get_point, (int)townObject._totalPoint );
			}
			TownBattleUI.Instance.UpdateDestroyCountLabel();
		}
	}
	
	//--------------------------------
	//	Awake()
	//	
	//--------------------------------
	void	Awake()
	{
		// Only the first instance registers and turns auto on; a later one leaves Instance
		// untouched.
		if( Instance == null )
		{
			Instance = this;
			_isAuto = true;
		}
		
	}
	
	//--------------------------------
	//	Start()
	//	
	//--------------------------------
	IEnumerator Start()
	{
		// Handlers are registered before waiting on the tables, so replies are routed at once. The
		// loop then polls every 0.01 s until DataTable is loaded.
		PacketManager.Instance.AddPacket( PacketType.Town_Battle_Start, Recv_S2C_Town_Battle_Start );
		PacketManager.Instance.AddPacket( PacketType.Town_Battle_PlayStart, Recv_S2C_Town_Battle_PlayStart );
		PacketManager.Instance.AddPacket( PacketType.Town_Battle_EnemmyChange, Recv_S2C_Town_Battle_EnemmyChange );
		PacketManager.Instance.AddPacket( PacketType.Town_Battle_End, Recv_S2C_Town_Battle_End );
		PacketManager.Instance.AddPacket( PacketType.Town_Battle_Revenge_Start, Recv_S2C_Town_Battle_Revenge_Start );
		PacketManager.Instance.AddPacket( PacketType.Town_Daily_Battle_Start, Recv_S2C_Town_Daily_Battle_Start );
		PacketManager.Instance.AddPacket( PacketType.Town_Daily_Battle_PlayStart, Recv_Town_Daily_Battle_PlayStart );
		PacketManager.Instance.AddPacket( PacketType.Town_Pve_Start, Recv_S2C_Town_Pve_Start );
		PacketManager.Instance.AddPacket( PacketType.Town_Pve_End, Recv_C2S_Town_Pve_End );
		PacketManager.Instance.AddPacket( PacketType.Town_Battle_UsePlacementHero, Recv_S2C_Town_Battle_UsePlacementHero );
		PacketManager.Instance.AddPacket (PacketType.Town_Battle_RankChange, Recv_Town_Battle_RankChange);
		
		while( DataTable.IsLoaded == false )
		{
			yield return new WaitForSeconds( 0.01f );
		}
		
		// Starting win threshold; IsWin overwrites it from the table on each call.
		kTownBattleWinDestroyCount = Table< GlobalTableData >.GetProperty( "PlunderWin" ).Note;
		
		yield break;
	}
	
	//--------------------------------
	//	OnDestroy()
	//	
	//--------------------------------
	void	OnDestroy()
	{
		// Clears the static so the next battle manager to wake can register.
		Instance = null;
	}
	
	//--------------------------------
	//	GetCastelHeroAtt()	
	//	
	//--------------------------------
	public	int	GetCastelHeroAtt( int[] heroIDs, TownObjectTableData tableData, int level, string strType )
	{
		// Sums the defense, attack and hp of heroes looked up by ID, skipping any without a
		// status, then scales the stat named by strType: total × Grade ÷ level × the CastelHero
		// note ÷ 100, truncated. Example: total defense 1000, Grade 3, level 10 and a note of 50
		// give 150. A null array or an unknown strType returns 0.
		if( heroIDs == null )
			return 0;
		float defence = 0;
		float attack = 0;
		float hp = 0;
		for( int i = 0; i < heroIDs.Length; ++i )
		{
			HeroInfo info = HeroInven.Instance.GetHeroInfo( heroIDs[ i ] );
			
			HeroUIConst.HeroStatus status = HeroUIDataManager.Instance.HeroStatus( info );

			if(status != null)
			{
				
				defence += status.defense;
				attack  += status.attack;
				hp		+= status.hp;
			}
		}
		
		// String.Equals is exact and case-sensitive, so "Defense" falls through to 0.
		if( strType.Equals( "defense" ) )
		{
			defence	= defence * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "CastelHeroDefense" ).Note / 100f;
			
			return (int)defence;
		}
		else if( strType.Equals( "attack" ) )
		{	
			attack	= attack * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "CastelHeroAttack" ).Note / 100f;
			
			return (int)attack;
		}
		else if( strType.Equals( "hp" ) )
		{
			hp	= hp * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "CastelHeroHP" ).Note / 100f;
			
			return (int)hp;
		}
		
		return 0;
	}
	
	//--------------------------------
	//	GetTownObjHeroAtt()	
	//	
	//--------------------------------
	public	int	GetTownObjHeroAtt( int[] heroIDs, TownObjectTableData tableData, int level, string strType )
	{
		// Same summing and formula as the ID-array castle version, with the TownHero notes as the
		// multiplier.
		if( heroIDs == null )
			return 0;
		
		float defence = 0;
		float attack = 0;
		float hp = 0;
		
		for( int i = 0; i < heroIDs.Length; ++i )
		{
			HeroInfo info = HeroInven.Instance.GetHeroInfo( heroIDs[ i ] );
			HeroUIConst.HeroStatus status = HeroUIDataManager.Instance.HeroStatus( info );

			if(status != null)
			{
				defence += status.defense;
				attack  += status.attack;
				hp		+= status.hp;
			}
		}
		
		if( strType.Equals( "defense" ) )
		{
			defence	= defence * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "TownHeroDefense" ).Note  / 100f;
			
			return (int)defence;
		}
		else if( strType.Equals( "attack" ) )
		{	
			attack	= attack * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "TownHeroAttack" ).Note / 100f;
			
			return (int)attack;
		}
		else if( strType.Equals( "hp" ) )
		{
			hp	= hp * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "TownHeroHP" ).Note / 100f;
			
			return (int)hp;
		}
		
		return 0;
	}
	
	
	//--------------------------------
	//	GetCastelHeroAtt()	
	//	
	//--------------------------------
	public	int	GetCastelHeroAtt( List< HeroCharacter > heros, TownObjectTableData tableData, int level, string strType )
	{
		// List overload used by CreateSomeoneHero. It reads status straight from the spawned
		// HeroCharacter objects; the formula and the zero cases match the ID-array version.
		if( heros == null )
			return 0;
		
		float defence = 0;
		float attack = 0;
		float hp = 0;
		for( int i = 0; i < heros.Count; ++i )
		{
			HeroUIConst.HeroStatus status = HeroUIDataManager.Instance.HeroStatus( heros[i] );

			if(status != null)
			{
				defence += status.defense;
				attack  += status.attack;
				hp		+= status.hp;
			}
			
		}
		
		if( strType.Equals( "defense" ) )
		{
			defence	= defence * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "CastelHeroDefense" ).Note  / 100f;
			
			return (int)defence;
		}
		else if( strType.Equals( "attack" ) )
		{	
			attack	= attack * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "CastelHeroAttack" ).Note / 100f;
			
			return (int)attack;
		}
		else if( strType.Equals( "hp" ) )
		{
			hp	= hp * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "CastelHeroHP" ).Note / 100f;
			
			return (int)hp;
		}
		
		return 0;
	}
	
	//--------------------------------
	//	GetTownObjHeroAtt()	
	//	
	//--------------------------------
	public	int	GetTownObjHeroAtt( List< HeroCharacter > heros, TownObjectTableData tableData, int level, string strType )
	{
		// List overload giving each guarded object its own share of stats; CreateSomeoneHero adds
		// the castle share to it.
		if( heros == null )
			return 0;
		
		float defence = 0;
		float attack = 0;
		float hp = 0;
		for( int i = 0; i < heros.Count; ++i )
		{
			HeroUIConst.HeroStatus status = HeroUIDataManager.Instance.HeroStatus( heros[i] );

			if(status != null)
			{
				defence += status.defense;
				attack  += status.attack;
				hp		+= status.hp;
			}
		}
		
		if( strType.Equals( "defense" ) )
		{
			defence	= defence * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "TownHeroDefense" ).Note / 100f;
			
			return (int)defence;
		}
		else if( strType.Equals( "attack" ) )
		{	
			attack	= attack * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "TownHeroAttack" ).Note / 100f;
			
			return (int)attack;
		}
		else if( strType.Equals( "hp" ) )
		{
			hp	= hp * tableData.Grade / level * Table< GlobalTableData >.GetProperty( "TownHeroHP" ).Note / 100f;
			
			return (int)hp;
		}
		
		return 0;
	}

	//------------------------------------------------------------------------------
	//	반격 C2S 요청 
	//------------------------------------------------------------------------------
	public void Send_C2S_Town_Battle_Start()
	{
		// Selected portions with zero entries removed; only the revenge request carries them.
		int[] ports = null;
		if(HeroUIStateTownBattle.Instance != null)
		{
			ports = HeroUIStateTownBattle.Instance.GetSelectPortion();
			if(ports != null &&  0 < ports.Length){
				ports = System.Array.FindAll(ports, (int portion) => portion != 0);
			}
		}

		
		// A stored history entry means revenge. Otherwise a daily target uid means a daily battle,
		// and with neither, an empty plain start request is sent.
		if(TownBattleLobbyUI.Instance._historyInfo == null)
		{
			if(string.IsNullOrEmpty( TownBattleLobbyUI.Instance._town_battle_daily_target_uid ))
			{
				CPacket packet = new CPacket();
				
				C2S_Town_Battle_Start bson = new C2S_Town_Battle_Start();
				
				packet.AddBsonPacket( bson, PacketType.Town_Battle_Start );
				
				ClientSocket.Instance.SendPacketWaitRequest( packet );
			}
			else
			{
				CPacket packet = new CPacket();
				
				C2S_Town_Daily_Battle_Start bson = new C2S_Town_Daily_Battle_Start();
				
				bson.uid = TownBattleLobbyUI.Instance._town_battle_daily_target_uid;
				
				packet.AddBsonPacket( bson, PacketType.Town_Daily_Battle_Start );
				
				ClientSocket.Instance.SendPacketWaitRequest( packet );
				// The connect indicator is shown for daily and revenge requests; the plain start
				// request doesn't show it.
				ConnectUI.Instance.Show();
			}
		}
		else
		{
			CPacket packet = new CPacket();
			
			C2S_Town_Battle_Revenge_Start bson = new C2S_Town_Battle_Revenge_Start();
			
			bson.history_uid = TownBattleLobbyUI.Instance._historyInfo.history_uid;
			bson.portion_uids = ports;
			packet.AddBsonPacket( bson, PacketType.Town_Battle_Revenge_Start );
			
			ClientSocket.Instance.SendPacketWaitRequest( packet );
			ConnectUI.Instance.Show();
		}
	}
	
	/// <summary>
	/// Resets Time.timeScale to 1, undoing any speed change made during play. It then reports every
	/// destroy entry, the defender uid and the battle type.
	/// </summary>
	public void	Send_C2S_Town_Battle_End()
	{
		Time.timeScale = 1f;
		ConnectUI.Instance.Show();
		
		CPacket packet = new CPacket();
		
		C2S_Town_Battle_End bson = new C2S_Town_Battle_End();
		bson.is_daily_list = TownBattleDailyListUI.Instance._isStartHide;
		bson.destroy_object_info = _townObjDestoryInfoList.ToArray();
		bson.uid = defence_uid;
		bson.nickname = UserInfo.Instance.UserInfoData.nickname;
		bson.town_battle_type = town_battle_type;

        // Same rule as DestroyObjectCount: only entries at exactly 100 are counted.
        int matTotalCount = 0; 
        for (int i = 0; i < bson.destroy_object_info.Length; ++i)
        {
            if (bson.destroy_object_info[i].destroy_rate == 100)
            {
                matTotalCount++;
            }
        }
        bson.total_destroy_count = matTotalCount;

        // history_uid is filled only when a history entry exists, which is the revenge path.
        if (TownBattleLobbyUI.Instance._historyInfo != null)
		{
			bson.history_uid = TownBattleLobbyUI.Instance._historyInfo.history_uid;
		}
		
		packet.AddBsonPacket( bson, PacketType.Town_Battle_End );
		
		ClientSocket.Instance.SendPacketWaitRequest( packet );
	}
	
	/// <summary>
	/// Called before each scene load; the revenge handler sets _isRevenge again right after.
	/// </summary>
	void	Reset()
	{
		_isRevenge = false;
	}
	
	/// <summary>
	/// Normal start reply. It stores the whole packet as the defender snapshot and, on success,
	/// loads the town's background scene; town objects are spawned later by
	/// TownBattleSceneLoadComplete.
	/// </summary>
	void	Recv_S2C_Town_Battle_Start( CPacket packet )
	{
		ConnectUI.Instance.Hide();
		_townBattleStart = packet.GetBsonPacket< S2C_Town_Battle_Start >();
		
		//defence uid
		defence_uid = _townBattleStart.uid;
		
		switch( ( TownBattleStartResult )_townBattleStart.town_battle_start_result )
		{
		case TownBattleStartResult.kSuccess :
			TownTableData tableData = Table< TownTableData >.GetProperty( _townBattleStart.town_table_id );
			
			if( tableData != null )
			{
				Reset();
				
				LoadingUI.Instance.LoadSecene( tableData.BGSceneName, LoadingUI.LoadingUIState.kTownBattle );

				if (HeroUIManager.Instance != null && HeroUIStateTownBattle.Instance != null)
				{
					HeroUIStateTownBattle.Instance.HideAfterPacket();
				}
			}
			else
			{
				MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage( "townBattleCantFindTownTable" ) );
				return;
			}
			break;
		case TownBattleStartResult.kNotEnoughPP :
			// Passes this object and the name of the BuyKey method below, with a buy button label,
			// to the message box.
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage( "Msg_TownBattle_NotEnoughPP" ), gameObject, "BuyKey",  InGameMessageTable.GetPropertyFromLanguage("Label_MsgBox_HeroUI_UP_Buy") );
			return;
			
		case TownBattleStartResult.kNotFoundEnemy :
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage( "TownBattleManager_valNotFoundPerson" ) );
			break;
			
		default :
			// Any other result shows its raw number.
			MessageBoxUI.Instance.PushMessageBox( string.Format( "Error : [{0}]" ,_townBattleStart.town_battle_start_result.ToString() ));
			break;
		}
	}
	
	/// <summary>
	/// Swaps the opponent. On success it copies the new defender into the existing snapshot, clears
	/// all characters and forces kEnd so the guardian loop stops. It then ends the battle and
	/// reloads the town scene. A null uid means no opponent was found.
	/// </summary>
	void	Recv_S2C_Town_Battle_EnemmyChange( CPacket packet )
	{
		S2C_Town_Battle_EnemmyChange enemmyChange = packet.GetBsonPacket< S2C_Town_Battle_EnemmyChange >();
		
		if(enemmyChange.uid == null)
		{
			ConnectUI.Instance.Hide();
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleManager_valNotFoundPerson"));
			return;
		}


		//defence uid
		defence_uid = enemmyChange.uid;
		
		switch( ( TownBattleEnemmyChangeResult )enemmyChange.result )
		{
		case TownBattleEnemmyChangeResult.kSuccess :
			
			if(TownBattleEnemmyInfoUI.Instance != null)
			{
				// For bSlave, the owner name is shown beside the nickname; otherwise a "nothing"
				// label is shown.
				if(enemmyChange.bSlave)
				{
					TownBattleEnemmyInfoUI.Instance.Label_OccupationPeople.text = enemmyChange.owner;
					TownBattleEnemmyInfoUI.Instance._label_EnemmyNickname.text = enemmyChange.nickname;
				}
				else
				{
					TownBattleEnemmyInfoUI.Instance.Label_OccupationPeople.text = InGameMessageTable.GetPropertyFromLanguage("Lbl_Nothing");
					TownBattleEnemmyInfoUI.Instance._label_EnemmyNickname.text = enemmyChange.nickname;
				}
			}
			TownBattleEnemmyInfoUI.Instance.Hide();
			 
			_townBattleStart.nickname = enemmyChange.nickname;
			_townBattleStart.uid = enemmyChange.uid;
			_townBattleStart.town_objects = enemmyChange.town_objects;
			_townBattleStart.town_table_id = enemmyChange.town_table_id;
			_townBattleStart.defence_win_count = enemmyChange.defence_win_count;
			_townBattleStart.defence_lose_count = enemmyChange.defence_lose_count;
			_townBattleStart.level = enemmyChange.level;
			_townBattleStart.target_score = enemmyChange.target_score;
			
			// Characters are cleared before the state change and reload, so no old objects or
			// heroes carry into the new town.
			CharacterManager.Instance.ClearCharacter();
			PlayerManager.Instance.ClearHero();
			State = TownBattleState.kEnd;
			BattleManager.Instance.EndBattle();
			
			TownTableData tableData = Table< TownTableData >.GetProperty( _townBattleStart.town_table_id );
			
			if( tableData != null )
			{
				Reset();
				TownLobbyUI.Instance.Hide();
				LoadingUI.Instance.LoadSecene( tableData.BGSceneName, LoadingUI.LoadingUIState.kTownBattle );
				
				if ( HeroUIManager.Instance != null && HeroUIStateTownBattle.Instance != null )
				{
					HeroUIStateTownBattle.Instance.HideAfterPacket();
				}
			}
			
			break;
			
		case TownBattleEnemmyChangeResult.kNotEnoughGold :
			ConnectUI.Instance.Hide();
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("GuardianUpgradeResult.kNotEnoughGold") );
			break;
		case TownBattleEnemmyChangeResult.kNotEnoughGem :
			ConnectUI.Instance.Hide();
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("JewelNotEnough") );
			break;
		default :
			ConnectUI.Instance.Hide();
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("Msg_TownBattleEnemmyChangeNotFound") );
			break;
		}
	}
	
	void	Recv_S2C_Town_Battle_Revenge_Start( CPacket packet )
	{
		ConnectUI.Instance.Hide();
		S2C_Town_Battle_Revenge_Start revenge = packet.GetBsonPacket< S2C_Town_Battle_Revenge_Start >();

		// town_battle_type and defence_uid are set before the result is checked, so they change
		// even when the revenge is refused.
		town_battle_type = 3;
		//defence uid
		defence_uid = revenge.uid;

		switch( ( TownBattleRevengeStartResult )revenge.town_battle_revenge_start_result )
		{
		case TownBattleRevengeStartResult.kSuccess :
			// Creates the snapshot when no normal start reply has been received yet.
			if( _townBattleStart == null )
			{
				_townBattleStart = new S2C_Town_Battle_Start();
			}
			_townBattleStart.nickname = revenge.nickname;
			_townBattleStart.town_objects = revenge.town_objects;
			_townBattleStart.town_table_id = revenge.town_table_id;
			_townBattleStart.defence_win_count = revenge.defence_win_count;
			_townBattleStart.defence_lose_count = revenge.defence_lose_count;
			_townBattleStart.level = revenge.level;
			_townBattleStart.uid = defence_uid;
			
			TownTableData tableData = Table< TownTableData >.GetProperty( _townBattleStart.town_table_id );
			
			if( tableData != null )
			{
				Reset();
				// Set after Reset, which would otherwise clear it.
				_isRevenge = true;
				TownLobbyUI.Instance.Hide();
				LoadingUI.Instance.LoadSecene( tableData.BGSceneName, LoadingUI.LoadingUIState.kTownBattle );
				
				if ( HeroUIManager.Instance != null && HeroUIStateTownBattle.Instance != null )
				{
					HeroUIStateTownBattle.Instance.HideAfterPacket();
				}
			}
			break;
		case TownBattleRevengeStartResult.kRevenged :
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("TownBattleRevengeStartResult.kRevenged") );
			break;
			
		case TownBattleRevengeStartResult.kTargetUserConnecting :
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("TownBattleRevengeStartResult.kTargetUserConnecting") );
			break;
		
		case TownBattleRevengeStartResult.kActiveProtection :
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("TownBattleRevengeStartResult.kActiveProtection") );	
			break;
		
		case TownBattleRevengeStartResult.kNotEnoughSource :
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("PlunderTicketNotEnough"));
			break;
		default :
			MessageBoxUI.Instance.PushMessageBox(string.Format("Error : {0}", revenge.town_battle_revenge_start_result.ToString()));
			break;
		}
	}
	
	/// <summary>
	/// Daily start reply. It fills the snapshot, creating it if needed, and on success loads the
	/// town scene just like the normal start.
	/// </summary>
	void	Recv_S2C_Town_Daily_Battle_Start( CPacket packet )
	{
		ConnectUI.Instance.Hide();
		S2C_Town_Daily_Battle_Start daily = packet.GetBsonPacket< S2C_Town_Daily_Battle_Start >();
		
		switch( ( TownDailyBattleStartResult )daily.result )
		{
		case TownDailyBattleStartResult.kSuccess :
			
			if( _townBattleStart == null )
			{
				_townBattleStart = new S2C_Town_Battle_Start();
			}
			
			_townBattleStart.uid = daily.uid;
			// The nickname comes from the daily target stored in the lobby UI.
			_townBattleStart.nickname = TownBattleLobbyUI.Instance._town_battle_daily_target_nickname;
			_townBattleStart.town_objects = daily.town_objects;
			_townBattleStart.town_table_id = daily.town_table_id;
			_townBattleStart.defence_win_count = daily.defence_win_count;
			_townBattleStart.defence_lose_count = daily.defence_lose_count;
			_townBattleStart.level = daily.level;
			
			TownTableData tableData = Table< TownTableData >.GetProperty( _townBattleStart.town_table_id );
			
			if( tableData != null )
			{
				Reset();
				TownLobbyUI.Instance.Hide();
				LoadingUI.Instance.LoadSecene( tableData.BGSceneName, LoadingUI.LoadingUIState.kTownBattle );
				
				if ( HeroUIManager.Instance != null && HeroUIStateTownBattle.Instance != null )
				{
					HeroUIStateTownBattle.Instance.HideAfterPacket();
				}
			}
			break;
			
		case TownDailyBattleStartResult.kNotEnoughPP :
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("Msg_TownBattle_NotEnoughPP" ));	
			break;
			
		case TownDailyBattleStartResult.kAreayTownBattlePlaying :
			MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage("TownBattlePlaying" ));
			break;
			
		default :
			MessageBoxUI.Instance.PushMessageBox( string.Format("Error : [{0}]",daily.result) );
			break;
		}
	}
	
	
	public	void	PlayStart()
	{
		// Shared start for every mode. It resets the guardian slot, pauses to stop any guardian
		// loop, starts a town battle in BattleManager and creates the player party in eWait. It
		// then hands off to WaitStart, which switches to kPlaying after the camera shake.
		summonPos = 0;
		
		TownBattleEnemmyInfoUI.Instance.Hide();
		
		State = TownBattleState.kPause;
		
		BattleManager.Instance.StartBattle( BattleTypeEnum.kTownBattle );
			
		PlayerManager.Instance.CreateTownBattlePlayerParty();
		
		PlayerManager.Instance.GetPlayCharacter().SetDefaultState( CharacterStateType.eWait );
		CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eWait );
		PlayerManager.Instance.ResetAutoSkill();

		TownBattleUI.Instance.PlayCloudAni( "disappear");

		StopCoroutine( "WaitStart" );
		StartCoroutine( "WaitStart" );
		
		// The floor display uses the castle's grade and is skipped during the scenario tutorial or
		// when no castle exists.
		if( ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false )
		{
				TownObjectInfo townObjInfo = GetTownObjectCharacterFromType( TownObjectTypeEnum.kCastle );
				
				if( townObjInfo != null )
				{
					TownPositionInfo.Instance.ShowFloor( townObjInfo.tableData.Grade );
				}
		}
	}
	
	/// <summary>
	/// Polls every 0.1 s until the start shake ends, so play begins only after the camera
	/// animation.
	/// </summary>
	IEnumerator	WaitStart()
	{
		PlayCameraAni( "Shake_TownBattle_Start" );
		
		while( IsPlayCameraAni( "Shake_TownBattle_Start" ) )
		{
			yield return new WaitForSeconds( 0.1f );
		}
		
		TownBattleUI.Instance.ShowTownBattleUI();
		// Each kPlaying assignment restarts SummonGuardian; this one also lets the countdown
		// started below begin decrementing.
		State = TownBattleState.kPlaying;
		
		BattleStartUI.Instance.Show();
		
		StopCoroutine( "PlayTimeCountDown" );
		StartCoroutine( "PlayTimeCountDown" );
		
		// Characters go idle only when the tutorial UI is absent or not playing; otherwise they
		// stay in eWait.
		if( TutorialUI.Instance == null )
		{
			State = TownBattleState.kPlaying;
			CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );
		}	
		else if( TutorialUI.Instance && TutorialUI.Instance.IsPlaying == false )
		{
			State = TownBattleState.kPlaying;
			CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );
		}	
		
		// Runs after the town objects exist, because it looks objects up by type and writes their
		// stats.
		CreateSomeoneHero();
		
		
		if( TutorialUI.Instance != null
		   && TutorialUI.Instance.IsTutorial() )
		{
			TutorialUI.Instance.Play( TutorialUI.StartUIEnum.kTownBattleUI, TownBattleUI.Instance._townBattleUIObj );
		}
		
		TownBattleUI.Instance.ChangeHeroSlot( 0 );
		TownBattleUI.Instance.SetShowSpeedUpButton();
		
		yield break;
	}
	
	/// <summary>
	/// Tutorial start. It goes straight to kPlaying without the camera shake, the countdown
	/// coroutine or defending heroes, and sets _playStartTime to 1.
	/// </summary>
	public	void	ScenarioTutorialPlayStart()
	{
		summonPos = 0;
		
		if( TownBattleEnemmyInfoUI.Instance )
		{
			TownBattleEnemmyInfoUI.Instance.Hide();
		}
		
		TownBattleUI.Instance.ShowTownBattleUI();
		CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eIdle );
		State = TownBattleState.kPlaying;
		
		BattleStartUI.Instance.Show();

		_playStartTime = 1;
	}
		
		/// <summary>
		/// Same camera replacement and list reset as TownBattleSceneLoadComplete, but it clears no
		/// characters and spawns no town objects.
		/// </summary>
		public void ScenarioTutorialLoadComplete()
	{
		GlobalTable.PreloadEffect();
		
		_mainCameraObj = Camera.main.gameObject;
		
		// The scene camera is destroyed and replaced by the BattleMainCamera prefab, whose child
		// Animation PlayCameraAni plays.
		Destroy( _mainCameraObj );
		
		GameObject prefab	= ResourceManager.Instance.RetrieveObject< GameObject >( "resources/camera/BattleMainCamera" );
		
		
		_mainCameraObj = (GameObject)Instantiate( prefab, new Vector3( 0, 0, 0 ), new Quaternion( 0,0,0,0 ));

		_mainCameraAni = _mainCameraObj.GetComponentInChildren< Animation > ();

		Camera.main.nearClipPlane = 3;
	
		_townHeroCharaters.Clear();
		_townObjList.Clear();
		_townObjDestoryInfoList.Clear();
		
		prefab	= ResourceManager.Instance.RetrieveObject< GameObject >( "Resources/Arts/Effect/UI_Targeting/fx_move_point" );

		// The move marker is created hidden; LateUpdate shows it at click points.
		_moveTargetEffect = (GameObject)Instantiate( prefab );
		_moveTargetEffect.SetActive( false );

		TownBattleUI.Instance.UpdateDestroyCountLabel();
		// Makes the next LateUpdate snap the camera rotation instead of lerping.
		_bFirstUpdate = false;
	}
	
	void	CreateSomeoneHero()
	{
		// Spawns the defender's heroes around their town objects, then sets every object's
		// defense, attack and HP from those heroes.
		if( TownInfo.Instance.TownBattleSomeoneHero != null )
		{
			// First pass: collects every listed hero's table data across all objects, so each
			// hero's fetter rates are computed against the full set.
			List< HeroTableData > alldata = new List< HeroTableData >();
			HeroTableData tableData = null;
			for( int i = 0; i < TownInfo.Instance.TownBattleSomeoneHero.someone_hero_list.Length; ++i )
			{
				for( int j = 0; j < TownInfo.Instance.TownBattleSomeoneHero.someone_hero_list[ i ].heroes.Length; ++j )
				{
					tableData = HeroTable.GetProperty( TownInfo.Instance.TownBattleSomeoneHero.someone_hero_list[ i ].heroes[ j ].hero_table_id );
					if(tableData != null )
						alldata.Add(tableData);
				}
			}
			
			for( int i = 0; i < TownInfo.Instance.TownBattleSomeoneHero.someone_hero_list.Length; ++i )
			{
				for( int j = 0; j < TownInfo.Instance.TownBattleSomeoneHero.someone_hero_list[ i ].heroes.Length; ++j )
				{
					// A hero whose object type has no spawned object is skipped.
					TownObjectInfo info = GetTownObjectCharacterFromType((TownObjectTypeEnum) TownInfo.Instance.TownBattleSomeoneHero.someone_hero_list[ i ].town_object_type);
					
					if( info != null )
					{
						CreateTownHero( info,  TownInfo.Instance.TownBattleSomeoneHero.someone_hero_list[ i ].heroes[ j ],TownInfo.Instance.TownBattleSomeoneHero.someone_hero_list[ i ],  alldata.ToArray());
					}
				}
			}
		}
		
		// Castle share, computed once from the heroes guarding the castle with the CastelHero
		// notes. It stays 0 if the castle has no heroes or no snapshot exists.
		int defence = 0;
		int attack = 0;
		int hp = 0;
		
		for( int i = 0; i < _townObjList.Count; ++i )
		{
			Town_Battle_SomeoneHero heros = null;
			
			if( _townObjList[i].Data.TownObjectType == TownObjectTypeEnum.kCastle )
			{
				if( _townHeroCharaters.TryGetValue(_townObjList[i].Data.TownObjectType,out heros) && _townBattleStart != null)
				{
					defence = GetCastelHeroAtt( heros.heroes, _townObjList[i].Data, _townBattleStart.level, "defense" );
					
					attack = GetCastelHeroAtt( heros.heroes, _townObjList[i].Data, _townBattleStart.level, "attack" );
					
					hp = GetCastelHeroAtt( heros.heroes, _townObjList[i].Data, _townBattleStart.level, "hp" );
					
					break;
				}
			}
		}
		
		// The castle is also in this list, so it receives both its TownHero share and the castle
		// share.
		for( int i = 0; i < _townObjList.Count; ++i )
		{
			
			Town_Battle_SomeoneHero heros = null;
			_townHeroCharaters.TryGetValue(_townObjList[i].Data.TownObjectType,out heros);
			
			if( heros != null && _townBattleStart != null)
			{
				// TownHero관련 
				int tempDefence = GetTownObjHeroAtt( heros.heroes , _townObjList[i].Data, _townBattleStart.level, "defense" );
				
				int tempAttack = GetTownObjHeroAtt( heros.heroes, _townObjList[i].Data, _townBattleStart.level, "attack" );
				
				int tempHp = GetTownObjHeroAtt( heros.heroes, _townObjList[i].Data, _townBattleStart.level, "hp" );
				
				
				// Guarded objects get their own share plus the castle share for every stat.
				_townObjList[i]._defence = tempDefence + defence;
				_townObjList[i]._attack = tempAttack + attack;
				
				_townObjList[i]._maxHp = ( tempHp + hp );
				_townObjList[i]._hp =  ( tempHp + hp );
				
			}
			else
			{
				if(_townBattleStart != null) {
					// DoorHP is a percentage note. With a castle hp share of 8000 and a note of
					// 50, an unguarded object gets 4000 HP, with the castle's defense and attack
					// unchanged.
					float doorHP = Table< GlobalTableData >.GetProperty( "DoorHP" ).Note / 100f;
					
					// 타운 히어로가 없으면 성에 있는 유저의 히어로로만 계산 됨.
					_townObjList[i]._defence = defence;
					_townObjList[i]._attack = attack;
					_townObjList[i]._maxHp = (SecureInt)( hp * doorHP );
					_townObjList[i]._hp = (SecureInt)( hp * doorHP );
				}
			}
		}
		
	}	
	
	//--------------------------------
	//	Recv_S2C_Town_Battle_PlayStart()
	//	
	//--------------------------------
	void	Recv_S2C_Town_Battle_PlayStart( CPacket packet )
	{
		// Normal play start. It clears both play-start packets, requests the defender's guardian
		// list and keeps this packet for GetPoint's event item lookup.
		_battlePlayStart = null;
		_dailyBattlePlayStart = null;
		
		ConnectUI.Instance.Hide();
		TownInfo.Instance.Send_C2S_Guardian_List( _townBattleStart.uid );
		_battlePlayStart = packet.GetBsonPacket< S2C_Town_Battle_PlayStart >();
		town_battle_type = 1;
	}
	
	//--------------------------------
	//	Recv_Town_Daily_Battle_PlayStart()
	//	
	//--------------------------------
	private void Recv_Town_Daily_Battle_PlayStart( CPacket packet )
	{
		// Daily play start. It also refreshes defence_uid from the snapshot, because the daily
		// start reply handler leaves defence_uid alone.
		_battlePlayStart = null;
		_dailyBattlePlayStart = null;

		defence_uid = _townBattleStart.uid;
		
		ConnectUI.Instance.Hide();
		TownInfo.Instance.Send_C2S_Guardian_List( _townBattleStart.uid );
		_dailyBattlePlayStart = packet.GetBsonPacket< S2C_Town_Battle_PlayStart >();
		town_battle_type = 2;
	}
	
	//--------------------------------
	//	PlayTimeCountDown()	
	//	
	//--------------------------------
	private	int	_playStartTime;
	
	/// <summary>
	/// Counts whole seconds down only while kPlaying, so pauses freeze the timer. WaitForSeconds
	/// follows Time.timeScale, so double speed halves the real time. Example: a note of 18000 gives
	/// 180 seconds. At zero it ends the battle; TownBattleEnd's StopAllCoroutines stops it early.
	/// </summary>
	IEnumerator	PlayTimeCountDown()
	{
		//-------------------------------------------------
		//	Unit TimeScale
		//-------------------------------------------------	0.01초
		_playStartTime = Table< GlobalTableData >.GetProperty( "PlunderPlayTime" ).Note / 100;
		TownBattleUI.Instance.UpdatePlayTime( _playStartTime );
		while( _playStartTime > 0 )
		{
			if( State == TownBattleState.kPlaying )
			{
				--_playStartTime;
				TownBattleUI.Instance.UpdatePlayTime( _playStartTime );
			}
			
			yield return new WaitForSeconds( 1f );
		}
		
		TownBattleEnd();
		
		yield break;
	}
	
	//--------------------------------
	//	Recv_S2C_Town_Battle_End()	
	//	
	//--------------------------------
	void	Recv_S2C_Town_Battle_End( CPacket packet )
	{
		ConnectUI.Instance.Hide();
		// Every end reply costs one play point, including one that returns early below.
		--TownInfo.Instance.TownBattleInfoData.town_battle_play_point;
		_townBattleEnd = packet.GetBsonPacket< S2C_Town_Battle_End >();
		
		// A battle_result of 1 returns here, skipping the counters, the finish screen and
		// hasGetEnd. A WaitForEnd already running keeps waiting.
		if(_townBattleEnd != null && _townBattleEnd.battle_result == 1){
				return;
		}
		
		// Win or loss comes from the local destroy list, not from the reply.
		if( IsWin() )
		{
			++TownInfo.Instance.TownBattleInfoData.attack_win_count;
		}
		else
		{
			++TownInfo.Instance.TownBattleInfoData.attack_lose_count;
		}
		
		TownBattleUI.Instance.ShowTownBattleFinish();
		BattleManager.Instance.EndBattle();
		
		TownInfo.Instance.TownBattleInfoData.score = _townBattleEnd.score;
		PvPGradeTableData gradeTable = Table< PvPGradeTableData >.GetProperty(_townBattleEnd.grade_table_id);
		
		isUpdateGrade = false;
		TownInfo.Instance.TownBattleInfoData.grade_table_id = _townBattleEnd.grade_table_id;
		// Releases WaitForEnd so the rank change shows only after this reply.
		hasGetEnd = true;
	}
	
	/// <summary>
	/// Builds the battle from _townBattleStart after its scene loads. It replaces the camera,
	/// clears characters and all three lists, and spawns one town object per snapshot entry. It
	/// then waits in kWaitStart with the enemy info shown.
	/// </summary>
	public	void	TownBattleSceneLoadComplete()
	{
		GlobalTable.PreloadEffect();
		
		_mainCameraObj = Camera.main.gameObject;
		
		Destroy( _mainCameraObj );
		
		GameObject prefab	= ResourceManager.Instance.RetrieveObject< GameObject >( "resources/camera/BattleMainCamera" );
		
		
		_mainCameraObj = (GameObject)Instantiate( prefab, new Vector3( 0, 0, 0 ), new Quaternion( 0,0,0,0 ));

		Camera.main.nearClipPlane = 3;
		
		_mainCameraAni = _mainCameraObj.GetComponentInChildren< Animation > ();

		CharacterManager.Instance.ClearCharacter();

		_townObjList.Clear();
		_townObjDestoryInfoList.Clear();
		_townHeroCharaters.Clear();
		
		prefab	= ResourceManager.Instance.RetrieveObject< GameObject >( "Resources/Arts/Effect/UI_Targeting/fx_move_point" );

		_moveTargetEffect = (GameObject)Instantiate( prefab );
		_moveTargetEffect.SetActive( false );

		for( int i= 0; i < _townBattleStart.town_objects.Length; ++i)
		{
			CreateTownObject( _townBattleStart.town_objects[ i ] );
		}
		
		// kWaitStart leaves the guardian loop and timer off until PlayStart.
		State = TownBattleState.kWaitStart;
		
		TownBattleUI.Instance.UpdateDestroyCountLabel();
		
		TownBattleEnemmyInfoUI.Instance.Show();
		_bFirstUpdate = false;
	}
	
	/// <summary>
	/// Instantiates the object's prefab at the position slot given by town_place_index and wraps it
	/// in a TownObjectCharacter. It then registers it with CharacterManager, _townObjList and a new
	/// destroy entry keyed by the same uid.
	/// </summary>
	void	CreateTownObject( TownObjectInfo info )
	{
		string file_path = "Resources/Arts/Town/Objects/" + info.tableData.DataCode;
		
		GameObject prefab = ResourceManager.Instance.RetrieveObject< GameObject >( file_path );
		
		GameObject summonPositionObj = TownPositionInfo.Instance.TownObjectPositionObj[ info.town_place_index ];
		
		GameObject townObj = (GameObject) Instantiate( prefab, summonPositionObj.transform.position, summonPositionObj.transform.rotation);
		
		TownObjectCharacter townObjChracter = townObj.AddComponent< TownObjectCharacter >();
		
		townObjChracter.LoadTownObject( info );
		
		if( (int)info.tableData.TownObjectType > 0 && (int)info.tableData.TownObjectType < 7 )
		{
			// Labels start at zero points lost out of the object's total.
			TownBattleUI.Instance.UpdateMaterialLabel( info.tableData.TownObjectType, 0, (int)townObjChracter._totalPoint );
		}
		
		// Group ID is uid+1, the same value CreateTownHero gives this object's guards, so the
		// object and its guards share a group.
		townObjChracter._groupID = info.uid+1;
		
		CharacterManager.Instance.AddCharacter( townObjChracter );
		
		_townObjList.Add( townObjChracter );
		
		// Only uid is set; the rate and point start at the type's defaults until GetPoint fills
		// them.
		DestroyTownObjectInfo destroyTownInfo = new DestroyTownObjectInfo();
		destroyTownInfo.uid = info.uid;
		
		_townObjDestoryInfoList.Add( destroyTownInfo );
	}
		/// <summary>
		/// False after every load, so the first camera update copies the character rotation
		/// directly.
		/// </summary>
		bool _bFirstUpdate = false;
	/// <summary>
	/// Acts only during a town battle: it handles the back key and click orders, hides the move
	/// marker, and places the follow camera.
	/// </summary>
	void	LateUpdate()
	{
		if( BattleManager.Instance == null ||
			BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kTownBattle ||
			PlayerManager.Instance == null || Main.Instance == null )
		{
			return;
		}
		//AndroidBackButton
		if(Input.GetKeyUp( KeyCode.Escape)){

			if( TownBattleUI.Instance != null && TownBattleUI.Instance.gameObject.activeSelf == true){

				// Back is handled only when no active tutorial UI is showing.
				if((TutorialUI.Instance == null || TutorialUI.Instance.gameObject.activeSelf == false) ){
					TownBattleUI.Instance.OnBackButtonClick();
				}
			}

		}

		//-------------------------------------------------
		//	User Input
		//-------------------------------------------------
		if( BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle &&
		   Main.Instance.onLeftButtonDown == true &&
		   State == TownBattleState.kPlaying)
		   {		   
				Character playCharacter = PlayerManager.Instance.GetPlayCharacter();
				
				if( playCharacter == null || playCharacter._currentState == null )
					return;
				
				// Clicks are ignored while the player is using a skill, dead, stunned, knocked
				// back or moving back.
				if( playCharacter._currentState.StateType == CharacterStateType.eSkill
				   || playCharacter._currentState.StateType == CharacterStateType.eDead
				   || playCharacter._currentState.StateType == CharacterStateType.eStun
				   || playCharacter._currentState.StateType == CharacterStateType.eKnockBack
				   || playCharacter._currentState.StateType == CharacterStateType.eMoveBack 
				   )
				{
					return;
				}
			
				RaycastHit hit;
				
				Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
				
				// The return value is ignored; a miss leaves hit.collider null, which the next
				// check catches.
				Physics.Raycast( ray, out hit );
					
				if( hit.collider == null )
				{
					return;
				}
				
				Character character = hit.collider.GetComponent< Character >();
				
				
				// A click on non-character ground moves the player there and shows the marker. A
				// click on an enemy sets it as target and attacks; a friendly character does
				// nothing.
				if( hit.point != Vector3.zero )
				{
					if( character == null )
					{
						if( PlayerManager.Instance.GetPlayCharacter() != null )
						{
							PlayerManager.Instance.GetPlayCharacter().MoveToPoint( hit.point );
							PlayerManager.Instance.GetPlayCharacter().ChangeState( CharacterStateType.eMove );
							PlayerManager.Instance.GetPlayCharacter()._target = null;
						}
						
						if(_moveTargetEffect){
							_moveTargetEffect.SetActive( true );
							_moveTargetEffect.transform.position = hit.point;
						}
					}
					else
					{
						if( character._isEnemy == true )
						{
							PlayerManager.Instance.GetPlayCharacter()._target = character;
							PlayerManager.Instance.GetPlayCharacter().ChangeState( CharacterStateType.eAttack );
						}
					}
		
				}
		}
		// The marker hides once the button has been up for more than half a second of real time.
		if(Main.Instance.onLeftButtonDown == false && Time.realtimeSinceStartup - Main.Instance._mouseUpStartTime > 0.5f && _moveTargetEffect)
		{
			_moveTargetEffect.SetActive(false);
		}
		//-------------------------------------------------
		//	카메라 위치 조정
		//-------------------------------------------------
		if( PlayerManager.Instance != null && 
		   PlayerManager.Instance.GetPlayCharacter() != null )
		{
			// The first frame after a load takes the character's rotation directly.
			if(_bFirstUpdate == false){
				_bFirstUpdate = true;
				_lastCameraRotation = PlayerManager.Instance.GetPlayCharacter().transform.localRotation;
			}
			else if((Main.Instance && Main.Instance.onLeftButtonDown == false)){
				_lastCameraRotation = Quaternion.Lerp( _lastCameraRotation
					                               , PlayerManager.Instance.GetPlayCharacter().transform.localRotation
					                               , Time.deltaTime * _cameraSpeed  );
				}

			// The offset (0, -0.5, _cameraZoom) is rotated by the smoothed rotation and added to
			// the character's position.
			Vector3 angle = (_lastCameraRotation * new Vector3( 0, -0.5f, _cameraZoom ) + PlayerManager.Instance.GetPlayCharacter().transform.localPosition);
			
			angle.y += _cameraY;
			
			if( _mainCameraObj != null )
			{
				_mainCameraObj.transform.rotation = _lastCameraRotation;
				
				_mainCameraObj.transform.position = angle;
			
				// LookAt runs after placement, so the final aim always points at the character.
				_mainCameraObj.transform.LookAt( PlayerManager.Instance.GetPlayCharacter().transform.localPosition);
			}
		}
	}

	void	Update()
	{
		// Player death during play ends the battle; the state guard in TownBattleEnd keeps this
		// from repeating each frame.
		if( State == TownBattleState.kPlaying &&
		    PlayerManager.Instance.GetPlayCharacter() && 
			PlayerManager.Instance.GetPlayCharacter()._bDead )
		{
			TownBattleEnd();
		}
	}
	
	/// <summary>
	/// Hides the battle UI, stops music and shows the result screen; the kEnd assignment stops the
	/// guardian loop again.
	/// </summary>
	IEnumerator	ShowTownBattleEnd()
	{
		TownBattleUI.Instance.HideTownBattleUI();
		
		SoundManager.Instance.MusicStop();
		
		TownBattleResultUI.Instance.Show();
		
		State = TownBattleState.kEnd;
		
		yield break;
	}
	
	public	void	PlayEndAnimation()
	{
		PlayCameraAni( "Shake_TownBattle_Finish" );
	}
	
	/// <summary>
	/// Passes only from kPlaying or kPause, and setting kEnd blocks later calls. StopAllCoroutines
	/// stops the countdown, guardian loop and WaitStart before the result coroutine starts.
	/// </summary>
	public	void	TownBattleEnd()
	{
		if( State == TownBattleState.kPlaying || State == TownBattleState.kPause )
		{
			StopAllCoroutines();
			
			CharacterManager.Instance.SetAllStop();
			
			State = TownBattleState.kEnd;
			
			StartCoroutine( "ShowTownBattleEnd" );
		}
	}
	
	//--------------------------------
	//	CheckTownBattleClear()	
	//	
	//--------------------------------
	public	bool	CheckTownBattleClear()
	{
		// Never cleared during the scenario tutorial. Otherwise it is true only when every town
		// object is dead, which an empty list also satisfies.
		if( ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay == true )
		{
			return false;
		}
		
		for( int i = 0; i < _townObjList.Count; ++i )
		{
			if( _townObjList[ i ].IsDead == false )
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Counts entries at exactly 100 and compares them with the PlunderWin note, raised by 4 in
	/// PvE. Example: a note of 3 needs 3 objects destroyed in a normal battle and 7 in PvE.
	/// </summary>
	public	bool	IsWin()
	{
		int matTotalCount = 0; 
		for( int i = 0; i < _townObjDestoryInfoList.Count; ++i )
		{
			if(_townObjDestoryInfoList[i].destroy_rate == 100)
			{
				matTotalCount++;
			}
		}

		if(TownBattleModeUI.Instance.IsPve){
			kTownBattleWinDestroyCount = Table<GlobalTableData>.GetProperty( "PlunderWin" ).Note + 4;

		}else{
			kTownBattleWinDestroyCount = Table<GlobalTableData>.GetProperty( "PlunderWin" ).Note;
		}
		
		if( matTotalCount >= kTownBattleWinDestroyCount )
		{
			return true;
		}

		
		return false;
	}
	
	public	int		DestroyObjectCount()
	{
		int matTotalCount = 0; 
		for( int i = 0; i < _townObjDestoryInfoList.Count; ++i )
		{
			if(_townObjDestoryInfoList[i].destroy_rate == 100)
			{
				matTotalCount++;
			}
		}
		
		return matTotalCount;
	}
		
	/// <summary>
	/// Linear search returning the first entry with the uid, or null.
	/// </summary>
	private	DestroyTownObjectInfo	GetDestroyObjInfo( int uid )
	{
		for( int i = 0 ; i < _townObjDestoryInfoList.Count; ++i )
		{
			if( _townObjDestoryInfoList[ i ].uid == uid )
			{
				return _townObjDestoryInfoList[ i ];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Spawns one enemy guardian. Rare ones always use response slot 4; others use the current
	/// summonPos, so destroyed gates move where later guardians appear. The level passed is
	/// castleLevel minus the table's BattleLevel. A missing prefab spawns nothing.
	/// </summary>
	void	CreateGuardian( GuardianTableData talbeData )
	{		
		string file_path = ResourceManager.CharacterPath() + talbeData.DataCode;
		GameObject prefab = ResourceManager.Instance.RetrieveObject< GameObject >( file_path );
		
		GameObject summonPositionObj = null;
		if( talbeData.Rare )
		{
			summonPositionObj = TownPositionInfo.Instance.ResponsePositionObj[ 4 ];
		}
		else
		{
			summonPositionObj = TownPositionInfo.Instance.ResponsePositionObj[ summonPos ];
		}
		
		if( prefab !=  null )
		{
			prefab = (GameObject) Instantiate( prefab, summonPositionObj.transform.localPosition, summonPositionObj.transform.rotation );
		
			GuardianCharacter guardian = prefab.AddComponent< GuardianCharacter >();
		
			guardian.LoadGuardian( talbeData, _townBattleStart.castleLevel - talbeData.BattleLevel);
		
			// Group -1 sets guardians apart from town objects and their heroes, which use uid+1.
			guardian._groupID = -1;
		
			guardian._isAutoSkill = true;
		
			guardian._bAuto = true;
		
			guardian._isEnemy = true;
		
			CharacterManager.Instance.AddCharacter( guardian );
		}
	}
	
	/// <summary>
	/// Spawns one defending hero near the pet slot of the object it guards. It copies the
	/// defender's point and guild bonuses, sets fetter rates and full hero data, then files it
	/// under the object type in _townHeroCharaters.
	/// </summary>
	void	CreateTownHero( TownObjectInfo town_object_info, Town_Battle_HeroInfo town_battle_heroinfo, Town_Battle_SomeoneHero_Info someone_info , HeroTableData[] alldata)
	{
		HeroTableData tableData = HeroTable.GetProperty( town_battle_heroinfo.hero_table_id );
		
		if( tableData != null )
		{
			string file_path = ResourceManager.CharacterPath() + tableData.DataCode;
			
			GameObject prefab = ResourceManager.Instance.RetrieveObject< GameObject >( file_path );
			
			GameObject summonPositionObj = TownPositionInfo.Instance.PetPositionObj[ town_object_info.town_place_index ];
			if( prefab !=  null )
			{
				// Random.Range with ints excludes its maximum, so x and z each move by -3.00 to
				// 2.99 units.
				prefab = (GameObject) Instantiate( prefab, summonPositionObj.transform.localPosition + new Vector3( Random.Range( -300, 300 ) / 100f , 0 , Random.Range( -300, 300 ) / 100f ),summonPositionObj.transform.rotation );
			
				HeroCharacter hero = prefab.AddComponent< HeroCharacter >();
				
				hero.attackPoint = TownInfo.Instance.TownBattleSomeoneHero.attackPoint;
				hero.defencePoint = TownInfo.Instance.TownBattleSomeoneHero.defencePoint;
				hero.hpPoint = TownInfo.Instance.TownBattleSomeoneHero.hp;

				hero.GuildAttackLevel = TownInfo.Instance.TownBattleSomeoneHero.GuildAttackLevel;
				hero.GuildDefenceLevel = TownInfo.Instance.TownBattleSomeoneHero.GuildDefenceLevel;
				hero.GuildHpLevel = TownInfo.Instance.TownBattleSomeoneHero.GuildHpLevel;

				// Fetter rates are computed against every listed defending hero; elements 0, 1 and
				// 2 go to attack, defense and HP on both the hero and its info.
				int [] tf = HeroInven.Instance.GetOtherHeroFetterRate (tableData, alldata);
				hero.FetterAtkRate = town_battle_heroinfo.FetterAtkRate = tf[0];
				hero.FetterDefRate = town_battle_heroinfo.FetterDefRate = tf[1];
				hero.FetterHpRate =  town_battle_heroinfo.FetterHpRate = tf[2];

				NativeDebug.LogError("hero id :"+tableData.ID +" atk : "+tf[0]+" def : "+tf[1]+"  hp :  " +tf[2] );


				hero._isEnemy = true;
				
				hero.SetHeroData( 
					tableData
					, town_battle_heroinfo.hero_level
					, town_battle_heroinfo.hero_enchant
					, town_battle_heroinfo.breakLevel
					, town_battle_heroinfo.weapon_info
					, town_battle_heroinfo.armor_info
					, town_battle_heroinfo.accessory_info
					, town_battle_heroinfo.shieldInfo
					, town_battle_heroinfo.helmetInfo
					, town_battle_heroinfo.shoesInfo
					, town_battle_heroinfo.necklaceInfo
					, town_battle_heroinfo.ringInfo
					, town_battle_heroinfo.braceletInfo
				, town_battle_heroinfo.hero_attribute_item_table_id
				, town_battle_heroinfo.skill_list
				, town_battle_heroinfo.attribute_info
				, town_battle_heroinfo.SpecializeData );
				
				
				hero.SetDefaultState( CharacterStateType.eIdle );
				
				hero._groupID = town_object_info.uid+1;
				
				hero._isAutoSkill = true;
				
				hero._bAuto = true;

				Town_Battle_SomeoneHero getHeroes = null;
				
				// The first hero for a type creates the group; later ones join it.
				if(_townHeroCharaters.TryGetValue((TownObjectTypeEnum)someone_info.town_object_type, out getHeroes))
				{
					getHeroes.heroes.Add(hero);
				}
				else
				{
					getHeroes = new Town_Battle_SomeoneHero();
					getHeroes.town_object_type = (TownObjectTypeEnum)someone_info.town_object_type;
					getHeroes.heroes.Add(hero);
					_townHeroCharaters.Add((TownObjectTypeEnum)someone_info.town_object_type, getHeroes);
				}
				
				CharacterManager.Instance.AddCharacter( hero );
			}
		}
	}
		
	/// <summary>
	/// Ticks once per scaled second while running and does nothing during the scenario tutorial.
	/// Summon timestamps live on the guardian entries, so restarting the coroutine resets no
	/// timers.
	/// </summary>
	IEnumerator		SummonGuardian()
	{
		if( ScenarioTutorialManager.Instance != null
		   && ScenarioTutorialManager.Instance._isScenarioTutorialPlay == true )
		{
			yield break;
		}
		
		while( true )
		{
			if( State == TownBattleState.kPlaying && 
			   TownInfo.Instance.EnemmyGuardianList !=  null && 
			   TownInfo.Instance.EnemmyGuardianList.guardian_list != null )
			{
			
				for( int i = 0; i < TownInfo.Instance.EnemmyGuardianList.guardian_list.Length; ++i )
				{
					if( TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ] != null )
					{
						// Guardians marked as upgraded are never summoned.
						if( TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ].is_upgrade == false )
						{
							// Rare guardians spawn once, on the first tick that finds
							// lastSummonTime at 0.
							if( TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ]._tableData.Rare )
							{
								if( TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ].lastSummonTime == 0)
								{
									TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ].lastSummonTime = Time.realtimeSinceStartup;
									CreateGuardian( TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ]._tableData );
								}
							}
							else if( ( Time.realtimeSinceStartup - TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ].lastSummonTime ) * Time.timeScale > TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ]._tableData.SummonTime / 100f )
							{
								// Non-rare guardians respawn when real seconds since the last
								// summon, times timeScale, exceed SummonTime/100. A SummonTime of
								// 1000 means 10 s, or 5 real seconds at double speed. Starting
								// from 0, each spawns on the first tick once that long has passed
								// since startup.
								TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ].lastSummonTime = Time.realtimeSinceStartup;
								CreateGuardian( TownInfo.Instance.EnemmyGuardianList.guardian_list[ i ]._tableData );
							}
						}
					}
				}
			}
			
			yield return new WaitForSeconds( 1f );
		}
	}
	
	public	void	StopTownBattle()
	{
		// Ends the battle and puts every character in eWait.
		Instance.TownBattleEnd();
		CharacterManager.Instance.SetAllCharacterState( CharacterStateType.eWait );
	}

	public	void	StopTownBattleCancel(){
		// Returns to kPlaying, which restarts the guardian loop, and restores the characters'
		// previous states.
		State = TownBattleState.kPlaying;
		CharacterManager.Instance.SetAllCharacterPrevState();
		CharacterManager.Instance.SetAllCharacterWaitFree();
	}

	/// <summary>
	/// Returns the info of the first object of the given type, or null.
	/// </summary>
	private	TownObjectInfo	GetTownObjectCharacterFromType( TownObjectTypeEnum town_object_type )
	{
		for( int i = 0; i < _townObjList.Count; ++i )
		{
			if( _townObjList[ i ].Info.tableData.TownObjectType == town_object_type )
			{
				return _townObjList[ i ].Info;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Fetches the camera Animation once if it wasn't cached at load.
	/// </summary>
	public	void	PlayCameraAni( string aniName )
	{
		if( _mainCameraAni == null )
			_mainCameraAni  = _mainCameraObj.GetComponentInChildren< Animation > ();
		
		_mainCameraAni.Play( aniName );
	}
	
	/// <summary>
	/// Refetches the Animation on every call while a camera object exists.
	/// </summary>
	public	bool	IsPlayCameraAni()
	{
		if( _mainCameraObj != null )
			_mainCameraAni = _mainCameraObj.GetComponentInChildren< Animation > ();
		
		if( _mainCameraAni != null )
		{
			return _mainCameraAni.isPlaying;
		}
		
		return false;
	}
	
	public	bool	IsPlayCameraAni( string aniName )
	{
		if( _mainCameraAni == null )
			_mainCameraAni  = _mainCameraObj.GetComponentInChildren< Animation > ();
		
		if( _mainCameraAni != null )
		{
			return _mainCameraAni.IsPlaying( aniName );
		}
		
		return false;
	}
	
	/// <summary>
	/// Linear search over the snapshot's object list; null without a snapshot or match.
	/// </summary>
	public	TownObjectInfo	GetTownObjectInTownBattleStart( int uid )
	{
		if( _townBattleStart == null )
		{
			return null;
		}
		
		for( int i = 0; i < _townBattleStart._town_objects.Length; ++i )
		{
			if( _townBattleStart._town_objects[ i ].uid == uid )
			{
				return _townBattleStart._town_objects[ i ];
			}
		}
		
		return null;
	}

	public void BuyKey()
	{
		if( ShopUI.Instance != null )
		{
			ShopUI.Instance.OnClickTopKeyButton();
		}	
	}
	
	private	void	StopCancel()
	{
		TownBattleUI.Instance.StopCancel();
	}
	
	private	void	StartPveTownBattle()
	{
		Debug.Log( "开始pve战斗" );
	}
	
	//--------------------------------
	//	SendTownBattleQuestStart()	
	//	
	//--------------------------------
	public	void	SendTownBattleQuestStart()
	{
		// A quest index of 0 means nothing is selected: nothing is sent and the UI stays as it is.
		// Otherwise the PvE start request goes out, and the top info and mode UIs are hidden
		// behind the connect indicator.
		int[] ports = null;
		if(HeroUIStateTownBattle.Instance != null)
		{
			ports = System.Array.FindAll(HeroUIStateTownBattle.Instance.GetSelectPortion(), (int portion) => portion != 0);
		}
		
		if( TownBattlePveUI.Instance.CurSelectQuestIndex != 0 )
		{
			CPacket packet = new CPacket();
			
			C2S_Town_Pve_Start bson = new C2S_Town_Pve_Start();
			bson.portion_uids = ports;
			bson.QuestID = TownBattlePveUI.Instance.CurSelectQuestIndex;
			
			packet.AddBsonPacket( bson, PacketType.Town_Pve_Start );
			
			ClientSocket.Instance.SendPacketWaitRequest( packet );
		}
		else
		{
			return;
		}
		
		if( TopInfoUI.Instance != null )
		{
			TopInfoUI.Instance.Hide();
		}
		
		TownBattleModeUI.Instance.Hide();
		
		ConnectUI.Instance.Show();
	}
	
	//--------------------------------
	//	Recv_S2C_Town_Pve_Start()	
	//	
	//--------------------------------
	private	void	Recv_S2C_Town_Pve_Start( CPacket packet )
	{
		// Copies the PvE reply into the shared snapshot so the guardian and hero stat code work
		// unchanged. On success it loads the scene of town table 1001 in the kTownPve loading
		// state.
		ConnectUI.Instance.Hide();
		TownPveStart = packet.GetBsonPacket< S2C_Town_Pve_Start >();
		
		if( _townBattleStart == null )
		{
			_townBattleStart = new S2C_Town_Battle_Start();
		}
		_townBattleStart.town_battle_start_result = TownPveStart.result;
		_townBattleStart.town_table_id = TownPveStart.town_table_id;
		_townBattleStart.town_objects = TownPveStart.town_objects;
		_townBattleStart.level = TownPveStart.level;
		// 패킷 리턴
		switch( ( TownBattleStartResult ) _townBattleStart.town_battle_start_result )
		{
			case TownBattleStartResult.kSuccess :
				TownTableData tableData = Table< TownTableData >.GetProperty( 1001 );
			
				if( tableData != null )
				{
					Reset();
					LoadingUI.Instance.LoadSecene( tableData.BGSceneName, LoadingUI.LoadingUIState.kTownPve );
				
					if ( HeroUIManager.Instance != null && HeroUIStateTownBattle.Instance != null )
					{
						HeroUIStateTownBattle.Instance.HideAfterPacket();
					}

				}
				else
				{
					MessageBoxUI.Instance.PushMessageBox( InGameMessageTable.GetPropertyFromLanguage( "townBattleCantFindTownTable" ) );
					return;
				}
				break;
			case TownBattleStartResult.NotEnoughPP :
				NativeDebug.LogError( "the potion isn't enough" );
				break;
			default :
				MessageBoxUI.Instance.PushMessageBox( string.Format( "Error : [{0}]" ,_townBattleStart.town_battle_start_result.ToString() ) );
				break;
		}
	}
	
	//--------------------------------
	//	Send_Town_Battle_Quest_Play_Start()	
	//	
	//--------------------------------
	public	void	Send_Town_Battle_Quest_Play_Start()
	{
		if( TopInfoUI.Instance != null )
		{
			TopInfoUI.Instance.Hide();
		}
		// Clears both play-start packets, so PvE object kills show no gather-item popup unless one
		// is set later.
		_battlePlayStart = null;
		_dailyBattlePlayStart = null;
		
		TownInfo.Instance.Send_C2S_Guardian_List( _townBattleStart.uid );
	}
	
	//--------------------------------
	//	Recv_Town_Battle_Quest_Play_Start()	
	//	
	//--------------------------------
	private	void	Recv_Town_Battle_Quest_Play_Start( CPacket packet )
	{
		_battlePlayStart = null;
		_dailyBattlePlayStart = null;
		
		ConnectUI.Instance.Hide();
		TownInfo.Instance.Send_C2S_Guardian_List( _townBattleStart.uid );
		_battlePlayStart = packet.GetBsonPacket< S2C_Town_Battle_PlayStart >();
	}
	
	//--------------------------------
	//	TownBattlePveSceneLoadComplete()	
	//	
	//--------------------------------
	public	void	TownBattlePveSceneLoadComplete()
	{
		// PvE version of TownBattleSceneLoadComplete. It spawns objects from TownPveStart, hides
		// the battle UI and idles the clouds, then starts play at once through PveStart without an
		// enemy info screen.
		GlobalTable.PreloadEffect();
		
		_mainCameraObj = Camera.main.gameObject;
		
		Destroy( _mainCameraObj );
		
		GameObject prefab	= ResourceManager.Instance.RetrieveObject< GameObject >( "resources/camera/BattleMainCamera" );
		
		
		_mainCameraObj = (GameObject)Instantiate( prefab, new Vector3( 0, 0, 0 ), new Quaternion( 0,0,0,0 ) );

		Camera.main.nearClipPlane = 3;
		
		_mainCameraAni = _mainCameraObj.GetComponentInChildren< Animation > ();

		CharacterManager.Instance.ClearCharacter();

		_townObjList.Clear();
		_townObjDestoryInfoList.Clear();
		_townHeroCharaters.Clear();
		
		prefab	= ResourceManager.Instance.RetrieveObject< GameObject >( "Resources/Arts/Effect/UI_Targeting/fx_move_point" );

		_moveTargetEffect = (GameObject)Instantiate( prefab );
		_moveTargetEffect.SetActive( false );

		for( int i= 0; i < TownPveStart.town_objects.Length; ++i)
		{
			CreateTownObject( TownPveStart.town_objects[ i ] );
		}
		
		State = TownBattleState.kWaitStart;
		
		TownBattleUI.Instance.UpdateDestroyCountLabel();
		TownBattleUI.Instance.HideTownBattleUI();
		TownBattleUI.Instance.PlayCloudAni( "idle" );
		
		_bFirstUpdate = false;
		
		PveStart();
	}
	
	//--------------------------------
	//	PveStart()	
	//	
	//--------------------------------
	private	void	PveStart()
	{
		// Fills TownInfo's guardian list and defending hero list straight from the PvE start reply
		// instead of requesting them, then runs the shared PlayStart.
		_battlePlayStart = null;
		_dailyBattlePlayStart = null;
		
		ConnectUI.Instance.Hide();
		S2C_Guardian_List guardian = new S2C_Guardian_List();
		guardian.guardian_list = TownPveStart.guardian_list;
		TownInfo.Instance.EnemmyGuardianList = guardian;
		
		S2C_Town_Battle_SomeoneHero saharai = new S2C_Town_Battle_SomeoneHero();
		saharai.result = (int)TownBattleStartResult.kSuccess;
		saharai.someone_hero_list = TownPveStart.someone_hero_list;
		TownInfo.Instance.TownBattleSomeoneHero = saharai;
		
		PlayStart();
	}
	
	//--------------------------------
	//	Send_C2S_Town_Pve_End()	
	//	
	//--------------------------------
	public	void	Send_C2S_Town_Pve_End()
	{
		Time.timeScale = 1f;
		ConnectUI.Instance.Show();
		CPacket packet = new CPacket();
		
		C2S_Town_Pve_End bson = new C2S_Town_Pve_End();
		
		bson.QuestID = TownBattlePveUI.Instance.CurSelectQuestIndex;
		
		// One star per two destroyed objects, rounded down: 5 destroyed gives 2.
		bson.star = Instance.DestroyObjectCount() / 2;
		
		packet.AddBsonPacket( bson, PacketType.Town_Pve_End );
		
		ClientSocket.Instance.SendPacketWaitRequest( packet );
	}
	
	//--------------------------------
	//	Recv_C2S_Town_Pve_End()	
	//	
	//--------------------------------
	public	void	Recv_C2S_Town_Pve_End( CPacket packet )
	{
		ConnectUI.Instance.Hide();
		
		TownPveEnd = packet.GetBsonPacket< S2C_Town_Pve_End >();
		
		// Only result 0 shows the finish screen and ends the battle; other results are only
		// logged.
		if( TownPveEnd.result == 0 )
		{
			TownBattleUI.Instance.ShowTownBattleFinish();
			BattleManager.Instance.EndBattle();
		}
		else
		{
			NativeDebug.LogError( "town pve end error  is  : " + TownPveEnd.result );
		}
	}
	
	/// <summary>
	/// Starts WaitForEnd only when town battle info exists.
	/// </summary>
	public	void	Recv_Town_Battle_RankChange( CPacket packet )
	{
		S2C_Town_Battle_RankChange packetDate = packet.GetBsonPacket< S2C_Town_Battle_RankChange >();
		if(TownInfo.Instance.TownBattleInfoData != null)
		{
			StartCoroutine (WaitForEnd (packetDate.cur_rank_group));
		}
	}
	
	/// <summary>
	/// Waits frame by frame for the end reply, consumes the flag, then compares the stored group
	/// with the new one. A smaller new number, or a stored 0, plays level-up, a larger one plays
	/// level-down, and an equal one plays nothing. Example: stored 3 and new 2 play level-up with 2
	/// in the text.
	/// </summary>
	IEnumerator WaitForEnd(int rank_group)
	{
		while(hasGetEnd != true)
		{
			yield return new WaitForEndOfFrame();
		}
		
		hasGetEnd = false;
		if(TownInfo.Instance.TownBattleInfoData.cur_rank_group > rank_group || TownInfo.Instance.TownBattleInfoData.cur_rank_group == 0)
		{
			FightRatioUI.Instance.PlayNewAnimation(	string.Format(  InGameMessageTable.GetPropertyFromLanguage( "townbattlelevelup" ),rank_group ), true);
		}
		else if(TownInfo.Instance.TownBattleInfoData.cur_rank_group < rank_group)
		{
			FightRatioUI.Instance.PlayNewAnimation(	string.Format(  InGameMessageTable.GetPropertyFromLanguage( "townbattleleveldown" ),rank_group ), false);
		}
		
	}

	private	void	Recv_S2C_Town_Battle_UsePlacementHero( CPacket packet )
	{
		// Cleared before the result is read, so every outcome releases the wait.
		TownBattleUI.Instance._waitUseHeroSlot = false;
		S2C_Town_Battle_UsePlacementHero useHero = packet.GetBsonPacket< S2C_Town_Battle_UsePlacementHero >();
		Debug.Log("use hero result : " + useHero.result );
		switch( ( TownBattleUsePlacementHero )useHero.result )
		{
			case TownBattleUsePlacementHero.kSuccess :

				// On success, the first slot whose hero uid matches is marked used: in AdvQuestUI
				// for challenge, guild PvP and world boss battles, otherwise in TownBattleUI.
				if(BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge 
				   || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp
				   || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss )
				{
					for (int i = 0; i < AdvQuestUI.Instance._battleHeroSlotUI.Length; i++) {

						if(AdvQuestUI.Instance._battleHeroSlotUI[i]._info != null
						   && AdvQuestUI.Instance._battleHeroSlotUI[i]._info.uid == useHero.hero_uid)
						{
							AdvQuestUI.Instance._battleHeroSlotUI[i].UseHero();
							break;
						}
					}
				}
				else
				{
					for (int i = 0; i < TownBattleUI.Instance._townBattleHeroSlotUI.Length; i++) {
						
						if(TownBattleUI.Instance._townBattleHeroSlotUI[i]._info != null
						   && TownBattleUI.Instance._townBattleHeroSlotUI[i]._info.uid == useHero.hero_uid)
						{
							TownBattleUI.Instance._townBattleHeroSlotUI[i].UseHero();
							break;
						}
					}
				}
				break;

			// Only these two failures show a message; any other result does nothing.
			case TownBattleUsePlacementHero.kNotEnoughGem :
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
				break;
			case TownBattleUsePlacementHero.kMaxUse :
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kMaxUse"));
				break;
		}
	}
}
