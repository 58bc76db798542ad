/// <summary>
/// A user's hero switch: the request carries the new hero index, max hp and position. The reply
/// repeats these with a result, tagged with the user who switched.
/// </summary>
public class C2S_Transcript_Battle_ChangeHero
{
    //누가 변경하는가?
    public int UserID;
    public int max_hp;
    public int play_hero_index;
    public float x;
    public float y;
    public float z;
}
    

public class S2C_Transcript_Battle_ChangeHero
{
    public int result;

    //누가 변경했는가?
    public int UserID;

    public int max_hp;
    public int play_hero_index;
    public float x;
    public float y;
    public float z;
}
