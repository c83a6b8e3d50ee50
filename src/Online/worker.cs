/*
 * Runs transactions on a dedicated thread that wakes every 1000/frequency milliseconds. Under
 * m_workerLOCK it concludes finished transactions, promotes due delayed ones, and issues pending
 * ones while keeping at most MAX_TRANSACTIONS_IN_FLIGHT in flight. Completed transactions collect
 * in m_complete, and their handlers run only when some thread calls fireCallbacks, on that
 * caller's thread. Add, Delay and Remove can be called from any thread because every access to the
 * lists takes the same lock.
 */
using System;
using System.Threading;
using System.Runtime;
using System.Collections.Generic;

namespace Online
{
    internal class Worker
    {
        /// <summary>
        /// With one already issued and not completed, goFor in thread_main becomes 0 and nothing
        /// new is issued.
        /// </summary>
        const int MAX_TRANSACTIONS_IN_FLIGHT = 1;                                                       // specification calls for one at a time due to limitation in NODE

		private int m_threadPeriodMS;
		private Thread m_workerThread = null;
        private object m_workerLOCK = new object();
		private bool m_inUse = false;
			
		private List<Transaction> m_pending = new List<Transaction>();
        private List<Transaction> m_complete = new List<Transaction>();

        private struct Delayed
        {
            public readonly DateTime futureTime;
            public readonly Transaction transaction;
            public Delayed(DateTime futureTime, Transaction transaction)
            {
                this.futureTime = futureTime;
                this.transaction = transaction;
            }
        }

        class DelayedCompare : IComparer<Delayed>
        {
            public int Compare(Delayed lhs, Delayed rhs)
            {
                if (lhs.futureTime < rhs.futureTime)
                    return -1;

                if (lhs.futureTime > rhs.futureTime)
                    return 1;

                return 0;
            }
        }

        SortedList<Delayed, Transaction> m_delayed = new SortedList<Delayed, Transaction>(new DelayedCompare());

		/// <summary>
		/// Integer division sets the period: a frequency of 30 gives 33 ms. A frequency of 0 throws
		/// DivideByZeroException, and anything above 1000 gives 0 ms. The thread starts here and,
		/// as a foreground thread by default, keeps running until Term clears m_inUse.
		/// </summary>
		public Worker( int frequency )
		{
			m_threadPeriodMS = 1000/frequency;
	        m_inUse = true;
	        m_workerThread = new Thread( thread_main );
	        m_workerThread.Priority = ThreadPriority.AboveNormal;
			m_workerThread.Start();
		}

		// add single transaction 
        internal void Add( Transaction transaction )
        {
            lock ( m_workerLOCK )
            {
                m_pending.Add( transaction );
            }
        }

        // add delayed transaction
        internal void Delay(Transaction transaction, DateTime futureTime)
        {
            if (futureTime > DateTime.Now)
            {
                lock (m_workerLOCK)
                {
                    m_delayed.Add( new Delayed( futureTime, transaction ), transaction );
                }
            }
            else
            {
                Add(transaction);
            }
        }
        // remove transaction
        internal void Remove(Transaction transaction)
        {
            lock (m_workerLOCK)
            {                                   
                // Only a transaction that has been issued but not completed is aborted; others are
                // simply taken off the lists.
                if( transaction.issued && !transaction.completed )
                    transaction.do_abort();

                // remove from lists
                m_pending.Remove(transaction);
                m_complete.Remove(transaction);

                // find and remove from delayed
                remove_delayed(transaction);
            }
        }

        private void remove_delayed( Transaction transaction )
        {
            bool removing;
            do
            {
                removing = false;
                foreach (KeyValuePair<Delayed, Transaction> delayed in m_delayed)
                {
                    if (delayed.Value == transaction)
                    {
                        removing = true;
                        m_delayed.Remove(delayed.Key);                                                  // collection changed - try again
                        break;
                    }
                }
            }
            while (removing);
        }

        /// <summary>
        /// m_inUse is cleared before taking the lock, so the thread leaves its loop after its
        /// current pass and sleep, which Join then waits out. Delayed and completed transactions
        /// are left untouched.
        /// </summary>
        internal void Term()
        {
            m_inUse = false;
            lock (m_workerLOCK)
            {                                   
                foreach( var transaction in m_pending )
                {
                    transaction.do_abort();
                }
            }

            m_workerThread.Join();
        }

        /// <summary>
        /// Handlers run while the lock is held, so the worker thread waits until every handler has
        /// returned. A handler calling Add or Delay on this thread re-enters the lock without
        /// blocking.
        /// </summary>
        internal void fireCallbacks()
        {
            lock( m_workerLOCK )
            {
                foreach( var transaction in m_complete )
                {
					transaction.HandleComplete();
				}
                m_complete.Clear();
			}
        }

        /// <summary>
        /// Each pass first counts transactions still in flight, then handles concluded ones, then
        /// promotes due delayed ones, and finally issues new ones. The sleep falls outside the lock
        /// so other threads can take it between passes.
        /// </summary>
        void thread_main( )
		{
			while (m_inUse)
            {
                lock (m_workerLOCK)
                {					
                    // count the pending transactions to determine if any of the MAX_TRANSACTIONS_IN_FLIGHT
                    // is free
					int processing = 0;
                    foreach( var transaction in m_pending )
                    {
                        if ( transaction.issued && !transaction.completed )
                        {
                            ++processing;
                        }
                    }

                    // copy concluded transactions from pending
                    List<Transaction> concluded = new List<Transaction>();
                    foreach( var transaction in m_pending )
                    {
                        if ( transaction.concluded )
                        {
                            concluded.Add( transaction );
                        }
                    }
                    foreach (var transaction in concluded)
                    {
                        m_pending.Remove( transaction );
						transaction.HandleConcluded();

                        if( transaction.needRetry )
                        {
                            DateTime timepoint = DateTime.Now;
                            timepoint = timepoint.AddSeconds( TheOnline.instance.retryPause );
                            // Delay re-enters m_workerLOCK on the same thread, which C# lock
                            // allows. The retry becomes due retryPause seconds from now.
                            Delay( transaction, timepoint );
                        }
                        else
                        {
                            m_complete.Add(transaction);
                        }
                    }

                    update_delayed();

                    // take one pending transaction if it's unsent and we've got a free channel
                    int goFor = MAX_TRANSACTIONS_IN_FLIGHT - processing;
                    // Only the first goFor positions of m_pending are examined. With a limit of
                    // one, only the head can be issued, and only if it has not been issued yet.
                    for (int i = 0; i < goFor; i++)
                    {
                        if(  i >= m_pending.Count)
                        {
                            break;
                        }

                        if( !m_pending[i].issued )
                        {
							m_pending[i].issue();
                        }
                    }

				}

			    // sleep between runs of this job
				Thread.Sleep( m_threadPeriodMS );
			}
		}

        // NOTE - called while m_workerLOCK has been taken
        private void update_delayed()
        {
            // promote single delayed transactions with futureTime past
            DateTime now = DateTime.Now;

            bool promoting;
            do
            {
                promoting = false;
                foreach (KeyValuePair<Delayed, Transaction> delayed in m_delayed)
                {
                    if (delayed.Key.futureTime > now)
                        break;

                    Add(delayed.Value);
                    m_delayed.Remove(delayed.Key);                                                  // collection changed - try again
                    promoting = true;
                    break;
                }
            }
            while (promoting);
        }
	}

}
