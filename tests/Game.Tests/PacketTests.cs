using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using UnityEngine;
using Xunit;

public class PacketTests
{
	/// <summary>
	/// A request framed as the client sends it, read back as the receiving side reads a frame out
	/// of its buffer: the length words, the flag byte, the lower-case name, the sequence number and
	/// the body; names in any case parse to the PacketType, others stay names.
	/// </summary>
	[Fact]
	public void FrameCarriesBodyNameAndSequence()
	{
		CPacket sent = new CPacket();
		sent.AddBsonPacket(new C2S_Login { uid = "1000001", serverID = 3, deviceOS = "1" }, PacketType.Login);
		sent.SetSequenceNumber(7);
		byte[] frame = new byte[sent.Size];
		Array.Copy(sent.GetBuffer(), frame, frame.Length);
		uint word = BitConverter.ToUInt32(frame, 8);
		int payload = (int)(word & 0x7FFFFFFF) - 1;
		Assert.Equal(frame.Length, BitConverter.ToInt32(frame, 0));
		Assert.Equal(0x80000000u, word & 0x80000000u);
		Assert.Equal(1, frame[12 + payload]);
		Assert.Equal("login", Encoding.ASCII.GetString(frame, 13 + payload, frame.Length - 13 - payload));

		CPacket got = Received(frame, 5);
		Assert.Equal(PacketType.Login, got.getType());
		Assert.Equal(7, got._sequenceNumber);
		C2S_Login body = got.GetBsonPacket<C2S_Login>();
		Assert.Equal("1000001", body.uid);
		Assert.Equal(3, body.serverID);
		Assert.Equal("1", body.deviceOS);

		Assert.Equal(PacketType.User_Info, Received(Frame("USER_INFO", new { }, 0)).getType());
		CPacket named = Received(Frame("lua_event", new { }, 0));
		Assert.Equal(PacketType.None, named.getType());
		Assert.Equal("lua_event", named.getSType());
	}

	/// <summary>
	/// Frames whose body can't be read give null, not a read past the data: a packet with only its
	/// header, a length word larger than the data after the header, a length word of 0, a body of
	/// no bytes.
	/// </summary>
	[Fact]
	public void FrameWithoutAReadableBodyGivesNull()
	{
		Assert.Null(new CPacket().GetBsonPacket<S2C_Login>());

		byte[] frame = Frame("login", new { result = 1 }, 3);
		byte[] longer = (byte[])frame.Clone();
		BitConverter.GetBytes(BitConverter.ToUInt32(frame, 8) + 40).CopyTo(longer, 8);
		CPacket got = Received(longer);
		Assert.Null(got.GetBsonPacket<S2C_Login>());
		Assert.Equal(3, got._sequenceNumber);

		byte[] zero = (byte[])frame.Clone();
		BitConverter.GetBytes(0).CopyTo(zero, 8);
		Assert.Null(Received(zero).GetBsonPacket<S2C_Login>());

		byte[] empty = Frame("login", null, 3);
		Assert.Null(Received(empty).GetBsonPacket<S2C_Login>());
	}

	/// <summary>
	/// The requests waiting for a reply: a second User_Info is not queued while one waits, a new
	/// Login replaces the waiting one at the front (it is resent first), and a reply removes the
	/// request of its sequence number whatever its place; one without a number removes none.
	/// </summary>
	[Fact]
	public void WaitQueueKeepsOneLoginFirstAndOneUserInfo()
	{
		using (GameSession session = new GameSession(false))
		{
			PacketManager manager = PacketManager.Instance;
			Wait(PacketType.User_Info, 1);
			Wait(PacketType.Login, 2);
			Wait(PacketType.Hero_Inven, 3);
			Wait(PacketType.User_Info, 4);
			Wait(PacketType.Login, 5);
			Assert.Equal(new int[] { 5, 1, 3 }, manager._recvWaitPacketSeq);
			Assert.Equal(new int[] { 1, 3, 5 }, new SortedSet<int>(manager._recvWaitPacket.Keys));

			// The queue itself, before any socket: the replies are handed to it as ClientSocket.Update does.
			manager.PushPacket(Received(Frame("hero_inven", new { }, 0)));
			manager.PushPacket(Received(Frame("user_info", new { }, 1)));
			Assert.Equal(new int[] { 5, 3 }, manager._recvWaitPacketSeq);
			Assert.False(manager.IsWaitPacket(PacketType.User_Info));
			Assert.True(manager.IsWaitPacket(PacketType.Login));
		}
	}

	/// <summary>
	/// While a scene loads, frames for PacketType handlers wait, in order, until the load is done;
	/// frames for name handlers go at once. A frame that no handler takes is dropped, a reply to
	/// the keep-alive (ping) too.
	/// </summary>
	[Fact]
	public void FramesWaitForTheLoadedSceneButNameHandlersDoNot()
	{
		using (GameSession session = new GameSession())
		{
			PacketManager manager = PacketManager.Instance;
			List<string> got = new List<string>();
			Assert.False(manager._packetEvent.ContainsKey(PacketType.ChangeCountry));
			manager.AddPacket(PacketType.ChangeCountry, p => got.Add(p.getSType() + p._sequenceNumber));
			manager.AddPacket("lua_event", p => got.Add(p.getSType()));

			// The frames reach the socket's queue first; the next frame's Update hands them on while the scene loads.
			session.Server.Push("changecountry", new { });
			session.Server.Push("lua_event", new { });
			session.Server.Push("changecountry", new { }, 9);
			Thread.Sleep(300);
			LoadingUI.Instance.LoadSecene("town_main", LoadingUI.LoadingUIState.kTownLobby);
			session.Frames(1);
			Assert.True(LoadingUI.Instance.IsLoading);
			Assert.Equal(new string[] { "lua_event" }, got);
			Assert.True(session.RunUntil(() => !LoadingUI.Instance.IsLoading && got.Count == 3));
			Assert.Equal(new string[] { "lua_event", "ChangeCountry0", "ChangeCountry9" }, got);

			session.Server.Push("nobody", new { });
			session.Server.Push("ping", new { });
			session.Frames(20);
			Assert.Equal(3, got.Count);
			Assert.Empty(session.Exceptions);
		}
	}

	/// <summary>
	/// The socket cuts what it reads into frames by their length words: several frames in one
	/// read, a frame whose length word and body come in later reads; a length word of 0 closes
	/// the connection.
	/// </summary>
	[Fact]
	public void SocketCutsReadsIntoFrames()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			using (GameSession session = new GameSession(false))
			{
				// The login server the first scene connects to is this test's.
				ClientSocket.Instance._loginIp = "127.0.0.1";
				ClientSocket.Instance._loginPort = ((IPEndPoint)listener.LocalEndpoint).Port;
				List<string> got = new List<string>();
				PacketManager.Instance.AddPacket("part", p => got.Add(p.GetBsonPacket<Part>().text));
				Assert.True(session.RunUntil(() => listener.Pending() && ClientSocket.Instance._SocketState == ClientSocket.SocketState.ConnectedState));
				NetworkStream stream = listener.AcceptTcpClient().GetStream();

				byte[] one = Frame("part", new { text = "one" }, 0);
				byte[] two = Frame("part", new { text = "two" }, 0);
				byte[] three = Frame("part", new { text = new string('3', 300) }, 0);
				MemoryStream first = new MemoryStream();
				first.Write(one, 0, one.Length);
				first.Write(two, 0, two.Length);
				first.Write(three, 0, 2);
				stream.Write(first.ToArray(), 0, (int)first.Length);
				Thread.Sleep(100);
				stream.Write(three, 2, 20);
				Thread.Sleep(100);
				stream.Write(three, 22, three.Length - 22);
				Assert.True(session.RunUntil(() => got.Count == 3));
				Assert.Equal(new string[] { "one", "two", new string('3', 300) }, got);

				stream.Write(new byte[8], 0, 8);
				stream.ReadTimeout = 5000;
				byte[] sink = new byte[4096];
				try
				{
					while (stream.Read(sink, 0, sink.Length) > 0)
					{
					}
				}
				catch (IOException e)
				{
					Assert.IsType<SocketException>(e.InnerException);
					Assert.NotEqual(SocketError.TimedOut, ((SocketException)e.InnerException).SocketErrorCode);
				}
			}
		}
		finally
		{
			listener.Stop();
		}
	}

	class Part
	{
		public string text { get; set; }
	}

	static void Wait(PacketType type, int seq)
	{
		CPacket packet = new CPacket();
		packet.AddBsonPacket(new { }, type);
		packet.SetSequenceNumber(seq);
		PacketManager.Instance.AddRecvWaitPacket(packet);
	}

	/// <summary>
	/// A frame as the server writes it: the body's BSON (none when body is null) framed under name.
	/// </summary>
	static byte[] Frame(string name, object body, int seq)
	{
		byte[] bson = new byte[0];
		if (body != null)
		{
			MemoryStream stream = new MemoryStream();
			using (BsonWriter writer = new BsonWriter(stream))
			{
				new JsonSerializer().Serialize(writer, body);
			}
			bson = stream.ToArray();
		}
		CPacket packet = new CPacket();
		packet.AddBytes(name, bson);
		packet.SetSequenceNumber(seq);
		byte[] frame = new byte[packet.Size];
		Array.Copy(packet.GetBuffer(), frame, frame.Length);
		return frame;
	}

	/// <summary>
	/// The frame read out of a receive buffer at an offset, as the socket does.
	/// </summary>
	static CPacket Received(byte[] frame, int offset = 0)
	{
		byte[] buffer = new byte[offset + frame.Length + 9];
		frame.CopyTo(buffer, offset);
		CPacket packet = new CPacket();
		packet.SetBuffer(buffer, offset, frame.Length);
		return packet;
	}
}
