using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
	/// <summary>
	/// Unlike the other tables, several reward rows may share one id. They are grouped into one
	/// list per id.
	/// </summary>
	public class AchievementReward
	{
		/// <summary>
		/// バイナリで保存されたデータを各フィールドに読み込みます
		/// </summary>
		/// <param name="reader">Reader.</param>
		public AchievementReward( BinaryReader reader )
			: this(
				reader.ReadInt32(),    // id
				reader.ReadInt32(),    // resource_type
				reader.ReadInt32(),    // resource_id
				reader.ReadInt32(),    // resource_value_id
				reader.ReadInt32()     // amount
			)
		{}

		/// <summary>
		/// 各フィールドに値を設定します
		/// </summary>
		/// <param name="id">.</param>
		/// <param name="resource_type">.</param>
		/// <param name="resource_id">.</param>
		/// <param name="resource_value_id">.</param>
		/// <param name="amount">.</param>
		public AchievementReward( int id, int resource_type, int resource_id, int resource_value_id, int amount )
		{
			this.id = id;
			this.resource_type = resource_type;
			this.resource_id = resource_id;
			this.resource_value_id = resource_value_id;
			this.amount = amount;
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
				AchievementReward data = new AchievementReward( reader );

				// A repeated id appends to its list instead of throwing, so all rewards for an id
				// stay in the order they were read.
				if( cache.ContainsKey( data.id ) ) {
					cache[ data.id ].Add( data );
				} else {
					cache.Add( data.id, new List<AchievementReward>() { data } );
				}
			}
		}

		/// <summary>
		/// IDを指定してデータを取得
		/// </summary>
		/// <param name="id">.</param>
		public static IEnumerable<AchievementReward> Gets( int id )
		{
			// An unknown id yields an empty sequence, never null, so callers can enumerate the
			// result directly.
			if( !cache.ContainsKey( id ) ) return Enumerable.Empty<AchievementReward>();

			// The cached list itself is returned, not a copy.
			return cache[ id ];
		}
		/// <summary>
		/// id を取得します
		/// </summary>
		/// <value>The identifier.</value>
		public int id { get; private set; }
		/// <summary>
		/// resource_type を取得します
		/// </summary>
		/// <value>The resource_type.</value>
		public int resource_type { get; private set; }
		/// <summary>
		/// resource_id を取得します
		/// </summary>
		/// <value>The resource_identifier.</value>
		public int resource_id { get; private set; }
		/// <summary>
		/// resource_value_id を取得します
		/// </summary>
		/// <value>The resource_value_identifier.</value>
		public int resource_value_id { get; private set; }
		/// <summary>
		/// amount を取得します
		/// </summary>
		/// <value>The amount.</value>
		public int amount { get; private set; }

		private static Dictionary<int, List<AchievementReward>> cache = new Dictionary<int, List<AchievementReward>>();
	}
}
