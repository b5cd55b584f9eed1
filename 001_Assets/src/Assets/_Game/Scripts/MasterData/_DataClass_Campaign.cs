/*
 * Loads campaign schedule records keyed by campaign_id, turning their start and end text into
 * nullable DateTime values while building each record. Get returns one campaign or null, and
 * GetAll exposes every loaded campaign.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class Campaign
	{
		static Dictionary<int, Campaign> cache = new Dictionary<int, Campaign>();

		public int campaign_id { get; private set; }
		public int campaign_detail_id { get; private set; }
		public int order { get; private set; }
		public System.DateTime? start_at { get; private set; }
		public System.DateTime? end_at { get; private set; }

		/// <summary>
		/// The stream holds three Int32 values followed by two strings, read in this order.
		/// </summary>
		public Campaign(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadString(),
				reader.ReadString())
		{
		}

		public Campaign(int campaign_id, int campaign_detail_id, int order, string start_at, string end_at)
		{
			this.campaign_id = campaign_id;
			this.campaign_detail_id = campaign_detail_id;
			this.order = order;
			// Text-to-date conversion is left to MasterDataUtil.StringToDateTime; the properties
			// are nullable, so readers must handle null.
			this.start_at = MasterDataUtil.StringToDateTime(start_at);
			this.end_at = MasterDataUtil.StringToDateTime(end_at);
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new Campaign(reader);
				// Add throws on a repeated campaign_id.
				cache.Add(data.campaign_id, data);
			}
		}

		public static Campaign Get(int campaign_id)
		{
			Campaign data = null;
			cache.TryGetValue(campaign_id, out data);
			return data;
		}

		public static IEnumerable<Campaign> GetAll()
		{
			// A live view of the cache in dictionary order, not sorted by order; reloading while
			// it is being enumerated throws InvalidOperationException.
			return cache.Values;
		}
	}
}
