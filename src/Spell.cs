/*
 * A spell in play: Update counts Life down and removes the spell once Life runs out or the spell
 * passes the top of the screen. DamagedMonsters records the monsters it has hit, filled through
 * RememberMonster. MonsterCanBeDamagedByThisSpell uses that list so a projectile hurts each
 * monster once, and the splash methods use it to spare those same monsters. Removal sets
 * Destroyed, drops the object from Main.Spells and passes it to Main.AddToTrash.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{
	public class Spell : MonoBehaviour
	{
		public const string AnimationNameExplode = "explode";

		public TypesOfSpell TypeOfSpell;
		public float Damage;
		public float Penetration;
		public float Freeze;
		public bool Unfreeze;
		public float Acid;
		public float Push;
		public float SplashRadius;
		public float SplashDamage;
		public float Life;
		public bool Projectile;
		public bool HitMonsters = true;
		public bool HitPerformed;
		public bool Destroyed;
		public AudioClip ExplodeSound;
		public List<GameObject> DamagedMonsters;

		/// <summary>
		/// Fireball and Pyroblast share Fire; None and any value not listed give Elements.None.
		/// </summary>
		public static Elements ElementBySpell(TypesOfSpell typeOfSpell)
		{
			switch (typeOfSpell)
			{
				case TypesOfSpell.Fireball:
				case TypesOfSpell.Pyroblast:
					return Elements.Fire;
				case TypesOfSpell.Frostblast:
					return Elements.Freeze;
				case TypesOfSpell.Windflaw:
					return Elements.Air;
				case TypesOfSpell.Acidcloud:
					return Elements.Acid;
				case TypesOfSpell.Thunderstorm:
					return Elements.Lightning;
			}
			return Elements.None;
		}

		private void Update()
		{
			// The spell leaves the game when its life is over or it has flown out of the top of the view.
			Life -= Time.deltaTime;
			if (Life <= 0f || Camera.main.WorldToScreenPoint(transform.position).y > Screen.height)
			{
				RemoveFromGame();
			}
		}

		public void RememberMonster(GameObject monster)
		{
			DamagedMonsters.Add(monster);
		}

		public bool MonsterCanBeDamagedByThisSpell(GameObject monster)
		{
			// An area spell acts on every frame it overlaps; a projectile hits each monster once.
			return !Projectile || !DamagedMonsters.Contains(monster);
		}

		public void DealSplashFreeze()
		{
			foreach (var monster in MonstersInSplash())
			{
				monster.DealFreeze(Freeze);
			}
		}

		public void DealSplashDamage()
		{
			foreach (var monster in MonstersInSplash())
			{
				monster.DealDamage(SplashDamage, TypeOfSpell, Unfreeze, false);
			}
		}

		private List<Monster> MonstersInSplash()
		{
			// The monsters this spell has hit itself are left out.
			var result = new List<Monster>();
			// Main.Monsters holds game objects, so each one in range yields its Monster component.
			// Positions convert to Vector2, so only x and y count: with SplashRadius 1, a monster
			// 0.6 right and 0.6 up is about 0.85 away and is included.
			foreach (var monster in Main.Monsters)
			{
				if (!DamagedMonsters.Contains(monster)
					&& Vector2.Distance(monster.transform.position, transform.position) <= SplashRadius)
				{
					result.Add(monster.GetComponent<Monster>());
				}
			}
			return result;
		}

		public void ExplodeSpellSound()
		{
			Sound.PlaySound(ExplodeSound);
		}

		public void ExplodeSpellAmination()
		{
			GetComponent<tk2dSpriteAnimator>().Play(AnimationNameExplode);
		}

		public void RemoveFromGame()
		{
			Destroyed = true;
			Main.Spells.Remove(gameObject);
			Main.AddToTrash(gameObject);
		}

		public enum TypesOfSpell
		{
			None,
			Fireball,
			Pyroblast,
			Frostblast,
			Windflaw,
			Acidcloud,
			Thunderstorm
		}

		public enum Elements
		{
			None,
			Fire,
			Freeze,
			Air,
			Lightning,
			Acid
		}
	}
}
