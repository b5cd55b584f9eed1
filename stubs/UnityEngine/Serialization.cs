// The stand-in's serialization (no Unity counterpart of its own): which fields Unity serializes, Instantiate's deep copy
// of a hierarchy with its components' field values, and the blank placeholders for serialized fields nobody set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Serialization
	{
		static readonly Dictionary<Type, FieldInfo[]> fieldsByType = new Dictionary<Type, FieldInfo[]>();

		static bool StandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

		internal static FieldInfo[] Fields(Type type)
		{
			if (fieldsByType.TryGetValue(type, out var found)) return found;
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (var f in t.GetFields(Engine.InstanceFlags | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (StandIn(t) || (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && SerializableType(f.FieldType)) list.Add(f);
				}
			return fieldsByType[type] = list.ToArray();
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType && !StandIn(t)) return false;
			return StandIn(t) || t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static object Copy(object value, Func<Object, Object> remap, int depth)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return remap(o);
				case string _: return value;
				case Array a:
					var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), remap, depth + 1), i);
					return arr;
				case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var list = (IList)Activator.CreateInstance(value.GetType());
					foreach (var e in l) list.Add(Copy(e, remap, depth + 1));
					return list;
			}
			var type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || depth > 10) return value;
			if (value is Events.UnityEventBase unityEvent) return unityEvent.CopyFor(remap);
			var copy = type.IsValueType ? value : type.GetConstructor(Engine.InstanceFlags, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(value, copy, remap, depth + 1);
			return copy;
		}

		// Sets what "member.member=value" names (serialized fields or properties; the last one's value as text, a Vector2's "x,y").
		internal static void Assign(object target, string assignment)
		{
			var pair = assignment.Split('=', 2);
			var names = pair[0].Split('.');
			for (var i = 0; ; i++)
			{
				var field = Fields(target.GetType()).FirstOrDefault(f => f.Name == names[i]);
				var property = field == null ? target.GetType().GetProperty(names[i], Engine.InstanceFlags) : null;
				if (i == names.Length - 1)
				{
					var type = field?.FieldType ?? property.PropertyType;
					var culture = System.Globalization.CultureInfo.InvariantCulture;
					var xy = pair[1].Split(',');
					var value = type.IsEnum ? Enum.Parse(type, pair[1]) : type == typeof(Vector2)
						? new Vector2(float.Parse(xy[0], culture), float.Parse(xy[1], culture)) : Convert.ChangeType(pair[1], type, culture);
					if (field != null) field.SetValue(target, value);
					else property.SetValue(target, value);
					return;
				}
				target = field != null ? field.GetValue(target) : property.GetValue(target);
			}
		}

		internal static void CopyFields(object from, object to, Func<Object, Object> remap, int depth)
		{
			foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), remap, depth));
		}
	}

	class Cloner
	{
		internal GameObject root;
		internal readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
		readonly List<GameObject> made = new List<GameObject>();

		internal static Cloner Clone(GameObject original, Transform parent, bool worldPositionStays)
		{
			var c = new Cloner();
			c.root = c.Make(original, null);
			c.root.name = original.name + "(Clone)";
			foreach (var pair in c.map.ToArray())
				if (pair.Key is Component from) Serialization.CopyFields(from, pair.Value, c.Remap, 0);
			foreach (var g in c.made) g.isAsset = false;
			if (parent != null) c.root.transform.SetParent(parent, worldPositionStays);
			else if (original.transform.parent != null)
			{
				c.root.transform.position = original.transform.position;
				c.root.transform.rotation = original.transform.rotation;
			}
			Engine.Awaken(c.root);
			return c;
		}

		Object Remap(Object o) { return map.TryGetValue(o, out var m) ? m : o; }

		GameObject Make(GameObject from, Transform parent)
		{
			var go = new GameObject(from.name, true) { tag = from.tag, layer = from.layer, placeholder = from.placeholder };
			go.activeSelfFlag = from.activeSelfFlag;
			made.Add(go);
			map[from] = go;
			map[from.transform] = go.transform;
			go.transform.parentT = parent;
			parent?.children.Add(go.transform);
			foreach (var comp in from.components.Where(x => !x.destroyed && !(x is Transform)))
			{
				var copy = Engine.Create(comp.GetType(), go);
				go.components.Add(copy);
				if (copy is MonoBehaviour mb) Engine.behaviours.Add(mb);
				map[comp] = copy;
			}
			foreach (var child in from.transform.children) Make(child.gameObject, go.transform);
			return go;
		}
	}

	static class Placeholders
	{
		static readonly HashSet<Type> filling = new HashSet<Type>();

		// A placeholder's own component fills its fields in turn, except one of a type that is being filled (a cycle).
		internal static void Fill(Component owner)
		{
			if (!filling.Add(owner.GetType())) return;
			try { Fill(owner, owner, owner.transform, 0); }
			finally { filling.Remove(owner.GetType()); }
		}

		// A blank asset's serialized arrays that Resources.PrefabArrayLengths names hold that many blank entries, as the absent asset held some.
		internal static void FillArrays(Object asset)
		{
			foreach (var f in Serialization.Fields(asset.GetType()))
				if (f.FieldType.IsArray && f.GetValue(asset) == null && Resources.PrefabArrayLengths.TryGetValue(f.DeclaringType.FullName + "." + f.Name, out var length))
					f.SetValue(asset, Array.CreateInstance(f.FieldType.GetElementType(), length));
		}

		const int ObjectArrayLength = 3;

		static bool IsObject(Type type) => type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) && !type.IsAbstract;

		// Without a parent: an asset of its own, outside the scene.
		static object Make(string name, Type type, Component owner, Transform parent)
		{
			var go = new GameObject(name, parent == null || Engine.IsAsset(owner.gameObject)) { placeholder = true };
			go.transform.SetParent(parent, false);
			return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
		}

		// A GameObject's call is on a button it holds; an array's, on its first entry.
		static void Wire(FieldInfo f, object value, Component owner)
		{
			foreach (var call in Resources.PrefabCalls.Where(c => c.Key.StartsWith(f.DeclaringType.FullName + "." + f.Name + ".")))
			{
				var holder = value is GameObject go ? go.GetComponent<UI.Button>() : value;
				var unityEvent = (Events.UnityEventBase)holder.GetType().GetProperty(call.Key.Substring(call.Key.LastIndexOf('.') + 1)).GetValue(holder);
				unityEvent.AddPersistentCall(owner, owner.GetType().GetMethod(call.Value, Engine.InstanceFlags));
			}
		}

		static bool IsSerializableClass(Type type) => type.IsClass && type != typeof(string) && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Engine.InstanceFlags, null, Type.EmptyTypes, null) != null;

		static object MakeSerializable(string name, Type type, Component owner, Transform parent, int level)
		{
			var value = Activator.CreateInstance(type, true);
			var group = new GameObject(name, Engine.IsAsset(owner.gameObject)) { placeholder = true };
			group.transform.SetParent(parent, false);
			Fill(value, owner, group.transform, level + 1);
			return value;
		}

		// As Unity loads a scene or prefab, a serialized field is never null: unset objects get blank placeholders (children of
		// the owner, or of an object named after the field of a [Serializable] class; of the subclass Resources.PrefabFieldTypes
		// names for the field, if any), arrays hold as many entries as Resources.PrefabArrayLengths says (for the owner's class,
		// else for the declaring one), else arrays of objects or of the class's own nested [Serializable] classes (its per-index
		// tables) hold three of them as the prefab's arrays held some, other arrays and lists are empty, strings empty, sprite
		// atlases blank, an object gets the values Resources.PrefabValues names, buttons get the target graphic
		// Resources.PrefabTargetGraphics names and the persistent calls Resources.PrefabCalls names (a GameObject's on a button it
		// holds), Animators the state behaviours Resources.PrefabStateBehaviours names, a GameObject field named root (what a view
		// shows and hides) and those Resources.PrefabSelfFields names hold the owner's own object (a [Serializable] class's: its
		// group), and [Serializable] classes are made with their own fields filled the same way; the GameObject arrays
		// Resources.PrefabObjects names hold the object of another field, and the objects of the fields Resources.PrefabChildren
		// names are put under another field's object (a GameObject's or a component's); a field Resources.PrefabAssets names holds a
		// prefab asset, outside the scene.
		static void Fill(object target, Component owner, Transform parent, int level)
		{
			foreach (var f in Serialization.Fields(target.GetType()))
			{
				var type = f.FieldType;
				if (f.DeclaringType.Assembly == typeof(Object).Assembly && !f.IsDefined(typeof(SerializeField), false) || f.GetValue(target) != null) continue;
				if (!Resources.PrefabFieldTypes.TryGetValue(target.GetType().FullName + "." + f.Name, out var held))
					held = type.IsArray ? type.GetElementType() : type;
				if (type == typeof(GameObject) && (f.Name == "root" || Resources.PrefabSelfFields.Contains(f.DeclaringType.FullName + "." + f.Name)))
					f.SetValue(target, parent.gameObject);
				else if (IsObject(type))
				{
					var value = Make(f.Name, held, owner, Resources.PrefabAssets.Contains(f.DeclaringType.FullName + "." + f.Name) ? null : parent);
					f.SetValue(target, value);
					if (value is Animator animator && Resources.PrefabStateBehaviours.TryGetValue(f.DeclaringType.FullName + "." + f.Name, out var behaviour))
						animator.behaviours.Add((StateMachineBehaviour)Activator.CreateInstance(behaviour, true));
					if (Resources.PrefabValues.TryGetValue(f.DeclaringType.FullName + "." + f.Name, out var values))
						foreach (var assignment in values.Split(' ')) Serialization.Assign(value, assignment);
					if (value is UI.Selectable button && Resources.PrefabTargetGraphics.TryGetValue(f.DeclaringType.FullName + "." + f.Name, out var graphic))
						button.targetGraphic = (UI.Graphic)button.gameObject.AddComponent(graphic);
					Wire(f, value, owner);
				}
				else if (type == typeof(string))
					f.SetValue(target, "");
				else if (type == typeof(U2D.SpriteAtlas))
					f.SetValue(target, new U2D.SpriteAtlas { name = f.Name });
				else if (type.IsArray)
				{
					var element = type.GetElementType();
					var serializable = level < 3 && IsSerializableClass(element) && element.DeclaringType == f.DeclaringType;
					if (!Resources.PrefabArrayLengths.TryGetValue(target.GetType().FullName + "." + f.Name, out var length) &&
						!Resources.PrefabArrayLengths.TryGetValue(f.DeclaringType.FullName + "." + f.Name, out length))
						length = IsObject(element) || serializable ? ObjectArrayLength : 0;
					var array = Array.CreateInstance(element, length);
					for (var i = 0; i < array.Length; i++)
						array.SetValue(serializable ? MakeSerializable(f.Name, element, owner, parent, level) : Make(f.Name, held, owner, parent), i);
					f.SetValue(target, array);
					if (IsObject(element) && length > 0) Wire(f, array.GetValue(0), owner);
				}
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(target, Activator.CreateInstance(type));
				else if (level < 3 && IsSerializableClass(type))
					f.SetValue(target, MakeSerializable(f.Name, type, owner, parent, level));
			}
			foreach (var objects in Resources.PrefabObjects.Where(o => o.Key.StartsWith(target.GetType().FullName + ".")))
			{
				var path = objects.Key.Substring(target.GetType().FullName.Length + 1).Split('.');
				var holder = target.GetType().GetField(path[0], Engine.InstanceFlags).GetValue(target);
				var held = (Component)target.GetType().GetField(objects.Value, Engine.InstanceFlags).GetValue(target);
				holder.GetType().GetField(path[1], Engine.InstanceFlags).SetValue(holder, new[] { held.gameObject });
			}
			foreach (var group in Resources.PrefabChildren.Where(o => o.Key.StartsWith(target.GetType().FullName + ".")))
			{
				var under = target.GetType().GetField(group.Key.Substring(target.GetType().FullName.Length + 1), Engine.InstanceFlags).GetValue(target);
				foreach (var name in group.Value.Split(' ')) parent.Find(name).SetParent(under is Component c ? c.transform : ((GameObject)under).transform, false);
			}
		}
	}
}
