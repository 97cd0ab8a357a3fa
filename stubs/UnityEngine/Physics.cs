// Stand-in for the Unity engine's physics: rigidbodies that move by their velocity (no gravity),
// box colliders in x and y that send OnTriggerEnter, and raycasts along z.
using System.Collections.Generic;

namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126,
	}

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
	}

	public class Rigidbody : Component
	{
		[SerializeField] RigidbodyConstraints m_Constraints;
		[SerializeField] bool m_IsKinematic;

		public Vector3 velocity;
		public Vector3 angularVelocity;

		public RigidbodyConstraints constraints { get { return m_Constraints; } set { m_Constraints = value; } }
		public bool isKinematic { get { return m_IsKinematic; } set { m_IsKinematic = value; } }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			// The mode is ignored and there is no mass: every force acts like
			// ForceMode.Acceleration, while Unity divides a Force by the mass.
			velocity += force * Time.deltaTime;
		}

		public void AddTorque(Vector3 torque)
		{
			angularVelocity += torque * Time.deltaTime;
		}

		// One frame of motion; angular velocity is in radians per second around z.
		internal void Move(float dt)
		{
			if (m_IsKinematic) return;
			Vector3 p = transform.position;
			if ((m_Constraints & RigidbodyConstraints.FreezePositionX) == 0) p.x += velocity.x * dt;
			if ((m_Constraints & RigidbodyConstraints.FreezePositionY) == 0) p.y += velocity.y * dt;
			if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) == 0) p.z += velocity.z * dt;
			transform.position = p;
			if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) == 0 && angularVelocity.z != 0)
			{
				Vector3 e = transform.eulerAngles;
				e.z = (e.z + angularVelocity.z * dt * 180f / Mathf.PI) % 360f;
				transform.eulerAngles = e;
			}
		}
	}

	// A box of size around centre, in x and y.
	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public Vector3 size = Vector3.one;
		public Vector3 center;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		internal bool Live { get { return m_Enabled && !destroyed && gameObject.activeInHierarchy; } }

		internal bool Holds(float x, float y)
		{
			Vector3 c = transform.position + center;
			return Mathf.Abs(x - c.x) <= size.x / 2 && Mathf.Abs(y - c.y) <= size.y / 2;
		}

		internal bool Overlaps(Collider o)
		{
			Vector3 a = transform.position + center;
			Vector3 b = o.transform.position + o.center;
			return Mathf.Abs(a.x - b.x) * 2 <= size.x + o.size.x && Mathf.Abs(a.y - b.y) * 2 <= size.y + o.size.y;
		}
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider;
	}

	public static class Physics
	{
		// The first live collider on a layer of the mask whose box holds the ray's x and y.
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			// Distance and direction are ignored, and the hit is the first match in creation
			// order, where Unity gives the nearest.
			foreach (var c in SceneRunner.components)
			{
				var col = c as Collider;
				if (col == null || !col.Live || ((1 << col.gameObject.layer) & layerMask) == 0) continue;
				if (!col.Holds(ray.origin.x, ray.origin.y)) continue;
				hit = new RaycastHit { collider = col };
				return true;
			}
			hit = new RaycastHit();
			return false;
		}

		static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		internal static void Clear()
		{
			s_Touching.Clear();
		}

		// Each frame: pairs that start to overlap get OnTriggerEnter on both sides.
		internal static void Step()
		{
			var live = new List<Collider>();
			foreach (var c in SceneRunner.components)
			{
				var col = c as Collider;
				if (col != null && col.Live) live.Add(col);
			}
			var now = new HashSet<(Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					// Any two live colliders count here; Unity also needs a trigger collider and a
					// rigidbody. No OnTriggerStay or OnTriggerExit follows.
					if (!live[i].Overlaps(live[j])) continue;
					var pair = (live[i], live[j]);
					now.Add(pair);
					if (!s_Touching.Contains(pair)) entered.Add(pair);
				}
			}
			s_Touching.Clear();
			s_Touching.UnionWith(now);
			foreach (var (a, b) in entered)
			{
				SendTrigger(a, b);
				SendTrigger(b, a);
			}
		}

		static void SendTrigger(Collider self, Collider other)
		{
			if (!self.Live || !other.Live) return;
			foreach (var c in self.gameObject.components.ToArray())
			{
				var mb = c as MonoBehaviour;
				// Disabled behaviours are skipped here, while Unity also sends trigger events to
				// disabled MonoBehaviours.
				if (mb != null && !mb.destroyed && mb.enabled) SceneRunner.Call(mb, "OnTriggerEnter", other);
			}
		}
	}
}
