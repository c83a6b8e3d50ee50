/*
 * Runs transactions one at a time on the caller's thread, driven by Tick from TheOnline.tick.
 * m_issued is the single in-flight transaction, m_queue holds ready ones in arrival order, and
 * m_delayed holds ones not yet due, sorted by due time. Each Tick finishes a concluded transaction
 * by either delaying it for a retry or firing its completion. It then issues the next one,
 * preferring a due delayed entry over the queue head.
 */
using System;
using System.Collections.Generic;


namespace Online
{

    public class SingleThreadWorker
    {
        public SingleThreadWorker()
        {
        }

		// add single transaction 
        internal void Add( Transaction transaction )
        {            
            m_queue.Add( transaction );
        }

		// add delayed transaction
		internal void Delay( Transaction transaction, DateTime futureTime )
		{
            // A due time at or before now skips the delayed list and joins the back of the queue.
            if (futureTime > DateTime.Now)
            {
                m_delayed.Add( new Delayed( futureTime, transaction ), transaction );
            }
            else
            {
                Add( transaction );
            }
		}

        // remove transaction
        internal void Remove( Transaction transaction )
        {
            // Aborting the in-flight transaction frees the slot, so the next one is issued
            // immediately rather than on the following Tick.
            if( m_issued == transaction )
            {
                m_issued.do_abort();
                m_issued = null;
                issue_next_transaction();
            }
            m_queue.Remove( transaction );

            // find and remove from delayed
            remove_delayed( transaction );           
        }

		/// <summary>
		/// Only the in-flight transaction is stopped; queued and delayed ones stay in their lists.
		/// </summary>
		internal void Term()
		{
			if( m_issued != null )
				m_issued.abort();
			m_issued = null;
		}

      internal void Tick()
        {
			if( !TheOnline.instance.opened )
				return;

			// HandleConcluded runs first so needRetry reflects the reply. A retry goes back on the
			// delayed list retryPause seconds ahead; otherwise the completion handlers fire.
			// Either way the slot is freed, so the next transaction is issued in this same Tick.
			if( m_issued != null && m_issued.concluded )
			{		
				m_issued.HandleConcluded();
				if( m_issued.needRetry )
				{
                    // set a time in the future and put on the delayed queue
                    DateTime timepoint = DateTime.Now;
                    timepoint = timepoint.AddSeconds( TheOnline.instance.retryPause );
                    Delay( m_issued, timepoint );
				}
				else
				{
					m_issued.HandleComplete();	
				}

			    m_issued = null;
			}

			if( m_issued == null )
			{
				issue_next_transaction();
			}
        }

        /// <summary>
        /// Removing from a SortedList during foreach invalidates the enumerator, so each removal
        /// breaks out and restarts the scan. The loop ends when a full pass finds no entry for this
        /// transaction.
        /// </summary>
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
        /// Because m_delayed is sorted by due time, only its first entry needs checking: if that
        /// one is not due, nothing after it is. At most one transaction is issued per call.
        /// </summary>
        private void issue_next_transaction()
        {
            // promote delayed transactions with futureTime past
            if (m_delayed.Count > 0)
            {
                DateTime now = DateTime.Now;
                foreach (KeyValuePair<Delayed, Transaction> delayed in m_delayed)
                {
                    if( delayed.Key.futureTime > now )
                        break;

                    m_issued = delayed.Value;
                    m_issued.issue();
                    m_delayed.Remove(delayed.Key);                                                  // changed collection - exit loop to restart
                    break;
                }
            }

            // issue only if we didn't promote a delayed transaction
            if (m_issued == null && m_queue.Count > 0)
            {
                m_issued = m_queue[0];
                m_issued.issue();
                m_queue.RemoveAt(0);
            }
        }


        private struct Delayed
        {
            public readonly DateTime futureTime;
            public readonly Transaction transaction;
            public Delayed( DateTime futureTime, Transaction transaction )
            {
                this.futureTime = futureTime;
                this.transaction = transaction;
            }
        }

        /// <summary>
        /// Orders by due time alone, so two entries due at the same instant compare equal.
        /// SortedList.Add throws ArgumentException for a key equal to one already present.
        /// </summary>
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

        private Transaction m_issued = null;
        private List<Transaction> m_queue = new List<Transaction>();
        private SortedList<Delayed, Transaction> m_delayed = new SortedList<Delayed, Transaction>(new DelayedCompare());
    }

}
