/*
 * Reads background records from a binary stream into a static dictionary keyed by background_id
 * and serves lookups from it. LoadAllBinary must run before Get or GetAllBackgroundId, because
 * both read that shared cache and see nothing until it is filled.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Jallalio.Master
{
	public class Background
	{
		static Dictionary<int, Background> cache = new Dictionary<int, Background>();

		public int background_id { get; private set; }
		public string name { get; private set; }
		public string description { get; private set; }
		public string file_path { get; private set; }

		/// <summary>
		/// C# evaluates constructor arguments left to right, so the stream must hold the Int32 id
		/// followed by the three strings in parameter order.
		/// </summary>
		public Background(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadString(),
				reader.ReadString(),
				reader.ReadString())
		{
		}

		public Background(int background_id, string name, string description, string file_path)
		{
			this.background_id = background_id;
			this.name = name;
			this.description = description;
			this.file_path = file_path;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new Background(reader);
				// Dictionary.Add throws on a repeated background_id, so each id may appear only
				// once per stream.
				cache.Add(data.background_id, data);
			}
		}

		public static IEnumerable<int> GetAllBackgroundId()
		{
			// Deferred query over the live cache, sorted ascending; ids loaded as 5, 2, 9
			// enumerate as 2, 5, 9.
			return cache.Select(x => x.Key).OrderBy(x => x);
		}

		public static Background Get(int background_id)
		{
			Background data = null;
			// An unknown id logs an error and still returns null, so callers must check the
			// result.
			if (!cache.TryGetValue(background_id, out data))
			{
				UnityEngine.Debug.LogError("mBackgroundに存在しない background_id " + background_id);
			}
			return data;
		}
	}
}
