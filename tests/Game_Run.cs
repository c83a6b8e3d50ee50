using System;
using System.IO;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Input;
using Xunit;

namespace First.Tests
{
	/// <summary>
	/// The game is made of static parts that start once a process: the fixture runs
	/// AppMain.Initialise once, on a first start (no save file), and the tests share it.
	/// </summary>
	public class Game_Run
	{
		public Game_Run()
		{
			File.Delete("/Documents/fuel.dat");
			File.Delete("/Documents/online.xml");
			AppMain.Initialise();
		}

		/// <summary>Plays the input lines, then the given frames more, as Main's loop does.</summary>
		public static void Play(int extra_frames, params string[] lines)
		{
			ScriptedInput.Feed(lines);
			int frames = 0;
			while (!ScriptedInput.Idle || frames < extra_frames)
			{
				if (ScriptedInput.Idle)
					frames++;
				SystemEvents.CheckEvents();
				Online.TheOnline.instance.tick();
				AppMain.Update();
			}
		}

		/// <summary>A design point (x, y) as a tap on the 960 x 544 screen.</summary>
		public static string Tap(float x, float y)
		{
			return "tap " + (int)(x * 960 / 1196) + " " + (int)(y * 544 / 720);
		}
	}

	[CollectionDefinition("game")]
	public class Game_Collection : ICollectionFixture<Game_Run>
	{
	}
}
