// 캐릭터 부활시
public class C2S_Transcript_Battle_Rebirth
{
    //누가 변경하는가?
    public int UserID;

    public int hp;
}

public class S2C_Transcript_Battle_Rebirth
{
    public int result;

    //누가 변경했는가?
    public int UserID;

    public int hp;
}
