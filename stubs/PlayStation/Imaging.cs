// Stand-in for the PlayStation Mobile runtime (not Sony's SDK): Sce.PlayStation.Core.Imaging.
// Nothing is rasterised; Image.DrawText writes "text: <the string>" on standard output, which is
// how a run shows what is on screen. Fonts have plain metrics: height = size, each character
// size/2 wide.
using System;
using System.IO;

namespace Sce.PlayStation.Core.Imaging
{
	public struct ImageRect
	{
		public int X;
		public int Y;
		public int Width;
		public int Height;

		public ImageRect(int x, int y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}
	}

	public struct ImageSize
	{
		public int Width;
		public int Height;

		public ImageSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	public struct ImagePosition
	{
		public int X;
		public int Y;

		public ImagePosition(int x, int y)
		{
			X = x;
			Y = y;
		}
	}

	public struct ImageColor
	{
		public int R;
		public int G;
		public int B;
		public int A;

		public ImageColor(int r, int g, int b, int a)
		{
			R = r;
			G = g;
			B = b;
			A = a;
		}
	}

	public enum ImageMode
	{
		Rgba,
		A
	}

	public enum FontAlias
	{
		System
	}

	public enum FontStyle
	{
		Regular,
		Bold,
		Italic
	}

	public struct FontMetrics
	{
		public int Height;
	}

	public class Font : IDisposable
	{
		private int size;

		public Font(FontAlias alias, int size, FontStyle style)
		{
			this.size = size;
		}

		public Font(string filename, int size, FontStyle style)
		{
			if (!File.Exists(filename))
				throw new FileNotFoundException("font not found", filename);
			this.size = size;
		}

		public FontMetrics Metrics
		{
			get { return new FontMetrics { Height = size }; }
		}

		public int GetTextWidth(string text)
		{
			return GetTextWidth(text, 0, text.Length);
		}

		public int GetTextWidth(string text, int offset, int length)
		{
			// offset is ignored and only the character count matters in this stub, unlike PSM's
			// Font, which measures the glyphs of that substring.
			return length * size / 2;
		}

		public void Dispose()
		{
		}
	}

	public class Image : IDisposable
	{
		private ImageSize size;

		public Image(ImageMode mode, ImageSize size, ImageColor color)
		{
			this.size = size;
		}

		public void DrawText(string text, ImageColor color, Font font, ImagePosition position)
		{
			Console.WriteLine("text: " + text);
		}

		public void DrawRectangle(ImageColor color, ImageRect rect)
		{
		}

		public byte[] ToBuffer()
		{
			// Returns zeroed bytes of the right size because nothing is drawn, whereas PSM's Image
			// returns its pixels.
			return new byte[size.Width * size.Height * 4];
		}

		public void Dispose()
		{
		}
	}
}
