/*
 * Converts between BSON documents and Lua tables on a Lua stack. PushBSON reads a document with a
 * BsonReader and recurses through PushBSON and PushArray, building one table per object or array
 * and leaving the root table on top. Types that Lua cannot tell apart are kept in the key: a
 * suffix "@O", "@A", "@b", "@t", "@l" or "@i" marks an object, array, boolean, date, 64-bit or
 * 32-bit integer, and array elements get keys "$1", "$2" and so on. PopBSON reads such a table
 * from the stack top back into a BsonWriter through PopBSON and PopArray, using the suffixes to
 * choose what to write.
 */
using LuaInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using System;
using System.IO;

public class LuaBSON
{
    /// <summary>
    /// Called just after a StartArray token and reads to the matching EndArray, numbering elements
    /// from 1, so an array holding an int32 and then an object gives keys "$1@i" and "$2@O".
    /// Returns 1, the one table it leaves on top.
    /// </summary>
    static int PushArray(IntPtr L, BsonReader reader)
    {
        int Index = 1;
        string MemberName = string.Empty;
        LuaDLL.lua_newtable(L);

        while (reader.Read())
        {
            bool Push = false;

            switch (reader.TokenType)
            {
                case JsonToken.EndArray:
                    return 1;
                case JsonToken.StartObject:
                    MemberName = "$" + (Index++) + "@O";
                    if (PushBSON(L, reader) == 1) Push = true;
                    break;
                case JsonToken.StartArray:
                    MemberName = "$" + (Index++) + "@A";
                    if (PushArray(L, reader) == 1) Push = true;
                    break;
                case JsonToken.Boolean:
                    MemberName = "$" + (Index++) + "@b";
                    LuaDLL.lua_pushboolean(L, (bool)reader.Value);
                    Push = true;
                    break;
                case JsonToken.Date:
                    MemberName = "$" + (Index++) + "@t";
                    // Milliseconds are divided as whole numbers, so the fraction of a second is
                    // dropped: 2,500 ms is pushed as 2.
                    LuaDLL.lua_pushnumber(L, new DateTimeOffset((DateTime)reader.Value).ToUnixTimeMilliseconds() / 1000);
                    Push = true;
                    break;
                case JsonToken.Integer:
                    // BsonReader reports a 64-bit integer as long and a 32-bit one as int, and the
                    // suffix keeps that width for the way back.
                    if (reader.ValueType == typeof(long))
                    {
                        MemberName = "$" + (Index++) + "@l";
                        LuaDLL.lua_pushnumber(L, (long)reader.Value);
                    }
                    else
                    {
                        MemberName = "$" + (Index++) + "@i";
                        LuaDLL.lua_pushinteger(L, (int)reader.Value);
                    }
                    Push = true;
                    break;
                case JsonToken.Float:
                    MemberName = "$" + (Index++);
                    LuaDLL.lua_pushnumber(L, (double)reader.Value);
                    Push = true;
                    break;
                case JsonToken.Null:
                    MemberName = "$" + (Index++);
                    // Assigning nil to a Lua table stores nothing, so a null element uses up its
                    // index but leaves no "$n" key.
                    LuaDLL.lua_pushnil(L);
                    Push = true;
                    break;
                case JsonToken.String:
                    MemberName = "$" + (Index++);
                    LuaDLL.lua_pushstring(L, (string)reader.Value);
                    Push = true;
                    break;
            }

            // The value sits on top of the table; the key is pushed and moved below it, giving
            // table, key, value, and lua_settable(-3) stores the pair and pops both, so the table
            // is on top again for the next element.
            if (Push == true)
            {
                LuaDLL.lua_pushstring(L, MemberName);
                LuaDLL.lua_insert(L, -2);
                LuaDLL.lua_settable(L, -3);
            }
        }
        // Reached only if the tokens run out before EndArray; the partly filled table is still
        // left on the stack.
        return 1;
    }

    /// <summary>
    /// Called just after a StartObject token. A PropertyName token saves the bare name, and the
    /// value token after it pushes the value and appends the suffix, so an int32 "hp" becomes key
    /// "hp@i" and a nested array "pos" becomes "pos@A"; float, null and string values keep the bare
    /// name.
    /// </summary>
    static int PushBSON(IntPtr L, BsonReader reader)
    {
        string MemberName = string.Empty;
        LuaDLL.lua_newtable(L);
        bool Push = false;

        while (reader.Read())
        {
            switch (reader.TokenType)
            {
                case JsonToken.EndObject:
                    return 1;
                case JsonToken.StartObject:
                    // The recursive call reads the nested object up to its EndObject and leaves
                    // its table on top as this member's value.
                    MemberName += "@O";
                    if (PushBSON(L, reader) == 1) Push = true;
                    break;
                case JsonToken.StartArray:
                    MemberName += "@A";
                    if (PushArray(L, reader) == 1) Push = true;
                    break;
                case JsonToken.Boolean:
                    MemberName += "@b";
                    LuaDLL.lua_pushboolean(L, (bool)reader.Value);
                    Push = true;
                    break;
                case JsonToken.Date:
                    MemberName += "@t";
                    LuaDLL.lua_pushnumber(L, new DateTimeOffset((DateTime)reader.Value).ToUnixTimeMilliseconds() / 1000);
                    Push = true;
                    break;
                case JsonToken.Integer:
                    if (reader.ValueType == typeof(long))
                    {
                        MemberName += "@l";
                        LuaDLL.lua_pushnumber(L, (long)reader.Value);
                    }
                    else
                    {
                        MemberName += "@i";
                        LuaDLL.lua_pushinteger(L, (int)reader.Value);
                    }
                    Push = true;
                    break;
                case JsonToken.Float:
                    LuaDLL.lua_pushnumber(L, (double)reader.Value);
                    Push = true;
                    break;
                case JsonToken.Null:
                    LuaDLL.lua_pushnil(L);
                    Push = true;
                    break;
                case JsonToken.String:
                    LuaDLL.lua_pushstring(L, (string)reader.Value);
                    Push = true;
                    break;
                case JsonToken.PropertyName:
                    MemberName = (string)reader.Value;
                    break;
            }

            if (Push == true)
            {
                LuaDLL.lua_pushstring(L, MemberName);
                LuaDLL.lua_insert(L, -2);
                LuaDLL.lua_settable(L, -3);
                // Push outlives the iteration, so it is cleared here; left set, the next
                // PropertyName token, which pushes no value, would run the store on the wrong
                // stack.
                Push = false;
            }
        }
        return 1;
    }

    public static int PushBSON(IntPtr L, byte[] bson)
    {
        using (MemoryStream ms = new MemoryStream(bson))
        {
            using (BsonReader reader = new BsonReader(ms))
            {
                // The first Read moves onto the root token; only an object is converted, and any
                // other token pushes nothing and returns 0.
                reader.Read();
                if (reader.TokenType == JsonToken.StartObject)
                    return PushBSON(L, reader);
                else
                    return 0;
            }
        }
    }

    /// <summary>
    /// Writes the table on top of the stack as an array, in the order of its "$n" keys, and leaves
    /// the stack as it was. A non-table writes nothing. Only the key suffix is used, and the "$n"
    /// names are not written.
    /// </summary>
    static void PopArray(IntPtr L, BsonWriter writer)
    {
        if (LuaDLL.lua_istable(L, -1) != 1) return;

        writer.WriteStartArray();
        // lua_next walks the keys in hash order, so the "$n" names are gathered first and each
        // value is then fetched in the order of n, with the table at -2 and the value at -1.
        System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
        LuaDLL.lua_pushnil(L);
        while (LuaDLL.lua_next(L, -2) != 0)
        {
            names.Add(LuaDLL.lua_tostring(L, -2));
            LuaDLL.lua_pop(L, 1);
        }
        // Sorts by the number between the first character and the first "@", so "$10@i" follows
        // "$2" instead of preceding it as in string order; a key whose text there is not an
        // integer makes int.Parse throw.
        names.Sort((a, b) => int.Parse(a.Substring(1).Split('@')[0]).CompareTo(int.Parse(b.Substring(1).Split('@')[0])));

        foreach (string MemberName in names)
        {
            LuaDLL.lua_pushstring(L, MemberName);
            // lua_gettable pops the name and pushes the value stored under it, leaving the table
            // at -2.
            LuaDLL.lua_gettable(L, -2);

            // A key longer than two characters whose next-to-last character is '@' has a type
            // suffix; an unknown suffix letter writes nothing for that element.
            if (MemberName.Length > 2 && MemberName[MemberName.Length - 2] == '@')
            {
                char type = MemberName[MemberName.Length - 1];

                switch (type)
                {
                    case 'O':
                        PopBSON(L, writer);
                        break;
                    case 'A':
                        PopArray(L, writer);
                        break;
                    case 'b':
                        writer.WriteValue(LuaDLL.lua_toboolean(L, -1));
                        break;
                    case 't':
                        // The cast applies before the multiplication, so the seconds are truncated
                        // first: 2.9 becomes 2 and then 2,000 ms.
                        writer.WriteValue(DateTimeOffset.FromUnixTimeMilliseconds((long)LuaDLL.lua_tonumber(L, -1) * 1000).UtcDateTime);
                        break;
                    case 'l':
                        writer.WriteValue((long)LuaDLL.lua_tonumber(L, -1));
                        break;
                    case 'i':
                        writer.WriteValue((int)LuaDLL.lua_tonumber(L, -1));
                        break;
                }
            }
            else
            {
                // Without a suffix only nil, numbers and strings are written; any other type
                // writes nothing.
                LuaTypes type = LuaDLL.lua_type(L, -1);
                switch (type)
                {
                    case LuaTypes.LUA_TNIL:
                        writer.WriteNull();
                        break;
                    case LuaTypes.LUA_TNUMBER:
                        writer.WriteValue(LuaDLL.lua_tonumber(L, -1));
                        break;
                    case LuaTypes.LUA_TSTRING:
                        writer.WriteValue(LuaDLL.lua_tostring(L, -1));
                        break;
                }
            }

            LuaDLL.lua_pop(L, 1);
        }
        writer.WriteEndArray();
    }

    /// <summary>
    /// Writes the table on top of the stack as an object and, like PopArray, leaves the stack as it
    /// was; a non-table writes nothing.
    /// </summary>
    static void PopBSON(IntPtr L, BsonWriter writer)
    {
        if (LuaDLL.lua_istable(L, -1) != 1) return;

        writer.WriteStartObject();
        LuaDLL.lua_pushnil(L);

        while (LuaDLL.lua_next(L, -2) != 0)
        {
            // A copy of the key is read, as lua_tostring turns a number key into a string in place
            // and lua_next could not go on from it. A key that is no string or number is skipped.
            LuaDLL.lua_pushvalue(L, -2);
            string MemberName = LuaDLL.lua_tostring(L, -1);
            LuaDLL.lua_pop(L, 1);
            if (MemberName == null)
            {
                LuaDLL.lua_pop(L, 1);
                continue;
            }

            // "hp@i" splits into name "hp" and type 'i'; "@i" is only two characters long, so it
            // is handled as a plain key named "@i".
            if (MemberName.Length > 2 && MemberName[MemberName.Length - 2] == '@')
            {
                string name = MemberName.Substring(0, MemberName.Length - 2);
                char type = MemberName[MemberName.Length - 1];

                // An unknown suffix letter writes neither the name nor the value.
                switch (type)
                {
                    case 'O':
                        writer.WritePropertyName(name);
                        PopBSON(L, writer);
                        break;
                    case 'A':
                        writer.WritePropertyName(name);
                        PopArray(L, writer);
                        break;
                    case 'b':
                        writer.WritePropertyName(name);
                        writer.WriteValue(LuaDLL.lua_toboolean(L, -1));
                        break;
                    case 't':
                        writer.WritePropertyName(name);
                        writer.WriteValue(DateTimeOffset.FromUnixTimeMilliseconds((long)LuaDLL.lua_tonumber(L, -1) * 1000).UtcDateTime);
                        break;
                    case 'l':
                        writer.WritePropertyName(name);
                        writer.WriteValue((long)LuaDLL.lua_tonumber(L, -1));
                        break;
                    case 'i':
                        writer.WritePropertyName(name);
                        writer.WriteValue((int)LuaDLL.lua_tonumber(L, -1));
                        break;
                }
            }
            else
            {
                // Without a suffix only nil, number and string values are written, numbers as
                // doubles, so an integer that must stay integral in BSON needs "@i" or "@l".
                LuaTypes type = LuaDLL.lua_type(L, -1);
                switch (type)
                {
                    case LuaTypes.LUA_TNIL:
                        writer.WritePropertyName(MemberName);
                        writer.WriteNull();
                        break;
                    case LuaTypes.LUA_TNUMBER:
                        writer.WritePropertyName(MemberName);
                        writer.WriteValue(LuaDLL.lua_tonumber(L, -1));
                        break;
                    case LuaTypes.LUA_TSTRING:
                        writer.WritePropertyName(MemberName);
                        writer.WriteValue(LuaDLL.lua_tostring(L, -1));
                        break;
                }
            }

            // Only the value is popped; the key stays for the next lua_next call, and once
            // lua_next returns 0 it has popped the key, leaving the table on top.
            LuaDLL.lua_pop(L, 1);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Serializes the table on top of the stack to BSON bytes and leaves the table on the stack; if
    /// the top is not a table nothing is written and the returned array is empty.
    /// </summary>
    public static byte[] PopBSON(IntPtr L)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (BsonWriter writer = new BsonWriter(ms))
            {
                PopBSON(L, writer);
                return ms.ToArray();
            }
        }
    }
}
