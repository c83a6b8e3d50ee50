/*
 * Singleton that owns the online session: the server prefix, this device's ID and ban flag, retry
 * settings, and the first error recorded. Open must be called first. It loads the saved ID, then
 * either requests a new one or signs in with it. The worker ignores ticks until opened is set. The
 * game then calls tick each frame to drive the SingleThreadWorker, and processTransaction places
 * transactions on its queue.
 */
using System;
using System.Diagnostics;

namespace Online
{
	public class TheOnline
	{
		private const int THREAD_FREQUENCY = 30;

		public static readonly bool DISABLED;

		static TheOnline s_instance = null;
		/// <summary>
		/// Creates the single instance lazily. The lock on the type object makes creation happen
		/// only once, even when the Worker thread and the game thread ask for it at the same
		/// moment.
		/// </summary>
		public static TheOnline instance
		{
			get 
			{
				lock(typeof(TheOnline))
				{
					if( s_instance == null )
						s_instance = new TheOnline();
					return s_instance;
				}
			}
		}

		public static void Open( string serverPrefix )
		{
			instance.serverPrefix = serverPrefix;
			// The saved ID must be loaded before the emptiness test below. opened is set before
			// any transaction is issued because SingleThreadWorker.Tick returns early until it is
			// true.
			instance.load_deviceid();
			instance.m_opened = true;

			if( String.IsNullOrEmpty( instance.m_deviceID ) )
			{
				// If the device has no device ID then fetch one, we issue the query here but the
				// response will be handled by SaveDeviceID
				instance.fetch_deviceid();
			}
			else
			{
				// test out existing device ID, we need to grab any ban status
				instance.test_deviceid( instance.m_deviceID );
			}
		}

		public void Term()
		{
			m_worker.Term();
		}

		public string serverPrefix { get{ return m_serverPrefix; } set{ m_serverPrefix = value; } }
		public string deviceID { get{ return m_deviceID; } }
		public int maxRetries { get{ return m_maxRetries; } set{ m_maxRetries = value; } }
		public float retryPause{ get{ return m_retryPause; } set{ m_retryPause = value; } }
		public bool banned { get{ return m_banned; } }
		public bool opened { get{ return m_opened; } }

		/// <summary>
		/// The worker is ticked only when the previous call came less than 100 ms ago. A longer gap
		/// starts a pause of 60 calls: a call 250 ms after the last sets m_sanityTicks to 60, and
		/// the next 60 calls count it down to 0 without ticking. The call after that ticks again if
		/// its own gap is short.
		/// </summary>
		public void tick()
		{
            long currentTick = m_tickWatch.ElapsedMilliseconds;
            long deltaTick = currentTick - m_lastTick;
            m_lastTick = currentTick;

            const long TICK_VALID_TIME_MS = 100;

            if (deltaTick < TICK_VALID_TIME_MS && m_sanityTicks == 0)
            {
                m_worker.Tick();
                return;
            }

            const int SANITY_PAUSE_RESET_FRAMES = 60; // 1 second at 60fps
                                                
            if (m_sanityTicks > 0)
            {
                --m_sanityTicks;
            }
            else
            {
                Console.WriteLine("Sanity Pause");
                m_sanityTicks = SANITY_PAUSE_RESET_FRAMES;
            }
		}

		public void ReplaceDeviceID()
		{
			// The reply is stored by SaveDeviceID, the same handler a first-time fetch uses.
			ReplaceDeviceID transaction = new ReplaceDeviceID();
			transaction.OnCompleteEvent += new EventHandler(SaveDeviceID);
			transaction.process();
		}

		internal void processTransaction( Transaction transaction )
		{
			processTransaction( transaction, 0.0f );
		}

		/// <summary>
		/// Removing first means a transaction is never queued twice; if it is already in flight, it
		/// is aborted and the worker issues the next one. A delay such as 0.5 makes it due half a
		/// second from now, and zero queues it at once.
		/// </summary>
		internal void processTransaction( Transaction transaction, float seconds )
		{
			m_worker.Remove( transaction );
			if( seconds != 0.0f )
			{
				DateTime timepoint = DateTime.Now;
				timepoint = timepoint.AddSeconds( seconds );
				m_worker.Delay( transaction, timepoint );
			}
			else
			{
				m_worker.Add( transaction );
			}
		}

		internal void removeTransaction( Transaction transaction )
		{
			m_worker.Remove( transaction );
		}

		public Errors lastError{ get{ return m_lastError; } }
		public string lastErrorString{ get{ return m_errMessage; } }
		/// <summary>
		/// Only the code is cleared; lastErrorString keeps the old message until the next error is
		/// recorded.
		/// </summary>
		public void resetError()
		{
			m_lastError = Errors.OK;
		}

		private string m_serverPrefix;
		private string m_deviceID = String.Empty;
		private bool m_banned = false;
		private bool m_opened = false;

		private Errors m_lastError = Errors.OK;

		private int m_sanityTicks = 0;

		private int m_maxRetries = 3;
		/// <summary>
		/// The worker waits this many seconds before reissuing a transaction that asks for a retry,
		/// a quarter second by default.
		/// </summary>
		private float m_retryPause = 0.25f;

		private string m_errMessage = String.Empty;

		private long m_lastTick = 0;
		private Stopwatch m_tickWatch = new Stopwatch();

		private readonly SingleThreadWorker m_worker = new SingleThreadWorker();

		// SignIn object
		GetNewDeviceID m_getNewDeviceID = null;
		SignIn m_signIn = null;

		TheOnline()
		{
			m_tickWatch.Start();
			m_lastTick = m_tickWatch.ElapsedMilliseconds;
	   	}

		/// <summary>
		/// Keeps only the first failure: while m_lastError is not OK, later errors are dropped, and
		/// an OK code never overwrites anything. If TIMEOUT is recorded and then BANNED arrives,
		/// lastError stays TIMEOUT until resetError.
		/// </summary>
		internal void setLastError( Errors errCode, string errMessage )
		{
			if ( m_lastError == Errors.OK && errCode != Errors.OK )
			{
				m_lastError = errCode;
				m_errMessage = errMessage;
			}
	   	}

		/// <summary>
		/// When no file could be read, the ID stays empty. A file without a deviceID element yields
		/// null, which Open's IsNullOrEmpty test also treats as no ID.
		/// </summary>
		private void load_deviceid( )
		{
			Settings.SaveData deviceID = Settings.ReadXml();
			if( deviceID != null )
				m_deviceID = deviceID.deviceID;
		}

		private void fetch_deviceid( )
		{
			// The field blocks a second fetch while one is outstanding; SaveDeviceID clears it
			// when the reply is handled.
			if( m_getNewDeviceID == null )
			{
				m_getNewDeviceID = new GetNewDeviceID();
				m_getNewDeviceID.OnCompleteEvent += new EventHandler( SaveDeviceID );
				m_getNewDeviceID.process();
			}
		}
		/// <summary>
		/// Completion handler for GetNewDeviceID and its ReplaceDeviceID subclass. On success the
		/// new ID is written to disk before it becomes current. On failure the old ID stays, and
		/// the last error is cleared so later transactions can record their own.
		/// </summary>
		static void SaveDeviceID( object caller, EventArgs args )
		{
			GetNewDeviceID transaction = ((GetNewDeviceID)caller);
			if( transaction.succeeded )
			{
				string newDeviceID = transaction.deviceID;
				Settings.WriteXml( newDeviceID );
				instance.m_deviceID = newDeviceID;
			}
			else
			{
				instance.resetError();
			}

			instance.m_getNewDeviceID = null;	// let go of transaction
		}

		private void test_deviceid( string deviceID )
		{
			// This is the same single-outstanding guard as in fetch_deviceid; CheckSignIn clears
			// it on success or on an invalid-device reply.
			if( m_signIn == null )
			{
				m_signIn = new SignIn( deviceID );
				m_signIn.OnCompleteEvent += new EventHandler( CheckSignIn );
				m_signIn.process();
			}
		}

		/// <summary>
		/// Only an INVALID_DEVICEID reply discards the ID, both in memory and on disk. In that case
		/// m_signIn is cleared before a fresh fetch starts. Any other failure keeps the ID and the
		/// previous ban flag. On success the ban flag is taken from the reply.
		/// </summary>
		static void CheckSignIn( object caller, EventArgs args )
		{
			SignIn transaction = ((SignIn)caller);
            if (!transaction.succeeded)
            {
                if (transaction.invalidDevice)
                {
                    // deviceID sent was not recognised - get new one (this is the only site a real deviceID may be removed...
                    instance.m_deviceID = "";
                    instance.m_banned = false;
                    Settings.WriteXml("");
                    instance.m_signIn = null;
                    instance.fetch_deviceid();
                }
                else
                {
                    Console.WriteLine("abandon retry");
                }
                // Any other error we just have to log it, we need to clear the error so that any
                // other transactions don't fail, signin failed is merely informational
                instance.resetError();
                return;
            }

            // worked may be banned...
            instance.m_banned = transaction.banned;
			instance.m_signIn = null;
		}
	}

}
