/*
 * Wraps a WPF Dispatcher so that work can be run on the dispatcher's thread. Each call comes in a
 * SafeAccess form and a SafeAccessAsync form that returns the DispatcherOperation. Both forms take
 * an optional priority, an optional typed argument and an optional Func<bool> that decides whether
 * the action runs.
 */
using System;
using System.Windows.Threading;
using System.Threading;
using System.Windows;

namespace Spark.Utils
{
	public interface ISmartDispatcher
	{
		void SafeAccess(Action action);
		void SafeAccess(Action action, Func<bool> actionExecutionEvaluator);
		void SafeAccess(DispatcherPriority priority, Action action);
		void SafeAccess(DispatcherPriority priority, Action action, Func<bool> actionExecutionEvaluator);
		/// <summary>
		/// The typed argument passes state to the action without building a closure.
		/// </summary>
		void SafeAccess<T>(DispatcherPriority priority, T arg, Action<T> action);
		void SafeAccess<T>(DispatcherPriority priority, T arg, Action<T> action, Func<bool> actionExecutionEvaluator);
		void SafeAccess<T>(T arg, Action<T> action);
		void SafeAccess<T>(T arg, Action<T> action, Func<bool> actionExecutionEvaluator);

		DispatcherOperation SafeAccessAsync(Action action);
		DispatcherOperation SafeAccessAsync(Action action, Func<bool> actionExecutionEvaluator);
		DispatcherOperation SafeAccessAsync(DispatcherPriority priority, Action action);
		DispatcherOperation SafeAccessAsync(DispatcherPriority priority, Action action, Func<bool> actionExecutionEvaluator);
		DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, T arg, Action<T> action);
		DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, T arg, Action<T> action, Func<bool> actionExecutionEvaluator);
		DispatcherOperation SafeAccessAsync<T>(T arg, Action<T> action);
		DispatcherOperation SafeAccessAsync<T>(T arg, Action<T> action, Func<bool> actionExecutionEvaluator);

		/// <summary>
		/// Thread and InnerDispatcher expose the wrapped dispatcher's thread and the dispatcher
		/// itself.
		/// </summary>
		Boolean IsSafe { get; }
		Thread Thread { get; }
		Dispatcher InnerDispatcher { get; }
	}
}
