/*
 * Fills one row of a fight ranking list from a Rank_Info record. The row reads the ranking
 * screen's current state from FightRankUI.Instance to choose its label text, the value it shows,
 * whether a hero portrait or a level badge appears, and which icon it uses. SetPvpTeamRankSlot is
 * the entry point. It stores the record for OnVisitClick, then calls SetHeroAwake, SetVipLevel and
 * ShowAwardIcon in that order. Awake has to run before SetDraggableCamera, because that method
 * writes through the UIDragCamera that Awake fetches from the same GameObject.
 */
using UnityEngine;

public class FightRankSlotUI : MonoBehaviour 
{	
	/// <summary>
	/// UIDragCamera on this same GameObject. It is null until Awake has run.
	/// </summary>
	UIDragCamera _dragCamera;
	void Awake () 
	{
		_dragCamera = gameObject.GetComponent<UIDragCamera>();
	}

	//UI
	public UILabel _label_Rank;
	public UILabel _label_NickName;
	public UILabel _label_Visit;

	public UISprite _image_accountLevel;
	public GameObject _hero_pic_obj;
	public UISprite _sprite_Rank1;
	public UISprite _sprite_Rank2;
	public UISprite _sprite_Rank3;
	public UISprite _sprite_Rank_Window;
	public GameObject _button_Visit;

	public UILabel _FightRatio;
	public UILabel _FightRatioSign;

	public UISprite _heroIcon;
	public UILabel _heroGrade;
	public UILabel _FightRatioPlus;
	public UISprite _awardIcon;

	public UILabel LabelVipGrade;
	/// <summary>
	/// Record last passed to SetPvpTeamRankSlot. OnVisitClick reads it and does nothing while it is
	/// still null.
	/// </summary>
	private Rank_Info _rankInfo = null;

    public GameObject ObjStar;
    public GameObject ObjAwakeLevel;
    public UILabel LabelAwakeLevel;
	// Use this for initialization
	void Start () 
	{
	    // The visit label is optional. When it is assigned, it gets its localized text once at
	    // start.
	    if(_label_Visit != null)
        {
            _label_Visit.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_FriendVisit");
        }
	}
	
	public void SetDraggableCamera(UIDraggableCamera draggableCamera)
	{
		_dragCamera.draggableCamera = draggableCamera;
	}

	public void SetPvpTeamRankSlot(Rank_Info rankInfo)
	{
		// A null record leaves the row exactly as it was, including the stored record.
		if(rankInfo != null)
		{		
			_rankInfo = rankInfo;
			// The player's own row is detected by comparing nicknames. That row hides the visit
			// button and shows the highlight window, and every other row does the opposite.
			_button_Visit.gameObject.SetActive(rankInfo.nickname != UserInfo.Instance.UserInfoData.nickname);
			_sprite_Rank_Window.gameObject.SetActive(rankInfo.nickname == UserInfo.Instance.UserInfoData.nickname);

            // Ranks 1 to 3 show a medal sprite and hide the numeric label. Any other rank,
            // including 0 or a negative value, shows the label instead. For example, rank 12 shows
            // "12" followed by the localized StaticLabel_RankAt suffix.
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
			// One text key per state, as for the player's own row (FightRankUI.RefreshMyRankInfo).
			int idx = (int)FightRankUI.Instance._state;
			string text = FightRankUI.Instance.text[idx];
			_FightRatioSign.text = InGameMessageTable.GetPropertyFromLanguage(text);
		    // While the world boss panel is active, this overrides the state-based caption set
		    // just above.
		    if (WorldBossUI.Instance.gameObject.activeSelf)
            {
                _FightRatioSign.text = InGameMessageTable.GetPropertyFromLanguage("TotalDamage");
            }
		    // The team ranking shows power; every other state shows points.
		    int param = FightRankUI.Instance._state == FightRankUI.FIGHTRANKSTATE.TEAM ? rankInfo.power : rankInfo.point;
			_FightRatio.text = string.Format("{0}", param);
            HeroTableData herodData = HeroTable.GetProperty(rankInfo.leader_table_id);
            if (herodData != null)
            {
                _heroIcon.spriteName = herodData.IconID;
                _heroGrade.text = herodData.Grade.ToString();
            }
			// The enum is compared as an integer. States with value 2 or less show the hero
			// portrait whenever hero data exists. CHALLENGE shows the portrait only with hero
			// data, and otherwise leaves both objects as they were. All remaining states show the
			// account-level image.
			if(herodData != null && (int)FightRankUI.Instance._state<=2)
			{
				_image_accountLevel.gameObject.SetActive(false);
				_hero_pic_obj.gameObject.SetActive(true);
				_heroGrade.text = herodData.Grade.ToString();
				_heroIcon.spriteName = herodData.IconID;
			}
			else
			{
				if(FightRankUI.Instance._state ==FightRankUI.FIGHTRANKSTATE.CHALLENGE)
                {
                    if (herodData != null)
                    {
                        _image_accountLevel.gameObject.SetActive(false);
                        _hero_pic_obj.gameObject.SetActive(true);
                        _heroGrade.text = herodData.Grade.ToString();
                        _heroIcon.spriteName = herodData.IconID;
                    }
                }
				else
				{
				    _image_accountLevel.gameObject.SetActive(true);        
                    _hero_pic_obj.gameObject.SetActive(false);
				}
                
			}

		    // These run after the portrait choice. ShowAwardIcon may rewrite the sprite of
		    // _image_accountLevel that was just made visible.
		    SetHeroAwake(rankInfo.AwakeLevel);
            SetVipLevel(rankInfo.VipLevel);

            ShowAwardIcon(rankInfo.rank,rankInfo.level,rankInfo.point);
		}
	}

    /// <summary>
    /// Shows the awake-level badge only for levels above 0 and moves the star 20 units left to make
    /// room; level 0 or below hides the badge and centres the star. If ObjAwakeLevel is not
    /// assigned, nothing changes, but once it is assigned, ObjStar and LabelAwakeLevel must be
    /// assigned too.
    /// </summary>
    public void SetHeroAwake(int level)
    {
        if (ObjAwakeLevel == null)
        {
            return;
        }
        if (level > 0)
        {
            ObjAwakeLevel.SetActive(true);
            LabelAwakeLevel.text = level.ToString();
            ObjStar.transform.localPosition = new Vector3(-20f,-3.3f,0);
        }
        else
        {
            ObjAwakeLevel.SetActive(false);
            ObjStar.transform.localPosition = new Vector3(0, -3.3f, 0);
        }
    }

	/// <summary>
	/// Sets the award icon in two passes. First it sets a fixed sprite per state. Then, for TEAM,
	/// SCUFFLE and PLUNDER, it looks up the grade table and overrides both the award icon and the
	/// account-level image. States missing from the first switch keep the previous sprite until the
	/// second pass.
	/// </summary>
	public void ShowAwardIcon(int rank,int level, int point)
	{
        switch (FightRankUI.Instance._state)
        {
            case FightRankUI.FIGHTRANKSTATE.HERO:
                _awardIcon.spriteName = "icon_hero";
                break;
            case FightRankUI.FIGHTRANKSTATE.GROUP:
                _awardIcon.spriteName = "icon_exp";
                break;
            case FightRankUI.FIGHTRANKSTATE.DEFENSE:
                _awardIcon.spriteName = "button_challenge";
                break;
            case FightRankUI.FIGHTRANKSTATE.TEAM:
                _awardIcon.spriteName = "icon_hero";
                break;
            case FightRankUI.FIGHTRANKSTATE.PLUNDER:
                _awardIcon.spriteName = "icon_exp";
                break;
            case FightRankUI.FIGHTRANKSTATE.SCUFFLE:
                _awardIcon.spriteName = "icon_challenge";
                break;
        }
        // TEAM grades by rank, and the others by points. For example, in TEAM with rank 15, the
        // first table row whose TeamBattleMinPoint is at most 15 and whose TeamBattleMaxPoint is
        // at least 15 supplies the icon.
        int rankOrPoint = FightRankUI.Instance._state == FightRankUI.FIGHTRANKSTATE.TEAM ? rank : point;
	    PvPGradeTableData pvpGradeTableData = null;
        switch (FightRankUI.Instance._state)
        {
            case FightRankUI.FIGHTRANKSTATE.TEAM:
                // Array.Find returns the first matching row or null. With no match, the fixed icon
                // from the first switch stays.
                pvpGradeTableData = System.Array.Find(Table<PvPGradeTableData>.DataList,
                    info => rankOrPoint >= info.TeamBattleMinPoint && rankOrPoint <= info.TeamBattleMaxPoint);
                if (pvpGradeTableData != null)
                {
                    _awardIcon.spriteName = pvpGradeTableData.TeamBattleIcon;
                    _image_accountLevel.spriteName = pvpGradeTableData.TeamBattleIcon;
                }
                break;
            case FightRankUI.FIGHTRANKSTATE.SCUFFLE:
                pvpGradeTableData = System.Array.Find(Table<PvPGradeTableData>.DataList,
                    info => rankOrPoint >= info.ScuffleMinPoint && rankOrPoint <= info.ScuffleMaxPoint);
                if (pvpGradeTableData != null)
                {
                    _awardIcon.spriteName = pvpGradeTableData.ScuffleIcon;
                    _image_accountLevel.spriteName = pvpGradeTableData.ScuffleIcon;
                }
                break;
            case FightRankUI.FIGHTRANKSTATE.PLUNDER:
                pvpGradeTableData = System.Array.Find(Table<PvPGradeTableData>.DataList,
                    info => rankOrPoint >= info.PlunderMinPoint && rankOrPoint <= info.PlunderMaxPoint);
                if (pvpGradeTableData != null)
                {
                    _awardIcon.spriteName = pvpGradeTableData.PlunderIcon;
                    _image_accountLevel.spriteName = pvpGradeTableData.PlunderIcon;
                }
                break;
            default:
			    // States without a grade table pick the account-level icon by list index, level
			    // minus one, so level 1 reads the first entry.
			    _image_accountLevel.spriteName = Table<AccountLevelTableData>.DataList[level-1].LevelIcon;
                break;
        }
	}

	/// <summary>
	/// VIP level 0 gets a grey gradient, and every other value, including negatives, gets the
	/// gold-to-orange one. The text is always "VIP" followed by the number. If the label is not
	/// assigned, nothing changes.
	/// </summary>
	public void SetVipLevel(int level)
	{
		if (LabelVipGrade == null)
		{
			return;
		}
		
		switch (level)
		{
		case 0:
			LabelVipGrade.applyGradient = true;
			LabelVipGrade.gradientTop = new Color32(111, 111, 111, 255);
			LabelVipGrade.gradientBottom = new Color32(218, 221, 224, 255);
			break;			
		default:
			LabelVipGrade.applyGradient = true;
			LabelVipGrade.gradientTop = new Color32(251, 255, 000, 255);
			LabelVipGrade.gradientBottom = new Color32(240, 144, 70, 255);
			break;
		}
		LabelVipGrade.text = string.Format("VIP{0}", level);
	}

	public void OnVisitClick()
	{
		// Requires a record from SetPvpTeamRankSlot with a non-empty user id and nickname, plus a
		// live SomeoneUI to send the request through.
		if(SomeoneUI.Instance != null && _rankInfo != null && !string.IsNullOrEmpty(_rankInfo.user_id) && !string.IsNullOrEmpty(_rankInfo.nickname))
		{          
		    SomeoneUI.Instance.Send_C2S_Someone_Hero(_rankInfo.user_id,_rankInfo.nickname);
		}
	}
	
}
