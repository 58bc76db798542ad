// Stand-in for the LuaInterface binding's LuaDLL: the lua_* calls that src makes on a state pointer,
// each handed on to the real Lua 5.4 of KeraLua. Strings cross as UTF-8; numbers are doubles.
using System;
using System.Text;
using KeraLua;

namespace LuaInterface
{
	public static class LuaDLL
	{
		static Lua State(IntPtr L)
		{
			return Lua.FromIntPtr(L);
		}

		public static void lua_newtable(IntPtr L)
		{
			State(L).NewTable();
		}

		public static void lua_pushnil(IntPtr L)
		{
			State(L).PushNil();
		}

		public static void lua_pushboolean(IntPtr L, bool value)
		{
			State(L).PushBoolean(value);
		}

		public static void lua_pushnumber(IntPtr L, double number)
		{
			State(L).PushNumber(number);
		}

		public static void lua_pushinteger(IntPtr L, int number)
		{
			State(L).PushInteger(number);
		}

		public static void lua_pushstring(IntPtr L, string str)
		{
			if (str == null)
				State(L).PushNil();
			else
				State(L).PushBuffer(Encoding.UTF8.GetBytes(str));
		}

		// Pushes a copy of the value at index.
		public static void lua_pushvalue(IntPtr L, int index)
		{
			State(L).PushCopy(index);
		}

		// Moves the top value into the given position, shifting the values above it up.
		public static void lua_insert(IntPtr L, int index)
		{
			State(L).Insert(index);
		}

		// t[k] = v, with t at index, v at the top and k just below it; pops both key and value.
		public static void lua_settable(IntPtr L, int index)
		{
			State(L).SetTable(index);
		}

		public static int lua_istable(IntPtr L, int index)
		{
			return State(L).IsTable(index) ? 1 : 0;
		}

		// Pops a key and pushes the next key and value of the table at index; 0 (pushing nothing) at the end.
		public static int lua_next(IntPtr L, int index)
		{
			return State(L).Next(index) ? 1 : 0;
		}

		// Pops a key and pushes the value the table at index holds under it.
		public static void lua_gettable(IntPtr L, int index)
		{
			State(L).GetTable(index);
		}

		public static bool lua_toboolean(IntPtr L, int index)
		{
			return State(L).ToBoolean(index);
		}

		public static double lua_tonumber(IntPtr L, int index)
		{
			return State(L).ToNumber(index);
		}

		// null unless the value is a string or a number; a number is turned into a string in place, as in Lua.
		public static string lua_tostring(IntPtr L, int index)
		{
			byte[] bytes = State(L).ToBuffer(index, false);
			return bytes == null ? null : Encoding.UTF8.GetString(bytes);
		}

		public static LuaTypes lua_type(IntPtr L, int index)
		{
			return (LuaTypes)(int)State(L).Type(index);
		}

		public static void lua_pop(IntPtr L, int count)
		{
			State(L).Pop(count);
		}
	}
}
