/*
 * Asks the register.php service for a new device identifier and sends no post variables.
 * OnConcluded deserializes responseString into response. A result of 0 stores the identifier for
 * deviceID, and any other result or a parse exception goes to handleError.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace Online
{
	public class GetNewDeviceID : Transaction
	{
		public string deviceID { get { return m_deviceID; } }
		/// <summary>
		/// Stays empty until a response with result 0 arrives.
		/// </summary>
		string m_deviceID = string.Empty;

		public class response
		{
			public int result;		// should be 0 on success.
			public string deviceID;
			public string error;
		}

		public GetNewDeviceID()
		{
		}

		protected override string service { get { return "register.php"; } }

		protected override string postVars { get { return ""; } }

		protected sealed override void OnConcluded()
		{
			XmlSerializer deserializer = new XmlSerializer(typeof(response));
			using(XmlReader reader = XmlReader.Create(new System.IO.StringReader(responseString))) {
				try
				{
					response r = (response)deserializer.Deserialize(reader);
					if(r.result == 0)
					{
						m_deviceID = r.deviceID;
					}
					else
					{
						// The nonzero result is cast straight to Errors.
						handleError((Errors)r.result, r.error);  // assume that actual online errors map straight onto our enum.
					}
				} 
				catch(Exception e)
				{
					handleError(Errors.UNKNOWN, "Exception: " + e.ToString() +" fired in GetNewDeviceID::OnConcluded.  Message " + e.Message);
				}
			}
		}
	}
}
