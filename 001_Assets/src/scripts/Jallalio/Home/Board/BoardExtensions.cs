/*
 * Turns a BoardSquareType into the text shown for a board square: a name, a confirmation message
 * and a description, all built from localized words looked up through WordManager. The six status
 * types (HP, SP, Attack, Defense, Speed, Search) fill a shared status template with a status word
 * and a number. The six weapon-release types fill a shared weapon template with a weapon name from
 * WeaponNameFromBoardSquareType. Item, mission and burst squares use one fixed word each.
 * GetConfirmMessage builds status messages by calling GetName, and each switch throws
 * NotImplementedException for a type it does not list.
 */
using System;

using Jallalio.Home.Board.UI;

namespace Jallalio.Home.Board
{
    public static class BoardExtensions
    {
        /// <summary>
        /// The four templates are read once, when the class is first touched, so WordManager must
        /// already answer by then, and a later change of words is not seen by these fields.
        /// </summary>
        private static string StatusNameBase = WordManager.GetWord("board_square_type_status");
        private static string WeaponNameBase = WordManager.GetWord("board_square_type_weapon");

        private static string StatusConfirmBase = WordManager.GetWord("board_confirm_msg_status");
        private static string WeaponConfirmBase = WordManager.GetWord("board_confirm_msg_weapon");

        /// <summary>
        /// For status types, value is placed after the status word in StatusNameBase; for example
        /// HP with value 5 formats with ConstantWords.HP as {0} and 5 as {1}. Every other type
        /// ignores value.
        /// </summary>
        public static string GetName(this BoardSquareType type, int value)
        {
            switch (type)
            {
                case BoardSquareType.HP:
                    return string.Format(StatusNameBase, ConstantWords.HP, value);
                case BoardSquareType.SP:
                    return string.Format(StatusNameBase, ConstantWords.SP, value);
                case BoardSquareType.Attack:
                    return string.Format(StatusNameBase, ConstantWords.Attack, value);
                case BoardSquareType.Defense:
                    return string.Format(StatusNameBase, ConstantWords.Defense, value);
                case BoardSquareType.Speed:
                    return string.Format(StatusNameBase, ConstantWords.Speed, value);
                case BoardSquareType.Search:
                    return string.Format(StatusNameBase, ConstantWords.Search, value);

                // These three types return a fixed word with no formatting, so value has no effect
                // on them.
                case BoardSquareType.GetItem:
                    return WordManager.GetWord("board_square_type_get_item");
                case BoardSquareType.JallalioBurst:
                    return WordManager.GetWord("board_square_type_sb");
                case BoardSquareType.Quest:
                    return WordManager.GetWord("board_square_type_mission");

                case BoardSquareType.ReleaseWeaponSword:
                case BoardSquareType.ReleaseWeaponShortSword:
                case BoardSquareType.ReleaseWeaponGun:
                case BoardSquareType.ReleaseWeaponThrow:
                case BoardSquareType.ReleaseWeaponPhysical:
                case BoardSquareType.ReleaseWeaponSpear:
                    // The weapon template receives only the weapon's display name as {0}.
                    return string.Format(WeaponNameBase, WeaponNameFromBoardSquareType(type));
            }

            // Reached only for an enum value that no case above lists.
            throw new NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// name fills {0} of each confirm template except the burst message, which takes no
        /// arguments; value matters only for status types, where it reaches the message through
        /// GetName.
        /// </summary>
        public static string GetConfirmMessage(this BoardSquareType type, string name, int value)
        {
            switch (type)
            {
                case BoardSquareType.HP:
                case BoardSquareType.SP:
                case BoardSquareType.Attack:
                case BoardSquareType.Defense:
                case BoardSquareType.Speed:
                case BoardSquareType.Search:

                    // The full result of GetName is nested as {1}, so a status square's text is
                    // formatted twice: once in StatusNameBase, then again inside
                    // StatusConfirmBase.
                    return string.Format(StatusConfirmBase, name, type.GetName(value));
                case BoardSquareType.GetItem:
                    return string.Format(WordManager.GetWord("board_confirm_msg_get_item"), name);
                case BoardSquareType.Quest:
                    return string.Format(WordManager.GetWord("board_confirm_msg_mission"), name);
                case BoardSquareType.ReleaseWeaponSword:
                case BoardSquareType.ReleaseWeaponShortSword:
                case BoardSquareType.ReleaseWeaponGun:
                case BoardSquareType.ReleaseWeaponThrow:
                case BoardSquareType.ReleaseWeaponPhysical:
                case BoardSquareType.ReleaseWeaponSpear:

                    // Uses the same mapping as GetName, so a weapon's name and its confirm message
                    // always show the same weapon word.
                    string type_name = WeaponNameFromBoardSquareType(type);
                    return string.Format(WeaponConfirmBase, name, type_name);
                case BoardSquareType.JallalioBurst:
                    return WordManager.GetWord("board_confirm_msg_sb");
            }
            throw new NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// The description depends only on the type; weapon keys are numbered 1 to 6 in the order
        /// Sword, ShortSword, Gun, Throw, Physical, Spear.
        /// </summary>
        public static string GetDescription(this BoardSquareType type)
        {
            switch (type)
            {
                case BoardSquareType.HP:
                    return WordManager.GetWord("board_square_type_desc_hp");
                case BoardSquareType.SP:
                    return WordManager.GetWord("board_square_type_desc_sp");
                case BoardSquareType.Attack:
                    return WordManager.GetWord("board_square_type_desc_attack");
                case BoardSquareType.Defense:
                    return WordManager.GetWord("board_square_type_desc_defense");
                case BoardSquareType.Speed:
                    return WordManager.GetWord("board_square_type_desc_speed");
                case BoardSquareType.Search:
                    return WordManager.GetWord("board_square_type_desc_search");
                case BoardSquareType.GetItem:
                    return WordManager.GetWord("board_square_type_desc_get_item");
                case BoardSquareType.JallalioBurst:
                    return WordManager.GetWord("board_square_type_desc_sb");
                case BoardSquareType.Quest:
                    return WordManager.GetWord("board_square_type_desc_mission");
                case BoardSquareType.ReleaseWeaponSword:
                    return WordManager.GetWord("board_square_type_desc_weapon_1");
                case BoardSquareType.ReleaseWeaponShortSword:
                    return WordManager.GetWord("board_square_type_desc_weapon_2");
                case BoardSquareType.ReleaseWeaponGun:
                    return WordManager.GetWord("board_square_type_desc_weapon_3");
                case BoardSquareType.ReleaseWeaponThrow:
                    return WordManager.GetWord("board_square_type_desc_weapon_4");
                case BoardSquareType.ReleaseWeaponPhysical:
                    return WordManager.GetWord("board_square_type_desc_weapon_5");
                case BoardSquareType.ReleaseWeaponSpear:
                    return WordManager.GetWord("board_square_type_desc_weapon_6");
            }
            throw new NotImplementedException("到達しない想定");
        }

        /// <summary>
        /// True only for the six weapon-release types; these match the ReleaseWeapon group in
        /// BoardUtility.ConvertToGroup, not its Special group, which holds item, mission and burst
        /// squares.
        /// </summary>
        public static bool IsSpecial(this BoardSquareType type)
        {
            switch (type)
            {
                case BoardSquareType.ReleaseWeaponSword:
                case BoardSquareType.ReleaseWeaponShortSword:
                case BoardSquareType.ReleaseWeaponGun:
                case BoardSquareType.ReleaseWeaponThrow:
                case BoardSquareType.ReleaseWeaponPhysical:
                case BoardSquareType.ReleaseWeaponSpear:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Maps each release type to its WeaponType and returns that type's display string; status,
        /// item, mission and burst types throw here, so callers must pass a weapon-release type.
        /// </summary>
        public static string WeaponNameFromBoardSquareType(BoardSquareType type)
        {
            switch (type)
            {
                case BoardSquareType.ReleaseWeaponSword:
                    return WeaponType.Sword.GetString();
                case BoardSquareType.ReleaseWeaponShortSword:
                    return WeaponType.ShortSword.GetString();
                case BoardSquareType.ReleaseWeaponGun:
                    return WeaponType.Gun.GetString();
                case BoardSquareType.ReleaseWeaponThrow:
                    return WeaponType.Throw.GetString();
                case BoardSquareType.ReleaseWeaponPhysical:
                    return WeaponType.Physical.GetString();
                case BoardSquareType.ReleaseWeaponSpear:
                    return WeaponType.Spear.GetString();
            }

            throw new NotImplementedException("未実装");
        }
    }
}
