using System;

namespace First
{
	public class Selector
	{
		public const  int        max_icons = 40;
		
		private struct Icon
		{
			private int     _x;
			private int     _y;
			private int     _num;
			private bool    _active;
			
			public int num
			{
				get {return _num;}
				set {_num = value;}
			}
			
			public bool active
			{
				get {return _active;}
				set {_active = value;}
			}
			
			public int x
			{
				get {return _x;}
				set {_x = value;}
			}

			public int y
			{
				get {return _y;}
				set {_y = value;}
			}
		}
		
		private Icon[] 				icons = new Icon[max_icons];
		private int 				current_free;
		private int 				current_icon;
		private int 				my_x;
		private int 				my_y;
		
//if current thing is upper right of desination, left will choose destination over up	
		private float weighting = 5.0f;
	
		public Selector() {current_free = 0;}
		
		public void Add(int x, int y, bool active = true)
		{
			if(current_free >= max_icons)
			{
				// Icons past 40 are only logged and then dropped.
				Console.WriteLine("too many array elements " + max_icons);
				return;
			}
			
			icons[current_free].x = x;
			icons[current_free].y = y;
			icons[current_free].num = current_free;
			// An inactive icon keeps its index, so indices still match the caller's order, but
			// Switch never lands on it.
			icons[current_free].active = active;
			
			// current_icon is still 0 here, so the first icon is also the selected one.
			if(current_free == 0)
			{
				//set cursor to initially be on this icon
				my_x = x;
				my_y = y;
			}
			
			current_free++;	
		}
		
		public void Clear()
		{
			// The cursor position is kept, and the next first Add moves it again; the selected
			// icon goes back to the first.
			current_free = 0;
			current_icon = 0;
			for(int i=0;i<max_icons;i++) icons[i].active = false;
		}
			
		public int Switch(DIRECTION direction)
		{
			float[] tempy	= new float[max_icons];
			float[] tempx	= new float[max_icons];
			// Any score at or above 15000 is never chosen.
			float minimum	= 15000.0f;
			float current	= 15000.0f;
			float y_diff;
			float x_diff;
	
			// -1 marks an icon that is not in the chosen direction. Real scores are always above
			// 0, so the two never clash.
			for(int i=0;i<max_icons;i++) 
			{	
				tempx[i] = -1.0f;
				tempy[i] = -1.0f;
			}
			
			if(direction == DIRECTION.LEFT)
			{
				foreach(Icon icon in icons)
				{
					//all the icons to the left
					if(icon.x < my_x && icon.active == true)
					{
						x_diff = Math.Abs(my_x - icon.x);
						y_diff = weighting * Math.Abs(my_y - icon.y);
						
						tempx[icon.num] = x_diff + y_diff;
					}
						
				}
			
			}

			if(direction == DIRECTION.RIGHT)
			{
				foreach(Icon icon in icons)
				{
					//all the icons to the right
					if(icon.x > my_x && icon.active == true)
					{
						x_diff = Math.Abs(my_x - icon.x);
						y_diff = weighting * Math.Abs(my_y - icon.y);
						
						tempx[icon.num] = x_diff + y_diff;					
					}
						
				}
			
			}

			if(direction == DIRECTION.UP)
			{
				foreach(Icon icon in icons)
				{
					//all the icons above
					if(icon.y < my_y && icon.active == true)
					{
						x_diff = weighting * Math.Abs(my_x - icon.x);
						y_diff = Math.Abs(my_y - icon.y);
						
						tempy[icon.num] = x_diff + y_diff;					
					}
						
				}
			
			}

			if(direction == DIRECTION.DOWN)
			{
				foreach(Icon icon in icons)
				{
					//all the icons below
					if(icon.y > my_y && icon.active == true)
					{
						x_diff = weighting * Math.Abs(my_x - icon.x);
						y_diff = Math.Abs(my_y - icon.y);
						
						tempy[icon.num] = x_diff + y_diff;					
					}
						
				}
			
			}
			
			// When a slot is -1, current keeps an earlier score that is not below minimum, so that
			// slot cannot be chosen. On a tie the lower index wins.
			for(int i=0;i<max_icons;i++)
			{
				if(tempx[i] != -1)
				{
					current = tempx[i];
				}
				
				if(current < minimum)
				{
					minimum = current;
					current_icon = i;
					my_x = icons[i].x;
					my_y = icons[i].y;
				}
			}
			
			// Only one of tempx and tempy is filled in each call, so one of the two passes changes
			// nothing.
			for(int i=0;i<max_icons;i++)
			{
				if(tempy[i] != -1)
				{
					current = tempy[i];
				}
				
				if(current < minimum)
				{
					minimum = current;
					current_icon = i;
					my_x = icons[i].x;
					my_y = icons[i].y;
				}
			}
			
			// If no icon lies in that direction, the cursor and the returned index stay the same.
			return current_icon;
		}
	
	}//end class
}
