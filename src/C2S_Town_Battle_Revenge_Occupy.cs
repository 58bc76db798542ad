/// <summary>
/// The occupy request carries a target uid, and the reply returns only a result code.
/// </summary>
public class C2SOccupy
{
    public string target_uid;
}

public class S2COccupy
{
    public int result;
}
