/*
 * Lays level slots on a map two units apart, with the slots in WallSlots holding walls instead of
 * levels. It keeps the map's scroll position between the first slot and the last unlocked one.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
	public static class LevelMap
	{
		private const float SlotDistance = 2f;
		private static readonly int[] WallSlots = { 5, 11, 18, 26, 35 };

		public static float ScrollingMinPosition;
		public static float ScrollingMaxPosition;
		public static float ScrollingPosition;

		public static bool IsLevel(int slot)
		{
			// Slot 5 is a wall and gives false; slot 6 gives true.
			return Array.IndexOf(WallSlots, slot) < 0;
		}

		public static void RefreshScrollingMinMaxPositions()
		{
			ScrollingMinPosition = 0f;
			// With 4 unlocked levels the map scrolls up to (4 - 1) * 2 = 6.
			ScrollingMaxPosition = (Save.UnlockedLevels - 1) * SlotDistance;
		}

		public static void SetScrollingToLastLevel()
		{
			// LastLevel 10 would be 20, clamped to 6 in the example above, so the bounds must be
			// refreshed first.
			ScrollingPosition = Mathf.Clamp(Save.LastLevel * SlotDistance, ScrollingMinPosition, ScrollingMaxPosition);
		}

		public enum States
		{
			Locked,
			Opened,
			OneStar,
			TwoStars,
			ThreeStars
		}
	}
}
