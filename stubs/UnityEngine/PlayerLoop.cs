// Stand-in for the Unity engine's player loop (a host program, not rebuilt). The host calls RunFrame
// once a frame: bodies move, overlapping circle colliders report OnTriggerStay2D, behaviours update,
// and what Destroy marked goes.
using System.Linq;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static void RunFrame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => !b.isKinematic))
			{
				body.transform.position += (Vector3)(body.velocity * deltaTime);
			}

			var colliders = Object.FindObjectsOfType<CircleCollider2D>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					var a = colliders[i];
					var b = colliders[j];
					if (Vector2.Distance(a.transform.position, b.transform.position) <= a.radius + b.radius)
					{
						SendTrigger(a, b);
						SendTrigger(b, a);
					}
				}
			}

			foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (behaviour.gameObject.activeInHierarchy)
				{
					behaviour.Send("Update");
				}
			}

			foreach (var gameObject in Object.Marked)
			{
				Forget(gameObject);
			}
			Object.Marked.Clear();
			Input.Pressed.Clear();
		}

		/// <summary>Unloads the scene: every object is forgotten.</summary>
		public static void Clear()
		{
			GameObject.All.Clear();
			Object.Marked.Clear();
			Input.Pressed.Clear();
		}

		private static void SendTrigger(Collider2D receiver, Collider2D other)
		{
			if (receiver.gameObject.activeInHierarchy && other.gameObject.activeInHierarchy)
			{
				foreach (var behaviour in receiver.gameObject.Components.OfType<MonoBehaviour>().ToArray())
				{
					behaviour.Send("OnTriggerStay2D", other);
				}
			}
		}

		private static void Forget(GameObject gameObject)
		{
			foreach (var child in gameObject.transform.Children.ToArray())
			{
				Forget(child.gameObject);
			}
			gameObject.transform.parent = null;
			GameObject.All.Remove(gameObject);
		}
	}
}
