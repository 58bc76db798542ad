/// <summary>
/// Callback taking a CPacket; ILuaWrap below declares only a parameterless Register method.
/// </summary>
public delegate void EventHandler(CPacket packet);
public interface ILuaWrap
{
    void Register();
};
