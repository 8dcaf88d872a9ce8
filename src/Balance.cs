namespace Assets.Scripts
{
	public static class Balance
	{
		// The base target of each Objective, in its order; each level number adds one.
		private static readonly int[] ObjectiveBaseTargets = { 10, 5, 10, 10, 10, 5 };

		public static float MonsterStrengthScale(int level)
		{
			return 1f + 0.1f * ActualLevelNumber(level);
		}

		public static float MonsterLootDropScale(int level)
		{
			return 1f + 0.05f * ActualLevelNumber(level);
		}

		public static int ObjectiveTarget(int levelNumber, Objective objective)
		{
			return ObjectiveBaseTargets[(int)objective] + levelNumber;
		}

		public static string ObjectiveProgressText(int count, int levelNumber, Objective objective)
		{
			return count + "/" + ObjectiveTarget(levelNumber, objective);
		}

		/// <summary>The level's number on the map: the walls before the slot are not counted.</summary>
		public static int ActualLevelNumber(int slot)
		{
			var levelNumber = 0;
			for (int i = 0; i < slot; i++)
			{
				if (LevelMap.IsLevel(i))
				{
					levelNumber++;
				}
			}
			return levelNumber;
		}

		public enum Objective
		{
			Kill_with_fireball,
			Kill_with_pyroblast,
			Kill_with_windflaw,
			Kill_with_acidcloud,
			Kill_with_thunderstorm,
			Ice_crusher
		}
	}
}
