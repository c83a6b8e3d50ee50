// Stand-in for the PlayStation Mobile runtime (not Sony's SDK): Sce.PlayStation.Core.Input.
// Input comes from standard input, one command a line, played one frame at each GamePad.GetData:
//   wait N         N frames with nothing pressed
//   tap X Y        a finger down at screen pixel (X, Y) of the 960 x 544 screen for 5 frames, then lifted
//   press B [N]    gamepad button B held N frames (default 1), then released
//   text S         the open (or next) text input dialog finishes with OK and the text S
//   # ...          a comment
// When standard input ends and its last command has played, the program exits with code 0.
// Tests hand lines through ScriptedInput.Feed instead; then it never exits the process.
using System;
using System.Collections.Generic;
using Sce.PlayStation.Core.Environment;

namespace Sce.PlayStation.Core.Input
{
	[Flags]
	public enum GamePadButtons : uint
	{
		Left = 1 << 0,
		Up = 1 << 1,
		Right = 1 << 2,
		Down = 1 << 3,
		Square = 1 << 4,
		Cross = 1 << 5,
		Circle = 1 << 6,
		Triangle = 1 << 7,
		L = 1 << 8,
		R = 1 << 9,
		Start = 1 << 10,
		Select = 1 << 11,
		Enter = 1 << 12,
		Back = 1 << 13
	}

	public struct GamePadData
	{
		public GamePadButtons Buttons;
		public float AnalogLeftX;
		public float AnalogLeftY;
		public float AnalogRightX;
		public float AnalogRightY;
	}

	public enum TouchStatus
	{
		None,
		Down,
		Up,
		Move,
		Canceled
	}

	public struct TouchData
	{
		public int ID;
		public TouchStatus Status;
		/// <summary>From -0.5 (left edge) to 0.5 (right edge).</summary>
		public float X;
		/// <summary>From -0.5 (top edge) to 0.5 (bottom edge).</summary>
		public float Y;
	}

	public static class GamePad
	{
		public static GamePadData GetData(int device)
		{
			ScriptedInput.Step();
			return new GamePadData { Buttons = ScriptedInput.buttons };
		}
	}

	public static class Touch
	{
		public static List<TouchData> GetData(int device)
		{
			return new List<TouchData>(ScriptedInput.touches);
		}
	}

	/// <summary>Plays the input commands, one frame a step.</summary>
	public static class ScriptedInput
	{
		private const int TAP_FRAMES = 5;

		private static readonly Queue<string> fed = new Queue<string>();
		private static bool from_stdin = true;
		private static int frames_left = 0;
		private static int held_frames = 0;
		private static GamePadButtons held_buttons = 0;
		private static TouchData held_touch;
		private static bool touching = false;
		private static int next_touch_id = 1;
		private static string pending_text = null;

		internal static GamePadButtons buttons = 0;
		internal static List<TouchData> touches = new List<TouchData>();
		internal static TextInputDialog open_dialog = null;

		/// <summary>Hands lines to the player in place of standard input.</summary>
		public static void Feed(params string[] lines)
		{
			from_stdin = false;
			foreach (string line in lines)
				fed.Enqueue(line);
		}

		/// <summary>True when every fed line has played.</summary>
		public static bool Idle
		{
			get { return frames_left == 0 && fed.Count == 0; }
		}

		internal static void Step()
		{
			while (frames_left == 0)
			{
				string line = from_stdin ? Console.In.ReadLine() : (fed.Count > 0 ? fed.Dequeue() : null);
				if (line == null)
				{
					if (from_stdin)
					{
						Console.Out.Flush();
						System.Environment.Exit(0);
					}
					buttons = 0;
					touches.Clear();
					Finish_Dialog();
					return;
				}
				Parse(line.Trim());
			}
			frames_left--;
			buttons = 0;
			touches.Clear();
			// The last frame of a tap or a press is its release.
			if (frames_left > 0 || held_frames == 0)
			{
				buttons = held_buttons;
				if (touching)
				{
					touches.Add(held_touch);
					held_touch.Status = TouchStatus.Move;
				}
			}
			else if (touching)
			{
				held_touch.Status = TouchStatus.Up;
				touches.Add(held_touch);
			}
			Finish_Dialog();
		}

		private static void Parse(string line)
		{
			held_buttons = 0;
			touching = false;
			held_frames = 0;
			if (line.Length == 0 || line.StartsWith("#"))
				return;
			string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			switch (words[0])
			{
				case "wait":
					frames_left = int.Parse(words[1]);
					break;
				case "tap":
					touching = true;
					held_touch = new TouchData {
						ID = next_touch_id++,
						Status = TouchStatus.Down,
						X = float.Parse(words[1]) / 960f - 0.5f,
						Y = float.Parse(words[2]) / 544f - 0.5f
					};
					held_frames = TAP_FRAMES;
					frames_left = TAP_FRAMES + 1;
					break;
				case "press":
					held_buttons = Button(words[1]);
					held_frames = words.Length > 2 ? int.Parse(words[2]) : 1;
					frames_left = held_frames + 1;
					break;
				case "text":
					pending_text = line.Length > 5 ? line.Substring(5) : "";
					Finish_Dialog();
					break;
				default:
					throw new FormatException("unknown input command: " + line);
			}
		}

		private static void Finish_Dialog()
		{
			if (pending_text != null && open_dialog != null && open_dialog.State == CommonDialogState.Running)
			{
				open_dialog.Finish(pending_text);
				open_dialog = null;
				pending_text = null;
			}
		}

		private static GamePadButtons Button(string name)
		{
			switch (name)
			{
				case "left": return GamePadButtons.Left;
				case "right": return GamePadButtons.Right;
				case "up": return GamePadButtons.Up;
				case "down": return GamePadButtons.Down;
				case "l": return GamePadButtons.L;
				case "r": return GamePadButtons.R;
				case "cross": return GamePadButtons.Cross;
				case "circle": return GamePadButtons.Circle;
				case "triangle": return GamePadButtons.Triangle;
				case "square": return GamePadButtons.Square;
				case "start": return GamePadButtons.Start;
				case "select": return GamePadButtons.Select;
				case "back": return GamePadButtons.Back;
				case "enter": return GamePadButtons.Enter;
			}
			throw new FormatException("unknown button: " + name);
		}
	}
}
