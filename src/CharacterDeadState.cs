/*
 * Handles a character's death. Execute disables its collider, removes damage-over-time components
 * and starts the die animation through the AniStart coroutine. Characters that are not town or
 * quest objects slide backward through DeadMove. Execute then reports the death to the manager for
 * the current battle type; in quest, challenge and trial battles, DropCoinAndExp and MakeCoin hand
 * out rewards for monsters and bosses. AniStart sets _isPlayAniStart once the animation is
 * playing, and only then does Update start timing. When the animation ends and a short delay
 * passes, Update deactivates or destroys the object, or disables its colliders, depending on its
 * kind and mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterDeadState : CharacterState
{
	/// <summary>
	/// Seconds counted by Update after the die animation has stopped. Execute resets it to zero, so
	/// each death times its own delay.
	/// </summary>
	private float	_deadStartTime = 0.0f;
	/// <summary>
	/// Gate for Update. It stays false until AniStart sees the die animation playing, so the timer
	/// can't run before the animation has begun.
	/// </summary>
	private bool	_isPlayAniStart = false;

	public CharacterDeadState()
		: base()
	{
	}

	public override void Awake()
	{
		base.Awake();

		StateType	= CharacterStateType.eDead;
	}

	/// <summary>
	/// Runs every frame but does nothing until AniStart has confirmed the die animation started. It
	/// then waits for the animation to end plus a delay before removing the body.
	/// </summary>
	void	Update()
	{
		if (_isPlayAniStart == false)
		{
			return;
		}
		
		if (CharacterObj == null)
		{
			return;
		}

		// Because _isPlayAniStart proves the animation was playing earlier, a false result here
		// means it has finished.
		if (CharacterObj.IsPlayAnimation("die") == false)
		{
			_deadStartTime += Time.deltaTime;
			// The delay is 0.2 s normally and 1.3 s for bosses. For example, at 60 fps (deltaTime
			// about 0.0167) a boss needs 79 frames to pass 1.3.
			float startTime = 0.2f;
			if (CharacterObj._isBoss == true)
			{
				startTime = 1.3f;
			}
			// Cleanup runs only after the delay and only while the character object is still
			// active in the hierarchy.
			if (_deadStartTime > startTime && CharacterObj.gameObject.activeInHierarchy == true)
			{
				CharacterObj.NavAgentEnable(false);
				CharacterObj.StopAllCoroutines();

				if (CharacterObj._isTownObject == true)
				{
					TownObjectCharacter townObjectCharacter = CharacterObj.GetComponent<TownObjectCharacter>();
					if (townObjectCharacter)
					{
						// Gates kGate1 to kGate4 stay in the scene with their capsule and box
						// colliders off, so they no longer take part in collisions. Every other
						// town object is deactivated and destroyed.
						if (townObjectCharacter.Info.tableData.TownObjectType == TownObjectTypeEnum.kGate1
						 || townObjectCharacter.Info.tableData.TownObjectType == TownObjectTypeEnum.kGate2
						 || townObjectCharacter.Info.tableData.TownObjectType == TownObjectTypeEnum.kGate3
						 || townObjectCharacter.Info.tableData.TownObjectType == TownObjectTypeEnum.kGate4 )
						{
							CapsuleCollider CharacterCollider = CharacterObj.gameObject.GetComponent<CapsuleCollider>();
							if (CharacterCollider)
							{
								CharacterCollider.enabled = false;
							}
							BoxCollider CharacterBoxColider = CharacterObj.gameObject.GetComponent<BoxCollider>();
							if (CharacterBoxColider)
							{
								CharacterBoxColider.enabled = false;
							}
						}
						else
						{
							CharacterObj.gameObject.SetActive(false);
							Object.Destroy(CharacterObj.gameObject);
						}
					}
				}
				else if (CharacterObj._isQuestObject == true)
				{
					QuestObjectCharacter questObjectCharacter = CharacterObj.GetComponent<QuestObjectCharacter>();
					if (questObjectCharacter)
					{
						// Quest objects with BuildingType 1 keep their body with colliders off,
						// like gates. Any other value deactivates and destroys the object.
						if( questObjectCharacter.MonsterData.BuildingType == 1)
						{
							CapsuleCollider CharacterCollider = CharacterObj.gameObject.GetComponent<CapsuleCollider>();
							if (CharacterCollider)
							{
								CharacterCollider.enabled = false;
							}
							BoxCollider CharacterBoxColider = CharacterObj.gameObject.GetComponent<BoxCollider>();
							if (CharacterBoxColider)
							{
								CharacterBoxColider.enabled = false;
							}
						}
						else
						{
							CharacterObj.gameObject.SetActive(false);
							Object.Destroy(CharacterObj.gameObject);
						}
					}
				}
				else if (CharacterObj.IsGuildQuestMode == true || CharacterObj.IsTranscriptBossMode == true)
				{
					CharacterObj.gameObject.SetActive(false);
				}
				else if (CharacterObj._pvpMode == false)
				{
					CharacterObj.gameObject.SetActive(false);
					Object.Destroy(CharacterObj.gameObject);
					
				}
				else if (CharacterObj._pvpMode == true
					  && CharacterObj._isFriendHero == true)
				{
					// An enemy summon lowers the arena's live enemy summon count by one before it
					// is destroyed.
					if (CharacterObj._isEnemy == true)
					{
						PvpArenaManager.Instance.LiveEnemySummonCount -= 1;
					}
					CharacterObj.gameObject.SetActive(false);
					Object.Destroy(CharacterObj.gameObject);

				}
			}
		}
	}

	/// <summary>
	/// Spawns one pooled coin worth gold near the character, offset on X and Z by whole steps of
	/// 1/100 unit and turned to a random heading. Since integer Random.Range excludes its maximum,
	/// range 100 gives offsets from -1.00 to 0.99 and range 25 gives -0.25 to 0.24. The coin is
	/// then registered with the manager for the current battle type.
	/// </summary>
	void		MakeCoin(int gold, int range)
	{
		GameObject coinObj = (GameObject)ObjectPool.Intance.Get("Resources/Arts/Effect/Instant_Coin/Instant_Coin", gameObject.transform.localPosition + new Vector3(Random.Range(-range, range) / 100.0f, 0, Random.Range(-range, range) / 100.0f), Quaternion.Euler(0, Random.Range(0, 360), 0));
		if (coinObj != null && coinObj != null)
		{
			InstantCoin coin = coinObj.GetComponent<InstantCoin>();
			if (coin != null)
			{
				coin.SetDropCoin(gold);
				// In any other battle type the coin is spawned but registered with no manager.
				if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
				{
					QuestManager.Instance.AddCoin(coin);
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
				{
					ChallengeBattleManager.Instance.AddCoin(coin);
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
				{
					TrialBattleManager.Instance.AddCoin(coin);
				}
			}
		}
	}

	/// <summary>
	/// Pays rewards to the quest, challenge or trial manager, whichever matches the battle type. A
	/// boss's DropGold is split into coins of 5 plus one remainder coin over a wide radius; for
	/// example, DropGold 23 gives four coins of 5 and one of 3. A regular monster drops one coin
	/// worth its whole DropGold within a tight radius. Other battle types, and characters that are
	/// neither boss nor monster, get nothing.
	/// </summary>
	void    DropCoinAndExp()
	{
		if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
		{
			if (CharacterObj._isBoss == true)
			{
				// Precondition: a boss must be a MonsterCharacter, or this cast throws
				// InvalidCastException.
				MonsterCharacter monster = (MonsterCharacter)CharacterObj;

				int dropCoin = monster.Data.DropGold / 5;
				int lastCoin = monster.Data.DropGold % 5;

				monster._bossHpBar.SetZero();

				for (int i = 0; i < dropCoin; ++i)
				{
					MakeCoin(5, 100);
				}
				// Only a non-zero remainder adds a coin, so DropGold 20 gives exactly four coins.
				if (lastCoin > 0)
				{
					MakeCoin(lastCoin, 100);
				}

				QuestManager.Instance.GetExp(monster.Data.Exp);
			}
			else if (CharacterObj._isMonster == true)
			{
				MonsterCharacter monster = (MonsterCharacter)CharacterObj;

				MakeCoin(monster.Data.DropGold, 25);

				QuestManager.Instance.GetExp(monster.Data.Exp);
			}
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
		{
			if (CharacterObj._isBoss == true)
			{
				MonsterCharacter monster = (MonsterCharacter)CharacterObj;

				int dropCoin = monster.Data.DropGold / 5;
				int lastCoin = monster.Data.DropGold % 5;

				monster._bossHpBar.SetZero();

				for (int i = 0; i < dropCoin; ++i)
				{
					MakeCoin(5, 100);
				}
				if (lastCoin > 0)
				{
					MakeCoin(lastCoin, 100);
				}

				ChallengeBattleManager.Instance.GetExp(monster.Data.Exp);
			}
			else if (CharacterObj._isMonster == true)
			{
				MonsterCharacter monster = (MonsterCharacter)CharacterObj;

				MakeCoin(monster.Data.DropGold, 25);

				ChallengeBattleManager.Instance.GetExp(monster.Data.Exp);
			}
		}
		else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial)
		{
			if (CharacterObj._isBoss == true)
			{
				MonsterCharacter monster = (MonsterCharacter)CharacterObj;

				int dropCoin = monster.Data.DropGold / 5;
				int lastCoin = monster.Data.DropGold % 5;

				monster._bossHpBar.SetZero();

				for (int i = 0; i < dropCoin; ++i)
				{
					MakeCoin(5, 100);
				}
				if (lastCoin > 0)
				{
					MakeCoin(lastCoin, 100);
				}

				TrialBattleManager.Instance.GetExp(monster.Data.Exp);
			}
			else if (CharacterObj._isMonster == true)
			{
				MonsterCharacter monster = (MonsterCharacter)CharacterObj;

				MakeCoin(monster.Data.DropGold, 25);

				TrialBattleManager.Instance.GetExp(monster.Data.Exp);
			}
		}
	}
	/// <summary>
	/// The sound and the hit-shader reset happen on every call. The rest runs only while the
	/// character is not already dead, so a repeat call while dead does no more. IsDead is set
	/// before the battle bookkeeping below.
	/// </summary>
	public override void Execute()
	{
		base.Execute();
		if (CharacterObj._isBoss == true || CharacterObj._isHero == true)
		{
			// The sound name is the first three characters of DataCode plus "_dead". Substring
			// throws if DataCode has fewer than three characters.
			SoundManager.Instance.PlaySound( CharacterObj.DataCode.Substring(0,3) + "_dead");
		}
		CharacterObj.isHitShader = false;
		CharacterObj.ResetHitShader();

		if (CharacterObj != null)
		{
			if (CharacterObj.IsPlayAnimation("die") == false && CharacterObj.IsDead == false)
			{
				// Turns off the capsule collider, or the box collider if there is no capsule. If
				// the prefab has neither, an error is logged and processing continues.
				CapsuleCollider CharacterCollider = gameObject.GetComponent<CapsuleCollider>();
				if (CharacterCollider == null)
				{
					BoxCollider CharacterBoxColider = gameObject.GetComponent<BoxCollider>();
					if (CharacterBoxColider == null)
					{
						NativeDebug.LogError("@@@@@@@@@@@@@Not Found Collider Prefab[" + gameObject.name + "]@@@@@@@@@@@");
					}
					else
					{
						CharacterBoxColider.enabled = false;
					}
				}
				else
				{
					CharacterCollider.enabled = false;
				}

				CharacterObj.StopCriticalKnockBack();

				// Removes every DotDamage component so no damage over time keeps ticking on the
				// body.
				DotDamage[] dotDamages = CharacterObj.GetComponents<DotDamage>();
				for (int i = 0; i < dotDamages.Length; ++i)
				{
					Destroy(dotDamages[i]);
				}

				// Portals go back to the wait state instead of dying. They get no animation or
				// rewards, and IsDead stays false.
				if (CharacterObj._isPortal == true)
				{
					CharacterObj.ChangeState(CharacterStateType.eWait);
					return;
				}

				// AniStart plays the die animation and later opens the gate that Update waits on.
				StartCoroutine("AniStart");

				CharacterObj.IsDead = true;
				CharacterObj._target = null;
				_deadStartTime = 0.0f;

				// Town and quest objects stay in place with navigation turned off. Everything else
				// slides backward through DeadMove.
				if (CharacterObj._isTownObject == true)
				{
					CharacterObj.NavAgentEnable(false);
				}
				else if(CharacterObj._isQuestObject == true)
				{
					CharacterObj.NavAgentEnable(false);
					CharacterObj.NavmeshObstacleEnable(false);
				}
				else
				{
					DeadMove();
				}
				// Enemies are removed from the character manager here, except in PvP arena and
				// transcript boss battles. Transcript boss removes the character at the end of its
				// own branch, and the PvP arena removes only friend heroes.
				if (CharacterObj._isPortal == false && CharacterObj._isEnemy == true 
				 && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kPvpArena
				 && BattleManager.Instance.GetCurrentBattleType() != BattleTypeEnum.kTranscriptBoss)
				{
					CharacterManager.Instance.RemoveDeadCharacter(CharacterObj);
				}
				// Summons stop here, so they give no rewards and trigger none of the bookkeeping
				// below.
				if (CharacterObj._isSummon == true)
				{
					return;
				}

				if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kAdvQuest)
				{
					if (QuestManager.Instance)
					{
						DropCoinAndExp();
						// For a boss, the kill is recorded and the step is marked all dead before
						// CheckClear runs, so the clear check sees both.
						if (CharacterObj._isBoss == true)
						{
							MonsterCharacter monster = CharacterObj.GetComponent<MonsterCharacter>();
							QuestManager.Instance.KillBoss(monster._monsterTableID);
							CharacterManager.Instance.SetCurrentStepMonsterAllDead();//죽어 있어야 모든몬스터가 죽은거다.
							QuestManager.Instance.CheckClear();
						}
						else if (CharacterObj._isMonster == true || CharacterObj._isBoss == true)
						{
							MonsterCharacter monster = CharacterObj.GetComponent<MonsterCharacter>();
							if (monster)
							{
								QuestManager.Instance.KillMonster(monster._monsterTableID);
								QuestManager.Instance.CheckAppearMonsterWithOtherMonsterStepAllDead(monster);
							}
						}
					}
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge)
				{
					if (ChallengeBattleManager.Instance)
					{
						DropCoinAndExp();
						if (CharacterObj._isBoss == true)
						{
							MonsterCharacter monster = CharacterObj.GetComponent<MonsterCharacter>();
							ChallengeBattleManager.Instance.KillBoss(monster._monsterTableID);
							ChallengeBattleManager.Instance.CheckClear();
						}
						else if (CharacterObj._isMonster == true || CharacterObj._isBoss == true)
						{
							MonsterCharacter monster = CharacterObj.GetComponent<MonsterCharacter>();
							if (monster)
							{
								ChallengeBattleManager.Instance.KillMonster(monster._monsterTableID);
								ChallengeBattleManager.Instance.CheckAppearMonsterWithOtherMonsterStepAllDead(monster);
							}
						}
					}
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTownBattle)
				{
					// Town battles end when the manager reports the clear condition, after all
					// town pets are marked dead.
					if (TownBattleManager.Instance.CheckTownBattleClear())
					{
						CharacterManager.Instance.SetAllDeadTownPet();
						TownBattleManager.Instance.TownBattleEnd();
					}
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kPvpArena)
				{
					// -1 means no matching user was found. Kill tips are sent only when both the
					// killer's uid and the victim's uid matched.
					int killUID = -1;
					int deadUID = -1;
					if (!CharacterObj._isFriendHero)
					{
						// In robot mode, the other users are scanned, crediting a kill to the
						// attacker's uid and a death to the victim's. If the dead character has no
						// recorded attacker, Execute returns here and skips the target and slot
						// updates.
						if (PvpArenaManager.Instance.IsRobotMode && !CharacterObj._isSummon)
						{
							if (PvpArenaBattleUI.Instance.otherUserList.Count > 0)
							{
								for (int i = 0; i < PvpArenaBattleUI.Instance.otherUserList.Count; i++)
								{
									if (CharacterObj._attacker == null)
										return;
									
									if (PvpArenaBattleUI.Instance.otherUserList[i].user_uid == CharacterObj._attacker._pvpUID)
									{
										PvpArenaBattleUI.Instance.otherUserList[i].killCount += 1;
										killUID = PvpArenaBattleUI.Instance.otherUserList[i].user_uid;
									}
									if (PvpArenaBattleUI.Instance.otherUserList[i].user_uid == CharacterObj._pvpUID)
									{
										PvpArenaBattleUI.Instance.otherUserList[i].deadCount += 1;
										deadUID = PvpArenaBattleUI.Instance.otherUserList[i].user_uid;
									}
								}
								if(killUID != -1 && deadUID != -1)
								{
									PvpArenaManager.Instance.SetKillTips(killUID, deadUID);
								}
							}
						}
						// The player's target is cleared when it was this character or was already
						// empty, and the battle slots are refreshed.
						if (CharacterObj == PlayerManager.Instance.GetPlayCharacter()._target || PlayerManager.Instance.GetPlayCharacter()._target == null)
						{
							PlayerManager.Instance.GetPlayCharacter()._target = null;
							PvpArenaBattleUI.Instance.ClearTarget();
						}
						PvpArenaBattleUI.Instance.UpdateBattleSlotUI();
					}
					else
					{
						// A friend-hero summon that isn't the local player's is reported to the
						// server. In every case the summon leaves the arena summon list and the
						// character manager.
						if (PlayerManager.Instance.GetPlayCharacter()._pvpUID != ((HeroCharacter)CharacterObj)._pvpUID)
						{
							PvpArenaManager.Instance.Send_C2S_SummonHeroDead(((HeroCharacter)CharacterObj).PvpArenaUID, ((HeroCharacter)CharacterObj)._pvpUID); //자기 소환수가 아닐때 소환수 보냄
						}
						PvpArenaManager.Instance.SummonHeroList.Remove(CharacterObj);
						CharacterManager.Instance.RemoveCharacter(CharacterObj);
					}

				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kHeroDuel)
				{
					CharacterObj.IsDead = true;
					// _pvpUID 0 is counted as the player's side: its death scores for the enemy
					// and swaps the player slot. Any other uid scores for the player and swaps the
					// enemy slot.
					if (CharacterObj._pvpUID == 0)
					{
						HeroDuelUIManager.Instance.heroDuelBattle.player_UserInfo.deadCount++;
						HeroDuelUIManager.Instance.heroDuelBattle.enemy_UserInfo.killCount++;
						HeroDuelUIManager.Instance.heroDuelBattle.changePlayerSlot();
					}
					else
					{
						HeroDuelUIManager.Instance.heroDuelBattle.player_UserInfo.killCount++;
						HeroDuelUIManager.Instance.heroDuelBattle.enemy_UserInfo.deadCount++;
						HeroDuelUIManager.Instance.heroDuelBattle.changeEnemySlot();
						
					}
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGhostTrain)
				{
					CharacterObj.IsDead = true;
					// Scoring works as in hero duel but with no slot swap, and CheckIsEnd runs
					// after either tally.
					if (CharacterObj._pvpUID == 0)
					{
						GhostTrainUIManager.Instance.ghostTrainBattle.player_UserInfo.deadCount++;
						GhostTrainUIManager.Instance.ghostTrainBattle.enemy_UserInfo.killCount++;
					}
					else
					{
						GhostTrainUIManager.Instance.ghostTrainBattle.player_UserInfo.killCount++;
						GhostTrainUIManager.Instance.ghostTrainBattle.enemy_UserInfo.deadCount++;
					}
					GhostTrainUIManager.Instance.ghostTrainBattle.CheckIsEnd();
				}

				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBatttleTrial )
				{
					if (TrialBattleManager.Instance)
					{
						DropCoinAndExp();
						if (CharacterObj._isBoss == true)
						{
							MonsterCharacter monster = CharacterObj.GetComponent<MonsterCharacter>();
							TrialBattleManager.Instance.KillBoss(monster._monsterTableID);
							TrialBattleManager.Instance.CheckClear();
						}
						else if (CharacterObj._isMonster == true || CharacterObj._isBoss == true)
						{
							MonsterCharacter monster = CharacterObj.GetComponent<MonsterCharacter>();
							if (monster)
							{
								TrialBattleManager.Instance.KillMonster(monster._monsterTableID);
								TrialBattleManager.Instance.CheckAppearMonsterWithOtherMonsterStepAllDead(monster);
							}
						}
					}
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest)
				{
					// A death that is neither a friend hero nor a boss makes the manager reassess
					// player states. A boss death zeroes its bar and wins the battle. A friend
					// hero of the current quest user leaves the summon list. Every case ends with
					// RemoveDeadCharacter.
					if (CharacterObj._isFriendHero == false && CharacterObj._isBoss == false  )
					{
						 GuildQuestBattleManager.Instance.JudgeAllPlayerState(  );
					}
					else if (CharacterObj._isBoss == true)
					{
						if (CharacterObj._bossHpBar != null)
						{
							CharacterObj._bossHpBar.SetZero();
						}
						NativeDebug.LogError("guild boss dead");
						GuildQuestBattleManager.Instance.BattleWin();
					}
					else if (CharacterObj._isFriendHero == true && CharacterObj.GuildQuestUID == GuildQuestBattleInfo.Instance.QuestUserID && GuildQuestBattleManager.Instance != null)
					{
						GuildQuestBattleManager.Instance.SummonHeroList.Remove(CharacterObj);
					}
					CharacterManager.Instance.RemoveDeadCharacter(CharacterObj);
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp)
				{
					// An enemy boss ends guild PvP and returns at once. A friend hero that isn't
					// an enemy leaves the summon list.
					if (CharacterObj._isEnemy == true && CharacterObj._isBoss)
					{
						GuildPVPBattleManager.Instance.Send_Guild_PVP_End();
						return;
					}
					if (CharacterObj._isFriendHero == true && CharacterObj._isEnemy == false)
					{
						GuildPVPBattleManager.Instance.SummonHeroList.Remove(CharacterObj);
					}
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss)
				{
					// Only an enemy boss death triggers the world boss clear check.
					if (CharacterObj._isEnemy == true && CharacterObj._isBoss == true)
					{
						WorldBossBattleManager.Instance.CheckClear();
					}
				}
				else if (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss)
				{
					// For characters that are neither friend heroes nor transcript summons: the
					// current quest user's death reports PlayerDead, enemy monsters are removed by
					// table id, and the player's target is cleared if it pointed here. The current
					// user's friend heroes leave the summon list only once the battle has started.
					// Every case ends with RemoveDeadCharacter.
					if (CharacterObj._isFriendHero == false && CharacterObj.IsTranscriptSummonHero == false)
					{
						if (CharacterObj.TranscriptBossUserID == TranscriptBossInfo.Instance.CurQuestUserID)
						{
							TranscriptBossBattleManager.Instance.PlayerDead();
						}
						if (CharacterObj._isEnemy == true && CharacterObj._isMonster == true)
						{
							TranscriptBossBattleManager.Instance.RemoveDeadMonster(((MonsterCharacter)CharacterObj)._monsterTableID);
						}

						if (CharacterObj == PlayerManager.Instance.GetPlayCharacter()._target || PlayerManager.Instance.GetPlayCharacter()._target == null)
						{
							PlayerManager.Instance.GetPlayCharacter()._target = null;
						}
					}
					else if (CharacterObj._isFriendHero == true && CharacterObj.TranscriptBossUserID == TranscriptBossInfo.Instance.CurQuestUserID && TranscriptBossInfo.Instance.IsStartBattle)
					{
						TranscriptBossBattleManager.Instance.SummonHeroList.Remove(CharacterObj);
					}
					CharacterManager.Instance.RemoveDeadCharacter(CharacterObj);
				}
			}
		}
	}
	/// <summary>
	/// Pushes the body backward. It enables position updates, sets speed 7 and angular speed 120
	/// with avoidance off, and aims 4 units behind the facing direction. For example, at local
	/// position (10,0,5) facing +Z, the destination is (10,0,1). Nothing happens without a NavAgent
	/// or while the object is inactive.
	/// </summary>
	public void DeadMove()
	{
		if (CharacterObj != null && CharacterObj.NavAgent != null && CharacterObj.gameObject.activeSelf == true)
		{
			CharacterObj.NavAgent.updatePosition = true;		
			CharacterObj.NavAgent.angularSpeed = 120;
			CharacterObj.NavAgent.speed = 7;
			CharacterObj.SetAvoidance(ObstacleAvoidanceType.NoObstacleAvoidance);				
			
			Vector3 path = Vector3.zero;
			if( CharacterObj._isBoss == true )
			{
				path = CharacterObj.gameObject.transform.localPosition + CharacterObj.gameObject.transform.forward * -4;	
			}
			else
			{
				path = CharacterObj.gameObject.transform.localPosition + CharacterObj.gameObject.transform.forward * -4;	
			}
			if (CharacterObj.gameObject.activeSelf == true)
			{
				CharacterObj.NavAgent.destination = path;
			}
		}
	}
	/// <summary>
	/// Starts the die animation, with a screen effect for bosses, and polls every 0.1 s until it
	/// reports playing, then sets _isPlayAniStart. Clearing the flag first keeps Update idle while
	/// it waits.
	/// </summary>
	IEnumerator AniStart()
	{
		_isPlayAniStart = false;
		if (CharacterObj._isBoss == true)
		{
			CharacterObj.ShowDieScreenEffect();
		}
		CharacterObj.PlayAnimation("die");
		while (CharacterObj.IsPlayAnimation("die") == false)
		{
			yield return new WaitForSeconds(0.1f);
		}
		_isPlayAniStart = true;
	}

}
