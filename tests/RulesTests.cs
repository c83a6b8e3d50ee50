/*
 * Checks the game's rules, mostly without playing: powerup odds, gauge bands, zone completion,
 * best-time checks, the save file, the bounce physics, sprite handles and time formatting. The
 * tests that change scores or zones call Scores.Init before and after, so they leave a fresh start
 * behind.
 */
using System.IO;
using Xunit;

namespace First.Tests
{
	[Collection("game")]
	public class RulesTests
	{
		[Fact]
		public void Powerups_come_at_the_zones_odds_and_a_seed_repeats_them()
		{
			Zone zone = new Zone(0.3f, 0.5f, 4, 0.6f, 5f, 2.3f);
			// Odds of 20 and 30 leave 50 for NONE. Out of 20000 draws that is about 4000, 6000 and
			// 10000, each checked within a few hundred.
			zone.Set_Powerup(POWERUPS.BAD, 20);
			zone.Set_Powerup(POWERUPS.FIVE, 30);
			zone.Set_Random_Seed(7);
			int bad = 0, five = 0, none = 0, other = 0;
			for (int i = 0; i < 20000; i++)
			{
				switch (zone.Get_Powerup())
				{
					case POWERUPS.BAD: bad++; break;
					case POWERUPS.FIVE: five++; break;
					case POWERUPS.NONE: none++; break;
					default: other++; break;
				}
			}
			Assert.InRange(bad, 3600, 4400);
			Assert.InRange(five, 5500, 6500);
			Assert.InRange(none, 9500, 10500);
			Assert.Equal(0, other);

			// Setting the same seed again repeats the same draws.
			zone.Set_Random_Seed(3);
			POWERUPS first = zone.Get_Powerup(), second = zone.Get_Powerup();
			zone.Set_Random_Seed(3);
			Assert.Equal(first, zone.Get_Powerup());
			Assert.Equal(second, zone.Get_Powerup());
		}

		[Fact]
		public void A_gauge_is_in_its_band_only_past_the_margins()
		{
			Zone zone = new Zone(0.3f, 0.5f, 2, 0.6f, 5f, 2.3f);
			// With pink's band at 50 to 85, a level clears the minimum only above 0.505 (0.515
			// does) and exceeds the maximum only above 0.86 (0.87 does).
			zone.Set_Minimax(COLOURS.PINK, 50, 85);
			Assert.False(zone.Check_Min(COLOURS.PINK, 0.505f));
			Assert.True(zone.Check_Min(COLOURS.PINK, 0.515f));
			Assert.False(zone.Check_Max(COLOURS.PINK, 0.86f));
			Assert.True(zone.Check_Max(COLOURS.PINK, 0.87f));
		}

		[Fact]
		public void Completing_a_zone_opens_only_a_locked_next_zone()
		{
			Scores.Init();
			// Completing zone 4 marks it 2 and opens a locked zone 5. Completing zone 3 leaves an
			// already completed zone 4 at 2 rather than 1. Completing zone 11 opens nothing, and
			// Zone_Status(12) reads 0 past the end.
			Zone.current_zone = 4;
			AppMain.zone[5].status = 0;
			AppMain.Zone_Complete();
			Assert.Equal(2, AppMain.zone[4].status);
			Assert.Equal(1, AppMain.zone[5].status);

			Zone.current_zone = 3;
			AppMain.zone[4].status = 2;
			AppMain.Zone_Complete();
			Assert.Equal(2, AppMain.zone[4].status);

			Zone.current_zone = 11;
			AppMain.Zone_Complete();
			Assert.Equal(2, AppMain.zone[11].status);
			Assert.Equal(0, AppMain.Zone_Status(12));
			Scores.Init();
		}

		[Fact]
		public void A_lower_time_is_a_new_best_and_a_worse_one_is_posted_under_the_stored_name()
		{
			Scores.Init();
			// Check_Score returns 0 for a new best and -1 otherwise, and lower times are better.
			// When its last argument is true, a worse time is still posted.
			Assert.Equal(0, Scores.Check_Score(6, 900, false));
			Scores.Add_Score(6, 0, 900, "Eve");
			Game_Run.Until(() => !Scores.Posting_Score);
			Assert.Equal(0, Scores.Check_Score(6, 800, false));
			Assert.Equal(-1, Scores.Check_Score(6, 950, false));
			Assert.False(Scores.Posting_Score);
			Assert.Equal(-1, Scores.Check_Score(6, 950, true));
			Assert.True(Scores.Posting_Score);
			Game_Run.Until(() => !Scores.Posting_Score);
			Scores.Init();
		}

		[Fact]
		public void The_save_file_round_trips_and_a_short_file_is_rewritten_with_the_current_data()
		{
			Scores.Init();
			Scores.music = 77;
			Scores.Set_Trophy(11, 1000);
			Scores.Set_Tutorial(9, 3);
			AppMain.zone[3].status = 2;
			Scores.Save();
			Scores.music = 5;
			Scores.Set_Trophy(11, -1);
			Scores.Set_Tutorial(9, 0);
			AppMain.zone[3].status = 0;
			Scores.Load();
			Assert.Equal(77, Scores.music);
			Assert.Equal(1000, Scores.Get_Trophy(11));
			Assert.Equal(3, Scores.Get_Tutorial(9));
			Assert.Equal(2, AppMain.zone[3].status);

			// Cutting the file to 20 bytes makes the next Load run short. It keeps the music value
			// of 77 it read, over the 64 in memory, and writes the full record back at the earlier
			// length.
			long length = new FileInfo("/Documents/fuel.dat").Length;
			using (FileStream file = new FileStream("/Documents/fuel.dat", FileMode.Open))
				file.SetLength(20);
			// The fields read before the file ran out are kept, and the whole record is written anew.
			Scores.music = 64;
			Scores.Load();
			Assert.Equal(length, new FileInfo("/Documents/fuel.dat").Length);
			// Nothing holds the file open after that.
			using (new FileStream("/Documents/fuel.dat", FileMode.Open, FileAccess.Read, FileShare.None))
			{
			}
			Assert.Equal(77, Scores.music);
			Scores.Load();
			Assert.Equal(1000, Scores.Get_Trophy(11));
			// Leaves music at 100 and a fresh save for later tests.
			Scores.music = 100;
			Scores.Init();
			Scores.Save();
		}

		[Fact]
		public void Balls_and_ledges_start_afresh_in_a_reused_slot()
		{
			Bounce bounce = new Bounce();
			bounce.Init();
			for (int i = 0; i < 1000; i++)
				bounce.Update();
			// A ball made late moves one frame's worth on its first update.
			int ball = bounce.Create_Ball(500, 300, 0, 0, 0);
			bounce.Update();
			float x = 0, y = 0;
			bounce.Get_Ball_Position(ball, ref x, ref y);
			Assert.InRange(y, 300f, 301f);

			// A killed ledge's slot goes to the next ledge made, and its corner 1 follows the new
			// position at y 400.
			int ledge = bounce.Create_Ledge(200, 300, 0);
			bounce.Kill_Ledge(ledge);
			Assert.Equal(ledge, bounce.Create_Ledge(500, 400, 0));
			Assert.Equal(490f, bounce.Get_Ledge_Corner_X(ledge, 1));
			Assert.Equal(400f, bounce.Get_Ledge_Corner_Y(ledge, 1));

			// A hidden ball's slot gives a visible ball, which lands on the ledge.
			bounce.Set_Ball_Hidden(ball, true);
			bounce.Kill_Ball(ball);
			Assert.Equal(ball, bounce.Create_Ball(500, 380, 0, 0, 0));
			int hit = -1;
			// The ball dropped at y 380 gets up to 200 updates to hit the ledge at y 400.
			for (int i = 0; i < 200 && hit == -1; i++)
			{
				bounce.Update();
				hit = bounce.Has_Ball_Collided(ball);
			}
			Assert.Equal(ledge, hit);
		}

		[Fact]
		public void Sprite_calls_ignore_a_missing_handle_and_a_particle_that_falls_away_frees_its_slot()
		{
			Sony sony = (Sony)MenuTests.Static_Field("sony");
			// A handle of -1 makes both calls return -1 rather than fail.
			Assert.Equal(-1, sony.Set_Rotation(-1, 1f));
			Assert.Equal(-1f, sony.Get_Frame(-1));
			int particle = sony.Add_Particle(164, 598, 360, 0, 0f, 0f, Sony.ANIM_NONE, 0);
			Assert.True(sony.Get_Active(particle));
			// A particle left to fall must be freed within 600 updates.
			for (int i = 0; i < 600 && sony.Get_Active(particle); i++)
				sony.Update();
			Assert.False(sony.Get_Active(particle));
		}

		[Fact]
		public void Times_show_as_minutes_seconds_and_hundredths()
		{
			// The argument counts sixtieths of a second: 36000 is 600 seconds, or ten minutes,
			// 3723 is one minute and just over two seconds, and -1 shows dashes.
			Assert.Equal("01:02:04", Fonts.Time_String(3723));
			Assert.Equal("00:00:97", Fonts.Time_String(59));
			Assert.Equal("10:00:00", Fonts.Time_String(36000));
			Assert.Equal("--:--:--", Fonts.Time_String(-1));
		}
	}
}
