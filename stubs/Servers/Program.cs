// Stands in for the game's servers: the settings/time/exchange/score web server (Server_Miririo,
// Plugin_Miririo, EndGameScript.GetServerTime) and the TCP game server (NetworkInstance,
// TCPConnectionAsync). It listens on 127.0.0.1 only and answers from the files in data/.
//
//   Servers [--http PORT] [--tcp PORT]      (defaults 8080 and 9000)
//
// HTTP paths: /setting/<file> (files under data/setting, for Server_Miririo.serverlocal),
// /time (date text), /timer (Unix seconds), /exchange (form POST appid, accesstoken, code; codes
// from data/exchange_codes.json), /UpLoadSocreWeb?mac=..&score=.. ; anything else is 404.
// TCP: frames of a 12-byte big-endian header (total length with the header, protocol id, session
// id) and a protobuf body; 4355 MessageUploadScoreReq is answered with 4356 MessageUploadScoreNoti
// on the same session id. Best scores and used codes live in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using ME.Net;
using Project.Net;
using ProtoBuf;
using pelvavio.game;

namespace Servers
{
	public static class Program
	{
		static string dataDir = Path.Combine(AppContext.BaseDirectory, "data");
		static Dictionary<string, JsonElement> codes;
		static HashSet<string> usedCodes = new HashSet<string>();
		static Dictionary<string, int> bestScores = new Dictionary<string, int>();

		public static void Main(string[] args)
		{
			int httpPort = 8080;
			int tcpPort = 9000;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--http") httpPort = int.Parse(args[i + 1]);
				else if (args[i] == "--tcp") tcpPort = int.Parse(args[i + 1]);
			}

			codes = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Path.Combine(dataDir, "exchange_codes.json")));
			ProtocolConfig.Init();

			TcpListener tcp = new TcpListener(IPAddress.Loopback, tcpPort);
			tcp.Start();
			HttpListener http = new HttpListener();
			http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
			http.Start();

			new Thread(() => AcceptLoop(tcp)) { IsBackground = true }.Start();
			Console.WriteLine("Servers stand-in listening on http://127.0.0.1:" + httpPort + "/ and tcp 127.0.0.1:" + tcpPort);

			while (true)
			{
				HttpListenerContext context = http.GetContext();
				try
				{
					Answer(context);
				}
				catch (Exception e)
				{
					Console.Error.WriteLine(e);
					context.Response.StatusCode = 500;
				}
				context.Response.Close();
			}
		}

		// ---------------------------------------------------------------- HTTP

		static void Answer(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string path = Uri.UnescapeDataString(request.Url.AbsolutePath);

			if (path.StartsWith("/setting/"))
			{
				string file = Path.Combine(dataDir, "setting", path.Substring("/setting/".Length));
				if (File.Exists(file)) Write(context, "application/json", File.ReadAllText(file));
				else context.Response.StatusCode = 404;
			}
			else if (path == "/time")
			{
				Write(context, "text/plain", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
			}
			else if (path == "/timer")
			{
				Write(context, "text/plain", DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString());
			}
			else if (path == "/exchange")
			{
				string body;
				using (System.IO.StreamReader r = new System.IO.StreamReader(request.InputStream, Encoding.UTF8))
				{
					body = r.ReadToEnd();
				}
				Write(context, "application/json", Exchange(ParseForm(body)));
			}
			else if (path == "/UpLoadSocreWeb")
			{
				int rank, percent;
				bool improved = Record(request.QueryString["mac"], int.Parse(request.QueryString["score"]), out rank, out percent);
				Write(context, "application/json", JsonSerializer.Serialize(new Dictionary<string, int> {
					{ "ret", improved ? 1 : 0 }, { "rank", rank }, { "percent", percent } }));
			}
			else
			{
				context.Response.StatusCode = 404;
			}
		}

		static void Write(HttpListenerContext context, string contentType, string text)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			context.Response.ContentType = contentType + "; charset=utf-8";
			context.Response.ContentLength64 = data.Length;
			context.Response.OutputStream.Write(data, 0, data.Length);
		}

		static Dictionary<string, string> ParseForm(string body)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq < 0) continue;
				form[Unescape(pair.Substring(0, eq))] = Unescape(pair.Substring(eq + 1));
			}
			return form;
		}

		static string Unescape(string s)
		{
			return Uri.UnescapeDataString(s.Replace('+', ' '));
		}

		// A listed code not used yet answers errorcode "0" with its reward and is marked used;
		// any other code answers errorcode "1".
		static string Exchange(Dictionary<string, string> form)
		{
			string code;
			JsonElement reward;
			if (!form.TryGetValue("code", out code) || !codes.TryGetValue(code, out reward) || !usedCodes.Add(code))
			{
				return JsonSerializer.Serialize(new Dictionary<string, string> { { "errorcode", "1" } });
			}
			return JsonSerializer.Serialize(new Dictionary<string, string> {
				{ "errorcode", "0" },
				{ "reward_type", reward.GetProperty("reward_type").GetString() },
				{ "reward_num", reward.GetProperty("reward_num").GetString() } });
		}

		// ---------------------------------------------------------------- scores

		// Keeps the best score of each mac. rank is 1 + the macs with a higher best; percent is the
		// share (0-100) of all macs whose best is lower. Returns true when the score is a new best.
		static bool Record(string mac, int score, out int rank, out int percent)
		{
			lock (bestScores)
			{
				int old;
				bool improved = !bestScores.TryGetValue(mac, out old) || score > old;
				if (improved) bestScores[mac] = score;
				int best = bestScores[mac];
				int higher = 0, lower = 0;
				foreach (int s in bestScores.Values)
				{
					if (s > best) higher++;
					else if (s < best) lower++;
				}
				rank = 1 + higher;
				percent = lower * 100 / bestScores.Count;
				return improved;
			}
		}

		// ---------------------------------------------------------------- TCP

		static void AcceptLoop(TcpListener listener)
		{
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client)) { IsBackground = true }.Start();
			}
		}

		static void Serve(TcpClient client)
		{
			ProtocolPacketizer packetizer = new ProtocolPacketizer();
			ME.Net.StreamReader reader = new ME.Net.StreamReader();
			ME.Net.StreamWriter writer = new ME.Net.StreamWriter();
			byte[] buffer = new byte[4096];
			try
			{
				using (client)
				{
					NetworkStream stream = client.GetStream();
					int n;
					while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
					{
						packetizer.InputBytes(buffer, 0, n);
						for (byte[] frame = packetizer.Pop(); frame != null; frame = packetizer.Pop())
						{
							reader.Bind(frame);
							int length = reader.ReadInt32() - 12;
							int protocolID = reader.ReadInt32();
							int sessionID = reader.ReadInt32();
							if (ProtocolConfig.GetProtocolType(protocolID) != typeof(MessageUploadScoreReq)) continue;

							MessageUploadScoreReq req;
							using (MemoryStream body = new MemoryStream(frame, 12, length))
							{
								req = Serializer.Deserialize<MessageUploadScoreReq>(body);
							}
							int rank, percent;
							Record(req.mac, req.newscore, out rank, out percent);
							MessageUploadScoreNoti noti = new MessageUploadScoreNoti() { rank = rank, percent = percent };

							using (MemoryStream body = new MemoryStream())
							{
								Serializer.Serialize(body, noti);
								writer.WriteInt32((int)body.Length + 12);
								writer.WriteInt32(ProtocolConfig.GetProtocolID(typeof(MessageUploadScoreNoti)));
								writer.WriteInt32(sessionID);
								writer.WriteBytes(body.ToArray());
							}
							byte[] answer = writer.Flush();
							stream.Write(answer, 0, answer.Length);
						}
					}
				}
			}
			catch (IOException)
			{
				// the client went away
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("tcp client dropped: " + e.Message);
			}
		}
	}
}
