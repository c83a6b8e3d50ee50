/*
 * Posts a device ID to signin.php and records two facts from the XML reply: whether the device is
 * banned and whether the ID was rejected as INVALID_DEVICEID. TheOnline.CheckSignIn reads both
 * after completion to keep, replace or flag the ID.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System;

namespace Online
{
    public class SignIn: Transaction
    {
        /// <summary>
        /// With no XmlType attribute, the serializer uses the class name, so the reply's root
        /// element must be named response.
        /// </summary>
        public class response
        {
			public int result;
			public string error;
			public string msg;
			public int banned;
		}

        /// <summary>
        /// Throws until the transaction has completed, unlike banned, which simply reads false
        /// before any reply arrives.
        /// </summary>
        public bool invalidDevice
        {
            get {
				if (!completed)
				{
                    throw( new Exception("Attempt to read invalidDevice before transaction completed") );
	            }
	            return m_invalidDevice;
			}
		}

		public bool banned
        {
            get { return m_banned; }
        }

		public SignIn( string deviceID )
        {
            m_deviceID = deviceID;
        }

        string m_deviceID = String.Empty;
        bool m_invalidDevice = false;
        bool m_banned = false;

        protected override string service
        {
            get { return "signin.php"; }
        }

        protected override string postVars
        {
	        get { return String.Format( "id={0}", m_deviceID ); }
        }

        /// <summary>
        /// Only a non-OK result reports an error; the banned field is kept for TheOnline to read.
        /// </summary>
        protected sealed override void OnConcluded()
        {
			XmlSerializer serializer = new XmlSerializer(typeof(response));
			using (XmlReader responseXML = XmlReader.Create(new StringReader(responseString)))						
			{
				try
				{												
					response parsedResponse = (response)serializer.Deserialize(responseXML);
					// Set before the result check, so a reply carrying an error result can still
					// mark the device banned. Any non-zero value, such as 1, counts as banned.
					m_banned = parsedResponse.banned != 0;
					if( parsedResponse.result != (int)Errors.OK )
					{
						handleError( (Errors)parsedResponse.result, parsedResponse.error );
						// INVALID_DEVICEID (201) is the only result that flags the ID for
						// replacement by TheOnline.
						if( (Errors)parsedResponse.result == Errors.INVALID_DEVICEID )
						{
                            m_invalidDevice = true;
                        }
                    }
				} 
				catch( Exception exc )
				{																									
					handleError( Errors.UNKNOWN, String.Format( "Exception: {0} fired in SignIn::OnConcluded.  Message {1}", exc.ToString(), exc.Message ) );
				}
			}
		}
	}
}
