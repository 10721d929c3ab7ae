/*
 * Extends ISmartDispatcher with bookkeeping for queued work. Asynchronous calls can opt into a
 * pending list, counters record completed and aborted operations and failed aborts, and pending
 * work can be counted or aborted in total or per priority.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Spark.Utils
{
    public interface IManagedSmartDispatcher : ISmartDispatcher
    {
        int PendingOperationsCount { get; }
        uint CompletedOperationsCount { get; }
        uint AbortedOperationsCount { get; }
        uint AbortOperationsFailedCount { get; }
        DispatcherOperation SafeAccessAsync<T>(bool insertIntoPendingOperations, T arg, Action<T> action);
        DispatcherOperation SafeAccessAsync<T>(DispatcherPriority priority, bool insertIntoPendingOperations, T arg, Action<T> action);
        DispatcherOperation SafeAccessAsync(bool insertIntoPendingOperations, Action action);
        DispatcherOperation SafeAccessAsync(DispatcherPriority priority, bool insertIntoPendingOperations, Action action);
        int GetPendingOperationsCount();
        int GetPendingOperationsCount(DispatcherPriority priority);

        void AbortPendingOperations();
        void AbortPendingOperations(DispatcherPriority priority);

        /// <summary>
        /// Two reset forms: one leaves pending operations queued and the other aborts them.
        /// </summary>
        void ResetWithoutAbortPendingOperation();
        void ResetAndAbortPendingOperation();
    }
}
