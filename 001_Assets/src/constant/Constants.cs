/*
 * Central game-wide constants: unit stat limits and defaults, team size, stamina timing, localized
 * button labels, quest IDs that unlock screens, and PlayerPrefs key templates. Keys with {0}-style
 * placeholders are format strings that take per-user or per-item values. The button labels are
 * resolved once through WordManager. Everything else is a compile-time constant.
 */
using UnityEngine;

namespace Jallalio {
    public static class Constants {
        /// <summary>
        /// The unit level cap. A unit's level is expected to range up to this value.
        /// </summary>
        public const int UNIT_MAX_LEVEL = 100;
        public const int UNIT_DEFAULT_SP = 300;

        // ユニットのデフォルトの会心率
        public const int UNIT_DEFAULT_CRITICAL_PER = 5;

        // チーム最大人数
        public const int TEAM_MAX_MEMBER_COUNT = 3;

        public const float SUB_UNIT_CORRECTION_FACTOR = 0.05f;

        public const int NONE_SETTING_ID = 0;

        // スタミナ回復間隔(秒)
        public const int STAMINA_RECOVER_INTERVAL_SEC = 180;

        // 週次実績の更新開始曜日(デフォルトは月曜始まり)
        public const System.DayOfWeek WEEKLY_ACHIEVEMENT_START_DAY_OF_WEEK = System.DayOfWeek.Monday;

        // 全スタイルマッチの数字
        public const int ALL_STYLE_MATCH_NUMBER = 99;

        /// <summary>
        /// These static readonly labels are looked up when the Constants class is first
        /// initialized. Their text is fixed from then on, so changes to WordManager's data
        /// afterwards are not reflected here.
        /// </summary>
        public static readonly string BUTTON_YES = WordManager.GetWord("btn_yes");
        public static readonly string BUTTON_NO = WordManager.GetWord("btn_no");
        public static readonly string BUTTON_OK = WordManager.GetWord("btn_ok");
        public static readonly string BUTTON_CANCEL = WordManager.GetWord("btn_cancel");
        public static readonly string BUTTON_OPEN = WordManager.GetWord("btn_open");
        public static readonly string BUTTON_OPENED = WordManager.GetWord("btn_opened");
        public static readonly string BUTTON_SELL = WordManager.GetWord("btn_sell");
        public static readonly string BUTTON_TO_SHOP = WordManager.GetWord("btn_to_shop");
        public static readonly string BUTTON_TO_SELL_WEAPON = WordManager.GetWord("btn_to_sell_weapon");
        public static readonly string BUTTON_LOCK = WordManager.GetWord("btn_lock");
        public static readonly string BUTTON_UNLOCK = WordManager.GetWord("btn_unlock");
        public static readonly string BUTTON_CONFIRM = WordManager.GetWord("btn_confirm");
        /// <summary>
        /// A fixed literal rather than a WordManager lookup, so this label does not follow
        /// localization.
        /// </summary>
        public static readonly string BUTTON_DECIDE = "決定";
        public static readonly string BUTTON_ALL_REMOVE = WordManager.GetWord("btn_all_remove");
        /// <summary>
        /// Also a fixed literal, not a WordManager lookup.
        /// </summary>
        public static readonly string BUTTON_REGIST = "登録";

        public const string EVOLVE_AVATAR_SUFFIX = "_e";

        // 絆Lvの初期値(1)
        public const int FRIENDSHIP_DEFAULT_LEVEL = 1;

        // ユーザー名設定 最大文字数
        public const int MAX_USER_NAME_LENGTH = 12;

        // ユーザーコメント 最大文字数
        public const int MAX_PROFILE_COMMENT_LENGTH = 100;

        // シナリオのチャプターID(フレンドリーバトル)
        public const int SCENARIO_FRIENDLY_CHAPTER_ID = 1;
        // シナリオのチャプターID(それ以外)
        public const int SCENARIO_OTHER_CHAPTER_ID = 2;

        // タブレット端末のとき、SPINE用プレハブのScaleを少し大きくするための補正値
        public const float IPAD_SPINE_SCALE_FACTOR = 1.2f;

        // 結晶⇔ゴールド交換レート
        public const float EXCHANGE_CRYSTAL_RATE = 0.01f;

        // アトリエバナーのSpineユニット
        public const int ATELIER_SPINE_UNIT_INDEX = 311005003;

        // シナリオ画面へのアクセスが解放される探索クエストID
        public const int LOCK_EXPEDITION_QUEST_ID = 10100012;

        // シナリオ画面へのアクセスが解放される入手パーティ数
        public const int LOCK_EXPEDITION_COUNT_QUEST_ID = 10100075;

        // ユニット強化画面へのアクセスが解放される探索クエストID
        public const int LOCK_UNIT_LVUP_QUEST_ID = 10100002;

        // ユニットボード画面へのアクセスが解放される探索クエストID
        public const int LOCK_UNIT_BOARD_QUEST_ID = 10100006;

        // クエストセレクト、イベント出現
        public const int LOCK_EVENT_QUEST_ID = 10100018;

        // 各クエストにアクセス済みかのフラグ
        public const string PREFS_KEY_QUEST_ACCESSED = "Jallalio_QuestAccessed_{0}";

        // ユニット詳細を読んだかのフラグ(未読表示用フラグ)
        public const string PREFS_KEY_READ_UNIT_DETAIL_ID = "Jallalio_UnitDetail_{0}";

        // ユーザー設定のキー(localuserindexで分岐)
        public const string PREFS_KEY_USERSETTING = "Jallalio_UserSetting_{0}";

        // フィルタ設定のキー(localuserindexで分岐)
        public const string PREFS_KEY_FILTER = "Jallalio_Filter_{0}_{1}_{2}";

        // ソート設定のキー(localuserindexで分岐)
        public const string PREFS_KEY_SORT = "Jallalio_Sort_{0}";
        /// <summary>
        /// A format template like the sort key above. For example, string.Format with 2 gives
        /// "Jallalio_SortOrder_2".
        /// </summary>
        public const string PREFS_KEY_SORT_ORDER = "Jallalio_SortOrder_{0}";

        // スキルのTIPSを表示したか。
        public const string PREFS_KEY_TIPS_READ_FLAG = "Jallalio_TipsReadFlag";

        // 最後に編集したTEAMID。
        public const string PREFS_KEY_CURRENT_TEAM_ID = "Jallalio_CurrentTeamID";

        // 垢BANの警告メッセージを表示した時間
        public const string PREFS_KEY_SHOW_BAN_WARNING_MESSAGE_DATE = "Jallalio_BanMessage";
    }
}
