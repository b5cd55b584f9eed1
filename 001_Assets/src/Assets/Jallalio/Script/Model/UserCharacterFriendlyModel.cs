/*
 * Holds a user's friendliness level, level cap and experience for one friendly id, together with
 * that id's master row and its growth table. The master lookups run once in the constructor, and
 * Update only overwrites the three numbers.
 */
using Jallalio.Master;

namespace Jallalio.Model
{
    /// <summary>
    /// ユーザーのボスなかよし関連の情報を管理するモデルクラス
    /// </summary>
    public class UserCharacterFriendlyModel
    {
        #region プロパティ

        /// <summary>
        /// マスターデータ
        /// </summary>
        public CharacterFriendly Master { get; private set; }

        /// <summary>
        /// Chosen by Master.growth_type, so it depends on Master being loaded first.
        /// </summary>
        public CharacterFriendlyGrowth GrowthMaster { get; private set; }

        /// <summary>
        /// ボスなかよし ID
        /// </summary>
        public int FriendlyID { get; private set;}

        /// <summary>
        /// 現在のボスなかよしレベル
        /// </summary>
        public int Level { get; private set; }

        /// <summary>
        /// 現在のボスなかよしレベルの上限
        /// </summary>
        public int LevelLimit { get; private set; }

        /// <summary>
        /// ボスなかよし経験値
        /// </summary>
        public int Exp { get; private set; }
        #endregion // プロパティ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UserCharacterFriendlyModel(int friendly_id, int lv, int lv_limit, int exp)
        {
            Master = CharacterFriendly.Get(friendly_id);
            // Reads Master.growth_type, so this line must stay after the Master lookup.
            GrowthMaster = CharacterFriendlyGrowth.Get(Master.growth_type);
            FriendlyID = friendly_id;
            Update(lv, lv_limit, exp);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void Update(int lv, int lv_limit, int exp)
        {
            // Stores the values as given, with no check of Level against LevelLimit.
            Level = lv;
            LevelLimit = lv_limit;
            Exp = exp;
        }
    }
}
