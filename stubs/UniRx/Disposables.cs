// Stands in for UniRx's disposables (CompositeDisposable, CancellationDisposable, Disposable), handing on to System.Reactive's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using RxDisposables = System.Reactive.Disposables;

namespace UniRx
{
	public static class Disposable
	{
		public static readonly IDisposable Empty = RxDisposables.Disposable.Empty;
		public static IDisposable Create(Action disposeAction) { return RxDisposables.Disposable.Create(disposeAction); }
	}

	public sealed class CancellationDisposable : IDisposable
	{
		readonly RxDisposables.CancellationDisposable inner = new RxDisposables.CancellationDisposable();

		public CancellationToken Token { get { return inner.Token; } }
		public void Dispose() { inner.Dispose(); }
	}

	public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
	{
		readonly RxDisposables.CompositeDisposable inner = new RxDisposables.CompositeDisposable();

		public int Count { get { return inner.Count; } }
		public bool IsReadOnly { get { return false; } }
		public void Add(IDisposable item) { inner.Add(item); }
		public bool Remove(IDisposable item) { return inner.Remove(item); }
		public void Clear() { inner.Clear(); }
		public bool Contains(IDisposable item) { return inner.Contains(item); }
		public void CopyTo(IDisposable[] array, int arrayIndex) { inner.CopyTo(array, arrayIndex); }
		public void Dispose() { inner.Dispose(); }
		public IEnumerator<IDisposable> GetEnumerator() { return inner.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
