// Stands in for UnityEngine.Resources: art and prefabs are absent, so a load gives a blank placeholder named after the path
// (a GameObject, or the asked-for asset type); a TextAsset is read from a file under a `Resources` folder of the game, and a
// ScriptableObject from a JSON file of its serialized fields there
// (GameFolders: a setting, by default the 001_Assets and 002_iOS folders above the running program).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		public static string[] GameFolders { get; set; } = DefaultGameFolders();

		// A hook the Player sets: "Namespace.Class.field" -> the subclass that the absent prefabs hold in that serialized field.
		public static Dictionary<string, Type> PrefabFieldTypes { get; set; } = new Dictionary<string, Type>();
		// A hook the Player sets: "Namespace.Class.field" -> how many entries the absent prefabs hold in that serialized array
		// (Class: the one that declares it, or a subclass whose prefabs hold another number).
		public static Dictionary<string, int> PrefabArrayLengths { get; set; } = new Dictionary<string, int>();

		// Another: "Namespace.Class.field" -> the values the absent prefab gave the component in that field, space-separated
		// "member.member=value" (its serialized fields or properties, and theirs).
		public static Dictionary<string, string> PrefabValues { get; set; } = new Dictionary<string, string>();

		// Another: "Namespace.Class.field" of a button -> the Graphic type its absent prefab gave the button as target graphic.
		public static Dictionary<string, Type> PrefabTargetGraphics { get; set; } = new Dictionary<string, Type>();

		// Another: "Namespace.Class.field.event" of a button, toggle or input field -> the method of the field's owner that its
		// absent prefab called from that event (a persistent call; given the event's argument if it takes one).
		public static Dictionary<string, string> PrefabCalls { get; set; } = new Dictionary<string, string>();

		// Another: "Namespace.Class.field.array" -> the field of the same class whose object the absent prefab put in that
		// GameObject array of the field's component (a tab's objects switched on with it).
		public static Dictionary<string, string> PrefabObjects { get; set; } = new Dictionary<string, string>();

		// Another: "Namespace.Class.field" of an Animator -> the StateMachineBehaviour its absent controller holds on its state.
		public static Dictionary<string, Type> PrefabStateBehaviours { get; set; } = new Dictionary<string, Type>();

		// Another: "Namespace.Class.field" of a GameObject that the absent prefab set to the owner's own object.
		public static HashSet<string> PrefabSelfFields { get; set; } = new HashSet<string>();

		// Another: "Namespace.Class.field" of a GameObject or a component -> the fields of the same class (space-separated) whose
		// objects the absent prefab put under its object (a state's group of a view).
		public static Dictionary<string, string> PrefabChildren { get; set; } = new Dictionary<string, string>();

		// Another: "Namespace.Class.field" that the absent prefab set to another prefab, an asset the code only instantiates
		// (not in the scene: never shown, awoken or destroyed with the owner).
		public static HashSet<string> PrefabAssets { get; set; } = new HashSet<string>();

		static string[] DefaultGameFolders()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
				if (Directory.Exists(Path.Combine(dir.FullName, "001_Assets")))
					return new[] { Path.Combine(dir.FullName, "001_Assets"), Path.Combine(dir.FullName, "002_iOS") };
			return new string[0];
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				var file = FindFile(path);
				if (file != null) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				if (type == typeof(TextAsset)) return null;
			}
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(Path.GetFileName(path), true) { placeholder = true };
				return type.IsAssignableFrom(typeof(GameObject)) ? go : (Object)go.GetComponent(type);
			}
			var data = type.IsSubclassOf(typeof(ScriptableObject)) ? FindFile(path) : null;
			var asset = data != null && data.EndsWith(".json") ? (Object)JsonUtility.FromJson(File.ReadAllText(data), type) : Blank(type);
			asset.name = Path.GetFileName(path);
			Placeholders.FillArrays(asset);
			return asset;
		}

		internal static Object Blank(Type type)
		{
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2), new Rect(0f, 0f, 2f, 2f), new Vector2(0.5f, 0.5f));
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2);
			if (type == typeof(Material)) return new Material((Shader)null);
			return (Object)Activator.CreateInstance(type, true);
		}

		static string FindFile(string path)
		{
			foreach (var root in GameFolders.Where(Directory.Exists))
				foreach (var dir in Directory.EnumerateDirectories(root, "Resources", SearchOption.AllDirectories))
				{
					var folder = Path.Combine(dir, Path.GetDirectoryName(path));
					if (!Directory.Exists(folder)) continue;
					var hit = Directory.EnumerateFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".cs") && !f.EndsWith(".meta"));
					if (hit != null) return hit;
				}
			return null;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { assetToUnload.destroyed = true; }
	}
}
