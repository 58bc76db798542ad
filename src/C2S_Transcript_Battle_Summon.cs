// 소환수 소환시
public class C2S_Transcript_Battle_SummonHero
{
    // 소환자 ID
    public int UserID;
    // 소환수 ID
    public int summonid;
    public float time;
    public int hp;
}

/// <summary>
/// The summon reply is tagged with the summoner's UserID and carries the summon id, time and hp.
/// </summary>
public class S2C_Transcript_Battle_SummonHero
{
    public int result;
    public int UserID;

    public int summonid;
    public int time;
    public int hp;
}

/// <summary>
/// A separate pair handles a gem-paid summon: the request names hero_Id, and the reply echoes it
/// with a result.
/// </summary>
public class C2S_Transcript_Battle_UseGemSummon
{
    public int hero_Id;
}

public class S2C_Transcript_Battle_UseGemSummon
{
    public int result;
    public int hero_Id;
}
