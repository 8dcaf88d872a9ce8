/*
 * Creates effect particles as sprite objects, tinted light blue when frozen; the type None creates
 * nothing. Each frame the particle's vertical speed changes by its gravity, and it moves by its
 * speed. Once its life reaches zero it is destroyed.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class Effect : MonoBehaviour
	{
		private static readonly Color FrozenColor = new Color(0.6f, 0.85f, 1f, 1f);

		public Vector2 Speed;
		public float Gravity;
		public float Life;

		public static void AddEffect(Vector3 position, Vector3 scale, TypeOfEffect type, bool frozen, Vector2 speed,
			float gravity = 0f, float life = 1f)
		{
			if (type == TypeOfEffect.None)
			{
				return;
			}
			var effectObject = new GameObject(type.ToString());
			effectObject.transform.position = position;
			var sprite = effectObject.AddComponent<tk2dSprite>();
			if (frozen)
			{
				sprite.color = FrozenColor;
			}
			var effect = effectObject.AddComponent<Effect>();
			effect.Speed = speed;
			effect.Gravity = gravity;
			effect.Life = life;
		}

		private void Update()
		{
			// The particle flies, falls by its gravity and is removed when its life is over.
			Speed.y += Gravity * Time.deltaTime;
			// With speed (0, 1), gravity -2 and a 1/60 s frame, speed.y becomes about 0.967 and
			// the particle moves up about 0.016.
			transform.position += (Vector3)(Speed * Time.deltaTime);
			Life -= Time.deltaTime;
			if (Life <= 0f)
			{
				Destroy(gameObject);
			}
		}

		public enum TypeOfEffect
		{
			None,
			Part_unfreeze,
			Effect_Boss_skeleton_twin_mage_teleport,
			Summon_red_medium
		}
	}
}
