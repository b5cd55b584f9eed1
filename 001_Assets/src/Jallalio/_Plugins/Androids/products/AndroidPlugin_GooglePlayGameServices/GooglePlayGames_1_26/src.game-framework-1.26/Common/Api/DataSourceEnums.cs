namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Determines where to read data from when loading achievements,
    /// leaderboards or events.
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// Caller prefers to read data from the disk cache if possible.
        /// </summary>
        ReadCacheOrNetwork = 0,

        /// <summary>
        /// Caller requires fresh data and prefer to read from the
        /// remote source.
        /// </summary>
        ReadNetworkOnly = 1,
    }
}
