using System.Collections.Generic;
using System.Globalization;

namespace Assets.Scripts
{
	/// <summary>
	/// Looks up English texts by key and falls back to the key itself when none exists. It also
	/// formats whole numbers with thousands separators in the invariant culture.
	/// </summary>
	public static class Localization
	{
		private static readonly Dictionary<string, string> English = new Dictionary<string, string>
		{
			{ "#game_name", "Untitled Game" },
			{ "#local_notification_retention_days_v1", "The monsters are back. Your fort needs you!" },
			{ "#local_notification_retention_days_v2", "Your spells are ready. Come and defend the wall!" },
			{ "#local_notification_retention_days_v3", "A new wave is coming. Don't let them through!" },
			{ "#local_notification_retention_weeks", "It has been a while. The fort still stands and waits for you." },
			{ "#local_notification_retention_months", "New monsters roam the map. Come back and stop them!" },
			{ "#notification_spellbook_offer_expires_soon", "The spellbook offer expires soon!" }
		};

		public static string GetLocalizedText(string key)
		{
			string text;
			// An unknown key such as "#missing" comes back unchanged as "#missing".
			return English.TryGetValue(key, out text) ? text : key;
		}

		public static string GetSeparatedNumber(int number)
		{
			// 1234567 gives "1,234,567", and -1500 gives "-1,500".
			return number.ToString("N0", CultureInfo.InvariantCulture);
		}
	}
}
