namespace Jallalio
{
    /// <summary>
    /// 並び替え順
    /// </summary>
    public enum SortOrder
    {
        /// <summary>
        /// Ascending is 0, so the default sort order is ascending.
        /// </summary>
        Ascending   = 0,        // 昇順
        Descending  = 1,        // 降順
    }
}
