/*
 * Drives the running game through Game_Run and Play_Zone by tapping screen positions, pressing
 * buttons and typing text, then checks menu states, zone statuses, gauges and saved progress.
 * Every test here starts with Fresh_Progress, so tutorial flags and any pending new score are
 * reset before each one. The shared "game" collection makes xUnit run these classes one after
 * another, because they all act on the same static game state.
 */
using System.IO;
using Xunit;

namespace First.Tests
{
	[Collection("game")]
	public class GameplayTests
	{
		/// <summary>
		/// Clears scores through Scores.Init, then sets every tutorial flag to -1 and new_score to
		/// -1, so no guidance runs and no name entry is waiting. A test that needs zone 0's
		/// guidance sets its flag back to 0 afterwards.
		/// </summary>
		static void Fresh_Progress()
		{
			Scores.Init();
			for (int t = 0; t < Scores.MAX_TUTORIALS; t++)
				Scores.Set_Tutorial(t, -1);
			Scores.new_score = -1;
		}

		[Fact]
		public void Level_select_moves_the_selection_and_plays_only_open_zones()
		{
			Fresh_Progress();
			Game_Run.Show(STATES.MAIN_MENU);
			// The tap at (598, 200) on the main menu opens the level map, and zone 0 starts as the
			// selected zone.
			Game_Run.Play(8, Game_Run.Tap(598, 200));
			Assert.Equal(STATES.LEVEL_SELECT, Menus.current_state);
			Assert.Equal(0, Menus.currently_selected_level);

			// A tap at 94% of 1196 across moves the selection one zone right, and a tap at 6%
			// moves it one zone left.
			Game_Run.Play(8, Game_Run.Tap(1196 * 0.94f, 650));
			Assert.Equal(1, Menus.currently_selected_level);
			// Two steps left from zone 1 give 11, so the selection wraps from zone 0 to the last
			// of the twelve zones.
			Game_Run.Play(8, Game_Run.Tap(1196 * 0.06f, 650));
			Game_Run.Play(8, Game_Run.Tap(1196 * 0.06f, 650));
			Assert.Equal(11, Menus.currently_selected_level);

			// Zone 11 is locked: GO is not there.
			Game_Run.Play(8, Game_Run.Tap(873, 668));
			Assert.Equal(STATES.LEVEL_SELECT, Menus.current_state);

			// Start shows the level map itself, so it works from any screen, and quitting through
			// the pause menu ends on the main menu.
			Play_Zone.Start(0);
			Play_Zone.Quit();
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);
		}

		[Fact]
		public void Tapping_wheels_feeds_the_gauge_of_the_current_colour()
		{
			Fresh_Progress();
			Play_Zone.Start(0);
			// Zone 0's first gauge is read as the green one, and the shoulder-button checks below
			// start from green.
			Game_Object green = Play_Zone.Objects(OBJECT_TYPE.BAR)[0];
			float before = green.needle;
			for (int i = 0; i < 3; i++)
				Play_Zone.Tap_Wheels();
			// Three rounds over all six wheel nodes must raise the needle by more than 0.04, and
			// the message shows both values if they don't.
			Assert.True(green.needle > before + 0.04f, "needle " + before + " -> " + green.needle);
			Assert.NotEmpty(Play_Zone.Objects(OBJECT_TYPE.WHEEL));

			// The shoulder buttons change the colour within the zone's colours.
			Game_Run.Play(2, "press r");
			Assert.Equal(COLOURS.PINK, Play_Zone.Field<COLOURS>("current_colour"));
			// A second press of r stays on pink, so the colour stops at the zone's last colour
			// instead of wrapping, and l goes back to green.
			Game_Run.Play(2, "press r");
			Assert.Equal(COLOURS.PINK, Play_Zone.Field<COLOURS>("current_colour"));
			Game_Run.Play(2, "press l");
			Assert.Equal(COLOURS.GREEN, Play_Zone.Field<COLOURS>("current_colour"));
			Play_Zone.Quit();
		}

		[Fact]
		public void Winning_completes_the_zone_opens_the_next_and_keeps_the_best_time()
		{
			Fresh_Progress();
			Play_Zone.Start(0);
			// Win keeps the gauges in their band until play ends. Afterwards zone 0 is completed
			// (status 2), zone 1 is open (status 1) and trophy 0 holds 1000, the value an earned
			// trophy carries.
			Play_Zone.Win();
			Assert.Equal(STATES.WIN_CONTINUE, Menus.current_state);
			Assert.Equal(2, AppMain.zone[0].status);
			Assert.Equal(1, AppMain.zone[1].status);
			Assert.Equal(1000, Scores.Get_Trophy(0));

			// A new best: OK leads to name entry, which keeps the time.
			int best = Game.score;
			// Game.score holds the run's time, and (598, 650) is OK on the win screen. Until waits
			// for the post to finish before slot 0 of zone 0 is read.
			Game_Run.Play(8, Game_Run.Tap(598, 650));
			Game_Run.Play(8, "text Winner");
			Game_Run.Until(() => !Scores.Posting_Score);
			Assert.Equal(best, Scores.Get_Score(0, 0));
			Assert.Equal("Winner", Scores.Get_Name(0, 0));

			// The save holds it after a restart.
			Scores.Init();
			Assert.Equal(-1, Scores.Get_Score(0, 0));
			Scores.Load();
			Assert.Equal(best, Scores.Get_Score(0, 0));
			Assert.Equal(2, AppMain.zone[0].status);
			Assert.Equal(1, AppMain.zone[1].status);
			// Drops the pending new score this run left behind.
			Scores.new_score = -1;
		}

		[Fact]
		public void A_gauge_left_empty_ends_the_game_and_its_buttons_replay_score_or_leave()
		{
			Fresh_Progress();
			// Zone 1 is set to status 1 so that Start can enter it.
			AppMain.zone[1].status = 1;
			Play_Zone.Start(1);
			// With no taps, a gauge drains empty within "wait 2500" and the game ends on the
			// bottom game-over screen.
			Game_Run.Play(0, "wait 2500");
			Assert.Equal(STATES.GAME_OVER_BOTTOM, Menus.current_state);

			// On that screen (598, 450) replays the zone and (598, 650) returns to the level map.
			// (598, 360) is the start-screen tap that Start also uses.
			Game_Run.Play(8, Game_Run.Tap(598, 450));
			Assert.Equal(STATES.PLAY, Menus.current_state);
			Game_Run.Play(8, Game_Run.Tap(598, 360));
			Game_Run.Play(0, "wait 2500");
			Assert.Equal(STATES.GAME_OVER_BOTTOM, Menus.current_state);
			Game_Run.Play(8, Game_Run.Tap(598, 650));
			Assert.Equal(STATES.LEVEL_SELECT, Menus.current_state);

			// The time-out has its own screen (nothing in the game calls it; see the README).
			Play_Zone.Start(1);
			string screen = Game_Run.Screen(() => {
				// Game_Over is called straight on the running Game, and eight frames let the menu
				// switch. Screen records what is drawn during that time.
				Play_Zone.Game.Game_Over(GAME_OVER.TIME);
				Game_Run.Play(8);
			});
			Assert.Equal(STATES.GAME_OVER_TIME, Menus.current_state);
			Assert.Contains("text: " + Translation.Get_Translation("GAME_OVER_TIME"), screen);
		}

		[Fact]
		public void A_gauge_held_overloaded_ends_the_game()
		{
			Fresh_Progress();
			AppMain.zone[1].status = 1;
			Play_Zone.Start(1);
			// Up to 200 rounds of tapping overfill a gauge, and the loop stops as soon as play
			// ends.
			for (int i = 0; i < 200 && Menus.current_state == STATES.PLAY; i++)
				Play_Zone.Tap_Wheels();
			Game_Run.Play(0, "wait 200");
			Assert.Equal(STATES.GAME_OVER_TOP, Menus.current_state);
			// Overloading also earns trophy 8, and (598, 550) on this screen opens the scores.
			Assert.Equal(1000, Scores.Get_Trophy(8));
			Game_Run.Play(8, Game_Run.Tap(598, 550));
			Assert.Equal(STATES.SCORES, Menus.current_state);
		}

		[Fact]
		public void Pause_resumes_restarts_and_quits_with_yes_and_no()
		{
			Fresh_Progress();
			Play_Zone.Start(0);
			// Start pauses the game. Thirty frames later the score, which counts time, has not
			// moved, and (598, 300) then resumes play.
			Game_Run.Play(8, "press start");
			Assert.Equal(PAUSE_MODE.PAUSED, Game.pause_mode);
			int frozen = Game.score;
			Game_Run.Play(30);
			Assert.Equal(frozen, Game.score);
			Game_Run.Play(8, Game_Run.Tap(598, 300));
			Assert.Equal(PAUSE_MODE.UNPAUSED, Game.pause_mode);

			// The timer at the top is the pause control too.
			Game_Run.Play(8, Game_Run.Tap(598, 60));
			Assert.Equal(PAUSE_MODE.PAUSED, Game.pause_mode);
			// (598, 410) asks whether to restart. On that question (598, 530) is No, which returns
			// to the pause menu, and (598, 420) is Yes, which restarts with the score at 0.
			Game_Run.Play(8, Game_Run.Tap(598, 410));
			Assert.Equal(PAUSE_MODE.RESTART_YES_NO, Game.pause_mode);
			Game_Run.Play(8, Game_Run.Tap(598, 530));
			Assert.Equal(PAUSE_MODE.PAUSED, Game.pause_mode);
			Game_Run.Play(8, Game_Run.Tap(598, 410));
			Game_Run.Play(8, Game_Run.Tap(598, 420));
			Assert.Equal(0, Game.score);
			Assert.Equal(STATES.PLAY, Menus.current_state);

			// Once (598, 360) starts play again, (598, 520) asks whether to quit to the main menu,
			// and the No and Yes buttons sit where they do for restart.
			Game_Run.Play(8, Game_Run.Tap(598, 360));
			Game_Run.Play(8, "press start");
			Game_Run.Play(8, Game_Run.Tap(598, 520));
			Game_Run.Play(8, Game_Run.Tap(598, 530));
			Assert.Equal(PAUSE_MODE.PAUSED, Game.pause_mode);
			Game_Run.Play(8, Game_Run.Tap(598, 520));
			Game_Run.Play(8, Game_Run.Tap(598, 420));
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);
		}
	
		[Fact]
		public void A_trophy_won_in_play_shows_its_popup_and_is_saved()
		{
			Fresh_Progress();
			// Trophy 2 is cleared so that earning it during play can be seen, and up to 40 rounds
			// of tapping are allowed for it.
			Scores.Set_Trophy(2, -1);
			Play_Zone.Start(0);
			for (int i = 0; i < 40 && Scores.Get_Trophy(2) != 1000; i++)
				Play_Zone.Tap_Wheels();
			Assert.Equal(1000, Scores.Get_Trophy(2));
			// The popup's message names trophy index 2 by the key TROPHY_SHORT_3.
			Assert.Contains(Play_Zone.Objects(OBJECT_TYPE.MESSAGE), m => m.message == "#TROPHY_SHORT_3# #TROPHY_UNLOCKED#");

			// By the time the zone is won the trophy must be in the file, so clearing it in memory
			// and then loading brings it back.
			Play_Zone.Win();
			Scores.Set_Trophy(2, -1);
			Scores.Load();
			Assert.Equal(1000, Scores.Get_Trophy(2));
			Scores.new_score = -1;
		}

		[Fact]
		public void Zone_0_guidance_follows_the_tutorial_flag_that_the_level_map_toggles()
		{
			Fresh_Progress();
			// Flag 0 turns zone 0's guidance on. After five frames the first step asks for the
			// pods to be touched, and three rounds of taps move the flag to 1 and the guidance to
			// its next step.
			Scores.Set_Tutorial(0, 0);
			Play_Zone.Start(0);
			Game_Run.Play(5);
			Assert.Equal(TUTORIAL.TOUCH_PODS, Play_Zone.Field<TUTORIAL>("current_tutorial"));
			for (int i = 0; i < 3; i++)
				Play_Zone.Tap_Wheels();
			Assert.Equal(1, Scores.Get_Tutorial(0));
			Assert.Equal(TUTORIAL.KEEP_COLLECTING, Play_Zone.Field<TUTORIAL>("current_tutorial"));

			// Guidance off: no tutorial runs. The toggle shows for a completed zone only.
			Play_Zone.Quit();
			// The toggle at (813, 561) on the level map shows only for a completed zone, hence
			// status 2. Each tap flips the flag between 0 and -1.
			AppMain.zone[0].status = 2;
			Menus.currently_selected_level = 0;
			Game_Run.Show(STATES.LEVEL_SELECT);
			Game_Run.Play(8, Game_Run.Tap(813, 561));
			Assert.Equal(-1, Scores.Get_Tutorial(0));
			Play_Zone.Start(0);
			Play_Zone.Tap_Wheels();
			Assert.Equal(TUTORIAL.NONE, Play_Zone.Field<TUTORIAL>("current_tutorial"));
			Assert.Equal(-1, Scores.Get_Tutorial(0));
			Play_Zone.Quit();
			Game_Run.Show(STATES.LEVEL_SELECT);
			Game_Run.Play(8, Game_Run.Tap(813, 561));
			Assert.Equal(0, Scores.Get_Tutorial(0));
		}

		/// <summary>
		/// Fakes a best of 5000 on zone 0 and sets new_score to 0 so the scores screen asks for a
		/// name. It then types the name, waits for the post to finish and goes back.
		/// </summary>
		static void Enter_Name(string name)
		{
			Zone.current_zone = 0;
			Game.score = 5000;
			Scores.new_score = 0;
			Game_Run.Show(STATES.SCORES);
			Game_Run.Play(8, "text " + name);
			Game_Run.Until(() => !Scores.Posting_Score);
			Game_Run.Play(8, Game_Run.BACK);
		}

		[Fact]
		public void Name_entry_cheats_change_the_zones_and_stop_waiting_on_posts()
		{
			// Certain names act as cheats. The entry is stored as "Cheat", and the cheats set
			// tutorial slots 14 and 15 to 1000 and change every zone's fuel speed or status; the
			// last name resets the zones and both slots.
			try
			{
				Fresh_Progress();
				Scores.Set_Tutorial(14, 0);
				Scores.Set_Tutorial(15, 0);
				Enter_Name("Clawrence the Crab1974");
				Assert.Equal("Cheat", Scores.Get_Name(0, 0));
				Assert.Equal(1000, Scores.Get_Tutorial(14));
				for (int i = 0; i < 12; i++)
					Assert.Equal(0f, AppMain.zone[i].fuel_speed);

				Enter_Name("Doctor K Sample2212");
				Assert.Equal(1000, Scores.Get_Tutorial(15));
				for (int i = 0; i < 12; i++)
					Assert.Equal(1, AppMain.zone[i].status);

				Enter_Name("ESPAGNOL");
				Assert.Equal(1, AppMain.zone[0].status);
				for (int i = 1; i < 12; i++)
					Assert.Equal(0, AppMain.zone[i].status);
				Assert.Equal(0, Scores.Get_Tutorial(14));
				Assert.Equal(0, Scores.Get_Tutorial(15));
			}
			finally
			{
				// Rebuilds the zones and progress even if an assert failed, so later tests don't
				// start with cheat-changed zones.
				AppMain.Setup_Zones();
				Fresh_Progress();
			}
		}

		[Fact]
		public void A_multi_hit_wheel_takes_as_many_taps_as_its_number()
		{
			Fresh_Progress();
			AppMain.zone[3].status = 1;
			Play_Zone.Start(3);
			// Four colours: each gauge holds a quarter, and out of band it drains at half the
			// two-colour rate.
			Assert.Equal(0.75f, Play_Zone.Field<float>("node_drainer"));
			Game_Object multi = null;
			// Looked for before each tap, so it is found before its first hit.
			for (int i = 0; i < 360 && multi == null && Menus.current_state == STATES.PLAY; i++)
			{
				// Taps go round the six nodes in turn by i % 6, up to 360 taps, until a wheel with
				// more than one hit appears.
				multi = Play_Zone.Objects(OBJECT_TYPE.WHEEL).Find(w => w.hits > 1);
				if (multi == null)
					Game_Run.Play(0, Game_Run.Tap(Play_Zone.wheels[i % 6, 0], Play_Zone.wheels[i % 6, 1]));
			}
			Assert.NotNull(multi);
			// TWO to FIVE: that many taps, a boost of that many.
			Assert.InRange(multi.hits, 2, 5);
			Assert.Equal((float)multi.hits, multi.boost);
			// Twelve frames pass before the wheel is tapped. Each tap but the last lowers hits by
			// one and leaves the wheel in play, and the last tap removes it.
			Game_Run.Play(12);
			for (int taps = multi.hits; taps > 1; taps--)
			{
				Game_Run.Play(0, Game_Run.Tap(multi.x, multi.y));
				Assert.Equal(taps - 1, multi.hits);
				Assert.Contains(multi, Play_Zone.Objects(OBJECT_TYPE.WHEEL));
			}
			Game_Run.Play(0, Game_Run.Tap(multi.x, multi.y));
			Assert.DoesNotContain(multi, Play_Zone.Objects(OBJECT_TYPE.WHEEL));
			Play_Zone.Quit();
		}
}
}
