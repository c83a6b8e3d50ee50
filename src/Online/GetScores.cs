/*
 * Fetches a page of high scores for one level from get_scores.php, posting the level, offset,
 * count and this device's ID. OnConcluded deserializes responseString into Response. It keeps that
 * object even when result is nonzero, and passes the result and error to handleError. The response
 * property throws until completed is set, so callers must check completion first.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Cryptography;
using System.IO;

namespace Online
{
	public class GetScores : Transaction
	{
		// -- INTERFACE


		[XmlTypeAttribute("response")]
		public class Response
		{
			public int result;		// Should be 0 on success.
			public string error;
			public List<highscore> highscores;
		}

		public int levelNo	{ get{ return m_levelNo; } }
		public int first	{ get{ return m_first; } }
		public int count	{ get{ return m_count; } }
		public Response response { get { if(!completed) throw new Exception("Attempt to access GetScores.response when it's not complete"); return m_response; } }

		public GetScores(int levelNo, int first, int count)
		{
			m_levelNo	= levelNo;
			m_first		= first;
			m_count		= count;
		}

		// -- SERVICE-SPECIFIC 

		protected override string service { get { return "get_scores.php"; } }

		/// <summary>
		/// Example: GetScores(3, 10, 5) posts "level=3&amp;offset=10&amp;count=5&amp;id=" followed
		/// by the device ID.
		/// </summary>
		protected override string postVars { get { return string.Format("level={0}&offset={1}&count={2}&id={3}",
			m_levelNo, m_first, m_count, TheOnline.instance.deviceID); } }

		protected sealed override void OnConcluded()
		{

			XmlSerializer deserializer = new XmlSerializer(typeof(Response));
			using(XmlReader reader = XmlReader.Create(new System.IO.StringReader(responseString))) {
				try
				{
					// Assigned before the result check, so an error response stays readable. After
					// a parse exception it keeps its earlier value, which is null for a new
					// request.
					m_response = (Response)deserializer.Deserialize(reader);
					if(m_response.result != 0)
					{
						handleError((Errors)m_response.result, m_response.error);
					}
				} 
				catch(Exception e)
				{
					handleError(Errors.UNKNOWN, "Exception: " + e.ToString() +" fired in GetScores::OnConcluded.  Message " + e.Message);
				}
			}
		}

		// -- DATA

		int m_levelNo;
		int m_first;
		int m_count;
		Response m_response;
	}
}
