/*
 * Exercises the online high-score client against a test server from Game_Run, covering device
 * registration and bans, posting a named best, fetching ranked pages, error screens, retries and
 * level logs. Most tests first call New_Server to get a fresh server and a new device ID, and two
 * end with it so that a stopped or banning server isn't left behind. Seed adds scores for other
 * devices through add_score.php directly, and Get_From runs one GetScores against a local listener
 * that sends fixed replies.
 */
using System.IO;
using System.Net.Http;
using System.Threading;
using Online;
using Xunit;

namespace First.Tests
{
	[Collection("game")]
	public class OnlineTests
	{
		/// <summary>
		/// One HttpClient is shared by every seeding call.
		/// </summary>
		static readonly HttpClient http = new HttpClient();

		/// <summary>
		/// Blocks on Wait until the server answers. The level in this query is one higher than the
		/// game's index, so level 2 seeds fill the table read as level 1.
		/// </summary>
		static void Seed(int level, string name, float time, string id)
		{
			http.GetStringAsync(string.Format("{0}add_score.php?name={1}&level={2}&time={3}&id={4}&lang=EN",
				Game_Run.prefix, name, level, time, id)).Wait();
		}

		/// <summary>Name entry after a new best time on level (0-based) with the given time.</summary>
		static string Name_Entry(int level, int time, string typed)
		{
			// Sets the zone, the selected level and the time, and sets new_score to 0 so that a
			// name is asked for. The name is then typed, and the wait lasts until the screen
			// changes or the level's first page has arrived with no request in flight; the
			// returned record covers all of it.
			Zone.current_zone = level;
			Menus.currently_selected_level = level;
			Game.score = time;
			Scores.new_score = 0;
			return Game_Run.Screen(() => {
				Game_Run.Show(STATES.SCORES);
				Game_Run.Play(2, "text " + typed);
				Game_Run.Until(() => Menus.current_state != STATES.SCORES || Scores.Got_Scores(level, 0) && !Scores.Posting_Score && !Scores.Getting_Scores);
				Game_Run.Play(2);
			});
		}

		[Fact]
		public void Device_id_is_registered_saved_signed_in_and_replaced_when_unknown()
		{
			// Registration runs in the background at start, so the ID is awaited until it is
			// non-empty, and it must also appear in online.xml.
			Game_Run.Until(() => TheOnline.instance.deviceID != "");
			string first = TheOnline.instance.deviceID;
			Assert.Contains(first, File.ReadAllText("/Documents/online.xml"));

			// The next start signs that ID in: the server's ban on it comes back with it.
			Game_Run.server.Ban(first);
			// Opening again signs in the saved ID instead of registering a new one: the ID stays
			// the same and the ban arrives.
			TheOnline.Open(Game_Run.prefix);
			Game_Run.Until(() => TheOnline.instance.banned);
			Assert.Equal(first, TheOnline.instance.deviceID);

			// A server that doesn't know the ID answers 201: the game drops it and registers anew.
			string second = Game_Run.New_Server();
			Assert.NotEqual(first, second);
			Assert.False(TheOnline.instance.banned);
			Assert.Contains(second, File.ReadAllText("/Documents/online.xml"));
		}

		[Fact]
		public void A_named_new_best_is_posted_and_shown_on_the_scores_screen()
		{
			Game_Run.New_Server();
			string screen = Name_Entry(4, 3723, "Alice");
			// Slot 0 of level 4 holds the player's post with isPlayer set, and the screen shows
			// the rank as "01" along with the name and the Time_String form of the time.
			highscore top = Scores.Get_Ranked_Score(4, 0);
			Assert.Equal("Alice", top.name);
			Assert.Equal(3723f, top.time);
			Assert.True(top.isPlayer);
			Assert.Contains("text: 01\n", screen.Replace("\r", ""));
			Assert.Contains("text: Alice", screen);
			Assert.Contains("text: " + Fonts.Time_String(3723), screen);

			// An empty name posts as "Player 1".
			Game_Run.New_Server();
			Name_Entry(4, 4000, "");
			Assert.Equal("Player 1", Scores.Get_Ranked_Score(4, 0).name);

			// Characters that mean something in a query stay part of the name.
			Game_Run.New_Server();
			Name_Entry(4, 4100, "Tom & Jerry=1");
			Assert.Equal("Tom & Jerry=1", Scores.Get_Ranked_Score(4, 0).name);
		}

		[Fact]
		public void A_rude_name_shows_the_too_rude_screen_and_back_reopens_the_dialog()
		{
			Game_Run.New_Server();
			// A name containing a rude word gets the profanity screen, whose text is matched only
			// on the translation's first eight characters.
			string screen = Name_Entry(5, 5000, "bloody Bob");
			Assert.Equal(STATES.WIN_PROFANITY, Menus.current_state);
			Assert.Contains("text: " + Translation.Get_Translation("ERROR_TOORUDE").Substring(0, 8), screen);

			// (598, 650) returns to the name dialog, where a clean name is then posted.
			Game_Run.Play(8, Game_Run.Tap(598, 650));
			Assert.Equal(STATES.SCORES, Menus.current_state);
			Game_Run.Play(2, "text Bob");
			Game_Run.Until(() => Scores.Got_Scores(5, 0) && !Scores.Posting_Score && !Scores.Getting_Scores);
			Assert.Equal("Bob", Scores.Get_Ranked_Score(5, 0).name);
		}

		[Fact]
		public void Scores_screen_changes_level_pages_and_jumps_to_the_players_rank()
		{
			Game_Run.New_Server();
			for (int i = 1; i <= 40; i++)
				Seed(2, "P" + i, 100 * i, "other" + i);
			// With no best pending, opening the scores at (598, 310) only fetches level 1's table.
			Scores.new_score = -1;
			Menus.currently_selected_level = 1;
			Game_Run.Show(STATES.MAIN_MENU);
			Game_Run.Play(2, Game_Run.Tap(598, 310));
			Assert.Equal(STATES.SCORES, Menus.current_state);
			Game_Run.Until(() => Scores.Got_Scores(1, 0) && !Scores.Getting_Scores);
			Game_Run.Play(2);
			// The first request holds ranks 1 to 18.
			Assert.Equal("P1", Scores.Get_Ranked_Score(1, 0).name);
			// Slots past the first 18 read rank 0 until a later page fetches them.
			Assert.Equal(18, Scores.Get_Ranked_Score(1, 17).rank);
			Assert.Equal(0, Scores.Get_Ranked_Score(1, 18).rank);

			// Down three pages: ranks past 18 are fetched in a block from rank 14.
			for (int page = 1; page <= 3; page++)
			{
				// (299, 530) pages down, and the loop waits for each page's fetch.
				Game_Run.Play(8, Game_Run.Tap(299, 530));
				Game_Run.Until(() => Scores.Got_Scores(1, page) && !Scores.Getting_Scores);
			}
			Assert.Equal(19, Scores.Get_Ranked_Score(1, 18).rank);
			Assert.Equal(14, Scores.Get_Ranked_Score(1, 13).rank);

			// Left and right change the level.
			Game_Run.Play(8, Game_Run.Tap(1196 - 116, 360));
			Assert.Equal(2, Menus.currently_selected_level);
			Game_Run.Play(8, Game_Run.Tap(120, 360));
			Assert.Equal(1, Menus.currently_selected_level);
			Game_Run.Until(() => Scores.Got_Scores(1, 0) && !Scores.Getting_Scores);
			Game_Run.Play(2);

			// A local best better than the server's is re-posted; the local button then jumps
			// to the player's page.
			Scores.Add_Score(1, 0, 3150, "Me");
			Game_Run.Until(() => !Scores.Posting_Score);
			Game_Run.New_Server();
			for (int i = 1; i <= 40; i++)
				Seed(2, "P" + i, 100 * i, "other" + i);
			Scores.update_ranks = true;
			Game_Run.Show(STATES.SCORES);
			Game_Run.Until(() => Scores.Get_Player_Rank(1).rank == 32 && !Scores.Posting_Score && !Scores.Getting_Scores);
			Game_Run.Play(2);
			// (299, 655) is the local button, which jumps to the page holding rank 32 as given by
			// Page_For_Rank.
			Game_Run.Play(8, Game_Run.Tap(299, 655));
			Game_Run.Until(() => Scores.Got_Scores(1, Scores.Page_For_Rank(32)) && !Scores.Getting_Scores);
			Assert.Equal("Me", Scores.Get_Ranked_Score(1, 31).name);
			Game_Run.Play(8, Game_Run.BACK);

			// A re-post that lands after the fetch was stopped still asks for the rank again.
			Scores.Get_Scores(8, 0);
			Scores.Post_Score(8, 2500, "Rita", true);
			Scores.Stop_Current_Get();
			Game_Run.Until(() => !Scores.Posting_Score && !Scores.Getting_Scores);
			Assert.Equal(1, Scores.Get_Player_Rank(8).rank);
		}

		[Fact]
		public void With_the_server_down_scores_show_the_connection_error_and_a_post_the_posting_error()
		{
			Game_Run.New_Server();
			// With the server stopped, every request fails: the scores screen shows the connection
			// error with lastError UNKNOWN, and a name entry ends on the posting-error screen.
			Game_Run.server.Stop();
			Menus.currently_selected_level = 7;
			Scores.new_score = -1;
			Scores.update_ranks = true;
			string screen = Game_Run.Screen(() => {
				Game_Run.Show(STATES.SCORES);
				Game_Run.Until(() => !Scores.Getting_Scores);
				Game_Run.Play(3);
			});
			Assert.Contains("text: " + Translation.Get_Translation("ERROR_CONNECTING").Substring(0, 8), screen);
			Assert.Equal(Errors.UNKNOWN, TheOnline.instance.lastError);
			Game_Run.Play(8, Game_Run.BACK);
			Assert.Equal(STATES.MAIN_MENU, Menus.current_state);

			string post = Name_Entry(7, 6000, "Carol");
			Assert.Equal(STATES.ERROR_POST, Menus.current_state);
			Assert.Contains("text: " + Translation.Get_Translation("ERROR_POSTING").Substring(0, 8), post);
			// Leaves a running server for the next test.
			Game_Run.New_Server();
		}

		/// <summary>
		/// Starts an HttpListener on a free local port. Its background thread answers request n
		/// with replies[n], repeats the last reply once they run out, and counts the requests.
		/// Closing the listener in finally makes GetContext throw, which ends the thread through
		/// the empty catch, and the finally also restores the server prefix.
		/// </summary>
		static GetScores Get_From(int expected_requests, params string[] replies)
		{
			int port = Game_Run.Free_Port();
			System.Net.HttpListener garbage = new System.Net.HttpListener();
			garbage.Prefixes.Add("http://127.0.0.1:" + port + "/");
			garbage.Start();
			int requests = 0;
			GetScores get = new GetScores(1, 0, 18);
			new Thread(() => {
				try
				{
					for (;;)
					{
						System.Net.HttpListenerContext context = garbage.GetContext();
						byte[] body = System.Text.Encoding.ASCII.GetBytes(replies[System.Math.Min(requests++, replies.Length - 1)]);
						context.Response.OutputStream.Write(body, 0, body.Length);
						context.Response.Close();
					}
				}
				catch (System.Exception)
				{
				}
			}) { IsBackground = true }.Start();
			try
			{
				TheOnline.instance.serverPrefix = "http://127.0.0.1:" + port + "/";
				TheOnline.instance.resetError();
				get.process();
				Game_Run.Until(() => get.completed);
				Assert.Equal(expected_requests, requests);
				return get;
			}
			finally
			{
				garbage.Close();
				TheOnline.instance.serverPrefix = Game_Run.prefix;
			}
		}

		[Fact]
		public void A_malformed_reply_is_an_error_retried_until_it_gives_up()
		{
			string id = Game_Run.New_Server();
			// A reply that isn't the expected XML counts as an error. The request is tried
			// maxRetries times, fails with UNKNOWN, and the device ID is kept.
			GetScores get = Get_From(TheOnline.instance.maxRetries, "<html>not a response");
			Assert.False(get.succeeded);
			Assert.Equal(Errors.UNKNOWN, get.errorCode);
			Assert.Equal(id, TheOnline.instance.deviceID);

			// A retried request reads only its own reply.
			get = Get_From(2, "<response><result>600</result></response>", "<response><result>0</result><highscores /></response>");
			Assert.True(get.succeeded);
		}

		[Fact]
		public void A_banned_device_posts_nothing()
		{
			string id = Game_Run.New_Server();
			Game_Run.server.Ban(id);
			TheOnline.Open(Game_Run.prefix);
			// Once the device is banned, a post and a level log are started and thirty frames
			// pass. Neither request completes, and the server logs nothing.
			Game_Run.Until(() => TheOnline.instance.banned);

			PostHighScore post = new PostHighScore("Dave", 3, 777, "EN");
			post.process();
			LevelLog log = new LevelLog(3, 7.5f);
			log.process();
			for (int i = 0; i < 30; i++)
			{
				Game_Run.Frame();
				Thread.Sleep(3);
			}
			Assert.False(post.completed);
			Assert.False(log.completed);
			Assert.Empty(Game_Run.server.logs);
			Game_Run.New_Server();
		}

		[Fact]
		public void Level_log_and_device_replacement_reach_their_services()
		{
			string id = Game_Run.New_Server();
			// Times go with a decimal point whatever the device's number format.
			System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo comma = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			System.Globalization.CultureInfo.CurrentCulture = comma;
			LevelLog log = new LevelLog(3, 12.5f);
			PostHighScore post = new PostHighScore("Dave", 3, 77.5f, "EN");
			try
			{
				log.process();
				post.process();
				Game_Run.Until(() => log.completed && post.completed);
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
			Assert.True(log.succeeded);
			// The server's log line shows 12.5 with a point, and the posted 77.5 comes back
			// unchanged in the reply.
			Assert.Equal(new[] { "level=3 time=12.5 id=" + id }, Game_Run.server.logs);
			Assert.Equal(77.5f, post.response.player.time);

			// ReplaceDeviceID fetches a new ID in the background and writes it to online.xml.
			TheOnline.instance.ReplaceDeviceID();
			Game_Run.Until(() => TheOnline.instance.deviceID != id);
			Assert.Contains(TheOnline.instance.deviceID, File.ReadAllText("/Documents/online.xml"));
		}
	}
}
