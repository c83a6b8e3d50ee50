/*
 * Runs one HTTP request to the server prefix plus a service path and query string, reads the body
 * asynchronously as UTF-8 text, and tracks the outcome in a state machine. issue() starts the
 * request; transaction_completed checks the status and begins chunked reads; read_complete appends
 * each chunk until end of stream and then sets CONCLUDED. Each asynchronous step registers its own
 * 20-second thread-pool wait that aborts the request or closes the stream and reports TIMEOUT.
 * Every failure goes through handleError, which picks CONCLUDED_RETRY or CONCLUDED_ERROR.
 * HandleConcluded and HandleComplete then move the state on and fire the events.
 */
using System;
using System.Text;
using System.IO;
using System.Net;

using System.Threading;


namespace Online
{
    public abstract class Transaction
    {
		//========================================================================

		public enum State
		{
			/// <summary>
			/// Member order matters: issued, concluded and completed compare with &gt;=. So ISSUED
			/// through ERROR count as issued, CONCLUDED through ERROR as concluded, and only
			/// COMPLETE and ERROR as completed. RETRY sits below ISSUED so that issue() accepts a
			/// retried transaction again.
			/// </summary>
			INITIALISED,
            RETRY,            // Initiated Requested a retry, to be issued after period of waiting.

			ISSUED,
			READING,
			CONCLUDED,			// Success its now successfully concluded, will move to COMPLETE
			CONCLUDED_ERROR,    // Conclude with an error, on concluding will move to ERROR
			CONCLUDED_RETRY,	// Conclude requesting a retry, will move to RETRY
			COMPLETE,		// Transaction completed
			ERROR 			// Transaction completed with error
		};

		//========================================================================
		private const int MAX_READ_SIZE = 1024;
		/// <summary>
		/// Applies to each step separately: the wait for the response and every single read get a
		/// fresh 20000 ms each.
		/// </summary>
		private const int TRANSACTION_TIMEOUT_MS = 20000;

		//========================================================================

		
		private State 			m_state = State.INITIALISED;
		/// <summary>
		/// Reused by every read, which works because only one BeginRead is outstanding at a time.
		/// </summary>
		private byte[]         	m_readBuffer = new byte[MAX_READ_SIZE];
		private string          m_responseString = string.Empty;
		/// <summary>
		/// Keeps partial multi-byte sequences between chunks; issue() resets it so one attempt's
		/// leftovers never reach the next.
		/// </summary>
		private Decoder         m_decoder = Encoding.UTF8.GetDecoder();
		/// <summary>
		/// Counts retryable errors across all attempts of this transaction; issue() does not reset
		/// it, so the limit in handleError applies to the whole transaction.
		/// </summary>
		private int             m_retries = 0;

		//========================================================================
		// Constructor
		public Transaction()
		{
		}

		//========================================================================
		// Destructor
		~Transaction()
		{
		}

		//========================================================================
		// Public methods
	
		public bool completed
		{
			get
			{
				return m_state >= State.COMPLETE;
			}
		}

		public bool succeeded
		{
			get
			{
				// While CONCLUDED is not yet moved on by HandleConcluded this returns false, and
				// in RETRY it throws because RETRY ranks below CONCLUDED.
				if (!concluded)
				{
					throw new Exception("Succeeded tested before transaction concluded");
				}

				return m_state == State.COMPLETE;
			}
		}

		public string responseString
		{
			get
			{
				// Also readable in the error states, where it holds whatever part of the body
				// arrived, possibly nothing.
				if (!concluded)
				{
					throw new Exception("Attempt to read reponse before it's concluded");
				}

				return m_responseString;
			}
		}

		private WebClient m_client = null;

		public event EventHandler OnCompleteEvent;
		public event EventHandler OnErrorEvent;
		public event EventHandler OnSuccessEvent;

		public virtual void process()
		{
			TheOnline.instance.processTransaction(this);
		}

        internal void retry(float seconds)
        {
            // Removes then re-queues with a delay; RETRY lets issue() accept the transaction again
            // and keeps needRetry true.
            TheOnline.instance.removeTransaction(this);
            TheOnline.instance.processTransaction(this, seconds);
            m_state = State.RETRY;
        }

		public void abort()
		{
			TheOnline.instance.removeTransaction(this);
		}

		private Errors m_error = Errors.OK;

        internal bool concluded
        {
            get
            {
                return m_state >= State.CONCLUDED;
            }
        }

        internal bool needRetry
        {
            get
            {
                // True both before HandleConcluded runs (CONCLUDED_RETRY) and after it (RETRY).
                return m_state == State.CONCLUDED_RETRY || m_state == State.RETRY;
            }

        }

		/// <summary>
		/// Subclasses give the path appended to the server prefix and the query string; issue()
		/// inserts the '?' between them.
		/// </summary>
		protected abstract string service { get; }
		protected abstract string postVars { get; }
		protected abstract void OnConcluded();

		//========================================================================
		// Internal methods

		internal void HandleComplete()
		{
			// Always fire the OnCompleteEvent
			if (OnCompleteEvent != null)
			{
				OnCompleteEvent(this, EventArgs.Empty);
			}

			// Fire the OnError, if the transaction has an error, 
			// else fire the OnSuccess, if the transaction is completed
			if (errorCode == Errors.OK && OnSuccessEvent != null)
			{
				OnSuccessEvent(this, EventArgs.Empty);
			}
			
			// Success and error depend only on errorCode, so at most one of them fires after
			// OnCompleteEvent.
			if (errorCode != Errors.OK && OnErrorEvent != null )
			{
				OnErrorEvent(this, EventArgs.Empty);
			}
		}
		
		internal void HandleConcluded()
		{
			// OnConcluded runs only on success and before the switch, which re-reads the state. If
			// it calls handleError, for example on a bad body, the switch sees CONCLUDED_ERROR or
			// CONCLUDED_RETRY and moves to ERROR or RETRY instead of COMPLETE.
			if (m_state == State.CONCLUDED)
			{
				OnConcluded();
			}

			// Then move to the relevant state
			switch (m_state)
			{
				default:
					break;

				case State.CONCLUDED:
					m_state = State.COMPLETE;
					break;

				case State.CONCLUDED_ERROR:
					m_state = State.ERROR;
					break;

				case State.CONCLUDED_RETRY:
					m_state = State.RETRY;
					break;
			}
		}
		
		public Errors errorCode
		{
			get 
			{ 
				return m_error;
			}
		}

		internal bool issued
		{
			get
			{
				return m_state >= State.ISSUED;
			}
		}

		internal void issue()
		{
			// Clears the previous attempt's error and response so a retry starts clean.
			m_error = Errors.OK;
			m_responseString = string.Empty;
			m_decoder.Reset();

			// DISABLED is one of the codes handleError never retries.
			if (TheOnline.DISABLED)
			{
                handleError(Errors.DISABLED, "Online Disabled");
				return;
			}

			// Thrown to the caller rather than reported through handleError, so it neither counts
			// as a retry nor sets an error state.
			if (string.IsNullOrEmpty(TheOnline.instance.serverPrefix))
			{
				throw new InvalidOperationException("Attempt to issue a transaction, before the server's open");
			}

			// INITIALISED and RETRY pass; any later state means an attempt is already under way or
			// finished.
			if (issued)
			{
				throw new InvalidOperationException("Attempt to issue a transaction that is alrady issued");
			}

			try
			{
				// Leaves RETRY, where a late error of the previous attempt is ignored, so that an
				// error of this attempt counts.
				m_state = State.INITIALISED;
				Console.WriteLine(string.Format("Issue: {0} '{1}'", this.GetType().Name, service+"?"+postVars));

				string url = TheOnline.instance.serverPrefix + service + "?" + postVars;

				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
				request.KeepAlive = false;
				// Set before the request starts, since its callback may run at once on another
				// thread and move the state on.
				m_state = State.ISSUED;
				IAsyncResult result = request.BeginGetResponse(
						new AsyncCallback(transaction_completed), 
						request);

				// executeOnlyOnce is true. When the response arrives first, the callback runs once
				// with timedOut false and does nothing.
				ThreadPool.RegisterWaitForSingleObject(
					result.AsyncWaitHandle, 
					new WaitOrTimerCallback(request_timeout_callback),
					request,
					TRANSACTION_TIMEOUT_MS,
					true);
			}
			catch(Exception e)
			{
                // Failures while building or starting the request, such as a malformed URL, become
                // UNKNOWN and so are retried.
                handleError(Errors.UNKNOWN, string.Format("Exception {1} Occurred in Transaction.issue.  Message {0}", e.Message, e.ToString()));
			}
		}

		internal void do_abort()
		{
		}

		//========================================================================
		// Private methods

		private void transaction_completed(IAsyncResult ar)
		{
			HttpWebRequest request = (HttpWebRequest)ar.AsyncState;

			try
			{
                HttpWebResponse response = (HttpWebResponse)request.EndGetResponse(ar);

                // EndGetResponse throws WebException for error statuses, which the catch below
                // turns into UNKNOWN. This check turns any other non-200 status, such as 204, into
                // HTTP_ERROR.
                if (response.StatusCode != HttpStatusCode.OK)
                {
					response.Close();
					handleError(Errors.HTTP_ERROR, string.Format("Server returned: {0}", response.StatusCode.ToString()));
					return;
				}

                Stream stream = response.GetResponseStream();
				// Set before the read starts for the same reason ISSUED is set before
				// BeginGetResponse: the read callback may run at once on another thread.
				m_state = State.READING;
				IAsyncResult result = stream.BeginRead(
						m_readBuffer, 
						0, 
						MAX_READ_SIZE,
						new AsyncCallback(read_complete), 
						stream);

				ThreadPool.RegisterWaitForSingleObject(
					result.AsyncWaitHandle, 
					new WaitOrTimerCallback(stream_timeout_callback),
					stream,
					TRANSACTION_TIMEOUT_MS,
					true);
            }
			catch (WebException e)
			{
                handleError(Errors.UNKNOWN, string.Format("WebException Occurred in on_transaction_completed.  Message {0}, Status {1}", e.Message, e.Status));
			}
			catch(Exception e)
			{
                handleError(Errors.UNKNOWN, string.Format("Exception {1} Occurred in on_transaction_completed.  Message {0}", e.Message, e.ToString()));
			}
		}


		private void read_complete(IAsyncResult ar)
		{
			Stream stream = (Stream)ar.AsyncState;

			try
			{
				int numRead = stream.EndRead(ar);

				// A read of zero bytes marks end of stream.
				if ( numRead > 0)
				{
					// Chunks of up to 1024 bytes are appended as they arrive, decoded as UTF-8;
					// the decoder keeps a character split between two chunks for the next one.
					char[] chars = new char[m_decoder.GetCharCount(m_readBuffer, 0, numRead)];
					m_decoder.GetChars(m_readBuffer, 0, numRead, chars, 0);
					m_responseString += new string(chars);

					IAsyncResult result = stream.BeginRead(
							m_readBuffer, 
							0, 
							MAX_READ_SIZE,
							new AsyncCallback(read_complete),
							stream);

				// A fresh timeout per chunk: a 2500-byte body needs at least three reads plus the
				// final zero-byte read, each with its own 20 seconds.
				ThreadPool.RegisterWaitForSingleObject(
					result.AsyncWaitHandle, 
					new WaitOrTimerCallback(stream_timeout_callback),
					stream,
					TRANSACTION_TIMEOUT_MS,
					true);
                }
                else
                {
                    stream.Close();

                    // CONCLUDED is reached only here, after the whole body has been read.
                    m_state = State.CONCLUDED;

                    Console.WriteLine(string.Format("Concluded: {0} '{1}'", this.GetType().Name, service + "?" + postVars));
                }
			}
			catch(Exception e)
			{
                if (e is WebException)
                {
                    WebException w = (WebException)e;
                    handleError(Errors.UNKNOWN, string.Format("WebException Occurred in on_read_complete.  Message {0}, Status {1}", w.Message, w.Status));
                }
                else 
                {
                    handleError(Errors.UNKNOWN, string.Format("Exception {1} Occurred in on_read_complete.  Message {0}", e.Message, e.ToString()));
                }

                // Closed on any read failure, including the one caused by stream_timeout_callback
                // closing it, whose error handleError then ignores.
                stream.Close();
			}
		}

		private void request_timeout_callback( object state, bool timedOut )
		{
			if (timedOut) 
			{
				HttpWebRequest request = (HttpWebRequest)state;

				if (request != null)
				{
					// Aborting makes the pending EndGetResponse throw, so transaction_completed
					// reports a second error, which handleError ignores.
					request.Abort();
				}

                handleError(Errors.TIMEOUT, "Timed out waiting for response");
			}
		}

		private void stream_timeout_callback( object state, bool timedOut )
		{
			if (timedOut) 
			{
				Stream stream = (Stream)state;

				if (stream != null)
				{
					// Closing makes the pending EndRead throw in read_complete, a later error that
					// handleError ignores.
					stream.Close();
				}

				handleError(Errors.TIMEOUT, "Timed out waiting for stream");
			}
		}
    
		protected void handleError(Errors errCode, String message)
		{
			{
				// Only the first error of an attempt counts. Later ones, such as a timeout
				// followed by the exception it causes, neither bump the retry count nor overwrite
				// the error, even once the worker has moved the state on to ERROR or RETRY.
				if (m_state != State.CONCLUDED_ERROR && m_state != State.CONCLUDED_RETRY && m_state != State.ERROR && m_state != State.RETRY)
				{
					m_error = errCode; 

	                Console.WriteLine(string.Format("Transaction Error: {0} '{1}' - {2} - {3}\n", 
	                    this.GetType().Name, service + "?" + postVars, errCode.ToString(), message));

					bool shouldRetry = true;
					// These codes are never retried; every other code is retried until the limit.
					switch (errCode)
					{
						case Errors.PROFANITY_DETECTED:
						case Errors.DISABLED:
						case Errors.BANNED:
						case Errors.NOT_FOUND:
						case Errors.INVALID_DEVICEID:
							shouldRetry = false;
							break;
					}

					if (shouldRetry)
					{
                        this.m_retries++;

                        // With maxRetries 3: the first error makes m_retries 1 and retries, the
                        // second makes it 2 and retries, the third makes it 3 and concludes with
                        // error, so three attempts in all. A limit of 0 or 1 allows no retry.
                        if (this.m_retries >= TheOnline.instance.maxRetries)
                        {
                            shouldRetry = false;
                        }

						if (shouldRetry)
						{
                            Console.Write(string.Format("Retrying Transaction: {0}\n", this.m_retries));
						}
					}

					if (shouldRetry)
					{
						m_state = State.CONCLUDED_RETRY;
					}
					else
					{
						// Only final errors reach TheOnline's last error; errors that lead to a
						// retry do not.
						TheOnline.instance.setLastError(errCode, message);
						m_state = State.CONCLUDED_ERROR;
					}
				}
				else
				{
	                Console.WriteLine(string.Format("Transaction Error (ignored): {0} '{1}' - {2} - {3}\n", 
	                    this.GetType().Name, service + "?" + postVars, errCode.ToString(), message));
				}
			}
		}

	}
}
