/*
 * Names the spells a monster can cast. None is the first value, 0, so a SpellType field left at
 * its default reads as None.
 */
namespace Assets.Scripts
{
	public class MonsterSpell
	{
		public enum SpellType
		{
			None,
			TeleportPurple,
			SummonSkullRed,
			SummonSkullEliteRed,
			SummonSkeletonWarrior,
			SummonSkeletonWarriorOnFieldBySkull,
			SummonOozeSlime,
			ThrowAxe,
			ThrowAxeBurst,
			BattlecryCallHeavySkeleton,
			ThrowPoweredAxe,
			BurstSummonSkullRed,
			SummonSkeletonWarriorOnFieldByMage,
			WallThrowSkullOrBone,
			WallThrowBurstRandom,
			WallSummonSkeletons,
			VampireCommonTransformToBat,
			VampireCommonTransformToVampire,
			MinionVampireCommonTransformToBat,
			MinionVampireCommonTransformToVampire,
			SummonBatBloody,
			SummonGroupOfBatsBloody,
			SummonMinionVampireLord,
			MagicShield
		}
	}
}
