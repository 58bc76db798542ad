/*
 * Shows the end-of-raid results panel. Show receives the score array, hides the message and battle
 * panels, spawns a preview of the lead party hero and fills up to ten rank rows. A row whose name
 * matches the player's nickname also fills the personal result labels. Instance is taken by the
 * first object to wake, which then hides itself; hiding also resets the personal labels to rank 0
 * and 0p. OnCloseClick hides the panel, clears the battle-start flag and sends the battle screen
 * back to the lobby town.
 */
using UnityEngine;
using System;


public class TranscriptBossBattleResultUI : MonoBehaviour {

    #region UI정의
    //스태틱 방식
    public UILabel _staticLabel_PvpArenaResultTitle;
    public UILabel _staticLabel_PvpArenaRankResult;
    public UILabel _staticLabel_PvpArenaMyResult;
    public UILabel _staticLabel_PvpArenaResultOK;
    public UILabel _staticLabel_PvpArenaResultRetry;

    //랭킹 (Slot)
    public PvpArenaResultRankSlot[] _resultRankSlots;

    //여기서부터 대전 결과 내정보.
    public UILabel _label_static_myRank;            //"내팀 순위"
    public UILabel _label_static_pointBefore;       //"전환전"
    public UILabel _label_static_pointPlus;         //"획득점수"
    public UILabel _label_static_pointTotal;        //"전환후"
    public UILabel _label_static_myRank02;          //"위"
    public UILabel _label_variable_myRank;          //순위(변수)
    public UILabel _label_variable_pointBefore;     //전환전(변수)
    public UILabel _label_variable_pointPlus;       //획득점수(변수)
    public UILabel _label_variable_pointTotal;      //합계(변수)
    public UILabel _label_variable_assistCount;     //보조점수(변수)

    public UISprite _sprite_rankGrade;             //등급이미지
    public UISprite _sprite_rankUp;                //승급이미지

    public UILabel _label_myGrade;                 // 등급

    public GameObject _heroDummy;                  // 영웅 더미
    public GameObject _heroObj;                    // 영웅 오브젝트    

    #endregion

    /// <summary>
    /// Number of rank rows Show fills; _resultRankSlots needs at least this many entries.
    /// </summary>
    public const int kRankMax = 10;
    public static TranscriptBossBattleResultUI Instance;

    void Awake()
    {
        if (Instance == null)
            Instance = this;

        Hide();
    }

	void Start () {
        _staticLabel_PvpArenaResultTitle.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpArenaResultTitle");
        _staticLabel_PvpArenaMyResult.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpArenaMyResult");
        _staticLabel_PvpArenaResultOK.text = InGameMessageTable.GetPropertyFromLanguage("_staticLabel_PvpArenaResultOK");
    }

    /// <summary>
    /// Linear search by nickname that returns the first matching entry, or null when none matches.
    /// </summary>
    TranscriptHeroScore  getMyResultData(TranscriptHeroScore[] paEnd)
    {
        TranscriptHeroScore _curPAEnd =null;

        for (int i = 0; i < paEnd.Length; i++)
        {
            if (paEnd[i].name.Equals(UserInfo.Instance.UserInfoData.nickname))
            {
                _curPAEnd = paEnd[i];
                return _curPAEnd;
            }
        }

        return null;
    }

    public void Show(TranscriptHeroScore[] paEnd)
    {
        MessageBoxUI.Instance.Hide();
        TranscriptBossBattleResponUI.Instance.Hide();
        TranscriptBossBattleUI.Instance.Hide();

        this.gameObject.SetActive(true);
		CreateMainHero();	
		// One object is refilled for every shown row rather than allocated per row.
		PAEndUserInfo paRanker = new PAEndUserInfo();

		// Row i gets rank i + 1, so paEnd must already be in ranked order; the battle screen sorts
		// it by score, highest first. With three entries, rows 0–2 show ranks 1–3 and rows 3–9 are
		// hidden.
		for(int i = 0 ; i< kRankMax; i++)
		{
            if (i < paEnd.Length)
            {
                paRanker.get_score = paEnd[i].score;
                paRanker.nick_name = paEnd[i].name;
                paRanker.rank = i + 1;

                // Only the row whose name equals the player's nickname fills the personal labels.
                // If none matches, they keep what Hide last wrote.
                if(paRanker.nick_name.Equals(UserInfo.Instance.UserInfoData.nickname))
                {
                    SetResultTextData(paEnd[i].score, i + 1);
                }
			    _resultRankSlots[i].Show( paRanker, true );
            }
			else
			{
				_resultRankSlots[i].Hide();
			}
		}
    }

	/// <summary>
	/// index is the displayed rank. For score 250 at rank 2, the rank label reads 2 and the points
	/// label reads 250p; Hide passes 0, 0.
	/// </summary>
	void SetResultTextData(int score, int index)
	{
		
		_label_static_myRank.text = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_PvpTeamRank" );		//내팀 순위
		_label_static_pointBefore.text = InGameMessageTable.GetPropertyFromLanguage( "Scuffle_Result_PointBefore" );//전환전
		_label_static_pointPlus.text = InGameMessageTable.GetPropertyFromLanguage( "Scuffle_Result_PointPlus" );	//획득점수
		_label_static_pointTotal.text = InGameMessageTable.GetPropertyFromLanguage( "Scuffle_Result_PointTotal" );	//합계

		_label_static_myRank02.text = InGameMessageTable.GetPropertyFromLanguage( "StaticLabel_RankAt" );				//위
		_label_variable_myRank.text = index.ToString();								//순위(변수)
		_label_variable_pointPlus.text = string.Format( "{0}p", score );				//획득점수(변수)
		_label_variable_assistCount.text = string.Empty;										//보조점수(변수)

        // Grade name and icon fall back to empty strings when PvpArenaManager has no grade.
        PvPGradeTableData pdDetail = PvpArenaManager.Instance.PvpGrade;
        _label_myGrade.text = pdDetail != null ? pdDetail.name : string.Empty ;
        _sprite_rankGrade.spriteName = pdDetail != null ? pdDetail.ScuffleIcon : string.Empty ;
	}

    void CreateMainHero()
    {
        // Previews the first hero of the currently selected party. If its table data is missing,
        // the method returns before the old preview is destroyed.
        int selectPartyNumber = HeroInven.Instance.HeroInvenData.selectPartyNumber;
        int[] partyHeroIDs = HeroInven.Instance.HeroInvenData.party[selectPartyNumber];

        // 이미 최소한 하나는 등록됐을 것이라고 가정한다.
        HeroInfo partyHeroInfo = HeroInven.Instance.GetHeroInfo(partyHeroIDs[0]);
        HeroTableData heroData = HeroTable.GetProperty(partyHeroInfo.hero_table_id);
        if (heroData == null)
        {
            return;
        }

        string resPath = ResourceManager.CharacterPath() + heroData.DataCode;

        if (_heroObj != null)
        {
			//선택했던 영웅 삭제
			Destroy (_heroObj);
        }
        // RetrieveObject yields the prefab, and NGUITools.AddChild instantiates a copy under
        // _heroDummy; that copy replaces the reference.
        _heroObj = ResourceManager.Instance.RetrieveObject<GameObject>(resPath);
        _heroObj = NGUITools.AddChild(_heroDummy, _heroObj);
        // The 180 scale is applied to the transform and matched for particles below, and the model
        // is turned 180 degrees about Y.
        _heroObj.transform.localScale = new Vector3(180f, 180f, 180f);
        _heroObj.transform.eulerAngles = new Vector3(0f, 180f, 0f);

        UICharacter uiChar = _heroObj.AddComponent<UICharacter>();
        uiChar.SetParticleScale(180f);

        // The navigation agent is turned off so it does not act on the preview model.
        UnityEngine.NavMeshAgent agent = uiChar.GetComponent<UnityEngine.NavMeshAgent>();
        if (agent != null)
        {
            agent.enabled = false;
        }
        uiChar.PlayAnimation("stand1");
    }

    /// <summary>
    /// Deactivates the panel first, then resets the personal labels. Awake calls this, so those
    /// labels are filled before the panel is first shown.
    /// </summary>
    public void Hide()
    {
		this.gameObject.SetActive(false);
        
		SetResultTextData(0, 0);
    }

    /// <summary>
    /// Order: close this panel, close the respawn panel if it is open, clear the battle-start flag,
    /// then call GoBack, which hides the battle screen and loads the lobby town.
    /// </summary>
    public void OnCloseClick()
    {
		Hide();

        if (TranscriptBossBattleResponUI.Instance.gameObject.activeSelf)
        {
            TranscriptBossBattleResponUI.Instance.Hide();
        }

        if (PlayerManager.Instance != null)
        {
            if (PlayerManager.Instance._bBattleStart)
            {
                PlayerManager.Instance._bBattleStart = false;
            }
        }

        TranscriptBossBattleUI.Instance.GoBack();
    }
}
