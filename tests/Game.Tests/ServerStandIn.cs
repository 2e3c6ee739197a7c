// Test helper: starts the server stand-in (stubs/Servers) once, in this process, on free ports of
// 127.0.0.1, and points the game's address settings at it.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

static class ServerStandIn
{
	static readonly object s_lock = new object();
	static int s_http, s_tcp;

	public static string Url { get { Start(); return "http://127.0.0.1:" + s_http; } }
	public static int TcpPort { get { Start(); return s_tcp; } }

	static void Start()
	{
		lock (s_lock)
		{
			if (s_http != 0) return;
			int http = FreePort(), tcp = FreePort();
			new Thread(() => Servers.Program.Main(new[] { "--http", http.ToString(), "--tcp", tcp.ToString() })) { IsBackground = true }.Start();
			for (int i = 0; i < 100; i++)
			{
				try { using (new TcpClient("127.0.0.1", http)) break; }
				catch (SocketException) { Thread.Sleep(50); }
			}
			s_http = http; s_tcp = tcp;
		}
	}

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	/// <summary>A Server_Miririo as the loading scene holds it, its addresses pointed at the stand-in.</summary>
	public static void PointAtStandIn(Server_Miririo s)
	{
		s.Version = "1.0";
		s.CurrentChannel = "official";
		s.serverlocal = Url + "/setting";
		s.time = Url + "/time";
		s.exchange = Url + "/exchange";
		s.UpLoadSocreWeb = Url + "/UpLoadSocreWeb?";
	}
}
