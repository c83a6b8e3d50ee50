using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace First.Tests
{
	/// <summary>
	/// A player for the game's zones: it taps every wheel node in turn and taps the gauge that
	/// most needs fuel, reading the gauges from the running Game as a player reads the screen.
	/// </summary>
	public static class Play_Zone
	{
		public static readonly int[,] wheels = { { 111, 128 }, { 179, 355 }, { 145, 590 }, { 1085, 128 }, { 1017, 355 }, { 1051, 590 } };

		public static Game Game
		{
			get { return (Game)typeof(AppMain).GetField("game", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		}

		public static T Field<T>(string name)
		{
			return (T)typeof(Game).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
		}

		public static List<Game_Object> Objects(OBJECT_TYPE type)
		{
			List<Game_Object> found = new List<Game_Object>();
			foreach (Game_Object item in Field<LinkedList<Game_Object>>("objects"))
				if (item.type == type)
					found.Add(item);
			return found;
		}

		/// <summary>From the level map: selects the zone, taps GO and the start screen.</summary>
		public static void Start(int zone)
		{
			Menus.currently_selected_level = zone;
			Game_Run.Show(STATES.LEVEL_SELECT);
			Game_Run.Play(8, Game_Run.Tap(873, 668));
			Assert.Equal(STATES.PLAY, Menus.current_state);
			Assert.Equal(zone, Zone.current_zone);
			Game_Run.Play(8, Game_Run.Tap(598, 360));
		}

		/// <summary>Pause, main menu, yes.</summary>
		public static void Quit()
		{
			Game_Run.Play(8, "press start");
			Game_Run.Play(8, Game_Run.Tap(598, 520));
			Game_Run.Play(8, Game_Run.Tap(598, 420));
		}

		/// <summary>Taps every wheel node once.</summary>
		public static void Tap_Wheels()
		{
			for (int node = 0; node < 6; node++)
				Game_Run.Play(0, Game_Run.Tap(wheels[node, 0], wheels[node, 1]));
		}

		/// <summary>Keeps every gauge near the middle of its band until the zone is won.</summary>
		public static void Win()
		{
			for (int cycle = 0; cycle < 400 && Menus.current_state == STATES.PLAY; cycle++)
			{
				Game_Object lowest = null;
				foreach (Game_Object bar in Objects(OBJECT_TYPE.BAR))
					if (lowest == null || bar.needle < lowest.needle)
						lowest = bar;
				if (lowest != null && lowest.colour_enum != Field<COLOURS>("current_colour") && lowest.needle < 0.6f)
					Game_Run.Play(0, Game_Run.Tap(lowest.x, lowest.y));
				if (lowest == null || lowest.needle < 0.7f)
					Tap_Wheels();
				else
					Game_Run.Play(0, "wait 30");
			}
			Game_Run.Play(10);
		}
	}
}
