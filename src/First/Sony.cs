/*
 * Manages the game's 2D sprites on top of GameEngine2D. A fixed table describes each graphic's
 * sheet size, frame size and default animation, and a matching array holds one loaded texture per
 * graphic. Init loads those textures, caches some full-screen images in memory and builds the
 * single scene. Add places an instance in one of 200 slots and returns the slot index as the
 * handle that the other methods take. Update advances frames, particle motion and fades once per
 * frame, and Blit then renders. Callers place sprites in a 1196 by 720 design space with y
 * pointing down, while slots store scaled screen units with y pointing up.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.GameEngine2D;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace First
{
	/// <summary>
	/// Owns both the per-graphic textures and the sprite slots, so every handle and graphic index
	/// passed in refers to arrays held here. Init has to run before Add, Create or Update, because
	/// they rely on the scene, the screen cache and the scalers it sets up.
	/// </summary>
	public class Sony
	{
		/// <summary>
		/// Holds the file name last loaded into SPRITE_SCREEN. Create compares against it so that
		/// asking for the backdrop already in place does nothing.
		/// </summary>
		private string last_backdrop;
		/// <summary>
		/// Added to a moving sprite's dy on every Update. Update subtracts dy from y, and y grows
		/// upward, so the pull is downward and gets stronger each frame. A dy that starts at -1
		/// rises by 0.04 per frame and turns into a fall after 25 frames.
		/// </summary>
		public static float gravity = 0.04f; 
		
		/// <summary>
		/// Describes one graphic. width and height are the whole sheet in texels. draw_width and
		/// draw_height are one frame, and they give the base on-screen size before scaling.
		/// Animated sheets are cut into width/draw_width columns by height/draw_height rows, using
		/// integer division.
		/// </summary>
		private struct Sprite_Info
		{
			public int graphic;
			public int width;
			public int height;
			public int draw_width;
			public int draw_height;
			
			/// <summary>
			/// Default animation that the short Add overloads copy into a new sprite. anim_type
			/// picks the behaviour, anim_amount is how much the frame counter moves per Update, and
			/// anim_max is the frame count at which it wraps, stops or dies.
			/// </summary>
			public int anim_type;
			public float anim_amount;
			public float anim_max;
		
			public int bit_depth;
			public bool map;
		
			public Sprite_Info(int _graphic, int _width, int _height, int _draw_width, int _draw_height, int _anim_type, float _anim_amount, float _anim_max, int _bit_depth, bool _map)
			{
				this.graphic = _graphic;
				this.width = _width;
				this.height = _height;
				this.draw_width = _draw_width;
				this.draw_height = _draw_height;
				this.anim_type = _anim_type;
				this.anim_amount = _anim_amount;
				this.anim_max = _anim_max;
				this.bit_depth = _bit_depth;
				this.map = _map;
			}
		}
	
		/// <summary>
		/// Holds the state of one slot. x and y are scaled screen units with y upward, the same
		/// values written to the node's Position. frame is a float counter, and its integer part
		/// picks the tile. r, g, b and a run from 0 to 1. sprite_uv is the scene node, and it is
		/// null after Kill or Clear.
		/// </summary>
		private struct Sprite
		{
			public bool active;
			public float x;
			public float y;
			public float z;
			public float rotation;
			public int graphic;
			public float width;
			public float height;
			public float scale;
			public float scale_x;
			public float scale_y;
			public int type;
			public float dx;
			public float dy;
			public float last_x;
			public float last_y;
			public float last_scale;
			public float last_rotation;
			
			/// <summary>
			/// Counted down by Update for moving sprites only. When it reaches 0 the sprite
			/// switches to fading out. Add sets it to -1, and any value of 0 or below means there
			/// is no timer.
			/// </summary>
			public int lifespan;
			
			public float frame;
			public int anim_type;
			public float anim_amount;
			public float anim_max;
			public int anim_min;
			
			public int red;
			public bool red_on;
			
			/// <summary>
			/// Packed colour as last given to Add or the uint Colour. The float channels hold the
			/// unpacked values that are actually applied to the node.
			/// </summary>
			public uint col;
			
			public float r;
			public float g;
			public float b;
			public float a;

			public Matrix4 trans_matrix;

			public SpriteUV sprite_uv;
			public SpriteTile sprite_tile;        
			
		}
		
		GraphicsContext graphics;
		/// <summary>
		/// The fixed seed makes the random particle velocities from Add_Particle follow the same
		/// sequence on every run.
		/// </summary>
		private static Random random = new Random(50);
		
		/// <summary>
		/// Lookups use the array position, never the first constructor argument. Row i must
		/// therefore describe the graphic whose SPRITE_ constant is i, and inserting a row anywhere
		/// but the end shifts every later lookup. Example: the SPRITE_STAR1 row is a 1024 by 32
		/// sheet of 32 by 32 frames. That gives 32 columns and 1 row, advancing half a frame per
		/// Update and wrapping at 32.
		/// </summary>
		private Sprite_Info[] sprite_info = new Sprite_Info[]
		{
			new Sprite_Info(SPRITE_SCREEN, 1196, 720, 1196, 720, ANIM_NONE, 0, 0, 32, false), 	// screen
			new Sprite_Info(SPRITE_STAR1, 1024, 32, 32, 32, ANIM_INCREASE, 0.5f, 32, 32, false),
			new Sprite_Info(SPRITE_RAINBOW1, 1024, 32, 32, 32, ANIM_INCREASE, 0.5f, 32, 32, false),
			
			new Sprite_Info(SPRITE_BUTTON_UP, 320, 64, 320, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_BUTTON_DOWN, 320, 64, 320, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_BUTTON_ON, 320, 64, 320, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_BUTTON, 1024, 2048, 160, 160, ANIM_INCREASE, 0.5f, 64, 32, false),
			
			new Sprite_Info(SPRITE_ARROW_DOWN, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ARROW_DOWN_PRESSED, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),

			new Sprite_Info(SPRITE_ARROW_LEFT, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ARROW_LEFT_PRESSED, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
		
			new Sprite_Info(SPRITE_ARROW_RIGHT, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ARROW_RIGHT_PRESSED, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
				
			new Sprite_Info(SPRITE_ARROW_UP, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ARROW_UP_PRESSED, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_BACK_BUTTON, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_BACK_BUTTON_PRESSED, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_BACK_BUTTON_ON, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_MUSIC, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_MUSIC_2, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_MUSIC_BALL, 100, 100, 100, 100, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_SELECT_0, 64, 64, 64, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_SMALL_BUTTON, 192, 64, 192, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_SMALL_BUTTON_ON, 192, 64, 192, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_SMALL_BUTTON_PRESSED, 192, 64, 192, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_TROPHY_LIGHT, 177, 177, 177, 177, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TROPHY_DARK, 177, 177, 177, 177, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TROPHY_ON, 231, 231, 231, 231, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TROPHY_OFF, 231, 231, 231, 231, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_HIGHLIGHT, 512, 512, 160, 160, ANIM_INCREASE_AND_DIE, 0.5f, 8f, 32, false),
			
			new Sprite_Info(SPRITE_BAR_0, 128, 512, 128, 512, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_BAR_1, 128, 512, 128, 512, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_BAR_SLIDE, 64, 64, 64, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_ARROW_DOWN_ON, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ARROW_LEFT_ON, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ARROW_RIGHT_ON, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ARROW_UP_ON, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_SELECT_0_ON, 64, 64, 64, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_SELECT_0_PRESSED, 58, 58, 58, 58, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_SCORE_BUTTON, 256, 128, 256, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_SCORE_BUTTON_PRESSED, 256, 128, 256, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_SCORE_BUTTON_ON, 256, 128, 256, 128, ANIM_NONE, 0, 0, 32, false),
		
			new Sprite_Info(SPRITE_POPUP, 1024, 1024, 1024, 1024, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TIME, 64, 64, 64, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_VOLTS, 64, 64, 64, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_NODE, 512, 512, 112, 215, ANIM_INCREASE, 0.25f, 8f, 32, false),
			
			new Sprite_Info(SPRITE_FILL_0, 64, 256, 64, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_FILL_1, 64, 256, 64, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_FILL_2, 64, 256, 64, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_FILL_3, 64, 256, 64, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_FILL_4, 64, 256, 64, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_FILL_5, 64, 256, 64, 256, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_WARNING_BOTTOM, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_WARNING_TOP, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_SCORE_HIGHLIGHT, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_LEVEL_HIGHLIGHT, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_ICON_DOWN_0, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DOWN_1, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DOWN_2, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DOWN_3, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DOWN_4, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DOWN_5, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_ICON_LEFT_0, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_LEFT_1, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_LEFT_2, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_LEFT_3, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_LEFT_4, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_LEFT_5, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_ICON_RIGHT_0, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_RIGHT_1, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_RIGHT_2, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_RIGHT_3, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_RIGHT_4, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_RIGHT_5, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_ICON_UP_0, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_UP_1, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_UP_2, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_UP_3, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_UP_4, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_UP_5, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_ICON_1, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_2, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_3, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_4, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_5, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DIAG_1, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DIAG_2, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DIAG_3, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_DIAG_4, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_POWER_STATION, 104, 106, 104, 106, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_POWER_STATION_LECCY, 512, 512, 66, 72, ANIM_INCREASE, 0.5f, 49, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_01, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_01, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_01, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_01, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_01, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_01, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_02, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_02, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_02, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_02, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_02, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_02, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_03, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_03, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_03, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_03, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_03, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_03, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_04, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_04, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_04, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_04, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_04, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_04, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_05, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_05, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_05, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_05, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_05, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_05, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_06, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_06, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_06, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_06, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_06, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_06, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_07, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_07, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_07, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_07, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_07, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_07, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_08, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_08, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_08, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_08, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_08, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_08, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_09, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_09, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_09, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_09, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_09, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_09, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_10, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_10, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_10, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_10, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_10, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_10, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_11, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_11, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_11, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_11, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_11, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_11, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_STATION_ZOOM_ON_12, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_ZOOM_OFF_12, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_ON_12, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_WIN_OFF_12, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_ON_12, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_STATION_LOSE_OFF_12, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_GAUGE, 128, 512, 128, 512, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_LINE, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_TEXT1, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT2, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT3, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT4, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT5, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT6, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT7, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT8, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT9, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT10, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT11, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT12, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT13, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT14, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT15, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT16, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT17, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT18, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT19, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_TEXT20, 512, 64, 512, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_PAUSE, 64, 128, 64, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_INSTRUCTION_01_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_01_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			
			
			new Sprite_Info(SPRITE_INSTRUCTION_03_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_03_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),

			new Sprite_Info(SPRITE_INSTRUCTION_04_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_04_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_INSTRUCTION_05_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_05_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_INSTRUCTION_06_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),

			new Sprite_Info(SPRITE_INSTRUCTION_07_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_INSTRUCTION_08_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_08_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_INSTRUCTION_09_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_09_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_INSTRUCTION_10_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_10_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_INSTRUCTION_11_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_11_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),

			new Sprite_Info(SPRITE_INSTRUCTION_12_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_12_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),

			new Sprite_Info(SPRITE_INSTRUCTION_13_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_13_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_SIDE_LIGHTNING, 2048, 512, 246, 512, ANIM_INCREASE, 0.5f, 8, 32, false),

			new Sprite_Info(SPRITE_MARKER_LEFT, 64, 64, 64, 64, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_MARKER_RIGHT, 64, 64, 64, 64, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_ICON_DIAMOND, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_SKULL, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_STAR, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),

			new Sprite_Info(SPRITE_LOADING, 256, 512, 64, 64, ANIM_INCREASE, 1f, 32, 32, false),

			new Sprite_Info(SPRITE_RECTANGLE, 32, 32, 32, 32, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_PAIRS, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_HIGHSCORE_1, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_2, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_3, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_4, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_5, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_6, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_7, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_8, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_9, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_HIGHSCORE_10, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, Scores.SCORE_TEX_WIDTH, Scores.SCORE_TEX_HEIGHT, ANIM_NONE, 0, 0, 32, false),
		
			new Sprite_Info(SPRITE_ICON_FREEZE, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_ICON_SCORE, 128, 128, 128, 128, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_MORE_VELOCITY, 320, 90, 320, 90, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_MORE_COCONUT, 320, 90, 320, 90, ANIM_NONE, 0, 0, 32, false),
			
			new Sprite_Info(SPRITE_MESSAGE, 512, 128, 512, 128, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_SCORE_SEPARATOR, 1024, 5, 1024, 5, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_LEADERBOARD_UP, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_LEADERBOARD_UP_PRESSED, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_LEADERBOARD_DOWN, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_LEADERBOARD_DOWN_PRESSED, 256, 256, 256, 256, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_14_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_14_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_15_A, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false),
			new Sprite_Info(SPRITE_INSTRUCTION_15_B, 360, 205, 360, 205, ANIM_NONE, 0, 0, 32, false)
		};
		
		/// <summary>
		/// Capacities handed to Director.Initialize in Init. They are separate from MAX_SPRITES,
		/// which limits the slots managed here.
		/// </summary>
		private uint sprites_capacity = 150;
		private uint draw_helpers_capacity = 150;

		/// <summary>
		/// texture_info has one TextureInfo per SPRITE_ index and stays null until Create fills it.
		/// sprites is sized to the same length, but every loop here stops at MAX_SPRITES, so only
		/// slots 0 to 199 are ever used.
		/// </summary>
		TextureInfo[] texture_info = new TextureInfo[241];
		Sprite[] sprites = new Sprite[241];

		/// <summary>
		/// The design resolution that callers place sprites in. Init divides the real screen size
		/// by these values to get x_scaler and y_scaler, and SX and SY express percentages of them.
		/// </summary>
		public const float DESIRED_WIDTH = 1196;
		public const float DESIRED_HEIGHT = 720;
		
		/// <summary>
		/// Number of sprite slots that Add, Update, Clear and Go scan. Valid handles therefore run
		/// from 0 to 199, and -1 means no sprite.
		/// </summary>
		private const int MAX_SPRITES = 200;
		private const int MAX_TEXTURES = 50;

		/// <summary>
		/// TYPE_NORMAL sprites stay where they are put. Any higher type is moved by Update using
		/// dx, dy and gravity. FADEIN raises alpha and then becomes PARTICLE, and FADEOUT lowers
		/// alpha until the slot is killed.
		/// </summary>
		public const int TYPE_NORMAL = 0;
		public const int TYPE_PARTICLE = 1;
		public const int TYPE_FADEIN = 2;
		public const int TYPE_FADEOUT = 3;
		
		/// <summary>
		/// Graphic indices shared by sprite_info and texture_info. Each value must equal the row
		/// position of its entry in the sprite_info table.
		/// </summary>
		public const int SPRITE_SCREEN = 0;
		public const int SPRITE_STAR1 = 1;
		public const int SPRITE_RAINBOW1 = 2;
		public const int SPRITE_BUTTON_UP = 3;
		public const int SPRITE_BUTTON_DOWN = 4;
		public const int SPRITE_BUTTON_ON = 5;
		public const int SPRITE_BUTTON = 6;
		public const int SPRITE_ARROW_DOWN = 7;
		public const int SPRITE_ARROW_DOWN_PRESSED = 8;
		public const int SPRITE_ARROW_LEFT = 9;
		public const int SPRITE_ARROW_LEFT_PRESSED = 10;
		public const int SPRITE_ARROW_RIGHT = 11;
		public const int SPRITE_ARROW_RIGHT_PRESSED = 12;
		public const int SPRITE_ARROW_UP = 13;
		public const int SPRITE_ARROW_UP_PRESSED = 14;
		public const int SPRITE_BACK_BUTTON = 15;
		public const int SPRITE_BACK_BUTTON_ON = 16;
		public const int SPRITE_BACK_BUTTON_PRESSED = 17;
		public const int SPRITE_MUSIC = 18;
		public const int SPRITE_MUSIC_2 = 19;
		public const int SPRITE_MUSIC_BALL = 20;
		public const int SPRITE_SELECT_0 = 21;
		public const int SPRITE_SMALL_BUTTON = 22;
		public const int SPRITE_SMALL_BUTTON_ON = 23;
		public const int SPRITE_SMALL_BUTTON_PRESSED = 24;
		public const int SPRITE_TROPHY_LIGHT = 25;
		public const int SPRITE_TROPHY_DARK = 26;
		public const int SPRITE_TROPHY_ON = 27;
		public const int SPRITE_TROPHY_OFF = 28;
		public const int SPRITE_HIGHLIGHT = 29;
		public const int SPRITE_BAR_0 = 30;
		public const int SPRITE_BAR_1 = 31;
		public const int SPRITE_BAR_SLIDE = 32;
		public const int SPRITE_ARROW_DOWN_ON = 33;
		public const int SPRITE_ARROW_LEFT_ON = 34;
		public const int SPRITE_ARROW_RIGHT_ON = 35;
		public const int SPRITE_ARROW_UP_ON = 36;
		public const int SPRITE_SELECT_0_ON = 37;
		public const int SPRITE_SELECT_0_PRESSED = 38;
		public const int SPRITE_SCORE_BUTTON = 39;
		public const int SPRITE_SCORE_BUTTON_PRESSED = 40;
		public const int SPRITE_SCORE_BUTTON_ON = 41;
		public const int SPRITE_POPUP = 42;
		public const int SPRITE_TIME = 43;
		public const int SPRITE_VOLTS = 44;
		public const int SPRITE_NODE = 45;
		public const int SPRITE_FILL_0 = 46;
		public const int SPRITE_FILL_1 = 47;
		public const int SPRITE_FILL_2 = 48;
		public const int SPRITE_FILL_3 = 49;
		public const int SPRITE_FILL_4 = 50;
		public const int SPRITE_FILL_5 = 51;
		public const int SPRITE_WARNING_BOTTOM = 52;
		public const int SPRITE_WARNING_TOP = 53;
		public const int SPRITE_SCORE_HIGHLIGHT = 54;
		public const int SPRITE_LEVEL_HIGHLIGHT = 55;
		public const int SPRITE_ICON_DOWN_0 = 56;
		public const int SPRITE_ICON_DOWN_1 = 57;
		public const int SPRITE_ICON_DOWN_2 = 58;
		public const int SPRITE_ICON_DOWN_3 = 59;
		public const int SPRITE_ICON_DOWN_4 = 60;
		public const int SPRITE_ICON_DOWN_5 = 61;
		public const int SPRITE_ICON_LEFT_0 = 62;
		public const int SPRITE_ICON_LEFT_1 = 63;
		public const int SPRITE_ICON_LEFT_2 = 64;
		public const int SPRITE_ICON_LEFT_3 = 65;
		public const int SPRITE_ICON_LEFT_4 = 66;
		public const int SPRITE_ICON_LEFT_5 = 67;
		public const int SPRITE_ICON_RIGHT_0 = 68;
		public const int SPRITE_ICON_RIGHT_1 = 69;
		public const int SPRITE_ICON_RIGHT_2 = 70;
		public const int SPRITE_ICON_RIGHT_3 = 71;
		public const int SPRITE_ICON_RIGHT_4 = 72;
		public const int SPRITE_ICON_RIGHT_5 = 73;
		public const int SPRITE_ICON_UP_0 = 74;
		public const int SPRITE_ICON_UP_1 = 75;
		public const int SPRITE_ICON_UP_2 = 76;
		public const int SPRITE_ICON_UP_3 = 77;
		public const int SPRITE_ICON_UP_4 = 78;
		public const int SPRITE_ICON_UP_5 = 79;
		public const int SPRITE_ICON_1 = 80;
		public const int SPRITE_ICON_2 = 81;
		public const int SPRITE_ICON_3 = 82;
		public const int SPRITE_ICON_4 = 83;
		public const int SPRITE_ICON_5 = 84;
		public const int SPRITE_ICON_DIAG_1 = 85;
		public const int SPRITE_ICON_DIAG_2 = 86;
		public const int SPRITE_ICON_DIAG_3 = 87;
		public const int SPRITE_ICON_DIAG_4 = 88;
		public const int SPRITE_POWER_STATION = 89;
		public const int SPRITE_POWER_STATION_LECCY = 90;
		public const int SPRITE_STATION_ZOOM_ON_01 = 91;
		public const int SPRITE_STATION_ZOOM_OFF_01 = 92;
		public const int SPRITE_STATION_WIN_ON_01 = 93;
		public const int SPRITE_STATION_WIN_OFF_01 = 94;
		public const int SPRITE_STATION_LOSE_ON_01 = 95;
		public const int SPRITE_STATION_LOSE_OFF_01 = 96;
		public const int SPRITE_STATION_ZOOM_ON_02 = 97;
		public const int SPRITE_STATION_ZOOM_OFF_02 = 98;
		public const int SPRITE_STATION_WIN_ON_02 = 99;
		public const int SPRITE_STATION_WIN_OFF_02 = 100;
		public const int SPRITE_STATION_LOSE_ON_02 = 101;
		public const int SPRITE_STATION_LOSE_OFF_02 = 102;
		public const int SPRITE_STATION_ZOOM_ON_03 = 103;
		public const int SPRITE_STATION_ZOOM_OFF_03 = 104;
		public const int SPRITE_STATION_WIN_ON_03 = 105;
		public const int SPRITE_STATION_WIN_OFF_03 = 106;
		public const int SPRITE_STATION_LOSE_ON_03 = 107;
		public const int SPRITE_STATION_LOSE_OFF_03 = 108;
		public const int SPRITE_STATION_ZOOM_ON_04 = 109;
		public const int SPRITE_STATION_ZOOM_OFF_04 = 110;
		public const int SPRITE_STATION_WIN_ON_04 = 111;
		public const int SPRITE_STATION_WIN_OFF_04 = 112;
		public const int SPRITE_STATION_LOSE_ON_04 = 113;
		public const int SPRITE_STATION_LOSE_OFF_04 = 114;
		public const int SPRITE_STATION_ZOOM_ON_05 = 115;
		public const int SPRITE_STATION_ZOOM_OFF_05 = 116;
		public const int SPRITE_STATION_WIN_ON_05 = 117;
		public const int SPRITE_STATION_WIN_OFF_05 = 118;
		public const int SPRITE_STATION_LOSE_ON_05 = 119;
		public const int SPRITE_STATION_LOSE_OFF_05 = 120;
		public const int SPRITE_STATION_ZOOM_ON_06 = 121;
		public const int SPRITE_STATION_ZOOM_OFF_06 = 122;
		public const int SPRITE_STATION_WIN_ON_06 = 123;
		public const int SPRITE_STATION_WIN_OFF_06 = 124;
		public const int SPRITE_STATION_LOSE_ON_06 = 125;
		public const int SPRITE_STATION_LOSE_OFF_06 = 126;
		public const int SPRITE_STATION_ZOOM_ON_07 = 127;
		public const int SPRITE_STATION_ZOOM_OFF_07 = 128;
		public const int SPRITE_STATION_WIN_ON_07 = 129;
		public const int SPRITE_STATION_WIN_OFF_07 = 130;
		public const int SPRITE_STATION_LOSE_ON_07 = 131;
		public const int SPRITE_STATION_LOSE_OFF_07 = 132;
		public const int SPRITE_STATION_ZOOM_ON_08 = 133;
		public const int SPRITE_STATION_ZOOM_OFF_08 = 134;
		public const int SPRITE_STATION_WIN_ON_08 = 135;
		public const int SPRITE_STATION_WIN_OFF_08 = 136;
		public const int SPRITE_STATION_LOSE_ON_08 = 137;
		public const int SPRITE_STATION_LOSE_OFF_08 = 138;
		public const int SPRITE_STATION_ZOOM_ON_09 = 139;
		public const int SPRITE_STATION_ZOOM_OFF_09 = 140;
		public const int SPRITE_STATION_WIN_ON_09 = 141;
		public const int SPRITE_STATION_WIN_OFF_09 = 142;
		public const int SPRITE_STATION_LOSE_ON_09 = 143;
		public const int SPRITE_STATION_LOSE_OFF_09 = 144;
		public const int SPRITE_STATION_ZOOM_ON_10 = 145;
		public const int SPRITE_STATION_ZOOM_OFF_10 = 146;
		public const int SPRITE_STATION_WIN_ON_10 = 147;
		public const int SPRITE_STATION_WIN_OFF_10 = 148;
		public const int SPRITE_STATION_LOSE_ON_10 = 149;
		public const int SPRITE_STATION_LOSE_OFF_10 = 150;
		public const int SPRITE_STATION_ZOOM_ON_11 = 151;
		public const int SPRITE_STATION_ZOOM_OFF_11 = 152;
		public const int SPRITE_STATION_WIN_ON_11 = 153;
		public const int SPRITE_STATION_WIN_OFF_11 = 154;
		public const int SPRITE_STATION_LOSE_ON_11 = 155;
		public const int SPRITE_STATION_LOSE_OFF_11 = 156;
		public const int SPRITE_STATION_ZOOM_ON_12 = 157;
		public const int SPRITE_STATION_ZOOM_OFF_12 = 158;
		public const int SPRITE_STATION_WIN_ON_12 = 159;
		public const int SPRITE_STATION_WIN_OFF_12 = 160;
		public const int SPRITE_STATION_LOSE_ON_12 = 161;
		public const int SPRITE_STATION_LOSE_OFF_12 = 162;
		public const int SPRITE_GAUGE = 163;
		public const int SPRITE_LINE = 164;
		/// <summary>
		/// Twenty slots that the text overload of Create uses as a ring. Clear_Text removes sprites
		/// whose graphic falls in this range.
		/// </summary>
		public const int SPRITE_TEXT1 = 165;
		public const int SPRITE_TEXT2 = 166;
		public const int SPRITE_TEXT3 = 167;
		public const int SPRITE_TEXT4 = 168;
		public const int SPRITE_TEXT5 = 169;
		public const int SPRITE_TEXT6 = 170;
		public const int SPRITE_TEXT7 = 171;
		public const int SPRITE_TEXT8 = 172;
		public const int SPRITE_TEXT9 = 173;
		public const int SPRITE_TEXT10 = 174;
		public const int SPRITE_TEXT11 = 175;
		public const int SPRITE_TEXT12 = 176;
		public const int SPRITE_TEXT13 = 177;
		public const int SPRITE_TEXT14 = 178;
		public const int SPRITE_TEXT15 = 179;
		public const int SPRITE_TEXT16 = 180;
		public const int SPRITE_TEXT17 = 181;
		public const int SPRITE_TEXT18 = 182;
		public const int SPRITE_TEXT19 = 183;
		public const int SPRITE_TEXT20 = 184;
		public const int SPRITE_PAUSE = 185;
		public const int SPRITE_INSTRUCTION_01_A = 186;
		public const int SPRITE_INSTRUCTION_01_B = 187;

		public const int SPRITE_INSTRUCTION_03_A = 188;
		public const int SPRITE_INSTRUCTION_03_B = 189;

		public const int SPRITE_INSTRUCTION_04_A = 190;
		public const int SPRITE_INSTRUCTION_04_B = 191;

		public const int SPRITE_INSTRUCTION_05_A = 192;
		public const int SPRITE_INSTRUCTION_05_B = 193;

		public const int SPRITE_INSTRUCTION_06_B = 194;

		public const int SPRITE_INSTRUCTION_07_A = 195;

		public const int SPRITE_INSTRUCTION_08_A = 196;
		public const int SPRITE_INSTRUCTION_08_B = 197;

		public const int SPRITE_INSTRUCTION_09_A = 198;
		public const int SPRITE_INSTRUCTION_09_B = 199;

		public const int SPRITE_INSTRUCTION_10_A = 200;
		public const int SPRITE_INSTRUCTION_10_B = 201;

		public const int SPRITE_INSTRUCTION_11_A = 202;
		public const int SPRITE_INSTRUCTION_11_B = 203;

		public const int SPRITE_INSTRUCTION_12_A = 204;
		public const int SPRITE_INSTRUCTION_12_B = 205;

		public const int SPRITE_INSTRUCTION_13_A = 206;
		public const int SPRITE_INSTRUCTION_13_B = 207;

		public const int SPRITE_SIDE_LIGHTNING = 208;
		public const int SPRITE_MARKER_LEFT = 209;
		public const int SPRITE_MARKER_RIGHT = 210;
		public const int SPRITE_ICON_DIAMOND = 211;
		public const int SPRITE_ICON_SKULL = 212;
		public const int SPRITE_ICON_STAR = 213;
		public const int SPRITE_LOADING = 214;
		public const int SPRITE_RECTANGLE = 215;
		public const int SPRITE_ICON_PAIRS = 216;

		/// <summary>
		/// Slots 1 to 4 are reached only through a positive reserved_sprite in the score overload
		/// of Create. Slots 5 to 10 also serve as that overload's rotating ring.
		/// </summary>
		public const int SPRITE_HIGHSCORE_1 = 217;
		public const int SPRITE_HIGHSCORE_2 = 218;
		public const int SPRITE_HIGHSCORE_3 = 219;
		public const int SPRITE_HIGHSCORE_4 = 220;
		public const int SPRITE_HIGHSCORE_5 = 221;
		public const int SPRITE_HIGHSCORE_6 = 222;
		public const int SPRITE_HIGHSCORE_7 = 223;
		public const int SPRITE_HIGHSCORE_8 = 224;
		public const int SPRITE_HIGHSCORE_9 = 225;
		public const int SPRITE_HIGHSCORE_10 = 226;
		
		public const int SPRITE_ICON_FREEZE = 227;
		public const int SPRITE_ICON_SCORE = 228;
		
		public const int SPRITE_MORE_VELOCITY = 229;
		public const int SPRITE_MORE_COCONUT = 230;
		
		public const int SPRITE_MESSAGE = 231;
		public const int SPRITE_SCORE_SEPARATOR = 232;
		public const int SPRITE_LEADERBOARD_UP = 233;
		public const int SPRITE_LEADERBOARD_UP_PRESSED = 234;
		public const int SPRITE_LEADERBOARD_DOWN = 235;
		public const int SPRITE_LEADERBOARD_DOWN_PRESSED = 236;

		public const int SPRITE_INSTRUCTION_14_A = 237;
		public const int SPRITE_INSTRUCTION_14_B = 238;
		public const int SPRITE_INSTRUCTION_15_A = 239;
		public const int SPRITE_INSTRUCTION_15_B = 240;

		/// <summary>
		/// Length of texture_info and sprites, one more than the last SPRITE_ index.
		/// </summary>
		public const int SPRITE_TOTAL = 241;
		
		/// <summary>
		/// Screen size divided by design size, set by Init and left at 1 until then. On a 960 by
		/// 544 screen they come to about 0.8027 and 0.7556. Add multiplies positions and quad sizes
		/// by them.
		/// </summary>
		public float x_scaler = 1;
		public float y_scaler = 1;
		/// <summary>
		/// next_text is the text slot the next text Create will overwrite. next_score is the score
		/// slot the next unreserved score Create will use.
		/// </summary>
		public int next_text = SPRITE_TEXT1;
		public int next_score = SPRITE_HIGHSCORE_5;
		
		/// <summary>
		/// Update's switch acts on INCREASE, DECREASE, INCREASE_AND_DIE, DIE, DECREASE_AND_DIE and
		/// INCREASE_AND_STOP. Any other non-zero type leaves the frame where it is but still has
		/// its UV recomputed each frame. Add starts the three DECREASE types at the max frame
		/// instead of 0.
		/// </summary>
		public const int ANIM_NONE = 0;
		public const int ANIM_INCREASE = 1;
		public const int ANIM_DECREASE = 2;
		public const int ANIM_YOYO = 3;
		public const int ANIM_INCREASE_AND_DIE = 4;
		public const int ANIM_DECREASE_AND_DIE = 5;
		public const int ANIM_INCREASE_AND_STOP = 6;
		public const int ANIM_DECREASE_AND_STOP = 7;
		public const int ANIM_DIE = 8;
		public const int ANIM_INCREASE_AND_FREEZE = 9;

		/// <summary>
		/// The single scene that every sprite node is added to and removed from. It is created near
		/// the end of Init, and Add cannot attach a node before it exists.
		/// </summary>
		public Scene scene;
		/// <summary>
		/// Global alpha ceiling from 0 to 1. Update caps each sprite's alpha with it while fade_up
		/// or fade_down is set.
		/// </summary>
		float fade_up_amount = 1;
		
		bool fade_up;
		bool fade_down;

		/// <summary>
		/// maybe_free is the first slot Add tries, and it moves one past each allocation.
		/// maybe_dead is the slot most recently freed by Kill or Clear_Text, and it is tried
		/// second. Both are only hints: Add checks the active flag before using either and scans
		/// from 0 when both are taken.
		/// </summary>
		int maybe_free;
		int maybe_dead;
		
		public float time_scale = 1;
		public float duration_of_one_frame = 16.666666f;
		public float fps = 60;
		public float last_fps1 = 60;
		public float last_fps2 = 60;

		/// <summary>
		/// Started in Init and read only for the elapsed-tick figures in its log lines.
		/// </summary>
		private Stopwatch timer = new Stopwatch();
		public long last_frame_time;

		/// <summary>
		/// Raw PNG bytes of full-screen images, keyed by file name and filled by Cache_Screen.
		/// Create decodes from here instead of opening the file whenever the name is present as a
		/// key.
		/// </summary>
		Dictionary<string, byte[]> screen_files;
		
		public Sony()
		{
			
		}
		
		/// <summary>
		/// Sets up everything in a fixed order: the Director, the screen scalers, the screen cache,
		/// slot reset, then every texture in batches separated by Blit calls. Last, it builds the
		/// scene, adds the first sprite and starts the Director running it. It is meant to run
		/// once, before any other instance method.
		/// </summary>
		public void Init(GraphicsContext in_graphics)
		{
			timer.Start();
			Console.WriteLine("Director stuff initialising " + timer.ElapsedTicks);
			
			this.graphics = in_graphics;
			
			// Runs before any use of Director.Instance, both on the next line and in Blit.
			Sce.PlayStation.HighLevel.GameEngine2D.Director.Initialize(sprites_capacity, draw_helpers_capacity, this.graphics);
			
			Sce.PlayStation.HighLevel.GameEngine2D.Director.Instance.GL.Context.SetClearColor(Sce.PlayStation.HighLevel.GameEngine2D.Base.Colors.Black);
			Console.WriteLine("Director stuff is ready " + timer.ElapsedTicks);
			
			ImageRect screen_info = graphics.Screen.Rectangle;
		
			Console.WriteLine("screen dimensions " + screen_info.Width + ", " + screen_info.Height);
			
			// Computed from the real framebuffer. Every later Add, Set_Position, Inc and
			// Get_Position goes through these two factors.
			x_scaler = screen_info.Width / DESIRED_WIDTH;
			y_scaler = screen_info.Height / DESIRED_HEIGHT;
			
			Console.WriteLine("x scaler is " + x_scaler + " y_scaler is " + y_scaler);
	
			// Must exist before the first Create. Create's static branch looks names up in this
			// dictionary, and with it still null that lookup would throw and leave the slot with
			// the fallback texture.
			screen_files = new Dictionary<string, byte[]>(7);
		
			// The close-up station image and the loading sheet are loaded before everything else.
			// SPRITE_LOADING is animated, so it takes Create's sheet branch and is split into a 4
			// by 8 grid of 64 by 64 frames.
			Create(SPRITE_STATION_ZOOM_ON_01, "station001_closeup_complete.png");
			Create(SPRITE_LOADING, "loading.png");
		
			// Marks each slot inactive and gives it a node. Add builds a new SpriteUV anyway when
			// it claims a slot.
			for(int g = 0;g < MAX_SPRITES;g++)
			{
				sprites[g].active = false;
				sprites[g].sprite_uv = new SpriteUV();
			}
		
			Console.WriteLine("clearing sprites has completed " + timer.ElapsedTicks);
		
			// These seven names are read into memory once here. A later Create with the same name
			// decodes the stored bytes instead of reading the file again.
			Cache_Screen("screen_game.png");
			Cache_Screen("screen_menu.png");
			Cache_Screen("screen_win.png");
			Cache_Screen("screen_select_1.png");
			Cache_Screen("screen_select_2.png");
			Cache_Screen("screen_select_3.png");
			Cache_Screen("screen_select_4.png");
		
		
			// Through AppMain.sprites, renders one frame and pumps system events between texture
			// batches. The same call recurs after each later batch.
			AppMain.sprites.Blit();

			Create(SPRITE_ARROW_DOWN, "arrow_down.png");
			
			// Loading the splash into SPRITE_SCREEN also records it as last_backdrop, so another
			// Create for the splash is skipped.
			Create(SPRITE_SCREEN, "screen_splash.png");
			Create(SPRITE_STAR1, "star1.png");
			Create(SPRITE_RAINBOW1, "rainbow1.png");
		
			Create(SPRITE_BUTTON_UP, "mid_button.png");
			Create(SPRITE_BUTTON_DOWN, "mid_button_pressed.png");
			Create(SPRITE_BUTTON_ON, "mid_button_on.png");
		
			Create(SPRITE_BUTTON, "button.png");
			Create(SPRITE_ARROW_DOWN_PRESSED, "arrow_down_pressed.png");

			Create(SPRITE_ARROW_LEFT, "arrow_left.png");
			Create(SPRITE_ARROW_LEFT_PRESSED, "arrow_left_pressed.png");
		
			Create(SPRITE_ARROW_RIGHT, "arrow_right.png");
			Create(SPRITE_ARROW_RIGHT_PRESSED, "arrow_right_pressed.png");
		
			Create(SPRITE_ARROW_UP, "arrow_up.png");
			Create(SPRITE_ARROW_UP_PRESSED, "arrow_up_pressed.png");
			
			Create(SPRITE_BACK_BUTTON, "back_button.png");
			Create(SPRITE_BACK_BUTTON_ON, "back_button_on.png");
			Create(SPRITE_BACK_BUTTON_PRESSED, "back_button_pressed.png");

			Create(SPRITE_MUSIC, "music.png");
			Create(SPRITE_MUSIC_2, "music_2.png");
			Create(SPRITE_MUSIC_BALL, "music_bar.png");
			
			Create(SPRITE_SELECT_0, "select_0.png");
			
			Create(SPRITE_SMALL_BUTTON, "small_button.png");
			Create(SPRITE_SMALL_BUTTON_ON, "small_button_on.png");
			Create(SPRITE_SMALL_BUTTON_PRESSED, "small_button_pressed.png");
			
			AppMain.sprites.Blit();
			
			Create(SPRITE_TROPHY_LIGHT, "trophy_light.png");
			Create(SPRITE_TROPHY_DARK, "trophy_dark.png");
		
			Create(SPRITE_HIGHLIGHT, "highlight.png");
		
			Create(SPRITE_BAR_0, "bar_0.png");
			Create(SPRITE_BAR_1, "bar_1.png");
			
			Create(SPRITE_BAR_SLIDE, "bar_slide.png");

			Create(SPRITE_ARROW_DOWN_ON, "arrow_down_on.png");

			Create(SPRITE_ARROW_LEFT_ON, "arrow_left_on.png");

			Create(SPRITE_ARROW_RIGHT_ON, "arrow_right_on.png");

			Create(SPRITE_ARROW_UP_ON, "arrow_up_on.png");
			
			Create(SPRITE_SELECT_0_ON, "select_0_on.png");
			
			Create(SPRITE_SELECT_0_PRESSED, "select_0_pressed.png");

			Create(SPRITE_TROPHY_ON, "trophy_light_on.png");
			Create(SPRITE_TROPHY_OFF, "trophy_light_off.png");

			Create(SPRITE_SCORE_BUTTON, "score_button.png");
			Create(SPRITE_SCORE_BUTTON_PRESSED, "score_button_pressed.png");
			Create(SPRITE_SCORE_BUTTON_ON, "score_button_on.png");
			
			Create(SPRITE_POPUP, "screen_popup.png");
			
			Create(SPRITE_TIME, "game_info_icon_time.png");
			Create(SPRITE_VOLTS, "game_info_icon_volts.png");

			Create(SPRITE_NODE, "gauge_electricity.png");
			
			Create(SPRITE_FILL_0, "gauge_fill_green.png");
			Create(SPRITE_FILL_1, "gauge_fill_pink.png");
			Create(SPRITE_FILL_2, "gauge_fill_blue.png");
			Create(SPRITE_FILL_3, "gauge_fill_orange.png");
			Create(SPRITE_FILL_4, "gauge_fill_yellow.png");
			Create(SPRITE_FILL_5, "gauge_fill_purple.png");
			
			Create(SPRITE_WARNING_BOTTOM, "gauge_warning_bottom.png");
			Create(SPRITE_WARNING_TOP, "gauge_warning_top.png");
			
			Create(SPRITE_SCORE_HIGHLIGHT, "leaderboard_player_score.png");
			
			AppMain.sprites.Blit();
			
			Create(SPRITE_LEVEL_HIGHLIGHT, "level_name_background.png");
			
			Create(SPRITE_ICON_DOWN_0, "play_icon_arrow_down.png");
			Create(SPRITE_ICON_DOWN_1, "play_icon_arrow_down_1.png");
			Create(SPRITE_ICON_DOWN_2, "play_icon_arrow_down_2.png");
			Create(SPRITE_ICON_DOWN_3, "play_icon_arrow_down_3.png");
			Create(SPRITE_ICON_DOWN_4, "play_icon_arrow_down_4.png");
			Create(SPRITE_ICON_DOWN_5, "play_icon_arrow_down_5.png");
			
			Create(SPRITE_ICON_LEFT_0, "play_icon_arrow_left.png");
			Create(SPRITE_ICON_LEFT_1, "play_icon_arrow_left_1.png");
			Create(SPRITE_ICON_LEFT_2, "play_icon_arrow_left_2.png");
			Create(SPRITE_ICON_LEFT_3, "play_icon_arrow_left_3.png");
			Create(SPRITE_ICON_LEFT_4, "play_icon_arrow_left_4.png");
			Create(SPRITE_ICON_LEFT_5, "play_icon_arrow_left_5.png");
			
			Create(SPRITE_ICON_RIGHT_0, "play_icon_arrow_right.png");
			Create(SPRITE_ICON_RIGHT_1, "play_icon_arrow_right_1.png");
			Create(SPRITE_ICON_RIGHT_2, "play_icon_arrow_right_2.png");
			Create(SPRITE_ICON_RIGHT_3, "play_icon_arrow_right_3.png");
			Create(SPRITE_ICON_RIGHT_4, "play_icon_arrow_right_4.png");
			Create(SPRITE_ICON_RIGHT_5, "play_icon_arrow_right_5.png");
			
			Create(SPRITE_ICON_UP_0, "play_icon_arrow_up.png");
			Create(SPRITE_ICON_UP_1, "play_icon_arrow_up_1.png");
			Create(SPRITE_ICON_UP_2, "play_icon_arrow_up_2.png");
			Create(SPRITE_ICON_UP_3, "play_icon_arrow_up_3.png");
			Create(SPRITE_ICON_UP_4, "play_icon_arrow_up_4.png");
			Create(SPRITE_ICON_UP_5, "play_icon_arrow_up_5.png");
			
			AppMain.sprites.Blit();
			
			Create(SPRITE_ICON_1, "play_icon_1.png");
			Create(SPRITE_ICON_2, "play_icon_2.png");
			Create(SPRITE_ICON_3, "play_icon_3.png");
			Create(SPRITE_ICON_4, "play_icon_4.png");
			Create(SPRITE_ICON_5, "play_icon_5.png");
			
			Create(SPRITE_ICON_DIAG_1, "play_icon_diagonal_bottom_left.png");
			Create(SPRITE_ICON_DIAG_2, "play_icon_diagonal_bottom_right.png");
			Create(SPRITE_ICON_DIAG_3, "play_icon_diagonal_top_left.png");
			Create(SPRITE_ICON_DIAG_4, "play_icon_diagonal_top_right.png");
			
			Create(SPRITE_POWER_STATION, "power_station.png");
			Create(SPRITE_POWER_STATION_LECCY, "powerstation_electricity.png");
			
			Create(SPRITE_STATION_WIN_ON_01, "station001_complete.png");
			Create(SPRITE_STATION_WIN_OFF_01, "station001_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_01, "station001_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_01, "station001_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_02, "station002_closeup_complete.png");
			Create(SPRITE_STATION_WIN_ON_02, "station002_complete.png");
			Create(SPRITE_STATION_WIN_OFF_02, "station002_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_02, "station002_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_02, "station002_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_03, "station003_closeup_complete.png");
			
			AppMain.sprites.Blit();
			
			Create(SPRITE_STATION_WIN_ON_03, "station003_complete.png");
			Create(SPRITE_STATION_WIN_OFF_03, "station003_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_03, "station003_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_03, "station003_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_04, "station004_closeup_complete.png");
			Create(SPRITE_STATION_WIN_ON_04, "station004_complete.png");
			Create(SPRITE_STATION_WIN_OFF_04, "station004_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_04, "station004_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_04, "station004_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_05, "station005_closeup_complete.png");
			Create(SPRITE_STATION_WIN_ON_05, "station005_complete.png");
			Create(SPRITE_STATION_WIN_OFF_05, "station005_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_05, "station005_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_05, "station005_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_06, "station006_closeup_complete.png");
			Create(SPRITE_STATION_WIN_ON_06, "station006_complete.png");
			Create(SPRITE_STATION_WIN_OFF_06, "station006_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_06, "station006_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_06, "station006_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_07, "station007_closeup_complete.png");
			Create(SPRITE_STATION_WIN_ON_07, "station007_complete.png");
			Create(SPRITE_STATION_WIN_OFF_07, "station007_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_07, "station007_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_07, "station007_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_08, "station008_closeup_complete.png");
			
			AppMain.sprites.Blit();
			
			Create(SPRITE_STATION_WIN_ON_08, "station008_complete.png");
			Create(SPRITE_STATION_WIN_OFF_08, "station008_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_08, "station008_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_08, "station008_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_09, "station009_closeup_complete.png");
			Create(SPRITE_STATION_WIN_ON_09, "station009_complete.png");
			Create(SPRITE_STATION_WIN_OFF_09, "station009_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_09, "station009_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_09, "station009_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_10, "station010_closeup_complete.png");
			Create(SPRITE_STATION_WIN_ON_10, "station010_complete.png");
			Create(SPRITE_STATION_WIN_OFF_10, "station010_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_10, "station010_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_10, "station010_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_11, "station011_closeup_complete.png");
			Create(SPRITE_STATION_WIN_ON_11, "station011_complete.png");
			Create(SPRITE_STATION_WIN_OFF_11, "station011_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_11, "station011_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_11, "station011_inactive_selected.png");
			
			Create(SPRITE_STATION_ZOOM_ON_12, "station012_closeup_complete.png");
			
			AppMain.sprites.Blit();
			
			Create(SPRITE_STATION_WIN_ON_12, "station012_complete.png");
			Create(SPRITE_STATION_WIN_OFF_12, "station012_complete_selected.png");
			Create(SPRITE_STATION_LOSE_ON_12, "station012_inactive.png");
			Create(SPRITE_STATION_LOSE_OFF_12, "station012_inactive_selected.png");
			
			Create(SPRITE_GAUGE, "gauge_background.png");
			Create(SPRITE_LINE, "line.png");
			Create(SPRITE_PAUSE, "pause.png");
			
			Create(SPRITE_INSTRUCTION_01_A, "instructions_screenshot_001a.png");
			Create(SPRITE_INSTRUCTION_01_B, "instructions_screenshot_001b.png");
			Create(SPRITE_INSTRUCTION_03_A, "instructions_screenshot_003a.png");
			Create(SPRITE_INSTRUCTION_03_B, "instructions_screenshot_003b.png");
			Create(SPRITE_INSTRUCTION_04_A, "instructions_screenshot_004a.png");
			Create(SPRITE_INSTRUCTION_04_B, "instructions_screenshot_004b.png");
			Create(SPRITE_INSTRUCTION_05_A, "instructions_screenshot_005a.png");
			Create(SPRITE_INSTRUCTION_05_B, "instructions_screenshot_005b.png");
			Create(SPRITE_INSTRUCTION_06_B, "instructions_screenshot_006b.png");
			Create(SPRITE_INSTRUCTION_07_A, "instructions_screenshot_007a.png");
			Create(SPRITE_INSTRUCTION_08_A, "instructions_screenshot_008a.png");
			
			AppMain.sprites.Blit();
			
			Create(SPRITE_INSTRUCTION_08_B, "instructions_screenshot_008b.png");
			Create(SPRITE_INSTRUCTION_09_A, "instructions_screenshot_009a.png");
			Create(SPRITE_INSTRUCTION_09_B, "instructions_screenshot_009b.png");
			Create(SPRITE_INSTRUCTION_10_A, "instructions_screenshot_010a.png");
			Create(SPRITE_INSTRUCTION_10_B, "instructions_screenshot_010b.png");
			Create(SPRITE_INSTRUCTION_11_A, "instructions_screenshot_011a.png");
			Create(SPRITE_INSTRUCTION_11_B, "instructions_screenshot_011b.png");
			Create(SPRITE_INSTRUCTION_12_A, "instructions_screenshot_012a.png");
			Create(SPRITE_INSTRUCTION_12_B, "instructions_screenshot_012b.png");
			Create(SPRITE_INSTRUCTION_13_A, "instructions_screenshot_013a.png");
			Create(SPRITE_INSTRUCTION_13_B, "instructions_screenshot_013b.png");
			Create(SPRITE_SIDE_LIGHTNING, "side_lightning.png");
			
			Create(SPRITE_MARKER_LEFT, "marker_left.png");
			Create(SPRITE_MARKER_RIGHT, "marker_right.png");
			
			Create(SPRITE_ICON_DIAMOND, "play_icon_diamond.png");
			Create(SPRITE_ICON_SKULL, "play_icon_skull.png");
			Create(SPRITE_ICON_STAR, "play_icon_star.png");
			
			Create(SPRITE_ICON_FREEZE, "play_icon_freeze.png");
			Create(SPRITE_ICON_SCORE, "play_icon_score.png");
			
			Create(SPRITE_RECTANGLE, "rectangle.png");
			Create(SPRITE_ICON_PAIRS, "play_icon_pairs.png");
			
			Create(SPRITE_MORE_VELOCITY, "Velocity.png");
			Create(SPRITE_MORE_COCONUT, "CoconutDodge.png");

			Create(SPRITE_MESSAGE, "message.png");
			
			Create(SPRITE_SCORE_SEPARATOR, "leaderboard_line.png");
			Create(SPRITE_LEADERBOARD_UP, "leaderboard_up.png");
			Create(SPRITE_LEADERBOARD_UP_PRESSED, "leaderboard_up_pressed.png");
			Create(SPRITE_LEADERBOARD_DOWN, "leaderboard_down.png");
			Create(SPRITE_LEADERBOARD_DOWN_PRESSED, "leaderboard_down_pressed.png");

			Create(SPRITE_INSTRUCTION_14_A, "instructions_screenshot_014a.png");
			Create(SPRITE_INSTRUCTION_14_B, "instructions_screenshot_014b.png");
			
			Create(SPRITE_INSTRUCTION_15_A, "instructions_screenshot_015a.png");
			Create(SPRITE_INSTRUCTION_15_B, "instructions_screenshot_015b.png");
			
			AppMain.sprites.Blit();
			
			// Built only after all textures are loaded. Setting the view from the viewport lines
			// scene coordinates up with the scaled pixel positions that Add computes.
			scene = new Sce.PlayStation.HighLevel.GameEngine2D.Scene();
			scene.Camera.SetViewFromViewport();
			
			// Placed at the centre of the design space: SX(50) is 598 and SY(50) is 360.
			Add(SPRITE_STATION_ZOOM_ON_01, SX(50), SY(50), 0f);
			
			Sce.PlayStation.HighLevel.GameEngine2D.Director.Instance.RunWithScene(scene, true);
		}
		
		/// <summary>
		/// Loads a texture into graphic slot pos. Graphics with no animation are whole images,
		/// which may come from the screen cache. Animated graphics are split into a tile grid. Any
		/// failure logs the name and leaves a generated "FAIL" texture in the slot, so later Adds
		/// still have something to draw.
		/// </summary>
		public void Create(int pos, string name)
		{	
			try
			{
				if(sprite_info[pos].anim_type == ANIM_NONE)
				{
					// Only the backdrop slot is checked for repeats. last_backdrop is set before
					// the load, so a repeat call with the same name returns at once whatever this
					// load's outcome was.
					if(pos == SPRITE_SCREEN)
					{
						if(name == last_backdrop) return;
						last_backdrop = name;
					}
					
					if(texture_info[pos] != null) // dispose first, can't just overwrite
					{
						texture_info[pos].Dispose();
					}

					// Names given to Cache_Screen are keys even when caching failed, because the
					// failure path stores null under the name, so those names also take this
					// branch.
					if(screen_files.ContainsKey(name))
					{
						texture_info[pos] = new TextureInfo(new Texture2D(screen_files[name], false));
					}
					else
					{
						// Every texture not served from the cache is read from
						// /Application/resources/, the same root Cache_Screen uses.
						texture_info[pos] = new TextureInfo(new Texture2D("/Application/resources/" + name, false));
					}
					
				}
				else // anim sprite
				{
					// Animated sheets are loaded straight from resources and never from the screen
					// cache. They are also not disposed first, so calling Create again for an
					// animated slot replaces the TextureInfo without releasing the old one. The
					// tile grid passed is the integer quotient of sheet size over frame size.
					texture_info[pos] = new TextureInfo(new Texture2D("/Application/resources/" + name, false), new Vector2i(sprite_info[pos].width / sprite_info[pos].draw_width, sprite_info[pos].height / sprite_info[pos].draw_height) );
				}
			}
			catch
			{
				// Reached by any exception in the try, including a missing file. FontManager is
				// initialised before it draws the "FAIL" texture, in the same way the text
				// overload does before drawing.
				Console.WriteLine("could not load " + name);
				
				FontManager.Init();
				texture_info[pos] = new TextureInfo(FontManager.Create_Texture("FAIL","no idea",0,0xFFFFFFFF));
				
			}
		}
		
		/// <summary>
		/// Draws text into the next text slot, sizes that graphic from the result, and adds a
		/// sprite showing it. x and y are design units. With shift false they are the text's
		/// centre, and with shift true its top-left corner. Returns the sprite handle, or -1 when
		/// no slot is free.
		/// </summary>
		public int Create(string text, int x, int y, uint colour, int font, bool shift)
		{
			int slot = -1;

			if(texture_info[next_text] != null) // dispose first, can't just overwrite
			{
				texture_info[next_text].Dispose();
			}
			
			FontManager.Init();
			
			texture_info[next_text] = new TextureInfo(FontManager.Create_Texture(text, "no idea", font, colour));
			
			// Text width depends on the string, so the frame size is taken from the rendered
			// texture. Add reads draw_width and draw_height to size the quad.
			sprite_info[next_text].draw_width = texture_info[next_text].Texture.Width;
			sprite_info[next_text].draw_height = texture_info[next_text].Texture.Height;
			
			// shift moves the centre by half the texture size. A 200 by 40 text at (100, 50) is
			// centred at (200, 70), which puts its top-left corner at (100, 50) once Add centres
			// it.
			if(shift)
			{
				slot = Add(next_text, x + (sprite_info[next_text].draw_width / 2), y + (sprite_info[next_text].draw_height / 2), 0);
			}
			else
			{
				slot = Add(next_text, x, y, 0);
			}
			
			// The ring holds 20 slots. The twenty-first call comes back to SPRITE_TEXT1 and
			// disposes the texture that a sprite from the first call may still be showing, so
			// Clear_Text is the way to drop the old text sprites.
			next_text ++;
			if(next_text > SPRITE_TEXT20)
			{
				next_text = SPRITE_TEXT1;
			}
			
			return(slot);
		}
		
		/// <summary>
		/// Renders a high-score entry into a score slot and adds a sprite for it. A positive
		/// reserved_sprite picks a fixed slot. Otherwise the slot comes from the ring of slots 5 to
		/// 10. Returns the sprite handle.
		/// </summary>
		public int Create(Online.highscore score, uint color, int reserved_sprite)
		{
			int pos = next_score;
			
			if(reserved_sprite > 0)
			{
				// Maps reserved_sprite to a slot counting from SPRITE_HIGHSCORE_1. For example, 3
				// gives 217 + 3 - 1 = 219, which is SPRITE_HIGHSCORE_3.
				pos = Sony.SPRITE_HIGHSCORE_1 + reserved_sprite - 1;
			}
			
			// On first use the slot has no texture. Later calls hand the current texture to
			// FontManager.Create_Score_Texture and wrap whatever it returns in a new TextureInfo.
			if(texture_info[pos] == null)
			{
				texture_info[pos] = new TextureInfo(FontManager.Create_Score_Texture(score, color, null));
			}
			else
			{
				texture_info[pos] = new TextureInfo(FontManager.Create_Score_Texture(score, color, texture_info[pos].Texture));	
			}

			// Like text, a score texture's size sets the quad size used by Add.
			sprite_info[pos].draw_width = texture_info[pos].Texture.Width;
			sprite_info[pos].draw_height = texture_info[pos].Texture.Height;
			
			// Only unreserved calls advance the ring, which cycles through six slots from 5 to 10.
			// A negative reserved_sprite uses next_score without advancing it.
			if(reserved_sprite == 0)
			{
				next_score++;
				if(next_score > SPRITE_HIGHSCORE_10)
				{
					next_score = SPRITE_HIGHSCORE_5;
				}
			}
			
			// Added at design (0, 0), so the sprite starts centred on the top-left corner of the
			// design space. The returned handle is what the positioning methods take.
			return Add(pos, 0, 0, 0);
			
		}
		
		/// <summary>
		/// Reads a whole resource file into memory under its own name, so that Create can build
		/// textures from the bytes later. On any failure it logs the error and leaves the name
		/// mapped to null.
		/// </summary>
		public void Cache_Screen(string path)
		{
			try
			{
				// The name is taken relative to /Application/resources/, matching the path Create
				// uses for the same names.
				using (FileStream fsSource = new FileStream("/Application/resources/" + path, 
			                        FileMode.Open, FileAccess.Read))
				{

			                // Read the source file into a byte array.
			                byte[] bytes = new byte[ (int) fsSource.Length];
				
			                fsSource.Read(bytes, 0, (int) fsSource.Length);
				
			                // The indexer overwrites any earlier entry, so caching a name twice
			                // keeps the latest bytes.
			                screen_files[path] = bytes;

				}
			}
			catch(Exception e)
			{
				Console.WriteLine("cache failed :( " + path + ", " + e);
				
				if(screen_files.ContainsKey(path))
				{
					screen_files.Remove(path);
				}
				
				// After a failure the key still exists with a null value. Create therefore still
				// takes its cached branch for this name instead of reading the file.
				screen_files[path] = null;
			}
		}
		
		/// <summary>
		/// Returns the texture currently held by graphic slot sprite. The slot must have been
		/// filled by one of the Create overloads first.
		/// </summary>
		public Texture2D Retrieve(int sprite)
		{
			return(texture_info[sprite].Texture);
		}


		/// <summary>
		/// Meant to be called once per frame before Blit. It first advances the global fade, then
		/// walks every active slot. For each one it steps the animation frame and its UV, moves and
		/// fades particles, and reapplies alpha capped by the fade level.
		/// </summary>
		public void Update()
		{
		   
			if(fade_up)
			{
				if(fade_up_amount < 1)
				{
					// Each call adds 1/256, so a fade up from 0 reaches 1 after 256 calls, about
					// 4.3 seconds at 60 calls a second. The flag clears on the following call.
					fade_up_amount += (float) 0x1 / 0x100;
	
					if(fade_up_amount > 1)
					{
						fade_up_amount = 1;
					}
				}
				else
				{
					fade_up = false;
					fade_up_amount = 1;
				}
			}
			
			if(fade_down)
			{
				// Steps down by 1/256 until at most one step remains, then snaps to 0. fade_down
				// stays set and holds 0 until Fade_Up or Clear_Fade, which keeps every sprite
				// invisible until then.
				if(fade_up_amount > (float) 0x1 / 0x100)
				{
					fade_up_amount -= (float) 0x1 / 0x100;
				}
				else
				{
					fade_up_amount = 0;
				}
			}
			
			for(int f = 0;f < MAX_SPRITES;f ++)
			{
				if(sprites[f].active)
				{
					float a;
	
					// The pause check covers only the frame counter and UV update. Movement, alpha
					// ramps and lifespans below keep running while pause_mode is non-zero.
					if(Game.pause_mode == 0)
					{
						switch(sprites[f].anim_type)
						{
						// Wraps by subtraction, which keeps the fractional part. STAR1 moves 0.5
						// per call through 0, 0.5 and so on up to 31.5, then 32 becomes 0, so each
						// tile shows for two calls.
						case ANIM_INCREASE:
							sprites[f].frame += sprites[f].anim_amount;
		
							if(sprites[f].frame >= sprites[f].anim_max)
							{
								sprites[f].frame -= sprites[f].anim_max;
							}
							break;
						
						// Runs backwards. With max 32 and step 0.5, a frame of 0 goes to -0.5 and
						// is reset to 31.5.
						case ANIM_DECREASE:
							sprites[f].frame -= sprites[f].anim_amount;
		
							if(sprites[f].frame < 0)
							{
								sprites[f].frame = sprites[f].anim_max - sprites[f].anim_amount;
							}
							break;
						
						// Plays once and frees the slot. SPRITE_HIGHLIGHT, with 8 frames at 0.5
						// per call, dies on the sixteenth Update.
						case ANIM_INCREASE_AND_DIE:
							sprites[f].frame += sprites[f].anim_amount;
		
							if(sprites[f].frame >= sprites[f].anim_max)
							{
								sprites[f].frame = sprites[f].anim_max - 1;
								Kill(f);
							}
							break;
						
						// Frees the slot on the first Update after the type is set.
						case ANIM_DIE:
							Kill(f);
							break;
						
						case ANIM_DECREASE_AND_DIE:
							// Add starts this type at max, so it counts down to 0 and is then
							// killed.
							sprites[f].frame -= sprites[f].anim_amount;
							
							if(sprites[f].frame <= 0)
							{
								sprites[f].frame = 0;
								Kill(f);
							}
							break;
				
						// Holds the last frame, max - 1, and switches to ANIM_NONE, so later
						// Updates skip the UV step for this sprite.
						case ANIM_INCREASE_AND_STOP:
							sprites[f].frame += sprites[f].anim_amount;
		
							if(sprites[f].frame >= sprites[f].anim_max)
							{
								sprites[f].frame = sprites[f].anim_max - 1;
								sprites[f].anim_amount = 0;
								sprites[f].anim_type = ANIM_NONE;
							}
							break;
					}
					
					if(sprites[f].anim_type != ANIM_NONE)
					{
						// Needed because Kill, reached in the switch above, clears sprite_uv. The
						// UV write below would otherwise go through a null node.
						if(sprites[f].active)
						{
							int loop_x;
							int loop_y;
							float x;
							float y;

							// Integer tile grid of the sheet, the same one Create passed to
							// TextureInfo.
							loop_x = sprite_info[sprites[f].graphic].width / sprite_info[sprites[f].graphic].draw_width;
							loop_y = sprite_info[sprites[f].graphic].height / sprite_info[sprites[f].graphic].draw_height;
							
							// The branch is chosen on width alone. A sheet whose width is not a
							// whole multiple of the frame width measures tiles as fractions of the
							// sheet, counted from the top. Otherwise rows are counted from the
							// bottom.
							if(sprite_info[sprites[f].graphic].width % sprite_info[sprites[f].graphic].draw_width != 0)
							{
								// Example with SPRITE_NODE, a 512 by 512 sheet of 112 by 215
								// frames: t_x is 0.21875, t_y is about 0.4199 and loop_x is 4.
								// Frame 5 is column 1, row 1, so u runs from 0.21875 to 0.4375 and
								// v from about 0.580 down to 0.160.
								float x_1 = (float) sprite_info[sprites[f].graphic].width / (float) sprite_info[sprites[f].graphic].draw_width;
								float y_1 = (float) sprite_info[sprites[f].graphic].height / (float) sprite_info[sprites[f].graphic].draw_height;

								float t_x = 1f / x_1;
								float t_y = 1f / y_1;

								x = (int) sprites[f].frame % loop_x * (1f / x_1);
								y = (int) sprites[f].frame / loop_x;
								
								sprites[f].sprite_uv.UV = new Sce.PlayStation.HighLevel.GameEngine2D.Base.TRS(new Sce.PlayStation.HighLevel.GameEngine2D.Base.Bounds2(new Sce.PlayStation.Core.Vector2(x, 1f - y * t_y) , new Sce.PlayStation.Core.Vector2(x + (t_x), 1f - (t_y * (1+y)))));
							}
							else
							{
								// Example with SPRITE_LOADING, a 4 by 8 grid: frame 9 is column 1
								// and row 2 from the top. That gives y = 8 - 2 - 1 = 5, so u runs
								// from 0.25 to 0.5 and v from 5/8 to 6/8.
								x = (int) sprites[f].frame % loop_x;
								y = (loop_y - (int) sprites[f].frame / loop_x - 1);

								float uv_y_0 = y / loop_y;
								float uv_y_1 = (y + 1) / loop_y;

								sprites[f].sprite_uv.UV = new Sce.PlayStation.HighLevel.GameEngine2D.Base.TRS(new Sce.PlayStation.HighLevel.GameEngine2D.Base.Bounds2(new Sce.PlayStation.Core.Vector2(x / loop_x , uv_y_0) , new Sce.PlayStation.Core.Vector2((x + 1) / loop_x, uv_y_1)));
							}
						}
					}
					}
					
					// Every type above TYPE_NORMAL is treated as a moving particle.
					if(sprites[f].type > TYPE_NORMAL)
					{
						// Rechecked because an animation Kill earlier in this same Update may have
						// freed the slot.
						if(sprites[f].active)
						{
							// Velocities are in scaled screen units, with no further scaling
							// applied. A positive dy moves the sprite down the screen, and gravity
							// keeps adding to it.
							sprites[f].x += sprites[f].dx;
							sprites[f].y -= sprites[f].dy;
							sprites[f].dy += gravity;
	
							// The stored y grows upward, so a falling particle leaves through y = 0.
							// The bound uses the fixed 32-unit height that Add gives every sprite,
							// times its scale. At scale 1 a particle dies once y falls below -32.
							if(sprites[f].y < -(sprites[f].scale * sprites[f].height))
							{
								Kill(f);
							}
						
							// Adds 1/60 per call, so a particle starting at alpha 0 is fully
							// opaque after 60 Updates and then behaves as a plain particle.
							if(sprites[f].type == TYPE_FADEIN)
							{
								sprites[f].a += (float) 0x1 / 0x3C;
								
								if(sprites[f].a >= 1)
								{
									sprites[f].type = TYPE_PARTICLE;
									sprites[f].a = 1;
								}
							}
							
							// Lowers alpha by 1/60 per call, so a fully opaque sprite is killed
							// about 60 Updates after it starts fading out.
							if(sprites[f].type == TYPE_FADEOUT)
							{
								sprites[f].a -= (float) 0x1 / 0x3C;
		
								if(sprites[f].a <= 0)
								{
									Kill(f);
									sprites[f].a = 0;
								}
							}
						
							// Only a positive lifespan counts. For example, 120 gives two seconds
							// at 60 calls a second before the 60-call fade-out starts.
							if(sprites[f].lifespan > 0)
							{
								sprites[f].lifespan --;
								
								if(sprites[f].lifespan == 0)
								{
									sprites[f].type = TYPE_FADEOUT;
								}
							}
							
							// Move takes scene units directly, which matches the stored x and y,
							// and Alpha pushes the ramped alpha onto the node.
							if(sprites[f].active)
							{
								Move(f, sprites[f].x, sprites[f].y, 0);
								Alpha(f, sprites[f].a);
							}
						}
					}
					
					// While either fade flag is set, the sprite is drawn no brighter than
					// fade_up_amount. The cap goes through Alpha, which also stores it as the
					// sprite's own a.
					a = sprites[f].a;
		
					if(fade_up || fade_down)
					{
						if(fade_up_amount < a)
						{
							a = fade_up_amount;
						}
					}
					
					Alpha(f, a);
				} // END IF ACTIVE
			}
		}
		
		/// <summary>
		/// Produces one frame. Call it after Update and after any sprite changes that should show
		/// this frame.
		/// </summary>
		public void Blit()
		{
			// Pumps system events, then lets the Director update and render the scene. The buffers
			// are swapped before PostSwap runs.
			Sce.PlayStation.Core.Environment.SystemEvents.CheckEvents();
			Sce.PlayStation.HighLevel.GameEngine2D.Director.Instance.Update();
			Sce.PlayStation.HighLevel.GameEngine2D.Director.Instance.Render();
			
			
			Sce.PlayStation.HighLevel.GameEngine2D.Director.Instance.GL.Context.SwapBuffers();
			Sce.PlayStation.HighLevel.GameEngine2D.Director.Instance.PostSwap();
		}
		
		// pick best screen size
		
		public static void Pick_Best_Screen_Size(out int width, out int height)
		{
			// Keeps the widest size reported. On a tie the first one listed wins, its height goes
			// with it, and with no sizes listed both outputs stay 0.
			int best_width = 0;
			int best_height = 0;
			foreach (Sce.PlayStation.Core.Imaging.ImageSize screenSize in GraphicsContext.ScreenSizes)
			{
				Console.WriteLine("DISCOVERED RES " + screenSize.Width + " by " + screenSize.Height);
				
				if(screenSize.Width > best_width)
				{
					best_width = screenSize.Width;
					best_height = screenSize.Height;
				}
			}
			
			width = best_width;
			height = best_height;
		}		// end pick screen size
		
		/// <summary>
		/// Adds a particle at design position (x, y) with a random velocity, starting invisible and
		/// fading in. The z argument is passed on to Add. The table's animation applies unless
		/// anim_type is non-zero, and a lifespan above 0 starts the fade-out when it runs out.
		/// </summary>
		public int Add_Particle(int graphic, float x, float y, float z, float speed, int anim_type, int lifespan)
		{
			int slot = -1;

			// Particles always start at scale 1 in opaque white, with the graphic's table
			// animation.
			slot = Add(1, x, y, z, graphic, sprite_info[graphic].anim_type, sprite_info[graphic].anim_amount, sprite_info[graphic].anim_max, 0xFFFFFFFF);
			
			if(slot != -1)
			{
				// ANIM_NONE here means keep the table's animation, so this parameter cannot switch
				// a particle's animation off.
				if(anim_type != ANIM_NONE)
				{
					sprites[slot].anim_type = anim_type;
				}

				// Next(100) gives 0 to 99, so each component falls between -50 and 49 divided by
				// speed. A speed of 10 gives -5.0 to 4.9 scene units per Update.
				sprites[slot].dx = (random.Next(100) - 50f) / speed;
				sprites[slot].dy = (random.Next(100) - 50f) / speed;
				sprites[slot].type = TYPE_FADEIN;
				sprites[slot].a = 0;
				sprites[slot].lifespan = lifespan;
			}
			
			return(slot);
		}
		
		/// <summary>
		/// Same as the random-velocity overload, except the caller gives dx and dy directly.
		/// </summary>
		public int Add_Particle(int graphic, float x, float y, float z, float dx, float dy, int anim_type, int lifespan)
		{
			int slot = -1;

			slot = Add(1, x, y, z, graphic, sprite_info[graphic].anim_type, sprite_info[graphic].anim_amount, sprite_info[graphic].anim_max, 0xFFFFFFFF);
			
			if(slot != -1)
			{
				if(anim_type != ANIM_NONE)
				{
					sprites[slot].anim_type = anim_type;
				}

				// Stored unchanged, in scaled screen units per Update. A positive dy falls, since
				// Update subtracts it from the upward y.
				sprites[slot].dx = dx;
				sprites[slot].dy = dy;

				sprites[slot].type = TYPE_FADEIN;
				sprites[slot].a = 0;
				sprites[slot].lifespan = lifespan;
			}
			
			return(slot);
		}
		
		/// <summary>
		/// Adds a graphic at design position (x, y) with scale 1, opaque white and the graphic's
		/// table animation. Returns the handle, or -1 when all slots are in use.
		/// </summary>
		public int Add(int graphic, float x, float y, float z) 
		{
			return(Add(1, x, y, z, graphic, sprite_info[graphic].anim_type, sprite_info[graphic].anim_amount, sprite_info[graphic].anim_max, 0xFFFFFFFF));
		}
		
		/// <summary>
		/// Like the short Add but with a scale, which is folded into the quad size and kept in the
		/// slot's scale fields.
		/// </summary>
		public int Add(int graphic, float x, float y, float z, float scale) 
		{
			return(Add(scale, x, y, z, graphic, sprite_info[graphic].anim_type, sprite_info[graphic].anim_amount, sprite_info[graphic].anim_max, 0xFFFFFFFF));
		}
		
		/// <summary>
		/// Claims a slot and builds a new scene node for it. Design coordinates are converted to
		/// scaled screen units with y flipped upward. Colour, animation and timers are reset, and
		/// the node is centred and attached to the scene. Returns the slot, or -1 after logging
		/// when all 200 are taken.
		/// </summary>
		public int Add(float scale, float x, float y, float z, int graphic, int anim_type, float anim_amount, float max, uint colour)
		{
			bool place_found = false;
			int loop;
			int slot = -1;
			
			// Trying the two hints first avoids scanning 200 slots on most calls.
			if(!sprites[maybe_free].active)
			{
				slot = maybe_free;
				sprites[slot].active = true;
				place_found = true;
			}
			else if(!sprites[maybe_dead].active)
			{
				slot = maybe_dead;
				sprites[slot].active = true;
				place_found = true;
			}
			else
			{
				// A full scan from slot 0. A hit also moves maybe_free there, and the increment
				// below then carries the hint to the following slot.
				for(loop = 0;loop < MAX_SPRITES;loop ++)
				{
					if(!sprites[loop].active && !place_found) // find free space for a new sprite
					{
						place_found = true;
						slot = loop;
						sprites[loop].active = true;
						maybe_free = loop;
						break;
					}
				}
			}		
			
			// Advances the hint on every call, even when a hint was used or no slot was found, and
			// wraps from 199 back to 0.
			maybe_free ++;
			if(maybe_free >= MAX_SPRITES)
			{
				maybe_free = 0;
			}
		
			if(place_found)
			{
				// Converts design units to scene units. On a 960 by 544 screen, design (598, 180)
				// becomes y = 720 - 180 = 540, then 540 * 0.7556 = 408, and x = 598 * 0.8027 =
				// 480.
				y = DESIRED_HEIGHT - y;

				y *= y_scaler;
				x *= x_scaler;
		
				sprites[slot].active = true;
				sprites[slot].rotation = 0;
				sprites[slot].last_x = 99;
				sprites[slot].last_y = 999;
				sprites[slot].x = x;
				sprites[slot].y = y;
				sprites[slot].type = TYPE_NORMAL;

				// A fixed 32, whatever the graphic. Only the off-bottom test for particles in
				// Update reads it.
				sprites[slot].width = 32;
				sprites[slot].height = 32;
				 
				sprites[slot].col = colour;
				
				// The colour is unpacked with alpha in the top byte and red in the lowest byte.
				// 0xFF0000FF therefore gives opaque red, and 0xFFFFFFFF gives opaque white,
				// which every plain Add uses.
				sprites[slot].a = (float) (colour >> 24) / 255;
				sprites[slot].r = (float) (colour << 24 >> 24) / 255;
				sprites[slot].g = (float) (colour << 16 >> 24) / 255;
				sprites[slot].b = (float) (colour << 8 >> 24) / 255;

				sprites[slot].scale = scale;
				sprites[slot].scale_x = scale;
				sprites[slot].scale_y = scale;
				
				sprites[slot].graphic = graphic;
				sprites[slot].frame = 0;
				
				// The decreasing types count down from max, so their first frame is the last tile.
				switch(anim_type)
				{
				case ANIM_DECREASE:
					sprites[slot].frame = max;
					break;
					
				case ANIM_DECREASE_AND_DIE:
					sprites[slot].frame = max;
					break;

				case ANIM_DECREASE_AND_STOP:
					sprites[slot].frame = max;
					break;
				}
				
				sprites[slot].anim_amount = anim_amount;
				sprites[slot].anim_max = max;
				sprites[slot].anim_min = 0;
				sprites[slot].anim_type = anim_type;
				
				sprites[slot].z = z;
				// -1 means no timer. Add_Particle overwrites it with the caller's lifespan.
				sprites[slot].lifespan = -1;
				
				sprites[slot].red_on = false;
				
				// Identity matrix.
				sprites[slot].trans_matrix = new Sce.PlayStation.Core.Matrix4(1,0,0,0,0,1,0,0,0,0,1,0,0,0,0,1);
				
				sprites[slot].last_scale = scale;
				sprites[slot].last_rotation = 0;
				
				if(sprites[slot].sprite_uv != null)
				{
					sprites[slot].sprite_uv = null;
				}

				if(sprites[slot].sprite_tile != null)
				{
					sprites[slot].sprite_tile = null;
				}

				// Every occupant gets a new node, so a handle never shares a node with the slot's
				// previous sprite.
				sprites[slot].sprite_uv = new SpriteUV();
				
				// Null if this graphic was never created, in which case the sprite has no texture
				// to draw.
				sprites[slot].sprite_uv.TextureInfo = texture_info[graphic];
				
				sprites[slot].sprite_uv.Color = new Sce.PlayStation.Core.Vector4(sprites[slot].r, sprites[slot].g, sprites[slot].b, sprites[slot].a);
				
				// The quad size comes from the frame size, scaler and scale. For example,
				// SPRITE_BUTTON_UP at 320 by 64, scale 1, on a 960 by 544 screen is about 256.9 by
				// 48.4.
				sprites[slot].sprite_uv.Quad.S = new Sce.PlayStation.Core.Vector2( (sprite_info[graphic].draw_width * x_scaler) * scale , (sprite_info[graphic].draw_height * scale) * y_scaler );
						
				// Centring makes Position the middle of the quad, so every coordinate passed in
				// names the sprite's centre.
				sprites[slot].sprite_uv.CenterSprite();	
				
				sprites[slot].sprite_uv.Position = new Sce.PlayStation.Core.Vector2(x, y);

				// From here the node is drawn on each Blit until Kill, Clear, Clear_Text or
				// Set_Graphic detaches it.
				scene.AddChild(sprites[slot].sprite_uv);
			}
			else
			{
				// All MAX_SPRITES slots are active, and the caller gets -1 back.
				Console.WriteLine("WARNING WARNING WARNING unable to add sprite " + graphic);
			}
			
			return(slot);
		}
		
		/// <summary>
		/// Frees a slot. The node leaves the scene, the slot is marked inactive and becomes the
		/// next hint for Add. -1 is ignored, and an inactive slot only updates the hint. The other
		/// fields remain until Add overwrites them.
		/// </summary>
		public void Kill(int num)
		{
			if(num == -1)
			{
				return;
			}

			if(sprites[num].sprite_uv != null)
			{
				scene.RemoveChild(sprites[num].sprite_uv, false);
			}
			
			maybe_dead = num;
			
			sprites[num].active = false;
			sprites[num].sprite_uv = null;
		}
		
		/// <summary>
		/// Frees every slot at once and resets both hints to 0. Textures are untouched, so graphics
		/// can be added again straight away.
		/// </summary>
		public void Clear()
		{
			for(int loop = 0;loop < MAX_SPRITES;loop ++)
			{
				sprites[loop].active = false;
				if(sprites[loop].sprite_uv != null)
				{
					scene.RemoveChild(sprites[loop].sprite_uv, false);
				}

				sprites[loop].sprite_uv = null;
			}
			
			maybe_free = 0;
			maybe_dead = 0;
		}
		
		/// <summary>
		/// Frees every slot whose graphic is one of the twenty text graphics, whether or not it is
		/// active. The text textures themselves stay loaded. maybe_dead ends at the highest slot
		/// matched.
		/// </summary>
		public void Clear_Text()
		{
			for(int loop = 0;loop < MAX_SPRITES;loop ++)
			{
				if(sprites[loop].graphic >= SPRITE_TEXT1 && sprites[loop].graphic <= SPRITE_TEXT20)
				{
					sprites[loop].active = false;

					if(sprites[loop].sprite_uv != null)
					{
						scene.RemoveChild(sprites[loop].sprite_uv, false);
					}

					sprites[loop].sprite_uv = null;
					maybe_dead = loop;
				}
			}
		}
		
		/// <summary>
		/// Converts a percentage of the design width to design units. For example, 25 gives 299. SY
		/// does the same with the height, so 50 gives 360.
		/// </summary>
		public float SX(float percent)
		{
			float pos = (DESIRED_WIDTH / 100) * percent;
			return(pos);
		}
		
		public float SY(float percent)
		{
			float pos = (DESIRED_HEIGHT / 100) * percent;
			return(pos);
		}
		
		/// <summary>
		/// Records the red setting on the slot. Unlike most setters, it checks that the handle lies
		/// from 0 to 199.
		/// </summary>
		public void Red(int num, int amount)
		{
			if(num < 0 || num >= MAX_SPRITES) return;
		
			sprites[num].red_on = true;
			sprites[num].red = amount;
		}
		
		/// <summary>
		/// Changes which graphic an active sprite shows by swapping in a new node with the new
		/// texture. Position, colour and size from scale_x and scale_y carry over. The rotation
		/// field is kept but not applied to the new node.
		/// </summary>
		public void Set_Graphic(int loop, int graphic)
		{
			if(loop >= 0 && sprites[loop].active)
			{
				sprites[loop].graphic = graphic;
				
				if(sprites[loop].sprite_uv != null)
				{
					scene.RemoveChild(sprites[loop].sprite_uv, false);
				}
				
				sprites[loop].sprite_uv = null;
				
				sprites[loop].sprite_uv = new SpriteUV{
					TextureInfo = texture_info[graphic]
				};
				
				// The current scale is folded into the new quad, and the new node starts with a
				// scale of 1. A sprite enlarged with Scale(num, 2, 2) therefore keeps its
				// on-screen size here.
				sprites[loop].sprite_uv.Quad.S = new Sce.PlayStation.Core.Vector2(sprite_info[graphic].draw_width 
				                                     * x_scaler 
				                                     * sprites[loop].scale_x, 
				                                     sprite_info[graphic].draw_height 
				                                     * y_scaler
				                                     * sprites[loop].scale_y);
				sprites[loop].sprite_uv.CenterSprite();
				sprites[loop].sprite_uv.Position = new Sce.PlayStation.Core.Vector2(sprites[loop].x, sprites[loop].y);
				
				scene.AddChild(sprites[loop].sprite_uv);
				
				sprites[loop].sprite_uv.Color = new Sce.PlayStation.Core.Vector4(sprites[loop].r,sprites[loop].g,sprites[loop].b,sprites[loop].a);
			}
		}
		
		/// <summary>
		/// Returns the last graphic in the slot even when it is inactive, and -1 only for a
		/// negative handle.
		/// </summary>
		public int Get_Graphic(int num)
		{
			if(num >= 0)
			{
				return(sprites[num].graphic);
			}
			
			return(-1);
		}
		
		public bool Get_Active(int num)
		{
			if(num >= 0)
			{
				return(sprites[num].active);
			}
			
			return(false);
		}
		
		/// <summary>
		/// Stores the angle and passes it to the node's Rotate. The handle is returned as given, so
		/// the call can be chained.
		/// </summary>
		public int Set_Rotation(int num, float rot)
		{
			// A handle of -1 or an inactive slot, which has a null sprite_uv, is ignored.
			if(num >= 0 && num <= MAX_SPRITES && sprites[num].active)
			{
				sprites[num].rotation = rot;
				sprites[num].sprite_uv.Rotate(rot);
			}
			
			return(num);
		}
		
		/// <summary>
		/// Returns the stored angle, or -1 for a negative handle. The slot need not be active.
		/// </summary>
		public float Get_Rotation(int num)
		{
			if(num >= 0 && num <= MAX_SPRITES)
			{
				return(sprites[num].rotation);
			}
			
			return(-1);
		}

		/// <summary>
		/// Takes scene units with y upward, the same units Update and Get_Position work in before
		/// conversion. It does no design-space conversion, unlike Set_Position.
		/// </summary>
		public void Move(int num, float x, float y, float z)
		{
			if(num == -1 || !sprites[num].active)
			{
				return;
			}
			
			sprites[num].x = x;
			sprites[num].y = y;
			sprites[num].sprite_uv.Position = new Sce.PlayStation.Core.Vector2(sprites[num].x, sprites[num].y);
		}
		
		/// <summary>
		/// Shifts by a design-unit amount scaled to the screen. Because the stored y points up, a
		/// positive y moves the sprite up, the opposite of Set_Position. On a 960 by 544 screen,
		/// Inc(num, 10, 10) adds about 8.03 and 7.56.
		/// </summary>
		public void Inc(int num, float x, float y)
		{
			if(num == -1 || !sprites[num].active)
			{
				return;
			}
	
			sprites[num].x += x * x_scaler;
			sprites[num].y += y * y_scaler;
	
			sprites[num].sprite_uv.Position = new Sce.PlayStation.Core.Vector2(sprites[num].x, sprites[num].y);
		}
		
		/// <summary>
		/// Inverse of Add's conversion, returning design units. Scene (480, 408) on a 960 by 544
		/// screen gives (598, 180). For -1 or an inactive slot, x and y are left as the caller
		/// passed them.
		/// </summary>
		public void Get_Position(int num, ref float x, ref float y)
		{
			if(num == -1 || !sprites[num].active)
			{
				return;
			}
		
			x = sprites[num].x / x_scaler;
			y = DESIRED_HEIGHT - (sprites[num].y / y_scaler);
		}
		
		/// <summary>
		/// Places an active sprite at a design position, using the same flip and scaling as Add.
		/// </summary>
		public void Set_Position(int num, float x, float y)
		{
			if(num == -1 || !sprites[num].active)
			{
				return;
			}
	
			y = DESIRED_HEIGHT - y;
			sprites[num].x = x * x_scaler;
			sprites[num].y = y * y_scaler;
			sprites[num].sprite_uv.Position = new Sce.PlayStation.Core.Vector2(sprites[num].x, sprites[num].y);
		}
		
		/// <summary>
		/// Sets the node's scale, which multiplies the quad size Add already baked in. A sprite
		/// added with scale 2 and then given Scale(num, 1, 1) stays twice its frame size. The scale
		/// field takes x, and the particle off-bottom test uses that field.
		/// </summary>
		public int Scale(int num, float x, float y)
		{
			if(num == -1 || !sprites[num].active)
			{
				return(-1);
			}
			
			sprites[num].scale = x;
			sprites[num].scale_x = x;
			sprites[num].scale_y = y;
			
			sprites[num].sprite_uv.Scale = new Sce.PlayStation.Core.Vector2(x, y);
			return(num);
		}
		
		/// <summary>
		/// Unpacks the colour in the same byte order Add uses and applies it at once. Returns -1
		/// for -1 or an inactive slot.
		/// </summary>
		public int Colour(int num, uint colour)
		{
			if(num == -1 || !sprites[num].active)
			{
				return(-1);
			}
			
			sprites[num].col = colour;
			
			sprites[num].a = (float) (colour >> 24) / 255;
			sprites[num].r = (float) (colour << 24 >> 24) / 255;
			sprites[num].g = (float) (colour << 16 >> 24) / 255;
			sprites[num].b = (float) (colour << 8 >> 24) / 255;

			
			sprites[num].sprite_uv.Color = new Sce.PlayStation.Core.Vector4(sprites[num].r, sprites[num].g, sprites[num].b, sprites[num].a);
			return(num);	
		}

		/// <summary>
		/// Sets the four channels directly as 0 to 1 values, without touching col.
		/// </summary>
		public int Colour(int num, float r, float g, float b, float a)
		{
			if(num == -1 || !sprites[num].active)
			{
				return(-1);
			}

			sprites[num].a = a;
			sprites[num].r = r;
			sprites[num].g = g;
			sprites[num].b = b;
			
			sprites[num].sprite_uv.Color = new Sce.PlayStation.Core.Vector4(sprites[num].r, sprites[num].g, sprites[num].b, sprites[num].a);
			return(num);	
		}
		
		/// <summary>
		/// Stores and applies alpha from 0 to 1. Update calls this every frame, so the stored value
		/// is what later frames reuse.
		/// </summary>
		public int Alpha(int num, float a)
		{
			if(num == -1 || !sprites[num].active)
			{
				return(-1);
			}
			
			sprites[num].a = a;
			sprites[num].sprite_uv.Color = new Sce.PlayStation.Core.Vector4(sprites[num].r, sprites[num].g, sprites[num].b, sprites[num].a);
			return(num);	
		}
		
		/// <summary>
		/// Takes alpha from 0 to 255 and divides it by 255. For example, 136 becomes about 0.533.
		/// </summary>
		public int Alpha(int num, uint a)
		{
			if(num == -1 || !sprites[num].active)
			{
				return(-1);
			}
			
			sprites[num].a = (float) a / 255;
			sprites[num].sprite_uv.Color = new Sce.PlayStation.Core.Vector4(sprites[num].r, sprites[num].g, sprites[num].b, sprites[num].a);
			return(num);	
		}

		/// <summary>
		/// Starts dimming every sprite from full brightness toward 0 at 1/256 per Update.
		/// </summary>
		public void Fade_Down()
		{
			fade_up_amount = 1;
			fade_down = true;
		}
		
		/// <summary>
		/// Starts from black and raises the ceiling over 256 Updates. It also cancels any fade
		/// down.
		/// </summary>
		public void Fade_Up()
		{
			fade_up = true;
			fade_up_amount = 0;
			fade_down = false;
		}
		
		/// <summary>
		/// Stops both fades and restores the full ceiling immediately.
		/// </summary>
		public void Clear_Fade()
		{
			fade_down = false;
			fade_up = false;
			fade_up_amount = 1;
		}
		
		/// <summary>
		/// Dims every active sprite except handle go to 136/255, or restores them to opaque.
		/// Passing -1 affects all sprites. Update reapplies this stored alpha each frame, so the
		/// setting persists.
		/// </summary>
		public void Go(bool blacken, int go)
		{
			for(int loop = 0; loop < MAX_SPRITES;loop ++)
			{
				if(loop != go && sprites[loop].active)
				{
					if(blacken)
					{
						Alpha(loop, 136u);
					}
					else
					{
						Alpha(loop, 255u);
					}
				}
			}
		}
			
		/// <summary>
		/// Changes the animation behaviour without resetting frame, so a sprite switched to a
		/// DECREASE type continues from its current frame.
		/// </summary>
		public void Set_Anim_Type(int num, int anim_type)
		{
			if(num == -1 || !sprites[num].active)
			{
				return;
			}

			sprites[num].anim_type = anim_type;
		}
		
		/// <summary>
		/// Returns the current animation type of an active sprite, or -1. The second argument is
		/// not read.
		/// </summary>
		public int Get_Anim_Type(int num, int anim_type)
		{
			if(num == -1 || !sprites[num].active)
			{
				return(-1);
			}
			
			return(sprites[num].anim_type);
		}
		
		/// <summary>
		/// Sets how far frame moves per Update. The handle comes back even when nothing was
		/// changed.
		/// </summary>
		public int Speed(int num, float speed)
		{
			if(num == -1 || !sprites[num].active)
			{
				return(num);
			}
			
			sprites[num].anim_amount = speed;
			return(num);
		}
		
		/// <summary>
		/// Jumps to a frame of an animated sprite. A value at or above the sprite's anim_max wraps,
		/// and a negative value becomes 0. Graphics whose table row has no animation ignore the
		/// call.
		/// </summary>
		public void Set_Frame(int num, float frame)
		{
			if(num == -1 || !sprites[num].active)
			{
				return;
			}

			if(sprite_info[sprites[num].graphic].anim_max == 0)
			{
				return;
			}

			if(frame >= sprites[num].anim_max)
			{
				// Integer modulo drops the fraction. With anim_max 32, frame 40.5 becomes 8, while
				// a frame under the max keeps its fraction.
				frame = (int) frame % (int) sprites[num].anim_max;
			}
			
			if(frame < 0)
			{
				frame = 0;
			}
			
			sprites[num].frame = frame;
		}

		/// <summary>
		/// Returns the frame counter including its fraction, or -1 for -1 or an inactive slot.
		/// </summary>
		public float Get_Frame(int num)
		{
			if(num > -1 && sprites[num].active)
			{
				return(sprites[num].frame);
			}
			
			return(-1);
		}
		
		/// <summary>
		/// Sprite is a struct, so the two slots exchange their entire contents, nodes included. A
		/// caller's handle then refers to the other sprite, and the scene itself is unchanged.
		/// </summary>
		public void Swap(int in1, int in2)
		{
			if(in1 < 0 || in2 < 0)
			{
				return;
			}
			
			Sprite tmp = sprites[in2];
			sprites[in2] = sprites[in1];
			sprites[in1] = tmp;
		}
		
		/// <summary>
		/// Rotates (x, y) about (origin_x, origin_y) by angle in radians, counter-clockwise when y
		/// points up. For example, (1, 0) about the origin by π/2 becomes (0, 1).
		/// </summary>
		public void Rotate_Point(ref float x, ref float y, float origin_x, float origin_y, float angle)
		{
			float newx = (FMath.Cos(angle) * (x - origin_x)) - (FMath.Sin(angle) * (y - origin_y));
			float newy = (FMath.Cos(angle) * (y - origin_y)) + (FMath.Sin(angle) * (x - origin_x));

			x = newx + origin_x;
			y = newy + origin_y;
			
		}
	}
}
