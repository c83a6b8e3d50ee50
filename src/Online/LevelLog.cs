/*
 * Sends one level's time and the device ID to add_log.php and parses a result-and-error reply. The
 * reply is read through response, which requires success.
 */
using System.Xml;
using System.IO;
using System;
using System.Xml.Serialization;

namespace Online
{
    public class LevelLog: Transaction
    {
        [XmlType("response")]
        public class Response
        {
			public int result;
			public string error;
		}

        private int m_level;
        private float m_time;
        Response m_response = null;

        public Response response
        {
            get
            {
                // This is stricter than the completed check elsewhere: it throws unless the
                // transaction succeeded.
                if (!succeeded)
                {
                    throw(new Exception("Attempt to get LevelLog response when it's not succeeded"));
                }
                return m_response;
            }
        }

        public LevelLog(int level, float time)
		{
			m_level = level;
			m_time = time;
		}

		/// <summary>
		/// A banned device sends nothing. The shared error is cleared first because setLastError
		/// keeps only the first failure, and a stale error would otherwise hide this one.
		/// </summary>
		public override void process( )
		{
			if( !TheOnline.instance.banned )
			{
				TheOnline.instance.resetError();
				base.process();
			}
		}

		protected override string service
		{
			get { return "add_log.php"; }
		}

		/// <summary>
		/// With level 2 and time 12.5 the body is level=2&amp;time=12.5&amp;id= followed by the
		/// device ID.
		/// </summary>
		protected override string postVars
		{
			// The time is formatted with the invariant culture, so the decimal separator is always
			// a point.
			get { return string.Format( "level={0}&time={1}&id={2}", m_level, m_time.ToString(System.Globalization.CultureInfo.InvariantCulture), TheOnline.instance.deviceID ); }
		}

		protected sealed override void OnConcluded()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Response));
			using (XmlReader responseXML = XmlReader.Create(new StringReader(responseString)))						
			{
				try
				{												
					m_response = (Response)serializer.Deserialize(responseXML);
					if( m_response.result != (int)Errors.OK )
					{
						handleError( (Errors)m_response.result, m_response.error );
					}
				} 
				catch( Exception exc )
				{																									
					handleError( Errors.UNKNOWN, String.Format( "Exception: {0} fired in LevelLog::OnConcluded.  Message {1}", exc.ToString(), exc.Message ) );
				}
			}
		}
	}
}
