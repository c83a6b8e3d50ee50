/*
 * Checks that #KEY# markers in a string are replaced with text in the language held in
 * Scores.language, and that every marker found in the game's source files resolves in each listed
 * language. It also checks the fallbacks: an unknown key or language gives a text wrapped in "!",
 * and a lone '#' is dropped.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace First.Tests
{
	[Collection("game")]
	public class TranslationTests
	{
		[Fact]
		public void Choosing_a_language_translates_the_labels_into_it()
		{
			string[] play = { "PLAY", "JOUER", "GIOCA", "SPIELEN", "JUGAR" };
			LANGUAGE[] chosen = { LANGUAGE.UK, LANGUAGE.FRANCE, LANGUAGE.ITALY, LANGUAGE.GERMANY, LANGUAGE.SPAIN };
			try
			{
				for (int i = 0; i < chosen.Length; i++)
				{
					Scores.language = (int)chosen[i];
					Assert.Equal("Go " + play[i] + "!", Translation.Translate_String("Go #PLAY#!"));
				}
			}
			finally
			{
				// Restores English so later tests that share this global see the default language.
				Scores.language = (int)LANGUAGE.UK;
			}
		}

		[Fact]
		public void Every_key_the_code_uses_has_a_text_in_every_language()
		{
			foreach (string file in Directory.GetFiles("/Application", "*.cs"))
			{
				foreach (Match key in Regex.Matches(File.ReadAllText(file), "#([A-Za-z0-9_?]+)#"))
				{
					foreach (string language in Translation.languages)
					{
						string text = Translation.Get_Translation(key.Groups[1].Value, language);
						// A text starting with "!" is the missing-key or missing-language marker.
						Assert.False(text.StartsWith("!"), file + ": " + text);
					}
				}
			}
			foreach (string key in new[] { "Enter_name", "INS_BODY_OVERVIEW_1", "INS_BODY_OVERVIEW_2" })
				Assert.True(Translation.Does_Translation_Exist(key, "es"), key);
		}

		[Fact]
		public void Markers_show_missing_keys_and_languages_and_stray_hashes_drop()
		{
			Assert.Equal("!NOT_A_KEY:NO KEY!", Translation.Get_Translation("NOT_A_KEY", "en"));
			Assert.Equal("!PLAY:xx!", Translation.Get_Translation("PLAY", "xx"));
			Assert.Equal("ab", Translation.Translate_String("a#b"));
			Assert.Equal("plain text", Translation.Translate_String("plain text"));
		}
	}
}
