/// <summary>
/// A request holding a setting name, and a reply with result, name and value.
/// </summary>
public class C2S_GetEnv
{
    public string name;

    public C2S_GetEnv() { }
}

public class S2C_GetEnv
{
    public int result;
    public string name;
    public string value;

    public S2C_GetEnv() { }
}
