/*
 * Builds monsters entirely in code. SpawnMonsterImmediately assembles the object's parts and a
 * Monster component, adding a Boss component when the type's classes include Boss. It then runs
 * the type's entry in Prefabs, spawns the monster and adds it to Main.Monsters. Each Prefabs entry
 * calls Stats, then Caster, DeathSpawn or BossValues where needed, or sets fields directly. The
 * LevelFeatureBonus fields start at 1, except health regeneration at 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using T = Assets.Scripts.Monster.TypeOfMonster;
using W = Assets.Scripts.Monster.TypeOfWalking;
using S = Assets.Scripts.MonsterSpell.SpellType;
using B = Assets.Scripts.Boss.BossStates;

namespace Assets.Scripts
{
	public static class LevelGeneration
	{
		/// <summary>
		/// The collider radius of every monster built here.
		/// </summary>
		private const float MonsterRadius = 0.35f;

		public static float LevelFeatureBonusHealth = 1f;
		public static float LevelFeatureBonusGold = 1f;
		public static float LevelFeatureBonusDamage = 1f;
		public static float LevelFeatureBonusImmuneFire = 1f;
		public static float LevelFeatureBonusImmuneAcid = 1f;
		public static float LevelFeatureBonusImmuneAir = 1f;
		public static float LevelFeatureBonusImmuneLightning = 1f;
		public static float LevelFeatureBonusImmuneFrost = 1f;
		public static float LevelFeatureBonusSpeed = 1f;
		public static float LevelFeatureBonusHealthRegen = 0f;

		/// <summary>
		/// Each array holds one clip, and the same array is assigned to every monster that uses it.
		/// </summary>
		private static readonly AudioClip[] BonesSounds = { new AudioClip("bones_hit") };
		private static readonly AudioClip[] DeathSounds = { new AudioClip("monster_death") };
		private static readonly AudioClip[] CastSounds = { new AudioClip("monster_cast") };
		private static readonly AudioClip[] SummonSounds = { new AudioClip("summon") };

		// The prefab values of each monster: only the fields that differ from Monster's defaults.
		private static readonly Dictionary<T, Action<Monster>> Prefabs = new Dictionary<T, Action<Monster>>
		{
			{ T.Skeleton_warrior, m => { Stats(m, 10, 5, 3, W.RandomZigzag, 0.5f, 20f); m.BlockingTime = 0.3f; m.HitSound = BonesSounds; } },
			{ T.Skeleton_runner, m => Stats(m, 6, 4, 3, W.ZigzagWithRandomDirection, 1f, 25f) },
			{ T.Skeleton_heavy, m => { Stats(m, 30, 10, 6, W.Zigzag, 0.35f, 0f); m.BlockingTime = 0.5f; m.WindPushForce = 0.25f; } },
			{ T.Skeleton_king, m => { Stats(m, 60, 15, 15, W.Zigzag, 0.25f, 0f); Caster(m, S.SummonSkeletonWarrior, 4f, 0.5f); } },
			{ T.Skeleton_wizard_purple, m => { Stats(m, 12, 6, 5, W.Sin, 0.4f, 0f, 2f, 0.5f); Caster(m, S.TeleportPurple, 3f, 0.3f); m.CastStaticEffect = Effect.TypeOfEffect.Effect_Boss_skeleton_twin_mage_teleport; } },
			{ T.Ooze_skull, m => Stats(m, 8, 4, 2, W.RandomSmoothZigzag, 0.5f, 30f, 0f, 60f) },
			{ T.Tutorial_skeleton_runner, m => Stats(m, 3, 1, 1, W.Zigzag, 0.4f, 0f) },
			{ T.Tutorial_skeleton_runner_moving, m => Stats(m, 3, 1, 1, W.ZigzagWithRandomDirection, 0.4f, 20f) },
			{ T.Tutorial_skeleton_warrior, m => Stats(m, 10, 1, 1, W.Zigzag, 0.3f, 0f) },
			{ T.Tutorial_skeleton_warrior_moving, m => Stats(m, 10, 1, 1, W.ZigzagWithRandomDirection, 0.3f, 20f) },
			{ T.Skeleton_wizard_red, m => { Stats(m, 15, 6, 6, W.Zigzag, 0.3f, 0f); Caster(m, S.SummonSkullRed, 5f, 0.5f); } },
			{ T.Summoned_skull_red, m => { Stats(m, 3, 3, 0, W.RandomZigzag, 0.8f, 30f); m.SpawningTime = 0.3f; m.SpawnEffects = new[] { Effect.TypeOfEffect.Summon_red_medium }; m.SpawnEffectsCount = new[] { 3 }; m.SpawnSound = SummonSounds; } },
			{ T.Summoned_skull_elite_red, m => Stats(m, 6, 5, 0, W.RandomZigzag, 0.9f, 30f) },
			{ T.None, m => { } },
			{ T.Ooze_bone, m => Stats(m, 15, 6, 4, W.Sin, 0.4f, 0f, 3f, 0.4f) },
			{ T.Ooze_slime, m => { Stats(m, 20, 6, 5, W.RandomSmoothZigzag, 0.4f, 30f, 0f, 60f); DeathSpawn(m, T.Summoned_ooze_slime); } },
			{ T.Summoned_skeleton_warrior, m => { Stats(m, 10, 5, 0, W.RandomZigzag, 0.5f, 20f); m.SpawningTime = 0.5f; } },
			{ T.Ooze_king, m => { Stats(m, 80, 15, 20, W.Zigzag, 0.2f, 0f); Caster(m, S.SummonOozeSlime, 5f, 0.5f); } },
			{ T.Summoned_ooze_slime, m => Stats(m, 5, 3, 0, W.RandomZigzag, 0.6f, 30f) },
			{ T.Boss_skull, m => { Stats(m, 300, 30, 100, W.Boss, 0.8f, 1f); Caster(m, S.SummonSkeletonWarriorOnFieldBySkull, 6f, 0.5f);
				// The skull boss gets five special positions; new Vector2() is (0, 0).
				BossValues(m, B.BossSkullNormal, new Vector2(0f, 3f), new Vector2(), new Vector2(), new Vector2(-2f, 0f), new Vector2(2f, 2f)); } },
			{ T.Boss_skeleton_twin_warrior, m => { Stats(m, 250, 25, 80, W.Boss, 1f, 0f); Caster(m, S.ThrowAxe, 4f, 0.5f);
				// BossValues needs the Boss component, which SpawnMonsterImmediately adds before
				// it runs this entry when the type's classes include Boss.
				BossValues(m, B.BossSkeletonTwinWarriorNormal, new Vector2(-2.3f, 0f), new Vector2(2.3f, 3.5f), new Vector2(0f, 4f), new Vector2(-1f, 2f), new Vector2()); } },
			{ T.Boss_skeleton_twin_mage, m => { Stats(m, 200, 20, 80, W.Boss, 1f, 0f); Caster(m, S.BurstSummonSkullRed, 6f, 0.5f); m.CastStaticEffect = Effect.TypeOfEffect.Summon_red_medium;
				BossValues(m, B.BossSkeletonTwinMageNormal, new Vector2(-2.3f, 0f), new Vector2(2.3f, 3.5f), new Vector2(0f, 4f), new Vector2(1f, 2f), new Vector2());
				// These sounds replace Boss's three default slots after BossValues, in the order
				// laugh, then two teleport sounds.
				m.GetComponent<Boss>().SpecialSounds = new[] { new AudioClip("mage_laugh"), new AudioClip("mage_teleport_1"), new AudioClip("mage_teleport_2") }; } },
			{ T.Projectile_throwing_axe, m => Stats(m, 4, 10, 0, W.Zigzag, 2f, 0f) },
			{ T.Summoned_skeleton_heavy, m => { Stats(m, 30, 10, 0, W.Zigzag, 0.35f, 0f); m.BlockingTime = 0.5f; } },
			{ T.Projectile_throwing_axe_powered, m => Stats(m, 10, 20, 0, W.Zigzag, 2.5f, 0f) },
			{ T.Boss_bone_wall, m => { Stats(m, 400, 30, 120, W.Boss, 0.3f, 1f); Caster(m, S.WallThrowSkullOrBone, 3f, 0.5f);
				BossValues(m, B.BossBoneWallNormal, new Vector2(-2.5f, 4f), new Vector2(2.5f, 2f), new Vector2(0f, 1.5f), new Vector2(), new Vector2()); } },
			{ T.Projectile_throwing_bone, m => Stats(m, 3, 8, 0, W.Zigzag, 2f, 0f) },
			{ T.Projectile_throwing_skull, m => Stats(m, 3, 8, 0, W.Zigzag, 2f, 0f) },
			{ T.Summoned_skeleton_runner, m => Stats(m, 6, 4, 0, W.ZigzagWithRandomDirection, 1f, 25f) },
			{ T.Vampire_common, m => { Stats(m, 20, 8, 6, W.RandomZigzag, 0.5f, 20f); Caster(m, S.VampireCommonTransformToBat, 3f, 0f); } },
			{ T.Vampire_common_bat_form, m => { Stats(m, 10, 8, 6, W.ZigzagWithRandomDirection, 1.2f, 60f); Caster(m, S.VampireCommonTransformToVampire, 3f, 0f); } },
			{ T.Vampire_lord, m => { Stats(m, 60, 15, 20, W.Zigzag, 0.3f, 0f); DeathSpawn(m, T.Vampire_common_bat_form); } },
			{ T.Boss_vampire_antient, m => { Stats(m, 500, 30, 150, W.Boss, 1f, 0f); Caster(m, S.SummonBatBloody, 4f, 0.5f);
				BossValues(m, B.BossVampireAntientNormal, new Vector2(-2.3f, 0f), new Vector2(2.3f, 3.5f), new Vector2(0f, 4f), new Vector2(0f, 2f), new Vector2()); } },
			{ T.Summoned_bat_bloody, m => Stats(m, 4, 4, 0, W.RandomZigzag, 1.2f, 40f) },
			{ T.Minion_vampire_common, m => { Stats(m, 20, 8, 0, W.RandomZigzag, 0.5f, 20f); Caster(m, S.MinionVampireCommonTransformToBat, 3f, 0f); } },
			{ T.Minion_vampire_common_bat_form, m => { Stats(m, 10, 8, 0, W.ZigzagWithRandomDirection, 1.2f, 60f); Caster(m, S.MinionVampireCommonTransformToVampire, 3f, 0f); } },
			{ T.Minion_vampire_lord, m => { Stats(m, 60, 15, 0, W.Zigzag, 0.3f, 0f); DeathSpawn(m, T.Minion_vampire_common_bat_form); } },
			{ T.Skeleton_wizard_blue, m => { Stats(m, 15, 6, 6, W.Zigzag, 0.3f, 0f); Caster(m, S.MagicShield, 4f, 1f); } },
			{ T.Summoned_skeleton_wizard_red, m => { Stats(m, 15, 6, 0, W.Zigzag, 0.3f, 0f); Caster(m, S.SummonSkullEliteRed, 5f, 0.5f); } },
			{ T.Worm, m => Stats(m, 8, 4, 2, W.Sin, 0.5f, 0f, 2f, 0.6f) },
			{ T.Canibal, m => { Stats(m, 300, 30, 100, W.Boss, 0.8f, 1f); Caster(m, S.ThrowAxeBurst, 3f, 0.5f);
				// Canibal reuses the skull boss's starting state, with only its first special
				// position set.
				BossValues(m, B.BossSkullNormal, new Vector2(0f, 3f), new Vector2(), new Vector2(), new Vector2(), new Vector2()); } }
		};

		/// <summary>
		/// The walking parameters are kept as passed, so their count depends on the entry. Stats(m,
		/// 12, 6, 5, W.Sin, 0.4f, 0f, 2f, 0.5f) gives WalkingParameters {0.4, 0, 2, 0.5}. Every
		/// entry that calls this also gets the shared death sound; T.None calls nothing.
		/// </summary>
		private static void Stats(Monster m, float health, float damage, float gold, W walking, params float[] walkingParameters)
		{
			m.MaxHealth = health;
			m.AttackDamage = damage;
			m.Gold = gold;
			m.WalkingType = walking;
			m.WalkingParameters = walkingParameters;
			m.DeathSound = DeathSounds;
		}

		/// <summary>
		/// Sets the spell, its cooldown, casting time and cast sound; entries that skip this keep
		/// Monster's defaults for them.
		/// </summary>
		private static void Caster(Monster m, S spell, float cooldown, float castingTime)
		{
			m.SpellType = spell;
			m.SpellChargesMaxCooldown = cooldown;
			m.CastingTime = castingTime;
			m.CastSound = CastSounds;
		}

		private static void DeathSpawn(Monster m, T type)
		{
			// Two entries of one: the first spawn zigzags one way and the second the other.
			m.DeathSpawnMonsterType = new[] { type, type };
			// Counts pair with types by index: one monster of each entry.
			m.DeathSpawnMonsterCount = new[] { 1, 1 };
		}

		private static void BossValues(Monster m, B state, params Vector2[] specialPositions)
		{
			m.GetComponent<Boss>().CurrentBossState = state;
			m.GetComponent<Boss>().SpecialPositions = specialPositions;
			// Every entry that calls this gets a 0.5 spellbook drop chance; others keep Monster's
			// default.
			m.DropSpellbookChance = 0.5f;
		}

		public static GameObject SpawnMonsterImmediately(Monster.TypeOfMonster type, Vector3 position)
		{
			// The monster is built as its prefab would be: body, collider, sprite and health bar, then
			// Monster, then Boss for bosses.
			var monsterObject = new GameObject(type.ToString());
			monsterObject.transform.position = position;
			monsterObject.AddComponent<Rigidbody2D>();
			monsterObject.AddComponent<CircleCollider2D>().radius = MonsterRadius;
			// The sprite child carries both the sprite and its animator.
			AddChild(monsterObject, "Sprite").AddComponent<tk2dSprite>().gameObject.AddComponent<tk2dSpriteAnimator>();
			var hpBar = AddChild(monsterObject, "HP_Bar");
			AddChild(hpBar, "Empty").AddComponent<tk2dClippedSprite>();
			AddChild(hpBar, "Filled").AddComponent<tk2dClippedSprite>();
			// The health bar starts hidden.
			hpBar.SetActive(false);
			var monster = monsterObject.AddComponent<Monster>();
			// Tier and classes are set first so the Boss check below and the prefab entry can rely
			// on them.
			monster.Tier = Monster.GetMonsterTier(type);
			monster.Class = Monster.GetMonsterClasses(type);
			// IndexOf of 0 or more means the class is in the array.
			if (Array.IndexOf(monster.Class, MonsterClassification.MonsterClass.Boss) >= 0)
			{
				monsterObject.AddComponent<Boss>();
			}
			// A type without a Prefabs entry throws KeyNotFoundException here, before the monster
			// is added to Main.Monsters.
			Prefabs[type](monster);
			monster.Spawn(false);
			// The object is listed only after Spawn, so it joins Main.Monsters fully set up.
			Main.Monsters.Add(monsterObject);
			return monsterObject;
		}

		public static void CreateMonster(Monster.TypeOfMonster type, Vector3 position)
		{
			// Same as SpawnMonsterImmediately, with the created object dropped.
			SpawnMonsterImmediately(type, position);
		}

		private static GameObject AddChild(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.parent = parent.transform;
			// The child is placed on the parent's position, so it starts with no offset from it.
			child.transform.position = parent.transform.position;
			return child;
		}
	}
}
