/*
 * Defines the command set of a scripted scene player. CommandName lists every command; the other
 * enums give the values an argument may take; the STR tables hold named animation, effect and
 * transition strings; and each nested class holds one command's arguments. Each argument class
 * keeps private fields whose initializers are the defaults, and exposes them through read-only
 * properties. GetCommandArg turns a CommandName into a new default instance of the class with the
 * same name, and returns null for None, Start, Str and Enum. UnityEngine is imported only for the
 * Color fields of bg, bg_fade and flash.
 */
using UnityEngine;

namespace Jallalio.Adv
{
    /// <summary>ADVコマンド定義</summary>
    public class AdvCommandDefine
    {
        #region EnumDefine
        /// <summary>Enumコンバート用列挙体</summary>
        public enum CommandName
        {
            /// <summary>未設定</summary>
            None = 0,
            /// <summary>スタート</summary>
            Start,
            /// <summary>リソースパス</summary>
            ResourcePath,
            /// <summary>string定義</summary>
            Str,
            /// <summary>enum定義</summary>
            Enum,
            /// <summary>キャラ情報設定</summary>
            CharSetting,
            /// <summary>ポジション情報設定</summary>
            Position,

            /// <summary>コメント</summary>
            Comment,
            /// <summary>選択ポジションスキップ</summary>
            skip_pos,
            /// <summary>定義</summary>
            define,
            /// <summary>オートON/OFF</summary>
            auto_mode,
            /// <summary>右下メニュー表示</summary>
            function_menu_show,
            /// <summary>メッセージウィンドウ表示</summary>
            msg_window_show,
            /// <summary>メッセージウィンドウポジション</summary>
            msg_window_pos,
            /// <summary>リップシンク</summary>
            lip_sync,

            /// <summary>メッセージ表示</summary>
            msg,
            /// <summary>強制一時停止</summary>
            stop,
            /// <summary>表示中の全コマンド終了待ち</summary>
            wait,
            /// <summary>
            /// These members have no explicit values, so each takes the previous value plus one.
            /// Inserting a member anywhere above the end shifts the integer of every later command.
            /// Anything that keeps commands as integers rather than names would then select a
            /// different command. Each member from here on has an argument class of the same name,
            /// and a case for it in GetCommandArg.
            /// </summary>
            create_monitor,
            create,
            create_effect,
            scale_obj,
            delete,
            move,
            char_alpha,
            char_alpha_value,
            char_spine_animation,
            char_spine_eye,
            char_spine_eye_setting,
            char_spine_cheek,
            select,
            select_pos,
            select_end,

            /// <summary>
            /// The order is the same as in the earlier block: a member's integer depends only on
            /// its position. Grouping members with blank lines has no effect on the values.
            /// </summary>
            transition,
            fade_in,
            fade_out,
            bg,
            still,
            bg_fade,
            bg_gauss,
            telop,
            flash,
            screen_effect,

            /// <summary>
            /// camera_reset is the last member. Appending new commands after it keeps every
            /// existing member's integer unchanged.
            /// </summary>
            shake,
            command_position,
            goto_command,
            load_cue_sheet,
            sound,
            sound_volume,
            sound_stop,
            camera,
            camera_reset,
        }

        /// <summary>CreateコマンドのObjectType</summary>
        public enum CreateObjectType
        {
            /// <summary>
            /// Character is 0 and is what create._type holds by default. The third value, 2, is
            /// CharFaceIcon here but Monitor in ObjectType, so casting an integer between the two
            /// enums does not keep the same meaning past ItemIcon.
            /// </summary>
            Character = 0,
            ItemIcon,
            CharFaceIcon,
        }

        /// <summary>bgコマンドのResouceType</summary>
        public enum BackgroundResourceType
        {
            /// <summary>
            /// Background is 0, which bg._resource_type holds unless it is set. The three member
            /// names match the Background, AnimSS and Still properties of ResourcePath.
            /// </summary>
            Background = 0,
            AnimSS,
            Still,
        }

        /// <summary>bgコマンドの、背景切り変わり演出</summary>
        public enum BgChangeEffect
        {
            /// <summary>
            /// Immediately is 0, so a bg instance whose _effect is never assigned uses it. The
            /// slide and pan members follow at 1 to 3.
            /// </summary>
            Immediately = 0,
            LeftSlide,
            RightSlide,
            Pan,
        }

        /// <summary>
        /// Has a single member, VoiceCueSheet, with value 0. No argument class in this file has a
        /// field of this type.
        /// </summary>
        public enum Info
        {
            VoiceCueSheet = 0,
        }

        /// <summary>create_monitorコマンドのフレーム</summary>
        public enum MonitorFrame
        {
            /// <summary>
            /// call is 0 and is the default for create_monitor._frame. chara is 1.
            /// </summary>
            call = 0,
            chara,
        }

        /// <summary>オブジェクトタイプ</summary>
        public enum ObjectType
        {
            /// <summary>キャラクター</summary>
            Character = 0,
            /// <summary>アイテムアイコン</summary>
            ItemIcon,
            /// <summary>3Dとかの画面の表示</summary>
            Monitor,
            /// <summary>effectプレハブ</summary>
            Effect,
        }

        /// <summary>アンカー</summary>
        public enum Anchor
        {
            /// <summary>中心</summary>
            Center = 0,
            /// <summary>左</summary>
            Left,
            /// <summary>左上</summary>
            LeftTop,
            /// <summary>上</summary>
            Top,
            /// <summary>右上</summary>
            RightTop,
            /// <summary>右</summary>
            Right,
            /// <summary>右下</summary>
            RightBottom,
            /// <summary>下</summary>
            Bottom,
            /// <summary>左下</summary>
            LeftBottom,
        }

        /// <summary>
        /// MoveValue is 0, so both x_move_type and y_move_type of move default to it. Each axis
        /// carries its own MoveType, so x and y can be set independently.
        /// </summary>
        public enum MoveType
        {
            MoveValue = 0,
            MoveTo,
        }

        /// <summary>
        /// In is 0, but transition sets _type to Out explicitly. A transition built by
        /// GetCommandArg therefore starts as Out, not as the enum default.
        /// </summary>
        public enum TransitionType
        {
            /// <summary>フェードイン</summary>
            In = 0,
            /// <summary>フェードアウト</summary>
            Out
        }

        /// <summary>
        /// Default is 0 and is what fade_in._type and fade_out._type hold unless assigned. The two
        /// directional members are 1 and 2.
        /// </summary>
        public enum FadeType
        {
            Default = 0,
            /// <summary>左から右へ</summary>
            LeftToRight,
            /// <summary>右から左へ</summary>
            RightToLeft,
        }

        /// <summary>
        /// Unset is 0 and is what camera._easing holds by default. Values follow member order, so
        /// adding a member between others renumbers all members below it.
        /// </summary>
        public enum EasingType
        {
            Unset = 0,          // Default easing is used
            Linear,          // Animates at the same speed, start to finish
            InSine,          // Slower animation just at the beginning
            OutSine,         // Slower animation just at the end
            InOutSine,       // Slower animation both at the beginning and at the end, while maintaining a progressive speed between the two ends
            InQuad,          // Slow animation at the beginning using a quadratic function
            OutQuad,         // Slow animation at the end using a quadratic function
            InOutQuad,       // Slow animation both at the beginning and at the end using a quadratic function
            InCubic,         // Slow animation at the beginning using a cubic function
            OutCubic,        // Slow animation at the end using a cubic function
            InOutCubic,      // Slow animation both at the beginning and at the end using a cubic function
            InQuart,         // Slow animation at the beginning using a quartic function
            OutQuart,        // Slow animation at the end using a quartic function
            InOutQuart,      // Slow animation both at the beginning and at the end using a quartic function
            InQuint,         // Slow animation at the beginning using a quintic function
            OutQuint,        // Slow animation at the end using a quintic function
            InOutQuint,      // Slow animation both at the beginning and at the end using a quintic function
            InExpo,          // Slow animation at the beginning with an exponential function
            OutExpo,         // Slow animation at the end with an exponential function
            InOutExpo,       // Slow animation both at the beginning and at the end with an exponential function
            InCirc,          // Slow animation at the beginning with a circular function
            OutCirc,         // Slow animation at the end with a circular function
            InOutCirc,       // Slow animation both at the beginning and at the end with a circular function
            InElastic,       // Elastic animation starting from a small value
            OutElastic,      // Elastic animation ending with a slightly bigger value
            InOutElastic,    // Mixes InElastic and OutElastic
            InBack,          // Animation starting from a slightly smaller value
            OutBack,         // Animation ending with a slightly bigger value
            InOutBack,       // Mixes InBack and OutBack
            InBounce,        // Animation mimicking a bouncing ball
            OutBounce,       // Animation mimicking a bouncing ball
            InOutBounce,     // Mixes InBounce and OutBounce
            Flash,           // Quick "There and back again" animation
            InFlash,         // Mixes InQuad and Flash
            OutFlash,        // Mixes OutQuad and Flash
            InOutFlash,      // Mixes InOutQuad and Flash
            INTERNAL_Zero,   // Simply sets a zero-easing to a TWEEN
            INTERNAL_Custom, // For external ease plugins (like the EasePack).
        }

        /// <summary>サウンドのタイプ</summary>
        public enum SoundType
        {
            /// <summary>se</summary>
            Se = 0,
            /// <summary>ボイス</summary>
            Voice,
            /// <summary>bgm</summary>
            Bgm,
        }

        /// <summary>スクリーンシェイクの対象</summary>
        public enum ShakeTarget
        {
            /// <summary>メッセージウィンドウ</summary>
            MsgWindow = 0,
            /// <summary>キャラクター</summary>
            Character,
            /// <summary>スクリーン</summary>
            Screen
        }

        /// <summary>メッセージウィンドウタイプ</summary>
        public enum MsgWindowType
        {
            /// <summary>キャラクター</summary>
            CharMsg = 0,
            /// <summary>システムメッセージ</summary>
            SystemMsg = 1,
        }

        /// <summary>
        /// Values are numbered explicitly from 0 to 4. Reordering the lines therefore keeps each
        /// member's integer. char_alpha._quality defaults to Default.
        /// </summary>
        public enum RTQuality
        {
            Default = 0,
            RTQ_256 = 1,        // ( 256)
            RTQ_512 = 2,        // ( 512)
            RTQ_1024 = 3,       // (1024)
            RTQ_2048 = 4,       // (2048)
        }

        /// <summary>
        /// Numbered explicitly so that False is 0 and True is 1. Casting between this enum and
        /// those integers always gives the same pairing.
        /// </summary>
        public enum Bool
        {
            False = 0,
            True = 1,

        }
        #endregion

        #region Contants
#pragma warning disable IDE1006 // Name Styles

        /// <summary>Str Spine表情タイプ</summary>
        public class STRSpineFaceAnimType
        {
            /// <summary>名称配列</summary>
            private static readonly string[] names =
            {
                "001_Facial_blink",
                "002_Facial_smile",
                "003_Facial_laugh",
                "005_Facial_sad",
                "008_Facial_serious",
                "009_Facial_blush",
                "010_Facial_shy",
                "011_Facial_surprise",
                "012_Facial_surpriseOpenMouth",
                "013_Facial_angry",
                "014_Facial_angryStrong",
                "015_Facial_poker",
                "016_Facial_smileBitter",
                "017_Facial_shock",
                "018_Facial_smug",
                "019_Facial_damage",
                "020_Facial_thinking",
                "021_Facial_exciting",
                "101_Facial_trouble",
                "001_Facial_shy",
                "101_Facial_unique",
                "102_Facial_unique",
                "103_Facial_unique",
                "104_Facial_unique",
                "105_Facial_unique",
            };

            /// <summary>名称配列をコピーして返す</summary>
            public static string[] GetNames()
            {
                // The copy has the same length as the private array. Array.Copy then places each
                // string reference in it. A caller may sort, overwrite or null out entries of the
                // result without touching names or any STR_ field. Each call allocates a new
                // array.
                string[] copy = new string[names.Length];
                System.Array.Copy(names, copy, names.Length);
                return copy;
            }

            /// <summary>
            /// Each STR_ field takes its string by position when the type initializer runs. Static
            /// initializers run in textual order, so names must stay declared above these fields;
            /// otherwise names is still null and the first index throws. The numeric prefixes
            /// repeat ("001" and "101" each start two entries), but every full string, and so every
            /// field name, is distinct. Adding an entry in the middle of names moves every later
            /// field onto the wrong string unless its index is changed too.
            /// </summary>
            public static readonly string STR_001_Facial_blink = names[0];
            public static readonly string STR_002_Facial_smile = names[1];
            public static readonly string STR_003_Facial_laugh = names[2];
            public static readonly string STR_005_Facial_sad = names[3];
            public static readonly string STR_008_Facial_serious = names[4];
            public static readonly string STR_009_Facial_blush = names[5];
            public static readonly string STR_010_Facial_shy = names[6];
            public static readonly string STR_011_Facial_surprise = names[7];
            public static readonly string STR_012_Facial_surpriseOpenMouth = names[8];
            public static readonly string STR_013_Facial_angry = names[9];
            public static readonly string STR_014_Facial_angryStrong = names[10];
            public static readonly string STR_015_Facial_poker = names[11];
            public static readonly string STR_016_Facial_smileBitter = names[12];
            public static readonly string STR_017_Facial_shock = names[13];
            public static readonly string STR_018_Facial_smug = names[14];
            public static readonly string STR_019_Facial_damage = names[15];
            public static readonly string STR_020_Facial_thinking = names[16];
            public static readonly string STR_021_Facial_exciting = names[17];
            public static readonly string STR_101_Facial_trouble = names[18];
            public static readonly string STR_001_Facial_shy = names[19];
            public static readonly string STR_101_Facial_unique = names[20];
            public static readonly string STR_102_Facial_unique = names[21];
            public static readonly string STR_103_Facial_unique = names[22];
            public static readonly string STR_104_Facial_unique = names[23];
            public static readonly string STR_105_Facial_unique = names[24];
        }

        /// <summary>Str SpineBodyアニメーションタイプ</summary>
        public class STRSpineBodyAnimType
        {
            /// <summary>名称配列</summary>
            private static readonly string[] names =
            {
                "01_Stay",
                "02_Idle",
                "03_BackBothHands",
                "04_HipLeftHand",
                "05_HipBothHands",
                "06_ChestLeftHand",
                "07_ChestBothHands",
                "08_MouthBothHands",
                "09_PutHands",
                "10_FaceBothHands",
                "11_Point",
                "12_DropShoulders",
                "13_Question",
                "14_Positive",
                "15_Negative",
                "16_BendBackward",
                "17_Hush",
                "18_ArmsCrossed",
                "19_Amazed",
                "20_PositiveDouble",
                "21_PutElbow",
            };

            /// <summary>名称配列をコピーして返す</summary>
            public static string[] GetNames()
            {
                // Same copying scheme as the face table: a new array of names.Length receives
                // every reference. Callers never get the private array itself.
                string[] copy = new string[names.Length];
                System.Array.Copy(names, copy, names.Length);
                return copy;
            }

            /// <summary>
            /// The indices run 0 to 20 for the 21 entries. The number in each field name is one
            /// more than its index. For example, STR_11_Point reads names[10]. Keep that offset
            /// when adding entries.
            /// </summary>
            public static readonly string STR_01_Stay = names[0];
            public static readonly string STR_02_Idle = names[1];
            public static readonly string STR_03_BackBothHands = names[2];
            public static readonly string STR_04_HipLeftHand = names[3];
            public static readonly string STR_05_HipBothHands = names[4];
            public static readonly string STR_06_ChestLeftHand = names[5];
            public static readonly string STR_07_ChestBothHands = names[6];
            public static readonly string STR_08_MouthBothHands = names[7];
            public static readonly string STR_09_PutHands = names[8];
            public static readonly string STR_10_FaceBothHands = names[9];
            public static readonly string STR_11_Point = names[10];
            public static readonly string STR_12_DropShoulders = names[11];
            public static readonly string STR_13_Question = names[12];
            public static readonly string STR_14_Positive = names[13];
            public static readonly string STR_15_Negative = names[14];
            public static readonly string STR_16_BendBackward = names[15];
            public static readonly string STR_17_Hush = names[16];
            public static readonly string STR_18_ArmsCrossed = names[17];
            public static readonly string STR_19_Amazed = names[18];
            public static readonly string STR_20_PositiveDouble = names[19];
            public static readonly string STR_21_PutElbow = names[20];
        }

        /// <summary>Str 瞳タイプ</summary>
        public class STRSpineEyeType
        {
            /// <summary>名称配列</summary>
            private static readonly string[] names =
            {
                "Eye01_default",
                "Eye02_jallalio",
                "Eye03_tear",
            };

            /// <summary>名称配列をコピーして返す</summary>
            public static string[] GetNames()
            {
                // Returns a three-element copy. Changing it does not affect STR_Eye01_default,
                // which char_spine_eye uses as a default.
                string[] copy = new string[names.Length];
                System.Array.Copy(names, copy, names.Length);
                return copy;
            }

            /// <summary>
            /// char_spine_eye's field initializer reads STR_Eye01_default. Creating the first
            /// char_spine_eye therefore runs this class's type initializer first, and names is
            /// filled before index 0 is read.
            /// </summary>
            public static readonly string STR_Eye01_default = names[0];
            public static readonly string STR_Eye02_jallalio = names[1];
            public static readonly string STR_Eye03_tear = names[2];
        }

        /// <summary>Str 赤さタイプ</summary>
        public class STRSpineCheekType
        {
            /// <summary>
            /// Kept private, so the only outside access is through the STR_ fields and the copies
            /// from GetNames. The array's contents are mutable, but no outside code can reach them.
            /// </summary>
            private static readonly string[] names =
            {
                "Cheek01_default",
                "Cheek02_medium",
                "Cheek03_strong",
            };

            /// <summary>名称配列をコピーして返す</summary>
            public static string[] GetNames()
            {
                // Copies the three cheek names into a fresh array on every call.
                string[] copy = new string[names.Length];
                System.Array.Copy(names, copy, names.Length);
                return copy;
            }

            /// <summary>
            /// STR_Cheek01_default is the initial _type of char_spine_cheek. Moving it to another
            /// index changes that default.
            /// </summary>
            public static readonly string STR_Cheek01_default = names[0];
            public static readonly string STR_Cheek02_medium = names[1];
            public static readonly string STR_Cheek03_strong = names[2];
        }

        /// <summary>Str 口アニメタイプ</summary>
        public class STRSpineMouthAnimType
        {
            /// <summary>名称配列</summary>
            private static readonly string[] names =
            {
                "Mouth_laugh",
                "Mouth_normal",
                "Mouth_sad",
                "Mouth_serious",
                "Mouth_shy",
                "Mouth_surprise",
                "Mouth_trouble",
            };

            /// <summary>名称配列をコピーして返す</summary>
            public static string[] GetNames()
            {
                // Returns a seven-element copy. The order of the copy is the order of the array
                // literal above.
                string[] copy = new string[names.Length];
                System.Array.Copy(names, copy, names.Length);
                return copy;
            }

            /// <summary>
            /// The indices 0 to 6 follow the literal's order, which here is alphabetical. Inserting
            /// a name keeps the fields correct only if the later indices are shifted too.
            /// </summary>
            public static readonly string STR_Mouth_laugh = names[0];
            public static readonly string STR_Mouth_normal = names[1];
            public static readonly string STR_Mouth_sad = names[2];
            public static readonly string STR_Mouth_serious = names[3];
            public static readonly string STR_Mouth_shy = names[4];
            public static readonly string STR_Mouth_surprise = names[5];
            public static readonly string STR_Mouth_trouble = names[6];
        }

        /// <summary>Str エフェクトタイプ</summary>
        public class STREffectType
        {
            /// <summary>名称配列</summary>
            private static readonly string[] names =
            {
                "EffectHeart",
                "EffectExplosion",
                "EffectKirakira",
                "EffectShockWave",
                "EffectSlash",
                "MampExclamation",
                "MampLight",
                "MampSleep",
                "MampSmile",
                "MampSweat",
                "MampWorry",
            };

            /// <summary>名称配列をコピーして返す</summary>
            public static string[] GetNames()
            {
                // Returns a copy of all eleven effect names, in literal order.
                string[] copy = new string[names.Length];
                System.Array.Copy(names, copy, names.Length);
                return copy;
            }

            /// <summary>
            /// The fields cover indices 0 to 10. create_effect stores its effect type as a plain
            /// string, so this file does nothing to limit it to these entries.
            /// </summary>
            public static readonly string STR_EffectHeart = names[0];
            public static readonly string STR_EffectExplosion = names[1];
            public static readonly string STR_EffectKirakira = names[2];
            public static readonly string STR_EffectShockWave = names[3];
            public static readonly string STR_EffectSlash = names[4];
            public static readonly string STR_MampExclamation = names[5];
            public static readonly string STR_MampLight = names[6];
            public static readonly string STR_MampSleep = names[7];
            public static readonly string STR_MampSmile = names[8];
            public static readonly string STR_MampSweat = names[9];
            public static readonly string STR_MampWorry = names[10];
        }

        /// <summary>Str トランジションエフェクトタイプ</summary>
        public class STRTransitionEffectType
        {
            /// <summary>名称配列</summary>
            private static readonly string[] names =
            {
                "Default",
                "Shutter",
            };

            /// <summary>名称配列をコピーして返す</summary>
            public static string[] GetNames()
            {
                // Returns a two-element copy of the transition names.
                string[] copy = new string[names.Length];
                System.Array.Copy(names, copy, names.Length);
                return copy;
            }

            /// <summary>
            /// STR_Default is the initial _effect of transition. A transition created by
            /// GetCommandArg therefore carries names[0].
            /// </summary>
            public static readonly string STR_Default = names[0];
            public static readonly string STR_Shutter = names[1];
        }

        /// <summary>Str 画面端表示エフェクトタイプ</summary>
        public class STRScreenEffect
        {
            /// <summary>名称配列</summary>
            private static readonly string[] names =
            {
                "Flashback",
                "FlashbackWhite"
            };

            /// <summary>名称配列をコピーして返す</summary>
            public static string[] GetNames()
            {
                // Returns a two-element copy; the trailing entry has no comma, which is legal
                // either way.
                string[] copy = new string[names.Length];
                System.Array.Copy(names, copy, names.Length);
                return copy;
            }

            /// <summary>
            /// Indices 0 and 1 match the two literals. screen_effect._mode is a plain string with
            /// no initializer, so it starts null rather than at either of these.
            /// </summary>
            public static readonly string STR_Flashback = names[0];
            public static readonly string STR_FlashbackWhite = names[1];
        }

#pragma warning restore IDE1006 // Name Styles
        #endregion

        #region Commands
        /// <summary>
        /// Arguments for the ResourcePath setup command. None of the six fields has an initializer,
        /// so every path is null until assigned.
        /// </summary>
        public class ResourcePath : AdvCommandArgs
        {
            /// <summary>キャラクターリソースパス</summary>
            private string _Character;
            /// <summary>背景リソースパス</summary>
            private string _Background;
            /// <summary>アイテムアイコンリソースパス</summary>
            private string _ItemIcon;
            /// <summary>キャラフェイスアイコンリソースパス</summary>
            private string _CharFaceIcon;
            /// <summary>静止背景リソースパス</summary>
            private string _Still;
            /// <summary>ショートストーリーアニメーションリソースパス</summary>
            private string _AnimSS;

            /// <summary>
            /// Classic getter syntax, same behaviour as the expression-bodied properties used
            /// elsewhere. Each one returns its backing field unchanged, with no null substitution.
            /// </summary>
            public string Character { get { return _Character; } }
            public string Background { get { return _Background; } }
            public string ItemIcon { get { return _ItemIcon; } }
            public string CharFaceIcon { get { return _CharFaceIcon; } }
            public string Still { get { return _Still; } }
            public string AnimSS { get { return _AnimSS; } }
        }

        /// <summary>
        /// Arguments for CharSetting. All three strings start null. Only getters are exposed, so
        /// the values are read-only from outside this class.
        /// </summary>
        public class CharSetting : AdvCommandArgs
        {
            /// <summary>キャラ名称</summary>
            private string _char_name;
            /// <summary>メッセージウィンドウのアイコンID</summary>
            private string _icon_id;
            /// <summary>アイコン隣の画像</summary>
            private string _icon_bg;

            /// <summary>キャラ名称</summary>
            public string char_name => _char_name;
            /// <summary>メッセージウィンドウのアイコンID</summary>
            public string icon_id => _icon_id;
            /// <summary>アイコン隣の画像</summary>
            public string icon_bg => _icon_bg;
        }

        /// <summary>
        /// Arguments for Position. position_id starts null and x and y start at 0. Unlike create,
        /// move and create_monitor, which use int coordinates, these are float.
        /// </summary>
        public class Position : AdvCommandArgs
        {
            /// <summary>ポジションID</summary>
            private string _position_id;
            /// <summary>X座標値</summary>
            private float _x = 0;
            /// <summary>Y座標値</summary>
            private float _y = 0;

            /// <summary>ポジションID</summary>
            public string position_id => _position_id;

            /// <summary>X座標値</summary>
            public float x => _x;

            /// <summary>Y座標値</summary>
            public float y => _y;
        }

        /// <summary>
        /// Arguments for Comment. It holds only the comment text, which starts null.
        /// </summary>
        public class Comment : AdvCommandArgs
        {
            /// <summary>コメント部分の文章</summary>
            private string _comment;

            /// <summary>
            /// Returns the stored text as-is; null when it was never assigned.
            /// </summary>
            public string comment => _comment;
        }

        /// <summary>
        /// Has no fields. Because it is a class, GetCommandArg still returns a non-null instance
        /// for skip_pos, which sets it apart from the null returned for None, Start, Str and Enum.
        /// </summary>
        public class skip_pos : AdvCommandArgs { }

        /// <summary>
        /// A key and value pair of strings, both null by default. This class does nothing to reject
        /// a repeated key.
        /// </summary>
        public class define : AdvCommandArgs
        {
            /// <summary>定義変数名</summary>
            private string _key;
            /// <summary>定義変数値</summary>
            private string _value;

            /// <summary>
            /// Read-only views of the pair; no trimming or conversion is applied.
            /// </summary>
            public string key => _key;
            public string value => _value;
        }

        /// <summary>
        /// _active has no initializer, so auto_mode defaults to false.
        /// </summary>
        public class auto_mode : AdvCommandArgs
        {
            /// <summary>オートモード trueでon</summary>
            private bool _active;

            /// <summary>
            /// Returns the stored flag, false unless assigned.
            /// </summary>
            public bool active => _active;
        }

        /// <summary>
        /// _show is initialised to true, unlike most bool arguments here, which default to false. A
        /// default function_menu_show therefore means shown.
        /// </summary>
        public class function_menu_show : AdvCommandArgs
        {
            /// <summary>表示設定 trueで表示</summary>
            private bool _show = true;

            /// <summary>
            /// Read-only; true on a fresh instance.
            /// </summary>
            public bool show => _show;
        }

        /// <summary>
        /// Same default-true pattern as function_menu_show, applied to the message window.
        /// </summary>
        public class msg_window_show : AdvCommandArgs
        {
            /// <summary>表示設定 trueで表示</summary>
            private bool _show = true;

            /// <summary>
            /// Read-only; true on a fresh instance.
            /// </summary>
            public bool show => _show;
        }

        /// <summary>
        /// Holds one float y, 0 by default. There is no x field.
        /// </summary>
        public class msg_window_pos : AdvCommandArgs
        {
            /// <summary>y座標値</summary>
            private float _y;

            /// <summary>
            /// Returns the stored y; 0 unless assigned.
            /// </summary>
            public float y => _y;
        }

        /// <summary>
        /// Six fixed target slots rather than a collection, so at most six targets fit. Every slot
        /// starts null, and unused slots stay null.
        /// </summary>
        public class lip_sync : AdvCommandArgs
        {
            private string _target1;
            private string _target2;
            private string _target3;
            private string _target4;
            private string _target5;
            private string _target6;

            /// <summary>
            /// One getter per slot, each returning its field unchanged.
            /// </summary>
            public string target1 => _target1;
            public string target2 => _target2;
            public string target3 => _target3;
            public string target4 => _target4;
            public string target5 => _target5;
            public string target6 => _target6;
        }

        /// <summary>
        /// Arguments for a message line. _speaker and _text start as string.Empty, while _voice has
        /// no initializer and starts null. Checks on voice therefore need a null test; checks on
        /// text and speaker do not on a fresh instance. _window_type starts at CharMsg (0), _spd at
        /// 100, _stop_auto_time at 0.5 and _lip_sync_volume at 0.05. Three flags start true
        /// (_speaker_front, _lip_sync, _speaker_show) and so does _can_skip; _stop starts false.
        /// </summary>
        public class msg : AdvCommandArgs
        {
            /// <summary>話してるキャラ</summary>
            private string _speaker = string.Empty;
            /// <summary>発言キャラをキャラクターの前面に表示するか</summary>
            private bool _speaker_front = true;
            /// <summary>キャラかアイコンを動かすか</summary>
            private bool _lip_sync = true;
            /// <summary>アニメ再生量</summary>
            private float _lip_sync_volume = 0.05f;
            /// <summary>キャラクター名表示</summary>
            private bool _speaker_show = true;
            /// <summary>ウィンドウテキスト</summary>
            private string _text = string.Empty;
            /// <summary>テキスト表示速度 100がデフォルト</summary>
            private int _spd = 100;
            /// <summary>メッセージウィンドウの表示タイプ</summary>
            private MsgWindowType _window_type;
            /// <summary>ボイスファイル</summary>
            private string _voice;
            /// <summary>メッセージウィンドウをスキップ可能にするか</summary>
            private bool _can_skip = true;
            /// <summary>ここで停止させる</summary>
            private bool _stop;
            /// <summary>auto更新までのポーズ時間</summary>
            private float _stop_auto_time = 0.5f;

            /// <summary>
            /// The property order differs slightly from the field order (window_type comes before
            /// text). Each property still returns its own field.
            /// </summary>
            public string speaker => _speaker;
            public bool speaker_front => _speaker_front;
            public bool lip_sync => _lip_sync;
            public float lip_sync_volume => _lip_sync_volume;
            public bool speaker_show => _speaker_show;
            public MsgWindowType window_type => _window_type;
            public string text => _text;
            public int spd => _spd;
            public string voice => _voice;
            public bool can_skip => _can_skip;
            public bool stop => _stop;
            public float stop_auto_time => _stop_auto_time;
        }

        /// <summary>
        /// _auto_time starts at 1.0, twice the 0.5 that msg uses for stop_auto_time.
        /// </summary>
        public class stop : AdvCommandArgs
        {
            private float _auto_time = 1.0f;

            /// <summary>
            /// Returns the stored time; 1.0 on a fresh instance.
            /// </summary>
            public float auto_time => _auto_time;
        }

        /// <summary>
        /// _time has no initializer, so a default wait carries 0.
        /// </summary>
        public class wait : AdvCommandArgs
        {
            private float _time;

            /// <summary>
            /// Read-only; 0 unless assigned.
            /// </summary>
            public float time => _time;
        }

        /// <summary>
        /// Monitor arguments. IDs start null, x and y are int and start at 0, _scale starts at 1.0,
        /// and _frame starts at MonitorFrame.call.
        /// </summary>
        public class create_monitor : AdvCommandArgs
        {
            private string _monitor_id;
            private string _position_id;
            private int _x;
            private int _y;
            private float _scale = 1.0f;
            private MonitorFrame _frame;

            /// <summary>
            /// Each getter returns its field directly; a fresh instance reads null, null, 0, 0, 1.0
            /// and call.
            /// </summary>
            public string monitor_id => _monitor_id;
            public string position_id => _position_id;
            public int x => _x;
            public int y => _y;
            public float scale => _scale;
            public MonitorFrame frame => _frame;
        }

        /// <summary>
        /// Arguments for create. _obj_id starts empty, not null, while _data_id, _position_id,
        /// _target_obj and _monitor_id start null. _type starts at Character (0). _anchor is set to
        /// Anchor.Bottom explicitly, although the enum's 0 is Center.
        /// </summary>
        public class create : AdvCommandArgs
        {
            /// <summary>生成オブジェクトID</summary>
            private string _obj_id = string.Empty;
            /// <summary>生成オブジェクトタイプ</summary>
            private CreateObjectType _type;
            /// <summary>生成対象リソースパス</summary>
            private string _data_id;
            /// <summary>生成ポジションID</summary>
            private string _position_id;
            /// <summary>X座標値</summary>
            private int _x = 0;
            /// <summary>Y座標値</summary>
            private int _y = 0;
            /// <summary>アンカー</summary>
            private Anchor _anchor = Anchor.Bottom;
            /// <summary>親オブジェクトID</summary>
            private string _target_obj;
            /// <summary>モニターID</summary>
            private string _monitor_id;

            /// <summary>生成オブジェクトタイプ</summary>
            public CreateObjectType type => _type;
            /// <summary>生成オブジェクトID</summary>
            public string obj_id => _obj_id;
            /// <summary>生成対象リソースパス</summary>
            public string data_id => _data_id;
            /// <summary>生成ポジションID</summary>
            public string position_id => _position_id;
            /// <summary>X座標値</summary>
            public int x => _x;
            /// <summary>Y座標値</summary>
            public int y => _y;
            /// <summary>アンカー</summary>
            public Anchor anchor => _anchor;
            /// <summary>親オブジェクトID</summary>
            public string target_obj => _target_obj;
            /// <summary>モニターID</summary>
            public string monitor_id => _monitor_id;
        }

        /// <summary>
        /// Effect arguments. IDs and the type string start null, _life_time and the int offsets
        /// start at 0, and _attach_head_bone starts true.
        /// </summary>
        public class create_effect : AdvCommandArgs
        {
            private string _effect_id;
            private string _effect_type;
            private float _life_time;
            private string _target_obj;
            private int _x = 0;
            private int _y = 0;
            private bool _attach_head_bone = true;

            /// <summary>
            /// Read-only properties returning each field unchanged.
            /// </summary>
            public string effect_id => _effect_id;
            public string effect_type => _effect_type;
            public float life_time => _life_time;
            public string target_obj => _target_obj;
            public int x => _x;
            public int y => _y;
            public bool attach_head_bone => _attach_head_bone;
        }

        /// <summary>
        /// _value has no initializer, so a fresh scale_obj carries 0, not the 1.0 default that
        /// create_monitor uses for its scale.
        /// </summary>
        public class scale_obj : AdvCommandArgs
        {
            /// <summary>対象オブジェクトID</summary>
            private string _obj_id;
            /// <summary>スケール値</summary>
            private float _value;

            /// <summary>対象オブジェクトID</summary>
            public string obj_id => _obj_id;

            /// <summary>スケール値</summary>
            public float value => _value;
        }

        /// <summary>
        /// Holds only the ID of the object to delete, null by default.
        /// </summary>
        public class delete : AdvCommandArgs
        {
            /// <summary>削除するオブジェクトID</summary>
            private string _obj_id;

            /// <summary>
            /// Returns that ID unchanged.
            /// </summary>
            public string obj_id => _obj_id;
        }

        /// <summary>
        /// Arguments for move. Coordinates are int and start at 0, each axis has its own MoveType
        /// starting at MoveValue, _time starts at 0.3 and _wait at false.
        /// </summary>
        public class move : AdvCommandArgs
        {
            /// <summary>対象オブジェクトID</summary>
            private string _obj_id;
            /// <summary>ポジションID</summary>
            private string _position_id;
            /// <summary>X座標値</summary>
            private int _x;
            /// <summary>X座標移動タイプ</summary>
            private MoveType _x_move_type;
            /// <summary>Y座標値</summary>
            private int _y;
            /// <summary>Y座標移動タイプ</summary>
            private MoveType _y_move_type;
            /// <summary>アニメーション時間</summary>
            private float _time = 0.3f;
            /// <summary>処理終了を待つか</summary>
            private bool _wait;

            /// <summary>
            /// Classic getters, the same as the expression-bodied form elsewhere.
            /// </summary>
            public string obj_id { get { return _obj_id; } }
            public string position_id { get { return _position_id; } }
            public int x { get { return _x; } }
            public MoveType x_move_type { get { return _x_move_type; } }
            public int y { get { return _y; } }
            public MoveType y_move_type { get { return _y_move_type; } }
            public float time { get { return _time; } }
            public bool wait { get { return _wait; } }
        }

        /// <summary>
        /// _enable starts false and _quality starts at RTQuality.Default (0).
        /// </summary>
        public class char_alpha : AdvCommandArgs
        {
            /// <summary>対象オブジェクトID</summary>
            private string _obj_id;
            /// <summary>アルファの有効無効</summary>
            private bool _enable;
            /// <summary>境界線の品質</summary>
            private RTQuality _quality;

            /// <summary>対象オブジェクトID</summary>
            public string obj_id => _obj_id;
            /// <summary>アルファの有効無効</summary>
            public bool enable => _enable;
            /// <summary>境界線の品質</summary>
            public RTQuality quality => _quality;
        }

        /// <summary>
        /// _value starts at 1.0, while _time and _wait start at 0 and false.
        /// </summary>
        public class char_alpha_value : AdvCommandArgs
        {
            /// <summary>対象オブジェクトID</summary>
            private string _obj_id;
            /// <summary>アルファ値</summary>
            private float _value = 1.0f;
            /// <summary>処理時間</summary>
            private float _time;
            /// <summary>終了を待つか</summary>
            private bool _wait;

            /// <summary>
            /// Read-only access. A fresh instance reads null, 1.0, 0 and false.
            /// </summary>
            public string obj_id => _obj_id;
            public float value => _value;
            public float time => _time;
            public bool wait => _wait;
        }

        /// <summary>
        /// Face and body animations are plain strings starting null, not enum values, so this class
        /// does not limit them to any table's entries. _mixing starts true; _force_end and _loop
        /// start false.
        /// </summary>
        public class char_spine_animation : AdvCommandArgs
        {
            /// <summary>対象オブジェクトID</summary>
            private string _obj_id;
            /// <summary>表情アニメーション</summary>
            private string _face_anim_type;
            /// <summary>身体アニメーション</summary>
            private string _body_anim_type;
            /// <summary>前の動作を強制終了するか</summary>
            private bool _force_end;
            /// <summary>ループするかどうか</summary>
            private bool _loop;
            /// <summary>アニメブレンドを入れるかどうか</summary>
            private bool _mixing = true;

            /// <summary>
            /// Each getter returns its field as stored.
            /// </summary>
            public string obj_id => _obj_id;
            public string face_anim_type => _face_anim_type;
            public string body_anim_type => _body_anim_type;
            public bool force_end => _force_end;
            public bool loop => _loop;
            public bool mixing => _mixing;
        }

        /// <summary>
        /// _type starts at STRSpineEyeType.STR_Eye01_default. The first construction of this class
        /// therefore runs that table's type initializer. _loop starts false.
        /// </summary>
        public class char_spine_eye : AdvCommandArgs
        {
            /// <summary>対象オブジェクトID</summary>
            private string _obj_id;
            /// <summary>瞳の種類</summary>
            private string _type = STRSpineEyeType.STR_Eye01_default;
            /// <summary>ループするかどうか</summary>
            private bool _loop;

            /// <summary>
            /// Read-only; type is never null on a fresh instance.
            /// </summary>
            public string obj_id => _obj_id;
            public string type => _type;
            public bool loop => _loop;
        }

        /// <summary>
        /// _can_blink starts true, _blink_time at 4 and _blink_random at 2. Both timing values are
        /// float even though their initializers are written as integers.
        /// </summary>
        public class char_spine_eye_setting : AdvCommandArgs
        {
            /// <summary>対象オブジェクトID</summary>
            private string _obj_id;
            /// <summary>瞬きできるかどうか</summary>
            private bool _can_blink = true;
            /// <summary>瞬きの基準時間</summary>
            private float _blink_time = 4;
            /// <summary>瞬きの時間の前後のズレ</summary>
            private float _blink_random = 2;

            /// <summary>
            /// Returns the target ID, null unless assigned.
            /// </summary>
            public string obj_id => _obj_id;
            /// <summary>瞬きできるかどうか</summary>
            public bool can_blink => _can_blink;
            /// <summary>瞬きの基準時間</summary>
            public float blink_time => _blink_time;
            /// <summary>瞬きの時間の前後のズレ</summary>
            public float blink_random => _blink_random;
        }

        /// <summary>
        /// Same shape as char_spine_eye, but _type starts at STRSpineCheekType.STR_Cheek01_default.
        /// </summary>
        public class char_spine_cheek : AdvCommandArgs
        {
            /// <summary>対象オブジェクトID</summary>
            private string _obj_id;
            /// <summary>頬の赤さの種類</summary>
            private string _type = STRSpineCheekType.STR_Cheek01_default;
            /// <summary>ループするかどうか</summary>
            private bool _loop;

            /// <summary>
            /// Read-only; type is never null on a fresh instance.
            /// </summary>
            public string obj_id => _obj_id;
            public string type => _type;
            public bool loop => _loop;
        }

        /// <summary>
        /// Up to four choices, each a message with a matching position. All eight strings start
        /// null, so an unused pair reads null, null.
        /// </summary>
        public class select : AdvCommandArgs
        {
            private string _msg1;
            private string _pos1;
            private string _msg2;
            private string _pos2;
            private string _msg3;
            private string _pos3;
            private string _msg4;
            private string _pos4;

            /// <summary>
            /// The getters come in message and position pairs, numbered 1 to 4.
            /// </summary>
            public string msg1 => _msg1;
            public string pos1 => _pos1;
            public string msg2 => _msg2;
            public string pos2 => _pos2;
            public string msg3 => _msg3;
            public string pos3 => _pos3;
            public string msg4 => _msg4;
            public string pos4 => _pos4;
        }

        /// <summary>
        /// Holds one id string, null by default.
        /// </summary>
        public class select_pos : AdvCommandArgs
        {
            private string _id;

            public string id => _id;
        }

        /// <summary>
        /// Has no fields, so GetCommandArg still gives a non-null instance for select_end.
        /// </summary>
        public class select_end : AdvCommandArgs { }

        /// <summary>
        /// Arguments for transition. _effect starts at STRTransitionEffectType.STR_Default, _type
        /// at Out, _time at 1, and _color_change and _wait at false.
        /// </summary>
        public class transition : AdvCommandArgs
        {
            /// <summary>エフェクトハンドル(STRTransitionEffectTypeで設定)</summary>
            private string _effect = STRTransitionEffectType.STR_Default;
            /// <summary>フェードモード</summary>
            private TransitionType _type = TransitionType.Out;
            /// <summary>トランジションの時間</summary>
            private float _time = 1;
            /// <summary>トランジションカラーを変更する</summary>
            private bool _color_change;
            /// <summary>処理が終わるまで待つ</summary>
            private bool _wait;

            /// <summary>
            /// Read-only; time comes after color_change here, but each getter returns its own
            /// field.
            /// </summary>
            public string effect => _effect;
            public TransitionType type => _type;
            public bool color_change => _color_change;
            public float time => _time;
            public bool wait => _wait;
        }

        /// <summary>
        /// Every field is left at its type default: _time 0, _type FadeType.Default and _wait
        /// false.
        /// </summary>
        public class fade_in : AdvCommandArgs
        {
            /// <summary>フェードインの時間</summary>
            private float _time;
            /// <summary>フェードインタイプ</summary>
            private FadeType _type;
            /// <summary>フェードインが終わるまで待つ</summary>
            private bool _wait;

            public float time => _time;
            public FadeType type => _type;
            public bool wait => _wait;
        }

        /// <summary>
        /// Mirrors fade_in field for field, with the same zero defaults.
        /// </summary>
        public class fade_out : AdvCommandArgs
        {
            /// <summary>フェードアウトの時間</summary>
            private float _time;
            /// <summary>フェードアウトタイプ</summary>
            private FadeType _type;
            /// <summary>フェードアウトが終わるまで待つ</summary>
            private bool _wait;

            public float time => _time;
            public FadeType type => _type;
            public bool wait => _wait;
        }

        /// <summary>
        /// Arguments for bg. _show starts true, _resource_type at Background, _file at null, _color
        /// at opaque white (RGBA 1,1,1,1 in Unity's 0 to 1 range), _effect at Immediately,
        /// _effect_time at 0.3 and _wait at false. Color is a struct, so each instance holds its
        /// own copy.
        /// </summary>
        public class bg : AdvCommandArgs
        {
            /// <summary>表示/非表示</summary>
            private bool _show = true;

            /// <summary>リソースタイプ</summary>
            private BackgroundResourceType _resource_type;
            /// <summary>差し替え画像パス</summary>
            private string _file;
            /// <summary>背景色</summary>
            private Color _color = new Color(1, 1, 1, 1);
            /// <summary>背景切り変わり演出</summary>
            private BgChangeEffect _effect;
            /// <summary>処理時間</summary>
            private float _effect_time = 0.3f;
            /// <summary>処理が終わるまでに待つ</summary>
            private bool _wait;

            /// <summary>
            /// Read-only; the color getter returns a copy of the struct, so changing the copy does
            /// not alter the stored value.
            /// </summary>
            public bool show => _show;
            public BackgroundResourceType resource_type => _resource_type;
            public string file => _file;
            public Color color => _color;
            public BgChangeEffect effect => _effect;
            public float effect_time => _effect_time;
            public bool wait => _wait;
        }

        /// <summary>
        /// Holds a file path, null by default, and a visibility flag that starts true.
        /// </summary>
        public class still : AdvCommandArgs
        {
            /// <summary>差し替え画像パス</summary>
            private string _file;
            /// <summary>表示/非表示</summary>
            private bool _show = true;

            public string file => _file;
            public bool show => _show;
        }

        /// <summary>
        /// _from_color starts as fully transparent black (0,0,0,0) and _to_color as opaque black
        /// (0,0,0,1). They differ only in alpha. _time starts at 1 and _wait at false.
        /// </summary>
        public class bg_fade : AdvCommandArgs
        {
            /// <summary>処理が終わるまで待つ</summary>
            private bool _wait;
            /// <summary>開始色</summary>
            private Color _from_color = new Color(0, 0, 0, 0);
            /// <summary>終了色</summary>
            private Color _to_color = new Color(0, 0, 0, 1);
            /// <summary>処理時間</summary>
            private float _time = 1;

            /// <summary>
            /// Read-only; each Color getter returns a struct copy.
            /// </summary>
            public Color from_color => _from_color;
            public Color to_color => _to_color;
            public float time => _time;
            public bool wait => _wait;
        }

        /// <summary>
        /// _enable starts false and the int _value starts at 0.
        /// </summary>
        public class bg_gauss : AdvCommandArgs
        {
            /// <summary>ぼかしの有無</summary>
            private bool _enable;
            /// <summary>ぼかし値</summary>
            private int _value;

            public bool enable => _enable;
            public int value => _value;
        }

        /// <summary>
        /// _text starts null, _in_time and _out_time start at 1, _show_time at 2 and _wait at
        /// false.
        /// </summary>
        public class telop : AdvCommandArgs
        {
            /// <summary>処理が終わるまで待つ</summary>
            private bool _wait;
            /// <summary>表示テキスト</summary>
            private string _text;
            /// <summary>テキストのフェードイン時間</summary>
            private float _in_time = 1;
            /// <summary>テキスト表示完了から入力受け付けるまでの時間</summary>
            private float _show_time = 2;
            /// <summary>テキストのフェードアウト時間</summary>
            private float _out_time = 1;

            /// <summary>
            /// Each getter returns its field as stored.
            /// </summary>
            public string text => _text;
            public float in_time => _in_time;
            public float show_time => _show_time;
            public float out_time => _out_time;
            public bool wait => _wait;
        }

        /// <summary>
        /// _color starts opaque white, _count at 1, _time at 0.5 and _wait at false.
        /// </summary>
        public class flash : AdvCommandArgs
        {
            /// <summary>表示色</summary>
            private Color _color = new Color(1, 1, 1, 1);
            /// <summary>フラッシュを表示する回数</summary>
            private int _count = 1;
            /// <summary>処理時間</summary>
            private float _time = 0.5f;
            /// <summary>フラッシュが終わるまで待つ</summary>
            private bool _wait;

            /// <summary>
            /// Read-only; count is an int and is not clamped here, so 0 or a negative value passes
            /// through.
            /// </summary>
            public Color color => _color;
            public int count => _count;
            public float time => _time;
            public bool wait => _wait;
        }

        /// <summary>
        /// _mode has no initializer and starts null; _show starts true.
        /// </summary>
        public class screen_effect : AdvCommandArgs
        {
            /// <summary>表示するエフェクト</summary>
            private string _mode;
            /// <summary>trueで表示、falseで消失</summary>
            private bool _show = true;

            public string mode => _mode;
            public bool show => _show;
        }

        /// <summary>
        /// Arguments for shake. _target starts at MsgWindow (0), _obj_id at null, the int
        /// amplitudes at 0, _vibrate at 100, _time at 0.5 and _wait at false. With both amplitudes
        /// at 0, a fresh instance carries no movement.
        /// </summary>
        public class shake : AdvCommandArgs
        {
            /// <summary>シェイクの対象</summary>
            private ShakeTarget _target;
            /// <summary>対象キャラのオブジェクトID</summary>
            private string _obj_id;
            /// <summary>振幅x値</summary>
            private int _x;
            /// <summary>振幅y値</summary>
            private int _y;
            /// <summary>周期ms</summary>
            private int _vibrate = 100;
            /// <summary>処理時間</summary>
            private float _time = 0.5f;
            /// <summary>振動が終わるまで待つ</summary>
            private bool _wait;

            /// <summary>
            /// Read-only properties; vibrate is an int while time is a float.
            /// </summary>
            public ShakeTarget target => _target;
            public string obj_id => _obj_id;
            public int x => _x;
            public int y => _y;
            public int vibrate => _vibrate;
            public float time => _time;
            public bool wait => _wait;
        }

        /// <summary>
        /// Holds one id string, null by default. goto_command carries a field with the same summary
        /// and type.
        /// </summary>
        public class command_position : AdvCommandArgs
        {
            /// <summary>コマンド位置ID</summary>
            private string _id;

            public string id => _id;
        }

        /// <summary>
        /// Holds one id string, null by default. This class does not look the id up among
        /// command_position entries.
        /// </summary>
        public class goto_command : AdvCommandArgs
        {
            /// <summary>コマンド位置ID</summary>
            private string _id;

            public string id => _id;
        }

        /// <summary>
        /// Holds one cue sheet path, null by default.
        /// </summary>
        public class load_cue_sheet : AdvCommandArgs
        {
            /// <summary>キューシートファイルパス</summary>
            private string _cue_sheet;

            public string cue_sheet => _cue_sheet;
        }

        /// <summary>
        /// _type starts at Se (0), _cue_name at null and _volume at 100.
        /// </summary>
        public class sound : AdvCommandArgs
        {
            /// <summary>サウンドタイプ</summary>
            private SoundType _type;
            /// <summary>キューID</summary>
            private string _cue_name;
            /// <summary>サウンドボリューム％</summary>
            private float _volume = 100;

            public SoundType type => _type;
            public string cue_name => _cue_name;
            public float volume => _volume;
        }

        /// <summary>
        /// _type is set to Bgm explicitly, unlike sound, whose type defaults to Se. _volume starts
        /// at 100, _time at 0, and both _sound_stop and _wait at false.
        /// </summary>
        public class sound_volume : AdvCommandArgs
        {
            /// <summary>サウンドタイプ</summary>
            private SoundType _type = SoundType.Bgm;
            /// <summary>キューID</summary>
            private string _cue_name;
            /// <summary>変更後ボリューム％</summary>
            private float _volume = 100;
            /// <summary>変更にかかる時間</summary>
            private float _time;
            /// <summary>再生を止めてから、ボリュームを0にする</summary>
            private bool _sound_stop;
            /// <summary>変更が終わるまで待つ</summary>
            private bool _wait;

            /// <summary>
            /// Each getter returns its field unchanged.
            /// </summary>
            public SoundType type => _type;
            public string cue_name => _cue_name;
            public float volume => _volume;
            public float time => _time;
            public bool sound_stop => _sound_stop;
            public bool wait => _wait;
        }

        /// <summary>
        /// Holds only a cue name, null by default. Unlike sound and sound_volume, it has no
        /// SoundType field.
        /// </summary>
        public class sound_stop : AdvCommandArgs
        {
            /// <summary>キューID</summary>
            private string _cue_name;

            public string cue_name => _cue_name;
        }

        /// <summary>
        /// Arguments for camera. The int move offsets start at 0 and both scales at 1, so a fresh
        /// instance describes no move and no zoom. _time starts at 0, _easing at Unset and _wait at
        /// false.
        /// </summary>
        public class camera : AdvCommandArgs
        {
            /// <summary>ムーブx値</summary>
            private int _move_x;
            /// <summary>ムーブy値</summary>
            private int _move_y;
            /// <summary>ズームx値</summary>
            private float _scale_x = 1;
            /// <summary>ズームy値</summary>
            private float _scale_y = 1;
            /// <summary>カメラ移動時間</summary>
            private float _time;
            /// <summary>イージングタイプ</summary>
            private EasingType _easing;
            /// <summary>処理終了を待つ</summary>
            private bool _wait;

            /// <summary>
            /// Read-only; move values are ints and scale values are floats.
            /// </summary>
            public int move_x => _move_x;
            public int move_y => _move_y;
            public float scale_x => _scale_x;
            public float scale_y => _scale_y;
            public float time => _time;
            public EasingType easing => _easing;
            public bool wait => _wait;
        }

        /// <summary>
        /// Holds a reset time, 0 by default, and a wait flag, false by default.
        /// </summary>
        public class camera_reset : AdvCommandArgs
        {
            /// <summary>カメラ初期化時間</summary>
            private float _time;
            /// <summary>処理終了を待つ</summary>
            private bool _wait;

            public float time => _time;
            public bool wait => _wait;
        }
        #endregion

        /// <summary>
        /// Returns a new instance on every call, so no two commands share an argument object. The
        /// switch is written out by hand and does not rely on the matching names. A new command
        /// therefore needs an enum member, a class and a case here; without the case it falls
        /// through to null.
        /// </summary>
        public static AdvCommandArgs GetCommandArg(CommandName commandName)
        {
            // There is no default branch. Any CommandName without a case, and any integer cast to
            // CommandName that matches no member, reaches the return below.
            switch (commandName)
            {
                // The setup commands start here. Start, Str and Enum have no case, so they receive
                // null.
                case CommandName.ResourcePath: return new ResourcePath();
                case CommandName.CharSetting: return new CharSetting();
                case CommandName.Position: return new Position();

                case CommandName.Comment: return new Comment();
                case CommandName.skip_pos: return new skip_pos();
                case CommandName.define: return new define();
                case CommandName.auto_mode: return new auto_mode();
                case CommandName.function_menu_show: return new function_menu_show();
                case CommandName.msg_window_show: return new msg_window_show();
                case CommandName.msg_window_pos: return new msg_window_pos();
                case CommandName.lip_sync: return new lip_sync();

                case CommandName.msg: return new msg();
                case CommandName.stop: return new stop();
                case CommandName.wait: return new wait();
                case CommandName.create_monitor: return new create_monitor();
                case CommandName.create: return new create();
                case CommandName.create_effect: return new create_effect();
                case CommandName.scale_obj: return new scale_obj();
                case CommandName.delete: return new delete();
                case CommandName.move: return new move();
                case CommandName.char_alpha: return new char_alpha();
                case CommandName.char_alpha_value: return new char_alpha_value();
                case CommandName.char_spine_animation: return new char_spine_animation();
                case CommandName.char_spine_eye: return new char_spine_eye();
                case CommandName.char_spine_eye_setting: return new char_spine_eye_setting();
                case CommandName.char_spine_cheek: return new char_spine_cheek();
                case CommandName.select: return new select();
                case CommandName.select_pos: return new select_pos();
                case CommandName.select_end: return new select_end();

                case CommandName.transition: return new transition();
                case CommandName.fade_in: return new fade_in();
                case CommandName.fade_out: return new fade_out();
                // Qualified with AdvCommandDefine; it builds the same nested bg class the other
                // cases would reach without a prefix.
                case CommandName.bg: return new AdvCommandDefine.bg();
                case CommandName.still: return new still();
                case CommandName.bg_fade: return new bg_fade();
                case CommandName.bg_gauss: return new bg_gauss();
                case CommandName.telop: return new telop();
                case CommandName.flash: return new flash();
                case CommandName.screen_effect: return new screen_effect();

                case CommandName.shake: return new shake();
                case CommandName.command_position: return new command_position();
                case CommandName.goto_command: return new goto_command();
                case CommandName.load_cue_sheet: return new load_cue_sheet();
                case CommandName.sound: return new sound();
                case CommandName.sound_volume: return new sound_volume();
                case CommandName.sound_stop: return new sound_stop();
                case CommandName.camera: return new camera();
                case CommandName.camera_reset: return new camera_reset();
            }
            // Reached for None, Start, Str, Enum and any value outside the enum. Callers must
            // check for null before using the result.
            return null;
        }
    }
}
