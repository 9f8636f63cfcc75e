// A plain stand-in for the Unity engine, not Unity itself: the camera, plain box physics, the
// navigation agent, rendering and sound placeholders, and the UI components the scripts touch.
using System;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A plain orthographic view along the camera's forward, pixelsPerUnit pixels a unit,
	/// the screen's centre on the camera's position.</summary>
	public class Camera : Behaviour
	{
		public float pixelsPerUnit = 20;
		/// <summary>The newest enabled camera tagged MainCamera.</summary>
		public static Camera main => Engine.Live<Camera>().LastOrDefault(c => c.enabled && c.tag == "MainCamera");
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position + transform.rotation * new Vector3(
			(position.x - Screen.width / 2f) / pixelsPerUnit, (position.y - Screen.height / 2f) / pixelsPerUnit, 0), transform.forward);
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3(d.x * pixelsPerUnit + Screen.width / 2f, d.y * pixelsPerUnit + Screen.height / 2f, d.z);
		}
	}

	/// <summary>A box of the given size round its object's position.</summary>
	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		public bool isTrigger;
		internal Vector3 min => transform.position - size / 2;
		internal Vector3 max => transform.position + size / 2;
		internal bool Overlaps(Collider o) =>
			min.x < o.max.x && o.min.x < max.x && min.y < o.max.y && o.min.y < max.y && min.z < o.max.z && o.min.z < max.z;
	}

	public class Collision
	{
		public Collider collider;
		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		/// <summary>The nearest box hit within maxDistance, among active objects' colliders.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			bool found = false;
			foreach (Collider c in Engine.Live<Collider>())
			{
				float near = 0, far = float.PositiveInfinity;
				Vector3 lo = c.min, hi = c.max;
				float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
				float[] l = { lo.x, lo.y, lo.z }, h = { hi.x, hi.y, hi.z };
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (Math.Abs(d[i]) < 1e-9)
					{
						if (o[i] < l[i] || o[i] > h[i])
							far = -1;
						continue;
					}
					float t1 = (l[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far && near <= hitInfo.distance)
				{
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, distance = near, collider = c };
					found = true;
				}
			}
			return found;
		}

		// Bodies move by the forces they were given; agents walk straight, on their own height,
		// toward their destination and face the way they go.
		internal static void Move()
		{
			foreach (Rigidbody body in Engine.Live<Rigidbody>())
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			foreach (NavMeshAgent agent in Engine.Live<NavMeshAgent>().Where(a => a.enabled))
			{
				Vector3 p = agent.transform.position;
				Vector3 way = new Vector3(agent.destination.x, p.y, agent.destination.z) - p;
				float step = agent.speed * Time.deltaTime;
				if (way.magnitude < 1e-4f)
					continue;
				agent.transform.rotation = Quaternion.LookRotation(way);
				// Agents keep out of each other, as Unity's avoidance does: a step into another
				// agent's box is not taken.
				Collider body = agent.GetComponent<Collider>();
				Collider[] others = Engine.Live<Collider>().Where(o => o.gameObject != agent.gameObject && o.GetComponent<NavMeshAgent>() != null).ToArray();
				Collider[] touching = others.Where(o => body != null && body.Overlaps(o)).ToArray();
				agent.transform.position = way.magnitude <= step ? p + way : p + way.normalized * step;
				if (others.Any(o => body != null && body.Overlaps(o) && !touching.Contains(o)))
					agent.transform.position = p;
			}
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		/// <summary>A force over one frame: the velocity changes by force / mass * deltaTime.</summary>
		public void AddForce(Vector3 force) => velocity = velocity + force * (Time.deltaTime / mass);
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 5;
		Vector3? goal;
		public Vector3 destination { get => goal ?? transform.position; set => goal = value; }
	}

	public class Material : Object
	{
		public Material(string name) => this.name = name;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() => Debug.Log("AudioSource on " + gameObject.name + " plays " + clip?.name);
	}

	public class Sprite : Object { }
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class InputField : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}
}
