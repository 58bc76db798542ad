/// <summary>
/// The collect request names a target uid, and the reply returns a result and the looted materials.
/// </summary>
public class S2C_Collect
{
    public int result;
    public LootedMateriel[] materiels;
}

public class C2S_Collect
{
    public string target_uid;
}
