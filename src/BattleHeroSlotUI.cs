/*
 * Runs one hero-summon slot in battle. SetHeroInfo binds a hero or none and reads the battle mode.
 * Clicks go through OnHeroSlotClick to a per-mode handler: on the slot's first use it summons at
 * once through UseHero and PlaySlot, and on later uses it checks gems, may show a confirmation
 * box, and sends a gem-summon packet. PlaySlot spawns a HeroCharacter and starts a timer that
 * LateUpdate counts down, removing the hero on expiry or death. SetClose waits for that timer to
 * run out before darkening the slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleHeroSlotUI : MonoBehaviour
{
	/// <summary>
	/// PlayerPrefs keys, one per mode, read by the click handlers: while a key is 0 a paid summon
	/// first shows a confirmation box, and PlaySlot sets it to 1. The challenge and world boss path
	/// uses the literal key "BattleUseHeroQuestion" instead.
	/// </summary>
	private const string c_PVPSummonHero = "PvpSummonHero";
	private const string c_GuildQuestSummonHero = "GuildQuestSummonHero";
    private const string c_GuildPVPSummonHero = "GuildPVPSummonHero";
	private const string c_TranscriptBossSummonHero = "TranscriptBossSummonHero";

	public UISprite _sprite_HeroIcon;
	public UISprite _sprite_BlackPanel;
	public UILabel _label_PlayTimeCount;
	public UISprite _sprite_Gem;
	public UILabel _label_GemCount;

	/// <summary>
	/// Hero bound by SetHeroInfo; null marks an empty slot, and LateUpdate and OnHeroSlotClick do
	/// nothing while it is null.
	/// </summary>
	public HeroInfo _info = null;

	/// <summary>
	/// 0 until the slot is first used; PlaySlot increments it, and the click handlers treat any
	/// value above 0 as needing gems. SetHeroInfo for an empty slot and CloseSlot both set it to
	/// kMaxUseCount.
	/// </summary>
	int _useCount = 0;
	/// <summary>
	/// Remaining seconds of the current summon; set in PlaySlot, reduced in LateUpdate and polled
	/// by CloseSlot.
	/// </summary>
	float _playTime = 0.0f;

	/// <summary>
	/// Hero spawned by the last PlaySlot; while it is non-null, clicks on the slot are ignored
	/// until LateUpdate clears it on timeout or death.
	/// </summary>
	HeroCharacter _heroCharacter = null;

	public GameObject ClickEffect;

	int kMaxUseCount; // 최대 사용 가능 개수

	/// <summary>
	/// Gem figures for the gem label, loaded in Start; refreshGemCount shows how they combine.
	/// </summary>
	int firstGemCount = 0;
	int addGemCount = 0;

	void Start()
	{
		// Start runs before the first frame, so the label shows the first-use figure until
		// refreshGemCount replaces it.
		firstGemCount = Table<GlobalTableData>.GetProperty("AdventurePlunderBuyJewel").Note;
		addGemCount = Table<GlobalTableData>.GetProperty("AdventurePlunderBuyJewel_Add").Note;
		_label_GemCount.text = string.Format("x{0}", firstGemCount.ToString());
	}

	/// <summary>
	/// Rebinds the slot and resets its state for the current battle. The VIP bonus to the maximum
	/// use count is left out during the scenario tutorial.
	/// </summary>
	public void SetHeroInfo(HeroInfo info, int pvpsummonidx = 0)
	{
		if (ScenarioTutorialManager.Instance._isScenarioTutorialPlay == true)
		{
			kMaxUseCount = Table<GlobalTableData>.GetProperty("PlunderSummonCount").Note;
		}
		else
		{
			kMaxUseCount = Table<GlobalTableData>.GetProperty("PlunderSummonCount").Note + UserInfo.Instance.GetVipTableData().AddPlunderSummonCount;
		}

		_info = info;
		_heroCharacter = null;

		// A bound hero starts unused with its icon visible; an empty slot is darkened and given
		// the maximum count, so it reads as used up.
		if (_info != null)
		{
			this._sprite_HeroIcon.spriteName = this._info.tableData.IconID;
			_sprite_HeroIcon.gameObject.SetActive(true);
			_sprite_BlackPanel.gameObject.SetActive(false);
			_sprite_Gem.gameObject.SetActive(false);
			_useCount = 0;
		}
		else
		{
			this._sprite_HeroIcon.spriteName = string.Empty;
			_sprite_HeroIcon.gameObject.SetActive(false);
			_sprite_BlackPanel.gameObject.SetActive(true);
			_sprite_Gem.gameObject.SetActive(false);

			_useCount = kMaxUseCount;
		}

		this._label_PlayTimeCount.gameObject.SetActive(false);

		// Mode flags are read once here, so later changes are not seen until SetHeroInfo runs
		// again. PvP comes from the arena manager, and the other modes come from the current
		// battle type.
		b_IsPvpMode = PvpArenaManager.Instance != null && PvpArenaManager.Instance._isPvpArenaStart == true;
		b_IsGuildQuestMode = BattleManager.Instance && (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildQuest);
		b_IsGuildPVPMode = BattleManager.Instance && (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kGuildPvp);
        b_IsTranscriptBossMode = BattleManager.Instance && (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kTranscriptBoss);
        // Clears the running timer and the PvP, guild quest and transcript boss cooldown flags, so
        // LateUpdate does not count down for the new hero.
        _playTime = 0.0f;
		b_IsPvpCoolTime = false;
		b_IsGuildQuestCoolTime = false;
        b_IsTranscriptBossCoolTime = false;
    }

	/// <summary>
	/// Stopping and then starting by name keeps a single CloseSlot running. Both calls must use the
	/// string form, because StopCoroutine by name only stops coroutines that were started by name.
	/// </summary>
	public void SetClose()
	{
		StopCoroutine("CloseSlot");
		StartCoroutine("CloseSlot");
	}

	/// <summary>
	/// Only a slot used at least once is closed. It polls every half second until the summon timer
	/// has run out, then darkens the slot, sets the count to the maximum and hides the gem icon. An
	/// unused slot is left as it is.
	/// </summary>
	IEnumerator CloseSlot()
	{
		if (_useCount > 0)
		{
			while (_playTime > 0.0f)
			{
				yield return new WaitForSeconds(0.5f);
			}

			this._sprite_BlackPanel.gameObject.SetActive(true);
			_useCount = kMaxUseCount;
			this._sprite_Gem.gameObject.SetActive(false);
		}

		yield break;
	}

	/// <summary>
	/// Refuses the summon with a message when the current mode's summon list has reached its cap.
	/// The mode checks run in the same order as in PlaySlot, with the challenge manager's
	/// castle-hero cap as the fallback.
	/// </summary>
	public void UseHero()
	{
		if (b_IsPvpMode == true)
		{
			if(PVPFriendHeroIsFull() == true)
			{
				FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));
				return;
			}
		}
		else if (b_IsGuildQuestMode == true)
		{
			if(GuildQuestSummonHeroIsFull() == true)
			{
				FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));
				return;
			}
		}
        else if (b_IsGuildPVPMode == true)
        {
            if (GuildPVPSummonHeroIsFull() == true)
            {
                FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));
                return;
            }
        }
		else if (b_IsTranscriptBossMode == true)
		{
			if (TranscriptBossHeroIsFull() == true)
			{
				FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));
				return;
			}
		}
		else
		{
			if (castleHeroIsFull() == true)
			{
				FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));
				return;
			}
		}

		PlaySlot();
	}

	/// <summary>
	/// The five IsFull helpers compare list size to the cap with &gt;=, so a list already over the
	/// cap also counts as full.
	/// </summary>
	bool TranscriptBossHeroIsFull()
	{
		return TranscriptBossBattleManager.Instance.SummonHeroList.Count >= TranscriptBossBattleManager.Instance.GetMaxSummonHeroCount;
	}

    bool GuildPVPSummonHeroIsFull()
    {
        return GuildPVPBattleManager.Instance.SummonHeroList.Count >= GuildPVPBattleManager.Instance.GetMaxSummonHeroCount;
    }

	bool GuildQuestSummonHeroIsFull()
	{
		return GuildQuestBattleManager.Instance.SummonHeroList.Count >= GuildQuestBattleManager.Instance.GetMaxSummonHeroCount;
	}

	bool castleHeroIsFull()
	{
		return ChallengeBattleManager.Instance.CastleHero.Count >= ChallengeBattleManager.Instance.CastleHeroCallMaxCnt;
	}

	bool PVPFriendHeroIsFull()
	{
		return PvpArenaManager.Instance.SummonHeroList.Count >= PvpArenaManager.Instance.GetMaXSummonHeroCount;
	}

	/// <summary>
	/// Spawns the summoned hero next to the current player character and wires it into the active
	/// mode. Nothing is spawned when the hero table entry or the player character is not found, but
	/// _useCount still rises.
	/// </summary>
	void PlaySlot()
	{
		// Only a repeat use counts toward TownBattleUI._heroSlotUseCount and sets the mode's
		// PlayerPrefs key, so later paid summons in that mode skip the confirmation box.
		if (_useCount > 0)
		{
			TownBattleUI.Instance._heroSlotUseCount++;

			if (b_IsPvpMode)
			{
				PlayerPrefs.SetInt(c_PVPSummonHero, 1);
			}
			else if (b_IsGuildQuestMode)
			{
				PlayerPrefs.SetInt(c_GuildQuestSummonHero, 1);
			}
			else if (b_IsGuildPVPMode)
			{
				PlayerPrefs.SetInt(c_GuildPVPSummonHero, 1);
			}
			else if (b_IsTranscriptBossMode)
			{
				PlayerPrefs.SetInt(c_TranscriptBossSummonHero, 1);
			}
			else
			{
				PlayerPrefs.SetInt("BattleUseHeroQuestion", 1);
			}

			// Writes the preference to disk right away.
			PlayerPrefs.Save();
		}

		_useCount++;

		HeroTableData hTableData = HeroTable.GetProperty(_info.hero_table_id);

		if (hTableData != null)
		{
			if (PlayerManager.Instance && PlayerManager.Instance.GetPlayCharacter())
			{
				string strPath = ResourceManager.CharacterPath() + hTableData.DataCode;
				GameObject playerModel = ResourceManager.Instance.RetrieveObject<GameObject>(strPath);

				if (playerModel != null)
				{
					// The hero is placed at the player's local position with this slot's rotation.
					GameObject modelObj = (GameObject)Object.Instantiate(playerModel, PlayerManager.Instance.GetPlayCharacter().transform.localPosition, transform.rotation);
					_heroCharacter = modelObj.AddComponent<HeroCharacter>();
					// Sets the hero up as an automatic friend hero that uses its skills on its
					// own, then plays the spawn effect on it.
					_heroCharacter.SetHeroData(hTableData, _info, HeroUIConst.MaxTeamMember);
					_heroCharacter.SetDefaultState(CharacterStateType.eIdle);
					_heroCharacter._isFriendHero = true;
					_heroCharacter._bAuto = true;
					_heroCharacter._isAutoSkill = true;
					_heroCharacter.CharacterAddEffect(EffectID.kSpawn_character, true);

					// Table values are in hundredths of a second, because the result is counted
					// down by Time.deltaTime. For example, a base Note of 3000 plus a VIP bonus of
					// 500 gives 30 + 5 = 35 seconds.
					_playTime = Table<GlobalTableData>.GetProperty("PlunderSummonTime").Note / 100.0f + UserInfo.Instance.GetVipTableData().AddPlunderCallTime / 100.0f;

					this._label_PlayTimeCount.gameObject.SetActive(true);
					this._sprite_BlackPanel.gameObject.SetActive(true);

					// Each mode's manager keeps its own summon list, and that list is what the
					// IsFull checks count. Challenge mode instead records the hero uid in
					// CastleHero further down.
					if (b_IsPvpMode)
					{
						_heroCharacter.PvpArenaUID = _info.uid;
						_heroCharacter._pvpUID = PvpArenaManager.Instance._pvpArenaReady.user_uid;
						_heroCharacter.PvpSummonHeroID = _info.hero_table_id;
						PvpArenaManager.Instance.SummonHeroList.Add(_heroCharacter);
					}
					else if (b_IsGuildQuestMode)
					{
						_heroCharacter.GuildQuestUID = GuildQuestBattleInfo.Instance.QuestUserID;
						_heroCharacter.IsGuildQuestMode = true;
						_heroCharacter.GuildSummonHeroID = _info.hero_table_id;
						GuildQuestBattleManager.Instance.SummonHeroList.Add(_heroCharacter);
					}
					else if (b_IsGuildPVPMode)
					{
						_heroCharacter.IsGuildPVPMode = true;
						GuildPVPBattleManager.Instance.SummonHeroList.Add(_heroCharacter);
					}
					else if(b_IsTranscriptBossMode)
					{
						_heroCharacter.IsTranscriptBossMode = true;
						_heroCharacter.IsTranscriptSummonHero = true;

						_heroCharacter.TranscriptBossUserID = TranscriptBossInfo.Instance.CurQuestUserID;
						_heroCharacter.TranscriptBossSummonHeroID = _info.hero_table_id;

						TranscriptBossBattleManager.Instance.SummonHeroList.Add(_heroCharacter);
					}

					CharacterManager.Instance.AddCharacter(_heroCharacter);
				}
				else
				{
					// When no prefab is found, this only logs. The effect, gem label, cooldown
					// flag and castle registration below still run.
					NativeDebug.LogError("Character Prefab Not Found Path : " + strPath);
				}

				ShowEffect();

				refreshGemCount();

				// Only PvP and transcript boss summons are reported to the server, and only when a
				// hero was created. The cooldown flag set in each branch is what starts
				// LateUpdate's countdown.
				if (b_IsPvpMode)
				{
					if (_heroCharacter != null)
					{
						PvpArenaManager.Instance.Send_C2S_Pvp_Arena_Battle_Summon(_info.hero_table_id, PlayerManager.Instance.Hero[PlayerManager.Instance.CurPlayCharacterIdx]._heroInfo.uid, _playTime, (int)_heroCharacter._hp, _heroCharacter.PvpArenaUID);
					}
					b_IsPvpCoolTime = true;
				}
				else if (b_IsGuildQuestMode)
				{
					b_IsGuildQuestCoolTime = true;
				}
				else if (b_IsGuildPVPMode)
				{
					b_IsGuildPVPCoolTime = true;
				}
				else if (b_IsTranscriptBossMode)
				{
					if (_heroCharacter != null)
					{
						TranscriptBossBattleManager.Instance.Send_C2S_TranscriptBoss_Battle_Summon(_info.hero_table_id, _playTime,  (int)_heroCharacter._hp);
					}
					b_IsTranscriptBossCoolTime = true;
				}
				else
				{
					// Challenge mode has no cooldown flag. LateUpdate recognises it by battle type
					// and removes this uid from CastleHero when the hero times out or dies.
					ChallengeBattleManager.Instance.CastleHero.Add(_info.uid);
				}
			}
		}
	}

	/// <summary>
	/// Cost grows linearly with uses. With firstGemCount 10 and addGemCount 5, _useCount 1 shows
	/// x10, and _useCount 3 shows 10 + 5 × 2 = x20. It is called after _useCount has been raised.
	/// </summary>
	void refreshGemCount()
	{
		int count = (_useCount == 1) ? firstGemCount : firstGemCount + (addGemCount * (_useCount - 1));
		_label_GemCount.text = string.Format("x{0}", count);
	}

	/// <summary>
	/// Paid summon request for guild PvP, challenge and world boss. It repeats the cap check
	/// because it can also run as the confirmation box callback, whose name the click handlers pass
	/// as a string, so a rename must update those strings. It waits for a reply through
	/// ClientSocket; battle_type is always 1 here.
	/// </summary>
	void sendTownBattleUsePlacementHero()
	{
		if (b_IsGuildPVPMode)
		{
			if (GuildPVPSummonHeroIsFull() == true)
			{
				FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));
				return;
			}
		}
		else if (castleHeroIsFull() == true)
		{
			FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));
			return;
		}

		CPacket msg = new CPacket();
		C2S_Town_Battle_UsePlacementHero recv = new C2S_Town_Battle_UsePlacementHero();

		recv.hero_uid = _info.uid;
		recv.battle_type = 1;

		msg.AddBsonPacket(recv, PacketType.Town_Battle_UsePlacementHero);
		ClientSocket.Instance.SendPacketWaitRequest(msg);
	}

	/// <summary>
	/// Gem summon for the PvP arena, sent through ArenaSocket with the hero table id rather than
	/// the hero uid.
	/// </summary>
	void sendPvpUsePlacementHero()
	{
		if (PVPFriendHeroIsFull() == true)
		{
			FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));

			return;
		}

		CPacket msg = new CPacket();
		C2S_Pvp_Arena_Battle_UseGemSummon recv = new C2S_Pvp_Arena_Battle_UseGemSummon();

		recv.hero_Id = _info.hero_table_id;

		msg.AddBsonPacket(recv, PacketType.Pvp_Arena_Battle_UseGemSummon);
		ArenaSocket.Instance.SendPacket(msg);
	}

	/// <summary>
	/// Gem summon for guild quest, sent on ClientSocket without waiting for a reply.
	/// </summary>
	void sendGuildModeUsePlacementHero()
	{
		if (GuildQuestSummonHeroIsFull() == true)
		{
			FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));

			return;
		}

		CPacket msg = new CPacket();
		C2S_Guild_Quest_UseGemSummon recv = new C2S_Guild_Quest_UseGemSummon();

		recv.hero_Id = _info.hero_table_id;

		msg.AddBsonPacket(recv, PacketType.Guild_Quest_UseGemSummon);
		ClientSocket.Instance.SendPacket(msg);
	}

	/// <summary>
	/// Gem summon for the transcript boss, sent through ArenaSocket like the PvP request.
	/// </summary>
	void SendTranscriptBossUsePlacementHero()
	{
		if (TranscriptBossHeroIsFull() == true)
		{
			FightRatioUI.Instance.PlayAniation(InGameMessageTable.GetPropertyFromLanguage("Challenge_HeroCountMax"));

			return;
		}

		CPacket msg = new CPacket();
		C2S_Transcript_Battle_UseGemSummon recv = new C2S_Transcript_Battle_UseGemSummon();

		recv.hero_Id = _info.hero_table_id;

		msg.AddBsonPacket(recv, PacketType.Transcript_Battle_UseGemSummon);
		ArenaSocket.Instance.SendPacket(msg);
	}

	/// <summary>
	/// Clicks are ignored while a summoned hero is alive. Challenge and world boss are detected
	/// from the current battle type on every click, while the other modes use the flags from
	/// SetHeroInfo. Outside all these modes, only the scenario tutorial summons directly.
	/// </summary>
	public void OnHeroSlotClick()
	{
		if (_heroCharacter == null)
		{
			if (_info != null)
			{
				if (BattleManager.Instance && (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss))
				{
					ChanllengeModeClickSlot();
				}
				else if (b_IsGuildPVPMode)
				{
					GuildPVPModeClickSlot();
				}
				else if (b_IsGuildQuestMode)
				{
					GuildQuestModeClickSlot();
				}
				else if (b_IsPvpMode == true)
				{
					PvpModeClickSlot();
				}
				else if (b_IsTranscriptBossMode)
				{
					TranscriptModeClickSlot();
				}
				else if (ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay == true )
				{
					UseHero();
				}
			}
			else if (_info != null && ScenarioTutorialManager.Instance && ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false && UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note && TownBattleManager.Instance.State == TownBattleState.kPlaying)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
			}
		}
	}

	/// <summary>
	/// Adds the click effect prefab as a child of this slot.
	/// </summary>
	void ShowEffect()
	{
		NGUITools.AddChild(gameObject, ClickEffect);
	}

    /// <summary>
    /// Mode flags come from SetHeroInfo. Each CoolTime flag is set by PlaySlot and makes LateUpdate
    /// run that mode's countdown.
    /// </summary>
    private bool b_IsPvpMode;
    private bool b_IsPvpCoolTime;

    private bool b_IsGuildQuestMode;
	private bool b_IsGuildQuestCoolTime;

    private bool b_IsGuildPVPMode;
    private bool b_IsGuildPVPCoolTime;

    private bool b_IsTranscriptBossMode;
    private bool b_IsTranscriptBossCoolTime;

    /// <summary>
    /// Runs the summon timer for whichever mode is active. In the first three branches the timer
    /// keeps running after the hero dies, so the slot reopens only once the full time has passed,
    /// with the gem icon shown and the dark panel hidden.
    /// </summary>
    void LateUpdate()
	{
		if (_info != null)
		{
			if (b_IsPvpMode == true && b_IsPvpCoolTime == true)
			{
                _playTime -= Time.deltaTime;
				// The label shows whole seconds, truncated: 4.7 seconds left displays 4.
				this._label_PlayTimeCount.text = ((int)_playTime).ToString();

				if (_playTime <= 0.0f)
				{
					if (_heroCharacter != null)
					{
						_heroCharacter.ChangeState(CharacterStateType.eDead);
						_heroCharacter = null;
					}

					b_IsPvpCoolTime = false;
					this._label_PlayTimeCount.gameObject.SetActive(false);
					this._sprite_Gem.gameObject.SetActive(true);
					this._sprite_BlackPanel.gameObject.SetActive(false);
				}
				else if (_heroCharacter != null && _heroCharacter.IsDead == true || PvpArenaManager.Instance._isPvpArenaStart == false)
				{
					if (_heroCharacter != null)
					{
						_heroCharacter.ChangeState(CharacterStateType.eDead);
						_heroCharacter = null;
					}
				}
			}
			else if (b_IsGuildQuestMode == true && b_IsGuildQuestCoolTime == true)
			{
				_playTime -= Time.deltaTime;
				this._label_PlayTimeCount.text = ((int)_playTime).ToString();

				if (_playTime <= 0.0f)
				{
					if (_heroCharacter != null)
					{
						_heroCharacter.ChangeState(CharacterStateType.eDead);
						_heroCharacter = null;
					}

					b_IsGuildQuestCoolTime = false;
					this._label_PlayTimeCount.gameObject.SetActive(false);
					this._sprite_Gem.gameObject.SetActive(true);
					this._sprite_BlackPanel.gameObject.SetActive(false);
				}
				else if (_heroCharacter != null && _heroCharacter.IsDead == true || GuildQuestBattleManager.Instance.IsGuildQuestStart == false)
				{
					if (_heroCharacter != null)
					{
						_heroCharacter.ChangeState(CharacterStateType.eDead);
						_heroCharacter = null;
					}
				}
			}
			else if (b_IsTranscriptBossMode == true && b_IsTranscriptBossCoolTime == true)
			{
				_playTime -= Time.deltaTime;
				_label_PlayTimeCount.text = ((int)_playTime).ToString();

				if (_playTime <= 0.0f)
				{
					if (_heroCharacter != null)
					{
						_heroCharacter.ChangeState(CharacterStateType.eDead);
						_heroCharacter = null;
					}

					b_IsTranscriptBossCoolTime = false;
					this._label_PlayTimeCount.gameObject.SetActive(false);
					this._sprite_Gem.gameObject.SetActive(true);
					this._sprite_BlackPanel.gameObject.SetActive(false);
				}
				else if (_heroCharacter != null && _heroCharacter.IsDead == true && _heroCharacter != null)
				{
					_heroCharacter.ChangeState(CharacterStateType.eDead);
					_heroCharacter = null;
				}
			}
			else if (BattleManager.Instance && (BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kBattleChallenge || BattleManager.Instance.GetCurrentBattleType() == BattleTypeEnum.kWorldBoss || (b_IsGuildPVPMode == true && b_IsGuildPVPCoolTime == true)))
			{
				if (_heroCharacter != null)
				{
					if (ChallengeBattleManager.Instance.GetChallengeState() == ChallengeState.kPlaying || WorldBossBattleManager.Instance.GetWorldBossState() == WorldBossState.kPlaying || GuildPVPBattleManager.Instance.GuildPVPState == GuildPVPState.kPlaying)
					{
						_playTime -= Time.deltaTime;
						this._label_PlayTimeCount.text = ((int)_playTime).ToString();

						if (_playTime <= 0.0f)
						{
							_heroCharacter.ChangeState(CharacterStateType.eDead);

							// Removing the uid lets castleHeroIsFull free a place for another
							// summon.
							if (ChallengeBattleManager.Instance.CastleHero.Contains(_heroCharacter._heroInfo.uid) == true)
							{
								ChallengeBattleManager.Instance.CastleHero.Remove(_info.uid);
							}

							_heroCharacter = null;
							this._label_PlayTimeCount.gameObject.SetActive(false);

							// During the scenario tutorial the slot stays dark instead of offering
							// a gem summon.
							if (!ScenarioTutorialManager.Instance || ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false)
							{
								this._sprite_Gem.gameObject.SetActive(true);
								this._sprite_BlackPanel.gameObject.SetActive(false);
							}
						}
						else if (_heroCharacter.IsDead == true)
						{
							// An early death zeroes the timer, so CloseSlot can proceed and the
							// slot reopens right away.
							_playTime = 0.0f;
							_heroCharacter.ChangeState(CharacterStateType.eDead);

							if (ChallengeBattleManager.Instance.CastleHero.Contains(_heroCharacter._heroInfo.uid) == true)
							{
								ChallengeBattleManager.Instance.CastleHero.Remove(_info.uid);
							}

							_heroCharacter = null;
							this._label_PlayTimeCount.gameObject.SetActive(false);

							if (!ScenarioTutorialManager.Instance || ScenarioTutorialManager.Instance._isScenarioTutorialPlay == false)
							{
								this._sprite_Gem.gameObject.SetActive(true);
								this._sprite_BlackPanel.gameObject.SetActive(false);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Guild quest click path. The first use summons at once through UseHero with no gem check, and
	/// later uses need at least the PlunderHeroJewel gem amount. The confirmation box shows that
	/// cost and calls sendGuildModeUsePlacementHero by name. Nothing happens when the quest is not
	/// playing, or when gems suffice but TownBattleManager is absent.
	/// </summary>
	void GuildQuestModeClickSlot()
	{
		if (GuildQuestBattleManager.Instance.State == GuildQuestState.kPlaying)
		{
			if (_useCount > 0)
			{
				if (TownBattleManager.Instance && UserInfo.Instance.UserInfoData.gem >= Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
				{
					int useHeroQuestion = PlayerPrefs.GetInt(c_GuildQuestSummonHero, 0);

					if (useHeroQuestion == 0)
					{
						MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattleUseHeroQuestion"), Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note),
															 gameObject,
															 "sendGuildModeUsePlacementHero",
															 InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
					}
					else
					{
						sendGuildModeUsePlacementHero();
					}
				}
				else if (UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
				}
			}
			else
			{
				UseHero();
			}
		}
	}

	/// <summary>
	/// Same flow as the guild quest handler, for guild PvP, sending through
	/// sendTownBattleUsePlacementHero.
	/// </summary>
	void GuildPVPModeClickSlot()
	{
		if (GuildPVPBattleManager.Instance.GuildPVPState == GuildPVPState.kPlaying)
		{
			if (_useCount > 0)
			{
				if (TownBattleManager.Instance && UserInfo.Instance.UserInfoData.gem >= Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
				{
					int useHeroQuestion = PlayerPrefs.GetInt(c_GuildPVPSummonHero, 0);

					if (useHeroQuestion == 0)
					{
						MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattleUseHeroQuestion"), Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note),
															 gameObject,
															 "sendTownBattleUsePlacementHero",
															 InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
					}
					else
					{
						sendTownBattleUsePlacementHero();
					}
				}
				else if (UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
				{
					MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
				}
			}
			else
			{
				UseHero();
			}
		}
	}

	/// <summary>
	/// Challenge and world boss path. It applies while either battle is playing, does nothing
	/// during the scenario tutorial, and uses the prompt key "BattleUseHeroQuestion".
	/// </summary>
	void ChanllengeModeClickSlot()
	{
		if (WorldBossBattleManager.Instance.GetWorldBossState() == WorldBossState.kPlaying || ChallengeBattleManager.Instance.GetChallengeState() == ChallengeState.kPlaying)
		{
			if (!ScenarioTutorialManager.Instance._isScenarioTutorialPlay)
			{
				if (_useCount > 0)
				{
					if (TownBattleManager.Instance && UserInfo.Instance.UserInfoData.gem >= Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
					{
						int useHeroQuestion = PlayerPrefs.GetInt("BattleUseHeroQuestion", 0);

						if (useHeroQuestion == 0)
						{
							MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattleUseHeroQuestion"),
																				Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note),
																				gameObject,
																				"sendTownBattleUsePlacementHero",
																				InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
						}
						else
						{
							sendTownBattleUsePlacementHero();
						}
					}
					else if (UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
					{
						MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
					}
				}
				else
				{
					UseHero();
				}
			}
		}
	}

	/// <summary>
	/// PvP path; unlike the guild and challenge handlers, it has no battle-state check.
	/// </summary>
	void PvpModeClickSlot()
	{
		if (_useCount > 0)
		{
			if (TownBattleManager.Instance && UserInfo.Instance.UserInfoData.gem >= Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
			{
				int useHeroQuestion = PlayerPrefs.GetInt(c_PVPSummonHero, 0);

				if (useHeroQuestion == 0)
				{
					MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattleUseHeroQuestion"),
																		Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note),
																		gameObject,
																		"sendPvpUsePlacementHero",
																		InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
				}
				else
				{
					sendPvpUsePlacementHero();
				}
			}
			else if (UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
			}
		}
		else
		{
			UseHero();
		}
	}

	/// <summary>
	/// Transcript boss path; its gem check requires TranscriptBossBattleManager rather than
	/// TownBattleManager.
	/// </summary>
	void TranscriptModeClickSlot()
	{
		if (_useCount > 0)
		{
			if (TranscriptBossBattleManager.Instance && UserInfo.Instance.UserInfoData.gem >= Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
			{
				int useHeroQuestion = PlayerPrefs.GetInt(c_TranscriptBossSummonHero, 0);

				if (useHeroQuestion == 0)
				{
					MessageBoxUI.Instance.PushMessageBox(string.Format(InGameMessageTable.GetPropertyFromLanguage("TownBattleUseHeroQuestion"), Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note),
														 gameObject,
														 "SendTranscriptBossUsePlacementHero",
														 InGameMessageTable.GetPropertyFromLanguage("_staticButtonLabel_Ok"));
				}
				else
				{
					SendTranscriptBossUsePlacementHero();
				}
			}
			else if (UserInfo.Instance.UserInfoData.gem < Table<GlobalTableData>.GetProperty("PlunderHeroJewel").Note)
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("TownBattleUsePlacementHero.kNotEnoughGem"));
			}
		}
		else
		{
			UseHero();
		}
	}
}
