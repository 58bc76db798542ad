/// <summary>
/// Data classes for hero duel: rankings, a start reply with the opposing user's heroes, stats and
/// kill/death counts, and an end request and reply with scores.
/// </summary>
public class C2S_HeroDuelInfo
{
    public C2S_HeroDuelInfo() { }
}

public class S2C_HeroDuelInfo
{
    public int result;
    public int divisionType = 0;
    /// <summary>
    /// rankList stays null until assigned, and divisionType defaults to 0.
    /// </summary>
    public heroDuelInfo[] rankList = null;
    public S2C_HeroDuelInfo() { }
}

public class heroDuelInfo
{
    /// <summary>
    /// Every field has an initializer, so a new heroDuelInfo carries these fixed values until each
    /// one is assigned.
    /// </summary>
    public int   rank = 1;
    public   string  nickname = "阿利亚多";
    public int rep_chr_table_id = 1066;
    public int vip = 5;
    public int battleScore = 787878;
    public int power = 4545454;
}

public class C2S_HeroDuelStart
{
    public C2S_HeroDuelStart() { }
}

public class S2C_HeroDuelStart
{
    public  int result;
    public HeroDuelUserInfo userInfo;

    public S2C_HeroDuelStart() { }
}

public class HeroDuelUserInfo
{
    public string nick_name;
    public int user_uid;
    public SomeoneInfo[] heros;
    public int power;
    public HeroCharacter[] heroCharacter;
    public int killCount;
    public int deadCount;

    public int attackPoint;
    public int defencePoint;
    public int hp;

    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
}

public class C2S_HeroDuelEnd
{
    public bool isAdvQuit;
    public int kill_count;
    public int death_count;
    public C2S_HeroDuelEnd() { }
}

public class S2C_HeroDuelEnd
{
    public int result;
    public int get_score;
    public int total_score;
    public S2C_HeroDuelEnd() { }
}
