// Stand-in for the Unity engine's player loop: scene loading, the life cycle called by reflection
// (Awake, Start, Update), coroutines, physics steps, Instantiate's copy and Destroy. The host
// loads a scene (Clear, build, EndLoad) and calls Frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class SceneRunner
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> s_Destroyed = new List<Object>();
		static bool s_Loading;

		// Starts loading a new scene: everything goes, time and input start again.
		public static void Clear()
		{
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			s_Destroyed.Clear();
			Physics.Clear();
			Input.Clear();
			Time.time = 0;
			Time.deltaTime = 0;
			Time.frameCount = 0;
			s_Loading = true;
		}

		// Loading ends: Awake on each active behaviour in creation order.
		public static void EndLoad()
		{
			s_Loading = false;
			foreach (var c in components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb != null) Awake(mb);
			}
		}

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;

			var behaviours = new List<MonoBehaviour>();
			foreach (var c in components)
			{
				if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			}
			foreach (var mb in behaviours)
			{
				if (!Runs(mb) || mb.started) continue;
				mb.started = true;
				Call(mb, "Start");
			}
			foreach (var mb in behaviours)
			{
				if (Runs(mb) && mb.started) Call(mb, "Update");
			}

			foreach (var co in coroutines.ToArray())
			{
				if (!co.done && co.Ready) co.Step();
			}
			coroutines.RemoveAll(co => co.done);

			// Bodies move and physics steps once per Frame, using that frame's deltaTime, after
			// Update and coroutines. Unity steps physics on a fixed timestep before Update, as
			// many times as the elapsed time needs.
			foreach (var c in components.ToArray())
			{
				var body = c as Rigidbody;
				if (body != null && !body.destroyed && body.gameObject.activeInHierarchy) body.Move(deltaTime);
			}
			Physics.Step();

			Input.EndFrame();
			foreach (var obj in s_Destroyed) Remove(obj);
			s_Destroyed.Clear();
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		// After loading, the active behaviours of the tree that have not woken yet wake now.
		internal static void AwakeTree(GameObject root)
		{
			if (s_Loading) return;
			foreach (var c in components.ToArray())
			{
				var mb = c as MonoBehaviour;
				if (mb != null && !mb.awoken && IsUnder(mb.transform, root.transform)) Awake(mb);
			}
		}

		static bool IsUnder(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
			{
				if (t == root) return true;
			}
			return false;
		}

		// Coroutines stop when their object is no longer active.
		internal static void StopInactiveCoroutines()
		{
			coroutines.RemoveAll(co => co.owner.destroyed || !co.owner.gameObject.activeInHierarchy);
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name and parameter count, whatever its access.
		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			var key = (type, name, parameters);
			MethodInfo found;
			if (s_Methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameters) { found = m; break; }
				}
			}
			s_Methods[key] = found;
			return found;
		}

		/// <summary>
		/// An exception thrown by a message is rethrown here with its own stack trace, so it ends
		/// the whole frame. Unity instead logs it and goes on with the other scripts.
		/// </summary>
		internal static void Call(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
			if (m == null) return;
			try
			{
				object result = m.Invoke(mb, args.Length == 0 ? null : args);
				if (result is IEnumerator) mb.StartCoroutine((IEnumerator)result);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !s_Destroyed.Contains(obj)) s_Destroyed.Add(obj);
		}

		static void Remove(Object obj)
		{
			var go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform) Remove(child.gameObject);
				foreach (var c in go.components.ToArray()) Remove(c);
				go.transform.SetParent(null);
				objects.Remove(go);
				go.destroyed = true;
				return;
			}
			var comp = (Component)obj;
			// OnDestroy is called here whether or not the behaviour ever woke. Unity calls it only
			// on objects that were active before.
			if (comp is MonoBehaviour) Call((MonoBehaviour)comp, "OnDestroy");
			comp.gameObject.components.Remove(comp);
			components.Remove(comp);
			coroutines.RemoveAll(co => co.owner == comp);
			comp.destroyed = true;
		}

		// Copies the original's object tree: references into the tree point to the copies, other
		// objects stay, serializable plain objects and arrays are copied, as Unity's serializer does.
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			GameObject copy = CloneTree(source, null, map, pairs);
			copy.name = source.name + "(Clone)";
			copy.transform.m_LocalPosition = position ?? source.transform.position;
			copy.transform.m_Rotation = rotation ?? source.transform.rotation;
			foreach (var (from, to) in pairs) CopyFields(from, to, typeof(Component), map);
			AwakeTree(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.m_Active = source.m_Active;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParent(parent);
			go.transform.m_LocalPosition = source.transform.m_LocalPosition;
			go.transform.m_Rotation = source.transform.m_Rotation;
			go.transform.m_LocalScale = source.transform.m_LocalScale;
			foreach (var c in source.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in source.transform) CloneTree(child.gameObject, go.transform, map, pairs);
			return go;
		}

		static void CopyFields(object from, object to, Type stop, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != stop && t != typeof(object); t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serialized(f.FieldType)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			if (t.Assembly == typeof(object).Assembly) return false;
			// Any struct from outside the core library counts as serialized here, with or without
			// [Serializable]. Unity needs that attribute on custom structs.
			return t.IsValueType || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			var obj = value as Object;
			if (obj != null)
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			if (t.IsValueType || t == typeof(string)) return value;
			var array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			var list = value as IList;
			if (list != null)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (var item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			object plain = Activator.CreateInstance(t, true);
			CopyFields(value, plain, typeof(object), map);
			return plain;
		}
	}
}
