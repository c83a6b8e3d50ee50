/*
 * Checks the menus: the music slider and its save, credits, extras links, the trophy grid, help
 * pages, d-pad movement and the Selector behind it. Private game state is read through reflection.
 * Static_Field fetches a private static field of AppMain, and Button_Sprites reads the private
 * button array of the menus object it returns.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace First.Tests
{
	[Collection("game")]
	public class MenuTests
	{
		/// <summary>
		/// Reads a non-public static field of AppMain by name. An unknown name makes GetField
		/// return null, so the GetValue call then throws.
		/// </summary>
		internal static object Static_Field(string name)
		{
			return typeof(AppMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		}

		/// <summary>The up sprite of each active menu button, by what it transmits.</summary>
		static Dictionary<BUTTONS, int> Button_Sprites()
		{
			// Each button's fields are read through reflection. Only active buttons count, and a
			// later button with the same transmit value overwrites an earlier one.
			object menus = Static_Field("menus");
			Array buttons = (Array)typeof(Menus).GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menus);
			Dictionary<BUTTONS, int> found = new Dictionary<BUTTONS, int>();
			foreach (object button in buttons)
			{
				Type type = button.GetType();
				if ((bool)type.GetField("active").GetValue(button))
					found[(BUTTONS)type.GetField("transmit").GetValue(button)] = (int)type.GetField("up").GetValue(button);
			}
			return found;
		}

		[Fact]
		public void The_music_slider_follows_touch_and_dpad_within_0_to_128_and_is_saved()
		{
			Sounds sounds = (Sounds)Static_Field("sounds");
			Game_Run.Show(STATES.OPTIONS);
			// Tapping (598, 250) sets the slider to 64, the middle of 0 to 128, and the music
			// volume follows as music / 128, here 0.5.
			Game_Run.Play(8, Game_Run.Tap(598, 250));
			Assert.Equal(64, Scores.music);
			Assert.Equal(64 / 128f, sounds.bgm_player.Volume);
			Game_Run.Play(8, "press right 10");
			Assert.Equal(74, Scores.music);
			Assert.Equal(74 / 128f, sounds.bgm_player.Volume);

			// Moves past either end are clamped: 74 plus 60 stops at 128, a tap at (236, 250)
			// gives 0, and 5 presses left from 0 stay at 0.
			Game_Run.Play(8, "press right 60");
			Assert.Equal(128, Scores.music);
			Game_Run.Play(8, Game_Run.Tap(236, 250));
			Assert.Equal(0, Scores.music);
			Game_Run.Play(8, "press left 5");
			Assert.Equal(0, Scores.music);
			Game_Run.Play(8, "press right 30");
			Assert.Equal(30, Scores.music);

			// Leaving the options saves straight away, so need_to_save is false and Load restores
			// 30 over the 99 set in memory.
			Game_Run.Play(8, Game_Run.BACK);
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);
			Assert.False(Scores.need_to_save);
			Scores.music = 99;
			Scores.Load();
			Assert.Equal(30, Scores.music);
			// Leaves music at 100 in the file for the tests that follow.
			Scores.music = 100;
			Scores.Save();
		}

		[Fact]
		public void Credits_scroll_and_back_returns_to_options()
		{
			Game_Run.Show(STATES.OPTIONS);
			// Screen returns a text record of the frames played inside it, where drawn strings
			// appear as "text: " lines.
			string screen = Game_Run.Screen(() => Game_Run.Play(8, Game_Run.Tap(598, 510)));
			Assert.Equal(STATES.CREDITS, Menus.current_state);
			Assert.Contains("text: " + Translation.Get_Translation("DEVELOPED_BY"), screen);
			Assert.Contains("text: " + Translation.Get_Translation("SOUND_DESIGN"), screen);
			// A hundred frames of scrolling come first, so Back is checked on a page that has
			// moved.
			Game_Run.Play(100);
			Game_Run.Play(8, Game_Run.BACK);
			Assert.Equal(STATES.OPTIONS, Menus.current_state);
		}

		[Fact]
		public void Extras_open_their_browser_links()
		{
			Game_Run.Show(STATES.OPTIONS);
			Game_Run.Play(8, Game_Run.Tap(598, 620));
			Assert.Equal(STATES.OPT_EXTRAS, Menus.current_state);
			string screen = Game_Run.Screen(() => {
				Game_Run.Play(8, Game_Run.Tap(598, 370));
				Game_Run.Play(8, Game_Run.Tap(598, 610));
			});
			// Each opened link leaves a "browser: " line holding its address in the record.
			Assert.Contains("browser: http://www.game-one.example", screen);
			Assert.Contains("browser: http://www.game-two.example", screen);
			Game_Run.Play(8, "press circle");
			Assert.Equal(STATES.OPTIONS, Menus.current_state);
		}

		[Fact]
		public void Trophies_show_lit_or_dark_from_the_save_and_open_their_detail()
		{
			// Only trophy 4 is saved as earned. Clearing it in memory and then loading shows that
			// the grid follows the loaded data.
			for (int t = 0; t < Scores.MAX_TROPHIES; t++)
				Scores.Set_Trophy(t, t == 4 ? 1000 : -1);
			Scores.Save();
			Scores.Set_Trophy(4, -1);
			Scores.Load();
			Game_Run.Show(STATES.MAIN_MENU);
			Game_Run.Play(8, Game_Run.Tap(598, 420));
			Assert.Equal(STATES.TROPHIES, Menus.current_state);
			Dictionary<BUTTONS, int> grid = Button_Sprites();
			for (int t = 0; t < Scores.MAX_TROPHIES; t++)
				Assert.Equal(t == 4 ? Sony.SPRITE_TROPHY_LIGHT : Sony.SPRITE_TROPHY_DARK, grid[(BUTTONS)(35 + t)]);

			// Trophy 5 sits first on the second row.
			string screen = Game_Run.Screen(() => Game_Run.Play(8, Game_Run.Tap(328.9f, 440)));
			Assert.Equal(STATES.TROPHY, Menus.current_state);
			Assert.Contains("text: " + Translation.Get_Translation("TROPHY_SHORT_5"), screen);
			// (598, 504) on the detail screen returns to the grid.
			Game_Run.Play(8, Game_Run.Tap(598, 504));
			Assert.Equal(STATES.TROPHIES, Menus.current_state);
			Game_Run.Play(8, Game_Run.BACK);
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);
		}

		[Fact]
		public void Help_has_15_pages_that_wrap_and_back_returns_to_the_main_menu()
		{
			Game_Run.Show(STATES.MAIN_MENU);
			string screen = Game_Run.Screen(() => Game_Run.Play(8, Game_Run.Tap(598, 530)));
			Assert.Equal(STATES.HELP1, Menus.current_state);
			Assert.Contains("text: " + Translation.Get_Translation("INSTRUCTIONS") + " 1/15", screen);
			// (120, 360) is the left arrow, and from page 1 it wraps to 15. Fifteen taps on the
			// right arrow at (1080, 360) then show pages 1 to 15 in turn and end on page 15, and
			// one more tap wraps to page 1.
			Game_Run.Play(8, Game_Run.Tap(120, 360));
			Assert.Equal(STATES.HELP15, Menus.current_state);
			for (int page = 1; page <= 15; page++)
			{
				screen = Game_Run.Screen(() => Game_Run.Play(8, Game_Run.Tap(1080, 360)));
				Assert.Contains("text: " + Translation.Get_Translation("INSTRUCTIONS") + " " + page + "/15", screen);
			}
			Assert.Equal(STATES.HELP15, Menus.current_state);
			Game_Run.Play(8, Game_Run.Tap(1080, 360));
			Assert.Equal(STATES.HELP1, Menus.current_state);
			Game_Run.Play(8, Game_Run.BACK);
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);
		}

		[Fact]
		public void The_dpad_moves_the_highlight_and_cross_presses_it()
		{
			Game_Run.Show(STATES.MAIN_MENU);
			// Four downs and one up leave the trophies button highlighted, so cross opens the
			// trophies and circle comes back.
			Game_Run.Play(4, "press down");
			Game_Run.Play(4, "press down", "press down", "press down");
			Game_Run.Play(4, "press up");
			Game_Run.Play(8, "press cross");
			Assert.Equal(STATES.TROPHIES, Menus.current_state);
			Game_Run.Play(8, "press circle");
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);

			// On the level map the d-pad skips the stations and reaches the guidance toggle.
			AppMain.zone[0].status = 2;
			Scores.Set_Tutorial(0, 0);
			Menus.currently_selected_level = 0;
			Game_Run.Show(STATES.LEVEL_SELECT);
			Game_Run.Play(4, "press down");
			Game_Run.Play(4, "press down", "press right", "press up");
			Game_Run.Play(8, "press cross");
			Assert.Equal(-1, Scores.Get_Tutorial(0));
			Assert.Equal(STATES.LEVEL_SELECT, Menus.current_state);
			Game_Run.Play(8, "press circle");
			Scores.Set_Tutorial(0, 0);
		}

		[Fact]
		public void The_selector_picks_the_nearest_icon_that_way_and_stays_at_an_edge()
		{
			// Four icons sit at the corners of a square: 0 top left, 1 top right, 2 bottom left, 3
			// bottom right. The first one added starts selected, and a move with no icon in that
			// direction keeps the current one.
			Selector selector = new Selector();
			selector.Add(100, 100);
			selector.Add(300, 100);
			selector.Add(100, 300);
			selector.Add(300, 300);
			Assert.Equal(0, selector.Switch(DIRECTION.LEFT));
			Assert.Equal(0, selector.Switch(DIRECTION.UP));
			Assert.Equal(1, selector.Switch(DIRECTION.RIGHT));
			Assert.Equal(1, selector.Switch(DIRECTION.RIGHT));
			Assert.Equal(3, selector.Switch(DIRECTION.DOWN));
			Assert.Equal(2, selector.Switch(DIRECTION.LEFT));
			Assert.Equal(2, selector.Switch(DIRECTION.DOWN));

			// After a clear the first new icon is the selected one.
			selector.Clear();
			selector.Add(100, 100);
			selector.Add(300, 100);
			Assert.Equal(0, selector.Switch(DIRECTION.LEFT));
		}
	}
}
