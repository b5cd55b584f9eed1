// ReSharper disable once CheckNamespace
namespace Jallalio.Quest
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Quest 定数
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// 通常速度
        /// </summary>
        public const float DEFAULT_GAME_SPEED = 1f;

        /// <summary>
        /// 倍速速度
        /// </summary>
        public const float RAPID_GAME_SPEED = 1.5f;

        /// <summary>
        /// SPがオートで増加する値
        /// </summary>
        public const int AUTO_INCREASE_SP_VALUE = 1;

        /// <summary>
        /// Wリング警告ゲージ
        /// </summary>
        public const int MAX_WARNING_GAUGE_VALUE = 100;

        /// <summary>
        /// is_wave_clear 0: 失敗
        /// </summary>
        public const int IS_WAVE_FAILED = 0;

        /// <summary>
        /// is_wave_clear 1: クリア
        /// </summary>
        public const int IS_WAVE_CLEAR = 1;

        /// <summary>
        /// 毒発動する間隔
        /// </summary>
        public const int POISON_INTERVAL = 3;

        /// <summary>
        /// 毒ダメージ割合
        /// </summary>
        public const int POISON_DAMAGE_RATE = 16;

        /// <summary>
        /// ダークの減算補正
        /// </summary>
        public const float DARK_REDUCATION_RATE = 0.5f;

        /// <summary>
        /// SPやHPの回復効果などでエフェクトを表示する際の最大桁数
        /// </summary>
        public const int MAX_EFFECT_DIGIT_COUNT = 8;

        /// <summary>
        /// 表示するエフェクトの時間の最大値
        /// </summary>
        public const int MAX_EFFECT_ACTIVE_TIME = 9999;

        /// <summary>
        /// 全回復時の値
        /// </summary>
        public const int ALL_RECOVER_VALUE = 999;

        /// <summary>
        /// クエストの分岐選択リミット時間
        /// </summary>
        public const float BRANCH_SELECT_LIMIT = 5f;

        /// <summary>
        /// Quest表示用
        /// 短ワザの初期座標
        /// </summary>
        public static readonly Dictionary<int, Vector3> SHORT_ACTION_INITIAL_POSITION = new Dictionary<int, Vector3>
        {
            { 0, new Vector3(14f, -0.7f) },
            { 1, new Vector3(16f, -1.5f) },
            { 2, new Vector3(17f, 0f, 0) },
        };

        /// <summary>
        /// Quest表示用
        /// 長ワザの初期座標
        /// </summary>
        public static readonly Dictionary<int, Vector3> LONG_ACTION_INITIAL_POSITION = new Dictionary<int, Vector3>
        {
            { 0, new Vector3(24f, -0.7f) },
            { 1, new Vector3(26f, -1.5f) },
            { 2, new Vector3(27f, 0f, 0) },
        };

        /// <summary>
        /// Quest表示用
        /// バトル用の初期座標
        /// </summary>
        public static readonly List<Vector3> BATTLE_INITIAL_POSITION = new List<Vector3>
        {
            new Vector3(-8.76f, -0.7f),
            new Vector3(-6.76f, -1.5f),
            new Vector3(-5.76f, 0f, 0),
        };

        /// <summary>
        /// ボスの味方のギミック、フィールドの上下切り替え用
        /// 単純に逆にしてるだけだけど、ハードコーディングすると確実に何者かに混乱されるので、定数にしておきます。
        /// </summary>
        public static readonly Dictionary<int, Vector2Int> MATRIX = new Dictionary<int, Vector2Int>
        {
            { 0, new Vector2Int(1, 2) },
            { 1, new Vector2Int(2, 1) },
            { 2, new Vector2Int(2, 3) },
        };

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_QUEST_ID = "quest_id";

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_TOKEN = "token";

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_DECK_NO = "deck_no";

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_FRIEND = "friend";

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_ENEMY_DROP = "enemy_item_drop";

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_GIMMICK_DROP = "gimmick_item_drop";

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_QUEST_ITEM = "quest_item";

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_BACK_TO_HOME = "back_to_home";

        /// <summary>
        /// PlayerPrefs保存する際のキー
        /// </summary>
        public static readonly string DATA_KEY_TUTORIAL_DATA = "tutorial_data";

        /// <summary>
        /// PlayerPrefs保存して使う用
        /// </summary>
        public static readonly string KEY_IS_AUTO = "IsAuto";

        /// <summary>
        /// PlayerPrefs保存して使う用
        /// </summary>
        public static readonly string KEY_GAME_SPEED = "GameSpeed";

        /// <summary>
        /// PlayerPrefs保存して使う用
        /// </summary>
        public static readonly string KEY_ENEMY_GROUP_ID = "EnemyGroupId";

        /// <summary>
        /// SpineからHeadのつく位置
        /// </summary>
        public static readonly string SPINE_BORN_HEAD_POINT = "Damage_point";

        /// <summary>
        /// Spineからエフェクトのつく位置
        /// </summary>
        public static readonly string SPINE_BORN_EFFECT_POINT = "Effect_point";

        /// <summary>
        /// Spineから設置される影
        /// </summary>
        public static readonly string SPINE_BORN_SHADOW_POINT = "shadow";

        /// <summary>
        /// Spineから化け状態のSprite差し込む位置
        /// </summary>
        public static readonly string SPINE_BORN_DISGUISE_POINT = "disguise";

        /// <summary>
        /// Spineからワイヤーが出る位置
        /// </summary>
        public static readonly string SPINE_BORN_WIRE_POINT = "R_hand";

        /// <summary>
        /// Animatorのパラメーター: SPYCEバースト中かどうか
        /// </summary>
        public static readonly string SPINE_ANIMATOR_PARAM_IN_JALLALIO_BURST = "InJallalioBurst";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_BUFF = "Buff_Red";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_DEBUFF = "DeBuff_Blue";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_ADD_HP_RECOVERY = "Buff_Hpup";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_STATE_HP_RECOVERY = "State_Hpup";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_ADD_SP_RECOVERY = "Buff_Spup";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_STATE_SP_RECOVERY = "State_Spup";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_RECOVERY = "Buff_Recovery";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_ADD_PARALYSIS = "Buff_Paralysis";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_STATE_PARALYSIS = "State_Paralysis";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_ADD_DARK = "Buff_Smog";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_STATE_DARK = "State_Smog";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_ADD_POISON = "Buff_Poison";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_STATE_POISON = "State_Poison";

        /// <summary>
        /// Effect名
        /// </summary>
        public static readonly string BATTLE_EFFECT_NAME_ADD_LOCK = "Buff_Rock";

        /// <summary>
        /// ギミック失敗時のモーション開始時間
        /// </summary>
        public const float GIMMICK_RELEASE_START_MOTION_TIME = 1f;

        /// <summary>
        /// キャラチェンジ時に試合を止める時間
        /// </summary>
        public const float ACTOR_CHANGE_TIME = 0.5f;

        /// <summary>
        /// キャラチェンジが可能になるまでの時間
        /// </summary>
        public const float ACTOR_CHANGE_RECAST_TIME = 3f;
    }
}
