using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using ScoreServer;
using Xunit;

namespace First.Tests
{
	/// <summary>
	/// The game is made of static parts that start once a process: the fixture starts the
	/// leaderboard server stand-in on a free loopback port, points SCORES_SERVER at it and runs
	/// AppMain.Initialise once, on a first start (no save file); the tests share it.
	/// </summary>
	public class Game_Run
	{
		public static Score_Server server;
		public static string prefix;

		public Game_Run()
		{
			File.Delete("/Documents/fuel.dat");
			File.Delete("/Documents/online.xml");
			Start_Server();
			System.Environment.SetEnvironmentVariable("SCORES_SERVER", prefix);
			AppMain.Initialise();
		}

		public static int Free_Port()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		static void Start_Server()
		{
			int port = Free_Port();
			server = new Score_Server(port);
			prefix = "http://127.0.0.1:" + port + "/";
		}

		/// <summary>
		/// A fresh, empty server: the game's stored device ID is unknown there, so the game's
		/// own sign-in drops it and registers a new one, which also clears any ban.
		/// </summary>
		public static string New_Server()
		{
			string old_id = Online.TheOnline.instance.deviceID;
			server.Stop();
			Start_Server();
			Online.TheOnline.Open(prefix);
			Until(() => Online.TheOnline.instance.deviceID != old_id && Online.TheOnline.instance.deviceID != "");
			for (int level = 0; level < Scores.MAX_LEVELS; level++)
				Scores.Clear_Retrieved_Scores(level);
			return Online.TheOnline.instance.deviceID;
		}

		/// <summary>One frame, as Main's loop runs it.</summary>
		public static void Frame()
		{
			SystemEvents.CheckEvents();
			Online.TheOnline.instance.tick();
			AppMain.Update();
		}

		/// <summary>Plays the input lines, then the given frames more.</summary>
		public static void Play(int extra_frames, params string[] lines)
		{
			ScriptedInput.Feed(lines);
			int frames = 0;
			while (!ScriptedInput.Idle || frames < extra_frames)
			{
				if (ScriptedInput.Idle)
					frames++;
				Frame();
			}
		}

		/// <summary>Runs frames, a few milliseconds apart, until done holds (or 20 s pass).</summary>
		public static void Until(Func<bool> done)
		{
			DateTime limit = DateTime.Now.AddSeconds(20);
			while (!done())
			{
				Assert.True(DateTime.Now < limit, "timed out");
				Frame();
				Thread.Sleep(3);
			}
		}

		/// <summary>What the action puts on screen: the stand-in's "text:" lines.</summary>
		public static string Screen(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter screen = new StringWriter();
			Console.SetOut(screen);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return screen.ToString();
		}

		/// <summary>A design point (x, y) as a tap on the 960 x 544 screen.</summary>
		public static string Tap(float x, float y)
		{
			return "tap " + (int)(x * 960 / 1196) + " " + (int)(y * 544 / 720);
		}

		public const string BACK = "tap 81 40";

		public static void Show(STATES state)
		{
			Menus.current_state = state;
			AppMain.Force_Redraw();
			Play(8);
		}
	}

	[CollectionDefinition("game")]
	public class Game_Collection : ICollectionFixture<Game_Run>
	{
	}
}
