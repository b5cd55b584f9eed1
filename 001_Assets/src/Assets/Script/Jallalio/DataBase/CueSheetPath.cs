/*
 * Maps game situations to sheet paths of the form Folder/Name. Most paths are built by inserting a
 * character, unit, enemy or other id into a fixed pattern. CueName builds matching names with the
 * same prefixes but without the folder. The class holds no state, and each method depends only on
 * its arguments.
 */
using UnityEngine;

namespace Jallalio
{
    public static class CueSheetName
    {
        /// <summary>
        /// Resolves a BGM type from a fixed table. Several types, among them DontChange and None,
        /// map to an empty string. Any value not listed, such as an int cast to BGMType, reaches
        /// the default and throws NotImplementedException.
        /// </summary>
        public static string GetBGM(BGMType bgmType)
        {
            switch (bgmType)
            {
                case BGMType.MainTheme:
                    return "";
                case BGMType.Home:
                    return "BGM/BGM02_Home";
                case BGMType.Gacha:
                    return "BGM/BGM03_Gacha";
                case BGMType.Base:
                    return "BGM/BGM04_Base";
                case BGMType.Quest1:
                    return "";
                case BGMType.Quest2:
                    return "BGM/BGM07_Quest2";
                case BGMType.Quest3:
                    return "BGM/BGM08_Quest3";
                case BGMType.Boss1:
                    return "BGM/BGM09_Boss1";
                case BGMType.Clear:
                    return "";
                case BGMType.ADV1:
                    return "";
                case BGMType.ADV2:
                    return "BGM/BGM12_Adv2";
                case BGMType.ADV3:
                    return "BGM/BGM13_Adv3";
                case BGMType.ADV4:
                    return "BGM/BGM14_Adv4";
                case BGMType.ADV5:
                    return "BGM/BGM15_Adv5";
                case BGMType.Quest4:
                    return "BGM/BGM16_Quest4";
                case BGMType.Boss2:
                    return "BGM/BGM17_Boss2";
                case BGMType.ADV6:
                    return "BGM/BGM18_Adv6";
                case BGMType.ADV7:
                    return "BGM/BGM19_Adv7";
                case BGMType.Briefing:
                    return "";
                case BGMType.DontChange:
                case BGMType.None:
                    return "";

                default: throw new System.NotImplementedException("対応していないBGMType " + bgmType.ToString());
            }
        }

        /// <summary>
        /// Epilogue
        /// </summary>
        /// <returns></returns>
        public static string GetTitle()
        {
            return "Title/Title";
        }

        /// <summary>
        /// Title
        /// </summary>
        /// <returns></returns>
        public static string GetTitleBuiltin()
        {
            return "TitleBuiltin";
        }

        /// <summary>
        /// Ids use default int formatting with no zero padding, so GetLvUp(5) gives LvUp/LvUp_5;
        /// the Evolve, Board, Shop and Team builders below follow the same shape.
        /// </summary>
        public static string GetLvUp(int character_id)
        {
            return string.Format("LvUp/LvUp_{0}", character_id);
        }

        public static string GetEvolve(int character_id)
        {
            return string.Format("Evolve/Evolve_{0}", character_id);
        }

        public static string GetBoard(int character_id)
        {
            return string.Format("Board/Board_{0}", character_id);
        }

        /// <summary>
        /// string.Format with no arguments returns the pattern unchanged, so this is simply
        /// Shop/Shop; GetAtelier, GetQuestCommon and GetQuestGimmick work the same way.
        /// </summary>
        public static string GetShopCommon()
        {
            return string.Format("Shop/Shop");
        }



        public static string GetShop(int character_id)
        {
            return string.Format("Shop/Shop_{0}", character_id);
        }

        public static string GetAtelier()
        {
            return string.Format("Atelier/Atelier");
        }

        public static string GetExpedition(int character_id)
        {
            return string.Format("Expedition/Expedition_{0}", character_id);
        }

        public static string GetMissionStart(int character_id)
        {
            return string.Format("MissionStart/MissionStart_{0}", character_id);
        }

        public static string GetTeam(int character_id)
        {
            return string.Format("Team/Team_{0}", character_id);
        }

        public static string GetBattleCharacter(int character_id)
        {
            return string.Format("Battle_c/Battle_c_{0}", character_id);
        }

        public static string GetBattleJallalioBurst(int unit_id)
        {
            return string.Format("Battle_sb/Battle_sb_{0}", unit_id);
        }

        /// <summary>
        /// Enemy ids are strings and are inserted exactly as given, e.g. "a1" gives
        /// Battle_e/Battle_e_a1.
        /// </summary>
        public static string GetBattleEnemy(string enemy_id)
        {
            return string.Format("Battle_e/Battle_e_{0}", enemy_id);
        }

        /// <summary>
        /// Enemy and weapon sheets share the Quest folder with GetQuestCommon and GetQuestGimmick,
        /// and differ only by their prefix.
        /// </summary>
        public static string GetEnemySE(string id)
        {
            return string.Format("Quest/Enemy_{0}", id);
        }

        public static string GetBattleWeapon(string id)
        {
            return string.Format("Quest/Weapon_{0}", id);
        }

        /// <summary>
        /// Ids appear in the order they are passed, so (3, 7) gives Home/Home_3_7 and (7, 3) gives
        /// a different path.
        /// </summary>
        public static string GetHomeTalkCharacter(int character_id_1, int character_id_2)
        {
            return string.Format("Home/Home_{0}_{1}", character_id_1, character_id_2);
        }

        /// <summary>
        /// Uses the same pattern as GetGachaVoice, so a given unit id yields the same path from
        /// both methods.
        /// </summary>
        public static string GetHomeTalkUnit(int unit_id)
        {
            return string.Format("Home/Home_{0}", unit_id);
        }

        /// <summary>
        /// The category comes first and the id second, e.g. (2, 5) gives
        /// QuestSelect/QuestSelect_2_5.
        /// </summary>
        public static string GetQuestSelect(int quest_category, int id)
        {
            return string.Format("QuestSelect/QuestSelect_{0}_{1}", quest_category, id);
        }

        /// <summary>
        /// Battle_Fruit
        /// </summary>
        /// <returns></returns>
        public static string GetQuestCommon()
        {
            return string.Format("Quest/Quest_Common");
        }

        /// <summary>
        /// Battle_Gimmick
        /// </summary>
        /// <returns></returns>
        public static string GetQuestGimmick()
        {
            return string.Format("Quest/Quest_Gimmick");
        }

        public static string GetGachaVoice(int unit_id)
        {
            return string.Format("Home/Home_{0}", unit_id);
        }


    }
}
