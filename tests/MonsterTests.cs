/*
 * Tests spawn monsters through GameTest.Spawn and step the player loop, then check health and loot
 * scaling, walking patterns, depth sorting, freezing, blocking, charge cooldowns, acid tint,
 * casting and per-type behaviours such as bat form, teleporting and magic shield. The T, W and S
 * aliases shorten the monster, walking and spell enums used in the inline data. Count adds matches
 * in Main.Monsters to matches among live Effect objects, so summons, projectiles and visual
 * effects are counted alike.
 */
using System;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;
using T = Assets.Scripts.Monster.TypeOfMonster;
using W = Assets.Scripts.Monster.TypeOfWalking;
using S = Assets.Scripts.MonsterSpell.SpellType;

namespace Tests
{
	public class MonsterTests : GameTest
	{
		private static Rigidbody2D Body(Monster monster)
		{
			return monster.GetComponent<Rigidbody2D>();
		}

		private static int Count(string name)
		{
			return Main.Monsters.Count(m => m.name == name) + Live<Effect>().Count(e => e.name == name);
		}

		[Fact]
		public void SpawnScalesByLevelAndBonusesAndFloorsUpgradedDamage()
		{
			// The bonus health of 2 and the maxed Decrease_damage apply to the first two spawns at
			// the base level 6. The third spawn comes after the level is switched to 0.
			LevelGeneration.LevelFeatureBonusHealth = 2f;
			Save.UpgradeProgress[(int)Upgrades.UpgradeType.Decrease_damage] = 10;

			var warrior = Spawn(T.Skeleton_warrior);
			var heavy = Spawn(T.Skeleton_heavy);
			Main.CurrentLevel = 0;
			var tutorial = Spawn(T.Skeleton_heavy);

			// Map slot 6 is level 5 (slot 5 is a wall): strength x1.5, loot x1.25.
			Assert.Equal(30f, warrior.MaxHealth, 3);
			Assert.Equal(30f, warrior.Health, 3);
			Assert.Equal(4f, warrior.Gold);
			// With the damage upgrade at 10, the warrior's attack bottoms out at 1, while the
			// heavy still hits for 5.
			Assert.Equal(1f, warrior.AttackDamage);
			Assert.Equal(5f, heavy.AttackDamage);
			// At level 0 the same heavy type drops only 1 gold.
			Assert.Equal(1f, tutorial.Gold);
		}

		[Fact]
		public void SpawnPicksRandomWalkingAndPlaysSpawnEffectsAndSound()
		{
			var skull = Spawn(T.Summoned_skull_red);
			var runner = Spawn(T.Skeleton_runner);
			var ooze = Spawn(T.Ooze_skull);
			var worm = Spawn(T.Worm);

			// With the fixed seed, the red skull gets a zigzag with a random angle within ±30 and
			// the runner a zigzag of 25 with a random sign. The ooze's two smooth-zigzag values
			// start equal, and the worm's phase lies in 0 to 2π.
			Assert.Equal(W.Zigzag, skull.WalkingType);
			Assert.InRange(skull.WalkingParameters[1], -30f, 30f);
			// One red skull spawn produces three Summon_red_medium effects and plays the summon
			// sound.
			Assert.Equal(3, Count("Summon_red_medium"));
			Assert.Contains(AudioSource.Played, c => c.name == "summon");
			Assert.Equal(W.Zigzag, runner.WalkingType);
			Assert.Equal(25f, Math.Abs(runner.WalkingParameters[1]));
			Assert.Equal(W.SmoothZigzag, ooze.WalkingType);
			Assert.Equal(ooze.WalkingParameters[1], ooze.WalkingParameters[2]);
			Assert.InRange(worm.WalkingParameters[1], 0f, Mathf.PI * 2f);
		}

		[Fact]
		public void MonsterTakesNoDamageAndCastsNothingUntilItWalksIntoTheView()
		{
			// The immortal wizard spawns at y 5.3, above the view. It ignores damage and casts
			// nothing at 0.5 s, but by 0.7 s it has moved to the damaged layer and summoned one
			// skull.
			var wizard = Spawn(T.Skeleton_wizard_red, 0f, 5.3f, false);

			Assert.Equal(Monster.StateAfterDamage.Ignored, wizard.DealDamage(5f, Spell.TypesOfSpell.Fireball, false, false));
			Run(0.5f);
			Assert.Single(Main.Monsters);

			Run(0.2f);

			Assert.Equal(Main.MonsterDamagedLayer, wizard.gameObject.layer);
			Assert.Equal(1, Count("Summoned_skull_red"));
		}

		[Fact]
		public void WalkersTurnAtTheSidesSwayAndSortByHeight()
		{
			// The runner at x 2.8 with a heading of +30 must flip to -30 at the right edge. The
			// ooze at -2.6 eases its value from -30 toward 30. The worm's sideways velocity is
			// sampled before and after one frame.
			var runner = Spawn(T.Tutorial_skeleton_runner, 2.8f);
			runner.WalkingParameters[1] = 30f;
			var ooze = Spawn(T.Ooze_skull, -2.6f);
			ooze.WalkingParameters[1] = -30f;
			ooze.WalkingParameters[2] = 30f;
			var worm = Spawn(T.Worm, 0f, 0f);
			var swayBefore = Body(worm).velocity.x;

			PlayerLoop.RunFrame(Frame);

			Assert.Equal(-30f, runner.WalkingParameters[1]);
			Assert.True(Body(runner).velocity.x < 0f);
			// Worked: the ooze's value moves 60 × WalkingParameters[0] degrees per second, so one
			// frame takes it from -30 to -30 + 60 × p0 / 60.
			Assert.Equal(-30f + 60f * ooze.WalkingParameters[0] * Frame, ooze.WalkingParameters[1], 3);
			Assert.NotEqual(swayBefore, Body(worm).velocity.x);
			// Depth is z = 0.003 × y, so lower monsters sit nearer the camera.
			Assert.Equal(0.003f * runner.transform.position.y, runner.transform.position.z, 5);
		}

		[Fact]
		public void BossMovesAsItsStateSaysAtMostItsSpeed()
		{
			// The boss spawns at y 4.5, above its patrol height, so its first frame must head
			// right and down at exactly 0.8.
			var boss = Spawn(T.Boss_skull, 0f, 4.5f);

			PlayerLoop.RunFrame(Frame);

			// BossSkullNormal: along the patrol line, easing down to its height (y = 3).
			Assert.Equal(0.8f, Body(boss).velocity.magnitude, 3);
			Assert.True(Body(boss).velocity.x > 0f && Body(boss).velocity.y < 0f);
		}

		[Fact]
		public void FreezeHoldsTheMonsterWithoutRegenerationThenShattersInThreeParts()
		{
			var warrior = Spawn(T.Skeleton_warrior);
			warrior.Health = 5f;
			warrior.HealthRegen = 10f;

			// The second, shorter freeze is followed by no early thaw. At 0.8 s the warrior is
			// still held, and its health stays 5 despite a regen of 10. By 1.2 s it is released in
			// three Part_unfreeze pieces, and 2 s later regen has refilled it to MaxHealth.
			warrior.DealFreeze(1f);
			warrior.DealFreeze(0.2f);

			Assert.True(Body(warrior).isKinematic);
			Assert.Equal(Monster.AnimationNameFrozen, warrior.Animator.CurrentClip);
			Run(0.8f);
			Assert.Equal(5f, warrior.Health);
			Assert.Equal(0, Count("Part_unfreeze"));

			Run(0.4f);

			Assert.False(Body(warrior).isKinematic);
			Assert.Equal(3, Count("Part_unfreeze"));
			Run(2f);
			Assert.Equal(warrior.MaxHealth, warrior.Health);
		}

		[Fact]
		public void HitThatIsSurvivedBlocksAndCastStopsTheCaster()
		{
			var warrior = Spawn(T.Skeleton_warrior);
			var king = Spawn(T.Skeleton_king, 1f);

			// A survivable hit with the last flag set shows the block animation and paralyzes the
			// warrior on the next frame. The king starts casting in that same frame and is held
			// kinematic. After 0.5 s both are back to moving.
			Assert.Equal(Monster.StateAfterDamage.Damaged, warrior.DealDamage(1f, Spell.TypesOfSpell.Fireball, false, true));
			PlayerLoop.RunFrame(Frame);

			Assert.Equal(Monster.AnimationNameBlock, warrior.Animator.CurrentClip);
			Assert.True(warrior._paralyzed);
			Assert.Contains(AudioSource.Played, c => c.name == "bones_hit");
			Assert.Equal(Monster.AnimationNameCast, king.Animator.CurrentClip);
			Assert.True(Body(king).isKinematic);

			Run(0.5f);

			Assert.Equal(Monster.AnimationNameMove, warrior.Animator.CurrentClip);
			Assert.Equal(Monster.AnimationNameMove, king.Animator.CurrentClip);
			Assert.False(king._paralyzed);

			// A stagger that outlasts the cast goes on after the cast ends.
			king.BlockingTime = 1f;
			king.CastSpell(false, false);
			king.DealDamage(1f, Spell.TypesOfSpell.Fireball, false, false);
			// Worked: the cast is over within 0.6 s, but the 1 s stagger keeps the king blocking
			// and paralyzed then. By 1.1 s it is moving again.
			Run(0.6f);
			Assert.Equal(Monster.AnimationNameBlock, king.Animator.CurrentClip);
			Assert.True(king._paralyzed);
			Run(0.5f);
			Assert.Equal(Monster.AnimationNameMove, king.Animator.CurrentClip);
		}

		[Fact]
		public void SpellChargesRechargeCarryingTheOvershoot()
		{
			var warrior = Spawn(T.Skeleton_warrior);
			// With 3 charges and a 1 s cooldown, one frame leaves 1 − 1/60. After one more second
			// of frames the cooldown reads exactly 0.
			warrior.SpellMaxCharges = 3;
			warrior.SpellChargesMaxCooldown = 1f;

			PlayerLoop.RunFrame(Frame);
			Assert.Equal(1f - Frame, warrior.SpellChargesCooldown, 5);

			Run(1f);
			Assert.Equal(0f, warrior.SpellChargesCooldown);
		}

		[Fact]
		public void AcidTintFadesAway()
		{
			var warrior = Spawn(T.Skeleton_warrior);
			var sprite = warrior.transform.FindChild("Sprite").GetComponent<tk2dSprite>();

			// Acid darkens the sprite's red below 65% of the castle light. After 1 s the tint is
			// back to the light colour exactly.
			warrior.DealAcid(5f);
			PlayerLoop.RunFrame(Frame);

			Assert.True(sprite.color.r < Castle.CurrentLightColor().r * 0.65f);
			Run(1f);
			Assert.Equal(Castle.CurrentLightColor(), sprite.color);
		}

		[Theory]
		[InlineData(T.Skeleton_king, S.SummonSkeletonWarrior, T.Summoned_skeleton_warrior, 1)]
		[InlineData(T.Skeleton_wizard_red, S.SummonSkullRed, T.Summoned_skull_red, 1)]
		[InlineData(T.Summoned_skeleton_wizard_red, S.SummonSkullEliteRed, T.Summoned_skull_elite_red, 1)]
		[InlineData(T.Ooze_king, S.SummonOozeSlime, T.Summoned_ooze_slime, 1)]
		[InlineData(T.Boss_skull, S.SummonSkeletonWarriorOnFieldBySkull, T.Summoned_skeleton_warrior, 1)]
		[InlineData(T.Boss_skeleton_twin_warrior, S.ThrowAxe, T.Projectile_throwing_axe, 1)]
		[InlineData(T.Canibal, S.ThrowAxeBurst, T.Projectile_throwing_axe, 2)]
		[InlineData(T.Boss_skeleton_twin_warrior, S.BattlecryCallHeavySkeleton, T.Summoned_skeleton_heavy, 1)]
		[InlineData(T.Boss_skeleton_twin_warrior, S.ThrowPoweredAxe, T.Projectile_throwing_axe_powered, 1)]
		[InlineData(T.Boss_skeleton_twin_mage, S.BurstSummonSkullRed, T.Summoned_skull_red, 5)]
		[InlineData(T.Boss_skeleton_twin_mage, S.SummonSkeletonWarriorOnFieldByMage, T.Summoned_skeleton_warrior, 1)]
		[InlineData(T.Boss_bone_wall, S.WallSummonSkeletons, T.Summoned_skeleton_runner, 1)]
		[InlineData(T.Boss_vampire_antient, S.SummonBatBloody, T.Summoned_bat_bloody, 1)]
		[InlineData(T.Boss_vampire_antient, S.SummonGroupOfBatsBloody, T.Summoned_bat_bloody, 5)]
		[InlineData(T.Boss_vampire_antient, S.SummonMinionVampireLord, T.Minion_vampire_lord, 1)]
		public void CasterSummonsOrThrowsOnceMortal(T caster, S spell, T summoned, int count)
		{
			// The forced spell must fire within the mortal caster's first frame. Count matches
			// summoned objects by their enum name.
			Spawn(caster).SpellType = spell;

			PlayerLoop.RunFrame(Frame);

			Assert.Equal(count, Count(summoned.ToString()));
		}

		[Fact]
		public void BoneWallThrowsBonesOrSkullsFromItsLine()
		{
			var wall = Spawn(T.Boss_bone_wall);
			// One frame runs before the burst spell is set. The following 3.5 s must produce at
			// least two thrown bones or skulls, none above y 1.5.
			PlayerLoop.RunFrame(Frame);
			wall.SpellType = S.WallThrowBurstRandom;
			Run(3.5f);

			var thrown = Main.Monsters.Where(m => m.name.StartsWith("Projectile_throwing")).ToArray();
			Assert.True(thrown.Length >= 2);
			Assert.All(thrown, m => Assert.True(m.transform.position.y <= 1.5f));
		}

		[Fact]
		public void VampireTurnsIntoABatAndBackCarryingItsHealthFraction()
		{
			var vampire = Spawn(T.Vampire_common);
			// At a quarter of its health, the vampire becomes a bat on the next frame with the
			// same health fraction. It is still a bat at 2.5 s and a vampire again by 3.5 s.
			vampire.Health = vampire.MaxHealth / 4f;

			PlayerLoop.RunFrame(Frame);

			Assert.Equal(0, Count("Vampire_common"));
			var bat = Main.Monsters.Single().GetComponent<Monster>();
			Assert.Equal("Vampire_common_bat_form", bat.name);
			Assert.Equal(bat.MaxHealth / 4f, bat.Health, 3);
			Run(2.5f);
			Assert.Equal(1, Count("Vampire_common_bat_form"));

			Run(1f);

			Assert.Equal(1, Count("Vampire_common"));
		}

		[Fact]
		public void PurpleWizardTeleportsAwayFromASpell()
		{
			var wizard = Spawn(T.Skeleton_wizard_purple);
			// A fireball aimed just under the wizard, which spawns at (0, 2), makes it jump to
			// about ±1.5 in x and y 2.7 to 2.8. The spell still counts as a hit, and two teleport
			// effects appear.
			Player.CastSpell(Spell.TypesOfSpell.Fireball, new Vector2(0f, 0.9f));

			PlayerLoop.RunFrame(Frame);

			Assert.InRange(Math.Abs(wizard.transform.position.x), 1.4f, 1.6f);
			Assert.InRange(wizard.transform.position.y, 2.7f, 2.8f);
			Assert.True(Main.Spells.Single().GetComponent<Spell>().HitPerformed);
			Assert.Equal(2, Count("Effect_Boss_skeleton_twin_mage_teleport"));
		}

		[Fact]
		public void MagicShieldMakesTheWizardInvulnerableForTheCast()
		{
			var wizard = Spawn(T.Skeleton_wizard_blue);
			var filled = wizard.transform.Find("HP_Bar/Filled").GetComponent<tk2dClippedSprite>();
			// The Windflaw cast makes the wizard ignore damage, and its HP bar fill keeps red at
			// 1. After 1.1 s damage lands and red drops to 0.
			Player.CastSpell(Spell.TypesOfSpell.Windflaw, new Vector2(3f, 0.5f));

			PlayerLoop.RunFrame(Frame);

			Assert.Equal(Monster.StateAfterDamage.Ignored, wizard.DealDamage(100f, Spell.TypesOfSpell.Fireball, false, false));
			Assert.Equal(1f, filled.color.r);
			Run(1.1f);
			Assert.Equal(Monster.StateAfterDamage.Damaged, wizard.DealDamage(1f, Spell.TypesOfSpell.Fireball, false, false));
			Assert.Equal(0f, filled.color.r);
		}
	}
}
