/*
 * Tests the chat server and the game client over loopback TCP. The Peer helper speaks the wire
 * format: a two-byte little-endian length that counts itself, then UTF-8 text. A Server is started
 * on a free port and driven by peers, or the scene client ConnectServer is pointed at a server or
 * at a bare listener. Its avatar list is checked as the host steps frames. Users are known by
 * their index in join order, and the server renumbers them when one leaves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using ChatServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChatTests : HostTest
{
	class Peer
	{
		public TcpClient c;
		BinaryReader r;
		/// <summary>
		/// The five-second receive timeout turns a missing reply into a failed read instead of a
		/// hung test.
		/// </summary>
		public Peer(TcpClient c) { this.c = c; c.ReceiveTimeout = 5000; r = new BinaryReader(c.GetStream()); }
		public Peer(int port) : this(new TcpClient("127.0.0.1", port)) { }
		public void Raw(params byte[] b) => c.GetStream().Write(b);
		/// <summary>
		/// The prefix counts its own two bytes: "CHAT:hi" is 7 bytes, so 9 is sent first.
		/// </summary>
		public void Send(string t) { byte[] b = Encoding.UTF8.GetBytes(t); Raw(BitConverter.GetBytes((short)(b.Length + 2))); Raw(b); }
		public string Recv() => Encoding.UTF8.GetString(r.ReadBytes(r.ReadInt16() - 2));
		/// <summary>
		/// Drains the stream until the remote side closes it. This is true only if that end comes
		/// within five seconds.
		/// </summary>
		public bool Closed => c.GetStream().CopyToAsync(Stream.Null).Wait(5000);
	}

	/// <summary>
	/// The server greets with "CONNECT" and the peer answers with "nick:avatar". Each expected line
	/// must then arrive in order.
	/// </summary>
	static Peer Join(int port, string nickAvatar, params string[] expect) {
		var p = new Peer(port);
		Assert.Equal("CONNECT", p.Recv());
		p.Send("CONNECT:" + nickAvatar);
		foreach (string e in expect) Assert.Equal(e, p.Recv());
		return p;
	}

	static GameObject Avatar(string name) {
		var g = new GameObject(name);
		var p = g.AddComponent<xxPlayer>();
		p.NickName = Child(g, "NickName"); p.ChatText = Child(g, "ChatText");
		return g;
	}
	static Text Child(GameObject g, string n) { var c = new GameObject(n); c.transform.SetParent(g.transform); return c.AddComponent<Text>(); }

	static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

	// The client as the scene holds it, aimed at the port by reflection (it always dials its private port).
	static ConnectServer Client(int port, out List<xxPlayer> users) {
		var cs = new GameObject("Net").AddComponent<ConnectServer>();
		// The two prefabs are indexed by avatar number. SetAvatar(1) makes the client announce
		// "alice:1".
		cs.UserPrefabs = new[] { Avatar("A0"), Avatar("A1") };
		cs.NickName = new GameObject("Nick").AddComponent<InputField>();
		cs.NickName.text = "alice";
		cs.SetAvatar(1);
		typeof(ConnectServer).GetField("port", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cs, port);
		Host.Step();
		users = (List<xxPlayer>)Field(cs, "UserList");
		return cs;
	}

	[Fact]
	public void ServerRelaysBetweenClients() {
		int port = PageServer.FreePort();
		new ChatServer.Server(port);
		Peer a = Join(port, "ann:0", "ADDUSER:0");
		// USER carries the name, four movement fields (0:0:0:1 until the user sends a MOVE) and
		// the avatar. CHAT and MOVE are prefixed with the sender's index, so ann is 0 and ben is
		// 1.
		Peer b = Join(port, "ben:1", "USER:ann:0:0:0:1:0", "ADDUSER:1");
		Assert.Equal("USER:ben:0:0:0:1:1", a.Recv());
		a.Send("CHAT:hello");
		Assert.Equal("CHAT:0:hello", a.Recv());
		Assert.Equal("CHAT:0:hello", b.Recv());
		b.Send("MOVE:3:4:2:2");
		Assert.Equal("MOVE:1:3:4:2:2", a.Recv());
		// A later joiner sees ben's last MOVE values, 3:4:2:2, in place of the defaults.
		Peer c = Join(port, "cy:0", "USER:ann:0:0:0:1:0", "USER:ben:3:4:2:2:1", "ADDUSER:0");
		Assert.Equal("USER:cy:0:0:0:1:0", a.Recv());
		Assert.Equal("USER:cy:0:0:0:1:0", b.Recv()); // not its own MOVE first
		a.Send("DISCONNECT");
		Assert.Equal("REMOVE:0", b.Recv());
		Assert.Equal("REMOVE:0", c.Recv());
		b.Send("CHAT:x");
		// After ann, index 0, leaves, ben is renumbered from 1 to 0, so his chat arrives as
		// CHAT:0:x.
		Assert.Equal("CHAT:0:x", c.Recv());
		var util = typeof(ChatServer.Server).Assembly.GetType("ChatServer.Util");
		object[] args = { new byte[16], 0, null };
		int end = (int)util.GetMethod("SetString").Invoke(null, new object[] { args[0], 0, "안녕" });
		// Writing a non-ASCII string into a 16-byte buffer and reading it back must return the
		// same end offset and the same text.
		Assert.Equal((end, "안녕"), ((int)util.GetMethod("GetString").Invoke(null, args), args[2]));
	}

	[Fact]
	public void ServerDropsBadLength() {
		int port = PageServer.FreePort();
		new ChatServer.Server(port);
		Peer a = Join(port, "ann:0", "ADDUSER:0"), b = Join(port, "ben:0", "USER:ann:0:0:0:1:0", "ADDUSER:0");
		Peer c = Join(port, "cy:0", "USER:ann:0:0:0:1:0", "USER:ben:0:0:0:1:0", "ADDUSER:0");
		// A length of 1 is below the two-byte minimum, so the server closes b.
		b.Raw(1, 0);
		Assert.True(b.Closed);
		// Read little-endian, the bytes 0x00 0x90 form 0x9000, a negative short, and c is closed
		// too.
		c.Raw(0, 0x90);
		Assert.True(c.Closed);
		// Both drops announce REMOVE:1, because once ben (1) is removed, cy moves up from 2 to 1.
		Assert.Equal(new[] { "USER:ben:0:0:0:1:0", "USER:cy:0:0:0:1:0", "REMOVE:1", "REMOVE:1" }, new[] { a.Recv(), a.Recv(), a.Recv(), a.Recv() });
	}

	[Fact]
	public void ClientJoinsChatsMovesAndLeaves() {
		int port = PageServer.FreePort();
		new ChatServer.Server(port);
		Peer b = Join(port, "bob:0", "ADDUSER:0");
		ConnectServer cs = Client(port, out List<xxPlayer> users);
		cs.StartConnect();
		// The client builds one avatar for bob and then its own. Its own is users[1], cloned from
		// prefab A1 because alice chose avatar 1.
		Assert.True(Host.RunUntil(() => users.Count == 2, 5, 5));
		Assert.Equal("USER:alice:0:0:0:1:1", b.Recv());
		Assert.Equal(("A0(Clone)", "bob", false), (users[0].name, users[0].NickName.text, users[0].isPlayer));
		Assert.Equal(("A1(Clone)", "alice", true), (users[1].name, users[1].NickName.text, users[1].isPlayer));

		cs.SendChat(cs.NickName);
		// SendChat sends the field's text, and the server echoes chat back to its sender as well.
		Assert.Equal("CHAT:1:alice", b.Recv());
		b.Send("CHAT:hey");
		Assert.Equal("CHAT:0:hey", b.Recv());
		Assert.True(Host.RunUntil(() => users[1].ChatText.text == "alice" && users[0].ChatText.text == "hey", 5, 5));

		Host.PressKey(KeyCode.RightArrow);
		Host.Step();
		// One RightArrow press sends the player's index 1 with its position and move fields.
		Assert.Equal("MOVE:1:0:0:4:4", b.Recv());
		b.Send("MOVE:1.5:2:2:2");
		Assert.True(Host.RunUntil(() => (int)users[0].myMove == 2, 5, 5));
		Host.Step();
		Assert.Equal(1.5f, users[0].transform.position.x);
		// The remote move sets x to 1.5 at once. After a frame, y has moved past the 2 that was
		// sent.
		Assert.True(users[0].transform.position.y > 2f);

		Peer c = Join(port, "carol:0");
		Assert.True(Host.RunUntil(() => users.Count == 3, 5, 5));
		xxPlayer carol = users[2];
		Assert.Equal("carol", carol.NickName.text);
		c.c.Close();
		Assert.True(Host.RunUntil(() => users.Count == 2, 5, 5));
		// Closing carol's socket makes the client drop her entry and destroy her avatar object.
		Assert.True(carol == null);
		cs.Disconnect();
		// Disconnect leaves the server with a REMOVE for alice's index 1, after carol's join and
		// removal.
		Assert.Equal(new[] { "USER:carol:0:0:0:1:0", "REMOVE:2", "REMOVE:1" }, new[] { b.Recv(), b.Recv(), b.Recv() });
	}

	[Fact]
	public void ClientIgnoresBadIndexDropsBadLengthAndSaysDisconnect() {
		// A bare listener on port 0 gets a free port from the system and plays the server by hand.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		ConnectServer cs = Client(((IPEndPoint)l.LocalEndpoint).Port, out List<xxPlayer> users);
		cs.StartConnect();
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// Under de-DE the decimal separator is a comma, so x equal to 1.5 shows the client parses
		// "1.5" independent of culture.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		var s = new Peer(l.AcceptTcpClient());
		s.Send("CONNECT");
		Assert.True(Host.RunUntil(() => s.c.Available > 0, 5, 5));
		Assert.Equal("CONNECT:alice:1", s.Recv());
		// Only the first USER is valid. CHAT:1 and REMOVE:1 point past the single user, and
		// MOVE:-1 is negative. The short USER and the MOVE with non-numbers must not add a user or
		// keep the client from handling CHAT:0:ok.
		foreach (string p in new[] { "USER:bob:1.5:2:0:1:0", "CHAT:1:x", "MOVE:-1:0:0:0:0", "REMOVE:1", "USER:eve", "MOVE:0:a:b:c", "CHAT:0:ok" }) s.Send(p);
		Assert.True(Host.RunUntil(() => users.Count == 1 && users[0].ChatText.text == "ok", 5, 5));
		Assert.Equal(1.5f, users[0].transform.position.x);
		System.Globalization.CultureInfo.CurrentCulture = culture;

		// A length of 1 and a length of 5000 (0x88, 0x13 little-endian) each make the client close
		// the socket. It is then reconnected and accepted again.
		foreach (byte[] bad in new[] { new byte[] { 1, 0 }, new byte[] { 0x88, 0x13 } }) {
			s.Raw(bad);
			Assert.True(Host.RunUntil(() => s.c.Client.Poll(0, SelectMode.SelectRead), 5, 5));
			Assert.True(s.Closed);
			cs.StartConnect();
			s = new Peer(l.AcceptTcpClient());
		}
		s.Send("ADDUSER:0");
		// After the reconnections the earlier bob entry is gone, and ADDUSER makes the player the
		// only user.
		Assert.True(Host.RunUntil(() => users.Count == 1 && users[0].isPlayer, 5, 5));
		UnityEngine.Object.DestroyImmediate(cs.gameObject);
		// Destroying the client's object sends DISCONNECT to the server.
		Assert.Equal("DISCONNECT", s.Recv());
		l.Stop();
	}
}
