// Stands in for UnityEngine.AssetBundle: the stand-in's bundle file is a text list of the names of the assets it holds, one a line;
// the art is absent, so an asset it holds loads as a blank placeholder named after it (a GameObject, or the asked-for type);
// a name may be followed by a tab and the text the asset refers to (a Spine skeleton's JSON), set on its TextAsset field, or,
// for a prefab, the components it holds with their serialized values ("Type field=value ...; Type ...").
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		string[] assetNames;
		Dictionary<string, string> texts;
		bool unloaded;

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			var lines = File.ReadAllLines(path).Select(l => l.Trim().Split('\t', 2)).Where(l => l[0].Length > 0).ToArray();
			return new AssetBundle { assetNames = lines.Select(l => l[0]).ToArray(), texts = lines.Where(l => l.Length > 1).ToDictionary(l => l[0], l => l[1]), name = Path.GetFileName(path) };
		}

		public bool Contains(string name) { return !unloaded && assetNames.Contains(name); }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			if (!Contains(name)) return null;
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name, true) { placeholder = true };
				if (texts.TryGetValue(name, out var components)) Compose(go, components);
				return type.IsAssignableFrom(typeof(GameObject)) ? go : (Object)go.GetComponent(type);
			}
			var asset = Resources.Blank(type);
			asset.name = name;
			if (texts.TryGetValue(name, out var text))
				type.GetFields().First(f => f.FieldType == typeof(TextAsset)).SetValue(asset, new TextAsset(text) { name = name });
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }

		static void Compose(GameObject go, string components)
		{
			foreach (var words in components.Split(';').Select(c => c.Trim().Split(' ')))
			{
				var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(words[0])).First(t => t != null);
				var component = go.AddComponent(type);
				foreach (var assignment in words.Skip(1)) Serialization.Assign(component, assignment);
			}
		}
	}
}
