/*
 * Gives a DispatcherObject helpers that run a delegate on the thread owning its Dispatcher. Each
 * SafeAccess and SafeAccessAsync overload first calls CheckAccess. On the owning thread the
 * delegate runs at once. On any other thread it goes through Dispatcher.Invoke, which blocks until
 * it has run, or BeginInvoke, which queues it and returns a DispatcherOperation. The compound
 * overloads add a guard delegate, checked before dispatching and again on the dispatcher thread
 * right before the action.
 */
using System;
using System.Windows.Threading;
using System.Threading;

namespace Spark.Utils {

    public class SmartDispatcherObject : DispatcherObject, ISmartDispatcher {

        #region Invoke

        public void SafeAccess<T>(T arg, Action<T> action) {
            if (this.Dispatcher.CheckAccess()) {
                action(arg);
            }
            else {
                // Dispatcher.Invoke waits until the delegate finishes on the owning thread, and an
                // exception thrown there is rethrown to this caller.
                this.Dispatcher.Invoke(action, arg);
            }
        }

        /// <summary>
        /// The priority only matters when the call is marshalled; an inline call ignores it.
        /// </summary>
        public void SafeAccess<T>(DispatcherPriority priority, T arg, Action<T> action) {
            if (this.Dispatcher.CheckAccess()) {
                action(arg);
            } else {
                this.Dispatcher.Invoke(action, priority, arg);
            }
        }

        /// <summary>
        /// When the action runs inline the method returns null, so callers cannot count on a
        /// DispatcherOperation to wait on.
        /// </summary>
        public DispatcherOperation SafeAccessAsync<T>(T arg, Action<T> action) {
            if (this.Dispatcher.CheckAccess()) {
                action(arg);
                return null;
            }
            else {
                return this.Dispatcher.BeginInvoke(action, arg);
            }
        }

        public DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, T arg, Action<T> action) {
            if (this.Dispatcher.CheckAccess()) {
                action(arg);
                return null;
            } else {
                return this.Dispatcher.BeginInvoke(action, priority, arg);
            }
        }

        public void SafeAccess(Action action) {
            if (this.Dispatcher.CheckAccess()) {
                action();
            } else {
                this.Dispatcher.Invoke(action);
            }
        }

        public void SafeAccess(DispatcherPriority priority, Action action) {
            if (this.Dispatcher.CheckAccess()) {
                action();
            } else {
                this.Dispatcher.Invoke(action, priority);
            }
        }

        public DispatcherOperation SafeAccessAsync(Action action) {
            if (this.Dispatcher.CheckAccess()) {
                action();
                return null;
            }
            else {
                return this.Dispatcher.BeginInvoke(action);
            }
        }

        public DispatcherOperation SafeAccessAsync(DispatcherPriority priority, Action action) {
            if (this.Dispatcher.CheckAccess()) {
                action();
                return null;
            } else {
                return this.Dispatcher.BeginInvoke(action, priority);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// True when the calling thread owns the dispatcher, the same test every SafeAccess
        /// overload makes.
        /// </summary>
        public bool IsSafe { 
            get {
                return this.Dispatcher.CheckAccess();
            } 
        }
        /// <summary>
        /// The thread owning the dispatcher, on which every marshalled delegate runs.
        /// </summary>
        public Thread Thread {
            get {
                return this.Dispatcher.Thread;
            }
        }
        public Dispatcher InnerDispatcher {
            get { return this.Dispatcher; } 
        }

        #endregion

        #region Compound Invoke

        /// <summary>
        /// The guard is evaluated on the calling thread to skip dispatching altogether, and again
        /// inside the delegate because state may change before the dispatcher runs it. If either
        /// check returns false, action is not run.
        /// </summary>
        public void SafeAccess(Action action, Func<bool> actionExecutionEvaluator) {
            if (actionExecutionEvaluator()) {
                SafeAccess(() => {
                    if (actionExecutionEvaluator()) {
                        action();
                    }
                });
            }
        }

        public void SafeAccess(DispatcherPriority priority, Action action, Func<bool> actionExecutionEvaluator) {
            if (actionExecutionEvaluator()) {
                SafeAccess(priority, () => {
                    if (actionExecutionEvaluator()) {
                        action();
                    }
                });
            }
        }

        /// <summary>
        /// The guard is checked at the same two points as in the Action overloads, and the argument
        /// reaches action unchanged.
        /// </summary>
        public void SafeAccess<T>(DispatcherPriority priority, T arg, Action<T> action, Func<bool> actionExecutionEvaluator) {
            if (actionExecutionEvaluator())
            {
                this.SafeAccess(priority, arg, (T actionArg) => {
                    if (actionExecutionEvaluator())
                    {
                        action(actionArg);
                    }
                });
            }
        }

        public void SafeAccess<T>(T arg, Action<T> action, Func<bool> actionExecutionEvaluator) {
            if (actionExecutionEvaluator()) {
                this.SafeAccess(arg, (T actionArg) => {
                    if (actionExecutionEvaluator()) {
                        action(actionArg);
                    }
                });
            }
        }

        #endregion

        #region Compound Async Invoke

        /// <summary>
        /// Returns null both when the first guard check fails and when the action ran inline, so
        /// null does not tell whether action ran. A returned operation may still finish without
        /// running action if the second check fails.
        /// </summary>
        public DispatcherOperation SafeAccessAsync(Action action, Func<bool> actionExecutionEvaluator) {
            if (actionExecutionEvaluator()) {
                return SafeAccessAsync(() => {
                    if (actionExecutionEvaluator()) {
                        action();
                    }
                });
            }
            return null;
        }

        public DispatcherOperation SafeAccessAsync(DispatcherPriority priority, Action action, Func<bool> actionExecutionEvaluator) {
            if (actionExecutionEvaluator()) {
                return SafeAccessAsync(priority, () => {
                    if (actionExecutionEvaluator()) {
                        action();
                    }
                });
            }
            return null;
        }

        public DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, T arg, Action<T> action, Func<bool> actionExecutionEvaluator) {
            if (actionExecutionEvaluator()) {
                return this.SafeAccessAsync(priority, arg, (T actionArg) => {
                    if (actionExecutionEvaluator()) {
                        action(actionArg);
                    }
                });
            }
            return null;
        }

        public DispatcherOperation SafeAccessAsync<T>(T arg, Action<T> action, Func<bool> actionExecutionEvaluator) {
            if (actionExecutionEvaluator()) {
                return this.SafeAccessAsync(arg, (T actionArg) => {
                    if (actionExecutionEvaluator()) {
                        action(actionArg);
                    }
                });
            }
            return null;
        }

        #endregion

    }

}
