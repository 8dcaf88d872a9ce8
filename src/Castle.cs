using UnityEngine;

namespace Assets.Scripts
{
	public static class Castle
	{
		// One light per skin, in the order of CastleSkins.
		private static readonly Color[] LightColors = { new Color(0.85f, 1f, 0.8f, 1f) };

		public static CastleSkins CurrentSkin = CastleSkins.Swamp;

		public static Color CurrentLightColor()
		{
			return LightColors[(int)CurrentSkin];
		}

		public enum CastleSkins
		{
			Swamp
		}
	}
}
