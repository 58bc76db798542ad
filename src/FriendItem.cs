/*
 * Fills one invitation row from a Player, or shows a placeholder label when the slot has no
 * player. It keeps that player's rewards and target id so the claim button can open the reward
 * panel for them.
 */
using UnityEngine;

public class FriendItem : MonoBehaviour
{
    public UILabel FR_rank;//排行名次
    public UILabel VIP;//VIP;
    public UILabel hero_time;//最近上线时间
    public UILabel hero_name;//英雄名
    public UISprite PlayerIcon;//玩家头像ICon
    public UISprite hero_ico;//英雄头像ICon
    public UILabel Lv;//等级

    public GameObject Container;
    public GameObject m_Label;
    public GameObject RedObject;

    private Reward[] reward;
    private string target_userid;

    public void Show(Player player,int index)
    {
        if (player == null){  m_Label.SetActive(true); Container.SetActive(false); return; }
        m_Label.SetActive(false); Container.SetActive(true);

        reward = player.activity_info; RedObject.SetActive(false);
        // The red marker appears if any reward has state 1.
        foreach (Reward o in reward) { if (o.state == 1) { RedObject.SetActive(true); } }
        target_userid = player.target_userid;

        FR_rank.text = index.ToString();
        VIP.text = "VIP" + player.vip.ToString();
        hero_name.text = player.nickname;
        
        // Level icons are read from index level-1, so level 1 uses the first row of the level
        // table.
        PlayerIcon.spriteName =Table<AccountLevelTableData>.DataList[player.level-1].LevelIcon;
        Lv.text = "Lv." + player.level;
        hero_time.text = string.Format(InGameMessageTable.GetPropertyFromLanguage("_lastConnectTime"),GameUtil.GetTimeString(player.LoginTime));

        HeroTableData heroData = HeroTable.GetProperty(player.leader_table_id);
        // When no hero row is found, the icon keeps its current sprite.
        if (heroData != null)
        {
            hero_ico.spriteName = heroData.IconID;
        }
    }

    /// <summary>
    /// Hides this panel, the lobby and the top bar, then opens ZM_GATUI with the rewards and target
    /// id stored by the last Show.
    /// </summary>
    public void On_LingJiang()
    {
        FRIEND_ZMUI.Instance.Hide();
        TownLobbyUI.Instance.Hide();
        TopInfoUI.Instance.Hide();
        ZM_GATUI.Instance.Show(reward, target_userid);
    }
}
