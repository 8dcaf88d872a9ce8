/*
 * Classifies monster types by tier and class through two tables indexed by a type's number. Both
 * tables hold 41 entries. Each entry of the class table is one of four shared one-class arrays, so
 * a type has exactly one class.
 */
namespace Assets.Scripts
{
	public static class MonsterClassification
	{
		public enum MonsterClass
		{
			Common,
			Summoned,
			Projectile,
			Boss
		}

		/// <summary>
		/// These arrays are shared by every entry that uses them.
		/// </summary>
		private static readonly MonsterClass[] Common = { MonsterClass.Common };
		private static readonly MonsterClass[] Summoned = { MonsterClass.Summoned };
		private static readonly MonsterClass[] Projectile = { MonsterClass.Projectile };
		private static readonly MonsterClass[] Boss = { MonsterClass.Boss };

		// One entry per Monster.TypeOfMonster, in its order.
		public static readonly int[] MonstersTiers =
		{
			1, 1, 2, 3, 2, 1,
			0, 0, 0, 0, 2, 0, 0,
			0, 2, 2, 0, 3, 0,
			4, 4, 4,
			0, 0, 0,
			4, 0, 0, 0,
			2, 2, 3,
			4, 0, 0, 0, 0, 2, 0,
			1, 4
		};

		/// <summary>
		/// LevelGeneration and Boss test membership with Array.IndexOf on these arrays.
		/// </summary>
		public static readonly MonsterClass[][] MonstersClasses =
		{
			Common, Common, Common, Common, Common, Common,
			Common, Common, Common, Common, Common, Summoned, Summoned,
			Common, Common, Common, Summoned, Common, Summoned,
			Boss, Boss, Boss,
			Projectile, Summoned, Projectile,
			Boss, Projectile, Projectile, Summoned,
			Common, Common, Common,
			Boss, Summoned, Summoned, Summoned, Summoned, Common, Summoned,
			Common, Boss
		};
	}
}
