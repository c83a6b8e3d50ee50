/*
 * Adds a z component to the 2D vector and overrides length and Normalise to include it, so
 * inherited length conversions cover all three axes.
 */
using System;
using Sce.PlayStation.Core;

namespace First
{
	public class Vector3 : Vector
	{
		private float fz;
		
		public override double length 
		{
			get {return Math.Sqrt(fx*fx + fy*fy + fz*fz);}
		}
		
		public override void Normalise()
		{
			float temp = (float) length;
			fx = fx/temp;
			fy = fy/temp;
			fz = fz/temp;
		}

		public Vector3(float x, float y, float z) : base(x,y)
		{
			fz = z;
		}

	}//end class
}
