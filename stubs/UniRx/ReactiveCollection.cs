// Stands in for UniRx's ReactiveCollection: a Collection<T> that tells its subscribers each change of its count and each item added.
using System;
using System.Collections.ObjectModel;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
	/// <summary>
	/// Setting an item through the indexer reports nothing here, and removals and clears report
	/// only the new count; UniRx's collection also publishes replace, remove and reset events.
	/// </summary>
	[Serializable]
	public class ReactiveCollection<T> : Collection<T>, IDisposable
	{
		[NonSerialized] readonly RxSubjects.Subject<int> countChanged = new RxSubjects.Subject<int>();
		[NonSerialized] readonly RxSubjects.Subject<CollectionAddEvent<T>> added = new RxSubjects.Subject<CollectionAddEvent<T>>();
		[NonSerialized] bool isDisposed;

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			if (!isDisposed) added.OnNext(new CollectionAddEvent<T>(index, item));
			CountChanged();
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			CountChanged();
		}

		protected override void ClearItems()
		{
			var before = Count;
			base.ClearItems();
			if (before > 0) CountChanged();
		}

		void CountChanged() { if (!isDisposed) countChanged.OnNext(Count); }

		public IObservable<int> ObserveCountChanged(bool notifyCurrentCount = false)
		{
			if (isDisposed) return Observable.Empty<int>();
			return notifyCurrentCount ? Observable.Defer(() => countChanged.StartWith(Count)) : countChanged;
		}

		public IObservable<CollectionAddEvent<T>> ObserveAdd()
		{
			return isDisposed ? Observable.Empty<CollectionAddEvent<T>>() : added;
		}

		public void Dispose()
		{
			if (isDisposed) return;
			isDisposed = true;
			countChanged.OnCompleted();
			added.OnCompleted();
		}
	}

	public struct CollectionAddEvent<T>
	{
		public int Index { get; }
		public T Value { get; }

		public CollectionAddEvent(int index, T value) { Index = index; Value = value; }
	}
}
