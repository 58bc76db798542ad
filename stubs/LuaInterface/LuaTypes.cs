// Stand-in for the LuaInterface binding's LuaTypes: the Lua type tags that src compares, numbered as Lua numbers them.
namespace LuaInterface
{
	public enum LuaTypes
	{
		LUA_TNIL = 0,
		LUA_TNUMBER = 3,
		LUA_TSTRING = 4,
	}
}
