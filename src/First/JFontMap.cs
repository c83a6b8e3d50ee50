/*
 * Builds a glyph atlas from a Font. It gathers the character set and packs the characters left to
 * right into rows no wider than texture_width. It draws each row as white text on a transparent
 * image and records each character's UV rectangle and pixel size in CharSet. Finally it uploads
 * the image to Texture.
 */
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace First
{
	/// <summary>
	/// A glyph map built from a Font: printable ASCII plus the extra letters of the languages
	/// (Translation.aggregate_additional_chars), laid out in rows of a texture texture_width
	/// pixels wide. The Font is not disposed, since FontManager keeps the same Font.
	/// </summary>
	public class JFontMap
	{
		public struct CharData
		{
			public Bounds2 UV;
			public Vector2 PixelSize;
		}

		public Texture2D Texture;
		public Dictionary<char, CharData> CharSet = new Dictionary<char, CharData>();

		public JFontMap (Font font, int texture_width) {
			string chars = "";
			for (char c = ' '; c <= '~'; c++) {
				chars += c;
			}
			// Characters already in the set are skipped, so each char appears once; a null
			// aggregate adds nothing.
			foreach (char c in Translation.aggregate_additional_chars ?? "") {
				if (chars.IndexOf(c) < 0) { chars += c; }
			}

			int height = font.Metrics.Height;
			List<string> rows = new List<string> ();
			string row = "";
			int x = 0;
			foreach (char c in chars) {
				int width = font.GetTextWidth (c.ToString ());
				// A character wider than texture_width still gets a row of its own, because a row
				// is only closed once it holds something.
				if (x + width > texture_width && row.Length > 0) {
					rows.Add (row);
					row = "";
					x = 0;
				}
				row += c;
				x += width;
			}
			rows.Add (row);

			int texture_height = rows.Count * height;
			Image image = new Image (ImageMode.Rgba, new ImageSize (texture_width, texture_height), new ImageColor (0, 0, 0, 0));
			for (int r = 0; r < rows.Count; r++) {
				image.DrawText (rows [r], new ImageColor (255, 255, 255, 255), font, new ImagePosition (0, r * height));
				x = 0;
				foreach (char c in rows [r]) {
					int width = font.GetTextWidth (c.ToString ());
					CharData data;
					data.PixelSize = new Vector2 (width, height);
					// UVs are fractions of the texture; for example, x = 40 and width = 10 in a
					// 256-wide texture span U from 0.156 to 0.195.
					data.UV = new Bounds2 (new Vector2 ((float)x / texture_width, (float)(r * height) / texture_height),
					                       new Vector2 ((float)(x + width) / texture_width, (float)((r + 1) * height) / texture_height));
					CharSet [c] = data;
					x += width;
				}
			}

			Texture = new Texture2D (texture_width, texture_height, false, PixelFormat.Rgba);
			Texture.SetPixels (0, image.ToBuffer ());
			image.Dispose ();
		}
	}
}
