// The server's response status (the envelope's status), as ResStatusHandler and the callers branch on it.
namespace Proto.Api.Response
{
    /// <summary>
    /// The numbers are explicit, 0 to 23, and match the status the server sends, so a value must
    /// not be renumbered or reordered.
    /// </summary>
    public enum ResStatusCode
    {
        /// <summary>
        /// Zero is the enum's default, so a status never set reads as Success; 1 is the general
        /// error.
        /// </summary>
        Success = 0,
        Error = 1,
        AnotherLogin = 2,
        ForceUpdate = 3,
        Maintenance = 4,
        MasterUpdate = 5,
        AccountBan = 6,
        BillingError = 7,
        BillingShopOutOfPeriod = 8,
        BillingRestrictionsByAge = 9,
        AccountTransferFailed = 10,
        AccountRelationFailed = 11,
        ShopOutOfPeriod = 12,
        QuestOutsidePeriod = 13,
        AlreadyFriendInvite = 14,
        AlreadyFriend = 15,
        AlreadyInviteCancel = 16,
        AlreadyOpponentInvited = 17,
        MyInviteCountLimit = 18,
        OpInviteCountLimit = 19,
        MyFriendCountLimit = 20,
        OpFriendCountLimit = 21,
        InviteCanceledAlreadyFriend = 22,
        NotFoundUser = 23,
    }
}
