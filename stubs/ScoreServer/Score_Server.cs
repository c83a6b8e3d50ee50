// Stand-in for the game's leaderboard server (not the real service): a plain HTTP server on
// 127.0.0.1 that keeps its data in memory and answers what the client in src/Online asks.
// Each request is GET <prefix><service>?<vars>; each answer is XML with root <response> holding
// the fields of that transaction's response class (result 0 on success, else an Online.Errors
// code). Usage: ScoreServer PORT [--ban DEVICE_ID]...
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;

namespace ScoreServer
{
	public class Score_Server
	{
		const int INVALID_DEVICEID = 201;
		const int PROFANITY_DETECTED = 402;
		const int NOT_FOUND = 504;

		/// <summary>A name holding one of these words is refused.</summary>
		static readonly string[] rude_words = { "damn", "crap", "bugger", "bloody" };

		class Entry
		{
			public string device;
			public string name;
			public float time;
			public int sid;
		}

		readonly HttpListener listener = new HttpListener();
		readonly HashSet<string> devices = new HashSet<string>();
		readonly HashSet<string> banned = new HashSet<string>();
		readonly Dictionary<int, List<Entry>> levels = new Dictionary<int, List<Entry>>();
		public readonly List<string> logs = new List<string>();
		readonly object data_lock = new object();
		int next_device = 1;
		int next_sid = 1;

		public static void Main(string[] args)
		{
			Score_Server server = new Score_Server(int.Parse(args[0]));
			for (int i = 1; i + 1 < args.Length; i += 2)
				if (args[i] == "--ban")
					server.Ban(args[i + 1]);
			Console.WriteLine("score server listening on 127.0.0.1:" + args[0]);
			Thread.Sleep(Timeout.Infinite);
		}

		public Score_Server(int port)
		{
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Ban(string device)
		{
			lock (data_lock)
			{
				devices.Add(device);
				banned.Add(device);
			}
		}

		public void Stop()
		{
			listener.Close();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string service = context.Request.Url.AbsolutePath;
				service = service.Substring(service.LastIndexOf('/') + 1);
				string answer;
				lock (data_lock)
					answer = Answer(service, context.Request.QueryString);
				byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\"?>\n<response>" + answer + "</response>");
				context.Response.StatusCode = answer == null ? 404 : 200;
				context.Response.ContentType = "text/xml";
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		string Answer(string service, System.Collections.Specialized.NameValueCollection vars)
		{
			string id = vars["id"] ?? "";
			switch (service)
			{
				case "register.php":
					return Result(0) + Field("deviceID", New_Device());

				case "replace_device.php":
				{
					string device = New_Device();
					devices.Remove(id);
					if (banned.Remove(id))
						banned.Add(device);
					foreach (List<Entry> entries in levels.Values)
						foreach (Entry entry in entries)
							if (entry.device == id)
								entry.device = device;
					return Result(0) + Field("deviceID", device);
				}

				case "signin.php":
					if (!devices.Contains(id))
						return Error(INVALID_DEVICEID, "unknown device");
					return Result(0) + Field("banned", banned.Contains(id) ? "1" : "0");

				case "add_score.php":
				{
					string name = vars["name"] ?? "";
					string lower = name.ToLowerInvariant();
					if (rude_words.Any(word => lower.Contains(word)))
						return Error(PROFANITY_DETECTED, "name refused");
					int level = int.Parse(vars["level"]);
					float time = float.Parse(vars["time"], CultureInfo.InvariantCulture);
					List<Entry> entries = Level(level);
					Entry own = entries.Find(e => e.device == id);
					if (own == null)
					{
						own = new Entry { device = id, name = name, time = time, sid = next_sid++ };
						entries.Add(own);
					}
					else if (time < own.time)
					{
						own.name = name;
						own.time = time;
						own.sid = next_sid++;
					}
					Sort(entries);
					StringBuilder top = new StringBuilder();
					for (int i = 0; i < entries.Count && i < 3; i++)
						top.Append(Score("highscore", entries[i], i + 1, id));
					return Result(0) + Field("sid", own.sid.ToString()) + Score("player", own, entries.IndexOf(own) + 1, id)
						+ "<topscores>" + top + "</topscores>";
				}

				case "get_scores.php":
				{
					List<Entry> entries = Level(int.Parse(vars["level"]));
					int offset = int.Parse(vars["offset"]);
					int count = int.Parse(vars["count"]);
					StringBuilder list = new StringBuilder();
					for (int i = offset; i < entries.Count && i < offset + count; i++)
						list.Append(Score("highscore", entries[i], i + 1, id));
					return Result(0) + "<highscores>" + list + "</highscores>";
				}

				case "around_me.php":
				{
					List<Entry> entries = Level(int.Parse(vars["level"]));
					int rank = entries.FindIndex(e => e.device == id);
					if (rank < 0)
						return Error(NOT_FOUND, "no time on this level");
					return Result(0) + "<highscores>" + Score("highscore", entries[rank], rank + 1, id) + "</highscores>";
				}

				case "add_log.php":
					logs.Add(string.Format("level={0} time={1} id={2}", vars["level"], vars["time"], id));
					return Result(0);
			}
			return null;
		}

		string New_Device()
		{
			string device = "device" + (next_device++) + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			devices.Add(device);
			return device;
		}

		List<Entry> Level(int level)
		{
			if (!levels.ContainsKey(level))
				levels[level] = new List<Entry>();
			return levels[level];
		}

		static void Sort(List<Entry> entries)
		{
			List<Entry> sorted = entries.OrderBy(e => e.time).ThenBy(e => e.sid).ToList();
			entries.Clear();
			entries.AddRange(sorted);
		}

		static string Result(int result)
		{
			return Field("result", result.ToString());
		}

		static string Error(int result, string message)
		{
			return Result(result) + Field("error", message);
		}

		static string Field(string name, string value)
		{
			return "<" + name + ">" + SecurityElement.Escape(value) + "</" + name + ">";
		}

		static string Score(string element, Entry entry, int rank, string id)
		{
			return "<" + element + ">" + Field("rank", rank.ToString()) + Field("name", entry.name)
				+ Field("time", entry.time.ToString(CultureInfo.InvariantCulture))
				+ Field("isPlayer", entry.device == id ? "true" : "false") + "</" + element + ">";
		}
	}
}
