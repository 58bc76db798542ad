/*
 * List slot for one daily battle opponent, filled either from a player entry by SetInfo or from a
 * bot table row by SetPveInfo. StartBattle uses the stored player entry to start a daily player
 * battle. StartTownBattlePVE hands the stored bot ID and row to the bot battle screens. Each start
 * method relies on its matching set method having run first.
 */
using UnityEngine;

public class TownBattleDailyEnemmySlot : MonoBehaviour
{
	public UILabel _label_Nickname;
	public UISprite _sprite_BattleResult_Win;
	public UISprite _sprite_BattleResult_Lose;
	public UIButton _button;
	public UILabel _label_Level;
	public UISprite _sprite_ObjIcon;

	private int i_CurSelectTownPveIndex;

	AdventurePlunderBotTableData m_PveData;

	Town_Daily_Battle_List_Info _info;

	public void SetInfo(Town_Daily_Battle_List_Info info)
	{
		// The entry is applied only while the top bar is in the town battle lobby or battle mode
		// state; otherwise the slot keeps its previous data.
		if(TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownBattleLobby
		  || TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownBattleMode)
		{
			_info = info;
			_label_Nickname.text = _info.nickname;
			// isWin 1 shows the win mark and 2 the lose mark; any other value shows neither. The
			// button is disabled only after a win.
			_sprite_BattleResult_Win.gameObject.SetActive(_info.isWin == 1);	// win
			_sprite_BattleResult_Lose.gameObject.SetActive(_info.isWin == 2);	// lose
			_button.isEnabled = (_info.isWin != 1);
			
			TownObjectTableData objectData = Table<TownObjectTableData>.GetProperty(info.castle_table_id);
			if(objectData != null)
			{
				_label_Level.text = string.Format("Lv{0}", objectData.Grade);
				_sprite_ObjIcon.spriteName = objectData.IconSmallID;
				_button.normalSprite = objectData.IconSmallID;
			}
		}
	}

	/// <summary>
	/// Pve 슬로투 바인딩
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="iswin">If set to <c>true</c> iswin.</param>
	public void SetPveInfo(AdventurePlunderBotTableData data, bool iswin)
	{
		m_PveData = data;

		_label_Nickname.text = data.Name;
		_sprite_BattleResult_Win.gameObject.SetActive(iswin);
		// Forces the win mark back to unit scale.
		if(_sprite_BattleResult_Win.transform.localScale != new Vector3(1,1,1) )
		{
			_sprite_BattleResult_Win.transform.localScale = new Vector3(1,1,1);
		}
		_button.isEnabled = !iswin;
		_button.normalSprite = Table<TownObjectTableData>.GetProperty(data.ObjID6).IconID;

		// Stored so that StartTownBattlePVE can pass it as the selected quest index.
		i_CurSelectTownPveIndex = data.ID;
	}

	public void StartBattle()
	{
		TownBattleLobbyUI.Instance.TownDailyBattleStart(_info.uid, _info.nickname);
		TownBattleDailyListUI.Instance.StartHide();
		if(TownBattleModeUI.Instance != null && TownBattleModeUI.Instance.gameObject.activeSelf)
		{
			TownBattleModeUI.Instance.Hide();
		}
	}



	public void StartTownBattlePVE()
	{
		// The selected index is set before the bot list hides, and the info panel is shown even
		// when no bot row was stored.
		TownBattlePveUI.Instance.CurSelectQuestIndex = i_CurSelectTownPveIndex;
		TownBattlePveUI.Instance.Hide();
		TownBattleModeUI.Instance.Hide();
		if(m_PveData != null)
		{
			TownBattlePveInfo.Instance.SetInfo(m_PveData);
		}
		TownBattlePveInfo.Instance.Show();
	}
}
