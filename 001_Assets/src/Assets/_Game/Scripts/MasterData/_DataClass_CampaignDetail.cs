/*
 * Loads campaign detail records keyed by campaign_detail_id into a static dictionary and returns
 * them by id. Campaign records point here through their own campaign_detail_id.
 */
using System.IO;
using System.Collections.Generic;

namespace Jallalio.Master
{
	public class CampaignDetail
	{
		static Dictionary<int, CampaignDetail> cache = new Dictionary<int, CampaignDetail>();

		public int campaign_detail_id { get; private set; }
		public int campaign_type { get; private set; }
		public int target_category_1 { get; private set; }
		public int target_category_2 { get; private set; }
		public string title { get; private set; }
		public string description { get; private set; }
		public int transition_id { get; private set; }
		public int effect_value { get; private set; }

		/// <summary>
		/// Field order in the stream is four Int32, two strings (title, description), then two
		/// Int32 (transition_id, effect_value); any other layout shifts every later read.
		/// </summary>
		public CampaignDetail(BinaryReader reader) :
			this(reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadInt32(),
				reader.ReadString(),
				reader.ReadString(),
				reader.ReadInt32(),
				reader.ReadInt32())
		{
		}

		public CampaignDetail(int campaign_detail_id, int campaign_type, int target_category_1, int target_category_2, string title, string description, int transition_id, int effect_value)
		{
			this.campaign_detail_id = campaign_detail_id;
			this.campaign_type = campaign_type;
			this.target_category_1 = target_category_1;
			this.target_category_2 = target_category_2;
			this.title = title;
			this.description = description;
			this.transition_id = transition_id;
			this.effect_value = effect_value;
		}

		public static void LoadAllBinary(BinaryReader reader)
		{
			cache.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; ++i)
			{
				var data = new CampaignDetail(reader);
				// Add throws on a duplicate campaign_detail_id, so each id may appear only once.
				cache.Add(data.campaign_detail_id, data);
			}
		}

		public static CampaignDetail Get(int campaign_detail_id)
		{
			CampaignDetail data = null;
			// An unknown id returns null without logging.
			cache.TryGetValue(campaign_detail_id, out data);
			return data;
		}
	}
}
