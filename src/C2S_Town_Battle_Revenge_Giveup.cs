/// <summary>
/// The give-up request names a target uid, and the reply carries only a result code.
/// </summary>
public class S2CGiveup
{
    public int result;
}

public class C2SGiveup
{
    public string target_uid;
}
