// 씬을 나갈시
public class C2S_Transcript_Battle_Cancel
{
    // 떠나기전 자신이 있던 아레나 번호
    public int CurArenaID;
    public int UserID;
}

public class S2C_Transcript_Battle_Cancel
{
    public int result;
}
