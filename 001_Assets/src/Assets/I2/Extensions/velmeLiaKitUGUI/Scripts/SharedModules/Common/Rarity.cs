namespace Jallalio
{
    /// <summary>
    /// Values run from 1 to 4 and rise with rarity, from Normal to SSRare.
    /// </summary>
    public enum Rarity
    {
        Normal  = 1,        // ノーマル
        Rare    = 2,        // レア
        SRare   = 3,        // スーパーレア
        SSRare  = 4,        // SSレア
    }
}
