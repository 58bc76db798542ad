/*
 * Fills and handles one row of a battle record list, either from a team PvP log through SetSlot or
 * from a knight duel log through SetKnightSlot. Both setters read the attack or defence tab from
 * their list panel, choose localized message and title texts for a win or loss, and show the
 * revenge button only for a lost defence. The stored log is later used by OnRevengeClick to start
 * a rematch and by OnVisitClick to open the opponent's heroes. Both handlers pick the log kind by
 * whether KnightDuelUI is active.
 */
using System;
using UnityEngine;

public class PvpTeamRecordSlotUI : MonoBehaviour
{	
	// 컴포넌트
	private UIDragCamera 		_dragCamera;

	public UILabel 				_title_blue;
	public UILabel 				_title_red;
	public UILabel 				_label_info;
	
	public UILabel 				_staticLabel_Revenge;
	public UILabel 				_staticLabel_Visit;
	
	public UIButton 			_button_Revenge;
	public UIButton 			_button_Visit;//someone
	
	/// <summary>
	/// _info is set only by SetSlot and _log only by SetKnightSlot.
	/// </summary>
	private PVPLogInfo 			_info;
	private KnightDuel_Log      _log = null;
	private bool                isAttacker;
	private bool				battleResult;
	
	#region
	/// <summary>
	/// Looks up the UIDragCamera on the first call only and points it at the list's draggable
	/// camera, so dragging this row scrolls the list.
	/// </summary>
	public void SetDraggableCamera(UIDraggableCamera draggableCamera)
	{
		if(null == _dragCamera)
		{
			_dragCamera = GetComponent<UIDragCamera>();
		}
		
		_dragCamera.draggableCamera = draggableCamera;		
	}
	
	/// <summary>
	/// 기사단 기록 
	/// </summary>
	public void SetKnightSlot(KnightDuel_Log info)
	{	
		_log = info;

		// The tab is read from KnightDuelRecordUI but compared with PvpTeamRecordUI's RecordState
		// values.
		isAttacker = ( KnightDuelRecordUI.Instance._state == PvpTeamRecordUI.RecordState.ATTACK );
		
		// Revenge is offered only for a lost battle on the defence tab; an attack loss or a
		// defence win hides it.
		_button_Revenge.gameObject.SetActive(!isAttacker && !info.is_winner);		
		
		battleResult = info.is_winner;
		
		if( KnightDuelRecordUI.Instance._state == PvpTeamRecordUI.RecordState.ATTACK)
		{
			if(info.is_winner)
			{
                // A win with rank_from below rank_to shows the grade change; grades are looked up
                // with rank plus 1000 as the table key, e.g. rank 3 uses key 1003, and a missing
                // source grade shows the localized no-grade text. Otherwise the message shows the
                // nickname and hpRate.
                if( info.rank_from < info.rank_to )
                {
				    _label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip7")
                                                    , info.nickname
                                                    , Table<PvPGradeTableData>.GetProperty(info.rank_from+1000) != null ? Table<PvPGradeTableData>.GetProperty(info.rank_from+1000).Name4 : InGameMessageTable.GetPropertyFromLanguage("NoGrade")
                                                    , Table<PvPGradeTableData>.GetProperty(info.rank_to+1000).Name4);
                    _title_blue.text = InGameMessageTable.GetPropertyFromLanguage("AttackSuccessTip");				
				    _title_red.text = string.Empty;
                }
                else
                {
                    _label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_BattleResult")
                                                    , info.nickname
                                                    , info.hpRate
                                                    );
                    _title_blue.text = InGameMessageTable.GetPropertyFromLanguage("AttackSuccessTip");				
				    _title_red.text = string.Empty;
                }
			}
			else
			{
				_label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip8")
                                                , info.nickname
                                                , info.hpRate
                                                );
				_title_blue.text = string.Empty;
				_title_red.text =  InGameMessageTable.GetPropertyFromLanguage("AttackDefeatTip");
			}			
		}
		else
		{
			if(info.is_winner)
			{
                // 방어 성공
				_label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip9")
                                                , info.nickname
                                                , 100-info.hpRate
                                                );
				_title_blue.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips4");
				_title_red.text = string.Empty;
			}
			else
			{
                // 방어 실패
				_label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip10")
                                                ,info.nickname
                                                ,Table<PvPGradeTableData>.GetProperty(info.rank_from+1000) != null ? Table<PvPGradeTableData>.GetProperty(info.rank_from+1000).Name4 : InGameMessageTable.GetPropertyFromLanguage("NoGrade")
                                                ,Table<PvPGradeTableData>.GetProperty(info.rank_to+1000).Name4
                                                );
				_title_blue.text = string.Empty;
				_title_red.text =  InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips3");
			}
		}
		
		// Button captions are set on every fill, whether or not the buttons are visible.
		_staticLabel_Revenge.text = InGameMessageTable.GetPropertyFromLanguage("IWillNotFail");
		_staticLabel_Visit.text = InGameMessageTable.GetPropertyFromLanguage("labelVisist");
		
	}
	
	/// <summary>
	/// Team PvP variant with the same tab and button rules. Each message starts with the battle
	/// time from GameUtil.GetTimeString, and any rank numbers are inserted as plain numbers, with
	/// no grade lookup.
	/// </summary>
	public void SetSlot(PVPLogInfo info)
	{	
		_info = info;

		isAttacker = ( PvpTeamRecordUI.Instance._state == PvpTeamRecordUI.RecordState.ATTACK );
		
		
		_button_Revenge.gameObject.SetActive(!isAttacker && !info.is_winner);		
		
		battleResult = info.is_winner;
		
		if( PvpTeamRecordUI.Instance._state == PvpTeamRecordUI.RecordState.ATTACK)
		{
			if(info.is_winner)
			{
				_label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("AttackSuccess"), GameUtil.GetTimeString(info.attacked_time_seconds), info.nickname, info.rank_from, info.rank_to);
				_title_blue.text = InGameMessageTable.GetPropertyFromLanguage("AttackSuccessTip");				
				_title_red.text = string.Empty;
			}
			else
			{
				_label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("AttackDefeat"), GameUtil.GetTimeString(info.attacked_time_seconds), info.nickname);
				_title_blue.text = string.Empty;
				_title_red.text = InGameMessageTable.GetPropertyFromLanguage("AttackDefeatTip");
			}			
		}
		else
		{
			if(info.is_winner)
			{
				_label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DefenceSuccess"), GameUtil.GetTimeString(info.attacked_time_seconds), info.nickname);
				_title_blue.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips4");
				_title_red.text = string.Empty;
			}
			else
			{
				_label_info.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("DefenceDefeat"), GameUtil.GetTimeString(info.attacked_time_seconds), info.nickname, info.rank_from, info.rank_to);
				_title_blue.text = string.Empty;
				_title_red.text =  InGameMessageTable.GetPropertyFromLanguage("_staticLabel_TownBattleTips3");
			}
			
		}
		
		_staticLabel_Revenge.text = InGameMessageTable.GetPropertyFromLanguage("IWillNotFail");
		_staticLabel_Visit.text = InGameMessageTable.GetPropertyFromLanguage("labelVisist");
		
	}
	#endregion
	
	#region
	/// <summary>
	/// Closes both record panels, then checks the team for PvP and shows a message instead of
	/// sending if it fails. A team PvP rematch uses _info; when KnightDuelUI is active, a knight
	/// duel rematch uses _log.
	/// </summary>
	public void OnRevengeClick()	
	{
		PvpTeamRecordUI.Instance.Hide();
        if (KnightDuelRecordUI.Instance != null)
        {
            KnightDuelRecordUI.Instance.Hide();
        }

		//==========================================================================================
		// 팀원 체크
		//==========================================================================================
		if(false == HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpTeam))
		{
			MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroPvpTeam_CheckMember"));
			return;
		}
		
		if(false == KnightDuelUI.Instance.gameObject.activeSelf) //팀pvp
		{
			PvpTeamManager.Instance.Send_C2S_PvpTeamStart(_info.userid, 0);
		}
		else
		{
			if(false == HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpTeam))
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroKnight_CheckMember"));
				return;
			}
			
			// A knight duel rematch is refused when rank_to is more than one above cur_rank, e.g.
			// cur_rank 5 allows rank_to up to 6 and refuses 7.
			if( PvpTeamManager.Instance.KnightDuel_Info.cur_rank+1 < _log.rank_to )
			{
				MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip2"));
				return;
			}
			
			PvpTeamManager.Instance.Send_C2S_KnightDuel_Start(_log.userId, 0);
		}		
	}
	
	/// <summary>
	/// Requests the opponent's heroes only when SomeoneUI exists and the chosen log has a non-empty
	/// user id and nickname; otherwise the click does nothing.
	/// </summary>
	public void OnVisitClick()
	{
		if(false == KnightDuelUI.Instance.gameObject.activeSelf) //팀pvp
		{
			if(null != SomeoneUI.Instance && _info !=null && string.IsNullOrEmpty(_info.userid) == false && string.IsNullOrEmpty(_info.nickname) == false)
			{			
				SomeoneUI.Instance.Send_C2S_Someone_Hero(_info.userid, _info.nickname);		
			}
		}
		else//기사단
		{
            if (null != SomeoneUI.Instance && _log != null && string.IsNullOrEmpty(_log.userId) == false && string.IsNullOrEmpty(_log.nickname) == false)
			{
				SomeoneUI.Instance.Send_C2S_Someone_Hero(_log.userId, _log.nickname);				
			}
		}
	}
	#endregion
}
