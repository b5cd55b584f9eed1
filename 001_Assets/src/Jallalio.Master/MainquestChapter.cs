/*
 * Loads main quest chapter rows from a binary stream into a static cache keyed by chapter id. The
 * rows are exposed by id, as the whole set, or as a sorted id list. Every accessor reads the cache
 * that the last LoadAllBinary filled.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    /// <summary>
    /// メインクエスト章データ
    /// </summary>
    public class MainquestChapter
    {
        private static Dictionary<int, MainquestChapter> cache = new Dictionary<int, MainquestChapter>();
        public int chapter_id { get; private set; }
        public string chapter_name { get; private set; }
        public string chapter_description { get; private set; }
        public int unit_id { get; private set; }
        public int background_id { get; private set; }
        public int order { get; private set; }

        /// <summary>
        /// Stream order is the chapter id, then the name and description as length-prefixed
        /// strings, then unit id, background id and order.
        /// </summary>
        public MainquestChapter(BinaryReader reader) : this
        (
            reader.ReadInt32(),
            reader.ReadString(),
            reader.ReadString(),
            reader.ReadInt32(),
            reader.ReadInt32(),
            reader.ReadInt32()
        )
        {
        }

        public MainquestChapter(
            int chapter_id,
            string chapter_name,
            string chapter_description,
            int unit_id,
            int background_id,
            int order)
        {
            this.chapter_id = chapter_id;
            this.chapter_name = chapter_name;
            this.chapter_description = chapter_description;
            this.unit_id = unit_id;
            this.background_id = background_id;
            this.order = order;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();
            var length = reader.ReadInt32();
            for (int i = 0; i < length; i++)
            {
                var value = new MainquestChapter(reader);
                cache.AddSafe(value.chapter_id, value);
            }
        }

        /// <summary>
        /// Returns null for an unknown id, since TryGetValue leaves the out value at its default.
        /// </summary>
        public static MainquestChapter Get(int chapter_id)
        {
            MainquestChapter value = null;
            cache.TryGetValue(chapter_id, out value);
            return value;
        }

        /// <summary>
        /// Returns the dictionary's live value collection, not a copy, so a later load changes what
        /// an earlier caller sees.
        /// </summary>
        public static IEnumerable<MainquestChapter> GetAll()
        {
            return cache.Values;
        }

        /// <summary>
        /// Recomputed on every access and sorted by id ascending rather than by the order field.
        /// For example, ids 3, 1, 2 give [1, 2, 3].
        /// </summary>
        public static int[] SortedChapterIdList => cache.Keys.OrderBy(id => id).ToArray();
    }
}
