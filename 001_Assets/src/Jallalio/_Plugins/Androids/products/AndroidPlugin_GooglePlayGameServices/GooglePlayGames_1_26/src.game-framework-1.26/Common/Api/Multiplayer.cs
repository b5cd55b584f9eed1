namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;
    using UnityEngine;

    /// <summary>
    /// The delegate used when invitations are received via a notification.
    /// </summary>
    /// <param name='invitation'>
    /// Invitation.
    /// </param>
    /// <param name='shouldAutoAccept'>
    /// Indicates whether this invitation should be automatically accepted.
    /// This is only set to true in the case where a user has tapped
    /// the notification and indicated that they want to play.
    /// </param>
    public delegate void InvitationReceivedDelegate(
        Invitation invitation,
        bool shouldAutoAccept);
}
