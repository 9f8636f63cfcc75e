// A plain stand-in for the Unity engine, not Unity itself: the scene, the player loop, messages,
// coroutines, Instantiate and Destroy, and the hooks (Engine, Input's setters) that the example
// and the tests use to play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(Object target, float at)> doomed = new List<(Object, float)>();
		static readonly List<Routine> routines = new List<Routine>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static string levelToLoad;

		class Routine { public MonoBehaviour owner; public IEnumerator body; public float wake; }

		/// <summary>The scene's objects, active or not; never prefabs.</summary>
		public static List<GameObject> Objects => objects.ToList();
		public static void RegisterScene(string name, Action build) => scenes[name] = build;
		/// <summary>Takes an object and its children out of the scene, to serve as a prefab.</summary>
		public static void MakePrefab(GameObject prefab)
		{
			foreach (GameObject o in Tree(prefab))
				objects.Remove(o);
		}
		public static void LoadScene(string name)
		{
			foreach (GameObject o in objects.Where(o => !o.keep && o.transform.parent == null).ToList())
				Kill(o);
			scenes[name]();
		}
		/// <summary>Starts afresh: no scene, no network, no input, time zero.</summary>
		public static void Reset()
		{
			Network.Shutdown();
			objects.Clear();
			scenes.Clear();
			doomed.Clear();
			routines.Clear();
			touching.Clear();
			levelToLoad = null;
			Time.time = 0;
			Input.Clear();
		}

		/// <summary>One frame: network messages, Start, Update, contacts and movement, coroutines,
		/// OnGUI, then the due Destroys and a level load.</summary>
		public static void Step()
		{
			Time.time += Time.deltaTime;
			Network.Poll();
			List<MonoBehaviour> scripts = Live<MonoBehaviour>().Where(s => s.enabled).ToList();
			foreach (MonoBehaviour s in scripts.Where(s => !s.started))
			{
				s.started = true;
				Call(s, "Start", null);
			}
			foreach (MonoBehaviour s in scripts.Where(s => s.enabled && s.gameObject != null))
				Call(s, "Update", null);
			Contacts();
			Physics.Move();
			foreach (Routine r in routines.ToList())
			{
				if (r.owner == null)
					routines.Remove(r);
				else if (Time.time >= r.wake - 1e-4f)
					Advance(r);
			}
			// OnGUI is called once a frame here, whereas Unity may call it several times a frame,
			// once for each GUI event.
			foreach (MonoBehaviour s in scripts.Where(s => s.gameObject != null))
				Call(s, "OnGUI", null);
			foreach (var d in doomed.Where(d => d.at <= Time.time + 1e-4f).ToList())
			{
				doomed.Remove(d);
				Kill(d.target);
			}
			Input.EndFrame();
			if (levelToLoad != null)
			{
				string level = levelToLoad;
				levelToLoad = null;
				LoadScene(level);
			}
		}

		/// <summary>The components of type T on the scene's active objects.</summary>
		internal static IEnumerable<T> Live<T>() where T : Component =>
			objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

		internal static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> all = new List<GameObject> { root };
			foreach (Transform child in root.transform.children)
				all.AddRange(Tree(child.gameObject));
			return all;
		}

		static MethodInfo Method(Type type, string name, bool rpc = false)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && (!rpc || x.IsDefined(typeof(RPC))));
				if (m != null)
					return m;
			}
			return null;
		}

		// Calls a script's method as Unity does: a script that throws is logged and play goes on.
		static object Call(MonoBehaviour script, string name, object[] args, bool rpc = false)
		{
			MethodInfo m = Method(script.GetType(), name, rpc);
			if (m == null)
				return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] values = ps.Select((p, i) => args == null || i >= args.Length ? null
				: args[i] == null || p.ParameterType.IsInstanceOfType(args[i]) ? args[i] : Convert.ChangeType(args[i], p.ParameterType)).ToArray();
			try
			{
				return m.Invoke(script, values) ?? true;
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message + " in " + script.GetType().Name + "." + name);
				return true;
			}
		}

		internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject o in targets.ToList())
				foreach (MonoBehaviour s in o.components.OfType<MonoBehaviour>().ToList())
					received |= Call(s, name, new[] { value }) != null;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + name + " has no receiver!");
		}

		/// <summary>Sends a message to every script in the scene, as Unity does for network events.</summary>
		internal static void SendToAll(string name, object value) =>
			Send(objects.Where(o => o.activeInHierarchy), name, value, SendMessageOptions.DontRequireReceiver);

		/// <summary>Runs an RPC on the scripts of a NetworkView's object: only methods marked [RPC].</summary>
		internal static void CallRPC(GameObject target, string name, object[] args)
		{
			bool received = false;
			foreach (MonoBehaviour s in target.components.OfType<MonoBehaviour>().ToList())
				received |= Call(s, name, args, true) != null;
			if (!received)
				Debug.Log("RPC " + name + " has no receiver on " + target.name);
		}

		internal static void StartCoroutine(MonoBehaviour owner, string name, object value)
		{
			if (Call(owner, name, new[] { value }) is IEnumerator body)
				Advance(new Routine { owner = owner, body = body });
		}

		static void Advance(Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Debug.Log(e.GetType().Name + ": " + e.Message + " in a coroutine of " + r.owner.GetType().Name);
				more = false;
			}
			routines.Remove(r);
			if (!more)
				return;
			r.wake = Time.time + (r.body.Current is WaitForSeconds w ? w.seconds : Time.deltaTime);
			routines.Add(r);
		}

		internal static void Destroy(Object target, float t)
		{
			if (target != null)
				doomed.Add((target, Time.time + t));
		}

		/// <summary>
		/// Unlike Unity, this never calls OnDestroy on the destroyed scripts.
		/// </summary>
		static void Kill(Object target)
		{
			if (target == null)
				return;
			if (target is Component c)
			{
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			GameObject root = (GameObject)target;
			foreach (GameObject o in Tree(root))
			{
				o.destroyed = true;
				o.components.ForEach(x => x.destroyed = true);
				objects.Remove(o);
			}
			root.transform.parent?.children.Remove(root.transform);
		}

		/// <summary>Copies an object with its children and components; references inside the copy
		/// point at the copy's own parts. Returns the copy, or the copy's component for a component.</summary>
		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(c);
						if (v is Object && map.TryGetValue(v, out object mine))
							f.SetValue(c, mine);
						else if (v is Array a && !a.GetType().GetElementType().IsValueType)
						{
							Array b = (Array)a.Clone();
							for (int i = 0; i < b.Length; i++)
								if (b.GetValue(i) is object e && map.TryGetValue(e, out object m))
									b.SetValue(m, i);
							f.SetValue(c, b);
						}
						else if (v is Array values)
							f.SetValue(c, values.Clone());
					}
			return original is GameObject ? copy : (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			map[source] = copy;
			map[source.transform] = copy.transform;
			if (parent != null)
				copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				Component k = (Component)c.Copy();
				k.attachedTo = copy;
				if (k is MonoBehaviour s)
					s.started = false;
				copy.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		// When a moving body's collider starts to overlap another, OnTriggerEnter (either one a
		// trigger) or else OnCollisionEnter goes to both objects.
		static void Contacts()
		{
			List<Collider> all = Live<Collider>().ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			// Colliders with a NavMeshAgent also raise contacts here, where Unity needs a
			// Rigidbody. Only the Enter messages are sent, never Stay or Exit.
			foreach (Collider a in all.Where(c => c.GetComponent<Rigidbody>() != null || c.GetComponent<NavMeshAgent>() != null))
				foreach (Collider b in all.Where(b => b.gameObject != a.gameObject && b.Overlaps(a)))
				{
					var pair = all.IndexOf(a) < all.IndexOf(b) ? (a, b) : (b, a);
					if (!now.Add(pair) || touching.Contains(pair))
						continue;
					if (a.isTrigger || b.isTrigger)
					{
						a.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						b.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						a.SendMessage("OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
						b.SendMessage("OnCollisionEnter", new Collision { collider = a }, SendMessageOptions.DontRequireReceiver);
					}
				}
			touching = now;
		}
	}

	public static class Time
	{
		/// <summary>
		/// The frame time is fixed at 20 ms, whereas Unity's deltaTime varies from frame to frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Application
	{
		/// <summary>Loads the registered scene at the end of this frame.</summary>
		public static void LoadLevel(string name) => Engine.levelToLoad = name;
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed, unlike Unity's, which follows the window.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>
	/// Only these keys exist, so parsing any other key name fails, unlike Unity's full KeyCode.
	/// </summary>
	public enum KeyCode { A, D, H, J, S, W, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, LeftControl }

	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysBefore = new HashSet<KeyCode>();
		static readonly bool[] buttons = new bool[3], buttonsBefore = new bool[3];
		/// <summary>Settable: the example's and the tests' hook for the pointer.</summary>
		public static Vector3 mousePosition { get; set; }
		public static void SetKey(KeyCode key, bool down)
		{
			if (down)
				keys.Add(key);
			else
				keys.Remove(key);
		}
		public static void SetMouseButton(int button, bool down) => buttons[button] = down;
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !keysBefore.Contains(key);
		public static bool GetMouseButton(int button) => buttons[button];
		public static bool GetMouseButtonDown(int button) => buttons[button] && !buttonsBefore[button];
		public static bool GetMouseButtonUp(int button) => !buttons[button] && buttonsBefore[button];
		/// <summary>
		/// Any name other than "Fire1" reads the right mouse button, whereas Unity looks up the
		/// Input Manager binding and throws for an undefined name.
		/// </summary>
		public static bool GetButtonDown(string buttonName) => GetMouseButtonDown(buttonName == "Fire1" ? 0 : 1);
		internal static void EndFrame()
		{
			keysBefore.Clear();
			keysBefore.UnionWith(keys);
			buttons.CopyTo(buttonsBefore, 0);
		}
		internal static void Clear()
		{
			keys.Clear();
			Array.Clear(buttons);
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public class GUISkin : Object { }

	public static class GUI
	{
		public static GUISkin skin { get; set; }
		/// <summary>
		/// This draws nothing, unlike Unity's GUI.Box.
		/// </summary>
		public static void Box(Rect position, string text) { }
	}
}
