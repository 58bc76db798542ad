/// <summary>
/// Reports or skips a tutorial scenario step, and the server answers with a tutorial value.
/// </summary>
public class C2S_Tutorial
{
    public int scenarioStep;
}
    
public class S2C_Tutorial
{
    public int tutorial;
}

public class C2S_Tutorial_Skip
{
    public int scenarioStep;
}
