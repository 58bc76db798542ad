// Stand-in for the LuaInterface binding's LuaTable: a Lua table held from C# by a reference in the state's registry.
using System;
using KeraLua;

namespace LuaInterface
{
	public class LuaTable
	{
		internal readonly IntPtr _L;
		internal readonly int _reference;

		// Holds the table at the given stack index; the stack is left as it was.
		public LuaTable(IntPtr L, int index)
		{
			Lua lua = Lua.FromIntPtr(L);
			lua.PushCopy(index);
			_L = L;
			_reference = lua.Ref(LuaRegistry.Index);
		}

		internal void Push(Lua lua)
		{
			lua.RawGetInteger(LuaRegistry.Index, _reference);
		}
	}
}
