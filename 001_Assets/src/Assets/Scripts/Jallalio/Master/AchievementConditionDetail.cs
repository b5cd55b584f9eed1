using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
	/// <summary>
	/// Condition detail rows, keyed twice: first by condition_id, then by detail id. Each row is
	/// seven Int32 values read in declaration order, and val_1 to val_5 keep their raw values.
	/// </summary>
	public class AchievementConditionDetail
	{
		/// <summary>
		/// バイナリで保存されたデータを各フィールドに読み込みます
		/// </summary>
		/// <param name="reader">Reader.</param>
		public AchievementConditionDetail( BinaryReader reader )
			: this(
				reader.ReadInt32(),    // condition_id
				reader.ReadInt32(),    // detail_id
				reader.ReadInt32(),    // val_1
				reader.ReadInt32(),    // val_2
				reader.ReadInt32(),    // val_3
				reader.ReadInt32(),    // val_4
				reader.ReadInt32()     // val_5
			)
		{}

		/// <summary>
		/// 各フィールドに値を設定します
		/// </summary>
		/// <param name="condition_id">.</param>
		/// <param name="detail_id">.</param>
		/// <param name="val_1">.</param>
		/// <param name="val_2">.</param>
		/// <param name="val_3">.</param>
		/// <param name="val_4">.</param>
		/// <param name="val_5">.</param>
		public AchievementConditionDetail( int condition_id, int detail_id, int val_1, int val_2, int val_3, int val_4, int val_5 )
		{
			this.condition_id = condition_id;
			// The parameter is named detail_id but is stored as condition_detail_id. That property
			// is the inner key used by the cache and by Get.
			this.condition_detail_id = detail_id;
			this.val_1 = val_1;
			this.val_2 = val_2;
			this.val_3 = val_3;
			this.val_4 = val_4;
			this.val_5 = val_5;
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
				AchievementConditionDetail data = new AchievementConditionDetail( reader );

				// Rows are filed under condition_id first, then under condition_detail_id inside
				// that condition's dictionary.
				cache.AddSafe( data.condition_id, data.condition_detail_id, data );
			}
		}

		/// <summary>
		/// IDを指定してデータを取得
		/// </summary>
		/// <param name="condition_id">.</param>
		/// <param name="condition_detail_id">.</param>
		public static AchievementConditionDetail Get( int condition_id, int condition_detail_id )
		{
			// Both keys are needed, passed in the same order used by AddSafe in LoadAllBinary.
			return cache.GetOrDefault( condition_id, condition_detail_id );
		}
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
		/// val_1 を取得します
		/// </summary>
		/// <value>The val_1.</value>
		public int val_1 { get; private set; }
		/// <summary>
		/// val_2 を取得します
		/// </summary>
		/// <value>The val_2.</value>
		public int val_2 { get; private set; }
		/// <summary>
		/// val_3 を取得します
		/// </summary>
		/// <value>The val_3.</value>
		public int val_3 { get; private set; }
		/// <summary>
		/// val_4 を取得します
		/// </summary>
		/// <value>The val_4.</value>
		public int val_4 { get; private set; }
		/// <summary>
		/// val_5 を取得します
		/// </summary>
		/// <value>The val_5.</value>
		public int val_5 { get; private set; }

		/// <summary>
		/// The outer key is condition_id and the inner key is condition_detail_id.
		/// </summary>
		private static Dictionary<int, Dictionary<int, AchievementConditionDetail>> cache = new Dictionary<int, Dictionary<int, AchievementConditionDetail>>();
	}
}
