/*
 * Adds a Dispose call that does nothing on null, so optional resources can be released without a
 * check first.
 */
using System;

namespace Jallalio {
    public static class DisposableExtensions {
        public static void DisposeSafe (this IDisposable disposable) {
            if (disposable == null) {
                return;
            }

            disposable.Dispose ();
        }
    }
}
