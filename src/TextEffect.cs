/*
 * Floating text: AddTextEffect places the text at the given x and y on depth textZ, with a child
 * shadow copy at shadowZ shifted by ShadowShift. The attached TextEffect moves the pair by Speed
 * each second and destroys it after LifeTime, 2 seconds.
 */
using UnityEngine;

namespace Assets.Scripts
{
	public class TextEffect : MonoBehaviour
	{
		private const float LifeTime = 2f;
		private static readonly Vector3 ShadowShift = new Vector3(0.03f, -0.03f, 0f);

		public TypeOfEffect Type;
		public Vector2 Speed;
		public float Life = LifeTime;

		public static void AddTextEffect(Vector3 position, TypeOfEffect type, string text, Vector2 speed, float textZ,
			float shadowZ, float scale = 1f)
		{
			// The scale only sizes the drawn text.
			var textObject = new GameObject("TextEffect");
			textObject.transform.position = new Vector3(position.x, position.y, textZ);
			textObject.AddComponent<tk2dTextMesh>().text = text;
			var shadow = new GameObject("Shadow");
			shadow.transform.parent = textObject.transform;
			// Set after parenting, so this is a world position and the shadow then moves with the
			// text.
			shadow.transform.position = new Vector3(position.x, position.y, shadowZ) + ShadowShift;
			shadow.AddComponent<tk2dTextMesh>().text = text;
			var textEffect = textObject.AddComponent<TextEffect>();
			textEffect.Type = type;
			textEffect.Speed = speed;
		}

		private void Update()
		{
			transform.position += (Vector3)(Speed * Time.deltaTime);
			Life -= Time.deltaTime;
			if (Life <= 0f)
			{
				Destroy(gameObject);
			}
		}

		public enum TypeOfEffect
		{
			DebugHelp,
			ObjectiveMonsters,
			GoldAdded,
			Combo
		}
	}
}
