/*
 * Builds the game's fonts and their glyph atlases once, then hands them out by integer index and
 * renders text into textures. Init fills two parallel lists, so index 0 is the 10-point system
 * font, 1 the 75-point title font, 2 the 60-point message font and 3 the 45-point small message
 * font, each paired with the JFontMap at the same index. Every getter, Set_Letter_UV and both
 * texture builders index these lists, so Init has to run first. Create_Score_Texture draws one
 * leaderboard row using sizes and a font index read from Scores.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using System.Collections.Generic;

namespace First
{
	public sealed class FontManager
	{
		private static readonly FontManager _instance = new FontManager();
		public static FontManager instance {
			get {
				return _instance;
			}
		}


		private FontManager () {
		}


		/// <summary>
		/// Parallel lists filled only by Init; the font and the map at one index share face and
		/// size.
		/// </summary>
		private static List<Font> font_list;
		private static List<JFontMap> map_list;


		/*
		================================================================
		Initialisation and retrievals
		================================================================
		*/
		private static bool already_initialised = false;
		/// <summary>
		/// Repeat calls return early, so the lists never get a second set of entries. For the title
		/// and message fonts the map is built from a second Font of the same face and size, while
		/// the first instance goes into font_list.
		/// </summary>
		public static void Init () {
			if (already_initialised) { return; }
			already_initialised = true;
			font_list = new List<Font> ();
			map_list = new List<JFontMap> ();

			int initial_texture_size = 512;
			Font system_font = new Font (FontAlias.System, 10, FontStyle.Regular);
			JFontMap system_font_map = new JFontMap (system_font, initial_texture_size);

			Font title_font;
			Font title_font_2;
			JFontMap title_map;
			Font message_font;
			Font message_font_2;
			JFontMap message_map;
			Font small_message_font;
			JFontMap small_message_map;
			try {
				title_font = new Font("/Application/resources/AGENCYB.TTF", 75, FontStyle.Regular);
				title_font_2 = new Font("/Application/resources/AGENCYB.TTF", 75, FontStyle.Regular);
				title_map = new JFontMap (title_font_2, initial_texture_size);
				
				message_font = new Font("/Application/resources/AGENCYR.TTF", 60, FontStyle.Regular);
				message_font_2 = new Font("/Application/resources/AGENCYR.TTF", 60, FontStyle.Regular);
				message_map = new JFontMap (message_font_2, initial_texture_size);
				
				small_message_font = new Font("/Application/resources/AGENCYR.TTF", 45, FontStyle.Regular);
				small_message_map = new JFontMap (small_message_font, initial_texture_size);
			}
			catch {
				title_font = new Font (FontAlias.System, 75, FontStyle.Bold);
				title_font_2 = new Font (FontAlias.System, 75, FontStyle.Bold);
				title_map = new JFontMap (title_font_2, initial_texture_size);

				message_font = new Font (FontAlias.System, 60, FontStyle.Regular);
				message_font_2 = new Font (FontAlias.System, 60, FontStyle.Regular);
				message_map = new JFontMap (message_font_2, initial_texture_size);
				
				small_message_font = new Font (FontAlias.System, 45, FontStyle.Regular);
				small_message_map = new JFontMap (small_message_font, initial_texture_size);
			}
			font_list.Add(system_font);
			font_list.Add (title_font);
			font_list.Add (message_font);
			font_list.Add (small_message_font);
			map_list.Add (system_font_map);
			map_list.Add (title_map);
			map_list.Add (message_map);
			map_list.Add (small_message_map);
		}


		public static Font Get_Font (int font) {
			return font_list [font];
		}
		public static int Get_Font_Height (int font) {
			return font_list [font].Metrics.Height;
		}

		public static JFontMap Get_Font_Map (int font) {
			return map_list [font];
		}

		public static Texture2D Get_Font_Map_Texture (int font) {
			return map_list [font].Texture;
		}

		public static Vector2 Get_Letter_Size (int font, char letter) {
			return map_list [font].CharSet [letter].PixelSize;
		}


		private static float[] texcoords = {
			0f, 0f,
			0f, 1f,
			1f, 0f,
			1f, 1f };
		/// <summary>
		/// Writes six UV pairs, twelve floats from buffer_off, for two triangles sharing an edge:
		/// corners 01, 00, 11 and then 00, 11, 10, so the 00 and 11 pairs are written twice. V is
		/// stored as 1 minus the map's Y, flipping the vertical axis; a Point00.Y of 0.25 becomes
		/// 0.75. The buffer needs room up to buffer_off + 11.
		/// </summary>
		public static void Set_Letter_UV (int font, char letter, int buffer_off, ref float[] buffer) {
			Sce.PlayStation.HighLevel.GameEngine2D.Base.Bounds2 uv = map_list [font].CharSet [letter].UV;

			buffer [buffer_off] = uv.Point01.X;
			buffer [buffer_off + 1] = 1f - uv.Point01.Y;
			buffer [buffer_off + 2] = buffer [buffer_off + 6] = uv.Point00.X;
			buffer [buffer_off + 3] = buffer [buffer_off + 7] = 1f - uv.Point00.Y;
			buffer [buffer_off + 4] = buffer [buffer_off + 8] = uv.Point11.X;
			buffer [buffer_off + 5] = buffer [buffer_off + 9] = 1f - uv.Point11.Y;
			buffer [buffer_off + 10] = uv.Point10.X;
			buffer [buffer_off + 11] = 1f - uv.Point10.Y;

			if (Joypad.cross && !Joypad.cross_old)
			{
				System.Console.WriteLine("(0) " + texcoords[0].ToString() + "," + texcoords[1].ToString() +
				                         "(1) " + texcoords[2].ToString() + "," + texcoords[3].ToString() +
				                         "(2) " + texcoords[4].ToString() + "," + texcoords[5].ToString() +
				                         "(3) " + texcoords[6].ToString() + "," + texcoords[7].ToString());
			}
		}


		/// <summary>
		/// Renders the text once into a transparent image as wide as the measured text and as tall
		/// as the font's line height, then copies it into a new texture without mipmaps; the caller
		/// owns the texture.
		/// </summary>
		public static Texture2D Create_Texture (string text, string key, int font_id, uint argb) {
			Font font = font_list [font_id];
			int width = font.GetTextWidth (text, 0, text.Length);
			int height = font.Metrics.Height;
			Image image = new Image (ImageMode.Rgba, new ImageSize (width, height), new ImageColor (0, 0, 0, 0));
			// argb is unpacked with its lowest byte as red, then green, blue and the highest byte
			// as alpha; 0xFF0000FF gives opaque red (r 255, g 0, b 0, a 255).
			image.DrawText (text, new ImageColor ((int)argb & 0xff, (int)(argb >> 8) & 0xff, (int)(argb >> 16) & 0xff, (int)(argb >> 24) & 0xff),
			                font, new ImagePosition (0, 0));

			Texture2D texture = new Texture2D (width, height, false, PixelFormat.Rgba);
			texture.SetPixels (0, image.ToBuffer ());
			image.Dispose ();

			return texture;
		}



		static Image score_image = null;
		/// <summary>
		/// One static image is reused and wiped to transparent on every call after the first, so
		/// rows are built one after another. It draws the rank as two digits (7 becomes "07") at x
		/// 0 when above zero, the name cut to 20 characters at x 60, and the time at x 410, passing
		/// -1 when the time is not positive. A non-null to_use is overwritten instead of creating a
		/// texture.
		/// </summary>
		public static Texture2D Create_Score_Texture (Online.highscore score, uint argb, Texture2D to_use) {
			Font font = font_list [Scores.SCORE_TEX_FONT];
			int width = Scores.SCORE_TEX_WIDTH;
			int height = Scores.SCORE_TEX_HEIGHT;
			if (score_image == null) {
				score_image = new Image (ImageMode.Rgba, new ImageSize (width, height), new ImageColor (0, 0, 0, 0));
			}
			else {
				score_image.DrawRectangle (new ImageColor (0,0,0,0), new ImageRect (0, 0, width, height));
			}

			Image image = score_image;
			ImageColor col = new ImageColor ((int)argb & 0xff, (int)(argb >> 8) & 0xff, (int)(argb >> 16) & 0xff, (int)(argb >> 24) & 0xff);


			if (score.rank > 0) {
				image.DrawText (((int)score.rank).ToString ("D2"), col, font, new ImagePosition (0, 0));
			}

			string valid_name;
			if (!System.String.IsNullOrEmpty (score.name)) {
				valid_name = score.name.Length <= 20 ? score.name : score.name.Substring (0, 20);
				image.DrawText (valid_name, col, font, new ImagePosition (60, 0));
			}

			image.DrawText (Fonts.Time_String((score.time > 0f) ? (int)score.time : -1), col, font,
			                new ImagePosition (410, 0));

			Texture2D texture;
			if (to_use != null) {
				texture = to_use;
			}
			else {
				texture = new Texture2D (width, height, false, PixelFormat.Rgba);
			}
			texture.SetPixels (0, image.ToBuffer ());

			return texture;
		}
	}
}
