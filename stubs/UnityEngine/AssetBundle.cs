// Stands in for UnityEngine.AssetBundle: the stand-in's bundle file is a text list of the names of the assets it holds, one a line;
// the art is absent, so an asset it holds loads as a blank placeholder named after it (a GameObject, or the asked-for type).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		string[] assetNames;
		bool unloaded;

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			var names = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
			return new AssetBundle { assetNames = names, name = Path.GetFileName(path) };
		}

		public bool Contains(string name) { return !unloaded && assetNames.Contains(name); }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

		public Object LoadAsset(string name, Type type)
		{
			if (!Contains(name)) return null;
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name, true) { placeholder = true, prefab = true };
				return type.IsAssignableFrom(typeof(GameObject)) ? go : (Object)go.GetComponent(type);
			}
			var asset = Resources.Blank(type);
			asset.name = name;
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects) { unloaded = true; }
	}
}
