/*
 * Checks combat through the game's own classes. Monsters come from the GameTest helpers, spells
 * from Player.CastSpell, and PlayerLoop.RunFrame steps frames so that overlaps, Update calls and
 * end-of-frame removals take place. The asserts then read Main's static state, Save,
 * UltimateSpells, AudioSource.Played, Analytics.Events and the text effects shown.
 */
using System;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;
using T = Assets.Scripts.Monster.TypeOfMonster;
using Kind = Assets.Scripts.Spell.TypesOfSpell;

namespace Tests
{
	public class CombatTests : GameTest
	{
		/// <summary>
		/// Relies on CastSpell appending the new spell to Main.Spells, since the last entry is
		/// taken as the one just cast.
		/// </summary>
		private static Spell Cast(Kind kind, float x, float y)
		{
			Player.CastSpell(kind, new Vector2(x, y));
			return Main.Spells.Last().GetComponent<Spell>();
		}

		[Fact]
		public void DamageIsScaledByElementAndKillObjectiveCompletesOnce()
		{
			var heavy = Spawn(T.Skeleton_heavy);
			heavy.DamageFromFire = 0.5f;

			// The test expects 10 Fireball damage at DamageFromFire 0.5 to cost 5 of the heavy
			// skeleton's 45 health.
			heavy.DealDamage(10f, Kind.Fireball, false, false);

			Assert.Equal(40f, heavy.Health, 3);
			Assert.Equal(40f / 45f, heavy.transform.Find("HP_Bar/Filled").GetComponent<tk2dClippedSprite>().ClipRect.width, 3);

			// Level 5's fireball objective is 15 kills.
			Main.ObjectiveFireballMonstersKilled = 13;
			// Kills 14, 15 and 16 all count, yet only one "15/15" text appears, at the kill that
			// meets the target.
			for (int i = 0; i < 3; i++)
			{
				Spawn(T.Skeleton_runner).DealDamage(100f, Kind.Fireball, false, false);
			}

			Assert.Equal(16, Main.ObjectiveFireballMonstersKilled);
			Assert.Equal(new[] { "15/15" }, Texts(TextEffect.TypeOfEffect.ObjectiveMonsters));
		}

		[Fact]
		public void FireballKillingAWeakMonsterFliesOnWeakenedUntilSpent()
		{
			var weak = Spawn(T.Tutorial_skeleton_runner, 0f, 0f);
			weak.Health = 3f;
			var strong = Spawn(T.Skeleton_heavy, 0f, 1.5f);
			var fireball = Cast(Kind.Fireball, 0f, -0.5f);

			PlayerLoop.RunFrame(Frame);

			Assert.DoesNotContain(weak.gameObject, Main.Monsters);
			// After taking the weak monster's 3 health, the fireball flies on with damage and
			// penetration both at 7.75.
			Assert.Equal(7.75f, fireball.Damage, 4);
			Assert.Equal(7.75f, fireball.Penetration, 4);
			Assert.Contains(AudioSource.Played, c => c.name == "Fireball_explode");

			// In 0.2 s more it reaches the strong monster at y 1.5, which loses the remaining
			// 7.75, and the spent fireball is gone.
			Run(0.2f);

			Assert.Equal(45f - 7.75f, strong.Health, 3);
			Assert.True(fireball.Destroyed);
			Assert.Empty(Main.Spells);
		}

		[Fact]
		public void PyroblastSplashesAndFrostblastFreezesTheMonstersAround()
		{
			var hit = Spawn(T.Skeleton_heavy, -1.5f, 0f);
			var near = Spawn(T.Skeleton_heavy, -1.5f, 0.5f);
			var frozen = Spawn(T.Skeleton_heavy, 1.5f, 0f);
			var alsoFrozen = Spawn(T.Skeleton_heavy, 1.5f, 0.5f);
			Cast(Kind.Pyroblast, -1.5f, -0.5f);
			Cast(Kind.Frostblast, 1.5f, -0.5f);

			PlayerLoop.RunFrame(Frame);

			// Pyroblast's direct hit takes 30 of 45 health, and its splash takes 10 off the
			// neighbour 0.5 higher.
			Assert.Equal(15f, hit.Health, 3);
			Assert.Equal(35f, near.Health, 3);
			Assert.Equal(Monster.AnimationNameFrozen, frozen.Animator.CurrentClip);
			Assert.Equal(Monster.AnimationNameFrozen, alsoFrozen.Animator.CurrentClip);
		}

		[Fact]
		public void TutorialStepAdvancesWhenItsSpellHits()
		{
			Main.CurrentLevel = 0;
			// PyroblastShow's target in Tutorial is 1, so one Pyroblast hit advances the step.
			Main.CurrentTutorialStep = Tutorial.TutorialSteps.PyroblastShow;
			Spawn(T.Tutorial_skeleton_warrior, 0f, 0f);
			Cast(Kind.Pyroblast, 0f, -0.5f);

			PlayerLoop.RunFrame(Frame);

			Assert.Equal(Tutorial.TutorialSteps.PyroblastPractice, Main.CurrentTutorialStep);
		}

		[Fact]
		public void WindflawPushesUpLessTowardTheTopAndRefreshesItsCooldownOncePerMonster()
		{
			Save.UpgradeProgress[(int)Upgrades.UpgradeType.Windflaw_cooldown_on_hit] = 10;
			var low = Spawn(T.Tutorial_skeleton_warrior, -1.5f, -2f);
			var high = Spawn(T.Tutorial_skeleton_warrior, 1.5f, 3f);
			Cast(Kind.Windflaw, -1.5f, -2.4f);
			Cast(Kind.Windflaw, 1.5f, 2.6f);

			PlayerLoop.RunFrame(Frame);
			PlayerLoop.RunFrame(Frame);

			// Compares each monster's rise from its start at -2 and 3: the low one must have risen
			// more.
			Assert.True(low.transform.position.y + 2f > high.transform.position.y - 3f);
			Assert.True(low.transform.position.y > -2f);
			Assert.True(low.Health < low.MaxHealth);
			// Two frames pass with each Windflaw over a monster and leave the cooldown at 18; as
			// the test's name says, each monster refreshes it once, not once per frame.
			Assert.Equal(18f, UltimateSpells.Cooldowns[(int)Kind.Windflaw], 3);
		}

		[Fact]
		public void AcidcloudDamagesAndAcidsOverTime()
		{
			var warrior = Spawn(T.Tutorial_skeleton_warrior, 0f, 0f);
			Cast(Kind.Acidcloud, 0f, 0f);

			// Half a second in the cloud should cost about 2.5 health, within 0.1 either way.
			Run(0.5f);

			Assert.InRange(warrior.Health, warrior.MaxHealth - 2.6f, warrior.MaxHealth - 2.4f);
			Assert.True(warrior.transform.FindChild("Sprite").GetComponent<tk2dSprite>().color.r < Castle.CurrentLightColor().r);
		}

		[Fact]
		public void CrowdedMonstersPushApartButOnlyAParalysedOneMovesAFrozenOne()
		{
			var frozen = Spawn(T.Tutorial_skeleton_warrior, 0f, 0f);
			var walker = Spawn(T.Tutorial_skeleton_warrior, 0.3f, 0f);
			frozen.DealFreeze(5f);

			PlayerLoop.RunFrame(Frame);

			Assert.Equal(0f, frozen.transform.position.x);
			Assert.True(walker.transform.position.x > 0.3f);

			walker.DealFreeze(5f);
			PlayerLoop.RunFrame(Frame);

			// Once the walker is frozen too, it pushes the first monster to the left.
			Assert.True(frozen.transform.position.x < 0f);
		}

		[Fact]
		public void DeathEffectsAreAcidFrozenOrPlain()
		{
			// Gives each set of death effects its own name and count (2, 3 or 4), so the kill that
			// made them can be told apart.
			Monster Dying()
			{
				var monster = Spawn(T.Skeleton_warrior);
				monster.DeathEffects = new[] { Effect.TypeOfEffect.Summon_red_medium };
				monster.DeathEffectsCount = new[] { 2 };
				monster.DeathFrozenEffects = new[] { Effect.TypeOfEffect.Part_unfreeze };
				monster.DeathFrozenEffectsCount = new[] { 3 };
				monster.DeathAcidedEffects = new[] { Effect.TypeOfEffect.Effect_Boss_skeleton_twin_mage_teleport };
				monster.DeathAcidedEffectsCount = new[] { 4 };
				return monster;
			}

			// Acid wins over frost: the acided, frozen monster yields the 4 acided effects, a
			// Frostblast kill the 3 frozen ones, and a plain kill the 2 plain ones.
			var acided = Dying();
			acided.DealAcid(0.5f);
			acided.DealFreeze(1f);
			acided.Kill(false);
			Dying().Kill(false, Kind.Frostblast);
			Dying().Kill(false);

			Assert.Equal(4, Live<Effect>().Count(e => e.name == "Effect_Boss_skeleton_twin_mage_teleport"));
			Assert.Equal(3, Live<Effect>().Count(e => e.name == "Part_unfreeze"));
			Assert.Equal(2, Live<Effect>().Count(e => e.name == "Summon_red_medium"));
		}

		[Fact]
		public void KillInPlayGivesLootSoundsComboAndIceCrusher()
		{
			var frozen = Spawn(T.Skeleton_king);
			frozen.DealFreeze(5f);
			frozen.DealDamage(1000f, Kind.Frostblast, false, false);
			Spawn(T.Skeleton_runner).Kill(true);
			Spawn(T.Skeleton_runner).Kill(true);

			Assert.Empty(Main.Monsters);
			Assert.InRange(Player.GameGold, 27, 31);
			Assert.Equal(3, Texts(TextEffect.TypeOfEffect.GoldAdded).Length);
			Assert.Equal(3, AudioSource.Played.Count(c => c.name == "monster_death"));
			Assert.Equal(1, Main.ObjectiveFrozenMonstersKilled);
			// Three kills in a row give one combo text, "Combo x3", at the third kill.
			Assert.Equal(new[] { "Combo x3" }, Texts(TextEffect.TypeOfEffect.Combo));

			Run(0.3f);

			Assert.Equal(0, Main.CurrentCombo);
		}

		[Fact]
		public void KillOutsidePlayGivesLootOnlyAndTutorialKillsCount()
		{
			// In the main menu a kill still pays gold but makes no combo or sound, and on level 0
			// it still counts for the tutorial.
			Main.GameState = Main.State.MainMenu;
			Main.CurrentLevel = 0;

			Spawn(T.Tutorial_skeleton_runner).Kill(true);

			Assert.Equal(1, Player.GameGold);
			Assert.Equal(0, Main.CurrentCombo);
			Assert.Empty(AudioSource.Played);
			Assert.Equal(Tutorial.TutorialSteps.FireballPractice, Main.CurrentTutorialStep);
		}

		[Fact]
		public void VampireLordDiesIntoTwoBatsZigzaggingApart()
		{
			Spawn(T.Vampire_lord).Kill(true);

			var bats = Main.Monsters.Select(m => m.GetComponent<Monster>()).ToArray();
			// WalkingParameters[1] is 60 for one bat and -60 for the other, so they zigzag in
			// opposite directions.
			Assert.Equal(new[] { 60f, -60f }, bats.Select(b => b.WalkingParameters[1]));
			Assert.All(bats, b => Assert.InRange(b.SpellChargesCooldown, 0.35f * 3f, 3f));
		}

		[Fact]
		public void SpellbookDropsUnderItsRules()
		{
			// Each case starts from a new save and no events, kills a warrior with drop chance 1,
			// and counts a drop only if the offer turned Offered with exactly one event sent.
			bool Drops(Action setup)
			{
				Save.NewGame();
				Analytics.Events.Clear();
				setup();
				var monster = Spawn(T.Skeleton_warrior);
				monster.DropSpellbookChance = 1f;
				monster.Kill(true);
				return Save.SpellbookOfferState == Save.IapSpecialOffersStates.Offered && Analytics.Events.Count == 1;
			}
			// An offer that ended at longAgo may drop again; one that ended 1000 ms later may not.
			long longAgo = Main.GetCurrentUnixTimeMilliseconds() - 1292400000L;

			Assert.True(Drops(() => { }));
			Assert.Equal("spellbook_dropped_first", Analytics.Events[0].Key);
			Assert.Equal(5, Analytics.Events[0].Value);
			// The new offer ends one day after the drop, less up to 1 s spent before this check.
			Assert.InRange(Save.SpellbookOfferEndDate - Main.GetCurrentUnixTimeMilliseconds(), Main.MillisecondsInOneDay - 1000, Main.MillisecondsInOneDay);
			Assert.Single(Live<tk2dSprite>(), s => s.name == "Spellbook");
			Assert.True(Drops(() => { Save.SpellbookOfferState = Save.IapSpecialOffersStates.Offered; Save.SpellbookOfferEndDate = longAgo; }));
			Assert.Equal("spellbook_dropped_again", Analytics.Events[0].Key);

			// Each failing case changes one condition: level 3, wave 3, the WebGL platform, an
			// offer that ended too recently, a bought spellbook, or all three charge upgrades at
			// their maximum of 25.
			Assert.False(Drops(() => Main.CurrentLevel = 3));
			Assert.False(Drops(() => Main.CurrentWaveNumber = 3));
			Assert.False(Drops(() => Application.platform = RuntimePlatform.WebGLPlayer));
			Assert.False(Drops(() => { Save.SpellbookOfferState = Save.IapSpecialOffersStates.Offered; Save.SpellbookOfferEndDate = longAgo + 1000; }));
			Assert.False(Drops(() => { Save.SpellbookOfferState = Save.IapSpecialOffersStates.Offered; Save.SpellbookOfferEndDate = longAgo; Save.PurchasedIapsList = "spellbook"; }));
			Assert.False(Drops(() =>
			{
				Save.SpellbookOfferState = Save.IapSpecialOffersStates.Offered;
				Save.SpellbookOfferEndDate = longAgo;
				Upgrades.AddUpgradeProgress(Upgrades.UpgradeType.Frostblast_charges, 25);
				Upgrades.AddUpgradeProgress(Upgrades.UpgradeType.Windflaw_charges, 25);
				Upgrades.AddUpgradeProgress(Upgrades.UpgradeType.Acidcloud_charges, 25);
			}));
		}

		[Fact]
		public void BossSummonsDieWithItWithoutLoot()
		{
			var boss = Spawn(T.Boss_skull);
			Spawn(T.Summoned_skeleton_warrior);
			Spawn(T.Projectile_throwing_axe);
			var common = Spawn(T.Skeleton_runner);

			// The boss's summoned warrior and thrown axe die with it, the common runner stays, and
			// no gold is paid.
			boss.Kill(false);

			Assert.Equal(new[] { common.gameObject }, Main.Monsters);
			Assert.Equal(0, Player.GameGold);
		}

		[Fact]
		public void MonsterIsClassifiedByItsType()
		{
			var boss = Spawn(T.Boss_vampire_antient);

			Assert.Equal(4, boss.Tier);
			Assert.Equal(new[] { MonsterClassification.MonsterClass.Boss }, boss.Class);
			Assert.NotNull(boss.GetComponent<Boss>());
			Assert.Equal(0, Monster.GetMonsterTier(T.Projectile_throwing_bone));
			Assert.Equal(new[] { MonsterClassification.MonsterClass.Summoned }, Monster.GetMonsterClasses(T.Minion_vampire_lord));
			Assert.Equal(Main.CountEnum<T>(), MonsterClassification.MonstersClasses.Length);
			Assert.Equal(Main.CountEnum<T>(), MonsterClassification.MonstersTiers.Length);
		}
	}
}
