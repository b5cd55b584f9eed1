// The stand-in's engine core (no Unity counterpart of its own): the live objects, component creation, the messages
// Unity sends to MonoBehaviours (found by reflection, private ones too), activation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Engine
	{
		internal const BindingFlags InstanceFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		[ThreadStatic] internal static GameObject constructing;
		static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		static List<GameObject> deferred;

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (deferred != null && !go.isAsset) { go.isAsset = true; deferred.Add(go); }
		}

		// Runs make with the GameObjects it creates held asleep, then wakes them all, roots first, as a loaded scene wakes.
		internal static T Deferred<T>(Func<T> make)
		{
			var outer = deferred;
			deferred = new List<GameObject>();
			var made = deferred;
			T result;
			try { result = make(); }
			finally { deferred = outer; }
			foreach (var g in made) g.isAsset = false;
			foreach (var g in made.Where(g => g.transform.parent == null || !made.Contains(g.transform.parent.gameObject))) Awaken(g);
			return result;
		}
		// An asset for good: not an object of a scene being made (those are held asleep as assets until it is made).
		internal static bool IsAsset(GameObject go) { return go.isAsset && (deferred == null || !deferred.Contains(go)); }
		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.isAsset && !g.destroyed).ToArray(); }

		internal static MethodInfo Message(Type type, string name)
		{
			if (messages.TryGetValue((type, name), out var m)) return m;
			for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, InstanceFlags | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			return messages[(type, name)] = m;
		}

		internal static object Send(MonoBehaviour b, string name)
		{
			var m = Message(b.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		internal static Component Create(Type type, GameObject go)
		{
			var outer = constructing;
			constructing = go;
			try { return (Component)Activator.CreateInstance(type, true); }
			finally { constructing = outer; }
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && go.GetComponent(t) == null) go.AddComponent(t);
			var c = Create(type, go);
			go.components.Add(c);
			Placeholders.Fill(c);
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c is Behaviour b && !go.isAsset && go.activeInHierarchy) Activate(b);
			return c;
		}

		static void Activate(Behaviour b)
		{
			if (b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				if (b is MonoBehaviour mb) Send(mb, "Awake");
			}
			if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.enableCalled = true;
				if (b is MonoBehaviour mb) Send(mb, "OnEnable");
				else if (b is Animator animator) animator.Enter();
			}
		}

		static void Deactivate(Behaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			if (b is MonoBehaviour mb) Send(mb, "OnDisable");
		}

		internal static void EnabledChanged(Behaviour b, bool enabled)
		{
			if (enabled) Activate(b);
			else Deactivate(b);
		}

		static List<GameObject> Hierarchy(GameObject go, bool onlyActiveSelf)
		{
			var list = new List<GameObject>();
			void Walk(GameObject g)
			{
				if (onlyActiveSelf && g != go && !g.activeSelf) return;
				list.Add(g);
				foreach (var c in g.transform.children.ToArray()) Walk(c.gameObject);
			}
			Walk(go);
			return list;
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			if (go.isAsset) return;
			foreach (var g in Hierarchy(go, true))
				foreach (var b in g.components.OfType<Behaviour>().ToArray())
				{
					if (nowActive) { if (g.activeInHierarchy) Activate(b); }
					else
					{
						Deactivate(b);
						if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
					}
				}
		}

		internal static void Start(MonoBehaviour b)
		{
			b.started = true;
			if (Send(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
		}

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			var go = original as GameObject ?? (original as Component)?.gameObject;
			if (go == null)
			{
				var copy = original.CloneShallow();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var clone = Cloner.Clone(go, parent, worldPositionStays);
			if (original is Component comp) return clone.map[comp];
			return clone.root;
		}

		internal static void Awaken(GameObject root)
		{
			if (!root.isAsset && root.activeInHierarchy) ActiveChanged(root, true);
		}

		internal static void ScheduleDestroy(Object obj, float time) { pendingDestroy.Add((obj, time)); }

		internal static void RunDestroys()
		{
			var due = pendingDestroy.Where(p => p.time <= Time.time).ToArray();
			pendingDestroy.RemoveAll(p => p.time <= Time.time);
			foreach (var p in due) DestroyNow(p.obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				var all = Hierarchy(go, false);
				if (go.activeInHierarchy) ActiveChanged(go, false);
				foreach (var g in all)
					foreach (var c in g.components.ToArray()) Remove(c);
				foreach (var g in all) g.destroyed = true;
				objects.RemoveAll(g => g.destroyed);
				behaviours.RemoveAll(b => b.destroyed);
				go.transform.parentT?.children.Remove(go.transform);
				go.transform.parentT = null;
			}
			else if (obj is Component c && !(c is Transform))
			{
				if (c is Behaviour b) Deactivate(b);
				Remove(c);
				c.gameObject.components.Remove(c);
				behaviours.RemoveAll(b => b.destroyed);
			}
			else obj.destroyed = true;
		}

		static void Remove(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Coroutines.StopAll(mb);
				if (mb.awoken) Send(mb, "OnDestroy");
			}
			c.destroyed = true;
		}
	}
}
