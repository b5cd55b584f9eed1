/*
 * Keeps resource replacement rows in a flat list read from a binary stream, with no key and no
 * duplicate check, and finds matches by scanning.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Jallalio.Master
{
    public class ResourceReplace
    {
        public ResourceReplace(BinaryReader reader) :
            this(
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32(),
                reader.ReadInt32()
            )
        { }

        public ResourceReplace(int resource_type, int resource_id, int replace_item_id, int replace_amount)
        {
            this.resource_type = resource_type;
            this.resource_id = resource_id;
            this.replace_item_id = replace_item_id;
            this.replace_amount = replace_amount;
        }

        public static void LoadAllBinary(BinaryReader reader)
        {
            cache.Clear();

            var length = reader.ReadInt32();
            for (var i = 0; i < length; i++)
            {
                var record = new ResourceReplace(reader);
                // Every record is appended, so several rows for one resource_type and resource_id
                // pair are all kept.
                cache.Add(record);
            }
        }

        private static List<ResourceReplace> cache = new List<ResourceReplace>();

        /// <summary>
        /// Deferred linear scan matching both fields; it runs again on each enumeration and yields
        /// nothing when no row matches.
        /// </summary>
        public static IEnumerable<ResourceReplace> Gets(int resource_type, int resource_id) => cache.Where(c => c.resource_type == resource_type && c.resource_id == resource_id);

        public int resource_type { get; private set; }
        public int resource_id { get; private set; }
        public int replace_item_id { get; private set; }
        public int replace_amount { get; private set; }
    }
}
