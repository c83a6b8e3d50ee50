/*
 * A 2D float vector with arithmetic operators, length-based conversions and an event raised from
 * the x setter. Every constructor bumps a shared instance count that the finalizer lowers. Event
 * handlers are combined with lock-free compare-and-swap loops, and OnSpecial_Case calls whatever
 * list is stored.
 */
using Sce.PlayStation.Core;

namespace First
{
	public class Vector
	{
		protected float			fx;
		protected float			fy;
		/// <summary>
		/// Counts live instances: each constructor adds one and the finalizer subtracts one, so the
		/// count falls only once the garbage collector finalizes an object.
		/// </summary>
		protected static int		_number_of_vectors;	

		private Special_Case_Event_Handler special_case_handler;
		
		public Vector(int x, int y)
		{
			fx = x;
			fy = y;
			System.Threading.Interlocked.Increment(ref _number_of_vectors);
		}
		
		public Vector(float x, float y)
		{
			fx = x;
			fy = y;
			System.Threading.Interlocked.Increment(ref _number_of_vectors);
		}

		public Vector(float x): this(x,x) {}

		public Vector(int x): this(x,x) {}
	
		~Vector()
		{
			// The finalizer runs on its own thread, so the count changes atomically.
			System.Threading.Interlocked.Decrement(ref _number_of_vectors);
		}
		
		public float x
		{
			get {return fx;}
			set
			{
				// The check runs before the assignment, so handlers still read the previous x. The
				// operators below go through this setter, so they can trigger it as well.
				if(value == 666.0) OnSpecial_Case(new System.EventArgs());
				fx = value;
			}
		}
		
		public float y
		{
			get {return fy;}
			set
			{
				fy = value;
			}
		}
		
		/// <summary>
		/// Virtual, so the conversions below and Normalise pick up a subclass's own length.
		/// </summary>
		public virtual double length 
		{
			get {return System.Math.Sqrt(fx*fx + fy*fy);}
		}
		
		/// <summary>
		/// Divides each component by the length. A zero vector yields NaN components.
		/// </summary>
		public virtual void Normalise()
		{
			float temp = (float) length;
			fx = fx/temp;
			fy = fy/temp;
		}
		
		public static int number_of_vectors 
		{
			get {return _number_of_vectors;}
		}
		
		public static Vector operator + (Vector v1, Vector v2)
		{
			return new Vector(v1.x + v2.x, v1.y + v2.y);
		}
		
		public static Vector operator - (Vector v1, Vector v2)
		{
			return new Vector(v1.x - v2.x, v1.y - v2.y);
		}
	
		public static Vector operator * (Vector v1, float scale)
		{
			return new Vector(v1.x*scale, v1.y*scale);
		}

		public static Vector operator * (float scale, Vector v1)
		{
			return new Vector(v1.x*scale, v1.y*scale);
		}

		/// <summary>
		/// Changes the operand in place and returns that same instance rather than a copy.
		/// </summary>
		public static Vector operator ++ (Vector v1)
		{
			v1.x++;
			v1.y++;
			return v1;
		}
		
		public static Vector operator -- (Vector v1)
		{
			v1.x--;
			v1.y--;
			return v1;
		}
		
		public static Vector operator - (Vector v1)
		{
			return new Vector(-v1.x, -v1.y);
		}
		

		/// <summary>
		/// True needs both components nonzero, while false needs both to be zero. So (1,0) is
		/// neither true nor false.
		/// </summary>
		public static bool operator true(Vector v1)
		{
			if(v1.fx != 0.0f && v1.fy != 0.0f) return true;
			else return false;
		}

		public static bool operator false(Vector v1)
		{
			if(v1.fx == 0.0f && v1.fy == 0.0f) return true;
			else return false;
		}
		
		public static bool operator !(Vector v1)
		{
			return (v1.fx == 0.0f && v1.fy == 0.0f);
		}
		
		/// <summary>
		/// Converts to the magnitude, so (3,4) becomes 5.0.
		/// </summary>
		public static implicit operator double (Vector v1)
		{
			return v1.length;
		}
		
		public static explicit operator float(Vector v1)
		{
			return ((float)v1.length);
		}

		/// <summary>
		/// Reads the current list, builds the combined list, then swaps it in only if no other
		/// thread changed it in between. Otherwise it retries.
		/// </summary>
		public event Special_Case_Event_Handler Special_Case {
				add{
					Special_Case_Event_Handler old_handler;
					Special_Case_Event_Handler new_handler;
					
					do{
						old_handler = special_case_handler;
						new_handler = (Special_Case_Event_Handler) System.Delegate.Combine (old_handler, value);		
					}while(old_handler != System.Threading.Interlocked.CompareExchange (ref special_case_handler, new_handler, old_handler));  
				}
				remove{
					Special_Case_Event_Handler old_handler;
					Special_Case_Event_Handler new_handler;
					
					do{
						old_handler = special_case_handler;
						new_handler = (Special_Case_Event_Handler) System.Delegate.Remove (old_handler, value);		
					}while(old_handler != System.Threading.Interlocked.CompareExchange (ref special_case_handler, new_handler, old_handler));  
				}
			}
			
		public virtual void OnSpecial_Case(System.EventArgs e)
		{
			if(special_case_handler != null) special_case_handler(this, e);
		}


	}//end class


}//end namespace
