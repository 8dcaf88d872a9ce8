/*
 * Reports a dropped spellbook as a custom analytics event, with separate names for first and
 * repeated offers.
 */
using UnityEngine.Analytics;

namespace Assets.Scripts
{
	public static class GameAnalytics
	{
		public static void DropSpellbook(int levelNumber, bool firstOffer)
		{
			Analytics.CustomEvent(firstOffer ? "spellbook_dropped_first" : "spellbook_dropped_again", levelNumber);
		}
	}
}
