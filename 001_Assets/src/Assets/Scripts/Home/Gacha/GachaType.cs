// ガチャの種類 (m_gacha.gacha_type)
namespace Jallalio.Home.Gacha
{
    /// <summary>
    /// Values start at 1, so default(GachaType), which is 0, is neither kind.
    /// </summary>
    public enum GachaType
    {
        Normal = 1,
        StepUp = 2
    }
}
