/*
 * Shows the previous season's team PvP result and rewards from
 * PvpTeamManager.Instance._pvpTeamPreSeasonInfo. Show activates the panel and hides every reward
 * slot and grade label. It then lets setData turn on and fill only the slots the total and group
 * reward arrays cover, and finally hides the info, rank and top panels. The claim button sends a
 * Pvp_Team_Reward_Check packet through SendPacketWaitRequest, and Back deactivates this panel and
 * asks PvpTeamManager to show the team UI.
 */
using UnityEngine;

public class PvpTeamMyReward : MonoBehaviour
{
    /// <summary>
    /// A second instance destroys its own GameObject in Awake, so the first one stays in Instance.
    /// </summary>
    public static PvpTeamMyReward Instance;
    public UILabel _textUi01;

    public UISprite _myGradeImage;
    public UILabel _myGradeText;
    public UILabel _myRankScore;
    public UILabel _myAllRankNum;
    public UILabel _myGroupRankNum;
    public UILabel _myAllRankRewardText;
    public UILabel _myGroupRankRewardText;

    public UILabel[] _preSeasonAllRewardText;
    public UILabel[] _preSeasonGroupRewardText;
    public UISprite[] _preSeasonAllRewardImage;
    public UISprite[] _preSeasonGroupRewardImage;
    public UISprite _preSeasonRewardImageInner;
    public UILabel _allRewardCardGradeMin;
    public UILabel _allRewardCardGradeMax;
    public UILabel _groupRewardCardGradeMin;
    public UILabel _groupRewardCardGradeMax;

    public UILabel _label_Score_Team;
    public UILabel m_StaticTitleLabel;
    public UILabel m_AllRankTextLabel;
    public UILabel m_GroupRankTextLabel;
    public UILabel m_ButtonGetRewardLabel;

    public UIAtlas HeroAtlas;
    public UIAtlas ItemAtlas;
    /// <summary>
    /// Holds the item row of the total reward's slot 1 from the last setData call.
    /// </summary>
    ItemTableData _data;
    void Awake()
    {
        if (Instance)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;

    }

    void Start()
    {

        // Each label is optional; unassigned ones are skipped instead of being written.
        if (_textUi01 != null)
        {
            _textUi01.text = InGameMessageTable.GetPropertyFromLanguage("pvpTeamRewardText01");
        }

        if (_label_Score_Team != null)
        {
            _label_Score_Team.text = InGameMessageTable.GetPropertyFromLanguage("PvpAreba_MyReward_label_Score_Team");
        }

        if (m_AllRankTextLabel != null)
        {
            m_AllRankTextLabel.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankAll");
        }

        if (m_GroupRankTextLabel != null)
        {
            m_GroupRankTextLabel.text = InGameMessageTable.GetPropertyFromLanguage("TextPvpTeamRankGroup");
        }

        if (m_ButtonGetRewardLabel != null)
        {
            m_ButtonGetRewardLabel.text = InGameMessageTable.GetPropertyFromLanguage("StaticLabel_PvpteamGetReward");
        }

        if (m_StaticTitleLabel != null)
        {
            m_StaticTitleLabel.text = InGameMessageTable.GetPropertyFromLanguage("PvpTeam_Reward");
        }
    }


    public void Show()
    {
        gameObject.SetActive(true);

        // The loop length comes from the total text array, so all four slot arrays need at least
        // that many entries.
        for (int i = 0; i < _preSeasonAllRewardText.Length; i++)
        {
            _preSeasonAllRewardText[i].gameObject.SetActive(false);
            _preSeasonAllRewardImage[i].gameObject.SetActive(false);
            _preSeasonGroupRewardImage[i].gameObject.SetActive(false);
            _preSeasonGroupRewardText[i].gameObject.SetActive(false);
        }
        _allRewardCardGradeMin.gameObject.SetActive(false);
        _allRewardCardGradeMax.gameObject.SetActive(false);
        _groupRewardCardGradeMin.gameObject.SetActive(false);
        _groupRewardCardGradeMax.gameObject.SetActive(false);

        // setData runs after the reset so only slots with data reappear; if the grade row is
        // missing it returns early and every slot stays hidden.
        setData();

        // These calls rely on each panel's Instance being set.
        PvpTeamInfoUI.Instance.Hide();
        PvpTeamRankUI.Instance.Hide();
        TopInfoUI.Instance.Hide();
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnClickBack()
    {
        gameObject.SetActive(false);
        PvpTeamManager.Instance.ShowPvpTeamUI();
    }
    /// <summary>
    /// Only sends the claim request; this method changes nothing on the panel itself.
    /// </summary>
    public void OnClickGetMyReward()
    {
        CPacket msg = new CPacket();

        C2S_GetPvpTeamPreSeasonReward rewardPreSeasonInfo = new C2S_GetPvpTeamPreSeasonReward();
        msg.AddBsonPacket(rewardPreSeasonInfo, PacketType.Pvp_Team_Reward_Check);
        ClientSocket.Instance.SendPacketWaitRequest(msg);
    }

    void setData()
    {
        // A missing grade row skips everything below, including both reward loops.
        if (Table<PvPGradeTableData>.GetProperty(PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_grade) == null) return;

        _myGradeImage.spriteName = Table<PvPGradeTableData>.GetProperty(PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_grade).TeamBattleIcon;
        _myGradeText.text = Table<PvPGradeTableData>.GetProperty(PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_grade).name;
        _myRankScore.text = PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_point.ToString();
        _myAllRankNum.text = PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_rank.ToString();
        _myGroupRankNum.text = PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_group_rank.ToString();

        if (PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.total != null)
        {
            // The server array length drives the loop and indexes the UI arrays directly, so it
            // must not exceed their length.
            for (int i = 0; i < PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.total.Length; i++)
            {
                int tableId = PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.total[i].table_id;
                int tableCount = PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.total[i].count;
                _preSeasonAllRewardImage[i].gameObject.SetActive(true);
                _preSeasonAllRewardText[i].gameObject.SetActive(true);

                // An id of 0 leaves the slot active but keeps its earlier icon and text, and only
                // writes a log line.
                if (tableId != 0)
                {
                    _preSeasonAllRewardImage[i].atlas = ItemAtlas;
                    if (_preSeasonAllRewardImage[i].atlas.GetSprite(ItemTable.GetProperty(tableId).IconID) == null)
                    {
                        _preSeasonAllRewardImage[i].atlas = HeroAtlas;
                    }
                    // The atlas used in the end comes from the item's AtlasType: true picks
                    // ItemAtlasPlus and false picks ItemAtlas.
                    _preSeasonAllRewardImage[i].atlas = ItemTable.GetProperty(tableId).AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _preSeasonAllRewardImage[i].spriteName = ItemTable.GetProperty(tableId).IconID;

                    // Slot 0 shows the count; slot 1 shows the item name plus a hero icon taken
                    // from the item's first OptionPoint entry; later slots get only an icon.
                    switch (i)
                    {
                        case 0:
                            _preSeasonAllRewardText[0].text = tableCount.ToString();
                            break;
                        case 1:
                            _preSeasonAllRewardText[1].text = ItemTable.GetProperty(tableId).name;
                            _data = ItemTable.GetProperty(tableId);
                            _preSeasonRewardImageInner.spriteName =
                            HeroTable.GetProperty(_data.OptionPoint[0]).IconID;
                            break;
                    }
                }
                else
                {
                    Debug.Log("Reward ItemId is 0, Index : " + i);
                }
                // Unlike the group loop, this runs for slot 1 whatever its id, putting slot 1's
                // count into the RewardTip_Suipian format.
                if (i == 1)
                {
                    _allRewardCardGradeMax.gameObject.SetActive(true);
                    _allRewardCardGradeMax.text = string.Format(
                        InGameMessageTable.GetPropertyFromLanguage("RewardTip_Suipian"),
                        PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.total[1].count);
                }
            }
        }
        else
        {
            Debug.Log("Total reward No data");
        }


        if (PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.group != null)
        {
            for (int i = 0; i < PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.group.Length; i++)
            {
                int tableId = PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.group[i].table_id;
                int tableCount = PvpTeamManager.Instance._pvpTeamPreSeasonInfo.pre_season_reward_items.group[i].count;
                _preSeasonGroupRewardImage[i].gameObject.SetActive(true);
                _preSeasonGroupRewardText[i].gameObject.SetActive(true);

                if (tableId != 0)
                {
                    // Group slots choose the atlas from AtlasType alone.
                    _preSeasonGroupRewardImage[i].atlas = ItemTable.GetProperty(tableId).AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
                    _preSeasonGroupRewardImage[i].spriteName = ItemTable.GetProperty(tableId).IconID;

                    // Group slot 0 shows the count and slot 1 the item name; no inner hero icon is
                    // set for group rewards.
                    switch (i)
                    {
                        case 0:
                            _preSeasonGroupRewardText[0].text = tableCount.ToString();
                            break;
                        case 1:
                            _preSeasonGroupRewardText[1].text = ItemTable.GetProperty(tableId).name;
                            break;
                    }
                }
                else
                {
                    Debug.Log("Reward ItemId is 0, Index : " + i);
                }
                // The grade labels are turned on only here, so they stay hidden when the group
                // array has fewer than two entries.
                if (i == 1 && tableId != 0)
                {
                    _groupRewardCardGradeMin.gameObject.SetActive(true);
                    _groupRewardCardGradeMax.gameObject.SetActive(true);
                    // For slot 1 the grade range labels come from the item's Grade, so they are
                    // filled only when the id is not 0.
                    _groupRewardCardGradeMin.text = PvpTeamRewardList.Instance.PrcCardItemGrade1(ItemTable.GetProperty(tableId).Grade).ToString();
                    _groupRewardCardGradeMax.text = PvpTeamRewardList.Instance.PrcCardItemGrade10(ItemTable.GetProperty(tableId).Grade).ToString();
                }
            }
        }
        else
        {
            Debug.Log("Group reward No data");
        }
    }
}
