/*
 * Loads a fixed set of 31 sound effects and keeps one player per effect, indexed by the SOUND_
 * constants, plus a single looping background tune. Init must run before Play or Cancel, and
 * Music_Load before Startup_Screen. The other Music_ methods do nothing until a tune is loaded,
 * because last_tune stays -1 until then. Volumes are given on a 0 to 128 scale and divided by 128
 * before use.
 */
using Sce.PlayStation.Core.Audio;

namespace First
{
	public class Sounds
	{
    /// <summary>
    /// Indexes into sounds and sound_player; each must be below MAX_SOUNDS.
    /// </summary>
    public const int  SOUND_MENU_MOVE          = 0;
    public const int  SOUND_MENU_CLICK         = 1;
    public const int  SOUND_TROPHY             = 2;
    public const int  SOUND_FAIL               = 3;
    public const int  SOUND_WIN                = 4;
    public const int  SOUND_HIGH               = 5; 
    public const int  SOUND_LOW                = 6; 
    public const int  SOUND_BUTTON_ACTION      = 7;
    public const int  SOUND_BUTTON_CANCEL      = 8;
    public const int  SOUND_BUTTON_DISABLED    = 9;
		
    public const int  SOUND_GAUGE_EXPLODED   = 10;
    public const int  SOUND_GAUGE_IN_THRESHOLD = 11;
    public const int  SOUND_GAUGE_OUT_THRESHOLD = 12;
    public const int  SOUND_POD_TIME_DEPLETED = 13;
    public const int  SOUND_SELECT_GAUGE = 14;
    public const int  SOUND_SELECT_POD = 15;
    public const int  SOUND_SELECT_POD_NUMBER = 16;
    public const int  SOUND_SELECT_POD_SPECIAL = 17;
    public const int  SOUND_START_NOTE = 18;
    public const int  SOUND_POD_APPEARS = 19;
    public const int  SOUND_SELECT_BAD = 20;

    public const int  SOUND_GAUGE_DECREASE = 21;
    public const int  SOUND_GAUGE_DRAIN = 22;
    public const int  SOUND_NEW_BEST_TIME = 23;
    public const int  SOUND_BEEP_ARROWS = 24;
    public const int  SOUND_BEEP_BAD = 25;

    public const int  SOUND_BEEP_NUMBERS = 26;
    public const int  SOUND_BEEP_PAIRS = 27;
    public const int  SOUND_BEEP_SEQUENCE = 28;

    public const int  SOUND_WIND_UP = 29;
    public const int  SOUND_WIND_DOWN = 30;
		
		private const int  MAX_SOUNDS          = 31;
		
		Bgm bgm;

    public BgmPlayer bgm_player;

    Sound[] sounds = new Sound[MAX_SOUNDS];
      
    public SoundPlayer[] sound_player = new SoundPlayer[MAX_SOUNDS];
    
    public const int TUNE_0      	= 0;
    public const int TUNE_1      	= 1;
    public const int TUNE_2      	= 2;
    public const int TUNE_3      	= 3;
    
    /// <summary>
    /// Tune currently loaded, or -1 before the first Music_Load; it guards the Music_ methods.
    /// </summary>
    private int last_tune = -1;
    
    /// <summary>
    /// True only until the first Music_Load, which loads its tune silently without playing it.
    /// </summary>
    private bool loading = true;

    public Sounds()
    {
  	}

    public void Init()
    {
      sounds[SOUND_MENU_MOVE]               =   new Sound("/Application/sound/menu_move.wav");
      sounds[SOUND_MENU_CLICK]              =   new Sound("/Application/sound/menu_click.wav");
      sounds[SOUND_TROPHY]                  =   new Sound("/Application/sound/trophy.wav");
      sounds[SOUND_FAIL]                    =   new Sound("/Application/sound/fail.wav");
      sounds[SOUND_WIN]                     =   new Sound("/Application/sound/powerstation_grow.wav");
      sounds[SOUND_HIGH]                    =   new Sound("/Application/sound/high.wav");
      sounds[SOUND_LOW]                     =   new Sound("/Application/sound/low.wav");
      sounds[SOUND_BUTTON_ACTION]           =   new Sound("/Application/sound/button_action.wav");
      sounds[SOUND_BUTTON_CANCEL]           =   new Sound("/Application/sound/button_cancel.wav");
      sounds[SOUND_BUTTON_DISABLED]         =   new Sound("/Application/sound/button_disabled.wav");
      sounds[SOUND_GAUGE_EXPLODED]          =   new Sound("/Application/sound/gauge_exploded.wav");
      sounds[SOUND_GAUGE_IN_THRESHOLD]      =   new Sound("/Application/sound/gauge_in_threshold.wav");
      sounds[SOUND_GAUGE_OUT_THRESHOLD]     =   new Sound("/Application/sound/gauge_out_threshold.wav");
      sounds[SOUND_POD_TIME_DEPLETED]       =   new Sound("/Application/sound/pod_time_depleted.wav");
      sounds[SOUND_SELECT_GAUGE]            =   new Sound("/Application/sound/select_gauge.wav");
      sounds[SOUND_SELECT_POD]              =   new Sound("/Application/sound/select_pod.wav");
      sounds[SOUND_SELECT_POD_NUMBER]       =   new Sound("/Application/sound/select_pod_number.wav");
      sounds[SOUND_SELECT_POD_SPECIAL]      =   new Sound("/Application/sound/select_pod_special.wav");
      sounds[SOUND_START_NOTE]              =   new Sound("/Application/sound/start_note.wav");
      sounds[SOUND_POD_APPEARS]             =   new Sound("/Application/sound/pod_appears.wav");
      sounds[SOUND_SELECT_BAD]              =   new Sound("/Application/sound/select_bad.wav");
      sounds[SOUND_GAUGE_DECREASE]          =   new Sound("/Application/sound/gauge_decrease.wav");
      sounds[SOUND_GAUGE_DRAIN]             =   new Sound("/Application/sound/gauge_drain.wav");
      sounds[SOUND_NEW_BEST_TIME]           =   new Sound("/Application/sound/new_besttime.wav");
      sounds[SOUND_BEEP_ARROWS]             =   new Sound("/Application/sound/beep_arrows.wav");
      sounds[SOUND_BEEP_BAD]                =   new Sound("/Application/sound/beep_bad.wav");
      sounds[SOUND_BEEP_NUMBERS]            =   new Sound("/Application/sound/beep_numbers.wav");
      sounds[SOUND_BEEP_PAIRS]              =   new Sound("/Application/sound/beep_pairs.wav");
      sounds[SOUND_BEEP_SEQUENCE]           =   new Sound("/Application/sound/beep_seq.wav");
      sounds[SOUND_WIND_UP]                 =   new Sound("/Application/sound/wind_up.wav");
      sounds[SOUND_WIND_DOWN]               =   new Sound("/Application/sound/wind_down.wav");

      for (int lp=0;lp<MAX_SOUNDS;lp++)
      {
				// Each effect gets its own player, which Play and Cancel address by the same
				// index.
				sound_player[lp]  	= 	sounds[lp].CreatePlayer();
			}
		}

    /// <summary>
    /// A volume of 64 gives 0.5. Pan is passed through unchanged, and Loop is cleared on each call.
    /// </summary>
    public void Play(int sound, float volume, float pan)
    {
      sound_player[sound].Volume 	= 	volume/128.0f;
      sound_player[sound].Pan		= 	pan;
      sound_player[sound].Loop		= 	false;

      sound_player[sound].Play();
    }

    public void Cancel(int sound)
    {
      // Stops only a player that is not already stopped.
      if (sound_player[sound].Status!=Sce.PlayStation.Core.Audio.SoundStatus.Stopped)
      {
				sound_player[sound].Stop();
			}
    }
    
    public void Music_Volume(int volume)
    {
    	if (last_tune==-1) return;
    	
    	bgm_player.Volume = (float)volume/128.0f;
    }

    public void Music_Play()
    {
    	if (last_tune==-1) return;

    	bgm_player.Play();
    }

    public void Music_Stop()
    {
    	if (last_tune==-1) return;

    	bgm_player.Stop();
    }

    public void Music_Pause()
    {
    	if (last_tune==-1) return;

    	bgm_player.Pause();
    }

    public void Music_Resume()
    {
    	if (last_tune==-1) return;

    	bgm_player.Resume();
    }

    /// <summary>
    /// Keeps a tune playing undisturbed when the same tune is asked for and its player is not
    /// stopped; a stopped tune of the same number is loaded again from file.
    /// </summary>
    public void Music_Load(int tune)
    {
      if (last_tune==tune)
      {
        if (bgm_player.Status!=BgmStatus.Stopped)
        {
          return;
        }
      }

    	// Releases the old tune's player and data before replacing them.
    	if (last_tune!=-1)
    	{
			  bgm_player.Dispose();		
    		bgm.Dispose();
    	}
    	
    	last_tune = tune;

			switch (tune)
			{
					case TUNE_0:
						{
              bgm = new Bgm("/Application/sound/tune_menu.mp3");
							break;
					  }

					case TUNE_1:
						{
              bgm = new Bgm("/Application/sound/tune1.mp3");
				      break;
						}
						
					case TUNE_2:
						{
              bgm = new Bgm("/Application/sound/tune2.mp3");
							break;
						}
						
					case TUNE_3:
						{
              bgm = new Bgm("/Application/sound/tune3.mp3");
							break;
						}

          // Tune 4 has no named constant.
          case 4:
            {
              bgm = new Bgm("/Application/sound/tune4.mp3");
              break;
            }

			}
			
			bgm_player  = bgm.CreatePlayer();
			bgm_player.Loop = true;

			// Starts silent. The very first load returns here without playing, while later loads
			// apply the saved music volume and play.
			bgm_player.Volume = 0.0f;
			
			if (loading)
			{
				loading = false;
				return;
			}

			bgm_player.Volume = (float)Scores.music/128.0f;
			
			bgm_player.Play ();
    }
    
    /// <summary>
    /// Plays the tune from an earlier Music_Load unless the music volume is 0. That load must
    /// already have happened, because bgm_player is used here without the last_tune check.
    /// </summary>
    public void Startup_Screen()
    {
      if (Scores.music==0) return;

      bgm_player.Volume = (float)Scores.music / 128.0f;
      bgm_player.Play();
    }

    /// <summary>
    /// Releases the tune, if one is loaded, then every effect's player and sound.
    /// </summary>
    public void Terminate()
    {
    	if (last_tune!=-1)
    	{
			  bgm_player.Dispose();		
    		bgm.Dispose();
    	}

  	  for (int lp=0;lp<MAX_SOUNDS;lp++)
  	  {
				sound_player[lp].Dispose();		
				sounds[lp].Dispose();
			}
    }
	}
}
