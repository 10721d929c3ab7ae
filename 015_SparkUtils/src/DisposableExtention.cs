/*
 * Wraps a value and a cleanup delegate in an IDisposable<T>, with or without a finalizer. Both
 * wrappers take the delegate out with Interlocked.Exchange before running it. This way it runs at
 * most once even when Dispose is called repeatedly or from several threads. Value is reset to
 * default(T) just before the delegate runs.
 */
using System;
using System.Threading;

namespace Spark.Utils {
    public static class DisposableExtention {

        public static IDisposable<T> CreateWithFinalizer<T>(T value, Action<bool> disposeAction) {
            return new AnonymousDisposableWithFinalizer<T>(value, disposeAction);
        }

        public static IDisposable<T> Create<T>(T value, Action disposeAction) {
            return new AnonymousDisposable<T>(value, disposeAction);
        }

        private class AnonymousDisposableWithFinalizer<T> : IDisposable<T> {

            private Action<bool> disposeAction;

            public AnonymousDisposableWithFinalizer(T value, Action<bool> disposeAction) {
                this.Value = value;
                this.disposeAction = disposeAction;
            }

            public T Value { get; private set; }

            /// <summary>
            /// The flag passed on is true for an explicit Dispose and false from the finalizer.
            /// Because the first call nulls the delegate, a finalizer running after Dispose finds
            /// nothing to do.
            /// </summary>
            public virtual void Dispose(bool disposing) {
                Action<bool> exchange = Interlocked.Exchange(ref this.disposeAction, null);
                if (exchange != null) {
                    this.Value = default(T);
                    exchange(disposing);
                }
            }

            public void Dispose() {
                this.Dispose(true);
            }

            ~AnonymousDisposableWithFinalizer() {
                this.Dispose(false);
            }

        }

        private class AnonymousDisposable<T> : IDisposable<T> {

            private Action disposeAction;

            public AnonymousDisposable(T value, Action disposeAction) {
                this.Value = value;
                this.disposeAction = disposeAction;
            }

            public T Value { get; private set; }

            public void Dispose() {
                Action exchange = Interlocked.Exchange(ref this.disposeAction, null);
                if (exchange != null) {
                    this.Value = default(T);
                    exchange();
                }
            }

        }

    }

}
