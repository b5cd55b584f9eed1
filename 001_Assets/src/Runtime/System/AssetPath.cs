/*
 * Builds the relative paths used to load textures, effects, prefabs and sprite atlases, each a
 * folder name followed by an id or a file name. The methods are plain string joins with no checks.
 * A null name gives just the folder and a trailing slash, and an id is written in decimal. Fixed
 * prefab and atlas paths are kept as static fields at the end.
 */
using UnityEngine;

namespace Jallalio
{
    public static class AssetPath
    {
        public static string ToBackground(string bgName)
        {
            return "TextureBG/" + bgName;
        }

        public static string ToBackgroundIcon(string bgName)
        {
            return "TextureBGIcon/" + bgName;
        }
        
        /// <summary>
        /// Integer ids are appended as decimal text, so 12 gives "TextureUnitCard/12".
        /// </summary>
        public static string ToUnitCard(int id)
        {
            return "TextureUnitCard/" + id;
        }

        public static string ToGachaCharacterName(int id)
        {
            return "TextureGachaCharaName/" + id;
        }

        public static string ToUnitCardMini(int id)
        {
            return "TextureUnitCardMini/" + id;
        }

        public static string ToGachaFeatureUnit(int id)
        {
            return "TextureGachaFeatureUnit/" + id;
        }

        public static string ToUnitFace(int id)
        {
            return "TextureUnitFace/" + id;
        }

        public static string ToSkillIcon(int id)
        {
            return "TextureSkill/" + id;
        }
        
        public static string ToItemIcon(int id)
        {
            return "TextureItem/" + id;
        }

        public static string ToWeapon(int id)
        {
            return "TextureWeapon/" + id;
        }

        /// <summary>
        /// Uses the same folder as ToItemIcon, so materials and items with equal ids resolve to the
        /// same path.
        /// </summary>
        public static string ToMaterial(int id)
        {
            return "TextureItem/" + id;
        }
   
        public static string ToItemFrame(int id)
        {
            return "TextureItemFrame/" + id;
        }

        public static string ToRarityIcon(int id)
        {
            return "TextureRarityIcon/" + id;     
        }

        public static string ToStyleIcon(int id)
        {
            return "TextureStyleIcon/" + id;
        }

        public static string ToGimmickIcon(int id)
        {
            return "TextureGimmickIcon/" + id;
        }

        public static string ToEnemyIcon(int enemyModelId)
        {
            return "TextureEnemyIcon/" + enemyModelId;
        }
        
        public static string ToCharacterStandingImage(int id)
        {
            return "TextureCharacterStanding/" + id;
        }

        public static string ToCharacterBustup(int id)
        {
            return "TextureCharacterBustup/" + id;
        }

        public static string ToCharacterFace(int id)
        {
            return "TextureCharacterFace/" + id;
        }

        public static string ToDivisionLargeImage(int id)
        {
            return "TextureDivisionLarge/" + id;
        }

        public static string ToDivisionSmallImage(int id)
        {
            return "TextureDivisionSmall/" + id;
        }

        /// <summary>
        /// The enum is cast to int, so the path holds the numeric value rather than the member
        /// name.
        /// </summary>
        public static string ToQuestCategoryImage(QuestCategory questCategory)
        {
            return "TextureQuestCategory/" + (int)questCategory;
        }

        public static string ToMainQuestChapterImage(int chapterid) {
            return "TextureMainQuestChapter/" + chapterid;
        }

        public static string ToSubStoryImage(string fileName)
        {
            return "TextureSubStory/" + fileName;
        }

        public static string ToSubStoryArchiveImage(string fileName)
        {
            return "TextureSubStoryArchive/" + fileName;
        }

        public static string ToEventBanner(string banner)
        {
            return "TextureEventBanner/" + banner;
        }
        
        public static string ToEventTitle(int eventId)
        {
            return $"TextureEventTitle/{eventId}";
        }
        
        public static string ToEventLogo(int eventId)
        {
            return $"TextureEventLogo/{eventId}";
        }
        
        /// <summary>
        /// Event 3 with split 2 gives "TextureEventQuestMap/3_2".
        /// </summary>
        public static string ToEventQuestMapBg(int eventId, int split)
        {
            return $"TextureEventQuestMap/{eventId}_{split}";
        }
        
        /// <summary>
        /// Unlike most paths here, this one has no "Texture" prefix on its folder.
        /// </summary>
        public static string ToEventMapEffect(int effectId)
        {
            return $"EventQuestMapEffect/{effectId}";
        }
        
        public static string ToEventPointImage(int eventId)
        {
            return $"TextureEventPointImage/{eventId}";
        }

        public static string ToEventPointIcon(int eventId)
        {
            return $"TextureEventPointIcon/{eventId}";
        }

        public static string ToEventPlaceImage(int objectId)
        {
            return $"TextureEventPlace/{objectId}";
        }

        public static string ToGachaLogo(int gachaId)
        {
            return $"TextureGachaLogo/{gachaId}";
        }

        public static string ToGachaSteupupUnitImage(int gachaId)
        {
            return $"TextureGachaStepupUnitImage/{gachaId}";
        }

        public static string ToTutorialGachaUnitImage(int gachaId)
        {
            return $"TextureTutorialGachaUnitImage/{gachaId}";
        }

        public static string ToGachaStepupDetail(int gachaId)
        {
            return $"TextureGachaStepupDetail/{gachaId}";
        }

        public static string ToTipsImage(string image)
        {
            return $"TextureTips/{image}";
        }

        public static string ToHelpImage(string image)
        {
            return $"TextureHelp/{image}";
        }

        /// <summary>
        /// Sprite names go into the gacha effect folder, which also has no "Texture" prefix.
        /// </summary>
        public static string ToGachaSprite(string spriteName)
        {
            return $"GachaEffect/{spriteName}";
        }

        public static string ToGachaAdvertising(int gachaId)
        {
            return $"TextureGachaAdvertising/{gachaId}";
        }

        public static string ToAtelierMakeAnimBG(int id)
        {
            return $"TextureAtelierMakeAnimBG/{id}";
        }

        /// <summary>
        /// Read by StandingUnit.Create to load the unit prefab.
        /// </summary>
        public static readonly string StandingUnitPrefabPath = "Adv/Prefabs/Unit";
        public static readonly string AdvPrefabPath = "Adv/Prefabs/AdvView";

        public static readonly string CRICueSheetPath = "";

        /// <summary>
        /// Unlike the readonly prefab paths above, these atlas paths are plain static fields and
        /// can be reassigned at runtime.
        /// </summary>
        public static string CommonAtlasPath = "Atlases/Common";
        public static string CommonIconsAtlasPath = "Atlases/CommonIcons";
        public static string BoardAtlasPath = "Atlases/Board";
        public static string CampaignAtlasPath = "Atlases/Campaign";
        public static string ExpeditionAtlasPath = "Atlases/Expedition";
        public static string DeckAtlasPath = "Atlases/Deck";
        public static string QuestSelectAtlasPath = "Atlases/QuestSelect";
        public static string AchievementAtlasPath = "Atlases/Achievement";
        public static string EventAtlasPath = "Atlases/Event";
        public static string GachaResultEffectPartsAtlasPath = "Atlases/GachaResultEffectParts";
    }
}
