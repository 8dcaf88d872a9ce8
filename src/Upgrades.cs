/*
 * Reads and raises the upgrade levels kept in Save.UpgradeProgress, indexed by UpgradeType.
 * AddUpgradeProgress caps each level at its MaxProgress entry, MaxUpgraded checks that cap, and
 * UpgradeEffect scales a progress by EffectPerStep.
 */
using System;

namespace Assets.Scripts
{
	public static class Upgrades
	{
		// Each UpgradeType's maximum progress and effect per step, in its order.
		private static readonly int[] MaxProgress = { 10, 25, 25, 25, 25, 20 };
		private static readonly double[] EffectPerStep = { 0.5, 1, 1, 1, 1, 0.1 };

		public static void AddUpgradeProgress(UpgradeType type, int steps)
		{
			// E.g. Frostblast_charges at 20 plus 10 steps stops at 25.
			Save.UpgradeProgress[(int)type] = Math.Min(Save.UpgradeProgress[(int)type] + steps, MaxProgress[(int)type]);
		}

		public static double UpgradeEffect(UpgradeType type, int progress)
		{
			return progress * EffectPerStep[(int)type];
		}

		public static bool MaxUpgraded(UpgradeType type)
		{
			return Save.UpgradeProgress[(int)type] >= MaxProgress[(int)type];
		}

		public enum UpgradeType
		{
			Decrease_damage,
			Frostblast_charges,
			Windflaw_charges,
			Acidcloud_charges,
			Thunderstorm_charges,
			Windflaw_cooldown_on_hit
		}
	}
}
