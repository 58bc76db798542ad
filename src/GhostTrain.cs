using UnityEngine;


public class C2S_GhostTrainInfo
{
}

public class S2C_GhostTrainInfo
{
	public int		result;
	public GhostTrainInfo		info;
	public ShopInfo[]		shop_record;
}

/// <summary>
/// The same type serves as the player's own info and as each ranking entry in
/// S2C_GhostTrainRanklist.infos.
/// </summary>
public class GhostTrainInfo
{
    public string		uid;                // uid player uid
	public int		rep_chr_table_id;       // 대표 영웅 ID
	public int		remainResetCount;
	public int		rank;                   // rank 1: start
	public int		power;                  // 가장 높은 팀 전투력
	public string		name;               // user_name
	public int		vip;

    public LayerStarInfo[]		layer;      // 층별 별 개수

    /// <summary>
    /// Field initializers. A new instance holds 98, 55, 1 and true until other values are assigned.
    /// </summary>
    public int      layerNum = 98;   // 순서대로 생성된, 에디터 상 K 층이라고 생각하면 됨
    public int      topLayer = 55;
    public int      totalStars = 1;        // 총 별 개수
    public bool     hasCompleteALl = true; // 모든 풀소탕, UI,
}
public class ShopInfo
{
    public int id; // : 아이템 판매 ID
    public int count;// : 아이템 남은 판매 수
}
public class LayerStarInfo
{
    /// <summary>
    /// A new entry starts at 1, not 0.
    /// </summary>
    public int  star = 1;    // = 1 초기화
}


//순위 테이블
public class C2S_GhostTrainRanklist
{
}

public class S2C_GhostTrainRanklist
{
	public int		result;
	public GhostTrainInfo[]		infos;
}

public class C2S_GhostTrainReset
{
}

public class S2C_GhostTrainReset
{
	public int		result;
	public GhostTrainInfo		info;
}

public class C2S_GhostTrainSweep
{
}

public class S2C_GhostTrainSweep
{
	public int		result;
	public GhostTrainReward[]		rewards;
	public GhostTrainInfo		info;
}

public class GhostTrainReward
{
    public int itemId;
    public int itemCount;
    public int itemType;
}

public class C2S_GhostTrainShop
{
    public int id; // : 구매하고자하는 아이템 ID
}

public class S2C_GhostTrainShop
{
    public int result;
}

public class C2S_GhostTrainStart
{
}

public class S2C_GhostTrainStart
{
    public int result;
}

public class C2S_GhostTrainEnd
{
    public bool isWin;
}

public class S2C_GhostTrainEnd
{
	public int		result;
	public int		starNum;
	public int		time;
	public GhostTrainReward[]		rewards;
}

public class GhostTrainUserInfo
{
    public string           nick_name;          // 캐릭터 이름
    /// <summary>
    /// An int here, while uids in GhostTrainInfo and the friend messages are strings.
    /// </summary>
    public int              user_uid;
    public SomeoneInfo[]    heros;              // 사용하는 영웅들
    public int              power;              // 전투력 계산 로직 따름
    public HeroCharacter[]  heroCharacter;
    public MonsterCharacter[] monsterCharacter;

    public int killCount;
    public int deadCount;

    /// <summary>
    /// Three separate values with the same comment. They are not summed here.
    /// </summary>
    public int         attackPoint;        //전투력
    public int         defencePoint;       //전투력
    public int         hp;                 //전투력
    // 길드 버프
    public int          GuildAttackLevel;
    public int          GuildDefenceLevel;
    public int          GuildHpLevel;
}
