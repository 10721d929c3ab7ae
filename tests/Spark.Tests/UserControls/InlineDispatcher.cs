using System;
using System.Threading;
using System.Windows.Threading;
using Spark.Utils;

namespace Spark.Tests.UserControls
{
    /// <summary>
    /// Runs each action on the calling thread, as the client's dispatcher does when called from its own thread
    /// (Mono's DispatcherObject has no dispatcher).
    /// </summary>
    public class InlineDispatcher : ISmartDispatcher
    {
        public void SafeAccess(Action action) { action(); }
        public void SafeAccess(Action action, Func<bool> evaluator) { if (evaluator()) action(); }
        public void SafeAccess(DispatcherPriority priority, Action action) { action(); }
        public void SafeAccess(DispatcherPriority priority, Action action, Func<bool> evaluator) { if (evaluator()) action(); }
        public void SafeAccess<T>(DispatcherPriority priority, T arg, Action<T> action) { action(arg); }
        public void SafeAccess<T>(DispatcherPriority priority, T arg, Action<T> action, Func<bool> evaluator) { if (evaluator()) action(arg); }
        public void SafeAccess<T>(T arg, Action<T> action) { action(arg); }
        public void SafeAccess<T>(T arg, Action<T> action, Func<bool> evaluator) { if (evaluator()) action(arg); }
        public DispatcherOperation SafeAccessAsync(Action action) { action(); return null; }
        public DispatcherOperation SafeAccessAsync(Action action, Func<bool> evaluator) { SafeAccess(action, evaluator); return null; }
        public DispatcherOperation SafeAccessAsync(DispatcherPriority priority, Action action) { action(); return null; }
        public DispatcherOperation SafeAccessAsync(DispatcherPriority priority, Action action, Func<bool> evaluator) { SafeAccess(action, evaluator); return null; }
        public DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, T arg, Action<T> action) { action(arg); return null; }
        public DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, T arg, Action<T> action, Func<bool> evaluator) { SafeAccess(arg, action, evaluator); return null; }
        public DispatcherOperation SafeAccessAsync<T>(T arg, Action<T> action) { action(arg); return null; }
        public DispatcherOperation SafeAccessAsync<T>(T arg, Action<T> action, Func<bool> evaluator) { SafeAccess(arg, action, evaluator); return null; }
        public bool IsSafe { get { return true; } }
        public Thread Thread { get { return Thread.CurrentThread; } }
        public Dispatcher InnerDispatcher { get { return null; } }
    }
}
