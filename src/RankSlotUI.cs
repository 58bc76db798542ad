/*
 * Fills one row of a ranking list and handles its Visit and Attack buttons. SetPvpTeamRankSlot
 * fills the row from a Rank_Info for arena, team, plunder or account-level lists and chooses the
 * grade icon by TopInfoUI's current state. SetKnightRankSlot fills it from a KnighDuel_RankInfo
 * for knight duels. Each setter stores its record in a field that the click handlers read later,
 * and the knight setter also caches the opponent's uid and rank for the duel request. Both setters
 * hide the Visit and attack controls when the row's nickname equals the local player's, and both
 * set the VIP label through SetVipLevel.
 */
using UnityEngine;

public class RankSlotUI : MonoBehaviour {

	/// <summary>
	/// Fetched again in SetDraggableCamera, so that call does not depend on Awake having run.
	/// </summary>
	private UIDragCamera _dragCamera;

	public UISprite _sprite_Bg;

	public UILabel _label_Rank;
	public UILabel _label_NickName;
	public UILabel _label_Score;
	public UILabel _label_Visit;

	public UISprite _image_accountLevel;

	public UISprite _sprite_Rank1;
	public UISprite _sprite_Rank2;
	public UISprite _sprite_Rank3;

    public GameObject _button_Visit;

    public UILabel _FightRatio;

    public UILabel LabelVipGrade;

    public GameObject GOPK;
    public GameObject GOAssignFight;

    public UILabel LblHp;

    public UISlider Slider;

    public UILabel LblFighting;
    Rank_Info _rankInfo;
    KnighDuel_RankInfo _log;

    /// <summary>
    /// Cached by SetKnightRankSlot and sent by OnAttackClick as the knight duel target.
    /// </summary>
    string attacked_uid;
    int enemmyGrade;

    /// <summary>
    /// Background sprite names: each setter resets to brightBg, and arena rows of offline players
    /// switch to darkBg.
    /// </summary>
    public static readonly string brightBg = "window_button_main05";
    public static readonly string darkBg = "window_button_tab02";

	void Awake()
	{
		_dragCamera = gameObject.GetComponent<UIDragCamera>();
	}

	void Start()
	{
		if (_label_Visit != null)
		{
			_label_Visit.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendVisit");
		}
	}

	public void SetDraggableCamera(UIDraggableCamera draggableCamera)
	{
		_dragCamera = GetComponent<UIDragCamera>();
		_dragCamera.draggableCamera = draggableCamera;
	}
    /// <summary>
    /// 나이트 결투연맹 랭킹 슬롯 세팅 / 넘겨받는 데이터는 KnighDuel_RankInfo
    /// </summary>
    public void SetKnightRankSlot(KnighDuel_RankInfo rankInfo) {
        if (rankInfo != null) {
            if (LblFighting != null) {
                LblFighting.text = InGameMessageTable.GetPropertyFromLanguage("KnightBattle");
            }

            _log = rankInfo;

            // A non-zero is_attacked swaps the PK button for the assigned-fight marker;
            // OnAttackClick also refuses the duel in that case.
            if (rankInfo.is_attacked != 0) {
                GOAssignFight.SetActive(true);
                GOPK.SetActive(false);
            }
            else {
                GOPK.SetActive(true);
                GOAssignFight.SetActive(false);
			}
            attacked_uid = rankInfo.user_id;
            enemmyGrade = rankInfo.rank;

            //값 대입전에 초기화 필요
            _sprite_Bg.spriteName = brightBg;
                   

            _label_Score.text = string.Format("{0}{1}", InGameMessageTable.GetPropertyFromLanguage("FightRatio"), rankInfo.power);

            // Own row: Visit, fight ratio and PK are hidden, so the row offers no action against
            // the player's own entry.
            if (rankInfo.nickname == UserInfo.Instance.UserInfoData.nickname)
            {                
                _button_Visit.gameObject.SetActive(false);
                _FightRatio.gameObject.SetActive(false);
                GOPK.SetActive(false);
            }
            else
            {
                _FightRatio.gameObject.SetActive(false);
                _button_Visit.gameObject.SetActive(true);
            }

            // Knight rows show the ranked player's hero icon in the level slot instead of an
            // account-level icon.
            _image_accountLevel.spriteName = HeroTable.GetProperty(rankInfo.heroid).IconID;

            _label_NickName.text = string.Format("{0}", rankInfo.nickname);
            _FightRatio.fontSize = 26;
            SetVipLevel(rankInfo.VipLevel);

            LblHp.gameObject.SetActive(true);
            // hps is read as a percentage: with hps 30 the label gets 70 and the slider is set to
            // 0.7.
            LblHp.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("Knight_HpMessage"),(100-rankInfo.hps).ToString());
            Slider.value = 1 - (rankInfo.hps / 100f);

            //일본버전이면 숨겨라
            if (ClientSocket.Instance.IsJapen)
            {
                LabelVipGrade.gameObject.SetActive(false);
                // Moves the nickname into the hidden VIP label's position so no gap is left.
                _label_NickName.transform.localPosition = LabelVipGrade.transform.localPosition;
            }
                
        }

    }


	public void SetPvpTeamRankSlot(Rank_Info rankInfo,bool isPvpTeam, bool isPvpRank = false, bool isplunder = false)
	{
		if (rankInfo != null)
		{

            // The child lookup runs twice, and the text is set only when the child exists, so
            // prefabs without an attack button are left alone.
            if (transform.FindChild("Button_Attack/Label"))
            {
                transform.FindChild("Button_Attack/Label").GetComponent<UILabel>().text = InGameMessageTable.GetPropertyFromLanguage("FightWithFriend");
            }

            // Rank_Info rows never show the knight assigned-fight marker.
            GOAssignFight.SetActive(false);
				
			_rankInfo = rankInfo;

            //값 대입전에 초기화 필요
            _sprite_Bg.spriteName = brightBg;

            // isPvpRank switches the score line from power to points and hides the PK button; the
            // own-row check below can also hide it.
            if (isPvpRank == false)
            {
                _label_Score.text = string.Format("{0}{1}", InGameMessageTable.GetPropertyFromLanguage("FightRatio"), rankInfo.power);
                GOPK.SetActive(true);
            }
            else
            {
                _label_Score.text = string.Format("{0}{1}", rankInfo.point, InGameMessageTable.GetPropertyFromLanguage("StaticLabel_Score"));
                GOPK.SetActive(false);
            } 
            

            if (rankInfo.nickname == UserInfo.Instance.UserInfoData.nickname)
            {                
                _button_Visit.gameObject.SetActive(false);
                _FightRatio.gameObject.SetActive(false);
                GOPK.SetActive(false);
            }
            else
            {
                _FightRatio.gameObject.SetActive(false);
                
                _button_Visit.gameObject.SetActive(true);
                // Online shading applies only in the arena and only to other players' rows; all
                // other rows keep the bright background set above.
                if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpArena)
                {                    
                    // 접속 해있는 유저는 밝게, 접속 해있지 않은 유저는 어둡게.                 
                    _sprite_Bg.spriteName = _rankInfo.online ? brightBg : darkBg;
                }
            }

			// Ranks 1 to 3 use the medal sprites and hide the text; any other rank, including 0 or
			// negatives, shows the number with the localized suffix.
			switch (rankInfo.rank)
			{
                case 1:
                    _sprite_Rank1.gameObject.SetActive(true);
                    _sprite_Rank2.gameObject.SetActive(false);
                    _sprite_Rank3.gameObject.SetActive(false);
                    _label_Rank.gameObject.SetActive(false);
				break;
				case 2:
                    _sprite_Rank1.gameObject.SetActive(false);
                    _sprite_Rank2.gameObject.SetActive(true);
                    _sprite_Rank3.gameObject.SetActive(false);
                    _label_Rank.gameObject.SetActive(false);
				break;
				case 3:
                    _sprite_Rank1.gameObject.SetActive(false);
                    _sprite_Rank2.gameObject.SetActive(false);
                    _sprite_Rank3.gameObject.SetActive(true);
                    _label_Rank.gameObject.SetActive(false);
				break;
				default:
                    _sprite_Rank1.gameObject.SetActive(false);
                    _sprite_Rank2.gameObject.SetActive(false);
                    _sprite_Rank3.gameObject.SetActive(false);
                    _label_Rank.gameObject.SetActive(true);
				_label_Rank.text = string.Format("{0}{1}", rankInfo.rank, InGameMessageTable.GetPropertyFromLanguage("StaticLabel_RankAt"));
				break;
            }
			
			_label_NickName.text = string.Format("{0}", rankInfo.nickname);
			_FightRatio.fontSize = 26;


            // Team rows look up the grade by rank and other rows by point total; for example, a
            // plunder row with 1200 points uses the PvPGradeTableData entry whose plunder range
            // contains 1200.
            int point = isPvpTeam ? rankInfo.rank : rankInfo.point;
            PvPGradeTableData data = null;

            if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kTownBattleLobby)
            {
                // Array.Find returns the first entry whose inclusive range holds the value, or
                // null, in which case the icon is cleared.
                data = System.Array.Find<PvPGradeTableData>(Table<PvPGradeTableData>.DataList, (PvPGradeTableData info) =>
                {
                    return point >= info.PlunderMinPoint && point <= info.PlunderMaxPoint;
                });

                _image_accountLevel.spriteName = data != null ? data.PlunderIcon : string.Empty;
            }
            else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpTeam)
            {
                data = System.Array.Find<PvPGradeTableData>(Table<PvPGradeTableData>.DataList, (PvPGradeTableData info) =>
                {
                    return point >= info.TeamBattleMinPoint && point <= info.TeamBattleMaxPoint;
                });

                _image_accountLevel.spriteName = data != null ? data.TeamBattleIcon : string.Empty;
            }
            else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpArena)
            {
                data = System.Array.Find<PvPGradeTableData>(Table<PvPGradeTableData>.DataList, (PvPGradeTableData info) =>
                {
                    return point >= info.ScuffleMinPoint && point <= info.ScuffleMaxPoint;
                });

                _image_accountLevel.spriteName = data != null ? data.ScuffleIcon : string.Empty;
            }
            // 재다리는 레벨이 0임.
            else if(rankInfo.level > 0)
            {
                // Levels are 1-based: level 1 reads DataList[0]. No icon is set when level is 0 or
                // when none of the lobby states match.
                _image_accountLevel.spriteName = Table<AccountLevelTableData>.DataList[rankInfo.level - 1].LevelIcon;
            }

            // Vip Level
            SetVipLevel( rankInfo.VipLevel );


            //일본버전이면 숨겨라
            if (ClientSocket.Instance.IsJapen)
                LabelVipGrade.gameObject.SetActive(false);
		
		}
	}

    /// <summary>
    /// Any level other than 0, including negatives, gets the gold gradient, and 0 gets grey. Does
    /// nothing when the VIP label is not assigned.
    /// </summary>
    public void SetVipLevel( int level )
    {
        if (LabelVipGrade == null)
            return;

        switch (level)
        {
            // VIP 0
            case 0:
                LabelVipGrade.applyGradient = true;
                LabelVipGrade.gradientTop = new Color32(111, 111, 111, 255);
                LabelVipGrade.gradientBottom = new Color32(218, 221, 224, 255);

                break;
            // Other VIP
            default:
                LabelVipGrade.applyGradient = true;
                LabelVipGrade.gradientTop = new Color32(251, 255, 0, 255);
                LabelVipGrade.gradientBottom = new Color32(240, 144, 70, 255);

                break;
        }
        LabelVipGrade.text = string.Format("VIP{0}", level);
    }

	/// <summary>
	/// Prefers the Rank_Info record and falls back to the knight record; a slot with neither, or
	/// with an empty id or name, sends nothing.
	/// </summary>
	public void OnVisitClick()
	{

        if (SomeoneUI.Instance != null && _rankInfo != null 
            && !string.IsNullOrEmpty(_rankInfo.user_id)
            && !string.IsNullOrEmpty(_rankInfo.nickname))
        {            
			SomeoneUI.Instance.Send_C2S_Someone_Hero(_rankInfo.user_id, _rankInfo.nickname);

		} else if (SomeoneUI.Instance != null && _log != null
			&& !string.IsNullOrEmpty (_log.user_id)
			&& !string.IsNullOrEmpty (_log.nickname)) {

			SomeoneUI.Instance.Send_C2S_Someone_Hero (_log.user_id, _log.nickname);

		}
	}

	/// <summary>
	/// Branches on TopInfoUI's state. The arena requests a battle by nickname. Team PvP starts a
	/// team match after the roster check. Otherwise a knight duel runs if SetKnightRankSlot has
	/// stored a record.
	/// </summary>
	public void OnAttackClick()
	{
        //PvpArena 정보 == 이 순위의 값….
        if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpArena)
        {            
            PvpArenaInfoUI.Instance.SendBattleSomeone(_rankInfo.nickname);
        }
        else if (TopInfoUI.Instance._state == TopInfoUI.TopInfoUIState.kPvpTeam && PvpTeamManager.Instance != null && HeroUIValidation.Instance != null)
        {
            // If the roster check fails, a message is shown instead of sending; the knight branch
            // below uses its own message for the same check.
            if ((HeroUIValidation.Instance != null && HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpTeam)) == false)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroPvpTeam_CheckMember"));
            }
            else
            {
                PvpTeamManager.Instance.Send_C2S_PvpTeamStart(_rankInfo.user_id, _rankInfo.rank);
            }
        }
        else if (_log != null && PvpTeamManager.Instance != null && HeroUIValidation.Instance != null)
        {
            if ((HeroUIValidation.Instance != null && HeroUIValidation.Instance.CheckTeamMemeberPvp(HeroUIValidation.Type.kStartPvpTeam)) == false)
            {
                MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("_valueHeroKnight_CheckMember"));
            }
            else
            {
                // With cur_rank 5, an opponent ranked 6 or better passes and one ranked 7 gets
                // Knight_MessageTip2; the rank rule is checked before the already-attacked rule.
                if (PvpTeamManager.Instance.KnightDuel_Info.cur_rank + 1 < enemmyGrade)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip2"));
                }
                else if (_log.is_attacked != 0)
                {
                    MessageBoxUI.Instance.PushMessageBox(InGameMessageTable.GetPropertyFromLanguage("Knight_MessageTip1"));
                }
                else
                {
                    PvpTeamManager.Instance.Send_C2S_KnightDuel_Start(attacked_uid, enemmyGrade);
                }
            }

        }

    }

}
