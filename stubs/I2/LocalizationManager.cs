// Stand-in for I2 Localization (Inter Illusion): the language code kept in PlayerPrefs, terms read from the JSON terms file Resources/I2Languages; not the real library.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		const string LanguagePrefsKey = "I2 Language";

		// term -> language code -> translation
		static Dictionary<string, Dictionary<string, string>> _Terms;

		public static string CurrentLanguageCode
		{
			get { return PlayerPrefs.GetString(LanguagePrefsKey, "en-US"); }
			set { PlayerPrefs.SetString(LanguagePrefsKey, value); }
		}

		// As I2 does, a term without a translation gives an empty text
		public static string GetTranslation(string Term)
		{
			if (_Terms == null)
			{
				_Terms = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("I2Languages").text);
			}
			Dictionary<string, string> translations;
			string translation;
			if (_Terms.TryGetValue(Term, out translations) && translations.TryGetValue(CurrentLanguageCode, out translation))
			{
				return translation;
			}
			return string.Empty;
		}
	}
}
