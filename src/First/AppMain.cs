/*
 * Entry point and frame loop for a PlayStation Mobile game that sets up its subsystems in a fixed
 * order and then runs logic, online ticking and GameEngine2D rendering once per frame. The
 * subsystems are shared as static fields, and the Menus.current_state value decides whether the
 * game or the menus get each frame's update. Twelve Zone objects hold per-level settings, and
 * their status values are advanced as levels are finished. Other classes reach back into this
 * class through Zone_Complete, Zone_Status and Force_Redraw.
 */
using System;
using System.Threading;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;


namespace First
{
	public class AppMain
	{
        public const bool ALL_LEVELS = false;
        public const bool BLOCK_LOAD = false;
        public const bool SWIPE_ALLOWED = true;
    	public static Sprites sprites = new Sprites();
    	private static Sounds sounds = new Sounds();
    	private static Fonts fonts = new Fonts();
    	private static Menus menus = new Menus();
        private static Bounce bounce = new Bounce();
    	private static Game game = new Game();
    	/// <summary>
    	/// Holds exactly twelve entries, indexed 0 to 11 by Zone.current_zone; every slot stays
    	/// null until Setup_Zones runs, so nothing may read a zone before that.
    	/// </summary>
    	public static Zone[] zone = new Zone[12];
    	private static Sony sony = new Sony();
    	/// <summary>
    	/// Set to 1196 by 720 in Initialise and passed to Joypad.Init; they stay 0 until then.
    	/// </summary>
    	public static int width = 0;
    	public static int height = 0;

    	public static void Main(string[] args)
    	{
    		// Initialise must finish before the loop, because the loop's first Update dereferences
    		// the zones and subsystems it creates.
    		Initialise();
			try
			{
				// Runs until a ThreadAbortException leaves it. The order is system events, online
				// tick, game or menu logic, then the GameEngine2D update and render, with fonts
				// updated after the scene render and before the buffer swap, and PostSwap last.
				for (;;)
				{
					Sce.PlayStation.Core.Environment.SystemEvents.CheckEvents();
					Online.TheOnline.instance.tick();
					Update();
					sony.Update();
                    Director.Instance.Update();
                    Director.Instance.Render();
                    fonts.Update();
					Director.Instance.GL.Context.SwapBuffers();
					Director.Instance.PostSwap();
				}
			}
			catch (ThreadAbortException e)
			{
				Console.WriteLine("ThreadAbort: {0}", e.Message);
				// Cancels the abort so the shutdown calls below run instead of the thread ending
				// at the end of the catch.
				Thread.ResetAbort();
			} 
            Director.Terminate ();
			Online.TheOnline.instance.Term();
      	}

    	private static GraphicsContext graphics;
		
		/// <summary>
		/// State seen on the previous frame; Update compares it with the current state to detect
		/// transitions.
		/// </summary>
		private static STATES old_state;

    	public static void Initialise()
    	{
            Console.WriteLine("About to create graphics context");
            width = 1196;
            height = 720;
            // The context must exist first, because sprites, sony and fonts all receive it.
            graphics = new GraphicsContext();
            Console.WriteLine("graphics context created");
            sprites.Init (graphics);
            sony.Init(graphics);
            Console.WriteLine("graphics load has completed");
            sprites.Blit ();
            Translation.Init();
            Console.WriteLine("translation system has completed");
            sprites.Blit ();
    		// Needs sony.Init done beforehand, since the x and y scalers are read from sony here.
    		fonts.Init(graphics, sony.x_scaler, sony.y_scaler, sony);
    		Console.WriteLine("fonts load has completed");
            sprites.Blit ();
    		Joypad.Init(width, height);
    		Console.WriteLine("joypad initialised");
            sprites.Blit ();
    		sounds.Init();
    		Console.WriteLine("music load has completed");
            sprites.Blit ();
            // Menus and then game are built from the objects set up above, and game also takes
            // menus, so these two calls must stay after the rest and in this order.
            menus.Init(sprites, fonts, sounds, sony);
    		Console.WriteLine("music load has completed");
            sprites.Blit ();
            game.Init(sprites, fonts, menus, sounds, sony);
    		Console.WriteLine("game init has completed");
            sprites.Blit ();
			Menus.current_state = STATES.STARTUP;
			sounds.Music_Load(Sounds.TUNE_0);
			// Music starts silent; the real volume is applied from Scores.music only after Scores
			// has been initialised and possibly loaded.
			sounds.Music_Volume(0);
    		Console.WriteLine("music load has completed");
            sprites.Blit ();
    		menus.Redraw();
    		Console.WriteLine("menu redraw has completed");
            sprites.Blit ();
            bounce.Init();
    		Console.WriteLine("bounce init has completed");
            sprites.Blit ();
            // Zones are built here, so the zone[0].status write below depends on this call coming
            // first.
            Setup_Zones();
    		Console.WriteLine("setup zones has completed");
            sprites.Blit ();
            Scores.Init();
    		Console.WriteLine("scores init has completed");
            sprites.Blit ();
            old_state = Menus.current_state;
            Zone.current_zone = 0;
            // The first zone is given status 1 before saved scores are loaded, so Scores.Load runs
            // after this default is set.
            zone[0].status = 1;
            if (Scores.cheat_on == false)
            {
            	Scores.Load();
            }
            if (width == -9002)
            {
            	for (int i = 0; i < 12; i++)
            	{
            		zone[i].status = 2;
            	}
            }
            sounds.Music_Volume(Scores.music);
            Console.WriteLine("Initialize has completed");
            sprites.Blit ();
            // The scores server address comes from the SCORES_SERVER environment variable, with a
            // built-in default used when it is unset.
            Online.TheOnline.Open (System.Environment.GetEnvironmentVariable("SCORES_SERVER") ?? "http://scores.example/fuel/");
    	}

		/// <summary>
		/// One frame of logic: input is read first, then either the game (while in PLAY) or the
		/// menus update. The game receives the state and screen by reference and may change them.
		/// </summary>
		public static void Update()
    	{
            Joypad.Update();
    		if (Menus.current_state == STATES.PLAY)
    		{
                game.Update(ref Menus.current_state, ref Menus.current_screen);
    		}
    		else
    		{
    			menus.Update();
    		}
            // Fires only on the frame the state changes into PLAY. For example, if the menus
            // switch to PLAY, this frame loads the current zone and restarts; next frame old_state
            // is already PLAY, so the restart is not repeated.
            if (Menus.current_state != old_state && Menus.current_state == STATES.PLAY)
            {
                game.Set_Zone(zone[Zone.current_zone]);
                game.Restart();
            }
            if (Menus.current_state != old_state && Menus.current_state == STATES.CREDITS)
            {
                menus.Credits();
            }
            // Recording the state last means each transition is seen exactly once, whichever of
            // the two updates caused it.
            old_state = Menus.current_state;
    	}

    	public static void Render()
    	{
            // Clear the screen
            graphics.SetClearColor(0, 0, 0, 0xff);
            graphics.Clear();
            // Present the screen
            graphics.SwapBuffers ();
    	}

    	/// <summary>
    	/// Marks the current zone with status 2 and gives the next zone status 1 only if it still
    	/// has status 0. For example, finishing zone 3 sets zone 3 to 2 and zone 4 from 0 to 1,
    	/// while a zone 4 already at 2 is left alone. Zone 11 has no successor.
    	/// </summary>
    	public static void Zone_Complete()
    	{
            zone[Zone.current_zone].status = 2;
            if (Zone.current_zone < 11)
            	if (zone[Zone.current_zone + 1].status == 0)
                	zone[Zone.current_zone + 1].status = 1;
    	}
    	
    	/// <summary>
    	/// Reads a zone's status and, when set_it is true, first overwrites it with num. Any index
    	/// above 11 returns 0 without touching the array.
    	/// </summary>
    	public static int Zone_Status(int _zone, bool set_it = false, int num = 0)
    	{
    	    if (_zone > 11) return 0;
    	    if (set_it)
				zone[_zone].status = num;
    	    return zone[_zone].status;
    	}

    	public static void Force_Redraw()
    	{
    		menus.Redraw();
    	}

    	/// <summary>
    	/// Builds all twelve zones with their constructor values, bar settings, per-colour ranges
    	/// and powerup entries. In every zone here, the third constructor argument equals the
    	/// number of Set_Minimax calls that follow: 2 for zone 0, 3 for zones 1–2, 4 for zones 3–5,
    	/// 5 for zones 6–8 and 6 for zones 9–11. A change to one of these should be checked against
    	/// the other.
    	/// </summary>
    	public static void Setup_Zones()
    	{
    	    // Set up zones.
    	    // 0
    	    zone[0] = new Zone(0.02f, 0.02f, 2, 0.1f, 1f, 2f);
    	    // Takes six values, one more integer per zone; the later zones turn more of the -1 or
    	    // 0 entries into 1.
    	    zone[0].Set_Bars(-1, -1, 1, 0, -1, -1);
    	    // Each call gives one colour two bounds, and the first is never larger than the second
    	    // in any zone below.
    	    zone[0].Set_Minimax(COLOURS.GREEN, 50, 85);
    	    zone[0].Set_Minimax(COLOURS.PINK, 50, 85);

    	    // 1
    	    zone[1] = new Zone(0.3f, 0.4f, 3, 0.65f, 5f, 2f);
    	    zone[1].Set_Bars(-1, -1, 1, 0, 0, -1);
    	    zone[1].Set_Minimax(COLOURS.GREEN, 50, 75);
    	    zone[1].Set_Minimax(COLOURS.PINK, 40, 60);
    	    zone[1].Set_Minimax(COLOURS.BLUE, 65, 90);

    	    // 2
    	    zone[2] = new Zone(0.3f, 0.5f, 3, 0.6f, 5f, 2f);
    	    zone[2].Set_Bars(-1, -1, 1, 0, 0, -1);
    	    zone[2].Set_Minimax(COLOURS.GREEN, 33, 45);
    	    zone[2].Set_Minimax(COLOURS.PINK, 75, 95);
    	    zone[2].Set_Minimax(COLOURS.BLUE, 55, 67);

    	    // 3
    	    zone[3] = new Zone(0.3f, 0.5f, 4, 0.6f, 5f, 2.3f);
    	    zone[3].Set_Bars(-1, 0, 1, 0, 0, -1);
    	    zone[3].Set_Minimax(COLOURS.GREEN, 60, 80);
    	    zone[3].Set_Minimax(COLOURS.PINK, 40, 60);
    	    zone[3].Set_Minimax(COLOURS.BLUE, 45, 65);
    	    zone[3].Set_Minimax(COLOURS.ORANGE, 65, 95);
    	    // Pairs a powerup type with a number. Zones list different subsets of types, and BAD
    	    // appears in every zone that has powerups.
    	    zone[3].Set_Powerup(POWERUPS.BAD, 8);
    	    zone[3].Set_Powerup(POWERUPS.TWO, 2);
    	    zone[3].Set_Powerup(POWERUPS.THREE, 2);
    	    zone[3].Set_Powerup(POWERUPS.FOUR, 2);
    	    zone[3].Set_Powerup(POWERUPS.FIVE, 2);

    	    // 4
    	    zone[4] = new Zone(0.45f, 0.7f, 4, 0.6f, 5f, 2.5f);
    	    zone[4].Set_Bars(-1, 0, 1, 0, 0, -1);
    	    zone[4].Set_Minimax(COLOURS.GREEN, 75, 95);
    	    zone[4].Set_Minimax(COLOURS.PINK, 23, 37);
    	    zone[4].Set_Minimax(COLOURS.BLUE, 50, 72);
    	    zone[4].Set_Minimax(COLOURS.ORANGE, 55, 85);
    	    zone[4].Set_Powerup(POWERUPS.BAD, 10);
    	    zone[4].Set_Powerup(POWERUPS.PAIRS, 12);

    	    // 5
    	    zone[5] = new Zone(0.45f, 0.75f, 4, 0.68f, 6f, 2.1f);
    	    zone[5].Set_Bars(-1, 0, 1, 1, 0, -1);
    	    zone[5].Set_Minimax(COLOURS.GREEN, 30, 45);
    	    zone[5].Set_Minimax(COLOURS.PINK, 75, 90);
    	    zone[5].Set_Minimax(COLOURS.BLUE, 50, 62);
    	    zone[5].Set_Minimax(COLOURS.ORANGE, 73, 87);
    	    zone[5].Set_Powerup(POWERUPS.BAD, 10);
    	    zone[5].Set_Powerup(POWERUPS.TWO, 1);
    	    zone[5].Set_Powerup(POWERUPS.THREE, 2);
    	    zone[5].Set_Powerup(POWERUPS.FOUR, 3);
    	    zone[5].Set_Powerup(POWERUPS.FIVE, 3);
    	    zone[5].Set_Powerup(POWERUPS.PAIRS, 3);

    	    // 6
    	    zone[6] = new Zone(0.4f, 0.7f, 5, 0.6f, 6f, 2.3f);
    	    zone[6].Set_Bars(0, 0, 1, 1, 0, -1);
    	    zone[6].Set_Minimax(COLOURS.GREEN, 48, 75);
    	    zone[6].Set_Minimax(COLOURS.PINK, 38, 65);
    	    zone[6].Set_Minimax(COLOURS.BLUE, 48, 75);
    	    zone[6].Set_Minimax(COLOURS.ORANGE, 38, 65);
    	    zone[6].Set_Minimax(COLOURS.YELLOW, 62, 80);
    	    zone[6].Set_Powerup(POWERUPS.BAD, 8);
    	    zone[6].Set_Powerup(POWERUPS.PAIRS, 10);
    	    zone[6].Set_Powerup(POWERUPS.ARROWS, 8);

    	    // 7
    	    zone[7] = new Zone(0.4f, 0.67f, 5, 0.65f, 5f, 2.23f);
    	    zone[7].Set_Bars(0, 0, 1, 1, 0, -1);
    	    zone[7].Set_Minimax(COLOURS.GREEN, 35, 50);
    	    zone[7].Set_Minimax(COLOURS.PINK, 45, 60);
    	    zone[7].Set_Minimax(COLOURS.BLUE, 65, 80);
    	    zone[7].Set_Minimax(COLOURS.ORANGE, 70, 85);
    	    zone[7].Set_Minimax(COLOURS.YELLOW, 35, 50);
    	    zone[7].Set_Powerup(POWERUPS.BAD, 5);
    	    zone[7].Set_Powerup(POWERUPS.PAIRS, 8);
    	    zone[7].Set_Powerup(POWERUPS.ARROWS, 3);
    	    zone[7].Set_Powerup(POWERUPS.TWO, 1);
    	    zone[7].Set_Powerup(POWERUPS.THREE, 3);
    	    zone[7].Set_Powerup(POWERUPS.FOUR, 3);
    	    zone[7].Set_Powerup(POWERUPS.FIVE, 3);
    	    zone[7].Set_Powerup(POWERUPS.SCORE, 5);

    	    // 8
    	    zone[8] = new Zone(0.35f, 0.6f, 5, 0.62f, 5f, 2.2f);
    	    zone[8].Set_Bars(0, 0, 1, 1, 0, -1);
    	    zone[8].Set_Minimax(COLOURS.GREEN, 78, 93);
    	    zone[8].Set_Minimax(COLOURS.PINK, 72, 88);
    	    zone[8].Set_Minimax(COLOURS.BLUE, 30, 45);
    	    zone[8].Set_Minimax(COLOURS.ORANGE, 70, 85);
    	    zone[8].Set_Minimax(COLOURS.YELLOW, 50, 75);
    	    zone[8].Set_Powerup(POWERUPS.BAD, 5);
    	    zone[8].Set_Powerup(POWERUPS.PAIRS, 9);
    	    zone[8].Set_Powerup(POWERUPS.ARROWS, 3);
    	    zone[8].Set_Powerup(POWERUPS.TWO, 2);
    	    zone[8].Set_Powerup(POWERUPS.THREE, 3);
    	    zone[8].Set_Powerup(POWERUPS.FOUR, 3);
    	    zone[8].Set_Powerup(POWERUPS.FIVE, 3);
    	    zone[8].Set_Powerup(POWERUPS.SCORE, 5);
    	    zone[8].Set_Powerup(POWERUPS.BEDLAM, 5);

    	    // 9
    	    zone[9] = new Zone(0.25f, 0.5f, 6, 0.5f, 5f, 2f);
    	    zone[9].Set_Bars(0, 0, 1, 1, 1, 0);
    	    zone[9].Set_Minimax(COLOURS.GREEN, 65, 90);
    	    zone[9].Set_Minimax(COLOURS.PINK, 40, 60);
    	    zone[9].Set_Minimax(COLOURS.BLUE, 30, 65);
    	    zone[9].Set_Minimax(COLOURS.ORANGE, 50, 75);
    	    zone[9].Set_Minimax(COLOURS.YELLOW, 70, 85);
    	    zone[9].Set_Minimax(COLOURS.PURPLE, 75, 90);
    	    zone[9].Set_Powerup(POWERUPS.BAD, 4);
    	    zone[9].Set_Powerup(POWERUPS.TWO, 2);
    	    zone[9].Set_Powerup(POWERUPS.THREE, 2);
    	    zone[9].Set_Powerup(POWERUPS.FOUR, 3);
    	    zone[9].Set_Powerup(POWERUPS.PAIRS, 10);
    	    zone[9].Set_Powerup(POWERUPS.ARROWS, 2);
    	    zone[9].Set_Powerup(POWERUPS.BEDLAM, 4);
    	    zone[9].Set_Powerup(POWERUPS.SCORE, 2);
    	    zone[9].Set_Powerup(POWERUPS.FREEZE, 5);

    	    // 10
    	    zone[10] = new Zone(0.25f, 0.5f, 6, 0.5f, 5f, 2f);
    	    zone[10].Set_Bars(0, 0, 1, 1, 1, 0);
    	    zone[10].Set_Minimax(COLOURS.GREEN, 70, 90);
    	    zone[10].Set_Minimax(COLOURS.PINK, 40, 60);
    	    zone[10].Set_Minimax(COLOURS.BLUE, 65, 90);
    	    zone[10].Set_Minimax(COLOURS.ORANGE, 45, 75);
    	    zone[10].Set_Minimax(COLOURS.YELLOW, 50, 75);
    	    zone[10].Set_Minimax(COLOURS.PURPLE, 65, 85);
    	    zone[10].Set_Powerup(POWERUPS.BAD, 4);
    	    zone[10].Set_Powerup(POWERUPS.TWO, 2);
    	    zone[10].Set_Powerup(POWERUPS.THREE, 2);
    	    zone[10].Set_Powerup(POWERUPS.FOUR, 3);
    	    zone[10].Set_Powerup(POWERUPS.PAIRS, 10);
    	    zone[10].Set_Powerup(POWERUPS.ARROWS, 2);
    	    zone[10].Set_Powerup(POWERUPS.BEDLAM, 4);
    	    zone[10].Set_Powerup(POWERUPS.SCORE, 2);
    	    zone[10].Set_Powerup(POWERUPS.FREEZE, 5);

    	    // 11
    	    zone[11] = new Zone(0.6f, 0.2f, 6, 0.6f, 6f, 2.75f);
    	    zone[11].Set_Bars(0, 1, 1, 1, 1, 0);
    	    zone[11].Set_Minimax(COLOURS.GREEN, 75, 90);
    	    zone[11].Set_Minimax(COLOURS.PINK, 34, 48);
    	    zone[11].Set_Minimax(COLOURS.BLUE, 15, 30);
    	    zone[11].Set_Minimax(COLOURS.ORANGE, 62, 77);
    	    zone[11].Set_Minimax(COLOURS.YELLOW, 20, 37);
    	    zone[11].Set_Minimax(COLOURS.PURPLE, 70, 85);
    	    zone[11].Set_Powerup(POWERUPS.BAD, 4);
    	    zone[11].Set_Powerup(POWERUPS.TWO, 2);
    	    zone[11].Set_Powerup(POWERUPS.THREE, 2);
    	    zone[11].Set_Powerup(POWERUPS.FOUR, 3);
    	    zone[11].Set_Powerup(POWERUPS.PAIRS, 10);
    	    zone[11].Set_Powerup(POWERUPS.ARROWS, 2);
    	    zone[11].Set_Powerup(POWERUPS.BEDLAM, 4);
    	    zone[11].Set_Powerup(POWERUPS.SCORE, 2);
    	    zone[11].Set_Powerup(POWERUPS.FREEZE, 5);

    	}
	}
}
