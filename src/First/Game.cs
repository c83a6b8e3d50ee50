/*
 * Runs a play session where the player keeps fuel gauges inside target bands by tapping pods that
 * spin at six screen nodes. Restart builds the HUD and gauges. Go waits for a touch release and
 * calls Setup for the first pod and nodes. Update then runs Pause, Score and Update_Objects each
 * frame. Update_Objects walks the shared objects list and holds back every list change until the
 * walk ends, while Add and Get_Event build each pod from the zone's level array or, once that
 * ends, at random. A total charge of 100 leads through Setup_Win to Win, and a needle kept in a
 * danger band too long calls Game_Over.
 */
using System;
using System.Collections.Generic;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;
using Sce.PlayStation.Core;

namespace First
{	
	/// <summary>
	/// HANDLES BOTH GAMEPLAY AND UPDATING OSCILLOSCOPE
	/// </summary>
	public class Game
	{	
		/// <summary>
		/// Shared across the class. Pause moves it between PAUSED and RESTART_YES_NO. SKIP lasts
		/// only one frame, because Update sets it back to UNPAUSED after Pause returns.
		/// </summary>
		public static PAUSE_MODE pause_mode = PAUSE_MODE.UNPAUSED;
		
		/// <summary>
		/// Width given to every pause-menu button that Pause and Set_Pause create.
		/// </summary>
		const int PAUSE_BUTTON_WIDTH = 590;
		/// <summary>
		/// Frames a popup stays fully opaque. Popup adds this to its time argument, so a time of 10
		/// gives a 160-frame message.
		/// </summary>
		const int MESSAGE_HOLD = 150;
		/// <summary>
		/// Frames over which a popup fades at the end of its life. The message branch maps frames
		/// 10 down to 0 onto alpha 1 down to 0.
		/// </summary>
		const int POPUP_DURATION = 10;  	
		/// <summary>
		/// Seconds a needle may stay above the top band before Game_Over. Update_Objects multiplies
		/// by 60 frames, so 5 allows up to 300 frames.
		/// </summary>
		const int TOP_MAX = 5;
		/// <summary>
		/// The same limit for the bottom band, also compared as BOTTOM_MAX * 60 frames.
		/// </summary>
		const int BOTTOM_MAX = 5;
		const int GAUGE_DRAIN_TIMER = 10;
		/// <summary>
		/// Needle fall per frame while a finger stays on the selected gauge for more than 10
		/// frames. It is copied into gauge_drain_rate.
		/// </summary>
		const float GAUGE_DRAIN_RATE = 0.005f;
		/// <summary>
		/// Upper danger threshold in percent. Divided by 100 it is a needle value of 0.97.
		/// </summary>
		const int DANGER_ZONE_TOP = 97;
		/// <summary>
		/// Lower danger threshold. Needles below 0.03 count as rock bottom.
		/// </summary>
		const int DANGER_ZONE_BOTTOM = 3;
		const int SKULL_NODE_PENALTY = 10;
		/// <summary>
		/// Frames a powerup pod stays hidden after it is spawned. item.delay counts this down
		/// before the pod starts spinning.
		/// </summary>
		const int DELAY_BEFORE_POWERUP = 10;
		/// <summary>
		/// Base per-frame charge gain of an in-band gauge. The BAR case of Add scales it by
		/// contribution / 50.
		/// </summary>
		const float NODE_BOOSTER = 0.2f;
		/// <summary>
		/// Base per-frame charge loss of a gauge outside its band, scaled the same way as the gain.
		/// </summary>
		const float NODE_DRAINER = 1.5f;
		/// <summary>
		/// Frames added to circle_pairs by each touch on a pair pod. The boost needs both pods hit
		/// while the count is above this value.
		/// </summary>
		const int PAIRS_POWERUP_WINDOW = 5;
		/// <summary>
		/// Number of band entries needed for the trophy stored at index 3. The next constant is the
		/// count for index 4.
		/// </summary>
		const int TROPHY_4_THRESHOLDS = 100;
		const int TROPHY_5_THRESHOLDS = 200;
		const int TROPHY_7_LEVEL_10_LIMIT = 120;	//2 minute limit
		/// <summary>
		/// Boosts in a row, with no missed or bad pod, needed for the trophy at index 9.
		/// total_boosts must exceed this value.
		/// </summary>
		const int TROPHY_10_PODS_WITHOUT_DYING = 100;
		/// <summary>
		/// Completed pair boosts needed for the trophy at index 7.
		/// </summary>
		const int TROPHY_8_PAIRS = 100;
		/// <summary>
		/// Bad pods touched that are needed for the trophy at index 11.
		/// </summary>
		const int TROPHY_12_BAD_POWERUPS = 50;
		
		public const int WIN_NEW_TIME_MUSIC_DELAY = 130;
		public const int WIN_MUSIC_DELAY = 1 * 100;
		const int TOTAL_X_POSITION = 435; //Not logical. Centre would be 480. Because it's too overlappy otherwise
		/// <summary>
		/// Total charge that plays the wind-up sound when crossed upward. Wind-down sits 5 points
		/// lower, so a total hovering near 90 does not switch sounds every frame.
		/// </summary>
		const int WIND_UP_LEVEL = 90;
		const int WIND_DOWN_LEVEL = 85;
		
		float boost = 0;					//Speed up the needle momentarily!
		bool suck = false;					//Slow the needle a bit?
		/// <summary>
		/// Set when a bad or bedlam pod is touched. The selected gauge takes 0.1 off its needle on
		/// its next pass and then clears the flag.
		/// </summary>
		bool bad_powerup_hit;
		/// <summary>
		/// Counts unpaused playing frames, minus frames under clock freeze. Win passes it to
		/// Scores.Check_Score.
		/// </summary>
		public static int score;
		/// <summary>
		/// Elapsed play frames shown on the clock. Win compares it with 60 * 120 for the zone 9
		/// trophy.
		/// </summary>
		int timer;
		/// <summary>
		/// Frames in a row with at least one needle below the bottom band. Any frame with none
		/// resets it to 0.
		/// </summary>
		int bottom_timer = 0;
		int top_timer = 0;
		/// <summary>
		/// Node of the latest pod and of the pod before it. Get_Event avoids both when it places a
		/// new pod. Starting at 8, outside nodes 0 to 5, leaves the first choice free.
		/// </summary>
		int last_wheel = 8;
		int last_wheel_old = 8;
		/// <summary>
		/// Countdown that Restart sets to 10. While it is positive, Update runs only Go, which
		/// holds it at 1 until a touch is released.
		/// </summary>
		float go;
		/// <summary>
		/// current_colour picks the gauge that boosts and drains act on. last_colour keeps its
		/// value from the end of the previous frame, so a difference during the walk means the
		/// colour was switched.
		/// </summary>
		COLOURS current_colour = COLOURS.GREEN;
		COLOURS last_colour = COLOURS.GREEN;
		float gauge_drain_rate = GAUGE_DRAIN_RATE;
		
		/// <summary>
		/// Pending popup built by Popup. add_message queues it onto objects after the walk, so only
		/// the latest popup made in a frame is queued.
		/// </summary>
		Game_Object message = new Game_Object();
		
		System.Random random = new System.Random();
		
		Sprites sprites;
		Sony sony;
		Fonts fonts;
		Menus menus;
		Sounds sounds;
		/// <summary>
		/// Supplies speeds, bands, boost sizes and the colour count. Set_Zone must set it before
		/// Restart builds the gauges.
		/// </summary>
		Zone current_zone;
		STATES current_state;
		SCREENS current_screen;
		/// <summary>
		/// Sprite handle of the pause panel, killed on resume, restart and quit.
		/// </summary>
		int popup;
		/// <summary>
		/// Sum of every gauge's drain value this frame, rebuilt from 0 by each walk. A total of 100
		/// or more starts the win.
		/// </summary>
		float total_charge;
		/// <summary>
		/// Every live object, walked in insertion order each frame. Restart adds the HUD items and
		/// gauges, Setup adds the first pod and the nodes, and later pods, popups and woken gauges
		/// go to the end.
		/// </summary>
		LinkedList<Game_Object> objects = new LinkedList<Game_Object>();
		/// <summary>
		/// Phase that grows by 0.08 each frame. It drives the pulsing danger warnings and the
		/// freeze flashes.
		/// </summary>
		float sine;
		/// <summary>
		/// Frames left in the win sequence. While it is nonzero, gameplay updates stop, and Win
		/// runs when it reaches 1.
		/// </summary>
		int win_timer;
		int pause_sprite;
		TUTORIAL current_tutorial;
		/// <summary>
		/// Per-frame charge gain and loss scaled to the zone's colour count. Every BAR creation
		/// recomputes them.
		/// </summary>
		float node_booster = NODE_BOOSTER;
		float node_drainer = NODE_DRAINER;
		/// <summary>
		/// Sprite handle of the tutorial arrow marker, or -1 when there is none. Score kills and
		/// redraws it every frame.
		/// </summary>
		int marker_sprite = -1;
		/// <summary>
		/// Read position in the zone's level array. Get_Event advances it, and a colour switch
		/// steps it back one so the cancelled pod is replayed.
		/// </summary>
		int current_event;
		POWERUPS next_powerup = POWERUPS.NONE;
		/// <summary>
		/// Next node for a bedlam pod. Add skips last_wheel, so five bedlam pods fill the five
		/// nodes the host does not use.
		/// </summary>
		int next_bedlam_wheel;
		/// <summary>
		/// True while Get_Event reads the level array. The -1 end marker sets it false, and only
		/// Restart sets it true again.
		/// </summary>
		bool using_arrays = true;
		
		/// <summary>
		/// Event codes used in the level arrays. Code 0 asks for a free node and 1 to 6 name nodes
		/// 0 to 5. Get_Event turns codes 7 to 17 into a powerup value by subtracting BAD, so BAD
		/// gives 0 and FREEZE gives 10.
		/// </summary>
		public const int BAD = 7;
		public const int TWO = 8;
		public const int THREE = 9;
		public const int FOUR = 10;
		public const int FIVE = 11;
		public const int PAIRS = 12;
		public const int ARROW = 13;
		public const int BLAM1 = 14;
		public const int BLAM3 = 15;
		public const int SCORE = 16;
		public const int FREEZE = 17;
		/// <summary>
		/// Tutorial codes 18 to 24 raise a title popup. The code after each one is the one actually
		/// used for the pod.
		/// </summary>
		public const int TUT_PAIRS = 18;
		public const int TUT_BEDLAM = 19;
		public const int TUT_UNDETECTED = 20;
		public const int TUT_BAD = 21;
		public const int TUT_MULTIPLE = 22;
		public const int TUT_GAUGE_FREEZE = 23;
		public const int TUT_CLOCK_FREEZE = 24;
		
		/// <summary>
		/// Count of live pair pods. It is set to 1 for a new pair, and a new pod is spawned when it
		/// drops to 0.
		/// </summary>
		int pairs = 1;
		/// <summary>
		/// Frames of gauge freeze left. The freeze stops fuel loss and halves pod spin. A freeze
		/// pod sets it to 300, and the timer branch lowers it once per frame.
		/// </summary>
		int gauge_freeze = 0;
		/// <summary>
		/// Frames of clock freeze left, set to 300 by a score pod. The timer branch lowers it twice
		/// per frame, so the freeze lasts about 150 frames.
		/// </summary>
		int clock_freeze = 0;
		int[] pod_sounds = new int[] { 15 };
		/// <summary>
		/// True while message holds a popup that has not yet been added to objects.
		/// </summary>
		bool add_message = false;
		/// <summary>
		/// Tutorial state slots. Slot 2 times the side swap of the touch-pods text. Slot 7 stores 1
		/// plus the colour value of the gauge that raised a fuel warning. Slots 4, 6 and 8 mark
		/// tips already shown.
		/// </summary>
		int[] conditional_messages = new int[20];
		/// <summary>
		/// Pods boosted in a row. A missed pod or a touched bad pod resets it to 0.
		/// </summary>
		int total_boosts = 0;
		int[,] pod_tut = new int[,] {{ 723, 220 }, { 323, 220 }, { 723, 220 }};
		/// <summary>
		/// One flag per colour, indexed by colour value minus 1, set while that gauge is inside its
		/// band. It drives node visibility, the band sounds and the waking of dormant gauges.
		/// </summary>
		bool[] actives = new bool[6];
		bool[] unlocks = new bool[7];
		/// <summary>
		/// Get_Event sets this only for scripted fixed-node pods, and Detect_Touch then also
		/// accepts a finger sliding onto a pod. It reflects the latest spawn, not the pod being
		/// tested.
		/// </summary>
		bool swipe_allowed = false;
		
		/// <summary>
		/// Tint for each colour value. Gauges and pods index it with their COLOURS value, and
		/// freeze and score pods use entry 0.
		/// </summary>
		uint[] cols = new uint[] {
			0xffffffff,
			0xFF67FE00,	//Green
			0xFFFF66FF,	//Pink
			0xFFFFFF66,	//Blue
			0xFF3366FF,	//Orange
			0xFF00FFFF,	//Yellow
			0xFFFF27AF	//Purple					
			};
		
		/// <summary>
		/// Screen position of each pod node. Nodes 0 to 2 form the left column and 3 to 5 the
		/// right, and nodes n and n+3 sit at the same height.
		/// </summary>
		int[,] wheels = new int[,] { { 111, 128 }, { 179, 355 }, { 145, 590 }, {  1085, 128 }, { 1017, 355 }, { 1051, 590 }};
		/// <summary>
		/// Gauge x position for each colour value minus 1. node_x below repeats the list shifted 3
		/// pixels for the node sprites.
		/// </summary>
		int[] bar_x = new int[] { 	548,
									649,
									751, 
									446, 
									343,
									853 };
		
		int[] node_x = new int[] { 	551,
									652,
									754, 
									449, 
									346,
									856 };
		
		/// <summary>
		/// Every pairing of a left node (0 to 2) with a right node (3 to 5), so the two pods of a
		/// pair always sit on opposite sides.
		/// </summary>
		int[,] safe_pairs = new int[,] { { 0,3 }, { 0,4 }, { 0,5 }, {1,3}, {1,4}, {1,5}, {2,3}, {2,4}, {2,5} };
		/// <summary>
		/// Two left/right pairs per row, with no node repeated. Three times three choices for the
		/// first pair and two times two for the second give the 36 rows.
		/// </summary>
		int[,] safe_quads = new int[,] { 
			{ 0, 3, 1, 4},
			{ 0, 3, 1, 5},
			{ 0, 3, 2, 4},
			{ 0, 3, 2, 5},
			{ 0, 4, 1, 3},
			{ 0, 4, 1, 5},
			{ 0, 4, 2, 3},
			{ 0, 4, 2, 5},
			{ 0, 5, 1, 3},
			{ 0, 5, 1, 4},
			{ 0, 5, 2, 3},
			{ 0, 5, 2, 4},
			{ 1, 3, 0, 4}, 
			{ 1, 3, 0, 5}, 
			{ 1, 3, 2, 4}, 
			{ 1, 3, 2, 5}, 
			{ 1, 4, 0, 3}, 
			{ 1, 4, 0, 5}, 
			{ 1, 4, 2, 3}, 
			{ 1, 4, 2, 5}, 
			{ 1, 5, 0, 3}, 
			{ 1, 5, 0, 4}, 
			{ 1, 5, 2, 3}, 
			{ 1, 5, 2, 4}, 
			{ 2, 3, 0, 4}, 
			{ 2, 3, 0, 5}, 
			{ 2, 3, 1, 4}, 
			{ 2, 3, 1, 5}, 
			{ 2, 4, 0, 3}, 
			{ 2, 4, 0, 5}, 
			{ 2, 4, 1, 3}, 
			{ 2, 4, 1, 5}, 
			{ 2, 5, 0, 3}, 
			{ 2, 5, 0, 4}, 
			{ 2, 5, 1, 3}, 
			{ 2, 5, 1, 4} 
		};
		
		/// <summary>
		/// Frame window for a pair hit. Each touch on either pair pod adds 5 and the count falls by
		/// 1 per frame. At 0 both hit flags clear. Hitting both pods in one frame gives 10, while a
		/// single tap gives only 5 and fails the &gt; 5 test.
		/// </summary>
		int circle_pairs = 0;
		bool circle_pairs_master = false;
		bool circle_pairs_slave = false;
		/// <summary>
		/// Icon of the current pair (0 pairs, 1 diamond, 2 star), kept in a field so the slave pod
		/// copies the host's icon.
		/// </summary>
		int next_pairs_icon;
		/// <summary>
		/// Row of safe_pairs that Get_Event chose for a pair. Add reads its second column to place
		/// the slave, so the slave must be created right after that Get_Event.
		/// </summary>
		int current_safe_pair;
		
		/// <summary>
		/// Per colour, set once a needle comes back out of the top band (trophy_up) or from rock
		/// bottom (trophy_down). The trophies need all six entries, so they need a zone with six
		/// live gauges.
		/// </summary>
		bool[] trophy_up = new bool[6];
		bool[] trophy_down = new bool[6];
		
		public Game() {
		}
			
		
		
		POWERUPS choice;
		
		
		
		/// <summary>
		/// Scripted pod codes for zone 0, and each zone has its own array. Every array ends with
		/// two -1 values, so Get_Event's look-ahead at current_event + 1 stays inside it.
		/// </summary>
		int[] level_0 = {5, 2, 1, 4, 6, 3, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 6, 3, 1, 4, 3, 2, 1, 4, 5, 6, 5, 4, 1, 2, 3, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 6, 3, 5, 2, 4, 1, 5, 2, 6, 3, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, -1, -1};
		int[] level_1 = {1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, -1, -1};
		/// <summary>
		/// For example, the 21 followed by 7 shows the bad-pod tutorial title and then spawns a bad
		/// pod.
		/// </summary>
		int[] level_2 = {1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 21, 7, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 7, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 7, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 7, 2, 5, 2, 5, 2, 5, 2, 5, 7, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 7, 1, 2, 3, 1, 2, 3, 7, 4, 5, 6, 4, 5, 6, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 7, 7, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 7, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, -1, -1};
		int[] level_3 = {4, 5, 6, 4, 5, 6, 1, 2, 3, 1, 2, 3, 22, 8, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 9, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 7, 1, 2, 3, 2, 1, 7, 4, 5, 6, 5, 4, 8, 1, 4, 6, 3, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 6, 3, 1, 4, 7, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 7, 4, 6, 3, 1, 3, 6, 4, 8, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 9, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 10, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 7, 1, 2, 3, 2, 1, 4, 5, 6, 5, 4, 8, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 11, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 9, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 10, 7, 11, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, -1, -1};
		/// <summary>
		/// Here 18 followed by 12 opens the pairs tutorial and then spawns the first pair.
		/// </summary>
		int[] level_4 = {1, 2, 3, 2, 1, 7, 4, 5, 6, 5, 4, 18, 12, 7, 12, 7, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 12, 12, 7, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 12, 7, 4, 6, 3, 1, 3, 6, 4, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 12, 12, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 12, 12, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 12,
		1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 12, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 12,
		1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 7,
		4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 7,
		1, 4, 6, 3, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 6, 3, 1, 4, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 12, 12, 7, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 12, 7, 4, 6, 3, 1, 3, 6, 4,
		1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 12, 12, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 12, 12, 1, 2, 3, 2, 1, 7, 4, 5, 6, 5, 4, -1, -1};
		int[] level_5 = {12, 12, 12, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 8, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 12, 12, 12, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 9, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 12, 12, 12, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 10,
		4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 12, 12, 12, 1, 2, 3, 2, 1, 7, 4, 5, 6, 5, 4, 7,
		4, 6, 3, 1, 3, 6, 4, 9, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 11, 12, 12, 12, 1, 4, 6, 3, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 6, 3, 1, 4, 11, 10, 9, 8, 7, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 12, 12, 12,
		4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 12, 12, 12, 1, 2, 3, 2, 1, 7, 4, 5, 6, 5, 4, 12, 12, 12, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 12, 12, 12, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 8,
		1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 12, 12, 12, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 9, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 12, 12, 12, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 10, -1, -1};
		int[] level_6 = {1, 2, 3, 1, 2, 3, 7, 4, 5, 6, 4, 5, 6, 20, 13, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 13, 13, 13, 1, 2, 3, 2, 1, 7, 4, 5, 6, 5, 4, 12, 4, 6, 3, 1, 3, 6, 4, 12, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 13, 13, 13,
		1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 13, 13, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 7, 12, 12,
		1, 4, 6, 3, 12, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 6, 3, 1, 4, 12, 12, 1, 2, 3, 1, 2, 3, 7, 4, 5, 6, 4, 5, 6, 12, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 13, 13, 13,
		12, 13,
		1, 2, 3, 2, 1, 7, 4, 5, 6, 5, 4, 12, 4, 6, 3, 1, 3, 6, 4, 12, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 13, 13, 13,
		1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 13, 13, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 7, 12, 12,
		1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 13, 13, 13,
		1, 2, 3, 2, 1, 7, 4, 5, 6, 5, 4, 12, 4, 6, 3, 1, 3, 6, 4, 12, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 13, 13, 13,
		1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 13, 13, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 7, 12, 12,
		1, 4, 6, 3, 12, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 6, 3, 1, 4, 12, 12, -1, -1};
		int[] level_7 = {4, 6, 3, 1, 3, 6, 4, 24, 16, 12, 12, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 7, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 13, 13, 13, 13,
		16, 1, 2, 3, 1, 2, 3, 12, 4, 5, 6, 4, 5, 6, 13, 8, 7, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 12, 12, 16, 8, 12, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1,
		10, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 9, 12, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 16, 13, 13, 13, 13,
		1, 2, 3, 2, 1, 7, 12, 7, 12, 4, 5, 6, 5, 4, 8, 16,
		4, 6, 3, 1, 3, 6, 4, 9, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 10, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4,
		11, 7, 7, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 7, 3, 2, 1, 3, 2, 1, 7, 4, 6, 3, 1, 3, 6, 4, 16, 12, 11, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 13,
		1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 3, 2, 1, 3, 2, 1, 16, 6, 5, 4, 6, 5, 4, 12, 12, 9,
		1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 10, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 12, 12, 12, 12, -1, -1};
		int[] level_8 = {7, 1, 2, 3, 2, 1, 19, 14, 4, 5, 6, 5, 4, 13, 13, 13, 11, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 14, 4, 6, 3, 1, 3, 6, 4, 8, 12, 12, 12, 16,
		1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 14, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 12, 12, 12,
		1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 14, 14, 16,
		4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 14, 14, 12, 12, 13, 14, 14, 8, 13, 14, 7, 7, 7, 7, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 13, 16,
		4, 6, 3, 1, 3, 6, 4, 13, 13, 13, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 1, 2, 3, 2, 1, 14, 14, 10,
		4, 5, 6, 5, 4, 7, 7, 7, 7, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 8, 16, 9, 13, 13, 13,
		1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 10, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 12, 12, 12, 14, 14, 16,
		4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 11, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 4, 5, 6, 5, 4, 13, 13, 13, 11,
		1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 14, 4, 6, 3, 1, 3, 6, 4, 8, 12, 12, 12, 16,
		1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 14, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 12, 12, 12,
		1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 14, 14, 16,
		4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 14, 14, 12, 12, 13, 14, 14, 8, 13, 14, 7, 7, 7, 7,
		1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 13, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, -1, -1};
		int[] level_9 = {1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 23, 17, 1, 2, 3, 2, 1, 7, 7, 11, 7, 7, 4, 5, 6, 5, 4, 13, 13, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 13, 13, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 17,
		1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 12, 11, 12, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 14, 14, 14, 16, 14, 14, 14, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6,
		13, 13, 11, 13, 13, 17, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 9, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 12, 1, 2, 3, 2, 1, 7, 7, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 7, 7,
		4, 5, 6, 5, 4, 8, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 17, 4, 6, 3, 1, 3, 6, 4, 8, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 13, 13, 14, 14, 9, 13, 13, 12, 12, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 8, 1, 2, 3, 2, 1, 7, 7, 11, 7, 7, 4, 5, 6, 5, 4, 7, 7, 11, 7, 7, 4, 6, 3, 1, 3, 6, 4, 14,
		1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 14, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1,
		-1
		,-1};
		int[] level_10 = {1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 14, 12, 8, 1, 2, 3, 1, 2, 3,
		9, 4, 5, 6, 4, 5, 6, 10, 14, 12, 12, 13, 13, 16, 12, 12, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 13, 13, 11, 13, 13, 14, 14, 9, 14, 14, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 12, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 14, 14, 14, 14, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 17, 7, 7, 7, 7, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 13, 13, 13, 13, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 12, 12, 14, 12, 12, 14, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 13, 13, 13, 13, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 7, 7, 7, 7, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 13, 13, 12, 14,
		13, 13, 13, 16, 12, 14, 13, 13, 13, 13, 12, 14, 1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 14, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 17, 1, 2, 3, 1, 2, 3, 4, 5, 6, 4, 5, 6, 16, 1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 7, 7, 7, 7, 1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 13, 13, 13, 13, 13, 13, 8, 14, 14, 14, 14, 8, 1, 4, 5, 2, 3, 6, 5, 2, 1, 4, -1, -1};
		int[] level_11 = {1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 12, 14, 8, 12, 14, 8, 12, 14,
			1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 12, 12, 12, 4, 5, 6, 3, 2, 1, 13, 13,
			1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 8, 14, 8, 14, 12, 12, 12, 14, 13, 13,
			1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 8, 12, 9, 12, 10, 12, 11, 12, 4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 14, 14, 14, 14, 14,
			1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 17, 12, 12, 12, 8, 12, 8, 12,
			1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 12, 12, 14, 14, 14, 14, 14,
			1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 16, 12, 12, 4, 5, 6, 3, 2, 1, 7,
			1, 4, 5, 2, 3, 6, 3, 2, 5, 4, 1, 7,
			1, 4, 1, 5, 1, 6, 1, 5, 1, 4, 2, 4, 2, 5, 2, 6, 2, 5, 2, 4, 3, 4, 3, 5, 3, 6, 3, 5, 3, 4, 14, 14, 14,
			1, 4, 5, 2, 3, 6, 5, 2, 1, 4, 14, 14, 14,
			1, 4, 2, 5, 3, 6, 2, 5, 1, 4, 8, 12, 9, 12, 10, 12, 11, 12,
			1, 2, 3, 6, 5, 4, 5, 6, 3, 2, 1, 12, 12, 12,
			4, 1, 4, 2, 4, 3, 4, 2, 4, 1, 5, 1, 5, 2, 5, 3, 5, 2, 5, 1, 6, 1, 6, 2, 6, 3, 6, 2, 6, 1, 7,
			16, 14, 14, 14, 14, 14, -1, -1};
		
		
		/// <summary>
		/// INIT called only once on game boot to setup class references
		/// </summary>
		public void Init(Sprites _sprites, Fonts _fonts, Menus _menus, Sounds _sounds, Sony _sony)
		{	
			// Stores the shared service objects. This must run before Restart, which calls into
			// all of them.
			sprites = _sprites;
			fonts = _fonts;
			menus = _menus;
			sounds = _sounds;
			sony = _sony;
			
			//Vector test
			Vector v = new Vector(1, 0);
			// Subscribes Vector_Callback to the Special_Case event of a local Vector, then writes
			// its x field.
			v.Special_Case += new Special_Case_Event_Handler(Vector_Callback);
			v.x = 666;
		}
		
		/// <summary>
		/// Vector callback
		/// </summary>
		static void Vector_Callback (object source, EventArgs e) {
			
			Vector v = (Vector)source;

			// Prints the running count kept in Vector.number_of_vectors.
			Console.WriteLine("666 Callback from vector - " + Vector.number_of_vectors.ToString() + " vectors created!");
        }
		
		/// <summary>
		/// RESTART returns the game to the initial playing state
		/// </summary>
		public void Restart()
		{	
			int m;
			// n receives the bottom y that Add_Multiline returns, and the tutorial marker is
			// placed 350 below it.
			int n = 530;
			score = 0;
			// Clears every sprite, so no gauge or pod of the previous run stays on screen. The
			// object list is cleared separately below.
			sony.Clear();
			sony.Add(Sony.SPRITE_SCREEN, sony.SX(50), sony.SY(50), 0);
			pause_mode = PAUSE_MODE.UNPAUSED;
			menus.Clear_Buttons(CLEAR.TEXT);
			suck = false;
			boost = 0;
			timer = 0;
			bottom_timer = 0;
			top_timer = 0;
			total_charge = 0;
			current_colour = COLOURS.GREEN;
			win_timer = 0;
			marker_sprite = -1;
			circle_pairs = 0;
			using_arrays = true;
			current_event = 0;
			gauge_freeze = 0;
			clock_freeze = 0;
			total_boosts = 0;
			pairs = 1;
			current_tutorial = TUTORIAL.NONE;
			fonts.Centre(2, "#TOUCH_START#", 175, 1.0f, 0, 0xffffffff);
			
			//Show tutorial "touch pods"
			if(Zone.current_zone == 0 && Scores.Get_Tutorial(0) != -1) {
				// Any tutorial state other than -1 (which Win and Game_Over set) restarts the zone
				// 0 tutorial at step 0.
				Scores.Set_Tutorial(0, 0);
				n = fonts.Add_Multiline(3, "#TUT_BODY_1#", 320, 300, 180, 1.0f, 0, 0xffffffff);
				marker_sprite = sony.Add(Sony.SPRITE_MARKER_RIGHT, 430, n + 350, 0);
				// Clears the first five tutorial slots, so the step-0 side-swap timer starts from
				// 0.
				for(m = 0; m < 5; m++) conditional_messages[m] = 0;
			}
			
			//Setup objects
			int y = 481;
			// Makes Update wait in Go for at least nine frames and until a touch is released.
			go = 10;
			objects.Clear();
			
			//Timer
			Add(OBJECT_TYPE.TIMER, 630, 60, COLOURS.BLUE);
			
			//Total
			Add(OBJECT_TYPE.TOTAL, TOTAL_X_POSITION, 60, COLOURS.BLUE);
			
			//Reactor
			Add(OBJECT_TYPE.REACTOR, 350, 60, COLOURS.BLUE);
			
			//Pause
			pause_sprite = sony.Add(Sony.SPRITE_PAUSE, 850, 60, 0);
			// Draws the starting clock and a 0/100 total until Update_Objects takes over the HUD
			// text.
			fonts.Time(2, 0, 662, 30, 1.0f, 0, 0xFFF4BEBE);
			fonts.Add(2, "0/100", 467, 30, 1.0f, 0, 0xFFF4BEBE);
			
			//Bars
			sony.Add(Sony.SPRITE_GAUGE, bar_x[0], y, 0);
			// The first gauge is always live. The others need a zone with more colours, and each
			// starts dormant unless Get_Bar returns 1 for its slot.
			Add(OBJECT_TYPE.BAR, bar_x[0], y, COLOURS.GREEN);
			
			// Each further gauge exists when max_colours exceeds its position, so max_colours 3
			// builds GREEN, PINK and BLUE only. The Get_Bar slots run 3, 4, 1, 0, 5 in this order
			// and must match the same checks in Setup.
			if(current_zone.max_colours > 1) {
				sony.Add(Sony.SPRITE_GAUGE, bar_x[1], y, 0);
				if(current_zone.Get_Bar(3) == 1) {
					Add(OBJECT_TYPE.BAR, bar_x[1], y, COLOURS.PINK);
				}
				else {
					// A dormant gauge has no sprites of its own. Update_Objects replaces it with a
					// BAR and a NODE once the gauge of the previous colour value enters its band.
					Add(OBJECT_TYPE.DORMANT_BAR, bar_x[1], y, COLOURS.PINK);
				}
			}

			if(current_zone.max_colours > 2) {
				sony.Add(Sony.SPRITE_GAUGE, bar_x[2], y, 0);
				if(current_zone.Get_Bar(4) == 1) {
					Add(OBJECT_TYPE.BAR, bar_x[2], y, COLOURS.BLUE);
				}
				else {
					Add(OBJECT_TYPE.DORMANT_BAR, bar_x[2], y, COLOURS.BLUE);
				}
			}
			
			if(current_zone.max_colours > 3) {
				sony.Add(Sony.SPRITE_GAUGE, bar_x[3], y, 0);
				if(current_zone.Get_Bar(1) == 1) {
					Add(OBJECT_TYPE.BAR, bar_x[3], y, COLOURS.ORANGE);
				}
				else {
					Add(OBJECT_TYPE.DORMANT_BAR, bar_x[3], y, COLOURS.ORANGE);
				}
			}
			
			if(current_zone.max_colours > 4) {
				sony.Add(Sony.SPRITE_GAUGE, bar_x[4], y, 0);
				if(current_zone.Get_Bar(0) == 1) {
					Add(OBJECT_TYPE.BAR, bar_x[4], y, COLOURS.YELLOW);
				}
				else {
					Add(OBJECT_TYPE.DORMANT_BAR, bar_x[4], y, COLOURS.YELLOW);
				}
			}

			if(current_zone.max_colours > 5) {
				sony.Add(Sony.SPRITE_GAUGE, bar_x[5], y, 0);
				if(current_zone.Get_Bar(5) == 1) {
					Add(OBJECT_TYPE.BAR, bar_x[5], y, COLOURS.PURPLE);
				}
				else {
					Add(OBJECT_TYPE.DORMANT_BAR, bar_x[5], y, COLOURS.PURPLE);
				}
			}
		}
		
		/// <summary>
		/// SETUP clears the event objects
		/// </summary>
		public void Setup()
		{
			// Runs from Go when the first touch is released, after Restart has built the gauges.
			// The node y of 201 is also used when a dormant gauge wakes.
			int node_y = 201;
						
			//Wheels
			Add(OBJECT_TYPE.WHEEL, 100, 200, COLOURS.GREEN);

			//And timer
			timer = 0;

			total_charge = 0;
			
			//Nodes
			Add(OBJECT_TYPE.NODE, node_x[0], node_y, COLOURS.GREEN);
			// Slots for colours the zone has start false, and slots beyond max_colours start true.
			actives[0] = false;
			
			// For example, max_colours 2 leaves slots 0 and 1 false and slots 2 to 5 true.
			actives[1] = true;
			if(current_zone.max_colours > 1) {
				 actives[1] = false;
				if(current_zone.Get_Bar(3) == 1) {
					Add(OBJECT_TYPE.NODE, node_x[1], node_y, COLOURS.PINK);
				}
			}
			
			actives[2] = true;			
			if(current_zone.max_colours > 2) {
				actives[2] = false;
				if(current_zone.Get_Bar(4) == 1) {
					Add(OBJECT_TYPE.NODE, node_x[2], node_y, COLOURS.BLUE);
				}
			}
			
			actives[3] = true;			
			if(current_zone.max_colours > 3) {
				actives[3] = false;
				if(current_zone.Get_Bar(1) == 1) {
					Add(OBJECT_TYPE.NODE, node_x[3], node_y, COLOURS.ORANGE);
				}
			}
			
			actives[4] = true;	
			if(current_zone.max_colours > 4) {
				actives[4] = false;
				if(current_zone.Get_Bar(0) == 1) {
					Add(OBJECT_TYPE.NODE, node_x[4], node_y, COLOURS.YELLOW);
				}
			}
			
			actives[5] = true;
			if(current_zone.max_colours > 5) {
				actives[5] = false;
				if(current_zone.Get_Bar(5) == 1) {
					Add(OBJECT_TYPE.NODE, node_x[5], node_y, COLOURS.PURPLE);
				}
			}
			
			
			unlocks[0] = unlocks[1] = unlocks[2] = unlocks[3] = unlocks[4] = unlocks[5] = unlocks[6] = false;
			
			//Win/Lose trophies
			trophy_up[0] = trophy_up[1] = trophy_up[2] = trophy_up[3] = trophy_up[4] = trophy_up[5] = false;
			
			trophy_down[0] = trophy_down[1] = trophy_down[2] = trophy_down[3] = trophy_down[4] = trophy_down[5] = false;
			
		}
		
		/// <summary>
		/// UPDATE is the primary logic function of the game, collect touches and update the game objects
		/// /// </summary>
		public void Update(ref STATES _current_state, ref SCREENS _current_screen)
		{	
			// Advances the pulse phase even while paused or waiting to start.
			sine += 0.08f;
			
			current_state = _current_state;
			current_screen = _current_screen;
			
			//Control state
			if(go > 0) Go();
			else {
				//Pause mode
				Pause();
				
				//Update if not paused!
				if(pause_mode == PAUSE_MODE.UNPAUSED && go <= 0 && win_timer == 0)
				{	
					// Score first clears the font layer and redraws the tutorial text.
					// Update_Objects then draws this frame's HUD text over it.
					Score();
					Update_Objects();
				}
				
				// SKIP, set by a restart or quit choice, blocks the object update for exactly one
				// frame and then returns to normal.
				if(pause_mode == PAUSE_MODE.SKIP) {
					pause_mode = PAUSE_MODE.UNPAUSED;
				}
				
				//Timer for win state
				if(win_timer > 0) win_timer--;
				// Setup_Win sets 200, so Win runs 199 frames later. The check comes after the
				// decrement, so Win runs only once.
				if(win_timer == 1) Win();
			}
		}
		
		/// <summary>
		/// SCORE is the setup function used to update the each pod
		/// </summary>
		public void Score()
		{	int n = 430;
			// Clears all text every frame, so each HUD and tutorial string must be redrawn by its
			// owner each frame.
			fonts.Clear();
			// Adds one per playing frame. The timer branch takes it back on clock-freeze frames.
			score++;
			
			//Kill any message
			sony.Kill(marker_sprite);
			marker_sprite = -1;
			
			//Tutorial conditionals
			if(Zone.current_zone == 0 && Scores.Get_Tutorial(0) == 0) {
				// At 200 or more the touch-pods text sits on the right, and below 200 on the left.
				// Once it passes below 0 it is reset to 400. From 400 it therefore shows right for
				// about 200 frames, then left for 200, then swaps back.
				if(conditional_messages[2] < 200) {
					n = fonts.Add_Multiline(3, "#TUT_BODY_2#", 300, 220, 190, 1.0f, 0, 0xffffffff);
					marker_sprite = sony.Add(Sony.SPRITE_MARKER_LEFT, 300, n + 270, 0);
				}
				else {
					n = fonts.Add_Multiline(3, "#TUT_BODY_2#", 723, 220, 190, 1.0f, 0, 0xffffffff);
					marker_sprite = sony.Add(Sony.SPRITE_MARKER_RIGHT, 863, n + 270, 0);
				}
				
				conditional_messages[2]--;
				if(conditional_messages[2] < 0) conditional_messages[2] = (60 * 5) + 100;
				current_tutorial = TUTORIAL.TOUCH_PODS;
			}
			
			// Step 1 (after the first boost) shows the keep-collecting text. Step 2 shows the
			// balance tip and marks slot 4.
			if(Zone.current_zone == 0 && Scores.Get_Tutorial(0) == 1) {
				n = fonts.Add_Multiline(3, "#TUT_BODY_3#", 323, 300, 190, 1.0f, 0, 0xffffffff);
				current_tutorial = TUTORIAL.KEEP_COLLECTING;
			}
			
			if(Zone.current_zone == 0 && Scores.Get_Tutorial(0) == 2) {
				n = fonts.Add_Multiline(3, "#TUT_BALANCED#", 723, 220, 190, 1.0f, 0, 0xffffffff);
				marker_sprite = sony.Add(Sony.SPRITE_MARKER_LEFT, 720, n + 270, 0);
				current_tutorial = TUTORIAL.BALANCED;
				conditional_messages[4] = 1;
			}
			
			// Fuel warnings are raised by Update_Objects. A value of 2 in slot 7 means the gauge
			// with colour value 1, the first gauge, so the text goes to its left with a
			// right-pointing marker.
			if(current_tutorial == TUTORIAL.TOO_MUCH_FUEL) {
				if(conditional_messages[7] == 2) {
					n = fonts.Add_Multiline(3, "#TUT_TOO_MUCH#", 300, 320, 190, 1.0f, 0, 0xffffffff);
					marker_sprite = sony.Add(Sony.SPRITE_MARKER_RIGHT, 430, n + 370, 0);
				}
				else {
					n = fonts.Add_Multiline(3, "#TUT_TOO_MUCH#", 723, 320, 190, 1.0f, 0, 0xffffffff);
					marker_sprite = sony.Add(Sony.SPRITE_MARKER_LEFT, 720, n + 370, 0);
				}
				conditional_messages[6] = 1;
			}
			
			if(current_tutorial == TUTORIAL.NOT_ENOUGH) {
				if(conditional_messages[7] == 2) {
					n = fonts.Add_Multiline(3, "#TUT_NOT_ENOUGH#", 300, 320, 190, 1.0f, 0, 0xffffffff);
					marker_sprite = sony.Add(Sony.SPRITE_MARKER_RIGHT, 430, n + 370, 0);
				}
				else {
					n = fonts.Add_Multiline(3, "#TUT_NOT_ENOUGH#", 723, 320, 190, 1.0f, 0, 0xffffffff);
					marker_sprite = sony.Add(Sony.SPRITE_MARKER_LEFT, 720, n + 370, 0);
				}
			}
			
			if(current_tutorial == TUTORIAL.MISSED) {
				n = fonts.Add_Multiline(3, "#TUT_MISSED#", 300, 320, 200, 1.0f, 0, 0xffffffff);
				conditional_messages[8] = 1;
			}
		}
		
		/// <summary>
		/// PAUSE is the primary logic function of the game, collect touches and update the game objects
		/// /// </summary>
		public void Pause()
		{
			//Check pause
			if(Joypad.start && Joypad.start_old == false && pause_mode == PAUSE_MODE.UNPAUSED)
			{
				Set_Pause();
			}
			else if (pause_mode != PAUSE_MODE.UNPAUSED)
			{
				// Returns the pause button chosen this frame. The checks below are separate ifs,
				// and only the one matching the selection acts.
				BUTTONS selection = menus.Buttons();
				
				//Resume!
				if(selection == BUTTONS.RESUME || Joypad.start && Joypad.start_old == false)
				{
					menus.Clear_Buttons(CLEAR.TEXT);
					pause_mode = PAUSE_MODE.UNPAUSED;
					sony.Kill(popup);
					sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
					return;
				}
				
				if(selection == BUTTONS.RESTART)
				{
					menus.Clear_Buttons(CLEAR.TEXT);
					Pause_Background_Text();
					// The quit confirmation reuses RESTART_YES_NO. The YES buttons, not the mode,
					// tell restart and quit apart.
					pause_mode = PAUSE_MODE.RESTART_YES_NO;
					fonts.Centre(1, "#RESTART#", 121, 1.0f, 0, 0xFFFFDAD9);
					fonts.Centre(2, "#ARE_YOU_SURE?#", 250, 1.0f, 0, 0xFFF4BEBE);
					fonts.Centre(3, "#ALL_PROGRESS_WILL_BE_LOST#", 320, 1.0f, 0, 0xFFF4BEBE);
					menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 420, PAUSE_BUTTON_WIDTH, 95, BUTTONS.RESTART_YES, 0xFFF4BEBE, 2, "#YES#", 1.0f);
					menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 530 , PAUSE_BUTTON_WIDTH, 95, BUTTONS.RESTART_NO, 0xFFF4BEBE, 2, "#NO#", 1.0f);
					sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
				}
				
				if(selection == BUTTONS.RESTART_NO || selection == BUTTONS.QUIT_NO)
				{
					menus.Clear_Buttons(CLEAR.TEXT);
					Pause_Background_Text();
					fonts.Centre(1, "#PAUSED#", 121, 1.0f, 0, 0xFFFFDAD9);
					menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 300, PAUSE_BUTTON_WIDTH, 95, BUTTONS.RESUME, 0xFFF4BEBE, 2, "#RESUME#", 1.0f);
					menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 410 , PAUSE_BUTTON_WIDTH, 95, BUTTONS.RESTART, 0xFFF4BEBE, 2, "#RESTART#", 1.0f);
					menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 520 , PAUSE_BUTTON_WIDTH, 95, BUTTONS.QUIT, 0xFFF4BEBE, 2, "#MAIN_MENU#", 1.0f);
					pause_mode = PAUSE_MODE.PAUSED;
					sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
				}
				
				if(selection == BUTTONS.QUIT)
				{	
					menus.Clear_Buttons(CLEAR.TEXT);
					Pause_Background_Text();
					pause_mode = PAUSE_MODE.RESTART_YES_NO;
					fonts.Centre(1, "#MAIN_MENU_Q#", 121, 1.0f, 0, 0xFFFFDAD9);
					fonts.Centre(2, "#ARE_YOU_SURE?#", 250, 1.0f, 0, 0xFFF4BEBE);
					fonts.Centre(3, "#ALL_PROGRESS_WILL_BE_LOST#", 320, 1.0f ,0, 0xFFF4BEBE);
					menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 420, PAUSE_BUTTON_WIDTH, 95, BUTTONS.QUIT_YES, 0xFFF4BEBE, 2, "#YES#", 1.0f);
					menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 530 , PAUSE_BUTTON_WIDTH, 95, BUTTONS.QUIT_NO, 0xFFF4BEBE, 2, "#NO#", 1.0f);
					sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
				}
				
				if(selection == BUTTONS.RESTART_YES)
				{	
					sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
					// Restart sets pause_mode back to UNPAUSED and go to 10, so Update waits in Go
					// instead of updating objects.
					pause_mode = PAUSE_MODE.SKIP;
					sony.Kill(popup);
					Restart();
				}
				
				if(selection == BUTTONS.QUIT_YES)
				{
					sony.Kill(popup);
					// SKIP stays set until Update clears it, which keeps this frame from running
					// game updates after the state moves to the main menu.
					pause_mode = PAUSE_MODE.SKIP;
					sony.Create(Sony.SPRITE_SCREEN, "screen_menu.png");
					sounds.Music_Load(Sounds.TUNE_0);
					Menus.current_state = STATES.MAIN_MENU;
					menus.Clear_Buttons(CLEAR.BOTH);
					menus.Redraw();
					sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
				}
			}
		}
		
		public void Game_Over(GAME_OVER type)
		{
			sony.Clear();
			sounds.Music_Load(Sounds.TUNE_0);
			fonts.Clear();
			// -1 marks the zone's tutorial as done, so Restart will not replay the zone 0 steps.
			Scores.Set_Tutorial(Zone.current_zone, -1);
			
	 		switch(type)
			{
				case GAME_OVER.BOTTOM:
					sounds.Play(Sounds.SOUND_FAIL, 120, 0);
					Menus.current_state = STATES.DEAD_BOTTOM;
					break;
				case GAME_OVER.TOP:
					// Only the top-band loss earns the trophy at index 8.
					if(Scores.Get_Trophy(8) != 1000) Scores.Set_Trophy(8, 1000);
					sounds.Play(Sounds.SOUND_GAUGE_EXPLODED, 120, 0);
					Menus.current_state = STATES.DEAD_TOP;
					break;
				case GAME_OVER.TIME:
					sounds.Play(Sounds.SOUND_FAIL, 120, 0);
					Menus.current_state = STATES.DEAD_TIME;
					break;
			}
			
			menus.Redraw();
			fonts.Centre(1, "#GAME_OVER#", 12, 1.0f, 0, 0xFFFFDAD9);
		}
		
		public void Setup_Win()
		{
			// Hides the sprites of the main pods and of every type from BAD_WHEEL to NODE in the
			// OBJECT_TYPE order, and lights the reactor fully.
			foreach(Game_Object item in objects) {
				if(item.type == OBJECT_TYPE.WHEEL || ((item.type >= OBJECT_TYPE.BAD_WHEEL) && (item.type <= OBJECT_TYPE.NODE))) {
					sony.Kill(item.sprite);
					sony.Kill(item.sprite2);
				}
				if(item.type == OBJECT_TYPE.REACTOR) {
					sony.Colour(item.sprite, 0xffffffff);
				}
			}
			
			sounds.Music_Stop();
			sounds.Play(Sounds.SOUND_WIN, 120, 0);
			
			// Two message banners, the second mirrored by its -1 x scale.
			sony.Scale(sony.Add(Sony.SPRITE_MESSAGE, sony.SX(30), sony.SY(50), 0), 1.0f, 1.0f);
			sony.Scale(sony.Add(Sony.SPRITE_MESSAGE, sony.SX(70), sony.SY(50), 0), -1.0f, 1.0f);
			
			fonts.Centre(1, "#POWER_RESTORED#", (int)sony.SY(45), 1.0f, 0, 0xFFFFDAD9);
			// Stops gameplay updates in Update and counts down to Win.
			win_timer = 200;
		}
		
		public void Win()
		{	
			Scores.Set_Tutorial(Zone.current_zone, -1);
			fonts.Clear();
			sony.Create(Sony.SPRITE_SCREEN, "screen_menu.png");
			Menus.currently_selected_level = Zone.current_zone;
			
			//Get score
			int new_high = Scores.Check_Score(Zone.current_zone, score, true);
			// Reset first, so a run without a new best leaves no earlier value behind.
			Scores.new_score = -1;

			AppMain.Zone_Complete();
			
			if(new_high != -1) {
				sounds.Play(Sounds.SOUND_NEW_BEST_TIME, 120, 0);
				Scores.new_score = new_high;
			}
			
			Menus.current_state = STATES.WIN;
			if(Zone.current_zone == 0 && Scores.Get_Trophy(0) != 1000) Scores.Set_Trophy(0, 1000);
			if(Zone.current_zone == 11	&& Scores.Get_Trophy(1) != 1000) Scores.Set_Trophy(1, 1000);
			// 60 * 120 is 7200 frames, two minutes at the 60 frames per second the timers here
			// assume.
			if(Zone.current_zone == 9 && timer < (60 * 120) && Scores.Get_Trophy(6) != 1000) Scores.Set_Trophy(6, 1000);
			if(Scores.need_to_save) Scores.Save();
			menus.Redraw();
		}

		
		public void Set_Zone(Zone zone)
		{
			current_zone = zone;
		}
		
		public void Set_Pause()
		{
			// Toggles the pause state. From UNPAUSED it clears the text, builds the panel and
			// menu, then redraws the total and time dimmed behind them. From any other state it
			// closes the panel.
			if(pause_mode == PAUSE_MODE.UNPAUSED)
			{
				fonts.Clear();
				sounds.Play(Sounds.SOUND_BUTTON_ACTION, 120, 0);
				
				fonts.Centre(1, "#PAUSED#", 121, 1.0f, 0, 0xFFFFDAD9);
				popup = sony.Add(Sony.SPRITE_POPUP, sony.SX(50), sony.SY(50), 0);
				
				menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 300, PAUSE_BUTTON_WIDTH, 95, BUTTONS.RESUME, 0xFFF4BEBE, 2, "#RESUME#", 1.0f);
				menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 410 , PAUSE_BUTTON_WIDTH, 95, BUTTONS.RESTART, 0xFFF4BEBE, 2, "#RESTART#", 1.0f);
				menus.Add_Button(Sony.SPRITE_BUTTON_UP, Sony.SPRITE_BUTTON_DOWN, Sony.SPRITE_BUTTON_ON, (int)sony.SX(50), 520 , PAUSE_BUTTON_WIDTH, 95, BUTTONS.QUIT, 0xFFF4BEBE, 2, "#MAIN_MENU#", 1.0f);
				menus.Redraw();
				
				pause_mode = PAUSE_MODE.PAUSED;
				
				Pause_Background_Text();
			}
			else
			{
				sony.Kill(popup);
				menus.Clear_Buttons(CLEAR.TEXT);
				pause_mode = PAUSE_MODE.UNPAUSED;
				sounds.Play(Sounds.SOUND_BUTTON_ACTION, 120, 0);
			}
		}
		
		/// <summary>
		/// Last total text built by the TOTAL branch. It is kept so the pause screen can redraw it
		/// after the fonts are cleared.
		/// </summary>
		string pause_fix_1;
		
		public void Pause_Background_Text()
		{
			//Redraw game text
			fonts.Add(2, pause_fix_1, 467, 30, 1.0f, 0, 0xFFC48E8E);
			fonts.Time(2, timer , 662, 30, 1.0f, 0, 0xFFC48E8E);
		}
		
		public void Go()
		{
			go--;
			// Holding go at 1 means the start waits for a release, however long the player takes.
			if(go < 1) go = 1;
			// A release means there was a touch last frame and there is none now.
			if(Joypad.touch_count_old > 0 && go == 1 && Joypad.touch_count == 0) {
				Setup();
				sony.Kill(marker_sprite);
				go = 0;
			}
		}
		
		public void Update_Objects()
		{
			bool rock_bottom = false;
			bool over_top = false;
			bool increase_wheels = false;
			bool dormant_node = false;
			Game_Object dormant = new Game_Object();
			Game_Object total_colour = new Game_Object();
			uint total_sprite_colour = 0;
			// Previous total, used for the display and the wind sounds, because total_charge is
			// rebuilt from 0 below.
			float last_charge = total_charge;
			total_charge = 0;
			// Objects to remove after the walk. Changing objects inside the foreach would make its
			// LinkedList enumerator throw, so removals, new pods, popups and woken gauges all wait
			// until the loop ends.
			LinkedList<Game_Object> deleted = new LinkedList<Game_Object>();
			
			//Collect touch information
			foreach(Game_Object item in objects)
			{
				#region Bar
				if(item.type == OBJECT_TYPE.BAR) //BAR
				{
					float old_needle = item.needle;
					
					//Gauge freeze
					if(gauge_freeze > 0) {
						// During a freeze the band sprite flashes and the gauge loses no fuel.
						uint flash = ((uint)(120 + (sine * 100)) << 24) + (0x00FFDDDD);
						sony.Colour(item.sprite2, flash);
					}
					else {
						// Fuel falls by the zone's fuel_speed on every frame without a freeze.
						item.needle -= current_zone.fuel_speed;
						sony.Colour(item.sprite2, cols[(int)item.colour_enum]);
					} 
					
					//How long have we been touching the needle?
					if(Joypad.touches[0].x > item.x - 64 && Joypad.touches[0].x < item.x + 64 && Joypad.touches[0].y < item.y + 220 && Joypad.touches[0].y > item.y + 100 && Joypad.touch_count > 0) {
						// Counts frames a touch stays on the lower part of the gauge: within 64
						// pixels across and between 100 and 220 pixels below its centre. Leaving
						// that area resets the count.
						item.finger_held++;
					}
					else {
						item.finger_held = 0;
					}
					
					//Drain pod if we've held too long!
					if(item.colour_enum == current_colour) {
						// After 10 frames of holding, the selected gauge drains 0.005 per frame.
						// For example, 60 frames of holding give 50 draining frames and take 0.25
						// off.
						if(item.finger_held > 10) {
							item.needle -= gauge_drain_rate;
							if(Zone.current_zone == 0 && current_tutorial == TUTORIAL.TOO_MUCH_FUEL || current_tutorial == TUTORIAL.BIT_TOO_MUCH_FUEL) {
								current_tutorial = TUTORIAL.NONE;
							}

						}
						// The count equals 11 only on the first draining frame, so the drain sound
						// starts once per hold.
						if(item.finger_held == 11) sounds.Play(Sounds.SOUND_GAUGE_DRAIN, 120, 0);
						
					}
					
					//Rock bottom
					if(item.needle < (float)DANGER_ZONE_BOTTOM/100) {
						rock_bottom = true;
						// Clamps at 0 after flagging, so suck and bad-pod penalties never leave a
						// negative needle.
						if(item.needle < 0) item.needle = 0;
						sony.Alpha(item.bottom, (float)((System.Math.Sin(sine) / 2) + 0.5));
						
						//You have too little fuel
						if(Zone.current_zone == 0 && current_tutorial == TUTORIAL.NONE && conditional_messages[7] == 0) {
							// Only the first low-fuel warning in zone 0 appears, because slot 7
							// starts at 0 and is then set. The stored value is the colour value
							// plus 1, so the tip can point at that gauge.
							current_tutorial = TUTORIAL.NOT_ENOUGH;
							conditional_messages[7] = 1 + (int)item.colour_enum;
						}
						
						item.hit_rock_bottom = true;
					}
					else {
						//Trophy for going to rock bottom
						if(item.hit_rock_bottom == true) {
							// Leaving rock bottom records this colour for the trophy, indexed by
							// colour value minus 1.
							trophy_down[(int)item.colour_enum - 1] = true;
						}
						item.hit_rock_bottom = false;
					
						sony.Alpha(item.bottom, 0);
						// The warning clears only when the gauge that raised it recovers.
						if(current_tutorial == TUTORIAL.NOT_ENOUGH && conditional_messages[7] == 1 + (int)item.colour_enum) {
							current_tutorial = TUTORIAL.NONE;
						}
					}
					
					// Clamped before the top test, so the fill and band checks never see more than
					// 1.
					if(item.needle > 1) item.needle = 1;
					
					//Over the top
					if(item.needle > (float)DANGER_ZONE_TOP/100) {
						if(Zone.current_zone == 0 && current_tutorial == TUTORIAL.NONE && conditional_messages[6] == 0) {
							current_tutorial = TUTORIAL.TOO_MUCH_FUEL;
							conditional_messages[7] = 1 + (int)item.colour_enum;
						}
						
						item.over_top = true;
						over_top = true;
						sony.Alpha(item.top, (float)((System.Math.Sin(sine) / 2) + 0.5));
					}
					else {
						//Trophy for going over the top
						if(item.over_top == true) {
							trophy_up[(int)item.colour_enum - 1] = true;
						}
						item.over_top = false;
						
						sony.Alpha(item.top, 0);
					}
					
					// The fill centre y is (y - needle * 366 + 883) / 2. At y 481 that is 682 for
					// an empty needle and 499 for a full one, while the height scale grows as
					// needle * 2.
					sony.Set_Position(item.fill, item.x, (((item.y - (item.needle * 366)) + 193) + 690) / 2);
					sony.Scale(item.fill, 2.0f, item.needle * 2);
					
					//POWERUPS
					
					//Pick up pod powerup
					if(Detect_Touch(item)) {
						// A held touch anywhere on the gauge selects it, so dragging a finger
						// across gauges switches colour. The sound plays only when the colour
						// actually changes.
						if(current_colour != item.colour_enum) sounds.Play(Sounds.SOUND_SELECT_GAUGE, 120, 0);
						
						//TUT_BALANCED
						if(Zone.current_zone == 0 && Scores.Get_Tutorial(0) == 2 && item.colour_enum == COLOURS.PINK) {
							// Tutorial step 2 ends when PINK is chosen.
							Scores.Set_Tutorial(0, 3);
							current_tutorial = TUTORIAL.NONE;
							Console.WriteLine("off");
						}
						
						current_colour = item.colour_enum;
					}
					
					//Darken if not selected
					if(current_colour != item.colour_enum) {
						// Unselected gauges are drawn at alpha 85 out of 255.
						sony.Alpha(item.sprite, 85);
					}
					else {
						sony.Alpha(item.sprite, 255);
					
						//Apply boost!
						if(boost > 0) {
							// A boost set by a pod lands on the selected gauge at its next pass,
							// scaled by the zone's boost and capped at 1. Gauges from Restart come
							// before pods in the list, so for them this is the frame after the
							// tap.
							item.needle += current_zone.boost * boost;
							if(item.needle > 1) item.needle = 1;
							boost = 0;
						}
						
						//Apply suck!
						if(suck) {
							// Suck and bad hits are one-shot penalties used up here, so only the
							// selected gauge ever takes them.
							item.needle -= current_zone.suck;
							suck = false;
						}
						
						if(bad_powerup_hit) {
							item.needle -= 0.1f;
							bad_powerup_hit = false;
						}
						
					}
					
					//NODES
					int a = (int)item.colour_enum - 1; 
					// The gauge is in band when Check_Min passes and Check_Max does not.
					if(current_zone.Check_Min(item.colour_enum, item.needle) && current_zone.Check_Max(item.colour_enum, item.needle) == false) {
						if(actives[a] == false) sounds.Play(Sounds.SOUND_GAUGE_IN_THRESHOLD, 120, 0);
						
						total_sprite_colour = item.colour;

						// The charge is capped at the gauge's contribution before node_booster is
						// added, so an in-band gauge settles at contribution + node_booster. Four
						// gauges at 25.1 sum to 100.4, enough to win.
						if(item.drain > item.contribution) item.drain = item.contribution;						
						
						//TUT_BALANCE 
						if(Zone.current_zone == 0 && Scores.Get_Tutorial(0) == 1) {
							Scores.Set_Tutorial(0, 2);
							current_tutorial = TUTORIAL.BALANCED;
						}
						
						//New trophy
						if(actives[a] == false) {
							if(Scores.Get_Trophy(2) != 1000) {
								Scores.Set_Trophy(2, 1000);
								message = Popup("#TROPHY_SHORT_3#", 10, 0xffffffff);
							}
							
							if(Scores.Get_Trophy(3) != 1000) {
								Scores.Set_Trophy(3, Scores.Get_Trophy(3) + 1);
								if(Scores.Get_Trophy(3) >= TROPHY_4_THRESHOLDS) {
									message = Popup("#TROPHY_SHORT_4#", 10, 0xffffffff);
									Scores.Set_Trophy(3, 1000);
								}
							}
							
							if(Scores.Get_Trophy(4) != 1000) {
								Scores.Set_Trophy(4, Scores.Get_Trophy(4) + 1);
								if(Scores.Get_Trophy(4) >= TROPHY_5_THRESHOLDS) {
									message = Popup("#TROPHY_SHORT_5#", 10, 0xffffffff);
									Scores.Set_Trophy(4, 1000);
								}
							}
							
						}
						
						actives[a] = true;
						// With 4 colours the gain is 0.1 per frame, so an empty charge fills to 25
						// in 250 frames in band.
						item.drain += node_booster;
							
					}
					else {
						if(actives[a] == true) sounds.Play(Sounds.SOUND_GAUGE_OUT_THRESHOLD, 120, 0);
						
						actives[a] = false;
					
						// Outside the band the charge falls by 0.75 per frame with 4 colours. The
						// test only checks > 0, so the last step can take it just below 0.
						if(item.drain > 0) {
							item.drain -= node_drainer;
						}
						
					}
					
					// Each gauge adds its charge, so the total is the sum of all live gauges'
					// shares.
					total_charge += item.drain;
					
				}
				#endregion
				
				#region Wheel
				else if(item.type == OBJECT_TYPE.WHEEL || item.type == OBJECT_TYPE.INVISI_WHEEL) //WHEEL
				{
					// Hidden powerup pods wait out their delay before they show and spin.
					if(item.delay > 0) item.delay--;
					else {
						
						//Opacity
						if(item.type != OBJECT_TYPE.INVISI_WHEEL) sony.Alpha(item.sprite, 255);
						// The base sprite is shown except on invisible pods, and the icon sprite
						// is shown here.
						sony.Alpha(item.sprite2, 255);
						
						//Update rotation
						item.frame += item.speed;
						// Gauge freeze cuts the net spin to half: the full speed is added, then
						// half is taken back.
						if(gauge_freeze > 0) item.frame -= (item.speed / 2);
						
						//Check touch
						if(Detect_Touch(item)) {
							// Each new tap spends one hit. Numbered pods need 2 to 5 taps and show
							// the remaining count, using icon sprites numbered on from
							// SPRITE_ICON_1.
							item.hits--;
							if(item.hits > 0 && item.sprite2 != -1) sony.Set_Graphic(item.sprite2, Sony.SPRITE_ICON_1 + item.hits - 1);
							sony.Alpha(item.sprite, 255);
							sounds.Play(Sounds.SOUND_SELECT_POD, 120, 0);
							sony.Scale(sony.Colour(sony.Add(Sony.SPRITE_HIGHLIGHT, item.x, (int)item.y, 0), cols[(int)current_colour]), 1.0f, 1.0f);
							if(current_tutorial == TUTORIAL.MISSED) {
								current_tutorial = TUTORIAL.NONE;
								conditional_messages[8] = 1;
							}
						}
						
						// Fires once the hits reach 0 and no earlier boost is waiting. The boost
						// scales item.boost by (64 - frame) / 64, the part of the 64-frame spin
						// still left.
						if(item.hits <= 0 && boost == 0) {
							sounds.Play(Sounds.SOUND_SELECT_POD, 120, 0);
							boost = item.boost * ((64 - item.frame) / 64);
							total_boosts++;
							if(Scores.Get_Trophy(9) != 1000 && total_boosts > TROPHY_10_PODS_WITHOUT_DYING) {
								message = Popup("#TROPHY_SHORT_10#", 10, 0xffffffff);
								Scores.Set_Trophy(9, 1000);
							}
							// Jumps to the end of the spin, so the end-of-line step below runs
							// this same frame, where the pending boost means no suck.
							item.frame = 63;
							sony.Scale(sony.Colour(sony.Add(Sony.SPRITE_HIGHLIGHT, item.x, (int)item.y, 0), cols[(int)current_colour]), 1.0f, 1.0f);
							
							//Tutorial
							if(Zone.current_zone == 0 && Scores.Get_Tutorial(0) == 0) {
								Scores.Set_Tutorial(0, 1);
								conditional_messages[2] = (60 * 5) + 100;
							}
						}
						
						//End of line
						if(item.frame >= 63) {
							// A pod that runs out with no boost sets suck, which takes zone.suck
							// off the selected gauge, and breaks the boost streak.
							if(boost == 0 && suck == false) {
								sounds.Play(Sounds.SOUND_GAUGE_DECREASE, 120, 0);
								sounds.Play(Sounds.SOUND_POD_TIME_DEPLETED, 120, 0);
								suck = true;
								total_boosts = 0;
								
								if(Zone.current_zone == 0 && current_tutorial == TUTORIAL.NONE && conditional_messages[8] == 0) {
									current_tutorial = TUTORIAL.MISSED;
								}
							}
							// Ending any normal pod spawns the next one and clears all bedlam
							// pods. With a boost pending, the bad pods are removed too.
							deleted.AddLast(item);
							increase_wheels = true;
							foreach(Game_Object i in objects) {
								if(i.type == OBJECT_TYPE.BEDLAM1_WHEEL || i.type == OBJECT_TYPE.BEDLAM2_WHEEL || i.type == OBJECT_TYPE.BEDLAM3_WHEEL) {
									deleted.AddLast(i);
								}
								if(boost != 0 && suck == false && i.type == OBJECT_TYPE.BAD_WHEEL) {
									deleted.AddLast(i);
								}
							}
						}
						else {
							sony.Set_Frame(item.sprite, item.frame);
						}
						
						//If user changed color, remove wheels
						if(last_colour != current_colour) {
							// Switching colour cancels the live pod, clears any pending suck,
							// spawns a replacement and steps current_event back so the scripted
							// pod is replayed.
							item.frame = 63;
							suck = false;
							deleted.AddLast(item);
							increase_wheels = true;
							current_event--;
							foreach(Game_Object i in objects) {
								if(i.type == OBJECT_TYPE.BEDLAM1_WHEEL || i.type == OBJECT_TYPE.BEDLAM2_WHEEL || i.type == OBJECT_TYPE.BEDLAM3_WHEEL) {
									deleted.AddLast(i);
								}
							}
						}
					}				
				}
				#endregion

				#region Big evil wheels
				else if(item.type == OBJECT_TYPE.BAD_WHEEL ||
				   		item.type == OBJECT_TYPE.BEDLAM1_WHEEL ||
				   		item.type == OBJECT_TYPE.BEDLAM2_WHEEL ||
				   		item.type == OBJECT_TYPE.BEDLAM3_WHEEL
				) //BEDLAM!
				{
					if(item.delay > 0) item.delay--;
					else {
						
						//Opacity
						sony.Alpha(item.sprite, 255);
						sony.Alpha(item.sprite2, 255);
						
						//Update rotation
						item.frame += item.speed;
						if(gauge_freeze > 0) item.frame -= (item.speed / 2);

						//Check touch
						if(Detect_Touch(item)) {
							// Touching a bad or bedlam pod costs the selected gauge 0.1, breaks
							// the boost streak and ends the pod at once.
							sounds.Play(Sounds.SOUND_SELECT_BAD, 120, 0);
							bad_powerup_hit = true;
							item.frame = 63;
							
							total_boosts = 0;
							sony.Colour(sony.Add(Sony.SPRITE_HIGHLIGHT, item.x, (int)item.y, 0), 0xFF222222);

							if(Scores.Get_Trophy(11) != 1000) {
								Scores.Set_Trophy(11, Scores.Get_Trophy(11) + 1);
								if(Scores.Get_Trophy(11) >= TROPHY_12_BAD_POWERUPS) {
									message = Popup("#TROPHY_SHORT_12#", 10, 0xffffffff);
									Scores.Set_Trophy(11, 1000);
								}
							}
							
						}
						
						//End of line
						if(item.frame >= 63) {
							// Ending one bedlam or bad pod ends every bedlam pod. Invisible hosts
							// are set one frame short of 63, so their next rotation step ends
							// them, with a suck unless a boost is pending.
							deleted.AddLast(item);
							foreach(Game_Object i in objects) {
								if(i.type == OBJECT_TYPE.BEDLAM1_WHEEL || i.type == OBJECT_TYPE.BEDLAM2_WHEEL || i.type == OBJECT_TYPE.BEDLAM3_WHEEL) {
									deleted.AddLast(i);
								}
								
								if(i.type == OBJECT_TYPE.INVISI_WHEEL) {
									i.frame = 62;
								}
								
							}
						}
						else {
							sony.Set_Frame(item.sprite, item.frame);
						}
	
					}
				}
				#endregion
				
				#region Freeze wheel
				else if(item.type == OBJECT_TYPE.FREEZE_WHEEL)
				{
					if(item.delay > 0) item.delay--;
					else {
						//Opacity
						sony.Alpha(item.sprite, 255);
						
						//Rotation
						item.frame += item.speed;

						//Check for touch
						if(Detect_Touch(item)) {
							sounds.Play(Sounds.SOUND_SELECT_POD_SPECIAL, 120, 0);
							item.frame = 63;
							// A freeze pod never boosts, and its expiry carries no suck.
							gauge_freeze = 300;

							sony.Colour(sony.Add(Sony.SPRITE_HIGHLIGHT, item.x, (int)item.y, 0), 0xFF222222);
						}
						
						//End of line
						if(item.frame >= 63) {
							deleted.AddLast(item);
							// Keeps a freeze started by this frame's touch. If the pod simply ran
							// out, any gauge freeze still running is cleared.
							if(gauge_freeze != 300) gauge_freeze = 0;
						}
						else {
							sony.Set_Frame(item.sprite, item.frame);
						}	
						
					}
				}
				#endregion
				
				#region SCORE wheel
				else if(item.type == OBJECT_TYPE.SCORE_WHEEL)
				{
					if(item.delay > 0) item.delay--;
					else {
						//Opacity
						sony.Alpha(item.sprite, 255);
						
						//Rotation
						if(gauge_freeze > 0) item.frame -= (item.speed / 2);
						item.frame += item.speed;
	
						//Check for touch
						if(Detect_Touch(item)) {
							sounds.Play(Sounds.SOUND_SELECT_POD_SPECIAL, 120, 0);
							item.frame = 63;
							// Starts the clock freeze. Like the freeze pod, a score pod never
							// boosts and carries no suck.
							clock_freeze = 300;
							
							sony.Colour(sony.Add(Sony.SPRITE_HIGHLIGHT, item.x, (int)item.y, 0), 0xFF222222);
						}
						
						//End of line
						if(item.frame >= 63) {
							deleted.AddLast(item);
						}
						else {
							sony.Set_Frame(item.sprite, item.frame);
						}	
						
					}
				}
				#endregion
				
				#region Pairs wheel
				else if(item.type == OBJECT_TYPE.PAIRS_WHEEL)
				{
					if(item.delay > 0) item.delay--;
					else {
						//Opacity
						sony.Alpha(item.sprite, 255);
						sony.Alpha(item.sprite2, 255);
						
						//Rotation
						item.frame += item.speed;
						if(gauge_freeze > 0) item.frame -= (item.speed / 2);

						//Check for touch
						if(Detect_Touch(item)) {
							// Touching the host only arms its half of the pair and opens the
							// window.
							circle_pairs_master = true;
							circle_pairs += PAIRS_POWERUP_WINDOW;
						}
						
						// Runs after both pods' touches this frame. Add appends the slave during
						// the host's own Add, so the slave comes first in the list and taps on
						// both in one frame are seen together.
						if(circle_pairs_master && circle_pairs_slave && circle_pairs > PAIRS_POWERUP_WINDOW && boost == 0) {
							sounds.Play(Sounds.SOUND_SELECT_POD, 120, 0);
							boost = item.boost * ((64 - item.frame) / 64);
							item.frame = 63;
							sony.Scale(sony.Colour(sony.Add(Sony.SPRITE_HIGHLIGHT, item.x, (int)item.y, 0), cols[(int)current_colour]), 1.0f, 1.0f);
							
							// The trophy at index 7 counts completed pairs up to 100.
							if(Scores.Get_Trophy(7) != 1000) {
								Scores.Set_Trophy(7, Scores.Get_Trophy(7) + 1);
								if(Scores.Get_Trophy(7) >= TROPHY_8_PAIRS) {
									message = Popup("#TROPHY_SHORT_8#", 10, 0xffffffff);
									Scores.Set_Trophy(7, 1000);
								}
							}
						}
						
						//End of line
						if(item.frame >= 63) {
							if(boost == 0 && suck == false) {
								sounds.Play(Sounds.SOUND_GAUGE_DECREASE, 120, 0);
								sounds.Play(Sounds.SOUND_POD_TIME_DEPLETED, 120, 0);
								suck = true;
								total_boosts = 0;
							}
							deleted.AddLast(item);
							// With the single live pair this drops to 0 and spawns the next pod.
							pairs--;
							if(pairs <= 0) increase_wheels = true;
							foreach(Game_Object i in objects) {
								// The slave is matched by ID. Both pods take their ID from pairs,
								// which is 1, when they are created.
								if(i.type == OBJECT_TYPE.PAIRS_WHEEL_SLAVE && i.ID == item.ID) {
									deleted.AddLast(i);
									sony.Scale(sony.Colour(sony.Add(Sony.SPRITE_HIGHLIGHT, i.x, (int)i.y, 0), cols[(int)current_colour]), 1.0f, 1.0f);
								}
							}
						}
						else {
							sony.Set_Frame(item.sprite, item.frame);
						}
						
						//If user changed color, remove wheels
						if(last_colour != current_colour) {
							// A colour switch cancels the host here, and the slave cancels itself
							// in its own branch.
							item.frame = 63;
							suck = false;
							deleted.AddLast(item);
							pairs--;
							if(pairs <= 0) increase_wheels = true;
							current_event--;
						}
					}				
				}
				else if(item.type == OBJECT_TYPE.PAIRS_WHEEL_SLAVE)
				{
					if(item.delay > 0) item.delay--;
					else {
						//Opacity
						sony.Alpha(item.sprite, 255);
						sony.Alpha(item.sprite2, 255);
						
						//Rotation
						item.frame += item.speed;
						if(gauge_freeze > 0) item.frame -= (item.speed / 2);
						
						//Check for touch
						if(Detect_Touch(item)) {
							// Touching the slave only arms its half. The boost is decided in the
							// host's branch.
							circle_pairs_slave = true;
							circle_pairs += PAIRS_POWERUP_WINDOW;
						}
						
						//End of line
						if(item.frame >= 63) {
							deleted.AddLast(item);
						}
						else {
							sony.Set_Frame(item.sprite, item.frame);
						}
						
						//If user changed color, remove wheels
						if(last_colour != current_colour) {
							item.frame = 63;
							suck = false;
							deleted.AddLast(item);
						}
					}				
				}
				#endregion
				
				#region Node
				else if(item.type == OBJECT_TYPE.NODE) //NODE
				{
					// Each node shows only while its gauge's in-band flag is set.
					if(actives[(int)item.colour_enum - 1] == true) {
						sony.Alpha(item.sprite, 255);
					}
					else {
						sony.Alpha(item.sprite, 0);
					}
				}
				#endregion
				
				#region Message
				else if(item.type == OBJECT_TYPE.MESSAGE) //MESSAGE
				{
					item.frame--;
					// Counts down from 160. Above 10 the banner stays fully opaque, then it fades
					// over the last 10 frames. At frame 5, for example, the sprites get alpha 0.5
					// and the text alpha byte 127.
					float percent = (float) item.frame / POPUP_DURATION;
					uint flash = (uint)(percent * 255) << 24;
					
					if(item.frame > POPUP_DURATION) {
						percent = 1;
						flash = 0xff000000;
					}
					sony.Alpha(item.sprite, percent);
					sony.Alpha(item.sprite2, percent);
					sony.Alpha(item.needle_sprite, percent);
					
					// Text is skipped while paused, because the pause screen owns the font layer
					// then.
					if(pause_mode == PAUSE_MODE.UNPAUSED) {
						fonts.Centre(2, item.message, (int)sony.SY(25), 1.0f, 0, 0x00FFFFFF + flash);
						
						// The tutorial body is chosen by the key inside the title string, since
						// "#TUT_PAIRS_TITLE#" contains TUT_PAIRS.
						if(item.message.IndexOf("TUT_PAIRS") > -1) fonts.Add_Multiline(3, "#TUT_PAIRS#", 300, 220, 200, 1.0f, 0, 0x00FFFFFF + flash);
						if(item.message.IndexOf("TUT_BEDLAM") > -1) fonts.Add_Multiline(3, "#TUT_BEDLAM#", 300, 220, 200, 1.0f, 0, 0x00FFFFFF + flash);
						if(item.message.IndexOf("TUT_UNDETECTED") > -1) fonts.Add_Multiline(3, "#TUT_UNDETECTED#", 300, 220, 200, 1.0f, 0, 0x00FFFFFF + flash);
						if(item.message.IndexOf("TUT_BAD") > -1) fonts.Add_Multiline(3, "#TUT_BAD#", 300, 220, 200, 1.0f, 0, 0x00FFFFFF + flash);
						if(item.message.IndexOf("TUT_MULTIPLE") > -1) fonts.Add_Multiline(3, "#TUT_MULTIPLE#", 300, 220, 200, 1.0f, 0, 0x00FFFFFF + flash);
						if(item.message.IndexOf("TUT_GAUGE_FREEZE") > -1) fonts.Add_Multiline(3, "#TUT_GAUGE_FREEZE#", 300, 220, 200, 1.0f, 0, 0x00FFFFFF + flash);
						if(item.message.IndexOf("TUT_CLOCK_FREEZE") > -1) fonts.Add_Multiline(3, "#TUT_CLOCK_FREEZE#", 300, 220, 200, 1.0f, 0, 0x00FFFFFF + flash);
					}
					
					if(item.frame <= 0) {
						deleted.AddLast(item);	
						sony.Kill(item.needle_sprite);
					}
				}
				#endregion
				
				#region Total charge!
				else if(item.type == OBJECT_TYPE.TOTAL) //TOTAL
				{
					// Shows last frame's total, rounded and capped at 100, because this frame's
					// sum is still being built.
					int display = (int)System.Math.Round(last_charge);
					if(display >= 100) display = 100;
					pause_fix_1 = display.ToString() + "/100";
					
					if(pause_mode == PAUSE_MODE.UNPAUSED)  {
						fonts.Add(2, pause_fix_1, (int)item.x + 32, (int)item.y - 30, 1.0f, 0, 0xFFF4BEBE);
					}
				}
				#endregion
				
				#region Timer
				else if(item.type == OBJECT_TYPE.TIMER) //TIMER
				{
					//Clock freeze
					if(clock_freeze > 0) {
						// The timer object is first in the list, so both freeze counters fall
						// before any other object reads them.
						clock_freeze--;
					}
					
					//Gauge freeze
					if(gauge_freeze > 0) {
						gauge_freeze--;
					}
					
					//Clock freeze
					timer++;
					// Under clock freeze the timer and score increments are taken back and the
					// clock flashes. clock_freeze also drops a second time here.
					if(clock_freeze > 0) {
						uint flash = ((uint)(120 + (sine * 100)) << 24) + (0x00F4BEBE);
						clock_freeze--;
						fonts.Time(2, timer , (int)item.x + 32, (int)item.y - 30, 1.0f, 0, flash);
						timer--;
						score--;
					}
					else {
						fonts.Time(2, timer , (int)item.x + 32, (int)item.y - 30, 1.0f, 0, 0xFFF4BEBE);
					}
					
					
					// A new touch on the top strip pauses the game.
					if(Detect_Touch(item)) {
						Set_Pause();
					}
				}
				#endregion
				
				#region Dormant bar
				else if(item.type == OBJECT_TYPE.DORMANT_BAR) //DORMANT_BAR
				{
					// Wakes when the gauge of the previous colour value is in band. A dormant BLUE
					// (3), for example, checks actives[1], PINK's slot. Only the last such gauge
					// found is woken each frame.
					if(actives[(int)item.colour_enum - 2]) {
						dormant_node = true;
						dormant = item;
					}
				}
				#endregion
			
				#region Reactor
				else if(item.type == OBJECT_TYPE.REACTOR) //REACTOR
				{
					if(win_timer > 0) sony.Colour(item.sprite, 0xffffffff);
					// Kept so its glow sprite can be tinted after the loop with the colour of an
					// in-band gauge, or 0 when none is in band.
					total_colour = item;
				}
				#endregion
				
			}
			
			
			//Colour last opacity
			sony.Colour(total_colour.sprite2, total_sprite_colour);
			
			//Bedlam
			if(increase_wheels) {
				// One replacement pod per frame, however many pods ended. Add picks its node and
				// any powerup through Get_Event, which may also raise a tutorial popup that is
				// queued next.
				sounds.Play(Sounds.SOUND_POD_APPEARS, 120, 0);
				Add(OBJECT_TYPE.WHEEL, 0, 0, current_colour);
			}
			
			//Add message
			if(add_message) {
				add_message = false;
				// Appended after the walk so the enumerator is not disturbed. A popup raised by
				// the pod Add above is queued in this same frame.
				objects.AddLast(message);
			}
			
			//Clean up any deleted old objects
			if(deleted.Count > 0) {
				// Kills both sprites of each removed object. Popups already killed their trophy
				// icon in their own branch.
				foreach(Game_Object i in deleted) {
					sony.Kill(i.sprite);
					sony.Kill(i.sprite2);
					objects.Remove(i);
				}
			}
			
			//Spin up dormant needles
			if(dormant_node) {
				// The woken gauge and its node go to the end of the list with a fresh needle of
				// 0.15, and the dormant placeholder is dropped.
				Add(OBJECT_TYPE.BAR, bar_x[(int)dormant.colour_enum - 1], (int)dormant.y, dormant.colour_enum);
				Add(OBJECT_TYPE.NODE, node_x[(int)dormant.colour_enum - 1], 201, dormant.colour_enum);
				objects.Remove(dormant);
			}
			
			// The two levels form a gap: the sounds play only when the total crosses 90 going up
			// or 85 going down.
			if(total_charge >= WIND_UP_LEVEL && last_charge < WIND_UP_LEVEL) sounds.Play(Sounds.SOUND_WIND_UP, 120, 0);
			if(total_charge < WIND_DOWN_LEVEL && last_charge >= WIND_DOWN_LEVEL) sounds.Play(Sounds.SOUND_WIND_DOWN, 120, 0);
			
			//Count down if past danger zone!
			if(rock_bottom) {
				bottom_timer++;
				// Beeps every 60 frames and ends the run after more than 300 frames. In zone 0 the
				// limit waits while a tutorial is showing, and other zones ignore the tutorial.
				if(bottom_timer % 60 == 0) sounds.Play(Sounds.SOUND_LOW, 120, 0);
				if(bottom_timer > (BOTTOM_MAX * 60) && (current_tutorial == TUTORIAL.NONE || Zone.current_zone > 0)) {
					Game_Over(GAME_OVER.BOTTOM);
					sounds.Cancel(Sounds.SOUND_LOW);
				}
			}
			else {
				bottom_timer = 0;
			}
			
			if(over_top) {
				top_timer++;
				if(top_timer % 60 == 0) sounds.Play(Sounds.SOUND_HIGH, 120, 0);
				// The top limit waits whenever current_tutorial is not NONE.
				if(top_timer > (TOP_MAX * 60) && current_tutorial == TUTORIAL.NONE) {
					Game_Over(GAME_OVER.TOP);
					sounds.Cancel(Sounds.SOUND_HIGH);
				}
			}
			else {
				top_timer = 0;
			}
			
			//Circle pairs
			if(circle_pairs > 0) {
				// The window shrinks by one each frame, and at 0 both pair hit flags are cleared.
				circle_pairs--;
				if(circle_pairs <= 0) {
					circle_pairs_master = false;
					circle_pairs_slave = false;
				}
			}
			
			//Win/lose trophies
			if(trophy_up[0] && trophy_up[1] && trophy_up[2] && trophy_up[3] && trophy_up[4] && trophy_up[5] && Scores.Get_Trophy(5) != 1000) {
				// All six colours must have come back from the top band at least once during this
				// run.
				Scores.Set_Trophy(5, 1000);
				message = Popup("#TROPHY_SHORT_6#", 10, 0xffffffff);
			}

			if(trophy_down[0] && trophy_down[1] && trophy_down[2] && trophy_down[3] && trophy_down[4] && trophy_down[5] && Scores.Get_Trophy(10) != 1000) {
				Scores.Set_Trophy(10, 1000);
				message = Popup("#TROPHY_SHORT_11#", 10, 0xffffffff);
			}
			
			
			//Win?
			if(total_charge >= 100 && win_timer == 0) {
				// Starts only once, because win_timer then stays nonzero until Win.
				Setup_Win();
			}
			
			//Too low?
			if(total_charge < 0) total_charge = 0;
			
			// Saved after the walk, so next frame's pods can detect a switch.
			last_colour = current_colour;
			
			// Shoulder buttons change the colour after last_colour is saved, so their switch is
			// seen next frame.
			Check_Shoulder_Buttons();
		}
		
		public void Add(OBJECT_TYPE type, int x, int y, COLOURS colour)
		{
			int node = 0;
			// Random fraction that varies pod speed. Get_Event may replace it through its ref.
			float extra = (float)random.NextDouble();
			Game_Object item = new Game_Object();
			int draws_left = 12;
			item.type = type;
			// -1 means touches are tested at the pod's own position. Arrow pods change it.
			item.offset = -1;
			item.boost = 1;
			item.hit_rock_bottom = false;
			item.over_top = false;
			switch(type)
			{
			#region Wheel
			case OBJECT_TYPE.WHEEL: //Wheel
				item.boost = 1;
				// node starts at 0, which sends Get_Event down the level-array path while
				// using_arrays holds. The x and y arguments are ignored for pods.
				next_powerup = Get_Event(ref node, ref extra);
				item.delay = 0;
				item.hits = 1;
				item.x = wheels[node, 0];
				item.y = wheels[node, 1];
				// With a min_rot_speed of 1, a rotation_speed of 0.5 and extra 0.4, for example,
				// the pod turns 1.2 frames per update.
				item.speed = current_zone.min_rot_speed + (extra * current_zone.rotation_speed);
				item.frame = 0;
				item.sprite = sony.Add(Sony.SPRITE_BUTTON, (int)item.x, (int)item.y, 0);
				item.sprite2 = -1;
				sony.Colour(item.sprite, cols[(int)colour]);
				item.colour = cols[(int)colour];
				
				//Powerups
				if(next_powerup != POWERUPS.NONE) {
					// The base pod stays hidden for DELAY_BEFORE_POWERUP frames, and each powerup
					// adds its own pod or icon.
					item.boost = 1;
					sony.Alpha(item.sprite, 0);
					item.delay = DELAY_BEFORE_POWERUP;
					if(next_powerup == POWERUPS.BAD) {
						Add(OBJECT_TYPE.BAD_WHEEL, (int)item.x, (int)item.y, colour);
					}
					else if(next_powerup == POWERUPS.ARROWS) {
						sounds.Play(Sounds.SOUND_BEEP_ARROWS, 120, 0);
						// Choose_Arrow writes the icon graphic into sprite2 and returns the
						// neighbour node that Detect_Touch will test. The next line swaps that
						// graphic id for the created sprite handle.
						item.offset = Choose_Arrow(node, ref item.sprite2);
						item.sprite2 = sony.Alpha(sony.Add(item.sprite2, (int)item.x, (int)item.y, 0), 0);
					}
					else if(next_powerup >= POWERUPS.TWO && next_powerup <= POWERUPS.FIVE) {
						sounds.Play(Sounds.SOUND_BEEP_NUMBERS, 120, 0);
						// A powerup value v gives v + 1 hits and boost. Code TWO (8) becomes 1 and
						// two hits, and FIVE (11) becomes 4 and five hits. The speed reuses the
						// 0.2 of NODE_BOOSTER.
						item.boost = 2 + (int)next_powerup - 1;
						item.speed = NODE_BOOSTER;
						item.hits = 2 + (int)next_powerup - 1;
						item.sprite2 = sony.Alpha(sony.Add(Sony.SPRITE_ICON_2 + (int)next_powerup - 1, (int)item.x, (int)item.y, 0), 0);
						
					}
					else if(next_powerup == POWERUPS.PAIRS) {
						// A new pair starts with a closed window and both hit flags clear.
						circle_pairs_master = false;
						circle_pairs_slave = false;
						circle_pairs = 0;
						item.boost = 2;
						pairs = 1;
						item.ID = pairs;
						next_pairs_icon = random.Next(3);
						sounds.Play(Sounds.SOUND_BEEP_PAIRS, 120, 0);
						item.type = OBJECT_TYPE.PAIRS_WHEEL;
						item.speed = current_zone.rotation_speed;
						if(next_pairs_icon == 0) 
							item.sprite2 = sony.Alpha(sony.Add(Sony.SPRITE_ICON_PAIRS, (int)item.x, (int)item.y, 0), 0);
						if(next_pairs_icon == 1) 
							item.sprite2 = sony.Alpha(sony.Add(Sony.SPRITE_ICON_DIAMOND, (int)item.x, (int)item.y, 0), 0);
						if(next_pairs_icon == 2) 
							item.sprite2 = sony.Alpha(sony.Add(Sony.SPRITE_ICON_STAR, (int)item.x, (int)item.y, 0), 0);
						// Must follow this pod's Get_Event, whose current_safe_pair gives the
						// slave its node on the opposite side.
						Add(OBJECT_TYPE.PAIRS_WHEEL_SLAVE, (int)item.x, (int)item.y, colour);
					}
					else if(next_powerup == POWERUPS.SCORE) {
						Add(OBJECT_TYPE.SCORE_WHEEL, (int)item.x, (int)item.y, colour);
					}
					else if(next_powerup == POWERUPS.FREEZE) {
						Add(OBJECT_TYPE.FREEZE_WHEEL, (int)item.x, (int)item.y, colour);
					}
					else if(next_powerup == POWERUPS.BEDLAM) {
						sounds.Play(Sounds.SOUND_BEEP_SEQUENCE, 120, 0);
						item.speed = current_zone.rotation_speed;
						// Restarting next_bedlam_wheel at node 0 lets the five bedlam pods take
						// the five nodes this pod does not use. A host on node 2 puts them on 0,
						// 1, 3, 4 and 5.
						next_bedlam_wheel = 0;
						
						Add(OBJECT_TYPE.BEDLAM1_WHEEL, (int)item.x, (int)item.y, colour);
						Add(OBJECT_TYPE.BEDLAM1_WHEEL, (int)item.x, (int)item.y, colour);
						Add(OBJECT_TYPE.BEDLAM1_WHEEL, (int)item.x, (int)item.y, colour);
						Add(OBJECT_TYPE.BEDLAM1_WHEEL, (int)item.x, (int)item.y, colour);
						Add(OBJECT_TYPE.BEDLAM1_WHEEL, (int)item.x, (int)item.y, colour);
					}
					else if(next_powerup == POWERUPS.BEDLAM_REVERSE) {
						sounds.Play(Sounds.SOUND_BEEP_SEQUENCE, 120, 0);
						item.speed = current_zone.rotation_speed;
						next_bedlam_wheel = 0;
						// The host becomes invisible, and its five companions keep the current
						// colour.
						item.type = OBJECT_TYPE.INVISI_WHEEL;
						
						Add(OBJECT_TYPE.BEDLAM3_WHEEL, (int)item.x, (int)item.y, colour);
						Add(OBJECT_TYPE.BEDLAM3_WHEEL, (int)item.x, (int)item.y, colour);
						Add(OBJECT_TYPE.BEDLAM3_WHEEL, (int)item.x, (int)item.y, colour);
						Add(OBJECT_TYPE.BEDLAM3_WHEEL, (int)item.x, (int)item.y, colour);
						Add(OBJECT_TYPE.BEDLAM3_WHEEL, (int)item.x, (int)item.y, colour);
					}
					else {
						// Any other powerup value falls back to a bad pod.
						Add(OBJECT_TYPE.BAD_WHEEL, (int)item.x, (int)item.y, colour);
					}
				}
				break;
			#endregion
				
			#region Bedlam wheels
			case OBJECT_TYPE.BEDLAM1_WHEEL: //Bedlam wheels
			case OBJECT_TYPE.BEDLAM2_WHEEL:	
			case OBJECT_TYPE.BEDLAM3_WHEEL:	
				node = next_bedlam_wheel;
				// Skips the host's node, which Get_Event left in last_wheel.
				if(node == last_wheel) {
					next_bedlam_wheel++;
					node++;
				}
				
				next_bedlam_wheel++;
				
				COLOURS new_colour = colour;
				draws_left = 50;
				// BEDLAM1 pods draw a random colour value from 1 to 6 until it differs from the
				// host's, with at most 50 tries.
				if(type == OBJECT_TYPE.BEDLAM1_WHEEL) {
					do {
						draws_left--;
						new_colour = (COLOURS)(random.Next(6) + 1);
					} while(new_colour == colour && draws_left > 0);
				}
				colour = new_colour;
				
				item.delay = DELAY_BEFORE_POWERUP;
				item.x = wheels[node, 0];
				item.y = wheels[node, 1];
				item.speed = current_zone.rotation_speed;
				item.frame = 0;
				item.sprite = sony.Add(Sony.SPRITE_BUTTON, (int)item.x, (int)item.y, 0);
				item.sprite2 = -1;
				sony.Colour(item.sprite, cols[(int)colour]);
				item.colour = cols[(int)colour];
				sony.Alpha(item.sprite, 0);

				break;
			#endregion
				
			#region Bad wheel
			case OBJECT_TYPE.BAD_WHEEL: //Bad Wheel
				// node -1 forces Get_Event's random path, which places the pod away from the last
				// two pods. Its powerup result is discarded.
				node = -1;
				Get_Event(ref node, ref extra);
				
				//Which node do we create this on about?
				sounds.Play(Sounds.SOUND_BEEP_BAD, 120, 0);
				item.delay = DELAY_BEFORE_POWERUP;
				item.x = wheels[node, 0];
				item.y = wheels[node, 1];
				// At 1.25 per frame it reaches frame 63 in about 51 frames.
				item.speed = 1.25f;
				item.frame = 0;
				item.sprite = sony.Add(Sony.SPRITE_BUTTON, (int)item.x, (int)item.y, 0);
				item.sprite2 = sony.Add(Sony.SPRITE_ICON_SKULL, (int)item.x, (int)item.y, 0);
				sony.Colour(item.sprite, cols[(int)colour]);
				item.colour = cols[(int)colour];
				sony.Alpha(item.sprite, 0);
				sony.Alpha(item.sprite2, 0);

				break;
			#endregion
				
			#region Freeze Wheel
			case OBJECT_TYPE.FREEZE_WHEEL: //Freeze Wheel
				node = -1;
				Get_Event(ref node, ref extra);
				
				sounds.Play(Sounds.SOUND_BEEP_SEQUENCE, 120, 0);
				item.delay = DELAY_BEFORE_POWERUP;
				item.x = wheels[node, 0];
				item.y = wheels[node, 1];
				// At 2 per frame the pod lasts about 32 frames.
				item.speed = 2;
				item.frame = 0;
				item.sprite = sony.Add(Sony.SPRITE_BUTTON, (int)item.x, (int)item.y, 0);
				item.sprite2 = sony.Add(Sony.SPRITE_ICON_FREEZE, (int)item.x, (int)item.y, 0);
				// The base sprite takes cols[0] rather than the colour, while item.colour still
				// records the colour.
				sony.Colour(item.sprite, cols[0]);
				item.colour = cols[(int)colour];
				sony.Alpha(item.sprite, 0);

				break;
				#endregion
				
			#region Score Wheel
			case OBJECT_TYPE.SCORE_WHEEL: //Score Wheel
				node = -1;
				Get_Event(ref node, ref extra);
				
				sounds.Play(Sounds.SOUND_BEEP_SEQUENCE, 120, 0);
				item.delay = DELAY_BEFORE_POWERUP;
				item.x = wheels[node, 0];
				item.y = wheels[node, 1];
				item.speed = 2;
				item.frame = 0;
				item.sprite = sony.Add(Sony.SPRITE_BUTTON, (int)item.x, (int)item.y, 0);
				item.sprite2 = sony.Add(Sony.SPRITE_ICON_SCORE, (int)item.x, (int)item.y, 0);
				sony.Colour(item.sprite, cols[0]);
				item.colour = cols[(int)colour];
				sony.Alpha(item.sprite, 0);
				break;
				#endregion
				
			#region Pairs wheel slave
			case OBJECT_TYPE.PAIRS_WHEEL_SLAVE: //Pairs wheel
				node = -1;
				item.ID = pairs;
				
				//Which node do we create this on about?
				node = safe_pairs[current_safe_pair, 1];
				item.delay = DELAY_BEFORE_POWERUP;
				item.x = wheels[node, 0];
				item.y = wheels[node, 1];
				item.speed = current_zone.rotation_speed;
				item.frame = 0;
				item.hits = 1;
				item.sprite = sony.Add(Sony.SPRITE_BUTTON, (int)item.x, (int)item.y, 0);
				if(next_pairs_icon == 0) 
					item.sprite2 = sony.Alpha(sony.Add(Sony.SPRITE_ICON_PAIRS, (int)item.x, (int)item.y, 0), 0);
				if(next_pairs_icon == 1) 
					item.sprite2 = sony.Alpha(sony.Add(Sony.SPRITE_ICON_DIAMOND, (int)item.x, (int)item.y, 0), 0);
				if(next_pairs_icon == 2) 
					item.sprite2 = sony.Alpha(sony.Add(Sony.SPRITE_ICON_STAR, (int)item.x, (int)item.y, 0), 0);
				sony.Colour(item.sprite, cols[(int)colour]);
				item.colour = cols[(int)colour];
				sony.Alpha(item.sprite, 0);
				break;
				#endregion
			
			#region Dormant Bar
			case OBJECT_TYPE.DORMANT_BAR: //Dormant Bar
				item.x = x;
				item.y = y;
				item.colour_enum = colour;
				break;
			#endregion
				
			#region Bar
			case OBJECT_TYPE.BAR: //Bar
				item.speed = current_zone.fuel_speed;
				item.frame = 0;
				item.x = x;
				item.y = y;
				// New gauges start at 0.15, above the 0.03 bottom danger threshold.
				item.needle = 0.15f;
				item.drain = 0;
				item.finger_held = 0;
				
				//distribute values!
				switch(current_zone.max_colours) {
					// These shares split 100 among the gauges, and 3 x 34 and 6 x 17 round up to
					// 102. Other colour counts leave contribution unchanged.
					case 2: item.contribution = 50; break;
					case 3: item.contribution = 34; break;
					case 4: item.contribution = 25; break;
					case 5: item.contribution = 20; break;
					case 6: item.contribution = 17; break;
				}
				
				node_drainer = NODE_DRAINER / (50f / item.contribution);
				// For example, with 4 colours the contribution is 25, so node_booster = 0.2 /
				// (50/25) = 0.1 per frame and node_drainer = 1.5 / (50/25) = 0.75.
				node_booster = NODE_BOOSTER / (50f / item.contribution);
				
				item.sprite = sony.Add(Sony.SPRITE_BAR_0, (int)item.x, (int)item.y, 0);
				item.sprite2 = sony.Add(Sony.SPRITE_BAR_1, (int)item.x, (int)item.y, 0);
				item.fill = sony.Add(Sony.SPRITE_FILL_0 + (int)colour - 1, (int)item.x, (int)item.y + 110, 0);
				sony.Scale(item.fill, 2.0f, 1.0f);
				// The warning sprites start transparent, and Update_Objects pulses them.
				item.top = sony.Colour(sony.Add(Sony.SPRITE_WARNING_TOP, (int)item.x, (int)item.y - 201, 0), 0x00ffffff);
				item.bottom = sony.Colour(sony.Add(Sony.SPRITE_WARNING_BOTTOM, (int)item.x, (int)item.y + 214, 0), 0x00ffffff);
				
				//Calculate the size of the needle to show the required points!
				sony.Set_Position(item.fill, item.x, (((item.y - (item.needle * 366)) + 193) + 690) / 2);
				sony.Scale(item.fill, 2.0f, item.needle * 2);
				
				//Calculate safe zone size and position
				float min = 0;
				float max = 0;
				float new_max = 0;
				float y_pos = 0;
				// Band edges are flipped as 1 - value because screen y grows downward. Min 0.7 and
				// max 0.9, for example, become 0.3 and 0.1, giving height -0.2 and centre 0.2, so
				// the band sits at y + 13 - 111 = y - 98.
				current_zone.Get_Minimax(colour, ref min, ref max);
				min = 1 - min;
				max = 1 - max;
				new_max = max - min;
				y_pos = min + (new_max / 2);
				sony.Scale(item.sprite2, 1.0f, new_max * 0.88f);
				sony.Set_Position(item.sprite2, x, y + 13 + ((y_pos - 0.5f) * 370));
				sony.Colour(item.sprite2, cols[(int)colour]);
				item.colour = cols[(int)colour];
				break;
			#endregion
			
			#region Node
			case OBJECT_TYPE.NODE: //Node
				item.x = x;
				item.y = y;
				item.sprite = sony.Add(Sony.SPRITE_NODE, (int)item.x, (int)item.y, 0);
				sony.Colour(item.sprite, cols[(int)colour]);
				sony.Alpha(item.sprite, 0);
				item.colour = cols[(int)colour];
				break;
			#endregion
				
			#region Timer
			case OBJECT_TYPE.TIMER: //Timer
				item.x = x;
				item.y = y;
				item.sprite = sony.Add(Sony.SPRITE_TIME, (int)item.x, (int)item.y, 0);
				timer = 0;
				score = 0;
				break;
			#endregion
			
			#region Total
			case OBJECT_TYPE.TOTAL: //Total
				item.x = x;
				item.y = y;
				item.sprite = sony.Add(Sony.SPRITE_VOLTS, (int)item.x, (int)item.y, 0);
				
				break;
			#endregion
			
			#region Reactor
			case OBJECT_TYPE.REACTOR: //Reactor
				item.x = x;
				item.y = y;
				
				// The reactor is drawn grey unless Zone_Status returns 2 for this zone.
				if(AppMain.Zone_Status(Zone.current_zone, false, 0) != 2) {
					item.sprite = sony.Colour(sony.Scale(sony.Add(Sony.SPRITE_POWER_STATION, (int)item.x, (int)item.y, 0), 1.0f, 1.0f), 0xFF777777);
				}
				else {
					item.sprite = sony.Scale(sony.Add(Sony.SPRITE_POWER_STATION, (int)item.x, (int)item.y, 0), 1.0f, 1.0f);
				}
				// The glow sprite starts at alpha 0, and Update_Objects tints it with an in-band
				// gauge's colour.
				item.sprite2 = sony.Alpha(sony.Scale(sony.Add(Sony.SPRITE_POWER_STATION_LECCY, (int)item.x, (int)item.y, 0), 1.0f, 1.0f), 0x0);
				
				break;
			#endregion
				
			// Unknown types are logged and still added to the list.
			default:
				Console.WriteLine("unknown game object requested in Game.cs");
				break;
			}
			
			item.active = true;
			// Set after the switch, so bedlam pods record their redrawn colour.
			item.colour_enum = colour;
			objects.AddLast(item);
		}		
		
		public Game_Object Popup(string message, int time, uint colour)
		{
			Game_Object item = new Game_Object();
			item.type = OBJECT_TYPE.MESSAGE;
			// A time of 10 gives 160 frames: 150 opaque and 10 fading.
			item.frame = time + MESSAGE_HOLD;
			item.sprite = sony.Scale(sony.Add(Sony.SPRITE_MESSAGE, 419, sony.SY(29), 0), 0.7f, 0.75f);
			item.sprite2 = sony.Scale(sony.Add(Sony.SPRITE_MESSAGE, 777, sony.SY(29), 0), -0.7f, 0.75f);
			item.active = true;
			item.colour = colour;
			item.message = message;
			
			// Trophy keys get a trophy icon and the unlocked suffix. Other popups set
			// needle_sprite to -1.
			if(message.IndexOf("TROPHY") > -1) {
				item.needle_sprite = sony.Scale(sony.Add(Sony.SPRITE_TROPHY_ON, sony.SX(23), sony.SY(29), 0), 0.5f, 0.5f);
				item.message += " #TROPHY_UNLOCKED#";
			}
			else 
				item.needle_sprite = -1;
			
			// Only raises the flag. Callers store the returned object in message, and
			// Update_Objects appends it.
			add_message = true;
			
			return item;
		}
		
		public int Choose_Arrow(int which, ref int sprite) {
			// Picks, with equal odds, one neighbour of the node: the node at the same height on
			// the other column, or an adjacent node in the same column. Middle nodes 1 and 4 have
			// three choices and the others two, so node 0 gives 3 or 1.
			double random_number = random.NextDouble();
			// Node values outside 0 to 5 return themselves and leave sprite unchanged.
			int option = which;
			switch(which) {
				case 0:
					if(random_number < 0.50f) {
						sprite = Sony.SPRITE_ICON_RIGHT_0;
						option = 3;
					}
					else  {
						sprite = Sony.SPRITE_ICON_DIAG_2;
						option = 1;
					}
					break;
				case 1 :
					if(random_number < 0.33f) {
						sprite = Sony.SPRITE_ICON_RIGHT_0;
						option = 4;
					}
					else if(random_number < 0.66f) {
						sprite = Sony.SPRITE_ICON_DIAG_3;
						option = 0;
					}
					else  {
						sprite = Sony.SPRITE_ICON_DIAG_1;
						option = 2;
					}
					break;
				case 2:
					if(random_number < 0.50f) {
						sprite = Sony.SPRITE_ICON_RIGHT_0;
						option = 5;
					}
					else  {
						sprite = Sony.SPRITE_ICON_DIAG_4;
						option = 1;
					}
					break;
				case 3:
					if(random_number < 0.50f) {
						sprite = Sony.SPRITE_ICON_LEFT_0;
						option = 0;
					}
					else  {
						sprite = Sony.SPRITE_ICON_DIAG_1;
						option = 4;
					}
					break;
				case 4:
					if(random_number < 0.33f) {
						sprite = Sony.SPRITE_ICON_LEFT_0;
						option = 1;
					}
					else if(random_number < 0.66f) {
						sprite = Sony.SPRITE_ICON_DIAG_4;
						option = 3;
					}
					else  {
						sprite = Sony.SPRITE_ICON_DIAG_2;
						option = 5;
					}
					break;
				case 5:
					if(random_number < 0.50f) {
						sprite = Sony.SPRITE_ICON_LEFT_0;
						option = 2;
					}
					else  {
						sprite = Sony.SPRITE_ICON_DIAG_3;
						option = 4;
					}
					break;
			}
			
			return option;
		}
		
		public POWERUPS Get_Event(ref int node, ref float extra) {
			int event_number = -1;
			int selection = -1;
			// Caps the node retries at 50, shared across all the node loops in one call.
			int free_count = 50;
			swipe_allowed = false;
			
			// Random path, used for special pods (node -1) and after the level array has ended.
			if(using_arrays == false || node == -1) {
				POWERUPS powerup = current_zone.Get_Powerup();
				extra = (float)random.NextDouble();
				
				do {
					free_count--;
					node = random.Next(6);
					
					if(powerup == POWERUPS.PAIRS) {
						// A pair takes the left node of a random safe pair. If the right node
						// would repeat the last pod, node is set to last_wheel so the loop
						// retries.
						current_safe_pair = random.Next(9);
						node = safe_pairs[current_safe_pair, 0];
						if(safe_pairs[current_safe_pair, 1] == last_wheel) node = last_wheel;
					}
					
					if(node != last_wheel && node != last_wheel_old) break;
				} while(free_count > 0);
				
				if(node != -1) {
					last_wheel_old = last_wheel;
					last_wheel = node;
				}
				
				return powerup;
			}
			
			// Reads the current code and peeks at the next one. Zones outside 0 to 11 leave -1 and
			// fall to the random path.
			switch(Zone.current_zone) {
				case 0: event_number = level_0[current_event]; selection = level_0[current_event + 1]; break;
				case 1: event_number = level_1[current_event]; selection = level_1[current_event + 1]; break;
				case 2: event_number = level_2[current_event]; selection = level_2[current_event + 1]; break;
				case 3: event_number = level_3[current_event]; selection = level_3[current_event + 1]; break;
				case 4: event_number = level_4[current_event]; selection = level_4[current_event + 1]; break;
				case 5: event_number = level_5[current_event]; selection = level_5[current_event + 1]; break;
				case 6: event_number = level_6[current_event]; selection = level_6[current_event + 1]; break;
				case 7: event_number = level_7[current_event]; selection = level_7[current_event + 1]; break;
				case 8: event_number = level_8[current_event]; selection = level_8[current_event + 1]; break;
				case 9: event_number = level_9[current_event]; selection = level_9[current_event + 1]; break;
				case 10: event_number = level_10[current_event]; selection = level_10[current_event + 1]; break;
				case 11: event_number = level_11[current_event]; selection = level_11[current_event + 1]; break;
			}
			
			// The first -1 ends scripting for the rest of this run.
			if(event_number == -1) {
				using_arrays = false;
				extra = (float)random.NextDouble();
				do {
					free_count--;
					node = random.Next(6);
					if(node != last_wheel && node != last_wheel_old) break;
				} while(free_count > 0);
				last_wheel_old = last_wheel;
				last_wheel = node;
				return current_zone.Get_Powerup();
			}
			current_event++;
			
			extra = (float)random.NextDouble();
			// Code 0 places a random pod that avoids the last two pods and the node the next code
			// names, so the coming fixed pod does not share it. Only last_wheel is updated here.
			if(event_number == 0) {	//No wheel right node please :)
				bool got_node = false;
				while(got_node == false && free_count > 0) {
					free_count--;
					got_node = true;
					node = random.Next(6);
					if(node == last_wheel || node == last_wheel_old || (selection > 0 && selection < 7 && (selection - 1) == node)) {
						got_node = false;
					}
				}
				last_wheel = node;
				return POWERUPS.NONE;
			}
			else if(event_number < 7) {	//A specific wheel
				// Codes 1 to 6 place a plain pod on node code - 1 and allow swipe touches.
				node = event_number - 1;
				last_wheel_old = last_wheel;
				last_wheel = node;
				swipe_allowed = true;
				return POWERUPS.NONE;
			}
			else if(event_number >= TUT_PAIRS && event_number <= TUT_CLOCK_FREEZE) {
				string tmessage = "unknown message";
				if(event_number == TUT_PAIRS) tmessage = "#TUT_PAIRS_TITLE#";
				if(event_number == TUT_BEDLAM) tmessage = "#TUT_BEDLAM_TITLE#";
				if(event_number == TUT_UNDETECTED) tmessage = "#TUT_UNDETECTED_TITLE#";
				if(event_number == TUT_BAD) tmessage = "#TUT_BAD_TITLE#";
				if(event_number == TUT_MULTIPLE) tmessage = "#TUT_MULTIPLE_TITLE#";
				if(event_number == TUT_GAUGE_FREEZE) tmessage = "#TUT_GAUGE_FREEZE_TITLE#";
				if(event_number == TUT_CLOCK_FREEZE) tmessage = "#TUT_CLOCK_FREEZE_TITLE#";
				if(Scores.Get_Tutorial(Zone.current_zone) > -1) {
					message = Popup(tmessage, 10, 0xFFF4BEBE);
					add_message = true;
				}
				
				// Code 21 followed by 7, for example, shows the bad-pod title and then makes a bad
				// pod.
				event_number = selection;
				current_event++;
			}
			
			//Otherwise, generate wheels but do not pick the one
			//specified and the the one that was selected last!
			do {
				free_count--;
				
				node = random.Next(6);
				
				if(event_number == PAIRS) {
					current_safe_pair = random.Next(9);
					node = safe_pairs[current_safe_pair, 0];
					//if last node repeat node or repeat last_last node, always repeat then!
					if(safe_pairs[current_safe_pair, 1] == last_wheel || safe_pairs[current_safe_pair, 1] == last_wheel_old) node = last_wheel;
				}
				
				// selection 1 to 6 names a node 0 to 5, as in the code-0 branch.
				if(selection > 0 && selection < 7 && node == selection - 1) node = last_wheel;
				
				// After 50 failed tries, the last node drawn is kept even if it repeats.
				if(node != last_wheel && node != last_wheel_old) break;
			} while(free_count > 0);
				
			last_wheel_old = last_wheel;
			last_wheel = node;
			// Codes 7 to 17 map to powerup values 0 to 10, so PAIRS (12) returns 5.
			return (POWERUPS)(event_number - BAD);
		}
		
		public bool Detect_Touch(Game_Object item) {
			bool touched = false;
			float x = item.x;
			float y = item.y;
			
			// With no touches, nothing can be hit.
			if(Joypad.touch_count == 0) return touched;
			
			// Arrow pods are tested at the node their arrow points to, not at their own position.
			if(item.offset > -1) {
				x = wheels[item.offset, 0];
				y = wheels[item.offset, 1];
			}
				
			if(item.type == OBJECT_TYPE.BAR) {
				// Gauges accept any held touch within 54 pixels across and 200 pixels up or down.
				// No new press is needed.
				if(Joypad.touches[0].x > x - 54 && Joypad.touches[0].x < x + 54) {
					if(Joypad.touches[0].y < y + 200 && Joypad.touches[0].y > y - 200) {
						return true;
					}
				}
			}
			else if(item.type == OBJECT_TYPE.NODE) {
				// Nodes react only to a touch that starts this frame, within 128 pixels.
				if(Joypad.touches[0].x > x - 128 && Joypad.touches[0].x < x + 128) {
					if(Joypad.touches[0].y < y + 128 && Joypad.touches[0].y > y - 128 && Joypad.touch_count_old == 0) {
						return true;
					}
				}
			}
			else if(item.type == OBJECT_TYPE.TIMER) {
				// The top strip from x 300 to 900 above y 110 reacts only to a touch that starts
				// this frame.
				if(Joypad.touches[0].x > 300 && Joypad.touches[0].x < 900 && Joypad.touches[0].y < 110 && Joypad.touch_count_old == 0) {
					return true;
				}
			}
			else if(item.type == OBJECT_TYPE.WHEEL 			||
			   		item.type == OBJECT_TYPE.BAD_WHEEL 			||
			   		item.type == OBJECT_TYPE.BEDLAM1_WHEEL 		||
			   		item.type == OBJECT_TYPE.BEDLAM2_WHEEL 		||
					item.type == OBJECT_TYPE.BEDLAM3_WHEEL 		||
			   		item.type == OBJECT_TYPE.INVISI_WHEEL 		||
			   		item.type == OBJECT_TYPE.PAIRS_WHEEL		||
			   		item.type == OBJECT_TYPE.PAIRS_WHEEL_SLAVE	||
			   		item.type == OBJECT_TYPE.FREEZE_WHEEL		||
			   		item.type == OBJECT_TYPE.SCORE_WHEEL
			   ) {
				if(Joypad.touches[0].x > x - 128 && Joypad.touches[0].x < x + 128) {
					if(Joypad.touches[0].y < y + 128 && Joypad.touches[0].y > y - 128) {
						// Pods need a press that began this frame, on either of the first two
						// touch points, within a 128-pixel box.
						if(Joypad.touches[0].active == true && Joypad.touches[0].last_active == false) {
							return true;
						}
					}
				}
				if(Joypad.touches[1].x > x - 128 && Joypad.touches[1].x < x + 128) {
					if(Joypad.touches[1].y < y + 128 && Joypad.touches[1].y > y - 128) {
						if(Joypad.touches[1].active == true && Joypad.touches[1].last_active == false) {
							return true;
						}
					}
				}
				
				//For two finger swipes across new wheels
				if(swipe_allowed) {
					// On a swipe, a finger now inside the box that was outside it last frame
					// counts, so one finger can slide across pods.
					if(Joypad.touches[0].x > x - 128 && Joypad.touches[0].x < x + 128) {
						if(Joypad.touches[0].y < y + 128 && Joypad.touches[0].y > y - 128) {
							if(Joypad.touches_old[0].x > x - 128 && Joypad.touches_old[0].x < x + 128 && Joypad.touches_old[0].y < y + 128 && Joypad.touches_old[0].y > y - 128) {

							}
							else {
								return true;								
							}
						}
					}
					
					if(Joypad.touches[1].x > x - 128 && Joypad.touches[1].x < x + 128) {
						if(Joypad.touches[1].y < y + 128 && Joypad.touches[1].y > y - 128) {
							if(Joypad.touches_old[1].x > x - 128 && Joypad.touches_old[1].x < x + 128 && Joypad.touches_old[1].y < y + 128 && Joypad.touches_old[1].y > y - 128) {

							}
							else {
								return true;
							}
						}
					}
				}
			}
			
			return touched;
		}
		
		public void Check_Shoulder_Buttons() {
			// L and R step the selected colour down or up by one on a new press, kept between 1
			// and the zone's colour count.
			if(Joypad.l == true && Joypad.l_old == false && (int)current_colour > 1) {
				current_colour = (COLOURS)((int)current_colour - 1);				
				sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
			}
				
			if(Joypad.r == true && Joypad.r_old == false && (int)current_colour < 6 && (int)current_colour < current_zone.max_colours) {
				current_colour = (COLOURS)((int)current_colour + 1);
				sounds.Play(Sounds.SOUND_MENU_MOVE, 120, 0);
			}
		}
		
		public int Check_Main_Buttons() {
   			// Returns the first newly pressed button in this order: up 0, left 1, down 2, triangle
   			// 4, circle 5, cross 6, or -1 when none. The value 3 is never returned.
   			if(Joypad.up == true && Joypad.up_old == false ) return 0;
			if(Joypad.left == true && Joypad.left_old == false) return 1;
			if(Joypad.down == true && Joypad.down_old == false) return 2;
			
			if(Joypad.triangle == true && Joypad.triangle_old == false ) return 4;
			if(Joypad.circle == true && Joypad.circle_old == false) return 5;
			if(Joypad.cross == true && Joypad.cross_old == false) return 6;
			
			return -1;
		}
			
	}
}
