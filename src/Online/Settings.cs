/*
 * Persists the device ID as XML at one fixed path, with SaveData as the serialized shape. ReadXml
 * returns null when the file is missing or unreadable, because it swallows every exception.
 * WriteXml likewise drops any failure silently, so callers cannot tell whether the ID was stored.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Online
{
    public static class Settings
    {
        internal static readonly string SAVE_FILE = "/Documents/online.xml";

        public class SaveData 
        {
            public string deviceID;
        }

        internal static SaveData ReadXml()
        {
            SaveData settings = null;
            try
            {
                XmlSerializer x = new XmlSerializer(typeof(SaveData));
                XmlReaderSettings xrs = new XmlReaderSettings();
                using (XmlReader cfgFile = XmlReader.Create(SAVE_FILE, xrs))
                {
                    settings = (SaveData)x.Deserialize(cfgFile);
                }
            }
            catch
            {
            }

            return settings;
        }

        /// <summary>
        /// Passing an empty string stores an empty ID; TheOnline uses this to forget an ID the
        /// server rejected.
        /// </summary>
        internal static void WriteXml(string deviceID)
        {
            SaveData sd = new SaveData();
            sd.deviceID = deviceID;

            try
            {
                XmlSerializer x = new XmlSerializer(typeof(SaveData));
                XmlWriterSettings xws = new XmlWriterSettings();
                xws.Indent = true;
                xws.IndentChars = "  ";
                xws.NewLineOnAttributes = true;
                using (XmlWriter cfgFile = XmlWriter.Create(SAVE_FILE, xws))
                {
                    x.Serialize(cfgFile, sd);
                }
            }
            catch
			{
			}
		}
	}
}
