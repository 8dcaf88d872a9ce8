/*
 * Keeps a boss's state, its special positions and its sounds. Its Kill removes each monster in
 * Main.Monsters whose classes include Summoned or Projectile by calling that monster's Kill with
 * false.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
	public class Boss : MonoBehaviour
	{
		public BossStates CurrentBossState;
		/// <summary>
		/// The prefab setup in LevelGeneration.BossValues replaces this array with the positions it
		/// is given, five in every shown call.
		/// </summary>
		public Vector2[] SpecialPositions = new Vector2[5];
		public AudioClip[] SpecialSounds = new AudioClip[3];

		public void Kill()
		{
			// The boss's summons and projectiles die with it, without loot.
			foreach (var monsterObject in Main.Monsters.ToArray())
			{
				// The loop walks a copy made by ToArray, so Main.Monsters can change while the
				// boss's monsters are being killed.
				var monster = monsterObject.GetComponent<Monster>();
				if (Array.IndexOf(monster.Class, MonsterClassification.MonsterClass.Summoned) >= 0
					|| Array.IndexOf(monster.Class, MonsterClassification.MonsterClass.Projectile) >= 0)
				{
					monster.Kill(false);
				}
			}
		}

		public enum BossStates
		{
			BossSkullInactive,
			BossSkullNormal,
			BossSkullRage,
			BossSkullPreparingFocusFire,
			BossSkullFocusFire,
			BossSkullPreparingRaiseSkeletons,
			BossSkullRaiseSkeletons,
			BossSkeletonTwinWarriorNormal,
			BossSkeletonTwinWarriorRage,
			BossSkeletonTwinWarriorBattlecry,
			BossSkeletonTwinWarriorBurst,
			BossSkeletonTwinMageNormal,
			BossSkeletonTwinMageRage,
			BossBoneWallNormal,
			BossBoneWallBurst,
			BossBoneWallSummonSkeletons,
			BossVampireAntientNormal,
			BossVampireAntientRage,
			BossVampireAntientSummon
		}
	}
}
