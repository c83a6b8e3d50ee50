/*
 * Holds saved settings and progress in static fields, persists them to one binary file, and drives
 * the online leaderboard. Init must run first, because it creates the per-level arrays and the
 * post queue. A leaderboard request goes through Get_Scores: when the player's rank for the level
 * is unknown, Get_Around fetches it first, and its handler reconciles local and server best times
 * before calling Get_Scores again, whose handler stores rows through Update_Ranks. One fetch runs
 * at a time, tracked by get_scores and the get_ fields, while score posts wait in a queue.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;

namespace First {
	public sealed class Scores {
		private static readonly Scores _instance = new Scores();
		public static Scores instance {
			get {
				return _instance;
			}
		}


		private Scores () {
		}

		/*
		================================================================
		Constants and Statics
		================================================================
		*/
		public const int MAX_LEVELS = 12;
		public const int MAX_TROPHIES = 12;
		public const int MAX_TUTORIALS = 16;
		public const int MAX_SCORES = 1;
		public const int TOP_RANKS = 3;
		public const int RANKS_PER_PAGE = 5;
		public const int PAGES_PER_REQUEST = 3;
		public static bool cheat_on = false;
		/// <summary>
		/// Sets every level's zone status to 0 (2 when cheat_on), then level 0 to 1, and fills each
		/// score slot with -1, which the comparisons treat as no score. A successful Load
		/// overwrites these.
		/// </summary>
		public static void Init()
		{
			for (int i=0 ; i<MAX_LEVELS; ++i) {
				AppMain.Zone_Status(i, true, 0);
				if (cheat_on) { AppMain.Zone_Status(i, true, 2); }
				for (int j=0 ; j<MAX_SCORES ; ++j) {
					scores[i, j] = new Score();
					scores[i, j].score = -1;
					scores[i, j].name = "The computer";
				}
			}
			AppMain.Zone_Status(0, true, 1);
			top_list = new HighscoreList[MAX_LEVELS];
			around_list = new Online.highscore[MAX_LEVELS];
			current_list = new HighscoreList[MAX_LEVELS];
			top_list_loaded = new bool[MAX_LEVELS];
			around_list_loaded = new bool[MAX_LEVELS];
			post_queue = new Queue<PostTask> (16);
		}


		/// <summary>
		/// One fetched window of rows: start_index is the zero-based position asked for first and
		/// request_length the count asked; fewer rows back than asked means the board ends inside
		/// it.
		/// </summary>
		private struct HighscoreList {
			public int start_index;
			public int request_length;
			public List<Online.highscore> highscores;
		}


		private struct PostTask {
			public Online.PostHighScore score;
			public bool retro_post;
		}


		private struct Score {
			public int score;
			public string name;
		}




		/*
		================================================================
		Save data
		================================================================
		*/
		private static int _music = 100;
		public static int music {
			get { return _music; }
			set { _need_to_save = true; _music = value; }
		}

		/// <summary>
		/// Twelve entries, matching MAX_TROPHIES, since Save and Load walk exactly that many.
		/// </summary>
		private static int[] _trophies = { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
		private static int[] _tutorials = new int[MAX_TUTORIALS];
		private static Score[,] scores = new Score[MAX_LEVELS, MAX_SCORES];
		private static Online.highscore[,] online_scores = new Online.highscore[MAX_LEVELS, 25];
		private static int last_score_entry = 0;

		private static int _new_score = -1;
		public static int new_score {
			get { return _new_score; }
			set { _need_to_save = true; _new_score = value; }
		}
		private static bool _need_to_save = false;
		public static bool need_to_save { get { return _need_to_save; } }
		public static int last_score { get { return last_score_entry; } }

		private static int _language = 0;
		public static int language {
			get { return _language; }
			// Also switches Translation.elected_language to the entry at this index, so value must
			// index Translation.languages.
			set {
				_need_to_save = true; _language = value;
				Translation.elected_language = Translation.languages[_language];
			}
		}



		public static int Get_Score (int level, int position) {
			return scores [level, position].score;
		}

		public static string Get_Name(int level, int position) {
			return scores [level, position].name;
		}

		public static int Get_Trophy (int trophy) {
			return _trophies [trophy];
		}

		public static void Set_Trophy (int trophy, int amount) {
			_trophies [trophy] = amount;
			_need_to_save = true;
		}

		public static int Get_Tutorial (int tutorial) {
			return _tutorials [tutorial];
		}

		/// <summary>
		/// This does not mark the data dirty, so a change reaches the file only with the next Save.
		/// </summary>
		public static void Set_Tutorial (int tutorial, int amount) {
			_tutorials [tutorial] = amount;
		}



		/// <summary>
		/// Scores are times, so lower is better. Position is 0 when score beats the stored time or
		/// none is stored (negative), else -1; stored 90 with score 85 gives 0, while score 95
		/// gives -1 and, with post_if_bad, is still posted under the stored name.
		/// </summary>
		public static int Check_Score (int level, int score, bool post_if_bad) {
			int position = -1;
			for (int i=0; i<MAX_SCORES; ++i)
			{
				if (score < scores[level, i].score || scores[level, i].score < 0) {
					position = i;
					System.Console.WriteLine (score.ToString() + " is position " + position.ToString());
					break;
				}
			}
			if (position == -1) {
				if (post_if_bad) {
					Post_Score (level, score, null);
				}
			}
			return position;
		}

		public static void Add_Score (int level, int position, int score, string name) {
			last_score_entry = 0;
			// only one score per level at the mo
			scores [level, 0].score = score;
			scores [level, 0].name = name;

			Post_Score (level, score, name);
			Save ();
		}



		public static bool Getting_Scores {
			get { return (get_scores != null); }
		}

		public static bool Get_Score_Success {
			get; private set;
		}

		/// <summary>
		/// Positions are zero-based and (position - 3) / 5 truncates toward zero, so positions 0 to
		/// 17 fall in pages 0 to 2 and come from the top list once loaded; position 20 gives page 3
		/// and must lie in the current window. Anything not fetched yields a default highscore.
		/// </summary>
		public static Online.highscore Get_Ranked_Score (int level, int position) {
			int page = (position-TOP_RANKS) / RANKS_PER_PAGE;
			if (page < PAGES_PER_REQUEST && top_list_loaded[level]) {
				if (top_list[level].highscores.Count > position) {
					return top_list[level].highscores [position];
				}
			}
			else if (position >= current_list[level].start_index &&
			         position < (current_list[level].start_index + current_list[level].request_length))
			{
				int index = position - current_list [level].start_index;
				if (index < current_list [level].highscores.Count) {
					return current_list[level].highscores[index];
				}
			}
			return new Online.highscore();
		}

		/// <summary>
		/// Forgets the fetched rows and the player's rank, so the next Get_Scores starts again with
		/// Get_Around and page 0.
		/// </summary>
		public static void Clear_Retrieved_Scores (int level) {
			top_list_loaded [level] = false;
			around_list_loaded [level] = false;
			around_list [level].rank = 0;
			around_list [level].isPlayer = false;
			current_list [level].start_index = 0;
			current_list [level].request_length = 0;
			current_list [level].highscores = null;
		}

		/// <summary>
		/// Pages 0 to 2 are covered by the top list; a later page counts as fetched when its first
		/// position, page * 5 + 3 (page 4 gives 23), lies in the current window.
		/// </summary>
		public static bool Got_Scores (int level, int page) {
			if (page < PAGES_PER_REQUEST && top_list_loaded[level]) {
				return true;
			}
			else {
				int first = page * RANKS_PER_PAGE + TOP_RANKS;
				if (first >= (current_list [level].start_index) &&
				    first < (current_list [level].start_index + current_list [level].request_length))
				{
					return true;
				}
				return false;			
			}
		}

		/// <summary>
		/// Rank is one-based: ranks 1 to 8 map to page 0 (the top three plus five), 9 to 13 to page
		/// 1; rank 14 gives (14 - 4) / 5 = 2.
		/// </summary>
		public static int Page_For_Rank (int rank) {
			if (rank <= TOP_RANKS) { return 0; }
			return (rank - 1 - TOP_RANKS) / RANKS_PER_PAGE;
		}

		public static bool Attempted_Player_Rank (int level) {
			return around_list_loaded [level];
		}

		public static Online.highscore Get_Player_Rank (int level) {
			return around_list [level];
		}

		public static bool Got_End_Page (int level) {
			if (top_list_loaded [level]) {
				if (top_list[level].highscores.Count < top_list[level].request_length) {
					return true;
				}
			}
			if (current_list [level].highscores != null) {
				if (current_list[level].highscores.Count < current_list[level].request_length) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Takes the last row index of a short list, the current window winning over the top list,
		/// and turns it into a page; a window at 23 holding 4 rows gives end rank 26 and page (26 -
		/// 3) / 5 = 4.
		/// </summary>
		public static int Get_End_Page (int level) {
			int end_rank = 0;
			if (top_list_loaded [level]) {
				if (top_list[level].highscores.Count < top_list[level].request_length) {
					end_rank = top_list[level].highscores.Count - 1;
				}
			}
			if (current_list [level].highscores != null) {
				if (current_list[level].highscores.Count < current_list[level].request_length) {
					end_rank = (current_list[level].highscores.Count - 1 + current_list[level].start_index);
				}
			}
			int end_page = (end_rank - TOP_RANKS) / RANKS_PER_PAGE;
			return end_page;
		}

		public static void Stop_Current_Get () {
			if (Getting_Scores) { Kill_Get (get_scores); }
		}


		/// <summary>
		/// Aborts the transaction if unfinished and clears get_scores only when it is the tracked
		/// one, which makes Getting_Scores false.
		/// </summary>
		static void Kill_Get (Online.Transaction getter) {
			getter.OnCompleteEvent -= Handle_Get_Event;
			if (!getter.concluded) {
				getter.abort ();
			}
			if (getter == get_scores) { get_scores = null; }
		}

		private static Online.Transaction get_scores = null;
		private static bool[] top_list_loaded;
		private static bool[] around_list_loaded;
		private static HighscoreList[] top_list;
		private static Online.highscore[] around_list;
		private static HighscoreList[] current_list;

		private static int get_level = 0;
		private static int get_index = 0;
		private static int get_count = 0;
		private static int get_page = 0;


		/*
		================================================================
		Post scores
		================================================================
		*/
		public static bool Posting_Score {
			get { return (post_score != null); }
		}


		public static bool Post_Score_Success {
			get; private set;
		}


		private static Online.PostHighScore post_score = null;
		private static bool post_retro = false;
		private static Queue<PostTask> post_queue;


		/// <summary>
		/// A running fetch is killed first, clearing get_scores, so a request always follows.
		/// Without a loaded top list the page is forced to 0. Page 0 asks for 18 rows from position
		/// 0; pages 1 and 2 start at page * 5 + 3; later pages start one page earlier, so page 5
		/// asks for 15 rows from 23. Server levels are one-based, hence level + 1.
		/// </summary>
		public static void Get_Scores (int level, int page) {
			if (Getting_Scores) {
				Kill_Get (get_scores);
			}
			if (!Getting_Scores) {
				int index;
				int length = (PAGES_PER_REQUEST * RANKS_PER_PAGE);
				if (!top_list_loaded [level]) { page = 0; }
				if (page == 0) {
					index = 0;
				}
				else if (page > PAGES_PER_REQUEST-1) {
					index = (page-1) * RANKS_PER_PAGE + TOP_RANKS;
				}
				else {
					index = page * RANKS_PER_PAGE + TOP_RANKS;
				}
				if (index == 0) { length += TOP_RANKS; }
				get_page = page;
				get_level = level;
				get_count = length;
				get_index = index;
				if (!around_list_loaded [level]) {
					Get_Around (level);
				}
				else {
					get_scores = new Online.GetScores(level + 1, index, length);
					get_scores.OnCompleteEvent += Handle_Get_Event;
					get_scores.process();
					update_ranks = false;
				}
			}
		}


		public static void Get_Around (int level) {
			get_scores = new Online.GetScoresAroundMe(level + 1, 0, 1);
			get_level = level;
			get_count = 1;
			get_index = -1;
			get_scores.OnCompleteEvent += Handle_Get_Around_Event;
			get_scores.process();
			update_ranks = false;
		}


		/// <summary>
		/// The integer score goes out as float seconds with the uppercased language; a null name
		/// falls back to the stored local name. A retro post's success triggers a rank refetch.
		/// </summary>
		public static void Post_Score (int level, int score, string name, bool retro = false) {
			float seconds = score;
			string language = Translation.elected_language.ToUpper ();
			if (name == null) {
				name = scores [level, 0].name;
			}
			PostTask new_task = new PostTask();

			new_task.score = new Online.PostHighScore (
				name, level + 1, seconds, language);
			new_task.retro_post = retro;
			post_queue.Enqueue (new_task);

			Check_Post_Queue ();
		}


		/// <summary>
		/// Starts the next queued post only when none is in flight; Handle_Post_Event clears
		/// post_score and calls this again, draining the queue in order.
		/// </summary>
		static bool Check_Post_Queue () {
			if (!Posting_Score && post_queue.Count > 0)
			{
				PostTask task = post_queue.Dequeue ();
				post_score = task.score;
				post_retro = task.retro_post;
				post_score.OnCompleteEvent += Handle_Post_Event;
				post_score.process();
				return true;
			}
			return false;
		}



		/// <summary>
		/// Reads the get_ fields set by the request that just finished. Rows ranked below 24 are
		/// also copied to online_scores at rank - 1. A window from index 0 becomes the top list and
		/// marks it loaded; any other replaces the current window.
		/// </summary>
		public static void Update_Ranks (List<Online.highscore> ranks) {
			int level = get_level;
			HighscoreList new_ranks;
			if (get_index == 0) { top_list_loaded[level] = true; }
			new_ranks.start_index = get_index;
			new_ranks.request_length = get_count;
			new_ranks.highscores = new List<Online.highscore> (get_count);
			for (int i=0 ; i<ranks.Count ; ++i) {
				if (ranks[i].rank < 24)
				{
					online_scores[level, ranks[i].rank - 1] = ranks[i];
				}
				new_ranks.highscores.Add(ranks[i]);
			}
			if (get_index == 0) {
				top_list [level] = new_ranks;
			}
			else {
				current_list [level] = new_ranks;
			}
		}






		/*
		================================================================
		Save and load
		================================================================
		*/
		public static bool update_ranks = false;
		public static int update_index = 0;
		/// <summary>
		/// Row texture size and font index used by FontManager.Create_Score_Texture; font 3 is the
		/// 45-point small message font.
		/// </summary>
		public static int SCORE_TEX_WIDTH = 540;
		public static int SCORE_TEX_HEIGHT = 50;
		public static int SCORE_TEX_FONT = 3;
		/// <summary>
		/// Serialises into memory, then copies to the file, which FileMode.Create truncates. Order
		/// is music, language, twelve zone statuses, a score and name per level, twelve trophies
		/// and sixteen tutorials, exactly as Load reads it. The dirty flag clears only on success;
		/// a failure shows the error state and forces a redraw.
		/// </summary>
		public static void Save () {
			try {
				Console.Write ("saving status ");
				FileStream file = new FileStream ("/Documents/fuel.dat", FileMode.Create);
				MemoryStream memoryStream = new MemoryStream ();
				BinaryWriter stream = new BinaryWriter (memoryStream);
				stream.Write (_music);
				stream.Write (_language);
				for (int i=0 ; i<MAX_LEVELS ; ++i) {
					int quality = AppMain.Zone_Status (i, false, 0);
					stream.Write (quality);
				}
				for (int i=0 ; i<MAX_LEVELS ; ++i) {
					for (int j=0 ; j<MAX_SCORES ; ++j) {
						stream.Write (scores [i, j].score);
						stream.Write (scores [i, j].name);
					}
				}
				for (int i=0 ; i<MAX_TROPHIES ; ++i) {
					stream.Write (_trophies [i]);
				}
				for (int i=0 ; i<MAX_TUTORIALS ; ++i) {
					stream.Write (_tutorials [i]);
				}
				memoryStream.WriteTo (file);
				memoryStream.Close ();
				stream.Close ();
				file.Close ();
				memoryStream.Dispose ();
				file.Dispose ();

				_need_to_save = false;
			} catch (Exception ex) {
				Console.WriteLine (ex.Message);
				Menus.current_state = STATES.ERROR;
				AppMain.Force_Redraw ();
			}
		}

		/// <summary>
		/// A zone status outside 0 to 2 becomes 2. Any exception, such as a missing or short file
		/// or a bad language index, leads to Save writing the current values, some possibly already
		/// loaded. first_time_played is cleared only when every field was read.
		/// </summary>
		public static void Load () {
			FileStream file = null;
			try {
				file = new FileStream ("/Documents/fuel.dat", FileMode.Open);
				BinaryReader stream = new BinaryReader (file);
				Console.Write ("loading status ");
				_music = stream.ReadInt32 ();
				_language = stream.ReadInt32 ();
				Translation.elected_language = Translation.languages [_language];
				Console.WriteLine (" music volume " + _music.ToString() + " and language " + _language.ToString ());
				for (int i=0 ; i<MAX_LEVELS ; ++i) {
					int quality = stream.ReadInt32 ();
					if (quality > 2 || quality < 0) { quality = 2; }
					AppMain.Zone_Status (i, true, quality);
					Console.Write (" (" + i.ToString () + ")= " + quality.ToString());
				}
				for (int i=0 ; i<MAX_LEVELS ; ++i) {
					for (int j=0 ; j<MAX_SCORES ; ++j) {
						scores [i, j].score = stream.ReadInt32 ();
						scores [i, j].name = stream.ReadString ();
					}
				}
				for (int i=0 ; i<MAX_TROPHIES ; ++i) {
					_trophies [i] = stream.ReadInt32 ();
				}
				for (int i=0 ; i<MAX_TUTORIALS ; ++i) {
					_tutorials [i] = stream.ReadInt32 ();
				}
				stream.Close ();
				file.Close ();
				Menus.first_time_played = false;
			}
			catch (Exception ex) {
				// The file is closed first, so that Save can write it anew.
				if (file != null) { file.Close (); }
				Console.WriteLine (ex.Message);
				Console.WriteLine ("No save data file. New data file created");
				Save ();
			}
		}


		/*
		================================================================
		Callbacks
		================================================================
		*/
		static void Handle_Post_Event (object obj, EventArgs args) {
			Online.PostHighScore post_return = (Online.PostHighScore)obj;
			// A retro post for the level currently being browsed cancels the running fetch, if
			// one is still running, because the rank is refetched below once the post succeeds.
			if (post_return.m_level == get_level+1 && post_retro && get_scores != null) {
				Kill_Get (get_scores);
			}
			if (post_return.succeeded) {
				Console.WriteLine ("post success, " + post_retro.ToString ());
				Post_Score_Success = true;
				// Clearing the flag makes the next list request refetch the player's rank, now
				// reflecting the posted time.
				if (post_retro) {
					around_list_loaded [post_return.m_level - 1] = false;
				}

				if (post_return.m_level == get_level+1 && post_retro) {
					Get_Around (get_level);
				}
			}
			else {
				Console.WriteLine ("post fail");
				Post_Score_Success = false;
			}
			post_score.OnCompleteEvent -= Handle_Post_Event;
			post_score = null;
			Check_Post_Queue ();
		}


		/// <summary>
		/// Success or not, the transaction is killed afterwards, freeing the slot for the next
		/// fetch.
		/// </summary>
		static void Handle_Get_Event (object obj, EventArgs args) {
			Online.GetScores returnval = (Online.GetScores)obj;
			if (returnval.succeeded) {
				Online.GetScores.Response response = returnval.response;
				Update_Ranks (response.highscores);
				Console.WriteLine ("get success");
				Get_Score_Success = true;
			}
			else {
				Console.WriteLine ("get fail {0}:{1}", Online.TheOnline.instance.lastError, Online.TheOnline.instance.lastErrorString);
				Get_Score_Success = false;
				if (Online.TheOnline.instance.lastError == Online.Errors.UNKNOWN)
				{
					Console.WriteLine ("no internets!");
				}
			}
			Kill_Get (get_scores);
		}


		/// <summary>
		/// The rank counts as attempted before the result is checked; NOT_FOUND is treated as
		/// success with rank 0, while other errors unmark it so a later Get_Scores retries.
		/// </summary>
		static void Handle_Get_Around_Event (object obj, EventArgs args) {
			Online.GetScoresAroundMe returnval = (Online.GetScoresAroundMe)obj;
			around_list_loaded [get_level] = true;
			if (returnval.succeeded) {
				Online.GetScoresAroundMe.Response response = returnval.response;
				around_list [get_level] = response.highscores [0];
				Console.WriteLine ("got rank for level {0}, {1}", get_level, (int)around_list[get_level].rank);
				Get_Score_Success = true;
			}
			else {
				if (returnval.errorCode == Online.Errors.NOT_FOUND) {
					around_list [get_level].rank = 0;
					around_list [get_level].isPlayer = false;
					Get_Score_Success = true;
				}
				else {
					Get_Score_Success = false;
					around_list_loaded [get_level] = false;
					Online.Errors error = returnval.errorCode;
				}
			}
			// Lower time wins: local 95 against server 120 reposts 95 as a retro post and returns,
			// leaving further fetching to the post handler; local -1 against server 120 at rank 40
			// adopts 120 and the server name. Otherwise the stored page is requested.
			if (Get_Score_Success) {
				Console.WriteLine ("{0}, {1}", around_list[get_level].time, (float)scores[get_level, 0].score);
				if (scores[get_level, 0].score > 0)
				{
					if ((int)around_list[get_level].rank == 0 ||
					    around_list[get_level].time > scores[get_level, 0].score)
					{
						// local score is better or server has zero, so post local score
						Post_Score (get_level, scores[get_level, 0].score, scores[get_level, 0].name, true);
						Console.WriteLine ("got a better one!");
						return;
					}
				}
				if ((int)around_list[get_level].rank > 0)
				{
					if (around_list[get_level].time < scores[get_level, 0].score
					    || scores[get_level, 0].score <= 0)
					{
						// server high score is better
						scores[get_level, 0].score = (int)around_list[get_level].time;
						scores[get_level, 0].name = around_list[get_level].name;
						Console.WriteLine ("better on server, use that!");
					}
				}
				Kill_Get (get_scores);
				Get_Scores (get_level, get_page);
			}
			else {
				Kill_Get (get_scores);
			}
		}
	}
}
