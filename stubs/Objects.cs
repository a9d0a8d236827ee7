// Stand-in for the Unity engine's objects and components (UnityEngine.Object, GameObject,
// Component, Transform, Renderer, Camera, Rigidbody2D, ParticleSystem, AudioSource, Animator
// and the rest below): only the members that the game's scripts call, written from those
// callers. The device parts (sound, animation) print a line where the engine would play.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Copies a GameObject with its components into the scene; given a component, returns the
		/// copy's matching one.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var component = original as Component;
			var source = component != null ? component.gameObject : (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)");
			copy.components.Clear();
			foreach(var c in source.components) {
				var clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				var script = clone as MonoBehaviour;
				if(script != null) script.started = false;
				var sound = clone as AudioSource;
				if(sound != null && sound.playOnAwake) sound.Play();
			}
			copy.transform.parent = null;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return component != null ? copy.components[source.components.IndexOf(component)] : copy;
		}

		/// <summary>Takes effect at the end of the frame, children included.</summary>
		public static void Destroy(Object obj) { Engine.Destroy((GameObject)obj); }

		public static void DontDestroyOnLoad(Object obj) {
			var go = obj as GameObject ?? ((Component)obj).gameObject;
			go.kept = true;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T AddComponent<T>() where T : Component, new() {
			var c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().ToArray(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }

		/// <summary>
		/// Finds an active scene object by name; "A/B" is an object B whose parent is A.
		/// </summary>
		public static GameObject Find(string path) {
			var names = path.Split('/');
			return Engine.scene.FirstOrDefault(go => {
				var t = go.transform;
				for(int i = names.Length - 1; i >= 0; i--, t = t.parent)
					if(t == null || t.name != names[i]) return false;
				return true;
			});
		}

		public void SendMessage(string method) { SendMessage(method, null); }

		/// <summary>
		/// Calls the method, public or not, with or without its one argument, on every component.
		/// </summary>
		public void SendMessage(string method, object value) {
			if(Engine.Send(this, method, value) == 0)
				Debug.Log("SendMessage " + method + " has no receiver!");
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody2D rigidbody2D { get { return gameObject.GetComponent<Rigidbody2D>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public void SendMessage(string method, object value) { gameObject.SendMessage(method, value); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		/// <summary>Calls the method after that many seconds of scaled time.</summary>
		public void Invoke(string method, float time) {
			Engine.invokes.Add(Tuple.Create(this, method, Time.time + time));
		}
	}

	/// <summary>A child follows its parent's position; rotation and scale are its own.</summary>
	public class Transform : Component {
		Transform up;
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position {
			get { return up == null ? localPosition : up.position + localPosition; }
			set { localPosition = up == null ? value : value - up.position; }
		}

		/// <summary>Setting the parent keeps the world position.</summary>
		public Transform parent {
			get { return up; }
			set { var p = position; up = value; position = p; }
		}

		public void Translate(Vector3 move) { position += move; }
	}

	/// <summary>Draws nothing: its bounds are centred on the transform with the size the scene sets.</summary>
	public class Renderer : Component {
		public Vector3 size;
		public Material material = new Material();
		public Bounds bounds { get { return new Bounds { center = transform.position, size = size }; } }
	}

	public class SpriteRenderer : Renderer {
		public Color color = new Color(1, 1, 1);
	}

	public class Material {
		public Color color = new Color(1, 1, 1);
	}

	/// <summary>
	/// Orthographic: screen (0, 0) is the bottom-left corner of the view, (Screen.width,
	/// Screen.height) the top-right; a screen point's z is its distance in front of the camera.
	/// </summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;

		Vector2 half { get { return new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize); } }

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * half.x, c.y + (p.y / Screen.height * 2 - 1) * half.y, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			var c = transform.position;
			return new Vector3(((p.x - c.x) / half.x + 1) / 2 * Screen.width, ((p.y - c.y) / half.y + 1) / 2 * Screen.height, p.z - c.z);
		}
	}

	/// <summary>
	/// Its position is its transform's; gravity pulls it and its velocity moves it each frame.
	/// </summary>
	public class Rigidbody2D : Component {
		public float gravityScale = 1;
		internal Vector2 velocity;

		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		/// <summary>An impulse changes the velocity of a body of mass 1 at once.</summary>
		public void AddForce(Vector2 force, ForceMode2D mode) { velocity += force; }
	}

	public enum ForceMode2D { Impulse }

	/// <summary>Marks an object that bodies touch: the contact test uses its renderer's bounds.</summary>
	public class BoxCollider2D : Component {}

	public class Collision2D {
		public GameObject gameObject;
		public ContactPoint2D[] contacts;
	}

	public struct ContactPoint2D {
		/// <summary>Points from the other body to this one.</summary>
		public Vector2 normal;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioClip {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool playOnAwake;
		public void Play() { Console.WriteLine("Sound: " + name); }
	}

	public class Animator : Behaviour {
		public void SetBool(string flag, bool value) { Console.WriteLine("Animator " + name + ": " + flag + " = " + value); }
	}
}
