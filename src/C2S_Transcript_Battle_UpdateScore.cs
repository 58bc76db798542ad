/// <summary>
/// Holds score entries by name, and a score update that carries them along with monster, boss, wave
/// and room point counts.
/// </summary>
public class TranscriptHeroScore
{
    public string name;
    public int score;
}


public class S2C_Transcript_Battle_UpdateScore
{
    public int result;
    public TranscriptHeroScore[] UserScores;
    public int CurMonsterCount;
    public int CurBossCount;
    public int CurWaves;
    public int CurRoomPoint;
}
