// Stand-in for the PlayStation Mobile runtime (not Sony's SDK): Sce.PlayStation.Core.Graphics.
// A 960 x 544 screen on which drawing does nothing. SwapBuffers waits until 1/60 s has passed
// since the previous swap, like a display's vsync. Constructors that take a path open it and
// throw FileNotFoundException when it is missing; a texture's size comes from its PNG header.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Sce.PlayStation.Core.Imaging;

namespace Sce.PlayStation.Core.Graphics
{
	public enum EnableMode { Blend, DepthTest, CullFace }
	public enum BlendFuncMode { Add, Subtract, ReverseSubtract }
	public enum BlendFuncFactor { Zero, One, SrcAlpha, OneMinusSrcAlpha }
	public enum DrawMode { Points, Lines, Triangles, TriangleStrip, TriangleFan }
	public enum VertexFormat { Float2, Float3, Float4 }
	public enum PixelFormat { Rgba }

	public class Screen
	{
		public ImageRect Rectangle
		{
			get { return new ImageRect(0, 0, 960, 544); }
		}
	}

	public class GraphicsContext : IDisposable
	{
		private static readonly Stopwatch clock = Stopwatch.StartNew();
		private static long last_swap_ticks = -1;
		private static readonly Screen screen = new Screen();

		public static ImageSize[] ScreenSizes
		{
			get { return new ImageSize[] { new ImageSize(960, 544) }; }
		}

		public Screen Screen
		{
			get { return screen; }
		}

		public void SetClearColor(int r, int g, int b, int a) { }
		public void SetClearColor(Vector4 color) { }
		public void Clear() { }
		public void Enable(EnableMode mode) { }
		public void SetBlendFunc(BlendFuncMode mode, BlendFuncFactor src, BlendFuncFactor dst) { }
		public void SetBlendFuncAlpha(BlendFuncMode mode, BlendFuncFactor src, BlendFuncFactor dst) { }
		public void SetShaderProgram(ShaderProgram program) { }
		public void SetVertexBuffer(int index, VertexBuffer buffer) { }
		public void SetTexture(int index, Texture2D texture) { }
		public void DrawArrays(DrawMode mode, int first, int count) { }

		/// <summary>Waits out the rest of the 1/60 s frame since the previous swap.</summary>
		public void SwapBuffers()
		{
			long frame = Stopwatch.Frequency / 60;
			if (last_swap_ticks >= 0)
			{
				long left = last_swap_ticks + frame - clock.ElapsedTicks;
				if (left > 0)
					Thread.Sleep(TimeSpan.FromTicks(left * TimeSpan.TicksPerSecond / Stopwatch.Frequency));
			}
			last_swap_ticks = clock.ElapsedTicks;
		}

		public void Dispose() { }
	}

	public class ShaderProgram : IDisposable
	{
		public ShaderProgram(string filename)
		{
			if (!File.Exists(filename))
				throw new FileNotFoundException("shader not found", filename);
		}

		public void SetUniformBinding(int index, string name) { }
		public void SetUniformValue(int index, ref Matrix4 value) { }
		public void Dispose() { }
	}

	public class VertexBuffer : IDisposable
	{
		public VertexBuffer(int vertex_count, params VertexFormat[] formats) { }
		public VertexBuffer(int vertex_count, int index_count, params VertexFormat[] formats) { }
		public void SetVertices(int stream, float[] vertices) { }
		public void SetIndices(ushort[] indices) { }
		public void Dispose() { }
	}

	public abstract class PixelBuffer : IDisposable
	{
		public int Width { get; protected set; }
		public int Height { get; protected set; }

		public void Dispose() { }
	}

	public class Texture2D : PixelBuffer
	{
		public Texture2D(string filename, bool mipmap)
		{
			if (!File.Exists(filename))
				throw new FileNotFoundException("texture not found", filename);
			Read_Header(File.ReadAllBytes(filename));
		}

		public Texture2D(byte[] file_image, bool mipmap)
		{
			if (file_image == null)
				throw new ArgumentNullException("file_image");
			Read_Header(file_image);
		}

		public Texture2D(int width, int height, bool mipmap, PixelFormat format)
		{
			Width = width;
			Height = height;
		}

		public void SetPixels(int level, byte[] pixels) { }

		// A PNG holds its width and height big-endian at bytes 16 and 20 of the file.
		private void Read_Header(byte[] png)
		{
			if (png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G')
				throw new ArgumentException("not a PNG image");
			Width = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
			Height = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
		}
	}
}
