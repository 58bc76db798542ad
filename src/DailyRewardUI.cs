using UnityEngine;


public class C2S_DailyRewardUI
{
}

public class S2C_DailyRewardUI
{
    public bool reward;
    public int month;
    public int login_count;
    public int accrue_login_step;
    public int accrue_login_count;
}


/// <summary>
/// The attendance board: today's login reward of this month's DailyRewardTable rows. The login
/// reply says whether today's reward was given (S2C_Login.reward) and which month and login count
/// it is (dailyReward). Show opens the board once after such a login; ShowTodayFirst opens it
/// whenever the player asks.
/// </summary>
public class DailyRewardUI : MonoBehaviour
{
    public static DailyRewardUI Instance;

    public UILabel _loginCountLabel;
    public UISprite _rewardIcon;
    public UILabel _rewardCountLabel;

    void Awake()
    {
        // Starts hidden. A later instance's Awake replaces Instance.
        Instance = this;
        Hide();
    }

    void OnDestroy()
    {
        Instance = null;
    }

    public void Show()
    {
        S2C_Login login = ClientSocket.Instance._loginResult;
        if (login == null || !login.reward)
        {
            return;
        }
        // Cleared on the shared login result, so Show opens the board at most once per login
        // reply.
        login.reward = false;
        ShowTodayFirst();
    }

    public void ShowTodayFirst()
    {
        // Activated before the data check. With no dailyReward, the board opens with whatever the
        // labels held before.
        gameObject.SetActive(true);
        DailyRewardUIData daily = ClientSocket.Instance._loginResult != null ? ClientSocket.Instance._loginResult.dailyReward : null;
        if (daily == null)
        {
            return;
        }
        _loginCountLabel.text = daily.login_count.ToString();
        // Takes the first row matching both month and login count. With no match, the icon is
        // hidden and the count is blank.
        DailyRewardTableData today = System.Array.Find(Table<DailyRewardTableData>.DataList,
            (DailyRewardTableData row) => row.Monthly == daily.month && row.LoginCount == daily.login_count);
        if (today == null)
        {
            _rewardIcon.gameObject.SetActive(false);
            _rewardCountLabel.text = string.Empty;
            return;
        }
        _rewardIcon.gameObject.SetActive(true);
        // HeroID 0 skips the hero lookup. If neither a hero nor an item is found, the icon keeps
        // its previous sprite while the count is still updated.
        HeroTableData hero = today.HeroID != 0 ? HeroTable.GetProperty(today.HeroID) : null;
        if (hero != null)
        {
            _rewardIcon.atlas = LinkObjects.Instance.HeroAtlas;
            _rewardIcon.spriteName = hero.IconID;
        }
        else if (ItemTable.GetProperty(today.ItemID) != null)
        {
            ItemTableData item = ItemTable.GetProperty(today.ItemID);
            // AtlasType true selects the plus item atlas.
            _rewardIcon.atlas = item.AtlasType ? LinkObjects.Instance.ItemAtlasPlus : LinkObjects.Instance.ItemAtlas;
            _rewardIcon.spriteName = item.IconID;
        }
        _rewardCountLabel.text = today.ItemCount.ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
