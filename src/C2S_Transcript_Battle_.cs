// 대기실 안에서 설정, 점수등 정보
public class C2S_Transcript_Battle_Info
{
    public int RoomID;
    public int QuestID;
    public string LoginUID;
}

public class S2C_Transcript_Battle_Info
{
    public int result;
    public int CurMonsterCount;
    public int CurBossCount;
    public int CurWaves;
    public int CurRoomPoint;
}

public class C2S_Transcript_Battle_Start
{
    public int RoomID;
}

/// <summary>
/// UserID and ArenaID give the player's id and start arena for later battle messages.
/// </summary>
public class S2C_Transcript_Battle_Start
{
    public int result;

    public int UserID;
    public int ArenaID;

    public TranscriptHeroScore[] UserScores;
}

public class S2C_Transcript_Battle_End
{
    public int result;
    public int RoomScore;
}

// 캐릭터 정보
public class TranscriptCharacterInfo
{
    // 몬스터 ID
    public int MonsterID;
    // 몬스터가 공격하는 상대의 고유번호를 저장함
    public int TargetID;
    // 몬스터 와 유저 체력
    public int Hp;
    // x,y,z 좌표
    public float x;
    public float y;
    public float z;
}

public class TranscriptUserInfo
{
    // 플레이어 ID
    public int UserID;
	public string nick_name;

    // 유저의 영웅 정보
    public SomeoneInfo[] hero;
    public int play_hero_index;
    public HeroCharacter[] heroCharacter;
    // 유저의 포지션 정보
    public TranscriptCharacterInfo heroposinfo;

    // 유저의 소환수 정보
    public SomeoneInfo[] SummonHero;
    // 더이상 쓰지 않음
    public int start_zone_index;

    // 전투력 정보
	public int attackPoint;
	public int defencePoint;
	public int hp;
    public int GuildAttackLevel;
    public int GuildDefenceLevel;
    public int GuildHpLevel;
}
