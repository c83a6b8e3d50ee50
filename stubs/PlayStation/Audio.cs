// Stand-in for the PlayStation Mobile runtime (not Sony's SDK): Sce.PlayStation.Core.Audio.
// Nothing is played; players keep the volume, loop and status that they were given. The
// constructors open their file and throw FileNotFoundException when it is missing.
using System;
using System.IO;

namespace Sce.PlayStation.Core.Audio
{
	public enum SoundStatus
	{
		Stopped,
		Playing
	}

	public enum BgmStatus
	{
		Stopped,
		Playing,
		Paused
	}

	public class Sound : IDisposable
	{
		public Sound(string filename)
		{
			if (!File.Exists(filename))
				throw new FileNotFoundException("sound not found", filename);
		}

		public SoundPlayer CreatePlayer()
		{
			return new SoundPlayer();
		}

		public void Dispose()
		{
		}
	}

	public class SoundPlayer : IDisposable
	{
		public float Volume { get; set; }
		public float Pan { get; set; }
		public bool Loop { get; set; }
		public SoundStatus Status { get; private set; }

		public void Play()
		{
			Status = SoundStatus.Playing;
		}

		public void Stop()
		{
			Status = SoundStatus.Stopped;
		}

		public void Dispose()
		{
			Status = SoundStatus.Stopped;
		}
	}

	public class Bgm : IDisposable
	{
		public Bgm(string filename)
		{
			if (!File.Exists(filename))
				throw new FileNotFoundException("music not found", filename);
		}

		public BgmPlayer CreatePlayer()
		{
			return new BgmPlayer();
		}

		public void Dispose()
		{
		}
	}

	public class BgmPlayer : IDisposable
	{
		public float Volume { get; set; }
		public bool Loop { get; set; }
		public BgmStatus Status { get; private set; }

		public void Play()
		{
			Status = BgmStatus.Playing;
		}

		public void Stop()
		{
			Status = BgmStatus.Stopped;
		}

		public void Pause()
		{
			if (Status == BgmStatus.Playing)
				Status = BgmStatus.Paused;
		}

		public void Resume()
		{
			if (Status == BgmStatus.Paused)
				Status = BgmStatus.Playing;
		}

		public void Dispose()
		{
			Status = BgmStatus.Stopped;
		}
	}
}
