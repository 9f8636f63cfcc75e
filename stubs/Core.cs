// A plain stand-in for the Unity engine, not Unity itself: objects, components and the scene
// graph, with only the members that the scripts in src/ call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object, or a component that was never attached, equals null.
		internal static bool Gone(Object o) => (object)o == null || o.destroyed || (o is Component c && (object)c.attachedTo == null);
		public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : !Gone(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		internal Object Copy() => (Object)MemberwiseClone();

		public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj, t);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
		public static void DontDestroyOnLoad(Object target) => ((target as GameObject) ?? ((Component)target).gameObject).keep = true;
	}

	public class MissingReferenceException : System.Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep;
		public string tag = "Untagged";
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}
		void Attach(Component c)
		{
			c.attachedTo = this;
			components.Add(c);
		}
		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
		/// scripts, which this stub never does.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// Unity runs Awake and OnEnable on a new script at once; this stub runs nothing until
		/// Start in the next Engine.Step and never calls Awake.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Engine.Send(new[] { this }, methodName, value, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			Engine.Send(Engine.Tree(this), methodName, value, options);

		// As in Unity, the searches find active objects only.
		public static GameObject Find(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, whereas Unity throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
	}

	public class Component : Object
	{
		internal GameObject attachedTo;
		public GameObject gameObject => attachedTo;
		public Transform transform => attachedTo?.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			gameObject.SendMessage(methodName, value, options);
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
			gameObject.BroadcastMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public void StartCoroutine(string methodName, object value = null) => Engine.StartCoroutine(this, methodName, value);
	}

	public sealed class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		// Setting the parent keeps the world position and rotation, as in Unity.
		public Transform parent
		{
			get => parentTransform;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
		public Vector3 position
		{
			get => destroyed ? throw new MissingReferenceException("The Transform of " + attachedTo.name + " has been destroyed")
				: parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}
		public Quaternion rotation
		{
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(worldPosition - position);
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		public void Translate(Vector3 translation) => position = position + rotation * translation;
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
