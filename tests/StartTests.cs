using System.IO;
using Xunit;

namespace First.Tests
{
	[Collection("game")]
	public class StartTests
	{
		[Fact]
		public void First_start_goes_through_the_language_screen_to_the_main_menu_and_saves()
		{
			// The splash runs 200 frames; on a first start the language screen follows.
			if (Menus.current_state != STATES.STARTUP)
				Game_Run.Show(STATES.STARTUP);
			Game_Run.Play(0, "wait 260");
			Assert.Equal(STATES.LANGUAGE, Menus.current_state);
			Assert.True(Menus.first_time_played);

			Game_Run.Play(5, Game_Run.Tap(598, 200));
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);
			Assert.Equal("en", Translation.elected_language);
			Assert.True(File.Exists("/Documents/fuel.dat"));

			// A second start reads that save and goes from the splash straight to the main menu.
			Scores.Load();
			Assert.False(Menus.first_time_played);
			Menus.current_state = STATES.STARTUP;
			AppMain.Force_Redraw();
			Game_Run.Play(0, "wait 260");
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);
		}
	}
}
