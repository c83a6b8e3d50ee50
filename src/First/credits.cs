/*
 * Lays out the credits as a vertical list and fades each line as it nears the edges of a band.
 * Init turns credit_strings into Credit_Line entries, each with a y offset, a font and a height.
 * "&" switches the following text to font 2, and "*" switches back to font 1 and adds a blank
 * line. Two marker strings become scaled images instead of text. Alpha_For_Line places each line's
 * offset against the scroll position pos, inside the band from top to bottom.
 */
using Sce.PlayStation.Core.Graphics;
using System.Collections.Generic;

using Sce.PlayStation.Core;

namespace First
{
	public class Credits
	{
		public float speed = 1.3f;
		public float image_scale = 1.9f;
		public float alpha_fade_dist = 50f; // pixels

		public float pos;
		public int max_pos;
		public int top;
		public int bottom;

		public Credit_Line[] credit_lines;

		private Sony sony;

		/*
		 * Font_Manager guide:
		 * last font pixel height = a
		 * distance between baselines = 4/3a
		 */
		public string[] credit_strings = {
			"#DEVELOPED_BY#", "&", "ELRATOR", "*",
			"#CREATIVE_DIRECTOR#", "&", "Alex Fenwick", "*",
			"#GAME_CONCEPT#", "&", "Sam Orrell", "*",
			"#LEAD_PROGRAMMER#", "&", "Chris Dunmore", "*",
			"#PROGRAMMER#", "&", "Pat Wexley", "*",
			"#PRODUCER_GAME_DESIGN#", "&", "Jo Harlan", "*",
			"#GRAPHIC_DESIGN#", "&", "Lee Tamsworth", "*",
			"#SOUND_DESIGN#", "&", "Sam Orrell", "*",
			"&", "#ALSO_BY_ELRATOR#", "*",
			"&", "VELOCITY (PS VITA, PSP, PS3)", "VELOCITY", "&",
			"COCONUT DODGE (PS VITA, PSP, PS3)", "COCONUT"
		};

		public Credits()
		{

		}

		public void Reset_Scroll()
		{

			int base_font = FontManager.Get_Font_Height(1);
			// Starts scrolled by half a font-1 height.
			pos = base_font * 0.5f;
		}

		public void Init(Sony sony)
		{
			// scissor:

			this.sony = sony;
			top = (int)sony.SY(25);
			bottom = (int)sony.SY(100);

			// process credits.
			int b_font = 1;
			int ft_font = 2;
			int b = FontManager.Get_Font_Height(b_font);
			int ft = FontManager.Get_Font_Height(ft_font);

			List<Credit_Line> credit_lines_list = new List<Credit_Line>();
			max_pos = 0;
			int cy = 0;
			bool do_font_two = false;

			for(int i=0; i<credit_strings.Length; ++i){

				if(credit_strings[i] == "&") {
					do_font_two = true;
					continue;
				}

				if(credit_strings[i] == "*") {
					do_font_two = false;
					// A blank line uses the font-1 height, whichever font was active.
					cy += b;
					continue;
				}

				Credit_Line cl = new Credit_Line();
				cl.text = credit_strings[i];
				cl.py = cy;
				// The image is centred half its scaled height below cy, and the next entry starts
				// 20 pixels below its bottom. Example: a buffer 100 high scales to 190, so with cy
				// 400, py becomes 495 and cy 610.
				if(cl.text == "VELOCITY" || cl.text == "COCONUT") {
					// load image:
					cl.is_image = true;

					if(cl.text == "VELOCITY") {
						cl.image = 229;
					} else if(cl.text == "COCONUT") {
						cl.image = 230;
					}
					cl.height = (int)(((PixelBuffer)sony.Retrieve(cl.image)).Height * image_scale);
					cl.py = cy += (int)(cl.height *0.5f);
					cy += (int)(cl.height *0.5f) + 20;
				} else {
					cl.is_image = false;
					if(do_font_two) {
						cl.font = ft_font;
						cl.height = ft;
						cy += ft;
					} else {
						cl.font = b_font;
						cl.height = b;
						cy += b; // lower by one line.
					}
					
				}
				credit_lines_list.Add(cl);
			}

			// Scrolling can continue until the last line has moved a full band height past the end
			// of the list.
			max_pos = cy + (int)((bottom - top) * 1f);
			credit_lines = credit_lines_list.ToArray();

		}




		public uint Alpha_For_Line(int index)
		{
			// Screen y is bottom + py − pos, so a line starts at the bottom edge and rises as pos
			// grows.
			int pos = credit_lines[index].py - (int)this.pos + bottom;
			int height = credit_lines[index].height;

			float dist_to_top = (pos-top)/alpha_fade_dist;
			float dist_to_bottom = (bottom-(pos+height))/alpha_fade_dist;

			if(dist_to_top < 1f || dist_to_bottom < 1f) {
				return ((uint)( 0xff * FMath.Min(dist_to_top, dist_to_bottom) )) << 24;
			}
			return 0xff000000u;
		}
	}
}
