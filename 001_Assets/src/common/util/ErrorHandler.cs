/*
 * Shows modal error popups for API failures and turns a user's button press into either a callback
 * or an observable continuation. Methods that take an ErrorCode resolve a title and a message
 * through the two private switch helpers, then delegate to an overload that takes plain strings.
 * The callback overloads open an ErrorPopup through PopupManager at call time. The stream
 * overloads open it only when the returned observable is subscribed, because Observable.Create is
 * lazy. The maintenance and force-update variants open their own popups and hand back a stream
 * that never emits.
 */
using System;
using Jallalio.UI;
using UnityEngine;
using UniRx;

namespace Jallalio {
    /// <summary>
    /// API通信時のエラーハンドル用クラス
    /// </summary>
    public static class ErrorHandler {
        /// <summary>
        /// Shows a single-button popup whose label is the "btn_to_title" word. Pressing it resets
        /// the game to the first scene through LevelManager, then closes the popup.
        /// </summary>
        public static void WaitInputToTitle(ErrorCode errorCode) {
            WaitInput(errorCode, WordManager.GetWord("btn_to_title"),
                () => { LevelManager.Instance.ResetToFirstScene(); });
        }

        /// <summary>
        /// 単独ボタンのエラーダイアログを表示する。(HttpClientから呼び出し）
        /// </summary>
        public static void WaitInput(ErrorCode errorCode, string confirm, Action onConfirm) {
            var title = GetErrorCodeTitle(errorCode);
            var message = GetErrorCodeMessage(errorCode);
            WaitInput(title, message, confirm, onConfirm);
        }

        /// <summary>
        /// 単独ボタンのエラーダイアログを表示する。(HttpClientから呼び出し）
        /// </summary>
        public static void WaitInput(string title, string message, string confirm, Action onConfirm) {
            var errorPopup = ErrorPopup.Create();
            // The caller's action runs before PopupManager.CloseLatest, so the popup is still the
            // latest one while onConfirm executes. A null onConfirm is skipped by the
            // null-conditional call.
            errorPopup.Init(title, message, confirm, () => {
                onConfirm?.Invoke();
                PopupManager.CloseLatest();
            });
            PopupManager.Open(errorPopup);
        }

        /// <summary>
        /// Stream form of WaitInputToTitle, using the same button label and the same reset action.
        /// </summary>
        public static IObservable<T> WaitInputStreamToTitle<T>(ErrorCode errorCode) {
            return WaitInputStream<T>(errorCode, WordManager.GetWord("btn_to_title"),
                () => { LevelManager.Instance.ResetToFirstScene(); });
        }

        public static IObservable<T> WaitInputStream<T>(ErrorCode errorCode, string confirm, Action onConfirm) {
            var title = GetErrorCodeTitle(errorCode);
            var message = GetErrorCodeMessage(errorCode);
            return WaitInputStream<T>(title, message, confirm, onConfirm);
        }

        public static IObservable<T> WaitInputStream<T>(string title, string message, string confirm,
            Action onConfirm) {
            // The creation lambda never calls the observer, so the returned stream emits no item
            // and does not complete. The confirm action is the only continuation. A new popup
            // opens for each subscription.
            return Observable.Create<IObservable<T>>(observer => {
                    var errorPopup = ErrorPopup.Create();
                    errorPopup.Init(title, message, confirm, () => {
                        onConfirm?.Invoke();
                        PopupManager.CloseLatest();
                    });
                    PopupManager.Open(errorPopup);
                    // Disposing the subscription does not close the popup, because the returned
                    // disposable is empty.
                    return Disposable.Empty;
                }).ObserveOnMainThread()
                .SelectMany(s => s);
        }

        /// <summary>
        /// ボタン選択型のエラーダイアログを表示する。(HttpClientから呼び出し）
        /// </summary>
        public static void WaitSelection(ErrorCode errorCode, string positive, Action onPositive, string negative,
            Action onNegative) {
            var title = GetErrorCodeTitle(errorCode);
            var message = GetErrorCodeMessage(errorCode);
            WaitSelection(title, message, positive, onPositive, negative, onNegative);
        }

        /// <summary>
        /// ボタン選択型のエラーダイアログを表示する。(HttpClientから呼び出し）
        /// </summary>
        public static void WaitSelection(string title, string message, string positive, Action onPositive,
            string negative, Action onNegative) {
            var errorPopup = ErrorPopup.Create();
            errorPopup.Init(title, message, positive, negative, () => {
                    onPositive?.Invoke();
                    PopupManager.CloseLatest();
                },
                () => {
                    onNegative?.Invoke();
                    PopupManager.CloseLatest();
                });
            PopupManager.Open(errorPopup);
        }

        /// <summary>
        /// Shows a retry or go-to-title choice. Retry subscribes to retryStream, so passing the
        /// original request observable re-runs it. Going to title resets to the first scene.
        /// </summary>
        public static IObservable<T> WaitSelectionStreamToTitleOrRetry<T>(ErrorCode errorCode,
            IObservable<T> retryStream) {
            return WaitSelectionStream(errorCode, WordManager.GetWord("title_retry"), retryStream,
                WordManager.GetWord("btn_to_title"), () => { LevelManager.Instance.ResetToFirstScene(); });
        }

        public static IObservable<T> WaitSelectionStream<T>(ErrorCode errorCode, string positive,
            IObservable<T> positiveStream, string negative,
            Action onNegative) {
            var title = GetErrorCodeTitle(errorCode);
            var message = GetErrorCodeMessage(errorCode);
            return WaitSelectionStream<T>(title, message, positive, positiveStream, negative, onNegative);
        }

        public static IObservable<T> WaitSelectionStream<T>(string title, string message, string positive,
            IObservable<T> positiveStream, string negative,
            Action onNegative) {
            // On the positive button, the popup is closed first, then positiveStream is emitted
            // once and the outer stream completes. SelectMany then subscribes to positiveStream,
            // so its values become the result. On the negative button, only onNegative runs, so
            // the result emits nothing.
            return Observable.Create<IObservable<T>>(observer => {
                    var errorPopup = ErrorPopup.Create();
                    errorPopup.Init(title, message, positive, negative, () => {
                            PopupManager.CloseLatest();
                            observer.OnNext(positiveStream);
                            observer.OnCompleted();
                        },
                        () => {
                            onNegative?.Invoke();
                            PopupManager.CloseLatest();
                        });
                    PopupManager.Open(errorPopup);
                    return Disposable.Empty;
                })
                .SelectMany(s => s);
        }

        /// <summary>
        /// Unlike the Create-based streams, the popup opens immediately when this method is called,
        /// whether or not the result is ever subscribed.
        /// </summary>
        public static IObservable<T> WaitSelectionTitleMaintenance<T>() {
            var popup = TitleMaintenancePopup.Create();
            popup.SetData();
            PopupManager.Open(popup);

            // メンテ復帰時に遷移してほしいのでIObservableは空にする
            return Observable.Never<T>();
        }

        public static IObservable<T> WaitInputForceUpdate<T>() {
            var popup = ForceUpdatePopup.Create();
            popup.SetData();
            PopupManager.Open(popup);

            // アップデート時に遷移してほしいのでIObservableは空にする
            return Observable.Never<T>();
        }

        /// <summary>
        /// Connection, disk-space and unknown codes get the same literal error title. Update, login
        /// and ban codes use the confirm word as their title, and maintenance has its own literal
        /// title.
        /// </summary>
        private static string GetErrorCodeTitle(ErrorCode errorCode) {
            switch (errorCode) {
                case ErrorCode.ConnectionTimeout:
                case ErrorCode.ConnectionNotReachable:
                case ErrorCode.DiskSpaceShortage:
                    return "エラー";
                case ErrorCode.ForceUpdate:
                case ErrorCode.MasterUpdate:
                case ErrorCode.AnotherLogin:
                case ErrorCode.AccountBan:
                    return WordManager.GetWord("btn_confirm");
                case ErrorCode.Maintenance:
                    return "メンテナンス";
                default:
                    return "エラー";
            }
        }

        private static string GetErrorCodeMessage(ErrorCode errorCode) {
            switch (errorCode) {
                case ErrorCode.ConnectionTimeout:
                    return WordManager.GetWord("error_connection_timeout");
                case ErrorCode.ConnectionNotReachable:
                    return WordManager.GetWord("error_connection_not_reachable");
                case ErrorCode.ForceUpdate:
                    return WordManager.GetWord("error_force_update");
                case ErrorCode.Maintenance:
                    return WordManager.GetWord("error_maintenance");
                case ErrorCode.MasterUpdate:
                    return WordManager.GetWord("error_master_update");
                case ErrorCode.AnotherLogin:
                    return WordManager.GetWord("error_another_login");
                case ErrorCode.AccountBan:
                    return WordManager.GetWord("error_account_ban");
                case ErrorCode.DiskSpaceShortage:
                    return WordManager.GetWord("error_diskspace_shortage");
                default:
                    // Any code without its own message falls back to a formatted word that
                    // receives the code's integer value. This lets an unlisted code still show its
                    // number to the user.
                    return WordManager.GetWordFormat("error_show_error_code", ((int) errorCode));
            }
        }
    }
}
