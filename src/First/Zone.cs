/*
 * Stores one zone's tuning: rotation speeds, colour count, fuel drain, suck and boost, bar ids,
 * per-colour thresholds and power-up odds. Inputs given in percent are kept as fractions.
 * Get_Powerup draws from the stored odds using the zone's own Random, which Set_Random_Seed can
 * make repeatable.
 */
using System;

namespace First
{

public class Zone
{
	private float			_minimum_rotation_speed;
	private int				_status;
	private float			_rotation_speed;
	private int				_max_colours;
	private float			_fuel_speed;
	private float			_suck;
	private float			_boost;
	private int				_wrongun;
	private int				_arrow;
	private int				_two;
	private int				_three;
	private int				_swipe;
	
	/// <summary>
	/// Indexed by colour value minus one, so six colours map to slots 0 through 5.
	/// </summary>
	private float[]			_max = new float[6];
	private float[]			_min = new float[6];
	
	private int[]			_bars = new int[6];
	
	/// <summary>
	/// Chance for each POWERUPS value, indexed by its numeric value.
	/// </summary>
	private float[]			_powerups = new float[20];
	
	private Random random;
	
	/// <summary>
	/// Static, so it is shared by every zone and not tied to one instance.
	/// </summary>
	public static int current_zone;
	
	
	public Zone(
	float minimum, 
	float rotation_speed,
	int max_colours,
	float fuel_speed,
	float suck,
	float boost,
	int wrongun,
	int arrow,
	int two,
	int three,
	int swipe)
	{
		_minimum_rotation_speed		= minimum;
		
		_rotation_speed		= rotation_speed;
		_max_colours		= max_colours;
		// For example, 30 becomes 30/100/60 = 0.005 per frame.
		_fuel_speed			= fuel_speed/100/60; //percent per second, spread over 60 frames
		_suck				= suck/100;
		_boost				= boost/100;
		
		// This override is applied after the scaling and matches what Unlock sets.
		if(Scores.cheat_on)
		{
			_fuel_speed = 0;
			_suck = 0;
			_boost = 0.1f;
		}
			
			
		_wrongun			= wrongun;
		_arrow				= arrow;
		_two				= two;
		_three				= three;
		_swipe				= swipe;				
		
		_status				= 0; //0 locked, 1 unlocked, perfect, 2 unlocked, not perfect
		
		// With every chance at zero, Get_Powerup returns NONE until Set_Powerup is called.
		for(int i=0; i < 20; i++) _powerups[i] = 0.0f;

		
		random				= new Random();
		
		// -1 marks each bar as unset until Set_Bars replaces it.
		_bars[0]=-1;
		_bars[1]=-1;
		_bars[2]=-1;
		_bars[3]=-1;
		_bars[4]=-1;
		_bars[5]=-1;
	}
	
	/// <summary>
	/// Sets wrongun, arrow, two, three and swipe to zero.
	/// </summary>
	public Zone(float minimum, float rotation_speed, int max_colours, float fuel_speed, float suck, float boost) : this(minimum,rotation_speed,max_colours,fuel_speed,suck,boost, 0,0,0,0,0) {}
	
	public void Unlock()
	{
		_fuel_speed = 0;
		_suck = 0;
		_boost = 0.10f;
	}
	
	public float rotation_speed
	{
		get{return _rotation_speed;}
		set{_rotation_speed = value;}
	}
	
	public int max_colours
	{
		get{return _max_colours;}
		set{_max_colours = value;}
	}
	
	public float fuel_speed
	{
		get{return _fuel_speed;}
		set{_fuel_speed = value;}
	}
	
	public float suck
	{
		get{return _suck;}
		set{_suck = value;}
	}
	
	public float boost
	{
		get{return _boost;}
		set{_boost = value;}
	}
	
	public int wrongun
	{
		get{return _wrongun;}
		set{_wrongun = value;}
	}
	
	public int arrow
	{
		get{return _arrow;}
		set{_arrow = value;}
	}
	
	public int two
	{
		get{return _two;}
		set{_two = value;}
	}
	
	public int three
	{
		get{return _three;}
		set{_three = value;}
	}
	
	public int swipe
	{
		get{return _swipe;}
		set{_swipe = value;}
	}
	
	public int status
	{
		get{return _status;}
		set{_status = value;}
	}
	
	public float min_rot_speed
	{
		get{return _minimum_rotation_speed;}
		set{_minimum_rotation_speed = value;}
	}
	
	public  void Set_Random_Seed(int seed)
	{
		random = new Random((int)seed);
	}
		
	public void Set_Bars(int b0, int b1, int b2, int b3, int b4, int b5)
	{
		_bars[0]=b0;
		_bars[1]=b1;
		_bars[2]=b2;
		_bars[3]=b3;
		_bars[4]=b4;
		_bars[5]=b5;
	}
	
	/// <summary>
	/// which must be 0 to 5.
	/// </summary>
	public int Get_Bar(int which)
	{
		return _bars[which];
	}
	
	public  void Set_Minimax(COLOURS colour, float min, float max)
	{
		_min[(int)colour-1] = min/100;
		_max[(int)colour-1] = max/100;
	}
		
	public void Get_Minimax(COLOURS colour, ref float min, ref float max)
	{
		min = _min[(int)colour-1];
		max = _max[(int)colour-1];
	}
	
	/// <summary>
	/// The needle must be strictly above the minimum plus a 0.01 margin. With min 20, 0.205 gives
	/// false and 0.25 gives true.
	/// </summary>
	public bool Check_Min(COLOURS colour, float needle)
	{
		if(needle > _min[(int)colour-1]+0.01f) return true;
		return false;		
	}
				
	/// <summary>
	/// Same test as Check_Min, with a wider 0.015 margin.
	/// </summary>
	public bool Check_Max(COLOURS colour, float needle)
	{
		if(needle > _max[(int)colour-1]+0.015f) return true;
		return false;	
	}
		
	public void Set_Powerup(POWERUPS power, float chance)
	{
		//this should not really happen, but just caution right now
		if(power < 0) return;
		
		// Stored as a fraction, so 25 becomes 0.25.
		_powerups[(int)power]=(chance/100);
	}
	
	/// <summary>
	/// Walks the running sum of chances. With slot 0 at 0.1 and slot 1 at 0.2, a draw of 0.05 picks
	/// 0, 0.25 picks 1, and 0.5 falls through to NONE.
	/// </summary>
	public POWERUPS Get_Powerup()
	{
		float total = 0.0f;
		float rand = (float)random.NextDouble();
		for(int i=0;i < 20; i++)
		{
			if(rand < _powerups[i]+total)
			{
				return (POWERUPS)i;
			}
			total += _powerups[i];
		}
		
		return POWERUPS.NONE;
	}

}//end class Zone
}//end namepsace First
