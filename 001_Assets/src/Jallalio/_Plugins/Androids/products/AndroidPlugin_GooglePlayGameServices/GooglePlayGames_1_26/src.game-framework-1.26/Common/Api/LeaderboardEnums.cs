namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// A collection of Leaderboards.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// The public collection of Google Plus leaderboards.
        /// </summary>
        Public = 1,

        /// <summary>
        /// The social collection of Google Plus leaderboards.
        /// </summary>
        /// <remarks>
        /// Currently not supported by the platform.  Calls to
        /// LoadScores(id, LeaderboardCollection.SOCIAL, ...) will always
        /// behave the same as calls for
        /// LoadScores(id, LeaderboardCollection.PUBLIC, ...).
        /// </remarks>
        Social = 2,
    }

    /// <summary>
    /// Collection of Leaderboard time spans.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// The daily leaderboard time span.  This is defined as a day
        /// from midnight to midnight, according to the current user's
        /// timezone.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// The weekly leaderboard time span. This is defined as a week
        /// starting on the sunday and continuing for 7 days.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// The all time leaderboard time span.
        /// </summary>
        AllTime = 3,
    }

    /// <summary>
    /// Leaderboard start.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Start leaderboards from the top.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Leaderboards centered around the current player.
        /// </summary>
        PlayerCentered = 2,
    }
}
