using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
	/// <summary>
	/// Archive chapter rows, keyed by event_id. start_at and end_at stay raw strings, and StartDate
	/// and EndDate parse them again on every access.
	/// </summary>
	public class ArchiveEventChapter
	{
		/// <summary>
		/// バイナリで保存されたデータを各フィールドに読み込みます
		/// </summary>
		/// <param name="reader">Reader.</param>
		public ArchiveEventChapter( BinaryReader reader )
			: this(
				reader.ReadInt32(),    // event_id
				reader.ReadString(),    // banner_img
				reader.ReadInt32(),    // order
				reader.ReadInt32(),    // unit_id_1
				reader.ReadInt32(),    // unit_id_2
				reader.ReadInt32(),    // unit_id_3
				reader.ReadInt32(),     // unit_id_4
				reader.ReadString(),    // start_at
				reader.ReadString()     // end_at
			)
		{}

		/// <summary>
		/// 各フィールドに値を設定します
		/// </summary>
		/// <param name="event_id">.</param>
		/// <param name="banner_img">.</param>
		/// <param name="order">.</param>
		/// <param name="unit_id_1">.</param>
		/// <param name="unit_id_2">.</param>
		/// <param name="unit_id_3">.</param>
		/// <param name="unit_id_4">.</param>
		/// <param name="start_at">.</param>
		/// <param name="end_at">.</param>
		public ArchiveEventChapter( int event_id, string banner_img, int order, int unit_id_1, int unit_id_2, int unit_id_3, int unit_id_4, string start_at, string end_at )
		{
			this.event_id = event_id;
			this.banner_img = banner_img;
			this.order = order;
			this.unit_id_1 = unit_id_1;
			this.unit_id_2 = unit_id_2;
			this.unit_id_3 = unit_id_3;
			this.unit_id_4 = unit_id_4;
			this.start_at = start_at;
			this.end_at = end_at;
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
				ArchiveEventChapter data = new ArchiveEventChapter( reader );

				// A duplicate event_id makes Add throw ArgumentException, leaving the table
				// holding only the rows read before it.
				cache.Add( data.event_id, data );
			}
		}

		/// <summary>
		/// IDを指定してデータを取得
		/// </summary>
		/// <param name="event_id">.</param>
		public static ArchiveEventChapter Get( int event_id )
		{
			ArchiveEventChapter result = null;
			cache.TryGetValue( event_id, out result );

			return result;
		}

		/// <summary>
		/// 全て取得
		/// </summary>
		public static IEnumerable<ArchiveEventChapter> GetAll()
		{
			// Results come in Dictionary enumeration order, not by the order field. Sort by order
			// if display order matters.
			return cache.Select( kvp => kvp.Value );
		}

		/// <summary>
		/// 終了済みアーカイブイベント一覧を取得
		/// </summary>
		public static IEnumerable<ArchiveEventChapter> GetClosedAll()
		{
			// The query is lazy. It reads the cache and parses EndDate for each chapter every time
			// it is enumerated, so a reload between enumerations changes the result.
			return cache.Select( kvp => kvp.Value ).Where( ae => !DateTimeExtensions.IsInTerm( default(DateTime), ae.EndDate ) );
		}
		/// <summary>
		/// event_id を取得します
		/// </summary>
		/// <value>The event_identifier.</value>
		public int event_id { get; private set; }
		/// <summary>
		/// banner_img を取得します
		/// </summary>
		/// <value>The banner_img.</value>
		public string banner_img { get; private set; }
		/// <summary>
		/// order を取得します
		/// </summary>
		/// <value>The order.</value>
		public int order { get; private set; }
		/// <summary>
		/// unit_id_1 を取得します
		/// </summary>
		/// <value>The unit_identifier_1.</value>
		public int unit_id_1 { get; private set; }
		/// <summary>
		/// unit_id_2 を取得します
		/// </summary>
		/// <value>The unit_identifier_2.</value>
		public int unit_id_2 { get; private set; }
		/// <summary>
		/// unit_id_3 を取得します
		/// </summary>
		/// <value>The unit_identifier_3.</value>
		public int unit_id_3 { get; private set; }
		/// <summary>
		/// unit_id_4 を取得します
		/// </summary>
		/// <value>The unit_identifier_4.</value>
		public int unit_id_4 { get; private set; }
		/// <summary>
		/// start_at を取得します
		/// </summary>
		/// <value>The start_at.</value>
		public string start_at { get; private set; }
		/// <summary>
		/// end_at を取得します
		/// </summary>
		/// <value>The end_at.</value>
		public string end_at { get; private set; }

		/// <summary>
		/// 開始時間
		/// </summary>
		public DateTime StartDate
		{
			get
			{
				// If start_at is null, empty or unparsable, TryParse leaves date at
				// DateTime.MinValue instead of throwing. Parsing follows the current culture.
				var date = new DateTime();
				DateTime.TryParse( start_at, out date );

				return date;
			}
		}

		/// <summary>
		/// 終了時間
		/// </summary>
		public DateTime EndDate
		{
			get
			{
				// Same rule as StartDate: a missing or unparsable end_at yields DateTime.MinValue.
				var date = new DateTime();
				DateTime.TryParse( end_at, out date );

				return date;
			}
		}

		private static Dictionary<int, ArchiveEventChapter> cache = new Dictionary<int, ArchiveEventChapter>();
	}
}
