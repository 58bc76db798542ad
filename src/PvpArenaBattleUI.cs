/*
 * Drives the in-battle HUD of a multi-player PvP arena. It keeps one static Instance and shows or
 * hides itself. It turns skill and attack buttons into PlayerManager calls, and it mirrors
 * PvpArenaManager state into labels, enemy slots, buff icons and kill notices. Update reads the
 * manager's ready packet every frame to toggle the wait labels and slide the countdown panel once
 * the match has started. UpdateBattleSlotUI builds otherUserList and the matching enemySlotIdx
 * list from the manager's user dictionary; ChangeHeroSlot, SortByCustomTable and ClearEnemySlot
 * also read or reset these lists. Leaving goes through OnClickBackButton's confirm box to
 * OnExitPvpArena and GoBack, which tell the server, load the town, close the arena socket and call
 * Hide, which empties the slot lists for the next match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PvpArenaBattleUI : MonoBehaviour
{
	/// <summary>
	/// Set only by the first instance to wake, so every static caller reaches that first object.
	/// </summary>
	public static PvpArenaBattleUI Instance;

	public SkillButton[] _skillButton;
	public SkillButton _accessorySkillButton;

	public UITable _partyHeroSlotTable;
	/// <summary>
	/// One entry per party hero; index i is the same index passed to PlayerManager.ChangeCharacter
	/// and used on PlayerManager.Instance.Hero.
	/// </summary>
	public PartyHeroSlot[] _partyHeroSlot;
	
	public UILabel _label_CountDownTime;
	
	/// <summary>
	/// Join Other User Id 
	/// </summary>
	public UILabel _label_Join_Other_User_Id;	
	
	/// <summary>
	/// Scuffle_Time
	/// </summary>
	public UILabel _label_Last_Time;
	
	
	/// <summary>
	/// Battle Wait !
	/// </summary>
	public UILabel _label_Battle_Wait;
	
	
	/// <summary>
	/// 광명 Explain Label
	/// </summary>
	public UILabel _label_Wait_Explain;
	
	
	/// <summary>
	/// 광명 Explain Label  Active
	/// </summary>
	public GameObject _obj_Wait_Explain;	
	
	/// <summary>
	/// Moved between two fixed local positions, together with the countdown label, by
	/// MoveCountDownPanel and ResetCountDownPanel.
	/// </summary>
	public GameObject _objCountDown;
	
	

	public GameObject _positionBuffToolTip;
	
	
	
	/// <summary>
	/// Show instantiates this under _positionBuffToolTip only while _battleBuffToolTipUI is
	/// unassigned; later Show calls reuse that instance.
	/// </summary>
	public GameObject _prefabBuffToolTip;
	
	
	
	public BattleBuffToolTip _battleBuffToolTipUI;

	
	public const int kPvpArenaMaxUser = 7;

	//User
	public PvpArenaPlayerSlot _arenaBattleRankListPlayer;
	//Enemy
	public PvpArenaPlayerSlot[] _arenaBattleRankList;
	
	
	
	public GameObject _effectKill;
	public GameObject _effectAssist;
	public GameObject _effectDeath;
	
	/// <summary>
	/// The buff effect made by SetCreateBuff, which destroys the previous one before creating the
	/// next.
	/// </summary>
	GameObject _buffObject;
	
	/// <summary>
	/// Index of the party hero being played. It starts at 0, ChangeHeroSlot sets it and
	/// ResponUpdateHeroSlot resets it to 0. SetPartyHeroSlotPosition skips this index, so the
	/// selected slot keeps its vertical offset.
	/// </summary>
	int _selectHeroIdx;
	
	public UIPanel _panel_KillAssist;
	public UISprite _sprite_Attacker;
	public UISprite _sprite_Target;
	public UILabel _label_KillAssist;
	
	
	public Animation _ani_CountDown;
	
	/// <summary>
	/// True between Show and Hide; exposed through IsShowUI.
	/// </summary>
	bool _isShowUI = false;
	public bool IsShowUI
	{
		get { return _isShowUI; }
	}
	
	
	/// <summary>
	/// Only the first instance registers itself, resets the sort flag and hides. A later instance
	/// does none of this.
	/// </summary>
	void Awake()
	{
		if (Instance == null)
		{
			isFirstSort = true;
			Instance = this;
			this.Hide();
		}
	}
	
	/// <summary>
	/// Awake deactivates the object, so this runs on the first Show rather than at scene load. The
	/// label texts are therefore set once, and the wait explanation inserts the table's arena start
	/// user count.
	/// </summary>
	void Start()
	{
		if (_label_Join_Other_User_Id.gameObject.activeSelf)
			_label_Join_Other_User_Id.gameObject.SetActive(false);

		if (_label_Battle_Wait != null)
			_label_Battle_Wait.text = InGameMessageTable.GetPropertyFromLanguage("PvpArenaUI_label_Battle_Wait");
		
		if (_label_Wait_Explain != null)
			_label_Wait_Explain.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PvpArena_label_Wait_Explain"), Table<GlobalTableData>.GetProperty("ArenaStartUserCount").Note);
		
		SetPartyHeroSlotPosition();
	}	
	
	void Update()
	{
		// Escape acts as the back button only when no tutorial UI is visible, no scenario tutorial
		// is playing and the result screen is not shown.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if ((TutorialUI.Instance == null || TutorialUI.Instance.gameObject.activeSelf == false)
			&& (ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false)
			&& !(PvpArenaResultUI.Instance != null && PvpArenaResultUI.Instance.gameObject.activeInHierarchy))
			
				OnClickBackButton();
		}		
		
		// A missing ready packet counts as not started here, so the wait label shows until the
		// packet arrives with is_start true.
		if (_label_Battle_Wait != null)
		{
			if (PvpArenaManager.Instance._pvpArenaReady != null && PvpArenaManager.Instance._pvpArenaReady.is_start == true)
				_label_Battle_Wait.gameObject.SetActive(false);
			else
				_label_Battle_Wait.gameObject.SetActive(true);
		}
		
		// Unlike the label above, the explanation needs a ready packet that exists and says not
		// started, so it stays hidden while the packet is still null.
		if (_label_Wait_Explain != null && _obj_Wait_Explain != null)
		{
			if (PvpArenaManager.Instance._pvpArenaReady != null &&  PvpArenaManager.Instance._pvpArenaReady.is_start == false)
			{
				_obj_Wait_Explain.gameObject.SetActive(true);
			}					
			else
			{
				_obj_Wait_Explain.gameObject.SetActive(false);
			}
		}
		
		// While the match runs this starts the countdown tweens again every frame, always toward
		// the same raised positions.
		if (PvpArenaManager.Instance._pvpArenaReady != null && PvpArenaManager.Instance._pvpArenaReady.is_start == true)
		{		
			MoveCountDownPanel();			
		}		
	}
	
	/// <summary>
	/// Activates the HUD and hides the kill tips and every rank slot. It then sets up the arena
	/// buff tooltip, closes the kill/assist panel, marks the UI shown and decides whether auto
	/// skill is on.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		
		HideKillTips();
		
		//UserInfo
		_arenaBattleRankListPlayer.Hide();
		for (int i = 0; i < _arenaBattleRankList.Length; ++i)
		{
			_arenaBattleRankList[i].Hide();
		}
		
		//BuffToolTip
		if (_battleBuffToolTipUI == null)
		{
			if (_positionBuffToolTip != null && _prefabBuffToolTip != null)
			{				
				GameObject battleBuffToolTipObj = NGUITools.AddChild(_positionBuffToolTip, _prefabBuffToolTip);
				if (battleBuffToolTipObj != null )
				{
					_battleBuffToolTipUI = battleBuffToolTipObj.GetComponent<BattleBuffToolTip>();
				}
			}			
		}
		if ((_battleBuffToolTipUI) != null)
		{
			_battleBuffToolTipUI.SetPotionBuff(BattleBuffToolTip.BattleType.kArena);
		}	
		
		
		if (_panel_KillAssist.gameObject.activeSelf)
			_panel_KillAssist.gameObject.SetActive(false);
		
		
		_isShowUI = true;
		
		// Either table threshold is enough. For example, with a VIP threshold of 3 and a level
		// threshold of 30, a VIP 1 player at level 30 gets auto skill.
		b_IsAutoSkill = (UserInfo.Instance.GetVipGrade() >= Table<GlobalTableData>.GetProperty("VipAutoSkill").Note || UserInfo.Instance.UserInfoData.accountInfo.level >= Table<GlobalTableData>.GetProperty("LevelAutoSkill").Note);
	}
	
	/// <summary>
	/// Hide also empties the enemy lists through ClearEnemySlot and resets isFirstSort, so the next
	/// UpdateBattleSlotUI rebuilds otherUserList from the manager.
	/// </summary>
	public void Hide()
	{
		gameObject.SetActive(false);
		_isShowUI = false;
		
		if (ChattingUI.Instance != null)
		{
			ChattingUI.Instance.HideSimpleChat();
		}
		
		ClearEnemySlot();
		
	
		isFirstSort = true;
	}
	
	
	/// <summary>
	/// Aims the played character at the first rank slot marked as target whose PvP character still
	/// exists. If no slot matches, the current target is left unchanged.
	/// </summary>
	public void SetRetarget()
	{
		for (int i = 0; i < _arenaBattleRankList.Length; ++i)
		{
			if (_arenaBattleRankList[i].IsTarget == true && CharacterManager.Instance.GetPvpCharacter(_arenaBattleRankList[i]._userUID) != null)
			{
				PlayerManager.Instance.GetPlayCharacter()._target = CharacterManager.Instance.GetPvpCharacter(_arenaBattleRankList[i]._userUID);
				return;
			}
		}
	}
	
	/// <summary>
	/// Removes the selection background from every non-null enemy rank slot.
	/// </summary>
	public void ClearTarget()
	{
		for (int i = 0; i < _arenaBattleRankList.Length; ++i)
		{
			if (_arenaBattleRankList[i] != null)
			{
				_arenaBattleRankList[i].SetSelectBG(false);
			}
		}
		UpdateBattleRankList();
		
	}
	
	/// <summary>
	/// All skill handlers follow the same order. A target equal to the player itself is dropped
	/// first, then SetRetarget restores a marked enemy, and only then does the skill fire, so it
	/// sees the enemy target.
	/// </summary>
	public void OnSkill1()
	{		
		if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			if (PlayerManager.Instance.GetPlayCharacter()._target == PlayerManager.Instance.GetPlayCharacter())
			{
				PlayerManager.Instance.GetPlayCharacter()._target = null;
				UpdateBattleRankList();
			}
		}		
	
		SetRetarget();
	
		// Uses UnityEngine.Object's bool conversion, which is false for both null and destroyed
		// objects.
		if (PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter())
			PlayerManager.Instance.UseSkill(1);
	}
	
	/// <summary>
	/// Same steps as OnSkill1, with skill slot 2.
	/// </summary>
	public void OnSkill2()
	{
		if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			if (PlayerManager.Instance.GetPlayCharacter()._target == PlayerManager.Instance.GetPlayCharacter())
			{
				PlayerManager.Instance.GetPlayCharacter()._target = null;
				UpdateBattleRankList();
			}
		}		
		
		SetRetarget();
		
		if (PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter())
			PlayerManager.Instance.UseSkill(2);
	}
	
	/// <summary>
	/// Same steps as OnSkill1, with skill slot 3.
	/// </summary>
	public void OnSkill3()
	{
		if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			if (PlayerManager.Instance.GetPlayCharacter()._target == PlayerManager.Instance.GetPlayCharacter())
			{
				PlayerManager.Instance.GetPlayCharacter()._target = null;
				UpdateBattleRankList();
			}
		}		
		
		SetRetarget();
		
		if (PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter())
			PlayerManager.Instance.UseSkill(3);
	}
	
	/// <summary>
	/// Same steps as OnSkill1, with skill slot 4.
	/// </summary>
	public void OnSkill4()
	{
		if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			if (PlayerManager.Instance.GetPlayCharacter()._target == PlayerManager.Instance.GetPlayCharacter())
			{
				PlayerManager.Instance.GetPlayCharacter()._target = null;
				UpdateBattleRankList();
			}
		}		
		
		SetRetarget();
		
		if (PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter())
			PlayerManager.Instance.UseSkill(4);
	}
	
	/// <summary>
	/// Same steps as OnSkill1, but fires the accessory skill.
	/// </summary>
	public void OnAccessorySkillClick()
	{
		if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			if (PlayerManager.Instance.GetPlayCharacter()._target == PlayerManager.Instance.GetPlayCharacter())
			{
				PlayerManager.Instance.GetPlayCharacter()._target = null;
				UpdateBattleRankList();
			}
		}		
		
		SetRetarget();
		
		if (PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter())
			PlayerManager.Instance.UseSkillAccessorySkill();
	}
	
	/// <summary>
	/// Unlike the skill handlers, this does no SetRetarget and refuses to attack while the played
	/// character is dead.
	/// </summary>
	public void OnBaseAttackClick()
	{
		if (PlayerManager.Instance != null && PlayerManager.Instance.GetPlayCharacter() != null)
		{
			if (PlayerManager.Instance.GetPlayCharacter()._target == PlayerManager.Instance.GetPlayCharacter())
			{
				PlayerManager.Instance.GetPlayCharacter()._target = null;
				UpdateBattleRankList();
			}
		}
		
		if (PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter() && !PlayerManager.Instance.GetPlayCharacter().IsDead)
			PlayerManager.Instance.UsePvpBaseAttack();
	}	
	
	
	
	public void GoBack()
	{
		// 혹시 모르니 부활UI 꺼준다
		PvpArenaResponUI.Instance.gameObject.SetActive(false);
		
		// The death coroutine is stopped and arena info requested before the hero is cleared and
		// the town loads; the socket closes after that.
		PvpArenaManager.Instance.StopPlayerDeadCoroutine();
		PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Info();
		
		PlayerManager.Instance.ClearHero();
		TownInfo.Instance.LoadTownWithPvpArenaPlay();
		ArenaSocket.Instance.CloseSocket();
		Hide();
		
	}
	/// <summary>
	/// Returns to the lobby without the PvpArenaManager calls that GoBack makes.
	/// </summary>
	public void GoLobby()
	{
		PlayerManager.Instance.ClearHero();
		ArenaSocket.Instance.CloseSocket();
		TownInfo.Instance.LoadTownLobby();
		Hide();
	}
	
	
	/// <summary>
	/// Each back press closes one layer: an open chat first, then an open message box. Only when
	/// neither is open does it push a confirm box whose buttons call OnExitPvpArena and StopCancel
	/// on this object by name.
	/// </summary>
	public void OnClickBackButton()
	{
		if (ChattingUI.Instance != null && ChattingUI.Instance.IsShow)
		{
			ChattingUI.Instance.Hide();
		}
		else if (MessageBoxUI.Instance.gameObject.activeInHierarchy)
		{
			MessageBoxUI.Instance.Hide();
		}
		else
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Scuffle_Text_Exit"),
			                                     this.gameObject,
			                                     "OnExitPvpArena",
			                                     InGameMessageTable.GetPropertyFromLanguage("TownBattleStopOK"),
			                                     this.gameObject,
			                                     "StopCancel",
			                                     InGameMessageTable.GetPropertyFromLanguage("TownBattleStopCancel"));
		
	}
	
	public void OnExitPvpArena()
	{
		// The battle-out packet is sent before GoBack closes the arena socket.
		PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_Out();
		GoBack();
		// This runs after GoBack, then a visible result screen is hidden and the battle start flag
		// cleared.
		PvpArenaManager.Instance.StopAllCoroutines();
		if (PvpArenaResultUI.Instance.gameObject.activeSelf)
			PvpArenaResultUI.Instance.gameObject.SetActive(false);
		if (PlayerManager.Instance != null && PlayerManager.Instance._bBattleStart == true)
			PlayerManager.Instance._bBattleStart = false;
	}
	
	/// <summary>
	/// Sets Main's left-button flag only while the played character exists and is alive.
	/// </summary>
	void OnPvpArenaBattleMouseDown()
	{
		if (Main.Instance != null && PlayerManager.Instance != null)
		{
			if (PlayerManager.Instance.GetPlayCharacter() && !PlayerManager.Instance.GetPlayCharacter().IsDead)
			{
				Main.Instance.onLeftButtonDown = true;
			}
		}
	}
	
	/// <summary>
	/// Activates the first heroCount slots and hides the rest. With 5 slots, heroCount 3 shows
	/// slots 0 to 2; zero or a negative count hides all, and a count above 5 shows all.
	/// </summary>
	public void SetHeroSlotActive(int heroCount)
	{
		for (int i = 0; i < _partyHeroSlot.Length; i++)
		{
			if (i < heroCount)
			{
				_partyHeroSlot[i].gameObject.SetActive(true);
			}
			else
			{
				_partyHeroSlot[i].gameObject.SetActive(false);
			}			
		}
	}	
	
	/// <summary>
	/// Sets local y to 0 on every slot except the selected one, keeping x and z.
	/// </summary>
	public void SetPartyHeroSlotPosition()
	{
		for (int i = 0; i < _partyHeroSlot.Length; i++)
		{
			if (_selectHeroIdx != i)
			{
				_partyHeroSlot[i].gameObject.transform.localPosition = new Vector3(_partyHeroSlot[i].gameObject.transform.localPosition.x, 
				                                                    0.0f , 
				                                                    _partyHeroSlot[i].gameObject.transform.localPosition.z);
			}
		}
	}
	
	public void HeroSlotEffectHide()
	{
		for (int i = 0; i < _partyHeroSlot.Length; i++)
		{
			_partyHeroSlot[i].HideEffect();
		}
	}	
	
	
	/// <summary>
	/// Ignored while the manager reports the player dead. The chosen slot is scaled to normal and
	/// named with 0, and each other active slot is scaled down and named with i+1. For example,
	/// selecting 2 of three slots gives 1PartyHeroSlot, 2PartyHeroSlot and 0PartyHeroSlot before
	/// the table repositions.
	/// </summary>
	public void ChangeHeroSlot(int selectIdx)
	{			
		if (PvpArenaManager.Instance._isDead)
		{			
			return;
		}
		
		_selectHeroIdx = selectIdx;		
		
		for (int i = 0; i < _partyHeroSlot.Length; i++)
		{
			if (!_partyHeroSlot[i].gameObject.activeSelf)
				continue;
			
			if (selectIdx == i)
			{
				_partyHeroSlot[i].ScaleNomal();
				_partyHeroSlot[i].name = string.Format("{0}PartyHeroSlot", 0);
			}
			else
			{
				_partyHeroSlot[i].ScaleDown();							
				_partyHeroSlot[i].name = string.Format("{0}PartyHeroSlot", i+1);				
			} 
		}	
		
		_partyHeroSlotTable.Reposition();
		
		SetPartyHeroSlotPosition();
		
		// For each list entry with user_uid 0, the shown hero index follows the new selection, and
		// then the enemy slots are refreshed.
		if(otherUserList.Count > 0)
		{
			
			for(int i = 0; i < otherUserList.Count; i++)
			{
				if(otherUserList[i].user_uid == 0)
				{
					enemySlotIdx[i] = selectIdx;
				}
			}
			UpdateBattleSlotUI();
		}
		
		// The chosen hero is switched in and always set to auto play, and its auto skill follows
		// the flag computed in Show.
		PlayerManager.Instance.ChangeCharacter(selectIdx);
		
		PlayerManager.Instance.Hero[selectIdx]._bAuto = true;					// 캐릭터 정보의 자동을 활성화 시킨다
		PlayerManager.Instance.Hero[selectIdx]._isAutoSkill = b_IsAutoSkill;	// 자동 스킬사용
				
	}
		
	/// <summary>
	/// Applies the same slot scaling and naming as ChangeHeroSlot, fixed on hero 0. It does not
	/// switch characters or touch the enemy slots.
	/// </summary>
	public void ResponUpdateHeroSlot()
	{
		_selectHeroIdx = 0;
		
		for (int i = 0; i < _partyHeroSlot.Length; i++)
		{
			if (!_partyHeroSlot[i].gameObject.activeSelf)
				continue;
			
			if (_selectHeroIdx == i)
			{
				_partyHeroSlot[i].ScaleNomal();
                _partyHeroSlot[i].name = string.Format("{0}PartyHeroSlot", 0);
			}
			else
			{
				_partyHeroSlot[i].ScaleDown();
                _partyHeroSlot[i].name = string.Format("{0}PartyHeroSlot", i + 1);
			} 
		}	
		
		_partyHeroSlotTable.Reposition();	
	}
	
	
	
	/// <summary>
	/// heroIdx must be a valid index into _partyHeroSlot.
	/// </summary>
	public void SetPartyHeroSlot( HeroCharacter hero, int heroIdx )
	{
    	_partyHeroSlot[heroIdx].SetHero(hero, heroIdx);
	}
	
	public bool IsPartySlotWaitCoolTime(int idx)
	{
		return _partyHeroSlot[idx].IsWaitCoolTime();
	}
	
	#region UI
	/// <summary>
	/// Shows the seconds as minutes plus two-digit seconds, so 125 shows 2 and 05. The count is
	/// stored in expireTime, and exactly 0 tells the manager the battle ended; a negative count
	/// does not.
	/// </summary>
	public void UpdatePlayTime(int count)
	{
		_label_CountDownTime.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_label_TownBattleUI_CountDownTime"), count / 60, (count % 60).ToString("D2"));
		
		expireTime = count;
		if (expireTime == 0)				// CountDown TimeOver
			PvpArenaManager.Instance.Send_Pvp_Arena_Battle_enemybot_end(true);
	}
	#endregion
	
	#region Sort
	
	/// <summary>
	/// A List.Sort comparison, highest kill count first. If a has 5 kills and b has 3, it returns
	/// -1 and a goes first; equal counts return 0.
	/// </summary>
	public static int SortByKillCount(PAUserHeroInfo a, PAUserHeroInfo b)
	{
		if (a.killCount < b.killCount)	return 1;
		if (a.killCount == b.killCount)	return 0;
		if (a.killCount > b.killCount)	return -1;
		return 0;
	}
	
	/// <summary>
	/// Same descending order as SortByKillCount, using battleScore.
	/// </summary>
	public static int SortByScore(PAUserHeroInfo a, PAUserHeroInfo b)
	{
		if (a.battleScore < b.battleScore)	return 1;
		if (a.battleScore == b.battleScore)	return 0;
		if (a.battleScore > b.battleScore)	return -1;
		return 0;
	}
	#endregion
	
	
	#region KIL	
	public void UpdateKillCount()
	{	
		
	}
	#endregion
	
	#region UPDATE
	public void UpdateBattleRankList()
	{
		
	}
	#endregion
	
	/// <summary>
	/// Updates the enemy slot widgets from otherUserList and enemySlotIdx. These two lists hold one
	/// entry per arena user and the hero index each user currently shows.
	/// </summary>
	public void UpdateBattleSlotUI()
	{
		if(otherUserList.Count == 0)	// 처음 한번 Ready 패킷을 통해 데이터를 넣어준다
		{
			// Built once, in the manager dictionary's enumeration order, with every hero index
			// starting at 0. If the dictionary is still empty, both lists stay empty and the slot
			// loop below does nothing.
			if(PvpArenaManager.Instance._pvpArenaUserInfo.Count > 0)
			{
				foreach(KeyValuePair<int, PAUserHeroInfo> iter in PvpArenaManager.Instance._pvpArenaUserInfo)
				{
					otherUserList.Add(iter.Value);
					enemySlotIdx.Add(0);
				}
			}
			
			// 킬 리스트 정보 넣어주기
			if(otherUserList.Count > 0 && isFirstShow)
			{
				// When isFirstShow is set, each user's damage and kill dictionaries get one zero
				// entry per other user; with 3 users each gets 2 keys. A duplicate user_uid would
				// make Add throw.
				for(int i = 0; i < otherUserList.Count; i++)
				{
					otherUserList[i].DamagedDic.Clear();
					otherUserList[i].KilledDic.Clear();
					for(int j = 0; j < otherUserList.Count; j++)
					{
						if(i != j)
						{
							otherUserList[i].DamagedDic.Add(otherUserList[j].user_uid,0);
							otherUserList[i].KilledDic.Add(otherUserList[j].user_uid,0);
						}
					}
				}	
				
				isFirstShow = false;
			}			
			
		}
		
		
		PAUserHeroInfo info = new PAUserHeroInfo();
		
		// EnemySlots and otherUserList are read with the same index when pvp_uid is 0, so the slots
		// past the user list length are left as they are.
		for(int i = 0; i < EnemySlots.Length; i++)
		{
			if(otherUserList.Count <= i)	break;
			// A slot with pvp_uid 0 takes the user at its own position; otherwise the user is
			// found by uid. Either way the hero index is read from enemySlotIdx at position i.
			if(EnemySlots[i].pvp_uid == 0)
			{
				info = otherUserList[i];
			}
			else
			{
				info = otherUserList.Find(rhs=>rhs.user_uid == EnemySlots[i].pvp_uid);
			}
			
			EnemySlots[i].SetKillAndDeath(info.killCount,info.deadCount);
			// A hidden slot is shown and filled with the hero at the current index.
			if(!EnemySlots[i].IsShow)
			{
				EnemySlots[i].Show();				
				
				EnemySlots[i].SetSlot(info.heroCharacter[enemySlotIdx[i]],
				                      info.user_uid,
				                      info.nick_name);
				EnemySlots[i].SetAwakeLevel(info.hero[enemySlotIdx[i]].AwakeLevel);
			}
			else
			{				
				// The local user's slot is refilled on every pass, so it follows that user's hero
				// changes.
				if (info.user_uid == PvpArenaManager.Instance._pvpArenaReady.user_uid)
				{
					EnemySlots[i].SetSlot(info.heroCharacter[enemySlotIdx[i]], info.user_uid, info.nick_name);
					EnemySlots[i].SetAwakeLevel(info.hero[enemySlotIdx[i]].AwakeLevel);
				}
				// A living hero only updates the slot's hp display.
				if(!info.heroCharacter[this.enemySlotIdx[i]].IsDead)
				{
					EnemySlots[i].SetDamage((float)info.heroCharacter[this.enemySlotIdx[i]]._hp);				
				}
				else //Dead
				{
					// When the local user's hero is dead, the next living hero is chosen, wrapping
					// around, through ChangeHeroSlot. With 3 heroes and index 2 dead it checks 0
					// and then 1. If the last one checked is also dead, the death sprite shows and
					// the respawn wait starts with true.
					if (info.user_uid == PvpArenaManager.Instance._pvpArenaReady.user_uid) // Mine
					{
						for (int j = 1; j < info.heroCharacter.Length; j++)
						{
							int newCharacter = (enemySlotIdx[i] + j) % info.heroCharacter.Length;
							if (!info.heroCharacter[newCharacter].IsDead)
							{
								ChangeHeroSlot((enemySlotIdx[i] + j) % info.heroCharacter.Length);
								break;
							}
							else if (j == info.heroCharacter.Length - 1)
							{
								EnemySlots[i]._DeathSprite.gameObject.SetActive(true);
								EnemySlots[i].StartWaitForFuhuo(i, true);
							}							
						}						
					}
					else if (this.enemySlotIdx[i] < info.heroCharacter.Length - 1)
					{
						Vector3 pastPosition = info.heroCharacter[this.enemySlotIdx[i]].gameObject.transform.localPosition;
						
						info.heroCharacter[this.enemySlotIdx[i]].gameObject.SetActive(false);
						
						if(info.heroCharacter[this.enemySlotIdx[i]].GetComponent<MonsterDirectionEffect>() != null)
						{
							info.heroCharacter[this.enemySlotIdx[i]].GetComponent<MonsterDirectionEffect>().HideEffect();
						}
						
						this.enemySlotIdx[i]++;
						
						info.heroCharacter[this.enemySlotIdx[i]].gameObject.SetActive(true);
						
						info.heroCharacter[this.enemySlotIdx[i]].ChangeState(CharacterStateType.eShow);
						
						info.heroCharacter[this.enemySlotIdx[i]].MoveSet(pastPosition);
						
						EnemySlots[i].Show();
						EnemySlots[i].SetSlot(info.heroCharacter[enemySlotIdx[i]],
						                      info.user_uid,
						                      info.nick_name);
						EnemySlots[i].SetAwakeLevel(info.hero[this.enemySlotIdx[i]].AwakeLevel);
					}
					else
					{
						//캐릭터 루프 다 돌았느뎅
						EnemySlots[i]._DeathSprite.gameObject.SetActive(true);
						// The other user's last hero is dead, so the slot starts the respawn wait
						// with false, where the local user's branch passes true.
						EnemySlots[i].StartWaitForFuhuo(i, false);
					}
				}
			}
		}
		
		// Requests a reposition, then numbers the table's children 1, 2, 3 in child-list order as
		// ranks; each child needs a PvpArenaBattleSlotUI.
		root.repositionNow = true;
		
		for(int i = 0; i < root.GetChildList().Count; i++)
		{
			root.GetChildList()[i].GetComponent<PvpArenaBattleSlotUI>().SetRank((i+1));
		}
		
	}
	
	//Enemy Slot Clear
	public void ClearEnemySlot()
	{
		// Hides each shown enemy slot and empties both lists together, so their indices stay
		// aligned.
		for (int i = 0; i < EnemySlots.Length; ++i)
		{
			if(EnemySlots[i].IsShow)
			{
				EnemySlots[i].Hide();
			}
		}		
		
		otherUserList.Clear();
		enemySlotIdx.Clear();
		
	}
	
	public void SetCreateBuff(int buffId)
	{
		RemoveBuffObject();
		
		// The effect prefab name comes from the global table; the effect is added under the arena
		// buff position.
		string effectPath = "REsources/Arts/Effect/fx_Share/" + Table<GlobalTableData>.GetProperty("PvpArena_BuffEffect").StringNote;
        GameObject effect = ResourceManager.Instance.RetrieveObject<GameObject>(effectPath);
		
		_buffObject = NGUITools.AddChild(PvpArenaPositionInfo.Instance.BuffPosition.gameObject, effect);
		if (_buffObject != null)
		{
			BuffObject buffObjectComponent = _buffObject.GetComponent<BuffObject>();
			// Adds a BuffObject when the prefab lacks one, so the buff id can always be set before
			// the object is enabled.
			if (buffObjectComponent == null)
			{
				buffObjectComponent = _buffObject.AddComponent<BuffObject>();
			}
			
			
			buffObjectComponent.SetBuffID(buffId);
			
			buffObjectComponent.gameObject.SetActive(true);
		}
	}
	
	public void RemoveBuffObject()
	{
		if (_buffObject != null)
		{
			Destroy(_buffObject);
		}
	}
	
	/// <summary>
	/// Only deactivates the effect; RemoveBuffObject or the next SetCreateBuff destroys it.
	/// </summary>
	public void HideBuffObject()
	{
		if (_buffObject != null && _buffObject.activeSelf)
		{
			_buffObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Chattings the click.
	/// </summary>
	public void OnClickChatting()
	{
		// Without a chat UI, this shows an in-preparation message box instead.
		if (ChattingUI.Instance != null)
		{
			Debug.Log("chatting click");
			ChattingUI.Instance.Show();
		}
		else
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("StaticLabel_InPreparation"));
		}
	}
	
	/// <summary>
	/// Starts the three-second join notice only when the label, the join packet and the joined
	/// user's info all exist; otherwise it only logs.
	/// </summary>
	public void ShowJoinOtherUserId()
	{
		if (_label_Join_Other_User_Id != null 
		    && PvpArenaManager.Instance._pvpArenaJoin != null 
		    && PvpArenaManager.Instance.otherUserHeroInfo != null)
		{
			StartCoroutine("WaitJoinOtherUserView");
		}
		else
		{
			Debug.Log("Join Other User data is null!!");
		}		
	}
	
	IEnumerator WaitJoinOtherUserView()	
	{		
		if (_label_Join_Other_User_Id != null)
		{			
			_label_Join_Other_User_Id.gameObject.SetActive(true);
			_label_Join_Other_User_Id.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Scuffle_Other_User_Join"),
			                                               PvpArenaManager.Instance.otherUserHeroInfo.user_info.nick_name);
		}
		
		yield return new WaitForSeconds(3.0f);
		
		if (_label_Join_Other_User_Id != null)
		{			
			_label_Join_Other_User_Id.gameObject.SetActive(false);
		}        
    }
	
	/// <summary>
	/// Looks up the buff's skill data, then finds the slot that owns user_uid, checking the
	/// player's own slot first and then the enemy rank list. It sets that slot's icon and links the
	/// Buff component found under the user's PvP character. Missing skill data or an unknown uid
	/// only logs.
	/// </summary>
	public void SetListBuffIcon(S2C_PvpArenaGetBuff arenaGetBuff)
	{				
		SkillTableData data = SkillTable.GetProperty(arenaGetBuff.buffId);		
		if (data != null)
		{							
			Character characterDat;
			if (_arenaBattleRankListPlayer._userUID == arenaGetBuff.user_uid)			
			{
				_arenaBattleRankListPlayer.SetBuffIconName(data.IconNO);
				//Add Staric Script!!
				characterDat = CharacterManager.Instance.GetPvpCharacter(_arenaBattleRankListPlayer._userUID);
				if (characterDat != null)
				{
					Buff buffScp = characterDat.GetComponentInChildren<Buff>();
					
					if (buffScp != null)
					{
						_arenaBattleRankListPlayer._buffScript = buffScp;
					}
				}
			}
			else
			{
				PvpArenaPlayerSlot playerSlot = System.Array.Find(_arenaBattleRankList, rsh => rsh._userUID == arenaGetBuff.user_uid);
				if (playerSlot != null)
				{
					playerSlot.SetBuffIconName(data.IconNO);
					//Add Staric Script!!
					characterDat = CharacterManager.Instance.GetPvpCharacter(playerSlot._userUID);
					if (characterDat != null)
					{
						Buff buffScp = characterDat.GetComponentInChildren<Buff>();
						
						if (buffScp != null)
						{
							playerSlot._buffScript = buffScp;
						}
					}
				}
				else
				{
					Debug.Log(string.Format("############ Not Found Get Buff User UID : {0}", arenaGetBuff.user_uid));
				}
			}
		}
		else
		{
			Debug.Log(string.Format("############ Not Fond Get Buff SkillData BuffID : {0}", arenaGetBuff.buffId));
		}
	}
	
	/// <summary>
	/// Uses the same slot lookup as SetListBuffIcon, turning the buff icon off.
	/// </summary>
	public void PrcBuffIconOff(int user_id)
	{
		if (_arenaBattleRankListPlayer._userUID == user_id)
		{
			_arenaBattleRankListPlayer.BuffIconOff(); 
		}
		else
		{
			PvpArenaPlayerSlot playerSlot = System.Array.Find(_arenaBattleRankList, rsh => rsh._userUID == user_id);
			if (playerSlot != null)
			{
				playerSlot.BuffIconOff();
			}
			else
			{
				Debug.Log(string.Format("############ Not Found Get Buff User UID : {0}", user_id));
			}
		}		
		
	}
	
	/// Score Init
	public void InitScore()
	{
	}
	
	/// <summary>
	/// Battle Statistics Effect
	/// </summary>
	public void SetAssistEffect(int assistData)
	{
		// The score change always goes to the player's slot. The same value, cast to
		// PABattleScoreState, picks the effect to show: a kill fills both hero sprites, while an
		// assist or death fills one.
		_arenaBattleRankListPlayer.SetPlusScore(assistData);
		
		switch ((PABattleScoreState)assistData)
		{
		case PABattleScoreState.KILL:
			
			// Change Sprite Name!
			UISprite[] arrayUIKillSprite = _effectKill.gameObject.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < arrayUIKillSprite.Length; ++i)
			{				
				if (arrayUIKillSprite[i].name == "Sp_MyHero")				
				{
					arrayUIKillSprite[i].spriteName = _arenaBattleRankListPlayer._heroIcon.spriteName;
				}
				
				// The target icon comes from the rank slot whose uid matches the manager's last
				// dead packet. If several match, the last wins; if none match, the sprite keeps
				// its old name.
				if (arrayUIKillSprite[i].name == "Sp_TargetHero")
				{					
					for (int j = 0; j < _arenaBattleRankList.Length; ++j)
					{
						if (_arenaBattleRankList[j]._userUID == PvpArenaManager.Instance.deadPacket.user_uid)
						{
							arrayUIKillSprite[i].spriteName = _arenaBattleRankList[j]._heroIcon.spriteName;
						}
					}
				}
			}
			
			
			StartCoroutine("CoTweenEffect", _effectKill);
			break;
		case PABattleScoreState.ASSIST:
			
			// Change Sprite Name!
			UISprite[] arrayUIAssistSprite = _effectAssist.gameObject.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < arrayUIAssistSprite.Length; ++i)
			{				
				if (arrayUIAssistSprite[i].name == "Sp_TargetHero")
				{
					arrayUIAssistSprite[i].spriteName = _arenaBattleRankListPlayer._heroIcon.spriteName;
				}
			}
			
			
			StartCoroutine("CoTweenEffect", _effectAssist);
			break;
		case PABattleScoreState.DIE:
			
			// Change Sprite Name!
			UISprite[] arrayUIDeathSprite = _effectDeath.gameObject.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < arrayUIDeathSprite.Length; ++i)
			{				
				if (arrayUIDeathSprite[i].name == "Sp_MyHero")
				{
					arrayUIDeathSprite[i].spriteName = _arenaBattleRankListPlayer._heroIcon.spriteName;
				}
			}
			
			StartCoroutine("CoTweenEffect", _effectDeath);
			break;
		}		
	}
	
	/// <summary>
	/// Fades in, holds for three seconds and fades out; the object stays active at zero alpha.
	/// </summary>
	IEnumerator CoTweenEffect(GameObject effect)
    {
		effect.SetActive(true);
		TweenAlpha.Begin(effect, 0.0f, 1.0f);
		yield return new WaitForSeconds(3.0f);
		
		TweenAlpha.Begin(effect, 1.0f, 0.0f);
	}
	
	/// <summary>
	/// Covers three cases: the player is the attacker, the player is the target (a death line with
	/// the death score), or neither, where the attacker sprite still shows the player's own icon.
	/// The score numbers come from the global table, and HideKillAssist closes the panel three
	/// seconds later.
	/// </summary>
	public void ShowKillAssist(int attackerUID, int targetUID, bool isAssist)
	{		
		//User - Attacker
		if (attackerUID == _arenaBattleRankListPlayer._userUID)
		{
			_panel_KillAssist.gameObject.SetActive(true);
			
			_sprite_Attacker.spriteName = _arenaBattleRankListPlayer._heroIcon.spriteName;
			_sprite_Target.spriteName = GetOtherUserHeroIcon(targetUID);
			
			if (isAssist)
			{				
				_label_KillAssist.text = string.Format("Assist +{0}", Table<GlobalTableData>.GetProperty("PvpArenaGetScoreAssist").Note);
			}
			else
			{
				_label_KillAssist.text = string.Format("Kill +{0}", Table<GlobalTableData>.GetProperty("PvpArenaGetScoreKill").Note);
			}
			
			StopCoroutine(HideKillAssist());
			StartCoroutine(HideKillAssist());
		}
		//User - Target
		else if (targetUID == _arenaBattleRankListPlayer._userUID)
		{
			_panel_KillAssist.gameObject.SetActive(true);
			
			_sprite_Attacker.spriteName = GetOtherUserHeroIcon(attackerUID);
			_sprite_Target.spriteName = _arenaBattleRankListPlayer._heroIcon.spriteName;
			_label_KillAssist.text = string.Format("Death {0}", Table<GlobalTableData>.GetProperty("PvpArenaGetScoreDeath").Note.ToString());
			
			StopCoroutine(HideKillAssist());
			StartCoroutine(HideKillAssist());
		}
		else
		{
			_panel_KillAssist.gameObject.SetActive(true);
			
			_sprite_Attacker.spriteName = _arenaBattleRankListPlayer._heroIcon.spriteName;
			_sprite_Target.spriteName = GetOtherUserHeroIcon(targetUID);
			
			if (isAssist)
			{				
				_label_KillAssist.text = string.Format("Assist +{0}", Table<GlobalTableData>.GetProperty("PvpArenaGetScoreAssist").Note);
			}
			else
			{
				_label_KillAssist.text = string.Format("Kill +{0}", Table<GlobalTableData>.GetProperty("PvpArenaGetScoreKill").Note);
			}
			
			StopCoroutine(HideKillAssist());
			StartCoroutine(HideKillAssist());	
		}		    	
	}
	
	/// <summary>
	/// Returns the icon of the active rank slot with this uid, or an empty string when there is
	/// none.
	/// </summary>
	string GetOtherUserHeroIcon(int uid)
	{
		for (int i = 0; i < _arenaBattleRankList.Length; ++i)
		{
			if (_arenaBattleRankList[i].gameObject.activeInHierarchy && _arenaBattleRankList[i]._userUID == uid)
			{
				return _arenaBattleRankList[i]._heroIcon.spriteName;
			}
		}
		return string.Empty;
	}
	
	IEnumerator HideKillAssist()	
	{		
		yield return new WaitForSeconds(3.0f);		
		_panel_KillAssist.gameObject.SetActive(false);		
    }
	
	/// <summary>
	/// Resets the cool time on each non-null skill button and on the accessory button.
	/// </summary>
	public void ResetSkillButton()
	{
		for (int i = 0; i < _skillButton.Length; i++)
		{
			if (_skillButton[i] != null)
			{
				_skillButton[i].ResetCoolTime();
			}
		}

		if (_accessorySkillButton != null)
		{
			_accessorySkillButton.ResetCoolTime();
		}
	}
	
	/// <summary>
	/// When the app resumes (pauseStatus false), asks the manager to request the battle end time.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus == false)
		{
			PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_EndTime();
		}
	}
	
	#region Count Down Ani
	/// <summary>
	/// Moves the countdown panel and label to their raised positions over 0.3 seconds.
	/// </summary>
	public void MoveCountDownPanel()
	{
		TweenPosition.Begin(_objCountDown, 0.3f, new Vector3(0.0f, 420.0f, 0.0f));
		TweenPosition.Begin(_label_CountDownTime.gameObject, 0.3f, new Vector3(0.0f, 326.0f, 0.0f));
	}
	
	/// <summary>
	/// Moves them back to the lower positions over 0.1 seconds.
	/// </summary>
	public void ResetCountDownPanel()
	{
		TweenPosition.Begin(_objCountDown, 0.1f, new Vector3(0.0f, 313.0f, 0.0f));
		TweenPosition.Begin(_label_CountDownTime.gameObject, 0.1f, new Vector3(0.0f, 298.0f, 0.0f));
	}
	#endregion
	
	#region Summon Hero Icon
	/// <summary>
	/// Fills two slots per town object type, from kTree up to but not including kReward_TopRank. A
	/// type value t maps to slots (t-1)*2 and (t-1)*2+1, so t 3 fills slots 4 and 5. A null hero
	/// list or a zero id clears the slot, while an id with no hero info leaves it unchanged.
	/// </summary>
	void InitSummonHeroSlot()
	{
		for (TownObjectTypeEnum type = TownObjectTypeEnum.kTree; type < TownObjectTypeEnum.kReward_TopRank; type++)
		{
			int[] heros = HeroInven.Instance.GetPlaceHerosFromTownObjectType(type);
			
			for (int heroindex = 0; heroindex < 2; heroindex++)
			{
				if (heros != null && heros[heroindex] != 0)
				{
					HeroInfo hero = HeroInven.Instance.GetHeroInfo(heros[heroindex]);
					if (hero != null)
					{
						SummonHeroSlot[((int)type - 1) * 2 + heroindex].SetHeroInfo(hero, 0);
					}
				}
				else
				{
					SummonHeroSlot[((int)type - 1) * 2 + heroindex].SetHeroInfo(null, 0);
				}
			}
		}		
	}
	#endregion

	public void ShowKillTips(KillTip tip)
	{	
		KillTipLabel1.gameObject.SetActive(true);
			
		if (!tip.isShutDown)
		{
			KillTipLabel1.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("PvpArenaKillTip"), tip.killName, tip.deadName);
		}
		else
		{
			KillTipLabel1.text = string.Format (InGameMessageTable.GetPropertyFromLanguage("PvpArenaKillTip2"), tip.killName, tip.deadName);
		}

		if (tip.killContinueCount >= 2)
		{
			KillTipLabel2.gameObject.SetActive(true);	
			
			// Clamped to 5 so the index stays within the four killContinueText keys; a streak of 7
			// uses index 3.
			int idx = tip.killContinueCount;
			if (idx > 5)
				idx = 5;

			KillTipLabel2.text = string.Format(InGameMessageTable.GetPropertyFromLanguage(killContinueText[idx - 2]), tip.killName);																		
		}
		else
		{
			KillTipLabel2.gameObject.SetActive(false);	
		}
		
		if (tip.KillMuchCount >= 3)
		{
			KillTipLabel3.gameObject.SetActive(true);	
			
			// Clamped to 10 over the eight killMuchText keys; a count of 4 uses index 1 and 12
			// uses index 7.
			int idx = tip.KillMuchCount;
			if (idx > 10)
				idx = 10;
			
			KillTipLabel3.text = string.Format(InGameMessageTable.GetPropertyFromLanguage(killMuchText[idx - 3]), tip.killName);		
		}
		else
		{
			KillTipLabel3.gameObject.SetActive(false);
		}
		
		KillTipTable.repositionNow = true;
		
	}
	
	/// <summary>
	/// Hides all three tip lines and clears the manager's kill-tip playing flag.
	/// </summary>
	public void HideKillTips()
	{
		KillTipLabel1.gameObject.SetActive(false);		
		KillTipLabel2.gameObject.SetActive(false);		
		KillTipLabel3.gameObject.SetActive(false);	

		PvpArenaManager.Instance.isPlayKilltip = false;
	}
			
	#region Sort by Custom Table
	/// <summary>
	/// Rebuilds otherUserList in the table's current child order by matching each child's pvp_uid
	/// to a user.
	/// </summary>
	public void SortByCustomTable()
	{
		List<PAUserHeroInfo> templist = new List<PAUserHeroInfo>();
		foreach(Transform item in root.GetChildList())
		{
			templist.Add(otherUserList.Find(rhs=>rhs.user_uid == item.GetComponent<PvpArenaBattleSlotUI>().pvp_uid));
		}
		otherUserList = templist;
	}
	#endregion
	
	#region Variables
	bool b_IsAutoSkill;
	public PvpArenaBattleSlotUI[] EnemySlots;
	
	public int[] positions;
	
	/// <summary>
	/// Runs alongside otherUserList: the entry at each position is the hero index shown for the
	/// user at that position.
	/// </summary>
	public List<int> enemySlotIdx = new List<int>();
	
	public int expireTime;

	//Effect
	public UISprite deadBg;
	public UILabel deadLabel;
	private bool isFirstSort;
	/// <summary>
	/// When true, the next list build resets each user's damage and kill dictionaries;
	/// UpdateBattleSlotUI then sets it false.
	/// </summary>
	public bool isFirstShow;
	
	/// <summary>
	/// Localization keys for kill streaks 2 to 5, indexed by streak minus 2.
	/// </summary>
	public string[] killContinueText = {
		"KillContinueTip1",
		"KillContinueTip2",
		"KillContinueTip3",
		"KillContinueTip4"
	};
	
	/// <summary>
	/// Localization keys for kill counts 3 to 10, indexed by count minus 3.
	/// </summary>
	public string[] killMuchText = {
		"KillMuchPeopleTip1",
		"KillMuchPeopleTip2",
		"KillMuchPeopleTip3",
		"KillMuchPeopleTip4",
		"KillMuchPeopleTip5",
		"KillMuchPeopleTip6",
		"KillMuchPeopleTip7",
		"KillMuchPeopleTip8"
	};
	
	public UILabel KillTipLabel1;
	public UILabel KillTipLabel2;
	public UILabel KillTipLabel3;
	
	public UITable KillTipTable;
	
	/// <summary>
	/// The enemy slot table; its child order gives the ranks set in UpdateBattleSlotUI and the
	/// order SortByCustomTable copies.
	/// </summary>
	public CustomTable root;
	
	public BattleHeroSlotUI[] SummonHeroSlot;
	
	public UIButton BaseAttackBtn;
	
	public List<PAUserHeroInfo> arenaList = new List<PAUserHeroInfo>();
	
	/// <summary>
	/// Filled from the manager by UpdateBattleSlotUI and emptied by ClearEnemySlot.
	/// </summary>
	public List<PAUserHeroInfo> otherUserList = new List<PAUserHeroInfo>();
	
	public List<int> otherUserRankList = new List<int>();
	
	#endregion
}
