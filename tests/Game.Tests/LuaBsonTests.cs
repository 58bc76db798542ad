using System;
using System.IO;
using KeraLua;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using Xunit;

public class LuaBsonTests
{
	[Fact]
	public void BsonDocumentGoesIntoALuaTableAndBack()
	{
		DateTime login = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
		MemoryStream ms = new MemoryStream();
		using (BsonWriter writer = new BsonWriter(ms))
		{
			writer.WriteStartObject();
			writer.WritePropertyName("name"); writer.WriteValue("기사 Knight");
			writer.WritePropertyName("gold"); writer.WriteValue(12345678901L);
			writer.WritePropertyName("login"); writer.WriteValue(login);
			writer.WritePropertyName("hero"); writer.WriteStartObject();
			writer.WritePropertyName("level"); writer.WriteValue(42);
			writer.WritePropertyName("alive"); writer.WriteValue(true);
			writer.WritePropertyName("skills"); writer.WriteStartArray(); writer.WriteValue("slash"); writer.WriteEndArray();
			writer.WriteEndObject();
			writer.WritePropertyName("rate"); writer.WriteValue(1.25);
			// Five elements of several types, in an order that Lua's hash order does not keep.
			writer.WritePropertyName("drops"); writer.WriteStartArray();
			writer.WriteValue("a1"); writer.WriteValue(2); writer.WriteValue(0.5); writer.WriteValue(false); writer.WriteValue("e5");
			writer.WriteEndArray();
			writer.WritePropertyName("party"); writer.WriteStartArray();
			foreach (int uid in new[] { 11, 12, 13 })
			{
				writer.WriteStartObject(); writer.WritePropertyName("uid"); writer.WriteValue(uid); writer.WriteEndObject();
			}
			writer.WriteEndArray();
			writer.WriteEndObject();
		}
		byte[] bson = ms.ToArray();

		using (Lua lua = new Lua())
		{
			Assert.Equal(1, LuaBSON.PushBSON(lua.Handle, bson));
			lua.SetGlobal("doc");
			// Keys carry the BSON type: "@l" long (BsonReader reads every integer as one), "@t" date in seconds,
			// "@O" document, "@A" array whose elements are "$1", "$2"...
			// A double goes in as a plain number.
			Assert.False(lua.DoString("return doc['rate'], doc['gold@l'], doc['login@t'], doc['hero@O']['level@l'], doc['hero@O']['skills@A']['$1']"));
			Assert.Equal(1.25, lua.ToNumber(-5));
			Assert.Equal(12345678901, lua.ToNumber(-4));
			Assert.Equal(new DateTimeOffset(login).ToUnixTimeSeconds(), lua.ToNumber(-3));
			Assert.Equal(42, lua.ToNumber(-2));
			Assert.Equal("slash", lua.ToString(-1));
			lua.SetTop(0);

			lua.GetGlobal("doc");
			byte[] back = LuaBSON.PopBSON(lua.Handle);
			Assert.Equal(1, lua.GetTop());
			Assert.True(JToken.DeepEquals(Read(bson), Read(back)), Read(back).ToString());
		}
	}

	[Fact]
	public void ATableWithListKeysIsWrittenByItsKeys()
	{
		using (Lua lua = new Lua())
		{
			// A plain list's number keys are written as their text; a key of another type is skipped.
			Assert.False(lua.DoString("return { name = 'knight', 'a1', 'b2', [true] = 'yes' }"));
			byte[] bson = LuaBSON.PopBSON(lua.Handle);
			Assert.Equal(1, lua.GetTop());
			Assert.True(JToken.DeepEquals(JObject.Parse("{ 'name': 'knight', '1': 'a1', '2': 'b2' }"), Read(bson)), Read(bson).ToString());
		}
	}

	static JObject Read(byte[] bson)
	{
		using (BsonReader reader = new BsonReader(new MemoryStream(bson)))
			return (JObject)JToken.ReadFrom(reader);
	}
}
