/*
 * Loads localisation.xml into a table keyed by item name and then by language code, and answers
 * lookups against it. Init must run before any other method here. It first reads one element per
 * language under "data" for extra font characters and a menu name, and merges the characters into
 * aggregate_additional_chars. It then reads each "item" element's first attribute as the key, and
 * the first attribute of each language child as that language's text. Lookups return marker
 * strings instead of throwing when a key or language is missing, and Translate_String replaces
 * #KEY# spans using the elected language.
 */
using Sce.PlayStation.Core;
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace First
{


	public class Translation
	{

		/// <summary>
		/// Marks both ends of an inline key, so in Translate_String "#TITLE#" becomes the
		/// translation of TITLE.
		/// </summary>
		public static readonly char TRANSLATE_INLINE = '#';

		/// <summary>
		/// Get_Menu_Name(int) indexes this array, and Init searches for language elements in this
		/// order.
		/// </summary>
		public static string[] languages = {
			"en", "fr", "it", "de", "es"
		};

		public static string aggregate_additional_chars;

		private static Dictionary<string, Dictionary<string, string>>		localisation_table;

		private static Dictionary<string, string>		additional_chars;
		private static Dictionary<string, string>		menu_names;


		private static string _elected_language;
		public static string elected_language {
			get { return _elected_language; }
			set { _elected_language = value;}
		}

		 
		public static void Init() {
				localisation_table = new Dictionary<string, Dictionary<string, string>>();
				// Filled only for languages whose element under "data" has attributes;
				// Aggregate_Additional_Chars reads an entry for every language.
				additional_chars = new Dictionary<string, string> (languages.Length);
				menu_names = new Dictionary<string, string> (languages.Length);
				string s = File.ReadAllText("/Application/resources/localisation.xml");
				XmlReader reader_item = XmlReader.Create(new StringReader(s));

				// Get additional character data and menu names
				int num_languages = Translation.languages.Length;
				reader_item.ReadToFollowing("data");
				// ReadToFollowing only moves forward, so language elements must appear in the same
				// order as languages, or later searches run past them.
				for(int i=0; i<num_languages; ++i){
					reader_item.ReadToFollowing(Translation.languages[i]);
					if(reader_item.HasAttributes){
						string add_chars = reader_item.GetAttribute("characters");
						string menu_name = reader_item.GetAttribute("menu_name");
						additional_chars[Translation.languages[i]] = add_chars;
						menu_names[Translation.languages[i]] = menu_name;
					}
				}
				aggregate_additional_chars = Aggregate_Additional_Chars();

				// Get translations
				while (reader_item.ReadToFollowing("item"))
				{
					reader_item.MoveToFirstAttribute();
					string name = reader_item.ReadContentAsString();
					Dictionary<string, string> value_table = new Dictionary<string, string>();
					// Add throws on a duplicate item name, which ends Init before later items are
					// read.
					localisation_table.Add(name, value_table);
					
					for(int ii=0; ii< num_languages; ++ii){
						// Each language child is searched forward from the previous one, so the
						// order of languages applies inside every item too.
						reader_item.ReadToFollowing(languages[ii]);
						reader_item.MoveToFirstAttribute();
						if(reader_item.HasAttributes) { // does this language exist in this translation?
							string lang = reader_item.ReadContentAsString();
							if(lang.IndexOf("…")>=0) { // Replace ellipsis characters with 3 dots. We don't have the ellipsis char in the font!
								lang = lang.Replace("…", "...");
							}
							value_table.Add(languages[ii], lang);
						}
					}			
				}
		}

		public static bool Does_Key_Exist(string key)
		{
			return localisation_table.ContainsKey(key);
		}

		public static bool Does_Translation_Exist(string key, string language)
		{
			return Does_Key_Exist(key) && localisation_table[key].ContainsKey(language);
		}
		
		 
		
		public static string Get_Translation(string key, string language)
		{
			if (Does_Translation_Exist(key, language))
			{
				return localisation_table[key][language];
			}
			// Example: "PLAY" with no "fr" text returns "!PLAY:fr!", while an unknown key returns
			// "!PLAY:NO KEY!".
			return Does_Key_Exist(key) ? "!"+key+":"+language+"!" : "!"+key+":NO KEY!";
		}


		public static string Get_Translation(string key)
		{
			// With no elected language, "PLAY" returns "PLAY:no elected language".
			return _elected_language != null ? Get_Translation(key, _elected_language) : key+":no elected language";
		}


		public static string Translate_String (string str)
		{




			// Strings with no marker are returned as they are, without being rebuilt.
			if(str.IndexOf(TRANSLATE_INLINE) == -1) {
				return str;
			}

			int i = 0;
			int l = str.Length;
			string outstr = "";
			for(; i<l; ++i) {
				if(str[i] == TRANSLATE_INLINE) {
					// Example: for "#A# x", the mark at 0 finds its partner at 2, so A's
					// translation is appended and i jumps to 2; the loop then copies " x".
					int oi = str.IndexOf(TRANSLATE_INLINE, i+1); // search for closing hashtag
					if(oi > 0) {
						outstr += Get_Translation( str.Substring(i+1, oi - (i+1)) );
						i = oi;
					}
				} else {
					outstr += str[i];
				}
			}
			return outstr;
		}


		public static string Get_Menu_Name (int language)
		{
			// The index selects from languages, so 1 gives the "fr" menu name.
			return menu_names[languages[language]];
		}
		
		
		public static string Get_Menu_Name (string language)
		{
			return menu_names[language];
		}





		// I've really made a mess of separating character sets for each language.
		// Possibly not worth it for their size. 
		private static string Aggregate_Additional_Chars()
		{	// Assuming all languages have a character set, join them into a single string.
			// Keeps each distinct character once, in first-seen order; "éè" followed by "èà" gives
			// "éèà".
			string aggregate = "";
			for(int i=0; i<languages.Length; ++i){
				string lang_chars = additional_chars[languages[i]];
				if(lang_chars != null){
					for(int ii=0; ii<lang_chars.Length; ++ii){
						// Does aggregate contain this char?
						if( ! aggregate.Contains(lang_chars[ii].ToString()) ){
							aggregate += lang_chars[ii];
						}
					}
				}
			}
			return aggregate;
		}



	}

}
