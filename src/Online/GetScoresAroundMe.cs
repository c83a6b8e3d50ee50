/*
 * Requests the high scores for one level around this device's entry by posting level, offset,
 * count and device ID to around_me.php. Once the base Transaction has concluded, OnConcluded
 * parses the XML reply into a Response. Callers read response only after completion, because
 * before that the getter throws.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System;

namespace Online
{
    /// <summary>
    /// XmlSerializer fills these public fields from child elements named after them: rank, name,
    /// time and isPlayer.
    /// </summary>
    public struct highscore
    {
		public int rank;
		public string name;
		public float time;
		public bool isPlayer;
	}

    public class GetScoresAroundMe: Transaction
    {
        [XmlType("response")]
        public class Response
        {
			public int result;
			public string error;
			public List<highscore> highscores;
		}

        public int levelNo
        {
            get { return m_levelNo; }
        }

		public int offset
        {
            get { return m_offset; }
        }

        public int count
        {
            get { return m_count; }
        }

        /// <summary>
        /// This getter is guarded by completed, not succeeded, so after a reply that failed to
        /// parse it can return null.
        /// </summary>
        public Response response
        {
            get
            {
                if (!completed)
                {
                    throw(new Exception("Attempt to access GetScoresAroundMe.response when it's not complete"));
                }
                return m_response;
            }
        }

        public GetScoresAroundMe( int levelNo, int offset, int count )
        {
            m_levelNo = levelNo;
            m_offset = offset;
            m_count = count;
        }

        private int m_levelNo = -1;
        private int m_offset = 0;
        private int m_count = 0;

        Response m_response = null;

        protected override string service
        {
            get { return "around_me.php"; }
        }

        /// <summary>
        /// For level 3, offset 0 and count 10 this gives level=3&amp;offset=0&amp;count=10&amp;id=
        /// followed by the current device ID.
        /// </summary>
        protected override string postVars
        {
	        get {
                return String.Format("level={0}&offset={1}&count={2}&id={3}", m_levelNo, m_offset, m_count, TheOnline.instance.deviceID);
            }
        }

        /// <summary>
        /// A non-OK result is passed on with the server's own message. Any exception from parsing
        /// is reported as UNKNOWN with its text, and m_response is left as it was.
        /// </summary>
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
					handleError( Errors.UNKNOWN, String.Format( "Exception: {0} fired in GetScoresAroundMe::OnConcluded.  Message {1}", exc.ToString(), exc.Message ) );
				}
			}
		}
    }

}
