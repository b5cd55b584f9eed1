namespace GooglePlayGames
{
    using System;
    using GooglePlayGames.BasicApi;
    using GooglePlayGames.BasicApi.Multiplayer;
    using GooglePlayGames.Native;
    using GooglePlayGames.Native.PInvoke;
    using UnityEngine.SocialPlatforms;

    /// <summary>
    /// Delegate shape for reporting a double progress value for an item by id; the callback
    /// receives a single bool result.
    /// </summary>
    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);

    /// <summary>
    ///  An object representing Android's GoogleApiClient.
    /// </summary>
    internal interface IClientImpl
    {
        /// <summary>Returns auth tokens to a callback.</summary>
        ///
        /// <remarks>This method will attempt a silent sign in. If a UI flow
        /// needs to be kicked off, the flow should be handled from the caller
        /// and this call should be made again.</remarks>
        TokenClient CreateTokenClient(bool reset);

        /// <summary>Returns the GameServices object for the current user.</summary>
        ///
        /// <remarks>If a user is not authenticated, this call will return
        /// null.</remarks>
        PlatformConfiguration CreatePlatformConfiguration(PlayGamesClientConfiguration clientConfig);

        /// <summary>
        /// Sets the gravity for popups that appear from the Google Play games SDK.  This is most
        /// importantly the toast that appears after an achievement pops.
        /// </summary>
        /// <param name="apiClient">The API client.</param>
        /// <param name="gravity">the gravity of the popup, for more information
        /// <see ref="com.google.android.gms.games.Games.GamesOptions"/>.</param>
        void SetGravityForPopups(IntPtr apiClient, Gravity gravity);

        /// <summary>
        /// Gets the player stats.
        /// </summary>
        /// <param name="apiClientPtr">API client.</param>
        /// <param name="callback">Callback to invoke when loaded.</param>
        void GetPlayerStats(IntPtr apiClientPtr, Action<CommonStatusCodes, PlayerStats> callback);
    }
}
