// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, coroutines and the script attributes. SceneRunner drives them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class Object
	{
		string m_Name = "";
		internal bool destroyed;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		/// <summary>
		/// Only this conversion sees destruction: there is no == overload here, so a destroyed
		/// object still compares unequal to null, while Unity's == reports it as null.
		/// </summary>
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static Object Instantiate(Object original)
		{
			return SceneRunner.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return SceneRunner.Instantiate(original, position, rotation);
		}

		// Removed at the end of the frame.
		public static void Destroy(Object obj)
		{
			SceneRunner.Destroy(obj);
		}

		// The components of the type on active objects, in creation order.
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var c in SceneRunner.components)
			{
				if (!c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy) found.Add(c);
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform m_Transform;
		internal bool m_Active = true;

		public string tag = "Untagged";
		public int layer;

		public GameObject(string name)
		{
			this.name = name;
			SceneRunner.objects.Add(this);
			m_Transform = new Transform();
			Attach(m_Transform);
		}

		public GameObject() : this("New Game Object") { }

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_Active) return false;
				}
				return true;
			}
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		internal void Attach(Component c)
		{
			c.m_GameObject = this;
			components.Add(c);
			SceneRunner.components.Add(c);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (var c in components)
			{
				if (!c.destroyed && c is T) return (T)c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			var found = new List<T>();
			foreach (var c in components)
			{
				if (!c.destroyed && c is T) found.Add((T)c);
			}
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			SceneRunner.AwakeTree(this);
			return c;
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			m_Active = value;
			if (value) SceneRunner.AwakeTree(this);
			else SceneRunner.StopInactiveCoroutines();
		}

		// Active objects only; "A/B/C" finds C whose parents are B, then A.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			foreach (var go in SceneRunner.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = path.Length - 1;
				while (i >= 0 && t != null && t.name == path[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0) return go;
			}
			return null;
		}

		// Calls the method, with no argument, on each behaviour of the object.
		public void SendMessage(string methodName)
		{
			foreach (var c in components.ToArray())
			{
				if (c is MonoBehaviour && !c.destroyed) SceneRunner.Call((MonoBehaviour)c, methodName);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component
		{
			return m_GameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		/// <summary>
		/// The setter only stores the flag and calls no OnEnable or OnDisable, unlike Unity, which
		/// sends them when enabled changes.
		/// </summary>
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		// Runs to its first yield at once; SceneRunner resumes it.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			co.Step();
			if (!co.done) SceneRunner.coroutines.Add(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = SceneRunner.FindMethod(GetType(), methodName, value == null ? 0 : 1)
				?? SceneRunner.FindMethod(GetType(), methodName, 1);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			var co = StartCoroutine((IEnumerator)m.Invoke(this, args));
			co.methodName = methodName;
			return co;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (var co in SceneRunner.coroutines)
			{
				if (co.owner == this && co.methodName == methodName) co.done = true;
			}
		}
	}

	public sealed class Coroutine
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		internal string methodName;
		float resumeTime;
		int resumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Ready { get { return Time.frameCount >= resumeFrame && Time.time >= resumeTime; } }

		internal void Step()
		{
			if (!routine.MoveNext())
			{
				done = true;
				return;
			}
			// Any yield other than WaitForSeconds waits one frame, so yielding a Coroutine does
			// not wait for it to finish as it does in Unity.
			var wait = routine.Current as WaitForSeconds;
			resumeFrame = Time.frameCount + 1;
			resumeTime = wait != null ? Time.time + wait.seconds : 0;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Positions add up along the parents; parents' rotation and scale are not applied.
	public class Transform : Component, IEnumerable
	{
		Transform m_Parent;
		internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_Rotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		// Keeps the world position, as Unity does.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 world = position;
				SetParent(value);
				position = world;
			}
		}

		internal void SetParent(Transform value)
		{
			if (m_Parent != null) m_Parent.children.Remove(this);
			m_Parent = value;
			if (value != null) value.children.Add(this);
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion rotation { get { return m_Rotation; } set { m_Rotation = value; } }
		public Vector3 eulerAngles { get { return m_Rotation.eulerAngles; } set { m_Rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return eulerAngles; } set { eulerAngles = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		// "a/b" walks down the children by name, inactive ones included.
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}
}
