using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
	/// <summary>
	/// Condition rows, keyed by condition_id. Each row is stored as Int32, string, Int32, in
	/// exactly that order.
	/// </summary>
	public class AchievementCondition
	{
		/// <summary>
		/// バイナリで保存されたデータを各フィールドに読み込みます
		/// </summary>
		/// <param name="reader">Reader.</param>
		public AchievementCondition( BinaryReader reader )
			: this(
				reader.ReadInt32(),    // condition_id
				reader.ReadString(),    // description
				reader.ReadInt32()     // transition_id
			)
		{}

		/// <summary>
		/// 各フィールドに値を設定します
		/// </summary>
		/// <param name="condition_id">.</param>
		/// <param name="description">.</param>
		/// <param name="transition_id">.</param>
		public AchievementCondition( int condition_id, string description, int transition_id )
		{
			this.condition_id = condition_id;
			this.description = description;
			this.transition_id = transition_id;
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
				AchievementCondition data = new AchievementCondition( reader );

				// A duplicate condition_id makes Add throw ArgumentException partway through the
				// load, and the rows read so far remain cached.
				cache.Add( data.condition_id, data );
			}
		}

		/// <summary>
		/// IDを指定してデータを取得
		/// </summary>
		/// <param name="condition_id">.</param>
		public static AchievementCondition Get( int condition_id )
		{
			AchievementCondition result = null;
			// An unknown condition_id returns null.
			cache.TryGetValue( condition_id, out result );

			return result;
		}
		/// <summary>
		/// condition_id を取得します
		/// </summary>
		/// <value>The condition_identifier.</value>
		public int condition_id { get; private set; }
		/// <summary>
		/// description を取得します
		/// </summary>
		/// <value>The description.</value>
		public string description { get; private set; }
		/// <summary>
		/// transition_id を取得します
		/// </summary>
		/// <value>The transition_identifier.</value>
		public int transition_id { get; private set; }

		private static Dictionary<int, AchievementCondition> cache = new Dictionary<int, AchievementCondition>();
	}
}
