/*
 * Keeps one FirebaseManager alive across scene loads and sets up Firebase: Initialize checks and
 * fixes the native dependencies, then keeps the default app only when they report Available.
 */
using System;
using Firebase;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    /// <summary>
    /// Firebase マネージャー
    /// </summary>
    public class FirebaseManager : MonoBehaviour
    {
        private static FirebaseManager _instance;
        private FirebaseApp app;

        public static FirebaseManager Instance
        {
            get
            {
                // AddComponent runs Awake at once, which sets _instance, so the same call returns
                // the new object.
                if (_instance == null)
                {
                    GameObject singletonObject = new GameObject("FirebaseManager");
                    singletonObject.AddComponent<FirebaseManager>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            _instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        /// <summary>
        /// 依存関係を確認して Firebase を初期化する
        /// </summary>
        public IObservable<Unit> Initialize()
        {
            // Once an app is kept, later calls finish at once. After a failed check app stays
            // null, and the next call checks again.
            if (app != null)
            {
                return Observable.ReturnUnit();
            }

            return Observable.Create<DependencyStatus>(observer =>
            {
                FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
                {
                    // A faulted or canceled check is reported as UnavailableOther rather than as
                    // an error, so the stream always ends with one value.
                    observer.OnNext(task.IsCompletedSuccessfully ? task.Result : DependencyStatus.UnavailableOther);
                    observer.OnCompleted();
                });
                return Disposable.Empty;
            })
            .ObserveOnMainThread()
            .Select(status =>
            {
                if (status == DependencyStatus.Available)
                {
                    app = FirebaseApp.DefaultInstance;
                }
                return Unit.Default;
            });
        }
    }
}
