/*
 * Gives static access to the game's sprite atlases and looks sprites up in them. The ten atlases
 * are loaded through ResourceLoader in static property initializers, so they all load together
 * during the class's static initialization, before any member is first used. A numbered sprite is
 * found by formatting its number into a fixed name pattern and asking the matching atlas; the
 * ByName methods pass the name through unchanged.
 */
using Jallalio;
using UnityEngine;
using UnityEngine.U2D;

public static class SpriteReference
{
    /// <summary>
    /// The setters are private and never called in this class, so each atlas is loaded only once.
    /// </summary>
    public static SpriteAtlas atlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.CommonAtlasPath);
    public static SpriteAtlas boardAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.BoardAtlasPath);
    public static SpriteAtlas campaignAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.CampaignAtlasPath);
    public static SpriteAtlas expeditionAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.ExpeditionAtlasPath);
    public static SpriteAtlas deckAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.DeckAtlasPath);
    public static SpriteAtlas commonIconsAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.CommonIconsAtlasPath);
    public static SpriteAtlas questSelectAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.QuestSelectAtlasPath);
    public static SpriteAtlas achievementAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.AchievementAtlasPath);
    public static SpriteAtlas eventAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.EventAtlasPath);
    public static SpriteAtlas gachaResultEffectPartsAtlas { get; private set; } = ResourceLoader.Load<SpriteAtlas>(AssetPath.GachaResultEffectPartsAtlasPath);

    /// <summary>
    /// Each pattern takes the number as it is: GetRarityFrame(3) asks commonIconsAtlas for
    /// "rarity_frame_3", and GetBoardSquareIcon(2) asks boardAtlas for "board_square_2".
    /// </summary>
    private const string StyleIconFormat = "style_{0}";
    private const string RarityFrameFormat = "rarity_frame_{0}";
    private const string RarityItemFrameFormat = "rarity_item_frame_{0}";
    private const string RarityBGFormat = "rarity_frame_bg_{0}";
    private const string RarityIconFormat = "rarity_icon_{0}";
    private const string BoardSquareFormat = "board_square_{0}";
    private const string ExpeditionFormat = "icon_scout_{0}";
    private const string WeaponTypeFormat = "weapontype_{0}";
    private const string CampaignFormat = "campaign_icon_{0}";

    /// <summary>
    /// Only this lookup reads the common atlas; the numbered icons read commonIconsAtlas instead.
    /// </summary>
    public static Sprite GetImage(string imageName) => atlas.GetSprite(imageName);
    /// <summary>
    /// The style pattern is shared: GetStyleIcon and GetGachaStyleIcon build the same name but read
    /// it from different atlases, so a style needs a sprite in each atlas it is shown from.
    /// </summary>
    public static Sprite GetStyleIcon(int style) => commonIconsAtlas.GetSprite(string.Format(StyleIconFormat, style));
    public static Sprite GetGachaStyleIcon(int style) => gachaResultEffectPartsAtlas.GetSprite(string.Format(StyleIconFormat, style));
    public static Sprite GetRarityBG(int rarity) => commonIconsAtlas.GetSprite(string.Format(RarityBGFormat, rarity));
    public static Sprite GetRarityFrame(int rarity) => commonIconsAtlas.GetSprite(string.Format(RarityFrameFormat, rarity));
    public static Sprite GetRarityIcon(int rarity) => commonIconsAtlas.GetSprite(string.Format(RarityIconFormat, rarity));
    public static Sprite GetBoardSquareIcon(int type) => boardAtlas.GetSprite(string.Format(BoardSquareFormat, type));
    public static Sprite GetWeaponType(int type) => commonIconsAtlas.GetSprite(string.Format(WeaponTypeFormat, type));
    public static Sprite GetExpeditionIcon(int type) => expeditionAtlas.GetSprite(string.Format(ExpeditionFormat, type));
    public static Sprite GetCampaignIcon(int type) => campaignAtlas.GetSprite(string.Format(CampaignFormat, type));
    /// <summary>
    /// Reads boardAtlas by raw name, so it can reach sprites that fall outside the board_square
    /// pattern.
    /// </summary>
    public static Sprite GetBoarAtlasImageByName(string name) => boardAtlas.GetSprite(name);
    public static Sprite GetQuestSelectAtlasImageByName(string name) => questSelectAtlas.GetSprite(name);
    public static Sprite GetAchievementAtlasImageByName(string name) => achievementAtlas.GetSprite(name);
    public static Sprite GetEventAtlasImageByName(string name) => eventAtlas.GetSprite(name);
}
