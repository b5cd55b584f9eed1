/*
 * Provides one persistent MonoBehaviour, created on first access and kept across scene loads, that
 * forwards application pause changes to subscribers.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio
{
    public class SharedMonoBehaviour : MonoBehaviour
    {
        static SharedMonoBehaviour instance;
        Subject<bool> onApplicationPause = new Subject<bool>();

        public static SharedMonoBehaviour Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("SharedMonoBehaviour");
                    DontDestroyOnLoad(go);
                    // AddComponent runs Awake at once, and Awake sets instance, so the getter
                    // returns the new component.
                    go.AddComponent<SharedMonoBehaviour>();
                }

                return instance;
            }
        }

        public IObservable<bool> OnApplicationPauseAsObservable()
        {
            return onApplicationPause.AsObservable();
        }

        void Awake()
        {
            instance = this;
        }

        void OnApplicationPause(bool pause)
        {
            // Emits true when the app pauses and false when it resumes.
            onApplicationPause.OnNext(pause);
        }

        void OnDestroy()
        {
            onApplicationPause.DisposeSafe();
        }
    }}
