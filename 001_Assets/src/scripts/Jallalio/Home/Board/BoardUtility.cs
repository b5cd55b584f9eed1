/*
 * Static helpers for the board screen: they sort square types into three groups, pick board atlas
 * sprites by group or by route state, map status squares to status icon types, build localized
 * unlock-condition sentences, and look up a square's master data. Sprite names are constants
 * passed to SpriteReference.GetBoarAtlasImageByName. ConvertToGroup and ConvertType throw for
 * types they do not list, while ConditionSentence returns an empty string for conditions it does
 * not list.
 */
using Jallalio.Master;
using Jallalio.Home.Board.UI;
using static Jallalio.Home.Board.UI.StatusIcon;

namespace Jallalio.Home.Board
{
    public static class BoardUtility
    {
        private const string POSSIBLE_RELEASE_EQUIP_PATH_UNIT = "possible_equipment_blue";
        private const string IMPOSSIBLE_RELEASE_EQUIP_PATH = "impossible_equipment";
        private const string POSSIBLE_SPECIAL_PATH_UNIT = "possible_special_blue";
        private const string IMPOSSIBLE_SPECIAL_PATH = "impossible_special";
        private const string POSSIBLE_STATUS_PATH_UNIT = "possible_status_blue";
        private const string IMPOSSIBLE_STATUS_PATH = "impossible_status";

        private const string POSSIBLE_TRANSITION_PATH = "course_possible";
        private const string ALREADY_TRANSITION_PATH = "course_already";

        public static UnityEngine.Sprite GetTransitionImage(bool isPossible)
        {
            // true picks the "course_possible" sprite, false the "course_already" sprite.
            string path = isPossible ? POSSIBLE_TRANSITION_PATH : ALREADY_TRANSITION_PATH;
            return SpriteReference.GetBoarAtlasImageByName(path);
        }

        public static UnityEngine.Sprite GetPossibleImage(BoardSquareType type)
        {
            // グループ分けして画像を切り替えていく
            BoardSquareTypeGroup group = ConvertToGroup(type);

            string path = string.Empty;
            switch (group)
            {
                case BoardSquareTypeGroup.StatusUp:
                    path = POSSIBLE_STATUS_PATH_UNIT;
                    break;
                case BoardSquareTypeGroup.Special:
                    path = POSSIBLE_SPECIAL_PATH_UNIT;
                    break;
                case BoardSquareTypeGroup.ReleaseWeapon:
                    path = POSSIBLE_RELEASE_EQUIP_PATH_UNIT;
                    break;
                default:
                    break;
            }
            return SpriteReference.GetBoarAtlasImageByName(path);
        }

        /// <summary>
        /// Six status types give StatusUp; item, mission and burst give Special; the six
        /// weapon-release types give ReleaseWeapon.
        /// </summary>
        public static BoardSquareTypeGroup ConvertToGroup(this BoardSquareType type)
        {
            switch (type)
            {
                case BoardSquareType.HP:
                case BoardSquareType.Attack:
                case BoardSquareType.Defense:
                case BoardSquareType.Search:
                case BoardSquareType.Speed:
                case BoardSquareType.SP:
                    return BoardSquareTypeGroup.StatusUp;

                case BoardSquareType.GetItem:
                case BoardSquareType.Quest:
                case BoardSquareType.JallalioBurst:
                    return BoardSquareTypeGroup.Special;


                case BoardSquareType.ReleaseWeaponSword:
                case BoardSquareType.ReleaseWeaponShortSword:
                case BoardSquareType.ReleaseWeaponGun:
                case BoardSquareType.ReleaseWeaponThrow:
                case BoardSquareType.ReleaseWeaponPhysical:
                case BoardSquareType.ReleaseWeaponSpear:
                    return BoardSquareTypeGroup.ReleaseWeapon;
            }

            throw new System.NotImplementedException("想定外");
        }

        /// <summary>
        /// Only the six status types have an icon type; any other type throws.
        /// </summary>
        public static StatusIconType ConvertType(this BoardSquareType type)
        {
            switch (type)
            {
                case BoardSquareType.HP:
                    return StatusIconType.HP;
                case BoardSquareType.SP:
                    return StatusIconType.SP;
                case BoardSquareType.Attack:
                    return StatusIconType.Attack;
                case BoardSquareType.Defense:
                    return StatusIconType.Defense;
                case BoardSquareType.Speed:
                    return StatusIconType.Speed;
                case BoardSquareType.Search:
                    return StatusIconType.Search;
            }

            throw new System.NotImplementedException("例外");
        }

        /// <summary>
        /// The meaning of value1 depends on the condition: a level for UnitLevel, an evolve value
        /// for UnitEvolve, and a Character ID for Friendly, whose name is looked up with
        /// Character.Get; value2 is used only by Friendly, and None uses neither.
        /// </summary>
        public static string ConditionSentence(this BoardConditionType type, int value1, int value2)
        {
            switch (type)
            {
                case BoardConditionType.None:
                    return WordManager.GetWord("board_condition_type_0");
                case BoardConditionType.UnitLevel:
                    return string.Format(WordManager.GetWord("board_condition_type_1"), value1);
                case BoardConditionType.UnitEvolve:
                    return string.Format(WordManager.GetWord("board_condition_type_2"), value1);
                case BoardConditionType.Friendly:
                    return string.Format(WordManager.GetWord("board_condition_type_3"), Character.Get(value1).name, value2);
            }
            return string.Empty;
        }

        /// <summary>
        /// Shared square data is looked up by board_type and per-board data by board_id, both by
        /// square_id. A missing square_id leaves that out parameter at its default value, so
        /// callers must check each one.
        /// </summary>
        public static void GetBoardSquare(int board_id, int board_type, int square_id, out BoardSquare common, out BoardSquareUnique unique)
        {
            // それぞれのマルゴトを取得する
            BoardSquare.Get(board_type).TryGetValue(square_id, out common);
            BoardSquareUnique.Get(board_id).TryGetValue(square_id, out unique);
        }
    }
}
