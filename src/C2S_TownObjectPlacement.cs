/// <summary>
/// Place indexes run over 45 slots; -1 takes the object off the map.
/// </summary>
public class TownObjectPlacement
{
    public int uid;				//타운 오브젝트 uid
    public int place_index;		//타운에서 배치된위치 (타운에 총45개의 배치 가능 인덱스 존재, -1이면 미배치)
}

/// <summary>
/// Sends every moved object at once; the reply echoes the applied placement.
/// </summary>
public class C2S_TownObjectPlacement
{
    public TownObjectPlacement[] objects;
}

public class S2C_TownObjectPlacement
{
    public TownObjectPlacement[] objects;
}
