/*
 * Hands a fixed pool of pre-built items to queued asset bundle requests, at most maxCount at a
 * time. RequestPermission queues a request when it is subscribed. ProcessRequests gives free slots
 * to queued requests in priority order and emits each grant as a Permission. ReturnPermission
 * frees the slot again. All three share the request list, the slot flags and count, so count stays
 * right only if each grant is returned once.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Jallalio
{
    public class ThreadSafeCounter<T>
	{
		private readonly int maxCount;
		private int count;
		private readonly T[] items;
		/// <summary>
		/// One flag per slot in items, true while that slot's Permission is out.
		/// </summary>
		private readonly bool[] usingBufferInfo;
		private readonly List<PermissionRequest<T>> requests = new List<PermissionRequest<T>>();
        private readonly Dictionary<PermissionRequest<T>, Permission<T>> tempAcceptedRequests = new Dictionary<PermissionRequest<T>, Permission<T>>();

		public ThreadSafeCounter(int max, Func<T> instantiator)
		{
			maxCount = max;
			items = new T[maxCount];
			for (var i = 0; i < maxCount; i++)
				items[i] = instantiator.Invoke();
			usingBufferInfo = new bool[maxCount];
		}

		public int Count => count;

		public void ProcessRequests()
		{
			if (requests.Count == 0)
				return;

			if (maxCount <= count)
				return;

			// Higher priority values go first, and equal priorities go by ascending requestID, so
			// older requests win ties.
			requests.Sort((a, b) =>
			{
				if (a.www.priority != b.www.priority)
				{
					return a.www.priority < b.www.priority ? 1 : -1;
				}
				return a.www.requestID.CompareTo(b.www.requestID);
			});

			for (var i = 0; i < requests.Count; ++i)
			{
				if (count < maxCount)
				{
					// Takes the lowest free slot: with flags [true, false, true] the request gets
					// index 1.
					for (var j = 0; j < maxCount; ++j)
					{
						if (usingBufferInfo[j])
							continue;
						count++;
						usingBufferInfo[j] = true;
						var permission = new Permission<T>(items[j], j);
						tempAcceptedRequests.Add(requests[i], permission);
						break;
					}
				}
				else
				{
					break;
				}
			}

			// Observers are told only after the loop. Their reactions, such as disposing a
			// subscription, remove from requests, so this keeps them from shifting the list while
			// it is being indexed.
			foreach (var kv in tempAcceptedRequests)
			{
				kv.Key.observer.OnNext(kv.Value);			
				kv.Key.observer.OnCompleted();
			}
			tempAcceptedRequests.Clear();
		}

		public IObservable<Permission<T>> RequestPermission(AssetBundleRequest www)
		{
			return Observable.Create<Permission<T>>(observer => 
		    {
				var request = new PermissionRequest<T>(observer, www);
				requests.Add(request);
		        // Unsubscribing before a grant drops the request from the queue.
		        return Disposable.Create(() => { requests.Remove(request); });
		    });
		}

		public void ReturnPermission(Permission<T> permission)
		{
			--count;
			usingBufferInfo[permission.index] = false;
		}

        public class Permission<U>
        {
            public U item;
            public int index;

            public Permission(U item, int index)
            {
                this.item = item;
                this.index = index;
            }
        }

        public class PermissionRequest<U>
        {
            public readonly AssetBundleRequest www;
            public readonly IObserver<Permission<U>> observer;

            public PermissionRequest(IObserver<Permission<U>> observer, AssetBundleRequest www)
            {
                this.observer = observer;
                this.www = www;
            }
        }
    }
}
