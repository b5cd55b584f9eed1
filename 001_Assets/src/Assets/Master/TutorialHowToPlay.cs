/*
 * Maps each tutorial_type to one row that holds two Int32 values and a how_to_play_id, loaded from
 * a binary stream into a static cache. Get returns the row for a type or null.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Jallalio.Master
{
	public class TutorialHowToPlay
	{
		private static Dictionary<int, TutorialHowToPlay> cache = new Dictionary<int, TutorialHowToPlay>();
		/// <summary>
		/// tutorial_type is the cache key, so each type can appear only once.
		/// </summary>
		public int tutorial_type { get; private set; }
		public int value_1 { get; private set; }
		public int value_2 { get; private set; }
		public int how_to_play_id { get; private set; }

		public TutorialHowToPlay(BinaryReader reader):
			this(reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32(), reader.ReadInt32())
		{
		}

		public TutorialHowToPlay(int tutorial_type, int value_1, int value_2, int how_to_play_id)
		{
			this.tutorial_type = tutorial_type;
			this.value_1 = value_1;
			this.value_2 = value_2;
			this.how_to_play_id = how_to_play_id;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int length = reader.ReadInt32();
			for (int i = 0; i < length; i++)
			{
				TutorialHowToPlay m = new TutorialHowToPlay(reader);
				// Add throws on a repeated tutorial_type, so the stream must hold one row per
				// type.
				cache.Add(m.tutorial_type, m);
			}
		}

		public static TutorialHowToPlay Get(int tutorial_type)
		{
			TutorialHowToPlay m = null;
			cache.TryGetValue(tutorial_type, out m);
			return m;
		}
	}
}
