using UnityEngine;

namespace Assets.Scripts
{
	public static class Player
	{
		// Each Spell.TypesOfSpell's values, in its order: damage, penetration, freeze, acid, push, speed up,
		// radius, splash radius, splash damage, life, cooldown.
		private static readonly float[][] SpellValues =
		{
			new float[11],
			new[] { 10f, 10f, 0f, 0f, 0f, 8f, 0.25f, 0f, 0f, 3f, 0f },
			new[] { 30f, 30f, 0f, 0f, 0f, 6f, 0.4f, 1f, 10f, 3f, 0f },
			new[] { 5f, 5f, 3f, 0f, 0f, 6f, 0.4f, 1f, 0f, 3f, 15f },
			new[] { 4f, 0f, 0f, 0f, 1f, 2f, 1f, 0f, 0f, 5f, 20f },
			new[] { 5f, 0f, 0f, 2f, 0f, 0.5f, 1.2f, 0f, 0f, 4f, 20f },
			new[] { 50f, 100f, 0f, 0f, 0f, 10f, 0.5f, 1.5f, 20f, 2f, 30f }
		};

		public static int GameGold;

		public static void ChangeGameGold(int amount)
		{
			GameGold += amount;
		}

		public static void CastSpell(Spell.TypesOfSpell type, Vector3 position)
		{
			var values = SpellValues[(int)type];
			var spellObject = new GameObject(type.ToString()) { layer = Main.SpellsLayer };
			spellObject.transform.position = position;
			spellObject.AddComponent<Rigidbody2D>().velocity = new Vector2(0f, values[5]);
			spellObject.AddComponent<CircleCollider2D>().radius = values[6];
			spellObject.AddComponent<tk2dSpriteAnimator>();
			var spell = spellObject.AddComponent<Spell>();
			spell.TypeOfSpell = type;
			spell.Damage = values[0];
			spell.Penetration = values[1];
			spell.Freeze = values[2];
			spell.Acid = values[3];
			spell.Push = values[4];
			spell.SplashRadius = values[7];
			spell.SplashDamage = values[8];
			spell.Life = values[9];
			// Windflaw and Acidcloud are clouds over an area; the others fly into the first monster.
			spell.Projectile = type != Spell.TypesOfSpell.Windflaw && type != Spell.TypesOfSpell.Acidcloud;
			spell.Unfreeze = type == Spell.TypesOfSpell.Fireball || type == Spell.TypesOfSpell.Pyroblast;
			spell.ExplodeSound = new AudioClip(type + "_explode");
			Main.Spells.Add(spellObject);
			// Only the ultimate spells have a cooldown.
			UltimateSpells.Cooldowns[(int)type] = values[10];
		}
	}
}
