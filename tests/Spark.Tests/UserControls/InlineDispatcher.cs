using System;
using System.Threading;
using System.Windows.Threading;
using Spark.Utils;

namespace Spark.Tests.UserControls
{
    /// <summary>Test dispatcher: runs every action at once on the calling thread (Mono has no WPF dispatcher loop).</summary>
    internal class InlineDispatcher : ISmartDispatcher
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
        public DispatcherOperation SafeAccessAsync(Action action, Func<bool> evaluator) { if (evaluator()) action(); return null; }
        public DispatcherOperation SafeAccessAsync(DispatcherPriority priority, Action action) { action(); return null; }
        public DispatcherOperation SafeAccessAsync(DispatcherPriority priority, Action action, Func<bool> evaluator) { if (evaluator()) action(); return null; }
        public DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, T arg, Action<T> action) { action(arg); return null; }
        public DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, T arg, Action<T> action, Func<bool> evaluator) { if (evaluator()) action(arg); return null; }
        public DispatcherOperation SafeAccessAsync<T>(T arg, Action<T> action) { action(arg); return null; }
        public DispatcherOperation SafeAccessAsync<T>(T arg, Action<T> action, Func<bool> evaluator) { if (evaluator()) action(arg); return null; }
        public bool IsSafe { get { return true; } }
        public Thread Thread { get { return Thread.CurrentThread; } }
        public Dispatcher InnerDispatcher { get { return null; } }
    }
}
