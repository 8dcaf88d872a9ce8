/*
 * Drives one enemy in the scene. Spawn scales the inspector stats once, and then Update runs the
 * timers for spawning, freeze, block, cast, acid and spell charges on every frame. Whenever one of
 * those timers starts or ends, ChangeStates recomputes physics mobility, the paralyzed flag, the
 * animation and the tint, so all four match the timers. SetSpeed turns the walking settings, or a
 * Boss component's state and SpecialPositions, into a Rigidbody2D velocity. Spells reach it
 * through OnTriggerStay2D and then DealFreeze and DealDamage. Kill plays death effects, spawns
 * children, drops gold and maybe a spellbook, and then hands the object to Main's trash list.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using tk2dRuntime.TileMap;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Serialization;
using UnityEngine.Rendering;
using Random = UnityEngine.Random;

namespace Assets.Scripts
{
	public class Monster : MonoBehaviour
	{
		/// <summary>
		/// Spawn writes this over Gold on level 0, after all other gold scaling, so tutorial kills
		/// drop a fixed amount.
		/// </summary>
		private const int TutorialDropGold = 1;

		/// <summary>
		/// Kill multiplies Gold by a random factor between 0.8 and 1.2 and rounds up. For example,
		/// Gold 10 drops between 8 and 12.
		/// </summary>
		private const float GoldRandomInterval = 0.2f;
		/// <summary>
		/// World x at which Zigzag walkers turn their angle back toward the centre. SmoothZigzag
		/// walkers start turning a little further in, at 2.5, and turn gradually instead of at
		/// once.
		/// </summary>
		private const float ZigzagBouncingCoordX = 2.75f;
		private const float SmoothZigzagBouncingCoordX = 2.5f;

		/// <summary>
		/// Unfreeze throws this many ice shards. Each has a random speed in this range and a random
		/// direction anywhere on the full circle.
		/// </summary>
		private const int UnfreezePartsCount = 3;
		private const float UnfreezePartsMinSpeed = 1.5f;
		private const float UnfreezePartsMaxSpeed = 4.5f;

		/// <summary>
		/// Speed range for spawn particles. Their angle is drawn from 0 to pi, so they only fly
		/// sideways or upward.
		/// </summary>
		private const float SummonEffectMinSpeed = 1f;
		private const float SummonEffectMaxSpeed = 2.5f;

		/// <summary>
		/// Three speed ranges for death particles. Kill picks one set depending on whether the
		/// monster died acided, frozen or normally.
		/// </summary>
		private const float DeathPartMinSpeed = 1.5f;
		private const float DeathPartMaxSpeed = 4.5f;
		private const float AcidedDeathPartMinSpeed = 2.0f;
		private const float AcidedDeathPartMaxSpeed = 3.0f;
		private const float FrozenDeathPartMinSpeed = 1.5f;
		private const float FrozenDeathPartMaxSpeed = 3.0f;

		/// <summary>
		/// A non-Windflaw spell within this distance triggers the TeleportPurple dodge.
		/// BurstSummonSkullRed uses the larger boss radius below. The teleport moves 1.5 sideways
		/// and 0.75 up, and goes toward the centre when the monster is within 2 of either screen
		/// edge.
		/// </summary>
		private const float TeleportAvoidSpellsRadius = 1.25f;
		private const float BossSkeletonMageAvoidSpellsRadius = 2.50f;
		private const float TeleportingDistanceX = 1.5f;
		private const float TeleportingDistanceY = 0.75f;
		private const float TeleportingDistanceFromWall = 2f;
		
		/// <summary>
		/// Range at which MagicShield fires. For Windflaw it is measured only vertically, against a
		/// point one unit above the spell.
		/// </summary>
		private const float MagicShieldAvoidSpellsRadius = 1.25f;


		/// <summary>
		/// Freeze durations get a random jitter of plus or minus this many seconds.
		/// </summary>
		private const float FreezeError = 0.15f;

		/// <summary>
		/// Clip names played on the tk2dSpriteAnimator. A sprite's animation library needs clips
		/// with these names for the states it can enter.
		/// </summary>
		public const string AnimationNameMove = "move";
		public const string AnimationNameFrozen = "frozen";
		public const string AnimationNameBlock = "block";
		public const string AnimationNameCast = "cast";
		public const string AnimationNameCast2 = "cast2";
		public const string AnimationNameIdle = "idle";
		public const string AnimationNameSpawn = "spawn";
		public const string AnimationNamePrepare = "prepare";
		public const string AnimationNameCastloop = "castloop";
		public const string AnimationNameCastloop2 = "castloop2";
		public const string AnimationNameRage = "rage";
		public const string AnimationNameStopCastloop = "stop_castloop";
		public const string AnimationNameStopCastloop2 = "stop_castloop2";


		private static readonly Vector3 DebugDamageTextShift = new Vector3(0f, -0.5f, 0f);
		/// <summary>
		/// Raises objective-complete text a little above EffectsCenter, clear of the gold text that
		/// spawns there.
		/// </summary>
		private static readonly Vector3 ObjectiveCompleteTextShift = new Vector3(0f, 0.35f, 0f);

		/// <summary>
		/// The filled HP bar is a translucent green, with green at this level and half alpha.
		/// HealthBarColor switches it to translucent white while the magic shield is up.
		/// </summary>
		private const float HpBarFilledColorSaturation = 0.586f;
		private const float HpBarFilledColorTransparency = 0.5f;

		/// <summary>
		/// Acid tint reached at full acid. AcidedColor lerps from white toward it in proportion to
		/// _acided / MaxAcided.
		/// </summary>
		private Color _colorMonsterAcided = new Color(0.6f, 0.95f, 0.3f, 1f);
		/// <summary>
		/// Teleport never moves a monster higher than this offset below the top screen edge, unless
		/// it already stands above that point.
		/// </summary>
		private const float TeleportationMaxPositionY = -1.5f;

		/// <summary>
		/// Acid is capped at 1 and decays by 1 per second in Update, so full acid fades one second
		/// after the last exposure. Kill uses acid death effects only if at least 0.1 acid is left.
		/// </summary>
		private const float MaxAcided = 1.0f;
		private const float MinAcidedForAcidDeathPercent = 0.1f;

		/// <summary>
		/// Overlapping monsters push each other apart. Within 0.675 the push is 0.4 per second, and
		/// within 0.5 another 1.3 is added, both scaled by CollisionPushForce. At distance 0.4 with
		/// neither paralyzed, the push is 1.7 units per second.
		/// </summary>
		private const float MonstersPushingSpeed = 0.4f;
		private const float MonstersPushingRadius = 0.675f;
		private const float MonstersPushingCoreSpeed = 1.3f;
		private const float MonstersPushingCoreRadius = 0.5f;

		
		
		
		/// <summary>
		/// Update sets z to this factor times y, so draw depth follows vertical position. For
		/// example, y = -2 gives z = -0.006.
		/// </summary>
		private const float LayerZKoef = 0.003f;

		public int Tier = -1;
		public MonsterClassification.MonsterClass[] Class = new [] { MonsterClassification.MonsterClass.Common };

		/// <summary>
		/// These attributes let Unity load values saved under the listed older field names into the
		/// current fields.
		/// </summary>
		[FormerlySerializedAs("Max_health")] public float MaxHealth;
		[FormerlySerializedAs("Attack_damage")] public float AttackDamage;
		[FormerlySerializedAs("Blocking_time")] public float BlockingTime;
		[FormerlySerializedAs("Casting_time")] public float CastingTime;
		/// <summary>
		/// Each cast spends one of SpellMaxCharges. Update gives one back every
		/// SpellChargesMaxCooldown seconds until the count is full again.
		/// </summary>
		[FormerlySerializedAs("Spell_charges_max_cooldown")] public float SpellChargesMaxCooldown;
		[FormerlySerializedAs("Spell_max_charges")] public int SpellMaxCharges = 1;
		[FormerlySerializedAs("Gold")] public float Gold;
		[FormerlySerializedAs("Drop_spellbook_chance")] public float DropSpellbookChance;

		/// <summary>
		/// Per-element damage multipliers, chosen in DamageKoefByElement. A value of 0 makes
		/// DealDamage return Ignored for that element. FreezingTime scales freeze duration, the
		/// square root of WindPushForce (capped at 1) scales Windflaw pushing, and
		/// CollisionPushForce scales monster-to-monster pushing.
		/// </summary>
		[FormerlySerializedAs("Damage_from_fire")] public float DamageFromFire = 1f;
		[FormerlySerializedAs("Damage_from_frost")] public float DamageFromFrost = 1f;
		[FormerlySerializedAs("Damage_from_air")] public float DamageFromAir = 1f;
		[FormerlySerializedAs("Damage_from_lightning")] public float DamageFromLightning = 1f;
		[FormerlySerializedAs("Damage_from_acid")] public float DamageFromAcid = 1f;
		[FormerlySerializedAs("Freezing_time")] public float FreezingTime = 1f;
		[FormerlySerializedAs("Wind_push_force")] public float WindPushForce = 1f;
		[FormerlySerializedAs("Collision_push_force")] public float CollisionPushForce = 1f;

		/// <summary>
		/// Health restored per second, applied only while the monster is not frozen. It is capped
		/// at MaxHealth.
		/// </summary>
		[FormerlySerializedAs("Health_regen")] public float HealthRegen;
		[FormerlySerializedAs("Walking_type")] public TypeOfWalking WalkingType;
		/// <summary>
		/// Slot 0 is the speed for every walking type. Slot 1 is the heading in degrees from
		/// straight down for zigzags, and the phase in radians for Sin. Slot 2 is the target
		/// heading for SmoothZigzag and the phase rate for Sin. Slot 3 is the turn rate for
		/// SmoothZigzag and the swing amplitude for Sin. Types that read slots 2 or 3 need at least
		/// four entries set in the inspector.
		/// </summary>
		[FormerlySerializedAs("Walking_parameters")] public float[] WalkingParameters = new float[2];
		/// <summary>
		/// While this timer runs, ChangeAnimation leaves the current clip alone unless the monster
		/// is frozen. Update calls ChangeStates when the timer ends.
		/// </summary>
		[FormerlySerializedAs("Spawning_time")] public float SpawningTime;
		[FormerlySerializedAs("Spell_type")] public MonsterSpell.SpellType SpellType;

		/// <summary>
		/// Effect spawned at EffectsCenter by AddCastEffects. BurstSummonSkullRed switches it to a
		/// teleport effect for one cast and then leaves it set to Summon_red_medium.
		/// </summary>
		[FormerlySerializedAs("Cast_static_effect")]
		public Effect.TypeOfEffect CastStaticEffect;

		[FormerlySerializedAs("Cast_sound")] public AudioClip[] CastSound;
		[FormerlySerializedAs("Spawn_effects")] public Effect.TypeOfEffect[] SpawnEffects;
		/// <summary>
		/// Count arrays run parallel to their effect or monster arrays. Each count array must be at
		/// least as long as its partner, because index k of one is read alongside index k of the
		/// other.
		/// </summary>
		[FormerlySerializedAs("Spawn_effects_count")] public int[] SpawnEffectsCount;
		
		[FormerlySerializedAs("Death_effects")] public Effect.TypeOfEffect[] DeathEffects;
		[FormerlySerializedAs("Death_effects_count")] public int[] DeathEffectsCount;
		[FormerlySerializedAs("Death_frozen_effects")] public Effect.TypeOfEffect[] DeathFrozenEffects;
		[FormerlySerializedAs("Death_frozen_effects_count")] public int[] DeathFrozenEffectsCount;
		[FormerlySerializedAs("Death_acided_effects")] public Effect.TypeOfEffect[] DeathAcidedEffects;
		[FormerlySerializedAs("Death_acided_effects_count")] public int[] DeathAcidedEffectsCount;
		[FormerlySerializedAs("Death_spawn_monster_type")] public TypeOfMonster[] DeathSpawnMonsterType = new TypeOfMonster[0];
		[FormerlySerializedAs("Death_spawn_monster_count")] public int[] DeathSpawnMonsterCount = new int[0];
		
		[FormerlySerializedAs("Hit_sound")] public AudioClip[] HitSound;
		[FormerlySerializedAs("Death_voice_sound")] public AudioClip[] DeathVoiceSound;
		[FormerlySerializedAs("Death_sound")] public AudioClip[] DeathSound;
		
		/// <summary>
		/// Seconds until the next charge returns. It is public so that transformations and death
		/// spawns can set it on a new monster.
		/// </summary>
		public float SpellChargesCooldown;

		public float Health;
		/// <summary>
		/// Seconds of freeze, block and cast left. Any of the three above zero makes the monster
		/// paralyzed and kinematic. _acided runs from 0 to MaxAcided.
		/// </summary>
		private float _frozen;
		private float _acided;
		private float _blocking;
		private float _casting;
		private int _spellCharges;

		/// <summary>
		/// Makes Kill run only once, even if several hits land in the same frame.
		/// </summary>
		private bool _killed;
		/// <summary>
		/// Public because OnTriggerStay2D on the other monster reads it when deciding who gets
		/// pushed.
		/// </summary>
		public bool _paralyzed;

		private float _spawningTimeLeft;

		/// <summary>
		/// Set by the magic shield and cleared when the casting timer ends. While set, it zeroes
		/// damage and freeze and stops Windflaw from pushing.
		/// </summary>
		private bool _invulnerable;

		[FormerlySerializedAs("Spawn_sound")] public AudioClip[] SpawnSound;
		/// <summary>
		/// Offset from the transform where effects, gold text and drops appear.
		/// </summary>
		[FormerlySerializedAs("Effects_center")] public Vector3 EffectsCenter = new Vector3(0f, 0.54f, 0f);
		public string MainAnimation = AnimationNameMove;
		public string FinishingAnimation = AnimationNameMove;
		public string CastAnimation = AnimationNameCast;
		/// <summary>
		/// StartPlayingFinishingAnimation is a one-shot request that ChangeAnimation consumes.
		/// PlayingFinishingAnimation then stays set until the animator stops, and Update then goes
		/// back to MainAnimation.
		/// </summary>
		public bool StartPlayingFinishingAnimation;
		public bool PlayingFinishingAnimation;
		private Transform _transform;
		private tk2dSprite _sprite;
		public tk2dSpriteAnimator Animator;
		private Transform _hpBarTransform;

		/// <summary>
		/// Caches the "Sprite" and "HP_Bar" children, which every monster prefab must have. It also
		/// starts the monster on the ignore-collisions layer, so DealDamage ignores hits and
		/// CanCastSpell is false until MakeMortal.
		/// </summary>
		private void Awake()
		{
			_transform = transform;
			_sprite = _transform.FindChild("Sprite").transform.GetComponent<tk2dSprite>();
			Animator = _transform.FindChild("Sprite").GetComponent<tk2dSpriteAnimator>();
			_hpBarTransform = _transform.FindChild("HP_Bar");
			gameObject.layer = Main.MonsterIgnoreCollisionsLayer;
		}

		/// <summary>
		/// Scales stats in place and resets runtime state, so it must run exactly once per
		/// instance, because a second call would multiply again. Level-feature multipliers apply
		/// first, then the strength scale. For example, MaxHealth 10 with a feature bonus of 1.2
		/// and a strength scale of 2 becomes 24. Gold is then rounded up, and the tutorial override
		/// comes last.
		/// </summary>
		public void Spawn(bool moveInGroup)
		{
			MaxHealth *= LevelGeneration.LevelFeatureBonusHealth;
			Gold *= LevelGeneration.LevelFeatureBonusGold;
			AttackDamage *= LevelGeneration.LevelFeatureBonusDamage;
			DamageFromFire *= LevelGeneration.LevelFeatureBonusImmuneFire;
			DamageFromAcid *= LevelGeneration.LevelFeatureBonusImmuneAcid;
			DamageFromAir *= LevelGeneration.LevelFeatureBonusImmuneAir;
			DamageFromLightning *= LevelGeneration.LevelFeatureBonusImmuneLightning;
			DamageFromFrost *= LevelGeneration.LevelFeatureBonusImmuneFrost;
			FreezingTime *= LevelGeneration.LevelFeatureBonusImmuneFrost;
			WindPushForce *= LevelGeneration.LevelFeatureBonusImmuneAir;
			// Speed lives in slot 0, so the speed bonus is applied only when that slot exists.
			if (WalkingParameters.Length > 0)
			{
				WalkingParameters[0] *= LevelGeneration.LevelFeatureBonusSpeed;
			}
			// The regen bonus is added before the strength scale below, so the scale multiplies
			// the bonus as well.
			HealthRegen += LevelGeneration.LevelFeatureBonusHealthRegen;

			MaxHealth *= Balance.MonsterStrengthScale(Main.CurrentLevel);
			HealthRegen *= Balance.MonsterStrengthScale(Main.CurrentLevel);
			Gold = Mathf.CeilToInt(Gold * Balance.MonsterLootDropScale(Main.CurrentLevel));

			AttackDamage = DecreasedByUpgradeDamage(AttackDamage);

			if (Main.CurrentLevel == 0)
			{
				Gold = TutorialDropGold;
			}

			Health = MaxHealth;
			_frozen = 0f;
			_acided = 0f;
			_blocking = 0f;
			_casting = 0f;
			SpellChargesCooldown = 0f;
			_spellCharges = SpellMaxCharges;
			_spawningTimeLeft = SpawningTime;
			// The random walking variants are turned into concrete ones here. RandomZigzag draws a
			// heading from -a to a. ZigzagWithRandomDirection takes an integer of 0 or 1 and maps
			// it to -1 or 1, so a = 30 gives -30 or 30. RandomSmoothZigzag also copies the heading
			// into slot 2 as its target. Sin gets a random starting phase.
			if (WalkingType == TypeOfWalking.RandomZigzag)
			{
				WalkingType = TypeOfWalking.Zigzag;
				WalkingParameters[1] = Random.Range(-WalkingParameters[1], WalkingParameters[1]);
			}
			else if (WalkingType == TypeOfWalking.ZigzagWithRandomDirection)
			{
				WalkingType = TypeOfWalking.Zigzag;
				WalkingParameters[1] = (Random.Range(0,2) - 0.5f)*2f * WalkingParameters[1];
			}
			else if (WalkingType == TypeOfWalking.RandomSmoothZigzag)
			{
				WalkingType = TypeOfWalking.SmoothZigzag;
				WalkingParameters[1] = Random.Range(-WalkingParameters[1], WalkingParameters[1]);
				WalkingParameters[2] = WalkingParameters[1];
			}
			else if (WalkingType == TypeOfWalking.Sin)
			{
				WalkingParameters[1] = Random.Range(0f, Mathf.PI * 2f);
			}

			// Group members lose their own heading and start straight down, so the group keeps its
			// shape until the edges turn them.
			if (moveInGroup)
			{
				if (WalkingType == TypeOfWalking.Zigzag)
				{
					WalkingParameters[1] = 0f;
				}
				else if (WalkingType == TypeOfWalking.SmoothZigzag)
				{
					WalkingParameters[1] = 0f;
				}
			}

			// Applies the first velocity and tint. The animation stays unchanged while the spawn
			// timer is running.
			ChangeStates();

			for (var i = 0; i < SpawnEffects.Length; i++)
			{
				// The count array is read at the same index as SpawnEffects, and the effect starts
				// frozen if the monster already is.
				for (int j = SpawnEffectsCount[i], n = 0; n < j; n++)
				{
					float vectorLength = Random.Range(SummonEffectMinSpeed, SummonEffectMaxSpeed);
					float vectorAngle = Random.Range(0f, Mathf.PI);
					var speedVector = new Vector2(vectorLength * Mathf.Cos(vectorAngle),
						vectorLength * Mathf.Sin(vectorAngle));
					Effect.AddEffect(_transform.position + EffectsCenter,
						Vector3.one, SpawnEffects[i], _frozen > 0, speedVector, -25f, 5f);
				}
			}

			PlaySound(SpawnSound);
		}

		private void Update()
		{
			// Runs every frame so that depth keeps up with movement, including pushes and
			// teleports that set the position directly.
			_transform.position = new Vector3(_transform.position.x, _transform.position.y, LayerZKoef*_transform.position.y);
			if (_spawningTimeLeft > 0f)
			{
				_spawningTimeLeft -= Time.deltaTime;
				if (_spawningTimeLeft <= 0f)
				{
					_spawningTimeLeft = 0f;
					// The spawn timer ending is a state change, so the move or idle animation
					// starts here.
					ChangeStates();
				}
			}

			// Once the finishing clip has stopped, ChangeAnimation falls back to MainAnimation
			// because PlayingFinishingAnimation is now false.
			if (PlayingFinishingAnimation && !Animator.Playing)
			{
				PlayingFinishingAnimation = false;
				ChangeAnimation();
			}

			WalkingDirectionChange();
			// Each timer that reaches zero calls its stop method, and each stop method calls
			// ChangeStates. Frozen expiry goes through Unfreeze, which also throws the shards.
			if (_frozen > 0)
			{
				_frozen -= Time.deltaTime;
				if (_frozen <= 0)
				{
					Unfreeze();
				}
			}
			if (_blocking > 0)
			{
				_blocking -= Time.deltaTime;
				if (_blocking <= 0)
				{
					StopBlocking();
				}
			}
			if (_casting > 0)
			{
				_casting -= Time.deltaTime;
				if (_casting <= 0)
				{
					StopCasting();
				}
			}
			// The tint is refreshed every frame while acid remains. The frame that clamps acid to
			// 0 restores the untinted colour.
			if (_acided > 0f)
			{
				_acided -= Time.deltaTime;
				if (_acided < 0f)
				{
					_acided = 0f;
				}
				ChangeColor();
			}
			if (_frozen <= 0f)
			{
				RegenerateHealth();
			}
			// Leftover negative time carries into the next charge. For example, with a 5 s
			// cooldown, a frame that ends at -0.02 adds a charge and starts the next one at 4.98.
			// When the charges are full, the cooldown rests at 0.
			if (_spellCharges < SpellMaxCharges)
			{
				SpellChargesCooldown -= Time.deltaTime;
				if (SpellChargesCooldown <= 0f)
				{
					_spellCharges++;
					if (_spellCharges < SpellMaxCharges)
					{
						SpellChargesCooldown = SpellChargesMaxCooldown + SpellChargesCooldown;
					}
					else
					{
						SpellChargesCooldown = 0f;
					}
				}
			}
			UseSpells();
		}

		private void RegenerateHealth()
		{
			AddHealth(HealthRegen * Time.deltaTime);
		}

		/// <summary>
		/// Subtracts the player's damage-decrease upgrade and never goes below 1. For example, 5
		/// minus 2 gives 3, and 2 minus 3 gives 1.
		/// </summary>
		private static float DecreasedByUpgradeDamage(float damage)
		{
			var result = damage;
			result -= (float)Upgrades.UpgradeEffect(Upgrades.UpgradeType.Decrease_damage, Save.UpgradeProgress[(int)Upgrades.UpgradeType.Decrease_damage]);
			if (result < 1)
			{
				result = 1;
			}
			return result;
		}

		/// <summary>
		/// Adjusts heading only while the monster can move. A positive Zigzag heading moves toward
		/// +x, so at the left edge the heading is forced positive and at the right edge negative.
		/// SmoothZigzag eases toward the signed slot 2 target at slot 3 times slot 0 degrees per
		/// second; for example, 60 and 1 turn it by 60 degrees per second. Sin advances its phase
		/// by slot 2 radians per second and wraps it at 2 pi. Boss velocity is recomputed every
		/// frame.
		/// </summary>
		private void WalkingDirectionChange()
		{
			if (!_transform.GetComponent<Rigidbody2D>().isKinematic && !_paralyzed)
			{
				if (WalkingType == TypeOfWalking.Zigzag)
				{
					if (_transform.position.x <= -ZigzagBouncingCoordX)
					{
						WalkingParameters[1] = Mathf.Abs(WalkingParameters[1]);
						SetSpeed();
					}
					else if (_transform.position.x >= ZigzagBouncingCoordX)
					{
						WalkingParameters[1] = -Mathf.Abs(WalkingParameters[1]);
						SetSpeed();
					}
				}
				else if (WalkingType == TypeOfWalking.SmoothZigzag)
				{
					if (_transform.position.x <= -SmoothZigzagBouncingCoordX)
					{
						if (WalkingParameters[1] < Mathf.Abs(WalkingParameters[2]))
						{
							WalkingParameters[1] += WalkingParameters[3] * WalkingParameters[0] * Time.deltaTime;
							if (WalkingParameters[1] > Mathf.Abs(WalkingParameters[2]))
							{
								WalkingParameters[1] = Mathf.Abs(WalkingParameters[2]);
							}
							SetSpeed();
						}
					}
					else if (_transform.position.x >= SmoothZigzagBouncingCoordX)
					{
						if (WalkingParameters[1] > -Mathf.Abs(WalkingParameters[2]))
						{
							WalkingParameters[1] -= WalkingParameters[3] * WalkingParameters[0] * Time.deltaTime;
							if (WalkingParameters[1] < -Mathf.Abs(WalkingParameters[2]))
							{
								WalkingParameters[1] = -Mathf.Abs(WalkingParameters[2]);
							}
							SetSpeed();
						}
					}
				}
				else if (WalkingType == TypeOfWalking.Sin)
				{
					WalkingParameters[1] += WalkingParameters[2] * Time.deltaTime;
					if (WalkingParameters[1] >= Mathf.PI * 2f)
					{
						WalkingParameters[1] -= Mathf.PI * 2f;
					}
					SetSpeed();
				}
				else if (WalkingType == TypeOfWalking.Boss)
				{
					SetSpeed();
				}
			}
		}



		/// <summary>
		/// Writes the Rigidbody2D velocity. The Stand, LeftAndRight and MoveToBoss types have no
		/// branch here, so their velocity is not changed.
		/// </summary>
		private void SetSpeed()
		{
			if (WalkingType == TypeOfWalking.Boss)
			{
				// Each boss state works out a wanted velocity and a walkingSpeed cap. Any state
				// without a branch, and the listed casting states, end with zero velocity.
				Boss.BossStates bossState = gameObject.GetComponent<Boss>().CurrentBossState;

				float walkingSpeed = 0f;
				float walkingSpeedX = 0f;

				float walkingSpeedY = 0f;

				// The skull sweeps between x = -2 and 2, with slot 1 holding the direction as 1 or
				// -1. Its vertical speed equals the gap to SpecialPositions[0].y, so it settles
				// onto that line, and the cap below limits it.
				if (bossState == Boss.BossStates.BossSkullNormal)
				{
					if (transform.position.x <= -2f)
					{
						WalkingParameters[1] = 1f;
					}
					else if (transform.position.x >= 2f)
					{
						WalkingParameters[1] = -1f;
					}
					walkingSpeed = WalkingParameters[0];
					walkingSpeedY = GetComponent<Boss>().SpecialPositions[0].y - transform.position.y;

					walkingSpeedX = walkingSpeed*WalkingParameters[1];
				}
				else if (bossState == Boss.BossStates.BossSkullRage)
				{
					// Rage uses the same sweep, but wider (plus or minus 2.3) and 1.5 times as
					// fast.
					if (transform.position.x <= -2.3f)
					{
						WalkingParameters[1] = 1f;
					}
					else if (transform.position.x >= 2.3f)
					{
						WalkingParameters[1] = -1f;
					}
					walkingSpeed = WalkingParameters[0]*1.5f;
					walkingSpeedY = GetComponent<Boss>().SpecialPositions[0].y - transform.position.y;


					walkingSpeedX = walkingSpeed*WalkingParameters[1];
				}
				else if (bossState == Boss.BossStates.BossSkullPreparingFocusFire)
				{
					// Heads for SpecialPositions[1], with x negated when the skull is right of
					// centre. The offset is tripled at half speed. For example, with slot 0 = 2
					// the cap is 1, so the skull arrives at full capped speed and slows once it is
					// within 1/3 unit.
					float koef = 1f;
					if (transform.position.x >= 0f)
					{
						koef = -1f;
					}

					walkingSpeed = WalkingParameters[0]*0.5f;

					walkingSpeedY = GetComponent<Boss>().SpecialPositions[1].y - transform.position.y;
					walkingSpeedX = GetComponent<Boss>().SpecialPositions[1].x*koef - transform.position.x;


					walkingSpeedY *= 3f;
					walkingSpeedX *= 3f;
				}
				else if (bossState == Boss.BossStates.BossSkullPreparingRaiseSkeletons)
				{
					walkingSpeed = WalkingParameters[0]*0.5f;

					walkingSpeedY = GetComponent<Boss>().SpecialPositions[2].y - transform.position.y;
					walkingSpeedX = GetComponent<Boss>().SpecialPositions[2].x - transform.position.x;


					walkingSpeedY *= 3f;
					walkingSpeedX *= 3f;
				}
				else if (bossState == Boss.BossStates.BossSkeletonTwinWarriorNormal
					|| bossState == Boss.BossStates.BossSkeletonTwinWarriorRage 
					)
				{
					// Velocity is twice speed times the offset to SpecialPositions[3], capped by
					// walkingSpeed below. The warrior therefore slows down near the target that
					// its ThrowAxe casts pick.
					float vectorAngle = Mathf.Atan2(GetComponent<Boss>().SpecialPositions[3].y - _transform.position.y,
						GetComponent<Boss>().SpecialPositions[3].x - _transform.position.x);
					float vectorLength = Vector2.Distance(GetComponent<Boss>().SpecialPositions[3],
						(Vector2) _transform.position);
					walkingSpeed = WalkingParameters[0];
					walkingSpeedX = (Mathf.Cos(vectorAngle))*walkingSpeed*vectorLength;
					walkingSpeedY = (Mathf.Sin(vectorAngle))*walkingSpeed*vectorLength;

					walkingSpeedY *= 2f;
					walkingSpeedX *= 2f;

				}
				else if (bossState == Boss.BossStates.BossSkeletonTwinMageNormal
					|| bossState == Boss.BossStates.BossSkeletonTwinMageRage 
					)
				{
					float vectorAngle = Mathf.Atan2(GetComponent<Boss>().SpecialPositions[3].y - _transform.position.y,
						GetComponent<Boss>().SpecialPositions[3].x - _transform.position.x);
					float vectorLength = Vector2.Distance(GetComponent<Boss>().SpecialPositions[3],
						(Vector2) _transform.position);
					walkingSpeed = WalkingParameters[0];
					walkingSpeedX = (Mathf.Cos(vectorAngle))*walkingSpeed*vectorLength * 2f;
					walkingSpeedY = (Mathf.Sin(vectorAngle))*walkingSpeed*vectorLength * 2f;
				}
				else if (bossState == Boss.BossStates.BossBoneWallNormal
					
					|| bossState == Boss.BossStates.BossBoneWallBurst
					|| bossState == Boss.BossStates.BossBoneWallSummonSkeletons
					)
				{
					// The bone wall is pinned to x = 0 and moves vertically between
					// SpecialPositions[0].y at the top and SpecialPositions[1].y at the bottom.
					// Slot 1 holds the direction. At the top, slot 1 flips only if it is exactly
					// 1.
					if (_transform.position.x != 0f)
					{
						_transform.position = new Vector3(0f, _transform.position.y, _transform.position.z);
					}
					if (_transform.position.y >= GetComponent<Boss>().SpecialPositions[0].y)
					{
						if (WalkingParameters[1] == 1f)
						{
							WalkingParameters[1] = -1f;
						}
					}
					else if (transform.position.y <= GetComponent<Boss>().SpecialPositions[1].y)
					{
						WalkingParameters[1] = 1f;
					}

					walkingSpeed = WalkingParameters[0] * Mathf.Abs(WalkingParameters[1]);
					walkingSpeedY = walkingSpeed * WalkingParameters[1];
					walkingSpeedX = 0f;
				}
				

				else if (bossState == Boss.BossStates.BossVampireAntientNormal)
				{
					float vectorAngle = Mathf.Atan2(GetComponent<Boss>().SpecialPositions[3].y - _transform.position.y,
						GetComponent<Boss>().SpecialPositions[3].x - _transform.position.x);
					float vectorLength = Vector2.Distance(GetComponent<Boss>().SpecialPositions[3],
						(Vector2) _transform.position);
					walkingSpeed = WalkingParameters[0];
					walkingSpeedX = (Mathf.Cos(vectorAngle))*walkingSpeed*vectorLength * 2f;
					walkingSpeedY = (Mathf.Sin(vectorAngle))*walkingSpeed*vectorLength * 2f;
				}
				else if (bossState == Boss.BossStates.BossVampireAntientRage)
				{
					float vectorAngle = Mathf.Atan2(GetComponent<Boss>().SpecialPositions[3].y - _transform.position.y,
						GetComponent<Boss>().SpecialPositions[3].x - _transform.position.x);
					float vectorLength = Vector2.Distance(GetComponent<Boss>().SpecialPositions[3],
						(Vector2) _transform.position);
					walkingSpeed = WalkingParameters[0];
					walkingSpeedX = (Mathf.Cos(vectorAngle))*walkingSpeed*vectorLength * 2f;
					walkingSpeedY = (Mathf.Sin(vectorAngle))*walkingSpeed*vectorLength * 2f;
				}
				


				if (bossState == Boss.BossStates.BossSkullInactive
					|| bossState == Boss.BossStates.BossSkullFocusFire
					|| bossState == Boss.BossStates.BossSkullRaiseSkeletons
					 || bossState == Boss.BossStates.BossSkeletonTwinWarriorBattlecry
					 || bossState == Boss.BossStates.BossSkeletonTwinWarriorBurst
					 || bossState == Boss.BossStates.BossVampireAntientSummon
					)
				{
					walkingSpeed = 0f;
					walkingSpeedX = 0f;
					walkingSpeedY = 0f;
				}

				// Rescales an oversized vector to walkingSpeed and keeps its direction. For
				// example, a cap of 1 with (3, 4) gives (0.6, 0.8).
				if (new Vector2(walkingSpeedX,walkingSpeedY).magnitude > walkingSpeed)
				{
					float resultVAngle = Mathf.Atan2(walkingSpeedY,walkingSpeedX);
					walkingSpeedX = walkingSpeed * Mathf.Cos(resultVAngle);
					walkingSpeedY = walkingSpeed * Mathf.Sin(resultVAngle);
				}


				_transform.GetComponent<Rigidbody2D>().velocity = new Vector2(walkingSpeedX, walkingSpeedY);
			}
			else if (WalkingType == TypeOfWalking.Zigzag || WalkingType == TypeOfWalking.SmoothZigzag)
			{
				// The heading is converted from degrees to radians. Heading 0 moves straight down
				// at full speed, and the vertical part is multiplied by Screen.height /
				// Screen.width.
				_transform.GetComponent<Rigidbody2D>().velocity = new Vector2(
					Mathf.Sin(WalkingParameters[1] / 180f * Mathf.PI) * WalkingParameters[0],
					-Mathf.Cos(WalkingParameters[1] / 180f * Mathf.PI) * WalkingParameters[0] * Screen.height / Screen.width);
			}
			else if (WalkingType == TypeOfWalking.Sin)
			{
				// 3 pi / 2 points straight down, and the sine wiggle swings the angle by up to
				// slot 3 radians. Since cos(3 pi / 2 + t) = sin t, the velocity is (speed sin t,
				// -speed cos t scaled by screen height over width).
				var angle = Mathf.PI * 3f / 2f + WalkingParameters[3] * Mathf.Sin(WalkingParameters[1]);
				var scaledHeigthByWidth = Screen.height / (float) Screen.width;
				_transform.GetComponent<Rigidbody2D>().velocity = new Vector2(WalkingParameters[0] * Mathf.Cos(angle),
					WalkingParameters[0] * Mathf.Sin(angle) * scaledHeigthByWidth);
			}
		}

		/// <summary>
		/// No casting while frozen, blocking or casting, without a charge, or before MakeMortal.
		/// </summary>
		public bool CanCastSpell()
		{
			return (!_paralyzed && _spellCharges > 0 && gameObject.layer == Main.MonsterDamagedLayer);
		}

		/// <summary>
		/// Runs every frame. Summon and throw spells fire as soon as a charge is ready, while
		/// TeleportPurple and MagicShield wait for a nearby spell. Most branches go through
		/// CastSpell, which spends a charge and may start the casting timer. That timer paralyzes
		/// the monster and blocks the next cast until it ends.
		/// </summary>
		private void UseSpells()
		{
			if (CanCastSpell())
			{
				if (SpellType == MonsterSpell.SpellType.TeleportPurple)
				{
					// Windflaw cannot trigger the dodge. Only the first spell in range is marked
					// HitPerformed, and then the monster teleports.
					for (int i = 0; i < Main.Spells.Count; i++)
					{
						if (Main.Spells[i].GetComponent<Spell>().TypeOfSpell != Spell.TypesOfSpell.Windflaw)
						{
							float distance = Vector2.Distance(_transform.position, Main.Spells[i].transform.position);
							if (distance <= TeleportAvoidSpellsRadius)
							{
								Main.Spells[i].GetComponent<Spell>().HitPerformed = true;
								Teleport();
								break;
							}
						}
					}
				}
				else if (SpellType == MonsterSpell.SpellType.SummonSkullRed)
				{
					CastSpell();
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position);
				}
				else if (SpellType == MonsterSpell.SpellType.SummonSkullEliteRed)
				{
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_elite_red, _transform.position);
				}
				else if (SpellType == MonsterSpell.SpellType.SummonSkeletonWarrior)
				{
					CastSpell();
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_warrior, _transform.position);
				}
				else if (SpellType == MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldBySkull)
				{
					CastSpell(false);
					float positionX = Random.Range(GetComponent<Boss>().SpecialPositions[3].x,
						GetComponent<Boss>().SpecialPositions[4].x);
					float positionY = Random.Range(GetComponent<Boss>().SpecialPositions[3].y,
						GetComponent<Boss>().SpecialPositions[4].y);
					var position = new Vector2(positionX, positionY);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_warrior, position);
				}
				else if (SpellType == MonsterSpell.SpellType.SummonOozeSlime)
				{
					CastSpell();
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_ooze_slime, _transform.position);
				}
				else if (SpellType == MonsterSpell.SpellType.ThrowAxe)
				{
					// After throwing, picks the warrior's next SpecialPositions[3] target by
					// drawing random points inside the SpecialPositions[0] to [1] rectangle until
					// one lies at least 2 units away. The rectangle must contain such a point, or
					// the loop keeps drawing.
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_axe,
						_transform.position + (new Vector3(-0.4f, 0.3f, 0)));
					var coord = new Vector2();
					float distance = 0f;
					while (distance < 2f)
					{
						coord = new Vector2(
							Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
								GetComponent<Boss>().SpecialPositions[1].x),
							Random.Range(GetComponent<Boss>().SpecialPositions[0].y,
								GetComponent<Boss>().SpecialPositions[1].y));
						distance = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), coord);
					}
					GetComponent<Boss>().SpecialPositions[3] = coord;
				}
				else if (SpellType == MonsterSpell.SpellType.ThrowAxeBurst)
				{
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_axe,
						_transform.position + (new Vector3(-0.4f, 0.3f, 0)));
					LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_axe,
						_transform.position + (new Vector3(0.4f, 0.3f, 0)));
				}
				else if (SpellType == MonsterSpell.SpellType.BattlecryCallHeavySkeleton)
				{
					CastSpell(false);
					var position = new Vector2(_transform.position.x, GetComponent<Boss>().SpecialPositions[2].y);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_heavy, position);
				}
				else if (SpellType == MonsterSpell.SpellType.ThrowPoweredAxe)
				{
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_axe_powered,
						_transform.position + (new Vector3(-0.4f, 0.3f, 0)));
					var coord = new Vector2();
					float distance = 0f;
					while (distance < 1.5f)
					{
						coord = new Vector2(
							Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
								GetComponent<Boss>().SpecialPositions[1].x),
							Random.Range(GetComponent<Boss>().SpecialPositions[0].y,
								GetComponent<Boss>().SpecialPositions[1].y));
						distance = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), coord);
					}
					GetComponent<Boss>().SpecialPositions[3] = coord;
				}
				else if (SpellType == MonsterSpell.SpellType.BurstSummonSkullRed)
				{
					// When a non-Windflaw spell comes within 2.5, the mage plays one of two boss
					// sounds with equal odds and casts the teleport effect where it stands. It
					// then leaves two skulls, jumps to a random point at least 1.75 away, plays
					// the same effect again and leaves two more skulls. With no spell in range it
					// drops five skulls in a small cross. Both paths then summon a red wizard and
					// choose a new movement target.
					bool setMagicShield = false;
					for (int i = 0; i < Main.Spells.Count; i++)
					{
						if (Main.Spells[i].GetComponent<Spell>().TypeOfSpell != Spell.TypesOfSpell.Windflaw)
						{
							float distance = Vector2.Distance(_transform.position,
								Main.Spells[i].transform.position);
							if (distance <= BossSkeletonMageAvoidSpellsRadius)
							{
								Main.Spells[i].GetComponent<Spell>().HitPerformed = true;
								setMagicShield = true;
								break;
							}
						}
					}

					if (setMagicShield)
					{
						if (Random.Range(0f, 100f) < 50f)
						{
							Sound.PlaySound(GetComponent<Boss>().SpecialSounds[1]);
						}
						else
						{
							Sound.PlaySound(GetComponent<Boss>().SpecialSounds[2]);
						}
						CastStaticEffect = Effect.TypeOfEffect.Effect_Boss_skeleton_twin_mage_teleport;
						CastSpell();
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(-0.2f, 0, 0)));
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(0.2f, 0, 0)));
						var coord = new Vector2();
						float distance = 0f;
						while (distance < 1.75f)
						{
							coord = new Vector2(
								Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
									GetComponent<Boss>().SpecialPositions[1].x),
								Random.Range(GetComponent<Boss>().SpecialPositions[0].y,
									GetComponent<Boss>().SpecialPositions[1].y));
							distance = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), coord);
						}
						_transform.position = new Vector3(coord.x,coord.y,_transform.position.z);
						AddCastEffects();
						CastStaticEffect = Effect.TypeOfEffect.Summon_red_medium;
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(-0.2f, 0, 0)));
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(0.2f, 0, 0)));
					}	
					else
					{
						CastSpell();
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(-0.2f, 0, 0)));
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(0.2f, 0, 0)));
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(-0.1f, -0.1f, 0)));
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(0.1f, -0.1f, 0)));
						LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skull_red, _transform.position + (new Vector3(0, -0.2f, 0)));
					}
			

					var position = new Vector2(_transform.position.x, GetComponent<Boss>().SpecialPositions[2].y);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_wizard_red, position);

					var positionOfCoordForMoving = new Vector2();
					float distanceOfMoveInBattlecryAndBurst = 0f;
					while (distanceOfMoveInBattlecryAndBurst < 1.5f)
					{
						positionOfCoordForMoving = new Vector2(
							Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
								GetComponent<Boss>().SpecialPositions[1].x),
							Random.Range(GetComponent<Boss>().SpecialPositions[0].y,
								GetComponent<Boss>().SpecialPositions[1].y));
						distanceOfMoveInBattlecryAndBurst = Vector2.Distance(
							new Vector2(_transform.position.x, _transform.position.y), positionOfCoordForMoving);
					}
					GetComponent<Boss>().SpecialPositions[3] = positionOfCoordForMoving;
				}
				else if (SpellType == MonsterSpell.SpellType.SummonSkeletonWarriorOnFieldByMage)
				{
					CastSpell();

					float positionX = Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
						GetComponent<Boss>().SpecialPositions[1].x);
					float positionY = Random.Range(GetComponent<Boss>().SpecialPositions[0].y,
						GetComponent<Boss>().SpecialPositions[1].y);
					var position = new Vector2(positionX, positionY);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_warrior, position);

					var positionOfCoordForMoving = new Vector2();
					float distanceOfMoveInBattlecryAndBurst = 0f;
					while (distanceOfMoveInBattlecryAndBurst < 1.5f)
					{
						positionOfCoordForMoving = new Vector2(
							Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
								GetComponent<Boss>().SpecialPositions[1].x),
							Random.Range(GetComponent<Boss>().SpecialPositions[0].y,
								GetComponent<Boss>().SpecialPositions[1].y));
						distanceOfMoveInBattlecryAndBurst = Vector2.Distance(
							new Vector2(_transform.position.x, _transform.position.y), positionOfCoordForMoving);
					}
					GetComponent<Boss>().SpecialPositions[3] = positionOfCoordForMoving;
				}
				else if (SpellType == MonsterSpell.SpellType.WallThrowSkullOrBone)
				{
					// Throws a bone or a skull with equal odds, from a random x along the
					// SpecialPositions[2].y line.
					CastSpell(false);

					float positionX = Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
						GetComponent<Boss>().SpecialPositions[1].x);
					var position = new Vector2(positionX, GetComponent<Boss>().SpecialPositions[2].y);

					int randomTypeOfThrow = Random.Range(0, 2);
					if (randomTypeOfThrow == 0)
					{
						LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_bone, position);
					}
					else
					{
						LevelGeneration.CreateMonster(TypeOfMonster.Projectile_throwing_skull,  position);
					}
				}
				else if (SpellType == MonsterSpell.SpellType.WallThrowBurstRandom)
				{
					CastSpell(false);

					// Picks the projectile type and then one of four six-shot patterns: x from
					// -2.5 to 2.5 in steps of 1, the left half from -2.5 to 0, the right half from
					// 0 to 2.5, or the middle from -1.25 to 1.25 in steps of 0.5.
					int randomTypeOfThrow = Random.Range(0, 2);
					var typeOfProjectile = TypeOfMonster.Projectile_throwing_skull;
					if (randomTypeOfThrow == 0)
					{
						typeOfProjectile = TypeOfMonster.Projectile_throwing_bone;
					}

					randomTypeOfThrow = Random.Range(0, 4);
					switch (randomTypeOfThrow)
					{
						case 0:
							for (float i = -2.5f; i <= 2.5f; i += 1f)
							{
								LevelGeneration.CreateMonster(typeOfProjectile,
									new Vector2(i, GetComponent<Boss>().SpecialPositions[2].y));
							}
							break;
						case 1:
							for (float i = -2.5f; i <= 0f; i += 0.5f)
							{
								LevelGeneration.CreateMonster(typeOfProjectile,
									new Vector2(i, GetComponent<Boss>().SpecialPositions[2].y));
							}
							break;
						case 2:
							for (float i = 0f; i <= 2.5f; i += 0.5f)
							{
								LevelGeneration.CreateMonster(typeOfProjectile,
									new Vector2(i, GetComponent<Boss>().SpecialPositions[2].y));
							}
							break;
						case 3:
							for (float i = -1.25f; i <= 1.25f; i += 0.5f)
							{
								LevelGeneration.CreateMonster(typeOfProjectile,
									new Vector2(i, GetComponent<Boss>().SpecialPositions[2].y));
							}
							break;
					}
				}
				else if (SpellType == MonsterSpell.SpellType.WallSummonSkeletons)
				{
					CastSpell(false);

					float positionX = Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
						GetComponent<Boss>().SpecialPositions[1].x);
					var position = new Vector2(positionX, GetComponent<Boss>().SpecialPositions[2].y);

					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_skeleton_runner, position);
				}
				else if (SpellType == MonsterSpell.SpellType.VampireCommonTransformToBat)
				{
					CastSpell(false);
					// The new form keeps the same health fraction. For example, 30 of 60 health
					// becomes 20 of a new maximum of 40. Its charges start empty with a full
					// cooldown, so it cannot switch back at once. The old object is removed
					// without a death or loot.
					var newMonster = LevelGeneration.SpawnMonsterImmediately(TypeOfMonster.Vampire_common_bat_form,
						gameObject.transform.position);
					newMonster.GetComponent<Monster>().Health = Health / MaxHealth * newMonster.GetComponent<Monster>().MaxHealth;
					newMonster.GetComponent<Monster>().ChangeHealthBar();
					newMonster.GetComponent<Monster>()._spellCharges = 0;
					newMonster.GetComponent<Monster>().SpellChargesCooldown = newMonster.GetComponent<Monster>().SpellChargesMaxCooldown;
					RemoveFromGame();
				}
				else if (SpellType == MonsterSpell.SpellType.VampireCommonTransformToVampire)
				{
					CastSpell(false);
					var newMonster = LevelGeneration.SpawnMonsterImmediately(TypeOfMonster.Vampire_common,
						gameObject.transform.position);
					newMonster.GetComponent<Monster>().Health = Health / MaxHealth * newMonster.GetComponent<Monster>().MaxHealth;
					newMonster.GetComponent<Monster>().ChangeHealthBar();
					newMonster.GetComponent<Monster>()._spellCharges = 0;
					newMonster.GetComponent<Monster>().SpellChargesCooldown = newMonster.GetComponent<Monster>().SpellChargesMaxCooldown;
					RemoveFromGame();
				}
				else if (SpellType == MonsterSpell.SpellType.MinionVampireCommonTransformToBat)
				{
					CastSpell(false);
					var newMonster = LevelGeneration.SpawnMonsterImmediately(TypeOfMonster.Minion_vampire_common_bat_form,
						gameObject.transform.position);
					newMonster.GetComponent<Monster>().Health = Health / MaxHealth * newMonster.GetComponent<Monster>().MaxHealth;
					newMonster.GetComponent<Monster>().ChangeHealthBar();
					newMonster.GetComponent<Monster>()._spellCharges = 0;
					newMonster.GetComponent<Monster>().SpellChargesCooldown = newMonster.GetComponent<Monster>().SpellChargesMaxCooldown;
					RemoveFromGame();
				}
				else if (SpellType == MonsterSpell.SpellType.MinionVampireCommonTransformToVampire)
				{
					CastSpell(false);
					var newMonster = LevelGeneration.SpawnMonsterImmediately(TypeOfMonster.Minion_vampire_common,
						gameObject.transform.position);
					newMonster.GetComponent<Monster>().Health = Health / MaxHealth * newMonster.GetComponent<Monster>().MaxHealth;
					newMonster.GetComponent<Monster>().ChangeHealthBar();
					newMonster.GetComponent<Monster>()._spellCharges = 0;
					newMonster.GetComponent<Monster>().SpellChargesCooldown = newMonster.GetComponent<Monster>().SpellChargesMaxCooldown;
					RemoveFromGame();
				}
				else if (SpellType == MonsterSpell.SpellType.SummonBatBloody)
				{
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_bat_bloody,
						_transform.position + (new Vector3(0.4f, 0f, 0)));
					var coord = new Vector2();
					float distance = 0f;
					while (distance < 2f)
					{
						coord = new Vector2(
							Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
								GetComponent<Boss>().SpecialPositions[1].x),
							Random.Range(GetComponent<Boss>().SpecialPositions[0].y,
								GetComponent<Boss>().SpecialPositions[1].y));
						distance = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), coord);
					}
					GetComponent<Boss>().SpecialPositions[3] = coord;
				}
				else if (SpellType == MonsterSpell.SpellType.SummonGroupOfBatsBloody)
				{
					CastSpell(false);
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_bat_bloody,
						_transform.position + (new Vector3(0.05f, 0f, 0)));
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_bat_bloody,
						_transform.position + (new Vector3(-0.4f, 0f, 0)));
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_bat_bloody,
						_transform.position + (new Vector3(0.4f, 0f, 0)));
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_bat_bloody,
						_transform.position + (new Vector3(-0.2f, 0f, 0)));
					LevelGeneration.CreateMonster(TypeOfMonster.Summoned_bat_bloody,
						_transform.position + (new Vector3(0.2f, 0f, 0)));
					var coord = new Vector2();
					float distance = 0f;
					while (distance < 2f)
					{
						coord = new Vector2(
							Random.Range(GetComponent<Boss>().SpecialPositions[0].x,
								GetComponent<Boss>().SpecialPositions[1].x),
							Random.Range(GetComponent<Boss>().SpecialPositions[0].y,
								GetComponent<Boss>().SpecialPositions[1].y));
						distance = Vector2.Distance(new Vector2(_transform.position.x, _transform.position.y), coord);
					}
					GetComponent<Boss>().SpecialPositions[3] = coord;
				}
				else if (SpellType == MonsterSpell.SpellType.SummonMinionVampireLord)
				{
					// Casts without the effect or the sound and places the minion on the
					// SpecialPositions[2].y line below the boss.
					CastSpell(false,false);
					var position = new Vector2(_transform.position.x, GetComponent<Boss>().SpecialPositions[2].y);
					LevelGeneration.CreateMonster(TypeOfMonster.Minion_vampire_lord, position);
				}
				// Windflaw is measured only by height difference to a point one unit above it.
				// Other spells use plain distance. The first spell in range raises the shield.
				if (SpellType == MonsterSpell.SpellType.MagicShield)
				{
					for (int i = 0; i < Main.Spells.Count; i++)
					{
						float distance = Vector2.Distance(_transform.position, Main.Spells[i].transform.position);
						if (Main.Spells[i].GetComponent<Spell>().TypeOfSpell == Spell.TypesOfSpell.Windflaw)
						{
							distance = Mathf.Abs(_transform.position.y - (Main.Spells[i].transform.position.y + 1f));
						}
							if (distance <= MagicShieldAvoidSpellsRadius)
							{
								CreateMagicShield();
								break;
							}
					}
				}
			}
		}


		/// <summary>
		/// Spends a charge and makes the monster invulnerable. StopCasting clears this when the
		/// casting timer runs out.
		/// </summary>
		public void CreateMagicShield()
		{
			CastSpell(false);
			_invulnerable = true;
			SetHealthBarColor();
		}

		private void DisableMagicShield()
		{
			_invulnerable = false;
			SetHealthBarColor();
		}

		/// <summary>
		/// Hits are Ignored before MakeMortal, while invulnerable, or when the element multiplier
		/// zeroes them. For example, fire damage 10 with DamageFromFire 0.5 removes 5. A killing
		/// blow counts toward that spell's objective and then calls Kill with loot. A non-lethal
		/// hit refreshes the bar, starts blocking and, if asked, breaks the freeze.
		/// </summary>
		public StateAfterDamage DealDamage(float damage, Spell.TypesOfSpell typeOfSpell, bool unfreeze, bool playSound)
		{
			StateAfterDamage resultState = StateAfterDamage.Ignored;
			if (gameObject.layer == Main.MonsterDamagedLayer)
			{
				var totalDamage = damage
				                  * DamageKoefByElement(Spell.ElementBySpell(typeOfSpell));

				if (_invulnerable)
				{
					totalDamage = 0f;
				}

				if (totalDamage > 0f)
				{
					Health -= totalDamage;
					if (Health <= 0f)
					{
						// Only these five spell types have kill objectives. A CompletedNow result
						// shows the progress text over the monster.
						switch (typeOfSpell)
						{
							case Spell.TypesOfSpell.Fireball:
								Main.ObjectiveFireballMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_fireball) ==
								    Main.CompleteConditionResult.CompletedNow)
								{
									ObjectiveCompleteTextOverMonster(
										Balance.ObjectiveProgressText(Main.ObjectiveFireballMonstersKilled,
											Balance.ActualLevelNumber(Main.CurrentLevel),
											Balance.Objective.Kill_with_fireball));
								}
								break;
							case Spell.TypesOfSpell.Pyroblast:
								Main.ObjectivePyroblastMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_pyroblast) ==
								    Main.CompleteConditionResult.CompletedNow)
								{
									ObjectiveCompleteTextOverMonster(
										Balance.ObjectiveProgressText(Main.ObjectivePyroblastMonstersKilled,
											Balance.ActualLevelNumber(Main.CurrentLevel),
											Balance.Objective.Kill_with_pyroblast));
								}
								break;
							case Spell.TypesOfSpell.Windflaw:
								Main.ObjectiveWindflawMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_windflaw) ==
								    Main.CompleteConditionResult.CompletedNow)
								{
									ObjectiveCompleteTextOverMonster(
										Balance.ObjectiveProgressText(Main.ObjectiveWindflawMonstersKilled,
											Balance.ActualLevelNumber(Main.CurrentLevel),
											Balance.Objective.Kill_with_windflaw));
								}
								break;
							case Spell.TypesOfSpell.Acidcloud:
								Main.ObjectiveAcidcloudMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_acidcloud) ==
								    Main.CompleteConditionResult.CompletedNow)
								{
									ObjectiveCompleteTextOverMonster(
										Balance.ObjectiveProgressText(Main.ObjectiveAcidcloudMonstersKilled,
											Balance.ActualLevelNumber(Main.CurrentLevel),
											Balance.Objective.Kill_with_acidcloud));
								}
								break;
							case Spell.TypesOfSpell.Thunderstorm:
								Main.ObjectiveThunderstormMonstersKilled++;
								if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Kill_with_thunderstorm) ==
								    Main.CompleteConditionResult.CompletedNow)
								{
									ObjectiveCompleteTextOverMonster(
										Balance.ObjectiveProgressText(Main.ObjectiveThunderstormMonstersKilled,
											Balance.ActualLevelNumber(Main.CurrentLevel),
											Balance.Objective.Kill_with_thunderstorm));
								}
								break;
						}
						resultState = StateAfterDamage.Killed;
						Kill(true,typeOfSpell);
					}
					else
					{
						resultState = StateAfterDamage.Damaged;
						ChangeHealthBar();
						StartBlocking(playSound);
						if (_frozen > 0 && unfreeze)
						{
							Unfreeze();
						}
					}
				}
			}
			return resultState;
		}

		private void ObjectiveCompleteTextOverMonster(string text)
		{
			TextEffect.AddTextEffect(_transform.position + EffectsCenter + ObjectiveCompleteTextShift, TextEffect.TypeOfEffect.ObjectiveMonsters, text, new Vector2(0f, 0f), -120, -115, 1f);
		}

		/// <summary>
		/// Clamps to MaxHealth and refreshes the bar. Regeneration calls this every unfrozen frame.
		/// </summary>
		private void AddHealth(float addHealth)
		{
			Health += addHealth;
			if (Health > MaxHealth)
			{
				Health = MaxHealth;
			}
			ChangeHealthBar();
		}

		/// <summary>
		/// Adds acid and caps it at 1. For example, 0.8 plus 0.5 gives 1.
		/// </summary>
		public void DealAcid(float acidAmount)
		{
			_acided += acidAmount;
			if (_acided > MaxAcided)
			{
				_acided = MaxAcided;
			}
		}

		/// <summary>
		/// Any element without a case here takes full damage.
		/// </summary>
		private float DamageKoefByElement(Spell.Elements element)
		{
			switch (element)
			{
				case Spell.Elements.Fire:
					return DamageFromFire;
				case Spell.Elements.Freeze:
					return DamageFromFrost;
				case Spell.Elements.Air:
					return DamageFromAir;
				case Spell.Elements.Lightning:
					return DamageFromLightning;
				case Spell.Elements.Acid:
					return DamageFromAcid;
			}
			return 1f;
		}

		/// <summary>
		/// Regular monsters hide the bar at full health, but bosses always show it. The fraction
		/// splits the clip rects: at 30 of 40, Filled shows 0 to 0.75 and Empty starts at 0.75.
		/// </summary>
		private void ChangeHealthBar()
		{
			if (Health >= MaxHealth && GetComponent<Boss>() == null)
			{
				_hpBarTransform.gameObject.SetActive(false);
			}
			else
			{
				_hpBarTransform.FindChild("Empty").GetComponent<tk2dClippedSprite>().ClipRect = new Rect(Health / MaxHealth, 0, 1f, 1f);
				_hpBarTransform.FindChild("Filled").GetComponent<tk2dClippedSprite>().ClipRect = new Rect(0, 0, Health / MaxHealth, 1f);
				_hpBarTransform.gameObject.SetActive(true);
			}
		}

		private Color HealthBarColor()
		{
			if (_invulnerable)
			{
				return new Color(1f, 1f, 1f, HpBarFilledColorTransparency);
			}
			else
			{
				return new Color(0, HpBarFilledColorSaturation, 0, HpBarFilledColorTransparency);
			}
		}

		private void SetHealthBarColor()
		{
			_transform.Find("HP_Bar/Filled").GetComponent<tk2dClippedSprite>().color = HealthBarColor();
		}

		/// <summary>
		/// Duration is scaled by FreezingTime, and a zero result or the shield skips the freeze
		/// entirely. A new freeze only extends the current one. For example, 1.2 s left followed by
		/// a 0.9 s hit keeps 1.2 s.
		/// </summary>
		public void DealFreeze(float freezeTime)
		{
			var resultFreezeTime = freezeTime * FreezingTime;
			if (_invulnerable)
			{
				resultFreezeTime = 0f;
			}
			if (resultFreezeTime > 0f)
			{
				float newFreezeTime = resultFreezeTime + Random.Range(-FreezeError, FreezeError);
				if (_frozen < newFreezeTime)
				{
					_frozen = newFreezeTime;
				}
				ChangeStates();
			}
		}

		/// <summary>
		/// Called when the timer ends, or by a hit from a spell with its unfreeze flag. The states
		/// are recomputed before the shards appear.
		/// </summary>
		public void Unfreeze()
		{
			_frozen = 0f;
			ChangeStates();

			for (int i = 0; i < UnfreezePartsCount; i++)
			{
				float vectorLength = Random.Range(UnfreezePartsMinSpeed, UnfreezePartsMaxSpeed);
				float vectorAngle = Random.Range(0f, Mathf.PI * 2f);
				var speedVector = new Vector2(vectorLength * Mathf.Cos(vectorAngle),
					vectorLength * Mathf.Sin(vectorAngle));
				Effect.AddEffect(_transform.position + EffectsCenter,
					Vector3.one, Effect.TypeOfEffect.Part_unfreeze, false, speedVector, -25f);
			}
		}

		/// <summary>
		/// Monsters with BlockingTime 0 never block. Each hit restarts the timer at its full length
		/// and does not add to it.
		/// </summary>
		public void StartBlocking(bool playSound = true)
		{
			if (BlockingTime > 0f)
			{
				_blocking = BlockingTime;
				ChangeStates();
				if (playSound)
				{
					PlaySound(HitSound);
				}
			}
		}

		/// <summary>
		/// A random clip from the array; an empty array plays nothing.
		/// </summary>
		private void PlaySound(AudioClip[] clip)
		{
			if (clip.Length > 0)
			{
				var num = Random.Range(0, clip.Length);
				Sound.PlaySound(clip[num]);
			}
		}

		public void StopBlocking()
		{
			_blocking = 0f;
			ChangeStates();
		}

		/// <summary>
		/// Spends a charge and restarts the cooldown from its full length, even if part of the
		/// current cooldown had already passed.
		/// </summary>
		public void CastSpell(bool castEffect = true, bool castSound = true)
		{
			_spellCharges--;
			SpellChargesCooldown = SpellChargesMaxCooldown;
			if (CastingTime > 0f)
			{
				_casting = CastingTime;
				ChangeStates();
			}
			if (castEffect)
			{
				AddCastEffects();
			}
			if (castSound)
			{
				PlaySound(CastSound);
			}
		}

		/// <summary>
		/// Ending a MagicShield cast also drops the shield.
		/// </summary>
		private void StopCasting()
		{
			_casting = 0f;
			if (SpellType == MonsterSpell.SpellType.MagicShield)
			{
				DisableMagicShield();
			}
			ChangeStates();
		}

		/// <summary>
		/// ChangeMobility runs first because it may call SetSpeed. The animation and tint then
		/// reflect the same timers.
		/// </summary>
		public void ChangeStates()
		{
			ChangeMobility();
			ChangeParalyzed();
			ChangeAnimation();
			ChangeColor();
		}

		
		
		
		/// <summary>
		/// Multiplies the castle's current light colour by the acid tint.
		/// </summary>
		public void ChangeColor()
		{
			_sprite.color = Castle.CurrentLightColor()*AcidedColor();
		}

		/// <summary>
		/// For example, _acided 0.5 gives halfway between white and the acid colour, (0.8, 0.975,
		/// 0.65).
		/// </summary>
		private Color AcidedColor()
		{
			Color resultColor = new Color(1f,1f,1f,1f);
			if (_acided > 0f)
			{
				resultColor = Color.Lerp(new Color(1f, 1f, 1f, 1f), _colorMonsterAcided, _acided / MaxAcided);
			}

			return resultColor;
		}

		private void ChangeParalyzed()
		{
			if (_frozen > 0f)
			{
				_paralyzed = true;
			}
			else if (_blocking > 0f)
			{
				_paralyzed = true;
			}
			else if (_casting > 0f)
			{
				_paralyzed = true;
			}
			else
			{
				_paralyzed = false;
			}
		}

		/// <summary>
		/// A kinematic body stops WalkingDirectionChange from steering. When the monster becomes
		/// free again, SetSpeed restores its walking velocity.
		/// </summary>
		private void ChangeMobility()
		{
			if (_frozen > 0)
			{
				_transform.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			else if (_blocking > 0f)
			{
				_transform.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			else if (_casting > 0f)
			{
				_transform.GetComponent<Rigidbody2D>().isKinematic = true;
			}
			else
			{
				_transform.GetComponent<Rigidbody2D>().isKinematic = false;
				SetSpeed();
			}
		}

		/// <summary>
		/// Priority is frozen, then spawning (keep the current clip), then block, then cast, then
		/// idle for Stand, and otherwise the finishing or main clip. Freezing interrupts a spawn
		/// animation.
		/// </summary>
		private void ChangeAnimation()
		{
			if (_frozen > 0f)
			{
				Animator.Play(AnimationNameFrozen);
			}
			else if (_spawningTimeLeft > 0f)
			{
				return;
			}
			else if (_blocking > 0f)
			{
				Animator.Play(AnimationNameBlock);
			}
			else if (_casting > 0f)
			{
				Animator.Play(CastAnimation);
			}
			else
			{
				if (WalkingType == TypeOfWalking.Stand)
				{
					Animator.Play(AnimationNameIdle);
				}
				else
				{
					if (StartPlayingFinishingAnimation)
					{
						Animator.Play(FinishingAnimation);
						StartPlayingFinishingAnimation = false;
						PlayingFinishingAnimation = true;
					}

					if (!PlayingFinishingAnimation)
					{
						Animator.Play(MainAnimation);
					}
				}
			}
		}

		public void Kill(bool getLoot,Spell.TypesOfSpell typeOfSpell = Spell.TypesOfSpell.None)
		{
			// Acid death effects win over frozen ones, and frozen ones (or a Frostblast kill) win
			// over normal ones.
			if (!_killed)
			{
				_killed = true;
				Health = 0;
				if (_acided >= MinAcidedForAcidDeathPercent)
				{
					for (int k = 0; k < DeathAcidedEffects.Length; k++)
					{
						for (int i = DeathAcidedEffectsCount[k], n = 0; n < i; n++)
						{
							float vectorLength = Random.Range(AcidedDeathPartMinSpeed, AcidedDeathPartMaxSpeed);
							float vectorAngle = Random.Range(0f, Mathf.PI);
							var speedVector = new Vector2(vectorLength * Mathf.Cos(vectorAngle),
								vectorLength * Mathf.Sin(vectorAngle));
							Effect.AddEffect(_transform.position + EffectsCenter,
								Vector3.one, DeathAcidedEffects[k], false,
								speedVector);
						}
					}
				}
				else if (_frozen > 0f || typeOfSpell == Spell.TypesOfSpell.Frostblast)
				{
					for (int k = 0; k < DeathFrozenEffects.Length; k++)
					{
						for (int i = DeathFrozenEffectsCount[k], n = 0; n < i; n++)
						{
							float vectorLength = Random.Range(FrozenDeathPartMinSpeed, FrozenDeathPartMaxSpeed);
							float vectorAngle = Random.Range(0f, Mathf.PI);
							var speedVector = new Vector2(vectorLength * Mathf.Cos(vectorAngle),
								vectorLength * Mathf.Sin(vectorAngle));
							Effect.AddEffect(_transform.position + EffectsCenter,
								Vector3.one, DeathFrozenEffects[k], false,
								speedVector);
						}
					}
				}
				else
				{
					for (int k = 0; k < DeathEffects.Length; k++)
					{
						for (int i = DeathEffectsCount[k], n = 0; n < i; n++)
						{
							float vectorLength = Random.Range(DeathPartMinSpeed, DeathPartMaxSpeed);
							float vectorAngle = Random.Range(0f, Mathf.PI);
							var speedVector = new Vector2(vectorLength*Mathf.Cos(vectorAngle),
								vectorLength*Mathf.Sin(vectorAngle));
							Effect.AddEffect(_transform.position + EffectsCenter,
								Vector3.one, DeathEffects[k], _frozen > 0, speedVector);
						}
					}
				}

				// Sounds, combo and the frozen-kill objective count only during gameplay.
				if (Main.GameState == Main.State.Gameplay)
				{
					PlaySound(DeathSound);
					PlaySound(DeathVoiceSound);
					AddCombo();

					if (_frozen > 0f)
					{
						Main.ObjectiveFrozenMonstersKilled++;

						if (Main.CheckForObjectivesCompletedOrFailed(Balance.Objective.Ice_crusher) ==
						    Main.CompleteConditionResult.CompletedNow)
						{
							ObjectiveCompleteTextOverMonster(
								Balance.ObjectiveProgressText(Main.ObjectiveFrozenMonstersKilled,
									Balance.ActualLevelNumber(Main.CurrentLevel), Balance.Objective.Ice_crusher));
						}
					}
				}

				if (getLoot)
				{
					for (int k = 0; k < DeathSpawnMonsterType.Length; k++)
					{
						// Each child is offset by 0.01 * n on both axes so that they do not
						// overlap exactly. Bat forms start with no charges and 35 to 100 percent
						// of a full cooldown. They then zigzag at speed 1, heading at 60 degrees
						// for the first entry and -60 for the others.
						for (int i = DeathSpawnMonsterCount[k], n = 0; n < i; n++)
						{
							var newMonster = LevelGeneration.SpawnMonsterImmediately(DeathSpawnMonsterType[k],
								gameObject.transform.position - new Vector3(-0.01f * n, -0.01f * n, 0));
							if (DeathSpawnMonsterType[k] == TypeOfMonster.Vampire_common_bat_form ||
							    DeathSpawnMonsterType[k] == TypeOfMonster.Minion_vampire_common_bat_form)
							{
								newMonster.GetComponent<Monster>()._spellCharges = 0;
								newMonster.GetComponent<Monster>().SpellChargesCooldown =
									(0.35f + Random.Range(0f,0.65f)) * newMonster.GetComponent<Monster>().SpellChargesMaxCooldown;
								newMonster.GetComponent<Monster>().WalkingType = Monster.TypeOfWalking.Zigzag;
								newMonster.GetComponent<Monster>().WalkingParameters[0] = 1;
								newMonster.GetComponent<Monster>().WalkingParameters[1] = 60f * (k == 0 ? 1 : -1);
							}
						}
					}

					// Gold is randomised by plus or minus 20 percent and rounded up, so Gold 10
					// drops 8 to 12.
					DropGold(Mathf.CeilToInt(Gold*Random.Range(1f - GoldRandomInterval,1f + GoldRandomInterval)), true);

					// In the tutorial, a kill passes 1 to the objective during the fireball steps
					// and 0 otherwise.
					if (Main.CurrentLevel == 0)
					{
						if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballShow
							|| Main.CurrentTutorialStep == Tutorial.TutorialSteps.FireballPractice)
						{
							Tutorial.ChangeObjectiveProgress(1);
						}
						else
						{
							Tutorial.ChangeObjectiveProgress(0);
						}
					}

					if (SpellbookCanBeDropped())
					{
						var randomValue = Random.Range(0f, 1f);
						if (randomValue < DropSpellbookChance)
						{
							DropSpellbook();
						}
					}
				}
				if (GetComponent<Boss>() != null)
				{
					GetComponent<Boss>().Kill();
				}
				RemoveFromGame();
			}
		}

		/// <summary>
		/// Never on web builds. It also needs a positive chance, level 4 or later and a wave before
		/// the last one. The book drops if it was never offered before. If it was offered, it drops
		/// only when a fixed number of milliseconds has passed since the offer's end date, no
		/// purchases are recorded and at least two of the four charge upgrades are not maxed.
		/// </summary>
		private bool SpellbookCanBeDropped()
		{
			if (Main.WebBuild())
			{
				return false;
			}

			if (DropSpellbookChance > 0f 
				&& Main.CurrentLevel >= 4
				&& Main.CurrentWaveNumber <= Main.CurrentMaximumWaves - 1)
			{
				if (Save.SpellbookOfferState == Save.IapSpecialOffersStates.NotOffered)
				{
					return true;
				}
				else if (Save.SpellbookOfferState == Save.IapSpecialOffersStates.Offered
					&& Main.GetCurrentUnixTimeMilliseconds() - Save.SpellbookOfferEndDate >= 1292400000L
					&& Save.PurchasedIapsList == string.Empty)
				{
					var notMaxedUpgradesCountForActiveSpells = 0;

					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Frostblast_charges))
					{
						notMaxedUpgradesCountForActiveSpells++;
					}
					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Windflaw_charges))
					{
						notMaxedUpgradesCountForActiveSpells++;
					}
					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Acidcloud_charges))
					{
						notMaxedUpgradesCountForActiveSpells++;
					}
					if (!Upgrades.MaxUpgraded(Upgrades.UpgradeType.Thunderstorm_charges))
					{
						notMaxedUpgradesCountForActiveSpells++;
					}
					
					if (notMaxedUpgradesCountForActiveSpells >= 2)
					{
						return true;
					}
				}
			}
			return false;
		}

		private void DropSpellbook()
		{
			// The analytics call reads the offer state before it is set to Offered below. The
			// offer then ends one day from now.
			GameAnalytics.DropSpellbook(Balance.ActualLevelNumber(Main.CurrentLevel),
				Save.SpellbookOfferState == Save.IapSpecialOffersStates.NotOffered);
			Main.SpellbookDroppedOnLevel = true;
			Save.SpellbookOfferState = Save.IapSpecialOffersStates.Offered;
			Save.SpellbookOfferEndDate =
				Main.GetCurrentUnixTimeMilliseconds() + Main.MillisecondsInOneDay;
			Item.DropItem(Item.ItemType.Spellbook, new Vector2((_transform.position + EffectsCenter).x, (_transform.position + EffectsCenter).y));
		}

		/// <summary>
		/// Each kill adds to the combo and gives a quarter second to extend it.
		/// </summary>
		private static void AddCombo()
		{
			Main.CurrentCombo++;
			Main.ComboTimeLeft = 0.25f;

			Main.CheckForComboPerformed();
		}

		/// <summary>
		/// Takes the monster off the live list and queues it in the trash list, rather than
		/// destroying it here.
		/// </summary>
		public void RemoveFromGame()
		{
			Main.Monsters.Remove(gameObject);
			Main.AddToTrash(gameObject);
		}

		private void DropGold(float amount, bool showText)
		{
			// Gold is truncated to an int. An amount of zero gives no text and no gold.
			var gotGold = (int) amount;
			if (amount != 0)
			{
				if (showText)
				{
					TextEffect.AddTextEffect(_transform.position + EffectsCenter, TextEffect.TypeOfEffect.GoldAdded,
						"+" + Localization.GetSeparatedNumber(gotGold), new Vector2(), -120, -115);
				}
				Player.ChangeGameGold(gotGold);
			}
		}

		/// <summary>
		/// Handles three kinds of overlap: projectile spells hit once with penetration, area spells
		/// act every frame, and other monsters push.
		/// </summary>
		private void OnTriggerStay2D(Collider2D other)
		{
			if (other.gameObject.layer == Main.SpellsLayer
				&& !other.GetComponent<Spell>().Destroyed
				&& other.GetComponent<Spell>().Projectile
				&& other.GetComponent<Spell>().HitMonsters)
			{
				var spell = other.GetComponent<Spell>();
				if (spell.MonsterCanBeDamagedByThisSpell(gameObject))
				{
					if (Main.CurrentLevel == 0)
					{
						if (spell.TypeOfSpell == Spell.TypesOfSpell.Pyroblast)
						{
							if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.PyroblastShow
								|| Main.CurrentTutorialStep ==
								Tutorial.TutorialSteps.PyroblastPractice)
							{
								Tutorial.ChangeObjectiveProgress(1);
							}
						}
						else if (spell.TypeOfSpell == Spell.TypesOfSpell.Frostblast)
						{
							if (Main.CurrentTutorialStep == Tutorial.TutorialSteps.FrostblastShow
								|| Main.CurrentTutorialStep ==
								Tutorial.TutorialSteps.FrostblastPractice)
							{
								Tutorial.ChangeObjectiveProgress(1);
							}
						}
					}

					spell.HitPerformed = true;

					RememberMonster(spell);

					// Penetration is a damage budget. A kill uses only the target's remaining
					// health, as does a freezing spell that leaves the monster unfrozen. For
					// example, damage 10 and penetration 10 against 4 health leaves penetration 6.
					// The spell then continues with damage 10 × (0.25 + 0.75 × 0.6) = 7 and
					// penetration 7.
					var hpBeforeDamage = Health;

					DealFreeze(spell.Freeze);
					spell.DealSplashFreeze();
					DealDamage(spell.Damage, spell.TypeOfSpell, spell.Unfreeze, true);

					var dealtDamage = spell.Damage;
					if (_frozen == 0f && spell.Freeze > 0f)
					{
						dealtDamage = hpBeforeDamage;
					}
					if (Health <= 0f && spell.Penetration >= 0f)
					{
						dealtDamage = hpBeforeDamage;
					}
					spell.ExplodeSpellSound();
					spell.Penetration -= dealtDamage;
					if (Health > 0 || spell.Penetration <= 0f)
					{
						spell.ExplodeSpellAmination();
					}
					spell.DealSplashDamage();
					if (spell.Penetration < 0 || Health > 0f && spell.Penetration == 0f)
					{
						spell.RemoveFromGame();
					}
					else
					{
						spell.Damage = spell.Damage*(0.25f + 0.75f*(spell.Penetration/spell.Damage));
						spell.Penetration = spell.Damage;
					}
				}
			}
			if (other.gameObject.layer == Main.SpellsLayer && !other.GetComponent<Spell>().Projectile)
			{
				var spell = other.GetComponent<Spell>();
				if (spell.MonsterCanBeDamagedByThisSpell(gameObject))
				{
					if (spell.TypeOfSpell == Spell.TypesOfSpell.Windflaw)
					{
						if (!_invulnerable)
						{
							// Push is scaled by the square root of WindPushForce, capped at 1, and
							// falls off linearly from the wall up to the top of the screen. For
							// example, with the wall at 0.2 and the spell at 0.6 of screen height,
							// the factor is 1 - 0.4 / 0.8 = 0.5.
							float koef = 0f;
							float koef2 = Mathf.Pow(WindPushForce, 0.5f);
							if (koef2 > 1)
							{
								koef2 = 1;
							}
							float winPosY = 1f;
							float spellPosY = Camera.main.WorldToScreenPoint(other.transform.position).y /
							                Screen.height;
							float wallPosY = Camera.main.WorldToScreenPoint(
								Main.PlayerFort.transform.FindChild("Wall").position).y / Screen.height;
							koef = 1 - (spellPosY - wallPosY) / (winPosY - wallPosY);
							if (koef > 1)
							{
								koef = 1;
							}
							if (koef < 0)
							{
								koef = 0;
							}
						
							_transform.position +=
								new Vector3(0f,
									spell.Push
									* other.GetComponent<Rigidbody2D>().velocity.y * koef * koef2 * Time.deltaTime, 0f);
							// Area damage and acid are given per second, so they are scaled by the
							// frame time, and hit sounds are skipped.
							DealDamage(spell.Damage * Time.deltaTime, spell.TypeOfSpell, spell.Unfreeze, false);
						}
					}
					else if (spell.TypeOfSpell == Spell.TypesOfSpell.Acidcloud)
					{
						DealDamage(spell.Damage * Time.deltaTime, spell.TypeOfSpell, spell.Unfreeze, false);
						DealAcid(spell.Acid * Time.deltaTime);
					}


					spell.HitPerformed = true;

					RememberMonster(spell);
				}
			}
			else if (other.gameObject.layer == Main.MonsterDamagedLayer || other.gameObject.layer == Main.MonsterIgnoreCollisionsLayer)
			{
				// Pushes this monster away from the other. When both centres coincide, Atan2(0, 0)
				// is 0 and the push goes toward +x. A paralyzed monster gets the core push only if
				// the other monster is paralyzed too, so moving monsters slide off a stunned one.
				float vAngle = Mathf.Atan2(_transform.position.y - other.transform.position.y, _transform.position.x - other.transform.position.x);
				float distance = (other.transform.position - _transform.position).magnitude;
				
				float vectorLength = 0f;
				if (distance <= MonstersPushingCoreRadius)
				{
					if (!_paralyzed || _paralyzed && other.gameObject.GetComponent<Monster>()._paralyzed)
					{
						vectorLength += MonstersPushingCoreSpeed * CollisionPushForce;
					}
				}
				if (!_paralyzed && distance <= MonstersPushingRadius)
				{
					vectorLength += MonstersPushingSpeed * CollisionPushForce;
				}
				
				if (vectorLength > 0f)
				{
					float distanceMove = 0f;
					distanceMove = vectorLength * Time.deltaTime;
				
					_transform.position += new Vector3(Mathf.Cos(vAngle), Mathf.Sin(vAngle), 0f) * distanceMove;
				}
			}
		}

		/// <summary>
		/// Runs only on a spell's first contact with this monster. A first Windflaw contact also
		/// shortens Windflaw's cooldown by the upgrade amount.
		/// </summary>
		private void RememberMonster(Spell spell)
		{
			if (FirstHitBySpell(spell))
			{
				spell.RememberMonster(gameObject);
				if (spell.TypeOfSpell == Spell.TypesOfSpell.Windflaw)
				{
					UltimateSpells.CooldownRefresh(Spell.TypesOfSpell.Windflaw,
						(float) Upgrades.UpgradeEffect(Upgrades.UpgradeType.Windflaw_cooldown_on_hit,
							Save.UpgradeProgress
								[(int) Upgrades.UpgradeType.Windflaw_cooldown_on_hit]));
				}
			}
		}

		private bool FirstHitBySpell(Spell spell)
		{
			var firstHit = true;
			for (int i = 0; i < spell.DamagedMonsters.Count; i++)
			{
				if (spell.DamagedMonsters[i] == gameObject)
				{
					firstHit = false;
					break;
				}
			}
			return firstHit;
		}

		/// <summary>
		/// Moves the monster onto the damaged layer. From then on DealDamage applies hits and the
		/// monster can cast spells.
		/// </summary>
		public void MakeMortal()
		{
			gameObject.layer = Main.MonsterDamagedLayer;
		}

		private void Teleport()
		{
			// The height cap is this offset below the world y of the top screen edge, raised to
			// the current y if the monster already stands higher.
			float monsterMaxPositionY = Camera.main.ScreenToWorldPoint(new Vector2(0, 1f * Screen.height)).y + TeleportationMaxPositionY;
			if (monsterMaxPositionY < _transform.position.y)
			{
				monsterMaxPositionY = _transform.position.y;
			}

			CastSpell();
			// Within 2 units of the left edge it jumps right, and within 2 units of the right edge
			// it jumps left. Otherwise it jumps left or right at random. CastSpell has already
			// shown the effect at the old spot, and AddCastEffects shows it at the new one.
			int side = 1;
			if (_transform.position.x >= Camera.main.ScreenToWorldPoint(new Vector3(0, 0, 0)).x + TeleportingDistanceFromWall)
			{
				if (_transform.position.x <= Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x - TeleportingDistanceFromWall)
				{
					side = Random.Range(0, 2) * 2 - 1;
				}
				else
				{
					side = -1;
				}
			}
			else
			{
				side = 1;
			}
			var newMonsterPosition = _transform.position + new Vector3(side * TeleportingDistanceX, TeleportingDistanceY, 0f);
			if (newMonsterPosition.y > monsterMaxPositionY)
			{
				newMonsterPosition = new Vector3(newMonsterPosition.x, monsterMaxPositionY, newMonsterPosition.z);
			}
			_transform.position = newMonsterPosition;
			AddCastEffects();
		}

		private void AddCastEffects()
		{
			Effect.AddEffect(_transform.position + EffectsCenter, Vector3.one, CastStaticEffect, false, new Vector2());
		}

		/// <summary>
		/// Indexes the classification tables by the enum's integer value, so the tables must follow
		/// the enum order.
		/// </summary>
		public static int GetMonsterTier(TypeOfMonster monsterType)
		{	
			return MonsterClassification.MonstersTiers[(int) monsterType];
		}

		public static MonsterClassification.MonsterClass[] GetMonsterClasses(TypeOfMonster monsterType)
		{
			return MonsterClassification.MonstersClasses[(int) monsterType];
		}

		/// <summary>
		/// Ignored means the hit did nothing: the monster was not mortal yet, was shielded, or took
		/// zero damage.
		/// </summary>
		public enum StateAfterDamage
		{
			Damaged,
			Killed,
			Ignored
		}
		/// <summary>
		/// Values are used as table indexes, so inserting or reordering entries changes every later
		/// value.
		/// </summary>
		public enum TypeOfMonster
		{
			Skeleton_warrior,
			Skeleton_runner,
			Skeleton_heavy,
			Skeleton_king,
			Skeleton_wizard_purple,
			Ooze_skull,
			
			Tutorial_skeleton_runner,
			Tutorial_skeleton_runner_moving,
			Tutorial_skeleton_warrior,
			Tutorial_skeleton_warrior_moving,
			Skeleton_wizard_red,
			Summoned_skull_red,
			Summoned_skull_elite_red,
			
			None,
			Ooze_bone,
			Ooze_slime,
			Summoned_skeleton_warrior,
			Ooze_king,
			Summoned_ooze_slime,

			Boss_skull,
			Boss_skeleton_twin_warrior,
			Boss_skeleton_twin_mage,

			Projectile_throwing_axe,
			Summoned_skeleton_heavy,
			Projectile_throwing_axe_powered,
			
			Boss_bone_wall,
			Projectile_throwing_bone,
			Projectile_throwing_skull,
			Summoned_skeleton_runner,
			
			Vampire_common,
			Vampire_common_bat_form,
			Vampire_lord,
			
			Boss_vampire_antient,
			Summoned_bat_bloody,
			Minion_vampire_common,
			Minion_vampire_common_bat_form,
			Minion_vampire_lord,
			Skeleton_wizard_blue,
			Summoned_skeleton_wizard_red,
			Worm,
			Canibal
		}

		/// <summary>
		/// Spawn turns the random variants into Zigzag or SmoothZigzag. Stand plays the idle clip.
		/// </summary>
		public enum TypeOfWalking
		{
			Zigzag,
			Sin,
			Stand,
			LeftAndRight,
			RandomZigzag,
			SmoothZigzag,
			RandomSmoothZigzag,
			Boss,
			ZigzagWithRandomDirection,
			MoveToBoss
		}
	}
}
