/// <summary>
/// The ransom request carries a target uid, and the reply returns only a result code.
/// </summary>
public class C2SRansom
{
    public string target_uid;
}

public class S2CRansom
{
    public int result;
}
