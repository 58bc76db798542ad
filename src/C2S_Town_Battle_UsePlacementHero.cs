/// <summary>
/// The request names a hero uid and battle type, and the reply echoes the uid with a result.
/// </summary>
public class C2S_Town_Battle_UsePlacementHero
{
    public int hero_uid;
    public int battle_type;    
}

public class S2C_Town_Battle_UsePlacementHero
{
    public int result;
    public int hero_uid;
}
