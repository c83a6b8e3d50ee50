/*
 * Runs every menu screen of the game as a state machine over the static current_state. Each frame
 * Update asks Buttons for the one action pressed. On a transition it sets a new state and calls
 * Redraw, which rebuilds that screen's sprites, text and touch buttons from nothing. Buttons
 * hit-tests a fixed pool of fifty button slots against touches and against the d-pad highlight
 * kept by a Selector; Add_Button fills free slots and Clear_Buttons empties them along with the
 * selector. Scoreboard and Scoreboard_Error draw leaderboard pages fetched through Scores, and the
 * name dialog for a new best time is opened, read and posted across several Update frames. Init
 * must run before Update or Redraw, since both use the sprite, font, sound and sony objects it
 * stores.
 */
using System;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Environment;

using System.IO;

namespace First
{
	public class Menus
	{
		/// <summary>
		/// Every hit-test and clear loop walks all fifty slots, and Add_Button adds nothing at all
		/// once every slot is active.
		/// </summary>
		private const int MAX_BUTTONS = 50; // maximum number of any one type of button
		private const float BUTTON_OFFSET = -35; // number of pixels to vertically offset button labels

		/// <summary>
		/// Buttons sets this each frame to the transmit value, as an int, of the button that holds
		/// the d-pad highlight.
		/// </summary>
		private int highlight = 0; // which button has been navigated to for the highlight

		// struct for menu buttons
		private struct BUTTON
		{
			public bool active; // is this button to be checked
			public int x, y, height, width; // pixel position of the centre and size of the button on screen
			public int up, down; // index of the sprites to represent the button in up, down and "on" states
			public BUTTONS transmit; // what to return when the button is pressed
			/// <summary>
			/// Graphic shown while the button holds the d-pad highlight; Buttons also lets a touch
			/// release fire a button that shows this graphic.
			/// </summary>
			public int on;
			public int sprite; // id of the sprite created for the button
			public int sprite_label; // id of the sprite created for the text label of a button
			public string text; // text to display in centre of button
			public int font; // font to use for text label
			public bool label; // is this button to have a text label?
			public float scale; // if button text has to be scaled
			public uint colour; // colour to tint active font
		}

		/// <summary>
		/// A slot is free while active is false. Slots are taken from index 0 upward, so a screen's
		/// buttons sit at indices in the order Redraw adds them, and the d-pad starting indices in
		/// Buttons depend on that order.
		/// </summary>
		private BUTTON[] buttons = new BUTTON[MAX_BUTTONS]; // array of menu buttons

		/// <summary>
		/// Zone index 0..11 used by the level map, the scoreboard and the win screens; Update wraps
		/// it at both ends, and several transitions reset it to the highest zone whose status is 1.
		/// </summary>
		public static int currently_selected_level = 0; // current level in selection

		// some state machine variables
		public static STATES current_state; // which main state we are in, see State.cs
		public static SCREENS current_screen;
		/// <summary>
		/// While true, leaving the startup screen goes to the language picker rather than the main
		/// menu; nothing in this class sets it to false.
		/// </summary>
		public static bool first_time_played = true;
		public static LANGUAGE language = LANGUAGE.UK;

		private float[] pulses = new float[] { 0.8f, 2.56f, 0.04f, 4.86f, 1.33f, 4.5f, 0.723f }; // pulse phases for the balancing symbol animations

		/// <summary>
		/// Sprite ids of the two side lightning bolts that Lightning adds to most rebuilt screens,
		/// kept so their colours can be set after they are created.
		/// </summary>
		private int random_lightning1;
		private int random_lightning2;

		private int[] pulsers = new int[7]; // id for pulse sprites

		/// <summary>
		/// Latched true when a touch lands inside the slider strip and kept while any finger stays
		/// down, so a drag that leaves the strip keeps changing the volume until release.
		/// </summary>
		private bool moving_volume = false; // music slider flags

		// id integers for music scrubber
		private int music_ball;

		// id integers for the music volume bar
		private int music_bar;
		/// <summary>
		/// True once the win screens have marked the menu tune as stopped; the error screens reload
		/// the menu tune only while this is set.
		/// </summary>
		private bool music_off = false;

		/// <summary>
		/// True while Scoreboard waits for a leaderboard page. In the scores state Update redraws
		/// once Scores stops fetching, and Redraw then shows the error page if the fetch failed.
		/// </summary>
		private bool loading_scores = false;
		/// <summary>
		/// Steps of the name dialog: WAITING until Update opens it, RESULT until it finishes, and
		/// NONE at all other times.
		/// </summary>
		private KEYBOARD awaiting_input = KEYBOARD.NONE;
		/// <summary>
		/// Set once a name is stored, so Update can watch Scores.Posting_Score and go to the
		/// profanity or posting error screen if the post fails.
		/// </summary>
		private bool posting_score = false;
		private TextInputDialog keyboard = null;
		/// <summary>
		/// Zero-based page of five ranks shown below the top three; page p starts at ranked index
		/// p*5+3.
		/// </summary>
		private int leaderboard_page = 0;

		// trigger menu music at end of win sequence
		private int trigger_menu_music = 0;

		private Selector selector = new Selector(); // for D-pad navigation
		private bool used_dpad = false; // press cross button when this is flagged

		private Random random = new Random();

		// current_selection represents current navigation point when using the dpad
		private int current_selection = 0;
		/// <summary>
		/// Index 0..11 of the trophy on the single-trophy popup, taken from the grid button that
		/// was pressed.
		/// </summary>
		private int current_trophy = 0;

		// accessible copies of local class objects
		private Sprites sprites;
		private Fonts fonts;
		private Sony sony;
		private Sounds sounds;

		private int button_grace_period = 0; // game will trigger two button press states if a button is released instantly

		/// <summary>
		/// Frame countdown shared by the startup, death, win and continue screens. Redraw seeds it
		/// for each state and Update acts once it reaches zero or below.
		/// </summary>
		private int dead_timer = 0;

		/// <summary>
		/// Frames on the startup screen until sparkler is picked again: about 100 frames the first
		/// time, then every 21, as it is reset to 20 and acted on below zero.
		/// </summary>
		private int sparkle_timer = 100;
		private int sparkler = 0;
		/// <summary>
		/// Ten x,y pixel pairs; sparkler holds a random row index 0..9 into them.
		/// </summary>
		private float[,] sparkles = new float[,] {{213, 320}, 
			{980, 472}, 
			{248, 472}, 
			{846, 321},
			{562, 397},
			{532, 198},
			{650, 228},
			{617, 472},
			{444, 321},
			{712, 397}};

		/// <summary>
		/// Pixel centres of the 12 stations on the level map, in zone order. Their hotspots send
		/// LEVEL_0..LEVEL_11.
		/// </summary>
		private int[,] stations = new int[,] {{155, 381},  
											{331, 154},  
											{344, 281}, 
											{436, 420}, 
											{560, 191}, 
											{568, 068},
											{686, 450}, 
											{726, 269},
											{789, 141},
											{906, 439}, 
											{985, 270}, 
											{1084, 435}};
		/// <summary>
		/// Per-zone vertical nudge, in screen percent, for the zoomed station picture. Callers pass
		/// it through SY and, where the picture is shrunk, multiply it by the same scale; for zone
		/// 0 on the win screen that is SY(1.6)*0.7.
		/// </summary>
		private float[] station_y = new float[] {1.6f, 0.0f, 0.0f, 0.0f, 1.2f, 0.0f, -0.9f, -0.4f, 0.8f, 1.1f, 0.7f, -0.4f};

		/// <summary>
		/// Last raw text typed in the name dialog. Once it differs from this starting text, the
		/// next dialog opens with it instead of the stored name.
		/// </summary>
		private string last_entry = "nothing entered yet";


		/// <summary>
		/// Keys in #...# form indexed by trophy and by zone, filled by Setup_Strings and passed as
		/// they are to the font calls.
		/// </summary>
		private string[] trophy_long = new string[12];
		private string[] trophy_short = new string[12];
		private string[] level_names = new string[12];
		/// <summary>
		/// Set when scores are opened from a win screen, so that back returns to WIN_FAKE; the
		/// level map clears it every frame.
		/// </summary>
		private bool scores_back_button_override = false;
		/// <summary>
		/// Set once a new best time has been named, so that back from scores goes to the level map;
		/// every back press clears it.
		/// </summary>
		private bool scores_back_button_level_select = false;
		/// <summary>
		/// Holds the credit lines and the scroll position. It is created in Init, so the CREDITS
		/// state works only after Init.
		/// </summary>
		private Credits credits;

		/// <summary>
		/// Marks every slot free with no sprite or label, so the first Clear_Buttons passes -1 for
		/// each slot, and fills the key tables; the drawing objects arrive later through Init.
		/// </summary>
		public Menus ()
		{
			// create space for lots of buttons
			for ( int i = 0; i < MAX_BUTTONS; i++ )
			{
				buttons[i] = new BUTTON();
				buttons[i].active = false;
				buttons[i].sprite = -1;
				buttons[i].sprite_label = -1;
			}

			Setup_Strings();
		}

		/// <summary>
		/// Stores the shared drawing, font, sound and sony objects and puts both state values at
		/// startup. Update, Redraw and every Add_Button overload use these objects, so this must
		/// run first.
		/// </summary>
		public void Init ( Sprites _sprites, Fonts _fonts, Sounds _sounds, Sony _sony )
		{
			sprites = _sprites;
			fonts = _fonts;
			sounds = _sounds;
			sony = _sony;

			current_state = STATES.STARTUP;
			current_screen = SCREENS.STARTUP;

			credits = new Credits();
			credits.Init(sony);
		}

		// UPDATE FUNCTION
		public void Update ()
		{
			// Counts down frames set by the WIN_CONTINUE redraw (100, or 130 after a new best) and
			// loads the menu tune when it reaches zero. Each start of a level sets it back to 0,
			// so the tune does not replace the level music.
			if ( trigger_menu_music > 0 )
			{
				trigger_menu_music--;
				if ( trigger_menu_music == 0 )
				{
					music_off = false;
					sounds.Music_Load(Sounds.TUNE_0);
				}
			}

			// check inputs here
			BUTTONS pressed = Buttons();

			// Each case reads the single action Buttons returned this frame. A transition sets
			// current_state and then calls Redraw, so the new screen is built before the next
			// frame.
			switch ( current_state )
			{
				// little update required here
				// just a fade out for the state change to play presumably
				case STATES.DEAD_TIME:
				case STATES.DEAD_TOP:
				case STATES.DEAD_BOTTOM:
				{
					// count down timer, after a certain elapsed time, then trigger
					dead_timer--;
					// Redraw for the three DEAD states sets dead_timer to 0, so the first Update
					// after it takes it to -1 and moves straight on to the matching game over
					// state.
					if ( dead_timer <= 0 )
					{
						if ( current_state == STATES.DEAD_BOTTOM )
						{
							current_state = STATES.GAME_OVER_BOTTOM;
						}
						else if ( current_state == STATES.DEAD_TOP )
						{
							current_state = STATES.GAME_OVER_TOP;
						}
						else if ( current_state == STATES.DEAD_TIME )
						{
							current_state = STATES.GAME_OVER_TIME;
						}
						Redraw();
					}
				}
				break;

				case STATES.WIN:
				{
					dead_timer--;
					// The WIN redraw leaves dead_timer at 0, so the switch to WIN_CONTINUE happens
					// on the very next frame.
					if ( dead_timer <= 0 )
					{
						current_state = STATES.WIN_CONTINUE;
						fonts.Clear();
						Redraw();
					}
				}
				break;

				case STATES.WIN_NEXT:
				{
					//animate balancing symbols
					for ( int i = 0; i < 6; i++ )
					{
						// Alpha is 0.5 + sin(phase)/4, so it swings between 0.25 and 0.75. Symbol
						// i advances by 0.04 + i/500 each frame, for example 0.05 for i = 5, so
						// the six symbols drift out of step.
						sony.Alpha(pulsers[i], 0.5f + FMath.Sin( pulses[i] )/4.0f );
						pulses[i] += 0.04f + i/500.0f;
					}

					// The WIN_NEXT redraw seeds 400 frames here before the continue screen.
					dead_timer--;
					if ( dead_timer <= 0 )
					{
						current_state = STATES.WIN_CONTINUE;
						Redraw();
					}
				}
				break;

				case STATES.WIN_CONTINUE:
				{
					dead_timer--;
					// Redraw for WIN_CONTINUE sets dead_timer to 1, so the first frame takes it to
					// exactly 0 and adds the buttons once. Later frames are negative and only
					// handle input.
					if ( dead_timer <= 0 )
					{
						if ( dead_timer == 0 )
						{
							music_off = true;

							// A new_score of -1 means no new best: offer replay, scores and the
							// level map. Otherwise only OK is shown, and it leads to the name
							// dialog on the scores screen.
							if ( Scores.new_score == -1 )
							{
								Add_Button(  Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
											SX(50), 450, 600, 80, BUTTONS.START, 
											0xFFF4BEBE, 2, "#PLAY_AGAIN#", 
											1.0f );
								Add_Button(  Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
											SX(50), 550, 600, 80, BUTTONS.SCORES, 
											0xFFF4BEBE, 2, "#SCORES#", 
											1.0f );
								Add_Button(  Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
											SX(50), 650, 600, 80, BUTTONS.BACK, 
											0xFFF4BEBE, 2, "#LEVEL_SELECT#", 
											1.0f );
							}
							else
							{
								Add_Button(  Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
											SX(50), 650, 600, 80, BUTTONS.BACK, 
											0xFFF4BEBE, 2, "#OK#", 
											1.0f );
							}
						}

						if ( pressed == BUTTONS.START )
						{
							sony.Create(Sony.SPRITE_SCREEN, "screen_game.png");
							current_state = STATES.PLAY;
							System.Console.WriteLine("starting zone " + Zone.current_zone);
							// The tune is picked by zone modulo 4, so zone 6 plays TUNE_1 + 2;
							// every path into play in this method uses the same rule.
							sounds.Music_Load(Sounds.TUNE_1+Zone.current_zone%4);
							music_off = false;
							// Cancels any pending menu-tune countdown so it cannot replace the
							// level tune.
							trigger_menu_music = 0;
						}
						if ( pressed == BUTTONS.SCORES )
						{
							Scores.Clear_Retrieved_Scores(currently_selected_level);
							current_state = STATES.SCORES;
							Scores.update_ranks = true;
							// Makes back from the scores screen return to WIN_FAKE rather than to
							// the menu.
							scores_back_button_override = true;
							Redraw();
						}
						// Back acts on the on-screen button or on a fresh press of the back or
						// circle key, meaning down this frame and up the frame before.
						if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
						{
							// With a new best pending, go to the scores screen, whose redraw
							// creates the name dialog.
							if ( Scores.new_score != -1 )
							{
								Scores.Clear_Retrieved_Scores(currently_selected_level);
								current_state = STATES.SCORES;
							}
							else
							{
								Scores.Save();
								Scores.Clear_Retrieved_Scores(currently_selected_level);
								current_state = STATES.LEVEL_SELECT;
								// Leaves currently_selected_level at the highest zone whose status
								// is 1; if no zone has status 1 it keeps its old value. The same
								// loop recurs at every return to the level map.
								for ( int i = 0; i < 12; i++ )
								{
									if ( AppMain.Zone_Status(i) == 1 )
									{
										currently_selected_level = i;
									}
								}
							}
							Redraw();
						}
					}
				}
				break;

				case STATES.WIN_PROFANITY:
				{
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						// WAITING makes the scores state open a fresh dialog on its next frame.
						// new_score is already -1 by now, so the scores redraw does not create a
						// second dialog.
						awaiting_input = KEYBOARD.WAITING;
						if ( keyboard != null )
						{
							keyboard.Dispose();
						}
						keyboard = new TextInputDialog();
						current_state = STATES.SCORES;
						Redraw();
					}
				}
				break;

				case STATES.WIN_FAKE:
				{
					// Same choices as the win screen without a new best; this screen is reached by
					// going back from a scores screen opened on a win screen.
					if ( pressed == BUTTONS.START )
					{
						sony.Create(Sony.SPRITE_SCREEN, "screen_game.png");
						current_state = STATES.PLAY;
						sounds.Music_Load(Sounds.TUNE_1+Zone.current_zone%4);
						music_off = false;
						trigger_menu_music = 0;
					}

					if ( pressed == BUTTONS.SCORES )
					{
						Scores.Clear_Retrieved_Scores(currently_selected_level);
						current_state = STATES.SCORES;
						Scores.update_ranks = true;
						scores_back_button_override = true;
						Redraw();
					}
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.LEVEL_SELECT;
						for ( int i = 0; i < 12; i++ )
						{
							if ( AppMain.Zone_Status(i) == 1 )
							{
								currently_selected_level = i;
							}
						}
						Redraw();
					}
				}
				break;

				case STATES.ERROR_POST:
				{
					// After a failed post, return to the level map and bring the menu tune back if
					// the win screens had stopped it.
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.LEVEL_SELECT;
						for ( int i = 0; i < 12; i++ )
						{
							if ( AppMain.Zone_Status(i) == 1 )
							{
								currently_selected_level = i;
							}
						}
						Redraw();

						if ( music_off )
						{
							sounds.Music_Load(Sounds.TUNE_0);
							music_off = false;
						}
					}
				}
				break;

				case STATES.GAME_OVER_TIME:
				case STATES.GAME_OVER_TOP:
				case STATES.GAME_OVER_BOTTOM:
				{
					// Back here comes only from the on-screen button; the back and circle keys are
					// not checked in the game over states.
					if ( pressed == BUTTONS.BACK )
					{
						current_state = STATES.LEVEL_SELECT;
						for ( int i = 0; i < 12; i++ )
						{
							if ( AppMain.Zone_Status(i) == 1 )
							{
								currently_selected_level = i;
							}
						}
						Redraw();
					}
					if ( pressed == BUTTONS.SCORES )
					{
						leaderboard_page = 0;
						Scores.Clear_Retrieved_Scores(currently_selected_level);
						Scores.update_ranks = true;
						current_state = STATES.SCORES;
						Redraw();
					}
					// Retry plays Zone.current_zone again, the zone that was just lost.
					if ( pressed == BUTTONS.START )
					{
						sony.Create(Sony.SPRITE_SCREEN, "screen_game.png");
						sounds.Music_Load(Sounds.TUNE_1+Zone.current_zone%4);
						current_state = STATES.PLAY;
					}
				}
				break;

				case STATES.ERROR:
				{
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.MAIN_MENU;
						Redraw();

						if ( music_off )
						{
							sounds.Music_Load(Sounds.TUNE_0);
							music_off = false;
						}
					}
				}
				break;

				case STATES.LEVEL_SELECT:
				{
					// Cleared every frame here, so any later back from scores is decided by the
					// other flags.
					scores_back_button_override = false;
					// LEVEL_0..LEVEL_11 are station hotspots, one per zone, giving zone = value - LEVEL_0.
					if ( pressed >= BUTTONS.LEVEL_0 && pressed <= BUTTONS.LEVEL_11 )
					{
						currently_selected_level = pressed - BUTTONS.LEVEL_0;
						Redraw();
					}

					// GO exists only when the selected zone's status is above 0, and the zone to
					// play is copied into Zone.current_zone here. Buttons plays no action sound
					// for GO on this screen, so it is played in this branch.
					if ( pressed == BUTTONS.GO )
					{
						sony.Create(Sony.SPRITE_SCREEN, "screen_game.png");
						current_state = STATES.PLAY;
						Zone.current_zone = currently_selected_level;
						sounds.Music_Load(Sounds.TUNE_1+Zone.current_zone%4);
						sounds.Play(Sounds.SOUND_BUTTON_ACTION, 120, 0);
						music_off = false;
						trigger_menu_music = 0;
					}

					// Buttons plays no cancel sound on the level map, so it is played here for
					// both touch and key.
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						sony.Create(Sony.SPRITE_SCREEN, "screen_menu.png");
						current_state = STATES.MAIN_MENU;
						Redraw();
						sounds.Play(Sounds.SOUND_BUTTON_CANCEL, 120, 0);
					}

					// Wraps around: 0 goes to 11 here, and 11 goes to 0 on RIGHT.
					if ( pressed == BUTTONS.LEFT )
					{
						currently_selected_level--;
						if ( currently_selected_level < 0 )
						{
							currently_selected_level = 11;
						}
						Redraw();
					}

					if ( pressed == BUTTONS.RIGHT )
					{
						currently_selected_level++;
						if ( currently_selected_level > 11 )
						{
							currently_selected_level = 0;
						}
						Redraw();
					}
					// Guidance toggle: -1 means off and any other value means on; a press flips
					// between -1 and 0 and redraws the label.
					if ( pressed == BUTTONS.CONTROL )
					{
						if ( Scores.Get_Tutorial(currently_selected_level) == -1 )
						{
							Scores.Set_Tutorial(currently_selected_level, 0);
							Redraw();
						}
						else
						{
							Scores.Set_Tutorial(currently_selected_level, -1);
							Redraw();
						}
					}

				}
				break;

				case STATES.MAIN_MENU:
				{
					// Starts on the highest zone with status 1. Buttons plays no action sound for
					// PLAY in the main menu, so it is played here.
					if ( pressed == BUTTONS.PLAY )
					{
						current_state = STATES.LEVEL_SELECT;
						for ( int i = 0; i < 12; i++ )
						{
							if ( AppMain.Zone_Status(i) == 1 )
							{
								currently_selected_level = i;
							}
						}
						Redraw();
						sounds.Play(Sounds.SOUND_BUTTON_ACTION, 120, 0);
					}

					if ( pressed == BUTTONS.OPTIONS )
					{
						current_state = STATES.OPTIONS;
						Redraw();
					}

					// Opening scores from the menu starts at the top page and asks for fresh
					// ranks.
					if ( pressed == BUTTONS.SCORES )
					{
						leaderboard_page = 0;
						Scores.update_ranks = true;
						current_state = STATES.SCORES;
						Redraw();
					}

					if ( pressed == BUTTONS.TROPHIES )
					{
						current_state = STATES.TROPHIES;
						Redraw();
					}

					if ( pressed == BUTTONS.HELP )
					{
						current_state = STATES.HELP1;
						Redraw();
					}
				}
				break;

				case STATES.STARTUP:
				{
					// Gravity is held at 0 while the title shows and set to 0.04 on leaving it.
					Sony.gravity = 0.0f;

					// Picks a random row 0..9 of sparkles once the countdown falls below zero.
					sparkle_timer--;
					if ( sparkle_timer < 0 )
					{
						sparkle_timer = 20;
						sparkler = random.Next(10);
					}

					// Redraw seeds 200 frames, so the title leaves on a touch or by itself about
					// 201 frames later.
					dead_timer--;
					if ( pressed == BUTTONS.START || dead_timer < 0 )
					{
						dead_timer = 0;
						sony.Create(Sony.SPRITE_SCREEN, "screen_menu.png");
						Sony.gravity = 0.04f;
						current_state = STATES.MAIN_MENU;
						// The first run goes to the language picker before the main menu.
						if ( first_time_played )
						{
							current_state = STATES.LANGUAGE;
						}
						Redraw();
					}
				}
				break;

				case STATES.LANGUAGE:
				{
					if ( pressed == BUTTONS.UK )
					{
						Scores.language = (int)LANGUAGE.UK;
					}

					if ( pressed == BUTTONS.ITALY )
					{
						Scores.language = (int)LANGUAGE.ITALY;
					}

					if ( pressed == BUTTONS.GERMANY )
					{
						Scores.language = (int)LANGUAGE.GERMANY;
					}

					if ( pressed == BUTTONS.SPAIN )
					{
						Scores.language = (int)LANGUAGE.SPAIN;
					}

					if ( pressed == BUTTONS.FRANCE )
					{
						Scores.language = (int)LANGUAGE.FRANCE;
					}

					// Any language choice saves and moves on to the menu; other actions are
					// ignored here.
					if ( pressed == BUTTONS.UK || 
						 pressed == BUTTONS.ITALY || 
						 pressed == BUTTONS.GERMANY || 
						 pressed == BUTTONS.SPAIN || 
						 pressed == BUTTONS.FRANCE )
					{
						Scores.Save();
						current_state = STATES.MAIN_MENU;
						Redraw();
					}
				}
				break;

				case STATES.OPTIONS:
				{
					// check music volume slider for touches
					if ( Joypad.left )
					{
						// Holding left or right steps the volume by one per frame within 0..128.
						// In Buttons these keys move the highlight only while it is not on the
						// slider hotspot at index 1.
						if ( Scores.music > 0 )
						{
							Scores.music--;
							sounds.Music_Volume(Scores.music);
						}
					}
					if ( Joypad.right )
					{
						if ( Scores.music < 128 )
						{
							Scores.music++;
							sounds.Music_Volume(Scores.music);
						}
					}

					if ( Joypad.touch_count > 0 )
					{
						// The touch strip spans x 230..946 and y 200..300 in pixels; once latched,
						// moving_volume follows the finger anywhere until it lifts.
						if ( Joypad.touches[0].x > 250 - 20 && 
							 Joypad.touches[0].x < 250 + 696 && 
							 Joypad.touches[0].y > 200 && 
							 Joypad.touches[0].y < 300 )
						{
							moving_volume = true;
						}

						if ( moving_volume )
						{
							// 696 pixels over 128 steps is 5.4375 pixels per step, so x = 598
							// gives (598-250)/5.4375 = 64, half volume; the result is clamped to
							// 0..128.
							int percent = (int)((Joypad.touches[0].x-250)/5.4375f);
							if ( percent > 128 ) { percent = 128; }
							if ( percent < 0   ) { percent = 0; }
							Scores.music = percent;
							sounds.Music_Volume(percent);
						}
					}
					else
					{
						moving_volume = false;
					}

					// set up slider positions
					sony.Set_Position( music_ball, 250 + (int)(Scores.music*(696.0f/128.0f)), 268);
					// The ball sits at 250 + volume*696/128, 598 for volume 64. The bar sits near
					// the middle of the filled part: volume 64 gives x = 271 + 174 - 14 = 431 and
					// an x scale of 64/64 = 1.0.
					sony.Set_Position( music_bar, 271 + (int)(Scores.music*(696.0f/128.0f)*0.5f) - (int)(Scores.music*0.22f), 268-6);
					sony.Scale( music_bar, (Scores.music/64.0f), 2.0f );


					// The scroll is reset before entering, because the CREDITS redraw only moves
					// and fades sprites already stored in credit_lines.
					if ( pressed == BUTTONS.CREDITS )
					{
						credits.Reset_Scroll();
						current_state = STATES.CREDITS;
						Redraw();
					}
					if ( pressed == BUTTONS.LANGUAGE )
					{
						current_state = STATES.OPT_LANGUAGE;
						Redraw();
					}
					if ( pressed == BUTTONS.EXTRAS )
					{
						current_state = STATES.OPT_EXTRAS;
						Redraw();
					}
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.MAIN_MENU;
						// Saves only when Scores reports unsaved changes.
						if ( Scores.need_to_save )
						{
							Scores.Save();
						}
						Redraw();
					}
				}
				break;

				case STATES.OPT_LANGUAGE:
				{
					if ( pressed == BUTTONS.UK )
					{
						Scores.language = (int)LANGUAGE.UK;
					}

					if ( pressed == BUTTONS.ITALY )
					{
						Scores.language = (int)LANGUAGE.ITALY;
					}

					if ( pressed == BUTTONS.GERMANY )
					{
						Scores.language = (int)LANGUAGE.GERMANY;
					}

					if ( pressed == BUTTONS.SPAIN )
					{
						Scores.language = (int)LANGUAGE.SPAIN;
					}

					if ( pressed == BUTTONS.FRANCE )
					{
						Scores.language = (int)LANGUAGE.FRANCE;
					}

					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						if ( Scores.need_to_save )
						{
							Scores.Save();
						}
						current_state = STATES.OPTIONS;
						Redraw();
					}

					// The picker is rebuilt inline rather than through Redraw, so the title shows
					// the chosen language's own menu name and Lightning applies that language's
					// colours.
					if ( pressed == BUTTONS.UK || 
						 pressed == BUTTONS.ITALY || 
						 pressed == BUTTONS.GERMANY || 
						 pressed == BUTTONS.SPAIN || 
						 pressed == BUTTONS.FRANCE )
					{
						Clear_Buttons(CLEAR.BOTH);
						sony.Add(Sony.SPRITE_SCREEN, SX(50), SY(50), 0);

						if ( Scores.language == (int)LANGUAGE.FRANCE )
						{
							fonts.Centre(1, Translation.Get_Menu_Name((int)LANGUAGE.FRANCE), 12, 1, 0, 0xFFFFDAD9);
						}

						if ( Scores.language == (int)LANGUAGE.UK )
						{
							fonts.Centre(1, Translation.Get_Menu_Name((int)LANGUAGE.UK), 12, 1, 0, 0xFFFFDAD9);
						}

						if ( Scores.language == (int)LANGUAGE.GERMANY )
						{
							fonts.Centre(1, Translation.Get_Menu_Name((int)LANGUAGE.GERMANY), 12, 1, 0, 0xFFFFDAD9);
						}

						if ( Scores.language == (int)LANGUAGE.ITALY )
						{
							fonts.Centre(1, Translation.Get_Menu_Name((int)LANGUAGE.ITALY), 12, 1, 0, 0xFFFFDAD9);
						}

						if ( Scores.language == (int)LANGUAGE.SPAIN )
						{
							fonts.Centre(1, Translation.Get_Menu_Name((int)LANGUAGE.SPAIN), 12, 1, 0, 0xFFFFDAD9);
						}

						Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
									SX(50), 200, 600, 80, BUTTONS.UK, 
									0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.UK), 
									1.0f );
						Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
									SX(50), 310, 600, 80, BUTTONS.ITALY, 
									0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.ITALY),
									1.0f );
						Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
									SX(50), 420, 600, 80, BUTTONS.GERMANY, 
									0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.GERMANY), 
									1.0f );
						Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
									SX(50), 530, 600, 80, BUTTONS.SPAIN, 
									0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.SPAIN), 
									1.0f );
						Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
									SX(50), 640, 600, 80, BUTTONS.FRANCE, 
									0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.FRANCE), 
									1.0f );

						Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
									SX(8.5f), 50, 256, 128, BUTTONS.BACK );

						Lightning();
					}
				}
				break;

				case STATES.OPT_EXTRAS:
				{
					// Each extras button opens a page in the browser through the platform shell.
					if ( pressed == BUTTONS.VELOCITY )
					{
						System.Console.WriteLine("shell time");
						Shell.Action act = Shell.Action.BrowserAction("http://www.game-one.example");
						Shell.Execute(ref act);
					}
					if ( pressed == BUTTONS.COCONUT )
					{
						Shell.Action act = Shell.Action.BrowserAction("http://www.game-two.example");
						Shell.Execute(ref act);
					}

					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.OPTIONS;
						Redraw();
					}
				}
				break;

				case STATES.SCORES:
				{
					// Name entry takes priority. Posting results are checked only when no dialog
					// step is pending, and fetch completion only when neither is pending.
					if ( awaiting_input != KEYBOARD.NONE )
					{
						// Opens the dialog once it reports state None. It is prefilled with
						// Scores.Get_Name(0,0), or with the prompt text when that name is the
						// fixed default or empty, or with the last typed text once there is one.
						if ( keyboard.State == CommonDialogState.None && awaiting_input == KEYBOARD.WAITING )
						{
							string name_to_set = Scores.Get_Name(0,0);
							if ( name_to_set == "The computer" || name_to_set.Length == 0 )
							{
								name_to_set = Translation.Get_Translation("Enter_name");
							}
							if ( last_entry != "nothing entered yet" )
							{
								name_to_set = last_entry;
							}
							keyboard.Mode = TextInputMode.Default;
							keyboard.Text = name_to_set;
							keyboard.Open();
							System.Console.WriteLine(keyboard.Result.ToString());
							awaiting_input = KEYBOARD.RESULT;
						}

						// A cancelled dialog is handled like OK, with the dialog's text as it
						// stands, so the score is still stored.
						if ( keyboard.State == CommonDialogState.Finished && awaiting_input == KEYBOARD.RESULT )
						{
							awaiting_input = KEYBOARD.NONE;
							string name = keyboard.Text;
							string blank = Translation.Get_Translation("Enter_name");

							// Prompt text left unchanged, or an empty entry, is stored as Player
							// 1.
							if ( blank == name || name.Length == 0 )
							{
								name = "Player 1";
							}

							// The raw dialog text, before any substitution, becomes the default
							// for the next dialog.
							last_entry = keyboard.Text;

							posting_score = true;

							// scores are not posted once a cheat has been used
							if ( Scores.Get_Tutorial(14) == 1000 || Scores.Get_Tutorial(15) == 1000 )
							{
								posting_score = false;
							}

							// balance cheat - immediate unlocking of all levels
							if ( name == "Clawrence the Crab1974" )
							{
								// None of these three typed names is stored as typed: each becomes
								// Cheat, changes zone states, sets or clears the 1000 markers in
								// tutorial slots 14 and 15, and stops the post.
								name = "Cheat";
								for ( int i = 0; i < 12; i++ )
								{
									AppMain.zone[i].Unlock();
								}
								posting_score = false;
								Scores.Set_Tutorial(14, 1000);
								Scores.Save();
							}

							// reboot cheat - immediate state reset
							if ( name == "Doctor K Sample2212" )
							{
								name = "Cheat";
								for ( int i = 0; i < 12; i++ )
								{
									AppMain.zone[i].status = 1;
								}
								posting_score = false;
								Scores.Set_Tutorial(15, 1000);
								Scores.Save();
							}

							if ( name == "ESPAGNOL" ) // locks every level but the first
							{
								name = "Cheat";
								for ( int i = 1; i < 12; i++ )
								{
									AppMain.zone[i].status = 0;
								}
								posting_score = false;
								// Clears both cheat markers, so later scores can be posted again.
								Scores.Set_Tutorial(15, 0);
								Scores.Set_Tutorial(14, 0);
								Scores.Save();
							}

							// Names are cut to 20 characters, so a 25-character name keeps its
							// first 20.
							if ( name.Length > 20 )
							{
								name = name.Substring(0,20);
							}

							// Stores this run's Game.score for the zone just played, passing
							// new_score along. Clearing new_score afterwards stops a later scores
							// redraw from creating another dialog.
							Scores.Add_Score(Zone.current_zone, Scores.new_score, Game.score, name);

							Scores.new_score = -1;

							// post this change to the scores
							scores_back_button_level_select = true;
							Redraw();
						}
					}
					else if ( posting_score && !Scores.Posting_Score )
					{
						// Runs once the post finishes. Success refreshes the ranks; failure goes
						// to the profanity screen when the online layer reports that error, and to
						// the posting error screen otherwise.
						posting_score = false;
						if ( Scores.Post_Score_Success )
						{
							Scores.update_ranks = true;
							Redraw();
						}
						else
						{
							if ( Online.TheOnline.instance.lastError == Online.Errors.PROFANITY_DETECTED )
							{
								current_state = STATES.WIN_PROFANITY;
								Redraw();
							}
							else
							{
								current_state = STATES.ERROR_POST;
								Redraw();
							}
						}
					}
					else
					{
						// check if we're waiting for a download to complete
						if ( loading_scores )
						{
							if ( loading_scores )
							{
								// When the page download ends, Redraw decides between the
								// scoreboard and the error page.
								if ( !Scores.Getting_Scores )
								{
									Redraw();
								}
							}
						}
					}

					// left button is pressed
					if ( pressed == BUTTONS.LEFT )
					{
						// Zone changes wrap as on the level map. These handlers rebuild with
						// Scoreboard plus the fixed buttons instead of Redraw, so the name dialog
						// set up in Redraw is not created again.
						currently_selected_level--;
						if ( currently_selected_level < 0 )
						{
							currently_selected_level = 11;
						}

						leaderboard_page = 0;
						Scores.update_ranks = true;

						Scoreboard();

						Lightning();

						Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
									SX(8.5f), 50, 256, 128, BUTTONS.BACK
								   );

						Add_Button(  Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
									SX(10), 360, 128, 128, BUTTONS.LEFT
								   );

						Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
									SX(100-9.7f), 360, 128, 128, BUTTONS.RIGHT
								   );
					}

					// right button is pressed
					if ( pressed == BUTTONS.RIGHT )
					{
						currently_selected_level++;
						if ( currently_selected_level > 11 )
						{
							currently_selected_level = 0;
						}

						leaderboard_page = 0;
						Scores.update_ranks = true;

						Scoreboard();

						Lightning();

						Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
									SX(8.5f), 50, 256, 128, BUTTONS.BACK
								   );

						Add_Button(  Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
									SX(10), 360, 128, 128, BUTTONS.LEFT
								);

						Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
									SX(100-9.7f), 360, 128, 128, BUTTONS.RIGHT
								   );
					}

					// up button is pressed
					if ( pressed == BUTTONS.UP )
					{
						// The UP button is added only while the page is above 0, so touch input
						// cannot take the page below zero.
						leaderboard_page--;
						Scores.update_ranks = true;

						Scoreboard();

						Lightning();

						Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
									SX(8.5f), 50, 256, 128, BUTTONS.BACK
								   );

						Add_Button(  Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
									SX(10), 360, 128, 128, BUTTONS.LEFT
								   );

						Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
									SX(100-9.7f), 360, 128, 128, BUTTONS.RIGHT
								   );
					}

					// down button is pressed
					if ( pressed == BUTTONS.DOWN )
					{
						// The DOWN button is added only while the last page is unknown or lies
						// beyond the current one.
						leaderboard_page++;
						Scores.update_ranks = true;

						Scoreboard();

						Lightning();

						Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
									SX(8.5f), 50, 256, 128, BUTTONS.BACK
								   );

						Add_Button(  Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
									SX(10), 360, 128, 128, BUTTONS.LEFT
								   );

						Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
									SX(100-9.7f), 360, 128, 128, BUTTONS.RIGHT
								   );
					}

					// online - global button is pressed
					if ( pressed == BUTTONS.GLOBAL )
					{
						// GLOBAL is sent by touching the top-three block and returns to the first
						// page.
						leaderboard_page = 0;
						Scores.update_ranks = true;

						Scoreboard();

						Lightning();

						Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
									SX(8.5f), 50, 256, 128, BUTTONS.BACK
								   );

						Add_Button(  Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
									SX(10), 360, 128, 128, BUTTONS.LEFT
								   );

						Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
									SX(100-9.7f), 360, 128, 128, BUTTONS.RIGHT
								   );
					}

					// local button is pressed, jump to the player's own page
					if ( pressed == BUTTONS.LOCAL )
					{
						// Jumps to the page that holds the player's rank, as worked out by Scores.
						leaderboard_page = Scores.Page_For_Rank(Scores.Get_Player_Rank(currently_selected_level).rank);
						Scores.update_ranks = true;

						Scoreboard();

						Lightning();

						Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
									SX(8.5f), 50, 256, 128, BUTTONS.BACK );

						Add_Button(  Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
									SX(10), 360, 128, 128, BUTTONS.LEFT
									);

						Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
									SX(100-9.7f), 360, 128, 128, BUTTONS.RIGHT
									);
					}

					// back button is used
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						// Back goes to WIN_FAKE when scores were opened from a win screen, to the
						// level map after a new best was named, and otherwise saves and returns to
						// the main menu.
						if ( scores_back_button_override )
						{
							current_state = STATES.WIN_FAKE;
							Redraw();
						}
						else
						{
							if ( scores_back_button_level_select )
							{
								current_state = STATES.LEVEL_SELECT;
								for ( int i = 0; i < 12; i++ )
								{
									if ( AppMain.Zone_Status(i) == 1 )
									{
										currently_selected_level = i;
									}
								}
								Redraw();
							}
							else
							{
								Scores.Save();
								current_state = STATES.MAIN_MENU;
								Redraw();
							}
						}
						scores_back_button_level_select = false;
					}
				}
				break;

				case STATES.TROPHIES:
				{
					// Button values TROPHY_0..TROPHY_19 are the trophy grid. Only TROPHY_0..TROPHY_11 are
					// created, one per trophy.
					if ( pressed >= BUTTONS.TROPHY_0 && pressed <= BUTTONS.TROPHY_19 )
					{
						current_state = STATES.TROPHY;
						// For example, TROPHY_6 gives current_trophy 6, the third trophy of the
						// second row. It indexes the 12-entry trophy key tables.
						current_trophy = pressed - BUTTONS.TROPHY_0;
						Redraw();
					}

					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.MAIN_MENU;
						Redraw();
					}
				}
				break;

				case STATES.TROPHY:
				{
					// CONFIRM comes from the OK button on the trophy popup.
					if ( pressed == BUTTONS.CONFIRM || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.TROPHIES;
						Redraw();
					}
				}
				break;

				case STATES.HELP1:
				case STATES.HELP2:
				case STATES.HELP3:
				case STATES.HELP4:
				case STATES.HELP5:
				case STATES.HELP6:
				case STATES.HELP7:
				case STATES.HELP8:
				case STATES.HELP9:
				case STATES.HELP10:
				case STATES.HELP11:
				case STATES.HELP12:
				case STATES.HELP13:
				case STATES.HELP14:
				case STATES.HELP15:
				{
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.MAIN_MENU;
						Redraw();
					}
					if ( pressed == BUTTONS.LEFT )
					{
						// Help pages are consecutive enum values, so stepping current_state turns
						// the page and wraps between HELP1 and HELP15.
						current_state--;
						if ( current_state < STATES.HELP1 )
						{
							current_state = STATES.HELP15;
						}
						Redraw();
					}
					if ( pressed == BUTTONS.RIGHT )
					{
						current_state++;
						if ( current_state > STATES.HELP15 )
						{
							current_state = STATES.HELP1;
						}
						Redraw();
					}
				}
				break;

				case STATES.CREDITS:
				{
					// Redraw runs every frame here, which advances the scroll; after back it draws
					// the options screen instead.
					if ( pressed == BUTTONS.BACK || (Joypad.back && !Joypad.back_old) || (Joypad.circle && !Joypad.circle_old) )
					{
						current_state = STATES.OPTIONS;
					}

					// scrolling of the credits happens in the redraw
					Redraw();
				}
				break;
				
			}

		}

		// this handles inputs from dpad, touch and cross as appropriate
		// it also returns the action associated with the button
		public BUTTONS Buttons ()
		{
			// Stays NONE unless a touch is released over a button showing its down or highlight
			// graphic, or cross is pressed on the d-pad highlight. Along the way it swaps the
			// button graphics for press, release and highlight.
			BUTTONS returnval = BUTTONS.NONE;

			bool press = false;
			bool release = false;

			// Moves are edge-triggered: each new press of a direction asks the selector for the
			// next index, which becomes current_selection.
			if ( used_dpad )
			{
				int old_selection = current_selection;

				if ( Joypad.left )
				{
					if ( !Joypad.left_old )
					{
						// On the options screen index 1 is the music hotspot, so there left and
						// right change the volume instead of moving the highlight.
						if ( current_state != STATES.OPTIONS || current_selection != 1)
						{
							current_selection = selector.Switch( DIRECTION.LEFT );
						}
					}
				}
				if ( Joypad.right )
				{
					if ( !Joypad.right_old )
					{
						if ( current_state != STATES.OPTIONS || current_selection != 1)
						{
							current_selection = selector.Switch( DIRECTION.RIGHT );
						}
					}
				}
				if ( Joypad.up )
				{
					if ( !Joypad.up_old )
					{
						current_selection = selector.Switch( DIRECTION.UP );
					}
				}
				if ( Joypad.down )
				{
					if ( !Joypad.down_old )
					{
						current_selection = selector.Switch( DIRECTION.DOWN );
					}
				}

				if ( old_selection != current_selection )
				{
					sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
				}
			}

			// check if we're navigating using the directional pad
			if ( Joypad.left || Joypad.right || Joypad.up || Joypad.down )
			{
				// The first d-pad press on a screen only switches highlighting on. Clear_Buttons
				// resets used_dpad, so each new screen starts over.
				if ( !used_dpad )
				{
					// pick a sensible starting point for the highlight
					current_selection = 0;
					// Scores and help pages start on the arrow that matches the first direction
					// pressed: index 1 for left, 2 for right. On the level map both tests hold, so
					// it starts at index 2, the right arrow added third. Other screens start at
					// index 0.
					if ( (Joypad.left && (current_state == STATES.SCORES || (current_state >= STATES.HELP1 && current_state <= STATES.HELP13))) || current_state == STATES.LEVEL_SELECT )
					{
						current_selection = 1;
					}
					if ( (Joypad.right && (current_state == STATES.SCORES || (current_state >= STATES.HELP1 && current_state <= STATES.HELP13))) || current_state == STATES.LEVEL_SELECT )
					{
						current_selection = 2;
					}
					// The scoreboard adds its own buttons before the arrows, so there the arrow is
					// found by what it transmits.
					if ( current_state == STATES.SCORES && current_selection > 0 )
					{
						BUTTONS arrow = current_selection == 1 ? BUTTONS.LEFT : BUTTONS.RIGHT;
						for ( int i = 0; i < MAX_BUTTONS; i++ )
						{
							if ( buttons[i].active && buttons[i].transmit == arrow ) { current_selection = i; }
						}
					}
					used_dpad = true;
				}
			}

			// buttons have issues when a touch down into up happens too quickly
			// so here a grace period is initiated

			if ( button_grace_period > 0 )
			{
				// For five frames after a button fires, touches and cross are ignored; the d-pad
				// moves above still happen.
				button_grace_period--;
				return returnval;
			}

			// check of the fingertips are on or off the sensor
			if ( Joypad.touch_count > 0 )
			{
				// press and release are edges: the first frame with a finger down, and the first
				// frame with none.
				if ( Joypad.touch_count_old == 0 )
				{
					press = true;
				}
			}
			else
			{
				if ( Joypad.touch_count_old > 0 )
				{
					release = true;
				}
			}

			// Only the first touch point is hit-tested.
			int x = Joypad.touches[0].x;
			int y = Joypad.touches[0].y;
			
			for (int i = 0; i < MAX_BUTTONS; i++ )
			{
				if ( buttons[i].active == true )
				{
					// Half sizes use integer division. A 600 by 80 button at (640, 450) takes x in
					// (340, 940) and y in (410, 490), with the edges excluded.
					float range_x = (float)((buttons[i].width)/2);
					
					if ( ( x > buttons[i].x-range_x && x < buttons[i].x+range_x ) && 
						 ( y > buttons[i].y-buttons[i].height/2 && y < buttons[i].y+buttons[i].height/2 ) )
					{
						if ( press )
						{
							if ( buttons[i].up != -1 )
							{
								// change to the down sprite
								sony.Set_Frame(buttons[i].sprite, 0);
								sony.Set_Graphic(buttons[i].sprite, buttons[i].down);
								sony.Colour(buttons[i].sprite, buttons[i].colour);
							}
						}

						
						if ( release )
						{
							// release of the button
							if ( sony.Get_Graphic(buttons[i].sprite) == buttons[i].down || sony.Get_Graphic(buttons[i].sprite) == buttons[i].on )
							{
								// Reached only when the touch started on this button or it holds
								// the highlight. The grace period then blocks any repeat trigger
								// on the following frames.
								button_grace_period = 5;
								returnval = buttons[i].transmit;

								// BACK plays the cancel sound except on the level map, where
								// Update plays it. PLAY in the main menu, GO on the level map,
								// QUIT_YES and anything on the startup screen play no sound here.
								if ( returnval == BUTTONS.BACK )
								{
									if ( current_state != STATES.LEVEL_SELECT )
									{
										sounds.Play(Sounds.SOUND_BUTTON_CANCEL, 120, 0);
									}
								}
								else
								{
									if ( current_state != STATES.STARTUP )
									{
										if ( current_state != STATES.MAIN_MENU || returnval != BUTTONS.PLAY )
										{
											if ( current_state != STATES.LEVEL_SELECT || returnval != BUTTONS.GO )
											{
												if ( returnval != BUTTONS.QUIT_YES )
												{
													sounds.Play(Sounds.SOUND_BUTTON_ACTION, 120, 0);
												}
											}
										}
									}
								}
								// On the trophy grid a touch also moves the d-pad index to that
								// trophy.
								if ( current_state == STATES.TROPHIES )
								{
									current_selection = i;
								}
							}
						}
					}
					
					// On release every button with a sprite returns to its up graphic and a white
					// tint, hit or not; the highlighted button keeps its on graphic.
					if ( release )
					{
						if ( buttons[i].up != -1 )
						{
							// set back to the not down sprite
							sony.Set_Frame(buttons[i].sprite, 0);
							sony.Set_Graphic(buttons[i].sprite, buttons[i].up);
							sony.Colour(buttons[i].sprite, 0xFFFFFFFF);
							if ( i == current_selection && used_dpad )
							{
								sony.Set_Graphic(buttons[i].sprite, buttons[i].on);
							}
						}
					}
					
					// likewise when navigating via the dpad...
					if ( used_dpad )
					{
						if ( i == current_selection )
						{
							// highlight the selected item
							sony.Set_Graphic(buttons[i].sprite, buttons[i].on);

							// can be selected directly with a cross button
							if ( Joypad.cross && !Joypad.cross_old )
							{
								// Cross fires the highlighted button without setting the grace
								// period.
								returnval = buttons[i].transmit;
								sounds.Play(Sounds.SOUND_BUTTON_ACTION, 120, 0);
							}
							highlight = (int)buttons[i].transmit;

						}
						else
						{
							// unhighlight the unselected option
							if ( sony.Get_Graphic(buttons[i].sprite) != buttons[i].down )
							{
								sony.Set_Graphic(buttons[i].sprite, buttons[i].up);
							}
						}
					}
				}
			}
			return returnval;
		}
		
		// clear all sprites and text from the screen
		public void Clear_Buttons ( CLEAR wipe )
		{
			// Resets the selector and d-pad mode, so the next screen's Add_Button calls rebuild
			// the navigation from index 0.
			selector.Clear();
			used_dpad = false;
			
			if ( wipe == CLEAR.SPRITES || wipe == CLEAR.BOTH )
			{
				sony.Clear();
			}
			if ( wipe == CLEAR.TEXT || wipe == CLEAR.BOTH )
			{
				fonts.Clear();
			}

			for ( int i = 0; i < MAX_BUTTONS; i++ )
			{
				buttons[i].active = false;
				sony.Kill(buttons[i].sprite);
				buttons[i].sprite = -1;
				// Label sprites are killed here only for TEXT. With SPRITES or BOTH, sony.Clear
				// has already run and the label ids stay in the array.
				if ( wipe == CLEAR.TEXT )
				{
					sony.Kill(buttons[i].sprite_label);
					buttons[i].sprite_label = -1;
				}
			}
		}
		
		// SCREENS
		public void Redraw ()
		{
			string one, two, three, four;
			int first_x;
			int first_y;
			int second_x;
			int second_y;
			int time_x;
			int best_x;

			// Each case rebuilds one screen from nothing, mostly starting with
			// Clear_Buttons(CLEAR.BOTH). CREDITS only moves existing sprites and PLAY draws
			// nothing.
			switch ( current_state )
			{
			case STATES.WIN:
			{
				sony.Clear();
				dead_timer = 0;
			}
				break;

			case STATES.WIN_NEXT:
			{
				sony.Clear();
				sony.Create( Sony.SPRITE_SCREEN, "screen_win.png" );
				// 400 frames pass before Update moves on to WIN_CONTINUE.
				dead_timer = 400;
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				// Six coloured lines around the station. Their ids go into pulsers so Update can
				// pulse their alpha.
				pulsers[0] = sony.Colour(sony.Set_Rotation(sony.Add ( Sony.SPRITE_LINE, SX(38), SY(25), 0 ), 126 * FMath.DegToRad), 0xFF67FE00);
				pulsers[1] = sony.Colour(sony.Set_Rotation(sony.Add ( Sony.SPRITE_LINE, SX(63), SY(25), 0 ), 54 * FMath.DegToRad), 0xFFFF66FF);
		
				pulsers[2] = sony.Scale(sony.Colour(sony.Set_Rotation(sony.Add ( Sony.SPRITE_LINE, SX(20), SY(54.5f), 0 ), 0 * FMath.DegToRad), 0xFFFFFF66 ), 1.4f, 1.0f);
				pulsers[3] = sony.Scale(sony.Colour(sony.Set_Rotation(sony.Add ( Sony.SPRITE_LINE, SX(80), SY(54.5f), 0 ), 0 * FMath.DegToRad), 0xFF3366FF ), 1.4f, 1.0f);
		
				pulsers[4] = sony.Colour(sony.Set_Rotation(sony.Add ( Sony.SPRITE_LINE, SX(38), SY(83.5f), 0 ), 54 * FMath.DegToRad), 0xFF00FFFF);
				pulsers[5] = sony.Colour(sony.Set_Rotation(sony.Add ( Sony.SPRITE_LINE, SX(63), SY(84.0f), 0 ), 126 * FMath.DegToRad), 0xFFFF27AF);
		
		
				// Station pictures are six ids apart per zone, so zone 2 uses
				// SPRITE_STATION_ZOOM_ON_01 + 12.
				sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + Zone.current_zone*6, SX(50), SY(50), 0 );
				pulsers[6] = sony.Scale(sony.Colour(sony.Add( Sony.SPRITE_POWER_STATION_LECCY, SX(52), SY(50), 0 ), 0xFFFFFF77 ), 2.0f, 2.0f);
				
				fonts.Centre(1, "#POWER_RESTORED#", 12, 1, 0, 0xFF000000);
			}
				break;

			case STATES.WIN_CONTINUE:
			{
				sony.Create( Sony.SPRITE_SCREEN, "screen_menu.png" );
				Clear_Buttons(CLEAR.BOTH);

				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				if ( Scores.new_score == -1 )
				{
					one = "#YOU_DID_IT#";
					two = "#NO_NEW_TIME#";
					three = "#TIME#";
					four = "#BEST_TIME#";
				}
				else
				{
					one = "#WELL_DONE#";
					two = "#BEAT_BEAT_TIME#";
					three = "#NEW_BEST#";
					four = "#PREVIOUS_BEST#";
				}

				// A dead_timer of 1 makes Update add the buttons on the next frame; the menu tune
				// returns after 100 frames, or after 130 when there is a new best.
				dead_timer = 1;
				trigger_menu_music = 100;

				if ( Scores.new_score != -1 )
				{
					dead_timer = 1;
					trigger_menu_music = 130;
				}

				int display = Game.score;
				// The stored best time for the zone in slot 0, shown beside this run's time.
				int last = Scores.Get_Score(Zone.current_zone, 0);

				time_x = SX(28);
				best_x = SX(60);

				// Languages after UK in the enum get both columns two percent further left.
				if ( Scores.language > (int)LANGUAGE.UK )
				{
					time_x = SX(26);
					best_x = SX(58);
				}

				fonts.Centre(1, one, 12, 1, 0, 0xFFFFDAD9);

				fonts.Centre(2, two, 140, 1, 0, 0xFFF4BEBE);
			
				fonts.Add( 2, three, time_x, 250, 1, 0, 0xFFF4BEBE);
				fonts.Time(2, display, time_x, 250+FontManager.Get_Font_Height(2), 1, 0, 0xFFF4BEBE);

				fonts.Add( 2, four, best_x, 250, 1, 0, 0xFFF4BEBE);
				fonts.Time( 2, last, best_x, 250+FontManager.Get_Font_Height(2), 1, 0, 0xFFF4BEBE);

				float scale = 0.7f;
		
				// Station picture at 70 percent size, lowered by its station_y nudge.
				sony.Colour(sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + currently_selected_level*6, SX(50), 300.0f+SY(station_y[currently_selected_level])*scale, 0, scale ), 0xFFFFFFFF );
				
				Lightning();
			}
				break;
				
			case STATES.WIN_PROFANITY:
			{
				sony.Create( Sony.SPRITE_SCREEN, "screen_menu.png" );
				Clear_Buttons(CLEAR.BOTH);

				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				one = "#WELL_DONE#";
				two = "#ERROR_TOORUDE#";

				fonts.Centre(1, one, 12, 1, 0, 0xFFFFDAD9);

				fonts.Add_Multiline(2, two, SX(20), 240, SX(60), 1, 0, 0xFFF4BEBE );

				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
					SX(50), 650, 600, 80, BUTTONS.BACK,
					0xFFF4BEBE, 2, "#OK#", 1.0f );

				Lightning();
			}
				break;

			case STATES.ERROR_POST:
			{
				sony.Create( Sony.SPRITE_SCREEN, "screen_menu.png" );
				Clear_Buttons(CLEAR.BOTH);

				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				one = "#SORRY#";
				two = "#ERROR_POSTING#";

				fonts.Centre(1, one, 12, 1, 0, 0xFFFFDAD9);

				fonts.Add_Multiline(2, two, SX(20), 240, SX(60), 1, 1, 0xFFF4BEBE );

				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
					SX(50), 650, 600, 80, BUTTONS.BACK, 
					0xFFF4BEBE, 2, "#OK#", 1.0f );

				Lightning();
			}
				break;

			case STATES.WIN_FAKE:
			{
				sony.Create( Sony.SPRITE_SCREEN, "screen_menu.png" );
				Clear_Buttons(CLEAR.BOTH);

				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				one = "#YOU_DID_IT#";
				two = "#NO_NEW_TIME#";
				three = "#TIME#";
				four = "#BEST_TIME#";

				// buttons
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
						SX(50), 450, 600, 80, BUTTONS.START, 
						0xFFF4BEBE, 2, "#RESTART#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
						SX(50), 550, 600, 80, BUTTONS.SCORES, 
						0xFFF4BEBE, 2, "#SCORES#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
					SX(50), 650, 600, 80, BUTTONS.BACK, 
					0xFFF4BEBE, 2, "#LEVEL_SELECT#", 1.0f );

				int display = Game.score;
				int last = Scores.Get_Score(Zone.current_zone, 0); // local high

				time_x = SX(28);
				best_x = SX(60);

				if ( Scores.language > (int)LANGUAGE.UK )
				{
					time_x = SX(26);
					best_x = SX(58);
				}

				fonts.Centre(1, one, 12, 1, 0, 0xFFFFDAD9);

				fonts.Centre(2, two, 140, 1, 0, 0xFFF4BEBE);
			
				fonts.Add( 2, three, time_x, 250, 1, 0, 0xFFF4BEBE);
				fonts.Time(2, display, time_x, 250+FontManager.Get_Font_Height(2), 1, 0, 0xFFF4BEBE);

				fonts.Add( 2, four, best_x, 250, 1, 0, 0xFFF4BEBE);
				fonts.Time( 2, last, best_x, 250+FontManager.Get_Font_Height(2), 1, 0, 0xFFF4BEBE);

				float scale = 0.7f;
		
				sony.Colour(sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + currently_selected_level*6, SX(50), 300.0f+SY(station_y[currently_selected_level])*scale, 0, scale ), 0xFFFFFFFF );
				
				Lightning();
			}
				break;

			case STATES.STARTUP:
			{
				sounds.Startup_Screen();

				Clear_Buttons(CLEAR.BOTH);

				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				// touching anywhere skips the startup screen
				Add_Button(-1, -1, -1, SX(50), SY(50), 840, 560, BUTTONS.START, 0xFFFFFFFF, 1.0f );
				
				// Countdown for the automatic advance done in Update.
				dead_timer = 200;
			}
				break;

			case STATES.DEAD_TOP:
			case STATES.DEAD_BOTTOM:
			case STATES.DEAD_TIME:
			{
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );
				// Zero, so Update moves to game over on the next frame.
				dead_timer = 0;
			}
				break;
			
			case STATES.GAME_OVER_TIME:
			case STATES.GAME_OVER_TOP:
			case STATES.GAME_OVER_BOTTOM:
			{
				System.Console.WriteLine(current_state);
				Clear_Buttons(CLEAR.BOTH);
				sony.Create( Sony.SPRITE_SCREEN, "screen_menu.png" );
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				two = "#GAME_OVER#";

				fonts.Centre(1, two, 12, 1, 0, 0xFFFFDAD9 );

				if ( current_state == STATES.GAME_OVER_BOTTOM )
				{
					one = "#GAME_OVER_BOTTOM#"; 
				}
				else if ( current_state == STATES.GAME_OVER_TOP )
				{
					one = "#GAME_OVER_TOP#"; 
				}
				else
				{
					one = "#GAME_OVER_TIME#"; 
				}
				
				fonts.Centre(2, one, 130, 1, 0, 0xFFF4BEBE );


				float scale = 0.7f;
		
				// The station picture is drawn greyed for a loss.
				sony.Colour(sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + currently_selected_level*6, SX(50), 300.0f+SY(station_y[currently_selected_level])*scale, 0, scale ), 0xFF777777 );


				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
						SX(50), 450, 600, 80, BUTTONS.START,
						0xFFF4BEBE, 2, "#TRY_AGAIN#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
						SX(50), 550, 600, 80, BUTTONS.SCORES, 
						0xFFF4BEBE, 2, "#SCORES#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
						SX(50), 650, 600, 80, BUTTONS.BACK,
						0xFFF4BEBE, 2, "#LEVEL_SELECT#", 1.0f );

				Lightning();
			}
				break;
				
			case STATES.MAIN_MENU:
			{
				Clear_Buttons(CLEAR.BOTH);
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				fonts.Centre(1, "#MAIN_MENU#", 12, 1, 0, 0xFFFFDAD9);

				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 200, 600, 85, BUTTONS.PLAY,
							0xFFF4BEBE, 2, "#PLAY#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 310, 600, 85, BUTTONS.SCORES,
							0xFFF4BEBE, 2, "#SCORES#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 420, 600, 85, BUTTONS.TROPHIES,
							0xFFF4BEBE, 2, "#TROPHIES#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 530, 600, 85, BUTTONS.HELP,
							0xFFF4BEBE, 2, "#INSTRUCTIONS#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 640, 600, 85, BUTTONS.OPTIONS,
							0xFFF4BEBE, 2, "#OPTIONS#", 1.0f );

				Lightning();
			}
				break;
			case STATES.LANGUAGE:
			case STATES.OPT_LANGUAGE:
			{
				Clear_Buttons(CLEAR.BOTH);
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				// Falls back to the first language entry when none has been chosen yet.
				if ( Translation.elected_language == null )
				{
					Translation.elected_language = Translation.languages[0];	// default = english
				}

				fonts.Centre(1, "#LANGUAGE#", 12, 1, 0, 0xFFFFDAD9);

				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 200, 600, 85, BUTTONS.UK,
							0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.UK), 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 310, 600, 85, BUTTONS.ITALY,
							0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.ITALY), 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 420, 600, 85, BUTTONS.GERMANY,
							0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.GERMANY), 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 530, 600, 85, BUTTONS.SPAIN,
							0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.SPAIN), 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 640, 600, 85, BUTTONS.FRANCE,
							0xFFF4BEBE, 2, Translation.Get_Menu_Name((int)LANGUAGE.FRANCE), 1.0f );

				// The first-run picker has no back button, so a language must be chosen.
				if ( current_state != STATES.LANGUAGE )
				{
					Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
									SX(8.5f), 50, 256, 128, BUTTONS.BACK );
				}

				Lightning();
			}
				break;

			case STATES.OPT_EXTRAS:
			{
				Clear_Buttons(CLEAR.BOTH);
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				fonts.Centre(1, "#MORE_GAMES#", 12, 1, 0, 0xFFFFDAD9);

				fonts.Centre(2, "#ALSO_BY_ELRATOR#", 150, 1, 0, 0xFFF4BEBE);

				fonts.Centre(3, "VELOCITY (PS VITA, PSP, PS3)", 250, 1, 0, 0xFFF4BEBE);
				Add_Button( Sony.SPRITE_MORE_VELOCITY, Sony.SPRITE_MORE_VELOCITY, Sony.SPRITE_MORE_VELOCITY, 
							SX(50), 370, 416, 102, BUTTONS.VELOCITY );

				fonts.Centre(3, "COCONUT DODGE (PS VITA, PSP, PS3)", 490, 1, 0, 0xFFF4BEBE);
				Add_Button( Sony.SPRITE_MORE_COCONUT, Sony.SPRITE_MORE_COCONUT, Sony.SPRITE_MORE_COCONUT, 
							SX(50), 610, 416, 102, BUTTONS.COCONUT );

				Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
								SX(8.5f), 50, 256, 128, BUTTONS.BACK );

				Lightning();
			}
				break;

			case STATES.SCORES:
			{
				// A pending new best gets a fresh dialog, and any old one is disposed first;
				// Update opens it once it reports state None.
				if ( Scores.new_score != -1 )
				{
					if ( keyboard != null )
					{
						keyboard.Dispose();
						keyboard = null;
					}
					awaiting_input = KEYBOARD.WAITING;
					keyboard = new TextInputDialog();
				}
				
				// After a failed page fetch the error page replaces the table.
				if ( loading_scores && !Scores.Getting_Scores && !Scores.Get_Score_Success )
				{
					System.Console.WriteLine("get failure, handle with a fat error page");
					Scoreboard_Error();
				}
				else
				{
					Scoreboard();
				}

				Lightning();
				
				Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
								SX(8.5f), 50, 256, 128, BUTTONS.BACK );
				
				Add_Button(  Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
								SX(10), 360, 128, 128, BUTTONS.LEFT
							);
				Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
								SX(100-9.7f), 360, 128, 128, BUTTONS.RIGHT
							);
			}
				break;

			case STATES.ERROR:
			{
				Clear_Buttons(CLEAR.BOTH);
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				fonts.Centre(2, "ERROR: Unable to load save data", 240, 1, 0, 0xFFFFFFFF );
				fonts.Centre(2, "Will carry on regardless", 450, 1, 0, 0xFFFFFFFF );

				Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
								SX(8.5f), 50, 256, 128, BUTTONS.BACK );
			}
				break;

			case STATES.OPTIONS:
			{
				Clear_Buttons(CLEAR.BOTH);
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				fonts.Centre(1, "#OPTIONS#", 12, 1, 0, 0xFFFFDAD9);

				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 400, 600, 85, BUTTONS.LANGUAGE,
							0xFFF4BEBE, 2, "#LANGUAGE#", 1.0f );

				// A one-pixel hotspot on the slider with no sprite. It gives the d-pad a stop at
				// index 1, where left and right change the volume.
				Add_Button(  -1, -1, -1, SX(50), 260, 1, 1, BUTTONS.MUSIC );

				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 510, 600, 85, BUTTONS.CREDITS,
							0xFFF4BEBE, 2, "#CREDITS#", 1.0f );
				Add_Button( Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, 
							SX(50), 620, 600, 85, BUTTONS.EXTRAS,
							0xFFF4BEBE, 2, "#MORE_GAMES#", 1.0f );
			
				Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
								SX(8.5f), 50, 256, 128, BUTTONS.BACK );

				sony.Scale(sony.Add ( Sony.SPRITE_MUSIC, SX(50), 260, 0 ), 2.0f, 2.0f );
				music_bar = sony.Add ( Sony.SPRITE_MUSIC_2, SX(50), 260, 0 );
				sony.Scale( music_bar, 2.0f, 2.0f );
				// The ball starts at SX(20) plus volume times SX(60)/128, an integer division, and
				// Update repositions it every frame.
				music_ball = sony.Add ( Sony.SPRITE_MUSIC_BALL, SX(20) + Scores.music*(SX(60)/128), 270, 0 );

				fonts.Centre(2, "#MUSIC#", 150, 1, 0, 0xFFF4BEBE );

				Lightning();
			}
				break;

			case STATES.CREDITS:
			{
				// credits draw to percentages of the screen
				// the top and bottom points are saved and the text just moves vertically between them
				
				credits.pos += credits.speed;
				
				for ( int i = 0; i < credits.credit_lines.Length; i++ )
				{
					// line_y = py - pos + bottom, so each line rises as pos grows. A line shows
					// only strictly between top and bottom minus its height; otherwise its colour
					// is set to 0.
					int line_y = credits.credit_lines[i].py - (int)credits.pos + credits.bottom ;

					if ( line_y > credits.top && line_y < credits.bottom - credits.credit_lines[i].height )
					{
						sony.Set_Position( credits.credit_lines[i].sprite, SX(50), line_y );
						// The value from Alpha_For_Line is added to a base colour whose alpha byte
						// is zero.
						sony.Colour( credits.credit_lines[i].sprite, (uint)(credits.Alpha_For_Line(i))+0x00FFDAD9u );
					}
					else
					{
						sony.Colour( credits.credit_lines[i].sprite, 0u );
					}
				}
				
				// Once pos passes max_pos the scroll starts again.
				if ( credits.pos > credits.max_pos )
				{
					credits.Reset_Scroll();
				}
			}
				break;

			case STATES.TROPHIES:
			{
				Clear_Buttons(CLEAR.BOTH);
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );
				
				fonts.Centre(1, "#TROPHIES#", 12, 1, 0, 0xFFFFDAD9);
				
				// earned up to 12 trophies
				for ( int i = 0; i < 3; i++ )
				{
					for ( int j = 0; j < 4; j++ )
					{
						// Trophies are laid out in a 3 by 4 grid. Trophy index j+i*4 maps to
						// button value TROPHY_0+index, which Update turns back with pressed-TROPHY_0.
						if ( Scores.Get_Trophy(j+i*4) == 1000 )
						{
							// Earned trophies (value 1000) swap the light and dark graphics, so a
							// press shows the other shade.
							Add_Button(  Sony.SPRITE_TROPHY_LIGHT, Sony.SPRITE_TROPHY_DARK, Sony.SPRITE_TROPHY_ON, 
								SX(27.5f) + j*SX(15), 270+(int)(170*i), 226, 226, BUTTONS.TROPHY_0+j+i*4 );
						}
						else
						{
							Add_Button(  Sony.SPRITE_TROPHY_DARK, Sony.SPRITE_TROPHY_LIGHT, Sony.SPRITE_TROPHY_OFF, 
								SX(27.5f) + j*SX(15), 270+(int)(170*i), 226, 226, BUTTONS.TROPHY_0+j+i*4 );
						}
					}
				}

				Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
								SX(8.5f), 50, 256, 128, BUTTONS.BACK );
				
				Lightning();
			}
				break;
				
			case STATES.TROPHY:
			{
				Clear_Buttons(CLEAR.BOTH);

				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );
				
				// Trophies 8 to 11 are drawn along y 610 behind the popup, whichever trophy is
				// chosen.
				for ( int i = 0; i < 4; i++ )
				{
					if ( Scores.Get_Trophy(i+8) == 1000 )
					{
						sony.Add ( Sony.SPRITE_TROPHY_LIGHT, 
							(float)(SX(27.5f) + i*SX(15)), 
							(610), 0  );
					}
					else
					{
						sony.Add ( Sony.SPRITE_TROPHY_DARK, 
							(float)(SX(27.5f) + i*SX(15)), 
							(610), 0  );
					}
				}
					
				fonts.Centre(1, "#TROPHIES#", 12, 1, 0, 0xFFFFDAD9);

				sony.Add ( Sony.SPRITE_POPUP, SX(50), SY(50), 0 );
				Add_Button( Sony.SPRITE_SMALL_BUTTON, Sony.SPRITE_SMALL_BUTTON_PRESSED, Sony.SPRITE_SMALL_BUTTON_ON, 
					SX(50), SY(70), 400, 128, BUTTONS.CONFIRM, 
					0xFFFFFFFF, 2, "#OK#", 1.0f );
				
				// The popup marks the chosen trophy with its on or off graphic, depending on
				// whether its value is 1000.
				if ( Scores.Get_Trophy(current_trophy) == 1000 )
				{
					sony.Add ( Sony.SPRITE_TROPHY_ON, SX(30), SY(15), 0  );
				}
				else
				{
					sony.Add ( Sony.SPRITE_TROPHY_OFF, SX(30), SY(15), 0  );
				}
				// Title and body come from the tables Setup_Strings filled, so current_trophy must
				// lie in 0..11.
				fonts.Add(2, trophy_short[current_trophy], SX(43), SY(18), 1, 0, 0xFFF4BEBE);

				fonts.Add_Multiline( 2, trophy_long[current_trophy], SX(20), SY(35), SX(60), 1, 3, 0xFFF4BEBE );

				Lightning();
			}
				break;
				
			case STATES.HELP1:
			case STATES.HELP2:
			case STATES.HELP3:
			case STATES.HELP4:
			case STATES.HELP5:
			case STATES.HELP6:
			case STATES.HELP7:
			case STATES.HELP8:
			case STATES.HELP9:
			case STATES.HELP10:
			case STATES.HELP11:
			case STATES.HELP12:
			case STATES.HELP13:
			case STATES.HELP14:
			case STATES.HELP15:
			{
				Clear_Buttons(CLEAR.BOTH);
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

				Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
								SX(8.5f), 50, 256, 128, BUTTONS.BACK );
				
				// Page counter: HELP1 shows 1, and the total is HELP15 - HELP1 + 1, which is 15.
				fonts.Centre(1, "#INSTRUCTIONS# " + (1 + (int)current_state - (int)STATES.HELP1) + "/" + ((int)STATES.HELP15 - (int)STATES.HELP1 + 1), 12, 2, 0, 0xFFF4BEBE );
				
				first_x = SX(34);
				first_y = SY(35);	// y coord of icon image
				second_x = SX(66);	// x coord of the second image
				second_y = SY(35);		// y coord of the second image
				int text_y = SY(51);	// start of text
				// Page number 1..15. The first two pages use it to build the body key, so page 2
				// uses #INS_BODY_OVERVIEW_2#.
				int ins_id = (int)current_state + 1 - (int)STATES.HELP1;
				
				string t_str = "";
				string d_str = "";
				
				int first_image = 0;
				int second_image = 0;
				
				if ( current_state == STATES.HELP1 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_01_A;
					second_image = Sony.SPRITE_INSTRUCTION_01_B;
					t_str = "#INS_TITLE_OVERVIEW#";
					d_str = "#INS_BODY_OVERVIEW_" + ins_id + "#";
				}
				if ( current_state == STATES.HELP2 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_08_B;
					second_image = Sony.SPRITE_INSTRUCTION_01_A;
					t_str = "#INS_TITLE_OVERVIEW#";
					d_str = "#INS_BODY_OVERVIEW_" + ins_id + "#";
				}
				if ( current_state == STATES.HELP3 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_03_A;
					second_image = Sony.SPRITE_INSTRUCTION_03_B;
					t_str = "#INS_TITLE_COLLECTING#";
					d_str = "#INS_BODY_COLLECTING#";
				}
				if ( current_state == STATES.HELP4 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_04_A;
					second_image = Sony.SPRITE_INSTRUCTION_04_B;
					t_str = "#INS_TITLE_BALANCING#";
					d_str = "#INS_BODY_BALANCING#";
				}
				if ( current_state == STATES.HELP5 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_05_A;
					second_image = Sony.SPRITE_INSTRUCTION_05_B;
					t_str = "#INS_TITLE_DRAINING#";
					d_str = "#INS_BODY_DRAINING#";
				}
				if ( current_state == STATES.HELP6 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_05_A;
					second_image = Sony.SPRITE_INSTRUCTION_06_B;
					t_str = "#INS_TITLE_OVERLOADING#";
					d_str = "#INS_BODY_OVERLOADING#";
				}
				if ( current_state == STATES.HELP7 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_07_A;
					second_image = Sony.SPRITE_INSTRUCTION_06_B;
					t_str = "#INS_TITLE_EMPTY#";
					d_str = "#INS_BODY_EMPTY#";
				}
				if ( current_state == STATES.HELP8 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_08_A;
					second_image = Sony.SPRITE_INSTRUCTION_08_B;
					t_str = "#INS_TITLE_MIXING#";
					d_str = "#INS_BODY_MIXING#";
				}
				if ( current_state == STATES.HELP9 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_13_A;
					second_image = Sony.SPRITE_INSTRUCTION_13_B;
					t_str = "#INS_TITLE_MEMORISE#";
					d_str = "#INS_BODY_MEMORISE#";
				}
				if ( current_state == STATES.HELP10 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_09_A;
					second_image = Sony.SPRITE_INSTRUCTION_09_B;
					t_str = "#INS_TITLE_UNDETECTED#";
					d_str = "#INS_BODY_UNDETECTED#";
				}
				if ( current_state == STATES.HELP11 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_10_A;
					second_image = Sony.SPRITE_INSTRUCTION_10_B;
					t_str = "#INS_TITLE_MULTIPLE#";
					d_str = "#INS_BODY_MULTIPLE#";
				}
				if ( current_state == STATES.HELP12 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_11_A;
					second_image = Sony.SPRITE_INSTRUCTION_11_B;
					t_str = "#INS_TITLE_PAIRED#";
					d_str = "#INS_BODY_PAIRED#";
				}
				if ( current_state == STATES.HELP13 )
				{
					first_image = Sony.SPRITE_INSTRUCTION_12_A;
					second_image = Sony.SPRITE_INSTRUCTION_12_B;
					t_str = "#INS_TITLE_CONTAMINATED#";
					d_str = "#INS_BODY_CONTAMINATED#";
				}
				if ( current_state == STATES.HELP14 )
				{		
					first_image = Sony.SPRITE_INSTRUCTION_14_A;
					second_image = Sony.SPRITE_INSTRUCTION_14_B;
					t_str = "#INS_TITLE_FREEZE#";
					d_str = "#INS_BODY_GAUGE_FREEZE#";
				}
				if ( current_state == STATES.HELP15 )
				{		
					first_image = Sony.SPRITE_INSTRUCTION_15_A;
					second_image = Sony.SPRITE_INSTRUCTION_15_B;
					t_str = "#INS_TITLE_EXTRATIME#";
					d_str = "#INS_BODY_CLOCK_FREEZE#";
				}
				
				sony.Add ( first_image, first_x, first_y, 0  );
				sony.Add ( second_image, second_x, second_y, 0  );
				fonts.Add(2, t_str, SX(20), text_y, 1, 0, 0xFFFFDAD9);
				text_y += 12; 
				// The body starts 12 pixels below the title, at the same left edge, and wraps
				// within SX(80) - SX(20).
				text_y += fonts.Add_Multiline( 3, d_str, SX(20), text_y, SX(80)-SX(20), 1, 0, 0xFFFFDAD9);

				Lightning();
				
				Add_Button( Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
						  	SX(10), 360, 128, 128, BUTTONS.LEFT
						  );
				Add_Button( Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
							SX(100-9.7f), 360, 128, 128, BUTTONS.RIGHT
						  );
			}
				break;
				
			case STATES.LEVEL_SELECT:
			{
				// x position of the name and status text under the map.
				int ty_off = SX(31);
			
				Clear_Buttons(CLEAR.BOTH);
				
				// The map art follows progress: zone 9 open picks map 4, otherwise zone 6 picks
				// map 3, otherwise zone 3 picks map 2, otherwise map 1.
				if ( AppMain.Zone_Status(9) > 0 )
				{
					sony.Create(Sony.SPRITE_SCREEN, "screen_select_4.png" );
				}
				else
				if ( AppMain.Zone_Status(6) > 0 )
				{
					sony.Create(Sony.SPRITE_SCREEN, "screen_select_3.png" );
				}
				else
				if ( AppMain.Zone_Status(3) > 0 )
				{
					sony.Create(Sony.SPRITE_SCREEN, "screen_select_2.png" );
				}
				else
				{
					sony.Create(Sony.SPRITE_SCREEN, "screen_select_1.png" );
				}
				
				sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );
					
				Add_Button(  Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
								SX(8.5f), 50, 226, 128, BUTTONS.BACK );

				Add_Button(  Sony.SPRITE_ARROW_LEFT, Sony.SPRITE_ARROW_LEFT_PRESSED, Sony.SPRITE_ARROW_LEFT_ON, 
								SX(6    ), 650, 108, 108, BUTTONS.LEFT
					   );
				Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
								SX(100-6), 650, 108, 108, BUTTONS.RIGHT
					   );
				
				// Status 0 shows a black station and no play button; status 1 shows it grey, and
				// higher statuses in full colour.
				if ( AppMain.Zone_Status(currently_selected_level) == 0 )
				{
					fonts.Add(2, "#UNDER_CONSTRUCTION#", ty_off, 545, 1, 0, 0xFFF4BEBE);
					sony.Colour(sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + currently_selected_level*6, SX(21), (600 + SY(station_y[currently_selected_level])), 0 ), 0xFF000000 );
				}
				else
				{
					fonts.Add(2, level_names[currently_selected_level], ty_off, 545, 1, 0, 0xFFF4BEBE);
					Add_Button( Sony.SPRITE_SMALL_BUTTON, Sony.SPRITE_SMALL_BUTTON_PRESSED, Sony.SPRITE_SMALL_BUTTON_ON, 
								SX(73), 668, 360, 100, BUTTONS.GO,
								0xFFF4BEBE, 2, "#PLAY#", 1.0f );
					if ( AppMain.Zone_Status(currently_selected_level) == 1 )
					{
						sony.Colour(sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + currently_selected_level*6, SX(21), (600 + SY(station_y[currently_selected_level])), 0 ), 0xFF777777 );
					}
					else
					{
						sony.Colour(sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + currently_selected_level*6, SX(21), (600 + SY(station_y[currently_selected_level])), 0 ), 0xFFFFFFFF );
					}
				}

				// Zone counter, so zone 0 shows 1/12.
				fonts.Add(2, (currently_selected_level+1) + "/12", SX(77), 545, 1, 0, 0xFFF4BEBE);
				
				// Spanish and French use the smaller font 3 for the label, set lower, with the
				// time further right.
				if ( Scores.language == (int)LANGUAGE.SPAIN || Scores.language == (int)LANGUAGE.FRANCE )
				{
					fonts.Add(3, "#BEST_TIME#", SX(31), 640, 1, 0, 0xFFF4BEBE);
					fonts.Time(2, Scores.Get_Score( currently_selected_level, 0 ), SX(47), 630, 1, 0, 0xFFF4BEBE);	
				}
				else
				{
					fonts.Add(2, "#BEST_TIME#", SX(31), 630, 1, 0, 0xFFF4BEBE);
					fonts.Time(2, Scores.Get_Score( currently_selected_level, 0 ), SX(45), 630, 1, 0, 0xFFF4BEBE);	
				}

				// Atmosphere percent: 8 per zone with status above 1, plus 2 past 47 and 2 more
				// past 97. Six such zones give 48 + 2 = 50, and all twelve give 96 + 4 = 100.
				int total = 0;
				for ( int i = 0; i < 12; i++ )
				{
					if ( AppMain.Zone_Status(i) > 1 )
					{
						total += 8;
					}
				}
				if ( total > 47 )
				{
					total += 2;
				}
				if ( total > 97 )
				{
					total += 2;
				}

				fonts.Add(2, "#SELECT_POWER_STATION#", SX(69.5f), 20, 1, 0, 0xFFFFFFFF);
				fonts.Add(2, "#ATMOSPHERE# " + total + "%", SX(75  ), 80, 1, 0, 0xFFF4BEBE);
				for ( int i = 0; i < 12; i++ )
				{
					// Station hit areas map zone i to button value LEVEL_0+i, the range Update's level
					// check accepts.
					Add_Button( -1, -1, -1, stations[i,0], stations[i,1], 128, 128, BUTTONS.LEVEL_0+i );

					if ( AppMain.Zone_Status(i) > 0 )
					{
						// The selected station shows its OFF graphic and the others their ON
						// graphic; the win or lose art depends on status being 2.
						if ( i == currently_selected_level )
						{
							if ( AppMain.Zone_Status(i) == 2 )
							{
								sony.Add ( Sony.SPRITE_STATION_WIN_OFF_01 + i*6, stations[i,0], stations[i,1], 0 );
							}
							else
							{
								sony.Add ( Sony.SPRITE_STATION_LOSE_OFF_01 + i*6, stations[i,0], stations[i,1], 0 );
							}
						}
						else
						{
							if ( AppMain.Zone_Status(i) == 2 )
							{
								sony.Add ( Sony.SPRITE_STATION_WIN_ON_01 + i*6, stations[i,0], stations[i,1], 0 );
							}
							else
							{
								sony.Add ( Sony.SPRITE_STATION_LOSE_ON_01 + i*6, stations[i,0], stations[i,1], 0 );
							}
						}
					}
					else
					{
						// A locked station appears only while selected, as its lose-off graphic at
						// reduced alpha.
						if ( i == currently_selected_level )
						{
							sony.Colour(sony.Add ( Sony.SPRITE_STATION_LOSE_OFF_01 + i*6, stations[i,0], stations[i,1], 0 ), 0x99FFFFFF );
						}
					}
				}

				// The guidance toggle appears only for zones with status above 1.
				if ( AppMain.Zone_Status(currently_selected_level) > 1 )
				{
					Add_Button( -1, -1, -1, SX(68), SY(78), 165, 60, BUTTONS.CONTROL );

					sony.Scale(sony.Add ( Sony.SPRITE_SMALL_BUTTON, SX(68), SY(80), 0 ), 1.1f, 1.1f );

					// UK labels join the two keys with no colon.
					if ( Scores.language == (int)LANGUAGE.UK )
					{
						if ( Scores.Get_Tutorial(currently_selected_level) == -1 )
						{
							fonts.Add(3, "#GUIDANCE##OFF#", SX(61.3f), SY(76.5f), 1, 0, 0xAAFFFFFF);
						}
						else
						{
							fonts.Add(3, "#GUIDANCE##ON#", SX(61.3f), SY(76.5f), 1, 0, 0xFFFFFFFF);
						}
					}
					else
					{
						if ( Scores.Get_Tutorial(currently_selected_level) == -1 )
						{
							fonts.Add(3, "#GUIDANCE#:#OFF#", SX(61.3f), SY(76.5f), 1, 0, 0xAAFFFFFF);
						}
						else
						{
							fonts.Add(3, "#GUIDANCE#:#ON#", SX(61.3f), SY(76.5f), 1, 0, 0xFFFFFFFF);
						}
					}
				}
			}
			break;
			
			case STATES.PLAY: break;

			}
		}

		/// <summary>
		/// Draws one leaderboard page for the selected zone: the top three, five rows for
		/// leaderboard_page, the player's own rank and the paging buttons. When ranks must be
		/// refreshed and the page is not cached, it starts a fetch and shows a loading line,
		/// returning before any rows or paging buttons are added.
		/// </summary>
		public void Scoreboard()
		{
			Clear_Buttons(CLEAR.BOTH);
			sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

			fonts.Centre(1, level_names[currently_selected_level], 12, 1, 0, 0xFFFFDAD9);
			fonts.Add( 2, string.Format("{0}/{1}", currently_selected_level+1, 12), SX(71), 18, 1, 0, 0xFFFFDAD9);


			// update all the scoreboard elements
			if ( Scores.update_ranks )
			{
				// Got_Scores checks the cache for this zone and page. On a hit update_ranks is
				// cleared, so later redraws draw from the cache.
				if ( !Scores.Got_Scores(currently_selected_level,leaderboard_page) )
				{
					loading_scores = true;
					Scores.Get_Scores(currently_selected_level,leaderboard_page);
					fonts.Centre(2, "#LOADING#", 325, 1, 0, 0xFFF4BEBE);
					return;
				}
				else
				{
					loading_scores = false;
					Scores.update_ranks = false;
				}
			}

			// wait while a score is being posted to the leaderboard
			if ( Scores.Posting_Score )
			{
				loading_scores = false;
				fonts.Centre(2, "#LOADING#", 325, 1, 0, 0xFFF4BEBE);
				return;
			}

			loading_scores = false;

			Scores.Get_Score(currently_selected_level,0);

			int rows = 5;
			// Page p lists ranked indexes p*5+3 to p*5+7: page 0 gives 3..7 and page 2 gives
			// 13..17, after the top three at 0..2.
			int first = (leaderboard_page)*5+3;
			int top = 355; 
			int i;
			
			int x = SX(50) + 80;

			Scoreboard_TopScore(0, x, 170);
			Scoreboard_TopScore(1, x, 170+Scores.SCORE_TEX_HEIGHT);
			Scoreboard_TopScore(2, x, 170+Scores.SCORE_TEX_HEIGHT*2);

			// The top-three block is a button SX(60) wide and 3.5 score rows tall that sends
			// GLOBAL; its arrow sprite is added at scale 0.
			Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
						SX(50), 220, SX(60), (int)(Scores.SCORE_TEX_HEIGHT*3.5f), BUTTONS.GLOBAL, 0xFFFFFFFF, 0.0f );

			sony.Add ( Sony.SPRITE_SCORE_SEPARATOR, SX(50), (top)-Scores.SCORE_TEX_HEIGHT*0.85f, 0 );
			
			sony.Colour(sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + currently_selected_level*6, SX(26), 220+SY(station_y[currently_selected_level])*0.65f, 0, 0.65f ), 0xFFFFFFFF );
			sony.Add ( Sony.SPRITE_SCORE_SEPARATOR, SX(50), (float)((top)+rows*Scores.SCORE_TEX_HEIGHT-12), 0 );
			
			Online.highscore hi_score;
			int obj;
			
			for(i=0; i<rows; i++)
			{
				hi_score = Scores.Get_Ranked_Score(currently_selected_level, first+i);	// first coming from the page of the leaderboard
				
				uint score_colour = 0xFFF4BEBE;

				// Rows whose rank matches the player's rank turn white; rank 0 never matches.
				if ( Scores.Get_Player_Rank(currently_selected_level).rank == hi_score.rank && hi_score.rank != 0 )
				{
					score_colour = 0xFFFFFFFF;
				}
				obj = sony.Create( hi_score, score_colour, 0 );
				sony.Set_Position( obj, x, top+i*Scores.SCORE_TEX_HEIGHT );
			
			}
			
			// the player's own rank below the page
			hi_score = Scores.Get_Player_Rank(currently_selected_level);
			obj = sony.Create( hi_score, 0xFFFFFFFF, 4 );
			sony.Set_Position( obj, x, top+((float)rows+0.95f)*Scores.SCORE_TEX_HEIGHT );
			
			// option to scroll up
			if ( leaderboard_page > 0 )
			{
				Add_Button(  Sony.SPRITE_LEADERBOARD_UP, Sony.SPRITE_LEADERBOARD_UP_PRESSED, Sony.SPRITE_ARROW_UP_ON, 
					SX(25), 375, 72, 72, BUTTONS.UP, 0xFFFFFFFF, 0.7f );
			}
			else
			{
				sony.Colour(sony.Add ( Sony.SPRITE_LEADERBOARD_UP, SX(25), 375, 0, 0.7f ), 0x33FFFFFFu );
			}
			
			// option to scroll down
			
			bool available = true;
			// Down stays available until Scores knows the last page and the current page has
			// reached it.
			if ( Scores.Got_End_Page(currently_selected_level) )
			{
				int last_page = Scores.Get_End_Page(currently_selected_level);
				if ( last_page <= leaderboard_page )
				{
					available = false;
				}
			}
			
			if ( available )
			{
				Add_Button(  Sony.SPRITE_LEADERBOARD_DOWN, Sony.SPRITE_LEADERBOARD_DOWN_PRESSED, Sony.SPRITE_ARROW_DOWN_ON, 
					SX(25), 530, 72, 72, BUTTONS.DOWN, 0xFFFFFFFF, 0.7f );
			}
			else
			{
				sony.Colour(sony.Add ( Sony.SPRITE_LEADERBOARD_DOWN, SX(25), 530, 0, 0.7f ), 0x33FFFFFFu );
			}

			// jump to the player's own page if they have a rank
			if ( hi_score.isPlayer )
			{
				// hi_score now holds the player's own entry, and the LOCAL jump is added only when
				// it marks the player.
				Add_Button(  Sony.SPRITE_ARROW_RIGHT, Sony.SPRITE_ARROW_RIGHT_PRESSED, Sony.SPRITE_ARROW_RIGHT_ON, 
					SX(25), 655, 72, 72, BUTTONS.LOCAL, 0xFFFFFFFF, 0.7f );
			}
			else
			{
				sony.Colour(sony.Add ( Sony.SPRITE_ARROW_RIGHT, SX(25), 655, 0, 0.7f ), 0x33FFFFFFu );
			}
		}

		/// <summary>
		/// Draws ranked entry id (0..2) at px, py, white when it holds the player's rank, passing
		/// id+1 to sony.Create.
		/// </summary>
		private void Scoreboard_TopScore ( int id, int px, int py)
		{
			
			Online.highscore score = Scores.Get_Ranked_Score( currently_selected_level, id);
			uint score_colour = 0xFFF4BEBE;
			
			if ( Scores.Get_Player_Rank(currently_selected_level).rank == score.rank && score.rank != 0 )
			{
				score_colour = 0xFFFFFFFF;
			}
			
			int score_object = sony.Create( score, score_colour, id+1 );

			sony.Set_Position( score_object, px, py );
			
		}
		
		/// <summary>
		/// Shows the zone title, the station picture and the connection error text, then the local
		/// best below it. It clears loading_scores so Update stops waiting.
		/// </summary>
		public void Scoreboard_Error ()
		{
			loading_scores = false;
			Clear_Buttons(CLEAR.BOTH);
			sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );

			fonts.Centre(1, level_names[currently_selected_level], 12, 1, 0, 0xFFFFDAD9);
			fonts.Add( 2, string.Format("{0}/{1}", currently_selected_level+1, 12), SX(71), 18, 1, 0, 0xFFFFDAD9);

			sony.Colour(sony.Add ( Sony.SPRITE_STATION_ZOOM_ON_01 + currently_selected_level*6, SX(26), 220+SY(station_y[currently_selected_level])*0.65f, 0, 0.65f ), 0xFFFFFFFF );
		
			int y_off = 140;
			y_off += fonts.Add_Multiline( 3, "#ERROR_CONNECTING#", SX(35), y_off, SX(80)-SX(35), 1, 0, 0xFFFFDAD9);

			// Short error text pushes the best time down to y 400; longer text moves it further
			// down.
			if ( y_off < 400 )
			{
				y_off = 400;
			}

			fonts.Centre( 2, string.Format("#YOUR_BEST# {0}", Fonts.Time_String(Scores.Get_Score(currently_selected_level, 0))), y_off, 1, 0, 0xFFFFDAD9 );

		}

		/// <summary>
		/// Builds one hidden sprite per credit line, either translated text or a scaled image, all
		/// at zero alpha; the CREDITS redraw then positions and fades them as they scroll.
		/// </summary>
		public void Credits ()
		{
			credits.Reset_Scroll();
			Clear_Buttons(CLEAR.BOTH);
			sony.Add ( Sony.SPRITE_SCREEN, SX(50), SY(50), 0 );
			Add_Button( Sony.SPRITE_BACK_BUTTON, Sony.SPRITE_BACK_BUTTON_PRESSED, Sony.SPRITE_BACK_BUTTON_ON, 
						SX(8.5f), 50, 256, 128, BUTTONS.BACK );
			fonts.Centre(1, "#CREDITS#", 12, 1, 0, 0xFFFFDAD9);
			for ( int i = 0; i < credits.credit_lines.Length; i++ )
			{
				if ( !credits.credit_lines[i].is_image )
				{
					credits.credit_lines[i].sprite = sony.Create ( Translation.Translate_String(credits.credit_lines[i].text), SX(50), 0, 0xFFFFFFFF, credits.credit_lines[i].font, true );
				}
				else
				{
					credits.credit_lines[i].sprite = sony.Add ( credits.credit_lines[i].image, 0, 0, 0, credits.image_scale );
				}
				sony.Colour( credits.credit_lines[i].sprite, 0x00FFFFFFu );
			}

			Lightning();
		}

		/// <summary>
		/// Adds the two side bolts, each coloured at random from six colours. On the language
		/// options screen the chosen language sets both colours instead.
		/// </summary>
		public void Lightning ()
		{
			uint[] c =  { 0xFF67FE00, 0xFFFF66FF, 0xFFFFFF66, 0xFF3366FF, 0xFF00FFFF, 0xFFFF27AF };
			random_lightning1 = sony.Add ( Sony.SPRITE_SIDE_LIGHTNING, SX(7.2f), SY(58), 0 );
			random_lightning2 = sony.Set_Rotation( sony.Add ( Sony.SPRITE_SIDE_LIGHTNING, SX(93.3f), SY(45.9f), 0 ), 180*FMath.DegToRad );
			
			sony.Colour(random_lightning1, c[random.Next(6)]);
			sony.Colour(random_lightning2, c[random.Next(6)]);

			if ( current_state == STATES.OPT_LANGUAGE )
			{
				switch ( Scores.language )
				{
					case (int)LANGUAGE.UK:
					{
						sony.Colour(random_lightning1, 0xFF3333FF);
						sony.Colour(random_lightning2, 0xFFFFFFFF);
					}
						break;
					case (int)LANGUAGE.FRANCE:
					{
						sony.Colour(random_lightning1, 0xFFFF3333);
						sony.Colour(random_lightning2, 0xFF3333FF);
					}
						break;
					case (int)LANGUAGE.ITALY:
					{
						sony.Colour(random_lightning1, 0xFF33FF33);
						sony.Colour(random_lightning2, 0xFF3333FF);
					}
						break;
					case (int)LANGUAGE.GERMANY:
					{
						sony.Colour(random_lightning1, 0xFF3333FF);
						sony.Colour(random_lightning2, 0xFF33FFFF);
					}
						break;
					case (int)LANGUAGE.SPAIN:
					{
						sony.Colour(random_lightning1, 0xFF33FFFF);
						sony.Colour(random_lightning2, 0xFF3333FF);
					}
						break;
				}
			}
		}

		/// <summary>
		/// This overload adds no label. On the level map, 128x128 buttons are inactive in the d-pad
		/// selector, so the station hotspots are skipped and only the arrows, play and the guidance
		/// toggle are navigated.
		/// </summary>
		public void Add_Button ( int up, int down, int on, int x, int y, int width, int height, BUTTONS transmit )
		{
			for ( int i = 0; i < MAX_BUTTONS; i++ )
			{
				if ( buttons[i].active == false )
				{
					buttons[i].active = true;
					if ( up != -1 )	// will be -1 if it doesn't need a sprite
					{
						buttons[i].sprite = sony.Add(up, x, y, 0);
					}
					// Sprite ids 3 and 22 are drawn at double size; the other overloads do the
					// same.
					if ( up == 3 || up == 22 )
					{
						sony.Scale(buttons[i].sprite, 2, 2);
					}
					buttons[i].up = up; buttons[i].down = down; buttons[i].x = x; buttons[i].colour = 0xFFFFFFFF;
					buttons[i].y = y; buttons[i].width = width; buttons[i].height = height; 
					buttons[i].transmit = transmit; buttons[i].text = ""; buttons[i].label = false;
					buttons[i].scale = 1.0f; buttons[i].font = 0; buttons[i].on = on;
					selector.Add(x, y, current_state != STATES.LEVEL_SELECT || !(width == 128 && height == 128));
					break;
				}

			}
		}

		/// <summary>
		/// Fills a slot like the overload above, but the sprite is added at scale, the double-size
		/// ids get 2*scale, colour becomes the press tint, and the d-pad selector always treats the
		/// button as active.
		/// </summary>
		public void Add_Button ( int up, int down, int on, int x, int y, int width, int height, BUTTONS transmit, uint colour, float scale )
		{
			for ( int i = 0; i < MAX_BUTTONS; i++ )
			{
				if ( buttons[i].active == false )
				{
					selector.Add(x,y);
					buttons[i].active = true;
					if ( up != -1 )	// will be -1 if it doesn't need a sprite
					{
						buttons[i].sprite = sony.Add(up, x, y, 0, scale);
					}
					if ( up == 3 || up == 22 )
					{
						sony.Scale(buttons[i].sprite, 2*scale, 2*scale);
					}
					buttons[i].up = up; buttons[i].down = down; buttons[i].x = x; buttons[i].colour = colour;
					buttons[i].y = y; buttons[i].width = width; buttons[i].height = height; 
					buttons[i].transmit = transmit; buttons[i].text = ""; buttons[i].label = false;
					buttons[i].scale = scale; buttons[i].font = 0; buttons[i].on = on;
					break;
				}
			}
		}

		/// <summary>
		/// Labelled variant: the label is a separate sprite from the translated text, drawn 4
		/// pixels above the centre in the given colour and font, while the button keeps a white
		/// press tint.
		/// </summary>
		public void Add_Button ( int up, int down, int on, int x, int y, int width, int height, BUTTONS transmit, uint colour, int font, string text, float scale )
		{
			int tally = 667-1;

			for ( int i = 0; i < MAX_BUTTONS; i++ )
			{
				if ( buttons[i].active == false )
				{
					tally++;
					selector.Add(x,y);
					buttons[i].active = true;
					if ( up != -1 )	// will be -1 if it doesn't need a sprite
					{
						buttons[i].sprite = sony.Add(up, x, y, 0);
					}
					if ( up == 3 || up == 22 )
					{
						sony.Scale(buttons[i].sprite, 2, 2);
					}
					buttons[i].up = up; buttons[i].down = down; buttons[i].x = x; buttons[i].colour = 0xFFFFFFFF;
					buttons[i].y = y; buttons[i].width = width; buttons[i].height = height;	
					buttons[i].transmit = transmit; buttons[i].text = text; buttons[i].label = true;
					buttons[i].scale = scale; buttons[i].font = font; buttons[i].on = on;
					buttons[i].sprite_label = sony.Create(Translation.Translate_String(text), x, y-4, colour, font, false);

					if ( tally != 666 )
					{
						break;
					}
					float font_width = fonts.Length(font, text, scale);
					fonts.Add(font, text, (int)(x-(font_width/2)), (int)(y+BUTTON_OFFSET*scale), 1, 0, colour);
					break;
				}

			}
		}


		/// <summary>
		/// Fills the trophy and zone-name key tables, with index n holding key number n+1, so
		/// level_names[0] is #LEVEL_1#.
		/// </summary>
		public void Setup_Strings ()
		{
			trophy_long[0] = "#TROPHY_LONG_1#";
		trophy_long[1] = "#TROPHY_LONG_2#";
		trophy_long[2] = "#TROPHY_LONG_3#";
		trophy_long[3] = "#TROPHY_LONG_4#";
		trophy_long[4] = "#TROPHY_LONG_5#";
		trophy_long[5] = "#TROPHY_LONG_6#";
		trophy_long[6] = "#TROPHY_LONG_7#";
		trophy_long[7] = "#TROPHY_LONG_8#";
		trophy_long[8] = "#TROPHY_LONG_9#";
		trophy_long[9] = "#TROPHY_LONG_10#";
		trophy_long[10] = "#TROPHY_LONG_11#";
		trophy_long[11] = "#TROPHY_LONG_12#";

		trophy_short[0] = "#TROPHY_SHORT_1#";
		trophy_short[1] = "#TROPHY_SHORT_2#";
		trophy_short[2] = "#TROPHY_SHORT_3#";
		trophy_short[3] = "#TROPHY_SHORT_4#";
		trophy_short[4] = "#TROPHY_SHORT_5#";
		trophy_short[5] = "#TROPHY_SHORT_6#";
		trophy_short[6] = "#TROPHY_SHORT_7#";
		trophy_short[7] = "#TROPHY_SHORT_8#";
		trophy_short[8] = "#TROPHY_SHORT_9#";
		trophy_short[9] = "#TROPHY_SHORT_10#";
		trophy_short[10] = "#TROPHY_SHORT_11#";
		trophy_short[11] = "#TROPHY_SHORT_12#";

		level_names[0] = "#LEVEL_1#";
		level_names[1] = "#LEVEL_2#";
		level_names[2] = "#LEVEL_3#";
		level_names[3] = "#LEVEL_4#";
		level_names[4] = "#LEVEL_5#";
		level_names[5] = "#LEVEL_6#";
		level_names[6] = "#LEVEL_7#";
		level_names[7] = "#LEVEL_8#";
		level_names[8] = "#LEVEL_9#";
		level_names[9] = "#LEVEL_10#";
		level_names[10] = "#LEVEL_11#";
		level_names[11] = "#LEVEL_12#";
		}

		
		#region SCREEN CONVERSIONS
	//	RESOLUTIONS TO COUNT SCREEN % TO REAL PIXELS
		
		private int SX(float percent)
		{
			// Converts a screen percentage to pixels through sony.SX, dropping any fraction by the
			// int cast.
			return (int)(sony.SX(percent));
		}
		
		private int SY(float percent)
		{
			return (int)(sony.SY(percent));
		}
		#endregion

	}
}
