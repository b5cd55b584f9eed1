/*
 * Builds cue names, which carry no folder prefix, for BGM, title and voice situations, and
 * declares BGMType with per-member InfoAttribute data. Most names insert an id into a fixed
 * pattern whose prefix matches the corresponding CueSheetName method. A trailing number picks a
 * variant where a situation has several. BGM cue names come straight from the enum member names,
 * so renaming a member changes the cue that is requested.
 */
using UnityEngine;


namespace Jallalio
{
    /// <summary>
    /// キューネーム
    /// </summary>
    public static class CueName
    {
        /// <summary>
        /// Its value is the same text as the name of BGMType.Home, so it equals what
        /// GetBGM(BGMType.Home) returns.
        /// </summary>
        public const string BGM_TOP = "Home";
        /// <summary>
        /// BGMキュー名を取得
        /// </summary>
        /// <param name="bgmType"></param>
        /// <returns></returns>
        public static string GetBGM(BGMType bgmType)
        {
            // Returns the enum member name, e.g. BGMType.Quest2 gives "Quest2" and None gives
            // "None".
            return bgmType.ToString();
        }

        public static string GetTitle(int num)
        {
            // D3 pads the number to at least three digits: 7 gives Title_007, and 1234 gives
            // Title_1234.
            return string.Format("Title_{0:D3}", num);
        }

        //---------------------
        //ボイス

        /// <summary>
        /// レベルアップ
        /// 昇格演出かで変わる
        /// </summary>
        public static string GetLvUp(int character_id, bool isLvup)
        {
            // isLvup true selects variant 2 and false selects variant 1, e.g. (5, true) gives
            // LvUp_5_2.
            var num = isLvup ? 2 : 1;
            return string.Format("LvUp_{0}_{1}", character_id, num);
        }

        public static string GetEvolve(int character_id)
        {
            return string.Format("Evolve_{0}", character_id);
        }

        public static string GetBoard(int character_id)
        {
            return string.Format("Board_{0}", character_id);
        }

        /// <summary>
        /// Shares the Shop_{0} pattern with GetShop, so a num and a character id of the same value
        /// produce the same name.
        /// </summary>
        public static string GetShopCommon(int num)
        {
            return string.Format("Shop_{0}", num);
        }

        public static string GetShop(int character_id)
        {
            return string.Format("Shop_{0}", character_id);
        }

        public static string GetAtelier(int num)
        {
            return string.Format("Atelier_{0}", num);
        }

        /// <summary>
        /// The suffix _01 is fixed, so unit 12 gives Home_12_01.
        /// </summary>
        public static string GetGahcaVoice(int unit_id)
        {
            return string.Format("Home_{0}_01", unit_id);
        }

        /// <summary>
        /// The three expedition cues differ only in their last number: 1 for start, 2 for success
        /// and 3 for great success.
        /// </summary>
        public static string GetExpeditionStart(int character_id)
        {
            return string.Format("Expedition_{0}_1", character_id);
        }

        public static string GetExpeditionSuccess(int character_id)
        {
            return string.Format("Expedition_{0}_2", character_id);
        }

        public static string GetExpeditionGreatSuccess(int character_id)
        {
            return string.Format("Expedition_{0}_3", character_id);
        }

        public static string GetMissionStart(int character_id)
        {
            return string.Format("MissionStart_{0}", character_id);
        }

        public static string GetTeam(int character_id)
        {
            return string.Format("Team_{0}", character_id);
        }

        public static string GetBattleCharacter(int character_id)
        {
            return string.Format("Battle_c_{0}", character_id);
        }

        public static string GetBattleJallalioBurst(int unit_id)
        {
            return string.Format("Battle_sb_{0}", unit_id);
        }

        /// <summary>
        /// The string id is inserted unchanged, as in the matching CueSheetName builder.
        /// </summary>
        public static string GetBattleEnemy(string id)
        {
            return string.Format("Battle_e_{0}", id);
        }

        public static string GetQuestSelect(int quest_category,int id)
        {
            return string.Format("QuestSelect_{0}_{1}", quest_category, id);
        }
    }

    /// <summary>
    /// Most members carry an InfoAttribute with a String value, the first two also carry a
    /// FileName, and None has none. Values are implicit in declaration order, so DontChange is 0
    /// and inserting a member shifts every later value.
    /// </summary>
    public enum BGMType
    {
        [InfoAttribute(Type=typeof(string)                   , String="CTRL", FileName="DontChange")] DontChange,
        [InfoAttribute(Type=typeof(string)                   , String="CTRL", FileName="Stop")]       MainTheme,              // MainTheme                                                         
        [InfoAttribute(Type=typeof(string)                   , String="Adventure"                   )]Home,
        [InfoAttribute(Type=typeof(string)                   , String="Caravan"                     )]Gacha,
        [InfoAttribute(Type=typeof(string)                   , String="SatelliteWorkshop"           )]Base,
        [InfoAttribute(Type=typeof(string)                   , String="CTRL")]Briefing,
        [InfoAttribute(Type=typeof(string)                   , String="Excavation"                  )]Quest1,
        [InfoAttribute(Type=typeof(string)                   , String="Expedition"                  )]Quest2,
        [InfoAttribute(Type=typeof(string)                   , String="HuntingSite"                 )]Quest3,
        [InfoAttribute(Type=typeof(string)                   , String="AttackOnBigMonster"          )]Boss1,
        [InfoAttribute(Type=typeof(string)                   , String="CTRL")]Clear,
        [InfoAttribute(Type=typeof(string)                   , String="Adventure"                   )]ADV1,
        [InfoAttribute(Type=typeof(string)                   , String="")]ADV2,
        [InfoAttribute(Type=typeof(string)                   , String="")]ADV3 ,
        [InfoAttribute(Type=typeof(string)                   , String="")]ADV4,
        [InfoAttribute(Type=typeof(string)                   , String="")]ADV5,
        [InfoAttribute(Type=typeof(string)                   , String="")]Quest4,
        [InfoAttribute(Type=typeof(string)                   , String="AttackOnBigMonster")]Boss2,
        [InfoAttribute(Type=typeof(string)                   , String="Adventure"                   )]ADV6,
        [InfoAttribute(Type=typeof(string)                   , String="")]ADV7,
        None,
    }
}
