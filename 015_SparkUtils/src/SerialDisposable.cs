/*
 * Holds one replaceable IDisposable. Assigning Hinstance disposes the instance it replaces, and
 * after Dispose any newly assigned value is disposed at once instead of stored.
 */
using System;

namespace Spark.Utils {
    public sealed class SerialDisposable<T> : IDisposable where T : IDisposable {
        public bool IsDisposed { get; private set; }

        public T Hinstance {
            get {
                return instance;
            }
            set {
                IDisposable handle = null;
                lock (sync) {
                    if (IsDisposed) {
                        handle = value;
                    } else {
                        handle = instance;
                        instance = value;
                    }
                }
                // Disposal happens after the lock is released, so the lock is not held while the
                // instance's own cleanup code runs.
                if (handle != null) {
                    handle.Dispose();
                }
            }
        }

        private object sync = new object();
        private T instance;

        public void Dispose() {
            IDisposable handle = null;
            lock (sync) {
                IsDisposed = true;
                handle = instance;
                instance = default(T);
            }
            if (handle != null) {
                handle.Dispose();
            }
        }

    }
}
