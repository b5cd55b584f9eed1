/*
 * Base class for each scene's manager: it receives the scene data and reports, once, whether the
 * scene finished initializing or failed. A ReplaySubject keeps the signal for subscribers that
 * attach after it fires. A shared flag lets only the first of the two notifications through.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jallalio
{
    /// <summary>
    /// 各シーンのデータを持つクラス
    /// </summary>
    public abstract class SceneManagerBase : MonoBehaviour
    {
        ReplaySubject< Unit > onSceneInitialized = new ReplaySubject< Unit >();
        public IObservable< Unit > OnSceneInitialized
        {
            get
            {
                return onSceneInitialized.AsObservable();
            }
        }

        bool notificationReceived = false;

        protected void NotifyOnSceneInitialized()
        {
            if (notificationReceived)
            {
                return;
            }

            notificationReceived = true;

            // No OnCompleted follows, so waiters should take only the first value, as
            // WaitSceneManager does with Take(1).
            onSceneInitialized.OnNext( Unit.Default );

            Misc.ExecuteEventsToAllGameObjects<ISceneInitializedHandler>( (handler, e ) =>
            {
                handler.OnSceneInitialized();
            } );

        }


        protected void NotifyOnError( Exception e )
        {
            if (notificationReceived)
            {
                return;
            }

            notificationReceived = true;

            onSceneInitialized.OnError( e );
            Debug.LogException( e );
        }

        public abstract void OnDataLoaded( IReadOnlyDictionary< string, object > data );
    }
}
