/*
 * Asks the server whether this device is registered and registers it when it is not; the result is
 * false only while the app is under review. Observable.Create defers the check until subscription.
 * The static initialized flag short-circuits later calls until Reset clears it.
 */
using Spy.Regist;
using Jallalio.Networking;
using System;
using UniRx;

namespace Jallalio
{
    public static class RegistManager
    {
        private static bool initialized = false;

        public static IObservable<bool> RegisterIfNeeded()
        {
            //登録済み、重複登録したら上書きできないのでだめ
            if (initialized)
            {
                return Observable.Return(true);
            }

            return Observable.Create<bool>(observer =>
            {
                return API.RegistCheck()
                    .SelectMany(r =>
                    {
                        //レビューユーザー / チェックユーザーの情報を保持しておく
                        LocalUser.Instance.IsMasterCheckUser = (r.Response.MasterCheckUser == 1);
                        LocalUser.Instance.SqliteVer = r.Response.SqliteVer;

                        if (r.Response.IsReview)
                        {
                            //審査中
                            return Observable.Return(false);
                        }
                        if (r.Response.IsRegister)
                        {
                            //登録済み
                            return Observable.Return(true);
                        }

                        //未登録
                        return API.RegistSmartPhone()
                            .AsUnitObservable()
                            .Select(_ => true);
                    })
                    .Subscribe(isNotReview =>
                    {
                        // The flag is set only when a value arrives, so an error leaves it false
                        // and the next call retries; once it is set, later calls return true even
                        // if false was emitted.
                        initialized = true;
                        observer.OnNext(isNotReview);
                    }, observer.OnError, observer.OnCompleted);
            });
        }

        public static void Reset()
        {
            initialized = false;
        }
    }}
