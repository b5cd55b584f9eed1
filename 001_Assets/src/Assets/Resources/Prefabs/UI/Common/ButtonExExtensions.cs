// Streams of a ButtonEx: a click carrying a value, and the long-press events of its LongPressHandler.
using System;
using UniRx;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public static class ButtonExExtensions
    {
        public static IObservable<T> OnClickAsObservable<T>(this Button button, T value)
        {
            // Every click emits the value given here, fixed when this is called, so merged button
            // streams can tell which button fired.
            return button.OnClickAsObservable().Select(_ => value);
        }

        public static IObservable<Unit> OnLongPressEnterAsObservable(this ButtonEx button)
        {
            // These read button.LongPressHandler once, when called, so it must be set by then, and
            // wrap its UnityEvent as a stream of Unit values.
            return button.LongPressHandler.onLongPressEnter.AsObservable();
        }

        public static IObservable<Unit> OnLongPressExitAsObservable(this ButtonEx button)
        {
            return button.LongPressHandler.onLongPressExit.AsObservable();
        }

        public static IObservable<Unit> OnLongPressingAsObservable(this ButtonEx button)
        {
            return button.LongPressHandler.onLongPressing.AsObservable();
        }
    }
}
