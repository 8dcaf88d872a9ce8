/*
 * Shows the rewarded video placement, and only when the result callback reports it finished does
 * it add RewardForAd to the gold, save it and refresh the menu.
 */
using UnityEngine.Advertisements;

namespace Assets.Scripts
{
	public static class Ads
	{
		private const string RewardedPlacement = "rewardedVideo";

		/// <summary>
		/// Read only when the ad's result arrives, so it must be set before ShowVideoAd.
		/// </summary>
		public static int RewardForAd;

		public static void ShowVideoAd()
		{
			Advertisement.Show(RewardedPlacement, new ShowOptions { resultCallback = HandleShowResult });
		}

		private static void HandleShowResult(ShowResult result)
		{
			// Only an ad watched to the end is paid.
			if (result == ShowResult.Finished)
			{
				Main.ChangeGold(RewardForAd, true, true);
			}
		}
	}
}
