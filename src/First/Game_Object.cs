using System;

using Sce.PlayStation.Core;
using Sce.PlayStation.HighLevel.GameEngine2D;

namespace First
{
	/// <summary>
	/// Shared state for one on-screen object; many fields apply only to certain object kinds.
	/// </summary>
	public class Game_Object
	{
		
		public int 	ID;
		//key variables
		float _speed;
		
		public OBJECT_TYPE type;
		public bool active;
		public float x;//global
		public float y;
		public float radius;
		public float dx;
		public float dy;
		public bool touched;
		public float rotation;
		public float scale;
		public uint colour;
		public COLOURS colour_enum;
		
		public bool over_top;
		public bool hit_rock_bottom;
		
		public bool kill_me;
		public int counter;
		
		//different types of class.
		
		public int 		contribution;//tsunami:: contribution is how much he is affecting the wave by;
		/// <summary>
		/// -1 means no sprite assigned; the same holds for the other sprite handles below.
		/// </summary>
		public int		sprite= -1;
		public int 		sprite2= -1;
		public float drain;
		public float finger_held;//magnetroid
		
		public int hits;//hazard counter
		
		public int needle_sprite = -1;
		public int fill = -1;
		public int top = -1;
		public int bottom = -1;
		
		public int delay; //to ignore touches on new objects that may otherwise instantly close?
		public float needle=50; //thermometer
		
		public string message;
		public int offset;
		public int boost;
		
		public float frame; //holder for animations.
		


		
		
		public Game_Object()
		{
			
			
		}
		
		public float speed {
			get {
				return this._speed;
			}
			set {
				// Speed must stay within 0 to 4 inclusive; any other value throws and leaves the
				// old speed.
				if( value < 0 || value > 4) { throw new OverflowException(); }
				this._speed = value;
			}
		}
	}
}
