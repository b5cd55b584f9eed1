using System;
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
	/// <summary>
	/// Master row for one achievement. Rows are cached by id in a static table that every caller
	/// shares. Unlike some other tables, start_at and end_at are converted to DateTime? once, at
	/// construction.
	/// </summary>
	public class Achievement
	{
		/// <summary>
		/// バイナリで保存されたデータを各フィールドに読み込みます
		/// </summary>
		/// <param name="reader">Reader.</param>
		public Achievement( BinaryReader reader )
			: this(
				reader.ReadInt32(),    // id
				reader.ReadInt32(),    // category
				reader.ReadInt32(),    // group_id
				reader.ReadInt32(),    // group_order
				reader.ReadInt32(),     // order
				reader.ReadInt32(),     // condition_id
				reader.ReadInt32(),    // condition_detail_id
				reader.ReadInt32(),    // event_id
				reader.ReadString(),    // start_at
				reader.ReadString()     // end_at
			)
		{}

		/// <summary>
		/// 各フィールドに値を設定します
		/// </summary>
		/// <param name="id">.</param>
		/// <param name="category">.</param>
		/// <param name="group_id">.</param>
		/// <param name="group_order">.</param>
		/// <param name="order">.</param>
		/// <param name="condition_id">.</param>
		/// <param name="condition_detail_id">.</param>
		/// <param name="event_id">.</param>
		/// <param name="start_at">.</param>
		/// <param name="end_at">.</param>
		public Achievement( int id
			, int category, int group_id, int group_order, int order
			, int condition_id, int condition_detail_id, int event_id
			, string start_at, string end_at )
		{
			this.id = id;
			this.category = category;
			this.group_id = group_id;
			this.group_order = group_order;
			this.order = order;
			this.condition_id = condition_id;
			this.condition_detail_id = condition_detail_id;
			this.event_id = event_id;
			this.start_at = MasterDataUtil.StringToDateTime(start_at);
			this.end_at = MasterDataUtil.StringToDateTime(end_at);
		}

		/// <summary>
		/// 全ファイルを展開します
		/// </summary>
		/// <param name="reader">Reader.</param>
		public static void LoadAllBinary( BinaryReader reader )
		{
			// Clearing first makes a reload replace the table instead of merging into the old
			// rows.
			cache.Clear();

			// The stream starts with an Int32 row count, followed by that many rows. Each row is
			// read field by field in the argument order of the reading constructor, so changing
			// that order misaligns every later field.
			int count = reader.ReadInt32();
			for( int i = 0; i < count; ++i ) {
				Achievement data = new Achievement( reader );

				// A duplicate id makes Dictionary.Add throw ArgumentException mid-load, and the
				// rows read before it stay in the cache.
				cache.Add( data.id, data );
			}
		}

		/// <summary>
		/// IDを指定してデータを取得
		/// </summary>
		/// <param name="id">.</param>
		public static Achievement Get( int id )
		{
			Achievement result = null;
			// An unknown id returns null.
			cache.TryGetValue( id, out result );

			return result;
		}
		/// <summary>
		/// id を取得します
		/// </summary>
		/// <value>The identifier.</value>
		public int id { get; private set; }
		/// <summary>
		/// category を取得します
		/// </summary>
		/// <value>The category.</value>
		public int category { get; private set; }
		/// <summary>
		/// group_id を取得します
		/// </summary>
		/// <value>The group_identifier.</value>
		public int group_id { get; private set; }
		/// <summary>
		/// group_order を取得します
		/// </summary>
		/// <value>The group_order.</value>
		public int group_order { get; private set; }
		/// <summary>
		/// order を取得します
		/// </summary>
		/// <value>The order.</value>
		public int order { get; private set; }
		/// <summary>
		/// condition_id を取得します
		/// </summary>
		/// <value>The condition_identifier.</value>
		public int condition_id { get; private set; }
		/// <summary>
		/// condition_detail_id を取得します
		/// </summary>
		/// <value>The condition_detail_identifier.</value>
		public int condition_detail_id { get; private set; }
		/// <summary>
		/// event_id を取得します
		/// </summary>
		/// <value>The event_identifier.</value>
		public int event_id { get; private set; }
		/// <summary>
		/// start_at を取得します
		/// </summary>
		/// <value>The start_at.</value>
		public DateTime? start_at { get; private set; }
		/// <summary>
		/// end_at を取得します
		/// </summary>
		/// <value>The end_at.</value>
		public DateTime? end_at { get; private set; }

		private static Dictionary<int, Achievement> cache = new Dictionary<int, Achievement>();
	}
}
