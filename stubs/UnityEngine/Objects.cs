// Stand-in for the Unity engine's scene objects (a host program, not rebuilt): game objects with their
// components and transforms, bodies, circle colliders, the main camera and the audio device. Only the
// members the game's scripts call, plus what the player loop needs to run them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal static readonly List<GameObject> Marked = new List<GameObject>();

		public string name;

		/// <summary>
		/// Only a GameObject can be passed here, since the cast throws for a component; Unity's
		/// Destroy also takes a component and removes just that one.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Marked.Add((GameObject)obj);
		}

		public static T[] FindObjectsOfType<T>() where T : Component
		{
			return GameObject.All.Where(o => o.activeInHierarchy).SelectMany(o => o.Components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> All = new List<GameObject>();
		internal readonly List<Component> Components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			AddComponent<Transform>();
			All.Add(this);
		}

		public Transform transform { get { return (Transform)Components[0]; } }
		public int layer { get; set; }
		public bool activeSelf { get; private set; }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this, name = name };
			// As Unity's serializer does, null public arrays and lists become empty before Awake.
			foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.GetValue(component) != null)
				{
					continue;
				}
				if (field.FieldType.IsArray)
				{
					field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
				}
				else if (typeof(IList).IsAssignableFrom(field.FieldType))
				{
					field.SetValue(component, Activator.CreateInstance(field.FieldType));
				}
			}
			Components.Add(component);
			// Only Awake is sent here; Unity also calls OnEnable at this point, and Start before
			// the first Update.
			component.Send("Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return Components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal void Send(string message, params object[] arguments)
		{
			var method = GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (method != null)
			{
				method.Invoke(this, arguments);
			}
		}
	}

	public class MonoBehaviour : Component
	{
	}

	public class Transform : Component
	{
		internal readonly List<Transform> Children = new List<Transform>();
		private Transform _parent;
		private Vector3 _localPosition;

		public Vector3 position
		{
			// The world position is the parent's plus the local offset, with no rotation or scale;
			// Unity's transform also applies the parent's rotation and scale.
			get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
			set { _localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				var worldPosition = position;
				if (_parent != null) _parent.Children.Remove(this);
				_parent = value;
				if (_parent != null) _parent.Children.Add(this);
				position = worldPosition;
			}
		}

		public Transform Find(string path)
		{
			var result = this;
			foreach (var childName in path.Split('/'))
			{
				result = result?.Children.FirstOrDefault(c => c.gameObject.name == childName);
			}
			return result;
		}

		public Transform FindChild(string childName)
		{
			return Find(childName);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
	}

	public class Collider2D : Component
	{
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	/// <summary>An orthographic camera of size 5 at the origin, looking at the 720 x 1280 screen.</summary>
	public class Camera : Component
	{
		/// <summary>
		/// One fixed camera with no game object, so its transform fails; Unity's main is the scene
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main { get; } = new Camera();
		public float orthographicSize = 5f;

		private float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return new Vector3((position.x / HalfWidth + 1f) / 2f * Screen.width,
				(position.y / orthographicSize + 1f) / 2f * Screen.height, position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3((position.x / Screen.width * 2f - 1f) * HalfWidth,
				(position.y / Screen.height * 2f - 1f) * orthographicSize, position.z);
		}
	}

	/// <summary>A named sound; the stand-in holds no samples.</summary>
	public class AudioClip : Object
	{
		public AudioClip(string name)
		{
			this.name = name;
		}
	}

	/// <summary>The sound device: it plays nothing and records each clip it was given.</summary>
	public class AudioSource : Component
	{
		public static readonly List<AudioClip> Played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip)
		{
			Played.Add(clip);
		}
	}
}

namespace UnityEngine.Rendering
{
	internal class Placeholder
	{
	}
}
