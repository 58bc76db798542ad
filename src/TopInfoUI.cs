/*
 * Runs the top bar shared by the lobby screens. Screens call ChangeState when they open, which
 * records the previous state in _preState, clears the title and shows or hides the bar. The back
 * button then reads _state and closes the screen that state names, and usually opens the screen it
 * came from and sets the matching state. The counters are refreshed from the user, guild and
 * ghost-train singletons on request, and stay as they were when those are not loaded.
 */
using UnityEngine;

/// <summary>
/// The top bar over the screens: title, gold, gem and friendship point, the guild and ghost-train
/// counters, the mail signs and the back button. Each screen switches its state when it opens;
/// the back button closes the screen of the current state and returns to the screen it came from.
/// </summary>
public class TopInfoUI : MonoBehaviour
{
	/// <summary>
	/// The screen or sub-screen the bar is in. Back does nothing for kNull, kLobby and kTownLobby;
	/// the four ...ToShop / kActivityUIshop states mark a shop opened over another screen.
	/// </summary>
	public enum TopInfoUIState
	{
		kNull = 0,
		kLobby,
		kTownLobby,
		kTownInfoUI,
		kTownObjectInfo,
		kTownPlaceUI,
		kTownUpgradeCompoundUI,
		kMakeItemDlg,
		kMakeItemShop,
		kMakeGodItemSelect,
		kGuardianInfo,
		kGuardianUpgradeLevel,
		kQuestLobby,
		kMagicTrialUI,
		kMagicTrialReady,
		kFightRankUI,
		kFriendUI,
		kGameOption,
		kMailUI,
		kPictureBookUI,
		kActivityUI,
		kActivityUIshop,
		kHonourShopUI,
		kMagicDragonBoxUI,
		kJapanDraw,
		kSomeoneUI,
		kInvasionBossUI,
		kInvasionBossDetailUI,
		kHeroUITeam,
		kHeroUIAdv,
		kHeroUIAdvTeam,
		kHeroUIAdvToShop,
		kHeroUIPvpArena,
		kHeroUIPvpArenaTeam,
		kHeroUIPvpArenaToShop,
		kHeroUIPvpTeamTeam,
		kHeroUIChallengeTeam,
		kHeroMagicTrialTeam,
		kHeroUITownBattle,
		kHeroUITownBattleTeam,
		kHeroUITownBattleToShop,
		kHeroUITownBattleEnemyInfo,
		kHeroUITownBattleMapEnemyInfo,
		kHeroUIPlaceHeroObject,
		kHeroUIPlaceHeroCastle,
		kHeroUIEquip,
		kHeroUIEquipInlay,
		kHeroUIEquipMix,
		kHeroUIEvolution,
		kHeroUIEvolution1,
		kHeroUIMix1,
		kHeroSellAllReady,
		kEquipSellAllReady,
		kSpecialize,
		kHeroPictureCompound,
		kHeroUpCompound,
		kPvpMode,
		kPvpArena,
		kPvpTeam,
		kPvpTeamRecord,
		kPvpTeamResOccupy,
		kKnightDuelUI,
		kKnightDuelRecord,
		kHeroDuel,
		kGhostTrain,
		kAttributeBattleUI,
		kChallengeReady,
		kWorldBoss,
		kWorldBossAward,
		kTranscriptBoss,
		kTownBattleMode,
		kTownBattleLobby,
		kTownBattlePve,
		kTownBattlePveInfo,
		kTownBattlePvpMap,
		kGuildUI,
		kGuildList,
		kGuildManage,
		kGuildRank,
		kGuildAtlar,
		kGuildAtlarSwitch,
		kGuildTrial,
		kGuildTrialReady,
		kGuildQuestSelect,
		kGuildFeedBoss,
		kGuildQuestRoom,
		kGuildQuestReady,
		kGuildPVPInfo,
		kGuildPVPSelect,
		kGuildPVPReady
	}

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; other screens reach the bar through it, e.g.
	/// TownObjectPlacementUI.Hide calls ChangeState on it.
	/// </summary>
	public static TopInfoUI Instance;

	/// <summary>
	/// The current state, kNull until the first ChangeState; only ChangeState assigns it.
	/// </summary>
	public TopInfoUIState _state = TopInfoUIState.kNull;
	/// <summary>
	/// The state before the last change; screens read and set it to know where to return.
	/// </summary>
	public TopInfoUIState _preState = TopInfoUIState.kNull;

	public UILabel _label_TopInfoTitle;
	public GameObject _backButton;
	/// <summary>
	/// The gold, gem and friendship counters, hidden while the shop shows its own.
	/// </summary>
	public GameObject _topInfoItems;
	public UILabel _goldLabel;
	public UILabel _gemLabel;
	public UILabel _friendshipLabel;
	public GameObject _friendshipGameObject;
	/// <summary>
	/// Hidden, with the friendship counter shown again, when back leaves the guild screen (the
	/// kGuildUI case).
	/// </summary>
	public GameObject ObjGuildCoin;
	public UILabel _guildCoinLabel;
	public UILabel _appointLabel;
	/// <summary>
	/// Shown only while the state is kGhostTrain; ChangeState sets it on every call.
	/// </summary>
	public GameObject _ghostObj;
	public UILabel _ghostLabel;
	public GameObject _chatGameObject;
	public GameObject _mailNewSign;
	public GameObject _mailNoticeSign;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		Instance = null;
	}

	/// <summary>
	/// Every Show refreshes gold, gem and friendship, so reopening the bar picks up spending done
	/// while it was hidden.
	/// </summary>
	public void Show()
	{
		gameObject.SetActive(true);
		UpdateTopInfo();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Switches to the screen state: the title is cleared for the screen to set, the back button
	/// shows outside the town lobby, and the bar is shown, except while buildings are placed.
	/// Switching to the current state keeps _preState.
	/// </summary>
	public void ChangeState(TopInfoUIState state)
	{
		// Only a real change moves _state into _preState; calling twice with the same state would
		// otherwise make _preState equal _state and lose the way back.
		if (_state != state)
		{
			_preState = _state;
			_state = state;
			_label_TopInfoTitle.text = string.Empty;
		}
		// Applied even when the state is unchanged, so a repeated call still restores the button
		// and the ghost counter.
		_backButton.SetActive(state != TopInfoUIState.kTownLobby);
		_ghostObj.SetActive(state == TopInfoUIState.kGhostTrain);
		// Only the placement screen hides the whole bar; Hide does not touch _state, so it stays
		// kTownPlaceUI until the next ChangeState.
		if (state == TopInfoUIState.kTownPlaceUI)
		{
			Hide();
		}
		else
		{
			Show();
		}
	}

	public void SetTitleLabel(string title)
	{
		_label_TopInfoTitle.text = title;
	}

	public void UpdateTopInfo()
	{
		// Before the user data is loaded the labels keep their previous text.
		if (UserInfo.Instance == null || UserInfo.Instance.UserInfoData == null)
		{
			return;
		}
		// "#,##0" groups thousands and keeps at least one digit: 1234567 becomes "1,234,567" under
		// a culture using commas, and 0 becomes "0".
		_goldLabel.text = UserInfo.Instance.UserInfoData.gold.ToString("#,##0");
		_gemLabel.text = UserInfo.Instance.UserInfoData.gem.ToString("#,##0");
		_friendshipLabel.text = UserInfo.Instance.UserInfoData.friendship_point.ToString("#,##0");
	}

	public void UpdateGuildCoin()
	{
		// Outside a joined guild the label is left as it was.
		if (GuildUIWithJoin.Instance != null && GuildUIWithJoin.Instance.OwnMember != null)
		{
			_guildCoinLabel.text = GuildUIWithJoin.Instance.OwnMember.GuildCoinNum.ToString("#,##0");
		}
	}

	/// <summary>
	/// The contribution the player has gathered in the guild.
	/// </summary>
	public void UpdateAppointLabel()
	{
		if (GuildUIWithJoin.Instance != null && GuildUIWithJoin.Instance.OwnMember != null && GuildUIWithJoin.Instance.OwnMember.Message != null)
		{
			_appointLabel.text = GuildUIWithJoin.Instance.OwnMember.Message.AppointSum.ToString("#,##0");
		}
	}

	/// <summary>
	/// The ghost-train shop coins.
	/// </summary>
	public void UpdateGhostLabel()
	{
		if (GhostTrainUIManager.Instance != null && GhostTrainUIManager.Instance.ghostTrainShop != null)
		{
			_ghostLabel.text = GhostTrainUIManager.Instance.ghostTrainShop.coinCount.ToString("#,##0");
		}
	}

	public void LobbyMailNew(bool value)
	{
		_mailNewSign.SetActive(value);
	}

	public void LobbyMailNotice(bool value)
	{
		_mailNoticeSign.SetActive(value);
	}

	public void HideTopInfoItems()
	{
		_topInfoItems.SetActive(false);
	}

	public void ShowTopInfoItems()
	{
		_topInfoItems.SetActive(true);
	}

	public void OnGoldButtonClick()
	{
		// The bar only forwards the tap; the shop screen decides which page opens.
		ShopUI.Instance.OnClickTopGoldButton();
	}

	public void OnJewelButtonClick()
	{
		ShopUI.Instance.OnClickTopJewelButton();
	}

	/// <summary>
	/// Returns the bar to the hero screen after a screen opened from it (e.g. the dragon box shop).
	/// </summary>
	public void BackHeroUi()
	{
		ChangeState(TopInfoUIState.kHeroUITeam);
	}

	/// <summary>
	/// A shop or draw screen opened over the current screen closes first and gives that screen
	/// back. Otherwise the screen of the current state closes and the one it came from opens.
	/// </summary>
	public void OnBackButtonClick()
	{
		// Captured before the shop or draw screen closes, because its HideBeforeCheck may itself
		// change _state; ReturnFromShop compares against this copy.
		TopInfoUIState state = _state;
		// The shop is checked before the draw screen, and only one of them closes per press.
		if (ShopUI.Instance != null && ShopUI.Instance.gameObject.activeSelf)
		{
			ShopUI.Instance.HideBeforeCheck();
			ReturnFromShop(state);
			return;
		}
		if (DrawUI.Instance != null && DrawUI.Instance.gameObject.activeSelf)
		{
			DrawUI.Instance.HideBeforeCheck();
			ReturnFromShop(state);
			return;
		}

		switch (state)
		{
		case TopInfoUIState.kNull:
		case TopInfoUIState.kLobby:
		case TopInfoUIState.kTownLobby:
			break;
		case TopInfoUIState.kHeroUIAdvToShop:
		case TopInfoUIState.kHeroUIPvpArenaToShop:
		case TopInfoUIState.kHeroUITownBattleToShop:
		case TopInfoUIState.kActivityUIshop:
			// The shop has already closed: back acts for the screen it was opened from.
			if (_preState != state)
			{
				// ChangeState swaps the two states, so the call below runs back for the screen
				// under the shop. Example: _state kHeroUIAdvToShop, _preState kHeroUIAdvTeam gives
				// _state kHeroUIAdvTeam, then the kHeroUIAdvTeam case hides the heroes, shows the
				// quest lobby and ends in kQuestLobby.
				ChangeState(_preState);
				OnBackButtonClick();
			}
			else
			{
				BackToTownLobby();
			}
			break;

		// Screens opened from the town lobby.
		case TopInfoUIState.kQuestLobby:
			QuestLobbyUI.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kMagicTrialUI:
			MagicTrialUI.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kFightRankUI:
			FightRankUI.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kMailUI:
			MailUI.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kPictureBookUI:
			PictureBookUI.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kGameOption:
			GameOptionsUI.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kFriendUI:
			FriendUI.Instance.Hide();
			// Friends opened from the options return to the options; this branch itself does not
			// change the bar's state.
			if (_preState == TopInfoUIState.kGameOption)
			{
				GameOptionsUI.Instance.Show();
			}
			else
			{
				BackToTownLobby();
			}
			break;
		case TopInfoUIState.kActivityUI:
			// A guess screen open over the activity screen closes alone, leaving the state
			// kActivityUI so a second press leaves the activities.
			if (GuessUI.Instance != null && GuessUI.Instance.gameObject.activeSelf)
			{
				GuessUI.Instance.Hide();
			}
			else
			{
				ActivityUIManager.Instance.Hide();
				BackToTownLobby();
			}
			break;
		case TopInfoUIState.kMagicDragonBoxUI:
			// Only the store is hidden here; the bar's state is not changed in this case.
			DynamicStore.Instance.Hide();
			break;
		case TopInfoUIState.kHonourShopUI:
			HonorShopUI.Instance.OnBackButtonClick();
			break;
		case TopInfoUIState.kJapanDraw:
			// The draw screen has a scene of its own, so the town is loaded again.
			JapanDrawUI.Instance.Hide();
			TownInfo.Instance.LoadTownLobby();
			break;
		case TopInfoUIState.kSomeoneUI:
			SomeoneUI.Instance.StatusRecoveryScene();
			break;
		case TopInfoUIState.kTownPlaceUI:
			BackToTownLobby();
			break;
		case TopInfoUIState.kInvasionBossUI:
			InvasionBossUI.Instance.OnClickCloseBtn();
			break;
		case TopInfoUIState.kInvasionBossDetailUI:
			InvasionBossDetailUI.instance.Hide();
			InvasionBossUI.Instance.Show();
			break;

		// Town buildings.
		case TopInfoUIState.kTownInfoUI:
			TownInfoUI.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kTownObjectInfo:
			if (TownGateInfoUI.Instance != null && TownGateInfoUI.Instance.gameObject.activeSelf)
			{
				TownGateInfoUI.Instance.Hide();
				TownInfoUI.Instance.Show();
			}
			else
			{
				TownObjectInfoUI.Instance.Hide();
				// An object opened from the town info screen returns there; otherwise the lobby's
				// objects are shown again with TownLobbyUIObjectShow, not through BackToTownLobby.
				if (TownInfoUI.Instance != null && TownInfoUI.Instance._isInDepth)
				{
					TownInfoUI.Instance.Show();
				}
				else
				{
					TownLobbyUI.Instance.TownLobbyUIObjectShow();
					ChangeState(TopInfoUIState.kTownLobby);
				}
			}
			break;
		case TopInfoUIState.kMakeItemDlg:
			MakeItemDlgUI.Instance.Hide();
			break;
		case TopInfoUIState.kMakeItemShop:
			// The dialog object is reactivated directly, not through its Show.
			MakeItemDlgUI.Instance.gameObject.SetActive(true);
			ChangeState(TopInfoUIState.kMakeItemDlg);
			break;
		case TopInfoUIState.kMakeGodItemSelect:
			MakeItemDlgUI.Instance.GodMakeSelectUI.Hide();
			ChangeState(TopInfoUIState.kMakeItemDlg);
			break;
		case TopInfoUIState.kGuardianInfo:
			GuardianInfoUI.Instance.CloseButtonClick();
			ChangeState(TopInfoUIState.kTownObjectInfo);
			break;
		// One level per press: upgrade level goes to guardian info, and the next press goes from
		// kGuardianInfo to kTownObjectInfo.
		case TopInfoUIState.kGuardianUpgradeLevel:
			GuardianInfoUpgradeLevelUI.Instance.gameObject.SetActive(false);
			ChangeState(TopInfoUIState.kGuardianInfo);
			break;
		case TopInfoUIState.kHeroUIPlaceHeroObject:
		case TopInfoUIState.kHeroUIPlaceHeroCastle:
			HeroUIManager.Instance.Hide();
			ChangeState(TopInfoUIState.kTownObjectInfo);
			break;

		// The hero screens.
		case TopInfoUIState.kHeroUITeam:
			HeroUIManager.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kHeroSellAllReady:
			HeroTeamUI.Instance.CancelHeroChoose();
			break;
		case TopInfoUIState.kEquipSellAllReady:
			HeroUIEquipList.Instance.CancelEquipSellAll();
			break;
		case TopInfoUIState.kHeroUIEquip:
			HeroUIEquipInfo.Instance.OnClickClose();
			break;
		case TopInfoUIState.kHeroUIEquipMix:
			HeroUIEquipMix.Instance.Hide();
			break;
		case TopInfoUIState.kSpecialize:
			HeroSpecializeUI.Instance.Hide();
			break;
		case TopInfoUIState.kHeroUIEquipInlay:
		case TopInfoUIState.kHeroUIEvolution:
		case TopInfoUIState.kHeroUIEvolution1:
		case TopInfoUIState.kHeroUIMix1:
		case TopInfoUIState.kHeroPictureCompound:
		case TopInfoUIState.kHeroUpCompound:
		case TopInfoUIState.kTownUpgradeCompoundUI:
			// The hero team screen sets the bar's state by what the hero screens were opened for.
			HeroUIManager.Instance.SwitchState(HeroUIConst.StateType.kTeam);
			break;

		// Heroes picked for a battle, and team edits, go back to the mode they were opened from.
		case TopInfoUIState.kHeroUIAdv:
		case TopInfoUIState.kHeroUIAdvTeam:
			HeroUIManager.Instance.Hide();
			QuestLobbyUI.Instance.Show();
			ChangeState(TopInfoUIState.kQuestLobby);
			break;
		case TopInfoUIState.kMagicTrialReady:
		case TopInfoUIState.kHeroMagicTrialTeam:
			HeroUIManager.Instance.Hide();
			MagicTrialUI.Instance.Show();
			ChangeState(TopInfoUIState.kMagicTrialUI);
			break;
		case TopInfoUIState.kChallengeReady:
		case TopInfoUIState.kHeroUIChallengeTeam:
			HeroUIManager.Instance.Hide();
			ChallengeUI.Instance.Show();
			ChangeState(TopInfoUIState.kPvpMode);
			break;
		// Unlike the other team cases, the arena cases set no new state here.
		case TopInfoUIState.kHeroUIPvpArena:
		case TopInfoUIState.kHeroUIPvpArenaTeam:
			HeroUIManager.Instance.Hide();
			PvpArenaUI.Instance.Show();
			break;
		case TopInfoUIState.kHeroUIPvpTeamTeam:
			HeroUIManager.Instance.Hide();
			PvpTeamUI.Instance.Show();
			ChangeState(TopInfoUIState.kPvpTeam);
			break;

		// Arena, team battle and the other modes of the battle hub.
		case TopInfoUIState.kPvpMode:
			// The challenge and magic trial screens open under the kPvpMode state (see
			// kChallengeReady), so back first closes whichever is open and shows the battle hub;
			// only with neither open does the hub itself close. Challenge is checked first.
			if (ChallengeUI.Instance != null && ChallengeUI.Instance.gameObject.activeSelf)
			{
				ChallengeUI.Instance.Hide();
				PvpModeUI.Instance.Show();
			}
			else if (MagicTrialUI.Instance != null && MagicTrialUI.Instance.gameObject.activeSelf)
			{
				MagicTrialUI.Instance.Hide();
				PvpModeUI.Instance.Show();
			}
			else
			{
				PvpModeUI.Instance.Hide();
				BackToTownLobby();
			}
			break;
		case TopInfoUIState.kPvpArena:
			PvpArenaUI.Instance.Hide();
			PvpModeUI.Instance.Show();
			break;
		case TopInfoUIState.kPvpTeam:
			PvpTeamUI.Instance.Hide();
			PvpModeUI.Instance.Show();
			break;
		case TopInfoUIState.kPvpTeamRecord:
			PvpTeamRecordUI.Instance.OnClickBack();
			break;
		case TopInfoUIState.kKnightDuelRecord:
			PvpTeamRecordUI.Instance.gameObject.SetActive(false);
			PvpTeamRecordUI.Instance.OnClikKnightBack();
			break;
		case TopInfoUIState.kKnightDuelUI:
			KnightDuelUI.Instance.gameObject.SetActive(false);
			PvpModeUI.Instance.Show();
			break;
		case TopInfoUIState.kPvpTeamResOccupy:
			BattleResourcesMannger.Instance.gameObject.SetActive(false);
			PvpModeUI.Instance.Show();
			break;
		case TopInfoUIState.kHeroDuel:
			HeroDuelUIManager.Instance.Hide();
			PvpModeUI.Instance.Show();
			break;
		case TopInfoUIState.kGhostTrain:
			GhostTrainUIManager.Instance.Hide();
			PvpModeUI.Instance.Show();
			break;
		case TopInfoUIState.kAttributeBattleUI:
			AttributeBattleUI.Instance.Hide();
			PvpModeUI.Instance.Show();
			break;
		case TopInfoUIState.kWorldBoss:
			WorldBossUI.Instance.Hide();
			PvpModeUI.Instance.Show();
			break;
		case TopInfoUIState.kWorldBossAward:
			WorldBossRewardList.Instance.CloseWindow();
			break;
		// The transcript boss is opened from the magic trial, so back returns there with its
		// state.
		case TopInfoUIState.kTranscriptBoss:
			TranscriptBossUI.Instance.Hide();
			MagicTrialUI.Instance.Show();
			ChangeState(TopInfoUIState.kMagicTrialUI);
			break;

		// Town battle.
		case TopInfoUIState.kTownBattleMode:
			TownBattleModeUI.Instance.Hide();
			BackToTownLobby();
			break;
		case TopInfoUIState.kTownBattleLobby:
			TownBattleLobbyUI.Instance.Hide();
			TownBattleModeUI.Instance.Show();
			break;
		case TopInfoUIState.kTownBattlePve:
			TownBattlePveUI.Instance.Hide();
			TownBattleModeUI.Instance.Show();
			break;
		case TopInfoUIState.kTownBattlePveInfo:
			TownBattlePveInfo.Instance.Hide();
			HeroUIManager.Instance.Hide();
			TownBattlePveUI.Instance.Show();
			break;
		case TopInfoUIState.kHeroUITownBattle:
		case TopInfoUIState.kHeroUITownBattleTeam:
		case TopInfoUIState.kHeroUITownBattleEnemyInfo:
		case TopInfoUIState.kHeroUITownBattleMapEnemyInfo:
		case TopInfoUIState.kTownBattlePvpMap:
			// The enemy info screen is hidden only when it exists; the hero screens and the lobby
			// are used without a check.
			if (TownBattleEnemmyInfoUI.Instance != null)
			{
				TownBattleEnemmyInfoUI.Instance.Hide();
			}
			HeroUIManager.Instance.Hide();
			TownBattleLobbyUI.Instance.Show();
			break;

		// The guild.
		case TopInfoUIState.kGuildUI:
			if (GuildUIWithJoin.Instance != null && GuildUIWithJoin.Instance.gameObject.activeSelf)
			{
				GuildUIWithJoin.Instance.Hide();
			}
			if (GuildUIWithoutJoin.Instance != null && GuildUIWithoutJoin.Instance.gameObject.activeSelf)
			{
				GuildUIWithoutJoin.Instance.Hide();
			}
			// Either guild screen may be open, joined or not, so both were checked above; the
			// bar's counters are reset for the town lobby.
			ObjGuildCoin.SetActive(false);
			_friendshipGameObject.SetActive(true);
			BackToTownLobby();
			break;
		case TopInfoUIState.kGuildList:
			GuildUIWithoutJoin.Instance.ApplyJoinWindow.Hide();
			GuildUIWithoutJoin.Instance.Show();
			break;
		case TopInfoUIState.kGuildManage:
			GuildManageUI.Instance.Hide();
			GuildUIWithJoin.Instance.Show();
			break;
		case TopInfoUIState.kGuildRank:
			GuildUIRank.Instance.Hide();
			GuildUIWithJoin.Instance.Show();
			break;
		case TopInfoUIState.kGuildAtlar:
		case TopInfoUIState.kGuildAtlarSwitch:
			GuildAtlarUIManager.Instance.Hide();
			GuildUIWithJoin.Instance.Show();
			break;
		case TopInfoUIState.kGuildTrial:
			GuildTrialUI.Instance.Hide();
			GuildUIWithJoin.Instance.Show();
			break;
		case TopInfoUIState.kGuildTrialReady:
			HeroUIManager.Instance.Hide();
			GuildTrialUI.Instance.Show();
			break;
		case TopInfoUIState.kGuildQuestSelect:
			GuildQuestSelectUI.Instance.Hide();
			GuildUIWithJoin.Instance.Show();
			break;
		case TopInfoUIState.kGuildFeedBoss:
			GuildQuestSelectUI.Instance.FeedBossUI.Hide();
			break;
		case TopInfoUIState.kGuildQuestRoom:
			HeroUIStateGuildQuest.Instance.QuestRoomUI.Hide();
			break;
		case TopInfoUIState.kGuildQuestReady:
			HeroUIManager.Instance.Hide();
			GuildQuestSelectUI.Instance.Show();
			break;
		case TopInfoUIState.kGuildPVPInfo:
			GuildPVPUI.Instance.Hide();
			GuildUIWithJoin.Instance.Show();
			break;
		case TopInfoUIState.kGuildPVPSelect:
			GuildPVPSelectUI.Instance.Hide();
			GuildPVPUI.Instance.Show();
			break;
		case TopInfoUIState.kGuildPVPReady:
			HeroUIManager.Instance.Hide();
			GuildPVPSelectUI.Instance.Show();
			break;

		// Any state without a case of its own falls back to the town lobby.
		default:
			BackToTownLobby();
			break;
		}
	}

	/// <summary>
	/// A state kept while a shop is open over a screen gives way to the state the screen had.
	/// </summary>
	void ReturnFromShop(TopInfoUIState state)
	{
		// HideBeforeCheck already moved the bar to another state, so that state is kept.
		if (_state != state)
		{
			return;
		}
		// Only the shop-over-screen states give way; any other state stays. Example: _state
		// kActivityUIshop, _preState kActivityUI becomes _state kActivityUI, _preState
		// kActivityUIshop.
		if (state == TopInfoUIState.kHeroUIAdvToShop || state == TopInfoUIState.kHeroUIPvpArenaToShop
			|| state == TopInfoUIState.kHeroUITownBattleToShop || state == TopInfoUIState.kActivityUIshop)
		{
			ChangeState(_preState);
		}
	}

	void BackToTownLobby()
	{
		// The lobby is shown before the state changes; ChangeState with kTownLobby hides the back
		// button and shows the bar.
		TownLobbyUI.Instance.Show();
		ChangeState(TopInfoUIState.kTownLobby);
	}
}
