// Stands in for UniRx's reactive properties: a value that tells its subscribers its current value and each change; its
// subscribers are kept by a System.Reactive subject. The Int/Float/Bool/String kinds are Unity-serializable names for it.
using System;
using System.Collections.Generic;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
	public interface IReadOnlyReactiveProperty<T> : IObservable<T>
	{
		T Value { get; }
		bool HasValue { get; }
	}

	public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>
	{
		new T Value { get; set; }
	}

	[Serializable]
	public class ReactiveProperty<T> : IReactiveProperty<T>, IDisposable
	{
		T value;
		[NonSerialized] readonly RxSubjects.Subject<T> publisher = new RxSubjects.Subject<T>();
		[NonSerialized] bool isDisposed;

		public ReactiveProperty() : this(default(T)) { }
		public ReactiveProperty(T initialValue) { value = initialValue; }

		public T Value
		{
			get { return value; }
			set { if (!EqualityComparer<T>.Default.Equals(this.value, value)) SetValueAndForceNotify(value); }
		}

		public bool HasValue { get { return true; } }

		public void SetValueAndForceNotify(T value)
		{
			this.value = value;
			if (!isDisposed) publisher.OnNext(value);
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (isDisposed)
			{
				observer.OnCompleted();
				return Disposable.Empty;
			}
			observer.OnNext(value);
			return publisher.Subscribe(observer);
		}

		public void Dispose()
		{
			if (isDisposed) return;
			isDisposed = true;
			publisher.OnCompleted();
		}
	}

	[Serializable]
	public class IntReactiveProperty : ReactiveProperty<int>
	{
		public IntReactiveProperty() { }
		public IntReactiveProperty(int initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class FloatReactiveProperty : ReactiveProperty<float>
	{
		public FloatReactiveProperty() { }
		public FloatReactiveProperty(float initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class BoolReactiveProperty : ReactiveProperty<bool>
	{
		public BoolReactiveProperty() { }
		public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class StringReactiveProperty : ReactiveProperty<string>
	{
		public StringReactiveProperty() { }
		public StringReactiveProperty(string initialValue) : base(initialValue) { }
	}

	public class ReadOnlyReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IDisposable
	{
		readonly ReactiveProperty<T> latest = new ReactiveProperty<T>();
		readonly IDisposable sourceSubscription;

		public ReadOnlyReactiveProperty(IObservable<T> source)
		{
			// Unlike UniRx's ReadOnlyReactiveProperty, which passes a source error on to
			// subscribers, this stub gives no onError, so the error is thrown rather than passed
			// on.
			sourceSubscription = source.Subscribe(x =>
			{
				if (HasValue) latest.Value = x;
				else { HasValue = true; latest.SetValueAndForceNotify(x); }
			}, latest.Dispose);
		}

		public T Value { get { return latest.Value; } }
		public bool HasValue { get; private set; }

		public IDisposable Subscribe(IObserver<T> observer)
		{
			return HasValue ? latest.Subscribe(observer) : Observable.Skip(latest, 1).Subscribe(observer);
		}

		public void Dispose()
		{
			sourceSubscription.Dispose();
			latest.Dispose();
		}
	}

	public static class ReactivePropertyExtensions
	{
		public static ReadOnlyReactiveProperty<T> ToReadOnlyReactiveProperty<T>(this IObservable<T> source) { return new ReadOnlyReactiveProperty<T>(source); }
	}
}
