/*
 * Runs one town building: its info record, its screen icon, and the hero, guardian and
 * invasion-boss characters spawned around it. SetTownObjectInfo stores the record, creates the
 * icon once by building type, then brings the spawned characters in line with HeroInven and
 * TownInfo. A tap goes through ClickTownObject's filters and, 0.3 seconds later, ClickEvent either
 * moves the building on the placement screen or opens its info window. Update shows or removes the
 * building effect from build_end_time_seconds and keeps the boss icon on the boss. The static
 * Instance and _isClicked are shared by every building.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TownObject : MonoBehaviour {

	/// <summary>
	/// Copied from info.uid in SetTownObjectInfo; ClickEvent passes it to ShowTownUI, which looks
	/// the record up again in TownInfo.
	/// </summary>
	public int				_townObjectUID;

	/// <summary>
	/// Static and shared, set only when a castle's icon is first created; it stays 0 until then.
	/// </summary>
	public static int RansomGold = 0;
	
	public TownObjectInfo	_info;
	
	/// <summary>
	/// Set by CreateInvasionBoss; RefreshInvasionBoss and OnDestroy destroy its object and clear
	/// it.
	/// </summary>
	private TownCharacter	townBoss;
	public TownCharacter	_townBoss
	{
		set				{ townBoss = value; }
		get				{ return townBoss; }
	}

	/// <summary>
	/// Heroes and guardians spawned for this building. SetTownObjectInfo adds missing ones and
	/// destroys stale ones.
	/// </summary>
	public List<TownCharacter>	_townCharacterList = new List<TownCharacter>();

	/// <summary>
	/// Boss icon under the lobby UI, created together with the boss.
	/// </summary>
	private GameObject		_townBossUI = null;

	/// <summary>
	/// One accepted tap blocks taps on every building until ClickEvent clears this.
	/// </summary>
	static bool				_isClicked = false;

    //건물 UI
    public TownObjectIcon _objectUI;

	/// <summary>
	/// Each Awake overwrites it, so with several buildings it points at the one that woke last.
	/// </summary>
	public static TownObject Instance;

	void Awake() 
	{
		Instance = this;
	}

	void OnEnable()
	{
		// Disabling the object stops a pending ClickEvent, which would leave the lock set;
		// re-enabling frees it.
		_isClicked = false;
	}

	void OnDestroy ()
	{
		// Characters are instantiated without a parent and the icons sit under the lobby UI, so
		// none of them go away with this object unless destroyed here.
		for (int i = 0; i < _townCharacterList.Count; i++)
		{
			if (_townCharacterList[i] != null && _townCharacterList[i].gameObject != null)
				Destroy(_townCharacterList[i].gameObject);
		}
		_townCharacterList.Clear();

		if (_objectUI != null)
		{
			Destroy(_objectUI.gameObject);
			_objectUI = null;
		}

		if (_townBossUI != null)
		{
			Destroy(_townBossUI.gameObject);
			_townBossUI = null;
		}

		if (_townBoss != null)
		{
			Destroy(_townBoss.gameObject);
			_townBoss = null;
		}
	}

	public void PlayAnimation(string aniName)
	{
		StartCoroutine(PlayAni(aniName));
	}

	/// <summary>
	/// Plays the clip, polls until it stops, then falls back to "idle"; without an Animation
	/// component it does nothing.
	/// </summary>
	IEnumerator PlayAni(string aniName)
	{
		Animation ani = gameObject.GetComponent<Animation>();
		if (ani)
		{
			ani.Play(aniName);
			
			while (ani.IsPlaying(aniName))
				yield return new WaitForSeconds(0.01f);

			ani.Play("idle");
		}

		yield break;
	}

	public bool IsPlayingAni(string aniName)
	{

		Animation ani = gameObject.GetComponent<Animation>();
		if (ani)
		{
			return ani.IsPlaying(aniName);
		}
		return false;
	}

	GameObject _buildingEffect = null;
	
	/// <summary>
	/// Gates get the gate effect only; other buildings also play "construction". The effect is
	/// created once. If loading fails the field stays null, and Update calls this again on the next
	/// frame.
	/// </summary>
	public void AddBuildingEffect()
	{
		//!< 리모델링 이펙트
		string path = string.Empty;
		if (_info.tableData.TownObjectType == TownObjectTypeEnum.kGate1 ||
		    _info.tableData.TownObjectType == TownObjectTypeEnum.kGate2 ||
		    _info.tableData.TownObjectType == TownObjectTypeEnum.kGate3 ||
		    _info.tableData.TownObjectType == TownObjectTypeEnum.kGate4)
		{
			path = "Resources/Arts/Effect/fx_Town/fx_town_remodeling_gate";
		}
		else 
		{
			path = "Resources/Arts/Effect/fx_Town/fx_town_remodeling_building";
			gameObject.animation.Play("construction");
		}

		if (_buildingEffect == null)
		{
			GameObject effGo = null;
			effGo = ResourceManager.Instance.RetrieveObject<GameObject>(path);
			if (effGo != null)
			{
				// AddChild parents the effect under this building so it moves with it.
				_buildingEffect = NGUITools.AddChild(gameObject, effGo);

			}	
		}
	}
	
	/// <summary>
	/// The field is not cleared; after Destroy, Unity's null check on the field holds from the next
	/// frame, so Update stops calling this.
	/// </summary>
	public void RemoveBuildingEffect()
	{
		if (_buildingEffect != null )
		{
			Destroy(_buildingEffect);
		}

		StopCoroutine(PlayFinish());
		StartCoroutine(PlayFinish());
	}

	/// <summary>
	/// Castles skip the finish animation. Others wait for the lobby screen, play "finish", wait for
	/// it to end, then return to "idle".
	/// </summary>
	IEnumerator PlayFinish()
	{
		if (_info != null && _info.tableData.TownObjectType != TownObjectTypeEnum.kCastle)
		{
			// Polls every 0.1 seconds, so the finish plays only once the lobby is shown again.
			while (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownLobby)
				yield return new WaitForSeconds(0.1f);

			PlayAnimation("finish");
			while (IsPlayingAni("finish"))
				yield return new WaitForSeconds(0.1f);

			gameObject.animation.Play("idle");
		}
	}

	/// <summary>
	/// Created once; a failed load leaves the field null so a later call retries.
	/// </summary>
	public void AddSelectEffect()
	{
		string path = "Resources/Arts/Effect/fx_Town/fx_town_select";
		if (_selectEffect == null)
		{
			GameObject effGo = null;
			effGo = ResourceManager.Instance.RetrieveObject<GameObject>(path);
			if (effGo != null)
			{
				_selectEffect = NGUITools.AddChild(gameObject, effGo);
				
			}	
		}
	}
	
	/// <summary>
	/// The field is not cleared; Unity's null check on it holds after the object is destroyed, so a
	/// later AddSelectEffect makes a new one.
	/// </summary>
	public void RemoveSelectEffect()
	{
		
		if (_selectEffect != null)
		{
			Destroy(_selectEffect);
		}
	}

	GameObject _selectEffect = null;
	
	public void ClickTownObject()
	{
		// The lock is set only once the checks below let the tap through, so a rejected tap
		// leaves later taps free.
		if (_isClicked)
			return;

		// The placement screen takes taps too: ClickEvent moves the picked building here.
		if (TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownLobby && TopInfoUI.Instance._state != TopInfoUI.TopInfoUIState.kTownPlaceUI)
			return;
		
		// Taps are ignored while any of these windows is open.
		if (MessageBoxUI.Instance != null && MessageBoxUI.Instance.gameObject.activeSelf)
			return;

		if (ChattingUI.Instance != null && ChattingUI.Instance._chatWindows[0].activeSelf)
			return;

		if (GameOptionsUI.Instance != null && GameOptionsUI.Instance.gameObject.activeSelf)
			return;
		
		if (TownCastleInfoUI.Instance != null && TownCastleInfoUI.Instance.gameObject.activeSelf)
			return;

		if (TownGateInfoUI.Instance != null && TownGateInfoUI.Instance.gameObject.activeSelf)
			return;
		
		if (TownObjectUpgradeUI.Instance != null && TownObjectUpgradeUI.Instance.gameObject.activeSelf)
			return;
		
		if (TownObjectInfoUI.Instance != null && TownObjectInfoUI.Instance.gameObject.activeSelf)
			return;

		// A playing "damage" clip rejects the tap; a building without an Animation component skips
		// this check and the touch clip.
		Animation ani = gameObject.GetComponent<Animation>();
		if (ani)
		{
			if (ani.IsPlaying("damage"))
				return;
			PlayAnimation("touch");
		}

		_isClicked = true;

		// Shown for the 0.3 second delay and hidden again in ClickEvent.
		if (ConnectUI.Instance != null)
			ConnectUI.Instance.Show();

		// Stopping by name works because the coroutine is started by name, so a new tap restarts
		// the delay.
		StopCoroutine("ClickEvent");
		StartCoroutine("ClickEvent");
	}

	IEnumerator ClickEvent()
	{
		yield return new WaitForSeconds(0.3f);

		if (ConnectUI.Instance != null)
			ConnectUI.Instance.Hide();
		
		_isClicked = false;
		
		if (TownObjectPlacementUI.Instance.gameObject.activeSelf)
		{
			// Only types whose integer value is 1 to 5 can be moved; others get a message.
			if ((int)_info.tableData.TownObjectType > 0 && (int)_info.tableData.TownObjectType < 6)
				TownObjectPlacementUI.Instance.ChangePosition(_info.town_place_index);
			else
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Not_Placement_TownObject"));
		}
		else
		{
			// Passes the uid, so the record shown is the one TownInfo holds now.
			ShowTownUI(_townObjectUID);
			Animation ani = gameObject.GetComponent<Animation>();
			if (ani)
			{
				ani.Play("idle");
			}
		}
	}

	/// <summary>
	/// Looks up the record by uid and refuses it while the account level is below its AccountLevel.
	/// For AccountLevel 21 and level 20, the message is formatted with 21. Otherwise the castle,
	/// integer types 8 to 11, and the rest each open their own window.
	/// </summary>
	public void ShowTownUI(int index)
	{
		TownObjectInfo townObjectInfo = TownInfo.Instance.GetTownObjectInfo(index);
		if (townObjectInfo.tableData.AccountLevel > UserInfo.Instance.UserInfoData.accountInfo.level)
		{
			MessageBoxUI.Instance.PushMessageBox(
				string.Format(InGameMessageTable.GetPropertyFromLanguage("GateOpenMessage"), 
			              	  townObjectInfo.tableData.AccountLevel));
		}
		else
		{
			if (townObjectInfo.tableData.TownObjectType == TownObjectTypeEnum.kCastle)
			{
                TownCastleInfoUI.Instance.Show(townObjectInfo);
			}
			else if ((int)townObjectInfo.tableData.TownObjectType >= 8 && (int)townObjectInfo.tableData.TownObjectType <= 11)
			{
                TownGateInfoUI.Instance.Show(townObjectInfo);
			}
			else
			{
                TownObjectInfoUI.Instance.Show(townObjectInfo);
			}
		}
	}

	/// <summary>
	/// Plays "damage", which also blocks taps while it runs, sends the save request for this
	/// building's uid and hides the save icon without waiting for a reply.
	/// </summary>
	public void PlaySaveAnimation()
	{
		Animation ani = gameObject.GetComponent<Animation>();
		if (ani)
		{
			PlayAnimation("damage");
		}

		CPacket sendPacket = new CPacket();
		C2S_Town_Object_SavePoint sendData = new C2S_Town_Object_SavePoint();
		sendData.uid = _info.uid;
		sendPacket.AddBsonPacket(sendData, PacketType.Town_Object_SavePoint);
		ClientSocket.Instance.SendPacket(sendPacket);

		_objectUI.HideSaveIcon();
	}

	/// <summary>
	/// Null is ignored. It may be called again with new info: the icon is kept and only the
	/// characters change.
	/// </summary>
	public void SetTownObjectInfo(TownObjectInfo info)
	{
		if (info == null)
			return;

		_info = info;
		_townObjectUID = info.uid;

		if (_objectUI == null)
		{
			GameObject uiObj = null;
			// A type with no case leaves uiObj null, so the building gets no icon.
			switch (_info.tableData.TownObjectType)
			{
			case TownObjectTypeEnum.kTree:		///<! 마을 대나무 농장 
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Wood);
				break;
				
			case TownObjectTypeEnum.kSkin:		///<! 마을 염색소
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Leather);
				break;
				
			case TownObjectTypeEnum.kMine:		///<! 마을 광산 
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Mineral);
				break;
				
			case TownObjectTypeEnum.kMagic:		///<! 마을 보석 연구소 
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Mana);
				break;
				
			case TownObjectTypeEnum.kForge:		///<! 마을 용광로 
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Iron);
				break;
				
			case TownObjectTypeEnum.kCastle:	///<! 마을 성 
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Coin);
				RansomGold = _info.tableData.RansomGold;
				break;
				
			case TownObjectTypeEnum.kGate1:		///<! 마을 던전 입구 Lv1
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Gate_0);
				break;
				
			case TownObjectTypeEnum.kGate2:		///<! 마을 던전 입구 Lv21
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Gate_1);
				break;
				
			case TownObjectTypeEnum.kGate3:		///<! 마을 던전 입구 Lv31
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Gate_2);
				break;
				
			case TownObjectTypeEnum.kGate4:		///<! 마을 던전 입구 Lv41
				uiObj = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, LinkObjects.Instance.TownObjectIcon_Gate_3);
				break;
			}

			if (uiObj != null)
				_objectUI = uiObj.GetComponent<TownObjectIcon>();

			// Strips the "(Clone)" suffix Unity adds to instantiated names.
			if(_objectUI != null)
				_objectUI.name = _objectUI.name.Replace("(Clone)", string.Empty);
		}
		
		//무장
		int[] heroUID = HeroInven.Instance.GetPlaceHerosFromTownObjectType(_info.tableData.TownObjectType);
		
		//무장
		if (heroUID != null)
		{
			// Adds each nonzero uid's HeroInfo to townHeroList, skipping any already there.
			for (int i = 0; i < heroUID.Length; i++)
			{
				if (heroUID[i] != 0)
				{
					HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(heroUID[i]);
					if (HeroInven.Instance.townHeroList.Contains(heroInfo) == false)
						HeroInven.Instance.townHeroList.Add(heroInfo);
				}
			}
		}

		//무장
		if (heroUID != null)
		{
			for (int i = 0; i < heroUID.Length; i++)
			{
				// A hero is spawned only when no listed character has its uid and GetHeroInfo
				// yields a record.
				if (_townCharacterList.Find(rsh => rsh._heroInfo != null && rsh._heroInfo.uid == heroUID[i]) == null)
				{
					HeroInfo heroInfo = HeroInven.Instance.GetHeroInfo(heroUID[i]);
					if(heroInfo != null)
						CreateTownHero(heroInfo,  _info.town_place_index);
				}
			}
		}

		//수호 정령
		if (_info.tableData.TownObjectType == TownObjectTypeEnum.kCastle && TownInfo.Instance.GuardianList != null && 
		    TownInfo.Instance.GuardianList.guardian_list != null && TownInfo.Instance.GuardianList.guardian_list.Length > 0)
		{
			// Only the first guardian whose table entry has Rare set is placed, and only at the
			// castle.
			GuardianInfo guardianInfo = Array.Find(TownInfo.Instance.GuardianList.guardian_list, 
			                                       rsh => rsh._tableData.Rare);

			if (guardianInfo != null)
			{
				//무장 정보가 있는데 화면에 무장이 없을경우 
				if (_townCharacterList.Find(rsh => (rsh._guardianInfo != null && rsh._guardianInfo.table_id == guardianInfo.table_id)) == null)
				{
					CreateTownGuardian(guardianInfo,  _info.town_place_index);
				}
			}
		}

		//화면에 캐릭터가 있는데 무장 정보에 없을경우 삭제 
		for (int i = 0; i < _townCharacterList.Count; )
		{
			if (_townCharacterList[i]._heroInfo != null)
			{
				// Array.Find returns 0 when no uid matches. This relies on uid 0 never being a
				// real hero. With no hero list at all, every hero here goes.
				if (heroUID == null || Array.Find(heroUID, rsh => rsh == _townCharacterList[i]._heroInfo.uid) == 0)
				{
					Destroy(_townCharacterList[i].gameObject);
					_townCharacterList.Remove(_townCharacterList[i]);
				}
				else
					++i;
			}
			else if (_townCharacterList[i]._guardianInfo != null)
			{
				// A guardian is kept only while the guardian list holds its table_id.
				if (TownInfo.Instance.GetGuardian(_townCharacterList[i]._guardianInfo.table_id) == null)
				{
					Destroy(_townCharacterList[i].gameObject);
					_townCharacterList.Remove(_townCharacterList[i]);
				}
				else
					++i;
			}
		}

		if (_objectUI != null)
		{
			_objectUI.SetTownObject(this);
		}
	}

	/// <summary>
	/// Loads the prefab by DataCode and places it at the slot's local position plus a random
	/// offset. Range(0, 300) gives 0 to 299, so each of x and z moves 0.00 to 2.99. It is scaled by
	/// 3 and tracked in the list.
	/// </summary>
	private void CreateTownHero(HeroInfo heroInfo, int placeIdx)
	{
		string charDataPath = ResourceManager.CharacterPath() + heroInfo.tableData.DataCode;
		GameObject charObject = ResourceManager.Instance.RetrieveObject<GameObject>(charDataPath);
		GameObject petObj = TownPositionInfo.Instance.PetPositionObj[placeIdx];//위치
		if (charObject != null)
		{
			charObject = (GameObject)Instantiate(charObject, petObj.transform.localPosition +
			                                     new Vector3(UnityEngine.Random.Range(0, 300) / 100.0f, 0.0f,
			            							  		 UnityEngine.Random.Range(0, 300) / 100.0f), 
			                                     petObj.transform.rotation);
			TownCharacter townChar = (TownCharacter)charObject.AddComponent(typeof(TownCharacter));
			townChar.SetTownHero(heroInfo, placeIdx);
			townChar.SetDefaultState(CharacterStateType.eTown);
			townChar.gameObject.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
			_townCharacterList.Add(townChar);
		}
	}

	/// <summary>
	/// CreateInvasionBoss skips spawning while _townBoss is set, so both are cleared first.
	/// </summary>
	public void RefreshInvasionBoss()
	{
		if (_townBoss != null)
		{
			Destroy(_townBoss.gameObject);
			_townBoss = null;
		}

		if (_townBossUI != null)
		{
			Destroy(_townBossUI);
			_townBossUI = null;
		}

		CreateInvasionBoss();
	}

	public void CreateInvasionBoss()
	{
		// The first living boss with time left is shown. Dead bosses are skipped, but the last
		// entry is still taken when no earlier boss lives.
		if (TownInfo.Instance._InvasionBossInfo.bossinfo != null && TownInfo.Instance._InvasionBossInfo.bossinfo.Length > 0)
		{
			for (int i = 0; i < TownInfo.Instance._InvasionBossInfo.bossinfo.Length; i++)
			{
				// For [dead, alive], entry 0 is skipped and entry 1 is used. For [dead, dead],
				// entry 1 is still checked for time left.
				if (TownInfo.Instance._InvasionBossInfo.bossinfo[i].bossHP <= 0 && 
				    i < TownInfo.Instance._InvasionBossInfo.bossinfo.Length - 1)
					continue;

				// Entries with no time left are passed over. The break after a match means at most
				// one boss is handled per call.
				if (TownInfo.Instance._InvasionBossInfo.bossinfo[i].remainingTime > 0)
				{
					InvasionBossTableData bossTableData = InvasionBossTable.GetProperty(TownInfo.Instance._InvasionBossInfo.bossinfo[i].bossid);

					// The monster table file is read before the boss's monster row is looked up.
					MonsterTable.Instance.ReadFile("MonsterTable_" + 81001);
					MonsterTableData monsterTable = MonsterTable.GetProperty(bossTableData.BossID);

					string charDataPath = ResourceManager.CharacterPath() + monsterTable.DataCode;
					GameObject charObject = ResourceManager.Instance.RetrieveObject<GameObject>(charDataPath);
					// The boss always spawns around slot 0.
					GameObject petObj = TownPositionInfo.Instance.PetPositionObj[0];//위치
					// A missing prefab or an existing boss skips spawning, but the loop still
					// ends.
					if (charObject != null && _townBoss == null)
					{
						charObject = (GameObject)Instantiate(charObject, petObj.transform.localPosition +
						                                     new Vector3(UnityEngine.Random.Range(0, 300) / 100.0f, 0.0f,
						            							 UnityEngine.Random.Range(0, 300) / 100.0f), 
						                                     petObj.transform.rotation);
						_townBoss = charObject.AddComponent<TownCharacter>();
						_townBoss.SetInvasionBoss();
						_townBoss.SetDefaultState(CharacterStateType.eTown);
						_townBoss.gameObject.transform.localScale = Vector3.one * 8.0f;

						TownCharacterClick click = charObject.AddComponent<TownCharacterClick>();

						// The icon is created once and bound to the boss object so it can follow
						// it.
						if (_townBossUI == null)
						{
							_townBossUI = NGUITools.AddChild(TownLobbyUI.Instance._townLobbyUI, 
							                                 LinkObjects.Instance.TownObjectIcon_InvasionBoss);
							InvasionBossTownIcon iconBoss = _townBossUI.GetComponent<InvasionBossTownIcon>();
							iconBoss.SetTownObject(charObject);
						}
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same placement, offset and scale as CreateTownHero, but with guardian data.
	/// </summary>
	private void CreateTownGuardian(GuardianInfo guardianInfo, int placeIdx)
	{
		string charDataPath = ResourceManager.CharacterPath() + guardianInfo._tableData.DataCode;
		GameObject charObject = ResourceManager.Instance.RetrieveObject<GameObject>(charDataPath);
		GameObject petObj = TownPositionInfo.Instance.PetPositionObj[placeIdx];//위치
		if (charObject != null)
		{
			charObject = (GameObject)Instantiate(charObject, petObj.transform.localPosition +
			                                     new Vector3(UnityEngine.Random.Range(0, 300) / 100.0f, 0.0f,
			            							  		 UnityEngine.Random.Range(0, 300) / 100.0f), 
			                                     petObj.transform.rotation);
			TownCharacter townChar = (TownCharacter)charObject.AddComponent(typeof(TownCharacter));
			townChar.SetTownGuardian(guardianInfo, placeIdx);
			townChar.SetDefaultState(CharacterStateType.eTown);
			townChar.gameObject.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
			_townCharacterList.Add(townChar);
		}
	}

	void Update()
	{
		//업그레이드 이펙트
		if ( _info != null)
		{
			if (_info.build_end_time_seconds > 0)
			{
				if (_buildingEffect == null)
				{
					AddBuildingEffect();
				}
			}
			else 
			{
				if (_buildingEffect != null )
				{
					RemoveBuildingEffect();
				}
			}
		}

		//보스 등장
		if (_townBossUI != null && _townBoss != null)
		{
			// Moves the boss icon each frame to track the boss on screen.
			InvasionBossTownIcon iconBoss = _townBossUI.GetComponent<InvasionBossTownIcon>();
			iconBoss.UpdateClickObjectPos();
		}
	}
}
