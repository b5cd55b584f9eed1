using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
	/// <summary>
	/// Missions grouped by event_id, then keyed by quest_id within that event.
	/// </summary>
	public class ArchiveEventMission
	{
		/// <summary>
		/// バイナリで保存されたデータを各フィールドに読み込みます
		/// </summary>
		/// <param name="reader">Reader.</param>
		public ArchiveEventMission( BinaryReader reader )
			: this(
				reader.ReadInt32(),    // event_id
				reader.ReadInt32(),    // quest_id
				reader.ReadString(),    // title
				reader.ReadInt32(),    // unlock_quest_id
				reader.ReadInt32(),    // item_id
				reader.ReadInt32(),    // amount
				reader.ReadInt32()     // order
			)
		{}

		/// <summary>
		/// 各フィールドに値を設定します
		/// </summary>
		/// <param name="event_id">.</param>
		/// <param name="quest_id">.</param>
		/// <param name="title">.</param>
		/// <param name="unlock_quest_id">.</param>
		/// <param name="item_id">.</param>
		/// <param name="amount">.</param>
		/// <param name="order">.</param>
		public ArchiveEventMission( int event_id, int quest_id, string title, int unlock_quest_id, int item_id, int amount, int order )
		{
			this.event_id = event_id;
			this.quest_id = quest_id;
			this.title = title;
			this.unlock_quest_id = unlock_quest_id;
			this.item_id = item_id;
			this.amount = amount;
			this.order = order;
		}

		/// <summary>
		/// 全ファイルを展開します
		/// </summary>
		/// <param name="reader">Reader.</param>
		public static void LoadAllBinary( BinaryReader reader )
		{
			cache.Clear();

			int count = reader.ReadInt32();
			for( int i = 0; i < count; ++i ) {
				ArchiveEventMission data = new ArchiveEventMission( reader );

				// Each row is filed under its event_id, then under its quest_id inside that
				// event's dictionary.
				cache.AddSafe( data.event_id, data.quest_id, data );
			}
		}

		/// <summary>
		/// IDを指定してデータを取得
		/// </summary>
		/// <param name="event_id">.</param>
		public static Dictionary<int, ArchiveEventMission> Get( int event_id )
		{
			// Returns that event's missions keyed by quest_id, or null when the event has none.
			Dictionary<int, ArchiveEventMission> result = null;
			cache.TryGetValue( event_id, out result );

			return result;
		}

		/// <summary>
		/// Quest IDから取得
		/// </summary>
		/// <returns>The by quest identifier.</returns>
		/// <param name="quest_id">.</param>
		public static ArchiveEventMission GetByQuestId( int quest_id )
		{
			// Scans every mission of every event, so the cost grows with the whole table. Returns
			// null when nothing matches. If one quest_id appears under several events, the first
			// hit in Dictionary enumeration order wins.
			var m = cache.SelectMany( s => s.Value.Values ).Where( s => s.quest_id == quest_id ).FirstOrDefault();

			return m;
		}
		/// <summary>
		/// event_id を取得します
		/// </summary>
		/// <value>The event_identifier.</value>
		public int event_id { get; private set; }
		/// <summary>
		/// quest_id を取得します
		/// </summary>
		/// <value>The quest_identifier.</value>
		public int quest_id { get; private set; }
		/// <summary>
		/// title を取得します
		/// </summary>
		/// <value>The title.</value>
		public string title { get; private set; }
		/// <summary>
		/// unlock_quest_id を取得します
		/// </summary>
		/// <value>The unlock_quest_identifier.</value>
		public int unlock_quest_id { get; private set; }
		/// <summary>
		/// item_id を取得します
		/// </summary>
		/// <value>The item_identifier.</value>
		public int item_id { get; private set; }
		/// <summary>
		/// amount を取得します
		/// </summary>
		/// <value>The amount.</value>
		public int amount { get; private set; }
		/// <summary>
		/// order を取得します
		/// </summary>
		/// <value>The order.</value>
		public int order { get; private set; }

		private static Dictionary<int, Dictionary<int, ArchiveEventMission>> cache = new Dictionary<int, Dictionary<int, ArchiveEventMission>>();
	}
}
