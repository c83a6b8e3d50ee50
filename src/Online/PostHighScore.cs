/*
 * Submits a player's time for a level to add_score.php. It reads back a response holding the new
 * score id, the top scores, the player's own entry and a message string. process does nothing when
 * TheOnline reports the device as banned. Otherwise it resets TheOnline's error state before
 * running the base transaction. OnConcluded stores the deserialized response and sends a nonzero
 * result or a parse exception to handleError.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Cryptography;
using System.IO;

namespace Online
{
	public class PostHighScore : Transaction
	{
		// -- INTERFACE

		public string m_name;
		public int m_level;
		public float m_time;
		public string m_lang;

		[XmlTypeAttribute("response")]
		public class Response
		{
			public int result;		// Should be 0 on success.
			public string error;
			public int sid;		// score id
			public List<highscore> topscores;
			public highscore player;
			public string motd;
		}

		/// <summary>
		/// Throws until completed is set.
		/// </summary>
		public Response response { get { if(!completed) throw new Exception("Attempt to get PostHighScore response when it's not completed"); return m_response; } }

		public PostHighScore(string name, int level, float time, string lang)
		{
			m_name		= name;
			m_level		= level;
			m_time		= time;
			m_lang		= lang;
		}

		public override void process()
		{
			if(!TheOnline.instance.banned)
			{
				// The shared error is reset only when the request actually goes ahead.
				TheOnline.instance.resetError();
				base.process();
			}
		}
		// -- SERVICE-SPECIFIC 

		protected override string service { get { return "add_score.php"; } }

		/// <summary>
		/// The name and lang are URL-encoded, so a name holding "&amp;" or "=" stays one field;
		/// time is written with the invariant culture's number format.
		/// </summary>
		protected override string postVars { get { return string.Format("name={0}&level={1}&time={2}&id={3}&lang={4}",
			Uri.EscapeDataString(m_name), m_level, m_time.ToString(System.Globalization.CultureInfo.InvariantCulture), TheOnline.instance.deviceID, Uri.EscapeDataString(m_lang)); } }

		protected sealed override void OnConcluded()
		{
			XmlSerializer deserializer = new XmlSerializer(typeof(Response));
			using(XmlReader reader = XmlReader.Create(new System.IO.StringReader(responseString))) {
				try
				{
					// Stored before the result check, so sid, topscores, player and motd can still
					// be read after an error result.
					m_response = (Response)deserializer.Deserialize(reader);
					if(m_response.result != 0)
					{
						handleError((Errors)m_response.result, m_response.error);
					}
				} 
				catch(Exception e)
				{
					handleError(Errors.UNKNOWN, "Exception: " + e.ToString() +" fired in PostHighScore::OnConcluded.  Message " + e.Message);
				}
			}
		}

		// -- DATA

		Response m_response;
	}
}
