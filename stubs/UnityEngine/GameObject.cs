// Stands in for UnityEngine.GameObject: a node of the object hierarchy with its components, active flag, name and tag.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool isAsset;
		internal bool placeholder;
		internal bool dontDestroyOnLoad;

		/// <summary>
		/// Any string is accepted here; Unity throws when it is given a tag that is not defined in
		/// the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool asset)
		{
			objectName = name;
			isAsset = asset;
			// Every object here gets a RectTransform; in Unity a new GameObject has a plain
			// Transform.
			transform = (Transform)Engine.Create(typeof(RectTransform), this);
			this.components.Add(transform);
			Engine.Register(this);
		}

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return !destroyed && activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool was = activeInHierarchy;
			activeSelfFlag = value;
			if (was != activeInHierarchy) Engine.ActiveChanged(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			var c = components.FirstOrDefault(x => !x.destroyed && type.IsInstanceOfType(x));
			// On a placeholder object, a missing component is added when asked for, and Concrete
			// picks its class; Unity's GetComponent never adds a component and gives null.
			if (c == null && placeholder && typeof(Component).IsAssignableFrom(type) && (type = Concrete(type)) != null) c = AddComponent(type);
			return c;
		}

		// A missing prefab asked for by a base class held the subclass its name starts with ("MyBuddyPrefab" holds a MyBuddy).
		Type Concrete(Type type)
		{
			return type.Assembly.GetTypes().Where(t => !t.IsAbstract && t != type && type.IsAssignableFrom(t) && name.StartsWith(t.Name))
				.OrderByDescending(t => t.Name.Length).FirstOrDefault() ?? (type.IsAbstract ? null : type);
		}
		public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null; }
		public T[] GetComponents<T>() { return components.Where(x => !x.destroyed).OfType<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
		public Component[] GetComponents(Type type) { return components.Where(x => !x.destroyed && type.IsInstanceOfType(x)).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			var c = GetComponentsInChildren(type, includeInactive).FirstOrDefault();
			if (c == null && placeholder && (includeInactive || activeInHierarchy)) c = GetComponent(type);
			return c;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			Walk(this, go => { if (includeInactive || go.activeInHierarchy) found.AddRange(go.GetComponents(type)); }, includeInactive);
			return found.ToArray();
		}
		static void Walk(GameObject go, Action<GameObject> visit, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			visit(go);
			foreach (var child in go.transform.children.ToArray()) Walk(child.gameObject, visit, includeInactive);
		}

		public T GetComponentInParent<T>() { return GetComponentsInParent<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			for (var t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
			return found.ToArray();
		}

		public static GameObject Find(string name)
		{
			foreach (var root in Engine.SceneObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
			{
				if (name.StartsWith("/") || name.Contains('/'))
				{
					var path = name.TrimStart('/');
					int slash = path.IndexOf('/');
					if ((slash < 0 ? path : path.Substring(0, slash)) != root.name) continue;
					var t = slash < 0 ? root.transform : root.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					continue;
				}
				GameObject hit = null;
				Walk(root, go => { if (hit == null && go.name == name) hit = go; }, false);
				if (hit != null) return hit;
			}
			return null;
		}
	}
}
