// Stand-in for the LuaInterface binding's LuaFunction: a Lua function held from C# by a reference in the state's
// registry, called with the arguments src passes (a LuaTable by its reference, another object, e.g. a WWW, as userdata).
using System;
using KeraLua;

namespace LuaInterface
{
	public class LuaFunction
	{
		readonly IntPtr _L;
		readonly int _reference;

		// Holds the function at the given stack index; the stack is left as it was.
		public LuaFunction(IntPtr L, int index)
		{
			Lua lua = Lua.FromIntPtr(L);
			lua.PushCopy(index);
			_L = L;
			_reference = lua.Ref(LuaRegistry.Index);
		}

		// Calls the function; its results are dropped. A Lua error is thrown with Lua's message.
		public void Call(params object[] args)
		{
			Lua lua = Lua.FromIntPtr(_L);
			lua.RawGetInteger(LuaRegistry.Index, _reference);
			foreach (object arg in args)
			{
				if (arg == null) lua.PushNil();
				else if (arg is LuaTable) ((LuaTable)arg).Push(lua);
				else lua.PushObject(arg);
			}
			if (lua.PCall(args.Length, 0, 0) != LuaStatus.OK)
			{
				string message = LuaDLL.lua_tostring(_L, -1);
				lua.Pop(1);
				throw new Exception(message);
			}
		}
	}
}
