// Score upload (web and TCP), the TCP framing it rests on, and code redeeming.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ME.Net;
using pelvavio.game;
using Project.Net;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

static class NetHelp
{
	/// <summary>Runs frames, giving sockets and requests real time, until the condition holds (at most ~3 s).</summary>
	public static bool Wait(Func<bool> condition)
	{
		for (int i = 0; i < 300 && !condition(); i++)
		{
			EngineHost.Frame();
			Thread.Sleep(10);
		}
		return condition();
	}

	/// <summary>A frame as the game sends it: big-endian total length (header included), protocol id, session id, body.</summary>
	public static byte[] Frame(int protocolId, byte[] body, int sessionId = 7)
	{
		byte[] frame = new byte[12 + body.Length];
		BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(0), frame.Length);
		BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(4), protocolId);
		BinaryPrimitives.WriteInt32BigEndian(frame.AsSpan(8), sessionId);
		body.CopyTo(frame, 12);
		return frame;
	}
}

public class NetworkTests
{
	static (Text rank, Text percent) MakeResultRank()
	{
		Text rank = Scene.Part<Text>("Rank"), percent = Scene.Part<Text>("Parcent");
		Scene.Make<EndGameScript>("EndGame", e =>
		{
			Scene.Set(e, "_rank", rank);
			Scene.Set(e, "_parcent", percent);
			Scene.Set(e, "_overSetp", new GameObject("OverSetp"));
			Scene.Set(e, "_url", ServerStandIn.Url + "/timer");
		});
		return (rank, percent);
	}

	[Fact]
	public void WebUploadSetsRankAndTheResultShowsTheBest()
	{
		Scene.Reset();
		var server = Scene.Make<Server_Miririo>("Server_Miririo", s => { ServerStandIn.PointAtStandIn(s); s.OffLineMode = true; });
		var (rank, percent) = MakeResultRank();

		// No score is above int.MaxValue, so this player ranks first.
		PlayerPrefs.SetString("TencentUserID", "j13-top");
		server.UploadSorce(int.MaxValue);
		Assert.True(NetHelp.Wait(() => rank.text != ""));
		Assert.Equal(1, Server_Miririo.Rank);
		Assert.Equal("1", rank.text);
		Assert.Equal(Server_Miririo.Parcent.ToString(), percent.text);
		Assert.Equal(1, PlayerPrefs.GetInt("j13-tophighRank"));

		// A worse rank than the one stored keeps the stored best.
		PlayerPrefs.SetString("TencentUserID", "j13-second");
		PlayerPrefs.SetInt("j13-secondhighRank", 1);
		rank.text = "";
		server.UploadSorce(int.MaxValue - 1);
		Assert.True(NetHelp.Wait(() => rank.text != ""));
		Assert.True(Server_Miririo.Rank > 1);
		Assert.Equal("1", rank.text);
		Assert.Equal(1, PlayerPrefs.GetInt("j13-secondhighRank"));

		// No network: the stored rank, or 444 with none stored.
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			rank.text = "";
			EndGameScript.egs.StartCoroutine(EndGameScript.egs.RankShow());
			Assert.Equal("1", rank.text);
			PlayerPrefs.SetString("TencentUserID", "j13-none");
			EndGameScript.egs.StartCoroutine(EndGameScript.egs.RankShow());
			Assert.Equal("444", rank.text);
		}
		finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	[Fact]
	public void TcpUploadIsAnsweredThroughReceive()
	{
		Scene.Reset();
		var server = Scene.Make<Server_Miririo>("Server_Miririo", s => { ServerStandIn.PointAtStandIn(s); s.OffLineMode = true; s.LogShow = true; });
		var net = Scene.Make<NetworkInstance>("NetworkInstance", n => { n.address = "127.0.0.1"; n.port = ServerStandIn.TcpPort; });
		MessageUploadScoreNoti noti = null;
		net.receiveHandler += (o, e) => noti = o as MessageUploadScoreNoti;
		Assert.True(NetHelp.Wait(() => net.connected));

		PlayerPrefs.SetString("TencentUserID", "j14");
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try
		{
			server.UploadSorceToServer(int.MaxValue);
			Assert.True(NetHelp.Wait(() => noti != null));
		}
		finally { Console.SetOut(console); }
		Assert.Equal(1, noti.rank);
		Assert.Contains("percent->" + noti.percent + " rank->1", log.ToString());
	}

	[Fact] // rule: a send cut off by switching the component off holds back no send after reconnecting
	public void SendsGoOutAfterReconnectingFromACutSend()
	{
		Scene.Reset();
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Server.ReceiveBufferSize = 4096;
		listener.Start();
		try
		{
			var net = Scene.Make<NetworkInstance>("NetworkInstance", n => { n.address = "127.0.0.1"; n.port = ((IPEndPoint)listener.LocalEndpoint).Port; });
			using (Socket peer = listener.AcceptSocket())
			{
				Assert.True(NetHelp.Wait(() => net.connected));
				((TCPConnectionAsync)Scene.Get(net, "_tcp")).socket.SendBufferSize = 4096;
				// The peer reads nothing, so this send is still going when the component is switched off.
				Assert.True(net.SendProtocol(0, new MessageUploadScoreReq { mac = new string('x', 1 << 20) }));
				net.enabled = false;
				Thread.Sleep(50);
			}
			MessageUploadScoreNoti noti = null;
			net.receiveHandler += (o, e) => noti = o as MessageUploadScoreNoti;
			net.port = ServerStandIn.TcpPort;
			net.enabled = true;
			Assert.True(NetHelp.Wait(() => net.connected));
			Assert.True(net.SendProtocol(0, new MessageUploadScoreReq { mac = "j14-again", newscore = 1 }));
			Assert.True(NetHelp.Wait(() => noti != null));
		}
		finally { listener.Stop(); }
	}

	[Fact] // rule: switched off while a connect is pending and on again, the component connects and stays on
	public void ReenabledWhileConnectingConnectsAndStaysOn()
	{
		Scene.Reset();
		// A listener whose backlog is full takes no more connects, so the next one stays pending.
		var full = new TcpListener(IPAddress.Loopback, 0);
		full.Start(1);
		var fillers = new List<Socket>();
		try
		{
			var ep = (IPEndPoint)full.LocalEndpoint;
			do fillers.Add(new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));
			while (fillers.Last().ConnectAsync(ep).Wait(200));
			var net = Scene.Make<NetworkInstance>("NetworkInstance", n => { n.address = "127.0.0.1"; n.port = ep.Port; });
			EngineHost.Frames(2);
			Assert.False(net.connected);
			net.enabled = false;
			// The cut connect's callback has run before the component is switched on again.
			Assert.True(((TCPConnectionAsync)Scene.Get(net, "_tcp")).connectResult.AsyncWaitHandle.WaitOne(1000));
			Thread.Sleep(50);
			net.port = ServerStandIn.TcpPort;
			net.enabled = true;
			Assert.True(NetHelp.Wait(() => net.connected));
			EngineHost.Frames(3);
			Assert.True(net.enabled);
		}
		finally { fillers.ForEach(s => s.Dispose()); full.Stop(); }
	}

	[Fact] // rule: however the bytes arrive, frames come out whole and in order
	public void PacketizerJoinsSplitFramesAndSplitsJoinedOnes()
	{
		Scene.Reset();
		var p = new ProtocolPacketizer();
		byte[] a = NetHelp.Frame(4356, new byte[] { 1, 2, 3 }), b = NetHelp.Frame(4355, new byte[] { 4, 5 });
		p.InputBytes(a, 0, 2);
		Assert.Null(p.Pop());
		p.InputBytes(a, 2, 10);
		Assert.Null(p.Pop());
		p.InputBytes(a, 12, a.Length - 12);
		Assert.Equal(a, p.Pop());
		Assert.Null(p.Pop());

		byte[] both = a.Concat(b).ToArray();
		p.InputBytes(both, 0, both.Length);
		Assert.Equal(a, p.Pop());
		Assert.Equal(b, p.Pop());
		Assert.Null(p.Pop());
	}

	[Fact] // rule: TCPConnectionAsync drops a frame with an unknown id or a length shorter than its header
	public void ConnectionDropsFramesWithUnknownIdOrBadLength()
	{
		Scene.Reset();
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			var net = Scene.Make<NetworkInstance>("NetworkInstance", n => { n.address = "127.0.0.1"; n.port = ((IPEndPoint)listener.LocalEndpoint).Port; });
			var got = new List<object>();
			net.receiveHandler += (o, e) => got.Add(o);
			using (Socket peer = listener.AcceptSocket())
			{
				Assert.True(NetHelp.Wait(() => net.connected));
				var body = new MemoryStream();
				ProtoBuf.Serializer.Serialize(body, new MessageUploadScoreNoti { rank = 3, percent = 40 });
				byte[] shortFrame = { 0, 0, 0, 8, 0, 0, 0x11, 0x04 };
				peer.Send(NetHelp.Frame(9999, body.ToArray()).Concat(shortFrame).Concat(NetHelp.Frame(4356, body.ToArray())).ToArray());
				Assert.True(NetHelp.Wait(() => got.Count > 0));
				EngineHost.Frames(3);
			}
			Assert.Equal(3, Assert.IsType<MessageUploadScoreNoti>(Assert.Single(got)).rank);
		}
		finally { listener.Stop(); }
	}

	[Fact]
	public void ValidCodeGivesItsReward()
	{
		Scene.Reset();
		var server = Scene.Make<Server_Miririo>("Server_Miririo", s => { ServerStandIn.PointAtStandIn(s); s.OffLineMode = true; });
		var plugin = Scene.Make<Plugin_Miririo>("Plugin_Miririo");

		plugin.ExchangeString("GIFT100");
		Assert.True(NetHelp.Wait(() => Plugin_Miririo.OneExchange || Plugin_Miririo.OnceFailed));
		Assert.True(Plugin_Miririo.OneExchange);
		Assert.False(Plugin_Miririo.OnceFailed);
		Assert.Equal(("0", "100"), (Server_Miririo.reward_type, Server_Miririo.reward_num));

		server.StartCoroutine(server.Gift_GetPid("TOOL5"));
		Assert.True(NetHelp.Wait(() => Server_Miririo.reward_num == "5"));
		Assert.Equal("1", Server_Miririo.reward_type);
	}

	[Fact] // rule: a used code fails, even right after a good coin code
	public void UsedCodeFails()
	{
		Scene.Reset();
		Scene.Make<Server_Miririo>("Server_Miririo", s => { ServerStandIn.PointAtStandIn(s); s.OffLineMode = true; });
		var plugin = Scene.Make<Plugin_Miririo>("Plugin_Miririo");

		plugin.ExchangeString("GIFT500");
		Assert.True(NetHelp.Wait(() => Plugin_Miririo.OneExchange));
		plugin.ExchangeString("GIFT500");
		Assert.True(NetHelp.Wait(() => Plugin_Miririo.OnceFailed));
	}
}
