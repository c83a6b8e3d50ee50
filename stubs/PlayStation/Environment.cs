// Stand-in for the PlayStation Mobile runtime (not Sony's SDK): Sce.PlayStation.Core.Environment.
// Open() leaves a TextInputDialog running; the input stand-in's next "text" line finishes it with
// OK and that text. Shell.Execute of a browser action writes "browser: <url>".
using System;
using Sce.PlayStation.Core.Input;

namespace Sce.PlayStation.Core.Environment
{
	public static class SystemEvents
	{
		public static void CheckEvents()
		{
		}
	}

	public enum CommonDialogState
	{
		None,
		Running,
		Finished
	}

	public enum CommonDialogResult
	{
		OK,
		Canceled,
		Aborted
	}

	public enum TextInputMode
	{
		Default,
		Password
	}

	public class TextInputDialog : IDisposable
	{
		public CommonDialogState State { get; private set; }
		public CommonDialogResult Result { get; private set; }
		public TextInputMode Mode { get; set; }
		public string Text { get; set; }

		public void Open()
		{
			State = CommonDialogState.Running;
			ScriptedInput.open_dialog = this;
		}

		internal void Finish(string text)
		{
			Text = text;
			Result = CommonDialogResult.OK;
			State = CommonDialogState.Finished;
		}

		public void Dispose()
		{
			if (ScriptedInput.open_dialog == this)
				ScriptedInput.open_dialog = null;
		}
	}

	public static class Shell
	{
		public struct Action
		{
			public string Url;

			public static Action BrowserAction(string url)
			{
				return new Action { Url = url };
			}
		}

		public static void Execute(ref Action action)
		{
			Console.WriteLine("browser: " + action.Url);
		}
	}
}
