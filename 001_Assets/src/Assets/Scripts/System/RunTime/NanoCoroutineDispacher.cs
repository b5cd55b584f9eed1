/*
 * Runs plain IEnumerator routines by stepping each one once per Update on one persistent
 * GameObject, and wraps them as observables through Create. Routines sit in an array filled up to
 * tail. Finished ones are set to null in place, and Refresh later compacts the array so that tail
 * shrinks.
 */
namespace UniRx
{
    using System;
    using System.Collections;
    using System.Threading;
    using UnityEngine;

    public class NanoCoroutineDispacher : MonoBehaviour
    {
        private static NanoCoroutineDispacher instance;
        public static NanoCoroutineDispacher Instance
        {
            get
            {
                if (instance == null)
                {
                    // Adding the component runs Awake at once, and Awake sets instance, so the
                    // value returned below is this new component.
                    var go = new GameObject("NanoCoroutineDispacher");
                    go.AddComponent<NanoCoroutineDispacher>();
                }
                return instance;
            }
        }

        void Awake()
        {
            // A second copy destroys its own GameObject and leaves the first one in place.
            if (instance != null)
            {
                Debug.LogError("singletonじゃない");
                GameObject.Destroy(this.gameObject);
                return;
            }

            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        // NestCoroutine
        private IEnumerator[] coroutines = new IEnumerator[16];
        private int tail = 0;

        /// <summary>
        /// Runs the first step immediately, in the caller's frame; a routine that ends on that step
        /// is never stored. A full array doubles in size, for example from 16 to 32, and checked
        /// throws on overflow.
        /// </summary>
        private void AddCoroutine(IEnumerator coroutine)
        {
            if (coroutine.MoveNext())
            {
                if (coroutines.Length == tail)
                {
                    Array.Resize(ref coroutines, checked(tail * 2));
                }
                coroutines[tail++] = coroutine;
            }
        }

        void Update()
        {
            // tail is read again on each pass, so a routine added during this loop gets a second
            // step in the same frame.
            for (int i = 0; i < tail; ++i)
            {
                var enumerator = coroutines[i];
                if (enumerator != null)
                {
                    try
                    {
                        if (!enumerator.MoveNext())
                        {
                            coroutines[i] = null;
                            needsRefresh = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // A throwing routine is dropped and its exception logged; the other
                        // routines still run.
                        coroutines[i] = null;
                        try
                        {
                            UnityEngine.Debug.LogException(ex);
                        }
                        catch { }
                    }
                }
            }

            // count climbs to 79 and stays there. Compaction waits until a routine has finished
            // and at least 79 Updates have passed since the last compaction.
            if (count < NeedRefreshCount) count++;

            if (needsRefresh && NeedRefreshCount <= count)
            {
                Refresh();
                needsRefresh = false;
                count = 0;
            }
        }

        bool needsRefresh = false;
        const int NeedRefreshCount = 79;
        int count;

        // sort before 0(not shift, only swap)
        void Refresh()
        {
            // Fills each null slot, from the front, with the last non-null entry, then sets tail
            // to the first slot with nothing after it. For example, A, null, B with tail 3 becomes
            // A, B with tail 2. Order is not kept.
            var end = tail - 1;
            for (int i = 0; i < coroutines.Length; ++i)
            {
                if (coroutines[i] == null)
                {
                    var found = false;
                    for (; i < end; --end)
                    {
                        var swap = coroutines[end];
                        if (swap != null)
                        {
                            coroutines[i] = swap;
                            coroutines[end] = null;
                            --end;
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        // not found
                        tail = i;
                        break;
                    }
                }
            }
        }

        public IObservable<T> Create<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
        {
            return Observable.Create<T>(observer =>
            {
                // Disposing the subscription cancels this token. The routine must check the token
                // to stop, because the runner keeps stepping it until it ends.
                var cancel = new CancellationDisposable();
                var ct = cancel.Token;
                var routine = coroutine(observer, ct); // coroutineの完了は通知しない
                this.AddCoroutine(routine);
                return cancel;
            });
        }
    }
}
