/*
 * Maps a server status code to the observable a request pipeline continues with. Success and a set
 * of expected outcomes, such as friend, billing, account and period statuses, pass the response
 * through unchanged. Every other status hides Loading and returns a stream built by ErrorHandler
 * in place of the response.
 */
using Proto.Api.Response;
using System; using UniRx;
using UnityEngine.SceneManagement;

namespace Jallalio.Networking
{
    public static class ResStatusHandler
    {
        /// <summary>
        /// resStatus is cast without checking, so any value not listed below, including one outside
        /// the enum, goes to the default branch.
        /// </summary>
        public static IObservable<T> CheckResStatus<T>(T response, int resStatus, string errorMsg)
        {
            var status = (ResStatusCode)resStatus;
            switch (status)
            {
                // Each status in this group emits the response as a single value, so callers must
                // read the status themselves to tell success from these outcomes.
                case ResStatusCode.Success:
                case ResStatusCode.AlreadyFriendInvite:
                case ResStatusCode.AlreadyFriend:
                case ResStatusCode.AlreadyInviteCancel:
                case ResStatusCode.AlreadyOpponentInvited:
                case ResStatusCode.MyInviteCountLimit:
                case ResStatusCode.OpInviteCountLimit:
                case ResStatusCode.MyFriendCountLimit:
                case ResStatusCode.OpFriendCountLimit:
                case ResStatusCode.InviteCanceledAlreadyFriend:
                case ResStatusCode.NotFoundUser:
                case ResStatusCode.BillingError: // ビリング処理の内部エラー
                case ResStatusCode.BillingShopOutOfPeriod: // ビリング処理期間外
                case ResStatusCode.BillingRestrictionsByAge: // 年齢による購入制限
                case ResStatusCode.AccountTransferFailed: // アカウント引継ぎ失敗
                case ResStatusCode.AccountRelationFailed: // アカウント連携失敗
                case ResStatusCode.ShopOutOfPeriod:
                case ResStatusCode.QuestOutsidePeriod:  // クエスト受注期間外(日付対象外)
                    return Observable.Return(response);
                case ResStatusCode.AnotherLogin:
                    // Every branch that does not pass the response through hides Loading before
                    // handing off to ErrorHandler.
                    Loading.Instance.Hide();
                    return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.AnotherLogin);
                case ResStatusCode.ForceUpdate:
                    Loading.Instance.Hide();
                    return ErrorHandler.WaitInputForceUpdate<T>();
                case ResStatusCode.Maintenance:
                    Loading.Instance.Hide();
                    var sceneIndex = SceneManager.GetActiveScene().buildIndex;
                    // Build index 0 gets its own maintenance flow; any other active scene uses the
                    // Maintenance error code.
                    if (sceneIndex == 0)
                    {
                        return ErrorHandler.WaitSelectionTitleMaintenance<T>();
                    }

                    return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.Maintenance);
                case ResStatusCode.MasterUpdate:
                    Loading.Instance.Hide();
                    return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.MasterUpdate);
                case ResStatusCode.AccountBan:
                    Loading.Instance.Hide();
                    return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.AccountBan);
                default:
                    Loading.Instance.Hide();
                    // errorMsg is used only here, to log a status that no case matched.
                    UnityEngine.Debug.LogError(errorMsg);
                    return ErrorHandler.WaitInputStreamToTitle<T>(ErrorCode.UnknownServerError);
            }
        }
    }
}
