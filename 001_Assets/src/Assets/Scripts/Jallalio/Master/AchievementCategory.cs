using System.Collections.Generic;
using System.IO;

namespace Jallalio.Master
{
	/// <summary>
	/// Category names, keyed by the category number that Achievement.category refers to.
	/// </summary>
	public class AchievementCategory
	{
		/// <summary>
		/// バイナリで保存されたデータを各フィールドに読み込みます
		/// </summary>
		/// <param name="reader">Reader.</param>
		public AchievementCategory( BinaryReader reader )
			: this(
				reader.ReadInt32(),    // category
				reader.ReadString()    // name
			)
		{}

		/// <summary>
		/// 各フィールドに値を設定します
		/// </summary>
		/// <param name="category">.</param>
		/// <param name="name">.</param>
		public AchievementCategory( int category, string name )
		{
			this.category = category;
			this.name = name;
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
				AchievementCategory data = new AchievementCategory( reader );

				// A duplicate category makes Add throw ArgumentException and stops the load,
				// leaving only the earlier rows cached.
				cache.Add( data.category, data );
			}
		}

		/// <summary>
		/// IDを指定してデータを取得
		/// </summary>
		/// <param name="category">.</param>
		public static AchievementCategory Get( int category )
		{
			AchievementCategory result = null;
			// An unknown category returns null.
			cache.TryGetValue( category, out result );

			return result;
		}
		/// <summary>
		/// category を取得します
		/// </summary>
		/// <value>The category.</value>
		public int category { get; private set; }
		/// <summary>
		/// name を取得します
		/// </summary>
		/// <value>The name.</value>
		public string name { get; private set; }

		private static Dictionary<int, AchievementCategory> cache = new Dictionary<int, AchievementCategory>();
	}
}
