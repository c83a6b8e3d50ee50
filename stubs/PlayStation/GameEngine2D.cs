// Stand-in for the PlayStation Mobile runtime (not Sony's SDK): the parts of
// Sce.PlayStation.HighLevel.GameEngine2D that the game calls. The Director keeps a scene of
// nodes and renders nothing; its GL context is the game's GraphicsContext, so its SwapBuffers is
// paced the same way.
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.HighLevel.GameEngine2D.Base;

namespace Sce.PlayStation.HighLevel.GameEngine2D.Base
{
	public static class Colors
	{
		public static readonly Vector4 Black = new Vector4(0, 0, 0, 1);
	}

	public struct Bounds2
	{
		public Vector2 Min;
		public Vector2 Max;

		public Bounds2(Vector2 min, Vector2 max)
		{
			Min = min;
			Max = max;
		}

		public Vector2 Point00 { get { return Min; } }
		public Vector2 Point11 { get { return Max; } }
		public Vector2 Point01 { get { return new Vector2(Min.X, Max.Y); } }
		public Vector2 Point10 { get { return new Vector2(Max.X, Min.Y); } }
	}

	public struct TRS
	{
		public Vector2 T;
		public Vector2 S;

		public TRS(Bounds2 bounds)
		{
			T = bounds.Min;
			S = new Vector2(bounds.Max.X - bounds.Min.X, bounds.Max.Y - bounds.Min.Y);
		}
	}
}

namespace Sce.PlayStation.HighLevel.GameEngine2D
{
	public class TextureInfo : IDisposable
	{
		public Texture2D Texture { get; private set; }

		public TextureInfo(Texture2D texture)
		{
			Texture = texture;
		}

		/// <summary>
		/// The tile count is ignored in this stub, whereas GameEngine2D's TextureInfo splits the
		/// texture into that grid of tiles.
		/// </summary>
		public TextureInfo(Texture2D texture, Vector2i num_tiles)
		{
			Texture = texture;
		}

		public void Dispose()
		{
			Texture.Dispose();
		}
	}

	public class Node
	{
		public Vector2 Position;
		public Vector2 Scale = new Vector2(1, 1);
		public float Angle;
		internal List<Node> children = new List<Node>();

		public void AddChild(Node child)
		{
			children.Add(child);
		}

		/// <summary>
		/// do_cleanup is ignored in this stub; GameEngine2D cleans up the removed node when it is
		/// true.
		/// </summary>
		public void RemoveChild(Node child, bool do_cleanup)
		{
			children.Remove(child);
		}

		public void Rotate(float angle)
		{
			Angle += angle;
		}
	}

	public class SpriteUV : Node
	{
		public TextureInfo TextureInfo;
		public Vector4 Color;
		public TRS Quad;
		public TRS UV;

		public void CenterSprite()
		{
			Quad.T = new Vector2(-Quad.S.X / 2, -Quad.S.Y / 2);
		}
	}

	public class SpriteTile : Node
	{
	}

	public class Camera2D
	{
		public void SetViewFromViewport()
		{
		}
	}

	public class Scene : Node
	{
		public Camera2D Camera { get; private set; }

		public Scene()
		{
			Camera = new Camera2D();
		}
	}

	public class DrawHelpers
	{
		public GraphicsContext Context { get; internal set; }
	}

	public class Director
	{
		public static Director Instance { get; private set; }

		public DrawHelpers GL { get; private set; }
		public Scene CurrentScene { get; private set; }

		public static void Initialize(uint sprites_capacity, uint draw_helpers_capacity, GraphicsContext context)
		{
			Instance = new Director();
			Instance.GL = new DrawHelpers { Context = context };
		}

		public static void Terminate()
		{
			Instance = null;
		}

		public void RunWithScene(Scene scene, bool manual_loop)
		{
			CurrentScene = scene;
		}

		public void Update() { }
		/// <summary>
		/// Render draws nothing in this stub, whereas GameEngine2D's Director draws the current
		/// scene.
		/// </summary>
		public void Render() { }
		public void PostSwap() { }
	}
}
